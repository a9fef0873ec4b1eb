/*
 * Writes ADO.NET DataSets and DataTables to .xlsx files through NPOI, one sheet per table or one
 * stacked sheet. Each public export creates a fresh workbook in the book field, builds a single
 * thin-bordered, 10pt Calibri cell style from it, and fills sheets through the private writers.
 * Then it opens the target file with FileMode.Create, which replaces any existing file, writes the
 * workbook and closes both objects. The writers take a start row and return the next free row, so
 * blocks stack with one blank row between them. The project_column threshold ties the revise
 * table's columns to the machine header block.
 */
using System;
using System.Data;
using System.IO;
using System.Collections.Generic;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System.Text.RegularExpressions;

namespace ExcelExport
{
    class ExcelExporter : IDisposable
    {
        //NPOIで生成
        private XSSFWorkbook book = null;
        /// <summary>
        /// Stays open only while an export is writing; Dispose closes it if an export threw before
        /// its own Close calls ran.
        /// </summary>
        private FileStream fs = null;
        /// <summary>
        /// Column threshold shared by both summary writers. The machine header fills columns 0 to
        /// 17 with labels and padding, so its first machine column is 18. The revise table writes
        /// source column i into sheet column i - 1, so i = 19 lands in sheet column 18, where
        /// header names stop being written.
        /// </summary>
        private int project_column = 19;

        public ExcelExporter() { }

        /// <summary>
        /// ファイル名に使用できない文字を置換し、ExcelシートID桁数制限を超える場合はシート名を短縮する
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private string ChangeSheetName(string value)
        {
            // Every '[', ']', space, '/', '\\', ':', '*', '?' and '=' becomes '_', so "A/B:C"
            // becomes "A_B_C". The pattern holds no letters, so IgnoreCase has no effect.
            value = Regex.Replace(value, @"[\[ \]/\\:*?=]", "_", RegexOptions.IgnoreCase);
            // Longer names keep only their first 40 characters.
            if (value.Length > 40)
            {
                value = value.Substring(0, 40);
            }
            return value;
        }

        /// <summary>
        /// セルスタイル取得
        /// </summary>
        /// <param name="workbook"></param>
        /// <param name="Bold">太字フラグ true：太字</param>
        /// <returns></returns>
        private ICellStyle GetCellStyle(XSSFWorkbook workbook, bool Bold)
        {

            // The style and font are created from the workbook passed in, so each new workbook
            // needs its own call. The export methods call this once per workbook and reuse the one
            // style for every cell they write.
            ICellStyle cStyle = workbook.CreateCellStyle();
            IFont font = workbook.CreateFont();
            //フォント設定
            font.FontName = "Calibri";
            font.FontHeightInPoints = 10;
            font.IsBold = Bold;   //ボールド
            cStyle.SetFont(font);
            //横位置を左、縦位置を中央にする
            cStyle.Alignment = HorizontalAlignment.Left;
            cStyle.VerticalAlignment = VerticalAlignment.Center;
            //枠
            cStyle.BorderBottom = BorderStyle.Thin;
            cStyle.BorderLeft = BorderStyle.Thin;
            cStyle.BorderRight = BorderStyle.Thin;
            cStyle.BorderTop = BorderStyle.Thin;
            return cStyle;
        }
        /// <summary>
        /// Writes a header row of column names at row, then one sheet row per DataRow, then an
        /// empty row. It returns the index after that empty row. Example: row = 0 and 3 data rows
        /// give a header in row 0, data in rows 1 to 3, an empty row 4, and a return value of 5.
        /// </summary>
        private int OutputDataTable(ISheet curSheet, int row, System.Data.DataTable dt, ICellStyle cStyle)
        {
            //カラム名出力
            IRow rowWK = curSheet.CreateRow(row);
            int columnCNT = dt.Columns.Count;
            List<Type> typeList = new List<Type>();
            for (int column = 0; column < columnCNT; column++)
            {
                ICell cell = rowWK.CreateCell(column);
                cell.CellStyle = cStyle;
                cell.SetCellValue(dt.Columns[column].ColumnName);
                // Column types are recorded once here so the data loop can choose a cell type
                // without reading the column again.
                typeList.Add(dt.Columns[column].DataType);
            }
            //データ出力
            for (int r = 0; r < (dt.Rows.Count); r++)
            {
                rowWK = curSheet.CreateRow(r + row + 1);
                for (int column = 0; column < columnCNT; column++)
                {
                    ICell cell = rowWK.CreateCell(column);
                    cell.CellStyle = cStyle;
                    // Null and DBNull values still get a styled cell, but the cell has no value,
                    // so the border stays continuous.
                    if (dt.Rows[r][column] != null && dt.Rows[r][column] != DBNull.Value)
                    {

                        // Integer and decimal columns become numeric cells by parsing the value's
                        // text as a double. Empty text becomes 0.
                        if (typeList[column] == typeof(System.Int32)
                                || typeList[column] == typeof(System.Decimal)
                                || typeList[column] == typeof(System.UInt32)
                                || typeList[column] == typeof(System.Int16)
                                || typeList[column] == typeof(System.Byte)
                                || typeList[column] == typeof(System.Int64))
                        {
                            string s = dt.Rows[r][column].ToString();
                            if (!string.IsNullOrEmpty(s))
                                cell.SetCellValue(double.Parse(s));
                            else
                                cell.SetCellValue(0);
                        }
                        else if (typeList[column] == typeof(System.Double)
                                || typeList[column] == typeof(System.Single))
                        {
                            cell.SetCellValue(double.Parse(dt.Rows[r][column].ToString()));   //double型
                        }
                        else if (typeList[column] == typeof(System.DateTime))
                        {
                            // Date values are turned into text and parsed back, so the cell holds
                            // a DateTime rather than a string.
                            cell.SetCellValue(DateTime.Parse(dt.Rows[r][column].ToString()));  //datetime型
                        }
                        else
                        {
                            // Any other column type, such as string, bool or Guid, is written as
                            // its ToString text.
                            cell.SetCellValue(dt.Rows[r][column].ToString());       //string型など
                        }
                    }
                }
            }
            //最後の部分作成
            IRow rowLast = curSheet.CreateRow(dt.Rows.Count + 1 + row);
            return (dt.Rows.Count + 2 + row);
        }


        /// <summary>
        /// ファイルにDataSetを書き込む
        /// </summary>
        public void ExportDataSet(string FileName, System.Data.DataSet ds)
        {
            this.book = new XSSFWorkbook();

            ICellStyle vCellStyle = GetCellStyle(this.book, false);

            // Each table gets its own sheet, named after the table through ChangeSheetName. The
            // row returned by OutputDataTable is not used, because each sheet holds only one
            // block.
            foreach (System.Data.DataTable dt in ds.Tables)
            {
                ISheet sheet = book.CreateSheet(ChangeSheetName(dt.TableName));
                int cRow = OutputDataTable(sheet, 0, dt, vCellStyle);
            }
            // The stream is opened only after all sheets are built.
            this.fs = new FileStream(FileName, FileMode.Create, FileAccess.Write);
            this.book.Write(fs);
            this.book.Close();
            this.fs.Close();
            this.fs.Dispose();
        }


        //DataTableの内容をSheet形式で出力する
        public bool ExportDataSetsStacked(string FileName, DataSet ds, DataSet ds_machine, DataSet ds_axis)
        {
            bool ret = true;
            this.book = new XSSFWorkbook();

            ICellStyle vCellStyle = GetCellStyle(this.book, false);

            int machine_count = 0;

            if (ds != null && ds.Tables.Count > 0)
            {
                machine_count = ds.Tables.Count;
                for (int i = 0; i < machine_count; i += 1)
                {
                    ISheet sheet = book.CreateSheet(ChangeSheetName(ds.Tables[i].TableName));
                    int cRow = OutputDataTable(sheet, 0, ds.Tables[i], vCellStyle);
                    // A sheet gets a machine or axis block only when that set has a table at the
                    // same index. Extra tables in those sets are ignored.
                    if (i < ds_machine.Tables.Count)
                    {
                        cRow = OutputDataTable(sheet, cRow, ds_machine.Tables[i], vCellStyle);
                    }
                    if (i < ds_axis.Tables.Count)
                    {
                        cRow = OutputDataTable(sheet, cRow, ds_axis.Tables[i], vCellStyle);
                    }
                }
            }
            this.fs = new FileStream(FileName, FileMode.Create, FileAccess.Write);
            this.book.Write(fs);
            this.book.Close();
            this.fs.Close();
            this.fs.Dispose();
            return ret;
        }

        /// <summary>
        /// Closes whatever the fields still reference and sets them to null, so a second Dispose
        /// call does nothing.
        /// </summary>
        public void Dispose()
        {
            if (this.fs != null)
            {
                this.fs.Close();
                this.fs = null;
            }
            if (this.book != null)
            {
                this.book.Close();
                this.book = null;
            }
        }

        /// <summary>
        /// ファイルにDataTableを書き込む
        /// </summary>
        public void ExportTableWithSummary(string FileName, DataTable dt, DataTable dt_year, bool setProjectDesc = true)
        {
            this.book = new XSSFWorkbook();

            ICellStyle vCellStyle = GetCellStyle(this.book, false);
            string Sheetname = ChangeSheetName(dt_year.TableName);
            ISheet sheet = book.CreateSheet(Sheetname);
            int cRow = 0;
            if (setProjectDesc)
            {
                cRow = OutputDataTableMachine(sheet, 0, dt, vCellStyle);
            }
            OutputDataTableRevise(sheet, cRow, dt_year, vCellStyle, setProjectDesc);
            this.fs = new FileStream(FileName, FileMode.Create, FileAccess.Write);
            this.book.Write(fs);
            this.book.Close();
            this.fs.Close();
            this.fs.Dispose();
        }


        // ヘッダー部作成
        private int OutputDataTableMachine(ISheet curSheet, int row, DataTable dt, ICellStyle cStyle)
        {
            //プロジェクト、機種、LATHE/ MILLING、LONG/ SHORT、TX - 12、V - KIT、FGP　型出力
            IRow row1 = curSheet.CreateRow(row++);
            IRow row2 = curSheet.CreateRow(row++);
            IRow row3 = curSheet.CreateRow(row++);
            IRow row4 = curSheet.CreateRow(row++);
            IRow row5 = curSheet.CreateRow(row++);
            //初期化
            int totalMachine = 0;
            // Runs project_column - 1 times, for columns 0 to 18 - 1, so totalMachine is 18 when
            // the data loop below starts.
            for (; totalMachine < (project_column - 1); totalMachine++)
            {
                if (totalMachine == 0)
                {
                    ICell cell = row1.CreateCell(totalMachine);
                    cell.SetCellValue("プロジェクト");
                    cell.CellStyle = cStyle;
                    cell = row2.CreateCell(totalMachine);
                    cell.SetCellValue("機種");
                    cell.CellStyle = cStyle;
                    cell = row3.CreateCell(totalMachine);
                    cell.SetCellValue("LATHE/ MILLING");
                    cell.CellStyle = cStyle;
                    cell = row4.CreateCell(totalMachine);
                    cell.SetCellValue("LONG/ SHORT");
                    cell.CellStyle = cStyle;
                    cell = row5.CreateCell(totalMachine);
                    cell.SetCellValue("TX-12 / V-KIT / FGP");
                    cell.CellStyle = cStyle;
                }
                else
                {
                    row2.CreateCell(totalMachine).CellStyle = cStyle;
                    row1.CreateCell(totalMachine).CellStyle = cStyle;
                    row3.CreateCell(totalMachine).CellStyle = cStyle;
                    row4.CreateCell(totalMachine).CellStyle = cStyle;
                    row5.CreateCell(totalMachine).CellStyle = cStyle;
                }
            }
            // dt must have the columns project_code, machine_type_code, project_desc,
            // lathe_or_machine_name and long_or_short_description.
            foreach (DataRow recode in dt.Rows)
            {
                row1.CreateCell(totalMachine).SetCellValue(recode["project_code"].ToString());
                row1.GetCell(totalMachine).CellStyle = cStyle;
                // An unboxing cast, which succeeds only when the stored value is exactly a UInt32.
                // Any other type, including DBNull, throws InvalidCastException.
                row2.CreateCell(totalMachine).SetCellValue((uint)recode["machine_type_code"]);
                row2.GetCell(totalMachine).CellStyle = cStyle;
                row5.CreateCell(totalMachine).SetCellValue(recode["project_desc"].ToString());
                row5.GetCell(totalMachine).CellStyle = cStyle;
                // A DBNull here gets an empty styled cell. Any other value must be a boxed Single
                // for the cast to succeed.
                if (recode["lathe_or_machine_name"] != DBNull.Value)
                {
                    row3.CreateCell(totalMachine).SetCellValue((Single)recode["lathe_or_machine_name"]);
                }
                else
                {
                    row3.CreateCell(totalMachine);
                }

                row3.GetCell(totalMachine).CellStyle = cStyle;
                if (recode["long_or_short_description"] != DBNull.Value)
                {
                    row4.CreateCell(totalMachine).SetCellValue(recode["long_or_short_description"].ToString());
                }
                else
                {
                    row4.CreateCell(totalMachine);
                }
                row4.GetCell(totalMachine).CellStyle = cStyle;
                totalMachine++;    //機種数を更新
            }
            return row;
        }


        //リバイス用出力
        private int OutputDataTableRevise(ISheet sheet, int row, DataTable dt, ICellStyle cStyle, bool output = true)
        {
            //カラム名出力
            IRow rowWK = sheet.CreateRow(row);
            int rCount = dt.Columns.Count;
            List<Type> typeList = new List<Type>();
            // A placeholder for the skipped column 0, so typeList[i] matches dt.Columns[i] in the
            // loops below.
            typeList.Add(typeof(System.Int32));
            for (int i = 1; i < rCount; i += 1)
            {
                ICell cells = rowWK.CreateCell(i - 1);
                cells.CellStyle = cStyle;
                typeList.Add(dt.Columns[i].DataType);
                // With output true and project_column 19, a table with 25 columns gets names for i
                // = 1 to 18, which are sheet columns 0 to 17. Sheet columns 18 to 23 keep only the
                // style.
                if (i < this.project_column || output == false)
                {
                    cells.SetCellValue(dt.Columns[i].ColumnName);
                }
            }

            //データ出力
            for (int r = 0; r < (dt.Rows.Count); r += 1)
            {
                rowWK = sheet.CreateRow(r + row + 1);
                // The data rows use the same i - 1 shift as the header, so each value stays under
                // its column.
                for (int i = 1; i < rCount; i += 1)
                {
                    var cells = rowWK.CreateCell(i - 1);
                    cells.CellStyle = cStyle;
                    if (dt.Rows[r][i] != null && dt.Rows[r][i] != DBNull.Value)
                    {

                        if (typeList[i] == typeof(System.Int32)
                                || typeList[i] == typeof(System.Decimal)
                                || typeList[i] == typeof(System.UInt32)
                                || typeList[i] == typeof(System.Int16)
                                || typeList[i] == typeof(System.Byte)
                                || typeList[i] == typeof(System.Int64))
                        {
                            string s = dt.Rows[r][i].ToString();
                            if (!string.IsNullOrEmpty(s))
                                cells.SetCellValue(double.Parse(s));
                            else
                                cells.SetCellValue(0);
                        }
                        else if (typeList[i] == typeof(System.Double)
                                || typeList[i] == typeof(System.Single))
                        {
                            cells.SetCellValue(double.Parse(dt.Rows[r][i].ToString()));   //double型
                        }
                        else if (typeList[i] == typeof(System.DateTime))
                        {
                            cells.SetCellValue(DateTime.Parse(dt.Rows[r][i].ToString()));  //datetime型
                        }
                        else
                        {
                            cells.SetCellValue(dt.Rows[r][i].ToString());       //string型など
                        }
                    }
                    
                }
            }
            //最後の部分作成
            IRow rowLast = sheet.CreateRow(dt.Rows.Count + 1 + row);
            // Same layout as OutputDataTable: header, dt.Rows.Count data rows, one empty row, then
            // the next free index.
            return (dt.Rows.Count + 2 + row);
        }

    }

}
