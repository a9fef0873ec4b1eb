/*
 * Handles the main form's menu and toolbar actions: exiting, importing a data file, building and
 * showing wafer maps and stacked maps, editing the lot grid, copying grid cells and computing
 * per-test statistics. Each map command asks DataStore to write its output into TempDirectory and
 * then opens that folder in the shell. Lot map creation borrows the shared reportWorker by
 * swapping out its extraction handlers. CreateLotMapsCompleted swaps them back, so the two swaps
 * must stay paired. BuildTestStatistics makes an empty test record from a CurrentTestInfoTable
 * row, and GetStatisticalData then fills one named group of that record from a list of values.
 */
using System;
using System.Collections.Generic;
using System.Runtime;
using System.Linq;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics;

using System.Web;
using System.Web.Services;
using System.Xml.Serialization;

using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using MathNet.Numerics.Distributions;
using Garmevio.Models;

using Strings = StringTable.StringTable;

namespace Ixranix {
    public partial class Form1 : System.Windows.Forms.Form {

        private void OnExitClick(object sender, EventArgs e) {
            Application.Exit();
        }

        private void ExportFileDialogFileOk(object sender, CancelEventArgs e) {
            // Only stores the chosen path in LastSelectedFile; nothing is written from this
            // handler.
            LastSelectedFile = ExportFileDialog.FileName;
        }

        private void OpenDataFileDialogFileOk(object sender, CancelEventArgs e) {
            string _sourcefile = OpenDataFileDialog.FileName;
            string _to = GetTargetPath();
            try {
                bool isSameYear = false;
                // If a file exists at DataStore.KeyDir and FilesMatch says it matches the source,
                // the import is skipped and message 3 is shown. If it differs, both it and the
                // current target are deleted before the new copy is made.
                string filePath = DataStore.KeyDir;
                if (File.Exists(filePath)) {
                    if (!FilesMatch(_sourcefile, filePath)) {
                        File.Delete(filePath);
                        File.Delete(_to);
                    }
                    else {
                        isSameYear = true;
                    }
                }
                if (!isSameYear) {
                    // Overwrite is true, so an existing target is replaced. DoEvents lets the UI
                    // repaint before the reload steps run.
                    File.Copy(_sourcefile, _to, true);
                    Application.DoEvents();
                    // The order matters: EnsureDefaultFile runs first, then ReloadData, then
                    // HandleLoadResult reports on the copied file.
                    EnsureDefaultFile();
                    ReloadData();
                    HandleLoadResult(_to);
                }
                else {
                    ShowMessage(3);
                }
            }
            catch (Exception) {
                // Any exception from the delete, copy or reload steps is reported only as message
                // 4 and is not rethrown.
                ShowMessage(4);
            }
        }

        private void ShowWaferMapsClick(object sender, EventArgs e) {
            // Wafer info is filled lazily, only when its table is still empty.
            if (DataStore.WaferInfoTable.Rows.Count == 0) {
                PopulateWaferInfo();
            }
            // The sort key passed to GetWaferMaps is string 734 by default and string 714 when the
            // map bin type is HBin.
            string _sort = Strings.Lookup(734);
            if (AppConfig.WaferMapSetting.MapBinType == BinTypes.HBin) {
                _sort = Strings.Lookup(714);
            }
            Dictionary<string, List<Dalderen.WaferMapData>> d = DataStore.GetWaferMaps(_sort);
            if (d.Count > 0) {
                // CoordOrigin is passed as its integer value; SplitToSheets comes straight from
                // the wafer map settings.
                MapViewer.MainWindow w = new MapViewer.MainWindow(d, (int)AppConfig.WaferMapSetting.CoordOrigin, AppConfig.WaferMapSetting.SplitToSheets);
                // MainWindow is a WPF window shown modelessly from WinForms. This call lets
                // keyboard input reach it while the WinForms message loop is running.
                System.Windows.Forms.Integration.ElementHost.EnableModelessKeyboardInterop(w);
                w.Show();
            } else {
                MessageBox.Show(Strings.Lookup(48176), Strings.Lookup(48316), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        #region 產生Map
        private void CreateLotMapsClick(object sender, EventArgs e) {
            // reportWorker is shared with extraction. Returning while it is busy avoids the
            // exception RunWorkerAsync throws on a busy worker and keeps the handlers from being
            // swapped twice.
            if (reportWorker.IsBusy) {
                return;
            }
            if (DataStore.WaferInfoTable.Rows.Count == 0) {
                PopulateWaferInfo();
            }
            statusLabel.Text = Strings.Lookup(48348);

            StatusProgress.Visible = true;
            timeStatusLabel.Visible = true;
            statusLabel.Visible = false;
            progressBar.Visible = true;
            progressBar.Value = 0;
            Application.DoEvents();

            // Removing a handler that is not subscribed does nothing, so this swap works even if
            // the extraction handlers were never attached.
            reportWorker.DoWork -= new DoWorkEventHandler(ExtractWorkerDoWork);
            reportWorker.DoWork += new DoWorkEventHandler(CreateLotMapsWork);
            reportWorker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(OnExtractionCompleted);
            reportWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(CreateLotMapsCompleted);
            reportWorker.RunWorkerAsync();
        }

        private void CreateLotMapsWork(object sender, DoWorkEventArgs e) {
            // Each distinct value of the File column gets one Excel wafer map. For example, six
            // lot rows from two files produce two calls.
            var _distinctFiles = DataStore.LotInfoTable.AsEnumerable().Select(c => c.Field<string>("File")).Distinct().ToList();
            foreach (string _filename in _distinctFiles) {
                // CurrentFile is shared DataStore state and is set before each call. This runs on
                // the worker thread, so the UI must not change it meanwhile.
                DataStore.CurrentFile = _filename;
                DataStore.CreateLotExcelWaferMap(TempDirectory, _filename);
            }
        }

        private void CreateLotMapsCompleted(object sender, RunWorkerCompletedEventArgs e) {
            //PrepareMap Finish
            reportWorker.DoWork -= CreateLotMapsWork;
            reportWorker.DoWork += ExtractWorkerDoWork;

            reportWorker.RunWorkerCompleted -= CreateLotMapsCompleted;
            reportWorker.RunWorkerCompleted += OnExtractionCompleted;

            StatusProgress.Visible = false;
            timeStatusLabel.Visible = false;
            statusLabel.Visible = true;
            progressBar.Visible = false;
            progressBar.Value = 0;
            // The status shows message 48466 followed by the output folder, which is then opened
            // in the shell.
            statusLabel.Text = Strings.Lookup(48466) + TempDirectory;
            Process.Start(TempDirectory);
        }
        private void CreateWaferMapClick(object sender, EventArgs e) {
            statusLabel.Text = Strings.Lookup(48348);
            Application.DoEvents();
            string _wafermapdownloaddir = ConfigDirectory;
            // Both branches append the same string 48424, so the path is ConfigDirectory plus that
            // string whatever LanguageIndex is.
            if (LanguageIndex == 0) {
                _wafermapdownloaddir += Strings.Lookup(48424);
            } else {
                _wafermapdownloaddir += Strings.Lookup(48424);
            }
            // Runs on the UI thread. The earlier DoEvents only lets the status text paint before
            // the blocking call.
            DataStore.CreateWaferMap(_wafermapdownloaddir, TempDirectory);
            statusLabel.Text = Strings.Lookup(48466) + TempDirectory;
            Process.Start(TempDirectory);
        }

        private void CreateDefaultWaferMapClick(object sender, EventArgs e) {
            statusLabel.Text = Strings.Lookup(48348);
            Application.DoEvents();
            // Uses the one-argument overload, with no directory built from ConfigDirectory.
            DataStore.CreateWaferMap(TempDirectory);
            statusLabel.Text = Strings.Lookup(48466) + TempDirectory;
            Process.Start(TempDirectory);
        }

        private void CreateStackedMapClick(object sender, EventArgs e) {
            statusLabel.Text = Strings.Lookup(48520);
            Application.DoEvents();
            string _wafermapdownloaddir = ConfigDirectory;
            if (LanguageIndex == 0) {
                _wafermapdownloaddir += Strings.Lookup(48424);
            } else {
                _wafermapdownloaddir += Strings.Lookup(48424);
            }
            DataStore.CreateStackedMap(_wafermapdownloaddir, TempDirectory);
            statusLabel.Text = Strings.Lookup(48612) + TempDirectory;
            Process.Start(TempDirectory);
        }

        private void ShowStackedMapsClick(object sender, EventArgs e) {
            Dictionary<string, List<Dalderen.WaferMapData>> d = DataStore.GetStackedMaps();
            if (d.Count > 0) {
                // Stacked maps always pass true for the split-to-sheets argument, unlike
                // ShowWaferMapsClick.
                MapViewer.MainWindow w = new MapViewer.MainWindow(d, (int)AppConfig.WaferMapSetting.CoordOrigin, true);
                System.Windows.Forms.Integration.ElementHost.EnableModelessKeyboardInterop(w);
                w.Show();              
            }
            else {
                MessageBox.Show(Strings.Lookup(48682), Strings.Lookup(48316), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        private void CreateParaStackedMapClick(object sender, EventArgs e) {
            CurrentReport = Strings.Lookup(14114);
            statusLabel.Text = Strings.Lookup(48086);
            // The dialog is set to filter mode before it is shown modally. FilterWindowApplyStatus
            // then tells whether the user applied it.
            dfwin.FilterOrSelect = false;
            dfwin.ShowDialog();
            if (dfwin.FilterWindowApplyStatus) {
                // Both grids are unbound before the filter runs and are rebound afterwards to the
                // rebuilt tables.
                rawDataGrid.DataSource = null;
                testInfoGrid.DataSource = null;
                Application.DoEvents();
                dfwin.DoFilterActions();
                ApplyTestSelection();
                BuildGridColumns(rawDataGrid, CurrentRawdataTable);
                rawDataGrid.DataSource = CurrentRawdataTable;
                rawDataGrid.Refresh();
                testInfoGrid.DataSource = CurrentTestInfoTable;
                ConfigureEditableColumns();

                statusLabel.Text = SelectedTestsForChart.Rows.Count.ToString() + Strings.Lookup(48810);
                statusLabel.Text = Strings.Lookup(48854);
                Application.DoEvents();

                string _wafermapdownloaddir = ConfigDirectory;
                if (LanguageIndex == 0) {
                    _wafermapdownloaddir += Strings.Lookup(48424);
                } else {
                    _wafermapdownloaddir += Strings.Lookup(48424);
                }
                // Receives the filtered raw data, the selected tests and the current raw table
                // index produced above.
                DataStore.CreateParaStackedMap(_wafermapdownloaddir, TempDirectory, CurrentRawdataTable, SelectedTestsForChart, CurrentRawTableIndex);
                statusLabel.Text = Strings.Lookup(48966) + TempDirectory;
                Process.Start(TempDirectory);
            } else {
                MessageBox.Show(Strings.Lookup(49058), Strings.Lookup(49118), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
        #endregion

        private void ReservedMenuClick(object sender, EventArgs e) {

        }

        #region 報表
        private void SizeToolComboBoxSelectedIndexChanged(object sender, EventArgs e) {
            // The combo index is also used as the index into binSummarySet.Tables, so the two
            // lists must stay in the same order.
            BindTables(sizeToolComboBox.SelectedIndex);
            statusLabel.Text = binSummarySet.Tables[sizeToolComboBox.SelectedIndex].TableName;
            // The width is about 9 pixels per character of the selected item; a 20-character name
            // gives 180.
            sizeToolComboBox.Width = sizeToolComboBox.SelectedItem.ToString().Length * 9;
        }
        #endregion

        #region Lot頁面
        private void DeleteLotRowsClick(object sender, EventArgs e) {
            // Relies on grid row indexes matching LotInfoTable row indexes.
            if (LotGrid.SelectedRows.Count > 0) {
                List<int> idx = new List<int>();
                foreach (DataGridViewRow d in LotGrid.SelectedRows) {
                    idx.Add(d.Index);
                }
                // Rows are removed from the highest index down, so earlier removals don't shift
                // later ones. For example, selected rows 2 and 5 are removed as 5, then 2.
                idx.Sort();
                for (int i = idx.Count - 1; i >= 0; i--) {
                    DataStore.LotInfoTable.Rows.RemoveAt(idx[i]);
                }
            } else if (LotGrid.CurrentRow != null) {
                int selectRowIndex = LotGrid.CurrentRow.Index;
                DataStore.LotInfoTable.Rows.RemoveAt(selectRowIndex);
            }
            // Renumbers column 806 as 0..n-1 so it stays consecutive after the deletion.
            for (int j = 0; j < DataStore.LotInfoTable.Rows.Count; j++) {
                DataStore.LotInfoTable.Rows[j][Strings.Lookup(806)] = j;
            }
        }

        private void EditLotCellClick(object sender, EventArgs e) {
            LotGrid.Select();
            // Needs at least one selected cell. It moves to column 1 of that cell's row and starts
            // editing; false means the cell text is not selected.
            LotGrid.CurrentCell = LotGrid.Rows[LotGrid.SelectedCells[0].RowIndex].Cells[1];
            LotGrid.BeginEdit(false);
        }
        #endregion

        private void CopyClick(object sender, EventArgs e) {
            // Tabs 0 to 4 each map to their own grid or grids. Any other tab does nothing.
            if (MainTabs.SelectedIndex < 5){
                switch (MainTabs.SelectedIndex) {
                    case 0:
                        if (LotGrid.SelectedCells.Count > 0) {
                            Clipboard.SetDataObject(LotGrid.GetClipboardContent());
                            statusLabel.Text = Strings.Lookup(49170);
                        } else {
                            MessageBox.Show(Strings.Lookup(49242), Strings.Lookup(49318), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        }
                        break;
                    case 1:
                        // Tab 1 holds three grids, and the one with focus is copied. If none has
                        // focus, message 49352 is shown.
                        if (SortedSummaryView.Focused) {
                            if (SortedSummaryView.SelectedCells.Count > 0) {
                                Clipboard.SetDataObject(SortedSummaryView.GetClipboardContent());
                                statusLabel.Text = Strings.Lookup(49170);
                            } else {
                                MessageBox.Show(Strings.Lookup(49242), Strings.Lookup(49318), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            }
                        } else if (compareGrid.Focused) {
                            if (compareGrid.SelectedCells.Count > 0) {
                                Clipboard.SetDataObject(compareGrid.GetClipboardContent());
                                statusLabel.Text = Strings.Lookup(49170);
                            } else {
                                MessageBox.Show(Strings.Lookup(49242), Strings.Lookup(49318), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            }
                        } else if (GridDetail.Focused) {
                            if (GridDetail.SelectedCells.Count > 0) {
                                Clipboard.SetDataObject(GridDetail.GetClipboardContent());
                                statusLabel.Text = Strings.Lookup(49170);
                            } else {
                                MessageBox.Show(Strings.Lookup(49242), Strings.Lookup(49318), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            }
                        } else {
                            MessageBox.Show(Strings.Lookup(49352), Strings.Lookup(49318), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        }
                        break;
                    case 2:
                        if (rawDataGrid.SelectedCells.Count > 0) {
                            Clipboard.SetDataObject(rawDataGrid.GetClipboardContent());
                            statusLabel.Text = Strings.Lookup(49170);
                        } else {
                            MessageBox.Show(Strings.Lookup(49242), Strings.Lookup(49318), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        }
                        break;
                    case 3:
                        if (testInfoGrid.SelectedCells.Count > 0) {
                            Clipboard.SetDataObject(testInfoGrid.GetClipboardContent());
                            statusLabel.Text = Strings.Lookup(49170);
                        } else {
                            MessageBox.Show(Strings.Lookup(49242), Strings.Lookup(49318), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        }
                        break;
                    case 4:
                        // On tab 4, results are copied only when HasUnsavedChanges is true;
                        // otherwise message 49438 is shown.
                        if (HasUnsavedChanges) {
                            if (GridResults.SelectedCells.Count > 0) {
                                Clipboard.SetDataObject(GridResults.GetClipboardContent());
                                statusLabel.Text = Strings.Lookup(49170);
                            } else {
                                MessageBox.Show(Strings.Lookup(49242), Strings.Lookup(49318), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            }
                        } else {
                            MessageBox.Show(Strings.Lookup(49438), Strings.Lookup(49522), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        }
                        break;
                }
            }
        }

        private void ShowLastTabClick(object sender, EventArgs e) {
            MainTabs.SelectedIndex = 5;
        }

        private TestStatisticalClass BuildTestStatistics(int v) {
            // v is a row index into CurrentTestInfoTable; an index past the end returns null.
            if (v < CurrentTestInfoTable.Rows.Count) {
                DataRow _row = CurrentTestInfoTable.Rows[v];
                // TestKey and TEST_NUM both come from column 506. The (uint) unboxing needs that
                // column to hold uint values exactly, or it throws InvalidCastException.
                TestStatisticalClass _test = new TestStatisticalClass() {
                    TestKey = _row[Strings.Lookup(506)].ToString(),
                    TEST_NUM = (uint)_row[Strings.Lookup(506)],
                    TEST_NAM = _row[Strings.Lookup(526)].ToString(),
                    UNIT = _row[Strings.Lookup(606)].ToString(),
                };
                // A DBNull limit leaves that limit null, which later rules out its side of the
                // Cpk.
                if (_row[Strings.Lookup(586)] != DBNull.Value) {
                    _test.HI_LIMIT = (float)_row[Strings.Lookup(586)];
                }
                if (_row[Strings.Lookup(566)] != DBNull.Value) {
                    _test.LO_LIMIT = (float)_row[Strings.Lookup(566)];
                }
                // Starts with no groups. GetStatisticalData expects a group to exist under its key
                // before it is called.
                _test.StatisticalGroups = new Dictionary<string, StatisticalClass>();
                return _test;
            } else {
                return null;
            }
        }

        /// <summary>
        /// Needs a non-empty _floatValue, and v must already be a key in both _tempGroupRDVal and
        /// StatisticalGroups. Otherwise the indexing or the dictionary lookups throw.
        /// </summary>
        private void GetStatisticalData(string v, List<float> _floatValue, TestStatisticalClass _ts_test, Dictionary<string, List<float?>> _tempGroupRDVal) {
            string _groupKey = v;
            // Values are appended before sorting, so _tempGroupRDVal keeps them in input order.
            foreach (float _val in _floatValue) {
                _tempGroupRDVal[_groupKey].Add(_val);
            }
            // Sorts the caller's list in place so min, median and max can be read by position.
            _floatValue.Sort();
            _ts_test.StatisticalGroups[_groupKey].Exec = (uint)_floatValue.Count;
            _ts_test.StatisticalGroups[_groupKey].Min = _floatValue[0];
            // For an even count the upper middle is used: sorted [1,2,3,4] gives index 2, so 3.
            // For five values, index 2 is the true middle.
            _ts_test.StatisticalGroups[_groupKey].Median = _floatValue[_floatValue.Count / 2];
            _ts_test.StatisticalGroups[_groupKey].Max = _floatValue[_floatValue.Count - 1];
            // The mean is rounded to 4 places, then to 2 when its magnitude is at least 1. For
            // example, 12.34567 becomes 12.3457 and then 12.35, while 0.123456 stays 0.1235.
            _ts_test.StatisticalGroups[_groupKey].Mean = (float)Math.Round(_floatValue.Average(), 4);
            if (_ts_test.StatisticalGroups[_groupKey].Mean.Value >= 1 || _ts_test.StatisticalGroups[_groupKey].Mean.Value <= -1)
                _ts_test.StatisticalGroups[_groupKey].Mean = (float)Math.Round((float)_ts_test.StatisticalGroups[_groupKey].Mean, 2);

            // The stdev is computed from the rounded mean. If rounding to 4 places gives 0, it is
            // recomputed unrounded, so 0.00003 stays 0.00003; otherwise it is rounded to 5 places.
            float _stdev = (float)Math.Round(Datalet.GetStdevOfList(_floatValue, (float)_ts_test.StatisticalGroups[_groupKey].Mean), 4);

            if (_stdev == 0) {
                _stdev = Datalet.GetStdevOfList(_floatValue, (float)_ts_test.StatisticalGroups[_groupKey].Mean);
            } else {
                _stdev = (float)Math.Round(Datalet.GetStdevOfList(_floatValue, (float)_ts_test.StatisticalGroups[_groupKey].Mean), 5);
            }
            _ts_test.StatisticalGroups[_groupKey].Stdev = _stdev;

            // Cpk is set only when the spread is positive and at least one limit exists. With both
            // limits the smaller side wins. For example, mean 5, LO 2, HI 9 and stdev 0.5 give lo
            // 3/1.5 = 2 and hi 4/1.5 ≈ 2.67, so Cpk is 2.
            if (_stdev > 0 && (_ts_test.LO_LIMIT != null || _ts_test.HI_LIMIT != null)) {
                float? _cpklo = null, _cpkhi = null;
                if (_ts_test.LO_LIMIT != null) {
                    _cpklo = (_ts_test.StatisticalGroups[_groupKey].Mean - _ts_test.LO_LIMIT) / (3 * _ts_test.StatisticalGroups[_groupKey].Stdev);
                }
                if (_ts_test.HI_LIMIT != null) {
                    _cpkhi = (_ts_test.HI_LIMIT - _ts_test.StatisticalGroups[_groupKey].Mean) / (3 * _ts_test.StatisticalGroups[_groupKey].Stdev);
                }
                if (_cpklo == null) {
                    _ts_test.StatisticalGroups[_groupKey].Cpk = _cpkhi;
                } else if (_cpkhi != null && _cpkhi < _cpklo) {
                    _ts_test.StatisticalGroups[_groupKey].Cpk = _cpkhi;
                } else {
                    _ts_test.StatisticalGroups[_groupKey].Cpk = _cpklo;
                }
            }
            // Clear empties the caller's list, since it is the same object. Setting the parameter
            // to null only affects this local reference.
            _floatValue.Clear();
            _floatValue = null;
        }
    }
}
