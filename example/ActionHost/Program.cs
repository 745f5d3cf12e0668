// Example host: does the host program's part for the AutoPrint plug-in. It finds the action in the
// plug-in's assembly, shows its settings panel and saves its definition, and runs it on PDF files.
//   ActionHost settings DEF.xml          edit DEF.xml in the action's settings window
//   ActionHost run DEF.xml FILE...       run the saved definition over the files, in batch
//   ActionHost print DEF.xml FILE        load the definition and print one file outside batch
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using renteBex.Actions;

namespace ActionHost
{
    /// <summary>
    /// Chooses one of three modes from the first argument and returns exit code 0 on success, 1
    /// when a mode throws and 2 on a usage error.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Windows Forms dialogs, such as the settings window shown by Settings, need the main
        /// thread in a single-threaded apartment.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            // The plug-in is looked up beside the executable, not in the current directory, so the
            // host works from any working directory.
            string plugin = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AutoPrint.dll");
            // The type must declare ActionAttribute itself (inherit is false) and implement
            // IAction. If no type does, First throws before the try, so the process ends on that
            // unhandled exception instead of exit code 1.
            Type type = Assembly.LoadFrom(plugin).GetTypes().First(t =>
                t.IsDefined(typeof(ActionAttribute), false) && typeof(IAction).IsAssignableFrom(t));
            IAction action = (IAction)Activator.CreateInstance(type);
            action.Init();
            // With fewer than two arguments the command is empty and falls to the usage branch, so
            // "ActionHost run" alone returns 2.
            string command = args.Length > 1 ? args[0] : "";
            try
            {
                if (command == "settings")
                {
                    Settings(action, args[1]);
                }
                else if (command == "run")
                {
                    // Batch mode does not load the definition into the action. Its text travels in
                    // the context, read once and shared by every file.
                    ActionContext context = new ActionContext() { IsBatch = true, ActionDefinition = File.ReadAllText(args[1]) };
                    // Files run in order. An exception from one ends the loop, so later files are
                    // skipped and the exit code is 1.
                    foreach (string file in args.Skip(2))
                    {
                        action.Run(Path.GetFullPath(file), context);
                    }
                }
                else if (command == "print")
                {
                    // Outside batch the definition goes into the action's own state, and the
                    // context carries no definition text.
                    action.ReadFromXml(Load(args[1]));
                    action.Run(Path.GetFullPath(args[2]), new ActionContext() { IsBatch = false });
                }
                else
                {
                    Console.Error.WriteLine("usage: ActionHost settings DEF.xml | run DEF.xml FILE... | print DEF.xml FILE");
                    return 2;
                }
                return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }
            finally
            {
                // This also runs after the usage branch, because that return is inside the try.
                action.Done();
                ((IDisposable)action).Dispose();
            }
        }

        static XmlElement Load(string path)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            return doc.DocumentElement;
        }

        /// <summary>
        /// An existing file is first checked with TryReadFromXml, so a definition of another action
        /// gives an ActionException naming the path. A missing file opens the panel with the
        /// action's state after Init, and OK creates the file.
        /// </summary>
        static void Settings(IAction action, string path)
        {
            if (File.Exists(path))
            {
                XmlElement definition = Load(path);
                if (!action.TryReadFromXml(definition))
                {
                    throw new ActionException(path + " is not a definition of " + action.Name);
                }
                action.ReadFromXml(definition);
            }
            Form form = new Form() { Text = action.DisplayName, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink };
            FlowLayoutPanel panel = new FlowLayoutPanel() { FlowDirection = FlowDirection.TopDown, AutoSize = true };
            Button ok = new Button() { Text = "OK", DialogResult = DialogResult.OK };
            Button cancel = new Button() { Text = "Cancel", DialogResult = DialogResult.Cancel };
            action.FullUI.AutoSize = true;
            panel.Controls.Add(action.FullUI);
            panel.Controls.Add(ok);
            panel.Controls.Add(cancel);
            form.Controls.Add(panel);
            form.AcceptButton = ok;
            form.CancelButton = cancel;
            // Cancel or closing the window leaves the file unchanged and prints nothing.
            if (form.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            // XmlWriter.Create overwrites the file. With writeElement true the action writes its
            // own root element.
            using (XmlWriter writer = XmlWriter.Create(path, new XmlWriterSettings() { Indent = true }))
            {
                action.WriteToXml(writer, true);
            }
            Console.WriteLine(action.RelevantInfo);
        }
    }
}
