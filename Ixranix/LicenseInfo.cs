/*
 * Defines three settings classes whose constructors fill in defaults. One holds the licensing mode
 * and a host and port taken from the string table, one holds map output choices, and one chooses
 * which record kinds extraction parses and how tests and chip IDs are keyed.
 */
using System.Linq;
using Strings = StringTable.StringTable;

namespace Ixranix
{
    public class LicenseConfig
    {
        /// <summary>
        /// New instances start in standalone mode, so Host and Port are only defaults until a
        /// caller changes the mode.
        /// </summary>
        public LicenseConfig()
        {
            this.LicenseType = LicenseTypes.Standalone;
            this.Host = Strings.Lookup(14436);
            this.Port = Strings.Lookup(14458);
        }

        public LicenseTypes LicenseType { get; set; }

        public string Host { get; set; }

        public string Port { get; set; }
    }

    public class MapConfig
    {
        /// <summary>
        /// By default maps are split into sheets, binned by the SBin type and given a top-left
        /// coordinate origin.
        /// </summary>
        public MapConfig()
        {
            this.SplitToSheets = true;
            this.MapBinType = BinTypes.SBin;
            this.CoordOrigin = MapCoordOriginPos.TopLeft;
        }

        public bool SplitToSheets { get; set; }

        public BinTypes MapBinType { get; set; }

        public MapCoordOriginPos CoordOrigin { get; set; }
    }

    public class ExtractConfig
    {
        /// <summary>
        /// Of the three record parsers, only FTR starts switched off; test names are trimmed and
        /// tests are keyed by test number unless changed.
        /// </summary>
        public ExtractConfig()
        {
            this.ParseFTR = false;
            this.ParseMPR = true;
            this.ParsePTR = true;
            this.TrimTestName = true;
            this.TestKey = TestKeyType.TEST_NUM;
            this.ChipID_DTR_Filter = "";
            this.ChipIdType = ChipIdTypes.FTR_VECT_NAM;
        }

        public TestKeyType TestKey { get; set; }

        public bool ParsePTR { get; set; }

        public bool ParseMPR { get; set; }

        public bool ParseFTR { get; set; }

        public bool TrimTestName { get; set; }

        public string ChipID_DTR_Filter { get; set; }

        public ChipIdTypes ChipIdType { get; set; }
    }
}
