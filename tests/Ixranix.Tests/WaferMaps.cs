using System.Collections.Generic;
using Dalderen;

namespace Ixranix.Tests
{
    /// <summary>Builds bin wafer maps from pictures: 'P' a pass die (bin 1), 'F' a fail die (bin 7), '.' no die.</summary>
    static class WaferMaps
    {
        public const ushort PassBin = 1, FailBin = 7;

        public static WaferMapData FromPicture(params string[] rows)
        {
            var map = new WaferMapData("W01", MapTypes.Bin, 0, (short)(rows[0].Length - 1), 0, (short)(rows.Length - 1));
            map.PassBinList.Add(PassBin);
            for (short y = 0; y < rows.Length; y++)
                for (short x = 0; x < rows[y].Length; x++)
                    if (rows[y][x] != '.')
                        map.UpdateDie(x, y, rows[y][x] == 'P' ? PassBin : FailBin, rows[y][x]);
            return map;
        }

        /// <summary>The fail dies of the map inside the given box, as one range.</summary>
        public static Range FailRange(WaferMapData map, int x1, int y1, int x2, int y2)
        {
            var range = new Range();
            for (int y = y1; y <= y2; y++)
                for (int x = x1; x <= x2; x++)
                    if (map.MapTable.Rows[y][x] is ushort bin && bin == FailBin)
                        range.AddDie(new Die((short)x, (short)y, bin, 'F'));
            return range;
        }

        public static List<string> Coords(Range range)
        {
            var coords = new List<string>(range.DieCoordList);
            coords.Sort();
            return coords;
        }
    }
}
