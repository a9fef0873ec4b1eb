/*
 * Turns the lot, bin and test data in DataStore into grid views and exported files, and runs
 * external converter programs over input files. ConvertControlWindowButton builds three data sets
 * (fail bin summary, pass bin summary, test summary), and BindTables shows the same table index
 * from each in three grids. The export methods write a table or grid as comma-joined lines, or
 * pass it to ExcelExporter, and swap lot row indexes for lot and wafer names from
 * DataStore.LotInfoTable. RunConverter and OpenFile start converters without waiting; their Exited
 * handlers decrement the counters MatchedFileCount and ProcessedCount, so these must hold the file
 * count beforehand, and the UI is re-enabled when a counter reaches zero.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using ExcelExport;


namespace Ixranix
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Returns the BinCode values of one BinCategory, sorted by BinCode, or an empty list when
        /// the bin table is missing, empty or has no match.
        /// </summary>
        List<string> LoadBinCodes(string c)
        {
            // The mapping is case-sensitive: "ALL" selects the Pass category and "All" selects the
            // Fail category, while any other value is used as the category name itself.
            if (c == "ALL") c = "Pass";
            if (c == "All") c = "Fail";
            List<string> all = new List<string>();
            if (DataStore.BinInfoTable != null && DataStore.BinInfoTable.Rows.Count > 0)
            {
                DataRow[] drs = DataStore.BinInfoTable.Select("BinCategory='" + c + "'", "BinCode");
                if (drs != null && drs.Length > 0)
                {
                    foreach (DataRow dr in drs)
                    {
                        all.Add(dr["BinCode"].ToString());
                    }
                }
            }
            return all;
        }

        /// <summary>
        /// The copy flag only picks the bin separator: a tab when true, a space when false.
        /// </summary>
        private void ConvertControlWindowButton(bool copy = true)
        {
            if (copy)
                DataStore.BinSeparator = "\t";
            else
                DataStore.BinSeparator = " ";

            // Bin data is reloaded when none is held yet; otherwise the lots already loaded are
            // aggregated again.
            if (DataStore.BinInfoTable == null)
                ReloadBinData();
            else
                AggregateAllLots();
            // The error flag stays set once any of the three builds below sets
            // DataStore.ErrorFlag, so DataStore.ErrorMsg is shown even when a later build
            // succeeds.
            bool error = false;
            DataStore.GetLotsRetestCodeInDict();
            // The fail report uses the retest summary only when retest data is present and
            // AllRetestAll is set; in every other case it uses the plain bin summary.
            if (DataStore.LotListContainRetestData)
            {
                if (DataStore.AllRetestAll)
                    reportDataSet = DataStore.CreateRetestBinSum("Fail");
                else
                    reportDataSet = DataStore.CreateBinSum("Fail");
            }
            else
                reportDataSet = DataStore.CreateBinSum("Fail");
            if (DataStore.ErrorFlag) error = true;
            // Unlike the fail report, the pass summary uses the retest summary whenever retest
            // data is present, whatever AllRetestAll holds.
            if (DataStore.LotListContainRetestData)
                binSummarySet = DataStore.CreateRetestBinSum("Pass");
            else
                binSummarySet = DataStore.CreateBinSum("Pass");
            if (DataStore.ErrorFlag) error = true;

            if (DataStore.LotListContainRetestData && DataStore.AllRetestAll)
                exportDataSet = DataStore.CreateRetestTestSum();
            else
                exportDataSet = DataStore.CreateTestSum();

            if (DataStore.ErrorFlag) error = true;

            // The combo box is filled from the pass summary set, and BindTables(0) then requires
            // table 0 in all three sets.
            FillTableComboBox(sizeToolComboBox, binSummarySet);
            BindTables(0);
            if (error)
            {
                statusLabel.Text = DataStore.ErrorMsg;
            }
            else
            {
                statusLabel.Text = "Simple summary complete.";
                // With retest data the retest message replaces the simple-summary message that was
                // just set.
                if (DataStore.LotListContainRetestData)
                    statusLabel.Text = "Retest Summary complete.";
            }

        }

        /// <summary>
        /// The index is used for all three data sets, so each set must have a table at that
        /// position.
        /// </summary>
        private void BindTables(int index)
        {
            // Setting DataSource to null first drops the old binding and its generated columns
            // before the new table is bound.
            SortedSummaryView.DataSource = null;
            SortedSummaryView.AutoGenerateColumns = true;
            SortedSummaryView.DataSource = binSummarySet.Tables[index];

            // compareGrid takes its columns from BuildColumns rather than generating them, so that
            // each column gets an equal FillWeight.
            compareGrid.AutoGenerateColumns = false;
            compareGrid.DataSource = null;

            BuildColumns(compareGrid, reportDataSet.Tables[index]);
            compareGrid.DataSource = reportDataSet.Tables[index];

            GridDetail.AutoGenerateColumns = true;
            GridDetail.DataSource = null;
            GridDetail.DataSource = exportDataSet.Tables[index];
        }

        /// <summary>
        /// Rebuilds the grid columns to match the table columns by name, binding each one through
        /// DataPropertyName.
        /// </summary>
        private void BuildColumns(DataGridView dgv, DataTable dt)
        {
            dgv.Columns.Clear();
            dgv.AutoGenerateColumns = false;
            int fieldCount = dt.Columns.Count;
            // The weights always add up to 65000, which keeps the grid's total FillWeight under
            // its 65535 limit; for example, 10 columns get 6500 each. With no columns the float
            // division gives infinity, but the loop body never runs.
            float fieldwidth = (float)65000 / fieldCount;
            for (int i = 0; i < fieldCount; i++)
            {
                DataGridViewColumn labelcolumn = new DataGridViewTextBoxColumn();
                string headtxt = dt.Columns[i].ColumnName;
                labelcolumn.HeaderText = headtxt;
                labelcolumn.DataPropertyName = headtxt;
                labelcolumn.FillWeight = fieldwidth;
                dgv.Columns.Add(labelcolumn);
            }
        }

        /// <summary>
        /// Overwrites the file with a header line of column names followed by one comma-joined line
        /// per row, then shows a confirmation box.
        /// </summary>
        private void ExportDataTable(DataTable table, string filename)
        {
            FileStream fs = new FileStream(filename, FileMode.Create, FileAccess.Write);
            StreamWriter sw = new StreamWriter(fs);
            string titelstr = "";
            foreach (DataColumn df in table.Columns)
            {
                titelstr += df.ColumnName + ",";
            }
            // The Substring drops the final comma, so the table needs at least one column.
            sw.WriteLine(titelstr.Substring(0, titelstr.Length - 1));
            //  写标题完成
            foreach (DataRow row in table.Rows)
            {
                string datastr = "";
                object[] drarray = row.ItemArray;
                foreach (object df in drarray)
                {
                    datastr = datastr + df.ToString() + ",";
                }
                sw.WriteLine(datastr.Substring(0, datastr.Length - 1));
            }
            sw.Close();
            fs.Close();
            sw.Dispose();
            fs.Dispose();
            MessageBox.Show("文件已保存.", "导出", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Cells are read through Convert.ToString, so an empty cell, such as the new-row
        /// placeholder of an editable grid, is written as an empty value.
        /// </summary>
        private void ExportGridView(DataGridView dgv, string filename)
        {
            // Writes the grid's header texts and then every row, including the new-row placeholder
            // when the grid shows one.
            FileStream fs = new FileStream(filename, FileMode.Create, FileAccess.Write);
            StreamWriter sw = new StreamWriter(fs);
            string titelstr = "";
            foreach (DataGridViewColumn df in dgv.Columns)
            {
                titelstr += df.HeaderText + ",";

            }
            sw.WriteLine(titelstr.Substring(0, titelstr.Length - 1));
            //  写标题完成
            foreach (DataGridViewRow row in dgv.Rows)
            {
                string datastr = "";
                foreach (DataGridViewCell df in row.Cells)
                {
                    datastr = datastr + Convert.ToString(df.Value) + ",";
                }
                sw.WriteLine(datastr.Substring(0, datastr.Length - 1));
            }
            sw.Close();
            fs.Close();
            sw.Dispose();
            fs.Dispose();
            MessageBox.Show("文件已保存.");
        }

        /// <summary>
        /// Column 1 holds the LotInfoTable row index used to look up lot and wafer names, read per
        /// row, and column 2 is replaced by those two names.
        /// </summary>
        private void ExportTestReport(DataTable table, string filename, Dictionary<int, int> cntDic)
        {
            // Lot and wafer names are looked up once for each distinct row index and then reused
            // for every row.
            Dictionary<int, string> lotNdic = new Dictionary<int, string>();
            Dictionary<int, string> waferNdic = new Dictionary<int, string>();
            // Column 1 (LOT_SITE_ID) must be a boxed int or the cast throws.
            List<int> tmpls = table.AsEnumerable().Cast<DataRow>().Select(m => (int)m[1]).Distinct().ToList();
            foreach (int i in tmpls)
            {
                // Each value in column 1 must be a valid row index into DataStore.LotInfoTable.
                lotNdic[i] = DataStore.LotInfoTable.Rows[i]["LotNo"].ToString();
                waferNdic[i] = DataStore.LotInfoTable.Rows[i]["Wafer"].ToString();
            }
            FileStream fs = new FileStream(filename, FileMode.Create, FileAccess.Write);
            StreamWriter sw = new StreamWriter(fs);
            string titelstr = "";
            int pos = 0;
            // The output starts with a block of header lines (table name, lot code, test program,
            // wafer ID, test ID, test name, an optional test count), followed by the column title
            // line and then the data rows.
            string fieldType = "Table," + table.TableName;
            StringBuilder lotnos = new StringBuilder();
            lotnos.Append("Lot Code,");
            StringBuilder tpns = new StringBuilder();
            tpns.Append("TestProgram,");
            StringBuilder waferids = new StringBuilder();
            waferids.Append("WAFER ID,");
            StringBuilder testids = new StringBuilder();
            testids.Append("TEST ID,");
            StringBuilder tnames = new StringBuilder();
            tnames.Append("TEST NAME,");
            StringBuilder testcnt = new StringBuilder();
            testcnt.Append("TESTCOUNT,");
            foreach (DataColumn d in table.Columns)
            {
                // Columns before PartInfoColumnCnt are part-info columns and are the only ones
                // that go into the title line; any column called testcount is written there as
                // ROUGHCNT.
                if (pos < PartInfoColumnCnt)
                {
                    if (d.ColumnName != "testcount")
                        titelstr = titelstr + d.ColumnName + ",";
                    else
                        titelstr += "ROUGHCNT,";
                }
                else
                {
                    // Test columns are named test plus a number; for example, "test12" becomes the
                    // filter "TNO=12" on CurrentTestInfoTable.
                    string tmp = d.ColumnName.Replace("test", "");
                    DataRow[] drs = CurrentTestInfoTable.Select("TNO=" + tmp);
                    if (drs.Length > 0)
                    {
                        tpns.Append(drs[0]["PNAME"].ToString() + ",");
                        lotnos.Append(drs[0]["LOTOP"].ToString() + ",");
                        waferids.Append(drs[0]["WFRID"].ToString() + ",");
                        testids.Append(drs[0]["TESOP"].ToString() + ",");
                        tnames.Append(drs[0]["TSNAM"].ToString() + ",");

                    }
                    else
                    {
                        // A test with no info row still gets an empty field on each header line,
                        // so the fields stay aligned with their columns.
                        tpns.Append(",");
                        lotnos.Append(",");
                        waferids.Append(",");
                        testids.Append(",");
                        tnames.Append(",");
                    }
                    if (cntDic.Count > 0)
                    {
                        // When cntDic has entries, it must contain the number of every test
                        // column, because the indexer is used without a check.
                        testcnt.Append(cntDic[int.Parse(tmp)].ToString() + ",");
                    }
                }


                pos++;
            }
            // TrimEnd removes every trailing comma, not just one, so empty fields at the end of a
            // line are dropped; for example, "Lot Code,A,," is written as "Lot Code,A".
            sw.WriteLine(fieldType.TrimEnd(new char[] { ',' }));
            sw.WriteLine(lotnos.ToString().TrimEnd(new char[] { ',' }));
            sw.WriteLine(tpns.ToString().TrimEnd(new char[] { ',' }));
            sw.WriteLine(waferids.ToString().TrimEnd(new char[] { ',' }));
            sw.WriteLine(testids.ToString().TrimEnd(new char[] { ',' }));
            sw.WriteLine(tnames.ToString().TrimEnd(new char[] { ',' }));
            if (cntDic.Count > 0)
                sw.WriteLine(testcnt.ToString().TrimEnd(new char[] { ',' }));
            sw.WriteLine(titelstr.Substring(0, titelstr.Length - 1));
            //  写标题完成
            StringBuilder sb = new StringBuilder();
            foreach (DataRow row in table.Rows)
            {
                // Lot and wafer names are keyed by column 1 here, matching how they were filled.
                int ls = (int)row[1];
                sb.Clear();
                object[] drarray = row.ItemArray;
                int index = 0;
                foreach (object df1 in drarray)
                {
                    // The value in column 2 is not written; the lot name and the wafer name are
                    // written in its place, so each data line has one field more than the table
                    // has columns.
                    if (index != 2)
                    {
                        if (index < PartInfoColumnCnt)
                            sb.Append(df1.ToString() + ",");
                        else
                        {
                            // Test values must be boxed floats; null, DBNull and positive or
                            // negative infinity are written as empty fields.
                            if (df1 != DBNull.Value && df1 != null)
                            {
                                if (!float.IsInfinity((float)df1))
                                    sb.Append(df1.ToString() + ",");
                                else
                                    sb.Append(",");
                            }
                            else
                                sb.Append(",");
                        }
                    }
                    else
                    {
                        sb.Append(lotNdic[ls] + ",");
                        sb.Append(waferNdic[ls] + ",");
                    }
                    index++;
                }
                sw.WriteLine(sb.ToString().TrimEnd(new char[] { ',' }));
            }
            sw.Close();
            fs.Close();
            sw.Dispose();
            fs.Dispose();
            MessageBox.Show("文件已保存.", "导出", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Works on a copy, so the caller's table gets no new columns; the copy is disposed once
        /// the Excel export returns.
        /// </summary>
        private void ExportLotReport(DataTable table, DataTable summary, string filename)
        {
            DataTable newtable = table.Copy();
            newtable.Columns.Add(new DataColumn("LotNo", typeof(string)));
            // LotNo is placed at position 3 and Wafer at position 4, immediately after the first
            // three columns of the source table.
            newtable.Columns["LotNo"].SetOrdinal(3);
            newtable.Columns.Add(new DataColumn("Wafer", typeof(string)));
            newtable.Columns["Wafer"].SetOrdinal(4);
            foreach (DataRow row in newtable.Rows)
            {
                // The LotN column must hold an int that is a row index into
                // DataStore.LotInfoTable.
                int ls = (int)row["LotN"];
                row["LotNo"] = DataStore.LotInfoTable.Rows[ls]["LotNo"].ToString();
                row["Wafer"] = DataStore.LotInfoTable.Rows[ls]["Wafer"].ToString();
            }
            ExcelExporter ym = new ExcelExporter();
            ym.ExportTableWithSummary(filename, summary, newtable, true);
            ym.Dispose();
            newtable.Rows.Clear();
            newtable.Dispose();
            newtable = null;
        }

        /// <summary>
        /// Static version of ExportDataTable with the same output, so it can be called without a
        /// form instance; it also needs at least one column.
        /// </summary>
        public static void WriteDataTableToCSV(DataTable dt, string ExportFileName)
        {
            FileStream fs = new FileStream(ExportFileName, FileMode.Create, FileAccess.Write);
            StreamWriter sw = new StreamWriter(fs);
            string titelstr = "";
            foreach (DataColumn df in dt.Columns)
            {
                titelstr += df.ColumnName + ",";
            }
            sw.WriteLine(titelstr.Substring(0, titelstr.Length - 1));
            foreach (DataRow row in dt.Rows)
            {
                string datastr = "";
                object[] drarray = row.ItemArray;
                foreach (object df in drarray)
                {
                    datastr = datastr + df.ToString() + ",";
                }
                sw.WriteLine(datastr.Substring(0, datastr.Length - 1));
            }
            sw.Close();
            fs.Close();
            sw.Dispose();
            fs.Dispose();
            MessageBox.Show("文件已保存.", "导出", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Deletes only top-level files that were last written more than 24 hours ago; for example,
        /// a file written 25 hours ago (1.04 days) is deleted and one written 23 hours ago is kept.
        /// </summary>
        private void DeleteOldFiles(string TempPath)
        {
            if (Directory.Exists(TempPath))
            {
                // Any exception is swallowed, so the first file that fails to delete ends the loop
                // and leaves the rest in place.
                try
                {
                    string[] sFiles = Directory.GetFiles(TempPath);
                    foreach (string file in sFiles)
                    {
                        DateTime cTime = File.GetLastWriteTime(file);
                        if ((DateTime.Now - cTime).TotalDays > 1)
                            File.Delete(file);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// On return, filepath holds the expected output path, which is the input path without its
        /// extension, whether or not a conversion was started.
        /// </summary>
        private void RunConverter(ref string filepath, bool AddPrefix)
        {
            // DoEvents lets the UI process pending messages between files while this runs on the
            // UI thread.
            Application.DoEvents();
            // For example, C:\data\lot1.stdf gives C:\data\lot1; when that file already exists,
            // conversion is skipped.
            string outfilename = Path.GetDirectoryName(filepath) + "\\" + Path.GetFileNameWithoutExtension(filepath);
            if (!File.Exists(outfilename))
            {
                string prog = Application.StartupPath + @"\STDF2TXT.exe";
                string arg;
                if (AddPrefix)
                {
                    // With AddPrefix set, the converter is given the file name prefixed with
                    // STMF_, resolved against the input folder set as the working directory below.
                    arg = "STMF_" + Path.GetFileName(filepath);
                }
                else
                {
                    arg = Path.GetFileName(filepath);
                }
                Process proc = new Process();
                ProcessStartInfo start = new ProcessStartInfo(prog, arg);
                start.WorkingDirectory = Path.GetDirectoryName(filepath);
                start.UseShellExecute = false;
                start.CreateNoWindow = true;
                proc.StartInfo = start;
                proc.EnableRaisingEvents = true;
                proc.Exited += new EventHandler(OnConvertFinished);
                // With SynchronizingObject set to the form, Exited is raised on the UI thread, so
                // the handler can safely update controls.
                proc.SynchronizingObject = this;
                proc.Start();
            }
            else
            {
                // The handler is called directly when conversion is skipped, so MatchedFileCount
                // still goes down once per file.
                OnConvertFinished(this, new EventArgs());
            }
            filepath = Path.GetDirectoryName(filepath) + "\\" + Path.GetFileNameWithoutExtension(filepath);
        }

        /// <summary>
        /// Runs once per file; only the call that brings MatchedFileCount to exactly zero
        /// re-enables the toolbar and menu and acts on the current tab.
        /// </summary>
        private void OnConvertFinished(object sender, EventArgs e)
        {
            MatchedFileCount--;
            if (MatchedFileCount == 0)
            {
                statusLabel.Text = "";
                ImportMenuItem.Enabled = true;
                GetBinInfoToolStripButton.Enabled = true;
                ToolbarSave.Enabled = true;
                // Tab 0 only confirms that conversion is done, tab 1 loads the lot data from
                // InputFiles, and other tabs do nothing more.
                switch (CurrentTabIndex)
                {
                    case 0:
                        MessageBox.Show("转换完成.", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        break;
                    case 1:
                        LoadLotData(InputFiles);
                        break;
                    default:
                        break;
                }

            }
        }


        private void OpenFile(string filepath)
        {
            Application.DoEvents();
            if (File.Exists(filepath))
            {
                string outfilename = Path.GetFileNameWithoutExtension(filepath);
                string fileext = Path.GetExtension(filepath).ToUpper();
                // For example, lot.atdf.e gives outfilename lot.atdf and fileext ".ATDF.E".
                if (fileext == ".E" || fileext == ".D")
                    fileext = Path.GetExtension(outfilename).ToUpper() + fileext;
                // The extension check applies to the upper-cased extension, including the preceding
                // dotted part when the last part is .E or .D.
                if (fileext == ".ATDF" || fileext == ".ATD" || fileext == ".ATDF.E" || fileext == ".ATDF.D")
                {
                    string arg;
                    string prog;
                    // lot.atdf goes to AstTxt.exe with the output lot.E, while lot.atdf.e goes to
                    // AstDeTxt.exe with the output lot.atdf.D; the arguments are then "lot.atdf /c
                    // lot.E".
                    if (fileext == ".ATD" || fileext == ".ATDF")
                    {
                        outfilename = outfilename + ".E";
                        prog = Application.StartupPath + "\\file\\converter\\AstTxt.exe";
                    }
                    else
                    {
                        outfilename = outfilename + ".D";
                        prog = Application.StartupPath + "\\file\\converter\\AstDeTxt.exe";
                    }
                    arg = Path.GetFileName(filepath) + " " + "/c " + outfilename;

                    Process proc = new Process();
                    ProcessStartInfo start = new ProcessStartInfo(prog, arg);
                    start.WorkingDirectory = Path.GetDirectoryName(filepath);
                    start.UseShellExecute = false;
                    start.CreateNoWindow = true;
                    proc.StartInfo = start;
                    proc.EnableRaisingEvents = true;
                    proc.Exited += new EventHandler(OnReportFinished);
                    proc.SynchronizingObject = this;
                    proc.Start();
                }
                else
                {
                    MessageBox.Show("不支持的文件类型！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    statusLabel.Text = "转换失败.";
                    // Unsupported and missing files still call OnReportFinished, so ProcessedCount
                    // reaches zero even when some files are not converted.
                    OnReportFinished(this, new EventArgs());
                }

            }
            else
            {
                MessageBox.Show("文件不存在.", "错误", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                OnReportFinished(this, new EventArgs());
            }
        }

        /// <summary>
        /// The call that brings ProcessedCount to exactly zero enables the find and export menus
        /// and shows the completion message.
        /// </summary>
        private void OnReportFinished(object sender, EventArgs e)
        {
            ProcessedCount--;
            if (ProcessedCount == 0)
            {
                statusLabel.Text = "LOT信息已导入完成.";
                findMenuItem.Enabled = true;
                exportMenuItem.Enabled = true;
                MessageBox.Show("Lot信息已导入完成", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Returns the first BinCode whose BinCategory equals Cat (S by default) and whose TestF
        /// equals TestF; the TestF column must hold boxed ushort values, and First throws
        /// InvalidOperationException when no row matches.
        /// </summary>
        private string GetBinName(ushort TestF, char Cat = 'S')
        {
            var ab = from a in DataStore.BinInfoTable.AsEnumerable() where (a["BinCategory"].ToString() == Cat.ToString() && (ushort)(a["TestF"]) == TestF) select (a["BinCode"].ToString());
            string rct = ab.First().ToString();
            return rct;
        }
    }
}
