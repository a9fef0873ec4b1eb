/*
 * Handles the grid and report actions of the main form: exporting a Word or PDF report for the
 * current wafer table, removing duplicate die rows and earlier-lot rows from the current raw
 * result table, copying chosen tests into SelectedTestsForChart, grid context menus and paste, and
 * importing a CSV file. GenerateReport runs synchronously on the UI thread and calls
 * Application.DoEvents between steps so the status label repaints, and it changes form-level chart
 * settings before drawing. The two deletion methods follow one pattern: gather row indexes, sort
 * them, remove from the highest down, then click undoToolButton. The right-click handlers set
 * IsGridLoaded, which CopySelectedTests later reads to pick its source grid. ImportCsvFile
 * prepares CsvLoader before starting ProgressWorker, whose DoWork handler is wired by
 * WireLoaderEvents and calls CsvLoader.Load.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;

namespace Ixranix
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Builds the report in a fixed order of sections: header and footer, title, the current
        /// wafer's parameter list, the 'H' bin summary, Pareto tables, capability charts and
        /// tables, then the charts of the top ten tests. The file is written to the Temp folder
        /// under the startup path, named after the current raw data table with a .docx extension.
        /// </summary>
        private void GenerateReport(object sender, EventArgs e)
        {

            statusLabel.Text = "準備匯出資料...";
            // DoEvents processes pending window messages so the new status text paints while this
            // method keeps the UI thread busy.
            Application.DoEvents();

            string _currentWafer = CurrentRawdataTable.TableName;
            string _outFileName = System.Windows.Forms.Application.StartupPath + @"\Temp\" + _currentWafer + ".docx";

            ExportUtil.ReportBuilder builder = new ExportUtil.ReportBuilder(_outFileName);
            builder.AddHeaderFooter(CurrentVersion);
            builder.AddTitle(LocMessage.GetString("DataReport"));
            List<string> _infoList = new List<string>();
            List<string> _paretoTestNames = new List<string>();

            // Collects PARAMETER and TEST from each lot info row of the current wafer; the TEST
            // values later decide which Pareto tables are kept.
            foreach (DataRow _row in DataStore.LotInfoTable.Rows)
            {
                if (_row["WAFER_ID"].ToString() == _currentWafer)
                {
                    _infoList.Add(_row["PARAMETER"].ToString());
                    _paretoTestNames.Add(_row["TEST"].ToString());
                }
            }
            builder.AddTextBlock(LocMessage.GetString("Parameter"), _infoList);

            Application.DoEvents();
            builder.AddTableSet(BuildBinSummary('H'));
            /// 80310, 回報增加限制直方圖Pareto圖數量為10
            statusLabel.Text = "正在繪製直方圖...";
            Application.DoEvents();
            DataSet paretoDSs = DataStore.CreateParetoTableSet("LL", 10);

            // Walks backwards so RemoveAt does not shift the indexes still to be visited. A table
            // survives only if its trimmed name equals one of the TEST values collected above, so
            // with no matching lot info rows every table is dropped and the Pareto section is
            // skipped.
            for (int i = paretoDSs.Tables.Count - 1; i >= 0; i--)
            {
                if (!_paretoTestNames.Contains(paretoDSs.Tables[i].TableName.Trim()))
                {
                    paretoDSs.Tables.RemoveAt(i);
                }
            }

            if (paretoDSs.Tables.Count > 0)
            {
                builder.AddParetoTables(paretoDSs);
                statusLabel.Text = "繪製完成";
                Application.DoEvents();
            }

            statusLabel.Text = "正在產生CaPk...";
            Application.DoEvents();

            builder.AddSubTitle(LocMessage.GetString("CapabilityTable"));

            // Sets the sort column text to Site and then calls BuildTestsParetoCharts directly, so
            // it runs with that text. Each control it leaves in sortFlowPanel is then cast to
            // PictureBox and its ImageLocation is added as a picture.
            sortColumnComboBox.Text = "Site";
            BuildTestsParetoCharts(null, new EventArgs());

            foreach (Control _smallPlot in sortFlowPanel.Controls)
            {
                PictureBox _plotBox = (PictureBox)_smallPlot;
                builder.AddPictrures(new String[] { _plotBox.ImageLocation }, null, false);
            }
            statusLabel.Text = "正在匯出CaPk...";
            Application.DoEvents();

            CurrentReport = "Capability";
            DataStore.CmpCmptr = "";
            DataStore.CmpSprtr = "";
            DataSet capabilitySeperates = DataStore.GetCapabilitySeperateTables(CurrentRawdataTable, CurrentTestInfoTable, false);

            foreach (DataTable t in capabilitySeperates.Tables)
            {
                // The first column is dropped only when the first row's first cell is DBNull or an
                // empty string; a table with no rows keeps it. The four Spec columns must exist,
                // because removing the null returned for a missing column throws.
                if (t.Rows.Count > 0 && (t.Rows[0][0] == DBNull.Value || string.IsNullOrEmpty(t.Rows[0][0].ToString())))
                    t.Columns.RemoveAt(0);
                t.Columns.Remove(t.Columns["Spec_Min"]);
                t.Columns.Remove(t.Columns["Spec_Scale"]);
                t.Columns.Remove(t.Columns["Spec_Nominal"]);
                t.Columns.Remove(t.Columns["Spec_Max"]);
                // The renames happen before the tables go to the builder and before the top-ten
                // selection below, which reads the renamed Test column.
                t.Columns["TEST"].ColumnName = "Test";
                t.Columns["PARAMETER"].ColumnName = "測試項目";
                t.Columns["COMMENTS"].ColumnName = "KG說明";
            }
            builder.AddCapabilityTables(capabilitySeperates);

            statusLabel.Text = "正在繪製CaPk...";
            Application.DoEvents();

            SelectedTestsForChart.Rows.Clear();
            // Takes the ten rows of the first capability table with the highest TEST_NUM, read as
            // uint; for example, numbers 1 to 12 give 12 down to 3. Each row becomes a
            // 'Test|TEST_NAME' key that is matched against TESTNBR|TESTNAME in the test info
            // table, and the matching rows replace the contents of SelectedTestsForChart.
            var selectedTest = capabilitySeperates.Tables[0].AsEnumerable().Cast<DataRow>().Select(row => row).OrderByDescending(row => row.Field<uint>("TEST_NUM")).Take(10);
            var testnames = new List<string>();
            foreach (DataRow _testrow in selectedTest)
            {
                testnames.Add(_testrow["Test"].ToString() + "|" + _testrow["TEST_NAME"]?.ToString());
            }
            foreach (DataRow _testrow in CurrentTestInfoTable.Rows)
            {
                if (testnames.Contains(_testrow["TESTNBR"].ToString() + "|" + _testrow["TESTNAME"].ToString()))
                {
                    SelectedTestsForChart.Rows.Add(_testrow.ItemArray);
                }
            }
          
            CurrentReport = "Chart";
            // Enum.Parse throws ArgumentException when the chartTypeBox text is neither a
            // ChartDisplayRangeMode member name nor a number.
            ChartRangeMode = (ChartDisplayRangeMode)Enum.Parse(typeof(ChartDisplayRangeMode), chartTypeBox.Text);
            XAxisLabel = "Site";
            var inX = groupByValueTextBox.Text.Trim();
            var inY = groupByNameTextBox.Text.Trim();
                       
            // A numeric bin count sets ChartMargin and may thicken the lines. A count of 30 gives
            // width 2, and 60 first sets 2 and then 4. A count of 25 or less leaves ChartLineWidth
            // as it was.
            if (RegText.ValidateNumber(binCountBox.Text))
            {
                ChartMargin = int.Parse(binCountBox.Text.Trim());
                if (ChartMargin > 25)
                    ChartLineWidth = 2;
                if (ChartMargin > 50)
                    ChartLineWidth = 4;
            }
            // Width comes from groupByValueTextBox and height from groupByNameTextBox. Both must
            // be numeric for either to change, and only then is chartFlowPanel cleared.
            if (RegText.ValidateNumber(inX))
            {
                if (RegText.ValidateNumber(inY))
                {
                    chartWidth = int.Parse(inX);
                    chartHeight = int.Parse(inY);
                   

                    chartFlowPanel.Controls.Clear();
                }
            }

            // Grid lines are off only while the charts are built. BuildChartsInBackground is
            // called directly rather than through a BackgroundWorker, so it finishes on this
            // thread before chartFlowPanel is read.
            ShowGridLines = false;
            BuildChartsInBackground(new object(), new System.ComponentModel.DoWorkEventArgs(null));

            builder.AddSubTitle(LocMessage.GetString("ParetoChart"));
            foreach (Control _chartPlot in chartFlowPanel.Controls)
            {
                string _picPath = ((PictureBox)_chartPlot).ImageLocation;
                builder.AddPictrures(new String[] { _picPath }, null, false);
            }
            ShowGridLines = true;
            statusLabel.Text = "正在轉換資料儲存格式...";
            Application.DoEvents();
            // Save writes the .docx. ReportFile is still read after Dispose, for the opening or
            // conversion step below.
            builder.Save();

            builder.Dispose();


            if (AppConfig.ReportFormat == ReportFormats.Word)
            {
                statusLabel.Text = "資料檔已匯出完成: " + builder.ReportFile;
                Process.Start(builder.ReportFile);
            }
            else
            {
                // PDF is attempted only when Word2Pdf reports a WordVersion of 4 or more;
                // otherwise the user is warned and the .docx is opened instead. The PDF path is
                // the report path with '.docx' replaced. If conversion fails, the exception text
                // is shown and no file is opened.
                Dalderen.Word2Pdf _converter = new Dalderen.Word2Pdf();
                if (_converter.WordVersion.HasValue && _converter.WordVersion.Value >= 4)
                {
                    string inPath = builder.ReportFile;
                    string outPath = inPath.Replace(".docx", ".pdf");

                    try
                    {
                        statusLabel.Text = "正在轉換資料儲存格式...";
                        Application.DoEvents();
                        _converter.WordToPDF(inPath, outPath);
                        statusLabel.Text = "資料檔已匯出完成: " + outPath;
                        Process.Start(outPath);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.ToString(), "無法轉換格式", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                }
                else
                {
                    MessageBox.Show("Word 版本需為2003或以上!\n無法使用PDF格式!", "偵測到Word 版本!", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    statusLabel.Text = "資料檔已匯出完成: " + builder.ReportFile;
                    Process.Start(builder.ReportFile);
                }

            }

        }

        /// <summary>
        /// Removes rows of the current raw result table that repeat a WAFER_ID plus X/Y coordinate
        /// pair, keeping the last occurrence of each die.
        /// </summary>
        private void RemoveDuplicateDies(object sender, EventArgs e)
        {
            if (DataStore.ResultDataTables.Tables.Count > 0)
            {
                if (CurrentRawTableIndex >= -1)
                {
                    var dictCoor = new Dictionary<string, Dictionary<string, int>>();
                    var delIndList = new List<int>();
                    // Rows whose X_COORD or Y_COORD does not parse as an int are filtered out first,
                    // so they are never treated as duplicates and never removed.
                    var duplicatedRows = DataStore.ResultDataTables.Tables[CurrentRawTableIndex].AsEnumerable().Cast<DataRow>().Where(r =>
                    {
                        int X;
                        if (int.TryParse(r["X_COORD"].ToString(), out X))
                        {
                            int Y;
                            if (int.TryParse(r["Y_COORD"].ToString(), out Y))
                            {
                                return true;
                            }
                            else
                                return false;
                        }
                        else
                            return false;
                    }).Select(r => new UnitDie
                    {
                        WAFER_ID = r["WAFER_ID"].ToString(),
                        XCOORD = short.Parse(r["X_COORD"].ToString()),
                        YCOORD = short.Parse(r["Y_COORD"].ToString()),
                        rowid = DataStore.ResultDataTables.Tables[CurrentRawTableIndex].Rows.IndexOf(r)
                    });

                    // The lazy query runs here, before any removal, so each rowid from
                    // Rows.IndexOf is still valid. Keys are WAFER_ID, then 'XxY'. When a key
                    // repeats, its stored row index goes to delIndList and the new row takes its
                    // place, so the last row wins. For example, rows 3, 7 and 9 at 1x2 on one
                    // wafer: store 3, then list 3 and store 7, then list 7 and store 9, leaving 3
                    // and 7 to delete.
                    foreach (var _unt in duplicatedRows)
                    {
                        string _coor = _unt.XCOORD.ToString() + "x" + _unt.YCOORD.ToString();
                        if (dictCoor.ContainsKey(_unt.WAFER_ID))
                        {
                            if (dictCoor[_unt.WAFER_ID].ContainsKey(_coor))
                            {
                                delIndList.Add(dictCoor[_unt.WAFER_ID][_coor]);
                                dictCoor[_unt.WAFER_ID][_coor] = _unt.rowid;
                            }
                            else
                            {
                                dictCoor[_unt.WAFER_ID].Add(_coor, _unt.rowid);
                            }
                        }
                        else
                        {
                            dictCoor[_unt.WAFER_ID] = new Dictionary<string, int>() { { _coor, _unt.rowid } };
                        }
                    }
                    // Sorting and then removing from the highest index down keeps each remaining
                    // index pointing at the same row while rows are deleted.
                    delIndList.Sort();

                    if (delIndList.Count > 0)
                    {
                        for (int i = delIndList.Count - 1; i >= 0; i--)
                        {
                            DataStore.ResultDataTables.Tables[CurrentRawTableIndex].Rows.RemoveAt(delIndList[i]);
                        }
                        // PerformClick raises undoToolButton's Click event after the removal; this
                        // does not happen when nothing was deleted.
                        undoToolButton.PerformClick();
                        string msg = "偵測到重複資料，已刪除 " + delIndList.Count.ToString() + "筆重複資料!";
                        MessageBox.Show(msg, "提示訊息!", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        MessageBox.Show("無重複資料!", "提示訊息!", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }

                    delIndList.Clear();
                    dictCoor.Clear();
                }
            }
        }

        /// <summary>
        /// Deletes rows of the current raw result table whose TESTNBR is not among the SORT_NUM
        /// test numbers in the lot info table. It does so only after the user confirms, and only
        /// when every non-empty VALUE of the lot info rows with PARAMETER WAFER_ID is the same.
        /// </summary>
        private void RemoveMatchingRows()
        {
            if (DataStore.ResultDataTables.Tables.Count > 0)
            {
                if (CurrentRawTableIndex >= -1)
                {
                    // More than one lot info row is required; with one row or none, nothing
                    // happens.
                    if (DataStore.LotInfoTable.Rows.Count > 1)
                    {
                        var rows = DataStore.LotInfoTable.AsEnumerable().Cast<DataRow>().Where(r => r.Field<string>("PARAMETER") == "WAFER_ID");
                       
                        if (rows.Count() > 0)
                        {
                            Dictionary<int, string> currentLotInfoRows = new Dictionary<int, string>();
                            foreach (var row in rows)
                            {
                                string lotId = row["VALUE"].ToString();

                                if (!string.IsNullOrEmpty(lotId))
                                {
                                    // The key is this lot info row's index in the lot info
                                    // table, so each row keeps its own value.
                                    currentLotInfoRows[DataStore.LotInfoTable.Rows.IndexOf(row)] = lotId;
                                }
                            }
                            // If no WAFER_ID row has a value, or the values differ, the method
                            // ends without a prompt.
                            if (currentLotInfoRows.Count > 0)
                            {
                                bool sameLot = true;
                                string firstLotId = currentLotInfoRows[currentLotInfoRows.Keys.First()];
                                foreach (var linInx in currentLotInfoRows.Keys)
                                {
                                    if (currentLotInfoRows[linInx] != firstLotId) sameLot = false;
                                }

                                if (sameLot)
                                {
                                    var rawTableDeleteRowIndexList = new List<int>();
                                    // TEST values of SORT_NUM rows are read as int and compared
                                    // with each raw row's TESTNBR, also read as int, so both
                                    // columns must hold int values for Field<int> to succeed.
                                    var testDataIndexList = DataStore.LotInfoTable.AsEnumerable().Cast<DataRow>().Where(r => r.Field<string>("PARAMETER") == "SORT_NUM").Select(r => r.Field<int>("TEST")).ToList();

                                    if (testDataIndexList.Count > 0)
                                    {
                                        bool confirmed = false;
                                        // A value of ALL, in any letter case, targets rows of
                                        // every site. The index list is built whether or not the
                                        // user agrees, but rows are removed only after Yes.
                                        if (firstLotId.ToUpper() == "ALL")
                                        {
                                            if (DialogResult.Yes == MessageBox.Show("此為單Lot或多張WaferLot，是否直接刪除前批Lot資料?", "偵測到單Lot或多張WaferLot!", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                                            {
                                                confirmed = true;
                                            }
                                            rawTableDeleteRowIndexList = DataStore.ResultDataTables.Tables[CurrentRawTableIndex].AsEnumerable().Cast<DataRow>().Where(r => !testDataIndexList.Contains(r.Field<int>("TESTNBR"))).Select(r => DataStore.ResultDataTables.Tables[CurrentRawTableIndex].Rows.IndexOf(r)).ToList();
                                        }
                                        else
                                        {
                                            var siteCodes = new List<ushort>();
                                            string siteText = "";
                                            // Any other value is read one character per site: '13'
                                            // gives sites 1 and 3 and the prompt 'Site 1,3'. Each
                                            // character must be a digit, because ushort.Parse
                                            // throws on anything else.
                                            foreach (char _code in firstLotId)
                                            {
                                                siteText = siteText + _code.ToString() + ",";
                                                siteCodes.Add(ushort.Parse(_code.ToString()));
                                            }
                                            if (DialogResult.Yes == MessageBox.Show("是否刪除 Site " + siteText.TrimEnd(new char[] { ',' }) + " 的前批Lot資料?", "偵測到單Lot或多張WaferLot!", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                                            {
                                                confirmed = true;
                                            }
                                            rawTableDeleteRowIndexList = DataStore.ResultDataTables.Tables[CurrentRawTableIndex].AsEnumerable().Cast<DataRow>().Where(r => !testDataIndexList.Contains(r.Field<int>("TESTNBR")) && siteCodes.Contains(Convert.ToUInt16(r["SITE_NUM"]))).Select(r => DataStore.ResultDataTables.Tables[CurrentRawTableIndex].Rows.IndexOf(r)).ToList();
                                        }

                                        // Nothing is removed and no message appears when the user
                                        // declines or no row matched. Removal runs from the
                                        // highest sorted index down, as in RemoveDuplicateDies.
                                        if (confirmed && rawTableDeleteRowIndexList.Count > 0)
                                        {
                                            rawTableDeleteRowIndexList.Sort();
                                            for (int i = rawTableDeleteRowIndexList.Count - 1; i >= 0; i--)
                                            {
                                                DataStore.ResultDataTables.Tables[CurrentRawTableIndex].Rows.RemoveAt(rawTableDeleteRowIndexList[i]);
                                            }

                                            undoToolButton.PerformClick();
                                            string msg = "偵測到資料，已刪除 " + rawTableDeleteRowIndexList.Count.ToString() + "筆";
                                            MessageBox.Show(msg, "提示訊息!", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only Ctrl+V with no other modifier pastes, since Modifiers must equal Control exactly.
        /// The sender must be a DataGridView or the cast throws.
        /// </summary>
        private void HandleGridKeyDown(object sender, KeyEventArgs e)
        {
            var dgv = (DataGridView)sender;
            if (e.Modifiers == Keys.Control && e.KeyCode == Keys.V)
            {
                PasteClipboardIntoGrid(dgv);
            }
        }

        /// <summary>
        /// Removes each row selected in rawDataGrid, whichever control raised the event.
        /// </summary>
        private void DeleteSelectedRows(object sender, EventArgs e)
        {
            foreach (DataGridViewRow _row in rawDataGrid.SelectedRows)
            {
                rawDataGrid.Rows.Remove(_row);
            }
        }

        /// <summary>
        /// Shows treeContextMenu at the cursor only for a right click on a row header. ColumnIndex
        /// -1 marks the header column and RowIndex -1 the column header row, so the top-left corner
        /// is excluded.
        /// </summary>
        private void ShowGridContextMenu(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                if (e.ColumnIndex == -1 && e.RowIndex != -1)
                {
                    treeContextMenu.Show(MousePosition);
                }
            }
        }

        /// <summary>
        /// Appends test info rows for the selected grid rows to SelectedTestsForChart, skipping
        /// TEST_NUM values already there. IsGridLoaded, set by whichever menu handler opened
        /// selectContextMenu, decides whether GridDetail or GridResults is read.
        /// </summary>
        private void CopySelectedTests(object sender, EventArgs e)
        {
            var addedTestNum = SelectedTestsForChart.AsEnumerable().Cast<DataRow>().Select(r => r.Field<uint>("TEST_NUM")).ToList();
            if (!IsGridLoaded)
            {
                var indicatedTestNum = new List<uint>();
                foreach (DataGridViewRow _row in GridDetail.SelectedRows)
                {
                    // The first cell must hold a boxed uint; the unboxing cast throws for any
                    // other type.
                    uint _testNum = (uint)_row.Cells[0].Value;
                    indicatedTestNum.Add(_testNum);
                }
                var updateTestsForChart = from DataRow row in CurrentTestInfoTable.Rows
                                          where !(addedTestNum.Contains(row.Field<uint>("TEST_NUM"))) && indicatedTestNum.Contains(row.Field<uint>("TEST_NUM"))
                                          select row;
                foreach (DataRow _testrow in updateTestsForChart)
                {
                    DataRow _addedRow = SelectedTestsForChart.NewRow();
                    _addedRow.ItemArray = _testrow.ItemArray;
                    SelectedTestsForChart.Rows.Add(_addedRow);
                }
                // The reported count is the number of selected rows, including any that were
                // already present and so not added again.
                statusLabel.Text = indicatedTestNum.Count.ToString() + " Item(s) has been added!";
            }
            else
            {
                var indicatedTestTitles = new Dictionary<string, uint>();
                foreach (DataGridViewRow _row in GridResults.SelectedRows)
                {
                    // Here the number comes from the second cell as text and the title from the
                    // third. Titles are dictionary keys, so two selected rows with the same title
                    // make Add throw, and only the numbers take part in the match.
                    uint _testNum = uint.Parse(_row.Cells[1].Value.ToString());
                    string _testTitle = _row.Cells[2].Value.ToString();
                    indicatedTestTitles.Add(_testTitle, _testNum);
                }
                var updateTestIdsForChart = from DataRow row in CurrentTestInfoTable.Rows
                                            where !(addedTestNum.Contains(row.Field<uint>("TEST_NUM"))) && indicatedTestTitles.ContainsValue(row.Field<uint>("TEST_NUM"))
                                            select row;
                foreach (DataRow _testrow in updateTestIdsForChart)
                {
                    DataRow _addedRow = SelectedTestsForChart.NewRow();
                    _addedRow.ItemArray = _testrow.ItemArray;
                    SelectedTestsForChart.Rows.Add(_addedRow);
                }
                statusLabel.Text = indicatedTestTitles.Count.ToString() + " Item(s) has been added!";
            }
            
        }

        /// <summary>
        /// Sets IsGridLoaded to false before showing selectContextMenu, so a following
        /// CopySelectedTests reads GridDetail; it uses the same row-header test as
        /// ShowGridContextMenu.
        /// </summary>
        private void ShowSingleTestMenu(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                if (e.ColumnIndex == -1 && e.RowIndex != -1)
                {
                    IsGridLoaded = false;
                    selectContextMenu.Show(MousePosition);
                }
            }
        }

        /// <summary>
        /// Same as ShowSingleTestMenu but sets IsGridLoaded to true, so CopySelectedTests reads
        /// GridResults.
        /// </summary>
        private void ShowMultiTestMenu(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                if (e.ColumnIndex == -1 && e.RowIndex != -1)
                {
                    IsGridLoaded = true;
                    selectContextMenu.Show(MousePosition);
                }
            }
        }

        /// <summary>
        /// Lets the user pick one CSV file and reads a preview table through Read25RowsFromCsv.
        /// Once the format is accepted, it sets up CsvLoader and starts ProgressWorker. Multiselect
        /// is switched back on at the end whether or not a file was chosen.
        /// </summary>
        private void ImportCsvFile(object sender, EventArgs e)
        {
            InputFileDialog.Filter = "Rawdata File(csv)|*.csv";
            InputFileDialog.Multiselect = false;
            DialogResult result = InputFileDialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                string FilePath = InputFileDialog.FileName;

                CsvDataLoader _loader = new CsvDataLoader(FilePath);

                DataTable _tempTable = _loader.Read25RowsFromCsv();

                // The Calrera format goes straight to loading; any other format needs a preview table
                // and the user's OK in the general loader form.
                if (_loader.DataFormatConfig.DataFormat == CsvDataFormats.Calrera || _tempTable!=null)
                {
                    if(_loader.DataFormatConfig.DataFormat != CsvDataFormats.Calrera)
                    {
                        GeneralCsvLoaderFrm _generalLoader = new GeneralCsvLoaderFrm(_tempTable, _loader.DataFormatConfig);
                        result = _generalLoader.ShowDialog();
                    }
                   
                    // For Calrera, result still holds the OK from the file dialog, so loading
                    // starts without a second dialog; for other formats it holds the general
                    // loader form's answer.
                    if (result == DialogResult.OK)
                    {
                        // A new GeneralCsvLoader is created for each import and its three events
                        // are attached to it; these handlers belong to this loader instance, not
                        // to ProgressWorker.
                        CsvLoader = new Dalderen.GeneralCsvLoader(_loader.DataFormatConfig);
                        CsvLoader.FileName = FilePath;
                        CsvLoader.ExtractionComplete += new Dalderen.ExtractionCompleteEventHandler(CsvLoader_ExtractComplete_Function);
                        CsvLoader.ReportError += new Dalderen.ErrorHappendEventHandler(CsvLoader_ReportError_Function);
                        CsvLoader.ProgressChanged += new Dalderen.ProgressChangedEventHandler(CsvLoader_ReportProgress_Function);

                        progressBar.Visible = true;
                        progressBar.Value = 0;
                        // RunWorkerAsync throws InvalidOperationException if ProgressWorker is
                        // still busy with an earlier import.
                        ProgressWorker.RunWorkerAsync();
                    }
                }
                _loader = null;
            }
            InputFileDialog.Multiselect = true;
        }

        /// <summary>
        /// Each call adds another subscription, so this must run once; a second call would make
        /// each handler run twice per worker event.
        /// </summary>
        private void WireLoaderEvents()
        {
            ProgressWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(CsvExtractComplete);
            ProgressWorker.DoWork += new DoWorkEventHandler(CsvExtract_DoWork);
            ProgressWorker.ProgressChanged += new ProgressChangedEventHandler(CsvUpdateProgressStatus);
        }

        /// <summary>
        /// Runs on the ProgressWorker thread and uses the CsvLoader that ImportCsvFile set up
        /// before calling RunWorkerAsync.
        /// </summary>
        private void CsvExtract_DoWork(object sender, DoWorkEventArgs e)
        {
            CsvLoader.Load();
        }
    }
}
