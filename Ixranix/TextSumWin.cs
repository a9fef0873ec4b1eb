/*
 * Shows a small window for choosing one saved text-summary configuration by name. On load, it
 * builds a file path under the startup folder, reads one attribute from matching nodes of that XML
 * file, and binds the names to the combo box behind a blank first entry. Confirming copies the
 * combo box text into Form1's static TextSumMirCfg and sets TextSumWinStatus true. Cancelling sets
 * the status false. Both buttons then dispose the form.
 */
namespace Ixranix
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using StringTable;

    /// <summary>
    /// Picks one saved text-summary configuration; confirming hands its name to Form1's static
    /// TextSumMirCfg and sets TextSumWinStatus true.
    /// </summary>
    public class TextSumWin : Form
    {
        private IContainer components;
        private ComboBox cbParams;
        private Label label1;
        private Button button1;
        private Button button2;
        private Label label2;

        public TextSumWin()
        {
            this.components = null;
            this.InitializeComponent();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Text is read rather than SelectedItem, so choosing the blank first entry passes an
            // empty string on, and typed text is passed as typed.
            Form1.TextSumMirCfg = this.cbParams.Text;
            Form1.TextSumWinStatus = true;
            // The form is closed by disposing it, not by setting a DialogResult.
            base.Dispose();
        }

        private void button2_Click(object sender, EventArgs e)
        {
            // Cancel clears TextSumWinStatus, so a true left there from an earlier confirm does
            // not carry over.
            Form1.TextSumWinStatus = false;
            base.Dispose();
        }

        private void TextSumWin_Load(object sender, EventArgs e)
        {
            string path = Application.StartupPath;
            // Appends the separator only when StartupPath lacks it, so the file name is never
            // joined twice or without one.
            if (!path.EndsWith(StringTable.Lookup(3608)))
            {
                path = path + StringTable.Lookup(3608);
            }
            path = path + StringTable.Lookup(113838);
            // The attribute values returned here become the selectable configuration names.
            string[] nodesAttributes = new XmlParser(path).GetNodesAttributes(StringTable.Lookup(113880), StringTable.Lookup(146));
            // Slot 0 stays empty so the list opens on a blank choice; three names give four
            // entries.
            string[] strArray2 = new string[nodesAttributes.Length + 1];
            strArray2[0] = "";
            for (int i = 0; i < nodesAttributes.Length; i++)
            {
                strArray2[i + 1] = nodesAttributes[i];
            }
            // Binding an array as the DataSource replaces any items added earlier.
            this.cbParams.DataSource = strArray2;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Both buttons and the Load handler are wired here, so the event logic above runs only
        /// after this setup.
        /// </summary>
        private void InitializeComponent()
        {
            this.cbParams = new ComboBox();
            this.label1 = new Label();
            this.button1 = new Button();
            this.button2 = new Button();
            this.label2 = new Label();
            base.SuspendLayout();
            this.cbParams.FormattingEnabled = true;
            this.cbParams.Location = new Point(0x77, 0x11);
            this.cbParams.Margin = new Padding(4, 4, 4, 4);
            this.cbParams.Name = StringTable.Lookup(113912);
            this.cbParams.Size = new Size(0xcd, 0x18);
            this.cbParams.TabIndex = 4;
            this.label1.AutoSize = true;
            this.label1.Location = new Point(0x10, 0x15);
            this.label1.Margin = new Padding(4, 0, 4, 0);
            this.label1.Name = StringTable.Lookup(13228);
            this.label1.Size = new Size(80, 0x11);
            this.label1.TabIndex = 5;
            this.label1.Text = StringTable.Lookup(113944);
            this.button1.Location = new Point(0xd7, 0x40);
            this.button1.Margin = new Padding(4, 4, 4, 4);
            this.button1.Name = StringTable.Lookup(13734);
            this.button1.Size = new Size(0x6f, 0x1b);
            this.button1.TabIndex = 6;
            this.button1.Text = StringTable.Lookup(109654);
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            this.button2.Location = new Point(20, 0x40);
            this.button2.Margin = new Padding(4, 4, 4, 4);
            this.button2.Name = StringTable.Lookup(13706);
            this.button2.Size = new Size(0x6f, 0x1b);
            this.button2.TabIndex = 7;
            this.button2.Text = StringTable.Lookup(101304);
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new EventHandler(this.button2_Click);
            this.label2.AutoSize = true;
            this.label2.ForeColor = SystemColors.HotTrack;
            this.label2.Location = new Point(0x10, 0x6c);
            this.label2.Margin = new Padding(4, 0, 4, 0);
            this.label2.Name = StringTable.Lookup(13174);
            this.label2.Size = new Size(0x14d, 0x11);
            this.label2.TabIndex = 8;
            this.label2.Text = StringTable.Lookup(113970);
            base.AutoScaleDimensions = new SizeF(8f, 16f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(0x161, 0x8c);
            base.Controls.Add(this.label2);
            base.Controls.Add(this.button2);
            base.Controls.Add(this.button1);
            base.Controls.Add(this.label1);
            base.Controls.Add(this.cbParams);
            base.Margin = new Padding(4, 4, 4, 4);
            base.Name = StringTable.Lookup(114088);
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = StringTable.Lookup(114112);
            base.Load += new EventHandler(this.TextSumWin_Load);
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
