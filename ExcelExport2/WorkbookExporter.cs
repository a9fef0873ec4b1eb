/*
 * Turns a DataSet into an .xlsx file through NPOI, writing one sheet for each source table whose
 * rows fall into two groups. ExportToFile first reshapes each source table with
 * BuildCompareSetByKey. The rows are split where the column-0 value first changes, and each
 * first-group row is matched to the second-group row that has the same column-1/column-2 key. The
 * result is an 11-column table holding both groups' values, their difference and a ratio.
 * WriteTable then lays out each reshaped table under a title and two header rows, using three
 * styles built once per workbook.
 */
using System;
using System.IO;
using System.Data;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;

namespace ExcelExport2
{
    /// <summary>
    /// Holds the workbook and output stream in fields so that Dispose can close whichever one an
    /// interrupted export left open.
    /// </summary>
    internal class WorkbookExporter : IDisposable
    {
        /// <summary>
        /// Created fresh by every ExportToFile call; it stays null until the first export.
        /// </summary>
        private XSSFWorkbook workbook;
        /// <summary>
        /// Opened only after every sheet has been built, so a failure while building sheets leaves
        /// no file handle open.
        /// </summary>
        private FileStream fileStream;

        public WorkbookExporter()
        {
            workbook = null;
            fileStream = null;
        }

        /// <summary>
        /// Makes a table name usable as a sheet name: each of the characters : \ / ? * [ ] becomes
        /// an underscore, and the result is cut to at most 40 characters.
        /// </summary>
        private string SanitizeSheetName(string name)
        {
            // IgnoreCase has no effect here, because the character class holds only punctuation.
            name = Regex.Replace(name, "[\\:\\\\\\/\\?\\*\\[\\]]", "_", RegexOptions.IgnoreCase);
            if (name.Length > 40) { name = name.Substring(0, 40); }
            return name;
        }

        /// <summary>
        /// Builds a thin-bordered, vertically centred style with its own font. Plain cells are
        /// left-aligned 9-point text. The highlight flag changes only the font colour, while a
        /// header style is bold, 11-point and centred, and uses a different colour.
        /// </summary>
        private ICellStyle CreateCellStyle(XSSFWorkbook book, bool isHeader, bool isHighlight = false)
        {
            ICellStyle style = book.CreateCellStyle();
            style.Alignment = HorizontalAlignment.Left;
            IFont font = book.CreateFont();
            font.FontName = "宋体";
            font.FontHeightInPoints = 9;
            if (isHighlight) { font.Color = 10; }
            // The header branch runs after the highlight branch, so passing both flags gives the
            // header colour.
            if (isHeader) { font.FontHeightInPoints = 11; font.Color = 54; style.Alignment = HorizontalAlignment.Center; }
            font.IsBold = isHeader;
            style.SetFont(font);
            style.VerticalAlignment = VerticalAlignment.Center;

            style.BorderBottom = BorderStyle.Thin;
            style.BorderLeft = BorderStyle.Thin;
            style.BorderRight = BorderStyle.Thin;
            style.BorderTop = BorderStyle.Thin;
            return style;
        }

        /// <summary>
        /// Writes one table starting at startRow and returns the first row index after it. For
        /// startRow 0 and 5 data rows, the title goes in row 0, headers in rows 1–2, data in rows
        /// 3–7 and an empty row at 8, and the method returns 9. Column positions 5–10 are fixed by
        /// the layout that CreateCompareTable produces.
        /// </summary>
        private int WriteTable(ISheet sheet, string title, int startRow, DataTable table, ICellStyle cellStyle, ICellStyle highlightStyle, ICellStyle headerStyle)
        {
            int columnCount = table.Columns.Count;
            // The title row holds only the title, in column 0, with no style.
            IRow row = sheet.CreateRow(startRow);
            ICell cell = row.CreateCell(0);
            cell.SetCellValue(title);

            // The upper header row labels only the merged pairs. Positions 5 and 7 show the column
            // name with its prefix removed, which leaves the group name, and position 9 shows a
            // fixed label. Columns 0–4 in this row get cells but no style and no text.
            row = sheet.CreateRow(startRow + 1);
            for (int col = 0; col < columnCount; col++)
            {
                cell = row.CreateCell(col);
                if (col >= 5)
                {
                    cell.CellStyle = headerStyle;
                    if (col == 5)
                    {
                        cell.SetCellValue(table.Columns[col].ColumnName.Replace("微信号", ""));
                    }
                    else if (col == 7)
                    {
                        cell.SetCellValue(table.Columns[col].ColumnName.Replace("微信号", ""));
                    }
                    else if (col == 9)
                    {
                        cell.SetCellValue("盈亏");
                    }
                }

            }
            // These merges pair each group's two value columns, and the difference with its ratio,
            // so the table needs at least 11 columns.
            sheet.AddMergedRegion(new CellRangeAddress(startRow + 1, startRow + 1, 5, 6));
            sheet.AddMergedRegion(new CellRangeAddress(startRow + 1, startRow + 1, 7, 8));
            sheet.AddMergedRegion(new CellRangeAddress(startRow + 1, startRow + 1, 9, 10));

            row = sheet.CreateRow(startRow + 2);

            List<Type> columnTypes = new List<Type>();
            for (int col = 0; col < columnCount; col++)
            {
                ICell headerCell = row.CreateCell(col);
                headerCell.CellStyle = cellStyle;
                // The lower header row names each column. The last column gets the same label as
                // the merged pair above it, positions 5/7 and 6/8 get the two sub-labels, and
                // every other column keeps its DataTable column name.
                if (col == columnCount - 1) headerCell.SetCellValue("盈亏"); else if (col == 5 || col == 7) headerCell.SetCellValue("微信号"); else if (col == 6 || col == 8) headerCell.SetCellValue("金额"); else headerCell.SetCellValue(table.Columns[col].ColumnName);//判断最后一列
                columnTypes.Add(table.Columns[col].DataType);
            }
            // Data rows follow the two header rows directly, so source row i lands on sheet row
            // startRow + 3 + i.
            for (int rowIndex = 0; rowIndex < table.Rows.Count; rowIndex++)
            {
                row = sheet.CreateRow(rowIndex + startRow + 3);
                for (int colIndex = 0; colIndex < columnCount; colIndex++)
                {
                    ICell dataCell = row.CreateCell(colIndex);
                    dataCell.CellStyle = cellStyle;
                    // The last column is highlighted when its value is above 10 or below -10, for
                    // example 12.5 or -11. This cast requires the column to hold float values, as
                    // the ratio column of the compare table does.
                    if (colIndex == columnCount - 1)
                    {
                        if (table.Rows[rowIndex][colIndex] != System.DBNull.Value && ((float)table.Rows[rowIndex][colIndex] > 10f || (float)table.Rows[rowIndex][colIndex] < -10f))
                            dataCell.CellStyle = highlightStyle;
                    }
                    // Integer columns are written as numbers. A DBNull value gives empty text and
                    // is written as 0, whereas a null float or date cell is left blank.
                    if (columnTypes[colIndex] == typeof(int) || columnTypes[colIndex] == typeof(Int32) || columnTypes[colIndex] == typeof(Int16) || columnTypes[colIndex] == typeof(Int64) || columnTypes[colIndex] == typeof(Int64) || columnTypes[colIndex] == typeof(Int16))
                    {
                        String text = table.Rows[rowIndex][colIndex].ToString();
                        if (!String.IsNullOrEmpty(text))
                            dataCell.SetCellValue(int.Parse(text));
                        else
                            dataCell.SetCellValue(0);
                    }
                    else if (columnTypes[colIndex] == typeof(float) || columnTypes[colIndex] == typeof(double))
                    {
                        // Values are parsed back from their string form rather than cast, so any
                        // numeric boxed type that passes the DataType check is accepted.
                        if (table.Rows[rowIndex][colIndex] != System.DBNull.Value)
                            dataCell.SetCellValue(double.Parse(table.Rows[rowIndex][colIndex].ToString()));
                    }
                    else if (columnTypes[colIndex] == typeof(DateTime))
                    {
                        if (table.Rows[rowIndex][colIndex] != System.DBNull.Value)
                            dataCell.SetCellValue(DateTime.Parse(table.Rows[rowIndex][colIndex].ToString()));
                    }
                    else
                    {
                        // Any other type, including DBNull in a string column, is written as its
                        // ToString text.
                        dataCell.SetCellValue(table.Rows[rowIndex][colIndex].ToString());
                    }
                }
            }

            // Leaves an empty spacer row after the data, at startRow + rowCount + 3.
            sheet.CreateRow(table.Rows.Count + 1 + startRow + 2);
            // Points one past the spacer row, so a caller stacking tables on one sheet gets a gap
            // between them.
            return table.Rows.Count + 2 + startRow + 2;
        }
        /// <summary>
        /// Defines the 11-column layout that WriteTable's fixed positions rely on: five descriptive
        /// columns, then value pairs for the first and second group at 5–6 and 7–8, then the
        /// difference at 9 and the ratio at 10. The two group names are added as suffixes so that
        /// the pair columns get distinct names.
        /// </summary>
        private DataTable CreateCompareTable(String firstName, String secondName)
        {
            DataTable table = new DataTable();
            // Position 0 is typed int, so the source's column-0 values must convert to an integer
            // when copied into it.
            table.Columns.Add("群昵称", typeof(int));
            table.Columns.Add("日期", typeof(string));
            table.Columns.Add("微信号", typeof(float));
            table.Columns.Add("微信群名", typeof(float));
            table.Columns.Add("群ID", typeof(string));
            table.Columns.Add("微信号" + firstName, typeof(float));
            table.Columns.Add("微信群" + firstName, typeof(float));
            table.Columns.Add("微信号" + secondName, typeof(float));
            table.Columns.Add("微信群" + secondName, typeof(float));
            table.Columns.Add("盈亏", typeof(float));
            table.Columns.Add("盈亏比", typeof(float));
            return table;
        }

        /// <summary>
        /// Reshapes every source table by key. Each table must have at least one row and the
        /// columns read below. Rows whose column-0 value equals row 0's value form the first group,
        /// and every other row joins the second group. A table in which all rows share one column-0
        /// value produces no output table.
        /// </summary>
        private DataSet BuildCompareSetByKey(DataSet source)
        {
            DataSet result = new DataSet();
            for (int tableIndex = 0; tableIndex < source.Tables.Count; tableIndex++)
            {
                int splitIndex = new int();
                string firstName = "";
                string secondName = "";

                DataTable table = source.Tables[tableIndex];
                // Row 0 always defines the first group, so the split index is 0 only when no
                // second group was found.
                firstName = table.Rows[0][0].ToString().Trim();
                int firstCount = 0;
                int secondCount = 0;
                Dictionary<string, int> keyIndex = new Dictionary<string, int>();
                bool found = false;
                // The second group's name comes from the first row that differs, but any later row
                // that differs, whatever its value, is keyed as second-group.
                for (int x = 0; x < table.Rows.Count; x++)
                {
                    if (!firstName.Equals(table.Rows[x][0].ToString().Trim()))
                    {
                        // The key joins the trimmed column-1 and column-2 values with '@'; for
                        // example, values "2021" and " A1" give "2021@A1".
                        String keystr = table.Rows[x][1].ToString().Trim() + "@" + table.Rows[x][2].ToString().Trim();
                        if (!found)
                        {
                            secondName = table.Rows[x][0].ToString().Trim();
                            splitIndex = x;
                            found = true;
                        }
                        secondCount++;
                        // Dictionary.Add throws on a repeated key, so among second-group rows each
                        // column-1/column-2 pair must occur only once.
                        keyIndex.Add(keystr, x);
                    }
                    else
                    {
                        firstCount++;
                    }
                }
                // A zero split index means no second group, and that table is skipped.
                if (splitIndex != 0)
                {
                    DataTable compareTable = CreateCompareTable(firstName, secondName);
                    // The source table name is kept after the last underscore, which is what
                    // ExportToFile later extracts as the sheet name.
                    compareTable.TableName = firstName + "_" + secondName + "_" + table.TableName;

                    // Only rows before the split are paired. First-group rows that appear after
                    // the split are neither output nor keyed.
                    for (int rowIndex = 0; rowIndex < splitIndex; rowIndex++)
                    {
                        String keystr = table.Rows[rowIndex][1].ToString().Trim() + "@" + table.Rows[rowIndex][2].ToString().Trim();
                        DataRow newRow = compareTable.NewRow();
                        newRow["群昵称"] = table.Rows[rowIndex]["群昵称"];
                        newRow["日期"] = table.Rows[rowIndex]["日期"];
                        newRow["微信号"] = table.Rows[rowIndex]["微信号"];
                        newRow["微信群名"] = table.Rows[rowIndex]["微信群名"];
                        newRow["群ID"] = table.Rows[rowIndex]["群ID"];
                        newRow["微信号" + firstName] = table.Rows[rowIndex]["微信号ID"];
                        newRow["微信群" + firstName] = table.Rows[rowIndex]["微信群ID"];
                        // A first-group row with no matching key keeps DBNull in the second
                        // group's columns, so it gets no difference or ratio.
                        if (keyIndex.ContainsKey(keystr))
                        {
                            newRow["微信号" + secondName] = table.Rows[keyIndex[keystr]]["微信号ID"];
                            newRow["微信群" + secondName] = table.Rows[keyIndex[keystr]]["微信群ID"];
                        }
                        // The difference and ratio exist only when both groups have a value at
                        // position 5. Reading them back as float works because the compare columns
                        // are typed float.
                        if (newRow["微信号" + firstName] != System.DBNull.Value && newRow["微信号" + secondName] != System.DBNull.Value)
                        {
                            float diff = (float)newRow["微信号" + firstName] - (float)newRow["微信号" + secondName];
                            newRow["盈亏"] = diff;

                            // With both reference columns present, the ratio is diff × 100 / (微信群名
                            // − 微信号). For example, values 12 and 9 give a diff of 3; with 微信号 10
                            // and 微信群名 16 the span is 6, so the ratio is 50.
                            if (newRow["微信号"] != System.DBNull.Value && newRow["微信群名"] != System.DBNull.Value)
                            {
                                float span = (float)newRow["微信群名"] - (float)newRow["微信号"];
                                // A span of zero or less leaves the ratio as DBNull instead of
                                // dividing.
                                if (span > 0)
                                    newRow["盈亏比"] = (float)((diff * 100d) / span);

                            }
                            else if (newRow["微信号"] == System.DBNull.Value && !String.IsNullOrEmpty(newRow["微信群名"].ToString()))
                            {

                                // With only 微信群名 present, the first group's own value takes the
                                // place of 微信号 and the factor is 50. For example, 微信群名 20, a first
                                // value of 12 and a diff of 3 give span 8 and a ratio of 18.75.
                                float span = (float)newRow["微信群名"] - (float)newRow["微信号" + firstName];
                                if (span > 0)
                                    newRow["盈亏比"] = (float)((diff * 50d) / span);
                            }
                            else if (newRow["微信群名"] == System.DBNull.Value && !String.IsNullOrEmpty(newRow["微信号"].ToString()))
                            {
                                // With only 微信号 present, the span runs from it up to the first
                                // group's value, again with factor 50.
                                float span = (float)newRow["微信号" + firstName] - (float)newRow["微信号"];
                                if (span > 0)
                                    newRow["盈亏比"] = (float)((diff * 50d) / span);
                            }
                        }
                        compareTable.Rows.Add(newRow);
                    }
                    result.Tables.Add(compareTable);
                }
            }
            return result;
        }


        /// <summary>
        /// Matches the ByKey reshaping except for how rows are paired: first-group row i is paired
        /// with row i plus the split index, whatever its key. The table must therefore have at
        /// least twice as many rows as the first group, or the indexing throws.
        /// </summary>
        private DataSet BuildCompareSetByIndex(DataSet source)
        {
            DataSet result = new DataSet();
            for (int tableIndex = 0; tableIndex < source.Tables.Count; tableIndex++)
            {
                int splitIndex = new int();
                string firstName = "";
                string secondName = "";

                DataTable table = source.Tables[tableIndex];
                firstName = table.Rows[0][0].ToString().Trim();
                int firstCount = 0;
                int secondCount = 0;
                bool found = false;
                for (int x = 0; x < table.Rows.Count; x++)
                {
                    if (!firstName.Equals(table.Rows[x][0].ToString().Trim()))
                    {
                        if (!found)
                        {
                            secondName = table.Rows[x][0].ToString().Trim();
                            splitIndex = x;
                            found = true;
                        }
                        secondCount++;
                    }
                    else
                    {
                        firstCount++;
                    }
                }
                if (splitIndex != 0)
                {
                    DataTable compareTable = CreateCompareTable(firstName, secondName);
                    compareTable.TableName = firstName + "_" + secondName + "_" + table.TableName;
                    for (int rowIndex = 0; rowIndex < splitIndex; rowIndex++)
                    {
                        DataRow newRow = compareTable.NewRow();
                        newRow["群昵称"] = table.Rows[rowIndex]["群昵称"];
                        newRow["日期"] = table.Rows[rowIndex]["日期"];
                        newRow["微信号"] = table.Rows[rowIndex]["微信号"];
                        newRow["微信群名"] = table.Rows[rowIndex]["微信群名"];
                        newRow["群ID"] = table.Rows[rowIndex]["群ID"];
                        newRow["微信号" + firstName] = table.Rows[rowIndex]["微信号ID"];
                        newRow["微信群" + firstName] = table.Rows[rowIndex]["微信群ID"];

                        // The paired row is taken by position, so its column-1/column-2 values may
                        // differ from the first-group row's.
                        newRow["微信号" + secondName] = table.Rows[rowIndex + splitIndex]["微信号ID"];
                        newRow["微信群" + secondName] = table.Rows[rowIndex + splitIndex]["微信群ID"];
                        if (newRow["微信号" + firstName] != System.DBNull.Value && newRow["微信号" + secondName] != System.DBNull.Value)
                        {
                            float diff = (float)newRow["微信号" + firstName] - (float)newRow["微信号" + secondName];
                            newRow["盈亏"] = diff;
                            if (newRow["微信号"] != System.DBNull.Value && newRow["微信群名"] != System.DBNull.Value)
                            {
                                float span = (float)newRow["微信群名"] - (float)newRow["微信号"];
                                if (span > 0)
                                    newRow["盈亏比"] = (float)((diff * 100d) / span);

                            }
                            else if (newRow["微信号"] == System.DBNull.Value && !String.IsNullOrEmpty(newRow["微信群名"].ToString()))
                            {

                                float span = (float)newRow["微信群名"] - (float)newRow["微信号" + firstName];
                                if (span > 0)
                                    newRow["盈亏比"] = (float)((diff * 50d) / span);
                            }
                            else if (newRow["微信群名"] == System.DBNull.Value && !String.IsNullOrEmpty(newRow["微信号"].ToString()))
                            {
                                float span = (float)newRow["微信号" + firstName] - (float)newRow["微信号"];
                                if (span > 0)
                                    newRow["盈亏比"] = (float)((diff * 50d) / span);
                            }
                        }
                        compareTable.Rows.Add(newRow);
                    }
                    result.Tables.Add(compareTable);
                }
            }
            return result;
        }

        /// <summary>
        /// Builds a new workbook from the data and writes it to the path, replacing any existing
        /// file. A null or empty DataSet, or one in which no table has two groups, still produces a
        /// workbook with no sheets. The return value is true whenever the method returns normally.
        /// </summary>
        public bool ExportToFile(string path, DataSet data)
        {
            bool result = true;
            workbook = new XSSFWorkbook();

            // The three styles are created once and shared by every sheet, instead of being made
            // per cell.
            ICellStyle normalStyle = CreateCellStyle(workbook, false);
            ICellStyle highlightStyle = CreateCellStyle(workbook, false, true);
            ICellStyle headerStyle = CreateCellStyle(workbook, true);

            int tableCount = 0;
            if (data != null && data.Tables.Count > 0)
            {
                // The ByKey reshaping is the one used for export.
                var compareSet = BuildCompareSetByKey(data);
                tableCount = compareSet.Tables.Count;

                for (int index = 0; index < tableCount; index++)
                {
                    string tableName = compareSet.Tables[index].TableName;
                    // The sheet takes the part of the compare table name after its last
                    // underscore, which is the source table's name when that name has no
                    // underscore of its own.
                    int separator = tableName.LastIndexOf("_");
                    ISheet sheet = workbook.CreateSheet(SanitizeSheetName(tableName.Substring(separator + 1, tableName.Length - separator - 1)));
                    string title = "搬运组 " + compareSet.Tables[index].TableName + " 详情：";
                    WriteTable(sheet, title, 0, compareSet.Tables[index], normalStyle, highlightStyle, headerStyle);
                }
            }

            // FileMode.Create truncates an existing file at the path.
            fileStream = new FileStream(path, FileMode.Create, FileAccess.Write);
            workbook.Write(fileStream);
            // Both fields stay set after this, but the objects are already closed, so a later
            // Dispose only closes them again.
            workbook.Close();
            fileStream.Close();
            fileStream.Dispose();

            return result;
        }
        /// <summary>
        /// Releases whatever an export left open, such as the stream when workbook.Write throws.
        /// The fields are nulled so that repeated calls do nothing.
        /// </summary>
        public void Dispose()
        {
            if (fileStream != null)
            {
                fileStream.Close();
                fileStream = null;
            }
            if (workbook != null)
            {
                workbook.Close();
                workbook = null;
            }
        }
    }
}
