/*
 * Renders wafer bin maps held in DataTables into Excel workbooks through NPOI, and can also write
 * a map as plain text. Each map sheet is built in a fixed order: an optional info block or legend,
 * a title, then an axis frame from DrawAxes that creates every row and cell of the grid. After
 * that, FillMap or WriteDifferenceMap only looks up those cells and styles them from a per-bin
 * style table. The fields nextColumn and rowCount carry layout state from one call to the next on
 * the current sheet, and orientation decides which axes are mirrored. Each public export builds a
 * workbook, writes it to a file created or overwritten at the given path, then closes it and drops
 * it.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NPOI.SS.Util;
using NPOI.SS.UserModel;
using NPOI.HSSF.UserModel;
using NPOI.XSSF.UserModel;

namespace ReportExport
{
    /// <summary>
    /// An instance keeps its workbook, stream and layout state in fields during an export, so two
    /// exports must not run on one instance at the same time.
    /// </summary>
    internal class WaferMapExcelExporter
    {
        /// <summary>
        /// Fill colour indexes handed out in turn to failing bins by BuildBinStyles and
        /// BuildBinStylesFromList; WriteDifferenceMap also uses entry 0 to colour dies that
        /// changed.
        /// </summary>
        private short[] binColors;
        /// <summary>
        /// Colour indexes that BuildFixedBinStyles picks by bin number modulo the array length, so
        /// a bin's colour does not depend on which other bins occur.
        /// </summary>
        private short[] fixedBinColors;
        /// <summary>
        /// First column past the last block laid out on the current sheet. DrawAxes, AddBlankArea,
        /// WriteTitle, WriteInfoBlock and WriteBinLegend set it to their own right edge.
        /// Single-sheet exports use it as the left edge of the next map, and AddBlankArea and
        /// WriteTitle only set widths on columns at or beyond it.
        /// </summary>
        private int nextColumn;
        /// <summary>
        /// Number of rows already created on the current sheet. The layout methods call GetRow
        /// below it and CreateRow at or above it, so it must be back at 0 before drawing on a new
        /// sheet; otherwise GetRow would be asked for rows that sheet never created.
        /// </summary>
        private int rowCount;
        /// <summary>
        /// Map orientation as the drawing methods read it: 2 and 3 mirror rows top to bottom, 3 and
        /// 4 mirror columns left to right, and 1 keeps table order. It also decides which frame
        /// corner DrawAxes gives the origin style.
        /// </summary>
        private int orientation;
        /// <summary>
        /// Workbook being built; set at the start of an export and set back to null after it has
        /// been written and closed.
        /// </summary>
        private XSSFWorkbook workbook;
        /// <summary>
        /// Output file stream, open only while the workbook is being written.
        /// </summary>
        private FileStream outputStream;
        /// <summary>
        /// Symbols used by WriteTextMap. Entries 0 to 9 stand for bins 0 to 9, entries 10 to 33 are
        /// handed out to larger bins, and the last entry is also used as the fallback symbol.
        /// </summary>
        private string[] binSymbols;
        /// <summary>
        /// Next binSymbols entry to give a bin above 9. It starts at 10 and stops advancing once it
        /// reaches 34.
        /// </summary>
        private int nextSymbolIndex;
        /// <summary>
        /// Symbol already given to each bin above 9 during one WriteTextMap call, so a bin shows
        /// the same symbol in the grid and in the legend.
        /// </summary>
        private Dictionary<ushort, string> binSymbolMap;
        /// <summary>
        /// When this is Parametric, FillMap colours the dies without writing bin numbers into them.
        /// </summary>
        private Dalderen.MapTypes mapType;

        public Dalderen.MapTypes MapType() { return mapType; }

        public void SetMapType(Dalderen.MapTypes value) { mapType = value; }

        /// <summary>
        /// Draws a width-by-height frame whose top-left cell is at (left, top). The top and bottom
        /// rows carry X labels, the left and right columns carry Y labels, and every inner cell is
        /// created empty for FillMap to fill. range is read as [minX, maxX, minY, maxY]. Missing
        /// rows are created and rowCount is raised. Example: with X from -3 to 5 and width 11, the
        /// labels -3 to 5 go into columns left+1 to left+9.
        /// </summary>
        private void DrawAxes(XSSFWorkbook book, XSSFSheet sheet, int left, int top, int width, int height, short[] range)
        {
            ICellStyle axisStyle = CreateAxisStyle(book);
            // markStyle starts as a copy of the axis style and gets a bold 14-point font; it is
            // used for labels divisible by 5. Each call makes three new styles, so every frame
            // adds its own styles to the workbook.
            ICellStyle markStyle = CreateAxisStyle(book);
            ICellStyle originStyle = CreateOriginStyle(book);
            IFont markFont = book.CreateFont();
            markFont.FontName = StringResources.StringTable.GetString(56);
            markFont.IsBold = true;
            markFont.FontHeightInPoints = 14;
            markStyle.SetFont(markFont);
            // y advances once per inner row and x once per inner column; both start at the minimum
            // of the range.
            int y = range[2];
            int x = range[0];
            for (int row = top; row < height + top; row++)
            {
                IRow sheetRow;
                // Rows below rowCount already exist on this sheet, for example from a title or
                // info block, so they are reused rather than created again.
                if (row < rowCount) sheetRow = sheet.GetRow(row);
                else { sheetRow = sheet.CreateRow(row); rowCount = row + 1; }
                for (int col = left; col < width + left; col++)
                {
                    // Every cell of the rectangle is created here. This is what lets FillMap and
                    // WriteDifferenceMap call GetCell on the inner area without creating any
                    // cells.
                    ICell cell = sheetRow.CreateCell(col);
                    if (row == top || row == top + height - 1)
                    {
                        // Column widths are set from the label rows. NPOI measures width in 1/256
                        // of a character, so 896 is 3.5 characters.
                        sheet.SetColumnWidth(col, 896);
                        cell.CellStyle = axisStyle;
                        // Corner cells get no label. The corner that matches the orientation gets
                        // originStyle: top-left for 1, bottom-left for 2, bottom-right for 3 and
                        // top-right for 4.
                        if (col == left)
                        {
                            if (row == top) { if (orientation == 1) cell.CellStyle = originStyle; }
                            else { if (orientation == 2) cell.CellStyle = originStyle; }
                        }
                        else if (col == width + left - 1)
                        {
                            if (row == top) { if (orientation == 4) cell.CellStyle = originStyle; }
                            else { if (orientation == 3) cell.CellStyle = originStyle; }
                        }
                        // Only the inner columns of the top and bottom rows get X labels.
                        if (col > left && col < left + width - 1)
                        {
                            int xValue = x;
                            // Orientations 3 and 4 count X down from maxX. With X from -3 to 5,
                            // the first inner column gets 5 - (-3) + (-3) = 5 and the last one
                            // gets -3.
                            if (orientation == 3 || orientation == 4) xValue = range[1] - x + range[0];
                            cell.SetCellValue(xValue);
                            // The C# remainder keeps the sign of the dividend, so -5 % 5 is 0 and
                            // negative multiples of 5 are marked as well.
                            if (xValue % 5 == 0) { cell.CellStyle = markStyle; }
                            x++;
                        }
                    }
                    if (col == left || col == left + width - 1)
                    {
                        if (row > top && row < top + height - 1)
                        {
                            int yValue = y;
                            // Orientations 2 and 3 count Y down from maxY, matching the row flip
                            // that FillMap applies to the table.
                            if (orientation == 2 || orientation == 3) yValue = range[3] - y + range[2];
                            cell.SetCellValue(yValue);
                            cell.CellStyle = axisStyle;
                            if (yValue % 5 == 0) { cell.CellStyle = markStyle; }
                            // y moves on only after the right-hand label, so the left and right
                            // labels of one row show the same value.
                            if (col == left + width - 1) { y++; }
                        }
                    }
                }
                // Resetting x lets the bottom row repeat the same labels as the top row.
                x = range[0];
            }
            // Leaves nextColumn at the frame's right edge, so a following spacer column or map
            // starts just after it.
            nextColumn = left + width;
        }

        /// <summary>
        /// Writes one map table into the cells of a frame DrawAxes has already drawn, with the
        /// table's first cell at (left, top), normally one row and one column inside the frame. It
        /// only uses GetRow and GetCell, so it depends on those rows and cells already existing.
        /// Each cell gets the style of its bin from styles. It gets the empty-die style when the
        /// value is null, DBNull or 0xFFFF, or when the bin has no style.
        /// </summary>
        private void FillMap(XSSFWorkbook book, XSSFSheet sheet, int left, int top, DataTable map, Dictionary<ushort, ICellStyle> styles)
        {
            // A new empty-die style is made on every call.
            ICellStyle emptyStyle = CreateEmptyDieStyle(book);
            int columnCount = map.Columns.Count;
            for (int rows = map.Rows.Count, sheetRowIndex = top, r = 0; r < rows; r++)
            {
                IRow sheetRow = sheet.GetRow(sheetRowIndex);
                int col = left;
                for (int c = 0; c < columnCount; c++)
                {
                    int rowIndex = r;
                    int columnIndex = c;
                    // The cell comes from DrawAxes, so the table must fit inside the frame drawn
                    // before this call.
                    ICell cell = sheetRow.GetCell(col);
                    ushort bin = 0xFFFF;
                    object value = map.Rows[rowIndex][columnIndex];
                    // Sheet cells are always filled left to right and top to bottom; the
                    // orientation flips only change which table cell is read. With 4 rows and
                    // orientation 2, sheet row r = 0 reads table row 3.
                    if (orientation == 2 || orientation == 3) rowIndex = map.Rows.Count - r - 1;
                    if (orientation == 3 || orientation == 4) columnIndex = map.Columns.Count - c - 1;
                    value = map.Rows[rowIndex][columnIndex];
                    // Values must be boxed ushort; the unboxing cast throws InvalidCastException
                    // for any other type. 0xFFFF serves as the marker for no die.
                    if (value == null || value == DBNull.Value) bin = 0xffff;
                    else { bin = (ushort)value; }
                    if (bin != 0xffff)
                    {
                        // In parametric maps only the colour is shown, but the bin number still
                        // chooses the style.
                        if (MapType() != Dalderen.MapTypes.Parametric) { cell.SetCellValue(bin); }
                        if (styles.ContainsKey(bin)) cell.CellStyle = styles[bin];
                        else cell.CellStyle = emptyStyle;
                    }
                    else
                    {
                        cell.CellStyle = emptyStyle;
                    }
                    col++;
                }
                sheetRowIndex++;
            }
        }

        /// <summary>
        /// Creates empty cells in a width-by-height rectangle, creating rows past rowCount as
        /// needed. Only columns at or beyond nextColumn are widened, so earlier widths stay as they
        /// are. Exports call it with width 1 to add a spacer column after a block, and with height
        /// 1 to add an empty row under all maps. With height 0 it creates nothing but still moves
        /// nextColumn to left + width.
        /// </summary>
        private void AddBlankArea(XSSFWorkbook book, XSSFSheet sheet, int left, int top, int width, int height)
        {
            for (int row = top; row < height + top; row++)
            {
                IRow sheetRow;
                if (row < rowCount) sheetRow = sheet.GetRow(row);
                else { sheetRow = sheet.CreateRow(row); rowCount = row + 1; }
                for (int col = left; col < width + left; col++)
                {
                    sheetRow.CreateCell(col);
                    if (col >= nextColumn) { sheet.SetColumnWidth(col, 896); }
                }
            }
            nextColumn = left + width;
        }

        /// <summary>
        /// Puts title in row 0 at column left and creates empty cells across the width, so a title
        /// row sits above the frame, which DrawAxes starts at row 1. In single-sheet exports left
        /// is nextColumn, and the DrawAxes call that follows gets back the same left as nextColumn
        /// - width.
        /// </summary>
        private void WriteTitle(XSSFWorkbook book, XSSFSheet sheet, string title, int left, int width)
        {
            int row = 0;
            IRow sheetRow;
            if (row < rowCount) sheetRow = sheet.GetRow(row);
            else { sheetRow = sheet.CreateRow(row); rowCount = row + 1; }
            for (int col = left; col < width + left; col++)
            {
                ICell cell = sheetRow.CreateCell(col);
                // Columns already sized by an earlier block keep their width.
                if (col >= nextColumn) { sheet.SetColumnWidth(col, 896); }
                if (col == left) { cell.SetCellValue(title); }
            }
            nextColumn = left + width;
        }

        /// <summary>
        /// Lays out each dictionary as a key column and a value column on the info sheet, all
        /// starting at row 0, with a narrow empty column after each pair. It counts rows in its own
        /// usedRows instead of rowCount, because the info sheet is separate from the map sheets.
        /// With two dictionaries, the first uses columns 0 and 1 with a separator at 2, and the
        /// second uses 3 and 4 with a separator at 5.
        /// </summary>
        private void WriteInfoColumns(XSSFWorkbook book, XSSFSheet sheet, List<Dictionary<string, string>> infos)
        {
            ICellStyle keyStyle = CreateInfoStyle(book, true);
            ICellStyle valueStyle = CreateInfoStyle(book, false);
            int usedRows = 0;
            int startColumn = 0;
            foreach (Dictionary<string, string> info in infos)
            {
                int row = 0;
                int col = 0;
                foreach (string key in info.Keys)
                {
                    col = startColumn;
                    IRow sheetRow;
                    if (row < usedRows) sheetRow = sheet.GetRow(row);
                    else { sheetRow = sheet.CreateRow(row); usedRows = row + 1; }
                    ICell keyCell = sheetRow.CreateCell(col);
                    keyCell.CellStyle = keyStyle;
                    keyCell.SetCellValue(key);
                    // Widths are set once per column, at the first key of each dictionary: 2560
                    // and 6144 are 10 and 24 characters in NPOI's 1/256 units.
                    if (row == 0) { sheet.SetColumnWidth(col, 2560); }
                    col++;
                    ICell valueCell = sheetRow.CreateCell(col);
                    valueCell.CellStyle = valueStyle;
                    valueCell.SetCellValue(info[key]);
                    if (row == 0) { sheet.SetColumnWidth(col, 6144); }
                    row++;
                }
                // col is the value column of the last pair, so the separator goes right after it.
                // For an empty dictionary col stays 0, so startColumn moves only if it is still 0,
                // and then to 1.
                if (col >= startColumn) startColumn = col + 1;
                // The separator cell is created on every row used so far, including rows that
                // earlier dictionaries created.
                for (int r = 0; r < usedRows; r++)
                {
                    IRow sheetRow = sheet.GetRow(r);
                    sheetRow.CreateCell(startColumn);
                    // 563 units is about 2.2 characters wide.
                    sheet.SetColumnWidth(startColumn, 563);
                }
                startColumn++;
            }
        }

        /// <summary>
        /// Builds a solid-fill style in the given colour index, with a centred 12-point font and
        /// thin borders. Each call adds a new style and font to the workbook, so callers build one
        /// per bin and share it across maps.
        /// </summary>
        private ICellStyle CreateBinStyle(XSSFWorkbook book, short color)
        {
            ICellStyle style = book.CreateCellStyle();
            style.FillForegroundColor = color;
            style.FillPattern = FillPattern.SolidForeground;
            IFont font = book.CreateFont();
            font.FontName = StringResources.StringTable.GetString(56);
            font.FontHeightInPoints = 12;
            style.SetFont(font);
            style.Alignment = HorizontalAlignment.Center;
            style.VerticalAlignment = VerticalAlignment.Center;
            style.BorderBottom = BorderStyle.Thin;
            style.BorderLeft = BorderStyle.Thin;
            style.BorderRight = BorderStyle.Thin;
            style.BorderTop = BorderStyle.Thin;
            return style;
        }

        /// <summary>
        /// Style for positions without a die: fill index 9 with dashed borders, where the bin
        /// styles use thin borders.
        /// </summary>
        private ICellStyle CreateEmptyDieStyle(XSSFWorkbook book)
        {
            ICellStyle style = book.CreateCellStyle();
            style.FillForegroundColor = 9;
            style.FillPattern = FillPattern.SolidForeground;
            IFont font = book.CreateFont();
            font.FontName = StringResources.StringTable.GetString(56);
            font.FontHeightInPoints = 12;
            style.SetFont(font);
            style.Alignment = HorizontalAlignment.Center;
            style.VerticalAlignment = VerticalAlignment.Center;
            style.BorderBottom = BorderStyle.Dashed;
            style.BorderLeft = BorderStyle.Dashed;
            style.BorderRight = BorderStyle.Dashed;
            style.BorderTop = BorderStyle.Dashed;
            return style;
        }

        /// <summary>
        /// Style for the key cells (bold) and value cells of info blocks and summary tables:
        /// 10-point, left-aligned text with thin borders and no fill.
        /// </summary>
        private ICellStyle CreateInfoStyle(XSSFWorkbook book, bool bold)
        {
            ICellStyle style = book.CreateCellStyle();
            IFont font = book.CreateFont();
            font.FontName = StringResources.StringTable.GetString(56);
            font.FontHeightInPoints = 10;
            font.IsBold = bold;
            style.SetFont(font);
            style.Alignment = HorizontalAlignment.Left;
            style.VerticalAlignment = VerticalAlignment.Center;
            style.BorderBottom = BorderStyle.Thin;
            style.BorderLeft = BorderStyle.Thin;
            style.BorderRight = BorderStyle.Thin;
            style.BorderTop = BorderStyle.Thin;
            return style;
        }

        /// <summary>
        /// Borderless style with fill index 22 for frame labels; DrawAxes builds both plain and
        /// marked labels from it.
        /// </summary>
        private ICellStyle CreateAxisStyle(XSSFWorkbook book)
        {
            ICellStyle style = book.CreateCellStyle();
            style.FillForegroundColor = 22;
            style.FillPattern = FillPattern.SolidForeground;
            IFont font = book.CreateFont();
            font.FontName = StringResources.StringTable.GetString(56);
            font.FontHeightInPoints = 12;
            style.SetFont(font);
            style.Alignment = HorizontalAlignment.Center;
            style.VerticalAlignment = VerticalAlignment.Center;
            return style;
        }

        /// <summary>
        /// Style with fill index 17 for the single origin corner that DrawAxes picks by
        /// orientation.
        /// </summary>
        private ICellStyle CreateOriginStyle(XSSFWorkbook book)
        {
            ICellStyle style = book.CreateCellStyle();
            style.FillForegroundColor = 17;
            style.FillPattern = FillPattern.SolidForeground;
            IFont font = book.CreateFont();
            font.FontName = StringResources.StringTable.GetString(56);
            font.FontHeightInPoints = 12;
            style.SetFont(font);
            style.Alignment = HorizontalAlignment.Center;
            style.VerticalAlignment = VerticalAlignment.Center;
            return style;
        }

        /// <summary>
        /// Builds one style for each bin key in binCounts; the counts themselves are never read.
        /// Pass bins get fill index 11. Other bins take binColors in turn, indexed by the number of
        /// styles already made, pass bins included. Example with keys 1 (pass), 2 and 3: bin 1 gets
        /// 11, bin 2 gets binColors[1] and bin 3 gets binColors[2]. The colours therefore depend on
        /// the order in which the dictionary yields its keys.
        /// </summary>
        private Dictionary<ushort, ICellStyle> BuildBinStyles(XSSFWorkbook book, Dictionary<ushort, int> binCounts, List<ushort> passBins)
        {
            Dictionary<ushort, ICellStyle> styles = new Dictionary<ushort, ICellStyle>();
            foreach (ushort key in binCounts.Keys)
            {
                // The style table is keyed by the full bin number.
                ushort bin = key;
                if (!styles.Keys.Contains(bin))
                {
                    // The modulo wraps after 12 styles, so the style made when 12 already exist
                    // takes binColors[0].
                    if (!passBins.Contains(bin)) styles.Add(bin, CreateBinStyle(book, binColors[styles.Count % binColors.Length]));
                    else styles.Add(bin, CreateBinStyle(book, 11));
                }
            }
            return styles;
        }

        /// <summary>
        /// Colours bins by their number rather than their order, so a given bin gets the same
        /// colour on every wafer. fixedBinColors has 12 entries, so bins from 12 onward reuse
        /// those colours in turn.
        /// </summary>
        private Dictionary<ushort, ICellStyle> BuildFixedBinStyles(XSSFWorkbook book, Dictionary<ushort, string> binNames)
        {
            Dictionary<ushort, ICellStyle> styles = new Dictionary<ushort, ICellStyle>();
            foreach (ushort key in binNames.Keys)
            {
                ushort bin = key;
                if (!styles.Keys.Contains(bin))
                {
                    // Unlike BuildBinStyles, pass bins get no fixed colour here; every bin takes a
                    // fixedBinColors entry by its number. For example, bin 14 gets
                    // fixedBinColors[2].
                    styles.Add(bin, CreateBinStyle(book, fixedBinColors[bin % fixedBinColors.Length]));
                }
            }
            return styles;
        }

        /// <summary>
        /// Colours the union of several count dictionaries the same way BuildBinStyles does, so all
        /// maps in one workbook share one style per bin. The first dictionary that contains a bin
        /// fixes its colour; later dictionaries only add bins not seen before.
        /// </summary>
        private Dictionary<ushort, ICellStyle> BuildBinStylesFromList(XSSFWorkbook book, List<Dictionary<ushort, int>> binCountsList, List<ushort> passBins)
        {
            Dictionary<ushort, ICellStyle> styles = new Dictionary<ushort, ICellStyle>();
            foreach (Dictionary<ushort, int> binCounts in binCountsList)
            {
                foreach (ushort key in binCounts.Keys)
                {
                    ushort bin = key;
                    if (!styles.Keys.Contains(bin))
                    {
                        if (!passBins.Contains(bin)) styles.Add(bin, CreateBinStyle(book, binColors[styles.Count % binColors.Length]));
                        else styles.Add(bin, CreateBinStyle(book, 11));
                    }
                }
            }
            return styles;
        }

        /// <summary>
        /// Returns the table names in DataSet order. The exports match them to the tables by index
        /// and use them for sheet names and titles.
        /// </summary>
        private List<string> GetTableNames(DataSet maps)
        {
            List<string> names = new List<string>();
            foreach (DataTable table in maps.Tables) { names.Add(table.TableName); }
            return names;
        }

        /// <summary>
        /// Returns [largest column count, largest row count] over all tables, or [0, 0] for an
        /// empty DataSet. The exports size every frame from it, so maps of different sizes get
        /// frames of equal size.
        /// </summary>
        private int[] GetMaxTableSize(DataSet maps)
        {
            int[] size = new int[2];
            foreach (DataTable table in maps.Tables)
            {
                if (size[0] < table.Columns.Count) size[0] = table.Columns.Count;
                if (size[1] < table.Rows.Count) size[1] = table.Rows.Count;
            }
            return size;
        }

        /// <summary>
        /// Writes an info sheet plus either one sheet holding all maps side by side or one sheet
        /// per map, then saves to path. The info sheet is created first, so it is the first tab,
        /// but it is filled after the maps. It takes no orientation parameter and reads the field
        /// as it currently stands.
        /// </summary>
        private void ExportWaferMaps(string path, List<Dictionary<string, string>> infos, DataSet maps, Dictionary<ushort, int> binCounts, List<ushort> passBins, short[] range, bool singleSheet = false)
        {
            workbook = new XSSFWorkbook();
            // The info sheet's name is the string at entry 90 of the string table.
            XSSFSheet infoSheet = (XSSFSheet)workbook.CreateSheet(StringResources.StringTable.GetString(90));
            int[] size = GetMaxTableSize(maps);
            int maxColumns = size[0];
            int maxRows = size[1];
            int tableCount = maps.Tables.Count;
            List<string> names = GetTableNames(maps);
            // One style per bin is built here and shared by every map in the workbook.
            Dictionary<ushort, ICellStyle> styles = BuildBinStyles(workbook, binCounts, passBins);
            if (singleSheet)
            {
                XSSFSheet mapSheet = (XSSFSheet)workbook.CreateSheet(StringResources.StringTable.GetString(110));
                // Default row height in points: 18.75 on the single map sheet, 14.15 on sheets
                // that hold one map each.
                mapSheet.DefaultRowHeightInPoints = 18.75f;
                for (int t = 0; t < tableCount; t++)
                {
                    // Each map takes maxColumns + 2 columns plus one spacer column. With
                    // maxColumns 10, the first title and frame span columns 0 to 11, the spacer is
                    // column 12 and the next map starts at column 13.
                    WriteTitle(workbook, mapSheet, StringResources.StringTable.GetString(134) + names[t], nextColumn, maxColumns + 2);
                    DrawAxes(workbook, mapSheet, nextColumn - maxColumns - 2, 1, maxColumns + 2, maxRows + 2, range);
                    // The map goes one column to the right of the frame's left edge and starts at
                    // row 2, inside the frame that begins at row 1 under the title.
                    FillMap(workbook, mapSheet, nextColumn - maxColumns - 2 + 1, 2, maps.Tables[t], styles);
                    // rowCount is the height reached so far, so the spacer column runs down the
                    // whole used area.
                    AddBlankArea(workbook, mapSheet, nextColumn, 0, 1, rowCount);
                }
                // Adds one empty row below everything, across all the columns used.
                AddBlankArea(workbook, mapSheet, 0, rowCount, nextColumn, 1);
            }
            else
            {
                for (int t = 0; t < tableCount; t++)
                {
                    XSSFSheet mapSheet = (XSSFSheet)workbook.CreateSheet(names[t]);
                    mapSheet.DefaultRowHeightInPoints = 14.15f;
                    DrawAxes(workbook, mapSheet, 0, 0, maxColumns + 2, maxRows + 2, range);
                    FillMap(workbook, mapSheet, 1, 1, maps.Tables[t], styles);
                    // Reset after each sheet, so the next sheet's frame creates its own rows
                    // instead of calling GetRow for rows that do not exist there.
                    nextColumn = 0;
                    rowCount = 0;
                }
            }
            WriteInfoColumns(workbook, infoSheet, infos);
            // FileMode.Create replaces any existing file at path.
            outputStream = new FileStream(path, FileMode.Create);
            workbook.Write(outputStream);
            outputStream.Close();
            outputStream = null;
            workbook.Close();
            workbook = null;
        }

        /// <summary>
        /// Fills the summary sheet with info pairs at the top and, below them, the table's column
        /// names and rows. Each pair takes four columns: the key merged over two cells, then the
        /// value merged over two cells. A new row starts after every two pairs.
        /// </summary>
        private void WriteSummarySheet(XSSFWorkbook book, XSSFSheet sheet, Dictionary<string, string> info, DataTable table)
        {
            ICellStyle boldStyle = CreateInfoStyle(book, true);
            ICellStyle valueStyle = CreateInfoStyle(book, false);
            int createdRows = 0;
            int row = 0;
            int col = 0;
            int pairsPerRow = 3;
            int pairWidth = 2;
            IRow sheetRow;
            ICell cell;
            // Reserves more rows than the pairs need. For example, 5 keys take 3 rows at two pairs
            // per row, and this gives 5 / 2 + 3 = 5.
            int infoRows = info.Keys.Count / 2 + 3;
            int pairIndex;
            for (int r = 0; r < infoRows; r++)
            {
                sheetRow = sheet.CreateRow(r);
                createdRows++;
                // Twelve cells are created on each reserved row; the pairs use the first eight.
                for (int c = 0; c < pairWidth * pairsPerRow * 2; c++)
                {
                    sheetRow.CreateCell(c);
                }
            }
            pairIndex = 1;
            foreach (string key in info.Keys)
            {
                // pairIndex counts the pairs in the current row; when it reaches 3, the layout
                // moves to column 0 of the next row. Keys k1 to k5 land at row 0 columns 0 and 4,
                // row 1 columns 0 and 4, and row 2 column 0.
                if (pairIndex == 3) { pairIndex = 1; row++; col = 0; }
                sheetRow = sheet.GetRow(row);
                cell = sheetRow.GetCell(col);
                cell.CellStyle = boldStyle;
                cell.SetCellValue(key);
                cell = sheetRow.GetCell(col + 1);
                cell.CellStyle = boldStyle;
                // The second key cell is styled before the merge, so both cells under the merged
                // region carry the same style.
                sheet.AddMergedRegion(new CellRangeAddress(row, row, col, col + 1));
                col += pairWidth;
                cell = sheetRow.GetCell(col);
                cell.CellStyle = valueStyle;
                cell.SetCellValue(info[key]);
                cell = sheetRow.GetCell(col + 1);
                cell.CellStyle = valueStyle;
                sheet.AddMergedRegion(new CellRangeAddress(row, row, col, col + 1));
                col += pairWidth;
                pairIndex++;
            }
            // Leaves one blank row after the last row of pairs. With no keys, the table header
            // lands at row 2.
            row += 2;
            col = 0;
            for (int c = 0; c < table.Columns.Count; c++)
            {
                // Rows below createdRows were already reserved above, so they are reused.
                if (row < createdRows) sheetRow = sheet.GetRow(row);
                else { sheetRow = sheet.CreateRow(row); createdRows++; }
                cell = sheetRow.CreateCell(col);
                cell.CellStyle = boldStyle;
                cell.SetCellValue(table.Columns[c].ColumnName);
                col++;
            }
            cell = sheet.GetRow(row).CreateCell(0);
            cell.CellStyle = boldStyle;
            cell.SetCellValue(table.Columns[0].ColumnName);
            row += 1;
            for (int r = 0; r < table.Rows.Count; r++)
            {
                if (row < createdRows) sheetRow = sheet.GetRow(row);
                else { sheetRow = sheet.CreateRow(row); createdRows++; }
                col = 0;
                for (int c = 0; c < table.Columns.Count; c++)
                {
                    cell = sheetRow.CreateCell(col);
                    cell.CellStyle = valueStyle;
                    // Every table value is written as text through ToString, so DBNull becomes an
                    // empty string.
                    cell.SetCellValue(table.Rows[r][c].ToString());
                    col++;
                }
                row++;
            }
        }

        /// <summary>
        /// Writes an info block at (left, top): one empty row first, then one row per key, with the
        /// key in column left and the value merged over the next two columns. It then sets
        /// nextColumn to left + 3. rowCount goes up by one for each row it creates, so exports pass
        /// top 0 on a fresh sheet.
        /// </summary>
        private void WriteInfoBlock(XSSFWorkbook book, XSSFSheet sheet, int left, int top, Dictionary<string, string> info)
        {
            IRow sheetRow;
            ICell cell;
            ICellStyle keyStyle = CreateInfoStyle(book, true);
            ICellStyle valueStyle = CreateInfoStyle(book, false);
            int col = left;
            int row = top;
            int blockWidth = 3;
            if (row < rowCount) sheetRow = sheet.GetRow(row);
            else { sheetRow = sheet.CreateRow(row); rowCount++; }
            // The empty first row gets cells from left up to column 2; with left 0 these are the
            // three block columns.
            for (int c = col; c < blockWidth; c++) { sheetRow.CreateCell(c); }
            row++;
            foreach (string key in info.Keys)
            {
                if (row < rowCount) sheetRow = sheet.GetRow(row);
                else { sheetRow = sheet.CreateRow(row); rowCount++; }
                cell = sheetRow.CreateCell(col);
                cell.CellStyle = keyStyle;
                cell.SetCellValue(key);
                cell = sheetRow.CreateCell(col + 1);
                cell.CellStyle = valueStyle;
                cell.SetCellValue(info[key].ToString());
                cell = sheetRow.CreateCell(col + 2);
                cell.CellStyle = valueStyle;
                sheet.AddMergedRegion(new CellRangeAddress(row, row, col + 1, col + 2));
                // Also creates the cells from left + 3 up to the previous nextColumn on this row.
                for (int c = col + 3; c < nextColumn; c++) { sheetRow.CreateCell(c); }
                row++;
            }
            nextColumn = col + 3;
        }

        /// <summary>
        /// Writes one legend row per bin starting below (left, top), after one empty row. The bin's
        /// name is merged over three columns, and the first two cells carry the bin's own style.
        /// styles must hold every key of binNames, or the indexer throws. ExportWaferBinWorkbook
        /// builds styles from the same binNames, which meets this.
        /// </summary>
        private void WriteBinLegend(XSSFWorkbook book, XSSFSheet sheet, int left, int top, Dictionary<ushort, string> binNames, Dictionary<ushort, ICellStyle> styles)
        {
            IRow sheetRow;
            ICell cell;
            ICellStyle keyStyle = CreateInfoStyle(book, true);
            ICellStyle valueStyle = CreateInfoStyle(book, false);
            int col = left;
            int row = top;
            int blockWidth = 3;
            if (row < rowCount) sheetRow = sheet.GetRow(row);
            else { sheetRow = sheet.CreateRow(row); rowCount++; }
            for (int c = col; c < blockWidth; c++) { sheetRow.CreateCell(c); }
            row++;
            foreach (ushort bin in binNames.Keys)
            {
                if (row < rowCount) sheetRow = sheet.GetRow(row);
                else { sheetRow = sheet.CreateRow(row); rowCount++; }
                cell = sheetRow.CreateCell(col);
                cell.CellStyle = styles[bin];
                cell.SetCellValue(binNames[bin]);
                cell = sheetRow.CreateCell(col + 1);
                cell.CellStyle = styles[bin];
                cell = sheetRow.CreateCell(col + 2);
                cell.CellStyle = valueStyle;
                sheet.AddMergedRegion(new CellRangeAddress(row, row, col, col + 2));
                for (int c = col + 3; c < nextColumn; c++) { sheetRow.CreateCell(c); }
                row++;
            }
            nextColumn = col + 3;
        }

        /// <summary>
        /// Saves a workbook whose first sheet is a summary of info pairs and a table, followed by
        /// the maps. The maps go either all on one sheet or one per table, with that wafer's info
        /// block beside it. Colours come from the union of the per-wafer bin counts, with pass bins
        /// fixed. waferInfos is indexed by table position, so in per-sheet mode it needs an entry
        /// for each table.
        /// </summary>
        public void ExportBinSummaryWorkbook(string path, Dictionary<string, string> summaryInfo, DataTable summaryTable, List<Dictionary<string, string>> waferInfos, DataSet maps, List<Dictionary<ushort, int>> binCountsList, List<ushort> passBins, short[] range, int mapOrientation, bool singleSheet = false)
        {
            orientation = mapOrientation;
            workbook = new XSSFWorkbook();
            XSSFSheet summarySheet = (XSSFSheet)workbook.CreateSheet(StringResources.StringTable.GetString(160));
            int[] size = GetMaxTableSize(maps);
            int maxColumns = size[0];
            int maxRows = size[1];
            int tableCount = maps.Tables.Count;
            List<string> names = GetTableNames(maps);
            // Styles come from the union of all wafers' count dictionaries, so every map shares
            // one style per bin.
            Dictionary<ushort, ICellStyle> styles = BuildBinStylesFromList(workbook, binCountsList, passBins);
            if (singleSheet)
            {
                XSSFSheet mapSheet = (XSSFSheet)workbook.CreateSheet(StringResources.StringTable.GetString(110));
                mapSheet.DefaultRowHeightInPoints = 18.75f;
                for (int t = 0; t < tableCount; t++)
                {
                    WriteTitle(workbook, mapSheet, StringResources.StringTable.GetString(134) + names[t], nextColumn, maxColumns + 2);
                    DrawAxes(workbook, mapSheet, nextColumn - maxColumns - 2, 1, maxColumns + 2, maxRows + 2, range);
                    FillMap(workbook, mapSheet, nextColumn - maxColumns - 2 + 1, 2, maps.Tables[t], styles);
                    AddBlankArea(workbook, mapSheet, nextColumn, 0, 1, rowCount);
                }
                AddBlankArea(workbook, mapSheet, 0, rowCount, nextColumn, 1);
                // Clears the layout state so later sheets and exports on this instance start at
                // column 0 and row 0.
                nextColumn = 0;
                rowCount = 0;
            }
            else
            {
                List<string> usedNames = new List<string>();
                for (int t = 0; t < tableCount; t++)
                {
                    string sheetName = names[t];
                    // Appends the suffix at entry 186 until the name is unused, so tables with the
                    // same name still get separate sheets. The map title keeps the plain name.
                    while (usedNames.Contains(sheetName)) { sheetName += StringResources.StringTable.GetString(186); }
                    usedNames.Add(sheetName);
                    XSSFSheet mapSheet = (XSSFSheet)workbook.CreateSheet(sheetName);
                    mapSheet.DefaultRowHeightInPoints = 14.15f;
                    // Per-sheet layout: info block in columns 0 to 2, spacer in column 3, title in
                    // row 0 of column 4, frame from column 4 and row 1, and the map from column 5
                    // and row 2.
                    WriteInfoBlock(workbook, mapSheet, 0, 0, waferInfos[t]);
                    // At this point rowCount is the info block's height, so the spacer runs down
                    // the side of that block.
                    AddBlankArea(workbook, mapSheet, nextColumn, 0, 1, rowCount);
                    WriteTitle(workbook, mapSheet, names[t], 4, 1);
                    DrawAxes(workbook, mapSheet, 4, 1, maxColumns + 2, maxRows + 2, range);
                    FillMap(workbook, mapSheet, 5, 2, maps.Tables[t], styles);
                    nextColumn = 0;
                    rowCount = 0;
                }
            }
            // The summary sheet was created first, so it is the first tab, but it is filled last.
            WriteSummarySheet(workbook, summarySheet, summaryInfo, summaryTable);
            nextColumn = 0;
            rowCount = 0;
            outputStream = new FileStream(path, FileMode.Create);
            workbook.Write(outputStream);
            outputStream.Close();
            outputStream = null;
            workbook.Close();
            workbook = null;
        }

        /// <summary>
        /// Works like ExportBinSummaryWorkbook without a summary sheet, and colours bins by number
        /// through BuildFixedBinStyles, so colours match across files. In per-sheet mode a bin
        /// legend follows each wafer's info block; the single-sheet layout has no legend.
        /// </summary>
        public void ExportWaferBinWorkbook(string path, Dictionary<ushort, string> binNames, List<Dictionary<string, string>> waferInfos, DataSet maps, short[] range, int mapOrientation = 1, bool singleSheet = false)
        {
            orientation = mapOrientation;
            workbook = new XSSFWorkbook();
            int[] size = GetMaxTableSize(maps);
            int maxColumns = size[0];
            int maxRows = size[1];
            int tableCount = maps.Tables.Count;
            List<string> names = GetTableNames(maps);
            Dictionary<ushort, ICellStyle> styles = BuildFixedBinStyles(workbook, binNames);
            if (singleSheet)
            {
                XSSFSheet mapSheet = (XSSFSheet)workbook.CreateSheet(StringResources.StringTable.GetString(194));
                mapSheet.DefaultRowHeightInPoints = 18.75f;
                for (int t = 0; t < tableCount; t++)
                {
                    WriteTitle(workbook, mapSheet, StringResources.StringTable.GetString(134) + names[t], nextColumn, maxColumns + 2);
                    DrawAxes(workbook, mapSheet, nextColumn - maxColumns - 2, 1, maxColumns + 2, maxRows + 2, range);
                    FillMap(workbook, mapSheet, nextColumn - maxColumns - 2 + 1, 2, maps.Tables[t], styles);
                    AddBlankArea(workbook, mapSheet, nextColumn, 0, 1, rowCount);
                }
                AddBlankArea(workbook, mapSheet, 0, rowCount, nextColumn, 1);
                nextColumn = 0;
                rowCount = 0;
            }
            else
            {
                for (int t = 0; t < tableCount; t++)
                {
                    XSSFSheet mapSheet = (XSSFSheet)workbook.CreateSheet(names[t]);
                    mapSheet.DefaultRowHeightInPoints = 14.15f;
                    WriteInfoBlock(workbook, mapSheet, 0, 0, waferInfos[t]);
                    // Starts at rowCount, the row after the info block's last key, so the legend
                    // comes directly below it; the legend's own empty first row separates the two.
                    WriteBinLegend(workbook, mapSheet, 0, rowCount, binNames, styles);
                    AddBlankArea(workbook, mapSheet, nextColumn, 0, 1, rowCount);
                    WriteTitle(workbook, mapSheet, names[t], 4, 1);
                    DrawAxes(workbook, mapSheet, 4, 1, maxColumns + 2, maxRows + 2, range);
                    FillMap(workbook, mapSheet, 5, 2, maps.Tables[t], styles);
                    nextColumn = 0;
                    rowCount = 0;
                }
            }
            nextColumn = 0;
            rowCount = 0;
            outputStream = new FileStream(path, FileMode.Create);
            workbook.Write(outputStream);
            outputStream.Close();
            outputStream = null;
            workbook.Close();
            workbook = null;
        }

        /// <summary>
        /// Returns the smallest box that covers every wafer's coordinates, as [minX, maxX, minY,
        /// maxY], the layout that DrawAxes and WriteTextMap read. The first wafer seeds the box;
        /// with no wafers the result stays [0, 0, 0, 0].
        /// </summary>
        private short[] GetCoordinateRange(Dictionary<string, List<Dalderen.WaferMapData>> wafers)
        {
            short[] range = new short[4];
            bool initialized = false;
            foreach (string lot in wafers.Keys)
            {
                foreach (Dalderen.WaferMapData wafer in wafers[lot])
                {
                    if (initialized == false)
                    {
                        initialized = true;
                        range[1] = wafer.MaxXCoord;
                        range[0] = wafer.MinXCoord;
                        range[3] = wafer.MaxYCoord;
                        range[2] = wafer.MinYCoord;
                    }
                    else
                    {
                        if (wafer.MaxXCoord > range[1]) range[1] = wafer.MaxXCoord;
                        if (wafer.MinXCoord < range[0]) range[0] = wafer.MinXCoord;
                        if (wafer.MaxYCoord > range[3]) range[3] = wafer.MaxYCoord;
                        if (wafer.MinYCoord < range[2]) range[2] = wafer.MinYCoord;
                    }
                }
            }
            return range;
        }

        /// <summary>
        /// Builds, for each bin, a dictionary seeded with firstName and secondName at 0, then sets
        /// each lot key to that wafer's count. When a lot holds several wafers, each later wafer's
        /// count replaces the earlier one for that lot. A lot key that matches neither name adds a
        /// third entry.
        /// </summary>
        private Dictionary<ushort, Dictionary<string, int>> BuildBinCountsByLot(Dictionary<string, List<Dalderen.WaferMapData>> wafers, string firstName, string secondName)
        {
            Dictionary<ushort, Dictionary<string, int>> result = new Dictionary<ushort, Dictionary<string, int>>();
            foreach (string lot in wafers.Keys)
            {
                foreach (Dalderen.WaferMapData wafer in wafers[lot])
                {
                    foreach (ushort bin in wafer.BinSumDict.Keys)
                    {
                        if (!result.ContainsKey(bin))
                        {
                            result.Add(bin, new Dictionary<string, int> { { firstName, 0 }, { secondName, 0 } });
                        }
                        result[bin][lot] = wafer.BinSumDict[bin];
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Builds, for every bin found in either wafer, its count in the first wafer under
        /// firstName and in the second under secondName, with 0 for a wafer that lacks the bin.
        /// Example: first {1: 900, 3: 20} and second {1: 880, 4: 5} give bin 3 {first: 20, second:
        /// 0} and bin 4 {first: 0, second: 5}.
        /// </summary>
        private Dictionary<ushort, Dictionary<string, int>> BuildBinComparison(string firstName, string secondName, Dalderen.WaferMapData first, Dalderen.WaferMapData second)
        {
            Dictionary<ushort, Dictionary<string, int>> result = new Dictionary<ushort, Dictionary<string, int>>();
            foreach (ushort bin in first.BinSumDict.Keys)
            {
                if (!result.ContainsKey(bin))
                {
                    result.Add(bin, new Dictionary<string, int> { { firstName, first.BinSumDict[bin] }, { secondName, 0 } });
                }
                else
                {
                    result[bin][firstName] = first.BinSumDict[bin];
                }
            }
            foreach (ushort bin in second.BinSumDict.Keys)
            {
                if (!result.ContainsKey(bin))
                {
                    result.Add(bin, new Dictionary<string, int> { { firstName, 0 }, { secondName, second.BinSumDict[bin] } });
                }
                else
                {
                    result[bin][secondName] = second.BinSumDict[bin];
                }
            }
            return result;
        }

        /// <summary>
        /// Collects every bin seen in any wafer. The count kept is the one from the first wafer
        /// that has the bin, not a sum: wafer A with bin 3 = 10 followed by wafer B with bin 3 = 7
        /// gives 10.
        /// </summary>
        private Dictionary<ushort, int> MergeBinCounts(Dictionary<string, List<Dalderen.WaferMapData>> wafers)
        {
            Dictionary<ushort, int> counts = new Dictionary<ushort, int>();
            foreach (string lot in wafers.Keys)
            {
                foreach (Dalderen.WaferMapData wafer in wafers[lot])
                {
                    foreach (ushort bin in wafer.BinSumDict.Keys)
                    {
                        if (!counts.ContainsKey(bin)) counts.Add(bin, wafer.BinSumDict[bin]);
                    }
                }
            }
            return counts;
        }

        /// <summary>
        /// Union of both wafers' bins; for a bin found in both, the second wafer's count overwrites
        /// the first. The result feeds BuildBinStyles, which reads only the keys.
        /// </summary>
        private Dictionary<ushort, int> MergePairBinCounts(string firstName, string secondName, Dalderen.WaferMapData first, Dalderen.WaferMapData second)
        {
            Dictionary<ushort, int> counts = new Dictionary<ushort, int>();
            foreach (ushort bin in first.BinSumDict.Keys) { counts[bin] = first.BinSumDict[bin]; }
            foreach (ushort bin in second.BinSumDict.Keys) { counts[bin] = second.BinSumDict[bin]; }
            return counts;
        }

        /// <summary>
        /// Distinct bins over all wafers, sorted in ascending order; this fixes the row order of
        /// the comparison table.
        /// </summary>
        private List<ushort> GetSortedBins(Dictionary<string, List<Dalderen.WaferMapData>> wafers)
        {
            List<ushort> bins = new List<ushort>();
            foreach (string lot in wafers.Keys)
            {
                foreach (Dalderen.WaferMapData wafer in wafers[lot])
                {
                    foreach (ushort bin in wafer.BinSumDict.Keys)
                    {
                        if (!bins.Contains(bin)) { bins.Add(bin); }
                    }
                }
            }
            bins.Sort();
            return bins;
        }

        /// <summary>
        /// Distinct pass bins over all wafers, in the order they are first seen.
        /// </summary>
        private List<ushort> GetPassBins(Dictionary<string, List<Dalderen.WaferMapData>> wafers)
        {
            List<ushort> bins = new List<ushort>();
            foreach (string lot in wafers.Keys)
            {
                foreach (Dalderen.WaferMapData wafer in wafers[lot])
                {
                    foreach (ushort bin in wafer.PassBinList)
                    {
                        if (!bins.Contains(bin)) { bins.Add(bin); }
                    }
                }
            }
            return bins;
        }

        /// <summary>
        /// Bin names over all wafers; when wafers disagree, the first name seen for a bin is kept.
        /// </summary>
        private Dictionary<ushort, string> GetBinNames(Dictionary<string, List<Dalderen.WaferMapData>> wafers)
        {
            Dictionary<ushort, string> names = new Dictionary<ushort, string>();
            foreach (string lot in wafers.Keys)
            {
                foreach (Dalderen.WaferMapData wafer in wafers[lot])
                {
                    foreach (ushort bin in wafer.BinNameDict.Keys)
                    {
                        if (!names.ContainsKey(bin)) { names.Add(bin, wafer.BinNameDict[bin]); }
                    }
                }
            }
            return names;
        }

        /// <summary>
        /// Builds a bordered 10-point table style. The default colour 8 leaves the fill unset; any
        /// other index becomes a solid fill. percent applies the built-in data format that
        /// HSSFDataFormat finds for the string at entry 228.
        /// </summary>
        private ICellStyle CreateTableStyle(XSSFWorkbook book, HorizontalAlignment alignment = HorizontalAlignment.Left, short color = 8, bool percent = false, bool bold = false)
        {
            ICellStyle style = book.CreateCellStyle();
            IFont font = book.CreateFont();
            font.FontName = StringResources.StringTable.GetString(56);
            font.FontHeightInPoints = 10;
            font.IsBold = bold;
            style.SetFont(font);
            style.Alignment = alignment;
            style.VerticalAlignment = VerticalAlignment.Center;
            style.BorderBottom = BorderStyle.Thin;
            style.BorderLeft = BorderStyle.Thin;
            style.BorderRight = BorderStyle.Thin;
            style.BorderTop = BorderStyle.Thin;
            if (color != 8)
            {
                style.FillForegroundColor = color;
                style.FillPattern = FillPattern.SolidForeground;
            }
            if (percent)
            {
                style.DataFormat = HSSFDataFormat.GetBuiltinFormat(StringResources.StringTable.GetString(228));
            }
            return style;
        }

        /// <summary>
        /// Draws a cell-by-cell comparison of two maps into a frame already drawn by DrawAxes. It
        /// returns a table of the positions that differ, as (x, y, first bin, second bin). It scans
        /// the larger of the two maps' row and column counts, mirrors each map by orientation
        /// separately, and turns scan positions into wafer coordinates from range. Equal bins show
        /// the bin number with fill 11, differing positions show both values with binColors[0], and
        /// positions empty in both get the empty-die style.
        /// </summary>
        private DataTable WriteDifferenceMap(XSSFWorkbook book, XSSFSheet sheet, int left, int top, short[] range, string firstName, string secondName, DataTable firstMap, DataTable secondMap)
        {
            ICellStyle emptyStyle = CreateEmptyDieStyle(book);
            ICellStyle sameStyle = CreateBinStyle(book, 11);
            ICellStyle diffStyle = CreateBinStyle(book, binColors[0]);
            DataTable differences = new DataTable(StringResources.StringTable.GetString(242));
            differences.Columns.Add(StringResources.StringTable.GetString(280), typeof(int));
            differences.Columns.Add(StringResources.StringTable.GetString(296), typeof(int));
            differences.Columns.Add(firstName, typeof(int));
            differences.Columns.Add(secondName, typeof(int));
            int columns = firstMap.Columns.Count;
            int rows = firstMap.Rows.Count;
            int x = 0;
            int y = 0;
            if (secondMap.Columns.Count > columns) columns = secondMap.Columns.Count;
            if (secondMap.Rows.Count > rows) rows = secondMap.Rows.Count;
            int sheetRowIndex = top;
            for (int r = 0; r < rows; r++)
            {
                // y = minY + r, or maxY - r for orientations 2 and 3. With Y from 0 to 9 and
                // orientation 2, scan row 0 has y = 9.
                y = r + range[2];
                if (orientation == 2 || orientation == 3) y = range[3] - r;
                IRow sheetRow = sheet.GetRow(sheetRowIndex);
                int col = left;
                for (int c = 0; c < columns; c++)
                {
                    x = c + range[0];
                    // Likewise, x = minX + c, or maxX - c for orientations 3 and 4.
                    if (orientation == 3 || orientation == 4) x = range[1] - c;
                    ICell cell = sheetRow.GetCell(col);
                    ushort firstBin = 0xffff;
                    bool same = true;
                    string text = "";
                    // A position outside the first map counts as a difference whatever the second
                    // map holds.
                    if (firstMap.Rows.Count <= r || firstMap.Columns.Count <= c)
                    {
                        same = false;
                        text = StringResources.StringTable.GetString(312);
                    }
                    else
                    {
                        object firstValue = firstMap.Rows[r][c];
                        int firstRow = r;
                        int firstColumn = c;
                        if (orientation == 2 || orientation == 3) firstRow = firstMap.Rows.Count - r - 1;
                        if (orientation == 3 || orientation == 4) firstColumn = firstMap.Columns.Count - c - 1;
                        // The flipped index is checked again against the first map's own size; an
                        // index out of range reads as empty.
                        if (firstRow >= 0 && firstRow < firstMap.Rows.Count && firstColumn >= 0 && firstColumn < firstMap.Columns.Count) firstValue = firstMap.Rows[firstRow][firstColumn];
                        else firstValue = DBNull.Value;
                        if (firstValue == null || firstValue == DBNull.Value)
                        {
                            firstBin = 0xffff;
                            text = StringResources.StringTable.GetString(312);
                        }
                        else
                        {
                            firstBin = (ushort)firstValue;
                            // The text starts with the first bin followed by the separator string;
                            // the second bin is added only when the two differ.
                            text = firstBin + StringResources.StringTable.GetString(312);
                        }
                    }
                    if (secondMap.Rows.Count <= r || secondMap.Columns.Count <= c)
                    {
                        same = false;
                        // Outside the second map a row is recorded even when the first side is
                        // empty; both bin columns are then null.
                        if (firstBin == 0xffff) differences.Rows.Add(x, y, DBNull.Value, DBNull.Value);
                        else differences.Rows.Add(x, y, firstBin, DBNull.Value);
                    }
                    else
                    {
                        object secondValue = secondMap.Rows[r][c];
                        int secondRow = r;
                        int secondColumn = c;
                        if (orientation == 2 || orientation == 3) secondRow = secondMap.Rows.Count - r - 1;
                        if (orientation == 3 || orientation == 4) secondColumn = secondMap.Columns.Count - c - 1;
                        if (secondRow >= 0 && secondRow < secondMap.Rows.Count && secondColumn >= 0 && secondColumn < secondMap.Columns.Count) secondValue = secondMap.Rows[secondRow][secondColumn];
                        else secondValue = DBNull.Value;
                        if (secondValue == null || secondValue == DBNull.Value)
                        {
                            // An empty second position matches an empty first one; it counts as a
                            // difference only when the first side has a die.
                            if (firstBin != 0xffff)
                            {
                                same = false;
                                differences.Rows.Add(x, y, firstBin, DBNull.Value);
                            }
                        }
                        else
                        {
                            ushort secondBin = (ushort)secondValue;
                            // When the first side is empty and the second has a die, firstBin is
                            // still 0xFFFF here, so the recorded row carries 65535 as its first
                            // bin; the list sheet leaves that value blank.
                            if (secondBin != firstBin)
                            {
                                same = false;
                                text += secondBin.ToString();
                                differences.Rows.Add(x, y, firstBin, secondBin);
                            }
                        }
                    }
                    if (!same)
                    {
                        cell.SetCellValue(text);
                        cell.CellStyle = diffStyle;
                    }
                    else
                    {
                        if (firstBin == 0xffff)
                        {
                            cell.CellStyle = emptyStyle;
                        }
                        else
                        {
                            cell.SetCellValue(firstBin);
                            cell.CellStyle = sameStyle;
                        }
                    }
                    col++;
                }
                sheetRowIndex++;
            }
            return differences;
        }

        /// <summary>
        /// Compares two wafers and saves a workbook with a summary sheet, a map sheet for each
        /// wafer, a difference map, a list of the dies that differ and a bin transition matrix. It
        /// acts only when wafers holds exactly two lots, taking the first wafer of each, or when
        /// the first lot holds exactly two wafers. Otherwise it returns without writing a file.
        /// </summary>
        public void ExportWaferComparison(string path, Dictionary<string, List<Dalderen.WaferMapData>> wafers, int mapOrientation = 1)
        {
            List<string> lotIds = wafers.Keys.ToList();
            // With three or more lots, it compares the first two wafers of the first lot, provided
            // that lot holds exactly two.
            if (lotIds.Count == 2 || wafers[lotIds[0]].Count == 2)
            {
                orientation = mapOrientation;
                Dalderen.WaferMapData first = wafers[lotIds[0]][0];
                Dalderen.WaferMapData second = first;
                string firstName = lotIds[0] + StringResources.StringTable.GetString(318) + first.WAFER_ID;
                string secondName = "";
                if (lotIds.Count == 2)
                {
                    secondName = lotIds[1] + StringResources.StringTable.GetString(318) + wafers[lotIds[1]][0].WAFER_ID;
                    second = wafers[lotIds[1]][0];
                }
                else
                {
                    // For two wafers of the same lot, the second name uses the wafer's LOT_ID
                    // field, while the first name uses the dictionary key.
                    secondName = wafers[lotIds[0]][1].LOT_ID + StringResources.StringTable.GetString(318) + wafers[lotIds[0]][1].WAFER_ID;
                    second = wafers[lotIds[0]][1];
                }
                // The coordinate box, pass bins, names and bin list come from every wafer in
                // wafers, not only the two being compared.
                short[] range = GetCoordinateRange(wafers);
                List<ushort> passBins = GetPassBins(wafers);
                Dictionary<ushort, string> binNames = GetBinNames(wafers);
                List<ushort> bins = GetSortedBins(wafers);
                Dictionary<ushort, Dictionary<string, int>> binComparison = BuildBinComparison(firstName, secondName, first, second);
                Dictionary<ushort, int> binCounts = MergePairBinCounts(firstName, secondName, first, second);
                workbook = new XSSFWorkbook();
                int columnCount = 9;
                int rowIndex = 0;
                // Sheets are created in tab order: summary, first map, second map, difference map,
                // difference list and matrix.
                XSSFSheet summarySheet = (XSSFSheet)workbook.CreateSheet(StringResources.StringTable.GetString(328));
                ICellStyle normalStyle = CreateTableStyle(workbook, HorizontalAlignment.Left, 8, false, false);
                ICellStyle headerStyle = CreateTableStyle(workbook, HorizontalAlignment.Center, 51, false, false);
                ICellStyle centerStyle = CreateTableStyle(workbook, HorizontalAlignment.Center, 8, false, false);
                ICellStyle percentStyle = CreateTableStyle(workbook, HorizontalAlignment.Right, 8, true, false);
                headerStyle.FillForegroundColor = 51;
                IRow row;
                XSSFSheet firstSheet;
                Dictionary<ushort, ICellStyle> mapStyles;
                int mapWidth, mapHeight;
                XSSFSheet secondSheet, differenceSheet;
                DataTable differences;
                XSSFSheet differenceListSheet;
                Dictionary<ushort, uint> firstCounts, secondCounts;
                Dictionary<ushort, Dictionary<ushort, uint>> transitions;
                uint totalDies;
                List<ushort> allBins;
                ICellStyle passStyle, sameStyle;
                XSSFSheet matrixSheet;
                int matrixRow, matrixColumn;
                Dictionary<ushort, int> binColumns;
                IRow headerRow;
                ICell cell;
                IRow secondCountRow, secondSameRow, secondChangedRow;
                // Summary grid: rows 0 to 14 over nine columns with the normal style, then an
                // empty row 15; the bin table starts at row 16.
                for (int r = 0; r < 15; r++)
                {
                    IRow newRow = summarySheet.CreateRow(r);
                    for (int c = 0; c < columnCount; c++) { newRow.CreateCell(c).CellStyle = normalStyle; }
                }
                summarySheet.CreateRow(15);
                rowIndex = 16;
                columnCount = 9;
                row = summarySheet.GetRow(0);
                // Row 0 holds a title merged across all nine columns, and row 1 holds three
                // headings, each merged over three columns.
                summarySheet.AddMergedRegion(new CellRangeAddress(0, 0, 0, columnCount - 1));
                row.Cells[0].CellStyle = headerStyle;
                row.Cells[0].SetCellValue(StringResources.StringTable.GetString(362));
                row = summarySheet.GetRow(1);
                summarySheet.AddMergedRegion(new CellRangeAddress(1, 1, 0, 2));
                row.Cells[0].CellStyle = headerStyle;
                row.Cells[0].SetCellValue(StringResources.StringTable.GetString(416));
                summarySheet.AddMergedRegion(new CellRangeAddress(1, 1, 3, 5));
                row.Cells[3].CellStyle = headerStyle;
                row.Cells[3].SetCellValue(StringResources.StringTable.GetString(428));
                summarySheet.AddMergedRegion(new CellRangeAddress(1, 1, 6, 8));
                row.Cells[6].CellStyle = headerStyle;
                row.Cells[6].SetCellValue(StringResources.StringTable.GetString(446));
                // Rows 2 to 14 each hold a label over columns 0 to 2 and the two wafers' values
                // over columns 3 to 5 and 6 to 8. The LotInfoDict lookups have no ContainsKey
                // check, so both wafers need those keys or the indexer throws
                // KeyNotFoundException; the WaferInfoDict rows fall back to a default instead.
                for (int r = 2; r < 15; r++)
                {
                    string label = StringResources.StringTable.GetString(466);
                    string firstValue = "";
                    string secondValue = "";
                    switch (r)
                    {
                        case 2:
                            label = StringResources.StringTable.GetString(466);
                            firstValue = first.LotInfoDict[StringResources.StringTable.GetString(490)];
                            secondValue = second.LotInfoDict[StringResources.StringTable.GetString(490)];
                            break;
                        case 3:
                            label = StringResources.StringTable.GetString(510);
                            firstValue = first.LOT_ID;
                            secondValue = second.LOT_ID;
                            break;
                        case 4:
                            label = StringResources.StringTable.GetString(526);
                            firstValue = first.WAFER_ID;
                            secondValue = second.WAFER_ID;
                            break;
                        case 5:
                            label = StringResources.StringTable.GetString(546);
                            firstValue = first.LotInfoDict[StringResources.StringTable.GetString(564)];
                            secondValue = second.LotInfoDict[StringResources.StringTable.GetString(564)];
                            break;
                        case 6:
                            label = StringResources.StringTable.GetString(584);
                            firstValue = first.LotInfoDict[StringResources.StringTable.GetString(612)];
                            secondValue = second.LotInfoDict[StringResources.StringTable.GetString(612)];
                            break;
                        case 7:
                            label = StringResources.StringTable.GetString(630);
                            firstValue = first.TotalCount.ToString();
                            secondValue = second.TotalCount.ToString();
                            break;
                        case 8:
                            label = StringResources.StringTable.GetString(654);
                            firstValue = first.GoodCount.ToString();
                            secondValue = second.GoodCount.ToString();
                            break;
                        case 9:
                            label = StringResources.StringTable.GetString(674);
                            // Yield is GoodCount * 100 / TotalCount in double arithmetic, so 950
                            // good out of 1000 gives 95. A TotalCount of 0 gives infinity or NaN
                            // rather than an exception.
                            firstValue = (first.GoodCount * 100d / first.TotalCount).ToString(StringResources.StringTable.GetString(688)) + StringResources.StringTable.GetString(700);
                            secondValue = (second.GoodCount * 100d / second.TotalCount).ToString(StringResources.StringTable.GetString(688)) + StringResources.StringTable.GetString(700);
                            break;
                        case 10:
                            label = StringResources.StringTable.GetString(706);
                            if (first.WaferInfoDict.ContainsKey(StringResources.StringTable.GetString(732))) firstValue = first.WaferInfoDict[StringResources.StringTable.GetString(732)];
                            else firstValue = StringResources.StringTable.GetString(750);
                            if (second.WaferInfoDict.ContainsKey(StringResources.StringTable.GetString(732))) secondValue = second.WaferInfoDict[StringResources.StringTable.GetString(732)];
                            else secondValue = StringResources.StringTable.GetString(750);
                            break;
                        case 11:
                            label = StringResources.StringTable.GetString(756);
                            firstValue = first.LotInfoDict[StringResources.StringTable.GetString(778)];
                            secondValue = second.LotInfoDict[StringResources.StringTable.GetString(778)];
                            break;
                        case 12:
                            label = StringResources.StringTable.GetString(798);
                            firstValue = first.LotInfoDict[StringResources.StringTable.GetString(820)];
                            secondValue = second.LotInfoDict[StringResources.StringTable.GetString(820)];
                            break;
                        case 13:
                            label = StringResources.StringTable.GetString(840);
                            if (first.WaferInfoDict.ContainsKey(StringResources.StringTable.GetString(870))) firstValue = first.WaferInfoDict[StringResources.StringTable.GetString(870)];
                            else firstValue = "";
                            if (second.WaferInfoDict.ContainsKey(StringResources.StringTable.GetString(870))) secondValue = second.WaferInfoDict[StringResources.StringTable.GetString(870)];
                            else secondValue = "";
                            break;
                        case 14:
                            label = StringResources.StringTable.GetString(888);
                            if (first.WaferInfoDict.ContainsKey(StringResources.StringTable.GetString(918))) firstValue = first.WaferInfoDict[StringResources.StringTable.GetString(918)];
                            else firstValue = "";
                            if (second.WaferInfoDict.ContainsKey(StringResources.StringTable.GetString(918))) secondValue = second.WaferInfoDict[StringResources.StringTable.GetString(918)];
                            else secondValue = "";
                            break;
                    }
                    row = summarySheet.GetRow(r);
                    summarySheet.AddMergedRegion(new CellRangeAddress(r, r, 0, 2));
                    row.Cells[0].CellStyle = normalStyle;
                    row.Cells[0].SetCellValue(label);
                    summarySheet.AddMergedRegion(new CellRangeAddress(r, r, 3, 5));
                    row.Cells[3].CellStyle = normalStyle;
                    row.Cells[3].SetCellValue(firstValue);
                    summarySheet.AddMergedRegion(new CellRangeAddress(r, r, 6, 8));
                    row.Cells[6].CellStyle = normalStyle;
                    row.Cells[6].SetCellValue(secondValue);
                }
                // Three header rows for the bin table: a title across all nine columns, group
                // headings, and sub-headings for each count and fraction pair.
                for (int r = rowIndex; r < rowIndex + 3; r++)
                {
                    IRow newRow = summarySheet.CreateRow(r);
                    for (int c = 0; c < columnCount; c++) { newRow.CreateCell(c).CellStyle = headerStyle; }
                }
                row = summarySheet.GetRow(rowIndex);
                summarySheet.AddMergedRegion(new CellRangeAddress(rowIndex, rowIndex, 0, columnCount - 1));
                row.Cells[0].CellStyle = headerStyle;
                row.Cells[0].SetCellValue(StringResources.StringTable.GetString(936));
                row = summarySheet.GetRow(rowIndex + 1);
                row.Cells[0].SetCellValue(StringResources.StringTable.GetString(988));
                row.Cells[1].SetCellValue(StringResources.StringTable.GetString(1000));
                row.Cells[3].SetCellValue(firstName);
                row.Cells[5].SetCellValue(secondName);
                row.Cells[7].SetCellValue(StringResources.StringTable.GetString(1032));
                row = summarySheet.GetRow(rowIndex + 2);
                row.Cells[3].SetCellValue(StringResources.StringTable.GetString(1056));
                row.Cells[4].SetCellValue(StringResources.StringTable.GetString(674));
                row.Cells[5].SetCellValue(StringResources.StringTable.GetString(1056));
                row.Cells[6].SetCellValue(StringResources.StringTable.GetString(674));
                row.Cells[7].SetCellValue(StringResources.StringTable.GetString(1056));
                row.Cells[8].SetCellValue(StringResources.StringTable.GetString(674));
                // The bin and name headings span both header rows; each of the three group
                // headings spans one count column and one fraction column.
                summarySheet.AddMergedRegion(new CellRangeAddress(rowIndex + 1, rowIndex + 2, 0, 0));
                summarySheet.AddMergedRegion(new CellRangeAddress(rowIndex + 1, rowIndex + 2, 1, 2));
                summarySheet.AddMergedRegion(new CellRangeAddress(rowIndex + 1, rowIndex + 1, 3, 4));
                summarySheet.AddMergedRegion(new CellRangeAddress(rowIndex + 1, rowIndex + 1, 5, 6));
                summarySheet.AddMergedRegion(new CellRangeAddress(rowIndex + 1, rowIndex + 1, 7, 8));
                rowIndex += 3;
                // One row for each bin in the sorted bin list.
                for (int r = rowIndex; r < rowIndex + bins.Count; r++)
                {
                    IRow newRow = summarySheet.CreateRow(r);
                    for (int c = 0; c < columnCount; c++) { newRow.CreateCell(c).CellStyle = normalStyle; }
                }
                foreach (ushort bin in bins)
                {
                    row = summarySheet.GetRow(rowIndex);
                    row.Cells[0].SetCellValue(StringResources.StringTable.GetString(1070) + bin.ToString());
                    if (binNames.ContainsKey(bin)) row.Cells[1].SetCellValue(binNames[bin]);
                    summarySheet.AddMergedRegion(new CellRangeAddress(rowIndex, rowIndex, 1, 2));
                    // For each bin: counts in columns 3 and 5, each divided by its own wafer's
                    // TotalCount in columns 4 and 6. Column 7 holds the change, second minus
                    // first, and column 8 holds that change divided by the second wafer's total.
                    // Example: 40 of 1000 and 55 of 1100 give 0.04, 0.05, 15 and about 0.0136.
                    row.Cells[3].SetCellValue(binComparison[bin][firstName]);
                    row.Cells[4].SetCellValue(binComparison[bin][firstName] / (double)first.TotalCount);
                    row.Cells[4].CellStyle = percentStyle;
                    row.Cells[5].SetCellValue(binComparison[bin][secondName]);
                    row.Cells[6].SetCellValue(binComparison[bin][secondName] / (double)second.TotalCount);
                    row.Cells[6].CellStyle = percentStyle;
                    row.Cells[7].SetCellValue(binComparison[bin][secondName] - binComparison[bin][firstName]);
                    row.Cells[8].SetCellValue((binComparison[bin][secondName] - binComparison[bin][firstName]) / (double)second.TotalCount);
                    row.Cells[8].CellStyle = percentStyle;
                    rowIndex++;
                }
                // Each map sheet is framed from the shared coordinate box rather than the table
                // size: with X from -3 to 5, the map is 9 columns wide and the frame 11.
                firstSheet = (XSSFSheet)workbook.CreateSheet(firstName + StringResources.StringTable.GetString(1080));
                firstSheet.DefaultRowHeightInPoints = 14.15f;
                // Styles cover the bins of the two compared wafers; pass bins are taken from every
                // wafer.
                mapStyles = BuildBinStyles(workbook, binCounts, passBins);
                nextColumn = 0;
                rowCount = 0;
                mapWidth = range[1] - range[0] + 1;
                mapHeight = range[3] - range[2] + 1;
                // With rowCount 0 this creates no cells and only sets nextColumn to 1. WriteTitle
                // then widens column 4 and sets nextColumn to 5.
                AddBlankArea(workbook, firstSheet, nextColumn, 0, 1, rowCount);
                WriteTitle(workbook, firstSheet, first.WAFER_ID, 4, 1);
                DrawAxes(workbook, firstSheet, 4, 1, mapWidth + 2, mapHeight + 2, range);
                FillMap(workbook, firstSheet, 5, 2, first.MapTable, mapStyles);
                secondSheet = (XSSFSheet)workbook.CreateSheet(secondName + StringResources.StringTable.GetString(1080));
                secondSheet.DefaultRowHeightInPoints = 14.15f;
                nextColumn = 0;
                rowCount = 0;
                AddBlankArea(workbook, secondSheet, nextColumn, 0, 1, rowCount);
                WriteTitle(workbook, secondSheet, second.WAFER_ID, 4, 1);
                DrawAxes(workbook, secondSheet, 4, 1, mapWidth + 2, mapHeight + 2, range);
                FillMap(workbook, secondSheet, 5, 2, second.MapTable, mapStyles);
                // The difference sheet is titled with the second wafer's ID and uses the same
                // frame layout as the two map sheets.
                differenceSheet = (XSSFSheet)workbook.CreateSheet(StringResources.StringTable.GetString(1092));
                differenceSheet.DefaultRowHeightInPoints = 14.15f;
                nextColumn = 0;
                rowCount = 0;
                AddBlankArea(workbook, differenceSheet, nextColumn, 0, 1, rowCount);
                WriteTitle(workbook, differenceSheet, second.WAFER_ID, 4, 1);
                DrawAxes(workbook, differenceSheet, 4, 1, mapWidth + 2, mapHeight + 2, range);
                differences = WriteDifferenceMap(workbook, differenceSheet, 5, 2, range, firstName, secondName, first.MapTable, second.MapTable);
                differenceListSheet = (XSSFSheet)workbook.CreateSheet(StringResources.StringTable.GetString(1112));
                if (differences != null)
                {
                    // The header row repeats the column names of the difference table.
                    IRow listRow = differenceListSheet.CreateRow(0);
                    for (int c = 0; c < differences.Columns.Count; c++)
                    {
                        ICell headerCell = listRow.CreateCell(c);
                        headerCell.SetCellValue(differences.Columns[c].ColumnName);
                    }
                    if (differences.Rows.Count > 0)
                    {
                        for (int r = 0; r < differences.Rows.Count; r++)
                        {
                            listRow = differenceListSheet.CreateRow(r + 1);
                            for (int c = 0; c < differences.Columns.Count; c++)
                            {
                                ICell valueCell = listRow.CreateCell(c);
                                object value = differences.Rows[r][c];
                                if (value != DBNull.Value && value != null)
                                {
                                    // The difference table's columns were declared int, which the
                                    // cast relies on; values of 65535 and nulls stay blank.
                                    int number = (int)value;
                                    if (number != 0xffff) valueCell.SetCellValue(number);
                                }
                            }
                        }
                    }
                }
                // The transition count walks the first map's raw table positions without
                // orientation flips, and pairs each one with the second map at the same row and
                // column.
                firstCounts = new Dictionary<ushort, uint>();
                secondCounts = new Dictionary<ushort, uint>();
                transitions = new Dictionary<ushort, Dictionary<ushort, uint>>();
                totalDies = 0;
                for (int r = 0; r < first.MapTable.Rows.Count; r++)
                {
                    for (int c = 0; c < first.MapTable.Columns.Count; c++)
                    {
                        ushort? firstBin;
                        firstBin = null;
                        if (first.MapTable.Rows[r][c] != DBNull.Value)
                        {
                            // totalDies counts dies in the first map only, and every fraction in
                            // the matrix is divided by it.
                            totalDies++;
                            firstBin = (ushort)first.MapTable.Rows[r][c];
                            if (firstCounts.ContainsKey(firstBin.Value)) { firstCounts[firstBin.Value]++; }
                            else { firstCounts[firstBin.Value] = 1; }
                        }
                        // Dies of the second map are counted only at positions that also lie
                        // inside the first map's table.
                        if (r < second.MapTable.Rows.Count && c < second.MapTable.Columns.Count)
                        {
                            if (second.MapTable.Rows[r][c] != DBNull.Value)
                            {
                                ushort secondBin = (ushort)second.MapTable.Rows[r][c];
                                if (secondCounts.ContainsKey(secondBin)) { secondCounts[secondBin]++; }
                                else { secondCounts[secondBin] = 1; }
                                // transitions[a][b] counts the positions where the first wafer has
                                // bin a and the second has bin b.
                                if (firstBin != null)
                                {
                                    if (transitions.ContainsKey(firstBin.Value))
                                    {
                                        if (transitions[firstBin.Value].ContainsKey(secondBin)) { transitions[firstBin.Value][secondBin]++; }
                                        else { transitions[firstBin.Value][secondBin] = 1; }
                                    }
                                    else
                                    {
                                        transitions[firstBin.Value] = new Dictionary<ushort, uint> { { secondBin, 1 } };
                                    }
                                }
                            }
                        }
                    }
                }
                // The matrix axes use the sorted union of the bins seen in either map.
                allBins = firstCounts.Keys.ToList();
                foreach (ushort bin in secondCounts.Keys)
                {
                    if (!allBins.Contains(bin)) { allBins.Add(bin); }
                }
                allBins.Sort();
                // The first wafer's pass bins use fill index 41 on both matrix axes; diagonal
                // cells use bold text with no fill.
                passStyle = CreateTableStyle(workbook, HorizontalAlignment.Center, 41, false, false);
                sameStyle = CreateTableStyle(workbook, HorizontalAlignment.Center, 8, false, true);
                matrixSheet = (XSSFSheet)workbook.CreateSheet(StringResources.StringTable.GetString(1144));
                matrixRow = 0;
                matrixColumn = 0;
                binColumns = new Dictionary<ushort, int>();
                // Header row: the total die count in the corner cell, one column per bin, then
                // three summary columns.
                headerRow = matrixSheet.CreateRow(matrixRow++);
                cell = headerRow.CreateCell(matrixColumn++);
                cell.SetCellValue(totalDies);
                cell.CellStyle = normalStyle;
                for (int n = 0; n < allBins.Count; n++)
                {
                    // binColumns maps each bin to its column, so both the transition cells and the
                    // second wafer's rows can find it.
                    binColumns[allBins[n]] = matrixColumn;
                    cell = headerRow.CreateCell(matrixColumn++);
                    cell.SetCellValue(allBins[n]);
                    if (first.PassBinList.Contains(allBins[n])) cell.CellStyle = passStyle;
                    else cell.CellStyle = headerStyle;
                }
                // Trailing column headers: the first wafer's lot and wafer joined by the string at
                // entry 1178, then the labels at entries 1184 and 1198.
                cell = headerRow.CreateCell(matrixColumn++);
                cell.CellStyle = normalStyle;
                cell.SetCellValue(first.LOT_ID + StringResources.StringTable.GetString(1178) + first.WAFER_ID);
                cell = headerRow.CreateCell(matrixColumn++);
                cell.CellStyle = normalStyle;
                cell.SetCellValue(StringResources.StringTable.GetString(1184));
                cell = headerRow.CreateCell(matrixColumn++);
                cell.CellStyle = normalStyle;
                cell.SetCellValue(StringResources.StringTable.GetString(1198));
                // One row per bin of the first wafer. Each cell under a bin of the second wafer
                // holds how many dies moved from the row's bin to that bin, and the diagonal is
                // bold.
                for (int n = 0; n < allBins.Count; n++)
                {
                    IRow binRow = matrixSheet.CreateRow(matrixRow++);
                    for (int c = 0; c < matrixColumn; c++) { binRow.CreateCell(c).CellStyle = normalStyle; }
                    cell = binRow.GetCell(0);
                    if (first.PassBinList.Contains(allBins[n])) cell.CellStyle = passStyle;
                    else cell.CellStyle = headerStyle;
                    cell.SetCellValue(allBins[n]);
                    if (transitions.ContainsKey(allBins[n]))
                    {
                        foreach (ushort target in transitions[allBins[n]].Keys)
                        {
                            // Every target was counted in secondCounts, so it is in allBins and
                            // has a column.
                            cell = binRow.GetCell(binColumns[target]);
                            if (target == allBins[n]) cell.CellStyle = sameStyle;
                            cell.SetCellValue(transitions[allBins[n]][target]);
                        }
                    }
                    if (firstCounts.ContainsKey(allBins[n]))
                    {
                        // The last three columns hold the first wafer's count for this bin, the
                        // unchanged dies over totalDies, and the rest over totalDies. Example: 800
                        // dies in bin 1, of which 780 stay in bin 1, with totalDies 1000 give 800,
                        // 0.78 and 0.02.
                        binRow.GetCell(matrixColumn - 3).SetCellValue(firstCounts[allBins[n]]);
                        uint unchanged = 0;
                        if (transitions.ContainsKey(allBins[n]) && transitions[allBins[n]].ContainsKey(allBins[n])) unchanged = transitions[allBins[n]][allBins[n]];
                        cell = binRow.GetCell(matrixColumn - 2);
                        cell.SetCellValue(unchanged / (double)totalDies);
                        cell.CellStyle = percentStyle;
                        uint changed = 0;
                        if (firstCounts.ContainsKey(allBins[n])) changed = firstCounts[allBins[n]] - unchanged;
                        cell = binRow.GetCell(matrixColumn - 1);
                        cell.SetCellValue(changed / (double)totalDies);
                        cell.CellStyle = percentStyle;
                    }
                    else
                    {
                        // A bin found only in the second map gets zeros in these three columns.
                        binRow.GetCell(matrixColumn - 3).SetCellValue(0);
                        binRow.GetCell(matrixColumn - 2).SetCellValue(0);
                        binRow.GetCell(matrixColumn - 2).CellStyle = percentStyle;
                        binRow.GetCell(matrixColumn - 1).SetCellValue(0);
                        binRow.GetCell(matrixColumn - 1).CellStyle = percentStyle;
                    }
                }
                // Three rows under the matrix give, for each bin column, the second wafer's count,
                // its unchanged dies over totalDies and its other dies over totalDies.
                secondCountRow = matrixSheet.CreateRow(matrixRow++);
                secondSameRow = matrixSheet.CreateRow(matrixRow++);
                secondChangedRow = matrixSheet.CreateRow(matrixRow++);
                for (int c = 0; c < matrixColumn; c++)
                {
                    secondCountRow.CreateCell(c).CellStyle = normalStyle;
                    secondSameRow.CreateCell(c).CellStyle = normalStyle;
                    secondChangedRow.CreateCell(c).CellStyle = normalStyle;
                }
                // Row labels in column 0: the second wafer's lot and wafer, then the labels at
                // entries 1208 and 1198.
                secondCountRow.GetCell(0).SetCellValue(second.LOT_ID + StringResources.StringTable.GetString(1178) + second.WAFER_ID);
                secondSameRow.GetCell(0).SetCellValue(StringResources.StringTable.GetString(1208));
                secondChangedRow.GetCell(0).SetCellValue(StringResources.StringTable.GetString(1198));
                foreach (ushort bin in allBins)
                {
                    if (secondCounts.ContainsKey(bin))
                    {
                        secondCountRow.GetCell(binColumns[bin]).SetCellValue(secondCounts[bin]);
                        uint unchanged = 0;
                        if (transitions.ContainsKey(bin) && transitions[bin].ContainsKey(bin)) unchanged = transitions[bin][bin];
                        cell = secondSameRow.GetCell(binColumns[bin]);
                        cell.SetCellValue(unchanged / (double)totalDies);
                        cell.CellStyle = percentStyle;
                        uint changed = 0;
                        // changed counts the second wafer's dies in this bin that came from
                        // another bin, or whose position has no die in the first map.
                        if (secondCounts.ContainsKey(bin)) changed = secondCounts[bin] - unchanged;
                        cell = secondChangedRow.GetCell(binColumns[bin]);
                        cell.SetCellValue(changed / (double)totalDies);
                        cell.CellStyle = percentStyle;
                    }
                    else
                    {
                        secondCountRow.GetCell(binColumns[bin]).SetCellValue(0);
                        secondSameRow.GetCell(binColumns[bin]).SetCellValue(0);
                        secondSameRow.GetCell(binColumns[bin]).CellStyle = percentStyle;
                        secondChangedRow.GetCell(binColumns[bin]).SetCellValue(0);
                        secondChangedRow.GetCell(binColumns[bin]).CellStyle = percentStyle;
                    }
                }
                nextColumn = 0;
                rowCount = 0;
                // Any failure while saving is replaced by a new Exception carrying the message at
                // entry 1226; the original exception is not kept as its inner exception.
                try
                {
                    outputStream = new FileStream(path, FileMode.Create);
                    workbook.Write(outputStream);
                    outputStream.Close();
                    outputStream = null;
                    workbook.Close();
                    workbook = null;
                }
                catch (Exception)
                {
                    throw new Exception(StringResources.StringTable.GetString(1226));
                }
            }
        }

        /// <summary>
        /// Writes a text file with one line of lot info and one line of wafer info. When map has
        /// rows, it adds a symbol grid with coordinate labels, then a legend line and a count line
        /// covering every bin. The symbol state is reset first, so symbols for bins above 9 are
        /// handed out afresh for each file, in the order the bins are first met.
        /// </summary>
        public void WriteTextMap(string path, Dictionary<string, string> lotInfo, Dictionary<string, string> waferInfo, DataTable map, Dictionary<ushort, int> binCounts, short[] range, int mapOrientation = 1)
        {
            orientation = mapOrientation;
            nextSymbolIndex = 10;
            binSymbolMap.Clear();
            FileStream file = new FileStream(path, FileMode.Create, FileAccess.Write);
            StreamWriter writer = new StreamWriter(file);
            string lotLine = "";
            foreach (string key in lotInfo.Keys)
            {
                // Each entry is the key, the separator string at entry 1358, the value and the
                // terminator at entry 1364, all joined on one line.
                lotLine += key + StringResources.StringTable.GetString(1358) + lotInfo[key] + StringResources.StringTable.GetString(1364);
            }
            writer.WriteLine(lotLine);
            string waferLine = "";
            foreach (string key in waferInfo.Keys)
            {
                waferLine += key + StringResources.StringTable.GetString(1358) + waferInfo[key] + StringResources.StringTable.GetString(1364);
            }
            writer.WriteLine(waferLine);
            // With a null or empty map, only the two info lines are written.
            if (map != null && map.Rows.Count > 0)
            {
                short maxX = range[1];
                short maxY = range[3];
                short minX = range[0];
                short minY = range[2];
                // The grid is written only when the box has more than one X value and more than
                // one Y value; the legend is written either way.
                if (maxX != minX && maxY != minY)
                {
                    // Column labels are written vertically above the grid, indented to the same
                    // width of 6 that the row labels are padded to.
                    WriteColumnHeader(writer, minX, maxX, 6);
                    for (int r = 0; r < map.Rows.Count; r++)
                    {
                        // Row label: y = minY + r, or maxY - r with rows read from the bottom for
                        // orientations 2 and 3, the same flip the Excel maps use.
                        int y = minY + r;
                        if (orientation == 2 || orientation == 3) y = maxY - r;
                        // Row labels are left-padded to width 6 and followed by one padding string
                        // before the symbols.
                        writer.Write(Pad(y.ToString(), 6, false) + StringResources.StringTable.GetString(750));
                        DataRow dataRow = map.Rows[r];
                        if (orientation == 2 || orientation == 3) dataRow = map.Rows[map.Rows.Count - r - 1];
                        for (int c = 0; c < map.Columns.Count; c++)
                        {
                            object value = dataRow[c];
                            if (orientation == 3 || orientation == 4)
                            {
                                value = dataRow[map.Columns.Count - c - 1];
                            }
                            // A position with no die prints the padding string at entry 750, the
                            // same string Pad uses.
                            if (value == null || value == DBNull.Value)
                            {
                                writer.Write(StringResources.StringTable.GetString(750));
                            }
                            else
                            {
                                // Bins 0 to 9 use binSymbols[bin] directly. A larger bin takes the
                                // next entry, from index 10 on, the first time it is met, up to
                                // index 33. So 24 bins get their own symbols and any later ones
                                // share the fallback. Example: bins met as 12, 40, 12 get
                                // binSymbols[10], binSymbols[11] and binSymbols[10] again.
                                ushort bin = (ushort)value;
                                string symbol = StringResources.StringTable.GetString(1370);
                                if (bin > 9)
                                {
                                    if (!binSymbolMap.ContainsKey(bin))
                                    {
                                        if (nextSymbolIndex < 34) { binSymbolMap[bin] = binSymbols[nextSymbolIndex++]; }
                                        else binSymbolMap[bin] = symbol;
                                    }
                                    symbol = binSymbolMap[bin];
                                }
                                else symbol = binSymbols[bin];
                                writer.Write(symbol);
                            }
                        }
                        // Each grid row ends with the string at entry 1376 through Write, not
                        // WriteLine.
                        writer.Write(StringResources.StringTable.GetString(1376));
                    }
                }
                // The width of the padded label grows with maxX; Pad cuts any string longer than
                // that width.
                writer.WriteLine(StringResources.StringTable.GetString(1376) + Pad(StringResources.StringTable.GetString(1384), (maxX / 2) + 15, false) + StringResources.StringTable.GetString(1376));
                string legendLine = "";
                string countLine = "";
                // Bins that appear only in binCounts get symbols here by the same rule, after
                // those already met in the grid.
                foreach (ushort bin in binCounts.Keys)
                {
                    string symbol = StringResources.StringTable.GetString(1370);
                    if (bin > 9)
                    {
                        if (!binSymbolMap.ContainsKey(bin))
                        {
                            if (nextSymbolIndex < 34) { binSymbolMap[bin] = binSymbols[nextSymbolIndex++]; }
                            else binSymbolMap[bin] = symbol;
                        }
                        symbol = binSymbolMap[bin];
                    }
                    else symbol = binSymbols[bin];
                    // Legend and count entries are left-padded to width 10, so each count sits
                    // under its bin's entry.
                    legendLine += Pad(bin.ToString() + StringResources.StringTable.GetString(1410) + symbol, 10, false);
                    countLine += Pad(binCounts[bin].ToString(), 10, false);
                }
                writer.WriteLine(legendLine);
                writer.WriteLine(countLine);
            }
            writer.Close();
            writer.Dispose();
            file.Close();
            file.Dispose();
        }

        /// <summary>
        /// BuildColumnHeader returns the units line first, so the lines are written in reverse to
        /// put the highest digit line, and the sign line if there is one, at the top.
        /// </summary>
        private void WriteColumnHeader(StreamWriter writer, int first, int last, int indent)
        {
            string[] lines = BuildColumnHeader(first, last, indent);
            for (int n = lines.Length - 1; n >= 0; n--)
            {
                writer.WriteLine(lines[n]);
            }
        }

        /// <summary>
        /// Builds vertical column labels for the coordinates from first to last, one character
        /// column per coordinate and one line per digit position. The number of digit lines is the
        /// digit count of last, plus a sign line when first is negative. On the line for digit
        /// position d, a coordinate writes its digit only when it is a multiple of 10^d. With
        /// columns 8 to 21, the tens line shows 1 above 10 and 2 above 20 and padding everywhere
        /// else.
        /// </summary>
        private string[] BuildColumnHeader(int first, int last, int indent)
        {
            int lineCount = last.ToString().Length;
            if (first < 0) lineCount++;
            string[] lines = new string[lineCount];
            for (int n = 0; n < lines.Length; n++)
            {
                // Every line starts with the indent padding plus one more string; on the units
                // line, that extra string depends on the orientation.
                if (n == 0)
                {
                    if (orientation == 3 || orientation == 4) lines[n] = Pad("", indent, false) + StringResources.StringTable.GetString(750);
                    else lines[n] = Pad("", indent, false) + StringResources.StringTable.GetString(1416);
                }
                else
                {
                    lines[n] = Pad("", indent, false) + StringResources.StringTable.GetString(750);
                }
            }
            // topDigit is the highest digit position. The line above it exists only when first is
            // negative and takes the sign marks.
            int topDigit = lineCount - 1;
            if (first < 0) topDigit--;
            int start = first;
            int end = last + 1;
            int step = 1;
            // Orientations 3 and 4 walk from last down to first, so the labels follow the mirrored
            // columns.
            if (orientation == 3 || orientation == 4)
            {
                start = last;
                step = -1;
                end = first - 1;
            }
            int value = start;
            while (value != end)
            {
                int rest = value;
                if (rest < 0) rest *= -1;
                bool started = false;
                for (int digit = topDigit; digit >= 0; digit--)
                {
                    // digitValue is the digit at this position of the absolute value, and
                    // remainder is the part below it; for 23 at position 1 they are 2 and 3.
                    int digitValue = (int)(rest / Math.Pow(10, digit));
                    int remainder = (int)(rest % Math.Pow(10, digit));
                    if (digitValue != 0) { started = true; }
                    if (digitValue == 0)
                    {
                        // A zero digit writes the string at entry 1416 when the number has already
                        // started and the lower part is zero, or at the units position of the
                        // value 0; otherwise it writes padding.
                        if (started == true && remainder == 0)
                        {
                            lines[digit] += StringResources.StringTable.GetString(1416);
                        }
                        else
                        {
                            if (started == false && digit == 0)
                            {
                                lines[digit] += StringResources.StringTable.GetString(1416);
                            }
                            else
                            {
                                lines[digit] += StringResources.StringTable.GetString(750);
                            }
                        }
                    }
                    else
                    {
                        if (remainder == 0)
                        {
                            lines[digit] += digitValue.ToString();
                            if (first < 0)
                            {
                                // For a negative value, the sign line gets the string at entry
                                // 1178 when the digit just below topDigit is written; every other
                                // written digit adds padding to that line instead.
                                if (value < 0 && digit == topDigit - 1) lines[topDigit + 1] += StringResources.StringTable.GetString(1178);
                                else lines[topDigit + 1] += StringResources.StringTable.GetString(750);
                            }
                        }
                        else
                        {
                            lines[digit] += StringResources.StringTable.GetString(750);
                        }
                    }
                    rest = remainder;
                }
                // step is -1 in mirrored orientations, and the loop stops on end, which lies one
                // past the last value in the walking direction.
                value += step;
            }
            return lines;
        }

        /// <summary>
        /// Left-pads text to length, or right-pads it when padRight is true, with copies of the
        /// string at entry 750. Text at or past length is cut to its first length characters.
        /// Pad("42", 6, false) puts four padding strings before "42".
        /// </summary>
        private string Pad(string text, int length, bool padRight)
        {
            int textLength = text.Length;
            if (textLength < length)
            {
                string padding = "";
                for (int n = 0; n < length - textLength; n++)
                {
                    padding += StringResources.StringTable.GetString(750);
                }
                if (padRight == true) { text = text + padding; }
                else { text = padding + text; }
            }
            else
            {
                // When the text length equals length, Substring returns the whole text, so only
                // longer text is actually shortened.
                text = text.Substring(0, length);
            }
            return text;
        }

        /// <summary>
        /// Sets up two colour tables of 12 entries each, 36 text symbols and the layout defaults.
        /// orientation starts at 1, and the symbol index starts at 10, the first index not tied to
        /// a bin number.
        /// </summary>
        public WaferMapExcelExporter()
        {
            binColors = new short[] { 10, 52, 13, 15, 48, 46, 14, 51, 43, 41, 24, 45 };
            fixedBinColors = new short[] { 18, 12, 48, 15, 42, 50, 13, 51, 52, 53, 10, 16 };
            nextColumn = 0;
            rowCount = 0;
            orientation = 1;
            workbook = null;
            outputStream = null;
            binSymbols = new string[]
            {
                StringResources.StringTable.GetString(1416), StringResources.StringTable.GetString(1422), StringResources.StringTable.GetString(1428),
                StringResources.StringTable.GetString(1434), StringResources.StringTable.GetString(1440), StringResources.StringTable.GetString(1446),
                StringResources.StringTable.GetString(1452), StringResources.StringTable.GetString(1458), StringResources.StringTable.GetString(1464),
                StringResources.StringTable.GetString(1470), StringResources.StringTable.GetString(1476), StringResources.StringTable.GetString(1482),
                StringResources.StringTable.GetString(1488), StringResources.StringTable.GetString(1494), StringResources.StringTable.GetString(1500),
                StringResources.StringTable.GetString(1506), StringResources.StringTable.GetString(1512), StringResources.StringTable.GetString(1518),
                StringResources.StringTable.GetString(1524), StringResources.StringTable.GetString(1530), StringResources.StringTable.GetString(1536),
                StringResources.StringTable.GetString(1542), StringResources.StringTable.GetString(1548), StringResources.StringTable.GetString(1554),
                StringResources.StringTable.GetString(1560), StringResources.StringTable.GetString(1566), StringResources.StringTable.GetString(1572),
                StringResources.StringTable.GetString(1578), StringResources.StringTable.GetString(1584), StringResources.StringTable.GetString(1590),
                StringResources.StringTable.GetString(1596), StringResources.StringTable.GetString(1602), StringResources.StringTable.GetString(1608),
                StringResources.StringTable.GetString(1614), StringResources.StringTable.GetString(1620), StringResources.StringTable.GetString(1370)
            };
            nextSymbolIndex = 10;
            binSymbolMap = new Dictionary<ushort, string>();
        }
    }
}
