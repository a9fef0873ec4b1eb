/*
 * Builds histogram reports from raw test readings, with one report per test and per value of the
 * grouping column, and maps grouping keys to the values found under them. For each test, the
 * histogram method selects that test's usable readings and reads its limits from the test-info
 * table. For each group it sorts the readings, fills in statistics and CPK, trims values by the
 * chosen cut-off mode, and bins the rest into a two-column DataTable. It shares instance state
 * with the rest of Datalet: GroupSeparator2 and the DataSet and DataTable fields it reads.
 * GetGroupValues turns fixed column names or LOTINFO~/SITEINFO~ prefixes into a dictionary of key
 * to distinct values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Ixranix
{
	public partial class Datalet
	{
        #region "Create Histograms"
        /// <summary>
        /// Returns an array ordered test by test, with each test's groups in the order GetGrpValues
        /// gives them, so test j, group s sits at index j * group count + s. A slot whose group had
        /// no readings left after filtering keeps a null HistoData.
        /// </summary>
        public Histo[] GetSeperatedHistoReprot(DataTable RawDataTable, DataTable TestsTable, int TableIndex, bool ShowLimits, int BarCnt, int CutOff)
        {
            hasError = false;
            errorMessage = "";
            Histo[] Histos = null;
            int SitesCnt = GetGrpValues(GroupSeparator2).Length;

            // A blank separator means no grouping: each test gets exactly one slot, and the group
            // filter below is cleared.
            if (GroupSeparator2.Trim() == "") SitesCnt = 1;
            int TotalCnt = (TestsTable.Rows.Count ) * SitesCnt;

            Histos = new Histo[TotalCnt];

            int k = 0;
            // Every slot is created up front so that later code can set fields on any index
            // without a null check, even for tests that produce no data.
            for (int i = 0; i < TotalCnt; i++)
            {
                Histos[i] = new Histo();
            }
            for (int j = 0; j < TestsTable.Rows.Count; j++)
            {
                DataRow CurrentTestRow = TestsTable.Rows[j];
                // This column name is used both in the Select filter and in the value lookup, so
                // both refer to the same test column.
                string FilterStr = "[_ssss_]_" + CurrentTestRow["TESTNBR"].ToString();

                string[] Sites = GetGrpValues(GroupSeparator2);

                if (GroupSeparator2.Trim() == "") Sites = new string[] { "" };

                // Keeps only rows whose reading is non-empty, non-null and greater than -90.
                // Smaller values never reach the statistics.
                DataRow[] RawDataRows = RawDataTable.Select(FilterStr + " <> \"\" And [" +
                FilterStr + "] > -90 And [" + FilterStr + "] IS NOT NULL", "");

                // An empty HiLimit or LoLimit leaves ParamMax or ParamMin null. Later code treats
                // null as "no limit".
                DataRow[] TestParameter = TestInfoTables.Tables[TableIndex].Select("TestNbr = " + CurrentTestRow["TESTNBR"].ToString(), "");

                object ParamMax = null;
                object ParamMin = null;
                string ParamUnit = "";
                if (TestParameter.Length > 0)
                {
                    if (!string.IsNullOrEmpty(TestParameter[0]["HiLimit"].ToString()))
                    {
                        ParamMax = TestParameter[0]["HiLimit"];
                    }
                    if (!string.IsNullOrEmpty(TestParameter[0]["LoLimit"].ToString()))
                    {
                        ParamMin = TestParameter[0]["LoLimit"];
                    }
                    ParamUnit = TestParameter[0]["Units"].ToString();
                }

                float AllSiteMax = 0;
                float AllSiteMin = 0;
                float AllSiteMean = 0;
                float AllSitesStdev = 0;
                float Q1 = 0;
                float Q2 = 0;
                float Q3 = 0;
                float IQR = 0;
                float MaxNonOut = 0; float MinNonOut = 0;
 
                // With no usable readings every group slot of this test is still consumed below,
                // so later tests keep their own slots.
                if (RawDataRows.Length > 0)
                {
                    DataTable CurrentTestValues = RawDataRows.CopyToDataTable();

                    for (int s = 0; s < Sites.Length; s++)
                    {
                        string S = Sites[s];

                        string FStr = GetFilters(GroupSeparator2, S);

     
                        if (GroupSeparator2.Trim() == "") FStr = "";

                        DataRow[] CurrentSiteTestValues = CurrentTestValues.Select(FStr, "");

                        // float.Parse throws on any text that is not a number. The ascending sort
                        // is required because the quartiles below are taken by index.
                        List<float> SiteTestValues = CurrentSiteTestValues.AsEnumerable().Select(r => float.Parse(r[FilterStr].ToString())).ToList();
                        SiteTestValues.Sort();
                        if (SiteTestValues.Count > 0)
                        {
                            AllSiteMean = SiteTestValues.Average();
                            AllSiteMax = SiteTestValues.Max();
                            AllSiteMin = SiteTestValues.Min();

                            // Quartiles are read by position, not interpolated. With 8 sorted
                            // values, Q1 is index 2, Q2 is index 4 and Q3 is index 6. With 1 to 3
                            // values, all three quartiles are the smallest value, so IQR is 0.
                            if (SiteTestValues.Count > 3)
                            {
                                Q2 = SiteTestValues[SiteTestValues.Count / 2];
                                Q1 = SiteTestValues[SiteTestValues.Count / 4];
                                Q3 = SiteTestValues[(SiteTestValues.Count * 3) / 4];
                            }
                            else
                            {
                                float aq = SiteTestValues[0];
                                Q3 = aq;
                                Q1 = aq;
                                Q2 = aq;
                            }
                            IQR = Q3 - Q1;
                            // Tukey fences. With Q1 = 10 and Q3 = 14, IQR is 4, so the non-outlier
                            // range is 4 to 20. The default cut-off mode uses these as strict
                            // bounds.
                            MinNonOut = (float)(Q1 - 1.5 * IQR);
                            MaxNonOut = (float)(Q3 + 1.5 * IQR);
                            bool HasLow = false;
                            bool HasHigh = false;
                            if (ParamMin != null && !string.IsNullOrEmpty(ParamMin.ToString()))
                            {
                                Histos[k].LLM = ParamMin;
                                HasLow = true;
                            }
                            if (ParamMax != null && !string.IsNullOrEmpty(ParamMax.ToString()))
                            {
                                Histos[k].HLM = ParamMax;
                                HasHigh = true;
                            }
                    
                            AllSiteMean = SiteTestValues.Average();
                            AllSiteMax = SiteTestValues.Max();
                            AllSiteMin = SiteTestValues.Min();
                            // A single reading has no spread, so its stdev is set to 0 instead of
                            // being computed.
                            if (SiteTestValues.Count == 1) AllSitesStdev = 0;
                            else
                                AllSitesStdev = GetStdevOfList(SiteTestValues, AllSiteMean);

                            Histos[k].Mean = AllSiteMean;
                            Histos[k].Stdev = AllSitesStdev;
                            Histos[k].Min = AllSiteMin;
                            Histos[k].Max = AllSiteMax;
       
                            Histos[k].CPK = ComputeCpk(ParamMax, ParamMin, AllSiteMean, AllSitesStdev);
                     
                            // Mean, stdev, min, max and CPK above always use all readings. Only
                            // the histogram and the LLM2/HLM2 figures use the trimmed list. Mode 0
                            // keeps everything. Mode 1 keeps values strictly inside both limits,
                            // mode 2 strictly below the high limit, and mode 3 strictly above the
                            // low limit. Any other value keeps values strictly inside the fences.
                            switch (CutOff)
                            {
                                case 0:
                                    break;
                                case 1:
                                    SiteTestValues = SiteTestValues.Where(Value => (HasHigh?Value<Convert.ToSingle(ParamMax.ToString()):1==1) && (HasLow ? Value > Convert.ToSingle(ParamMin.ToString()) : 1 == 1)).ToList();
                                    break;
                                case 2:
                                    SiteTestValues = SiteTestValues.Where(Value => (HasHigh ? Value < Convert.ToSingle(ParamMax.ToString()) : 1 == 1)).ToList();
                                    break;
                                case 3:
                                    SiteTestValues = SiteTestValues.Where(Value =>  (HasLow ? Value > Convert.ToSingle(ParamMin.ToString()) : 1 == 1)).ToList();
                                    break;
                                default:
                                    SiteTestValues = SiteTestValues.Where(Value => Value < MaxNonOut && Value > MinNonOut).ToList();
                                    break;
                            }

                            if (SiteTestValues.Count > 0)
                            {
                                // LLM2 and HLM2 hold the mean and stdev of the trimmed values, not
                                // limits.
                                Histos[k].LLM2 = SiteTestValues.Average();

                                if (SiteTestValues.Count == 1) AllSitesStdev = 0;
                                else AllSitesStdev = GetStdevOfList(SiteTestValues, (float)Histos[k].LLM2);

                                Histos[k].HLM2 = AllSitesStdev;
                                AllSiteMax = SiteTestValues.Max();

                                AllSiteMin = SiteTestValues.Min();
                                Histos[k].Title = "Test " + CurrentTestRow["TEST_NUM"].ToString() + " " + CurrentTestRow["TEST_TXT"].ToString() + "(" + GroupSeparator2 + " " + S;
                                Histos[k].Unit = ParamUnit;
                                if (CutOff < 6)
                                {
                                    #region Adjust XStart and XEnd
                                    // The X range is widened to include the limits when they are
                                    // shown, or when every value is equal. In the equal case, only
                                    // present limits can widen the range.
                                    if (ShowLimits || AllSiteMax == AllSiteMin)
                                    {
                                        if (ParamMax != null)
                                        {
                                            float tempMax = float.Parse(ParamMax.ToString());
                                            if (tempMax > AllSiteMax) AllSiteMax = tempMax;
                                        }
                                        if (ParamMin != null)
                                        {
                                            float tempMin = float.Parse(ParamMin.ToString());
                                            if (tempMin < AllSiteMin) AllSiteMin = tempMin;
                                        }
                                    }
                                    #endregion
                                }

                                DataTable dt = new DataTable(Histos[k].Title);
                                dt.Columns.Add(Histos[k].Unit, typeof(string));
                                dt.Columns.Add(GroupSeparator2 + " " + S, typeof(int));
                                // Bin width spreads the range over BarCnt - 2 steps. For example,
                                // min 0, max 8 and BarCnt 10 give width 1 and half-width 0.5.
                                float XIncrement = (AllSiteMax - AllSiteMin) / (BarCnt - 2);


                                float HalfIncrement = XIncrement / 2;
                                // A zero-count row is placed one and a half widths below min,
                                // before the first counted bin.
                                dt.Rows.Add((AllSiteMin - HalfIncrement - XIncrement).ToString("#.##E+00"), 0f);
                                // Bins start at min minus one width; each bin includes its lower
                                // edge only, so a value on a boundary is counted in one bin; the last bin
                                // also takes its upper edge.
                                for (int bc = -1; bc < BarCnt - 1; bc++)
                                {
                                    float XStart = AllSiteMin + bc * XIncrement;

                                    float XNext = AllSiteMin + (bc + 1) * XIncrement;
                                    // With min 0, width 1 and BarCnt 10, bc runs from -1 to 8.
                                    // That gives bins [-1,0), [0,1) up to [8,9], labelled -0.5 to
                                    // 8.5. If max still equals min, the width is 0 and every value
                                    // is counted only in the last bin.
                                    dt.Rows.Add((XStart + HalfIncrement).ToString("#.##E+00"), SiteTestValues.Where(x => x >= XStart && (x < XNext || bc == BarCnt - 2)).ToList().Count);
                                }
                                // A closing zero-count row, so the table has BarCnt + 2 rows in
                                // all.
                                dt.Rows.Add((AllSiteMax + HalfIncrement + XIncrement).ToString("#.##E+00"), 0f);

                                Histos[k].HistoData = dt;
                            }
                            else
                            {
                                Histos[k].HistoData = null;
                            }
                        }
                        else
                        {
                            Histos[k].HistoData = null;
                        }
                        // k advances for each group, whether or not it produced data, so slot
                        // positions stay aligned with the test and group order.
                        k += 1;
                    }
                }
                else
                {
                    // With no usable readings, each group slot of this test is skipped with a null
                    // HistoData.
                    for (int s = 0; s < Sites.Length; s++)
                    {
                        Histos[k].HistoData = null;
                        k += 1;
                    }
                }
            }
            return Histos;
        }
        #endregion

        /// <summary>
        /// The value of one raw row for Form1's chart statistics, which pick the rows whose DMTID
        /// cell names the test ("DMTID" + its number): the row's value is in the column of that name.
        /// </summary>
        public float MTR2VirtualValue(DataRow r) => r.Field<float>(r[PropertyDictionary.SDF_Title_Name_DMTID].ToString());

        #region "GetGroupValues"
        /// <summary>
        /// Maps each key to its distinct values. Fixed column names give one entry per distinct
        /// value, keyed by its text. LOTINFO~ and SITEINFO~ prefixes collect values from the lot
        /// and site info tables. An unrecognised key without a prefix returns an empty dictionary.
        /// </summary>
        public Dictionary<string, List<T>> GetGroupValues<T>(string GroupKey,   int CurrTableIndex , DataTable CurrRawDataTable = null )
		{
			Dictionary<string, List<T>> Retval = new Dictionary<string, List<T>>();
			List<T> GroupKeys = new List<T>();
            switch (GroupKey)
            {
                case "SBIN#":
                    // Each cell is unboxed straight to T, so T must match the column's stored type
                    // exactly or an InvalidCastException is thrown.
                    GroupKeys = LotInfoTable.AsEnumerable().Where(x => true).Select(dr => (T)dr["SBIN#"]).Distinct().ToList();
                    break;
                case "Strips":
                    // Strips are read from the supplied raw table when one is given, otherwise
                    // from the result table at CurrTableIndex.
                    if (CurrRawDataTable == null) GroupKeys = ResultDataTables.Tables[CurrTableIndex].AsEnumerable().Where(x => true).Select(dr => (T)dr["Strips"]).Distinct().ToList();
                    else GroupKeys = CurrRawDataTable.AsEnumerable().Where(x => true).Select(dr => (T)dr["Strips"]).Distinct().ToList();
                    break;
                case "PROSTRAT":
                    GroupKeys = ResultDataTables.Tables[CurrTableIndex].AsEnumerable().Select(dr => (T)dr["PROSTRAT"]).Distinct().ToList();
                    break;
                case "SITE#":
                    GroupKeys = ResultDataTables.Tables[CurrTableIndex].AsEnumerable().Select(dr => (T)dr["SITE#"]).Distinct().ToList();
                    break;
            }

            if (GroupKeys.Count > 0)
			{
				foreach (T K in GroupKeys)
				{
					// Dictionary.Add throws if two distinct values produce the same text.
					Retval.Add(K.ToString(), new List<T>() { K });
				}
			}

			if (GroupKey.StartsWith("LOTINFO~"))
			{
				GroupKey = GroupKey.Replace("LOTINFO~", "");
				// Rows are matched on the remaining key followed by "~". For "LOTINFO~X", a row
				// keyed "X~A" matches, while "XY~A" does not. Each trimmed GROUPKEY becomes its
				// own entry.
				var LotInfo = from row in LotInfoTable.AsEnumerable()
						   where row.Field<string>("GROUPKEY").StartsWith(GroupKey + "~")
						   select new KeyValuePair<string, T>(row.Field<string>("GROUPKEY").Trim(), (T)row["VALUE"]);
				foreach (KeyValuePair<string, T> CurrKey in LotInfo)
				{
					// Values for a key that already exists are added only if not already present,
					// so every list holds distinct values.
					if (Retval.ContainsKey(CurrKey.Key))
					{
						if (!Retval[CurrKey.Key].Contains(CurrKey.Value))
						{
							Retval[CurrKey.Key].Add(CurrKey.Value);
						}
					}
					else
					{
						Retval.Add(CurrKey.Key, new List<T>() { CurrKey.Value });
					}
				}
			}

			if (GroupKey.StartsWith("SITEINFO~"))
			{
                // Site numbers are kept in lot-table order, so a row's SITE# acts as an index into
                // this list. A SITE# beyond the list's end throws when the query is enumerated.
                var SitesNbr = (from row in LotInfoTable.AsEnumerable()
						 where row.Field<string>("GROUPKEY") == "SITETBL~NBR"
						 select int.Parse(row.Field<string>("VALUE").Trim())).ToList();
				GroupKey = GroupKey.Replace("SITEINFO~", "");
				// The stripped key does not filter these rows. Every SiteInfoTable row
				// contributes, keyed as its trimmed GROUPKEY, then "~", then the site number it
				// maps to.
				var SiteInfo = from row in SiteInfoTable.AsEnumerable()
						   select new KeyValuePair<string, T>(row.Field<string>("GROUPKEY").Trim() + "~" + SitesNbr[(int)row["SITE#"]], (T)row["VALUE"]);
	
				// Both queries are lazy. They run here, inside the loop, so any parse or cast
				// error surfaces at this point.
				foreach (KeyValuePair<string, T> CurrKey in SiteInfo)
				{
					if (Retval.ContainsKey(CurrKey.Key))
					{
						if (!Retval[CurrKey.Key].Contains(CurrKey.Value))
						{
							Retval[CurrKey.Key].Add(CurrKey.Value);
						}
					}
					else
					{
						Retval.Add(CurrKey.Key, new List<T>() { CurrKey.Value });
					}
				}
			}
			return Retval;
		}
		#endregion
	
	}
}
