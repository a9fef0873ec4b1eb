/*
 * Writes one HTML map file per test item and per wafer, or per lot when there are no wafer rows,
 * and returns the paths it wrote. Each grid cell shows a die's measured value. For each test row
 * it looks up spec limits in TestInfoTables, sorts RawDataTable by the test column into a shared
 * copy, and derives quartile-based bounds from that copy. Each file is built from a two-part
 * template: header placeholders are filled with lot info and a summary from GetPPFMapSummary, then
 * a die_y-by-die_x grid is written between the two parts. The instance fields hasError and
 * errorMessage are reset on entry and set when a grid cannot be drawn.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;

namespace Ixranix
{
    public partial class Datalet : Control
    {
        #region CreateParametricPassFailMap

        /// <summary>
        /// RawDataTable must hold lot_id, wafer_id, die_x, die_y and one column per test abbr_opt.
        /// TableIndex picks which table of TestInfoTables supplies the spec limits. The template
        /// path is combined with a format type taken from each lot.
        /// </summary>
        public string[] CreateParametricPassFailMap(string ParametricMapFormatPath
          , string ExportPath
          , DataTable RawDataTable
          , DataTable TestsTable
          , int TableIndex
          )
        {
            // Cleared so that an error from an earlier call does not carry into this one.
            hasError = false;
            errorMessage = "";

            // Example: 3 wafer rows and 2 tests give 6 slots. Because ExcelName counts files
            // across all tests, slot index is z times the wafer count plus the wafer's position. A
            // null WaferInfoTable gives length 0 here, and the array is replaced below.
            string[] Response = new string[(WaferInfoTable != null ? WaferInfoTable.Rows.Count : 0) * TestsTable.Rows.Count];  // 回傳值：參數化檔名

            bool InputTableRight = true;
            // A null or empty WaferInfoTable switches every test to lot-level output, with the
            // array resized to lot rows times tests.
            if (!(WaferInfoTable != null && WaferInfoTable.Rows.Count > 0))
            {
                Response = new string[LotInfoTable.Rows.Count * TestsTable.Rows.Count];  // 回傳值：參數化檔名
                InputTableRight = false;
            }

            // Running index into Response, advanced once per written file and never reset between
            // tests.
            int ExcelName = 0;
            for (int z = 0; z < TestsTable.Rows.Count; z++)  // 做幾個測項
            {
                // Parametric Map的專案測試項目
                DataRow TestInfoRow = TestsTable.Rows[z];
                // The column name for expressions goes in brackets; the row indexers take the
                // name itself.
                string TestColumn = TestInfoRow["abbr_opt"].ToString();
                // Example: an abbr_opt of VF1 gives "[VF1]". Brackets let the name be used inside
                // Select sort strings and Compute expressions, and they also end up in the file
                // name.
                string TestItem = "[" + TestColumn + "]";

                string TestName = TestInfoRow["test_name"].ToString();

                // SL間隔
                DataRow[] SLRow = TestInfoTables.Tables[TableIndex].Select("test_name='" + TestColumn + "'", "");
                // Only the first row whose test_name equals this test's abbr_opt supplies the unit
                // and limits. With no match, the unit stays empty and both limits stay null.
                string sl_unit = "";
                Nullable<float> sl_low_limt = null;
                Nullable<float> sl_high_limt = null;
                if (SLRow.Length > 0)
                {
                    sl_unit = SLRow[0]["sl_unit"].ToString();
                    // A DBNull limit leaves the nullable empty; a present one is unboxed, so the
                    // limit columns must be of type Single.
                    if (!(SLRow[0]["sl_low_limt"] == DBNull.Value)) sl_low_limt = (float)SLRow[0]["sl_low_limt"];
                    if (!(SLRow[0]["sl_high_limt"] == DBNull.Value)) sl_high_limt = (float)SLRow[0]["sl_high_limt"];
                }

                // copy一個資料表用來計算Item4, Item5
                DataTable Table4 = RawDataTable.Select("", TestItem).CopyToDataTable();
                // Table4 holds every row of RawDataTable sorted ascending by the test column,
                // since the empty filter selects all rows. CopyToDataTable throws when there are
                // no rows. Item5 starts as the minimum and Item4 as the maximum.
                float Item5 = (float)(Table4.Compute("Min(" + TestItem + ")", ""));
                float Item4 = (float)(Table4.Compute("Max(" + TestItem + ")", ""));

                // Quartiles are taken by position in the sorted copy. With 8 rows, indices 2 and 6
                // are used; with 3 rows, indices 0 and 2. A DBNull value gives an empty string
                // here.
                string sdTmp = Table4.Rows[Table4.Rows.Count / 4][TestColumn].ToString();
                string qrTmp = Table4.Rows[Table4.Rows.Count * 3 / 4][TestColumn].ToString();

                float q1, q3, iqr;
                // Example: q1 = 1.0 and q3 = 2.0 give iqr = 1.0, so Item4 = -1.0 and Item5 = 4.0.
                // If either quartile string is empty, the min and max from above are kept.
                if (!string.IsNullOrEmpty(sdTmp) && !string.IsNullOrEmpty(qrTmp))
                {
                    q1 = float.Parse(sdTmp);
                    q3 = float.Parse(qrTmp);
                    iqr = q3 - q1;
                    Item4 = (float)(q1 - 2 * iqr);
                    Item5 = (float)(q3 + 2 * iqr);
                }

                if (InputTableRight == true) // Wafer level
                {
                    foreach (DataRow DR in WaferInfoTable.Rows)
                    {
                        string exportPath = ExportPath;
                        // Guarantees a separator so the file name is not glued onto the folder
                        // name.
                        if (!exportPath.EndsWith("\\"))
                        {
                            exportPath = exportPath + "\\";
                        }
                        string mapFormatType = GetLotID((int)DR["lot_id"]);
                        // Example: format A, abbr_opt X, wafer 7 and test VF1 give
                        // Map_A_X_7_[VF1].html.
                        exportPath =
                            exportPath +
                            "Map_" +
                            mapFormatType + "_" +
                            DR["abbr_opt"].ToString() + "_" +
                            DR["wafer_id"].ToString() + "_" +
                            TestItem +
                            ".html"; //組合路徑

                        string[] sTmp = LoadTemplateSections(ParametricMapFormatPath, mapFormatType);
                        // FileMode.Create overwrites any earlier file with the same name.
                        FileStream fs = new FileStream(exportPath, FileMode.Create, FileAccess.Write);
                        StreamWriter wr = new StreamWriter(fs);

                        string tempStr = BuildLotInfo(DR["lot_id"].ToString(), true);
                        // sTmp[0] is the part before the grid and carries the placeholders;
                        // sTmp[1] is written after the grid.
                        sTmp[0] = sTmp[0].Replace("<!![TitleLot]!!>", tempStr);

                        // 把參數寫入Header
                        string sSummary = GetPPFMapSummary(Table4, TestItem, TestName, sl_unit, sl_low_limt, sl_high_limt);
                        // GetPPFMapSummary is given the whole of Table4, not only this wafer's
                        // rows, so every file for the same test gets the same summary input.
                        sTmp[0] = sTmp[0].Replace("<!![Summary]!!>", sSummary);
                        sTmp[0] = sTmp[0].Replace("<!![Parameter]!!>", TestItem + "_" + TestName);

                        wr.Write(sTmp[0]);  // 寫入bin map表格前部分

                        // 寫入檔案
                        string whereSql = "";
                        // Both values go in without quotes, which suits numeric lot_id and
                        // wafer_id columns.
                        whereSql = @"lot_id=" + DR["lot_id"].ToString() + @" and wafer_id=" + DR["wafer_id"]?.ToString() + @"";

                        DataRow[] WaferViewTableRow = Table4.Select(whereSql, ""); ;

                        // With no rows for this wafer, no grid is written, but the file is still
                        // completed with sTmp[1] and recorded in Response.
                        if (WaferViewTableRow.Length > 0)
                        {
                            DataTable wfViewTable = WaferViewTableRow.CopyToDataTable();

                            // These unboxing casts require die_x and die_y to be Int16 columns.
                            short cMax = (short)wfViewTable.Compute("MAX(die_x)", "");
                            short rMax = (short)wfViewTable.Compute("MAX(die_y)", "");
                            short cMin = (short)wfViewTable.Compute("MIN(die_x)", "");
                            short rMin = (short)wfViewTable.Compute("MIN(die_y)", "");

                            // A grid needs at least two distinct die_y values and two distinct
                            // die_x values. Otherwise only hasError is set, and the file is still
                            // finished without a table body.
                            if (!(rMin == rMax || cMin == cMax))
                            {
                                // 可顯示出的die
                                wr.Write("\t\t\t\t<thead>\r\n\t\t\t\t\t<tr>\r\n\t\t\t\t\t\t<th colspan=\"1\">" + DR["wafer_id"].ToString() + "</th>\r\n\t\t\t\t\t</tr>\r\n\t\t\t\t</thead>\r\n");

                                // One HTML row per die_y from rMin to rMax inclusive. A y value
                                // with no dies becomes a row of empty cells.
                                for (int i = rMin; i <= rMax; i++)
                                {
                                    wr.Write("\t\t\t\t\t\t<tr>\r\n");
                                    // Sorting by die_x lets the pointer below move forward only,
                                    // matching x as it rises.
                                    DataRow[] SelectedRow = wfViewTable.Select("die_y=" + i.ToString(), "die_x");
                                    int pointer = 0;
                                    // cMax + 1 is a value the x loop never reaches, so a row
                                    // without dies yields only empty cells.
                                    int CompareValue = cMax + 1;
                                    if (SelectedRow.Length > 0)
                                        CompareValue = (short)SelectedRow[pointer]["die_x"];
                                    for (int x = cMin; x <= cMax; x++)
                                    {
                                        if (x == CompareValue) //找到值
                                        {
                                            int maxVal = CompareValue;
                                            int srch = pointer;

                                            // Skips forward over rows sharing the same die_x so
                                            // the last of them is shown. Example: for die_x values
                                            // 3, 3, 5 at x = 3, pointer moves to index 1 and the
                                            // walk stops when index 2 reads 5.
                                            while (maxVal == CompareValue && srch < (SelectedRow.Length - 1))
                                            {
                                                srch++;
                                                maxVal = (short)SelectedRow[srch]["die_x"];
                                                if (maxVal == CompareValue) pointer = srch;
                                            }
                                            // DBNull turns into an empty string, so a die with no
                                            // value gets an empty cell.
                                            if (SelectedRow[pointer][TestColumn] != null && !string.IsNullOrEmpty(SelectedRow[pointer][TestColumn].ToString()))
                                            {
                                                string content = "<font color='#000000'>";
                                                string val = "";
                                                if (!(SelectedRow[pointer][TestColumn] == DBNull.Value))
                                                {
                                                    float element = (float)SelectedRow[pointer][TestColumn];
                                                    // Example: 1.23456 is written as "1.235" and 0.5 as
                                                    // "0.500".
                                                    val = element.ToString("##0.000");
                                                    // Both limits are inclusive. A comparison with a
                                                    // null Nullable<float> is false, so when either
                                                    // limit is missing every value is shown red.
                                                    if (element >= sl_low_limt && element <= sl_high_limt)
                                                    {
                                                        content = "<font color='#000000' >";
                                                    }
                                                    else
                                                    {
                                                        // 超規定的話會秀紅色 
                                                        content = "<font color = '#CC0000' >";
                                                    }
                                                }

                                                string writeLine = "\t\t\t\t\t\t\t<td colspan=\"1\" align=\"Center\">" + content + val + "</font></td>\r\n";
                                                wr.Write(writeLine);
                                            }
                                            else
                                            {
                                                wr.Write(FormatEmptyCell());
                                            }
                                            // Moves to the next distinct die_x. On the last row
                                            // the pointer stays put and CompareValue keeps a die_x
                                            // that x has already passed, so the rest of the row is
                                            // empty cells.
                                            if (pointer < (SelectedRow.Length - 1))
                                            {
                                                pointer++;
                                                CompareValue = (short)SelectedRow[pointer]["die_x"];
                                            }
                                        }
                                        else
                                        {
                                            wr.Write(FormatEmptyCell());
                                        }
                                    }
                                    wr.Write("\t\t\t\t\t\t</tr>\r\n");
                                }
                                wr.Write("\t\t\t\t\t</tbody>\r\n\t\t\t\t</table>\r\n");
                            }
                            else
                            {
                                hasError = true;
                                errorMessage = "X and Y column3 record's value are the same";
                            }
                        }
                        // Written even when no grid was produced, so the file always holds the
                        // complete template.
                        wr.Write(sTmp[1]); // 寫入bin map表格後部分

                        // An empty slot marks a file written while ErrorFlag was set; the file
                        // itself remains on disk.
                        if (ErrorFlag)
                        {
                            Response[ExcelName] = "";
                        }
                        else
                        {
                            Response[ExcelName] = exportPath;
                        }
                        // The writer is closed first so its buffered text is flushed into the
                        // stream.
                        wr.Close();    // 清空緩衝區並關閉檔案
                        wr.Dispose();  // 釋放空間，關閉檔案
                        fs.Close();    // 釋放空間，關閉檔案
                        fs.Dispose();  // 釋放空間，關閉檔案
                        ExcelName++;
                    }
                }
                else // Lot level
                {
                    // This message lasts only when LotInfoTable has no rows, because each lot
                    // iteration clears it.
                    hasError = false;
                    ErrorMsg = "[WaferID] Select Lot ID";

                    foreach (DataRow DR in LotInfoTable.Rows)
                    {
                        hasError = false;
                        ErrorMsg = "";
                        string exportPath = ExportPath;
                        if (!exportPath.EndsWith("\\"))
                        {
                            exportPath = exportPath + "\\";
                        }
                        string mapFormatType = GetLotID((int)DR["lot_id"]);
                        // Example: format A, lot 12 and test VF1 give Map_A_12_[VF1].html.
                        exportPath = exportPath + "Map_" + mapFormatType + "_" + DR["lot_id"].ToString() + "_" + TestItem + ".html"; //組合路徑
                        string[] sTmp = LoadTemplateSections(ParametricMapFormatPath, mapFormatType);
                        FileStream fs = new FileStream(exportPath, FileMode.Create, FileAccess.Write);
                        StreamWriter wr = new StreamWriter(fs);

                        string tempStr = BuildLotInfo(DR["lot_id"].ToString(), true);
                        sTmp[0] = sTmp[0].Replace("<!![TitleLot]!!>", tempStr);

                        // 把參數寫入Header
                        string sSummary = GetPPFMapSummary(Table4, TestItem, TestName, sl_unit, sl_low_limt, sl_high_limt);
                        // As at wafer level, the summary is built from every row of Table4.
                        sTmp[0] = sTmp[0].Replace("<!![Summary]!!>", sSummary);
                        sTmp[0] = sTmp[0].Replace("<!![Parameter]!!>", TestItem + "_" + TestName);

                        wr.Write(sTmp[0]);  // 寫入bin map表格前部分

                        // 寫入檔案
                        string whereSql = @"lot_id=" + DR["lot_id"].ToString() + @"";
                        // Filtering only by lot_id puts all wafers of the lot on one grid. Where
                        // several dies share a position, the pointer walk shows the last of them
                        // in sorted order.
                        DataRow[] TestViewTableRow = Table4.Select(whereSql, "");

                        if (TestViewTableRow.Length > 0)
                        {
                            DataTable testViewTable = TestViewTableRow.CopyToDataTable();

                            // The same Int16 column requirement applies as at wafer level.
                            short cMax = (short)testViewTable.Compute("MAX(die_x)", "");
                            short rMax = (short)testViewTable.Compute("MAX(die_y)", "");
                            short cMin = (short)testViewTable.Compute("MIN(die_x)", "");
                            short rMin = (short)testViewTable.Compute("MIN(die_y)", "");

                            // The same two-distinct-values rule applies; otherwise hasError is set
                            // and the template closes the file.
                            if (!(rMin == rMax || cMin == cMax))
                            {
                                // 可顯示出的die
                                wr.Write("\t\t\t\t<thead>\r\n\t\t\t\t\t<tr>\r\n\t\t\t\t\t\t<th colspan=\"1\">" + DR["wafer_id"].ToString() + "</th>\r\n\t\t\t\t\t</tr>\r\n\t\t\t\t</thead>\r\n");

                                for (int i = rMin; i <= rMax; i++)
                                {
                                    wr.Write("\t\t\t\t\t\t<tr>\r\n");
                                    // Each die_y row is matched against die_x in ascending order,
                                    // exactly as in the wafer loop.
                                    DataRow[] SelectedRow = testViewTable.Select("die_y=" + i.ToString(), "die_x");
                                    int pointer = 0;
                                    int CompareValue = cMax + 1;
                                    if (SelectedRow.Length > 0)
                                        CompareValue = (short)SelectedRow[pointer]["die_x"];
                                    for (int x = cMin; x <= cMax; x++)
                                    {
                                        if (x == CompareValue) //找到值
                                        {
                                            int maxVal = CompareValue;
                                            int srch = pointer;

                                            // Duplicate die_x rows are skipped forward here too,
                                            // keeping the last.
                                            while (maxVal == CompareValue && srch < (SelectedRow.Length - 1))
                                            {
                                                srch++;
                                                maxVal = (short)SelectedRow[srch]["die_x"];
                                                if (maxVal == CompareValue) pointer = srch;
                                            }
                                            if (SelectedRow[pointer][TestColumn] != null && !string.IsNullOrEmpty(SelectedRow[pointer][TestColumn].ToString()))
                                            {
                                                string content = "<font color='#000000'>";
                                                string val = "";
                                                if (!(SelectedRow[pointer][TestColumn] == DBNull.Value))
                                                {
                                                    float element = (float)SelectedRow[pointer][TestColumn];
                                                    val = element.ToString("##0.000");
                                                    // Inclusive limits; a missing limit makes the value
                                                    // red.
                                                    if (element >= sl_low_limt && element <= sl_high_limt)
                                                    {
                                                        content = "<font color='#000000' >";
                                                    }
                                                    else
                                                    {
                                                        // 超規定的話會秀紅色 
                                                        content = "<font color = '#CC0000' >";
                                                    }
                                                }

                                                string writeLine = "\t\t\t\t\t\t\t<td colspan=\"1\" align=\"Center\">" + content + val + "</font></td>\r\n";
                                                wr.Write(writeLine);
                                            }
                                            else
                                            {
                                                wr.Write(FormatEmptyCell());
                                            }
                                            if (pointer < (SelectedRow.Length - 1))
                                            {
                                                pointer++;
                                                CompareValue = (short)SelectedRow[pointer]["die_x"];
                                            }
                                        }
                                        else
                                        {
                                            wr.Write(FormatEmptyCell());
                                        }
                                    }
                                    wr.Write("\t\t\t\t\t\t</tr>\r\n");
                                }
                                wr.Write("\t\t\t\t\t</tbody>\r\n\t\t\t\t</table>\r\n");
                            }
                            else
                            {
                                hasError = true;
                                errorMessage = "X and Y column3 record's value are the same";
                            }
                        }
                        // The trailing template part is always written, with or without a grid.
                        wr.Write(sTmp[1]); // 寫入bin map表格後部分

                        if (ErrorFlag)
                        {
                            Response[ExcelName] = "";
                        }
                        else
                        {
                            Response[ExcelName] = exportPath;
                        }
                        // The writer is flushed by closing before the underlying stream is
                        // released.
                        wr.Close();    // 清空緩衝區並關閉檔案
                        wr.Dispose();  // 釋放空間，關閉檔案
                        fs.Close();    // 釋放空間，關閉檔案
                        fs.Dispose();  // 釋放空間，關閉檔案
                        ExcelName++;
                    }
                }
            }

            // The array holds paths, or empty strings, in test-major order, one entry per file
            // written.
            return Response;    // 回傳參數化檔名
        }
        #endregion
    }
}
