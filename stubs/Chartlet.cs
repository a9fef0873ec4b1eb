// Stand-in for Charting.Chartlet, the WinForms chart control of the outside FanG "Chartlet"
// library, and for FanG.LineAttributes, the base class of the tree's FanG.SpecLineAttributes. The
// library is not available. This is a small replacement written from the program's own calls: it
// keeps the settings the program makes, takes the data it binds, and draws plain charts with
// System.Drawing (bars, lines, points, box plots, axes, title, spec lines, a colour guide and a
// statistics block) into an image file. It is never shown on a form, so it is a plain class.
// Aurora, crystal, glow, shadow and tooltip effects are not drawn: those settings are only kept.

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.Linq;
using FanG;

namespace FanG
{
    /// <summary>How a line is drawn: colour, width and an optional hatch texture.</summary>
    public class LineAttributes
    {
        public Color Color { get; set; } = Color.Red;
        public int Width { get; set; } = 1;
        public bool EnableTexture { get; set; }
        public HatchStyle TextureStyle { get; set; }
    }
}

namespace Charting
{
    public class Chartlet
    {
        public enum ChartTypes { Histo, Line, Line_Trend, Trend, Occurrence, Probability, ScatterPlot, Variability }
        public enum AppearanceStyles { Bar_2D_Aurora_FlatCrystal_Glow_NoBorder, Bar_2D_Aurora_NoCrystal_Glow_WhiteBorder, Line_2D_Aurora_ThinSquare_NoGlow_NoBorder }
        public enum LineConnectionTypes { Square }

        public class TitleAttributes
        {
            public string Text { get; set; } = "";
            public Font Font { get; set; } = new Font(FontFamily.GenericSansSerif, 10);
            public int OffsetY { get; set; }
        }

        /// <summary>One class serves both axes: LabelTitle and UnitText make the axis title.</summary>
        public class LabelAttributes
        {
            public Font Font { get; set; } = new Font(FontFamily.GenericSansSerif, 8);
            public string LabelTitle { get; set; } = "";
            public float RotateAngle { get; set; }
            /// <summary>Every SampleSize-th category gets a label.</summary>
            public int SampleSize { get; set; } = 1;
            public bool Show { get; set; } = true;
            public string UnitText { get; set; } = "";
            public string ValueFormat { get; set; } = "";
        }

        public class BackgroundAttributes { public bool DrawGrid { get; set; } = true; }
        public class ShadowAttributes { public bool Enable { get; set; } }
        public class ColorGuiderAttributes { public bool Show { get; set; } }
        /// <summary>When Show is set, bar values are written above the bars.</summary>
        public class TipsAttributes { public bool Show { get; set; } = true; public string ValueFormat { get; set; } = ""; }
        public class StrokeAttributes { public int Width { get; set; } = 1; }

        private ChartTypes? chartType;
        private readonly List<DataTable> data = new List<DataTable>();

        public AppearanceStyles AppearanceStyle { get; set; }
        /// <summary>The kind drawn. While it is unset, SaveChart draws the kind it is given.</summary>
        public ChartTypes ChartType { get => chartType ?? ChartTypes.Line; set => chartType = value; }
        /// <summary>Colours each bar of a series differently instead of the whole series alike.</summary>
        public bool Colorful { get; set; }
        public int Width { get; set; } = 400;
        public int Height { get; set; } = 300;
        public int InflateLeft { get; set; }
        public int InflateBottom { get; set; }
        /// <summary>NaN (the default) means the bound comes from the data.</summary>
        public double MaxValueX { get; set; } = double.NaN;
        public double MinValueX { get; set; } = double.NaN;
        public double MaxValueY { get; set; } = double.NaN;
        public double MinValueY { get; set; } = double.NaN;
        /// <summary>Half the side of the square drawn at each point.</summary>
        public int LineConnectionRadius { get; set; } = 2;
        public LineConnectionTypes LineConnectionType { get; set; }
        public bool ConnectLineDots { get; set; } = true;
        public List<string> GroupFactors { get; set; } = new List<string>();
        public bool ShowStatistical { get; set; }
        public int StatisticalBlockWidth { get; set; } = 100;
        /// <summary>Puts every other X label one line lower.</summary>
        public bool Stagger { get; set; }
        /// <summary>Series colours, the first for the first series.</summary>
        public Color[] Aurora { get; } = { Color.SteelBlue, Color.DarkOrange, Color.SeaGreen, Color.Purple, Color.Goldenrod, Color.Teal, Color.Sienna, Color.SlateGray };

        public TitleAttributes ChartTitle { get; } = new TitleAttributes();
        public LabelAttributes XLabels { get; } = new LabelAttributes();
        public LabelAttributes YLabels { get; } = new LabelAttributes();
        public BackgroundAttributes Background { get; } = new BackgroundAttributes();
        public ShadowAttributes Shadow { get; } = new ShadowAttributes();
        public ColorGuiderAttributes ColorGuider { get; } = new ColorGuiderAttributes();
        public TipsAttributes Tips { get; } = new TipsAttributes();
        public StrokeAttributes Stroke { get; } = new StrokeAttributes();
        /// <summary>Limit lines (HighLimit, LowLimit and the second pair), the mean line and the
        /// statistics block values; each is drawn only when its Loaded flag is set and Show is true.</summary>
        public SpecLineAttributes SpecLine { get; } = new SpecLineAttributes();
        /// <summary>Box plots over the variability chart's columns, by index.</summary>
        public StatisticalAttribute StatisticalCharts { get; } = new StatisticalAttribute();

        /// <summary>Column 0 holds the X label (or X value), each further column one series; a
        /// variability chart takes every column as one group of values.</summary>
        public void BindChartData(DataTable table)
        {
            data.Clear();
            if (table != null) data.Add(table.Copy());
        }

        /// <summary>One series per table, X in column 0 and Y in column 1 (scatter, probability).</summary>
        public void BindChartData(DataSet set)
        {
            data.Clear();
            if (set != null) foreach (DataTable t in set.Tables) data.Add(t.Copy());
        }

        /// <summary>Takes an Ixranix.ChartDataGroup, a core type this stand-in cannot name, by its
        /// fields: each ChartData in GroupDataSet gives one series from its DiscreteDataDict (bar
        /// start → count). The data is copied, since the caller disposes the group right after.</summary>
        public void BindChartData(object group)
        {
            var table = new DataTable();
            table.Columns.Add("X", typeof(string));
            var rows = new Dictionary<string, DataRow>();
            foreach (object cd in Field(group, "GroupDataSet") as IEnumerable ?? new object[0])
            {
                string name = Field(cd, "Title") as string;
                DataColumn column = table.Columns.Add(string.IsNullOrEmpty(name) || table.Columns.Contains(name) ? null : name, typeof(float));
                if (!(Field(cd, "DiscreteDataDict") is IDictionary<string, float> counts)) continue;
                foreach (var kv in counts)
                {
                    if (!rows.TryGetValue(kv.Key, out DataRow row)) rows[kv.Key] = row = table.Rows.Add(kv.Key);
                    row[column] = kv.Value;
                }
            }
            if (ChartTitle.Text == "") ChartTitle.Text = Field(group, "Title") as string ?? "";
            BindChartData(table);
        }

        /// <summary>Draws the bound data as ChartType (or as <paramref name="type"/> while ChartType
        /// is unset) and writes the image to <paramref name="path"/> in <paramref name="format"/>.</summary>
        public void SaveChart(string path, ChartTypes type, ImageFormat format)
        {
            using (var bmp = new Bitmap(Math.Max(Width, 60), Math.Max(Height, 60)))
            {
                using (Graphics g = Graphics.FromImage(bmp)) Draw(g, chartType ?? type, bmp.Width, bmp.Height);
                bmp.Save(path, format);
            }
        }

        private void Draw(Graphics g, ChartTypes kind, int width, int height)
        {
            g.Clear(Color.White);
            Font font = XLabels.Font;
            float fh = font.GetHeight(g);
            var center = new StringFormat { Alignment = StringAlignment.Center };

            // Gather the data: labelled categories with value series, or X/Y point series.
            bool xy = kind == ChartTypes.ScatterPlot || kind == ChartTypes.Probability;
            bool variability = kind == ChartTypes.Variability;
            bool bars = kind == ChartTypes.Histo || kind == ChartTypes.Occurrence
                || (kind == ChartTypes.Line && AppearanceStyle.ToString().StartsWith("Bar"));
            var names = new List<string>();
            var series = new List<double?[]>();               // per category (category charts)
            var points = new List<List<(double X, double Y)>>(); // per series (X/Y charts)
            string[] labels = new string[0];
            double?[] labelValues = new double?[0];
            DataTable first = data.FirstOrDefault();
            if (xy)
            {
                foreach (DataTable t in data.Where(t => t.Columns.Count >= 2))
                {
                    names.Add(t.TableName);
                    points.Add(t.Rows.Cast<DataRow>().Select(r => (X: Num(r[0]), Y: Num(r[1])))
                        .Where(p => p.X != null && p.Y != null).Select(p => (p.X.Value, p.Y.Value)).ToList());
                }
            }
            else if (variability && first != null)
            {
                labels = first.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray();
                labelValues = new double?[labels.Length];
                foreach (DataRow r in first.Rows) series.Add(r.ItemArray.Select(Num).ToArray());
            }
            else if (first != null && first.Columns.Count > 0)
            {
                labels = first.Rows.Cast<DataRow>().Select(r => r[0] is string || r[0] is DBNull ? r[0].ToString() : Format(Num(r[0]) ?? 0, XLabels.ValueFormat)).ToArray();
                if (labels.All(l => l == "")) labels = labels.Select((l, i) => (i + 1).ToString()).ToArray();
                labelValues = first.Rows.Cast<DataRow>().Select(r => Num(r[0])).ToArray();
                for (int c = 1; c < first.Columns.Count; c++)
                {
                    names.Add(first.Columns[c].ColumnName);
                    series.Add(first.Rows.Cast<DataRow>().Select(r => Num(r[c])).ToArray());
                }
            }

            // Scales.
            var ys = xy ? points.SelectMany(p => p.Select(q => q.Y)) : series.SelectMany(s => s).Where(v => v != null).Select(v => v.Value);
            if (variability && StatisticalCharts.Show && StatisticalCharts.ShowBoxPlots && StatisticalCharts.BoxPlots != null)
                ys = ys.Concat(StatisticalCharts.BoxPlots.Where(b => b != null).SelectMany(b => new double[] { b.LTail, b.UTail }));
            Range(MinValueY, MaxValueY, ys, bars, out double yLo, out double yHi);
            Range(MinValueX, MaxValueX, points.SelectMany(p => p.Select(q => q.X)), false, out double xLo, out double xHi);

            // Title, then the plot area: room on the left for the widest Y tick label and the Y title.
            float top = Math.Max(2, 17 + ChartTitle.OffsetY);
            float titleHeight = g.MeasureString(ChartTitle.Text, ChartTitle.Font, width - 10).Height;
            g.DrawString(ChartTitle.Text, ChartTitle.Font, Brushes.Black, new RectangleF(5, top, width - 10, titleHeight), center);
            string xTitle = AxisTitle(XLabels), yTitle = AxisTitle(YLabels);
            float tickWidth = Enumerable.Range(0, 6).Max(i => g.MeasureString(Format(yLo + (yHi - yLo) * i / 5, YLabels.ValueFormat), YLabels.Font).Width);
            RectangleF plot = RectangleF.FromLTRB(
                Math.Max(45, tickWidth + 8) + InflateLeft + (yTitle == "" ? 0 : fh + 4),
                top + titleHeight + 8,
                width - 15 - (ShowStatistical ? StatisticalBlockWidth : 0),
                height - 8 - fh * (Stagger ? 3 : 2) - InflateBottom);
            if (plot.Width < 10 || plot.Height < 10) return;
            Func<double, float> mapY = v => plot.Bottom - (float)((v - yLo) / (yHi - yLo)) * plot.Height;
            Func<double, float> mapX = v => plot.Left + (float)((v - xLo) / (xHi - xLo)) * plot.Width;
            float slot = plot.Width / Math.Max(1, labels.Length);
            Func<int, float> slotCenter = i => plot.Left + slot * (i + 0.5f);

            // Grid, axes, tick labels and axis titles.
            var right = new StringFormat { Alignment = StringAlignment.Far, LineAlignment = StringAlignment.Center };
            for (int i = 0; i <= 5; i++)
            {
                double v = yLo + (yHi - yLo) * i / 5;
                if (Background.DrawGrid && i > 0) g.DrawLine(Pens.Gainsboro, plot.Left, mapY(v), plot.Right, mapY(v));
                g.DrawString(Format(v, YLabels.ValueFormat), YLabels.Font, Brushes.Black, plot.Left - 3, mapY(v), right);
                if (xy && XLabels.Show) DrawLabel(g, Format(xLo + (xHi - xLo) * i / 5, XLabels.ValueFormat), mapX(xLo + (xHi - xLo) * i / 5), plot.Bottom + 3, center);
            }
            if (!xy && XLabels.Show)
            {
                int step = Math.Max(1, XLabels.SampleSize);
                for (int i = 0; i < labels.Length; i += step)
                    DrawLabel(g, labels[i], slotCenter(i), plot.Bottom + 3 + (Stagger && i / step % 2 == 1 ? fh : 0), center);
            }
            g.DrawLine(Pens.Black, plot.Left, plot.Top, plot.Left, plot.Bottom);
            g.DrawLine(Pens.Black, plot.Left, plot.Bottom, plot.Right, plot.Bottom);
            g.DrawString(xTitle, font, Brushes.Black, (plot.Left + plot.Right) / 2, plot.Bottom + 5 + fh * (Stagger ? 2 : 1), center);
            if (yTitle != "")
            {
                g.TranslateTransform(4, (plot.Top + plot.Bottom) / 2);
                g.RotateTransform(-90);
                g.DrawString(yTitle, font, Brushes.Black, 0, 0, center);
                g.ResetTransform();
            }

            // The data.
            g.SetClip(plot);
            int r0 = Math.Max(1, LineConnectionRadius);
            Action<Brush, float, float> dot = (b, x, y) => g.FillRectangle(b, x - r0, y - r0, 2 * r0, 2 * r0);
            if (xy)
            {
                for (int s = 0; s < points.Count; s++)
                    using (var b = new SolidBrush(SeriesColor(s, 0)))
                        foreach (var p in points[s]) dot(b, mapX(p.X), mapY(p.Y));
            }
            else if (variability)
            {
                for (int c = 0; c < labels.Length; c++)
                    using (var b = new SolidBrush(SeriesColor(0, c)))
                        foreach (double?[] row in series) if (row[c] != null) dot(b, slotCenter(c), mapY(row[c].Value));
                if (StatisticalCharts.Show && StatisticalCharts.ShowBoxPlots && StatisticalCharts.BoxPlots != null)
                    for (int c = 0; c < Math.Min(labels.Length, StatisticalCharts.BoxPlots.Length); c++)
                    {
                        BoxPlotAttribute box = StatisticalCharts.BoxPlots[c];
                        if (box == null) continue;
                        float x = slotCenter(c), w = slot * 0.2f;
                        g.DrawRectangle(Pens.DimGray, x - w, mapY(box.Q3), 2 * w, Math.Max(1, mapY(box.Q1) - mapY(box.Q3)));
                        g.DrawLine(Pens.Black, x - w, mapY(box.Median), x + w, mapY(box.Median));
                        g.DrawLine(Pens.DimGray, x, mapY(box.Q3), x, mapY(box.UTail));
                        g.DrawLine(Pens.DimGray, x, mapY(box.Q1), x, mapY(box.LTail));
                        g.DrawLine(Pens.DimGray, x - w / 2, mapY(box.UTail), x + w / 2, mapY(box.UTail));
                        g.DrawLine(Pens.DimGray, x - w / 2, mapY(box.LTail), x + w / 2, mapY(box.LTail));
                    }
            }
            else if (bars)
            {
                float barWidth = slot * 0.8f / Math.Max(1, series.Count);
                float baseline = mapY(Math.Max(yLo, Math.Min(yHi, 0)));
                for (int s = 0; s < series.Count; s++)
                    for (int i = 0; i < series[s].Length; i++)
                    {
                        if (series[s][i] == null) continue;
                        float x = plot.Left + slot * (i + 0.1f) + barWidth * s, y = mapY(series[s][i].Value);
                        using (var b = new SolidBrush(SeriesColor(s, i)))
                            g.FillRectangle(b, x, Math.Min(y, baseline), Math.Max(1, barWidth), Math.Abs(baseline - y));
                        if (Tips.Show) g.DrawString(Format(series[s][i].Value, Tips.ValueFormat), font, Brushes.Black, x + barWidth / 2, Math.Min(y, baseline) - fh, center);
                    }
            }
            else
            {
                for (int s = 0; s < series.Count; s++)
                    using (var pen = new Pen(SeriesColor(s, 0), Math.Max(1, Stroke.Width)))
                    using (var b = new SolidBrush(SeriesColor(s, 0)))
                    {
                        PointF? last = null;
                        for (int i = 0; i < series[s].Length; i++)
                        {
                            if (series[s][i] == null) { last = null; continue; }
                            var p = new PointF(slotCenter(i), mapY(series[s][i].Value));
                            if (ConnectLineDots && last != null) g.DrawLine(pen, last.Value, p);
                            dot(b, p.X, p.Y);
                            last = p;
                        }
                    }
            }

            // Spec lines: on the value axis of a histogram or probability chart (YLimit false) they
            // stand upright; on a scatter plot the first pair is on X and the second pair on Y.
            if (SpecLine.Show)
            {
                bool scatter = kind == ChartTypes.ScatterPlot, onX = scatter || !SpecLine.YLimit;
                Func<double, float?> xAt = v => xy ? mapX(v) : CategoryX(v, labelValues, slotCenter);
                using (var limitPen = SpecLine.EnableTexture ? new Pen(new HatchBrush(SpecLine.TextureStyle, SpecLine.Color, Color.White), SpecLine.Width) : new Pen(SpecLine.Color, Math.Max(1, SpecLine.Width)))
                using (var secondPen = new Pen(SpecLine.Color, Math.Max(1, SpecLine.Width)) { DashStyle = DashStyle.Dash })
                using (var meanPen = new Pen(Color.Green, 1) { DashStyle = DashStyle.Dash })
                {
                    var lines = new[]
                    {
                        (SpecLine.HLoaded, SpecLine.HighLimit, onX, limitPen),
                        (SpecLine.LLoaded, SpecLine.LowLimit, onX, limitPen),
                        (SpecLine.H2Loaded, SpecLine.HighLimit2, !scatter && onX, secondPen),
                        (SpecLine.L2Loaded, SpecLine.LowLimit2, !scatter && onX, secondPen),
                        (SpecLine.MLoaded, SpecLine.MeanValue, onX, meanPen),
                    };
                    foreach (var (loaded, value, upright, pen) in lines)
                    {
                        if (!loaded) continue;
                        float? x = upright ? xAt(value) : null;
                        if (upright && x != null) g.DrawLine(pen, x.Value, plot.Top, x.Value, plot.Bottom);
                        else if (!upright) g.DrawLine(pen, plot.Left, mapY(value), plot.Right, mapY(value));
                    }
                }
            }
            g.ResetClip();

            // Colour guide (series names) and the statistics block.
            if (ColorGuider.Show && names.Count > 0)
            {
                float w = names.Max(n => g.MeasureString(n, font).Width) + 14;
                for (int s = 0; s < names.Count; s++)
                    using (var b = new SolidBrush(SeriesColor(s, 0)))
                    {
                        g.FillRectangle(b, plot.Right - w, plot.Top + 4 + s * fh + fh / 4, 8, 8);
                        g.DrawString(names[s], font, Brushes.Black, plot.Right - w + 11, plot.Top + 4 + s * fh);
                    }
            }
            if (ShowStatistical)
            {
                var stats = new[]
                {
                    ("USL", SpecLine.HLoaded, SpecLine.HighLimit), ("LSL", SpecLine.LLoaded, SpecLine.LowLimit),
                    ("Mean", SpecLine.MLoaded, SpecLine.MeanValue), ("StDev", SpecLine.SLoaded, SpecLine.StDevValue),
                    ("CPK", SpecLine.CLoaded, SpecLine.CPK), ("Max", SpecLine.MxLoaded, SpecLine.Max), ("Min", SpecLine.MnLoaded, SpecLine.Min),
                };
                float y = plot.Top;
                foreach (var (name, loaded, value) in stats)
                    if (loaded) { g.DrawString(name + ": " + value.ToString("0.####", CultureInfo.CurrentCulture), font, Brushes.Black, plot.Right + 10, y); y += fh; }
            }
        }

        private Color SeriesColor(int series, int index) => Aurora[(Colorful ? index : series) % Aurora.Length];

        /// <summary>An X label under the axis, turned by RotateAngle about its anchor.</summary>
        private void DrawLabel(Graphics g, string text, float x, float y, StringFormat format)
        {
            g.TranslateTransform(x, y);
            g.RotateTransform(XLabels.RotateAngle);
            g.DrawString(text, XLabels.Font, Brushes.Black, 0, 0, format);
            g.ResetTransform();
        }

        private static string AxisTitle(LabelAttributes labels)
        {
            string unit = string.IsNullOrEmpty(labels.UnitText) ? "" : "(" + labels.UnitText + ")";
            return ((labels.LabelTitle ?? "") + " " + unit).Trim();
        }

        /// <summary>The X position of a value on a category axis whose labels are numbers (a
        /// histogram's bar positions), interpolated between the two nearest labels.</summary>
        private static float? CategoryX(double v, double?[] labelValues, Func<int, float> slotCenter)
        {
            var known = labelValues.Select((d, i) => (d, i)).Where(k => k.d != null).ToList();
            for (int k = 1; k < known.Count; k++)
            {
                var a = known[k - 1];
                var b = known[k];
                if (b.d == a.d || (v > b.d && k < known.Count - 1)) continue;
                return slotCenter(a.i) + (float)((v - a.d.Value) / (b.d.Value - a.d.Value)) * (slotCenter(b.i) - slotCenter(a.i));
            }
            return null;
        }

        private static void Range(double min, double max, IEnumerable<double> values, bool fromZero, out double lo, out double hi)
        {
            var v = values.ToList();
            double dataLo = v.Count > 0 ? v.Min() : 0, dataHi = v.Count > 0 ? v.Max() : 1;
            if (fromZero) { dataLo = Math.Min(0, dataLo); dataHi = Math.Max(0, dataHi); }
            double pad = (dataHi - dataLo) * 0.05;
            lo = double.IsNaN(min) ? dataLo - (fromZero && dataLo == 0 ? 0 : pad) : min;
            hi = double.IsNaN(max) ? dataHi + pad : max;
            if (!(hi > lo))
            {
                double mid = (lo + hi) / 2, half = mid == 0 || double.IsNaN(mid) ? 1 : Math.Abs(mid) * 0.5;
                lo = (double.IsNaN(mid) ? 0 : mid) - half;
                hi = (double.IsNaN(mid) ? 0 : mid) + half;
            }
        }

        private static string Format(double v, string format)
        {
            string s = v.ToString(string.IsNullOrWhiteSpace(format) ? "G4" : format, CultureInfo.CurrentCulture);
            return s == "" ? "0" : s;
        }

        private static double? Num(object o)
        {
            double d;
            if (o is string s) { if (!double.TryParse(s, NumberStyles.Float, CultureInfo.CurrentCulture, out d)) return null; }
            else if (o is IConvertible c && !(o is DBNull)) { try { d = c.ToDouble(CultureInfo.CurrentCulture); } catch (Exception) { return null; } }
            else return null;
            return double.IsNaN(d) || double.IsInfinity(d) ? null : d;
        }

        private static object Field(object o, string name) => o?.GetType().GetField(name)?.GetValue(o);
    }
}
