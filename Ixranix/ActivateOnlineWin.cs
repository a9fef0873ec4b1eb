namespace Ixranix
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Online activation. There is no activation service to reach, so Activate always refuses:
    /// it makes no key, changes no licence and calls no address.
    /// </summary>
    public class ActivateOnlineWin : Form
    {
        private Label labelSerial;
        private TextBox textSerial;
        private Button buttonActivate;
        private Button buttonClose;

        public ActivateOnlineWin()
        {
            this.InitializeComponent();
        }

        private void buttonActivate_Click(object sender, EventArgs e)
        {
            // The typed serial is never read, and the dialog stays open after the message. Only
            // Close, which returns Cancel, dismisses it.
            MessageBox.Show("Online activation is not available: there is no activation service. The licence is unchanged.",
                this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        private void InitializeComponent()
        {
            this.labelSerial = new Label();
            this.textSerial = new TextBox();
            this.buttonActivate = new Button();
            this.buttonClose = new Button();
            base.SuspendLayout();
            this.labelSerial.AutoSize = true;
            this.labelSerial.Location = new Point(12, 15);
            this.labelSerial.Text = "Serial number";
            this.textSerial.Location = new Point(100, 12);
            this.textSerial.Size = new Size(240, 20);
            this.buttonActivate.Location = new Point(184, 48);
            this.buttonActivate.Size = new Size(75, 25);
            this.buttonActivate.Text = "Activate";
            this.buttonActivate.Click += new EventHandler(this.buttonActivate_Click);
            this.buttonClose.DialogResult = DialogResult.Cancel;
            this.buttonClose.Location = new Point(265, 48);
            this.buttonClose.Size = new Size(75, 25);
            this.buttonClose.Text = "Close";
            base.AcceptButton = this.buttonActivate;
            base.CancelButton = this.buttonClose;
            base.ClientSize = new Size(352, 85);
            base.Controls.Add(this.labelSerial);
            base.Controls.Add(this.textSerial);
            base.Controls.Add(this.buttonActivate);
            base.Controls.Add(this.buttonClose);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Online Activation";
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
