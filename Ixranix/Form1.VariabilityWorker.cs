/*
 * Turns the tests picked by the user into chart images and thumbnails. OnGenerateReportClick shows
 * a filter or test-select dialog, reads the chart size and range option, and starts reportWorker
 * with GenerateVariabilityCharts in place of the extraction handlers. The worker saves one bitmap
 * per selected test and hands each to the UI thread through ChartJob. OnChartGenerationCompleted
 * then puts the extraction handlers back. XAxisLabel, YAxisLabel, ChartOffset, chartWidth and
 * chartHeight are set on the UI thread before the worker starts and read by it. BuildScatterPlots
 * and CreateVariabilityChart build charts on the calling thread and share the same DataStore
 * settings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Charting;
using FanG;
using System.Drawing.Imaging;

namespace Ixranix
{
    public partial class Form1 : Form
    {
        #region: GUI configure method

        /// <summary>
        /// Runs the whole report flow for one click. It shows a dialog, reapplies the filter if the
        /// dialog was applied, then starts chart generation on reportWorker once size and range
        /// input pass validation.
        /// </summary>
        private void OnGenerateReportClick(object sender, EventArgs e)
        {
            // CurrentReport is set even when the user later cancels the dialog.
            CurrentReport = LocalizedStrings.StringLookup.Lookup(14162);
            statusLabel.Text = LocalizedStrings.StringLookup.Lookup(55664);

            // Cleared before either dialog is shown, so dfwin opens in its non-select mode for
            // this flow.
            dfwin.FilterOrSelect = false;

            // SocketTimeoutMs is used here as a row-count threshold. When the test-info table has
            // more rows than that, only tswin is shown; otherwise dfwin is shown.
            if(CurrentTestInfoTable.Rows.Count > SocketTimeoutMs)
            {
                tswin.ShowDialog();
            }
            else
            {
                dfwin.ShowDialog();
            }

            // Either window's apply flag lets generation proceed. Cancelling both skips every step
            // below.
            if(dfwin.FilterWindowApplyStatus == true || tswin.TestSelectWindowApplyStatus == true)
            {
                // Refiltering and rebinding happen only on the dfwin path, which is the same
                // row-count test as above.
                if(!(CurrentTestInfoTable.Rows.Count > SocketTimeoutMs))
                {
                    // The grids are unbound before DoFilterActions and ApplyTestSelection change
                    // the tables, then bound again afterwards. DoEvents lets the emptied grids
                    // repaint first.
                    rawDataGrid.DataSource = null;
                    testInfoGrid.DataSource = null;
                    Application.DoEvents();

                    dfwin.DoFilterActions();

                    ApplyTestSelection();

                    // Columns are built before DataSource is set so the grid uses them for the new
                    // table. ConfigureEditableColumns runs after binding because it works on the
                    // bound test-info grid.
                    BuildGridColumns(rawDataGrid, CurrentRawdataTable);
                    rawDataGrid.DataSource = CurrentRawdataTable;
                    rawDataGrid.Refresh();
                    testInfoGrid.DataSource = CurrentTestInfoTable;
                    ConfigureEditableColumns();
                }

                // With no selected tests nothing is started, and the status shows a message
                // instead.
                if(SelectedTestsForChart.Rows.Count > 0)
                {
                    // RunWorkerAsync throws if the worker is still running, so a second click
                    // during generation is ignored.
                    if(reportWorker.IsBusy)
                        return;

                    // The chart width comes from optionsValueTextBox and the height from
                    // heightTextBox. Both are validated below before int.Parse is called.
                    String columnNum = optionsValueTextBox.Text.Trim();
                    String pageNum = heightTextBox.Text.Trim();

                    // The worker reads these fields, so they must be set before RunWorkerAsync.
                    XAxisLabel = firstSeparatorBox.SelectedValue.ToString().Trim();
                    YAxisLabel = secondSeparatorBox.SelectedValue.ToString().Trim();

                    // ChartOffset picks the Y-axis padding case in GenerateVariabilityCharts. It
                    // stays 0 when the combo text matches none of the five strings, and then no
                    // padding is applied.
                    ChartOffset = 0;
                    String rangeOption = rowComboBox.Text.ToString().Trim();

                    if(rangeOption == LocalizedStrings.StringLookup.Lookup(55062))
                    {
                        ChartOffset = 1;
                    }
                    else if(rangeOption == LocalizedStrings.StringLookup.Lookup(54028))
                    {
                        ChartOffset = 2;
                    }
                    else if(rangeOption == LocalizedStrings.StringLookup.Lookup(54044))
                    {
                        ChartOffset = 3;
                    }
                    else if(rangeOption == LocalizedStrings.StringLookup.Lookup(55078))
                    {
                        ChartOffset = 4;
                    }
                    else if(rangeOption == LocalizedStrings.StringLookup.Lookup(55094))
                    {
                        ChartOffset = 5;
                    }

                    // The width is checked first. Each failed check shows its own message with the
                    // same caption.
                    if(RegText.ValidateNumber(columnNum))
                    {
                        if(RegText.ValidateNumber(pageNum))
                        {
                            chartWidth = int.Parse(columnNum);
                            chartHeight = int.Parse(pageNum);
                            // Old charts are removed before the worker adds new thumbnails to the
                            // panel.
                            variabilityPanel.Controls.Clear();

                            // Swaps the worker's DoWork from extraction to chart generation.
                            // Removing a handler that is not attached has no effect, so running
                            // this twice cannot stack handlers. OnChartGenerationCompleted
                            // reverses every swap.
                            reportWorker.DoWork -= new DoWorkEventHandler(ExtractWorkerDoWork);
                            reportWorker.DoWork += new DoWorkEventHandler(GenerateVariabilityCharts);

                            // The completion handler must be attached before RunWorkerAsync, or
                            // the handlers would not be restored when the worker ends.
                            reportWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnChartGenerationCompleted);
                            reportWorker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(OnExtractionCompleted);

                            // Progress is routed to OnProgressPercentChanged while charts are
                            // built.
                            reportWorker.ProgressChanged -= new ProgressChangedEventHandler(OnExtractionProgressChanged);
                            reportWorker.ProgressChanged += new ProgressChangedEventHandler(OnProgressPercentChanged);

                            // Progress events are posted back to the UI thread, so the bar is
                            // reset and shown before any of them reaches it.
                            reportWorker.RunWorkerAsync();
                            progressBar.Value = 0;
                            progressBar.Visible = true;
                        }
                        else
                        {
                            MessageBox.Show(LocalizedStrings.StringLookup.Lookup(53484), LocalizedStrings.StringLookup.Lookup(53574), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        }
                    }
                    else
                    {
                        MessageBox.Show(LocalizedStrings.StringLookup.Lookup(53608), LocalizedStrings.StringLookup.Lookup(53574), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                }
                else
                {
                    // Reached when the dialog was applied but no tests are selected for charting.
                    statusLabel.Text = LocalizedStrings.StringLookup.Lookup(54466);
                }
            }
        }
        #endregion

        #region: Main card drawing method           
        /// <summary>
        /// Builds one scatter chart per entry from DataStore.GetCombinedScatterPlotReport. Each
        /// chart is saved as a bitmap and shown as a clickable PictureBox in scatterPanel. Any
        /// chart already in the panel is removed first, even if the input later fails validation.
        /// </summary>
        private void BuildScatterPlots()
        {
            scatterPanel.Controls.Clear();
            String widthText = scatterWidthBox.Text.Trim();
            String heightText = scatterHeightBox.Text.Trim();
            // The axis mode is the combo's selected index as text. It is parsed back to int and
            // passed to every chart. An index of -1 parses as -1.
            String axisText = ScatterAxisComboBox.SelectedIndex.ToString();

            if(RegText.ValidateNumber(widthText))
            {
                if(RegText.ValidateNumber(heightText))
                {
                    int plotWidth = int.Parse(widthText);
                    int plotHeight = int.Parse(heightText);
                    int axisMode = int.Parse(axisText);

                    // GroupSeparator must be set before the report call, which reads it. ErrorFlag
                    // is checked after the call instead of relying on an exception.
                    DataStore.GroupSeparator = scatterSeparatorBox.SelectedValue.ToString().Trim();
                    Histo[] plots = DataStore.GetCombinedScatterPlotReport(CurrentRawdataTable, SelectedTestsForChart);

                    if(DataStore.ErrorFlag == false)
                    {
                        int index = 1;

                        // index starts at 1, so each picture's Tag holds a 1-based position and
                        // the axis mode.
                        foreach(Histo plotData in plots)
                        {
                            Charting.Chartlet ct = new Charting.Chartlet();

                            // OnPickColorClick clears the button's BackgroundImage after a pick. A
                            // null image therefore means a colour was chosen, and that colour is
                            // passed on; otherwise the overload without a colour is used.
                            if(scatterColorButton.BackgroundImage != null)
                            {
                                ChartSetup.SetupCombinedScatterChart(ct, plotData, plotWidth, plotHeight, axisMode);
                            }
                            else
                            {
                                ChartSetup.SetupCombinedScatterChart(ct, plotData, plotWidth, plotHeight, scatterColorButton.BackColor, axisMode);
                            }

                            // The margins and X sample size are fixed values applied after the
                            // setup call.
                            ct.InflateLeft = 30;
                            ct.InflateBottom = 10;
                            ct.XLabels.SampleSize = 1;
                            ct.BindChartData(plotData.GroupData);

                            // The second assignment replaces the first, so the file name comes
                            // from the plot title made file-safe. Plots with equal titles write to
                            // the same file.
                            String bitmapPath = TempImagePath + LocalizedStrings.StringLookup.Lookup(54594) + index.ToString() + LocalizedStrings.StringLookup.Lookup(47648);
                            bitmapPath = TempImagePath + RegText.GetValidFileName(plotData.Title) + LocalizedStrings.StringLookup.Lookup(47648);
                            ct.SaveChart(bitmapPath, Charting.Chartlet.ChartTypes.ScatterPlot, ImageFormat.Bmp);

                            // The PictureBox loads the saved bitmap from disk by path and has the
                            // same size as the chart.
                            PictureBox pb = new PictureBox();
                            pb.ImageLocation = bitmapPath;
                            pb.Width = plotWidth;
                            pb.Height = plotHeight;
                            // TogglePictureBorder and pictureMenu are shared by all pictures and
                            // read the Tag to tell which plot was used.
                            pb.Tag = new int[] { index, axisMode };
                            pb.Click += new EventHandler(TogglePictureBorder);
                            pb.ContextMenuStrip = pictureMenu;
                            scatterPanel.Controls.Add(pb);
                            // Lets the panel paint each picture as it is added instead of only
                            // after the loop ends.
                            Application.DoEvents();

                            index++;
                        }

                        // The status reports how many plots were built.
                        statusLabel.Text = plots.Length.ToString() + LocalizedStrings.StringLookup.Lookup(55470);
                    }
                    else
                    {
                        MessageBox.Show(DataStore.ErrorMsg, LocalizedStrings.StringLookup.Lookup(54156), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                }
                else
                {
                    MessageBox.Show(LocalizedStrings.StringLookup.Lookup(53484), LocalizedStrings.StringLookup.Lookup(53574), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
            else
            {
                MessageBox.Show(LocalizedStrings.StringLookup.Lookup(53608), LocalizedStrings.StringLookup.Lookup(53574), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Builds and saves one variability chart for a single test row, using cpk as the padding
        /// case, and returns the bitmap path. On a DataStore error it shows the message and returns
        /// an empty string. It runs the same steps as GenerateVariabilityCharts does for each row,
        /// but does not start a worker.
        /// </summary>
        private string CreateVariabilityChart(DataRow singleTest, int cpk)
        {
            // return the bitmap path
            DataStore.GroupColumn2 = XAxisLabel;
            DataStore.SecondGroupColumn = YAxisLabel;
            // GroupColumn2 and SecondGroupColumn must be set before this call, which groups
            // CurrentRawdataTable by them.
            Histo chartData = DataStore.GetVariabilityChart(CurrentRawdataTable, singleTest, cpk);

            if(DataStore.ErrorFlag == true)
            {
                MessageBox.Show(DataStore.ErrorMsg, LocalizedStrings.StringLookup.Lookup(55518), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return "";
            }

            // N is the number of groups. It sizes the box plot array, with one slot per median.
            Int32 N = chartData.NewMedian.Count;
            String t = chartData.Title;
            String tx = chartData.TitleX;
            String ty = chartData.TitleY;
            String u = chartData.Unit;

            String ll = "";

            // A nullable's ToString gives an empty string when it is null, so the empty checks
            // below stand for null checks.
            if(chartData.LLM != null)
                ll = chartData.LLM.ToString();

            String hl = "";

            if(chartData.HLM != null)
                hl = chartData.HLM.ToString();

            String m = chartData.Mean.ToString();
            String s = chartData.Stdev.ToString();
            String mx = chartData.Max.ToString();
            String mn = chartData.Min.ToString();

            String cp = "";

            if(chartData.CPK != null)
                cp = chartData.CPK.ToString();

            // fmt, fmx and fmn get 0 when the value is null and the cast value otherwise.
            Single fmt = 0;

            if(chartData.Mean != null)
            {
                fmt = (Single)chartData.Mean;
            }

            Single fmx = 0;

            if(chartData.Max != null)
            {
                fmx = (Single)chartData.Max;
            }

            Single fmn = 0;

            if(chartData.Min != null)
            {
                fmn = (Single)chartData.Min;
            }


            // Create N Q1-Q3 boxplots for the Variability chart.
            BoxPlotAttribute[] boxPlots = new BoxPlotAttribute[N];

            for(int n = 0; n < chartData.NewMedian.Count; ++n)
            {
                // Groups without a median get a null slot, so the array stays aligned with the
                // group order. Q1, Q3 and the tails are cast without a null check once the median
                // is present.
                if(chartData.NewMedian[n].HasValue)
                {
                    boxPlots[n] = new BoxPlotAttribute();
                    boxPlots[n].Median = (float)(chartData.NewMedian[n]);
                    boxPlots[n].Q1 = (float)(chartData.NewQ1[n]);
                    boxPlots[n].Q3 = (float)(chartData.NewQ3[n]);
                    boxPlots[n].LTail = (float)(chartData.NewLTail[n]);
                    boxPlots[n].UTail = (float)(chartData.NewUTail[n]);
                }
                else
                {
                    boxPlots[n] = null;
                }
            }

            // Create main chart
            Charting.Chartlet ct = new Charting.Chartlet();

            // Group factors are passed only when there is more than one; with one factor the chart
            // keeps its own default.
            if(chartData.GroupFactorList.Count > 1)
            {
                ct.GroupFactors = new List<String>(chartData.GroupFactorList);
            }

            ct.AppearanceStyle = Charting.Chartlet.AppearanceStyles.Line_2D_Aurora_ThinSquare_NoGlow_NoBorder;
            ct.ChartType = Charting.Chartlet.ChartTypes.Variability;
            ct.LineConnectionRadius = 3;
            ct.ChartTitle.Text = LocalizedStrings.StringLookup.Lookup(55548) + t;
            ct.ChartTitle.OffsetY = -15;
            ct.Background.DrawGrid = false;
            ct.Colorful = false;
            ct.Width = chartWidth;
            ct.Height = chartHeight;

            // When the mean rounds to 0 at three decimals, the value format is cleared and the
            // left margin is widened by 50. A null mean takes the same path.
            if(chartData.Mean != null && Math.Round((Single)chartData.Mean, 3) != 0)
                ct.YLabels.ValueFormat = LocalizedStrings.StringLookup.Lookup(9512);
            else
            {
                ct.YLabels.ValueFormat = "";
                ct.InflateLeft = 50;
            }

            ct.XLabels.Font = new System.Drawing.Font(LocalizedStrings.StringLookup.Lookup(3542), 8, FontStyle.Regular);
            ct.ChartTitle.Font = new System.Drawing.Font(LocalizedStrings.StringLookup.Lookup(3542), 8, FontStyle.Regular);
            ct.Tips.Show = false;
            ct.Shadow.Enable = false;
            ct.XLabels.RotateAngle = 0;

            // The line colour comes from auroraButton only when a colour was picked on
            // scatterColorButton.
            if(scatterColorButton.BackgroundImage == null)
                ct.Aurora[0] = auroraButton.BackColor;

            // The box plots are attached only when the check box is ticked. Null slots are passed
            // through as they are.
            if(BoxPlotCheckBox.Checked == true)
            {
                ct.StatisticalCharts.BoxPlots = boxPlots;
                ct.StatisticalCharts.Show = true;
                ct.StatisticalCharts.ShowBoxPlots = true;
            }

            // Max and Min pass through ToString and back; either is left at the chart default
            // when it is null, because its ToString is then empty.
            if(mx != "")
                ct.MaxValueY = double.Parse(mx.ToString());
            if(mn != "")
                ct.MinValueY = double.Parse(mn.ToString());

            // LSL, HSL
            Double uS = ct.MaxValueY;
            // The padding base starts at the data Max and Min already set on the chart, and is
            // replaced by HLM and LLM when those limits are present.
            Double dS = ct.MinValueY;

            if(!String.IsNullOrEmpty(hl))
                uS = double.Parse(hl.ToString());
            if(!String.IsNullOrEmpty(ll))
                dS = double.Parse(ll.ToString());

            // Pads the Y range by a fraction of the span between the two bounds. With uS 10 and dS
            // 4 the span is 6: case 1 adds 0.6 each side, giving 3.4 to 10.6, and case 5 adds 27,
            // giving -23 to 37. Any other value keeps the range as it is.
            switch(cpk)
            {
                case 1:
                    ct.MaxValueY = uS + (uS - dS) / 10;
                    ct.MinValueY = dS - (uS - dS) / 10;
                    break;
                case 2:
                    ct.MaxValueY = uS + (uS - dS) / 2;
                    ct.MinValueY = dS - (uS - dS) / 2;
                    break;
                case 3:
                    ct.MaxValueY = uS + (uS - dS);
                    ct.MinValueY = dS - (uS - dS);
                    break;
                case 4:
                    ct.MaxValueY = uS + 2 * (uS - dS);
                    ct.MinValueY = dS - 2 * (uS - dS);
                    break;
                case 5:
                    ct.MaxValueY = uS + 4.5 * (uS - dS);
                    ct.MinValueY = dS - 4.5 * (uS - dS);
                    break;
            }

            // Need to resolve conflict
            if(ct.MaxValueY < ct.MinValueY)
            {
                // Swaps the bounds when padding or limits left Max below Min. This can happen, for
                // example, when HLM is below LLM.
                Double d = ct.MaxValueY;
                ct.MaxValueY = ct.MinValueY;
                ct.MinValueY = d;
            }
            else if(ct.MaxValueY == ct.MinValueY)
            {
                // A flat range is widened by half of each bound's size, so 8 and 8 become 4 and
                // 12. When both are 0 they stay equal.
                ct.MaxValueY += Math.Abs(ct.MaxValueY) * 0.5;
                ct.MinValueY -= Math.Abs(ct.MinValueY) * 0.5;
            }

            // The spec values are only marked loaded when present. From here on uS and dS hold the
            // limits drawn as lines and no longer affect the axis range.
            if(mx != "")
            {
                ct.SpecLine.MxLoaded = true;
                ct.SpecLine.Max = float.Parse(mx);
            }

            if(mn != "")
            {
                ct.SpecLine.MnLoaded = true;
                ct.SpecLine.Min = float.Parse(mn);
            }

            if(s != "")
            {
                ct.SpecLine.SLoaded = true;
                ct.SpecLine.StDevValue = float.Parse(s);
            }

            if(cp != "")
            {
                ct.SpecLine.CLoaded = true;
                ct.SpecLine.CPK = float.Parse(cp);
            }

            if(ll != "")
            {
                dS = float.Parse(ll);
                ct.SpecLine.LLoaded = true;
                ct.SpecLine.LowLimit = (Single)dS;
            }

            if(hl != "")
            {
                uS = float.Parse(hl);
                ct.SpecLine.HLoaded = true;
                ct.SpecLine.HighLimit = (Single)uS;
            }

            // Mean
            if(MeanLineCheckBox.Checked == true && m != "")
            {
                ct.SpecLine.MeanValue = float.Parse(m);
                ct.SpecLine.MLoaded = true;
                ct.SpecLine.Show = true;
                ct.ColorGuider.Show = true;
            }

            // When there is no unit, a looked-up default label is used.
            ct.YLabels.UnitText = u;

            if(String.IsNullOrEmpty(ct.YLabels.UnitText))
            {
                ct.YLabels.UnitText = LocalizedStrings.StringLookup.Lookup(10316);
            }

            ct.YLabels.LabelTitle = t;
            ct.XLabels.UnitText = XAxisLabel;
            // The data is bound after all settings are made, so the saved image uses them.
            ct.BindChartData(chartData.HistoData);

            String bitmapPath = "";
            // The second assignment sets the final path: the file name is built from a looked-up
            // prefix and the chart title, made file-safe.
            bitmapPath = TempImagePath + LocalizedStrings.StringLookup.Lookup(55570);
            bitmapPath = TempImagePath + RegText.GetValidFileName(LocalizedStrings.StringLookup.Lookup(55596) + chartData.Title) + LocalizedStrings.StringLookup.Lookup(47648);
            ct.SaveChart(bitmapPath, Charting.Chartlet.ChartTypes.Variability, ImageFormat.Bmp);

            return bitmapPath;
        }

        /// <summary>
        /// Click handler for the colour buttons. Clearing BackgroundImage is what the chart
        /// builders check to use BackColor, so a colour must be confirmed here before it takes
        /// effect.
        /// </summary>
        private void OnPickColorClick(object sender, EventArgs e)
        {
            // The dialog result is not checked, so on cancel the button gets the dialog's current
            // colour.
            colorDialog.ShowDialog();
            ((Button)sender).BackColor = colorDialog.Color;
            ((Button)sender).BackgroundImage = null;
        }
        #endregion

        #region: Main action window, including data filter, data select, and final report compiler and viewer
        /// <summary>
        /// DoWork handler attached by OnGenerateReportClick. It runs on the worker thread and
        /// builds one variability chart per selected test with ChartOffset as the padding case.
        /// Each saved image is added to the panel through Invoke, and progress is reported after
        /// every row, whether or not that row failed.
        /// </summary>
        private void GenerateVariabilityCharts(object sender, DoWorkEventArgs e)
        {
            if(SelectedTestsForChart.Rows.Count > 0)
            {
                DataStore.GroupColumn2 = XAxisLabel.Trim();
                DataStore.SecondGroupColumn = YAxisLabel;
                Int32 proc = 0;
                Int32 error = 0;
                // total is a double, so the percentage below uses floating-point division.
                double total = SelectedTestsForChart.Rows.Count;

                foreach(DataRow r in SelectedTestsForChart.Rows)
                {
                    // RowChartState carries the form and the row to ChartJob. ChartJob then runs
                    // on the UI thread and adds the thumbnail.
                    RowChartState rowState = new RowChartState();
                    rowState.Form = this;
                    rowState.Row = r;

                    // Create Chart
                    DataStore.GroupColumn2 = XAxisLabel;
                    DataStore.SecondGroupColumn = YAxisLabel;
                    // This call runs once per row on the worker thread, using the DataStore
                    // grouping settings set just above.
                    Histo chartData = DataStore.GetVariabilityChart(CurrentRawdataTable, rowState.Row, ChartOffset);

                    // A failed row shows its message and produces no image, but still counts
                    // toward progress.
                    if(DataStore.ErrorFlag == true)
                    {
                        MessageBox.Show(DataStore.ErrorMsg, LocalizedStrings.StringLookup.Lookup(55518), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    else
                    {
                        ChartJob job = new ChartJob();
                        job.Context = rowState;

                        Int32 N = chartData.NewMedian.Count;
                        String t = chartData.Title;
                        String tx = chartData.TitleX;
                        String ty = chartData.TitleY;
                        String u = chartData.Unit;

                        String ll = "";

                        if(chartData.LLM != null)
                            ll = chartData.LLM.ToString();

                        String hl = "";

                        if(chartData.HLM != null)
                            hl = chartData.HLM.ToString();

                        // From here the steps match CreateVariabilityChart, except that
                        // ChartOffset picks the padding case and the path goes into job.ImageUrl.
                        String m = chartData.Mean.ToString();
                        String s = chartData.Stdev.ToString();
                        String mx = chartData.Max.ToString();
                        String mn = chartData.Min.ToString();

                        String cp = "";

                        if(chartData.CPK != null)
                            cp = chartData.CPK.ToString();

                        Single fmt = 0;

                        if(chartData.Mean != null)
                        {
                            fmt = (Single)chartData.Mean;
                        }

                        Single fmx = 0;

                        if(chartData.Max != null)
                        {
                            fmx = (Single)chartData.Max;
                        }

                        Single fmn = 0;

                        if(chartData.Min != null)
                        {
                            fmn = (Single)chartData.Min;
                        }


                        // Create N Q1-Q3 boxplot attributes for the Variability chart.
                        BoxPlotAttribute[] boxPlots = new BoxPlotAttribute[N];

                        // Null slots keep the box plot array aligned with the group order when a
                        // group has no median.
                        for(int n = 0; n < chartData.NewMedian.Count; ++n)
                        {
                            if(chartData.NewMedian[n].HasValue)
                            {
                                boxPlots[n] = new BoxPlotAttribute();
                                boxPlots[n].Median = (float)(chartData.NewMedian[n]);
                                boxPlots[n].Q1 = (float)(chartData.NewQ1[n]);
                                boxPlots[n].Q3 = (float)(chartData.NewQ3[n]);
                                boxPlots[n].LTail = (float)(chartData.NewLTail[n]);
                                boxPlots[n].UTail = (float)(chartData.NewUTail[n]);
                            }
                            else
                            {
                                boxPlots[n] = null;
                            }
                        }

                        // Create main chart
                        Charting.Chartlet ct = new Charting.Chartlet();

                        // Group factors are passed only when there are at least two.
                        if(chartData.GroupFactorList.Count > 1)
                        {
                            ct.GroupFactors = new List<String>(chartData.GroupFactorList);
                        }

                        ct.AppearanceStyle = Charting.Chartlet.AppearanceStyles.Line_2D_Aurora_ThinSquare_NoGlow_NoBorder;
                        ct.ChartType = Charting.Chartlet.ChartTypes.Variability;
                        ct.LineConnectionRadius = 3;
                        ct.ChartTitle.Text = LocalizedStrings.StringLookup.Lookup(55548) + t;
                        ct.ChartTitle.OffsetY = -15;
                        ct.Background.DrawGrid = false;
                        ct.Colorful = false;
                        ct.Width = chartWidth;
                        ct.Height = chartHeight;

                        // A mean that rounds to 0 at three decimals, or a null mean, clears the
                        // value format and widens the left margin by 50.
                        if(chartData.Mean != null && Math.Round((Single)chartData.Mean, 3) != 0)
                            ct.YLabels.ValueFormat = LocalizedStrings.StringLookup.Lookup(9512);
                        else
                        {
                            ct.YLabels.ValueFormat = "";
                            ct.InflateLeft = 50;
                        }
                        ct.XLabels.Font = new System.Drawing.Font(LocalizedStrings.StringLookup.Lookup(3542), 8, FontStyle.Regular);
                        ct.ChartTitle.Font = new System.Drawing.Font(LocalizedStrings.StringLookup.Lookup(3542), 8, FontStyle.Regular);
                        ct.Tips.Show = false;
                        ct.Shadow.Enable = false;
                        ct.XLabels.RotateAngle = 0;

                        // Same colour rule as in CreateVariabilityChart: auroraButton's colour is
                        // used only after a pick.
                        if(scatterColorButton.BackgroundImage == null)
                            ct.Aurora[0] = auroraButton.BackColor;


                        if(BoxPlotCheckBox.Checked == true)
                        {
                            ct.StatisticalCharts.BoxPlots = boxPlots;
                            ct.StatisticalCharts.Show = true;
                            ct.StatisticalCharts.ShowBoxPlots = true;
                        }

                        // Left at the chart default when Max or Min is null, because their ToString
                        // is then empty.
                        if(mx != "")
                            ct.MaxValueY = double.Parse(mx.ToString());
                        if(mn != "")
                            ct.MinValueY = double.Parse(mn.ToString());

                        // LSL, HSL
                        Double uS = ct.MaxValueY;
                        // The padding starts from the data Max and Min, and is replaced by HLM and
                        // LLM when those are present.
                        Double dS = ct.MinValueY;

                        if(!String.IsNullOrEmpty(hl))
                            uS = double.Parse(hl.ToString());
                        if(!String.IsNullOrEmpty(ll))
                            dS = double.Parse(ll.ToString());

                        // With span uS minus dS, cases 1 to 5 pad each side by a tenth, a half,
                        // one, two or four and a half spans. ChartOffset 0 leaves the range
                        // unchanged.
                        switch(ChartOffset)
                        {
                            case 1:
                                ct.MaxValueY = uS + (uS - dS) / 10;
                                ct.MinValueY = dS - (uS - dS) / 10;
                                break;
                            case 2:
                                ct.MaxValueY = uS + (uS - dS) / 2;
                                ct.MinValueY = dS - (uS - dS) / 2;
                                break;
                            case 3:
                                ct.MaxValueY = uS + (uS - dS);
                                ct.MinValueY = dS - (uS - dS);
                                break;
                            case 4:
                                ct.MaxValueY = uS + 2 * (uS - dS);
                                ct.MinValueY = dS - 2 * (uS - dS);
                                break;
                            case 5:
                                ct.MaxValueY = uS + 4.5 * (uS - dS);
                                ct.MinValueY = dS - 4.5 * (uS - dS);
                                break;
                        }

                        // Need to resolve conflict
                        if(ct.MaxValueY < ct.MinValueY)
                        {
                            // Bounds that were crossed by padding or limits are swapped back into
                            // order.
                            Double d = ct.MaxValueY;
                            ct.MaxValueY = ct.MinValueY;
                            ct.MinValueY = d;
                        }
                        else if(ct.MaxValueY == ct.MinValueY)
                        {
                            // Equal bounds are widened by half their absolute value, so 8 and 8
                            // become 4 and 12.
                            ct.MaxValueY += Math.Abs(ct.MaxValueY) * 0.5;
                            ct.MinValueY -= Math.Abs(ct.MinValueY) * 0.5;
                        }

                        // Each spec value is loaded only when its string is non-empty, that is,
                        // when the source value was not null.
                        if(mx != "")
                        {
                            ct.SpecLine.MxLoaded = true;
                            ct.SpecLine.Max = float.Parse(mx);
                        }

                        if(mn != "")
                        {
                            ct.SpecLine.MnLoaded = true;
                            ct.SpecLine.Min = float.Parse(mn);
                        }

                        if(s != "")
                        {
                            ct.SpecLine.SLoaded = true;
                            ct.SpecLine.StDevValue = float.Parse(s);
                        }

                        if(cp != "")
                        {
                            ct.SpecLine.CLoaded = true;
                            ct.SpecLine.CPK = float.Parse(cp);
                        }

                        // uS and dS now become the limit lines and no longer affect the axis
                        // range.
                        if(ll != "")
                        {
                            dS = float.Parse(ll);
                            ct.SpecLine.LLoaded = true;
                            ct.SpecLine.LowLimit = (Single)dS;
                        }

                        if(hl != "")
                        {
                            uS = float.Parse(hl);
                            ct.SpecLine.HLoaded = true;
                            ct.SpecLine.HighLimit = (Single)uS;
                        }

                        // Mean
                        if(MeanLineCheckBox.Checked == true && m != "")
                        {
                            ct.SpecLine.MeanValue = float.Parse(m);
                            ct.SpecLine.MLoaded = true;
                            ct.SpecLine.Show = true;
                            ct.ColorGuider.Show = true;
                        }

                        // A missing unit falls back to a looked-up default label.
                        ct.YLabels.UnitText = u;

                        if(String.IsNullOrEmpty(ct.YLabels.UnitText))
                        {
                            ct.YLabels.UnitText = LocalizedStrings.StringLookup.Lookup(10316);
                        }

                        ct.YLabels.LabelTitle = t;
                        ct.XLabels.UnitText = XAxisLabel;
                        ct.BindChartData(chartData.HistoData);

                        // The second assignment sets the final path from a looked-up prefix and
                        // the chart title. This path is what the thumbnail loads.
                        job.ImageUrl = TempImagePath + LocalizedStrings.StringLookup.Lookup(55570);
                        job.ImageUrl = TempImagePath + RegText.GetValidFileName(LocalizedStrings.StringLookup.Lookup(55596) + chartData.Title) + LocalizedStrings.StringLookup.Lookup(47648);
                        ct.SaveChart(job.ImageUrl, Charting.Chartlet.ChartTypes.Variability, ImageFormat.Bmp);

                        // Invoke blocks until the UI thread has added the thumbnail, so thumbnails
                        // are added in row order before the next chart is built.
                        System.Action action = new System.Action(job.AddPictureThumbnailToPanel);

                        this.Invoke(action);
                    }

                    // Progress counts every row, failed or not. For example, row 3 of 8 gives
                    // 37.5, which is cast to 37.
                    ++proc;
                    ReportProgress((int)(proc * 100.0 / total));
                }

                // error starts at 0 and this check reads it after the loop.
                if(error > 0)
                {
                    statusLabel.Text = error.ToString() + LocalizedStrings.StringLookup.Lookup(34082) + SelectedTestsForChart.Rows.Count.ToString() + LocalizedStrings.StringLookup.Lookup(54346);
                }
            }
            else
            {
                // The status label is updated through Invoke because this handler runs on the
                // worker thread.
                this.Invoke(new Action(() => statusLabel.Text = LocalizedStrings.StringLookup.Lookup(54466)));
            }
        }

        /// <summary>
        /// Runs on the UI thread when the worker ends. It restores the extraction handlers that
        /// OnGenerateReportClick swapped out, hides the progress bar, and reports either the
        /// worker's exception or the number of selected tests.
        /// </summary>
        private void OnChartGenerationCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The swap back happens before the error check, so the worker is restored for
            // extraction even when generation threw. Removing this handler while it runs does not
            // stop the current call.
            reportWorker.DoWork += new DoWorkEventHandler(ExtractWorkerDoWork);
            reportWorker.DoWork -= new DoWorkEventHandler(GenerateVariabilityCharts);
            reportWorker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(OnChartGenerationCompleted);
            reportWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnExtractionCompleted);
            reportWorker.ProgressChanged += new ProgressChangedEventHandler(OnExtractionProgressChanged);
            reportWorker.ProgressChanged -= new ProgressChangedEventHandler(OnProgressPercentChanged);

            // The bar is hidden in both the error case and the success case.
            progressBar.Visible = false;

            // An exception thrown in GenerateVariabilityCharts arrives here as e.Error. Its
            // message is shown and the status label is left unchanged.
            if(e.Error != null)
            {
                MessageBox.Show(e.Error.Message, LocalizedStrings.StringLookup.Lookup(55518), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            // The count is the number of selected tests, not the number of images that were
            // actually saved.
            statusLabel.Text = SelectedTestsForChart.Rows.Count.ToString() + LocalizedStrings.StringLookup.Lookup(55616);
        }

        #endregion
    }
}
