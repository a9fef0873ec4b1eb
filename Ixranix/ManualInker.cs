namespace Ixranix
{
    using System;
    using System.Data;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// Manual inking: the dies given as "x,y" pairs (one per line, or separated by ';') on the
    /// chosen wafer of the current raw data get the ink bin as their hard and soft bin, so the
    /// maps drawn afterwards show them inked. The raw data in memory changes; no file is written.
    /// </summary>
    public class ManualInker : Form
    {
        private Label labelWafer;
        private ComboBox comboWafer;
        private Label labelBin;
        private NumericUpDown numericBin;
        private Label labelDies;
        private TextBox textDies;
        private Button buttonOK;
        private Button buttonCancel;

        public ManualInker()
        {
            this.InitializeComponent();
            if (Form1.CurrentRawdataTable != null && Form1.CurrentRawdataTable.Columns.Contains("WAFER_ID"))
            {
                // Each wafer id is offered once, and rows with a null wafer id are skipped.
                this.comboWafer.Items.AddRange(Form1.CurrentRawdataTable.AsEnumerable()
                    .Where(r => r["WAFER_ID"] != DBNull.Value).Select(r => r["WAFER_ID"]).Distinct().ToArray());
            }
            if (this.comboWafer.Items.Count > 0) this.comboWafer.SelectedIndex = 0;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            try
            {
                int inked = 0;
                // CR and LF both split, and the empty pieces between them are dropped, so CRLF
                // line ends give no blank entries.
                foreach (string die in this.textDies.Text.Split(new[] { ';', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] xy = die.Split(',');
                    // The parts are parsed before going into the filter, so only numbers reach the
                    // Select expression. For example, "3,4" on wafer 7 gives "WAFER_ID = 7 AND
                    // X_COORD = 3 AND Y_COORD = 4". An entry without a comma or with bad numbers
                    // throws, and dies handled before it stay inked.
                    string filter = "WAFER_ID = " + int.Parse(this.comboWafer.Text) + " AND X_COORD = " + short.Parse(xy[0]) + " AND Y_COORD = " + short.Parse(xy[1]);
                    foreach (DataRow row in Form1.CurrentRawdataTable.Select(filter))
                    {
                        // The control's maximum is ushort.MaxValue, so this cast stays in range.
                        row["HARD_BIN"] = (ushort)this.numericBin.Value;
                        row["SOFT_BIN"] = (ushort)this.numericBin.Value;
                        // This counts rows, not entries, so a die listed twice or having several
                        // rows counts more than once.
                        inked++;
                    }
                }
                MessageBox.Show(inked + " dies inked.", this.Text);
                base.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        private void InitializeComponent()
        {
            this.labelWafer = new Label();
            this.comboWafer = new ComboBox();
            this.labelBin = new Label();
            this.numericBin = new NumericUpDown();
            this.labelDies = new Label();
            this.textDies = new TextBox();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)this.numericBin).BeginInit();
            base.SuspendLayout();
            this.labelWafer.AutoSize = true;
            this.labelWafer.Location = new Point(12, 15);
            this.labelWafer.Text = "Wafer";
            this.comboWafer.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboWafer.Location = new Point(100, 12);
            this.comboWafer.Size = new Size(160, 21);
            this.labelBin.AutoSize = true;
            this.labelBin.Location = new Point(12, 45);
            this.labelBin.Text = "Ink bin";
            this.numericBin.Location = new Point(100, 42);
            this.numericBin.Maximum = ushort.MaxValue;
            this.numericBin.Size = new Size(80, 20);
            this.labelDies.AutoSize = true;
            this.labelDies.Location = new Point(12, 75);
            this.labelDies.Text = "Dies (x,y)";
            this.textDies.Location = new Point(100, 72);
            this.textDies.Multiline = true;
            this.textDies.ScrollBars = ScrollBars.Vertical;
            this.textDies.Size = new Size(160, 120);
            this.buttonOK.Location = new Point(104, 204);
            this.buttonOK.Size = new Size(75, 25);
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(185, 204);
            this.buttonCancel.Size = new Size(75, 25);
            this.buttonCancel.Text = "Cancel";
            base.CancelButton = this.buttonCancel;
            base.ClientSize = new Size(272, 241);
            base.Controls.Add(this.labelWafer);
            base.Controls.Add(this.comboWafer);
            base.Controls.Add(this.labelBin);
            base.Controls.Add(this.numericBin);
            base.Controls.Add(this.labelDies);
            base.Controls.Add(this.textDies);
            base.Controls.Add(this.buttonOK);
            base.Controls.Add(this.buttonCancel);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Manual Inker";
            ((System.ComponentModel.ISupportInitialize)this.numericBin).EndInit();
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
