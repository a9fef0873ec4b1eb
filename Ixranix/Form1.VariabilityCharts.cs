/*
 * Builds chart images for the form's variability, yield-trend and bin-occurrence views, and starts
 * background runs for comparison and chart generation. Each handler that starts a run returns at
 * once if reportWorker is busy. Otherwise it detaches the extraction handlers from the worker's
 * DoWork, RunWorkerCompleted and ProgressChanged events, attaches the handlers for its own job,
 * starts the worker and shows a reset progress bar. The Build methods run on the UI thread. Each
 * one clears its panel, reads a width and height, fetches grouped data from DataStore and renders
 * each group with a Charting.Chartlet. It saves each chart as a bitmap under chartImageFolder and
 * adds a PictureBox that loads that file. Each Build method checks DataStore.ErrorFlag before
 * using what DataStore returned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Drawing;
using System.Linq;
using MathNet.Numerics.Statistics;

namespace Ixranix
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Reads the chart settings into form fields (XAxisLabel, YAxisLabel, ChartOffset,
        /// chartWidth, chartHeight) before the worker starts, then runs GenerateVariabilityCharts
        /// in the background.
        /// </summary>
        private void OnVariabilityChartClick(object sender, EventArgs e)
        {
            // BackgroundWorker.RunWorkerAsync throws InvalidOperationException while a run is in
            // progress, so a click during a run does nothing.
            if (reportWorker.IsBusy)
                return;
            // With no selected tests, only the status label changes and no input is read.
            if (SelectedTestsForChart.Rows.Count > 0)
            {
                string widthText = optionsValueTextBox.Text.Trim();
                string heightText = heightTextBox.Text.Trim();
                XAxisLabel = firstSeparatorBox.SelectedValue.ToString().Trim();
                YAxisLabel = secondSeparatorBox.SelectedValue.ToString().Trim();
                // Reset first, so combo text that matches none of the five lookups leaves 0
                // instead of the value from an earlier click.
                ChartOffset = 0;

                string rowOption = rowComboBox.Text.ToString().Trim();
                // The combo text is compared in order against five localized strings, and the
                // first match sets ChartOffset to a value from 1 to 5.
                if (rowOption == StringTable.StringTable.Lookup(55062))
                    ChartOffset = 1;
                else if (rowOption == StringTable.StringTable.Lookup(54028))
                    ChartOffset = 2;
                else if (rowOption == StringTable.StringTable.Lookup(54044))
                    ChartOffset = 3;
                else if (rowOption == StringTable.StringTable.Lookup(55078))
                    ChartOffset = 4;
                else if (rowOption == StringTable.StringTable.Lookup(55094))
                    ChartOffset = 5;

                // Width is checked before height, and each failure shows its own message, so at
                // most one message appears and nothing is started.
                if (RegText.ValidateNumber(widthText))
                {
                    if (RegText.ValidateNumber(heightText))
                    {
                        chartWidth = int.Parse(widthText);
                        chartHeight = int.Parse(heightText);
                        // The panel is emptied before the run starts, so charts from an earlier
                        // run are not mixed with the new ones.
                        variabilityPanel.Controls.Clear();

                        // Removing a delegate that is not attached does nothing, so these lines
                        // detach the extraction handlers when they are present. The swap must be
                        // complete before RunWorkerAsync, which raises DoWork with whatever
                        // handlers are attached at that moment.
                        reportWorker.DoWork -= new DoWorkEventHandler(ExtractWorkerDoWork);
                        reportWorker.DoWork += new DoWorkEventHandler(GenerateVariabilityCharts);
                        reportWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnChartGenerationCompleted);
                        reportWorker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(OnExtractionCompleted);
                        reportWorker.ProgressChanged -= new ProgressChangedEventHandler(OnExtractionProgressChanged);
                        reportWorker.ProgressChanged += new ProgressChangedEventHandler(OnProgressPercentChanged);

                        // RunWorkerAsync returns at once. Progress events are posted to this UI
                        // thread, so none is handled before this reset runs.
                        reportWorker.RunWorkerAsync();
                        progressBar.Value = 0;
                        progressBar.Visible = true;
                    }
                    else
                    {
                        MessageBox.Show(StringTable.StringTable.Lookup(53484), StringTable.StringTable.Lookup(53574), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                }
                else
                {
                    MessageBox.Show(StringTable.StringTable.Lookup(53608), StringTable.StringTable.Lookup(53574), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
            else
            {
                statusLabel.Text = StringTable.StringTable.Lookup(54466);
            }
        }


        /// <summary>
        /// Builds the variability charts on the UI thread from the same inputs the click handler
        /// reads. Here only the first three row options are mapped (1 to 3), and any other text
        /// leaves scaleMode at 0, which means no padding of the Y range.
        /// </summary>
        private void BuildVariabilityCharts()
        {
            // The panel is cleared even when validation later fails, so a failed attempt leaves it
            // empty.
            variabilityPanel.Controls.Clear();

            if (SelectedTestsForChart.Rows.Count > 0)
            {
                string widthText = optionsValueTextBox.Text.Trim();
                string heightText = heightTextBox.Text.Trim();
                int scaleMode = 0;

                string rowOption = rowComboBox.Text.ToString().Trim();
                if (rowOption == StringTable.StringTable.Lookup(55062))
                    scaleMode = 1;
                else if (rowOption == StringTable.StringTable.Lookup(54028))
                    scaleMode = 2;
                else if (rowOption == StringTable.StringTable.Lookup(54044))
                    scaleMode = 3;

                if (RegText.ValidateNumber(widthText))
                {
                    if (RegText.ValidateNumber(heightText))
                    {
                        int pictureWidth = int.Parse(widthText);
                        int pictureHeight = int.Parse(heightText);
                        // The separator choices are written into DataStore before
                        // GetVariabilityChart is called, so DataStore holds the current selections
                        // when it builds the chart data.
                        DataStore.GroupColumn2 = firstSeparatorBox.SelectedValue.ToString().Trim();
                        DataStore.SecondGroupColumn = secondSeparatorBox.SelectedValue.ToString().Trim();

                        // Returns one list per chart; each Histo in a list becomes one column of
                        // that chart.
                        List<Histo>[] groups = DataStore.GetVariabilityChart(CurrentRawdataTable, SelectedTestsForChart, scaleMode);
                        // ErrorFlag is checked before groups is indexed; on error only
                        // DataStore.ErrorMsg is shown.
                        if (!DataStore.ErrorFlag)
                        {
                            int groupCount = groups.Length;
                            // itemCount comes from the first group and sets the size of rowCounts
                            // and boxPlots for every group.
                            int itemCount = groups[0].Count;

                            for (int index = 0; index < groupCount; index++)
                            {
                                List<Histo> group = groups[index];
                                // The first Histo of a group supplies the title, unit, limits and
                                // statistics for the whole chart; later items only add columns,
                                // range and box plots.
                                Histo first = group[0];
                                DataTable chartData = new DataTable();

                                string title = first.Title;
                                string unit = first.Unit;
                                // An empty string marks a missing value, and the spec-line code
                                // below tests for "" to decide whether to parse and draw each
                                // line.
                                string lowLimit = "";
                                if (first.LLM != null)
                                    lowLimit = first.LLM.ToString();
                                string highLimit = "";
                                if (first.HLM != null)
                                    highLimit = first.HLM.ToString();
                                string mean = first.Mean.ToString();
                                string stdev = first.Stdev.ToString();
                                string max = first.Max.ToString();
                                string min = first.Min.ToString();
                                string cpk = "";
                                if (first.CPK != null)
                                    cpk = first.CPK.ToString();

                                // maxRows tracks the longest HistoData table. The hasMax and
                                // hasMin flags let the first item with a range set the bounds,
                                // whatever their sign.
                                int maxRows = 0;
                                int[] rowCounts = new int[itemCount];
                                bool hasMax = false;
                                float maxValue = 0f;
                                bool hasMin = false;
                                float minValue = 0f;
                                FanG.BoxPlotAttribute[] boxPlots = new FanG.BoxPlotAttribute[itemCount];

                                //Collect columns, ranges and box plots
                                for (int i = 0; i < group.Count; i++)
                                {
                                    Histo item = group[i];
                                    // Adds one column per item, named by its TitleX; DataTable
                                    // throws DuplicateNameException if two items in a group share
                                    // a TitleX.
                                    chartData.Columns.Add(item.TitleX, Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777295)));

                                    if (item.HistoData != null)
                                    {
                                        // Each item's row count is kept so the fill loop can tell
                                        // where a shorter column ends.
                                        rowCounts[i] = item.HistoData.Rows.Count;
                                        if (rowCounts[i] > maxRows)
                                            maxRows = rowCounts[i];
                                    }

                                    // The range covers every item that has both Min and Max; for
                                    // example, items (min 2, max 5) and (min 1, max 4) give
                                    // minValue 1 and maxValue 5.
                                    if (item.Max != null && item.Min != null)
                                    {
                                        float itemMax = (float)item.Max;
                                        float itemMin = (float)item.Min;

                                        if (!hasMax || itemMax > maxValue)
                                        {
                                            maxValue = itemMax;
                                            hasMax = true;
                                        }
                                        if (!hasMin || itemMin < minValue)
                                        {
                                            minValue = itemMin;
                                            hasMin = true;
                                        }
                                    }

                                    // A box plot is built only when Median, Q1 and Q3 are all
                                    // present. A tail beyond the current range widens both the
                                    // float bound and the min or max string, so the axis and the
                                    // min/max spec lines follow the whisker.
                                    if (item.Median != null && item.Q1 != null && item.Q3 != null)
                                    {
                                        FanG.BoxPlotAttribute box = new FanG.BoxPlotAttribute();
                                        box.Median = (float)item.Median;
                                        box.Q1 = (float)item.Q1;
                                        box.Q3 = (float)item.Q3;
                                        box.LTail = (float)item.BoxPlot_LTail;
                                        box.UTail = (float)item.BoxPlot_UTail;
                                        boxPlots[i] = box;

                                        if (box.LTail < minValue)
                                        {
                                            minValue = box.LTail;
                                            min = box.LTail.ToString();
                                        }
                                        if (box.UTail > maxValue)
                                        {
                                            maxValue = box.UTail;
                                            max = box.UTail.ToString();
                                        }
                                    }
                                    else
                                    {
                                        // A null entry keeps boxPlots aligned with the columns, so
                                        // index i still refers to column i.
                                        boxPlots[i] = null;
                                    }
                                }

                                //Fill chart rows
                                for (int row = 0; row < maxRows; row++)
                                {
                                    // Builds one row across all columns. A column that has run out
                                    // of data gets null, so columns of 3 and 5 values give 5 rows,
                                    // and the last two have null in the first column.
                                    object[] values = new object[group.Count];
                                    for (int i = 0; i < group.Count; i++)
                                    {
                                        if (group[i].HistoData != null && row < rowCounts[i])
                                            values[i] = group[i].HistoData.Rows[row][0];
                                        else
                                            values[i] = null;
                                    }
                                    chartData.Rows.Add(values);
                                }

                                Charting.Chartlet chartlet = new Charting.Chartlet();
                                chartlet.AppearanceStyle = Charting.Chartlet.AppearanceStyles.Line_2D_Aurora_ThinSquare_NoGlow_NoBorder;
                                chartlet.ChartType = Charting.Chartlet.ChartTypes.Variability;
                                chartlet.LineConnectionRadius = 3;
                                chartlet.ChartTitle.Text = StringTable.StringTable.Lookup(55548) + title;
                                chartlet.ChartTitle.OffsetY = -15;
                                chartlet.Background.DrawGrid = false;
                                chartlet.Colorful = false;
                                // Width and height are parsed again from the same text, so the
                                // rendered chart has the same size as pictureWidth and
                                // pictureHeight.
                                chartlet.Width = int.Parse(widthText);
                                chartlet.Height = int.Parse(heightText);
                                chartlet.YLabels.ValueFormat = StringTable.StringTable.Lookup(35998);
                                chartlet.XLabels.Font = new Font(StringTable.StringTable.Lookup(3542), 8f, FontStyle.Regular);
                                chartlet.Tips.Show = false;
                                chartlet.Shadow.Enable = false;
                                chartlet.XLabels.RotateAngle = 0f;
                                // The aurora colour comes from auroraButton only when
                                // scatterColorButton has no background image; PickButtonColor2
                                // clears that image when a colour is picked.
                                if (scatterColorButton.BackgroundImage == null)
                                    chartlet.Aurora[0] = auroraButton.BackColor;

                                // Box plots are attached only when the check box is ticked;
                                // otherwise the boxPlots array built above is not used.
                                if (BoxPlotCheckBox.Checked)
                                {
                                    chartlet.StatisticalCharts.BoxPlots = boxPlots;
                                    chartlet.StatisticalCharts.Show = true;
                                    chartlet.StatisticalCharts.ShowBoxPlots = true;
                                }

                                //Y axis range
                                chartlet.MaxValueY = max != "" ? double.Parse(max) : maxValue;
                                // The parsed max and min strings take priority, and the
                                // accumulated float bounds are used only when a string is empty.
                                chartlet.MinValueY = min != "" ? double.Parse(min) : minValue;
                                // Padding is measured on the spec-limit span when limits exist,
                                // and on the plotted range otherwise.
                                double upper = chartlet.MaxValueY;
                                double lower = chartlet.MinValueY;
                                if (!string.IsNullOrEmpty(highLimit))
                                    upper = double.Parse(highLimit);
                                if (!string.IsNullOrEmpty(lowLimit))
                                    lower = double.Parse(lowLimit);

                                // With limits 10 to 20, mode 1 gives 9 to 21, mode 2 gives 5 to 25
                                // and mode 3 gives 0 to 30; mode 0 leaves the range as set above.
                                switch (scaleMode)
                                {
                                    case 1:
                                        chartlet.MaxValueY = upper + (upper - lower) / 10d;
                                        chartlet.MinValueY = lower - (upper - lower) / 10d;
                                        break;
                                    case 2:
                                        chartlet.MaxValueY = upper + (upper - lower) / 2d;
                                        chartlet.MinValueY = lower - (upper - lower) / 2d;
                                        break;
                                    case 3:
                                        chartlet.MaxValueY = upper + (upper - lower);
                                        chartlet.MinValueY = lower - (upper - lower);
                                        break;
                                }

                                // Inverted bounds are swapped. Equal bounds are widened by half
                                // their magnitude, so 4 and 4 become 2 and 6, while 0 and 0 stay
                                // 0.
                                if (chartlet.MaxValueY < chartlet.MinValueY)
                                {
                                    double swap = chartlet.MaxValueY;
                                    chartlet.MaxValueY = chartlet.MinValueY;
                                    chartlet.MinValueY = swap;
                                }
                                else if (chartlet.MaxValueY == chartlet.MinValueY)
                                {
                                    chartlet.MaxValueY += Math.Abs(chartlet.MaxValueY) * 0.5;
                                    chartlet.MinValueY -= Math.Abs(chartlet.MinValueY) * 0.5;
                                }

                                //Spec lines
                                if (max != "")
                                {
                                    // Each spec line is loaded only when its string is non-empty;
                                    // max and min may already hold a whisker value instead of the
                                    // first item's statistic.
                                    chartlet.SpecLine.MxLoaded = true;
                                    chartlet.SpecLine.Max = float.Parse(max);
                                }
                                if (min != "")
                                {
                                    chartlet.SpecLine.MnLoaded = true;
                                    chartlet.SpecLine.Min = float.Parse(min);
                                }
                                if (stdev != "")
                                {
                                    chartlet.SpecLine.SLoaded = true;
                                    chartlet.SpecLine.StDevValue = float.Parse(stdev);
                                }
                                if (cpk != "")
                                {
                                    chartlet.SpecLine.CLoaded = true;
                                    chartlet.SpecLine.CPK = float.Parse(cpk);
                                }
                                if (lowLimit != "")
                                {
                                    chartlet.SpecLine.LLoaded = true;
                                    chartlet.SpecLine.LowLimit = float.Parse(lowLimit);
                                }
                                if (highLimit != "")
                                {
                                    chartlet.SpecLine.HLoaded = true;
                                    chartlet.SpecLine.HighLimit = float.Parse(highLimit);
                                }
                                // Only the mean line also turns on SpecLine.Show and
                                // ColorGuider.Show, and only when MeanLineCheckBox is ticked.
                                if (MeanLineCheckBox.Checked && mean != "")
                                {
                                    chartlet.SpecLine.MeanValue = float.Parse(mean);
                                    chartlet.SpecLine.MLoaded = true;
                                    chartlet.SpecLine.Show = true;
                                    chartlet.ColorGuider.Show = true;
                                }

                                chartlet.YLabels.UnitText = unit;
                                // When the first item has no unit, a localized fallback is used;
                                // the X axis always uses that same fallback.
                                if (string.IsNullOrEmpty(chartlet.YLabels.UnitText))
                                    chartlet.YLabels.UnitText = StringTable.StringTable.Lookup(10316);
                                chartlet.YLabels.LabelTitle = title;
                                chartlet.XLabels.UnitText = StringTable.StringTable.Lookup(10316);

                                // Data must be bound before SaveChart renders the image. The file
                                // name comes from the chart title, so two groups with the same
                                // title write to the same path.
                                chartlet.BindChartData(chartData);
                                string picpath = chartImageFolder + RegText.GetValidFileName(chartlet.ChartTitle.Text) + StringTable.StringTable.Lookup(47648);
                                chartlet.SaveChart(picpath, Charting.Chartlet.ChartTypes.Variability, ImageFormat.Bmp);

                                PictureBox pb = new PictureBox();
                                // The PictureBox loads the saved bitmap from disk and is sized to
                                // the requested dimensions.
                                pb.ImageLocation = picpath;
                                pb.Width = pictureWidth;
                                pb.Height = pictureHeight;
                                pb.Click += new EventHandler(TogglePictureBorder);
                                pb.ContextMenuStrip = pictureMenu;
                                variabilityPanel.Controls.Add(pb);
                                // DoEvents lets the panel repaint after each chart is added,
                                // instead of only once the loop ends.
                                System.Windows.Forms.Application.DoEvents();
                            }
                        }
                        else
                        {
                            MessageBox.Show(DataStore.ErrorMsg, StringTable.StringTable.Lookup(54156), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        }
                    }
                    else
                    {
                        MessageBox.Show(StringTable.StringTable.Lookup(53484), StringTable.StringTable.Lookup(53574), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                }
                else
                {
                    MessageBox.Show(StringTable.StringTable.Lookup(53608), StringTable.StringTable.Lookup(53574), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
            else
            {
                statusLabel.Text = StringTable.StringTable.Lookup(54466);
            }
        }


		/// <summary>
		/// Draws one yield-trend chart per table of the report chosen in reportIndexCombo.
		/// logFilterTextBox supplies the width and logTextBox the height.
		/// </summary>
		private void BuildYieldTrendCharts()
		{
			historyFlowPanel.Controls.Clear();

			// The sizes are checked as the variability path checks them, width first.
			if (!RegText.ValidateNumber(logFilterTextBox.Text.Trim()))
			{
				MessageBox.Show(StringTable.StringTable.Lookup(53608), StringTable.StringTable.Lookup(53574), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
			if (!RegText.ValidateNumber(logTextBox.Text.Trim()))
			{
				MessageBox.Show(StringTable.StringTable.Lookup(53484), StringTable.StringTable.Lookup(53574), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
			int wid = int.Parse(logFilterTextBox.Text.Trim());
			int hei = int.Parse(logTextBox.Text.Trim());

            // reportIndexCombo.SelectedIndex selects the report to chart; the returned DataSet
            // holds one table per chart.
            System.Data.DataSet dataSet1 = DataStore.CreateAccumulativeYieldTrendReport(reportIndexCombo.SelectedIndex, StringTable.StringTable.Lookup(790));

			if (!DataStore.ErrorFlag)
			{
				int num = 0;

				foreach (System.Data.DataTable table in dataSet1.Tables)
				{
					Charting.Chartlet chartlet = new Charting.Chartlet();
					// ChartSetup configures the chartlet's size and title from the table name, and
					// uses the row count in that setup.
					ChartSetup.SetupYieldTrendChart(chartlet, wid, hei, table.TableName, table.Rows.Count);

					chartlet.BindChartData(table);
					string picpath = chartImageFolder + StringTable.StringTable.Lookup(55734) + num.ToString() + StringTable.StringTable.Lookup(47648);
					// The saved path is built from the table name through GetValidFileName, so
					// each chart file is named after its table.
					picpath = chartImageFolder + RegText.GetValidFileName(StringTable.StringTable.Lookup(55734) + table.TableName) + StringTable.StringTable.Lookup(47648);
					chartlet.SaveChart(picpath, Charting.Chartlet.ChartTypes.Line, ImageFormat.Bmp);
					PictureBox pb = new PictureBox();
					pb.ImageLocation = picpath;
                    pb.Width = wid;
                    pb.Height = hei;
					pb.Click += new EventHandler(TogglePictureBorder);
					pb.ContextMenuStrip = pictureMenu;
					historyFlowPanel.Controls.Add(pb);

					num++;
				}
			}
		}


        /// <summary>
        /// Draws one bin-occurrence chart per table of the selected report. Here the sizes go
        /// straight to int.Parse, so non-numeric text raises FormatException.
        /// </summary>
        private void BuildBinOccurrenceCharts(object sender, System.EventArgs e)
        {
            binOccurrencePanel.Controls.Clear();

            int wid = int.Parse(binWidthTextBox.Text.Trim());
            int hei = int.Parse(binHeightTextBox.Text.Trim());

            // The bin mode defaults to one lookup and switches to another only when binModeCombo's
            // text matches a third lookup exactly.
            string binMode = StringTable.StringTable.Lookup(14150);
            if (binModeCombo.Text.Trim() == StringTable.StringTable.Lookup(55788))
                binMode = StringTable.StringTable.Lookup(14084);

            // The report is built from the selected report index, the bin mode and the text of
            // binSizeCombo.
            System.Data.DataSet dataSet1 = DataStore.CreateBinOccurrenceReport(reportIndexCombo.SelectedIndex, StringTable.StringTable.Lookup(790), binMode, binSizeCombo.Text.Trim());

            if (!DataStore.ErrorFlag)
            {
                int num = 0;

                foreach (System.Data.DataTable table in dataSet1.Tables)
                {
                    Charting.Chartlet chartlet = new Charting.Chartlet();
                    // historyShowAllCheckBox decides the last argument passed to
                    // SetupOccurenceChart.
                    ChartSetup.SetupOccurenceChart(chartlet, wid, hei, table.TableName, table.Rows.Count, historyShowAllCheckBox.Checked);

                    chartlet.BindChartData(table);
                    string picpath = chartImageFolder + RegText.GetValidFileName(StringTable.StringTable.Lookup(55816) + table.TableName) + StringTable.StringTable.Lookup(47648);
                    chartlet.SaveChart(picpath, Charting.Chartlet.ChartTypes.Line, ImageFormat.Bmp);
                    PictureBox pb = new PictureBox();
                    pb.ImageLocation = picpath;
                    pb.Width = wid;
                    pb.Height = hei;
                    pb.Click += new EventHandler(TogglePictureBorder);
                    pb.ContextMenuStrip = pictureMenu;
                    binOccurrencePanel.Controls.Add(pb);

                    num++;
                }
            }
        }



		/// <summary>
		/// Sets the clicked button's colour from the dialog. sender must be a Button.
		/// ColorDialog.Color keeps its previous value on Cancel, so cancelling reapplies the last
		/// colour picked.
		/// </summary>
		private void PickButtonColor2(object sender, EventArgs e)
		{
			colorDialog.ShowDialog();
			((Button)sender).BackColor = colorDialog.Color;
			((Button)sender).BackgroundImage = null;
		}



		/// <summary>
		/// Copies the compare options from the form into DataStore fields, then runs
		/// SeparateTablesWork in the background.
		/// </summary>
		private void StartCompareRun(object sender, EventArgs e)
		{
			if (reportWorker.IsBusy)
				return;
			// CurrentReport is set before the run starts, so the completion handler can tell which
			// report was requested.
			CurrentReport = StringTable.StringTable.Lookup(14054);
			DataStore.SubGroupColumn = ComboFilterA.SelectedValue.ToString().Trim();
			DataStore.GroupColumn = ComboFilterB.SelectedValue.ToString().Trim();
			DataStore.CmpPTR = checkThreeCheckBox.Checked;
			DataStore.IncludeMpr = checkTwoCheckBox.Checked;
			DataStore.IncludeFtr = checkOneCheckBox.Checked;
			DataStore.CmpCalculateCPKWithPass = checkFourCheckBox.Checked;
			DataStore.CmpExcludeOutlier = compareExcludeOutlierCheck.Checked;
			DataStore.CmpNewLimits = compareNewLimitsCheck.Checked;
			DataStore.CmpNewLimitsRule = compareNewLimitsRuleCombo.Text.Trim();


			//Progress
			statusLabel.Text = StringTable.StringTable.Lookup(46656);
			// DoEvents repaints the status label before the background run starts.
			System.Windows.Forms.Application.DoEvents();


			// Same handler swap as in the variability path, pointing the worker at
			// SeparateTablesWork and OnSeparateTablesCompleted.
			reportWorker.DoWork -= new DoWorkEventHandler(ExtractWorkerDoWork);
            reportWorker.DoWork += new DoWorkEventHandler(SeparateTablesWork);
            reportWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnSeparateTablesCompleted);
            reportWorker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(OnExtractionCompleted);
            reportWorker.ProgressChanged -= new ProgressChangedEventHandler(OnExtractionProgressChanged);
            reportWorker.ProgressChanged += new ProgressChangedEventHandler(OnProgressPercentChanged);

            reportWorker.RunWorkerAsync();

            // These combos become visible as soon as the run starts, not when it completes.
            reportIndexCombo.Visible = true;
            compareOptionCombo.Visible = true;
			progressBar.Value = 0;
			progressBar.Visible = true;
		}

		/// <summary>
		/// Rebuilds the yield-trend charts with the current size and report selections.
		/// </summary>
		private void OnYieldTrendRefreshClick(object sender, EventArgs e)
		{
			BuildYieldTrendCharts();
		}





		/// <summary>
		/// Stores the chart scale index and the selected export format in form fields and clears
		/// exportFlowPanel, then runs RunChartGeneration in the background.
		/// </summary>
		private void StartYieldRun(object sender, EventArgs e)
		{
			if (reportWorker.IsBusy)
				return;
			ChartScaleIndex = ComboChart.SelectedIndex;
			XAxisLabel = exportFormatComboBox.SelectedValue.ToString().Trim();
			exportFlowPanel.Controls.Clear();

			reportWorker.DoWork -= new DoWorkEventHandler(ExtractWorkerDoWork);
            reportWorker.DoWork += new DoWorkEventHandler(RunChartGeneration);
			reportWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnChartWorkerCompleted);
            reportWorker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(OnExtractionCompleted);
            reportWorker.ProgressChanged -= new ProgressChangedEventHandler(OnExtractionProgressChanged);
            reportWorker.ProgressChanged += new ProgressChangedEventHandler(OnProgressPercentChanged);



			reportWorker.RunWorkerAsync();
			progressBar.Value = 0;
			progressBar.Visible = true;
		}

		/// <summary>
		/// Opens tswin when the test-info table has more rows than SocketTimeoutMs and dfwin
		/// otherwise. If either window reports an apply, it starts the same chart run as
		/// StartYieldRun.
		/// </summary>
		private void OnFilterAndSelectClick(object sender, EventArgs e)
		{
			if (reportWorker.IsBusy)
				return;
			CurrentReport = StringTable.StringTable.Lookup(14132);
			statusLabel.Text = StringTable.StringTable.Lookup(48086);
			// FilterOrSelect is set to false before dfwin is shown.
			dfwin.FilterOrSelect = false;

			// The row count alone decides which window opens: more rows than SocketTimeoutMs opens
			// tswin.
			if (CurrentTestInfoTable.Rows.Count > SocketTimeoutMs)
			    tswin.ShowDialog();
            else
                dfwin.ShowDialog();

			if (dfwin.FilterWindowApplyStatus == true || tswin.TestSelectWindowApplyStatus == true)
			{
                // Grids are rebound with filtered data only in the dfwin path; with more rows than
                // SocketTimeoutMs, the run starts without filtering.
                if ((CurrentTestInfoTable.Rows.Count <= SocketTimeoutMs))
                {
                    // Both grids are detached before the filter changes the tables they display,
                    // and DoEvents lets them repaint empty.
                    rawDataGrid.DataSource = null;
                    testInfoGrid.DataSource = null;
                    System.Windows.Forms.Application.DoEvents();

                    dfwin.DoFilterActions();



                    // dfwin.DoFilterActions runs before ApplyFilterToTables. The columns are
                    // rebuilt before DataSource is reassigned, so the grid binds to the new
                    // layout.
                    ApplyFilterToTables();
                    BuildGridColumns(rawDataGrid, CurrentRawdataTable);
                    rawDataGrid.DataSource = CurrentRawdataTable;
                    rawDataGrid.Refresh();
                    testInfoGrid.DataSource = CurrentTestInfoTable;
                    ConfigureEditableColumns();
                }
				// The status shows how many tests are selected before the chart run starts.
				statusLabel.Text = SelectedTestsForChart.Rows.Count.ToString() + StringTable.StringTable.Lookup(48810);

				ChartScaleIndex = ComboChart.SelectedIndex;
				XAxisLabel = exportFormatComboBox.SelectedValue.ToString().Trim();
				exportFlowPanel.Controls.Clear();

				// Same handler swap as in StartYieldRun, so both entry points start
				// RunChartGeneration with OnChartWorkerCompleted.
				reportWorker.DoWork -= new DoWorkEventHandler(ExtractWorkerDoWork);
                reportWorker.DoWork += new DoWorkEventHandler(RunChartGeneration);
				reportWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnChartWorkerCompleted);
                reportWorker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(OnExtractionCompleted);
                reportWorker.ProgressChanged -= new ProgressChangedEventHandler(OnExtractionProgressChanged);
                reportWorker.ProgressChanged += new ProgressChangedEventHandler(OnProgressPercentChanged);

				reportWorker.RunWorkerAsync();
				progressBar.Value = 0;
				progressBar.Visible = true;
			}
		}
    }
}
