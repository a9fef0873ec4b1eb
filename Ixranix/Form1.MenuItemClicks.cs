/*
 * Handles the main form's menu and grid events: toggling sampling flags on lot rows, copying test
 * details into the chart selection, exporting every loaded table to an NDF file, and producing
 * parametric, pass/fail and stacked wafer maps. The map handlers share one sequence: show a filter
 * dialog, and if it was applied, detach the grids, run the filter, rebuild the chart selection and
 * rebind the grids, then call DataStore. They read and replace shared form state such as
 * CurrentRawdataTable, CurrentTestInfoTable and SelectedTestsForChart, so the filter step must
 * finish before the map call. The other handlers open dialogs, folders or a text export, and one
 * paints row numbers into grid row headers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Management;

namespace Ixranix
{
    public partial class Form1 : Form
    {
        #region 菜单项单击事件相关

        // Modify wafer/lot information
        private void ToggleSelectedRowFlags(object sender, EventArgs e)
        {
            // When the user has selected only cells and no whole rows, the rows owning those cells
            // are selected first, so a cell selection counts the same as a row selection.
            if (LotGrid.SelectedRows.Count == 0 && LotGrid.SelectedCells.Count > 0)
            {
                foreach (DataGridViewCell aft in LotGrid.SelectedCells)
                {
                    LotGrid.Rows[aft.RowIndex].Selected = true;
                }
            }

            // Hidden rows are skipped even if selected, so filtered-out lots keep their flags.
            var selRows = LotGrid.SelectedRows.Cast<DataGridViewRow>().Where(r => r.Visible);

            DataTable dt = (DataTable)LotGrid.DataSource;

            // Both indices stay 0 if no column with the matching name exists, in which case the
            // first column receives the flag.
            int sampInd = 0,
                nonSampInd = 0;
            foreach (DataGridViewColumn dc in LotGrid.Columns)
            {
                if (dc.Name == "FileSample")
                    sampInd = dc.Index;
                if (dc.Name == "NonUseData")
                    nonSampInd = dc.Index;
            }

            // The row header's Tag holds the toggle state. An untouched row (Tag null) becomes
            // true and gets 'Y'; after that each call flips it, giving Y, N, Y and so on across
            // repeated clicks.
            foreach (DataGridViewRow dgvr in selRows)
            {
                if (dgvr.HeaderCell.Tag == null)
                {
                    dgvr.HeaderCell.Tag = true;
                    dgvr.Cells[sampInd].Value = 'Y';     // sampling changed to Yes
                }
                else
                {
                    // The cast assumes only bool values are ever stored in the header Tag of these
                    // rows.
                    dgvr.HeaderCell.Tag = !((bool)dgvr.HeaderCell.Tag);
                    if ((bool)dgvr.HeaderCell.Tag)
                        dgvr.Cells[sampInd].Value = 'Y';     // sampling changed to Yes
                    else
                        dgvr.Cells[sampInd].Value = 'N';     // sampling changed to No
                }

                // Repaints only the changed row so the new flag shows without refreshing the whole
                // grid.
                LotGrid.InvalidateRow(dgvr.Index);
            }

            // The properties window gets the grid itself, so it sees the flags just set;
            // ShowDialog blocks until it closes.
            Form w = new LotPropertiesWin(LotGrid);
            w.ShowDialog();
        }

        // Modify sorting/serialsNum/stdfcpu/stdfver
        private void btnmenu53_Click(object sender, EventArgs e)
        {
        }

        // Double click for test info 选中的test用于选择为画图
        private void CopyRowInfoToChart(object sender,
                                             DataGridViewCellEventArgs e)
        {

            // The row index is used for both CurrentTestInfoTable and testInfoGrid, so both must
            // list the same tests in the same order.
            int curID = e.RowIndex; //CurrentTestInfo
            // Header clicks report row index -1 and are ignored.
            if (curID < 0)
                return;

            // Columns 8 and 9 are read by position, so the table's column order must put
            // description and scaling there.
            object tmpDescripObj = CurrentTestInfoTable.Rows[curID][8]; //Description
            object tmpResScalObj = CurrentTestInfoTable.Rows[curID][9]; //ResScal
            // Builds a DataTable filter such as "TEST_NUM=1200" from the first grid cell; Select
            // returns the matching rows of the chart selection.
            string testnumStr = "TEST_NUM=" + testInfoGrid.Rows[curID].Cells[0].Value.ToString();
            DataRow[] foundRows = SelectedTestsForChart.Select(testnumStr);

            // Tests that are not in the chart selection are left alone; otherwise only the first
            // match is updated.
            if (foundRows == null || foundRows.Length == 0) ;
            else
            {
                foundRows[0][8] = tmpDescripObj;    //description
                foundRows[0][9] = tmpResScalObj;    //resScal
            }
        }

        // Export lot data to an NDF file
        private void ExportLotToNdf(object sender, EventArgs e)
        {
            string tmpOutFile = "";
            // With no lots loaded the handler does nothing and no dialog opens.
            if (DataStore.LotInfoTable.Rows.Count > 0)
            {
                // One lot gives "LOT_ID.ndf"; several are joined, e.g. lots A1 and B2 give
                // "_A1_B2.ndf".
                if (DataStore.LotInfoTable.Rows.Count == 1)
                    tmpOutFile = DataStore.LotInfoTable.Rows[0]["LOT_ID"].ToString() + ".ndf";
                else
                {
                    foreach (DataRow aftlot in DataStore.LotInfoTable.Rows)
                    {
                        tmpOutFile += "_" + aftlot["LOT_ID"].ToString();
                    }
                    tmpOutFile += ".ndf";
                }

                ExportFileDialog.FileName = tmpOutFile;
                // FilterIndex is 1-based, so 3 picks the third entry of whatever Filter the shared
                // dialog currently holds.
                ExportFileDialog.FilterIndex = 3;

                string saveinfile;
                if (ExportFileDialog.ShowDialog() == DialogResult.OK)
                {
                    saveinfile = ExportFileDialog.FileName;

                    bool bSaveAs = true;
                    // Overwriting an existing file needs a Yes from the user; No leaves bSaveAs
                    // false and nothing is written.
                    if (File.Exists(saveinfile))
                    {
                        //确定要覆盖吗？是／否
                        if (MessageBox.Show("本资料文件" + saveinfile + "已经存在，需要覆盖旧的文件吗?", "保存数据文件询问！", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                        {
                            bSaveAs = false;
                        }
                    }

                    if (bSaveAs)
                    {
                        // Out to .ndf
                        NDF.NdfReader newNdf = new NDF.NdfReader();
                        // The file must be created before any table is written, and CloseNdf must
                        // come after the last write.
                        newNdf.CreateNdf(saveinfile, "Demo");

                        // Each call passes a name for the stored table, its kind and the table;
                        // the fixed tables go first.
                        newNdf.WriteTableToNdf("LotInfoTable", "LotInfoTable", DataStore.LotInfoTable);
                        newNdf.WriteTableToNdf("WaferInfoTable", "WaferInfoTable", DataStore.WaferInfoTable);
                        newNdf.WriteTableToNdf("SiteInfoTable", "SiteInfoTable", DataStore.SiteInfoTable);
                        newNdf.WriteTableToNdf("WaferConfigTable", "WaferConfigTable", DataStore.WaferConfigTable);
                        newNdf.WriteTableToNdf("BinInfoTable", "BinInfoTable", DataStore.BinInfoTable);
                        newNdf.WriteTableToNdf("PartCountTable", "PartCountTable", DataStore.PartCountTable);
                        newNdf.WriteTableToNdf("TestCountTable", "TestCountTable", DataStore.TestCountTable);

                        // Test info tables are stored under their own name plus "_TIT", so they
                        // stay apart from the raw data tables that share those names.
                        foreach (DataTable aftdt in DataStore.TestInfoTables.Tables)
                        {
                            newNdf.WriteTableToNdf(aftdt.TableName + "_TIT", "TestInfoTable", aftdt);
                        }
                        foreach (DataTable aftdt in DataStore.ResultDataTables.Tables)
                        {
                            newNdf.WriteTableToNdf(aftdt.TableName, "RawDataTable", aftdt);
                        }

                        newNdf.CloseNdf();
                        // Dispose follows CloseNdf, so the file is closed first and then the
                        // reader's resources are released.
                        newNdf.Dispose();

                        // Only the file name, not the full path, is shown in the status bar and
                        // message box.
                        statusLabel.Text = "NDF file output to " + Path.GetFileName(saveinfile);
                        MessageBox.Show(statusLabel.Text, "Prompt", MessageBoxButtons.OK, MessageBoxIcon.Information);

                    }
                }
            }
        }

        // Open data file
        private void OpenDataFile(object sender, EventArgs e)
        {
            // Only the filter choice is set here; the dialog's result is not checked in this
            // handler.
            ImportFileDialog.FilterIndex = 2;
            ImportFileDialog.ShowDialog();
        }

        // Parametric Map
        private void GenerateParametricMap(object sender, EventArgs e)
        {
            CurrentReport = "MAP FILE";
            statusLabel.Text = AppConfig.FileSetting.FilterFileMsg;
            dfwin.FilterOrSelect = false;

            // SocketTimeoutMs serves as a test-count limit here: above it the test selection
            // window is shown, otherwise the filter window.
            if (CurrentTestInfoTable.Rows.Count > SocketTimeoutMs)
                tswin.ShowDialog();
            else
                dfwin.ShowDialog();

            // Either window's apply flag lets the map run, but the grids are rebuilt and the
            // filter run only on the filter window path.
            if (dfwin.FilterWindowApplyStatus || tswin.TestSelectWindowApplyStatus)
            {
                if (CurrentTestInfoTable.Rows.Count <= SocketTimeoutMs)
                {
                    // Grids are unbound before filtering so they do not draw the tables while
                    // DoFilterActions replaces them; DoEvents lets the form repaint in between.
                    rawDataGrid.DataSource = null;
                    testInfoGrid.DataSource = null;
                    Application.DoEvents();
                    dfwin.DoFilterActions();
                    // The chart selection is rebuilt from the filtered tables before the columns
                    // are rebuilt and the grids rebound, and before any map call reads it.
                    setSelectedTestsForChart();
                    BuildGridColumns(rawDataGrid, CurrentRawdataTable);
                    rawDataGrid.DataSource = CurrentRawdataTable;
                    rawDataGrid.Refresh();
                    testInfoGrid.DataSource = CurrentTestInfoTable;
                    ConfigureEditableColumns();
                }

                statusLabel.Text = SelectedTestsForChart.Rows.Count.ToString() + " CT/RETEST items selected. Start Map generating...";
                statusLabel.Text = "Wafer Map executing...";
                Application.DoEvents();

                // Both language branches add the same "\Map\" subfolder to the config directory.
                string pngFilePath = ConfigDirectory;
                        if (LanguageIndex == 0)     // general
                        {
                            pngFilePath += @"\Map\";
                        }
                        else      // re
                        {
                            pngFilePath += @"\Map\";
                        }
                // The map uses the current raw table, the chart selection and the raw table index,
                // and writes into TempDirectory.
                DataStore.CreateParametricMap(pngFilePath, TempDirectory, CurrentRawdataTable, SelectedTestsForChart, CurrentRawTableIndex);
                statusLabel.Text = "Map file NDF output to " + TempDirectory;
                
                // Opens the generated output with its associated program; this fails if TempDirectory
                // does not point to something that can be opened.
                Process.Start(TempDirectory);
            }
            else
            {
                MessageBox.Show("Wrong filtering condition! Please check the file and start again!",
                    "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        // WaferMap
        private void ShowParametricMapViewer(object sender, EventArgs e)
        {
            // Same test-count choice of dialog as the parametric map, but the result is shown in a
            // viewer window instead of files.
            dfwin.FilterOrSelect = false;
            if (CurrentTestInfoTable.Rows.Count > SocketTimeoutMs)
                tswin.ShowDialog();
            else
                dfwin.ShowDialog();

            if (dfwin.FilterWindowApplyStatus || tswin.TestSelectWindowApplyStatus)
            {
                if (CurrentTestInfoTable.Rows.Count <= SocketTimeoutMs)
                {
                    rawDataGrid.DataSource = null;
                    testInfoGrid.DataSource = null;
                    Application.DoEvents();
                    dfwin.DoFilterActions();
                    setSelectedTestsForChart();
                    BuildGridColumns(rawDataGrid, CurrentRawdataTable);
                    rawDataGrid.DataSource = CurrentRawdataTable;
                    rawDataGrid.Refresh();
                    testInfoGrid.DataSource = CurrentTestInfoTable;
                    ConfigureEditableColumns();
                }

                statusLabel.Text = SelectedTestsForChart.Rows.Count.ToString() + " CT/RETEST items selected. Start Map generating...";

                // Maps are built in memory for the selected tests, keyed so the viewer can list
                // them.
                var wmDict = DataStore.GetParametricMaps(CurrentRawTableIndex, SelectedTestsForChart);
                // An empty result is reported to the user as too many maps.
                if (wmDict.Keys.Count > 0)
                {
                    // Gets the map dictionary plus the coordinate origin cast to int and the
                    // split-to-sheets setting from the wafer map settings.
                    var wmWin = new MapViewer.MainWindow(wmDict, (int)AppConfig.WaferMapSetting.CoordOrigin, AppConfig.WaferMapSetting.SplitToSheets);
                    // Lets a WPF window shown modelessly from a WinForms app receive keyboard
                    // input; without it typing into the viewer would not work.
                    System.Windows.Forms.Integration.ElementHost.EnableModelessKeyboardInterop(wmWin);
                    // Show, not ShowDialog, so the main form stays usable while the viewer is
                    // open.
                    wmWin.Show();
                }
                else
                {
                    MessageBox.Show("Too many wafer maps！", "Prompt", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }
        // Binmap
        private void GeneratePassFailMap(object sender, EventArgs e)
        {
            CurrentReport = "MAP FILE";
            statusLabel.Text = AppConfig.FileSetting.FilterFileMsg;
            dfwin.FilterOrSelect = false;
            // Unlike the parametric map, this handler always shows the filter window, whatever the
            // test count.
            dfwin.ShowDialog();

            if (dfwin.FilterWindowApplyStatus)
            {
                rawDataGrid.DataSource = null;
                testInfoGrid.DataSource = null;
                Application.DoEvents();
                dfwin.DoFilterActions();
                setSelectedTestsForChart();
                BuildGridColumns(rawDataGrid, CurrentRawdataTable);
                rawDataGrid.DataSource = CurrentRawdataTable;
                rawDataGrid.Refresh();
                testInfoGrid.DataSource = CurrentTestInfoTable;
                ConfigureEditableColumns();

                statusLabel.Text = SelectedTestsForChart.Rows.Count.ToString() + " CT/RETEST items selected. Start Map generating...";
                statusLabel.Text = "BIN Map executing...";
                Application.DoEvents();

                string pngFilePath = ConfigDirectory;
                if (LanguageIndex == 0)     // general
                {
                    pngFilePath += @"\Map\";
                }
                else      // re
                {
                    pngFilePath += @"\Map\";
                }
                // Builds pass/fail maps into TempDirectory from the filtered raw data and the
                // chart selection.
                DataStore.CreateParametricPassFailMap(pngFilePath, TempDirectory, CurrentRawdataTable, SelectedTestsForChart, CurrentRawTableIndex);
                statusLabel.Text = "Map file NDF output to " + TempDirectory;

                // Opens the output location in the shell, as in the parametric map handler.
                Process.Start(TempDirectory);

            }
            else
            {
                MessageBox.Show("Wrong filtering condition! Please check the file and start again!",
                    "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        // Stacked map
        private void btnmenu58_Click(object sender, EventArgs e)
        {
            CurrentReport = "MAP FILE";
            statusLabel.Text = AppConfig.FileSetting.FilterFileMsg;
            dfwin.FilterOrSelect = false;
            // Stacked map follows the same filter, rebuild and rebind steps as the pass/fail map.
            dfwin.ShowDialog();

            if (dfwin.FilterWindowApplyStatus)
            {
                rawDataGrid.DataSource = null;
                testInfoGrid.DataSource = null;
                Application.DoEvents();
                dfwin.DoFilterActions();
                setSelectedTestsForChart();
                BuildGridColumns(rawDataGrid, CurrentRawdataTable);
                rawDataGrid.DataSource = CurrentRawdataTable;
                rawDataGrid.Refresh();
                testInfoGrid.DataSource = CurrentTestInfoTable;
                ConfigureEditableColumns();

                statusLabel.Text = SelectedTestsForChart.Rows.Count.ToString() + " CT/RETEST items selected. Start Map generating...";
                statusLabel.Text = "Threshold Map executing...";
                Application.DoEvents();

                string pngFilePath = ConfigDirectory;
                if (LanguageIndex == 0)     // general
                {
                    pngFilePath += @"\Map\";
                }
                else      // re
                {
                    pngFilePath += @"\Map\";
                }
                // Builds stacked maps from the same inputs as the other map handlers, written to
                // TempDirectory.
                DataStore.CreateParaStackedMap(pngFilePath, TempDirectory, CurrentRawdataTable, SelectedTestsForChart, CurrentRawTableIndex);
                statusLabel.Text = "Map file NDF output to " + TempDirectory;

                Process.Start(TempDirectory);
            }
            else
            {
                MessageBox.Show("Wrong filtering condition! Please check the file and start again!",
                    "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        // Data Manage
        private void OpenDataManager(object sender, EventArgs e)
        {

            // The data manager opens only after conversion has set ExtractStatus; otherwise the
            // user gets a warning.
            if (ExtractStatus)
            {
                DataManagerWin m = new DataManagerWin(AppConfig);
                DialogResult dr = m.ShowDialog();
                // Yes from the data manager rebinds the raw grid to CurrentRawdataTable,
                // presumably picking up changes the window made to the shared table.
                if (dr == DialogResult.Yes)
                    rawDataGrid.DataSource = CurrentRawdataTable;
                // Switches to the third tab (index 2) whatever the dialog returned.
                MainTabs.SelectedIndex = 2;
            }
            else
            {
                MessageBox.Show("Data conversion must be performed first! Please do Data conversion!",
                    "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void EmptyHandlerTwo(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Copies units and limits from the first row of each test number to its later rows.
        /// Example: if test 100 appears twice, the second row takes the first row's UNITS and any
        /// non-null LO_LIMIT or HI_LIMIT.
        /// </summary>
        private void MergeDuplicateTestInfo(object sender, EventArgs e)
        {
            Dictionary<uint, TestInfo> dd = new Dictionary<uint, TestInfo>();
            foreach (DataRow dr in CurrentTestInfoTable.Rows)
            {
                // Unboxing casts require TEST_NUM to be stored as uint and the limits as float;
                // another column type throws InvalidCastException.
                uint tnum = (uint)dr["TEST_NUM"];
                if (dd.ContainsKey(tnum))
                {
                    dr["UNITS"] = dd[tnum].UNITS;
                    // A missing limit on the first row leaves the duplicate row's own limit in
                    // place instead of clearing it.
                    if (dd[tnum].LO_LIMIT != null)
                        dr["LO_LIMIT"] = dd[tnum].LO_LIMIT;
                    if (dd[tnum].HI_LIMIT != null)
                        dr["HI_LIMIT"] = dd[tnum].HI_LIMIT;
                }
                else
                {
                    string unit = dr["UNITS"].ToString();

                    float? lo = null, hi = null;
                    // DBNull marks an empty cell; such limits are stored as null so they are not
                    // copied later.
                    if (dr["LO_LIMIT"] != null && dr["LO_LIMIT"] != DBNull.Value)
                        lo = (float)dr["LO_LIMIT"];
                    if (dr["HI_LIMIT"] != null && dr["HI_LIMIT"] != DBNull.Value)
                        hi = (float)dr["HI_LIMIT"];

                    dd[tnum] = new TestInfo() { TEST_NUM = tnum, UNITS = unit, LO_LIMIT = lo, HI_LIMIT = hi };
                }
            }

            // The dictionary is only needed during the pass; the changes are already written into
            // CurrentTestInfoTable.
            dd.Clear();
            dd = null;
        }

        // Open the application folder
        private void OpenAppFolder(object sender, EventArgs e)
        {
            // Starting a folder path opens it in the system file browser.
            Process.Start(Application.StartupPath.ToString() + @"\");
        }

        // Online activation
        private void ShowActivationDialog(object sender, EventArgs e)
        {
            ActivateOnlineWin w = new ActivateOnlineWin();
            w.ShowDialog();
            // A form shown with ShowDialog is not disposed when it closes, so it is disposed here.
            w.Dispose();
        }

        // Export report text to a file
        private void ExportReportText(object sender, EventArgs e)
        {
            // Changing Filter on the shared dialog also changes what later exports using it offer.
            ExportFileDialog.Filter = "Text files (*.txt)|*.txt";
            // Default name is machine_user_timestamp.txt, with the timestamp in yyyyMMddHHmmss
            // form.
            ExportFileDialog.FileName = Environment.MachineName + "_" + Environment.UserName + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".txt";
            DialogResult dr = ExportFileDialog.ShowDialog();
            if (dr == DialogResult.OK)
            {
                string reportText = Uninstall();
                // An empty report text writes no file and shows message 6 instead of 5.
                if (reportText != "")
                {
                    File.WriteAllText(ExportFileDialog.FileName, reportText);
                    ShowMessage(5);
                }
                else
                {
                    ShowMessage(6);
                }
            }
        }

        private void OnGridRowPostPaint(object sender, System.Windows.Forms.DataGridViewRowPostPaintEventArgs e)
        {
            // 显示行数，行头定制
            DataGridView grid = (DataGridView)sender;
            // The rectangle covers the row header minus 4 pixels so the right-aligned number keeps
            // clear of the header's edge.
            Rectangle rectangle = new Rectangle(e.RowBounds.Location.X,
                e.RowBounds.Location.Y,
                grid.RowHeadersWidth - 4,
                e.RowBounds.Height);

            Font RowFontType = grid.RowHeadersDefaultCellStyle.Font;
            // Selected rows draw their number in SelectedRowHeaderFont, others in the header's
            // default font.
            if (grid.Rows[e.RowIndex].Selected)
                RowFontType = SelectedRowHeaderFont;

            // Draws the 1-based row number, so row index 0 shows "1".
            TextRenderer.DrawText(e.Graphics,
            (e.RowIndex + 1).ToString(),
            RowFontType,
            rectangle,
            grid.RowHeadersDefaultCellStyle.ForeColor,
            TextFormatFlags.Right | TextFormatFlags.VerticalCenter);

            // Draws a 1-pixel line on the bottom pixel row of the header, at Y plus height minus
            // 1, in the grid line colour.
            e.Graphics.DrawLine(
                new Pen(GridColor, 1),     //分组行的下横线颜色 与列头边线颜色相同
                e.RowBounds.Location.X,
                e.RowBounds.Location.Y + e.RowBounds.Height - 1,
                grid.RowHeadersWidth - 2,
                e.RowBounds.Location.Y + e.RowBounds.Height - 1);
        }
        #endregion
    }
}
