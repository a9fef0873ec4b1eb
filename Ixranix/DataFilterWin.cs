/*
 * Runs a two-mode dialog over test data that Form1 holds in shared static fields: with
 * FilterOrSelect true it narrows the raw data table, and with it false it only picks which tests
 * go to the chart. Both test grids are bound to rows in the same order, one to
 * Form1.CurrentTestInfoTable and one to a copy of it. A row index therefore names the same test in
 * either grid, and whether a row is visible records which side the test is on. DataFilter_Shown
 * fills the list boxes and grids, the move, search and key handlers change row visibility and
 * SelectedFormTestRows, and FltrApplyButton_Click hides the form and sets FilterWindowApplyStatus.
 * DoFilterActions then reads that grid state and writes the result back into Form1's tables.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;

namespace Ixranix
{
    public class DataFilterWin : Form
    {

        /// <summary>
        /// Reset to false on every Shown event, so it holds true only if Apply was accepted after
        /// the dialog last appeared.
        /// </summary>
        public bool FilterWindowApplyStatus = false;   // successfully apply a filter
        /// <summary>
        /// Set by BuildListFilterString when the user confirms an empty selection, and cleared by
        /// FltrApplyButton_Click. DoFilterActions clears all raw rows instead of running a filter
        /// when it is true.
        /// </summary>
        public bool FilterCauseNoRow = false;         // filter conditions cause no rows, error return

        public bool FilterOrSelect = false;         // FALSE: individual test selection,   TRUE: apply filters on data

        /// <summary>
        /// Only enables or disables DistGroupComboBox when the form loads.
        /// </summary>
        public bool IsGroupEnabled = false;

        /// <summary>
        /// Column type on the left side of a clause built by addFilterFieldToCsvFilterButton_Click.
        /// It decides quoting and which operators are accepted, and it is updated when
        /// FltrCompValCombo changes.
        /// </summary>
        private Type TargetDataColumnDataType = typeof(System.String);
        /// <summary>
        /// Row indices of tests moved to the selected grid. In test-selection mode it is saved to
        /// AppConfig.TestSelectionDict on Apply, and the search handlers keep these rows hidden in
        /// the extracted grid.
        /// </summary>
        private List<int> SelectedFormTestRows = new List<int>();
        /// <summary>
        /// Indices of extracted-grid rows hidden by the most recent search, so
        /// buttonClearSearchFilter_Click can show them again.
        /// </summary>
        private List<int> HiddenTestTableFilteredRowIndexList = new List<int>();
        /// <summary>
        /// Two-step Return state shared by both search boxes: false means the next Return selects
        /// the visible rows, true means it moves them.
        /// </summary>
        private bool isSelcalled = false;

        private IContainer components = null;
        private Panel bottomPanel;
        private GroupBox UserFilterGroupBox;
        private Panel actionPanel;
        private CheckBox FilterOtherConditions;
        private Button FltrCancelButton;
        private Button FltrApplyButton;
        private CheckBox radioButtonUserDefinedComplicatedFilter;
        private Panel topPanel;
        private GroupBox FilterClauseGroupBox;
        private Panel clauseBuilderPanel;
        private ComboBox FilterClauseJoinOperatorComboBox;
        private Label clauseLabelA;
        private Label clauseLabelB;
        private Label clauseLabelC;
        private Button clearFltrStatementButton;
        private Button clauseActionButton;
        private Button addFilterFieldToCsvFilterButton;
        private TextBox FltrCompValText;
        private ComboBox listOperatorDataFiterComboBox;
        private ComboBox FltrCompValCombo;
        private GroupBox testSelectionGroupBox;
        private SplitContainer testSplitContainer;
        private DataGridView extractedTestDataTable;
        private DataGridViewTextBoxColumn extractedTestNumColumn;
        private DataGridViewTextBoxColumn extractedTestNameColumn;
        private Label extractedTestsLabel;
        private DataGridView selectedTestDataGrid;
        private DataGridViewTextBoxColumn selectedTestNumColumn;
        private DataGridViewTextBoxColumn selectedTestNameColumn;
        private Label selectedTestsLabel;
        private Panel moveButtonPanel;
        private Panel searchPanel;
        private Button buttonClearSearchFilter;
        private TextBox SearchCriteriaTextBoxB;
        private TextBox SearchCriteriaTextBoxA;
        private Button btnResetExttes;
        private Panel listFilterPanel;
        private Label sBinLabel;
        private Label hBinLabel;
        private Label disabledListLabel;
        private ListBox FilterListBoxObjectE;
        private Panel listBoxPanel;
        private Panel separatorPanelA;
        private Panel separatorPanelB;
        private Label listLabelA;
        private Label listLabelB;
        private Label listLabelC;
        private Label listLabelD;
        private ListBox FilterListBoxObjectB;
        private ListBox FilterListBoxObjectG;
        private ListBox FilterListBoxObjectA;
        private ListBox FilterListBoxObjectC;
        private ListBox FilterListBoxObjectD;
        private Panel sBinPanel;
        private ListBox FilterListBoxObjectF;
        private Panel hBinPanel;
        private ListBox FilterListBoxObjectH;
        private Panel disabledListPanel;
        private Button searchApplyButton;
        private RichTextBox FilterCsvTextFilterTextBox;
        private Button FltrRtnAllButton;
        private Button FltrMoveAllButton;
        private Button FltrMoveRightButton;
        private Button FltrMoveLeftButton;
        private Panel selectedGridPanel;
        private ComboBox DistGroupComboBox;
        private Label distGroupLabel;

        /// <summary>
        /// Leaves AppConfig null and IsGroupEnabled false. Only the filter/select flag is taken
        /// from the caller.
        /// </summary>
        public DataFilterWin(bool filterselect)
        {
            FilterOrSelect = filterselect;

            InitializeComponent();  // build the effing window lest its too late...
        }      // need the parm to determine which option clicked

        ///---------------
        /// Constructor override
        public LocalConfig AppConfig = null;
        /// <summary>
        /// Leaves FilterOrSelect at false, so a dialog built this way runs in test-selection mode
        /// unless the caller sets the public field before showing it.
        /// </summary>
        public DataFilterWin(LocalConfig config, bool EnableGroup = false)
        {
            InitializeComponent();

            AppConfig = config;
            IsGroupEnabled = EnableGroup;
        }



        ///---------------
        ///  Sort Hashtable keys function 
        ///         bool ascending sort
        ArrayList KeysAsSortedList(Hashtable aroz, bool ascending)
        {
            // Collects every key except DBNull and sorts them with ArrayList's default comparer,
            // so all keys in one table must be comparable with each other. For example, keys 3, 1
            // and DBNull give [1, 3].
            ArrayList inArrayList = new ArrayList();
            int len = aroz.Keys.Count;
            foreach (object key in aroz.Keys )
            {
                if (key != System.DBNull.Value)
                    inArrayList.Add(key);
            }
            inArrayList.Sort();

            return inArrayList;
        }

        ///---------------
        ///   Select All Items in filter multi-select box item
        ///     FilterListBoxObject
        private void SelectAllFilterItem(ListBox selectBox)
        {
            // Steps SelectedIndex through every index from 0 to Count-1 on a multi-select box. An
            // empty box is left untouched.
            for (int i = 0; i < selectBox.Items.Count; i++)
            {
                // select item
                selectBox.SelectedIndex = i;
            }
        }

        ///----------
        ///  Get raw data options for user defined filters
        public void GetRawFilterValues(DataTable RawDataTable,
                                            ref Hashtable LotIDList,
                                            ref Hashtable WaferIDList,
                                            ref Hashtable PartIDList,
                                            ref Hashtable SiteIDList,
                                            ref Hashtable HeadNumList,
                                            ref Hashtable HBinList,
                                            ref Hashtable SBinList)
        {

            // Adds each distinct value of seven fixed columns as a Hashtable key, so a repeated
            // value is skipped by the ContainsKey check. Each column must exist in the table.
            // DBNull is kept as a key in every list except WaferId, and KeysAsSortedList drops it
            // later. The stored values are column labels and are never read back.
            foreach (DataRow dr in RawDataTable.Rows)
            {
                if (!LotIDList.ContainsKey(dr["LotID"]))
                {
                    LotIDList.Add(dr["LotID"], "LotID");
                }
                if ( !WaferIDList.ContainsKey(dr["WaferId"]) && dr["WaferId"] != System.DBNull.Value )
                {
                    WaferIDList.Add(dr["WaferId"], "WaferId");
                }
                if (!PartIDList.ContainsKey(dr["PartId"]))
                {
                    PartIDList.Add(dr["PartId"], "PartId");
                }
                if (!HeadNumList.ContainsKey(dr["Headnum"]))
                {
                    HeadNumList.Add(dr["Headnum"], "Headnum");
                }
                if (!SiteIDList.ContainsKey(dr["SiteNum"]))
                {
                    SiteIDList.Add(dr["SiteNum"], "SiteNum");
                }
                if (!HBinList.ContainsKey(dr["Hbin"]))
                {
                    HBinList.Add(dr["Hbin"], "Hbin");
                }
                if (!SBinList.ContainsKey(dr["Sbin"]))
                {
                    SBinList.Add(dr["Sbin"], "Sbin");
                }
            }
        }

        private void ApplyDataGridSelectionFilter(DataGridView gridview, bool visible)
        {
            // A DataGridView refuses to hide the row that holds the current cell, so clearing the
            // current cell first lets every row be hidden.
            gridview.CurrentCell = null;
            // Hiding the grid and suspending layout while every row changes visibility avoids a
            // repaint for each row.
            gridview.Visible = false;
            gridview.SuspendLayout();

            foreach (DataGridViewRow rowf in gridview.Rows)
            {
                rowf.Visible = visible;
            }
            gridview.ResumeLayout();
            gridview.Visible = true;
        }

        /// <summary>
        /// Shows in the selected grid only the tests whose numbers appear in dt, and hides those
        /// same tests in the extracted grid, so the two grids together cover every test exactly
        /// once.
        /// </summary>
        private void SelectExistingTestsInGrid(DataTable dt)
        {
            Hashtable IDlist = new Hashtable();

            foreach (DataRow rie in dt.Rows)
            {
                // Hashtable.Add throws on a repeated key, so dt must not list the same TEST_NUM
                // twice.
                IDlist.Add(rie["TEST_NUM"], rie["TEST_NAME"]);
            }


            ApplyDataGridSelectionFilter(selectedTestDataGrid, true);
            
            selectedTestDataGrid.Visible = false;
            selectedTestDataGrid.SuspendLayout();

            foreach (DataGridViewRow grvw in selectedTestDataGrid.Rows)
            {
                Object c = grvw.Cells[0].Value;

                // The lookup uses Equals on the boxed cell value, so the cell and dt must store
                // the test number as the same type for a match.
                if (IDlist.ContainsKey(c))
                    continue;
                else
                    grvw.Visible = false;

            }
            selectedTestDataGrid.ResumeLayout();

            selectedTestDataGrid.Visible = true;


            ApplyDataGridSelectionFilter(extractedTestDataTable, true);
            extractedTestDataTable.Visible = false;
            extractedTestDataTable.SuspendLayout();

            foreach (DataGridViewRow grvw in extractedTestDataTable.Rows)
            {
                Object c = grvw.Cells[0].Value;

                // This is the mirror of the loop above: here a test that is found is hidden,
                // because it is already shown on the selected side.
                if (IDlist.ContainsKey(c))
                {
                    grvw.Visible = false;
                }
                else
                    continue;
            }
            extractedTestDataTable.ResumeLayout();

            extractedTestDataTable.Visible = true;
        }

        ///----------
        ///  Get extracted data from form1 to populate
        ///    filter dialog
        private void GetExisitingFormData()
        {
            // Rebuilds every list box and both grids from Form1's current tables, then selects all
            // list items so that an unchanged list adds no condition in BuildListFilterString.
            Hashtable LotIDList = new Hashtable();
            Hashtable WaferIDList = new Hashtable();
            Hashtable PartIDList = new Hashtable();
            Hashtable SiteIDList = new Hashtable();
            Hashtable HeadNumList = new Hashtable();
            Hashtable HBinList = new Hashtable();
            Hashtable SBinList = new Hashtable();

            GetRawFilterValues(Form1.CurrentRawdataTable,
                    ref LotIDList,
                    ref WaferIDList,
                    ref PartIDList,
                    ref SiteIDList,
                    ref HeadNumList,
                    ref HBinList,
                    ref SBinList);


            // Each list box gets a sorted copy of the distinct keys. The box-to-column pairing set
            // here has to match the pairing in DoFilterActions.
            FilterListBoxObjectD.DataSource = KeysAsSortedList(LotIDList, true);
            FilterListBoxObjectC.DataSource = KeysAsSortedList(WaferIDList, true);

            FilterListBoxObjectA.DataSource = KeysAsSortedList(SiteIDList, true);
            FilterListBoxObjectB.DataSource = KeysAsSortedList(HeadNumList, true);

            FilterListBoxObjectE.DataSource = KeysAsSortedList(HBinList, true);
            FilterListBoxObjectF.DataSource = KeysAsSortedList(SBinList, true);



            // select all item items in dialog
            SelectAllFilterItem(FilterListBoxObjectA);
            SelectAllFilterItem(FilterListBoxObjectB);
            SelectAllFilterItem(FilterListBoxObjectC);
            // This list box is disabled and receives no data source here.
            FilterListBoxObjectH.Enabled = false;
            SelectAllFilterItem(FilterListBoxObjectD);
            SelectAllFilterItem(FilterListBoxObjectE);
            SelectAllFilterItem(FilterListBoxObjectF);
            SelectAllFilterItem(FilterListBoxObjectG);




            // The selected grid is bound to the live test-info table and the extracted grid to a
            // copy, so both start with the same rows in the same order. The move handlers rely on
            // this when they use a row index from one grid to find the same test in the other.
            selectedTestDataGrid.DataSource = Form1.CurrentTestInfoTable; // selected tests
            foreach (DataGridViewColumn col in selectedTestDataGrid.Columns)
            {
                col.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            }

            extractedTestDataTable.DataSource = Form1.CurrentTestInfoTable.Copy();        // tests not selected
            foreach (DataGridViewColumn col in extractedTestDataTable.Columns)
            {
                col.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            }


            ApplyDataGridTableColumnFormatting();
        }

        /// <summary>
        /// Fills the distribution-group combo with a fixed list ending in a blank entry, then shows
        /// the name currently held in Form1.
        /// </summary>
        private void PrepareDistributionGroupComboBox()
        {
            // This menu should list available distribution group names
            List<string> namelist = new List<string>();
            namelist.Add("LotID");
            namelist.Add("WaferId");
            namelist.Add("SiteNum");
            namelist.Add("50000");
            namelist.Add("50028");
            namelist.Add("50056");
            namelist.Add("50084");
            namelist.Add("50112");
            namelist.Add("50140");
            namelist.Add("50168");
            namelist.Add("50196");
            namelist.Add("50224");
            namelist.Add("50252");
            namelist.Add("50280");
            namelist.Add("50308");
            namelist.Add("50336");
            namelist.Add("50364");
            namelist.Add("50392");
            namelist.Add("50418");
            namelist.Add("50444");
            namelist.Add("50472");
            namelist.Add(" ");

            // Binding the combo can raise SelectedIndexChanged, which writes the selected entry
            // back to Form1.NewDistributionGroupName.
            DistGroupComboBox.DataSource = namelist;

            // Restores the text from Form1. Whether it matches a list entry is not checked.
            DistGroupComboBox.Text = Form1.NewDistributionGroupName;
        }


        ///------
        ///  Apply Formatting to Datagrid AFTER LOADING DATA
        private void ApplyDataGridTableColumnFormatting()
        {
            // Sizes the number and name columns from the longest values in the test-info table.
            // For example, a largest TEST_NUM of 12345 has 5 digits, giving 5*8+3 = 43 pixels, and
            // a longest name of 20 characters gives 20*7 = 140 pixels.
            if (Form1.CurrentTestInfoTable != null) {
                if (Form1.CurrentTestInfoTable.Rows.Count > 0)
                {
                    // Field<uint> requires TEST_NUM to be stored as uint, otherwise the cast
                    // throws.
                    uint maxtestnum = (from f in Form1.CurrentTestInfoTable.AsEnumerable() select f.Field<uint>("TEST_NUM")).Max();

                    int maxtestnumstrlen = maxtestnum.ToString().Length;

                    int twidth = maxtestnumstrlen * 8 + 3;
                    if (extractedTestDataTable.Rows.Count > 0)
                        extractedTestDataTable.Columns[1].Width = twidth;

                    if (selectedTestDataGrid.Rows.Count > 0)
                        selectedTestDataGrid.Columns[1].Width = twidth;

                    // Every TEST_NAME must be non-null, because Length is read on each one.
                    int maxtestnamestrlen = (from f in Form1.CurrentTestInfoTable.AsEnumerable() select f.Field<string>("TEST_NAME").Length).Max();

                    twidth = maxtestnamestrlen * 7;

                    if (extractedTestDataTable.Rows.Count > 0)
                        extractedTestDataTable.Columns[2].Width = twidth;

                    if (selectedTestDataGrid.Rows.Count > 0)
                        selectedTestDataGrid.Columns[2].Width = twidth;
                }
            }

            foreach(DataGridViewColumn xcol in extractedTestDataTable.Columns)
            {
                // Turning sorting off keeps each grid's row order equal to the bound table's row
                // order, which the shared row indices depend on.
                xcol.SortMode = DataGridViewColumnSortMode.NotSortable;
                xcol.Resizable = DataGridViewTriState.True;
            }

            // Datagrid def styling
            foreach (DataGridViewColumn dcol in selectedTestDataGrid.Columns)
            {
                dcol.SortMode = DataGridViewColumnSortMode.NotSortable;
                dcol.Resizable = DataGridViewTriState.True;
            }
        }



        ///----------
        ///  Multi select box string builder funtion
        ///       selected items joined by OR, empty when all items are selected
        ///       quotes  wrap each value in single quotes
        private string BuildListFilterString(ListBox s_UIListBox, string s_DataFilterItem, bool quotes)
        {
            // Returns "" when every item is selected or the box is empty, meaning no condition on
            // that field. For example, with items 1, 2 and 3, selected 1 and 3, and column
            // SiteNum, the result is "SiteNum = 1 OR SiteNum = 3".
            string sendArr = "";

            if (s_UIListBox.SelectedItems.Count < s_UIListBox.Items.Count)
            {
                if (s_UIListBox.SelectedItems.Count > 0)
                {
                    foreach (object it in s_UIListBox.SelectedItems)
                    {
                        if (sendArr == "")
                        {
                            if (quotes)
                            {
                                // Single quotes inside a value are doubled, as DataColumn
                                // expressions require, so O'Neil becomes 'O''Neil'.
                                sendArr = s_DataFilterItem + " = '" + it.ToString().Replace("'", "''") + "'";
                            }
                            else
                            {
                                sendArr = s_DataFilterItem + " = " + it.ToString() + "";
                            }
                            
                        }
                        else
                        {
                            if (quotes)
                            {
                                sendArr = sendArr + " OR " + s_DataFilterItem + " = '" + it.ToString().Replace("'", "''") + "'";
                            }
                            else
                            {
                                sendArr = sendArr + " OR " + s_DataFilterItem + " = " + it.ToString() + "";
                            }
                            
                        }
                    }
                }
                else   // no items selected  set flag
                {
                    // Cancel leaves the flag clear and the method returns "", so the field then
                    // adds no condition at all.
                    DialogResult res = MessageBox.Show("Results in no rows retained after filtering on " + s_DataFilterItem + ". \nDo you wish to end current session and re-extract?", "No rows cause data error", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                    if (res == DialogResult.OK)
                    {
                        this.FilterCauseNoRow = true;
                    }
                }
            }

            return sendArr;
        }

        ///-----------
        ///  Cascading conditional and clause addition validation funtion builder
        private string FilterAndCascadeAndValidator(string existingstring, string variablestring)
        {
            // A blank or whitespace-only clause leaves the existing string as it is.
            if (variablestring.Trim() != "")
            {
                if (existingstring.Trim() == "")
                {
                    existingstring = "(" + variablestring + ")";
                }
                else {
                    existingstring = existingstring + " AND (" + variablestring + ")";
                }
            }
            return existingstring;
        }

        ///-----------
        ///   Apply Filter Button
        ///       Do the Filtering Actions
        public void DoFilterActions()
        {
            // In filter mode a hidden row in the selected grid means the test is dropped from both
            // the raw data and the test-info table. In select mode only the chart's test list
            // changes.
            if (this.FilterOrSelect) // APPLY FILTERS
            {

                DataTable copyraw = Form1.CurrentRawdataTable.Copy();
                DataTable copyextr = Form1.CurrentTestInfoTable.Copy();


                // Walking backwards keeps the lower indices valid after each RemoveAt. It also
                // relies on the grid rows being in the same order as the test-info table rows.
                for (int i = selectedTestDataGrid.Rows.Count - 1; i >= 0; i--) 
                {
                    DataGridViewRow r = selectedTestDataGrid.Rows[i];

                    // The raw table is expected to hold one column per test, named TEST_ followed
                    // by the test number. Removing a column that does not exist throws.
                    if (r.Visible == false)
                    {
                        // FILTER OUT RAW DATA
                        copyraw.Columns.Remove("TEST_" + r.Cells[0].Value.ToString());

                        // FILTER OUT TEST INFO
                        copyextr.Rows.RemoveAt(r.Index);
                    }

                }


                Form1.CurrentTestInfoTable = copyextr;
                Form1.SelectedTestsForChart = copyextr;     /// on FILTER OR SELECT, the chart data is equivalent to the selected data
                // From here on, Form1 holds the copies with columns and rows removed, and the
                // Select below runs against them.
                Form1.CurrentRawdataTable = copyraw;





                string asds = "";

                // The list boxes supply the conditions unless FilterOtherConditions is checked, in
                // which case the free-text expression is used as typed.
                if (!this.FilterOtherConditions.Checked)  // programmatically change, not checking the action event
                {

                    string dasd = BuildListFilterString(FilterListBoxObjectA, "SiteNum", false);

                    string as0 = BuildListFilterString(FilterListBoxObjectD, "LotID", true);

                    string as1 = BuildListFilterString(FilterListBoxObjectC, "WaferId", true);

                    string as2 = BuildListFilterString(FilterListBoxObjectB, "Headnum", false);

                    string as3 = BuildListFilterString(FilterListBoxObjectE, "Hbin", false);

                    string as4 = BuildListFilterString(FilterListBoxObjectF, "Sbin", false);

                    // This box was filled by the designer rather than from the data, and its
                    // values are quoted.
                    string as5 = BuildListFilterString(FilterListBoxObjectG, "TEST_NUM", true);


                    // Each non-empty clause is wrapped in parentheses and joined with AND. Sites
                    // 1 and 2 with lot A give "(SiteNum = 1 OR SiteNum = 2) AND (LotID = 'A')".
                    asds = FilterAndCascadeAndValidator(asds, dasd);
                    asds = FilterAndCascadeAndValidator(asds, as0);
                    asds = FilterAndCascadeAndValidator(asds, as1);
                    asds = FilterAndCascadeAndValidator(asds, as2);
                    asds = FilterAndCascadeAndValidator(asds, as3);
                    asds = FilterAndCascadeAndValidator(asds, as4);
                    asds = FilterAndCascadeAndValidator(asds, as5);


                } else {

                    asds = this.FilterCsvTextFilterTextBox.Text.Trim();

                }



                // Clears the raw table without evaluating the filter string.
                if (FilterCauseNoRow)  // flag, this indicates user accepted no rows yet set flag
                {
                    MessageBox.Show("Affects all results");
                    Form1.CurrentRawdataTable.Rows.Clear();
                }
                else
                {

                    // An empty expression keeps all rows. The result is sorted by PartId, and an
                    // expression that fails to parse throws here.
                    DataRow[] filterrows = Form1.CurrentRawdataTable.Select(asds, "PartId");
                    if (filterrows.Length == 0) // none retained
                    {
                        // Shows the failing expression first, then the explanation.
                        MessageBox.Show(asds);
                        MessageBox.Show("Cannot find rows with specified filter conditions");
                        // Clear Rows
                        Form1.CurrentRawdataTable.Rows.Clear();
                    }
                    else
                    {
                        // The raw table is replaced by a new table built from the matching rows.
                        Form1.CurrentRawdataTable = filterrows.CopyToDataTable();   //!CAUTION  replaces reference with copy
                        // do not revert to original
                    }
                }
            }
            else   // INDIVIDUAL TEST SELECTIONS  -  easier
            {
                // The chart list starts as a full copy of the test info, and the rows hidden in
                // the selected grid are then removed from it back to front.
                Form1.SelectedTestsForChart = Form1.CurrentTestInfoTable.Copy();

                for (int i = selectedTestDataGrid.Rows.Count - 1; i >= 0; i--)
                {
                    DataGridViewRow r = selectedTestDataGrid.Rows[i];

                    if (r.Visible == false)
                    {
                        Form1.SelectedTestsForChart.Rows.RemoveAt(r.Index); // remove not selected = not to be graphed
                    }
                    
                }
            }



        }


        /// <summary>
        /// Counts entries in SelectedFormTestRows, which the move-left path and move-all append to
        /// and the move-right paths remove from.
        /// </summary>
        private int CountSelectedExtractedTests()
        {
            return this.SelectedFormTestRows.Count;
        }

        ///------------
        ///  Windows dialog onload function (event), on dynamic call
        private void DataFilter_Load(object sender, EventArgs e)
        {
            // Appends the mode to the window title on each load.
            if (FilterOrSelect)
                this.Text = this.Text + " for Apply Filter.";
            else
                this.Text = this.Text + " for Test Selections.";

            DataTable dt = new DataTable();

            dt.Columns.Add("Displayname", typeof(string));
            dt.Columns.Add("datatype", typeof(int));


            // Offers raw columns 2 through 12, which is eleven columns, as clause fields, each
            // paired with its column index. The raw table must have at least 13 columns.
            for (int i = 2; i < 13; i++)
            {
                dt.Rows.Add(new object[] { Form1.CurrentRawdataTable.Columns[i].ColumnName, i });
            }

            // DataSource is set before DisplayMember and ValueMember, so an early
            // SelectedIndexChanged can see a DataRowView as the value.
            // FilterCsvDropDown_SelectedIndexChanged tests for that case.
            FltrCompValCombo.DataSource = dt;
            FltrCompValCombo.DisplayMember = "Displayname";
            FltrCompValCombo.ValueMember = "datatype";
            // Needs the operator items that the designer adds.
            listOperatorDataFiterComboBox.SelectedIndex = 0;  //!CAUTION on change


            if (this.FilterOrSelect == true) 
            { 
                FilterClauseGroupBox.Enabled = true; 
            } 
            else 
                FilterClauseGroupBox.Enabled = false;


            DistGroupComboBox.Enabled = IsGroupEnabled; 
        }

        ///------------
        ///  Apply button, store the test selection and hide the window
        private void FltrApplyButton_Click(object sender, EventArgs e)
        {
            // In test-selection mode the chosen row indices are saved under the test-info table's
            // name, replacing any earlier list, and then flushed. AppConfig must have been
            // supplied through the LocalConfig constructor.
            if (!FilterOrSelect)
            {
                string tableName = Form1.CurrentTestInfoTable.TableName;
                if (!AppConfig.TestSelectionDict.ContainsKey(tableName))
                {
                    AppConfig.TestSelectionDict[tableName] = new List<int>();
                }
                AppConfig.TestSelectionDict[tableName].Clear();
                foreach (int rowIndex in SelectedFormTestRows)
                {
                    AppConfig.TestSelectionDict[tableName].Add(rowIndex);
                }
                AppConfig.Flush();
            }

            // For the Correlation report, selecting more than five tests asks for confirmation.
            // Answering No leaves the dialog open and its status unchanged.
            if (Form1.CurrentReport == "Correlation" && CountSelectedExtractedTests() > 5)
            {
                DialogResult res = MessageBox.Show("More than five tests are selected for this report. Do you wish to continue?", "Too many tests", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
                if (res == DialogResult.Yes)
                {
                    // Hide keeps the form and its grids alive, so the caller can read
                    // FilterWindowApplyStatus and DoFilterActions can still read the row
                    // visibility.
                    this.Hide();
                    this.FilterWindowApplyStatus = true;
                    this.FilterCauseNoRow = false;
                }
            }
            else
            {
                this.Hide();
                this.FilterWindowApplyStatus = true;
                this.FilterCauseNoRow = false;
            }
        }

        //-------------
        // Process the extracted data
        private void DataFilter_Shown(object sender, EventArgs e)
        {
            // The first show populates everything and sets the grids' initial state. Later shows
            // rebuild the lists and grids but keep the data Form1 now holds.
            this.FilterWindowApplyStatus = false;       // unless user choose to click apply and get the window to hide (which means not cancelled)

            if (Form1.FilterWinFirstRun)                // a temp check variable in form1, 
            {

                if (Form1.ExtractStatus == true)        // if data extracted successful
                {
                    GetExisitingFormData();


                    ApplyDataGridSelectionFilter(extractedTestDataTable, true);


                    if (this.FilterOrSelect)     // show the concept that individual test on left is selected
                    {
                        // In filter mode the selected grid starts empty and every test is listed
                        // as extracted.
                        ApplyDataGridSelectionFilter(selectedTestDataGrid, false);
                    }
                    else
                    {
                        SelectExistingTestsInGrid(Form1.SelectedTestsForChart);       // to show the concept that
                        // Restores the saved row indices for this table name, if there are any.
                        // Test-selection mode needs a non-null AppConfig here.
                        if (AppConfig.TestSelectionDict.ContainsKey(Form1.CurrentTestInfoTable.TableName))
                            SelectedFormTestRows = new List<int>(AppConfig.TestSelectionDict[Form1.CurrentTestInfoTable.TableName]);

                        
                    }
                }
                else {
                    MessageBox.Show("Not Extracted");
                }

                // Runs even when the data was not extracted, so the group combo is always filled
                // on the first show.
                PrepareDistributionGroupComboBox();
                Form1.FilterWinFirstRun = false;       // set after the users click can clause activation via interaction

            }
            else {        // do not discard existing rows, user may have changed stuff
                GetExisitingFormData();

                if (this.FilterOrSelect)     // show the concept that individual test on left is selected
                {
                    // On later shows in filter mode every test starts on the selected side.
                    ApplyDataGridSelectionFilter(selectedTestDataGrid, true);
                    ApplyDataGridSelectionFilter(extractedTestDataTable, false);

                }
                else { 
                    SelectExistingTestsInGrid(Form1.SelectedTestsForChart);       // to show the concept that
                }
            }
             
        }

        private void FltrCancelButton_Click(object sender, EventArgs e)
        {
            // Hiding skips the status flag, so FilterWindowApplyStatus stays false from the Shown
            // reset.
            this.Hide();    // use hide, not closed
        }

        /// <summary>
        /// Moves every test back to the extracted side and empties the selection list.
        /// </summary>
        private void FltrRtnAllButton_Click(object sender, EventArgs e)
        {
            ApplyDataGridSelectionFilter(selectedTestDataGrid, false);
            ApplyDataGridSelectionFilter(extractedTestDataTable, true);

            extractedTestDataTable.ColumnHeadersVisible = true;
            SelectedFormTestRows.Clear();
        }

        /// <summary>
        /// Both move-right paths, this one and the double-click, first reveal the matching
        /// extracted rows for all selected rows, then deselect and hide those rows in the selected
        /// grid.
        /// </summary>
        private void FltrMoveRightButton_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow r in selectedTestDataGrid.SelectedRows)
            {
                extractedTestDataTable.Rows[r.Index].Visible = true;
            }

            foreach (DataGridViewRow r in selectedTestDataGrid.SelectedRows)
            {
                // List.Remove removes only the first matching index.
                SelectedFormTestRows.Remove(r.Index);
                selectedTestDataGrid.CurrentCell = null;
                r.Selected = false;
                r.Visible = false;
            }
        }

        /* Function to Move the highlighted unselected tests into the selected panel */
        private void MoveSelectedTestToUnselectedPanel()
        {
            // Moves the highlighted rows of the extracted grid into the selected grid, using each
            // row's index to find the same test there, and records each index in
            // SelectedFormTestRows.
            int oldSelectedItemCount = extractedTestDataTable.SelectedRows.Count;
            foreach (DataGridViewRow r in extractedTestDataTable.SelectedRows)
            {
                selectedTestDataGrid.Rows[r.Index].Visible = true;
                SelectedFormTestRows.Add(r.Index);
            }

            foreach (DataGridViewRow r in extractedTestDataTable.SelectedRows)
            {
                // The current cell is cleared before each hide, because the grid will not hide the
                // row that holds it.
                extractedTestDataTable.CurrentCell = null;
                r.Selected = false;
                r.Visible = false;

            }
        }

        private void FltrMoveLeftButton_Click(object sender, EventArgs e)
        {
            MoveSelectedTestToUnselectedPanel();
        }

        /* Function to Get All Test */
        private void FltrMoveAllButton_Click(object sender, EventArgs e)
        {
            // Shows every test as selected and appends each index from 0 to Count-1 to
            // SelectedFormTestRows without clearing the list first.
            ApplyDataGridSelectionFilter(selectedTestDataGrid, true);
            ApplyDataGridSelectionFilter(extractedTestDataTable, false);

            for (int i = 0; i < extractedTestDataTable.Rows.Count; i++)
            {
                SelectedFormTestRows.Add(i);
            }
        }

        /// <summary>
        /// Builds one clause and appends it to the free-text filter. It uses FltrCompValCombo as
        /// the field unless the checkbox is set, in which case the field comes from the first
        /// selected test in the selected grid.
        /// </summary>
        private void addFilterFieldToCsvFilterButton_Click(object sender, EventArgs e)
        {
            String selecteditem = FltrCompValCombo.Text;

            if (!radioButtonUserDefinedComplicatedFilter.Checked)
            {
                // Nothing is added when the field or the value is blank.
                if ( (!string.IsNullOrEmpty(selecteditem)) && (!string.IsNullOrEmpty(FltrCompValText.Text.Trim())) )
                {
                    if ( (TargetDataColumnDataType == typeof(System.String)) || (TargetDataColumnDataType == typeof(System.Char)) )
                    {
                        // Text operands need quotes
                        selecteditem = selecteditem + " " + listOperatorDataFiterComboBox.Text + " '" + FltrCompValText.Text.Trim() + "'";
                    }
                    else if ((TargetDataColumnDataType == typeof(System.Int32)) || (TargetDataColumnDataType == typeof(System.UInt32))
                          || (TargetDataColumnDataType == typeof(System.Int16)) || (TargetDataColumnDataType == typeof(System.UInt16))
                          || (TargetDataColumnDataType == typeof(System.Byte)) || (TargetDataColumnDataType == typeof(System.Double))
                          || (TargetDataColumnDataType == typeof(System.Single)))
                    {
                        // Numbers, no quotes needed. Wildcards are not valid.
                        if (listOperatorDataFiterComboBox.Text != "Like")
                        {
                            // No spaces are inserted here, so the operator text has to carry its
                            // own spacing. For a type that matches none of the branches, only the
                            // bare field name goes forward.
                            selecteditem = selecteditem + listOperatorDataFiterComboBox.Text + FltrCompValText.Text.Trim();
                        }
                        else
                        {
                            MessageBox.Show("The selected operator is not valid for this field type.", "Invalid operator", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return;
                        }
                    }
                    else if (TargetDataColumnDataType == typeof(System.DateTime))
                    {
                        // Dates are enclosed by the date delimiter. Wildcards are not valid.
                        if (listOperatorDataFiterComboBox.Text != "Like")
                        {
                            // Dates are wrapped in # as DataColumn expressions require, so a value
                            // of 1/2/2020 becomes #1/2/2020#.
                            selecteditem = selecteditem + listOperatorDataFiterComboBox.Text + "#" + FltrCompValText.Text.Trim() + "#";
                        }
                        else
                        {
                            MessageBox.Show("The selected operator is not valid for this field type.", "Invalid operator", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return;
                        }
                    }
                    else if (TargetDataColumnDataType == typeof(System.Boolean))
                    {
                        // Only equality operators are valid
                        if (listOperatorDataFiterComboBox.Text == " = " || listOperatorDataFiterComboBox.Text == "NotLike")
                        {
                            selecteditem = selecteditem + listOperatorDataFiterComboBox.Text + FltrCompValText.Text.Trim();
                        }
                        else
                        {
                            MessageBox.Show("Only equality operators are valid for this field type.", "Invalid operator", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return;
                        }
                    }

                    // Show in the text box
                    if (!string.IsNullOrEmpty(FilterCsvTextFilterTextBox.Text.Trim()))
                    {
                        // Joins with the chosen operator. For example, existing "A" with join OR
                        // and new "B" becomes "A OR B".
                        FilterCsvTextFilterTextBox.Text = FilterCsvTextFilterTextBox.Text + " " + FilterClauseJoinOperatorComboBox.Text.Trim() + " " + selecteditem;
                    } else 
                        FilterCsvTextFilterTextBox.Text = selecteditem;
                }
            }
            else
            {
                // Test columns are treated as Single, and no quotes or type checks are applied to
                // them.
                TargetDataColumnDataType = typeof(System.Single);
                if (selectedTestDataGrid.SelectedRows.Count != 0)
                {
                    // Test columns in the raw table are named TEST_ followed by the test number.
                    selecteditem = "TEST_" + selectedTestDataGrid.SelectedRows[0].Cells[0].Value.ToString();
                    selecteditem = selecteditem + listOperatorDataFiterComboBox.Text + FltrCompValText.Text.Trim();

                    // Tack
                    if (!string.IsNullOrEmpty(FilterCsvTextFilterTextBox.Text.Trim()))
                    {
                        FilterCsvTextFilterTextBox.Text = FilterCsvTextFilterTextBox.Text + " " + FilterClauseJoinOperatorComboBox.Text.Trim() + " " + selecteditem;
                    }
                    else
                        FilterCsvTextFilterTextBox.Text = selecteditem;

                }
                else
                {
                    MessageBox.Show("No measurands selected, please choose a testname from the Tests Unselected panel \nLeft double click a testname to add.", "Warning",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        private void btnResetExttes_Click(object sender, EventArgs e)
        {
            // Points Form1 back at the stored tables at CurrentRawTableIndex, using the same index
            // for both the raw table and the test info, so earlier filtering is no longer what
            // Form1 holds.
            Form1.CurrentRawdataTable = Form1.DataStore.ResultDataTables.Tables[Form1.CurrentRawTableIndex];
            Form1.CurrentTestInfoTable = Form1.DataStore.TestInfoTables.Tables[Form1.CurrentRawTableIndex];
            // Extracted Test Raw Table
            GetExisitingFormData();

            // After the reset every test appears as extracted and none as selected.
            ApplyDataGridSelectionFilter(extractedTestDataTable, true);
            ApplyDataGridSelectionFilter(selectedTestDataGrid, false);
        }

        private void FilterCsvDropDown_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (FltrCompValCombo.DataSource != null)
            {
                // The value is the column index stored by DataFilter_Load. A DataRowView value
                // appears while binding is still in progress and is skipped.
                string fieldIndex = FltrCompValCombo.SelectedValue.ToString();
                if (!string.IsNullOrEmpty(fieldIndex) && !fieldIndex.Contains("System.Data.DataRowView"))
                {
                    // Findout the column data type for the lhs of the operator
                    TargetDataColumnDataType = Form1.CurrentRawdataTable.Columns[int.Parse(fieldIndex)].DataType;
                }
            }
        }

        private void UserFilterGroupBox_Enter(object sender, EventArgs e)
        {
            // Checking the box raises FilterOtherConditions_CheckedChanged, which switches which
            // group box is enabled.
            FilterOtherConditions.Checked = true;
        }

        private void FilterOtherConditions_CheckedChanged(object sender, EventArgs e)
        {
            // Only one of the two filter sources is editable at a time. This overrides the group
            // state set in DataFilter_Load.
            if (FilterOtherConditions.Checked)
            {
                UserFilterGroupBox.Enabled = true;
                FilterClauseGroupBox.Enabled = false;
            }
            else
            {
                UserFilterGroupBox.Enabled = false;
                FilterClauseGroupBox.Enabled = true;
            }
        }

        private void clearFltrStatementButton_Click(object sender, EventArgs e)
        {
            FilterCsvTextFilterTextBox.Text = "";
        }

        private void radioButtonUserDefinedComplicatedFilter_CheckedChanged(object sender, EventArgs e)
        {
            // In test-column mode the field comes from the selected grid, so the field combo is
            // disabled.
            if (radioButtonUserDefinedComplicatedFilter.Checked)
            {
                FltrCompValCombo.Enabled = false;
                selectedGridPanel.BorderStyle = BorderStyle.Fixed3D;
            }
            else
            {
                FltrCompValCombo.Enabled = true;
                selectedGridPanel.BorderStyle = BorderStyle.FixedSingle;
            }
        }





        ///-----------------------
        /// Handler function for test info grid search criteria text TestNumberFilterStr
        /// A starting search function
        private void SearchCriteriaTextBoxA_TextChanged(object sender, EventArgs e)
        {
            HiddenTestTableFilteredRowIndexList.Clear();   /*!IMPORTANT  The mechanism is to remove ones not shown. Must be reset or grid will be permanantly altered. Unware easily */

            // Prefix match on the second column of the bound table, compared case-sensitively. An
            // empty pattern matches every row.
            string strFilter = SearchCriteriaTextBoxA.Text.Trim();
            DataTable dt = (DataTable)extractedTestDataTable.DataSource;

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                extractedTestDataTable.Rows[i].Selected = false;
                string sName = dt.Rows[i][1].ToString();
                if (sName.StartsWith(strFilter))
                {
                    // A matching row that is already selected stays hidden, so it is not listed on
                    // both sides.
                    if (!SelectedFormTestRows.Contains(i))
                        extractedTestDataTable.Rows[i].Visible = true;
                }
                else
                {
                    // The current cell is cleared before hiding, for the same reason as in
                    // ApplyDataGridSelectionFilter.
                    extractedTestDataTable.CurrentCell = null;
                    HiddenTestTableFilteredRowIndexList.Add(i);
                    extractedTestDataTable.Rows[i].Visible = false;

                }
            }

        }

        ///-----------------------
        /// Handler function for test info grid search criteria box1
        private void SearchCriteriaTextBoxB_TextChanged(object sender, EventArgs e)
        {
            HiddenTestTableFilteredRowIndexList.Clear();

            // Both sides are upper-cased, so this is a case-insensitive substring match on the
            // third column.
            string strFilter2 = SearchCriteriaTextBoxB.Text.Trim().ToUpper();
            DataTable dt2 = (DataTable)extractedTestDataTable.DataSource;
            for (int i = 0; i < dt2.Rows.Count; i++)
            {
                extractedTestDataTable.Rows[i].Selected = false;
                string bTestName = dt2.Rows[i][2].ToString().ToUpper();
                if (bTestName.Contains(strFilter2))
                {
                    // Same rule as the prefix search: a test already on the selected side stays
                    // hidden here.
                    if (!SelectedFormTestRows.Contains(i))
                        extractedTestDataTable.Rows[i].Visible = true;
                }
                else
                {
                    extractedTestDataTable.CurrentCell = null;
                    HiddenTestTableFilteredRowIndexList.Add(i);
                    extractedTestDataTable.Rows[i].Visible = false;
                }
            }
        }

        // Clear Text Boxes and show the rows hidden by the search
        private void buttonClearSearchFilter_Click(object sender, EventArgs e)
        {
            // Emptying the boxes raises TextChanged only if their text actually changes. That
            // re-runs the search with an empty pattern, and the loop below shows any rows still
            // recorded as hidden.
            SearchCriteriaTextBoxA.Text = "";
            SearchCriteriaTextBoxB.Text = "";

            foreach (int hiddenIndex in HiddenTestTableFilteredRowIndexList)
            {
                extractedTestDataTable.Rows[hiddenIndex].Visible = true;
            }
            extractedTestDataTable.CurrentCell = null;
            HiddenTestTableFilteredRowIndexList.Clear();

            // Leaves no row highlighted, so a later move does not pick up rows highlighted by the
            // search.
            foreach (DataGridViewRow row in extractedTestDataTable.Rows)
            {
                row.Selected = false;
            }
        }

        /// <summary>
        /// Entering either box wipes both searches, so the grid never shows the result of two
        /// patterns at once.
        /// </summary>
        private void SearchCriteriaTextBoxA_Enter(object sender, EventArgs e)
        {
            // Clear the box when the user intends
            SearchCriteriaTextBoxA.Text = "";   // !IMPORTANT triggers textbox1 changed event
            SearchCriteriaTextBoxB.Text = "";   // !IMPORTANT triggers textbox2 changed event
        }

        private void SearchCriteriaTextBoxB_Enter(object sender, EventArgs e)
        {
            SearchCriteriaTextBoxA.Text = "";
            SearchCriteriaTextBoxB.Text = "";
        }

        private void SearchCriteriaTextBoxA_KeyUp(object sender, KeyEventArgs e)
        {
            // The first Return highlights every visible extracted row. A second Return with no key
            // in between moves those rows and clears the box. Any other key starts the sequence
            // over.
            if (e.KeyCode == Keys.Return)
            {
                if (!isSelcalled)
                {
                    foreach (DataGridViewRow rw in extractedTestDataTable.Rows)
                    {
                        if (rw.Visible == true)
                            rw.Selected = true;
                    }

                    isSelcalled = true;
                }
                else
                {
                    MoveSelectedTestToUnselectedPanel();
                    isSelcalled = false;
                    // Clearing the text re-runs the search with an empty pattern, which shows the
                    // remaining unselected tests again.
                    SearchCriteriaTextBoxA.Text = "";   // this triggers textbox1 changed event
                }
            }
            else
            {
                isSelcalled = false;
            }
        }

        private void SearchCriteriaTextBoxB_KeyUp(object sender, KeyEventArgs e)
        {
            // Same two-step Return sequence as box A, sharing the same isSelcalled flag.
            if (e.KeyCode == Keys.Return)
            {
                if (!isSelcalled)
                {
                    foreach (DataGridViewRow row in extractedTestDataTable.Rows)
                    {
                        if (row.Visible == true)
                            row.Selected = true;
                    }

                    isSelcalled = true;
                }
                else
                {
                    MoveSelectedTestToUnselectedPanel();
                    isSelcalled = false;
                    SearchCriteriaTextBoxB.Text = "";
                }
            }
            else
            {
                isSelcalled = false;
            }
        }

        private void extractedTestDataTable_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Double-clicking moves every highlighted row, not only the row that was clicked.
            MoveSelectedTestToUnselectedPanel();
        }

        private void selectedTestDataGrid_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            foreach (DataGridViewRow r in selectedTestDataGrid.SelectedRows)
            {
                extractedTestDataTable.Rows[r.Index].Visible = true;
            }

            foreach (DataGridViewRow r in selectedTestDataGrid.SelectedRows)
            {
                SelectedFormTestRows.Remove(r.Index);
                selectedTestDataGrid.CurrentCell = null;
                r.Selected = false;
                r.Visible = false;
            }
        }

        private void DistGroupComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The blank list entry is trimmed to an empty name.
            if (DistGroupComboBox.SelectedValue != null)
            {
                Form1.NewDistributionGroupName = DistGroupComboBox.SelectedValue.ToString().Trim();
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Releases the designer's component container, if one was created, before the base
            // form is disposed.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the control tree, with sizes, positions and texts loaded from the form's
        /// resources. Both grids are read-only with full-row selection, the list boxes are
        /// multi-select, and searchApplyButton shares the Apply button's Click handler.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataFilterWin));
            this.testSplitContainer = new System.Windows.Forms.SplitContainer();
            this.extractedTestDataTable = new System.Windows.Forms.DataGridView();
            this.extractedTestNumColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.extractedTestNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.extractedTestsLabel = new System.Windows.Forms.Label();
            this.selectedGridPanel = new System.Windows.Forms.Panel();
            this.selectedTestDataGrid = new System.Windows.Forms.DataGridView();
            this.selectedTestNumColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.selectedTestNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.selectedTestsLabel = new System.Windows.Forms.Label();
            this.moveButtonPanel = new System.Windows.Forms.Panel();
            this.DistGroupComboBox = new System.Windows.Forms.ComboBox();
            this.distGroupLabel = new System.Windows.Forms.Label();
            this.FltrMoveLeftButton = new System.Windows.Forms.Button();
            this.FltrMoveRightButton = new System.Windows.Forms.Button();
            this.FltrMoveAllButton = new System.Windows.Forms.Button();
            this.FltrRtnAllButton = new System.Windows.Forms.Button();
            this.bottomPanel = new System.Windows.Forms.Panel();
            this.UserFilterGroupBox = new System.Windows.Forms.GroupBox();
            this.FilterCsvTextFilterTextBox = new System.Windows.Forms.RichTextBox();
            this.clauseBuilderPanel = new System.Windows.Forms.Panel();
            this.FilterClauseJoinOperatorComboBox = new System.Windows.Forms.ComboBox();
            this.clauseLabelA = new System.Windows.Forms.Label();
            this.clauseLabelB = new System.Windows.Forms.Label();
            this.clauseLabelC = new System.Windows.Forms.Label();
            this.clearFltrStatementButton = new System.Windows.Forms.Button();
            this.clauseActionButton = new System.Windows.Forms.Button();
            this.addFilterFieldToCsvFilterButton = new System.Windows.Forms.Button();
            this.FltrCompValText = new System.Windows.Forms.TextBox();
            this.listOperatorDataFiterComboBox = new System.Windows.Forms.ComboBox();
            this.FltrCompValCombo = new System.Windows.Forms.ComboBox();
            this.actionPanel = new System.Windows.Forms.Panel();
            this.FilterOtherConditions = new System.Windows.Forms.CheckBox();
            this.FltrCancelButton = new System.Windows.Forms.Button();
            this.FltrApplyButton = new System.Windows.Forms.Button();
            this.radioButtonUserDefinedComplicatedFilter = new System.Windows.Forms.CheckBox();
            this.topPanel = new System.Windows.Forms.Panel();
            this.testSelectionGroupBox = new System.Windows.Forms.GroupBox();
            this.searchPanel = new System.Windows.Forms.Panel();
            this.searchApplyButton = new System.Windows.Forms.Button();
            this.buttonClearSearchFilter = new System.Windows.Forms.Button();
            this.SearchCriteriaTextBoxB = new System.Windows.Forms.TextBox();
            this.SearchCriteriaTextBoxA = new System.Windows.Forms.TextBox();
            this.btnResetExttes = new System.Windows.Forms.Button();
            this.FilterClauseGroupBox = new System.Windows.Forms.GroupBox();
            this.listFilterPanel = new System.Windows.Forms.Panel();
            this.sBinPanel = new System.Windows.Forms.Panel();
            this.FilterListBoxObjectF = new System.Windows.Forms.ListBox();
            this.sBinLabel = new System.Windows.Forms.Label();
            this.hBinPanel = new System.Windows.Forms.Panel();
            this.FilterListBoxObjectE = new System.Windows.Forms.ListBox();
            this.hBinLabel = new System.Windows.Forms.Label();
            this.disabledListPanel = new System.Windows.Forms.Panel();
            this.FilterListBoxObjectH = new System.Windows.Forms.ListBox();
            this.disabledListLabel = new System.Windows.Forms.Label();
            this.listBoxPanel = new System.Windows.Forms.Panel();
            this.FilterListBoxObjectC = new System.Windows.Forms.ListBox();
            this.separatorPanelA = new System.Windows.Forms.Panel();
            this.separatorPanelB = new System.Windows.Forms.Panel();
            this.listLabelA = new System.Windows.Forms.Label();
            this.listLabelB = new System.Windows.Forms.Label();
            this.listLabelC = new System.Windows.Forms.Label();
            this.listLabelD = new System.Windows.Forms.Label();
            this.FilterListBoxObjectB = new System.Windows.Forms.ListBox();
            this.FilterListBoxObjectG = new System.Windows.Forms.ListBox();
            this.FilterListBoxObjectA = new System.Windows.Forms.ListBox();
            this.FilterListBoxObjectD = new System.Windows.Forms.ListBox();
            ((System.ComponentModel.ISupportInitialize)(this.testSplitContainer)).BeginInit();
            this.testSplitContainer.Panel1.SuspendLayout();
            this.testSplitContainer.Panel2.SuspendLayout();
            this.testSplitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.extractedTestDataTable)).BeginInit();
            this.selectedGridPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.selectedTestDataGrid)).BeginInit();
            this.moveButtonPanel.SuspendLayout();
            this.bottomPanel.SuspendLayout();
            this.UserFilterGroupBox.SuspendLayout();
            this.clauseBuilderPanel.SuspendLayout();
            this.actionPanel.SuspendLayout();
            this.topPanel.SuspendLayout();
            this.testSelectionGroupBox.SuspendLayout();
            this.searchPanel.SuspendLayout();
            this.FilterClauseGroupBox.SuspendLayout();
            this.listFilterPanel.SuspendLayout();
            this.sBinPanel.SuspendLayout();
            this.hBinPanel.SuspendLayout();
            this.disabledListPanel.SuspendLayout();
            this.listBoxPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // testSplitContainer
            // 
            resources.ApplyResources(this.testSplitContainer, "testSplitContainer");
            this.testSplitContainer.Name = "testSplitContainer";
            // 
            // testSplitContainer.Panel1
            // 
            this.testSplitContainer.Panel1.Controls.Add(this.extractedTestDataTable);
            this.testSplitContainer.Panel1.Controls.Add(this.extractedTestsLabel);
            // 
            // testSplitContainer.Panel2
            // 
            this.testSplitContainer.Panel2.Controls.Add(this.selectedGridPanel);
            this.testSplitContainer.Panel2.Controls.Add(this.selectedTestsLabel);
            this.testSplitContainer.Panel2.Controls.Add(this.moveButtonPanel);
            // 
            // extractedTestDataTable
            // 
            this.extractedTestDataTable.AllowUserToAddRows = false;
            this.extractedTestDataTable.AllowUserToDeleteRows = false;
            this.extractedTestDataTable.AllowUserToOrderColumns = true;
            this.extractedTestDataTable.AllowUserToResizeRows = false;
            this.extractedTestDataTable.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.extractedTestDataTable.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.extractedTestDataTable.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.extractedTestNumColumn,
            this.extractedTestNameColumn});
            resources.ApplyResources(this.extractedTestDataTable, "extractedTestDataTable");
            this.extractedTestDataTable.GridColor = System.Drawing.Color.White;
            this.extractedTestDataTable.Name = "extractedTestDataTable";
            this.extractedTestDataTable.ReadOnly = true;
            this.extractedTestDataTable.RowHeadersVisible = false;
            this.extractedTestDataTable.RowTemplate.Height = 18;
            this.extractedTestDataTable.RowTemplate.ReadOnly = true;
            this.extractedTestDataTable.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.extractedTestDataTable.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.extractedTestDataTable.VirtualMode = true;
            this.extractedTestDataTable.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.extractedTestDataTable_MouseDoubleClick);
            // 
            // extractedTestNumColumn
            // 
            this.extractedTestNumColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.extractedTestNumColumn.DataPropertyName = "TEST_NUM";
            this.extractedTestNumColumn.Frozen = true;
            resources.ApplyResources(this.extractedTestNumColumn, "TEST_NUM");
            this.extractedTestNumColumn.Name = "TEST_NUM";
            this.extractedTestNumColumn.ReadOnly = true;
            this.extractedTestNumColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // extractedTestNameColumn
            // 
            this.extractedTestNameColumn.DataPropertyName = "TEST_NAME";
            this.extractedTestNameColumn.Frozen = true;
            resources.ApplyResources(this.extractedTestNameColumn, "TEST_NAME");
            this.extractedTestNameColumn.Name = "TEST_NAME";
            this.extractedTestNameColumn.ReadOnly = true;
            this.extractedTestNameColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // extractedTestsLabel
            // 
            resources.ApplyResources(this.extractedTestsLabel, "extractedTestsLabel");
            this.extractedTestsLabel.Name = "extractedTestsLabel";
            // 
            // selectedGridPanel
            // 
            this.selectedGridPanel.Controls.Add(this.selectedTestDataGrid);
            resources.ApplyResources(this.selectedGridPanel, "selectedGridPanel");
            this.selectedGridPanel.Name = "selectedGridPanel";
            // 
            // selectedTestDataGrid
            // 
            this.selectedTestDataGrid.AllowUserToAddRows = false;
            this.selectedTestDataGrid.AllowUserToDeleteRows = false;
            this.selectedTestDataGrid.AllowUserToOrderColumns = true;
            this.selectedTestDataGrid.AllowUserToResizeRows = false;
            this.selectedTestDataGrid.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.selectedTestDataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.selectedTestDataGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.selectedTestNumColumn,
            this.selectedTestNameColumn});
            resources.ApplyResources(this.selectedTestDataGrid, "selectedTestDataGrid");
            this.selectedTestDataGrid.GridColor = System.Drawing.Color.White;
            this.selectedTestDataGrid.Name = "selectedTestDataGrid";
            this.selectedTestDataGrid.ReadOnly = true;
            this.selectedTestDataGrid.RowHeadersVisible = false;
            this.selectedTestDataGrid.RowTemplate.Height = 18;
            this.selectedTestDataGrid.RowTemplate.ReadOnly = true;
            this.selectedTestDataGrid.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.selectedTestDataGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.selectedTestDataGrid.VirtualMode = true;
            this.selectedTestDataGrid.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.selectedTestDataGrid_MouseDoubleClick);
            // 
            // selectedTestNumColumn
            // 
            this.selectedTestNumColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.selectedTestNumColumn.DataPropertyName = "TEST_NUM";
            this.selectedTestNumColumn.Frozen = true;
            resources.ApplyResources(this.selectedTestNumColumn, "selectedTestNumColumn");
            this.selectedTestNumColumn.Name = "selectedTestNumColumn";
            this.selectedTestNumColumn.ReadOnly = true;
            this.selectedTestNumColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // selectedTestNameColumn
            // 
            this.selectedTestNameColumn.DataPropertyName = "TEST_NAME";
            this.selectedTestNameColumn.Frozen = true;
            resources.ApplyResources(this.selectedTestNameColumn, "selectedTestNameColumn");
            this.selectedTestNameColumn.Name = "selectedTestNameColumn";
            this.selectedTestNameColumn.ReadOnly = true;
            this.selectedTestNameColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // selectedTestsLabel
            // 
            resources.ApplyResources(this.selectedTestsLabel, "selectedTestsLabel");
            this.selectedTestsLabel.Name = "selectedTestsLabel";
            // 
            // moveButtonPanel
            // 
            this.moveButtonPanel.Controls.Add(this.DistGroupComboBox);
            this.moveButtonPanel.Controls.Add(this.distGroupLabel);
            this.moveButtonPanel.Controls.Add(this.FltrMoveLeftButton);
            this.moveButtonPanel.Controls.Add(this.FltrMoveRightButton);
            this.moveButtonPanel.Controls.Add(this.FltrMoveAllButton);
            this.moveButtonPanel.Controls.Add(this.FltrRtnAllButton);
            resources.ApplyResources(this.moveButtonPanel, "moveButtonPanel");
            this.moveButtonPanel.Name = "moveButtonPanel";
            // 
            // DistGroupComboBox
            // 
            this.DistGroupComboBox.FormattingEnabled = true;
            resources.ApplyResources(this.DistGroupComboBox, "DistGroupComboBox");
            this.DistGroupComboBox.Name = "DistGroupComboBox";
            this.DistGroupComboBox.SelectedIndexChanged += new System.EventHandler(this.DistGroupComboBox_SelectedIndexChanged);
            // 
            // distGroupLabel
            // 
            resources.ApplyResources(this.distGroupLabel, "distGroupLabel");
            this.distGroupLabel.Name = "distGroupLabel";
            // 
            // FltrMoveLeftButton
            // 
            resources.ApplyResources(this.FltrMoveLeftButton, "FltrMoveLeftButton");
            this.FltrMoveLeftButton.Name = "FltrMoveLeftButton";
            this.FltrMoveLeftButton.UseVisualStyleBackColor = true;
            this.FltrMoveLeftButton.Click += new System.EventHandler(this.FltrMoveLeftButton_Click);
            // 
            // FltrMoveRightButton
            // 
            resources.ApplyResources(this.FltrMoveRightButton, "FltrMoveRightButton");
            this.FltrMoveRightButton.Name = "FltrMoveRightButton";
            this.FltrMoveRightButton.UseVisualStyleBackColor = true;
            this.FltrMoveRightButton.Click += new System.EventHandler(this.FltrMoveRightButton_Click);
            // 
            // FltrMoveAllButton
            // 
            resources.ApplyResources(this.FltrMoveAllButton, "FltrMoveAllButton");
            this.FltrMoveAllButton.Name = "FltrMoveAllButton";
            this.FltrMoveAllButton.UseVisualStyleBackColor = true;
            this.FltrMoveAllButton.Click += new System.EventHandler(this.FltrMoveAllButton_Click);
            // 
            // FltrRtnAllButton
            // 
            resources.ApplyResources(this.FltrRtnAllButton, "FltrRtnAllButton");
            this.FltrRtnAllButton.Name = "FltrRtnAllButton";
            this.FltrRtnAllButton.UseVisualStyleBackColor = true;
            this.FltrRtnAllButton.Click += new System.EventHandler(this.FltrRtnAllButton_Click);
            // 
            // bottomPanel
            // 
            this.bottomPanel.Controls.Add(this.UserFilterGroupBox);
            this.bottomPanel.Controls.Add(this.actionPanel);
            resources.ApplyResources(this.bottomPanel, "bottomPanel");
            this.bottomPanel.Name = "bottomPanel";
            // 
            // UserFilterGroupBox
            // 
            this.UserFilterGroupBox.Controls.Add(this.FilterCsvTextFilterTextBox);
            this.UserFilterGroupBox.Controls.Add(this.clauseBuilderPanel);
            resources.ApplyResources(this.UserFilterGroupBox, "UserFilterGroupBox");
            this.UserFilterGroupBox.Name = "UserFilterGroupBox";
            this.UserFilterGroupBox.TabStop = false;
            this.UserFilterGroupBox.Enter += new System.EventHandler(this.UserFilterGroupBox_Enter);
            // 
            // FilterCsvTextFilterTextBox
            // 
            resources.ApplyResources(this.FilterCsvTextFilterTextBox, "FilterCsvTextFilterTextBox");
            this.FilterCsvTextFilterTextBox.Name = "FilterCsvTextFilterTextBox";
            // 
            // clauseBuilderPanel
            // 
            this.clauseBuilderPanel.Controls.Add(this.FilterClauseJoinOperatorComboBox);
            this.clauseBuilderPanel.Controls.Add(this.clauseLabelA);
            this.clauseBuilderPanel.Controls.Add(this.clauseLabelB);
            this.clauseBuilderPanel.Controls.Add(this.clauseLabelC);
            this.clauseBuilderPanel.Controls.Add(this.clearFltrStatementButton);
            this.clauseBuilderPanel.Controls.Add(this.clauseActionButton);
            this.clauseBuilderPanel.Controls.Add(this.addFilterFieldToCsvFilterButton);
            this.clauseBuilderPanel.Controls.Add(this.FltrCompValText);
            this.clauseBuilderPanel.Controls.Add(this.listOperatorDataFiterComboBox);
            this.clauseBuilderPanel.Controls.Add(this.FltrCompValCombo);
            resources.ApplyResources(this.clauseBuilderPanel, "clauseBuilderPanel");
            this.clauseBuilderPanel.Name = "clauseBuilderPanel";
            // 
            // FilterClauseJoinOperatorComboBox
            // 
            this.FilterClauseJoinOperatorComboBox.BackColor = System.Drawing.SystemColors.Window;
            this.FilterClauseJoinOperatorComboBox.FormattingEnabled = true;
            this.FilterClauseJoinOperatorComboBox.Items.AddRange(new object[] {
            resources.GetString("FilterClauseJoinOperatorComboBox.Items"),
            resources.GetString("FilterClauseJoinOperatorComboBox.Items1")});
            resources.ApplyResources(this.FilterClauseJoinOperatorComboBox, "FilterClauseJoinOperatorComboBox");
            this.FilterClauseJoinOperatorComboBox.Name = "FilterClauseJoinOperatorComboBox";
            // 
            // clauseLabelA
            // 
            resources.ApplyResources(this.clauseLabelA, "clauseLabelA");
            this.clauseLabelA.Name = "clauseLabelA";
            // 
            // clauseLabelB
            // 
            resources.ApplyResources(this.clauseLabelB, "clauseLabelB");
            this.clauseLabelB.Name = "clauseLabelB";
            // 
            // clauseLabelC
            // 
            resources.ApplyResources(this.clauseLabelC, "clauseLabelC");
            this.clauseLabelC.Name = "clauseLabelC";
            // 
            // clearFltrStatementButton
            // 
            resources.ApplyResources(this.clearFltrStatementButton, "clearFltrStatementButton");
            this.clearFltrStatementButton.Name = "clearFltrStatementButton";
            this.clearFltrStatementButton.UseVisualStyleBackColor = true;
            this.clearFltrStatementButton.Click += new System.EventHandler(this.clearFltrStatementButton_Click);
            // 
            // clauseActionButton
            // 
            resources.ApplyResources(this.clauseActionButton, "clauseActionButton");
            this.clauseActionButton.Name = "clauseActionButton";
            this.clauseActionButton.UseVisualStyleBackColor = true;
            // 
            // addFilterFieldToCsvFilterButton
            // 
            resources.ApplyResources(this.addFilterFieldToCsvFilterButton, "addFilterFieldToCsvFilterButton");
            this.addFilterFieldToCsvFilterButton.Name = "addFilterFieldToCsvFilterButton";
            this.addFilterFieldToCsvFilterButton.UseVisualStyleBackColor = true;
            this.addFilterFieldToCsvFilterButton.Click += new System.EventHandler(this.addFilterFieldToCsvFilterButton_Click);
            // 
            // FltrCompValText
            // 
            resources.ApplyResources(this.FltrCompValText, "FltrCompValText");
            this.FltrCompValText.Name = "FltrCompValText";
            // 
            // listOperatorDataFiterComboBox
            // 
            this.listOperatorDataFiterComboBox.BackColor = System.Drawing.SystemColors.Window;
            this.listOperatorDataFiterComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.listOperatorDataFiterComboBox, "listOperatorDataFiterComboBox");
            this.listOperatorDataFiterComboBox.FormattingEnabled = true;
            this.listOperatorDataFiterComboBox.Items.AddRange(new object[] {
            resources.GetString("listOperatorDataFiterComboBox.Items"),
            resources.GetString("listOperatorDataFiterComboBox.Items1"),
            resources.GetString("listOperatorDataFiterComboBox.Items2"),
            resources.GetString("listOperatorDataFiterComboBox.Items3"),
            resources.GetString("listOperatorDataFiterComboBox.Items4"),
            resources.GetString("listOperatorDataFiterComboBox.Items5"),
            resources.GetString("listOperatorDataFiterComboBox.Items6")});
            this.listOperatorDataFiterComboBox.Name = "listOperatorDataFiterComboBox";
            // 
            // FltrCompValCombo
            // 
            this.FltrCompValCombo.BackColor = System.Drawing.SystemColors.Window;
            this.FltrCompValCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.FltrCompValCombo, "FltrCompValCombo");
            this.FltrCompValCombo.FormattingEnabled = true;
            this.FltrCompValCombo.Items.AddRange(new object[] {
            resources.GetString("FltrCompValCombo.Items"),
            resources.GetString("FltrCompValCombo.Items1"),
            resources.GetString("FltrCompValCombo.Items2"),
            resources.GetString("FltrCompValCombo.Items3"),
            resources.GetString("FltrCompValCombo.Items4"),
            resources.GetString("FltrCompValCombo.Items5"),
            resources.GetString("FltrCompValCombo.Items6"),
            resources.GetString("FltrCompValCombo.Items7"),
            resources.GetString("FltrCompValCombo.Items8"),
            resources.GetString("FltrCompValCombo.Items9"),
            resources.GetString("FltrCompValCombo.Items10")});
            this.FltrCompValCombo.Name = "FltrCompValCombo";
            this.FltrCompValCombo.SelectedIndexChanged += new System.EventHandler(this.FilterCsvDropDown_SelectedIndexChanged);
            // 
            // actionPanel
            // 
            this.actionPanel.Controls.Add(this.FilterOtherConditions);
            this.actionPanel.Controls.Add(this.FltrCancelButton);
            this.actionPanel.Controls.Add(this.FltrApplyButton);
            this.actionPanel.Controls.Add(this.radioButtonUserDefinedComplicatedFilter);
            resources.ApplyResources(this.actionPanel, "actionPanel");
            this.actionPanel.Name = "actionPanel";
            // 
            // FilterOtherConditions
            // 
            resources.ApplyResources(this.FilterOtherConditions, "FilterOtherConditions");
            this.FilterOtherConditions.Name = "FilterOtherConditions";
            this.FilterOtherConditions.UseVisualStyleBackColor = true;
            this.FilterOtherConditions.CheckedChanged += new System.EventHandler(this.FilterOtherConditions_CheckedChanged);
            // 
            // FltrCancelButton
            // 
            resources.ApplyResources(this.FltrCancelButton, "FltrCancelButton");
            this.FltrCancelButton.Name = "FltrCancelButton";
            this.FltrCancelButton.UseVisualStyleBackColor = true;
            this.FltrCancelButton.Click += new System.EventHandler(this.FltrCancelButton_Click);
            // 
            // FltrApplyButton
            // 
            resources.ApplyResources(this.FltrApplyButton, "FltrApplyButton");
            this.FltrApplyButton.Name = "FltrApplyButton";
            this.FltrApplyButton.UseVisualStyleBackColor = true;
            this.FltrApplyButton.Click += new System.EventHandler(this.FltrApplyButton_Click);
            // 
            // radioButtonUserDefinedComplicatedFilter
            // 
            resources.ApplyResources(this.radioButtonUserDefinedComplicatedFilter, "radioButtonUserDefinedComplicatedFilter");
            this.radioButtonUserDefinedComplicatedFilter.Name = "radioButtonUserDefinedComplicatedFilter";
            this.radioButtonUserDefinedComplicatedFilter.UseVisualStyleBackColor = true;
            this.radioButtonUserDefinedComplicatedFilter.CheckedChanged += new System.EventHandler(this.radioButtonUserDefinedComplicatedFilter_CheckedChanged);
            // 
            // topPanel
            // 
            this.topPanel.Controls.Add(this.testSelectionGroupBox);
            this.topPanel.Controls.Add(this.FilterClauseGroupBox);
            resources.ApplyResources(this.topPanel, "topPanel");
            this.topPanel.Name = "topPanel";
            // 
            // testSelectionGroupBox
            // 
            this.testSelectionGroupBox.Controls.Add(this.testSplitContainer);
            this.testSelectionGroupBox.Controls.Add(this.searchPanel);
            resources.ApplyResources(this.testSelectionGroupBox, "testSelectionGroupBox");
            this.testSelectionGroupBox.Name = "testSelectionGroupBox";
            this.testSelectionGroupBox.TabStop = false;
            // 
            // searchPanel
            // 
            this.searchPanel.Controls.Add(this.searchApplyButton);
            this.searchPanel.Controls.Add(this.buttonClearSearchFilter);
            this.searchPanel.Controls.Add(this.SearchCriteriaTextBoxB);
            this.searchPanel.Controls.Add(this.SearchCriteriaTextBoxA);
            this.searchPanel.Controls.Add(this.btnResetExttes);
            resources.ApplyResources(this.searchPanel, "searchPanel");
            this.searchPanel.Name = "searchPanel";
            // 
            // searchApplyButton
            // 
            resources.ApplyResources(this.searchApplyButton, "searchApplyButton");
            this.searchApplyButton.Name = "searchApplyButton";
            this.searchApplyButton.UseVisualStyleBackColor = true;
            this.searchApplyButton.Click += new System.EventHandler(this.FltrApplyButton_Click);
            // 
            // buttonClearSearchFilter
            // 
            resources.ApplyResources(this.buttonClearSearchFilter, "buttonClearSearchFilter");
            this.buttonClearSearchFilter.Name = "buttonClearSearchFilter";
            this.buttonClearSearchFilter.UseVisualStyleBackColor = true;
            this.buttonClearSearchFilter.Click += new System.EventHandler(this.buttonClearSearchFilter_Click);
            // 
            // SearchCriteriaTextBoxB
            // 
            this.SearchCriteriaTextBoxB.ForeColor = System.Drawing.SystemColors.WindowFrame;
            resources.ApplyResources(this.SearchCriteriaTextBoxB, "SearchCriteriaTextBoxB");
            this.SearchCriteriaTextBoxB.Name = "SearchCriteriaTextBoxB";
            this.SearchCriteriaTextBoxB.TextChanged += new System.EventHandler(this.SearchCriteriaTextBoxB_TextChanged);
            this.SearchCriteriaTextBoxB.Enter += new System.EventHandler(this.SearchCriteriaTextBoxB_Enter);
            this.SearchCriteriaTextBoxB.KeyUp += new System.Windows.Forms.KeyEventHandler(this.SearchCriteriaTextBoxB_KeyUp);
            // 
            // SearchCriteriaTextBoxA
            // 
            this.SearchCriteriaTextBoxA.ForeColor = System.Drawing.SystemColors.WindowFrame;
            resources.ApplyResources(this.SearchCriteriaTextBoxA, "SearchCriteriaTextBoxA");
            this.SearchCriteriaTextBoxA.Name = "SearchCriteriaTextBoxA";
            this.SearchCriteriaTextBoxA.TextChanged += new System.EventHandler(this.SearchCriteriaTextBoxA_TextChanged);
            this.SearchCriteriaTextBoxA.Enter += new System.EventHandler(this.SearchCriteriaTextBoxA_Enter);
            this.SearchCriteriaTextBoxA.KeyUp += new System.Windows.Forms.KeyEventHandler(this.SearchCriteriaTextBoxA_KeyUp);
            // 
            // btnResetExttes
            // 
            resources.ApplyResources(this.btnResetExttes, "btnResetExttes");
            this.btnResetExttes.Name = "btnResetExttes";
            this.btnResetExttes.UseVisualStyleBackColor = true;
            this.btnResetExttes.Click += new System.EventHandler(this.btnResetExttes_Click);
            // 
            // FilterClauseGroupBox
            // 
            this.FilterClauseGroupBox.Controls.Add(this.listFilterPanel);
            this.FilterClauseGroupBox.Controls.Add(this.listBoxPanel);
            resources.ApplyResources(this.FilterClauseGroupBox, "FilterClauseGroupBox");
            this.FilterClauseGroupBox.Name = "FilterClauseGroupBox";
            this.FilterClauseGroupBox.TabStop = false;
            // 
            // listFilterPanel
            // 
            this.listFilterPanel.Controls.Add(this.sBinPanel);
            this.listFilterPanel.Controls.Add(this.hBinPanel);
            this.listFilterPanel.Controls.Add(this.disabledListPanel);
            resources.ApplyResources(this.listFilterPanel, "listFilterPanel");
            this.listFilterPanel.Name = "listFilterPanel";
            // 
            // sBinPanel
            // 
            this.sBinPanel.Controls.Add(this.FilterListBoxObjectF);
            this.sBinPanel.Controls.Add(this.sBinLabel);
            resources.ApplyResources(this.sBinPanel, "sBinPanel");
            this.sBinPanel.Name = "sBinPanel";
            // 
            // FilterListBoxObjectF
            // 
            resources.ApplyResources(this.FilterListBoxObjectF, "FilterListBoxObjectF");
            this.FilterListBoxObjectF.FormattingEnabled = true;
            this.FilterListBoxObjectF.Name = "FilterListBoxObjectF";
            this.FilterListBoxObjectF.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            // 
            // sBinLabel
            // 
            resources.ApplyResources(this.sBinLabel, "sBinLabel");
            this.sBinLabel.Name = "sBinLabel";
            // 
            // hBinPanel
            // 
            this.hBinPanel.Controls.Add(this.FilterListBoxObjectE);
            this.hBinPanel.Controls.Add(this.hBinLabel);
            resources.ApplyResources(this.hBinPanel, "hBinPanel");
            this.hBinPanel.Name = "hBinPanel";
            // 
            // FilterListBoxObjectE
            // 
            resources.ApplyResources(this.FilterListBoxObjectE, "FilterListBoxObjectE");
            this.FilterListBoxObjectE.FormattingEnabled = true;
            this.FilterListBoxObjectE.Name = "FilterListBoxObjectE";
            this.FilterListBoxObjectE.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            // 
            // hBinLabel
            // 
            resources.ApplyResources(this.hBinLabel, "hBinLabel");
            this.hBinLabel.Name = "hBinLabel";
            // 
            // disabledListPanel
            // 
            this.disabledListPanel.Controls.Add(this.FilterListBoxObjectH);
            this.disabledListPanel.Controls.Add(this.disabledListLabel);
            resources.ApplyResources(this.disabledListPanel, "disabledListPanel");
            this.disabledListPanel.Name = "disabledListPanel";
            // 
            // FilterListBoxObjectH
            // 
            resources.ApplyResources(this.FilterListBoxObjectH, "FilterListBoxObjectH");
            this.FilterListBoxObjectH.FormattingEnabled = true;
            this.FilterListBoxObjectH.Name = "FilterListBoxObjectH";
            this.FilterListBoxObjectH.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            // 
            // disabledListLabel
            // 
            resources.ApplyResources(this.disabledListLabel, "disabledListLabel");
            this.disabledListLabel.Name = "disabledListLabel";
            // 
            // listBoxPanel
            // 
            this.listBoxPanel.Controls.Add(this.FilterListBoxObjectC);
            this.listBoxPanel.Controls.Add(this.separatorPanelA);
            this.listBoxPanel.Controls.Add(this.separatorPanelB);
            this.listBoxPanel.Controls.Add(this.listLabelA);
            this.listBoxPanel.Controls.Add(this.listLabelB);
            this.listBoxPanel.Controls.Add(this.listLabelC);
            this.listBoxPanel.Controls.Add(this.listLabelD);
            this.listBoxPanel.Controls.Add(this.FilterListBoxObjectB);
            this.listBoxPanel.Controls.Add(this.FilterListBoxObjectG);
            this.listBoxPanel.Controls.Add(this.FilterListBoxObjectA);
            this.listBoxPanel.Controls.Add(this.FilterListBoxObjectD);
            resources.ApplyResources(this.listBoxPanel, "listBoxPanel");
            this.listBoxPanel.Name = "listBoxPanel";
            // 
            // FilterListBoxObjectC
            // 
            this.FilterListBoxObjectC.FormattingEnabled = true;
            resources.ApplyResources(this.FilterListBoxObjectC, "FilterListBoxObjectC");
            this.FilterListBoxObjectC.Name = "FilterListBoxObjectC";
            this.FilterListBoxObjectC.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            // 
            // separatorPanelA
            // 
            this.separatorPanelA.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.separatorPanelA, "separatorPanelA");
            this.separatorPanelA.Name = "separatorPanelA";
            // 
            // separatorPanelB
            // 
            this.separatorPanelB.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.separatorPanelB, "separatorPanelB");
            this.separatorPanelB.Name = "separatorPanelB";
            // 
            // listLabelA
            // 
            resources.ApplyResources(this.listLabelA, "listLabelA");
            this.listLabelA.Name = "listLabelA";
            // 
            // listLabelB
            // 
            resources.ApplyResources(this.listLabelB, "listLabelB");
            this.listLabelB.Name = "listLabelB";
            // 
            // listLabelC
            // 
            resources.ApplyResources(this.listLabelC, "listLabelC");
            this.listLabelC.Name = "listLabelC";
            // 
            // listLabelD
            // 
            resources.ApplyResources(this.listLabelD, "listLabelD");
            this.listLabelD.Name = "listLabelD";
            // 
            // FilterListBoxObjectB
            // 
            this.FilterListBoxObjectB.FormattingEnabled = true;
            resources.ApplyResources(this.FilterListBoxObjectB, "FilterListBoxObjectB");
            this.FilterListBoxObjectB.Name = "FilterListBoxObjectB";
            this.FilterListBoxObjectB.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            // 
            // FilterListBoxObjectG
            // 
            this.FilterListBoxObjectG.FormattingEnabled = true;
            resources.ApplyResources(this.FilterListBoxObjectG, "FilterListBoxObjectG");
            this.FilterListBoxObjectG.Items.AddRange(new object[] {
            resources.GetString("FilterListBoxObjectG.Items"),
            resources.GetString("FilterListBoxObjectG.Items1")});
            this.FilterListBoxObjectG.Name = "FilterListBoxObjectG";
            this.FilterListBoxObjectG.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            // 
            // FilterListBoxObjectA
            // 
            this.FilterListBoxObjectA.FormattingEnabled = true;
            resources.ApplyResources(this.FilterListBoxObjectA, "FilterListBoxObjectA");
            this.FilterListBoxObjectA.Name = "FilterListBoxObjectA";
            this.FilterListBoxObjectA.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            // 
            // FilterListBoxObjectD
            // 
            this.FilterListBoxObjectD.FormattingEnabled = true;
            resources.ApplyResources(this.FilterListBoxObjectD, "FilterListBoxObjectD");
            this.FilterListBoxObjectD.Name = "FilterListBoxObjectD";
            this.FilterListBoxObjectD.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            // 
            // DataFilterWin
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.topPanel);
            this.Controls.Add(this.bottomPanel);
            this.Name = "DataFilterWin";
            this.Load += new System.EventHandler(this.DataFilter_Load);
            this.Shown += new System.EventHandler(this.DataFilter_Shown);
            this.testSplitContainer.Panel1.ResumeLayout(false);
            this.testSplitContainer.Panel1.PerformLayout();
            this.testSplitContainer.Panel2.ResumeLayout(false);
            this.testSplitContainer.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.testSplitContainer)).EndInit();
            this.testSplitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.extractedTestDataTable)).EndInit();
            this.selectedGridPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.selectedTestDataGrid)).EndInit();
            this.moveButtonPanel.ResumeLayout(false);
            this.moveButtonPanel.PerformLayout();
            this.bottomPanel.ResumeLayout(false);
            this.UserFilterGroupBox.ResumeLayout(false);
            this.clauseBuilderPanel.ResumeLayout(false);
            this.clauseBuilderPanel.PerformLayout();
            this.actionPanel.ResumeLayout(false);
            this.actionPanel.PerformLayout();
            this.topPanel.ResumeLayout(false);
            this.testSelectionGroupBox.ResumeLayout(false);
            this.searchPanel.ResumeLayout(false);
            this.searchPanel.PerformLayout();
            this.FilterClauseGroupBox.ResumeLayout(false);
            this.listFilterPanel.ResumeLayout(false);
            this.sBinPanel.ResumeLayout(false);
            this.sBinPanel.PerformLayout();
            this.hBinPanel.ResumeLayout(false);
            this.hBinPanel.PerformLayout();
            this.disabledListPanel.ResumeLayout(false);
            this.disabledListPanel.PerformLayout();
            this.listBoxPanel.ResumeLayout(false);
            this.listBoxPanel.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
