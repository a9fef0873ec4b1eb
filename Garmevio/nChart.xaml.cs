/*
 * Draws one statistics chart inside a WPF user control, in one of four kinds: histogram, scatter,
 * box plot or cumulative probability plot. The data comes from a TestStatisticalClass with
 * per-group statistics and from a dictionary of raw values per group. LoadData copies the
 * per-group statistics into the parallel Names/Means/STDevs/Maxs/Mins lists, builds the legend,
 * finds the overall extremes and picks the value range from DisplayRange. It then calls
 * Initialize, which clears the plot canvas and draws the rounded axes, and then DrawData. The
 * range fields (XMin/XMax, YMin/YMax, Y2Min/Y2Max and their steps and counts) are shared state
 * that range computation, axis rounding, zoom, drag and histogram drawing all rewrite. Every
 * redraw path (resize, wheel zoom, drag pan, range reset) follows the same order, Initialize and
 * then DrawData, because Initialize removes everything on the plot canvas.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using MathNet.Numerics;
using MathNet.Numerics.Distributions;
using Garmevio.Models;
using SizeF = System.Windows.Size;
using PointF = System.Windows.Point;

namespace Garmevio
{
    /// <summary>
    /// Callback through which the chart hands a status text to its host. MenuItem_CopyImage_Click
    /// invokes it after copying to the clipboard, and only when a handler has been assigned to
    /// CallPrintMsg.
    /// </summary>
    public delegate void PrintMsgToParentWin(string msg);

    public partial class nChart :UserControl
    {
        /// <summary>
        /// Selects the drawing routine in DrawData and which axis carries the measured values. For
        /// Histo and Cumulative the values lie along X. For Scatter and Boxp they lie along Y, with
        /// X holding sample indices or group slots.
        /// </summary>
        public ChartTypes ChartType { get; set; }
        public bool ShowY2Axis { get; set; }
        public bool ShowLegend { get; set; }
        public bool ShowXTitle { get; set; }
        public bool ShowY1Axis { get; set; }
        public bool Enabled { get; set; }
        /// <summary>
        /// Picks the rule ComputeDisplayRange uses for the value-axis bounds. LoadStatistics
        /// switches it to UserDefine when the statistics already carry view bounds, and a completed
        /// drag does the same.
        /// </summary>
        public DisplayRanges DisplayRange { get; set; }
        /// <summary>
        /// Plot area size in device-independent pixels. The constructor seeds it with 290 by 190,
        /// and ChartCanvs_SizeChanged replaces it with the canvas's actual size. Every
        /// data-to-pixel mapping divides by these two values.
        /// </summary>
        double ChartCanvasWidth { get; set; }
        double ChartCanvasHeight { get; set; }
        string ChartTitle { get; set; }
        string SpecInfo { get; set; }
        string SpecInfoFull { get; set; }
        /// <summary>
        /// StatsSummary holds mean, stdev and Cpk for at most the first five groups and is shown in
        /// the third title line. StatsFull lists every group and serves as that line's tooltip.
        /// </summary>
        string StatsSummary { get; set; }
        string StatsFull { get; set; }
        public string XAxisTitle { get; set; }
        string YAxisTitle { get; set; }
        string Y2AxisTitle { get; set; }
        /// <summary>
        /// Statistics object last passed to LoadData. SetViewRange writes the user's view bounds
        /// back into it, so a later LoadData with the same object restores the view.
        /// </summary>
        TestStatisticalClass TestStats { get; set; } = new TestStatisticalClass();
        /// <summary>
        /// Names, Means, STDevs, Maxs and Mins are parallel lists: index i in each refers to the
        /// same group, in the key order of StatisticalGroups. That index is also the Tag of the
        /// group's legend entry and data paths, and it chooses the group's colour.
        /// </summary>
        List<string> Names { get; set; } = new List<string>();
        List<float?> Means { get; set; } = new List<float?>();
        List<float?> STDevs { get; set; } = new List<float?>();
        List<float?> Maxs { get; set; } = new List<float?>();
        List<float?> Mins { get; set; }  = new List<float?>();
        bool DataLoaded { get; set; } = false;
        /// <summary>
        /// Raw values per group, keyed by group name. Each drawing routine looks up every entry of
        /// Names in it, so each name must be present as a key. It holds the caller's dictionary
        /// instance, not a copy.
        /// </summary>
        Dictionary<string, List<float?>> GroupData { get; set; } = new Dictionary<string, List<float?>>();
        /// <summary>
        /// Spec limits taken from LO_LIMIT and HI_LIMIT. They are drawn as red dashed lines when
        /// they fall inside the visible value range, and the Spec2/Spec4 ranges are built around
        /// them.
        /// </summary>
        float? LSL { get; set; }
        float? USL { get; set; }
        /// <summary>
        /// Overall extremes: the largest non-null group Max and the smallest non-null group Min.
        /// ComputeDataExtremes leaves them unchanged when no group has a value, so earlier values
        /// can persist.
        /// </summary>
        float? T_Max { get; set; }
        float? T_Min { get; set; }
        /// <summary>
        /// Twelve group colours. Group i uses entry i modulo the list size, so a thirteenth group
        /// repeats the first colour.
        /// </summary>
        List<Color> ColorList = new List<Color>()
        {
            Colors.Lime, Colors.DarkBlue, Colors.DarkRed, Colors.DarkMagenta,
            Colors.Chocolate, Colors.OliveDrab, Colors.DarkCyan, Colors.DeepPink,
            Colors.Gold, Colors.Cyan, Colors.Blue, Colors.Black
        };
        /// <summary>
        /// Target numbers of major and minor tick intervals. ChartCanvs_SizeChanged sets them from
        /// the canvas size, and RecalculateAxisScales replaces the major counts with the interval
        /// count of the rounded scale.
        /// </summary>
        int YMajorCount = 10;
        int YMinorCount = 5;
        int XMajorCount = 10;
        int XMinorCount = 5;
        bool ReDraw = false;
        /// <summary>
        /// Increasing counter for Panel.ZIndex. Each newly drawn, hovered or legend-selected data
        /// path takes the next value so that it sits above the paths drawn before it.
        /// </summary>
        int ZIndex = 10;
        /// <summary>
        /// Axis ranges used before any data is loaded. The first Initialize rounds them through
        /// CalculateNiceScale.
        /// </summary>
        float YMin = 8f;
        float YStep = 10f;
        float YMax = 99f;
        float Y2Min = 8f;
        float Y2Step = 10f;
        float Y2Max = 99f;
        float XMin = 34.5f;
        float XStep = 10f;
        float XMax = 56.8f;
        /// <summary>
        /// Height reserved under the box-plot X axis for the rotated group names. SetBoxplotLayout
        /// adds 30 to it for the title row.
        /// </summary>
        float XLabelHeight = 70f;
        /// <summary>
        /// User-chosen bounds of the value axis, set by zoom and drag. They apply only while
        /// DisplayRange is UserDefine, and either bound may be null to leave that side unchanged.
        /// </summary>
        float? ViewMin { get; set; }
        float? ViewMax { get; set; }
        public PrintMsgToParentWin CallPrintMsg = null;
        /// <summary>
        /// Drag state. IsMouseDown lasts from left button down until button up or mouse leave.
        /// IsDragging becomes true only after the pointer has moved more than 10 px along the
        /// chart's value axis.
        /// </summary>
        bool IsMouseDown { get; set; } = false;
        bool IsDragging { get; set; } = false;
        PointF DragStartPoint { get; set; } = new PointF(0, 0);
        PointF DragCurrentPoint { get; set; } = new PointF(0, 0);
        /// <summary>
        /// Sets layout flags, default texts and a 290 by 190 plot size, with Spec2 as the starting
        /// range rule. XAxisTitle is built from ChartType before the chained constructor assigns
        /// the requested type, so it uses the value ChartType holds at that moment.
        /// </summary>
        public nChart()
        {
            InitializeComponent();
            ChartCanvasWidth = 290;
            ChartCanvasHeight = 190;
            Enabled = true;
            ShowY2Axis = false;
            ShowLegend = true;
            ShowXTitle = true;
            ShowY1Axis = true;
            this.DisplayRange = DisplayRanges.Spec2;
            this.ChartTitle = "TW Chart";
            this.SpecInfo = this.SpecInfoFull = "No Test";
            this.StatsSummary = this.StatsFull = "No Test";
            this.XAxisTitle = this.ChartType.ToString() + "X Axis Title";
            this.Y2AxisTitle = this.YAxisTitle = "No Test";
        }
        /// <summary>
        /// Runs the parameterless constructor first, then records the chart kind.
        /// </summary>
        public nChart(ChartTypes chartType) : this()
        {
            ChartType = chartType;
        }
        #region RelatedFunc
        /// <summary>
        /// Rounds a range to readable axis values and returns them as [niceMax, niceMin, step,
        /// intervalCount]. Example with min 34.5, max 56.8 and count 10: the raw step is 2.23, the
        /// magnitude is 10 and the fraction 0.223 snaps to 0.25, giving a step of 2.5. The bounds
        /// become 32.5 (floor of 13.8 is 13, times 2.5) and 57.5 (ceiling of 22.72 is 23, times
        /// 2.5), with 10 intervals.
        /// </summary>
        private double[] CalculateNiceScale(double min, double max, int count)
        {
            double[] result = new double[4];
            // Equal bounds would make the raw step zero and its logarithm undefined, so the range
            // is widened first. A value of 5 with count 10 becomes 4.5 to 5.45. A value of 0
            // becomes -1 to 1.
            if (min == max)
            {
                if (min != 0)
                {
                    min = min - min / count;
                    max = max + min / count;

                }
                else
                {
                    min = -1;
                    max = 1;
                }
            }
            double rawStep = (max - min) / count;
            // Magnitude is the smallest power of ten at or above the raw step, so the fraction
            // lies in (0.1, 1]. For a raw step of 2.23, log10 is 0.348, its ceiling is 1 and the
            // magnitude is 10.
            double magnitude = Math.Pow(10, Math.Ceiling(Math.Log10(rawStep)));
            double fraction = rawStep / magnitude;
            double niceFraction = fraction;
            // Snaps the fraction up to 0.1, 0.2, 0.25, 0.5 or 1, so every step is 1, 2, 2.5 or 5
            // times a power of ten.
            if (niceFraction <= 0.1) niceFraction = 0.1;
            else if (niceFraction <= 0.2) niceFraction = 0.2;
            else if (niceFraction <= 0.25) niceFraction = 0.25;
            else if (niceFraction <= 0.5) niceFraction = 0.5;
            else niceFraction = 1;
            double step = niceFraction * magnitude;
            double niceMax = Math.Ceiling(max / step) * step;
            double niceMin = Math.Floor(min / step) * step;
            result[0] = niceMax;
            result[1] = niceMin;
            result[2] = step;
            // The interval count is rounded up, and the maximum is then rebuilt as min + step ×
            // count. This keeps the tick labels, drawn as min + i × step, exactly on the ticks.
            result[3] = (niceMax - niceMin) / step;
            result[3] = Math.Ceiling(result[3]);
            result[0] = result[1] + step * result[3];
            return result;
        }
        /// <summary>
        /// Rounds the Y and Y2 ranges, and the X range when asked, with a target of 10 intervals,
        /// and stores the new bounds, step and interval count in the shared fields. X is left alone
        /// for box plots because their X axis is a fixed group-slot axis. DrawHistogram passes
        /// false because it has just replaced only the Y range with bin counts.
        /// </summary>
        private void RecalculateAxisScales(bool includeX = true)
        {
            double[] scale = CalculateNiceScale(YMin, YMax, 10);
            YMax = (float)scale[0];
            YMin = (float)scale[1];
            YStep = (float)scale[2];
            YMajorCount = (int)scale[3];
            scale = CalculateNiceScale(Y2Min, Y2Max, 10);
            Y2Max = (float)scale[0];
            Y2Min = (float)scale[1];
            Y2Step = (float)scale[2];
            YMajorCount = (int)scale[3];
            if (ChartType != ChartTypes.Boxp && includeX)
            {
                scale = CalculateNiceScale(XMin, XMax, 10);
                XMax = (float)scale[0];
                XMin = (float)scale[1];
                XStep = (float)scale[2];
                XMajorCount = (int)scale[3];
            }
        }
        /// <summary>
        /// Keeps the view bounds both here and in TestStats. LoadStatistics reads them back from
        /// the statistics object, so the same view is restored when that object is loaded again.
        /// </summary>
        private void SetViewRange(float min, float max)
        {
            this.TestStats.View_Min = this.ViewMin = min;
            this.TestStats.View_Max = this.ViewMax = max;
        }
        /// <summary>
        /// Builds the probability scale for the cumulative plot. Each row holds a cumulative
        /// probability (XValue), a label code and the matching standard-normal quantile (YValue),
        /// ordered from the highest probability to the lowest. Codes 1 and 4 are labelled on the
        /// left axis, 3 and 5 on the right axis, and 2 is a minor tick only. Codes 3, 4 and 5 also
        /// get grid lines.
        /// </summary>
        private DataTable BuildNormalScaleTable(double upper, double lower)
        {
            Normal normal = new Normal();
            DataTable table = new DataTable("SixSigmaLookupTable");
            table.Columns.Add("XValue", typeof(double));
            table.Columns.Add("LabelType", typeof(int));
            table.Columns.Add("YValue", typeof(double));
            // Extra decades are added only when the requested bounds need them. With the ±4.26
            // that DrawAxes passes, 4.26 exceeds the 0.9999 quantile (about 3.72) and the 0.999
            // quantile (about 3.09), so the table runs from 0.99999 down to 0.00001. With
            // DrawProbabilityAxis's default ±3.03, it covers only 0.999 to 0.001.
            if (upper > normal.InverseCumulativeDistribution(0.9999))
            {
                table.Rows.Add(new object[] { 0.99999, 1, normal.InverseCumulativeDistribution(0.99999) });
                for (int i = 8; i >= 1; i--)
                {
                    table.Rows.Add(new object[] { 0.9999 + i * 0.00001, 2, normal.InverseCumulativeDistribution(0.9999 + i * 0.00001) });
                }
            }
            if (upper > normal.InverseCumulativeDistribution(0.999))
            {
                table.Rows.Add(new object[] { 0.9999, 1, normal.InverseCumulativeDistribution(0.9999) });
                for (int i = 8; i >= 1; i--)
                {
                    table.Rows.Add(new object[] { 0.999 + i * 0.0001, 2, normal.InverseCumulativeDistribution(0.999 + i * 0.0001) });
                }
            }
            // The core rows from 0.999 down to 0.001 are always present, so the table is never
            // empty.
            table.Rows.Add(new object[] { 0.999, 1, normal.InverseCumulativeDistribution(0.999) });
            for (int i = 8; i >= 1; i--)
            {
                table.Rows.Add(new object[] { 0.99 + i * 0.001, 2, normal.InverseCumulativeDistribution(0.99 + i * 0.001) });
            }
            table.Rows.Add(new object[] { 0.99, 4, normal.InverseCumulativeDistribution(0.99) });
            for (int i = 8; i >= 1; i--)
            {
                if (i == 5) table.Rows.Add(new object[] { 0.9 + i * 0.01, 5, normal.InverseCumulativeDistribution(0.9 + i * 0.01) });
                else table.Rows.Add(new object[] { 0.9 + i * 0.01, 2, normal.InverseCumulativeDistribution(0.9 + i * 0.01) });
            }
            table.Rows.Add(new object[] { 0.9, 4, normal.InverseCumulativeDistribution(0.9) });
            table.Rows.Add(new object[] { 0.8, 2, normal.InverseCumulativeDistribution(0.8) });
            table.Rows.Add(new object[] { 0.75, 3, normal.InverseCumulativeDistribution(0.75) });
            table.Rows.Add(new object[] { 0.7, 2, normal.InverseCumulativeDistribution(0.7) });
            table.Rows.Add(new object[] { 0.6, 2, normal.InverseCumulativeDistribution(0.6) });
            table.Rows.Add(new object[] { 0.5, 4, normal.InverseCumulativeDistribution(0.5) });
            table.Rows.Add(new object[] { 0.4, 2, normal.InverseCumulativeDistribution(0.4) });
            table.Rows.Add(new object[] { 0.3, 2, normal.InverseCumulativeDistribution(0.3) });
            table.Rows.Add(new object[] { 0.25, 3, normal.InverseCumulativeDistribution(0.25) });
            table.Rows.Add(new object[] { 0.2, 2, normal.InverseCumulativeDistribution(0.2) });
            table.Rows.Add(new object[] { 0.1, 4, normal.InverseCumulativeDistribution(0.1) });
            for (int i = 9; i >= 2; i--)
            {
                if (i == 5) table.Rows.Add(new object[] { i * 0.01, 5, normal.InverseCumulativeDistribution(i * 0.01) });
                else table.Rows.Add(new object[] { i * 0.01, 2, normal.InverseCumulativeDistribution(i * 0.01) });
            }
            table.Rows.Add(new object[] { 0.01, 4, normal.InverseCumulativeDistribution(0.01) });
            for (int i = 9; i >= 2; i--)
            {
                table.Rows.Add(new object[] { i * 0.001, 2, normal.InverseCumulativeDistribution(i * 0.001) });
            }
            table.Rows.Add(new object[] { 0.001, 1, normal.InverseCumulativeDistribution(0.001) });
            // The lower bound is checked against the 0.001 and 0.0001 quantiles, mirroring the
            // upper checks, so each tail extends independently.
            if (lower < normal.InverseCumulativeDistribution(0.001))
            {
                for (int i = 9; i >= 2; i--)
                {
                    table.Rows.Add(new object[] { i * 0.0001, 2, normal.InverseCumulativeDistribution(i * 0.0001) });
                }
                table.Rows.Add(new object[] { 0.0001, 1, normal.InverseCumulativeDistribution(0.0001) });
            }
            if (lower < normal.InverseCumulativeDistribution(0.0001))
            {
                for (int i = 9; i >= 2; i--)
                {
                    table.Rows.Add(new object[] { i * 0.00001, 2, normal.InverseCumulativeDistribution(i * 0.00001) });
                }
                table.Rows.Add(new object[] { 0.00001, 1, normal.InverseCumulativeDistribution(0.00001) });
            }
            return table;
        }
        /// <summary>
        /// Draws a normal-probability axis on the left or right axis canvas, with grid lines on the
        /// plot canvas. The first and last table quantiles become the Y and Y2 range.
        /// DrawCumulative maps its points with that range, so this axis must be drawn before the
        /// cumulative data.
        /// </summary>
        private void DrawProbabilityAxis(Canvas canvas, Line axisLine, AxisTypes axisType, double min = -3.03, double max = 3.03)
        {
            // Label positions on the left axis are measured from the right edge of the axis line's
            // parent canvas.
            double parentWidth = ((Canvas)axisLine.Parent).ActualWidth;
            double canvasHeight = ChartCanvasHeight;
            // The arguments go in as (upper, lower), so max is passed first.
            DataTable table = this.BuildNormalScaleTable(max, min);
            double bottom = 0;
            double top = 0;
            bottom = 0;
            top = ChartCanvasHeight;
            // An empty filter returns every row. The row count only sets the tick spacing.
            DataRow[] rows = table.Select("", "");
            int rowCount = rows.Length;
            if (table != null && table.Rows.Count > 0)
            {
                // Rows are in descending probability order, so row 0 holds the largest quantile
                // and the last row the smallest.
                max = (double)table.Rows[0]["YValue"];
                min = (double)table.Rows[table.Rows.Count - 1]["YValue"];
                this.Y2Min = this.YMin = (float)min;
                this.YMax = this.Y2Max = (float)max;
                // Tick length is 40% of the row spacing, capped at half the axis canvas width.
                // With 83 rows on a 190 px canvas, the spacing is about 2.3 px and the ticks are
                // under 1 px long.
                double spacing = (top - bottom) / rowCount;
                double tickLength = spacing * 2 / 5;
                if (tickLength > canvas.ActualWidth / 2)
                {
                    tickLength = canvas.ActualWidth / 2;
                }
                double minorTickLength = tickLength / 2;
                for (int row = 0; row < table.Rows.Count; row++)
                {
                    double yValue = (double)table.Rows[row]["YValue"];
                    int labelType = (int)table.Rows[row]["LabelType"];
                    // Linear offset from the bottom edge. With a symmetric range, probability 0.5
                    // (quantile 0) lands at half the canvas height.
                    double offset = (top - bottom) * (yValue - min) / (max - min);
                    // The left axis skips code-3 ticks and the right axis skips code-2 ticks, so
                    // each side shows only the marks it labels or counts as minor.
                    if ((axisType == AxisTypes.YAxis && labelType != 3) || (axisType == AxisTypes.Y2Axis && labelType != 2))
                    {
                        Rectangle tick = new Rectangle();
                        tick.Width = tickLength;
                        tick.Height = 1;
                        tick.StrokeThickness = 0;
                        tick.Fill = new SolidColorBrush(Colors.Black);
                        // Codes 2 and 5 get half-length ticks. On the left axis these are
                        // right-aligned against the axis line.
                        if (labelType == 2 || labelType == 5)
                        {
                            tick.Width = minorTickLength;
                        }

                        if (axisType == AxisTypes.YAxis)
                        {

                            if (labelType == 2 || labelType == 5)
                                Canvas.SetLeft(tick, parentWidth - minorTickLength);
                            else Canvas.SetLeft(tick, parentWidth - tickLength);
                        }
                        else
                            Canvas.SetLeft(tick, 0);
                        Canvas.SetTop(tick, canvasHeight - offset);
                        canvas.Children.Add(tick);
                    }
                    // Grid lines are drawn for codes 3, 4 and 5. They go on the plot canvas, which
                    // Initialize has just cleared and filled with the background.
                    if (labelType != 1 && labelType != 2)
                    {
                        Line gridLine = new Line();
                        gridLine.StrokeThickness = 1;
                        // Dash length comes from integer division of YMajorCount: 10 gives dashes
                        // of 5, and 5 gives dashes of 2.
                        gridLine.StrokeDashArray = new DoubleCollection { YMajorCount / 2, YMajorCount / 2 };
                        gridLine.Stroke = new SolidColorBrush()
                        {
                            Color = Colors.LightGray
                        };
                        gridLine.SnapsToDevicePixels = true;
                        gridLine.X1 = 0;
                        gridLine.X2 = ChartCanvasWidth;
                        gridLine.Y1 = 0;
                        gridLine.Y2 = 0;
                        gridLine.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                        Canvas.SetLeft(gridLine, 0);
                        Canvas.SetTop(gridLine, canvasHeight - offset);
                        this.ChartCanvs.Children.Add(gridLine);
                    }
                    // On the left axis, codes 1 and 4 get labels, right-aligned by an estimated
                    // 6.5 px per character and raised 7 px so the text sits roughly centred on its
                    // tick.
                    if (axisType == AxisTypes.YAxis && (labelType == 1 || labelType == 4))
                    {
                        TextBlock label = new TextBlock();
                        label.Text = ((double)table.Rows[row]["XValue"]).ToString("0.####");
                        label.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                        if (axisType == AxisTypes.YAxis)
                            Canvas.SetLeft(label, parentWidth - (tickLength + 2) - label.Text.Length * 6.5);
                        Canvas.SetTop(label, canvasHeight - (offset + 7));
                        canvas.Children.Add(label);
                    }
                    else if (axisType == AxisTypes.Y2Axis && (labelType == 3 || labelType == 5))
                    {
                        TextBlock label = new TextBlock();
                        label.Text = ((double)table.Rows[row]["XValue"]).ToString("0.####");
                        label.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;

                        Canvas.SetLeft(label, tickLength + 2);

                        Canvas.SetTop(label, canvasHeight - (offset + 7));
                        canvas.Children.Add(label);
                    }
                }
            }
        }
        /// <summary>
        /// Draw the axis
        /// </summary>
        /// <param name="canvas">Canvas that receives the ticks and labels</param>
        /// <param name="axisLine">Axis line of the canvas</param>
        /// <param name="axisType">Which axis is drawn</param>
        /// <param name="majorCount">Number of major divisions</param>
        /// <param name="minorCount">Number of minor divisions per major division</param>
        private void DrawAxis(Canvas canvas, Line axisLine, AxisTypes axisType, int majorCount = 10, int minorCount = 5)
        {
            // Draws ticks, numeric or group-name labels and grid lines for one axis, dividing the
            // axis length into majorCount equal intervals. Label values come from the rounded Min
            // and Step fields, so RecalculateAxisScales must run first.
            double start = 0;
            double end = 0;
            if (axisType == AxisTypes.XAxis)
            {
                start = 0;
                end = this.ChartCanvasWidth;
                // On the default 290 px width with 10 intervals, the spacing is 29 px and major
                // ticks are 11.6 px. They are halved when XMajorCount is 5 and capped at half the
                // axis canvas height.
                double spacing = (end - start) / majorCount;
                double tickLength = spacing * 2 / 5;
                if (this.XMajorCount == 5)
                    tickLength /= 2;
                if (tickLength > canvas.ActualHeight / 2)
                {
                    tickLength = canvas.ActualHeight / 2;
                }
                // Box plots use a fixed 5 px tick so the rotated names start just under the axis.
                if (ChartType == ChartTypes.Boxp) {
                    tickLength = 5;
                }
                for (int i = 0; i < majorCount + 1; i++)
                {
                    double position = spacing * i;
                    Rectangle tick = new Rectangle();
                    tick.Width = 1;
                    tick.Fill = new SolidColorBrush() { Color = Colors.Black };
                    tick.Height = tickLength;
                    tick.StrokeThickness = 0;
                    Canvas.SetTop(tick, 0);
                    Canvas.SetLeft(tick, position);
                    canvas.Children.Add(tick);
                    // With no minor ticks and at least 10 major intervals (widths from 150 to 200
                    // px), only even ticks get labels and grid lines, which avoids crowded text.
                    // Box plots label every slot.
                    if (!(this.XMinorCount <= 0 && this.XMajorCount >= 10 && (i % 2) != 0) || ChartType == ChartTypes.Boxp)
                    {
                        TextBlock label = new TextBlock();
                        // Group i is labelled at tick i+1, because XMin is -1 and the first slot
                        // stays empty. DrawBoxplot centres group j at (j+1) × slotWidth, which
                        // matches these positions.
                        if (ChartType == ChartTypes.Boxp && Names.Count > 0) {
                            if (i < Names.Count) {
                                // Leading 's' characters are stripped from the displayed name, as
                                // in BuildLegend. The full text goes into the tooltip.
                                string name = Names[i].TrimStart(new char[] { 's' });
                                position += spacing;
                                label.Text = name;
                                label.Tag = i;
                                label.Foreground = new SolidColorBrush(ColorList[i%12]);
                                label.TextAlignment = System.Windows.TextAlignment.Left;
                                label.RenderTransformOrigin = new PointF(0, 0.5);
                                // Rotating 30° about the left-centre lets long names slope
                                // down-right into the XLabelHeight band. Width 100 with ellipsis
                                // limits how far they extend.
                                label.RenderTransform = new RotateTransform() { Angle = 30 };
                                label.Width = 100;
                                label.TextTrimming = System.Windows.TextTrimming.CharacterEllipsis;
                                ToolTipService.SetToolTip(label, label.Text);
                                Canvas.SetTop(label, tickLength);
                                Canvas.SetLeft(label, position);
                                canvas.Children.Add(label);
                            }
                        } else {
                            // The numeric label is XMin + i × XStep. It is centred by an estimated
                            // 3.5 px per character, computed with integer division.
                            label.Text = (i * this.XStep + this.XMin).ToString();
                            label.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                            Canvas.SetTop(label, tickLength);
                            Canvas.SetLeft(label, position - label.Text.Length * 7 / 2);
                            canvas.Children.Add(label);
                        }
                        // Vertical grid lines are drawn only for histograms and scatter plots, and
                        // never at the first or last tick, which coincide with the plot edges.
                        if (ChartType != ChartTypes.Cumulative && ChartType != ChartTypes.Boxp)
                        {
                            if (i != 0 && i != majorCount)
                            {
                                Line gridLine = new Line();
                                gridLine.StrokeThickness = 1;
                                gridLine.StrokeDashArray = new DoubleCollection { this.YMajorCount / 2, this.YMajorCount / 2 };
                                gridLine.Stroke = new SolidColorBrush()
                                {
                                    Color = Colors.LightGray
                                };
                                gridLine.SnapsToDevicePixels = true;
                                gridLine.X1 = 0;
                                gridLine.X2 = 0;
                                gridLine.Y1 = 0;
                                gridLine.Y2 = this.ChartCanvasHeight;
                                gridLine.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                                Canvas.SetLeft(gridLine, position);
                                Canvas.SetTop(gridLine, 0);
                                this.ChartCanvs.Children.Add(gridLine);
                            }
                        }
                    }
                    // Each major interval gets minorCount - 1 inner ticks at half length. A
                    // minorCount of 0 or 1 draws none.
                    if (i < majorCount)
                    {
                        double segmentStart = position;
                        double segmentEnd = position + spacing;
                        double minorSpacing = (segmentEnd - segmentStart) / minorCount;
                        for (int m = 1; m < minorCount; m++)
                        {
                            double minorPosition = segmentStart + (segmentEnd - segmentStart) * m / minorCount;
                            Rectangle minorTick = new Rectangle();
                            minorTick.Width = 1;
                            minorTick.Fill = new SolidColorBrush() { Color = Colors.Black };
                            minorTick.Height = tickLength / 2;
                            minorTick.StrokeThickness = 0;
                            Canvas.SetTop(minorTick, 0);
                            Canvas.SetLeft(minorTick, minorPosition);
                            canvas.Children.Add(minorTick);
                        }
                    }
                }
            }
            else if (axisType == AxisTypes.YAxis || axisType == AxisTypes.Y2Axis)
            {
                // The Y and Y2 branches share one tick layout. Only the horizontal anchoring
                // differs: flush right for Y, flush left for Y2.
                double parentWidth = ((Canvas)axisLine.Parent).ActualWidth;
                double canvasHeight = ChartCanvasHeight;
                start = 0;
                end = ChartCanvasHeight;
                double spacing = (end - start) / majorCount;
                double tickLength = spacing * 2 / 5;
                // Heights under 100 px set YMajorCount to 5, which halves the tick length as on
                // the X axis.
                if (this.YMajorCount == 5) tickLength /= 2;
                if (tickLength > canvas.ActualWidth / 2)
                {
                    tickLength = canvas.ActualWidth / 2;
                }
                for (int i = 0; i < majorCount + 1; i++)
                {
                    // Position is measured upward from the bottom. Tick i sits at height × i /
                    // majorCount.
                    double position = (end - start) * i / majorCount;
                    Rectangle tick = new Rectangle();
                    tick.Width = tickLength;
                    tick.Fill = new SolidColorBrush() { Color = Colors.Black };
                    tick.Height = 1;
                    tick.StrokeThickness = 0;
                    if (axisType == AxisTypes.YAxis)
                        Canvas.SetLeft(tick, parentWidth - tickLength);
                    else Canvas.SetLeft(tick, 0);
                    Canvas.SetTop(tick, canvasHeight - position);
                    canvas.Children.Add(tick);
                    // With no minor ticks and at least 10 majors (heights from 100 to 150 px),
                    // only even ticks get labels.
                    if (!(this.YMinorCount <= 0 && this.YMajorCount >= 10) || (i % 2) == 0)
                    {
                        TextBlock label = new TextBlock();
                        // Each axis labels from its own min and step, so Y2 can show a different
                        // scale from Y.
                        if (axisType == AxisTypes.YAxis) label.Text = (i * this.YStep + this.YMin).ToString();
                        else label.Text = (i * this.Y2Step + this.Y2Min).ToString();
                        label.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                        if (axisType == AxisTypes.YAxis)
                            Canvas.SetLeft(label, parentWidth - (tickLength + 2) - label.Text.Length * 6.5);
                        else Canvas.SetLeft(label, tickLength + 2);
                        Canvas.SetTop(label, canvasHeight - (position + 7));
                        canvas.Children.Add(label);
                        // Only the left axis adds horizontal grid lines, so a visible right axis
                        // does not duplicate them.
                        if (axisType == AxisTypes.YAxis)
                        {
                            Line gridLine = new Line();
                            gridLine.StrokeThickness = 1;
                            gridLine.StrokeDashArray = new DoubleCollection { this.YMajorCount / 2, this.YMajorCount / 2 };
                            gridLine.Stroke = new SolidColorBrush()
                            {
                                Color = Colors.LightGray
                            };
                            gridLine.SnapsToDevicePixels = true;
                            gridLine.X1 = 0;
                            gridLine.X2 = this.ChartCanvasWidth;
                            gridLine.Y1 = 0;
                            gridLine.Y2 = 0;
                            gridLine.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                            Canvas.SetLeft(gridLine, 0);
                            Canvas.SetTop(gridLine, canvasHeight - position);
                            this.ChartCanvs.Children.Add(gridLine);
                        }
                    }
                    if (i < majorCount)
                    {
                        double segmentStart = position;
                        double segmentEnd = position + spacing;
                        double minorSpacing = (segmentEnd - segmentStart) / minorCount;
                        for (int m = 1; m < minorCount; m++)
                        {
                            double minorPosition = segmentStart + (segmentEnd - segmentStart) * m / minorCount;
                            Rectangle minorTick = new Rectangle();
                            minorTick.Width = tickLength / 2;
                            minorTick.Fill = new SolidColorBrush() { Color = Colors.Black };
                            minorTick.Height = 1;
                            minorTick.StrokeThickness = 0;
                            if (axisType == AxisTypes.YAxis)
                                Canvas.SetLeft(minorTick, parentWidth - tickLength / 2);
                            else Canvas.SetLeft(minorTick, 0);
                            Canvas.SetTop(minorTick, canvasHeight - minorPosition);
                            canvas.Children.Add(minorTick);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Widens the right-hand columns to 70 and 30 px and shows the Y2 title, or narrows them to
        /// 60 and 20 px and collapses the title.
        /// </summary>
        private void ShowHideY2Axis(bool show)
        {
            if (show)
            {
                this.GD_ChartLvl1.ColumnDefinitions[1].Width = new GridLength(70);
                this.GD_Y2Axis.ColumnDefinitions[1].Width = new GridLength(30);
                Y2AxisLabel.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.GD_ChartLvl1.ColumnDefinitions[1].Width = new GridLength(60);
                this.GD_Y2Axis.ColumnDefinitions[1].Width = new GridLength(20);
                Y2AxisLabel.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 顯示/隱藏圖例
        /// </summary>
        /// <param name="show">顯示/隱藏</param>
        public void ShowHideLegend(bool show)
        {
            if (show)
            {
                this.ChartTopGrid.RowDefinitions[2].Height = new GridLength(40);
                VSWG_Legend.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.ChartTopGrid.RowDefinitions[2].Height = new GridLength(0);
                VSWG_Legend.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Resizes the title rows for showing or hiding the X title. For box plots,
        /// SetBoxplotLayout runs afterwards and overrides these heights with the taller
        /// rotated-label layout.
        /// </summary>
        private void ShowHideXTitle(bool show)
        {
            if (show)
            {
                XAxisLabel.Visibility = System.Windows.Visibility.Visible;
                this.GD_XAxisBlock.RowDefinitions[1].Height = new GridLength(30);
                this.GD_ChartLvl2.RowDefinitions[1].Height = new GridLength(60);
                this.GD_Y2AxisOutBlock.RowDefinitions[1].Height = new GridLength(60);
            }
            else
            {
                XAxisLabel.Visibility = System.Windows.Visibility.Collapsed;
                this.GD_XAxisBlock.RowDefinitions[1].Height = new GridLength(0);
                this.GD_ChartLvl2.RowDefinitions[1].Height = new GridLength(30);
                this.GD_Y2AxisOutBlock.RowDefinitions[1].Height = new GridLength(30);
            }
            if (ChartType == ChartTypes.Boxp)
                SetBoxplotLayout(false);
        }
        /// <summary>
        /// With false, the legend is hidden because the group names appear in group colours under
        /// the X axis. The X-axis band then grows to XLabelHeight + 30. With true, the standard
        /// 30/60 row heights and the legend come back.
        /// </summary>
        private void SetBoxplotLayout(bool showLegend = false)
        {
            if (!showLegend)
            {
                this.ShowLegend = false;
                this.ShowHideLegend(this.ShowLegend);
                this.GD_XAxisBlock.RowDefinitions[0].Height = new GridLength(XLabelHeight);
                this.GD_ChartLvl2.RowDefinitions[1].Height = new GridLength(XLabelHeight + 30);
                this.GD_Y2AxisOutBlock.RowDefinitions[1].Height = new GridLength(XLabelHeight + 30);
                this.GD_XAxisOutBlock.Height = XLabelHeight + 30;
                this.GD_XAxisBlock.Height = XLabelHeight + 30;
                this.XAxisCanvs.Height = XLabelHeight;
            }
            else
            {
                this.ShowLegend = true;
                this.ShowHideLegend(this.ShowLegend);
                this.GD_XAxisBlock.RowDefinitions[0].Height = new GridLength(30);
                this.GD_ChartLvl2.RowDefinitions[1].Height = new GridLength(60);
                this.GD_Y2AxisOutBlock.RowDefinitions[1].Height = new GridLength(60);
            }
        }
        /// <summary>
        /// Shows the Y title with a 70 px left column, or hides it and narrows the left columns to
        /// 40 px.
        /// </summary>
        private void ShowHideY1Axis(bool show)
        {
            if (show)
            {
                YAxisLabel.Visibility = System.Windows.Visibility.Visible;
                this.GD_YAxis.ColumnDefinitions[0].Width = new GridLength(30);
                this.GD_ChartLvl3.ColumnDefinitions[0].Width = new GridLength(70);
                this.GD_XAxisOutBlock.ColumnDefinitions[0].Width = new GridLength(70);
            }
            else
            {
                YAxisLabel.Visibility = System.Windows.Visibility.Collapsed;
                this.GD_YAxis.ColumnDefinitions[0].Width = new GridLength(0);
                this.GD_ChartLvl3.ColumnDefinitions[0].Width = new GridLength(40);
                this.GD_XAxisOutBlock.ColumnDefinitions[0].Width = new GridLength(40);
            }
        }
        /// <summary>
        /// Redraws all three axes. Scales are rounded first so the labels read final values. Each
        /// axis canvas is cleared, which also removes its axis line, so the line is added back
        /// before the ticks. For cumulative charts, the probability axes then overwrite the Y and
        /// Y2 ranges that the rounding produced.
        /// </summary>
        private void DrawAxes(bool includeX = true)
        {
            RecalculateAxisScales(includeX);
            ShowHideXTitle(this.ShowXTitle);
            Line xLine = this.XAxisLine;
            xLine.StrokeThickness = 2;
            xLine.X2 = this.ChartCanvasWidth;
            this.XAxisCanvs.Children.Clear();
            this.XAxisCanvs.Children.Add(xLine);
            DrawAxis(this.XAxisCanvs, xLine, AxisTypes.XAxis, this.XMajorCount, this.XMinorCount);
            Line yLine = this.YAxisLine;
            yLine.StrokeThickness = 2;
            yLine.Y2 = this.ChartCanvasHeight;
            this.YAxisCanvs.Children.Clear();
            this.YAxisCanvs.Children.Add(yLine);
            if (this.ChartType==ChartTypes.Cumulative)
                this.DrawProbabilityAxis(this.YAxisCanvs, yLine, AxisTypes.YAxis,-4.26,4.26);
            else
                DrawAxis(this.YAxisCanvs, yLine, AxisTypes.YAxis, this.YMajorCount, this.YMinorCount);
            this.ShowHideY1Axis(this.ShowY1Axis);
            Line y2Line = this.Y2AxisLine;
            y2Line.StrokeThickness = 2;
            y2Line.Y2 = this.ChartCanvasHeight;
            this.Y2AxisCanvs.Children.Clear();
            this.Y2AxisCanvs.Children.Add(y2Line);
            if (this.ChartType == ChartTypes.Cumulative)
                this.DrawProbabilityAxis(this.Y2AxisCanvs, yLine, AxisTypes.Y2Axis, -4.26, 4.26);
            else
                DrawAxis(this.Y2AxisCanvs, y2Line, AxisTypes.Y2Axis, this.YMajorCount, this.YMinorCount);
            this.ShowHideY2Axis(this.ShowY2Axis);
        }
        /// <summary>
        /// Resets the plot canvas to a white background sized to the plot area, then redraws the
        /// axes. Data paths are removed here too, so callers that have data must call DrawData
        /// afterwards.
        /// </summary>
        public void Initialize(bool IncludeX = true)
        {
            this.ShowHideLegend(this.ShowLegend);
            this.ChartCanvs.Children.Clear();
            Rectangle background = new Rectangle();
            background.StrokeThickness = 0;
            background.Width = this.ChartCanvasWidth;
            background.Height = this.ChartCanvasHeight;
            background.Fill = new SolidColorBrush(Colors.White);
            this.ChartCanvs.Children.Add(background);
            this.DrawAxes(IncludeX);
        }

        /// <summary>
        /// Zooms about a data point: zooming in keeps half the range (value ± range/4), and zooming
        /// out doubles it (value ± range). Example: X 30..50 zoomed in at 42 gives 37..47, which
        /// rounds to 37..47 with step 1. Histograms and cumulative plots zoom X; box and scatter
        /// plots zoom Y and Y2 together.
        /// </summary>
        private void ZoomAt(double xValue, double yValue, bool zoomIn = true)
        {
            double xRange = this.XMax - this.XMin;
            double yRange = this.YMax - this.YMin;
            if (this.ChartType == ChartTypes.Histo || this.ChartType == ChartTypes.Cumulative)
            {
                if (zoomIn)
                {
                    this.XMin = (float)(xValue - xRange / 4);
                    this.XMax = (float)(xValue + xRange / 4);
                }
                else
                {
                    this.XMin = (float)(xValue - xRange);
                    this.XMax = (float)(xValue + xRange);
                }
                // Storing the zoomed bounds as the view range lets them survive a reload of the
                // same statistics object.
                this.SetViewRange(this.XMin, this.XMax);
            }
            else if (this.ChartType == ChartTypes.Boxp || this.ChartType == ChartTypes.Scatter)
            {
                if (zoomIn)
                {
                    this.Y2Min = this.YMin = (float)(yValue - yRange / 4);
                    this.Y2Max = this.YMax = (float)(yValue + yRange / 4);
                }
                else
                {
                    this.Y2Min = this.YMin = (float)(yValue - yRange);
                    this.Y2Max = this.YMax = (float)(yValue + yRange);
                }
                this.SetViewRange(this.YMin, this.YMax);
            }
            this.XStep = 10;
            this.Y2Step = this.YStep = 10;
            this.Initialize(true);
            if (this.DataLoaded)
                this.DrawData();
        }
        /// <summary>
        /// Recomputes extremes and the range rule from the loaded statistics and redraws. The
        /// caller clears the view bounds first.
        /// </summary>
        private void ResetRange()
        {
            this.ComputeDataExtremes();
            this.ComputeDisplayRange();
            this.Initialize(true);
            if (this.DataLoaded)
                this.DrawData();
        }
        /// <summary>
        /// Loads a new data set and draws it. It does nothing while Enabled is false.
        /// LoadStatistics must run first because BuildLegend and the box-plot slot setup read
        /// Names. DataLoaded is set before DrawData so later resize, zoom and drag events redraw
        /// the data.
        /// </summary>
        public void LoadData(TestStatisticalClass testStatistical, string GroupName, Dictionary<string, List<float?>> groupDataList)
        {
            if (Enabled)
            {
                this.TestStats = testStatistical;
                this.LoadStatistics(testStatistical, GroupName);
                this.BuildLegend();
                this.GroupData = groupDataList;
                // For scatter plots the X axis is the sample index, from 0 to the length of the
                // longest group. Groups of 120 and 95 values give an X range of 0 to 120.
                if (this.ChartType == ChartTypes.Scatter)
                {
                    this.XMin = 0;
                    int index = 0;
                    foreach (string key in groupDataList.Keys)
                    {
                        if (index == 0)
                            this.XMax = (groupDataList[key].Count);
                        else
                        {
                            if (groupDataList[key].Count > this.XMax)
                                this.XMax = groupDataList[key].Count;
                        }
                        index++;
                    }
                } else if (this.ChartType == ChartTypes.Boxp)
                {
                    this.XMin = -1;
                    this.XMax = this.Names.Count;
                    this.XStep = 1;
                    this.XMajorCount = this.Names.Count + 1;
                    this.XMinorCount = 0;
                }
                this.ComputeDataExtremes();
                this.ComputeDisplayRange();
                this.Initialize(true);
                this.DataLoaded = true;
                this.DrawData();
            }
        }
        /// <summary>
        /// Copies per-group statistics into the parallel lists, builds the title, spec and
        /// statistics texts, sets the axis titles for the chart kind, and writes everything into
        /// the title TextBlocks with tooltips. Only the stats-driven text changes here; drawing
        /// happens later.
        /// </summary>
        private void LoadStatistics(TestStatisticalClass stats, string groupName)
        {
            this.Names.Clear();
            this.Means.Clear();
            this.STDevs.Clear();
            this.Maxs.Clear();
            this.Mins.Clear();

            // Either stored view bound switches the chart to UserDefine. Without any, both view
            // bounds are cleared so the chosen range rule applies.
            if (stats.View_Max.HasValue || stats.View_Min.HasValue)
            {
                this.DisplayRange = DisplayRanges.UserDefine;
                this.ViewMax = stats.View_Max;
                this.ViewMin = stats.View_Min;
            }
            else
            {
                this.ViewMax = null;
                this.ViewMin = null;

            }
            this.USL = stats.HI_LIMIT;
            this.LSL = stats.LO_LIMIT;

            this.ChartTitle = stats.TEST_NUM.ToString() + "" + stats.TEST_NAM;
            this.SpecInfo = "";
            if (stats.LO_LIMIT.HasValue) this.SpecInfo = this.SpecInfo + "" + stats.LO_LIMIT.Value.ToString();
            else this.SpecInfo = this.SpecInfo + "";
            if (stats.HI_LIMIT.HasValue) this.SpecInfo = this.SpecInfo + "" + stats.HI_LIMIT.Value.ToString() + "";
            else this.SpecInfo = this.SpecInfo + "";
            this.SpecInfo = this.SpecInfo + "";
            this.SpecInfoFull = this.SpecInfo;

            string meanSummary = "";
            string meanFull = "";
            string stdevSummary = "";
            string stdevFull = "";
            string cpkSummary = "";
            string cpkFull = "";

            // index counts groups from 1. Groups 1 to 4 go into the summary with trailing commas,
            // group 5 is added with a "..." marker, and later groups appear only in the full
            // strings used for tooltips.
            int index = 1;
            foreach (string key in stats.StatisticalGroups.Keys)
            {
                this.Names.Add(key);
                StatisticalClass group = stats.StatisticalGroups[key];

                Means.Add(group.Mean);
                STDevs.Add(group.Stdev);
                Maxs.Add(group.Max);
                Mins.Add(group.Min);

                if (group.Pass.HasValue) this.SpecInfoFull = this.SpecInfoFull + group.Pass.Value.ToString() + ",";
                if (group.Exec.HasValue) this.SpecInfoFull = this.SpecInfoFull + group.Exec.Value.ToString() + "";
                if (group.Mean.HasValue) meanFull = meanFull + group.Mean.Value.ToString("0.0###") + ",";
                if (group.Stdev.HasValue) stdevFull = stdevFull + group.Stdev.Value.ToString("0.0###") + ",";
                if (group.Cpk.HasValue) cpkFull = cpkFull + group.Cpk.Value.ToString("0.0###") + ",";

                if (index < 5)
                {
                    if (group.Pass.HasValue) this.SpecInfo = this.SpecInfo + group.Pass.Value.ToString() + ",";
                    if (group.Exec.HasValue) this.SpecInfo = this.SpecInfo + group.Exec.Value.ToString() + "";
                    if (group.Mean.HasValue) meanSummary = meanSummary + group.Mean.Value.ToString("0.0###") + ",";
                    if (group.Stdev.HasValue) stdevSummary = stdevSummary + group.Stdev.Value.ToString("0.0###") + ",";
                    if (group.Cpk.HasValue) cpkSummary = cpkSummary + group.Cpk.Value.ToString("0.0###") + ",";
                } else if (index == 5) {
                    if (group.Pass.HasValue) this.SpecInfo = this.SpecInfo + group.Pass.Value.ToString() + ",";
                    if (group.Exec.HasValue) this.SpecInfo = this.SpecInfo + group.Exec.Value.ToString() + "";
                    if (group.Mean.HasValue) meanSummary = meanSummary + group.Mean.Value.ToString("0.0###") + "...";
                    if (group.Stdev.HasValue) stdevSummary = stdevSummary + group.Stdev.Value.ToString("0.0###") + "...";
                    if (group.Cpk.HasValue) cpkSummary = cpkSummary + group.Cpk.Value.ToString("0.0###") + "...";
                }
                index++;
            }
            meanSummary = meanSummary.TrimEnd(new char[] { '/' });
            meanFull = meanFull.TrimEnd(new char[] { '/' });
            stdevSummary = stdevSummary.TrimEnd(new char[] { '/' });
            stdevFull = stdevFull.TrimEnd(new char[] { '/' });
            cpkSummary = cpkSummary.TrimEnd(new char[] { '/' });
            cpkFull = cpkFull.TrimEnd(new char[] { '/' });

            this.StatsSummary = meanSummary + stdevSummary + cpkSummary;
            this.StatsFull = meanFull + stdevFull + cpkFull;
            // Axis titles depend on the chart kind. Cumulative charts give both Y axes the same
            // title because both show the probability scale.
            switch (this.ChartType)
            {
                case ChartTypes.Histo:
                    this.YAxisTitle = "Probability";
                    this.XAxisTitle = "Histo Plot" + groupName + "Distribution" + stats.UNIT + ")";
                    break;
                case ChartTypes.Scatter:
                    this.YAxisTitle = "Scatter Plot(" + stats.UNIT + ")";
                    this.XAxisTitle = "Scatter Plot" + groupName + ")";
                    break;
                case ChartTypes.Boxp:
                    this.YAxisTitle = "Scatter Plot(" + stats.UNIT + ")";
                    this.XAxisTitle = "Boxp Plot with Diamond" + groupName + ")";
                    break;
                case ChartTypes.Cumulative:
                    this.Y2AxisTitle = this.YAxisTitle = "Cu Frequency";
                    this.XAxisTitle = "C Plot" + groupName + "Distribution" + stats.UNIT + ")";
                    break;
                default:
                    break;
            }
            // Shows the summary strings and puts the longer versions in the tooltips, so the full
            // per-group values stay reachable when the title is cut off.
            this.TB_ChartTitle_Line1.Text = this.ChartTitle;
            ToolTipService.SetToolTip(this.TB_ChartTitle_Line1, this.ChartTitle);
            this.TB_ChartTitle_Line2.Text = this.SpecInfo;
            ToolTipService.SetToolTip(this.TB_ChartTitle_Line2, this.SpecInfoFull);
            this.TB_ChartTitle_Line3.Text = this.StatsSummary;
            ToolTipService.SetToolTip(this.TB_ChartTitle_Line3, this.StatsFull);
            this.XAxisLabel.Text = this.XAxisTitle;
            ToolTipService.SetToolTip(this.XAxisLabel, this.XAxisTitle);
            this.YAxisLabel.Text = this.YAxisTitle;
            ToolTipService.SetToolTip(this.YAxisLabel, this.YAxisTitle);
            this.Y2AxisLabel.Text = this.Y2AxisTitle;
            ToolTipService.SetToolTip(this.Y2AxisLabel, this.Y2AxisTitle);
        }

        /// <summary>
        /// Finds the overall extremes from the non-null group minima and maxima. Null entries are
        /// ignored.
        /// </summary>
        private void ComputeDataExtremes()
        {
            if (Mins.Count > 0)
            {
                var minValues = from m in Mins where m.HasValue select m.Value;
                if (minValues.Count() > 0)
                    T_Min = minValues.Min();
            }
            if (Maxs.Count > 0)
            {
                var maxValues = from m in Maxs where m.HasValue select m.Value;
                if (maxValues.Count() > 0)
                    T_Max = maxValues.Max();
            }
        }
        /// <summary>
        /// Sets the value-axis bounds (Y and Y2 for scatter and box plots, X otherwise) from the
        /// DisplayRange rule. The result is not rounded here; Initialize rounds it through
        /// RecalculateAxisScales.
        /// </summary>
        private void ComputeDisplayRange()
        {
            switch (this.DisplayRange)
            {
                case DisplayRanges.MinToMax:
                    // Both extremes are required; otherwise the current bounds stay.
                    if (T_Min.HasValue && T_Max.HasValue)
                    {
                        if (ChartType == ChartTypes.Scatter || ChartType == ChartTypes.Boxp)
                        {
                            if (T_Min.HasValue) YMin = Y2Min = T_Min.Value;
                            if (T_Max.HasValue) YMax = Y2Max = T_Max.Value;
                        }
                        else
                        {
                            if (T_Max.HasValue) XMax = T_Max.Value;
                            if (T_Min.HasValue) XMin = T_Min.Value;
                        }
                    }
                    break;
                case DisplayRanges.Spec2:
                    double upper = this.YMax, lower = this.YMin;
                    if (this.T_Max.HasValue) upper = this.T_Max.Value;
                    if (this.T_Min.HasValue) upper = this.T_Min.Value;
                    // With both limits, the range is padded by half the spec width on each side.
                    // LSL 1 and USL 3 give 0 to 4.
                    if (this.LSL.HasValue && this.USL.HasValue)
                    {
                        lower = this.LSL.Value - 0.5 * (this.USL.Value - this.LSL.Value);
                        upper = this.USL.Value + 0.5 * (this.USL.Value - this.LSL.Value);
                    }
                    else if (this.USL.HasValue)
                    {
                        double meanAverage = (from p in this.Means where p.HasValue select p.Value).Average();
                        upper = this.USL.Value + Math.Abs(this.USL.Value - meanAverage);
                        lower = this.USL.Value - 3 * Math.Abs(this.USL.Value - meanAverage);
                    }
                    else if (this.LSL.HasValue)
                    {
                        double meanAverage = (from p in this.Means where p.HasValue select p.Value).Average();
                        lower = this.LSL.Value - Math.Abs(meanAverage - this.LSL.Value);
                        upper = this.LSL.Value + 3 * Math.Abs(meanAverage - this.LSL.Value);

                    }
                    else
                    {
                        // Without limits, the range is the average mean ± 6 average stdevs, and
                        // missing stdevs count as 0. Reading meanAverage.Value throws when no
                        // group has a mean.
                        double? meanAverage;
                        meanAverage = null;
                        double? stdevAverage;
                        stdevAverage = null;
                        List<float> meanValues = (from p in this.Means where p.HasValue select p.Value).ToList<float>();
                        if (meanValues.Count > 0) meanAverage = new double?((double)meanValues.Average());
                        List<float> stdevValues = (from p in this.STDevs where p.HasValue select p.Value).ToList<float>();
                        if (stdevValues.Count > 0) stdevAverage = new double?((double)stdevValues.Average());
                        else stdevAverage = 0;
                        lower = meanAverage.Value - stdevAverage.Value * 6;
                        upper = meanAverage.Value + stdevAverage.Value * 6;
                        // With two or more means, the range widens by 6 sample standard deviations
                        // of the group means. Means 10 and 12 with stdevs of 1 start at 5 to 17,
                        // and their spread √2 ≈ 1.41 widens that to about -3.49 to 25.49. The
                        // comparisons skip the widening when the spread is zero.
                        if (this.Means.Count > 1)
                        {
                            List<float> validMeans = (from p in this.Means where p.HasValue select p.Value).ToList<float>();
                            if (validMeans.Count > 1)
                            {
                                double meanOfMeans = validMeans.Average();
                                stdevAverage = Math.Sqrt((from float p in validMeans select (p - meanOfMeans) * (p - meanOfMeans)).ToList().Sum() / (validMeans.Count() - 1));
                                if (lower - stdevAverage * 6 < lower)
                                    lower -= stdevAverage.Value * 6;

                                if (upper + stdevAverage * 6 > upper)
                                    upper += stdevAverage.Value * 6;
                            }
                        }
                    }
                    // Equal bounds are widened by 10% of the value: 5 becomes 4.5 to 5.5. At 0
                    // they stay equal, and CalculateNiceScale later turns them into -1 to 1.
                    if (upper == lower)
                    {
                        lower = (double)(lower - lower * 0.1);
                        upper = (double)(upper + upper * 0.1);
                    }
                    if (this.ChartType == ChartTypes.Scatter || this.ChartType == ChartTypes.Boxp)
                    {
                        this.YMin = this.Y2Min = (float)lower;
                        this.YMax = this.Y2Max = (float)upper;
                    }
                    else
                    {
                        this.XMin = (float)lower;
                        this.XMax = (float)upper;
                    }
                    break;
                case DisplayRanges.Spec4:
                    upper = this.YMax; lower = this.YMin;
                    if (this.T_Max.HasValue) upper = this.T_Max.Value;
                    if (this.T_Min.HasValue) upper = this.T_Min.Value;
                    // Spec4 pads by twice the spec width on each side. LSL 1 and USL 3 give -3 to
                    // 7.
                    if (this.LSL.HasValue && this.USL.HasValue)
                    {
                        lower = this.LSL.Value - 2 * (this.USL.Value - this.LSL.Value);
                        upper = this.USL.Value + 2 * (this.USL.Value - this.LSL.Value);
                    }
                    else if (this.USL.HasValue)
                    {
                        double meanAverage = (from p in this.Means where p.HasValue select p.Value).Average();
                        upper = this.USL.Value + 2 * Math.Abs(this.USL.Value - meanAverage);
                        lower = this.USL.Value - 5 * Math.Abs(this.USL.Value - meanAverage);
                    }
                    else if (this.LSL.HasValue)
                    {
                        double meanAverage = (from p in this.Means where p.HasValue select p.Value).Average();
                        lower = this.LSL.Value - 2 * Math.Abs(meanAverage - this.LSL.Value);
                        upper = this.LSL.Value + 5 * Math.Abs(meanAverage - this.LSL.Value);

                    }
                    else
                    {
                        // Without limits, the range is the average mean ± 12 average stdevs,
                        // widened by 12 standard deviations of the group means when there are at
                        // least two. Both averages need at least one non-null value.
                        double meanAverage = (from p in this.Means where p.HasValue select p.Value).Average();
                        double stdevAverage = (from p in this.STDevs where p.HasValue select p.Value).Average();
                        lower = meanAverage - stdevAverage * 12;
                        upper = meanAverage + stdevAverage * 12;
                        if (this.Means.Count > 1)
                        {
                            List<float> validMeans = (from p in this.Means where p.HasValue select p.Value).ToList<float>();
                            if (validMeans.Count > 1)
                            {
                                double meanOfMeans = validMeans.Average();
                                stdevAverage = Math.Sqrt((from float p in validMeans select (p - meanOfMeans) * (p - meanOfMeans)).ToList().Sum() / (validMeans.Count() - 1));
                                if ((lower - stdevAverage * 12) < lower) lower -= (double)(stdevAverage * 12);
                                if ((upper + stdevAverage * 12) > upper) upper += (double)(stdevAverage * 12);
                            }
                        }

                    }
                    if (upper == lower)
                    {
                        lower = (double)(lower - lower * 0.1);
                        upper = (double)(upper + upper * 0.1);
                    }
                    if (this.ChartType == ChartTypes.Scatter || this.ChartType == ChartTypes.Boxp)
                    {
                        this.YMin = this.Y2Min = (float)lower;
                        this.YMax = this.Y2Max = (float)upper;
                    }
                    else
                    {
                        this.XMin = (float)lower;
                        this.XMax = (float)upper;
                    }
                    break;
                case DisplayRanges.Sigma8:
                    // Mean ± 4 average stdevs. A zero stdev is replaced by 1, so a constant signal
                    // still gets a span of 8. A mean of 10 with stdev 0.5 gives 8 to 12.
                    double sigma8Mean = (from p in this.Means where p.HasValue select p.Value).Average();
                    double sigma8Stdev = (from p in this.STDevs where p.HasValue select p.Value).Average();
                    if (sigma8Stdev == 0) sigma8Stdev = 1;
                    double sigma8Lower = sigma8Mean - (4 * sigma8Stdev);
                    double sigma8Upper = sigma8Mean + (4 * sigma8Stdev);
                    if (sigma8Upper == sigma8Lower)
                    {
                        sigma8Lower = (double)(sigma8Lower - sigma8Lower * 0.1);
                        sigma8Upper = (double)(sigma8Upper + sigma8Upper * 0.1);
                    }
                    if (this.ChartType == ChartTypes.Scatter || this.ChartType == ChartTypes.Boxp)
                    {
                        this.YMin = this.Y2Min = (float)sigma8Lower;
                        this.YMax = this.Y2Max = (float)sigma8Upper;
                    }
                    else
                    {
                        this.XMin = (float)sigma8Lower;
                        this.XMax = (float)sigma8Upper;
                    }
                    break;
                case DisplayRanges.Sigma12:
                    // Mean ± 6 average stdevs, with a zero stdev again replaced by 1. A mean of 10
                    // with stdev 0.5 gives 7 to 13.
                    double sigma12Mean = (from p in this.Means where p.HasValue select p.Value).Average();
                    double sigma12Stdev = (from p in this.STDevs where p.HasValue select p.Value).Average();
                    if (sigma12Stdev == 0) sigma12Stdev = 1;
                    double sigma12Lower = sigma12Mean - (6 * sigma12Stdev);
                    double sigma12Upper = sigma12Mean + (6 * sigma12Stdev);
                    if (sigma12Upper == sigma12Lower)
                    {
                        sigma12Lower = (double)(sigma12Lower - sigma12Lower * 0.1);
                        sigma12Upper = (double)(sigma12Upper + sigma12Upper * 0.1);
                    }
                    if (this.ChartType == ChartTypes.Scatter || this.ChartType == ChartTypes.Boxp)
                    {
                        this.YMin = this.Y2Min = (float)sigma12Lower;
                        this.YMax = this.Y2Max = (float)sigma12Upper;
                    }
                    else
                    {
                        this.XMin = (float)sigma12Lower;
                        this.XMax = (float)sigma12Upper;
                    }
                    break;
                case DisplayRanges.Auto:
                    // Mean-+4S
                    bool padLower = false;
                    bool padUpper = false;
                    upper = this.YMax; lower = this.YMin;
                    if (this.T_Max.HasValue) upper = this.T_Max.Value;
                    if (this.T_Min.HasValue) upper = this.T_Min.Value;
                    // Auto clips mean ± 4σ to the data extremes and pads any side where the data
                    // is narrower. Mean 10, σ 1 and data 7..13 give 7..13. The upper side is
                    // padded first to 13.6, and the lower pad then uses the new span: 7 - 0.66 =
                    // 6.34. This branch reads T_Min and T_Max, so the extremes must be known.
                    var stdevValuesAuto = from p in this.STDevs where p.HasValue select p.Value;
                    if (stdevValuesAuto.Count() > 0)
                    {
                        double meanAverage = (from p in this.Means where p.HasValue select p.Value).Average();
                        double stdevAverage = stdevValuesAuto.Average();
                        double sigmaLower = meanAverage - (double)(4 * stdevAverage);
                        double sigmaUpper = meanAverage + (double)(4 * stdevAverage);
                        if ((double)this.T_Min.Value > sigmaLower)
                        {
                            lower = (double)this.T_Min.Value;
                            padLower = true;
                        }
                        else
                            lower = sigmaLower;
                        if ((double)this.T_Max.Value < sigmaUpper)
                        {
                            upper = (double)this.T_Max.Value;
                            padUpper = true;
                        }
                        else
                            upper = sigmaUpper;
                    }
                    else
                    {
                        // Without any stdev, both sides are padded only when every value is the
                        // same, giving a visible span around that single value.
                        if (this.T_Min.HasValue && this.T_Min.Value == this.T_Max.Value)
                        {
                            padLower = true;
                            padUpper = true;
                        }
                    }
                    if (padUpper)
                        upper = this.T_Max.Value + 0.1 * (upper - lower);
                    if (padLower)
                        lower = this.T_Min.Value - 0.1 * (upper - lower);
                    if (this.ChartType == ChartTypes.Scatter || this.ChartType == ChartTypes.Boxp)
                    {
                        this.YMin = this.Y2Min = (float)lower;
                        this.YMax = this.Y2Max = (float)upper;
                    }
                    else
                    {
                        this.XMin = (float)lower;
                        this.XMax = (float)upper;
                    }
                    break;
                // Applies whichever stored view bound is present and keeps the current value on a
                // side whose bound is null.
                case DisplayRanges.UserDefine:
                    if (this.ChartType == ChartTypes.Scatter || this.ChartType == ChartTypes.Boxp)
                    {
                        if (ViewMin.HasValue)
                            this.YMin = this.Y2Min = ViewMin.Value;
                        if (ViewMax.HasValue)
                            this.YMax = this.Y2Max = ViewMax.Value;
                    }
                    else
                    {
                        if (ViewMin.HasValue)
                            this.XMin = ViewMin.Value;
                        if (ViewMax.HasValue)
                            this.XMax = ViewMax.Value;
                    }
                    break;
            }
        }
        /// <summary>
        /// Rebuilds the legend with one coloured, clickable entry per group. The font drops to 10
        /// for more than four groups. The Tag is the group index, the same value as the Tag on that
        /// group's data paths, which LegendItem_MouseDown matches on.
        /// </summary>
        private void BuildLegend()
        {
            VSWG_Legend.Children.Clear();
            double fontSize = 12;
            if (this.Names.Count > 4)
                fontSize = 10;
            for (int i = 0; i < this.Names.Count; i++)
            {
                string name = this.Names[i];
                name = name.TrimStart(new char[] { 's' });
                TextBlock item = new TextBlock
                {
                    VerticalAlignment = VerticalAlignment.Center,
                    Foreground = new SolidColorBrush(this.ColorList[i % 12]),
                    Tag = i,
                    Text = name,
                    Cursor = System.Windows.Input.Cursors.Hand,
                    TextTrimming = TextTrimming.CharacterEllipsis,
                    TextAlignment = TextAlignment.Center,
                    FontSize = fontSize,
                    Margin = new Thickness(2, 0, 2, 0),

                    HorizontalAlignment = System.Windows.HorizontalAlignment.Center
                };
                item.MouseDown += this.LegendItem_MouseDown;
                ToolTipService.SetToolTip(item, name);
                VSWG_Legend.Children.Add(item);
            }
        }
        /// <summary>
        /// Draws the loaded data for the current chart kind onto the already initialised plot
        /// canvas.
        /// </summary>
        private void DrawData()
        {
            switch (this.ChartType)
            {
                case ChartTypes.Scatter:
                    this.DrawScatter();
                    break;
                case ChartTypes.Boxp:
                    this.DrawBoxplot();
                    break;
                case ChartTypes.Cumulative:
                    this.DrawCumulative();
                    break;
                case ChartTypes.Histo:
                    this.DrawHistogram();
                    break;
            }
            this.ReDraw = false;
        }
        /// <summary>
        /// Counts each group's values in XMajorCount × 10 equal bins across XMin..XMax. With 10
        /// majors on 290 px that is 100 bins of 2.9 px. Bins are half-open [start, end), so a value
        /// equal to XMax falls in none. Each group becomes one half-transparent path of bars, so
        /// overlapping groups stay visible.
        /// </summary>
        private void DrawHistogram()
        {
            double xRange = this.XMax - this.XMin;
            int binCount = this.XMajorCount * 10;
            double binWidth = this.ChartCanvasWidth / binCount;
            Dictionary<string, List<int>> binCounts = new Dictionary<string, List<int>>();
            int minCount = 0;
            int maxCount = 0;
            double countRange;
            List<float> values; int binIndex; int count;
            foreach (string name in this.Names)
            {
                values = (from m in this.GroupData[name] where m.HasValue select m.Value).ToList<float>();
                binCounts[name] = new List<int>();
                // A group with no values gets an empty count list. That list is skipped at drawing
                // time, and the group gets no path.
                if (values.Count > 0)
                {
                    binIndex = 0;
                    while (binIndex < binCount)
                    {
                        double binStart = XMin + xRange * binIndex / binCount;
                        double binEnd = XMin + xRange * (binIndex + 1) / binCount;
                        count = (from float m in values where m >= binStart && m < binEnd select m).Count<float>();
                        binCounts[name].Add(count);
                        binIndex++;
                    }
                    if (binCounts[name].Count > 0)
                    {
                        if (minCount > binCounts[name].Min()) minCount = binCounts[name].Min();
                        if (maxCount < binCounts[name].Max()) maxCount = binCounts[name].Max();
                    }

                }
            }
            // The Y axis becomes 0 to the largest bin count, since minCount starts at 0 and counts
            // are never negative. Initialize(false) rounds only Y and redraws the axes; the plot
            // canvas is cleared again, which is harmless because no bars have been drawn yet.
            this.Y2Min = this.YMin = minCount;
            this.Y2Max = this.YMax = maxCount;
            this.Y2Step = 10;
            this.YStep = 10;
            this.Initialize(false);
            // Bar heights use the rounded count range. A maximum of 37 rounds to 0..40 with step
            // 5, so a bin of 37 is 190 × 37 / 40 = 175.75 px tall.
            countRange = this.YMax - this.YMin;
            for (int j = 0; j < this.Names.Count; j++)
            {
                List<int> groupCounts = binCounts[Names[j]];
                if (groupCounts.Count > 0)
                {
                    SolidColorBrush brush = new SolidColorBrush(ColorList[j % ColorList.Count]);
                    Path path = new Path()
                    {
                        Stroke = brush,
                        Fill = brush,
                        Opacity = 0.5,
                        StrokeThickness = 1,
                        Tag = j,
                        ToolTip = this.Names[j]
                    };
                    // Hovering raises a path to full opacity and a thicker stroke; leaving
                    // restores it.
                    path.MouseEnter += new System.Windows.Input.MouseEventHandler(this.DataPath_MouseEnter);
                    path.MouseLeave += new System.Windows.Input.MouseEventHandler(this.DataPath_MouseLeave);
                    GeometryGroup geometry = new GeometryGroup();
                    for (int y = 0; y < binCount; y++)
                    {
                        if (groupCounts[y] > 0)
                        {
                            double x = y * binWidth;
                            double barHeight = this.ChartCanvasHeight * groupCounts[y] / countRange;
                            double barTop = this.ChartCanvasHeight - barHeight;
                            geometry.Children.Add(new RectangleGeometry()
                            {
                                Rect = new Rect(x, barTop, binWidth, barHeight)
                            });
                        }
                    }
                    path.Data = geometry;
                    // Each group takes the next Z index, so later groups draw above earlier ones.
                    Panel.SetZIndex(path, this.ZIndex++);
                    this.ChartCanvs.Children.Add(path);
                }
            }
            // Limit lines are drawn only when the limit lies inside the X range. Their
            // empty-string Tag lets the drag handlers move them with the data, while untagged grid
            // lines stay put. Z index 100 places them above the bars drawn before the counter
            // passes 100.
            if (this.LSL.HasValue && this.LSL.Value >= this.XMin && this.LSL.Value <= this.XMax)
            {
                double lslX = (this.LSL.Value - this.XMin) * this.ChartCanvasWidth / xRange;
                Line lslLine = new Line();
                lslLine.StrokeThickness = 1;
                lslLine.StrokeDashArray = new DoubleCollection { 5, 5 };
                lslLine.Stroke = new SolidColorBrush()
                {
                    Color = Colors.Red
                };
                lslLine.SnapsToDevicePixels = true;
                lslLine.X1 = lslX;
                lslLine.X2 = lslX;
                lslLine.Y1 = 0;
                lslLine.Y2 = this.ChartCanvasHeight;
                lslLine.Tag = "";
                lslLine.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                Panel.SetZIndex(lslLine, 100);
                this.ChartCanvs.Children.Add(lslLine);
            }
            if (this.USL.HasValue && this.USL.Value >= this.XMin && this.USL.Value <= this.XMax)
            {
                double uslX = (this.USL.Value - this.XMin) * this.ChartCanvasWidth / xRange;
                Line uslLine = new Line();
                uslLine.StrokeThickness = 1;
                uslLine.StrokeDashArray = new DoubleCollection { 5,5 };
                uslLine.Stroke = new SolidColorBrush()
                {
                    Color = Colors.Red
                };
                uslLine.SnapsToDevicePixels = true;
                uslLine.X1 = uslX;
                uslLine.X2 = uslX;
                uslLine.Y1 = 0;
                uslLine.Y2 = this.ChartCanvasHeight;
                uslLine.Tag = "";
                uslLine.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                Panel.SetZIndex(uslLine, 100);
                this.ChartCanvs.Children.Add(uslLine);
            }
        }
        /// <summary>
        /// Plots each value against its sample index: x comes from the index over XMin..XMax and y
        /// from the value over YMin..YMax. Values outside the Y range are skipped. A point is added
        /// only when it is more than 1 px from the last kept point on either axis, which limits
        /// geometry for long series while keeping the shape.
        /// </summary>
        private void DrawScatter()
        {
            double xRange = XMax - XMin;
            double yRange = YMax - YMin;
            for (int j = 0; j < this.Names.Count; j++)
            {
                double lastX = 0;
                double lastY = 0;
                SolidColorBrush brush = new SolidColorBrush(this.ColorList[j % this.ColorList.Count]);
                Path path = new Path()
                {
                    Stroke = brush,
                    StrokeThickness = 1,
                    Tag = j,
                    ToolTip = this.Names[j]
                };
                path.MouseEnter += new System.Windows.Input.MouseEventHandler(this.DataPath_MouseEnter);
                path.MouseLeave += new System.Windows.Input.MouseEventHandler(this.DataPath_MouseLeave);
                GeometryGroup geometry = new GeometryGroup();
                for (int z = 0; z < this.GroupData[Names[j]].Count; z++)
                {
                    float? value = GroupData[Names[j]][z];
                    if (value.HasValue && value.Value >= YMin && value.Value <= YMax)
                    {
                        // With XMin 0 and XMax 120 on 290 px, sample 60 lands at x = 145. With Y
                        // 0..100 on 190 px, a value of 25 lands at y = 142.5.
                        double x = (z - XMin) * ChartCanvasWidth / xRange;
                        double y = ChartCanvasHeight - ((value.Value - YMin) * ChartCanvasHeight / yRange);
                        if (z == 0 || (Math.Abs(lastX - x) > 1 || Math.Abs(lastY - y) > 1))
                        {
                            if (x >= 0 && x <= ChartCanvasWidth && y >= 0 && y <= ChartCanvasHeight)
                            {
                                RectangleGeometry point = new RectangleGeometry()
                                {
                                    Rect = new Rect(x, y, 1, 1)
                                };
                                geometry.Children.Add(point);
                            }
                            lastX = x;
                            lastY = y;
                        }
                    }
                }
                path.Data = geometry;
                Panel.SetZIndex(path, this.ZIndex++);
                this.ChartCanvs.Children.Add(path);
            }
            // Limit lines are horizontal here because scatter values are on the Y axis. They are
            // drawn only when the limit lies inside the Y range.
            if (this.LSL.HasValue && this.LSL.Value >= YMin && this.LSL.Value <= YMax)
            {
                double lslY = ChartCanvasHeight - ((LSL.Value - YMin) * ChartCanvasHeight / yRange);
                Line lslLine = new Line();
                lslLine.StrokeThickness = 1;
                lslLine.StrokeDashArray = new DoubleCollection{ 5,5 };
                lslLine.Stroke = new SolidColorBrush()
                {
                    Color = Colors.Red
                };
                lslLine.SnapsToDevicePixels = true;
                lslLine.X1 = 0;
                lslLine.X2 = this.ChartCanvasWidth;
                lslLine.Y1 = lslY;
                lslLine.Y2 = lslY;
                lslLine.Tag = "";
                lslLine.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                this.ChartCanvs.Children.Add(lslLine);
            }
            if (this.USL.HasValue && this.USL.Value >= this.YMin && this.USL.Value <= this.YMax)
            {
                double uslY = this.ChartCanvasHeight - ((this.USL.Value - this.YMin) * this.ChartCanvasHeight / yRange);
                Line uslLine = new Line();
                uslLine.StrokeThickness = 1;
                uslLine.StrokeDashArray = new DoubleCollection{ 5,5 };
                uslLine.Stroke = new SolidColorBrush()
                {
                    Color = Colors.Red
                };
                uslLine.SnapsToDevicePixels = true;
                uslLine.X1 = 0;
                uslLine.X2 = this.ChartCanvasWidth;
                uslLine.Y1 = uslY;
                uslLine.Y2 = uslY;
                uslLine.Tag = "";
                uslLine.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                this.ChartCanvs.Children.Add(uslLine);
            }
        }
        /// <summary>
        /// Draws each group on a normal probability plot. Values are sorted, and the k-th (0-based)
        /// of n gets probability (k + 0.5)/n, whose standard-normal quantile is mapped with the Y
        /// range set by DrawProbabilityAxis. For n = 4 the probabilities 0.125, 0.375, 0.625 and
        /// 0.875 give quantiles of about -1.15, -0.32, 0.32 and 1.15.
        /// </summary>
        private void DrawCumulative()
        {
            Normal normal = new Normal();
            double xRange = this.XMax - this.XMin;
            double yRange = this.YMax - this.YMin;
            for (int j = 0; j < this.Names.Count; j++)
            {
                double lastX = 0;
                double lastY = 0;
                List<float> values = (from m in GroupData[Names[j]] where m.HasValue select m.Value).ToList<float>();
                values.Sort();
                SolidColorBrush brush = new SolidColorBrush(this.ColorList[j % this.ColorList.Count]);
                Path path = new Path()
                {
                    Stroke = brush,
                    StrokeThickness = 1,
                    Tag = j,
                    ToolTip = this.Names[j]
                };
                path.MouseEnter += new System.Windows.Input.MouseEventHandler(this.DataPath_MouseEnter);
                path.MouseLeave += new System.Windows.Input.MouseEventHandler(this.DataPath_MouseLeave);
                GeometryGroup geometry = new GeometryGroup();
                for (int z = 0; z < values.Count; z++)
                {
                    double x = (values[z] - XMin) * ChartCanvasWidth / xRange;
                    double probability = (z + 0.5) / values.Count;
                    double quantile = normal.InverseCumulativeDistribution(probability);
                    double y = ChartCanvasHeight - ((quantile - YMin) * ChartCanvasHeight / yRange);
                    // Points closer than 1 px to the last kept point are skipped. Kept points
                    // inside the plot become 3 × 3 squares centred on the value.
                    if (z == 0 || (Math.Abs(lastX - x) > 1 || Math.Abs(lastY - y) > 1))
                    {
                        if (x >= 0 && x <= ChartCanvasWidth && y >= 0 && y <= ChartCanvasHeight)
                        {
                            RectangleGeometry point = new RectangleGeometry()
                            {
                                Rect = new Rect(x - 1, y - 1, 3, 3)
                            };
                            geometry.Children.Add(point);
                        }
                        // Connecting segments are drawn only for groups under 1000 values. Each
                        // segment runs from the last kept point.
                        if (values.Count<1000 && z > 0)
                        {
                            LineGeometry segment = new LineGeometry()
                            {
                                StartPoint = new PointF(lastX, lastY),
                                EndPoint = new PointF(x, y)
                            };
                            // Sorted values and rising probabilities make the curve move right and
                            // upward, so a segment can only enter from the left or bottom edge or
                            // leave through the right or top edge. The outside endpoint is clamped
                            // coordinate by coordinate rather than interpolated. A segment with
                            // both ends outside is not drawn.
                            if (lastX<0|| lastY> ChartCanvasHeight){
                                if (x >= 0 && x <= ChartCanvasWidth && y >= 0 && y <= ChartCanvasHeight)
                                {
                                    double newX=lastX;
                                    double newY=lastY;
                                    if(lastX<0)
                                        newX=0;
                                    if(lastY> ChartCanvasHeight)
                                        newY=ChartCanvasHeight;
                                    segment.StartPoint = new PointF(newX, newY);
                                    geometry.Children.Add(segment);
                                }
                            }else if (x > ChartCanvasWidth || y < 0){
                                if (lastX >= 0 && lastX <= ChartCanvasWidth && lastY >= 0 && lastY <= ChartCanvasHeight)
                                {
                                    double newX=x;
                                    double newY=y;
                                    if(x>ChartCanvasWidth)
                                        newX=ChartCanvasWidth;
                                    if(y<0)
                                        newY=0;
                                    segment.EndPoint = new PointF(newX,newY);
                                    geometry.Children.Add(segment);
                                }
                            }else{
                                geometry.Children.Add(segment);
                            }
                        }
                        lastX = x;
                        lastY = y;
                    }
                }
                path.Data = geometry;
                Panel.SetZIndex(path, this.ZIndex++);
                this.ChartCanvs.Children.Add(path);
            }
            // Limit lines are vertical because values run along X. They get the same tag and Z
            // index treatment as in the histogram.
            if (this.LSL.HasValue && this.LSL.Value >= this.XMin && this.LSL.Value <= this.XMax)
            {
                double lslX = (LSL.Value - XMin) * ChartCanvasWidth / xRange;
                Line lslLine = new Line();
                lslLine.StrokeThickness = 1;
                lslLine.StrokeDashArray = new DoubleCollection{ 5,5 };
                lslLine.Stroke = new SolidColorBrush()
                {
                    Color = Colors.Red
                };
                lslLine.SnapsToDevicePixels = true;
                lslLine.X1 = lslX;
                lslLine.X2 = lslX;
                lslLine.Y1 = 0;
                lslLine.Y2 = this.ChartCanvasHeight;
                lslLine.Tag = "";
                lslLine.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                Panel.SetZIndex(lslLine, 100);
                this.ChartCanvs.Children.Add(lslLine);
            }
            if (this.USL.HasValue && this.USL.Value >= this.XMin && this.USL.Value <= this.XMax)
            {
                double uslX = (this.USL.Value - this.XMin) * this.ChartCanvasWidth / xRange;
                Line uslLine = new Line();
                uslLine.StrokeThickness = 1;
                uslLine.StrokeDashArray = new DoubleCollection{ 5,5 };
                uslLine.Stroke = new SolidColorBrush()
                {
                    Color = Colors.Red
                };
                uslLine.SnapsToDevicePixels = true;
                uslLine.X1 = uslX;
                uslLine.X2 = uslX;
                uslLine.Y1 = 0;
                uslLine.Y2 = this.ChartCanvasHeight;
                uslLine.Tag = "";
                uslLine.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                Panel.SetZIndex(uslLine, 100);
                this.ChartCanvs.Children.Add(uslLine);
            }
        }

        /// <summary>
        /// Draws one box or a set of points per group in its slot. With N groups the slot width is
        /// width/(N + 1), and group j is centred at (j + 1) × slot. For 3 groups on 290 px, the
        /// centres are 72.5, 145 and 217.5.
        /// </summary>
        private void DrawBoxplot()
        {
            double xRange = this.XMax - this.XMin;
            double yRange = this.YMax - this.YMin;
            double slotWidth = this.ChartCanvasWidth / this.XMajorCount;
            for (int j = 0; j < this.Names.Count; j++)
            {
                SolidColorBrush brush = new SolidColorBrush(this.ColorList[j % this.ColorList.Count]);
                List<float> values = (from m in GroupData[Names[j]] where m.HasValue select m.Value).ToList<float>();
                values.Sort();
                double centerX = (j * slotWidth + slotWidth);
                // Quartiles are taken by index into the sorted values. With 10 values the median
                // is values[5], Q1 is values[2] and Q3 is values[7]. Groups with three or fewer
                // values skip the box and keep all their points.
                if (values.Count > 3)
                {
                    double median = values[values.Count / 2];
                    double quartile1 = values[values.Count / 4];
                    double quartile3 = values[values.Count * 3 / 4];
                    double interquartile = quartile3 - quartile1;
                    // Whiskers are drawn at Q1 - 1.5 IQR and Q3 + 1.5 IQR themselves. Q1 = 4 and
                    // Q3 = 8 put them at -2 and 14.
                    double lowerFence = quartile1 - 1.5 * interquartile;
                    double upperFence = quartile3 + 1.5 * interquartile;
                    // The box is drawn only when both whisker ends fit inside the Y range. Then
                    // only values beyond the whiskers remain as points. Otherwise no box is drawn
                    // and every value strictly inside the range is shown as a point.
                    if (lowerFence >= this.YMin && upperFence <= this.YMax)
                    {
                        double medianY = this.ChartCanvasHeight - ((median - this.YMin) * this.ChartCanvasHeight / yRange);
                        double quartile1Y = this.ChartCanvasHeight - ((quartile1 - this.YMin) * this.ChartCanvasHeight / yRange);
                        double quartile3Y = this.ChartCanvasHeight - ((quartile3 - this.YMin) * this.ChartCanvasHeight / yRange);
                        double lowerFenceY = this.ChartCanvasHeight - ((lowerFence - this.YMin) * this.ChartCanvasHeight / yRange);
                        double upperFenceY = this.ChartCanvasHeight - ((upperFence - this.YMin) * this.ChartCanvasHeight / yRange);
                        // The box is 10 px wide, or half the slot when the slot is narrower than
                        // 10 px.
                        double boxWidth = 10;
                        if (slotWidth < 10)
                            boxWidth = slotWidth / 2;
                        Path boxPath = new Path()
                        {
                            Stroke = brush,
                            StrokeThickness = 1,
                            Tag = j,
                            ToolTip = this.Names[j]
                        };
                        // One path holds the box (Q1 to Q3), the two whisker caps, the median line
                        // and the two vertical whisker stems.
                        GeometryGroup boxGeometry = new GeometryGroup();
                        boxGeometry.Children.Add(new RectangleGeometry()
                        {
                            Rect = new Rect(centerX - 0.5 * boxWidth, quartile3Y, boxWidth, quartile1Y - quartile3Y)
                        });
                        boxGeometry.Children.Add(new LineGeometry()
                        {
                            StartPoint = new PointF(centerX - 0.5 * boxWidth, lowerFenceY),
                            EndPoint = new PointF(centerX + 0.5 * boxWidth, lowerFenceY)
                        });
                        boxGeometry.Children.Add(new LineGeometry()
                        {
                            StartPoint = new PointF(centerX - 0.5 * boxWidth, upperFenceY),
                            EndPoint = new PointF(centerX + 0.5 * boxWidth, upperFenceY)
                        });
                        boxGeometry.Children.Add(new LineGeometry()
                        {
                            StartPoint = new PointF(centerX - 0.5 * boxWidth, medianY),
                            EndPoint = new PointF(centerX + 0.5 * boxWidth, medianY)
                        });
                        boxGeometry.Children.Add(new LineGeometry()
                        {
                            StartPoint = new PointF(centerX, upperFenceY),
                            EndPoint = new PointF(centerX, quartile3Y)
                        });
                        boxGeometry.Children.Add(new LineGeometry()
                        {
                            StartPoint = new PointF(centerX, lowerFenceY),
                            EndPoint = new PointF(centerX, quartile1Y)
                        });
                        boxPath.Data = boxGeometry;
                        Panel.SetZIndex(boxPath, this.ZIndex++);
                        this.ChartCanvs.Children.Add(boxPath);
                        values = (from m in values where m > upperFence || m < lowerFence select m).ToList<float>();
                    }
                    else
                    {
                        values = (from m in values where m > this.YMin && m < this.YMax select m).ToList<float>();
                    }
                }
                Path pointPath = new Path()
                {
                    Stroke = brush,
                    StrokeThickness = 1,
                    Tag = j,
                    ToolTip = this.Names[j]
                };
                // Points are thinned as in the scatter plot, but on y only, since every point of a
                // group shares the slot's x.
                GeometryGroup pointGeometry = new GeometryGroup();
                values.Sort();
                double lastY = 0;
                for (int z = 0; z < values.Count; z++)
                {
                    if (values[z] >= this.YMin && values[z] <= this.YMax)
                    {
                        double y = this.ChartCanvasHeight - ((values[z] - this.YMin) * this.ChartCanvasHeight / yRange);
                        if (z == 0 || Math.Abs(lastY - y) > 1)
                        {
                            if (y >= 0 && y <= this.ChartCanvasHeight)
                            {
                                EllipseGeometry point = new EllipseGeometry()
                                {
                                    Center = new PointF(centerX, y),
                                    RadiusX = 2,
                                    RadiusY = 2
                                };
                                pointGeometry.Children.Add(point);
                            }
                            lastY = y;
                        }
                    }
                }
                pointPath.Data = pointGeometry;
                // The point path goes one Z level below the box just drawn, so the box outline
                // stays on top.
                Panel.SetZIndex(pointPath, this.ZIndex - 1);
                this.ChartCanvs.Children.Add(pointPath);
            }
            // Limit lines are horizontal, across the full plot width, and drawn only when the
            // limit lies inside the Y range.
            if (this.LSL.HasValue && this.LSL.Value >= this.YMin && this.LSL.Value <= this.YMax)
            {
                double lslY = this.ChartCanvasHeight - ((this.LSL.Value - this.YMin) * this.ChartCanvasHeight / yRange);
                Line lslLine = new Line();
                lslLine.StrokeThickness = 1;
                lslLine.StrokeDashArray = new DoubleCollection{ 5,5 };
                lslLine.Stroke = new SolidColorBrush()
                {
                    Color = Colors.Red
                };
                lslLine.SnapsToDevicePixels = true;
                lslLine.X1 = 0;
                lslLine.X2 = this.ChartCanvasWidth;
                lslLine.Y1 = lslY;
                lslLine.Y2 = lslY;
                lslLine.Tag = "";
                lslLine.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                this.ChartCanvs.Children.Add(lslLine);
            }
            if (this.USL.HasValue && this.USL.Value >= this.YMin && this.USL.Value <= this.YMax)
            {
                double uslY = this.ChartCanvasHeight - ((this.USL.Value - this.YMin) * this.ChartCanvasHeight / yRange);
                Line uslLine = new Line();
                uslLine.StrokeThickness = 1;
                uslLine.StrokeDashArray = new DoubleCollection{ 5,5 };
                uslLine.Stroke = new SolidColorBrush()
                {
                    Color = Colors.Red
                };
                uslLine.SnapsToDevicePixels = true;
                uslLine.X1 = 0;
                uslLine.X2 = this.ChartCanvasWidth;
                uslLine.Y1 = uslY;
                uslLine.Y2 = uslY;
                uslLine.Tag = "";
                uslLine.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                this.ChartCanvs.Children.Add(uslLine);
            }
        }
        /// <summary>
        /// Resets titles and clears the statistics lists and the group data dictionary (the
        /// caller's instance passed to LoadData). The plot canvas is not cleared here. With
        /// DataLoaded false, later redraws show only the axes.
        /// </summary>
        public void UnloadData()
        {
            this.ChartTitle = "TW Chart";
            this.SpecInfo = this.SpecInfoFull = "No Test";
            this.StatsSummary = this.StatsFull = "No Test";
            this.Y2AxisTitle = this.YAxisTitle = "No Test";
            this.DataLoaded = false;
            this.GroupData.Clear();
            this.Names.Clear();
            this.Means.Clear();
            this.STDevs.Clear();
            this.Mins.Clear();
            this.Maxs.Clear();
            this.TB_ChartTitle_Line1.Text = this.ChartTitle;
            this.TB_ChartTitle_Line2.Text = this.SpecInfo;
            this.TB_ChartTitle_Line3.Text = this.StatsSummary;
            this.YAxisLabel.Text = this.YAxisTitle;
            this.Y2AxisLabel.Text = this.Y2AxisTitle;
        }
        #endregion
        #region "Event Handling"
        private void YAxisCanvs_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void ChartCanvs_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// On each resize, reads the real plot size, sets tick density from it and redraws. Heights
        /// under 100 px get 5 intervals and no minor ticks, under 150 px 10 intervals and no minor
        /// ticks, otherwise 10 and 5. Widths use the limits 150 and 200 px. Nothing happens while
        /// Enabled is false.
        /// </summary>
        private void ChartCanvs_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (this.Enabled)
            {
                this.ChartCanvasWidth = this.ChartCanvs.ActualWidth;
                this.ChartCanvasHeight = this.ChartCanvs.ActualHeight;
                if (ChartCanvasHeight < 100)
                {
                    YMajorCount = 5;
                    YMinorCount = 0;
                }
                else if (ChartCanvasHeight < 150)
                {
                    YMajorCount = 10;
                    YMinorCount = 0;
                }
                else
                {
                    YMajorCount = 10;
                    YMinorCount = 5;
                }
                if (this.ChartCanvasWidth < 150)
                {
                    XMajorCount = 5;
                    XMinorCount = 0;
                }
                else if (this.ChartCanvasWidth < 200)
                {
                    XMajorCount = 10;
                    XMinorCount = 0;
                }
                else
                {
                    XMajorCount = 10;
                    XMinorCount = 5;
                }
                // The box-plot slot axis is set again because the width rules above have just
                // overwritten XMajorCount, and RecalculateAxisScales never restores X for box
                // plots.
                if (this.ChartType == ChartTypes.Boxp)
                {
                    XMin = -1;
                    XMax = Names.Count;
                    XStep = 1;
                    XMajorCount = Names.Count + 1;
                    XMinorCount = 0;
                }
                this.ChartCanvasWidth = this.ChartCanvs.ActualWidth;
                this.ChartCanvasHeight = this.ChartCanvs.ActualHeight;
                this.Initialize(true);
                if (this.DataLoaded)
                    this.DrawData();
            }
        }
        /// <summary>
        /// Highlights the hovered data path with a thicker stroke and raises it to the top.
        /// Histogram bars also become opaque.
        /// </summary>
        private void DataPath_MouseEnter(object sender, MouseEventArgs e)
        {
            if (sender != null)
            {

                Path path = (Path)sender;
                if (ChartType == ChartTypes.Histo)
                    path.Opacity = 1;
                path.StrokeThickness = 3;
                Panel.SetZIndex(path, this.ZIndex++);
            }
        }
        /// <summary>
        /// Restores the normal stroke and histogram opacity. The raised Z index is kept.
        /// </summary>
        private void DataPath_MouseLeave(object sender, MouseEventArgs e)
        {
            if (sender != null)
            {
                Path path = (Path)sender;
                if (ChartType == ChartTypes.Histo)
                    path.Opacity = 0.5;
                path.StrokeThickness = 1;
            }
        }
        /// <summary>
        /// Records where a possible drag starts. Whether it becomes a drag is decided in
        /// ChartCanvs_MouseMove.
        /// </summary>
        private void ChartCanvs_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragStartPoint = e.GetPosition(ChartCanvs);
            this.IsMouseDown = true;
            this.Cursor = Cursors.Hand;
        }
        /// <summary>
        /// Ends a press. After a drag it turns the pixel offset into a data shift, switches to
        /// UserDefine and redraws. Without a drag it clears every group highlight.
        /// </summary>
        private void ChartCanvs_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.IsMouseDown = false;
            this.Cursor = Cursors.Arrow;
            if (this.IsDragging)
            {
                this.DisplayRange = DisplayRanges.UserDefine;
                if (ChartType == ChartTypes.Histo || ChartType == ChartTypes.Cumulative)
                {
                    // Dragging right by 29 px on 290 px with range 20 gives a shift of -2, so the
                    // view moves left and the content follows the cursor. 30..50 becomes 28..48.
                    // The maximum is then rounded (step 2 gives 48), and the minimum is rebuilt
                    // from the kept range, which preserves the zoom width.
                    double shift = (this.DragStartPoint.X - this.DragCurrentPoint.X) * (this.XMax - this.XMin) / this.ChartCanvasWidth;
                    float range = this.XMax - this.XMin;
                    this.XMin += (float)shift;
                    this.XMax += (float)shift;
                    double[] scale = this.CalculateNiceScale(XMin, XMax, 10);
                    this.XMax = (float)scale[0];
                    this.XMin = this.XMax - range;
                    this.SetViewRange(this.XMin, this.XMax);
                    this.Initialize(true);
                    if (DataLoaded)
                        this.DrawData();
                }
                if (ChartType == ChartTypes.Scatter || ChartType == ChartTypes.Boxp)
                {
                    // Screen y grows downward, so the subtraction order is reversed from the X
                    // case. Dragging down raises the bounds and the content moves down with the
                    // cursor.
                    double shift = (this.DragCurrentPoint.Y - this.DragStartPoint.Y) * (this.YMax - this.YMin) / this.ChartCanvasHeight;
                    float range = this.YMax - this.YMin;
                    this.YMin += (float)shift;
                    this.YMax += (float)shift;
                    double[] scale = this.CalculateNiceScale(YMin, YMax, 10);
                    this.Y2Max = this.YMax = (float)scale[0];
                    this.Y2Min = this.YMin = this.YMax - range;
                    this.SetViewRange(this.YMin, this.YMax);
                    this.Initialize(true);
                    if (DataLoaded)
                        this.DrawData();
                }
                this.IsDragging = false;
            }
            else
            {
                foreach (UIElement element in this.ChartCanvs.Children)
                {
                    if (element.GetType() == typeof(Path))
                    {
                        Path path = (Path)element;
                        if (path.Tag != null)
                        {
                            path.StrokeThickness = 1;

                            if (ChartType == ChartTypes.Histo)
                                path.Opacity = 0.5;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// While the button is held, movement over 10 px along the value axis starts a drag
        /// preview. Every tagged path and line (data and limit lines) is offset by the pointer
        /// movement, while untagged grid lines, axes and the background stay. The redraw on button
        /// up replaces this preview.
        /// </summary>
        private void ChartCanvs_MouseMove(object sender, MouseEventArgs e)
        {
            if (this.IsMouseDown)
            {
                PointF position = e.GetPosition(this.ChartCanvs);
                if (Math.Abs(position.X - this.DragStartPoint.X) > 10
                        && (this.ChartType == ChartTypes.Histo || ChartType == ChartTypes.Cumulative))
                {
                    this.IsDragging = true;
                    this.DragCurrentPoint = position;
                    foreach (UIElement element in this.ChartCanvs.Children)
                    {
                        if (element.GetType() == typeof(Path))
                        {
                            Path path = (Path)element;
                            if (path.Tag != null)
                            {
                                Canvas.SetLeft(path, position.X - this.DragStartPoint.X);
                            }
                        }
                        else if (element.GetType() == typeof(Line))
                        {
                            Line line = (Line)element;
                            if (line.Tag != null)
                            {
                                Canvas.SetLeft(line, position.X - this.DragStartPoint.X);
                            }
                        }
                    }
                }
                if (Math.Abs(position.Y - this.DragStartPoint.Y) > 10
                        && (this.ChartType == ChartTypes.Scatter || this.ChartType == ChartTypes.Boxp))
                {
                    this.IsDragging = true;
                    this.DragCurrentPoint = position;
                    foreach (UIElement element in this.ChartCanvs.Children)
                    {
                        if (element.GetType() == typeof(Path))
                        {
                            Path path = (Path)element;
                            if (path.Tag != null)
                            {
                                Canvas.SetTop(path, position.Y - this.DragStartPoint.Y);
                            }
                        }
                        else if (element.GetType() == typeof(Line))
                        {
                            Line line = (Line)element;
                            if (line.Tag != null)
                            {
                                Canvas.SetTop(line, position.Y - this.DragStartPoint.Y);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Leaving the canvas cancels the press and any drag without applying a shift.
        /// </summary>
        private void ChartCanvs_MouseLeave(object sender, MouseEventArgs e)
        {
            this.IsMouseDown = false;
            this.IsDragging = false;
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Converts the wheel position to data coordinates and zooms about it. The plot area is
        /// taken to start 70 px from the control's left edge and 50 px from its top. With X 30..50
        /// on 290 px, a chart x of 145 maps to 40. Events outside the plot, or with |delta| of 3 or
        /// less, are ignored.
        /// </summary>
        private void UserControl_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            int delta = e.Delta;
            PointF position = e.GetPosition(this);
            double chartX = position.X - 70;
            double chartY = this.ChartCanvasHeight - (position.Y - 50);
            if (chartX >= 0 && chartX <= this.ChartCanvasWidth && chartY >= 0 && chartY <= this.ChartCanvasHeight)
            {
                double xValue = (this.XMin + chartX * (this.XMax - this.XMin) / this.ChartCanvasWidth);
                double yValue = (this.YMin + chartY * (this.YMax - this.YMin) / this.ChartCanvasHeight);
                if (delta > 3)
                {
                    this.ZoomAt(xValue, yValue, true);
                }
                else if (delta < -3)
                {
                    this.ZoomAt(xValue, yValue, false);
                }
            }
        }
        private void VSWG_Legend_Loaded(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// Highlights the data of the clicked legend entry
        /// </summary>
        /// <param name="sender">Legend TextBlock</param>
        /// <param name="e">Mouse button event</param>
        private void LegendItem_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Compares the clicked entry's group index with each data path's Tag. Matching paths
            // are thickened, made opaque and raised; the others go back to normal stroke, and
            // histogram bars also go back to half opacity.
            object tag = ((TextBlock)sender).Tag;
            if (tag != null)
            {
                int selected = (int)tag;
                foreach (UIElement element in this.ChartCanvs.Children)
                {
                    if (element.GetType() == typeof(Path))
                    {
                        Path path = (Path)element;
                        if (path.Tag != null)
                        {
                            if (selected == (int)path.Tag)
                            {
                                path.StrokeThickness = 3;
                                path.Opacity = 1;
                                Panel.SetZIndex(path, this.ZIndex++);
                            }
                            else
                            {
                                path.StrokeThickness = 1;

                                if (ChartType == ChartTypes.Histo)
                                    path.Opacity = 0.5;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Follows the menu check state. Box plots ignore it because their layout keeps the legend
        /// hidden.
        /// </summary>
        private void MenuItem_ShowLegend_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.MenuItem menuItem = sender as System.Windows.Controls.MenuItem;
            if (menuItem != null)
            {
                if (ChartType != ChartTypes.Boxp)
                {
                    this.ShowLegend = menuItem.IsChecked;
                    ShowHideLegend(this.ShowLegend);
                    this.ReDraw = true;
                }
            }
        }

        /// <summary>
        /// Drops the zoom and drag bounds and recomputes the range from the data, then closes the
        /// context menu.
        /// </summary>
        private void MenuItem_ResetRange_Click(object sender, RoutedEventArgs e)
        {
            if (this.DataLoaded)
            {
                this.ViewMin = this.ViewMax = null;
                this.ResetRange();
            }
            this.ChartCanvs.ContextMenu.IsOpen = false;
        }
        private void MenuItem_SaveImage_Click(object sender, RoutedEventArgs e)
        {
            int h = (int)this.ChartTopGrid.ActualWidth;
            int i = (int)this.ChartTopGrid.ActualHeight;
            this.ChartCanvs.ContextMenu.IsOpen = false;
        }
        /// <summary>
        /// Renders the whole chart grid at 96 DPI into a bitmap of its truncated actual size.
        /// Painting through a VisualBrush into a DrawingVisual places the grid at the bitmap's
        /// origin wherever it sits in its parent. The bitmap goes to the clipboard and the host is
        /// notified.
        /// </summary>
        private void MenuItem_CopyImage_Click(object sender, RoutedEventArgs e)
        {
            int h = (int)this.ChartTopGrid.ActualWidth;
            int i = (int)this.ChartTopGrid.ActualHeight;
            RenderTargetBitmap r = new RenderTargetBitmap(h, i, 96d, 96d, System.Windows.Media.PixelFormats.Pbgra32);
            DrawingVisual dv = new DrawingVisual();
            using (DrawingContext ctx = dv.RenderOpen())
            {
                VisualBrush vb = new VisualBrush(ChartTopGrid);
                ctx.DrawRectangle(vb, null, new Rect(new PointF(), new SizeF(h, i)));
            }
            r.Render(dv);
            System.Windows.Clipboard.SetImage(r);
            this.ChartCanvs.ContextMenu.IsOpen = false;
            if (CallPrintMsg != null)
            {
                CallPrintMsg("Copy to clipboard OK");
            }
        }
        #endregion
    }
}
