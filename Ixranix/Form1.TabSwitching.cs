/*
 * Pages the raw-data grid through column windows, adjusts toolbar and side controls for each main
 * tab, swaps the active report tables, and runs STDF parsing on a background worker. Form-level
 * fields carry state between handlers. ExtractStatus gates most tab behaviour, PageIndex and
 * SelectedRowIndex track the last and first visible raw column, and IsFilterActive asks the next
 * paint to recentre the grid. Parsing starts in Test_Collect_Read_STDF, which clears ExtractStatus
 * before calling RunWorkerAsync. The progress handlers move the bar while it runs, and
 * OnExtractionCompleted rebuilds the grids, combos, panels and report and sets ExtractStatus again
 * on success.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using NPOI.XSSF.UserModel;
using NPOI.SS.UserModel;
using Ixranix.ExportUtil;

namespace Ixranix
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Shows a window of at most 2*RowLimit+1 raw-data columns; true pages forward, false pages
        /// back. PageIndex holds the last shown column index and SelectedRowIndex the first, so
        /// each call pages from the previous window's edges.
        /// </summary>
        private void CurrentTable_Use_Visible(bool ctbtn)
        {
            // Forward paging does nothing when the last column is already shown. Example with
            // RowLimit 50, 300 columns and PageIndex 100: end becomes 150 and beg becomes 50, so
            // columns 50..150 are rebuilt.
            if (ctbtn && PageIndex != CurrentRawdataTable.Columns.Count - 1)
            {
                // Columns are rebuilt by hand rather than generated, so only the windowed columns
                // exist in the grid even though the whole table is bound.
                rawDataGrid.Columns.Clear();
                int end = PageIndex + RowLimit;
                // Clamps end to the last column index so the loop below never indexes past the
                // table.
                if (end > CurrentRawdataTable.Columns.Count - 1) end = CurrentRawdataTable.Columns.Count - 1;
                PageIndex = end;
                // The window is measured back from end, so near the table's end it still shows up
                // to 2*RowLimit+1 columns instead of a short tail.
                int beg = PageIndex - RowLimit * 2;
                if (beg < 0) beg = 0;
                SelectedRowIndex = beg;
                for (int index = beg; index <= end; index++)
                {
                    DataGridViewTextBoxColumn dgvc = new DataGridViewTextBoxColumn();
                    string colname = CurrentRawdataTable.Columns[index].ColumnName;
                    dgvc.DataPropertyName = colname;
                    dgvc.HeaderText = colname;
                    // Columns named Test followed by a number get a four-line header from the test
                    // attributes of the selected report; the time column shares the prefix and is
                    // excluded by name.
                    if (colname.StartsWith("Test") && colname != "Test時間")
                    {
                        // After Trim and removing every "Test", the rest must parse as an integer,
                        // or int.Parse throws FormatException and the window is left half built.
                        int tmNumber = int.Parse(colname.Trim().Replace("Test", ""));
                        Hashtable ht = DataStore.GetTestAttributesByNum(tmNumber, reportIndexCombo.SelectedIndex);
                        // Header lines are "Test<num> X <name>", low spec, high spec and units. A
                        // missing key gives an empty line through the null-conditional ToString.
                        dgvc.HeaderText = "Test" + ht["TEST_NUM"]?.ToString() + " X " + ht["TEST_NAME"]?.ToString() + Environment.NewLine;
                        dgvc.HeaderText += ht["LO_SPEC"]?.ToString() + Environment.NewLine;
                        dgvc.HeaderText += ht["HI_SPEC"]?.ToString() + Environment.NewLine;
                        dgvc.HeaderText += ht["UNITS"]?.ToString();
                    }
                    rawDataGrid.Columns.Add(dgvc);
                    // Leaves PageIndex at end once the loop finishes, which the next forward call
                    // starts from.
                    PageIndex = index;
                }
                rawDataGrid.DataSource = CurrentRawdataTable;
                // Arms the one-shot recentring done by ScrollGridToMiddleOnPaint; Invalidate
                // forces the paint that consumes it.
                IsFilterActive = true; //換頁後，要將Scrollbar歸位
                rawDataGrid.Invalidate();
            }
            if (!ctbtn)
            {
                // Backward paging is skipped when the window already starts at column 0.
                if (SelectedRowIndex != 0)
                {
                    rawDataGrid.Columns.Clear();
                    // Steps back RowLimit columns and spans 2*RowLimit from there. Example with
                    // RowLimit 50 and SelectedRowIndex 120: beg is 70 and end is 170, clamped to
                    // the last column index.
                    int beg = SelectedRowIndex - RowLimit;
                    if (beg < 0) beg = 0;
                    SelectedRowIndex = beg;
                    int end = beg + RowLimit * 2;
                    if (end > CurrentRawdataTable.Columns.Count - 1) end = CurrentRawdataTable.Columns.Count - 1;

                    PageIndex = end;
                    for (int index = beg; index <= end; index++)
                    {
                        DataGridViewTextBoxColumn dgvc = new DataGridViewTextBoxColumn();
                        string colname = CurrentRawdataTable.Columns[index].ColumnName;
                        dgvc.DataPropertyName = colname;
                        dgvc.HeaderText = colname;
                        if (colname.StartsWith("Test") && colname != "Test時間")
                        {
                            int tmNumber = int.Parse(colname.Trim().Replace("Test", ""));
                            Hashtable ht = DataStore.GetTestAttributesByNum(tmNumber, reportIndexCombo.SelectedIndex);
                            dgvc.HeaderText = "Test" + ht["TEST_NUM"]?.ToString() + " X " + ht["TEST_NAME"]?.ToString() + Environment.NewLine;
                            dgvc.HeaderText += ht["LO_SPEC"]?.ToString() + Environment.NewLine;
                            dgvc.HeaderText += ht["HI_SPEC"]?.ToString() + Environment.NewLine;
                            dgvc.HeaderText += ht["UNITS"]?.ToString();
                        }
                        rawDataGrid.Columns.Add(dgvc);
                        PageIndex = index;
                    }
                    rawDataGrid.DataSource = CurrentRawdataTable;
                    IsFilterActive = true; //換頁後，要將Scrollbar歸位
                    rawDataGrid.Invalidate();
                }
            }
        }


        /// <summary>
        /// Runs on paint but acts only once per page change: it clears IsFilterActive first, so
        /// later repaints leave the user's scroll position alone.
        /// </summary>
        private void ScrollGridToMiddleOnPaint(object sender, PaintEventArgs e)
        {
            if (IsFilterActive)
            {
                IsFilterActive = false;
                // Scrolls so the middle column is first displayed; with 101 columns that is index
                // 50. Clearing CurrentCell keeps the grid from scrolling back to a selected cell.
                rawDataGrid.FirstDisplayedScrollingColumnIndex = rawDataGrid.Columns.Count / 2;
                rawDataGrid.CurrentCell = null;
            }
        }
        ///================


        private void cb_OpTestName_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Every tab starts from a disabled or hidden baseline, and each case below turns back
            // on only what that tab uses, so nothing from the previous tab leaks through.
            SetLotControlsEnabled(false);
            SetSidePanelEnabled(false);

            compareOptionCombo.Visible = false;
            sizeToolComboBox.Visible = false;
            showLegendMenuItem.Enabled = false;
            chartIndexComboBox.Visible = false;

            LogoPictureBox = null;
            // ErrorCount receives the newly selected tab index.
            ErrorCount = MainTabs.SelectedIndex;
            selectContextNoneMenuItem.Enabled = false;

            switch (MainTabs.SelectedIndex)
            {
                case 0:
                    statusLabel.Text = LotGrid.Rows.Count.ToString() + " 組";
                    // The lot tab re-enables its controls only when data has been loaded; its
                    // status shows the lot grid's row count.
                    SetLotControlsEnabled(IsDataLoaded);
                    break;
                case 1:
                    if (ExtractStatus)
                    {
                        // A bin summary that has not been built yet switches the control window
                        // button into its alternate state via ConvertControlWindowButton(true).
                        if (binSummarySet == null)
                        {
                            ConvertControlWindowButton(true);
                        }
                        sizeToolComboBox.Visible = true;
                    }
                    break;
                case 2:
                    if (ExtractStatus)
                    {
                        SetSidePanelEnabled(true);
                        // Assumes reportIndexCombo has a selected item; a null SelectedItem would
                        // throw here.
                        statusLabel.Text = "測試項明細中：" + reportIndexCombo.SelectedItem.ToString() + "，If you want to modify the test item, please go to the individual test file and modify it.";
                    }
                    break;
                case 3: //測試項詳細Table
                    if (ExtractStatus)
                    {
                        selectContextNoneMenuItem.Enabled = true;
                        reportIndexCombo.Visible = true;
                        statusLabel.Text = "測試項詳細資料：" + HHLLShow.Rows.Count.ToString() + " 項";
                    }
                    break;
                case 4:  //測試用表
                    if (ExtractStatus)
                    {
                        compareOptionCombo.Visible = true;
                        reportIndexCombo.Visible = true;
                        statusLabel.Text = "測試用表：";
                    }
                    break;
                case 5:
                    if (ExtractStatus)
                    {
                        // Each combo is bound only while its DataSource is null, so returning to
                        // the tab keeps the user's earlier selection instead of rebinding.
                        if (groupComboBox.DataSource == null)
                            groupComboBox.DataSource = GroupColumnsFull.ToArray();
                        if (filterColumnComboBox.DataSource == null)
                            filterColumnComboBox.DataSource = GroupColumnsFull.ToArray();
                        if (sortColumnComboBox.DataSource == null)
                            sortColumnComboBox.DataSource = GroupColumnsFull.ToArray();
                        statusLabel.Text = "Lot Info Table";
                    }
                    else
                    {
                        statusLabel.Text = "There is no SYL file yet, you can't do this task.";
                    }
                    break;
                case 6:
                    if (ExtractStatus)
                    {
                        // The group-by choices are a fixed list of lot-info column names bound
                        // once; the final " " entry gives a blank option.
                        if (groupByColumnComboBox.DataSource == null)
                        {
                            List<string> gbcol = new List<string>();
                            gbcol.Add("LOT_ID");
                            gbcol.Add("EVENT_LOT_ID");
                            gbcol.Add("PRODUCT_ID");
                            gbcol.Add("RUN_ID");
                            gbcol.Add("EVENT_RUN_ID");
                            gbcol.Add("MASKSET_ID");
                            gbcol.Add("EVENT_MASKSET_ID");
                            gbcol.Add("EQP_MODEL");
                            gbcol.Add("EQP_VENDOR");
                            gbcol.Add("EVENT_EQP_MODEL");
                            gbcol.Add("EVENT_EQP_VENDOR");
                            gbcol.Add("OPERATION_ID");
                            gbcol.Add("OPER_LINE");
                            gbcol.Add("OPER_SEQ");
                            gbcol.Add("EVENT_OPERATION_ID");
                            gbcol.Add("EVENT_OPER_LINE");
                            gbcol.Add("EVENT_OPER_SEQ");
                            gbcol.Add("TEST_TYPE");
                            gbcol.Add("WAFER_ID");
                            gbcol.Add("FLAT");
                            gbcol.Add("HANDLER_ID");
                            gbcol.Add(" ");
                            groupByColumnComboBox.DataSource = gbcol;
                        }

                        // chartIndexComboBox is shared across tabs 6, 8, 9 and 10, so it is
                        // cleared and refilled here. On this tab it holds every
                        // ChartDisplayRangeMode name and mirrors chartTypeBox's current text.
                        chartIndexComboBox.Items.Clear();
                        foreach (object x in System.Enum.GetValues(typeof(ChartDisplayRangeMode)))
                        {
                            chartIndexComboBox.Items.Add(x.ToString());
                        }
                        chartIndexComboBox.Text = chartTypeBox.Text;
                        chartIndexComboBox.Visible = true;
                        reportIndexCombo.Visible = true;
                        statusLabel.Text = "測試項資料表：" + CurrentTestInfoTable.Rows.Count.ToString() + " 項";
                    }
                    else
                    {
                        statusLabel.Text = "There is no SYL file yet, you can't do this task.";
                    }
                    break;
                case 7:
                    if (ExtractStatus)
                    {
                        if (limitColumnComboBox.DataSource == null)
                        {
                            // Copies GroupColumnsFull without entries that are empty or
                            // whitespace, so the limit column combo offers no blank choice, unlike
                            // the group-by list on tab 6.
                            ArrayList gridc = new ArrayList();
                            foreach (object x in GroupColumnsFull)
                            {
                                if (!string.IsNullOrEmpty(x.ToString().Trim()))
                                {
                                    gridc.Add(x);
                                }
                            }
                            limitColumnComboBox.DataSource = gridc.ToArray();
                        }
                        reportIndexCombo.Visible = true;
                        statusLabel.Text = "測試項資料表：" + CurrentTestInfoTable.Rows.Count.ToString() + " 項，僅顯示兩個以上WAFER被切選出來者";
                    }
                    else
                    {
                        statusLabel.Text = "There is no SYL file yet, you can't do this task.";
                    }
                    break;
                case 8:
                    if (ExtractStatus)
                    {
                        if (scatterSeparatorBox.DataSource == null)
                            scatterSeparatorBox.DataSource = GroupColumnsFull.ToArray();

                        chartIndexComboBox.Items.Clear();
                        // Mirrors the scatter axis combo's items and current text into the shared
                        // chart index combo.
                        foreach (var x in ScatterAxisComboBox.Items)
                        {
                            chartIndexComboBox.Items.Add(x.ToString());
                        }
                        chartIndexComboBox.Text = ScatterAxisComboBox.Text;
                        chartIndexComboBox.Visible = true;

                        reportIndexCombo.Visible = true;
                        statusLabel.Text = "測試項資料表：" + CurrentTestInfoTable.Rows.Count.ToString() + " 項，僅顯示兩個以上WAFER被切選出來者";
                    }
                    else
                    {
                        statusLabel.Text = "There is no SYL file yet, you can't do this task.";
                    }
                    break;
                case 9:
                    if (ExtractStatus)
                    {
                        if (firstSeparatorBox.DataSource == null)
                            firstSeparatorBox.DataSource = GroupColumnsFull.ToArray();
                        chartIndexComboBox.Items.Clear();
                        // Mirrors rowComboBox's items and current text into the shared chart index
                        // combo.
                        foreach (var x in rowComboBox.Items)
                        {
                            chartIndexComboBox.Items.Add(x.ToString());
                        }
                        chartIndexComboBox.Text = rowComboBox.Text;
                        chartIndexComboBox.Visible = true;

                        reportIndexCombo.Visible = true;
                        statusLabel.Text = "測試項資料表：" + CurrentTestInfoTable.Rows.Count.ToString() + " 項，僅顯示兩個以上WAFER被切選出來者";
                    }
                    else
                    {
                        statusLabel.Text = "There is no SYL file yet, you can't do this task.";
                    }
                    break;
                case 10:
                    if (ExtractStatus)
                    {
                        reportIndexCombo.Visible = true;
                        // On this tab the export format combo is filled with the group column
                        // names and the shared combo mirrors ComboChart. The status label is not
                        // set here and keeps its previous text.
                        if (exportFormatComboBox.DataSource == null)
                            exportFormatComboBox.DataSource = GroupColumnsFull.ToArray();
                        chartIndexComboBox.Items.Clear();
                        foreach (var x in ComboChart.Items)
                        {
                            chartIndexComboBox.Items.Add(x.ToString());
                        }
                        chartIndexComboBox.Text = ComboChart.Text;
                        chartIndexComboBox.Visible = true;
                    }
                    else
                    {
                        statusLabel.Text = "There is no SYL file yet, you can't do this task.";
                    }
                    break;
            }//end switch
        }
        //================

        /// <summary>
        /// Rawdata的索引
        /// </summary>
        private void reportIndexCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Acts only after a successful parse and only when a different report is picked, so
            // reselecting the current report does no work.
            if (ExtractStatus)
            {
                int currentTab = MainTabs.SelectedIndex;
                if (reportIndexCombo.SelectedIndex != CurrentRawTableIndex)
                {
                    // Moves to tab 0 before rebuilding and returns to the saved tab afterwards, so
                    // the user ends on the tab they started from.
                    MainTabs.SelectedIndex = 0;
                    ResetViewers();
                    CurrentRawTableIndex = reportIndexCombo.SelectedIndex;
                    // Works on Copy() of the stored tables, so grid edits and column changes never
                    // reach the DataStore originals.
                    CurrentRawdataTable = DataStore.ResultDataTables.Tables[CurrentRawTableIndex].Copy();
                    BuildGridColumns(rawDataGrid, CurrentRawdataTable);
                    rawDataGrid.DataSource = CurrentRawdataTable;
                    // The top-left header shows rows X columns, and the row header width scales at
                    // 10 px per character; "1200 X 350" has 10 characters and gives 100 px.
                    string r = CurrentRawdataTable.Rows.Count.ToString() + " X " + CurrentRawdataTable.Columns.Count.ToString();
                    rawDataGrid.TopLeftHeaderCell.Value = r;
                    rawDataGrid.TopLeftHeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
                    rawDataGrid.RowHeadersWidth = r.Length * 10;
                    CurrentTestInfoTable = DataStore.TestInfoTables.Tables[CurrentRawTableIndex].Copy();
                    HHLLShow.DataSource = CurrentTestInfoTable;
                    ConfigureEditableColumns();
                    // Sizes the combo at 9 px per character of the chosen item's text.
                    reportIndexCombo.Width = reportIndexCombo.Items[CurrentRawTableIndex].ToString().Length * 9;
                    // Flags the filter window as new for this report, and the chart test selection
                    // restarts as a copy of the full test-info table.
                    FilterWinFirstRun = true;
                    MainTabs.SelectedIndex = currentTab;
                    SelectedTestsForChart = CurrentTestInfoTable.Copy();
                    GridResults.DataSource = null;
                    // Clears results and per-test fail counts, which belonged to the previous
                    // report.
                    DataStore.TestFailCountDict.Clear();
                }
            }
        }


        //====================
        //呼叫與清理
        private void OpenFileDB_Click(object sender, EventArgs e)
        {
            // Re-parsing over existing results asks for a Yes/No confirmation first; before any
            // parse it starts at once.
            if (ExtractStatus) //已解析，教備份
            {
                if (System.Windows.Forms.DialogResult.Yes == MessageBox.Show("進行讀檔作業前，請先確認已進行過備份，以免意外發生，無法復原。", "解析檔案", MessageBoxButtons.YesNo))
                {
                    SetViewMode(false);
                    Test_Collect_Read_STDF();
                }
            }
            else
            {
                SetViewMode(false);
                Test_Collect_Read_STDF();
            }
        }
        //回到解析
        private void RefreshSYL_CLICK(object sender, EventArgs e)
        {
            // Same flow as OpenFileDB_Click: confirm only when results already exist, then leave
            // view mode and re-parse.
            if (ExtractStatus) //已解析，教備份
            {
                if (System.Windows.Forms.DialogResult.Yes == MessageBox.Show("進行讀檔作業前，請先確認已進行過備份，以免意外發生，無法復原。", "解析檔案", MessageBoxButtons.YesNo))
                {
                    SetViewMode(false);
                    Test_Collect_Read_STDF();
                }
            }
            else
            {
                SetViewMode(false);
                Test_Collect_Read_STDF();
            }
        }
        //====================


        private void Test_Collect_Read_STDF()
        {
            // Shows tab 1 and, unless ShowTips is set, resets the viewers before validating input.
            MainTabs.SelectedIndex = 1;
            if (!ShowTips)
            {
                ResetViewers();
            }
            CurrentReport = "";
            // DataStore is checked for null before LotInfoTable is read; an empty lot table means
            // the source held no STDF lot data and parsing stops.
            if (DataStore == null)
            {
                MessageBox.Show("尚未指定任何檔案來源", "執行解析", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (DataStore.LotInfoTable==null || DataStore.LotInfoTable.Rows.Count==0)
            {
                MessageBox.Show("小寶寶別鬧瞜，資料來源根本不是STDF檔......", "Big Fuc Up...師撲屁", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            StatusProgress.Visible = true;
            timeStatusLabel.Visible = true;
            statusLabel.Visible = false;
            progressBar.Visible = true;
            progressBar.Value = 0;
            // ExtractStatus is cleared before the worker starts, so tab handlers treat data as
            // unavailable until completion sets it again.
            ExtractStatus = false;
            RunStartTime = DateTime.Now;
            CancelNextFile = false;
            // BackgroundWorker.RunWorkerAsync throws InvalidOperationException if the worker is
            // still busy from an earlier run.
            reportWorker.RunWorkerAsync();
        }

        /// <summary>
        /// The bar is capped at 100 while the label shows the raw percentage; a report of 120 fills
        /// the bar and reads "120%". The status text also shows DataStore.CurrentFile.
        /// </summary>
        private void OnExtractionProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            //更新「讀檔」進度條
            if (e.ProgressPercentage > 100)
                progressBar.Value = 100;
            else
                progressBar.Value = e.ProgressPercentage;
            timeStatusLabel.Text = e.ProgressPercentage.ToString() + "%";
            StatusProgress.Text = DataStore.CurrentFile;
        }
        /// <summary>
        /// Same capping as OnExtractionProgressChanged, but the current file name is left
        /// unchanged.
        /// </summary>
        private void OnProgressPercentChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e.ProgressPercentage > 100)
                progressBar.Value = 100;
            else
                progressBar.Value = e.ProgressPercentage;
            timeStatusLabel.Text = e.ProgressPercentage.ToString() + "%";
        }
        //解析STDF完成，如果是取消操作也算OK(不會發生error)
        private void OnExtractionCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // An error from DataStore only shows its message; ExtractStatus stays false, as
            // Test_Collect_Read_STDF set it, so the run buttons are re-enabled at the end.
            if (DataStore.ErrorFlag)
            {
                statusLabel.Text = DataStore.ErrorMsg;
            }
            else
            {
                // Cancelling at file selection unbinds both grids and disables the lot controls;
                // files already produced are left on disk.
                if (CancelNextFile)
                {
                    statusLabel.Text = "檔案選取畫面按取消,已重置作業,請您自行清理掉產生的檔案.";
                    rawDataGrid.DataSource = null;
                    HHLLShow.DataSource = null;
                    ExtractStatus = false;
                    SetLotControlsEnabled(ExtractStatus);
                }
                else
                {
                    LotGrid.DataSource = DataStore.LotInfoTable;
                    LotGrid.Refresh();
                    StyleLotGrid(LotGrid);
                    // Elapsed time is measured from RunStartTime, which Test_Collect_Read_STDF set
                    // just before starting the worker.
                    statusLabel.Text = "解析全部完成,本次共花費了 " + (DateTime.Now - RunStartTime).TotalSeconds.ToString() + " 秒";
                    if (DataStore.LotListContainRetestData) statusLabel.Text = "，偵測到Retest要求。";
                    FilterWinFirstRun = true;
                    // From here on, every handler gated on ExtractStatus treats parsed data as
                    // available.
                    ExtractStatus = true;  //表示已開STDF並資料已被解析
                    SetMenuEnabled(ExtractStatus);

                    if (DataStore.ResultDataTables != null)
                    {
                        // Fills the report combo from the result tables and binds distinct
                        // lot-info items to the Pareto combo.
                        FillTableComboBox(reportIndexCombo, DataStore.ResultDataTables);
                        BindDistinctItems(paretoComboBox, DataStore.LotInfoTable);
                    }
                    #region ViewerController

                    // The first result and test-info tables become current as copies, and
                    // CurrentRawTableIndex is set to match, so
                    // reportIndexCombo_SelectedIndexChanged sees no change for report 0.
                    CurrentRawdataTable = DataStore.ResultDataTables.Tables[0].Copy();
                    CurrentRawTableIndex = 0;
                    CurrentTestInfoTable = DataStore.TestInfoTables.Tables[0].Copy();
                    // Bin size choices are loaded for whatever mode binModeCombo shows now.
                    this.binSizeCombo.DataSource = LoadBinCodes(this.binModeCombo.Text);
                    SelectedTestsForChart = CurrentTestInfoTable.Copy();
                    BuildGridColumns(rawDataGrid, CurrentRawdataTable);

                    rawDataGrid.DataSource = CurrentRawdataTable;
                    string r = CurrentRawdataTable.Rows.Count.ToString() + " X " + CurrentRawdataTable.Columns.Count.ToString();
                    rawDataGrid.TopLeftHeaderCell.Value = r;
                    rawDataGrid.TopLeftHeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
                    // Same rows X columns header and 10 px-per-character width as when switching
                    // reports.
                    rawDataGrid.RowHeadersWidth = r.Length * 10;
                    if (ExtractStatus)
                    {
                        if (binSummarySet == null)
                        {
                            ConvertControlWindowButton(true);
                        }
                        sizeToolComboBox.Visible = true;
                    }

                    #endregion

                    //初試畫面
                    MainTabs.SelectedIndex = 1;
                    TabMain.SelectedIndex = 3;
                    if (DataStore.TestInfoTables != null && DataStore.TestInfoTables.Tables.Count > 0)
                    {
                        // Reloads the test-info copy by the report combo's selected index, which
                        // FillTableComboBox has just set. Editable columns are configured only
                        // once HHLLShow has generated columns.
                        CurrentTestInfoTable = DataStore.TestInfoTables.Tables[reportIndexCombo.SelectedIndex].Copy();
                        HHLLShow.DataSource = CurrentTestInfoTable;
                        if (HHLLShow.Columns.Count > 0)
                            ConfigureEditableColumns();
                    }

                    ///Reset filter UI
                    chartFlowPanel.Controls.Clear();
                    limitFlowPanel.Controls.Clear();
                    this.scatterPanel.Controls.Clear();
                    historyFlowPanel.Controls.Clear();
                    this.binOccurrencePanel.Controls.Clear();
                    this.variabilityPanel.Controls.Clear();
                    groupFlowPanel.Controls.Clear();
                    this.filterFlowPanel.Controls.Clear();
                    this.sortFlowPanel.Controls.Clear();
                    this.exportFlowPanel.Controls.Clear();

                    // A saved test selection keyed by the test-info table name is restored;
                    // otherwise default tests are chosen.
                    if (AppConfig.TestSelectionDict.ContainsKey(CurrentTestInfoTable.TableName))
                        RestoreDefaultTestsForAnalysis();
                    else
                        SelectDefaultTestsForAnalysis();

                    ///==========

                    string fp = System.Windows.Forms.Application.StartupPath + @"\報表\" + DateTime.Now.ToString("yyyy-MM-dd") + @"\";
                    reportBuilder = new ReportBuilder(fp);
                    reportBuilder.AddHeaderFooter(CurrentVersion);
                    reportBuilder.AddTitle("Simple Data Diagram Report.");
                    List<string> txt = new List<string>();
                    foreach (DataRow dr in DataStore.LotInfoTable.Rows)
                    {
                        txt.Add(dr["LOT_ID"].ToString());
                    }

                    reportBuilder.AddTextBlock("以下為分析檔案之lot data \n", txt);

                    // The window title names the lot only when exactly one lot was parsed.
                    if (DataStore.LotInfoTable.Rows.Count == 1) this.Text = ProductNames[LanguageIndex] + " " + ProductEditions[LanguageIndex] + " -  " + CurrentVersion + " ，Lot of Data :" + DataStore.LotInfoTable.Rows[0]["LOT_ID"]?.ToString();
                    // A new TestSelectWindow is created only when the test-info table has more
                    // rows than SocketTimeoutMs.
                    if (CurrentTestInfoTable.Rows.Count > SocketTimeoutMs)
                        tswin = new TestSelectWindow();
                }
            }
            // Runs after every outcome: success enters view mode, hides the report combo and
            // removes matching rows, while error and cancel re-enable the run buttons.
            if (ExtractStatus)
            {
                SetViewMode(true);
                reportIndexCombo.Visible = false;
                RemoveMatchingRows();
            }
            else
            {
                SetRunButtonsEnabled(true);
            }
        }
    }
}
