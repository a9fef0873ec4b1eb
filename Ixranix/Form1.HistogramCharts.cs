/*
 * Builds chart images from the raw data table for the tests in SelectedTestsForChart, saves each
 * one as a bitmap under TempImagePath, and shows them in picture boxes. RenderHistogramCharts does
 * all of this on the UI thread. StartReportGeneration reads the sizes, bin count and range mode
 * into form fields, moves reportWorker's handlers from the extraction handlers to the chart
 * handlers, and starts the worker. BuildChartsInBackground then draws one histogram per test row
 * and hands each image to the UI thread. FinishBackgroundBuild puts the extraction handlers back.
 * RefreshSelectedChart redraws the single chart in LogoPictureBox for the active tab, using the
 * int[] in its Tag: the row index is at [0] and the chart-type index is written to [1].
 */
using MathNet.Numerics.Statistics;
using System;
using System.Windows.Forms;
using System.Data;
using System.Data.OleDb;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

using NPOI.HPSF;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using MathNet.Numerics.LinearAlgebra.Double;
using MathNet.Numerics.LinearAlgebra.Complex;

using Charting;
using System.Management;
using System.IO.Ports;
namespace Ixranix
{
    /// <summary>
    /// Description for Form1.
    /// </summary>
    public partial class Form1 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Draws every histogram synchronously. It reads the width, height and bin count from the
        /// text boxes, turns the chart type into a group count, and gets a Histo array from
        /// DataStore. For each Histo it saves a bitmap and adds a picture box to chartFlowPanel.
        /// </summary>
        private void RenderHistogramCharts()
        {
            // The panel is cleared before any validation, so a rejected input still leaves the
            // panel empty.
            chartFlowPanel.Controls.Clear();

            string strW = groupByValueTextBox.Text.Trim();
            string strH = groupByNameTextBox.Text.Trim();
            string strNoB = binCountBox.Text.Trim();

            // The checks are nested in the order width, height, bin count. The first failing value
            // shows its own message and nothing after it runs.
            if (RegText.ValidateNumber(strW))
            {
                if (RegText.ValidateNumber(strH))
                {
                    if (RegText.ValidateNumber(strNoB))
                    {
                        // Values are parsed only after RegText.ValidateNumber has accepted the
                        // text.
                        int chartW = int.Parse(strW);
                        int chartH = int.Parse(strH);

                        int noOfbins = int.Parse(strNoB);


                        // A chart type that matches none of the four cases leaves groupCount at 0,
                        // and 0 is passed on as is. For example, "Dual Linear" gives 2 and "User
                        // Specified" gives 8.
                        int groupCount = 0;

                        switch (chartTypeBox.Text.ToString().Trim())
                        {
                            case "Linear":
                                groupCount = 1;
                                break;
                            case "Dual Linear":
                                groupCount = 2;
                                break;

                            case "Array Based":
                                groupCount = 3;
                                break;

                            case "User Specified":
                                groupCount = 8;
                                break;

                        }


                        // GroupSeparator2 is assigned on DataStore from the selected grouping
                        // column before either report call is made.
                        DataStore.GroupSeparator2 = groupByColumnComboBox.SelectedValue.ToString().Trim();

                        Histo[] DataPool;
                        // The combined and separated report calls take the same arguments;
                        // combinedModeCheck decides which one runs.
                        if (combinedModeCheck.Checked)
                            DataPool = DataStore.GetCombinedHistoReprot(CurrentRawdataTable, SelectedTestsForChart, CurrentRawTableIndex, includeEmptyCheck.Checked, noOfbins, groupCount);
                        else
                            DataPool = DataStore.GetSeperatedHistoReprot(CurrentRawdataTable, SelectedTestsForChart, CurrentRawTableIndex, includeEmptyCheck.Checked, noOfbins, groupCount);
                        // DataStore reports failure through ErrorFlag and ErrorMsg rather than by
                        // throwing. When the flag is set, only the message is shown and no chart
                        // is drawn.
                        if (DataStore.ErrorFlag == false)
                        {
                            int imgCount = 1;
                            foreach (Histo onehist in DataPool)
                            {
                                Chartlet onechart = new Chartlet();
                                // A non-null BackgroundImage selects the default colour overload.
                                // ChooseDefaultColor clears that image when the user picks a
                                // colour, so after a pick the button's BackColor is used instead.
                                if (HistogramButton.BackgroundImage != null)
                                {
                                    ChartSetup.SetupHistoChart(onechart, onehist, chartW, chartH);
                                }
                                else
                                {
                                    ChartSetup.SetupHistoChart(onechart, onehist, chartW, chartH, HistogramButton.BackColor);
                                }

                                // Data must be bound before SaveChart so that the saved bitmap
                                // contains it.
                                onechart.BindChartData(onehist.HistoData);
                                string imglocDisplay = TempImagePath + "images" + imgCount.ToString() + ".bmp";

                                // The saved file takes its name from the histogram title. "CALRERA
                                // TEST " plus the title goes through RegText.GetValidFileName, and
                                // ".bmp" is appended.
                                imglocDisplay = TempImagePath + RegText.GetValidFileName("CALRERA TEST " + onehist.Title) + ".bmp";

                                // The chart is written to disk as a BMP line chart. The picture
                                // box below loads it back through ImageLocation rather than being
                                // handed the image directly.
                                onechart.SaveChart(imglocDisplay, Chartlet.ChartTypes.Line, System.Drawing.Imaging.ImageFormat.Bmp);

                                System.Windows.Forms.PictureBox onepbx = new PictureBox();
                                onepbx.ImageLocation = imglocDisplay;
                                onepbx.Width = chartW;
                                onepbx.Height = chartH;
                                // Every picture box gets the same click handler,
                                // TogglePictureBorder, and shares the single pictureMenu context
                                // menu.
                                onepbx.Click += new EventHandler(TogglePictureBorder);

                                onepbx.ContextMenuStrip = pictureMenu;

                                chartFlowPanel.Controls.Add(onepbx);
                                // DoEvents lets the panel repaint after each chart, because this
                                // loop runs on the UI thread and would otherwise block redrawing
                                // until every chart is done.
                                Application.DoEvents();
                                imgCount++;
                            }

                            // The count shown is DataPool.Length, meaning every Histo that was
                            // returned.
                            statusLabel.Text = DataPool.Length.ToString() + " Graph(s) was/were created";
                        }
                        else
                        {
                            System.Windows.Forms.MessageBox.Show(DataStore.ErrorMsg, "Error Occured!", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        }

                    }
                    else
                    {
                        MessageBox.Show("Invalid number of bins", "Error Occured!", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    }
                }
                else
                {
                    MessageBox.Show("Invalid chart height value", "Error Occured!", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                }
            }
            else
            {
                MessageBox.Show("Invalid chart width value", "Error Occured!", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }


        /// <summary>
        /// Returns at once while the worker is busy, so a second click cannot rewire the handlers
        /// mid-run. The fields set here (ChartRangeMode, XAxisLabel, ChartMargin, ChartLineWidth,
        /// chartWidth, chartHeight) are what BuildChartsInBackground reads.
        /// </summary>
        private void StartReportGeneration(object sender, EventArgs e)
        {
            if (reportWorker.IsBusy)
                return;
            CurrentReport = "Histogram Report";
            statusLabel.Text = SelectedTestsForChart.Rows.Count.ToString() + " Test(s) was/were selected`";
            // Enum.Parse throws ArgumentException unless the chart type text is exactly a member
            // name of ChartDisplayRangeMode.
            ChartRangeMode = (ChartDisplayRangeMode)Enum.Parse(typeof(ChartDisplayRangeMode), chartTypeBox.Text);
            XAxisLabel = groupByColumnComboBox.SelectedValue.ToString().Trim();
            string strW = groupByValueTextBox.Text.Trim();
            string strH = groupByNameTextBox.Text.Trim();
            // The bin count is stored in ChartMargin and also sets the line width. For example, 30
            // gives width 2, 60 gives 4 because the second test overrides the first, and 20 leaves
            // ChartLineWidth unchanged. Invalid text leaves both fields unchanged.
            if (RegText.ValidateNumber(binCountBox.Text))
            {
                ChartMargin = int.Parse(binCountBox.Text.Trim());
                if (ChartMargin > 25)
                    ChartLineWidth = 2;
                if (ChartMargin > 50)
                    ChartLineWidth = 4;
            }

            // The worker starts only when both the width and the height are valid. Otherwise the
            // method ends without any message.
            if (RegText.ValidateNumber(strW))
            {
                if (RegText.ValidateNumber(strH))
                {
                    chartWidth = int.Parse(strW);
                    chartHeight = int.Parse(strH);
                    chartFlowPanel.Controls.Clear();
                    // This swaps reportWorker from its extraction handlers to the chart handlers
                    // for DoWork, RunWorkerCompleted and ProgressChanged. FinishBackgroundBuild
                    // reverses each swap, and the wiring must be complete before RunWorkerAsync is
                    // called.
                    reportWorker.DoWork -= ExtractWorkerDoWork;
                    reportWorker.DoWork += BuildChartsInBackground;
                    reportWorker.RunWorkerCompleted += FinishBackgroundBuild;
                    reportWorker.RunWorkerCompleted -= OnExtractionCompleted;

                    reportWorker.ProgressChanged -= OnExtractionProgressChanged;
                    reportWorker.ProgressChanged += OnProgressPercentChanged;
                    reportWorker.RunWorkerAsync();
                    // The progress bar is reset and shown here on the UI thread. The worker only
                    // reports progress values.
                    progressBar.Value = 0;
                    progressBar.Visible = true;
                }
            }
        }

        /// <summary>
        /// Runs on the worker thread. For each selected test row it builds a histogram whose
        /// element type depends on XAxisLabel, draws and saves a bitmap, and calls Invoke so the
        /// image is added on the UI thread.
        /// </summary>
        private void BuildChartsInBackground(object sender, System.ComponentModel.DoWorkEventArgs e)
        {

            if (SelectedTestsForChart.Rows.Count > 0)
            {
                // GroupField is set once, before the loop, from the label captured by
                // StartReportGeneration.
                DataStore.GroupField = XAxisLabel.Trim();

                // pros counts rows processed and feeds the progress figure. shittyPrgrsNo counts
                // rows that produced no usable histogram. jj is the total row count.
                int pros = 0;
                int shittyPrgrsNo = 0;
                int jj = SelectedTestsForChart.Rows.Count;
                foreach (DataRow onerow in SelectedTestsForChart.Rows)
                {
                    // The context carries the form and the current row to ChartDispatch, which
                    // adds the image on the UI thread.
                    ChartRowContext rowContext = new ChartRowContext();
                    rowContext.Owner = this;
                    rowContext.TestRow = onerow;
                    ChartDataGroup onehist = null;

                    // The label picks the value type. A label starting with "Z" or "Q" uses int.
                    // "Failure Mode", "Root Cause" or an empty label uses string, and only that
                    // branch passes CurrentRawdataTable to GetGroupValues. Any other label uses
                    // byte.
                    if (XAxisLabel.StartsWith("Z") | XAxisLabel.StartsWith("Q"))// For integer values
                    {
                        Dictionary<string, List<int>> groupValues = DataStore.GetGroupValues<int>(XAxisLabel, CurrentRawTableIndex, null);
                        onehist = DataStore.GetNewHistogram<int>(CurrentRawdataTable, rowContext.TestRow, XAxisLabel, XAxisLabel, groupValues, ChartRangeMode, ChartMargin);
                    }
                    else if (XAxisLabel == "Failure Mode" | XAxisLabel == "Root Cause" | XAxisLabel == "")
                    {

                        Dictionary<string, List<string>> groupValues = DataStore.GetGroupValues<string>(XAxisLabel, CurrentRawTableIndex, CurrentRawdataTable);
                        // Only the string branch catches exceptions. When GetNewHistogram throws,
                        // the text is shown and onehist stays null, so the row counts as not
                        // created unless ErrorFlag is set.
                        try
                        {
                            onehist = DataStore.GetNewHistogram<string>(CurrentRawdataTable, rowContext.TestRow, XAxisLabel, XAxisLabel, groupValues, ChartRangeMode, ChartMargin);
                        }
                        catch (Exception onerr)
                        {
                            MessageBox.Show(onerr.ToString());
                        }

                    }
                    else
                    {
                        Dictionary<string, List<byte>> groupValues = DataStore.GetGroupValues<byte>(XAxisLabel, CurrentRawTableIndex, null);
                        onehist = DataStore.GetNewHistogram<byte>(CurrentRawdataTable, rowContext.TestRow, XAxisLabel, XAxisLabel, groupValues, ChartRangeMode, ChartMargin);
                    }




                    // ErrorFlag is checked after each row. An error shows its message and the loop
                    // moves on to the next row without adding to the not-created count.
                    if (DataStore.ErrorFlag)
                    {
                        MessageBox.Show(DataStore.ErrorMsg, "Error Occured!", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    }
                    else
                    {
                        // A null histogram, a null GroupDataSet or an empty GroupDataSet produces
                        // no chart and adds one to shittyPrgrsNo.
                        if (onehist != null && onehist.GroupDataSet != null && onehist.GroupDataSet.Count > 0)
                        {
                            /// One set of data
                            ChartDispatch dispatch = new ChartDispatch();
                            // The dispatch object carries the row context and the saved image path
                            // across to the UI thread.
                            dispatch.Context = rowContext;
                            Chartlet onechart = new Chartlet();
                            if (HistogramButton.BackgroundImage != null)
                            {
                                // This uses the same BackgroundImage-or-BackColor rule as the
                                // synchronous path, and also passes ChartLineWidth.
                                ChartSetup.SetupHistoChart(onechart, onehist, chartWidth, chartHeight, ChartLineWidth);
                            }
                            else
                            {
                                ChartSetup.SetupHistoChart(onechart, onehist, chartWidth, chartHeight, HistogramButton.BackColor, ChartLineWidth);
                            }
                            onechart.BindChartData(onehist);
                            onehist.Dispose();

                            dispatch.ImagePath = TempImagePath + "images" + "3" + ".bmp";

                            // The bitmap name is built from "CALRERA TEST " plus the title,
                            // through GetValidFileName.
                            dispatch.ImagePath = TempImagePath + RegText.GetValidFileName("CALRERA TEST " + onehist.Title) + ".bmp";

                            onechart.SaveChart(dispatch.ImagePath, Chartlet.ChartTypes.Line, System.Drawing.Imaging.ImageFormat.Bmp);

                            // Invoke is synchronous, so the worker waits until AddChartImage has
                            // run on the UI thread. Images are therefore added in row order, and
                            // each file already exists when it is added.
                            Action showAction = new Action(dispatch.AddChartImage);

                            this.Invoke(showAction);
                        }
                        else
                        {
                            shittyPrgrsNo++;
                        }
                    }


                    // Progress is pros*100.0/jj truncated to int; for example, 3 rows of 8 gives
                    // 37.5, which becomes 37. It is reported only while ShowGridLines is true.
                    pros++;
                    if (ShowGridLines)
                    {
                        ReportProgress((int)((pros * 100.0) / jj));
                    }
                }

                // A single summary message after the loop gives how many of the selected tests
                // produced no chart.
                if (shittyPrgrsNo > 0)
                {
                    MessageBox.Show(shittyPrgrsNo.ToString() + " out of " + SelectedTestsForChart.Rows.Count.ToString() + " chart(s) weren't created. Please check your report configuration", "Caution", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                }


            }

            else
            {
                // The status label is set through Invoke because this code runs on the worker
                // thread.
                this.Invoke(new Action(() => statusLabel.Text = "There is nothing to create chart"));
                return;
            }



        }

        /// <summary>
        /// Runs when the worker finishes. It restores the extraction handlers that
        /// StartReportGeneration removed, so the next extraction run is wired correctly, and then
        /// hides the progress bar.
        /// </summary>
        private void FinishBackgroundBuild(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            reportWorker.DoWork += ExtractWorkerDoWork;
            reportWorker.DoWork -= BuildChartsInBackground;
            reportWorker.RunWorkerCompleted -= FinishBackgroundBuild;
            reportWorker.RunWorkerCompleted += OnExtractionCompleted;
            reportWorker.ProgressChanged += OnExtractionProgressChanged;
            reportWorker.ProgressChanged -= OnProgressPercentChanged;
            progressBar.Visible = false;

            // e.Error holds an exception that escaped BuildChartsInBackground. Its message is
            // shown, but the status text is still reset afterwards.
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message, "Error Occured!", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }

            statusLabel.Text = SelectedTestsForChart.Rows.Count.ToString() + " Test(s) was/were selected";
        }

        /// <summary>
        /// sender must be a Button, or the casts throw. The dialog colour becomes the button's
        /// BackColor, and clearing BackgroundImage switches the chart setup calls to their
        /// BackColor overloads.
        /// </summary>
        private void ChooseDefaultColor(object sender, EventArgs e)
        {
            colorDialog.ShowDialog();
            ((Button)sender).BackColor = colorDialog.Color;
            ((Button)sender).BackgroundImage = null;
        }

        private void SyncChartType(object sender, EventArgs e)
        {
            // Keeps the chart index combo box showing the same chart type text as chartTypeBox.
            this.chartIndexComboBox.Text = this.chartTypeBox.Text;
        }

        /// <summary>
        /// Redraws only the chart currently shown in LogoPictureBox, for tabs 6, 8, 9 and 10. Any
        /// other tab only hides pictureMenu. Tag[0] selects the test or chart, and Tag[1] is set to
        /// the chosen chart index after a redraw.
        /// </summary>
        private void RefreshSelectedChart(object sender, EventArgs e)
        {
            switch (MainTabs.SelectedIndex)
            {
                // Histogram tab. The sizes and bin count are parsed exactly as in
                // StartReportGeneration, so an invalid value keeps the previous field value.
                case 6:
                    string strW = groupByValueTextBox.Text.Trim();
                    string strH = groupByNameTextBox.Text.Trim();
                    if (RegText.ValidateNumber(binCountBox.Text))
                    {
                        ChartMargin = int.Parse(binCountBox.Text.Trim());
                        if (ChartMargin > 25)
                            ChartLineWidth = 2;
                        if (ChartMargin > 50)
                            ChartLineWidth = 4;
                    }
                    if (RegText.ValidateNumber(strW))
                    {
                        if (RegText.ValidateNumber(strH))
                        {
                            chartWidth = int.Parse(strW);
                            chartHeight = int.Parse(strH);
                        }
                    }


                    if (LogoPictureBox != null)
                    {
                        if (LogoPictureBox.Tag != null)
                        {
                            // On this path the range mode comes from chartIndexComboBox, not
                            // chartTypeBox.
                            ChartDisplayRangeMode disRangMode = (ChartDisplayRangeMode)Enum.Parse(typeof(ChartDisplayRangeMode), chartIndexComboBox.Text);
                            // Tag[0] is used as a zero-based index into
                            // SelectedTestsForChart.Rows.
                            int iii = ((int[])this.LogoPictureBox.Tag)[0];

                            DataRow datarow = SelectedTestsForChart.Rows[iii];

                            ChartDataGroup onehist = null;

                            // The type choice mirrors the background build with two differences:
                            // an empty label falls to the byte branch, and the string branch
                            // passes null instead of the raw table.
                            if (XAxisLabel.StartsWith("Z") | XAxisLabel.StartsWith("Q"))// For integer values
                            {
                                Dictionary<string, List<int>> groupValues = DataStore.GetGroupValues<int>(XAxisLabel, CurrentRawTableIndex, null);
                                onehist = DataStore.GetNewHistogram<int>(CurrentRawdataTable, datarow, XAxisLabel, XAxisLabel, groupValues, disRangMode, ChartMargin);
                            }
                            else if (XAxisLabel == "Failure Mode" | XAxisLabel == "Root Cause")
                            {

                                Dictionary<string, List<string>> groupValues = DataStore.GetGroupValues<string>(XAxisLabel, CurrentRawTableIndex, null);

                                onehist = DataStore.GetNewHistogram<string>(CurrentRawdataTable, datarow, XAxisLabel, XAxisLabel, groupValues, disRangMode, ChartMargin);

                            }
                            else
                            {
                                Dictionary<string, List<byte>> groupValues = DataStore.GetGroupValues<byte>(XAxisLabel, CurrentRawTableIndex, null);
                                onehist = DataStore.GetNewHistogram<byte>(CurrentRawdataTable, datarow, XAxisLabel, XAxisLabel, groupValues, disRangMode, ChartMargin);
                            }
                            // A DataStore error only shows its message, and the picture box keeps
                            // its old image.
                            if (DataStore.ErrorFlag)
                            {
                                MessageBox.Show(DataStore.ErrorMsg, "Error Occured!", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                            }
                            else
                            {
                                Chartlet onechart2 = new Chartlet();
                                if (HistogramButton.BackgroundImage != null)
                                {
                                    ChartSetup.SetupHistoChart(onechart2, onehist, chartWidth, chartHeight, ChartLineWidth);
                                }
                                else
                                {
                                    ChartSetup.SetupHistoChart(onechart2, onehist, chartWidth, chartHeight, HistogramButton.BackColor, ChartLineWidth);
                                }

                                onechart2.BindChartData(onehist);
                                onehist.Dispose();

                                string imglocDisplay = TempImagePath + "images" + "3" + ".bmp";

                                imglocDisplay = TempImagePath + RegText.GetValidFileName("CALRERA TEST " + onehist.Title) + ".bmp";

                                onechart2.SaveChart(imglocDisplay, Chartlet.ChartTypes.Line, System.Drawing.Imaging.ImageFormat.Bmp);
                                // The new bitmap is loaded by path, and Refresh repaints the box
                                // straight away.
                                LogoPictureBox.ImageLocation = imglocDisplay;
                                if (LogoPictureBox.Tag != null)
                                {
                                    // The chosen chart index is written into the existing Tag
                                    // array at [1], so a later refresh knows which variant is
                                    // shown.
                                    int[] tempTag = ((int[])this.LogoPictureBox.Tag);
                                    tempTag[1] = chartIndexComboBox.SelectedIndex;
                                    LogoPictureBox.Tag = tempTag;
                                }

                                LogoPictureBox.Refresh();
                            }
                        }
                    }
                    break;
                // Scatter tab. The size comes from scatterWidthBox and scatterHeightBox, and the
                // combined scatter report is rebuilt for all selected tests before one entry is
                // picked.
                case 8:
                    string strScatterChartW = scatterWidthBox.Text.Trim();
                    string strScatterChartH = scatterHeightBox.Text.Trim();
                    if (RegText.ValidateNumber(strScatterChartW))
                    {
                        if (RegText.ValidateNumber(strScatterChartH))
                        {
                            chartWidth = int.Parse(strScatterChartW);
                            chartHeight = int.Parse(strScatterChartH);
                        }
                    }
                    if (LogoPictureBox != null)
                    {
                        if (LogoPictureBox.Tag != null)
                        {
                            int iii = ((int[])this.LogoPictureBox.Tag)[0];

                            DataStore.GroupField = XAxisLabel;

                            Histo[] DataPool = DataStore.GetCombinedScatterPlotReport(CurrentRawdataTable, SelectedTestsForChart);
                            if (!DataStore.ErrorFlag)
                            {
                                // Here Tag[0] is treated as one-based: with iii = 3 and five
                                // entries, DataPool[2] is drawn. When iii exceeds Length, nothing
                                // is redrawn.
                                if (DataPool.Length >= iii)
                                {
                                    Histo onechart = DataPool[iii - 1];
                                    Chartlet currentchart = new Chartlet();
                                    if (scatterColorButton.BackgroundImage != null)
                                        ChartSetup.SetupCombinedScatterChart(currentchart, onechart, chartWidth, chartHeight, chartIndexComboBox.SelectedIndex);
                                    else
                                        ChartSetup.SetupCombinedScatterChart(currentchart, onechart, chartWidth, chartHeight, scatterColorButton.BackColor, chartIndexComboBox.SelectedIndex);
                                    currentchart.InflateLeft = 30;
                                    currentchart.InflateBottom = 10;

                                    currentchart.XLabels.SampleSize = 1;
                                    currentchart.BindChartData(onechart.GroupData);

                                    string imglocDisplay = TempImagePath + "images" + iii.ToString() + ".bmp";

                                    // Scatter bitmaps use the title alone, with no "CALRERA TEST "
                                    // prefix, and are saved as the ScatterPlot chart type.
                                    imglocDisplay = TempImagePath + RegText.GetValidFileName(onechart.Title) + ".bmp";

                                    currentchart.SaveChart(imglocDisplay, Chartlet.ChartTypes.ScatterPlot, System.Drawing.Imaging.ImageFormat.Bmp);
                                    LogoPictureBox.ImageLocation = imglocDisplay;
                                    if (LogoPictureBox.Tag != null)
                                    {
                                        int[] tempTag = ((int[])this.LogoPictureBox.Tag);
                                        tempTag[1] = chartIndexComboBox.SelectedIndex;
                                        LogoPictureBox.Tag = tempTag;
                                    }

                                    LogoPictureBox.Refresh();
                                }
                            }
                        }
                    }

                    break;

                // Variability tab. The size comes from optionsValueTextBox and heightTextBox.
                // CreateVariabilityChart draws the chart for the row at zero-based Tag[0] and
                // returns the path of the saved image.
                case 9:
                    string strScatRankProbChartW = optionsValueTextBox.Text.Trim();
                    string strScatRankProbChartH = heightTextBox.Text.Trim();
                    if (RegText.ValidateNumber(strScatRankProbChartW))
                    {
                        if (RegText.ValidateNumber(strScatRankProbChartH))
                        {
                            chartWidth = int.Parse(strScatRankProbChartW);
                            chartHeight = int.Parse(strScatRankProbChartH);
                        }
                    }
                    if (LogoPictureBox != null)
                    {
                        if (LogoPictureBox.Tag != null)
                        {
                            int iii = ((int[])this.LogoPictureBox.Tag)[0];

                            DataStore.GroupField = XAxisLabel;

                            DataRow onerow = SelectedTestsForChart.Rows[iii];

                            string imglocDisplay = CreateVariabilityChart(SelectedTestsForChart.Rows[iii], chartIndexComboBox.SelectedIndex);
                            LogoPictureBox.ImageLocation = imglocDisplay;

                            if (LogoPictureBox.Tag != null)
                            {
                                int[] tempTag = ((int[])this.LogoPictureBox.Tag);
                                tempTag[1] = chartIndexComboBox.SelectedIndex;
                                LogoPictureBox.Tag = tempTag;
                            }

                            LogoPictureBox.Refresh();
                        }
                    }
                    break;

                // Probability tab. The size comes from exportNameTextBox and exportPathTextBox.
                // DataStore builds the probability data for the row at zero-based Tag[0], using
                // the chosen chart index.
                case 10:
                    string strProbChartW = exportNameTextBox.Text.Trim();
                    string strProbChartH = exportPathTextBox.Text.Trim();
                    if (RegText.ValidateNumber(strProbChartW))
                    {
                        if (RegText.ValidateNumber(strProbChartH))
                        {
                            chartWidth = int.Parse(strProbChartW);
                            chartHeight = int.Parse(strProbChartH);
                        }
                    }
                    if (LogoPictureBox != null)
                    {
                        if (LogoPictureBox.Tag != null)
                        {
                            int iii = ((int[])this.LogoPictureBox.Tag)[0];

                            DataStore.GroupField = XAxisLabel;

                            DataRow onerow = SelectedTestsForChart.Rows[iii];

                            Histo probabilityData = new Histo();
                            probabilityData = DataStore.CreateOneProbabilityChart(CurrentRawdataTable, onerow, CurrentRawTableIndex, chartIndexComboBox.SelectedIndex);
                            if (DataStore.ErrorFlag)
                            {
                                MessageBox.Show(DataStore.ErrorMsg, "Error Occured!", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                            }
                            else
                            {
                                Chartlet currentchart = new Chartlet();
                                // chartStyleButton follows the same convention: with no background
                                // image the default setup is used, otherwise its BackColor is
                                // passed.
                                if (chartStyleButton.BackgroundImage != null)
                                {
                                    ChartSetup.SetupProbabilityChart(currentchart, probabilityData, chartWidth, chartHeight, chartIndexComboBox.SelectedIndex);
                                }
                                else
                                {
                                    ChartSetup.SetupProbabilityChart(currentchart, probabilityData, chartWidth, chartHeight, chartIndexComboBox.SelectedIndex, chartStyleButton.BackColor);
                                }

                                currentchart.BindChartData(probabilityData.GroupData);

                                // Index-based name, for example index 2 gives "images2.bmp" in the
                                // folder TempImagePath.
                                string imglocDisplay = TempImagePath + "images" + iii.ToString() + ".bmp";

                                // The probability chart is saved as a Line chart type.
                                currentchart.SaveChart(imglocDisplay, Chartlet.ChartTypes.Line, System.Drawing.Imaging.ImageFormat.Bmp);
                                LogoPictureBox.ImageLocation = imglocDisplay;

                                if (LogoPictureBox.Tag != null)
                                {
                                    int[] tempTag = ((int[])this.LogoPictureBox.Tag);
                                    tempTag[1] = chartIndexComboBox.SelectedIndex;
                                    LogoPictureBox.Tag = tempTag;
                                }

                                LogoPictureBox.Refresh();
                            }
                        }
                    }
                    break;
            }

            // The context menu is hidden after every refresh, including tabs that redraw nothing.
            pictureMenu.Visible = false;
        }
    }
}
