/*
 * Holds one wafer's test map as a DataTable grid, where each die coordinate becomes a cell by
 * subtracting the minimum X and Y, together with yield counters that change each time a die is
 * written. The coordinate-range constructor builds the empty grid. The UpdateDie overloads then
 * record bins, fail counts or parametric readings; the bin overloads treat a die that already has
 * a value as a retest and use PassBinList to decide how the counters move. RotateMap turns the
 * grid a quarter turn and moves the notch, MergeMap lays another map's bins over this grid, and
 * AjustPassBin moves counts between good and fail when the set of pass bins changes. PassBinList
 * should be filled before retested dies are recorded, because every retest decision reads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

namespace Dalderen
{
    /// <summary>
    /// Every field is public and changed in place by the methods below, so a caller that edits a
    /// counter directly must keep the related counters in step.
    /// </summary>
    public class WaferMapData
    {
        /// <summary>
        /// Sets the column type of the grid: Single for Parametric, UInt16 for all other types. The
        /// bin overloads of UpdateDie and MergeMap unbox existing cells as ushort, so they need a
        /// non-parametric table.
        /// </summary>
        public MapTypes MapType;
        public string LOT_ID { get; set; }
        public Dictionary<string, string> LotInfoDict;
        public string WAFER_ID { get; set; }
        public Dictionary<string, string> WaferInfoDict;
        public NotchDirection WaferNotch { get; set; }
        public string MapFileName;
        /// <summary>
        /// Bins that count as good. UpdateDie reads it only when a die is retested, MergeMap reads
        /// it for every cell it writes, and AjustPassBin rewrites it.
        /// </summary>
        public List<ushort> PassBinList;
        /// <summary>
        /// Counts cells the first time they are filled. Later writes to the same cell add to
        /// RetestCount instead.
        /// </summary>
        public uint TotalCount;
        public uint GoodCount;
        public uint FailCount;
        /// <summary>
        /// Counts writes to cells that already held a value.
        /// </summary>
        public uint RetestCount;
        public uint RetestGood;
        /// <summary>
        /// Good dies that passed on their first write, as opposed to RetestGood, which counts
        /// retests that ended good.
        /// </summary>
        public uint FirstGood;
        /// <summary>
        /// Per-site counters keyed by site number. A key is added the first time a site is counted,
        /// so a missing key means zero.
        /// </summary>
        public Dictionary<byte, uint> TotalCount_Site;
        public Dictionary<byte, uint> GoodCount_Site;
        public Dictionary<byte, uint> FailCount_Site;
        public Dictionary<byte, uint> RetestCount_Site;
        public Dictionary<byte, uint> RetestGood_Site;
        public Dictionary<byte, uint> FirstGood_Site;
        public Dictionary<ushort, string> BinNameDict;
        /// <summary>
        /// Number of grid cells that currently hold each bin. A retest subtracts the replaced
        /// non-pass bin, so the sums track the latest results and not every test.
        /// </summary>
        public Dictionary<ushort, int> BinSumDict;
        /// <summary>
        /// The minimums are the offsets from coordinates to table indices; max minus min plus one
        /// gives the table size.
        /// </summary>
        public short MinXCoord;
        public short MaxXCoord;
        public short MinYCoord;
        public short MaxYCoord;

        public float? USL;
        public float? LSL;
        public string TEST_NAM { get; set; }
        public string Unit;
        public float? MaxVal;
        public float? MinVal;

        /// <summary>
        /// Null until the coordinate constructor or the copy constructor sets it. In the grid,
        /// DBNull marks a die with no result yet.
        /// </summary>
        public DataTable MapTable;

        /// <summary>
        /// Builds an empty map with no table. MapTable must be assigned before any UpdateDie,
        /// RotateMap or MergeMap call, because they all index into it.
        /// </summary>
        public WaferMapData()
        {
            MapType = MapTypes.Bin;
            LotInfoDict = new Dictionary<string, string>();
            WaferInfoDict = new Dictionary<string, string>();
            MapFileName = "";
            PassBinList = new List<ushort>();
            TotalCount = 0;
            GoodCount = 0;
            FailCount = 0;
            RetestCount = 0;
            RetestGood = 0;
            FirstGood = 0;
            TotalCount_Site = new Dictionary<byte, uint>();
            GoodCount_Site = new Dictionary<byte, uint>();
            FailCount_Site = new Dictionary<byte, uint>();
            RetestCount_Site = new Dictionary<byte, uint>();
            RetestGood_Site = new Dictionary<byte, uint>();
            FirstGood_Site = new Dictionary<byte, uint>();
            BinNameDict = new Dictionary<ushort, string>();
            BinSumDict = new Dictionary<ushort, int>();
            MinXCoord = 0;
            MaxXCoord = 0;
            MinYCoord = 0;
            MaxYCoord = 0;
            USL = null;
            LSL = null;
            Unit = null;
            MaxVal = null;
            MinVal = null;
            MapTable = null;
        }

        /// <summary>
        /// Copies identity, counters, coordinate range, limits and the grid from another map. The
        /// per-site dictionaries, BinNameDict and BinSumDict stay as the new empty instances
        /// created above.
        /// </summary>
        public WaferMapData(WaferMapData map)
        {
            MapType = MapTypes.Bin;
            LotInfoDict = new Dictionary<string, string>();
            WaferInfoDict = new Dictionary<string, string>();
            MapFileName = "";
            PassBinList = new List<ushort>();
            TotalCount = 0;
            GoodCount = 0;
            FailCount = 0;
            RetestCount = 0;
            RetestGood = 0;
            FirstGood = 0;
            TotalCount_Site = new Dictionary<byte, uint>();
            GoodCount_Site = new Dictionary<byte, uint>();
            FailCount_Site = new Dictionary<byte, uint>();
            RetestCount_Site = new Dictionary<byte, uint>();
            RetestGood_Site = new Dictionary<byte, uint>();
            FirstGood_Site = new Dictionary<byte, uint>();
            BinNameDict = new Dictionary<ushort, string>();
            BinSumDict = new Dictionary<ushort, int>();
            MinXCoord = 0;
            MaxXCoord = 0;
            MinYCoord = 0;
            MaxYCoord = 0;
            USL = null;
            LSL = null;
            Unit = null;
            MaxVal = null;
            MinVal = null;
            MapTable = null;

            WaferNotch = map.WaferNotch;
            MapType = map.MapType;
            WAFER_ID = map.WAFER_ID;
            LOT_ID = map.LOT_ID;
            GoodCount = map.GoodCount;
            TotalCount = map.TotalCount;
            FailCount = map.FailCount;
            FirstGood = map.FirstGood;
            MapFileName = map.MapFileName;
            MaxXCoord = map.MaxXCoord;
            MaxYCoord = map.MaxYCoord;
            MinXCoord = map.MinXCoord;
            MinYCoord = map.MinYCoord;
            RetestCount = map.RetestCount;
            RetestGood = map.RetestGood;
            // New list and dictionaries are built so that later edits to this map do not change
            // the source map's collections.
            PassBinList = new List<ushort>(map.PassBinList);
            LotInfoDict = new Dictionary<string, string>(map.LotInfoDict);
            WaferInfoDict = new Dictionary<string, string>(map.WaferInfoDict);
            // Calls Copy on the source table, so the source must have a non-null MapTable.
            MapTable = map.MapTable.Copy();
            LSL = map.LSL;
            USL = map.USL;
            TEST_NAM = map.TEST_NAM;
            Unit = map.Unit;
            MinVal = map.MinVal;
            MaxVal = map.MaxVal;
        }

        /// <summary>
        /// Builds an empty grid that covers the inclusive coordinate ranges. MapType is first reset
        /// to Bin and then set from map_type, which decides the column type.
        /// </summary>
        public WaferMapData(string wafer_id, MapTypes map_type, short min_xcoord, short max_xcoord, short min_ycoord, short max_ycoord)
        {
            MapType = MapTypes.Bin;
            LotInfoDict = new Dictionary<string, string>();
            WaferInfoDict = new Dictionary<string, string>();
            MapFileName = "";
            PassBinList = new List<ushort>();
            TotalCount = 0;
            GoodCount = 0;
            FailCount = 0;
            RetestCount = 0;
            RetestGood = 0;
            FirstGood = 0;
            TotalCount_Site = new Dictionary<byte, uint>();
            GoodCount_Site = new Dictionary<byte, uint>();
            FailCount_Site = new Dictionary<byte, uint>();
            RetestCount_Site = new Dictionary<byte, uint>();
            RetestGood_Site = new Dictionary<byte, uint>();
            FirstGood_Site = new Dictionary<byte, uint>();
            BinNameDict = new Dictionary<ushort, string>();
            BinSumDict = new Dictionary<ushort, int>();
            MinXCoord = 0;
            MaxXCoord = 0;
            MinYCoord = 0;
            MaxYCoord = 0;
            USL = null;
            LSL = null;
            Unit = null;
            MaxVal = null;
            MinVal = null;
            MapTable = null;

            WAFER_ID = wafer_id;
            MapType = map_type;
            MinXCoord = min_xcoord;
            MaxXCoord = max_xcoord;
            MinYCoord = min_ycoord;
            MaxYCoord = max_ycoord;

            MapTable = new DataTable(WAFER_ID);

            // The range is inclusive: with min_xcoord -3 and max_xcoord 4 there are 8 columns,
            // named col0 to col7, where col0 stands for X = -3.
            int col_count = max_xcoord - min_xcoord + 1;
            for (int c_idx = 0; c_idx < col_count; c_idx++)
            {
                if (MapType == MapTypes.Parametric)
                    MapTable.Columns.Add("col" + c_idx.ToString(), typeof(Single));
                else
                    MapTable.Columns.Add("col" + c_idx.ToString(), typeof(UInt16));
            }

            // Rows are added without values, so every cell starts as DBNull and the first
            // UpdateDie on it counts as a first test.
            int row_count = max_ycoord - min_ycoord + 1;
            for (int r_idx = 0; r_idx < row_count; r_idx++)
                MapTable.Rows.Add(MapTable.NewRow());
        }
        
        /// <summary>
        /// Records a bin by die coordinate. An empty cell counts as a first test, using part_flag;
        /// a filled cell counts as a retest, using PassBinList. Example: bin 5 with 'F' gives Total
        /// 1, Fail 1 and BinSum[5] = 1. Then bin 1 with 'P' gives BinSum[5] = 0, Good 1, RetestGood
        /// 1, Fail 0 and RetestCount 1. A third write finds pass bin 1 and leaves the cell as it
        /// is.
        /// </summary>
        public void UpdateDie(short xcoord, short ycoord, ushort bin, char part_flag)
        {
            bool isDuplicate = false;

            // Converts coordinates to table indices. A coordinate outside the constructor's range
            // gives an index out of range and the DataTable throws.
            int col_idx = xcoord - MinXCoord;
            int row_idx = ycoord - MinYCoord;

            if (MapTable.Rows[row_idx][col_idx] == DBNull.Value)
            {
                // A die flagged 'X' still gets its bin written below but is left out of
                // TotalCount. Flags other than 'P', 'F' and 'X' add to TotalCount only.
                if (part_flag != 'X')
                    TotalCount++;

                if (part_flag == 'P')
                {
                    GoodCount++;
                    FirstGood++;
                }
                else if (part_flag == 'F')
                {
                    FailCount++;
                }
            }
            else
            {
                // Unboxing to ushort needs the UInt16 columns that non-parametric maps use.
                ushort exstbin = (ushort)MapTable.Rows[row_idx][col_idx];
                
                if (!PassBinList.Contains(exstbin)) // Update bin sum for re-test fail
                {
                    // The key exists, because the bin now in the cell was counted in BinSumDict
                    // when it was written.
                    BinSumDict[exstbin]--;
                    // A fail retested as a fail changes neither GoodCount nor FailCount; only
                    // RetestCount and the bin sums move.
                    if (part_flag == 'P')
                    {
                        GoodCount++;
                        RetestGood++;
                        FailCount--;
                    }
                }
                else // Duplicate in pass bin
                {
                    // A die that already passed keeps its first passing bin. The new bin is
                    // neither written nor added to BinSumDict.
                    isDuplicate = true;
                    RetestGood++;
                }

                // Every write to a filled cell counts as a retest, including the duplicate pass
                // case.
                RetestCount++;
            }

            // Runs for first tests and for retests of failing dies, so the cell always holds the
            // latest non-duplicate bin.
            if (!isDuplicate)
            {
                if (BinSumDict.ContainsKey(bin))
                    BinSumDict[bin]++;
                else
                    BinSumDict[bin] = 1;

                MapTable.Rows[row_idx][col_idx] = bin;
            }
        }

        /// <summary>
        /// Same logic as the coordinate overload without a site, and it also updates the per-site
        /// dictionaries for the given site.
        /// </summary>
        public void UpdateDie(short xcoord, short ycoord, ushort bin, byte site, char part_flag)
        {
            bool isDuplicate = false;

            int col_idx = xcoord - MinXCoord;
            int row_idx = ycoord - MinYCoord;

            if (MapTable.Rows[row_idx][col_idx] == DBNull.Value)
            {
                if (part_flag != 'X')
                {
                    TotalCount++;
                    if (TotalCount_Site.ContainsKey(site))
                        TotalCount_Site[site]++;
                    else
                        TotalCount_Site[site] = 1;
                }
                
                if (part_flag == 'P')
                {
                    GoodCount++;
                    FirstGood++;
                    if (GoodCount_Site.ContainsKey(site))
                        GoodCount_Site[site]++;
                    else
                        GoodCount_Site[site] = 1;
                    
                    if (FirstGood_Site.ContainsKey(site))
                        FirstGood_Site[site]++;
                    else
                        FirstGood_Site[site] = 1;
                }
                else if (part_flag == 'F')
                {
                    FailCount++;
                    if (FailCount_Site.ContainsKey(site))
                        FailCount_Site[site]++;
                    else
                        FailCount_Site[site] = 1;
                }
            }
            else
            {
                ushort exstbin = (ushort)MapTable.Rows[row_idx][col_idx];
                
                if (!PassBinList.Contains(exstbin)) // Update bin sum for re-test fail
                {
                    BinSumDict[exstbin]--;
                    if (part_flag == 'P')
                    {
                        GoodCount++;
                        RetestGood++;
                        FailCount--;
                        if (GoodCount_Site.ContainsKey(site))
                            GoodCount_Site[site]++;
                        else
                            GoodCount_Site[site] = 1;

                        if (RetestGood_Site.ContainsKey(site))
                            RetestGood_Site[site]++;
                        else
                            RetestGood_Site[site] = 1;

                        // Lowers the site fail count only when the site already has an entry, so a
                        // die whose first fail was recorded without a site does not create a
                        // negative entry.
                        if (FailCount_Site.ContainsKey(site))
                            FailCount_Site[site]--;
                    }
                }
                else // Duplicate in pass bin
                {
                    isDuplicate = true;
                    RetestGood++;
                    if (RetestGood_Site.ContainsKey(site))
                        RetestGood_Site[site]++;
                    else
                        RetestGood_Site[site] = 1;
                }

                RetestCount++;
                if (RetestCount_Site.ContainsKey(site))
                    RetestCount_Site[site]++;
                else
                    RetestCount_Site[site] = 1;
            }

            if (!isDuplicate)
            {
                if (BinSumDict.ContainsKey(bin))
                    BinSumDict[bin]++;
                else
                    BinSumDict[bin] = 1;

                MapTable.Rows[row_idx][col_idx] = bin;
            }
        }

        /// <summary>
        /// Same as the coordinate overload but takes table row and column indices directly, so no
        /// MinXCoord or MinYCoord offset is applied.
        /// </summary>
        public void UpdateDie(int rIdx, int cIdx, ushort bin, char part_flag)
        {
            bool isDuplicate = false;

            if (MapTable.Rows[rIdx][cIdx] == DBNull.Value)
            {
                if (part_flag != 'X')
                    TotalCount++;

                if (part_flag == 'P')
                {
                    GoodCount++;
                    FirstGood++;
                }
                else if (part_flag == 'F')
                {
                    FailCount++;
                }
            }
            else
            {
                ushort exstbin = (ushort)MapTable.Rows[rIdx][cIdx];

                if (!PassBinList.Contains(exstbin)) // Update bin sum for re-test fail
                {
                    BinSumDict[exstbin]--;
                    if (part_flag == 'P')
                    {
                        GoodCount++;
                        FailCount--;
                        RetestGood++;
                    }
                }
                else // Duplicate in pass bin
                {
                    isDuplicate = true;
                    RetestGood++;
                }

                RetestCount++;
            }

            if (!isDuplicate)
            {
                if (BinSumDict.ContainsKey(bin))
                    BinSumDict[bin]++;
                else
                    BinSumDict[bin] = 1;

                MapTable.Rows[rIdx][cIdx] = bin;
            }
        }

        /// <summary>
        /// Table-index version of the site overload; the counting and BinSumDict rules are the
        /// same.
        /// </summary>
        public void UpdateDie(int rIdx, int cIdx, ushort bin, byte site, char part_flag)
        {
            bool isDuplicate = false;

            if (MapTable.Rows[rIdx][cIdx] == DBNull.Value)
            {
                if (part_flag != 'X')
                {
                    TotalCount++;
                    if (TotalCount_Site.ContainsKey(site))
                        TotalCount_Site[site]++;
                    else
                        TotalCount_Site[site] = 1;
                }

                if (part_flag == 'P')
                {
                    GoodCount++;
                    FirstGood++;
                    if (GoodCount_Site.ContainsKey(site))
                        GoodCount_Site[site]++;
                    else
                        GoodCount_Site[site] = 1;

                    if (FirstGood_Site.ContainsKey(site))
                        FirstGood_Site[site]++;
                    else
                        FirstGood_Site[site] = 1;
                }
                else if (part_flag == 'F')
                {
                    FailCount++;
                    if (FailCount_Site.ContainsKey(site))
                        FailCount_Site[site]++;
                    else
                        FailCount_Site[site] = 1;
                }
            }
            else
            {
                ushort exstbin = (ushort)MapTable.Rows[rIdx][cIdx];

                if (!PassBinList.Contains(exstbin)) // Update bin sum for re-test fail
                {
                    BinSumDict[exstbin]--;
                    if (part_flag == 'P')
                    {
                        GoodCount++;
                        FailCount--;
                        RetestGood++;
                        if (GoodCount_Site.ContainsKey(site))
                            GoodCount_Site[site]++;
                        else
                            GoodCount_Site[site] = 1;

                        if (RetestGood_Site.ContainsKey(site))
                            RetestGood_Site[site]++;
                        else
                            RetestGood_Site[site] = 1;

                        if (FailCount_Site.ContainsKey(site))
                            FailCount_Site[site]--;
                    }
                }
                else // Duplicate in pass bin
                {
                    isDuplicate = true;
                    RetestGood++;
                    if (RetestGood_Site.ContainsKey(site))
                        RetestGood_Site[site]++;
                    else
                        RetestGood_Site[site] = 1;
                }

                RetestCount++;
                if (RetestCount_Site.ContainsKey(site))
                    RetestCount_Site[site]++;
                else
                    RetestCount_Site[site] = 1;
            }

            if (!isDuplicate)
            {
                if (BinSumDict.ContainsKey(bin))
                    BinSumDict[bin]++;
                else
                    BinSumDict[bin] = 1;

                MapTable.Rows[rIdx][cIdx] = bin;
            }
        }

        /// <summary>
        /// Stores a fail count in the cell instead of a bin. TotalCount grows only on the first
        /// write to a cell, and there is no good/fail or retest bookkeeping.
        /// </summary>
        public void UpdateDie(short xcoord, short ycoord, ushort fail_count)
        {
            int col_idx = xcoord - MinXCoord;
            int row_idx = ycoord - MinYCoord;

            if (MapTable.Rows[row_idx][col_idx] == DBNull.Value)
            {
                TotalCount++;
            }

            // Counts the value in BinSumDict on every call, even when a cell is overwritten.
            // Unlike the bin overloads, the earlier value of the cell is not subtracted.
            if (BinSumDict.ContainsKey(fail_count))
                BinSumDict[fail_count]++;
            else
                BinSumDict[fail_count] = 1;

            MapTable.Rows[row_idx][col_idx] = fail_count;
        }

        /// <summary>
        /// Table-index version of the fail-count overload; it applies no coordinate offset.
        /// </summary>
        public void UpdateDie(int rIdx, int cIdx, ushort fail_count)
        {
            if (MapTable.Rows[rIdx][cIdx] == DBNull.Value)
            {
                TotalCount++;
            }

            if (BinSumDict.ContainsKey(fail_count))
                BinSumDict[fail_count]++;
            else
                BinSumDict[fail_count] = 1;

            MapTable.Rows[rIdx][cIdx] = fail_count;
        }

        /// <summary>
        /// Writes a parametric reading: the first write to a cell adds to TotalCount and later
        /// writes add to RetestCount, with the newest reading replacing the old one. It needs the
        /// Single columns built for Parametric maps.
        /// </summary>
        public void UpdateDie(short xcoord, short ycoord, float? reading)
        {
            int col_idx = xcoord - MinXCoord;
            int row_idx = ycoord - MinYCoord;
            
            if (MapTable.Rows[row_idx][col_idx] == DBNull.Value)
            {
                TotalCount++;
            }
            else
            {
                RetestCount++;
            }
            
            MapTable.Rows[row_idx][col_idx] = reading;
        }

        /// <summary>
        /// Turns the grid a quarter turn clockwise by building a new table, then swaps the
        /// coordinate ranges and moves the notch direction to match.
        /// </summary>
        public void RotateMap()
        {
            DataTable NewMapTable = new DataTable(MapTable.TableName);
            // Create columns for the new data table
            for (int j = 0; j < MapTable.Rows.Count; j++)
            {
                // The new table has one column per old row, and the column type follows MapType in
                // the same way as in the constructor.
                if (MapType == MapTypes.Parametric)
                    NewMapTable.Columns.Add("col" + j.ToString(), typeof(Single));
                else
                    NewMapTable.Columns.Add("col" + j.ToString(), typeof(UInt16));
            }

            for (int i = 0; i < MapTable.Columns.Count; i++)
            {
                DataRow DataRow = NewMapTable.NewRow();
                for (int j = 0; j < NewMapTable.Columns.Count; j++)
                {
                    // New cell [i][j] takes old cell [rows-1-j][i], so the old left column read
                    // from bottom to top becomes the new top row. Example: from a 2x3 grid, new
                    // row 0 is old[1][0], old[0][0]. Empty cells are carried over as DBNull.
                    DataRow["col" + j.ToString()] = MapTable.Rows[MapTable.Rows.Count - 1 - j][i];
                }
                NewMapTable.Rows.Add(DataRow);
            }

            // The old table is replaced and is no longer referenced by this map.
            MapTable = NewMapTable;

            // X and Y ranges swap places so that max minus min plus one still matches the new
            // column and row counts.
            short tempXCoordHolder = MinXCoord;
            MinXCoord = MinYCoord;
            MinYCoord = tempXCoordHolder;

            tempXCoordHolder = MaxXCoord;
            MaxXCoord = MaxYCoord;
            MaxYCoord = tempXCoordHolder;

            // The notch moves one step clockwise: DOWN to LEFT, LEFT to UP, UP to RIGHT, RIGHT to
            // DOWN. WaferOrientation is rewritten only if the key already exists.
            if (WaferNotch == NotchDirection.DOWN)
            {
                WaferNotch = NotchDirection.LEFT;
                if (WaferInfoDict.ContainsKey("WaferOrientation"))
                    WaferInfoDict["WaferOrientation"] = "LEFT";
            }
            else if (WaferNotch == NotchDirection.LEFT)
            {
                WaferNotch = NotchDirection.UP;
                if (WaferInfoDict.ContainsKey("WaferOrientation"))
                    WaferInfoDict["WaferOrientation"] = "UP";
            }
            else if (WaferNotch == NotchDirection.RIGHT)
            {
                WaferNotch = NotchDirection.DOWN;
                if (WaferInfoDict.ContainsKey("WaferOrientation"))
                    WaferInfoDict["WaferOrientation"] = "DOWN";
            }
            else if (WaferNotch == NotchDirection.UP)
            {
                WaferNotch = NotchDirection.RIGHT;
                if (WaferInfoDict.ContainsKey("WaferOrientation"))
                    WaferInfoDict["WaferOrientation"] = "RIGHT";
            }
        }

        /// <summary>
        /// Lays another map's bins over this grid. Each non-empty secondary cell replaces the
        /// matching primary cell, and the counters are adjusted by comparing pass status before and
        /// after. Yield figures are then written to WaferInfoDict as strings. A null map or a map
        /// without a table leaves this map unchanged.
        /// </summary>
        public void MergeMap(WaferMapData SecondaryMap)
        {
            if (SecondaryMap != null)
            {
                if (SecondaryMap.MapTable != null)
                {
                    // Update pass bin list
                    foreach (ushort pass_bin in SecondaryMap.PassBinList)
                    {
                        // The combined pass list is built before the loop, so pass status for both
                        // the primary's existing bins and the incoming bins is judged against the
                        // union.
                        if (!PassBinList.Contains(pass_bin))
                        {
                            PassBinList.Add(pass_bin);
                        }
                    }

                    // The secondary's minimum coordinates place its cells in the primary's
                    // coordinate space. Its whole range must fit inside the primary's, or the
                    // indexing throws.
                    short x_coord_offset = SecondaryMap.MinXCoord;
                    short y_coord_offset = SecondaryMap.MinYCoord;
                    // Update bin sum and condition code
                    for (int j = 0; j < SecondaryMap.MapTable.Rows.Count; j++)
                    {
                        for (int i = 0; i < SecondaryMap.MapTable.Columns.Count; i++)
                        {
                            // Example: with secondary MinYCoord 2 and primary MinYCoord -1,
                            // secondary row 0 maps to primary row 3.
                            int row_idx = j + y_coord_offset - MinYCoord;
                            int col_idx = i + x_coord_offset - MinXCoord;
                            // Empty secondary cells are skipped, so they never clear a primary
                            // result.
                            if (SecondaryMap.MapTable.Rows[j][i] != DBNull.Value)
                            {
                                ushort sec_bin = (ushort)SecondaryMap.MapTable.Rows[j][i];

                                if (MapTable.Rows[row_idx][col_idx] == DBNull.Value)
                                {
                                    TotalCount++;

                                    // A die new to the primary is classed by pass-list membership,
                                    // because no part flag exists here.
                                    if (PassBinList.Contains(sec_bin))
                                    {
                                        GoodCount++;
                                        FirstGood++;
                                    }
                                    else
                                    {
                                        FailCount++;
                                    }
                                }
                                else
                                {
                                    ushort pri_bin = (ushort)MapTable.Rows[row_idx][col_idx];
                                    // The replaced primary bin leaves the bin sums. Unlike
                                    // UpdateDie, the secondary bin is always written, even over a
                                    // passing die.
                                    BinSumDict[pri_bin]--;

                                    if (PassBinList.Contains(sec_bin))
                                    {
                                        // A fail turned into a pass moves one die from fail to
                                        // good and counts as a good retest.
                                        if (!PassBinList.Contains(pri_bin))
                                        {
                                            GoodCount++;
                                            FailCount--;
                                            RetestGood++;
                                        }
                                    }
                                    else
                                    {
                                        // A pass turned into a fail moves one die from good to
                                        // fail. A change from pass to pass or from fail to fail
                                        // leaves both counts as they are.
                                        if (PassBinList.Contains(pri_bin))
                                        {
                                            GoodCount--;
                                            FailCount++;
                                        }
                                    }
                                    RetestCount++;
                                }

                                // The secondary bin is counted for every written cell, which
                                // matches the subtraction of the replaced primary bin above.
                                if (BinSumDict.ContainsKey(sec_bin))
                                    BinSumDict[sec_bin]++;
                                else
                                    BinSumDict[sec_bin] = 1;
                                MapTable.Rows[row_idx][col_idx] = sec_bin;
                            }
                        }
                    } // End bin compare for loop
                    
                    // Statistics are stored as strings. The final FAIL_CNT is FailCount, because
                    // the later assignment replaces the first, and YIELD stays "0" when TotalCount
                    // is zero, which avoids dividing by zero.
                    WaferInfoDict["FAIL_CNT"] = TotalCount.ToString();
                    WaferInfoDict["YIELD"] = 0.ToString();
                    WaferInfoDict["PASS_CNT"] = GoodCount.ToString();
                    WaferInfoDict["FAIL_CNT"] = FailCount.ToString();
                    WaferInfoDict["RETEST_CNT"] = RetestCount.ToString();

                    if (TotalCount != 0)
                    {
                        // Percentage with one decimal place; for example, 45 good out of 50 total
                        // gives "90.0".
                        WaferInfoDict["YIELD"] = (GoodCount * 100.0 / TotalCount).ToString("0.0");

                        // FIRST_YIELD and RETEST_YIELD are written only when there were retests;
                        // otherwise any earlier values stay. Retest yield uses RetestCount as its
                        // denominator.
                        if (RetestCount != 0)
                        {
                            WaferInfoDict["FIRST_YIELD"] = 0.ToString();
                            WaferInfoDict["RETEST_YIELD"] = 0.ToString();
                            WaferInfoDict["FIRST_YIELD"] = (FirstGood * 100.0 / TotalCount).ToString("0.0");
                            WaferInfoDict["RETEST_YIELD"] = (RetestGood * 100.0 / RetestCount).ToString("0.0");
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Sets the pass list to the given bins and moves the bin sums of each bin that changes
        /// status between GoodCount and FailCount. FirstGood, RetestGood, the site counters and
        /// WaferInfoDict do not change. Example: pass list {1} with sums {1:40, 2:10}, changed to
        /// {2}, moves 10 to good and then 40 to fail.
        /// </summary>
        public void AjustPassBin(List<ushort> pass_bin_list)
        {
            // Ajust YIELD
            foreach (ushort bin in pass_bin_list)
            {
                // Only bins newly marked as pass are counted, so a bin listed twice in the
                // argument moves its sum only once.
                if (!PassBinList.Contains(bin))
                {
                    if (BinSumDict.ContainsKey(bin))
                    {
                        // A bin with no BinSumDict entry has no dies on the map, so it joins the
                        // list without changing the counts.
                        int sum = BinSumDict[bin];
                        GoodCount += (uint)sum;
                        FailCount -= (uint)sum;
                    }

                    PassBinList.Add(bin);
                }
            }

            // Walks the list backwards so RemoveAt does not shift bins that have not been checked
            // yet. The bins just added are in pass_bin_list, so they are kept.
            for (int i = PassBinList.Count - 1; i >= 0; i--)
            {
                ushort bin = PassBinList[i];
                if (!pass_bin_list.Contains(bin))
                {
                    if (BinSumDict.ContainsKey(bin))
                    {
                        int sum = BinSumDict[bin];
                        GoodCount -= (uint)sum;
                        FailCount += (uint)sum;
                    }

                    // After both loops PassBinList holds the same bins as the argument: the kept
                    // old bins first, then the newly added ones.
                    PassBinList.RemoveAt(i);
                }
            }
        }
    }
}
