/*
 * Builds an .xlsx workbook with NPOI from wafer test results: a "Bin Summary" sheet with lot
 * fields and a bin count table, plus a map block for each DataTable, either stacked in one
 * "WaferMap" sheet or placed one per sheet. WriteLotWaferMap is the public entry point. It builds
 * one colour style per bin, then for each table it picks a corner code and writes a title, a
 * framed coordinate ruler, the coloured bin cells, and a wafer info and per-bin yield panel on the
 * left. It then fills the summary sheet and saves the file. The private helpers share the row
 * cursor CurrRowStartIndex and the column mark CurrColStartIndex. They must run in that order,
 * because each one creates rows that the next one fetches with GetRow and GetCell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.Util;
using NPOI.SS.UserModel;

using NPOI.XSSF.UserModel;
using NPOI.HSSF;
using System.Data;

using NPOI.POIFS.FileSystem;

namespace Dalderen
{
    /// <summary>
    /// WriteLotWaferMap creates, fills and saves a workbook, then clears wb2007 and fs2007, so no
    /// workbook is held between calls. The cursors and the corner code are instance fields, so two
    /// calls running at once on one instance would share them.
    /// </summary>
    class MapWriter
    {
        #region Fields

        /// <summary>
        /// Palette index used as the fill of every pass bin, so all pass bins share one colour
        /// while fail bins draw from FailBinsColorIndex.
        /// </summary>
        const short PassBinsColorIndex = 11;

        /// <summary>
        /// Fill colours for fail bins. The pick is indexed by how many styles already exist, modulo
        /// the twelve entries, so the thirteenth style wraps back to the start of the list.
        /// </summary>
        short[] FailBinsColorIndex = {IndexedColors.Red.Index
                                        , IndexedColors.LightOrange.Index
                                        , IndexedColors.Yellow.Index
                                        , IndexedColors.Turquoise.Index
                                        , IndexedColors.LightBlue.Index
                                        , IndexedColors.Lavender.Index
                                        , IndexedColors.Pink.Index
                                        , IndexedColors.Gold.Index
                                        , IndexedColors.LightYellow.Index
                                        , IndexedColors.LightTurquoise.Index
                                        , IndexedColors.CornflowerBlue.Index
                                        , IndexedColors.Rose.Index};
        /// <summary>
        /// Twelve-step colour scale used by GetCellStyleDictionary_Para, where the bin value itself
        /// is the index, so parametric bins must lie in 0 to 11.
        /// </summary>
        short[] ParaColorIndex = {IndexedColors.DarkBlue.Index
                                        , IndexedColors.Blue.Index
                                        , IndexedColors.LightBlue.Index                                  
                                        , IndexedColors.Turquoise.Index
                                        , IndexedColors.LightGreen.Index
                                        , IndexedColors.Lime.Index
                                        , IndexedColors.Yellow.Index
                                        , IndexedColors.Gold.Index
                                        , IndexedColors.LightOrange.Index
                                        , IndexedColors.Orange.Index
                                        , IndexedColors.Red.Index
                                        , IndexedColors.DarkRed.Index};
        /// <summary>
        /// Column just past the last block written on the current sheet. Helpers read it to decide
        /// which columns still need a width and how far to pad rows with blank cells, then set it
        /// to their own right edge.
        /// </summary>
        int CurrColStartIndex = 0;
        /// <summary>
        /// Row cursor: index of the first row not yet created on the current sheet. Helpers create
        /// a row when the target index is at or past it and otherwise fetch the existing row, so a
        /// row object is not created twice. It is reset to 0 for each sheet.
        /// </summary>
        int CurrRowStartIndex = 0;

        /// <summary>
        /// 0 means pick the corner for each wafer from its POS_X and POS_Y entries; any other value
        /// is copied into CurrOrigin for every wafer. Values outside 1 to 4 mark no corner and flip
        /// neither the rulers nor the data.
        /// </summary>
        public int OriginLocation = 0;

        #region From File
        /// <summary>
        /// Corner code for the map being drawn, as highlighted by InitMapArea: 1 top-left, 2
        /// bottom-left, 3 bottom-right, 4 top-right in sheet terms. Codes 2 and 3 reverse the row
        /// order and codes 3 and 4 reverse the column order, in the rulers and in FlushMapData
        /// alike.
        /// </summary>
        int CurrOrigin = 1;
        #endregion
        #endregion

        #region Properties
        /// <summary>
        /// Parametric maps show only the colour of each die; any other type also writes the bin
        /// number into the cell.
        /// </summary>
        public MapTypes MapType { get; set; }
        #endregion

        #region Private Methods


        #region Write() sub-methods



        /// <summary>
        /// Workbook being built by WriteLotWaferMap; it is set to null once saved.
        /// </summary>
        XSSFWorkbook wb2007 = null;
        /// <summary>
        /// Output stream, open only while the workbook is being written.
        /// </summary>
        FileStream fs2007 = null;
        #endregion


        /// <summary>
        /// Draws the frame around one map: RowCount rows from StartRow and ColumnCount columns from
        /// StartColumn. The outer ring is a black ruler and the interior is left as plain cells for
        /// FlushMapData. The top and bottom rows number the inner columns from MinMaxCoors[0]
        /// upward, and the left and right columns number the inner rows from MinMaxCoors[2] upward;
        /// each set is mirrored for the corner codes that flip it. Callers pass counts two larger
        /// than the data so the ring wraps it.
        /// </summary>
        private void InitMapArea(XSSFWorkbook wb, XSSFSheet ws, int StartColumn, int StartRow, int ColumnCount, int RowCount, short[] MinMaxCoors, int BinSumCount=0)
        {
            #region init styles
            // CoorLineStyle and CoorStyle come from the same factory but are separate objects, so
            // only CoorStyle receives the bold 14-point font set below.
            ICellStyle CoorLineStyle = CreateCoorCellStyle(wb);
            ICellStyle CoorStyle = CreateCoorCellStyle(wb);
            ICellStyle CoorOriginStyle = CreateCoorOriginStyle(wb);
            IFont currFont = wb.CreateFont();
            currFont.FontName = "Times New Roman";
            currFont.IsBold = true;
            currFont.FontHeightInPoints = 14;
            currFont.Color = IndexedColors.White.Index;
            CoorStyle.SetFont(currFont);
            #endregion


            // IterX walks the side rulers down the rows and IterY walks the top and bottom rulers
            // across the columns. IterY is reset after every row, so the top and bottom rulers
            // show the same sequence.
            int IterX = MinMaxCoors[2];
            int IterY = MinMaxCoors[0];
            for (int rIndex = StartRow; rIndex < RowCount + StartRow; rIndex++)
            {
                IRow currRow;
                // Rows at or past the cursor are new: they are created here and the cursor
                // advances. Earlier rows, such as the one CreateMapTitle made, are fetched so the
                // existing row object is reused.
                if (rIndex >= this.CurrRowStartIndex)
                {
                    currRow = ws.CreateRow(rIndex);
                    this.CurrRowStartIndex = rIndex + 1;
                }
                else
                {
                    currRow = ws.GetRow(rIndex);
                }
                // Blank cells left of the frame give FlushWaferInfo_BinSum cells 0 to 2 to fetch
                // with GetCell on every row the frame covers.
                for (int cIndex = 0; cIndex < StartColumn; cIndex++)
                {
                    currRow.CreateCell(cIndex);
                }
                for (int cIndex = StartColumn; cIndex < ColumnCount + StartColumn; cIndex++)
                {
                    ICell currCell = currRow.CreateCell(cIndex);
                    
                    // Top and bottom ruler rows. This pass sets every frame column to 896 width
                    // units, which is 3.5 characters at 256 units per character.
                    if (rIndex == StartRow || rIndex == StartRow + RowCount - 1)
                    {
                        ws.SetColumnWidth(cIndex, 256 * 3 + 128);

                        //guideline
                        currCell.CellStyle = CoorLineStyle;
                        
                        //origin
                        if (cIndex == StartColumn)
                        {
                            // Left corners: code 1 turns the top-left cell green and code 2 the
                            // bottom-left cell.
                            if (rIndex == StartRow)
                            {
                                if (this.CurrOrigin == 1)
                                    currCell.CellStyle = CoorOriginStyle;
                            }
                            else
                            {
                                if (this.CurrOrigin == 2)
                                    currCell.CellStyle = CoorOriginStyle;
                            }
                        }
                        else if (cIndex == ColumnCount + StartColumn - 1)
                        {
                            // Right corners: code 4 turns the top-right cell green and code 3 the
                            // bottom-right cell.
                            if (rIndex == StartRow)
                            {
                                if (this.CurrOrigin == 4)
                                    currCell.CellStyle = CoorOriginStyle;
                            }
                            else
                            {
                                if (this.CurrOrigin == 3)
                                    currCell.CellStyle = CoorOriginStyle;
                            }
                        }

                        //coordinate
                        if (cIndex > StartColumn && cIndex < StartColumn + ColumnCount - 1)
                        {
                            // Only inner columns are numbered, so the corners hold no value. Codes
                            // 3 and 4 mirror the value inside its range: with MinMaxCoors[0]=3 and
                            // [1]=10, the first inner column shows 10 - 3 + 3 = 10, then 9, and so
                            // on down to 3.
                            int v = IterY;
                            if (this.CurrOrigin == 3 || this.CurrOrigin == 4)
                                v = MinMaxCoors[1] - IterY + MinMaxCoors[0];

                            currCell.SetCellValue(v);
                            // Every fifth value gets the bold 14-point style as a tick mark: 10
                            // and -5 qualify because the C# remainder of a negative multiple of 5
                            // is also 0, while 7 does not.
                            if ( v % 5 == 0)
                            {
                                currCell.CellStyle = CoorStyle;
                            }
                            IterY++;
                        }
                    }

                    // Left and right ruler columns, inner rows only. Codes 2 and 3 mirror these
                    // values the same way, using MinMaxCoors[2] and [3].
                    if (cIndex == StartColumn || cIndex == StartColumn + ColumnCount - 1)
                    {
                        if (rIndex > StartRow && rIndex < StartRow + RowCount - 1)
                        {
                            int v = IterX;
                            if (this.CurrOrigin == 2 || this.CurrOrigin == 3)
                                v = MinMaxCoors[3] - IterX + MinMaxCoors[2];

                            currCell.SetCellValue(v);
                            // The line style is set here because these inner-row cells are not
                            // touched by the ruler-row branch above.
                            currCell.CellStyle = CoorLineStyle;
                            if (v % 5 == 0)
                            {
                                currCell.CellStyle = CoorStyle;
                            }
                            // IterX advances only after the right-hand cell, so the left and right
                            // rulers on one row show the same value.
                            if (cIndex == StartColumn + ColumnCount - 1)
                            {
                                IterX++;
                            }
                        }
                    }
                }

                IterY = MinMaxCoors[0];
            }

            // With the default BinSumCount of 0, which is what the shown calls pass, an extra
            // blank row is appended only while the cursor is below 16. Its cells reach the
            // previous CurrColStartIndex, which is read here before it is updated below.
            if (BinSumCount + 16 > this.CurrRowStartIndex)
            {
                IRow BinSumRow = ws.CreateRow(this.CurrRowStartIndex++);

                for (int cIndex = 0; cIndex < this.CurrColStartIndex; cIndex++)
                {
                    BinSumRow.CreateCell(cIndex);
                }
            }
            
            // Records the right edge of the frame for the next helper.
            this.CurrColStartIndex = StartColumn + ColumnCount;
        }

        /// <summary>
        /// Fills the interior of a frame from one DataTable. Table cell (r, c) goes to sheet row
        /// StartRow + r and column StartColumn + c, with the source row and column indices mirrored
        /// for the corner codes that flip them, so the data matches the ruler numbering. Every
        /// target row and cell must already exist, since both are fetched with GetRow and GetCell;
        /// InitMapArea creates them when given counts two larger than the table.
        /// </summary>
        private void FlushMapData(XSSFWorkbook wb, XSSFSheet ws, int StartColumn, int StartRow, DataTable MapDataTable, Dictionary<ushort, ICellStyle> CellStyleDict)
        {
            // One shared blank style, white with dashed borders, for empty dies and for bins that
            // have no style.
            ICellStyle DummyCellStyle = CreateDummyCellStyle(wb);

            int MapTableColumnCount = MapDataTable.Columns.Count;
            int MapTableRowCount = MapDataTable.Rows.Count;

            for (int rIndex = 0, NpoiRowIndex = StartRow; rIndex < MapTableRowCount; rIndex++)
            {
                IRow currRow = ws.GetRow(NpoiRowIndex);       
                int NpoiColumnIndex = StartColumn;

                for (int cIndex = 0; cIndex < MapTableColumnCount; cIndex++)
                {
                    int mapRowIndex = rIndex, mapColumIndex = cIndex;
                    ICell currCell = currRow.GetCell(NpoiColumnIndex);
                    ushort currBin = 35535;
                    object objDataValue = MapDataTable.Rows[mapRowIndex][mapColumIndex];

                    // Codes 2 and 3 read table rows bottom-up: with 5 rows, sheet row StartRow
                    // takes table row 4. Codes 3 and 4 do the same for columns.
                    if (this.CurrOrigin == 2 || this.CurrOrigin == 3)
                        mapRowIndex = MapDataTable.Rows.Count - rIndex - 1;

                    if (this.CurrOrigin == 3 || this.CurrOrigin == 4)
                        mapColumIndex = MapDataTable.Columns.Count - cIndex - 1;

                    objDataValue = MapDataTable.Rows[mapRowIndex][mapColumIndex];

                    #region Select Cell Style
                    // Null or DBNull becomes 0xFFFF, which selects the blank style and leaves the
                    // cell without a value.
                    if (objDataValue == null || objDataValue == DBNull.Value)
                        currBin = 0xFFFF;
                    else
                    {
                        // The unboxing cast succeeds only when the table value is a boxed ushort.
                        // Any other type throws, the exception is swallowed, and currBin keeps its
                        // starting value.
                        try
                        {
                            currBin = (ushort)objDataValue;
                        }
                        catch (Exception oops)
                        {
                            string s = oops.ToString();
                        }
                    }

                    if (currBin == 0xFFFF)
                    {
                        currCell.CellStyle = DummyCellStyle;
                    }
                    else
                    {
                        if (this.MapType != MapTypes.Parametric)
                        {
                            currCell.SetCellValue(currBin);
                        }
                        // Bins with no key in the dictionary get the dashed blank style, but their
                        // number is still written for non-parametric maps.
                        if (CellStyleDict.ContainsKey(currBin))
                            currCell.CellStyle = CellStyleDict[currBin];
                        else
                            currCell.CellStyle = DummyCellStyle;
                    }
                    #endregion

                    NpoiColumnIndex++;
                }

                NpoiRowIndex++;
            }
        }
        /// <summary>
        /// Create empty cells, to make sure the areas do not coincident in one sheet.
        /// </summary>
        /// <param name="wb"></param>
        /// <param name="ws"></param>
        /// <param name="StartColumn"></param>
        /// <param name="StartRow"></param>
        /// <param name="ColumnCount"></param>
        /// <param name="RowCount"></param>
        private void CreateDummyCells(XSSFWorkbook wb, XSSFSheet ws, int StartColumn, int StartRow, int ColumnCount, int RowCount)
        {
            // Rows follow the same create-or-fetch rule as InitMapArea. A call at the cursor
            // therefore appends rows, while a call over existing rows only adds cells to them.
            for (int rIndex = StartRow; rIndex < RowCount + StartRow; rIndex++)
            {
                IRow currRow;
                if (rIndex >= this.CurrRowStartIndex)
                {
                    currRow = ws.CreateRow(rIndex);
                    this.CurrRowStartIndex = rIndex + 1;
                }
                else
                {
                    currRow = ws.GetRow(rIndex);
                }
                for (int cIndex = StartColumn; cIndex < ColumnCount + StartColumn; cIndex++)
                {
                    ICell currCell = currRow.CreateCell(cIndex);
                    
                    // Only columns past the previous right edge get the narrow width, so widths
                    // set earlier for wider columns are kept.
                    if (cIndex >= this.CurrColStartIndex)
                    {
                        ws.SetColumnWidth(cIndex, 256 * 3 + 128);
                    }
                }
            }


            this.CurrColStartIndex = StartColumn + ColumnCount;
        }


        #region CreateAreaHeader()
        /// <summary>
        /// Appends one new row at the cursor. MapTitle goes in the column just left of StartColumn,
        /// in bold text with no border, and blank cells fill out to the block's right edge.
        /// StartColumn must be at least 1, or no cell receives the title.
        /// </summary>
        private void CreateMapTitle(XSSFWorkbook wb, XSSFSheet ws, string MapTitle, int StartColumn, int ColumnCount)
        {
            ICellStyle currCellStyle = CreateInfoTextHeaderCellStyle(wb, true, false, IndexedColors.Black.Index, IndexedColors.White.Index);

            // This always creates a row, so it must run while the cursor is at the title position,
            // before InitMapArea fills the rows below.
            IRow currRow = ws.CreateRow(this.CurrRowStartIndex++);

            for (int cIndex = 0; cIndex < ColumnCount + StartColumn; cIndex++)
            {
                ICell currCell = currRow.CreateCell(cIndex);
                // Widths are set only on new columns from StartColumn onward, so the column
                // holding the title keeps its width.
                if (cIndex >= this.CurrColStartIndex)
                {
                    if (cIndex >= StartColumn)
                        ws.SetColumnWidth(cIndex, 256 * 3 + 128);
                }
                if (cIndex == StartColumn - 1)
                {
                    currCell.SetCellValue(MapTitle);
                    currCell.CellStyle = currCellStyle;
                }
            }

            this.CurrColStartIndex = StartColumn + ColumnCount;
        }
        #endregion


        /// <summary>
        /// Solid fill with the given palette index, centred 12-point text and thin borders. Each
        /// call creates a new style and font, so the dictionary builders make one per bin and every
        /// cell of that bin shares it.
        /// </summary>
        private ICellStyle CreateMapCellStyle(XSSFWorkbook wb, short CellColorIndex)
        {
            ICellStyle style = wb.CreateCellStyle();

            style.FillForegroundColor = CellColorIndex;
            style.FillPattern = FillPattern.SolidForeground;

            IFont currFont = wb.CreateFont();
            currFont.FontName = "Times New Roman";
            currFont.FontHeightInPoints = 12;
            style.SetFont(currFont);

            style.Alignment = HorizontalAlignment.Center;
            style.VerticalAlignment = VerticalAlignment.Center;

            style.BorderBottom = BorderStyle.Thin;
            style.BorderLeft = BorderStyle.Thin;
            style.BorderRight = BorderStyle.Thin;
            style.BorderTop = BorderStyle.Thin;
            return style;
        }

        /// <summary>
        /// White fill with dashed borders distinguishes empty or unstyled dies from coloured ones.
        /// </summary>
        private ICellStyle CreateDummyCellStyle(XSSFWorkbook wb)
        {
            ICellStyle style = wb.CreateCellStyle();

            style.FillForegroundColor = IndexedColors.White.Index;
            style.FillPattern = FillPattern.SolidForeground;

            IFont currFont = wb.CreateFont();
            currFont.FontName = "Times New Roman";
            currFont.FontHeightInPoints = 12;
            style.SetFont(currFont);

            style.Alignment = HorizontalAlignment.Center;
            style.VerticalAlignment = VerticalAlignment.Center;

            style.BorderBottom = BorderStyle.Dashed;
            style.BorderLeft = BorderStyle.Dashed;
            style.BorderRight = BorderStyle.Dashed;
            style.BorderTop = BorderStyle.Dashed;
            return style;
        }



        /// <summary>
        /// Bordered, centred 10-point text; BlueColor switches the font to blue. Used for the label
        /// and value cells on the summary sheet.
        /// </summary>
        private ICellStyle CreateInfoTextCellStyle(XSSFWorkbook wb, bool Bold, bool BlueColor = false)
        {
            ICellStyle style = wb.CreateCellStyle();
            style.Alignment = HorizontalAlignment.Center;
            IFont currFont = wb.CreateFont();
            currFont.FontName = "Times New Roman";
            currFont.FontHeightInPoints = 10;
            currFont.IsBold = Bold;
            if (BlueColor)
                currFont.Color = IndexedColors.Blue.Index;

            style.SetFont(currFont);

            style.VerticalAlignment = VerticalAlignment.Center;
            style.BorderBottom = BorderStyle.Thin;
            style.BorderLeft = BorderStyle.Thin;
            style.BorderRight = BorderStyle.Thin;
            style.BorderTop = BorderStyle.Thin;
            
            return style;
        }

        /// <summary>
        /// Calls that pass two colour indexes bind to this overload. The font colour changes only
        /// when TextColor is not black, and the fill only when BgColor is not white, so those two
        /// values leave the workbook defaults in place.
        /// </summary>
        private ICellStyle CreateInfoTextHeaderCellStyle(XSSFWorkbook wb, bool Bold, bool EnableBorder=true, short TextColor = 8, short BgColor = 9)
        {
            ICellStyle style = wb.CreateCellStyle();
            style.Alignment = HorizontalAlignment.Center;
            IFont currFont = wb.CreateFont();
            currFont.FontName = "Times New Roman";
            currFont.FontHeightInPoints = 10;
            currFont.IsBold = Bold;
            if (TextColor != IndexedColors.Black.Index)
                currFont.Color = TextColor;

            style.SetFont(currFont);

            style.VerticalAlignment = VerticalAlignment.Center;
            if (EnableBorder)
            {
                style.BorderBottom = BorderStyle.Thin;
                style.BorderLeft = BorderStyle.Thin;
                style.BorderRight = BorderStyle.Thin;
                style.BorderTop = BorderStyle.Thin;
            }
            if (BgColor != IndexedColors.White.Index)
            {
                style.FillForegroundColor = BgColor;
                style.FillPattern = FillPattern.SolidForeground;
            }

            return style;
        }

        /// <summary>
        /// Calls whose fourth argument is a bool, as in the summary table header, bind here.
        /// BlueColor sets a LightTurquoise font and BackgroundGreen a LightTurquoise fill, both
        /// with thin borders.
        /// </summary>
        private ICellStyle CreateInfoTextHeaderCellStyle(XSSFWorkbook wb, bool Bold, bool BlueColor = false, bool BackgroundGreen = true)
        {
            ICellStyle style = wb.CreateCellStyle();
            style.Alignment = HorizontalAlignment.Center;
            IFont currFont = wb.CreateFont();
            currFont.FontName = "Times New Roman";
            currFont.FontHeightInPoints = 10;
            currFont.IsBold = Bold;
            if (BlueColor)
                currFont.Color = IndexedColors.LightTurquoise.Index;
            style.SetFont(currFont);

            style.VerticalAlignment = VerticalAlignment.Center;
            style.BorderBottom = BorderStyle.Thin;
            style.BorderLeft = BorderStyle.Thin;
            style.BorderRight = BorderStyle.Thin;
            style.BorderTop = BorderStyle.Thin;
            if (BackgroundGreen)
            {
                style.FillForegroundColor = IndexedColors.LightTurquoise.Index;
                style.FillPattern = FillPattern.SolidForeground;
            }

            return style;
        }


        /// <summary>
        /// White 12-point text on black with no borders: the plain ruler look, before any tick mark
        /// font is applied.
        /// </summary>
        private ICellStyle CreateCoorCellStyle(XSSFWorkbook wb)
        {
            ICellStyle style = wb.CreateCellStyle();
            style.FillForegroundColor = IndexedColors.Black.Index;
            style.FillPattern = FillPattern.SolidForeground;

            IFont currFont = wb.CreateFont();
            currFont.FontName = "Times New Roman";
            currFont.FontHeightInPoints = 12;
            currFont.Color = IndexedColors.White.Index;
            style.SetFont(currFont);

            style.Alignment = HorizontalAlignment.Center;
            style.VerticalAlignment = VerticalAlignment.Center;
            
            return style;
        }


        /// <summary>
        /// Green fill marking the origin corner of the ruler.
        /// </summary>
        private ICellStyle CreateCoorOriginStyle(XSSFWorkbook wb)
        {
            ICellStyle style = wb.CreateCellStyle();
            style.FillForegroundColor = IndexedColors.Green.Index;
            style.FillPattern = FillPattern.SolidForeground;

            IFont currFont = wb.CreateFont();
            currFont.FontName = "Times New Roman";
            currFont.FontHeightInPoints = 12;
            style.SetFont(currFont);

            style.Alignment = HorizontalAlignment.Center;
            style.VerticalAlignment = VerticalAlignment.Center;

            return style;
        }


        /// <summary>
        /// Each key is cut to its low byte before use, so bins 257 and 1 share one entry. Pass bins
        /// get PassBinsColorIndex. A fail bin gets the fail colour at position styleDict.Count
        /// modulo 12, and the count includes pass entries: if pass bin 1 is seen first, the first
        /// fail bin gets LightOrange rather than Red.
        /// </summary>
        private Dictionary<ushort, ICellStyle> GetCellStyleDictionary(XSSFWorkbook wb, Dictionary<ushort, int> BinDataDict, List<ushort> PassBinList)
        {
            Dictionary<ushort, ICellStyle> styleDict = new Dictionary<ushort, ICellStyle>();

            foreach (ushort binNum in BinDataDict.Keys)
            {
                byte currFBin = (byte)binNum;
                if (!styleDict.Keys.Contains(currFBin))
                {
                    if (!PassBinList.Contains(currFBin))
                        styleDict.Add(currFBin, CreateMapCellStyle(wb, FailBinsColorIndex[styleDict.Count % FailBinsColorIndex.Length]));
                    else
                        styleDict.Add(currFBin, CreateMapCellStyle(wb, PassBinsColorIndex));
                }
            }
            return styleDict;
        }

        /// <summary>
        /// The colour follows the bin value itself rather than the order in which bins appear: bin
        /// 0 is DarkBlue and bin 11 is DarkRed. A key above 11 after the byte cut throws
        /// IndexOutOfRangeException.
        /// </summary>
        private Dictionary<ushort, ICellStyle> GetCellStyleDictionary_Para(XSSFWorkbook wb, Dictionary<ushort, string> BinDataDict)
        {
            Dictionary<ushort, ICellStyle> styleDict = new Dictionary<ushort, ICellStyle>();

            foreach (ushort paraBin in BinDataDict.Keys)
            {
                byte currPBin = (byte)paraBin;
                if (!styleDict.Keys.Contains(currPBin))
                {
                    styleDict.Add(currPBin, CreateMapCellStyle(wb, ParaColorIndex[currPBin]));
                }
            }
            return styleDict;
        }

        /// <summary>
        /// Builds one dictionary across all wafers. A bin keeps the style it got from the first
        /// wafer containing it, so it has one colour on every map in the file, and the key order of
        /// each wafer decides which fail colour a bin receives.
        /// </summary>
        private Dictionary<ushort, ICellStyle> GetCellStyleDictionary(XSSFWorkbook wb, List<Dictionary<ushort, int>> BinDataDictList, List<ushort> PassBinList)
        {
            Dictionary<ushort, ICellStyle> styleDict = new Dictionary<ushort, ICellStyle>();

            foreach (Dictionary<ushort, int> BinDataDict in BinDataDictList)
            {
                foreach (ushort binNum in BinDataDict.Keys)
                {
                    byte currFBin = (byte)binNum;
                    if (!styleDict.Keys.Contains(currFBin))
                    {
                        if (!PassBinList.Contains(currFBin))
                            styleDict.Add(currFBin, CreateMapCellStyle(wb, FailBinsColorIndex[styleDict.Count % FailBinsColorIndex.Length]));
                        else
                            styleDict.Add(currFBin, CreateMapCellStyle(wb, PassBinsColorIndex));
                    }
                }
            }
            return styleDict;
        }


        /// <summary>
        /// Table names in DataSet order. Index i matches MapDataSet.Tables[i], WaferInfoDictList[i]
        /// and BinDataDictList[i] in WriteLotWaferMap.
        /// </summary>
        List<string> GetWaferIdListFrom(DataSet MapDataSet)
        {
            List<string> l = new List<string>();

            foreach (DataTable dt in MapDataSet.Tables)
            {
                l.Add(dt.TableName);
            }
            return l;
        }


        /// <summary>
        /// Element 0 is the widest table's column count and element 1 the tallest table's row
        /// count, so every wafer gets a frame of the same size. Tables of 20 columns by 30 rows and
        /// 25 columns by 28 rows give {25, 30}; an empty DataSet gives {0, 0}.
        /// </summary>
        int[] GetMaxCoordinate(DataSet MapDataSet)
        {
            int[] MaxCoordinate = new int[2];

            foreach (DataTable dt in MapDataSet.Tables)
            {
                if (dt.Columns.Count > MaxCoordinate[0])
                    MaxCoordinate[0] = dt.Columns.Count;

                if (dt.Rows.Count > MaxCoordinate[1])
                    MaxCoordinate[1] = dt.Rows.Count;
            }

            return MaxCoordinate;
        }


        #region FlushLotBinSummaryInfo

        /// <summary>
        /// Fills the Bin Summary sheet in fixed positions. Three rows of lot fields span columns 0
        /// to 11 with merged value cells, two blank rows follow, then BinSumTable appears as a
        /// caption row, a bin name row, its data rows and a final totals row. Table columns 0 to 9
        /// are fixed fields and columns from 10 on are bins. A missing required key in LotInfoDict
        /// throws KeyNotFoundException, and a non-integer count makes uint.Parse throw.
        /// </summary>
        private void FlushLotBinInfo(XSSFWorkbook wb, XSSFSheet ws, Dictionary<string, string> LotInfoDict, DataTable BinSumTable, Dictionary<ushort, string> BinNameDict)
        {
            #region Init Cell Style

            ICellStyle CellStyleBold = CreateInfoTextCellStyle(wb, true, false);
            ICellStyle CellStyleNoBold = CreateInfoTextCellStyle(wb, false, false);
            ICellStyle CellStyleBlue = CreateInfoTextCellStyle(wb, false, true);
            ICellStyle CellStyleHeader = CreateInfoTextHeaderCellStyle(wb, true, false, true);
            // Red text on yellow for the table's last row.
            ICellStyle CellStyleBinSumYield = CreateInfoTextHeaderCellStyle(wb, true, true, IndexedColors.Red.Index, IndexedColors.Yellow.Index);
            ICellStyle dataFormatCellStyle = CreateInfoTextCellStyle(wb, false, false);
            // Two-decimal number format for the yield column, so 93.456 shows as 93.46.
            dataFormatCellStyle.DataFormat = wb.CreateDataFormat().GetFormat("0.00");
            #endregion


            int currDataRowIndexy = 0;

            // At least 12 columns are created because the three lot rows reach column 11 however
            // narrow BinSumTable is.
            int BinSumTableMaxColumn = 12;
            if (BinSumTable.Columns.Count > 12)
                BinSumTableMaxColumn = BinSumTable.Columns.Count;


            #region Create rows and colunms
            int NpoiRowIndex = 0;
            int NpoiColumnIndex = 0;

            // Rows 0 to 2 hold the lot fields.
            for (int i = 0; i < 3; i++)
            {
                IRow currRow = ws.CreateRow(i);

                for (int cIndex = 0; cIndex < BinSumTableMaxColumn; cIndex++)
                {
                    currRow.CreateCell(cIndex);
                }
            }

            // Widths are in 1/256 of a character: column 0 is 16 characters wide and column 6 is
            // 30.
            ws.SetColumnWidth(0, 256 * 16);
            ws.SetColumnWidth(3, 256 * 12);
            ws.SetColumnWidth(4, 256 * 14);
            ws.SetColumnWidth(5, 256 * 14);
            ws.SetColumnWidth(6, 256 * 30);
            #endregion


            // Row 0 layout: Customer label (0-1 merged), an empty blue value (2-3), Device Name
            // (4) with PART_TYP (5-6), Process (7-8) with the process id (9-11).
            IRow currRow_Npoi = ws.GetRow(NpoiRowIndex);
            currDataRowIndexy++;
            ICell currCell_Npoi = currRow_Npoi.GetCell(NpoiColumnIndex);
            #region Create info table
            currCell_Npoi.CellStyle = CellStyleBold;
            currCell_Npoi.SetCellValue("Customer");
            currCell_Npoi = currRow_Npoi.GetCell(NpoiColumnIndex + 1);
            currCell_Npoi.CellStyle = CellStyleBold;
            ws.AddMergedRegion(new CellRangeAddress(NpoiRowIndex, NpoiRowIndex, NpoiColumnIndex, NpoiColumnIndex + 1));
            NpoiColumnIndex += 1;
            
            NpoiColumnIndex += 1;
            currCell_Npoi = currRow_Npoi.GetCell(NpoiColumnIndex);
            currCell_Npoi.CellStyle = CellStyleBlue;
            currCell_Npoi = currRow_Npoi.GetCell(NpoiColumnIndex + 1);
            currCell_Npoi.CellStyle = CellStyleBlue;
            ws.AddMergedRegion(new CellRangeAddress(NpoiRowIndex, NpoiRowIndex, NpoiColumnIndex, NpoiColumnIndex + 1));
            NpoiColumnIndex += 1;

            NpoiColumnIndex += 1;
            currCell_Npoi = currRow_Npoi.GetCell(NpoiColumnIndex);
            currCell_Npoi.CellStyle = CellStyleBold;
            currCell_Npoi.SetCellValue("Device Name");
            NpoiColumnIndex += 1;
            currCell_Npoi = currRow_Npoi.GetCell(NpoiColumnIndex);
            currCell_Npoi.CellStyle = CellStyleBlue;
            currCell_Npoi.SetCellValue(LotInfoDict["PART_TYP"]);
            currCell_Npoi = currRow_Npoi.GetCell(NpoiColumnIndex + 1);
            currCell_Npoi.CellStyle = CellStyleBlue;
            ws.AddMergedRegion(new CellRangeAddress(NpoiRowIndex, NpoiRowIndex, NpoiColumnIndex, NpoiColumnIndex + 1));
            NpoiColumnIndex += 1;

            NpoiColumnIndex += 1;
            currCell_Npoi = currRow_Npoi.GetCell(NpoiColumnIndex);
            currCell_Npoi.CellStyle = CellStyleBold;
            currCell_Npoi.SetCellValue("Process");
            currCell_Npoi = currRow_Npoi.GetCell(NpoiColumnIndex + 1);
            currCell_Npoi.CellStyle = CellStyleBold;
            ws.AddMergedRegion(new CellRangeAddress(NpoiRowIndex, NpoiRowIndex, NpoiColumnIndex, NpoiColumnIndex + 1));
            NpoiColumnIndex += 1;
            NpoiColumnIndex += 1;
            currCell_Npoi = currRow_Npoi.GetCell(NpoiColumnIndex);
            currCell_Npoi.CellStyle = CellStyleBlue;
            // The process id is the third underscore-separated field of JOB_NAM: "A_B_C_D" gives
            // "C", and fewer than three fields leave it empty.
            string[] args = LotInfoDict["JOB_NAM"].Split('_');
            string s_LotInfoDict_PROC_ID = "";
            if (args.Length > 2)
                s_LotInfoDict_PROC_ID = args[2];
            currCell_Npoi.SetCellValue(s_LotInfoDict_PROC_ID);
            currCell_Npoi = currRow_Npoi.GetCell(NpoiColumnIndex + 1);
            currCell_Npoi.CellStyle = CellStyleBlue;
            currCell_Npoi = currRow_Npoi.GetCell(NpoiColumnIndex + 2);
            currCell_Npoi.CellStyle = CellStyleBlue;
            ws.AddMergedRegion(new CellRangeAddress(NpoiRowIndex, NpoiRowIndex, NpoiColumnIndex, NpoiColumnIndex + 2));
            NpoiColumnIndex += 2;

            // Row 1 layout: Test Program with JOB_NAM (0-3), Lot No. with LOT_ID (4-6), Total pcs
            // with TotalPcs (7-8), Test Date with START_T (9-11).
            currRow_Npoi = ws.GetRow(++NpoiRowIndex);
            currDataRowIndexy++;
            NpoiColumnIndex = 0;
            currCell_Npoi = currRow_Npoi.GetCell(NpoiColumnIndex);
            currCell_Npoi.CellStyle = CellStyleBold;
            currCell_Npoi.SetCellValue("Test Program");
            currCell_Npoi = currRow_Npoi.GetCell(NpoiColumnIndex + 1);
            currCell_Npoi.CellStyle = CellStyleBold;
            ws.AddMergedRegion(new CellRangeAddress(NpoiRowIndex, NpoiRowIndex, NpoiColumnIndex, NpoiColumnIndex + 1));
            NpoiColumnIndex += 1;
            NpoiColumnIndex += 1;
            currCell_Npoi = currRow_Npoi.GetCell(NpoiColumnIndex);
            currCell_Npoi.CellStyle = CellStyleBlue;
            currCell_Npoi.SetCellValue(LotInfoDict["JOB_NAM"]);
            currCell_Npoi = currRow_Npoi.GetCell(NpoiColumnIndex + 1);
            currCell_Npoi.CellStyle = CellStyleBlue;
            ws.AddMergedRegion(new CellRangeAddress(NpoiRowIndex, NpoiRowIndex, NpoiColumnIndex, NpoiColumnIndex + 1));
            NpoiColumnIndex += 1;

            NpoiColumnIndex += 1;
            currCell_Npoi = currRow_Npoi.GetCell(NpoiColumnIndex);
            currCell_Npoi.CellStyle = CellStyleBold;
            currCell_Npoi.SetCellValue("Lot No.");
            NpoiColumnIndex += 1;
            currCell_Npoi = currRow_Npoi.GetCell(NpoiColumnIndex);
            currCell_Npoi.CellStyle = CellStyleBlue;
            currCell_Npoi.SetCellValue(LotInfoDict["LOT_ID"]);
            currCell_Npoi = currRow_Npoi.GetCell(NpoiColumnIndex + 1);
            currCell_Npoi.CellStyle = CellStyleBlue;
            ws.AddMergedRegion(new CellRangeAddress(NpoiRowIndex, NpoiRowIndex, NpoiColumnIndex, NpoiColumnIndex + 1));
            NpoiColumnIndex += 1;

            NpoiColumnIndex += 1;
            currCell_Npoi = currRow_Npoi.GetCell(NpoiColumnIndex);
            currCell_Npoi.CellStyle = CellStyleBold;
            currCell_Npoi.SetCellValue("Total pcs");
            NpoiColumnIndex += 1;
            currCell_Npoi = currRow_Npoi.GetCell(NpoiColumnIndex);
            currCell_Npoi.CellStyle = CellStyleBlue;
            currCell_Npoi.SetCellValue(uint.Parse(LotInfoDict["TotalPcs"]));
            NpoiColumnIndex += 1;
            currCell_Npoi = currRow_Npoi.GetCell(NpoiColumnIndex);
            currCell_Npoi.CellStyle = CellStyleBold;
            currCell_Npoi.SetCellValue("Test Date");
            NpoiColumnIndex += 1;
            currCell_Npoi = currRow_Npoi.GetCell(NpoiColumnIndex);
            currCell_Npoi.CellStyle = CellStyleBlue;
            // START_T is the only optional key in this block; without it the date shows N/A.
            if (LotInfoDict.ContainsKey("START_T"))
                currCell_Npoi.SetCellValue(LotInfoDict["START_T"]);
            else
                currCell_Npoi.SetCellValue("N/A");

            currCell_Npoi = currRow_Npoi.GetCell(NpoiColumnIndex + 1);
            currCell_Npoi.CellStyle = CellStyleBlue;
            ws.AddMergedRegion(new CellRangeAddress(NpoiRowIndex, NpoiRowIndex, NpoiColumnIndex, NpoiColumnIndex + 1));
            NpoiColumnIndex += 1;

            // Row 2 layout: Total Tested (0-3), Pass Dice (4-6), Yield% with AvgYield (7-8), Fail
            // Dice with TotalFail (9-11).
            currRow_Npoi = ws.GetRow(++NpoiRowIndex);
            currDataRowIndexy++;
            NpoiColumnIndex = 0;
            currCell_Npoi = currRow_Npoi.GetCell(NpoiColumnIndex);
            currCell_Npoi.CellStyle = CellStyleBold;
            currCell_Npoi.SetCellValue("Total Tested");
            currCell_Npoi = currRow_Npoi.GetCell(NpoiColumnIndex + 1);
            currCell_Npoi.CellStyle = CellStyleBold;
            ws.AddMergedRegion(new CellRangeAddress(NpoiRowIndex, NpoiRowIndex, NpoiColumnIndex, NpoiColumnIndex + 1));
            NpoiColumnIndex += 1;
            NpoiColumnIndex += 1;
            currCell_Npoi = currRow_Npoi.GetCell(NpoiColumnIndex);
            currCell_Npoi.CellStyle = CellStyleBlue;
            currCell_Npoi.SetCellValue(uint.Parse(LotInfoDict["TotalTested"]));
            currCell_Npoi = currRow_Npoi.GetCell(NpoiColumnIndex + 1);
            currCell_Npoi.CellStyle = CellStyleBlue;
            ws.AddMergedRegion(new CellRangeAddress(NpoiRowIndex, NpoiRowIndex, NpoiColumnIndex, NpoiColumnIndex + 1));
            NpoiColumnIndex += 1;

            NpoiColumnIndex += 1;
            currCell_Npoi = currRow_Npoi.GetCell(NpoiColumnIndex);
            currCell_Npoi.CellStyle = CellStyleBold;
            currCell_Npoi.SetCellValue("Pass Dice");
            NpoiColumnIndex += 1;
            currCell_Npoi = currRow_Npoi.GetCell(NpoiColumnIndex);
            currCell_Npoi.CellStyle = CellStyleBlue;
            currCell_Npoi.SetCellValue(uint.Parse(LotInfoDict["TotalPass"]));
            currCell_Npoi = currRow_Npoi.GetCell(NpoiColumnIndex + 1);
            currCell_Npoi.CellStyle = CellStyleBlue;
            ws.AddMergedRegion(new CellRangeAddress(NpoiRowIndex, NpoiRowIndex, NpoiColumnIndex, NpoiColumnIndex + 1));
            NpoiColumnIndex += 1;

            NpoiColumnIndex += 1;
            currCell_Npoi = currRow_Npoi.GetCell(NpoiColumnIndex);
            currCell_Npoi.CellStyle = CellStyleBold;
            currCell_Npoi.SetCellValue("Yield%");
            NpoiColumnIndex += 1;
            currCell_Npoi = currRow_Npoi.GetCell(NpoiColumnIndex);
            currCell_Npoi.CellStyle = CellStyleBlue;
            // AvgYield is written as its string, not parsed, so it keeps the caller's formatting.
            currCell_Npoi.SetCellValue(LotInfoDict["AvgYield"]);

            NpoiColumnIndex += 1;
            currCell_Npoi = currRow_Npoi.GetCell(NpoiColumnIndex);
            currCell_Npoi.CellStyle = CellStyleBold;
            currCell_Npoi.SetCellValue("Fail Dice");
            NpoiColumnIndex += 1;
            currCell_Npoi = currRow_Npoi.GetCell(NpoiColumnIndex);
            currCell_Npoi.CellStyle = CellStyleBlue;
            currCell_Npoi.SetCellType(CellType.Numeric);
            currCell_Npoi.SetCellValue(uint.Parse(LotInfoDict["TotalFail"]));
            currCell_Npoi = currRow_Npoi.GetCell(NpoiColumnIndex + 1);
            currCell_Npoi.CellStyle = CellStyleBlue;
            ws.AddMergedRegion(new CellRangeAddress(NpoiRowIndex, NpoiRowIndex, NpoiColumnIndex, NpoiColumnIndex + 1));
            NpoiColumnIndex += 1;

            ////////////////////////////////////////////////////////
            // Moving to "Bin Summary" part
            ////////////////////////////////////////////////////////
            currRow_Npoi = ws.CreateRow(++NpoiRowIndex);
            // Rows 3 and 4 stay as blank separators. Row 5 is created here and again by the loop
            // below, which starts at the current index.
            currRow_Npoi = ws.CreateRow(++NpoiRowIndex);
            currRow_Npoi = ws.CreateRow(++NpoiRowIndex);
            currDataRowIndexy += 3;
            // Allocates max(columns, rows) + 2 rows from row 5, each with BinSumTableMaxColumn
            // cells. The table needs Rows.Count + 2 rows (caption, names, data rows and totals),
            // which this count always covers: 14 columns and 6 rows allocate 16 rows, of which 8
            // are used.
            for (int i = NpoiRowIndex; i < NpoiRowIndex + Math.Max(BinSumTable.Columns.Count, BinSumTable.Rows.Count) + 2; i++)
            {
                currRow_Npoi = ws.CreateRow(i);

                for (int cIndex = 0; cIndex < BinSumTableMaxColumn; cIndex++)
                {
                    currRow_Npoi.CreateCell(cIndex);
                }
            }

            NpoiColumnIndex = 0;
            currRow_Npoi = ws.GetRow(NpoiRowIndex++);
            currDataRowIndexy++;
            // Caption row. Columns 0 to 9 get fixed captions whatever their names, and each later
            // column shows its bin number, so a column named Bin12 shows 12 as a number. A later
            // column whose name does not reduce to a number makes UInt16.Parse throw.
            for (int b_field_index = 0; b_field_index < BinSumTable.Columns.Count; b_field_index++)
            {
                currCell_Npoi = currRow_Npoi.GetCell(NpoiColumnIndex++);
                currCell_Npoi.CellStyle = CellStyleHeader;
                if (b_field_index >= 10)
                {
                    currCell_Npoi.SetCellValue(UInt16.Parse(BinSumTable.Columns[b_field_index].ColumnName.Replace("Bin", "")));
                }
                else
                {
                    switch (b_field_index)
                    {
                        case 0: currCell_Npoi.SetCellValue("LotID"); break;
                        case 1: currCell_Npoi.SetCellValue("WaferID"); break;
                        case 2: currCell_Npoi.SetCellValue("Tester"); break;
                        case 3: currCell_Npoi.SetCellValue("Probe card no."); break;
                        case 4: currCell_Npoi.SetCellValue("Start Time"); break;
                        case 5: currCell_Npoi.SetCellValue("End Time"); break;
                        case 6: currCell_Npoi.SetCellValue("Test Program"); break;
                        case 7: currCell_Npoi.SetCellValue("Test Code"); break;
                        case 8: currCell_Npoi.SetCellValue("Total"); break;
                        case 9: currCell_Npoi.SetCellValue("Yield(%)"); break;

                        default: currCell_Npoi.SetCellValue(BinSumTable.Columns[b_field_index].ColumnName); break;
                    }
                }
            }

            if (BinSumTable.Columns.Count > BinSumTableMaxColumn)
            {
                BinSumTableMaxColumn = BinSumTable.Columns.Count - 1;
            }

            // Bin name row under the captions. Bin columns take their text from BinNameDict, other
            // cells keep only the header style, and a column whose name is blank after removing
            // Bin is skipped.
            currRow_Npoi = ws.GetRow(NpoiRowIndex++);
            NpoiColumnIndex = 0;
            for (; NpoiColumnIndex < BinSumTable.Columns.Count; NpoiColumnIndex++)
            {
                currCell_Npoi = currRow_Npoi.GetCell(NpoiColumnIndex);
                currCell_Npoi.CellStyle = CellStyleHeader;

                if (NpoiColumnIndex >= 10)
                {
                    string currBinNumStr = BinSumTable.Columns[NpoiColumnIndex].ColumnName.Replace("Bin", "").Trim();
                    if (!string.IsNullOrEmpty(currBinNumStr))
                    {
                        ushort currBinNum = UInt16.Parse(currBinNumStr);
                        if (BinNameDict.ContainsKey(currBinNum))
                            currCell_Npoi.SetCellValue(BinNameDict[currBinNum]);
                    }
                }
            }

            // Every table row except the last is data, and empty values become 0 before parsing.
            // Column 9 is written as a float with two decimals, column 8 as an int and bin columns
            // as uint. Columns 0 to 7 take the original text, so an empty value stays empty there.
            // A non-numeric value in column 8 or later throws.
            for (int dataRowIndex = 0; dataRowIndex < BinSumTable.Rows.Count - 1; dataRowIndex++)
            {
                currRow_Npoi = ws.GetRow(NpoiRowIndex);
                currDataRowIndexy++;
                NpoiColumnIndex = 0;
                for (int dataColumnIndex = 0; dataColumnIndex < BinSumTable.Columns.Count; dataColumnIndex++)
                {
                    currCell_Npoi = currRow_Npoi.GetCell(NpoiColumnIndex);
                    currCell_Npoi.CellStyle = CellStyleNoBold;
                    string currDataValue = BinSumTable.Rows[dataRowIndex][dataColumnIndex].ToString();
                    if (string.IsNullOrEmpty(currDataValue))
                        currDataValue = "0";

                    if (dataColumnIndex == 9)
                    {
                        currCell_Npoi.CellStyle = dataFormatCellStyle;
                        currCell_Npoi.SetCellValue((float.Parse(currDataValue)));
                    }
                    else if (dataColumnIndex == 8)
                        currCell_Npoi.SetCellValue((int.Parse(currDataValue)));
                    else if (dataColumnIndex >= 10)
                        currCell_Npoi.SetCellValue((uint.Parse(currDataValue)));
                    else
                        currCell_Npoi.SetCellValue(BinSumTable.Rows[dataRowIndex][dataColumnIndex].ToString());

                    NpoiColumnIndex++;
                }

                NpoiRowIndex++;
            }
            // The last table row is the totals line: every column, bins included, is written as
            // text in red on yellow. With no table rows lastRowIndex is -1, and reading that row
            // throws.
            currRow_Npoi = ws.GetRow(NpoiRowIndex);
            for (NpoiColumnIndex = 0; NpoiColumnIndex < BinSumTable.Columns.Count; NpoiColumnIndex++)
            {
                int lastRowIndex = BinSumTable.Rows.Count - 1;
                currCell_Npoi = currRow_Npoi.GetCell(NpoiColumnIndex);
                currCell_Npoi.CellStyle = CellStyleBinSumYield;
                currCell_Npoi.SetCellValue(BinSumTable.Rows[lastRowIndex][NpoiColumnIndex].ToString());
            }
            NpoiRowIndex++;
            #endregion
        }

        #endregion

        /// <summary>
        /// Writes the per-wafer panel into columns 0 to 2, starting two rows below StartRowIndex.
        /// With S = StartRowIndex + 2, the Device Info caption sits on S, its eleven fields on S+1
        /// to S+11, Test Summary on S+13 and the Category header on S+14. Bin rows follow from
        /// S+15, one for each bin with a non-zero count.
        /// </summary>
        private void FlushWaferInfo_BinSum(XSSFWorkbook wb, XSSFSheet ws,int StartRowIndex, Dictionary<string, string> LotInfoDict, Dictionary<string, string> WaferInfoDict, Dictionary<ushort, int> BinSumDict, Dictionary<ushort, string> BinNameDict)
        {
            #region Init CellStyle
            // The header style has no border and no fill. The value styles differ only in bold,
            // border and fill: orange for Total Tested, lime for Pass, light orange for Fail.
            ICellStyle CellStyleHeader = CreateInfoTextHeaderCellStyle(wb, true, false, IndexedColors.Blue.Index, IndexedColors.White.Index);
            CellStyleHeader.Alignment = HorizontalAlignment.Left;

            ICellStyle CellStyleHeaderBlue = CreateInfoTextHeaderCellStyle(wb, true, true, IndexedColors.Blue.Index, IndexedColors.White.Index);
            CellStyleHeaderBlue.Alignment = HorizontalAlignment.Left;

            ICellStyle CellStyleHeaderBlue2 = CreateInfoTextHeaderCellStyle(wb, true, true, IndexedColors.Black.Index, IndexedColors.White.Index);
            CellStyleHeaderBlue2.Alignment = HorizontalAlignment.Left;

            ICellStyle CellStyleBlue = CreateInfoTextHeaderCellStyle(wb, false, true, IndexedColors.Black.Index, IndexedColors.White.Index);

            ICellStyle CellStyleBlue_ = CreateInfoTextHeaderCellStyle(wb, false, true, IndexedColors.Blue.Index, IndexedColors.White.Index);
            ICellStyle CellStyleBlue_2 = CreateInfoTextHeaderCellStyle(wb, false, true, IndexedColors.Blue.Index, IndexedColors.Orange.Index);
            ICellStyle CellStyleBlue_3 = CreateInfoTextHeaderCellStyle(wb, false, true, IndexedColors.Blue.Index, IndexedColors.Lime.Index);
            ICellStyle CellStyleBlue_4 = CreateInfoTextHeaderCellStyle(wb, false, true, IndexedColors.Blue.Index, IndexedColors.LightOrange.Index);

            #endregion
            
            #region Create Wafer Info

            IRow currRow;

            #region Create Device Info

            StartRowIndex+=2;

            // The device info and summary headers take 15 rows. Rows the map frame does not reach
            // are created with cells 0 to 2, and the row cursor moves past them.
            for (int i = StartRowIndex; i < StartRowIndex + 15; i++)
            {
                if (ws.GetRow(i) == null)
                {
                    IRow infoRow = ws.CreateRow(i);
                    CurrRowStartIndex = Math.Max(CurrRowStartIndex, i + 1);
                    for (int c = 0; c < 3; c++)
                    {
                        infoRow.CreateCell(c);
                    }
                }
            }

            // Each value row merges columns 1 and 2. The merge uses StartRowIndex - 1 because the
            // GetRow call has already advanced the index.
            currRow = ws.GetRow(StartRowIndex++);
            ICell currCell = currRow.GetCell(0);
            currCell.CellStyle = CellStyleHeader;
            currCell.SetCellValue("Device Info:");

            currRow = ws.GetRow(StartRowIndex++);
            currCell = currRow.GetCell(0);
            currCell.CellStyle = CellStyleHeaderBlue;
            currCell.SetCellValue("DeviceName");
            currCell = currRow.GetCell(1);
            currCell.CellStyle = CellStyleBlue_;
            // PART_TYP, JOB_NAM, LOT_ID, WAFER_ID, Total and Good are required keys. WAFER_SIZ,
            // WF_FLAT, START_T and FINISH_T fall back to blank text.
            currCell.SetCellValue(LotInfoDict["PART_TYP"]);
            currCell = currRow.GetCell(2);
            currCell.CellStyle = CellStyleBlue_;
            ws.AddMergedRegion(new CellRangeAddress(StartRowIndex - 1, StartRowIndex - 1, 1, 2));


            currRow = ws.GetRow(StartRowIndex++);
            currCell = currRow.GetCell(0);
            currCell.CellStyle = CellStyleHeaderBlue2;
            currCell.SetCellValue("TestProgram");
            currCell = currRow.GetCell(1);
            currCell.CellStyle = CellStyleBlue_;
            currCell.SetCellValue(LotInfoDict["JOB_NAM"]);
            currCell = currRow.GetCell(2);
            currCell.CellStyle = CellStyleBlue_;
            ws.AddMergedRegion(new CellRangeAddress(StartRowIndex - 1, StartRowIndex - 1, 1, 2));

            currRow = ws.GetRow(StartRowIndex++);
            currCell = currRow.GetCell(0);
            currCell.CellStyle = CellStyleHeaderBlue2;
            currCell.SetCellValue("FAB_LOT");
            currCell = currRow.GetCell(1);
            currCell.CellStyle = CellStyleBlue_;
            currCell.SetCellValue(LotInfoDict["LOT_ID"]);
            currCell = currRow.GetCell(2);
            currCell.CellStyle = CellStyleBlue_;
            ws.AddMergedRegion(new CellRangeAddress(StartRowIndex - 1, StartRowIndex - 1, 1, 2));

            currRow = ws.GetRow(StartRowIndex++);
            currCell = currRow.GetCell(0);
            currCell.CellStyle = CellStyleHeaderBlue2;
            currCell.SetCellValue("Wafer Nr.");
            currCell = currRow.GetCell(1);
            currCell.CellStyle = CellStyleBlue_;
            currCell.SetCellValue(WaferInfoDict["WAFER_ID"]);
            currCell = currRow.GetCell(2);
            currCell.CellStyle = CellStyleBlue_;
            ws.AddMergedRegion(new CellRangeAddress(StartRowIndex - 1, StartRowIndex - 1, 1, 2));

            currRow = ws.GetRow(StartRowIndex++);
            currCell = currRow.GetCell(0);
            currCell.CellStyle = CellStyleHeaderBlue2;
            currCell.SetCellValue("Wafer Size");
            currCell = currRow.GetCell(1);
            currCell.CellStyle = CellStyleBlue_;
            if (WaferInfoDict.ContainsKey("WAFER_SIZ"))
                currCell.SetCellValue(WaferInfoDict["WAFER_SIZ"]);
            else
                currCell.SetCellValue("");

            currCell = currRow.GetCell(2);
            currCell.CellStyle = CellStyleBlue_;
            ws.AddMergedRegion(new CellRangeAddress(StartRowIndex - 1, StartRowIndex - 1, 1, 2));

            // Wafer FLAT
            string wf_flat = "D";
            // Both branches overwrite the initial "D", so a missing or blank WF_FLAT shows as one
            // space.
            if (WaferInfoDict.ContainsKey("WF_FLAT") && !string.IsNullOrEmpty(WaferInfoDict["WF_FLAT"].Trim()))
                wf_flat = WaferInfoDict["WF_FLAT"].Trim();
            else
                wf_flat = " ";
            currRow = ws.GetRow(StartRowIndex++);
            currCell = currRow.GetCell(0);
            currCell.CellStyle = CellStyleHeaderBlue2;
            currCell.SetCellValue("Wafer Flat");
            currCell = currRow.GetCell(1);
            currCell.CellStyle = CellStyleBlue_;
            currCell.SetCellValue(wf_flat);
            currCell = currRow.GetCell(2);
            currCell.CellStyle = CellStyleBlue_;
            ws.AddMergedRegion(new CellRangeAddress(StartRowIndex - 1, StartRowIndex - 1, 1, 2));

            currRow = ws.GetRow(StartRowIndex++);
            currCell = currRow.GetCell(0);
            currCell.CellStyle = CellStyleHeaderBlue2;
            currCell.SetCellValue("Test Start Time");
            currCell = currRow.GetCell(1);
            currCell.CellStyle = CellStyleBlue_;
            if (WaferInfoDict.ContainsKey("START_T") && !string.IsNullOrEmpty(WaferInfoDict["START_T"].Trim()))
                currCell.SetCellValue(WaferInfoDict["START_T"]);
            else
                currCell.SetCellValue("");
            currCell = currRow.GetCell(2);
            currCell.CellStyle = CellStyleBlue_;
            ws.AddMergedRegion(new CellRangeAddress(StartRowIndex - 1, StartRowIndex - 1, 1, 2));

            currRow = ws.GetRow(StartRowIndex++);
            currCell = currRow.GetCell(0);
            currCell.CellStyle = CellStyleHeaderBlue2;
            currCell.SetCellValue("Test Finish Time");
            currCell = currRow.GetCell(1);
            currCell.CellStyle = CellStyleBlue_;
            if (WaferInfoDict.ContainsKey("FINISH_T") && !string.IsNullOrEmpty(WaferInfoDict["FINISH_T"].Trim()))
                currCell.SetCellValue(WaferInfoDict["FINISH_T"]);
            else
                currCell.SetCellValue("");
            currCell = currRow.GetCell(2);
            currCell.CellStyle = CellStyleBlue_;
            ws.AddMergedRegion(new CellRangeAddress(StartRowIndex - 1, StartRowIndex - 1, 1, 2));

            currRow = ws.GetRow(StartRowIndex++);
            currCell = currRow.GetCell(0);
            currCell.CellStyle = CellStyleHeaderBlue2;
            currCell.SetCellValue("Total Tested");
            currCell = currRow.GetCell(1);
            currCell.CellStyle = CellStyleBlue_2;
            currCell.SetCellValue(int.Parse(WaferInfoDict["Total"]));
            currCell = currRow.GetCell(2);
            currCell.CellStyle = CellStyleBlue_2;
            ws.AddMergedRegion(new CellRangeAddress(StartRowIndex - 1, StartRowIndex - 1, 1, 2));

            currRow = ws.GetRow(StartRowIndex++);
            currCell = currRow.GetCell(0);
            currCell.CellStyle = CellStyleHeaderBlue2;
            currCell.SetCellValue("Pass");
            currCell = currRow.GetCell(1);
            currCell.CellStyle = CellStyleBlue_3;
            currCell.SetCellValue(int.Parse(WaferInfoDict["Good"]));
            currCell = currRow.GetCell(2);
            currCell.CellStyle = CellStyleBlue_3;
            ws.AddMergedRegion(new CellRangeAddress(StartRowIndex - 1, StartRowIndex - 1, 1, 2));

            currRow = ws.GetRow(StartRowIndex++);
            currCell = currRow.GetCell(0);
            currCell.CellStyle = CellStyleHeaderBlue2;
            currCell.SetCellValue("Fail");
            currCell = currRow.GetCell(1);
            currCell.CellStyle = CellStyleBlue_4;
            // Fail is derived rather than read: Total minus Good, so 1200 and 1150 give 50.
            currCell.SetCellValue(int.Parse(WaferInfoDict["Total"]) - int.Parse(WaferInfoDict["Good"]));
            currCell = currRow.GetCell(2);
            currCell.CellStyle = CellStyleBlue_4;
            ws.AddMergedRegion(new CellRangeAddress(StartRowIndex - 1, StartRowIndex - 1, 1, 2));

            #endregion


            #region Create Test summary
            // Leaves one blank row between the Device Info block and the Test Summary block.
            StartRowIndex++;
            currRow = ws.GetRow(StartRowIndex++);
            currCell = currRow.GetCell(0);
            currCell.CellStyle = CellStyleHeader;
            currCell.SetCellValue("Test Summary:");

            currRow = ws.GetRow(StartRowIndex++);
            currCell = currRow.GetCell(0);
            currCell.CellStyle = CellStyleHeaderBlue2;
            currCell.SetCellValue("Category");
            currCell = currRow.GetCell(1);
            currCell.CellStyle = CellStyleHeaderBlue2;
            currCell.SetCellValue("Qty");
            currCell = currRow.GetCell(2);
            currCell.CellStyle = CellStyleHeaderBlue2;
            currCell.SetCellValue("Yield%");


            // Bins are listed in ascending number order, whatever the dictionary order.
            List<ushort> SortedBinNumList = BinSumDict.Keys.ToList<ushort>();
            SortedBinNumList.Sort();

            int TotalTested = int.Parse(WaferInfoDict["Total"]);
            foreach (ushort BinNum in SortedBinNumList)
            {
                string Category = BinNum.ToString();
                int BinNumXCount = 0;
                if (BinSumDict.ContainsKey(BinNum))
                {
                    BinNumXCount = BinSumDict[BinNum];
                }

                // Bins with a zero count get no row.
                if (BinNumXCount > 0)
                {
                    if (BinNameDict.ContainsKey(BinNum))
                    {
                        Category = Category + " " + BinNameDict[BinNum];
                    }

                    // Bin rows start just past the 15 rows prepared above. They land on existing
                    // map rows when the frame is tall enough; otherwise the missing row is created
                    // here with cells 0 to 2 and the cursor advances.
                    currRow = ws.GetRow(StartRowIndex++);
                    if (currRow == null)
                    {
                        // 20131202 Bug fix
                        currRow = ws.CreateRow(StartRowIndex - 1);
                        CurrRowStartIndex++;
                        for (int i = 0; i < 3; i++ )
                        {
                            currRow.CreateCell(i);
                        }
                    }
                    currCell = currRow.GetCell(0);
                    currCell.CellStyle = CellStyleHeaderBlue2;
                    currCell.SetCellValue(Category);
                    currCell = currRow.GetCell(1);
                    currCell.CellStyle = CellStyleBlue;
                    currCell.SetCellValue(BinNumXCount);
                    currCell = currRow.GetCell(2);
                    currCell.CellStyle = CellStyleBlue;
                    // Yield is written as text: 37 of 1200 gives 3.08%. The division is floating
                    // point, so a Total of 0 yields a non-finite value rather than throwing.
                    currCell.SetCellValue((BinNumXCount * 100.0 / TotalTested).ToString("0.00") + "%");
                }


            }
            #endregion

            #endregion
        }


        #region Write Lot, Wafer

        /// <summary>
        /// Writes WaferInfoDict as a vertical list of keys and values. StartRow is left as a spacer
        /// row, and each key then goes on the following rows in StartColumn, in bold, with its
        /// value merged across the next two columns. Each row at or past the cursor is created and
        /// advances the cursor by one, while earlier rows are reused. Afterwards CurrColStartIndex
        /// points just past the three columns used.
        /// </summary>
        private void FlushLotWaferInfo(XSSFWorkbook wb, XSSFSheet ws, int StartColumn, int StartRow, Dictionary<string, string> WaferInfoDict)
        {
            #region Write Wafer Info

            #region Init CellStyle
            ICellStyle CellStyleBold = CreateInfoTextCellStyle(wb, true, false);
            ICellStyle CellStyleNoBold = CreateInfoTextCellStyle(wb, false, false);
            #endregion

            int WaferInfoColumnSum = 3;

            int NpoiColumnIndex = StartColumn;
            int NpoiRowIndex = StartRow;

            IRow currRow;
            if (NpoiRowIndex >= this.CurrRowStartIndex)
            {
                currRow = ws.CreateRow(NpoiRowIndex);
                this.CurrRowStartIndex++;
            }
            else
            {
                currRow = ws.GetRow(NpoiRowIndex);
            }
            // The bound is the fixed column 3, not StartColumn + 3, so blank cells are added only
            // while StartColumn is below 3.
            for (int cIndex = NpoiColumnIndex; cIndex < WaferInfoColumnSum; cIndex++)
            {
                currRow.CreateCell(cIndex);
            }

            //add a empty row
            NpoiRowIndex++;

            
            foreach (string s_Info in WaferInfoDict.Keys)
            {
                if (NpoiRowIndex >= this.CurrRowStartIndex)
                {
                    currRow = ws.CreateRow(NpoiRowIndex);
                    this.CurrRowStartIndex++;
                }
                else
                {
                    currRow = ws.GetRow(NpoiRowIndex);
                }
                ICell currCell = currRow.CreateCell(NpoiColumnIndex);
                currCell.CellStyle = CellStyleBold;
                currCell.SetCellValue(s_Info);
                currCell = currRow.CreateCell(NpoiColumnIndex + 1);
                currCell.CellStyle = CellStyleNoBold;
                currCell.SetCellValue(WaferInfoDict[s_Info].ToString());
                currCell = currRow.CreateCell(NpoiColumnIndex + 2);
                currCell.CellStyle = CellStyleNoBold;
                ws.AddMergedRegion(new CellRangeAddress(NpoiRowIndex, NpoiRowIndex, NpoiColumnIndex + 1, NpoiColumnIndex + 2));

                // Pads each row with blank cells up to the previous right edge.
                for (int cIndex = NpoiColumnIndex + 3; cIndex < this.CurrColStartIndex; cIndex++)
                {
                    currRow.CreateCell(cIndex);
                }
                NpoiRowIndex++;
            }

            this.CurrColStartIndex = NpoiColumnIndex + 3;

            #endregion
        }

        #endregion


        #endregion

        #region Public Methods

        /// <summary>
        /// Builds the whole workbook and saves it to FilePath. MapDataSet holds one table per
        /// wafer, and WaferInfoDictList and BinDataDictList must have an entry at each table index.
        /// MinMaxCoors gives the ruler ranges for every map: [0] to [1] along the top and bottom,
        /// [2] to [3] down the sides. MapInSameSheet stacks every wafer block down one WaferMap
        /// sheet; otherwise each wafer gets a sheet named after its table.
        /// </summary>
        public void WriteLotWaferMap(string FilePath, Dictionary<string, string> LotInfoDict, DataTable BinSumTable, List<Dictionary<string, string>> WaferInfoDictList, System.Data.DataSet MapDataSet, List<Dictionary<ushort, int>> BinDataDictList, List<ushort> PassBinNumList, Dictionary<ushort, string> BinNameDict, short[] MinMaxCoors, bool MapInSameSheet = true)
        {
            //use XSSFWorkbook,so it can open map file over 65535.
            wb2007 = new XSSFWorkbook();

            // The summary sheet is created first, so it is the first tab, but it is filled last.
            XSSFSheet ws_BinSummary = (XSSFSheet)wb2007.CreateSheet("Bin Summary");

            #region Basics
            // The frame is sized to the largest table, and two is added to each count for the
            // ruler ring.
            int[] MaxCoordinate = GetMaxCoordinate(MapDataSet);
            int MapAreaColumns = MaxCoordinate[0];
            int MapAreaRows = MaxCoordinate[1];

            int MapCount = MapDataSet.Tables.Count;
            List<string> l_WaferID = GetWaferIdListFrom(MapDataSet);


            #region Populate CellStyle
            // One style set serves the whole file, so a bin has the same colour on every map.
            Dictionary<ushort, ICellStyle> BinStyleDict = GetCellStyleDictionary(wb2007, BinDataDictList, PassBinNumList);
            #endregion

            #endregion

            if (MapInSameSheet)
            {
                XSSFSheet ws_WaferMap = (XSSFSheet)wb2007.CreateSheet("WaferMap");

                #region set ws

                // Column 0 is widened for the info panel labels, and column 3 holds the map title.
                ws_WaferMap.DefaultRowHeightInPoints = 18.75F;
                ws_WaferMap.SetColumnWidth(0, 256 * 18);
                ws_WaferMap.SetColumnWidth(3, 256 * 3);

                #endregion

                #region Flush Map Info
                for (int iMapIndex = 0; iMapIndex < MapCount; iMapIndex++)
                {
                    // The corner code is recomputed for each wafer and defaults to 1. When
                    // OriginLocation is 0, the first letters of POS_Y and POS_X choose it: D with
                    // R gives 1, D with L gives 4, U with R gives 2 and U with L gives 3. Any
                    // other letter, lower case included, keeps 1.
                    this.CurrOrigin = 1;

                    if (this.OriginLocation == 0)
                    {
                        if (WaferInfoDictList[iMapIndex].ContainsKey("POS_X") && WaferInfoDictList[iMapIndex].ContainsKey("POS_Y"))
                        {
                            string sPosX = WaferInfoDictList[iMapIndex]["POS_X"].ToString();
                            string sPosY = WaferInfoDictList[iMapIndex]["POS_Y"].ToString();

                            if (!string.IsNullOrEmpty(sPosX) && !string.IsNullOrEmpty(sPosY))
                            {
                                char posX = sPosX[0];
                                char posY = sPosY[0];

                                if (posY == 'D')
                                {
                                    if (posX == 'R')
                                        this.CurrOrigin = 1;
                                    else if (posX == 'L')
                                        this.CurrOrigin = 4;
                                }
                                else if (posY == 'U')
                                {
                                    if (posX == 'R')
                                        this.CurrOrigin = 2;
                                    else if (posX == 'L')
                                        this.CurrOrigin = 3;
                                }
                            }
                        }
                    }
                    else
                    {
                        this.CurrOrigin = this.OriginLocation;
                    }

                    // Remembers where this block starts. The title goes on StartIndex, the ruler
                    // top on StartIndex + 1, and both the data and the info panel begin at
                    // StartIndex + 2; for the first wafer the title is row 0 and the data starts
                    // at row 2.
                    int StartIndex = this.CurrRowStartIndex;
                    CreateMapTitle(wb2007, ws_WaferMap, "Wafer Map:", 4, MapAreaColumns + 2);

                    // The frame starts at the cursor, which CreateMapTitle has just moved past the
                    // title row.
                    InitMapArea(wb2007, ws_WaferMap, 4, this.CurrRowStartIndex, MapAreaColumns + 2, MapAreaRows + 2, MinMaxCoors);

                    // Data starts one column in from the frame (column 5). The row is two below the
                    // block start, just below the title and the top ruler.
                    FlushMapData(wb2007, ws_WaferMap, 5, StartIndex + 2, MapDataSet.Tables[iMapIndex], BinStyleDict);

                    // Runs after the frame, so its rows already have cells 0 to 2. It may also
                    // create rows past the frame and advance the cursor.
                    FlushWaferInfo_BinSum(wb2007, ws_WaferMap, StartIndex, LotInfoDict, WaferInfoDictList[iMapIndex], BinDataDictList[iMapIndex], BinNameDict);

                    // Adds one blank row at the cursor spanning the used columns, which separates
                    // this block from the next.
                    CreateDummyCells(wb2007, ws_WaferMap, 0, this.CurrRowStartIndex, this.CurrColStartIndex, 1);
                }
                // The cursors belong to one sheet and are cleared once this sheet is done.
                this.CurrColStartIndex = 0;
                this.CurrRowStartIndex = 0;
                #endregion
            }
            else
            {
                List<string> SheetNameList = new List<string>();
                #region Flush Map Info
                for (int iMapIndex = 0; iMapIndex < MapCount; iMapIndex++)
                {
                    this.CurrOrigin = 1;
                    // Same corner rule as in the single-sheet branch.
                    if (this.OriginLocation == 0)
                    {
                        if (WaferInfoDictList[iMapIndex].ContainsKey("POS_X") && WaferInfoDictList[iMapIndex].ContainsKey("POS_Y"))
                        {
                            string sPosX = WaferInfoDictList[iMapIndex]["POS_X"].ToString();
                            string sPosY = WaferInfoDictList[iMapIndex]["POS_Y"].ToString();

                            if (!string.IsNullOrEmpty(sPosX) && !string.IsNullOrEmpty(sPosY))
                            {
                                char posX = sPosX[0];
                                char posY = sPosY[0];

                                if (posY == 'D')
                                {
                                    if (posX == 'R')
                                        this.CurrOrigin = 1;
                                    else if (posX == 'L')
                                        this.CurrOrigin = 4;
                                }
                                else if (posY == 'U')
                                {
                                    if (posX == 'R')
                                        this.CurrOrigin = 2;
                                    else if (posX == 'L')
                                        this.CurrOrigin = 3;
                                }
                            }
                        }
                    }
                    else
                    {
                        this.CurrOrigin = this.OriginLocation;
                    }
                    //fix the bug ,when map name is same for different LOT
                    string SheetName = l_WaferID[iMapIndex];
                    // A repeated table name gets _0 appended until it is unique, so three tables
                    // named W01 become W01, W01_0 and W01_0_0.
                    while (SheetNameList.Contains(SheetName))
                    {
                        SheetName = SheetName + "_0";
                    }
                    SheetNameList.Add(SheetName);

                    XSSFSheet ws_WaferMap = (XSSFSheet)wb2007.CreateSheet(SheetName);
                    #region set ws

                    ws_WaferMap.DefaultRowHeightInPoints = 14.15F;

                    #endregion
                    // The first CreateMapTitle puts the title on row 0 and moves the cursor to 1.
                    // CreateDummyCells then adds one blank cell on row 0 just past the title block
                    // and moves the column mark, and the second CreateMapTitle creates row 1 with
                    // the table name. InitMapArea starts its frame on that same row 1, and the
                    // data follows from row 2.
                    CreateMapTitle(wb2007, ws_WaferMap, "Wafer Map:", 4, MapAreaColumns + 2);
                    CreateDummyCells(wb2007, ws_WaferMap, CurrColStartIndex, 0, 1, CurrRowStartIndex);
                    CreateMapTitle(wb2007, ws_WaferMap, l_WaferID[iMapIndex], 4, 1);
                    InitMapArea(wb2007, ws_WaferMap, 4, 1, MapAreaColumns + 2, MapAreaRows + 2, MinMaxCoors);
                    FlushMapData(wb2007, ws_WaferMap, 5, 2, MapDataSet.Tables[iMapIndex], BinStyleDict);
                    
                    // A StartRowIndex of 0 starts the info panel at row 2, level with the first
                    // data row.
                    FlushWaferInfo_BinSum(wb2007, ws_WaferMap, 0, LotInfoDict, WaferInfoDictList[iMapIndex], BinDataDictList[iMapIndex], BinNameDict);

                    // The cursors are per sheet, so they are cleared before the next wafer sheet.
                    this.CurrColStartIndex = 0;
                    this.CurrRowStartIndex = 0;
                }
                #endregion
            }
            // The summary sheet uses fixed rows and does not read the cursors.
            FlushLotBinInfo(wb2007, ws_BinSummary, LotInfoDict, BinSumTable, BinNameDict);
            this.CurrColStartIndex = 0;
            this.CurrRowStartIndex = 0;

            #region Save Excel
            // FileMode.Create replaces any existing file at FilePath.
            fs2007 = new FileStream(FilePath, FileMode.Create);
            wb2007.Write(fs2007);
            fs2007.Close();
            // Both fields are cleared so the instance holds no stream or workbook between calls.
            fs2007 = null;
            wb2007.Close();
            wb2007 = null;
            #endregion
        }
        #endregion
    }
}
