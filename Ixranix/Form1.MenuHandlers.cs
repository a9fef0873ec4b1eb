/*
 * Menu and toolbar handlers for the main form: they switch tabs, run the filter or test-selection
 * dialog, and pass the filtered raw data to DataStore to build reports, maps and chart data. Chart
 * opening goes through OpenChartWindow, which for each selected test calls BuildTestStatistics and
 * then BuildGroupStatistics to split that test's values by the chosen group column before showing
 * a MainWindow. The pass/fail and parametric map handlers follow one pattern: show a dialog, check
 * its apply flag, rebind the two grids, build an output name from ConfigDirectory, call a
 * DataStore builder with it and gosPath, then open gosPath with Process.Start. File browsing sets
 * LastFilterText before showing InputFileDialog2 so that OnFileDialogClosing knows which loader
 * gets the chosen names. Shared state includes CurrentRawdataTable, CurrentTestInfoTable,
 * SelectedTestsForChart, CurrentRawTableIndex and gosPath.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using System.Xml;
using Garmevio;
using Garmevio.Models;
using NPOI.HSSF.UserModel;
using NPOI.XSSF.UserModel;

namespace Ixranix
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Groups one test's raw rows by the values of argGroupName and returns a dictionary keyed
        /// by group value. For each key it creates an empty chart list and a fresh StatisticalClass
        /// in argStatistics.StatisticalGroups, so every key appears in both even when no rows
        /// match; GetStatisticalData fills them only for non-empty groups. The group column decides
        /// the branch: site number and sort compare as strings, HBN and SBN as byte, and any other
        /// name as int.
        /// </summary>
        private Dictionary<string, List<float?>> BuildGroupStatistics(string argGroupName, string argTestName, TestStatisticalClass argStatistics)
        {
            string keyname;
            Dictionary<string, List<float?>> ChartDataDict = new Dictionary<string, List<float?>>();

            // The branches differ only in how a cell is compared with the key; the cast has to
            // match the column's stored type, because unboxing a value of another type to byte or
            // int throws InvalidCastException.
            if (argGroupName == PropertyDictionary.SDF_Title_Name_SiteNum || argGroupName == PropertyDictionary.SDF_Title_Name_Sort)
            {
                // The type argument matches the branch's column type; only the keys of the result
                // are used here, and the value lists are ignored.
                Dictionary<string, List<string>> grouptable = DataStore.GetGroupValues<string>(argGroupName, CurrentRawTableIndex);

                foreach (string key in grouptable.Keys)
                {
                    // in data name
                    keyname = key;
                    ChartDataDict[keyname] = new List<float?>();
                    // Replaces any StatisticalClass already stored under this key, so reusing the
                    // same argStatistics object resets that group.
                    argStatistics.StatisticalGroups[keyname] = new StatisticalClass();

                    // Scans every row of CurrentRawdataTable once per group, keeping rows whose
                    // DMTID cell as text equals argTestName and whose group cell as text equals
                    // the key; DataStore.MTR2VirtualValue turns each kept row into a float. The
                    // cost is rows times groups.
                    List<float> dataList = CurrentRawdataTable.AsEnumerable().Cast<DataRow>().Where(
                        r => r[PropertyDictionary.SDF_Title_Name_DMTID].ToString() == argTestName &&
                        r[argGroupName].ToString() == keyname
                        ).Select(r2 => DataStore.MTR2VirtualValue(r2)).ToList();

                    // Empty groups skip GetStatisticalData, so their chart list stays empty and
                    // their StatisticalClass stays as newly constructed.
                    if (dataList.Count > 0)
                    {
                        GetStatisticalData(keyname, dataList, argStatistics, ChartDataDict);
                    }
                }
            }
            else if (argGroupName == PropertyDictionary.SDF_Title_Name_HBN || argGroupName == PropertyDictionary.SDF_Title_Name_SBN)
            {
                // HBN and SBN are read as byte columns, so their keys are expected to be decimal
                // text in the range 0 to 255.
                Dictionary<string, List<byte>> grouptable = DataStore.GetGroupValues<byte>(argGroupName, CurrentRawTableIndex);

                foreach (string key in grouptable.Keys)
                {
                    // in data name
                    keyname = key;
                    ChartDataDict[keyname] = new List<float?>();
                    argStatistics.StatisticalGroups[keyname] = new StatisticalClass();

                    // Byte.Parse converts the key back for every row tested; key "3" matches cells
                    // holding byte 3, while a key such as "256" would throw OverflowException and
                    // a non-numeric key FormatException.
                    List<float> dataList = CurrentRawdataTable.AsEnumerable().Cast<DataRow>().Where(
                        r => r[PropertyDictionary.SDF_Title_Name_DMTID].ToString() == argTestName &&
                        (byte)r[argGroupName] == Byte.Parse(keyname)
                        ).Select(r2 => DataStore.MTR2VirtualValue(r2)).ToList();

                    if (dataList.Count > 0)
                    {
                        GetStatisticalData(keyname, dataList, argStatistics, ChartDataDict);
                    }
                }
            }
            else
            {
                // Any group name not handled above is treated as an int column.
                Dictionary<string, List<int>> grouptable = DataStore.GetGroupValues<int>(argGroupName, CurrentRawTableIndex);

                foreach (string key in grouptable.Keys)
                {
                    // in data name
                    keyname = key;
                    ChartDataDict[keyname] = new List<float?>();
                    argStatistics.StatisticalGroups[keyname] = new StatisticalClass();

                    // Int32.Parse runs inside the predicate for each row; the cell must hold a
                    // boxed int, so a column stored as long or short would fail the cast.
                    List<float> dataList = CurrentRawdataTable.AsEnumerable().Cast<DataRow>().Where(
                        r => r[PropertyDictionary.SDF_Title_Name_DMTID].ToString() == argTestName &&
                        (int)r[argGroupName] == Int32.Parse(keyname)
                        ).Select(r2 => DataStore.MTR2VirtualValue(r2)).ToList();

                    if (dataList.Count > 0)
                    {
                        GetStatisticalData(keyname, dataList, argStatistics, ChartDataDict);
                    }

                }
                
            }

            // The returned keys are exactly the keys of grouptable for the branch taken.
            return ChartDataDict;
        }


        /// <summary>
        /// Lets the user pick tests, computes whole-test and per-group statistics for each selected
        /// test, and opens a modeless MainWindow with them. When CurrentTestInfoTable has more rows
        /// than SocketTimeoutMs, tswin is shown and no filter actions run; otherwise dfwin is shown
        /// and DoFilterActions applies its choices. Nothing is built unless one of the dialogs
        /// reports apply.
        /// </summary>
        private void OpenChartWindow(ChartTypes charttype)
        {
            statusLabel.Text = PropertyDictionary.NSTR_WaitForChartSelection;
            dfwin.FilterOrSelect = false;
            // Grouping is switched on only while the dialog is open and switched off right after
            // ShowDialog returns, so later uses of dfwin and tswin start with it disabled.
            dfwin.IsGroupEnabled = true;
            tswin.IsGroupEnabled = true;
            
            // The same count comparison picks the dialog here and decides below whether
            // DoFilterActions runs, so the two checks must stay identical.
            if (CurrentTestInfoTable.Rows.Count > SocketTimeoutMs)
                tswin.ShowDialog();
            else
                dfwin.ShowDialog();
            
            dfwin.IsGroupEnabled = false;
            tswin.IsGroupEnabled = false;

            if (dfwin.FilterWindowApplyStatus || tswin.TestSelectWindowApplyStatus)
            {
                if (!(CurrentTestInfoTable.Rows.Count > SocketTimeoutMs))
                {
                    dfwin.DoFilterActions();
                }

                // The count is read after filtering, so it reflects the tests
                // SelectedTestsForChart holds at this point.
                statusLabel.Text = PropertyDictionary.NSTR_ChartTestCountHeader + SelectedTestsForChart.Rows.Count.ToString() + PropertyDictionary.NSTR_ChartTestCountTail;
                
                // make defination for all charting.
                TestStatisticalClass TestSummaryDescriptions;
                // ChartDictionary and Statistics use the same key for each test, so MainWindow can
                // pair a test's grouped values with its summary.
                Dictionary<string, Dictionary<string, List<float?>>> ChartDictionary = new Dictionary<string, Dictionary<string, List<float?>>>();
                Dictionary<string, TestStatisticalClass> Statistics = new Dictionary<string, TestStatisticalClass>();

                string name;
                int numofmtrid;

                // make calculated data that is used in chart window
                foreach (DataRow row in SelectedTestsForChart.Rows)
                {
                    // The DMTID cell must hold a boxed int for this cast. The key is the DMTID
                    // column title followed by the number, so test 12 gives that title with "12"
                    // appended.
                    numofmtrid = (int)row[PropertyDictionary.SDF_Title_Name_DMTID];
                    name = PropertyDictionary.SDF_Title_Name_DMTID + numofmtrid.ToString();
                    

                    // BuildTestStatistics has to run first, because BuildGroupStatistics writes
                    // its groups into the object it returns.
                    TestSummaryDescriptions = BuildTestStatistics(numofmtrid);
                    Dictionary<string, List<float?>> tempdata = BuildGroupStatistics(NewDistributionGroupName, name, TestSummaryDescriptions);

                    
                    // A DMTID appearing twice in SelectedTestsForChart overwrites the earlier
                    // entry in both dictionaries.
                    Statistics[name] = TestSummaryDescriptions;

                    ChartDictionary[name] = tempdata;
                }

                // The window's kinds for tabs 6, 7, 9, 10: histogram, XBar-R trend, boxplot, probability.
                var windowChartType = charttype switch { ChartTypes.ScatterUnit => Garmevio.Models.ChartTypes.Scatter, ChartTypes.BoxPlotLot => Garmevio.Models.ChartTypes.Boxp, ChartTypes.HistogramLot => Garmevio.Models.ChartTypes.Cumulative, _ => Garmevio.Models.ChartTypes.Histo };
                // The switch above maps ScatterUnit to Scatter, BoxPlotLot to Boxp, HistogramLot
                // to Cumulative, and every other value, HistogramUnit included, to Histo.
                MainWindow win = new MainWindow(windowChartType, NewDistributionGroupName, Statistics, ChartDictionary);
                // MainWindow is a WPF window shown from Windows Forms;
                // EnableModelessKeyboardInterop routes keyboard input to it while it is modeless,
                // and Show returns at once without waiting for it to close.
                System.Windows.Forms.Integration.ElementHost.EnableModelessKeyboardInterop(win);
                win.Show();
            }
        }

        private void OnDistributionChartClick(object sender, EventArgs e)
        {
            // Tab indexes are fixed positions in MainTabs; reordering the tabs changes which page
            // each handler shows. The tab changes before the selection dialog opens.
            MainTabs.SelectedIndex = 6;
            OpenChartWindow(ChartTypes.HistogramUnit);
        }

        private void OnTrendChartClick(object sender, EventArgs e)
        {
            MainTabs.SelectedIndex = 7;
            OpenChartWindow(ChartTypes.ScatterUnit);
        }

        private void OnSummaryTabClick(object sender, EventArgs e)
        {
            // Selects the tab only; OnDetailTabClick selects the same index.
            MainTabs.SelectedIndex = 8;
        }

        private void OnHistogramChartClick(object sender, EventArgs e)
        {
            MainTabs.SelectedIndex = 9;
            // BoxPlotLot is mapped to Boxp by the switch in OpenChartWindow.
            OpenChartWindow(ChartTypes.BoxPlotLot);
        }

        private void OnBoxChartClick(object sender, EventArgs e)
        {
            MainTabs.SelectedIndex = 10;
            // HistogramLot is mapped to Cumulative by the switch in OpenChartWindow.
            OpenChartWindow(ChartTypes.HistogramLot);
        }

        private void OnCreateRunSequenceClick(object sender, EventArgs e)
        {
            // ErrorFlag is read after the call returns; on failure ErrorMsg is shown and nothing
            // is opened, on success gosPath is opened with the shell. OnRunSequenceMenuClick
            // repeats these steps.
            DataStore.CreateRunSequence(ConfigDirectory, gosPath);
            if (DataStore.ErrorFlag)
            {
                MessageBox.Show(DataStore.ErrorMsg, PropertyDictionary.NSTR_StdfCsvConverterFailStr, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            else
            {
                Process.Start(gosPath);
            }
        }

        private void OnPlaceholderClick(object sender, EventArgs e)
        {

        }


        // 产生Parametric的Failyield表
        private void OnCreatePassFailMapClick(object sender, EventArgs e)
        {
            // Sets CurrentReport before any dialog is shown, then writes a waiting message.
            CurrentReport = PropertyDictionary.STR_Parametirc_Failyield;
            statusLabel.Text = PropertyDictionary.NSTR_WaitForChecking; // wait for checking

            dfwin.FilterOrSelect = false;

            // Same dialog choice as OpenChartWindow: many tests go to tswin, otherwise dfwin, and
            // only the dfwin path filters and rebinds the grids.
            if (CurrentTestInfoTable.Rows.Count > SocketTimeoutMs)
                tswin.ShowDialog();
            else
                dfwin.ShowDialog();

            if (dfwin.FilterWindowApplyStatus || tswin.TestSelectWindowApplyStatus)
            {
                if (!(CurrentTestInfoTable.Rows.Count > SocketTimeoutMs))
                {
                    // Both grids are unbound before DoFilterActions changes the tables, and
                    // Application.DoEvents lets them repaint empty first.
                    rawDataGrid.DataSource = null;
                    dataGridView2.DataSource = null;
                    Application.DoEvents();

                    dfwin.DoFilterActions();

                    // Grid columns are rebuilt from the filtered CurrentRawdataTable before it is
                    // bound again; ConfigureEditableColumns runs after dataGridView2 is bound.
                    DataGridViewColumnInitialize();
                    BuildGridColumns(rawDataGrid, CurrentRawdataTable);
                    rawDataGrid.DataSource = CurrentRawdataTable;
                    rawDataGrid.Refresh();

                    dataGridView2.DataSource = CurrentTestInfoTable;
                    ConfigureEditableColumns();
                }

                statusLabel.Text = SelectedTestsForChart.Rows.Count.ToString() + PropertyDictionary.STR_sbwtfxdjwdz;

                // Application.DoEvents is called only after this second text is set, so this is
                // the message painted while the builder runs.
                statusLabel.Text = PropertyDictionary.NSTR_WaitForParaAnaProcTime;
                Application.DoEvents();

                string outfilename = ConfigDirectory;

                // Both language branches append NSTR_ExcelFileType161, so the name is
                // ConfigDirectory plus that suffix whatever LanguageIndex holds.
                if (LanguageIndex == 0)
                {
                    outfilename += PropertyDictionary.NSTR_ExcelFileType161;
                }
                else
                {
                    outfilename += PropertyDictionary.NSTR_ExcelFileType161;
                }

                // The builder receives the output name, gosPath, the filtered raw table, the
                // selected tests and the raw table index; gosPath is then opened with the shell.
                DataStore.CreateParametricPassFailMap(outfilename, gosPath, CurrentRawdataTable, SelectedTestsForChart, CurrentRawTableIndex);


                statusLabel.Text = PropertyDictionary.NSTR_ResultStoreDir + gosPath;
                Process.Start(gosPath);
            }
            else
            {
                // Reached when neither dialog reports apply; no file is built.
                MessageBox.Show(PropertyDictionary.NSTR_FiltConditionErrorStr, PropertyDictionary.NSTR_FiltConditionError, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }

        }

        private void OnDetailTabClick(object sender, EventArgs e)
        {
            MainTabs.SelectedIndex = 8;
        }

        private void OnChartsTabClick(object sender, EventArgs e)
        {
            MainTabs.SelectedIndex = 9;
        }

        private void OnReportsTabClick(object sender, EventArgs e)
        {
            MainTabs.SelectedIndex = 10;
        }

        private void OnCreateParametricMapClick(object sender, EventArgs e)
        {
            // Follows OnCreatePassFailMapClick, except that dfwin is always shown whatever the
            // test count, only its apply flag is checked, and CreateParametricMap is called.
            CurrentReport = PropertyDictionary.STR_Parametirc_Failyield;
            statusLabel.Text = PropertyDictionary.NSTR_WaitForChecking; // wait for checking

            dfwin.FilterOrSelect = false;
            dfwin.ShowDialog();

            if (dfwin.FilterWindowApplyStatus)
            {

                rawDataGrid.DataSource = null;
                dataGridView2.DataSource = null;
                Application.DoEvents();

                dfwin.DoFilterActions();

                DataGridViewColumnInitialize();
                BuildGridColumns(rawDataGrid, CurrentRawdataTable);
                rawDataGrid.DataSource = CurrentRawdataTable;
                rawDataGrid.Refresh();

                dataGridView2.DataSource = CurrentTestInfoTable;
                ConfigureEditableColumns();

                statusLabel.Text = SelectedTestsForChart.Rows.Count.ToString() + PropertyDictionary.STR_sbwtfxdjwdz;

                statusLabel.Text = PropertyDictionary.NSTR_WaitForParaMapProcTime;
                Application.DoEvents();

                string outfilename = ConfigDirectory;

                if (LanguageIndex == 0)
                {
                    outfilename += PropertyDictionary.NSTR_ExcelFileType161;
                }
                else
                {
                    outfilename += PropertyDictionary.NSTR_ExcelFileType161;
                }

                DataStore.CreateParametricMap(outfilename, gosPath, CurrentRawdataTable, SelectedTestsForChart, CurrentRawTableIndex);


                statusLabel.Text = PropertyDictionary.NSTR_ResultStoreDir + gosPath;
                Process.Start(gosPath);
            }
            else
            {
                MessageBox.Show(PropertyDictionary.NSTR_FiltConditionErrorStr, PropertyDictionary.NSTR_FiltConditionError, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }


        private void OnFileDialogClosing(object sender, CancelEventArgs e)
        {
            // Dispatches the dialog's selected names by LastFilterText, which the browse handlers
            // set before ShowDialog: "LOAD_STDF" goes to ProcessDroppedFiles, "LOAD_CSR" to
            // ProcessFileList, and any other value is ignored. The CancelEventArgs is never
            // changed, so closing is not cancelled here.
            switch (LastFilterText)
            {
                case "LOAD_STDF":
                    {
                        ProcessDroppedFiles(InputFileDialog2.FileNames);
                    }
                    break;
                case "LOAD_CSR":
                    {
                        ProcessFileList(InputFileDialog2.FileNames);
                    }
                    break;
                default:
                    break;

            }
        }


        private void OnBrowseStdfClick(object sender, EventArgs e)
        {
            LastFilterText = "LOAD_STDF";
            // A WinForms filter is a description and a pattern list joined by a bar; both .STD and
            // .STDF fall under this one entry.
            InputFileDialog2.Filter = "STDF Format 文件(*.STD ;*.STDF)|*.STD;*.STDF";
            InputFileDialog2.ShowDialog();
        }

        private void OnBrowseFileTypeBClick(object sender, EventArgs e)
        {
            // Both CSR and CSV browsing set "LOAD_CSR", so both end in ProcessFileList; only the
            // filter text differs.
            LastFilterText = "LOAD_CSR";
            InputFileDialog2.Filter = "CSR Format 文件(*.CSV)|*.csv";
            InputFileDialog2.ShowDialog();
        }

        private void OnBrowseFileTypeCClick(object sender, EventArgs e)
        {
            LastFilterText = "LOAD_CSR";
            InputFileDialog2.Filter = "CSV Format 文件(*.CSV)|*.CSV";
            InputFileDialog2.ShowDialog();
        }

        private void OnOpenStartupFolderClick(object sender, EventArgs e)
        {
            // Opens a help page relative to the executable's folder through the shell;
            // Process.Start throws if that file cannot be opened.
            Process.Start(Application.StartupPath.ToString()+ "/HelpCALRERA2.0/CALRERA_HELP.htm");
        }

        private void OnCopyStatusClick(object sender, EventArgs e)
        {
            // The activation code goes into the status label first, so it stays visible even if
            // the clipboard fails; Clipboard.SetText throws on an empty string or a busy
            // clipboard, and the catch then shows the alternate message.
            statusLabel.Text = DataStore.GetActivationCode();
            try
            {
                Clipboard.SetText(statusLabel.Text);
                MessageBox.Show(statusLabel.Text + PropertyDictionary.NSTR_CopyTestItemMessageStr);
            }
            catch (Exception)
            {
                MessageBox.Show(statusLabel.Text + PropertyDictionary.NSTR_CopyTestItemMessageStr1);
            }            
        }
      
        private void OnAboutClick(object sender, EventArgs e)
        {
            // The three parts are joined with no separator added between them.
            string aboutMessage = PropertyDictionary.NSTR_AboutMessage1;
            aboutMessage += PropertyDictionary.NSTR_AboutMessage2;
            aboutMessage += PropertyDictionary.NSTR_AboutMessage3;

            MessageBox.Show(aboutMessage, PropertyDictionary.NSTR_AboutMessageCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void OnOpenHelpLinkClick(object sender, EventArgs e)
        {
            // This handler, OnOpenSupportLinkClick and OnOpenWebsiteClick all open
            // NSTR_VisitRelease through the shell.
            Process.Start(PropertyDictionary.NSTR_VisitRelease);
        }

        private void OnOpenSupportLinkClick(object sender, EventArgs e)
        {
            Process.Start(PropertyDictionary.NSTR_VisitRelease);
        }

        private void OnOpenDataFileClick(object sender, EventArgs e)
        {
            OpenDataFileDialog.ShowDialog();
        }

        private void OnOpenWebsiteClick(object sender, EventArgs e)
        {
            Process.Start(PropertyDictionary.NSTR_VisitRelease);
        }

        private void OnOpenManualClick(object sender, EventArgs e)
        {
            Process.Start(PropertyDictionary.NSTR_VisitManual);
        }

        private void OnEnableStdfRepairClick(object sender, EventArgs e)
        {
            // The flag is set before the normal import handler is reused, so that import runs with
            // repair enabled; nothing here resets it afterwards.
            DataStore.EnableStdfRepair = true;
            OnImportFileMenuClick(this, new EventArgs());
        }

        private void OnMergeStdfClick(object sender, EventArgs e)
        {
            statusLabel.Text = PropertyDictionary.NSTR_WaitForStdfMerge;
            Application.DoEvents();

            // Yes keeps mergeAll true and No sets it false. MergeStdfFiles runs on the UI thread,
            // so the done text appears only after it returns.
            bool mergeAll = true;
            if (MessageBox.Show(PropertyDictionary.NSTR_StdfMergeQuestion, PropertyDictionary.NSTR_StdfMergeCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
            {
                mergeAll = false;
            }

            DataStore.MergeStdfFiles(mergeAll);
            statusLabel.Text = PropertyDictionary.NSTR_StdfMergeDone;
        }

        private void OnToggleToolBarClick(object sender, EventArgs e)
        {
            // The menu check drives the direction, and both Visible and Checked flip together so
            // they stay in step.
            if (ToolBarMenuItem.Checked)
            {
                ToolBar.Visible = false;
                ToolBarMenuItem.Checked = false;
            }
            else
            {
                ToolBar.Visible = true;
                ToolBarMenuItem.Checked = true;
            }
        }

        private void OnExportSingleTableClick(object sender, EventArgs e)
        {
            // Proceeds only when ResultDataTables holds exactly one table; zero or several show
            // the error. Answering No does nothing.
            if (DataStore.ResultDataTables.Tables.Count == 1)
            {
                DialogResult result = MessageBox.Show(PropertyDictionary.NSTR_SingleTableExportQuestion, PropertyDictionary.NSTR_SingleTableExportCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Information);
                if (result == DialogResult.Yes)
                {
                    ReloadBinData();
                }
            }
            else
            {
                MessageBox.Show(PropertyDictionary.NSTR_SingleTableExportError, PropertyDictionary.NSTR_SingleTableExportErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        private void OnRunSequenceMenuClick(object sender, EventArgs e)
        {
            DataStore.CreateRunSequence(ConfigDirectory, gosPath);
            if (DataStore.ErrorFlag)
            {
                MessageBox.Show(DataStore.ErrorMsg, PropertyDictionary.NSTR_StdfCsvConverterFailStr, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            else
            {
                Process.Start(gosPath);
            }
        }

        private void OnCreateStackedMapClick(object sender, EventArgs e)
        {
            // Unlike the map handlers above, no dialog or filter runs; it works on whatever
            // DataStore already holds. Both language branches append NSTR_ExcelFileType163.
            statusLabel.Text = PropertyDictionary.NSTR_WaitForStackedMap;
            Application.DoEvents();

            string outfilename = ConfigDirectory;

            if (LanguageIndex == 0)
            {
                outfilename += PropertyDictionary.NSTR_ExcelFileType163;
            }
            else
            {
                outfilename += PropertyDictionary.NSTR_ExcelFileType163;
            }
                
            DataStore.CreateStackedMap(outfilename, gosPath);

            statusLabel.Text = PropertyDictionary.NSTR_StackedMapStoreDir + gosPath;
            Process.Start(gosPath);
        }

        /// <summary>
        /// Shows BinReportWin modally after clearing BinReportWinStatus, then builds the report
        /// only if that flag is true once the dialog closes. It loads a template table selected by
        /// BinReportFormat, adds one row per LotInfoTable row with the site in column 0 and bin
        /// counts in matching BIN columns, sets empty cells to 0, exports to Excel and opens
        /// gosPath.
        /// </summary>
        private void OnImportBinReportClick(object sender, EventArgs e)
        {
            BinReportWinStatus = false;

            BinReportWin BinWin = new BinReportWin();
            BinWin.ShowDialog();

            if (BinReportWinStatus)
            {
                string configfile = ConfigDirectory + PropertyDictionary.NSTR_BinXmlSetFilePathName;

                XmlParser reader = new XmlParser(configfile);

                XmlNodeList nodes = reader.GetNodesList(
                    PropertyDictionary.STR_BinXmlSetNodeHeader + BinReportFormat + PropertyDictionary.STR_BinXmlSetNodeTail
                    );

                // Continues only when exactly one template node matches; zero or several matches
                // end without any message.
                if (nodes.Count == 1)
                {
                    DataTable table = reader.ParseXmlTable(nodes[0]);

                    if (table != null)
                    {
                        foreach (DataRow mrr in DataStore.LotInfoTable.Rows)
                        {
                            DataRow insertRow = table.NewRow();

                            insertRow[0] = mrr[PropertyDictionary.SDF_Title_Name_SiteNum].ToString();

                            // DataTable.Select treats this text as a filter expression built from
                            // the query header, the row's probe number and a closing piece; the
                            // empty sort argument keeps the table's own order.
                            string WhereStr = PropertyDictionary.STR_MRRQueryHeader + mrr[PropertyDictionary.SDF_Title_Name_ProbeNum].ToString() + PropertyDictionary.STR_MRRSTCRightHat;

                            // Selecting the software-bin type adds the SBIN clause and any other
                            // type adds the HBIN clause.
                            if (BinReportType == PropertyDictionary.STR_SWBIN)
                            {
                                WhereStr += PropertyDictionary.STR_SBIN;
                            }
                            else
                            {
                                WhereStr += PropertyDictionary.STR_HBIN;
                            }

                            DataRow[] findRows = DataStore.BinInfoTable.Select(WhereStr, "");

                            foreach (DataRow bin in findRows)
                            {
                                // Only the template side is upper-cased before comparing, so a
                                // match needs columnname to be in upper case already; each bin
                                // fills at most the first matching column.
                                string columnname = PropertyDictionary.STR_Prefix_BIN + bin[PropertyDictionary.SDF_Title_Name_SoftBin].ToString();
                                // The BinCount cell must hold a boxed uint for this cast. Bins
                                // with no matching column are dropped, and a later bin with the
                                // same name overwrites the earlier count.
                                uint binvalue = (uint)bin[PropertyDictionary.SDF_Title_Name_BinCount];

                                for (int i = 0; i < table.Columns.Count; i++)
                                {
                                    if (table.Columns[i].ColumnName.ToUpper() == columnname)
                                    {
                                        insertRow[i] = binvalue;
                                        break;
                                    }
                                }

                            }

                            table.Rows.Add(insertRow);
                        }

                        // we get the table with site rows, please note we need to check each row,  replace null with 0;
                        foreach (DataRow temprow in table.Rows)
                        {
                            // Starts at 1 so the site column keeps its text. An unset DataTable
                            // cell holds DBNull, which is not null but prints as an empty string,
                            // so the ToString test is what catches it.
                            for (int i = 1; i < table.Columns.Count; i++)       // skip "site"
                            {
                                if (temprow[i] == null || temprow[i].ToString() == "")
                                {
                                    temprow[i] = 0;
                                }
                            }

                        }

                        // gosPath itself is changed, so the suffix is added once and kept for
                        // later calls. The export name is gosPath plus BinReportFormat plus
                        // NSTR_ExcelFileType171, and the shell then opens gosPath.
                        if (!gosPath.EndsWith(PropertyDictionary.STR_ExcelType))
                        {
                            gosPath += PropertyDictionary.STR_ExcelType;
                        }

                        ExportDataTable(table, gosPath + BinReportFormat + PropertyDictionary.NSTR_ExcelFileType171);

                        Process.Start(
                            gosPath
                            );

                    }
                }
            }
        }
    }
}
