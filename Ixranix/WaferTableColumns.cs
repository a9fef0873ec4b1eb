namespace Ixranix
{
    /// <summary>
    /// Column positions in the wafer config and wafer info tables, for reading a row by index.
    /// </summary>
    public static class Parameter
    {
        public enum WaferConfigColumns
        {
            SITE_NO,
            WAFER_DIAMETER,
            DIE_SIZE_X,
            DIE_SIZE_Y,
            STEP_SIZE_X,
            STEP_SIZE_Y,
            NOTCH,
            WAFER_VERSION,
            POSX,
            POSY
        }

        public enum WaferInfoColumns
        {
            TEST_TYPE,
            PROD_ID,
            TESTSITE,
            LOT_ID,
            PROD_VERSION,
            TEST_TEMPERATURE,
            TESTTIME
        }
    }

    /// <summary>
    /// Names of the wafer config and wafer info fields, the keys under which a wafer map keeps
    /// them in its WaferInfoDict.
    /// </summary>
    public static class Files
    {
        public static class FilePaths
        {
            public static class WaferConfigTable
            {
                public const string WAFER_DIAMETER = "WAFER_DIAMETER";
                public const string DIE_SIZE_X = "DIE_SIZE_X";
                public const string DIE_SIZE_Y = "DIE_SIZE_Y";
                public const string STEP_SIZE_X = "STEP_SIZE_X";
                public const string STEP_SIZE_Y = "STEP_SIZE_Y";
                public const string NOTCH = "NOTCH";
                public const string WAFER_VERSION = "WAFER_VERSION";
                public const string POSX = "POSX";
                public const string POSY = "POSY";
            }

            public static class WaferInfoTable
            {
                public const string TEST_TEMPERATURE = "TEST_TEMPERATURE";
                public const string TESTTIME = "TESTTIME";
            }
        }
    }

    /// <summary>
    /// The stacked wafer map joins the lot and wafer ids of its wafers with this separator and
    /// trims the last one (Datalet.GetStackedMaps).
    /// </summary>
    public static class Config
    {
        public static class DefinitionMgr
        {
            public static class WaferMapMgr
            {
                public const string SplitChar_AVE = ",";
            }
        }
    }
}
