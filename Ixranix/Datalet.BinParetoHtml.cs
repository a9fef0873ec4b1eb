/*
 * Builds bin pareto output from BinInfoTable: HTML tables spliced into a report template, and
 * per-lot top-N tables in a DataSet. CreateBinParetoHtmlReport loads the template and adds a
 * hard-bin table, then a soft-bin table. LotListContainRetestData picks the path:
 * BuildRetestParetoHtml takes counts from a supplied retest DataSet, and BuildParetoHtml uses
 * filtered BinInfoTable rows. CreateParetoTableSet calls BuildTopBinTable once per distinct lot.
 * MergeDuplicateBins and MergeDuplicateBinCounts collapse rows that share a key by summing their
 * count columns into the first such row.
 */
using System;
using System.IO;
using System.Data;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Management;
using System.Drawing.Imaging;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

namespace Ixranix
{
    public partial class Datalet : Control
    {
        /// <summary>
        /// Reads the whole template at FormatPath and writes the finished HTML to the LBR\C folder
        /// under the startup path, so for LOT_ID "A123" the file is LBR\C\A123_DYN.HTM. The HTML is
        /// also returned. The C folder must already exist, or FileStream throws
        /// DirectoryNotFoundException.
        /// </summary>
        public string CreateBinParetoHtmlReport(string ExportPath, string FormatPath, string LOT_ID, DataSet HBinSet = null, DataSet SBinSet = null)
        {
            string BinParetoHtml = "";
            string ReportPath = Application.StartupPath.TrimEnd('\\') + @"\LBR\";
            Stream s = new FileStream(FormatPath, FileMode.Open, FileAccess.Read);
            System.IO.StreamReader sr = new System.IO.StreamReader(s);
            string str = sr.ReadToEnd();
            sr.Close();
            sr.Dispose();
            s.Close();
            s.Dispose();
            string output = ReportPath + @"C\" + LOT_ID + "_DYN.HTM";
            // Every occurrence of the token LOT_ID1 in the template is replaced, not just the
            // first.
            BinParetoHtml = str.Replace("LOT_ID1", LOT_ID);
            if (LotListContainRetestData == true)
                BinParetoHtml = BuildRetestParetoHtml(LOT_ID, "HBin", HBinSet, BinParetoHtml);
            else
                BinParetoHtml = BuildParetoHtml(LOT_ID, "HBin", BinParetoHtml);
            // The hard-bin pass runs first, and each pass puts its table before the marker and
            // keeps the marker. So the soft-bin table lands after the hard-bin table.
            if (LotListContainRetestData == true)
                BinParetoHtml = BuildRetestParetoHtml(LOT_ID, "SBin", SBinSet, BinParetoHtml);
            else
                BinParetoHtml = BuildParetoHtml(LOT_ID, "SBin", BinParetoHtml);

            // FileMode.Create overwrites any earlier report for the same lot.
            s = new FileStream(output, FileMode.Create, FileAccess.Write);
            StreamWriter ws = new StreamWriter(s);
            ws.Write(BinParetoHtml);
            ws.Close();
            ws.Dispose();
            s.Close();
            s.Dispose();
            return BinParetoHtml;
        }
        #region - Retest - 
        /// <summary>
        /// Builds the table from the retest DataSet, whose counts sit in one summary row as Sum_Bin
        /// columns. BinInfoTable supplies only each bin's name and pass/fail flag. Returns
        /// replaceTagString unchanged when no nonzero counts are found.
        /// </summary>
        private string BuildRetestParetoHtml(string LOT, string BinType, DataSet ds, string replaceTagString)
        {
            // Only rows whose WaferID equals BinType ("HBin" or "SBin") and whose BinCode1 is
            // empty supply descriptions.
            var filter = BinInfoTable.AsEnumerable().Cast<DataRow>().Where(
                row => row["WaferID"].ToString() == BinType && row["BinCode1"].ToString() == "");
            Dictionary<ushort, KeyValuePair<string, char>> BinDescription = new Dictionary<ushort, KeyValuePair<string, char>>();
            foreach (DataRow row in filter)
            {
                // When a bin appears more than once, the first row's description and flag are
                // kept.
                if (!BinDescription.ContainsKey((ushort)row["Bin"]))
                {
                    // Only the first character of PassOrFail is stored, so that value must be
                    // non-empty.
                    BinDescription[(ushort)row["Bin"]] = new KeyValuePair<string, char>(row["BinDescription"].ToString(), row["PassOrFail"].ToString()[0]);
                }
            }
            // Clone copies the schema but not the rows, so new rows get the same columns as
            // BinInfoTable.
            DataTable ParetoTable = BinInfoTable.Clone();
            string totalTested = "";
            foreach (DataTable retestDataTable in ds.Tables)
            {
                // Only the table named "LOT" plus the lot id is used, so lot "A123" needs a table
                // named "LOTA123". With no match, ParetoTable stays empty and no HTML is added.
                if (("LOT" + LOT) == retestDataTable.TableName)
                {
                    foreach (DataRow rRow in retestDataTable.Rows)
                    {
                        // The row with an empty PassOrFail is treated as the summary row, and its
                        // Total becomes the percentage denominator.
                        if (rRow["PassOrFail"].ToString() == "")
                        {
                            totalTested = rRow["Total"].ToString();
                            // Columns from index 3 on must be named Sum_Bin followed by a number
                            // and must hold uint values. For example, "Sum_Bin12" gives bin 12.
                            for (int col = 3; col < retestDataTable.Columns.Count; col++)
                            {
                                string binColName = retestDataTable.Columns[col].ToString();
                                ushort binCode = ushort.Parse(binColName.Replace("Sum_Bin", ""));
                                uint count = (uint)rRow[binColName];
                                string binDescription = "";
                                // A bin with no description row gets an empty name and counts as a
                                // fail, so it is coloured red.
                                char passFail = 'F';
                                if (BinDescription.ContainsKey(binCode))
                                {
                                    binDescription = BinDescription[binCode].Key;
                                    passFail = BinDescription[binCode].Value;
                                }
                                DataRow newRow = ParetoTable.NewRow();
                                newRow["Id"] = ParetoTable.Rows.Count;
                                newRow["Bin"] = binCode;
                                // WaferID receives only the first character, 'H' or 'S', of
                                // BinType.
                                newRow["WaferID"] = BinType[0];
                                newRow["Gross"] = count;
                                newRow["BinDescription"] = binDescription;
                                newRow["PassOrFail"] = passFail;
                                ParetoTable.Rows.Add(newRow);
                            }
                        }
                    }
                    // Drops zero-count bins and orders the rest by count, largest first.
                    List<DataRow> keptRows = ParetoTable.AsEnumerable().Cast<DataRow>().Where(row => (uint)row["Gross"] > 0).OrderByDescending(row => (uint)row["Gross"]).ToList();
                    // CopyToDataTable throws on an empty sequence, so an empty clone is used when
                    // every count is zero.
                    ParetoTable = keptRows.Count > 0 ? keptRows.CopyToDataTable() : ParetoTable.Clone();
                }
            }
            // When there are no rows, nothing is inserted and the template keeps its marker
            // untouched.
            if (ParetoTable != null && ParetoTable.Rows.Count > 0)
            {
                string TableString = "<center>\n";
                // The table id becomes HardBin or SoftBin.
                if (BinType == "HBin")
                    BinType = "HardBin";
                else
                    BinType = "SoftBin";
                TableString += "<table class=\"GeneratedTable\" id=\"" + BinType + "\" >\n";
                TableString += "<tr>\n";
                TableString += "<th class=\"table-headrow\">Bin</th>\n";
                TableString += "<th class=\"table-headrow\">Bin Name</th>\n";
                TableString += "<th class=\"table-headrow\">Count</th>\n";
                TableString += "<th class=\"table-headrow\">Percent</th>\n";
                // Two hidden columns carry each row's colour and its unrounded percent next to the
                // visible cells.
                TableString += "<th hidden=\"hidden\">Color</th><th hidden=\"hidden\">Value</th>\n";
                TableString += "</tr>";
                if (ParetoTable.Rows.Count > 0)
                {
                    foreach (DataRow row in ParetoTable.Rows)
                    {
                        int currentCount = 0;
                        string currentCount1 = row["Gross"].ToString();
                        if (currentCount1 != "")
                        {
                            currentCount = int.Parse(currentCount1);
                        }
                        int Total = 0;
                        float percent = 0;
                        string colors = "black";
                        string PassFail = row["PassOrFail"].ToString();
                        if (totalTested != null && totalTested.ToString() != "")
                        {
                            // The total is re-parsed for every row, and a non-numeric Total throws
                            // FormatException. A total of zero leaves percent at 0.
                            Total = int.Parse(totalTested);
                            if (Total > 0)
                            {
                                // For example, 25 of 400 tested gives 25 * 100.0 / 400 = 6.25.
                                percent = (float)((currentCount * 100.0) / Total);
                            }
                        }
                        if (PassFail == "F")
                        {
                            colors = "red";
                        }
                        TableString += "<tr>\n";
                        TableString += "<td class=\"table-row\">" + row["Bin"].ToString() + "</td>\n";
                        TableString += "<td class=\"table-row\">" + row["BinDescription"].ToString() + "</td>\n";
                        TableString += "<td class=\"table-row\">" + row["Gross"].ToString() + "</td>\n";
                        // The visible percent shows two decimals, and the hidden copy keeps float
                        // precision.
                        TableString += "<td class=\"table-row\">" + percent.ToString("F2") + "</td> \n";
                        TableString += "<td hidden=\"hidden\">" + colors + "</td><td hidden=\"hidden\">" + percent.ToString() + "</td> \n";
                        TableString += "</tr>";
                    }
                }
                TableString += "</table>\n</center>\n";
                // The marker is written back after the table so the next pass can insert its table
                // after this one.
                replaceTagString = replaceTagString.Replace("<!--BIN_PARETO_TABLE-->", TableString + "<!--BIN_PARETO_TABLE-->");
            }
            
            return replaceTagString;
        }
        #endregion

        #region - Non Retest - 
        /// <summary>
        /// Non-retest path. It selects BinInfoTable rows by GetFilters plus WaferID, merges
        /// duplicate bins, and emits the same HTML layout as the retest path.
        /// </summary>
        private string BuildParetoHtml(string LOT, string BinType, string replaceTagString)
        {
            string filterStr = GetFilters("N", LOT);
            // When GetFilters returns an expression, the WaferID condition is joined to it with
            // "and". Otherwise the WaferID condition is the whole filter.
            if (!string.IsNullOrEmpty(filterStr)) filterStr += " and WaferID='" + BinType + "'"; else filterStr = " WaferID='" + BinType + "'";
            DataRow[] rows = BinInfoTable.Select(filterStr, "Gross desc");
            if (rows.Length > 0)
            {
                DataTable ParetoTable = MergeDuplicateBins(rows.CopyToDataTable());
                // The denominator is the largest Total among the filtered rows, not the sum of the
                // bin counts.
                string totalTested = BinInfoTable.Compute("Max(Total)", filterStr).ToString();
                string TableString = "<center>\n";
                if (BinType == "HBin")
                    BinType = "HardBin";
                else
                    BinType = "SoftBin";
                TableString += "<table class=\"GeneratedTable\" id=\"" + BinType + "\" >\n";
                TableString += "<tr>\n";
                TableString += "<th class=\"table-headrow\">Bin</th>\n";
                TableString += "<th class=\"table-headrow\">Bin Name</th>\n";
                TableString += "<th class=\"table-headrow\">Count</th>\n";
                TableString += "<th class=\"table-headrow\">Percent</th>\n";
                TableString += "<th hidden=\"hidden\">Color</th><th hidden=\"hidden\">Value</th>\n";
                TableString += "</tr>";
                if (ParetoTable.Rows.Count > 0)
                {
                    foreach (DataRow row in ParetoTable.Rows)
                    {
                        int currentCount = 0;
                        string currentCount1 = row["Gross"].ToString();
                        if (currentCount1 != "")
                        {
                            currentCount = int.Parse(currentCount1);
                        }
                        int Total = 0;
                        float percent = 0;
                        string colors = "black";
                        string PassFail = row["PassOrFail"].ToString();
                        if (totalTested != null && totalTested.ToString() != "")
                        {
                            Total = int.Parse(totalTested);
                            if (Total > 0)
                            {
                                percent = (float)((currentCount * 100.0) / Total);
                            }
                        }
                        if (PassFail == "F")
                        {
                            colors = "red";
                        }
                        TableString += "<tr>\n";
                        TableString += "<td class=\"table-row\">" + row["Bin"].ToString() + "</td>\n";
                        TableString += "<td class=\"table-row\">" + row["BinDescription"].ToString() + "</td>\n";
                        TableString += "<td class=\"table-row\">" + row["Gross"].ToString() + "</td>\n";
                        TableString += "<td class=\"table-row\">" + percent.ToString("F2") + "</td> \n";
                        TableString += "<td hidden=\"hidden\">" + colors + "</td><td hidden=\"hidden\">" + percent.ToString() + "</td> \n";
                        TableString += "</tr>";
                    }
                }
                TableString += "</table>\n</center>\n";
                replaceTagString = replaceTagString.Replace("<!--BIN_PARETO_TABLE-->", TableString + "<!--BIN_PARETO_TABLE-->");
            }
            
            return replaceTagString;
        }
        #endregion

        /// <summary>
        /// Returns null when no rows match. Otherwise returns at most top rows of bin, name, count
        /// and percent, in a table named after the lot.
        /// </summary>
        private DataTable BuildTopBinTable(string LotID, string WaferID, int top = 10)
        {
            string filterStr = GetFilters("N", LotID);
            if (!string.IsNullOrEmpty(filterStr)) filterStr += " and WaferID='" + WaferID + "'"; else filterStr = " WaferID='" + WaferID + "'";
            DataRow[] rows = BinInfoTable.Select(filterStr, "Gross desc");
            if (rows.Length == 0) return null;
            DataTable ParetoTable = MergeDuplicateBins(rows.CopyToDataTable());
            ParetoTable.DefaultView.Sort = "Gross desc";
            // The table is re-sorted after merging because summed duplicates can outgrow rows that
            // came before them. ToTable keeps the sorted order.
            ParetoTable = ParetoTable.DefaultView.ToTable();
            DataTable newDataTable = null;
            int i = 0;
            if (rows.Length > 0)
            {
                // The table is named after LotID, and the lot ids from CreateParetoTableSet are
                // distinct, so the names in the DataSet do not clash.
                newDataTable = new DataTable(LotID);
                newDataTable.Columns.Add("Bin", typeof(ushort));
                newDataTable.Columns.Add("BinDescription", typeof(string));
                newDataTable.Columns.Add("Gross", typeof(uint));
                newDataTable.Columns.Add("percent", typeof(double));
                // Percentages here are shares of the summed merged counts. For example, counts of
                // 30 and 10 give a total of 40, so the first bin shows 75.
                uint totalGross = (uint)ParetoTable.AsEnumerable().Cast<DataRow>().Select(row => (uint)row["Gross"]).Sum(g => g); ;
                foreach (DataRow row in ParetoTable.Rows)
                {
                    newDataTable.Rows.Add(new Object[] { row["Bin"], row["BinDescription"], row["Gross"], Math.Round(((uint)row["Gross"] * 100.0) / totalGross, 2) });
                    i++;
                    // The limit is checked after each add, so at least one row is added even when
                    // top is 0.
                    if (i >= top) break;
                }
            }
            return newDataTable;
        }
        /// <summary>
        /// Collects one top-N table per distinct LOT_ID in LotInfoTable. Lots with no matching bin
        /// rows add no table.
        /// </summary>
        public DataSet CreateParetoTableSet(string BinType, int TopNum)
        {
            DataSet ParetoDataSet = new DataSet();
            List<string> lotIDList = LotInfoTable.AsEnumerable().Cast<DataRow>().Select(row =>
                row["LOT_ID"].ToString()
            ).Distinct().ToList();
            foreach (string lotID in lotIDList)
            {
                DataTable paretoDT = BuildTopBinTable(lotID, BinType, TopNum);
                if (paretoDT != null) ParetoDataSet.Tables.Add(paretoDT);
            }
            return ParetoDataSet;
        }
        /// <summary>
        /// Keeps the first row for each bin, name and pass/fail combination and adds later matches'
        /// Gross to it. Rows keep the order in which each key first appears.
        /// </summary>
        private DataTable MergeDuplicateBins(DataTable s)
        {
            DataTable dt2 = s.Clone();
            Dictionary<string, int> retainedRecord = new Dictionary<string, int>();
            foreach (DataRow dr in s.Rows)
            {
                // For example, bin 5 named Open with flag F gives the key "5_Open_F".
                string key = dr["Bin"].ToString() + "_" + dr["BinDescription"].ToString() + "_" + dr["PassOrFail"].ToString();
                if (retainedRecord.ContainsKey(key))
                {
                    // Gross must hold uint values in both tables, or the casts throw
                    // InvalidCastException.
                    dt2.Rows[retainedRecord[key]]["Gross"] = (uint)dt2.Rows[retainedRecord[key]]["Gross"] + (uint)dr["Gross"];
                    continue;
                }
                else
                {
                    // The index is recorded before the row is added, so it equals the position the
                    // new row will take.
                    retainedRecord.Add(key, dt2.Rows.Count);
                    dt2.Rows.Add(dr.ItemArray);
                }
            }
            return dt2;
        }
        /// <summary>
        /// Same merge as MergeDuplicateBins, but the key uses WaferSn in place of Bin, and it sums
        /// both FGross and dut_count, which must hold uint values.
        /// </summary>
        private DataTable MergeDuplicateBinCounts(DataTable s)
        {
            DataTable dt2 = s.Clone();
            Dictionary<string, int> retainedRecord = new Dictionary<string, int>();
            foreach (DataRow dr in s.Rows)
            {
                string key = dr["WaferSn"].ToString() + "_" + dr["BinDescription"].ToString() + "_" + dr["PassOrFail"].ToString();
                if (retainedRecord.ContainsKey(key))
                {
                    dt2.Rows[retainedRecord[key]]["FGross"] = (uint)dt2.Rows[retainedRecord[key]]["FGross"] + (uint)dr["FGross"];
                    dt2.Rows[retainedRecord[key]]["dut_count"] = (uint)dt2.Rows[retainedRecord[key]]["dut_count"] + (uint)dr["dut_count"];
                    continue;
                }
                else
                {
                    retainedRecord.Add(key, dt2.Rows.Count);
                    dt2.Rows.Add(dr.ItemArray);
                }
            }
            return dt2;
        }
    }
}
