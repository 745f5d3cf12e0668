// Stand-in for NETCommon, the maker's common library: XML reading and writing, logging,
// reflection and unit helpers, with only the members that AutoPrint calls.
using System;
using System.Globalization;
using System.Reflection;
using System.Xml;
using renteBex.Actions;

namespace NETCommon.DataAccessLayer
{
    public abstract class XmlDataObject
    {
        public abstract void ReadFromXml(XmlElement el);

        public abstract void WriteToXml(XmlWriter writer, bool writeElement);
    }

    /// <summary>
    /// Reads the child elements of an element, or writes child elements where a writer stands,
    /// optionally inside an element of its own that Dispose closes.
    /// </summary>
    public class ElementRW : IDisposable
    {
        private readonly XmlElement element;
        private readonly XmlWriter writer;
        private readonly bool ownElement;

        public ElementRW(XmlElement element)
        {
            this.element = element;
        }

        public ElementRW(XmlWriter writer, string name)
        {
            this.writer = writer;
            ownElement = !String.IsNullOrEmpty(name);
            if (ownElement)
            {
                writer.WriteStartElement(name);
            }
        }

        public string GetString(string name, string defaultValue = "")
        {
            XmlElement child = element[name];
            return child == null || child.InnerText.Length == 0 ? defaultValue : child.InnerText;
        }

        public bool GetBool(string name, bool defaultValue = false)
        {
            string text = GetString(name, null);
            return text == null ? defaultValue : XmlConvert.ToBoolean(text);
        }

        public int GetInt32(string name, int defaultValue = 0)
        {
            string text = GetString(name, null);
            return text == null ? defaultValue : (int)XmlConvert.ToDouble(text);
        }

        public float GetFloat(string name, float defaultValue = 0)
        {
            string text = GetString(name, null);
            return text == null ? defaultValue : XmlConvert.ToSingle(text);
        }

        public void WriteString(string name, string value)
        {
            writer.WriteElementString(name, value);
        }

        public void WriteBool(string name, bool value)
        {
            WriteString(name, XmlConvert.ToString(value));
        }

        public void WriteFloat(string name, float value)
        {
            WriteString(name, XmlConvert.ToString(value));
        }

        public void WriteInt32(string name, int value)
        {
            WriteString(name, XmlConvert.ToString(value));
        }

        public void Dispose()
        {
            if (ownElement)
            {
                writer.WriteEndElement();
            }
        }
    }
}

namespace NETCommon
{
    public static class Log
    {
        public static void Information(string format, params object[] args)
        {
            Console.Error.WriteLine("INFO  " + String.Format(CultureInfo.InvariantCulture, format, args));
        }

        public static void Information(renteBexLogEntry entry)
        {
            Console.Error.WriteLine("INFO  {0} {1}", entry.Format, entry.FilePath);
        }

        public static void Error(renteBexLogEntry entry)
        {
            Console.Error.WriteLine("ERROR {0} {1}: {2}", entry.Format, entry.FilePath,
                entry.Exception == null ? "" : entry.Exception.Message);
        }
    }

    /// <summary>Gets and sets an object's instance properties by name, public or not.</summary>
    public class Reflection
    {
        private readonly object target;

        public Reflection(object target)
        {
            this.target = target;
        }

        public object this[string name]
        {
            get { return Property(name).GetValue(target, null); }
            set { Property(name).SetValue(target, value, null); }
        }

        private PropertyInfo Property(string name)
        {
            return target.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        }
    }

    public static class Utils
    {
        public static double Mm2Inch(double mm)
        {
            return mm / 25.4;
        }
    }
}
