/*
 * Checks AutoPrintAction in three ways. Definitions built from the string helpers are loaded and
 * written back. Its settings panel is driven by finding controls by name. Batch runs are captured
 * as the print-job ticket that the PbView stub writes to standard output. Print swaps Console.Out
 * for the whole process, which is why the assembly attribute turns off parallel test runs.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using renteBex.Actions;
using renteBex.Actions.AutoPrint;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AutoPrint.Tests
{
    // Run the README's printer script first: the tests print on CUPS's default queue "Office".
    public class AutoPrintActionTests
    {
        /// <summary>
        /// Settings shared by three tests. The batch test looks for their copies 2 and duplex true
        /// in the ticket.
        /// </summary>
        const string OtherSettings =
            "<resizeoptions>缩放比例</resizeoptions><horzalign>右侧</horzalign><vertalign>居中</vertalign>" +
            "<horzoffset>5</horzoffset><vertoffset>-7</vertoffset><duplex>true</duplex><collate>true</collate>" +
            "<reverseorder>true</reverseorder><scalefactor>150</scalefactor><copies>2</copies>" +
            "<borderless>false</borderless><rotation>顺时针旋转90度</rotation><thumbwidth>40</thumbwidth><thumbheight>60</thumbheight>";

        const string CustomPageSize = "<pagesize><format>Custom</format><width>100</width><height>150</height></pagesize>";

        /// <summary>
        /// The ticket shows these margins unchanged, as 5 6 7 8 after the enabled flag.
        /// </summary>
        const string Margins = "<margins><left>5</left><top>6</top><right>7</right><bottom>8</bottom><enabled>true</enabled></margins>";

        /// <summary>
        /// The element order here must match the order in which the action writes, because the
        /// round-trip test compares the OuterXml text.
        /// </summary>
        static string Definition(string printer, string settings, string disabledOptions = "<disabled-options />")
        {
            return "<action><type>autoprint</type><enabled>true</enabled><displayname>自动打印</displayname><printer>" + printer +
                   "<settings>" + settings + "</settings></printer>" + disabledOptions + "</action>";
        }

        /// <summary>
        /// usedevmode is true exactly when devMode text is given; without it the devmode element is
        /// empty.
        /// </summary>
        static string Printer(string name, bool useDefault, string devMode = "")
        {
            return String.Format("<name>{0}</name><usedefault>{1}</usedefault><usedevmode>{2}</usedevmode>{3}",
                name, useDefault ? "true" : "false", devMode == "" ? "false" : "true", devMode == "" ? "<devmode />" : "<devmode>" + devMode + "</devmode>");
        }

        static XmlElement Parse(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            return doc.DocumentElement;
        }

        static AutoPrintAction Load(string definition)
        {
            AutoPrintAction action = new AutoPrintAction();
            action.ReadFromXml(Parse(definition));
            return action;
        }

        static string Write(AutoPrintAction action)
        {
            StringBuilder xml = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(xml, new XmlWriterSettings() { OmitXmlDeclaration = true }))
            {
                action.WriteToXml(writer, true);
            }
            return xml.ToString();
        }

        /// <summary>
        /// Searches nested controls too. A name that is not found makes the indexer throw, which
        /// fails the test.
        /// </summary>
        static T Find<T>(AutoPrintAction action, string name) where T : Control
        {
            return (T)action.FullUI.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// Only the leading %PDF- matters to the stub's OpenDocument. The files are left in the
        /// temp folder.
        /// </summary>
        static string Pdf()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pdf");
            File.WriteAllText(path, "%PDF-1.4\ntrailer<<>>\n%%EOF\n");
            return path;
        }

        /// <summary>Runs the definition in batch, as a host does, and returns the printed ticket.</summary>
        static string Print(string definition)
        {
            TextWriter stdout = Console.Out;
            StringWriter ticket = new StringWriter();
            // Console.Out is process-wide, so this capture would also collect other tests' output
            // if they ran in parallel. The finally restores it even when Run throws, as in the
            // bad-definition test.
            Console.SetOut(ticket);
            try
            {
                // A fresh action, neither initialised nor loaded, so every setting in the ticket
                // comes from the context's definition text, as in the host's run mode.
                new AutoPrintAction().Run(Pdf(), new ActionContext() { IsBatch = true, ActionDefinition = definition });
            }
            finally
            {
                Console.SetOut(stdout);
            }
            return ticket.ToString();
        }

        [Fact]
        public void DefinitionKeepsItsSettingsThroughThePanel()
        {
            string definition = Definition(Printer("Office", false),
                "<pagesize><format>US Letter</format><width>215</width><height>279</height><orientation>portrait</orientation><enabled>true</enabled></pagesize>" +
                Margins + OtherSettings,
                "<disabled-options><option>copies</option><option>margins</option></disabled-options>");

            // Both sides are parsed before the comparison, so only element names, order and text
            // count, not whitespace or empty-element syntax.
            Assert.Equal(Parse(definition).OuterXml, Parse(Write(Load(definition))).OuterXml);

            // Margins switched off in the panel stay off when the saved definition is run.
            AutoPrintAction action = Load(definition);
            // The trailing space in the expected text ends the match at the flag, whatever margin
            // values follow it.
            Find<CheckBox>(action, "chkMargins").Checked = false;
            Assert.Contains("Margins: False ", Print(Write(action)));
        }

        [Fact]
        public void DisabledOptionsDisableTheirControls()
        {
            AutoPrintAction action = Load(Definition(Printer("Office", false), Margins,
                "<disabled-options><option>copies</option><option>margins</option></disabled-options>"));

            Assert.False(Find<Control>(action, "updCopies").Enabled);
            Assert.False(Find<Control>(action, "chkMargins").Enabled);
            Assert.False(Find<Control>(action, "groupMargins").Enabled);
            Assert.True(Find<Control>(action, "chkDuplex").Enabled);
        }

        [Fact]
        public void BatchRunPrintsWithTheDefinitionsSettings()
        {
            string ticket = Print(Definition(Printer("Office", false),
                CustomPageSize + "<resolution><predefined>custom</predefined><dpix>300</dpix><dpiy>600</dpiy></resolution>" + Margins + OtherSettings));

            Assert.StartsWith("Printer: Office\n", ticket);
            // The numbers are 100 mm and 150 mm in hundredths of an inch with the fraction
            // dropped: 100 / 25.4 × 100 = 393.7 gives 393, and 150 / 25.4 × 100 = 590.55 gives
            // 590.
            Assert.Contains("PaperSize: custom 393 x 590\n", ticket);
            Assert.Contains("Resolution: Custom 300 x 600\n", ticket);
            Assert.Contains("Margins: True 5 6 7 8\n", ticket);
            Assert.Contains("Copies: 2\n", ticket);
            Assert.Contains("Duplex: True\n", ticket);
        }

        [Fact]
        public void DefaultPrinterComesFromTheSpooler()
        {
            // With usedefault true the name in the definition is ignored, and the job goes to the
            // spooler's default queue.
            string ticket = Print(Definition(Printer("Elsewhere", true), ""));

            Assert.StartsWith("Printer: Office\n", ticket);
        }

        [Fact]
        public void DevModeLeavesPaperMarginsDuplexAndCollateToThePrinter()
        {
            // The devmode element holds the driver bytes in Base64. The stub prints those bytes as
            // UTF-8 with newlines turned into spaces.
            string devMode = Convert.ToBase64String(Encoding.UTF8.GetBytes("Copies=2\nDuplex=Vertical\n"));
            string ticket = Print(Definition(Printer("Office", false, devMode), CustomPageSize + Margins + OtherSettings));

            Assert.Contains("DevMode: True Copies=2 Duplex=Vertical\n", ticket);
            // When a devmode is used, paper size, margins, duplex and collate are not runtime
            // settings, so they are absent from the ticket while copies are still printed.
            Assert.DoesNotContain("PaperSize:", ticket);
            Assert.DoesNotContain("Margins:", ticket);
            Assert.DoesNotContain("Duplex: ", ticket);
            Assert.DoesNotContain("Collate:", ticket);
            Assert.Contains("Copies: 2\n", ticket);
        }

        [Fact]
        public void BadDefinitionsAndFilesGiveActionExceptions()
        {
            // A definition without a printer element fails while loading, not later at Run.
            ActionException noPrinter = Assert.Throws<ActionException>(() => Load("<action><type>autoprint</type></action>"));
            Assert.Equal("动作定义无效", noPrinter.Message);

            // Text that is not well-formed XML fails at Run with the same message.
            ActionException notXml = Assert.Throws<ActionException>(() => Print("<action>"));
            Assert.Equal("动作定义无效", notXml.Message);

            string text = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
            File.WriteAllText(text, "not a PDF");
            ActionException notPdf = Assert.Throws<ActionException>(() =>
                Load(Definition(Printer("Office", false), "")).Run(text, new ActionContext()));
            Assert.Equal("无法打开文件 " + text, notPdf.Message);
        }

        [Fact]
        public void CustomPaperSizeEntryIsA4()
        {
            AutoPrintAction action = new AutoPrintAction();
            ComboBox paperSize = Find<ComboBox>(action, "cmbPaperSize");
            // The last entry is the custom size. Choosing it in a fresh action fills in 210 x 297.
            paperSize.SelectedIndex = paperSize.Items.Count - 1;

            Assert.Equal("Custom", paperSize.Text);
            Assert.Equal(210m, Find<NumericUpDown>(action, "updPaperWidth").Value);
            Assert.Equal(297m, Find<NumericUpDown>(action, "updPaperHeight").Value);
        }

        [Fact]
        public void CustomPaperSizeFromTheDefinitionIsKept()
        {
            // Loading a custom size keeps its own width and height instead of the 210 x 297 that
            // the panel offers.
            AutoPrintAction action = Load(Definition(Printer("Office", false), CustomPageSize));

            XmlElement pageSize = Parse(Write(action))["printer"]["settings"]["pagesize"];
            Assert.Equal("100", pageSize["width"].InnerText);
            Assert.Equal("150", pageSize["height"].InnerText);
        }

        [Fact]
        public void RotationResizeAndAlignmentChosenInThePanelArePrinted()
        {
            AutoPrintAction action = new AutoPrintAction();
            // Rotation index 1 prints Right, and resize index 2 prints Scale with the default
            // factor of 100. The alignment indexes 2 and 0 print Right and Left.
            Find<ComboBox>(action, "cmbRotation").SelectedIndex = 1;
            Find<ComboBox>(action, "cmbResizeType").SelectedIndex = 2;
            Find<ComboBox>(action, "cmbHorzAlign").SelectedIndex = 2;
            Find<ComboBox>(action, "cmbVertAlign").SelectedIndex = 0;

            string ticket = Print(Write(action));

            Assert.Contains("OrientationLength: Right\n", ticket);
            Assert.Contains("ResizeOptions: Scale 100\n", ticket);
            Assert.Contains("HorzAlign: Right Left\n", ticket);
        }

        [Fact]
        public void PropertiesAreSetAndReadByName()
        {
            AutoPrintAction action = new AutoPrintAction();
            action.SetProperty("PrinterName", "Office");

            Assert.Equal("Office", action.GetProperty("PrinterName"));
            Assert.Equal("1/Office", action.RelevantInfo);
        }
    }
}
