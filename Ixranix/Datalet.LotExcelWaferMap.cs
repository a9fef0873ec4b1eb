/*
 * Builds one .xlsx workbook for a lot from the wafer, lot, bin and site tables. It writes one
 * summary row per wafer and attaches die matrices and per-bin counts, then passes all of it to
 * SpreadsheetExporter. CreateLotExcelWaferMap counts bins from the individual test runs through
 * CountBinRuns. CreateLotExcelWaferMap_Old takes stored counts straight from WaferInfoTable and
 * BinInfoTable. Both methods clear and then set hasError and errorMessage, report progress to
 * Form1 once per lot row, and return the target path whether or not a workbook was written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Windows.Forms;

using MathNet.Numerics.LinearAlgebra.Double;
using NPOI.SS.UserModel;
using NPOI.HSSF.UserModel;
using NPOI.XSSF.UserModel;
using Spreadsheet.Export;
namespace Ixranix

{
    public partial class Datalet : Control
    {
        #region Wafer Map
        /// <summary>
        /// Returns the path it aimed to write even when nothing was exported, so callers must check
        /// hasError. For example, ExportPath "C:\out" and LotID "L1" give "C:\out\L1.xlsx".
        /// </summary>
        public string CreateLotExcelWaferMap(string ExportPath, string LotID)
        {
            // Becomes false when WaferInfoTable and LotInfoTable hold different row counts for the
            // lot, such as a wafer with several test runs. In that case an extra accumulated row
            // is added for each lot row.
            bool IsBinSame = true;

            hasError = false;
            errorMessage = "";

            string file = ExportPath;
            if (!file.EndsWith(@"\"))
            {
                file += @"\";
            }
            file += LotID + ".xlsx";

            // Runs are ordered by StartTime, so later lookups keyed by wafer number meet the
            // earliest run first.
            DataRow[] WaferInfoDr = WaferInfoTable.Select("LotID = '" + LotID + "'", "StartTime");

            #region
            if (WaferInfoDr.Length != 0)
            {
                DataRow[] LotInfoDr = LotInfoTable.Select("LotID = '" + LotID + "'", "WaferID");

                if (WaferInfoDr.Length != LotInfoDr.Length)
                    IsBinSame = false;

                if (LotInfoDr.Length != 0)
                {
                    DataSet TestResultDS = new DataSet();
                    List<Dictionary<UInt16, int>> xlPartCount = new List<Dictionary<UInt16, int>>();

                    List<int> waferIds = LotInfoDr.Select(LInfo => (int)LInfo["WaferID"]).ToList();
                    // The hard bins of every wafer in the lot decide which BIN columns
                    // CreateBinSummaryTable creates.
                    List<UInt16> hbin = BinInfoTable.AsEnumerable()
                                    .Where(a => waferIds.Contains(a.Field<int>("WaferID")) && a.Field<string>("Type") == "hard")
                                    .Select(a => a.Field<UInt16>("BinID"))
                                    .Distinct()
                                    .ToList();
                    // The soft bin IDs found here are the bins excluded from failCount below.
                    List<UInt16> sbinFields = BinInfoTable.AsEnumerable()
                                    .Where(a => waferIds.Contains(a.Field<int>("WaferID")) && a.Field<string>("Type") == "soft")
                                    .Select(a => a.Field<UInt16>("BinID"))
                                    .Distinct()
                                    .ToList();
                    // With no soft bins recorded, bin 1 stands in as the only excluded bin, so
                    // every other bin is counted in failCount.
                    if (sbinFields.Count == 0)
                        sbinFields.Add(1);

                    #region BinColumn
                    DataTable columnTable = CreateBinSummaryTable(LotID, hbin);
                    #endregion

                    // Passed by ref to each LoadDieMatrix call and then to the exporter, so it
                    // carries state across all wafers of the lot.
                    short[] matrixIndex = new short[4];

                    // Running totals across every run of every wafer. They feed the accumulated
                    // rows and the lot header values.
                    uint createLotCount = 0;
                    uint createLotPass = 0;

                    // Keyed by wafer number and filled only on the first run seen, which is the
                    // earliest by StartTime.
                    Dictionary<string, Dictionary<string, uint>> WaferListForFail = new Dictionary<string, Dictionary<string, uint>>();

                    for (int lotIndex = 0; lotIndex < LotInfoDr.Length; lotIndex++)
                    {
                        int waferId = (int)LotInfoDr[lotIndex]["WaferID"];
                        // Fetches every run of this wafer, so one lot row can produce several
                        // summary rows.
                        DataRow[] WaferInfoDr2 = WaferInfoTable.Select("WaferID = '" + waferId.ToString() + "'", "StartTime");

                        DataRow WaferInfoDrUnit = WaferInfoTable.NewRow();
                        // Made once per lot row and, when IsBinSame is false, filled with bin
                        // counts summed over all runs of this wafer.
                        DataRow TestResultUnit = columnTable.NewRow();

                        for (int i = 0; i < WaferInfoDr2.Length; i++)
                        {
                            WaferInfoDrUnit = WaferInfoDr2[i];
                            string waferNumber = WaferInfoDrUnit["WaferNumber"].ToString();
                            DataRow TestResultRow = columnTable.NewRow();
                            int sort = 0;

                            // CountBinRuns returns per-bin counts for this run and sets sort
                            // through the ref argument.
                            Dictionary<UInt16, int> Result = CountBinRuns(waferId, waferNumber, ref sort);

                            UInt32 allcount = (UInt32)Result.Values.ToList().AsEnumerable().Sum();
                            createLotCount += allcount;

                            // Sums the counts of bins not in sbinFields. For example, bins {1:90,
                            // 5:10} with soft bin 5 give failCount 90 out of allcount 100.
                            UInt32 failCount = (UInt32)Result
                                               .Where(a => !sbinFields.Contains(a.Key))
                                               .Select(a => a.Value)
                                               .Sum();

                            createLotPass += failCount;

                            //For Memory Fail Count
                            Dictionary<string, uint> tmpDic = new Dictionary<string, uint>();
                            tmpDic.Add("count", allcount);
                            tmpDic.Add("fail", failCount);
                            // Unsigned subtraction; failCount is a subset of allcount, so it
                            // cannot go below zero.
                            tmpDic.Add("passcount", (allcount - failCount));
                            tmpDic.Add("sort", (uint)sort);

                            if (!WaferListForFail.ContainsKey(waferNumber))
                            {
                                WaferListForFail.Add(waferNumber, tmpDic);
                            }

                            string WaferID = WaferInfoDrUnit["WaferNumber"].ToString(); ;

                            TestResultRow["MapID"] = LotID + "_" + WaferID;

                            // First throws if SiteInfoTable has no row for this wafer, which
                            // aborts the whole export.
                            string Whid = SiteInfoTable.AsEnumerable()
                                          .Where(a => a.Field<int>("WaferID") == waferId)
                                          .Select(a => a.Field<string>("WaferHandlerID"))
                                          .First();
                            TestResultRow["WaferHandlerID"] = Whid.ToString();

                            TestResultRow["ProbeCardID"] = LotInfoDr[lotIndex]["ProbeCardID"].ToString();
                            TestResultRow["OperatorID"] = LotInfoDr[lotIndex]["OperatorID"].ToString();

                            TestResultRow["YieldValue"] = 0;

                            // Leaves the yield at 0 for a run with no parts, which avoids dividing
                            // by zero. Otherwise 90 of 100 gives 90.
                            if (allcount != 0)
                            {
                                TestResultRow["YieldValue"] = failCount * (double)100 / allcount;
                            }

                            foreach (UInt16 BinKeyIndex in Result.Keys)
                            {
                                TestResultRow["BIN" + BinKeyIndex] = Result[BinKeyIndex];

                                if (!IsBinSame)
                                {
                                    int tmp = 0;
                                    // A BIN column that has not been set yet is DBNull and is
                                    // treated as 0 before the run's count is added.
                                    if (TestResultUnit["BIN" + BinKeyIndex] != null && TestResultUnit["BIN" + BinKeyIndex] != System.DBNull.Value)
                                        tmp = (int)TestResultUnit["BIN" + BinKeyIndex];
                                    TestResultUnit["BIN" + BinKeyIndex] = tmp + Result[BinKeyIndex];
                                }
                            }
                            columnTable.Rows.Add(TestResultRow);

                            // Holds one entry per run, in the same order as the rows added to
                            // columnTable.
                            xlPartCount.Add(Result);

                            // Skips LoadDieMatrix when a table named LotID_waferNumber is already
                            // in the set, so repeated runs of a wafer add at most one matrix.
                            if (!TestResultDS.Tables.Contains(LotID + "_" + waferNumber))
                            {
                                DataTable td = LoadDieMatrix(waferId, waferNumber, ref matrixIndex);
                                if (td != null)
                                    TestResultDS.Tables.Add(td);
                            }
                        }

                        // Adds the accumulated row after all runs of this wafer. Its yield uses
                        // the lot-wide running totals so far, not this wafer alone.
                        if (!IsBinSame)
                        {
                            TestResultUnit["MapID"] = LotID + "_FIRSTREPORT";

                            string Whid = SiteInfoTable.AsEnumerable()
                                          .Where(a => a.Field<int>("WaferID") == waferId)
                                          .Select(a => a.Field<string>("WaferHandlerID"))
                                          .First();
                            TestResultUnit["WaferHandlerID"] = Whid.ToString();

                            TestResultUnit["ProbeCardID"] = LotInfoDr[lotIndex]["ProbeCardID"].ToString();
                            TestResultUnit["OperatorID"] = LotInfoDr[lotIndex]["OperatorID"].ToString();

                            TestResultUnit["YieldValue"] = 0;
                            if (createLotCount != 0)
                                TestResultUnit["YieldValue"] = (double)createLotPass * 100 / createLotCount;

                            columnTable.Rows.Add(TestResultUnit);
                        }

                        // Integer percentage by lot row. For example, lotIndex 0 of 4 reports 25.
                        Form1.ReportProgress((lotIndex + 1) * 100 / LotInfoDr.Length);
                    }

                    Dictionary<string, string> HeadData = new Dictionary<string, string>();
                    List<UInt16> BIN = new List<UInt16>();
                    // BuildLotBinRecords fills BIN and HeadData as well as returning the per-wafer
                    // records. The four lot keys set next overwrite any values it placed under
                    // those names.
                    List<Dictionary<string, string>> BinData = BuildLotBinRecords(LotInfoDr, WaferInfoDr, BIN, HeadData);

                    HeadData["LOTCOUNT"] = createLotCount.ToString();
                    HeadData["LOTPASSCOUNT"] = createLotPass.ToString();
                    HeadData["LOTYIELD"] = (createLotPass * 100d / createLotCount).ToString("F2");
                    HeadData["LOTFAIL"] = (createLotCount - createLotPass).ToString();

                    // Adds the run counts to each record whose Sort_Number matches a wafer number
                    // seen above. Records with no match keep only what BuildLotBinRecords gave
                    // them.
                    foreach (Dictionary<string, string> BinDataIt in BinData)
                    {
                        string sortnum = BinDataIt["Sort_Number"];
                        if (WaferListForFail.ContainsKey(sortnum))
                        {
                            BinDataIt["count"] = WaferListForFail[sortnum]["count"].ToString();
                            BinDataIt["fail"] = WaferListForFail[sortnum]["fail"].ToString();
                            BinDataIt["passcount"] = WaferListForFail[sortnum]["passcount"].ToString();
                            BinDataIt["sort"] = WaferListForFail[sortnum]["sort"].ToString();
                        }
                    }

                    SpreadsheetExporter export = new SpreadsheetExporter();
                    // The last argument is the negation of Form1.SplitExcelMap.
                    export.generateWithHeaderTable(file, HeadData, columnTable, BinData, TestResultDS, xlPartCount, BIN, matrixIndex, !Form1.SplitExcelMap);

                    export.Dispose();
                }
                else
                {
                    hasError = true;
                    errorMessage = "找不到" + LotID + "的批次資料";
                }
            }
            else
            {
                hasError = true;
                errorMessage = "已經沒有檔案存在也找尋不到"+ LotID + "地圖檔";
            }
            #endregion
            return file;
        }

        /// <summary>
        /// Builds one summary row per lot row from stored totals instead of counting test runs, and
        /// loads each wafer's die matrix without a duplicate-name check.
        /// </summary>
        public string CreateLotExcelWaferMap_Old(string ExportPath, string LotID)
        {
            hasError = false;
            errorMessage = "";

            string file = ExportPath;
            if (!file.EndsWith(@"\"))
            {
                file += @"\";
            }
            file += LotID + ".xlsx";

            // Sorted by StartTime, so the matching loop below ends on the latest run of each
            // wafer.
            DataRow[] WaferInfoDr = WaferInfoTable.Select("LotID = '" + LotID + "'", "StartTime");

            if (WaferInfoDr.Length != 0)
            {
                DataRow[] LotInfoDr = LotInfoTable.Select("LotID = '" + LotID + "'", "WaferID");

                if (LotInfoDr.Length != 0)
                {
                    DataSet TestResultDS = new DataSet();
                    List<Dictionary<UInt16, int>> xlPartCount = new List<Dictionary<UInt16, int>>();


                    List<int> waferIds = LotInfoDr.Select(LInfo => (int)LInfo["WaferID"]).ToList();


                    List<UInt16> hbin = BinInfoTable.AsEnumerable()
                                    .Where(a => waferIds.Contains(a.Field<int>("WaferID")) && a.Field<string>("Type") == "hard")
                                    .Select(a => a.Field<UInt16>("BinID"))
                                    .Distinct()
                                    .ToList();

                    #region BinColumn
                    DataTable columnTable = CreateBinSummaryTable(LotID, hbin);
                    #endregion

                    short[] matrixIndex = new short[4];

                    for (int lotIndex = 0; lotIndex < LotInfoDr.Length; lotIndex++)
                    {
                        Dictionary<UInt16, int> BinFailCount = new Dictionary<UInt16, int>();

                        int waferId = (int)LotInfoDr[lotIndex]["WaferID"];

                        DataRow TestResultUnit = columnTable.NewRow();
                        DataRow WaferInfoDrUnit = WaferInfoTable.NewRow();

                        // Scans the whole lot's runs and keeps the last one whose WaferID matches.
                        for (int i = 0; i < WaferInfoDr.Length; i++)
                        {
                            if (waferId == (int)WaferInfoDr[i]["WaferID"])
                            {
                                WaferInfoDrUnit = WaferInfoDr[i];
                            }
                        }

                        // Yield here is GoodWaferCount over TotalWaferCount. For example, 95 good
                        // of 100 gives 95.
                        UInt32 failTotalCount = (UInt32)WaferInfoDrUnit["TotalWaferCount"];
                        UInt32 passCount = (UInt32)WaferInfoDrUnit["GoodWaferCount"];

                        string WaferID = WaferInfoDrUnit["WaferNumber"].ToString(); ;

                        TestResultUnit["MapID"] = LotID + "_" + WaferID;


                        string Whid = SiteInfoTable.AsEnumerable()
                                      .Where(a => a.Field<int>("WaferID") == waferId)
                                      .Select(a => a.Field<string>("WaferHandlerID"))
                                      .First();
                        TestResultUnit["WaferHandlerID"] = Whid.ToString();


                        TestResultUnit["ProbeCardID"] = LotInfoDr[lotIndex]["ProbeCardID"].ToString();
                        TestResultUnit["OperatorID"] = LotInfoDr[lotIndex]["OperatorID"].ToString();

                        TestResultUnit["YieldValue"] = 0;

                        if (failTotalCount != 0)
                            TestResultUnit["YieldValue"] = passCount * (double)100 / failTotalCount;

                        // Bin columns take each BinInfoTable row's GoodCount for this wafer,
                        // ordered by BinID. A repeated BinID makes the dictionary Add throw.
                        DataRow[] BinInfoDr = BinInfoTable.Select("WaferID = " + waferId.ToString(), "BinID");


                        foreach (DataRow Drit in BinInfoDr)
                        {
                            TestResultUnit["BIN" + Drit["BinID"]] = Drit["GoodCount"];
                            BinFailCount.Add((UInt16)Drit["BinID"], (int)Drit["GoodCount"]);
                        }


                        columnTable.Rows.Add(TestResultUnit);

                        // Holds one dictionary per lot row, in the same order as the rows in
                        // columnTable.
                        xlPartCount.Add(BinFailCount);

                        DataTable td = LoadDieMatrix(waferId, WaferID, ref matrixIndex);
                        if (td != null)
                            TestResultDS.Tables.Add(td);

                        Form1.ReportProgress((lotIndex + 1) * 100 / LotInfoDr.Length);
                    }

                    Dictionary<string, string> HeadData = new Dictionary<string, string>();
                    List<UInt16> BIN = new List<UInt16>();
                    // Unlike the counting path, the HeadData returned by BuildLotBinRecords is
                    // written out as is, with no lot totals added.
                    List<Dictionary<string, string>> BinData = BuildLotBinRecords(LotInfoDr, WaferInfoDr, BIN, HeadData);

                    SpreadsheetExporter export = new SpreadsheetExporter();
                    export.generateWithHeaderTable(file, HeadData, columnTable, BinData, TestResultDS, xlPartCount, BIN, matrixIndex, !Form1.SplitExcelMap);

                    export.Dispose();
                }
                else
                {
                    // Reached when wafer runs exist for the lot but LotInfoTable has no rows for
                    // it.
                    hasError = true;
                    errorMessage = "找不到" + LotID + "的批次資料";
                }
            }
            else
            {
                // Reached when WaferInfoTable has no runs for the lot. The message includes the
                // LotID.
                hasError = true;
                errorMessage = "已經沒有檔案存在也找尋不到" + LotID + "地圖檔";
            }

            return file;
        }
        #endregion
    }

}
