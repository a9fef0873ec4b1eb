/*
 * Builds the data for a histogram of one test item's measurements, either as a single series or as
 * one series per group value, and returns it in a ChartDataGroup. GetNewHistogram reads the item's
 * optional lower and upper limits from TiDr and selects the matching rows of RawDataTable. For
 * each non-empty series it works out median, min, max, mean, Stdev, pass and fail counts, yield,
 * Cp, CPK and a display range chosen by ChartDisplayRangeMode. Once every series exists, the
 * group's shared primary axis is set, each sorted series is counted into bars on that shared grid,
 * and the secondary axis is unified across series. The group comes back with no series when no
 * rows match, and as null when the shared axis yields no bars.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Data.SqlClient;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Single;
namespace Ixranix
{
    public partial class Datalet : Control
    {
        /// <summary>
        /// Only the keys of GroupValues are read; their lists are never used, so T only has to
        /// match the caller's dictionary. TiDr supplies the item's number, name, unit and limits,
        /// and GroupKey names the RawDataTable column that rows are split on. BarCount is only
        /// passed to UpdatePrimaryAxisMinMax; the bar count actually used for counting is
        /// cdg.XStepCount.
        /// </summary>
        public ChartDataGroup GetNewHistogram<T>(DataTable RawDataTable, DataRow TiDr, string GroupKey, string GroupKeyAlias, Dictionary<string, List<T>> GroupValues, ChartDisplayRangeMode displayRange, int BarCount = 20)
        {
            // GroupDataSet starts empty so that the count test near the end works even when no
            // series is added.
            ChartDataGroup cdg = new ChartDataGroup();
            cdg.GroupDataSet = new List<ChartData>();
            // The (uint) and (float) casts on DataRow values are unboxing conversions, so these
            // columns must hold exactly those types; any other boxed type, or DBNull, throws
            // InvalidCastException.
            uint NUM = (uint)TiDr[StringTable.StringTable.Lookup(506)];
            // tnum_key is the name of the RawDataTable column that holds this item's measurements;
            // every series below reads its values from this column.
            string tnum_key = StringTable.StringTable.Lookup(836) + TiDr[StringTable.StringTable.Lookup(498)].ToString();
            string testItemEngName = TiDr[StringTable.StringTable.Lookup(526)].ToString();
            // The title joins lookup-table text with the item number and its name; UnitY below is
            // a fixed lookup-table text rather than a value from TiDr.
            cdg.Title = StringTable.StringTable.Lookup(35658) + NUM.ToString() + StringTable.StringTable.Lookup(16296) + testItemEngName;
            cdg.Unit = TiDr[StringTable.StringTable.Lookup(606)].ToString();
            cdg.UnitY = StringTable.StringTable.Lookup(17220);
            // Each limit is optional: DBNull leaves it null. A series with neither limit counts
            // every value as passing.
            if (TiDr[StringTable.StringTable.Lookup(566)] != DBNull.Value)
            {
                cdg.LLM = (float)TiDr[StringTable.StringTable.Lookup(566)];
                // A stored limit with magnitude at or beyond 3e38, close to the end of the float
                // range, is treated as no limit, so it cannot stretch the display range or distort
                // Cp. For example a stored HLM of 3.4e38 becomes null.
                if (cdg.LLM != null && (cdg.LLM.Value <= -3e+38 || cdg.LLM.Value >= +3e+38)) cdg.LLM = null;
            }
            if ((TiDr[StringTable.StringTable.Lookup(586)] != DBNull.Value))
            {
                cdg.HLM = (float)TiDr[StringTable.StringTable.Lookup(586)];
                if ((cdg.HLM != null && (cdg.HLM.Value <= -3e+38 || cdg.HLM.Value >= +3e+38))) cdg.HLM = null;
            }

            // With no group keys, the rows whose group column is DBNull or an empty string form a
            // single untitled series; otherwise each key gets its own series.
            if (GroupValues.Count == 0)
            {
                var chartData = new ChartData();
                // The values are sorted ascending here; the median, Min, Max and the single-pass
                // bar counting at the end all depend on that order. Every selected row must hold a
                // float in the tnum_key column.
                List<float> rawDataList = RawDataTable.AsEnumerable().Where(o => o.IsNull(GroupKey) == true || o[GroupKey].ToString() == "").Select(n => (float)n[tnum_key]).OrderBy(n => n).ToList();

                // A series with no rows is not added at all, so GroupDataSet can end up empty.
                if (rawDataList.Count > 0)
                {
                    chartData.Title = "";
                    // The median is the element at index Count/2 of the sorted list: for 5 values
                    // index 2 is the middle one, for 4 values index 2 is the upper of the two
                    // middle ones.
                    chartData.Median = (float)Math.Round(rawDataList[rawDataList.Count / 2], 4);
                    // Rounding runs in three steps. First round to 4 decimals, and if that gives 0
                    // keep the raw value so tiny numbers are not lost. Otherwise round to 5
                    // decimals, then cut values with magnitude 1 or more to 2 decimals. Example:
                    // 0.0000312 rounds to 0 at 4 places, so it stays 3.12e-5; 12.345678 becomes
                    // 12.34568 and then 12.35.
                    if (chartData.Median == 0) chartData.Median = rawDataList[rawDataList.Count / 2];
                    else chartData.Median = (float)Math.Round(rawDataList[rawDataList.Count / 2], 5);
                    if ((chartData.Median >= 1 || chartData.Median <= -1)) chartData.Median = (float)Math.Round(chartData.Median.Value, 2);


                    chartData.Min = rawDataList[0];
                    chartData.Max = rawDataList[rawDataList.Count - 1];
                    chartData.Total = rawDataList.Count;

                    // The mean uses the same rounding as the median. This rounded mean, not the
                    // exact average, is what the Stdev, Cp, CPK and display ranges below are
                    // computed from.
                    chartData.Mean = (float)Math.Round(rawDataList.Average(), 4);
                    if (chartData.Mean == 0) chartData.Mean = rawDataList.Average();
                    else chartData.Mean = (float)Math.Round(rawDataList.Average(), 5);
                    if ((chartData.Mean >= 1 || chartData.Mean <= -1)) chartData.Mean = (float)Math.Round(chartData.Mean.Value, 2);
                    // Stdev stays null when GetStdevOfList returns NaN. Everything after this
                    // multiplies by Stdev through nullable arithmetic, so a null Stdev makes those
                    // results null instead of throwing.
                    chartData.Stdev = null;

                    // Same rounding as the mean: 4 decimals, the raw value if that gives 0,
                    // otherwise 5 decimals, and 2 decimals once the magnitude reaches 1. NaN
                    // passes through Math.Round unchanged and is caught by the next test.
                    float stdev = (float)Math.Round(GetStdevOfList(rawDataList, chartData.Mean.Value), 4);
                    if (stdev == 0)
                    {
                        stdev = GetStdevOfList(rawDataList, chartData.Mean.Value);
                    }
                    else
                    {
                        stdev = (float)Math.Round(GetStdevOfList(rawDataList, chartData.Mean.Value), 5);
                    }
                    if (!float.IsNaN(stdev))
                    {
                        if ((stdev >= 1 || stdev <= -1)) stdev = (float)Math.Round(stdev, 2);
                        chartData.Stdev = stdev;
                    }


                    // Cp compares the spec width to six Stdev; CPK compares the distance to the
                    // nearer limit with three Stdev. Example: LLM 1, HLM 5, Mean 2.5, Stdev 0.5
                    // gives Cp 4/3 ≈ 1.333. The spans are 1.5 and 2.5; the smaller is 1.5, so CPK
                    // = 1.5/1.5 = 1.0.
                    if (cdg.LLM.HasValue && cdg.HLM.HasValue)
                    {
                        // Both limits are inclusive, so a value exactly on LLM or HLM counts as
                        // passing.
                        chartData.Pass = rawDataList.Where(o => o >= cdg.LLM && o <= cdg.HLM).Count();
                        if (chartData.Stdev.HasValue)
                        {
                            chartData.Cp = (cdg.HLM - cdg.LLM) / (6 * chartData.Stdev);


                            float? limitSpan1 = chartData.Mean - cdg.LLM;
                            float? limitSpan2 = cdg.HLM - chartData.Mean;



                            // Taking the smaller span makes CPK follow the limit the mean is
                            // closest to. When the mean lies outside the limits, that span is
                            // negative and so is CPK.
                            if (limitSpan1 > limitSpan2)
                            {
                                chartData.CPK = limitSpan2 / (3 * chartData.Stdev);
                            }
                            else
                            {
                                chartData.CPK = limitSpan1 / (3 * chartData.Stdev);
                            }
                        }



                    }
                    else if (cdg.LLM == null && cdg.HLM != null)
                    {
                        // With only an upper limit, Cp and CPK are both the one-sided index (HLM −
                        // Mean)/(3·Stdev). Example: HLM 10, Mean 8, Stdev 0.5 gives 2/1.5 ≈ 1.333.
                        chartData.Pass = rawDataList.Where(o => o <= cdg.HLM).Count();
                        if (chartData.Stdev.HasValue)
                        {
                            chartData.Cp = (cdg.HLM - chartData.Mean) / (3 * chartData.Stdev);
                            chartData.CPK = chartData.Cp;
                        }

                    }
                    else if (cdg.LLM != null && cdg.HLM == null)
                    {
                        // With only a lower limit the index is (Mean − LLM)/(3·Stdev). When Stdev
                        // is null, the lifted division leaves Cp and CPK null.
                        chartData.Pass = rawDataList.Where(o => o >= cdg.LLM).Count();
                        chartData.Cp = (chartData.Mean - cdg.LLM) / (3 * chartData.Stdev);
                        chartData.CPK = chartData.Cp;
                    }
                    else
                    {
                        // With no limits at all, every value passes: Fail is 0, Yield is 100, and
                        // Cp and CPK stay null.
                        chartData.Pass = chartData.Total;
                    }

                    // CPK is kept to 3 decimals for display.
                    if (chartData.CPK != null)
                    {
                        chartData.CPK = (float)Math.Round(chartData.CPK.Value, 3);
                        if (chartData.CPK == 0) chartData.CPK = (float)Math.Round(chartData.CPK.Value, 4);

                    }

                    chartData.Fail = chartData.Total - chartData.Pass;
                    // Yield is the pass percentage to 2 decimals, computed in double; for example
                    // 47 passing out of 50 gives 94. Total is at least 1 here because empty series
                    // were skipped.
                    chartData.Yield = (float)Math.Round(chartData.Pass.Value * 100 / (double)chartData.Total.Value, 2);
                    // The display range starts as the data's own Min to Max; each mode below may
                    // replace it.
                    chartData.PrimaryDisplayMin = chartData.Min;
                    chartData.PrimaryDisplayMax = chartData.Max;

                    #region 计算图表最大最小值
                    // Each mode sets this series' own display range; UpdatePrimaryAxisMinMax later
                    // works from these per-series ranges when it sets the shared x-axis.
                    switch (displayRange)
                    {
                        case ChartDisplayRangeMode.MinToMax:
                            if (chartData.Min != null && chartData.Min == chartData.Max)
                            {
                                chartData.PrimaryDisplayMax = (float)(chartData.Max.Value + 0.1 * (chartData.PrimaryDisplayMax.Value - chartData.PrimaryDisplayMin.Value));
                                chartData.PrimaryDisplayMin = (float)(chartData.Min.Value - 0.1 * (chartData.PrimaryDisplayMax.Value - chartData.PrimaryDisplayMin.Value));
                            }
                            break;
                        // Spec1 pads both limits by 10% of the spec width; LLM 1, HLM 5 gives 0.6
                        // to 5.4. With one limit, let d = |limit − Mean|; the range runs 0.2·d
                        // past that limit and 2.2·d back toward the data, so HLM 10 with Mean 8
                        // gives 5.6 to 10.4. With no limits it is Mean ± 6·Stdev.
                        case ChartDisplayRangeMode.Spec1:
                            if (cdg.HLM.HasValue && cdg.LLM.HasValue)
                            {
                                chartData.PrimaryDisplayMin = (float)(cdg.LLM - 0.1 * (cdg.HLM - cdg.LLM));
                                chartData.PrimaryDisplayMax = (float)(cdg.HLM + 0.1 * (cdg.HLM - cdg.LLM));
                            }
                            else if (cdg.HLM.HasValue)
                            {
                                chartData.PrimaryDisplayMax = cdg.HLM + (float)(0.2 * Math.Abs(cdg.HLM.Value - chartData.Mean.Value));
                                chartData.PrimaryDisplayMin = cdg.HLM - (float)(2.2 * Math.Abs(cdg.HLM.Value - chartData.Mean.Value));
                            }
                            else if (cdg.LLM.HasValue)
                            {
                                chartData.PrimaryDisplayMin = cdg.LLM - (float)(0.2 * Math.Abs(chartData.Mean.Value - cdg.LLM.Value));
                                chartData.PrimaryDisplayMax = cdg.LLM + (float)(2.2 * Math.Abs(chartData.Mean.Value - cdg.LLM.Value));
                            }
                            else
                            {
                                chartData.PrimaryDisplayMin = chartData.Mean - chartData.Stdev * 6;
                                chartData.PrimaryDisplayMax = chartData.Mean + chartData.Stdev * 6;
                            }
                            break;
                        // Spec2 has the same shape as Spec1 with wider factors. With both limits
                        // it pads half a spec width on each side (LLM 1, HLM 5 gives −1 to 7).
                        // With one limit it goes one d past it and 3·d back toward the data. With
                        // neither it is Mean ± 6·Stdev.
                        case ChartDisplayRangeMode.Spec2:
                            if (cdg.HLM.HasValue && cdg.LLM.HasValue)
                            {
                                chartData.PrimaryDisplayMin = (float)(cdg.LLM - 0.5 * (cdg.HLM - cdg.LLM));
                                chartData.PrimaryDisplayMax = (float)(cdg.HLM + 0.5 * (cdg.HLM - cdg.LLM));
                            }
                            else if (cdg.HLM.HasValue)
                            {
                                chartData.PrimaryDisplayMax = cdg.HLM + (float)Math.Abs(cdg.HLM.Value - chartData.Mean.Value);
                                chartData.PrimaryDisplayMin = (float)(cdg.HLM - 3 * Math.Abs(cdg.HLM.Value - chartData.Mean.Value));
                            }
                            else if (cdg.LLM.HasValue)
                            {
                                chartData.PrimaryDisplayMin = (float)(cdg.LLM - Math.Abs(chartData.Mean.Value - cdg.LLM.Value));
                                chartData.PrimaryDisplayMax = (float)(cdg.LLM + 3 * Math.Abs(chartData.Mean.Value - cdg.LLM.Value));
                            }
                            else
                            {
                                chartData.PrimaryDisplayMin = chartData.Mean - chartData.Stdev * 6;
                                chartData.PrimaryDisplayMax = chartData.Mean + chartData.Stdev * 6;
                            }
                            break;
                        // Spec4, Spec6 and Spec10 pad by 2, 3 and 5 spec widths when both limits
                        // exist. With one limit they go 2, 3 or 5 times d past it and 5, 6 or 10
                        // times d back. With no limits all three use Mean ± 12·Stdev. Spec4
                        // example: LLM 1, HLM 5 gives −7 to 13.
                        case ChartDisplayRangeMode.Spec4:
                            if (cdg.HLM.HasValue && cdg.LLM.HasValue)
                            {
                                chartData.PrimaryDisplayMin = (float)(cdg.LLM - 2 * (cdg.HLM - cdg.LLM));
                                chartData.PrimaryDisplayMax = (float)(cdg.HLM + 2 * (cdg.HLM - cdg.LLM));
                            }
                            else if (cdg.HLM.HasValue)
                            {
                                chartData.PrimaryDisplayMax = (float)(cdg.HLM + 2 * Math.Abs(cdg.HLM.Value - chartData.Mean.Value));
                                chartData.PrimaryDisplayMin = (float)(cdg.HLM - 5 * Math.Abs(cdg.HLM.Value - chartData.Mean.Value));
                            }
                            else if (cdg.LLM.HasValue)
                            {
                                chartData.PrimaryDisplayMin = (float)(cdg.LLM - 2 * Math.Abs(chartData.Mean.Value - cdg.LLM.Value));
                                chartData.PrimaryDisplayMax = (float)(cdg.LLM + 5 * Math.Abs(chartData.Mean.Value - cdg.LLM.Value));
                            }
                            else
                            {
                                chartData.PrimaryDisplayMin = chartData.Mean - chartData.Stdev * 12;
                                chartData.PrimaryDisplayMax = chartData.Mean + chartData.Stdev * 12;
                            }
                            break;
                        // Spec6 example: LLM 1, HLM 5 gives 1 − 12 = −11 to 5 + 12 = 17.
                        case ChartDisplayRangeMode.Spec6:
                            if (cdg.HLM.HasValue && cdg.LLM.HasValue)
                            {
                                chartData.PrimaryDisplayMin = (float)(cdg.LLM - 3 * (cdg.HLM - cdg.LLM));
                                chartData.PrimaryDisplayMax = (float)(cdg.HLM + 3 * (cdg.HLM - cdg.LLM));
                            }
                            else if (cdg.HLM.HasValue)
                            {
                                chartData.PrimaryDisplayMax = cdg.HLM + (float)(3 * Math.Abs(cdg.HLM.Value - chartData.Mean.Value));
                                chartData.PrimaryDisplayMin = (float)(cdg.HLM - 6 * Math.Abs(cdg.HLM.Value - chartData.Mean.Value));
                            }
                            else if (cdg.LLM.HasValue)
                            {
                                chartData.PrimaryDisplayMin = (float)(cdg.LLM - 3 * Math.Abs(chartData.Mean.Value - cdg.LLM.Value));
                                chartData.PrimaryDisplayMax = (float)(cdg.LLM + 6 * Math.Abs(chartData.Mean.Value - cdg.LLM.Value));
                            }
                            else
                            {
                                chartData.PrimaryDisplayMin = chartData.Mean - chartData.Stdev * 12;
                                chartData.PrimaryDisplayMax = chartData.Mean + chartData.Stdev * 12;
                            }
                            break;
                        // Spec10 example: LLM 1, HLM 5 gives 1 − 20 = −19 to 5 + 20 = 25.
                        case ChartDisplayRangeMode.Spec10:
                            if (cdg.HLM.HasValue && cdg.LLM.HasValue)
                            {
                                chartData.PrimaryDisplayMin = (float)(cdg.LLM - 5 * (cdg.HLM - cdg.LLM));
                                chartData.PrimaryDisplayMax = (float)(cdg.HLM + 5 * (cdg.HLM - cdg.LLM));
                            }
                            else if (cdg.HLM.HasValue)
                            {
                                chartData.PrimaryDisplayMax = (float)(cdg.HLM + 5 * Math.Abs(cdg.HLM.Value - chartData.Mean.Value));
                                chartData.PrimaryDisplayMin = (float)(cdg.HLM - 10 * Math.Abs(cdg.HLM.Value - chartData.Mean.Value));
                            }
                            else if (cdg.LLM.HasValue)
                            {
                                chartData.PrimaryDisplayMin = (float)(cdg.LLM - 5 * Math.Abs(chartData.Mean.Value - cdg.LLM.Value));
                                chartData.PrimaryDisplayMax = (float)(cdg.LLM + 10 * Math.Abs(chartData.Mean.Value - cdg.LLM.Value));
                            }
                            else
                            {
                                chartData.PrimaryDisplayMin = chartData.Mean - chartData.Stdev * 12;
                                chartData.PrimaryDisplayMax = chartData.Mean + chartData.Stdev * 12;
                            }
                            break;
                        // Sigma8 spans 8 Stdev and Sigma12 spans 12 Stdev, both centered on the
                        // mean and ignoring the limits. With a null Stdev both ends become null.
                        case ChartDisplayRangeMode.Sigma8:
                            chartData.PrimaryDisplayMin = chartData.Mean - 4 * chartData.Stdev;
                            chartData.PrimaryDisplayMax = chartData.Mean + 4 * chartData.Stdev;
                            break;
                        case ChartDisplayRangeMode.Sigma12:
                            chartData.PrimaryDisplayMin = chartData.Mean - 6 * chartData.Stdev;
                            chartData.PrimaryDisplayMax = chartData.Mean + 6 * chartData.Stdev;
                            break;
                        // The default mode clips Mean ± 4·Stdev to the data. An end that lies
                        // beyond the data is replaced by Min or Max, then pushed out by 10% of the
                        // resulting range so the extreme value is not drawn on the edge.
                        default:
                            bool changMaxLegendPosition = false;
                            bool changMinLegendPosition = false;
                            if (chartData.Stdev != null)
                            {
                                float? DisMin = chartData.Mean - 4 * chartData.Stdev;
                                float? DisMax = chartData.Mean + 4 * chartData.Stdev;
                                // Example: Mean 10, Stdev 1, Min 8, Max 15 gives DisMin 6 and
                                // DisMax 14. Min 8 is above 6, so the lower end becomes 8 and is
                                // flagged. Max 15 is not below 14, so the upper end stays 14, and
                                // values above it fall outside this series' own range.
                                if (chartData.Min > DisMin)
                                {
                                    chartData.PrimaryDisplayMin = chartData.Min.Value;
                                    changMinLegendPosition = true;
                                }
                                else
                                {
                                    chartData.PrimaryDisplayMin = DisMin;
                                }
                                if (chartData.Max < DisMax)
                                {
                                    chartData.PrimaryDisplayMax = chartData.Max.Value;
                                    changMaxLegendPosition = true;
                                }
                                else
                                {
                                    chartData.PrimaryDisplayMax = DisMax;
                                }
                            }
                            else
                            {
                                if (chartData.Min != null && chartData.Min == chartData.Max)
                                {
                                    changMaxLegendPosition = true;
                                    changMinLegendPosition = true;
                                }
                            }
                            // The upper end is moved first, and the lower end then uses the
                            // updated span. In the example above only the lower end is flagged: 8
                            // − 0.1·(14 − 8) = 7.4, so the range is 7.4 to 14.
                            if (changMaxLegendPosition == true) chartData.PrimaryDisplayMax = (float)(chartData.Max.Value + 0.1 * (chartData.PrimaryDisplayMax.Value - chartData.PrimaryDisplayMin.Value));
                            if (changMinLegendPosition == true) chartData.PrimaryDisplayMin = (float)(chartData.Min.Value - 0.1 * (chartData.PrimaryDisplayMax.Value - chartData.PrimaryDisplayMin.Value));
                            break;

                    }
                    #endregion

                    // The sorted list is kept on the series for the bar counting below.
                    chartData.RawDataList = rawDataList;
                    cdg.GroupDataSet.Add(chartData);
                }
            }
            else
            {
                // Each key produces at most one series, in the dictionary's key order; a key with
                // no matching rows is skipped.
                foreach (var gvk in GroupValues.Keys)
                {
                    List<float> rawDataList;
                    var chartData = new ChartData();
                    if (GroupKey.StartsWith(StringTable.StringTable.Lookup(35634)) || GroupKey.StartsWith(StringTable.StringTable.Lookup(35646)))
                    {
                        // A row matches a key when the group column's ToString equals the key's
                        // ToString. Keys and cells of different types therefore still match on
                        // their text, and a DBNull cell only matches a key whose text is empty.
                        rawDataList = RawDataTable.AsEnumerable().Where(o => o[GroupKey].ToString() == gvk.ToString()).Select(n => (float)n[tnum_key]).OrderBy(n => n).ToList();
                    }
                    else
                    {
                        rawDataList = RawDataTable.AsEnumerable().Where(o => o[GroupKey].ToString() == gvk.ToString()).Select(n => (float)n[tnum_key]).OrderBy(n => n).ToList();
                    }

                    #region 统计数据赋值
                    // From here the statistics and display range follow the ungrouped series step
                    // for step; only the title and the place of the NaN test differ. Both paths
                    // need the same edits to keep single and grouped charts consistent.
                    if (rawDataList.Count > 0)
                    {
                        // The series title is the group alias, a lookup-table separator and the
                        // key's text.
                        chartData.Title = GroupKeyAlias + StringTable.StringTable.Lookup(16296) + gvk.ToString();
                        chartData.Median = (float)Math.Round(rawDataList[rawDataList.Count / 2], 4);
                        if (chartData.Median == 0) chartData.Median = rawDataList[rawDataList.Count / 2];
                        else chartData.Median = (float)Math.Round(rawDataList[rawDataList.Count / 2], 5);
                        if ((chartData.Median >= 1 || chartData.Median <= -1)) chartData.Median = (float)Math.Round(chartData.Median.Value, 2);


                        chartData.Min = rawDataList[0];
                        chartData.Max = rawDataList[rawDataList.Count - 1];
                        chartData.Total = rawDataList.Count;

                        chartData.Mean = (float)Math.Round(rawDataList.Average(), 4);
                        if (chartData.Mean == 0) chartData.Mean = rawDataList.Average();
                        else chartData.Mean = (float)Math.Round(rawDataList.Average(), 5);
                        if ((chartData.Mean >= 1 || chartData.Mean <= -1)) chartData.Mean = (float)Math.Round(chartData.Mean.Value, 2);
                        chartData.Stdev = null;

                        float stdev = (float)Math.Round(GetStdevOfList(rawDataList, chartData.Mean.Value), 4);
                        // Here NaN is tested before the zero test rather than after, but the
                        // outcome is the same: a NaN Stdev leaves chartData.Stdev null.
                        if (!float.IsNaN(stdev))
                        {
                            if (stdev == 0)
                            {
                                stdev = GetStdevOfList(rawDataList, chartData.Mean.Value);
                            }
                            else
                            {
                                stdev = (float)Math.Round(GetStdevOfList(rawDataList, chartData.Mean.Value), 5);
                            }
                            if ((stdev >= 1 || stdev <= -1)) stdev = (float)Math.Round(stdev, 2);
                            chartData.Stdev = stdev;
                        }


                        // Pass counts, Cp and CPK use the same formulas as the ungrouped series,
                        // and every group is measured against the item's one LLM and HLM.
                        if (cdg.LLM.HasValue && cdg.HLM.HasValue)
                        {
                            chartData.Pass = rawDataList.Where(o => o >= cdg.LLM && o <= cdg.HLM).Count();
                            if (chartData.Stdev.HasValue)
                            {
                                chartData.Cp = (cdg.HLM - cdg.LLM) / (6 * chartData.Stdev);


                                float? limitSpan1 = chartData.Mean - cdg.LLM;
                                float? limitSpan2 = cdg.HLM - chartData.Mean;



                                if (limitSpan1 > limitSpan2)
                                {
                                    chartData.CPK = limitSpan2 / (3 * chartData.Stdev);
                                }
                                else
                                {
                                    chartData.CPK = limitSpan1 / (3 * chartData.Stdev);
                                }
                            }



                        }
                        else if (cdg.LLM == null && cdg.HLM != null)
                        {
                            chartData.Pass = rawDataList.Where(o => o <= cdg.HLM).Count();
                            if (chartData.Stdev.HasValue)
                            {
                                chartData.Cp = (cdg.HLM - chartData.Mean) / (3 * chartData.Stdev);
                                chartData.CPK = chartData.Cp;
                            }

                        }
                        else if (cdg.LLM != null && cdg.HLM == null)
                        {
                            chartData.Pass = rawDataList.Where(o => o >= cdg.LLM).Count();
                            chartData.Cp = (chartData.Mean - cdg.LLM) / (3 * chartData.Stdev);
                            chartData.CPK = chartData.Cp;
                        }
                        else
                        {
                            chartData.Pass = chartData.Total;
                        }

                        if (chartData.CPK != null)
                        {
                            chartData.CPK = (float)Math.Round(chartData.CPK.Value, 3);
                            if (chartData.CPK == 0) chartData.CPK = (float)Math.Round(chartData.CPK.Value, 4);

                        }

                        chartData.Fail = chartData.Total - chartData.Pass;
                        // Total is at least 1 because empty groups were skipped, so the percentage
                        // division is always defined.
                        chartData.Yield = (float)Math.Round(chartData.Pass.Value * 100 / (double)chartData.Total.Value, 2);
                        chartData.PrimaryDisplayMin = chartData.Min;
                        chartData.PrimaryDisplayMax = chartData.Max;

                        #region 计算图表最大最小值
                        // These are the same display-range modes as in the ungrouped series; the
                        // worked examples there apply to each group.
                        switch (displayRange)
                        {
                            case ChartDisplayRangeMode.MinToMax:
                                if (chartData.Min != null && chartData.Min == chartData.Max)
                                {
                                    chartData.PrimaryDisplayMax = (float)(chartData.Max.Value + 0.1 * (chartData.PrimaryDisplayMax.Value - chartData.PrimaryDisplayMin.Value));
                                    chartData.PrimaryDisplayMin = (float)(chartData.Min.Value - 0.1 * (chartData.PrimaryDisplayMax.Value - chartData.PrimaryDisplayMin.Value));
                                }
                                break;
                            case ChartDisplayRangeMode.Spec1:
                                if (cdg.HLM.HasValue && cdg.LLM.HasValue)
                                {
                                    chartData.PrimaryDisplayMin = (float)(cdg.LLM - 0.1 * (cdg.HLM - cdg.LLM));
                                    chartData.PrimaryDisplayMax = (float)(cdg.HLM + 0.1 * (cdg.HLM - cdg.LLM));
                                }
                                else if (cdg.HLM.HasValue)
                                {
                                    chartData.PrimaryDisplayMax = cdg.HLM + (float)(0.2 * Math.Abs(cdg.HLM.Value - chartData.Mean.Value));
                                    chartData.PrimaryDisplayMin = cdg.HLM - (float)(2.2 * Math.Abs(cdg.HLM.Value - chartData.Mean.Value));
                                }
                                else if (cdg.LLM.HasValue)
                                {
                                    chartData.PrimaryDisplayMin = cdg.LLM - (float)(0.2 * Math.Abs(chartData.Mean.Value - cdg.LLM.Value));
                                    chartData.PrimaryDisplayMax = cdg.LLM + (float)(2.2 * Math.Abs(chartData.Mean.Value - cdg.LLM.Value));
                                }
                                else
                                {
                                    chartData.PrimaryDisplayMin = chartData.Mean - chartData.Stdev * 6;
                                    chartData.PrimaryDisplayMax = chartData.Mean + chartData.Stdev * 6;
                                }
                                break;
                            case ChartDisplayRangeMode.Spec2:
                                if (cdg.HLM.HasValue && cdg.LLM.HasValue)
                                {
                                    chartData.PrimaryDisplayMin = (float)(cdg.LLM - 0.5 * (cdg.HLM - cdg.LLM));
                                    chartData.PrimaryDisplayMax = (float)(cdg.HLM + 0.5 * (cdg.HLM - cdg.LLM));
                                }
                                else if (cdg.HLM.HasValue)
                                {
                                    chartData.PrimaryDisplayMax = cdg.HLM + (float)Math.Abs(cdg.HLM.Value - chartData.Mean.Value);
                                    chartData.PrimaryDisplayMin = (float)(cdg.HLM - 3 * Math.Abs(cdg.HLM.Value - chartData.Mean.Value));
                                }
                                else if (cdg.LLM.HasValue)
                                {
                                    chartData.PrimaryDisplayMin = (float)(cdg.LLM - Math.Abs(chartData.Mean.Value - cdg.LLM.Value));
                                    chartData.PrimaryDisplayMax = (float)(cdg.LLM + 3 * Math.Abs(chartData.Mean.Value - cdg.LLM.Value));
                                }
                                else
                                {
                                    chartData.PrimaryDisplayMin = chartData.Mean - chartData.Stdev * 6;
                                    chartData.PrimaryDisplayMax = chartData.Mean + chartData.Stdev * 6;
                                }
                                break;
                            case ChartDisplayRangeMode.Spec4:
                                if (cdg.HLM.HasValue && cdg.LLM.HasValue)
                                {
                                    chartData.PrimaryDisplayMin = (float)(cdg.LLM - 2 * (cdg.HLM - cdg.LLM));
                                    chartData.PrimaryDisplayMax = (float)(cdg.HLM + 2 * (cdg.HLM - cdg.LLM));
                                }
                                else if (cdg.HLM.HasValue)
                                {
                                    chartData.PrimaryDisplayMax = (float)(cdg.HLM + 2 * Math.Abs(cdg.HLM.Value - chartData.Mean.Value));
                                    chartData.PrimaryDisplayMin = (float)(cdg.HLM - 5 * Math.Abs(cdg.HLM.Value - chartData.Mean.Value));
                                }
                                else if (cdg.LLM.HasValue)
                                {
                                    chartData.PrimaryDisplayMin = (float)(cdg.LLM - 2 * Math.Abs(chartData.Mean.Value - cdg.LLM.Value));
                                    chartData.PrimaryDisplayMax = (float)(cdg.LLM + 5 * Math.Abs(chartData.Mean.Value - cdg.LLM.Value));
                                }
                                else
                                {
                                    chartData.PrimaryDisplayMin = chartData.Mean - chartData.Stdev * 12;
                                    chartData.PrimaryDisplayMax = chartData.Mean + chartData.Stdev * 12;
                                }
                                break;
                            case ChartDisplayRangeMode.Spec6:
                                if (cdg.HLM.HasValue && cdg.LLM.HasValue)
                                {
                                    chartData.PrimaryDisplayMin = (float)(cdg.LLM - 3 * (cdg.HLM - cdg.LLM));
                                    chartData.PrimaryDisplayMax = (float)(cdg.HLM + 3 * (cdg.HLM - cdg.LLM));
                                }
                                else if (cdg.HLM.HasValue)
                                {
                                    chartData.PrimaryDisplayMax = cdg.HLM + (float)(3 * Math.Abs(cdg.HLM.Value - chartData.Mean.Value));
                                    chartData.PrimaryDisplayMin = (float)(cdg.HLM - 6 * Math.Abs(cdg.HLM.Value - chartData.Mean.Value));
                                }
                                else if (cdg.LLM.HasValue)
                                {
                                    chartData.PrimaryDisplayMin = (float)(cdg.LLM - 3 * Math.Abs(chartData.Mean.Value - cdg.LLM.Value));
                                    chartData.PrimaryDisplayMax = (float)(cdg.LLM + 6 * Math.Abs(chartData.Mean.Value - cdg.LLM.Value));
                                }
                                else
                                {
                                    chartData.PrimaryDisplayMin = chartData.Mean - chartData.Stdev * 12;
                                    chartData.PrimaryDisplayMax = chartData.Mean + chartData.Stdev * 12;
                                }
                                break;
                            case ChartDisplayRangeMode.Spec10:
                                if (cdg.HLM.HasValue && cdg.LLM.HasValue)
                                {
                                    chartData.PrimaryDisplayMin = (float)(cdg.LLM - 5 * (cdg.HLM - cdg.LLM));
                                    chartData.PrimaryDisplayMax = (float)(cdg.HLM + 5 * (cdg.HLM - cdg.LLM));
                                }
                                else if (cdg.HLM.HasValue)
                                {
                                    chartData.PrimaryDisplayMax = (float)(cdg.HLM + 5 * Math.Abs(cdg.HLM.Value - chartData.Mean.Value));
                                    chartData.PrimaryDisplayMin = (float)(cdg.HLM - 10 * Math.Abs(cdg.HLM.Value - chartData.Mean.Value));
                                }
                                else if (cdg.LLM.HasValue)
                                {
                                    chartData.PrimaryDisplayMin = (float)(cdg.LLM - 5 * Math.Abs(chartData.Mean.Value - cdg.LLM.Value));
                                    chartData.PrimaryDisplayMax = (float)(cdg.LLM + 10 * Math.Abs(chartData.Mean.Value - cdg.LLM.Value));
                                }
                                else
                                {
                                    chartData.PrimaryDisplayMin = chartData.Mean - chartData.Stdev * 12;
                                    chartData.PrimaryDisplayMax = chartData.Mean + chartData.Stdev * 12;
                                }
                                break;
                            case ChartDisplayRangeMode.Sigma8:
                                chartData.PrimaryDisplayMin = chartData.Mean - 4 * chartData.Stdev;
                                chartData.PrimaryDisplayMax = chartData.Mean + 4 * chartData.Stdev;
                                break;
                            case ChartDisplayRangeMode.Sigma12:
                                chartData.PrimaryDisplayMin = chartData.Mean - 6 * chartData.Stdev;
                                chartData.PrimaryDisplayMax = chartData.Mean + 6 * chartData.Stdev;
                                break;
                            default:
                                bool changMaxLegendPosition = false;
                                bool changMinLegendPosition = false;
                                if (chartData.Stdev != null)
                                {
                                    float? DisMin = chartData.Mean - 4 * chartData.Stdev;
                                    float? DisMax = chartData.Mean + 4 * chartData.Stdev;
                                    if (chartData.Min > DisMin)
                                    {
                                        chartData.PrimaryDisplayMin = chartData.Min.Value;
                                        changMinLegendPosition = true;
                                    }
                                    else
                                    {
                                        chartData.PrimaryDisplayMin = DisMin;
                                    }
                                    if (chartData.Max < DisMax)
                                    {
                                        chartData.PrimaryDisplayMax = chartData.Max.Value;
                                        changMaxLegendPosition = true;
                                    }
                                    else
                                    {
                                        chartData.PrimaryDisplayMax = DisMax;
                                    }
                                }
                                else
                                {
                                    if (chartData.Min != null && chartData.Min == chartData.Max)
                                    {
                                        changMaxLegendPosition = true;
                                        changMinLegendPosition = true;
                                    }
                                }
                                if (changMaxLegendPosition == true) chartData.PrimaryDisplayMax = (float)(chartData.Max.Value + 0.1 * (chartData.PrimaryDisplayMax.Value - chartData.PrimaryDisplayMin.Value));
                                if (changMinLegendPosition == true) chartData.PrimaryDisplayMin = (float)(chartData.Min.Value - 0.1 * (chartData.PrimaryDisplayMax.Value - chartData.PrimaryDisplayMin.Value));
                                break;
                        }
                        #endregion

                        chartData.RawDataList = rawDataList;
                        cdg.GroupDataSet.Add(chartData);
                    }
                    #endregion
                }
            }

            // Axes are only unified when at least one series exists; otherwise the empty group is
            // returned as it is.
            if (cdg.GroupDataSet.Count > 0)
            {
                //primary统一坐标
                cdg.UpdatePrimaryAxisMinMax(displayRange, BarCount);

                // After UpdatePrimaryAxisMinMax, XStepCount, XMin, XStep and XMax define the
                // shared bar grid read below. When XStepCount is missing or not positive, the
                // method returns null even though series were built.
                if (cdg.XStepCount.HasValue && cdg.XStepCount.Value > 0)
                {

                    // xVals holds the left edge of each bar: XMin plus i steps. Example: XMin 0,
                    // XStep 1, XStepCount 5 gives 0, 1, 2, 3, 4, and the top bar runs from 4 to
                    // XMax.
                    float[] xVals = new float[cdg.XStepCount.Value];
                    for (int i = 0; i < cdg.XStepCount.Value; i++)
                    {
                        xVals[i] = cdg.XMin.Value + i * cdg.XStep.Value;
                    }

                    //遍历所有chartData计算secondary值
                    foreach (var chartData in cdg.GroupDataSet)
                    {
                        // DiscreteDataDict maps each bar's left edge, as float.ToString() text, to
                        // the number of values in that bar. ContainsKey guards every Add, so an
                        // edge is never added twice.
                        chartData.DiscreteDataDict = new Dictionary<string, float>();


                        // xi indexes the upper edge of the current bar, so counting starts with
                        // the bar from XMin to xVals[1]. num is the running count for that bar.
                        int xi = 1;
                        float dataMin = cdg.XMin.Value;
                        float dataMax = xVals[xi];
                        float num = 0;
                        // This single pass works only because RawDataList is sorted ascending.
                        // Values below XMin or above XMax are skipped by the outer test and never counted.
                        for (int i = 0; i < chartData.RawDataList.Count; i++)
                        {
                            // Trace with edges 0 to 4, XMax 5 and data 0.5, 0.7, 2.3, 4.8. The
                            // values 0.5 and 0.7 raise num to 2. Then 2.3 closes bar "0" with 2,
                            // writes bar "1" as 0 and starts bar "2" at 1. Next 4.8 closes "2"
                            // with 1 and writes "3" as 0; xi reaches 5, so 4.8 lands in the top
                            // bar "4".
                            if (chartData.RawDataList[i] >= dataMin && !(chartData.RawDataList[i] > cdg.XMax))
                            {
                                // Once xi has passed the last edge, every remaining value up to
                                // XMax is counted in the top bar without moving the edges.
                                if (chartData.RawDataList[i] < dataMax || xi >= xVals.Length)
                                {
                                    num++;
                                }
                                else
                                {


                                    // A value at or above the current upper edge closes the bar.
                                    // The edges then move forward until the bar holding that value
                                    // is reached, bars skipped over get a count of 0, and the value
                                    // itself is counted in its bar.
                                    if (!chartData.DiscreteDataDict.ContainsKey(dataMin.ToString())) chartData.DiscreteDataDict.Add(dataMin.ToString(), num);
                                    num = 0;

                                    // The top bar runs from the last edge up to XMax, so values
                                    // from the last edge up to XMax are counted in it.
                                    while (xi < xVals.Length && chartData.RawDataList[i] >= dataMax)
                                    {
                                        // dataMax is refreshed only while xi is in range. After
                                        // the last edge, dataMin holds the top bar's left edge and
                                        // dataMax keeps its old value.
                                        xi++;
                                        dataMin = dataMax;
                                        if (xi < xVals.Length) dataMax = xVals[xi];
                                        if (xi < xVals.Length && chartData.RawDataList[i] >= dataMax && !chartData.DiscreteDataDict.ContainsKey(dataMin.ToString())) chartData.DiscreteDataDict.Add(dataMin.ToString(), 0);
                                    }
                                    num++;
                                }
                            }

                        }
                        // The bar that was open when the data ran out is written with its count;
                        // in the trace above that is bar "4" with 1. If every value lay outside
                        // the grid, this writes bar XMin with 0.
                        if (!chartData.DiscreteDataDict.ContainsKey(dataMin.ToString()))
                        {
                            chartData.DiscreteDataDict.Add(dataMin.ToString(), num);
                        }

                        // Bars above the last value get a count of 0, so every edge from XMin to
                        // the top appears in the dictionary. xi is the open bar's upper edge here,
                        // so the loop starts with the bar after the one just written.
                        for (; xi < xVals.Length; xi++)
                        {
                            if (!chartData.DiscreteDataDict.ContainsKey(xVals[xi].ToString())) chartData.DiscreteDataDict.Add(xVals[xi].ToString(), 0);
                        }

                        // The secondary range runs from 0 to this series' tallest bar;
                        // UpdateSecondryAxisMinMax then works from these ranges to bring all
                        // series onto one count axis.
                        chartData.SecondaryDisplayMax = chartData.DiscreteDataDict.Values.Max();
                        chartData.SecondaryDisplayMin = 0;

                    }
                    //更新统一坐标
                    cdg.UpdateSecondryAxisMinMax(Ixranix.ChartDisplayRangeMode.MinToMax);



                }
                else
                {
                    cdg = null;
                }
            }

            // Callers get null when the grid had no bars, an empty GroupDataSet when no rows
            // matched, and otherwise one series per non-empty group.
            return cdg;
        }
    }
}
