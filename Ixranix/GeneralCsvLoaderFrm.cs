/*
 * Shows a DataTable in an owner-drawn grid and lets the user give rows and columns roles. Each
 * chosen index and a matching icon are stored in the CsvDataConfig the caller passed in. The
 * constructor only stores the table and the config. Load binds the table, pads the grid to fifty
 * columns and fills every role combo with "None" plus the valid indices. Roles are set either from
 * the header context menus, through contextRowIndex and contextColumnIndex, or from the combos.
 * Both paths go through the Release, Assign and Remove helpers, which keep one role per index and
 * keep the icon dictionaries, combo texts and repaints in step. The paint handlers read those
 * dictionaries on every repaint, and Ctrl+V writes tab-separated clipboard text into the bound
 * table, growing it when needed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace Ixranix
{
    /// <summary>
    /// The OK and Cancel buttons carry DialogResult values, so showing the form with ShowDialog
    /// returns OK or Cancel. The roles chosen meanwhile are already written into DataConfig,
    /// whichever button closes it.
    /// </summary>
    public class GeneralCsvLoaderFrm : Form
    {
        /// <summary>
        /// Holds the row indices 0..n-1 of the loaded table. Only its Count is read, to decide how
        /// many index strings the row combos get.
        /// </summary>
        private List<int> rowIndexList;
        /// <summary>
        /// This is the column counterpart of rowIndexList. Its Count matches the table's real
        /// columns, not the fifty-plus columns the grid shows.
        /// </summary>
        private List<int> columnIndexList;
        /// <summary>
        /// Public so the caller can read the result. The paint handlers and every role handler read
        /// and write its index fields and its two icon dictionaries directly.
        /// </summary>
        public CsvDataConfig DataConfig;
        /// <summary>
        /// Set from the constructor argument and set again in BindTableToGrid. The paste code does
        /// not use this field; it reaches the same table through grid.DataSource.
        /// </summary>
        private DataTable sourceTable;
        /// <summary>
        /// Shared by paste type inference and by the per-cell check before writing into a double
        /// column.
        /// </summary>
        private Regex numericRegex;
        /// <summary>
        /// Shared by paste type inference and by the per-cell check before writing into an int
        /// column. int.TryParse is always paired with it to reject values that are too large for an
        /// int.
        /// </summary>
        private Regex integerRegex;

        /// <summary>
        /// Used as the grid's GridColor, and so also as the border that CellPainting draws around
        /// "No Exist" cells.
        /// </summary>
        private Color gridLineColor;
        /// <summary>
        /// Outlines the column headers, underlines each row header, and draws the extra top line
        /// above row 0 of missing cells.
        /// </summary>
        private Color headerBorderColor;

        /// <summary>
        /// Reaches the cells and row headers only through defaultCellStyle.Font, which SetupGrid
        /// sets.
        /// </summary>
        private Font cellFont;
        /// <summary>
        /// This is larger than cellFont so the gray "No Exist" text stands out from real values.
        /// </summary>
        private Font missingCellFont;
        /// <summary>
        /// Used for unselected column headers in CellPainting. Row headers use the style font
        /// instead.
        /// </summary>
        private Font headerFont;
        /// <summary>
        /// Used in place of the normal header font when a row or column is selected. Both header
        /// paint paths check Selected on each repaint.
        /// </summary>
        private Font selectedHeaderFont;

        /// <summary>
        /// A single style instance that SetupGrid assigns to both DefaultCellStyle and
        /// RowHeadersDefaultCellStyle. Changing it therefore changes cells and row headers
        /// together.
        /// </summary>
        private DataGridViewCellStyle defaultCellStyle;

        /// <summary>
        /// Written only by Grid_CellMouseClick on a right-click of a row header. Every row Mark and
        /// Clear handler reads it.
        /// </summary>
        private int contextRowIndex;
        private int contextColumnIndex;

        /// <summary>
        /// The dialog reads and writes the passed CsvDataConfig itself, not a copy. The caller sees
        /// the chosen rows and columns through the same reference. The CsvDataConfig and DataTable
        /// created above are replaced here.
        /// </summary>
        public GeneralCsvLoaderFrm(DataTable dt, CsvDataConfig dataConfig)
        {
            // Both lists start empty and are filled in Load by BuildIndexLists, after the table is
            // bound.
            rowIndexList = new List<int>();
            columnIndexList = new List<int>();
            DataConfig = new CsvDataConfig();
            sourceTable = new DataTable();

            // Accepts an optional sign, digits with at most one decimal point, and an optional
            // exponent, e.g. "-1.5", ".5", "3E+4". At least one digit must follow the point or
            // appear, so "." and "" fail.
            numericRegex = new Regex(@"^([-+]?\d*[\.]{0,1}\d+([E][+-]{0,1}\d+){0,1}$)");
            // Whole numbers with an optional sign only, e.g. "-12". "1.0" and "" fail.
            integerRegex = new Regex(@"^[-+]?\d+$");

            // Both greys are fixed RGB values. The lighter one is for cell lines and the darker
            // one for header outlines.
            gridLineColor = Color.FromArgb(225, 225, 225);
            headerBorderColor = Color.FromArgb(160, 160, 160);

            // All four fonts are created once here and shared by every paint event, so painting
            // allocates no fonts.
            cellFont = new Font("Tahoma", 10, FontStyle.Regular);
            missingCellFont = new Font("Tahoma", 12, FontStyle.Regular);
            headerFont = new Font("Arial", 10, FontStyle.Regular);
            selectedHeaderFont = new Font("Tahoma", 10, FontStyle.Regular);

            // The colours .NET fills in for a style that leaves them empty; Mono draws empty ones
            // invisible.
            defaultCellStyle = new DataGridViewCellStyle { ForeColor = SystemColors.ControlText, SelectionBackColor = SystemColors.Highlight, SelectionForeColor = SystemColors.HighlightText };

            // Both context indices start at 0. A menu click before any right-click acts on row 0
            // or column 0.
            contextRowIndex = 0;
            contextColumnIndex = 0;

            // Creates the grid, combos, menus and buttons, and wires Load, the combo and menu
            // handlers and the grid's CellMouseClick. Nothing that needs the table happens here;
            // that waits for Load.
            InitializeComponent();

            // Stored only. The grid stays empty until Load calls BindTableToGrid with this table.
            sourceTable = dt;

            // Any roles already set in the passed config are kept. Load does not reset them, so
            // existing icons paint as soon as the grid draws.
            DataConfig = dataConfig;
        }

        /// <summary>
        /// Builds plain 0..n-1 index lists for the rows and columns. The combo boxes are filled
        /// from these.
        /// </summary>
        private void BuildIndexLists(DataTable table)
        {
            // Clearing first makes a repeat call rebuild the lists instead of appending. For
            // example, a 3-row table gives [0, 1, 2].
            rowIndexList.Clear();
            for (int i = 0; i < table.Rows.Count; i++)
            {
                rowIndexList.Add(i);
            }

            // The same rebuild is done for the columns. A 4-column table gives [0, 1, 2, 3].
            columnIndexList.Clear();
            for (int j = 0; j < table.Columns.Count; j++)
            {
                columnIndexList.Add(j);
            }
        }

        /// <summary>
        /// Every combo gets "None" first and then the 0-based indices as text. The
        /// SelectedIndexChanged handlers depend on exactly these two forms, "None" or an integer
        /// string.
        /// </summary>
        private void FillIndexComboBoxes()
        {
            // Clearing drops the items the designer loaded from resources, so each combo lists
            // only indices valid for this table.
            headerRowComboBox.Items.Clear();
            headerRowComboBox.Items.Add("None");

            testNumberRowComboBox.Items.Clear();
            testNumberRowComboBox.Items.Add("None");

            testNameRowComboBox.Items.Clear();
            testNameRowComboBox.Items.Add("None");

            uslRowComboBox.Items.Clear();
            uslRowComboBox.Items.Add("None");

            lslRowComboBox.Items.Clear();
            lslRowComboBox.Items.Add("None");

            unitRowComboBox.Items.Clear();
            unitRowComboBox.Items.Add("None");

            // One loop fills all six row combos. For example, 4 rows give "None", "0", "1", "2",
            // "3" in each.
            for (int i = 0; i < rowIndexList.Count; i++)
            {
                headerRowComboBox.Items.Add(i.ToString());
                testNumberRowComboBox.Items.Add(i.ToString());
                uslRowComboBox.Items.Add(i.ToString());
                testNameRowComboBox.Items.Add(i.ToString());
                lslRowComboBox.Items.Add(i.ToString());
                unitRowComboBox.Items.Add(i.ToString());
            }


            // The twelve column combos get the same treatment, again starting with "None" at
            // position 0.
            seriesColumnComboBox.Items.Clear();
            seriesColumnComboBox.Items.Add("None");

            secondSeriesColumnComboBox.Items.Clear();
            secondSeriesColumnComboBox.Items.Add("None");

            lotIdColumnComboBox.Items.Clear();
            lotIdColumnComboBox.Items.Add("None");

            waferIdColumnComboBox.Items.Clear();
            waferIdColumnComboBox.Items.Add("None");

            partIdColumnComboBox.Items.Clear();
            partIdColumnComboBox.Items.Add("None");

            siteNumColumnComboBox.Items.Clear();
            siteNumColumnComboBox.Items.Add("None");

            xCoordColumnComboBox.Items.Clear();
            xCoordColumnComboBox.Items.Add("None");

            yCoordColumnComboBox.Items.Clear();
            yCoordColumnComboBox.Items.Add("None");

            testTimeColumnComboBox.Items.Clear();
            testTimeColumnComboBox.Items.Add("None");

            hardBinColumnComboBox.Items.Clear();
            hardBinColumnComboBox.Items.Add("None");

            softBinColumnComboBox.Items.Clear();
            softBinColumnComboBox.Items.Add("None");

            passFailColumnComboBox.Items.Clear();
            passFailColumnComboBox.Items.Add("None");


            // Bounded by the table's own column count, so the padding columns added by
            // BindTableToGrid are never offered as choices.
            for (int i = 0; i < columnIndexList.Count; i++)
            {
                seriesColumnComboBox.Items.Add(i.ToString());
                secondSeriesColumnComboBox.Items.Add(i.ToString());
                lotIdColumnComboBox.Items.Add(i.ToString());
                waferIdColumnComboBox.Items.Add(i.ToString());
                partIdColumnComboBox.Items.Add(i.ToString());
                siteNumColumnComboBox.Items.Add(i.ToString());
                xCoordColumnComboBox.Items.Add(i.ToString());
                yCoordColumnComboBox.Items.Add(i.ToString());
                testTimeColumnComboBox.Items.Add(i.ToString());
                hardBinColumnComboBox.Items.Add(i.ToString());
                softBinColumnComboBox.Items.Add(i.ToString());
                passFailColumnComboBox.Items.Add(i.ToString());
            }

        }

        #region datagridview format handler

        /// <summary>
        /// The combo lists are built after binding and are sized to the loaded table. Columns or
        /// rows added later by a paste do not appear in them.
        /// </summary>
        private void GeneralCsvLoaderFrm_Load(object sender, EventArgs e)
        {
            // SetupGrid has to run before binding, because it turns AutoGenerateColumns off. With
            // it on, setting DataSource would make the grid create its own columns alongside the
            // ones built in BindTableToGrid.
            SetupGrid(dataGridView);
            // The timer covers only binding and column building, not the later combo filling.
            DateTime startTime = DateTime.Now;
            BindTableToGrid(dataGridView, sourceTable);
            // Seconds are shown with two decimals, e.g. 0.4567 s shows as "0.46 s".
            statusLabel.Text = "Rendering " + (DateTime.Now - startTime).TotalSeconds.ToString("0.00") + " s";

            // This runs after binding, so the lists reflect the table that BindTableToGrid stored.
            BuildIndexLists(sourceTable);
            FillIndexComboBoxes();
        }

        /// <summary>
        /// Clicking a row header switches to row selection and selects that row. The switch only
        /// happens when the mode differs, so later clicks use the grid's own row selection.
        /// </summary>
        private void Grid_RowHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // The cast holds because SetupGrid's lambda passes the grid itself as the sender.
            DataGridView grid = (DataGridView)sender;
            // While the mode already is RowHeaderSelect, clicks fall through to the grid's
            // built-in behaviour, which keeps Ctrl and Shift multi-select working.
            if (grid.SelectionMode != DataGridViewSelectionMode.RowHeaderSelect)
            {
                grid.SelectionMode = DataGridViewSelectionMode.RowHeaderSelect;
                // Selecting the clicked row here covers the first click, which only switched the
                // mode.
                grid.Rows[e.RowIndex].Selected = true;
            }
        }

        /// <summary>
        /// This is the same as the row case, for columns.
        /// </summary>
        private void Grid_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // The same cast is made as for rows; SetupGrid passes the grid as the sender.
            DataGridView grid = (DataGridView)sender;
            if (grid.SelectionMode != DataGridViewSelectionMode.ColumnHeaderSelect)
            {
                grid.SelectionMode = DataGridViewSelectionMode.ColumnHeaderSelect;
                // This selects the clicked column on the click that switched the mode.
                grid.Columns[e.ColumnIndex].Selected = true;
            }
        }

        /// <summary>
        /// Draws the 0-based row index into the row header, plus the role icon assigned to the row.
        /// The numbers match the indices listed in the row combo boxes.
        /// </summary>
        private void Grid_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            // Runs after each row is painted, so the index text and icon are drawn over the
            // default row header.
            DataGridView grid = (DataGridView)sender;

            // The 4 px subtracted from the width keeps the right-aligned number off the header's
            // edge.
            Rectangle headerBounds = new Rectangle(e.RowBounds.Location.X,
                e.RowBounds.Location.Y,
                grid.RowHeadersWidth - 4,
                e.RowBounds.Height);

            // This is the font of defaultCellStyle, which SetupGrid sets to cellFont.
            Font font = grid.RowHeadersDefaultCellStyle.Font;
            // The font is rechecked on every repaint. Selecting a row needs the row to repaint
            // before the header font changes.
            if (grid.Rows[e.RowIndex].Selected)
                font = selectedHeaderFont;

            // The numbers are 0-based, e.g. the first data row shows "0", which is the index the
            // combos and DataConfig use.
            TextRenderer.DrawText(e.Graphics,
                e.RowIndex.ToString(),
                font,
                headerBounds,
                grid.RowHeadersDefaultCellStyle.ForeColor,
                TextFormatFlags.Right | TextFormatFlags.VerticalCenter);

            // The line sits on the row's last pixel row. A row at Y 40 with height 23 gets its
            // line at Y 62, running to two pixels short of the header's width.
            e.Graphics.DrawLine(new Pen(headerBorderColor, 1f),
                e.RowBounds.Location.X,
                e.RowBounds.Location.Y + e.RowBounds.Height - 1,
                grid.RowHeadersWidth - 2,
                e.RowBounds.Location.Y + e.RowBounds.Height - 1);

            // RowIdxIconNameDict is keyed by row index. Removing a key and invalidating the row is
            // how a role icon is cleared.
            if (DataConfig.RowIdxIconNameDict.ContainsKey(e.RowIndex) && DataConfig.RowIdxIconNameDict[e.RowIndex] != null)
            {
                // The 25 px icon sits at the left of the header, and the index is right-aligned,
                // so both fit as long as the header is wide enough. BindTableToGrid sets that
                // width.
                e.Graphics.DrawImage(DataConfig.RowIdxIconNameDict[e.RowIndex],
                    new Rectangle(e.RowBounds.Location.X + 3, e.RowBounds.Location.Y - 2, 25, 25));
            }
        }

        /// <summary>
        /// Owner-draws the column headers and any missing (DBNull) data cell. All other cells are
        /// painted by the grid as usual.
        /// </summary>
        private void Grid_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {

            // The cast holds because SetupGrid passes the grid as the sender.
            DataGridView grid = (DataGridView)sender;

            // RowIndex -1 is the column-header band. ColumnIndex -1 there is the top-left corner,
            // which is left to default painting.
            if (e.RowIndex == -1)
            {
                //ColumnHeader region
                if (e.ColumnIndex != -1)
                {
                    // The font is picked per header from the column's Selected flag.
                    Font font = headerFont;
                    if (grid.Columns[e.ColumnIndex].Selected)
                        font = selectedHeaderFont;

                    // White paint covers the default header background. Starting one pixel left
                    // also covers the border shared with the previous header.
                    e.Graphics.FillRectangle(Brushes.White, e.CellBounds.X - 1, e.CellBounds.Y, e.CellBounds.Width, e.CellBounds.Height - 1);
                    // Near alignment places the index at the top-left of its box. The same format
                    // object is then reused for the name with vertical centring added.
                    StringFormat format = new StringFormat();
                    format.Alignment = StringAlignment.Near;
                    // The outline is drawn with the same -1 offset as the fill, so neighbouring
                    // headers share one border line.
                    e.Graphics.DrawRectangle(new Pen(headerBorderColor, 1f),
                        e.CellBounds.X - 1,
                        e.CellBounds.Y,
                        e.CellBounds.Width,
                        e.CellBounds.Height - 1);

                    // The header starts with the column's 0-based index, drawn in a box 10 px wide
                    // per digit, e.g. column 12 gets 20 px. The column name is drawn in the rest
                    // of the cell.
                    String s = e.ColumnIndex.ToString();

                    int s_width = 10 * s.Length;

                    // The index box is 15 px tall at the top of the header, so the index appears
                    // above the vertically centred name.
                    e.Graphics.DrawString(s,
                        font,
                        Brushes.Black,
                        new Rectangle(e.CellBounds.X, e.CellBounds.Y, s_width, 15),
                        format);


                    // A role icon is drawn at the header's right edge. ColIdxIconNameDict is keyed
                    // by column index, so icons follow positions, not names.
                    if (DataConfig.ColIdxIconNameDict.ContainsKey(e.ColumnIndex) && DataConfig.ColIdxIconNameDict[e.ColumnIndex] != null)
                    {
                        // The icon is inset 28 px from the right edge. A header at X 200 that is
                        // 100 px wide gets its icon at X 272.
                        e.Graphics.DrawImage(DataConfig.ColIdxIconNameDict[e.ColumnIndex],
                            new Rectangle(e.CellBounds.X + e.CellBounds.Width - 28, e.CellBounds.Y - 2, 25, 27));
                    }


                    // Vertical centring applies only to the name. The index drawn earlier used the
                    // format before this change.
                    format.Alignment = StringAlignment.Near;
                    format.LineAlignment = StringAlignment.Center;
                    // The name comes from the header text, which is the table column name from
                    // BindTableToGrid or a "Co" name from a paste.
                    e.Graphics.DrawString(e.Value.ToString(),
                        font,
                        Brushes.Black,
                        new Rectangle(e.CellBounds.X + s_width, e.CellBounds.Y, e.CellBounds.Width - s_width, e.CellBounds.Height),
                        format);

                    // Handled stops the grid from painting the default header over this one.
                    e.Handled = true;
                }
            }
            else
            {
                // The bound check leaves the padding columns beyond the table to default painting.
                // Only real table cells that hold DBNull are marked.
                if ((e.ColumnIndex >= 0) && (e.ColumnIndex < ((DataTable)grid.DataSource).Columns.Count) && (e.Value == DBNull.Value))
                {
                    // normal cell (not row header, not column header, not topleft header) 
                    // and not exist
                    if (grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Selected)
                    {
                        // The selection colour comes from defaultCellStyle, which the constructor
                        // sets to the system highlight colour.
                        e.Graphics.FillRectangle(
                            new SolidBrush(grid.DefaultCellStyle.SelectionBackColor),
                            e.CellBounds.X - 1,
                            e.CellBounds.Y - 1,
                            e.CellBounds.Width,
                            e.CellBounds.Height);
                    }
                    else
                        e.Graphics.FillRectangle(
                        new SolidBrush(grid.DefaultCellStyle.BackColor),
                        e.CellBounds.X - 1,
                        e.CellBounds.Y - 1,
                        e.CellBounds.Width,
                        e.CellBounds.Height);
                    // The border is redrawn by hand, because Handled suppresses the grid's own
                    // cell border.
                    e.Graphics.DrawRectangle(new Pen(grid.GridColor, 1f),
                        e.CellBounds.X - 1,
                        e.CellBounds.Y - 1,
                        e.CellBounds.Width,
                        e.CellBounds.Height);

                    // Row 0 gets an extra top line in the header border color to separate the data
                    // from the header band.
                    if (e.RowIndex == 0)
                    {
                        e.Graphics.DrawLine(new Pen(headerBorderColor, 1f),
                            e.CellBounds.X - 1,
                            e.CellBounds.Y - 1,
                            e.CellBounds.X - 1 + e.CellBounds.Width,
                            e.CellBounds.Y - 1);
                    }

                    // A fresh format per missing cell centres "No Exist" both ways inside the cell
                    // bounds.
                    StringFormat format = new StringFormat();
                    format.Alignment = StringAlignment.Center;
                    format.LineAlignment = StringAlignment.Center;
                    // The text is drawn in gray with missingCellFont, so it reads as a placeholder
                    // rather than a value.
                    e.Graphics.DrawString("No Exist",
                        missingCellFont,
                        Brushes.Gray,
                        e.CellBounds,
                        format);

                    // Handled keeps the grid from drawing the empty value over the "No Exist"
                    // text.
                    e.Handled = true;
                }

            }


        }

        /// <summary>
        /// Ctrl+V is handled here. The modifier test must match exactly, so Ctrl+Shift+V does not
        /// paste.
        /// </summary>
        private void Grid_KeyDown(object sender, KeyEventArgs e)
        {
            // The cast holds because SetupGrid passes the grid as the sender.
            DataGridView grid = (DataGridView)sender;

            // Other keys and combinations leave the grid's own key handling alone.
            if (e.Modifiers == Keys.Control && e.KeyCode == Keys.V)
            {
                // Pasting works on the grid's bound table and current cell. It ignores the current
                // selection apart from the anchor cell.
                pasteClipboardArray(grid);
            }
        }
        
        /// <summary>
        /// A right-click on a row or column header records its index before showing the menu. The
        /// Mark and Clear handlers act on the recorded index, not on the current selection.
        /// </summary>
        private void Grid_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Left clicks are left to the grid and to the header click handlers.
            if (e.Button == MouseButtons.Right)
            {
                // ColumnIndex -1 with a real row means the row header. RowIndex -1 with a real
                // column means the column header. Right-clicks on the top-left corner or on data
                // cells show nothing.
                if (e.ColumnIndex == -1 && e.RowIndex != -1)//row header cell
                {
                    // The index is stored before the menu opens, so whichever menu item is chosen
                    // reads this row.
                    contextRowIndex = e.RowIndex;
                    // Control.MousePosition is in screen coordinates, which Show accepts for a
                    // ContextMenuStrip, so the menu opens at the pointer.
                    rowContextMenu.Show(Control.MousePosition);
                }
                else if (e.ColumnIndex != -1 && e.RowIndex == -1)
                {
                    // The column index is stored the same way for the column menu's Mark and Clear
                    // handlers.
                    contextColumnIndex = e.ColumnIndex;
                    columnContextMenu.Show(Control.MousePosition);
                }

            }
        }

        /// <summary>
        /// Pastes tab-separated clipboard text starting at the current cell. Each line of the text
        /// becomes a row and each tab-separated field a column. The table is grown with new rows
        /// and columns when the block runs past its edge.
        /// </summary>
        private void pasteClipboardArray(DataGridView grid)
        {
            // Either clipboard format is accepted, but only plain text is read. CSV data is
            // treated as tab-separated text like the rest.
            if ((Clipboard.ContainsData(DataFormats.CommaSeparatedValue)) || Clipboard.ContainsData(DataFormats.Text))
            {
                // All further parsing works on this one string.
                string s = Clipboard.GetText();

                // Only "\n" is split on. Fields are trimmed below, which removes a trailing "\r"
                // from Windows line ends.
                string[] split_s = Regex.Split(s, "\n");

                // This is a placeholder. The real size is known only when the first line is
                // reached, where the array is replaced.
                string[,] dataString = new string[1, 1];
                // Each line of the clipboard text becomes one row of dataString, in order.
                for (int i = 0; i < split_s.Length; i++)
                {
                    // Fields are split on tab only. Commas inside the text stay part of the field.
                    string[] split_split_s = Regex.Split(split_s[i], "\t");

                    // Sizing happens once, on the first line, because every line is needed to find
                    // the widest one.
                    if (i == 0)
                    {
                        // The block is sized as total line count by the largest field count of any
                        // line. Cells a shorter line does not reach are filled with empty text.
                        int maxFieldCount = split_split_s.Length;
                        foreach (string line in split_s)
                            maxFieldCount = Math.Max(maxFieldCount, Regex.Split(line, "\t").Length);
                        // For example, "a\tb\n1\t2\t3" has 2 lines and at most 3 fields, so the
                        // block is 2 x 3 and cell [0,2] is empty.
                        dataString = new string[split_s.Length, maxFieldCount];

                    }

                    // The loop runs to the block width rather than the line's own field count, so
                    // every cell is assigned.
                    for (int j = 0; j < dataString.GetLength(1); j++)
                    {
                        dataString[i, j] = j < split_split_s.Length ? split_split_s[j].Trim() : string.Empty;
                    }
                }

                //read content to dotNetTable
                int rows_of_dataString = dataString.GetLength(0);
                // Together with the row count, this gives the block size that drives the type
                // checks, the table growth and the writes below.
                int cols_of_dataString = dataString.GetLength(1);


                // The first array is replaced immediately; tps ends with one type per pasted
                // column.
                Type[] tps = new Type[1];
                tps = new Type[cols_of_dataString];
                // This is only an out target for TryParse. Its value is never read.
                int parsedInt;
                // Infers a type for each pasted column. A column becomes int if every cell matches
                // integerRegex and fits an int, else double if every cell matches numericRegex, else string. For
                // example "1","2" gives int, "1","2.5" gives double, and "1","abc" gives string. A
                // single empty cell fails both patterns and makes the column string.
                for (int j = 0; j < cols_of_dataString; j++)
                {
                    // Both flags start true, and any cell can turn them off. A column of zero rows
                    // cannot occur, because Split always returns at least one line.
                    bool isNumericCol = true;
                    bool isIntCol = true;
                    for (int i = 0; i < rows_of_dataString; i++)
                    {
                        // Once a cell fails the int test, the rest of the column is checked only
                        // against numericRegex.
                        if (isIntCol)
                        {
                            // TryParse rejects values that match the pattern but overflow, e.g.
                            // "99999999999" makes the column double, not int.
                            if (!integerRegex.IsMatch(dataString[i, j]) || !int.TryParse(dataString[i, j], out parsedInt))
                            {
                                isIntCol = false;
                            }
                        }
                        // After the first cell that fails numericRegex, the rest of the column is
                        // skipped. That cell has also failed integerRegex, so isIntCol is already
                        // false when the loop breaks.
                        if (!numericRegex.IsMatch(dataString[i, j]))
                        {
                            isNumericCol = false;
                            break;
                        }
                    }
                    // int is tested first, because every all-int column also passes the numeric
                    // test.
                    if (isIntCol)
                    {
                        tps[j] = typeof(int);
                    }
                    else if (isNumericCol)
                    {
                        tps[j] = typeof(double);
                    }
                    else
                    {
                        tps[j] = typeof(string);
                    }
                }
                // This is the same table that was bound, so rows and columns added here appear in
                // the grid.
                DataTable dotNetTable = (DataTable)grid.DataSource;
                // These are the sizes before any growth. The expansion loops start from them.
                int rowCountDotNetTable = dotNetTable.Rows.Count;
                int colCountDotNetTable = dotNetTable.Columns.Count;
                // The paste is anchored at the current cell. A grid with no current cell has
                // nothing to anchor to.
                int currCellRowIndex = grid.CurrentCell.RowIndex;
                // The column index can point into the padding columns, so the anchor can lie
                // beyond the table's last column.
                int currCellColIndex = grid.CurrentCell.ColumnIndex;

                bool qualifiedCell = true;
                bool autoExpand = true;
                // These are the table sizes needed after the paste. For example, 3 rows pasted at
                // row 8 of a 10-row table gives 11, so one row is added.
                int rowCountNew = currCellRowIndex + rows_of_dataString;
                // For example, 3 pasted columns at grid column 48 of a 50-column table give 51, so
                // one table column is added.
                int colCountNew = currCellColIndex + cols_of_dataString;

                // Growth is only needed when the block overruns the table in either direction.
                if (qualifiedCell && (rowCountNew > rowCountDotNetTable || colCountNew > colCountDotNetTable))
                {
                    if (autoExpand)
                    {
                        // Columns are added before rows, so new rows are created with every new
                        // column already present.
                        if (colCountNew > colCountDotNetTable)
                        {
                            // New table columns are named "Co" plus their 1-based position, e.g.
                            // the sixth column is "Co6". Each takes the type inferred for the
                            // pasted column that lands there. Table and grid columns are matched
                            // through this name via DataPropertyName.
                            for (int k = colCountDotNetTable; k < colCountNew; k++)
                            {
                                string newColName = "Co" + (k + 1).ToString();
                                // Columns between the table's end and the anchor get no pasted data
                                // and are typed string.
                                Type newColType = k >= currCellColIndex ? tps[k - currCellColIndex] : typeof(string);
                                // For example, a 5-column table with a paste of 2 columns at
                                // column 7 gives k = 5, 6 as string and k = 7, 8 with tps[0] and
                                // tps[1].
                                dotNetTable.Columns.Add(newColName, newColType);//additional tps for new columns

                                // When the grid has no column at this index yet, ten grid columns
                                // are added at once, so the following k values find existing
                                // columns.
                                if (k >= grid.ColumnCount)
                                {
                                    // The total fill weight is kept: the existing columns are scaled
                                    // down and the new ones share the freed weight.
                                    int oldColumnCount = grid.ColumnCount;
                                    // For example, 50 columns at 1300 each (65000) give 65000 /
                                    // 60, about 1083.3 for each of the ten new columns.
                                    float newFillWeight = grid.Columns.Cast<DataGridViewColumn>().Sum(c => c.FillWeight) / (oldColumnCount + 10);
                                    // Each existing weight is multiplied by old/(old+10), e.g.
                                    // 1300 * 50 / 60, about 1083.3, so the total stays 65000.
                                    foreach (DataGridViewColumn existingCol in grid.Columns)
                                        existingCol.FillWeight = existingCol.FillWeight * oldColumnCount / (oldColumnCount + 10);
                                    // Ten plain text columns are added at once. They stay unbound
                                    // until a later k assigns their DataPropertyName.
                                    for (int n = 0; n < 10; n++)
                                    {
                                        DataGridViewColumn newDGVCol = new DataGridViewColumn();
                                        DataGridViewTextBoxCell templateCell = new DataGridViewTextBoxCell();
                                        newDGVCol.CellTemplate = templateCell;
                                        // All ten take the averaged weight, so they share the
                                        // freed weight equally.
                                        newDGVCol.FillWeight = newFillWeight;
                                        grid.Columns.Add(newDGVCol);
                                    }
                                }

                                // The header shows the new table column's name, which CellPainting
                                // then draws after the index.
                                grid.Columns[k].HeaderText = newColName;

                                // Pointing the grid column at the new table column by name is what
                                // makes the pasted values appear in it.
                                grid.Columns[k].DataPropertyName = newColName;
                                // ValueType is set here so the alignment rule and the later type
                                // check both see the new column's type.
                                grid.Columns[k].ValueType = newColType;
                                // Repeats the alignment rule from BindTableToGrid for columns
                                // added by a paste.
                                if (grid.Columns[k].ValueType == typeof(string))
                                    grid.Columns[k].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
                                else
                                    grid.Columns[k].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                            }
                        }

                        // Rows are added only when the block runs past the last row. The columns
                        // needed are already in place.
                        if (rowCountNew > rowCountDotNetTable)
                        {
                            // Each new row comes from NewRow, so it carries every column,
                            // including the ones just added.
                            for (int p = rowCountDotNetTable; p < rowCountNew; p++)
                            {
                                // New rows start with every field DBNull, so CellPainting shows
                                // them as "No Exist" until they are written.
                                dotNetTable.Rows.Add(dotNetTable.NewRow());
                            }
                        }
                    }

                }


                if (qualifiedCell && autoExpand)
                {
                    // Values are written column by column, and each column's cells are checked
                    // against that column's type.
                    for (int j = 0; j < cols_of_dataString; j++)
                    {
                        // The target type comes from the grid column, not from the type inferred
                        // for the pasted text. Pasting "abc" into an int column therefore checks
                        // the text against the int column type.
                        Type targetType = grid.Columns[currCellColIndex + j].ValueType;
                        // This starts true and turns false on the first cell that fails the check.
                        // It drives the warning after the column.
                        bool matched_targetType = true;
                        for (int i = 0; i < rows_of_dataString; i++)
                        {
                            // ReadOnly is checked per cell on the table column, not on the grid
                            // column.
                            if (!dotNetTable.Columns[currCellColIndex + j].ReadOnly)
                            {
                                bool convertCellnoErr = true;
                                // Only double and int targets are checked against a pattern. Any
                                // other target type accepts the text as it is.
                                if (targetType == typeof(double))
                                    convertCellnoErr = numericRegex.IsMatch(dataString[i, j]);
                                else if (targetType == typeof(int))
                                    convertCellnoErr = integerRegex.IsMatch(dataString[i, j]) && int.TryParse(dataString[i, j], out parsedInt);
                                // This records whether any cell in the column failed. The cell
                                // itself is still written, as DBNull.
                                matched_targetType = matched_targetType && convertCellnoErr;
                                // Empty cells and cells that do not fit the target type are stored
                                // as DBNull rather than rejected. They then paint as "No Exist".
                                if ((string.IsNullOrEmpty(dataString[i, j])) || (!convertCellnoErr))
                                {
                                    // Writing DBNull also replaces any value that was there
                                    // before, so a paste can blank existing cells.
                                    dotNetTable.Rows[currCellRowIndex + i][currCellColIndex + j] = DBNull.Value;
                                }
                                else
                                {
                                    // The string is stored directly into a typed column. The
                                    // DataRow converts it to the column's type, and text that
                                    // cannot be converted makes the assignment fail.
                                    dotNetTable.Rows[currCellRowIndex + i][currCellColIndex + j] = dataString[i, j];
                                }

                            }
                            else
                            {
                                // Read-only columns are left unchanged but their cells are still
                                // selected. Only the last message written stays on the status bar.
                                statusLabel.Text = "Column " + grid.Columns[currCellColIndex + j].HeaderText + " is readonly.";
                            }
                            // Every target cell ends up selected, so the pasted block is
                            // highlighted after the paste.
                            grid.Rows[currCellRowIndex + i].Cells[currCellColIndex + j].Selected = true;
                        }

                        // Set after the cells are written. A later column's message replaces an
                        // earlier one, so with several problem columns only the last is shown.
                        if (!matched_targetType)
                        {
                            // The message names the grid header text and the column's .NET type,
                            // e.g. "System.Int32".
                            statusLabel.Text = "Column " + grid.Columns[currCellColIndex + j].HeaderText + " may be need " + targetType.ToString() + " type!";
                        }

                    }

                    // A single repaint after all writes redraws the values, the "No Exist" cells
                    // and the new headers together.
                    grid.Invalidate();
                }
            }
        }
        
        #endregion

        /// <summary>
        /// Applies the shared look and wires the paint, click and key handlers. Each handler
        /// receives the grid itself as its sender, so the casts inside them always see a
        /// DataGridView. Call this once per grid, because every call adds another set of handlers.
        /// </summary>
        private void SetupGrid(DataGridView grid)
        {
            // set default format
            grid.AutoGenerateColumns = false;
            // CellPainting reads this colour back through grid.GridColor for the borders it draws
            // itself.
            grid.GridColor = gridLineColor;
            // The same style object serves both the cells and the row headers. Its font and
            // alignment are set just below, and both take effect through this shared reference.
            grid.DefaultCellStyle = defaultCellStyle;
            // Since the row headers share this style, setting its font below also sets the
            // row-header font that RowPostPaint reads.
            grid.RowHeadersDefaultCellStyle = defaultCellStyle;
            // Padding columns and the area below the rows show this white background.
            grid.BackgroundColor = Color.White;
            grid.BorderStyle = BorderStyle.None;
            // AutoSize lets the header row grow to fit the text, which CellPainting then fills.
            grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            grid.Dock = DockStyle.Fill;
            grid.Margin = new Padding(2, 3, 2, 3);
            // The grid starts in single-cell selection. The header click handlers switch to row or
            // column mode later.
            grid.SelectionMode = DataGridViewSelectionMode.CellSelect;

            // Left alignment is the default here. BindTableToGrid sets per-column template
            // alignment that applies to those cells.
            defaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            defaultCellStyle.Font = cellFont;

            // set events
            grid.CellPainting += (s, a) => Grid_CellPainting(grid, a);
            // RowPostPaint draws the index numbers and icons over the headers painted by default.
            grid.RowPostPaint += (s, a) => Grid_RowPostPaint(grid, a);
            grid.RowHeaderMouseClick += (s, a) => Grid_RowHeaderMouseClick(grid, a);
            grid.ColumnHeaderMouseClick += (s, a) => Grid_ColumnHeaderMouseClick(grid, a);
            // CellMouseClick is not wired here. The designer wires it straight to
            // Grid_CellMouseClick.
            grid.KeyDown += (s, a) => Grid_KeyDown(grid, a);
        }

        /// <summary>
        /// Binds the table and builds one grid column per table column. It then pads the grid to at
        /// least 50 columns so a later paste has empty columns to land in.
        /// </summary>
        private void BindTableToGrid(DataGridView grid, DataTable table)
        {
            // Clears old columns first. Calling this again otherwise appends a second set next to
            // the first.
            grid.Columns.Clear();
            // AutoGenerateColumns is already off, so binding creates no columns. The columns built
            // below decide what shows.
            grid.DataSource = table;

            //reassign sourceTable, because the bound table may have been modified.
            sourceTable = table;

            // This counts every grid column added, bound or padding, and drives the loop up to 50.
            int i = 0;
            // Spreads a total weight of 65000 across the columns, e.g. 100 columns gives 650 each.
            // Tables with fewer than 50 columns use a fixed 1300 instead, which for 20 columns
            // gives a total of 26000.
            float colFillWeight = 65000f / table.Columns.Count;
            // Below 50 columns the 65000 split would give wide weights. The fixed 1300 equals
            // 65000 / 50, which matches a table of exactly 50.
            if (table.Columns.Count < 50)
                colFillWeight = 1300f;

            // One bound grid column is built per table column, in table order, so grid index and
            // table index match.
            foreach (DataColumn col in table.Columns)
            {
                DataGridViewColumn gridColumn = new DataGridViewColumn();

                // Binding goes by name. Two table columns cannot share a name, so each grid column
                // finds exactly one source.
                gridColumn.DataPropertyName = col.ColumnName;
                gridColumn.HeaderText = col.ColumnName;
                // The name is used for the grid's column lookup. The header shows HeaderText,
                // which here is the same text.
                gridColumn.Name = col.ColumnName;
                // ValueType decides the alignment just below, and the paste's type check reads it.
                gridColumn.ValueType = col.DataType;
                // Each bound column gets the same weight, so the widths start equal.
                gridColumn.FillWeight = colFillWeight;

                DataGridViewTextBoxCell gridCellTemplate = new DataGridViewTextBoxCell();
                // Text columns read left-aligned and every other value type right-aligned, so
                // numbers line up by their last digit.
                if (gridColumn.ValueType == typeof(string))
                    gridCellTemplate.Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
                else
                    gridCellTemplate.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
                // The template's style is copied into each cell of the column, so the alignment
                // applies to every row.
                gridColumn.CellTemplate = gridCellTemplate;

                grid.Columns.Add(gridColumn);
                i++;
            }

            // if the dot net table is too small, then expand to 50 columns
            while (i < 50)
            {
                // Padding columns have no DataPropertyName, so they show empty cells. CellPainting
                // leaves them alone because their index is beyond the table's column count.
                DataGridViewColumn gridColumn = new DataGridViewColumn();

                DataGridViewTextBoxCell gridCellTemplate = new DataGridViewTextBoxCell();
                gridColumn.CellTemplate = gridCellTemplate;

                // Padding uses the same weight, so with a 20-column table all 50 grid columns
                // start equally wide.
                gridColumn.FillWeight = colFillWeight;
                grid.Columns.Add(gridColumn);
                i++;
            }

            // The top-left cell shows "rows × columns". The row header width is 10 px per
            // character of that text, e.g. "1200 × 35" is 9 characters, giving 90 px, which leaves
            // room for the row numbers.
            string rowsAndCols = table.Rows.Count.ToString() + " × " + table.Columns.Count.ToString();
            // The text is shown in the top-left header cell, which CellPainting leaves to default
            // painting.
            grid.TopLeftHeaderCell.Value = rowsAndCols;
            grid.TopLeftHeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            // The width follows the text length, so bigger tables get wider row headers, which fit
            // longer row numbers and the icon.
            grid.RowHeadersWidth = 10 * rowsAndCols.Length;
        }

        #region Task Selection handler
        
        /// <summary>
        /// Frees every row role held by the given row, so one row never holds two roles. The
        /// matching combo is reset to "None". Icons are not touched here; callers remove or
        /// overwrite them.
        /// </summary>
        private void ReleaseRowRoles(int rowIndex)
        {
            // Each test compares a nullable index with rowIndex. An unset role is null and never
            // matches, so only roles stored as this exact row are freed. The role is nulled before
            // the combo text is reset. A handler raised by that reset then finds its role already
            // unset and removes no icon.
            if (DataConfig.RowIdx_Header == rowIndex)
            {
                DataConfig.RowIdx_Header = null;
                headerRowComboBox.Text = "None";
            }
            if (DataConfig.RowIdx_Tnum == rowIndex)
            {
                DataConfig.RowIdx_Tnum = null;
                testNumberRowComboBox.Text = "None";
            }
            if (DataConfig.RowIdx_Usl == rowIndex)
            {
                DataConfig.RowIdx_Usl = null;
                uslRowComboBox.Text = "None";
            }
            if (DataConfig.RowIdx_Tnam == rowIndex)
            {
                DataConfig.RowIdx_Tnam = null;
                testNameRowComboBox.Text = "None";
            }
            if (DataConfig.RowIdx_Lsl == rowIndex)
            {
                DataConfig.RowIdx_Lsl = null;
                lslRowComboBox.Text = "None";
            }
            if (DataConfig.RowIdx_Unit == rowIndex)
            {
                DataConfig.RowIdx_Unit = null;
                unitRowComboBox.Text = "None";
            }
        }
        /// <summary>
        /// Gives a row a role. First it clears any other role on that row, then it removes the icon
        /// from the row the role used to sit on. The caller stores the new index afterwards, so
        /// previousRowIndex still holds the old value when this runs.
        /// </summary>
        private void AssignRowRole(int rowIndex, int? previousRowIndex, ComboBox comboBox, Bitmap icon)
        {
            // Releasing first means the new role never coexists with an old one on the same row.
            ReleaseRowRoles(rowIndex);

            // When the role had no previous row, there is no old icon to take away.
            if (previousRowIndex != null)
            {
                if (DataConfig.RowIdxIconNameDict.ContainsKey((int)previousRowIndex))
                {
                    DataConfig.RowIdxIconNameDict.Remove((int)previousRowIndex);
                }
                // The old row is repainted even when no icon was found for it, so a stale icon
                // cannot stay drawn.
                dataGridView.InvalidateRow((int)previousRowIndex);
            }

            // The indexer overwrites any icon still stored for this row, so the new role's icon
            // always wins.
            DataConfig.RowIdxIconNameDict[rowIndex] = icon;
            // Setting the combo text can raise that combo's SelectedIndexChanged handler. For the
            // header, test-number and test-name combos, the callers detach the handlers around
            // this call.
            comboBox.Text = rowIndex.ToString();
            // Only this row and the previous one are repainted, not the whole grid.
            dataGridView.InvalidateRow(rowIndex);
        }
        /// <summary>
        /// A header row means the general format. That excludes the test-number and test-name rows,
        /// which are cleared below. The three combo handlers are detached meanwhile so setting
        /// their text does not start their own clearing logic.
        /// </summary>
        private void MarkHeaderRow_Click(Object sender, EventArgs e)
        {
            // Removing a new EventHandler works because delegates for the same target and method
            // compare equal. This detaches the handler the designer attached.
            headerRowComboBox.SelectedIndexChanged -= new System.EventHandler(HeaderRowComboBox_SelectedIndexChanged);
            testNumberRowComboBox.SelectedIndexChanged -= new System.EventHandler(TestNumberRowComboBox_SelectedIndexChanged);
            testNameRowComboBox.SelectedIndexChanged -= new System.EventHandler(TestNameRowComboBox_SelectedIndexChanged);

            // The format is set before the role changes, so it holds even if a step below throws.
            DataConfig.DataFormat = CsvDataFormats.General;

            // The previous header index is passed while DataConfig still holds it, which
            // AssignRowRole needs to clear the old icon.
            AssignRowRole(contextRowIndex, DataConfig.RowIdx_Header, headerRowComboBox, Properties.Resources.icons8_header_48);
            // Stored after AssignRowRole, which needs the old header index to remove its icon.
            DataConfig.RowIdx_Header = contextRowIndex;

            // Only a set test-number row is cleared. Its combo text is reset first, while the
            // handler is detached.
            if (DataConfig.RowIdx_Tnum != null)
            {
                testNumberRowComboBox.Text = "None";
                if (DataConfig.RowIdxIconNameDict.ContainsKey((int)DataConfig.RowIdx_Tnum))
                {
                    DataConfig.RowIdxIconNameDict.Remove((int)DataConfig.RowIdx_Tnum);
                }
                dataGridView.InvalidateRow((int)DataConfig.RowIdx_Tnum);
                DataConfig.RowIdx_Tnum = null;
            }
            // The test-name row is cleared in the same way, so neither survives a header
            // assignment.
            if (DataConfig.RowIdx_Tnam != null)
            {
                testNameRowComboBox.Text = "None";
                if (DataConfig.RowIdxIconNameDict.ContainsKey((int)DataConfig.RowIdx_Tnam))
                {
                    DataConfig.RowIdxIconNameDict.Remove((int)DataConfig.RowIdx_Tnam);
                }
                dataGridView.InvalidateRow((int)DataConfig.RowIdx_Tnam);
                DataConfig.RowIdx_Tnam = null;
            }

            // Reattach in the same set that was detached. A handler left detached stops responding
            // to the user, and one attached twice runs twice.
            headerRowComboBox.SelectedIndexChanged += new System.EventHandler(HeaderRowComboBox_SelectedIndexChanged);
            // Both detached handlers for the test rows are reattached here, after all texts are
            // set.
            testNumberRowComboBox.SelectedIndexChanged += new System.EventHandler(TestNumberRowComboBox_SelectedIndexChanged);
            testNameRowComboBox.SelectedIndexChanged += new System.EventHandler(TestNameRowComboBox_SelectedIndexChanged);
        }
        /// <summary>
        /// A test-number row means the test-data format, which excludes a header row. The header
        /// row is cleared below while the two handlers are detached.
        /// </summary>
        private void MarkTestNumberRow_Click(Object sender, EventArgs e)
        {
            // The test-name handler stays attached here. Only the header and test-number texts
            // change below.
            headerRowComboBox.SelectedIndexChanged -= new System.EventHandler(HeaderRowComboBox_SelectedIndexChanged);
            testNumberRowComboBox.SelectedIndexChanged -= new System.EventHandler(TestNumberRowComboBox_SelectedIndexChanged);

            // A test-number row switches the format, undoing any General set earlier.
            DataConfig.DataFormat = CsvDataFormats.SemiTest;

            AssignRowRole(contextRowIndex, DataConfig.RowIdx_Tnum, testNumberRowComboBox, Properties.Resources.icons8_TNum_48);
            // Stored after AssignRowRole, which needs the old test-number index to remove its
            // icon.
            DataConfig.RowIdx_Tnum = contextRowIndex;

            // A header row is cleared whenever a test-number row is marked.
            if (DataConfig.RowIdx_Header != null)
            {
                headerRowComboBox.Text = "None";
                if (DataConfig.RowIdxIconNameDict.ContainsKey((int)DataConfig.RowIdx_Header))
                {
                    DataConfig.RowIdxIconNameDict.Remove((int)DataConfig.RowIdx_Header);
                }
                dataGridView.InvalidateRow((int)DataConfig.RowIdx_Header);
                DataConfig.RowIdx_Header = null;
            }

            // Reattached in the same pair that was detached above.
            headerRowComboBox.SelectedIndexChanged += new System.EventHandler(HeaderRowComboBox_SelectedIndexChanged);
            testNumberRowComboBox.SelectedIndexChanged += new System.EventHandler(TestNumberRowComboBox_SelectedIndexChanged);
        }
        /// <summary>
        /// This follows the same rules as the test-number row: it sets the test-data format and
        /// clears any header row.
        /// </summary>
        private void MarkTestNameRow_Click(Object sender, EventArgs e)
        {
            // The test-number handler stays attached. Only the header and test-name texts change
            // below.
            headerRowComboBox.SelectedIndexChanged -= new System.EventHandler(HeaderRowComboBox_SelectedIndexChanged);
            testNameRowComboBox.SelectedIndexChanged -= new System.EventHandler(TestNameRowComboBox_SelectedIndexChanged);

            // This sets the same SemiTest format as marking a test-number row.
            DataConfig.DataFormat = CsvDataFormats.SemiTest;

            // The old test-name index is passed before it is overwritten on the next line.
            AssignRowRole(contextRowIndex, DataConfig.RowIdx_Tnam, testNameRowComboBox, Properties.Resources.icons8_TName_48);
            DataConfig.RowIdx_Tnam = contextRowIndex;

            if (DataConfig.RowIdx_Header != null)
            {
                headerRowComboBox.Text = "None";
                if (DataConfig.RowIdxIconNameDict.ContainsKey((int)DataConfig.RowIdx_Header))
                {
                    DataConfig.RowIdxIconNameDict.Remove((int)DataConfig.RowIdx_Header);
                }
                dataGridView.InvalidateRow((int)DataConfig.RowIdx_Header);
                DataConfig.RowIdx_Header = null;
            }

            headerRowComboBox.SelectedIndexChanged += new System.EventHandler(HeaderRowComboBox_SelectedIndexChanged);
            testNameRowComboBox.SelectedIndexChanged += new System.EventHandler(TestNameRowComboBox_SelectedIndexChanged);
        }
        /// <summary>
        /// Limit and unit rows do not change the data format and do not exclude other roles, apart
        /// from freeing their own row.
        /// </summary>
        private void MarkUslRow_Click(Object sender, EventArgs e)
        {
            // If row 2 holds the unit role and USL is marked on row 2, the release step clears the
            // unit role first, so row 2 ends with the USL icon only.
            AssignRowRole(contextRowIndex, DataConfig.RowIdx_Usl, uslRowComboBox, Properties.Resources.icons8_USL_48);
            DataConfig.RowIdx_Usl = contextRowIndex;
        }
        /// <summary>
        /// This has the same shape as the USL handler, for the lower-limit role.
        /// </summary>
        private void MarkLslRow_Click(Object sender, EventArgs e)
        {
            AssignRowRole(contextRowIndex, DataConfig.RowIdx_Lsl, lslRowComboBox, Properties.Resources.icons8_LSL_48);
            DataConfig.RowIdx_Lsl = contextRowIndex;
        }
        /// <summary>
        /// This has the same shape as the USL handler, for the unit role.
        /// </summary>
        private void MarkUnitRow_Click(Object sender, EventArgs e)
        {
            AssignRowRole(contextRowIndex, DataConfig.RowIdx_Unit, unitRowComboBox, Properties.Resources.icons8_Unit_48);
            DataConfig.RowIdx_Unit = contextRowIndex;
        }
        /// <summary>
        /// Removes every role and the icon from the right-clicked row. Other rows keep their roles.
        /// </summary>
        private void ClearRow_Click(Object sender, EventArgs e)
        {
            // Releasing resets the combos. The icon is then removed separately, because
            // ReleaseRowRoles leaves icons alone.
            ReleaseRowRoles(contextRowIndex);

            if (DataConfig.RowIdxIconNameDict.ContainsKey(contextRowIndex))
            {
                DataConfig.RowIdxIconNameDict.Remove(contextRowIndex);
            }
            // The row is repainted even when it had no icon, so the header is redrawn after the
            // clear.
            dataGridView.InvalidateRow(contextRowIndex);
        }

        /// <summary>
        /// This is the column version of ReleaseRowRoles. It frees every column role held by the
        /// given index and resets the matching combos to "None".
        /// </summary>
        private void ReleaseColumnRoles(int columnIndex)
        {
            // The nullable comparison works as in ReleaseRowRoles. An unset role is null and never
            // matches, so column 3 frees only roles stored as 3.
            if (DataConfig.ColIdx_Series == columnIndex)
            {
                DataConfig.ColIdx_Series = null;
                seriesColumnComboBox.Text = "None";
            }
            if (DataConfig.ColIdx_2nd_Series == columnIndex)
            {
                DataConfig.ColIdx_2nd_Series = null;
                secondSeriesColumnComboBox.Text = "None";
            }
            if (DataConfig.ColIdx_LotId == columnIndex)
            {
                DataConfig.ColIdx_LotId = null;
                lotIdColumnComboBox.Text = "None";
            }
            if (DataConfig.ColIdx_WaferId == columnIndex)
            {
                DataConfig.ColIdx_WaferId = null;
                waferIdColumnComboBox.Text = "None";
            }
            if (DataConfig.ColIdx_PartId == columnIndex)
            {
                DataConfig.ColIdx_PartId = null;
                partIdColumnComboBox.Text = "None";
            }
            if (DataConfig.ColIdx_SiteNum == columnIndex)
            {
                DataConfig.ColIdx_SiteNum = null;
                siteNumColumnComboBox.Text = "None";
            }
            if (DataConfig.ColIdx_XCoord == columnIndex)
            {
                DataConfig.ColIdx_XCoord = null;
                xCoordColumnComboBox.Text = "None";
            }
            if (DataConfig.ColIdx_YCoord == columnIndex)
            {
                DataConfig.ColIdx_YCoord = null;
                yCoordColumnComboBox.Text = "None";
            }
            if (DataConfig.ColIdx_TestTime == columnIndex)
            {
                DataConfig.ColIdx_TestTime = null;
                testTimeColumnComboBox.Text = "None";
            }

            // The bin and pass/fail roles are checked like the others, so every one of the twelve
            // column roles is covered.
            if (DataConfig.ColIdx_HBin == columnIndex)
            {
                DataConfig.ColIdx_HBin = null;
                hardBinColumnComboBox.Text = "None";
            }
            if (DataConfig.ColIdx_SBin == columnIndex)
            {
                DataConfig.ColIdx_SBin = null;
                softBinColumnComboBox.Text = "None";
            }
            if (DataConfig.ColIdx_PF == columnIndex)
            {
                DataConfig.ColIdx_PF = null;
                passFailColumnComboBox.Text = "None";
            }

        }
        /// <summary>
        /// This is the column version of AssignRowRole, with the same order. The previous index has
        /// to be passed before the caller overwrites it.
        /// </summary>
        private void AssignColumnRole(int columnIndex, int? previousColumnIndex, ComboBox comboBox, Bitmap icon)
        {
            // This frees the column first, so one column never holds two roles.
            ReleaseColumnRoles(columnIndex);

            if (previousColumnIndex != null)
            {
                if (DataConfig.ColIdxIconNameDict.ContainsKey((int)previousColumnIndex))
                {
                    DataConfig.ColIdxIconNameDict.Remove((int)previousColumnIndex);
                }
                // The old column is repainted even without a stored icon, so a stale header image
                // cannot remain.
                dataGridView.InvalidateColumn((int)previousColumnIndex);
            }

            // The indexer replaces whatever icon the column had.
            DataConfig.ColIdxIconNameDict[columnIndex] = icon;
            // Setting the text can raise this combo's handler. That handler also sets the icon
            // and, for some roles, DataFormat.
            comboBox.Text = columnIndex.ToString();
            dataGridView.InvalidateColumn(columnIndex);
        }

        /// <summary>
        /// A series column and a lot-ID column exclude each other, so marking one clears the other.
        /// Unlike the combo handler, this menu path does not set DataFormat.
        /// </summary>
        private void MarkSeriesColumn_Click(Object sender, EventArgs e)
        {
            // The old series index is passed before the next line overwrites it.
            AssignColumnRole(contextColumnIndex, DataConfig.ColIdx_Series, seriesColumnComboBox, Properties.Resources.icons8_Series1_48);
            DataConfig.ColIdx_Series = contextColumnIndex;

            // The lot-ID role is cleared only when set. Its icon, combo text and index are all
            // reset.
            if (DataConfig.ColIdx_LotId != null)
            {
                if (DataConfig.ColIdxIconNameDict.ContainsKey((int)DataConfig.ColIdx_LotId))
                {
                    DataConfig.ColIdxIconNameDict.Remove((int)DataConfig.ColIdx_LotId);
                }
                dataGridView.InvalidateColumn((int)DataConfig.ColIdx_LotId);
                lotIdColumnComboBox.Text = "None";
                DataConfig.ColIdx_LotId = null;
            }
        }
        /// <summary>
        /// The second series column and the wafer-ID column exclude each other in the same way.
        /// </summary>
        private void MarkSecondSeriesColumn_Click(Object sender, EventArgs e)
        {
            // This follows the series case, with the second-series index passed before it is
            // overwritten.
            AssignColumnRole(contextColumnIndex, DataConfig.ColIdx_2nd_Series, secondSeriesColumnComboBox, Properties.Resources.icons8_Series2_48);
            DataConfig.ColIdx_2nd_Series = contextColumnIndex;

            if (DataConfig.ColIdx_WaferId != null)
            {
                if (DataConfig.ColIdxIconNameDict.ContainsKey((int)DataConfig.ColIdx_WaferId))
                {
                    DataConfig.ColIdxIconNameDict.Remove((int)DataConfig.ColIdx_WaferId);
                }
                dataGridView.InvalidateColumn((int)DataConfig.ColIdx_WaferId);
                waferIdColumnComboBox.Text = "None";
                DataConfig.ColIdx_WaferId = null;
            }
        }
        /// <summary>
        /// Marking a lot-ID column clears the series column, the other side of the rule above.
        /// </summary>
        private void MarkLotIdColumn_Click(Object sender, EventArgs e)
        {
            // The old lot-ID index is passed first, as the other Mark handlers do.
            AssignColumnRole(contextColumnIndex, DataConfig.ColIdx_LotId, lotIdColumnComboBox, Properties.Resources.icons8_Lot_48);
            DataConfig.ColIdx_LotId = contextColumnIndex;

            if (DataConfig.ColIdx_Series != null)
            {
                if (DataConfig.ColIdxIconNameDict.ContainsKey((int)DataConfig.ColIdx_Series))
                {
                    DataConfig.ColIdxIconNameDict.Remove((int)DataConfig.ColIdx_Series);
                }
                dataGridView.InvalidateColumn((int)DataConfig.ColIdx_Series);
                seriesColumnComboBox.Text = "None";
                DataConfig.ColIdx_Series = null;
            }
        }
        /// <summary>
        /// Marking a wafer-ID column clears the second series column.
        /// </summary>
        private void MarkWaferIdColumn_Click(Object sender, EventArgs e)
        {
            // The old wafer-ID index is passed first, as the other Mark handlers do.
            AssignColumnRole(contextColumnIndex, DataConfig.ColIdx_WaferId, waferIdColumnComboBox, Properties.Resources.icons8_Wafer_48);
            DataConfig.ColIdx_WaferId = contextColumnIndex;

            if (DataConfig.ColIdx_2nd_Series != null)
            {
                if (DataConfig.ColIdxIconNameDict.ContainsKey((int)DataConfig.ColIdx_2nd_Series))
                {
                    DataConfig.ColIdxIconNameDict.Remove((int)DataConfig.ColIdx_2nd_Series);
                }
                dataGridView.InvalidateColumn((int)DataConfig.ColIdx_2nd_Series);
                secondSeriesColumnComboBox.Text = "None";
                DataConfig.ColIdx_2nd_Series = null;
            }
        }
        /// <summary>
        /// Part-ID and the handlers below exclude no other role. They only free their own column
        /// through AssignColumnRole.
        /// </summary>
        private void MarkPartIdColumn_Click(Object sender, EventArgs e)
        {
            AssignColumnRole(contextColumnIndex, DataConfig.ColIdx_PartId, partIdColumnComboBox, Properties.Resources.icons8_PartId_48);
            DataConfig.ColIdx_PartId = contextColumnIndex;
        }
        /// <summary>
        /// This follows the part-ID handler, for the site-number role.
        /// </summary>
        private void MarkSiteNumColumn_Click(Object sender, EventArgs e)
        {
            AssignColumnRole(contextColumnIndex, DataConfig.ColIdx_SiteNum, siteNumColumnComboBox, Properties.Resources.icons8_SiteNum_48);
            DataConfig.ColIdx_SiteNum = contextColumnIndex;
        }
        private void MarkXCoordColumn_Click(Object sender, EventArgs e)
        {
            AssignColumnRole(contextColumnIndex, DataConfig.ColIdx_XCoord, xCoordColumnComboBox, Properties.Resources.icons8_XCoord_48);
            DataConfig.ColIdx_XCoord = contextColumnIndex;
        }
        private void MarkYCoordColumn_Click(Object sender, EventArgs e)
        {
            AssignColumnRole(contextColumnIndex, DataConfig.ColIdx_YCoord, yCoordColumnComboBox, Properties.Resources.icons8_YCoord_48);
            DataConfig.ColIdx_YCoord = contextColumnIndex;
        }
        /// <summary>
        /// This follows the part-ID handler, for the test-time role.
        /// </summary>
        private void MarkTestTimeColumn_Click(Object sender, EventArgs e)
        {
            AssignColumnRole(contextColumnIndex, DataConfig.ColIdx_TestTime, testTimeColumnComboBox, Properties.Resources.icons8_TT_48);
            DataConfig.ColIdx_TestTime = contextColumnIndex;
        }

        /// <summary>
        /// This follows the part-ID handler, for the hard-bin role.
        /// </summary>
        private void MarkHardBinColumn_Click(Object sender, EventArgs e)
        {
            AssignColumnRole(contextColumnIndex, DataConfig.ColIdx_HBin, hardBinColumnComboBox, Properties.Resources.icons8_HBin_48);
            DataConfig.ColIdx_HBin = contextColumnIndex;
        }
        private void MarkSoftBinColumn_Click(Object sender, EventArgs e)
        {
            AssignColumnRole(contextColumnIndex, DataConfig.ColIdx_SBin, softBinColumnComboBox, Properties.Resources.icons8_SBin_48);
            DataConfig.ColIdx_SBin = contextColumnIndex;
        }
        /// <summary>
        /// This follows the part-ID handler, for the pass/fail role.
        /// </summary>
        private void MarkPassFailColumn_Click(Object sender, EventArgs e)
        {
            AssignColumnRole(contextColumnIndex, DataConfig.ColIdx_PF, passFailColumnComboBox, Properties.Resources.icons8_PF_48);
            DataConfig.ColIdx_PF = contextColumnIndex;
        }


        /// <summary>
        /// Removes every role and the icon from the right-clicked column.
        /// </summary>
        private void ClearColumn_Click(Object sender, EventArgs e)
        {
            // This resets every combo that pointed at this column, then drops the icon below.
            ReleaseColumnRoles(contextColumnIndex);

            if (DataConfig.ColIdxIconNameDict.ContainsKey(contextColumnIndex))
            {
                DataConfig.ColIdxIconNameDict.Remove(contextColumnIndex);
            }
            dataGridView.InvalidateColumn(contextColumnIndex);
        }

        /// <summary>
        /// Removes a role's icon when the role is set. A null index means the role is unset and
        /// there is nothing to remove.
        /// </summary>
        private void RemoveRowIcon(int? rowIndex)
        {
            // A null index means the role is unset, so the call does nothing.
            if (rowIndex != null)
            {
                int index = (int)rowIndex;
                // The repaint happens only when an icon was actually removed.
                if (DataConfig.RowIdxIconNameDict.ContainsKey(index))
                {
                    DataConfig.RowIdxIconNameDict.Remove(index);
                    dataGridView.InvalidateRow(index);
                }
            }
        }
        /// <summary>
        /// The combo text is either "None" or a row index from FillIndexComboBoxes, and int.Parse
        /// relies on that. Typed text that is neither makes the parse fail. The old header icon is
        /// removed before the new row is read, so a row left without any role shows no icon.
        /// </summary>
        private void HeaderRowComboBox_SelectedIndexChanged(Object sender, EventArgs e)
        {
            // The cast holds because the designer wires this handler to headerRowComboBox only.
            ComboBox comboBox = (ComboBox)sender;
            // Trimming and the ToUpper test below make " none " and "None" equivalent.
            string text = comboBox.Text.ToString().Trim();

            // The old icon is removed before the new choice is read, so choosing "None" leaves no
            // header icon behind.
            RemoveRowIcon(DataConfig.RowIdx_Header);
            // Choosing "None" unsets the header only. The test rows below are still cleared if
            // set.
            if (text.ToUpper() == "NONE")
            {
                DataConfig.RowIdx_Header = null;
            }
            else
            {
                // The parsed value is used as a row index without a range check. The filled combos
                // only offer valid indices.
                int rowIndex = int.Parse(text);
                // This frees the chosen row from its other roles before the header takes it.
                ReleaseRowRoles(rowIndex);

                // This is stored after ReleaseRowRoles, so the release does not see the new header
                // as one of the roles to free.
                DataConfig.RowIdx_Header = rowIndex;
                DataConfig.RowIdxIconNameDict[rowIndex] = Properties.Resources.icons8_header_48;
                dataGridView.InvalidateRow(rowIndex);
            }

            // A header excludes the test-number and test-name rows. Their handlers are detached
            // while their text is set to "None", so those handlers do not re-enter and clear the
            // header just chosen.
            testNumberRowComboBox.SelectedIndexChanged -= new System.EventHandler(TestNumberRowComboBox_SelectedIndexChanged);
            testNameRowComboBox.SelectedIndexChanged -= new System.EventHandler(TestNameRowComboBox_SelectedIndexChanged);
            // Only a set test-number row is cleared, icon first, then repaint, then the stored
            // index.
            if (DataConfig.RowIdx_Tnum != null)
            {
                testNumberRowComboBox.Text = "None";
                if (DataConfig.RowIdxIconNameDict.ContainsKey((int)DataConfig.RowIdx_Tnum))
                {
                    DataConfig.RowIdxIconNameDict.Remove((int)DataConfig.RowIdx_Tnum);
                }
                dataGridView.InvalidateRow((int)DataConfig.RowIdx_Tnum);
                DataConfig.RowIdx_Tnum = null;
            }
            if (DataConfig.RowIdx_Tnam != null)
            {
                testNameRowComboBox.Text = "None";
                if (DataConfig.RowIdxIconNameDict.ContainsKey((int)DataConfig.RowIdx_Tnam))
                {
                    DataConfig.RowIdxIconNameDict.Remove((int)DataConfig.RowIdx_Tnam);
                }
                dataGridView.InvalidateRow((int)DataConfig.RowIdx_Tnam);
                DataConfig.RowIdx_Tnam = null;
            }
            // Reattaching exactly what was detached keeps each handler attached once.
            testNumberRowComboBox.SelectedIndexChanged += new System.EventHandler(TestNumberRowComboBox_SelectedIndexChanged);
            testNameRowComboBox.SelectedIndexChanged += new System.EventHandler(TestNameRowComboBox_SelectedIndexChanged);
        }
        /// <summary>
        /// Choosing a test-number row, or "None", always clears the header row. The header handler
        /// is detached while its text is reset.
        /// </summary>
        private void TestNumberRowComboBox_SelectedIndexChanged(Object sender, EventArgs e)
        {
            // The cast holds because this handler is wired to testNumberRowComboBox only.
            ComboBox comboBox = (ComboBox)sender;
            string text = comboBox.Text.ToString().Trim();

            // The previous test-number icon goes first, so moving the role leaves no icon on the
            // old row.
            RemoveRowIcon(DataConfig.RowIdx_Tnum);
            if (text.ToUpper() == "NONE")
            {
                DataConfig.RowIdx_Tnum = null;
            }
            else
            {
                int rowIndex = int.Parse(text);
                ReleaseRowRoles(rowIndex);

                DataConfig.RowIdx_Tnum = rowIndex;
                DataConfig.RowIdxIconNameDict[rowIndex] = Properties.Resources.icons8_TNum_48;
                dataGridView.InvalidateRow(rowIndex);
            }

            // Only the header handler is detached, because only the header combo text changes
            // below.
            headerRowComboBox.SelectedIndexChanged -= new System.EventHandler(HeaderRowComboBox_SelectedIndexChanged);
            if (DataConfig.RowIdx_Header != null)
            {
                headerRowComboBox.Text = "None";
                if (DataConfig.RowIdxIconNameDict.ContainsKey((int)DataConfig.RowIdx_Header))
                {
                    DataConfig.RowIdxIconNameDict.Remove((int)DataConfig.RowIdx_Header);
                }
                dataGridView.InvalidateRow((int)DataConfig.RowIdx_Header);
                DataConfig.RowIdx_Header = null;
            }
            headerRowComboBox.SelectedIndexChanged += new System.EventHandler(HeaderRowComboBox_SelectedIndexChanged);
        }
        /// <summary>
        /// This follows the same rules as the test-number combo, for the test-name row.
        /// </summary>
        private void TestNameRowComboBox_SelectedIndexChanged(Object sender, EventArgs e)
        {
            // This has the same steps as the test-number handler, with the test-name index and
            // icon.
            ComboBox comboBox = (ComboBox)sender;
            string text = comboBox.Text.ToString().Trim();

            RemoveRowIcon(DataConfig.RowIdx_Tnam);
            if (text.ToUpper() == "NONE")
            {
                DataConfig.RowIdx_Tnam = null;
            }
            else
            {
                int rowIndex = int.Parse(text);
                ReleaseRowRoles(rowIndex);

                DataConfig.RowIdx_Tnam = rowIndex;
                DataConfig.RowIdxIconNameDict[rowIndex] = Properties.Resources.icons8_TName_48;
                dataGridView.InvalidateRow(rowIndex);
            }
            headerRowComboBox.SelectedIndexChanged -= new System.EventHandler(HeaderRowComboBox_SelectedIndexChanged);
            if (DataConfig.RowIdx_Header != null)
            {
                headerRowComboBox.Text = "None";
                if (DataConfig.RowIdxIconNameDict.ContainsKey((int)DataConfig.RowIdx_Header))
                {
                    DataConfig.RowIdxIconNameDict.Remove((int)DataConfig.RowIdx_Header);
                }
                dataGridView.InvalidateRow((int)DataConfig.RowIdx_Header);
                DataConfig.RowIdx_Header = null;
            }
            headerRowComboBox.SelectedIndexChanged += new System.EventHandler(HeaderRowComboBox_SelectedIndexChanged);
        }
        /// <summary>
        /// The USL, LSL and unit combos only free the chosen row and move their icon. They leave
        /// the other roles and the data format unchanged.
        /// </summary>
        private void UslRowComboBox_SelectedIndexChanged(Object sender, EventArgs e)
        {
            // The cast holds because this handler is wired to uslRowComboBox only.
            ComboBox comboBox = (ComboBox)sender;
            string text = comboBox.Text.ToString().Trim();

            RemoveRowIcon(DataConfig.RowIdx_Usl);
            if (text.ToUpper() == "NONE")
            {
                DataConfig.RowIdx_Usl = null;
            }
            else
            {
                int rowIndex = int.Parse(text);
                ReleaseRowRoles(rowIndex);

                DataConfig.RowIdx_Usl = rowIndex;
                DataConfig.RowIdxIconNameDict[rowIndex] = Properties.Resources.icons8_USL_48;
                dataGridView.InvalidateRow(rowIndex);
            }
        }
        /// <summary>
        /// This has the same steps as the USL handler, for the lower-limit row.
        /// </summary>
        private void LslRowComboBox_SelectedIndexChanged(Object sender, EventArgs e)
        {
            ComboBox comboBox = (ComboBox)sender;
            string text = comboBox.Text.ToString().Trim();

            RemoveRowIcon(DataConfig.RowIdx_Lsl);
            if (text.ToUpper() == "NONE")
            {
                DataConfig.RowIdx_Lsl = null;
            }
            else
            {
                int rowIndex = int.Parse(text);
                ReleaseRowRoles(rowIndex);

                DataConfig.RowIdx_Lsl = rowIndex;
                DataConfig.RowIdxIconNameDict[rowIndex] = Properties.Resources.icons8_LSL_48;
                dataGridView.InvalidateRow(rowIndex);
            }
        }
        /// <summary>
        /// This has the same steps as the USL handler, for the unit row.
        /// </summary>
        private void UnitRowComboBox_SelectedIndexChanged(Object sender, EventArgs e)
        {
            ComboBox comboBox = (ComboBox)sender;
            string text = comboBox.Text.ToString().Trim();

            RemoveRowIcon(DataConfig.RowIdx_Unit);
            if (text.ToUpper() == "NONE")
            {
                DataConfig.RowIdx_Unit = null;
            }
            else
            {
                int rowIndex = int.Parse(text);
                ReleaseRowRoles(rowIndex);

                DataConfig.RowIdx_Unit = rowIndex;
                DataConfig.RowIdxIconNameDict[rowIndex] = Properties.Resources.icons8_Unit_48;
                dataGridView.InvalidateRow(rowIndex);
            }
        }

        /// <summary>
        /// This is the column version of RemoveRowIcon.
        /// </summary>
        private void RemoveColumnIcon(int? columnIndex)
        {
            // A null index means the role is unset, so there is nothing to remove.
            if (columnIndex != null)
            {
                int index = (int)columnIndex;
                if (DataConfig.ColIdxIconNameDict.ContainsKey(index))
                {
                    DataConfig.ColIdxIconNameDict.Remove(index);
                    dataGridView.InvalidateColumn(index);
                }
            }
        }
        /// <summary>
        /// Picking a series column sets the general format. Unlike the menu path, this does not
        /// clear the lot-ID column.
        /// </summary>
        private void SeriesColumnComboBox_SelectedIndexChanged(Object sender, EventArgs e)
        {
            // The cast holds because this handler is wired to seriesColumnComboBox only.
            ComboBox comboBox = (ComboBox)sender;
            string text = comboBox.Text.ToString().Trim();

            RemoveColumnIcon(DataConfig.ColIdx_Series);
            if (text.ToUpper() == "NONE")
            {
                DataConfig.ColIdx_Series = null;
            }
            else
            {
                // The parsed index comes from the combo's "0".."n-1" items, so it is within the
                // table's real columns.
                int i = int.Parse(text);
                ReleaseColumnRoles(i);
                DataConfig.ColIdx_Series = i;
                DataConfig.ColIdxIconNameDict[i] = Properties.Resources.icons8_Series1_48;
                // DataFormat changes only on this non-"None" path. Choosing "None" leaves the
                // format as it was.
                DataConfig.DataFormat = CsvDataFormats.General;
                dataGridView.InvalidateColumn(i);
            }
        }
        /// <summary>
        /// This has the same steps as the series handler, for the second series, and also sets the
        /// General format.
        /// </summary>
        private void SecondSeriesColumnComboBox_SelectedIndexChanged(Object sender, EventArgs e)
        {
            ComboBox comboBox = (ComboBox)sender;
            string text = comboBox.Text.ToString().Trim();

            RemoveColumnIcon(DataConfig.ColIdx_2nd_Series);
            if (text.ToUpper() == "NONE")
            {
                DataConfig.ColIdx_2nd_Series = null;
            }
            else
            {
                int i = int.Parse(text);
                ReleaseColumnRoles(i);
                // The format is set before the index here, unlike the series handler. Nothing
                // reads it in between, so the order has no effect.
                DataConfig.DataFormat = CsvDataFormats.General;
                DataConfig.ColIdx_2nd_Series = i;
                DataConfig.ColIdxIconNameDict[i] = Properties.Resources.icons8_Series2_48;
                dataGridView.InvalidateColumn(i);
            }
        }
        /// <summary>
        /// Lot-ID, wafer-ID and part-ID columns picked here set the test-data format.
        /// </summary>
        private void LotIdColumnComboBox_SelectedIndexChanged(Object sender, EventArgs e)
        {
            // This has the same steps as the other column handlers, and picking a column sets
            // SemiTest.
            ComboBox comboBox = (ComboBox)sender;
            string text = comboBox.Text.ToString().Trim();

            RemoveColumnIcon(DataConfig.ColIdx_LotId);
            if (text.ToUpper() == "NONE")
            {
                DataConfig.ColIdx_LotId = null;
            }
            else
            {
                int i = int.Parse(text);
                ReleaseColumnRoles(i);
                DataConfig.DataFormat = CsvDataFormats.SemiTest;
                DataConfig.ColIdx_LotId = i;
                DataConfig.ColIdxIconNameDict[i] = Properties.Resources.icons8_Lot_48;
                dataGridView.InvalidateColumn(i);
            }
        }
        /// <summary>
        /// This follows the lot-ID handler, for the wafer-ID column.
        /// </summary>
        private void WaferIdColumnComboBox_SelectedIndexChanged(Object sender, EventArgs e)
        {
            ComboBox comboBox = (ComboBox)sender;
            string text = comboBox.Text.ToString().Trim();

            RemoveColumnIcon(DataConfig.ColIdx_WaferId);
            if (text.ToUpper() == "NONE")
            {
                DataConfig.ColIdx_WaferId = null;
            }
            else
            {
                int i = int.Parse(text);
                ReleaseColumnRoles(i);
                DataConfig.DataFormat = CsvDataFormats.SemiTest;
                DataConfig.ColIdx_WaferId = i;
                DataConfig.ColIdxIconNameDict[i] = Properties.Resources.icons8_Wafer_48;
                dataGridView.InvalidateColumn(i);
            }
        }
        /// <summary>
        /// This follows the lot-ID handler, for the part-ID column.
        /// </summary>
        private void PartIdColumnComboBox_SelectedIndexChanged(Object sender, EventArgs e)
        {
            ComboBox comboBox = (ComboBox)sender;
            string text = comboBox.Text.ToString().Trim();

            RemoveColumnIcon(DataConfig.ColIdx_PartId);
            if (text.ToUpper() == "NONE")
            {
                DataConfig.ColIdx_PartId = null;
            }
            else
            {
                int i = int.Parse(text);
                ReleaseColumnRoles(i);
                DataConfig.DataFormat = CsvDataFormats.SemiTest;
                DataConfig.ColIdx_PartId = i;
                DataConfig.ColIdxIconNameDict[i] = Properties.Resources.icons8_PartId_48;
                dataGridView.InvalidateColumn(i);
            }
        }
        /// <summary>
        /// Site, coordinate, test-time, bin and pass/fail columns leave the data format unchanged.
        /// </summary>
        private void SiteNumColumnComboBox_SelectedIndexChanged(Object sender, EventArgs e)
        {
            // The cast holds because this handler is wired to siteNumColumnComboBox only.
            ComboBox comboBox = (ComboBox)sender;
            string text = comboBox.Text.ToString().Trim();

            RemoveColumnIcon(DataConfig.ColIdx_SiteNum);
            if (text.ToUpper() == "NONE")
            {
                DataConfig.ColIdx_SiteNum = null;
            }
            else
            {
                int i = int.Parse(text);
                ReleaseColumnRoles(i);
                DataConfig.ColIdx_SiteNum = i;
                DataConfig.ColIdxIconNameDict[i] = Properties.Resources.icons8_SiteNum_48;
                dataGridView.InvalidateColumn(i);
            }
        }
        /// <summary>
        /// This follows the site-number handler, for the X coordinate.
        /// </summary>
        private void XCoordColumnComboBox_SelectedIndexChanged(Object sender, EventArgs e)
        {
            ComboBox comboBox = (ComboBox)sender;
            string text = comboBox.Text.ToString().Trim();

            RemoveColumnIcon(DataConfig.ColIdx_XCoord);
            if (text.ToUpper() == "NONE")
            {
                DataConfig.ColIdx_XCoord = null;
            }
            else
            {
                int i = int.Parse(text);
                ReleaseColumnRoles(i);
                DataConfig.ColIdx_XCoord = i;
                DataConfig.ColIdxIconNameDict[i] = Properties.Resources.icons8_XCoord_48;
                dataGridView.InvalidateColumn(i);
            }
        }
        private void YCoordColumnComboBox_SelectedIndexChanged(Object sender, EventArgs e)
        {
            ComboBox comboBox = (ComboBox)sender;
            string text = comboBox.Text.ToString().Trim();

            RemoveColumnIcon(DataConfig.ColIdx_YCoord);
            if (text.ToUpper() == "NONE")
            {
                DataConfig.ColIdx_YCoord = null;
            }
            else
            {
                int i = int.Parse(text);
                ReleaseColumnRoles(i);
                DataConfig.ColIdx_YCoord = i;
                DataConfig.ColIdxIconNameDict[i] = Properties.Resources.icons8_YCoord_48;
                dataGridView.InvalidateColumn(i);
            }
        }
        /// <summary>
        /// This follows the site-number handler, for the test-time column.
        /// </summary>
        private void TestTimeColumnComboBox_SelectedIndexChanged(Object sender, EventArgs e)
        {
            ComboBox comboBox = (ComboBox)sender;
            string text = comboBox.Text.ToString().Trim();

            RemoveColumnIcon(DataConfig.ColIdx_TestTime);
            if (text.ToUpper() == "NONE")
            {
                DataConfig.ColIdx_TestTime = null;
            }
            else
            {
                int i = int.Parse(text);
                ReleaseColumnRoles(i);
                DataConfig.ColIdx_TestTime = i;
                DataConfig.ColIdxIconNameDict[i] = Properties.Resources.icons8_TT_48;
                dataGridView.InvalidateColumn(i);
            }
        }
        /// <summary>
        /// This follows the site-number handler, for the hard-bin column.
        /// </summary>
        private void HardBinColumnComboBox_SelectedIndexChanged(Object sender, EventArgs e)
        {
            ComboBox comboBox = (ComboBox)sender;
            string text = comboBox.Text.ToString().Trim();

            RemoveColumnIcon(DataConfig.ColIdx_HBin);
            if (text.ToUpper() == "NONE")
            {
                DataConfig.ColIdx_HBin = null;
            }
            else
            {
                int i = int.Parse(text);
                ReleaseColumnRoles(i);
                DataConfig.ColIdx_HBin = i;
                DataConfig.ColIdxIconNameDict[i] = Properties.Resources.icons8_HBin_48;
                dataGridView.InvalidateColumn(i);
            }
        }
        private void SoftBinColumnComboBox_SelectedIndexChanged(Object sender, EventArgs e)
        {
            ComboBox comboBox = (ComboBox)sender;
            string text = comboBox.Text.ToString().Trim();

            RemoveColumnIcon(DataConfig.ColIdx_SBin);
            if (text.ToUpper() == "NONE")
            {
                DataConfig.ColIdx_SBin = null;
            }
            else
            {
                int i = int.Parse(text);
                ReleaseColumnRoles(i);
                DataConfig.ColIdx_SBin = i;
                DataConfig.ColIdxIconNameDict[i] = Properties.Resources.icons8_SBin_48;
                dataGridView.InvalidateColumn(i);
            }
        }
        /// <summary>
        /// This follows the site-number handler, for the pass/fail column.
        /// </summary>
        private void PassFailColumnComboBox_SelectedIndexChanged(Object sender, EventArgs e)
        {
            ComboBox comboBox = (ComboBox)sender;
            string text = comboBox.Text.ToString().Trim();

            RemoveColumnIcon(DataConfig.ColIdx_PF);
            if (text.ToUpper() == "NONE")
            {
                DataConfig.ColIdx_PF = null;
            }
            else
            {
                int i = int.Parse(text);
                ReleaseColumnRoles(i);
                DataConfig.ColIdx_PF = i;
                DataConfig.ColIdxIconNameDict[i] = Properties.Resources.icons8_PF_48;
                dataGridView.InvalidateColumn(i);
            }
        }
        #endregion Task Selection handler

        #region forms ui designer

        /// <summary>
        /// Disposes the components container, which holds the context menus. The Font objects
        /// created in the constructor are not part of it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the components container is disposed here. The base call then disposes the
            // child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Builds every control and menu and wires the combo, menu, grid CellMouseClick and form
        /// Load handlers. Texts, layout and the initial combo items come from the form's resources
        /// through ApplyResources and GetString, keyed by the strings as given. FillIndexComboBoxes
        /// later replaces those initial items.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GeneralCsvLoaderFrm));
            this.settingsPanel = new System.Windows.Forms.Panel();
            this.cancelButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.secondSeriesColumnComboBox = new System.Windows.Forms.ComboBox();
            this.secondSeriesColumnLabel = new System.Windows.Forms.Label();
            this.separatorPanel1 = new System.Windows.Forms.Panel();
            this.passFailColumnComboBox = new System.Windows.Forms.ComboBox();
            this.passFailColumnLabel = new System.Windows.Forms.Label();
            this.testTimeColumnComboBox = new System.Windows.Forms.ComboBox();
            this.testTimeColumnLabel = new System.Windows.Forms.Label();
            this.softBinColumnComboBox = new System.Windows.Forms.ComboBox();
            this.softBinColumnLabel = new System.Windows.Forms.Label();
            this.separatorPanel2 = new System.Windows.Forms.Panel();
            this.hardBinColumnComboBox = new System.Windows.Forms.ComboBox();
            this.hardBinColumnLabel = new System.Windows.Forms.Label();
            this.yCoordColumnComboBox = new System.Windows.Forms.ComboBox();
            this.yCoordColumnLabel = new System.Windows.Forms.Label();
            this.xCoordColumnComboBox = new System.Windows.Forms.ComboBox();
            this.xCoordColumnLabel = new System.Windows.Forms.Label();
            this.siteNumColumnComboBox = new System.Windows.Forms.ComboBox();
            this.siteNumColumnLabel = new System.Windows.Forms.Label();
            this.partIdColumnComboBox = new System.Windows.Forms.ComboBox();
            this.partIdColumnLabel = new System.Windows.Forms.Label();
            this.waferIdColumnComboBox = new System.Windows.Forms.ComboBox();
            this.waferIdColumnLabel = new System.Windows.Forms.Label();
            this.lotIdColumnComboBox = new System.Windows.Forms.ComboBox();
            this.lotIdColumnLabel = new System.Windows.Forms.Label();
            this.testNameRowComboBox = new System.Windows.Forms.ComboBox();
            this.testNameRowLabel = new System.Windows.Forms.Label();
            this.unitRowComboBox = new System.Windows.Forms.ComboBox();
            this.unitRowLabel = new System.Windows.Forms.Label();
            this.seriesColumnComboBox = new System.Windows.Forms.ComboBox();
            this.seriesColumnLabel = new System.Windows.Forms.Label();
            this.testNumberRowComboBox = new System.Windows.Forms.ComboBox();
            this.testNumberRowLabel = new System.Windows.Forms.Label();
            this.lslRowComboBox = new System.Windows.Forms.ComboBox();
            this.lslRowLabel = new System.Windows.Forms.Label();
            this.uslRowComboBox = new System.Windows.Forms.ComboBox();
            this.uslRowLabel = new System.Windows.Forms.Label();
            this.headerRowComboBox = new System.Windows.Forms.ComboBox();
            this.headerRowLabel = new System.Windows.Forms.Label();
            this.titleLabel = new System.Windows.Forms.Label();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.statusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.gridPanel = new System.Windows.Forms.Panel();
            this.dataGridView = new System.Windows.Forms.DataGridView();
            this.rowContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.markHeaderRowMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rowMenuSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.markTestNumberRowMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.markTestNameRowMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rowMenuSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.markUslRowMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.markLslRowMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.markUnitRowMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rowMenuSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.clearRowMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.columnContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.markSeriesColumnMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.markSecondSeriesColumnMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.columnMenuSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.markLotIdColumnMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.markWaferIdColumnMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.markPartIdColumnMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.markSiteNumColumnMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.markXCoordColumnMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.markYCoordColumnMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.markHardBinColumnMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.markSoftBinColumnMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.markPassFailColumnMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.markTestTimeColumnMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.columnMenuSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.clearColumnMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.settingsPanel.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.gridPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            this.rowContextMenu.SuspendLayout();
            this.columnContextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // settingsPanel
            // 
            this.settingsPanel.Controls.Add(this.cancelButton);
            this.settingsPanel.Controls.Add(this.okButton);
            this.settingsPanel.Controls.Add(this.secondSeriesColumnComboBox);
            this.settingsPanel.Controls.Add(this.secondSeriesColumnLabel);
            this.settingsPanel.Controls.Add(this.separatorPanel1);
            this.settingsPanel.Controls.Add(this.passFailColumnComboBox);
            this.settingsPanel.Controls.Add(this.passFailColumnLabel);
            this.settingsPanel.Controls.Add(this.testTimeColumnComboBox);
            this.settingsPanel.Controls.Add(this.testTimeColumnLabel);
            this.settingsPanel.Controls.Add(this.softBinColumnComboBox);
            this.settingsPanel.Controls.Add(this.softBinColumnLabel);
            this.settingsPanel.Controls.Add(this.separatorPanel2);
            this.settingsPanel.Controls.Add(this.hardBinColumnComboBox);
            this.settingsPanel.Controls.Add(this.hardBinColumnLabel);
            this.settingsPanel.Controls.Add(this.yCoordColumnComboBox);
            this.settingsPanel.Controls.Add(this.yCoordColumnLabel);
            this.settingsPanel.Controls.Add(this.xCoordColumnComboBox);
            this.settingsPanel.Controls.Add(this.xCoordColumnLabel);
            this.settingsPanel.Controls.Add(this.siteNumColumnComboBox);
            this.settingsPanel.Controls.Add(this.siteNumColumnLabel);
            this.settingsPanel.Controls.Add(this.partIdColumnComboBox);
            this.settingsPanel.Controls.Add(this.partIdColumnLabel);
            this.settingsPanel.Controls.Add(this.waferIdColumnComboBox);
            this.settingsPanel.Controls.Add(this.waferIdColumnLabel);
            this.settingsPanel.Controls.Add(this.lotIdColumnComboBox);
            this.settingsPanel.Controls.Add(this.lotIdColumnLabel);
            this.settingsPanel.Controls.Add(this.testNameRowComboBox);
            this.settingsPanel.Controls.Add(this.testNameRowLabel);
            this.settingsPanel.Controls.Add(this.unitRowComboBox);
            this.settingsPanel.Controls.Add(this.unitRowLabel);
            this.settingsPanel.Controls.Add(this.seriesColumnComboBox);
            this.settingsPanel.Controls.Add(this.seriesColumnLabel);
            this.settingsPanel.Controls.Add(this.testNumberRowComboBox);
            this.settingsPanel.Controls.Add(this.testNumberRowLabel);
            this.settingsPanel.Controls.Add(this.lslRowComboBox);
            this.settingsPanel.Controls.Add(this.lslRowLabel);
            this.settingsPanel.Controls.Add(this.uslRowComboBox);
            this.settingsPanel.Controls.Add(this.uslRowLabel);
            this.settingsPanel.Controls.Add(this.headerRowComboBox);
            this.settingsPanel.Controls.Add(this.headerRowLabel);
            this.settingsPanel.Controls.Add(this.titleLabel);
            resources.ApplyResources(this.settingsPanel, "U8uDx5FSwX");
            this.settingsPanel.Name = "U8uDx5FSwX";
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.cancelButton, "qYvsAsm1ET");
            this.cancelButton.Name = "qYvsAsm1ET";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.okButton, "YZWsKLRcbe");
            this.okButton.Name = "YZWsKLRcbe";
            this.okButton.UseVisualStyleBackColor = true;
            // 
            // secondSeriesColumnComboBox
            // 
            resources.ApplyResources(this.secondSeriesColumnComboBox, "U5csgcX54o");
            this.secondSeriesColumnComboBox.FormattingEnabled = true;
            this.secondSeriesColumnComboBox.Items.AddRange(new object[] {
            resources.GetString("U5csgcX54o.Items"),
            resources.GetString("U5csgcX54o.Items1"),
            resources.GetString("U5csgcX54o.Items2"),
            resources.GetString("U5csgcX54o.Items3"),
            resources.GetString("U5csgcX54o.Items4"),
            resources.GetString("U5csgcX54o.Items5"),
            resources.GetString("U5csgcX54o.Items6"),
            resources.GetString("U5csgcX54o.Items7"),
            resources.GetString("U5csgcX54o.Items8")});
            this.secondSeriesColumnComboBox.Name = "U5csgcX54o";
            this.secondSeriesColumnComboBox.SelectedIndexChanged += new System.EventHandler(this.SecondSeriesColumnComboBox_SelectedIndexChanged);
            // 
            // secondSeriesColumnLabel
            // 
            resources.ApplyResources(this.secondSeriesColumnLabel, "R1osLikS7D");
            this.secondSeriesColumnLabel.Name = "R1osLikS7D";
            // 
            // separatorPanel1
            // 
            this.separatorPanel1.BackColor = System.Drawing.SystemColors.AppWorkspace;
            resources.ApplyResources(this.separatorPanel1, "A0QsrRb2cf");
            this.separatorPanel1.Name = "A0QsrRb2cf";
            // 
            // passFailColumnComboBox
            // 
            this.passFailColumnComboBox.FormattingEnabled = true;
            this.passFailColumnComboBox.Items.AddRange(new object[] {
            resources.GetString("VH5sp2LP2u.Items"),
            resources.GetString("VH5sp2LP2u.Items1"),
            resources.GetString("VH5sp2LP2u.Items2"),
            resources.GetString("VH5sp2LP2u.Items3"),
            resources.GetString("VH5sp2LP2u.Items4"),
            resources.GetString("VH5sp2LP2u.Items5"),
            resources.GetString("VH5sp2LP2u.Items6"),
            resources.GetString("VH5sp2LP2u.Items7"),
            resources.GetString("VH5sp2LP2u.Items8")});
            resources.ApplyResources(this.passFailColumnComboBox, "VH5sp2LP2u");
            this.passFailColumnComboBox.Name = "VH5sp2LP2u";
            this.passFailColumnComboBox.SelectedIndexChanged += new System.EventHandler(this.PassFailColumnComboBox_SelectedIndexChanged);
            // 
            // passFailColumnLabel
            // 
            resources.ApplyResources(this.passFailColumnLabel, "ejcsndFrk6");
            this.passFailColumnLabel.Name = "ejcsndFrk6";
            // 
            // testTimeColumnComboBox
            // 
            this.testTimeColumnComboBox.FormattingEnabled = true;
            this.testTimeColumnComboBox.Items.AddRange(new object[] {
            resources.GetString("Faps1n2CZE.Items"),
            resources.GetString("Faps1n2CZE.Items1"),
            resources.GetString("Faps1n2CZE.Items2"),
            resources.GetString("Faps1n2CZE.Items3"),
            resources.GetString("Faps1n2CZE.Items4"),
            resources.GetString("Faps1n2CZE.Items5"),
            resources.GetString("Faps1n2CZE.Items6"),
            resources.GetString("Faps1n2CZE.Items7"),
            resources.GetString("Faps1n2CZE.Items8")});
            resources.ApplyResources(this.testTimeColumnComboBox, "Faps1n2CZE");
            this.testTimeColumnComboBox.Name = "Faps1n2CZE";
            this.testTimeColumnComboBox.SelectedIndexChanged += new System.EventHandler(this.TestTimeColumnComboBox_SelectedIndexChanged);
            // 
            // testTimeColumnLabel
            // 
            resources.ApplyResources(this.testTimeColumnLabel, "v0JscgR5ci");
            this.testTimeColumnLabel.Name = "v0JscgR5ci";
            // 
            // softBinColumnComboBox
            // 
            this.softBinColumnComboBox.FormattingEnabled = true;
            this.softBinColumnComboBox.Items.AddRange(new object[] {
            resources.GetString("ALXsys16cp.Items"),
            resources.GetString("ALXsys16cp.Items1"),
            resources.GetString("ALXsys16cp.Items2"),
            resources.GetString("ALXsys16cp.Items3"),
            resources.GetString("ALXsys16cp.Items4"),
            resources.GetString("ALXsys16cp.Items5"),
            resources.GetString("ALXsys16cp.Items6"),
            resources.GetString("ALXsys16cp.Items7"),
            resources.GetString("ALXsys16cp.Items8")});
            resources.ApplyResources(this.softBinColumnComboBox, "ALXsys16cp");
            this.softBinColumnComboBox.Name = "ALXsys16cp";
            this.softBinColumnComboBox.SelectedIndexChanged += new System.EventHandler(this.SoftBinColumnComboBox_SelectedIndexChanged);
            // 
            // softBinColumnLabel
            // 
            resources.ApplyResources(this.softBinColumnLabel, "lLqsNDExec");
            this.softBinColumnLabel.Name = "lLqsNDExec";
            // 
            // separatorPanel2
            // 
            this.separatorPanel2.BackColor = System.Drawing.SystemColors.AppWorkspace;
            resources.ApplyResources(this.separatorPanel2, "oVFsVVnat1");
            this.separatorPanel2.Name = "oVFsVVnat1";
            // 
            // hardBinColumnComboBox
            // 
            this.hardBinColumnComboBox.FormattingEnabled = true;
            this.hardBinColumnComboBox.Items.AddRange(new object[] {
            resources.GetString("i3pDvjgcol.Items"),
            resources.GetString("i3pDvjgcol.Items1"),
            resources.GetString("i3pDvjgcol.Items2"),
            resources.GetString("i3pDvjgcol.Items3"),
            resources.GetString("i3pDvjgcol.Items4"),
            resources.GetString("i3pDvjgcol.Items5"),
            resources.GetString("i3pDvjgcol.Items6"),
            resources.GetString("i3pDvjgcol.Items7"),
            resources.GetString("i3pDvjgcol.Items8")});
            resources.ApplyResources(this.hardBinColumnComboBox, "i3pDvjgcol");
            this.hardBinColumnComboBox.Name = "i3pDvjgcol";
            this.hardBinColumnComboBox.SelectedIndexChanged += new System.EventHandler(this.HardBinColumnComboBox_SelectedIndexChanged);
            // 
            // hardBinColumnLabel
            // 
            resources.ApplyResources(this.hardBinColumnLabel, "DZGDtWMreT");
            this.hardBinColumnLabel.Name = "DZGDtWMreT";
            // 
            // yCoordColumnComboBox
            // 
            this.yCoordColumnComboBox.FormattingEnabled = true;
            this.yCoordColumnComboBox.Items.AddRange(new object[] {
            resources.GetString("KnGDzMv3cw.Items"),
            resources.GetString("KnGDzMv3cw.Items1"),
            resources.GetString("KnGDzMv3cw.Items2"),
            resources.GetString("KnGDzMv3cw.Items3"),
            resources.GetString("KnGDzMv3cw.Items4"),
            resources.GetString("KnGDzMv3cw.Items5"),
            resources.GetString("KnGDzMv3cw.Items6"),
            resources.GetString("KnGDzMv3cw.Items7"),
            resources.GetString("KnGDzMv3cw.Items8")});
            resources.ApplyResources(this.yCoordColumnComboBox, "KnGDzMv3cw");
            this.yCoordColumnComboBox.Name = "KnGDzMv3cw";
            this.yCoordColumnComboBox.SelectedIndexChanged += new System.EventHandler(this.YCoordColumnComboBox_SelectedIndexChanged);
            // 
            // yCoordColumnLabel
            // 
            resources.ApplyResources(this.yCoordColumnLabel, "c4gsb3pxnF");
            this.yCoordColumnLabel.Name = "c4gsb3pxnF";
            // 
            // xCoordColumnComboBox
            // 
            this.xCoordColumnComboBox.FormattingEnabled = true;
            this.xCoordColumnComboBox.Items.AddRange(new object[] {
            resources.GetString("lBKs52hJ8b.Items"),
            resources.GetString("lBKs52hJ8b.Items1"),
            resources.GetString("lBKs52hJ8b.Items2"),
            resources.GetString("lBKs52hJ8b.Items3"),
            resources.GetString("lBKs52hJ8b.Items4"),
            resources.GetString("lBKs52hJ8b.Items5"),
            resources.GetString("lBKs52hJ8b.Items6"),
            resources.GetString("lBKs52hJ8b.Items7"),
            resources.GetString("lBKs52hJ8b.Items8")});
            resources.ApplyResources(this.xCoordColumnComboBox, "lBKs52hJ8b");
            this.xCoordColumnComboBox.Name = "lBKs52hJ8b";
            this.xCoordColumnComboBox.SelectedIndexChanged += new System.EventHandler(this.XCoordColumnComboBox_SelectedIndexChanged);
            // 
            // xCoordColumnLabel
            // 
            resources.ApplyResources(this.xCoordColumnLabel, "hhCsouhV6q");
            this.xCoordColumnLabel.Name = "hhCsouhV6q";
            // 
            // siteNumColumnComboBox
            // 
            this.siteNumColumnComboBox.FormattingEnabled = true;
            this.siteNumColumnComboBox.Items.AddRange(new object[] {
            resources.GetString("H2JDJ62LLm.Items"),
            resources.GetString("H2JDJ62LLm.Items1"),
            resources.GetString("H2JDJ62LLm.Items2"),
            resources.GetString("H2JDJ62LLm.Items3"),
            resources.GetString("H2JDJ62LLm.Items4"),
            resources.GetString("H2JDJ62LLm.Items5"),
            resources.GetString("H2JDJ62LLm.Items6"),
            resources.GetString("H2JDJ62LLm.Items7"),
            resources.GetString("H2JDJ62LLm.Items8")});
            resources.ApplyResources(this.siteNumColumnComboBox, "H2JDJ62LLm");
            this.siteNumColumnComboBox.Name = "H2JDJ62LLm";
            this.siteNumColumnComboBox.SelectedIndexChanged += new System.EventHandler(this.SiteNumColumnComboBox_SelectedIndexChanged);
            // 
            // siteNumColumnLabel
            // 
            resources.ApplyResources(this.siteNumColumnLabel, "mfrDqcR9sG");
            this.siteNumColumnLabel.Name = "mfrDqcR9sG";
            // 
            // partIdColumnComboBox
            // 
            this.partIdColumnComboBox.FormattingEnabled = true;
            this.partIdColumnComboBox.Items.AddRange(new object[] {
            resources.GetString("RZJD6Cq3uo.Items"),
            resources.GetString("RZJD6Cq3uo.Items1"),
            resources.GetString("RZJD6Cq3uo.Items2"),
            resources.GetString("RZJD6Cq3uo.Items3"),
            resources.GetString("RZJD6Cq3uo.Items4"),
            resources.GetString("RZJD6Cq3uo.Items5"),
            resources.GetString("RZJD6Cq3uo.Items6"),
            resources.GetString("RZJD6Cq3uo.Items7"),
            resources.GetString("RZJD6Cq3uo.Items8")});
            resources.ApplyResources(this.partIdColumnComboBox, "RZJD6Cq3uo");
            this.partIdColumnComboBox.Name = "RZJD6Cq3uo";
            this.partIdColumnComboBox.SelectedIndexChanged += new System.EventHandler(this.PartIdColumnComboBox_SelectedIndexChanged);
            // 
            // partIdColumnLabel
            // 
            resources.ApplyResources(this.partIdColumnLabel, "UuGDwBNuis");
            this.partIdColumnLabel.Name = "UuGDwBNuis";
            // 
            // waferIdColumnComboBox
            // 
            this.waferIdColumnComboBox.FormattingEnabled = true;
            this.waferIdColumnComboBox.Items.AddRange(new object[] {
            resources.GetString("V8CDFHhu7T.Items"),
            resources.GetString("V8CDFHhu7T.Items1"),
            resources.GetString("V8CDFHhu7T.Items2"),
            resources.GetString("V8CDFHhu7T.Items3"),
            resources.GetString("V8CDFHhu7T.Items4"),
            resources.GetString("V8CDFHhu7T.Items5"),
            resources.GetString("V8CDFHhu7T.Items6"),
            resources.GetString("V8CDFHhu7T.Items7"),
            resources.GetString("V8CDFHhu7T.Items8")});
            resources.ApplyResources(this.waferIdColumnComboBox, "V8CDFHhu7T");
            this.waferIdColumnComboBox.Name = "V8CDFHhu7T";
            this.waferIdColumnComboBox.SelectedIndexChanged += new System.EventHandler(this.WaferIdColumnComboBox_SelectedIndexChanged);
            // 
            // waferIdColumnLabel
            // 
            resources.ApplyResources(this.waferIdColumnLabel, "rh7DB4nhb8");
            this.waferIdColumnLabel.Name = "rh7DB4nhb8";
            // 
            // lotIdColumnComboBox
            // 
            this.lotIdColumnComboBox.FormattingEnabled = true;
            this.lotIdColumnComboBox.Items.AddRange(new object[] {
            resources.GetString("wDwDj5uCaZ.Items"),
            resources.GetString("wDwDj5uCaZ.Items1"),
            resources.GetString("wDwDj5uCaZ.Items2"),
            resources.GetString("wDwDj5uCaZ.Items3"),
            resources.GetString("wDwDj5uCaZ.Items4"),
            resources.GetString("wDwDj5uCaZ.Items5"),
            resources.GetString("wDwDj5uCaZ.Items6"),
            resources.GetString("wDwDj5uCaZ.Items7"),
            resources.GetString("wDwDj5uCaZ.Items8")});
            resources.ApplyResources(this.lotIdColumnComboBox, "wDwDj5uCaZ");
            this.lotIdColumnComboBox.Name = "wDwDj5uCaZ";
            this.lotIdColumnComboBox.SelectedIndexChanged += new System.EventHandler(this.LotIdColumnComboBox_SelectedIndexChanged);
            // 
            // lotIdColumnLabel
            // 
            resources.ApplyResources(this.lotIdColumnLabel, "k49D9XZJ26");
            this.lotIdColumnLabel.Name = "k49D9XZJ26";
            // 
            // testNameRowComboBox
            // 
            this.testNameRowComboBox.FormattingEnabled = true;
            this.testNameRowComboBox.Items.AddRange(new object[] {
            resources.GetString("vU3DYNQewN.Items"),
            resources.GetString("vU3DYNQewN.Items1"),
            resources.GetString("vU3DYNQewN.Items2"),
            resources.GetString("vU3DYNQewN.Items3"),
            resources.GetString("vU3DYNQewN.Items4"),
            resources.GetString("vU3DYNQewN.Items5"),
            resources.GetString("vU3DYNQewN.Items6"),
            resources.GetString("vU3DYNQewN.Items7"),
            resources.GetString("vU3DYNQewN.Items8")});
            resources.ApplyResources(this.testNameRowComboBox, "vU3DYNQewN");
            this.testNameRowComboBox.Name = "vU3DYNQewN";
            this.testNameRowComboBox.SelectedIndexChanged += new System.EventHandler(this.TestNameRowComboBox_SelectedIndexChanged);
            // 
            // testNameRowLabel
            // 
            resources.ApplyResources(this.testNameRowLabel, "v8dDH19COr");
            this.testNameRowLabel.Name = "v8dDH19COr";
            // 
            // unitRowComboBox
            // 
            this.unitRowComboBox.FormattingEnabled = true;
            this.unitRowComboBox.Items.AddRange(new object[] {
            resources.GetString("q9yDPi2C8U.Items"),
            resources.GetString("q9yDPi2C8U.Items1"),
            resources.GetString("q9yDPi2C8U.Items2"),
            resources.GetString("q9yDPi2C8U.Items3"),
            resources.GetString("q9yDPi2C8U.Items4"),
            resources.GetString("q9yDPi2C8U.Items5"),
            resources.GetString("q9yDPi2C8U.Items6"),
            resources.GetString("q9yDPi2C8U.Items7"),
            resources.GetString("q9yDPi2C8U.Items8"),
            resources.GetString("q9yDPi2C8U.Items9")});
            resources.ApplyResources(this.unitRowComboBox, "q9yDPi2C8U");
            this.unitRowComboBox.Name = "q9yDPi2C8U";
            this.unitRowComboBox.SelectedIndexChanged += new System.EventHandler(this.UnitRowComboBox_SelectedIndexChanged);
            // 
            // unitRowLabel
            // 
            resources.ApplyResources(this.unitRowLabel, "LFVD3K5n65");
            this.unitRowLabel.Name = "LFVD3K5n65";
            // 
            // seriesColumnComboBox
            // 
            this.seriesColumnComboBox.FormattingEnabled = true;
            this.seriesColumnComboBox.Items.AddRange(new object[] {
            resources.GetString("v0jD2rjBX8.Items"),
            resources.GetString("v0jD2rjBX8.Items1"),
            resources.GetString("v0jD2rjBX8.Items2"),
            resources.GetString("v0jD2rjBX8.Items3"),
            resources.GetString("v0jD2rjBX8.Items4"),
            resources.GetString("v0jD2rjBX8.Items5"),
            resources.GetString("v0jD2rjBX8.Items6"),
            resources.GetString("v0jD2rjBX8.Items7"),
            resources.GetString("v0jD2rjBX8.Items8")});
            resources.ApplyResources(this.seriesColumnComboBox, "v0jD2rjBX8");
            this.seriesColumnComboBox.Name = "v0jD2rjBX8";
            this.seriesColumnComboBox.SelectedIndexChanged += new System.EventHandler(this.SeriesColumnComboBox_SelectedIndexChanged);
            // 
            // seriesColumnLabel
            // 
            resources.ApplyResources(this.seriesColumnLabel, "wkoD8XE3UV");
            this.seriesColumnLabel.Name = "wkoD8XE3UV";
            // 
            // testNumberRowComboBox
            // 
            this.testNumberRowComboBox.FormattingEnabled = true;
            this.testNumberRowComboBox.Items.AddRange(new object[] {
            resources.GetString("triDC3RI1t.Items"),
            resources.GetString("triDC3RI1t.Items1"),
            resources.GetString("triDC3RI1t.Items2"),
            resources.GetString("triDC3RI1t.Items3"),
            resources.GetString("triDC3RI1t.Items4"),
            resources.GetString("triDC3RI1t.Items5"),
            resources.GetString("triDC3RI1t.Items6"),
            resources.GetString("triDC3RI1t.Items7"),
            resources.GetString("triDC3RI1t.Items8"),
            resources.GetString("triDC3RI1t.Items9")});
            resources.ApplyResources(this.testNumberRowComboBox, "triDC3RI1t");
            this.testNumberRowComboBox.Name = "triDC3RI1t";
            this.testNumberRowComboBox.SelectedIndexChanged += new System.EventHandler(this.TestNumberRowComboBox_SelectedIndexChanged);
            // 
            // testNumberRowLabel
            // 
            resources.ApplyResources(this.testNumberRowLabel, "CW0DS3jHCK");
            this.testNumberRowLabel.Name = "CW0DS3jHCK";
            // 
            // lslRowComboBox
            // 
            this.lslRowComboBox.FormattingEnabled = true;
            this.lslRowComboBox.Items.AddRange(new object[] {
            resources.GetString("S7mDQj4uQX.Items"),
            resources.GetString("S7mDQj4uQX.Items1"),
            resources.GetString("S7mDQj4uQX.Items2"),
            resources.GetString("S7mDQj4uQX.Items3"),
            resources.GetString("S7mDQj4uQX.Items4"),
            resources.GetString("S7mDQj4uQX.Items5"),
            resources.GetString("S7mDQj4uQX.Items6"),
            resources.GetString("S7mDQj4uQX.Items7"),
            resources.GetString("S7mDQj4uQX.Items8"),
            resources.GetString("S7mDQj4uQX.Items9")});
            resources.ApplyResources(this.lslRowComboBox, "S7mDQj4uQX");
            this.lslRowComboBox.Name = "S7mDQj4uQX";
            this.lslRowComboBox.SelectedIndexChanged += new System.EventHandler(this.LslRowComboBox_SelectedIndexChanged);
            // 
            // lslRowLabel
            // 
            resources.ApplyResources(this.lslRowLabel, "i3IDAMc6A7");
            this.lslRowLabel.Name = "i3IDAMc6A7";
            // 
            // uslRowComboBox
            // 
            this.uslRowComboBox.FormattingEnabled = true;
            this.uslRowComboBox.Items.AddRange(new object[] {
            resources.GetString("SpjDKpLQmV.Items"),
            resources.GetString("SpjDKpLQmV.Items1"),
            resources.GetString("SpjDKpLQmV.Items2"),
            resources.GetString("SpjDKpLQmV.Items3"),
            resources.GetString("SpjDKpLQmV.Items4"),
            resources.GetString("SpjDKpLQmV.Items5"),
            resources.GetString("SpjDKpLQmV.Items6"),
            resources.GetString("SpjDKpLQmV.Items7"),
            resources.GetString("SpjDKpLQmV.Items8"),
            resources.GetString("SpjDKpLQmV.Items9")});
            resources.ApplyResources(this.uslRowComboBox, "SpjDKpLQmV");
            this.uslRowComboBox.Name = "SpjDKpLQmV";
            this.uslRowComboBox.SelectedIndexChanged += new System.EventHandler(this.UslRowComboBox_SelectedIndexChanged);
            // 
            // uslRowLabel
            // 
            resources.ApplyResources(this.uslRowLabel, "i4tD0DbCrI");
            this.uslRowLabel.Name = "i4tD0DbCrI";
            // 
            // headerRowComboBox
            // 
            this.headerRowComboBox.FormattingEnabled = true;
            this.headerRowComboBox.Items.AddRange(new object[] {
            resources.GetString("WnfDOmQAoW.Items"),
            resources.GetString("WnfDOmQAoW.Items1"),
            resources.GetString("WnfDOmQAoW.Items2"),
            resources.GetString("WnfDOmQAoW.Items3"),
            resources.GetString("WnfDOmQAoW.Items4"),
            resources.GetString("WnfDOmQAoW.Items5"),
            resources.GetString("WnfDOmQAoW.Items6"),
            resources.GetString("WnfDOmQAoW.Items7"),
            resources.GetString("WnfDOmQAoW.Items8")});
            resources.ApplyResources(this.headerRowComboBox, "WnfDOmQAoW");
            this.headerRowComboBox.Name = "WnfDOmQAoW";
            this.headerRowComboBox.SelectedIndexChanged += new System.EventHandler(this.HeaderRowComboBox_SelectedIndexChanged);
            // 
            // headerRowLabel
            // 
            resources.ApplyResources(this.headerRowLabel, "FfmDkXVBiU");
            this.headerRowLabel.Name = "FfmDkXVBiU";
            // 
            // titleLabel
            // 
            resources.ApplyResources(this.titleLabel, "SQrDR4nKQ1");
            this.titleLabel.Name = "SQrDR4nKQ1";
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.statusLabel});
            resources.ApplyResources(this.statusStrip, "n1asUuMtdT");
            this.statusStrip.Name = "n1asUuMtdT";
            // 
            // statusLabel
            // 
            this.statusLabel.Name = "fRksWDh160";
            resources.ApplyResources(this.statusLabel, "fRksWDh160");
            // 
            // gridPanel
            // 
            this.gridPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.gridPanel.Controls.Add(this.dataGridView);
            this.gridPanel.Controls.Add(this.statusStrip);
            resources.ApplyResources(this.gridPanel, "oDdsie8vh2");
            this.gridPanel.Name = "oDdsie8vh2";
            // 
            // dataGridView
            // 
            this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            resources.ApplyResources(this.dataGridView, "B4CsmM4q0Y");
            this.dataGridView.Name = "B4CsmM4q0Y";
            this.dataGridView.RowTemplate.Height = 23;
            this.dataGridView.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.Grid_CellMouseClick);
            // 
            // rowContextMenu
            // 
            this.rowContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.markHeaderRowMenuItem,
            this.rowMenuSeparator1,
            this.markTestNumberRowMenuItem,
            this.markTestNameRowMenuItem,
            this.rowMenuSeparator2,
            this.markUslRowMenuItem,
            this.markLslRowMenuItem,
            this.markUnitRowMenuItem,
            this.rowMenuSeparator3,
            this.clearRowMenuItem});
            this.rowContextMenu.Name = "contextMenuStrip1";
            resources.ApplyResources(this.rowContextMenu, "contextMenuStrip1");
            // 
            // markHeaderRowMenuItem
            // 
            this.markHeaderRowMenuItem.Image = global::Ixranix.Properties.Resources.icons8_header_48;
            this.markHeaderRowMenuItem.Name = "gqLsTbgFrR";
            resources.ApplyResources(this.markHeaderRowMenuItem, "gqLsTbgFrR");
            this.markHeaderRowMenuItem.Click += new System.EventHandler(this.MarkHeaderRow_Click);
            // 
            // rowMenuSeparator1
            // 
            this.rowMenuSeparator1.Name = "t6ZsGq465B";
            resources.ApplyResources(this.rowMenuSeparator1, "t6ZsGq465B");
            // 
            // markTestNumberRowMenuItem
            // 
            this.markTestNumberRowMenuItem.Image = global::Ixranix.Properties.Resources.icons8_TNum_48;
            this.markTestNumberRowMenuItem.Name = "oJos7RrFPN";
            resources.ApplyResources(this.markTestNumberRowMenuItem, "oJos7RrFPN");
            this.markTestNumberRowMenuItem.Click += new System.EventHandler(this.MarkTestNumberRow_Click);
            // 
            // markTestNameRowMenuItem
            // 
            this.markTestNameRowMenuItem.Image = global::Ixranix.Properties.Resources.icons8_TName_48;
            this.markTestNameRowMenuItem.Name = "r7rsIB6gd5";
            resources.ApplyResources(this.markTestNameRowMenuItem, "r7rsIB6gd5");
            this.markTestNameRowMenuItem.Click += new System.EventHandler(this.MarkTestNameRow_Click);
            // 
            // rowMenuSeparator2
            // 
            this.rowMenuSeparator2.Name = "JP3safTFj6";
            resources.ApplyResources(this.rowMenuSeparator2, "JP3safTFj6");
            // 
            // markUslRowMenuItem
            // 
            this.markUslRowMenuItem.Image = global::Ixranix.Properties.Resources.icons8_USL_48;
            this.markUslRowMenuItem.Name = "uhusZRn1H9";
            resources.ApplyResources(this.markUslRowMenuItem, "uhusZRn1H9");
            this.markUslRowMenuItem.Click += new System.EventHandler(this.MarkUslRow_Click);
            // 
            // markLslRowMenuItem
            // 
            this.markLslRowMenuItem.Image = global::Ixranix.Properties.Resources.icons8_LSL_48;
            this.markLslRowMenuItem.Name = "b9FsXPRZn5";
            resources.ApplyResources(this.markLslRowMenuItem, "b9FsXPRZn5");
            this.markLslRowMenuItem.Click += new System.EventHandler(this.MarkLslRow_Click);
            // 
            // markUnitRowMenuItem
            // 
            this.markUnitRowMenuItem.Image = global::Ixranix.Properties.Resources.icons8_Unit_48;
            this.markUnitRowMenuItem.Name = "Rf3sMj1PsX";
            resources.ApplyResources(this.markUnitRowMenuItem, "Rf3sMj1PsX");
            this.markUnitRowMenuItem.Click += new System.EventHandler(this.MarkUnitRow_Click);
            // 
            // rowMenuSeparator3
            // 
            this.rowMenuSeparator3.Name = "bFcs0LuAop";
            resources.ApplyResources(this.rowMenuSeparator3, "bFcs0LuAop");
            // 
            // clearRowMenuItem
            // 
            this.clearRowMenuItem.Name = "aDBsPIowma";
            resources.ApplyResources(this.clearRowMenuItem, "aDBsPIowma");
            this.clearRowMenuItem.Click += new System.EventHandler(this.ClearRow_Click);
            // 
            // columnContextMenu
            // 
            this.columnContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.markSeriesColumnMenuItem,
            this.markSecondSeriesColumnMenuItem,
            this.columnMenuSeparator1,
            this.markLotIdColumnMenuItem,
            this.markWaferIdColumnMenuItem,
            this.markPartIdColumnMenuItem,
            this.markSiteNumColumnMenuItem,
            this.markXCoordColumnMenuItem,
            this.markYCoordColumnMenuItem,
            this.markHardBinColumnMenuItem,
            this.markSoftBinColumnMenuItem,
            this.markPassFailColumnMenuItem,
            this.markTestTimeColumnMenuItem,
            this.columnMenuSeparator2,
            this.clearColumnMenuItem});
            this.columnContextMenu.Name = "contextMenuStrip2";
            resources.ApplyResources(this.columnContextMenu, "contextMenuStrip2");
            // 
            // markSeriesColumnMenuItem
            // 
            this.markSeriesColumnMenuItem.Image = global::Ixranix.Properties.Resources.icons8_Series1_48;
            this.markSeriesColumnMenuItem.Name = "KWPsfg1i9X";
            resources.ApplyResources(this.markSeriesColumnMenuItem, "KWPsfg1i9X");
            this.markSeriesColumnMenuItem.Click += new System.EventHandler(this.MarkSeriesColumn_Click);
            // 
            // markSecondSeriesColumnMenuItem
            // 
            resources.ApplyResources(this.markSecondSeriesColumnMenuItem, "KmbsDGE9jo");
            this.markSecondSeriesColumnMenuItem.Image = global::Ixranix.Properties.Resources.icons8_Series2_48;
            this.markSecondSeriesColumnMenuItem.Name = "KmbsDGE9jo";
            this.markSecondSeriesColumnMenuItem.Click += new System.EventHandler(this.MarkSecondSeriesColumn_Click);
            // 
            // columnMenuSeparator1
            // 
            this.columnMenuSeparator1.Name = "yaBsuacx1I";
            resources.ApplyResources(this.columnMenuSeparator1, "yaBsuacx1I");
            // 
            // markLotIdColumnMenuItem
            // 
            this.markLotIdColumnMenuItem.Image = global::Ixranix.Properties.Resources.icons8_Lot_48;
            this.markLotIdColumnMenuItem.Name = "UrpsswqMpi";
            resources.ApplyResources(this.markLotIdColumnMenuItem, "UrpsswqMpi");
            this.markLotIdColumnMenuItem.Click += new System.EventHandler(this.MarkLotIdColumn_Click);
            // 
            // markWaferIdColumnMenuItem
            // 
            this.markWaferIdColumnMenuItem.Image = global::Ixranix.Properties.Resources.icons8_Wafer_48;
            this.markWaferIdColumnMenuItem.Name = "zXbse6Kmva";
            resources.ApplyResources(this.markWaferIdColumnMenuItem, "zXbse6Kmva");
            this.markWaferIdColumnMenuItem.Click += new System.EventHandler(this.MarkWaferIdColumn_Click);
            // 
            // markPartIdColumnMenuItem
            // 
            this.markPartIdColumnMenuItem.Image = global::Ixranix.Properties.Resources.icons8_PartId_48;
            this.markPartIdColumnMenuItem.Name = "FSIs4y2x5a";
            resources.ApplyResources(this.markPartIdColumnMenuItem, "FSIs4y2x5a");
            this.markPartIdColumnMenuItem.Click += new System.EventHandler(this.MarkPartIdColumn_Click);
            // 
            // markSiteNumColumnMenuItem
            // 
            this.markSiteNumColumnMenuItem.Image = global::Ixranix.Properties.Resources.icons8_SiteNum_48;
            this.markSiteNumColumnMenuItem.Name = "yXPsE1Vuqk";
            resources.ApplyResources(this.markSiteNumColumnMenuItem, "yXPsE1Vuqk");
            this.markSiteNumColumnMenuItem.Click += new System.EventHandler(this.MarkSiteNumColumn_Click);
            // 
            // markXCoordColumnMenuItem
            // 
            this.markXCoordColumnMenuItem.Image = global::Ixranix.Properties.Resources.icons8_XCoord_48;
            this.markXCoordColumnMenuItem.Name = "wOSsdVLpb9";
            resources.ApplyResources(this.markXCoordColumnMenuItem, "wOSsdVLpb9");
            this.markXCoordColumnMenuItem.Click += new System.EventHandler(this.MarkXCoordColumn_Click);
            // 
            // markYCoordColumnMenuItem
            // 
            this.markYCoordColumnMenuItem.Image = global::Ixranix.Properties.Resources.icons8_YCoord_48;
            this.markYCoordColumnMenuItem.Name = "NyjsxIEYdx";
            resources.ApplyResources(this.markYCoordColumnMenuItem, "NyjsxIEYdx");
            this.markYCoordColumnMenuItem.Click += new System.EventHandler(this.MarkYCoordColumn_Click);
            // 
            // markHardBinColumnMenuItem
            // 
            this.markHardBinColumnMenuItem.Image = global::Ixranix.Properties.Resources.icons8_HBin_48;
            this.markHardBinColumnMenuItem.Name = "TY3sOMNSbK";
            resources.ApplyResources(this.markHardBinColumnMenuItem, "TY3sOMNSbK");
            this.markHardBinColumnMenuItem.Click += new System.EventHandler(this.MarkHardBinColumn_Click);
            // 
            // markSoftBinColumnMenuItem
            // 
            this.markSoftBinColumnMenuItem.Image = global::Ixranix.Properties.Resources.icons8_SBin_48;
            this.markSoftBinColumnMenuItem.Name = "PFdsktZPqP";
            resources.ApplyResources(this.markSoftBinColumnMenuItem, "PFdsktZPqP");
            this.markSoftBinColumnMenuItem.Click += new System.EventHandler(this.MarkSoftBinColumn_Click);
            // 
            // markPassFailColumnMenuItem
            // 
            this.markPassFailColumnMenuItem.Image = global::Ixranix.Properties.Resources.icons8_PF_48;
            this.markPassFailColumnMenuItem.Name = "gmNsQ4pJJX";
            resources.ApplyResources(this.markPassFailColumnMenuItem, "gmNsQ4pJJX");
            this.markPassFailColumnMenuItem.Click += new System.EventHandler(this.MarkPassFailColumn_Click);
            // 
            // markTestTimeColumnMenuItem
            // 
            this.markTestTimeColumnMenuItem.Image = global::Ixranix.Properties.Resources.icons8_TT_48;
            this.markTestTimeColumnMenuItem.Name = "UOGsRNsiyB";
            resources.ApplyResources(this.markTestTimeColumnMenuItem, "UOGsRNsiyB");
            this.markTestTimeColumnMenuItem.Click += new System.EventHandler(this.MarkTestTimeColumn_Click);
            // 
            // columnMenuSeparator2
            // 
            this.columnMenuSeparator2.Name = "kh9s3xMh7C";
            resources.ApplyResources(this.columnMenuSeparator2, "kh9s3xMh7C");
            // 
            // clearColumnMenuItem
            // 
            this.clearColumnMenuItem.Name = "f65s2VccEn";
            resources.ApplyResources(this.clearColumnMenuItem, "f65s2VccEn");
            this.clearColumnMenuItem.Click += new System.EventHandler(this.ClearColumn_Click);
            // 
            // GeneralCsvLoaderFrm
            // 
            this.AcceptButton = this.okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gridPanel);
            this.Controls.Add(this.settingsPanel);
            this.Name = "GeneralCsvLoaderFrm";
            this.Load += new System.EventHandler(this.GeneralCsvLoaderFrm_Load);
            this.settingsPanel.ResumeLayout(false);
            this.settingsPanel.PerformLayout();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.gridPanel.ResumeLayout(false);
            this.gridPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            this.rowContextMenu.ResumeLayout(false);
            this.columnContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        /// <summary>
        /// Holds the two context menus, which are created with this container, so Dispose releases
        /// them.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Hosts every role combo and label plus the OK and Cancel buttons.
        /// </summary>
        private System.Windows.Forms.Panel settingsPanel;
        private System.Windows.Forms.Label titleLabel;
        /// <summary>
        /// The header, test-number and test-name row combos detach and reattach one another's
        /// handlers. Wiring a new handler to them needs the same detach and reattach steps.
        /// </summary>
        private System.Windows.Forms.ComboBox headerRowComboBox;
        private System.Windows.Forms.Label headerRowLabel;
        private System.Windows.Forms.ComboBox lslRowComboBox;
        private System.Windows.Forms.Label lslRowLabel;
        private System.Windows.Forms.ComboBox uslRowComboBox;
        private System.Windows.Forms.Label uslRowLabel;
        private System.Windows.Forms.ComboBox unitRowComboBox;
        private System.Windows.Forms.Label unitRowLabel;
        /// <summary>
        /// The series combo's handler sets the General format, while the lot-ID, wafer-ID and
        /// part-ID handlers set SemiTest.
        /// </summary>
        private System.Windows.Forms.ComboBox seriesColumnComboBox;
        private System.Windows.Forms.Label seriesColumnLabel;
        private System.Windows.Forms.ComboBox testNumberRowComboBox;
        private System.Windows.Forms.Label testNumberRowLabel;
        private System.Windows.Forms.ComboBox testNameRowComboBox;
        private System.Windows.Forms.Label testNameRowLabel;
        private System.Windows.Forms.ComboBox waferIdColumnComboBox;
        private System.Windows.Forms.Label waferIdColumnLabel;
        private System.Windows.Forms.ComboBox lotIdColumnComboBox;
        private System.Windows.Forms.Label lotIdColumnLabel;
        private System.Windows.Forms.ComboBox partIdColumnComboBox;
        private System.Windows.Forms.Label partIdColumnLabel;
        private System.Windows.Forms.ComboBox siteNumColumnComboBox;
        private System.Windows.Forms.Label siteNumColumnLabel;
        private System.Windows.Forms.ComboBox hardBinColumnComboBox;
        private System.Windows.Forms.Label hardBinColumnLabel;
        private System.Windows.Forms.ComboBox yCoordColumnComboBox;
        private System.Windows.Forms.Label yCoordColumnLabel;
        private System.Windows.Forms.ComboBox xCoordColumnComboBox;
        private System.Windows.Forms.Label xCoordColumnLabel;
        private System.Windows.Forms.Panel separatorPanel2;
        private System.Windows.Forms.ComboBox softBinColumnComboBox;
        private System.Windows.Forms.Label softBinColumnLabel;
        private System.Windows.Forms.ComboBox testTimeColumnComboBox;
        private System.Windows.Forms.Label testTimeColumnLabel;
        private System.Windows.Forms.ComboBox passFailColumnComboBox;
        private System.Windows.Forms.Label passFailColumnLabel;
        private System.Windows.Forms.StatusStrip statusStrip;
        /// <summary>
        /// Shows the render time after Load and the last paste warning. Each new message replaces
        /// the previous one.
        /// </summary>
        private System.Windows.Forms.ToolStripStatusLabel statusLabel;
        private System.Windows.Forms.Panel gridPanel;
        /// <summary>
        /// The form's only grid. SetupGrid, BindTableToGrid and the role helpers all act on it.
        /// </summary>
        private System.Windows.Forms.DataGridView dataGridView;
        private System.Windows.Forms.Panel separatorPanel1;
        private System.Windows.Forms.ComboBox secondSeriesColumnComboBox;
        private System.Windows.Forms.Label secondSeriesColumnLabel;
        /// <summary>
        /// Opened from Grid_CellMouseClick on a right-click of a row header. Its items act on
        /// contextRowIndex.
        /// </summary>
        private System.Windows.Forms.ContextMenuStrip rowContextMenu;
        private System.Windows.Forms.ToolStripMenuItem markHeaderRowMenuItem;
        private System.Windows.Forms.ToolStripMenuItem markUslRowMenuItem;
        private System.Windows.Forms.ToolStripMenuItem markLslRowMenuItem;
        private System.Windows.Forms.ToolStripMenuItem markUnitRowMenuItem;
        private System.Windows.Forms.ToolStripSeparator rowMenuSeparator1;
        private System.Windows.Forms.ToolStripMenuItem markTestNumberRowMenuItem;
        private System.Windows.Forms.ToolStripMenuItem markTestNameRowMenuItem;
        private System.Windows.Forms.ToolStripSeparator rowMenuSeparator2;
        /// <summary>
        /// Opened on a right-click of a column header. Its items act on contextColumnIndex.
        /// </summary>
        private System.Windows.Forms.ContextMenuStrip columnContextMenu;
        private System.Windows.Forms.ToolStripMenuItem markSeriesColumnMenuItem;
        private System.Windows.Forms.ToolStripMenuItem markSecondSeriesColumnMenuItem;
        private System.Windows.Forms.ToolStripMenuItem markLotIdColumnMenuItem;
        private System.Windows.Forms.ToolStripMenuItem markWaferIdColumnMenuItem;
        private System.Windows.Forms.ToolStripMenuItem markPartIdColumnMenuItem;
        private System.Windows.Forms.ToolStripMenuItem markSiteNumColumnMenuItem;
        private System.Windows.Forms.ToolStripMenuItem markXCoordColumnMenuItem;
        private System.Windows.Forms.ToolStripSeparator columnMenuSeparator1;
        private System.Windows.Forms.ToolStripMenuItem markYCoordColumnMenuItem;
        private System.Windows.Forms.ToolStripMenuItem markTestTimeColumnMenuItem;
        private System.Windows.Forms.ToolStripMenuItem markHardBinColumnMenuItem;
        private System.Windows.Forms.ToolStripMenuItem markSoftBinColumnMenuItem;
        private System.Windows.Forms.ToolStripMenuItem markPassFailColumnMenuItem;
        /// <summary>
        /// Closes the form with DialogResult Cancel. Roles already set stay in DataConfig.
        /// </summary>
        private System.Windows.Forms.Button cancelButton;
        /// <summary>
        /// Also the form's AcceptButton, so Enter closes the dialog with DialogResult OK.
        /// </summary>
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.ToolStripSeparator rowMenuSeparator3;
        private System.Windows.Forms.ToolStripMenuItem clearRowMenuItem;
        private System.Windows.Forms.ToolStripSeparator columnMenuSeparator2;
        private System.Windows.Forms.ToolStripMenuItem clearColumnMenuItem;

        #endregion forms ui designer
    }
}
