namespace Ixranix
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Program information (Help > Info): name, version and program folder, in a read-only text
    /// that can be copied; OK closes it.
    /// </summary>
    public class InfoWindow : Form
    {
        private TextBox textInfo;
        private Button buttonOK;

        public InfoWindow()
        {
            this.InitializeComponent();
            // The two about messages are joined with nothing between them, so any line break must
            // be part of the messages themselves.
            this.textInfo.Text = PropertyDictionary.NSTR_AboutMessage1 + PropertyDictionary.NSTR_AboutMessage2
                + "Version " + Application.ProductVersion + "\r\n" + "Folder " + Application.StartupPath;
        }

        private void InitializeComponent()
        {
            this.textInfo = new TextBox();
            this.buttonOK = new Button();
            base.SuspendLayout();
            this.textInfo.Location = new Point(12, 12);
            this.textInfo.Multiline = true;
            this.textInfo.ReadOnly = true;
            this.textInfo.Size = new Size(360, 90);
            this.buttonOK.DialogResult = DialogResult.OK;
            this.buttonOK.Location = new Point(297, 110);
            this.buttonOK.Size = new Size(75, 25);
            this.buttonOK.Text = "OK";
            base.AcceptButton = this.buttonOK;
            base.CancelButton = this.buttonOK;
            base.ClientSize = new Size(384, 147);
            base.Controls.Add(this.textInfo);
            base.Controls.Add(this.buttonOK);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Info";
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
