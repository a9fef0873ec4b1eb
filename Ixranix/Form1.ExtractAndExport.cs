/*
 * Loads input files into the shared DataStore, drives the background extraction and
 * capability-separation runs, and exports tables or chart pictures from whichever tab is open. One
 * BackgroundWorker, reportWorker, serves two jobs by swapping its handlers: a confirmed Setup
 * dialog rewires it from extraction to table separation, and the separation completion handler
 * wires it back. Grids bind to CurrentRawdataTable and CurrentTestInfoTable, which are copies
 * taken from DataStore's result and test-info sets, paired by the same table index. The static
 * helpers let worker-side code read cancel flags and report progress without a form reference.
 */
namespace Ixranix
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using System.Management;
    using Microsoft.Win32;
    using NDF;

    public partial class Form1 : Form
    {
        #region Method

        #region Button/Form Method

        // ******************************* Extract Worker ******************************* 
        private void ExtractWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            // When cancelled, the worker takes the Syrovio_ExtractFiles path instead of
            // ExtractAll.
            if (IsCancelled)
            {
                DataStore.Syrovio_ExtractFiles();
            }
            else
            {
                DataStore.ExtractAll();
            }
        }

        // ******************************* Stop Button ******************************* 
        private void CancelExtraction()
        {
            // Runs only while the worker is busy. CancelAsync only raises CancellationPending, so
            // the extraction code has to poll GetCancelStatus to actually stop. CancelNextFile is
            // set at the same moment so GetCancelNextStatus reports it too, and the view mode is
            // switched back right away rather than when the worker finishes.
            if (reportWorker.IsBusy)
            {
                reportWorker.CancelAsync();
                CancelNextFile = true;
                SetViewMode(false);
            }
        }

        /// <summary>
        /// Static so extraction code can report without holding the form;
        /// BackgroundWorker.ReportProgress throws InvalidOperationException if the worker was not
        /// set to report progress.
        /// </summary>
        public static void ReportProgress(int p)
        {
            reportWorker.ReportProgress(p);
        }

        /// <summary>
        /// True once CancelExtraction has called CancelAsync on the running worker.
        /// </summary>
        public static bool GetCancelStatus()
        {
            return reportWorker.CancellationPending;
        }

        /// <summary>
        /// Returns the flag that CancelExtraction sets together with the worker cancellation
        /// request.
        /// </summary>
        public static bool GetCancelNextStatus()
        {
            return CancelNextFile;
        }

        // ******************************* Setup Button ******************************* 
        private void OnSetupClick(object sender, EventArgs e)
        {
            // CurrentReport is set before the modal dialog opens; SetupWindowStatus and the two
            // Current...Value fields are read only after it closes.
            CurrentReport = "Setup";
            SetupWindow setupWindow = new SetupWindow();
            setupWindow.ShowDialog();

            if (SetupWindowStatus)
            {
                // Note the cross-assignment: the sub-group column takes CurrentGroupValue and the
                // group column takes CurrentSeperateValue.
                DataStore.SubGroupColumn = CurrentGroupValue;
                DataStore.GroupColumn = CurrentSeperateValue;
                // DoEvents lets the status label repaint before the worker is started.
                statusLabel.Text = "開始解析分離條件...請稍候"; System.Windows.Forms.Application.DoEvents();
                // Swaps the worker from extraction to separation; removing a delegate that is not
                // attached is a no-op, so the -= lines do not fail on the first run.
                // OnSeparateTablesCompleted reverses every swap here.
                reportWorker.DoWork -= new DoWorkEventHandler(ExtractWorkerDoWork);
                reportWorker.DoWork += new DoWorkEventHandler(SeparateTablesWork);
                reportWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnSeparateTablesCompleted);
                reportWorker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(OnExtractionCompleted);
                // RunWorkerAsync throws InvalidOperationException if the worker is still busy with
                // a previous run.
                reportWorker.RunWorkerAsync();
                reportIndexCombo.Visible = false;
                compareOptionCombo.Visible = true;
                progressBar.Visible = true;
            }
            else
            {
                statusLabel.Text = "Setup Cancel";
            }
        }

        private void SeparateTablesWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread; the result is only stored in SourceDataSet, and the UI is
            // updated later by OnSeparateTablesCompleted.
            SourceDataSet = DataStore.GetCapabilitySeperateTables(CurrentRawdataTable, CurrentTestInfoTable, true);
        }

        private void OnSeparateTablesCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Shows the first separated table, so SourceDataSet must hold at least one table;
            // Tables[0] on an empty set throws IndexOutOfRangeException.
            FillTableComboBox(compareOptionCombo, SourceDataSet);
            GridResults.DataSource = SourceDataSet.Tables[0];
            statusLabel.Text = SourceDataSet.Tables[0].TableName;
            // Tab 4 is the tab whose export case writes SourceDataSet, and HasUnsavedChanges is
            // the flag that export case checks before writing.
            MainTabs.SelectedIndex = 4;
            HasUnsavedChanges = true;
            progressBar.Visible = false;

            // Restores the extraction wiring removed in OnSetupClick. It also moves progress
            // reporting from OnProgressPercentChanged to OnExtractionProgressChanged, so later
            // runs report through the extraction handler.
            reportWorker.DoWork -= new DoWorkEventHandler(SeparateTablesWork);
            reportWorker.DoWork += new DoWorkEventHandler(ExtractWorkerDoWork);
            reportWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnExtractionCompleted);
            reportWorker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(OnSeparateTablesCompleted);
            reportWorker.ProgressChanged -= new ProgressChangedEventHandler(OnProgressPercentChanged);
            reportWorker.ProgressChanged += new ProgressChangedEventHandler(OnExtractionProgressChanged);

            SetInfoLabelsVisible(false);
        }

        // ******************************* Capability分離 Button ******************************* 
        private void OnResultTableIndexChanged(object sender, EventArgs e)
        {
            // Uses the combo's SelectedIndex directly as a table index, so the item order must
            // match SourceDataSet.Tables; an index of -1 would throw. The width is 9 px per
            // character, e.g. a 20-character name gives 180 px.
            GridResults.DataSource = SourceDataSet.Tables[compareOptionCombo.SelectedIndex];
            statusLabel.Text = SourceDataSet.Tables[compareOptionCombo.SelectedIndex].TableName;
            compareOptionCombo.Width = compareOptionCombo.Text.Length * 9;
        }

        // ******************************* 開啟檔案 Button ******************************* 
        private void OnOpenFileMenuClick(object sender, EventArgs e)
        {
            // Only opens the dialog; files are loaded in OnOpenFileDialogFileOk, which the dialog
            // raises when the user confirms.
            ImportFileDialog.FilterIndex = 1;
            ImportFileDialog.ShowDialog();
        }

        private void OnImportFileMenuClick(object sender, EventArgs e)
        {
            // Same as OnOpenFileMenuClick: the work happens in the FileOk handler.
            ImportFileDialog.FilterIndex = 1;
            ImportFileDialog.ShowDialog();
        }

        /// <summary>
        /// Raised before the dialog closes. An .NDF file is parsed here into a new DataStore. Any
        /// other file goes through LoadInputFiles, but not during OnAddFilesClick, which handles
        /// its own files.
        /// </summary>
        private void OnOpenFileDialogFileOk(object sender, CancelEventArgs e)
        {
            string FileName = ImportFileDialog.FileName;
            // The extension test is case-insensitive through ToUpper, e.g. "lot.ndf" takes the NDF
            // branch.
            if (FileName.ToUpper().EndsWith(".NDF"))
            {
                NdfReader ndf_proc = new NdfReader();
                DataSet ndf_DataSet = ndf_proc.LoadNDF(FileName);
                if (ndf_DataSet != null && ndf_DataSet.Tables.Count > 0)
                {
                    // A fresh Datalet replaces the previous store, so earlier loaded data is
                    // dropped when an NDF file opens.
                    DataStore = new Datalet();
                    DataStore.ResultDataTables = new DataSet();
                    DataStore.TestInfoTables = new DataSet();
                    foreach (System.Data.DataTable dt in ndf_DataSet.Tables)
                    {
                        string tName = dt.TableName;
                        // Only tables whose name contains "Non-Normal" are routed. The text after
                        // the first ':' picks the target, e.g. "X Non-Normal:lotinfo" gives
                        // "lotinfo". A name without ':' makes tsplits[1] throw, and unknown ids
                        // are ignored.
                        if (tName.Contains("Non-Normal"))
                        {
                            string[] tsplits = tName.Split(new Char[] { ':' });
                            string ndftablename = tsplits[0].Trim();
                            string tableuniqueid = tsplits[1].Trim();
                            switch (tableuniqueid)
                            {
                                case "lotinfo":
                                    // Copies are required because a DataTable can belong to only
                                    // one DataSet: adding the original to TestInfoTables or
                                    // ResultDataTables would throw ArgumentException. The source
                                    // set is also cleared and disposed below.
                                    DataStore.LotInfoTable = dt.Copy();
                                    break;
                                case "waferinfo":
                                    DataStore.WaferInfoTable = dt.Copy();
                                    break;
                                case "waferconfig":
                                    DataStore.WaferConfigTable = dt.Copy();
                                    break;
                                case "siteinfo":
                                    DataStore.SiteInfoTable = dt.Copy();
                                    break;
                                case "bininfo":
                                    DataStore.BinInfoTable = dt.Copy();
                                    break;
                                case "testcount":
                                    DataStore.TestCountTable = dt.Copy();
                                    break;
                                case "testinfo":
                                    // testinfo and details tables may appear several times and are
                                    // appended in file order. That keeps index n in TestInfoTables
                                    // paired with index n in ResultDataTables, which
                                    // OnResetSelectionClick depends on.
                                    DataStore.TestInfoTables.Tables.Add(dt.Copy());
                                    break;
                                case "details":
                                    DataStore.ResultDataTables.Tables.Add(dt.Copy());
                                    break;
                                case "partcount":
                                    DataStore.PartCountTable = dt.Copy();
                                    break;
                            }
                        }
                    }
                    ndf_DataSet.Tables.Clear();
                    ndf_DataSet.Dispose();
                    ndf_DataSet = null;

                    // Calls the extraction completion handler directly on the UI thread with
                    // placeholder event args, so NDF data skips the worker extraction entirely.
                    OnExtractionCompleted(new Object(), new RunWorkerCompletedEventArgs(new Object(), new Exception(), false));
                    MainTabs.SelectedIndex = 1;
                }
            }
            else
            {
                // AddFileFlag is true while OnAddFilesClick has the dialog open, which keeps this
                // branch from loading the same files a second time.
                if (File.Exists(ImportFileDialog.FileName) && !AddFileFlag)
                {
                    LoadInputFiles(ImportFileDialog.FileNames);
                    // With a null LotInfoTable the lifted comparison is false, so the report menu
                    // stays as it was.
                    if (DataStore.LotInfoTable?.Rows.Count > 0) MenuReport.Enabled = true;

                    // The first selected file's folder becomes the starting folder for the next
                    // dialog.
                    SetDialogInitialDirectory(ImportFileDialog.FileNames[0]);
                }
            }
        }

        private void OnAddFilesClick(object sender, EventArgs e)
        {
            // Set before ShowDialog so the FileOk handler skips its own load for this dialog.
            AddFileFlag = true;
            ImportFileDialog.FilterIndex = 1;

            if (ImportFileDialog.ShowDialog() == DialogResult.OK)
            {
                string[] OpenFileNames = ImportFileDialog.FileNames;
                statusLabel.Text = "開啟\\解析 檔案中...";

                // The flag is reused: after the dialog closes, it becomes whether lot rows already
                // exist, and OpenFiles receives it as its last argument.
                AddFileFlag = false;
                if (DataStore.LotInfoTable != null && DataStore.LotInfoTable.Rows.Count > 0) AddFileFlag = true;
                // Success is the false case here: i != true fills the lot grid, while true shows
                // DataStore.ErrorMsg and disables the lot controls.
                bool i = DataStore.OpenFiles(OpenFileNames, true, true, AddFileFlag);
                string j = DataStore.ErrorMsg;

                if (i != true)
                {
                    LotGrid.DataSource = DataStore.LotInfoTable;
                    LotGrid.Refresh();

                    StyleLotGrid(LotGrid);
                    IsDataLoaded = true;
                    SetLotControlsEnabled(IsDataLoaded);
                    SetMenuEnabled(false);
                    ToolbarRefresh.Enabled = true;

                    // Clears the extraction state and every derived set and current table, so
                    // exports and selections cannot use results built before the new files were
                    // added.
                    ExtractStatus = false;
                    SetLowerPanelVisible(false);

                    binSummarySet = null;
                    reportDataSet = null;
                    exportDataSet = null;

                    CurrentRawdataTable = null;
                    CurrentTestInfoTable = null;

                    // Copies the value in column 44 into the tooltips of columns 1–6 on every row.
                    // The grid needs at least 45 columns, and a null Value in column 44 would
                    // throw.
                    foreach (DataGridViewRow dr in LotGrid.Rows)
                    {
                        dr.Cells[1].ToolTipText = dr.Cells[44].Value.ToString();
                        dr.Cells[2].ToolTipText = dr.Cells[44].Value.ToString();
                        dr.Cells[3].ToolTipText = dr.Cells[44].Value.ToString();
                        dr.Cells[4].ToolTipText = dr.Cells[44].Value.ToString();
                        dr.Cells[5].ToolTipText = dr.Cells[44].Value.ToString();
                        dr.Cells[6].ToolTipText = dr.Cells[44].Value.ToString();
                    }

                    statusLabel.Text = "開啟\\解析 檔案完成...";
                }
                else
                {
                    statusLabel.Text = DataStore.ErrorMsg;
                    IsDataLoaded = false;
                    ToolbarRefresh.Enabled = false;

                    SetLotControlsEnabled(IsDataLoaded);
                }

                // Both outcomes return to the first tab and update the dialog's starting folder.
                MainTabs.SelectedIndex = 0;
                SetDialogInitialDirectory(ImportFileDialog.FileNames[0]);
            }

            // Reset even when the dialog was cancelled, so the next open from the File menu loads
            // through the FileOk handler again.
            AddFileFlag = false;
        }

        #endregion

        #region Extract 按鈕
        // ******************************* Stop Button ******************************* 
        private void OnCancelExtractClick(object sender, EventArgs e)
        {
            CancelExtraction();
        }

        // ******************************* Open Folder ******************************* 
        private void OnHelpLinkClick(object sender, EventArgs e)
        {
            // Hands openFolderPath to Process.Start; nothing here checks that the path exists.
            Process.Start(openFolderPath);
        }

        // ******************************* Export Excel ******************************* 
        private void OnExportActionClick(object sender, EventArgs e)
        {
            // The action depends on the selected main tab: 0 does nothing, 1–4 export tables to
            // files, and 5–10 copy chart pictures into a chosen folder.
            switch (MainTabs.SelectedIndex)
            {
                case 0:
                    break;
                case 1:
                    // ComboBox.SelectedText is the highlighted part of the edit text; the suffix
                    // is removed before it becomes the suggested "_test_info.xls" name.
                    string ExtractFileName = sizeToolComboBox.SelectedText.Replace("-原始檔案", "").Trim();
                    ExportFileDialog.FileName = ExtractFileName + "_test_info.xls";
                    ExportFileDialog.FilterIndex = 2;

                    DialogResult dialogResult = ExportFileDialog.ShowDialog();
                    if (dialogResult == DialogResult.OK)
                    {
                        string path = ExportFileDialog.FileName;
                        // The filter index is put back to 1 once a path is chosen, whether or not
                        // the export runs.
                        ExportFileDialog.FilterIndex = 1;
                        // OverwritePrompt is the dialog's setting for asking before overwriting,
                        // not the user's answer; the stacked export runs only when that setting is
                        // on.
                        if (ExportFileDialog.OverwritePrompt)
                        {
                            ExcelExport.ExcelExporter exporter = new ExcelExport.ExcelExporter();
                            exporter.ExportDataSetsStacked(path, binSummarySet, reportDataSet, exportDataSet);
                            exporter.Dispose();
                            MessageBox.Show("匯出檔案已經完成。", "訊息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }
                    break;
                case 2:
                    CurrentReport = "Export";
                    // Builds a prefix from each distinct sublot_id with trailing '-' removed plus
                    // '_'. For example, "A1-" and "B2" give "A1_B2_", and then the table name and
                    // " - datalog" are appended.
                    List<string> sublotIds = CurrentRawdataTable.AsEnumerable().Select(row => row.Field<string>("sublot_id")).Distinct().ToList();
                    string sublotPrefix = "";
                    foreach (string sublotId in sublotIds)
                        sublotPrefix += sublotId.ToString().TrimEnd("-".ToCharArray()) + "_";

                    // The Excel-only filter is temporary; it is replaced at the end of this case
                    // with the default text/dasettings/xls/all filter that other tabs expect.
                    ExportFileDialog.Filter = "Exel 活頁薄(*.xls)|*.xls|Exel 活頁薄(*.xlsx)|*.xlsx";
                    ExportFileDialog.FilterIndex = 1;
                    ExportFileDialog.FileName = sublotPrefix + CurrentRawdataTable.TableName + " - datalog";

                    DialogResult Result = ExportFileDialog.ShowDialog();
                    if (Result == DialogResult.OK)
                    {
                        this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                        // The target path is LastSelectedFile, not read from the dialog here; an
                        // empty or whitespace value skips the export but still restores the
                        // cursor.
                        if (LastSelectedFile.Trim() != "")
                        {
                            statusLabel.Text = "匯出中...";
                            Application.DoEvents();

                            // The upper-cased extension picks the writer: ".xls" or ".xlsx" (any
                            // case) goes to ExportLotReport with the test-info table, and any
                            // other extension goes to ExportTestReport with the fail-count
                            // dictionary.
                            string ext = Path.GetExtension(LastSelectedFile).ToUpper();
                            if (ext == ".XLS" || ext == ".XLSX")
                            {
                                ExportLotReport(CurrentRawdataTable, CurrentTestInfoTable, LastSelectedFile);
                            }
                            else
                            {
                                ExportTestReport(CurrentRawdataTable, LastSelectedFile, DataStore.TestFailCountDict);
                            }
                            statusLabel.Text = "轉檔至: " + LastSelectedFile;
                        }

                        this.Cursor = System.Windows.Forms.Cursors.Default;
                    }

                    ExportFileDialog.Filter = "文字檔 (*.txt , *.log)|*.txt;*.log|DASETTINGS Files (*.dasettings)|*.dasettings|XLS ExcelBook file | *.xls|All files(*.*)|*.*";
                    ExportFileDialog.FilterIndex = 1;
                    break;
                case 3:
                    // Only available after ExtractStatus is true; OnAddFilesClick clears it.
                    if (ExtractStatus)
                    {
                        ExportFileDialog.FileName = "各站點LOT Summary - " + CurrentRawdataTable.TableName + " - datalog";
                        DialogResult summaryResult = ExportFileDialog.ShowDialog();
                        if (summaryResult == DialogResult.OK)
                        {
                            if (LastSelectedFile.Trim() != "")
                            {
                                statusLabel.Text = "匯出中...";
                                Application.DoEvents();

                                ExportGridView(testInfoGrid, LastSelectedFile);

                                statusLabel.Text = "轉檔至: " + LastSelectedFile;
                            }
                        }
                    }
                    break;
                case 4:
                    if (HasUnsavedChanges)
                    {
                        // LastSelectedFile is set to "Setup" before the dialog opens; the export
                        // writes to whatever value it holds after the dialog closes.
                        LastSelectedFile = "Setup";
                        ExportFileDialog.FileName = "品質分析表_" + CurrentRawdataTable.TableName + "_Capability.xlsx";
                        DialogResult capabilityResult = ExportFileDialog.ShowDialog();
                        if (capabilityResult == DialogResult.OK)
                        {
                            if (LastSelectedFile.Trim() != "")
                            {
                                statusLabel.Text = "匯出中...";
                                Application.DoEvents();

                                ExcelExport.ExcelExporter capabilityExporter = new ExcelExport.ExcelExporter();
                                // Writes every table of SourceDataSet, the set built by the
                                // separation run.
                                capabilityExporter.ExportDataSet(LastSelectedFile, SourceDataSet);

                                statusLabel.Text = "轉檔至: " + LastSelectedFile;
                            }
                        }
                    }
                    else MessageBox.Show("目前檔案沒有Capability 數據!!");
                    break;
                // The inner switch uses TabMain's index; index 3 and any index above 5 match no
                // case, so nothing is copied and no message appears.
                case 5: // 進行圖片另存
                    DialogResult pictureResult = folderDialog.ShowDialog();
                    if (pictureResult == DialogResult.OK)
                    {
                        string fileSavePath = folderDialog.SelectedPath;
                        if (!string.IsNullOrEmpty(fileSavePath))
                        {
                            // A trailing backslash is added because CopyPictureFiles joins folder
                            // and file name by plain string concatenation.
                            if (!fileSavePath.EndsWith("\\"))
                            {
                                fileSavePath += "\\";
                            }

                            switch (TabMain.SelectedIndex)
                            {
                                case 0:
                                    CopyPictureFiles(groupFlowPanel, fileSavePath);
                                    break;
                                case 1:
                                    CopyPictureFiles(filterFlowPanel, fileSavePath);
                                    break;
                                case 2:
                                    CopyPictureFiles(sortFlowPanel, fileSavePath);
                                    break;
                                case 4:
                                    CopyPictureFiles(historyFlowPanel, fileSavePath);
                                    break;
                                case 5:
                                    CopyPictureFiles(binOccurrencePanel, fileSavePath);
                                    break;
                            }
                        }
                    }

                    break;
                case 6:
                    // Same folder flow as case 5, but only for the chart panel.
                    DialogResult chartResult = folderDialog.ShowDialog();
                    if (chartResult == DialogResult.OK)
                    {
                        string fileSavePath = folderDialog.SelectedPath;
                        if (!string.IsNullOrEmpty(fileSavePath))
                        {
                            if (!fileSavePath.EndsWith("\\"))
                            {
                                fileSavePath += "\\";
                            }

                            CopyPictureFiles(chartFlowPanel, fileSavePath);
                        }
                    }


                    break;
                case 7:
                    // Same folder flow, for the limit panel.
                    DialogResult limitResult = folderDialog.ShowDialog();
                    if (limitResult == DialogResult.OK)
                    {
                        string fileSavePath = folderDialog.SelectedPath;
                        if (!string.IsNullOrEmpty(fileSavePath))
                        {
                            if (!fileSavePath.EndsWith("\\"))
                            {
                                fileSavePath += "\\";
                            }

                            CopyPictureFiles(limitFlowPanel, fileSavePath);
                        }
                    }


                    break;
                case 8:
                    // Same folder flow, for the scatter panel.
                    DialogResult scatterResult = folderDialog.ShowDialog();
                    if (scatterResult == DialogResult.OK)
                    {
                        string fileSavePath = folderDialog.SelectedPath;
                        if (!string.IsNullOrEmpty(fileSavePath))
                        {
                            if (!fileSavePath.EndsWith("\\"))
                            {
                                fileSavePath += "\\";
                            }

                            CopyPictureFiles(scatterPanel, fileSavePath);
                        }
                    }
                    break;
                case 9:
                    // Same folder flow, for the variability panel.
                    DialogResult variabilityResult = folderDialog.ShowDialog();
                    if (variabilityResult == DialogResult.OK)
                    {
                        string fileSavePath = folderDialog.SelectedPath;
                        if (!string.IsNullOrEmpty(fileSavePath))
                        {
                            if (!fileSavePath.EndsWith("\\"))
                            {
                                fileSavePath += "\\";
                            }

                            CopyPictureFiles(variabilityPanel, fileSavePath);
                        }
                    }
                    break;
                case 10:
                    // Same folder flow, for the export panel.
                    DialogResult exportResult = folderDialog.ShowDialog();
                    if (exportResult == DialogResult.OK)
                    {
                        string fileSavePath = folderDialog.SelectedPath;
                        if (!string.IsNullOrEmpty(fileSavePath))
                        {
                            if (!fileSavePath.EndsWith("\\"))
                            {
                                fileSavePath += "\\";
                            }

                            CopyPictureFiles(exportFlowPanel, fileSavePath);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Copies each picture's ImageLocation file into fileSavePath, asking before overwriting,
        /// and then shows one summary message.
        /// </summary>
        private void CopyPictureFiles(FlowLayoutPanel imageFLP, string fileSavePath)
        {
            bool overwriteAll = false;
            bool folderHaveFile = false;

            foreach (Control control in imageFLP.Controls)
            {
                // Every child control is cast to PictureBox, so any other control type in the
                // panel throws InvalidCastException.
                PictureBox pictureBox = (PictureBox)control;
                if (pictureBox.IsAccessible)
                {
                    // The "saved" message is chosen once any box passes IsAccessible, even if its
                    // ImageLocation file does not exist and nothing is copied.
                    folderHaveFile = true;
                    if (File.Exists(pictureBox.ImageLocation))
                    {
                        string fileAndDestinationPath = fileSavePath + Path.GetFileName(pictureBox.ImageLocation);
                        if (File.Exists(fileAndDestinationPath))
                        {
                            // On a name clash ".png" becomes "1.png", e.g. "a.png" becomes
                            // "a1.png". This is tried only once, so if "a1.png" also exists the
                            // overwrite question follows.
                            fileAndDestinationPath = fileAndDestinationPath.Replace(".png", "1.png");
                        }

                        if (File.Exists(fileAndDestinationPath))
                        {
                            // After the first Yes, overwriteAll makes later clashes overwrite
                            // without asking. A No skips only that file, and the next clash asks
                            // again.
                            if (overwriteAll)
                            {
                                File.Delete(fileAndDestinationPath);
                                File.Copy(pictureBox.ImageLocation, fileAndDestinationPath);
                            }
                            else if (DialogResult.Yes == MessageBox.Show(Path.GetFileName(pictureBox.ImageLocation) + " 檔案已存在，是否覆蓋?", "訊息", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                            {
                                //------確定覆蓋
                                overwriteAll = true;
                                File.Delete(fileAndDestinationPath);
                                File.Copy(pictureBox.ImageLocation, fileAndDestinationPath);
                            }
                        }
                        else
                        {
                            File.Copy(pictureBox.ImageLocation, fileAndDestinationPath);
                        }
                    }
                }
            }

            if (folderHaveFile)
            {
                MessageBox.Show("圖片已存到 " + fileSavePath + " ，謝謝使用!", "訊息", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
                MessageBox.Show("沒有圖片可提供另存，謝謝使用!", "訊息", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        #endregion

        #region Select 按鈕
        // ******************************* Select Button ******************************* 

        private DataRow[] GetFilteredRows()
        {
            // Reads only the first result table. Index 1 keeps passing rows, index 2 keeps failing
            // rows, and 0, 3 and any other index return every row.
            DataRow[] rows;
            switch (reportIndexCombo.SelectedIndex)
            {
                case 0: rows = DataStore.ResultDataTables.Tables[0].Select("", ""); break;
                case 1: rows = DataStore.ResultDataTables.Tables[0].Select("is_pass = TRUE", ""); break;
                case 2: rows = DataStore.ResultDataTables.Tables[0].Select("is_pass = FALSE", ""); break;
                case 3: rows = DataStore.ResultDataTables.Tables[0].Select("", ""); break;
                default: rows = DataStore.ResultDataTables.Tables[0].Select("", ""); break;
            }

            return rows;
        }

        private void OnGridScroll(object sender, ScrollEventArgs e)
        {
        }

        private void OnFilterClick(object sender, EventArgs e)
        {
            // Picks one of two dialogs by the number of test-info rows. Above SocketTimeoutMs
            // rows, tswin opens and the raw grid is unbound while it is shown; otherwise dfwin
            // opens.
            statusLabel.Text = "開啟測試項目選擇視窗...";
            bool useFilterWindow = true;
            dfwin.FilterOrSelect = true; tswin.FilterOrSelect = true;

            if (CurrentTestInfoTable.Rows.Count > SocketTimeoutMs)
            {
                useFilterWindow = false;
                rawDataGrid.DataSource = null;
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                Application.DoEvents();
                tswin.ShowDialog();
                this.Cursor = System.Windows.Forms.Cursors.Arrow;
            }
            else
            {
                dfwin.ShowDialog();
            }

            // Both windows' apply flags are checked no matter which window was shown.
            if (dfwin.FilterWindowApplyStatus || tswin.TestSelectWindowApplyStatus)
            {
                // Bindings are cleared before the tables change. dfwin's filter runs first, then
                // the test selection, and columns are rebuilt before the raw table is bound again.
                rawDataGrid.DataSource = null;
                testInfoGrid.DataSource = null;
                Application.DoEvents();

                if (useFilterWindow) dfwin.DoFilterActions();

                ApplyTestSelection();

                BuildGridColumns(rawDataGrid, CurrentRawdataTable);
                rawDataGrid.DataSource = CurrentRawdataTable;
                rawDataGrid.Refresh();

                testInfoGrid.DataSource = CurrentTestInfoTable;
                ConfigureEditableColumns();

                MainTabs.SelectedIndex = 2;
            }
            else
            {
                // The large-table path unbound the raw grid before the dialog, so a cancelled
                // selection has to bind it again.
                if (!useFilterWindow)
                {
                    rawDataGrid.DataSource = CurrentRawdataTable;
                }
            }

            statusLabel.Text = "";
        }

        private void OnRefreshClick(object sender, EventArgs e)
        {
            ToggleDetailColumns();
        }

        private void OnResetSelectionClick(object sender, EventArgs e)
        {
            MainTabs.SelectedIndex = 0;
            // Starts again from fresh copies of the stored tables at CurrentRawTableIndex; the
            // same index is used for both sets because they are paired by order.
            CurrentRawdataTable = DataStore.ResultDataTables.Tables[CurrentRawTableIndex].Copy();
            CurrentTestInfoTable = DataStore.TestInfoTables.Tables[CurrentRawTableIndex].Copy();

            // Uses a strict less-than, while OnFilterClick uses greater-than. At exactly
            // SocketTimeoutMs rows, or above it, the selection is not reapplied and the raw grid
            // is not rebound here.
            if (CurrentTestInfoTable.Rows.Count < SocketTimeoutMs)
            {
                ApplyTestSelection();
                BuildGridColumns(rawDataGrid, CurrentRawdataTable);
                rawDataGrid.DataSource = CurrentRawdataTable;
            }

            testInfoGrid.DataSource = CurrentTestInfoTable;
            ConfigureEditableColumns();

            MainTabs.SelectedIndex = 2;
            // Marks the filter window as being on its first run again after the reset.
            FilterWinFirstRun = true;
        }
        #endregion

        #region Page Event

        private void OnFileDragEnter(object sender, DragEventArgs e)
        {
            // Only file drops are accepted, and they are shown with the link cursor effect.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
                e.Effect = DragDropEffects.Link;
            else
                e.Effect = DragDropEffects.None;
        }

        private void OnFileDrop(object sender, DragEventArgs e)
        {
            string[] path = new string[1];
            // Only the first dropped path is used; any other dropped files are ignored.
            path[0] = ((Array)e.Data.GetData(DataFormats.FileDrop)).GetValue(0).ToString();

            LoadInputFiles(path);
            SetDialogInitialDirectory(path[0]);
        }

        #endregion

        private void OnInfoClick(object sender, EventArgs e)
        {
            // Opens the info window modally.
            InfoWindow infoWindow = new InfoWindow();
            infoWindow.ShowDialog();
        }
        #endregion
    }
}
