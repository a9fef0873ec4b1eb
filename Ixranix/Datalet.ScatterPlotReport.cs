/*
 * Builds chart-ready Histo objects for a control's run-chart and scatter-plot reports from
 * DataTable test results. Each public method splits rows by the values of a group separator
 * column, using one unnamed group when the separator is blank. It filters rows per group with
 * GetFilters and fills one Histo per group with a title, units, limits, summary statistics and a
 * two-column HistoData table. Test values live in columns named "__TestId__" plus a test ID.
 * ComputeCpk picks the smaller one-sided capability index, and the first scatter method repeats
 * that rule inline; hasError and errorMessage are shared fields that callers read after a call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Ixranix {
    public partial class Datalet : System.Windows.Forms.Control {

        /// <summary>
        /// Produces one Histo per group of the run-chart separator column for the single test
        /// described by TiDr, reading that test's values from RawDataTable in row order. It returns
        /// null with hasError set when GetGrpValues yields no groups.
        /// </summary>
        public Histo[] GetRunChartReport(
            System.Data.DataTable RawDataTable,
            System.Data.DataRow TiDr,
            int TableIndex,
            bool ShowLimits,
            int CutOff
        ) {
            // Stays null on the error path, so callers must check for null or hasError before
            // indexing the result.
            Histo[] HistoOfList = null;
            hasError = false;
            errorMessage = "";
            // Index of the Histo being filled. It advances once per group, so groups map to array
            // slots in the order GetGrpValues returns them.
            int num1 = 0;
            string[] GrpValues = GetGrpValues(RunChartSeparator);
            int num2 = GrpValues.Length;
            if (num2 > 0) {
                // A blank separator means no grouping: one Histo covers all rows, however many
                // values GetGrpValues returned.
                if (RunChartSeparator.Trim() == "")
                    num2 = 1;
                HistoOfList = new Histo[num2];
                for (int index = 0; index < num2; ++index)
                    HistoOfList[index] = new Histo();
                System.Data.DataRow dr = TiDr;
                string str1 = "__TestId__" + dr["TestID"].ToString();
                if (RawDataTable.Rows.Count > 0) {
                    // The array was sized from the first call, so the loop stays in range only
                    // while this second call returns no more values than the first.
                    string[] strArray = GetGrpValues(RunChartSeparator);
                    if (RunChartSeparator.Trim() == "")
                        strArray = new string[] { "" };
                    foreach (string Grp in strArray) {
                        // The title joins the separator name, the group value and two test-info
                        // columns with looked-up joining text; it also becomes the HistoData table
                        // name.
                        HistoOfList[num1].Title = RunChartSeparator + StringTable.StringTable.Lookup(16296) + Grp + " Vs. " + dr[StringTable.StringTable.Lookup(506)].ToString() + StringTable.StringTable.Lookup(16296) + dr[StringTable.StringTable.Lookup(526)].ToString();
                        object objectValue1 = null;
                        object objectValue2 = null;
                        HistoOfList[num1].Unit = dr["UnitX"].ToString();
                        // DBNull.Value is a singleton, so the reference comparison detects a
                        // database null. An absent limit leaves HLM or LLM null, which ComputeCpk
                        // treats as no limit on that side.
                        if (!(dr["UCLx"] == DBNull.Value)) {
                            objectValue1 = dr["UCLx"];
                            HistoOfList[num1].HLM = objectValue1;
                        }
                        if (!(dr["LCLx"] == DBNull.Value)) {
                            objectValue2 = dr["LCLx"];
                            HistoOfList[num1].LLM = objectValue2;
                        }
                        // A blank separator forces an empty filter, so Select returns every row.
                        string filters = GetFilters(RunChartSeparator, Grp);
                        if (RunChartSeparator.Trim() == "")
                            filters = "";
                        System.Data.DataRow[] rows = RawDataTable.Select(filters, "");
                        // Keeps only cells whose text parses as float, in table order, so blanks
                        // and text entries drop out; for example, cells "1.5", "", "x", "2" give
                        // [1.5, 2]. Each kept cell is parsed twice.
                        List<float> list2 = Enumerable.Where(rows, dr1 => { float value; return float.TryParse(dr1[str1].ToString(), out value); }).Select(dr1 => float.Parse(dr1[str1].ToString())).ToList();
                        string str2;
                        int num3;
                        double num4;
                        object obj;
                        string str3;
                        if (list2.Count > 0) {
                            float num5 = list2.Min();
                            float num6 = list2.Max();
                            float num7 = list2.Average();
                            List<float> sorted = new List<float>(list2);
                            sorted.Sort();
                            // Takes the element at Count/2 of the sorted copy. For [1,3,5] that is
                            // 3, and for an even count such as [1,3,5,7] it is the upper middle
                            // value 5 rather than an average.
                            float num8 = sorted[sorted.Count / 2];
                            float stdevOfList = GetStdevOfList(list2, num7);
                            str2 = "";
                            num4 = 0.0;
                            num3 = 0;
                            // ComputeCpk returns null when the standard deviation is null or not
                            // positive, or when neither limit is set; the Histo's CPK then stays
                            // null.
                            obj = ComputeCpk(HistoOfList[num1].HLM, HistoOfList[num1].LLM, num7, stdevOfList);
                            str3 = StringTable.StringTable.Lookup(9436);
                            if (obj != null)
                                str3 = ((float)obj).ToString("#0.0000");
                            if (list2.Count > 0) {
                                if (HistoOfList[num1].HLM == null) {
                                    if (HistoOfList[num1].LLM != null) {
                                        num3 = list2.Where(v => (double)v < (double)Convert.ToSingle(HistoOfList[num1].LLM)).Count<float>();
                                        num4 = (list2.Count - num3) * 100 / (double)list2.Count;
                                        str2 = str3;
                                    }
                                    else {
                                        num3 = 0;
                                        num4 = 100.0;
                                        str2 = StringTable.StringTable.Lookup(9436);
                                    }
                                }
                                else if (HistoOfList[num1].LLM == null) {
                                    if (HistoOfList[num1].HLM != null) {
                                        num3 = list2.Where(v => (double)v > (double)Convert.ToSingle(HistoOfList[num1].HLM)).Count<float>();
                                        num4 = (list2.Count - num3) * 100 / (double)list2.Count;
                                        str2 = str3;
                                    }
                                    else {
                                        num3 = 0;
                                        num4 = 100.0;
                                        str2 = StringTable.StringTable.Lookup(9436);
                                    }
                                }
                                else {
                                    num3 = list2.Where(v => (double)v < (double)Convert.ToSingle(HistoOfList[num1].LLM) | (double)v > (double)Convert.ToSingle(HistoOfList[num1].HLM)).Count<float>();
                                    num4 = (list2.Count - num3) * 100 / (double)list2.Count;
                                    if ((double)stdevOfList > 0.0)
                                        str2 = (((float)HistoOfList[num1].HLM - (float)HistoOfList[num1].LLM) / (6f * stdevOfList)).ToString("#0.0000");
                                }
                            }
                            // These statistics are assigned only when at least one numeric value
                            // exists; otherwise the Histo keeps its default Mean, Stdev, Min, Max,
                            // CPK and Median.
                            HistoOfList[num1].Mean = num7;
                            HistoOfList[num1].Stdev = stdevOfList;
                            HistoOfList[num1].Min = num5;
                            HistoOfList[num1].Max = num6;
                            HistoOfList[num1].CPK = obj;
                            HistoOfList[num1].Median = num8;
                        }
                        // Number is the 1-based position within the filtered numeric list, not the
                        // source row index, so skipped non-numeric rows leave no gaps: three kept
                        // values get 1, 2 and 3.
                        System.Data.DataTable dataTable = new System.Data.DataTable();
                        dataTable.Columns.Add("Number", typeof(int));
                        dataTable.Columns.Add("Result", typeof(float));
                        for (int index = 0; index < list2.Count; ++index) {
                            System.Data.DataRow row = dataTable.NewRow();
                            row["Number"] = index + 1;
                            row["Result"] = list2[index];
                            dataTable.Rows.Add(row);
                        }
                        dataTable.TableName = HistoOfList[num1].Title;
                        HistoOfList[num1].HistoData = dataTable;
                        ++num1;
                    }
                }
            }
            else {
                // Reached when GetGrpValues returns no values at all, which is reported as an
                // unset separator column.
                hasError = true;
                errorMessage = RunChartSeparator + " column is null. Please set it in C&RR.";
            }
            return HistoOfList;
        }

        /// <summary>
        /// Builds per-test, per-group Histos for every row of HistoTestsTables.Tables[TableIndex].
        /// Each test's groups sit together in the array. Values are scaled by the test's PowX
        /// exponent and limits by their own exponents before the statistics and CPK are derived.
        /// </summary>
        public Histo[] GetScatterPlotReport(int TableIndex, bool ShowLimits) {
            Histo[] HistoArray = null;
            int num = GetGrpValues(GroupSeparator).Length;
            if (GroupSeparator.Trim() == "")
                num = 1;
            // Sized as group count times test count. For example, 3 groups and 4 tests give 12
            // slots, filled in the order test 0 groups 0 to 2, then test 1 groups 0 to 2, and so
            // on.
            HistoArray = new Histo[num* HistoTestsTables.Tables[TableIndex].Rows.Count];
            int index1 = 0;
            for (int index2 = 0; index2 < num* HistoTestsTables.Tables[TableIndex].Rows.Count; ++index2)
                HistoArray[index2] = new Histo();
            for (int TestRowIndex = 0; TestRowIndex < HistoTestsTables.Tables[TableIndex].Rows.Count; ++TestRowIndex) {
                System.Data.DataRow dr = HistoTestsTables.Tables[TableIndex].Rows[TestRowIndex];
                string str1 = "__TestId__" + dr[StringTable.StringTable.Lookup(506)].ToString();
                // The same result table serves every test; each test reads its own "__TestId__"
                // column.
                System.Data.DataTable dataTable = ResultDataTables.Tables[TableIndex];
                if (dataTable.Rows.Count > 0) {
                    // Walks backwards so that removing a row does not shift rows still to be
                    // visited. Only parsable infinite values are removed, and the removal changes
                    // the shared ResultDataTables table for later tests and calls.
                    for (int index2 = dataTable.Rows.Count - 1; index2 >= 0; --index2) {
                        float Value;
                        if (!float.TryParse(dataTable.Rows[index2][str1].ToString(), out Value))
                            continue;
                        if (float.IsInfinity(Value))
                            dataTable.Rows.Remove(dataTable.Rows[index2]);
                    }
                    string[] strArray = GetGrpValues(GroupSeparator);
                    if (GroupSeparator.Trim() == "")
                        strArray = new string[] { "" };
                    foreach (string Grp in strArray) {
                        HistoArray[index1].Title = GroupSeparator + StringTable.StringTable.Lookup(16296) + Grp + " Vs. " + dr[StringTable.StringTable.Lookup(506)].ToString() + StringTable.StringTable.Lookup(16296) + dr[StringTable.StringTable.Lookup(526)].ToString();
                        // The test-info row supplies units, limits and their power-of-ten
                        // exponents. If no row matches, the exponents stay 0, so values are not
                        // scaled and the limits stay unset.
                        System.Data.DataRow[] rows = TestInfoTables.Tables[TableIndex].Select("TestID = " + dr[StringTable.StringTable.Lookup(506)].ToString(), "");
                        sbyte num2 = 0;
                        sbyte num3 = 0;
                        sbyte num4 = 0;
                        object obj1 = null;
                        object obj2 = null;
                        if (rows.Length != 0) {
                            try {
                                // PowX scales the measured values; for example, PowX -3 turns a
                                // raw 5 into 0.005, and ApplyUnitPrefix receives the same exponent
                                // for the unit text.
                                num2 = sbyte.Parse(rows[0]["PowX"].ToString());
                                HistoArray[index1].Unit = ApplyUnitPrefix(rows[0]["UnitX"].ToString(), num2);
                                if (rows[0]["PowLCLx"].ToString() != "" && rows[0]["LCLx"].ToString() != "") {
                                    num3 = sbyte.Parse(rows[0]["PowLCLx"].ToString());
                                    // Limits are stored already scaled by their own exponents, so
                                    // LCLx 2 with PowLCLx -3 gives 0.002. obj1 and obj2 keep the
                                    // raw cell values and mark that a limit exists.
                                    HistoArray[index1].LLM = (float)(float.Parse(rows[0]["LCLx"].ToString()) * Math.Pow(10.0, num3));
                                    obj2 = rows[0]["LCLx"];
                                }
                                if (rows[0]["PowUCLx"].ToString() != "" && rows[0]["UCLx"].ToString() != "") {
                                    num4 = sbyte.Parse(rows[0]["PowUCLx"].ToString());
                                    HistoArray[index1].HLM = (float)(float.Parse(rows[0]["UCLx"].ToString()) * Math.Pow(10.0, num4));
                                    obj1 = rows[0]["UCLx"];
                                }
                            }
                            catch (Exception) {
                                // A malformed exponent or limit stops reading the remaining fields
                                // but not the report. Fields parsed before the failure are kept,
                                // and only errorMessage records the problem.
                                errorMessage = GetMessage(9);
                            }
                        }
                        string filters = GetFilters(GroupSeparator, Grp);
                        CheckKeyState();
                        if (GroupSeparator.Trim() == "")
                            filters = "";
                        if (dataTable.Rows.Count > 0) {
                            // DataTable.Compute aggregates only the rows matching the group
                            // filter. With no matching non-null values it yields DBNull, whose
                            // text is empty, so the matching Histo field is not assigned.
                            string str2 = dataTable.Compute("Avg(" + str1 + ")", filters).ToString();
                            string str3 = dataTable.Compute("StDev(" + str1 + ")", filters).ToString();
                            string str4 = dataTable.Compute("Min(" + str1 + ")", filters).ToString();
                            string str5 = dataTable.Compute("Max(" + str1 + ")", filters).ToString();
                            if (str2 != "")
                                HistoArray[index1].Mean = float.Parse(str2);
                            if (str3 != "")
                                HistoArray[index1].Stdev = float.Parse(str3);
                            if (str4 != "")
                                HistoArray[index1].Min = float.Parse(str4);
                            if (str5 != "")
                                HistoArray[index1].Max = float.Parse(str5);
                            float Hlm = (float)HistoArray[index1].Max;
                            float Llm = (float)HistoArray[index1].Min;
                            // Statistics are computed on raw values and then multiplied by 10^PowX
                            // so they match the scaled limits. Standard deviation scales linearly
                            // too: a raw stdev of 2 with PowX -3 becomes 0.002.
                            HistoArray[index1].Mean = (float)((double)(float)HistoArray[index1].Mean * Math.Pow(10.0, num2));
                            HistoArray[index1].Min = (float)((double)(float)HistoArray[index1].Min * Math.Pow(10.0, num2));
                            if (HistoArray[index1].Stdev != null)
                                HistoArray[index1].Stdev = (float)((double)(float)HistoArray[index1].Stdev * Math.Pow(10.0, num2));
                            HistoArray[index1].Max = (float)((double)(float)HistoArray[index1].Max * Math.Pow(10.0, num2));
                            float num5 = 0.0f;
                            float num6 = 0.0f;
                            string str6 = StringTable.StringTable.Lookup(9436);
                            string str7 = StringTable.StringTable.Lookup(9436);
                            // Applies the same rule as ComputeCpk to the scaled values. Each
                            // present limit gives a one-sided index, (HLM − Mean)/(3·Stdev) or
                            // (Mean − LLM)/(3·Stdev), and the smaller one becomes CPK. Without a
                            // positive Stdev, CPK is left unset.
                            if (HistoArray[index1].Stdev != null && (double)(float)HistoArray[index1].Stdev > 0.0) {
                                if (obj1 != null) {
                                    // The placeholder string from the lookup marks a side as not
                                    // computed; a side is computed only when its raw limit cell
                                    // was read.
                                    num6 = ((float)HistoArray[index1].HLM - (float)HistoArray[index1].Mean) / (3f * (float)HistoArray[index1].Stdev);
                                    str7 = num6.ToString();
                                }
                                if (obj2 != null) {
                                    num5 = ((float)HistoArray[index1].Mean - (float)HistoArray[index1].LLM) / (3f * (float)HistoArray[index1].Stdev);
                                    str6 = num5.ToString();
                                }
                                if (str7 == StringTable.StringTable.Lookup(9436)) {
                                    if (str6 != StringTable.StringTable.Lookup(9436))
                                        HistoArray[index1].CPK = num5;
                                }
                                else if (str6 == StringTable.StringTable.Lookup(9436)) {
                                    if (str7 != StringTable.StringTable.Lookup(9436))
                                        HistoArray[index1].CPK = num6;
                                }
                                else if ((double)num6 < (double)num5)
                                    HistoArray[index1].CPK = num6;
                                else
                                    HistoArray[index1].CPK = num5;
                            }
                            if (ShowLimits) {
                                if (obj1 != null) {
                                    float num7 = float.Parse(obj1.ToString());
                                    if ((double)num7 > (double)Hlm)
                                        Hlm = (float)num7;
                                }
                                if (obj2 != null) {
                                    float num7 = float.Parse(obj2.ToString());
                                    if ((double)num7 < (double)Llm)
                                        Llm = (float)num7;
                                }
                            }
                        }

                        System.Data.DataTable dataTable1 = new System.Data.DataTable();
                        dataTable1.Columns.Add("Number", typeof(int));
                        dataTable1.Columns.Add("Result", typeof(float));
                        // Points come from every row of the result table that has a value for this
                        // test, scaled by 10^PowX; the group filter shapes only the statistics
                        // above. The source table must have a Number column.
                        foreach (System.Data.DataRow row in dataTable.Rows)
                            if (row[str1] != DBNull.Value)
                                dataTable1.Rows.Add(row["Number"], (float)row[str1] * Math.Pow(10.0, num2));

                        dataTable1.TableName = HistoArray[index1].Title;
                        HistoArray[index1].HistoData = dataTable1;
                        // index1 advances once per group and keeps counting across tests.
                        ++index1;
                    }
                }
            }
            return HistoArray;
        }

        /// <summary>
        /// Pairs two tests for an X/Y scatter plot per group: the first TestsTable row gives the X
        /// axis and the second the Y axis. Any other row count, or an empty RawDataTable, returns
        /// Histos without data; finding no groups returns null with hasError set.
        /// </summary>
        public Histo[] GetScatterPlotReport(System.Data.DataTable RawDataTable, System.Data.DataTable TestsTable, int TableIndex) {
            hasError = false;
            errorMessage = "";
            Histo[] histoArray = null;
            int num = GetGrpValues(GroupSeparator).Length;
            if (num > 0) {
                if (GroupSeparator.Trim() == "")
                    num = 1;
                histoArray = new Histo[num];
                int index1 = 0;
                for (int index2 = 0; index2 < num; ++index2)
                    histoArray[index2] = new Histo();
                if (TestsTable.Rows.Count == 2) {
                    System.Data.DataTable dataTable = RawDataTable;
                    if (dataTable.Rows.Count > 0) {
                        string str1 = "__TestId__" + TestsTable.Rows[0]["TestID"].ToString();
                        string str2 = "__TestId__" + TestsTable.Rows[1]["TestID"].ToString();
                        string str3 = TestsTable.Rows[0][StringTable.StringTable.Lookup(526)].ToString();
                        string str4 = TestsTable.Rows[1][StringTable.StringTable.Lookup(526)].ToString();
                        string[] strArray = GetGrpValues(GroupSeparator);
                        if (GroupSeparator.Trim() == "")
                            strArray = new string[] { "" };
                        foreach (string grp in strArray) {
                            // The title uses the generated column names of both tests, while
                            // TitleX and TitleY take a test-info column from each TestsTable row.
                            histoArray[index1].Title = "( " + str1 + " Vs " + str2 + " ) - " + GroupSeparator + StringTable.StringTable.Lookup(16296) + grp + ")";
                            histoArray[index1].TitleY = str4;
                            histoArray[index1].TitleX = str3;
                            // Each axis gets its own exponent: num2 from the first test scales X
                            // and num3 from the second scales Y. UnitX belongs to the first test
                            // and Unit to the second.
                            System.Data.DataRow[] rows1 = this.TestInfoTables.Tables[TableIndex].Select("TestID = " + TestsTable.Rows[0]["TestID"].ToString(), "");
                            sbyte num2 = 0;
                            if (rows1.Length != 0) {
                                try {
                                    num2 = sbyte.Parse(rows1[0]["PowX"].ToString());
                                    histoArray[index1].UnitX = this.ApplyUnitPrefix(rows1[0]["UnitX"].ToString(), num2);
                                }
                                catch (Exception) {
                                    this.errorMessage = this.GetMessage(9);
                                }
                            }
                            System.Data.DataRow[] rows2 = this.TestInfoTables.Tables[TableIndex].Select("TestID = " + TestsTable.Rows[1]["TestID"].ToString(), "");
                            sbyte num3 = 0;
                            if (rows2.Length != 0) {
                                try {
                                    num3 = sbyte.Parse(rows2[0]["PowX"].ToString());
                                    histoArray[index1].Unit = this.ApplyUnitPrefix(rows2[0]["UnitX"].ToString(), num3);
                                }
                                catch (Exception) {
                                    this.errorMessage = this.GetMessage(9);
                                }
                            }
                            string filters = this.GetFilters(this.GroupSeparator, grp);
                            this.CheckKeyState();
                            if (this.GroupSeparator.Trim() == "")
                                filters = "";
                            // Text from lookups is joined around the two column names and appended
                            // to any group filter, so one Select expression carries both.
                            if (filters == "") {
                                filters = str1 + StringTable.StringTable.Lookup(17532) + str2 + StringTable.StringTable.Lookup(17438);
                            }
                            else {
                                filters = filters + StringTable.StringTable.Lookup(17466) + str1 + StringTable.StringTable.Lookup(17532) + str2 + StringTable.StringTable.Lookup(17438);
                            }
                            // Rows are sorted by the X column in ascending order, and the
                            // selection is copied so that Compute runs on it alone.
                            System.Data.DataRow[] rows3 = dataTable.Select(filters, str1);
                            if (rows3.Length != 0) {
                                System.Data.DataTable table = rows3.CopyToDataTable<System.Data.DataRow>();
                                // Min and Max are taken on the Y column only and then scaled by
                                // 10^num3.
                                string str6 = table.Compute("Min(" + str2 + ")", filters).ToString();
                                string str7 = table.Compute("Max(" + str2 + ")", filters).ToString();
                                if (str6 != "")
                                    histoArray[index1].Min = float.Parse(str6);
                                if (str7 != "")
                                    histoArray[index1].Max = float.Parse(str7);
                                float Hlm = (float)histoArray[index1].Max;
                                float Llm = (float)histoArray[index1].Min;
                                histoArray[index1].Min = (float)((double)(float)histoArray[index1].Min * Math.Pow(10.0, num3));
                                histoArray[index1].Max = (float)((double)(float)histoArray[index1].Max * Math.Pow(10.0, num3));
                                System.Data.DataTable dataTable1 = new System.Data.DataTable();
                                dataTable1.Columns.Add(str1, typeof(float));
                                dataTable1.Columns.Add(str2, typeof(float));
                                // Each point scales X by 10^num2 and Y by 10^num3; for example,
                                // raw (4, 250) with exponents 0 and -3 gives (4, 0.25). Rows whose
                                // cells cannot be unboxed as float, such as nulls, throw inside
                                // the try and are dropped without notice.
                                foreach (System.Data.DataRow row in rows3) {
                                    try {
                                        dataTable1.Rows.Add((float)row[str1] * Math.Pow(10.0, num2), (float)row[str2] * Math.Pow(10.0, num3));
                                    }
                                    catch (Exception) {
                                    }
                                }
                                dataTable1.TableName = histoArray[index1].Title;
                                histoArray[index1].HistoData = dataTable1;
                            }
                            // The index advances even when no rows matched, which leaves that
                            // group's Histo with a title but no HistoData.
                            ++index1;
                        }
                    }
                }
            }
            else {
                // Reached when GetGrpValues returns no values, which is reported as an unset group
                // separator column.
                hasError = true;
                errorMessage = GroupSeparator + " column is null. Please set it in C&RR.";
            }
            return histoArray;
        }

        /// <summary>
        /// Counts unordered pairs of distinct indexes below n, which equals n(n−1)/2: n = 4 gives
        /// 6, and zero, one or a negative n gives 0. The nested loop makes the cost grow with the
        /// square of n.
        /// </summary>
        int CountPairs(int n)
        {
            int r = 0;
            for (int i = 0; i < n; i++)
            {
                for (int j = i + 1; j < n; j++)
                {
                    r++;
                }
            }
            return r;
        }

        /// <summary>
        /// Returns the smaller of the one-sided capability indexes for the limits present, boxed as
        /// float. It returns null when Stdev is null or not positive, or when neither limit has
        /// text. Every argument is read through its text, so boxed numbers and strings both work;
        /// Mean must be non-null whenever a limit is used.
        /// </summary>
        private object ComputeCpk(object Hlm, object Llm, object Mean, object Stdev) {
            float num1 = 0.0f;
            float num2 = 0.0f;
            // Starting both sides at the looked-up placeholder lets the checks below tell whether
            // a side was computed.
            string CpkL = StringTable.StringTable.Lookup(9436);
            string CpkH = StringTable.StringTable.Lookup(9436);
            object obj = null;
            if (Stdev != null && (double)float.Parse(Stdev.ToString()) > 0.0) {
                if (Hlm != null && !(Hlm.ToString() == "")) {
                    // For example, Hlm 10, Mean 7 and Stdev 1 give (10 − 7)/(3·1) = 1; with Llm 2
                    // the low side is (7 − 2)/3 ≈ 1.667, so 1 is returned.
                    num2 = (float.Parse(Hlm.ToString()) - float.Parse(Mean.ToString())) / (3f * float.Parse(Stdev.ToString()));
                    CpkH = num2.ToString();
                }
                if (Llm != null && !(Llm.ToString() == "")) {
                    num1 = (float.Parse(Mean.ToString()) - float.Parse(Llm.ToString())) / (3f * float.Parse(Stdev.ToString()));
                    CpkL = num1.ToString();
                }
                // With only one side computed, that side is returned. With both, the smaller is
                // returned, and a tie returns the low side.
                if (CpkH == StringTable.StringTable.Lookup(9436)) {
                    if (CpkL != StringTable.StringTable.Lookup(9436))
                        obj = num1;
                }
                else if (CpkL == StringTable.StringTable.Lookup(9436)) {
                    if (CpkH != StringTable.StringTable.Lookup(9436))
                        obj = num2;
                }
                else if ((double)num2 < (double)num1)
                    obj = num2;
                else
                    obj = num1;
            }
            return obj;
        }
    }
}
