/*
 * Prints a document file to a Windows printer through PbPrinter and PbViewDoc, and saves and loads
 * its print settings as XML. Run logs the call, reloads the settings from the context's action
 * definition when running in batch, and then calls PrintDocument. PrintDocument reads the shared
 * fields (printer name, device-mode bytes and the PageSize, Resolution, Margins and OtherSettings
 * objects) and applies them to a new PbPrinter before it opens and prints the file. ReadFromXml
 * fills those fields and pushes them into the settings control. WriteToXml first pulls them back
 * from the control, then serialises them in the layout ReadFromXml expects. Small helper classes
 * each read and write one settings element, or wrap a paper size or an installed printer name.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Windows.Forms;
using NETCommon.DataAccessLayer;
using NETCommon;
using System.Drawing.Printing;
using renteBex.Actions;
using System.ComponentModel;
using PbView.PbPrint;
using PbView;
using System.Drawing;
using renteBex.Actions.AutoPrint.Properties;

namespace renteBex.Actions.AutoPrint
{
    /// <summary>
    /// An action whose only effect is sending a file to a printer, configured either from a stored
    /// device mode or from the individual settings groups held in the fields below.
    /// </summary>
    [ActionAttribute()]
    public class AutoPrintAction : IAction, IDisposable
    {
        #region Variables

        /// <summary>
        /// Backing field for Full; it stays null until first accessed, and both ReadFromXml and
        /// WriteToXml go through Full, so either one creates the control.
        /// </summary>
        private SettingsControl full;   

        internal String PrinterName { get; set; }

        /// <summary>
        /// These four settings groups are also set in the constructor, and ReadFromXml replaces
        /// pageSize, resolution, margins and otherSettings with new instances when their XML is
        /// present, so a reference held from before a load no longer reflects the loaded values.
        /// </summary>
        internal PageSize pageSize = new PageSize();
        internal OtherSettings otherSettings = new OtherSettings();
        internal Resolution resolution = new Resolution();
        internal Margins margins = new Margins();

        internal bool UseDefaultPrinter { get; set; }
        /// <summary>
        /// Raw device-mode bytes, stored base64-encoded under the printer element; PrintDocument
        /// applies them only when UseDevMode is set, the bytes are non-null and a named
        /// (non-default) printer is selected.
        /// </summary>
        internal byte[] DevMode { get; set; }
        internal bool UseDevMode { get; set; }

        #endregion

        #region Construct

        /// <summary>
        /// Defaults describe an enabled action that prints to the system default printer with no
        /// device mode and with every optional settings group disabled.
        /// </summary>
        public AutoPrintAction()
        {
            this.PrinterName = "";
            this.pageSize = new PageSize();
            this.otherSettings = new OtherSettings();
            this.margins = new Margins();
            this.resolution = new Resolution();
            this.Enabled = true;
            this.DisplayName = Resources.strDisplayName;
            this.UseDefaultPrinter = true;            
            this.DisabledOptions = new DisabledOptions();
            this.UseDevMode = false;
            this.DevMode = null;
        }
        #endregion

        #region DllImports
        /// <summary>
        /// Win32 call that fills printerName with the default printer's name; bufferSize is passed
        /// in as the buffer's capacity in characters and is updated by the call.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("winspool.drv")]
        private static extern int GetDefaultPrinter(StringBuilder printerName, ref int bufferSize);
        #endregion

        #region IAction Members

        private SettingsControl Full
        {
            get
            {
                if (full == null) { full = new SettingsControl(); }
                return full;
            }
        }

        public bool ModifyDocument
        {
            get { return false; }
        }


        public string RelevantInfo
        {
            get
            {
                // Short summary of copies and printer, e.g. Copies 2 with PrinterName "Office"
                // gives "2/Office"; with UseDefaultPrinter set, PrinterName is whatever was last
                // loaded, because the real default printer is looked up only at print time.
                return string.Format("{0}/{1}", otherSettings.Copies, PrinterName);
            }
        }


        public String DisplayName { get; set; }

        public bool Enabled { get; set; }

        public Guid Guid
        {
            // A new Guid instance is built on each get, but always from the same literal, so every
            // instance of this action reports the same identity.
            get { return new Guid("{ADDFEAB9-A88F-4d3c-A626-DA459835C0AE}"); }
        }

        public string Name
        {
            // Lowercased, this is the "type" value that WriteToXml writes and TryReadFromXml
            // compares against.
            get { return "AutoPrint"; }
        }

        public string Description
        {
            get { return Resources.strDescr; }
        }

        public Control ReducedUI
        {
            get { return null; }
        }

        public Control FullUI
        {
            get { return Full; }
        }

        public void Init()
        { }

        /// <summary>
        /// In batch mode with a non-empty action definition the settings are reloaded from the
        /// context before printing; otherwise the settings already held by this instance are used.
        /// Any exception is logged with the file path and then passed on to the caller.
        /// </summary>
        public void Run(string filePath, ActionContext context)
        {
            try
            {
                Log.Information(new renteBexLogEntry()
                {
                    FilePath = filePath,
                    Format = "RunAutoPrint"
                });

                if (context.IsBatch && !String.IsNullOrEmpty(context.ActionDefinition))
                {
                    Log.Information("IsBatch and ActionDefinition is not null");
                    XmlElement actionDef = context.CreateActionDefinitionElement();
                    // A definition string that yields no element is treated as a broken definition
                    // rather than falling back to the current settings.
                    if (actionDef == null)
                    {
                        throw new ActionException(Resources.strErrActionDef);
                    }
                    ReadFromXml(actionDef);

                    Log.Information("Before print document");
                    PrintDocument(filePath, context);

                    Log.Information(new renteBexLogEntry()
                    {
                        FilePath = filePath,
                        Format = "After print document"
                    });
                }
                else
                {
                    Log.Information("Is not batch");
                    Log.Information("Before print document");
                    PrintDocument(filePath, context);

                    Log.Information(new renteBexLogEntry()
                    {
                        FilePath = filePath,
                        Format = "After print document"
                    });
                }
            }
            catch (Exception e)
            {
                Log.Error(new renteBexLogEntry()
                {
                    FilePath = filePath,
                    Exception = e,
                    Format = "RunAutoPrint: Error printing document"
                });

                throw e;
            }
        }

        /// <summary>
        /// Uses a 256-character buffer; the API's return value is not checked, so the result is
        /// whatever text the buffer holds after the call, which is an empty string if nothing was
        /// written.
        /// </summary>
        private static string GetDefaultPrinter()
        {
            int size = 256;
            StringBuilder defPrinter = new StringBuilder(size);
            GetDefaultPrinter(defPrinter, ref size);
            return defPrinter.ToString();
        }

        /// <summary>
        /// Builds and configures a PbPrinter, then prints the file. For most settings the pattern
        /// is a SetUsage(UseRuntime, type) call for that setting type, followed by assigning the
        /// matching PbSettings value. All settings are applied before the document is opened, so a
        /// failure while applying a setting (such as a bad resolution name) throws before the file
        /// is touched.
        /// </summary>
        private void PrintDocument(string filePath, ActionContext context)
        {
            string printerName = this.PrinterName;
            Log.Information("PrinterName: {0}", printerName);
            Log.Information("UseDefPrinter: {0}", this.UseDefaultPrinter);

            // Computed from the flags before printerName is replaced. For example, with UseDevMode
            // true and bytes loaded but UseDefaultPrinter true, the result is false and the
            // individual settings below are applied instead of the stored device mode.
            bool useDevMode = this.UseDevMode && this.DevMode != null && !this.UseDefaultPrinter;
            

            // The default printer name replaces PrinterName only for this print; the PrinterName
            // field itself is not changed.
            if (this.UseDefaultPrinter)
            {
                printerName = GetDefaultPrinter();
                Log.Information("DefaultPrinterName: {0}", printerName);
            }

            PbPrinter printer = new PbPrinter(printerName);
            Log.Information("UseDevMode: {0}", useDevMode);

            // The basic usage mask is set first; each later SetUsage(UseRuntime, ...) call adds
            // one setting type on top of it.
            printer.SettingsUsage.SetUsage(PbPrinterSettingsUsage.SettingUsage.UseBasicMask);

            // With a device mode, paper size and resolution here, and margins, duplex and collate
            // further down, are left to the device mode. Borderless, rotation, resize, alignment,
            // copies and reverse order are still applied on top of it.
            if (useDevMode)
            {
                printer.SettingsUsage.SetUsage(PbPrinterSettingsUsage.SettingUsage.UseRuntime,
                                               PbPrinterSettingsUsage.SettingType.DevMode);
                printer.PbSettings.UseDevmode = true;
                printer.PbSettings.DevMode = new DevMode("", this.DevMode);
            }
            else
            {
                #region Paper size

                // Paper size is skipped for the default printer. When GetPageSize finds no paper
                // of that name it returns null, and paper size is then neither marked as a runtime
                // setting nor assigned.
                if (pageSize.Enabled && !this.UseDefaultPrinter)
                {
                    PaperSize mySize = pageSize.GetPageSize(printer);
                    if (mySize != null)
                    {
                        printer.SettingsUsage.SetUsage(PbPrinterSettingsUsage.SettingUsage.UseRuntime,
                                                       PbPrinterSettingsUsage.SettingType.PaperSize);
                        printer.PbSettings.PaperSize = mySize; 
                    }
                }

                #endregion

                #region Resolution

                // Predefined must name a PbPrinterSettings.Resolutions member, matched ignoring
                // case; an empty or unknown name makes Enum.Parse throw ArgumentException, which
                // Run logs and rethrows.
                if (resolution.Enabled)
                {
                    printer.SettingsUsage.SetUsage(PbPrinterSettingsUsage.SettingUsage.UseRuntime,
                                                   PbPrinterSettingsUsage.SettingType.Resolution);

                    PbPrinterSettings.Resolutions res = (PbPrinterSettings.Resolutions)Enum.Parse(typeof(PbPrinterSettings.Resolutions), resolution.Predefined, true);

                    // Enum.Parse has already succeeded at this point, so "custom" is reached only
                    // when Resolutions has a member of that name. The DPI values are truncated,
                    // e.g. 599.9 becomes 599.
                    if (resolution.Predefined.ToLower() == "custom")
                    {
                        printer.PbSettings.Resolution = res;
                        printer.PbSettings.ResolutionX = (int)resolution.DpiX;
                        printer.PbSettings.ResolutionY = (int)resolution.DpiY;

                    }
                    else
                    {
                        printer.PbSettings.Resolution = res;
                    }
                }

                #endregion
            }

            #region Borderless

            // Borderless is marked as a runtime setting in both branches, so the stored flag
            // always overrides the printer's own value, even when a device mode is in use.
            if (otherSettings.Borderless)
            {
                printer.SettingsUsage.SetUsage(PbPrinterSettingsUsage.SettingUsage.UseRuntime,
                                               PbPrinterSettingsUsage.SettingType.Borderless);
                printer.PbSettings.Borderless = true;
            }
            else
            {
                printer.SettingsUsage.SetUsage(PbPrinterSettingsUsage.SettingUsage.UseRuntime,
                                               PbPrinterSettingsUsage.SettingType.Borderless);
                printer.PbSettings.Borderless = false;
            }

            #endregion

            #region Margins

            // When margins are disabled they are still marked as runtime, with UsePageMargins
            // false; margin values reach the printer only when margins.Enabled is set.
            if (!useDevMode)
            {
                if (margins.Enabled)
                {
                    printer.SettingsUsage.SetUsage(PbPrinterSettingsUsage.SettingUsage.UseRuntime,
                                                   PbPrinterSettingsUsage.SettingType.Margins);
                    printer.PbSettings.Margins.Left = margins.Left;
                    printer.PbSettings.Margins.Top = margins.Top;
                    printer.PbSettings.Margins.Right = margins.Right;
                    printer.PbSettings.Margins.Bottom = margins.Bottom;
                    printer.PbSettings.UsePageMargins = true;
                }
                else
                {
                    printer.SettingsUsage.SetUsage(PbPrinterSettingsUsage.SettingUsage.UseRuntime,
                                                   PbPrinterSettingsUsage.SettingType.Margins);
                    printer.PbSettings.UsePageMargins = false;
                }
            }
            #endregion

            #region OrientationLength

            // Orientation is marked as runtime before the label is checked, whatever the rotation
            // value turns out to be.
            printer.SettingsUsage.SetUsage(PbPrinterSettingsUsage.SettingUsage.UseRuntime, PbPrinterSettingsUsage.SettingType.OrientationLength);

            // Rotation values are compared lower-cased against the English and German labels and the
            // settings panel's Chinese ones, so settings saved from any UI language are accepted. An
            // unknown value leaves the printer's rotation untouched, although OrientationLength is
            // still marked as a runtime setting.
            string rotation = otherSettings.Rotation.ToLower();
            if (rotation == "left" || rotation == "Links".ToLower() || rotation == "逆时针旋转90度")
            {
                printer.PbSettings.Rotation = PageRotation.Left;
            }
            else if (rotation == "right" || rotation == "Rechts".ToLower() || rotation == "顺时针旋转90度")
            {
                printer.PbSettings.Rotation = PageRotation.Right;
            }
            else if (rotation == "rotate 180" || rotation == "rotate180" || rotation == "Drehen 180".ToLower() || rotation == "旋转180度")
            {
                printer.PbSettings.Rotation = PageRotation.Rotate180;
            }
            else if (rotation == "none" || rotation == "Keine".ToLower() || rotation == "不旋转")
            {
                printer.PbSettings.Rotation = PageRotation.None;
            }

            #endregion

            #region Resize

            printer.SettingsUsage.SetUsage(PbPrinterSettingsUsage.SettingUsage.UseRuntime,
                                           PbPrinterSettingsUsage.SettingType.ResizeOptions);

            // Same matching of English, German and panel labels as rotation. The "rotate and fit"
            // branch also accepts "rotateandfit"; an unrecognised value leaves the resize option at
            // the printer's default.
            string rez = otherSettings.ResizeOptions.ToLower();
            if (rez == "scale" || rez == "Skalierung".ToLower() || rez == "缩放比例")
            {
                printer.PbSettings.ResizeOption = PbPrinterSettings.Resize.Scale;
            }
            else if (rez == "fit" || rez == "Anpassen".ToLower() || rez == "调整为合适大小")
            {
                printer.PbSettings.ResizeOption = PbPrinterSettings.Resize.Fit;
            }
            else if (rez == "none" || rez == "Keine".ToLower())
            {
                printer.PbSettings.ResizeOption = PbPrinterSettings.Resize.None;
            }
            else if (rez == "thumbnails" || rez == "Miniaturen".ToLower() || rez == "生成小图")
            {
                // Thumbnails mode also sends a thumbnail size, built from ThumbWidth and
                // ThumbHeight, which default to 100 each.
                printer.PbSettings.ResizeOption = PbPrinterSettings.Resize.Thumbnails;

                printer.SettingsUsage.SetUsage(PbPrinterSettingsUsage.SettingUsage.UseRuntime,
                                               PbPrinterSettingsUsage.SettingType.ThumbnailsSize);

                printer.PbSettings.ThumbnailsSize = new SizeF(otherSettings.ThumbWidth, otherSettings.ThumbHeight);
            }
            else if (rez == "rotate and fit" || rez == "Drehen & Anpassent".ToLower() || rez == "rotate and fit".Replace(" ", ""))
            {
                printer.PbSettings.ResizeOption = PbPrinterSettings.Resize.RotateToFit;
            }


            #endregion

            #region Align

            // This reads the resize option back from the printer. If the stored label was not
            // recognised above, the printer's existing resize value decides whether the alignment,
            // offset and scale factor are applied.
            if (printer.PbSettings.ResizeOption == PbPrinterSettings.Resize.Scale)
            {
                // HorzAlign and VertAlign are compared exactly as stored, without lowercasing, so
                // for example "Left" matches no branch and leaves the alignment unset.
                if (otherSettings.HorzAlign == "left" || otherSettings.HorzAlign == "Links".ToLower() || otherSettings.HorzAlign == "左侧")
                {
                    printer.SettingsUsage.SetUsage(PbPrinterSettingsUsage.SettingUsage.UseRuntime,
                                                   PbPrinterSettingsUsage.SettingType.HorzAlign);
                    printer.PbSettings.HorzAlign = PbPrinterSettings.Alignment.Left;
                }
                else if (otherSettings.HorzAlign == "center" || otherSettings.HorzAlign == "Mitte".ToLower() || otherSettings.HorzAlign == "居中")
                {
                    printer.SettingsUsage.SetUsage(PbPrinterSettingsUsage.SettingUsage.UseRuntime,
                                                   PbPrinterSettingsUsage.SettingType.HorzAlign);
                    printer.PbSettings.HorzAlign = PbPrinterSettings.Alignment.Center;
                }
                else if (otherSettings.HorzAlign == "right" || otherSettings.HorzAlign == "Rechts".ToLower() || otherSettings.HorzAlign == "右侧")
                {
                    printer.SettingsUsage.SetUsage(PbPrinterSettingsUsage.SettingUsage.UseRuntime,
                                                   PbPrinterSettingsUsage.SettingType.HorzAlign);
                    printer.PbSettings.HorzAlign = PbPrinterSettings.Alignment.Right;
                }

                if (otherSettings.VertAlign == "top" || otherSettings.VertAlign == "Oben".ToLower() || otherSettings.VertAlign == "顶部")
                {
                    printer.SettingsUsage.SetUsage(PbPrinterSettingsUsage.SettingUsage.UseRuntime,
                                                   PbPrinterSettingsUsage.SettingType.HorzAlign);
                    printer.PbSettings.VertAlign = PbPrinterSettings.Alignment.Left;
                }
                else if (otherSettings.VertAlign == "center" || otherSettings.VertAlign == "Mitte".ToLower() || otherSettings.VertAlign == "居中")
                {
                    printer.SettingsUsage.SetUsage(PbPrinterSettingsUsage.SettingUsage.UseRuntime,
                                                   PbPrinterSettingsUsage.SettingType.HorzAlign);
                    printer.PbSettings.VertAlign = PbPrinterSettings.Alignment.Center;
                }
                else if (otherSettings.VertAlign == "bottom" || otherSettings.VertAlign == "Unten".ToLower() || otherSettings.VertAlign == "底部")
                {
                    printer.SettingsUsage.SetUsage(PbPrinterSettingsUsage.SettingUsage.UseRuntime,
                                                   PbPrinterSettingsUsage.SettingType.HorzAlign);
                    printer.PbSettings.VertAlign = PbPrinterSettings.Alignment.Right;
                }

                // Offset and scale factor are applied whenever Scale is the resize option; a
                // ScaleFactor read from XML is always positive, because OtherSettings.ReadFromXml
                // turns 0 or negative values into 100.
                printer.SettingsUsage.SetUsage(PbPrinterSettingsUsage.SettingUsage.UseRuntime, PbPrinterSettingsUsage.SettingType.Offset);
                printer.PbSettings.Offset = new PointF(otherSettings.HorzOffset, otherSettings.VertOffset);

                printer.PbSettings.ScaleFactorPercent = otherSettings.ScaleFactor;
            }
            #endregion

            #region Duplex

            // Duplex and collate come from the device mode when one is used; otherwise the stored
            // flags are always sent, so false actively turns them off.
            if (!useDevMode)
            {
                printer.SettingsUsage.SetUsage(PbPrinterSettingsUsage.SettingUsage.UseRuntime, PbPrinterSettingsUsage.SettingType.Duplex);
                printer.PbSettings.PrintDuplex = otherSettings.Duplex;
            }

            #endregion

            #region Collate

            if (!useDevMode)
            {
                printer.SettingsUsage.SetUsage(PbPrinterSettingsUsage.SettingUsage.UseRuntime, PbPrinterSettingsUsage.SettingType.Collate);
                printer.PbSettings.Collate = otherSettings.Collate;  
            }
            #endregion

            #region Copies

            // Copies is sent as stored, with no range check here; when read from XML it defaults
            // to 1 if missing.
            printer.SettingsUsage.SetUsage(PbPrinterSettingsUsage.SettingUsage.UseRuntime, PbPrinterSettingsUsage.SettingType.Copies);
            printer.PbSettings.Copies = otherSettings.Copies;

            #endregion

            #region ReverseOrder

            printer.SettingsUsage.SetUsage(PbPrinterSettingsUsage.SettingUsage.UseRuntime, PbPrinterSettingsUsage.SettingType.ReverseOrder);
            printer.PbSettings.ReverseOrder = otherSettings.ReverseOrder;

            #endregion

            // A file that fails to open raises ActionException with its path. The finally block
            // closes the document even when PrintPDF throws, and the using block then disposes it.
            using (PbViewDoc doc = new PbViewDoc())
            {
                if (!doc.OpenDocument(filePath))
                {
                    throw new ActionException(String.Format(Resources.strFmtErrOpenFile, filePath));
                }
                try
                {
                    printer.PDFDocument = doc;
                    printer.PrintPDF();

                }
                finally
                {
                    doc.CloseDocument();
                }
            }
        }

        public void Done()
        {}

        /// <summary>
        /// Properties are set and read by name through a Reflection wrapper built over this
        /// instance on each call.
        /// </summary>
        public void SetProperty(string name, object value)
        {
            Reflection refl = new Reflection(this);
            refl[name] = value;
        }

        public object GetProperty(string name)
        {
            Reflection refl = new Reflection(this);
            return refl[name];
        }

        /// <summary>
        /// Only checks whether the element's type child names this action, ignoring case (e.g.
        /// &lt;type&gt;AUTOPRINT&lt;/type&gt; matches); it does not load anything, and a missing
        /// type child gives false.
        /// </summary>
        public bool TryReadFromXml(XmlElement el)
        {
            return el["type"] != null && el["type"].InnerText.ToLower() == Name.ToLower();
        }

        /// <summary>
        /// A missing printer element is an error. A missing settings element returns early, which
        /// leaves every field (printer name, flags, device mode, display name) as it was and skips
        /// refreshing the settings control.
        /// </summary>
        public void ReadFromXml(XmlElement el)
        {
            XmlElement printer = el["printer"];
            if (printer == null)
            {
                throw new ActionException(Resources.strErrActionDef);
            }

            XmlElement settings = printer["settings"];
            if (settings == null)
            {
                return;
            }

            // The mere presence of the pagesize element enables it, overriding the enabled flag
            // read from inside that element; when it is absent, the existing object is kept but
            // disabled.
            if (settings["pagesize"] != null)
            {
                this.pageSize = new PageSize();
                this.pageSize.ReadFromXml(settings["pagesize"]);
                this.pageSize.Enabled = true;
            }
            else
            {
                this.pageSize.Enabled = false;
            }


            // Resolution follows the same rule as page size: its element's presence sets Enabled
            // to true, whatever the element's own enabled value.
            if (settings["resolution"] != null)
            {
                this.resolution = new Resolution();
                this.resolution.ReadFromXml(settings["resolution"]);
                this.resolution.Enabled = true;
            }
            else
            {
                this.resolution.Enabled = false;
            }

            if (settings["margins"] != null)
            {
                this.margins = new Margins();
                this.margins.ReadFromXml(settings["margins"]);
            }
            else
            {
                // Without a margins element, the previous margin values stay in the object but are
                // no longer applied.
                this.margins.Enabled = false;
            }

            // OtherSettings reads its values straight from the settings element's children,
            // matching WriteToXml, which writes them into the open settings element with no
            // wrapper element of their own.
            this.otherSettings = new OtherSettings();
            this.otherSettings.ReadFromXml(settings);

            ElementRW rw = new ElementRW(printer);
            PrinterName = rw.GetString("name");
            // A missing usedefault value means the system default printer is used, so a stored
            // printer name is ignored unless this is explicitly false.
            UseDefaultPrinter = rw.GetBool("usedefault", true);
            UseDevMode = rw.GetBool("usedevmode", false);
            // Device-mode data is base64. Malformed text makes Convert.FromBase64String throw
            // FormatException, which is caught here and leaves DevMode null, so PrintDocument then
            // falls back to the individual settings.
            try
            {
                string data = rw.GetString("devmode");
                if (!String.IsNullOrEmpty(data))
                {
                    DevMode = Convert.FromBase64String(data);
                }
                else
                {
                    DevMode = null;
                }
            }
            catch
            {
                DevMode = null;
            }

            // The enabled flag and display name are read from the action element itself, not from
            // the printer element.
            rw = new ElementRW(el);
            Enabled = rw.GetBool("enabled", true);
            DisplayName = rw.GetString("displayname", Resources.strDisplayName);

            
            // Disabled options are optional; when present they are loaded into the existing
            // DisabledOptions instance created by the constructor.
            if (el["disabled-options"] != null)
            {
                this.DisabledOptions.ReadFromXml(el["disabled-options"]);
            }
           

            // Runs last, so the settings control shows the values that were just loaded.
            Full.LoadFrom(this);
        }

        /// <summary>
        /// Full.SaveTo(this) runs first, so the fields hold the settings control's current values
        /// before they are serialised. The layout is the action element (omitted when writeElement
        /// is false) holding type, enabled, displayname, then a printer element containing a
        /// settings element, then disabled-options.
        /// </summary>
        public void WriteToXml(XmlWriter writer, bool writeElement)
        {
            Full.SaveTo(this);

            using (ElementRW rw = new ElementRW(writer, writeElement ? "action" : ""))
            {
                rw.WriteString("type", Name.ToLower());
                rw.WriteBool("enabled", Enabled);
                rw.WriteString("displayname", DisplayName);

                // The printer element is opened on the same writer that rw was built on, so name,
                // usedefault, usedevmode and devmode are written inside it, where ReadFromXml
                // looks for them.
                writer.WriteStartElement("printer");
                rw.WriteString("name", PrinterName);
                rw.WriteBool("usedefault", UseDefaultPrinter);
                rw.WriteBool("usedevmode", UseDevMode);
                // A null DevMode is written as an empty string, which ReadFromXml turns back into
                // null.
                try
                {
                    string data = "";
                    if (DevMode != null)
                    {
                        data = Convert.ToBase64String(DevMode);
                    }
                    rw.WriteString("devmode", data);

                }
                catch { }
                writer.WriteStartElement("settings");

                if (pageSize.Enabled)
                {

                    pageSize.WriteToXml(writer, true);
                }

                // Margins are always written, with their own enabled flag, which is kept on reading;
                // page size and resolution are written only when enabled, and on reading the mere
                // presence of their element enables them.
                margins.WriteToXml(writer, true);

                if (resolution.Enabled)
                {
                    resolution.WriteToXml(writer, true);
                }

                otherSettings.WriteToXml(writer, false);

                // The first end call closes settings and the second closes printer;
                // disabled-options then goes beside printer, inside the action element, where
                // ReadFromXml expects it.
                writer.WriteEndElement();
                writer.WriteEndElement();
                this.DisabledOptions.WriteToXml(writer, true);
            }
        }

        public void Dispose()
        {}


        public DisabledOptions DisabledOptions { get; private set; }
        #endregion

        #region IClientAction Members

        public void DisableClientFeatures()
        {

        }

        #endregion
    }

    /// <summary>
    /// Paper selection: either a named paper, matched against the printer's paper list, or "Custom"
    /// with Width and Height converted through Utils.Mm2Inch. Width and Height are read as integers
    /// but written as floats.
    /// </summary>
    internal class PageSize : XmlDataObject
    {
        public string Format { get; set; }

        public bool Enabled { get; set; }

        public PageSize()
        {
            Format = "Custom";
            Enabled = false;
        }

        public float Width { get; set; }

        public float Height { get; set; }

        public bool Landscape { get; set; }

        public override void ReadFromXml(XmlElement el)
        {
            ElementRW rw = new ElementRW(el);
            Format = rw.GetString("format");
            Width = rw.GetInt32("width");
            Height = rw.GetInt32("height");
            // Only the exact lowercase value "landscape" sets Landscape; any other value, or a
            // missing one, means portrait.
            var o = rw.GetString("orientation", "portrait");
            if (o == "landscape")
            {
                Landscape = true;
            }
            else
            {
                Landscape = false;
            }

            // This flag is overwritten with true by AutoPrintAction.ReadFromXml whenever the
            // pagesize element exists.
            Enabled = rw.GetBool("enabled");
        }

        public override void WriteToXml(XmlWriter writer, bool writeElement)
        {
            using (ElementRW rw = new ElementRW(writer, writeElement ? "pagesize" : ""))
            {
                rw.WriteString("format", Format);
                rw.WriteFloat("width", Width);
                rw.WriteFloat("height", Height);
                rw.WriteString("orientation", Landscape ? "landscape" : "portrait");
                rw.WriteBool("enabled", Enabled);
            }
        }

        /// <summary>
        /// For "Custom", the Utils.Mm2Inch result is multiplied by 100 and truncated, because
        /// PaperSize takes hundredths of an inch; e.g. a result of 8.2677 gives a width of 826.
        /// </summary>
        public System.Drawing.Printing.PaperSize GetPageSize(PbPrinter printer)
        {
            if (this.Format.ToLower() == "custom")
            {
                int width = (int)(Utils.Mm2Inch((double)Width) * 100);
                int height = (int)(Utils.Mm2Inch((double)Height) * 100);

                return new System.Drawing.Printing.PaperSize("custom", width, height);
            }

            // A named format is matched ignoring case, and the first paper with that name is
            // returned; with no match the result is null.
            foreach (System.Drawing.Printing.PaperSize testPaperSize in printer.PaperSizes)
            {                
                if (testPaperSize.PaperName.ToLower() == this.Format.ToLower())
                {
                    return testPaperSize;
                }
            }
            return null;
        }

        /// <summary>
        /// Same "custom" test as GetPageSize, but it returns false rather than calling ToLower on a
        /// null or empty Format.
        /// </summary>
        public bool IsCustom
        {
            get
            {
                return !string.IsNullOrEmpty(Format) && Format.ToLower() == "custom";
            }
        }
    }

    /// <summary>
    /// Stores the remaining print options, with resize, alignment and rotation kept as text labels
    /// that PrintDocument matches. The constructor's defaults are the same as the fallbacks used in
    /// ReadFromXml.
    /// </summary>
    internal class OtherSettings : XmlDataObject
    {
        

        public string ResizeOptions { get; set; }

        public string HorzAlign { get; set; }

        public string VertAlign { get; set; }

        public float HorzOffset { get; set; }

        public float VertOffset { get; set; }

        public bool Duplex { get; set; }

        public bool Collate { get; set; }

        public int Copies { get; set; }

        public bool ReverseOrder { get; set; }

        public float ScaleFactor { get; set; }

        public bool Borderless { get; set; }

        public String Rotation { get; set; }

        public float ThumbWidth { get; set; }

        public float ThumbHeight { get; set; }

        public OtherSettings()
        {
            Borderless = true;
            ResizeOptions = "scale";
            HorzAlign = "left";
            VertAlign = "top";
            HorzOffset = VertOffset = 0.0f;
            Duplex = false;
            Copies = 1;
            ReverseOrder = false;
            Collate = false;
            ScaleFactor = 100.0f;
            Rotation = "none";
            ThumbHeight = ThumbWidth = 100;
        }

        public override void ReadFromXml(XmlElement el)
        {
            ElementRW rw = new ElementRW(el);
            ResizeOptions = rw.GetString("resizeoptions", "scale");
            HorzAlign = rw.GetString("horzalign", "left");
            VertAlign = rw.GetString("vertalign", "top");
            HorzOffset = rw.GetFloat("horzoffset", 0.0f);
            VertOffset = rw.GetFloat("vertoffset", 0.0f);
            Duplex = rw.GetBool("duplex", false);
            Collate = rw.GetBool("collate", false);
            Copies = rw.GetInt32("copies", 1);
            ReverseOrder = rw.GetBool("reverseorder", false);

            ScaleFactor = rw.GetFloat("scalefactor", 100.0f);

            // A scale of 0 or below, e.g. -50, is reset to 100 percent.
            if (ScaleFactor <= 0)
            {
                ScaleFactor = 100.0f;
            }


            Borderless = rw.GetBool("borderless", true);
            Rotation = rw.GetString("rotation", "none");

            ThumbHeight = rw.GetFloat("thumbheight", 100.0f);
            ThumbWidth = rw.GetFloat("thumbwidth", 100.0f);
        }

        /// <summary>
        /// AutoPrintAction passes writeElement false, so these values become direct children of its
        /// already-open settings element.
        /// </summary>
        public override void WriteToXml(XmlWriter writer, bool writeElement)
        {
            using (ElementRW rw = new ElementRW(writer, writeElement ? "settings" : ""))
            {
                rw.WriteString("resizeoptions", ResizeOptions);
                rw.WriteString("horzalign", HorzAlign);
                rw.WriteString("vertalign", VertAlign);
                rw.WriteFloat("horzoffset", HorzOffset);
                rw.WriteFloat("vertoffset", VertOffset);
                rw.WriteBool("duplex", Duplex);
                rw.WriteBool("collate", Collate);
                rw.WriteBool("reverseorder", ReverseOrder);
                rw.WriteFloat("scalefactor", ScaleFactor);
                rw.WriteInt32("copies", Copies);
                rw.WriteBool("borderless", Borderless);
                rw.WriteString("rotation", Rotation);
                rw.WriteFloat("thumbwidth", ThumbWidth);
                rw.WriteFloat("thumbheight", ThumbHeight);
            }
        }
    }

    /// <summary>
    /// Predefined holds a PbPrinterSettings.Resolutions member name; DpiX and DpiY are used only
    /// when that name is "custom".
    /// </summary>
    internal class Resolution : XmlDataObject
    {
        public string Predefined { get; set; }

        public float DpiX { get; set; }

        public float DpiY { get; set; }

        public bool Enabled { get; set; }

        public Resolution()
        {
            Enabled = false;
            Predefined = "";
            DpiY = DpiX = 0;
        }

        public override void ReadFromXml(XmlElement el)
        {
            ElementRW rw = new ElementRW(el);
            this.Predefined = rw.GetString("predefined");
            this.DpiX = rw.GetFloat("dpix", 0);
            this.DpiY = rw.GetFloat("dpiy", 0);
            // Like PageSize.Enabled, this flag is overwritten with true by
            // AutoPrintAction.ReadFromXml whenever the resolution element exists.
            this.Enabled = rw.GetBool("enabled", false);
        }

        public override void WriteToXml(XmlWriter writer, bool writeElement)
        {
            using (ElementRW rw = new ElementRW(writer, writeElement ? "resolution" : ""))
            {
                rw.WriteString("predefined", Predefined);
                rw.WriteFloat("dpix", DpiX);    
                rw.WriteFloat("dpiy", DpiY);
                rw.WriteBool("enabled", Enabled);
            }
        }
    }

    /// <summary>
    /// Margin values are passed to PbSettings.Margins with no unit conversion. Unlike page size and
    /// resolution, the Enabled flag read from XML is kept.
    /// </summary>
    internal class Margins : XmlDataObject
    {
        public float Left { get; set; }

        public float Right { get; set; }
        
        public float Top { get; set; }

        public float Bottom { get; set; }

        public bool Enabled { get; set; }

        public Margins()
        {
            Enabled = false;
            Left = Top = Right = Bottom = 0;
        }

        public override void ReadFromXml(XmlElement el)
        {
            ElementRW rw = new ElementRW(el);
            this.Left = rw.GetFloat("left");
            this.Top = rw.GetFloat("top");
            this.Right = rw.GetFloat("right");
            this.Bottom = rw.GetFloat("bottom");
            this.Enabled = rw.GetBool("enabled");
        }

        public override void WriteToXml(XmlWriter writer, bool writeElement)
        {
            using (ElementRW rw = new ElementRW(writer, writeElement ? "margins" : ""))
            {
                rw.WriteFloat("left", Left);
                rw.WriteFloat("top", Top);
                rw.WriteFloat("right", Right);
                rw.WriteFloat("bottom", Bottom);
                rw.WriteBool("enabled", Enabled);
            }
        }
    }

    /// <summary>
    /// Wraps a PaperSize, whose dimensions are in hundredths of an inch, and reports them in whole
    /// millimetres: 827 gives 827 / 100 × 25.4 = 210.058, truncated to 210, and 1169 gives 296.926,
    /// truncated to 296.
    /// </summary>
    internal class MyPaperSize
    {
        public System.Drawing.Printing.PaperSize PaperSize { get; private set; }

        public MyPaperSize(System.Drawing.Printing.PaperSize paperSize)
        {
            PaperSize = paperSize;
        }

        /// <summary>
        /// Width and height are in hundredths of an inch, the unit PaperSize expects; the paper
        /// name is fixed to "Custom".
        /// </summary>
        public MyPaperSize(String name, int width, int height)
        {
            PaperSize = new System.Drawing.Printing.PaperSize("Custom", width, height);
        }

        /// <summary>
        /// Text rendering of this wrapper shows the underlying paper name.
        /// </summary>
        public override string ToString()
        {
            return PaperSize.PaperName;
        }

        public int Width
        {
            get
            {
                return (int)(PaperSize.Width / 100f * 25.4f);
            }
        }

        public int Height
        {
            get
            {
                return (int)(PaperSize.Height / 100f * 25.4f);
            }
        }
    }

    /// <summary>
    /// A printer name paired with an availability flag; a default-constructed instance has an empty
    /// name and WasAvailable false.
    /// </summary>
    internal class InstalledPrinter
    {
        public String PrinterName { get; set; }

        public Boolean WasAvailable { get; set; }

        public InstalledPrinter()
        {
            PrinterName = "";
            WasAvailable = false;
        }

        public override string ToString()
        {
            return PrinterName;
        }

        /// <summary>
        /// A snapshot of PrinterSettings.InstalledPrinters at call time, with WasAvailable set to
        /// true for each name; the array is empty when no printers are installed.
        /// </summary>
        public static InstalledPrinter[] GetInstalledPrinters()
        {
            List<InstalledPrinter> retVal = new List<InstalledPrinter>();
            foreach (String installedPrinter in PrinterSettings.InstalledPrinters)
            {
                retVal.Add(new InstalledPrinter()
                               {
                                   PrinterName = installedPrinter,
                                   WasAvailable = true
                               });
            }
            return retVal.ToArray();
        }
    }
}
