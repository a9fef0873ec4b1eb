/*
 * Plain property holders with no logic of their own. WaferDie carries a die's coordinates, bin,
 * site, lot and fail counts, UnitDie carries a wafer id and position, and TestInfo carries a
 * test's number, name, limits and units.
 */
namespace Ixranix
{
    public class WaferDie
    {
        public short X_COORD { get; set; }
        public short Y_COORD { get; set; }
        public ushort SOFT_BIN { get; set; }
        public byte SITE_NUM { get; set; }
        public char PART_FLG { get; set; }
        /// <summary>
        /// Being nullable, this can hold no value at all, unlike the plain numeric fields.
        /// </summary>
        public float? ParaResult { get; set; }
        public string LOT_ID { get; set; }
        public uint SBIN_COUNT { get; set; }
        public double SBIN_FAIL_RATE { get; set; }
        public uint TEST_QTY { get; set; }
        public uint FAIL_QTY { get; set; }
        /// <summary>
        /// Every cell of the die's row, each in braces: "{a}{b}{c}".
        /// </summary>
        public string ALL_COL { get; set; }
    }
    public class UnitDie
    {
        public string WAFER_ID { get; set; }
        public short XCOORD { get; set; }
        public short YCOORD { get; set; }

        public int rowid { get; set; }
    }

    public class TestInfo
    {
        public uint TEST_NUM { get; set; }
        public string TEST_NAM { get; set; }
        /// <summary>
        /// Either limit may be null, so callers have to check HasValue before comparing a result
        /// against it.
        /// </summary>
        public float? LO_LIMIT { get; set; }
        public float? HI_LIMIT { get; set; }
        public string UNITS { get; set; }


    }
}
