/*
 * Builds chart-ready summaries from test result tables for the control: a run chart of one test's
 * values split by a grouping field, an accumulating yield trend, a per-row occurrence table for
 * one bin number, and normal probability plots with one plot per test. Each report filters the
 * source rows with GetFilters for each value that GetGrpValues returns, then builds DataTables or
 * Histo objects with a mean, standard deviation and Cpk from GetStdevOfList and ComputeCpk. The
 * run-chart and probability-plot methods reset hasError and errorMessage on entry and set them
 * when there is nothing to group or plot, so callers should check them after the call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Ixranix {
    public partial class Datalet : System.Windows.Forms.Control {
        /// <summary>
        /// Returns a Histo for one test row, TiDr, whose HistoData holds one float column per group
        /// value of RunChartSeparator, with the group's values in row order. The statistics cover
        /// every finite value of the test, not one group. TableIndex and CutOff are not read here.
        /// </summary>
        public Histo GetCombinedRunChartReport(System.Data.DataTable RawDataTable, System.Data.DataRow TiDr, int TableIndex, bool ShowLimits, int CutOff) {
            hasError = false;
            errorMessage = "";
            Histo hi = new Histo();
            // With no group values the returned Histo is left empty and only the error fields
            // report the problem.
            int tCount = GetGrpValues(RunChartSeparator).Length;
            if (tCount > 0) {
                System.Data.DataRow dr = TiDr;
                // Test values are read from the raw-table column named "ID" followed by the test
                // id, so that column must exist and hold floats, or the casts below throw.
                string CombTestName = "ID" + dr["TestID"].ToString();

                if (RawDataTable.Rows.Count > 0) {
                    //There's data for this test id
                    string[] grps = GetGrpValues(RunChartSeparator);
                    // A blank separator gives a single group named "", so the whole table goes
                    // into one column and the filter below is cleared to select every row.
                    if (RunChartSeparator.Trim() == "") grps = new string[] { "" };
                    
                    hi.Title = CombTestName + " " + dr["TID_Index"]
                        + " " + dr["TestName"] + " Value by " + RunChartSeparator;

                    object HLM = null;
                    object LLM = null;
                    hi.Unit = dr["Unit"].ToString();

                    // Limits stay unset on the Histo when the test row has DBNull for them.
                    if (dr["HMT"] != DBNull.Value) {
                        HLM = dr["HMT"];
                        hi.HLM = HLM;
                    }
                    if (dr["LMT"] != DBNull.Value) {
                        LLM = dr["LMT"];
                        hi.LLM = LLM;
                    }

                    hi.Unit = dr["Unit"].ToString();

                    //Data
                    var d2 = RawDataTable.AsEnumerable()
                                         .Where(row1 => row1[CombTestName] != DBNull.Value &&
                                                        !float.IsNaN((float)row1[CombTestName]) &&
                                                        !float.IsInfinity((float)row1[CombTestName]))
                                         .Select(row2 => (float)row2[CombTestName]).ToList();
                    // Sorting lets Max, Min and Median be read by position: for 4 values the
                    // median is index 2, the upper of the two middle values.
                    d2.Sort();
                    if (d2.Count > 0) {
                        float mean = d2.Average();
                        hi.Mean = mean;
                        hi.Max = d2[d2.Count - 1];
                        hi.Min = d2[0];
                        hi.Median = d2[d2.Count / 2];
                        float stdev = GetStdevOfList(d2, mean);
                        hi.Stdev = stdev;
                        // Cpk is computed only for a positive spread, so a constant series keeps
                        // CPK unset.
                        if (stdev > 0) {
                            hi.CPK = ComputeCpk(hi.HLM, hi.LLM, mean, stdev);
                        }
                    }

                    d2.Clear();
                    d2 = null;
                    // The run-chart table is shared by all groups: row i holds the i-th value of
                    // every group. If group A has 3 values and group B has 5, the table ends with
                    // 5 rows, and A's cells in rows 3 and 4 stay DBNull. The SN column is never
                    // filled here.
                    DataTable tbRunChart = new DataTable();
                    tbRunChart.Columns.Add("SN", typeof(uint));
                    foreach (string grp in grps) {
                        tbRunChart.Columns.Add(grp, typeof(float));
                        tbRunChart.Columns[grp].DefaultValue = DBNull.Value;
                    }
                    foreach (string grpName in grps) {
                        string filter = GetFilters(RunChartSeparator, grpName);
                        if (RunChartSeparator.Trim() == "") {
                            filter = "";
                        }

                        var drArr = RawDataTable.Select(filter, "");
                        // Unlike the statistics above, this filter drops only DBNull and NaN, so
                        // infinite values do appear in the chart data.
                        var d3 = drArr.Where(row1 => row1[CombTestName] != DBNull.Value &&
                                                     !float.IsNaN((float)row1[CombTestName]));
                        var d5 = d3.Select(row2 => (float)row2[CombTestName]).ToList();
                        if (d5.Count > 0) {
                            for (int i = 0; i < d5.Count; i++) {
                                // Rows added by an earlier group are reused before new rows are
                                // appended.
                                if (i < tbRunChart.Rows.Count) {
                                    tbRunChart.Rows[i][grpName] = d5[i];
                                    continue;
                                }
                                DataRow dr2 = tbRunChart.NewRow();
                                dr2[grpName] = d5[i];
                                tbRunChart.Rows.Add(dr2);
                            }
                        }
                        tbRunChart.TableName = hi.Title;
                        hi.HistoData = tbRunChart;
                    }
                }
            } else {
                hasError = true;
                errorMessage = RunChartSeparator + " not exist";
            }//if tcount
            return hi;
        }
        /// <summary>
        /// Returns one yield-trend table per group value of Sprtr, with that group's rows in
        /// FactoryID order, and skips groups whose filter matches no rows. The result is empty when
        /// the indexed table is missing or has no rows.
        /// </summary>
        public System.Data.DataSet CreateAccumulativeYieldTrendReport(int TableIndex, string Sprtr) {
            System.Data.DataSet dsRet = new System.Data.DataSet();

            System.Data.DataTable tb = ResultDataTables.Tables[TableIndex];
            if (tb != null && tb.Rows.Count > 0) {
                int grpCount = 1;
                string[] grps = new string[] { "" };
                if (!string.IsNullOrEmpty(Sprtr)) {
                    // Both the count and the group names come from Sprtr, so the filters match.
                    grpCount = GetGrpValues(Sprtr).Length;
                    grps = GetGrpValues(Sprtr);
                }
                // The DeviceYield values decide which per-group counters and columns each trend
                // table gets.
                string[] dpGrps = GetGrpValues("DeviceYield");
                if(grpCount>0 && grps.Length>0) {
                    foreach (string grp in grps) {
                        string filter = GetFilters(Sprtr, grp);
                        System.Data.DataRow[] drArr = tb.Select(filter, "FactoryID");
                        if (drArr.Length > 0) {
                            dsRet.Tables.Add(BuildYieldTrendTable("Yield by FactoryID" + Sprtr + " " + grp,drArr,dpGrps));
                        }
                    }
                }//if grpCount         
            }
            return dsRet;
        }
        /// <summary>
        /// Walks the rows in the given order and writes one output row per input row, holding the
        /// pass percentage so far, both overall and for each DeviceYield value. With passes on rows
        /// 1 and 2 and a failure on row 3, Accumulate_Yield reads 100, 100, 66.
        /// </summary>
        private System.Data.DataTable BuildYieldTrendTable(string tbName, System.Data.DataRow[] drArr, string[] dpgrps) {
            System.Data.DataTable tbRet = CreateYieldTrendTable(tbName, dpgrps);
            uint total = 0;
            uint pass = 0;
            // Each counter array holds the total at index 0 and the passes at index 1, keyed by
            // "LID" plus the DeviceYield value.
            Dictionary<string, uint[]> dictYield = new Dictionary<string, uint[]>();
            foreach (string dp in dpgrps) {
                if (!dictYield.ContainsKey("LID" + dp)) {
                    dictYield.Add("LID" + dp, new uint[2]);
                }
            }
            foreach (System.Data.DataRow dr in drArr) {
                // These unboxing casts need the columns to be exactly uint, byte and char, or they
                // throw InvalidCastException.
                uint fid = (uint)dr["FactoryID"];
                byte lid = (byte)dr["DeviceYield"];
                char res = (char)dr["TestResults"];
                if (res == 'P') {
                    pass++;
                    // A DeviceYield value that GetGrpValues("DeviceYield") did not return has no
                    // counter, and the dictionary indexer then throws KeyNotFoundException.
                    dictYield["LID" + lid.ToString()][1]++;
                }
                total++;
                dictYield["LID" + lid.ToString()][0]++;
                System.Data.DataRow r = tbRet.NewRow();
                r["FactoryID"] = fid;
                if (total == 0) {
                    r["Accumulate_Yield"] = 100.0;
                } else {
                    // This is unsigned integer division, so the fraction is cut off before the
                    // value goes into the float column: 2 of 3 gives 66, not 66.67.
                    r["Accumulate_Yield"] = (pass * 100) / total;
                }

                // The per-value columns are written only when there are at least two DeviceYield
                // values, matching the columns that CreateYieldTrendTable adds.
                if (dpgrps.Length > 1) {
                    foreach (string g in dpgrps) {
                        uint tt = dictYield["LID" + g][0];
                        uint pp = dictYield["LID" + g][1];
                        if (tt == 0) {
                            r["LID" + g] = 100.0;
                        } else {
                            r["LID" + g] = (pp * 100) / tt;
                        }
                    }
                }

                tbRet.Rows.Add(r);
            }
            return tbRet;
        }
        /// <summary>
        /// The per-value LID columns are added only for two or more DeviceYield values, since a
        /// single value would repeat Accumulate_Yield.
        /// </summary>
        private System.Data.DataTable CreateYieldTrendTable(string tbName, string[] dpgrps) {
            System.Data.DataTable tb = new System.Data.DataTable(tbName);
            tb.Columns.Add("FactoryID", typeof(uint));
            tb.Columns.Add("Accumulate_Yield", typeof(float));
            if (dpgrps.Length > 1) {
                foreach (string dp in dpgrps) {
                    tb.Columns.Add("LID" + dp, typeof(float));
                }
            }
            return tb;
        }
        /// <summary>
        /// Returns one table per group value of Sprtr, marking in FactoryID order which rows carry
        /// bin BinNum of the chosen type. Groups whose filter matches no rows are skipped. dpGrps
        /// is computed but is not used when the tables are built.
        /// </summary>
        public System.Data.DataSet CreateBinOccurrenceReport(int TableIndex, string Sprtr, string BinType, string BinNum) {
            System.Data.DataSet dsRet = new System.Data.DataSet();
            System.Data.DataTable tb = ResultDataTables.Tables[TableIndex];
            if (tb != null && tb.Rows.Count > 0) {
                int grpCount = 1;
                string[] grps = new string[] { "" };
                if (!string.IsNullOrEmpty(Sprtr)) {
                    grpCount = GetGrpValues(Sprtr).Length;
                    grps = GetGrpValues(Sprtr);
                }
                string[] dpGrps = GetGrpValues("DeviceYield");
                if (grpCount > 0 && grps.Length > 0) {
                    foreach (string grp in grps) {
                        string filter = GetFilters(Sprtr, grp);
                        System.Data.DataRow[] drArr = tb.Select(filter, "FactoryID");
                        if (drArr.Length > 0) {
                            dsRet.Tables.Add(BuildBinOccurrenceTable(BinType + " NO." + BinNum + " Occurrences by " + Sprtr + " " + grp, drArr, BinType, BinNum));
                        }
                    }
                }//if grpCount         
            }
            return dsRet;
        }

        /// <summary>
        /// Any BinType other than "HBNO" reads the SBNO column.
        /// </summary>
        private System.Data.DataTable BuildBinOccurrenceTable(string tbName, System.Data.DataRow[] drArr, string BinType, string BinVal) {
            string colName = BinType + " NO." + BinVal;
            string selcolName = "SBNO";
            if (BinType == "HBNO") selcolName = "HBNO";
            System.Data.DataTable tbRet = new System.Data.DataTable(tbName);
            tbRet.Columns.Add("FactoryID", typeof(uint));
            tbRet.Columns.Add(colName, typeof(float));
            // BinVal must parse as a ushort, or ushort.Parse throws before any row is read.
            ushort binset = ushort.Parse(BinVal);
            foreach (System.Data.DataRow dr in drArr) {
                uint fid = (uint)dr["FactoryID"];
                ushort bv = (ushort)dr[selcolName];

                System.Data.DataRow r = tbRet.NewRow();
                r["FactoryID"] = fid;
                // Rows with a different bin keep DBNull in the bin column, so every FactoryID
                // still gets a row but only matching rows carry a value, equal to the bin number
                // itself.
                if (bv == binset) r[colName] = bv * 1.0;

                tbRet.Rows.Add(r);
            }
            return tbRet;
        }

        /// <summary>
        /// Returns one Histo per row of TestsTable, with summary statistics in Title and, for each
        /// GroupField value, a table pairing sorted test values with normal scores for a
        /// probability plot. A test with no values gets a null entry, and the whole array is null
        /// when either input table is empty. TableIndex and CutOff are not read.
        /// </summary>
        public Histo[] CreateProbabilityChart(System.Data.DataTable RawDataTable, System.Data.DataTable TestsTable, int TableIndex, int CutOff) {
            Histo[] hiArr = null;
            hasError = false;
            errorMessage = "";
            List<string> grpValues = GetGrpValues(GroupField).Distinct().ToList();
            // A blank GroupField leaves no groups, so each Histo gets an empty GroupData.
            if (string.IsNullOrEmpty(GroupField.Trim())) grpValues = new List<string>();
            // The parameterless Normal is the standard normal distribution with mean 0 and
            // standard deviation 1, used only to turn plotting positions into z-scores.
            MathNet.Numerics.Distributions.Normal zz = new MathNet.Numerics.Distributions.Normal();
            if (TestsTable.Rows.Count > 0 && RawDataTable.Rows.Count > 0) {
                hiArr = new Histo[TestsTable.Rows.Count];
                for (int testIndex = 0; testIndex < TestsTable.Rows.Count; testIndex++) {
                    hiArr[testIndex] = new Histo();
                    uint csIndex = (uint)TestsTable.Rows[testIndex]["TID_Index"];
                    string testName = "ID" + TestsTable.Rows[testIndex]["TestID"].ToString();
                    string csName = TestsTable.Rows[testIndex]["TestName"].ToString();
                    string Chtitle = csIndex.ToString() + " " + SanitizeTableName(csName);
                    hiArr[testIndex].TitleX = Chtitle;
                    hiArr[testIndex].UnitX = TestsTable.Rows[testIndex]["Unit"].ToString();
                    hiArr[testIndex].Title = "Probability Plot of Run Value for " + Chtitle + " by ";
                    if (TestsTable.Rows[testIndex]["LMT"] != DBNull.Value) {
                        // The limit columns are unboxed as float, so they must be stored as float
                        // when they are present.
                        hiArr[testIndex].LLM = (float)TestsTable.Rows[testIndex]["LMT"];
                        hiArr[testIndex].Title += " LLM: " + hiArr[testIndex].LLM.ToString();
                    } else {
                        hiArr[testIndex].LLM = null;
                    }
                    if (TestsTable.Rows[testIndex]["HMT"] != DBNull.Value) {
                        hiArr[testIndex].HLM = (float)TestsTable.Rows[testIndex]["HMT"];
                        hiArr[testIndex].Title += " ULM: " + hiArr[testIndex].HLM.ToString();
                    } else {
                        hiArr[testIndex].HLM = null;
                    }
                    hiArr[testIndex].Title += "\r\n";
                    //Data
                    var d2 = RawDataTable.AsEnumerable()
                                         .Where(row1 =>
                                                    row1[testName] != DBNull.Value &&
                                                    row1[testName].ToString().Trim() != ""
                                         )
                                         .Select(row2 => (float)row2[testName]).ToList();

                    // Values are kept when the cell is neither DBNull nor blank text, then unboxed
                    // as float.
                    if (d2.Count > 0) {
                        float mn = d2.Min();
                        float mx = d2.Max();
                        float md = d2.Average();
                        // Taken from a sorted copy, so this is the upper middle value.
                        float md2 = d2.OrderBy(v => v).ElementAt(d2.Count / 2);

                        float sdev = GetStdevOfList(d2, md);
                        string tCpKLSL = "";
                        double PPM = 0;
                        int noOutofLmt = 0;
                        object cpk = ComputeCpk(hiArr[testIndex].HLM, hiArr[testIndex].LLM, md, sdev);
                        string cpkStr = "N/A";
                        if (cpk != null) cpkStr = ((float)cpk).ToString("0.000");
                        // PPM holds the percentage of values inside the limits that exist: with
                        // 200 values and 3 outside, it is 98.5. With no limits at all it is 100
                        // and nothing counts as out of limit.
                        if (hiArr[testIndex].HLM == null) {
                            if (hiArr[testIndex].LLM != null) {
                                noOutofLmt = (from d3 in d2
                                              where d3 < (float)hiArr[testIndex].LLM
                                              select d3).Count();
                                PPM = (d2.Count - noOutofLmt) * 100.0 / d2.Count;
                                tCpKLSL = cpkStr;
                            } else {
                                noOutofLmt = 0;
                                PPM = 100;
                                tCpKLSL = "N/A";
                            }
                        } else if (hiArr[testIndex].LLM == null) {
                            if (hiArr[testIndex].HLM != null) {
                                noOutofLmt = (from d3 in d2
                                              where d3 > (float)hiArr[testIndex].HLM
                                              select d3).Count();
                                PPM = (d2.Count - noOutofLmt) * 100.0 / d2.Count;
                                tCpKLSL = cpkStr;
                            } else {
                                noOutofLmt = 0;
                                PPM = 100;
                                tCpKLSL = "N/A";
                            }
                        } else {
                            noOutofLmt = (from d3 in d2
                                          where d3 > (float)hiArr[testIndex].HLM || d3 < (float)hiArr[testIndex].LLM
                                          select d3).Count();
                            PPM = (d2.Count - noOutofLmt) * 100.0 / d2.Count;
                            // With both limits present, the first figure is the limit span over
                            // six standard deviations: limits 1 and 4 with a spread of 0.5 give
                            // 1.000. A zero spread leaves that text empty.
                            if (sdev > 0) {
                                tCpKLSL = (((float)hiArr[testIndex].HLM - (float)hiArr[testIndex].LLM) / (6 * sdev)).ToString("0.000");
                            }
                        }
                        hiArr[testIndex].Min = mn;
                        hiArr[testIndex].Max = mx;
                        hiArr[testIndex].Mean = md;
                        hiArr[testIndex].Median = md2;
                        hiArr[testIndex].Stdev = sdev;
                        hiArr[testIndex].CPK = cpk;
                        // Title gets two more lines here: counts with PPM, then range, median,
                        // mean, standard deviation, and the two Cpk figures separated by a slash.
                        hiArr[testIndex].Title += "  N=" + d2.Count + "  Out of Limit=" + noOutofLmt + "  PPM=" + PPM.ToString("0.000") + "\r\n" +
                                "Range: " + mn + " to " + mx + "  Median=" + md2 + "  Mean=" + md + "  StdDev=" + sdev.ToString("0.000") + "  CpK/Sigma/PPM: " + tCpKLSL + "/" + cpkStr;
                       
                        System.Data.DataSet grpDS = new System.Data.DataSet();
                        hiArr[testIndex].GroupData = grpDS;
                        // Each group value gets its own table, named after GroupField and the
                        // value, and a group whose rows have no value for this test adds no table.
                        for (int grpIndex = 0; grpIndex < grpValues.Count; grpIndex++) {
                            string grpFilter = GetFilters(GroupField, grpValues[grpIndex]);
                            // Rows without a value for the test are left out; the ordering comes
                            // from the sort argument of the select below.
                            string sortExp = "[" + testName + "] IS NOT NULL";
                            if (!string.IsNullOrEmpty(grpFilter))
                                grpFilter += " AND " + sortExp;
                            else
                                grpFilter = sortExp;
                            // Sorting by the test column gives ascending values, so the i-th
                            // smallest value is paired with the i-th plotting position.
                            System.Data.DataRow[] drArr = RawDataTable.Select(grpFilter, testName);
                            if (drArr.Length > 0) {
                                System.Data.DataTable grpTb = new System.Data.DataTable(GroupField + " " + grpValues[grpIndex]);
                                grpTb.Columns.Add("LotNumber", typeof(float));
                                grpTb.Columns.Add("Z-value", typeof(double));
                                int drCnt = drArr.Length;
                                for (int i = 0; i < drCnt; i++) {
                                    System.Data.DataRow dr = grpTb.NewRow();
                                    dr["LotNumber"] = drArr[i][testName];
                                    // The plotting position (i + 0.5) / n stays strictly between 0
                                    // and 1. For 4 values it gives 0.125, 0.375, 0.625 and 0.875,
                                    // about -1.15, -0.32, 0.32 and 1.15 as z-scores.
                                    dr["Z-value"] = zz.InverseCumulativeDistribution((i + 0.5) / drCnt);
                                    grpTb.Rows.Add(dr);
                                }//for i
                                hiArr[testIndex].GroupData.Tables.Add(grpTb);
                            }//if drArr.Length>0

                        }
                    } else {
                        hiArr[testIndex] = null;
                    }//if d2>0
                }
            } else {
                hasError = true;
                // On empty input the message names GroupSeparator2, not GroupField.
                errorMessage = GroupSeparator2 + " not exist";
            }
            return hiArr;
        }
    }
}
