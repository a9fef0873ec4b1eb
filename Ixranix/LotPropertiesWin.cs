namespace Ixranix
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// The properties of the lot grid's current row, one line per column; values can be edited
    /// where the grid allows it, and OK writes the changed ones back into that row.
    /// </summary>
    public class LotPropertiesWin : Form
    {
        private DataGridView propertyGrid;
        private Button buttonOK;
        private Button buttonCancel;

        public LotPropertiesWin(DataGridView lotGrid)
        {
            this.InitializeComponent();
            // With no current row the list stays empty, and OK then closes without changing
            // anything.
            if (lotGrid.CurrentRow != null)
            {
                foreach (DataGridViewCell cell in lotGrid.CurrentRow.Cells)
                {
                    int i = this.propertyGrid.Rows.Add(cell.OwningColumn.HeaderText, Convert.ToString(cell.Value));
                    this.propertyGrid.Rows[i].ReadOnly = cell.ReadOnly;
                    // Each row keeps its source cell in Tag, which OK reads back to write the
                    // edited value.
                    this.propertyGrid.Rows[i].Tag = cell;
                }
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            try
            {
                foreach (DataGridViewRow row in this.propertyGrid.Rows)
                {
                    DataGridViewCell cell = (DataGridViewCell)row.Tag;
                    string text = Convert.ToString(row.Cells[1].Value);
                    // Values are compared as text, so only a row whose shown text changed is
                    // written back; blank text writes DBNull.
                    if (text != Convert.ToString(cell.Value))
                        cell.Value = text == "" ? DBNull.Value : text;
                }
                base.Close();
            }
            catch (Exception ex)
            {
                // A rejected value keeps the window open, and rows written earlier in the loop
                // stay changed.
                MessageBox.Show(ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        private void InitializeComponent()
        {
            this.propertyGrid = new DataGridView();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)this.propertyGrid).BeginInit();
            base.SuspendLayout();
            this.propertyGrid.AllowUserToAddRows = false;
            this.propertyGrid.AllowUserToDeleteRows = false;
            this.propertyGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.propertyGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.propertyGrid.ColumnCount = 2;
            this.propertyGrid.Columns[0].HeaderText = "Property";
            this.propertyGrid.Columns[0].ReadOnly = true;
            this.propertyGrid.Columns[1].HeaderText = "Value";
            this.propertyGrid.Location = new Point(12, 12);
            this.propertyGrid.RowHeadersVisible = false;
            this.propertyGrid.Size = new Size(400, 300);
            this.buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonOK.Location = new Point(256, 320);
            this.buttonOK.Size = new Size(75, 25);
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
            this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(337, 320);
            this.buttonCancel.Size = new Size(75, 25);
            this.buttonCancel.Text = "Cancel";
            base.CancelButton = this.buttonCancel;
            base.ClientSize = new Size(424, 357);
            base.Controls.Add(this.propertyGrid);
            base.Controls.Add(this.buttonOK);
            base.Controls.Add(this.buttonCancel);
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Lot Properties";
            ((System.ComponentModel.ISupportInitialize)this.propertyGrid).EndInit();
            base.ResumeLayout(false);
        }
    }
}
