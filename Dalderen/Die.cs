/*
 * Holds a die's two short coordinates, soft bin and a char flag.
 */
namespace Dalderen
{
    public class Die
    {
        public short X_COORD { get; set; }

        public short Y_COORD { get; set; }

        public ushort SOFT_BIN { get; set; }

        public char PART_FLG { get; set; }

        /// <summary>
        /// Nullable, so it can hold no result.
        /// </summary>
        public float? ParaResult { get; set; }
    }
}
