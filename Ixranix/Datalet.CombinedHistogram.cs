/*
 * Builds chart data from the control's test tables: binned histogram tables for each test, and
 * run-chart series for each group with capability figures. The histogram path reads limits from
 * TestInfoTables and takes the finite, non-null values of the test's "Col_" column from the raw
 * table. It then derives quartile-based outlier bounds and summary figures, optionally trims rows
 * by CutOff, and counts values per bin for each GroupSeparator2 group. The run-chart path works on
 * ResultDataTables, removing infinite values in place. For each RunChartSeparator group it then
 * scales limits and statistics by powers of ten and copies ID_FK/value pairs. GetMedianText
 * supplies the middle-row value that both paths store as Mean.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace Ixranix
{
    public partial class Datalet : Control
    {
        /// <summary>
        /// 建置產生直方圖報告  GetCombinedHistoReprot
        /// </summary>
        public Histo[] GetCombinedHistoReprot(DataTable RawDataTable, DataTable TestsTable, int TableIndex, bool ShowLimits, int BarCnt, int CutOff)
        {
            // Error state is reset on every call; within this method only the branch for a missing
            // group sets it again.
            hasError = false; errorMessage = "";
            Histo[] Histos = null;
            int THCnt = GetGrpValues(GroupSeparator2).Length;
            // When the separator yields no group values, nothing is built and the method returns
            // null with hasError set.
            if (THCnt > 0)
            {
                if (GroupSeparator2.Trim() == "") THCnt = 1;//Table 需有一個項目Group才有資料
                // There is one slot per test row; k advances once per test in both branches below,
                // so slot k always matches test i.
                Histos = new Histo[TestsTable.Rows.Count];//物件陣列大小依資料來源大小設定
                int k = 0;//直方圖報告呈現個數
                // Every slot is filled first so later writes through Histos[k] never meet a null
                // element.
                for (int i = 0; i < TestsTable.Rows.Count; i++)
                {
                    Histos[i] = new Histo();
                }

                for (int i = 0; i < TestsTable.Rows.Count; i++)//主要：一個代表一張圖,只能暫存一張圖的資料
                {
                    DataRow Row = TestsTable.Rows[i];
                     string _testNo = "Col_"+Row["TestNo"].ToString();//Column Name ==Test No
                    // With a blank separator thr becomes a single empty value, so the bin table
                    // gets exactly one count column and an empty group filter.
                    string[] thr = GetGrpValues(GroupSeparator2);//不分組的情況下
                    if (GroupSeparator2.Trim() == "") thr = new string[] { "" };
                    //取得中心線與上下限
                    DataRow[] rowlimit = TestInfoTables.Tables[TableIndex].Select("TestNO=" + Row["TestNo"].ToString(), "");
                    object hlm = null, llm = null;
                    if (rowlimit.Length != 0)
                    {
                        if (!string.IsNullOrEmpty(rowlimit[0]["HLM"].ToString()))
                        {
                            hlm = rowlimit[0]["HLM"];
                            Histos[k].HLM = hlm;//上限,一個物件一個數值
                        }
                        if (!string.IsNullOrEmpty(rowlimit[0]["LLM"].ToString()))
                        {
                            llm = rowlimit[0]["LLM"];
                            Histos[k].LLM = llm;//下限
                        }
                        Histos[k].Unit = rowlimit[0]["Unit"].ToString();//讀取的Testinfo 沒有l和h的數值就是""
                    }

                    float hig = 0, low = 0, mea = 0, stdev = 0, medi = 0, q1 = 0, q3 = 0, iqr = 0, upb2 = 0, lob2 = 0;

                    // Nulls and the texts 'Infinity' and '-Infinity' are excluded, and rows are
                    // sorted ascending by value; the positional median and quartile picks below
                    // depend on that order.
                    DataRow[] resultrow = RawDataTable.Select(_testNo + " is not null and " + _testNo + "<>'Infinity' and " + _testNo + "<>'-Infinity'", _testNo);
                    if (resultrow.Length != 0)
                    {
                        DataTable CurDT = System.Data.DataTableExtensions.CopyToDataTable(resultrow);

                        string med = GetMedianText(CurDT, _testNo, "");
                        string q3s = CurDT.Compute("MAX(" + _testNo + ")", "").ToString();
                        string q1s = CurDT.Compute("MIN(" + _testNo + ")", "").ToString();


                        // With more than three rows the median and quartiles are taken by
                        // position, e.g. eight values 1..8 give median index 4 (value 5), Q1 index
                        // 2 (value 3), Q3 index 6 (value 7), so iqr is 4.
                        if (CurDT.Rows.Count > 3)
                        {
                           
                            string median = CurDT.Rows[CurDT.Rows.Count / 2][_testNo].ToString();

                            string q1t = CurDT.Rows[CurDT.Rows.Count / 4][_testNo].ToString();
                            string q3t = CurDT.Rows[CurDT.Rows.Count * 3 / 4][_testNo].ToString();

                            medi = float.Parse(median);
                            q1 = float.Parse(q1t);
                            q3 = float.Parse(q3t);
                            iqr = q3 - q1;
                        }
                        else 
                        {
                            // With three or fewer rows Q1 and Q3 fall back to min and max and iqr
                            // stays 0, so the bounds below equal the data range.
                            medi = float.Parse(med);
                            q1 = float.Parse(q1s);
                            q3 = float.Parse(q3s); 
                        }
                        
                        // For the 1..8 example lob2 = 3 - 6 = -3 and upb2 = 7 + 6 = 13; these
                        // bounds are used only by the default CutOff case.
                        lob2 = (float)(q1 - 1.5 * iqr);
                        upb2 = (float)(q3 + 1.5 * iqr);

                        #region 計算這個物件的所有需要使用的數值

                        med = GetMedianText(CurDT, _testNo, "");
                        string sds = CurDT.Compute("STDEV(" + _testNo + ")", "").ToString();
                        q1s = CurDT.Compute("MIN(" + _testNo + ")", "").ToString();
                        q3s = CurDT.Compute("MAX(" + _testNo + ")", "").ToString();
                        
                        // ComputeCpk receives the median text as its centre, and Mean is also
                        // filled from the median rather than an average; these figures describe
                        // the data before any CutOff trimming.
                        object Cpk = ComputeCpk(hlm, llm, med, sds);

                        mea = float.Parse(med);
                        stdev = float.Parse(sds);
                        low = float.Parse(q1s);
                        hig = float.Parse(q3s);

                        Histos[k].Mean = mea;
                        Histos[k].Stdev = float.Parse(sds);
                        Histos[k].Min = float.Parse(q1s);
                        Histos[k].Max = float.Parse(q3s);
                        Histos[k].CPK = Cpk;
                        #endregion

                        #region 依照Histo 資料表呈現方式(UDT_TestSpecCategory刪除異常Exclude值)
                        // CutOff 0 keeps every row. CutOff 1 drops rows whose value is below LLM or
                        // above HLM. Any other value drops rows below lob2 or above upb2.
                        string filt = ""; 
                        switch (CutOff)
                        {
                            case 0:
                                //不去除過大過小值,載入所有  
                                break;
                            case 1:
                                //去除超過spec值   UDT_TestSpecCategory 刪除 
                                if (llm != null && !string.IsNullOrEmpty(llm.ToString()))
                                {
                                    filt = _testNo + ">=" + llm.ToString();
                                }
                                if (hlm != null && !string.IsNullOrEmpty(hlm.ToString()))
                                {
                                    // When only HLM exists the filter starts with the upper bound;
                                    // with both limits they are joined by "and".
                                    if (string.IsNullOrEmpty(filt))
                                    {
                                        filt = _testNo + "<=" + hlm.ToString();
                                    }
                                    else
                                    {
                                      filt += " and " + _testNo + "<=" + hlm.ToString();
                                    }
                                }
                                break;
                            default:
                                filt = _testNo + ">=" + lob2.ToString() + " and " + _testNo + " <=" + upb2.ToString();
                                break;
                        }

                        if (!string.IsNullOrEmpty(filt))
                        {
                           DataRow[] filterData = CurDT.Select(filt,"");
                            // If the filter matches no rows the untrimmed data is kept, so
                            // trimming never empties a chart.
                            if (filterData.Length > 0)
                            {
                                CurDT = System.Data.DataTableExtensions.CopyToDataTable(filterData); 
                            } 
                        }
                        med = GetMedianText(CurDT, _testNo, "");
                        // A single remaining row skips STDEV and gets a standard deviation of 0.
                        if (CurDT.Rows.Count == 1) stdev = 0;
                        else sds = CurDT.Compute("STDEV(" + _testNo + ")", "").ToString();
                        mea = float.Parse(med);
                        if (CurDT.Rows.Count != 1) stdev = float.Parse(sds);
                        // LLM2 receives the trimmed median and HLM2 the trimmed standard
                        // deviation, leaving LLM and HLM as read from the limits table.
                        Histos[k].LLM2 = mea;
                        Histos[k].HLM2 = stdev;

                        // The bin range comes from the trimmed data's min and max.
                        q1s = CurDT.Compute("MIN(" + _testNo + ")", "").ToString();
                        q3s = CurDT.Compute("MAX(" + _testNo + ")", "").ToString();
                        hig = float.Parse(q3s);
                        low = float.Parse(q1s);

                        #endregion
                        #region 0 標題;若有THSprtr(不同組不同crange)使用THSprtr分辨組別     
                        // The title is also used as the name of the bin table below.
                        Histos[k].Title = "\nTestNo:" + Row["TestNo"].ToString() + ":" + Row["TestName"].ToString() + "\nTHSprtr:" + GroupSeparator2;
                        #endregion
                        #region 1 limits max and mins
                        // Widening applies only to CutOff below 3; with ShowLimits, or when min
                        // equals max, the range stretches to include HLM and LLM so the limits fit
                        // and a flat data set can gain width.
                        if (CutOff < 3)
                        {
                            if (ShowLimits || hig == low)
                            {
                                if (hlm != null)
                                {
                                    float up = float.Parse(hlm.ToString());
                                    if (up > hig)
                                        hig = up;
                                }
                                if (llm != null)
                                {
                                    float mn = float.Parse(llm.ToString());
                                    if (mn < low)
                                        low = mn;
                                }
                            }                        
                        }

                        #endregion
                        #region 直方圖需求資料表格式
                        //直方圖修改:為整併Runchat資料建立資料行不會浪費,一次性取出所有資料到Histos[k].HistoData
                        DataTable T = new DataTable(Histos[k].Title);

                        // The first column holds the x-tick labels as text and is named after the
                        // unit; each group then adds one float count column.
                        T.Columns.Add(Histos[k].Unit, typeof(string));

                        DataTable[] THGroup = new DataTable[thr.Length];
                        string [] THfilt  = new string [thr.Length];    
                         for (int j = 0; j < thr.Length; j++)
                        {
                            string Val = thr[j];
                            string fltr = GetFilters(GroupSeparator2, Val);
                            if (GroupSeparator2.Trim() == "") fltr = ""; 
                            THfilt[j] = fltr;
                            // Group rows come from the trimmed data ordered by ID_FK; a group with
                            // no rows leaves THGroup[j] null, and its counts become 0.
                            DataRow[] CurHisDF = CurDT.Select(fltr, "ID_FK");
                            if (CurHisDF.Length != 0)
                            {
                                THGroup[j] = DataTableExtensions.CopyToDataTable(CurHisDF);
                            }
                            T.Columns.Add(GroupSeparator2 + ":" + Val, typeof(float));
                        }
                        // BarCnt-2 gaps span low to hig, with one extra bin on each side. Example:
                        // low 0, hig 10, BarCnt 12 give Gap 1, bins starting at -1 through 10, and
                        // labels at bin centres -0.5 through 10.5.
                        float Gap = (hig - low) / (BarCnt - 2);
                        float delt = Gap / 2;
                        // Zero-count padding row one gap below the first bin centre; only the
                        // label and the first count column are given values.
                        T.Rows.Add((low - delt - Gap).ToString("##.##"), 0f);
                        // g runs from -1 to BarCnt-2, giving BarCnt bins; the last bin starts
                        // exactly at hig so the maximum has a bin.
                        for (int g = -1; g < BarCnt - 1; g++)
                        {
                            float CurBin = (float)(low + g * Gap);
                            object[] vals = new object[thr.Length + 1];
                            vals[0] = (CurBin + delt).ToString("##.##");//xtick name
                            for (int h = 0; h < thr.Length; h++)
                            {
                                string fl = THfilt[h];
                                DataTable CurDF = THGroup[h];
                                float v = 0;
                                // Each count uses the bin's lower and upper edge plus the group
                                // filter, so how edge values are assigned is set by
                                // GetHistoCntFilter.
                                if (CurDF != null) v = GetHistoCount(CurDF,_testNo, GetHistoCntFilter(_testNo, CurBin, CurBin + Gap, fl));
                                vals[h+1] = v;
                            }

                            T.Rows.Add(vals);
                        }
                        // Matching padding row one gap above the last bin centre (11.5 in the
                        // example).
                        T.Rows.Add((hig + delt + Gap).ToString("##.##"), 0f);
                        Histos[k].HistoData = T;
                        k++;
                        #endregion
                    }
                    else
                    {
                        // A test with no finite values still uses its slot, with null data,
                        // keeping slots aligned with TestsTable.
                        Histos[k].HistoData = null;
                        k++;
                    }
                }
            }
            else
            {
                // A missing group makes the method return null rather than an empty array.
                hasError = true; errorMessage = GroupSeparator2 + " nonexistence";
            }
            return Histos;
        }

        /// <summary>
        /// 建置產生Run Chart 報告圖表  GetRunChartReport
        /// </summary>
        public Histo[] GetRunChartReport( int TableIndex, bool ShowLimits)
        {
            int RCCnt = GetGrpValues(RunChartSeparator).Length;
            if (RunChartSeparator.Trim() == "") RCCnt = 1;
            // There is one slot per test per group, filled in test-major order because k advances
            // inside the group loop.
            Histo[] Histos = new Histo[RCCnt*HistoTestsTables.Tables[TableIndex].Rows.Count]; 
            int k = 0;
            for (int i = 0; i < RCCnt*HistoTestsTables.Tables[TableIndex].Rows.Count; i++)
            {
                Histos[i] = new Histo();
            }
            for (int i = 0; i < HistoTestsTables.Tables[TableIndex].Rows.Count; i++)//主要：一個代表一張圖,只能暫存一張圖的資料
            {
                DataRow Row = HistoTestsTables.Tables[TableIndex].Rows[i];
                #region From Reports
                string _testNo = "Col_" + Row["TestNo"].ToString();//Column Name == "Col_"+ Test No
                // T1 is the shared result table itself, so changes below persist for later tests
                // and later calls.
                DataTable T1 = ResultDataTables.Tables[TableIndex];
                // When the result table is empty the group loop is skipped for this test, its
                // slots keep default Histo objects, and k does not advance.
                if (T1.Rows.Count > 0)
                {
                    // Rows whose value parses to infinity are removed, walking backwards so a
                    // removal does not shift rows not yet visited; cells that fail to parse, such
                    // as empty ones, are kept.
                    for (int j1 = T1.Rows.Count - 1; j1 >= 0; j1--)
                    {
                        float tempD;
                        if (!float.TryParse(T1.Rows[j1][_testNo].ToString(), out tempD)) continue;
                        if (float.IsInfinity(tempD)) T1.Rows.Remove(T1.Rows[j1]);
                    } 
                #endregion



                string[] runcrr = GetGrpValues(RunChartSeparator);//讀取RC group兩個以上引數,若沒有要指定預設值
                // A blank separator gives one pass with an empty value and no row filter.
                if (RunChartSeparator.Trim() == "") runcrr = new string[] { "" };
                foreach (string val in runcrr)
                {

                //Title 
                Histos[k].Title = RunChartSeparator + ":" + val + "\nTestNo:" + Row["TestNo"].ToString() + ":" + Row["TestName"].ToString();


                DataRow[] rowlimit = TestInfoTables.Tables[TableIndex].Select("TestNO=" + Row["TestNo"].ToString(), "");
                sbyte rature = 0;
                sbyte ll = 0;
                sbyte lh = 0;
                object hlm = null, llm = null;
                if (rowlimit.Length != 0)
                {
                    #region Read TestNo and Rature store to Histo[k] 
                    // Rature scales the statistics and values, while LLMrature and HLMrature scale
                    // each limit separately, e.g. LLM 2 with LLMrature -3 stores 0.002. A side is
                    // read only when both its limit and exponent cells are non-empty.
                    try
                    {
                        rature = sbyte.Parse(rowlimit[0]["Rature"].ToString());
                        Histos[k].Unit = ApplyUnitPrefix(rowlimit[0]["Unit"].ToString(), rature);
                        if (rowlimit[0]["LLMrature"].ToString() != "" && rowlimit[0]["LLM"].ToString() != "")
                        {
                            ll = sbyte.Parse(rowlimit[0]["LLMrature"].ToString());
                            Histos[k].LLM = (float)(float.Parse(rowlimit[0]["LLM"].ToString()) * Math.Pow(10, ll));
                            llm = rowlimit[0]["LLM"];
                        }
                        if (rowlimit[0]["HLMrature"].ToString() != "" && rowlimit[0]["HLM"].ToString() != "")
                        {
                            lh = sbyte.Parse(rowlimit[0]["HLMrature"].ToString());
                            Histos[k].HLM = (float)(float.Parse(rowlimit[0]["HLM"].ToString()) * Math.Pow(10, lh));
                            hlm = rowlimit[0]["HLM"];
                        }
                    }
                    catch (Exception)
                    {
                        // A parse failure keeps whatever was set before it and only sets
                        // errorMessage; hasError is unchanged, and rature stays 0 if its own parse
                        // failed.
                        errorMessage = GetMessage(9);
                    }
                    #endregion
                }
                string filterz = GetFilters(RunChartSeparator, val);
                CheckKeyState();
                if (RunChartSeparator.Trim() == "") filterz = "";
                if (T1.Rows.Count > 0)
                {
                    
                    // The statistics cover only the group's rows; an empty result text leaves that
                    // field of the Histo unassigned.
                    string mea = GetMedianText(T1, _testNo, filterz);
                    string sde = T1.Compute("STDEV(" + _testNo + ")", filterz).ToString();
                    string mi = T1.Compute("MIN(" + _testNo + ")", filterz).ToString();
                    string ma = T1.Compute("MAX(" + _testNo + ")", filterz).ToString();


                    if (mea != "") Histos[k].Mean = float.Parse(mea);
                    if (sde != "") Histos[k].Stdev = float.Parse(sde);
                    if (mi != "") Histos[k].Min = float.Parse(mi);
                    if (ma != "") Histos[k].Max = float.Parse(ma);
                    float up = (float)Histos[k].Max;
                    float mn = (float)Histos[k].Min;
                    #region Cpk Compute Value store to Histo[k] 
                    // All four statistics are multiplied by 10^rature, e.g. rature -3 turns a
                    // median of 1500 into 1.5; limits were scaled by their own exponents, and CPK
                    // below compares them in those units.
                    Histos[k].Mean = (float)((float)Histos[k].Mean * Math.Pow(10, rature));
                    Histos[k].Min = (float)((float)Histos[k].Min * Math.Pow(10, rature));
                    if (Histos[k].Stdev != null)
                        Histos[k].Stdev = (float)((float)Histos[k].Stdev * Math.Pow(10, rature));
                    Histos[k].Max = (float)((float)Histos[k].Max * Math.Pow(10, rature));

                    float RCcpkh = 0;
                    float RCcpkl = 0;
                    string RCcpkhs = "NA";
                    string RCcpkls = "NA";
                    // CPK needs a positive standard deviation. Example: HLM 10, Mean 7, Stdev 1
                    // give an upper value of 1.0; LLM 2 gives (7 - 2) / 3 ≈ 1.67.
                    if (Histos[k].Stdev != null && (float)Histos[k].Stdev > 0)
                    {
                        if (hlm != null)
                        {
                            RCcpkh = ((float)Histos[k].HLM - (float)Histos[k].Mean) / (3 * (float)Histos[k].Stdev);
                            RCcpkhs = RCcpkh.ToString();
                        }
                        if (llm != null)
                        {
                            RCcpkl = ((float)Histos[k].Mean - (float)Histos[k].LLM) / (3 * (float)Histos[k].Stdev);
                            RCcpkls = RCcpkl.ToString();
                        }
                        // If only one side exists its value becomes CPK; with both, the smaller
                        // one is kept (1.0 in the example); with neither, CPK is left unset.
                        if (RCcpkhs == "NA")
                        {
                            if (RCcpkls != "NA")
                            {
                                Histos[k].CPK = RCcpkl;
                            }
                        }
                        else if (RCcpkls == "NA")
                        {
                            if (RCcpkhs != "NA")
                            {
                                Histos[k].CPK = RCcpkh;
                            }
                        }
                        else
                        {
                            if (RCcpkh < RCcpkl)
                            {
                                Histos[k].CPK = RCcpkh;
                            }
                            else
                            {
                                Histos[k].CPK = RCcpkl;
                            }
                        }
                    }
                    #endregion
                    #region 顯示上下限
                    if (ShowLimits)
                    {
                        if (hlm != null)
                        {
                            float upper = float.Parse(hlm.ToString());
                            if (upper > up)
                                up = upper;
                        }
                        if (llm != null)
                        {
                            float lower = float.Parse(llm.ToString());
                            if (lower < mn)
                                mn = lower;
                        }
                    }
                    #endregion
                }
                #region 運算用來Run CHart 資料格式

                DataTable tble = new DataTable();

                tble.Columns.Add("ID_FK", typeof(int));
                tble.Columns.Add("Value", typeof(float));


                // The rows of T1 in the current group are copied. Values get the same 10^rature
                // shift as Mean and Max.
                foreach (DataRow d in T1.Select(filterz))
                {
                    // Null cells are skipped; the (float) cast unboxes, so the column must hold
                    // System.Single values or it throws.
                    if (d[_testNo] == DBNull.Value) continue;
                    tble.Rows.Add(
                        d["ID_FK"],
                        (float)d[_testNo] * Math.Pow(10, rature)//score shift
                        );
                }


                // The series table is named after the chart title.
                tble.TableName = Histos[k].Title;

                Histos[k].HistoData = tble;


                #endregion


                // k advances once per group, giving each group of each test its own slot.
                k++;
                }
                }
            }

            return Histos;
        }

        /// <summary>
        /// Returns the value at index Length/2 of the non-null rows sorted ascending: the
        /// upper-middle value for even counts (four rows give the third smallest), or "" when no
        /// row qualifies. The caller's filter is parenthesized so an "or" inside it combines with
        /// the null check as a whole.
        /// </summary>
        private static string GetMedianText(DataTable table, string column, string filter)
        {
            string f = column + " is not null";
            if (!string.IsNullOrEmpty(filter)) f = "(" + filter + ") and " + f;
            DataRow[] rows = table.Select(f, column);
            return rows.Length > 0 ? rows[rows.Length / 2][column].ToString() : "";
        }
    }
}
