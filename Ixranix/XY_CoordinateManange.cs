/*
 * Lets the user choose which data columns hold the X and Y coordinates and an optional index,
 * optionally cuts each coordinate value by a regex split or a fixed-position substring, writes the
 * results into the shared raw and result tables, and then appends wafer records. Picking moves an
 * entry out of the shared pick list into a text box, and the clear buttons move it back. The check
 * boxes and the split and substring boxes drive a live preview built from the first raw row, and a
 * non-empty preview is what turns cutting on for the update. Set calls UpdateRawDataCoordInfo,
 * which reads those settings again, rewrites every raw and result row, adds wafer rows per lot and
 * closes the dialog. All data lives in static members of Form1, so the test info, raw and result
 * tables must be loaded before the dialog is shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Data;

namespace Ixranix
{
    /// <summary>
    /// Dialog that maps chosen test columns onto the X, Y and index columns of the loaded raw and
    /// result rows, then adds wafer records per lot. A list entry has the form
    /// "PatternNo-UtilityName-TestNo", and the data column it stands for is named "Col" plus the
    /// text after the last '-'.
    /// </summary>
    public class XY_CoordinateManange : Form
    {
        /// <summary>
        /// Entries that are not currently picked as X, Y or index. Picking removes the entry and
        /// clearing adds it back, so the same entry cannot fill two roles at once.
        /// </summary>
        private System.Collections.Generic.List<string> testList;

        /// <summary>
        /// The list the list box shows after a filter or a pick. It is rebuilt as a copy of
        /// testList after every pick and clear, so any active filter text is no longer applied to
        /// it.
        /// </summary>
        private System.Collections.Generic.List<string> filterList;

        /// <summary>
        /// Data column for X, or "" when none is chosen. It is set by the X pick and reset by the X
        /// clear.
        /// </summary>
        private string xColumnName;

        private string yColumnName;

        /// <summary>
        /// Optional data column whose value is copied into Form1.Index_Col. With "" no index is
        /// copied and every lot gets a single wafer record.
        /// </summary>
        private string indexColumnName;

        /// <summary>
        /// Set to null in the constructor and not assigned in InitializeComponent, so Dispose has
        /// nothing extra to release here.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private Panel panel1;

        /// <summary>
        /// Shows the entry picked for X. A non-empty value blocks a second X pick.
        /// </summary>
        private TextBox textBox1;

        /// <summary>
        /// Shows the entry picked for Y, and blocks a second Y pick the same way.
        /// </summary>
        private TextBox textBox2;

        private Label label1;

        private Label label2;

        private Label label3;

        private Button button1;

        private Button button2;

        /// <summary>
        /// Filter text for the list box.
        /// </summary>
        private TextBox textBox5;

        private Button button3;

        /// <summary>
        /// Turns on splitting for X. It is exclusive with checkBox2 and enables panel2.
        /// </summary>
        private CheckBox checkBox1;

        private Panel panel2;

        private Panel panel3;

        /// <summary>
        /// Turns on the substring cut for X. It is exclusive with checkBox1 and enables panel3.
        /// </summary>
        private CheckBox checkBox2;

        /// <summary>
        /// Turns on the substring cut for Y and enables panel4.
        /// </summary>
        private CheckBox checkBox4;

        /// <summary>
        /// Turns on splitting for Y and enables panel5.
        /// </summary>
        private CheckBox checkBox3;

        private Button ExitButton;

        private Button SetButton;

        private Button button4;

        private Button button5;

        private Label label4;

        /// <summary>
        /// Split index for X. It must be digits only.
        /// </summary>
        private TextBox textBox8;

        private Label label5;

        /// <summary>
        /// Splitter text for X.
        /// </summary>
        private TextBox textBox7;

        private Label label6;

        private Label label7;

        /// <summary>
        /// Substring length for X.
        /// </summary>
        private TextBox textBox4;

        private Label label8;

        /// <summary>
        /// Substring start for X.
        /// </summary>
        private TextBox textBox3;

        private Label label9;

        private Panel panel4;

        private Label label14;

        /// <summary>
        /// Substring length for Y.
        /// </summary>
        private TextBox textBox10;

        private Label label15;

        /// <summary>
        /// Substring start for Y.
        /// </summary>
        private TextBox textBox9;

        private Label label16;

        private Panel panel5;

        private Label label10;

        /// <summary>
        /// Split index for Y.
        /// </summary>
        private TextBox textBox6;

        private Label label11;

        private TextBox ySplitterTextBox;

        private Label label12;

        /// <summary>
        /// List of pickable entries. It is bound either to testList or to filterList.
        /// </summary>
        private ListBox CM_DataShow;

        /// <summary>
        /// Sample X value taken from the first raw row.
        /// </summary>
        private TextBox textBox11;

        /// <summary>
        /// Preview of the cut X value. UpdateRawDataCoordInfo treats a non-empty preview as the
        /// signal to cut X.
        /// </summary>
        private TextBox textBox12;

        private Label label13;

        private Label label17;

        /// <summary>
        /// Preview of the cut Y value, used the same way for Y.
        /// </summary>
        private TextBox textBox13;

        /// <summary>
        /// Sample Y value taken from the first raw row.
        /// </summary>
        private TextBox textBox14;

        /// <summary>
        /// Shows the entry picked for the index.
        /// </summary>
        private TextBox textBox15;

        private Label label18;

        private Button button6;

        private Button button7;

        /// <summary>
        /// Writes short X and Y coordinates, and optionally an index, into every row of the current
        /// raw table and of its matching result table. It then appends wafer rows for each lot. For
        /// each value the cut is applied first (split or substring, never both), and the cut text
        /// is then parsed. Nothing happens to the tables unless both X and Y are chosen.
        /// </summary>
        protected void UpdateRawDataCoordInfo()
        {
            // Cut settings for X and Y. They stay at their off defaults unless a preview box is
            // non-empty and the matching check box is ticked.
            bool splitX = false;

            bool substringX = false;

            string xSplitter = "";

            int xSplitIndex = 0;

            int xStart = 0;

            int xLength = 0;

            bool splitY = false;

            bool substringY = false;

            string ySplitter = "";

            int ySplitIndex = 0;

            int yStart = 0;

            int yLength = 0;

            // The X cut settings are read only when the preview box for the cut X value is
            // non-empty. Unchecking either cut option clears that box, so the raw column value is
            // then used as it is.
            if (textBox12.Text != "")
            {
                // Split is checked before substring. The check box handlers keep the two
                // exclusive, so at most one of them is ticked here.
                if (checkBox1.Checked)
                {

                    splitX = true;

                    xSplitter = textBox7.Text.Trim();

                    // The split index was checked as digits-only in the preview handler, but the
                    // box is parsed again here as it stands when Set is pressed.
                    xSplitIndex = int.Parse(textBox8.Text.Trim());
                }
                else
                {

                    if (checkBox2.Checked)
                    {

                        substringX = true;

                        // Start and length are parsed again from their boxes. A blank or non-digit
                        // box throws here, even though the preview was accepted earlier.
                        xStart = int.Parse(textBox3.Text.Trim());

                        xLength = int.Parse(textBox4.Text.Trim());
                    }
                }
            }

            // The Y settings follow the same rule, gated on the Y preview box.
            if (textBox13.Text != "")
            {
                if (checkBox3.Checked)
                {

                    splitY = true;

                    ySplitter = ySplitterTextBox.Text.Trim();

                    ySplitIndex = int.Parse(textBox6.Text.Trim());
                }
                else
                {

                    if (checkBox4.Checked)
                    {

                        substringY = true;

                        yStart = int.Parse(textBox9.Text.Trim());

                        yLength = int.Parse(textBox10.Text.Trim());
                    }
                }
            }

            // Both column names must be set. The field initialisers and the clear buttons use "",
            // never null, for "not chosen".
            if (xColumnName != "" && yColumnName != "")
            {

                foreach (DataRow dataRow in Form1.CurrentRawdataTable.Rows)
                {

                    // A null cell gives DBNull, whose ToString is "". An empty value is then
                    // skipped below, and the row keeps its old coordinate.
                    string text = dataRow[xColumnName].ToString();

                    if (splitX)
                    {

                        // The same splitter and index are applied to every row. For example,
                        // "12_7" split on "_" with index 1 gives "7".
                        text = SplitPiece(text, xSplitter, xSplitIndex);
                    }

                    if (substringX)
                    {

                        // A value too short for the cut yields "". For example, start 3 and length
                        // 4 on "A12" gives "", so the row is left unchanged.
                        text = CutPiece(text, xStart, xLength);
                    }

                    // An empty value leaves that row's existing coordinate untouched instead of
                    // writing a default.
                    if (text != "")
                    {

                        // The value is parsed as float and then truncated toward zero into a
                        // short. For example, "12.7" becomes 12 and "-3.9" becomes -3.
                        short x2 = (short)float.Parse(text);

                        // The coordinate is written as a short into the shared X column.
                        dataRow[Form1.X_Coordinate] = x2;
                    }

                    // Y is handled exactly like X, using its own settings.
                    string text2 = dataRow[yColumnName].ToString();

                    if (splitY)
                    {

                        text2 = SplitPiece(text2, ySplitter, ySplitIndex);
                    }

                    if (substringY)
                    {

                        text2 = CutPiece(text2, yStart, yLength);
                    }

                    if (text2 != "")
                    {

                        short y7 = (short)float.Parse(text2);

                        dataRow[Form1.Y_Coordinate] = y7;
                    }

                    // The index value is copied across unchanged, with no splitting or substring
                    // cut.
                    if (indexColumnName != "")
                    {

                        dataRow[Form1.Index_Col] = dataRow[indexColumnName];
                    }
                }

                // The same cut rules are applied to the result table at the current raw table
                // position, so both tables get matching coordinates.
                foreach (DataRow dataRow2 in Form1.DataStore.ResultDataTables.Tables[Form1.CurrentRawTableIndex].Rows)
                {

                    // The result table uses the same source column names as the raw table, so
                    // those columns must exist in both tables.
                    string text3 = dataRow2[xColumnName].ToString();

                    if (splitX)
                    {

                        text3 = SplitPiece(text3, xSplitter, xSplitIndex);
                    }

                    if (substringX)
                    {

                        text3 = CutPiece(text3, xStart, xLength);
                    }

                    if (text3 != "")
                    {

                        short x5 = (short)float.Parse(text3);

                        dataRow2[Form1.X_Coordinate] = x5;
                    }

                    string text4 = dataRow2[yColumnName].ToString();

                    if (splitY)
                    {

                        text4 = SplitPiece(text4, ySplitter, ySplitIndex);
                    }

                    if (substringY)
                    {

                        text4 = CutPiece(text4, yStart, yLength);
                    }

                    if (text4 != "")
                    {

                        short y8 = (short)float.Parse(text4);

                        dataRow2[Form1.Y_Coordinate] = y8;
                    }

                    if (indexColumnName != "")
                    {

                        dataRow2[Form1.Index_Col] = dataRow2[indexColumnName];
                    }
                }

                // Runs once for each distinct lot index found in the raw table.
                foreach (int num in (from dr in Form1.CurrentRawdataTable.AsEnumerable()
                                     select dr.Field<int>(Form1.Lot_No_Index)).Distinct())
                {

                    // A long copy of the lot index, used to build the Select filter text.
                    long gg = num;

                    // The distinct index values of this lot's rows; each gets one wafer record.
                    // Rows with a null index are skipped.
                    List<string> list = (from dr in Form1.CurrentRawdataTable.AsEnumerable()
                                         where dr.Field<int>(Form1.Lot_No_Index) == num && dr.Field<string>(Form1.Index_Col) != null
                                         select dr.Field<string>(Form1.Index_Col)).Distinct<string>().ToList<string>();

                    // A lot whose rows carry no index value still gets exactly one wafer record in
                    // the else branch.
                    if (list.Count > 0)
                    {

                        foreach (string text5 in list)
                        {

                            // One wafer row per distinct index value in this lot. For example,
                            // index values "1", "2" and "2" give two rows.
                            System.Data.DataRow dataRow4 = Form1.DataStore.WaferInfoTable.NewRow();

                            // The wafer number is the row count before this row is added, so
                            // numbers continue on from the existing rows. If 5 rows already exist,
                            // the new ones get 5, 6, and so on.
                            dataRow4[Form1.Wafer_No] = Form1.DataStore.WaferInfoTable.Rows.Count;

                            dataRow4[Form1.Lot_No_Index] = (long)num;

                            // The lot index is used as a row position in the lot table, so lot n
                            // must sit at row n.
                            dataRow4[Form1.TestProgram_No] = Form1.DataStore.LotInfoTable.Rows[num][Form1.TestProgram_No];

                            // Builds a filter such as "<lot column>=3" and returns the part count
                            // rows for this lot. Only the first match is used.
                            System.Data.DataRow[] array = Form1.DataStore.PartCountTable.Select(Form1.Lot_No_Index + "=" + gg.ToString(), "");

                            if (array.Length != 0)
                            {

                                // The index value is written only when a part count row exists. In
                                // the fallback branch the index stays unset.
                                dataRow4[Form1.Index_Col] = text5;

                                dataRow4[Form1.Month_Lot_Total_UPH_File] = array[0][Form1.Month_Lot_Total_UPH_File];

                                dataRow4[Form1.Month_Lot_UPH_File] = array[0][Form1.Month_Lot_UPH_File];

                                dataRow4[Form1.Day_Lot_Total_UPH_File] = array[0][Form1.Day_Lot_Total_UPH_File];

                                dataRow4[Form1.Day_Lot_UPH_File] = array[0][Form1.Day_Lot_UPH_File];

                                dataRow4[Form1.Day_Lot_Effective_UPH_File] = array[0][Form1.Day_Lot_Effective_UPH_File];

                            }
                            else
                            {

                                // With no part count row for the lot, all five rate fields default
                                // to 0.
                                dataRow4[Form1.Month_Lot_Total_UPH_File] = 0;

                                dataRow4[Form1.Day_Lot_Total_UPH_File] = 0;

                                dataRow4[Form1.Month_Lot_UPH_File] = 0;

                                dataRow4[Form1.Day_Lot_UPH_File] = 0;

                                dataRow4[Form1.Day_Lot_Effective_UPH_File] = 0;
                            }

                            // Adding the row here raises the row count, so the next record gets
                            // the next wafer number.
                            Form1.DataStore.WaferInfoTable.Rows.Add(dataRow4);
                        }

                    }
                    else
                    {

                        // The same record as above, but with no index value, for a lot without
                        // indexed rows.
                        System.Data.DataRow dataRow4 = Form1.DataStore.WaferInfoTable.NewRow();

                        // The same wafer numbering rule as above: the current row count.
                        dataRow4[Form1.Wafer_No] = Form1.DataStore.WaferInfoTable.Rows.Count;

                        dataRow4[Form1.Lot_No_Index] = (long)num;

                        dataRow4[Form1.TestProgram_No] = Form1.DataStore.LotInfoTable.Rows[num][Form1.TestProgram_No];

                        // The part count lookup and its defaults match the branch above.
                        System.Data.DataRow[] array = Form1.DataStore.PartCountTable.Select(Form1.Lot_No_Index + "=" + gg.ToString(), "");

                        if (array.Length != 0)
                        {

                            dataRow4[Form1.Month_Lot_Total_UPH_File] = array[0][Form1.Month_Lot_Total_UPH_File];

                            dataRow4[Form1.Month_Lot_UPH_File] = array[0][Form1.Month_Lot_UPH_File];

                            dataRow4[Form1.Day_Lot_Total_UPH_File] = array[0][Form1.Day_Lot_Total_UPH_File];

                            dataRow4[Form1.Day_Lot_UPH_File] = array[0][Form1.Day_Lot_UPH_File];

                            dataRow4[Form1.Day_Lot_Effective_UPH_File] = array[0][Form1.Day_Lot_Effective_UPH_File];

                        }
                        else
                        {

                            dataRow4[Form1.Month_Lot_Total_UPH_File] = 0;

                            dataRow4[Form1.Day_Lot_Total_UPH_File] = 0;

                            dataRow4[Form1.Month_Lot_UPH_File] = 0;

                            dataRow4[Form1.Day_Lot_UPH_File] = 0;

                            dataRow4[Form1.Day_Lot_Effective_UPH_File] = 0;
                        }

                        Form1.DataStore.WaferInfoTable.Rows.Add(dataRow4);
                    }
                }

                // The dialog closes only after both tables and the wafer table are updated. The
                // warning below is reached only when X or Y is unset.
                Close();

                return;
            }

            // Reached only when the X or Y column name is "". The dialog then stays open.
            MessageBox.Show("Please selecte X and Y coordinate.", "msg", MessageBoxButtons.OK, MessageBoxIcon.Exclamation,MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// Splits the input on the splitter as a case-insensitive regex, after escaping some
        /// special characters. Both the preview handlers and SplitPiece use it, so the preview and
        /// the update always split the same way.
        /// </summary>
        protected string[] RegSplit(string InputTxt, string Splitter)
        {

            // Escapes brackets, braces and '^' and '$' so that they split literally. Any other
            // regex character in the splitter, such as '.', '|', '*' or '\', keeps its regex
            // meaning.
            Splitter = Splitter.Replace("(", "\\(").Replace(")", "\\)").Replace("[", "\\[").Replace("{", "\\{").Replace("^", "\\^");

            Splitter = Splitter.Replace("]", "\\]").Replace("}", "\\}").Replace("$", "\\$");

            // Matching ignores case, so a letter splitter matches either case. Adjacent splitters
            // yield empty pieces, and those pieces still count toward the split index.
            return System.Text.RegularExpressions.Regex.Split(InputTxt, Splitter, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        }

        // Returns the chosen split piece, or "" when the value has too few pieces.
        private string SplitPiece(string txt, string splitter, int index)
        {
            // A negative index or one past the end yields "". For example, "W3" split on "_" gives
            // one piece, so index 1 gives "".
            string[] parts = RegSplit(txt, splitter);
            return index >= 0 && index < parts.Length ? parts[index] : "";
        }

        // Returns the cut part, or "" when the value is too short for the cut.
        private string CutPiece(string txt, int start, int length)
        {
            // For example, start 1 and length 2 on "W12X05" gives "12". Start 5 and length 2 needs
            // 7 characters, but the value has 6, so it gives "".
            return start + length <= txt.Length ? txt.Substring(start, length) : "";
        }

        public bool CheckDigitText(string txt)
        {

            // Accepts only one or more ASCII or Unicode digits. A sign, a space, a decimal point
            // or an empty string fails.
            string Pat = "^\\d+$";

            // The pattern is anchored at both ends, so a digit found inside other text does not
            // pass.
            return RegCheck(txt, Pat);
        }

        public bool RegCheck(string Str, string Pat)
        {

            // Regex.Match searches anywhere in the string. Only the pattern's own anchors make it
            // a whole-string check.
            System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(Str, Pat);

            return match.Success;
        }

        /// <summary>
        /// The column names start as "" because every check in the class compares against "".
        /// </summary>
        public XY_CoordinateManange()
        {

            this.testList = new System.Collections.Generic.List<string>();

            this.filterList = new System.Collections.Generic.List<string>();

            this.xColumnName = "";

            this.yColumnName = "";

            this.indexColumnName = "";

            this.components = null;

            // InitializeComponent creates the controls and hooks up the handlers. The list itself
            // is filled later, in the Load handler.
            this.InitializeComponent();
        }

        protected void InitTestList()
        {

            // Reads the shared test info table. It must be set before the dialog loads, and each
            // of its rows must have PatternNo, UtilityName and TestNo columns.
            DataTable currentTestInfoTable = Form1.CurrentTestInfoTable;

            foreach (System.Data.DataRow dataRow in currentTestInfoTable.Rows)
            {

                // The '-' separated form built here is split again when a column is picked. The
                // part after the last '-' is taken as the test number.
                this.testList.Add(dataRow["PatternNo"].ToString() + "-" + dataRow["UtilityName"].ToString() + "-" + dataRow["TestNo"].ToString());
            }
        }

        private void XY_CoordinateManange_Load(object sender, System.EventArgs e)
        {

            // The list is filled once per dialog instance, at load time.
            this.InitTestList();

            // The list box binds to the full list until a filter is typed.
            this.CM_DataShow.DataSource = this.testList;
        }

        private void textBox5_Enter(object sender, System.EventArgs e)
        {

            // Emptying the box fires TextChanged, which binds the list box back to the full
            // testList.
            this.textBox5.Text = "";
        }

        /// <summary>
        /// A case-insensitive "contains" filter. The data source is set to null before refilling so
        /// that the list box picks up the changed list.
        /// </summary>
        private void textBox5_TextChanged(object sender, System.EventArgs e)
        {

            // The filter is trimmed, so a filter of only spaces counts as empty.
            string txt = this.textBox5.Text.Trim();

            if (txt.Trim() != "")
            {

                // The list box is unbound before filterList is refilled, so it never reads the
                // list while it is being changed.
                this.CM_DataShow.DataSource = null;

                this.filterList.Clear();

                foreach (string text in this.testList)
                {

                    // Both sides are upper-cased, so "abc" matches "ABC" anywhere in the entry.
                    if (text.ToUpper().Contains(txt.ToUpper()))
                    {

                        this.filterList.Add(text);
                    }
                }

                this.CM_DataShow.DataSource = this.filterList;

                return;
            }

            // An empty filter restores the full list.
            this.filterList = new System.Collections.Generic.List<string>(this.testList.ToArray());

            // With an empty filter the list box is bound straight to testList, not to the
            // filterList copy.
            this.CM_DataShow.DataSource = this.testList;
        }

        private void textBox5_KeyPress(object sender, KeyPressEventArgs e)
        {
            
        }

        private void button3_Click(object sender, System.EventArgs e)
        {

            // Clearing does nothing when the filter is already blank.
            if (this.textBox5.Text.Trim() != "")
            {

                // This assignment fires TextChanged, which binds to testList first. The lines
                // after it then bind to a fresh copy.
                this.textBox5.Text = "";

                this.CM_DataShow.DataSource = null;

                this.filterList.Clear();

                this.filterList = new System.Collections.Generic.List<string>(this.testList.ToArray());

                this.CM_DataShow.DataSource = this.filterList;
            }
        }

        /// <summary>
        /// Picks the X column. The chosen entry is removed from the list so that it cannot also be
        /// chosen as Y or the index.
        /// </summary>
        private void button1_Click(object sender, System.EventArgs e)
        {

            // X must be cleared with its clear button before it can be picked again.
            if (this.textBox1.Text.Trim() == "")
            {

                // Nothing is picked unless an entry is selected.
                if (this.CM_DataShow.SelectedItems.Count > 0)
                {

                    string text = this.CM_DataShow.SelectedItem.ToString();

                    this.textBox1.Text = text;

                    // The entry is removed from both lists so that it is not offered again for Y
                    // or the index.
                    this.testList.Remove(text);

                    this.filterList.Remove(text);

                    // Unbinding before rebinding makes the list box reload the new list.
                    this.CM_DataShow.DataSource = null;

                    this.filterList = new System.Collections.Generic.List<string>(this.testList.ToArray());

                    this.CM_DataShow.DataSource = this.filterList;

                    // Only the last '-' piece is used. In "3-Foo-Bar-17" the utility name's own
                    // dashes are ignored, and the column is "Col17".
                    string[] array = text.Split(new char[]
                    {
                        '-'
                    });

                    // For example, "3-Foo-17" gives "Col17".
                    this.xColumnName = "Col" + array[array.Length - 1].Trim();

                    // With no raw rows the sample is not refreshed, so the split and substring
                    // previews have nothing new to work on.
                    if (Form1.CurrentRawdataTable != null && Form1.CurrentRawdataTable.Rows.Count > 0)
                    {

                        // The first raw row's value is shown as the sample that the split and
                        // substring previews operate on.
                        this.textBox11.Text = Form1.CurrentRawdataTable.Rows[0][this.xColumnName].ToString();

                        // The sample shown here is what the X previews split or cut.
                        return;
                    }

                }
                else
                {

                    MessageBox.Show("Please selecte data.", "msg", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                }

                return;
            }

            // A column is already chosen for X and must be cleared with its clear button first.
            MessageBox.Show("Please get away the X and Y selected data.", "msg", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// Same as the X pick, but for Y, with its sample shown in textBox14.
        /// </summary>
        private void button2_Click(object sender, System.EventArgs e)
        {

            if (this.textBox2.Text.Trim() == "")
            {

                if (this.CM_DataShow.SelectedItems.Count > 0)
                {

                    // Uses the same pick steps as X, but fills the Y text box and column.
                    string text = this.CM_DataShow.SelectedItem.ToString();

                    this.textBox2.Text = text;

                    this.testList.Remove(text);

                    this.filterList.Remove(text);

                    this.CM_DataShow.DataSource = null;

                    this.filterList = new System.Collections.Generic.List<string>(this.testList.ToArray());

                    this.CM_DataShow.DataSource = this.filterList;

                    string[] array = text.Split(new char[]
                    {
                        '-'
                    });

                    // For example, "3-Foo-18" gives "Col18".
                    this.yColumnName = "Col" + array[array.Length - 1].Trim();

                    if (Form1.CurrentRawdataTable != null && Form1.CurrentRawdataTable.Rows.Count > 0)
                    {

                        // The first raw row's Y value becomes the sample for the Y previews.
                        this.textBox14.Text = Form1.CurrentRawdataTable.Rows[0][this.yColumnName].ToString();

                        return;
                    }

                }
                else
                {

                    MessageBox.Show("Please selecte data.", "msg", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                }

                return;
            }

            MessageBox.Show("Please get away the Row and Coll selected data.", "msg", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// Clears the X choice and its sample and preview, then puts the entry back into the list
        /// and sorts it.
        /// </summary>
        private void button4_Click(object sender, System.EventArgs e)
        {

            // Takes whatever text is in the X box and returns it to the pick list.
            string text = this.textBox1.Text;

            this.textBox1.Text = "";

            this.xColumnName = "";

            this.textBox11.Text = "";

            // Clearing the preview also turns X cutting off, so the next update uses raw X values
            // unless a preview is rebuilt.
            this.textBox12.Text = "";

            this.testList.Add(text);

            // List.Sort uses the default string comparison, so order is by text, not by number.
            // For example, "10-..." sorts before "2-...".
            this.testList.Sort();

            this.CM_DataShow.DataSource = null;

            // Any filter text is not applied to the rebuilt copy.
            this.filterList = new System.Collections.Generic.List<string>(this.testList.ToArray());

            this.CM_DataShow.DataSource = this.filterList;
        }

        /// <summary>
        /// Clears the Y choice the same way.
        /// </summary>
        private void button5_Click(object sender, System.EventArgs e)
        {

            // The Y counterpart of the X clear. It uses the Y text box, sample and preview.
            string text = this.textBox2.Text;

            this.textBox2.Text = "";

            this.yColumnName = "";

            this.textBox14.Text = "";

            this.textBox13.Text = "";

            this.testList.Add(text);

            this.testList.Sort();

            this.CM_DataShow.DataSource = null;

            this.filterList = new System.Collections.Generic.List<string>(this.testList.ToArray());

            this.CM_DataShow.DataSource = this.filterList;
        }

        /// <summary>
        /// The split and substring options are mutually exclusive. Checking one unchecks the other,
        /// and unchecking clears the preview, which turns cutting off for the update.
        /// </summary>
        private void checkBox1_CheckedChanged(object sender, System.EventArgs e)
        {

            // Only the ticked option's input panel can be edited.
            this.panel2.Enabled = this.checkBox1.Checked;

            if (!this.checkBox1.Checked)
            {

                this.textBox12.Text = "";

                return;
            }

            // If checkBox2 was ticked, this fires its handler, which clears the X preview. The
            // split preview must then be rebuilt by editing the index.
            this.checkBox2.Checked = false;
        }

        private void checkBox2_CheckedChanged(object sender, System.EventArgs e)
        {

            // The substring panel for X is enabled only while this option is ticked.
            this.panel3.Enabled = this.checkBox2.Checked;

            if (!this.checkBox2.Checked)
            {

                this.textBox12.Text = "";

                return;
            }

            // Unticking checkBox1 here fires its handler, which clears the X preview in the same
            // way.
            this.checkBox1.Checked = false;
        }

        /// <summary>
        /// The same exclusive pair, for Y.
        /// </summary>
        private void checkBox3_CheckedChanged(object sender, System.EventArgs e)
        {

            // The split panel for Y is enabled only while this option is ticked.
            this.panel5.Enabled = this.checkBox3.Checked;

            if (!this.checkBox3.Checked)
            {

                this.textBox13.Text = "";

                return;
            }

            this.checkBox4.Checked = false;
        }

        private void checkBox4_CheckedChanged(object sender, System.EventArgs e)
        {

            // The substring panel for Y is enabled only while this option is ticked.
            this.panel4.Enabled = this.checkBox4.Checked;

            if (!this.checkBox4.Checked)
            {

                this.textBox13.Text = "";

                return;
            }

            this.checkBox3.Checked = false;
        }

        /// <summary>
        /// Shows the X split preview. The index must be digits only, and an index past the last
        /// piece gives an empty preview, which turns X splitting off.
        /// </summary>
        private void textBox8_TextChanged(object sender, System.EventArgs e)
        {

            // A blank splitter only marks the splitter box red and leaves the preview as it is.
            string text = this.textBox7.Text.Trim();

            if (text != "")
            {

                this.textBox7.BackColor = System.Drawing.Color.White;

                string text2 = this.textBox8.Text;

                // A failed digit check clears the preview. For example, an index of "-1" or "1.5"
                // turns X splitting off.
                if (this.CheckDigitText(text2))
                {

                    int num = int.Parse(text2);

                    this.textBox8.BackColor = System.Drawing.Color.White;

                    // The preview uses the same split routine as the update, so what is shown
                    // matches what will be written.
                    string[] array = this.RegSplit(this.textBox11.Text.Trim(), this.textBox7.Text.Trim());

                    // For example, splitting the sample "12_7" on "_" gives two pieces. Index 1
                    // previews "7", and index 2 gives an empty preview.
                    if (num < array.Length)
                    {

                        this.textBox12.Text = array[num];

                        return;
                    }

                    this.textBox12.Text = "";

                    return;
                }
                else
                {

                    this.textBox8.BackColor = System.Drawing.Color.Red;

                    this.textBox12.Text = "";

                    return;
                }
            }

            this.textBox7.BackColor = System.Drawing.Color.Red;
        }

        /// <summary>
        /// Changing the splitter resets the index and the preview, so a stale preview cannot enable
        /// splitting.
        /// </summary>
        private void textBox7_TextChanged(object sender, System.EventArgs e)
        {

            string text = this.textBox7.Text.Trim();

            if (text != "")
            {

                this.textBox7.BackColor = System.Drawing.Color.White;
            }
            else
            {

                this.textBox7.BackColor = System.Drawing.Color.Red;
            }

            // Clearing the index box fires its TextChanged handler. The empty index fails the
            // digit check, so that box turns red until a new index is typed.
            this.textBox12.Text = "";

            this.textBox8.Text = "";
        }

        private void ySplitterTextBox_TextChanged(object sender, System.EventArgs e)
        {

            string text = this.ySplitterTextBox.Text.Trim();

            if (text != "")
            {

                this.ySplitterTextBox.BackColor = System.Drawing.Color.White;
            }
            else
            {

                this.ySplitterTextBox.BackColor = System.Drawing.Color.Red;
            }

            // The same reset for Y: the preview and the index box are both cleared.
            this.textBox13.Text = "";

            this.textBox6.Text = "";
        }

        /// <summary>
        /// Y split preview, with the same rules as for X.
        /// </summary>
        private void textBox6_TextChanged(object sender, System.EventArgs e)
        {

            // Mirrors the X split preview, using the Y splitter, index and sample boxes.
            string text = this.ySplitterTextBox.Text.Trim();

            if (text != "")
            {

                this.ySplitterTextBox.BackColor = System.Drawing.Color.White;

                string text2 = this.textBox6.Text;

                if (this.CheckDigitText(text2))
                {

                    int num = int.Parse(text2);

                    this.textBox6.BackColor = System.Drawing.Color.White;

                    string[] array = this.RegSplit(this.textBox14.Text.Trim(), this.ySplitterTextBox.Text.Trim());

                    // For example, the sample "5-9" split on "-" with index 0 previews "5".
                    if (num < array.Length)
                    {

                        this.textBox13.Text = array[num];

                        return;
                    }

                    this.textBox13.Text = "";

                    return;
                }
                else
                {

                    this.textBox6.BackColor = System.Drawing.Color.Red;

                    this.textBox13.Text = "";

                    return;
                }
            }
            else
            {

                this.ySplitterTextBox.BackColor = System.Drawing.Color.Red;

                return;
            }
        }

        private void textBox3_TextChanged(object sender, System.EventArgs e)
        {

            // Only recolours the start box. The X preview is recomputed only when the length box
            // changes.
            string text = this.textBox3.Text.Trim();

            if (this.CheckDigitText(text))
            {

                this.textBox3.BackColor = System.Drawing.Color.White;

                return;
            }

            this.textBox3.BackColor = System.Drawing.Color.Red;
        }

        /// <summary>
        /// X substring preview. Both start and length must be digits, and the cut must fit the
        /// sample. For example, start 2 and length 3 on "AB123C" gives "123". If it does not fit,
        /// the preview is empty and X cutting is off.
        /// </summary>
        private void textBox4_TextChanged(object sender, System.EventArgs e)
        {

            // The start box is read again here, so a start that has changed is used as soon as the
            // length is edited.
            string text = this.textBox3.Text.Trim();

            if (this.CheckDigitText(text))
            {

                int num = int.Parse(text);

                this.textBox3.BackColor = System.Drawing.Color.White;

                string text2 = this.textBox4.Text.Trim();

                if (this.CheckDigitText(text2))
                {

                    int num2 = int.Parse(text2);

                    this.textBox4.BackColor = System.Drawing.Color.White;

                    // The fit check means Substring cannot go past the end of the sample.
                    if (num + num2 <= this.textBox11.Text.Length)
                    {

                        this.textBox12.Text = this.textBox11.Text.Substring(num, num2);
                    }
                    else
                    {

                        this.textBox12.Text = "";
                    }

                    return;
                }

                this.textBox4.BackColor = System.Drawing.Color.Red;

                return;
            }

            this.textBox3.BackColor = System.Drawing.Color.Red;
        }

        private void textBox9_TextChanged(object sender, System.EventArgs e)
        {

            // Only recolours the Y start box. The Y preview is recomputed when the length box
            // changes.
            string text = this.textBox9.Text.Trim();

            if (this.CheckDigitText(text))
            {

                this.textBox9.BackColor = System.Drawing.Color.White;

                return;
            }

            this.textBox9.BackColor = System.Drawing.Color.Red;
        }

        /// <summary>
        /// Y substring preview, checked against the Y sample.
        /// </summary>
        private void textBox10_TextChanged(object sender, System.EventArgs e)
        {

            string text = this.textBox9.Text.Trim();

            if (this.CheckDigitText(text))
            {

                int num = int.Parse(text);

                this.textBox9.BackColor = System.Drawing.Color.White;

                string text2 = this.textBox10.Text.Trim();

                if (this.CheckDigitText(text2))
                {

                    int num2 = int.Parse(text2);

                    this.textBox10.BackColor = System.Drawing.Color.White;

                    // For example, start 1 and length 2 on "R07" previews "07", and the update
                    // later parses it as 7.
                    if (num + num2 <= this.textBox14.Text.Length)
                    {

                        this.textBox13.Text = this.textBox14.Text.Substring(num, num2);
                    }
                    else
                    {

                        this.textBox13.Text = "";
                    }

                    return;
                }

                this.textBox10.BackColor = System.Drawing.Color.Red;

                return;
            }

            this.textBox9.BackColor = System.Drawing.Color.Red;
        }

        private void ExitButton_Click(object sender, System.EventArgs e)
        {

            // Closes without writing anything to the tables.
            this.Close();
        }

        private void SetButton_Click(object sender, System.EventArgs e)
        {

            // On success this writes the tables and closes the dialog. Otherwise it shows a
            // warning and the dialog stays open.
            this.UpdateRawDataCoordInfo();
        }

        /// <summary>
        /// Clears the index choice and returns the entry to the sorted list.
        /// </summary>
        private void button6_Click(object sender, System.EventArgs e)
        {

            // Returns the index entry to the list. The index column then reverts to "", so no
            // index is copied on update.
            string text = this.textBox15.Text;

            this.textBox15.Text = "";

            this.indexColumnName = "";

            this.testList.Add(text);

            this.testList.Sort();

            this.CM_DataShow.DataSource = null;

            this.filterList = new System.Collections.Generic.List<string>(this.testList.ToArray());

            this.CM_DataShow.DataSource = this.filterList;
        }

        /// <summary>
        /// Picks the optional index column. No sample is shown for it, and its value is copied
        /// without any cut.
        /// </summary>
        private void button7_Click(object sender, System.EventArgs e)
        {

            // The index must be cleared before a new one can be picked.
            if (this.textBox15.Text.Trim() == "")
            {

                if (this.CM_DataShow.SelectedItems.Count > 0)
                {

                    string text = this.CM_DataShow.SelectedItem.ToString();

                    this.textBox15.Text = text;

                    this.testList.Remove(text);

                    this.filterList.Remove(text);

                    this.CM_DataShow.DataSource = null;

                    this.filterList = new System.Collections.Generic.List<string>(this.testList.ToArray());

                    this.CM_DataShow.DataSource = this.filterList;

                    string[] array = text.Split(new char[]
                    {
                        '-'
                    });

                    // For example, "4-Bar-21" gives "Col21". This column must exist in both the
                    // raw and the result tables.
                    this.indexColumnName = "Col" + array[array.Length - 1].Trim();

                    return;
                }

                MessageBox.Show("Please selecte data.", "msg", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);

                return;
            }

            MessageBox.Show("Please get away the Index selected data.", "msg", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// Disposes the designer container only on an explicit dispose, not during finalization.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            
            // disposing is false during finalization, and then only the base form runs its
            // cleanup.
            if (disposing && this.components != null)
            {

                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls, applies their layout and text from the form's resources, and
        /// connects every handler used above. Load is connected last, so the pick list fills only
        /// when the form is first shown.
        /// </summary>
        private void InitializeComponent()
        {

            System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(XY_CoordinateManange));

            this.panel1 = new Panel();

            this.CM_DataShow = new ListBox();

            this.textBox1 = new TextBox();

            this.textBox2 = new TextBox();

            this.label1 = new Label();

            this.label2 = new Label();

            this.label3 = new Label();

            this.button1 = new Button();

            this.button2 = new Button();

            this.textBox5 = new TextBox();

            this.button3 = new Button();

            this.checkBox1 = new CheckBox();

            this.panel2 = new Panel();

            this.label4 = new Label();

            this.textBox8 = new TextBox();

            this.label5 = new Label();

            this.textBox7 = new TextBox();

            this.label6 = new Label();

            this.panel3 = new Panel();

            this.label7 = new Label();

            this.textBox4 = new TextBox();

            this.label8 = new Label();

            this.textBox3 = new TextBox();

            this.label9 = new Label();

            this.checkBox2 = new CheckBox();

            this.checkBox4 = new CheckBox();

            this.checkBox3 = new CheckBox();

            this.ExitButton = new Button();

            this.SetButton = new Button();

            this.button4 = new Button();

            this.button5 = new Button();

            this.panel4 = new Panel();

            this.label14 = new Label();

            this.textBox10 = new TextBox();

            this.label15 = new Label();

            this.textBox9 = new TextBox();

            this.label16 = new Label();

            this.panel5 = new Panel();

            this.label10 = new Label();

            this.textBox6 = new TextBox();

            this.label11 = new Label();

            this.ySplitterTextBox = new TextBox();

            this.label12 = new Label();

            this.textBox11 = new TextBox();

            this.textBox12 = new TextBox();

            this.label13 = new Label();

            this.label17 = new Label();

            this.textBox13 = new TextBox();

            this.textBox14 = new TextBox();

            this.textBox15 = new TextBox();

            this.label18 = new Label();

            this.button6 = new Button();

            this.button7 = new Button();

            this.panel1.SuspendLayout();

            this.panel2.SuspendLayout();

            this.panel3.SuspendLayout();

            this.panel4.SuspendLayout();

            this.panel5.SuspendLayout();

            base.SuspendLayout();

            this.panel1.Controls.Add(this.CM_DataShow);

            componentResourceManager.ApplyResources(this.panel1, "panel1");

            this.panel1.Name = "panel1";

            componentResourceManager.ApplyResources(this.CM_DataShow, "CM_DataShow");

            this.CM_DataShow.FormattingEnabled = true;

            this.CM_DataShow.Name = "CM_DataShow";

            componentResourceManager.ApplyResources(this.textBox1, "textBox1");

            this.textBox1.Name = "textBox1";

            componentResourceManager.ApplyResources(this.textBox2, "textBox2");

            this.textBox2.Name = "textBox2";

            componentResourceManager.ApplyResources(this.label1, "label1");

            this.label1.Name = "label1";

            componentResourceManager.ApplyResources(this.label2, "label2");

            this.label2.Name = "label2";

            componentResourceManager.ApplyResources(this.label3, "label3");

            this.label3.Name = "label3";

            componentResourceManager.ApplyResources(this.button1, "button1");

            this.button1.Name = "button1";

            this.button1.UseVisualStyleBackColor = true;

            this.button1.Click += new System.EventHandler(this.button1_Click);

            componentResourceManager.ApplyResources(this.button2, "button2");

            this.button2.Name = "button2";

            this.button2.UseVisualStyleBackColor = true;

            this.button2.Click += new System.EventHandler(this.button2_Click);

            this.textBox5.ForeColor = System.Drawing.SystemColors.WindowFrame;

            componentResourceManager.ApplyResources(this.textBox5, "textBox5");

            this.textBox5.Name = "textBox5";

            this.textBox5.TextChanged += new System.EventHandler(this.textBox5_TextChanged);

            this.textBox5.Enter += new System.EventHandler(this.textBox5_Enter);

            this.textBox5.KeyPress += new KeyPressEventHandler(this.textBox5_KeyPress);

            componentResourceManager.ApplyResources(this.button3, "button3");

            this.button3.Name = "button3";

            this.button3.UseVisualStyleBackColor = true;

            this.button3.Click += new System.EventHandler(this.button3_Click);

            componentResourceManager.ApplyResources(this.checkBox1, "checkBox1");

            this.checkBox1.Name = "checkBox1";

            this.checkBox1.UseVisualStyleBackColor = true;

            this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);

            this.panel2.Controls.Add(this.label4);

            this.panel2.Controls.Add(this.textBox8);

            this.panel2.Controls.Add(this.label5);

            this.panel2.Controls.Add(this.textBox7);

            this.panel2.Controls.Add(this.label6);

            componentResourceManager.ApplyResources(this.panel2, "panel2");

            this.panel2.Name = "panel2";

            componentResourceManager.ApplyResources(this.label4, "label4");

            this.label4.Name = "label4";

            componentResourceManager.ApplyResources(this.textBox8, "textBox8");

            this.textBox8.Name = "textBox8";

            this.textBox8.TextChanged += new System.EventHandler(this.textBox8_TextChanged);

            componentResourceManager.ApplyResources(this.label5, "label5");

            this.label5.Name = "label5";

            componentResourceManager.ApplyResources(this.textBox7, "textBox7");

            this.textBox7.Name = "textBox7";

            this.textBox7.TextChanged += new System.EventHandler(this.textBox7_TextChanged);

            componentResourceManager.ApplyResources(this.label6, "label6");

            this.label6.Name = "label6";

            this.panel3.Controls.Add(this.label7);

            this.panel3.Controls.Add(this.textBox4);

            this.panel3.Controls.Add(this.label8);

            this.panel3.Controls.Add(this.textBox3);

            this.panel3.Controls.Add(this.label9);

            componentResourceManager.ApplyResources(this.panel3, "panel3");

            this.panel3.Name = "panel3";

            componentResourceManager.ApplyResources(this.label7, "label7");

            this.label7.Name = "label7";

            componentResourceManager.ApplyResources(this.textBox4, "textBox4");

            this.textBox4.Name = "textBox4";

            this.textBox4.TextChanged += new System.EventHandler(this.textBox4_TextChanged);

            componentResourceManager.ApplyResources(this.label8, "label8");

            this.label8.Name = "label8";

            componentResourceManager.ApplyResources(this.textBox3, "textBox3");

            this.textBox3.Name = "textBox3";

            this.textBox3.TextChanged += new System.EventHandler(this.textBox3_TextChanged);

            componentResourceManager.ApplyResources(this.label9, "label9");

            this.label9.Name = "label9";

            componentResourceManager.ApplyResources(this.checkBox2, "checkBox2");

            this.checkBox2.Name = "checkBox2";

            this.checkBox2.UseVisualStyleBackColor = true;

            this.checkBox2.CheckedChanged += new System.EventHandler(this.checkBox2_CheckedChanged);

            componentResourceManager.ApplyResources(this.checkBox4, "checkBox4");

            this.checkBox4.Name = "checkBox4";

            this.checkBox4.UseVisualStyleBackColor = true;

            this.checkBox4.CheckedChanged += new System.EventHandler(this.checkBox4_CheckedChanged);

            componentResourceManager.ApplyResources(this.checkBox3, "checkBox3");

            this.checkBox3.Name = "checkBox3";

            this.checkBox3.UseVisualStyleBackColor = true;

            this.checkBox3.CheckedChanged += new System.EventHandler(this.checkBox3_CheckedChanged);

            componentResourceManager.ApplyResources(this.ExitButton, "ExitButton");

            this.ExitButton.Name = "ExitButton";

            this.ExitButton.UseVisualStyleBackColor = true;

            this.ExitButton.Click += new System.EventHandler(this.ExitButton_Click);

            componentResourceManager.ApplyResources(this.SetButton, "SetButton");

            this.SetButton.Name = "SetButton";

            this.SetButton.UseVisualStyleBackColor = true;

            this.SetButton.Click += new System.EventHandler(this.SetButton_Click);

            componentResourceManager.ApplyResources(this.button4, "button4");

            this.button4.Name = "button4";

            this.button4.UseVisualStyleBackColor = true;

            this.button4.Click += new System.EventHandler(this.button4_Click);

            componentResourceManager.ApplyResources(this.button5, "button5");

            this.button5.Name = "button5";

            this.button5.UseVisualStyleBackColor = true;

            this.button5.Click += new System.EventHandler(this.button5_Click);

            this.panel4.Controls.Add(this.label14);

            this.panel4.Controls.Add(this.textBox10);

            this.panel4.Controls.Add(this.label15);

            this.panel4.Controls.Add(this.textBox9);

            this.panel4.Controls.Add(this.label16);

            componentResourceManager.ApplyResources(this.panel4, "panel4");

            this.panel4.Name = "panel4";

            componentResourceManager.ApplyResources(this.label14, "label14");

            this.label14.Name = "label14";

            componentResourceManager.ApplyResources(this.textBox10, "textBox10");

            this.textBox10.Name = "textBox10";

            this.textBox10.TextChanged += new System.EventHandler(this.textBox10_TextChanged);

            componentResourceManager.ApplyResources(this.label15, "label15");

            this.label15.Name = "label15";

            componentResourceManager.ApplyResources(this.textBox9, "textBox9");

            this.textBox9.Name = "textBox9";

            this.textBox9.TextChanged += new System.EventHandler(this.textBox9_TextChanged);

            componentResourceManager.ApplyResources(this.label16, "label16");

            this.label16.Name = "label16";

            this.panel5.Controls.Add(this.label10);

            this.panel5.Controls.Add(this.textBox6);

            this.panel5.Controls.Add(this.label11);

            this.panel5.Controls.Add(this.ySplitterTextBox);

            this.panel5.Controls.Add(this.label12);

            componentResourceManager.ApplyResources(this.panel5, "panel5");

            this.panel5.Name = "panel5";

            componentResourceManager.ApplyResources(this.label10, "label10");

            this.label10.Name = "label10";

            componentResourceManager.ApplyResources(this.textBox6, "textBox6");

            this.textBox6.Name = "textBox6";

            this.textBox6.TextChanged += new System.EventHandler(this.textBox6_TextChanged);

            componentResourceManager.ApplyResources(this.label11, "label11");

            this.label11.Name = "label11";

            componentResourceManager.ApplyResources(this.ySplitterTextBox, "textBox1");

            this.ySplitterTextBox.Name = "textBox1";

            this.ySplitterTextBox.TextChanged += new System.EventHandler(this.ySplitterTextBox_TextChanged);

            componentResourceManager.ApplyResources(this.label12, "label12");

            this.label12.Name = "label12";

            this.textBox11.BackColor = System.Drawing.SystemColors.ScrollBar;

            componentResourceManager.ApplyResources(this.textBox11, "textBox11");

            this.textBox11.Name = "textBox11";

            this.textBox12.BackColor = System.Drawing.SystemColors.ScrollBar;

            componentResourceManager.ApplyResources(this.textBox12, "textBox12");

            this.textBox12.Name = "textBox12";

            componentResourceManager.ApplyResources(this.label13, "label13");

            this.label13.Name = "label13";

            componentResourceManager.ApplyResources(this.label17, "label17");

            this.label17.Name = "label17";

            this.textBox13.BackColor = System.Drawing.SystemColors.ScrollBar;

            componentResourceManager.ApplyResources(this.textBox13, "textBox13");

            this.textBox13.Name = "textBox13";

            this.textBox14.BackColor = System.Drawing.SystemColors.ScrollBar;

            componentResourceManager.ApplyResources(this.textBox14, "textBox14");

            this.textBox14.Name = "textBox14";

            componentResourceManager.ApplyResources(this.textBox15, "textBox15");

            this.textBox15.Name = "textBox15";

            componentResourceManager.ApplyResources(this.label18, "label18");

            this.label18.Name = "label18";

            componentResourceManager.ApplyResources(this.button6, "button6");

            this.button6.Name = "button6";

            this.button6.UseVisualStyleBackColor = true;

            this.button6.Click += new System.EventHandler(this.button6_Click);

            componentResourceManager.ApplyResources(this.button7, "button7");

            this.button7.Name = "button7";

            this.button7.UseVisualStyleBackColor = true;

            this.button7.Click += new System.EventHandler(this.button7_Click);

            componentResourceManager.ApplyResources(this, "$this");

            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;

            this.Controls.Add(this.button7);

            this.Controls.Add(this.label18);

            this.Controls.Add(this.button6);

            this.Controls.Add(this.textBox15);

            this.Controls.Add(this.label17);

            this.Controls.Add(this.textBox13);

            this.Controls.Add(this.textBox14);

            this.Controls.Add(this.label13);

            this.Controls.Add(this.textBox12);

            this.Controls.Add(this.textBox11);

            this.Controls.Add(this.panel4);

            this.Controls.Add(this.panel5);

            this.Controls.Add(this.button5);

            this.Controls.Add(this.button4);

            this.Controls.Add(this.SetButton);

            this.Controls.Add(this.ExitButton);

            this.Controls.Add(this.checkBox4);

            this.Controls.Add(this.panel3);

            this.Controls.Add(this.checkBox2);

            this.Controls.Add(this.checkBox3);

            this.Controls.Add(this.panel2);

            this.Controls.Add(this.checkBox1);

            this.Controls.Add(this.button3);

            this.Controls.Add(this.textBox5);

            this.Controls.Add(this.button2);

            this.Controls.Add(this.button1);

            this.Controls.Add(this.label3);

            this.Controls.Add(this.label2);

            this.Controls.Add(this.label1);

            this.Controls.Add(this.textBox2);

            this.Controls.Add(this.textBox1);

            this.Controls.Add(this.panel1);

            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;

            this.Name = "CoordinateLoadViewerForm";

            this.Load += new System.EventHandler(this.XY_CoordinateManange_Load);

            this.panel1.ResumeLayout(false);

            this.panel2.ResumeLayout(false);
            
            this.panel2.PerformLayout();

            this.panel3.ResumeLayout(false);
            
            this.panel3.PerformLayout();

            this.panel4.ResumeLayout(false);
            
            this.panel4.PerformLayout();

            this.panel5.ResumeLayout(false);
            
            this.panel5.PerformLayout();

            base.ResumeLayout(false);

            base.PerformLayout();
        }
    }
}
