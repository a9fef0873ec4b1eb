/*
 * Turns a raw measurement table and a test-info table (one row per parameter, with name, unit and
 * limits) into Histo chart objects. GetScatterPlotReport pairs every test-info row with each later
 * row and calls BuildScatterSeries, which makes one Histo per group value of GroupSeparator.
 * GetCombinedScatterPlotReport pairs the rows the same way but calls BuildCombinedSeries, which
 * makes one Histo per pair holding one table per group in a DataSet, with axis ranges taken across
 * all groups. GetVariabilityChart builds a parameter-by-group grid of Histos from GroupColumn2,
 * with values and limits scaled by powers of ten, plus mean, range, quartiles and box-plot tails.
 * All three read the shared group settings through GetGrpValues and GetFilters.
 */
using System;
using System.Windows.Forms;
using System.Data;
namespace Ixranix
{
    public partial class Datalet : Control
    {
        /// <summary>
        /// Returns pair-major results: for each pair, its group Histos follow one another, e.g. 3
        /// pairs and 2 groups give 6 entries where entries 0 and 1 belong to the first pair.
        /// </summary>
        public Histo[] GetScatterPlotReport(DataTable CurrentRawDataTable, DataTable CurrentTestInfoTable)
        {
            int grpcount = GetGrpValues(GroupSeparator).Length;
            // A blank separator means no grouping, so each pair yields exactly one Histo.
            if (GroupSeparator.Trim() == "") grpcount = 1;
            
            int combcount = CountPairs(CurrentTestInfoTable.Rows.Count);
            // Each row holds one pair: column 0 is the x parameter, 1 the y parameter, 2 and 3
            // their units, 4 and 5 their test names.
            string[,] combinations = new string[combcount, 6];
            
            int count = 0;
            // The nested loop writes one entry for each pair of rows i<j, e.g. 4 test rows give 6
            // pairs, so combcount must be at least that large or the array index overflows.
            for (int i = 0; i < CurrentTestInfoTable.Rows.Count; i++)
            {
                string title = CurrentTestInfoTable.Rows[i]["TestName"].ToString();
                string x = CurrentTestInfoTable.Rows[i]["Para"].ToString();
                string xunit = CurrentTestInfoTable.Rows[i]["Unit"].ToString();
                for (int j = i + 1; j < CurrentTestInfoTable.Rows.Count; j++)
                {
                    string y = CurrentTestInfoTable.Rows[j]["Para"].ToString();
                    string yunit = CurrentTestInfoTable.Rows [j]["Unit"].ToString();
                    string ytitle = CurrentTestInfoTable.Rows[j]["TestName"].ToString();
                    combinations[count, 0] = x;
                    combinations[count, 1] = y ;
                    combinations[count, 2] = xunit;
                    combinations[count, 3] = yunit;
                    combinations[count, 4] = title;
                    combinations[count, 5] = ytitle;
                    count++;
                }
            }
            int siglecount = grpcount * combcount;
            Histo[] histolist = new Histo[siglecount];

            int resultcount = 0;
            for (int i = 0; i < combcount; i++)
            {
                // Units are passed as the x and y arguments, so they become the axis titles TitleX
                // and TitleY; test names go into the chart title.
                Histo[] subres = BuildScatterSeries(CurrentRawDataTable, CurrentTestInfoTable, combinations[i, 0], combinations[i, 1], combinations[i, 4], combinations[i, 5], combinations[i, 2], combinations[i, 3], grpcount);
                foreach(Histo h in subres)
                {
                    // Each pair must return no more Histos than grpcount, or histolist, sized
                    // grpcount times combcount, overflows.
                    histolist[resultcount] = h;
                    resultcount++;
                }
            }
            return histolist;
        }


        /// <summary>
        /// Fills a preallocated array of size entries, one per group value in the order
        /// GetGrpValues returns them; entries for groups with no matching rows keep their title and
        /// limits but have no HistoData.
        /// </summary>
        private Histo[] BuildScatterSeries(DataTable CurrentRawDataTable, DataTable CurrentTestInfoTable, string parax, string paray, string title, string ytitle,string x,string y, int grpcount)
        {
            int size = grpcount;
            if (GroupSeparator.Trim() == "") size = 1;
            
            Histo[] histolist = new Histo[size];
            int count = 0;
            for(int i = 0; i < size; i++)
            {
                // Every slot is created up front so a group with no data still yields a non-null
                // Histo.
                histolist[i] = new Histo();
            }

            DataTable temDt = CurrentRawDataTable;

            if (temDt.Rows.Count > 0)
            {
                // The prefixed names are used both in filter and compute expressions and as column
                // names when indexing rows, so the raw table must have columns with exactly these
                // names or row indexing throws.
                string xx = "[" + parax;
                string yy = "[" + paray;
                string[] grpvalues = GetGrpValues(GroupSeparator);
                if (GroupSeparator.Trim() == "") grpvalues = new string[] { "" };
                // count advances once per group value, so the number of group values must not
                // exceed size.
                foreach (string dmycount2 in grpvalues)
                {
                    histolist[count].Title = title + " / " + ytitle + " ("+GroupSeparator+": "+dmycount2+")";
                    histolist[count].TitleY = y;
                    histolist[count].TitleX = x;

                    // Only the first matching test-info row supplies the x unit and limits; a
                    // limit whose text is empty is left unset rather than stored as an empty
                    // value.
                    DataRow[] foundrow = CurrentTestInfoTable.Select("Para=" + parax, "");
                    object HLMrow2 = null;
                    object LLMrow2 = null;
                    if (foundrow.Length != 0)
                    {
                        histolist[count].UnitX = foundrow[0]["Unit"].ToString();
                         
                        if (! string.IsNullOrEmpty(foundrow[0]["HLM"].ToString()))
                        {
                            HLMrow2 = foundrow[0]["HLM"];
                            histolist[count].HLM = HLMrow2;
                        }
                       
                        if (!string.IsNullOrEmpty(foundrow[0]["LLM"].ToString()))
                        {
                            LLMrow2 = foundrow[0]["LLM"];
                            histolist[count].LLM = LLMrow2;
                        }
                        
                    }
                    // Same lookup for the y parameter, filling the second set of limits, HLM2 and
                    // LLM2.
                    foundrow = CurrentTestInfoTable.Select("Para=" + paray, "");
                    HLMrow2 = null;
                    LLMrow2 = null;
                    if (foundrow.Length != 0)
                    {
                        histolist[count].Unit = foundrow[0]["Unit"].ToString();
                        
                        if (!string.IsNullOrEmpty(foundrow[0]["HLM"].ToString()))
                        {
                            HLMrow2 = foundrow[0]["HLM"];
                            histolist[count].HLM2 = HLMrow2;
                        }
                         
                        if (!string.IsNullOrEmpty(foundrow[0]["LLM"].ToString()))
                        {
                            LLMrow2 = foundrow[0]["LLM"];
                            histolist[count].LLM2 = LLMrow2;
                        }
                        
                    }


                    string criteria = GetFilters(GroupSeparator,dmycount2);
                    CheckKeyState();
                    // With no separator any filter text from GetFilters is discarded, so all raw
                    // rows are candidates.
                    if (GroupSeparator.Trim() == "")
                    {
                        criteria = "";
                    }

                    if (criteria == "")
                    {
                        // The upper bounds drop rows whose x or y value reaches them, so only rows
                        // below both limits are plotted.
                        criteria = xx + "<99999999 and " + yy + "<9999999";
                    }
                    else
                    {
                        // The group filter is combined with the bounds, so each series holds only
                        // that group's in-range rows.
                        criteria = criteria + " and " + xx + "<99999999 and " + yy + "<9999999";
                    }

                    // Rows come back sorted ascending by the x parameter.
                    DataRow[] founds = temDt.Select(criteria, xx);


                    if (founds.Length != 0)
                    {
                        DataTable NTDtbl = founds.CopyToDataTable();

                        // Compute yields DBNull when no value qualifies, whose text is empty,
                        // which the checks below use to skip parsing; float.Parse follows the
                        // current culture.
                        string min = NTDtbl.Compute("Min(" + xx + ")", criteria).ToString();
                        string max = NTDtbl.Compute("Max(" + xx + ")", criteria).ToString();

                        string min2 = NTDtbl.Compute("Min(" + yy + ")", criteria).ToString();
                        string max2 = NTDtbl.Compute("Max(" + yy + ")", criteria).ToString();

                        if (min != "") histolist[count].Min = float.Parse(min);
                        if (max != "") histolist[count].Max = float.Parse(max);

                        if (min2 != "") histolist[count].Min2 = float.Parse(min2);
                        if (max2 != "") histolist[count].Max2 = float.Parse(max2);

                        // The output table keeps only the x and y columns, typed double, and is
                        // named after the chart title.
                        DataTable histodata = new DataTable();
                        histodata.Columns.Add(xx, typeof(double));
                        histodata.Columns.Add(yy, typeof(double));
                        for (int j = 0; j < founds.Length; j++)
                        {
                            histodata.Rows.Add(founds[j][xx], founds[j][yy]);
                        }
                        histodata.TableName = histolist[count].Title;
                        histolist[count].HistoData = histodata;
                    }
                    // Incremented even when no rows matched, keeping each Histo aligned with its
                    // group value.
                    count++;
                }
            }
            return histolist;
        }


        /// <summary>
        /// Produces exactly one Histo per parameter pair; grouping happens inside each Histo rather
        /// than across array entries.
        /// </summary>
        public Histo[] GetCombinedScatterPlotReport(DataTable CurrentRawDataTable, DataTable CurrentTestInfoTable)
        {
            int grpcount = 1;

            int combcount = CountPairs(CurrentTestInfoTable.Rows.Count);
            string[,] combinations = new string[combcount, 6];

            int count = 0;
            for (int i = 0; i < CurrentTestInfoTable.Rows.Count; i++)
            {
                string title = CurrentTestInfoTable.Rows[i]["TestName"].ToString();
                string x = CurrentTestInfoTable.Rows[i]["Para"].ToString();
                string xunit = CurrentTestInfoTable.Rows[i]["Unit"].ToString();
                for (int j = i + 1; j < CurrentTestInfoTable.Rows.Count; j++)
                {
                    string y = CurrentTestInfoTable.Rows[j]["Para"].ToString() ;
                    string yunit  = CurrentTestInfoTable.Rows[j]["Unit"].ToString();
                    string ytitle= CurrentTestInfoTable.Rows[j]["TestName"].ToString();
                    combinations[count, 0] = x;
                    combinations[count, 1] = y;
                    combinations[count, 2] = xunit;
                    combinations[count, 3] = yunit;
                    combinations[count, 4] = title;
                    combinations[count, 5] = ytitle;
                    count++;
                }
            }
            int siglecount = grpcount * combcount;
            Histo[] histolist = new Histo[siglecount];

            int resultcount = 0;
            for (int i = 0; i < combcount; i++)
            {
                Histo subres = BuildCombinedSeries(CurrentRawDataTable, CurrentTestInfoTable, combinations[i, 0], combinations[i, 1], combinations[i, 4], combinations[i, 5], combinations[i, 2], combinations[i, 3]);
                histolist[resultcount] = subres;
                resultcount++;
            }
            return histolist;
        }

        /// <summary>
        /// Unlike BuildScatterSeries, the group split comes after the range computation, so all
        /// groups of one pair share one set of axis bounds.
        /// </summary>
        private Histo BuildCombinedSeries(DataTable CurrentRawDataTable, DataTable CurrentTestInfoTable, string parax, string paray, string title, string ytitle, string x, string y)
        {
            Histo histo = new Histo();

            DataTable temDt = CurrentRawDataTable;

            if (temDt.Rows.Count > 0)
            {
                string xx = "[" + parax;
                string yy = "[" + paray;
                string[] grpvalues = GetGrpValues(GroupSeparator);
                // A blank separator collapses the groups to a single pass with no filter.
                if (GroupSeparator.Trim() == "") grpvalues = new string[] { "" };

                // The first matching test-info row gives the x unit and limits; empty limit text
                // leaves the property unset.
                DataRow[] foundrow = CurrentTestInfoTable.Select("Para=" + parax, "");
                object HLMrow = null;
                object LLMrow = null;

                histo.Title = title + " / " + ytitle + " (Group: " + GroupSeparator;
                histo.TitleY = y;
                histo.TitleX = x;
                if (foundrow.Length != 0)
                {
                    histo.UnitX = foundrow[0]["Unit"].ToString();
                    
                    if (!string.IsNullOrEmpty(foundrow[0]["HLM"].ToString()))
                    {
                        HLMrow = foundrow[0]["HLM"];
                        histo.HLM = HLMrow;
                    }
                    
                    if (!string.IsNullOrEmpty(foundrow[0]["LLM"].ToString()))
                    {
                        LLMrow = foundrow[0]["LLM"];
                        histo.LLM = LLMrow;
                    }
                    
                }

                // Same lookup for the y parameter into Unit, HLM2 and LLM2.
                foundrow = CurrentTestInfoTable.Select("Para=" + paray, "");
                HLMrow = null;
                LLMrow = null;
                if (foundrow.Length != 0)
                {
                    histo.Unit = foundrow[0]["Unit"].ToString();
                    
                    if (!string.IsNullOrEmpty(foundrow[0]["HLM"].ToString()))
                    {
                        HLMrow = foundrow[0]["HLM"];
                        histo.HLM2 = HLMrow;
                    }
                    
                    if (!string.IsNullOrEmpty(foundrow[0]["LLM"].ToString()))
                    {
                        LLMrow = foundrow[0]["LLM"];
                        histo.LLM2 = LLMrow;
                    }
                    
                }


                

                // No group filter here: the bounds alone decide which rows count toward the shared
                // range.
                string criteria = xx + "<99999999 and " + yy + "<9999999";
                DataRow[] founds1 = temDt.Select(criteria, xx);

                if (founds1.Length != 0)
                {
                    //Get the min and max from all data
                    temDt = founds1.CopyToDataTable();

                    // The copy already holds only in-range rows, so no filter is needed for these
                    // aggregates.
                    string min = temDt.Compute("Min(" + xx + ")", "").ToString();
                    string max = temDt.Compute("Max(" + xx + ")", "").ToString();
                    string min2 = temDt.Compute("Min(" + yy + ")", "").ToString();
                    string max2 = temDt.Compute("Max(" + yy + ")", "").ToString();

                    if (min != "") histo.Min = float.Parse(min);
                    if (max != "") histo.Max = float.Parse(max);
                    if (min2 != "") histo.Min2 = float.Parse(min2);
                    if (max2 != "") histo.Max2 = float.Parse(max2);

                    // The DataSet gets one table per group that has rows; groups with none are
                    // left out, so its table count can be below the group count.
                    histo.GroupData = new DataSet();
                    foreach (string dmycount2 in grpvalues)
                    {
                        string filter = GetFilters(GroupSeparator, dmycount2);
                        CheckKeyState();
                        if (GroupSeparator.Trim() == "")
                        {
                            filter = "";
                        }

                        // temDt now refers to the in-range copy, so each group's rows are a subset
                        // of those that set the ranges, sorted by x.
                        DataRow[] founds = temDt.Select(filter, xx);

                        if (founds.Length != 0)
                        {
                            DataTable histodata = new DataTable();
                            histodata.Columns.Add(xx, typeof(double));
                            histodata.Columns.Add(yy, typeof(double));
                            for (int j = 0; j < founds.Length; j++)
                            {
                                histodata.Rows.Add(founds[j][xx], founds[j][yy]);
                            }
                            // Tables are named by group value; DataSet table names must be unique,
                            // so a repeated group value would make Tables.Add throw.
                            histodata.TableName = dmycount2;
                            histo.GroupData.Tables.Add(histodata);
                        }
                    }
                }
            }
            return histo;
        }

        /// <summary>
        /// The grid is indexed [test row, group]; the GroupColumn2 values must not be empty even
        /// when the column name is blank, because grpvalues[0] is read for the single column.
        /// </summary>
        public Histo[,] GetVariabilityChart(DataTable CurrentRawDataTable, DataTable CurrentTestInfoTable)
        {
            Histo[,] histolist;
            string[] grpvalues = GetGrpValues(GroupColumn2);
            int grpcount = grpvalues.Length;
            int testcount = CurrentTestInfoTable.Rows.Count;
            if (GroupColumn2.Trim() == "") grpcount = 1;
            histolist = new Histo[testcount, grpcount];
            //For each test, get histo here
            for (int i = 0; i < testcount; i++)
            {
                // The closing bracket is added only in the filter text below; elsewhere this
                // string is used as is for column lookup and aggregates.
                string paraname = "[" + CurrentTestInfoTable.Rows[i]["Para"].ToString();
                for (int j = 0; j < grpcount; j++)
                {
                    // Convert_Factor must be integer text from -128 to 127, or sbyte.Parse throws;
                    // it is used as a power of ten, e.g. 3 scales 0.0025 to 2.5.
                    sbyte convert_log = sbyte.Parse(CurrentTestInfoTable.Rows[i]["Convert_Factor"].ToString());

                    string temp_unit = ApplyUnitPrefix(CurrentTestInfoTable.Rows[i]["Unit"].ToString(), convert_log);

                    sbyte convert_Factor_sty_LMM = 0;
                    string LLMx_parser = CurrentTestInfoTable.Rows[i]["Convert_Yaxis_LLM"].ToString();

                    // Empty limit factors default to 0, i.e. a multiplier of 1.
                    if (!String.IsNullOrEmpty(LLMx_parser)) convert_Factor_sty_LMM = sbyte.Parse(LLMx_parser);

                    sbyte convert_Factor_sty_HMM = 0;
                    string HLMx_parser = CurrentTestInfoTable.Rows[i]["Convert_Yaxis_HLM"].ToString();

                    if (!String.IsNullOrEmpty(HLMx_parser)) convert_Factor_sty_HMM = sbyte.Parse(HLMx_parser);

                    //using conversion factor for limit
                    string LLM = CurrentTestInfoTable.Rows[i]["LLM"].ToString();
                    if (LLM != "")
                    {
                        // Each limit is scaled by its own factor and kept as text, e.g. LLM "1.5"
                        // with factor -3 gives 0.0015; an empty limit stays empty.
                        LLM = ((float.Parse(LLM)) * Math.Pow(10, (convert_Factor_sty_LMM))).ToString();
                    }

                    string HLM = CurrentTestInfoTable.Rows[i]["HLM"].ToString();
                    if (HLM != "")
                    {
                        HLM = ((float.Parse(HLM)) * Math.Pow(10, (convert_Factor_sty_HMM))).ToString();
                    }

                    // Rows must match the group and lie below the bound; with no group filter only
                    // the bound applies.
                    string filter = GetFilters(GroupColumn2, grpvalues[j]);
                    if (!string.IsNullOrEmpty(filter))
                    {
                        filter = filter + " and " + paraname + "]<99999999";
                    }
                    else
                    {
                        filter = paraname + "]<99999999";
                    }

                    // Titles and limits are set before the data query, so a cell with no rows
                    // still carries labels and limits.
                    histolist[i, j] = new Histo();

                    histolist[i, j].Title = paraname + " / " + CurrentTestInfoTable.Rows[i]["TestName"].ToString();
                    histolist[i, j].TitleY = paraname + " / " + CurrentTestInfoTable.Rows[i]["TestName"].ToString() + " (" + temp_unit + ")";
                    histolist[i, j].TitleX = GroupColumn2 + " / " + grpvalues[j];
                    histolist[i, j].Unit = temp_unit;
                    histolist[i, j].HLM = HLM; //decimal conversion
                    histolist[i, j].LLM = LLM; //decimal conversion

                    // Sorting ascending by the parameter lets the quartile step below read values
                    // by row position.
                    DataRow[] founds = CurrentRawDataTable.Select(filter, paraname);

                    if (founds.Length != 0)
                    {
                        DataTable temDt = founds.CopyToDataTable();

                        foreach (DataRow item in temDt.Rows)
                        {
                            // The DataRow indexer gives DBNull rather than null for missing
                            // values; DBNull's text is empty, so such cells are skipped.
                            if (item[paraname] != null && !string.IsNullOrEmpty(item[paraname].ToString()))
                            {

                                // The cast unboxes, so the column must be of type float or it
                                // throws; the double result is converted back to the column type
                                // on assignment. Scaling happens after sorting, so a positive
                                // multiplier keeps the order.
                                item[paraname] = ((float)item[paraname] * Math.Pow(10, (convert_log)));
                            }

                        }

                        // Mean, min and max are computed on the scaled copy, so they are in the
                        // same units as temp_unit.
                        string mean = temDt.Compute("Avg(" + paraname + ")", "").ToString();

                        string min = temDt.Compute("Min(" + paraname + ")", "").ToString();
                        string max = temDt.Compute("Max(" + paraname + ")", "").ToString();

                        //assign the avg of the parameter
                        if (!string.IsNullOrEmpty(mean))
                        {
                            histolist[i, j].Mean = float.Parse(mean);
                        }

                        //assign the min of the parameter
                        if (!string.IsNullOrEmpty(min))
                        {
                            histolist[i, j].Min = float.Parse(min);
                        }

                        //assign the max of the parameter
                        if (!string.IsNullOrEmpty(max))
                        {
                            histolist[i, j].Max = float.Parse(max);
                        }


                        //get the median information
                        if (founds.Length > 3)
                        {

                            string median = temDt.Rows[temDt.Rows.Count / 2][paraname].ToString();
                            string q1 = temDt.Rows[temDt.Rows.Count / 4][paraname].ToString();
                            string q3 = temDt.Rows[temDt.Rows.Count * 3 / 4][paraname].ToString();
                            if (!string.IsNullOrEmpty(median))
                            {
                                histolist[i, j].Median = float.Parse(median);
                            }
                        
                            if (!string.IsNullOrEmpty(q1) && !string.IsNullOrEmpty(q3))
                            {
                                float q1value = float.Parse(q1);
                                float q3value = float.Parse(q3);
                                float iqr = q3value - q1value;
                                histolist[i, j].Q1 = q1value;
                                histolist[i, j].Q3 = q3value;

                                // Tails lie 1.5 interquartile ranges beyond the quartiles, e.g. Q1
                                // 2 and Q3 4 give IQR 2 and tails -1 and 7.
                                histolist[i, j].BoxPlot_LTail = (float)(q1value-1.5*iqr);
                                histolist[i, j].BoxPlot_UTail = (float)(q3value + 1.5 * iqr);
                            }
                        }

                        histolist[i, j].HistoData = temDt.Copy();

                        // Columns are removed from the end backwards so removal does not shift the
                        // unvisited indices; only the parameter column remains in HistoData.
                        for (int k = histolist[i, j].HistoData.Columns.Count - 1; k >= 0; k--)
                        {
                            if (histolist[i, j].HistoData.Columns[k].ColumnName != paraname)
                            {
                                histolist[i, j].HistoData.Columns.Remove(histolist[i, j].HistoData.Columns[k]);
                            }
                        }
                    }
                }
            }
            return histolist;
        }
    }
}
