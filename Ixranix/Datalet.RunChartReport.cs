/*
 * Builds run-chart data for a list of tests. For each test row and each value of the
 * RunChartSeparator grouping, it fills one Histo with a title, unit, limits, summary statistics, a
 * capability index and an ID/Value table of measurements. Measurements come from RawDataTable
 * column "Y" plus the test NO. Limits and unit come from the row in
 * TestInfoTables.Tables[TableIndex] whose TestNO matches, and GetFilters supplies the group
 * filter. The first overload scales values by an exponent coefficient and computes Cpk inline; the
 * CutOff overload keeps only non-blank rows, leaves values unscaled, and delegates Cpk and
 * standard deviation. Both fill entries test by test, then group by group, through a running index
 * K.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Data;

namespace Ixranix
{
	/// <summary>
	/// Datalet: Datalet
	/// </summary>
	public partial class Datalet : System.Windows.Forms.Control
	{
        /// <summary>
        /// Datalet: Get Run Chart Report
        /// </summary>
        public Histo[] GetRunChartReport(System.Data.DataTable RawDataTable, System.Data.DataTable TestsTable, int TableIndex, bool ShowLimits)
        {
            // One Histo is reserved per test per separator value; a blank separator counts as a
            // single group regardless of what GetGrpValues returns.
            int IntRCSprtr = GetGrpValues(RunChartSeparator).Length;
            if (RunChartSeparator.Trim() == "")
                IntRCSprtr = 1;
            // For example, 3 separator values and 4 test rows give 12 entries; K walks them in
            // test-major order.
            Histo[] His = new Histo[IntRCSprtr * TestsTable.Rows.Count];
            int K = 0;
            // Every slot gets an empty Histo up front, so entries that are never reached are still
            // non-null.
            for (int J = 0; J < IntRCSprtr * TestsTable.Rows.Count; J++) {
                His[J] = new Histo();
            }
            for (int I = 0; I < TestsTable.Rows.Count; I++)
            {
                DataRow TestRow = TestsTable.Rows[I];
                // Measurement columns are named "Y" followed by the test NO, so test NO 12 reads
                // column "Y12".
                string Xi = "Y" + TestRow["NO"].ToString();
                DataTable DataTableTemp = RawDataTable;
                // When RawDataTable has no rows, K never advances and every entry keeps its
                // freshly constructed state.
                if (DataTableTemp.Rows.Count > 0)
                {
                    string[] RCSprtrValues = GetGrpValues(RunChartSeparator);
                    if (RunChartSeparator.Trim() == "")
                        RCSprtrValues = new string[] { "" };
                    foreach (string RCSprtrValue in RCSprtrValues)
                    {
                        // With separator "Lot", value "A", NO 5 and item "Vth", the title becomes
                        // "Lot:A - 5:Vth"; it also becomes the HistTable name.
                        His[K].Title = RunChartSeparator + ":" + RCSprtrValue + " - " + TestRow["NO"].ToString() + ":" + TestRow["InspectionItemName"].ToString();
                        DataRow[] DataRows = TestInfoTables.Tables[TableIndex].Select("TestNO=" + TestRow["NO"].ToString());
                        // The exponents default to zero, so without a matching info row every
                        // Math.Pow factor below is 1 and values stay unscaled.
                        sbyte yyy = 0, yy = 0, y = 0;
                        object HLMobj = null, LLMobj = null; //For ShowLimits
                        if (DataRows.Length > 0)
                        {
                            try
                            {
                                // The exponent coefficient scales mean, stdev, min, max and every
                                // plotted value, and is passed to ApplyUnitPrefix with the unit.
                                yyy = sbyte.Parse(DataRows[0]["ExponentCoefficientField"].ToString());
                                His[K].Unit = ApplyUnitPrefix(DataRows[0]["UnitField"].ToString(), yyy);
                                if (DataRows[0]["TLDigitField"].ToString() != "" && DataRows[0]["TestLowerLimit"].ToString() != "")
                                {
                                    yy = sbyte.Parse(DataRows[0]["TLDigitField"].ToString());
                                    // A limit is stored only when both its digit field and its
                                    // value are non-blank; for example "1.5" with digit -3 gives
                                    // LLM 0.0015.
                                    His[K].LLM = (float)(float.Parse(DataRows[0]["TestLowerLimit"].ToString()) * Math.Pow(10, yy));
                                    // The raw limit object is kept separately; a non-null LLMobj
                                    // or HLMobj later marks that the limit exists.
                                    LLMobj = DataRows[0]["TestLowerLimit"];
                                }
                                if (DataRows[0]["THDigitField"].ToString() != "" && DataRows[0]["TestHigherLimit"].ToString() != "")
                                {
                                    y = sbyte.Parse(DataRows[0]["THDigitField"].ToString());
                                    His[K].HLM = (float)(float.Parse(DataRows[0]["TestHigherLimit"].ToString()) * Math.Pow(10, y));
                                    HLMobj = DataRows[0]["TestHigherLimit"];
                                }
                            }
                            catch (Exception ex) {
                                // A parse failure stops the remaining limit parsing, but any
                                // fields already set on the Histo are kept.
                                errorMessage = GetMessage(9);
                            }
                        }
                        // The filter selects this group's rows; with a blank separator it is
                        // replaced by "" so that Compute and Select cover every row.
                        string CFilter = GetFilters(RunChartSeparator, RCSprtrValue);
                        CheckKeyState();
                        if (RunChartSeparator.Trim() == "")
                        {
                            CFilter = "";
                        }
                        if (DataTableTemp.Rows.Count > 0)
                        {
                            // Compute returns DBNull when no row matches the filter, and DBNull's
                            // ToString is "", so an empty string below means an empty group.
                            string TMP = DataTableTemp.Compute("AVG(" + Xi + ")", CFilter).ToString();
                            string TMP1 = DataTableTemp.Compute("STDEV(" + Xi + ")", CFilter).ToString();
                            string TMP2 = DataTableTemp.Compute("MIN(" + Xi + ")", CFilter).ToString();
                            string TMP3 = DataTableTemp.Compute("MAX(" + Xi + ")", CFilter).ToString();
                            if (TMP != "")
                            {
                                His[K].Mean = float.Parse(TMP);
                                // Mean and stdev are scaled by 10^yyy; for example a mean of 2500
                                // with yyy = -3 becomes 2.5.
                                His[K].Mean = (float)((float)His[K].Mean * Math.Pow(10, yyy));
                            }
                            if (TMP1 != "")
                            {
                                His[K].Stdev = float.Parse(TMP1);
                                His[K].Stdev = (float)((float)His[K].Stdev * Math.Pow(10, yyy));
                            }
                            // Min and Max are stored unscaled here and are scaled only inside the
                            // non-empty-mean branch below.
                            if (TMP2 != "")
                                His[K].Min = float.Parse(TMP2);
                            if (TMP3 != "")
                                His[K].Max = float.Parse(TMP3);
                            if (TMP != "")
                            {
                                float tmpMax = (float)His[K].Max;
                                float tmpMin = (float)His[K].Min;
                                His[K].Min = (float)((float)His[K].Min * Math.Pow(10, yyy));
                                His[K].Max = (float)((float)His[K].Max * Math.Pow(10, yyy));
                                float cpl = 0, cpk = 0;
                                string cpls = "ave", cpks = "ave";
                                // Capability is computed only when stdev is present and positive,
                                // which avoids dividing by zero; otherwise CPK is left unset.
                                if (His[K].Stdev != null && (float)His[K].Stdev > 0)
                                {
                                    if (HLMobj != null)
                                    {
                                        // The upper index is (HLM - Mean) / (3 * Stdev); with HLM
                                        // 10, mean 7 and stdev 1 it is 1.
                                        cpk = ((float)His[K].HLM - (float)His[K].Mean) / (3 * (float)His[K].Stdev);
                                        cpks = cpk.ToString();
                                    }
                                    if (LLMobj != null)
                                    {
                                        // The lower index is (Mean - LLM) / (3 * Stdev); with LLM
                                        // 1, mean 7 and stdev 1 it is 2.
                                        cpl = ((float)His[K].Mean - (float)His[K].LLM) / (3 * (float)His[K].Stdev);
                                        cpls = cpl.ToString();
                                    }
                                    // The "ave" marker means that side had no limit. With one
                                    // limit, that side's index is the CPK; with both, the smaller
                                    // is taken, so the example gives CPK 1.
                                    if (cpks == "ave")
                                    {
                                        if (cpls != "ave")
                                            His[K].CPK = cpl;
                                    }
                                    else if (cpls == "ave")
                                    {
                                        if (cpks != "ave")
                                            His[K].CPK = cpk;
                                    }
                                    else
                                    {
                                        if (cpk < cpl)
                                            His[K].CPK = cpk;
                                        else
                                            His[K].CPK = cpl;
                                    }
                                }
                                if (ShowLimits)
                                {
                                    if (HLMobj != null)
                                    {
                                        float i = float.Parse(HLMobj.ToString());
                                        if (i > tmpMax) tmpMax = i;
                                    }
                                    if (LLMobj != null)
                                    {
                                        float i = float.Parse(LLMobj.ToString());
                                        if (i < tmpMin) tmpMin = i;
                                    }
                                }
                            }
                            else
                            {
                                // When the group has no values, Max and Min fall back to the high
                                // and low limits.
                                His[K].Max = His[K].HLM;
                                His[K].Min = His[K].LLM;
                            }
                        }
                        // The value column is also required to be non-null, so the rows selected
                        // for plotting are the group's rows that have a measurement.
                        if (CFilter == "")
                        {
                            CFilter = Xi + " is not null";
                        }
                        else
                        {
                            CFilter = CFilter + " And " + Xi + " is not null";
                        }
                        DataTable HistTable = new DataTable();
                        HistTable.Columns.Add("ID", typeof(int));
                        HistTable.Columns.Add("Value", typeof(float));
                        // Rows are sorted by ID so that the run chart keeps measurement order.
                        var DataRowss = DataTableTemp.Select(CFilter, "ID");
                        if (DataRowss.Length > 0)
                        {
                            DataTable dtb = DataRowss.CopyToDataTable();
                            foreach (DataRow Row in dtb.Rows)
                            {
                                try
                                {
                                    if (Row[Xi] != null && Row[Xi].ToString() != "")
                                    {
                                        // The unboxing cast succeeds only when the column holds
                                        // float; any other type throws, and the empty catch skips
                                        // that row.
                                        float Rowval = (float)Row[Xi];
                                        if (!float.IsInfinity(Rowval))
                                        {
                                            // Infinite values are dropped, and each plotted value
                                            // carries the same 10^yyy scaling as the statistics.
                                            HistTable.Rows.Add(Row["ID"], (float)Row[Xi] * Math.Pow(10, yyy));
                                        }
                                    }
                                }
                                catch (Exception ex) { }
                            }
                        }
                        HistTable.TableName = His[K].Title;
                        His[K].HistoData = HistTable;
                        // K advances once per test and group pair, matching the order in which the
                        // array was sized.
                        K = K + 1;
                    }
                }
            }
            return His;
        }
        /// <summary>
        /// Datalet : Get Run Chart Report Box Chart
        /// </summary>
        /// <param name="CutOff">大於 6 畫 BoxChart</param>
        public Histo[] GetRunChartReport(System.Data.DataTable RawDataTable, System.Data.DataTable TestsTable, int TableIndex, bool ShowLimits,int CutOff)
        {
            // The error state is reset on every call, so hasError and errorMessage describe only
            // this run.
            hasError = false;
            errorMessage = "";
            Histo[] His = null;
            int IntRCSprtr = GetGrpValues(RunChartSeparator).Length;
            // When the separator yields no values, no array is built and the method returns null
            // with hasError set.
            if (IntRCSprtr > 0)
            {
                if (RunChartSeparator.Trim() == "")
                    IntRCSprtr = 1;
                His = new Histo[IntRCSprtr * TestsTable.Rows.Count];
                int K = 0;
                for (int i = 0; i < IntRCSprtr * TestsTable.Rows.Count; i++)
                {
                    His[i] = new Histo();
                }
                for (int i = 0; i < TestsTable.Rows.Count; i++)
                {
                    DataRow TestRow = TestsTable.Rows[i];
                    string TMPA = "Y" + TestRow["NO"].ToString();
                    // Only rows whose test column is non-null and is neither "" nor " " are kept;
                    // if none remain, this test's entries are skipped and K does not advance.
                    DataRow[] DataRowsT = RawDataTable.Select(TMPA + " <>''" + " And "+ TMPA+ " <> ' ' And "+ TMPA + " is not null");
                    if (DataRowsT.Length > 0)
                    {
                        DataTable DataTableTemp = DataRowsT.CopyToDataTable();
                        if (DataTableTemp.Rows.Count > 0)
                        {
                            string[] RCSprtrValues = GetGrpValues(RunChartSeparator);
                            if (RunChartSeparator.Trim() == "")
                                RCSprtrValues = new string[] { "" };
                            foreach (string RCSprtrValue in RCSprtrValues)
                            {
                                His[K].Title = RunChartSeparator + ":" + RCSprtrValue + " - " + TestRow["NO"].ToString() + ":" + TestRow["InspectionItemName"].ToString();
                                DataRow[] DataRows = TestInfoTables.Tables[TableIndex].Select("TestNO=" + TestRow["NO"].ToString());
                                object HLMobj = null, LLMobj = null; //For ShowLimits
                                if (DataRows.Length > 0)
                                {
                                    // Unlike the first overload, the unit is taken as is, and the
                                    // limits are stored as their raw objects without digit
                                    // scaling.
                                    His[K].Unit = DataRows[0]["UnitField"].ToString();

                                    // A limit counts as present when its text is non-empty; HLMobj
                                    // and LLMobj feed both ComputeCpk and the range widening
                                    // below.
                                    if (!string.IsNullOrEmpty(DataRows[0]["TestHigherLimit"].ToString()))
                                    {
                                        HLMobj = DataRows[0]["TestHigherLimit"];
                                        His[K].HLM = HLMobj;
                                    }
                                    if (!string.IsNullOrEmpty(DataRows[0]["TestLowerLimit"].ToString()))
                                    {
                                        LLMobj = DataRows[0]["TestLowerLimit"];
                                        His[K].LLM = LLMobj;
                                    }
                                }
                                string CFilter = GetFilters(RunChartSeparator, RCSprtrValue);
                                CheckKeyState();
                                if (RunChartSeparator.Trim() == "")
                                {
                                    CFilter = "";
                                }
                                // The quartile figures are worked out over the test's non-blank
                                // rows with no group filter, before the per-group statistics.
                                float Max = 0, Min = 0, Mean = 0, Medi = 0, SD = 0, q1 = 0, q3 = 0, iqr = 0, lwr = 0, upr = 0;
                                if (DataTableTemp.Rows.Count > 0)
                                {
                                    //先找出Outlier => <lwr(q1-1.5*iqr) or >upr(q3+1.5*iqr)
                                    string TMP = DataTableTemp.Compute("AVG(" + TMPA + ")", "").ToString();//求平均值
                                    // These unfiltered MAX and MIN values act as the quartile
                                    // fallback when there are three rows or fewer.
                                    string TMP2 = DataTableTemp.Compute("MAX(" + TMPA + ")", "").ToString();
                                    string TMP3 = DataTableTemp.Compute("MIN(" + TMPA + ")", "").ToString();
                                    // Quartiles are read by row position in the order Select
                                    // returned the rows; with 10 rows the median is row 5, Q1 is
                                    // row 2 and Q3 is row 7.
                                    if (DataTableTemp.Rows.Count > 3)
                                    {
                                        string medv = DataTableTemp.Rows[DataTableTemp.Rows.Count / 2][TMPA].ToString();//Q2/Meidian
                                        string q1v = DataTableTemp.Rows[DataTableTemp.Rows.Count / 4][TMPA].ToString();//Q1
                                        string q3v = DataTableTemp.Rows[DataTableTemp.Rows.Count * 3 / 4][TMPA].ToString();//Q3
                                        Medi = float.Parse(medv);
                                        q1 = float.Parse(q1v);
                                        q3 = float.Parse(q3v);
                                        iqr = q3 - q1;
                                    }
                                    else
                                    {
                                        // With three rows or fewer, the mean, minimum and maximum
                                        // stand in for the median, Q1 and Q3, and iqr stays 0.
                                        Medi = float.Parse(TMP);
                                        q1 = float.Parse(TMP3);
                                        q3 = float.Parse(TMP2);
                                    }
                                    // The whisker bounds are q1 - 1.5*iqr and q3 + 1.5*iqr; for
                                    // example q1 2 and q3 6 give iqr 4, lwr -4 and upr 12. With
                                    // iqr 0 they equal q1 and q3.
                                    lwr = (float)(q1 - 1.5 * iqr);
                                    upr = (float)(q3 + 1.5 * iqr);
                                    if (DataTableTemp.Rows.Count > 0)
                                    {
                                        // From here the statistics use the group filter; TMP is
                                        // reassigned, so an empty group leaves it "".
                                        TMP = DataTableTemp.Compute("AVG(" + TMPA + ")", CFilter).ToString();
                                        // The standard deviation stays "0" unless the group has at
                                        // least two rows; GetStdevOfList receives the group's
                                        // float values and the group mean.
                                        string TMP1 = "0";
                                        DataRow[] GrpRows = DataTableTemp.Select(CFilter);
                                        if (GrpRows.Length > 1)//標準差至少兩個才可計算,否則DID0
                                            TMP1 = GetStdevOfList(GrpRows.Select(r => r.Field<float>(TMPA)).ToList(), float.Parse(TMP)).ToString();
                                        TMP2 = DataTableTemp.Compute("MAX(" + TMPA + ")", CFilter).ToString();
                                        TMP3 = DataTableTemp.Compute("MIN(" + TMPA + ")", CFilter).ToString();
                                        if (TMP != "")
                                        {
                                            // The capability value comes from ComputeCpk with the
                                            // raw limit objects and the mean and stdev strings,
                                            // and is stored as CPK as returned.
                                            object ox = ComputeCpk(HLMobj, LLMobj, TMP, TMP1);

                                            Min = float.Parse(TMP3);
                                            Max = float.Parse(TMP2);
                                            Mean = float.Parse(TMP);
                                            SD = float.Parse(TMP1);
                                            His[K].Mean = Mean;
                                            His[K].Stdev = SD;
                                            His[K].Min = Min;
                                            His[K].Max = Max;
                                            His[K].CPK = ox;
                                        }
                                        if (TMP != "")
                                        {
                                            if (CutOff < 6)
                                            {//有多個回合
                                                if (ShowLimits || Max == Min)
                                                {
                                                    if (HLMobj != null)
                                                    {
                                                        float limit = float.Parse(HLMobj.ToString());
                                                        if (limit > Max) Max = limit;
                                                    }
                                                    if (LLMobj != null)
                                                    {
                                                        float limit = float.Parse(LLMobj.ToString());
                                                        if (limit < Min) Min = limit;
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // When the group has no values, Max and Min take the
                                            // raw limit objects.
                                            His[K].Max = His[K].HLM;
                                            His[K].Min = His[K].LLM;
                                        }
                                    }
                                }

                                if (CFilter == "")
                                {
                                    // The plot rows are the group's rows with a non-null value,
                                    // sorted by ID.
                                    CFilter = TMPA + " is not null";
                                }
                                else
                                {
                                    CFilter = CFilter + " And " + TMPA + " is not null";
                                }
                                DataTable HistTable = new DataTable();
                                HistTable.Columns.Add("ID", typeof(int));
                                HistTable.Columns.Add("Value", typeof(float));
                                var DataRowss = DataTableTemp.Select(CFilter, "ID");
                                if (DataRowss.Length > 0)
                                {
                                    // Plotted IDs come from a running counter rather than the
                                    // source ID column, so points are numbered from 0 in sorted
                                    // order.
                                    int cnt = 0;
                                    DataTable dtb = DataRowss.CopyToDataTable();
                                    foreach (DataRow Row in dtb.Rows)
                                    {
                                        try
                                        {
                                            if (Row[TMPA] != null && Row[TMPA].ToString() != "")
                                            {
                                                float Rowval = (float)Row[TMPA];
                                                if (!float.IsInfinity(Rowval))
                                                {
                                                    // Values are added unscaled, matching the unscaled
                                                    // statistics of this overload.
                                                    HistTable.Rows.Add(cnt, Row[TMPA]);
                                                }
                                            }
                                            // The counter also advances for rows that are blank or
                                            // infinite, leaving gaps in the IDs. A row whose cast
                                            // throws skips this increment.
                                            cnt++;
                                        }
                                        catch (Exception ex) { }
                                    }
                                }
                                HistTable.TableName = His[K].Title;
                                His[K].HistoData = HistTable;
                                K = K + 1;
                            }
                        }
                    }
                }
            }
            else
            {
                hasError = true;
                // The message names the separator whose value list came back empty.
                errorMessage = RunChartSeparator + " has no values";
            }
            return His;
        }
    }
}
