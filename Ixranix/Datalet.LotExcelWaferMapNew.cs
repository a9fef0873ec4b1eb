/*
 * Builds one spreadsheet export for a lot. It takes the distinct wafer IDs from WaferInfoTable and
 * picks the result table that the lot's LotInfoTable row names. For each wafer it counts dies per
 * bin value and adds a summary row; with several wafers it also adds a combined row. Each wafer's
 * die matrix from LoadDieMatrix goes into a DataSet, and all of it is handed to
 * SpreadsheetExporter along with lot-wide totals. It clears hasError and errorMessage on entry and
 * sets them when there are no wafers.
 */
using System;
using System.Windows.Forms;
using System.Data;
using Spreadsheet.Export;
using System.Collections.Generic;
using System.Linq;

namespace Ixranix
{
    public partial class Datalet : Control
    {       

        /// <summary>
        /// The composed path is returned even when nothing is written, so callers must check
        /// hasError after the call.
        /// </summary>
        public string CreateLotExcelWaferMap_New(string ExportPath, string LotID)
        {
            int Last_SiteID;
            bool isSingleWafer = true;
            hasError = false;
            errorMessage = "";
            

            string ExcelFile = ExportPath;          
            // Adds a trailing backslash so a folder given with or without one yields the same path
            // before the lot ID and looked-up suffix are appended.
            if (!ExcelFile.EndsWith(@"\")) { ExcelFile += @"\"; }
            ExcelFile = ExcelFile + LotID + StringTable.StringTable.Lookup(34188);
            // First() throws if LotID has no row in LotInfoTable; the value read here is used
            // later as a row index into LotInfoTable and is passed to LoadDieMatrix.
            Last_SiteID = LotInfoTable.AsEnumerable().Where(row => (row.Field<string>(StringTable.StringTable.Lookup(1401)) == LotID)).Select(row=>row.Field<Int32>(StringTable.StringTable.Lookup(3487))).First();

            // Wafer IDs are taken from every row of WaferInfoTable, with no filter on LotID.
            List<string> WaferList = WaferInfoTable.AsEnumerable().Select(row => row.Field<string>(StringTable.StringTable.Lookup(3614))).Distinct().ToList();

            if (WaferList.Count > 0)
            {
                // Set once here, this flag decides whether the combined total row is filled inside
                // the loop and appended after it.
                if (WaferList.Count > 1) isSingleWafer = false;
                DataSet WaferMapTables = new DataSet();
                string CopySiteWafer = LotInfoTable.AsEnumerable().Where(row => (row.Field<string>(StringTable.StringTable.Lookup(1401)) == LotID)).Select(row => row.Field<string>(StringTable.StringTable.Lookup(34216))).First();
                // A Hashtable yields null for a missing key, so this cast throws when the lot-info
                // value has no entry in tableIndexByLot.
                int CopeIndex = (int)tableIndexByLot[CopySiteWafer];

                List<Dictionary<UInt16, int>> Lots_site_bin_list = new List<Dictionary<UInt16, int>>();
                // Both lists keep only rows whose column 935 is nonzero but read different
                // columns: Lots_Bins shapes the summary table's columns, while BinList decides
                // which bins count as failing.
                List<UInt16> Lots_Bins = ResultDataTables.Tables[CopeIndex].AsEnumerable().Where(row => (UInt16)row[935] != 0).Select(row => (UInt16)row[StringTable.StringTable.Lookup(3526)]).Distinct().ToList(); ;
                List<UInt16> BinList = ResultDataTables.Tables[CopeIndex].AsEnumerable().Where(row => (UInt16)row[935] != 0).Select(row => (UInt16)row[StringTable.StringTable.Lookup(719)]).Distinct().ToList(); ;
                // With no qualifying rows, bin 1 alone is treated as failing, so the fail count
                // below still has a set to test against.
                if (BinList.Count == 0) BinList.Add(1);

                DataTable CopiedLotSummary = CreateBinSummaryTable(LotID, Lots_Bins);
             
                // Passed by ref to each LoadDieMatrix call, so the exporter receives whatever
                // values the last call left.
                short[] UnitLoc = new short[4] { 0, 0, 0, 0 };

                UInt32 totat_tested_die = 0; UInt32 totat_tested_fail_die = 0;
                Dictionary<string, Dictionary<string, UInt32>> FailCountTableStatistics = new Dictionary<string, Dictionary<string, UInt32>>();

                DataRow LotSummaryTableTotalRow = WaferInfoTable.NewRow();
                // Built from the summary schema but appended only after the loop, so its per-bin
                // cells can accumulate across wafers.
                DataRow CopiedLotSummaryTableTotalRow = CopiedLotSummary.NewRow();
                int NowWaferIndex = 0;
                foreach (var WaferKey in WaferList)
                {
                    NowWaferIndex++;
                    DataRow LotSummaryOneRow = CopiedLotSummary.NewRow();

                    int SFTW_Count = 0;
                    Dictionary<UInt16, int> Wafer_site_bin = new Dictionary<UInt16, int>();
                    // Counts each result row of this wafer once under its bin value; for example,
                    // rows with bins 1, 1 and 5 give {1: 2, 5: 1}.
                    foreach (var rows in ResultDataTables.Tables[CopeIndex].AsEnumerable().Where(row => (row.Field<string>(StringTable.StringTable.Lookup(736)) == WaferKey)))
                    {
                        UInt16 sbinKey = (UInt16)rows[StringTable.StringTable.Lookup(734)];
                        if (Wafer_site_bin.ContainsKey(sbinKey))
                        {
                            Wafer_site_bin[sbinKey] = Wafer_site_bin[sbinKey] + 1;
                        }
                        else { Wafer_site_bin[sbinKey] = 1; }
                    }
                    

                    // tt is the wafer's tested-die total (3 in that example); tf sums only bins
                    // listed in BinList, so with BinList {5} tf is 1 and tt - tf is 2.
                    UInt32 tt = (UInt32)Wafer_site_bin.AsEnumerable().Select(kp => kp.Value).ToList().Sum(v => v);
                    totat_tested_die += tt;
                    UInt32 tf = (UInt32)Wafer_site_bin.AsEnumerable().Where(bin => BinList.Contains(bin.Key)).Select(kp => kp.Value).ToList().Sum(v => v);
                    
                    totat_tested_fail_die += tf;
                    Dictionary<string, UInt32> FailCountTable = new Dictionary<string, UInt32>();
                    FailCountTable.Add(StringTable.StringTable.Lookup(34716), tt);
                    FailCountTable.Add(StringTable.StringTable.Lookup(34762), tf);
                    FailCountTable.Add(StringTable.StringTable.Lookup(34810), tt - tf);
                    FailCountTable.Add(StringTable.StringTable.Lookup(34738), (UInt32)SFTW_Count);
                    FailCountTableStatistics.Add(WaferKey, FailCountTable);

                    string WaferID = WaferKey;
                    
                    LotSummaryOneRow[StringTable.StringTable.Lookup(34830)] = LotID + StringTable.StringTable.Lookup(6) + WaferID;
                    string site = SiteInfoTable.AsEnumerable().Where(row => (row.Field<string>(StringTable.StringTable.Lookup(34362)) == StringTable.StringTable.Lookup(34400))).Select(row => row.Field<string>(StringTable.StringTable.Lookup(34400))).First();
                    LotSummaryOneRow[StringTable.StringTable.Lookup(34860)] = site.ToString();
                    LotSummaryOneRow[StringTable.StringTable.Lookup(34884)] = LotInfoTable.Rows[Last_SiteID]["Operator"].ToString();
                    LotSummaryOneRow[StringTable.StringTable.Lookup(34900)] = CopySiteWafer;
                    LotSummaryOneRow[StringTable.StringTable.Lookup(34928)] = 0;
                    // Guards against a wafer with no rows; with tt 3 and tf 1 the cell becomes
                    // 33.33…, while a wafer with no rows keeps 0.
                    if (tt != 0)
                    {                    
                        LotSummaryOneRow[StringTable.StringTable.Lookup(34928)] = tf * 100.0 / tt;
                    }
                    foreach (var keys in Wafer_site_bin.Keys)
                    {
                        LotSummaryOneRow["bin" + keys.ToString()] = Wafer_site_bin[keys];
                        if (isSingleWafer == false)
                        {
                            int abc = 0;
                            // Reads this bin's running total from the total row when it is set,
                            // otherwise starts from zero, then adds this wafer's count.
                            if (CopiedLotSummaryTableTotalRow["bin" + keys.ToString()] != null && CopiedLotSummaryTableTotalRow["bin" + keys.ToString()] != DBNull.Value) abc = (int)CopiedLotSummaryTableTotalRow["bin" + keys.ToString()];
                            CopiedLotSummaryTableTotalRow[StringTable.StringTable.Lookup(17056) + keys.ToString()] = abc + Wafer_site_bin[keys];
                        }
                    }
                    CopiedLotSummary.Rows.Add(LotSummaryOneRow);

                    Lots_site_bin_list.Add(Wafer_site_bin);                   
                    

                    DataTable WaferSbinTable;
                    // LoadDieMatrix can return null, in which case the wafer keeps its summary row
                    // but gets no map table.
                    WaferSbinTable = LoadDieMatrix(Last_SiteID, WaferID, ref UnitLoc);
                    
                    if (WaferSbinTable != null)
                        WaferMapTables.Tables.Add(WaferSbinTable);


                }

                // Only with two or more wafers does the combined row get its labels and a lot-wide
                // percentage from the running totals.
                if (isSingleWafer == false)
                {
                    CopiedLotSummaryTableTotalRow[StringTable.StringTable.Lookup(34830)] = LotID + StringTable.StringTable.Lookup(34948);
                    string site = SiteInfoTable.AsEnumerable().Where(row => (row.Field<string>(StringTable.StringTable.Lookup(34362)) == StringTable.StringTable.Lookup(34400))).Select(row => row.Field<string>(StringTable.StringTable.Lookup(34400))).First();
                    CopiedLotSummaryTableTotalRow[StringTable.StringTable.Lookup(34860)] = site.ToString();
                    CopiedLotSummaryTableTotalRow[StringTable.StringTable.Lookup(34884)] = LotInfoTable.Rows[Last_SiteID]["Operator"].ToString();
                    CopiedLotSummaryTableTotalRow[StringTable.StringTable.Lookup(34900)] = CopySiteWafer;
                    CopiedLotSummaryTableTotalRow[StringTable.StringTable.Lookup(34928)] = 0;
                    if (totat_tested_die != 0)
                    {
                        CopiedLotSummaryTableTotalRow[StringTable.StringTable.Lookup(34928)] = totat_tested_fail_die * 100.0 / totat_tested_die;
                    }

                    CopiedLotSummary.Rows.Add(CopiedLotSummaryTableTotalRow);
                }

                // After the loop NowWaferIndex equals WaferList.Count, so this single call reports
                // 100.
                Form1.ReportProgress(NowWaferIndex * 100 / WaferList.Count);
                Dictionary<string, string> LotKeyDictionaryTable = new Dictionary<string, string>(); 
                List<Dictionary<string, string>> subbinList = new List<Dictionary<string, string>>();                 

                LotKeyDictionaryTable[StringTable.StringTable.Lookup(34960)] = totat_tested_die.ToString();
                LotKeyDictionaryTable[StringTable.StringTable.Lookup(34988)] = totat_tested_fail_die.ToString();
                // Uses the lot-wide totals summed over all wafers and formats the percentage with
                // a looked-up format string.
                LotKeyDictionaryTable[StringTable.StringTable.Lookup(35010)] = (totat_tested_fail_die * 100.0 / totat_tested_die).ToString(StringTable.StringTable.Lookup(10090));
                LotKeyDictionaryTable[StringTable.StringTable.Lookup(35026)] = (totat_tested_die - totat_tested_fail_die).ToString();


                foreach (var subbinTable in subbinList)
                {
                    string b1 = subbinTable[StringTable.StringTable.Lookup(34678)];
                    if (FailCountTableStatistics.ContainsKey(b1))
                    {
                        subbinTable[StringTable.StringTable.Lookup(34716)] = FailCountTableStatistics[b1][StringTable.StringTable.Lookup(34716)].ToString();
                        subbinTable[StringTable.StringTable.Lookup(34762)] = FailCountTableStatistics[b1][StringTable.StringTable.Lookup(34762)].ToString();
                        subbinTable[StringTable.StringTable.Lookup(34810)] = FailCountTableStatistics[b1][StringTable.StringTable.Lookup(34810)].ToString();
                        subbinTable[StringTable.StringTable.Lookup(34738)] = FailCountTableStatistics[b1][StringTable.StringTable.Lookup(34738)].ToString();
                    }
                }

                SpreadsheetExporter OutputExcel = new SpreadsheetExporter();
                // Passes the summary, map tables, per-wafer bin counts and fail bins together; the
                // last argument is the inverse of Form1.SplitExcelMap.
                OutputExcel.generateWithHeaderTable(ExcelFile, LotKeyDictionaryTable, CopiedLotSummary, subbinList,
                    WaferMapTables, Lots_site_bin_list, BinList,
                    UnitLoc, !Form1.SplitExcelMap);
                OutputExcel.Dispose();
            }
            else
            {
                hasError = true;
                // With no wafers nothing is exported, and the message built here includes the lot
                // ID.
                errorMessage = StringTable.StringTable.Lookup(35048) + LotID + StringTable.StringTable.Lookup(35074);
            }

            return ExcelFile;
        }
    }
}
