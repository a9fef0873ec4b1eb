namespace Ixranix
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Bin report: the format (a Format node of the bin report set, listed from
    /// BinReportSet.xml in the program folder, or typed) and the bin type. OK sets BinReportFormat,
    /// BinReportType and BinReportWinStatus true; Form1 cleared the status before opening.
    /// </summary>
    public class BinReportWin : Form
    {
        private Label labelFormat;
        private ComboBox comboFormat;
        private Label labelType;
        private ComboBox comboType;
        private Button buttonOK;
        private Button buttonCancel;

        public BinReportWin()
        {
            this.InitializeComponent();
            // Trimming any trailing backslash before adding one gives exactly one separator,
            // whether or not StartupPath ends with one.
            string file = Application.StartupPath.TrimEnd('\\') + "\\" + PropertyDictionary.NSTR_BinXmlSetFilePathName;
            this.comboFormat.Items.AddRange(new XmlParser(file).GetNodesAttributes("/BinReportSet/Format", "name"));
            if (this.comboFormat.Items.Count > 0) this.comboFormat.SelectedIndex = 0;
            this.comboType.Items.AddRange(new object[] { PropertyDictionary.STR_SWBIN, "HWBIN" });
            this.comboType.SelectedIndex = 0;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Text is stored rather than the selected item, so a format typed into the editable
            // box is passed on exactly as typed. Cancel leaves all three fields untouched.
            Form1.BinReportFormat = this.comboFormat.Text;
            Form1.BinReportType = this.comboType.Text;
            Form1.BinReportWinStatus = true;
            base.Close();
        }

        private void InitializeComponent()
        {
            this.labelFormat = new Label();
            this.comboFormat = new ComboBox();
            this.labelType = new Label();
            this.comboType = new ComboBox();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();
            base.SuspendLayout();
            this.labelFormat.AutoSize = true;
            this.labelFormat.Location = new Point(12, 15);
            this.labelFormat.Text = "Format";
            this.comboFormat.Location = new Point(100, 12);
            this.comboFormat.Size = new Size(200, 21);
            this.labelType.AutoSize = true;
            this.labelType.Location = new Point(12, 45);
            this.labelType.Text = "Bin type";
            this.comboType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboType.Location = new Point(100, 42);
            this.comboType.Size = new Size(200, 21);
            this.buttonOK.Location = new Point(144, 78);
            this.buttonOK.Size = new Size(75, 25);
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(225, 78);
            this.buttonCancel.Size = new Size(75, 25);
            this.buttonCancel.Text = "Cancel";
            base.AcceptButton = this.buttonOK;
            base.CancelButton = this.buttonCancel;
            base.ClientSize = new Size(312, 115);
            base.Controls.Add(this.labelFormat);
            base.Controls.Add(this.comboFormat);
            base.Controls.Add(this.labelType);
            base.Controls.Add(this.comboType);
            base.Controls.Add(this.buttonOK);
            base.Controls.Add(this.buttonCancel);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Bin Report";
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
