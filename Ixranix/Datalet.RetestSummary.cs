/*
 * Builds retest summary DataSets for the Datalet control, with one DataTable for each group value
 * from GetGrpValues(BinSeparator), matched against the Device column of LotInfoTable.
 * CreateRetestBinSum reads bin counts through GetBinListByLid for both the LotID and AJ_LotID lots
 * of a group. It writes one row per lot and ends with a total row, into which retest lots either
 * add or replace counts according to their LotsRetestBinDict entry. CreateRetestTestSum walks
 * TestCountTable rows sorted by coordinates and folds them into one row per XCoord/YCoord pair,
 * with quantities, retest failures, percentages and per-head BIN columns. Both methods clear
 * hasError before building.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Web.Services;

namespace Ixranix
{
    /// <summary>
    /// EN: Control Datalet
    /// TW: 函式庫 Datalet
    /// </summary>
    public partial class Datalet : System.Windows.Forms.Control
    {
        /// <summary>
        /// EN: Create Retest BIN summary dataset.
        /// TW: 建立retest bin summary資料集
        /// </summary>
        public DataSet CreateRetestBinSum(string BinType)
        {
            //1. Get Lot-Info Rows
            string[] xGrp = null;

            hasError = false;
            DataSet xReturnDS = new DataSet();

            // Each group value becomes one table in the returned DataSet.
            xGrp = GetGrpValues(BinSeparator);

            foreach (string xGrpI in xGrp)
            {
                // First-pass lots of the group, oldest Date_Code first, so their rows appear in
                // date order.
                EnumerableRowCollection<int> xLotIDs = LotInfoTable.AsEnumerable().Where(x => x.Field<string>("Device") == xGrpI).OrderBy(o => o.Field<DateTime>("Date_Code")).Select(v => v.Field<int>("LotID"));

                // Collects every bin number from both passes, in first-seen order, with no
                // duplicates; it decides which bin columns the table gets.
                List<UInt16> xBinKeys = new List<UInt16>();
                // A single list passed to every GetBinListByLid call for this group, in both
                // passes; later it decides which total bin cells a retest lot replaces and which
                // it adds to.
                List<UInt16> xSysBinKeys = new List<UInt16>();
                // These three lists are parallel: index i in each of them describes the i-th lot
                // of xLotIDs.
                List<UInt32> xLotAllTestCt = new List<UInt32>();
                List<UInt32> xLotAllBinCt = new List<UInt32>();
                List<Dictionary<UInt16, UInt32>> xLotBinDictList = new List<Dictionary<UInt16, UInt32>>();

                foreach (int iLotID in xLotIDs)
                {
                    UInt32 xLotAllTestCt1 = 0;
                    UInt32 xLotAllBinCt1 = 0;

                    // Returns a map from bin number to count for one lot, and gives the lot's
                    // tested and binned totals through the out parameters.
                    Dictionary<UInt16, UInt32> xLotBinDict = this.GetBinListByLid(iLotID, BinType, xSysBinKeys, out xLotAllTestCt1, out xLotAllBinCt1);
                    foreach (UInt16 xKey in xLotBinDict.Keys)
                    {
                        if (!xBinKeys.Contains(xKey))
                        {
                            xBinKeys.Add(xKey);
                        }

                    }

                    xLotAllBinCt.Add(xLotAllBinCt1);
                    xLotAllTestCt.Add(xLotAllTestCt1);
                    xLotBinDictList.Add(xLotBinDict);
                }

                // Retest pass over the same group, reusing xLotIDs, now taking AJ_LotID ordered by
                // AJ_Date_Code.
                xLotIDs = LotInfoTable.AsEnumerable().Where(x => x.Field<string>("Device") == xGrpI).OrderBy(o => o.Field<DateTime>("AJ_Date_Code")).Select(v => v.Field<int>("AJ_LotID"));

                List<int> xAJLotIDs = new List<int>();
                List<UInt32> xAJLotAllTestCt = new List<UInt32>();
                List<UInt32> xAJLotAllBinCt = new List<UInt32>();
                List<Dictionary<UInt16, UInt32>> xAJLotBinDictList = new List<Dictionary<UInt16, UInt32>>();

                foreach (int iLotID in xLotIDs)
                {
                    // Kept in the same order as the AJ lists, so index i can look up this lot's
                    // entry in LotsRetestBinDict.
                    xAJLotIDs.Add(iLotID);
                    UInt32 xLotAllTestCt1 = 0;
                    UInt32 xLotAllBinCt1 = 0;

                    Dictionary<UInt16, UInt32> xLotBinDict = this.GetBinListByLid(iLotID, BinType, xSysBinKeys, out xLotAllTestCt1, out xLotAllBinCt1);
                    foreach (UInt16 xKey in xLotBinDict.Keys)
                    {
                        if (!xBinKeys.Contains(xKey))
                        {
                            xBinKeys.Add(xKey);
                        }

                    }

                    xAJLotAllBinCt.Add(xLotAllBinCt1);
                    xAJLotAllTestCt.Add(xLotAllTestCt1);
                    xAJLotBinDictList.Add(xLotBinDict);
                }


                // The table is built only after both passes, so its columns cover every bin that
                // either pass returned.
                DataTable xTable = this.CreateWaferSummaryTable(xGrpI, xBinKeys);

                UInt32 xGrpTestAccu = 0;
                // Group total row, created first so the lot loops can add into it, and appended
                // only after all lot rows so it ends the table.
                DataRow xNewRow = xTable.NewRow();
                xNewRow[StringTable.StringTable.Lookup(24194)] = StringTable.StringTable.Lookup(24206);

                if (xLotAllTestCt.Count > 0)
                {
                    for (int xLotI = 0; xLotI < xLotAllTestCt.Count; ++xLotI)
                    {
                        DataRow xNewRow1 = xTable.NewRow();

                        xNewRow1[StringTable.StringTable.Lookup(24194)] = StringTable.StringTable.Lookup(35604);
                        xNewRow1[StringTable.StringTable.Lookup(23038)] = xLotAllTestCt[xLotI];
                        // Yield is the binned count over the tested count, in percent with two
                        // decimals: 950 of 1000 gives "95.00". The math is in double, so a zero
                        // test count gives NaN or infinity text rather than an exception.
                        xNewRow1[StringTable.StringTable.Lookup(15942)] = (xLotAllBinCt[xLotI] * 100.0 / xLotAllTestCt[xLotI])
                        .ToString("F2");
                        // The total's test count sums first-pass lots only; retest lots never add
                        // to it.
                        xNewRow[StringTable.StringTable.Lookup(23038)] = (uint)xNewRow[StringTable.StringTable.Lookup(23038)] + xLotAllTestCt[xLotI];
                        // Binned counts from both passes are summed here and become the numerator
                        // of the total yield.
                        xGrpTestAccu = xGrpTestAccu + xLotAllBinCt[xLotI];

                        foreach (UInt16 xBinKey in xLotBinDictList[xLotI].Keys)
                        {
                            xNewRow1[StringTable.StringTable.Lookup(19494) + xBinKey.ToString()] = xLotBinDictList[xLotI][xBinKey];
                            // Every first-pass bin adds into the total row; the cast requires the
                            // cell to already hold a uint.
                            xNewRow[StringTable.StringTable.Lookup(19494) + xBinKey.ToString()] = (uint)xNewRow[StringTable.StringTable.Lookup(19494) + xBinKey.ToString()] + xLotBinDictList[xLotI][xBinKey];
                        }

                        xTable.Rows.Add(xNewRow1);
                    }
                }

                if (xAJLotAllTestCt.Count > 0)
                {
                    for (int xLotI = 0; xLotI < xAJLotAllTestCt.Count; ++xLotI)
                    {
                        DataRow xNewRow1 = xTable.NewRow();
                        // Every retest lot id must be a key of LotsRetestBinDict, or the indexer
                        // throws KeyNotFoundException. The string value both labels the row and
                        // chooses how the lot's bins merge into the total.
                        string xLotId = this.LotsRetestBinDict[xAJLotIDs[xLotI]];
                        xNewRow1[StringTable.StringTable.Lookup(24194)] = StringTable.StringTable.Lookup(35612) + xLotId;
                        List<UInt16> xBinIDs = new List<UInt16>();
                        // Unless the value equals Lookup(2220), each character is read as one bin
                        // number, so "27" names bins 2 and 7. A bin above 9 cannot be named this
                        // way, and any non-digit character makes UInt16.Parse throw.
                        if (xLotId != StringTable.StringTable.Lookup(2220))
                        {
                            foreach (Char chr in xLotId)
                            {
                                xBinIDs.Add(UInt16.Parse(chr.ToString()));
                            }
                        }
                        else
                        {
                            // For the Lookup(2220) value, every total bin cell outside xSysBinKeys
                            // is zeroed first. Columns from index 3 on are treated as bin columns
                            // named by the Lookup(19494) prefix plus the number. This repeats for
                            // each lot carrying that value.
                            for (int xColI = 3; xColI < xNewRow.Table.Columns.Count; ++xColI)
                            {
                                UInt16 xBinKey = UInt16.Parse(xNewRow.Table.Columns[xColI].ColumnName.Replace(StringTable.StringTable.Lookup(19494), ""));
                                if (!xSysBinKeys.Contains(xBinKey))
                                    xNewRow[xColI] = 0;
                            }
                        }

                        // The retest lot's own row shows its own test count and yield, using the
                        // same formula as the first pass.
                        xNewRow1[StringTable.StringTable.Lookup(23038)] = xAJLotAllTestCt[xLotI];
                        xNewRow1[StringTable.StringTable.Lookup(15942)] = (xAJLotAllBinCt[xLotI] * 100.0 / xAJLotAllTestCt[xLotI])
                        .ToString("F2");
                        // Retest binned counts raise the total yield's numerator, though their
                        // test counts stay out of its denominator.
                        xGrpTestAccu = xGrpTestAccu + xAJLotAllBinCt[xLotI];

                        foreach (UInt16 xBinKey in xAJLotBinDictList[xLotI].Keys)
                        {
                            xNewRow1[StringTable.StringTable.Lookup(19494) + xBinKey.ToString()] = xAJLotBinDictList[xLotI][xBinKey];
                            // With the Lookup(2220) value, bins outside xSysBinKeys take the
                            // retest count in place of the earlier total, while listed system bins
                            // add to it. Example: the total for bin 5 holds 30 and the retest lot
                            // has 8; the cell becomes 8 if bin 5 is not in xSysBinKeys and 38 if
                            // it is.
                            if (xLotId == StringTable.StringTable.Lookup(2220))
                            {
                                if (!xSysBinKeys.Contains(xBinKey))
                                    xNewRow[StringTable.StringTable.Lookup(19494) + xBinKey.ToString()] = xAJLotBinDictList[xLotI][xBinKey];
                                else
                                    xNewRow[StringTable.StringTable.Lookup(19494) + xBinKey.ToString()] = (uint)xNewRow[StringTable.StringTable.Lookup(19494) + xBinKey.ToString()] + xAJLotBinDictList[xLotI][xBinKey];
                            }
                            else if (!string.IsNullOrEmpty(xLotId))
                            {
                                // Bins named in the value replace the total with the retest count,
                                // and other bins add to it. An empty value that isn't the
                                // Lookup(2220) marker leaves the total's bin cells as they were.
                                if (xBinIDs.Contains(xBinKey))
                                    xNewRow[StringTable.StringTable.Lookup(19494) + xBinKey.ToString()] = xAJLotBinDictList[xLotI][xBinKey];
                                else
                                    xNewRow[StringTable.StringTable.Lookup(19494) + xBinKey.ToString()] = (uint)xNewRow[StringTable.StringTable.Lookup(19494) + xBinKey.ToString()] + xAJLotBinDictList[xLotI][xBinKey];
                            }
                        }

                        xTable.Rows.Add(xNewRow1);
                    }
                }

                // Total yield, for example: first-pass lots tested 1000 and binned 900, retest
                // lots binned 60, giving 960 * 100 / 1000 = "96.00".
                xNewRow[StringTable.StringTable.Lookup(15942)] = (xGrpTestAccu * 100.0 / (uint)xNewRow[StringTable.StringTable.Lookup(23038)])
                .ToString("F2");
                xTable.Rows.Add(xNewRow);
                xReturnDS.Tables.Add(xTable);
            }

            return xReturnDS;
        }
        

        //=============================================================================

        /// <summary>
        /// EN: CreateRetestTestSum
        /// TW: 創建retest測項統計表
        /// </summary>
        public DataSet CreateRetestTestSum()
        {
            hasError = false;
            DataSet xReturnDS = new DataSet();

            string[] xGrp = null;
            DataTable xTable = null;
            xGrp = GetGrpValues(BinSeparator);
            for (int xGrpI = 0; xGrpI < xGrp.Length; xGrpI++)
            {
                // Head numbers; each one becomes a BIN column. The result does not depend on the
                // current group.
                string[] xGrpLog = GetGrpValues("Head_Num");

                // Get Group's LotIDs
                EnumerableRowCollection<int> xLotIDs = LotInfoTable.AsEnumerable().Where(x => x.Field<string>("Device") == xGrp[xGrpI]).Select(v => v.Field<int>("LotID"));

                //Get Part_Count
                int xGrpPartCt = PartCountTable.AsEnumerable().Where(x => xLotIDs.Contains(x.Field<int>("LotID"))).Select(v => v.Field<int>("PartCt")).Sum();

                // When PartCountTable sums to zero for the group's lots, the GrPartCt sum from
                // BinInfoTable is used instead. This count is the divisor for the site-255
                // percentages below.
                if (xGrpPartCt == 0)
                {
                    xGrpPartCt = BinInfoTable.AsEnumerable().Where(x => xLotIDs.Contains(x.Field<int>("LotID"))).Select(v => v.Field<int>("GrPartCt")).Sum();
                }

                // summarize cross-tab
                Dictionary<string, UInt32> xRetestPartQty = new Dictionary<string, UInt32>();

                // 取最新版本的配置檔的 UPLOAD_TABLE_NAME
                int xFtAutoLogDuDoNeed = -1;
                // Picks the group lot with the latest DataUploadFileName_DataGenTimeStamp. The
                // strict comparison keeps the first lot on a tie, and the id stays -1 when the
                // group has no lots.
                EnumerableRowCollection<Tuple<int, DateTime>> xDuDos = LotInfoTable.AsEnumerable().Where(x => xLotIDs.Contains(x.Field<int>("LotID"))).Select(v => new Tuple<int, DateTime>(v.Field<int>("LotID"), v.Field<DateTime>("DataUploadFileName_DataGenTimeStamp")));
                DateTime xTimestampTemp = new DateTime(0);
                foreach (var xDog in xDuDos)
                {
                    if (xDog.Item2 > xTimestampTemp)
                    {
                        xTimestampTemp = xDog.Item2;
                        xFtAutoLogDuDoNeed = xDog.Item1;
                    }
                }

                // Retest part quantities come only from rows whose FT3_autoLog_id equals the
                // chosen lot. They are keyed as head_x_y, and the first row per key in LotID order
                // wins.
                DataRow[] xTestCountTable1 = this.TestCountTable.Select("FT3_autoLog_id = " + xFtAutoLogDuDoNeed.ToString(), "LotID");
                foreach (DataRow xDr in xTestCountTable1)
                {
                    UInt32 xXCoord = (UInt32)xDr["XCoord"];
                    string xYCoord = xDr["YCoord"].ToString();
                    byte xHeadNum = (byte)xDr["Head_Num"];
                    UInt32 xPartQty = (UInt32)xDr["Part_Qty"];

                    string xKey = xHeadNum.ToString() + "_" + xXCoord.ToString() + "_" + xYCoord;

                    if (!xRetestPartQty.ContainsKey(xKey))
                    {
                        xRetestPartQty.Add(xKey, xPartQty);
                    }
                }

                xTable = new DataTable("CP2_RETEST_" + xGrp[xGrpI]);
                xTable.Columns.Add("Test_Number", System.Type.GetType("System.UInt32"));
                xTable.Columns.Add("Test_Name", System.Type.GetType("System.String"));
                xTable.Columns.Add("LSL", System.Type.GetType("System.String"));
                // Part_Qty and FAIL_QTY default to 0, so the additions below can start from a
                // fresh row without a prior assignment.
                DataColumn xColXGrpPartCt = new DataColumn("Part_Qty", System.Type.GetType("System.UInt32"));
                xColXGrpPartCt.DefaultValue = 0;
                xTable.Columns.Add(xColXGrpPartCt);
                DataColumn xColXGrpPartFail = new DataColumn("FAIL_QTY", System.Type.GetType("System.UInt32"));
                xColXGrpPartFail.DefaultValue = 0;
                xTable.Columns.Add(xColXGrpPartFail);
                // TYPE holds a percentage rounded to two decimals.
                xTable.Columns.Add("TYPE", System.Type.GetType("System.Double"));
                foreach (string xBin in xGrpLog)
                {
                    xTable.Columns.Add("BIN" + xBin, System.Type.GetType("System.UInt32"));
                }

                // Only rows of the 'Ret_tst' format for this group are read.
                string xRet_Filter = GetFiltersFirstPass("format_use = 'Ret_tst'", xGrp[xGrpI]);

                // Sorting by XCoord then YCoord keeps all rows of one coordinate pair together,
                // which the loop depends on to emit exactly one row per pair.
                DataRow[] xTestCountTable = this.TestCountTable.Select(xRet_Filter, "XCoord, YCoord, LotID");

                String xTestNumberSum = "";
                // If no rows match, this untouched row is still added after the loop, giving one
                // row that holds only defaults.
                DataRow xDataRow = xTable.NewRow();
                // Marks coordinate pairs already claimed by a site-255 row.
                Hashtable checker = new Hashtable();

                for (int xTestCounts = 0; xTestCounts < xTestCountTable.Length; xTestCounts++)
                {
                    UInt32 xXCoord = (UInt32)xTestCountTable[xTestCounts]["XCoord"];
                    string xYCoord = xTestCountTable[xTestCounts]["YCoord"].ToString();
                    string xTestNumberSumChecker = xXCoord.ToString() + "_" + xYCoord;

                    if (xTestCounts == 0)
                    {
                        xTestNumberSum = xTestNumberSumChecker;
                        xDataRow = xTable.NewRow();
                    }

                    // A new coordinate pair closes the current row and starts the next one.
                    if (xTestNumberSum != xTestNumberSumChecker)
                    {
                        xTable.Rows.Add(xDataRow);
                        xTestNumberSum = xTestNumberSumChecker;
                        xDataRow = xTable.NewRow();
                    }

                    byte xHeadNum = (byte)xTestCountTable[xTestCounts]["Head_Num"];
                    byte xSiteNum = (byte)xTestCountTable[xTestCounts]["Sites_Num"];
                    string xTestTxt = xTestCountTable[xTestCounts]["Test_Txt"].ToString();
                    UInt32 xTestFailCt = (UInt32)xTestCountTable[xTestCounts]["Test_Fail_Ct"];
                    UInt32 xRetestFailCt = 0;

                    string xKeyRetestFailCt = xHeadNum.ToString() + "_" + xXCoord.ToString() + "_" + xYCoord;

                    // Pairs with no retest entry for this head count as zero retest failures.
                    if (xRetestPartQty.ContainsKey(xKeyRetestFailCt))
                    {
                        xRetestFailCt = xRetestPartQty[xKeyRetestFailCt];
                    }

                    // Site 255 rows take precedence for a pair over rows from other sites.
                    if (xSiteNum == 255)
                    {
                        // The first site-255 row for a pair overwrites Part_Qty and FAIL_QTY, even
                        // if rows from other sites had already added to them.
                        if (!checker.ContainsKey(xXCoord.ToString() + "_" + xYCoord))
                        {
                            // 如果是第一次遇到
                            xDataRow["Test_Number"] = xXCoord;
                            xDataRow["Test_Name"] = xYCoord;
                            xDataRow["LSL"] = xTestTxt;

                            xDataRow["Part_Qty"] = xTestFailCt;
                            xDataRow["FAIL_QTY"] = xRetestFailCt;

                            checker.Add(xXCoord.ToString() + "_" + xYCoord, 255);

                            if (xTestFailCt != 0)
                            {
                                // This percentage divides by the group part count, not by
                                // Part_Qty: 12 retest failures out of 600 parts gives 2.00.
                                // Formatting with "F2" and parsing back rounds the value to two
                                // decimals.
                                xDataRow["TYPE"] = float.Parse((xRetestFailCt * 100.00 / xGrpPartCt).ToString("F2"));
                            }
                            else
                            {
                                xDataRow["TYPE"] = 0.00;
                            }
                        }
                        else
                        {
                            // Later site-255 rows add only to Part_Qty; FAIL_QTY keeps its first
                            // value, and TYPE is recomputed from it.
                            xDataRow["Part_Qty"] = (UInt32)xDataRow["Part_Qty"] + xTestFailCt;

                            // 計算%數
                            if ((UInt32)xDataRow["Part_Qty"] != 0)
                            {
                                xDataRow["TYPE"] = float.Parse(((UInt32)xDataRow["FAIL_QTY"] * 100.00 / xGrpPartCt).ToString("F2"));
                            }
                            else
                            {
                                xDataRow["TYPE"] = 0.00;
                            }
                        }
                    }
                    else
                    {
                        // A fresh row's Test_Number is DBNull, whose text is empty, so the first
                        // row of the pair fills in the identity columns.
                        if (xDataRow["Test_Number"] == null || string.IsNullOrEmpty(xDataRow["Test_Number"].ToString()))
                        {
                            xDataRow["Test_Number"] = xXCoord;
                            xDataRow["Test_Name"] = xYCoord;
                            xDataRow["LSL"] = xTestTxt;
                        }

                        // Other sites add to the quantities only until a site-255 row claims the
                        // pair. Here the percentage is FAIL_QTY over Part_Qty, so 10 over 40 gives
                        // 25.00. The guard ensures Part_Qty is nonzero.
                        if (!checker.ContainsKey(xXCoord.ToString() + "_" + xYCoord))
                        {
                            UInt32 _Part_Qty = (UInt32)xDataRow["Part_Qty"] + xTestFailCt;
                            UInt32 _FAIL_QTY = (UInt32)xDataRow["FAIL_QTY"] + xRetestFailCt;
                            xDataRow["Part_Qty"] = _Part_Qty;
                            xDataRow["FAIL_QTY"] = _FAIL_QTY;

                            if (xTestFailCt != 0)
                                xDataRow["TYPE"] = float.Parse((_FAIL_QTY * 100.00 / _Part_Qty).ToString("F2"));
                            else
                                xDataRow["TYPE"] = 0.00;
                        }

                        // 這個是BIN_Count串
                        if (xTable.Columns.Contains("BIN" + xHeadNum.ToString()))
                        {
                            // Retest failures accumulate per head for every site that is not 255,
                            // even after the pair is claimed. Heads with no matching column are
                            // skipped.
                            if (xDataRow["BIN" + xHeadNum.ToString()] == DBNull.Value) xDataRow["BIN" + xHeadNum.ToString()] = 0;
                            xDataRow["BIN" + xHeadNum.ToString()] = (UInt32)xDataRow["BIN" + xHeadNum.ToString()] + xRetestFailCt;
                        }
                    }
                }

                // Appends the row still pending for the last coordinate pair.
                xTable.Rows.Add(xDataRow);

                try
                {
                    xReturnDS.Tables.Add(xTable);
                }
                catch (Exception ex)
                {
                    // If the DataSet rejects the table, for example because the name is already
                    // taken, the name is retried with a GetLotID suffix. This needs the group
                    // value to parse as an int, and a second failure propagates.
                    xTable.TableName = "CP2_RETEST_" + xGrp[xGrpI] + "_" + GetLotID(int.Parse(xGrp[xGrpI]));
                    xReturnDS.Tables.Add(xTable);
                }
            }

            return xReturnDS;
        }
    }
} // end namespace
