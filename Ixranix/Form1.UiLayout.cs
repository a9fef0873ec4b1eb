/*
 * Manages the main form's state around loading lot data: it opens files into DataStore, binds the
 * lot table to LotGrid, and switches groups of toolbar and menu controls on or off for each stage.
 * Each loader follows the same order: tear down the old data, open the new files, bind and style
 * the grid, clear cached result sets, then set tooltips. Dropped files go through RunConverter,
 * and file lists go through OpenFile; a failure on one file raises the matching finished handler
 * and the loop moves on. The grid helpers hide, lock or unlock columns by fixed index, so each
 * target grid must have at least the highest index used.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Ixranix
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Loads the given files into DataStore and shows the result in LotGrid.
        /// DataStore.OpenFiles returning false counts as success here: the grid is bound and
        /// styled, and the tables and sets cached from the previous lot are cleared. A true return
        /// shows DataStore.ErrorMsg in the status label and disables the lot controls. If DataStore
        /// is null, nothing is loaded and the status message is also shown in a message box. In
        /// every case where DataStore exists, the first tab is selected at the end.
        /// </summary>
        private void LoadLotData(string[] files)
        {
            if (DataStore == null)
            {
                statusLabel.Text = LocalizedStrings.StringLookup.Lookup(45872);
                MessageBox.Show(statusLabel.Text);
            }
            else
            {
                // Clears the previously loaded data before the new files are opened.
                DataStore.TearDown();
                statusLabel.Text = LocalizedStrings.StringLookup.Lookup(46912);
                // This is a negated test, so the success branch runs only when OpenFiles returns
                // false.
                if (!DataStore.OpenFiles(files, true, true, false))
                {
                    LotGrid.DataSource = DataStore.LotInfoTable;
                    LotGrid.Refresh();
                    // Styling has to come after binding, because StyleLotGrid indexes columns that
                    // are generated from LotInfoTable.
                    StyleLotGrid(LotGrid);
                    IsDataLoaded = true;
                    SetLotControlsEnabled(IsDataLoaded);
                    // Once a lot is loaded, the analysis menu and toolbar items stay off.
                    // SetViewMode(true) is one of the calls that turns them back on.
                    SetMenuEnabled(false);
                    ToolbarRefresh.Enabled = true;
                    ExtractStatus = false;
                    SetLowerPanelVisible(false);
                    // These result sets were built from the previous lot, so they are set to null
                    // and rebuilt on demand rather than shown as stale data.
                    binSummarySet = null;
                    reportDataSet = null;
                    exportDataSet = null;
                    CurrentRawdataTable = null;
                    CurrentTestInfoTable = null;
                    // Copies the text of column 44 into the tooltips of cells 1 through 6. Every
                    // row therefore needs a non-null value at index 44.
                    foreach (DataGridViewRow row in LotGrid.Rows)
                    {
                        row.Cells[1].ToolTipText = row.Cells[44].Value.ToString();
                        row.Cells[2].ToolTipText = row.Cells[44].Value.ToString();
                        row.Cells[3].ToolTipText = row.Cells[44].Value.ToString();
                        row.Cells[4].ToolTipText = row.Cells[44].Value.ToString();
                        row.Cells[5].ToolTipText = row.Cells[44].Value.ToString();
                        row.Cells[6].ToolTipText = row.Cells[44].Value.ToString();
                    }
                    statusLabel.Text = LocalizedStrings.StringLookup.Lookup(46966);
                }
                else
                {
                    // On failure the refresh button is disabled and IsDataLoaded is set to false,
                    // so SetLotControlsEnabled turns the lot controls off.
                    statusLabel.Text = DataStore.ErrorMsg;
                    IsDataLoaded = false;
                    ToolbarRefresh.Enabled = false;
                    SetLotControlsEnabled(IsDataLoaded);
                }
                MainTabs.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Follows the same sequence as LoadLotData, but opens the files through
        /// DataStore.Syrovio_OpenFiles. The success test is the same: the call must return false.
        /// </summary>
        private void LoadSyrovioLotData(string[] files)
        {
            if (DataStore == null)
            {
                statusLabel.Text = LocalizedStrings.StringLookup.Lookup(45872);
                MessageBox.Show(statusLabel.Text);
            }
            else
            {
                DataStore.TearDown();
                statusLabel.Text = LocalizedStrings.StringLookup.Lookup(46912);
                // As in LoadLotData, a false return is treated as success.
                if (!DataStore.Syrovio_OpenFiles(files, true, true, false))
                {
                    LotGrid.DataSource = DataStore.LotInfoTable;
                    LotGrid.Refresh();
                    StyleLotGrid(LotGrid);
                    IsDataLoaded = true;
                    SetLotControlsEnabled(IsDataLoaded);
                    SetMenuEnabled(false);
                    ToolbarRefresh.Enabled = true;
                    ExtractStatus = false;
                    SetLowerPanelVisible(false);
                    binSummarySet = null;
                    reportDataSet = null;
                    exportDataSet = null;
                    CurrentRawdataTable = null;
                    CurrentTestInfoTable = null;
                    // Uses the same tooltip rule as LoadLotData: cells 1 through 6 get the text of
                    // column 44.
                    foreach (DataGridViewRow row in LotGrid.Rows)
                    {
                        row.Cells[1].ToolTipText = row.Cells[44].Value.ToString();
                        row.Cells[2].ToolTipText = row.Cells[44].Value.ToString();
                        row.Cells[3].ToolTipText = row.Cells[44].Value.ToString();
                        row.Cells[4].ToolTipText = row.Cells[44].Value.ToString();
                        row.Cells[5].ToolTipText = row.Cells[44].Value.ToString();
                        row.Cells[6].ToolTipText = row.Cells[44].Value.ToString();
                    }
                    statusLabel.Text = LocalizedStrings.StringLookup.Lookup(46966);
                }
                else
                {
                    statusLabel.Text = DataStore.ErrorMsg;
                    IsDataLoaded = false;
                    ToolbarRefresh.Enabled = false;
                    SetLotControlsEnabled(IsDataLoaded);
                }
                MainTabs.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Calls OpenFile on each path in order. The export and find menu items are disabled on
        /// every pass. If OpenFile throws, the exception is swallowed and OnReportFinished is
        /// raised, so the loop still moves on to the next file.
        /// </summary>
        private void ProcessFileList(string[] files)
        {
            foreach (string file in files)
            {
                exportMenuItem.Enabled = false;
                findMenuItem.Enabled = false;
                try
                {
                    // The counter goes up before OpenFile runs, so failed files are counted too.
                    // For example, three files with one failure still add 3.
                    ProcessedCount++;
                    statusLabel.Text = LocalizedStrings.StringLookup.Lookup(79574);
                    OpenFile(file);
                }
                catch (Exception)
                {
                    OnReportFinished(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Stores the dropped paths and sends each one that exists on disk to RunConverter. The
        /// boolean argument is true only when the upper-cased extension matches the looked-up
        /// string. Paths that do not exist are skipped without a message and are not counted. For
        /// example, four paths with three present leave MatchedFileCount at 3. An exception from
        /// RunConverter raises OnConvertFinished, and the loop continues.
        /// </summary>
        private void ProcessDroppedFiles(string[] files)
        {
            openToolButton.Enabled = false;
            ToolbarSave.Enabled = false;
            // InputFiles holds the same array object as files. Any element that RunConverter
            // rewrites through ref is therefore also changed in the caller's array.
            InputFiles = files;
            MatchedFileCount = 0;
            CurrentTabIndex = 0;
            for (int i = 0; i < InputFiles.Length; i++)
            {
                if (File.Exists(InputFiles[i]))
                {
                    statusLabel.Text = LocalizedStrings.StringLookup.Lookup(79642);
                    MatchedFileCount++;
                    // The extension is upper-cased, so its case in the file name does not affect
                    // which branch is taken.
                    if (Path.GetExtension(InputFiles[i]).ToUpper() == LocalizedStrings.StringLookup.Lookup(418))
                    {
                        try
                        {
                            // The array element is passed by ref, so RunConverter can replace the
                            // stored path in place.
                            RunConverter(ref InputFiles[i], true);
                        }
                        catch (Exception)
                        {
                            OnConvertFinished(this, new EventArgs());
                        }
                    }
                    else
                    {
                        try
                        {
                            // This is the same call with the flag set to false, used for every
                            // extension that does not match.
                            RunConverter(ref InputFiles[i], false);
                        }
                        catch (Exception)
                        {
                            OnConvertFinished(this, new EventArgs());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Switches the whole toolbar, the tab control and the loading and filter items together.
        /// pasteMenuItem is also set by SetMenuEnabled, so whichever of the two runs last decides
        /// its state.
        /// </summary>
        private void SetToolbarEnabled(bool enabled)
        {
            ToolBar.Enabled = enabled;
            loadMenuItem.Enabled = enabled;
            updateMenuItem.Enabled = enabled;
            recentMenuItem.Enabled = enabled;
            MenuExport.Enabled = enabled;
            filterApplyMenuItem.Enabled = enabled;
            pasteMenuItem.Enabled = enabled;
            MainTabs.Enabled = enabled;
        }

        /// <summary>
        /// Turns the analysis, filter, export, chart and report controls on or off together.
        /// windowMenuItem and exportToolMenuItem are also set by SetViewMode, which calls this
        /// method after setting them; both calls receive the same value.
        /// </summary>
        private void SetMenuEnabled(bool enabled)
        {
            checkUpdateMenuItem.Enabled = enabled;
            pasteMenuItem.Enabled = enabled;
            filterResetMenuItem.Enabled = enabled;
            filterDeleteMenuItem.Enabled = enabled;
            exportSplitButton.Enabled = enabled;
            splitMenuItem.Enabled = enabled;
            filterDeleteMenuItem.Enabled = enabled;
            filterResetMenuItem.Enabled = enabled;
            filterClearMenuItem.Enabled = enabled;
            filterEditMenuItem.Enabled = enabled;
            exportToolMenuItem.Enabled = enabled;
            windowMenuItem.Enabled = enabled;
            runToolButton.Enabled = enabled;
            reportToolButton.Enabled = enabled;
            zoomInToolButton.Enabled = enabled;
            refreshToolButton.Enabled = enabled;
            zoomOutToolButton.Enabled = enabled;
            selectAllToolButton.Enabled = enabled;
            fitToolButton.Enabled = enabled;
            gridSplitButton.Enabled = enabled;
            backupMenuItem.Enabled = enabled;
            compareMenuItem.Enabled = enabled;
            restoreMenuItem.Enabled = enabled;
            mergeMenuItem.Enabled = enabled;
            languageMenuItem.Enabled = enabled;
            themeMenuItem.Enabled = enabled;
            reportsMenuItem.Enabled = enabled;
            summaryMenuItem.Enabled = enabled;
            stopToolButton.Enabled = enabled;
            printPreviewMenuItem.Enabled = enabled;
            pageSetupMenuItem.Enabled = enabled;
            chartSplitButton.Enabled = enabled;
            chartZoomMenuItem.Enabled = enabled;
        }

        /// <summary>
        /// Both loaders pass IsDataLoaded here, so these controls follow whether the most recent
        /// load succeeded.
        /// </summary>
        private void SetLotControlsEnabled(bool enabled)
        {
            helpToolButton.Enabled = enabled;
            selectAllMenuItem.Enabled = enabled;
            redoToolButton.Enabled = enabled;
            helpAboutMenuItem.Enabled = enabled;
            gridToolButton.Enabled = enabled;
            aboutToolButton.Enabled = enabled;
            clearMenuItem.Enabled = enabled;
        }

        /// <summary>
        /// Shows or hides the time, progress and progress-bar indicators. statusLabel is kept
        /// visible either way.
        /// </summary>
        private void SetInfoLabelsVisible(bool visible)
        {
            timeStatusLabel.Visible = visible;
            StatusProgress.Visible = visible;
            progressBar.Visible = visible;
            statusLabel.Visible = true;
            // Showing the indicators clears their text, including the status label, so values from
            // an earlier run are not displayed.
            if (visible)
            {
                timeStatusLabel.Text = "";
                StatusProgress.Text = "";
                statusLabel.Text = "";
            }
        }

        /// <summary>
        /// Whatever value enabled has, the info labels are hidden, because SetInfoLabelsVisible is
        /// called with false.
        /// </summary>
        private void SetRunButtonsEnabled(bool enabled)
        {
            MenuReport.Enabled = enabled;
            ToolbarRefresh.Enabled = enabled;
            SetInfoLabelsVisible(false);
        }

        /// <summary>
        /// Switches the form between its interactive state (true) and its busy state (false). The
        /// print button is inverted, so it is enabled only while the other controls are off. The
        /// info labels are shown only in the busy state. The method then cascades to SetMenuEnabled
        /// and SetSidePanelEnabled, and it reattaches the extra tabs whichever state is chosen.
        /// </summary>
        private void SetViewMode(bool enabled)
        {
            printToolButton.Enabled = !enabled;
            ToolbarRefresh.Enabled = enabled;
            MenuReport.Enabled = enabled;
            findToolButton.Enabled = enabled;
            filterApplyMenuItem.Enabled = enabled;
            propertiesMenuItem.Enabled = enabled;
            previewToolButton.Enabled = enabled;
            zoomMenuItem.Enabled = enabled;
            filterHelpMenuItem.Enabled = enabled;
            helpContentsMenuItem.Enabled = enabled;
            windowMenuItem.Enabled = enabled;
            exportToolMenuItem.Enabled = enabled;
            pasteToolButton.Enabled = enabled;
            undoMenuItem.Enabled = enabled;
            undoToolButton.Enabled = enabled;
            redoMenuItem.Enabled = enabled;
            selectAllMenuItemAlt.Enabled = enabled;
            selectFilterMenuItem.Enabled = enabled;
            selectClearMenuItem.Enabled = enabled;
            selectRangeMenuItem.Enabled = enabled;
            selectInvertMenuItem.Enabled = enabled;
            selectNoneMenuItem.Enabled = enabled;
            SetInfoLabelsVisible(!enabled);
            SetMenuEnabled(enabled);
            SetSidePanelEnabled(enabled);
            // Reattaching sets Parent on every entry of TabPages. Each entry must already hold a
            // page, as stored by an earlier call with false.
            SetExtraTabsAttached(true);
        }

        /// <summary>
        /// Along with the buttons, the report selector combo is shown or hidden to match.
        /// </summary>
        private void SetSidePanelEnabled(bool enabled)
        {
            detailToolButton.Enabled = enabled;
            copyToolButton.Enabled = enabled;
            importMenuItem.Enabled = enabled;
            showLegendMenuItem.Enabled = enabled;
            treeToolButton.Enabled = enabled;
            reportIndexCombo.Visible = enabled;
        }

        /// <summary>
        /// Detaching removes the page at index 1 ten times. Each removal moves the next page into
        /// index 1, so the original pages 1 through 10 are saved in order into TabPages[0..9]. This
        /// requires at least 11 tabs. Reattaching sets each saved page's Parent back to MainTabs,
        /// which adds it again in saved order.
        /// </summary>
        private void SetExtraTabsAttached(bool attached)
        {
            if (!attached)
            {
                for (int i = 0; i < 10; i++)
                {
                    TabPages[i] = MainTabs.TabPages[1];
                    MainTabs.TabPages[1].Parent = null;
                }
            }
            else
            {
                for (int i = 0; i < TabPages.Length; i++)
                {
                    TabPages[i].Parent = MainTabs;
                }
            }
        }

        private void SetDialogInitialDirectory(string path)
        {
            // The argument is a file path. Only its directory is used, and the same folder becomes
            // the starting location for the import, export and folder dialogs.
            path = Path.GetDirectoryName(path);
            ImportFileDialog.InitialDirectory = path;
            ExportFileDialog.InitialDirectory = path;
            folderDialog.SelectedPath = path;
        }

        /// <summary>
        /// Lists every table name in dataSet and selects the first one, so the set needs at least
        /// one table. Width is 9 pixels per character. For the combo whose Name matches the
        /// looked-up string, the longest name sets the width: tables named "Bins" and "Summary"
        /// give 7 × 9 = 63. For any other combo, the selected first name sets both the width and
        /// the drop-down width: "Bins" gives 36.
        /// </summary>
        private void FillTableComboBox(ToolStripComboBox combo, DataSet dataSet)
        {
            int maxLength = 0;
            combo.Items.Clear();
            for (int i = 0; i < dataSet.Tables.Count; i++)
            {
                combo.Items.Add(dataSet.Tables[i].TableName);
                if (maxLength < dataSet.Tables[i].TableName.Length)
                {
                    maxLength = dataSet.Tables[i].TableName.Length;
                }
            }
            combo.SelectedIndex = 0;
            if (combo.Name == LocalizedStrings.StringLookup.Lookup(78116))
            {
                combo.Width = maxLength * 9;
            }
            else
            {
                combo.Width = combo.SelectedItem.ToString().Length * 9;
                combo.DropDownWidth = combo.SelectedItem.ToString().Length * 9;
            }
        }

        /// <summary>
        /// Binds combo to a two-column table of distinct entries. A row is kept only if its value
        /// in the second (display) column has not been seen yet, so the first occurrence wins. For
        /// example, rows (1,"A"), (2,"A"), (3,"B") become (1,"A"), (3,"B"). Both values are stored
        /// as strings. The first column becomes ValueMember and the second becomes DisplayMember. A
        /// null or empty table shows a message box and leaves combo unbound.
        /// </summary>
        private void BindDistinctItems(ComboBox combo, DataTable table)
        {
            // Clearing the data source first removes the old binding, including on the empty-table
            // path.
            combo.DataSource = null;
            if (table != null && table.Rows.Count > 0)
            {
                // Holds the raw display values already added. ArrayList.Contains compares with
                // Equals by a linear scan, so the work grows with the square of the row count.
                ArrayList seen = new ArrayList();
                DataTable items = new DataTable();
                items.Columns.Add(LocalizedStrings.StringLookup.Lookup(806), Type.GetTypeFromHandle(ResourceHolder.ResourceTypeHolder.GetTypeHandle(16777225)));
                items.Columns.Add(LocalizedStrings.StringLookup.Lookup(790), Type.GetTypeFromHandle(ResourceHolder.ResourceTypeHolder.GetTypeHandle(16777225)));
                foreach (DataRow row in table.Rows)
                {
                    if (!seen.Contains(row[LocalizedStrings.StringLookup.Lookup(790)]))
                    {
                        items.Rows.Add(new object[]
                        {
                            row[LocalizedStrings.StringLookup.Lookup(806)].ToString(),
                            row[LocalizedStrings.StringLookup.Lookup(790)].ToString()
                        });
                        // The original cell object is recorded, not its string form, so the
                        // duplicate check compares the raw values.
                        seen.Add(row[LocalizedStrings.StringLookup.Lookup(790)]);
                    }
                }
                combo.DataSource = items;
                combo.ValueMember = LocalizedStrings.StringLookup.Lookup(806);
                combo.DisplayMember = LocalizedStrings.StringLookup.Lookup(790);
            }
            else
            {
                MessageBox.Show(LocalizedStrings.StringLookup.Lookup(79742), LocalizedStrings.StringLookup.Lookup(12650), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Adds the keys in Hashtable enumeration order, which does not follow insertion order, and
        /// then selects the last one. An empty table leaves the combo with nothing selected,
        /// because Count - 1 is -1.
        /// </summary>
        private void FillKeyComboBox(ToolStripComboBox combo, Hashtable table)
        {
            combo.Items.Clear();
            combo.AutoSize = true;
            foreach (object key in table.Keys)
            {
                combo.Items.Add(key);
            }
            combo.SelectedIndex = combo.Items.Count - 1;
        }

        private void FillStringComboBox(ToolStripComboBox combo, string[] values)
        {
            combo.Items.Clear();
            foreach (string value in values)
            {
                combo.Items.Add(value);
            }
            // The first value is selected only when values is non-empty.
            if (values.Length != 0)
            {
                combo.SelectedItem = combo.Items[0];
            }
        }

        /// <summary>
        /// First makes every column of grid read-only on a light grey background. Then a fixed set
        /// of LotGrid columns is made editable on white, and column 1's header is drawn in bold.
        /// Finally, columns 0 and 45 through 50 of grid are hidden. The editable set is indexed on
        /// LotGrid and the hidden set on grid; the callers in this file pass LotGrid, so both refer
        /// to the same control. The grid needs at least 51 columns.
        /// </summary>
        private void StyleLotGrid(DataGridView grid)
        {
            if (grid != null)
            {
                foreach (DataGridViewColumn column in grid.Columns)
                {
                    column.ReadOnly = true;
                    column.DefaultCellStyle.BackColor = Color.FromArgb(240, 240, 240);
                }
            }
            // The guard only checks that some columns exist, but the indexes below go up to 50.
            if (LotGrid.Columns.Count > 0)
            {
                LotGrid.Columns[1].ReadOnly = false;
                LotGrid.Columns[1].DefaultCellStyle.BackColor = Color.White;
                LotGrid.Columns[1].HeaderCell.Style.Font = new Font(LocalizedStrings.StringLookup.Lookup(3542), 10f, FontStyle.Bold);
                LotGrid.Columns[5].ReadOnly = false;
                LotGrid.Columns[5].DefaultCellStyle.BackColor = Color.White;
                LotGrid.Columns[6].ReadOnly = false;
                LotGrid.Columns[6].DefaultCellStyle.BackColor = Color.White;
                LotGrid.Columns[7].ReadOnly = false;
                LotGrid.Columns[7].DefaultCellStyle.BackColor = Color.White;
                LotGrid.Columns[9].ReadOnly = false;
                LotGrid.Columns[9].DefaultCellStyle.BackColor = Color.White;
                LotGrid.Columns[10].ReadOnly = false;
                LotGrid.Columns[10].DefaultCellStyle.BackColor = Color.White;
                LotGrid.Columns[11].ReadOnly = false;
                LotGrid.Columns[11].DefaultCellStyle.BackColor = Color.White;
                LotGrid.Columns[13].ReadOnly = false;
                LotGrid.Columns[13].DefaultCellStyle.BackColor = Color.White;
                LotGrid.Columns[15].ReadOnly = false;
                LotGrid.Columns[15].DefaultCellStyle.BackColor = Color.White;
                LotGrid.Columns[16].ReadOnly = false;
                LotGrid.Columns[16].DefaultCellStyle.BackColor = Color.White;
                LotGrid.Columns[19].ReadOnly = false;
                LotGrid.Columns[19].DefaultCellStyle.BackColor = Color.White;
                LotGrid.Columns[20].ReadOnly = false;
                LotGrid.Columns[20].DefaultCellStyle.BackColor = Color.White;
                LotGrid.Columns[24].ReadOnly = false;
                LotGrid.Columns[24].DefaultCellStyle.BackColor = Color.White;
                LotGrid.Columns[26].ReadOnly = false;
                LotGrid.Columns[26].DefaultCellStyle.BackColor = Color.White;
                LotGrid.Columns[27].ReadOnly = false;
                LotGrid.Columns[27].DefaultCellStyle.BackColor = Color.White;
                LotGrid.Columns[28].ReadOnly = false;
                LotGrid.Columns[28].DefaultCellStyle.BackColor = Color.White;
                LotGrid.Columns[32].ReadOnly = false;
                LotGrid.Columns[32].DefaultCellStyle.BackColor = Color.White;
                LotGrid.Columns[33].ReadOnly = false;
                LotGrid.Columns[33].DefaultCellStyle.BackColor = Color.White;
                LotGrid.Columns[36].ReadOnly = false;
                LotGrid.Columns[36].DefaultCellStyle.BackColor = Color.White;
                // Column 0 and columns 45 through 50 are kept in the data source but hidden from
                // view.
                grid.Columns[0].Visible = false;
                grid.Columns[45].Visible = false;
                grid.Columns[46].Visible = false;
                grid.Columns[47].Visible = false;
                grid.Columns[48].Visible = false;
                grid.Columns[49].Visible = false;
                grid.Columns[50].Visible = false;
            }
        }

        /// <summary>
        /// Adds up Width for every column, including hidden ones, because hidden columns keep their
        /// width.
        /// </summary>
        private int GetTotalColumnWidth(DataGridView grid)
        {
            int total = 0;
            for (int i = 0; i < grid.Columns.Count; i++)
            {
                total += grid.Columns[i].Width;
            }
            return total;
        }

        /// <summary>
        /// statsGrid is made read-only on grey, with column 0 and columns 17 through 20 hidden. It
        /// needs at least 21 columns.
        /// </summary>
        private void StyleOutputGrid()
        {
            foreach (DataGridViewColumn column in statsGrid.Columns)
            {
                column.ReadOnly = true;
                column.DefaultCellStyle.BackColor = Color.FromArgb(240, 240, 240);
            }
            statsGrid.Columns[0].Visible = false;
            statsGrid.Columns[17].Visible = false;
            statsGrid.Columns[18].Visible = false;
            statsGrid.Columns[19].Visible = false;
            statsGrid.Columns[20].Visible = false;
        }

        /// <summary>
        /// Clears grid and builds text columns by hand from table. Columns before PartInfoColumnCnt
        /// use their own names as headers. Each later column name is parsed as a test number, and
        /// its header is built from that test's attributes for the report chosen in
        /// reportIndexCombo. DataPropertyName keeps the original name so binding still works. The
        /// first three columns are then hidden, and ApplyColumnVisibility is applied to
        /// rawDataGrid.
        /// </summary>
        private void BuildGridColumns(DataGridView grid, DataTable table)
        {
            grid.Columns.Clear();
            grid.AutoGenerateColumns = false;
            if (ShowTips)
            {
                ShowTips = false;
            }
            int columnCount = table.Columns.Count;
            // DataGridView rejects a total FillWeight above 65535. Spreading 65000 evenly keeps
            // the sum under that limit; for example, 130 columns get a weight of 500 each.
            float fillWeight = 65000f / columnCount;
            // For tables wider than 500 columns, HandleWideTable is called and only RowLimit * 2
            // columns are built. The weight is then recomputed for that smaller count.
            if (table.Columns.Count > 500)
            {
                HandleWideTable();
                // Unsubscribing before subscribing keeps a single paint handler attached when the
                // grid is rebuilt more than once.
                grid.Paint -= ScrollGridToMiddleOnPaint;
                grid.Paint += ScrollGridToMiddleOnPaint;
                columnCount = RowLimit * 2;
                fillWeight = 65000f / columnCount;
            }
            for (int i = 0; i < columnCount; i++)
            {
                DataGridViewColumn column = new DataGridViewTextBoxColumn();
                string columnName = table.Columns[i].ColumnName;
                if (i < PartInfoColumnCnt)
                {
                    column.HeaderText = columnName;
                }
                else
                {
                    // The looked-up prefix is removed and the remainder is parsed. A name that is
                    // not numeric after this makes int.Parse throw.
                    int testNumber = int.Parse(columnName.Trim().Replace(LocalizedStrings.StringLookup.Lookup(836), ""));
                    Hashtable attributes = DataStore.GetTestAttributesByNum(testNumber, reportIndexCombo.SelectedIndex);
                    // A missing attribute gives null through ?., and string concatenation treats
                    // null as empty, so the header still builds with a blank slot.
                    column.HeaderText = LocalizedStrings.StringLookup.Lookup(836) + attributes[LocalizedStrings.StringLookup.Lookup(506)]?.ToString() + LocalizedStrings.StringLookup.Lookup(16296) + attributes[LocalizedStrings.StringLookup.Lookup(526)]?.ToString() + LocalizedStrings.StringLookup.Lookup(10120);
                    column.HeaderText = column.HeaderText + LocalizedStrings.StringLookup.Lookup(43850) + attributes[LocalizedStrings.StringLookup.Lookup(586)]?.ToString() + LocalizedStrings.StringLookup.Lookup(10120);
                    column.HeaderText = column.HeaderText + LocalizedStrings.StringLookup.Lookup(43870) + attributes[LocalizedStrings.StringLookup.Lookup(566)]?.ToString() + LocalizedStrings.StringLookup.Lookup(10120);
                    column.HeaderText = column.HeaderText + LocalizedStrings.StringLookup.Lookup(43890) + attributes[LocalizedStrings.StringLookup.Lookup(606)]?.ToString();
                }
                column.DataPropertyName = columnName;
                column.FillWeight = fillWeight;
                grid.Columns.Add(column);
            }
            grid.Columns[0].Visible = false;
            grid.Columns[1].Visible = false;
            grid.Columns[2].Visible = false;
            ApplyColumnVisibility();
        }

        /// <summary>
        /// Replaces rawDataGrid with a fresh DataGridView that copies the old size, position,
        /// anchor, header height and clipboard mode. It has no columns, so BuildGridColumns must
        /// run before any column indexes are used. The old grid is disposed before the new one is
        /// added to tab page 2, and a full garbage collection is forced afterwards.
        /// </summary>
        private void RecreateRawDataGrid()
        {
            // Detaching the data source first releases the old grid's binding before the control
            // is disposed.
            rawDataGrid.DataSource = null;
            DataGridView grid = new DataGridView();
            grid.RowPostPaint += OnGridRowPostPaint;
            grid.Size = rawDataGrid.Size;
            grid.Top = rawDataGrid.Top;
            grid.Left = rawDataGrid.Left;
            grid.ScrollBars = ScrollBars.Both;
            grid.Anchor = rawDataGrid.Anchor;
            grid.ColumnHeadersHeight = rawDataGrid.ColumnHeadersHeight;
            grid.EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.ClipboardCopyMode = rawDataGrid.ClipboardCopyMode;
            rawDataGrid.Dispose();
            // The field now points at the new grid, so later calls such as ApplyColumnVisibility
            // act on it.
            rawDataGrid = grid;
            EnableGridDoubleBufferMode(grid);
            MainTabs.TabPages[2].Controls.Add(rawDataGrid);
            GC.Collect();
        }

        /// <summary>
        /// Flips the detail-column flag. The detail button is visible only when the flag is true
        /// and the copy button only when it is false, so exactly one of the two shows. The column
        /// visibility is then re-applied.
        /// </summary>
        private void ToggleDetailColumns()
        {
            ShowChipIdColumn = !ShowChipIdColumn;
            detailToolButton.Visible = ShowChipIdColumn;
            copyToolButton.Visible = !ShowChipIdColumn;
            ApplyColumnVisibility();
        }

        /// <summary>
        /// Columns 0 and 1 are always hidden. Column 3 and columns 5 through 12 follow
        /// ShowChipIdColumn. Columns 2 and 4 are not changed here. rawDataGrid needs at least 13
        /// columns.
        /// </summary>
        private void ApplyColumnVisibility()
        {
            rawDataGrid.Columns[0].Visible = false;
            rawDataGrid.Columns[1].Visible = false;
            rawDataGrid.Columns[3].Visible = ShowChipIdColumn;
            rawDataGrid.Columns[5].Visible = ShowChipIdColumn;
            rawDataGrid.Columns[6].Visible = ShowChipIdColumn;
            rawDataGrid.Columns[7].Visible = ShowChipIdColumn;
            rawDataGrid.Columns[8].Visible = ShowChipIdColumn;
            rawDataGrid.Columns[9].Visible = ShowChipIdColumn;
            rawDataGrid.Columns[10].Visible = ShowChipIdColumn;
            rawDataGrid.Columns[11].Visible = ShowChipIdColumn;
            rawDataGrid.Columns[12].Visible = ShowChipIdColumn;
        }

        /// <summary>
        /// Hides columns 0, 5, 6, 7, 11 and 12 of editGrid. Every column except 8 and 9 becomes
        /// read-only; those two keep whatever ReadOnly setting they already had.
        /// </summary>
        private void ConfigureEditableColumns()
        {
            editGrid.Columns[0].Visible = false;
            editGrid.Columns[5].Visible = false;
            editGrid.Columns[6].Visible = false;
            editGrid.Columns[7].Visible = false;
            editGrid.Columns[11].Visible = false;
            editGrid.Columns[12].Visible = false;
            foreach (DataGridViewColumn column in editGrid.Columns)
            {
                if (column.Index != 8 && column.Index != 9)
                {
                    column.ReadOnly = true;
                }
            }
        }

        private void SetLowerPanelVisible(bool visible)
        {
            // The lower panel is collapsed rather than removed, so its contents survive being
            // hidden and shown again.
            bottomSplitter.Panel2Collapsed = !visible;
        }

        /// <summary>
        /// Returns a new list of seven looked-up column names on each call, so callers may modify
        /// it. The first entry is the same name used as the display column in BindDistinctItems.
        /// </summary>
        private ArrayList GetSummaryColumnNames()
        {
            ArrayList names = new ArrayList();
            names.Add(LocalizedStrings.StringLookup.Lookup(790));
            names.Add(LocalizedStrings.StringLookup.Lookup(658));
            names.Add(LocalizedStrings.StringLookup.Lookup(1448));
            names.Add(LocalizedStrings.StringLookup.Lookup(638));
            names.Add(LocalizedStrings.StringLookup.Lookup(940));
            names.Add(LocalizedStrings.StringLookup.Lookup(1488));
            names.Add(LocalizedStrings.StringLookup.Lookup(10316));
            return names;
        }

        /// <summary>
        /// Returns a new list of 22 looked-up column names on each call. It contains all seven
        /// names from GetSummaryColumnNames in the same relative order, with further names placed
        /// between them.
        /// </summary>
        private ArrayList GetDetailColumnNames()
        {
            ArrayList names = new ArrayList();
            names.Add(LocalizedStrings.StringLookup.Lookup(790));
            names.Add(LocalizedStrings.StringLookup.Lookup(816));
            names.Add(LocalizedStrings.StringLookup.Lookup(658));
            names.Add(LocalizedStrings.StringLookup.Lookup(1448));
            names.Add(LocalizedStrings.StringLookup.Lookup(638));
            names.Add(LocalizedStrings.StringLookup.Lookup(1428));
            names.Add(LocalizedStrings.StringLookup.Lookup(1586));
            names.Add(LocalizedStrings.StringLookup.Lookup(1606));
            names.Add(LocalizedStrings.StringLookup.Lookup(1684));
            names.Add(LocalizedStrings.StringLookup.Lookup(1724));
            names.Add(LocalizedStrings.StringLookup.Lookup(1744));
            names.Add(LocalizedStrings.StringLookup.Lookup(1764));
            names.Add(LocalizedStrings.StringLookup.Lookup(940));
            names.Add(LocalizedStrings.StringLookup.Lookup(1488));
            names.Add(LocalizedStrings.StringLookup.Lookup(1842));
            names.Add(LocalizedStrings.StringLookup.Lookup(1860));
            names.Add(LocalizedStrings.StringLookup.Lookup(1328));
            names.Add(LocalizedStrings.StringLookup.Lookup(1348));
            names.Add(LocalizedStrings.StringLookup.Lookup(1368));
            names.Add(LocalizedStrings.StringLookup.Lookup(1408));
            names.Add(LocalizedStrings.StringLookup.Lookup(1916));
            names.Add(LocalizedStrings.StringLookup.Lookup(10316));
            return names;
        }
    }
}
