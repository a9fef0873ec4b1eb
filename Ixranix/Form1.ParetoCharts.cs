/*
 * Windows Forms event handlers for a lot-analysis window. They open a lot's source file in an
 * editor, show its wafer rows, write one text summary per lot, and render Pareto charts. The
 * Pareto builders validate three numeric text boxes, fetch a DataSet from DataStore, render one
 * chart image per table and show each in a new PictureBox in a flow panel. DataStore tables are
 * shared by all handlers, and most actions are gated by ExtractStatus. ApplyFiltersAndRefresh
 * swaps the shared reportWorker from extraction handlers to chart-building handlers before running
 * it in the background.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Diagnostics;
using System.Windows.Forms;
using System.Data;
using System.Data.OleDb;
using System.Drawing;
using System.Drawing.Imaging;
using System.Xml.Serialization;
using Charting;

using NPOI.HSSF.UserModel;
using NPOI.POIFS.FileSystem;
using NPOI.SS.UserModel;
using NPOI.HSSF.Util;
using System.Drawing.Printing;

namespace Ixranix
{
    public partial class Form1 : Form
    {
        
        #region
        /// <summary>
        /// Ignores header clicks, where RowIndex is -1. The grid row index is used directly as a
        /// row position in LotInfoTable, so this assumes the grid lists rows in table order.
        /// </summary>
        private void LotGridCellClick(object sender, DataGridViewCellEventArgs e)
        {
            int rowIndex = e.RowIndex;
            if (rowIndex >= 0)
            {
                // The title is built from the per-language product name and edition arrays, both
                // indexed by LanguageIndex, followed by the clicked lot's lot_id.
                this.Text = ProductNames[LanguageIndex] + " " + ProductEditions[LanguageIndex] + " " + CurrentVersion + " >> Lot ID : " + DataStore.LotInfoTable.Rows[rowIndex]["lot_id"]?.ToString();
                string waferID = DataStore.LotInfoTable.Rows[rowIndex]["wafer_id"].ToString();
                // The wafer panel is shown only when this check passes; otherwise the else branch
                // collapses it.
                if (!string.IsNullOrEmpty(waferID) && (bool)DataStore.LotInfoTable.Rows[rowIndex]["wafer_id"])
                {
                    // Builds a DataTable filter expression such as "lot_index=3", so Select
                    // returns every wafer row of that lot; the empty sort string keeps table
                    // order.
                    string Selector = "lot_index=" + DataStore.LotInfoTable.Rows[rowIndex]["lot_index"].ToString();
                    DataRow[] rows = DataStore.WaferInfoTable.Select(Selector, "");
                    if (rows.Length > 0)
                    {
                        // CopyToDataTable throws on an empty array, which is why the Length check
                        // comes first; the grid is bound to this new copy rather than to
                        // WaferInfoTable itself.
                        statsGrid.DataSource = rows.CopyToDataTable();
                        bottomSplitter.Panel2Collapsed = false;   
                        StyleOutputGrid();
                    }
                }
                else
                {
                    bottomSplitter.Panel2Collapsed = true;   
                } 
            }
        }

        /// <summary>
        /// 表格展开: 打开单个file
        /// </summary>
        /// <param name="rowIndex"></param>
        private void OpenMirEditor(Int32 rowIndex)
        {
            // PathFileName holds the lot's source file path; the editor opens only if that file
            // exists on disk.
            string mirfile = DataStore.LotInfoTable.Rows[rowIndex]["PathFileName"].ToString();
            if (File.Exists(mirfile))
            {
                MirEditor mireditor;
                // MirEditor receives the row index, not the path; ShowDialog blocks until the
                // editor is closed.
                mireditor = new MirEditor(rowIndex);
                mireditor.ShowDialog(); 
            }
            else
            {
                MessageBox.Show("File does not exist!", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void LotGridCellNoop(object sender, DataGridViewCellEventArgs e)
        {
           
        }


        /// <summary>
        /// 表格展开: 点击菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditCurrentRowMir(object sender, EventArgs e)
        {
            // An empty grid or a false ExtractStatus both lead to the warning, while a null
            // CurrentRow does nothing at all.
            if (LotGrid.Rows.Count > 0 && ExtractStatus)
            {
                if (LotGrid.CurrentRow != null)
                {
                    Int32 rowIndex = LotGrid.CurrentRow.Index;
                    OpenMirEditor(rowIndex);
                }
            }
            else
            {
                MessageBox.Show("Please Select a WaferID to open!", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

        }

        /// <summary>
        /// Same path into OpenMirEditor as EditCurrentRowMir, but without the ExtractStatus check
        /// and without any warning on an empty grid.
        /// </summary>
        private void OpenCurrentRow(object sender, EventArgs e)
        {
            if (LotGrid.Rows.Count > 0)
            {
                if (LotGrid.CurrentRow != null)
                {
                    Int32 rowIndex = LotGrid.CurrentRow.Index;
                    OpenMirEditor(rowIndex);
                }
            }
        }
        private void SplitByWafersClick(object sender, EventArgs e)
        {
            statusLabel.Text = "开启状态编辑器";
            // DoEvents lets the status label repaint before the split call blocks the UI thread.
            Application.DoEvents();
            DataStore.SplitStdfFileByWafers();
            statusLabel.Text = "状态编辑器已关闭";
        }
        #endregion


        /// <summary>
        /// wm菜单: 生成Sum文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void wsummaryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (ExtractStatus)
            {
                // The flag is cleared before the modal dialog; summaries are generated only if it
                // is true once the dialog closes.
                TextSumWinStatus = false;
                TextSumWin tswin = new TextSumWin();
                tswin.ShowDialog();
                if (TextSumWinStatus)
                {
                    statusLabel.Text = "正在生成Summary...";
                    Application.DoEvents();

                    // A trailing backslash is ensured so output file names can be appended
                    // directly.
                    if (!WSummPath.EndsWith("\\"))
                    {
                        WSummPath += "\\";
                    }
                    // One summary per row of LotInfoTable, so every loaded lot is processed, not
                    // just the selected grid row.
                    foreach (DataRow selectedRow in DataStore.LotInfoTable.Rows)
                    {
                        SumGen sg = new SumGen();
                        sg.SumHeaderRow = selectedRow;
                        // lot_index is parsed and used as a row position in SiteInfoTable; for
                        // example, lot_index 2 reads SiteInfoTable.Rows[2]["total_site_count"].
                        sg.SiteNumbers = DataStore.GetSiteNumbers(DataStore.SiteInfoTable.Rows[int.Parse(selectedRow["lot_index"].ToString())]["total_site_count"].ToString());
                        // Bin hash is attached when "CP" appears anywhere in bond_method or equ_id
                        // after upper-casing; the second test is equivalent to IndexOf >= 0. For
                        // example, equ_id "ucp-01" becomes "UCP-01" and matches.
                        if (selectedRow["bond_method"].ToString().ToUpper().IndexOf("CP") >= 0 || !(selectedRow["equ_id"].ToString().ToUpper().IndexOf("CP") < 0))
                        {
                            //CP
                            //Electrical test executed on wafer in process.
                            sg.BinHash = DataStore.GetSbinHbinHash((int)selectedRow["lot_index"]);
                        }

                        //5.7 增加根据Summary Config选择MIR来产生MIR块
                        if (TextSumMirCfg != "")
                        {
                            // The config path is WSummPath with "\SUMMARYALL" removed, followed by
                            // "\WSumConfig.json"; TextSumMirCfg selects which entry GetMirHash
                            // reads.
                            sg.MirCfgHash = DataStore.GetMirHash(((WSummPath.Replace("\\SUMMARYALL", "")) + "\\" + "WSumConfig.json"), TextSumMirCfg);
                        }
                        //产生MIR完成
                        string summFileName = selectedRow["PathFileName"].ToString();
                        // Output keeps the source file's base name with a .txt extension; for
                        // example, source "C:\data\LOT1.std" becomes WSummPath + "LOT1.txt".
                        summFileName = WSummPath + Path.GetFileNameWithoutExtension(summFileName) + ".txt";
                        DataRow[] rows = DataStore.BinInfoTable.Select("lot_index=" + selectedRow["lot_index"].ToString());
                        // A lot with no bin rows is skipped with no file and no message; test
                        // counts are optional and attached only when present.
                        if (rows.Length > 0)
                        {
                            sg.SumBinTable = rows.CopyToDataTable();
                            DataRow[] rows2 = DataStore.TestCountTable.Select("lot_index=" + selectedRow["lot_index"].ToString());
                            if (rows2.Length > 0)
                            {
                                sg.SumTestTable = rows2.CopyToDataTable();
                            }
                            // GenerateSummary reports failure by returning false with ErrorMsg
                            // set; the loop still continues with the remaining lots.
                            if (!sg.GenerateSummary(summFileName))
                            {
                                MessageBox.Show(sg.ErrorMsg, "error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                    }
                    statusLabel.Text = "Summary Generated into : " + WSummPath;
                    // After all lots are written, the output folder is opened through the shell.
                    System.Diagnostics.Process.Start(WSummPath);
                }

            }
            else
            {
                MessageBox.Show("Please load Treacebility First!!!", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #region 结果表单按钮批量事件 
        /// <summary>
        /// The PictureBox's IsAccessible property serves as a selected flag; each click flips it
        /// and switches the border between single and none.
        /// </summary>
        private void TogglePictureBorder(object sender, EventArgs e)
        {
            PictureBox pb = (PictureBox)sender;
            if (!pb.IsAccessible)
            {
                pb.IsAccessible = true;
                pb.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            }
            else
            {
                pb.IsAccessible = false;
                pb.BorderStyle = System.Windows.Forms.BorderStyle.None;
            }
        }
        /// <summary>
        /// Draws a 3-pixel green rectangle over the clip area when the flag is set; for a clip of
        /// (0,0,100,50) the call is DrawRectangle(p, 0, 0, 99, 49).
        /// </summary>
        private void PaintAccessibleBorder(object sender, PaintEventArgs e)
        {
            PictureBox pb = (PictureBox)sender;
            if (pb.IsAccessible)
            {
                Pen p = new Pen(Color.FromArgb(0, 255, 0), 3);
                e.Graphics.DrawRectangle(p, e.ClipRectangle.X, e.ClipRectangle.Y,
                    e.ClipRectangle.X + e.ClipRectangle.Width - 1,
                    e.ClipRectangle.Y + e.ClipRectangle.Height - 1);
            }
        }
        #endregion

        #region 生成Bin众数图表
        /// <summary>
        /// Bin Pareto input mapping: the separator comes from groupComboBox, with "无" meaning none.
        /// The cumulative threshold comes from minValueTextBox, width from maxValueTextBox and
        /// height from stepTextBox. Each invalid value shows its own message and returns.
        /// </summary>
        private void BuildBinsParetoCharts(object sender, EventArgs e)
        {
            if (ExtractStatus)
            {
                String sprtr = groupComboBox.SelectedValue.ToString();
                if (sprtr == "无") sprtr = "";
                String tp = minValueTextBox.Text.Trim();
                String tpWidth = maxValueTextBox.Text.Trim();
                String tpHeight = stepTextBox.Text.Trim();
                if (RegText.ValidateNumber(tp))
                {
                    if (RegText.ValidateNumber(tpWidth))
                    {
                        if (RegText.ValidateNumber(tpHeight))
                        {//设置好了图表的原理版本
                            // Old charts are cleared only after all three inputs pass validation,
                            // so bad input leaves the existing charts on screen.
                            groupFlowPanel.Controls.Clear();
                            int iwidth = int.Parse(tpWidth);
                            int iheight = int.Parse(tpHeight);
                            // CreateBinsPareto takes no separator argument, so the separator is
                            // handed over through DataStore.BpSprtr before the call.
                            DataStore.BpSprtr = sprtr;
                            DataSet ds = DataStore.CreateBinsPareto(@"\NemoCharts\" + "Test-Pareto" + ".jpg", int.Parse(tp));
                            // DataStore reports failure through ErrorFlag and ErrorMsg rather than
                            // by throwing, so the flag is checked before the DataSet is used.
                            if (DataStore.ErrorFlag)
                            {
                                MessageBox.Show(DataStore.ErrorMsg, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }
                            else
                            {
                                int i = 1;
                                // One chart per table; the table name becomes both the chart
                                // subtitle and part of the saved file name.
                                foreach (DataTable dt in ds.Tables)
                                {
                                    Chartlet c = new Chartlet();
                                    // ChooseButtonColor clears the button's BackgroundImage, so a
                                    // null image means the user picked a color, and that BackColor
                                    // is passed to the chart setup.
                                    if (BinParetoButton.BackgroundImage != null)
                                    {
                                        ChartSetup.SetupParetoChart(c, "Bin-Pareto", dt.TableName, iwidth, iheight);
                                    }
                                    else
                                    {
                                        ChartSetup.SetupParetoChart(c, "Bin-Pareto", dt.TableName, iwidth, iheight, BinParetoButton.BackColor);
                                    }

                                    // An empty table still produces a saved, displayed chart with
                                    // no data bound; only the status label records it.
                                    if (dt.Rows.Count > 0)
                                    {

                                        c.BindChartData(dt);
                                    }
                                    else {
                                        statusLabel.Text = "No BinParetoData Get from" + dt.TableName;
                                        
                                    }
                                    #region 保存图表图片并显示到图表窗口
                                    string TempName = ChartSavePath + @"\NemoCharts\" + i.ToString() + ".jpg";
                                    // The final path is ChartSavePath plus the sanitized
                                    // "Bin-Pareto" + table name + ".jpg"; a later run with the
                                    // same table name writes to the same file.
                                    TempName = ChartSavePath + RegText.GetValidFileName("Bin-Pareto" + dt.TableName) + ".jpg";
                                    c.SaveChart(TempName, Chartlet.ChartTypes.Line, ImageFormat.Bmp);
                                    //新生成一个picturebox控件，用来显示图表
                                    PictureBox pb = new PictureBox();
                                    // ImageLocation makes the PictureBox load the file that
                                    // SaveChart just wrote.
                                    pb.ImageLocation = TempName;
                                    pb.Width = iwidth;
                                    pb.Height = iheight;
                                    // Every chart box gets the border toggle on click and shares
                                    // the pictureMenu context menu.
                                    pb.Click += TogglePictureBorder;
                                    pb.ContextMenuStrip = pictureMenu;
                                    this.groupFlowPanel.Controls.Add(pb);
                                    #endregion
                                    i++;
                                }
                            }

                        }
                        else
                        {
                            MessageBox.Show("Please Input valid Height value", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }

                    }
                    else
                    {
                        MessageBox.Show("Please Input valid Width value", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }


                }
                else
                {
                    MessageBox.Show("Please Input valid Cum value", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

            }
            else
            {
                MessageBox.Show("No LotInfo Found, please open a summary file first!", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
        }
        #endregion
        private void btTLPf_Click(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// ShowDialog's result is not checked, so closing the dialog applies colorDialog's current
        /// Color either way. Clearing BackgroundImage is what the chart builders test to decide
        /// whether to use BackColor.
        /// </summary>
        private void ChooseButtonColor(object sender, EventArgs e)
        {
            colorDialog.ShowDialog();
            ((Button)sender).BackColor = colorDialog.Color;
            ((Button)sender).BackgroundImage = null;
        }
        /// <summary>
        /// Same logic as ChooseButtonColor, wired to another button.
        /// </summary>
        private void ChooseSecondButtonColor(object sender, EventArgs e)
        {
            colorDialog.ShowDialog();
            ((Button)sender).BackColor = colorDialog.Color;
            ((Button)sender).BackgroundImage = null;
        }
        /// <summary>
        /// Same logic as ChooseButtonColor, wired to a third button.
        /// </summary>
        private void ChooseThirdButtonColor(object sender, EventArgs e)
        {
            colorDialog.ShowDialog();
            ((Button)sender).BackColor = colorDialog.Color;
            ((Button)sender).BackgroundImage = null;
        }
        #region 生成Bin众数图表
        /// <summary>
        /// Same flow as BuildBinsParetoCharts, but driven by the filter controls. The separator
        /// comes from filterColumnComboBox, the threshold from filterPatternTextBox, width from
        /// filterNameTextBox and height from filterValueTextBox. Charts are titled
        /// "Smaller-Pareto", colored from filterAddButton and placed in filterFlowPanel.
        /// </summary>
        private void BuildBinsParetoChartsAlt(object sender, EventArgs e)
        {
            if (ExtractStatus)
            {
                String sprtr = filterColumnComboBox.SelectedValue.ToString();
                if (sprtr == "无") sprtr = "";
                String tp = filterPatternTextBox.Text.Trim();
                String tpWidth = filterNameTextBox.Text.Trim();
                String tpHeight = filterValueTextBox.Text.Trim();
                if (RegText.ValidateNumber(tp))
                {
                    if (RegText.ValidateNumber(tpWidth))
                    {
                        if (RegText.ValidateNumber(tpHeight))
                        {//设置好了图表的原理版本
                            filterFlowPanel.Controls.Clear();
                            int iwidth = int.Parse(tpWidth);
                            int iheight = int.Parse(tpHeight);
                            DataStore.BpSprtr = sprtr;
                            // This variant passes CurrentReport as the report path.
                            DataSet ds = DataStore.CreateBinsPareto(CurrentReport, int.Parse(tp));
                            // CurrentReport is assigned in ApplyFiltersAndRefresh, so the path
                            // passed above depends on whether that handler has already run.
                            if (DataStore.ErrorFlag)
                            {
                                MessageBox.Show(DataStore.ErrorMsg, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }
                            int i = 1;
                            foreach (DataTable dt in ds.Tables)
                            {
                                Chartlet c = new Chartlet();
                                // A null BackgroundImage on filterAddButton means a color was
                                // chosen, and that color is passed to the chart setup.
                                if (filterAddButton.BackgroundImage != null)
                                {
                                    ChartSetup.SetupParetoChart(c, "Smaller-Pareto", dt.TableName, iwidth, iheight);
                                }
                                else
                                {
                                    ChartSetup.SetupParetoChart(c, "Smaller-Pareto", dt.TableName, iwidth, iheight, filterAddButton.BackColor);
                                }

                                // As in the bin builder, an empty table is still saved and shown,
                                // with only a status message.
                                if (dt.Rows.Count > 0)
                                {

                                    c.BindChartData(dt);
                                }
                                else
                                {
                                    statusLabel.Text = "No BinParetoData Get from" + dt.TableName;
                                    
                                }
                                #region 保存图表图片并显示到图表窗口
                                string TempName = ChartSavePath + @"\NemoCharts\" + i.ToString() + ".jpg";
                                // The file name is built from the sanitized "Smaller-Pareto" +
                                // table name under ChartSavePath.
                                TempName = ChartSavePath + RegText.GetValidFileName("Smaller-Pareto" + dt.TableName) + ".jpg";
                                c.SaveChart(TempName, Chartlet.ChartTypes.Line, ImageFormat.Bmp);
                                //新生成一个picturebox控件，用来显示图表
                                PictureBox pb = new PictureBox();
                                pb.ImageLocation = TempName;
                                pb.Width = iwidth;
                                pb.Height = iheight;
                                pb.Click += TogglePictureBorder;
                                pb.ContextMenuStrip = pictureMenu;
                                filterFlowPanel.Controls.Add(pb);
                                #endregion
                                i++;
                            }
                        }
                        else
                        {
                            MessageBox.Show("Please Input valid Height value", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                    }
                    else
                    {
                        MessageBox.Show("Please Input valid Width value", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
                else
                {
                    MessageBox.Show("Please Input valid Cum value", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            else
            {
                MessageBox.Show("No LotInfo Found, please open a summary file first!", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
        }
        #endregion
        /// <summary>
        /// Test Pareto input mapping: the separator is read from sortColumnComboBox.Text rather
        /// than SelectedValue. The threshold comes from sortOrderTextBox, width from btTlWidth and
        /// height from sortNameTextBox. Unlike the bin builders, no DataStore.ErrorFlag check
        /// follows the DataSet call.
        /// </summary>
        private void BuildTestsParetoCharts(object sender, EventArgs e)
        {
            if (ExtractStatus)
            {
                String sprtr = "";
                if (sortColumnComboBox.Text != null) sprtr = sortColumnComboBox.Text.ToString();
                if (sprtr == "无") sprtr = "";
                String tp = sortOrderTextBox.Text.Trim();
                String tpWidth = btTlWidth.Text.Trim();
                String tpHeight = sortNameTextBox.Text.Trim();
                if (RegText.ValidateNumber(tp))
                {
                    if (RegText.ValidateNumber(tpWidth))
                    {
                        if (RegText.ValidateNumber(tpHeight))
                        {//设置好了图表的原理版本
                            sortFlowPanel.Controls.Clear();
                            int iwidth = int.Parse(tpWidth);
                            int iheight = int.Parse(tpHeight);
                            // The separator is handed to DataStore through TpSprtr before
                            // CreateTestsPareto, which receives only the threshold and an empty
                            // string.
                            DataStore.TpSprtr = sprtr;
                            DataSet ds = DataStore.CreateTestsPareto(int.Parse(tp), "");
                            int i = 1;
                            foreach (DataTable dt in ds.Tables)
                            {
                                // The test_num column is dropped from each table before binding;
                                // DataColumnCollection.Remove throws ArgumentException if a table
                                // lacks that column.
                                dt.Columns.Remove("test_num");
                                Chartlet c = new Chartlet();
                                // As with the other builders, a cleared BackgroundImage signals
                                // that TestParetoButton's BackColor should color the chart.
                                if (TestParetoButton.BackgroundImage != null)
                                {
                                    ChartSetup.SetupParetoChart(c, "Test-Body", dt.TableName, iwidth, iheight);
                                }
                                else
                                {
                                    ChartSetup.SetupParetoChart(c, "Test-Body", dt.TableName, iwidth, iheight, TestParetoButton.BackColor);
                                }

                                if (dt.Rows.Count > 0)
                                {

                                    c.BindChartData(dt);
                                }
                                else
                                {
                                    statusLabel.Text = "No TestPareto Data Get from" + dt.TableName;
                                    
                                }
                                #region 保存图表图片并显示到图表窗口
                                string TempName = ChartSavePath + @"\NemoCharts\" + i.ToString() + ".jpg";
                                // Files are named from the sanitized "Test-Body" + table name, so
                                // tests sharing a table name overwrite each other's image.
                                TempName = ChartSavePath + RegText.GetValidFileName("Test-Body" + dt.TableName) + ".jpg";
                                c.SaveChart(TempName, Chartlet.ChartTypes.Line, ImageFormat.Bmp);
                                //新生成一个picturebox控件，用来显示图表
                                PictureBox pb = new PictureBox();
                                pb.ImageLocation = TempName;
                                pb.Width = iwidth;
                                pb.Height = iheight;
                                pb.Click += TogglePictureBorder;
                                pb.ContextMenuStrip = pictureMenu;
                                this.sortFlowPanel.Controls.Add(pb);
                                #endregion
                                i++;
                            }
                        }
                        else
                        {
                            MessageBox.Show("Please Input valid Height value", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                    }
                    else
                    {
                        MessageBox.Show("Please Input valid Width value", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
                else
                {
                    MessageBox.Show("Please Input valid Cum value", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

            }
            else
            {
                MessageBox.Show("No LotInfo Found, please open a summary file first!", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
        }

        private void ApplyFiltersAndRefresh(object sender, EventArgs e)
        {
            // RunWorkerAsync throws if the worker is already running, so a busy worker makes this
            // handler return at once.
            if (reportWorker.IsBusy)
                return;
            CurrentReport = @"\NemoCharts\" + "Test-Pareto" + ".jpg";
            statusLabel.Text = "Generating Report...";
            dfwin.FilterOrSelect = false;
            // With more rows than SocketTimeoutMs the test-select window is shown, otherwise the
            // filter window. A count exactly equal to SocketTimeoutMs shows dfwin but later fails
            // the < test, so the grids are not rebuilt.
            if (CurrentTestInfoTable.Rows.Count > SocketTimeoutMs)
                tswin.ShowDialog();
            else
                dfwin.ShowDialog();

            if (dfwin.FilterWindowApplyStatus || tswin.TestSelectWindowApplyStatus)
            {
                if (CurrentTestInfoTable.Rows.Count < SocketTimeoutMs)
                {
                    // Grids are unbound first and DoEvents lets them repaint empty before the
                    // filter actions rebuild the tables they display.
                    rawDataGrid.DataSource = null; //有勾选的test item时，重新创建选中的表格
                    dataGridView5.DataSource = null;
                    Application.DoEvents();
                    // The order matters: filtering runs first, then the chart test selection is
                    // built, then grid columns are created before CurrentRawdataTable is bound.
                    dfwin.DoFilterActions();
                    CreateSelectedTestForChart();
                    BuildGridColumns(rawDataGrid, CurrentRawdataTable);
                    rawDataGrid.DataSource = CurrentRawdataTable;
                    rawDataGrid.Refresh();
                    dataGridView5.DataSource = CurrentTestInfoTable;
                    ConfigureEditableColumns();
                }
                statusLabel.Text = SelectedTestsForChart.Rows.Count.ToString() + " Tests are selected now!";
                // Enum.Parse throws ArgumentException if chartTypeBox.Text is not a
                // ChartDisplayRangeMode member name.
                ChartRangeMode = (ChartDisplayRangeMode)Enum.Parse(typeof(ChartDisplayRangeMode), chartTypeBox.Text);
                XAxisLabel = groupByColumnComboBox.SelectedValue.ToString().Trim();  //控制多图表绘制的 分隔符
                // Chart width comes from groupByValueTextBox and height from groupByNameTextBox.
                string tpWidth = groupByValueTextBox.Text.Trim();
                string tpHeight = groupByNameTextBox.Text.Trim();
                //5.7 增加根据numberSep控制X坐标的步长
                if (RegText.ValidateNumber(binCountBox.Text))
                {
                    // Line width is raised by step: a value of 30 sets 2, and 60 sets 2 then 4.
                    // Values of 25 or less leave ChartLineWidth at its previous value.
                    ChartMargin = int.Parse(binCountBox.Text.Trim());
                    if (ChartMargin > 25)  //超过25个数字时改变行列式
                        ChartLineWidth = 2;
                    if (ChartMargin > 50) ChartLineWidth = 4;
                }
                // If width or height is not a valid number, nothing is started and no message is
                // shown.
                if (RegText.ValidateNumber(tpWidth))
                {
                    if (RegText.ValidateNumber(tpHeight))
                    {//设置好了图表的原理版本
                        chartWidth = int.Parse(tpWidth);
                        chartHeight = int.Parse(tpHeight);

                        chartFlowPanel.Controls.Clear();
                        // The shared reportWorker is rewired from the extraction handlers to the
                        // chart-building ones before it runs; removing a handler that is not
                        // attached has no effect.
                        reportWorker.DoWork -= ExtractWorkerDoWork;
                        reportWorker.DoWork += BuildChartsInBackground;
                        reportWorker.RunWorkerCompleted += FinishBackgroundBuild;
                        reportWorker.RunWorkerCompleted -= OnExtractionCompleted;
                        reportWorker.ProgressChanged -= OnExtractionProgressChanged;
                        reportWorker.ProgressChanged += OnProgressPercentChanged;
                        // RunWorkerAsync returns immediately; the progress bar is reset and shown
                        // while BuildChartsInBackground runs on the worker thread.
                        reportWorker.RunWorkerAsync();
                        progressBar.Value = 0;
                        progressBar.Visible = true;
                    }
                }
            }
        }

        private void ReloadDataOnClick(object sender, EventArgs e) {
            // Only redraws through RenderHistogramCharts; no data is re-read in this handler.
            RenderHistogramCharts();
        }
    }
}
