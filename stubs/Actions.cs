// Stand-in for the host's action API (renteBex.Actions): the attribute, interface and types that
// an action plug-in such as AutoPrint is built against, with only the members that it uses.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using NETCommon.DataAccessLayer;

namespace renteBex.Actions
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ActionAttribute : Attribute
    {
    }

    public interface IAction
    {
        bool ModifyDocument { get; }
        string RelevantInfo { get; }
        string DisplayName { get; set; }
        bool Enabled { get; set; }
        Guid Guid { get; }
        string Name { get; }
        string Description { get; }
        Control ReducedUI { get; }
        Control FullUI { get; }
        DisabledOptions DisabledOptions { get; }

        void Init();
        void Run(string filePath, ActionContext context);
        void Done();
        void SetProperty(string name, object value);
        object GetProperty(string name);
        bool TryReadFromXml(XmlElement el);
        void ReadFromXml(XmlElement el);
        void WriteToXml(XmlWriter writer, bool writeElement);
    }

    /// <summary>What the host hands to an action for one run: batch mode and the action's saved XML.</summary>
    public class ActionContext
    {
        public bool IsBatch { get; set; }

        public string ActionDefinition { get; set; }

        /// <summary>The definition's root element, or null when the text is not well-formed XML.</summary>
        public XmlElement CreateActionDefinitionElement()
        {
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.LoadXml(ActionDefinition);
            }
            catch (XmlException)
            {
                return null;
            }
            return doc.DocumentElement;
        }
    }

    public class ActionException : Exception
    {
        public ActionException(string message) : base(message)
        {
        }
    }

    /// <summary>Names of the settings that the host locks in an action's settings panel.</summary>
    public class DisabledOptions : XmlDataObject
    {
        public List<string> Options { get; private set; }

        public DisabledOptions()
        {
            Options = new List<string>();
        }

        public override void ReadFromXml(XmlElement el)
        {
            Options.Clear();
            foreach (XmlElement option in el.GetElementsByTagName("option"))
            {
                Options.Add(option.InnerText);
            }
        }

        public override void WriteToXml(XmlWriter writer, bool writeElement)
        {
            using (ElementRW rw = new ElementRW(writer, writeElement ? "disabled-options" : ""))
            {
                foreach (string option in Options)
                {
                    rw.WriteString("option", option);
                }
            }
        }
    }

    public class renteBexLogEntry
    {
        public string FilePath { get; set; }

        public string Format { get; set; }

        public Exception Exception { get; set; }
    }
}
