namespace Ixranix
{
    partial class MirEditor
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MirEditor));
            this.captionLabel1 = new System.Windows.Forms.Label();
            this.captionLabel2 = new System.Windows.Forms.Label();
            this.captionLabel3 = new System.Windows.Forms.Label();
            this.captionLabel4 = new System.Windows.Forms.Label();
            this.captionLabel5 = new System.Windows.Forms.Label();
            this.captionLabel6 = new System.Windows.Forms.Label();
            this.captionLabel7 = new System.Windows.Forms.Label();
            this.captionLabel8 = new System.Windows.Forms.Label();
            this.captionLabel9 = new System.Windows.Forms.Label();
            this.captionLabel10 = new System.Windows.Forms.Label();
            this.captionLabel11 = new System.Windows.Forms.Label();
            this.captionLabel12 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.radioButton6 = new System.Windows.Forms.RadioButton();
            this.radioButton5 = new System.Windows.Forms.RadioButton();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.radioButton3 = new System.Windows.Forms.RadioButton();
            this.radioButton4 = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.captionLabel49 = new System.Windows.Forms.Label();
            this.WFIDtextBox = new System.Windows.Forms.TextBox();
            this.captionLabel48 = new System.Windows.Forms.Label();
            this.NoteRichTextBox = new System.Windows.Forms.RichTextBox();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.lblPassDieCount = new System.Windows.Forms.Label();
            this.lblDieTotalCount = new System.Windows.Forms.Label();
            this.comboBox2 = new System.Windows.Forms.ComboBox();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.lblDiePertime = new System.Windows.Forms.Label();
            this.lblminDieTesttime = new System.Windows.Forms.Label();
            this.lblmaxDieTesttime = new System.Windows.Forms.Label();
            this.lblTotalTestTime = new System.Windows.Forms.Label();
            this.captionLabel45 = new System.Windows.Forms.Label();
            this.captionLabel46 = new System.Windows.Forms.Label();
            this.captionLabel47 = new System.Windows.Forms.Label();
            this.calcButton = new System.Windows.Forms.Button();
            this.tbScale = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.lblIdleHour = new System.Windows.Forms.Label();
            this.lblTestHour = new System.Windows.Forms.Label();
            this.lblTotalTestHour = new System.Windows.Forms.Label();
            this.captionLabel44 = new System.Windows.Forms.Label();
            this.captionLabel43 = new System.Windows.Forms.Label();
            this.captionLabel42 = new System.Windows.Forms.Label();
            this.captionLabel41 = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.Site15textBox = new System.Windows.Forms.TextBox();
            this.site15Label = new System.Windows.Forms.Label();
            this.Site14textBox = new System.Windows.Forms.TextBox();
            this.site14Label = new System.Windows.Forms.Label();
            this.Site13textBox = new System.Windows.Forms.TextBox();
            this.site13Label = new System.Windows.Forms.Label();
            this.Site12textBox = new System.Windows.Forms.TextBox();
            this.site12Label = new System.Windows.Forms.Label();
            this.Site11textBox = new System.Windows.Forms.TextBox();
            this.site11Label = new System.Windows.Forms.Label();
            this.Site10textBox = new System.Windows.Forms.TextBox();
            this.site10Label = new System.Windows.Forms.Label();
            this.Site9textBox = new System.Windows.Forms.TextBox();
            this.site9Label = new System.Windows.Forms.Label();
            this.Site8textBox = new System.Windows.Forms.TextBox();
            this.site8Label = new System.Windows.Forms.Label();
            this.Site7textBox = new System.Windows.Forms.TextBox();
            this.site7Label = new System.Windows.Forms.Label();
            this.Site6textBox = new System.Windows.Forms.TextBox();
            this.site6Label = new System.Windows.Forms.Label();
            this.Site5textBox = new System.Windows.Forms.TextBox();
            this.site5Label = new System.Windows.Forms.Label();
            this.Site4textBox = new System.Windows.Forms.TextBox();
            this.site4Label = new System.Windows.Forms.Label();
            this.Site3textBox = new System.Windows.Forms.TextBox();
            this.site3Label = new System.Windows.Forms.Label();
            this.Site2textBox = new System.Windows.Forms.TextBox();
            this.site2Label = new System.Windows.Forms.Label();
            this.Site1textBox = new System.Windows.Forms.TextBox();
            this.site1Label = new System.Windows.Forms.Label();
            this.SiteNotextBox = new System.Windows.Forms.TextBox();
            this.captionLabel40 = new System.Windows.Forms.Label();
            this.ExtraField9textBox = new System.Windows.Forms.TextBox();
            this.captionLabel32 = new System.Windows.Forms.Label();
            this.ExtraField8textBox = new System.Windows.Forms.TextBox();
            this.captionLabel33 = new System.Windows.Forms.Label();
            this.ExtraField7textBox = new System.Windows.Forms.TextBox();
            this.captionLabel34 = new System.Windows.Forms.Label();
            this.ExtraField6textBox = new System.Windows.Forms.TextBox();
            this.captionLabel35 = new System.Windows.Forms.Label();
            this.ExtraField5textBox = new System.Windows.Forms.TextBox();
            this.captionLabel36 = new System.Windows.Forms.Label();
            this.ExtraField4textBox = new System.Windows.Forms.TextBox();
            this.captionLabel37 = new System.Windows.Forms.Label();
            this.ExtraField3textBox = new System.Windows.Forms.TextBox();
            this.captionLabel38 = new System.Windows.Forms.Label();
            this.ExtraField2textBox = new System.Windows.Forms.TextBox();
            this.captionLabel39 = new System.Windows.Forms.Label();
            this.ExtraField1textBox = new System.Windows.Forms.TextBox();
            this.captionLabel31 = new System.Windows.Forms.Label();
            this.FinishDatetextBox = new System.Windows.Forms.TextBox();
            this.ProbecounttextBox = new System.Windows.Forms.TextBox();
            this.RemarktextBox = new System.Windows.Forms.TextBox();
            this.EngRemarktextBox = new System.Windows.Forms.TextBox();
            this.JobNamtextBox = new System.Windows.Forms.TextBox();
            this.LoadBoardIDtextBox = new System.Windows.Forms.TextBox();
            this.PNtextBox = new System.Windows.Forms.TextBox();
            this.ProbertextBox = new System.Windows.Forms.TextBox();
            this.ChipTypetextBox = new System.Windows.Forms.TextBox();
            this.PackageIDtextBox = new System.Windows.Forms.TextBox();
            this.PackageTypetextBox = new System.Windows.Forms.TextBox();
            this.ManagerTextBox = new System.Windows.Forms.TextBox();
            this.TestNotextBox = new System.Windows.Forms.TextBox();
            this.TestFreqtextBox = new System.Windows.Forms.TextBox();
            this.AssemblyLotIDTextBox = new System.Windows.Forms.TextBox();
            this.EquipmenttextBox = new System.Windows.Forms.TextBox();
            this.ProductIDTextBox = new System.Windows.Forms.TextBox();
            this.TestCodetextBox = new System.Windows.Forms.TextBox();
            this.ProducttextBox = new System.Windows.Forms.TextBox();
            this.OperatortextBox = new System.Windows.Forms.TextBox();
            this.ProjectTextBox = new System.Windows.Forms.TextBox();
            this.DevicenametextBox = new System.Windows.Forms.TextBox();
            this.ChannelCountTextBox = new System.Windows.Forms.TextBox();
            this.TesterIDtextBox = new System.Windows.Forms.TextBox();
            this.LoadboardIDTextBox = new System.Windows.Forms.TextBox();
            this.ProberCardIDTextBox = new System.Windows.Forms.TextBox();
            this.ProberIDTextBox = new System.Windows.Forms.TextBox();
            this.StartDatetextBox = new System.Windows.Forms.TextBox();
            this.MainHandTextBox = new System.Windows.Forms.TextBox();
            this.HandWorkerTextBox = new System.Windows.Forms.TextBox();
            this.saveButton = new System.Windows.Forms.Button();
            this.closeButton = new System.Windows.Forms.Button();
            this.captionLabel30 = new System.Windows.Forms.Label();
            this.captionLabel29 = new System.Windows.Forms.Label();
            this.captionLabel28 = new System.Windows.Forms.Label();
            this.captionLabel23 = new System.Windows.Forms.Label();
            this.captionLabel24 = new System.Windows.Forms.Label();
            this.captionLabel25 = new System.Windows.Forms.Label();
            this.captionLabel26 = new System.Windows.Forms.Label();
            this.captionLabel27 = new System.Windows.Forms.Label();
            this.captionLabel20 = new System.Windows.Forms.Label();
            this.captionLabel21 = new System.Windows.Forms.Label();
            this.captionLabel22 = new System.Windows.Forms.Label();
            this.captionLabel13 = new System.Windows.Forms.Label();
            this.captionLabel14 = new System.Windows.Forms.Label();
            this.captionLabel15 = new System.Windows.Forms.Label();
            this.captionLabel16 = new System.Windows.Forms.Label();
            this.captionLabel17 = new System.Windows.Forms.Label();
            this.captionLabel18 = new System.Windows.Forms.Label();
            this.captionLabel19 = new System.Windows.Forms.Label();
            this.SToreMIRTOSTDF = new System.Windows.Forms.SaveFileDialog();
            this.sWFToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.radioButton2 = new System.Windows.Forms.RadioButton();
            this.panel1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.SuspendLayout();
            // 
            // captionLabel1
            // 
            resources.ApplyResources(this.captionLabel1, "captionLabel1");
            this.captionLabel1.Name = "captionLabel1";
            // 
            // captionLabel2
            // 
            resources.ApplyResources(this.captionLabel2, "captionLabel2");
            this.captionLabel2.Name = "captionLabel2";
            // 
            // captionLabel3
            // 
            resources.ApplyResources(this.captionLabel3, "captionLabel3");
            this.captionLabel3.Name = "captionLabel3";
            // 
            // captionLabel4
            // 
            resources.ApplyResources(this.captionLabel4, "captionLabel4");
            this.captionLabel4.Name = "captionLabel4";
            // 
            // captionLabel5
            // 
            resources.ApplyResources(this.captionLabel5, "captionLabel5");
            this.captionLabel5.Name = "captionLabel5";
            // 
            // captionLabel6
            // 
            resources.ApplyResources(this.captionLabel6, "captionLabel6");
            this.captionLabel6.Name = "captionLabel6";
            // 
            // captionLabel7
            // 
            resources.ApplyResources(this.captionLabel7, "captionLabel7");
            this.captionLabel7.Name = "captionLabel7";
            // 
            // captionLabel8
            // 
            resources.ApplyResources(this.captionLabel8, "captionLabel8");
            this.captionLabel8.Name = "captionLabel8";
            // 
            // captionLabel9
            // 
            resources.ApplyResources(this.captionLabel9, "captionLabel9");
            this.captionLabel9.Name = "captionLabel9";
            // 
            // captionLabel10
            // 
            resources.ApplyResources(this.captionLabel10, "captionLabel10");
            this.captionLabel10.Name = "captionLabel10";
            // 
            // captionLabel11
            // 
            resources.ApplyResources(this.captionLabel11, "captionLabel11");
            this.captionLabel11.Name = "captionLabel11";
            // 
            // captionLabel12
            // 
            resources.ApplyResources(this.captionLabel12, "captionLabel12");
            this.captionLabel12.Name = "captionLabel12";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.groupBox3);
            this.panel1.Controls.Add(this.groupBox2);
            this.panel1.Controls.Add(this.groupBox1);
            this.panel1.Controls.Add(this.captionLabel48);
            this.panel1.Controls.Add(this.NoteRichTextBox);
            this.panel1.Controls.Add(this.groupBox4);
            this.panel1.Controls.Add(this.Site15textBox);
            this.panel1.Controls.Add(this.site15Label);
            this.panel1.Controls.Add(this.Site14textBox);
            this.panel1.Controls.Add(this.site14Label);
            this.panel1.Controls.Add(this.Site13textBox);
            this.panel1.Controls.Add(this.site13Label);
            this.panel1.Controls.Add(this.Site12textBox);
            this.panel1.Controls.Add(this.site12Label);
            this.panel1.Controls.Add(this.Site11textBox);
            this.panel1.Controls.Add(this.site11Label);
            this.panel1.Controls.Add(this.Site10textBox);
            this.panel1.Controls.Add(this.site10Label);
            this.panel1.Controls.Add(this.Site9textBox);
            this.panel1.Controls.Add(this.site9Label);
            this.panel1.Controls.Add(this.Site8textBox);
            this.panel1.Controls.Add(this.site8Label);
            this.panel1.Controls.Add(this.Site7textBox);
            this.panel1.Controls.Add(this.site7Label);
            this.panel1.Controls.Add(this.Site6textBox);
            this.panel1.Controls.Add(this.site6Label);
            this.panel1.Controls.Add(this.Site5textBox);
            this.panel1.Controls.Add(this.site5Label);
            this.panel1.Controls.Add(this.Site4textBox);
            this.panel1.Controls.Add(this.site4Label);
            this.panel1.Controls.Add(this.Site3textBox);
            this.panel1.Controls.Add(this.site3Label);
            this.panel1.Controls.Add(this.Site2textBox);
            this.panel1.Controls.Add(this.site2Label);
            this.panel1.Controls.Add(this.Site1textBox);
            this.panel1.Controls.Add(this.site1Label);
            this.panel1.Controls.Add(this.SiteNotextBox);
            this.panel1.Controls.Add(this.captionLabel40);
            this.panel1.Controls.Add(this.ExtraField9textBox);
            this.panel1.Controls.Add(this.captionLabel32);
            this.panel1.Controls.Add(this.ExtraField8textBox);
            this.panel1.Controls.Add(this.captionLabel33);
            this.panel1.Controls.Add(this.ExtraField7textBox);
            this.panel1.Controls.Add(this.captionLabel34);
            this.panel1.Controls.Add(this.ExtraField6textBox);
            this.panel1.Controls.Add(this.captionLabel35);
            this.panel1.Controls.Add(this.ExtraField5textBox);
            this.panel1.Controls.Add(this.captionLabel36);
            this.panel1.Controls.Add(this.ExtraField4textBox);
            this.panel1.Controls.Add(this.captionLabel37);
            this.panel1.Controls.Add(this.ExtraField3textBox);
            this.panel1.Controls.Add(this.captionLabel38);
            this.panel1.Controls.Add(this.ExtraField2textBox);
            this.panel1.Controls.Add(this.captionLabel39);
            this.panel1.Controls.Add(this.ExtraField1textBox);
            this.panel1.Controls.Add(this.captionLabel31);
            this.panel1.Controls.Add(this.FinishDatetextBox);
            this.panel1.Controls.Add(this.ProbecounttextBox);
            this.panel1.Controls.Add(this.RemarktextBox);
            this.panel1.Controls.Add(this.EngRemarktextBox);
            this.panel1.Controls.Add(this.JobNamtextBox);
            this.panel1.Controls.Add(this.LoadBoardIDtextBox);
            this.panel1.Controls.Add(this.PNtextBox);
            this.panel1.Controls.Add(this.ProbertextBox);
            this.panel1.Controls.Add(this.ChipTypetextBox);
            this.panel1.Controls.Add(this.PackageIDtextBox);
            this.panel1.Controls.Add(this.PackageTypetextBox);
            this.panel1.Controls.Add(this.ManagerTextBox);
            this.panel1.Controls.Add(this.TestNotextBox);
            this.panel1.Controls.Add(this.TestFreqtextBox);
            this.panel1.Controls.Add(this.AssemblyLotIDTextBox);
            this.panel1.Controls.Add(this.EquipmenttextBox);
            this.panel1.Controls.Add(this.ProductIDTextBox);
            this.panel1.Controls.Add(this.TestCodetextBox);
            this.panel1.Controls.Add(this.ProducttextBox);
            this.panel1.Controls.Add(this.OperatortextBox);
            this.panel1.Controls.Add(this.ProjectTextBox);
            this.panel1.Controls.Add(this.DevicenametextBox);
            this.panel1.Controls.Add(this.ChannelCountTextBox);
            this.panel1.Controls.Add(this.TesterIDtextBox);
            this.panel1.Controls.Add(this.LoadboardIDTextBox);
            this.panel1.Controls.Add(this.ProberCardIDTextBox);
            this.panel1.Controls.Add(this.ProberIDTextBox);
            this.panel1.Controls.Add(this.StartDatetextBox);
            this.panel1.Controls.Add(this.MainHandTextBox);
            this.panel1.Controls.Add(this.HandWorkerTextBox);
            this.panel1.Controls.Add(this.saveButton);
            this.panel1.Controls.Add(this.closeButton);
            this.panel1.Controls.Add(this.captionLabel30);
            this.panel1.Controls.Add(this.captionLabel29);
            this.panel1.Controls.Add(this.captionLabel28);
            this.panel1.Controls.Add(this.captionLabel23);
            this.panel1.Controls.Add(this.captionLabel24);
            this.panel1.Controls.Add(this.captionLabel25);
            this.panel1.Controls.Add(this.captionLabel26);
            this.panel1.Controls.Add(this.captionLabel27);
            this.panel1.Controls.Add(this.captionLabel20);
            this.panel1.Controls.Add(this.captionLabel21);
            this.panel1.Controls.Add(this.captionLabel22);
            this.panel1.Controls.Add(this.captionLabel13);
            this.panel1.Controls.Add(this.captionLabel14);
            this.panel1.Controls.Add(this.captionLabel15);
            this.panel1.Controls.Add(this.captionLabel16);
            this.panel1.Controls.Add(this.captionLabel17);
            this.panel1.Controls.Add(this.captionLabel12);
            this.panel1.Controls.Add(this.captionLabel18);
            this.panel1.Controls.Add(this.captionLabel19);
            this.panel1.Controls.Add(this.captionLabel11);
            this.panel1.Controls.Add(this.captionLabel10);
            this.panel1.Controls.Add(this.captionLabel9);
            this.panel1.Controls.Add(this.captionLabel8);
            this.panel1.Controls.Add(this.captionLabel7);
            this.panel1.Controls.Add(this.captionLabel6);
            this.panel1.Controls.Add(this.captionLabel5);
            this.panel1.Controls.Add(this.captionLabel4);
            this.panel1.Controls.Add(this.captionLabel3);
            this.panel1.Controls.Add(this.captionLabel2);
            this.panel1.Controls.Add(this.captionLabel1);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.radioButton2);
            this.groupBox3.Controls.Add(this.radioButton6);
            this.groupBox3.Controls.Add(this.radioButton5);
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // radioButton6
            // 
            resources.ApplyResources(this.radioButton6, "radioButton6");
            this.radioButton6.Name = "radioButton6";
            this.radioButton6.TabStop = true;
            this.radioButton6.UseVisualStyleBackColor = true;
            // 
            // radioButton5
            // 
            resources.ApplyResources(this.radioButton5, "radioButton5");
            this.radioButton5.Name = "radioButton5";
            this.radioButton5.TabStop = true;
            this.radioButton5.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.radioButton1);
            this.groupBox2.Controls.Add(this.radioButton3);
            this.groupBox2.Controls.Add(this.radioButton4);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // radioButton3
            // 
            resources.ApplyResources(this.radioButton3, "radioButton3");
            this.radioButton3.Name = "radioButton3";
            this.radioButton3.TabStop = true;
            this.radioButton3.UseVisualStyleBackColor = true;
            // 
            // radioButton4
            // 
            resources.ApplyResources(this.radioButton4, "radioButton4");
            this.radioButton4.Name = "radioButton4";
            this.radioButton4.TabStop = true;
            this.radioButton4.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.captionLabel49);
            this.groupBox1.Controls.Add(this.WFIDtextBox);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // captionLabel49
            // 
            resources.ApplyResources(this.captionLabel49, "captionLabel49");
            this.captionLabel49.Name = "captionLabel49";
            // 
            // WFIDtextBox
            // 
            resources.ApplyResources(this.WFIDtextBox, "WF_ID");
            this.WFIDtextBox.Name = "WF_ID";
            // 
            // captionLabel48
            // 
            resources.ApplyResources(this.captionLabel48, "captionLabel48");
            this.captionLabel48.Name = "captionLabel48";
            // 
            // NoteRichTextBox
            // 
            this.NoteRichTextBox.BackColor = System.Drawing.SystemColors.ControlLight;
            resources.ApplyResources(this.NoteRichTextBox, "NoteRichTextBox");
            this.NoteRichTextBox.Name = "NoteRichTextBox";
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.lblPassDieCount);
            this.groupBox4.Controls.Add(this.lblDieTotalCount);
            this.groupBox4.Controls.Add(this.comboBox2);
            this.groupBox4.Controls.Add(this.comboBox1);
            this.groupBox4.Controls.Add(this.lblDiePertime);
            this.groupBox4.Controls.Add(this.lblminDieTesttime);
            this.groupBox4.Controls.Add(this.lblmaxDieTesttime);
            this.groupBox4.Controls.Add(this.lblTotalTestTime);
            this.groupBox4.Controls.Add(this.captionLabel45);
            this.groupBox4.Controls.Add(this.captionLabel46);
            this.groupBox4.Controls.Add(this.captionLabel47);
            this.groupBox4.Controls.Add(this.calcButton);
            this.groupBox4.Controls.Add(this.tbScale);
            this.groupBox4.Controls.Add(this.label2);
            this.groupBox4.Controls.Add(this.lblIdleHour);
            this.groupBox4.Controls.Add(this.lblTestHour);
            this.groupBox4.Controls.Add(this.lblTotalTestHour);
            this.groupBox4.Controls.Add(this.captionLabel44);
            this.groupBox4.Controls.Add(this.captionLabel43);
            this.groupBox4.Controls.Add(this.captionLabel42);
            this.groupBox4.Controls.Add(this.captionLabel41);
            this.groupBox4.Controls.Add(this.progressBar1);
            resources.ApplyResources(this.groupBox4, "groupBox4");
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.TabStop = false;
            // 
            // lblPassDieCount
            // 
            resources.ApplyResources(this.lblPassDieCount, "lblPassDieCount");
            this.lblPassDieCount.Name = "lblPassDieCount";
            // 
            // lblDieTotalCount
            // 
            resources.ApplyResources(this.lblDieTotalCount, "lblDieTotalCount");
            this.lblDieTotalCount.Name = "lblDieTotalCount";
            // 
            // comboBox2
            // 
            resources.ApplyResources(this.comboBox2, "comboBox2");
            this.comboBox2.FormattingEnabled = true;
            this.comboBox2.Items.AddRange(new object[] {
            resources.GetString("comboBox2.Items"),
            resources.GetString("comboBox2.Items1")});
            this.comboBox2.Name = "comboBox2";
            this.comboBox2.SelectedIndexChanged += new System.EventHandler(this.AddSampleComboBoxItem);
            this.comboBox2.MouseHover += new System.EventHandler(this.comboBox2_MouseHover);
            // 
            // comboBox1
            // 
            resources.ApplyResources(this.comboBox1, "comboBox1");
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Items.AddRange(new object[] {
            resources.GetString("comboBox1.Items"),
            resources.GetString("comboBox1.Items1")});
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.AddDies_1_2ComboBoxItem);
            // 
            // lblDiePertime
            // 
            resources.ApplyResources(this.lblDiePertime, "lblDiePertime");
            this.lblDiePertime.Name = "lblDiePertime";
            // 
            // lblminDieTesttime
            // 
            resources.ApplyResources(this.lblminDieTesttime, "lblminDieTesttime");
            this.lblminDieTesttime.Name = "lblminDieTesttime";
            // 
            // lblmaxDieTesttime
            // 
            resources.ApplyResources(this.lblmaxDieTesttime, "lblmaxDieTesttime");
            this.lblmaxDieTesttime.Name = "lblmaxDieTesttime";
            // 
            // lblTotalTestTime
            // 
            resources.ApplyResources(this.lblTotalTestTime, "lblTotalTestTime");
            this.lblTotalTestTime.BackColor = System.Drawing.Color.SpringGreen;
            this.lblTotalTestTime.Name = "lblTotalTestTime";
            // 
            // captionLabel45
            // 
            resources.ApplyResources(this.captionLabel45, "captionLabel45");
            this.captionLabel45.Name = "captionLabel45";
            // 
            // captionLabel46
            // 
            resources.ApplyResources(this.captionLabel46, "captionLabel46");
            this.captionLabel46.Name = "captionLabel46";
            // 
            // captionLabel47
            // 
            resources.ApplyResources(this.captionLabel47, "captionLabel47");
            this.captionLabel47.Name = "captionLabel47";
            // 
            // calcButton
            // 
            resources.ApplyResources(this.calcButton, "calcButton");
            this.calcButton.Name = "calcButton";
            this.calcButton.UseVisualStyleBackColor = true;
            this.calcButton.Click += new System.EventHandler(this.calcButton_Click);
            // 
            // tbScale
            // 
            resources.ApplyResources(this.tbScale, "tbScale");
            this.tbScale.Name = "tbScale";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // lblIdleHour
            // 
            resources.ApplyResources(this.lblIdleHour, "lblIdleHour");
            this.lblIdleHour.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.lblIdleHour.ForeColor = System.Drawing.Color.DarkRed;
            this.lblIdleHour.Name = "lblIdleHour";
            // 
            // lblTestHour
            // 
            resources.ApplyResources(this.lblTestHour, "lblTestHour");
            this.lblTestHour.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.lblTestHour.Name = "lblTestHour";
            // 
            // lblTotalTestHour
            // 
            resources.ApplyResources(this.lblTotalTestHour, "lblTotalTestHour");
            this.lblTotalTestHour.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.lblTotalTestHour.Name = "lblTotalTestHour";
            // 
            // captionLabel44
            // 
            resources.ApplyResources(this.captionLabel44, "captionLabel44");
            this.captionLabel44.Name = "captionLabel44";
            // 
            // captionLabel43
            // 
            resources.ApplyResources(this.captionLabel43, "captionLabel43");
            this.captionLabel43.Name = "captionLabel43";
            // 
            // captionLabel42
            // 
            resources.ApplyResources(this.captionLabel42, "captionLabel42");
            this.captionLabel42.Name = "captionLabel42";
            // 
            // captionLabel41
            // 
            resources.ApplyResources(this.captionLabel41, "captionLabel41");
            this.captionLabel41.Name = "captionLabel41";
            // 
            // progressBar1
            // 
            resources.ApplyResources(this.progressBar1, "progressBar1");
            this.progressBar1.Name = "progressBar1";
            // 
            // Site15textBox
            // 
            this.Site15textBox.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.Site15textBox, "Site15textBox");
            this.Site15textBox.Name = "Site15textBox";
            // 
            // site15Label
            // 
            resources.ApplyResources(this.site15Label, "SITE15_SORT");
            this.site15Label.Name = "SITE15_SORT";
            // 
            // Site14textBox
            // 
            this.Site14textBox.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.Site14textBox, "Site14textBox");
            this.Site14textBox.Name = "Site14textBox";
            // 
            // site14Label
            // 
            resources.ApplyResources(this.site14Label, "SITE14_SORT");
            this.site14Label.Name = "SITE14_SORT";
            // 
            // Site13textBox
            // 
            this.Site13textBox.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.Site13textBox, "Site13textBox");
            this.Site13textBox.Name = "Site13textBox";
            // 
            // site13Label
            // 
            resources.ApplyResources(this.site13Label, "SITE13_SORT");
            this.site13Label.Name = "SITE13_SORT";
            // 
            // Site12textBox
            // 
            this.Site12textBox.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.Site12textBox, "Site12textBox");
            this.Site12textBox.Name = "Site12textBox";
            // 
            // site12Label
            // 
            resources.ApplyResources(this.site12Label, "SITE12_SORT");
            this.site12Label.Name = "SITE12_SORT";
            // 
            // Site11textBox
            // 
            this.Site11textBox.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.Site11textBox, "Site11textBox");
            this.Site11textBox.Name = "Site11textBox";
            // 
            // site11Label
            // 
            resources.ApplyResources(this.site11Label, "SITE11_SORT");
            this.site11Label.Name = "SITE11_SORT";
            // 
            // Site10textBox
            // 
            this.Site10textBox.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.Site10textBox, "Site10textBox");
            this.Site10textBox.Name = "Site10textBox";
            // 
            // site10Label
            // 
            resources.ApplyResources(this.site10Label, "SITE10_SORT");
            this.site10Label.Name = "SITE10_SORT";
            // 
            // Site9textBox
            // 
            this.Site9textBox.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.Site9textBox, "Site9textBox");
            this.Site9textBox.Name = "Site9textBox";
            // 
            // site9Label
            // 
            resources.ApplyResources(this.site9Label, "SITE9_SORT");
            this.site9Label.Name = "SITE9_SORT";
            // 
            // Site8textBox
            // 
            this.Site8textBox.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.Site8textBox, "Site8textBox");
            this.Site8textBox.Name = "Site8textBox";
            // 
            // site8Label
            // 
            resources.ApplyResources(this.site8Label, "SITE8_SORT");
            this.site8Label.Name = "SITE8_SORT";
            // 
            // Site7textBox
            // 
            this.Site7textBox.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.Site7textBox, "Site7textBox");
            this.Site7textBox.Name = "Site7textBox";
            // 
            // site7Label
            // 
            resources.ApplyResources(this.site7Label, "SITE7_SORT");
            this.site7Label.Name = "SITE7_SORT";
            // 
            // Site6textBox
            // 
            this.Site6textBox.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.Site6textBox, "Site6textBox");
            this.Site6textBox.Name = "Site6textBox";
            // 
            // site6Label
            // 
            resources.ApplyResources(this.site6Label, "SITE6_SORT");
            this.site6Label.Name = "SITE6_SORT";
            // 
            // Site5textBox
            // 
            this.Site5textBox.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.Site5textBox, "Site5textBox");
            this.Site5textBox.Name = "Site5textBox";
            // 
            // site5Label
            // 
            resources.ApplyResources(this.site5Label, "SITE5_SORT");
            this.site5Label.Name = "SITE5_SORT";
            // 
            // Site4textBox
            // 
            this.Site4textBox.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.Site4textBox, "Site4textBox");
            this.Site4textBox.Name = "Site4textBox";
            // 
            // site4Label
            // 
            resources.ApplyResources(this.site4Label, "SITE4_SORT");
            this.site4Label.Name = "SITE4_SORT";
            // 
            // Site3textBox
            // 
            this.Site3textBox.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.Site3textBox, "Site3textBox");
            this.Site3textBox.Name = "Site3textBox";
            // 
            // site3Label
            // 
            resources.ApplyResources(this.site3Label, "SITE3_SORT");
            this.site3Label.Name = "SITE3_SORT";
            // 
            // Site2textBox
            // 
            this.Site2textBox.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.Site2textBox, "Site2textBox");
            this.Site2textBox.Name = "Site2textBox";
            // 
            // site2Label
            // 
            resources.ApplyResources(this.site2Label, "SITE2_SORT");
            this.site2Label.Name = "SITE2_SORT";
            // 
            // Site1textBox
            // 
            this.Site1textBox.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.Site1textBox, "Site1textBox");
            this.Site1textBox.Name = "Site1textBox";
            // 
            // site1Label
            // 
            resources.ApplyResources(this.site1Label, "SITE1_SORT");
            this.site1Label.Name = "SITE1_SORT";
            // 
            // SiteNotextBox
            // 
            this.SiteNotextBox.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.SiteNotextBox, "SiteNotextBox");
            this.SiteNotextBox.Name = "SiteNotextBox";
            // 
            // captionLabel40
            // 
            resources.ApplyResources(this.captionLabel40, "captionLabel40");
            this.captionLabel40.Name = "captionLabel40";
            // 
            // ExtraField9textBox
            // 
            resources.ApplyResources(this.ExtraField9textBox, "ExtraField9textBox");
            this.ExtraField9textBox.Name = "ExtraField9textBox";
            // 
            // captionLabel32
            // 
            resources.ApplyResources(this.captionLabel32, "captionLabel32");
            this.captionLabel32.Name = "captionLabel32";
            // 
            // ExtraField8textBox
            // 
            resources.ApplyResources(this.ExtraField8textBox, "ExtraField8textBox");
            this.ExtraField8textBox.Name = "ExtraField8textBox";
            // 
            // captionLabel33
            // 
            resources.ApplyResources(this.captionLabel33, "captionLabel33");
            this.captionLabel33.Name = "captionLabel33";
            // 
            // ExtraField7textBox
            // 
            resources.ApplyResources(this.ExtraField7textBox, "ExtraField7textBox");
            this.ExtraField7textBox.Name = "ExtraField7textBox";
            // 
            // captionLabel34
            // 
            resources.ApplyResources(this.captionLabel34, "captionLabel34");
            this.captionLabel34.Name = "captionLabel34";
            // 
            // ExtraField6textBox
            // 
            resources.ApplyResources(this.ExtraField6textBox, "ExtraField6textBox");
            this.ExtraField6textBox.Name = "ExtraField6textBox";
            // 
            // captionLabel35
            // 
            resources.ApplyResources(this.captionLabel35, "captionLabel35");
            this.captionLabel35.Name = "captionLabel35";
            // 
            // ExtraField5textBox
            // 
            resources.ApplyResources(this.ExtraField5textBox, "ExtraField5textBox");
            this.ExtraField5textBox.Name = "ExtraField5textBox";
            // 
            // captionLabel36
            // 
            resources.ApplyResources(this.captionLabel36, "captionLabel36");
            this.captionLabel36.Name = "captionLabel36";
            // 
            // ExtraField4textBox
            // 
            resources.ApplyResources(this.ExtraField4textBox, "ExtraField4textBox");
            this.ExtraField4textBox.Name = "ExtraField4textBox";
            // 
            // captionLabel37
            // 
            resources.ApplyResources(this.captionLabel37, "captionLabel37");
            this.captionLabel37.Name = "captionLabel37";
            // 
            // ExtraField3textBox
            // 
            resources.ApplyResources(this.ExtraField3textBox, "ExtraField3textBox");
            this.ExtraField3textBox.Name = "ExtraField3textBox";
            // 
            // captionLabel38
            // 
            resources.ApplyResources(this.captionLabel38, "captionLabel38");
            this.captionLabel38.Name = "captionLabel38";
            // 
            // ExtraField2textBox
            // 
            resources.ApplyResources(this.ExtraField2textBox, "ExtraField2textBox");
            this.ExtraField2textBox.Name = "ExtraField2textBox";
            // 
            // captionLabel39
            // 
            resources.ApplyResources(this.captionLabel39, "captionLabel39");
            this.captionLabel39.Name = "captionLabel39";
            // 
            // ExtraField1textBox
            // 
            resources.ApplyResources(this.ExtraField1textBox, "ExtraField1textBox");
            this.ExtraField1textBox.Name = "ExtraField1textBox";
            // 
            // captionLabel31
            // 
            resources.ApplyResources(this.captionLabel31, "captionLabel31");
            this.captionLabel31.Name = "captionLabel31";
            // 
            // FinishDatetextBox
            // 
            this.FinishDatetextBox.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.FinishDatetextBox, "FinishDatetextBox");
            this.FinishDatetextBox.Name = "FinishDatetextBox";
            // 
            // ProbecounttextBox
            // 
            resources.ApplyResources(this.ProbecounttextBox, "ProbecounttextBox");
            this.ProbecounttextBox.Name = "ProbecounttextBox";
            // 
            // RemarktextBox
            // 
            resources.ApplyResources(this.RemarktextBox, "RemarktextBox");
            this.RemarktextBox.Name = "RemarktextBox";
            // 
            // EngRemarktextBox
            // 
            resources.ApplyResources(this.EngRemarktextBox, "EngRemarktextBox");
            this.EngRemarktextBox.Name = "EngRemarktextBox";
            // 
            // JobNamtextBox
            // 
            resources.ApplyResources(this.JobNamtextBox, "JobNamtextBox");
            this.JobNamtextBox.Name = "JobNamtextBox";
            // 
            // LoadBoardIDtextBox
            // 
            resources.ApplyResources(this.LoadBoardIDtextBox, "LoadBoardIDtextBox");
            // MirEditor.resx cannot hold this box's place: the resource compiler takes names
            // without case and keeps LoadboardIDTextBox's entries for both names.
            this.LoadBoardIDtextBox.Location = new System.Drawing.Point(610, 262);
            this.LoadBoardIDtextBox.Size = new System.Drawing.Size(140, 20);
            this.LoadBoardIDtextBox.Name = "LoadBoardIDtextBox";
            // 
            // PNtextBox
            // 
            resources.ApplyResources(this.PNtextBox, "PNtextBox");
            this.PNtextBox.Name = "PNtextBox";
            // 
            // ProbertextBox
            // 
            resources.ApplyResources(this.ProbertextBox, "ProbertextBox");
            this.ProbertextBox.Name = "ProbertextBox";
            // 
            // ChipTypetextBox
            // 
            resources.ApplyResources(this.ChipTypetextBox, "ChipTypetextBox");
            this.ChipTypetextBox.Name = "ChipTypetextBox";
            // 
            // PackageIDtextBox
            // 
            resources.ApplyResources(this.PackageIDtextBox, "PackageIDtextBox");
            this.PackageIDtextBox.Name = "PackageIDtextBox";
            // 
            // PackageTypetextBox
            // 
            resources.ApplyResources(this.PackageTypetextBox, "PackageTypetextBox");
            this.PackageTypetextBox.Name = "PackageTypetextBox";
            // 
            // ManagerTextBox
            // 
            resources.ApplyResources(this.ManagerTextBox, "ManagerTextBox");
            this.ManagerTextBox.Name = "ManagerTextBox";
            // 
            // TestNotextBox
            // 
            this.TestNotextBox.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.TestNotextBox, "TestNotextBox");
            this.TestNotextBox.Name = "TestNotextBox";
            // 
            // TestFreqtextBox
            // 
            this.TestFreqtextBox.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.TestFreqtextBox, "TestFreqtextBox");
            this.TestFreqtextBox.Name = "TestFreqtextBox";
            // 
            // AssemblyLotIDTextBox
            // 
            resources.ApplyResources(this.AssemblyLotIDTextBox, "AssemblyLotIDTextBox");
            this.AssemblyLotIDTextBox.Name = "AssemblyLotIDTextBox";
            // 
            // EquipmenttextBox
            // 
            resources.ApplyResources(this.EquipmenttextBox, "EquipmenttextBox");
            this.EquipmenttextBox.Name = "EquipmenttextBox";
            // 
            // ProductIDTextBox
            // 
            this.ProductIDTextBox.BackColor = System.Drawing.SystemColors.ControlLightLight;
            resources.ApplyResources(this.ProductIDTextBox, "ProductIDTextBox");
            this.ProductIDTextBox.Name = "ProductIDTextBox";
            // 
            // TestCodetextBox
            // 
            this.TestCodetextBox.BackColor = System.Drawing.SystemColors.ControlLightLight;
            resources.ApplyResources(this.TestCodetextBox, "TestCodetextBox");
            this.TestCodetextBox.Name = "TestCodetextBox";
            // 
            // ProducttextBox
            // 
            this.ProducttextBox.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.ProducttextBox, "ProducttextBox");
            this.ProducttextBox.Name = "ProducttextBox";
            // 
            // OperatortextBox
            // 
            this.OperatortextBox.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.OperatortextBox, "OperatortextBox");
            this.OperatortextBox.Name = "OperatortextBox";
            // 
            // ProjectTextBox
            // 
            resources.ApplyResources(this.ProjectTextBox, "ProjectTextBox");
            this.ProjectTextBox.Name = "ProjectTextBox";
            // 
            // DevicenametextBox
            // 
            resources.ApplyResources(this.DevicenametextBox, "DevicenametextBox");
            this.DevicenametextBox.Name = "DevicenametextBox";
            // 
            // ChannelCountTextBox
            // 
            resources.ApplyResources(this.ChannelCountTextBox, "ChannelCountTextBox");
            this.ChannelCountTextBox.Name = "ChannelCountTextBox";
            // 
            // TesterIDtextBox
            // 
            resources.ApplyResources(this.TesterIDtextBox, "TesterIDtextBox");
            this.TesterIDtextBox.Name = "TesterIDtextBox";
            // 
            // LoadboardIDTextBox
            // 
            resources.ApplyResources(this.LoadboardIDTextBox, "LoadboardIDTextBox");
            this.LoadboardIDTextBox.Name = "LoadboardIDTextBox";
            // 
            // ProberCardIDTextBox
            // 
            resources.ApplyResources(this.ProberCardIDTextBox, "ProberCardIDTextBox");
            this.ProberCardIDTextBox.Name = "ProberCardIDTextBox";
            // 
            // ProberIDTextBox
            // 
            resources.ApplyResources(this.ProberIDTextBox, "ProberIDTextBox");
            this.ProberIDTextBox.Name = "ProberIDTextBox";
            // 
            // StartDatetextBox
            // 
            this.StartDatetextBox.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.StartDatetextBox, "StartDatetextBox");
            this.StartDatetextBox.Name = "StartDatetextBox";
            // 
            // MainHandTextBox
            // 
            this.MainHandTextBox.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.MainHandTextBox, "MainHandTextBox");
            this.MainHandTextBox.Name = "MainHandTextBox";
            // 
            // HandWorkerTextBox
            // 
            this.HandWorkerTextBox.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.HandWorkerTextBox, "HandWorkerTextBox");
            this.HandWorkerTextBox.Name = "HandWorkerTextBox";
            // 
            // saveButton
            // 
            resources.ApplyResources(this.saveButton, "saveButton");
            this.saveButton.Name = "saveButton";
            this.saveButton.UseVisualStyleBackColor = true;
            this.saveButton.Click += new System.EventHandler(this.Save_Click);
            // 
            // closeButton
            // 
            resources.ApplyResources(this.closeButton, "closeButton");
            this.closeButton.Name = "closeButton";
            this.closeButton.UseVisualStyleBackColor = true;
            this.closeButton.Click += new System.EventHandler(this.Verify_Click);
            // 
            // captionLabel30
            // 
            resources.ApplyResources(this.captionLabel30, "captionLabel30");
            this.captionLabel30.Name = "captionLabel30";
            // 
            // captionLabel29
            // 
            resources.ApplyResources(this.captionLabel29, "captionLabel29");
            this.captionLabel29.Name = "captionLabel29";
            // 
            // captionLabel28
            // 
            resources.ApplyResources(this.captionLabel28, "captionLabel28");
            this.captionLabel28.Name = "captionLabel28";
            // 
            // captionLabel23
            // 
            resources.ApplyResources(this.captionLabel23, "captionLabel23");
            this.captionLabel23.Name = "captionLabel23";
            // 
            // captionLabel24
            // 
            resources.ApplyResources(this.captionLabel24, "captionLabel24");
            this.captionLabel24.Name = "captionLabel24";
            // 
            // captionLabel25
            // 
            resources.ApplyResources(this.captionLabel25, "captionLabel25");
            this.captionLabel25.Name = "captionLabel25";
            // 
            // captionLabel26
            // 
            resources.ApplyResources(this.captionLabel26, "captionLabel26");
            this.captionLabel26.Name = "captionLabel26";
            // 
            // captionLabel27
            // 
            resources.ApplyResources(this.captionLabel27, "captionLabel27");
            this.captionLabel27.Name = "captionLabel27";
            // 
            // captionLabel20
            // 
            resources.ApplyResources(this.captionLabel20, "captionLabel20");
            this.captionLabel20.Name = "captionLabel20";
            // 
            // captionLabel21
            // 
            resources.ApplyResources(this.captionLabel21, "captionLabel21");
            this.captionLabel21.Name = "captionLabel21";
            // 
            // captionLabel22
            // 
            resources.ApplyResources(this.captionLabel22, "captionLabel22");
            this.captionLabel22.Name = "captionLabel22";
            // 
            // captionLabel13
            // 
            resources.ApplyResources(this.captionLabel13, "captionLabel13");
            this.captionLabel13.Name = "captionLabel13";
            // 
            // captionLabel14
            // 
            resources.ApplyResources(this.captionLabel14, "captionLabel14");
            this.captionLabel14.Name = "captionLabel14";
            // 
            // captionLabel15
            // 
            resources.ApplyResources(this.captionLabel15, "captionLabel15");
            this.captionLabel15.Name = "captionLabel15";
            // 
            // captionLabel16
            // 
            resources.ApplyResources(this.captionLabel16, "captionLabel16");
            this.captionLabel16.Name = "captionLabel16";
            // 
            // captionLabel17
            // 
            resources.ApplyResources(this.captionLabel17, "captionLabel17");
            this.captionLabel17.Name = "captionLabel17";
            // 
            // captionLabel18
            // 
            resources.ApplyResources(this.captionLabel18, "captionLabel18");
            this.captionLabel18.Name = "captionLabel18";
            // 
            // captionLabel19
            // 
            resources.ApplyResources(this.captionLabel19, "captionLabel19");
            this.captionLabel19.Name = "captionLabel19";
            // 
            // SToreMIRTOSTDF
            // 
            resources.ApplyResources(this.SToreMIRTOSTDF, "SToreMIRTOSTDF");
            // 
            // radioButton1
            // 
            resources.ApplyResources(this.radioButton1, "radioButton1");
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.TabStop = true;
            this.radioButton1.UseVisualStyleBackColor = true;
            // 
            // radioButton2
            // 
            resources.ApplyResources(this.radioButton2, "radioButton2");
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.TabStop = true;
            this.radioButton2.UseVisualStyleBackColor = true;
            // 
            // MirEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "MirEditor";
            this.Load += new System.EventHandler(this.MirEditor_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label captionLabel1;
        private System.Windows.Forms.Label captionLabel2;
        private System.Windows.Forms.Label captionLabel3;
        private System.Windows.Forms.Label captionLabel4;
        private System.Windows.Forms.Label captionLabel5;
        private System.Windows.Forms.Label captionLabel6;
        private System.Windows.Forms.Label captionLabel7;
        private System.Windows.Forms.Label captionLabel8;
        private System.Windows.Forms.Label captionLabel9;
        private System.Windows.Forms.Label captionLabel10;
        private System.Windows.Forms.Label captionLabel11;
        private System.Windows.Forms.Label captionLabel12;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label captionLabel13;
        private System.Windows.Forms.Label captionLabel14;
        private System.Windows.Forms.Label captionLabel15;
        private System.Windows.Forms.Label captionLabel16;
        private System.Windows.Forms.Label captionLabel17;
        private System.Windows.Forms.Label captionLabel18;
        private System.Windows.Forms.Label captionLabel19;
        private System.Windows.Forms.Label captionLabel20;
        private System.Windows.Forms.Label captionLabel21;
        private System.Windows.Forms.Label captionLabel22;
        private System.Windows.Forms.Label captionLabel23;
        private System.Windows.Forms.Label captionLabel24;
        private System.Windows.Forms.Label captionLabel25;
        private System.Windows.Forms.Label captionLabel26;
        private System.Windows.Forms.Label captionLabel27;
        private System.Windows.Forms.Label captionLabel28;
        private System.Windows.Forms.Label captionLabel29;
        private System.Windows.Forms.Label captionLabel30;
        private System.Windows.Forms.Button saveButton;
        private System.Windows.Forms.Button closeButton;
        private System.Windows.Forms.TextBox FinishDatetextBox;
        private System.Windows.Forms.TextBox ProbecounttextBox;
        private System.Windows.Forms.TextBox RemarktextBox;
        private System.Windows.Forms.TextBox EngRemarktextBox;
        private System.Windows.Forms.TextBox JobNamtextBox;
        private System.Windows.Forms.TextBox LoadBoardIDtextBox;
        private System.Windows.Forms.TextBox PNtextBox;
        private System.Windows.Forms.TextBox ProbertextBox;
        private System.Windows.Forms.TextBox ChipTypetextBox;
        private System.Windows.Forms.TextBox PackageIDtextBox;
        private System.Windows.Forms.TextBox PackageTypetextBox;
        private System.Windows.Forms.TextBox ManagerTextBox;
        private System.Windows.Forms.TextBox TestNotextBox;
        private System.Windows.Forms.TextBox TestFreqtextBox;
        private System.Windows.Forms.TextBox AssemblyLotIDTextBox;
        private System.Windows.Forms.TextBox EquipmenttextBox;
        private System.Windows.Forms.TextBox ProductIDTextBox;
        private System.Windows.Forms.TextBox TestCodetextBox;
        private System.Windows.Forms.TextBox ProducttextBox;
        private System.Windows.Forms.TextBox OperatortextBox;
        private System.Windows.Forms.TextBox ProjectTextBox;
        private System.Windows.Forms.TextBox DevicenametextBox;
        private System.Windows.Forms.TextBox ChannelCountTextBox;
        private System.Windows.Forms.TextBox TesterIDtextBox;
        private System.Windows.Forms.TextBox LoadboardIDTextBox;
        private System.Windows.Forms.TextBox ProberCardIDTextBox;
        private System.Windows.Forms.TextBox ProberIDTextBox;
        private System.Windows.Forms.TextBox StartDatetextBox;
        private System.Windows.Forms.TextBox MainHandTextBox;
        private System.Windows.Forms.TextBox HandWorkerTextBox;
        private System.Windows.Forms.TextBox ExtraField1textBox;
        private System.Windows.Forms.Label captionLabel31;
        private System.Windows.Forms.TextBox ExtraField9textBox;
        private System.Windows.Forms.Label captionLabel32;
        private System.Windows.Forms.TextBox ExtraField8textBox;
        private System.Windows.Forms.Label captionLabel33;
        private System.Windows.Forms.TextBox ExtraField7textBox;
        private System.Windows.Forms.Label captionLabel34;
        private System.Windows.Forms.TextBox ExtraField6textBox;
        private System.Windows.Forms.Label captionLabel35;
        private System.Windows.Forms.TextBox ExtraField5textBox;
        private System.Windows.Forms.Label captionLabel36;
        private System.Windows.Forms.TextBox ExtraField4textBox;
        private System.Windows.Forms.Label captionLabel37;
        private System.Windows.Forms.TextBox ExtraField3textBox;
        private System.Windows.Forms.Label captionLabel38;
        private System.Windows.Forms.TextBox ExtraField2textBox;
        private System.Windows.Forms.Label captionLabel39;
        private System.Windows.Forms.SaveFileDialog SToreMIRTOSTDF;
        private System.Windows.Forms.TextBox SiteNotextBox;
        private System.Windows.Forms.Label captionLabel40;
        private System.Windows.Forms.TextBox Site2textBox;
        private System.Windows.Forms.Label site2Label;
        private System.Windows.Forms.TextBox Site1textBox;
        private System.Windows.Forms.Label site1Label;
        private System.Windows.Forms.TextBox Site15textBox;
        private System.Windows.Forms.Label site15Label;
        private System.Windows.Forms.TextBox Site14textBox;
        private System.Windows.Forms.Label site14Label;
        private System.Windows.Forms.TextBox Site13textBox;
        private System.Windows.Forms.Label site13Label;
        private System.Windows.Forms.TextBox Site12textBox;
        private System.Windows.Forms.Label site12Label;
        private System.Windows.Forms.TextBox Site11textBox;
        private System.Windows.Forms.Label site11Label;
        private System.Windows.Forms.TextBox Site10textBox;
        private System.Windows.Forms.Label site10Label;
        private System.Windows.Forms.TextBox Site9textBox;
        private System.Windows.Forms.Label site9Label;
        private System.Windows.Forms.TextBox Site8textBox;
        private System.Windows.Forms.Label site8Label;
        private System.Windows.Forms.TextBox Site7textBox;
        private System.Windows.Forms.Label site7Label;
        private System.Windows.Forms.TextBox Site6textBox;
        private System.Windows.Forms.Label site6Label;
        private System.Windows.Forms.TextBox Site5textBox;
        private System.Windows.Forms.Label site5Label;
        private System.Windows.Forms.TextBox Site4textBox;
        private System.Windows.Forms.Label site4Label;
        private System.Windows.Forms.TextBox Site3textBox;
        private System.Windows.Forms.Label site3Label;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Label captionLabel41;
        private System.Windows.Forms.Label captionLabel42;
        private System.Windows.Forms.Label captionLabel43;
        private System.Windows.Forms.Label captionLabel44;
        private System.Windows.Forms.Label lblTotalTestHour;
        private System.Windows.Forms.Label lblTestHour;
        private System.Windows.Forms.Label lblIdleHour;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox tbScale;
        private System.Windows.Forms.Button calcButton;
        private System.Windows.Forms.Label captionLabel45;
        private System.Windows.Forms.Label captionLabel46;
        private System.Windows.Forms.Label captionLabel47;
        private System.Windows.Forms.ToolTip sWFToolTip;
        private System.Windows.Forms.Label lblTotalTestTime;
        private System.Windows.Forms.Label lblmaxDieTesttime;
        private System.Windows.Forms.Label lblminDieTesttime;
        private System.Windows.Forms.Label lblDiePertime;
        private System.Windows.Forms.RichTextBox NoteRichTextBox;
        private System.Windows.Forms.Label captionLabel48;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label captionLabel49;
        private System.Windows.Forms.TextBox WFIDtextBox;
        private System.Windows.Forms.ComboBox comboBox1;
        private System.Windows.Forms.ComboBox comboBox2;
        private System.Windows.Forms.Label lblDieTotalCount;
        private System.Windows.Forms.Label lblPassDieCount;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.RadioButton radioButton6;
        private System.Windows.Forms.RadioButton radioButton5;
        private System.Windows.Forms.RadioButton radioButton3;
        private System.Windows.Forms.RadioButton radioButton4;
        private System.Windows.Forms.RadioButton radioButton1;
        private System.Windows.Forms.RadioButton radioButton2;
    }
}
