/*
 * Builds the report's chart images and its per-test statistics table from the form's current raw
 * data. Each chart method assigns a DataStore grouping or separator property and then asks
 * DataStore for prepared tables or Histo objects. It configures a Charting.Chartlet through
 * ChartSetup, binds the data and saves a BMP under TempImagePath. The matching button's BackColor
 * is passed to ChartSetup only when that button has no background image.
 * Report_CreateTestStatistics rescales raw values by each test's power-of-ten scale to get mean,
 * sigma, Cpk, yield and a between-group spread. LoadInputFiles sends FDF inputs to the converter
 * and otherwise hands the files to one of two lot loaders.
 */
using System;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using System.Data;
using System.Collections;
using System.Drawing.Imaging;


namespace Ixranix {
    public partial class Form1 : Form {

        /// <summary>
        /// Draws one chart per table that CreateBinsPareto returns and saves it as
        /// ParetoType_N.bmp, with N counting from 1. For example, ParetoType "Bin" with three
        /// tables writes Bin_1.bmp, Bin_2.bmp and Bin_3.bmp, replacing any files of the same names.
        /// Nothing is returned, so callers must rebuild these paths from the same type and count.
        /// </summary>
        public void Report_CreateBinPareto(string ParetoType, int ChartWidth, int ChartHeight, int TopNum)
        {
            string dd = "";
            // The grouping column is cleared before CreateBinsPareto runs, because the assignment
            // has to come before the query that follows.
            DataStore.BinGroupColumn = dd;

            DataSet paretoSet = DataStore.CreateBinsPareto(ParetoType, TopNum);
            int chartIndex = 1;
            foreach (DataTable paretoTable in paretoSet.Tables) {
                Charting.Chartlet chart = new Charting.Chartlet();
                // A button that shows a background image leaves the chart in its default colours;
                // a plain button has its BackColor passed on as the chart colour.
                if (BinParetoButton.BackgroundImage != null)
                {
                    ChartSetup.SetupParetoChart(chart, ParetoType + "分布", paretoTable.TableName
                        , ChartWidth, ChartHeight);
                }
                else
                {
                    ChartSetup.SetupParetoChart(chart, ParetoType + "分布", paretoTable.TableName
                        , ChartWidth, ChartHeight, BinParetoButton.BackColor);
                }
                // An empty table still produces a saved image, just without bound data. The status
                // label is overwritten for each empty table, so only the last empty table's name
                // stays visible.
                if (paretoTable.Rows.Count > 0)
                    chart.BindChartData(paretoTable);
                else
                    statusLabel.Text = "Data Is Empty On Item:" + paretoTable.TableName;

                // The path is built by plain concatenation, so TempImagePath must already end with
                // a directory separator.
                string dir = TempImagePath + ParetoType + "_" + chartIndex.ToString() + ".bmp";
                chart.SaveChart(dir, Charting.Chartlet.ChartTypes.Line, ImageFormat.Bmp);
                chartIndex++;
            }
        }

        /// <summary>
        /// Works like the bin Pareto but over test numbers, using a fixed chart title. ParetoType
        /// only picks the row filter and the file-name prefix.
        /// </summary>
        public void Report_CreateTestPareto(string ParetoType, int ChartWidth, int ChartHeight, int TopNum)
        {
            string dd = "";
            DataStore.TestGroupColumn = dd;

            string filter = "";
            // Only the exact, case-sensitive value "SoftFail" adds the IS_SOFT filter. Any other
            // type passes an empty filter, so every row is counted.
            if (ParetoType == "SoftFail")
            {
                filter = "IS_SOFT = 'P' ";
            }
            DataSet paretoSet = DataStore.CreateTestsPareto(TopNum, filter);
            int chartIndex = 1;
            foreach (DataTable paretoTable in paretoSet.Tables)
            {
                Charting.Chartlet chart = new Charting.Chartlet();
                if (TestParetoButton.BackgroundImage != null)
                {
                    ChartSetup.SetupParetoChart(chart, "云图测试号分布", paretoTable.TableName
                        , ChartWidth, ChartHeight);
                }
                else
                {
                    ChartSetup.SetupParetoChart(chart, "云图测试号分布", paretoTable.TableName
                        , ChartWidth, ChartHeight, TestParetoButton.BackColor);
                }
                if (paretoTable.Rows.Count > 0)
                    chart.BindChartData(paretoTable);
                else
                    statusLabel.Text = "Data Is Empty On Item:" + paretoTable.TableName;

                string dir = TempImagePath + ParetoType + "_" + chartIndex.ToString() + ".bmp";
                chart.SaveChart(dir, Charting.Chartlet.ChartTypes.Line, ImageFormat.Bmp);
                chartIndex++;
            }
        }
        /// <summary>
        /// Builds one histogram image per Histo from the form's static current raw table and table
        /// index, saving Histo_1.bmp, Histo_2.bmp and so on. It returns those paths in chart order.
        /// BarCnt and ShowLimits are handed straight to GetCombinedHistoReprot.
        /// </summary>
        public ArrayList Report_CreateHistogram(int ChartWidth, int ChartHeight ,bool ShowLimits, int BarCnt, DataTable tmpTestInfoTable)
        {
            ArrayList chartFiles = new ArrayList();
            string groupColumn = "$";
            // The "$" separator is assigned before GetCombinedHistoReprot is called, so that call
            // runs with it already in place.
            DataStore.GroupSeparator2 = groupColumn;

            Histo[] histos = DataStore.GetCombinedHistoReprot(Form1.CurrentRawdataTable, tmpTestInfoTable, Form1.CurrentRawTableIndex, ShowLimits, BarCnt);                    
            int chartIndex = 1;
            foreach (Histo histo in histos)
            {
                Charting.Chartlet chart = new Charting.Chartlet();
                if (HistogramButton.BackgroundImage != null)
                {
                    ChartSetup.SetupHistoChart(chart, histo, ChartWidth, ChartHeight);
                }
                else
                {
                    ChartSetup.SetupHistoChart(chart, histo, ChartWidth, ChartHeight, HistogramButton.BackColor);
                }
                chart.BindChartData(histo.HistoData);

                string dir = TempImagePath + "Histo_" + chartIndex.ToString() + ".bmp";
                chart.SaveChart(dir, Charting.Chartlet.ChartTypes.Line, ImageFormat.Bmp);
                chartFiles.Add(dir);
                chartIndex++;
            }

            return chartFiles;
        }
        /// <summary>
        /// Builds one run-chart image per Histo and returns the paths RunChart_1.bmp,
        /// RunChart_2.bmp and so on. Whether limits are drawn is read from ShowLimitsCheckBox at
        /// setup time, and GetRunChartReport is always called with true.
        /// </summary>
        public ArrayList Report_CreateRunChart(int ChartWidth, int ChartHeight, bool ShowLimits, DataTable tmpTestInfoTable)
        {
            ArrayList chartFiles = new ArrayList();
            string separator = "";
            DataStore.RunChartSeparator = separator;

            Histo[] histos = DataStore.GetRunChartReport(Form1.CurrentRawdataTable, tmpTestInfoTable, Form1.CurrentRawTableIndex, true);
            int chartIndex = 1;
            int yDivision = 0;
            // Maps the trimmed combo text to a Y-division code. "Y/Div=6" through "Y/Div=14" give
            // 1 through 5, so " Y/Div=8 " gives 2. Any other text, including an empty box, gives
            // 0.
            switch (RunChartTypeComboBox.Text.ToString().Trim())
            {
                case "Y/Div=6": yDivision = 1;
                    break;
                case "Y/Div=8": yDivision = 2;
                    break;
                case "Y/Div=10": yDivision = 3;
                    break;
                case "Y/Div=12": yDivision = 4;
                    break;
                case "Y/Div=14": yDivision = 5;
                    break;
                default: yDivision = 0;
                    break;
            }
            foreach (Histo histo in histos)
            {
                Charting.Chartlet chart = new Charting.Chartlet();
                if (RunChartButton.BackgroundImage != null)
                {
                    ChartSetup.SetupRunChart(chart, histo, ChartWidth, ChartHeight, ShowLimitsCheckBox.Checked, yDivision);
                }
                else
                {
                    ChartSetup.SetupRunChart(chart, histo, ChartWidth, ChartHeight, RunChartButton.BackColor, ShowLimitsCheckBox.Checked, yDivision);
                }
                chart.BindChartData(histo.HistoData);

                string dir = TempImagePath + "RunChart_" + chartIndex.ToString() + ".bmp";
                chart.SaveChart(dir, Charting.Chartlet.ChartTypes.Line, ImageFormat.Bmp);
                chartFiles.Add(dir);
                chartIndex++;
            }

            return chartFiles;
        }
        /// <summary>
        /// GetVariabilityChart returns a grid indexed [test, group]. For each test this builds a
        /// table with one column per group, pads the groups to the longest one, and gathers
        /// box-plot data, a mean of means and a Y range. It saves Variability_j.bmp with j counting
        /// from 0 and returns the paths in test order.
        /// </summary>
        public ArrayList Report_CreateVariability(int ChartWidth, int ChartHeight, DataTable tmpTestInfoTable)
        {
            ArrayList chartFiles = new ArrayList();
            string groupColumn = "";
            DataStore.GroupColumn2 = groupColumn;            
            Histo[,] histos = DataStore.GetVariabilityChart(Form1.CurrentRawdataTable, tmpTestInfoTable);
            int testCount = histos.GetLength(0);
            int groupCount = histos.GetLength(1);
            
            for (int j = 0; j < testCount; j++)
            {
                DataTable chartData = new DataTable();
                // The title, axis titles and unit for the whole chart are taken from the first
                // group of that test.
                string title = histos[j, 0].Title;
                string titleX = histos[j, 0].TitleX;
                string titleY = histos[j, 0].TitleY;
                string unit = histos[j, 0].Unit;
                int maxRows = 0;
                int maxRowsIndex = 0;
                string[] columnNames = new string[groupCount];
                int[] rowCounts = new int[groupCount];
                float meanSum = 0f;
                bool hasMax = false;
                float maxValue = 0f;
                bool hasMin = false;
                float minValue = 0f;
                int startr = 0;
                FanG.BoxPlotAttribute[] boxPlots = new FanG.BoxPlotAttribute[groupCount];
                for (int k = 0; k < groupCount; k++)
                {
                    Histo histo = histos[j, k];
                    columnNames[k] = histo.TitleX;
                    // Columns are named by each group's TitleX, so two groups with the same TitleX
                    // would make Columns.Add throw DuplicateNameException.
                    chartData.Columns.Add(columnNames[k], typeof(string));
                    // Only groups with a data table add to the row counts and the mean sum. startr
                    // counts those groups and later serves as the divisor for the average.
                    if (histo.HistoData != null)
                    {
                        rowCounts[k] = histo.HistoData.Rows.Count;
                        if (histo.HistoData.Rows.Count > maxRows)
                        {
                            maxRows = histo.HistoData.Rows.Count;
                            maxRowsIndex = k;
                        }
                        meanSum = meanSum + (float)histo.Mean;
                        startr = startr + 1;
                    }

                    // The hasMax and hasMin flags let the first group that has both values seed
                    // the range, so the 0f starting values never act as a bound in this block.
                    if (histo.Max != null && histo.Min != null)
                    {
                        float histoMax = (float)histo.Max;
                        float histoMin = (float)histo.Min;
                        if (hasMax)
                        {
                            if (histoMax > maxValue)
                                maxValue = histoMax;
                        }
                        else
                        {
                            maxValue = histoMax;
                            hasMax = true;
                        }

                        if (hasMin)
                        {
                            if (histoMin < minValue)
                                minValue = histoMin;
                        }
                        else
                        {
                            minValue = histoMin;
                            hasMin = true;
                        }

                    }

                    // A box plot is built only when the median and both quartiles exist. Its tails
                    // can then widen the overall Y range beyond the group's own Min and Max.
                    if (histo.Median != null && histo.Q1 != null && histo.Q3 != null)
                    {
                        boxPlots[k] = new FanG.BoxPlotAttribute();
                        boxPlots[k].Median = (float)(histo.Median);
                        boxPlots[k].Q1 = (float)(histo.Q1);
                        boxPlots[k].Q3 = (float)(histo.Q3);
                        boxPlots[k].LTail = (float)(histo.BoxPlot_LTail);
                        boxPlots[k].UTail = (float)(histo.BoxPlot_UTail);
                        if (boxPlots[k].LTail < minValue)
                        {
                            minValue = boxPlots[k].LTail;
                        }
                        if (boxPlots[k].UTail > maxValue)
                        {
                            maxValue = boxPlots[k].UTail;
                        }
                    }
                    else
                    {
                        // Groups without quartiles leave a null slot, which keeps the array
                        // aligned with the column order.
                        boxPlots[k] = null;
                    }

                }
                // This is an unweighted mean of the group means. For example, a group with mean
                // 1.0 over 100 rows and one with mean 3.0 over 10 rows give 2.0.
                meanSum = (float)(meanSum * 1.0 / startr);
                // Each group's values are laid side by side, taking column 0 of its HistoData.
                // With groups of 3 and 5 rows, the table gets 5 rows, and the first column holds
                // null in the last two.
                for (int i = 0; i < maxRows; i++)
                {
                    object[] rowValues = new object[groupCount];
                    for (int k = 0; k < groupCount; k++)
                    {
                        if (histos[j, k].HistoData != null)
                        {
                            if (i < rowCounts[k])
                                rowValues[k] = histos[j, k].HistoData.Rows[i][0];
                            else
                                rowValues[k] = null;
                        }
                        else
                        {
                            rowValues[k] = null;
                        }
                    }
                    chartData.Rows.Add(rowValues);
                }
                Charting.Chartlet chart = new Charting.Chartlet();
                chart.AppearanceStyle = Charting.Chartlet.AppearanceStyles.Line_2D_Aurora_ThinSquare_NoGlow_NoBorder;
                chart.ChartType = Charting.Chartlet.ChartTypes.Variability;
                chart.LineConnectionRadius = 3;
                chart.ChartTitle.Text = "Test:" + title;
                chart.ChartTitle.OffsetY = -15;
                chart.Background.DrawGrid = false;
                chart.Colorful = false;
                chart.Width = ChartWidth;
                chart.Height = ChartHeight;
                chart.YLabels.ValueFormat = " ";
                chart.YLabels.ValueFormat = "0.00";
                chart.XLabels.Font = new System.Drawing.Font("Arial", 8);
                chart.Tips.Show = false;
                chart.Shadow.Enable = false;
                chart.XLabels.RotateAngle = 0;

                // Box plots are attached only when the checkbox is ticked. The array may hold null
                // entries for groups that had no quartiles.
                if (BoxPlotCheckBox.Checked)
                {
                    chart.StatisticalCharts.BoxPlots = boxPlots;
                    chart.StatisticalCharts.Show = true;
                    chart.StatisticalCharts.ShowBoxPlots = true;
                }

                if (MeanLineCheckBox.Checked)
                {
                    // The mean line uses the averaged group mean computed above, not a mean over
                    // all rows.
                    chart.SpecLine.MeanValue = meanSum;
                    chart.SpecLine.MLoaded = true;
                    chart.SpecLine.Show = true;
                    chart.ColorGuider.Show = true;
                }
                chart.YLabels.UnitText = unit;
                // A missing unit is shown as "--", so the axis never has an empty unit label.
                if (string.IsNullOrEmpty(chart.YLabels.UnitText))
                {
                    chart.YLabels.UnitText = "--";
                }
                chart.YLabels.LabelTitle = title;
                chart.XLabels.UnitText = "--";
                // The range is padded by 2% of each bound's magnitude, so it widens for negative
                // values too. For example, max 50 becomes 51 and min -10 becomes -10.2; a bound of
                // 0 gets no padding.
                chart.MaxValueY = maxValue + Math.Abs(maxValue * 0.02);
                chart.MinValueY = minValue - Math.Abs(minValue * 0.02);
                chart.BindChartData(chartData);

                string dir = TempImagePath + "Variability_" + j.ToString() + ".bmp";
                chart.SaveChart(dir, Charting.Chartlet.ChartTypes.Variability, ImageFormat.Bmp);
                chartFiles.Add(dir);
                // Lets the window process pending messages between charts, since the loop can run
                // for many tests.
                Application.DoEvents();
            }

            return chartFiles;
        }
        /// <summary>
        /// Builds one scatter image per Histo, saving Scatter_1.bmp and so on, reports the count in
        /// the status label and returns the paths. axisIndex is the combo's SelectedIndex, which
        /// WinForms gives as -1 when nothing is selected.
        /// </summary>
        public ArrayList Report_CreateScatterPlot(int ChartWidth, int ChartHeight, DataTable tmpTestInfoTable)
        {
            ArrayList chartFiles = new ArrayList();
            DataStore.GroupSeparator = "";
            Histo[] histos = DataStore.GetScatterPlotReport(Form1.CurrentRawdataTable, tmpTestInfoTable);
            int chartIndex = 1;
            int axisIndex = ScatterAxisComboBox.SelectedIndex;
            foreach (Histo histo in histos)
            {
                Charting.Chartlet chart = new Charting.Chartlet();
                if (scatterColorButton.BackgroundImage != null)
                {
                    ChartSetup.SetupScatterChart(chart, histo, ChartWidth, ChartHeight, axisIndex);
                }
                else
                {
                    ChartSetup.SetupScatterChart(chart, histo, ChartWidth, ChartHeight, scatterColorButton.BackColor, axisIndex);
                }
                chart.BindChartData(histo.HistoData);

                string dir = TempImagePath + "Scatter_" + chartIndex.ToString() + ".bmp";
                chart.SaveChart(dir, Charting.Chartlet.ChartTypes.ScatterPlot, ImageFormat.Bmp);
                chartFiles.Add(dir);
                chartIndex++;
            }
            statusLabel.Text = histos.Length.ToString() + " Scatter Plots Completed!";

            return chartFiles;
        }
        /// <summary>
        /// Returns one row of display strings per test column that has matching rows in both
        /// TestInfoTable and TestCountTable. Raw values are multiplied by 10^Scale of the test, and
        /// limits by 10^LL_Sc or 10^UL_Sc. Any parse, cast or compute error inside a test's block
        /// drops that test and moves on to the next.
        /// </summary>
        public DataTable Report_CreateTestStatistics(DataTable RawDataTable, DataTable TestInfoTable, DataTable TestCountTable)
        {
            DataTable DstTable = new DataTable();
            DstTable.Columns.Add("Column#", typeof(string));
            DstTable.Columns.Add("TestItem", typeof(string));
            DstTable.Columns.Add("Spec", typeof(string));
            DstTable.Columns.Add("LL", typeof(string));
            DstTable.Columns.Add("UL", typeof(string));
            DstTable.Columns.Add("Unit", typeof(string));
            DstTable.Columns.Add("Samples", typeof(string));
            DstTable.Columns.Add("Pass", typeof(string));
            DstTable.Columns.Add("Mean", typeof(string));
            DstTable.Columns.Add("σ", typeof(string));
            DstTable.Columns.Add("Cpk", typeof(string));
            DstTable.Columns.Add("Yield(%)", typeof(string));
            DstTable.Columns.Add("Stability(%)", typeof(string));
            string[] Grps;
            // The group values for the "$" column; having more than one enables the stability
            // figure.
            Grps = DataStore.GetGrpValues("$");

            // Test data is taken to start at column index 13; the columns before it are not
            // treated as tests.
            for (int RN = 13; RN < RawDataTable.Columns.Count; RN++)
            {
                // The column name, trimmed and with "p-" removed, is the key looked up in both
                // info tables and the column name used in the Compute expressions below.
                string ItemName = RawDataTable.Columns[RN].ColumnName.ToString().Trim().Replace("p-", "");
                DataRow[] TestInfoRows = TestInfoTable.Select("Column#=" + ItemName, "");
                DataRow[] ScRows = TestCountTable.Select("Column#=" + ItemName, "");
                if (TestInfoRows.Length != 0 && ScRows.Length != 0)
                {
                    sbyte tl = 0, tu = 0, tw = 0;
                    object LsVal = null, UsVal = null;
                    string unit = "";
                    try
                    {
                        // Scale is the power of ten applied to every raw value of this test;
                        // ToUnitPrefix turns it into a unit label.
                        tw = sbyte.Parse(TestInfoRows[0]["Scale"].ToString());
                        unit = ToUnitPrefix(TestInfoRows[0]["Unit"].ToString(), tw);
                        if (TestInfoRows[0]["LL_Sc"].ToString() != "" && TestInfoRows[0]["LL"].ToString() != "")
                        {
                            tl = sbyte.Parse(TestInfoRows[0]["LL_Sc"].ToString());
                            // A limit is set only when both its value and its scale are non-empty.
                            // For example, LL "1.5" with LL_Sc -3 gives 0.0015, and a missing
                            // limit stays null.
                            LsVal = (float)(float.Parse(TestInfoRows[0]["LL"].ToString()) * Math.Pow(10, tl));
                        }
                        if (TestInfoRows[0]["UL_Sc"].ToString() != "" && TestInfoRows[0]["UL"].ToString() != "")
                        {
                            tu = sbyte.Parse(TestInfoRows[0]["UL_Sc"].ToString());
                            UsVal = (float)(float.Parse(TestInfoRows[0]["UL"].ToString()) * Math.Pow(10, tu));
                        }
                        string MaxVal = RawDataTable.Compute("MAX(" + ItemName + ")", "").ToString();
                        // Compute returns DBNull when the column has no values, and
                        // DBNull.ToString is empty, so an empty string here means "no data".
                        if (MaxVal != "") MaxVal = (float.Parse(MaxVal) * Math.Pow(10, tw)).ToString();
                        string MinVal = RawDataTable.Compute("MIN(" + ItemName + ")", "").ToString();
                        if (MinVal != "") MinVal = (float.Parse(MinVal) * Math.Pow(10, tw)).ToString();

                        float Cpl = 0f, Cpu = 0f, Cp = 0f;
                        string cp1 = "-", cp2 = "-";

                        // Statistics are produced only when the column has at least one value;
                        // otherwise the test gets no row.
                        if (MaxVal != "" && MinVal != "")
                        {
                            string SdVal = RawDataTable.Compute("STDEV(" + ItemName + ")", "").ToString();
                            // Sigma falls back to 0 when STDEV gives no result, and a zero sigma
                            // leaves Cpk at 0.
                            float vDevtn = SdVal != "" ? (float)(float.Parse(SdVal) * Math.Pow(10, tw)) : 0f;
                            string AvgVal = RawDataTable.Compute("AVG(" + ItemName + ")", "").ToString();
                            float meanVal = (float)(float.Parse(AvgVal) * Math.Pow(10, tw));
                            // Cpu is (UL - mean) / 3σ and Cpl is (mean - LL) / 3σ. The Cpk takes
                            // the smaller of the two when both limits exist, or else whichever one
                            // exists. For example, mean 5, σ 0.5, LL 3 and UL 8 give Cpl 1.33 and
                            // Cpu 2.00, so Cpk is 1.33.
                            if (vDevtn > 0)
                            {
                                if (UsVal != null)
                                {
                                    Cpu = (((float)UsVal - meanVal) / (3 * vDevtn));
                                    cp2 = Cpu.ToString();
                                }
                                if (LsVal != null)
                                {
                                    Cpl = ((meanVal - (float)LsVal) / (3 * vDevtn));
                                    cp1 = Cpl.ToString();
                                }
                                if (cp2 == "-")
                                {
                                    if (cp1 != "-")
                                        Cp = Cpl;
                                }
                                else if (cp1 == "-")
                                {
                                    if (cp2 != "-")
                                        Cp = Cpu;
                                }
                                else
                                {
                                    if (Cpu < Cpl)
                                        Cp = Cpu;
                                    else
                                        Cp = Cpl;
                                }
                            }
                            // Both counts are unboxed as UInt32. Any other stored type throws, and
                            // the catch below then drops the test.
                            UInt32 Sc = (UInt32)ScRows[0]["Total"];
                            UInt32 Sp = (UInt32)ScRows[0]["Pass"];
                            string Yl = "100%";
                            // Yield is pass over total as a percentage with two decimals, so 95 of
                            // 100 gives "95.00%". A total of 0 reports "100%".
                            if (Sc != 0)
                                Yl = ((Sp * 100.0) / Sc).ToString("#0.00") + "%";

                            string re4 = "-";
                            // Stability needs both limits and more than one group. It is the
                            // spread between the smallest and largest per-group maxima as a share
                            // of the spec width. For example, group maxima 4.9, 5.3 and 5.1 with
                            // limits 3 to 8 give 0.4 × 100 / 5 = "8.00%".
                            if (UsVal != null && LsVal != null)
                            {
                                if (Grps.Length > 1)
                                {
                                    ArrayList groupMaxValues = new ArrayList();
                                    foreach (string Grp in Grps)
                                    {
                                        string str11 = RawDataTable.Compute("Max(" + ItemName + ")", "$='" + Grp + "'").ToString();
                                        // Groups with no values for this test are skipped, so only
                                        // groups with data take part in the spread.
                                        if (str11 != "")
                                        {
                                            float groupMax = (float)(float.Parse(str11) * Math.Pow(10, tw));
                                            groupMaxValues.Add(groupMax);
                                        }
                                    }
                                    groupMaxValues.Sort();
                                    float hlp = Math.Abs((float)groupMaxValues[0] - (float)groupMaxValues[groupMaxValues.Count - 1]);
                                    re4 = (hlp * 100 / ((float)UsVal - (float)LsVal)).ToString("#0.00") + "%";
                                }
                            }

                            // Null limits become empty strings through Convert.ToString. Mean,
                            // sigma and Cpk are formatted to two decimals.
                            DstTable.Rows.Add(new object[] {ItemName, TestInfoRows[0]["TestItem"].ToString()
                             , TestInfoRows[0]["Spec"].ToString(), Convert.ToString(LsVal), Convert.ToString(UsVal)
                             , unit, Sc.ToString(), Sp.ToString(), meanVal.ToString("#0.00"), vDevtn.ToString("#0.00")
                            , Cp.ToString("#0.00")
                            , Yl, re4});
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return DstTable;
        }


        /// <summary>
        /// Prefixes a unit with the SI label for a power-of-ten scale, so ("A", -3) gives "m
        /// (milli)-A". A scale of -12 gets the short "p-" form, and every unlisted scale, including
        /// 0, returns the unit unchanged.
        /// </summary>
        private string ToUnitPrefix(string c, sbyte d)
        {
            string re = "";
            switch (d)
            {
                case 15: re = "P (Peta)-" + c;
                    break;
                case 12: re = "T (Tera)-" + c;
                    break;
                case 9: re = "G (Giga)-" + c;
                    break;
                case 6: re = "M (Mega)-" + c;
                    break;
                case 3: re = "k (kilo)-" + c;
                    break;
                case -3: re = "m (milli)-" + c;
                    break;
                case -6: re = "μ (micro)-" + c;
                    break;
                case -9: re = "n (nano)-" + c;
                    break;
                case -12: re = "p-" + c;
                    break;
                default: re = c;
                    break;
            }
            return re;
        }

        /// <summary>
        /// Stores the chosen files and resets the match count and the tab index. Each file with an
        /// .FDF extension, matched case-insensitively, is counted and run through the converter. If
        /// any FDF was found, no lot loader runs from here; otherwise IsCancelled decides which of
        /// the two loaders gets the full list.
        /// </summary>
        void LoadInputFiles(string[] c)
        {

            InputFiles = c;
            MatchedFileCount = 0;
            bool hasFdf = false;
            CurrentTabIndex = 1;
            for (int i = 0; i < InputFiles.Length; i++)
            {
                if (Path.GetExtension(InputFiles[i]).ToUpper() == ".FDF")
                {
                    ImportMenuItem.Enabled = false;
                    statusLabel.Text = "使用者選擇FDF格式轉到NDF+.csv格式";
                    hasFdf = true;
                    MatchedFileCount++;
                    // The array element is passed by ref, so RunConverter can replace the entry in
                    // InputFiles in place.
                    RunConverter(ref InputFiles[i], true);
                }
            }
            if (!hasFdf)
            {
                if (IsCancelled)
                {
                    LoadSyrovioLotData(InputFiles);
                }
                else
                {
                    LoadLotData(InputFiles);
                }
            }
        }

    }
}
