namespace Ixranix
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Capability grouping ("Setup"): the raw-data column that splits the capability tables
    /// (CurrentSeperateValue, the engine's GroupColumn) and the column that groups the rows inside
    /// each table (CurrentGroupValue, its SubGroupColumn); blank means none. The lists offer
    /// Form1.GroupColumns and take a typed name too. OK sets SetupWindowStatus true; anything else
    /// leaves it false.
    /// </summary>
    public class SetupWindow : Form
    {
        private Label labelSeperate;
        private ComboBox comboSeperate;
        private Label labelGroup;
        private ComboBox comboGroup;
        private Button buttonOK;
        private Button buttonCancel;

        public SetupWindow()
        {
            // This is cleared first, so closing any way other than OK reads as cancelled.
            Form1.SetupWindowStatus = false;
            this.InitializeComponent();
            // The blank entry lets the user choose no column.
            this.comboSeperate.Items.Add("");
            this.comboGroup.Items.Add("");
            if (Form1.GroupColumns != null)
            {
                this.comboSeperate.Items.AddRange(Form1.GroupColumns.ToArray());
                this.comboGroup.Items.AddRange(Form1.GroupColumns.ToArray());
            }
            // The text is set after the items, so a stored name that is not in the list still
            // shows as typed.
            this.comboSeperate.Text = Form1.CurrentSeperateValue;
            this.comboGroup.Text = Form1.CurrentGroupValue;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // The text is trimmed, so surrounding spaces don't end up in the column name and
            // whitespace alone becomes blank.
            Form1.CurrentSeperateValue = this.comboSeperate.Text.Trim();
            Form1.CurrentGroupValue = this.comboGroup.Text.Trim();
            Form1.SetupWindowStatus = true;
            base.Close();
        }

        private void InitializeComponent()
        {
            this.labelSeperate = new Label();
            this.comboSeperate = new ComboBox();
            this.labelGroup = new Label();
            this.comboGroup = new ComboBox();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();
            base.SuspendLayout();
            this.labelSeperate.AutoSize = true;
            this.labelSeperate.Location = new Point(12, 15);
            this.labelSeperate.Text = "Separate tables by";
            this.comboSeperate.Location = new Point(140, 12);
            this.comboSeperate.Size = new Size(200, 21);
            this.labelGroup.AutoSize = true;
            this.labelGroup.Location = new Point(12, 45);
            this.labelGroup.Text = "Group rows by";
            this.comboGroup.Location = new Point(140, 42);
            this.comboGroup.Size = new Size(200, 21);
            this.buttonOK.Location = new Point(184, 78);
            this.buttonOK.Size = new Size(75, 25);
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(265, 78);
            this.buttonCancel.Size = new Size(75, 25);
            this.buttonCancel.Text = "Cancel";
            base.AcceptButton = this.buttonOK;
            base.CancelButton = this.buttonCancel;
            base.ClientSize = new Size(352, 115);
            base.Controls.Add(this.labelSeperate);
            base.Controls.Add(this.comboSeperate);
            base.Controls.Add(this.labelGroup);
            base.Controls.Add(this.comboGroup);
            base.Controls.Add(this.buttonOK);
            base.Controls.Add(this.buttonCancel);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Setup";
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
