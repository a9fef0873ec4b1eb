/*
 * Builds run charts and scatter plots for the tests in SelectedTestsForChart. Each chart is drawn
 * with Charting.Chartlet, saved as a BMP under TempImagePath, and shown in a flow panel. For run
 * charts, OnRunChartClick or StartRunChartWork read the chart size and type from the form, swap
 * reportWorker's extraction handlers for GenerateReports and OnProgressPercentChanged, and start
 * the worker; OnReportsCompleted swaps them back when the job ends. GenerateReports passes each
 * saved image to the UI thread through Invoke. ShowRunChartsDirect and ShowScatterPlots do the
 * same rendering synchronously on the UI thread.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Ixranix;
using System.Drawing.Printing;
using MathNet.Numerics.LinearAlgebra.Double;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace Ixranix
{
	public partial class Form1 : System.Windows.Forms.Form
	{
		/// <summary>
		/// Runs on reportWorker's thread once OnRunChartClick or StartRunChartWork has wired it in.
		/// For each selected test row it asks DataStore for one combined Histo or an array of
		/// Histos, renders and saves each one, and hands it to the UI through Invoke. Progress is
		/// reported once per row; on an error it shows a message box and moves on to the next row.
		/// </summary>
		void GenerateReports(object c, DoWorkEventArgs d)
		{
			if (SelectedTestsForChart.Rows.Count > 0) {
				// DataStore settings are set before the report calls below. GroupField gets the
				// trimmed label, and RunChartSeparator, set for each row, gets the label as
				// stored.
				DataStore.GroupField = XAxisLabel.Trim();
				int doneCount = 0;
				int emptyCount = 0;
				int totalCount = SelectedTestsForChart.Rows.Count;
				// Checkbox states are read once, so every row uses the same settings even if the
				// boxes change while the job runs.
				bool showLimits = ShowLimitsCheckBox.Checked;
				bool combineCharts = CombineChartsCheckBox.Checked;
				foreach (DataRow testRow in SelectedTestsForChart.Rows) {
					ChartTestContext rowContext = new ChartTestContext();
					rowContext.Owner = this;
					rowContext.Row = testRow;
					DataStore.RunChartSeparator = XAxisLabel;
					if (combineCharts) {
						Histo histo = DataStore.GetCombinedRunChartReport(CurrentRawdataTable, rowContext.Row, CurrentRawTableIndex, true, ChartOffset);
						// A row that fails here produces no chart but still counts toward
						// progress. It is not added to emptyCount.
						if (DataStore.ErrorFlag) {
							MessageBox.Show(DataStore.ErrorMsg, StringTable.StringTable.Lookup(54694), MessageBoxButtons.OK,
								MessageBoxIcon.Hand);
						} else {
							ChartTestImageContext imageContext = new ChartTestImageContext();
							imageContext.Context = rowContext;
							Charting.Chartlet chart = new Charting.Chartlet();
							// PickButtonColor sets BackColor and clears BackgroundImage on the
							// clicked button. Once that has run on RunChartButton, the overload
							// that takes the button's color is used instead of the one without a
							// color.
							if (RunChartButton.BackgroundImage != null) {
								ChartSetup.SetupRunChart(chart, histo, chartWidth, chartHeight,
									showLimits, ChartOffset);
							} else {
								ChartSetup.SetupRunChart(chart, histo, chartWidth, chartHeight, RunChartButton.BackColor,
									showLimits, ChartOffset);
							}
							chart.ColorGuider.Show = true;
							chart.BindChartData(histo.HistoData);
							// The title is built by appending segments for the limits, mean, stdev
							// with min and max, median and Cpk. A null value gets its own fallback
							// text in place of its segment.
							chart.ChartTitle.Text = histo.Title + StringTable.StringTable.Lookup(10120);
							if (histo.LLM != null) {
								chart.ChartTitle.Text += StringTable.StringTable.Lookup(54732) + histo.LLM;
							} else
								chart.ChartTitle.Text += StringTable.StringTable.Lookup(54744);
							if (histo.HLM != null) {
								chart.ChartTitle.Text += StringTable.StringTable.Lookup(17640) + histo.HLM;
							} else
								chart.ChartTitle.Text += StringTable.StringTable.Lookup(54764);
							// Mean is rounded to 3 places only for this test. A value such as
							// 0.0004 rounds to 0 and, like 0 itself, is appended with default
							// formatting instead of the format string. A null Mean appends only
							// the label.
							if (histo.Mean != null &&
							    Math.Round((float) histo.Mean, 3) != 0) {
								chart.ChartTitle.Text += StringTable.StringTable.Lookup(35964) +
								                         ((float) histo.Mean).ToString(StringTable.StringTable.Lookup(17234));
							} else {
								chart.ChartTitle.Text +=
									StringTable.StringTable.Lookup(35964) + histo.Mean;
							}

							// A non-null Stdev also gates Min and Max; they are appended only
							// together with it.
							if (histo.Stdev != null) {
								chart.ChartTitle.Text += StringTable.StringTable.Lookup(35980) + histo.Stdev
								                         + StringTable.StringTable.Lookup(35914) + histo.Min + StringTable.StringTable.Lookup(35928)
								                         + histo.Max;
							} else
								chart.ChartTitle.Text += StringTable.StringTable.Lookup(54786);
							// Median follows the same rule as Mean. For a null Median,
							// ?.ToString() yields null, so only the label is appended.
							if (histo.Median != null &&
							    Math.Round((float) histo.Median, 3) != 0) {
								chart.ChartTitle.Text += StringTable.StringTable.Lookup(54812) +
								                         ((float) histo.Median).ToString(StringTable.StringTable.Lookup(17234));
							} else {
								chart.ChartTitle.Text +=
									StringTable.StringTable.Lookup(54812) + histo.Median?.ToString();
							}

							// Cpk is cut, not rounded, to at most three digits after the point.
							// For "1.234567" the point is at index 1, so cutLength = min(8, 1+4) =
							// 5 and "1.234" is kept. "0.5" keeps all 3 characters, and text with
							// no '.' (such as "2") is kept whole.
							if (histo.CPK != null) {
								string cpkText = histo.CPK.ToString();
								int dotIndex = cpkText.IndexOf('.');
								int cutLength = dotIndex < 0 ? cpkText.Length : Math.Min(cpkText.Length, dotIndex + 4);
								chart.ChartTitle.Text += StringTable.StringTable.Lookup(36024) +
								                         cpkText.Substring(0, cutLength);
							} else
								chart.ChartTitle.Text += StringTable.StringTable.Lookup(54832);
							chart.ChartTitle.Font = new Font(StringTable.StringTable.Lookup(3542), 8,
								FontStyle.Regular);
							chart.ChartTitle.OffsetY = -10;
							imageContext.ImagePath = TempImagePath + StringTable.StringTable.Lookup(54854);
							// The saved name is the prefixed histo.Title passed through
							// RegText.GetValidFileName, so charts whose titles give the same valid
							// name share one path.
							imageContext.ImagePath = TempImagePath + RegText.GetValidFileName(StringTable.StringTable.Lookup(54882) + histo.Title) + StringTable.StringTable.Lookup(47648);
							chart.SaveChart(imageContext.ImagePath,
								Charting.Chartlet.ChartTypes.Line, ImageFormat.Bmp);
							// Controls may only be changed on the UI thread, so AddChartImage runs
							// there through Invoke. Invoke blocks until it returns, so each image
							// is added before the next chart is rendered.
							System.Action addImage = imageContext.AddChartImage;
							this.Invoke(addImage);
						}
					} else {
						// Without combining, a row can yield several Histos, each saved and shown
						// as its own chart. An empty array counts the row in emptyCount.
						Histo[] histos = DataStore.GetRunChartReport(CurrentRawdataTable, rowContext.Row,
							CurrentRawTableIndex, true, ChartOffset);
						if (DataStore.ErrorFlag) {
							MessageBox.Show(DataStore.ErrorMsg, StringTable.StringTable.Lookup(54694), MessageBoxButtons.OK,
								MessageBoxIcon.Hand);
						} else if (histos.Length > 0) {
							int chartIndex = 1;
							foreach (Histo histo in histos) {
								ChartTestLabelContext labelContext = new ChartTestLabelContext();
								labelContext.Context = rowContext;
								Charting.Chartlet chart = new Charting.Chartlet();
								if (RunChartButton.BackgroundImage != null) {
									ChartSetup.SetupRunChart(chart, histo, chartWidth, chartHeight,
										showLimits, ChartOffset);
								} else {
									ChartSetup.SetupRunChart(chart, histo, chartWidth, chartHeight,
										RunChartButton.BackColor, showLimits, ChartOffset);
								}
								// Data is bound after SetupRunChart has configured the chart.
								chart.BindChartData(histo.HistoData);
								labelContext.ImageUrl = TempImagePath + StringTable.StringTable.Lookup(54904) + chartIndex + StringTable.StringTable.Lookup(47648);
								labelContext.ImageUrl = TempImagePath + RegText.GetValidFileName(StringTable.StringTable.Lookup(54882) + histo.Title) + StringTable.StringTable.Lookup(47648);
								chart.SaveChart(labelContext.ImageUrl,
									Charting.Chartlet.ChartTypes.Line, ImageFormat.Bmp);
								System.Action addImage = labelContext.AddChartImage;
								this.Invoke(addImage);
							}
						} else {
							emptyCount += 1;
						}
					}

					doneCount += 1;
					// With 8 rows, after the 3rd row 3*100d/8 = 37.5 is truncated to 37; the last
					// row gives exactly 100.
					ReportProgress((int) ((doneCount * 100d) / totalCount));
				}

				// Only the non-combined path raises emptyCount. The status shows how many rows
				// gave no data out of the total, e.g. 2 of 10.
				if (emptyCount > 0) {
					statusLabel.Text = emptyCount.ToString() + StringTable.StringTable.Lookup(34082) +
					                   SelectedTestsForChart.Rows.Count.ToString() + StringTable.StringTable.Lookup(54346);
				}
			} else {
				// With no selected rows nothing is charted and only the status text changes.
				statusLabel.Text = StringTable.StringTable.Lookup(54466);
			}
		}

		/// <summary>
		/// Runs when the chart job completes and undoes the swap made by OnRunChartClick or
		/// StartRunChartWork, restoring ExtractWorkerDoWork, OnExtractionCompleted and
		/// OnExtractionProgressChanged. Without it, the next RunWorkerAsync would run
		/// GenerateReports again. Removing OnReportsCompleted while it runs is allowed, because the
		/// event invokes the delegate list it read before the call.
		/// </summary>
		void OnReportsCompleted(object c, RunWorkerCompletedEventArgs d)
		{
			reportWorker.DoWork += ExtractWorkerDoWork;
			reportWorker.DoWork -= GenerateReports;
			reportWorker.RunWorkerCompleted -= OnReportsCompleted;
			reportWorker.RunWorkerCompleted += OnExtractionCompleted;
			reportWorker.ProgressChanged += OnExtractionProgressChanged;
			reportWorker.ProgressChanged -= OnProgressPercentChanged;
			progressBar.Visible = false;
			statusLabel.Text = SelectedTestsForChart.Rows.Count.ToString() + StringTable.StringTable.Lookup(54924);
		}

		/// <summary>
		/// Clearing BackgroundImage after setting BackColor is what makes the chart code switch to
		/// the ChartSetup overload that takes a color.
		/// </summary>
		void PickButtonColor(object c, EventArgs d)
		{
			colorDialog.ShowDialog();
			((Button) c).BackColor = colorDialog.Color;
			((Button) c).BackgroundImage = null;
		}

		void OnRunChartClick(object c, EventArgs d)
		{
			// Returns while a job runs, because RunWorkerAsync throws InvalidOperationException on
			// a busy worker, and the handler swap below would also rewire the running job.
			if (reportWorker.IsBusy)
				return;
			CurrentReport = StringTable.StringTable.Lookup(14144);
			statusLabel.Text = StringTable.StringTable.Lookup(54980);
			dfwin.FilterOrSelect = false;
			// When the test-info table has more rows than SocketTimeoutMs, the test-select window
			// tswin opens; otherwise the filter window dfwin opens.
			if (CurrentTestInfoTable.Rows.Count > SocketTimeoutMs)
				tswin.ShowDialog();
			else
				dfwin.ShowDialog();
			if (dfwin.FilterWindowApplyStatus || tswin.TestSelectWindowApplyStatus) {
				// Only the dfwin path refilters. The grids are unbound first, DoEvents lets them
				// repaint empty, then the filter runs and the grids are rebound with columns
				// rebuilt by BuildGridColumns.
				if (!(CurrentTestInfoTable.Rows.Count > SocketTimeoutMs)) {
					rawDataGrid.DataSource = null;
					testInfoGrid.DataSource = null;
					System.Windows.Forms.Application.DoEvents();
					dfwin.DoFilterActions();
					RefreshFilteredData();
					BuildGridColumns(rawDataGrid, CurrentRawdataTable);
					rawDataGrid.DataSource = CurrentRawdataTable;
					rawDataGrid.Refresh();
					testInfoGrid.DataSource = CurrentTestInfoTable;
					ConfigureEditableColumns();
				}

				statusLabel.Text = SelectedTestsForChart.Rows.Count.ToString() +
				                   StringTable.StringTable.Lookup(48810);
				// XAxisLabel is later read by GenerateReports on the worker thread, so it is
				// captured here on the UI thread.
				XAxisLabel = limitColumnComboBox.SelectedValue.ToString().Trim();
				string widthText = limitValueTextBox.Text.Trim();
				string heightText = heightBox.Text.Trim();
				string chartType = RunChartTypeComboBox.Text.ToString().Trim();
				// ChartOffset is reset to 0 first, as in StartRunChartWork, so an unmatched chart
				// type does not keep the previous value.
				ChartOffset = 0;
				// ChartOffset encodes the chart type: five type names map to 1 through 5, and any
				// other text leaves 0. GenerateReports passes it to DataStore and ChartSetup.
				if (chartType == StringTable.StringTable.Lookup(55062)) {
					ChartOffset = 1;
				} else if (chartType == StringTable.StringTable.Lookup(54028)) {
					ChartOffset = 2;
				} else if (chartType == StringTable.StringTable.Lookup(54044)) {
					ChartOffset = 3;
				} else if (chartType == StringTable.StringTable.Lookup(55078)) {
					ChartOffset = 4;
				} else if (chartType == StringTable.StringTable.Lookup(55094)) {
					ChartOffset = 5;
				}

				// If width or height fails RegText.ValidateNumber, nothing starts and no message
				// is shown, unlike ShowRunChartsDirect.
				if (RegText.ValidateNumber(widthText)) {
					if (RegText.ValidateNumber(heightText)) {
						chartWidth = int.Parse(widthText);
						chartHeight = int.Parse(heightText);
						limitFlowPanel.Controls.Clear();
						// Swaps the worker from extraction to chart generation. Each change here
						// is reversed in OnReportsCompleted when the job ends.
						reportWorker.DoWork -= ExtractWorkerDoWork;
						reportWorker.DoWork += GenerateReports;
						reportWorker.RunWorkerCompleted += OnReportsCompleted;
						reportWorker.RunWorkerCompleted -= OnExtractionCompleted;
						reportWorker.ProgressChanged -= OnExtractionProgressChanged;
						reportWorker.ProgressChanged += OnProgressPercentChanged;
						reportWorker.RunWorkerAsync();
						progressBar.Value = 0;
						progressBar.Visible = true;
					}
				}
			}
		}

		/// <summary>
		/// Starts the same chart job as OnRunChartClick, but without a filter or test-select
		/// dialog. It charts whatever SelectedTestsForChart holds now, and sets the status before
		/// validating the size.
		/// </summary>
		void StartRunChartWork(object c, EventArgs d)
		{
			if (reportWorker.IsBusy)
				return;
			CurrentReport = StringTable.StringTable.Lookup(14144);
			statusLabel.Text = SelectedTestsForChart.Rows.Count.ToString() +
			                   StringTable.StringTable.Lookup(48810);
			XAxisLabel = limitColumnComboBox.SelectedValue.ToString().Trim();
			string widthText = limitValueTextBox.Text.Trim();
			string heightText = heightBox.Text.Trim();
			ChartOffset = 0;
			string chartType = RunChartTypeComboBox.Text.ToString().Trim();
			if (chartType == StringTable.StringTable.Lookup(55062)) {
				ChartOffset = 1;
			} else if (chartType == StringTable.StringTable.Lookup(54028)) {
				ChartOffset = 2;
			} else if (chartType == StringTable.StringTable.Lookup(54044)) {
				ChartOffset = 3;
			} else if (chartType == StringTable.StringTable.Lookup(55078)) {
				ChartOffset = 4;
			} else if (chartType == StringTable.StringTable.Lookup(55094)) {
				ChartOffset = 5;
			}

			if (RegText.ValidateNumber(widthText)) {
				if (RegText.ValidateNumber(heightText)) {
					chartWidth = int.Parse(widthText);
					chartHeight = int.Parse(heightText);
					limitFlowPanel.Controls.Clear();
					reportWorker.DoWork -= ExtractWorkerDoWork;
					reportWorker.DoWork += GenerateReports;
					reportWorker.RunWorkerCompleted += OnReportsCompleted;
					reportWorker.RunWorkerCompleted -= OnExtractionCompleted;
					reportWorker.ProgressChanged -= OnExtractionProgressChanged;
					reportWorker.ProgressChanged += OnProgressPercentChanged;
					reportWorker.RunWorkerAsync();
					progressBar.Value = 0;
					progressBar.Visible = true;
				}
			}
		}

		/// <summary>
		/// Renders run charts on the UI thread instead of reportWorker, passing the whole
		/// SelectedTestsForChart table in one call. Only three chart type names are mapped (1 to
		/// 3), into a local, so the ChartOffset field is left unchanged. An invalid width or height
		/// is reported with a message box.
		/// </summary>
		void ShowRunChartsDirect()
		{
			limitFlowPanel.Controls.Clear();
			string widthText = limitValueTextBox.Text.Trim();
			string heightText = heightBox.Text.Trim();
			bool showLimits = ShowLimitsCheckBox.Checked;
			int chartOffset = 0;
			string chartType = RunChartTypeComboBox.Text.ToString().Trim();
			if (chartType == StringTable.StringTable.Lookup(55062)) {
				chartOffset = 1;
			} else if (chartType == StringTable.StringTable.Lookup(54028)) {
				chartOffset = 2;
			} else if (chartType == StringTable.StringTable.Lookup(54044)) {
				chartOffset = 3;
			}

			if (RegText.ValidateNumber(widthText)) {
				if (RegText.ValidateNumber(heightText)) {
					int width = int.Parse(widthText);
					int height = int.Parse(heightText);
					// This path sets RunChartSeparator but not DataStore.GroupField, so GroupField
					// keeps the value from the last GenerateReports run.
					DataStore.RunChartSeparator = limitColumnComboBox.SelectedValue.ToString().Trim();
					Histo[] histos = DataStore.GetRunChartReport(CurrentRawdataTable, SelectedTestsForChart, CurrentRawTableIndex, true, chartOffset);
					if (!DataStore.ErrorFlag) {
						int chartIndex = 1;
						foreach (Histo histo in histos) {
							Charting.Chartlet chart = new Charting.Chartlet();
							if (RunChartButton.BackgroundImage != null) {
								ChartSetup.SetupRunChart(chart, histo, width, height, showLimits, chartOffset);
							} else {
								ChartSetup.SetupRunChart(chart, histo, width, height, RunChartButton.BackColor, showLimits, chartOffset);
							}
							chart.BindChartData(histo.HistoData);
							string fileName = TempImagePath + StringTable.StringTable.Lookup(54904) + chartIndex +
							                  StringTable.StringTable.Lookup(47648);
							fileName = TempImagePath + RegText.GetValidFileName(StringTable.StringTable.Lookup(54882) + histo.Title) + StringTable.StringTable.Lookup(47648);
							chart.SaveChart(fileName,
								Charting.Chartlet.ChartTypes.Line, ImageFormat.Bmp);
							// Each picture loads its image from the saved file, takes the
							// requested size, toggles its border on click through
							// TogglePictureBorder, and shares pictureMenu.
							PictureBox picture = new PictureBox();
							picture.ImageLocation = fileName;
							picture.Width = width;
							picture.Height = height;
							picture.Click += TogglePictureBorder;
							picture.ContextMenuStrip = pictureMenu;
							limitFlowPanel.Controls.Add(picture);
							// This loop runs on the UI thread, so DoEvents lets each picture
							// appear as soon as it is added.
							System.Windows.Forms.Application.DoEvents();
							chartIndex += 1;
						}

						statusLabel.Text = histos.Length.ToString() + StringTable.StringTable.Lookup(55112);
					} else {
						MessageBox.Show(DataStore.ErrorMsg, StringTable.StringTable.Lookup(54156), MessageBoxButtons.OK,
							MessageBoxIcon.Hand);
					}
				} else {
					// Reached when the width is valid but the height is not; an invalid width
					// takes the outer else instead.
					MessageBox.Show(StringTable.StringTable.Lookup(53484), StringTable.StringTable.Lookup(53574),
						MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			} else {
				MessageBox.Show(StringTable.StringTable.Lookup(53608), StringTable.StringTable.Lookup(53574),
					MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		/// <summary>
		/// Each focus handler gives focus to its chart panel when the mouse or scroll event it is
		/// wired to fires.
		/// </summary>
		void FocusRunChartPanel(object c, MouseEventArgs d)
		{
			limitFlowPanel.Focus();
		}

		void FocusHistogramPanel(object c, MouseEventArgs d)
		{
			chartFlowPanel.Focus();
		}

		void FocusScatterPanel(object c, MouseEventArgs d)
		{
			scatterPanel.Focus();
		}

		void FocusHistogramPanelOnScroll(object c, ScrollEventArgs d)
		{
			chartFlowPanel.Focus();
		}

		void FocusRunChartPanelOnScroll(object c, ScrollEventArgs d)
		{
			limitFlowPanel.Focus();
		}

		void FocusScatterPanelOnScroll(object c, ScrollEventArgs d)
		{
			scatterPanel.Focus();
		}

		void FocusBoxPanel(object c, EventArgs d)
		{
			variabilityPanel.Focus();
		}

		void FocusBoxPanelOnScroll(object c, ScrollEventArgs d)
		{
			variabilityPanel.Focus();
		}

		void FocusSummaryPanelOnScroll(object c, ScrollEventArgs d)
		{
			exportFlowPanel.Focus();
		}

		/// <summary>
		/// Follows the same dialog and grid refresh flow as OnRunChartClick, but then builds
		/// scatter plots synchronously through BuildScatterPlots. It does not check
		/// reportWorker.IsBusy.
		/// </summary>
		void OnSummaryClick(object c, EventArgs d)
		{
			CurrentReport = StringTable.StringTable.Lookup(14150);
			statusLabel.Text = StringTable.StringTable.Lookup(48086);
			dfwin.FilterOrSelect = false;
			if (CurrentTestInfoTable.Rows.Count > SocketTimeoutMs)
				tswin.ShowDialog();
			else
				dfwin.ShowDialog();
			if (dfwin.FilterWindowApplyStatus || tswin.TestSelectWindowApplyStatus) {
				if (!(CurrentTestInfoTable.Rows.Count > SocketTimeoutMs)) {
					rawDataGrid.DataSource = null;
					testInfoGrid.DataSource = null;
					System.Windows.Forms.Application.DoEvents();
					dfwin.DoFilterActions();
					RefreshFilteredData();
					BuildGridColumns(rawDataGrid, CurrentRawdataTable);
					rawDataGrid.DataSource = CurrentRawdataTable;
					rawDataGrid.Refresh();
					testInfoGrid.DataSource = CurrentTestInfoTable;
					ConfigureEditableColumns();
				}

				statusLabel.Text = SelectedTestsForChart.Rows.Count.ToString() +
				                   StringTable.StringTable.Lookup(48810);
				BuildScatterPlots();
			}
		}

		/// <summary>
		/// Same as PickButtonColor. Clearing the background image of scatterColorButton makes
		/// ShowScatterPlots use its BackColor.
		/// </summary>
		void PickScatterColor(object c, EventArgs d)
		{
			colorDialog.ShowDialog();
			((Button) c).BackColor = colorDialog.Color;
			((Button) c).BackgroundImage = null;
		}

		/// <summary>
		/// With more than five selected tests the user must answer Yes: 5 tests build at once, 6
		/// ask first, and No cancels.
		/// </summary>
		void ConfirmSummaryRun(object c, EventArgs d)
		{
			bool proceed = true;
			if (SelectedTestsForChart.Rows.Count > 5) {
				if (MessageBox.Show(this, StringTable.StringTable.Lookup(55154),
					    StringTable.StringTable.Lookup(55420), MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) ==
				    System.Windows.Forms.DialogResult.No) {
					proceed = false;
				}
			}

			if (proceed) BuildScatterPlots();
		}

		/// <summary>
		/// Builds scatter plots on the UI thread, one chart per Histo from GetScatterPlotReport,
		/// with the same size checks and messages as ShowRunChartsDirect.
		/// </summary>
		void ShowScatterPlots()
		{
			scatterPanel.Controls.Clear();
			string widthText = scatterWidthBox.Text.Trim();
			string heightText = scatterHeightBox.Text.Trim();
			// SelectedIndex goes through ToString and int.Parse; with nothing selected it is -1,
			// which is passed on as the axis index.
			string axisText = ScatterAxisComboBox.SelectedIndex.ToString();
			if (RegText.ValidateNumber(widthText)) {
				if (RegText.ValidateNumber(heightText)) {
					int width = int.Parse(widthText);
					int height = int.Parse(heightText);
					int axisIndex = int.Parse(axisText);
					DataStore.GroupSeparator = scatterSeparatorBox.SelectedValue.ToString().Trim();
					Histo[] histos = DataStore.GetScatterPlotReport(CurrentRawdataTable, SelectedTestsForChart);
					if (!DataStore.ErrorFlag) {
						int chartIndex = 1;
						foreach (Histo histo in histos) {
							Charting.Chartlet chart = new Charting.Chartlet();
							if (scatterColorButton.BackgroundImage != null) {
								ChartSetup.SetupScatterChart(chart, histo, width, height,
									axisIndex);
							} else {
								ChartSetup.SetupScatterChart(chart, histo, width, height,
									scatterColorButton.BackColor, axisIndex);
							}
							// These layout settings are set only for scatter charts; run charts
							// rely on ChartSetup.SetupRunChart alone.
							chart.InflateLeft = 30;
							chart.InflateBottom = 10;
							chart.XLabels.SampleSize = 1;
							chart.BindChartData(histo.HistoData);
							string fileName = TempImagePath + StringTable.StringTable.Lookup(54594) + chartIndex +
							                  StringTable.StringTable.Lookup(47648);
							// Unlike run charts, the title gets no prefix before
							// RegText.GetValidFileName.
							fileName =
								TempImagePath + RegText.GetValidFileName(histo.Title) + StringTable.StringTable.Lookup(47648);
							chart.SaveChart(fileName,
								Charting.Chartlet.ChartTypes.ScatterPlot, ImageFormat.Bmp);
							PictureBox picture = new PictureBox();
							picture.ImageLocation = fileName;
							picture.Width = width;
							picture.Height = height;
							picture.Click += TogglePictureBorder;
							picture.ContextMenuStrip = pictureMenu;
							scatterPanel.Controls.Add(picture);
							System.Windows.Forms.Application.DoEvents();
							chartIndex += 1;
						}

						// The status shows histos.Length, the number of charts built.
						statusLabel.Text = histos.Length.ToString() + StringTable.StringTable.Lookup(55470);
					} else {
						MessageBox.Show(DataStore.ErrorMsg, StringTable.StringTable.Lookup(54156), MessageBoxButtons.OK,
							MessageBoxIcon.Hand);
					}
				} else {
					MessageBox.Show(StringTable.StringTable.Lookup(53484), StringTable.StringTable.Lookup(53574),
						MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			} else {
				MessageBox.Show(StringTable.StringTable.Lookup(53608), StringTable.StringTable.Lookup(53574),
					MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}
	}
}
