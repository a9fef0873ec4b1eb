/*
 * Handles the main form's grid and report actions: pasting clipboard text into a DataGridView
 * bound to a DataTable, and building an ExportUtil.ReportBuilder document from pareto tables,
 * capability tables, a logo and panel images. The paste path parses the text into a string grid,
 * picks int, double or string per column, grows the table and grid when the block overruns them,
 * then writes each cell or DBNull. Image collection runs on FileExtractWorker: OnStartImageWorker
 * starts it, CollectPanelImages fills ColumnNames and reports percent progress, and
 * OnImageWorkCompleted reads ColumnNames afterward. OnSaveReportClick and OnResetReportClick both
 * dispose the current reportBuilder and create a fresh one with header, title and lot list, so
 * later Add calls go into the new document.
 */
namespace Ixranix {
    using Dalderen;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.IO;
    using System.Diagnostics;
    using System.Linq;
    using System.Management;
    using System.Security.Cryptography;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;

    public partial class Form1 : Form {

        #region Clipboard related

        /// <summary>
        /// to deal with paste event
        /// </summary>
        /// <param name="dgv"></param>
        private void PasteClipboardIntoGrid(DataGridView dgv) {
            // Runs only when the clipboard offers CSV or text; the text is then read with GetText
            // and treated as rows split on CRLF and fields split on tabs.
            if (Clipboard.ContainsData(DataFormats.CommaSeparatedValue)
            || Clipboard.ContainsData(DataFormats.Text)) {

                // Trailing line ends are stripped first so a copied block ending in CRLF does not
                // yield an empty last row; "a\tb\r\n" loses its '\n' and then its '\r' and becomes
                // "a\tb".
                string s = Clipboard.GetText().TrimEnd('\n').TrimEnd('\r');

                string[] lines = Regex.Split(s, "\r\n");

                // Placeholder only; it is replaced on the first line, once that line's column
                // count is known.
                string[,] data = new string[1, 1];

                //Convert Excel 2D table to array
                for (int i = 0; i < lines.Length; i++) {
                    string[] parts = Regex.Split(lines[i], "\t");
                    // At most two fields are taken from each line and further fields are ignored;
                    // a line with one field gives one column.
                    int nCol = 2;
                    if (parts.Length <= 2) nCol = parts.Length;
                    if (i == 0) {
                        // The row count equals the number of lines, and the width is fixed by the
                        // first line, so cells past the end of a shorter later line stay null.
                        data = new string[lines.Length, nCol];
                    }
                    // The second bound keeps every later line within the width set by the first
                    // line, even if that line has more fields.
                    for (int j = 0; j < nCol && j < data.GetLength(1); j++) {
                        data[i, j] = parts[j].Trim();
                    }
                }

                int RCount = data.GetLength(0);
                int CCount = data.GetLength(1);

                //find all data types
                Type[] dataTypes = new Type[1];
                // One type per parsed column, used both to type new DataTable columns and to pick
                // the column type when grid columns are added.
                dataTypes = new Type[CCount];

                //each column
                for (int c = 0; c < CCount; c++) {
                    // A column stays int only while every non-null cell matches NamePattern, and
                    // stays numeric only while every non-null cell matches NumberPattern. The first
                    // NumberPattern miss ends the scan of that column.
                    bool allNum = true;
                    //whether all elements of the column are int
                    bool checkIntFirst = true;

                    for (int r = 0; r < RCount; r++) {
                        //dectect int
                        if (checkIntFirst) {
                            // Null cells, which come from short lines, never remove int as a
                            // candidate.
                            if (data[r, c] != null && !NamePattern.IsMatch(data[r, c])) {
                                checkIntFirst = false; //element is not int, no need to check int any more because col type will be double or string
                            }
                        }
                        //detect float, allNum mean all col elements is number
                        if (data[r, c] != null && !NumberPattern.IsMatch(data[r, c])) {
                            allNum = false;
                            break; //col type will be string, no need to check more
                        }
                    }

                    // int takes priority over double when both tests pass, so cells that all match
                    // NamePattern give int even if they also match NumberPattern; a column whose
                    // cells are all null also ends up int.
                    if (checkIntFirst) {
                        dataTypes[c] = typeof(int);
                    }
                    else if (allNum) {
                        dataTypes[c] = typeof(double);
                    }
                    else {
                        dataTypes[c] = typeof(string);
                    }
                }

                // The grid's DataSource must be a DataTable; the pasted block is anchored so its
                // top-left cell lands on CurrentCell's row and column.
                DataTable dt = (DataTable)dgv.DataSource;
                int dtRowCount = dt.Rows.Count;
                int dtColCount = dt.Columns.Count;
                int curRowIndex = dgv.CurrentCell.RowIndex;
                int curColIndex = dgv.CurrentCell.ColumnIndex;
                // Both flags are set true here, so the paste step below always runs and the growth
                // step runs whenever the block overruns the table.
                bool resize = true;
                bool update = true;
                // Example: current cell at row 5, column 1 with a 3-row, 2-column block gives
                // newRowCount 8 and newColCount 3, so rows 5 to 7 and columns 1 to 2 must exist.
                int newRowCount = curRowIndex + RCount;
                int newColCount = curColIndex + CCount;

                //resize table if needed
                if (resize && (newRowCount > dtRowCount || newColCount > dtColCount)) {
                    if (update) {
                        //add columns
                        if (newColCount > dtColCount) {
                            for (; dtColCount < newColCount; dtColCount++) {
                                string colName = "Column" + (dtColCount + 1);
                                // dtColCount - curColIndex maps the new table column back to its
                                // offset in the pasted block; with curColIndex 1 and a 2-column
                                // table, new column 2 takes dataTypes[1]. New columns are named
                                // Column plus a one-based index.
                                dt.Columns.Add(colName, dataTypes[dtColCount - curColIndex]);
                                // update DataGridView
                                if (dtColCount >= dgv.ColumnCount) {
                                    // Grid columns are added ten at a time once the grid has no
                                    // column at the new table column's index, so the indexer below
                                    // has a grid column to configure.
                                    for (int i = 0; i < 10; i++) {
                                        DataGridViewColumn column = new DataGridViewColumn();
                                        DataGridViewTextBoxCell cellTemplate = new DataGridViewTextBoxCell();
                                        column.CellTemplate = cellTemplate;
                                        dgv.Columns.Add(column);
                                    }
                                }
                                // The grid column at the same index is bound to the new table
                                // column through DataPropertyName and given its type; string
                                // columns align left, others right.
                                dgv.Columns[dtColCount].HeaderText = colName;
                                dgv.Columns[dtColCount].DataPropertyName = colName;
                                dgv.Columns[dtColCount].ValueType = dataTypes[dtColCount - curColIndex];
                                if (dgv.Columns[dtColCount].ValueType == typeof(string))
                                    dgv.Columns[dtColCount].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
                                else
                                    dgv.Columns[dtColCount].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                            }
                        }
                        //add rows
                        if (newRowCount > dtRowCount) {
                            for (; dtRowCount < newRowCount; dtRowCount++) {
                                // Blank rows are appended until the table has newRowCount rows, so
                                // every target row index exists before writing.
                                dt.Rows.Add(dt.NewRow());
                            }
                        }
                    }
                }

                // paste
                if (resize && update) {
                    for (int c = 0; c < CCount; c++) {
                        // The check type comes from the grid column, not from dataTypes, so
                        // pasting into an existing column validates against that column's own
                        // type.
                        Type colType = dgv.Columns[curColIndex + c].ValueType;
                        bool colAllNum = true;

                        for (int r = 0; r < RCount; r++) {
                            // Read-only table columns are skipped cell by cell, with the column
                            // named on the status label; the target cell is still selected.
                            if (!dt.Columns[curColIndex + c].ReadOnly) {
                                bool isTypeCorrect = true;
                                if (colType == typeof(double)) {
                                    //detect float
                                    if (data[r, c] != null)
                                        isTypeCorrect = NumberPattern.IsMatch(data[r, c]);
                                    else
                                        isTypeCorrect = false;
                                }
                                else if (colType == typeof(int)) {
                                    //detect int
                                    if (data[r, c] != null)
                                        isTypeCorrect = NamePattern.IsMatch(data[r, c]);
                                    else
                                        isTypeCorrect = false;
                                }

                                // colAllNum stays true only while every writable cell fits the
                                // column type; string columns accept any value. Empty cells and
                                // cells that fail the check are stored as DBNull, so a mismatched
                                // value clears the target cell instead of raising an error.
                                colAllNum &= isTypeCorrect;

                                //change NULL
                                if (string.IsNullOrEmpty(data[r, c]) || !isTypeCorrect)
                                    dt.Rows[curRowIndex + r][curColIndex + c] = DBNull.Value;
                                else
                                    dt.Rows[curRowIndex + r][curColIndex + c] = data[r, c];
                            }
                            else {
                                statusLabel.Text = "Target column \"" + dgv.Columns[curColIndex + c].HeaderText + "\" is readonly";
                            }
                            // Each target cell is selected so the whole pasted block shows as
                            // highlighted.
                            dgv.Rows[curRowIndex + r].Cells[curColIndex + c].Selected = true;
                        }

                        // After a column with a mismatch the status label gets a message built
                        // from string-table entries, the column header and its type; a later
                        // column's message replaces an earlier one.
                        if (!colAllNum) {
                            statusLabel.Text = StringTable.StringTable.Lookup(58676) + dgv.Columns[curColIndex + c].HeaderText
                                + StringTable.StringTable.Lookup(58694) + colType.ToString() + StringTable.StringTable.Lookup(58722);
                        }
                    }
                    // Forces a repaint so the written values and the new selection show at once.
                    dgv.Invalidate();
                }
            }
        }

        /// <summary>
        /// Only Ctrl+V is acted on; every other key leaves the handler without effect.
        /// </summary>
        private void OnPasteKeyDown(object sender, KeyEventArgs e) {
            if (e.Control && e.KeyCode == Keys.V) {
                // Ctrl+V always pastes into testInfoGrid, whichever control raised the key event.
                PasteClipboardIntoGrid(testInfoGrid);
            }
        }

        #endregion

        #region Panel_Pareto related

        private void OnBuildParetoClick(object sender, EventArgs e) {
            // Asks DataStore for pareto tables keyed on the SE Name column with the argument 10;
            // an empty set produces a warning and nothing is added to the report.
            DataSet pDS = DataStore.CreateParetoTableSet("SE Name", 10);
            if (pDS.Tables.Count > 0) {
                reportBuilder.AddParetoTables(pDS);
                MessageBox.Show("Added pareto tables", "Msg", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                this.statusLabel.Text = "Added pareto tables";
            }
            else {
                MessageBox.Show("No data can be show in pareto tables", "Warning",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        #endregion

        #region Panel_Image_1 related

        private void OnAddImageClick(object sender, EventArgs e) {
            // Inserts the logo picture box's image file as a single picture; the status label then
            // shows only that file's name.
            reportBuilder.AddPictrures(new string[] { this.LogoPictureBox.ImageLocation }, null, false);
            statusLabel.Text = Path.GetFileName(LogoPictureBox.ImageLocation) + " insert finished.";
        }

        #endregion

        #region Panel_Dataloigc related

        /// <summary>
        /// Add all images to the report in one shot.
        /// </summary>
        private void CollectPanelImages(object sender, DoWorkEventArgs e) {
            FlowLayoutPanel fl = null;
            // The value of ErrorCount selects which flow panel's pictures are collected; any value
            // outside 6 through 10 leaves fl null and nothing is added.
            switch (ErrorCount) {
                case 6:
                    fl = chartFlowPanel;
                    break;
                case 7:
                    fl = limitFlowPanel;
                    break;
                case 8:
                    fl = scatterPanel;
                    break;
                case 9:
                    fl = variabilityPanel;
                    break;
                case 10:
                    fl = exportFlowPanel;
                    break;
                default:
                    break;
            }
            if (fl != null) {
                int cnt = 0;
                // ColumnNames is replaced with a new list of image paths, which
                // OnImageWorkCompleted reads to report how many were added.
                ColumnNames = new List<string>();
                foreach (Control ctrl in fl.Controls) {
                    // Every control in the panel is cast to PictureBox, so the panel must hold
                    // picture boxes only. Just accessible boxes whose ImageLocation names an
                    // existing file are kept.
                    PictureBox pb = (PictureBox)ctrl;
                    if (pb.IsAccessible) {
                        if (File.Exists(pb.ImageLocation)) {
                            ColumnNames.Add(pb.ImageLocation);
                        }
                    }
                }
                foreach (string pic in ColumnNames) {
                    reportBuilder.AddPictrures(new string[] { pic }, null, false);
                    cnt++;
                    // Progress is the share of images added so far: with 4 images the calls report
                    // 25, 50, 75 and 100. The division sits inside the loop, so an empty list
                    // never divides by zero.
                    FileExtractWorker.ReportProgress(cnt * 100 / ColumnNames.Count); // this will trigger ProgressChanged event of FileExtractWorker
                }
            }
        }

        /// <summary>
        /// Monitor the progress of this.FileExtractWorker.
        /// </summary>
        private void OnImageProgressChanged(object sender, ProgressChangedEventArgs e) {
            // The value is the 0 to 100 percent passed to ReportProgress by CollectPanelImages.
            progressBar.Value = e.ProgressPercentage;
        }

        private void OnBuildCapabilityClick(object sender, EventArgs e) {
            if (SourceDataSet != null && SourceDataSet.Tables.Count > 0) {
                DataSet dsSTD = new DataSet();
                foreach (DataTable dt in SourceDataSet.Tables) {
                    // The empty filter keeps every row; sorting is by OP_GROUP, then by the first
                    // column, and the sorted copy becomes the capability table.
                    DataRow[] rows = dt.Select("", "OP_GROUP, " + dt.Columns[0].ColumnName);
                    if (rows.Length > 0) {
                        DataTable dtSTD = rows.CopyToDataTable();
                        // When the first cell of the sorted copy is null or empty, the whole first
                        // column is dropped.
                        if (dtSTD.Rows.Count > 0 && (dtSTD.Rows[0][0] == DBNull.Value || string.IsNullOrEmpty(dtSTD.Rows[0][0].ToString()))) {
                            dtSTD.Columns.RemoveAt(0);
                        }
                        // Removes a column named by a string-table entry and the OP_GROUP, STDEV
                        // and MINIMUM columns, then renames COUNT, LOWER and UPPER to Sample, LSL
                        // and USL; each of these columns must exist in every source table.
                        dtSTD.Columns.Remove(dtSTD.Columns[StringTable.StringTable.Lookup(15704)]);
                        dtSTD.Columns.Remove(dtSTD.Columns["OP_GROUP"]);
                        dtSTD.Columns.Remove(dtSTD.Columns["STDEV"]);
                        dtSTD.Columns.Remove(dtSTD.Columns["MINIMUM"]);
                        dtSTD.Columns["COUNT"].ColumnName = "Sample";
                        dtSTD.Columns["LOWER"].ColumnName = "LSL";
                        dtSTD.Columns["UPPER"].ColumnName = "USL";
                        dsSTD.Tables.Add(dtSTD);
                    }
                }
                // All tables go in as one set; source tables with no rows are left out of it.
                reportBuilder.AddCapabilityTables(dsSTD);
                MessageBox.Show("Added Std Tables", "Msg", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                this.statusLabel.Text = "Added Std Tables";
            }
            else {
                MessageBox.Show("No data can be show in std tables", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning );
                this.statusLabel.Text = "No data can be show in std tables";
            }
        }

        private void OnStartImageWorker(object sender, EventArgs e) {
            // Shows and zeroes the progress bar before the worker starts; OnImageWorkCompleted
            // hides it again.
            progressBar.Visible = true;
            progressBar.Value = 0;
            statusLabel.Text = "Adding Images to the ppt report...";
            // Starts FileExtractWorker's DoWork work on another thread, so this handler returns at
            // once.
            FileExtractWorker.RunWorkerAsync(); // do the job on another thread
        }

        private void OnImageWorkCompleted(object sender, RunWorkerCompletedEventArgs e) {
            progressBar.Visible = false;
            // Reads ColumnNames as left by CollectPanelImages; an empty list means no existing
            // image file was found, and a warning is shown.
            if (ColumnNames.Count > 0) {
                statusLabel.Text = ColumnNames.Count.ToString() + " images had been added.";
            }
            else {
                MessageBox.Show("No images can be inserted.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        #endregion

        #region Panel 1 : Report Format Setting

        private void OnTestFailCountClick(object sender, EventArgs e) {
            // Counts are added only once: an empty TestFailCountDict triggers the update for
            // CurrentRawTableIndex, while a filled one shows a warning instead.
            if (DataStore.TestFailCountDict.Count == 0) {
                DataStore.UpdateTestFailCountDict(CurrentRawTableIndex);

                foreach (int testIndex in DataStore.TestFailCountDict.Keys) {
                    // Test index 0 maps to grid column PartInfoColumnCnt; each header gains a
                    // second line such as "Count: 3".
                    DataGridViewColumn dgvColumn = rawDataGrid.Columns[testIndex + PartInfoColumnCnt];
                    dgvColumn.HeaderText = dgvColumn.HeaderText + "\nCount: " + DataStore.TestFailCountDict[testIndex];
                }
                MessageBox.Show("Pareto Updated", "MSG", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else {
                MessageBox.Show("Data Already Updated", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        #endregion

        #region Panel 2 : Image Processing

        private void OnSaveReportClick(object sender, EventArgs e) {
            if (reportBuilder != null) {
                // The report file is named from the current time down to the second, in the
                // yyyyMMddHHmmss pattern, inside the startup folder.
                reportBuilder.ReportFile = Application.StartupPath + @"\" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".doc";
                statusLabel.Text = "Appending images to report...";
                // DoEvents lets the status text repaint before the blocking Save call.
                Application.DoEvents();
                reportBuilder.Save();
                if (AppConfig.ReportFormat == ReportFormats.Word) {
                    statusLabel.Text = "Now Generating: " + reportBuilder.ReportFile;
                    Process.Start(reportBuilder.ReportFile);
                }
                else { //convert word to pdf file
                    Dalderen.Word2Pdf word2Pdf = new Dalderen.Word2Pdf();
                    // Conversion is attempted only when WordVersion is at least 4; otherwise a
                    // warning is shown and the .doc is opened as is.
                    if (word2Pdf.WordVersion != 0 && (word2Pdf.WordVersion >= 4)) {
                        string docfilename = reportBuilder.ReportFile;
                        // The PDF is written beside the .doc under the same name with the
                        // extension swapped.
                        string pdffilename = docfilename.Replace(@".doc", @".pdf");
                        try {
                            statusLabel.Text = "Converting Report to Pdf...";
                            Application.DoEvents();
                            word2Pdf.WordToPDF(docfilename, pdffilename);
                            statusLabel.Text = "Now Generating: " + pdffilename;
                            Process.Start(pdffilename);
                        }
                        catch (Exception ex) {
                            // A failed conversion shows the full exception text; the saved .doc
                            // remains and is not opened.
                            MessageBox.Show(ex.ToString(), "Word2Pdf", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                    }
                    else {
                        MessageBox.Show("No Office Software Found, Unable to convert automatically",
                            "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning );
                        statusLabel.Text = "Now Generating: " + reportBuilder.ReportFile;
                        Process.Start(reportBuilder.ReportFile);
                    }
                }
            }
            else {
                MessageBox.Show("This Application is reloaded.\nFailed to Find old reporter. (>_<)+\nAborting...",
                    "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            // Whether or not a report was saved, the old builder is disposed and a new one
            // started, so each save leaves a fresh report with header, title and lot list ready.
            statusLabel.Text = "Now ready for another report.";
            Application.DoEvents();
            reportBuilder?.Dispose();
            string newPath = Application.StartupPath + @"\" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".doc";
            reportBuilder = new ExportUtil.ReportBuilder(newPath);
            reportBuilder.AddHeaderFooter(CurrentVersion);
            reportBuilder.AddTitle("MFI Image Processing Report");
            List<string> texts = new List<string>();
            // Each LOT value from DataStore.LotInfoTable becomes a line of the LOT Detail block.
            foreach (DataRow dr in DataStore.LotInfoTable.Rows) {
                texts.Add(dr["LOT"].ToString());
            }
            reportBuilder.AddTextBlock("LOT Detail", texts);
            statusLabel.Text = "Report Initialized & Ready to Export.";
        }

        /// <summary>
        /// Repeats the set-up from the end of OnSaveReportClick without saving, so anything added
        /// to the current report is discarded; it also confirms with a message box.
        /// </summary>
        private void OnResetReportClick(object sender, EventArgs e) {
            statusLabel.Text = "Now ready for another report.";
            Application.DoEvents();
            reportBuilder?.Dispose();
            string newPath = Application.StartupPath + @"\" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".doc";
            reportBuilder = new ExportUtil.ReportBuilder(newPath);
            reportBuilder.AddHeaderFooter(CurrentVersion);
            reportBuilder.AddTitle("MFI Image Processing Report");
            List<string> texts = new List<string>();
            foreach (DataRow dr in DataStore.LotInfoTable.Rows) {
                texts.Add(dr["LOT"].ToString());
            }
            reportBuilder.AddTextBlock("LOT Detail", texts);
            MessageBox.Show("Report Initialized & Ready to Export.", "Report", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            statusLabel.Text = "Report Initialized & Ready to Export.";
        }

        #endregion

        #region BU, LOT , TestID relative

        private void OnFilterChanged(object sender, EventArgs e) {
            // SelectedValue is read with ToString, so the first box needs a selection; an empty or
            // whitespace value disables the second box.
            string bu = firstSeparatorBox.SelectedValue.ToString().Trim();
            if (string.IsNullOrEmpty(bu)) {
                secondSeparatorBox.Enabled = false;
            }
            else {
                secondSeparatorBox.Enabled = true;
                // The second box lists a string-table entry first, then the first box's items
                // minus the chosen one; Remove drops only the first item equal to it.
                List<string> comboItems = new List<string>() { StringTable.StringTable.Lookup(60134) };
                foreach(object i in firstSeparatorBox.Items) {
                    comboItems.Add(i.ToString().Trim());
                }
                comboItems.Remove(bu);
                secondSeparatorBox.DataSource = comboItems;
            }
        }

        #endregion

    }
}
