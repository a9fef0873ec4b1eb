/*
 * Builds variability-chart data (per-group box-plot statistics and raw readings) from a raw
 * measurement table and test-item metadata. The first overload walks every test-item row. It drops
 * blank, 'NULL' and 'N A' readings and computes the item's overall max, min, mean, standard
 * deviation and Cpk. It then emits one Histo per group of GroupColumn2 that carries those overall
 * figures, the group's quartiles and a one-column copy of the group's values. The second overload
 * handles a single test item and can split by a second grouping column; it collects per-group
 * medians, quartiles and whisker tails in parallel lists and lays the groups' values side by side
 * in one table. Both overloads read the shared GroupColumn2 and SecondGroupColumn settings, call
 * GetGrpValues, GetFilters, GetStdevOfList and ComputeCpk, and clear hasError and errorMessage on
 * entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json;
using System.Data;
using NDF;
using System.Data.SqlClient;
using System.CodeDom.Compiler;
using MathNet.Numerics;

namespace Ixranix
{
    public partial class Datalet : System.Windows.Forms.Control
    {
        /// <summary>
        /// Returns one list per row of CurrentTestInfoTable, in the same order. Each list holds a
        /// Histo for every group that has matching rows, or a single empty Histo when the item has
        /// no usable readings. The result is null when GroupColumn2 is non-blank but GetGrpValues
        /// yields no groups.
        /// </summary>
        public List<Histo>[] GetVariabilityChart(System.Data.DataTable CurrentRawDataTable, System.Data.DataTable CurrentTestInfoTable, int CutOff)
        {
            hasError = false;
            errorMessage = "";
            List<Histo>[] Histos = null;

            string[] Grps = GetGrpValues(GroupColumn2);
            int GrpC = Grps.Length;
            // A blank GroupColumn2 collapses grouping to one pseudo-group "", so the group loop
            // below runs once over all rows.
            if (GroupColumn2.Trim() == "")
            {
                GrpC = 1;
                Grps = new string[] { "" };
            }
            if (GrpC > 0)
            {
                int TestItemC = CurrentTestInfoTable.Rows.Count;
                Histos = new List<Histo>[TestItemC];


                for (int y = 0; y < TestItemC; y++)
                {
                    Histos[y] = new List<Histo>();
                    // jack is the column key built from the item's NO. It has no closing bracket;
                    // filter and aggregate expressions append "]" where they use it, while row
                    // indexing and the final column check use it as it stands.
                    var jack = "b.[" + CurrentTestInfoTable.Rows[y]["NO"].ToString();
                    var Unit = CurrentTestInfoTable.Rows[y]["Unit"].ToString();
                    var LL = CurrentTestInfoTable.Rows[y]["LL"].ToString();
                    var UL = CurrentTestInfoTable.Rows[y]["UL"].ToString();
                    float max = 0;
                    float min = 0;
                    float avg = 0;
                    float stdev = 0;
                    //找第Y測試項的數值資料
                    DataRow[] RDr = CurrentRawDataTable.Select(jack + "]<>'' and  " + jack + "]<>'NULL' and " + jack + "]<>'N A'", "");



                    // Items with no readings left after the filter get a single empty Histo as a
                    // placeholder, so every index of the result array holds a non-empty list.
                    if (RDr.Length > 0)
                    {
                        // CopyToDataTable throws on an empty array, which the count check above
                        // rules out.
                        DataTable moo = RDr.CopyToDataTable();


                        // These aggregates cover all groups together. omd, omd3 and omd4 are
                        // computed again below before they are stored.
                        string omd = moo.Compute("max(" + jack + "])", "").ToString();
                        string omd3 = moo.Compute("min(" + jack + "])", "").ToString();
                        string omd4 = moo.Compute("avg(" + jack + "])", "").ToString();
                        //boxplot start
                        float Median = 0;
                        float Q1 = 0;
                        float Q3 = 0;
                        float itQ = 0;
                        // The indices use integer division: 10 rows give median row 5, Q1 row 2
                        // and Q3 row 7. The Q1 and Q3 found here are overwritten per group before
                        // they reach a Histo.
                        if (moo.Rows.Count > 3)
                        {
                            string incA = moo.Rows[moo.Rows.Count / 2][jack].ToString();
                            string incB = moo.Rows[moo.Rows.Count / 4][jack].ToString();
                            string incC = moo.Rows[moo.Rows.Count * 3 / 4][jack].ToString();
                            Median = float.Parse(incA);
                            Q1 = float.Parse(incB);
                            Q3 = float.Parse(incC);
                            itQ = Q3 - Q1;
                        }
                        else
                        {
                            Median = float.Parse(omd);
                            Q1 = float.Parse(omd4);
                            Q3 = float.Parse(omd3);
                        }
                        //boxplot end
                        if (moo.Rows.Count > 0)
                        {
                            omd = moo.Compute("max(" + jack + "])", "").ToString();
                            string omd2 = "0";
                            // The standard deviation stays "0" for a single reading. With two or
                            // more, every reading is parsed to float and passed with the mean to
                            // GetStdevOfList.
                            if (moo.Rows.Count > 1)
                                omd2 = GetStdevOfList(moo.AsEnumerable().Select(r => float.Parse(r[jack].ToString())).ToList(), float.Parse(omd4)).ToString();

                            omd3 = moo.Compute("min(" + jack + "])", "").ToString();
                            omd4 = moo.Compute("avg(" + jack + "])", "").ToString();


                            // ComputeCpk receives limits and statistics as strings here. The one
                            // Cpk is copied into every group's Histo for this item.
                            var CPK = ComputeCpk(UL, LL, omd4, omd2);
                            avg = float.Parse(omd4);
                            stdev = float.Parse(omd2);
                            max = float.Parse(omd);
                            min = float.Parse(omd3);
                            // Groups with no matching rows are skipped, so a list can hold fewer
                            // than GrpC entries.
                            for (int x = 0; x < GrpC; x++)
                            {



                                var Filters = GetFilters(GroupColumn2, Grps[x]);
                                // An empty group name means no group restriction, only the 'N A'
                                // exclusion.
                                if (Grps[x] == "") { Filters = ""; }//若{""}時..


                                // The 'N A' exclusion is always appended, so the Select below
                                // never gets an empty filter.
                                if (!string.IsNullOrEmpty(Filters))
                                {
                                    Filters += " and " + jack + "]<>'N A'";
                                }
                                else { Filters = jack + "]<>'N A'"; }
                                var Histo = new Histo();
                                // Selecting from moo, the already filtered rows, means only the
                                // group clause narrows the set further.
                                DataRow[] selectedRs = moo.Select(Filters, jack);
                                if (selectedRs.Length > 0)
                                {
                                    Histo.Title = CurrentTestInfoTable.Rows[y]["Unit_Family"].ToString() + "-" + CurrentTestInfoTable.Rows[y]["Item"].ToString();
                                    Histo.TitleY = CurrentTestInfoTable.Rows[y]["Unit_Family"].ToString() + "-" + CurrentTestInfoTable.Rows[y]["Item"].ToString() + "（" + Unit + "）";
                                    Histo.TitleX = GroupColumn2 + "-" + Grps[x];
                                    Histo.Unit = Unit;
                                    // An empty limit becomes null. A non-empty limit must parse as
                                    // float, or float.Parse throws and ends the whole call.
                                    if (UL == "")
                                        Histo.HLM = null;
                                    else
                                        Histo.HLM = float.Parse(UL);
                                    if (LL == "")
                                        Histo.LLM = null;
                                    else
                                        Histo.LLM = float.Parse(LL);
                                    // Mean, Min, Max, Stdev and CPK are the whole item's values,
                                    // not the group's.
                                    Histo.Mean = avg;
                                    Histo.Min = min;
                                    Histo.Max = max;
                                    Histo.Stdev = stdev;
                                    Histo.CPK = CPK;



                                    DataTable mooTmp = selectedRs.CopyToDataTable();

                                    // Group quartiles are set only with more than three rows;
                                    // otherwise Median, Q1, Q3 and both tails keep the Histo
                                    // defaults.
                                    if (selectedRs.Length > 3)
                                    {
                                        string bincA = mooTmp.Rows[mooTmp.Rows.Count / 2][jack].ToString();
                                        string bincB = mooTmp.Rows[mooTmp.Rows.Count / 4][jack].ToString();
                                        string bincC = mooTmp.Rows[mooTmp.Rows.Count * 3 / 4][jack].ToString();
                                        if (!string.IsNullOrEmpty(bincA))
                                        {
                                            Histo.Median = float.Parse(bincA);
                                        }
                                        if (!string.IsNullOrEmpty(bincB) && !string.IsNullOrEmpty(bincC))
                                        {
                                            Q1 = float.Parse(bincB);
                                            Q3 = float.Parse(bincC);
                                            itQ = Q3 - Q1;

                                            Histo.Q1 = Q1;
                                            Histo.Q3 = Q3;
                                            // Whiskers lie 1.5 interquartile ranges beyond the
                                            // quartiles: Q1 = 2 and Q3 = 6 give an IQR of 4, so
                                            // the tails are -4 and 12.
                                            Histo.BoxPlot_LTail = (float)(Q1 - 1.5 * itQ);
                                            Histo.BoxPlot_UTail = (float)(Q3 + 1.5 * itQ);

                                        }
                                    }
                                    Histo.HistoData = mooTmp.Copy();
                                    // After copying, every column except the one named jack is
                                    // dropped. The loop runs backwards so each removal leaves the
                                    // indices of columns still to visit unchanged.
                                    for (int i = Histo.HistoData.Columns.Count - 1; i >= 0; i--)
                                    {
                                        if (Histo.HistoData.Columns[i].ColumnName != jack)
                                        {
                                            Histo.HistoData.Columns.Remove(Histo.HistoData.Columns[i]);
                                        }
                                    }
                                    Histos[y].Add(Histo);


                                }//Else沒資料
                            }

                        }//如果沒有數值資料,就補個 NULL
                        else
                        {

                            Histos[y].Add(new Histo());
                        }
                    }
                    else
                    {

                        Histos[y].Add(new Histo());

                    }
                }
            }
            return Histos;
        }//方法

        /// <summary>
        /// Handles one test-item row TiDr and returns a single Histo, never null. Its New* lists
        /// get one entry per group or group pair that has rows, in loop order. HistoData is one
        /// table with a string column per group, filled side by side.
        /// </summary>
        public Histo GetVariabilityChart(System.Data.DataTable CurrentRawDataTable, System.Data.DataRow TiDr, int CutOff)
        {
            hasError = false;
            errorMessage = "";
            Histo aItem = new Histo();
            // The lists are created up front, so callers can enumerate them even when no data
            // qualifies.
            aItem.NewMedian = new List<float?>();
            aItem.NewQ1 = new List<float?>();
            aItem.NewQ3 = new List<float?>();
            aItem.NewLTail = new List<float?>();
            aItem.NewUTail = new List<float?>();
            DataTable returnDataTable = new DataTable();

            string[] Grps = GetGrpValues(GroupColumn2);
            // When GroupColumn2 equals the literal "ALL!@#$%", the groups become the distinct
            // non-empty SCALE_VALUE values instead of GetGrpValues' result.
            if (GroupColumn2 == "ALL!@#$%")
            {
                var l = CurrentRawDataTable.AsEnumerable().Cast<System.Data.DataRow>()
                    .Where(r => r["SCALE_VALUE"].ToString() != "").Select(r => r["SCALE_VALUE"].ToString()).Distinct().ToList();
                Grps = new string[l.Count()];
                int c = 0;
                foreach (var a in l)
                {
                    Grps[c] = a.ToString();
                    c++;
                }
            }
            int GrpC = Grps.Length;
            // A blank first column gives one unnamed group and registers no factor. Otherwise
            // AddGroupFactor records the column.
            if (GroupColumn2.Trim() == "")
            {
                GrpC = 1;
                Grps = new string[] { "" };
            }
            else
            {
                aItem.AddGroupFactor(GroupColumn2);
            }

            string[] Grps2 = GetGrpValues(SecondGroupColumn);
            if (SecondGroupColumn == "ALL!@#$%")
            {
                // The same sentinel on the second column draws distinct non-empty QPPP_BIN_TYPE
                // values.
                var l = CurrentRawDataTable.AsEnumerable().Cast<System.Data.DataRow>()
                    .Where(r => r["QPPP_BIN_TYPE"].ToString() != "").Select(r => r["QPPP_BIN_TYPE"].ToString()).Distinct().ToList();
                Grps2 = new string[l.Count()];
                int c = 0;
                foreach (var a in l)
                {
                    Grps2[c] = a.ToString();
                    c++;
                }
            }
            int GrpC2 = Grps2.Length;
            // Unlike the first column, a blank second column means zero subgroups, not one. GrpC2
            // == 0 routes each group into the single-level branch below.
            if (SecondGroupColumn.Trim() == "")
            {
                GrpC2 = 0;
                Grps2 = new string[] { };
            }
            else
            {
                aItem.AddGroupFactor(SecondGroupColumn);
            }
            if (GrpC > 0)
            {
                for (int i = 0; i < GrpC; i++)
                {
                    string resaultGrpName = Grps[i];
                    // An empty group name becomes "IMNULL0.0" so it can serve as a column name.
                    // The same substitution is repeated below so the lookups match the columns
                    // made here.
                    if (string.IsNullOrEmpty(resaultGrpName))
                    {
                        resaultGrpName = "IMNULL0.0";
                    }
                    if (GrpC2 > 0)
                    {
                        for (int j = 0; j < GrpC2; j++)
                        {
                            // Pair columns strip hyphens from both names and join them with one
                            // hyphen, so "A-1" with "X" becomes "A1-X". This keeps the joining
                            // hyphen the only one in the name.
                            returnDataTable.Columns.Add(resaultGrpName.Replace("-", "") + "-" + Grps2[j].Replace("-", ""), System.Type.GetType("System.String"));
                        }
                    }
                    else
                    {
                        returnDataTable.Columns.Add(resaultGrpName, System.Type.GetType("System.String"));
                    }

                }
                var jack = "b.[" + TiDr["NO"].ToString();
                string title = TiDr["Unit_Family"].ToString();
                string titlex = TiDr["Item"].ToString();
                string Unit = TiDr["Unit"].ToString();
                // The unboxing cast needs the LL cell to hold a boxed float; any other numeric
                // type throws InvalidCastException. The Title suffixes added here are replaced
                // below whenever numeric readings exist.
                if (TiDr["LL"] != DBNull.Value)
                {
                    aItem.LLM = (float)TiDr["LL"];
                    aItem.Title += "-LL:" + aItem.LLM.ToString();
                }
                else
                {
                    aItem.LLM = null;
                }
                if (TiDr["UL"] != DBNull.Value)
                {
                    aItem.HLM = (float)TiDr["UL"];
                    aItem.Title += "-HL:" + aItem.HLM.ToString();
                }
                else { aItem.HLM = null; }
                // Overall readings are the non-empty cells that Visual Basic's IsNumeric accepts,
                // parsed to float and sorted ascending. The sort lets the median and quartiles be
                // taken by index.
                var rowdata = CurrentRawDataTable.AsEnumerable().Where(r => r[jack + "]"].ToString() != "" && Microsoft.VisualBasic.Information.IsNumeric(r[jack + "]"].ToString())).Select(r => float.Parse(r[jack + "]"].ToString())).ToList();
                rowdata.Sort();
                if (rowdata.Count > 0)
                {
                    // max holds the smallest reading and min the largest. The crosswise assignment
                    // below gives aItem.Max the largest value and aItem.Min the smallest.
                    float max = rowdata.Min();
                    float min = rowdata.Max();
                    float avg = rowdata.Average();
                    //計算Q2前先Sort(預設升冪)
                    float Median = rowdata[rowdata.Count / 2];//計算Q2
                    //計算stdev
                    float stdev = GetStdevOfList(rowdata, avg);

                    // This overload passes nullable limits and float statistics to ComputeCpk.
                    // Missing limits reach it as null.
                    var CPK = ComputeCpk(aItem.HLM, aItem.LLM, avg, stdev);

                    // Every group shares these whole-item Mean, Stdev, Max, Min and CPK values;
                    // only the New* lists and HistoData vary per group.
                    aItem.Mean = avg; aItem.Stdev = stdev; aItem.Max = min; aItem.Min = max; aItem.CPK = CPK;
                    aItem.Title = title + "-" + titlex;
                    aItem.TitleY = title + "-" + titlex + "（" + Unit + "）";
                    aItem.TitleX = GroupColumn2;
                    aItem.Unit = Unit;
                    if (rowdata.Count > 0)
                    {

                        for (int i = 0; i < GrpC; i++)
                        {
                            // The group filter is built as in the first overload: empty name means
                            // no restriction, and the 'N A' exclusion is always added.
                            var Filters = GetFilters(GroupColumn2, Grps[i]);
                            if (Grps[i] == "") { Filters = ""; }//若{""}時..


                            if (!string.IsNullOrEmpty(Filters))
                            {
                                Filters += " and " + jack + "]<>'N A'";
                            }
                            else
                            {
                                Filters = jack + "]<>'N A'";
                            }

                            if (GrpC2 == 0)
                            {
                                // The rows come straight from the raw table with all columns,
                                // restricted only by the group filter.
                                DataRow[] selectedRs = CurrentRawDataTable.Select(Filters, jack);
                                if (selectedRs.Length > 0)
                                {
                             

                                    // The group's readings are parsed and sorted the same way as
                                    // the overall readings.
                                    List<float> RRowdata = selectedRs.AsEnumerable().Where(r => r[jack + "]"].ToString() != "" && Microsoft.VisualBasic.Information.IsNumeric(r[jack + "]"].ToString())).Select(r => float.Parse(r[jack + "]"].ToString())).ToList();
                                    RRowdata.Sort();
                                    // A group whose selected rows hold no numeric value falls back
                                    // to the item's overall readings. This keeps the indices below
                                    // valid, and that group's box plot shows whole-item figures.
                                    if (RRowdata.Count == 0) RRowdata = rowdata;

                                    // With 9 readings the median is index 4, Q1 index 2 and Q3
                                    // index 6. Each group appends one entry to every New* list,
                                    // keeping the five lists aligned.
                                    Median = RRowdata[RRowdata.Count / 2];
                                    float Q1 = RRowdata[RRowdata.Count / 4];
                                    float Q3 = RRowdata[RRowdata.Count * 3 / 4];
                                    float itQ = Q3 - Q1;
                                    float boxplot_Ltail = (float)(Q1 - 1.5 * itQ);
                                    float boxplot_Utail = (float)(Q3 + 1.5 * itQ);
                                    aItem.NewMedian.Add(Median);
                                    aItem.NewQ1.Add(Q1);
                                    aItem.NewQ3.Add(Q3);
                                    aItem.NewLTail.Add(boxplot_Ltail);
                                    aItem.NewUTail.Add(boxplot_Utail);

                                    string resaultGrpName = Grps[i];
                                    if (string.IsNullOrEmpty(resaultGrpName))
                                    {
                                        resaultGrpName = "IMNULL0.0";
                                    }
                                    // Values are merged into a ragged table. Existing rows are
                                    // filled first, then rows are appended. For example, group A
                                    // with 3 values gives 3 rows; group B with 5 then fills rows 0
                                    // to 2 and adds rows 3 and 4, leaving A's cells empty there.
                                    int kk = returnDataTable.Rows.Count;
                                    int kn = 0;

                                    if (kk < selectedRs.Length)
                                    {
                                        for (; kn < kk; kn++)
                                        {
                                            DataRow rs0 = returnDataTable.Rows[kn];
                                            rs0[resaultGrpName] = selectedRs[kn][jack];
                                        }
                                        for (; kn < selectedRs.Length; kn++)
                                        {
                                            DataRow rs0 = returnDataTable.NewRow();
                                            rs0[resaultGrpName] = selectedRs[kn][jack];
                                            returnDataTable.Rows.Add(rs0);
                                        }
                                    }
                                    else
                                    {
                                        for (; kn < selectedRs.Length; kn++)
                                        {
                                            DataRow rs0 = returnDataTable.Rows[kn];
                                            rs0[resaultGrpName] = selectedRs[kn][jack];
                                        }
                                    }
                                    // The same table object is assigned on each pass, so the final
                                    // HistoData holds every group's column.
                                    aItem.HistoData = returnDataTable;
                                }
                            }//Else沒資料
                            else
                            {
                                for (int j = 0; j < GrpC2; j++)
                                {
                                    // The pair column name is rebuilt exactly as at creation, with
                                    // the null substitution and hyphen stripping, so the indexer
                                    // finds the column.
                                    string resaultGrpName = Grps[i];
                                    if (string.IsNullOrEmpty(resaultGrpName))
                                    {
                                        resaultGrpName = "IMNULL0.0";
                                    }
                                    resaultGrpName = resaultGrpName.Replace("-", "") + "-" + Grps2[j].Replace("-", "");
                                    string Filters2 = GetFilters(SecondGroupColumn, Grps2[j]);

                                    // Without braces, the else pairs with the inner if. Filters
                                    // always holds at least the 'N A' clause, so Filters2 ends up
                                    // as the second-level clause joined to Filters, or Filters
                                    // alone.
                                    if (!string.IsNullOrEmpty(Filters))
                                        if (!string.IsNullOrEmpty(Filters2))
                                        {
                                            Filters2 += " and " + Filters;
                                        }
                                        else
                                        {
                                            Filters2 = Filters;
                                        }
                                    // Both grouping levels are applied to the raw table in a
                                    // single Select.
                                    DataRow[] selectedRs = CurrentRawDataTable.Select(Filters2, jack);
                                    if (selectedRs.Length > 0)
                                    {
                                        List<float> RRowdata = selectedRs.AsEnumerable().Where(r => r[jack + "]"].ToString() != "" && Microsoft.VisualBasic.Information.IsNumeric(r[jack + "]"].ToString())).Select(r => float.Parse(r[jack + "]"].ToString())).ToList();
                                        RRowdata.Sort();
                                        // Falls back to the overall readings when the pair has
                                        // rows but none numeric, as in the single-level branch.
                                        if (RRowdata.Count == 0) RRowdata = rowdata;

                                        Median = RRowdata[RRowdata.Count / 2];
                                        float Q1 = RRowdata[RRowdata.Count / 4];
                                        float Q3 = RRowdata[RRowdata.Count * 3 / 4];
                                        float itQ = Q3 - Q1;
                                        float boxplot_Ltail = (float)(Q1 - 1.5 * itQ);
                                        float boxplot_Utail = (float)(Q3 + 1.5 * itQ);
                                        aItem.NewMedian.Add(Median);
                                        aItem.NewQ1.Add(Q1);
                                        aItem.NewQ3.Add(Q3);
                                        aItem.NewLTail.Add(boxplot_Ltail);
                                        aItem.NewUTail.Add(boxplot_Utail);


                                        // The same fill-then-append merge as in the single-level
                                        // branch, keyed by the pair column.
                                        int kk = returnDataTable.Rows.Count;
                                        int kn = 0;
                                        if (kk < selectedRs.Length)
                                        {
                                            for (; kn < kk; kn++)
                                            {
                                                DataRow rs0 = returnDataTable.Rows[kn];
                                                rs0[resaultGrpName] = selectedRs[kn][jack];
                                            }
                                            for (; kn < selectedRs.Length; kn++)
                                            {
                                                DataRow rs0 = returnDataTable.NewRow();
                                                rs0[resaultGrpName] = selectedRs[kn][jack];
                                                returnDataTable.Rows.Add(rs0);
                                            }
                                        }
                                        else
                                        {
                                            for (; kn < selectedRs.Length; kn++)
                                            {
                                                DataRow rs0 = returnDataTable.Rows[kn];
                                                rs0[resaultGrpName] = selectedRs[kn][jack];
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // A pair with no rows loses its column, so HistoData keeps
                                        // columns only for populated pairs. The New* lists also
                                        // get no entry for such pairs.
                                        returnDataTable.Columns.Remove(resaultGrpName);
                                    }

                                }
                                // Set after all pairs of this first-level group, sharing one table
                                // across groups.
                                aItem.HistoData = returnDataTable;
                            }

                        }
                    }
                }//外層if結尾
            }
            // With no numeric readings, aItem carries only the limits, the limit suffixes in
            // Title, the group factors and empty New* lists.
            return aItem;
        }//方法結尾
    }//類別結尾
}//名稱空間結尾
