/*
 * Exports a Datalet's raw result tables as tab-separated text files and builds per-lot yield trend
 * tables from the same results. GetRawDataReport picks one table or, with -1 and several tables
 * loaded, all of them; it optionally splits each table by the values of RowSeparator and writes
 * each part through WriteCsvFile. Each written file starts with a header from BuildHeaderLine and
 * has one BuildDataLine per row, and both skip columns 0 and 1 in favour of a lot ID. Test names
 * in the header come from TestInfoTables at the same table index as the result table.
 * GetYieldTrend samples each lot's rows at a fixed interval and records running pass percentages
 * per site in tables shaped by StructYTTable. Failures set hasError and an error message instead
 * of throwing, so callers should check hasError after each call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Data;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
namespace Ixranix {
    public partial class Datalet : Control {
        #region "Export Raw Data Report"
        /// <summary>
        /// Returns the paths of every file written, in write order. The list may be empty when an
        /// error occurred or when every group selected no rows. hasError is cleared first so it
        /// reflects only this call.
        /// </summary>
        public ArrayList GetRawDataReport(string export_path, int TableIndex) {
            this.hasError = false;
            // The folder and file name are joined by plain concatenation, so a trailing backslash
            // is forced here.
            if (!export_path.EndsWith("\\")) {
                export_path = export_path + "\\";
            }
            ArrayList returnPaths = new ArrayList();
            string fpath;
            if (TableIndex < this.ResultDataTables.Tables.Count && this.ResultDataTables.Tables.Count > 0) {
                // Index -1 means "all tables" only when more than one table is loaded. With
                // exactly one table, it falls to the else branch and becomes index 0.
                if (this.ResultDataTables.Tables.Count > 1 && TableIndex == -1) {
                    for (int i = 0; i < this.ResultDataTables.Tables.Count; i++) {
                        DataTable tbl = this.ResultDataTables.Tables[i];
                        if (tbl != null) {
                            string filenameH = SanitizeTableName(tbl.TableName);
                            string wstr = this.BuildHeaderLine(tbl, i);
                            // When RowSeparator names a column, one file is written per distinct
                            // value of it. For example, RowSeparator "SITE_NUM" with value 3 gives
                            // "<table>_(SITE_NUM=3).txt".
                            if (this.RowSeparator != "") {
                                string[] gps = this.GetGrpValues(this.RowSeparator);
                                foreach (string str in gps) {
                                    string fstr = this.GetFilters(this.RowSeparator, str);
                                    DataRow[] rows = tbl.Select(fstr);
                                    // Groups with no matching rows produce no file and no path.
                                    if (rows.Length != 0) {
                                        string fpath1 = export_path + filenameH + "_(" + this.RowSeparator + "=" + str + ").txt";
                                        this.WriteCsvFile(rows.CopyToDataTable(), fpath1, wstr);
                                        returnPaths.Add(fpath1);
                                    }
                                }
                            } else {
                                fpath = export_path + filenameH + ".txt";
                                this.WriteCsvFile(tbl, fpath, wstr);
                                returnPaths.Add(fpath);
                            }
                        } else {
                            // The loop keeps going after a null table, so other tables are still
                            // exported while the error stays flagged.
                            this.hasError = true;
                            this.errorMessage = "Unabled to read Raw Data for file:";
                        }
                    }
                } else {
                    if (TableIndex == -1) {
                        TableIndex = 0;
                    }
                    DataTable tbl = this.ResultDataTables.Tables[TableIndex];
                    if (tbl != null) {
                        string filenameH = SanitizeTableName(tbl.TableName);
                        string wstr = this.BuildHeaderLine(tbl, TableIndex);
                        if (this.RowSeparator != "") {
                            string[] gps = this.GetGrpValues(this.RowSeparator);
                            foreach (string str in gps) {
                                string fstr = this.GetFilters(this.RowSeparator, str);
                                DataRow[] rows = tbl.Select(fstr);
                                if (rows.Length != 0) {
                                    string fpath1 = export_path + filenameH + "_(" + this.RowSeparator + "=" + str + ").txt";
                                    this.WriteCsvFile(rows.CopyToDataTable(), fpath1, wstr);
                                    returnPaths.Add(fpath1);
                                }
                            }
                        } else {
                            fpath = export_path + filenameH + ".txt";
                            this.WriteCsvFile(tbl, fpath, wstr);
                            returnPaths.Add(fpath);
                        }
                    } else {
                        this.hasError = true;
                        this.errorMessage = "Unabled to read Raw Data for file:";
                    }
                }
            } else {
                this.hasError = true;
                this.errorMessage = "Selection outof index";
            }
            return returnPaths;
        }
        private void WriteCsvFile(DataTable table, string fpath, string wstr) {
            // A blank path writes nothing and reports nothing.
            if (fpath.Trim() != "") {

                // FileMode.Create replaces any existing file with the same name.
                FileStream fileStream = new FileStream(fpath, FileMode.Create, FileAccess.Write);

                StreamWriter sw = new StreamWriter(fileStream);

                // The header comes first, and then each row in table order. Count is taken from
                // this table, which for split groups is the CopyToDataTable copy with the same
                // columns.
                sw.WriteLine(wstr);
                int count = table.Columns.Count;
                foreach (DataRow dr in table.Rows) {
                    sw.WriteLine(this.BuildDataLine(dr, count));
                }
                sw.Close();
                sw.Dispose();
                fileStream.Close();
                fileStream.Dispose();
            }
        }
        /// <summary>
        /// At least 12 columns are required. Columns 0 and 1 become a single "Lot ID" heading to
        /// match BuildDataLine, and columns 2 to 11 keep their names.
        /// </summary>
        private string BuildHeaderLine(DataTable tbl, int TableIndex) {
            string hstr = "Lot ID";
            for (int i = 2; i < 12; i++) {
                hstr += "\t" + tbl.Columns[i].ColumnName;
            }
            // From column 12 on, each heading gets "/" plus its test name. A column "TNUM1001" is
            // looked up as test number "1001". If no test matches, the heading is "TNUM1001/".
            for (int i = 12; i < tbl.Columns.Count; i++) {
                hstr += "\t" + tbl.Columns[i].ColumnName + "/" + this.GetTestNameByNum(tbl.Columns[i].ColumnName.Replace("TNUM", ""), TableIndex);
            }

            return hstr;
        }
        #endregion

        #region "public helper function"
        /// <summary>
        /// This is a linear scan that compares strings exactly and returns the first match. It
        /// returns an empty string when nothing matches.
        /// </summary>
        public string GetTestNameByNum(string TestNum, int TableIndex) {
            String TestName = "";
            foreach (DataRow dr in this.TestInfoTables.Tables[TableIndex].Rows) {
                if (dr["TEST NUM"].ToString() == TestNum) {
                    TestName = dr["TEST NAME"].ToString();
                    break;
                }
            }
            return TestName;
        }
        /// <summary>
        /// TID is used as a row position in the test info table, not as a test number. An empty
        /// Hashtable is returned when the position is past the last row.
        /// </summary>
        public Hashtable GetTestAttributesByNum(int TID, int TableIndex) {
            string TestNum = "";
            string TestName = "";
            string LoLimit = "";
            string UpLimit = "";
            string Units = "";
            Hashtable tmpht = new Hashtable();
            if (TestInfoTables.Tables[TableIndex].Rows.Count > TID) {
                DataRow dr = TestInfoTables.Tables[TableIndex].Rows[TID];
                TestNum = dr["TEST NUM"].ToString();
                TestName = dr["TEST NAME"].ToString();
                LoLimit = dr["LOW LIMIT"].ToString();
                UpLimit = dr["HIGH LIMIT"].ToString();
                Units = dr["UNITS"].ToString();
                tmpht.Add("TEST NUM", TestNum);
                tmpht.Add("TEST NAME", TestName);
                tmpht.Add("LOW LIMIT", LoLimit);
                tmpht.Add("HIGH LIMIT", UpLimit);
                tmpht.Add("UNITS", Units);
            }
            return tmpht;
        }
        /// <summary>
        /// The "Program" value of the row is cast to int and turned into the lot ID that replaces
        /// columns 0 and 1. The remaining cells follow, separated by tabs.
        /// </summary>
        private string BuildDataLine(DataRow dr, int count) {
            string wstr = GetLotID((int)dr["Program"]);
            for (int i = 2; i < count; i++) {
                wstr += "\t" + dr[i].ToString();
            }
            return wstr;
        }
        private string SanitizeTableName(string tbn) {
            // Removes / : * ? " < > | so the name can be used in a file name. Backslash is not
            // removed. For example, "Lot:A/B" becomes "LotAB".
            tbn = System.Text.RegularExpressions.Regex.Replace(tbn, @"[\/:\*\?\""<>\|]", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            // Names are cut to their first 40 characters.
            if (tbn.Length > 40) {
                tbn = tbn.Substring(0, 40);
            }
            return tbn;
        }

        #endregion

        #region "Yield Trend"
        /// <summary>
        /// The last SiteQty entry is treated as the ALL slot and gets no SITE_ column. For example,
        /// {"0","1","ALL"} gives the columns SBLOT, SITE_0, SITE_1 and ALL, so a column index
        /// equals the array index plus one.
        /// </summary>
        public DataTable StructYTTable(string TableName, string[] SiteQty) {
            DataTable newtable = new DataTable(TableName);
            newtable.Columns.Add("SBLOT", Type.GetType("System.String"));
            for (int i = 0; i < SiteQty.Length - 1; i++) {
                newtable.Columns.Add("SITE_" + SiteQty[i], typeof(decimal));
            }
            newtable.Columns.Add("ALL", typeof(decimal));
            return newtable;
        }

        public DataSet GetYieldTrend(int SampleRate, bool BySites) {
            DataSet newset = new DataSet("Yield Trend");
            if (SampleRate > 0) {
                // Each group value is parsed as a row position in LotInfoTable. That row's Program
                // selects the result table through tableIndexByLot, and its SBLOT names the trend
                // table.
                string[] groups = this.GetGrpValues(this.YieldSeparator);
                for (int i = 0; i < groups.Length; i++) {
                    string filter = YieldSeparator + " = " + groups[i];
                    int tableIndex = (int)tableIndexByLot[this.LotInfoTable.Rows[int.Parse(groups[i])]["Program"]];
                    DataRow[] rows = this.ResultDataTables.Tables[tableIndex].Select(filter, "SBLOT");
                    if (rows.Length != 0) {
                        DataTable ledt = rows.CopyToDataTable();
                        string[] siteArr;
                        if (BySites) {
                            string[] sites = this.GetGrpValues("SITE_NUM");
                            siteArr = new string[sites.Length + 1];
                            // If no site values are found, per-site counting is turned off and
                            // siteArr holds only "ALL". From then on, BySites stays false for the
                            // later groups of this call as well.
                            if (sites.Length == 0) {
                                BySites = false;
                            } else {
                                for (int ts = 0; ts < sites.Length; ts++) {
                                    siteArr[ts] = sites[ts];
                                }
                            }
                            siteArr[sites.Length] = "ALL";
                        } else {
                            siteArr = new string[] { "ALL" };
                        }
                        DataTable ytdt = this.StructYTTable(this.LotInfoTable.Rows[int.Parse(groups[i])]["SBLOT"].ToString(), siteArr);
                        string qstr = filter + " and SBLOT='" + ytdt.TableName + "'";
                        int ptCnt = 0;
                        // A failed MAX(PART_COUNT) lookup, or more parts than rows selected, only
                        // flags an error. The trend is still built from the rows that are there.
                        try {
                            ptCnt = int.Parse(PartCountTable.Compute("MAX(PART_COUNT)", qstr).ToString()); ;
                        } catch (Exception) {
                            this.hasError = true;
                            this.ErrorMsg = "Disk Reading Error! Please Retry.";
                        }
                        if (ptCnt > ledt.Rows.Count) {
                            this.hasError = true;
                            this.ErrorMsg = "Disk Reading Error! Please Retry.";
                        }
                        int[] rCount = new int[siteArr.Length];
                        int[] pCount = new int[siteArr.Length];
                        // A trend row is emitted every SampleRate rows, or every SampleRate times
                        // the siteArr length rows when counting by site. For example, a rate of 10
                        // with two sites and ALL gives 30 rows.
                        int tmpCount = SampleRate;
                        if (BySites) {
                            tmpCount *= siteArr.Length;
                        }
                        foreach (DataRow dr1 in ledt.Rows) {
                            if (BySites) {
                                // The parsed site number is used directly as the array index. So
                                // the counts for site k go to position k and to column SITE_ plus
                                // siteArr[k].
                                rCount[byte.Parse(dr1["SITE_NUM"].ToString())]++;
                            }
                            rCount[siteArr.Length - 1]++;
                            if (dr1["Result"].ToString() == "P") {
                                if (BySites) {
                                    pCount[byte.Parse(dr1["SITE_NUM"].ToString())]++;
                                }
                                pCount[siteArr.Length - 1]++;
                            }
                            // rCount and pCount are never reset, so each emitted row holds the
                            // cumulative yield from the lot's first row. Rows after the last full
                            // interval are counted but produce no row.
                            tmpCount--;
                            if (tmpCount <= 0) {
                                tmpCount = SampleRate;
                                if (BySites) {
                                    tmpCount *= siteArr.Length;
                                }
                                DataRow ndr = ytdt.NewRow();
                                ndr[0] = dr1["SBLOT"];
                                for (int sid = 0; sid < siteArr.Length; sid++) {
                                    if (rCount[sid] > 0) {
                                        // The yield is a percentage. For example, 27 passes out of
                                        // 30 tested gives 90. Slots that have no tests yet stay
                                        // DBNull.
                                        ndr[sid + 1] = pCount[sid] * 100.0 / rCount[sid];
                                    }
                                }
                                ytdt.Rows.Add(ndr);
                            }
                        }
                        // Columns whose slot never received a row are dropped. The loop runs
                        // backwards so that removing a column does not shift the columns still to
                        // be checked.
                        for (int sid = siteArr.Length - 1; sid >= 0; sid--) {
                            if (rCount[sid] == 0) {
                                ytdt.Columns.Remove(ytdt.Columns[sid + 1]);
                            }
                        }
                        newset.Tables.Add(ytdt);
                    }
                }
            } else {
                this.hasError = true;
                this.ErrorMsg = "Unable to process about 0 for sample rate.";
            }
            return newset;
        }
        #endregion
    }
}
