/*
 * Builds histogram data and summary statistics for each test in a result table, one report per
 * test and group value or one combined report per test. Each method reads the test's scaling
 * powers and limits from TestInfoTables, and gets mean, standard deviation, minimum and maximum
 * through DataTable.Compute, filtered by the group column GroupSeparator2. It then computes a
 * capability index from the limits and counts results per bin into a small DataTable. The bins are
 * laid out in unscaled result units and only the x-axis values and statistics are multiplied by
 * 10^ResultScalingPower. Parse failures in the limit data are not thrown; they set errorMessage
 * and leave the affected fields unset.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using MathNet.Numerics.Statistics;
using System.Linq;
namespace Ixranix
{
    public partial class Datalet : System.Windows.Forms.Control
    {
        /// <summary>
        /// Uses the control's own ResultDataTables and HistoTestsTables at TableIndex with a fixed
        /// 16 bins, and returns one Histo per test and group value in test-major order, so with 3
        /// tests and 2 groups the order is T1G1, T1G2, T2G1, and so on.
        /// </summary>
        public Histo[] GetHistoReport(int TableIndex, Boolean ShowLimits)
        {
            int LotCounting = GetGrpValues(GroupSeparator2).Length;
            // With no group column set, the whole table is treated as a single group, whatever
            // GetGrpValues returned.
            if (GroupSeparator2.Trim() == "")
                LotCounting = 1;
            // The array is sized and filled up front because the loops below write through the
            // running index c rather than creating entries.
            Histo[] output = new Histo[LotCounting * HistoTestsTables.Tables[TableIndex].Rows.Count];
            int c = 0;
            for (int b = 0; b < LotCounting * HistoTestsTables.Tables[TableIndex].Rows.Count; b++) {
                output[b] = new Histo();
            }
            for (int a = 0; a < HistoTestsTables.Tables[TableIndex].Rows.Count; a++) {
                DataRow R = HistoTestsTables.Tables[TableIndex].Rows[a];
                // Result columns are named by test number with a leading '#', so test 100 is read
                // from column "#100", bracketed in the Compute expressions below.
                string TestStr = "#" + R["TestNumber"].ToString();
                string[] processLotNumbers = GetGrpValues(GroupSeparator2);
                if (GroupSeparator2.Trim() == "")
                    processLotNumbers = new string[] { "" };
                foreach (string splt in processLotNumbers) {
                    // For group column "Lot", value "A1", test 100 named "Vdd" the title is
                    // "Lot-A1-100-Vdd".
                    output[c].Title = GroupSeparator2 + "-" + splt + "-" + R["TestNumber"].ToString() + "-" + R["TestName"].ToString();
                    // Only the first matching info row is used; if none match, unit stays 0 and no
                    // limits are set, so values are reported unscaled and no CPK is computed.
                    DataRow[] infoRows = TestInfoTables.Tables[TableIndex].Select("TestNumber=" + R["TestNumber"].ToString());
                    sbyte unit = 0;
                    sbyte llmunit = 0;
                    sbyte hlmunit = 0;
                    object LLM = null;
                    object HLM = null;
                    if (infoRows.Length > 0) {
                        // Any parse failure here stops reading the remaining fields, so the unit
                        // may be set while one or both limits stay unset.
                        try {
                            unit = sbyte.Parse(infoRows[0]["ResultScalingPower"].ToString());
                            output[c].Unit = ApplyUnitPrefix(infoRows[0]["Units"].ToString(), unit);
                            if (infoRows[0]["LoScalingPower"].ToString() != "" && infoRows[0]["LowLim"].ToString() != "") {
                                llmunit = sbyte.Parse(infoRows[0]["LoScalingPower"].ToString());
                                // Each limit uses its own scaling power rather than
                                // ResultScalingPower, so a LowLim of 2 with LoScalingPower -3 is
                                // stored as 0.002.
                                output[c].LLM = (float)(Single.Parse(infoRows[0]["LowLim"].ToString()) * Math.Pow(10, llmunit));
                                // The raw, unscaled limit is kept separately because it is
                                // compared with the raw data range further down, and its non-null
                                // value also marks that a limit exists.
                                LLM = infoRows[0]["LowLim"];
                            }
                            if (infoRows[0]["HiScalingPower"].ToString() != "" && infoRows[0]["HighLim"].ToString() != "") {
                                hlmunit = sbyte.Parse(infoRows[0]["HiScalingPower"].ToString());
                                output[c].HLM = (float)(Single.Parse(infoRows[0]["HighLim"].ToString()) * Math.Pow(10, hlmunit));
                                HLM = infoRows[0]["HighLim"];
                            }
                        } catch (Exception ex) {
                            errorMessage = GetMessage(9);
                        }
                    }
                    // The group filter is built before the blank-separator check and then
                    // discarded, so an ungrouped report always aggregates every row.
                    string filters = GetFilters(GroupSeparator2, splt);
                    CheckKeyState();
                    if (GroupSeparator2.Trim() == "")
                        filters = "";
                    DataTable testTable = ResultDataTables.Tables[TableIndex];
                    // An empty filter makes Compute aggregate all rows; when no row matches, the
                    // result converts to an empty string and the matching field is left unset.
                    string mean = testTable.Compute("AVG([" + TestStr + "])", filters).ToString();
                    string stdev = testTable.Compute("STDEV([" + TestStr + "])", filters).ToString();
                    string min = testTable.Compute("MIN([" + TestStr + "])", filters).ToString();
                    string max = testTable.Compute("MAX([" + TestStr + "])", filters).ToString();
                    if (mean != "")
                        output[c].Mean = Single.Parse(mean);
                    if (stdev != "")
                        output[c].Stdev = Single.Parse(stdev);
                    if (min != "")
                        output[c].Min = Single.Parse(min);
                    if (max != "")
                        output[c].Max = Single.Parse(max);
                    // The unscaled range is captured before the fields are multiplied below,
                    // because bin edges must be in the same units as the stored results that
                    // GetHistoCntFilter compares against.
                    float localMax = (float)output[c].Max;
                    float localMin = (float)output[c].Min;
                    // With unit 3 a raw mean of 0.25 becomes 250 for display.
                    output[c].Mean = (float)((float)output[c].Mean * Math.Pow(10, unit));
                    output[c].Min = (float)((float)output[c].Min * Math.Pow(10, unit));
                    if (output[c].Stdev != null)
                        output[c].Stdev = (float)((float)output[c].Stdev * Math.Pow(10, unit));
                    output[c].Max = (float)((float)output[c].Max * Math.Pow(10, unit));
                    float llmCPK = 0;
                    float hlmCPK = 0;
                    string strLLmCPK = "N/A";
                    string strhlmCPK = "N/A";
                    // CPK is the distance from the mean to a limit in units of three standard
                    // deviations: mean 5, stdev 1, HLM 8 and LLM 1 give (8-5)/3 = 1 and (5-1)/3 =
                    // 1.33. A zero or missing stdev leaves CPK unset.
                    if (output[c].Stdev != null && (float)(output[c].Stdev) > 0) {
                        if (HLM != null) {
                            hlmCPK = ((float)output[c].HLM - (float)output[c].Mean) / (3 * (float)output[c].Stdev);
                            strhlmCPK = hlmCPK.ToString();
                        }
                        if (LLM != null) {
                            llmCPK = ((float)output[c].Mean - (float)output[c].LLM) / (3 * (float)output[c].Stdev);
                            strLLmCPK = llmCPK.ToString();
                        }
                        // The "N/A" strings record which sides had a limit; with only one limit
                        // that side's value is used, and with both the smaller one, 1 in the
                        // example above, because the nearer limit bounds capability.
                        if (strhlmCPK == "N/A") {
                            if (strLLmCPK != "N/A") {
                                output[c].CPK = llmCPK;
                            }
                        } else if (strLLmCPK == "N/A") {
                            if (strhlmCPK != "N/A") {
                                output[c].CPK = hlmCPK;
                            }
                        } else {
                            if ((hlmCPK < llmCPK)) {
                                output[c].CPK = hlmCPK;
                            } else {
                                output[c].CPK = llmCPK;
                            }
                        }
                    }
                    // Showing limits widens the histogram range to include them, so the limit
                    // lines fall inside the plotted axis.
                    if (ShowLimits) {
                        if (HLM != null) {
                            float tmpMax = float.Parse(HLM.ToString());
                            if (tmpMax > localMax)
                                localMax = tmpMax;
                        }
                        if (LLM != null) {
                            float tmpMa = float.Parse(LLM.ToString());
                            if (tmpMa < localMin)
                                localMin = tmpMa;
                        }
                    }
                    //Before log calculation
                    float barWidht = (localMax - localMin) / 16;
                    // The range is split into 16 bins; localMin 0 and localMax 16 give width 1,
                    // with bin starts 0..15 and bar centres 0.5..15.5.
                    float hBarWidht = barWidht / 2;
                    DataTable FoundData = new DataTable(output[c].Title);
                    FoundData.Columns.Add(output[c].Unit, typeof(float));
                    FoundData.Columns.Add("Count", typeof(float));
                    // First zero
                    FoundData.Rows.Add((float)((localMin - hBarWidht - barWidht) * Math.Pow(10, unit)), 0);
                    // second zero
                    FoundData.Rows.Add((float)((localMin - hBarWidht) * Math.Pow(10, unit)), 0);
                    // Two zero-count points sit before the first bar (at -1.5 and -0.5 in the
                    // example) and two after the last (16.5 and 17.5), so the plotted curve drops
                    // to zero on both sides of the data.
                    for (int histoCount = 0; histoCount < 16; histoCount++) {
                        float histoVal = localMin + histoCount * barWidht;
                        // Each bin counts rows whose value lies between histoVal and histoVal +
                        // barWidht, combined with the group filter passed in.
                        float HistoCnt = GetHistoCount(testTable, TestStr, GetHistoCntFilter(TestStr, histoVal, histoVal + barWidht, filters));
                        //After log calculation
                        FoundData.Rows.Add((float)((histoVal + hBarWidht) * Math.Pow(10, unit)), HistoCnt);
                    }
                    // first last
                    FoundData.Rows.Add((float)((localMax + hBarWidht) * Math.Pow(10, unit)), 0);
                    //second last
                    FoundData.Rows.Add((float)((localMax + hBarWidht + barWidht) * Math.Pow(10, unit)), 0);
                    // The table is named after the Histo title, with the first column named by the
                    // scaled unit string and the second holding counts.
                    output[c].HistoData = FoundData;
                    c += 1;
                }
            }
            return output;
        }
        /// <summary>
        /// Same report as above, but over caller-supplied raw data and test list with a chosen
        /// number of bars; TestInfoTables at TableIndex still supplies units and limits.
        /// </summary>
        public Histo[] GetHistoReport(DataTable RawDataTable, DataTable TestsTable, int TableIndex, Boolean ShowLimits, int BarCnt)
        {
            int LotCounting = GetGrpValues(GroupSeparator2).Length;
            if (GroupSeparator2.Trim() == "")
                LotCounting = 1;
            Histo[] output = new Histo[LotCounting * TestsTable.Rows.Count];
            int c = 0;
            for (int b = 0; b < LotCounting * TestsTable.Rows.Count; b++) {
                output[b] = new Histo();
            }
            for (int a = 0; a < TestsTable.Rows.Count; a++) {
                DataRow R = TestsTable.Rows[a];
                string TestStr = "#" + R["TestNumber"].ToString();
                string[] processLotNumbers = GetGrpValues(GroupSeparator2);
                if (GroupSeparator2.Trim() == "")
                    processLotNumbers = new string[] { "" };
                foreach (string splt in processLotNumbers) {
                    output[c].Title = GroupSeparator2 + "-" + splt + "-" + R["TestNumber"].ToString() + "-" + R["TestName"].ToString();
                    DataRow[] infoRows = TestInfoTables.Tables[TableIndex].Select("TestNumber=" + R["TestNumber"].ToString());
                    sbyte unit = 0;
                    sbyte llmunit = 0;
                    sbyte hlmunit = 0;
                    object LLM = null;
                    object HLM = null;
                    if (infoRows.Length > 0) {
                        try {
                            unit = sbyte.Parse(infoRows[0]["ResultScalingPower"].ToString());
                            output[c].Unit = ApplyUnitPrefix(infoRows[0]["Units"].ToString(), unit);
                            if (infoRows[0]["LoScalingPower"].ToString() != "" && infoRows[0]["LowLim"].ToString() != "") {
                                llmunit = sbyte.Parse(infoRows[0]["LoScalingPower"].ToString());
                                output[c].LLM = (float)(Single.Parse(infoRows[0]["LowLim"].ToString()) * Math.Pow(10, llmunit));
                                LLM = infoRows[0]["LowLim"];
                            }
                            if (infoRows[0]["HiScalingPower"].ToString() != "" && infoRows[0]["HighLim"].ToString() != "") {
                                hlmunit = sbyte.Parse(infoRows[0]["HiScalingPower"].ToString());
                                output[c].HLM = (float)(Single.Parse(infoRows[0]["HighLim"].ToString()) * Math.Pow(10, hlmunit));
                                HLM = infoRows[0]["HighLim"];
                            }
                        } catch (Exception ex) {
                            errorMessage = GetMessage(9);
                        }
                    }
                    string filters = GetFilters(GroupSeparator2, splt);
                    CheckKeyState();
                    if (GroupSeparator2.Trim() == "")
                        filters = "";
                    DataTable testTable = RawDataTable;
                    string mean = testTable.Compute("AVG([" + TestStr + "])", filters).ToString();
                    string stdev = testTable.Compute("STDEV([" + TestStr + "])", filters).ToString();
                    string min = testTable.Compute("MIN([" + TestStr + "])", filters).ToString();
                    string max = testTable.Compute("MAX([" + TestStr + "])", filters).ToString();
                    // Mean and stdev are scaled only when a value was found, so an empty result
                    // leaves them unset instead of scaling a default.
                    if (mean != "") {
                        output[c].Mean = Single.Parse(mean);
                        output[c].Mean = (float)((float)output[c].Mean * Math.Pow(10, unit));
                    }
                    if (stdev != "") {
                        output[c].Stdev = Single.Parse(stdev);
                        output[c].Stdev = (float)((float)output[c].Stdev * Math.Pow(10, unit));
                    }
                    if (min != "") {
                        output[c].Min = Single.Parse(min);
                    }
                    if (max != "") {
                        output[c].Max = Single.Parse(max);
                    }
                    // Min and max stay unscaled in the locals for the same bin-unit reason as in
                    // the 16-bin method.
                    float localMax = (float)output[c].Max;
                    float localMin = (float)output[c].Min;
                    output[c].Max = (float)((float)output[c].Max * Math.Pow(10, unit));
                    output[c].Min = (float)((float)output[c].Min * Math.Pow(10, unit));
                    float llmCPK = 0;
                    float hlmCPK = 0;
                    string strLLmCPK = "N/A";
                    string strhlmCPK = "N/A";
                    // The null check guards the cast on the next line, because stdev is unset when
                    // Compute returned nothing.
                    if(output[c].Stdev!=null)
                    if ((float)(output[c].Stdev) > 0) {
                        if (HLM != null) {
                            hlmCPK = ((float)output[c].HLM - (float)output[c].Mean) / (3 * (float)output[c].Stdev);
                            strhlmCPK = hlmCPK.ToString();
                        }
                        if (LLM != null) {
                            llmCPK = ((float)output[c].Mean - (float)output[c].LLM) / (3 * (float)output[c].Stdev);
                            strLLmCPK = llmCPK.ToString();
                        }
                        if (strhlmCPK == "N/A") {
                            if (strLLmCPK != "N/A") {
                                output[c].CPK = llmCPK;
                            }
                        } else if (strLLmCPK == "N/A") {
                            if (strhlmCPK != "N/A") {
                                output[c].CPK = hlmCPK;
                            }
                        } else {
                            if ((hlmCPK < llmCPK)) {
                                output[c].CPK = hlmCPK;
                            } else {
                                output[c].CPK = llmCPK;
                            }
                        }
                    }
                    if (ShowLimits) {
                        if (HLM != null) {
                            float tmpMax = float.Parse(HLM.ToString());
                            if (tmpMax > localMax)
                                localMax = tmpMax;
                        }
                        if (LLM != null) {
                            float tmpMa = float.Parse(LLM.ToString());
                            if (tmpMa < localMin)
                                localMin = tmpMa;
                        }
                    }
                    //Before log calculation
                    float barWidht = (localMax - localMin) / (BarCnt - 2);
                    // With BarCnt 10, localMin 0 and localMax 8 the width is 8 / 8 = 1; BarCnt
                    // must exceed 2 for a positive, finite width.
                    float hBarWidht = barWidht / 2;
                    DataTable FoundData = new DataTable(output[c].Title);
                    FoundData.Columns.Add(output[c].Unit, typeof(float));
                    FoundData.Columns.Add("Count", typeof(float));
                    // Rows are selected once per group so the bin counts below run against a
                    // smaller copied table instead of the whole raw table.
                    DataRow[] filterRows = testTable.Select(filters, "TestNumber");
                    // First zero
                    if (filterRows.Length > 0) {
                        // CopyToDataTable needs at least one row, so a group with no matching rows
                        // yields a table with columns but no points. X values are written as fixed
                        // seven-decimal strings.
                        FoundData.Rows.Add(((float)(localMin - hBarWidht - barWidht) * Math.Pow(10, unit)).ToString("F7"), 0);
                        DataTable dtable = filterRows.CopyToDataTable();

                        // The loop runs BarCnt times starting one bin below localMin: in the
                        // example histoVal goes from -1 to 8, giving centres -0.5..8.5, after a
                        // leading zero at -1.5 and before a trailing zero at 9.5.
                        for (int histoCount = -1; histoCount < BarCnt - 1; histoCount++) {
                            float histoVal = localMin + histoCount * barWidht;
                            float HistoCnt = GetHistoCount(dtable, TestStr, GetHistoCntFilter(TestStr, histoVal, histoVal + barWidht, filters));
                            //After log calculation
                            FoundData.Rows.Add(((float)((histoVal + hBarWidht) * Math.Pow(10, unit))).ToString("F7"), HistoCnt);
                        }
                        //second last
                        FoundData.Rows.Add(((float)((localMax + hBarWidht + barWidht) * Math.Pow(10, unit))).ToString("F7"), 0);
                    }
                    output[c].HistoData = FoundData;
                    c += 1;
                }
            }
            return output;
        }
        /// <summary>
        /// Builds one Histo per test whose data table has a shared x-axis column and one count
        /// column per group value, so groups can be drawn side by side; no mean, stdev or CPK is
        /// computed here.
        /// </summary>
        public Histo[] GetCombinedHistoReprot(DataTable RawDataTable, DataTable TestsTable, int TableIndex, Boolean ShowLimits, int BarCnt)
        {
            int LotCounting = GetGrpValues(GroupSeparator2).Length;
            if (GroupSeparator2.Trim() == "")
                LotCounting = 1;
            // Unlike the per-group reports, the array has exactly one entry per test row.
            Histo[] output = new Histo[TestsTable.Rows.Count];
            int c = 0;
            for (int b = 0; b < TestsTable.Rows.Count; b++) {
                output[b] = new Histo();
            }
            for (int a = 0; a < TestsTable.Rows.Count; a++) {
                DataRow R = TestsTable.Rows[a];
                string TestStr = "#" + R["TestNumber"].ToString();
                string[] processLotNumbers = GetGrpValues(GroupSeparator2);
                if (GroupSeparator2.Trim() == "")
                    processLotNumbers = new string[] { "" };
                // Limits and unit are read once per test since every group column shares them.
                DataRow[] infoRows = TestInfoTables.Tables[TableIndex].Select("TestNumber=" + R["TestNumber"].ToString());
                sbyte unit = 0;
                sbyte llmunit = 0;
                sbyte hlmunit = 0;
                object LLM = null;
                object HLM = null;
                if (infoRows.Length > 0) {
                    try {
                        unit = sbyte.Parse(infoRows[0]["ResultScalingPower"].ToString());
                        output[c].Unit = ApplyUnitPrefix(infoRows[0]["Units"].ToString(), unit);
                        if (infoRows[0]["LoScalingPower"].ToString() != "" && infoRows[0]["LowLim"].ToString() != "") {
                            llmunit = sbyte.Parse(infoRows[0]["LoScalingPower"].ToString());
                            output[c].LLM = (float)(Single.Parse(infoRows[0]["LowLim"].ToString()) * Math.Pow(10, llmunit));
                            LLM = infoRows[0]["LowLim"];
                        }
                        if (infoRows[0]["HiScalingPower"].ToString() != "" && infoRows[0]["HighLim"].ToString() != "") {
                            hlmunit = sbyte.Parse(infoRows[0]["HiScalingPower"].ToString());
                            output[c].HLM = (float)(Single.Parse(infoRows[0]["HighLim"].ToString()) * Math.Pow(10, hlmunit));
                            HLM = infoRows[0]["HighLim"];
                        }
                    } catch (Exception ex) {
                        errorMessage = GetMessage(9);
                    }
                }
                DataTable testTable = RawDataTable;
                // Min and max are taken over the whole raw table without a group filter, so every
                // group is binned on the same edges.
                string min = testTable.Compute("MIN([" + TestStr + "])", "").ToString();
                string max = testTable.Compute("MAX([" + TestStr + "])", "").ToString();
                if (min != "") {
                    output[c].Min = Single.Parse(min);
                }
                if (max != "") {
                    output[c].Max = Single.Parse(max);
                }
                float localMax = (float)output[c].Max;
                float localMin = (float)output[c].Min;
                output[c].Max = (float)((float)output[c].Max * Math.Pow(10, unit));
                output[c].Min = (float)((float)output[c].Min * Math.Pow(10, unit));
                // For test 100 "Vdd" grouped by "Lot" the title is "#100-Vdd-Lot".
                output[c].Title = "#" + R["TestNumber"].ToString() + "-" + R["TestName"].ToString() + "-" + GroupSeparator2;
                // Limits also widen the range when all values are equal, since otherwise the range
                // and the bar width would be zero.
                if (ShowLimits || localMax == localMin) {
                    if (HLM != null) {
                        float tmpMax = float.Parse(HLM.ToString());
                        if (tmpMax > localMax)
                            localMax = tmpMax;
                    }
                    if (LLM != null) {
                        float tmpMa = float.Parse(LLM.ToString());
                        if (tmpMa < localMin)
                            localMin = tmpMa;
                    }
                }
                DataTable FoundData = new DataTable(output[c].Title);
                FoundData.Columns.Add(output[c].Unit, typeof(float));
                DataTable infoTable = testTable;
                // The arrays are indexed in step with processLotNumbers, so column k+1 of
                // FoundData, filteredTables[k] and filters[k] all belong to the same group.
                DataTable[] filteredTables = new DataTable[processLotNumbers.Length];
                string[] filters = new string[processLotNumbers.Length];
                for (int tableCnt = 0; tableCnt < processLotNumbers.Length; tableCnt++) {
                    string lotName = processLotNumbers[tableCnt];
                    string filterStr = GetFilters(GroupSeparator2, lotName);
                    if (GroupSeparator2.Trim() == "")
                        filterStr = "";
                    filters[tableCnt] = filterStr;
                    DataRow[] filterRows = infoTable.Select(filterStr, "TestNumber");
                    // A group with no rows keeps a null table and its column is filled with zero
                    // counts below.
                    if (filterRows.Length > 0) {
                        filteredTables[tableCnt] = filterRows.CopyToDataTable();
                    }
                    // Each group column is named "separator-value", for example "Lot-A1".
                    FoundData.Columns.Add(GroupSeparator2 + "-" + lotName, typeof(float));
                }
                float barWidht = (localMax - localMin) / (BarCnt - 2);
                float hBarWidht = barWidht / 2;
                // First zero
                FoundData.Rows.Add(((float)(localMin - hBarWidht - barWidht) * Math.Pow(10, unit)).ToString("F7"), 0);
                // Each row holds the scaled bar centre followed by one count per group, in
                // processLotNumbers order; the leading and trailing zero rows only carry a value
                // for the first group column.
                for (int histoCount = -1; histoCount < BarCnt - 1; histoCount++) {
                    float histoVal = localMin + histoCount * barWidht;
                    System.Collections.ArrayList row = new System.Collections.ArrayList();
                    row.Add(((float)((histoVal + hBarWidht) * Math.Pow(10, unit))).ToString("F7"));
                    for (int tableCnt = 0; tableCnt < processLotNumbers.Length; tableCnt++) {
                        string lotName = processLotNumbers[tableCnt];
                        string filtersStr = filters[tableCnt];
                        DataTable filteredTable = filteredTables[tableCnt];
                        float HistoCnt = 0;
                        // The group's filter is passed again though the table was already filtered
                        // by it, so the count is limited to that group and the bin range.
                        if (filteredTable != null)
                            HistoCnt = GetHistoCount(filteredTable, TestStr, GetHistoCntFilter(TestStr, histoVal, histoVal + barWidht, filtersStr));
                        row.Add(HistoCnt);
                    }
                    FoundData.Rows.Add(row.ToArray());
                }
                // last
                 FoundData.Rows.Add(((float)((localMax + hBarWidht + barWidht) * Math.Pow(10, unit))).ToString("F7"), 0);
                // After the group loop, FoundData holds BarCnt + 2 rows when BarCnt is positive.
                output[c].HistoData = FoundData;
                c += 1;
            }
            return output;
        }

    }
}
