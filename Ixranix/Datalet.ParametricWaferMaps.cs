/*
 * Builds wafer maps from the test data this control holds: one map of parametric values per wafer,
 * and one grid of die ordinals per table index and filter value. GetParametricMaps reads the
 * selected test rows and the shared raw-data table, then joins WaferInfoTable, LotInfoTable and
 * WaferConfigTable to fill each WaferMapData with limits, lot details and notch direction.
 * LoadDieMatrix pulls rows from ResultDataTables and lays them out row by row. It uses
 * CreateAndInitailaizeTable to size the grid and widens an extent array that the caller keeps
 * across calls.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Dalderen;
using System.Management;
using NDF;

namespace Ixranix
{
    public partial class Datalet : Control
    {
        /// <summary>
        /// Returns the maps grouped by test item name, and each list holds one map per matching
        /// wafer-info row. A test with no usable dies on any wafer gets no key. Every cell lookup
        /// goes through StringTable.Lookup, so the column names are whatever those keys resolve to
        /// at run time.
        /// </summary>
        public Dictionary<string, List<WaferMapData>> GetParametricMaps(int TableIdx, DataTable SelectedTestsTableForChart)
        {
            var returnValue = new Dictionary<string, List<WaferMapData>>();
            foreach (DataRow dr in SelectedTestsTableForChart.Rows)
            {
                // The value column in the raw data is named by joining a fixed prefix with this
                // test's value in the Lookup(498) column. A test whose column is absent from
                // CurrentRawdataTable fails in the die query further down.
                string paraColumn = global::StringTable.StringTable.Lookup(836) + dr[global::StringTable.StringTable.Lookup(498)].ToString();
                string item = dr[global::StringTable.StringTable.Lookup(526)].ToString();
                string softBinNo = global::StringTable.StringTable.Lookup(836) + dr[global::StringTable.StringTable.Lookup(506)].ToString();
                // This name is both the key in the returned dictionary and the map's TEST_NAM, so
                // two selected rows that build the same name add their maps to one list.
                string testItemName = softBinNo + global::StringTable.StringTable.Lookup(16296) + item;
                float? LSL = null;
                float? USL = null;
                // The limit cells must hold boxed floats when present, or the casts throw. A
                // DBNull leaves the limit null, and the dictionary entries below then store an
                // empty string for it.
                if (dr[global::StringTable.StringTable.Lookup(566)] != DBNull.Value) LSL = (float)dr[global::StringTable.StringTable.Lookup(566)];
                if (dr[global::StringTable.StringTable.Lookup(586)] != DBNull.Value) USL = (float)dr[global::StringTable.StringTable.Lookup(586)];
                string unit = dr[global::StringTable.StringTable.Lookup(606)].ToString();
                // Wafer IDs come from the raw data, not from WaferInfoTable, and null IDs are
                // dropped. This query runs again for each selected test.
                var waferIDs = Form1.CurrentRawdataTable.AsEnumerable()
                    .Where(x => x[global::StringTable.StringTable.Lookup(816)] != DBNull.Value)
                    .Select(x => x.Field<string>(global::StringTable.StringTable.Lookup(816)))
                    .Distinct()
                    .ToList();
                foreach (string waferID in waferIDs)
                {
                    // Matching here is exact and case-sensitive. One wafer ID can match several
                    // info rows, for example the same ID in two tables, and each row then yields
                    // its own map.
                    IEnumerable<DataRow> drs = WaferInfoTable.AsEnumerable().Where(x => x.Field<string>(global::StringTable.StringTable.Lookup(816)) == waferID);
                    foreach (DataRow d in drs)
                    {
                        int TableIdxCur = (int)d[global::StringTable.StringTable.Lookup(498)];
                        // This value is used as a row position in LotInfoTable, not as a key
                        // lookup, so it must be below LotInfoTable.Rows.Count.
                        int lotInfoIdx = (int)d[global::StringTable.StringTable.Lookup(806)];
                        List<ushort> binCodes = BinInfoTable.AsEnumerable().Where(x => x.Field<int>(global::StringTable.StringTable.Lookup(498)) == TableIdxCur)
                                                              .Select(x => x.Field<ushort>(global::StringTable.StringTable.Lookup(714))).Distinct().ToList();
                        string lotID = d[global::StringTable.StringTable.Lookup(790)].ToString();
                        DataRow lotInfoDr = LotInfoTable.Rows[lotInfoIdx];


                        // First tries a config row for the same table whose wafer ID matches
                        // ignoring case. Each config row in that table needs a non-null wafer ID
                        // here, or ToUpper throws.
                        var waferConfigDrs = WaferConfigTable.AsEnumerable().Where(x => x.Field<int>(global::StringTable.StringTable.Lookup(498)) == TableIdxCur && x.Field<string>(global::StringTable.StringTable.Lookup(816)).ToUpper() == waferID.ToUpper());

                        // If no config matches the wafer, any config row of the same table is used
                        // instead. The query is deferred, so Count and First each run it again.
                        if (waferConfigDrs.Count() == 0)
                        {
                            waferConfigDrs = WaferConfigTable.AsEnumerable().Where(x => x.Field<int>(global::StringTable.StringTable.Lookup(498)) == TableIdxCur);
                        }

                        DataRow waferConfigDr = null;
                        if (waferConfigDrs.Count() > 0) waferConfigDr = waferConfigDrs.First<DataRow>();

                        // Picks this table's dies for the wafer and skips any row whose either
                        // coordinate is 32767. Both coordinate cells must be non-null shorts. A
                        // null value cell becomes a die with a null ParaResult, which still counts
                        // toward the coordinate range.
                        var dies = Form1.CurrentRawdataTable.AsEnumerable().Where(x => x.Field<int>(global::StringTable.StringTable.Lookup(498)) == TableIdxCur
                                                                                        && x.Field<string>(global::StringTable.StringTable.Lookup(816)) == waferID
                                                                                        && x.Field<short>(global::StringTable.StringTable.Lookup(678)) != 32767
                                                                                        && x.Field<short>(global::StringTable.StringTable.Lookup(620)) != 32767).Select(x => new WaferDie()
                        {
                            X_COORD = x.Field<short>(global::StringTable.StringTable.Lookup(678)),
                            Y_COORD = x.Field<short>(global::StringTable.StringTable.Lookup(620)),
                            SOFT_BIN = x.Field<ushort>(global::StringTable.StringTable.Lookup(714)),
                            ParaResult = x.Field<float?>(paraColumn)
                        }
                        ).ToList();

                        // Coordinate bounds include dies without a value, so the map frame covers
                        // every tested position.
                        if (dies.Count > 0)
                        {
                            short maxX = dies.Max(x => x.X_COORD);
                            short minX = dies.Min(x => x.X_COORD);
                            short maxY = dies.Max(x => x.Y_COORD);
                            short minY = dies.Min(x => x.Y_COORD);
                            // Min and Max on float? skip nulls and return null when every die
                            // lacks a value. MinVal and MaxVal can therefore be null while the map
                            // still has a frame.
                            float? minimumValue = dies.Min(x => x.ParaResult);
                            float? maximumValue = dies.Max(x => x.ParaResult);
                            // The map title is the lot ID and the wafer ID joined by the Lookup(6)
                            // separator.
                            WaferMapData wm = new WaferMapData(lotID + global::StringTable.StringTable.Lookup(6) + waferID, MapTypes.Parametric, minX, maxX, minY, maxY)
                            {
                                USL = USL,
                                LSL = LSL,
                                Unit = unit,
                                MaxVal = maximumValue,
                                MinVal = minimumValue,
                                LOT_ID = lotID,
                                TEST_NAM = testItemName
                            };
                            // Dictionary.Add throws on a repeated key, so the Lookup keys written
                            // into each dictionary must all be distinct.
                            wm.LotInfoDict.Add(global::StringTable.StringTable.Lookup(526), testItemName);
                            wm.LotInfoDict.Add(global::StringTable.StringTable.Lookup(566), LSL.ToString());
                            wm.LotInfoDict.Add(global::StringTable.StringTable.Lookup(586), USL.ToString());
                            wm.LotInfoDict.Add(global::StringTable.StringTable.Lookup(34140), unit.ToString());
                            wm.WaferInfoDict.Add(global::StringTable.StringTable.Lookup(816), waferID);
                            wm.LotInfoDict.Add(global::StringTable.StringTable.Lookup(790), lotID);
                            // Lot-level fields are copied as text from the positional LotInfoTable
                            // row found earlier, so a DBNull becomes an empty string.
                            wm.LotInfoDict.Add(global::StringTable.StringTable.Lookup(1506), lotInfoDr[global::StringTable.StringTable.Lookup(1506)].ToString());
                            wm.LotInfoDict.Add(global::StringTable.StringTable.Lookup(1428), lotInfoDr[global::StringTable.StringTable.Lookup(1428)].ToString());
                            wm.LotInfoDict.Add(global::StringTable.StringTable.Lookup(940), lotInfoDr[global::StringTable.StringTable.Lookup(940)].ToString());
                            wm.LotInfoDict.Add(global::StringTable.StringTable.Lookup(1488), lotInfoDr[global::StringTable.StringTable.Lookup(1488)].ToString());
                            wm.LotInfoDict.Add(global::StringTable.StringTable.Lookup(1448), lotInfoDr[global::StringTable.StringTable.Lookup(1448)].ToString());
                            if (waferConfigDr != null)
                            {
                                // The notch cell must hold a boxed char. U, D, L and R set the
                                // matching direction.
                                switch ((char)waferConfigDr[global::StringTable.StringTable.Lookup(978)])
                                {
                                    case 'U':
                                        wm.WaferNotch = NotchDirection.UP;
                                        break;
                                    case 'D':
                                        wm.WaferNotch = NotchDirection.DOWN;
                                        break;
                                    case 'L':
                                        wm.WaferNotch = NotchDirection.LEFT;
                                        break;
                                    case 'R':
                                        wm.WaferNotch = NotchDirection.RIGHT;
                                        break;
                                    // Any other letter, like a missing config row, falls back to
                                    // DOWN.
                                    default:
                                        wm.WaferNotch = NotchDirection.DOWN;
                                        break;
                                }
                            }
                            else
                            {
                                wm.WaferNotch = NotchDirection.DOWN;
                            }
                            // These two fields come from the wafer-info row itself, not from the
                            // config row.
                            wm.WaferInfoDict.Add(global::StringTable.StringTable.Lookup(1290), d[global::StringTable.StringTable.Lookup(1290)].ToString());
                            wm.WaferInfoDict.Add(global::StringTable.StringTable.Lookup(1974), d[global::StringTable.StringTable.Lookup(1974)].ToString());
                            // Config fields are added only when some config row was found, so a
                            // map's WaferInfoDict can have fewer keys.
                            if (waferConfigDr != null)
                            {
                                wm.WaferInfoDict.Add(global::StringTable.StringTable.Lookup(2472), waferConfigDr[global::StringTable.StringTable.Lookup(2472)].ToString());
                                wm.WaferInfoDict.Add(global::StringTable.StringTable.Lookup(2494), waferConfigDr[global::StringTable.StringTable.Lookup(2494)].ToString());
                                wm.WaferInfoDict.Add(global::StringTable.StringTable.Lookup(2510), waferConfigDr[global::StringTable.StringTable.Lookup(2510)].ToString());
                                wm.WaferInfoDict.Add(global::StringTable.StringTable.Lookup(2528), waferConfigDr[global::StringTable.StringTable.Lookup(2528)].ToString());
                                wm.WaferInfoDict.Add(global::StringTable.StringTable.Lookup(978), waferConfigDr[global::StringTable.StringTable.Lookup(978)].ToString());
                                wm.WaferInfoDict.Add(global::StringTable.StringTable.Lookup(2548), waferConfigDr[global::StringTable.StringTable.Lookup(2548)].ToString());
                                wm.WaferInfoDict.Add(global::StringTable.StringTable.Lookup(2568), waferConfigDr[global::StringTable.StringTable.Lookup(2568)].ToString());
                            }
                            foreach (WaferDie die in dies)
                            {
                                // Dies without a value are not sent to UpdateDie, so they appear
                                // only through the frame bounds.
                                if (die.ParaResult.HasValue) wm.UpdateDie(die.X_COORD, die.Y_COORD, die.ParaResult);
                            }
                            if (!returnValue.ContainsKey(testItemName))
                            {
                                returnValue[testItemName] = new List<WaferMapData>();
                            }
                            returnValue[testItemName].Add(wm);
                        }
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Builds a grid of UInt16 cells for one table index and one filter value, with one output
        /// row per value from minX to maxY and one column per value from minY to maxX. Each cell
        /// holds a die's ordinal, or 65535 where no die sits or the ordinal is null. The call
        /// returns null when no rows match, and also when the bounds collapse, in which case
        /// hasError and ErrorMsg are set. XY must have at least four elements.
        /// </summary>
        private DataTable LoadDieMatrix(int tableIdx, string bh, ref short[] XY)
        {
            // Single quotes in the filter value are doubled, so the value stays one string literal
            // inside the DataTable.Select expression. A null value is treated as empty.
            string taleQuery = global::StringTable.StringTable.Lookup(18142) + tableIdx.ToString() + global::StringTable.StringTable.Lookup(34152) + (bh ?? string.Empty).Replace("'", "''") + global::StringTable.StringTable.Lookup(18192);
            // tableIdx picks a LotInfoTable row by position, and that row's Lookup(940) value maps
            // through tableIndexByLot to the result table that is searched.
            int dataTableIdx = (int)tableIndexByLot[LotInfoTable.Rows[tableIdx][global::StringTable.StringTable.Lookup(940)]];
            string lotID = LotInfoTable.Rows[tableIdx][global::StringTable.StringTable.Lookup(790)].ToString();
            DataTable newdt = null;

            // Rows come back sorted by the Lookup(620) column. The grid below does not rely on
            // this order, because it selects each row again.
            DataRow[] drs = ResultDataTables.Tables[dataTableIdx].Select(taleQuery, global::StringTable.StringTable.Lookup(620));

            if (drs.Length == 0) return null;
            DataTable dt = drs.CopyToDataTable<DataRow>();
            // Each aggregate expression must yield a short, which requires the compared column to
            // be typed short. The matches are never empty here, so Compute does not return DBNull.
            short minX = (short)dt.Compute(global::StringTable.StringTable.Lookup(18362), "");
            short maxX = (short)dt.Compute(global::StringTable.StringTable.Lookup(18278), "");
            short maxY = (short)dt.Compute(global::StringTable.StringTable.Lookup(18306), "");
            short minY = (short)dt.Compute(global::StringTable.StringTable.Lookup(18334), "");

            // Lower bounds are capped at zero so that the origin always falls inside the grid. For
            // example, bounds of 3..7 become 0..7.
            if (minY > 0) minY = 0;
            if (minX > 0) minX = 0;
            // XY stores the running extents over several calls in the order minY, maxX, minX,
            // maxY, and only ever widens. For example, XY = {-3, 5, 0, 4} with maxX = 7 becomes
            // {-3, 7, 0, 4}.
            if (minY < XY[0]) XY[0] = minY;
            if (maxX > XY[1]) XY[1] = maxX;
            if (minX < XY[2]) XY[2] = minX;
            if (maxY > XY[3]) XY[3] = maxY;
            // Building is skipped when either range's upper bound equals its capped lower bound,
            // for example when maxX and minY are both 0.
            if (maxX != minY && maxY != minX)
            {
                DataTable dtx = dt;
                // Because minY is now at most 0, the grid's first column is for value minY and
                // each cell index is jx - minY. For example, with minY = -2 and maxX = 3 there are
                // 6 columns, and -2 maps to 0 while 3 maps to 5.
                newdt = CreateAndInitailaizeTable(lotID + global::StringTable.StringTable.Lookup(6) + bh, minY, maxX, minX, maxY);
                int emptyRowNum = 0;
                int emptyColNum = 0;
                // emptyColNum ends up equal to minY, which is the leftmost column value.
                if (minX < 0) emptyRowNum = minX;
                if (minY < 0) emptyColNum = minY;
                for (int ii = emptyRowNum; ii < minX; ii++)
                {
                    DataRow new_dr = newdt.NewRow();
                    for (int jj = emptyColNum; jj < maxX; jj++)
                    {
                        new_dr[jj - minY] = 65535;
                    }
                    newdt.Rows.Add(new_dr);
                }
                // Rows are added in order from minX to maxY, so output row i - minX stands for
                // value i. A value with no dies still gets a row filled with 65535.
                for (int i = minX; i <= maxY; i++)
                {
                    // Selects this row's dies sorted by the Lookup(678) column. The walk below
                    // expects that ascending order when it matches each die to a column value.
                    DataRow[] t = dtx.Select(global::StringTable.StringTable.Lookup(18510) + i.ToString(), global::StringTable.StringTable.Lookup(678));
                    if (t.Length != 0)
                    {
                        DataTable dt2 = t.CopyToDataTable<DataRow>();
                        short maxX_ = (short)dt2.Compute(global::StringTable.StringTable.Lookup(18278), "");
                        short minX_ = (short)dt2.Compute(global::StringTable.StringTable.Lookup(18334), "");
                        DataRow new_dr = newdt.NewRow();
                        int j = 0;
                        // smallest_X always holds the column value of die j, the next die still to
                        // be placed.
                        int smallest_X = maxX + 1;
                        if (t.Length != 0)
                            smallest_X = (short)t[j][global::StringTable.StringTable.Lookup(678)];
                        for (int jx = emptyColNum; jx < minX_; jx++)
                        {
                            new_dr[jx - minY] = 65535;
                        }


                        // Steps through every column value. A column gets an ordinal only when it
                        // equals the current die's value, and every other column gets 65535.
                        for (int jx = emptyColNum; jx <= maxX; jx++)
                        {
                            if (jx == smallest_X)
                            {
                                ushort binNo = (ushort)t[j][global::StringTable.StringTable.Lookup(714)];
                                object Ordinal_object = t[j][global::StringTable.StringTable.Lookup(734)];
                                // A null ordinal leaves 65535, so an untested cell and a die
                                // without an ordinal look the same in the grid.
                                ushort Ordinal = 65535;
                                if (Ordinal_object != null && Ordinal_object != DBNull.Value)
                                    Ordinal = (ushort)t[j][global::StringTable.StringTable.Lookup(734)];
                                char Sorting = (char)t[j][global::StringTable.StringTable.Lookup(754)];
                                // When the Sorting character is not '\0', every following die at
                                // the same column is consumed and the last one's values win. When
                                // it is '\0', the first die is kept and the later duplicates are
                                // skipped by the advance below.
                                if (Sorting != '\0')
                                {
                                    int lastj = j;
                                    int firstcolind = smallest_X;
                                    int cntind = smallest_X;
                                    int k = j;
                                    while (cntind == firstcolind && k < t.Length - 1)
                                    {
                                        k++;
                                        cntind = (short)t[k][global::StringTable.StringTable.Lookup(678)];
                                        if (cntind == firstcolind)
                                        {
                                            Sorting = (char)t[k][global::StringTable.StringTable.Lookup(754)];
                                            binNo = (ushort)t[k][global::StringTable.StringTable.Lookup(714)];
                                            Ordinal = 65535;
                                            if (t[k][global::StringTable.StringTable.Lookup(734)] != DBNull.Value)
                                                Ordinal = (ushort)t[k][global::StringTable.StringTable.Lookup(734)];
                                            j = k;
                                        }
                                    }
                                }
                                new_dr[jx - minY] = Ordinal;
                                // Moves j past every die whose column value is at or left of jx.
                                // After the last die, smallest_X stays at or below jx, so no later
                                // column matches and the rest of the row fills with 65535.
                                while (j < t.Length - 1 && smallest_X <= jx)
                                {
                                    j++;
                                    smallest_X = (short)t[j][global::StringTable.StringTable.Lookup(678)];
                                }
                            }
                            else
                            {
                                new_dr[jx - minY] = 65535;
                            }
                        }
                        newdt.Rows.Add(new_dr);
                    }
                    else
                    {
                        // A row value with no dies still produces a full row of 65535, which keeps
                        // each row's position equal to its offset from minX.
                        DataRow new_dr = newdt.NewRow();
                        for (int jx = emptyColNum; jx <= maxX; jx++)
                        {
                            new_dr[jx - minY] = 65535;
                        }
                        newdt.Rows.Add(new_dr);
                    }
                }
            }
            else
            {
                // The caller learns of the collapsed case only through hasError and ErrorMsg,
                // because the return value is null just as it is for a filter with no matches.
                hasError = true;
                ErrorMsg = global::StringTable.StringTable.Lookup(18572);
            }
            return newdt;
        }
        /// <summary>
        /// Creates one UInt16 column for each value from min(minY, 0) to maxX inclusive, named with
        /// the Lookup(14054) prefix followed by the value. The minX and maxY arguments do not
        /// affect the result, and the table starts with no rows.
        /// </summary>
        private DataTable CreateAndInitailaizeTable(string tableName, short minY, short maxX, short minX, short maxY)
        {
            DataTable newCurDataTable = new DataTable(tableName); //資料表名稱
            int columnIdxStart = 0;
            if (minY < 0) columnIdxStart = minY;
            for (int i = columnIdxStart; i <= maxX; i++)
            {
                newCurDataTable.Columns.Add(global::StringTable.StringTable.Lookup(14054) + i.ToString(), typeof(UInt16));
            }

            return newCurDataTable;
        }
    }
}
