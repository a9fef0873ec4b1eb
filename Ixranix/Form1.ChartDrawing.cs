/*
 * Builds probability-plot images for the selected test items, turns them into Word or PDF reports,
 * Bin Pareto HTML and grouped Excel workbooks, and handles selection borders and custom painting
 * on the form. A chart run begins in SelectTest: it filters a copy of CurrentTestInfoTable to one
 * test name, moves reportWorker's handlers from extraction to chart mode and starts the worker.
 * RunChartGeneration then draws one bitmap per row off the UI thread. OnChartWorkerCompleted moves
 * the handlers back. ChartScaleIndex, XAxisLabel and SelectedTestsForChart are shared between
 * these steps and must be set on the UI thread before the worker starts.
 */
using Ixranix.ExportUtil;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ixranix.Properties;
using NDF;


namespace Ixranix
{
    public partial class Form1 : Form
    {
		#region "繪圖相關的函數"
		//繪圖應多執行續處理，以免畫太多時會有window凍結狀況
		private void RunChartGeneration(object sender, DoWorkEventArgs e)
        {
            // This runs as reportWorker's DoWork, off the UI thread, so control text is read
            // through Invoke. The chart width comes from exportNameTextBox and the height from
            // exportPathTextBox.
            string widthText = (string)this.Invoke(new Func<string>(() => exportNameTextBox.Text.Trim()));
            string heightText = (string)this.Invoke(new Func<string>(() => exportPathTextBox.Text.Trim()));

            if (SelectedTestsForChart.Rows.Count > 0)
            {
                // If either size is not numeric, the method ends without drawing or setting any
                // status text.
                if (RegText.ValidateNumber(widthText))
                {
                    if (RegText.ValidateNumber(heightText))
                    {
                        int width = int.Parse(widthText);
                        int height = int.Parse(heightText);
                        ChartRequest2 request = new ChartRequest2();
                        request.Owner = this;
                        request.ThumbnailWidth = width;
                        request.ThumbnailHeight = height;

                        // XAxisLabel was captured on the UI thread in SelectTest, so the worker
                        // never reads the combo box itself.
                        DataStore.GroupField = XAxisLabel;

                        //製作Probability Plot
                        int index = 0;
                        int total = SelectedTestsForChart.Rows.Count;
                        int invalidCount = 0;
                        foreach (DataRow row in SelectedTestsForChart.Rows)
                        {
                            SizedRowContext rowContext = new SizedRowContext();
                            rowContext.SizeContext = request;
                            rowContext.Row = row;
                            Histo histo = new Histo();
                            // The Histo created on the line above is replaced by this call. A null
                            // result or a raised ErrorFlag counts the row as invalid instead of
                            // drawing it.
                            histo = DataStore.CreateOneProbabilityChart(CurrentRawdataTable, rowContext.Row, CurrentRawTableIndex, ChartScaleIndex);
                            if (!DataStore.ErrorFlag && histo != null)
                            {
                                ChartFileJob job = new ChartFileJob();
                                job.Context = rowContext;
                                //製作Probability Plot
                                Charting.Chartlet chart = new Charting.Chartlet();
                                // A background image on the style button means the default colour
                                // scheme; otherwise the button's BackColor is passed as the chart
                                // colour.
                                if (chartStyleButton.BackgroundImage != null)
                                {
                                    ChartSetup.SetupProbabilityChart(chart, histo, width, height, ChartScaleIndex);
                                }
                                else
                                {
                                    ChartSetup.SetupProbabilityChart(chart, histo, width, height, ChartScaleIndex, chartStyleButton.BackColor);
                                }
                                chart.BindChartData(histo.GroupData);
                                // Files are named by row position only, so a later run overwrites
                                // ProbChart_0.bmp and the rest in TempImagePath.
                                job.ImageUrl = TempImagePath + "ProbChart_" + index.ToString() + ".bmp";
                                chart.SaveChart(job.ImageUrl, Charting.Chartlet.ChartTypes.Line, System.Drawing.Imaging.ImageFormat.Bmp);
                                // Adding the thumbnail touches UI controls, so it is marshalled to
                                // the UI thread.
                                this.Invoke(new Action(job.AddSizedPictureThumbnail));
                            }
                            else
                            {
                                invalidCount += 1;
                            }
                            index += 1;
                            // The percentage uses floating point and is then truncated; for
                            // example, row 1 of 3 gives 33.33, reported as 33, and row 3 of 3
                            // gives 100.
                            ReportProgress((int)((index * 100.0) / total));
                        }
                        if (invalidCount > 0)
                        {
                            // Appends to the existing status text instead of replacing it.
                            this.Invoke(new Action(() => statusLabel.Text += ("，但有" + invalidCount.ToString() + "個檢驗項目無效")));
                        }
                    }
                }
            }
            else
            {
                this.Invoke(new Action(() => statusLabel.Text = "主畫面未選任何測試項目！"));
            }
        }
        #endregion

        /// <summary>
        /// Reverses every subscription SelectTest made, so that the next run of reportWorker does
        /// extraction again. Each chart-mode handler is attached once per chart run and removed
        /// here, so repeated chart runs do not stack handlers.
        /// </summary>
        private void OnChartWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ChartScaleIndex = ComboChart.SelectedIndex;
            XAxisLabel = exportFormatComboBox.SelectedValue.ToString().Trim() ;
            reportWorker.DoWork += ExtractWorkerDoWork;
            reportWorker.DoWork -= RunChartGeneration;
            reportWorker.RunWorkerCompleted -= OnChartWorkerCompleted;
            reportWorker.RunWorkerCompleted += OnExtractionCompleted;
            reportWorker.ProgressChanged += OnExtractionProgressChanged;
            reportWorker.ProgressChanged -= OnProgressPercentChanged;
            progressBar.Visible = false;
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// ShowDialog blocks until the preferences window closes, and the settings are then copied
        /// into DataStore whatever button closed it.
        /// </summary>
        private void OpenPreferences(object sender, EventArgs e)
        {
            PreferencesWin preferences = new PreferencesWin(AppConfig);
            preferences.ShowDialog();
            SplitExcelMap = AppConfig.WaferMapSetting.SplitToSheets;
            DataStore.Flag_FTR = AppConfig.ExtractionSetting.ParseFTR;
            DataStore.Flag_MPR = AppConfig.ExtractionSetting.ParseMPR;
            DataStore.Flag_PTR = AppConfig.ExtractionSetting.ParsePTR;
            DataStore.Flag_TrimTName = AppConfig.ExtractionSetting.TrimTestName;
            DataStore.ChipID_DTR_Filter = AppConfig.ExtractionSetting.ChipID_DTR_Filter;
            TestKeyMode = AppConfig.ExtractionSetting.TestKey;
            DataStore.TK_Type = TestKeyMode;
            // Any chip ID type other than DTR is stored as "UID".
            if (AppConfig.ExtractionSetting.ChipIdType == ChipIdTypes.DTR)
                DataStore.ChipIdType = "DTR";
            else
                DataStore.ChipIdType = "UID";

        }
        /// <summary>
        /// In GridResults the test name is read from the second column.
        /// </summary>
        private void OnTestInfoCellClick(object sender, DataGridViewCellEventArgs e)
        {
            int rowIndex = e.RowIndex;//取得列號(從-1起始，此為列標題，列資料最小為0)
            if (rowIndex >= 0)
            {
                string testName = GridResults.Rows[rowIndex].Cells[1].Value.ToString();//取得檢驗項目名稱
                SelectTest(testName);
            }
        }
        /// <summary>
        /// The return on IsBusy matters because BackgroundWorker.RunWorkerAsync throws if the
        /// worker is already running.
        /// </summary>
        private void SelectTest(string testName)
        {
            if (reportWorker.IsBusy)
                return;
            // Works on a copy, so the rows removed below do not touch CurrentTestInfoTable. Every
            // row with a matching TestName is kept, including duplicates.
            SelectedTestsForChart = CurrentTestInfoTable.Copy();

            //對於所選的檢驗項目後，其餘移除
            for (int i = SelectedTestsForChart.Rows.Count - 1; i >= 0; i--)
            {
                if (testName != SelectedTestsForChart.Rows[i]["TestName"].ToString())
                {
                    SelectedTestsForChart.Rows.RemoveAt(i);
                }
            }
            MainTabs.SelectedIndex = 10;
            exportFlowPanel.Controls.Clear();
            // Both values are captured here on the UI thread because RunChartGeneration reads them
            // from the worker thread.
            ChartScaleIndex = ComboChart.SelectedIndex;
            XAxisLabel = exportFormatComboBox.SelectedValue.ToString().Trim();
            // These handler swaps must come before RunWorkerAsync; otherwise the worker would run
            // extraction or report to the wrong progress handler.
            reportWorker.DoWork -= ExtractWorkerDoWork;
            reportWorker.DoWork += RunChartGeneration;
            reportWorker.RunWorkerCompleted += OnChartWorkerCompleted;
            reportWorker.RunWorkerCompleted -= OnExtractionCompleted;
            reportWorker.ProgressChanged -= OnExtractionProgressChanged;
            reportWorker.ProgressChanged += OnProgressPercentChanged;
            reportWorker.RunWorkerAsync();
            progressBar.Value = 0;
            progressBar.Visible = true;
        }
        /// <summary>
        /// In GridDetail the test name is in the first column, unlike GridResults.
        /// </summary>
        private void OnLotTestCellClick(object sender, DataGridViewCellEventArgs e)
        {
            int rowIndex = e.RowIndex;//取得列號(從-1起始，此為列標題，列資料最小為0)
            if (rowIndex >= 0)
            {
                string testName = GridDetail.Rows[rowIndex].Cells[0].Value.ToString();//取得檢驗項目名稱
                SelectTest(testName);
            }
        }
        /// <summary>
        /// Needs at least one row in DataStore.LotInfoTable, because the lot ID is read from row 0.
        /// On success the folder is opened in Explorer, not the HTML itself.
        /// </summary>
        private void ExportBinParetoHtml(object sender, EventArgs e)
        {
            // TrimEnd keeps the path from getting a doubled backslash when StartupPath already
            // ends with one.
            string reportDir = Application.StartupPath.TrimEnd(new char[] { '\\' }) + @"\reports";
            string html = DataStore.CreateBinParetoHtmlReport(TempDirectory, reportDir, DataStore.LotInfoTable.Rows[0]["LotId"].ToString());

            if (!string.IsNullOrEmpty(html))
            {
                System.Diagnostics.Process.Start(TempDirectory);
            }
            else
            {
                MessageBox.Show("分析檔無加入檢驗項目或線上判別良率定義發生錯誤！", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        private void ShowBinParetoReport(object sender, EventArgs e)
        {
            string reportDir = Application.StartupPath.TrimEnd(new char[] { '\\' }) + @"\reports";
            // An empty separator selection does nothing, with no message.
            if (paretoComboBox.SelectedValue.ToString().Trim() != "")
            {
                // BinSeparator must be set before the report call, which reads it from DataStore.
                DataStore.BinSeparator = paretoComboBox.SelectedValue.ToString().Trim();
                string html;

                // When the lot list holds retest data, the bin summary and report datasets are
                // passed in as well.
                if (DataStore.LotListContainRetestData)
                {
                    html = DataStore.CreateBinParetoHtmlReport(TempDirectory, reportDir, paretoComboBox.Text, binSummarySet, reportDataSet);

                }
                else
                {
                    html = DataStore.CreateBinParetoHtmlReport(TempDirectory, reportDir, paretoComboBox.Text);
                }


                if (!string.IsNullOrEmpty(html))
                {
                    // The HTML is shown in the embedded browser rather than opened as a file.
                    HelpBrowser.DocumentText = html;
                }
                else
                {
                    MessageBox.Show("分析檔無加入檢驗項目或線上判別良率定義發生錯誤！", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }
        private void ResizeReportBrowser(object sender, EventArgs e)
        {
            HelpBrowser.Width = TabMain.Width;
            HelpBrowser.Height = TabMain.Height;
        }
        private void OnEmptyClick(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Clears both the report folder and the chart image folder, then confirms.
        /// </summary>
        private void DeleteOutputFiles(object sender, EventArgs e)
        {
            DeleteOldFiles(TempDirectory);
            DeleteOldFiles(TempImagePath);
            System.Windows.Forms.MessageBox.Show("暫存檔清除完成！", "確認", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        /// <summary>
        /// Every control in the panel must be a PictureBox, or the cast below throws. IsAccessible
        /// is used as the "selected" marker.
        /// </summary>
        private void ToggleChartPanelBorders(object sender, EventArgs e)
        {
            bool selected = true;
            //11-確認目前panel第1物件是否為選取色
            if (chartFlowPanel.Controls.Count > 0)
            {
                if (chartFlowPanel.Controls[0].IsAccessible == true)
                {
                    selected = false;
                }
            }

            //2-所有控制項選取的狀態保持一致
            int count = 0;
            foreach (Control control in chartFlowPanel.Controls)
            {
                //21-控制項改為true=選取，即為有外框線者
                control.IsAccessible = selected;
                //22-改變外框線
                if (selected == true)
                    ((PictureBox)control).BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
                else
                    ((PictureBox)control).BorderStyle = System.Windows.Forms.BorderStyle.None;

                //23-累計畫面右下角狀態條
                count += 1;
            }

            //3-畫面右下角狀態條
            statusLabel.Text = "偏離分布中，全部選取度為" + count.ToString() + "！";
        }
        /// <summary>
        /// Same all-or-nothing toggle as ToggleChartPanelBorders, applied to limitFlowPanel, but it
        /// does not update the status bar.
        /// </summary>
        private void ToggleProbabilityPanelBorders(object sender, EventArgs e)
        {
            bool selected = true;
            //11-確認目前panel第1物件是否為選取色
            if (limitFlowPanel.Controls.Count > 0)
            {
                if (limitFlowPanel.Controls[0].IsAccessible == true)
                {
                    selected = false;
                }
            }
            //2-所有控制項選取的狀態保持一致
            foreach (Control control in limitFlowPanel.Controls)
            {
                //21-控制項改為true=選取，即為有外框線者
                control.IsAccessible = selected;
                //22-改變外框線
                if (selected == true)
                    ((PictureBox)control).BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
                else
                    ((PictureBox)control).BorderStyle = System.Windows.Forms.BorderStyle.None;

            }
        }
        /// <summary>
        /// Same first-item toggle, applied to scatterPanel.
        /// </summary>
        private void ToggleParetoPanelBorders(object sender, EventArgs e)
        {
            bool selected = true;
            //11-確認目前panel第1物件是否為選取色
            if (scatterPanel.Controls.Count > 0)
            {
                if (scatterPanel.Controls[0].IsAccessible == true)
                {
                    selected = false;
                }
            }
            //2-所有控制項選取的狀態保持一致
            foreach (Control control in scatterPanel.Controls)
            {
                //21-控制項改為true=選取，即為有外框線者
                control.IsAccessible = selected;
                //22-改變外框線
                if (selected == true)
                    ((PictureBox)control).BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
                else
                    ((PictureBox)control).BorderStyle = System.Windows.Forms.BorderStyle.None;

            }
        }

        /// <summary>
        /// Same first-item toggle, applied to variabilityPanel.
        /// </summary>
        private void ToggleSummaryPanelBorders(object sender, EventArgs e)
        {
            bool selected = true;
            //11-確認目前panel第1物件是否為選取色
            if (variabilityPanel.Controls.Count > 0)
            {
                if (variabilityPanel.Controls[0].IsAccessible == true)
                {
                    selected = false;
                }
            }
            //2-所有控制項選取的狀態保持一致
            foreach (Control control in variabilityPanel.Controls)
            {
                //21-控制項改為true=選取，即為有外框線者
                control.IsAccessible = selected;
                //22-改變外框線
                if (selected == true)
                    ((PictureBox)control).BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
                else
                    ((PictureBox)control).BorderStyle = System.Windows.Forms.BorderStyle.None;
            }
        }

        /// <summary>
        /// Unlike ToggleChartPanelBorders, count only grows when pictures are being selected. With
        /// three thumbnails, the first click shows 3 and the next click clears them and shows 0.
        /// </summary>
        private void ToggleSelectedChartsBorders(object sender, EventArgs e)
        {
            bool selected = true;
            //2-畫面控制項個數計數
            int count = 0;
            //3-確認目前panel第1物件是否為選取色
            if (exportFlowPanel.Controls.Count > 0)
            {
                if (exportFlowPanel.Controls[0].IsAccessible == true)
                {
                    selected = false;
                }
            }
            //2-所有控制項選取的狀態保持一致
            foreach (Control control in exportFlowPanel.Controls)
            {
                //21-控制項改為true=選取，即為有外框線者
                control.IsAccessible = selected;
                //22-改變外框線
                if (selected == true)
                {
                    ((PictureBox)control).BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
                    count += 1;
                }
                else
                    ((PictureBox)control).BorderStyle = System.Windows.Forms.BorderStyle.None;
            }
            //3-畫面右下角狀態條
            statusLabel.Text = "機率圖中，全部選取度為" + count.ToString() + "！";
        }
        private void LoadDataColumns(object sender, EventArgs e)
        {
            // Rebinds the bin size list to the codes returned for the chosen bin mode text.
            binSizeCombo.DataSource = LoadBinCodes(binModeCombo.Text);
        }
        //開啟檔案
        private void OpenDataFiles(object sender, EventArgs e)
        {
            //產出FTR分解多檔處理
            Datalet mydtl = new Datalet();
            // Opens one fixed file through Datalet with all three option flags false, then
            // disposes the Datalet.
            string[] files = new string[] { @"C:\Users\Public\Downloads\NTORQ9704728-03XOutputJPIntegSum.gz" };
            mydtl.Syrovio_OpenFiles(files, false, false, false);
            mydtl.Dispose();
        }
        //繪製menustrip(覆寫底色)
        private void DrawMenuStripBottomLine(object sender, PaintEventArgs e)
        {
            MenuStrip menu = (MenuStrip)sender;
            // Height - 1 is the last visible pixel row, so the line sits on the strip's bottom
            // edge.
            e.Graphics.DrawLine(Pens.LightSlateGray, 0, (menu).Height - 1, (menu).Width, (menu).Height - 1);
        }
        //將ToolStrip的上邊線改為白色(dotNet本來是gray)
        private void DrawToolStripTopLine(object sender, PaintEventArgs e)
        {
            ToolStrip strip = (ToolStrip)sender;
            // The clip is widened by 2 pixels past the strip so the line is not cut off by the
            // clip region of the paint event.
            e.Graphics.SetClip(new Rectangle(0, 0, (strip).Width + 2, (strip).Height + 2));
            // Draws a white line over the top row at y = 0.
            e.Graphics.DrawLine(Pens.White, 0, 0, (strip).Width, 0);
        }
        #region "Excel Export"
        //產生QA-GraphicReport
        private void GenerateProbabilityReport(object sender, EventArgs e)
        {
            // Runs on the UI thread, so Application.DoEvents is called at each stage to let the
            // status text repaint.
            this.statusLabel.Text = "主畫面選取項目輸出中！";
            SelectedTestsForChart = CurrentTestInfoTable.Copy();

            // The timestamp down to seconds gives each run its own .docx name in TempDirectory.
            string reportPath = TempDirectory + @"\QAReport_LotNo.B" + reportIndexCombo.Text + @"_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".docx";
            string title = @"OverKillRate_" + reportIndexCombo.Text + @"\";
            ReportBuilder myword = new ReportBuilder(reportPath);
            myword.AddHeaderFooter(CurrentVersion);

            myword.AddTitle(title);
            List<string> binyield = new List<string>();
            List<string> condition = new List<string>();
            // Only lot rows whose YrNo equals the chosen report index add their Bin value to the
            // yield text block.
            foreach (DataRow r in DataStore.LotInfoTable.Rows)
            {
                if (r["YrNo"].ToString() == reportIndexCombo.Text)
                {
                    binyield.Add(r["Bin"].ToString());
                    condition.Add(r["LotId"].ToString());
                }
            }
            myword.AddTextBlock("OverKill In/Out & Yield：", binyield);
            string[] ExportGraphicFiles = null;
            // Both values are parsed from the fixed string "0" and are passed to
            // SetupProbabilityChart in the places where RunChartGeneration passes width and
            // height.
            string x_minvalue = "0";
            string x_maxvalue = "0";
            string yieldtype = ComboChart.SelectedIndex.ToString();
            if (RegText.ValidateNumber(x_minvalue))
            {
                if (RegText.ValidateNumber(x_maxvalue))
                {
                    int t = 0;
                    int xminv = int.Parse(x_minvalue);
                    int xmaxv = int.Parse(x_maxvalue);
                    int yttrstatus = int.Parse(yieldtype);
                    // This report groups by LotId instead of the XAxisLabel used by the
                    // interactive chart run.
                    DataStore.GroupField = "LotId";
                    
                    Histo[] ZZ_probmapdots = DataStore.CreateProbabilityChart(CurrentRawdataTable, SelectedTestsForChart, CurrentRawTableIndex, ComboChart.SelectedIndex);
                    // The array has one slot per Histo. t only moves forward for non-null entries,
                    // so it never runs past the end.
                    ExportGraphicFiles = new string[ZZ_probmapdots.Length];
                    System.Windows.Forms.Application.DoEvents();//!!!!!important for process ui update
                    if (DataStore.ErrorFlag)
                    {
                        MessageBox.Show(DataStore.ErrorMsg, @"error while generate diagram", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                    {
                        foreach (Histo ZZ_probmapdot in ZZ_probmapdots)
                        {
                            if (ZZ_probmapdot != null)
                            {
                                Charting.Chartlet monchar = new Charting.Chartlet();
                                
                                if (chartStyleButton.BackgroundImage != null)
                                {
                                    ChartSetup.SetupProbabilityChart(monchar, ZZ_probmapdot, xminv, xmaxv, yttrstatus);
                                }
                                else
                                {
                                    ChartSetup.SetupProbabilityChart(monchar, ZZ_probmapdot, xminv, xmaxv, yttrstatus, chartStyleButton.BackColor);
                                }
                                monchar.BindChartData(ZZ_probmapdot.GroupData);
                                string s_GraphicName_bmp = TempImagePath + @"\DrawSavePic3.bmp";
                                // The file name comes from the chart's TitleX, passed through
                                // GetValidFileName, so charts with the same title overwrite each
                                // other's bitmap.
                                s_GraphicName_bmp = TempImagePath + RegText.GetValidFileName("ProbabilityPlot_" + ZZ_probmapdot.TitleX) + ".bmp";//之前檔名為數字
                                monchar.SaveChart(s_GraphicName_bmp, Charting.Chartlet.ChartTypes.Line, System.Drawing.Imaging.ImageFormat.Bmp);

                                ExportGraphicFiles[t] = s_GraphicName_bmp;
                                
                                myword.AddPictrures(new string[] { s_GraphicName_bmp });
                                t += 1;
                            }
                        }
                    }
                }
            }
            if (ExportGraphicFiles != null && ExportGraphicFiles.Length > 0)
            {
                this.statusLabel.Text = "圖表已取得，開啟範本中！";
                System.Windows.Forms.Application.DoEvents();//!!!!!important for process ui update
                // The document is saved and disposed before it is opened or converted, so the file
                // on disk is complete.
                myword.Save();
                myword.Dispose();
                if (AppConfig.ReportFormat == ReportFormats.Word)
                {
                    this.statusLabel.Text = "報表：" + myword.ReportFile;
                    System.Diagnostics.Process.Start(myword.ReportFile);
                }
                else
                {
                    //確認可使用之版本

                    Dalderen.Word2Pdf topdf = new Dalderen.Word2Pdf();
                    // PDF conversion needs a detected Word version of at least 4; otherwise the
                    // code falls back to opening the .docx.
                    if (topdf.WordVersion.HasValue && topdf.WordVersion.Value >= 4)
                    {
                        string inFile = myword.ReportFile;
                        // The PDF path is the same file name with .docx replaced by .pdf.
                        string outFile = inFile.Replace(".docx", ".pdf");
                        try
                        {
                            this.statusLabel.Text = "報表輸出PDF中...";
                            System.Windows.Forms.Application.DoEvents();
                            topdf.WordToPDF(inFile, outFile);
                            this.statusLabel.Text = "報表：" + outFile;
                            System.Diagnostics.Process.Start(outFile);
                        }
                        catch (Exception ex)
                        {
                            // On a conversion failure the .docx is kept and the full exception is
                            // shown.
                            MessageBox.Show(ex.ToString(), "生成PDF時發生錯誤, 請用Word開啟！", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        }

                    }
                    else
                    {
                        MessageBox.Show("MS Word版本無支援, 只能產出Word檔！","請確認環境！", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        this.statusLabel.Text = "報表：" + myword.ReportFile;
                        System.Diagnostics.Process.Start(myword.ReportFile);
                    }

                }
            }

        }
        #endregion
        private void CopyPictureToClipboard(object sender, EventArgs e)
        {
            // LogoPictureBox is set in OnPictureContextMenuOpening, so this relies on the context
            // menu having opened on a picture first.
            Clipboard.SetImage(LogoPictureBox.Image);
            statusLabel.Text = System.IO.Path.GetFileName(LogoPictureBox.ImageLocation) + " accopied to clipboard！";
        }
        private void OnPictureContextMenuOpening(object sender, CancelEventArgs e)
        {               //呼出的contextmenu，以sourcecontrol(picture)得知返回的location
            // Records which PictureBox the menu was opened on, for the menu actions that follow.
            LogoPictureBox = (PictureBox)((ContextMenuStrip)(sender)).SourceControl;
            int yieldType = ChartScaleIndex;
            if (LogoPictureBox.Tag != null)
            {
                // Tag is expected to be an int array; its second element holds the yield type used
                // to sync chartIndexComboBox.
                int[] tagValues = (int[])LogoPictureBox.Tag;
                if (tagValues.Length > 1)
                {
                    yieldType = tagValues[1];//yield type
                    // The combo box is only changed when it already has a selection and shows a
                    // different index.
                    if (chartIndexComboBox.SelectedIndex > -1)
                    {
                        if (chartIndexComboBox.SelectedIndex != yieldType)
                            chartIndexComboBox.SelectedIndex = yieldType;
                    }
                }
            }
        }
        
        private void ExportWaferGroupWorkbook(object sender, EventArgs e)
        {
            // Needs more than one group value. Duplicate values would make Dictionary.Add below
            // throw.
            string[] groupValues = DataStore.GetGrpValues(ComboFilterA.Text);
            if (groupValues.Length > 1)
            {

                if (SourceDataSet != null && SourceDataSet.Tables.Count > 0)
                {
                    //檢查group有作用
                    Dictionary<string, int> grpcount = new Dictionary<string, int>();
                    foreach (string groupName in groupValues)
                    {
                        grpcount.Add(groupName, 0);
                    }
                    foreach (DataRow row in SourceDataSet.Tables[0].Rows)
                    {
                        // Each row's key joins its first two columns with "_"; rows whose key is
                        // not a listed group are ignored.
                        string groupName = row[0].ToString() + "_" + row[1].ToString();
                        if (grpcount.ContainsKey(groupName))
                        {
                            grpcount[groupName] += 1;
                        }
                    }
                    // Exports only when every group has the same row count. For example, counts of
                    // 5 and 5 pass, while 5 and 4 show the warning.
                    int firstCount = grpcount[grpcount.Keys.ToArray()[0]];
                    bool same = true;
                    foreach (string groupName in grpcount.Keys)
                    {
                        if (grpcount[groupName] != firstCount)
                            same = false;
                    }
                    if (same)
                    {
                        ExcelExport2.WorkbookExporter exporter = new ExcelExport2.WorkbookExporter();
                        string ArrayReport = TempDirectory + @"\" + CurrentRawdataTable.TableName + @"_" + ComboFilterA.Text + "_ArrayMap.xlsx";
                        // CanCreateFile guards against a file with the same name that is still
                        // open.
                        if (CanCreateFile(ArrayReport))
                        {
                            exporter.ExportToFile(ArrayReport, SourceDataSet);

                            System.Diagnostics.Process.Start(TempDirectory);
                        }
                        else
                        {
                            MessageBox.Show("檔名被佔用，請關閉檔案, 稍候重試.." , "警告！", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                        // The exporter is disposed whether or not the file was written.
                        exporter.Dispose();
                    }
                    else
                    {
                        MessageBox.Show("群組條件必須有完整資料，不可有遺落項...", "警告！", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                else
                {
                    MessageBox.Show("尚未匯入Burn In 資料！", "警告！", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            else
            {
                MessageBox.Show("群組條件不正確，生成Array Map需1或2指定！", "警告！", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void OpenOutputFolder(object sender, EventArgs e)
        {
            // Forward slashes are turned into backslashes and a trailing backslash is added before
            // the folder is opened in Explorer.
            Process.Start(TempDirectory.Replace(@"/", @"\") + @"\");
        }

        /// <summary>
        /// Runs for each painted row. If no column is named "適用模組", column 0 is used, and when
        /// several match, the last one wins.
        /// </summary>
        private void DrawRowMarkerIcon(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            DataGridView grid = (DataGridView)sender;
            //假設BasicOutput的Config正確且在首位
            int columnIndex = 0;
            foreach (DataGridViewColumn column in grid.Columns)
            {
                if (column.Name == "適用模組")
                {
                    columnIndex = column.Index;
                }
            }
            // Rescans every row on each row paint and tags the header of each row whose module
            // cell reads "BasicOutput". A null cell value would throw in ToString.
            foreach (DataGridViewRow row in grid.Rows)
            {
                if (row.Cells[columnIndex].Value.ToString() == "BasicOutput")
                {
                    row.HeaderCell.Tag = true;
                }
            }
            // Draws a 16x16 icon 10 pixels in and vertically centred. For a row at Y 100 with
            // height 22, the top is 100 - 8 + 11 = 103, so the icon spans 103 to 119.
            if (grid.Rows[e.RowIndex].HeaderCell.Tag != null && (bool)grid.Rows[e.RowIndex].HeaderCell.Tag == true)
                e.Graphics.DrawIcon(Properties.Resources.icons8_r_48,
                    new Rectangle(
                        e.RowBounds.Location.X + 10,
                        e.RowBounds.Location.Y - 8 + e.RowBounds.Height / 2,
                        16, 16));
        }
    }
}
