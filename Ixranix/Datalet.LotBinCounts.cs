/*
 * Builds retest report data from the lot, bin and wafer-result tables that the rest of Datalet
 * holds. BuildLotBinRecords walks delivery lots, adds PASS bins to a list the caller supplies,
 * makes one record per matching retest lot and writes header and total fields into a caller
 * dictionary. CountBinRuns counts bins per die location for transfer rows. GetLotsRetestCodeInDict
 * and GetBinListByLid read retest codes and bin counts. The two Create methods build empty report
 * tables with one column per pass bin, in the pass-bin order they are given.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using System.Data;
using System;
using System.ComponentModel;

namespace Ixranix
{
	public partial class Datalet : Control
	{
		#region 代码简易表

        /// <summary>
        /// 转移代码生成
        /// </summary>
        private List<Dictionary<string, string>> BuildLotBinRecords(DataRow[] DeliveryLot, DataRow[] RetestLots, List<ushort> TestBinList, Dictionary<string, string> dic)
        {
            List<Dictionary<string, string>> rl = new List<Dictionary<string, string>>();

            uint totalTotalQty = 0, totalYieldQty = 0;

            for (int lotIndex = 0; lotIndex < DeliveryLot.Length; lotIndex++)
			{
				// Only the first delivery lot supplies the header fields. Dictionary.Add throws if
				// a key already exists, so dic must not already hold these keys, or the totals
				// added after the loop.
				if(lotIndex == 0)
				{
					dic.Add("批号", DeliveryLot[lotIndex]["DLID"].ToString());
					dic.Add("分类程序", DeliveryLot[lotIndex]["BNAM"].ToString());
					dic.Add("Prober", DeliveryLot[lotIndex]["SPID"].ToString());
					dic.Add("WAFER", DeliveryLot[lotIndex]["TXTF"].ToString());
					dic.Add("分类日期", DeliveryLot[lotIndex]["SYDT"].ToString());
					dic.Add("复测批数", DeliveryLot.Length.ToString());
				}
                Dictionary<ushort, uint> BinsCountInfo = new Dictionary<ushort, uint>();
                // The SYID value is placed inside single quotes in the DataTable filter text. Only
                // bins with a nonzero count for this lot are returned, ordered by BINT.
                string lotBinCountSelectStr = "BINC > 0 and SYID='" + DeliveryLot[lotIndex]["SYID"].ToString() + "'";
                DataRow[] binInfo = BinInfoTable.Select(lotBinCountSelectStr,"BINT");
                foreach (DataRow row in binInfo)
                {
                    // BINT,BTYP,BKIN, BINC 
                    ushort BINT = (ushort)row["BINT"];
                    byte BTYP = (byte)row["BTYP"];
                    byte BKIN = (byte)row["BKIN"];
                    uint BINC = (uint)row["BINC"];

                    // Add throws if the same BINT appears twice for one SYID.
                    BinsCountInfo.Add((ushort)row["BINT"],(uint)row["BINC"]);
                    string waferid = row["BINQ"].ToString().Trim(); 
                    if (waferid == "PASS")
                    {
                        // TestBinList is shared by all lots and owned by the caller, so it ends up
                        // holding the PASS bins of every lot, with no duplicates.
                        if (!TestBinList.Contains((ushort)row["BINT"])) TestBinList.Add((ushort)row["BINT"]);
                    }
                }
                // If no lot so far has had a PASS bin, bin 1 is used as the default pass bin.
                if (TestBinList.Count == 0) TestBinList.Add(1);
                // 此批对应的复测批
                for (int retestLotIndex = 0; retestLotIndex < RetestLots.Length; retestLotIndex++)
                {
                    // Retest lots are matched to the delivery lot by SYID. One delivery lot can
                    // produce several records, or none.
                    if (RetestLots[retestLotIndex]["SYID"].ToString() == DeliveryLot[lotIndex]["SYID"].ToString()) // 相等表示 分选机中(复测)本批是此良品批的复测批 处理逻辑
                    {
						DataRow retestLot = RetestLots[retestLotIndex];
                        Dictionary<string, string> oneLotCodeTransferData = new Dictionary<string, string>();
						oneLotCodeTransferData.Add("母批号", DeliveryLot[lotIndex]["DLID"].ToString());
                        oneLotCodeTransferData.Add("母批(复测)工程",DeliveryLot[lotIndex]["BNAM"].ToString()); 
                        oneLotCodeTransferData.Add("复测批号", retestLot["ATNA"].ToString());
                        oneLotCodeTransferData.Add("WAFER",  DeliveryLot[lotIndex]["TXTF"].ToString());
                        oneLotCodeTransferData.Add("分类日期", DeliveryLot[lotIndex]["SYDT"].ToString());
                        oneLotCodeTransferData.Add("复测类型", DeliveryLot[lotIndex]["FTYP"].ToString());
                        oneLotCodeTransferData.Add("分类合格数", DeliveryLot[lotIndex]["STGC"].ToString());
                        // Reads the FRNO character of each wafer-config row whose SYID matches
                        // this delivery lot. Only the first one is used.
                        EnumerableRowCollection<char> loadWaferNo = from r in WaferConfigTable.AsEnumerable()
                                                                      where
                                                                      r.Field<string>("SYID") == DeliveryLot[lotIndex]["SYID"].ToString()
                                                                      select r.Field<char>("FRNO");
                        // If no config row matches, "##" is kept and the switch maps it to the ★★★
                        // marker.
                        string specialCode = "##"; // 经转移测试出错 容错处理
                        if (loadWaferNo.Count() > 0) specialCode = loadWaferNo.First().ToString();
                        // Maps the known FRNO characters to display markers. Any other character
                        // gets the default marker.
                        switch (specialCode)
                        {
                            case "##":
                                specialCode = "★★★";
                                break;
                            case "$":
                                specialCode = "【】";
                                break;
                            case "*":
                                specialCode = "”　“";
                                break;
                            case "+":
                                specialCode = "〖〗";
                                break;
                            default:
                                specialCode = "／／／";
                                break;
                        }
                        oneLotCodeTransferData.Add("转移代号", specialCode);
                        oneLotCodeTransferData.Add("毛粒", retestLot["LTQA"].ToString());
                        oneLotCodeTransferData.Add("二选", retestLot["LTQB"].ToString());
                        oneLotCodeTransferData.Add("应转", retestLot["LTQC"].ToString());
                        // The black-chip count is the gross count minus the count to transfer
                        // minus the second-sort count. For example, LTQA 100, LTQC 90 and LTQB 6
                        // give 4.
                        oneLotCodeTransferData.Add("黑片数", ((uint)retestLot["LTQA"] - (uint)retestLot["LTQC"] - (uint)retestLot["LTQB"]).ToString());
                        rl.Add(oneLotCodeTransferData);

                        // The grand totals sum only matched retest lots. Delivery lots with no
                        // retest lot add nothing.
                        totalTotalQty += (uint)retestLot["LTQA"] ;
                        totalYieldQty += (uint)retestLot["LTQC"];
                    }
                }
			}
            dic.Add("WAFER总数量", totalTotalQty.ToString());
            dic.Add("WAFER总合格数量", totalYieldQty.ToString());
            // The yield is rounded to a whole percent, so 950 of 1000 gives "95". When the total
            // is zero the division is skipped and a different key, 良率, is written instead.
            if (totalTotalQty != 0)
            {
                dic.Add("WAFER总良率(%)", (totalYieldQty * 100.0 / totalTotalQty).ToString("0"));
            }
            else
            {
                dic.Add("良率", "0");
            }
            // The total black-chip count is the gross total minus the good total. For example,
            // 1000 and 950 give 50.
            dic.Add("WAFER黑片总数", (totalTotalQty - totalYieldQty).ToString());
            return rl;
        }
        #endregion

		/// <summary>
		/// Counts how many transfer rows of one wafer end in each bin. When consecutive rows share
		/// a die location, the count moves from the earlier bin to the later one. doubleTransferQty
		/// is reset here and returns how many rows repeated the location before them.
		/// </summary>
		private Dictionary<ushort, int> CountBinRuns(int lotIndex, string waferid , ref int doubleTransferQty)
		{
			doubleTransferQty = 0;
			Dictionary <ushort, int> dtb = new Dictionary<ushort, int>();

			string binSelectStr = "TYPE='T' and WAID = '" + waferid + "'";

			// The lot's TXTF value selects which table in ResultDataTables holds its die results.
			int lIndex = (int)(tableIndexByLot[LotInfoTable.Rows[lotIndex]["TXTF"]]);
			// Sorting by DIEY and then DIEX puts rows for the same die next to each other. The run
			// check below depends on that.
			DataRow[] transferRows = ResultDataTables.Tables[lIndex].Select(binSelectStr, "DIEY ASC , DIEX ASC");
			if(transferRows.Length == 0)  return dtb;
			short fromLastLocX = 0, fromLastLocY = 0;
			ushort fromLastBin = 0;
			for(int transferRowIndex = 0; transferRowIndex < transferRows.Length; transferRowIndex++)
			{
				short currentLocX = (short)transferRows[transferRowIndex]["DIEX"];
				short currentLocY = (short)transferRows[transferRowIndex]["DIEY"];
                ushort currentBin = (ushort)transferRows[transferRowIndex]["SBIN"];
				// For example, rows (3,5,bin 2) then (3,5,bin 7) leave bin 2 at 0 and bin 7 at 1,
				// with doubleTransferQty at 1. A bin whose count drops to 0 keeps its key.
				// fromLastBin was always counted on the row before, so the decrement finds its
				// key.
				if(transferRowIndex != 0 && currentLocX == fromLastLocX && currentLocY == fromLastLocY) // 连续两个BIN 是转移记录
				{
					doubleTransferQty++;
					dtb[fromLastBin]--;
					if (dtb.ContainsKey(currentBin))
					{
						dtb[currentBin]++;
					}
					else
					{
						dtb[currentBin] = 1;
					}
				}
                else
                {
                    if (dtb.ContainsKey(currentBin))
                    {
                        dtb[currentBin]++;
                    }
                    else
                    {
                        dtb[currentBin] = 1;
                    }
                }
				fromLastLocX = currentLocX;
				fromLastLocY = currentLocY;
				fromLastBin = currentBin;
			}
			return dtb;
		}
		#region 信息显示

		/// <summary>
		/// Sort works in place, so the caller's PassBins list is reordered too. Each pass-bin
		/// column defaults to 0, so rows that never set it read 0.
		/// </summary>
		private DataTable CreateBinSummaryTable(string tableName, List<ushort> PassBins)
		{
			DataTable tab = new DataTable(tableName);
            tab.Columns.Add("母批复测工程", typeof(string));
            tab.Columns.Add("总数", typeof(uint));
            tab.Columns.Add("母批号", typeof(string));
            tab.Columns.Add("复测批号", typeof(string));
            tab.Columns.Add("良率", typeof(string));
            PassBins.Sort();
			foreach (ushort intBin in PassBins)
			{
				tab.Columns.Add("良品#" + intBin.ToString(), typeof(uint));
				tab.Columns["良品#" + intBin.ToString()].DefaultValue = 0;

			}
            return tab;
		}

        public Dictionary<int, string> GetLotsRetestCodeInDict()
        {
            // LotListContainRetestData is reset on every call, but AllRetestAll is only ever
            // cleared here, never set back to true.
            LotListContainRetestData = false; // 设置初值

            Dictionary<int, string> rrcInDict = new Dictionary<int, string>();

            var lotAssi = from r in LotInfoTable.AsEnumerable().Cast<DataRow>()
                          select r;

            foreach(DataRow row in lotAssi)
            {
                // Only rows whose RTU1 is exactly "ReTEST" count. A row whose RTU2 is anything
                // other than "ALL" clears AllRetestAll.
                string retestType = row["RTU1"].ToString();
                if (retestType == "ReTEST")
                {
                    LotListContainRetestData = true;
                    int binName = (int)row["SYID"];
                    string rrcode = row["RTU2"].ToString();
                    if (rrcode != "ALL")
                    {
                        AllRetestAll = false;
                    }

                    if (!LotsRetestBinDict.ContainsKey(binName))
                    {
                        LotsRetestBinDict.Add(binName, rrcode);
                    }
                    // When several rows share a SYID, the returned dictionary keeps the first code
                    // found.
                    if (!rrcInDict.ContainsKey(binName))
                        rrcInDict.Add(binName, rrcode);
                }
            }
            // The same first code per SYID is kept in LotsRetestBinDict, which earlier calls may
            // have filled too.
            return rrcInDict;
        }
		#endregion
        /// <summary>
        /// Looks up a bin's counts. It first searches for rows where BINT equals lid and BKIN is
        /// 'S'. If there are none, it searches for rows where BTYP equals lid and BKIN is 'H'.
        /// TotalQty sums every counted row. GoodQty sums rows whose BINQ is 'P' or whose bin is 1.
        /// </summary>
        public Dictionary<ushort, uint> GetBinListByLid(int lid, string BinType, List<ushort> PassBinList, out uint TotalQty, out uint GoodQty)
		{
			Dictionary<ushort, uint> binlist = new Dictionary<ushort, uint>();
			GoodQty = 0;
			TotalQty = 0;
            var bins = from r in BinInfoTable.AsEnumerable() where
                           r.Field<ushort>("BINT") == lid &&
                           r.Field<char>("BKIN") == 'S'
                       orderby
                           r.Field<ushort>("BINT")
                       select r;
            // Every row that matches here has BINT equal to lid, so binlist gets at most one
            // entry. Only the first matching row is counted in the totals.
            if (bins.Count() > 0)
            {
                foreach (var binrow in bins)
                {
                    if (!binlist.ContainsKey(binrow.Field<ushort>("BINT")))
                    {
                        binlist[binrow.Field<ushort>("BINT")] = binrow.Field<uint>("BINC");
                        if (binrow.Field<char>("BINQ") == 'P' || binrow.Field<ushort>("BINT") == 1)
                        {
                            GoodQty += binrow.Field<uint>("BINC");
                            // Only this branch adds to the caller's PassBinList. The fallback
                            // branch below changes only the totals.
                            if (!PassBinList.Contains(binrow.Field<ushort>("BINT"))) PassBinList.Add(binrow.Field<ushort>("BINT"));
                        }
                        TotalQty += binrow.Field<uint>("BINC");
                    }
                }
            }
            else
            {
                bins = from r in BinInfoTable.AsEnumerable()
                       where
                            r.Field<int>("BTYP") == lid &&
                            r.Field<char>("BKIN") == 'H'
                       orderby
                            r.Field<ushort>("BINT")
                       select r;
                if (bins.Count() > 0)
                {
                    foreach (var binrow in bins)
                    {
                        if (!binlist.ContainsKey(binrow.Field<ushort>("BINT")))
                        {
                            binlist[binrow.Field<ushort>("BINT")] = binrow.Field<uint>("BINC");
                        }
                        else
                        {
                            // In the fallback branch, rows with the same BINT have their counts
                            // added together. For example, counts 40 and 60 give 100.
                            binlist[binrow.Field<ushort>("BINT")] = binlist[binrow.Field<ushort>("BINT")] + binrow.Field<uint>("BINC");
                        }
                        if (binrow.Field<char>("BINQ") == 'P' || binrow.Field<ushort>("BINT") == 1)
                        {
                            GoodQty += binrow.Field<uint>("BINC");
                        }
                        TotalQty += binrow.Field<uint>("BINC");
                    }
                }
            }
			return binlist;
		}
		/// <summary>
		/// Unlike CreateBinSummaryTable, this does not sort PassBins, so the columns follow the
		/// list's current order. The table name gets a fixed prefix.
		/// </summary>
		private DataTable CreateWaferSummaryTable(string tableName, List<ushort> PassBins)
		{
			DataTable tab = new DataTable("复测报告:" + tableName);
			tab.Columns.Add("批号", typeof(string));
			tab.Columns.Add("毛粒", typeof(uint));
			tab.Columns["毛粒"].DefaultValue = 0;
			tab.Columns.Add("良率", typeof(string));
			foreach (ushort intBin in PassBins)
			{
				tab.Columns.Add("良品#" + intBin.ToString(), typeof(uint));
				tab.Columns["良品#" + intBin.ToString()].DefaultValue = 0;
			}
			return tab;
		}
	}

}
