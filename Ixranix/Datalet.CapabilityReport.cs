using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using System.IO;
using System.Data;
using System.Linq;
namespace Ixranix
{
    public partial class Datalet : Control
    {
        /// <summary>
        /// Get filters based on grouping of history table and result table index
        /// Used in Yield Snapshot flow
        /// </summary>
        /// <param name="Con1"></param>
        /// <param name="Val1"></param>
        /// <param name="Con2"></param>
        /// <param name="Val2"></param>
        /// <param name="Order"></param>
        /// <returns></returns>
        public string GetFileters(string Con1, string Val1, string Con2, string Val2, string Order)
        {
            string grps = "";
            if (Con1.Trim() != "")
            {
                // The condition string matches Con1 to Val1 and Con2 to Val2, with the values
                // quoted as given; rows come back
                // sorted by Order.
                DataRow[] drs = LotInfoTable.Select(Con1 + " is not null and " + Con1 + " = '" + Val1 + "' and " + Con2 + " is not null and " + Con2 + " = '" + Val2 + "'", Order);
                ArrayList al = new ArrayList();
                for (int i = 0; i < drs.Length; i++)
                {
                    // ArrayList.IndexOf is a linear scan, so collecting distinct lot IDs this way
                    // costs quadratic time in the number of matching rows.
                    if ((al.IndexOf(drs[i]["LOT_ID"].ToString())) < 0) al.Add(drs[i]["LOT_ID"].ToString());
                }
                string[] LOTs = new string[al.Count];
                for (int j = 0; j < al.Count; j++) { LOTs[j] = al[j].ToString(); }

                // A filter is built only when the matching lots are fewer than the rows in
                // LotInfoTable; otherwise an empty string comes back, which Select treats as no
                // filter and so returns every row.
                if (LOTs.Length < LotInfoTable.Rows.Count)
                {
                    foreach (string s in LOTs)
                    {
                        // Lot clauses are joined with "or", so three lots A, B and C give
                        // "([LOT_ID]='A') or ([LOT_ID]='B') or ([LOT_ID]='C')".
                        if (grps == "") grps += "([LOT_ID]='" + s + "')"; else grps += " or ([LOT_ID]='" + s + "')";
                    }
                }
            }
            // When an empty lot ID appears anywhere but first, its clause is followed by " or",
            // and the whole expression is wrapped so that rows with an empty LOT_ID are excluded.
            if (grps.IndexOf("[LOT_ID]='') or") > 0) grps = "([LOT_ID]!='') and ( " + grps + " ) ";
            return grps;
        }


        /// <summary>
        /// Get raw file filters
        /// Used in Capability report flow
        /// </summary>
        /// <param name="Grp">Group name, e.g., 'PROGRAM', 'YEAR', etc.</param>
        /// <param name="GrpValue">Group value, e.g., '9166'</param>
        /// <returns></returns>
        public string GetRawFilters(string Grp, string GrpValue)
        {
            string filter = "";
            if (Grp != "")
            {
                // These three columns hold text, so the value is quoted and matched with "like";
                // any other group column is compared with "=" and no quotes, so its value must
                // already be a valid literal in filter syntax.
                if (Grp == "LOT_ID" || Grp == "WAFER_ID" || Grp == "SBIN_NAME")
                {
                    filter = Grp + " like '" + GrpValue + "'";
                }
                else
                {
                    filter = Grp + " = " + GrpValue;
                }
            }
            return filter;
        }
        /// <summary>
        /// Get filters based on job_name (pchart/xbar_r) or job_rev (cmchart)
        /// </summary>
        /// <param name="JobNameValue"></param>
        /// <param name="TestCodeValue"></param>
        /// <param name="flag"></param>
        /// <returns></returns>
        public string GetFilters(string JobNameValue, string TestCodeValue,bool flag)
        {
            string grps = "";
            // Both values are placed between single quotes as given, so a value that contains a
            // quote changes the expression.
            DataRow[] drs = LotInfoTable.Select("job_name='" + JobNameValue + "' and test_code = '" + TestCodeValue + "'", "LOT_ID");
            ArrayList al = new ArrayList();
            for (int i = 0; i < drs.Length; i++)
            {
                if ((al.IndexOf(drs[i]["LOT_ID"].ToString())) < 0) al.Add(drs[i]["LOT_ID"].ToString());
            }
            string[] LOTs = new string[al.Count];
            for (int j = 0; j < al.Count; j++) { LOTs[j] = al[j].ToString(); }

            // As in GetFileters, an empty string comes back when every row's lot is included, and
            // the caller then reads it as no filter.
            if (LOTs.Length < LotInfoTable.Rows.Count)
            {
                foreach (string s in LOTs)
                {
                    if (grps == "") grps += "([LOT_ID]='" + s + "')"; else grps += " or ([LOT_ID]='" + s + "')";
                }
                // Here the wrap for an empty lot ID only runs when a filter was built.
                if (grps.IndexOf("[LOT_ID]='') or") > 0) grps = "([LOT_ID]!='') and ( " + grps + " ) ";
            }
            return grps;
        }
        /// <summary>
        /// Generic function for getting array of values given some filters
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="ColName"></param>
        /// <param name="rowFilter"></param>
        /// <returns></returns>
        ArrayList GetDistinctValues(DataTable dt, string ColName, string rowFilter)
        {
            DataRow[] drs = dt.Select(rowFilter, ColName);
            ArrayList al = new ArrayList();
            for (int i = 0; i < drs.Length; i++)
            {
                // Values are compared as boxed objects, so values of one type that are equal count
                // as duplicates; a DBNull value can still be added once.
                if ((al.IndexOf(drs[i][ColName])) < 0) al.Add(drs[i][ColName]);
            }
            return al;
        }

        /// <summary>
        /// Get string array of a given column given some filters
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="ColName"></param>
        /// <param name="rowFilter"></param>
        /// <returns></returns>
        string[] GetDistinctValueArray(DataTable dt, string ColName, string rowFilter)
        {
            // Rows are sorted by ColName, so the distinct values come back in ascending order.
            DataRow[] drs = dt.Select(rowFilter, ColName);
            ArrayList al = new ArrayList();
            for (int i = 0; i < drs.Length; i++)
            {
                if ((al.IndexOf(drs[i][ColName])) < 0) al.Add(drs[i][ColName]);
            }
            string[] ss = new string[al.Count];
            for (int j = 0; j < al.Count; j++) { ss[j] = al[j].ToString(); }
            return ss;
        }

        /// <summary>
        /// Gets lot ID value given Lot data-sheet index
        /// </summary>
        /// <param name="lid">LOT_DTL_ID from DB</param>
        /// <returns></returns>
        public string GetLotID(int lid)
        {
            string s = "";
            DataRow[] drs = LotInfoTable.Select("LOT_DTL_ID=" + lid.ToString());
            // This throws IndexOutOfRangeException when no row has this LOT_DTL_ID; when several
            // rows do, the first one is used.
            s = drs[0]["lot_id"].ToString();
            return s;
        }

        /// <summary>
        /// Gets Lot data-sheet index given a lot id value
        /// </summary>
        /// <param name="LOT_ID"></param>
        /// <returns></returns>
        public int GetLid(string LOT_ID)
        {
            int s = 0;
            // The lot ID is quoted as given, and missing rows throw as in GetLotID.
            DataRow[] drs = LotInfoTable.Select("lot_id='" + LOT_ID + "'");
            // The direct cast needs the column to hold Int32; any other numeric type throws
            // InvalidCastException.
            s = (int)drs[0]["lot_dtl_id"];
            return s;
        }

        /// <summary>
        /// Get lookup table of a given key-value pairs.
        /// Hash table is built such that key = keyColumn values, and value = valueColumn values.
        /// </summary>
        /// <param name="dt">DataTable to Lookup on, e.g., result table record</param>
        /// <param name="keyColumn">Column of dt that is used as hash key, e.g., "SITE"</param>
        /// <param name="valueColumn">Column of dt that is used as value, e.g., "INDX"</param>
        /// <returns></returns>
        private Hashtable BuildLookupTable(DataTable dt, string keyColumn, string valueColumn)
        {
            Hashtable ht = new Hashtable();
            // Add Key-Value pair in HashTable
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // For a key that repeats, the first row wins, and later rows with that key are
                // skipped rather than raising a duplicate-key error.
                if (!ht.ContainsKey(dt.Rows[i][keyColumn]))
                    ht.Add(dt.Rows[i][keyColumn], dt.Rows[i][valueColumn]);
            }
            return ht;
        }

        /// <summary>
        /// Get Capability profile distribution report given a raw data record.  
        /// Now support multi-tables
        /// </summary>
        /// <param name="export_path"></param>
        /// <param name="TableIndex"></param>
        /// <returns></returns>
        public ArrayList GetCapabilityReport(string export_path, int TableIndex)
        {
            // The flags are cleared at the start of each report so that they describe only this
            // run; errorMessage is not cleared.
            hasError = false;
            hasWarning = false;

            // A trailing backslash is required because file names are appended straight onto the
            // path.
            if (!export_path.EndsWith("\\"))
            {
                export_path = export_path + @"\";
            }

            ArrayList exports = new ArrayList();

            // A TableIndex of -1 passes this check when any table exists, whereas an index that is
            // too large, or an empty data set, is reported as "Missing Data".
            if (TableIndex < TestInfoTables.Tables.Count && TestInfoTables.Tables.Count > 0)
            {
                // When the index is -1 and there are several tables, one report is produced for
                // each table.
                if (TestInfoTables.Tables.Count > 1 && TableIndex == -1) // Multi-Table with index = -1 (all tables)
                {
                    for (int i = 0; i < TestInfoTables.Tables.Count; i++)
                    {
                        ProcessTable(export_path, ref exports, i);
                    }
                }
                else // Single table or only one table as a result from TableIndex
                {
                    if (TableIndex == -1)
                    {
                        // When there is only one table, -1 is mapped to table 0.
                        TableIndex = 0; // Intentional to use only the first table (in this case Entire Data-Set)
                    }
                    ProcessTable(export_path, ref exports, TableIndex);
                }
            }
            else
            {
                hasError = true;
                errorMessage = "Missing Data";
            }

            return exports;
        }

        void ProcessTable(string export_path, ref ArrayList exports, int TableIndex)
        {
            // The result table is read at the same index, so ResultDataTables must contain at
            // least as many tables as TestInfoTables.
            if (TestInfoTables.Tables[TableIndex] != null && ResultDataTables.Tables[TableIndex] != null)
            {
                if (GroupColumn != "")
                {
                    string[] GrpValues = GetGrpValues(GroupColumn);
                    if (GrpValues.Length == 0)
                    {
                        hasWarning = true; errorMessage = "[Capability Report] No RAW Data available for " + GroupColumn + " and LotID";
                    }
                    foreach (string g in GrpValues)
                    {
                        string filter = GetFilters(GroupColumn, g);
                        // Each group value writes its own file, and its name includes that value.
                        helperFunc(export_path, ref exports, g, filter, TableIndex);
                    }
                }
                else
                {
                    helperFunc(export_path, ref exports, "", "", TableIndex);
                }
            }
            else
            {
                hasError = true;
                errorMessage = "[Capability Report] Missing Test Info or Result Table";
            }
        }

        /// <summary>
        /// Helper function for getting Capability profile distribution report given a merge data record and
        /// possible index column and combined with test info record.
        /// </summary>
        /// <param name="export_path"></param>
        /// <param name="exports"></param>
        /// <param name="IndexColumn"></param>
        /// <param name="rowFilter"></param>
        /// <param name="TableIndex"></param>
        void helperFunc(string export_path, ref ArrayList exports, string IndexColumn, string rowFilter, int TableIndex)
        {
            int index = TableIndex;

            // With no group value the file name ends in "=LOT_ID".
            if (IndexColumn == "") IndexColumn = "LOT_ID";

            DataTable CurrentTestInfoTable = TestInfoTables.Tables[index];
            string TestName = SanitizeTableName(CurrentTestInfoTable.TableName);

            // An empty rowFilter selects every row of the result table.
            DataRow[] CurrentRawTable = ResultDataTables.Tables[index].Select(rowFilter);

            // When no rows match, no file is written and nothing is added to exports.
            if (CurrentRawTable.Length > 0)
            {
                string Export = SubGroupColumn;
                if (SubGroupColumn != "") Export += "\t";
                Export += "Lower Spec Limit\tUpper Spec Limit\tPPM\tOut of Spec Yield" + "\n";

                DataTable dt2 = CurrentRawTable.CopyToDataTable<DataRow>();

                if (SubGroupColumn != "")
                {
                    // The file name is built from the group column and its value without any
                    // cleaning, so a group value must not contain characters that file names
                    // cannot hold.
                    string currentFile = export_path + "Capability_" + TestName + "_by_" + GroupColumn + "=" + IndexColumn + ".csv";

                    // FileMode.Create overwrites any existing report that has the same name.
                    FileStream Xfs = new FileStream(currentFile,
                              FileMode.Create, FileAccess.Write);
                    StreamWriter Xbw = new StreamWriter(Xfs);
                    Xbw.WriteLine(Export);

                    string[] cmpcmptrs = GetGrpValues(SubGroupColumn);
                    if (cmpcmptrs.Length == 0)
                    {
                        hasWarning = true; errorMessage = "[Capability Report] No RAW Data available for " + SubGroupColumn + " and LotID";
                    }

                    foreach (string cmpcmptr_value in cmpcmptrs)
                    {
                        string filter2 = GetFilters(SubGroupColumn, cmpcmptr_value);
                        DataRow[] drs2 = dt2.Select(filter2);
                        if (drs2.Length > 0)
                        {
                            // Subgroups that have no rows in this group are skipped, so no empty
                            // lines are written for them.
                            WriteRowMetrics(Xbw, drs2.CopyToDataTable<DataRow>(), CurrentTestInfoTable, cmpcmptr_value);
                        }
                    }
                    Xbw.Close(); Xfs.Close(); Xbw.Dispose(); Xfs.Dispose();
                    exports.Add(currentFile);
                }
                else
                {
                    string currentFile = export_path + "Capability_" + TestName + "_by_" + GroupColumn + "=" + IndexColumn + ".csv";

                    FileStream Xfs = new FileStream(currentFile,
                              FileMode.Create, FileAccess.Write);
                    StreamWriter Xbw = new StreamWriter(Xfs);
                    Xbw.WriteLine(Export);
                    WriteRowMetrics(Xbw, dt2, CurrentTestInfoTable, "");
                    Xbw.Close(); Xfs.Close(); Xbw.Dispose(); Xfs.Dispose();
                    exports.Add(currentFile);
                }
                dt2.Dispose();
            }
        }

        /// <summary>
        /// Get Capability report given raw data and test info records and write them into
        /// streamwriter for conversion into file later.  This function writes all the values
        /// [results and limits] to a file given CPK, Mean, Sigma values.
        /// </summary>
        /// <param name="Xbw"></param>
        /// <param name="dt2"></param>
        /// <param name="CurrentTestInfoTable"></param>
        /// <param name="IC"></param>
        void WriteRowMetrics(StreamWriter Xbw, DataTable dt2, DataTable CurrentTestInfoTable, string IC)
        {
            string Xexport = "";

            // Test parameters that fail with an exception are skipped, and each one sets the
            // warning flags.
            foreach (DataRow ctirow in CurrentTestInfoTable.Rows) // For each test parameter
            {
                Xexport = IC;
                if (IC != "") Xexport = IC + "\t";

                // mean, sigma and cpk
                try
                {
                    // Compute returns DBNull when no row matches test_number; float.Parse then
                    // throws on the empty string, and the catch below handles that parameter.
                    object sigma = dt2.Compute("StdevP(RESULT)", "test_number=" + ctirow["test_number"]?.ToString() + "");
                    object avg = dt2.Compute("Avg(RESULT)", "test_number=" + ctirow["test_number"]?.ToString() + "");
                    string US_LS = ctirow["TEST_NAME"].ToString(); // US LS
                    float CP = 0;
                    string cpk = "";


                    // Potential issue, if avg or sigma is "" (empty), and code fails
                    float mean = float.Parse(avg.ToString());
                    float sigma_value = float.Parse(sigma.ToString());

                    string llim_cl = ctirow["lo_limit_cl"].ToString();
                    string ulim_cl = ctirow["hi_limit_cl"].ToString();

                    float openToCloseValue = 0;
                    if (ulim_cl != "")
                    {
                        if (llim_cl != "")
                        {
                            // The distance to the nearer spec limit is used. With limits 0 and 10
                            // and a mean of 7, this gives min(3, 7) = 3.
                            if (float.Parse(ulim_cl) - mean < (openToCloseValue = mean - float.Parse(llim_cl)))
                                openToCloseValue = float.Parse(ulim_cl) - mean;
                            else
                                openToCloseValue = openToCloseValue = mean - float.Parse(llim_cl);
                        }
                        else
                        {
                            openToCloseValue = float.Parse(ulim_cl) - mean;
                        }
                    }
                    else
                    {
                        if (llim_cl != "")
                        {
                            openToCloseValue = mean - float.Parse(llim_cl);
                        }
                    }

                    // CP is only written when both limits are present and the spread is positive;
                    // otherwise the value is "#N/A". A single-sided distance is still worked out,
                    // but it goes unused here.
                    if (sigma_value > 0 && llim_cl != "" && ulim_cl != "")
                    {
                        // With a distance of 3 and a sigma of 0.5, CP = 3 / 1.5 = 2.
                        CP = openToCloseValue / (3 * sigma_value);
                        cpk = CP.ToString();
                    }
                    else
                    {
                        cpk = "#N/A";
                    }

                    Xexport = Xexport + ctirow["TEST_NAME"]?.ToString()
                        + "\t" + ctirow["test_code"]?.ToString()
                        + "\t" + ctirow["test_number"]?.ToString()
                        + "\t" + US_LS
                        + "\t" + llim_cl
                        + "\t" + ulim_cl

                        + "\t" + (avg != null ? avg.ToString() : null)
                        + "\t" + (sigma != null ? sigma.ToString() : null)
                        + "\t" + cpk;

                    Xbw.WriteLine(Xexport);

                }
                catch (Exception)
                {
                    // Bit 2 is set on top of ErrorCode, the value that is read here.
                    errorCodeValue = ErrorCode | 2;
                    hasWarning = true; errorMessage = "Error in capability bar chart exported file";
                }

            }

            // The caller's table is disposed here, so it must not be used after this call.
            dt2.Dispose();
        }

        /// <summary>
        /// Get Capability tables given a raw data record, one table per group value.
        /// </summary>
        /// <param name="CurrentRawTable">Raw Data record</param>
        /// <param name="CurrentTestInfoTable"></param>
        /// <param name="ReportProgress">Set the ReportProgress property of BackgroundWorker object</param>
        /// <returns></returns>
        public DataSet GetCapabilitySeperateTables(DataTable CurrentRawTable, DataTable CurrentTestInfoTable, bool ReportProgress)
        {
            DataSet IntDataSet = new DataSet();

            if (CurrentTestInfoTable != null && CurrentRawTable != null)
            {
                if (GroupColumn != "")
                {
                    string[] GrpValues = GetDistinctValueArray(CurrentRawTable, GroupColumn, "");
                    if (GrpValues.Length == 0)
                    {
                        hasWarning = true; errorMessage = "[Capability Report] No RAW Data available for " + GroupColumn + " and LotID";
                    }

                    // This total is used for progress across all groups, so each group adds
                    // test-parameter counts to the shared processed counter.
                    int TotalRecords = GrpValues.Length * CurrentTestInfoTable.Rows.Count;
                    int processed = 0;

                    foreach (string s in GrpValues)
                    {
                        // GetRawFilters is used here because the raw table is filtered directly by
                        // the group column, not through a lot list.
                        string filter = GetRawFilters(GroupColumn, s);

                        IntDataSet.Tables.Add(BuildSeparateTable(s, filter, CurrentRawTable, CurrentTestInfoTable, TotalRecords, ref processed, ReportProgress));
                    }
                }
                else
                {
                    int TotalRecords = CurrentTestInfoTable.Rows.Count;
                    int processed = 0;

                    IntDataSet.Tables.Add(BuildSeparateTable("", "", CurrentRawTable, CurrentTestInfoTable, TotalRecords, ref processed, ReportProgress));
                }
            }
            else
            {
                hasError = true; errorMessage = "[Capability Report] Missing Test Info or Result Table";
            }

            return IntDataSet;
        }

        /// <summary>
        /// Helper function for getting Capability table given a group applied to raw tables.
        /// </summary>
        /// <param name="TableName"></param>
        /// <param name="rowFilter"></param>
        /// <param name="CurrentRawTable"></param>
        /// <param name="CurrentTestInfoTable"></param>
        DataTable BuildSeparateTable(string TableName, string rowFilter, DataTable CurrentRawTable, DataTable CurrentTestInfoTable,
            int TotalRecords, ref int processed, bool ReportProgress)
        {
            // Each table is named after the group value, so two group values must not map to the
            // same name within one DataSet.
            DataTable ResultTable = CreateResultTable(rowFilter, SubGroupColumn);

            // Always Expected a Table Name
            bool genericTableName = false;
            if (TableName == "")
            {
                // An empty table name is replaced with "LOT_ID", and genericTableName records that
                // this was done.
                TableName = "LOT_ID";
                genericTableName = true;
            }

            List<char> TestTypes = new List<char>();
            if (CmpPTR) TestTypes.Add('P');
            if (IncludeMpr) TestTypes.Add('M');
            if (IncludeFtr) TestTypes.Add('F');

            // Only test parameters whose TEST_TYP is one of the included types ('P', 'M' or 'F')
            // are kept; rows where TEST_TYP is null are dropped.
            EnumerableRowCollection<DataRow> filteredRaw = CurrentTestInfoTable.AsEnumerable().Cast<DataRow>().Where(r => (r.Field<char?>("TEST_TYP") != null && TestTypes.Contains((char)r.Field<char?>("TEST_TYP"))));
            // When no test type is included, the table comes back empty.
            if (filteredRaw.Count() > 0)
            {
                DataTable dt2 = filteredRaw.CopyToDataTable<DataRow>();

                // If there is any row that satisfy the row condition, such as:
                // By Site: Row Filter is "SITE=<value>".
                DataRow[] CurrentRawRows = CurrentRawTable.Select(rowFilter);
                if (CurrentRawRows.Length > 0)
                {
                    DataTable dt3 = CurrentRawRows.CopyToDataTable<DataRow>();
                    if (SubGroupColumn != "")
                    {
                        // Subgroup values are drawn from the whole raw table, not only this group,
                        // so some filters may match nothing and are skipped.
                        string[] cmpcmptrs = GetDistinctValueArray(CurrentRawTable, SubGroupColumn, "");
                        if (cmpcmptrs.Length == 0)
                        {
                            hasWarning = true; errorMessage = "[Capability Report] No RAW Data available for " + SubGroupColumn + " and LotID";
                        }

                        foreach (string cmpcmptr_value in cmpcmptrs)
                        {
                            string filter2 = GetRawFilters(SubGroupColumn, cmpcmptr_value);
                            DataRow[] drs2 = dt3.Select(filter2);

                            if (drs2.Length > 0)
                            {
                                AddCapabilityRows(ResultTable, drs2.CopyToDataTable<DataRow>(), dt2, cmpcmptr_value, genericTableName, TableName, TotalRecords, ref processed, ReportProgress);
                            }
                        }
                    }
                    else
                    {
                        AddCapabilityRows(ResultTable, dt3, dt2, "", genericTableName, TableName, TotalRecords, ref processed, ReportProgress);
                    }

                    dt3.Dispose(); 
                }
            }

            return ResultTable;
        }
    }

}
