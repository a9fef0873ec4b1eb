/*
 * Handles the callbacks from a CSV loading worker and two export actions for the main form. The
 * loader hands its parsed data sets to CsvLoader_ExtractComplete_Function, which stores the tables
 * in DataStore. CsvExtractComplete then reads DataStore.LotInfoTable, so those tables must be
 * stored before it runs or the lot grid stays unbound. Progress goes from
 * CsvLoader_ReportProgress_Function through ProgressWorker to the status label and progress bar.
 * The export handlers read CurrentRawdataTable and CurrentTestInfoTable, building either a
 * workbook of differences between two groups or a temporary report of the selected grid rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Diagnostics;
using System.Linq;
using MathNet.Numerics.LinearAlgebra;
using System.ComponentModel;
using ExcelExport;

namespace Ixranix
{
    public partial class Form1 : Form
    {
        public void CsvExtractComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            statusLabel.Text = "Csv Extract Completed";
            progressBar.Visible = false;
            // Pumps pending messages so the new status text and the hidden progress bar repaint
            // before the grid is bound, which may take a while.
            Application.DoEvents();
            // A null or empty lot table leaves the grid and the lot controls as they were, and the
            // shared completion step is skipped.
            if (DataStore.LotInfoTable != null && DataStore.LotInfoTable.Rows.Count > 0)
            {
                LotGrid.DataSource = DataStore.LotInfoTable;
                SetLotControlsEnabled(true);
                // Passes an args object with no result, no error and no cancellation, so the
                // shared completion handler runs as if a normal extraction had succeeded.
                OnExtractionCompleted(null, new RunWorkerCompletedEventArgs(null, null, false));
            }
        }
        public void CsvUpdateProgressStatus(object sender,
            ProgressChangedEventArgs e)
        {
            statusLabel.Text = e.ProgressPercentage.ToString() + "% Completed";
            progressBar.Value = e.ProgressPercentage;
        }
        public void CsvLoader_ReportProgress_Function(int i)
        {
            // Only values above 100 are clamped, so a callback reporting 130 reports 100; lower
            // values pass through unchanged.
            if (i > 100) i = 100;
            ProgressWorker.ReportProgress(i);
        }
        void ExportDifferencesClick(object s, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            statusLabel.Text = "Exporting ONE BY ONE...";
            Application.DoEvents();
            // Distinct keeps first-appearance order, so topbottomHeader[0] is whichever group
            // value appears first in the raw table, and the difference below is that group minus
            // the other.
            List<string> topbottomHeader = CurrentRawdataTable.AsEnumerable().Select(x => x.Field<string>(StringTable.StringTable.Lookup(61702))).Distinct().ToList();
            List<uint> Alltestno = CurrentRawdataTable.AsEnumerable().Select(x => x.Field<uint>(StringTable.StringTable.Lookup(61538))).Distinct().ToList();
            // The comparison needs exactly two groups; one group or three or more go to the error
            // message instead.
            if (topbottomHeader.Count == 2)
            {
                DataSet set = new DataSet();
                foreach (uint testno in Alltestno)
                {
                    // Each distinct test number gets its own result table in the data set, with
                    // one row per test-info entry.
                    var dest_dt = CreateResultTable(testno.ToString(), topbottomHeader[0], topbottomHeader[1]);
                    foreach (DataRow tInfo in CurrentTestInfoTable.Rows)
                    {
                        // The cell must hold a boxed int, and each raw value read below must be a
                        // boxed float, or the casts throw.
                        var tno = (int)tInfo[StringTable.StringTable.Lookup(498)];
                        string testName_field = StringTable.StringTable.Lookup(836) + tno.ToString();
                        DataRow dr = dest_dt.NewRow();
                        dr[StringTable.StringTable.Lookup(506)] = tInfo[StringTable.StringTable.Lookup(506)];
                        dr[StringTable.StringTable.Lookup(526)] = tInfo[StringTable.StringTable.Lookup(526)];
                        dr[StringTable.StringTable.Lookup(566)] = tInfo[StringTable.StringTable.Lookup(566)];
                        dr[StringTable.StringTable.Lookup(586)] = tInfo[StringTable.StringTable.Lookup(586)];
                        dr[StringTable.StringTable.Lookup(34140)] = tInfo[StringTable.StringTable.Lookup(606)];
                        float? tiTOp = null;
                        float? tibOTtom = null;

                        var v = CurrentRawdataTable.AsEnumerable()
                            .Where(a => a.Field<uint>(StringTable.StringTable.Lookup(61538)) == testno && a.Field<string>(StringTable.StringTable.Lookup(61702)) == topbottomHeader[0])
                            .Select(a => a[testName_field]);
                        // When several raw rows match, each non-null value overwrites the last, so
                        // the value from the last matching row is kept.
                        foreach (var value in v)
                        {
                            if (value != System.DBNull.Value)
                                tiTOp = (float)value;
                        }
                        if (tiTOp != null) dr[topbottomHeader[0]] = tiTOp.Value;

                        var vbOTtom = CurrentRawdataTable.AsEnumerable()
                            .Where(a => a.Field<uint>(StringTable.StringTable.Lookup(61538)) == testno && a.Field<string>(StringTable.StringTable.Lookup(61702)) == topbottomHeader[1]);
                        foreach (var value in vbOTtom)
                        {
                            if (value[testName_field] != System.DBNull.Value)
                                tibOTtom = (float)value[testName_field];
                        }
                        if (tibOTtom != null) dr[topbottomHeader[1]] = tibOTtom.Value;

                        // The difference and percentage are filled only when both groups have a
                        // value; otherwise those cells stay empty in the row.
                        if (tiTOp != null && tibOTtom != null)
                        {
                            dr[StringTable.StringTable.Lookup(61372)] = tiTOp.Value - tibOTtom.Value;
                            if (tInfo[StringTable.StringTable.Lookup(566)] != DBNull.Value && tInfo[StringTable.StringTable.Lookup(586)] != DBNull.Value)
                            {
                                var ul = (float)tInfo[StringTable.StringTable.Lookup(586)];
                                var ll = (float)tInfo[StringTable.StringTable.Lookup(566)];
                                // The percentage is the absolute difference as a share of the
                                // limit span, rounded to two places: top 1.5, bottom 1.2, lower 0
                                // and upper 3 give about 0.3 × 100 / 3 = 10. Equal limits are
                                // skipped to avoid dividing by zero, and the sign follows upper
                                // minus lower.
                                if (ul != ll) dr[StringTable.StringTable.Lookup(61386)] = System.Math.Round((System.Math.Abs(tiTOp.Value - tibOTtom.Value) * 100d) / (ul - ll), 2);
                            }
                        }
                        dest_dt.Rows.Add(dr);
                    }
                    set.Tables.Add(dest_dt);
                }
                ExportFileDialog.FileName = StringTable.StringTable.Lookup(61404) + topbottomHeader[0] + StringTable.StringTable.Lookup(61476) + topbottomHeader[1] + StringTable.StringTable.Lookup(34188);
                // The second filter is preselected for this dialog and put back to the first once
                // a file is chosen.
                ExportFileDialog.FilterIndex = 2;
                var rslt = ExportFileDialog.ShowDialog();
                if (rslt == DialogResult.OK)
                {
                    string filePath = ExportFileDialog.FileName;
                    ExportFileDialog.FilterIndex = 1;
                    // The workbook is written and the confirmation shown only when the dialog's
                    // OverwritePrompt setting is on; the status label shows the chosen path either
                    // way.
                    if (ExportFileDialog.OverwritePrompt)
                    {
                        ExcelExporter exp = new ExcelExporter();
                        exp.ExportDataSet(filePath, set);
                        exp.Dispose();
                        System.Windows.Forms.MessageBox.Show(StringTable.StringTable.Lookup(61488), StringTable.StringTable.Lookup(12546), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                    }
                    statusLabel.Text = filePath;
                }

            }
            else
            {
                System.Windows.Forms.MessageBox.Show(StringTable.StringTable.Lookup(61574), StringTable.StringTable.Lookup(61684), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
            this.Cursor = Cursors.Arrow;
        }
        void ExportSelectedRowsClick(object s, EventArgs e)
        {
            if (rawDataGrid.SelectedRows.Count > 0)
            {
                var l = new List<int>();
                foreach (DataGridViewRow dgvr in rawDataGrid.SelectedRows)
                {
                    // Each selected grid row is mapped back to its position in CurrentRawdataTable
                    // through its bound DataRowView, so WriteReport gets table indices rather than
                    // grid positions, in the order SelectedRows returns them.
                    l.Add(CurrentRawdataTable.Rows.IndexOf((dgvr.DataBoundItem as DataRowView).Row));
                }

                // The timestamp in the file name keeps repeated exports in the temporary directory
                // from reusing the same file.
                string fileInTmp = TempDirectory + StringTable.StringTable.Lookup(61714) + DateTime.Now.ToString(StringTable.StringTable.Lookup(46486)) + StringTable.StringTable.Lookup(61744);
                WriteReport(fileInTmp, l);
                // The finished report is passed to Process.Start so it opens outside the
                // application.
                System.Diagnostics.Process.Start(fileInTmp);
            }
            else
            {
                System.Windows.Forms.MessageBox.Show(StringTable.StringTable.Lookup(61756), StringTable.StringTable.Lookup(61892), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
            }

        }
        void ShowManualInker(object s, EventArgs e)
        {
            var fffd = new ManualInker();
            fffd.ShowDialog();
        }
        public void CsvLoader_ExtractComplete_Function(System.Data.DataSet InfoTableSet, System.Data.DataSet TestSpecSet, System.Data.DataSet RawDataSet)
        {
            // A null set leaves the matching DataStore tables from any earlier load in place.
            if (InfoTableSet != null)
            {
                foreach (System.Data.DataTable dt in InfoTableSet.Tables)
                {
                    // Tables are matched by exact name; any other name is ignored, and if two
                    // tables share a name the later one wins.
                    switch (dt.TableName)
                    {
                        case "LotInfo":
                            DataStore.LotInfoTable = dt;
                            break;
                        case "WaferInfo":
                            DataStore.WaferInfoTable = dt;
                            break;
                        case "WaferConfig":
                            DataStore.WaferConfigTable = dt;
                            break;
                        case "SiteInfo":
                            DataStore.SiteInfoTable = dt;
                            break;
                        case "PartCount":
                            DataStore.PartCountTable = dt;
                            break;
                        case "BinInfo":
                            DataStore.BinInfoTable = dt;
                            break;
                        case "TestCount":
                            DataStore.TestCountTable = dt;
                            break;
                    }
                }
            }



            if (TestSpecSet != null)
            {
                // The test-spec and raw-data sets are stored whole rather than split by table.
                DataStore.TestInfoTables = TestSpecSet;
            }
            if (RawDataSet != null)
            {
                DataStore.ResultDataTables = RawDataSet;
            }
        }


        public void CsvLoader_ReportError_Function(string msg)
        {
            // Loader errors are shown in a modal box with an error icon and no further handling
            // here.
            System.Windows.Forms.MessageBox.Show(msg, StringTable.StringTable.Lookup(61926), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
        }
        protected override void Dispose(bool disposing)
        {
            // Components are disposed only on an explicit Dispose call, not during finalization,
            // and the base form is always disposed afterwards.
            if (disposing && (Components != null))
            {
                Components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
