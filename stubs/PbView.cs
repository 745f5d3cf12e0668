// Stand-in for PbView, the PDF rendering and printing library. It renders nothing: PbPrinter.PrintPDF
// writes a print-job ticket to standard output with the printer, the document and each setting that
// the caller marked for use at run time, and DevMode.FromPrinterDialog stands in for the printer
// driver's settings dialog with Mono's PrintDialog.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace PbView
{
    public enum PageRotation { None, Left, Right, Rotate180 }

    public class PbViewDoc : IDisposable
    {
        public string FilePath { get; private set; }

        /// <summary>True only when the file exists and begins with "%PDF-".</summary>
        public bool OpenDocument(string path)
        {
            if (!File.Exists(path))
            {
                return false;
            }
            byte[] head = new byte[5];
            using (FileStream stream = File.OpenRead(path))
            {
                if (stream.Read(head, 0, 5) != 5 || Encoding.ASCII.GetString(head) != "%PDF-")
                {
                    return false;
                }
            }
            FilePath = path;
            return true;
        }

        public void CloseDocument()
        {
            FilePath = null;
        }

        public void Dispose()
        {
            CloseDocument();
        }
    }
}

namespace PbView.PbPrint
{
    public class PbPrinterSettingsUsage
    {
        public enum SettingUsage { UseBasicMask, UseRuntime }

        public enum SettingType
        {
            DevMode, PaperSize, Resolution, Borderless, Margins, OrientationLength, ResizeOptions,
            ThumbnailsSize, HorzAlign, Offset, Duplex, Collate, Copies, ReverseOrder
        }

        private readonly Dictionary<SettingType, SettingUsage> usages = new Dictionary<SettingType, SettingUsage>();

        public void SetUsage(SettingUsage usage)
        {
            foreach (SettingType type in Enum.GetValues(typeof(SettingType)))
            {
                usages[type] = usage;
            }
        }

        public void SetUsage(SettingUsage usage, SettingType type)
        {
            usages[type] = usage;
        }

        public bool IsRuntime(SettingType type)
        {
            SettingUsage usage;
            return usages.TryGetValue(type, out usage) && usage == SettingUsage.UseRuntime;
        }
    }

    public class PageMargins
    {
        public float Left, Top, Right, Bottom;
    }

    public class PbPrinterSettings
    {
        public enum Resolutions { Custom, Draft, Low, Medium, High }

        public enum Resize { None, Fit, Scale, Thumbnails, RotateToFit }

        public enum Alignment { Left, Center, Right }

        public bool UseDevmode;
        public DevMode DevMode;
        public PaperSize PaperSize;
        public Resolutions Resolution;
        public int ResolutionX, ResolutionY;
        public bool Borderless;
        public PageMargins Margins = new PageMargins();
        public bool UsePageMargins;
        public PageRotation Rotation;
        public Resize ResizeOption;
        public SizeF ThumbnailsSize;
        public Alignment HorzAlign, VertAlign;
        public PointF Offset;
        public float ScaleFactorPercent = 100;
        public bool PrintDuplex, Collate, ReverseOrder;
        public int Copies = 1;
    }

    public class DevMode
    {
        public byte[] Bytes { get; private set; }

        public DevMode(string deviceName, byte[] bytes)
        {
            Bytes = bytes;
        }

        /// <summary>
        /// Shows the print dialog for the printer; on OK the chosen settings, as UTF-8 text lines,
        /// are the returned DevMode's bytes. Null on Cancel.
        /// </summary>
        public static DevMode FromPrinterDialog(string deviceName, string printerName, byte[] devMode, IntPtr owner)
        {
            using (PrintDialog dialog = new PrintDialog())
            {
                dialog.PrinterSettings.PrinterName = printerName;
                if (dialog.ShowDialog(Control.FromHandle(owner)) != DialogResult.OK)
                {
                    return null;
                }
                PrinterSettings s = dialog.PrinterSettings;
                string text = String.Format("Copies={0}\nCollate={1}\nDuplex={2}\nPaperSize={3}\nLandscape={4}\n",
                    s.Copies, s.Collate, s.Duplex, s.DefaultPageSettings.PaperSize.PaperName, s.DefaultPageSettings.Landscape);
                return new DevMode(deviceName, Encoding.UTF8.GetBytes(text));
            }
        }
    }

    public class PbPrinter
    {
        private readonly string printerName;

        public PbPrinterSettingsUsage SettingsUsage { get; private set; }

        public PbPrinterSettings PbSettings { get; private set; }

        public PbViewDoc PDFDocument { get; set; }

        public PbPrinter(string printerName)
        {
            this.printerName = printerName;
            SettingsUsage = new PbPrinterSettingsUsage();
            PbSettings = new PbPrinterSettings();
        }

        public PrinterSettings.PaperSizeCollection PaperSizes
        {
            get { return new PrinterSettings() { PrinterName = printerName }.PaperSizes; }
        }

        /// <summary>The stand-in device: writes the print-job ticket to standard output.</summary>
        public void PrintPDF()
        {
            PbPrinterSettings s = PbSettings;
            StringBuilder ticket = new StringBuilder();
            ticket.AppendFormat("Printer: {0}\nDocument: {1}\n", printerName, PDFDocument.FilePath);
            foreach (PbPrinterSettingsUsage.SettingType type in Enum.GetValues(typeof(PbPrinterSettingsUsage.SettingType)))
            {
                if (SettingsUsage.IsRuntime(type))
                {
                    ticket.AppendFormat("{0}: {1}\n", type, Value(type, s));
                }
            }
            Console.Out.Write(ticket.ToString());
        }

        private static string Value(PbPrinterSettingsUsage.SettingType type, PbPrinterSettings s)
        {
            switch (type)
            {
                case PbPrinterSettingsUsage.SettingType.DevMode:
                    return s.UseDevmode + " " + Encoding.UTF8.GetString(s.DevMode.Bytes).Replace('\n', ' ').Trim();
                case PbPrinterSettingsUsage.SettingType.PaperSize:
                    return String.Format("{0} {1} x {2}", s.PaperSize.PaperName, s.PaperSize.Width, s.PaperSize.Height);
                case PbPrinterSettingsUsage.SettingType.Resolution:
                    return String.Format("{0} {1} x {2}", s.Resolution, s.ResolutionX, s.ResolutionY);
                case PbPrinterSettingsUsage.SettingType.Borderless:
                    return s.Borderless.ToString();
                case PbPrinterSettingsUsage.SettingType.Margins:
                    return String.Format("{0} {1} {2} {3} {4}", s.UsePageMargins, s.Margins.Left, s.Margins.Top, s.Margins.Right, s.Margins.Bottom);
                case PbPrinterSettingsUsage.SettingType.OrientationLength:
                    return s.Rotation.ToString();
                case PbPrinterSettingsUsage.SettingType.ResizeOptions:
                    return s.ResizeOption == PbPrinterSettings.Resize.Scale ? "Scale " + s.ScaleFactorPercent : s.ResizeOption.ToString();
                case PbPrinterSettingsUsage.SettingType.ThumbnailsSize:
                    return s.ThumbnailsSize.Width + " x " + s.ThumbnailsSize.Height;
                case PbPrinterSettingsUsage.SettingType.HorzAlign:
                    return s.HorzAlign + " " + s.VertAlign;
                case PbPrinterSettingsUsage.SettingType.Offset:
                    return s.Offset.X + " " + s.Offset.Y;
                case PbPrinterSettingsUsage.SettingType.Duplex:
                    return s.PrintDuplex.ToString();
                case PbPrinterSettingsUsage.SettingType.Collate:
                    return s.Collate.ToString();
                case PbPrinterSettingsUsage.SettingType.Copies:
                    return s.Copies.ToString();
                default:
                    return s.ReverseOrder.ToString();
            }
        }
    }
}
