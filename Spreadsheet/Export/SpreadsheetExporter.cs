/*
 * Writes the tables of a DataSet to an .xlsx workbook with NPOI. Each table is drawn inside a
 * numbered frame, and each value cell gets a fill chosen for its distinct ushort value. The public
 * export methods build the workbook, a Title sheet of header text, and either one sheet per table
 * or a single "All Data" sheet with the tables side by side; then they write the file and close
 * everything. The private drawing helpers share the row_next and col_next cursors: a helper
 * creates a row only when its index reaches row_next and otherwise fetches it, so each sheet must
 * be filled top-down from reset cursors. Frames must be drawn before data is printed, because the
 * data step only fetches rows and cells that already exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Data;
using NPOI.XSSF.UserModel;//contains XSSF usermodel (for .xlsx)
using NPOI.HSSF.UserModel;//contains HSSF usermodel (for .xls)
using NPOI.SS.UserModel;
using NPOI.SS.Util;



namespace Spreadsheet.Export
{
    /// <summary>
    /// Holds one workbook and output stream at a time; Dispose closes them if an export fails after
    /// they are opened.
    /// </summary>
    class SpreadsheetExporter:IDisposable
	{

        /// <summary>
        /// Palette indices that GetColors cycles through by position for value styles; GetColors
        /// reads this field, not the Color parameter of the export methods.
        /// </summary>
        short[] Color;
        /// <summary>
        /// row_next counts the rows created on the current sheet, which is also the next index to
        /// create; col_next is the column just past the last block drawn. Both must be zero when a
        /// new sheet starts.
        /// </summary>
        int col_next, row_next;
        /// <summary>
        /// Set during an export and set to null after a successful write, so Dispose only acts on a
        /// half-finished export.
        /// </summary>
        XSSFWorkbook wb;
        FileStream file;
        public SpreadsheetExporter()
        {
            Color = new short[] { 10, 52, 13, 15, 48, 46, 14, 51, 43, 41, 24, 45 };
            col_next = 0;
            row_next = 0;
            wb = null;
            file = null;
        }

        //******************************************//

        private void DrawOuterRectangle(XSSFWorkbook workbook, XSSFSheet sheet, int _col, int row, int col, int row_count, short[] _color)
        {
            #region ICellStyle
            // Draws a frame of row_count rows by col columns starting at (row, _col). The top and
            // bottom rows are numbered along their inner columns and the left and right columns
            // down their inner rows, with every fifth number in the bold 14-point style. Interior
            // cells are created blank so PrintDataSheetContent can fetch and fill them later.
            ICellStyle heading = GetSimpleCellStyle(workbook);//You have to create a ICellStyle inorder to apply color to a cell,font for a cell
            ICellStyle orangeline= GetSimpleCellStyle(workbook);
            IFont indexfont = workbook.CreateFont();
            indexfont.FontName = "Calibri";
            indexfont.IsBold = true;
            indexfont.FontHeightInPoints = 14;
            orangeline.SetFont(indexfont);
            #endregion
            #region colorline

            // Side labels start at _color[2] and top labels at _color[0], so _color needs at least
            // three entries; bottom labels restart at 1 because index is reset after every row.
            int color_row = _color[2];
            int index = _color[0];
            for (int i = row; i < row_count + row; i++)
            {
                IRow rowtemp;
                // Rows at or past row_next do not exist yet, so they are created and the cursor
                // advances; earlier rows were made by a previous call and are fetched so their
                // cells survive.
                if (i >= row_next)
                {
                    rowtemp = sheet.CreateRow(i);
                    row_next = i + 1;
                }
                else
                {
                    rowtemp = sheet.GetRow(i);
                }
                for (int j = _col; j < col + _col; j++)
                {
                    ICell cell = rowtemp.CreateCell(j);
                    if (i == row || i == row + row_count - 1)
                    {
                        sheet.SetColumnWidth(j, 896);

                        cell.CellStyle = heading;
                        // Corner cells are styled but not numbered. Example: _col 0 and col 5 give
                        // labels in columns 1 to 3.
                        if (j > _col && j < _col + col - 1)
                        {
                            cell.SetCellValue(index);
                            if (index % 5 == 0)
                            {
                                cell.CellStyle = orangeline;
                            }
                            index++;
                        }
                    }
                    else
                    {
                        if (j == _col || j == _col + col - 1)
                        {
                            if (i > row && i < row + row_count - 1)
                            {
                                // Both side cells of a row show the same number because color_row
                                // only advances after the right edge is written; with _color[2] =
                                // 1 and row_count 6, the four inner rows read 1 to 4.
                                cell.SetCellValue(color_row);
                                cell.CellStyle = heading;
                                if (color_row % 5 == 0)
                                    cell.CellStyle = orangeline;
                                if (j == _col + col - 1)
                                    color_row = color_row + 1;
                            }
                        }
                    }
                }
                index = 1;
            }
            // Leaves col_next just past the frame so the next block is placed after it.
            col_next = _col + col;
            #endregion
        }

        //******************************************//

        private void CreateBlankOuterRectangle(XSSFWorkbook workbook, XSSFSheet sheet, int _col, int row, int col, int row_count)
        {
            // Creates a block of empty cells, used as spacer columns and rows between frames.
            // Widths are set only for columns at or beyond col_next, so columns sized by an
            // earlier block keep their width.
            for (int i = row; i < row_count + row; i++)
            {
                IRow rowtemp;
                if (i >= row_next)
                {
                    rowtemp = sheet.CreateRow(i);
                    row_next = i + 1;
                }
                else
                {
                    rowtemp = sheet.GetRow(i);
                }
                for (int j = _col; j < col + _col; j++)
                {
                    ICell cell = rowtemp.CreateCell(j);
                    if (j >= col_next)
                    {
                        sheet.SetColumnWidth(j, 896);
                    }
                }
            }
            col_next = _col + col;
        }

        //******************************************//

        private void CreateCell(XSSFWorkbook workbook, XSSFSheet sheet,string value,int _col, int col)
        {
                // Writes a label into the first cell of a run of col cells on row 0 and advances
                // col_next by col; the combined layout then subtracts the same width from col_next
                // to place the frame under the label.
                int row = 0;
                IRow rowtemp;
                if (row >= row_next)
                {
                    rowtemp = sheet.CreateRow(row);
                    row_next = row + 1;
                }
                else
                {
                    rowtemp = sheet.GetRow(row);
                }
                for (int j = _col; j < col + _col; j++)
                {
                    ICell cell = rowtemp.CreateCell(j);
                    if (j >= col_next)
                    {
                        sheet.SetColumnWidth(j, 896);
                    }
                    if (j == _col)
                        cell.SetCellValue(value);
                }
            col_next = _col + col;
        }

        //******************************************//

        private void PrintDataSheetContent(XSSFWorkbook workbook, XSSFSheet sheet,int _col,int _row,DataTable dt,Dictionary<ushort,ICellStyle> _colorMap)
        {
            // Copies table values into the frame interior from (_row, _col), one cell per table
            // cell. Rows and cells are fetched, not created, so the frame must already cover the
            // table. Values are unboxed straight to ushort, so the columns must hold ushort
            // values.
            ICellStyle simplecell =  GetColorStyle(workbook);

            int Colcount = dt.Columns.Count;
            int RowCount = dt.Rows.Count;
            int temp_row = _row;
            for (int i = 0; i < RowCount; i++)
            {
                IRow rowtemp = sheet.GetRow(temp_row);
                int temp_col = _col;
                for (int j = 0; j < Colcount; j++)
                {
                    ICell cell = rowtemp.GetCell(temp_col);
                    // 65535 marks a missing value: a null or DBNull cell is left empty with the
                    // plain dashed style, and a stored 65535 is treated the same way.
                    ushort value = 65535;
                    object objval=dt.Rows[i][j];
                    if (objval == null || objval == DBNull.Value)
                        value = 65535;
                    else
                    {
                        value = (ushort)dt.Rows[i][j];
                    }
                    if(value!=65535)
                    {                       
                        cell.SetCellValue(value);
                        // A value with an entry from GetColors gets that fill; any other value
                        // keeps its number with the plain dashed style.
                        if(_colorMap.ContainsKey(value))
                            cell.CellStyle = _colorMap[value];
                        else
                            cell.CellStyle = simplecell;
                    }
                    else
                    {
                        cell.CellStyle = simplecell;
                    }
                    temp_col = temp_col+1;
                }
                temp_row = temp_row+1;
            }
            
        }

        //******************************************//

        private void PrintHeader(XSSFWorkbook workbook, XSSFSheet sheet, List<Dictionary<string, string>> headers)
        {
            // Lays out each dictionary as two columns, bold keys beside plain values one per row,
            // followed by a narrow empty spacer column. Example: a first dictionary with three
            // keys uses columns 0 and 1 and spacer column 2, and the next dictionary starts at
            // column 3.
            ICellStyle style = GetHeadingType(workbook, true);
            ICellStyle style1 = GetHeadingType(workbook, false);

            // row_count does the job of row_next for this sheet, counting the rows created so far
            // across all dictionaries.
            int row_count = 0;
            int col_start = 0;
            foreach (Dictionary<string, string> header in headers)
            {
                int row_temp = 0;
                int col_temp = 0;
                foreach (string key in header.Keys)
                {
                    col_temp = col_start;
                    IRow rowtemp;
                    if (row_temp >= row_count)
                    {
                        rowtemp = sheet.CreateRow(row_temp);
                        row_count = row_temp + 1;
                    }
                    else
                    {
                        rowtemp = sheet.GetRow(row_temp);
                    }
                    ICell cell = rowtemp.CreateCell(col_temp);
                    cell.CellStyle = style;
                    cell.SetCellValue(key);
                    // Widths are set once per column, on the first key row.
                    if (row_temp == 0)
                        sheet.SetColumnWidth(col_temp, 2560);
                    col_temp++;
                    cell = rowtemp.CreateCell(col_temp);
                    cell.CellStyle = style1;
                    cell.SetCellValue(header[key]);
                    if (row_temp == 0)
                        sheet.SetColumnWidth(col_temp, 6144);
                    row_temp++;
                }
                // For an empty dictionary col_temp stays 0, so col_start is unchanged, except on
                // the first dictionary, where it moves from 0 to 1.
                if (col_temp >= col_start)
                    col_start = col_temp + 1;
                // The spacer cell is created on every row made so far; rows added later by a
                // longer dictionary do not get earlier spacers.
                for (int i = 0; i < row_count; i++)
                {
                    IRow rowtemp = sheet.GetRow(i);
                    rowtemp.CreateCell(col_start);
                    sheet.SetColumnWidth(col_start, 563);
                }
                col_start++;
            }
        }
        
        //******************************************//

        private ICellStyle GetHeading(XSSFWorkbook workbook, short index)
        {
            // Builds a new style with a solid fill of the given palette index, centered 12-point
            // Calibri and thin borders; GetColors makes one for each distinct value.
            ICellStyle cellStyle = workbook.CreateCellStyle();

            cellStyle.FillForegroundColor = index;
            cellStyle.FillPattern = FillPattern.SolidForeground;

            //create the font to use within this cellstyle
            IFont headingFont = workbook.CreateFont();
            headingFont.FontName = "Calibri";
            headingFont.FontHeightInPoints = 12;
            cellStyle.SetFont(headingFont);

            //alignmnet
            cellStyle.Alignment = HorizontalAlignment.Center;
            cellStyle.VerticalAlignment = VerticalAlignment.Center;

            //border
            cellStyle.BorderBottom = BorderStyle.Thin;
            cellStyle.BorderLeft = BorderStyle.Thin;
            cellStyle.BorderRight = BorderStyle.Thin;
            cellStyle.BorderTop = BorderStyle.Thin;
            return cellStyle;
        }

        //******************************************//

        private ICellStyle GetColorStyle(XSSFWorkbook workbook)
        {
            // Style for empty or unmapped data cells: fixed fill 9, centered text and dashed
            // borders.
            ICellStyle cellStyle = workbook.CreateCellStyle();

            cellStyle.FillForegroundColor = 9;
            cellStyle.FillPattern = FillPattern.SolidForeground;

            //create the font to use within this cellstyle
            IFont colorStyle = workbook.CreateFont();
            colorStyle.FontName = "Calibri";
            colorStyle.FontHeightInPoints = 12;
            cellStyle.SetFont(colorStyle);

            //alignmnet
            cellStyle.Alignment = HorizontalAlignment.Center;
            cellStyle.VerticalAlignment = VerticalAlignment.Center;

            //border
            cellStyle.BorderBottom = BorderStyle.Dashed;
            cellStyle.BorderLeft = BorderStyle.Dashed;
            cellStyle.BorderRight = BorderStyle.Dashed;
            cellStyle.BorderTop = BorderStyle.Dashed;
            return cellStyle;
        }

        //******************************************//

        private ICellStyle GetHeadingType(XSSFWorkbook workbook,bool isHead)
        {
            // Left-aligned 10-point text with thin borders, bold when isHead is true; the header
            // writers use the bold variant for keys and the plain one for values.
            ICellStyle cellStyle = workbook.CreateCellStyle();

            //create the font to use within this cellstyle
            IFont headingFont = workbook.CreateFont();
            headingFont.FontName = "Calibri";
            headingFont.FontHeightInPoints = 10;
            headingFont.IsBold = isHead;
            cellStyle.SetFont(headingFont);

            //alignmnet
            cellStyle.Alignment = HorizontalAlignment.Left;
            cellStyle.VerticalAlignment = VerticalAlignment.Center;

            //border
            cellStyle.BorderBottom = BorderStyle.Thin;
            cellStyle.BorderLeft = BorderStyle.Thin;
            cellStyle.BorderRight = BorderStyle.Thin;
            cellStyle.BorderTop = BorderStyle.Thin;
            return cellStyle;
        }//******************************************//
        private ICellStyle GetSimpleCellStyle(XSSFWorkbook workbook)
        {
            // Solid fill 22 with centered 12-point text and no borders. DrawOuterRectangle uses it
            // for frame labels and gives a second copy a larger bold font for every fifth label.
            ICellStyle cellStyle = workbook.CreateCellStyle();

            cellStyle.FillForegroundColor = 22;
            cellStyle.FillPattern = FillPattern.SolidForeground;

            //create the font to use within this cellstyle
            IFont simpleFont = workbook.CreateFont();
            simpleFont.FontName = "Calibri";
            simpleFont.FontHeightInPoints = 12;
            cellStyle.SetFont(simpleFont);

            //alignmnet
            cellStyle.Alignment = HorizontalAlignment.Center;
            cellStyle.VerticalAlignment = VerticalAlignment.Center;

            return cellStyle;
        }

        //******************************************//

        private Dictionary<ushort, ICellStyle> GetColors(XSSFWorkbook workbook,Dictionary<ushort,int> _colorMap,List<ushort> _exclude)
        {

            // Maps each distinct key of _colorMap to its own style in first-seen order; only the
            // keys are read. Excluded keys get fill 11 and the rest take Color[_colors.Count %
            // Color.Length], where the count includes excluded entries. Example: with keys 5, 7
            // and 9 and 7 excluded, 5 gets Color[0] and 9 gets Color[2]. The palette wraps after
            // its twelve entries.
            Dictionary<ushort, ICellStyle> _colors = new Dictionary<ushort, ICellStyle>();
            foreach (ushort index in _colorMap.Keys)
            {
                ushort value = index;
                // Keys of one dictionary are unique, so this branch only matters in the list
                // overload below.
                if (_colors.Keys.Contains(value))
                    continue;
                else
                {
                    if(!_exclude.Contains(value))
                        _colors.Add(value, GetHeading(workbook, Color[_colors.Count % Color.Length]));
                    else
                        _colors.Add(value, GetHeading(workbook, 11));
                }
            }
            return _colors;            
        }

        //******************************************//

        private Dictionary<ushort, ICellStyle> GetColors(XSSFWorkbook workbook, List<Dictionary<ushort, int>> _colorMapList, List<ushort> _exclude)
        {

            // Same mapping as the overload above but over several maps; a key seen in an earlier
            // map keeps its first style, and the palette position keeps counting across maps.
            Dictionary<ushort, ICellStyle> _colors = new Dictionary<ushort, ICellStyle>();
            foreach (var _colorMap in _colorMapList)
            {
                foreach (ushort index in _colorMap.Keys)
                {
                    ushort value = index;
                    if (_colors.Keys.Contains(value))
                    {
                        continue;
                    }
                    else
                    {
                        if (!_exclude.Contains(value))
                            _colors.Add(value, GetHeading(workbook, Color[_colors.Count % Color.Length]));
                        else
                            _colors.Add(value, GetHeading(workbook, 11));
                    }
                }
            }
            return _colors;
        }

        //******************************************//

        private List<string> GetDataSheetName(DataSet dataset)
        {
            // Names come back in table order, so sheet_name[i] matches dataset.Tables[i].
            List<string> name = new List<string>();
            foreach (DataTable dt in dataset.Tables)
            {
                name.Add(dt.TableName);
            }
            return name;
        }

        //******************************************//

        private int[] GetDataSetCount(DataSet dataset)
        {
            // Slot 0 gets the largest column count and slot 1 the largest row count over all
            // tables, so every frame is sized for the biggest table; an empty DataSet gives {0,
            // 0}.
            int[] temp = new int[2];
            foreach (DataTable dt in dataset.Tables)
            {
                if(dt.Columns.Count>temp[0])
                    temp[0] = dt.Columns.Count;
                if (dt.Rows.Count > temp[1])
                    temp[1] = dt.Rows.Count;
            }

            return temp;
        }

        //******************************************//

        public void ExportWorkbook(string path,List<Dictionary<string,string>> Header,DataSet dataset,Dictionary<ushort,int> _colorMap,List<ushort> _exclude,short[] Color,bool combined=false)
        {
            // Builds the workbook in memory, then writes it to path and replaces any existing
            // file. The Title sheet is created first so it becomes the first tab, but PrintHeader
            // fills it last; PrintHeader keeps its own row count and does not use the cursors. The
            // Color argument reaches DrawOuterRectangle as label start numbers.
            wb = new XSSFWorkbook();
            XSSFSheet HeaderSheet = (XSSFSheet)wb.CreateSheet("Title");
            int[] CurrSize = GetDataSetCount(dataset);

            int max_col = CurrSize[0];
            int max_row = CurrSize[1];
            int length = dataset.Tables.Count;
            List<string> sheet_name = GetDataSheetName(dataset);
            Dictionary<ushort, ICellStyle> DictColors = GetColors(wb, _colorMap, _exclude); //Color Code will be performed here, can be moved


            // Combined layout: each table becomes a label row, a frame of max_col+2 by max_row+2
            // with the data one cell inside, and a one-column spacer, placed left to right.
            // Example with max_col 3 and max_row 4: label cells 0 to 4 on row 0, frame rows 1 to
            // 6, data in columns 1 to 3 from row 2, spacer column 5, and the next table from
            // column 6.
            if (combined)
            {

                XSSFSheet CombinedSheet = (XSSFSheet)wb.CreateSheet("All Data");
                CombinedSheet.DefaultRowHeightInPoints = 18.75f;
                for (int i = 0; i < length; i++)
                {
                    CreateCell(wb, CombinedSheet, "Days " + sheet_name[i], col_next, max_col + 2);

                    // CreateCell has just moved col_next past the label run, so subtracting the
                    // same width returns to the label's first column.
                    DrawOuterRectangle(wb, CombinedSheet, col_next - max_col - 2, 1, max_col + 2, max_row + 2, Color);
                    PrintDataSheetContent(wb, CombinedSheet, col_next-max_col - 2 + 1, 2, dataset.Tables[i], DictColors);
                    // Spans rows 0 to row_next-1 so the spacer reaches the bottom of the frames
                    // drawn so far.
                    CreateBlankOuterRectangle(wb,CombinedSheet,col_next,0,1,row_next);
                }
                // Adds one blank row under all blocks, spanning every column used.
                CreateBlankOuterRectangle(wb, CombinedSheet,  0,row_next, col_next, 1);
            }
            else
            {
                for (int i = 0; i < length; i++)
                {
                    XSSFSheet ExcelSheet = (XSSFSheet)wb.CreateSheet(sheet_name[i]);
                    ExcelSheet.DefaultRowHeightInPoints = 14.15f;
                    // Each sheet gets its own frame at the origin with the data one cell in. The
                    // cursors are reset after each sheet because a new sheet has no rows, and
                    // GetRow would find none for the next sheet.
                    DrawOuterRectangle(wb, ExcelSheet, 0, 0, max_col + 2, max_row + 2, Color);
                    PrintDataSheetContent(wb, ExcelSheet, 0+ 1,0 + 1, dataset.Tables[i], DictColors);
                    col_next = 0;
                    row_next = 0;
                }
            }
            PrintHeader(wb, HeaderSheet, Header);

            // Resetting the cursors lets the same exporter run another export.
            row_next = 0;
            col_next = 0;
            file = new FileStream(path, FileMode.Create);
            wb.Write(file);
            // Fields are set to null after closing so a later Dispose does not close them again.
            file.Close();
            file = null;
            wb.Close();
            wb = null;
        }
   
        //******************************************//

        public void generateWithHeaderTable(string path, Dictionary<string, string> Header,DataTable dataHeader, List<Dictionary<string, string>> dataRows, DataSet dataset, List<Dictionary<ushort, int>> _colorMapList, List<ushort> _exclude, short[] Color, bool combined = false)
        {
            // Same flow as ExportWorkbook, but value styles come from several color maps. The
            // Title sheet gets a key-value grid followed by the dataHeader table. When not
            // combined, each sheet also gets a key-value list from dataRows[i] to the left of its
            // frame, so dataRows needs an entry for every table; the combined layout ignores
            // dataRows.
            wb = new XSSFWorkbook();
            XSSFSheet HeaderSheet = (XSSFSheet)wb.CreateSheet("Title");
            int[] CurrSize = GetDataSetCount(dataset);
            
            int max_col = CurrSize[0];
            int max_row = CurrSize[1];
            int length = dataset.Tables.Count;
            List<string> sheet_name = GetDataSheetName(dataset);
            Dictionary<ushort, ICellStyle> DictColors = GetColors(wb, _colorMapList, _exclude); //Color Code will be performed here, can be moved


            if (combined)
            {

                XSSFSheet CombinedSheet = (XSSFSheet)wb.CreateSheet("All Data");
                CombinedSheet.DefaultRowHeightInPoints = 18.75f;
                for (int i = 0; i < length; i++)
                {
                    CreateCell(wb, CombinedSheet, "Days " + sheet_name[i], col_next, max_col + 2);

                    DrawOuterRectangle(wb, CombinedSheet, col_next - max_col - 2, 1, max_col + 2, max_row + 2, Color);
                    PrintDataSheetContent(wb, CombinedSheet, col_next - max_col - 2 + 1, 2, dataset.Tables[i], DictColors);
                    CreateBlankOuterRectangle(wb, CombinedSheet, col_next, 0, 1, row_next);
                }
                CreateBlankOuterRectangle(wb, CombinedSheet, 0, row_next, col_next, 1);
                col_next = 0;
                row_next = 0;
            }
            else
            {
                for (int i = 0; i < length; i++)
                {
                    XSSFSheet ExcelSheet = (XSSFSheet)wb.CreateSheet(sheet_name[i]);
                    ExcelSheet.DefaultRowHeightInPoints = 14.15f;
                    // Places the list in columns 0 to 2 from row 1, with row 0 blank, and leaves
                    // col_next at 3; the spacer then takes column 3 over the rows made so far and
                    // moves col_next to 4.
                    PaintHeaderRowContent(wb, ExcelSheet, 0, 0, dataRows[i]);
                    CreateBlankOuterRectangle(wb, ExcelSheet, col_next, 0, 1, row_next);

                    // The sheet name goes in row 0, column 4, a row already created by
                    // PaintHeaderRowContent, directly above the frame that starts at row 1 in that
                    // column; the data sits one cell inside, at row 2, column 5.
                    CreateCell(wb, ExcelSheet, sheet_name[i],4,1);
                    DrawOuterRectangle(wb, ExcelSheet, 4, 1, max_col + 2, max_row + 2, Color);
                    PrintDataSheetContent(wb, ExcelSheet, 4 +1, 1+1, dataset.Tables[i], DictColors);
                    col_next = 0;
                    row_next = 0;
                }
            }
            PrintHeaderTableContent(wb, HeaderSheet, Header,dataHeader);

            row_next = 0;
            col_next = 0;
            file = new FileStream(path, FileMode.Create);
            wb.Write(file);
            file.Close();
            file = null;
            wb.Close();
            wb = null;
        }

        /// <summary>
        /// Writes the dictionary pairs two per row, each key and each value merged over two cells,
        /// then a blank row, then dataTable as a bold row of column names over plain text rows. A
        /// grid of keys/2+3 rows by 12 columns is created first so the pair loop can fetch rows and
        /// cells without creating them.
        /// </summary>
        private void PrintHeaderTableContent(XSSFWorkbook workbook, XSSFSheet sheet, Dictionary<string, string> _colors, DataTable dataTable)
        {
            ICellStyle style = GetHeadingType(workbook, true);
            ICellStyle style1 = GetHeadingType(workbook, false);

            int col_temp = 0;
            int row_temp = 0;

            int num_col = 2;
            int num_row = 3;
            int max_col = 0;
            int max_row = 0;

            IRow rowtemp;
            ICell cell;

            #region fixed empty cell generator
            // Example: 5 keys need rows 0 to 2 at two pairs per row, and row_count is 5/2+3 = 5.
            int row_count = (_colors.Keys.Count / (num_row - 1))+3;
            for (int i = 0; i < row_count; i++)
            {
                rowtemp = sheet.CreateRow(i);
                max_row++;
                for (int j = 0; j < num_col*num_row *2; j++)
                {
                    cell = rowtemp.CreateCell(j);
                    max_col++;
                }
            }
            #endregion
            #region Spit Header
            int temp = 1;
            foreach (string key in _colors.Keys)
            {
                // temp counts the pairs placed on the current row; reaching num_row means two
                // pairs are placed, so the next pair starts a new row at column 0. Each pair uses
                // four columns, so the second pair on a row fills columns 4 to 7.
                if (temp == num_row)
                {
                    temp = 1;
                    row_temp = row_temp + 1;
                    col_temp = 0;
                }
                rowtemp = sheet.GetRow(row_temp);
                cell = rowtemp.GetCell(col_temp);
                cell.CellStyle = style;
                cell.SetCellValue(key);
                cell = rowtemp.GetCell(col_temp + 1);
                cell.CellStyle = style;
                sheet.AddMergedRegion(new CellRangeAddress(row_temp, row_temp, col_temp, col_temp + 1));
                
                col_temp = col_temp +num_col;
                cell = rowtemp.GetCell(col_temp);
                cell.CellStyle = style1;
                cell.SetCellValue(_colors[key]);
                cell = rowtemp.GetCell(col_temp + 1);
                cell.CellStyle = style1;
                sheet.AddMergedRegion(new CellRangeAddress(row_temp, row_temp, col_temp, col_temp + 1));
                col_temp = col_temp + num_col;
                
                temp = temp + 1;
                
            }
            #endregion


            // row_temp is the last pair row, so adding 2 leaves one empty row before the table;
            // with 5 keys the column names go on row 4.
            row_temp += 2;
            col_temp = 0;

            #region script for fixed row setting
            for (int i = 0; i < dataTable.Columns.Count; i++)
            {
                // Rows inside the prebuilt grid are fetched and their cells replaced by
                // CreateCell; rows beyond it are created and counted in max_row.
                if (row_temp >= max_row)
                {
                    rowtemp = sheet.CreateRow(row_temp);
                    max_row++;
                }
                else
                {
                    rowtemp = sheet.GetRow(row_temp);
                }
                cell = rowtemp.CreateCell(col_temp);
                cell.CellStyle = style;
                cell.SetCellValue(dataTable.Columns[i].ColumnName);
                col_temp++;

            }
            if (dataTable.Columns.Count > max_col)
            {
                max_col = dataTable.Columns.Count - 1;
            }
            row_temp+=1;
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                if (row_temp >= max_row)
                {
                    rowtemp = sheet.CreateRow(row_temp);
                    max_row++;
                }
                else
                {
                    rowtemp = sheet.GetRow(row_temp);
                }
                col_temp = 0;
                for (int j = 0; j < dataTable.Columns.Count; j++)
                {
                    cell = rowtemp.CreateCell(col_temp);
                    cell.CellStyle = style1;
                    // Every value is written as text through ToString, so a DBNull cell becomes an
                    // empty string.
                    cell.SetCellValue(dataTable.Rows[i][j].ToString());
                    col_temp++;
                }
                row_temp++;
            }
            #endregion

        }

        private void PaintHeaderRowContent(XSSFWorkbook workbook, XSSFSheet sheet,int col, int row, Dictionary<string, string> _colors)
        {
            // Writes each pair on its own row below row, with the key in col and the value merged
            // over the next two columns, and leaves col_next at col+3. row_next goes up by one per
            // created row, which matches the cursor only when rows are created in order starting
            // at row_next.
            ICellStyle style = GetHeadingType(workbook, true);
            ICellStyle style1 = GetHeadingType(workbook, false);

            int col_temp = col;
            int row_temp = row;
            
            int num_col = 3;
            IRow rowtemp;
            ICell cell;
            if (row_temp >= row_next)
            {
                rowtemp = sheet.CreateRow(row_temp);
                row_next++;
            }
            else
            {
                rowtemp = sheet.GetRow(row_temp);
            }
            // The loop bound is num_col itself rather than col_temp+num_col, so with col 0 the
            // first row gets cells 0 to 2.
            for (int i = col_temp; i < num_col; i++)
            {
                rowtemp.CreateCell(i);
            }

            row_temp = row_temp + 1;
            foreach (string key in _colors.Keys)
            {
                if (row_temp >= row_next)
                {
                    rowtemp = sheet.CreateRow(row_temp);
                    row_next++;
                }
                else
                {
                    rowtemp = sheet.GetRow(row_temp);
                }
                cell = rowtemp.CreateCell(col_temp);
                cell.CellStyle = style;
                cell.SetCellValue(key);
                cell = rowtemp.CreateCell(col_temp + 1);
                cell.CellStyle = style1;
                cell.SetCellValue(_colors[key].ToString());
                cell = rowtemp.CreateCell(col_temp + 2);
                cell.CellStyle = style1;
                sheet.AddMergedRegion(new CellRangeAddress(row_temp, row_temp, col_temp + 1, col_temp + 2));

                // Pads the row with empty cells up to col_next, the end of any block drawn before;
                // right after a cursor reset col_next is 0 and nothing is added.
                for (int i = col_temp + 3; i < col_next; i++)
                {
                    rowtemp.CreateCell(i);
                }
                row_temp = row_temp + 1;
                
            }
            col_next = col_temp + 3;
        }

        //******************************************//
        
        public void Dispose()
        {
            // Only has work to do when an export threw after opening the workbook or file; after a
            // successful export both fields are already null and nothing happens.
            if (file != null)
            {
                file.Close();
                file = null;
            }
            if (wb != null)
            {
                wb.Close();
                wb = null;
            }
        }
    }
}
