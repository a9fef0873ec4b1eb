namespace Ixranix
{
    public static class Constants
    {
        /// <summary>
        /// Columns of a wafer row in the text report (Form1.WriteReport). The named columns come
        /// first (GKID, STATUS, TOTAL_PARTS, BAD_PARTS, GOOD_PARTS, TEST_TIME); the raw value of
        /// test n sits at column RAW_DATA_BEGIN + n.
        /// </summary>
        public static class wafer
        {
            public const int RAW_DATA_BEGIN = 6;
            public const string STATUS = "STATUS";
            public const string TOTAL_PARTS = "TOTAL_PARTS";
            public const string BAD_PARTS = "BAD_PARTS";
            public const string GOOD_PARTS = "GOOD_PARTS";
            public const string TEST_TIME = "TEST_TIME";
        }
    }
}
