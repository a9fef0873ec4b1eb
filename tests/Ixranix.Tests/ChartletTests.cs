using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Charting;
using Xunit;

namespace Ixranix.Tests
{
    /// <summary>
    /// Each instance works in its own folder named by a fresh GUID, so tests running in parallel
    /// never share image files. Dispose removes the folder with its contents.
    /// </summary>
    public class ChartletTests : IDisposable
    {
        private static readonly Color BarColor = Color.FromArgb(0, 90, 200);
        /// <summary>
        /// The zero counts at both ends become the empty end rows. The six nonzero counts 2, 5, 9,
        /// 6, 3, 1 are the bars the test expects, in this order.
        /// </summary>
        private static readonly float[] Counts = { 0, 2, 5, 9, 6, 3, 1, 0 };
        private readonly string folder = Path.Combine(Path.GetTempPath(), "chartlet-" + Guid.NewGuid().ToString("N"));

        public ChartletTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// The chart as ChartSetup.SetupHistoChart(Chr, hst, 600, 400, BarColor) sets it up for a
        /// Histo with unit "mV", limits 0 and 7, mean 3, stdev 1.2 and CPK 1.1, bound the way Form1
        /// binds hst.HistoData: bar labels in column 0, one column of counts per group, a zero row at
        /// each end (the table Datalet.GetCombinedHistoReprot makes).
        /// </summary>
        private static Chartlet Histogram()
        {
            var chart = new Chartlet();
            chart.AppearanceStyle = Chartlet.AppearanceStyles.Bar_2D_Aurora_FlatCrystal_Glow_NoBorder;
            chart.AppearanceStyle = Chartlet.AppearanceStyles.Bar_2D_Aurora_NoCrystal_Glow_WhiteBorder;
            chart.ChartType = Chartlet.ChartTypes.Histo;
            chart.Colorful = false;
            chart.Width = 600;
            chart.Height = 400;
            chart.YLabels.UnitText = "%";
            chart.XLabels.UnitText = "mV";
            chart.YLabels.ValueFormat = "#.####";
            chart.XLabels.ValueFormat = "#.###";
            chart.ChartTitle.Text = "Test 100 VDD";
            chart.ChartTitle.Font = new Font("Microsoft Sans Serif", 10, FontStyle.Regular);
            chart.ChartTitle.OffsetY = -15;
            chart.XLabels.Font = new Font("Microsoft Sans Serif", 8, FontStyle.Regular);
            chart.Tips.Show = false;
            chart.Tips.ValueFormat = "#.###";
            chart.Shadow.Enable = false;
            chart.XLabels.SampleSize = 1;
            chart.SpecLine.Show = true;
            chart.SpecLine.YLimit = false;
            chart.SpecLine.HighLimit = 7;
            chart.SpecLine.HLoaded = true;
            chart.SpecLine.LowLimit = 0;
            chart.SpecLine.LLoaded = true;
            chart.SpecLine.MeanValue = 3;
            chart.SpecLine.MLoaded = true;
            chart.SpecLine.StDevValue = 1.2f;
            chart.SpecLine.SLoaded = true;
            chart.SpecLine.CPK = 1.1f;
            chart.SpecLine.CLoaded = true;
            chart.ShowStatistical = true;
            chart.StatisticalBlockWidth = 110;
            // With Colorful off, the bar test counts only pixels exactly equal to this colour, so
            // no other chart element may share it.
            chart.Aurora[0] = BarColor;

            var data = new DataTable("Test 100 VDD");
            data.Columns.Add("mV", typeof(string));
            data.Columns.Add("SITE:1", typeof(float));
            for (int i = 0; i < Counts.Length; i++) data.Rows.Add(i.ToString(), Counts[i]);
            chart.BindChartData(data);
            return chart;
        }

        [Fact]
        public void HistogramBarsFollowTheDataAndTheLimitsStandAtTheirValues()
        {
            string path = Path.Combine(folder, "histo.png");
            Histogram().SaveChart(path, Chartlet.ChartTypes.Line, ImageFormat.Png);

            using (var bmp = new Bitmap(path))
            {
                // Each bar is a run of columns holding the bar colour; its height is the tallest column.
                var bars = new List<(int Left, int Right, int Height)>();
                for (int x = 0; x < bmp.Width; x++)
                {
                    // Pixels are compared by ToArgb because Color equality also compares whether a
                    // colour is named, and pixels read back are never named colours.
                    int filled = Enumerable.Range(0, bmp.Height).Count(y => bmp.GetPixel(x, y).ToArgb() == BarColor.ToArgb());
                    if (filled == 0) continue;
                    // A column next to the last bar's right edge widens that bar. Any gap, even
                    // one column wide, starts a new bar.
                    if (bars.Count > 0 && bars[bars.Count - 1].Right == x - 1)
                        bars[bars.Count - 1] = (bars[bars.Count - 1].Left, x, Math.Max(bars[bars.Count - 1].Height, filled));
                    else
                        bars.Add((x, x, filled));
                }

                float[] counts = Counts.Where(c => c > 0).ToArray();
                Assert.Equal(counts.Length, bars.Count);
                // The tallest bar fixes the scale. If it is 270 pixels for the count 9, each count
                // is 30 pixels, and the bar for 5 must be 148 to 152 pixels tall.
                float pixelsPerCount = bars.Max(b => b.Height) / counts.Max();
                for (int i = 0; i < counts.Length; i++)
                    Assert.InRange(bars[i].Height, counts[i] * pixelsPerCount - 2, counts[i] * pixelsPerCount + 2);

                // The limits 0 and 7 are the labels of the empty end rows, one bar step outside the
                // first and last bars.
                float step = ((bars[5].Left + bars[5].Right) - (bars[0].Left + bars[0].Right)) / 2f / 5;
                // The first and sixth bars are five steps apart, so centres at 100 and 350 give a
                // step of 50. A column counts as a limit line when more than 100 of its pixels are
                // pure red, and exactly two such columns are expected.
                var red = Enumerable.Range(0, bmp.Width)
                    .Where(x => Enumerable.Range(0, bmp.Height).Count(y => bmp.GetPixel(x, y).ToArgb() == Color.Red.ToArgb()) > 100).ToList();
                Assert.Equal(2, red.Count);
                // With those centres and a step of 50, the low limit line must sit within 2 pixels
                // of column 50 and the high one within 2 pixels of column 400.
                Assert.InRange(red[0], (bars[0].Left + bars[0].Right) / 2f - step - 2, (bars[0].Left + bars[0].Right) / 2f - step + 2);
                Assert.InRange(red[1], (bars[5].Left + bars[5].Right) / 2f + step - 2, (bars[5].Left + bars[5].Right) / 2f + step + 2);
            }
        }

        [Fact]
        public void TheImageIsWrittenInTheFormatAskedWhateverTheFileName()
        {
            // Form1 names its Pareto images ".jpg" and asks for a bitmap.
            string path = Path.Combine(folder, "pareto.jpg");
            Histogram().SaveChart(path, Chartlet.ChartTypes.Line, ImageFormat.Bmp);
            // A BMP file starts with "BM" and a PNG file with 0x89 "PNG". The second save
            // overwrites the first at the same path, so each check sees only its own write.
            Assert.Equal(new byte[] { (byte)'B', (byte)'M' }, File.ReadAllBytes(path).Take(2).ToArray());

            Histogram().SaveChart(path, Chartlet.ChartTypes.Line, ImageFormat.Png);
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(path).Take(4).ToArray());
        }
    }
}
