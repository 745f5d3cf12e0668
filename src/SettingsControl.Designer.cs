using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace renteBex.Actions.AutoPrint
{
    public class SettingsControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        [DllImport("kernel32.dll")]
        public static extern IntPtr GlobalAlloc(int flags, int size);

        [DllImport("kernel32.dll")]
        public static extern IntPtr GlobalLock(IntPtr hMem);

        [DllImport("kernel32.dll")]
        public static extern int GlobalUnlock(IntPtr hMem);

        [DllImport("kernel32.dll")]
        public static extern int GlobalFree(IntPtr hMem);

        public const int GPTR = 0x40;
        public const int IDOK = 1;
        public const int IDCANCEL = 2;

        private byte[] currentDevMode;

        private AutoPrintAction action;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			this.cmbPrinters = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.groupPaperSize = new System.Windows.Forms.GroupBox();
			this.labelPaperSizeMM = new System.Windows.Forms.Label();
			this.updPaperHeight = new System.Windows.Forms.NumericUpDown();
			this.labelPaperSizeX = new System.Windows.Forms.Label();
			this.labelPaperSize = new System.Windows.Forms.Label();
			this.updPaperWidth = new System.Windows.Forms.NumericUpDown();
			this.cmbPaperSize = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.groupPrinter = new System.Windows.Forms.GroupBox();
			this.chkUsePrinterSettings = new System.Windows.Forms.CheckBox();
			this.btnPrinterProperties = new System.Windows.Forms.Button();
			this.chkUseDefaultPrinter = new System.Windows.Forms.CheckBox();
			this.groupResizeOptions = new System.Windows.Forms.GroupBox();
			this.labelThumbHeight1 = new System.Windows.Forms.Label();
			this.updThumbHeight = new System.Windows.Forms.NumericUpDown();
			this.labelThumbHeight = new System.Windows.Forms.Label();
			this.labelThumbWidth1 = new System.Windows.Forms.Label();
			this.updThumbWidth = new System.Windows.Forms.NumericUpDown();
			this.labelThumbWidth = new System.Windows.Forms.Label();
			this.cmbVertAlign = new System.Windows.Forms.ComboBox();
			this.cmbHorzAlign = new System.Windows.Forms.ComboBox();
			this.labelScaleFactorPercent = new System.Windows.Forms.Label();
			this.labelVertOffsetMM = new System.Windows.Forms.Label();
			this.updVertOffset = new System.Windows.Forms.NumericUpDown();
			this.labelVertOffset = new System.Windows.Forms.Label();
			this.labelHorzOffsetMM = new System.Windows.Forms.Label();
			this.updHorzOffset = new System.Windows.Forms.NumericUpDown();
			this.labelHorzOffset = new System.Windows.Forms.Label();
			this.labelScaleFactor = new System.Windows.Forms.Label();
			this.updScaleFactor = new System.Windows.Forms.NumericUpDown();
			this.cmbResizeType = new System.Windows.Forms.ComboBox();
			this.labelType = new System.Windows.Forms.Label();
			this.groupOther = new System.Windows.Forms.GroupBox();
			this.chkBorderless = new System.Windows.Forms.CheckBox();
			this.updCopies = new System.Windows.Forms.NumericUpDown();
			this.labelCopies = new System.Windows.Forms.Label();
			this.chkDuplex = new System.Windows.Forms.CheckBox();
			this.chkReverseOrder = new System.Windows.Forms.CheckBox();
			this.chkCollate = new System.Windows.Forms.CheckBox();
			this.groupMargins = new System.Windows.Forms.GroupBox();
			this.label8 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label12 = new System.Windows.Forms.Label();
			this.updBottom = new System.Windows.Forms.NumericUpDown();
			this.label10 = new System.Windows.Forms.Label();
			this.updTop = new System.Windows.Forms.NumericUpDown();
			this.label7 = new System.Windows.Forms.Label();
			this.updRight = new System.Windows.Forms.NumericUpDown();
			this.label6 = new System.Windows.Forms.Label();
			this.updLeft = new System.Windows.Forms.NumericUpDown();
			this.chkMargins = new System.Windows.Forms.CheckBox();
			this.cmbRotation = new System.Windows.Forms.ComboBox();
			this.groupBoxRot = new System.Windows.Forms.GroupBox();
			this.groupPaperSize.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.updPaperHeight)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.updPaperWidth)).BeginInit();
			this.groupPrinter.SuspendLayout();
			this.groupResizeOptions.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.updThumbHeight)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.updThumbWidth)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.updVertOffset)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.updHorzOffset)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.updScaleFactor)).BeginInit();
			this.groupOther.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.updCopies)).BeginInit();
			this.groupMargins.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.updBottom)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.updTop)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.updRight)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.updLeft)).BeginInit();
			this.groupBoxRot.SuspendLayout();
			this.SuspendLayout();
			// 
			// cmbPrinters
			// 
			this.cmbPrinters.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbPrinters.FormattingEnabled = true;
			this.cmbPrinters.Location = new System.Drawing.Point(104, 16);
			this.cmbPrinters.Name = "cmbPrinters";
			this.cmbPrinters.Size = new System.Drawing.Size(224, 21);
			this.cmbPrinters.TabIndex = 0;
			this.cmbPrinters.SelectedIndexChanged += new System.EventHandler(this.cmbPrinters_SelectedIndexChanged);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(8, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(30, 13);
			this.label1.TabIndex = 2;
			this.label1.Text = "打印";
			// 
			// groupPaperSize
			// 
			this.groupPaperSize.Controls.Add(this.labelPaperSizeMM);
			this.groupPaperSize.Controls.Add(this.updPaperHeight);
			this.groupPaperSize.Controls.Add(this.labelPaperSizeX);
			this.groupPaperSize.Controls.Add(this.labelPaperSize);
			this.groupPaperSize.Controls.Add(this.updPaperWidth);
			this.groupPaperSize.Controls.Add(this.cmbPaperSize);
			this.groupPaperSize.Controls.Add(this.label2);
			this.groupPaperSize.Location = new System.Drawing.Point(184, 48);
			this.groupPaperSize.Name = "groupPaperSize";
			this.groupPaperSize.Size = new System.Drawing.Size(320, 80);
			this.groupPaperSize.TabIndex = 3;
			this.groupPaperSize.TabStop = false;
			this.groupPaperSize.Text = "页面大小";
			// 
			// labelPaperSizeMM
			// 
			this.labelPaperSizeMM.AutoSize = true;
			this.labelPaperSizeMM.Location = new System.Drawing.Point(208, 48);
			this.labelPaperSizeMM.Name = "labelPaperSizeMM";
			this.labelPaperSizeMM.Size = new System.Drawing.Size(20, 13);
			this.labelPaperSizeMM.TabIndex = 6;
			this.labelPaperSizeMM.Text = "mm";
			// 
			// updPaperHeight
			// 
			this.updPaperHeight.Location = new System.Drawing.Point(136, 48);
			this.updPaperHeight.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
			this.updPaperHeight.Name = "updPaperHeight";
			this.updPaperHeight.Size = new System.Drawing.Size(64, 20);
			this.updPaperHeight.TabIndex = 5;
			// 
			// labelPaperSizeX
			// 
			this.labelPaperSizeX.AutoSize = true;
			this.labelPaperSizeX.Location = new System.Drawing.Point(112, 48);
			this.labelPaperSizeX.Name = "labelPaperSizeX";
			this.labelPaperSizeX.Size = new System.Drawing.Size(12, 13);
			this.labelPaperSizeX.TabIndex = 4;
			this.labelPaperSizeX.Text = "x";
			// 
			// labelPaperSize
			// 
			this.labelPaperSize.AutoSize = true;
			this.labelPaperSize.Location = new System.Drawing.Point(8, 48);
			this.labelPaperSize.Name = "labelPaperSize";
			this.labelPaperSize.Size = new System.Drawing.Size(83, 13);
			this.labelPaperSize.TabIndex = 3;
			this.labelPaperSize.Text = "宽 x 高 (单位:mm)";
			// 
			// updPaperWidth
			// 
			this.updPaperWidth.Location = new System.Drawing.Point(40, 48);
			this.updPaperWidth.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
			this.updPaperWidth.Name = "updPaperWidth";
			this.updPaperWidth.Size = new System.Drawing.Size(64, 20);
			this.updPaperWidth.TabIndex = 2;
			// 
			// cmbPaperSize
			// 
			this.cmbPaperSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbPaperSize.FormattingEnabled = true;
			this.cmbPaperSize.Location = new System.Drawing.Point(40, 16);
			this.cmbPaperSize.Name = "cmbPaperSize";
			this.cmbPaperSize.Size = new System.Drawing.Size(272, 21);
			this.cmbPaperSize.TabIndex = 1;
			this.cmbPaperSize.SelectedIndexChanged += new System.EventHandler(this.cmbPaperSize_SelectedIndexChanged);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(8, 16);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(30, 13);
			this.label2.TabIndex = 0;
			this.label2.Text = "大小";
			// 
			// groupPrinter
			// 
			this.groupPrinter.Controls.Add(this.chkUsePrinterSettings);
			this.groupPrinter.Controls.Add(this.btnPrinterProperties);
			this.groupPrinter.Controls.Add(this.chkUseDefaultPrinter);
			this.groupPrinter.Controls.Add(this.cmbPrinters);
			this.groupPrinter.Controls.Add(this.label1);
			this.groupPrinter.Location = new System.Drawing.Point(0, 0);
			this.groupPrinter.Name = "groupPrinter";
			this.groupPrinter.Size = new System.Drawing.Size(504, 48);
			this.groupPrinter.TabIndex = 5;
			this.groupPrinter.TabStop = false;
			this.groupPrinter.Text = "打印机选择";
			// 
			// chkUsePrinterSettings
			// 
			this.chkUsePrinterSettings.AutoSize = true;
			this.chkUsePrinterSettings.Location = new System.Drawing.Point(344, 17);
			this.chkUsePrinterSettings.Name = "chkUsePrinterSettings";
			this.chkUsePrinterSettings.Size = new System.Drawing.Size(123, 17);
			this.chkUsePrinterSettings.TabIndex = 1;
			this.chkUsePrinterSettings.Text = "使用打印机本身的设置";
			this.chkUsePrinterSettings.UseVisualStyleBackColor = true;
			this.chkUsePrinterSettings.CheckedChanged += new System.EventHandler(this.chkUsePrinterSettings_CheckedChanged);
			// 
			// btnPrinterProperties
			// 
			this.btnPrinterProperties.Location = new System.Drawing.Point(472, 15);
			this.btnPrinterProperties.Name = "btnPrinterProperties";
			this.btnPrinterProperties.Size = new System.Drawing.Size(24, 24);
			this.btnPrinterProperties.TabIndex = 2;
			this.btnPrinterProperties.Text = "...";
			this.btnPrinterProperties.UseVisualStyleBackColor = true;
			this.btnPrinterProperties.Click += new System.EventHandler(this.btnPrinterProperties_Click);
			// 
			// chkUseDefaultPrinter
			// 
			this.chkUseDefaultPrinter.AutoSize = true;
			this.chkUseDefaultPrinter.Location = new System.Drawing.Point(336, 16);
			this.chkUseDefaultPrinter.Name = "chkUseDefaultPrinter";
			this.chkUseDefaultPrinter.Size = new System.Drawing.Size(135, 17);
			this.chkUseDefaultPrinter.TabIndex = 3;
			this.chkUseDefaultPrinter.Text = "使用操作系统的默认打印机";
			this.chkUseDefaultPrinter.UseVisualStyleBackColor = true;
			this.chkUseDefaultPrinter.CheckedChanged += new System.EventHandler(this.chkUseDefaultPrinter_CheckedChanged);
			// 
			// groupResizeOptions
			// 
			this.groupResizeOptions.Controls.Add(this.labelThumbHeight1);
			this.groupResizeOptions.Controls.Add(this.updThumbHeight);
			this.groupResizeOptions.Controls.Add(this.labelThumbHeight);
			this.groupResizeOptions.Controls.Add(this.labelThumbWidth1);
			this.groupResizeOptions.Controls.Add(this.updThumbWidth);
			this.groupResizeOptions.Controls.Add(this.labelThumbWidth);
			this.groupResizeOptions.Controls.Add(this.cmbVertAlign);
			this.groupResizeOptions.Controls.Add(this.cmbHorzAlign);
			this.groupResizeOptions.Controls.Add(this.labelScaleFactorPercent);
			this.groupResizeOptions.Controls.Add(this.labelVertOffsetMM);
			this.groupResizeOptions.Controls.Add(this.updVertOffset);
			this.groupResizeOptions.Controls.Add(this.labelVertOffset);
			this.groupResizeOptions.Controls.Add(this.labelHorzOffsetMM);
			this.groupResizeOptions.Controls.Add(this.updHorzOffset);
			this.groupResizeOptions.Controls.Add(this.labelHorzOffset);
			this.groupResizeOptions.Controls.Add(this.labelScaleFactor);
			this.groupResizeOptions.Controls.Add(this.updScaleFactor);
			this.groupResizeOptions.Controls.Add(this.cmbResizeType);
			this.groupResizeOptions.Controls.Add(this.labelType);
			this.groupResizeOptions.Location = new System.Drawing.Point(0, 304);
			this.groupResizeOptions.Name = "groupResizeOptions";
			this.groupResizeOptions.Size = new System.Drawing.Size(504, 152);
			this.groupResizeOptions.TabIndex = 7;
			this.groupResizeOptions.TabStop = false;
			this.groupResizeOptions.Text = "缩放设置";
			// 
			// labelThumbHeight1
			// 
			this.labelThumbHeight1.AutoSize = true;
			this.labelThumbHeight1.Location = new System.Drawing.Point(208, 123);
			this.labelThumbHeight1.Name = "labelThumbHeight1";
			this.labelThumbHeight1.Size = new System.Drawing.Size(20, 13);
			this.labelThumbHeight1.TabIndex = 18;
			this.labelThumbHeight1.Text = "mm";
			// 
			// updThumbHeight
			// 
			this.updThumbHeight.Location = new System.Drawing.Point(136, 123);
			this.updThumbHeight.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
			this.updThumbHeight.Name = "updThumbHeight";
			this.updThumbHeight.Size = new System.Drawing.Size(64, 20);
			this.updThumbHeight.TabIndex = 17;
			// 
			// labelThumbHeight
			// 
			this.labelThumbHeight.AutoSize = true;
			this.labelThumbHeight.Location = new System.Drawing.Point(80, 123);
			this.labelThumbHeight.Name = "labelThumbHeight";
			this.labelThumbHeight.Size = new System.Drawing.Size(33, 13);
			this.labelThumbHeight.TabIndex = 16;
			this.labelThumbHeight.Text = "高度：";
			// 
			// labelThumbWidth1
			// 
			this.labelThumbWidth1.AutoSize = true;
			this.labelThumbWidth1.Location = new System.Drawing.Point(208, 100);
			this.labelThumbWidth1.Name = "labelThumbWidth1";
			this.labelThumbWidth1.Size = new System.Drawing.Size(20, 13);
			this.labelThumbWidth1.TabIndex = 15;
			this.labelThumbWidth1.Text = "mm";
			// 
			// updThumbWidth
			// 
			this.updThumbWidth.Location = new System.Drawing.Point(136, 100);
			this.updThumbWidth.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
			this.updThumbWidth.Name = "updThumbWidth";
			this.updThumbWidth.Size = new System.Drawing.Size(64, 20);
			this.updThumbWidth.TabIndex = 14;
			// 
			// labelThumbWidth
			// 
			this.labelThumbWidth.AutoSize = true;
			this.labelThumbWidth.Location = new System.Drawing.Point(80, 100);
			this.labelThumbWidth.Name = "labelThumbWidth";
			this.labelThumbWidth.Size = new System.Drawing.Size(33, 13);
			this.labelThumbWidth.TabIndex = 13;
			this.labelThumbWidth.Text = "宽度：";
			// 
			// cmbVertAlign
			// 
			this.cmbVertAlign.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbVertAlign.FormattingEnabled = true;
			this.cmbVertAlign.Items.AddRange(new object[] {
            "顶部",
            "居中",
            "底部"});
			this.cmbVertAlign.Location = new System.Drawing.Point(384, 46);
			this.cmbVertAlign.Name = "cmbVertAlign";
			this.cmbVertAlign.Size = new System.Drawing.Size(112, 21);
			this.cmbVertAlign.TabIndex = 12;
			// 
			// cmbHorzAlign
			// 
			this.cmbHorzAlign.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbHorzAlign.FormattingEnabled = true;
			this.cmbHorzAlign.Items.AddRange(new object[] {
            "左侧",
            "居中",
            "右侧"});
			this.cmbHorzAlign.Location = new System.Drawing.Point(384, 20);
			this.cmbHorzAlign.Name = "cmbHorzAlign";
			this.cmbHorzAlign.Size = new System.Drawing.Size(112, 21);
			this.cmbHorzAlign.TabIndex = 11;
			// 
			// labelScaleFactorPercent
			// 
			this.labelScaleFactorPercent.AutoSize = true;
			this.labelScaleFactorPercent.Location = new System.Drawing.Point(216, 21);
			this.labelScaleFactorPercent.Name = "labelScaleFactorPercent";
			this.labelScaleFactorPercent.Size = new System.Drawing.Size(15, 13);
			this.labelScaleFactorPercent.TabIndex = 2;
			this.labelScaleFactorPercent.Text = "%";
			// 
			// labelVertOffsetMM
			// 
			this.labelVertOffsetMM.AutoSize = true;
			this.labelVertOffsetMM.Location = new System.Drawing.Point(208, 71);
			this.labelVertOffsetMM.Name = "labelVertOffsetMM";
			this.labelVertOffsetMM.Size = new System.Drawing.Size(20, 13);
			this.labelVertOffsetMM.TabIndex = 10;
			this.labelVertOffsetMM.Text = "mm";
			// 
			// updVertOffset
			// 
			this.updVertOffset.Location = new System.Drawing.Point(136, 72);
			this.updVertOffset.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
			this.updVertOffset.Minimum = new decimal(new int[] {
            10000,
            0,
            0,
            -2147483648});
			this.updVertOffset.Name = "updVertOffset";
			this.updVertOffset.Size = new System.Drawing.Size(64, 20);
			this.updVertOffset.TabIndex = 9;
			// 
			// labelVertOffset
			// 
			this.labelVertOffset.AutoSize = true;
			this.labelVertOffset.Location = new System.Drawing.Point(64, 71);
			this.labelVertOffset.Name = "labelVertOffset";
			this.labelVertOffset.Size = new System.Drawing.Size(45, 13);
			this.labelVertOffset.TabIndex = 8;
			this.labelVertOffset.Text = "垂直偏移:";
			// 
			// labelHorzOffsetMM
			// 
			this.labelHorzOffsetMM.AutoSize = true;
			this.labelHorzOffsetMM.Location = new System.Drawing.Point(208, 47);
			this.labelHorzOffsetMM.Name = "labelHorzOffsetMM";
			this.labelHorzOffsetMM.Size = new System.Drawing.Size(20, 13);
			this.labelHorzOffsetMM.TabIndex = 7;
			this.labelHorzOffsetMM.Text = "mm";
			// 
			// updHorzOffset
			// 
			this.updHorzOffset.Location = new System.Drawing.Point(136, 46);
			this.updHorzOffset.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
			this.updHorzOffset.Minimum = new decimal(new int[] {
            10000,
            0,
            0,
            -2147483648});
			this.updHorzOffset.Name = "updHorzOffset";
			this.updHorzOffset.Size = new System.Drawing.Size(64, 20);
			this.updHorzOffset.TabIndex = 6;
			// 
			// labelHorzOffset
			// 
			this.labelHorzOffset.AutoSize = true;
			this.labelHorzOffset.Location = new System.Drawing.Point(64, 46);
			this.labelHorzOffset.Name = "labelHorzOffset";
			this.labelHorzOffset.Size = new System.Drawing.Size(45, 13);
			this.labelHorzOffset.TabIndex = 5;
			this.labelHorzOffset.Text = "水平偏移:";
			// 
			// labelScaleFactor
			// 
			this.labelScaleFactor.AutoSize = true;
			this.labelScaleFactor.Location = new System.Drawing.Point(88, 20);
			this.labelScaleFactor.Name = "labelScaleFactor";
			this.labelScaleFactor.Size = new System.Drawing.Size(33, 13);
			this.labelScaleFactor.TabIndex = 4;
			this.labelScaleFactor.Text = "缩放:";
			// 
			// updScaleFactor
			// 
			this.updScaleFactor.Location = new System.Drawing.Point(136, 20);
			this.updScaleFactor.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
			this.updScaleFactor.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.updScaleFactor.Name = "updScaleFactor";
			this.updScaleFactor.Size = new System.Drawing.Size(64, 20);
			this.updScaleFactor.TabIndex = 3;
			this.updScaleFactor.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
			// 
			// cmbResizeType
			// 
			this.cmbResizeType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbResizeType.FormattingEnabled = true;
			this.cmbResizeType.Items.AddRange(new object[] {
            "调整为合适大小",
            "增满纸张",
            "缩放比例",
            "拉伸内容以填满纸张",
            "生成小图"});
			this.cmbResizeType.Location = new System.Drawing.Point(136, 16);
			this.cmbResizeType.Name = "cmbResizeType";
			this.cmbResizeType.Size = new System.Drawing.Size(360, 21);
			this.cmbResizeType.TabIndex = 2;
			this.cmbResizeType.SelectedIndexChanged += new System.EventHandler(this.cmbResizeType_SelectedIndexChanged);
			// 
			// labelType
			// 
			this.labelType.AutoSize = true;
			this.labelType.Location = new System.Drawing.Point(112, 20);
			this.labelType.Name = "labelType";
			this.labelType.Size = new System.Drawing.Size(31, 13);
			this.labelType.TabIndex = 1;
			this.labelType.Text = "类型:";
			// 
			// groupOther
			// 
			this.groupOther.Controls.Add(this.chkBorderless);
			this.groupOther.Controls.Add(this.updCopies);
			this.groupOther.Controls.Add(this.labelCopies);
			this.groupOther.Controls.Add(this.chkDuplex);
			this.groupOther.Controls.Add(this.chkReverseOrder);
			this.groupOther.Controls.Add(this.chkCollate);
			this.groupOther.Location = new System.Drawing.Point(0, 224);
			this.groupOther.Name = "groupOther";
			this.groupOther.Size = new System.Drawing.Size(504, 80);
			this.groupOther.TabIndex = 8;
			this.groupOther.TabStop = false;
			this.groupOther.Text = "其他";
			// 
			// chkBorderless
			// 
			this.chkBorderless.AutoSize = true;
			this.chkBorderless.Location = new System.Drawing.Point(200, 48);
			this.chkBorderless.Name = "chkBorderless";
			this.chkBorderless.Size = new System.Drawing.Size(75, 17);
			this.chkBorderless.TabIndex = 7;
			this.chkBorderless.Text = "无边框打印";
			this.chkBorderless.UseVisualStyleBackColor = true;
			// 
			// updCopies
			// 
			this.updCopies.Location = new System.Drawing.Point(136, 16);
			this.updCopies.Maximum = new decimal(new int[] {
            99,
            0,
            0,
            0});
			this.updCopies.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.updCopies.Name = "updCopies";
			this.updCopies.Size = new System.Drawing.Size(56, 20);
			this.updCopies.TabIndex = 6;
			this.updCopies.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			// 
			// labelCopies
			// 
			this.labelCopies.AutoSize = true;
			this.labelCopies.Location = new System.Drawing.Point(80, 16);
			this.labelCopies.Name = "labelCopies";
			this.labelCopies.Size = new System.Drawing.Size(33, 13);
			this.labelCopies.TabIndex = 5;
			this.labelCopies.Text = "份数:";
			// 
			// chkDuplex
			// 
			this.chkDuplex.AutoSize = true;
			this.chkDuplex.Location = new System.Drawing.Point(104, 48);
			this.chkDuplex.Name = "chkDuplex";
			this.chkDuplex.Size = new System.Drawing.Size(75, 17);
			this.chkDuplex.TabIndex = 4;
			this.chkDuplex.Text = "双面打印";
			this.chkDuplex.UseVisualStyleBackColor = true;
			// 
			// chkReverseOrder
			// 
			this.chkReverseOrder.AutoSize = true;
			this.chkReverseOrder.Location = new System.Drawing.Point(200, 24);
			this.chkReverseOrder.Name = "chkReverseOrder";
			this.chkReverseOrder.Size = new System.Drawing.Size(63, 17);
			this.chkReverseOrder.TabIndex = 3;
			this.chkReverseOrder.Text = "倒序打";
			this.chkReverseOrder.UseVisualStyleBackColor = true;
			// 
			// chkCollate
			// 
			this.chkCollate.AutoSize = true;
			this.chkCollate.Location = new System.Drawing.Point(104, 24);
			this.chkCollate.Name = "chkCollate";
			this.chkCollate.Size = new System.Drawing.Size(63, 17);
			this.chkCollate.TabIndex = 2;
			this.chkCollate.Text = "自动分";
			this.chkCollate.UseVisualStyleBackColor = true;
			// 
			// groupMargins
			// 
			this.groupMargins.Controls.Add(this.label8);
			this.groupMargins.Controls.Add(this.label5);
			this.groupMargins.Controls.Add(this.label12);
			this.groupMargins.Controls.Add(this.updBottom);
			this.groupMargins.Controls.Add(this.label10);
			this.groupMargins.Controls.Add(this.updTop);
			this.groupMargins.Controls.Add(this.label7);
			this.groupMargins.Controls.Add(this.updRight);
			this.groupMargins.Controls.Add(this.label6);
			this.groupMargins.Controls.Add(this.updLeft);
			this.groupMargins.Location = new System.Drawing.Point(184, 144);
			this.groupMargins.Name = "groupMargins";
			this.groupMargins.Size = new System.Drawing.Size(320, 72);
			this.groupMargins.TabIndex = 11;
			this.groupMargins.TabStop = false;
			this.groupMargins.Text = "边距设置";
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(232, 24);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(56, 13);
			this.label8.TabIndex = 6;
			this.label8.Text = "下边距(mm)";
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(16, 24);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(56, 13);
			this.label5.TabIndex = 0;
			this.label5.Text = "左边距(mm)";
			// 
			// label12
			// 
			this.label12.AutoSize = true;
			this.label12.Location = new System.Drawing.Point(232, 48);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(56, 13);
			this.label12.TabIndex = 10;
			this.label12.Text = "右边距(mm)";
			// 
			// updBottom
			// 
			this.updBottom.Location = new System.Drawing.Point(296, 24);
			this.updBottom.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
			this.updBottom.Name = "updBottom";
			this.updBottom.Size = new System.Drawing.Size(56, 20);
			this.updBottom.TabIndex = 7;
			// 
			// label10
			// 
			this.label10.AutoSize = true;
			this.label10.Location = new System.Drawing.Point(160, 24);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(56, 13);
			this.label10.TabIndex = 4;
			this.label10.Text = "上边距(mm)";
			// 
			// updTop
			// 
			this.updTop.Location = new System.Drawing.Point(224, 24);
			this.updTop.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
			this.updTop.Name = "updTop";
			this.updTop.Size = new System.Drawing.Size(56, 20);
			this.updTop.TabIndex = 5;
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(160, 48);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(30, 13);
			this.label7.TabIndex = 8;
			this.label7.Text = "布局:";
			// 
			// updRight
			// 
			this.updRight.Location = new System.Drawing.Point(296, 48);
			this.updRight.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
			this.updRight.Name = "updRight";
			this.updRight.Size = new System.Drawing.Size(56, 20);
			this.updRight.TabIndex = 11;
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(8, 48);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(60, 13);
			this.label6.TabIndex = 2;
			this.label6.Text = "列间距(mm):";
			// 
			// updLeft
			// 
			this.updLeft.Location = new System.Drawing.Point(104, 24);
			this.updLeft.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
			this.updLeft.Name = "updLeft";
			this.updLeft.Size = new System.Drawing.Size(56, 20);
			this.updLeft.TabIndex = 1;
			// 
			// chkMargins
			// 
			this.chkMargins.AutoSize = true;
			this.chkMargins.Location = new System.Drawing.Point(184, 144);
			this.chkMargins.Name = "chkMargins";
			this.chkMargins.Size = new System.Drawing.Size(75, 17);
			this.chkMargins.TabIndex = 10;
			this.chkMargins.Text = "应用边距";
			this.chkMargins.UseVisualStyleBackColor = true;
			this.chkMargins.CheckedChanged += new System.EventHandler(this.chkMargins_CheckedChanged);
			// 
			// cmbRotation
			// 
			this.cmbRotation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbRotation.FormattingEnabled = true;
			this.cmbRotation.Items.AddRange(new object[] {
            "不旋转",
            "顺时针旋转90度",
            "逆时针旋转90度",
            "旋转180度"});
			this.cmbRotation.Location = new System.Drawing.Point(8, 16);
			this.cmbRotation.Name = "cmbRotation";
			this.cmbRotation.Size = new System.Drawing.Size(128, 21);
			this.cmbRotation.TabIndex = 12;
			// 
			// groupBoxRot
			// 
			this.groupBoxRot.Controls.Add(this.cmbRotation);
			this.groupBoxRot.Location = new System.Drawing.Point(8, 48);
			this.groupBoxRot.Name = "groupBoxRot";
			this.groupBoxRot.Size = new System.Drawing.Size(168, 48);
			this.groupBoxRot.TabIndex = 13;
			this.groupBoxRot.TabStop = false;
			this.groupBoxRot.Text = "方向";
			// 
			// SettingsControl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBoxRot);
			this.Controls.Add(this.chkMargins);
			this.Controls.Add(this.groupMargins);
			this.Controls.Add(this.groupOther);
			this.Controls.Add(this.groupResizeOptions);
			this.Controls.Add(this.groupPrinter);
			this.Controls.Add(this.groupPaperSize);
			this.Name = "SettingsControl";
			this.groupPaperSize.ResumeLayout(false);
			this.groupPaperSize.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.updPaperHeight)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.updPaperWidth)).EndInit();
			this.groupPrinter.ResumeLayout(false);
			this.groupPrinter.PerformLayout();
			this.groupResizeOptions.ResumeLayout(false);
			this.groupResizeOptions.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.updThumbHeight)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.updThumbWidth)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.updVertOffset)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.updHorzOffset)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.updScaleFactor)).EndInit();
			this.groupOther.ResumeLayout(false);
			this.groupOther.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.updCopies)).EndInit();
			this.groupMargins.ResumeLayout(false);
			this.groupMargins.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.updBottom)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.updTop)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.updRight)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.updLeft)).EndInit();
			this.groupBoxRot.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.ComboBox cmbPrinters;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupPaperSize;
        private System.Windows.Forms.GroupBox groupPrinter;
        private System.Windows.Forms.ComboBox cmbPaperSize;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown updPaperWidth;
        private System.Windows.Forms.Label labelPaperSizeMM;
        private System.Windows.Forms.NumericUpDown updPaperHeight;
        private System.Windows.Forms.Label labelPaperSizeX;
        private System.Windows.Forms.Label labelPaperSize;
        private System.Windows.Forms.GroupBox groupResizeOptions;
        private System.Windows.Forms.ComboBox cmbResizeType;
        private System.Windows.Forms.Label labelType;
        private System.Windows.Forms.Label labelScaleFactor;
        private System.Windows.Forms.NumericUpDown updScaleFactor;
        private System.Windows.Forms.Label labelHorzOffset;
        private System.Windows.Forms.Label labelVertOffsetMM;
        private System.Windows.Forms.NumericUpDown updVertOffset;
        private System.Windows.Forms.Label labelVertOffset;
        private System.Windows.Forms.Label labelHorzOffsetMM;
        private System.Windows.Forms.NumericUpDown updHorzOffset;
        private System.Windows.Forms.Label labelScaleFactorPercent;
        private System.Windows.Forms.GroupBox groupOther;
        private System.Windows.Forms.CheckBox chkReverseOrder;
        private System.Windows.Forms.CheckBox chkCollate;
        private System.Windows.Forms.NumericUpDown updCopies;
        private System.Windows.Forms.Label labelCopies;
        private System.Windows.Forms.CheckBox chkDuplex;
        private System.Windows.Forms.GroupBox groupMargins;
        private System.Windows.Forms.CheckBox chkMargins;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.NumericUpDown updLeft;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.NumericUpDown updBottom;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.NumericUpDown updTop;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.NumericUpDown updRight;
        private System.Windows.Forms.ComboBox cmbHorzAlign;
        private System.Windows.Forms.ComboBox cmbVertAlign;
        private System.Windows.Forms.CheckBox chkBorderless;
        private System.Windows.Forms.CheckBox chkUseDefaultPrinter;
        private System.Windows.Forms.Button btnPrinterProperties;
        private System.Windows.Forms.CheckBox chkUsePrinterSettings;
        private System.Windows.Forms.ComboBox cmbRotation;
        private System.Windows.Forms.Label labelThumbHeight1;
        private System.Windows.Forms.NumericUpDown updThumbHeight;
        private System.Windows.Forms.Label labelThumbHeight;
        private System.Windows.Forms.Label labelThumbWidth1;
        private System.Windows.Forms.NumericUpDown updThumbWidth;
        private System.Windows.Forms.Label labelThumbWidth;
        private System.Windows.Forms.GroupBox groupBoxRot;

        public SettingsControl()
        {
            InitializeComponent();
            if (!this.DesignMode)
            {
                LoadPrinters();
                cmbResizeType.SelectedIndex = 2;
                this.cmbResizeType_SelectedIndexChanged(null, null);
                this.chkMargins_CheckedChanged(null, null);
                this.cmbVertAlign.SelectedIndex = 1;
                this.cmbHorzAlign.SelectedIndex = 1;
                chkUseDefaultPrinter_CheckedChanged(null, null);
                try
                {
                    cmbRotation.SelectedIndex = 0;
                }
                catch { }
                chkBorderless.Checked = true;
            }
        }

        IntPtr AllocHGlobalForBytes(byte[] data, out IntPtr hMem)
        {
            hMem = IntPtr.Zero;
            if (data == null || data.Length == 0)
                return IntPtr.Zero;
            hMem = GlobalAlloc(GPTR, data.Length);
            IntPtr ptr = GlobalLock(hMem);
            System.Runtime.InteropServices.Marshal.Copy(data, 0, ptr, data.Length);
            return ptr;
        }

        void LoadPrinters()
        {
            cmbPrinters.Items.Clear();
            cmbPrinters.Items.AddRange(InstalledPrinter.GetInstalledPrinters());
            if (cmbPrinters.Items.Count > 0)
            {
                cmbPrinters.SelectedIndex = 0;
            }
            else
            {
                cmbPrinters.SelectedIndex = -1;
            }
            groupPaperSize.Enabled = cmbPrinters.Items.Count > 0;
        }

        public void RefreshPrinters()
        {
            foreach (InstalledPrinter p in InstalledPrinter.GetInstalledPrinters())
            {
                AddOrSelectPrinter(p.PrinterName, false);
            }
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
        }

        void AddOrSelectPrinter(string printerName, bool select)
        {
            for (int i = 0; i < cmbPrinters.Items.Count; i++)
            {
                InstalledPrinter prt = (InstalledPrinter)cmbPrinters.Items[i];
                if (prt.PrinterName.ToLower() == printerName.ToLower())
                {
                    if (select) cmbPrinters.SelectedIndex = i;
                    return;
                }
            }
            InstalledPrinter p = new InstalledPrinter();
            p.PrinterName = printerName;
            p.WasAvailable = false;
            int ind = cmbPrinters.Items.Add(p);
            if (select) cmbPrinters.SelectedIndex = ind;
        }

        void HandleSelectedIndexChanged(byte[] devMode)
        {
            cmbPaperSize.Items.Clear();
            PrinterSettings prnSettings = new PrinterSettings();
            prnSettings.PrinterName = cmbPrinters.Text;
            int ind = 0;
            int defaultRawKind = prnSettings.DefaultPageSettings.PaperSize.RawKind;
            foreach (PaperSize paperSize in prnSettings.PaperSizes)
            {
                if (paperSize.Kind == PaperKind.Custom) continue;
                int i = cmbPaperSize.Items.Add(new MyPaperSize(paperSize));
                if (paperSize.RawKind == defaultRawKind) ind = i;
            }
            cmbPaperSize.Items.Add(new MyPaperSize("Custom", 827, 1170)); // A4, 210 x 297 mm, in hundredths of an inch

            cmbPaperSize.SelectedIndex = ind;
            cmbPaperSize_SelectedIndexChanged(null, null);
        }

        private void cmbPrinters_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                HandleSelectedIndexChanged(null);
                if (!isLoading)
                    currentDevMode = null;
                ProcessDisabledOptions();
            }
            catch
            {
            }
        }
        private void cmbPaperSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            MyPaperSize ps = cmbPaperSize.SelectedItem as MyPaperSize;
            if (ps != null)
            {
                updPaperWidth.Value = ps.Width;
                updPaperHeight.Value = ps.Height;

                if (ps.PaperSize.Kind == PaperKind.Custom)
                {
                    updPaperWidth.Enabled = updPaperHeight.Enabled = true;
                    labelPaperSize.Enabled = labelPaperSizeX.Enabled = labelPaperSizeMM.Enabled = true;
                }
                else
                {
                    updPaperWidth.Enabled = updPaperHeight.Enabled = false;
                    labelPaperSize.Enabled = labelPaperSizeX.Enabled = labelPaperSizeMM.Enabled = false;
                }
            }
            else
            {
                updPaperWidth.Enabled = updPaperHeight.Enabled = false;
                labelPaperSize.Enabled = labelPaperSizeX.Enabled = labelPaperSizeMM.Enabled = false;
            }
            ProcessDisabledOptions();
        }
        private void cmbResizeType_SelectedIndexChanged(object sender, EventArgs e)
        {
            int i = cmbResizeType.SelectedIndex;
            bool enableZoom = i == 2;
            bool enablePreview = i == 4;
            labelScaleFactor.Enabled = updScaleFactor.Enabled = enableZoom;
            labelScaleFactorPercent.Enabled = enableZoom;
            labelVertOffset.Enabled = labelVertOffsetMM.Enabled = enableZoom;
            labelHorzOffset.Enabled = labelHorzOffsetMM.Enabled = enableZoom;
            updVertOffset.Enabled = updHorzOffset.Enabled = enableZoom;
            cmbHorzAlign.Enabled = cmbVertAlign.Enabled = enableZoom;
            labelThumbHeight.Enabled = labelThumbHeight1.Enabled = enablePreview;
            labelThumbWidth.Enabled = labelThumbWidth1.Enabled = enablePreview;
            updThumbHeight.Enabled = updThumbWidth.Enabled = enablePreview;
            ProcessDisabledOptions();
        }

        private void chkMargins_CheckedChanged(object sender, EventArgs e)
        {
            groupMargins.Enabled = chkMargins.Checked;
            ProcessDisabledOptions();
        }
        void ProcessDisabledOptions()
        {
            if (action != null)
                ProcessDisabledOptions(action);
        }
        void ProcessDisabledOptions(AutoPrintAction a)
        {
            if (a.DisabledOptions.Options.Contains("printer-selection"))
            {
                cmbPrinters.Enabled = false;
            }
            if (a.DisabledOptions.Options.Contains("printer-properties"))
            {
                btnPrinterProperties.Enabled = false;
            }
            if (a.DisabledOptions.Options.Contains("use-default-printer"))
            {
                chkUseDefaultPrinter.Enabled = false;
            }
            if (a.DisabledOptions.Options.Contains("use-printer-settings"))
            {
                chkUsePrinterSettings.Enabled = false;
            }
            if (a.DisabledOptions.Options.Contains("paper-size"))
            {
                groupPaperSize.Enabled = false;
            }
            if (a.DisabledOptions.Options.Contains("resize-options"))
            {
                groupResizeOptions.Enabled = false;
            }
            if (a.DisabledOptions.Options.Contains("margins"))
            {
                chkMargins.Enabled = false;
                groupMargins.Enabled = false;
            }
            if (a.DisabledOptions.Options.Contains("copies"))
            {
                labelCopies.Enabled = updCopies.Enabled = false;
            }
            if (a.DisabledOptions.Options.Contains("collate"))
            {
                chkCollate.Enabled = false;
            }
            if (a.DisabledOptions.Options.Contains("duplex"))
            {
                chkDuplex.Enabled = false;
            }
            if (a.DisabledOptions.Options.Contains("reverse-order"))
            {
                chkReverseOrder.Enabled = false;
            }
            if (a.DisabledOptions.Options.Contains("borderless"))
            {
                chkBorderless.Enabled = false;
            }
            if (a.DisabledOptions.Options.Contains("rotation"))
            {
                groupBoxRot.Enabled = false;
            }
        }
        internal int FindCmbIndex(string value, ComboBox cmb, bool select, bool selectFirstIfNotFound)
        {
            value = value == null ? "" : value;
            int found = -1;
            for (int i = 0; i < cmb.Items.Count; i++)
            {
                if (value.ToLower() == cmb.Items[i].ToString().ToLower())
                {
                    found = i;
                    break;
                }
            }
            if (select)
            {
                if (found >= 0)
                {
                    cmb.SelectedIndex = found;
                }
                else if (selectFirstIfNotFound && cmb.Items.Count > 0)
                {
                    cmb.SelectedIndex = 0;
                }
            }
            return found;
        }
        bool isLoading;
        internal void LoadFrom(AutoPrintAction a)
        {
            isLoading = true;
            try
            {
                action = a;
                AddOrSelectPrinter(a.PrinterName, true);
                this.cmbPrinters_SelectedIndexChanged(null, null);
                if (a.pageSize.Enabled)
                {
                    this.FindCmbIndex(a.pageSize.Format, cmbPaperSize, true, false);
                }
                this.cmbPaperSize_SelectedIndexChanged(null, null);
                if (a.pageSize.Enabled && a.pageSize.IsCustom)
                {
                    updPaperWidth.Value = (decimal)a.pageSize.Width;
                    updPaperHeight.Value = (decimal)a.pageSize.Height;
                }

                chkMargins.Checked = a.margins.Enabled;
                updLeft.Value = (decimal)a.margins.Left;
                updTop.Value = (decimal)a.margins.Top;
                updRight.Value = (decimal)a.margins.Right;
                updBottom.Value = (decimal)a.margins.Bottom;

                this.FindCmbIndex(a.otherSettings.ResizeOptions, cmbResizeType, true, true);
                this.cmbResizeType_SelectedIndexChanged(null, null);
                updScaleFactor.Value = (decimal)a.otherSettings.ScaleFactor;
                updHorzOffset.Value = (decimal)a.otherSettings.HorzOffset;
                updVertOffset.Value = (decimal)a.otherSettings.VertOffset;
                this.FindCmbIndex(a.otherSettings.HorzAlign, cmbHorzAlign, true, false);
                this.FindCmbIndex(a.otherSettings.VertAlign, cmbVertAlign, true, false);
                updThumbWidth.Value = (decimal)a.otherSettings.ThumbWidth;
                updThumbHeight.Value = (decimal)a.otherSettings.ThumbHeight;

                chkBorderless.Checked = a.otherSettings.Borderless;
                updCopies.Value = a.otherSettings.Copies;
                chkDuplex.Checked = a.otherSettings.Duplex;
                chkReverseOrder.Checked = a.otherSettings.ReverseOrder;
                chkCollate.Checked = a.otherSettings.Collate;
                FindCmbIndex(a.otherSettings.Rotation, cmbRotation, true, true);

                chkUseDefaultPrinter.Checked = a.UseDefaultPrinter;
                chkUseDefaultPrinter_CheckedChanged(null, null);
                currentDevMode = a.DevMode;
                chkUsePrinterSettings.Checked = a.UseDevMode;
                chkUsePrinterSettings_CheckedChanged(null, null);

                ProcessDisabledOptions(a);
            }
            finally
            {
                isLoading = false;
            }
        }
        internal void SaveTo(AutoPrintAction a)
        {
            action = a;
            a.PrinterName = cmbPrinters.Text;
            a.pageSize.Enabled = true;
            a.pageSize.Format = cmbPaperSize.Text;
            a.pageSize.Width = (float)updPaperWidth.Value;
            a.pageSize.Height = (float)updPaperHeight.Value;
            a.margins.Enabled = chkMargins.Checked;
            a.margins.Left = (float)updLeft.Value;
            a.margins.Top = (float)updTop.Value;
            a.margins.Right = (float)updRight.Value;
            a.margins.Bottom = (float)updBottom.Value;
            a.otherSettings.ResizeOptions = cmbResizeType.Text;
            a.otherSettings.ScaleFactor = (float)updScaleFactor.Value;
            a.otherSettings.HorzOffset = (float)updHorzOffset.Value;
            a.otherSettings.VertOffset = (float)updVertOffset.Value;
            a.otherSettings.HorzAlign = cmbHorzAlign.Text;
            a.otherSettings.VertAlign = cmbVertAlign.Text;
            a.otherSettings.ThumbWidth = (float)updThumbWidth.Value;
            a.otherSettings.ThumbHeight = (float)updThumbHeight.Value;
            a.otherSettings.Borderless = chkBorderless.Checked;
            a.otherSettings.Copies = (int)updCopies.Value;
            a.otherSettings.Duplex = chkDuplex.Checked;
            a.otherSettings.Collate = chkCollate.Checked;
            a.otherSettings.ReverseOrder = chkReverseOrder.Checked;
            a.otherSettings.Rotation = cmbRotation.Text;
            a.UseDefaultPrinter = chkUseDefaultPrinter.Checked;
            a.DevMode = currentDevMode;
            a.UseDevMode = chkUsePrinterSettings.Checked;
        }

        private void chkUseDefaultPrinter_CheckedChanged(object sender, EventArgs e)
        {
            if (action == null)
            {
                cmbPrinters.Enabled = !chkUseDefaultPrinter.Checked;
                cmbPaperSize.Enabled = !chkUseDefaultPrinter.Checked;
                chkUsePrinterSettings.Enabled = !chkUseDefaultPrinter.Checked;
            }
            else
            {
                DisabledOptions o = action.DisabledOptions;

                cmbPrinters.Enabled = !chkUseDefaultPrinter.Checked && !o.Options.Contains("printer-selection");
                cmbPaperSize.Enabled = !chkUseDefaultPrinter.Checked && !o.Options.Contains("paper-size");
                chkUsePrinterSettings.Enabled = !chkUseDefaultPrinter.Checked && !o.Options.Contains("use-printer-settings");
            }
            btnPrinterProperties.Enabled = chkUsePrinterSettings.Checked && !chkUseDefaultPrinter.Checked;
            chkUsePrinterSettings.Enabled = !chkUseDefaultPrinter.Checked;
            ProcessDisabledOptions();
        }

        private void btnPrinterProperties_Click(object sender, EventArgs e)
        {
            try
            {
                PbView.PbPrint.DevMode devMode = PbView.PbPrint.DevMode.FromPrinterDialog("",
                    cmbPrinters.Text, currentDevMode, this.Handle);
                if (devMode != null)
                {
                    currentDevMode = devMode.Bytes;
                    this.HandleSelectedIndexChanged(currentDevMode);
                }
            }
            catch (Exception) { }
        }

        private void chkUsePrinterSettings_CheckedChanged(object sender, EventArgs e)
        {
            groupPaperSize.Enabled = !chkUsePrinterSettings.Checked;
            btnPrinterProperties.Enabled = chkUsePrinterSettings.Checked && !chkUseDefaultPrinter.Checked;
            chkUseDefaultPrinter.Enabled = !chkUsePrinterSettings.Checked;
            ProcessDisabledOptions();
        }
    }
}
