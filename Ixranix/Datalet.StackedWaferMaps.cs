/*
 * Builds one stacked count map from the EDS rows of Form1.CurrentRawdataTable and returns it in a
 * dictionary keyed by that table's name. For each distinct wafer, it builds a per-wafer bin map
 * with data from WaferInfoTable, BinInfoTable, LotInfoTable and WaferConfigTable. It then lays all
 * those maps over the union of their coordinate ranges and counts, for each die position, how many
 * wafers failed there. The per-wafer maps are used only to build the stack and are not returned.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Linq;

namespace Ixranix
{
    public partial class Datalet : Control
    {
        #region Wafer Map 堆疊

        /// <summary>
        /// 取的 Wafer Map 的 堆疊 List, 目前的預設值是 所有結果共用一個 pass bin, 只有一個共同堆疊資料
        /// </summary>
        public Dictionary<string, List<Dalderen.WaferMapData>> GetStackedMaps()
        {
            // The dictionary gets exactly one key, the current raw table's name, whose list ends
            // up holding only the combined map.
            Dictionary<string, List<Dalderen.WaferMapData>> _returnMaps = new Dictionary<string, List<Dalderen.WaferMapData>>();

            string _table_name = Form1.CurrentRawdataTable.TableName;
            _returnMaps.Add(_table_name, new List<Dalderen.WaferMapData>());

            // Despite its name, this list collects each wafer's PROD_VERSION value, in first-seen
            // order with no duplicates, for the combined map's "wafer_id" entry.
            List<string> _LotInfoStrings = new List<string>(); //可能有兩個以上的lot
            List<string> _waferIDs = new List<string>(); //可能有兩個以上的wafer
            Dalderen.NotchDirection _waferFirstNotch = Dalderen.NotchDirection.DOWN; //初值用第一個值來取代
            // The union ranges start at 0, so the combined box always spans coordinate 0 on both
            // axes; for example, wafers that cover only x 2..9 give x 0..9.
            short _x_range_max = 0;
            short _x_range_min = 0;
            short _y_range_max = 0;
            short _y_range_min = 0;

            List<Dalderen.WaferMapData> _maps = new List<Dalderen.WaferMapData>();
            // Only EDS rows choose which wafers are built, and the die query below reads only the
            // EDS rows of each wafer.
            List<string> _waferIDList = Form1.CurrentRawdataTable //可能有兩個以上的wafer, 將同一片wafer 分成兩個測試程序來執行
                .AsEnumerable()
                .Where(dr => dr[(int)Parameter.WaferInfoColumns.TEST_TYPE].ToString() == "EDS")
                .Select(dr => dr[(int)Parameter.WaferInfoColumns.PROD_ID].ToString())
                .Distinct()
                .ToList();

            foreach (var waferID in _waferIDList)
            {
                if (!_waferIDs.Contains(waferID)) _waferIDs.Add(waferID);
                // First throws InvalidOperationException when WaferInfoTable has no row with this
                // PROD_ID.
                DataRow wafer_info_row = WaferInfoTable
                    .AsEnumerable()
                    .First(dr => dr.Field<string>("PROD_ID") == waferID);

                var test_site = (int)wafer_info_row[(int)Parameter.WaferInfoColumns.TESTSITE];
                // The lot id is later used as a row position in LotInfoTable, not matched against
                // a column value, so it must be a valid index there.
                int _lot_id = (int)wafer_info_row[(int)Parameter.WaferInfoColumns.LOT_ID];

                // This query does not depend on the wafer, so each wafer gets a fresh but
                // identical list of pass soft bins: IS_PASS rows with BIN_T equal to 1.
                List<ushort> PassBinList = BinInfoTable
                    .AsEnumerable()
                    .Where(dr => dr.Field<bool>("IS_PASS") == true &&
                        dr.Field<UInt16>("BIN_T") == 1)
                    .Select(dr => dr.Field<UInt16>("SBIN_NUM"))
                    .Distinct()
                    .ToList();

                //wafer 的 lot info
                var lot_info_row = LotInfoTable.Rows[_lot_id];

                //wafer 的 config info
                EnumerableRowCollection<DataRow> _wc_query_temp = WaferConfigTable
                    .AsEnumerable()
                    .Where(dr => dr[(int)Parameter.WaferConfigColumns.SITE_NO].ToString() == test_site.ToString());

                // If no config row matches the wafer's test site, rows whose SITE_NO is null or
                // blank serve as the fallback.
                if (_wc_query_temp.Count() == 0)
                    _wc_query_temp = WaferConfigTable
                        .AsEnumerable()
                        .Where(dr => dr[(int)Parameter.WaferConfigColumns.SITE_NO] == null ||
                        dr[(int)Parameter.WaferConfigColumns.SITE_NO].ToString() == "");

                // The row stays null when neither query finds anything, and later steps then skip
                // the config fields and use the DOWN notch.
                DataRow wafer_config_row = null;
                if (_wc_query_temp.Count() > 0)
                    wafer_config_row = _wc_query_temp.First();

                // This product version, rather than the raw LOT_ID, is what the map and the
                // combined "wafer_id" entry use.
                string _product_version = wafer_info_row[(int)Parameter.WaferInfoColumns.PROD_VERSION].ToString();
                if (!_LotInfoStrings.Contains(_product_version)) _LotInfoStrings.Add(_product_version);

                //wafer 的 Wafer 每一個 die
                List<WaferDie> wafer_allColumn_query_temp = Form1.CurrentRawdataTable
                    .AsEnumerable()
                    .Where(dr => dr.Field<string>("PROD_ID") == waferID && dr[(int)Parameter.WaferInfoColumns.TEST_TYPE].ToString() == "EDS")
                    .Select(dr => new WaferDie
                    {
                        SBIN_COUNT = dr.Field<uint>("COUNT_COL"),
                        SBIN_FAIL_RATE = dr.Field<double>("SBIN_FAIL_RATE"),
                        TEST_QTY = dr.Field<UInt32>("TEST_QTY"),
                        SOFT_BIN = dr.Field<UInt16>("SBIN_NUM"),
                        FAIL_QTY = dr.Field<UInt32>("FAIL_QTY"),
                        PART_FLG = (char)(byte)dr.Field<short>("PARTFLG"),
                        LOT_ID = dr.Field<string>("LOT_ID"),
                        X_COORD = Convert.ToInt16(dr.Field<float>("X_COORD")),
                        Y_COORD = Convert.ToInt16(dr.Field<float>("Y_COORD")),
                        ALL_COL = "{" + string.Join("}{", dr.ItemArray) + "}",
                        SITE_NUM = (byte)(ushort?)test_site,
                    })
                    .ToList();

                // A wafer with no EDS dies gets no map and leaves the union ranges unchanged, but
                // its ID and product version were already added to the label lists above.
                if (wafer_allColumn_query_temp.Count > 0)
                {
                    short _xmax = wafer_allColumn_query_temp.Max(dr => dr.X_COORD);
                    short _xmin = wafer_allColumn_query_temp.Min(dr => dr.X_COORD);
                    short _ymax = wafer_allColumn_query_temp.Max(dr => dr.Y_COORD);
                    short _ymin = wafer_allColumn_query_temp.Min(dr => dr.Y_COORD);

                    if (_xmax > _x_range_max) _x_range_max = _xmax;
                    if (_xmin < _x_range_min) _x_range_min = _xmin;
                    if (_ymax > _y_range_max) _y_range_max = _ymax;
                    if (_ymin < _y_range_min) _y_range_min = _ymin;

                    // Each map is sized to its own bounds, so its cell (0,0) is its own minimum x
                    // and y, not the union minimum.
                    Dalderen.WaferMapData _m = new Dalderen.WaferMapData(waferID, Dalderen.MapTypes.Bin, _xmin, _xmax, _ymin, _ymax);
                    _m.PassBinList = PassBinList;
                    // When no pass bins are defined, soft bin 1 is treated as the only pass bin.
                    // The list is new for each wafer, so adding to it affects only this map.
                    if (_m.PassBinList.Count == 0) _m.PassBinList.Add(1);

                    _m.LOT_ID = _product_version; // 為了方便組合 TOTAL Wafer Map 的 LOT ID, 還是要使用 PRODUCT_VERSION 欄位

                    _m.LotInfoDict.Add("product_version", _product_version);
                    _m.LotInfoDict.Add("program", lot_info_row["PROG"].ToString());
                    _m.LotInfoDict.Add("lot_type", lot_info_row["PROD_TYPE"].ToString());
                    _m.LotInfoDict.Add("test_step", lot_info_row["TEST_STEP"].ToString());
                    _m.LotInfoDict.Add("operator", lot_info_row["OPERATOR"].ToString());
                    _m.LotInfoDict.Add("exec_type", lot_info_row["TEST_ENG_ID"].ToString());

                    //Notch default direction
                    if (wafer_config_row != null)
                        switch ((char)wafer_config_row["NOTCH"])
                        {
                            // The NOTCH value is unboxed as a char, and any letter other than U,
                            // D, L or R falls through to DOWN.
                            case 'U':
                                _m.WaferNotch = Dalderen.NotchDirection.UP;
                                break;
                            case 'D':
                                _m.WaferNotch = Dalderen.NotchDirection.DOWN;
                                break;
                            case 'L':
                                _m.WaferNotch = Dalderen.NotchDirection.LEFT;
                                break;
                            case 'R':
                                _m.WaferNotch = Dalderen.NotchDirection.RIGHT;
                                break;
                            default:
                                _m.WaferNotch = Dalderen.NotchDirection.DOWN;
                                break;
                        }
                    else
                        _m.WaferNotch = Dalderen.NotchDirection.DOWN;

                    // Only the first wafer that gets a map sets the notch kept in
                    // _waferFirstNotch.
                    if (_maps.Count == 0)
                    {
                        //作為整體TOTAL的 Notch 的 依據
                        _waferFirstNotch = _m.WaferNotch;
                    }

                    _m.WaferInfoDict.Add(Files.FilePaths.WaferInfoTable.TEST_TEMPERATURE, wafer_info_row[(int)Parameter.WaferInfoColumns.TEST_TEMPERATURE].ToString());
                    _m.WaferInfoDict.Add(Files.FilePaths.WaferInfoTable.TESTTIME, wafer_info_row[(int)Parameter.WaferInfoColumns.TESTTIME].ToString());

                    // Config fields are added only when a config row was found, so these keys may
                    // be missing from WaferInfoDict.
                    if (wafer_config_row != null)
                    {
                        _m.WaferInfoDict.Add(Files.FilePaths.WaferConfigTable.WAFER_DIAMETER, wafer_config_row[(int)Parameter.WaferConfigColumns.WAFER_DIAMETER].ToString());
                        _m.WaferInfoDict.Add(Files.FilePaths.WaferConfigTable.DIE_SIZE_X, wafer_config_row[(int)Parameter.WaferConfigColumns.DIE_SIZE_X].ToString());
                        _m.WaferInfoDict.Add(Files.FilePaths.WaferConfigTable.DIE_SIZE_Y, wafer_config_row[(int)Parameter.WaferConfigColumns.DIE_SIZE_Y].ToString());
                        _m.WaferInfoDict.Add(Files.FilePaths.WaferConfigTable.STEP_SIZE_X, wafer_config_row[(int)Parameter.WaferConfigColumns.STEP_SIZE_X].ToString());
                        _m.WaferInfoDict.Add(Files.FilePaths.WaferConfigTable.STEP_SIZE_Y, wafer_config_row[(int)Parameter.WaferConfigColumns.STEP_SIZE_Y].ToString());
                        _m.WaferInfoDict.Add(Files.FilePaths.WaferConfigTable.NOTCH, wafer_config_row[(int)Parameter.WaferConfigColumns.NOTCH].ToString());
                        _m.WaferInfoDict.Add(Files.FilePaths.WaferConfigTable.WAFER_VERSION, wafer_config_row[(int)Parameter.WaferConfigColumns.WAFER_VERSION].ToString());
                        _m.WaferInfoDict.Add(Files.FilePaths.WaferConfigTable.POSX, wafer_config_row[(int)Parameter.WaferConfigColumns.POSX].ToString());
                        _m.WaferInfoDict.Add(Files.FilePaths.WaferConfigTable.POSY, wafer_config_row[(int)Parameter.WaferConfigColumns.POSY].ToString());
                    }

                    // Each die's soft bin is written at its coordinates. If two rows share a
                    // position, the one processed later is applied last.
                    foreach (var die in wafer_allColumn_query_temp)
                    {
                        _m.UpdateDie(die.X_COORD, die.Y_COORD, die.SOFT_BIN, die.SITE_NUM, die.PART_FLG);
                    }

                    // Only wafers with at least one die reach the stack loop below.
                    _maps.Add(_m);
                }
            }

            // 共用一個 pass bin, 只有一個共同堆疊資料
            Dalderen.WaferMapData common_map = new Dalderen.WaferMapData(Form1.CurrentRawdataTable.TableName, Dalderen.MapTypes.Count, _x_range_min, _x_range_max, _y_range_min, _y_range_max);//這裡的WaferID的給值是為了方便在TOTAL的窗格看到資訊,並顯示在stack的視窗的標籤上
            // Walks the union bounding box of all wafers; each wafer's cells are indexed from its
            // own minimum, e.g. x range -3..5 gives column index mydx + 3, so x = -3 is column 0.
            for (short mydy = _y_range_min; mydy <= _y_range_max; mydy++)
            {
                // Every position in the union box is checked, including positions that no wafer
                // covers.
                for (short mydx = _x_range_min; mydx <= _x_range_max; mydx++)
                {
                    // The stack value stays null when no wafer has a die at this position, so the
                    // combined map leaves that cell empty.
                    ushort? stackBin = null;

                    foreach (Dalderen.WaferMapData map in _maps)
                    {
                        // These give the position relative to this wafer's own minimum, e.g. mydy
                        // 4 on a wafer whose MinYCoord is -2 reads row 6.
                        int _mydy = mydy - map.MinYCoord;
                        int _mydx = mydx - map.MinXCoord;
                        // Rows are indexed by y and columns by x, and positions outside a wafer's
                        // table are skipped for that wafer.
                        if (_mydy >= 0 && _mydx >= 0 && map.MapTable.Rows.Count > _mydy && map.MapTable.Columns.Count > _mydx) //在Wafer範圍內

                            if (!(map.MapTable.Rows[_mydy][_mydx] is System.DBNull)) //不是空Die
                            {
                                var bin = (ushort)map.MapTable.Rows[_mydy][_mydx];
                                // The value counts failing wafers, whatever their order. For
                                // example, wafers with pass, fail and fail at one position give 0,
                                // then 1, then 2. Fail, then pass gives 1, because a pass only
                                // sets 0 when no value exists yet.
                                if (!map.PassBinList.Contains(bin)) //是failbin
                                {
                                    if (!stackBin.HasValue) stackBin = 1;
                                    else stackBin = (ushort?)(stackBin + 1);
                                }
                                else //是pass bin
                                {
                                    // A pass die marks the position as tested with zero failures
                                    // without lowering an existing count.
                                    if (!stackBin.HasValue) stackBin = 0;
                                }
                            }
                    }

                    // Cells where every wafer is empty or out of range are never written.
                    if (stackBin.HasValue)
                    {
                        // The combined map stores the fail count in place of a bin number.
                        common_map.UpdateDie(mydx, mydy, stackBin.Value);
                    }
                }
            }

            // Only count 0 is a pass in the combined map, so any position where at least one wafer
            // failed shows as a fail.
            common_map.PassBinList = new List<ushort> { 0 };

            var _LotInfoString = "";
            foreach (var loti in _LotInfoStrings)
            {
                // Each product version is followed by SplitChar_AVE, so the joined string ends
                // with a separator.
                _LotInfoString += (loti + Config.DefinitionMgr.WaferMapMgr.SplitChar_AVE);
            }
            // TrimEnd(',') removes any trailing commas from the joined string.
            common_map.LotInfoDict.Add("wafer_id", _LotInfoString.TrimEnd(','));

            var _WaferIDString = "";
            foreach (var waferid in _waferIDs)
            {
                // Wafer IDs are joined the same way, in the order they were first seen in the raw
                // table.
                _WaferIDString += (waferid + Config.DefinitionMgr.WaferMapMgr.SplitChar_AVE);
            }
            common_map.WaferInfoDict.Add("WAFER_ID", _WaferIDString.TrimEnd(','));
            // The combined map's "program" entry is the raw table name, which is also the
            // dictionary key.
            common_map.LotInfoDict.Add("program", _table_name);

            _returnMaps[_table_name].Add(common_map);

            return _returnMaps;
        }

        #endregion
    }
}
