/*
 * Builds wafer bin maps from the tables of test results, grouped by lot ID. For each result table,
 * the code collects the distinct wafer IDs and lot sites. It then joins each wafer's info rows
 * with bin, site, lot and wafer-config rows to fill one map per wafer and lot site. The chosen bin
 * column sets the value of each die. When several lot sites yield the same wafer within one lot,
 * their maps are merged, with the earlier-started map passed first to MergeWaferMaps.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections.Concurrent;
using System.Linq;
using System.Data.OleDb;
using System.Data;
using Dalderen;
using System.Drawing.Imaging;

namespace Ixranix
{
    public partial class Datalet : Control
    {
        /// <summary>
        /// MapBinType names the result column read as each die's bin value. Every row must hold a
        /// UInt16 there, or Field&lt;UInt16&gt; throws. The result maps lot ID to that lot's wafer
        /// maps, and a lot appears only if at least one of its wafers had dies.
        /// </summary>
        public Dictionary<string, List<Dalderen.WaferMapData>> GetWaferMaps(string MapBinType = "SOFT_BIN")
        {
            Dictionary<string, List<Dalderen.WaferMapData>> lis = new Dictionary<string, List<Dalderen.WaferMapData>>();

            for (int i = 0; i < this.ResultDataTables.Tables.Count; i++)
            {
                // Rows with a null WAFER_ID are dropped here, so they never reach a map. Distinct
                // keeps each wafer once even when several lot sites tested it.
                List<int> waferIDs = Form1.DataStore.ResultDataTables.Tables[i].AsEnumerable().Cast<DataRow>().Where(row => row.Field<int?>("WAFER_ID") != null).Select(row => row.Field<int>("WAFER_ID")).Distinct().ToList();

                // LOT_SITE_ID is read as a non-nullable int, so a null in any row of the table
                // throws.
                List<int> lot_siteList = Form1.DataStore.ResultDataTables.Tables[i].AsEnumerable().Select(row => row.Field<int>("LOT_SITE_ID")).Distinct().ToList();

                // The query is deferred and only runs in the loop below. It gathers bin number and
                // name pairs from every lot site seen in this result table, so the names are
                // shared across all its wafers.
                var query3 = from row in BinInfoTable.AsEnumerable()
                             where lot_siteList.Contains(row.Field<int>("LOT_SITE_ID"))
                             select new KeyValuePair<UInt16, string>(row.Field<UInt16>("BIN_NUM"), row.Field<String>("BIN_NAME"));

                var BinNameDict = new Dictionary<UInt16, string>();

                //怕同個BIN NUM有不同的Bin Name
                foreach (KeyValuePair<UInt16, string> pair in query3)
                {
                    // The first name met for a bin number is kept, and later names for the same
                    // number are ignored. Dictionary.Add would throw on a duplicate key.
                    if (!BinNameDict.ContainsKey(pair.Key))
                    {
                        BinNameDict.Add(pair.Key, pair.Value);
                    }
                }

                // WAFER_ID is compared as text on both sides. A wafer can therefore match one info
                // row per lot site, and each of those rows builds its own map.
                foreach (int waferNo in waferIDs)
                {
                    var query = from row in WaferInfoTable.AsEnumerable()
                                where row["WAFER_ID"].ToString() == waferNo.ToString()
                                select row;

                    foreach (DataRow wifRow in query)
                    {
                        //判斷此DataTable內有無Wafer資訊
                        string waferID = wifRow["WAFER_ID"].ToString();//waferID
                        int LOT_SITE_ID = (int)wifRow["LOT_SITE_ID"];//LOT_SITE_ID
                        // Unlike the name lookup above, this collects bin numbers from this one
                        // lot site only.
                        var query2 = from row in BinInfoTable.AsEnumerable()
                                     where row.Field<int>("LOT_SITE_ID") == LOT_SITE_ID
                                     select row.Field<UInt16>("BIN_NUM");

                        // This list holds every distinct bin number listed for the lot site, and
                        // the map treats it as its pass-bin list.
                        List<UInt16> PassBin = query2.Distinct().ToList();

                        string lot_id = wifRow["LOT_ID"].ToString();//lot_IDs
                        // First() throws InvalidOperationException when SiteInfoTable has no row
                        // for this lot site. The same holds for the two lookups that follow.
                        string SITE_FILE = (from row in SiteInfoTable.AsEnumerable()
                                            where row.Field<int>("LOT_SITE_ID") == LOT_SITE_ID
                                            select row.Field<String>("SITE_START_LOC")).First();//SITE_START_LOC
                        string WAFER_Z_SITE = (from row in SiteInfoTable.AsEnumerable()
                                               where row.Field<int>("LOT_SITE_ID") == LOT_SITE_ID
                                               select row.Field<String>("WAFER_Z_SITE")).First();//WAFER_Z_SITE
                        // The byte value becomes its decimal text, so a stored 3 gives "3".
                        string WAFER_Z_SITE_LOC = (from row in SiteInfoTable.AsEnumerable()
                                                   where row.Field<int>("LOT_SITE_ID") == LOT_SITE_ID
                                                   select row.Field<byte>("WAFER_Z_SITE_LOC")).First().ToString();//WAFER_Z_SITE_LOC

                        // LOT_SITE_ID is used as a row position, not looked up by value. Row n of
                        // LotInfoTable must belong to lot site n, and an ID past the last row
                        // throws.
                        DataRow lotinfoRow = LotInfoTable.Rows[LOT_SITE_ID];
                        //WaferConfigTable
                        var query_WaferConfig = from row in WaferConfigTable.AsEnumerable()
                                                where row.Field<string>("WAFER_ID") == waferNo.ToString()
                                                select row;
                        // Count() runs the deferred query, and First() below runs it again. When
                        // no config row names this wafer, any config row of the same lot site is
                        // used instead.
                        if (query_WaferConfig.Count() == 0)
                        {
                            query_WaferConfig = from row in WaferConfigTable.AsEnumerable()
                                                where row.Field<int>("LOT_SITE_ID") == LOT_SITE_ID
                                                select row; //No matching silicon wafer#, direct use the first record
                        }
                        // The row stays null when neither lookup finds one. The notch then
                        // defaults to DOWN, and the config keys are left out of WaferInfoDict.
                        DataRow waferConfigRow = null;
                        if (query_WaferConfig.Count() > 0)
                            waferConfigRow = query_WaferConfig.First();//waferConfigRow

                        //資料already是sorting by PART_FLG=1
                        List<WaferDie> waferSet = (from row in Form1.DataStore.ResultDataTables.Tables[i].AsEnumerable()
                                                   where row.Field<int?>("WAFER_ID") == waferNo && row.Field<int>("LOT_SITE_ID") == LOT_SITE_ID
                                                   select new WaferDie { SOFT_BIN = row.Field<UInt16>(MapBinType), X_COORD = row.Field<short>("X_COORD"), Y_COORD = row.Field<short>("Y_COORD"), SITE_NUM = row.Field<byte>("SITE_NUM"), PART_FLG = (char)row.Field<byte>("PART_FLG") }).ToList();//改為用新的

                        // A wafer info row with no matching result rows for this lot site produces
                        // no map.
                        if (waferSet.Count > 0)
                        {
                            // The bounds span all dies. Dies at X from -3 to 5 give MinPosX -3 and
                            // MaxPosX 5, and the map is sized from these four values.
                            short MinPosX = waferSet.Min(d => d.X_COORD);
                            short MinPosY = waferSet.Min(d => d.Y_COORD);
                            short MaxPosX = waferSet.Max(d => d.X_COORD);
                            short MaxPosY = waferSet.Max(d => d.Y_COORD);

                            Dalderen.WaferMapData wf = new Dalderen.WaferMapData(waferID, Dalderen.MapTypes.Bin, MinPosX, MaxPosX, MinPosY, MaxPosY);

                            // Each wafer info row gets its own PassBin list. BinNameDict, however,
                            // is the same object for every map built from this result table.
                            wf.PassBinList = PassBin;
                            wf.BinNameDict = BinNameDict;

                            // If the lot site lists no bins, bin 1 is added as the only pass bin.
                            // This also changes PassBin itself, since wf holds the same list.
                            if (wf.PassBinList.Count == 0)
                                wf.PassBinList.Add(1);
                            wf.LOT_ID = lot_id;

                            wf.WaferInfoDict.Add("WAFER_ID", waferID);
                            wf.LotInfoDict.Add("LOT_ID", lot_id);
                            wf.LotInfoDict.Add("TEST_CODE", lotinfoRow["TEST_CODE"].ToString());
                            wf.LotInfoDict.Add("TEST_PROGRAM", lotinfoRow["TEST_PROGRAM"].ToString());
                            wf.LotInfoDict.Add("TEST_TEMP", lotinfoRow["TEST_TEMP"].ToString());
                            wf.LotInfoDict.Add("TEST_VER", lotinfoRow["TEST_VER"].ToString());
                            wf.LotInfoDict.Add("TESTER_ID", lotinfoRow["TESTER_ID"].ToString());
                            wf.LotInfoDict.Add("TESTER_TYPE", lotinfoRow["TESTER_TYPE"].ToString());
                            wf.LotInfoDict.Add("HANDLER_ID", lotinfoRow["HANDLER_ID"].ToString());
                            wf.LotInfoDict.Add("HANDLER_VENDER", lotinfoRow["HANDLER_VENDER"].ToString());
                            wf.LotInfoDict.Add("HANDLER_TYPE", lotinfoRow["HANDLER_TYPE"].ToString());
                            // The FAB_VENDER entry holds the WAFER_Z_SITE_LOC text taken from
                            // SiteInfoTable.
                            wf.LotInfoDict.Add("FAB_VENDER", WAFER_Z_SITE_LOC);
                            wf.LotInfoDict.Add("WAFER_START_TIME", lotinfoRow["WAFER_START_TIME"].ToString());
                            wf.LotInfoDict.Add("SOURCELOT_ID", lotinfoRow["SOURCELOT_ID"].ToString());

                            //Check if WAFER_NOTCH_POSITION exist
                            if (waferConfigRow != null)
                            {
                                // Unboxing to char only works when the column stores char values.
                                // A DBNull or a value of another type throws InvalidCastException
                                // here. Letters other than U, D, L and R fall back to DOWN.
                                switch ((char)waferConfigRow["WAFER_NOTCH_POSITION"])
                                {
                                    case 'U':
                                        wf.WaferNotch = NotchDirection.UP;
                                        break;
                                    case 'D':
                                        wf.WaferNotch = NotchDirection.DOWN;
                                        break;
                                    case 'L':
                                        wf.WaferNotch = NotchDirection.LEFT;
                                        break;
                                    case 'R':
                                        wf.WaferNotch = NotchDirection.RIGHT;
                                        break;
                                    default:
                                        wf.WaferNotch = NotchDirection.DOWN;
                                        break;
                                }
                            }
                            else
                            {
                                wf.WaferNotch = NotchDirection.DOWN;//Default
                            }


                            //WaferInfoTable可能為空值
                            try
                            {
                                // If the start time cast fails, for example on DBNull, neither key
                                // is added and the exception is swallowed. If only the end time
                                // fails, the start time stays.
                                wf.WaferInfoDict.Add("WAFER_START_TIME", ((DateTime)wifRow["WAFER_START_TIME"]).ToString("yyyy/MM/dd HH:mm:ss"));
                                wf.WaferInfoDict.Add("WAFER_END_TIME", ((DateTime)wifRow["WAFER_END_TIME"]).ToString("yyyy/MM/dd HH:mm:ss"));
                            }
                            catch (Exception)
                            {

                            }



                            // These keys exist only when a config row was found. Code reading them
                            // must check ContainsKey first.
                            if (waferConfigRow != null)
                            {
                                wf.WaferInfoDict.Add("TOTAL_PASS", waferConfigRow["TOTAL_PASS"].ToString());
                                wf.WaferInfoDict.Add("TOTAL_FAIL", waferConfigRow["TOTAL_FAIL"].ToString());
                                wf.WaferInfoDict.Add("TOTAL_RETEST", waferConfigRow["TOTAL_RETEST"].ToString());
                                wf.WaferInfoDict.Add("TOTAL_DUT", waferConfigRow["TOTAL_DUT"].ToString());
                                wf.WaferInfoDict.Add("WAFER_NOTCH_POSITION", waferConfigRow["WAFER_NOTCH_POSITION"].ToString());
                                wf.WaferInfoDict.Add("WAFER_DIAMETER", waferConfigRow["WAFER_DIAMETER"].ToString());
                                wf.WaferInfoDict.Add("PROBE_CARD_ID", waferConfigRow["PROBE_CARD_ID"].ToString());
                                wf.WaferInfoDict.Add("CONTACTOR_TYPE", waferConfigRow["CONTACTOR_TYPE"].ToString());
                                wf.WaferInfoDict.Add("HAS_IMAGE_FILE", waferConfigRow["HAS_IMAGE_FILE"].ToString());
                                // These two keys take their values from the matching variables.
                                // WAFER_Z_SITE gets WAFER_Z_SITE and SITE_START_LOC gets
                                // SITE_START_LOC.
                                wf.WaferInfoDict.Add("WAFER_Z_SITE", WAFER_Z_SITE);
                                wf.WaferInfoDict.Add("SITE_START_LOC", SITE_FILE);
                            }

                            #region RandomXY
                            //轉格式
                            foreach (WaferDie die in waferSet) //waferSet的資料已經排序 所以PART_FLG=1會優先在SITE1
                            {
                                // Dies are applied in waferSet order, so the order of the result
                                // rows decides the sequence of UpdateDie calls.
                                wf.UpdateDie(die.X_COORD, die.Y_COORD, die.SOFT_BIN, die.SITE_NUM, die.PART_FLG);
                            }

                            // The first map for a lot creates that lot's list. Later maps for the
                            // same lot go through the merge check below.
                            if (!lis.ContainsKey(lot_id))
                            {
                                lis[lot_id] = new List<Dalderen.WaferMapData>();
                                lis[lot_id].Add(wf);
                            }
                            else
                            {
                                //找完整的WAFER!!!不同SITE可能找到同片WAFER
                                //此lot裡面有此wafer的資訊
                                int index = -1;
                                //找出已存在於lst的index
                                for (int j = 0; j < lis[lot_id].Count; j++)
                                {
                                    // The scan does not stop at a match, so if two entries shared
                                    // a WAFER_ID, the last one would be chosen.
                                    if (lis[lot_id][j].WAFER_ID == wf.WAFER_ID)
                                    {
                                        index = j;
                                    }
                                }
                                if (index > -1)
                                {
                                    // The WAFER_START_TIME key may be missing when the try above
                                    // skipped it; a missing time counts as the earliest.
                                    // DateTime.Parse reads back the "yyyy/MM/dd HH:mm:ss"
                                    // text written there.
                                    var time1 = wf.WaferInfoDict.ContainsKey("WAFER_START_TIME") ? DateTime.Parse(wf.WaferInfoDict["WAFER_START_TIME"]) : DateTime.MinValue;
                                    // A map with no start time counts as DateTime.MinValue, so it
                                    // is treated as the earlier of the two.
                                    var time2 = lis[lot_id][index].WaferInfoDict.ContainsKey("WAFER_START_TIME") ? DateTime.Parse(lis[lot_id][index].WaferInfoDict["WAFER_START_TIME"]) : DateTime.MinValue;
                                    // The earlier-started map is always the first argument to
                                    // MergeWaferMaps, and the later one is the second. On equal
                                    // times, the new map goes first. The merged result replaces
                                    // the stored entry in place.
                                    if (time1 > time2)
                                        lis[lot_id][index] = MergeWaferMaps(lis[lot_id][index], wf);
                                    else
                                        lis[lot_id][index] = MergeWaferMaps(wf, lis[lot_id][index]);

                                }
                                else
                                {
                                    // A wafer not yet in this lot's list is appended, so the list
                                    // keeps the order in which wafers first appeared.
                                    lis[lot_id].Add(wf);
                                }


                            }
                            #endregion
                        }
                    }

                }

            }

            // Lots with no maps are absent, and an empty dictionary comes back when no result
            // table produced any dies.
            return lis;
        }
    }
}
