/*
 * Computes process capability statistics for each item and appends them as rows to a result table
 * whose columns come from CreateResultTable. For each item row, AddCapabilityRows collects that
 * item's values from a value table and can trim IQR outliers. It then derives average, deviation,
 * min, median, max, fail count, yield and CPL/CPU/CPK, and adds one row. Rows are added by
 * position, so CmpNewLimits and CmpExcludeOutlier must hold the same values when the table is
 * built and when it is filled. The caller's progress counter advances once per item row.
 */
using System;
using System.Data;
using System.Linq;

namespace Ixranix
{
    public partial class Datalet : System.Windows.Forms.Control
    {
        /// <summary>
        /// Appends capability rows to c for every item row in e, using values from d, with f as the
        /// first column's value; p is advanced per item and, when r is set, reported as a
        /// percentage of o. d is disposed once the loop ends, so callers must not use it
        /// afterwards.
        /// </summary>
        private void AddCapabilityRows(DataTable c, DataTable d, DataTable e, string f, bool g, string i, int o, ref int p, bool r)
        {
            string s = "";
            foreach (DataRow x in e.Rows)
            {
                s = f;
                if (f != "")
                    s = s + "_Wafer";
                try
                {
                    // An item's values are the d rows whose ItemID1 equals "site" followed by the
                    // item's ItemID1; Field<float> needs Value1 stored as a non-null float,
                    // otherwise it throws and the item ends up in the catch.
                    var fds = d.AsEnumerable().Where(row => row.Field<string>("ItemID1") == "site" + x["ItemID1"].ToString())
                     .Select(row => row.Field<float>("Value1")).ToList();
                    float? ll = null,
                        ul = null,
                        max = null,
                        min = null,
                        median = null;
                    float? uaq = null,
                        laq = null;
                    float? avg = null,
                        std = null;
                    float? cpu = null,
                        cpl = null;
                    string ctrlName = "";
                    int count = 0;
                    int failcnt = 0;
                    string cpkstr = "";
                    float passrate = 0;
                    int exclucnt = 0;

                    ctrlName = x["ITEMID"].ToString();

                    // The direct unboxing casts require LL and UL to hold float; a DBNull limit
                    // leaves that side unbounded.
                    if (!(x["LL"] == DBNull.Value))
                        ll = (float)x["LL"];

                    if (!(x["UL"] == DBNull.Value))
                        ul = (float)x["UL"];

                    // With no matching values every statistic stays null and the counts stay zero;
                    // the plain mode still adds such a row, but the new-limits mode adds none
                    // because std stays null.
                    if (fds.Count > 0)
                    {
                        // Sorting in place is what lets the quartile and median lookups below be
                        // plain index reads.
                        fds.Sort();

                        if (CmpExcludeOutlier)
                        {
                            int beforecnt = fds.Count;
                            // Quartiles are picked by index with no interpolation: for 8 values q3
                            // is element 6 and q1 is element 2; with q1 = 2 and q3 = 6 the IQR is
                            // 4, so the fences are -4 and 12.
                            float q3 = fds[fds.Count * 3 / 4];
                            float q1 = fds[fds.Count / 4];
                            float iqr = q3 - q1;

                            uaq = (float)(q3 + 1.5 * iqr);
                            laq = (float)(q1 - 1.5 * iqr);

                            // The bounds are inclusive, so a value equal to a fence is kept; if
                            // every value is excluded the following Max call throws and the catch
                            // marks a warning.
                            fds = fds.Cast<float>().Where(v => v <= uaq && v >= laq).ToList();

                            // Number of values dropped as outliers, reported in the BeyondOutlier
                            // column.
                            exclucnt = beforecnt - fds.Count;
                        }

                        max = fds.Max();
                        min = fds.Min();
                        float avgv = fds.Average();
                        // Averages that round to zero at 4 places keep full precision, others
                        // round to 5 places and, if beyond ±1, to 2: 0.00001234 stays as is,
                        // 12.345678 becomes 12.35.
                        avg = (float)Math.Round(avgv, 4);
                        if (avg == 0)
                            avg = avgv;
                        else
                            avg = (float)Math.Round(avgv, 5);
                        if (avg.Value > 1 || avg.Value < -1)
                            avg = (float)Math.Round(avg.Value, 2);
                        std = 0;
                        if (fds.Count > 1)
                        {
                            // Deviation comes from GetStdevOfList around the rounded average, with
                            // the same rounding steps; a single value leaves std at 0, which later
                            // skips CPK.
                            float var = GetStdevOfList(fds, avg.Value);
                            std = (float)Math.Round(var, 4);
                            if (std == 0)
                                std = var;
                            else
                                std = (float)Math.Round(var, 5);
                            if (std > 1)
                                std = (float)Math.Round(std.Value, 2);
                        }

                        // Index Count/2 takes the upper middle value for even counts: with 4
                        // sorted values the median is the third.
                        median = fds[fds.Count / 2];

                        var fds1 = fds.Select(v => v);
                        count = fds.Count;
                        // Values outside whichever limits exist count as failures and fds1 keeps
                        // the passing ones; with no limits nothing fails and fds1 holds every
                        // value.
                        if (ll == null)
                        {
                            if (ul != null)
                            {
                                var fds2 = fds.Where(v => v > ul);
                                failcnt = fds2.Count();
                                fds1 = fds.Where(v => v <= ul);
                            }
                            else
                            {
                                failcnt = 0;
                            }
                        }
                        else
                        {
                            if (ul == null)
                            {
                                if (ll != null)
                                {
                                    var fds2 = fds.Where(v => v < ll);
                                    failcnt = fds2.Count();
                                    fds1 = fds.Where(v => v >= ll);
                                }
                                else
                                {
                                    failcnt = 0;
                                }
                            }
                            else
                            {
                                var fds2 = fds.Where(v => (v < ll) || (v > ul));
                                failcnt = fds2.Count();
                                fds1 = fds.Where(v => (v >= ll) && (v <= ul));
                            }
                        }
                        // Yield in percent to 2 places: 200 values with 3 failures give 98.5.
                        passrate = (float)Math.Round((double)(count - failcnt) * 100 / count, 2);

                        // Average and deviation are recomputed from passing values only, while
                        // min, median and max still reflect all values; if nothing passes, Average
                        // throws and the catch sets the warning.
                        if (CmpCalculateCPKWithPass)
                        {
                            var fdsList = fds1.ToList();
                            var avg1 = fdsList.Average();
                            avg = (float)Math.Round(avg1, 4);
                            if (avgv == 0)
                                avg = avgv;
                            else
                                avg = (float)Math.Round(avg1, 5);
                            if (avg.Value > 1 || avg.Value < -1)
                                avg = (float)Math.Round(avg.Value, 2);
                            std = 0;
                            if (fdsList.Count > 1)
                            {
                                float std1 = GetStdevOfList(fdsList, avg.Value);
                                std = (float)Math.Round(std1, 4);
                                if (std == 0)
                                    std = std1;
                                else
                                    std = (float)Math.Round(std1, 5);
                                if (std > 1)
                                    std = (float)Math.Round(std.Value, 2);
                            }
                        }

                        float tmp = 0;
                        string tmpx = "";
                        string tmpxl = "";
                        // CPK is the smaller of CPU and CPL, or the only one present: avg 10, std
                        // 0.5, LL 8, UL 11 give CPL 1.3333 and CPU 0.6667, so CPK is "0.6667".
                        if (std > 0)
                        {
                            if (ul != null)
                            {
                                cpu = (float)((ul - avg) / (3 * std));
                                tmpxl = cpu.ToString();
                            }
                            if (ll != null)
                            {
                                cpl = (float)((avg - ll) / (3 * std));
                                tmpx = cpl.ToString();
                            }

                            if (tmpxl == "")
                            {
                                if (tmpx != "")
                                {
                                    tmp = cpl.Value;
                                    cpkstr = tmp.ToString("0.0000");
                                }
                                tmpxl = null;
                            }
                            else if (tmpx == "")
                            {
                                if (tmpxl != "")
                                {
                                    tmp = cpu.Value;
                                    cpkstr = tmp.ToString("0.0000");
                                }
                                tmpx = null;
                            }
                            else
                            {
                                if (cpu < cpl)
                                {
                                    tmp = cpu.Value;
                                }
                                else
                                {
                                    tmp = cpl.Value;
                                }
                                cpkstr = tmp.ToString("0.0000");
                            }
                        }
                        else
                        {
                            tmpx = null;
                            tmpxl = null;
                            cpkstr = null;
                        }
                        // With no limits at all neither side is computed and CPK is left null.
                        if (cpkstr == "")
                            cpkstr = null;
                    }

                    if (!CmpNewLimits)
                    {
                        // Values are matched to columns by position, so this order and count must
                        // follow CreateResultTable, including the three outlier columns when
                        // CmpExcludeOutlier is set.
                        if (!CmpExcludeOutlier)
                            c.Rows.Add(f, x["BX_Name"],
                               x["ITEM_Name"],
                               x["ItemType"], ctrlName,
                               ll, ul, avg, std, cpl, cpu, cpkstr, min, median, max, count, failcnt, passrate);
                        else
                            c.Rows.Add(f, x["BX_Name"],
                               x["ITEM_Name"],
                               x["ItemType"], ctrlName,
                               ll, ul, avg, std, cpl, cpu, cpkstr, min, median, max, count, failcnt, passrate,
                               exclucnt,
                               laq, uaq);
                    }
                    else
                    {
                        float? newlimitll = null, newlimitul = null;
                        if (std != null)
                        {
                            // The rule string is matched exactly; anything else falls to ±3
                            // deviations, so avg 10 with std 0.5 gives new limits 8.5 and 11.5.
                            switch (CmpNewLimitsRule)
                            {
                                case "Left Shift 4 Sigma Right Shift 4 Signa":
                                    newlimitll = avg - 4 * (std);
                                    newlimitul = avg + 4 * (std);
                                    break;
                                case "Left Shift 6 Sigma Right Shift 6 Sigma":
                                    newlimitll = avg - 6 * (std);
                                    newlimitul = avg + 6 * (std);
                                    break;
                                default:
                                    newlimitll = avg - 3 * (std);
                                    newlimitul = avg + 3 * (std);
                                    break;
                            }

                            if (!CmpExcludeOutlier)
                                c.Rows.Add(f, x["BX_Name"],
                                       x["ITEM_Name"],
                                       x["ItemType"], ctrlName,
                                       ll, ul, newlimitll, newlimitul, avg, std, cpl, cpu, cpkstr, min, median, max, count, failcnt, passrate);
                            else
                                c.Rows.Add(f, x["BX_Name"],
                                       x["ITEM_Name"],
                                       x["ItemType"], ctrlName,
                                       ll, ul, newlimitll, newlimitul, avg, std, cpl, cpu, cpkstr, min, median, max, count, failcnt, passrate,
                                       exclucnt,
                                       laq, uaq);
                        }
                    }
                }
                catch (Exception)
                {
                    // A failing item records a warning and is skipped without a row, and the loop
                    // continues with the next item.
                    errorCodeValue = ErrorCode | 2;
                    hasWarning = true;
                    errorMessage = "Processing data failed!";
                }
                p = p + 1;

                // Integer percentage: p = 3 of o = 8 reports 37; o must be nonzero whenever r is
                // set.
                if (r)
                    Form1.ReportProgress(p * 100 / o);

            }

            d.Dispose();

        }

        /// <summary>
        /// Builds the empty result table named c whose column order AddCapabilityRows relies on;
        /// the first column is named d, or File_Name when d is null or empty.
        /// </summary>
        private DataTable CreateResultTable(string c, string d)
        {
            DataTable e = new DataTable(c);

            if (!String.IsNullOrEmpty(d))
                e.Columns.Add(d, typeof(string));
            else
                e.Columns.Add("File_Name", typeof(string));
            e.Columns.Add("Item_Type", typeof(int));
            e.Columns.Add("Item_Name", typeof(string));
            e.Columns.Add("Item_Type_Name", typeof(string));
            e.Columns.Add("Ctrl_Name", typeof(string));
            e.Columns.Add("LL", typeof(float));
            e.Columns.Add("UL", typeof(float));

            // New_LL and New_UL sit between UL and Avg, matching where AddCapabilityRows places
            // the new limits.
            if (CmpNewLimits)
            {
                e.Columns.Add("New_LL", typeof(float));
                e.Columns.Add("New_UL", typeof(float));
            }

            e.Columns.Add("Avg", typeof(float));
            e.Columns.Add("Std", typeof(float));
            e.Columns.Add("CPL", typeof(float));
            e.Columns.Add("CPU", typeof(float));
            e.Columns.Add("CPK", typeof(float));
            e.Columns.Add("Min", typeof(float));
            e.Columns.Add("Median", typeof(float));
            e.Columns.Add("Max", typeof(float));
            e.Columns.Add("Count", typeof(int));
            e.Columns.Add("Fail_Count", typeof(int));
            e.Columns.Add("Yield", typeof(float));

            // The outlier columns come last, matching the trailing exclusion count and fences in
            // the outlier-mode rows.
            if (CmpExcludeOutlier)
            {
                e.Columns.Add("BeyondOutlier", typeof(int));
                e.Columns.Add("Laq", typeof(float));
                e.Columns.Add("Uaq", typeof(float));
            }

            return e;
        }
    }
}
