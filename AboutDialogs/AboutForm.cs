namespace AboutDialogs
{
    using System;
    using System.Drawing;
    using System.Reflection;
    using System.Windows.Forms;

    /// <summary>
    /// The wafer-map viewer's About box: the viewer's name and the program's version; OK closes it.
    /// </summary>
    public class AboutForm : Form
    {
        private Label labelInfo;
        private Button buttonOK;

        public AboutForm()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Shows the version of the assembly holding this form, read once when the controls are
        /// built.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelInfo = new Label();
            this.buttonOK = new Button();
            base.SuspendLayout();
            this.labelInfo.Location = new Point(12, 12);
            this.labelInfo.Size = new Size(296, 48);
            this.labelInfo.Text = "MapViewer\r\nVersion " + Assembly.GetExecutingAssembly().GetName().Version;
            this.buttonOK.DialogResult = DialogResult.OK;
            this.buttonOK.Location = new Point(233, 68);
            this.buttonOK.Size = new Size(75, 25);
            this.buttonOK.Text = "OK";
            base.AcceptButton = this.buttonOK;
            base.ClientSize = new Size(320, 105);
            base.Controls.Add(this.labelInfo);
            base.Controls.Add(this.buttonOK);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "About MapViewer";
            base.ResumeLayout(false);
        }
    }
}
