/*
 * Shows a preferences dialog for a LocalConfig passed to the constructor. On Load,
 * LoadAppConfigToVariables copies the config into the _TEMP fields, and those fields, plus a few
 * config values read directly, set the controls. CheckedChanged handlers enable the
 * floating-license panel, keep the SBin/HBin buttons opposite each other and track the chosen map
 * origin in CoordOrigin_TEMP. OK reads the controls back into ApplicationConfig, calls its Flush,
 * then closes and disposes the form, while Cancel closes and disposes without writing anything.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Ixranix
{
	public partial class PreferencesWin : Form
	{
		/// <summary>
		/// The same LocalConfig object the caller passed in; buttonOkay_Click changes it in place,
		/// so the caller sees the new values without getting anything returned.
		/// </summary>
		protected LocalConfig ApplicationConfig = null;

		/// <summary>
		/// Working copies of the settings, filled from ApplicationConfig on load and from the
		/// controls on OK; the initial values here remain when no config was given.
		/// </summary>
		bool ShowWelcomeWin_TEMP = false;
		bool AutoExtract_TEMP    = false;
		bool AutoUpdate_TEMP     = false;
		bool SplitMapSheets_TEMP = false;

		bool ParseFTR_TEMP       = true;
		bool ParseMPR_TEMP       = true;
		bool ParsePTR_TEMP       = true;
		bool TrimTestName_TEMP   = true;

		/// <summary>
		/// CoordOrigin_TEMP is the only one changed while the dialog is open, by the origin radio
		/// buttons' shared handler.
		/// </summary>
		TestKeyType TestKey_TEMP = TestKeyType.TEST_NUM;
		MapCoordOriginPos CoordOrigin_TEMP = MapCoordOriginPos.TopLeft;
		ChipIdTypes ChipIdType_TEMP = ChipIdTypes.DTR;

		/// <summary>
		/// Starts as standalone; LoadAppConfigToVariables switches it to floating only when the
		/// config's LicenseType is Floating.
		/// </summary>
		string LicenseType_TEMP = Const.LICENSE_TYPE.STANDALONE;
		string LicenseHost_TEMP = Const.PLACEHOLDER.LICENSE_HOST;
		string LicensePort_TEMP = Const.PLACEHOLDER.LICENSE_PORT;

		/// <summary>
		/// Not read from ApplicationConfig, so on load it decides between radioButton_word and
		/// radioButton_pdf from this initial value.
		/// </summary>
		string ExportReportType_TEMP = Const.REPORT_TYPE_PDF;

		XmlParser configParser;

		public PreferencesWin()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Takes the config used by Load and OK.
		/// </summary>
		public PreferencesWin(LocalConfig appConfig)
		{
			InitializeComponent();
			ApplicationConfig = appConfig;
		}

		/// <summary>
		/// Copies each setting into its _TEMP field, skipping everything when ApplicationConfig is
		/// null so the field initializers stay in effect.
		/// </summary>
		protected void LoadAppConfigToVariables()
		{
			if (ApplicationConfig != null)
			{
				ShowWelcomeWin_TEMP = ApplicationConfig.ShowWelcomeWin;
				AutoExtract_TEMP    = ApplicationConfig.AutoExtract;
				AutoUpdate_TEMP     = ApplicationConfig.AutoUpdate;
				SplitMapSheets_TEMP = ApplicationConfig.WaferMapSetting.SplitToSheets;

				ParseFTR_TEMP       = ApplicationConfig.ExtractionSetting.ParseFTR;
				ParseMPR_TEMP       = ApplicationConfig.ExtractionSetting.ParseMPR;
				ParsePTR_TEMP       = ApplicationConfig.ExtractionSetting.ParsePTR;
				TrimTestName_TEMP   = ApplicationConfig.ExtractionSetting.TrimTestName;
				TestKey_TEMP        = ApplicationConfig.ExtractionSetting.TestKey;
				ChipIdType_TEMP     = ApplicationConfig.ExtractionSetting.ChipIdType;
				CoordOrigin_TEMP    = ApplicationConfig.WaferMapSetting.CoordOrigin;

				LicenseHost_TEMP    = ApplicationConfig.LicenseSetting.Host;
				LicensePort_TEMP    = ApplicationConfig.LicenseSetting.Port;
				if (ApplicationConfig.LicenseSetting.LicenseType == LicenseTypes.Floating)
				{
					LicenseType_TEMP = Const.LICENSE_TYPE.FLOATING;
				}
			}
		}

		private void PreferencesWin_Load(object sender, EventArgs e)
		{
			LoadAppConfigToVariables();

			cb_AutoExtract.Checked          = AutoExtract_TEMP;
			cb_AutoUpdate.Checked           = AutoUpdate_TEMP;
			cb_StartupWelcomeWin.Checked    = ShowWelcomeWin_TEMP;

			// An empty Lang string stands for English; any other unmatched value leaves the combo
			// box with the text it got from the resources.
			switch (ApplicationConfig.Lang)
			{
				case "":
					cmbox_Language.Text = LangLib.English.Name;
					break;

				case Const.LANG_CHIN_SIMP:
					cmbox_Language.Text = LangLib.Chinese.Simplified;
					break;

				case Const.LANG_CHIN_TRAD:
					cmbox_Language.Text = LangLib.Chinese.Traditional;
					break;

				default:
					break;
			}

			checkbox_MapToSheets.Checked	= SplitMapSheets_TEMP;
			checkbox_ParsePTR.Checked	= ParsePTR_TEMP;
			checkbox_ParseFTR.Checked	= ParseFTR_TEMP;
			checkbox_ParseMPR.Checked = ParseMPR_TEMP;
			checkbox_namefilter.Checked = TrimTestName_TEMP;

			textbox_chipIDdtr.Text = ApplicationConfig.ExtractionSetting.ChipID_DTR_Filter;
			// Shows the enum names as text; buttonOkay_Click maps the text back through the Const
			// strings, not the enum names.
			combo_extractionTestkey.Text = TestKey_TEMP.ToString();
			combo_extractionChipIDtype.Text = ChipIdType_TEMP.ToString();

			textbox_licIP.Text          = LicenseHost_TEMP;
			textbox_licPort.Text        = LicensePort_TEMP;

			// License
			if (LicenseType_TEMP == Const.LICENSE_TYPE.STANDALONE)
			{
				radioButton_floatingLic.Checked = false;
				radioButton_soloLic.Checked     = true;
				panel_floatLic.Enabled          = false;
			}
			else
			{
				radioButton_floatingLic.Checked = true;
				radioButton_soloLic.Checked     = false;
				panel_floatLic.Enabled          = true;
			}
			textbox_licIP.Text              = LicenseHost_TEMP;
			textbox_licPort.Text            = LicensePort_TEMP;

			// Report
			if (ExportReportType_TEMP == Const.REPORT_TYPE_WORD)
			{
				radioButton_word.Checked          = true;
				radioButton_pdf.Checked           = false;
			}
			else
			{
				radioButton_word.Checked          = false;
				radioButton_pdf.Checked           = true;
			}

			// Any ReportFormat other than PDF shows as Word.
			if (ApplicationConfig.ReportFormat == ReportFormats.PDF)
			{
				radioButton_formatPdf.Checked     = true;
				radioButton_formatWord.Checked    = false;
			}
			else
			{
				radioButton_formatPdf.Checked     = false;
				radioButton_formatWord.Checked    = true;
			}

			// Map
			radioButton_mapCoordAuto.Checked        = false;
			radioButton_mapCoordTopLeft.Checked     = false;
			radioButton_mapCoordBottomLeft.Checked  = false;
			radioButton_mapCoordBottomRight.Checked = false;
			radioButton_mapCoordTopRight.Checked    = false;
			if (ApplicationConfig.WaferMapSetting.CoordOrigin == MapCoordOriginPos.Auto)
				radioButton_mapCoordAuto.Checked = true;
			else if (ApplicationConfig.WaferMapSetting.CoordOrigin == MapCoordOriginPos.TopLeft)
				radioButton_mapCoordTopLeft.Checked = true;
			else if (ApplicationConfig.WaferMapSetting.CoordOrigin == MapCoordOriginPos.BottomLeft)
				radioButton_mapCoordBottomLeft.Checked = true;
			else if (ApplicationConfig.WaferMapSetting.CoordOrigin == MapCoordOriginPos.BottmoRight)
				radioButton_mapCoordBottomRight.Checked = true;
			else if (ApplicationConfig.WaferMapSetting.CoordOrigin == MapCoordOriginPos.TopRight)
				radioButton_mapCoordTopRight.Checked = true;

			// Only HBin selects the HBin button; every other MapBinType shows as SBin.
			if (ApplicationConfig.WaferMapSetting.MapBinType == BinTypes.HBin)
			{
				radioButton_hbinToPass.Checked = true;
				radioButton_sbinToPass.Checked = false;
			}
			else
			{
				radioButton_sbinToPass.Checked = true;
				radioButton_hbinToPass.Checked = false;
			}
		}

		private void buttonOkay_Click(object sender, EventArgs e)
		{
			// Get Lic Type:
			if (radioButton_soloLic.Checked)
			{
				LicenseType_TEMP = Const.LICENSE_TYPE.STANDALONE;
				ApplicationConfig.LicenseSetting.LicenseType = LicenseTypes.Standalone;
			}
			else
			{
				LicenseType_TEMP = Const.LICENSE_TYPE.FLOATING;

				LicenseHost_TEMP = textbox_licIP.Text.Trim();
				LicensePort_TEMP = textbox_licPort.Text.Trim();

				ApplicationConfig.LicenseSetting.LicenseType = LicenseTypes.Floating;
				ApplicationConfig.LicenseSetting.Host = LicenseHost_TEMP;
				ApplicationConfig.LicenseSetting.Port = LicensePort_TEMP;
			}

			// Get report type:
			if (radioButton_word.Checked)
			{
				ExportReportType_TEMP = Const.REPORT_TYPE_WORD;
			}
			else
			{
				ExportReportType_TEMP = Const.REPORT_TYPE_PDF;
			}

			string selectedLang = cmbox_Language.Text.Trim();
			// Matched after trimming; text that names none of the three languages leaves
			// ApplicationConfig.Lang unchanged.
			switch (selectedLang)
			{ 
				case LangLib.English.Name:
					ApplicationConfig.Lang = "";
					break;

				case LangLib.Chinese.Simplified:
					ApplicationConfig.Lang = Const.LANG_CHIN_SIMP;
					break;

				case LangLib.Chinese.Traditional:
					ApplicationConfig.Lang = Const.LANG_CHIN_TRAD;
					break;

				default:
					break;
			}

			ShowWelcomeWin_TEMP     = cb_StartupWelcomeWin.Checked;
			AutoExtract_TEMP        = cb_AutoExtract.Checked;
			AutoUpdate_TEMP         = cb_AutoUpdate.Checked;
			SplitMapSheets_TEMP     = checkbox_MapToSheets.Checked;

			ParsePTR_TEMP           = checkbox_ParsePTR.Checked;
			ParseFTR_TEMP           = checkbox_ParseFTR.Checked;
			ParseMPR_TEMP           = checkbox_ParseMPR.Checked;
			TrimTestName_TEMP       = checkbox_namefilter.Checked;

			// Defaults to TEST_NUM and is replaced only when the trimmed text equals the NAME or
			// INDEX constant exactly.
			TestKey_TEMP            = TestKeyType.TEST_NUM;
			if (combo_extractionTestkey.Text.Trim() == Const.TEST_KEY_TYPE.NAME)
				TestKey_TEMP = TestKeyType.TEST_NAME;
			if (combo_extractionTestkey.Text.Trim() == Const.TEST_KEY_TYPE.INDEX)
				TestKey_TEMP = TestKeyType.TEST_INDEX;

			ChipIdType_TEMP            = ChipIdTypes.DTR;
			// A substring check, so any chip-ID text containing the FTR vector-name constant
			// selects FTR_VECT_NAM, and all other text selects DTR.
			if (combo_extractionChipIDtype.Text.Trim().Contains(Const.CHIPID_TYPE.FTR_VECTOR_NAME))
				ChipIdType_TEMP = ChipIdTypes.FTR_VECT_NAM;

			// Save the configuration
			ApplicationConfig.ShowWelcomeWin    = ShowWelcomeWin_TEMP;
			ApplicationConfig.AutoExtract       = AutoExtract_TEMP;
			ApplicationConfig.AutoUpdate        = AutoUpdate_TEMP;
			ApplicationConfig.WaferMapSetting.SplitToSheets = SplitMapSheets_TEMP;
			// Comes from the origin buttons' handler, not from reading the buttons here.
			ApplicationConfig.WaferMapSetting.CoordOrigin   = CoordOrigin_TEMP;

			ApplicationConfig.ExtractionSetting.ParseFTR     = ParseFTR_TEMP;
			ApplicationConfig.ExtractionSetting.ParseMPR     = ParseMPR_TEMP;
			ApplicationConfig.ExtractionSetting.ParsePTR     = ParsePTR_TEMP;
			ApplicationConfig.ExtractionSetting.TrimTestName = TrimTestName_TEMP;
			ApplicationConfig.ExtractionSetting.TestKey      = TestKey_TEMP;
			ApplicationConfig.ExtractionSetting.ChipID_DTR_Filter = textbox_chipIDdtr.Text.Trim();
			ApplicationConfig.ExtractionSetting.ChipIdType = ChipIdType_TEMP;

			if (radioButton_formatPdf.Checked)
			{
				ApplicationConfig.ReportFormat = ReportFormats.PDF;
			}
			else
			{
				ApplicationConfig.ReportFormat = ReportFormats.Word;
			}

			if (radioButton_sbinToPass.Checked)
			{
				ApplicationConfig.WaferMapSetting.MapBinType = BinTypes.SBin;
			}
			else
			{
				ApplicationConfig.WaferMapSetting.MapBinType = BinTypes.HBin;
			}

			// All the assignments above are made before this call, so Flush sees the complete new
			// settings.
			ApplicationConfig.Flush();

			Close();
			this.Dispose();
		}

		/// <summary>
		/// Keeps the host and port fields editable only while floating licensing is selected.
		/// </summary>
		private void radioButton_floatingLic_CheckedChanged(object sender, EventArgs e)
		{
			if (radioButton_floatingLic.Checked)
			{
				panel_floatLic.Enabled = true;
			}
			else
			{
				panel_floatLic.Enabled = false;
			}
		}

		/// <summary>
		/// Writes nothing to ApplicationConfig, so changes made in the controls are discarded.
		/// </summary>
		private void buttonCancel_Click(object sender, EventArgs e)
		{
			Close();
			this.Dispose();
		}

		/// <summary>
		/// These two handlers set each other's button. Checking HBin sets SBin to false, which
		/// fires the SBin handler, and it sets HBin to true. HBin is already true, so
		/// CheckedChanged is not raised again and the chain stops.
		/// </summary>
		private void radioButton_hbinToPass_CheckedChanged(object sender, EventArgs e)
		{
			radioButton_sbinToPass.Checked = !radioButton_hbinToPass.Checked;
		}

		private void radioButton_sbinToPass_CheckedChanged(object sender, EventArgs e)
		{
			radioButton_hbinToPass.Checked = !radioButton_sbinToPass.Checked;
		}

		/// <summary>
		/// Shared CheckedChanged handler for all five origin buttons. It keeps the selected origin
		/// in CoordOrigin_TEMP, which buttonOkay_Click copies into ApplicationConfig; Cancel leaves
		/// the setting as it was.
		/// </summary>
		private void radioButton_mapCoordTopLeft_CheckedChanged(object sender, EventArgs e)
		{
			if (radioButton_mapCoordAuto.Checked)
				CoordOrigin_TEMP = MapCoordOriginPos.Auto;

			if (radioButton_mapCoordTopLeft.Checked)
				CoordOrigin_TEMP = MapCoordOriginPos.TopLeft;

			if (radioButton_mapCoordBottomLeft.Checked)
				CoordOrigin_TEMP = MapCoordOriginPos.BottomLeft;

			if (radioButton_mapCoordBottomRight.Checked)
				CoordOrigin_TEMP = MapCoordOriginPos.BottmoRight;

			if (radioButton_mapCoordTopRight.Checked)
				CoordOrigin_TEMP = MapCoordOriginPos.TopRight;
		}
	}
}
