namespace Ixranix
{
	partial class PreferencesWin
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreferencesWin));
			this.label_license = new System.Windows.Forms.Label();
			this.radioButton_soloLic = new System.Windows.Forms.RadioButton();
			this.radioButton_floatingLic = new System.Windows.Forms.RadioButton();
			this.panel_floatLic = new System.Windows.Forms.Panel();
			this.textbox_licPort = new System.Windows.Forms.TextBox();
			this.label_licPort = new System.Windows.Forms.Label();
			this.textbox_licIP = new System.Windows.Forms.TextBox();
			this.label_licIP = new System.Windows.Forms.Label();
			this.radioButton_word = new System.Windows.Forms.RadioButton();
			this.radioButton_pdf = new System.Windows.Forms.RadioButton();
			this.label_exportReport = new System.Windows.Forms.Label();
			this.panel_licType = new System.Windows.Forms.Panel();
			this.panel_exportReport = new System.Windows.Forms.Panel();
			this.cb_StartupWelcomeWin = new System.Windows.Forms.CheckBox();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOkay = new System.Windows.Forms.Button();
			this.cb_AutoExtract = new System.Windows.Forms.CheckBox();
			this.cb_AutoUpdate = new System.Windows.Forms.CheckBox();
			this.panel_extraction = new System.Windows.Forms.Panel();
			this.label_extraction = new System.Windows.Forms.Label();
			this.checkbox_namefilter = new System.Windows.Forms.CheckBox();
			this.label_chipIdType = new System.Windows.Forms.Label();
			this.combo_extractionChipIDtype = new System.Windows.Forms.ComboBox();
			this.textbox_chipIDdtr = new System.Windows.Forms.TextBox();
			this.label_chipIdDtr = new System.Windows.Forms.Label();
			this.label_testKey = new System.Windows.Forms.Label();
			this.combo_extractionTestkey = new System.Windows.Forms.ComboBox();
			this.checkbox_ParseMPR = new System.Windows.Forms.CheckBox();
			this.checkbox_ParseFTR = new System.Windows.Forms.CheckBox();
			this.checkbox_ParsePTR = new System.Windows.Forms.CheckBox();
			this.groupBox_map = new System.Windows.Forms.GroupBox();
			this.radioButton_mapCoordAuto = new System.Windows.Forms.RadioButton();
			this.radioButton_mapCoordTopRight = new System.Windows.Forms.RadioButton();
			this.radioButton_mapCoordBottomRight = new System.Windows.Forms.RadioButton();
			this.label_mapCoord = new System.Windows.Forms.Label();
			this.radioButton_mapCoordBottomLeft = new System.Windows.Forms.RadioButton();
			this.radioButton_mapCoordTopLeft = new System.Windows.Forms.RadioButton();
			this.panel_mapBin = new System.Windows.Forms.Panel();
			this.radioButton_hbinToPass = new System.Windows.Forms.RadioButton();
			this.radioButton_sbinToPass = new System.Windows.Forms.RadioButton();
			this.checkbox_MapToSheets = new System.Windows.Forms.CheckBox();
			this.groupBox_report = new System.Windows.Forms.GroupBox();
			this.label_reportFormat = new System.Windows.Forms.Label();
			this.radioButton_formatWord = new System.Windows.Forms.RadioButton();
			this.radioButton_formatPdf = new System.Windows.Forms.RadioButton();
			this.cmbox_Language = new System.Windows.Forms.ComboBox();
			this.label_language = new System.Windows.Forms.Label();
			this.panel_floatLic.SuspendLayout();
			this.panel_licType.SuspendLayout();
			this.panel_exportReport.SuspendLayout();
			this.panel_extraction.SuspendLayout();
			this.groupBox_map.SuspendLayout();
			this.panel_mapBin.SuspendLayout();
			this.groupBox_report.SuspendLayout();
			this.SuspendLayout();
			// 
			// label_license
			// 
			resources.ApplyResources(this.label_license, "label_license");
			this.label_license.Name = "label_license";
			// 
			// radioButton_soloLic
			// 
			resources.ApplyResources(this.radioButton_soloLic, "radioButton_soloLic");
			this.radioButton_soloLic.Checked = true;
			this.radioButton_soloLic.Name = "radioButton_soloLic";
			this.radioButton_soloLic.TabStop = true;
			this.radioButton_soloLic.UseVisualStyleBackColor = true;
			// 
			// radioButton_floatingLic
			// 
			resources.ApplyResources(this.radioButton_floatingLic, "radioButton_floatingLic");
			this.radioButton_floatingLic.Name = "radioButton_floatingLic";
			this.radioButton_floatingLic.UseVisualStyleBackColor = true;
			this.radioButton_floatingLic.CheckedChanged += new System.EventHandler(this.radioButton_floatingLic_CheckedChanged);
			// 
			// panel_floatLic
			// 
			resources.ApplyResources(this.panel_floatLic, "panel_floatLic");
			this.panel_floatLic.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel_floatLic.Controls.Add(this.textbox_licPort);
			this.panel_floatLic.Controls.Add(this.label_licPort);
			this.panel_floatLic.Controls.Add(this.textbox_licIP);
			this.panel_floatLic.Controls.Add(this.label_licIP);
			this.panel_floatLic.Name = "panel_floatLic";
			// 
			// textbox_licPort
			// 
			resources.ApplyResources(this.textbox_licPort, "textbox_licPort");
			this.textbox_licPort.Name = "textbox_licPort";
			// 
			// label_licPort
			// 
			resources.ApplyResources(this.label_licPort, "label_licPort");
			this.label_licPort.Name = "label_licPort";
			// 
			// textbox_licIP
			// 
			resources.ApplyResources(this.textbox_licIP, "textbox_licIP");
			this.textbox_licIP.Name = "textbox_licIP";
			// 
			// label_licIP
			// 
			resources.ApplyResources(this.label_licIP, "label_licIP");
			this.label_licIP.Name = "label_licIP";
			// 
			// radioButton_word
			// 
			resources.ApplyResources(this.radioButton_word, "radioButton_word");
			this.radioButton_word.Name = "radioButton_word";
			this.radioButton_word.UseVisualStyleBackColor = true;
			// 
			// radioButton_pdf
			// 
			resources.ApplyResources(this.radioButton_pdf, "radioButton_pdf");
			this.radioButton_pdf.Checked = true;
			this.radioButton_pdf.Name = "radioButton_pdf";
			this.radioButton_pdf.TabStop = true;
			this.radioButton_pdf.UseVisualStyleBackColor = true;
			// 
			// label_exportReport
			// 
			resources.ApplyResources(this.label_exportReport, "label_exportReport");
			this.label_exportReport.Name = "label_exportReport";
			// 
			// panel_licType
			// 
			resources.ApplyResources(this.panel_licType, "panel_licType");
			this.panel_licType.Controls.Add(this.radioButton_floatingLic);
			this.panel_licType.Controls.Add(this.radioButton_soloLic);
			this.panel_licType.Name = "panel_licType";
			// 
			// panel_exportReport
			// 
			resources.ApplyResources(this.panel_exportReport, "panel_exportReport");
			this.panel_exportReport.Controls.Add(this.radioButton_word);
			this.panel_exportReport.Controls.Add(this.radioButton_pdf);
			this.panel_exportReport.Name = "panel_exportReport";
			// 
			// cb_StartupWelcomeWin
			// 
			resources.ApplyResources(this.cb_StartupWelcomeWin, "cb_StartupWelcomeWin");
			this.cb_StartupWelcomeWin.Name = "cb_StartupWelcomeWin";
			this.cb_StartupWelcomeWin.UseVisualStyleBackColor = true;
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// buttonOkay
			// 
			resources.ApplyResources(this.buttonOkay, "buttonOkay");
			this.buttonOkay.Name = "buttonOkay";
			this.buttonOkay.UseVisualStyleBackColor = true;
			this.buttonOkay.Click += new System.EventHandler(this.buttonOkay_Click);
			// 
			// cb_AutoExtract
			// 
			resources.ApplyResources(this.cb_AutoExtract, "cb_AutoExtract");
			this.cb_AutoExtract.Name = "cb_AutoExtract";
			this.cb_AutoExtract.UseVisualStyleBackColor = true;
			// 
			// cb_AutoUpdate
			// 
			resources.ApplyResources(this.cb_AutoUpdate, "cb_AutoUpdate");
			this.cb_AutoUpdate.Checked = true;
			this.cb_AutoUpdate.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cb_AutoUpdate.Name = "cb_AutoUpdate";
			this.cb_AutoUpdate.UseVisualStyleBackColor = true;
			// 
			// panel_extraction
			// 
			resources.ApplyResources(this.panel_extraction, "panel_extraction");
			this.panel_extraction.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel_extraction.Controls.Add(this.label_extraction);
			this.panel_extraction.Controls.Add(this.checkbox_namefilter);
			this.panel_extraction.Controls.Add(this.label_chipIdType);
			this.panel_extraction.Controls.Add(this.combo_extractionChipIDtype);
			this.panel_extraction.Controls.Add(this.textbox_chipIDdtr);
			this.panel_extraction.Controls.Add(this.label_chipIdDtr);
			this.panel_extraction.Controls.Add(this.label_testKey);
			this.panel_extraction.Controls.Add(this.combo_extractionTestkey);
			this.panel_extraction.Controls.Add(this.checkbox_ParseMPR);
			this.panel_extraction.Controls.Add(this.checkbox_ParseFTR);
			this.panel_extraction.Controls.Add(this.checkbox_ParsePTR);
			this.panel_extraction.Name = "panel_extraction";
			// 
			// label_extraction
			// 
			resources.ApplyResources(this.label_extraction, "label_extraction");
			this.label_extraction.Name = "label_extraction";
			// 
			// checkbox_namefilter
			// 
			resources.ApplyResources(this.checkbox_namefilter, "checkbox_namefilter");
			this.checkbox_namefilter.Checked = true;
			this.checkbox_namefilter.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkbox_namefilter.Name = "checkbox_namefilter";
			this.checkbox_namefilter.UseVisualStyleBackColor = true;
			// 
			// label_chipIdType
			// 
			resources.ApplyResources(this.label_chipIdType, "label_chipIdType");
			this.label_chipIdType.Name = "label_chipIdType";
			// 
			// combo_extractionChipIDtype
			// 
			resources.ApplyResources(this.combo_extractionChipIDtype, "combo_extractionChipIDtype");
			this.combo_extractionChipIDtype.FormattingEnabled = true;
			this.combo_extractionChipIDtype.Items.AddRange(new object[] {
			resources.GetString("combo_extractionChipIDtype.Items"),
			resources.GetString("combo_extractionChipIDtype.Items1")});
			this.combo_extractionChipIDtype.Name = "combo_extractionChipIDtype";
			// 
			// textbox_chipIDdtr
			// 
			resources.ApplyResources(this.textbox_chipIDdtr, "textbox_chipIDdtr");
			this.textbox_chipIDdtr.Name = "textbox_chipIDdtr";
			// 
			// label_chipIdDtr
			// 
			resources.ApplyResources(this.label_chipIdDtr, "label_chipIdDtr");
			this.label_chipIdDtr.Name = "label_chipIdDtr";
			// 
			// label_testKey
			// 
			resources.ApplyResources(this.label_testKey, "label_testKey");
			this.label_testKey.Name = "label_testKey";
			// 
			// combo_extractionTestkey
			// 
			resources.ApplyResources(this.combo_extractionTestkey, "combo_extractionTestkey");
			this.combo_extractionTestkey.FormattingEnabled = true;
			this.combo_extractionTestkey.Items.AddRange(new object[] {
			resources.GetString("combo_extractionTestkey.Items"),
			resources.GetString("combo_extractionTestkey.Items1"),
			resources.GetString("combo_extractionTestkey.Items2")});
			this.combo_extractionTestkey.Name = "combo_extractionTestkey";
			// 
			// checkbox_ParseMPR
			// 
			resources.ApplyResources(this.checkbox_ParseMPR, "checkbox_ParseMPR");
			this.checkbox_ParseMPR.Checked = true;
			this.checkbox_ParseMPR.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkbox_ParseMPR.Name = "checkbox_ParseMPR";
			this.checkbox_ParseMPR.UseVisualStyleBackColor = true;
			// 
			// checkbox_ParseFTR
			// 
			resources.ApplyResources(this.checkbox_ParseFTR, "checkbox_ParseFTR");
			this.checkbox_ParseFTR.Checked = true;
			this.checkbox_ParseFTR.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkbox_ParseFTR.Name = "checkbox_ParseFTR";
			this.checkbox_ParseFTR.UseVisualStyleBackColor = true;
			// 
			// checkbox_ParsePTR
			// 
			resources.ApplyResources(this.checkbox_ParsePTR, "checkbox_ParsePTR");
			this.checkbox_ParsePTR.Checked = true;
			this.checkbox_ParsePTR.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkbox_ParsePTR.Name = "checkbox_ParsePTR";
			this.checkbox_ParsePTR.UseVisualStyleBackColor = true;
			// 
			// groupBox_map
			// 
			resources.ApplyResources(this.groupBox_map, "groupBox_map");
			this.groupBox_map.Controls.Add(this.radioButton_mapCoordAuto);
			this.groupBox_map.Controls.Add(this.radioButton_mapCoordTopRight);
			this.groupBox_map.Controls.Add(this.radioButton_mapCoordBottomRight);
			this.groupBox_map.Controls.Add(this.label_mapCoord);
			this.groupBox_map.Controls.Add(this.radioButton_mapCoordBottomLeft);
			this.groupBox_map.Controls.Add(this.radioButton_mapCoordTopLeft);
			this.groupBox_map.Controls.Add(this.panel_mapBin);
			this.groupBox_map.Name = "groupBox_map";
			this.groupBox_map.TabStop = false;
			// 
			// radioButton_mapCoordAuto
			// 
			resources.ApplyResources(this.radioButton_mapCoordAuto, "radioButton_mapCoordAuto");
			this.radioButton_mapCoordAuto.Checked = true;
			this.radioButton_mapCoordAuto.Name = "radioButton_mapCoordAuto";
			this.radioButton_mapCoordAuto.TabStop = true;
			this.radioButton_mapCoordAuto.UseVisualStyleBackColor = true;
			this.radioButton_mapCoordAuto.CheckedChanged += new System.EventHandler(this.radioButton_mapCoordTopLeft_CheckedChanged);
			// 
			// radioButton_mapCoordTopRight
			// 
			resources.ApplyResources(this.radioButton_mapCoordTopRight, "radioButton_mapCoordTopRight");
			this.radioButton_mapCoordTopRight.Name = "radioButton_mapCoordTopRight";
			this.radioButton_mapCoordTopRight.UseVisualStyleBackColor = true;
			this.radioButton_mapCoordTopRight.CheckedChanged += new System.EventHandler(this.radioButton_mapCoordTopLeft_CheckedChanged);
			// 
			// radioButton_mapCoordBottomRight
			// 
			resources.ApplyResources(this.radioButton_mapCoordBottomRight, "radioButton_mapCoordBottomRight");
			this.radioButton_mapCoordBottomRight.Name = "radioButton_mapCoordBottomRight";
			this.radioButton_mapCoordBottomRight.UseVisualStyleBackColor = true;
			this.radioButton_mapCoordBottomRight.CheckedChanged += new System.EventHandler(this.radioButton_mapCoordTopLeft_CheckedChanged);
			// 
			// label_mapCoord
			// 
			resources.ApplyResources(this.label_mapCoord, "label_mapCoord");
			this.label_mapCoord.Name = "label_mapCoord";
			// 
			// radioButton_mapCoordBottomLeft
			// 
			resources.ApplyResources(this.radioButton_mapCoordBottomLeft, "radioButton_mapCoordBottomLeft");
			this.radioButton_mapCoordBottomLeft.Name = "radioButton_mapCoordBottomLeft";
			this.radioButton_mapCoordBottomLeft.UseVisualStyleBackColor = true;
			this.radioButton_mapCoordBottomLeft.CheckedChanged += new System.EventHandler(this.radioButton_mapCoordTopLeft_CheckedChanged);
			// 
			// radioButton_mapCoordTopLeft
			// 
			resources.ApplyResources(this.radioButton_mapCoordTopLeft, "radioButton_mapCoordTopLeft");
			this.radioButton_mapCoordTopLeft.Name = "radioButton_mapCoordTopLeft";
			this.radioButton_mapCoordTopLeft.UseVisualStyleBackColor = true;
			this.radioButton_mapCoordTopLeft.CheckedChanged += new System.EventHandler(this.radioButton_mapCoordTopLeft_CheckedChanged);
			// 
			// panel_mapBin
			// 
			resources.ApplyResources(this.panel_mapBin, "panel_mapBin");
			this.panel_mapBin.Controls.Add(this.radioButton_hbinToPass);
			this.panel_mapBin.Controls.Add(this.radioButton_sbinToPass);
			this.panel_mapBin.Controls.Add(this.checkbox_MapToSheets);
			this.panel_mapBin.Name = "panel_mapBin";
			// 
			// radioButton_hbinToPass
			// 
			resources.ApplyResources(this.radioButton_hbinToPass, "radioButton_hbinToPass");
			this.radioButton_hbinToPass.Name = "radioButton_hbinToPass";
			this.radioButton_hbinToPass.UseVisualStyleBackColor = true;
			this.radioButton_hbinToPass.CheckedChanged += new System.EventHandler(this.radioButton_hbinToPass_CheckedChanged);
			// 
			// radioButton_sbinToPass
			// 
			resources.ApplyResources(this.radioButton_sbinToPass, "radioButton_sbinToPass");
			this.radioButton_sbinToPass.Checked = true;
			this.radioButton_sbinToPass.Name = "radioButton_sbinToPass";
			this.radioButton_sbinToPass.TabStop = true;
			this.radioButton_sbinToPass.UseVisualStyleBackColor = true;
			this.radioButton_sbinToPass.CheckedChanged += new System.EventHandler(this.radioButton_sbinToPass_CheckedChanged);
			// 
			// checkbox_MapToSheets
			// 
			resources.ApplyResources(this.checkbox_MapToSheets, "checkbox_MapToSheets");
			this.checkbox_MapToSheets.Name = "checkbox_MapToSheets";
			this.checkbox_MapToSheets.UseVisualStyleBackColor = true;
			// 
			// groupBox_report
			// 
			resources.ApplyResources(this.groupBox_report, "groupBox_report");
			this.groupBox_report.Controls.Add(this.label_reportFormat);
			this.groupBox_report.Controls.Add(this.radioButton_formatWord);
			this.groupBox_report.Controls.Add(this.radioButton_formatPdf);
			this.groupBox_report.Name = "groupBox_report";
			this.groupBox_report.TabStop = false;
			// 
			// label_reportFormat
			// 
			resources.ApplyResources(this.label_reportFormat, "label_reportFormat");
			this.label_reportFormat.Name = "label_reportFormat";
			// 
			// radioButton_formatWord
			// 
			resources.ApplyResources(this.radioButton_formatWord, "radioButton_formatWord");
			this.radioButton_formatWord.Name = "radioButton_formatWord";
			this.radioButton_formatWord.UseVisualStyleBackColor = true;
			// 
			// radioButton_formatPdf
			// 
			resources.ApplyResources(this.radioButton_formatPdf, "radioButton_formatPdf");
			this.radioButton_formatPdf.Checked = true;
			this.radioButton_formatPdf.Name = "radioButton_formatPdf";
			this.radioButton_formatPdf.TabStop = true;
			this.radioButton_formatPdf.UseVisualStyleBackColor = true;
			// 
			// cmbox_Language
			// 
			resources.ApplyResources(this.cmbox_Language, "cmbox_Language");
			this.cmbox_Language.AutoCompleteCustomSource.AddRange(new string[] {
			resources.GetString("cmbox_Language.AutoCompleteCustomSource"),
			resources.GetString("cmbox_Language.AutoCompleteCustomSource1"),
			resources.GetString("cmbox_Language.AutoCompleteCustomSource2")});
			this.cmbox_Language.FormattingEnabled = true;
			this.cmbox_Language.Items.AddRange(new object[] {
			resources.GetString("cmbox_Language.Items"),
			resources.GetString("cmbox_Language.Items1"),
			resources.GetString("cmbox_Language.Items2")});
			this.cmbox_Language.Name = "cmbox_Language";
			// 
			// label_language
			// 
			resources.ApplyResources(this.label_language, "label_language");
			this.label_language.Name = "label_language";
			// 
			// PreferencesWin
			// 
			this.AcceptButton = this.buttonOkay;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.label_language);
			this.Controls.Add(this.cmbox_Language);
			this.Controls.Add(this.groupBox_report);
			this.Controls.Add(this.groupBox_map);
			this.Controls.Add(this.panel_extraction);
			this.Controls.Add(this.cb_AutoUpdate);
			this.Controls.Add(this.cb_AutoExtract);
			this.Controls.Add(this.buttonOkay);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.cb_StartupWelcomeWin);
			this.Controls.Add(this.panel_exportReport);
			this.Controls.Add(this.panel_licType);
			this.Controls.Add(this.label_exportReport);
			this.Controls.Add(this.panel_floatLic);
			this.Controls.Add(this.label_license);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Name = "PreferencesWin";
			this.Load += new System.EventHandler(this.PreferencesWin_Load);
			this.panel_floatLic.ResumeLayout(false);
			this.panel_floatLic.PerformLayout();
			this.panel_licType.ResumeLayout(false);
			this.panel_licType.PerformLayout();
			this.panel_exportReport.ResumeLayout(false);
			this.panel_exportReport.PerformLayout();
			this.panel_extraction.ResumeLayout(false);
			this.panel_extraction.PerformLayout();
			this.groupBox_map.ResumeLayout(false);
			this.groupBox_map.PerformLayout();
			this.panel_mapBin.ResumeLayout(false);
			this.panel_mapBin.PerformLayout();
			this.groupBox_report.ResumeLayout(false);
			this.groupBox_report.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.Label label_license;
		private System.Windows.Forms.RadioButton radioButton_soloLic;
		private System.Windows.Forms.RadioButton radioButton_floatingLic;
		private System.Windows.Forms.Panel panel_floatLic;
		private System.Windows.Forms.TextBox textbox_licPort;
		private System.Windows.Forms.Label label_licPort;
		private System.Windows.Forms.TextBox textbox_licIP;
		private System.Windows.Forms.Label label_licIP;
		private System.Windows.Forms.RadioButton radioButton_word;
		private System.Windows.Forms.RadioButton radioButton_pdf;
		private System.Windows.Forms.Label label_exportReport;
		private System.Windows.Forms.Panel panel_licType;
		private System.Windows.Forms.Panel panel_exportReport;
		private System.Windows.Forms.CheckBox cb_StartupWelcomeWin;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonOkay;
		private System.Windows.Forms.CheckBox cb_AutoExtract;
		private System.Windows.Forms.CheckBox cb_AutoUpdate;
		private System.Windows.Forms.Panel panel_extraction;
		private System.Windows.Forms.CheckBox checkbox_ParseMPR;
		private System.Windows.Forms.CheckBox checkbox_ParseFTR;
		private System.Windows.Forms.CheckBox checkbox_ParsePTR;
		private System.Windows.Forms.GroupBox groupBox_map;
		private System.Windows.Forms.Label label_mapCoord;
		private System.Windows.Forms.RadioButton radioButton_mapCoordBottomLeft;
		private System.Windows.Forms.RadioButton radioButton_mapCoordTopLeft;
		private System.Windows.Forms.Panel panel_mapBin;
		private System.Windows.Forms.CheckBox checkbox_MapToSheets;
		private System.Windows.Forms.ComboBox combo_extractionTestkey;
		private System.Windows.Forms.Label label_testKey;
		private System.Windows.Forms.GroupBox groupBox_report;
		private System.Windows.Forms.Label label_reportFormat;
		private System.Windows.Forms.RadioButton radioButton_formatWord;
		private System.Windows.Forms.RadioButton radioButton_formatPdf;
		private System.Windows.Forms.TextBox textbox_chipIDdtr;
		private System.Windows.Forms.Label label_chipIdDtr;
		private System.Windows.Forms.RadioButton radioButton_hbinToPass;
		private System.Windows.Forms.RadioButton radioButton_sbinToPass;
		private System.Windows.Forms.Label label_chipIdType;
		private System.Windows.Forms.ComboBox combo_extractionChipIDtype;
		private System.Windows.Forms.RadioButton radioButton_mapCoordAuto;
		private System.Windows.Forms.RadioButton radioButton_mapCoordTopRight;
		private System.Windows.Forms.RadioButton radioButton_mapCoordBottomRight;
		private System.Windows.Forms.CheckBox checkbox_namefilter;
		private System.Windows.Forms.Label label_extraction;
		private System.Windows.Forms.ComboBox cmbox_Language;
		private System.Windows.Forms.Label label_language;
	}
}
