/*
 * Builds Pareto chart data for the Datalet control. CreateTestsPareto ranks tests by fail count,
 * and CreateBinsPareto ranks the bins of one BinType by count, each as a percentage of a good-part
 * total. Both run once for each value of the group column (TestGroupColumn or BinGroupColumn),
 * using GetGrpValues and GetFilters, or once over all data when that column is empty, and add one
 * DataTable per group to the returned DataSet. The total comes from PartCountTable's GoodBinCount,
 * or from BinInfoTable's GOOD BinCount when that is empty; counts come from TestCountTable or
 * BinInfoTable and are merged, summed per number and sorted by Percentage descending. Most paths
 * that skip a group record a message in the shared errorMessage field. GetHistoCntFilter and
 * GetHistoCount build a range filter and sum a column under it for histogram bars.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Globalization;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using MathNet.Numerics.Statistics;
using MathNet.Numerics.LinearAlgebra.Double.Solvers;
using System.Linq;


namespace Ixranix
{
    public partial class Datalet : System.Windows.Forms.Control
    {
        //For Pareto Chart Calculation

        public DataSet CreateTestsPareto(int TestsCnt, string TestType)
        {
            //Initial DataSet Name
            DataSet tmpDataSet = new DataSet("TestsParetoCharts");

            // TestsCnt above 0 keeps only that many of the highest-percentage tests per table, and
            // 0 or less keeps all of them. An empty TestType adds no extra BinType condition. An
            // empty GrpValues array sends control to the single all-data branch further down.
            string[] GrpValues = null;
            if (TestGroupColumn != "")
            { GrpValues = GetGrpValues(TestGroupColumn); }
            else
                GrpValues = new string[] { };

            // Each group value gets its own pass and, when its total is usable, its own table
            // named TPTable_<column>;<value>.
            if (GrpValues.Length > 0)
            {
                for (int i = 0; i < GrpValues.Length; i++)
                {
                    //filter
                    string tmpFilter = GetFilters(TestGroupColumn, GrpValues[i]);
                    //
                    if (TestGroupColumn == "PartID")
                    {
                        // Grouping by PartID counts only GOOD rows toward the total. Any other
                        // column counts GOOD and RETEST rows, so a group filter F becomes F and
                        // BinType in ('GOOD','RETEST').
                        if (tmpFilter != "")
                            tmpFilter = tmpFilter + " and " + "BinType= " + "'GOOD'";
                        else
                            tmpFilter = "BinType= " + "'GOOD'";
                    }
                    else
                    {
                        if (tmpFilter != "")
                            tmpFilter = tmpFilter + " and " + "BinType in (" + "'GOOD'" + "," + "'RETEST'" + ")";
                        else
                            tmpFilter = tmpFilter + "BinType in (" + "'GOOD'" + "," + "'RETEST'" + ")"; ;
                    }


                    // A sum over no matching rows returns DBNull, whose string form is empty. That
                    // empty string is the signal to fall back to BinInfoTable.
                    string BinCnt = PartCountTable.Compute("sum(GoodBinCount)", tmpFilter).ToString();

                    if (BinCnt == "")
                    {
                        // Adding BinType='GOOD' to a filter that already allows GOOD or RETEST
                        // narrows the fallback sum to GOOD rows only.
                        BinCnt = BinInfoTable.Compute("sum(BinCount)", tmpFilter + " and  BinType='GOOD'").ToString();
                    }


                    if (BinCnt != "")
                    {
                        String DenominatorStr = BinCnt;
                        float Denominator = float.Parse(DenominatorStr);
                        // A zero total would make every percentage infinite, so the group is
                        // skipped and a message is recorded.
                        if (Denominator != 0)
                        {
                            //
                            System.Data.DataTable tmpTable = CreateTestParetoTable("TPTable_" + TestGroupColumn + ";" + GrpValues[i]);
                            //
                            if (TestType != "")
                            {
                                // tmpFilter is extended only after the total has been computed.
                                // The total therefore keeps the GOOD/RETEST condition, while the
                                // rows read below must also match BinType equal to TestType.
                                if (tmpFilter != "")
                                {
                                    tmpFilter = tmpFilter + " and " + "BinType='" + TestType + "'";
                                }
                                else
                                {
                                    tmpFilter = "BinType= '" + TestType + "'";
                                }
                            }
                            //
                            DataRow[] drs = TestCountTable.Select(tmpFilter, "TestNum");
                            // Rows come back sorted by TestNum, and the merge step's output is
                            // then walked as runs of equal TestNum.
                            if (drs.Length > 0)
                            {
                                DataTable s1dataTable = drs.CopyToDataTable();
                                DataTable s2sortedDataTable = MergeDuplicateBinCounts(s1dataTable);
                                //Test data aggregation
                                uint SUMTestNum = 0;
                                string TestName = "";
                                uint TestFailCnt = 0;
                                for (int rowcnt = 0; rowcnt < s2sortedDataTable.Rows.Count; rowcnt++)
                                {
                                    uint tmpTestNum = uint.Parse(s2sortedDataTable.Rows[rowcnt]["TestNum"].ToString());
                                    string tmpTestName = s2sortedDataTable.Rows[rowcnt]["TestName"].ToString();
                                    uint tmpBinCount = uint.Parse(s2sortedDataTable.Rows[rowcnt]["FailCount"].ToString());

                                    // Rows with the same TestNum as the current run add to
                                    // TestFailCnt. A new TestNum first writes the finished run and
                                    // then starts a new one. With a total of 200, rows
                                    // (10,3),(10,2),(12,4) give test 10 at 2.5 and test 12 at 2.
                                    if (tmpTestNum == SUMTestNum)
                                    {
                                        TestFailCnt = TestFailCnt + tmpBinCount;
                                    }
                                    else
                                    {
                                        // SUMTestNum 0 means no run has started yet. Fail counts
                                        // for a TestNum of 0 are therefore summed but never
                                        // written as a row.
                                        if (SUMTestNum != 0)
                                        {
                                            // Dividing by the float Denominator makes this float
                                            // division, so 5 fails over 200 gives 0.025 * 100 =
                                            // 2.5 rather than 0.
                                            float Def = ((TestFailCnt / Denominator) * 100);
                                            // Values go in the column order TestNum, TestName,
                                            // Percentage. The TestName column carries the text
                                            // num;name, for example 12;<name>.
                                            tmpTable.Rows.Add(SUMTestNum, SUMTestNum.ToString() + ";" + TestName, Def);
                                        }
                                        SUMTestNum = tmpTestNum;
                                        TestName = tmpTestName;
                                        TestFailCnt = tmpBinCount;
                                    }
                                }   //#End For int rowcnt

                                // The last run has no following TestNum to trigger its write, so
                                // it is written here.
                                if (SUMTestNum != 0)
                                {
                                    float Def = ((TestFailCnt / Denominator) * 100);
                                    tmpTable.Rows.Add(SUMTestNum, SUMTestNum.ToString() + ";" + TestName, Def);
                                }
                            }   //#Edn If drs

                            DataRow[] dr;

                            // The empty filter selects every row. Sorting by Percentage DESC puts
                            // the largest contributors first, which is the order a Pareto chart
                            // needs.
                            dr = tmpTable.Select("", "Percentage DESC");

                            // A positive TestsCnt copies the first TestsCnt sorted rows into a
                            // fresh table with the same name. If fewer rows exist, all of them are
                            // kept.
                            if (TestsCnt > 0)
                            {
                                //Select only TestsCnt
                                DataTable HTmpDataTable = CreateTestParetoTable("TPTable_" + TestGroupColumn + ";" + GrpValues[i]);

                                for (int P_i = 0; P_i < TestsCnt; P_i++)
                                {
                                    if (P_i < dr.Length)
                                    {
                                        HTmpDataTable.Rows.Add(dr[P_i]["TestNum"], dr[P_i]["TestName"], dr[P_i]["Percentage"]);
                                    }
                                }
                                tmpTable = HTmpDataTable;
                            }
                            else if (dr.Length > 0)
                            {   //Select All Data
                                // CopyToDataTable throws on an empty array, hence the Length
                                // check. With no rows, the empty tmpTable is added unchanged.
                                tmpTable = dr.CopyToDataTable();
                            }
                            // Tables in one DataSet need distinct names, so each group value must
                            // yield a distinct TPTable_ name.
                            tmpDataSet.Tables.Add(tmpTable);
                        }
                        else
                            errorMessage = "No data.";
                    }
                    else
                        errorMessage = "No data.";

                }   //Next i
            }   //#End If tpSprtr
            else
            {
                //tmpFilter
                string tmpFilter = "BinType in (" + "'GOOD'" + "," + "'RETEST'" + ")";


                // Without a group column, the total always uses GOOD and RETEST rows with no
                // PartID special case, and the single table is named TPTable_ALL.
                string BinCnt = PartCountTable.Compute("sum(GoodBinCount)", tmpFilter).ToString();

                if (BinCnt == "")
                {
                    BinCnt = BinInfoTable.Compute("sum(BinCount)", tmpFilter + " and  BinType='GOOD'").ToString();
                }

                if (BinCnt != "")
                {
                    String DenominatorStr = BinCnt;
                    float Denominator = float.Parse(DenominatorStr);
                    if (Denominator != 0)
                    {
                        //
                        System.Data.DataTable tmpTable = CreateTestParetoTable("TPTable_ALL");
                        //
                        //Add to filter BinGrp
                        string BinGrpFilterStr = tmpFilter;
                        //
                        if (TestType != "")
                        {
                            // BinGrpFilterStr starts from the non-empty GOOD/RETEST filter, so
                            // only this first arm can run.
                            if (BinGrpFilterStr != "")
                            {
                                BinGrpFilterStr = BinGrpFilterStr + " and " + "BinType='" + TestType + "'";
                            }
                            else
                            {
                                BinGrpFilterStr = "BinType= '" + TestType + "'";
                            }
                        }

                        DataRow[] drs = TestCountTable.Select(BinGrpFilterStr, "TestNum");
                        if (drs.Length > 0)
                        {
                            DataTable s1dataTable = drs.CopyToDataTable();
                            DataTable s2sortedDataTable = MergeDuplicateBinCounts(s1dataTable);
                            //Test data aggregation
                            uint SUMTestNum = 0;
                            string TestName = "";
                            uint TestFailCnt = 0;
                            for (int rowcnt = 0; rowcnt < s2sortedDataTable.Rows.Count; rowcnt++)
                            {
                                uint tmpTestNum = uint.Parse(s2sortedDataTable.Rows[rowcnt]["TestNum"].ToString());
                                string tmpTestName = s2sortedDataTable.Rows[rowcnt]["TestName"].ToString();
                                uint tmpBinCount = uint.Parse(s2sortedDataTable.Rows[rowcnt]["FailCount"].ToString());

                                // This uses the same run aggregation as the grouped branch: equal
                                // TestNum values add up, and a new TestNum writes the previous
                                // run. TestNum 0 is again the no-run marker.
                                if (tmpTestNum == SUMTestNum)
                                {
                                    TestFailCnt = TestFailCnt + tmpBinCount;
                                }
                                else
                                {
                                    if (SUMTestNum != 0)
                                    {
                                        float Def = ((TestFailCnt / Denominator) * 100);
                                        tmpTable.Rows.Add(SUMTestNum, SUMTestNum.ToString() + ";" + TestName, Def);
                                    }
                                    SUMTestNum = tmpTestNum;
                                    TestName = tmpTestName;
                                    TestFailCnt = tmpBinCount;
                                }
                            }   //#End For int rowcnt

                            // This writes the final run, which no later TestNum would otherwise
                            // write.
                            if (SUMTestNum != 0)
                            {
                                float Def = ((TestFailCnt / Denominator) * 100);
                                tmpTable.Rows.Add(SUMTestNum, SUMTestNum.ToString() + ";" + TestName, Def);
                            }
                        }   //#End If drs.length

                        DataRow[] dr;

                        dr = tmpTable.Select("", "Percentage DESC");

                        // The top-N rule matches the grouped branch. When TestsCnt is 0 or less
                        // and rows exist, all sorted rows are copied.
                        if (TestsCnt > 0)
                        {
                            //Select only TestsCnt
                            DataTable HTmpDataTable = CreateTestParetoTable("TPTable_ALL");

                            for (int P_i = 0; P_i < TestsCnt; P_i++)
                            {
                                if (P_i < dr.Length)
                                {
                                    HTmpDataTable.Rows.Add(dr[P_i]["TestNum"], dr[P_i]["TestName"], dr[P_i]["Percentage"]);
                                }
                            }
                            tmpTable = HTmpDataTable;
                        }
                        else if (dr.Length > 0)
                        {   //Select All Data
                            tmpTable = dr.CopyToDataTable();
                        }
                        tmpDataSet.Tables.Add(tmpTable);
                    }
                    else
                        errorMessage = GetMessage(8);
                }

                else
                    errorMessage = GetMessage(8);
            }

            // The DataSet holds no tables when every group was skipped. errorMessage then keeps
            // the last message set.
            return tmpDataSet;
        }

        /// <summary>
        /// Column order must match the positional Rows.Add calls above: TestNum (uint), TestName
        /// (string), Percentage (float). Percentage is the sort key for the Pareto order.
        /// </summary>
        private DataTable CreateTestParetoTable(string DataTableName)
        {
            DataTable tmpDataTable = new DataTable(DataTableName);
            tmpDataTable.Columns.Add("TestNum", typeof(uint));
            tmpDataTable.Columns.Add("TestName", typeof(string));
            tmpDataTable.Columns.Add("Percentage", typeof(float));

            return tmpDataTable;

        }   //#End def TPDataSet

        /// <summary>
        /// Ranks bins whose BinType equals the BinType argument by count, as a percentage of the
        /// good-part total. TopNum caps how many sorted, merged rows are read per table. A TopNum
        /// of 0 or less reads none, which still adds an empty table.
        /// </summary>
        public DataSet CreateBinsPareto(string BinType, int TopNum)
        {
            //Initial DataSet Name
            DataSet tmpDataSet = new DataSet(BinType + "ParetoCharts");
            //Grouped Condition

            string[] GrpValues = null;
            // An empty BinGroupColumn sends control to the all-data branch, which builds one table
            // named TPTable_<BinType>_ALL.
            if (BinGroupColumn != "")
            { GrpValues = GetGrpValues(BinGroupColumn); }
            else
                GrpValues = new string[] { };

            if (GrpValues.Length > 0)
            {
                for (int i = 0; i < GrpValues.Length; i++)
                {
                    //filter
                    string tmpFilter = GetFilters(BinGroupColumn, GrpValues[i]);

                    if (BinGroupColumn == "PartID")
                    {
                        if (tmpFilter != "")
                            tmpFilter = tmpFilter + " and " + "BinType= " + "'GOOD'";
                        else
                            tmpFilter = "BinType= " + "'GOOD'";
                    }
                    else
                    {
                        if (tmpFilter != "")
                            tmpFilter = tmpFilter + " and " + "BinType in (" + "'GOOD'" + "," + "'RETEST'" + ")";
                        else
                            tmpFilter = tmpFilter + "BinType in (" + "'GOOD'" + "," + "'RETEST'" + ")"; ;
                    }



                    // The total is found exactly as for tests: GoodBinCount from PartCountTable
                    // first, then GOOD BinCount from BinInfoTable when that sum is empty.
                    string BinCnt = PartCountTable.Compute("sum(GoodBinCount)", tmpFilter).ToString();

                    if (BinCnt == "")
                    {
                        BinCnt = BinInfoTable.Compute("sum(BinCount)", tmpFilter + " and  BinType='GOOD'").ToString();
                    }


                    //Add to filter BinType
                    string GrpFilter = GetFilters(BinGroupColumn, GrpValues[i]);
                    // The total's filter is now replaced. Bin rows are picked by the group filter
                    // plus BinType equal to the argument, dropping the GOOD/RETEST condition.
                    if (GrpFilter != "")
                        tmpFilter = GrpFilter + " and " + "BinType=  '" + BinType + "'";
                    else
                        tmpFilter = "BinType=  '" + BinType + "'";

                    if (BinCnt != "")
                    {
                        String DenominatorStr = BinCnt;
                        float Denominator = float.Parse(DenominatorStr);
                        // A zero total skips the group without setting errorMessage or hasError.
                        if (Denominator != 0)
                        {
                            //
                            System.Data.DataTable tmpTable = CreateBinParetoTable("TPTable_" + BinType + "_" + BinGroupColumn + ";" + GrpValues[i]);
                            //


                            DataRow[] drs = BinInfoTable.Select(tmpFilter, "BinCount DESC");
                            // Rows arrive sorted by BinCount descending. The TopNum limit below
                            // counts these rows before runs of equal BinNum are combined.
                            if (drs.Length > 0)
                            {
                                DataTable s1dataTable = drs.CopyToDataTable();
                                DataTable s2sortedDataTable = MergeDuplicateBins(s1dataTable);
                                // -1 marks that no run has started. A BinNum of -1 is therefore
                                // summed but never written.
                                short SUMBinNum = -1;
                                string BinValue = "";
                                uint BinCount = 0;
                                // With a total of 400 and TopNum 2, rows (5,30),(5,10),(3,20) read
                                // only the first two. That gives one row for bin 5 at 40 / 400 *
                                // 100 = 10.
                                for (int q = 0; q < s2sortedDataTable.Rows.Count && q < TopNum; q++)
                                {
                                    short tmpBinNum = short.Parse(s2sortedDataTable.Rows[q]["BinNum"].ToString());
                                    string tmpBinValue = s2sortedDataTable.Rows[q]["BinValue"].ToString();
                                    uint tmpBinCount = uint.Parse(s2sortedDataTable.Rows[q]["BinCount"].ToString());

                                    if (tmpBinNum == SUMBinNum)
                                    {
                                        BinCount = BinCount + tmpBinCount;
                                    }
                                    else
                                    {
                                        if (SUMBinNum != -1)
                                        {
                                            float Def = ((BinCount / Denominator) * 100);
                                            // The label BinType;BinNum;BinValue goes into the
                                            // BinValue column. The bin number and value stay
                                            // readable after the table is re-sorted.
                                            tmpTable.Rows.Add(BinType + ";" + SUMBinNum.ToString() + ";" + BinValue, Def);
                                        }
                                        SUMBinNum = tmpBinNum;
                                        BinValue = tmpBinValue;
                                        BinCount = tmpBinCount;
                                    }
                                }   //Next int q

                                // This writes the last run, which has no following BinNum to
                                // trigger its write.
                                if (SUMBinNum != -1)
                                {
                                    float Def = ((BinCount / Denominator) * 100);
                                    tmpTable.Rows.Add(BinType + ";" + SUMBinNum.ToString() + ";" + BinValue, Def);
                                }
                                DataRow[] dr;
                                dr = tmpTable.Select("", "Percentage DESC");

                                // The descending-sorted rows are copied one by one into a fresh
                                // table with the same name, so the stored row order is already the
                                // Pareto order.
                                DataTable HTmpDataTable = CreateBinParetoTable("TPTable_" + BinType + "_" + BinGroupColumn + ";" + GrpValues[i]);
                                for (int P_i = 0; P_i < dr.Length; P_i++)
                                {
                                    HTmpDataTable.Rows.Add(dr[P_i]["BinValue"], dr[P_i]["Percentage"]);
                                }
                                tmpTable = HTmpDataTable;

                                tmpDataSet.Tables.Add(tmpTable);
                            }   //#End for if drs
                            else
                            {
                                // When the group has no rows of this BinType, both hasError and
                                // the message are set. An empty total only sets the message.
                                hasError = true;
                                errorMessage = GetMessage(8);
                            }

                        }   //#End denu
                    }
                    else
                        errorMessage = GetMessage(8);
                }   //#End for i
            }   //#End If tpSprtr
            else
            {
                //filter
                string tmpFilter = "";
                // tmpFilter starts empty, so only the else arms run. PartID gives BinType='GOOD',
                // and any other column gives GOOD or RETEST.
                if (BinGroupColumn == "PartID")
                {
                    if (tmpFilter != "")
                        tmpFilter = tmpFilter + " and " + "BinType= " + "'GOOD'";
                    else
                        tmpFilter = "BinType= " + "'GOOD'";
                }
                else
                {
                    if (tmpFilter != "")
                        tmpFilter = tmpFilter + " and " + "BinType in (" + "'GOOD'" + "," + "'RETEST'" + ")";
                    else
                        tmpFilter = tmpFilter + "BinType in (" + "'GOOD'" + "," + "'RETEST'" + ")"; ;
                }


                string BinCnt = PartCountTable.Compute("sum(GoodBinCount)", tmpFilter).ToString();

                if (BinCnt == "")
                {
                    BinCnt = BinInfoTable.Compute("sum(BinCount)", tmpFilter + " and  BinType='GOOD'").ToString();
                }

                //Add to filter BinType
                if (tmpFilter != "")
                    tmpFilter = "BinType=  '" + BinType + "'";
                else
                    tmpFilter = "BinType=  '" + BinType + "'";

                // Both arms above set the same value, so the bin rows here are selected on BinType
                // alone, across all data.
                if (BinCnt != "")
                {
                    String DenominatorStr = BinCnt;
                    float Denominator = float.Parse(DenominatorStr);
                    if (Denominator != 0)
                    {
                        System.Data.DataTable tmpTable = CreateBinParetoTable("TPTable_" + BinType + "_ALL");

                        DataRow[] drs = BinInfoTable.Select(tmpFilter, "BinCount DESC");
                        if (drs.Length > 0)
                        {
                            DataTable s1dataTable = drs.CopyToDataTable();
                            DataTable s2sortedDataTable = MergeDuplicateBins(s1dataTable);

                            short SUMBinNum = -1;
                            string BinValue = "";
                            uint BinCount = 0;
                            // The same TopNum cap and BinNum run summing are used as in the
                            // grouped branch, with -1 as the no-run marker.
                            for (int q = 0; q < s2sortedDataTable.Rows.Count && q < TopNum; q++)
                            {
                                short tmpBinNum = short.Parse(s2sortedDataTable.Rows[q]["BinNum"].ToString());
                                string tmpBinValue = s2sortedDataTable.Rows[q]["BinValue"].ToString();
                                uint tmpBinCount = uint.Parse(s2sortedDataTable.Rows[q]["BinCount"].ToString());

                                if (tmpBinNum == SUMBinNum)
                                {
                                    BinCount = BinCount + tmpBinCount;
                                }
                                else
                                {
                                    if (SUMBinNum != -1)
                                    {
                                        float Def = ((BinCount / Denominator) * 100);
                                        tmpTable.Rows.Add(BinType + ";" + SUMBinNum.ToString() + ";" + BinValue, Def);
                                    }
                                    SUMBinNum = tmpBinNum;
                                    BinValue = tmpBinValue;
                                    BinCount = tmpBinCount;
                                }
                            }   //Next int q

                            // This writes the final BinNum run after the loop ends.
                            if (SUMBinNum != -1)
                            {
                                float Def = ((BinCount / Denominator) * 100);
                                tmpTable.Rows.Add(BinType + ";" + SUMBinNum.ToString() + ";" + BinValue, Def);
                            }


                            DataRow[] dr;
                            // The rows are re-sorted by Percentage descending and copied into a
                            // fresh table, so the stored order matches the chart order.
                            dr = tmpTable.Select("", "Percentage DESC");
                            DataTable HTmpDataTable = CreateBinParetoTable("TPTable_" + BinType + "_ALL");
                            for (int P_i = 0; P_i < dr.Length; P_i++)
                            {
                                HTmpDataTable.Rows.Add(dr[P_i]["BinValue"], dr[P_i]["Percentage"]);
                            }
                            tmpTable = HTmpDataTable;

                            tmpDataSet.Tables.Add(tmpTable);
                        }   //#End if dr 
                        else
                        {
                            // When no bin rows of this BinType exist at all, hasError and the
                            // message are set and no table is added.
                            errorMessage = GetMessage(8);
                            hasError = true;
                        }
                    }
                }   //End DEN
                else
                    errorMessage = GetMessage(8);
            }

            // The DataSet is empty when the group was skipped. A zero total leaves no message in
            // that case.
            return tmpDataSet;
        }   //#End def BPDataSet

        /// <summary>
        /// Column order matches Rows.Add calls: the combined label string first, then the float
        /// Percentage.
        /// </summary>
        private DataTable CreateBinParetoTable(string DataTableName)
        {
            DataTable tmpDataTable = new DataTable(DataTableName);
            tmpDataTable.Columns.Add("BinValue", typeof(string));
            tmpDataTable.Columns.Add("Percentage", typeof(float));

            return tmpDataTable;
        }

        /// <summary>
        /// Builds a DataColumn expression for one histogram bar: TestNumber&gt;=DivLeft and
        /// TestNumber&lt;DivRight, then OrigFilter. The range is half-open, so a value equal to
        /// DivRight falls into the next bar. For example, T7 with 1.5, 2 and "" gives T7&gt;=1.5
        /// and T7&lt;2.
        /// </summary>
        public string GetHistoCntFilter(string TestNumber, float DivLeft, float DivRight, string OrigFilter)
        {
            string tmpFilter = "";
            // A float NaN stays NaN when widened to double. A NaN bound is left out, which leaves
            // that side of the bar open.
            if (!double.IsNaN(DivLeft))
            {
                // InvariantCulture keeps '.' as the decimal separator, which DataColumn
                // expressions need whatever the user's locale.
                tmpFilter = tmpFilter + TestNumber + ">=" + DivLeft.ToString(CultureInfo.InvariantCulture);
            }
            if (!double.IsNaN(DivRight))
            {
                if (tmpFilter != "")
                    tmpFilter = tmpFilter + " and " + TestNumber + "<" + DivRight.ToString(CultureInfo.InvariantCulture);
                else
                    tmpFilter = tmpFilter + TestNumber + "<" + DivRight.ToString(CultureInfo.InvariantCulture);
            }
            // OrigFilter is joined last with and, so an empty OrigFilter adds nothing. With both
            // bounds NaN, the result is OrigFilter alone.
            if (OrigFilter != "")
            {
                if (tmpFilter != "")
                    tmpFilter = tmpFilter + " and " + OrigFilter;
                else
                    tmpFilter += OrigFilter;
            }
            return tmpFilter;
        }   //#End GetHistoCntFilter

        /// <summary>
        /// Sums the column named TestNumber over the rows matching filter, typically a string built
        /// by GetHistoCntFilter.
        /// </summary>
        public float GetHistoCount(DataTable SrcTable, string TestNumber, string filter)
        {
            float tmpCount = 0;
            // No matching rows makes the sum DBNull, whose string is empty. The count then stays
            // 0.
            string tmpsum = SrcTable.Compute("Sum(" + TestNumber + ")", filter).ToString();
            if (tmpsum != "") tmpCount = (float)(float.Parse(tmpsum) * 1);
            return tmpCount;
        }   //#End GetHistoCount
    }
}
