/*
 * Writes a DataTable to a new .xlsx file through NPOI, optionally preceded by a five-row block of
 * per-parameter limits taken from a second table. ExportDataToExcel drives the flow: it creates
 * the workbook and a sheet named after the data table, and builds one cell style that every
 * written cell shares. It then lets InsertHeaderWithLimitsInSheet fill the limit rows and return
 * the next free row, and InsertTableInSheet writes a header row with the data beneath it. The
 * workbook is written to the file and closed, and Dispose closes whichever of the stream and
 * workbook the fields still hold.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;

using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

using System.IO;

namespace Dalderen
{
    /// <summary>
    /// Class used for exporting a datatable, depends on the NPOI (2.1.3) library.
    /// xlsx format for Office 2013 supported
    /// </summary>
    public class ExportTable : IDisposable
    {
        /// <summary>
        /// Kept as fields rather than locals so Dispose can close them.
        /// </summary>
        private XSSFWorkbook hWorkBook;
        private FileStream fileStream;
        /// <summary>
        /// With the default of 16, the first 13 columns (indexes 0 to 12) are leading columns, and
        /// parameter columns start at index 13.
        /// </summary>
        private int columnsTillMergedCell;

        public ExportTable()
        {
            hWorkBook = null;
            fileStream = null;
            columnsTillMergedCell = 16; 
        }

        private string TestIfValidSheetName(string stName)
        {
            // Each run of characters other than ASCII letters and digits becomes one underscore,
            // so "Test Run #1" becomes "Test_Run_1".
            stName = System.Text.RegularExpressions.Regex.Replace(stName, @"[^a-z0-9]+", "_", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            // Names longer than 40 characters keep only their first 40.
            if (stName.Length > 40)
            {
                stName = stName.Substring(0, 40);
            }
            return stName;
        }

        private ICellStyle GetCellStyle(XSSFWorkbook wb, bool bold)
        {
            // Each call creates a new style and font; ExportDataToExcel calls this once, so all
            // cells share one style.
            ICellStyle cellStyle = wb.CreateCellStyle();

            if (bold)
            {
            }

            // set the font
            IFont headerFont = wb.CreateFont();
            headerFont.FontName = @"Courier";
            headerFont.FontHeightInPoints = 10;
            headerFont.IsBold = bold;
            cellStyle.SetFont(headerFont);

            cellStyle.Alignment = HorizontalAlignment.Left;
            cellStyle.VerticalAlignment = VerticalAlignment.Center;

            cellStyle.BorderBottom = BorderStyle.Thin;
            cellStyle.BorderLeft = BorderStyle.Thin;
            cellStyle.BorderRight = BorderStyle.Thin;
            cellStyle.BorderTop = BorderStyle.Thin;

            return cellStyle;
        }

        public void ExportDataToExcel(string filename, DataTable testInfoTable, DataTable rawDataTable, bool HeaderWithLimits = true)
        {
            // XSSFWorkbook has .XLSX support
            hWorkBook = new XSSFWorkbook();

            // The sheet name comes only from rawDataTable; testInfoTable's name is not used.
            string stName = TestIfValidSheetName(rawDataTable.TableName);
                       
            ICellStyle cs = this.GetCellStyle(hWorkBook, false);

            ISheet sheet = hWorkBook.CreateSheet(stName);
            int initRow = 0;

            // testInfoTable is read only on this path; with false, the data table starts at row 0.
            if (HeaderWithLimits)
            {
                initRow = InsertHeaderWithLimitsInSheet(sheet, initRow, testInfoTable, cs);
            }            

            // HeaderWithLimits is passed on as skipFirstColumn, so header names from column 13
            // onward are blanked only when the limit block is present.
            InsertTableInSheet(sheet, initRow, rawDataTable, cs, HeaderWithLimits);

            // FileMode.Create replaces any existing file at this path.
            fileStream = new FileStream(filename, FileMode.Create, FileAccess.Write);
            hWorkBook.Write(fileStream);
            hWorkBook.Close();

            fileStream.Close();
            fileStream.Dispose();
        }

        private int InsertHeaderWithLimitsInSheet(ISheet sheet, int rowOffset, DataTable iaData, ICellStyle cs)
        {
            IRow row, row2, row3, row4, row5;

            // The five rows take consecutive indexes from rowOffset, so the method returns the
            // incoming offset plus 5.
            row = sheet.CreateRow(rowOffset++);
            row2 = sheet.CreateRow(rowOffset++);
            row3 = sheet.CreateRow(rowOffset++);
            row4 = sheet.CreateRow(rowOffset++);
            row5 = sheet.CreateRow(rowOffset++);
            
            // Cells till the merge must have a header with style;
            int cells = 0;
            // With the default width this covers columns 0 to 12: column 0 gets the row labels,
            // and the rest get styled empty cells.
            for (; cells < columnsTillMergedCell-3; cells++)
            {
                if (cells == 0)
                {
                    ICell cell = row.CreateCell(cells);
                    cell.SetCellValue("Parameter");
                    cell.CellStyle = cs;

                    cell = row2.CreateCell(cells);
                    cell.SetCellValue("Index");
                    cell.CellStyle = cs;

                    cell = row3.CreateCell(cells);
                    cell.SetCellValue("Minimum");
                    cell.CellStyle = cs;

                    cell = row4.CreateCell(cells);
                    cell.SetCellValue("Maximum");
                    cell.CellStyle = cs;

                    cell = row5.CreateCell(cells);
                    cell.SetCellValue("Description");
                    cell.CellStyle = cs;
                }
                else
                {
                    row2.CreateCell(cells).CellStyle = cs;
                    row.CreateCell(cells).CellStyle = cs;

                    row3.CreateCell(cells).CellStyle = cs;
                    row4.CreateCell(cells).CellStyle = cs;
                    row5.CreateCell(cells).CellStyle = cs;
                }
            }

            // insert the needed information. In order of added LIST :
            foreach (DataRow dr in iaData.Rows)
            {
                // Parameter, Index and Description go in the first, second and fifth rows, and
                // Minimum and Maximum in the third and fourth, under the labels of column 0.
                row.CreateCell(cells).SetCellValue(dr["Parameter"].ToString());
                row.GetCell(cells).CellStyle = cs;

                // This unboxing cast requires the Index column to hold UInt32 values; any other
                // stored type throws InvalidCastException.
                row2.CreateCell(cells).SetCellValue((uint)dr["Index"]);
                row2.GetCell(cells).CellStyle = cs;

                row5.CreateCell(cells).SetCellValue(dr["Description"].ToString());
                row5.GetCell(cells).CellStyle = cs;

                // A DBNull limit still gets an empty, styled cell, so the bordered grid stays
                // unbroken.
                if (dr["Minimum"] != System.DBNull.Value)
                {
                    // The unboxing cast requires Minimum to hold Single values, and the value is
                    // written as a number.
                    row3.CreateCell(cells).SetCellValue((float)dr["Minimum"]);
                }
                else
                {
                    row3.CreateCell(cells);
                }
                row3.GetCell(cells).CellStyle = cs;

                if (dr["Maximum"] != System.DBNull.Value)
                {
                    // Maximum is written as text through ToString, unlike Minimum.
                    row4.CreateCell(cells).SetCellValue(dr["Maximum"].ToString());
                }
                else
                {
                    row4.CreateCell(cells);
                }
                row4.GetCell(cells).CellStyle = cs;

                // Each DataRow takes the next column, so the first parameter lands in column 13,
                // the second in column 14, and so on.
                cells++;
            }

            return rowOffset;
        }

        private int InsertTableInSheet(ISheet sheet, int rowOffset, DataTable iaData, ICellStyle cs, bool skipFirstColumn = true)
        {
            // The header row goes at rowOffset, directly below the limit block when there is one.
            IRow row = sheet.CreateRow(rowOffset);

            int cols = iaData.Columns.Count;
            List<Type> list = new List<Type>();

            // First insert the header
            for (int i = 0; i < cols; i++)
            {
                ICell cell = row.CreateCell(i);
                cell.CellStyle = cs;

                // Column types are cached once so each data cell can choose how to convert its
                // value.
                list.Add(iaData.Columns[i].DataType);

                // Names are written for the leading 13 columns, or for every column when
                // skipFirstColumn is false; other header cells stay empty but styled.
                if (i < columnsTillMergedCell-3 || !skipFirstColumn)
                {
                    cell.SetCellValue(iaData.Columns[i].ColumnName);
                }                
            }

            // now insert the datatable
            for (int rows = 0; rows < iaData.Rows.Count; rows++)
            {
                // Data rows follow the header, so DataTable row r lands on sheet row rowOffset + 1
                // + r.
                row = sheet.CreateRow(rows + rowOffset + 1);

                for (int col = 0; col < cols; col++)
                {
                    ICell cell = row.CreateCell(col);
                    cell.CellStyle = cs;

                    // Null and DBNull values leave the styled cell without a value.
                    if (iaData.Rows[rows][col] != null && !(iaData.Rows[rows][col] == DBNull.Value))
                    {
                        if (list[col] == typeof(System.Byte) ||
                            list[col] == typeof(System.Int16) ||
                            list[col] == typeof(System.Int32) ||
                            list[col] == typeof(System.Int64) ||
                            list[col] == typeof(System.UInt16) ||
                            list[col] == typeof(System.UInt32) ||
                            list[col] == typeof(System.UInt64) ||
                            list[col] == typeof(System.SByte))
                        {
                            string sVal = iaData.Rows[rows][col].ToString();
                            // Integer types are converted to double through their string form, and
                            // an empty string is written as 0.
                            if (!string.IsNullOrEmpty(sVal)) cell.SetCellValue(Double.Parse(sVal));
                            else cell.SetCellValue(0);
                        }
                        else if (list[col] == typeof(System.Double) || list[col] == typeof(System.Single))
                        {
                            cell.SetCellValue(Double.Parse(iaData.Rows[rows][col].ToString()));
                        }
                        else if (list[col] == typeof(System.DateTime))
                        {
                            // DateTime values are round-tripped through ToString and
                            // DateTime.Parse before being set as dates.
                            cell.SetCellValue(DateTime.Parse(iaData.Rows[rows][col].ToString()));
                        }
                        else
                        {
                            cell.SetCellValue(iaData.Rows[rows][col].ToString());
                        }
                    }
                }
            }

            // An empty row is created after the data. For example, with rowOffset 5 and 3 data
            // rows, the header is at 5, the data at 6 to 8, and the empty row at 9, so the method
            // returns 10.
            int line = sheet.CreateRow(iaData.Rows.Count + 1 + rowOffset).RowNum;

            return line + 1;
        }

        public void Dispose()
        {
            // Each resource is closed only if its field is non-null, and the field is then
            // cleared, so calling Dispose repeatedly does nothing further.
            if (this.fileStream != null)
            {
                this.fileStream.Close();
                this.fileStream = null;
            }

            if (this.hWorkBook != null)
            {
                hWorkBook.Close();
                this.hWorkBook = null;
            }
        }
    }
}
