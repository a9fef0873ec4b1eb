/*
 * Holds the row and column positions that describe a CSV layout. Most of them are nullable indexes
 * that stay unset until a loader fills them. Two dictionaries map row and column indexes to
 * bitmaps, and the highest key in each decides where the data rows and columns begin.
 */
using System.Drawing;
using System.Collections.Generic;
using System.Linq;

namespace Ixranix
{
    public class CsvDataConfig
    {
        /// <summary>
        /// Starts in the General layout with row 0 as the header and column 0 as the series. Each
        /// of these is registered in its icon dictionary, so both data start indexes begin at 1.
        /// </summary>
        public CsvDataConfig()
        {
            this.DataFormat = CsvDataFormats.General;

            this.RowIdx_Header = 0;
            this.ColIdx_Series = 0;
            this.RowIdxIconNameDict = new Dictionary<int, Bitmap>();
            this.RowIdxIconNameDict.Add(0, Properties.Resources.icons8_header_48);
            this.ColIdxIconNameDict = new Dictionary<int, Bitmap>();
            this.ColIdxIconNameDict.Add(0, Properties.Resources.icons8_Series1_48);
        }


        public CsvDataFormats DataFormat { get; set; }
        public int? RowIdx_Header { get; set; }
        public int? ColIdx_Series { get; set; }
        public int? ColIdx_2nd_Series { get; set; }

        public int? RowIdx_Usl { get; set; }
        public int? RowIdx_Lsl { get; set; }
        public int? RowIdx_Unit { get; set; }
        public int? RowIdx_Tnum { get; set; }
        public int? RowIdx_Tnam { get; set; }

        public int? ColIdx_LotId { get; set; }
        public int? ColIdx_WaferId { get; set; }
        public int? ColIdx_PartId { get; set; }
        public int? ColIdx_Head { get; set; }
        public int? ColIdx_SiteNum { get; set; }
        public int? ColIdx_XCoord { get; set; }
        public int? ColIdx_YCoord { get; set; }
        public int? ColIdx_TestTime { get; set; }
        public int? ColIdx_HBin { get; set; }
        public int? ColIdx_SBin { get; set; }
        public int? ColIdx_PF { get; set; }
        public int? ColIdx_PartText { get; set; }
        public int? ColIdx_ChipText { get; set; }


        /// <summary>
        /// Data rows begin just past the highest row index that has an icon. The default key 0
        /// gives 1, and once the loader adds key 5 this gives 6. An empty dictionary gives 0.
        /// </summary>
        public int GetDataRowStartIdx()
        {
            if (RowIdxIconNameDict.Count == 0)
                return 0;

            int dataRowStartIdx = this.RowIdxIconNameDict.Keys.Max() + 1;

            return dataRowStartIdx;
        }

        /// <summary>
        /// Same rule for columns: the default key 0 gives 1, and adding key 16 gives 17.
        /// </summary>
        public int GetDataColumnStartIdx()
        {
            if (ColIdxIconNameDict.Count == 0)
                return 0;

            int dataRowStartIdx = this.ColIdxIconNameDict.Keys.Max() + 1;

            return dataRowStartIdx;
        }


        /// <summary>
        /// Only the keys matter to the start indexes, so adding any larger key moves where data
        /// begins.
        /// </summary>
        public Dictionary<int, Bitmap> RowIdxIconNameDict { get; set; }
        public Dictionary<int, Bitmap> ColIdxIconNameDict { get; set; }

    }

}
