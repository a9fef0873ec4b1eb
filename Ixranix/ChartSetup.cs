/*
 * Configures a Charting.Chartlet control for Pareto, histogram, occurrence, yield-trend, run,
 * scatter, variability and probability charts. It sets style, size, fonts and label units and
 * formats, and copies statistics from a Histo or ChartDataGroup onto the chart's SpecLine. Each
 * kind has an overload taking a colour: it calls the other overload first and then writes
 * Aurora[0]. The run, scatter and probability setups share one axis recipe: take the range from
 * Max/Min, swap in the spec limits HLM/LLM where present, widen it by a CutOff margin, then swap
 * or pad it if it is inverted or empty. The methods keep no state of their own, so everything they
 * decide ends up on the chart passed in.
 */
using System;
using System.Linq;
using System.Drawing;
using Charting;

namespace Ixranix
{
    /// <summary>
    /// Holds only static methods; every setting is written straight onto the Chartlet argument, so
    /// calling two setups on the same chart leaves whatever the later one did not overwrite.
    /// </summary>
    public class ChartSetup
    {
        /// <summary>
        /// The colour is written after the full base setup, so it is the last value stored in
        /// Aurora[0]; the other colour overloads in this class follow the same order.
        /// </summary>
        public static void SetupParetoChart(Charting.Chartlet Chr, string XLableText, string ChartTitle, int ChartW, int ChartH, System.Drawing.Color ChartColor)
        {
            SetupParetoChart(Chr, XLableText, ChartTitle, ChartW, ChartH);
            Chr.Aurora[0] = ChartColor;
        }

        /// <summary>
        /// Sets up a bar chart whose Y axis is in percent and whose X unit text comes from the
        /// caller. It reads no data and sets no axis range, so those stay as they already are on
        /// the chart.
        /// </summary>
        public static void SetupParetoChart(Charting.Chartlet Chr, string XLableText, string ChartTitle, int ChartW, int ChartH)
        {
            Chr.AppearanceStyle = Chartlet.AppearanceStyles.Bar_2D_Aurora_FlatCrystal_Glow_NoBorder;
            Chr.Colorful = false;
            Chr.Width = ChartW;
            Chr.Height = ChartH;
            Chr.YLabels.UnitText = "%";
            Chr.XLabels.UnitText = XLableText;
            Chr.ChartTitle.Text = ChartTitle;
            // The title is raised by 15; every setup that sets a title uses the same offset.
            Chr.ChartTitle.OffsetY = -15;
            Chr.XLabels.Font = new System.Drawing.Font("Microsoft Sans Serif", 8, System.Drawing.FontStyle.Regular);
            // Adds 20 to the bottom inflation of the chart.
            Chr.InflateBottom = 20;
            // Tips always show two decimals, for example 7.5 shows as "7.50".
            Chr.Tips.ValueFormat = "0.00";
        }

        public static void SetupHistoChart(Charting.Chartlet Chr, Histo hst, int ChartW, int ChartH, System.Drawing.Color ChartColor)
        {
            SetupHistoChart(Chr, hst, ChartW, ChartH);
            Chr.Aurora[0] = ChartColor;
        }

        /// <summary>
        /// Sets up a histogram from a Histo: the label formats and margin follow the mean, the
        /// label sample size follows the row count and chart width, and every statistic present on
        /// the Histo goes onto SpecLine together with its Loaded flag.
        /// </summary>
        public static void SetupHistoChart(Charting.Chartlet Chr, Histo hst, int ChartW, int ChartH)
        {
            Chr.AppearanceStyle = Chartlet.AppearanceStyles.Bar_2D_Aurora_FlatCrystal_Glow_NoBorder;
            Chr.AppearanceStyle = Chartlet.AppearanceStyles.Bar_2D_Aurora_NoCrystal_Glow_WhiteBorder;

            Chr.ChartType = Chartlet.ChartTypes.Histo;
            Chr.Colorful = false;
            Chr.Width = ChartW;
            Chr.Height = ChartH;
            Chr.YLabels.UnitText = "%";
            Chr.XLabels.UnitText = hst.Unit;
            // With the custom format "#.####" a value keeps up to four decimals with no forced
            // leading zero, so 0.25 shows as ".25" and zero shows as an empty label.
            Chr.YLabels.ValueFormat = "#.####";
            // Default sample size, used when HistoData is null or has no rows; it is replaced
            // further down otherwise.
            Chr.XLabels.SampleSize = 4;
            // The mean picks the X label layout. If it rounds to a nonzero value at three
            // decimals, X labels use "#.###". If it rounds to zero (for example 0.0004 becomes
            // 0.000), the labels keep their format and the left side is widened by 50. A null mean
            // changes neither.
            if (hst.Mean != null) 
            {
                if (Math.Round((float)hst.Mean, 3) != 0)
                {
                    Chr.XLabels.ValueFormat = "#.###";
                }
                else 
                {
                    Chr.InflateLeft = 50;
                }
            }
            Chr.ChartTitle.Text = hst.Title;
            Chr.ChartTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 10, System.Drawing.FontStyle.Regular);
            Chr.ChartTitle.OffsetY = -15;
            Chr.XLabels.Font = new System.Drawing.Font("Microsoft Sans Serif", 8, System.Drawing.FontStyle.Regular);
            Chr.Tips.Show = false;
            Chr.Tips.ValueFormat = "#.###";
            Chr.Shadow.Enable = false;
            if (hst.HistoData != null && hst.HistoData.Rows.Count>0)
            {
                // Integer division scales the sample size with rows per pixel. For example, 200
                // rows at width 600 gives 12000 / 600 = 20, while 5 rows at width 600 gives 300 /
                // 600 = 0, which the next line raises to 1.
                Chr.XLabels.SampleSize = (60 * hst.HistoData.Rows.Count) / ChartW;
                if (Chr.XLabels.SampleSize == 0) Chr.XLabels.SampleSize = 1;
            }
            // YLimit is false here, while the run, scatter and combined scatter setups set it to
            // true.
            Chr.SpecLine.Show = true;
            Chr.SpecLine.YLimit = false;
            // Each statistic is copied only when it is non-null, and its matching Loaded flag is
            // set with it. Anything that is null leaves the chart's earlier value and flag as they
            // were.
            if (hst.HLM != null)
            {
                Chr.SpecLine.HighLimit = (float)hst.HLM;
                Chr.SpecLine.HLoaded = true;
            }
            if (hst.LLM != null)
            {
                Chr.SpecLine.LowLimit = (float)hst.LLM;
                Chr.SpecLine.LLoaded = true;
            }
            if (hst.Mean != null)
            {
                Chr.SpecLine.MeanValue = (float)hst.Mean;
                Chr.SpecLine.MLoaded = true;
            }
            if (hst.Stdev != null)
            {
                Chr.SpecLine.StDevValue = (float)hst.Stdev;
                Chr.SpecLine.SLoaded = true;
            }
            if (hst.CPK != null)
            {
                Chr.SpecLine.CPK = (float)hst.CPK;
                Chr.SpecLine.CLoaded = true;
            }
            if (hst.Min != null)
            {
                // Min, Max, HLM2 and LLM2 reach float through a text round trip with ToString and
                // float.Parse, both of which use the current culture.
                Chr.SpecLine.Min = float.Parse(hst.Min.ToString());
                Chr.SpecLine.MnLoaded = true;
            }
            if (hst.Max != null)
            {
                Chr.SpecLine.Max = float.Parse(hst.Max.ToString());
                Chr.SpecLine.MxLoaded = true;
            }
            if (hst.HLM2 != null)
            {
                Chr.SpecLine.HighLimit2 = float.Parse(hst.HLM2.ToString());
                Chr.SpecLine.H2Loaded = true;
            }
            if (hst.LLM2 != null)
            {
                Chr.SpecLine.LowLimit2 = float.Parse(hst.LLM2.ToString());
                Chr.SpecLine.L2Loaded = true;
            }
            Chr.ShowStatistical = true;
            // A fixed width of 110 for the statistics block; the ChartDataGroup overload computes
            // this width instead.
            Chr.StatisticalBlockWidth = 110;
        }

        /// <summary>
        /// Applies the group setup below and then writes the chart colour.
        /// </summary>
        public static void SetupHistoChart(Charting.Chartlet Chr, ChartDataGroup cdg, int ChartW, int ChartH, System.Drawing.Color ChartColor, int XLabelSamplesSize)
        {
            SetupHistoChart(Chr, cdg, ChartW, ChartH, XLabelSamplesSize);
            Chr.Aurora[0] = ChartColor;
        }

        /// <summary>
        /// Sets up a histogram for a ChartDataGroup. The caller supplies the label sample size, and
        /// only the HLM/LLM limits are read from the group. No title text or units are set, so
        /// those remain as they were on the chart.
        /// </summary>
        public static void SetupHistoChart(Charting.Chartlet Chr, ChartDataGroup cdg, int ChartW, int ChartH, int XLabelSamplesSize)
        {
            Chr.AppearanceStyle = Chartlet.AppearanceStyles.Bar_2D_Aurora_FlatCrystal_Glow_NoBorder;
            Chr.AppearanceStyle = Chartlet.AppearanceStyles.Bar_2D_Aurora_NoCrystal_Glow_WhiteBorder;

            Chr.ChartType = Chartlet.ChartTypes.Histo;
            Chr.Colorful = false;
            Chr.Width = ChartW;
            Chr.Height = ChartH;

            // Taken as given: unlike the Histo overload, no lower bound of 1 is applied here.
            Chr.XLabels.SampleSize = XLabelSamplesSize;

            Chr.ChartTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 10, System.Drawing.FontStyle.Regular);
            Chr.XLabels.Font = new System.Drawing.Font("Microsoft Sans Serif", 8, System.Drawing.FontStyle.Regular);

            Chr.SpecLine.Show = true;
            Chr.SpecLine.YLimit = false;
            if (cdg.HLM != null)
            {
                Chr.SpecLine.HighLimit = (float)cdg.HLM;
                Chr.SpecLine.HLoaded = true;
            }
            if (cdg.LLM != null)
            {
                Chr.SpecLine.LowLimit = (float)cdg.LLM;
                Chr.SpecLine.LLoaded = true;
            }

            // The statistics block width grows with the number of groups. For 3 groups, n = 6 * 4
            // = 24 and the width is 24 * 6 + 15 = 159. GroupDataSet must be non-null because its
            // Count is read.
            int n = 6 * (cdg.GroupDataSet.Count + 1);
            Chr.ShowStatistical = true;
            Chr.StatisticalBlockWidth = n * 6 + 15;

            // When the high limit rounds to zero at four decimals (for example 0.00003), the
            // statistics block gets 50 more, so 159 becomes 209 in the example above.
            if (cdg.HLM != null && Math.Round(cdg.HLM.Value, 4) == 0)
            {
                Chr.StatisticalBlockWidth += 50;
            }
        }

        /// <summary>
        /// Sets up a line chart of defect counts per lot, with the colour guide shown and no spec
        /// lines, tips, shadow or statistics. Stagger is passed straight to the chart.
        /// </summary>
        public static void SetupOccurenceChart(Charting.Chartlet Chr, int ChartW, int ChartH, string ChartTitle, int ElementCount, bool Stagger)
        {
            Chr.AppearanceStyle = Chartlet.AppearanceStyles.Line_2D_Aurora_ThinSquare_NoGlow_NoBorder;
            Chr.ChartType = Chartlet.ChartTypes.Occurrence;
            Chr.ColorGuider.Show = true;
            Chr.LineConnectionRadius = 3;
            Chr.SpecLine.Show = false;
            Chr.Colorful = false;
            Chr.Width = ChartW;
            Chr.Height = ChartH;
            Chr.ChartTitle.Text = ChartTitle;
            Chr.XLabels.UnitText = "Lot ID";
            Chr.ChartTitle.OffsetY = -15;
            Chr.ChartTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 10, System.Drawing.FontStyle.Regular);
            Chr.XLabels.Font = new System.Drawing.Font("Microsoft Sans Serif", 8, System.Drawing.FontStyle.Regular);
            Chr.Tips.Show = false;
            Chr.Shadow.Enable = false;
            Chr.ShowStatistical = false;
            Chr.YLabels.UnitText = "Defect Count";

            Chr.Stroke.Width = 1;
            Chr.Stagger = Stagger;

            // Labels are thinned to about ten steps. For example, 35 elements gives 35 / 10 = 3,
            // and fewer than 10 elements gives 0, which the next line raises to 1.
            Chr.XLabels.SampleSize = ElementCount / 10;
            if (Chr.XLabels.SampleSize == 0) Chr.XLabels.SampleSize = 1;
        }

        /// <summary>
        /// Sets up a percentage line-trend chart with the same label thinning as the occurrence
        /// chart and a fixed Y ceiling.
        /// </summary>
        public static void SetupYieldTrendChart(Charting.Chartlet Chr, int ChartW, int ChartH, string ChartTitle, int ElementCount)
        {
            Chr.AppearanceStyle = Chartlet.AppearanceStyles.Line_2D_Aurora_ThinSquare_NoGlow_NoBorder;
            Chr.ChartType = Chartlet.ChartTypes.Line_Trend;
            Chr.ColorGuider.Show = true;
            Chr.LineConnectionRadius = 3;
            Chr.SpecLine.Show = false;
            Chr.Colorful = false;
            Chr.Width = ChartW;
            Chr.Height = ChartH;
            Chr.ChartTitle.Text = ChartTitle;
            Chr.XLabels.UnitText = "Lot ID";
            Chr.ChartTitle.OffsetY = -15;
            Chr.ChartTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 10, System.Drawing.FontStyle.Regular);
            Chr.XLabels.Font = new System.Drawing.Font("Microsoft Sans Serif", 8, System.Drawing.FontStyle.Regular);
            Chr.Tips.Show = false;
            Chr.YLabels.ValueFormat = "0.00";
            Chr.Shadow.Enable = false;
            // The Y maximum is fixed at 100 to match the "%" unit; the Y minimum is left as it is
            // on the chart.
            Chr.MaxValueY = 100;
            Chr.YLabels.UnitText = "%";
            Chr.ShowStatistical = false;

            Chr.Stroke.Width = 1;

            Chr.XLabels.SampleSize = ElementCount / 10;
            if (Chr.XLabels.SampleSize == 0) Chr.XLabels.SampleSize = 1;
        }

        public static void SetupRunChart(Charting.Chartlet Chr, Histo hst, int ChartW, int ChartH, System.Drawing.Color ChartColor, bool ConnectDots, int CutOff)
        {
            SetupRunChart(Chr, hst, ChartW, ChartH, ConnectDots, CutOff);
            Chr.Aurora[0] = ChartColor;
        }

        /// <summary>
        /// Sets up a trend chart of a Histo's values. It sets the Y range with a CutOff margin
        /// around either the data range or the spec limits, then loads the statistics onto SpecLine
        /// with YLimit enabled.
        /// </summary>
        public static void SetupRunChart(Charting.Chartlet Chr, Histo hst, int ChartW, int ChartH, bool ConnectDots, int CutOff)
        {
            Chr.AppearanceStyle = Chartlet.AppearanceStyles.Line_2D_Aurora_ThinSquare_NoGlow_NoBorder;
            Chr.ChartType = Chartlet.ChartTypes.Trend;
            Chr.ColorGuider.Show = true;
            Chr.LineConnectionRadius = 3;
            Chr.SpecLine.Show = true;
            Chr.ConnectLineDots = ConnectDots;
            Chr.Colorful = false;
            Chr.Width = ChartW;
            Chr.Height = ChartH;
            Chr.YLabels.UnitText = hst.Unit;
            Chr.XLabels.UnitText = "Element ID";
            Chr.ChartTitle.Text = hst.Title;
            Chr.ChartTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 10, System.Drawing.FontStyle.Regular);
            Chr.ChartTitle.OffsetY = -15;
            Chr.XLabels.Font = new System.Drawing.Font("Microsoft Sans Serif", 8, System.Drawing.FontStyle.Regular);
            Chr.Tips.Show = false;
            // The Y format starts out empty. If the mean is null, or rounds to zero at three
            // decimals, the format stays empty and the left side is widened by 50; otherwise
            // labels use "0.###".
            Chr.YLabels.ValueFormat = "";
            if (hst.Mean != null && Math.Round((float)hst.Mean, 3) != 0) Chr.YLabels.ValueFormat = "0.###"; else Chr.InflateLeft = 50;
            Chr.Shadow.Enable = false;

            // HistoData is read without a null check, so it must be set before this call. The
            // sample size is rows / 10, with a minimum of 1, so 47 rows gives 4.
            Chr.XLabels.SampleSize = hst.HistoData.Rows.Count / 10;
            if (Chr.XLabels.SampleSize == 0) Chr.XLabels.SampleSize = 1;

            // The raw data range becomes the Y range first. If Max or Min is null, the chart's
            // existing value stays and is used as the base below.
            if(hst.Max!=null) Chr.MaxValueY = double.Parse(hst.Max.ToString());
            if (hst.Min != null) Chr.MinValueY = double.Parse(hst.Min.ToString());

            // The padding base starts from the data range and is replaced by the spec limits where
            // given. The two ends are independent, so HLM = 10 with no LLM and Min = 2 gives a
            // base of 2 to 10.
            double max_value = Chr.MaxValueY;
            double min_value = Chr.MinValueY;

            

            if (hst.HLM != null) max_value = double.Parse(hst.HLM.ToString());
            if (hst.LLM != null) min_value = double.Parse(hst.LLM.ToString());

            // The margin is a multiple of the base width. For a base of 2 to 10 (width 8): case 1
            // gives 1.2 to 10.8, case 2 gives -2 to 14, case 3 gives -6 to 18, case 4 gives -14 to
            // 26 and case 5 gives -34 to 46. Any other CutOff leaves the Y range at the raw
            // Max/Min set above, so spec limits then have no effect on the axis.
            switch (CutOff)
            {
                case 1: //Cut off around 10%
                    Chr.MaxValueY = max_value + (max_value - min_value) / 10;
                    Chr.MinValueY = min_value - (max_value - min_value) / 10;
                    break;
                case 2: //Cut off around 50%
                    Chr.MaxValueY = max_value + (max_value - min_value) / 2;
                    Chr.MinValueY = min_value - (max_value - min_value) / 2;
                    break;
                case 3: //Cut off around 100%
                    Chr.MaxValueY = max_value + (max_value - min_value);
                    Chr.MinValueY = min_value - (max_value - min_value);
                    break;
                case 4: //Cut off around 200%
                    Chr.MaxValueY = max_value + 2 * (max_value - min_value);
                    Chr.MinValueY = min_value - 2 * (max_value - min_value);
                    break;
                case 5: //Cut off around 450%
                    Chr.MaxValueY = max_value + 4.5 * (max_value - min_value);
                    Chr.MinValueY = min_value - 4.5 * (max_value - min_value);
                    break;
            }

            // An inverted base, such as HLM below LLM, makes the width negative and the bounds
            // cross. For example, a base of max 2 and min 10 with case 1 gives 1.2 and 10.8 the
            // wrong way round, and the swap turns it into 1.2 to 10.8.
            if (Chr.MaxValueY < Chr.MinValueY)
            {
                double d = Chr.MaxValueY;
                Chr.MaxValueY = Chr.MinValueY;
                Chr.MinValueY = d;
            }
            //If total difference is zero, set cut off around 50%
            else if (Chr.MaxValueY == Chr.MinValueY)
            {
                // An empty range is padded by half its own magnitude on each side, so 4 to 4
                // becomes 2 to 6. A range of 0 to 0 stays 0 to 0.
                Chr.MaxValueY = Chr.MaxValueY + (Math.Abs(Chr.MaxValueY) * 0.5);
                Chr.MinValueY = Chr.MinValueY - (Math.Abs(Chr.MinValueY) * 0.5);
            }

            Chr.SpecLine.Show = true;
            // YLimit is enabled for the run chart, while the histogram leaves it false.
            Chr.SpecLine.YLimit = true;
            if (hst.HLM != null)
            {
                Chr.SpecLine.HighLimit = (float)hst.HLM;
                Chr.SpecLine.HLoaded = true;
            }
            if (hst.LLM != null)
            {
                Chr.SpecLine.LowLimit = (float)hst.LLM;
                Chr.SpecLine.LLoaded = true;
            }
            if (hst.Mean != null)
            {
                Chr.SpecLine.MeanValue = (float)hst.Mean;
                Chr.SpecLine.MLoaded = true;
            }
            if (hst.Stdev != null)
            {
                Chr.SpecLine.StDevValue = (float)hst.Stdev;
                Chr.SpecLine.SLoaded = true;
            }
            if (hst.CPK != null)
            {
                Chr.SpecLine.CPK = (float)hst.CPK;
                Chr.SpecLine.CLoaded = true;
            }
            if (hst.Min != null)
            {
                Chr.SpecLine.Min = float.Parse(hst.Min.ToString());
                Chr.SpecLine.MnLoaded = true;
            }
            if (hst.Max != null)
            {
                Chr.SpecLine.Max = float.Parse(hst.Max.ToString());
                Chr.SpecLine.MxLoaded = true;
            }
        }

        /// <summary>
        /// The chart colour is applied after the base setup. InflateLeft is then set to 20, which
        /// replaces the 50 the base setup assigns when Max2 is null or rounds to zero.
        /// </summary>
        public static void SetupCombinedScatterChart(Charting.Chartlet Chr, Histo hst, int ChartW, int ChartH, System.Drawing.Color ChartColor, int CutOff)
        {
            SetupCombinedScatterChart(Chr, hst, ChartW, ChartH, CutOff);
            Chr.Aurora[0] = ChartColor;
            Chr.InflateLeft = 20;
        }

        /// <summary>
        /// Sets up a two-axis scatter plot: X comes from Max/Min/HLM/LLM and Y comes from
        /// Max2/Min2/HLM2/LLM2. The ranges and spec lines are set only when GroupData is non-null;
        /// otherwise only appearance, titles and label formats change.
        /// </summary>
        public static void SetupCombinedScatterChart(Charting.Chartlet Chr, Histo hst, int ChartW, int ChartH, int CutOff)
        {
            Chr.AppearanceStyle = Chartlet.AppearanceStyles.Line_2D_Aurora_ThinSquare_NoGlow_NoBorder;
            Chr.ChartType = Chartlet.ChartTypes.ScatterPlot;
            Chr.ColorGuider.Show = true;
            Chr.LineConnectionRadius = 3;
            Chr.SpecLine.Show = true;
            Chr.Background.DrawGrid = false;
            Chr.Colorful = false;
            Chr.Width = ChartW;
            Chr.Height = ChartH;
            Chr.YLabels.UnitText = hst.Unit;
            Chr.ChartTitle.Text = hst.Title;
            Chr.ChartTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 10, System.Drawing.FontStyle.Regular);
            Chr.YLabels.LabelTitle = hst.TitleY;
            Chr.XLabels.LabelTitle = hst.TitleX;
            Chr.ChartTitle.OffsetY = -15;
            Chr.XLabels.Font = new System.Drawing.Font("Microsoft Sans Serif", 8, System.Drawing.FontStyle.Regular);
            Chr.Tips.Show = false;
            // The X label format follows Max and the Y label format follows Max2. A null value, or
            // one that rounds to zero at three decimals (such as 0.0004), gives an empty format
            // and a margin of 50 on that axis's side.
            if (hst.Max != null && Math.Round((float)hst.Max, 3) != 0)
                Chr.XLabels.ValueFormat = "0.###";
            else
            {
                Chr.XLabels.ValueFormat = "";
                Chr.InflateBottom = 50;
            }
            if (hst.Max2 != null && Math.Round((float)hst.Max2, 3) != 0)
                Chr.YLabels.ValueFormat = "0.###";
            else
            {
                Chr.YLabels.ValueFormat = "";
                Chr.InflateLeft = 50;
            }
            Chr.Shadow.Enable = false;

            if (hst.GroupData != null)
            {
                Chr.XLabels.UnitText = hst.UnitX;
                // Max, Min, Max2 and Min2 are parsed without null checks, so all four must be set
                // whenever GroupData is.
                Chr.MaxValueX = double.Parse(hst.Max.ToString());
                Chr.MinValueX = double.Parse(hst.Min.ToString());
                Chr.MaxValueY = double.Parse(hst.Max2.ToString());
                Chr.MinValueY = double.Parse(hst.Min2.ToString());

                double max_value_x = Chr.MaxValueX;
                double min_value_x = Chr.MinValueX;
                double max_value_y = Chr.MaxValueY;
                double min_value_y = Chr.MinValueY;

                // Each axis picks its own padding base: X uses HLM/LLM and Y uses HLM2/LLM2, each
                // falling back to the data bounds.
                if (hst.HLM != null) max_value_x = double.Parse(hst.HLM.ToString());
                if (hst.LLM != null) min_value_x = double.Parse(hst.LLM.ToString());
                if (hst.HLM2 != null) max_value_y = double.Parse(hst.HLM2.ToString());
                if (hst.LLM2 != null) min_value_y = double.Parse(hst.LLM2.ToString());

                // Both axes get the same margin multiple, each computed on its own width. For
                // example, with case 2, X from 0 to 10 becomes -5 to 15 and Y from 1 to 3 becomes
                // 0 to 4. Other CutOff values leave both axes at the raw data bounds.
                switch (CutOff)
                {
                    case 1: //Cut off around 10%
                        Chr.MaxValueX = max_value_x + (max_value_x - min_value_x) / 10;
                        Chr.MinValueX = min_value_x - (max_value_x - min_value_x) / 10;
                        Chr.MaxValueY = max_value_y + (max_value_y - min_value_y) / 10;
                        Chr.MinValueY = min_value_y - (max_value_y - min_value_y) / 10;
                        break;
                    case 2: //Cut off around 50%
                        Chr.MaxValueX = max_value_x + (max_value_x - min_value_x) / 2;
                        Chr.MinValueX = min_value_x - (max_value_x - min_value_x) / 2;
                        Chr.MaxValueY = max_value_y + (max_value_y - min_value_y) / 2;
                        Chr.MinValueY = min_value_y - (max_value_y - min_value_y) / 2;
                        break;
                    case 3: //Cut off around 100%
                        Chr.MaxValueX = max_value_x + (max_value_x - min_value_x);
                        Chr.MinValueX = min_value_x - (max_value_x - min_value_x);
                        Chr.MaxValueY = max_value_y + (max_value_y - min_value_y);
                        Chr.MinValueY = min_value_y - (max_value_y - min_value_y);
                        break;
                    case 4: //Cut off around 200%
                        Chr.MaxValueX = max_value_x + 2 * (max_value_x - min_value_x);
                        Chr.MinValueX = min_value_x - 2 * (max_value_x - min_value_x);
                        Chr.MaxValueY = max_value_y + 2 * (max_value_y - min_value_y);
                        Chr.MinValueY = min_value_y - 2 * (max_value_y - min_value_y);
                        break;
                    case 5: //Cut off around 450%
                        Chr.MaxValueX = max_value_x + 4.5 * (max_value_x - min_value_x);
                        Chr.MinValueX = min_value_x - 4.5 * (max_value_x - min_value_x);
                        Chr.MaxValueY = max_value_y + 4.5 * (max_value_y - min_value_y);
                        Chr.MinValueY = min_value_y - 4.5 * (max_value_y - min_value_y);
                        break;
                }

                // Each axis is checked separately for crossed bounds, which can come from spec
                // limits given the wrong way round.
                if (Chr.MaxValueX < Chr.MinValueX)
                {
                    double d = Chr.MaxValueX;
                    Chr.MaxValueX = Chr.MinValueX;
                    Chr.MinValueX = d;
                }
                /*If total difference is zero, set cut off around 50%*/
                else if (Chr.MaxValueX == Chr.MinValueX)
                {
                    Chr.MaxValueX = Chr.MaxValueX + (Math.Abs(Chr.MaxValueX) * 0.5);
                    Chr.MinValueX = Chr.MinValueX - (Math.Abs(Chr.MaxValueX) * 0.5);
                }
                if (Chr.MaxValueY < Chr.MinValueY)
                {
                    double d = Chr.MaxValueY;
                    Chr.MaxValueY = Chr.MinValueY;
                    Chr.MinValueY = d;
                }
                /*If total difference is zero, set cut off around 50%*/
                else if (Chr.MaxValueY == Chr.MinValueY)
                {
                    Chr.MaxValueY = Chr.MaxValueY + (Math.Abs(Chr.MaxValueY) * 0.5);
                    Chr.MinValueY = Chr.MinValueY - (Math.Abs(Chr.MaxValueY) * 0.5);
                }
                // Spec values are applied only inside the GroupData branch, each with its Loaded
                // flag. Min, Max and the mean-free limits get no Min/Max lines on this chart.
                Chr.SpecLine.YLimit = true;
                if (hst.HLM != null)
                {
                    float f = float.Parse(hst.HLM.ToString());
                    Chr.SpecLine.HighLimit = f;
                    Chr.SpecLine.HLoaded = true;
                }
                if (hst.HLM2 != null)
                {
                    float f = float.Parse(hst.HLM2.ToString());
                    Chr.SpecLine.HighLimit2 = f;
                    Chr.SpecLine.H2Loaded = true;
                }
                if (hst.LLM != null)
                {
                    float f = float.Parse(hst.LLM.ToString());
                    Chr.SpecLine.LowLimit = f;
                    Chr.SpecLine.LLoaded = true;
                }
                if (hst.LLM2 != null)
                {
                    float f = float.Parse(hst.LLM2.ToString());
                    Chr.SpecLine.LowLimit2 = f;
                    Chr.SpecLine.L2Loaded = true;
                }
                if (hst.Mean != null)
                {
                    Chr.SpecLine.MeanValue = float.Parse(hst.Mean.ToString());
                    Chr.SpecLine.MLoaded = true;
                }
                if (hst.Stdev != null)
                {
                    Chr.SpecLine.StDevValue = (float)hst.Stdev;
                    Chr.SpecLine.SLoaded = true;
                }
                if (hst.CPK != null)
                {
                    Chr.SpecLine.CPK = (float)hst.CPK;
                    Chr.SpecLine.CLoaded = true;
                }
            }
        }

        public static void SetupScatterChart(Charting.Chartlet Chr, Histo hst, int ChartW, int ChartH, System.Drawing.Color ChartColor, int CutOff)
        {
            // Same colour and InflateLeft handling as the combined scatter overload.
            SetupScatterChart(Chr, hst, ChartW, ChartH, CutOff);
            Chr.Aurora[0] = ChartColor;
            Chr.InflateLeft = 20;
        }

        /// <summary>
        /// Same as the combined scatter setup, except that the colour guide is hidden and the range
        /// and spec section depends on HistoData instead of GroupData.
        /// </summary>
        public static void SetupScatterChart(Charting.Chartlet Chr, Histo hst, int ChartW, int ChartH, int CutOff)
        {
            Chr.AppearanceStyle = Chartlet.AppearanceStyles.Line_2D_Aurora_ThinSquare_NoGlow_NoBorder;
            Chr.ChartType = Chartlet.ChartTypes.ScatterPlot;
            Chr.ColorGuider.Show = false;
            Chr.LineConnectionRadius = 3;
            Chr.SpecLine.Show = true;
            Chr.Background.DrawGrid = false;
            Chr.Colorful = false;
            Chr.Width = ChartW;
            Chr.Height = ChartH;
            Chr.YLabels.UnitText = hst.Unit;
            Chr.ChartTitle.Text = hst.Title;
            Chr.ChartTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 10, System.Drawing.FontStyle.Regular);
            Chr.YLabels.LabelTitle = hst.TitleY;
            Chr.XLabels.LabelTitle = hst.TitleX;
            Chr.ChartTitle.OffsetY = -15;
            Chr.XLabels.Font = new System.Drawing.Font("Microsoft Sans Serif", 8, System.Drawing.FontStyle.Regular);
            Chr.Tips.Show = false;
            if (hst.Max != null && Math.Round((float)hst.Max, 3) != 0)
                Chr.XLabels.ValueFormat = "0.###";
            else
            {
                Chr.XLabels.ValueFormat = "";
                Chr.InflateBottom = 50;
            }
            if (hst.Max2 != null && Math.Round((float)hst.Max2, 3) != 0)
                Chr.YLabels.ValueFormat = "0.###";
            else
            {
                Chr.YLabels.ValueFormat = "";
                Chr.InflateLeft = 50;
            }
            Chr.Shadow.Enable = false;

            if (hst.HistoData != null)
            {
                Chr.XLabels.UnitText = hst.UnitX;
                // As in the combined scatter setup, Max, Min, Max2 and Min2 must all be set
                // whenever HistoData is non-null.
                Chr.MaxValueX = double.Parse(hst.Max.ToString());
                Chr.MinValueX = double.Parse(hst.Min.ToString());
                Chr.MaxValueY = double.Parse(hst.Max2.ToString());
                Chr.MinValueY = double.Parse(hst.Min2.ToString());

                double max_value_x = Chr.MaxValueX;
                double min_value_x = Chr.MinValueX;
                double max_value_y = Chr.MaxValueY;
                double min_value_y = Chr.MinValueY;

                if (hst.HLM != null) max_value_x = double.Parse(hst.HLM.ToString());
                if (hst.LLM != null) min_value_x = double.Parse(hst.LLM.ToString());
                if (hst.HLM2 != null) max_value_y = double.Parse(hst.HLM2.ToString());
                if (hst.LLM2 != null) min_value_y = double.Parse(hst.LLM2.ToString());

                // Only margins 1 to 3 are handled here. CutOff 4 or 5 leaves both axes at the raw
                // data bounds, without any spec-limit substitution.
                switch (CutOff)
                {
                    case 1: //Cut off around 10%
                        Chr.MaxValueX = max_value_x + (max_value_x - min_value_x) / 10;
                        Chr.MinValueX = min_value_x - (max_value_x - min_value_x) / 10;
                        Chr.MaxValueY = max_value_y + (max_value_y - min_value_y) / 10;
                        Chr.MinValueY = min_value_y - (max_value_y - min_value_y) / 10;
                        break;
                    case 2: //Cut off around 50%
                        Chr.MaxValueX = max_value_x + (max_value_x - min_value_x) / 2;
                        Chr.MinValueX = min_value_x - (max_value_x - min_value_x) / 2;
                        Chr.MaxValueY = max_value_y + (max_value_y - min_value_y) / 2;
                        Chr.MinValueY = min_value_y - (max_value_y - min_value_y) / 2;
                        break;
                    case 3: //Cut off around 100%
                        Chr.MaxValueX = max_value_x + (max_value_x - min_value_x);
                        Chr.MinValueX = min_value_x - (max_value_x - min_value_x);
                        Chr.MaxValueY = max_value_y + (max_value_y - min_value_y);
                        Chr.MinValueY = min_value_y - (max_value_y - min_value_y);
                        break;
                }

                // The crossed-bound check runs per axis after the margin step.
                if (Chr.MaxValueX < Chr.MinValueX)
                {
                    double d = Chr.MaxValueX;
                    Chr.MaxValueX = Chr.MinValueX;
                    Chr.MinValueX = d;
                }
                /*If total difference is zero, set cut off around 50%*/
                else if (Chr.MaxValueX == Chr.MinValueX)
                {
                    Chr.MaxValueX = Chr.MaxValueX + (Math.Abs(Chr.MaxValueX) * 0.5);
                    Chr.MinValueX = Chr.MinValueX - (Math.Abs(Chr.MaxValueX) * 0.5);
                }
                if (Chr.MaxValueY < Chr.MinValueY)
                {
                    double d = Chr.MaxValueY;
                    Chr.MaxValueY = Chr.MinValueY;
                    Chr.MinValueY = d;
                }
                /*If total difference is zero, set cut off around 50%*/
                else if (Chr.MaxValueY == Chr.MinValueY)
                {
                    Chr.MaxValueY = Chr.MaxValueY + (Math.Abs(Chr.MaxValueY) * 0.5);
                    Chr.MinValueY = Chr.MinValueY - (Math.Abs(Chr.MaxValueY) * 0.5);
                }
                // Limits for both axes and the mean, stdev and CPK values go onto SpecLine only
                // when they are present.
                Chr.SpecLine.YLimit = true;
                if (hst.HLM != null)
                {
                    float f = float.Parse(hst.HLM.ToString());
                    Chr.SpecLine.HighLimit = f;
                    Chr.SpecLine.HLoaded = true;
                }
                if (hst.HLM2 != null)
                {
                    float f = float.Parse(hst.HLM2.ToString());
                    Chr.SpecLine.HighLimit2 = f;
                    Chr.SpecLine.H2Loaded = true;
                }
                if (hst.LLM != null)
                {
                    float f = float.Parse(hst.LLM.ToString());
                    Chr.SpecLine.LowLimit = f;
                    Chr.SpecLine.LLoaded = true;
                }
                if (hst.LLM2 != null)
                {
                    float f = float.Parse(hst.LLM2.ToString());
                    Chr.SpecLine.LowLimit2 = f;
                    Chr.SpecLine.L2Loaded = true;
                }
                if (hst.Mean != null)
                {
                    Chr.SpecLine.MeanValue = float.Parse(hst.Mean.ToString());
                    Chr.SpecLine.MLoaded = true;
                }
                if (hst.Stdev != null)
                {
                    Chr.SpecLine.StDevValue = (float)hst.Stdev;
                    Chr.SpecLine.SLoaded = true;
                }
                if (hst.CPK != null)
                {
                    Chr.SpecLine.CPK = (float)hst.CPK;
                    Chr.SpecLine.CLoaded = true;
                }
            }
        }

        /// <summary>
        /// Applies the variability setup and then writes the chart colour.
        /// </summary>
        public static void SetupVariabilityChart(Charting.Chartlet Chr, Histo hst, int ChartW, int ChartH, System.Drawing.Color ChartColor)
        {
            SetupVariabilityChart(Chr, hst, ChartW, ChartH);
            Chr.Aurora[0] = ChartColor;
        }

        /// <summary>
        /// Changes only the Y label format, the title font and, for a mean that rounds to zero, the
        /// left margin. Every other setting is left as it is on the chart.
        /// </summary>
        public static void SetupVariabilityChart(Charting.Chartlet Chr, Histo hst, int ChartW, int ChartH)
        {
            Chr.YLabels.ValueFormat = "";
            Chr.ChartTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8, System.Drawing.FontStyle.Regular);
            // A null mean leaves the Y format empty and the margin unchanged. A mean such as
            // 0.0002 rounds to 0 and adds 50 on the left; otherwise labels use "0.###".
            if (hst.Mean != null)
            {
                if (Math.Round((float)hst.Mean, 3) == 0)
                {
                    Chr.InflateLeft = 50;
                }
                else
                {
                    Chr.YLabels.ValueFormat = "0.###";
                }
            }
        }

        /// <summary>
        /// The colour comes last in this overload's parameter list, but like the others it is
        /// written after the base setup.
        /// </summary>
        public static void SetupProbabilityChart(Charting.Chartlet Chr, Histo hst, int ChartW, int ChartH, int CutOff, System.Drawing.Color ChartColor)
        {
            SetupProbabilityChart(Chr, hst, ChartW, ChartH, CutOff);
            Chr.Aurora[0] = ChartColor;
        }

        /// <summary>
        /// Sets up a probability chart whose X range is built from Max/Min and the spec limits with
        /// the same CutOff recipe as the run chart. It then loads every present statistic onto
        /// SpecLine with YLimit off.
        /// </summary>
        public static void SetupProbabilityChart(Charting.Chartlet Chr, Histo hst, int ChartW, int ChartH, int CutOff)
        {
            Chr.AppearanceStyle = Chartlet.AppearanceStyles.Bar_2D_Aurora_FlatCrystal_Glow_NoBorder;
            Chr.ChartType = Chartlet.ChartTypes.Probability;
            // The colour guide depends on shared global state: it is shown only when
            // Form1.DataStore.PSprtr is non-empty at the time of the call.
            if (!String.IsNullOrEmpty(Form1.DataStore.PSprtr)) Chr.ColorGuider.Show = true; else Chr.ColorGuider.Show = false;
            Chr.Colorful = false;
            Chr.Background.DrawGrid = false;
            Chr.Width = ChartW;
            Chr.Height = ChartH;
            Chr.XLabels.LabelTitle = hst.TitleX;
            Chr.XLabels.UnitText = hst.UnitX;
            Chr.XLabels.Show = true;
            Chr.XLabels.ValueFormat = "";
            // X labels get up to five decimals only when the mean is non-null and rounds to
            // nonzero at four decimals; otherwise the X format stays empty.
            if (hst.Mean != null && Math.Round((float)hst.Mean, 4) != 0) Chr.XLabels.ValueFormat = "0.#####";
            Chr.YLabels.ValueFormat = "0.#####";
            Chr.ChartTitle.Text = hst.Title;
            Chr.ChartTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8, System.Drawing.FontStyle.Regular);
            Chr.XLabels.Font = new System.Drawing.Font("Microsoft Sans Serif", 8, System.Drawing.FontStyle.Regular);
            Chr.Tips.Show = false;
            Chr.Tips.ValueFormat = "0.#####";
            Chr.Shadow.Enable = false;
            Chr.LineConnectionRadius = 3;
            Chr.LineConnectionType = Chartlet.LineConnectionTypes.Square;

            // Max and Min are parsed without null checks, so both must be set before calling.
            Chr.MaxValueX = double.Parse(hst.Max.ToString());
            Chr.MinValueX = double.Parse(hst.Min.ToString());

            double max_value = Chr.MaxValueX;
            double min_value = Chr.MinValueX;

            if (hst.HLM != null) max_value = double.Parse(hst.HLM.ToString());
            if (hst.LLM != null) min_value = double.Parse(hst.LLM.ToString());

            // Same margins as the run chart, applied to X. For a base of 0 to 4: case 1 gives -0.4
            // to 4.4 and case 4 gives -8 to 12. Other CutOff values keep the raw Max/Min.
            switch (CutOff)
            {
                case 1: //Cut off around 10%
                    Chr.MaxValueX = max_value + (max_value - min_value) / 10;
                    Chr.MinValueX = min_value - (max_value - min_value) / 10;
                    break;
                case 2: //Cut off around 50%
                    Chr.MaxValueX = max_value + (max_value - min_value) / 2;
                    Chr.MinValueX = min_value - (max_value - min_value) / 2;
                    break;
                case 3: //Cut off around 100%
                    Chr.MaxValueX = max_value + (max_value - min_value);
                    Chr.MinValueX = min_value - (max_value - min_value);
                    break;
                case 4: //Cut off around 200%
                    Chr.MaxValueX = max_value + 2 * (max_value - min_value);
                    Chr.MinValueX = min_value - 2 * (max_value - min_value);
                    break;
                case 5: //Cut off around 450%
                    Chr.MaxValueX = max_value + 4.5 * (max_value - min_value);
                    Chr.MinValueX = min_value - 4.5 * (max_value - min_value);
                    break;
            }

            // Crossed bounds, for example from HLM below LLM, are swapped back into order.
            if (Chr.MaxValueX < Chr.MinValueX)
            {
                double d = Chr.MaxValueX;
                Chr.MaxValueX = Chr.MinValueX;
                Chr.MinValueX = d;
            }
            //If total difference is zero, set cut off around 50%
            else if (Chr.MaxValueX == Chr.MinValueX)
            {
                Chr.MaxValueX = Chr.MaxValueX + (Math.Abs(Chr.MaxValueX) * 0.5);
                Chr.MinValueX = Chr.MinValueX - (Math.Abs(Chr.MaxValueX) * 0.5);
            }

            Chr.SpecLine.Show = true;
            // YLimit stays off here, as in the histogram; the limit lines are still loaded
            // whenever their values are present.
            Chr.SpecLine.YLimit = false;
            if (hst.HLM != null)
            {
                Chr.SpecLine.HighLimit = (float)hst.HLM;
                Chr.SpecLine.HLoaded = true;
            }
            if (hst.LLM != null)
            {
                Chr.SpecLine.LowLimit = (float)hst.LLM;
                Chr.SpecLine.LLoaded = true;
            }
            if (hst.Mean != null)
            {
                Chr.SpecLine.MeanValue = (float)hst.Mean;
                Chr.SpecLine.MLoaded = true;
            }
            if (hst.Stdev != null)
            {
                Chr.SpecLine.StDevValue = (float)hst.Stdev;
                Chr.SpecLine.SLoaded = true;
            }
            if (hst.CPK != null)
            {
                Chr.SpecLine.CPK = (float)hst.CPK;
                Chr.SpecLine.CLoaded = true;
            }
            if (hst.Min != null)
            {
                Chr.SpecLine.Min = float.Parse(hst.Min.ToString());
                Chr.SpecLine.MnLoaded = true;
            }
            if (hst.Max != null)
            {
                Chr.SpecLine.Max = float.Parse(hst.Max.ToString());
                Chr.SpecLine.MxLoaded = true;
            }
        }
    }
}
