/*
 * Finds groups of failing dies on a wafer map table and overwrites chosen dies with a target bin.
 * ExecuteInkAction drives the work: it runs the outside rule through the union-inline or the
 * pure-inline scan, writes the target bin into the returned dies and updates the map's counts,
 * then runs the inside rule on the edited map and applies it the same way. Each scan walks the
 * table row by row and grows clusters or straight lines from each failing die through
 * GetAdjacentDieOriginal, GetInlineCount and GetAdjacentDieInside. Rules come from a JSON file
 * read at construction, and CurMap is edited in place.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Diagnostics;
using Newtonsoft.Json;

namespace Dalderen
{
    public partial class MapInker : IDisposable
    {
        /// <summary>
        /// The map whose MapTable every search reads and ExecuteInkAction writes. Table row index
        /// is y - MinYCoord and column index is x - MinXCoord, and a DBNull cell means no die at
        /// that position. It is null after a failed license check in the first constructor or after
        /// Dispose, and any method that reads it then throws a NullReferenceException.
        /// </summary>
        private WaferMapData CurMap = null;

        // Separates x and y in the coordinate keys of the searched dies, as Range.DieCoordList
        // writes them ("<x>__<y>"), so that searched dies are found there.
        private const string CoordinationDivider = "__";

        /// <summary>
        /// Backing field for ConfigFilePath. It is hidden from debugger variable views, as are the
        /// other backing fields, so only the property shows when inspecting an instance.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _ConfigFilePath = null;

        /// <summary>
        /// Backing field for InkRules: null until LoadTemplateRules finds the JSON file or a caller
        /// assigns the property.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private InkRuleConfigs _InkRules = null;

        /// <summary>
        /// Backing field for FailBinList. The constructors always give it a fresh list, never null,
        /// so the Contains calls in the searches need no null check.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<ushort> _FailBinList = null;

        /// <summary>
        /// Builds a CALRERA and treats the check as passed when its ErrorFlag is false. It runs in
        /// the first constructor and again at the start of each ExecuteInkAction call, so a failure
        /// at either point leaves the map untouched.
        /// </summary>
        private bool LicenseCheck()
        {
            CALRERA l = new CALRERA();
            return !l.ErrorFlag;
        }

        /// <summary>
        /// Keeps the map and loads rules only when the license check passes; otherwise CurMap stays
        /// null and no rules are loaded, so any later search or ink call throws on the null map.
        /// </summary>
        public MapInker(WaferMapData map, List<ushort> SkipFailBins = null)
        {
            // Cleared first so CurMap is null on every path until the license check succeeds.
            CurMap = null;
            if (LicenseCheck())
            {
                CurMap = map;
                // The skip list is copied into a new list, so later changes to the caller's list
                // do not change which bins this instance ignores. A null argument gives an empty
                // list, which excludes no bins.
                if (SkipFailBins == null) FailBinList = new List<ushort>(); else FailBinList = new List<ushort>(SkipFailBins);
                // Cleared before loading so that a missing rule file leaves InkRules null rather
                // than holding a stale value.
                InkRules = null;
                // Reads the rule file; if the file exists but holds invalid JSON, the
                // deserializer's exception propagates out of this constructor.
                LoadTemplateRules();
            }
            else
            {
                // The failed branch still builds FailBinList and nulls InkRules, so the instance
                // has the same field shape as a licensed one, just without a map or rules.
                CurMap = null;
                if (SkipFailBins == null) FailBinList = new List<ushort>(); else FailBinList = new List<ushort>(SkipFailBins);
                InkRules = null;
            }
        }


        /// <summary>
        /// Keeps the map, copies the skip list and loads the rule file without calling
        /// LicenseCheck; the license is checked only later, when ExecuteInkAction runs.
        /// </summary>
        public MapInker(WaferMapData map, bool LoadMap = true, List<ushort> SkipFailBins = null)
        {
            CurMap = null;
            CurMap = map;
            if (SkipFailBins == null) FailBinList = new List<ushort>(); else FailBinList = new List<ushort>(SkipFailBins);
            InkRules = null;
            LoadTemplateRules();
        }

        /// <summary>
        /// Exposes the same map object that was passed in, so after ExecuteInkAction the caller
        /// sees the inked table and updated counts through either reference.
        /// </summary>
        public WaferMapData CurrentMap { get { return CurMap; } }

        /// <summary>
        /// Set only by LoadTemplateRules to the full path of the rule file it looked for, whether
        /// or not that file existed.
        /// </summary>
        private string ConfigFilePath
        { get { return _ConfigFilePath; } set { _ConfigFilePath = value; } }


        /// <summary>
        /// The rule set ExecuteInkAction reads for InlineMode, OutsideInkRule and InsideInkRule.
        /// Assigning it replaces whatever came from the file; it must be non-null before
        /// ExecuteInkAction, which dereferences it without a check.
        /// </summary>
        public InkRuleConfigs InkRules
        {
            get { return _InkRules; }
            set { _InkRules = value; }
        }




        /// <summary>
        /// In the code shown, a die whose bin is in this list is treated like a pass die: it is
        /// never a seed and is never added as a neighbour, so it breaks clusters and lines.
        /// </summary>
        private List<ushort> FailBinList //각종 %관련 연산에서 Skip할 페일빈 리스트
        {
            get { return _FailBinList; }
            set { _FailBinList = value; }
        }

        /// <summary>
        /// 기본 소속범위 계산함수, 상하좌우 모든방향을 동시에 체크하며 기본범위 내에서만 계산, 기본범위를 벗어나지 않음.
        /// </summary>
        /// <param name="x">기본범위 기준값</param>
        /// <param name="y">기본범위 기준값</param>
        /// <param name="mapHeight">현재 맵의 Height사이즈</param>
        /// <param name="mapWidth">현재 맵의 Width사이즈</param>
        /// <param name="connectionType">Border, Corner혹은 둘다 에 대한 체크를 지정한다</param>
        /// <param name="SkipDies">계산 과정에서 배제할 Die좌표 문자열 이름을 리스트로 넘기면 계산시에 배제한다.</param>
        /// <returns>기본범위안의 소속Die리스트</returns>
        private Range GetAdjacentDieInside(short x, short y, AdjacentTypes connectionType, int mapHeight, int mapWidth, InlineDirections Direction, List<string> SkipDies) //소속범위 계산함수
        {
            // Collects the failing neighbours of one die. Border checks the four side neighbours,
            // Corner the four diagonals, and any other type all eight. Direction None allows every
            // neighbour of that type; a named direction keeps only the two neighbours on that
            // axis, which is how GetInlineCount grows a line without branching sideways. A
            // neighbour is added only when it lies inside the table, has a die, has a bin in
            // neither PassBinList nor FailBinList, and its "x__y" key is not in SkipDies. The
            // centre die itself is never added.
            Range D = new Range();
            // Side neighbours are checked in the order left, top, right, bottom, which is the
            // order they appear in the returned DieList.
            if (connectionType == AdjacentTypes.Border) //Border Only
            {
                // Left and right neighbours belong to the Left_Right axis, so a Top_Down search
                // skips them.
                if (Direction == InlineDirections.None || Direction == InlineDirections.Left_Right)
                {
                    // The bounds test runs before the cell read, and && short-circuits, so column
                    // -1 is never indexed. Example: MinXCoord -3 and x -1 give column 2, so the
                    // left neighbour is column 1 and 2 > 0 lets the check proceed; at x -3 the
                    // column is 0 and the read is skipped.
                    if (x - CurMap.MinXCoord > 0 && CurMap.MapTable.Rows[y - CurMap.MinYCoord][x - 1 - CurMap.MinXCoord] != DBNull.Value)
                    {
                        // Unboxing needs the cell to hold exactly a ushort; a cell of any other
                        // numeric type would throw InvalidCastException. ExecuteInkAction writes
                        // ushort values, so inked cells keep this valid.
                        ushort bin = (ushort)CurMap.MapTable.Rows[y - CurMap.MinYCoord][x - 1 - CurMap.MinXCoord];
                        // Built in the same "x__y" form that DieCoordList produces, so the
                        // SkipDies lookup matches dies already gathered by the caller.
                        var coord = (x - 1).ToString() + CoordinationDivider.ToString() + (y).ToString();
                        // Pass bins and skipped fail bins stop the search at that neighbour. The
                        // Count test only avoids scanning an empty list; an empty SkipDies
                        // excludes nothing.
                        if (!CurMap.PassBinList.Contains(bin) && !FailBinList.Contains(bin) && (SkipDies.Count == 0 || !SkipDies.Contains(coord)))
                        {
                            // Every die this method returns carries the 'F' tag and the bin read
                            // from the table.
                            var newDie = new Die((short)(x - 1), y, bin, 'F');
                            D.AddDie(newDie, true);
                        }
                    }
                }
                // Top and bottom neighbours belong to the Top_Down axis, so a Left_Right search
                // skips them.
                if (Direction == InlineDirections.None || Direction == InlineDirections.Top_Down)
                {
                    // y - MinYCoord > 0 keeps the row above inside the table; row 0 has no upper
                    // neighbour.
                    if (y - CurMap.MinYCoord > 0 && CurMap.MapTable.Rows[y - 1 - CurMap.MinYCoord][x - CurMap.MinXCoord] != DBNull.Value)
                    {
                        ushort bin = (ushort)CurMap.MapTable.Rows[y - 1 - CurMap.MinYCoord][x - CurMap.MinXCoord];
                        var coord = (x).ToString() + CoordinationDivider.ToString() + (y - 1).ToString();
                        if (!CurMap.PassBinList.Contains(bin) && !FailBinList.Contains(bin) && (SkipDies.Count == 0 || !SkipDies.Contains(coord)))
                        {
                            var newDie = new Die(x, (short)(y - 1), bin, 'F');
                            D.AddDie(newDie, true);
                        }
                    }
                }
                if (Direction == InlineDirections.None || Direction == InlineDirections.Left_Right)
                {
                    // The right edge is mapWidth - 1, the last column index, so a die in the last
                    // column gets no right neighbour.
                    if (x - CurMap.MinXCoord < mapWidth - 1 && CurMap.MapTable.Rows[y - CurMap.MinYCoord][x + 1 - CurMap.MinXCoord] != DBNull.Value)
                    {
                        ushort bin = (ushort)CurMap.MapTable.Rows[y - CurMap.MinYCoord][x + 1 - CurMap.MinXCoord];
                        var coord = (x + 1).ToString() + CoordinationDivider.ToString() + (y).ToString();
                        if (!CurMap.PassBinList.Contains(bin) && !FailBinList.Contains(bin) && (SkipDies.Count == 0 || !SkipDies.Contains(coord)))
                        {
                            var newDie = new Die((short)(x + 1), y, bin, 'F');
                            D.AddDie(newDie, true);
                        }
                    }
                }
                if (Direction == InlineDirections.None || Direction == InlineDirections.Top_Down)
                {
                    // Mirrors the right-edge test for the last row, mapHeight - 1.
                    if (y - CurMap.MinYCoord < mapHeight - 1 && CurMap.MapTable.Rows[y + 1 - CurMap.MinYCoord][x - CurMap.MinXCoord] != DBNull.Value)
                    {
                        ushort bin = (ushort)CurMap.MapTable.Rows[y + 1 - CurMap.MinYCoord][x - CurMap.MinXCoord];
                        var coord = (x).ToString() + CoordinationDivider.ToString() + (y + 1).ToString();
                        if (!CurMap.PassBinList.Contains(bin) && !FailBinList.Contains(bin) && (SkipDies.Count == 0 || !SkipDies.Contains(coord)))
                        {
                            var newDie = new Die(x, (short)(y + 1), bin, 'F');
                            D.AddDie(newDie, true);
                        }
                    }
                }
            }
            else if (connectionType == AdjacentTypes.Corner) //Corner Only
            {
                // Diagonals are paired by axis: upper-left and lower-right form
                // LeftTop_RightBottom, upper-right and lower-left form RightTop_LeftBottom. Order
                // in the result is upper-left, upper-right, lower-right, lower-left.
                if (Direction == InlineDirections.None || Direction == InlineDirections.LeftTop_RightBottom)
                {
                    // A diagonal needs both a column and a row check, since the die can sit on one
                    // edge but not the other.
                    if (x - CurMap.MinXCoord > 0 && y - CurMap.MinYCoord > 0 && CurMap.MapTable.Rows[y - 1 - CurMap.MinYCoord][x - 1 - CurMap.MinXCoord] != DBNull.Value)
                    {
                        ushort bin = (ushort)CurMap.MapTable.Rows[y - 1 - CurMap.MinYCoord][x - 1 - CurMap.MinXCoord];
                        var coord = (x - 1).ToString() + CoordinationDivider.ToString() + (y - 1).ToString();
                        if (!CurMap.PassBinList.Contains(bin) && !FailBinList.Contains(bin) && (SkipDies.Count == 0 || !SkipDies.Contains(coord)))
                        {
                            var newDie = new Die((short)(x - 1), (short)(y - 1), bin, 'F');
                            D.AddDie(newDie, true);
                        }
                    }
                }
                if (Direction == InlineDirections.None || Direction == InlineDirections.RightTop_LeftBottom)
                {
                    // Upper-right needs a column to the right and a row above.
                    if (x - CurMap.MinXCoord < mapWidth - 1 && y - CurMap.MinYCoord > 0 && CurMap.MapTable.Rows[y - 1 - CurMap.MinYCoord][x + 1 - CurMap.MinXCoord] != DBNull.Value)
                    {
                        ushort bin = (ushort)CurMap.MapTable.Rows[y - 1 - CurMap.MinYCoord][x + 1 - CurMap.MinXCoord];
                        var coord = (x + 1).ToString() + CoordinationDivider.ToString() + (y - 1).ToString();
                        if (!CurMap.PassBinList.Contains(bin) && !FailBinList.Contains(bin) && (SkipDies.Count == 0 || !SkipDies.Contains(coord)))
                        {
                            var newDie = new Die((short)(x + 1), (short)(y - 1), bin, 'F');
                            D.AddDie(newDie, true);
                        }
                    }
                }
                // The lower-right diagonal shares the LeftTop_RightBottom axis with the upper-left
                // one checked first, so a directed search moves both ways along that diagonal.
                if (Direction == InlineDirections.None || Direction == InlineDirections.LeftTop_RightBottom)
                {
                    if (x - CurMap.MinXCoord < mapWidth - 1 && y - CurMap.MinYCoord < mapHeight - 1 && CurMap.MapTable.Rows[y + 1 - CurMap.MinYCoord][x + 1 - CurMap.MinXCoord] != DBNull.Value)
                    {
                        ushort bin = (ushort)CurMap.MapTable.Rows[y + 1 - CurMap.MinYCoord][x + 1 - CurMap.MinXCoord];
                        var coord = (x + 1).ToString() + CoordinationDivider.ToString() + (y + 1).ToString();
                        if (!CurMap.PassBinList.Contains(bin) && !FailBinList.Contains(bin) && (SkipDies.Count == 0 || !SkipDies.Contains(coord)))
                        {
                            var newDie = new Die((short)(x + 1), (short)(y + 1), bin, 'F');
                            D.AddDie(newDie, true);
                        }
                    }
                }
                // Lower-left completes the RightTop_LeftBottom axis begun with the upper-right
                // check.
                if (Direction == InlineDirections.None || Direction == InlineDirections.RightTop_LeftBottom)
                {
                    if (x - CurMap.MinXCoord > 0 && y - CurMap.MinYCoord < mapHeight - 1 && CurMap.MapTable.Rows[y + 1 - CurMap.MinYCoord][x - 1 - CurMap.MinXCoord] != DBNull.Value)
                    {
                        ushort bin = (ushort)CurMap.MapTable.Rows[y + 1 - CurMap.MinYCoord][x - 1 - CurMap.MinXCoord];
                        var coord = (x - 1).ToString() + CoordinationDivider.ToString() + (y + 1).ToString();
                        if (!CurMap.PassBinList.Contains(bin) && !FailBinList.Contains(bin) && (SkipDies.Count == 0 || !SkipDies.Contains(coord)))
                        {
                            var newDie = new Die((short)(x - 1), (short)(y + 1), bin, 'F');
                            D.AddDie(newDie, true);
                        }
                    }
                }
            }
            else //default:
            {
                // Both, or any other connection type, checks all eight neighbours, clockwise from
                // the left: left, upper-left, top, upper-right, right, lower-right, bottom,
                // lower-left. Each still obeys the Direction filter, so a directed call here
                // returns at most the two neighbours on that axis.
                if (Direction == InlineDirections.None || Direction == InlineDirections.Left_Right)
                {
                    if (x - CurMap.MinXCoord > 0 && CurMap.MapTable.Rows[y - CurMap.MinYCoord][x - 1 - CurMap.MinXCoord] != DBNull.Value)
                    {
                        ushort bin = (ushort)CurMap.MapTable.Rows[y - CurMap.MinYCoord][x - 1 - CurMap.MinXCoord];
                        var coord = (x - 1).ToString() + CoordinationDivider.ToString() + (y).ToString();
                        if (!CurMap.PassBinList.Contains(bin) && !FailBinList.Contains(bin) && (SkipDies.Count == 0 || !SkipDies.Contains(coord)))
                        {
                            var newDie = new Die((short)(x - 1), y, bin, 'F');
                            D.AddDie(newDie, true);
                        }
                    }
                }
                // The upper-left diagonal in the eight-way search has the same bounds as in the
                // Corner branch, with its conditions written row first.
                if (Direction == InlineDirections.None || Direction == InlineDirections.LeftTop_RightBottom)
                {
                    if (y - CurMap.MinYCoord > 0 && x - CurMap.MinXCoord > 0 && CurMap.MapTable.Rows[y - 1 - CurMap.MinYCoord][x - 1 - CurMap.MinXCoord] != DBNull.Value)
                    {
                        ushort bin = (ushort)CurMap.MapTable.Rows[y - 1 - CurMap.MinYCoord][x - 1 - CurMap.MinXCoord];
                        var coord = (x - 1).ToString() + CoordinationDivider.ToString() + (y - 1).ToString();
                        if (!CurMap.PassBinList.Contains(bin) && !FailBinList.Contains(bin) && (SkipDies.Count == 0 || !SkipDies.Contains(coord)))
                        {
                            var newDie = new Die((short)(x - 1), (short)(y - 1), bin, 'F');
                            D.AddDie(newDie, true);
                        }
                    }
                }
                if (Direction == InlineDirections.None || Direction == InlineDirections.Top_Down)
                {
                    if (y - CurMap.MinYCoord > 0 && CurMap.MapTable.Rows[y - 1 - CurMap.MinYCoord][x - CurMap.MinXCoord] != DBNull.Value)
                    {
                        ushort bin = (ushort)CurMap.MapTable.Rows[y - 1 - CurMap.MinYCoord][x - CurMap.MinXCoord];
                        var coord = (x).ToString() + CoordinationDivider.ToString() + (y - 1).ToString();
                        if (!CurMap.PassBinList.Contains(bin) && !FailBinList.Contains(bin) && (SkipDies.Count == 0 || !SkipDies.Contains(coord)))
                        {
                            var newDie = new Die(x, (short)(y - 1), bin, 'F');
                            D.AddDie(newDie, true);
                        }
                    }
                }
                // Upper-right of the eight-way search; requires a column to the right and a row
                // above.
                if (Direction == InlineDirections.None || Direction == InlineDirections.RightTop_LeftBottom)
                {
                    if (x - CurMap.MinXCoord < mapWidth - 1 && y - CurMap.MinYCoord > 0 && CurMap.MapTable.Rows[y - 1 - CurMap.MinYCoord][x + 1 - CurMap.MinXCoord] != DBNull.Value)
                    {
                        ushort bin = (ushort)CurMap.MapTable.Rows[y - 1 - CurMap.MinYCoord][x + 1 - CurMap.MinXCoord];
                        var coord = (x + 1).ToString() + CoordinationDivider.ToString() + (y - 1).ToString();
                        if (!CurMap.PassBinList.Contains(bin) && !FailBinList.Contains(bin) && (SkipDies.Count == 0 || !SkipDies.Contains(coord)))
                        {
                            var newDie = new Die((short)(x + 1), (short)(y - 1), bin, 'F');
                            D.AddDie(newDie, true);
                        }
                    }
                }
                if (Direction == InlineDirections.None || Direction == InlineDirections.Left_Right)
                {
                    if (x - CurMap.MinXCoord < mapWidth - 1 && CurMap.MapTable.Rows[y - CurMap.MinYCoord][x + 1 - CurMap.MinXCoord] != DBNull.Value)
                    {
                        ushort bin = (ushort)CurMap.MapTable.Rows[y - CurMap.MinYCoord][x + 1 - CurMap.MinXCoord];
                        var coord = (x + 1).ToString() + CoordinationDivider.ToString() + (y).ToString();
                        if (!CurMap.PassBinList.Contains(bin) && !FailBinList.Contains(bin) && (SkipDies.Count == 0 || !SkipDies.Contains(coord)))
                        {
                            var newDie = new Die((short)(x + 1), y, bin, 'F');
                            D.AddDie(newDie, true);
                        }
                    }
                }
                // Lower-right of the eight-way search, second half of the LeftTop_RightBottom
                // axis.
                if (Direction == InlineDirections.None || Direction == InlineDirections.LeftTop_RightBottom)
                {
                    if (y - CurMap.MinYCoord < mapHeight - 1 && x - CurMap.MinXCoord < mapWidth - 1 && CurMap.MapTable.Rows[y + 1 - CurMap.MinYCoord][x + 1 - CurMap.MinXCoord] != DBNull.Value)
                    {
                        ushort bin = (ushort)CurMap.MapTable.Rows[y + 1 - CurMap.MinYCoord][x + 1 - CurMap.MinXCoord];
                        var coord = (x + 1).ToString() + CoordinationDivider.ToString() + (y + 1).ToString();
                        if (!CurMap.PassBinList.Contains(bin) && !FailBinList.Contains(bin) && (SkipDies.Count == 0 || !SkipDies.Contains(coord)))
                        {
                            var newDie = new Die((short)(x + 1), (short)(y + 1), bin, 'F');
                            D.AddDie(newDie, true);
                        }
                    }
                }
                if (Direction == InlineDirections.None || Direction == InlineDirections.Top_Down)
                {
                    if (y - CurMap.MinYCoord < mapHeight - 1 && CurMap.MapTable.Rows[y + 1 - CurMap.MinYCoord][x - CurMap.MinXCoord] != DBNull.Value)
                    {
                        ushort bin = (ushort)CurMap.MapTable.Rows[y + 1 - CurMap.MinYCoord][x - CurMap.MinXCoord];
                        var coord = (x).ToString() + CoordinationDivider.ToString() + (y + 1).ToString();
                        if (!CurMap.PassBinList.Contains(bin) && !FailBinList.Contains(bin) && (SkipDies.Count == 0 || !SkipDies.Contains(coord)))
                        {
                            var newDie = new Die(x, (short)(y + 1), bin, 'F');
                            D.AddDie(newDie, true);
                        }
                    }
                }
                // Lower-left of the eight-way search; it closes the clockwise order.
                if (Direction == InlineDirections.None || Direction == InlineDirections.RightTop_LeftBottom)
                {
                    if (y - CurMap.MinYCoord < mapHeight - 1 && x - CurMap.MinXCoord > 0 && CurMap.MapTable.Rows[y + 1 - CurMap.MinYCoord][x - 1 - CurMap.MinXCoord] != DBNull.Value)
                    {
                        ushort bin = (ushort)CurMap.MapTable.Rows[y + 1 - CurMap.MinYCoord][x - 1 - CurMap.MinXCoord];
                        var coord = (x - 1).ToString() + CoordinationDivider.ToString() + (y + 1).ToString();
                        if (!CurMap.PassBinList.Contains(bin) && !FailBinList.Contains(bin) && (SkipDies.Count == 0 || !SkipDies.Contains(coord)))
                        {
                            var newDie = new Die((short)(x - 1), (short)(y + 1), bin, 'F');
                            D.AddDie(newDie, true);
                        }
                    }
                }
            }
            // An empty range means the die has no qualifying neighbour in the allowed directions.
            return D;
        }

        /// <summary>
        /// 입력 조건에 따른 Fail연속판단 함수.
        /// </summary>
        private Range GetInlineCount(short x, short y, ushort targetBin, AdjacentTypes connectionType, List<InlineDirections> skipDirections, int minCount = 5, int maxCount = 0)
        {
            // Table dimensions bound the neighbour checks; they are counts, so valid indices run
            // from 0 to height-1 and width-1.
            int mapHeight = CurMap.MapTable.Rows.Count; int mapWidth = CurMap.MapTable.Columns.Count;
            // Stays empty for Both, so an inline search with that connection type never finds a
            // line.
            Range finalRange = new Range();
            // Lines are traced only for Border or Corner; Both mixes side and diagonal neighbours
            // and has no single line axis here.
            if (connectionType != AdjacentTypes.Both)
            {
                // One range per direction in which the seed has at least one failing neighbour.
                // Each range starts with the seed die, then holds the line grown along that axis.
                var keyValues = new Dictionary<InlineDirections, Range>();
                InlineDirections FinalInlineDirection = InlineDirections.None;
                // Unfiltered first step: all failing neighbours of the seed of the given type,
                // which are then sorted into direction buckets.
                Range searchedRange = GetAdjacentDieInside(x, y, connectionType, mapHeight, mapWidth, InlineDirections.None, new List<string>());
                // Border neighbours land only in Top_Down or Left_Right, and Corner neighbours
                // only in the two diagonal buckets, because of how their coordinates differ from
                // the seed.
                foreach (Die die in searchedRange.DieList)
                {
                    // Directions already recorded for this seed by an earlier line are skipped, so
                    // a line is not traced twice from the same die.
                    if (!skipDirections.Contains(InlineDirections.Top_Down))
                    {
                        // Same column as the seed means the neighbour is directly above or below.
                        if (die.X == x)
                        {
                            if (!keyValues.ContainsKey(InlineDirections.Top_Down))
                            {
                                keyValues.Add(InlineDirections.Top_Down, new Range());
                                // The seed is put at index 0 of each new bucket before any
                                // neighbour, so the bucket's size includes it and the growth loop
                                // can start at index 1.
                                keyValues[InlineDirections.Top_Down].AddDie(new Die(x, y, targetBin, 'F'), true);
                            }
                            keyValues[InlineDirections.Top_Down].AddDie(die, true);
                        }
                    }
                    if (!skipDirections.Contains(InlineDirections.Left_Right))
                    {
                        // Same row as the seed means the neighbour is to the left or right.
                        if (die.Y == y)
                        {
                            if (!keyValues.ContainsKey(InlineDirections.Left_Right))
                            {
                                keyValues.Add(InlineDirections.Left_Right, new Range());
                                keyValues[InlineDirections.Left_Right].AddDie(new Die(x, y, targetBin, 'F'), true);
                            }
                            keyValues[InlineDirections.Left_Right].AddDie(die, true);
                        }
                    }
                    if (!skipDirections.Contains(InlineDirections.LeftTop_RightBottom))
                    {
                        // Upper-left or lower-right of the seed: both coordinates smaller or both
                        // larger.
                        if ((die.X < x && die.Y < y) || (die.X > x && die.Y > y))
                        {
                            if (!keyValues.ContainsKey(InlineDirections.LeftTop_RightBottom))
                            {
                                keyValues.Add(InlineDirections.LeftTop_RightBottom, new Range());
                                keyValues[InlineDirections.LeftTop_RightBottom].AddDie(new Die(x, y, targetBin, 'F'), true);
                            }
                            keyValues[InlineDirections.LeftTop_RightBottom].AddDie(die, true);
                        }
                    }
                    if (!skipDirections.Contains(InlineDirections.RightTop_LeftBottom))
                    {
                        // Upper-right or lower-left of the seed: one coordinate smaller, the other
                        // larger.
                        if ((die.X > x && die.Y < y) || (die.X < x && die.Y > y))
                        {
                            if (!keyValues.ContainsKey(InlineDirections.RightTop_LeftBottom))
                            {
                                keyValues.Add(InlineDirections.RightTop_LeftBottom, new Range());
                                keyValues[InlineDirections.RightTop_LeftBottom].AddDie(new Die(x, y, targetBin, 'F'), true);
                            }
                            keyValues[InlineDirections.RightTop_LeftBottom].AddDie(die, true);
                        }
                    }
                }
                if (keyValues.Keys.Count == 1)
                {
                    FinalInlineDirection = keyValues.Keys.First();
                }
                // Each bucket is grown and filtered separately, so a seed can yield lines in
                // several directions at once.
                foreach (var direction in keyValues.Keys)
                {
                    // Index 0 is the seed, whose neighbours were already sorted into buckets, so
                    // growth starts from the first neighbour.
                    int i = 1;
                    // Count is re-read each pass, so dies appended while growing are also visited;
                    // the loop ends when the line has no new failing die at either end.
                    while (i < keyValues[direction].Count)
                    {
                        var die = keyValues[direction].DieList[i];
                        // The search is restricted to this bucket's axis, and the bucket's own
                        // coordinates are passed as the skip list, so only dies beyond the current
                        // ends are added. Example: seed (5,5), Top_Down bucket [(5,5),(5,4)]; from
                        // (5,4) the search sees (5,3) and (5,5), skips (5,5), and adds (5,3) if it
                        // fails.
                        var anotherDirectionRange = GetAdjacentDieInside(die.X, die.Y, connectionType, mapHeight, mapWidth, direction, keyValues[direction].DieCoordList);
                        if (anotherDirectionRange.Count > 0)
                            keyValues[direction].AddRange(anotherDirectionRange, true);
                        i++;
                    }
                    // Zero disables a bound. With minCount 5 and maxCount 0, a bucket of 4 dies is
                    // dropped and a bucket of 7 is kept.
                    if ((minCount == 0 || keyValues[direction].Count >= minCount) && (maxCount == 0 || keyValues[direction].Count <= maxCount))
                    {
                        // Kept lines are merged, so a seed on two qualifying lines returns the
                        // union of both.
                        finalRange.AddRange(keyValues[direction], true);
                    }
                }
            }
            // Empty when no direction qualified or when the connection type was Both.
            return finalRange;
        }
        /// <summary>
        /// 단일 방향에 대하여 소속좌표를 생성해내는 메서드, GetAdjacentDieInside를 호출하여 인라인의 경우 재귀적 호출을 통해 소속좌표를 생성.
        /// </summary>
        /// <param name="x">기본범위 기준값</param>
        /// <param name="y">기본범위 기준값</param>
        /// <param name="bin">기본Die의 bin값</param>
        /// <param name="connectionType">Border, Corner 혹은 둘다 체크를 지정한다.</param>
        /// <param name="minimumCount">최소 연속 Die갯수, 0일경우 최소조건 없음</param>
        /// <param name="maximumCount">최대 연속 Die갯수, 0일경우 최대조건 없음</param>
        private Range GetAdjacentDieOriginal(short x, short y, ushort bin, AdjacentTypes connectionType, int minimumCount = 5, int maximumCount = 0)
        {
            // Used only as bounds for the neighbour checks in GetAdjacentDieInside.
            int mapHeight = CurMap.MapTable.Rows.Count; //맵의 초기 사이즈
            int mapWidth = CurMap.MapTable.Columns.Count;
            Range finalRange = new Range(); //최종 생성 대상 소속범위 Die리스트
            // The seed is added with the given bin and does not pass the pass-bin or skip-list
            // filter here; callers call this only for failing seeds.
            finalRange.AddDie(new Die(x, y, bin, 'F'), true);
            // Index of the next die whose neighbours are still to be collected; 0 is the seed,
            // whose neighbours are added on the next line.
            int setRangeIndex = 1;
            // The first neighbour step uses an empty skip list, since only the seed is in the
            // range and a die never counts as its own neighbour.
            finalRange.AddRange(GetAdjacentDieInside(x, y, connectionType, mapHeight, mapWidth, InlineDirections.None, new List<string>()), true);
            if (finalRange.Count > 0)
            {
                // Breadth-first fill: Count grows as neighbours are appended, and the loop ends
                // once every die in the range has been expanded.
                while (setRangeIndex < finalRange.Count) //최종 소속리스트 Count가 Index보다 크면 루프
                {
                    // The range's own coordinates are the skip list, so each die joins once and
                    // the fill ends. Example with Border: seed (2,2) and failing dies
                    // (3,2),(3,3),(4,3) give (2,2), then (3,2), then (3,3), then (4,3), a total of
                    // 4.
                    Range newRange = GetAdjacentDieInside(finalRange.DieList[setRangeIndex].X, finalRange.DieList[setRangeIndex].Y, connectionType, mapHeight, mapWidth, InlineDirections.None, finalRange.DieCoordList);
                    // Advanced before the merge; the new dies are appended at the end, so they are
                    // visited in later passes.
                    setRangeIndex++;
                    if (newRange.Count > 0)
                    {
                        finalRange.AddRange(newRange, true);
                    }
                }
            }
            // The whole connected group is tested against the bounds, zero meaning no bound. The
            // group of 4 above is returned with minimumCount 3 but rejected with the default 5.
            if ((minimumCount == 0 || finalRange.Count >= minimumCount) && (maximumCount == 0 || finalRange.Count <= maximumCount))
                return finalRange;
            else
            {
                // The rejected range is disposed and a new empty range returned, so callers tell
                // rejection apart only by Count 0.
                finalRange.Dispose(); finalRange = null;
                return new Range();
            }

        }

        /// <summary>
        /// Looks for InkTemplateRule.json in a WMInker folder under the application's base
        /// directory. When the file is missing, InkRules is left as it was, which is null when
        /// called from either constructor.
        /// </summary>
        private void LoadTemplateRules()
        {
            // A trailing backslash is removed so the backslash-joined path below has no doubled
            // separator.
            string currentLocation = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(new char[] { '\\' });
            string templateLocation = currentLocation + "\\WMInker";
            ConfigFilePath = templateLocation + "\\InkTemplateRule.json";
            // Only existence is checked; a read failure or malformed JSON raises an exception to
            // the caller.
            if (File.Exists(ConfigFilePath))
            {
                var jsonDoc = File.ReadAllText(ConfigFilePath);
                // Replaces InkRules with the deserialized rule set.
                InkRules = JsonConvert.DeserializeObject<InkRuleConfigs>(jsonDoc);
            }
        }

        /// <summary>
        /// 주입된 단일규칙에 대하여 안쪽(1,2,3) 잉크를 위한 좌표 집합 범위 생성함수
        /// </summary>
        public Range ExecuteInsideInkRule(InkRule rule)
        {
            // Coordinate key to the kinds of search that already covered that die, shared by every
            // seed in this call so a cluster found once is not searched again from its other
            // members.
            var SearchedTypes = new Dictionary<string, SearchedTypes>();
            Range DieRange = new Range();
            // A rule with no ink settings or no search configs yields an empty range, and
            // ExecuteInkAction then inks nothing for it.
            if (rule.InkConfig != null && rule.SerachConfigs != null && rule.SerachConfigs.Count > 0)
            {
                // Maps each seed's "x__y" key to the dies gathered from it. Each table cell is
                // visited once, so a key is never added twice.
                var ClustereRangeValuePairs = new Dictionary<string, Range>();
                // Row-major scan: top row first, left to right within a row, so a cluster is found
                // from whichever of its dies comes first in that order.
                for (int i = 0; i < CurMap.MapTable.Rows.Count; i++)
                {
                    for (int j = 0; j < CurMap.MapTable.Columns.Count; j++)
                    {
                        // Cells without a die are skipped; positions are translated back to map
                        // coordinates before any search.
                        if (CurMap.MapTable.Rows[i][j] != DBNull.Value)
                        {
                            var curXCoord = (short)(j + CurMap.MinXCoord);
                            var curYCoord = (short)(i + CurMap.MinYCoord);
                            var curCoord = curXCoord.ToString() + CoordinationDivider.ToString() + curYCoord.ToString();
                            ushort bin = (ushort)CurMap.MapTable.Rows[i][j];
                            // Only failing dies whose bin is not in the skip list become seeds.
                            if (!CurMap.PassBinList.Contains(bin) && !FailBinList.Contains(bin))
                            {
                                // Collects the results of all enabled configs for this seed.
                                var ClusterRange = new Range();
                                // Configs run in the order the dictionary enumerates them, and
                                // earlier configs mark dies that later configs then skip.
                                foreach (var ruleTitle in rule.SerachConfigs.Keys)
                                {
                                    if (rule.SerachConfigs[ruleTitle].IsEnabled)
                                    {
                                        // Reset per config, so a skip for one config does not
                                        // carry over to the next.
                                        bool IsSkip = false;
                                        if (SearchedTypes.ContainsKey(curCoord))
                                        {
                                            // Only non-inline configs are skipped; configs flagged
                                            // Inline are never skipped and are searched as
                                            // clusters here like the rest.
                                            if (!rule.SerachConfigs[ruleTitle].Inline)
                                            {
                                                if (rule.SerachConfigs[ruleTitle].ConnectionType == AdjacentTypes.Border)
                                                {
                                                    // A die already in a Border cluster is not a new
                                                    // seed for another Border search.
                                                    if (SearchedTypes[curCoord].Cluster_Border) IsSkip = true;
                                                }
                                                else if (rule.SerachConfigs[ruleTitle].ConnectionType == AdjacentTypes.Corner)
                                                {
                                                    if (SearchedTypes[curCoord].Cluster_Corner) IsSkip = true;
                                                }
                                                else if (rule.SerachConfigs[ruleTitle].ConnectionType == AdjacentTypes.Both)
                                                {
                                                    // Both is skipped only when the die was covered by
                                                    // Border and by Corner searches, whether from one
                                                    // Both search or from two separate ones.
                                                    if (SearchedTypes[curCoord].Cluster_Corner && SearchedTypes[curCoord].Cluster_Border) IsSkip = true;
                                                }
                                            }
                                        }
                                        if (!IsSkip)
                                        {
                                            #region Cluster
                                            // Only MinCount is passed, so the upper bound stays at
                                            // its default of 0, meaning no maximum for inside ink.
                                            var SearchedRange = GetAdjacentDieOriginal(curXCoord, curYCoord, bin, rule.SerachConfigs[ruleTitle].ConnectionType, rule.SerachConfigs[ruleTitle].MinCount);
                                            if (SearchedRange.Count > 0)
                                            {
                                                if (SearchedRange.Count > 0)
                                                {
                                                    // Every die of the accepted cluster is marked, so
                                                    // those dies are skipped as seeds by later searches
                                                    // of the same connection type. Groups below MinCount
                                                    // return empty and mark nothing.
                                                    foreach (string SearchedCoord in SearchedRange.DieCoordList)
                                                    {
                                                        if (SearchedTypes.ContainsKey(SearchedCoord))
                                                        {
                                                            if (rule.SerachConfigs[ruleTitle].ConnectionType == AdjacentTypes.Border)
                                                            {
                                                                SearchedTypes[SearchedCoord].Cluster_Border = true;
                                                            }
                                                            else if (rule.SerachConfigs[ruleTitle].ConnectionType == AdjacentTypes.Corner)
                                                            {
                                                                SearchedTypes[SearchedCoord].Cluster_Corner = true;
                                                            }
                                                            else
                                                            {
                                                                SearchedTypes[SearchedCoord].Cluster_Border = true;
                                                                SearchedTypes[SearchedCoord].Cluster_Corner = true;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // A new record is created with only the flags for
                                                            // this connection type set.
                                                            if (rule.SerachConfigs[ruleTitle].ConnectionType == AdjacentTypes.Border)
                                                            {
                                                                SearchedTypes[SearchedCoord] = new SearchedTypes() { Cluster_Border = true };
                                                            }
                                                            else if (rule.SerachConfigs[ruleTitle].ConnectionType == AdjacentTypes.Corner)
                                                            {
                                                                SearchedTypes[SearchedCoord] = new SearchedTypes() { Cluster_Corner = true };
                                                            }
                                                            else
                                                            {
                                                                SearchedTypes[SearchedCoord] = new SearchedTypes() { Cluster_Corner = true, Cluster_Border = true };
                                                            }
                                                        }
                                                    }
                                                }
                                                // What gets inked is the range GetInsidePassHole
                                                // returns for the cluster, given InkConfig.MaxCount,
                                                // not the cluster dies themselves.
                                                SearchedRange = SearchedRange.GetInsidePassHole(CurMap, rule.InkConfig.MaxCount);
                                                if (SearchedRange.Count > 0)
                                                    ClusterRange.AddRange(SearchedRange, true);
                                            }
                                            #endregion
                                        }
                                    }
                                }
                                // Seeds that produced nothing are left out, so the final merge
                                // only sees non-empty ranges.
                                if (ClusterRange.Count > 0)
                                {
                                    ClustereRangeValuePairs.Add(curCoord, ClusterRange);
                                }
                            }
                        }
                    }
                }
                // Ranges from all seeds are merged into the one result that ExecuteInkAction
                // writes.
                foreach (var coordinator in ClustereRangeValuePairs.Keys)
                {
                    DieRange.AddRange(ClustereRangeValuePairs[coordinator], true);
                }
            }
            return DieRange;
        }

        /// <summary>
        /// 주입된 단일규칙에 대하여, 바깥쪽(4) 잉크를 위한 좌표집합 범위 생성함수
        /// </summary>
        public Range ExecuteOutsideRules_UnionInline(InkRule rule)
        {
            // Same shared coverage record as the inside scan, but inline searches also record
            // direction flags here and read them back for later seeds.
            var SearchedTypes = new Dictionary<string, SearchedTypes>();
            Range DieRange = new Range();
            if (rule.InkConfig != null && rule.SerachConfigs != null && rule.SerachConfigs.Count > 0)
            {
                var ClustereRangeValuePairs = new Dictionary<string, Range>();
                // Positions diagonally beyond the ends of accepted lines and shapes. They are
                // checked against the map only after the scan, since some fall outside the table.
                Range CornerExtender = new Range();
                for (int i = 0; i < CurMap.MapTable.Rows.Count; i++)
                {
                    for (int j = 0; j < CurMap.MapTable.Columns.Count; j++)
                    {
                        if (CurMap.MapTable.Rows[i][j] != DBNull.Value)
                        {
                            var curXCoord = (short)(j + CurMap.MinXCoord);
                            var curYCoord = (short)(i + CurMap.MinYCoord);
                            var curCoord = curXCoord.ToString() + CoordinationDivider.ToString() + curYCoord.ToString();
                            ushort bin = (ushort)CurMap.MapTable.Rows[i][j];
                            if (!CurMap.PassBinList.Contains(bin) && !FailBinList.Contains(bin))
                            {
                                var ClusterRange = new Range();
                                foreach (var ruleTitle in rule.SerachConfigs.Keys)
                                {
                                    if (rule.SerachConfigs[ruleTitle].IsEnabled)
                                    {
                                        bool IsSkip = false;
                                        // Directions already traced through this die by earlier
                                        // inline searches; passed to GetInlineCount so those lines
                                        // are not traced again.
                                        List<InlineDirections> doneInlineDirections = new List<InlineDirections>();
                                        if (SearchedTypes.ContainsKey(curCoord))
                                        {
                                            if (!rule.SerachConfigs[ruleTitle].Inline)
                                            {
                                                if (rule.SerachConfigs[ruleTitle].ConnectionType == AdjacentTypes.Border)
                                                {
                                                    if (SearchedTypes[curCoord].Cluster_Border) IsSkip = true;
                                                }
                                                else if (rule.SerachConfigs[ruleTitle].ConnectionType == AdjacentTypes.Corner)
                                                {
                                                    if (SearchedTypes[curCoord].Cluster_Corner) IsSkip = true;
                                                }
                                                else if (rule.SerachConfigs[ruleTitle].ConnectionType == AdjacentTypes.Both)
                                                {
                                                    if (SearchedTypes[curCoord].Cluster_Corner && SearchedTypes[curCoord].Cluster_Border) IsSkip = true;
                                                }
                                            }
                                            else
                                            {
                                                // For inline configs the die is never skipped
                                                // outright; instead each recorded direction is added
                                                // to the list of directions to leave out.
                                                if (SearchedTypes[curCoord].Inline_LeftRight) doneInlineDirections.Add(InlineDirections.Left_Right);
                                                if (SearchedTypes[curCoord].Inline_TopDown) doneInlineDirections.Add(InlineDirections.Top_Down);
                                                if (SearchedTypes[curCoord].Inline_LeftTop_RightBottom) doneInlineDirections.Add(InlineDirections.LeftTop_RightBottom);
                                                if (SearchedTypes[curCoord].Inline_RightTop_LeftBottom) doneInlineDirections.Add(InlineDirections.RightTop_LeftBottom);
                                            }
                                        }
                                        if (!IsSkip)
                                        {
                                            if (rule.SerachConfigs[ruleTitle].Inline)
                                            {
                                                #region Inline
                                                // Traces lines from the seed with both MinCount and
                                                // MaxCount; the result may join lines in several
                                                // directions.
                                                var SearchedRange = GetInlineCount(curXCoord, curYCoord, bin, rule.SerachConfigs[ruleTitle].ConnectionType, doneInlineDirections, rule.SerachConfigs[ruleTitle].MinCount, rule.SerachConfigs[ruleTitle].MaxCount);
                                                if (SearchedRange.Count > 0)
                                                {
                                                    ClusterRange.AddRange(SearchedRange, true);
                                                    // One direction is taken for the whole result and
                                                    // recorded against every die in it, even when the
                                                    // result joined more than one line.
                                                    InlineDirections FinalDirection = SearchedRange.GetInlineDirection(rule.SerachConfigs[ruleTitle].ConnectionType);
                                                    // A direction that GetInlineDirection does not name
                                                    // falls to the default branch, and then no flag is
                                                    // set and no record is created.
                                                    foreach (string SearchedCoord in SearchedRange.DieCoordList)
                                                    {
                                                        if (SearchedTypes.ContainsKey(SearchedCoord))
                                                        {
                                                            switch (FinalDirection)
                                                            {
                                                                case InlineDirections.Left_Right:
                                                                    SearchedTypes[SearchedCoord].Inline_LeftRight = true;
                                                                    break;
                                                                case InlineDirections.Top_Down:
                                                                    SearchedTypes[SearchedCoord].Inline_TopDown = true;
                                                                    break;
                                                                case InlineDirections.LeftTop_RightBottom:
                                                                    SearchedTypes[SearchedCoord].Inline_LeftTop_RightBottom = true;
                                                                    break;
                                                                case InlineDirections.RightTop_LeftBottom:
                                                                    SearchedTypes[SearchedCoord].Inline_RightTop_LeftBottom = true;
                                                                    break;
                                                                default:
                                                                    break;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            switch (FinalDirection)
                                                            {
                                                                case InlineDirections.Left_Right:
                                                                    SearchedTypes[SearchedCoord] = new SearchedTypes() { Inline_LeftRight = true };
                                                                    break;
                                                                case InlineDirections.Top_Down:
                                                                    SearchedTypes[SearchedCoord] = new SearchedTypes() { Inline_TopDown = true };
                                                                    break;
                                                                case InlineDirections.LeftTop_RightBottom:
                                                                    SearchedTypes[SearchedCoord] = new SearchedTypes() { Inline_LeftTop_RightBottom = true };
                                                                    break;
                                                                case InlineDirections.RightTop_LeftBottom:
                                                                    SearchedTypes[SearchedCoord] = new SearchedTypes() { Inline_RightTop_LeftBottom = true };
                                                                    break;
                                                                default:
                                                                    break;
                                                            }
                                                        }
                                                    }
                                                    // Adds the positions diagonally past each end of the
                                                    // line so the ink reaches the corner dies around
                                                    // those ends.
                                                    if (rule.SerachConfigs[ruleTitle].ExtendCorner)
                                                    {
                                                        foreach (var die in SearchedRange.DieList)
                                                        {
                                                            if (rule.SerachConfigs[ruleTitle].ConnectionType == AdjacentTypes.Border)
                                                            {
                                                                // For Border lines, a single row is a horizontal
                                                                // line. Example: if X_Start is 3, X_End is 7 and the
                                                                // row is 7, the added positions are
                                                                // (2,6),(2,8),(8,6),(8,8).
                                                                if (SearchedRange.Y_End == SearchedRange.Y_Start)
                                                                {
                                                                    if (die.X == SearchedRange.X_Start)
                                                                    {
                                                                        CornerExtender.AddDie(new Die((short)(die.X - 1), (short)(die.Y - 1)), true);
                                                                        CornerExtender.AddDie(new Die((short)(die.X - 1), (short)(die.Y + 1)), true);
                                                                    }
                                                                    if (die.X == SearchedRange.X_End)
                                                                    {
                                                                        CornerExtender.AddDie(new Die((short)(die.X + 1), (short)(die.Y - 1)), true);
                                                                        CornerExtender.AddDie(new Die((short)(die.X + 1), (short)(die.Y + 1)), true);
                                                                    }
                                                                }
                                                                // A single column is a vertical line; the added
                                                                // positions are the two diagonals above the top end
                                                                // and the two below the bottom end.
                                                                if (SearchedRange.X_End == SearchedRange.X_Start)
                                                                {
                                                                    if (die.Y == SearchedRange.Y_Start)
                                                                    {
                                                                        CornerExtender.AddDie(new Die((short)(die.X - 1), (short)(die.Y - 1)), true);
                                                                        CornerExtender.AddDie(new Die((short)(die.X + 1), (short)(die.Y - 1)), true);
                                                                    }
                                                                    if (die.Y == SearchedRange.Y_End)
                                                                    {
                                                                        CornerExtender.AddDie(new Die((short)(die.X - 1), (short)(die.Y + 1)), true);
                                                                        CornerExtender.AddDie(new Die((short)(die.X + 1), (short)(die.Y + 1)), true);
                                                                    }
                                                                }
                                                            }
                                                            else if (rule.SerachConfigs[ruleTitle].ConnectionType == AdjacentTypes.Corner)
                                                            {
                                                                // For Corner lines, dies at both an X and a Y bound
                                                                // are the line's end points, and the position one
                                                                // further out on the diagonal away from the line is
                                                                // added. Example: if the X range is 2 to 4 and the Y
                                                                // range is 3 to 5, the dies (2,3) and (4,5) add
                                                                // (1,2) and (5,6).
                                                                if (die.X == SearchedRange.X_Start)
                                                                {
                                                                    if (die.Y == SearchedRange.Y_Start)
                                                                    {
                                                                        CornerExtender.AddDie(new Die((short)(die.X - 1), (short)(die.Y - 1)), true);
                                                                    }
                                                                    if (die.Y == SearchedRange.Y_End)
                                                                    {
                                                                        CornerExtender.AddDie(new Die((short)(die.X - 1), (short)(die.Y + 1)), true);
                                                                    }
                                                                }
                                                                if (die.X == SearchedRange.X_End)
                                                                {
                                                                    if (die.Y == SearchedRange.Y_Start)
                                                                    {
                                                                        CornerExtender.AddDie(new Die((short)(die.X + 1), (short)(die.Y - 1)), true);
                                                                    }
                                                                    if (die.Y == SearchedRange.Y_End)
                                                                    {
                                                                        CornerExtender.AddDie(new Die((short)(die.X + 1), (short)(die.Y + 1)), true);
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                #endregion
                                            }
                                            else
                                            {
                                                #region Cluster
                                                // Cluster search here passes both MinCount and
                                                // MaxCount, unlike the inside scan.
                                                var SearchedRange = GetAdjacentDieOriginal(curXCoord, curYCoord, bin, rule.SerachConfigs[ruleTitle].ConnectionType, rule.SerachConfigs[ruleTitle].MinCount, rule.SerachConfigs[ruleTitle].MaxCount);
                                                if (SearchedRange.Count > 0)
                                                {
                                                    if (SearchedRange.Count > 0)
                                                    {
                                                        // Dies are marked as covered before the pass-hole
                                                        // and shape filters below, so a cluster those
                                                        // filters reject still stops its dies from seeding
                                                        // the same connection type again.
                                                        foreach (string SearchedCoord in SearchedRange.DieCoordList)
                                                        {
                                                            if (SearchedTypes.ContainsKey(SearchedCoord))
                                                            {
                                                                if (rule.SerachConfigs[ruleTitle].ConnectionType == AdjacentTypes.Border)
                                                                {
                                                                    SearchedTypes[SearchedCoord].Cluster_Border = true;
                                                                }
                                                                else if (rule.SerachConfigs[ruleTitle].ConnectionType == AdjacentTypes.Corner)
                                                                {
                                                                    SearchedTypes[SearchedCoord].Cluster_Corner = true;
                                                                }
                                                                else
                                                                {
                                                                    SearchedTypes[SearchedCoord].Cluster_Border = true;
                                                                    SearchedTypes[SearchedCoord].Cluster_Corner = true;
                                                                }
                                                            }
                                                            else
                                                            {
                                                                if (rule.SerachConfigs[ruleTitle].ConnectionType == AdjacentTypes.Border)
                                                                {
                                                                    SearchedTypes[SearchedCoord] = new SearchedTypes() { Cluster_Border = true };
                                                                }
                                                                else if (rule.SerachConfigs[ruleTitle].ConnectionType == AdjacentTypes.Corner)
                                                                {
                                                                    SearchedTypes[SearchedCoord] = new SearchedTypes() { Cluster_Corner = true };
                                                                }
                                                                else
                                                                {
                                                                    SearchedTypes[SearchedCoord] = new SearchedTypes() { Cluster_Corner = true, Cluster_Border = true };
                                                                }
                                                            }
                                                        }
                                                    }

                                                    // With AcceptPassHole off, a cluster for which
                                                    // GetInsidePassHole with 0 returns any die is
                                                    // discarded.
                                                    if (!rule.SerachConfigs[ruleTitle].AcceptPassHole && SearchedRange.GetInsidePassHole(CurMap, 0).Count > 0)
                                                    {
                                                        SearchedRange = new Range();
                                                    }

                                                    // Rectangle and square filters run in turn on the
                                                    // same range; a range emptied by one stays empty for
                                                    // the next.
                                                    if (rule.SerachConfigs[ruleTitle].IsRectangle)
                                                    {
                                                        if (!SearchedRange.IsRectangle()) SearchedRange = new Range();
                                                        else
                                                        {
                                                            // For an accepted rectangle, the die at each corner
                                                            // adds the outward diagonal position, giving up to
                                                            // four positions around the shape.
                                                            if (rule.SerachConfigs[ruleTitle].ExtendCorner)
                                                            {
                                                                foreach (var die in SearchedRange.DieList)
                                                                {
                                                                    if (die.X == SearchedRange.X_Start)
                                                                    {
                                                                        if (die.Y == SearchedRange.Y_Start)
                                                                        {
                                                                            CornerExtender.AddDie(new Die((short)(die.X - 1), (short)(die.Y - 1)), true);
                                                                        }
                                                                        if (die.Y == SearchedRange.Y_End)
                                                                        {
                                                                            CornerExtender.AddDie(new Die((short)(die.X - 1), (short)(die.Y + 1)), true);
                                                                        }
                                                                    }
                                                                    if (die.X == SearchedRange.X_End)
                                                                    {
                                                                        if (die.Y == SearchedRange.Y_Start)
                                                                        {
                                                                            CornerExtender.AddDie(new Die((short)(die.X + 1), (short)(die.Y - 1)), true);
                                                                        }
                                                                        if (die.Y == SearchedRange.Y_End)
                                                                        {
                                                                            CornerExtender.AddDie(new Die((short)(die.X + 1), (short)(die.Y + 1)), true);
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                    // Like the rectangle filter, but tests IsSquare;
                                                    // when both flags are set, the corner positions may
                                                    // be added twice, which the bounds-checked pass
                                                    // below handles per entry.
                                                    if (rule.SerachConfigs[ruleTitle].IsSquare)
                                                    {
                                                        if (!SearchedRange.IsSquare()) SearchedRange = new Range();
                                                        else
                                                        {
                                                            if (rule.SerachConfigs[ruleTitle].ExtendCorner)
                                                            {
                                                                foreach (var die in SearchedRange.DieList)
                                                                {
                                                                    if (die.X == SearchedRange.X_Start)
                                                                    {
                                                                        if (die.Y == SearchedRange.Y_Start)
                                                                        {
                                                                            CornerExtender.AddDie(new Die((short)(die.X - 1), (short)(die.Y - 1)), true);
                                                                        }
                                                                        if (die.Y == SearchedRange.Y_End)
                                                                        {
                                                                            CornerExtender.AddDie(new Die((short)(die.X - 1), (short)(die.Y + 1)), true);
                                                                        }
                                                                    }
                                                                    if (die.X == SearchedRange.X_End)
                                                                    {
                                                                        if (die.Y == SearchedRange.Y_Start)
                                                                        {
                                                                            CornerExtender.AddDie(new Die((short)(die.X + 1), (short)(die.Y - 1)), true);
                                                                        }
                                                                        if (die.Y == SearchedRange.Y_End)
                                                                        {
                                                                            CornerExtender.AddDie(new Die((short)(die.X + 1), (short)(die.Y + 1)), true);
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                    // A cluster emptied by a filter adds nothing for
                                                    // this seed.
                                                    if (SearchedRange.Count > 0)
                                                    {
                                                        ClusterRange.AddRange(SearchedRange, true);
                                                    }
                                                }
                                                #endregion
                                            }
                                        }
                                    }
                                }
                                // Stores this seed's combined dies from all of its configs.
                                if (ClusterRange.Count > 0)
                                {
                                    ClustereRangeValuePairs.Add(curCoord, ClusterRange);
                                }
                            }
                        }
                    }
                }
                // The outside ink is not the clusters themselves but the range
                // GetSurroundingPassArea returns for each, using the ink config's connection type.
                if (ClustereRangeValuePairs.Count > 0)
                {
                    foreach (var coordinator in ClustereRangeValuePairs.Keys)
                    {
                        DieRange.AddRange(ClustereRangeValuePairs[coordinator].GetSurroundingPassArea(CurMap, rule.InkConfig.ConnectionType), true); //UnionInline 바깥쪽(4)
                    }
                }
                if (CornerExtender.Count > 0)
                {
                    // Corner positions are added to the result after the surrounding areas, one by
                    // one.
                    foreach (var die in CornerExtender.DieList)
                    {
                        // Converts map coordinates back to table indices, the reverse of the scan.
                        int y = die.Y - CurMap.MinYCoord; int x = die.X - CurMap.MinXCoord;
                        // Extender positions next to the table edge can fall outside it; those are
                        // dropped before any cell read.
                        if (y >= 0 && x >= 0 && y < CurMap.MapTable.Rows.Count && x < CurMap.MapTable.Columns.Count)
                        {
                            if (CurMap.MapTable.Rows[y][x] != DBNull.Value)
                            {
                                ushort bin = (ushort)CurMap.MapTable.Rows[y][x];
                                // Only positions that hold a pass-bin die are added; failing dies
                                // and empty cells there are left alone.
                                if (CurMap.PassBinList.Contains(bin))
                                {
                                    // Added with the bin read from the table and the 'P' tag, so
                                    // ExecuteInkAction subtracts that bin when it inks the die.
                                    DieRange.AddDie(new Die(die.X, die.Y, bin, 'P'), true);
                                }
                            }
                        }
                    }
                }
            }
            return DieRange;
        }

        /// <summary>
        /// Pure-inline outside scan. Unlike the union scan, every config starts from a full cluster
        /// fill and an Inline config keeps the group only if the whole group forms a line, so a
        /// line touching other failing dies is not picked out on its own. Coverage marking,
        /// pass-hole and shape filters, corner extension and the final surrounding-area step follow
        /// the union scan.
        /// </summary>
        public Range ExecuteOutsideInkRules_PureInline(InkRule rule)
        {
            var SearchedTypes = new Dictionary<string, SearchedTypes>();
            Range DieRange = new Range();
            if (rule.InkConfig != null && rule.SerachConfigs != null && rule.SerachConfigs.Count > 0)
            {
                var ClustereRangeValuePairs = new Dictionary<string, Range>();
                Range CornerExtender = new Range();
                for (int i = 0; i < CurMap.MapTable.Rows.Count; i++)
                {
                    for (int j = 0; j < CurMap.MapTable.Columns.Count; j++)
                    {
                        if (CurMap.MapTable.Rows[i][j] != DBNull.Value)
                        {
                            var curXCoord = (short)(j + CurMap.MinXCoord);
                            var curYCoord = (short)(i + CurMap.MinYCoord);
                            var curCoord = curXCoord.ToString() + CoordinationDivider.ToString() + curYCoord.ToString();
                            ushort bin = (ushort)CurMap.MapTable.Rows[i][j];
                            if (!CurMap.PassBinList.Contains(bin) && !FailBinList.Contains(bin))
                            {
                                var ClusterRange = new Range();
                                foreach (var ruleTitle in rule.SerachConfigs.Keys)
                                {
                                    if (rule.SerachConfigs[ruleTitle].IsEnabled)
                                    {
                                        bool IsSkip = false;
                                        if (SearchedTypes.ContainsKey(curCoord))
                                        {
                                            if (!rule.SerachConfigs[ruleTitle].Inline)
                                            {
                                                if (rule.SerachConfigs[ruleTitle].ConnectionType == AdjacentTypes.Border)
                                                {
                                                    if (SearchedTypes[curCoord].Cluster_Border) IsSkip = true;
                                                }
                                                else if (rule.SerachConfigs[ruleTitle].ConnectionType == AdjacentTypes.Corner)
                                                {
                                                    if (SearchedTypes[curCoord].Cluster_Corner) IsSkip = true;
                                                }
                                                else if (rule.SerachConfigs[ruleTitle].ConnectionType == AdjacentTypes.Both)
                                                {
                                                    if (SearchedTypes[curCoord].Cluster_Corner && SearchedTypes[curCoord].Cluster_Border) IsSkip = true;
                                                }
                                            }
                                        }
                                        if (!IsSkip)
                                        {
                                            // The fill runs for Inline configs too, with both
                                            // count bounds; an empty range means the group was out
                                            // of bounds.
                                            var SearchedRange = GetAdjacentDieOriginal(curXCoord, curYCoord, bin, rule.SerachConfigs[ruleTitle].ConnectionType, rule.SerachConfigs[ruleTitle].MinCount, rule.SerachConfigs[ruleTitle].MaxCount);
                                            if (rule.SerachConfigs[ruleTitle].Inline)
                                            {
                                                #region Inline
                                                // IsInline decides whether the whole connected group
                                                // forms a line for this connection type; if not,
                                                // nothing from this config is kept.
                                                if (!SearchedRange.IsInline(rule.SerachConfigs[ruleTitle].ConnectionType))
                                                    SearchedRange = new Range();
                                                else
                                                {
                                                    // Direction flags are written as in the union scan,
                                                    // but this method never reads them back; only the
                                                    // cluster flags affect skipping here.
                                                    InlineDirections FinalDirection = SearchedRange.GetInlineDirection(rule.SerachConfigs[ruleTitle].ConnectionType);
                                                    foreach (string SearchedCoord in SearchedRange.DieCoordList)
                                                    {
                                                        if (SearchedTypes.ContainsKey(SearchedCoord))
                                                        {
                                                            switch (FinalDirection)
                                                            {
                                                                case InlineDirections.Left_Right:
                                                                    SearchedTypes[SearchedCoord].Inline_LeftRight = true;
                                                                    break;
                                                                case InlineDirections.Top_Down:
                                                                    SearchedTypes[SearchedCoord].Inline_TopDown = true;
                                                                    break;
                                                                case InlineDirections.LeftTop_RightBottom:
                                                                    SearchedTypes[SearchedCoord].Inline_LeftTop_RightBottom = true;
                                                                    break;
                                                                case InlineDirections.RightTop_LeftBottom:
                                                                    SearchedTypes[SearchedCoord].Inline_RightTop_LeftBottom = true;
                                                                    break;
                                                                default:
                                                                    break;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            switch (FinalDirection)
                                                            {
                                                                case InlineDirections.Left_Right:
                                                                    SearchedTypes[SearchedCoord] = new SearchedTypes() { Inline_LeftRight = true };
                                                                    break;
                                                                case InlineDirections.Top_Down:
                                                                    SearchedTypes[SearchedCoord] = new SearchedTypes() { Inline_TopDown = true };
                                                                    break;
                                                                case InlineDirections.LeftTop_RightBottom:
                                                                    SearchedTypes[SearchedCoord] = new SearchedTypes() { Inline_LeftTop_RightBottom = true };
                                                                    break;
                                                                case InlineDirections.RightTop_LeftBottom:
                                                                    SearchedTypes[SearchedCoord] = new SearchedTypes() { Inline_RightTop_LeftBottom = true };
                                                                    break;
                                                                default:
                                                                    break;
                                                            }
                                                        }
                                                    }
                                                    // Same end-of-line corner positions as in the union
                                                    // scan, under the same Border and Corner rules.
                                                    if (rule.SerachConfigs[ruleTitle].ExtendCorner)
                                                    {
                                                        foreach (var die in SearchedRange.DieList)
                                                        {
                                                            if (rule.SerachConfigs[ruleTitle].ConnectionType == AdjacentTypes.Border)
                                                            {
                                                                if (SearchedRange.Y_End == SearchedRange.Y_Start)
                                                                {
                                                                    if (die.X == SearchedRange.X_Start)
                                                                    {
                                                                        CornerExtender.AddDie(new Die((short)(die.X - 1), (short)(die.Y - 1)), true);
                                                                        CornerExtender.AddDie(new Die((short)(die.X - 1), (short)(die.Y + 1)), true);
                                                                    }
                                                                    if (die.X == SearchedRange.X_End)
                                                                    {
                                                                        CornerExtender.AddDie(new Die((short)(die.X + 1), (short)(die.Y - 1)), true);
                                                                        CornerExtender.AddDie(new Die((short)(die.X + 1), (short)(die.Y + 1)), true);
                                                                    }
                                                                }
                                                                if (SearchedRange.X_End == SearchedRange.X_Start)
                                                                {
                                                                    if (die.Y == SearchedRange.Y_Start)
                                                                    {
                                                                        CornerExtender.AddDie(new Die((short)(die.X - 1), (short)(die.Y - 1)), true);
                                                                        CornerExtender.AddDie(new Die((short)(die.X + 1), (short)(die.Y - 1)), true);
                                                                    }
                                                                    if (die.Y == SearchedRange.Y_End)
                                                                    {
                                                                        CornerExtender.AddDie(new Die((short)(die.X - 1), (short)(die.Y + 1)), true);
                                                                        CornerExtender.AddDie(new Die((short)(die.X + 1), (short)(die.Y + 1)), true);
                                                                    }
                                                                }
                                                            }
                                                            else if (rule.SerachConfigs[ruleTitle].ConnectionType == AdjacentTypes.Corner)
                                                            {
                                                                if (die.X == SearchedRange.X_Start)
                                                                {
                                                                    if (die.Y == SearchedRange.Y_Start)
                                                                    {
                                                                        CornerExtender.AddDie(new Die((short)(die.X - 1), (short)(die.Y - 1)), true);
                                                                    }
                                                                    if (die.Y == SearchedRange.Y_End)
                                                                    {
                                                                        CornerExtender.AddDie(new Die((short)(die.X - 1), (short)(die.Y + 1)), true);
                                                                    }
                                                                }
                                                                if (die.X == SearchedRange.X_End)
                                                                {
                                                                    if (die.Y == SearchedRange.Y_Start)
                                                                    {
                                                                        CornerExtender.AddDie(new Die((short)(die.X + 1), (short)(die.Y - 1)), true);
                                                                    }
                                                                    if (die.Y == SearchedRange.Y_End)
                                                                    {
                                                                        CornerExtender.AddDie(new Die((short)(die.X + 1), (short)(die.Y + 1)), true);
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                #endregion
                                            }
                                            else
                                            {
                                                // Non-inline groups are marked as covered before the
                                                // pass-hole and shape filters, as in the union scan.
                                                if (SearchedRange.Count > 0)
                                                {
                                                    foreach (string SearchedCoord in SearchedRange.DieCoordList)
                                                    {
                                                        if (SearchedTypes.ContainsKey(SearchedCoord))
                                                        {
                                                            if (rule.SerachConfigs[ruleTitle].ConnectionType == AdjacentTypes.Border)
                                                            {
                                                                SearchedTypes[SearchedCoord].Cluster_Border = true;
                                                            }
                                                            else if (rule.SerachConfigs[ruleTitle].ConnectionType == AdjacentTypes.Corner)
                                                            {
                                                                SearchedTypes[SearchedCoord].Cluster_Corner = true;
                                                            }
                                                            else
                                                            {
                                                                SearchedTypes[SearchedCoord].Cluster_Border = true;
                                                                SearchedTypes[SearchedCoord].Cluster_Corner = true;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            if (rule.SerachConfigs[ruleTitle].ConnectionType == AdjacentTypes.Border)
                                                            {
                                                                SearchedTypes[SearchedCoord] = new SearchedTypes() { Cluster_Border = true };
                                                            }
                                                            else if (rule.SerachConfigs[ruleTitle].ConnectionType == AdjacentTypes.Corner)
                                                            {
                                                                SearchedTypes[SearchedCoord] = new SearchedTypes() { Cluster_Corner = true };
                                                            }
                                                            else
                                                            {
                                                                SearchedTypes[SearchedCoord] = new SearchedTypes() { Cluster_Corner = true, Cluster_Border = true };
                                                            }
                                                        }
                                                    }
                                                }

                                                // With AcceptPassHole off, any die returned by
                                                // GetInsidePassHole with 0 discards the group.
                                                if (!rule.SerachConfigs[ruleTitle].AcceptPassHole && SearchedRange.GetInsidePassHole(CurMap, 0).Count > 0)
                                                {
                                                    SearchedRange = new Range();
                                                }

                                                // The rectangle test adds the four outward corner
                                                // positions when ExtendCorner is on, like the union
                                                // scan.
                                                if (rule.SerachConfigs[ruleTitle].IsRectangle)
                                                {
                                                    if (!SearchedRange.IsRectangle()) SearchedRange = new Range();
                                                    else
                                                    {
                                                        if (rule.SerachConfigs[ruleTitle].ExtendCorner)
                                                        {
                                                            foreach (var die in SearchedRange.DieList)
                                                            {
                                                                if (die.X == SearchedRange.X_Start)
                                                                {
                                                                    if (die.Y == SearchedRange.Y_Start)
                                                                    {
                                                                        CornerExtender.AddDie(new Die((short)(die.X - 1), (short)(die.Y - 1)), true);
                                                                    }
                                                                    if (die.Y == SearchedRange.Y_End)
                                                                    {
                                                                        CornerExtender.AddDie(new Die((short)(die.X - 1), (short)(die.Y + 1)), true);
                                                                    }
                                                                }
                                                                if (die.X == SearchedRange.X_End)
                                                                {
                                                                    if (die.Y == SearchedRange.Y_Start)
                                                                    {
                                                                        CornerExtender.AddDie(new Die((short)(die.X + 1), (short)(die.Y - 1)), true);
                                                                    }
                                                                    if (die.Y == SearchedRange.Y_End)
                                                                    {
                                                                        CornerExtender.AddDie(new Die((short)(die.X + 1), (short)(die.Y + 1)), true);
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                // The square test runs after the rectangle test on
                                                // the same possibly emptied range.
                                                if (rule.SerachConfigs[ruleTitle].IsSquare)
                                                {
                                                    if (!SearchedRange.IsSquare()) SearchedRange = new Range();
                                                    else
                                                    {
                                                        if (rule.SerachConfigs[ruleTitle].ExtendCorner)
                                                        {
                                                            foreach (var die in SearchedRange.DieList)
                                                            {
                                                                if (die.X == SearchedRange.X_Start)
                                                                {
                                                                    if (die.Y == SearchedRange.Y_Start)
                                                                    {
                                                                        CornerExtender.AddDie(new Die((short)(die.X - 1), (short)(die.Y - 1)), true);
                                                                    }
                                                                    if (die.Y == SearchedRange.Y_End)
                                                                    {
                                                                        CornerExtender.AddDie(new Die((short)(die.X - 1), (short)(die.Y + 1)), true);
                                                                    }
                                                                }
                                                                if (die.X == SearchedRange.X_End)
                                                                {
                                                                    if (die.Y == SearchedRange.Y_Start)
                                                                    {
                                                                        CornerExtender.AddDie(new Die((short)(die.X + 1), (short)(die.Y - 1)), true);
                                                                    }
                                                                    if (die.Y == SearchedRange.Y_End)
                                                                    {
                                                                        CornerExtender.AddDie(new Die((short)(die.X + 1), (short)(die.Y + 1)), true);
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            // Reached by both the inline and the cluster path, so
                                            // whatever survived either path joins this seed's
                                            // result.
                                            if (SearchedRange.Count > 0)
                                            {
                                                ClusterRange.AddRange(SearchedRange, true);
                                            }
                                        }
                                    }
                                }
                                if (ClusterRange.Count > 0)
                                {
                                    ClustereRangeValuePairs.Add(curCoord, ClusterRange);
                                }
                            }
                        }
                    }
                }
                // As in the union scan, the ink set is each seed's surrounding pass area, not the
                // failing dies found.
                if (ClustereRangeValuePairs.Count > 0)
                {
                    foreach (var coordinator in ClustereRangeValuePairs.Keys)
                    {
                        DieRange.AddRange(ClustereRangeValuePairs[coordinator].GetSurroundingPassArea(CurMap, rule.InkConfig.ConnectionType), true);
                    }
                }
                // Extender positions are bounds-checked and kept only where a pass-bin die sits.
                if (CornerExtender.Count > 0)
                {
                    foreach (var die in CornerExtender.DieList)
                    {
                        // Table indices for the extender position; negative or too-large values
                        // are rejected next.
                        int y = die.Y - CurMap.MinYCoord; int x = die.X - CurMap.MinXCoord;
                        if (y >= 0 && x >= 0 && y < CurMap.MapTable.Rows.Count && x < CurMap.MapTable.Columns.Count)
                        {
                            if (CurMap.MapTable.Rows[y][x] != DBNull.Value)
                            {
                                ushort bin = (ushort)CurMap.MapTable.Rows[y][x];
                                if (CurMap.PassBinList.Contains(bin))
                                {
                                    DieRange.AddDie(new Die(die.X, die.Y, bin, 'P'), true);
                                }
                            }
                        }
                    }
                }
            }
            return DieRange;
        }

        /// <summary>
        /// Applies the outside rule and then the inside rule to CurMap, writing TargetBin into
        /// every returned die. Requires a passing license check at call time, a non-null InkRules
        /// with both rules set, and a non-null map; nothing is written when TargetBin is itself a
        /// pass bin.
        /// </summary>
        public void ExecuteInkAction(ushort TargetBin)
        {
            // A failed check makes the call return without reading InkRules or changing the map.
            if (LicenseCheck())
            {
                InlineTypes inlineType = InlineTypes.PureInline;
                // InlineMode selects the scan; any value other than UnionInline uses the
                // pure-inline scan.
                inlineType = InkRules.InlineMode;
                Range finalRange = new Range();
                if (inlineType == InlineTypes.UnionInline)
                {
                    finalRange = ExecuteOutsideRules_UnionInline(InkRules.OutsideInkRule);
                }
                else
                {
                    finalRange = ExecuteOutsideInkRules_PureInline(InkRules.OutsideInkRule);
                }
                if (finalRange.Count > 0)
                {
                    // Inking with a pass bin would not change the die's class, so the whole write
                    // and count update is skipped.
                    if (!CurMap.PassBinList.Contains(TargetBin))
                    {
                        // Counts the dies taken from each original bin so BinSumDict can be
                        // lowered per bin.
                        var binRecipe = new Dictionary<ushort, uint>();
                        int y = 0; int x = 0;
                        foreach (var die in finalRange.DieList)
                        {
                            y = die.Y - CurMap.MinYCoord;
                            x = die.X - CurMap.MinXCoord;
                            // Writes the target bin straight into the table. Range coordinates are
                            // turned into table indices by subtracting the minimums, as in the
                            // scans.
                            CurMap.MapTable.Rows[y][x] = TargetBin;
                            // Uses the bin recorded on the range die, not a fresh table read.
                            // Example: 3 dies of bin 1 and 2 of bin 2 inked with 99 give
                            // BinSumDict[1] down 3, [2] down 2 and [99] up 5.
                            if (binRecipe.ContainsKey(die.Bin))
                                binRecipe[die.Bin] += 1;
                            else
                                binRecipe[die.Bin] = 1;
                        }
                        // The whole range count moves from GoodCount to FailCount.
                        CurMap.GoodCount -= (uint)finalRange.Count;
                        CurMap.FailCount += (uint)finalRange.Count;
                        foreach (var bin in binRecipe.Keys)
                        {
                            // Bins missing from BinSumDict are left out, and no new entry is made
                            // for them.
                            if (CurMap.BinSumDict.ContainsKey(bin)) CurMap.BinSumDict[bin] -= (int)binRecipe[bin];
                        }
                        // The target bin gains the full range count and gets a new entry if it had
                        // none.
                        if (CurMap.BinSumDict.ContainsKey(TargetBin)) CurMap.BinSumDict[TargetBin] = CurMap.BinSumDict[TargetBin] + finalRange.Count;
                        else CurMap.BinSumDict[TargetBin] = finalRange.Count;
                    }
                }
                finalRange = new Range();
                // The inside rule runs only after the outside ink is written, so it scans the
                // edited table. Dies just set to TargetBin count as failing seeds and neighbours
                // there, unless TargetBin is in FailBinList.
                finalRange = ExecuteInsideInkRule(InkRules.InsideInkRule);
                if (finalRange.Count > 0)
                {
                    // Same pass-bin check and write-back as for the outside result.
                    if (!CurMap.PassBinList.Contains(TargetBin))
                    {
                        var binRecipe = new Dictionary<ushort, uint>();
                        int y = 0; int x = 0;
                        foreach (var die in finalRange.DieList)
                        {
                            y = die.Y - CurMap.MinYCoord;
                            x = die.X - CurMap.MinXCoord;
                            // Overwrites the cell with the target bin; a die found by both rules
                            // would be counted again here.
                            CurMap.MapTable.Rows[y][x] = TargetBin;
                            if (binRecipe.ContainsKey(die.Bin))
                                binRecipe[die.Bin] += 1;
                            else
                                binRecipe[die.Bin] = 1;
                        }
                        // Counts move from good to fail by the size of the inside result.
                        CurMap.GoodCount -= (uint)finalRange.Count;
                        CurMap.FailCount += (uint)finalRange.Count;
                        foreach (var bin in binRecipe.Keys)
                        {
                            if (CurMap.BinSumDict.ContainsKey(bin)) CurMap.BinSumDict[bin] -= (int)binRecipe[bin];
                        }
                        if (CurMap.BinSumDict.ContainsKey(TargetBin)) CurMap.BinSumDict[TargetBin] = CurMap.BinSumDict[TargetBin] + finalRange.Count;
                        else CurMap.BinSumDict[TargetBin] = finalRange.Count;
                    }
                }
                // Disposes only the inside result; the map and its counts are unaffected.
                finalRange.Dispose();
            }
        }

        /// <summary>
        /// Releases only the map reference; rules, skip bins and the config path stay set.
        /// </summary>
        public void Dispose()
        {
            // After this, any search or ink call on the instance throws, since every one of them
            // reads CurMap.
            CurMap = null;
        }
    }
}
