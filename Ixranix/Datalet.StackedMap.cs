/*
 * Builds a lot-level stacked HTML map from the first result table, where each cell at a die
 * coordinate (X_Wafer, Y_Wafer) shows how many stacked layers have a row there with
 * Hardware_Pass_Fail_Flag "P". CreateStackedMap reads a template split by LoadTemplateSections and
 * fills __Title__ and __FailCountColor__, the latter from GetFailCountColorLegend. It then writes
 * the grid row by row and calls BuildBinRow for each occupied cell, so cell colours use the same
 * bands as the legend. ReportHeaders supplies the colours, indexed 0 to 6. CreateParaStackedMap
 * splits raw parametric data by test number and hands each slice and its spec limits to
 * CreateOneParaStackedMap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Data;

namespace Ixranix
{
    public partial class Datalet
    {
        /// <summary>
        /// Returns the written file path, or empty when there is no result table or when ErrorFlag
        /// is set after writing; only the first case sets hasError and errorMessage. The branches
        /// differ mainly in where the layers come from: the rows of WaferInfoTable when it has any,
        /// otherwise the rows of LotInfoTable.
        /// </summary>
        public string CreateStackedMap(string StackedMapFormatPath, string ExportPath)
        {
            // Error state is reset on every call, so a message from an earlier call is not
            // reported again.
            hasError = false;
            errorMessage = "";
            bool Lot_Flag = true;
            // WaferCount is the number of layers stacked into each cell and also sizes the colour
            // legend; it falls back to the LotInfoTable row count below.
            int WaferCount = (WaferInfoTable == null) ? 0 : WaferInfoTable.Rows.Count;

            string ReturnPath = "";
            if ((WaferInfoTable == null) || (WaferInfoTable.Rows.Count <= 0))
            {
                WaferCount = LotInfoTable.Rows.Count;
                Lot_Flag = false;
            }
            #region DO STACKED MAP
            if (ResultDataTables.Tables.Count > 0)
            {
                // CopyToDataTable throws when the first result table has no rows, so this step
                // needs at least one result row.
                DataTable ResultTable = ResultDataTables.Tables[0].Select("", "Header_Id, Site_Nb, Y_Wafer, X_Wafer").CopyToDataTable();
                if (Lot_Flag)
                {
                    #region HBIN Stacked Map
                    string FullPath = ExportPath;
                    // The separator is appended only when missing, so ExportPath works with or
                    // without a trailing backslash.
                    if (!FullPath.EndsWith("\\"))
                    {
                        FullPath += "\\";
                    }
                    FullPath += "HBIN_Stacked_Fail_Count_Map.html";
                    string Path1 = "HBIN.html";// File name
                    string[] MapStrings = LoadTemplateSections(StackedMapFormatPath, Path1);
                    // FileMode.Create overwrites any existing map with the same name.
                    FileStream fs_OutHtml = new FileStream(FullPath, System.IO.FileMode.Create, System.IO.FileAccess.Write);
                    StreamWriter sw_WriteOutHtml = new StreamWriter(fs_OutHtml);
                    #region Write To Html
                    // Section 0 is the template text before the grid and section 1 the text after
                    // it; the placeholders are replaced before section 0 is written.
                    MapStrings[0] = MapStrings[0].Replace("__Title__", BuildLotInfo(WaferInfoTable.Rows[0]["Lot_Id"].ToString(), true));
                    string FailCountColor = GetFailCountColorLegend(WaferCount);
                    MapStrings[0] = MapStrings[0].Replace("__FailCountColor__", FailCountColor);
                    sw_WriteOutHtml.Write(MapStrings[0]);
                    // These unboxing casts need X_Wafer and Y_Wafer stored as Int16, or they throw
                    // InvalidCastException. The bounds span all layers, so every layer shares the
                    // same grid rows and columns.
                    short max_x = (short)ResultTable.Compute("max(X_Wafer)", "");
                    short max_y = (short)ResultTable.Compute("max(Y_Wafer)", "");

                    short min_x = (short)ResultTable.Compute("min(X_Wafer)", "");
                    short min_y = (short)ResultTable.Compute("min(Y_Wafer)", "");

                    sw_WriteOutHtml.Write("<br><table style='font-family: Times New Roman;font-size:12pt;' Align = center cellSpacing=0 cellPadding=1 width='80%' border=1>\n<tr><th align='left' nowrap='nowrap'><b>Lot Level Stack Wafer Map "
                        + LotInfoTable.Rows[0]["Lot_Id"].ToString()
                        + "</b></th></tr>\n");

                    int tempy;
                    // Each grid row selects, per layer, only the result rows at this Y sorted by
                    // X, so the inner walk can advance a cursor instead of searching.
                    for (tempy = min_y; tempy <= max_y; tempy++)
                    {
                        sw_WriteOutHtml.Write("<tr>\n");

                        DataSet Wafer_DataSet = new DataSet();

                        // WaferRow holds one cursor per layer into that layer's table in
                        // Wafer_DataSet. Table i always belongs to layer i, because an empty table
                        // is added when a layer has no rows at this Y.
                        int[] WaferRow = new int[WaferCount];

                        #region Load Data
                        for (int i = 0; i < WaferCount; i++)
                        {
                            WaferRow[i] = 0;

                            // Quotes in Lot_Id are doubled to keep the filter expression valid;
                            // the filter is narrowed further with text from StringTable and
                            // another column of the wafer row.
                            string strSelect = "Lot_Id='" + WaferInfoTable.Rows[i]["Lot_Id"].ToString().Replace("'", "''")
                                + StringTable.StringTable.Lookup(18156) + WaferInfoTable.Rows[i][StringTable.StringTable.Lookup(816)].ToString()
                                + "' and Y_Wafer=" + tempy.ToString();
                            DataRow[] Sel_dr = ResultTable.Select(strSelect, "X_Wafer");
                            if (Sel_dr.Length > 0)
                            {
                                Wafer_DataSet.Tables.Add(Sel_dr.CopyToDataTable());
                            }
                            else
                            {
                                Wafer_DataSet.Tables.Add(new DataTable());
                            }
                        }
                        #endregion

                        int tempbn = 0;
                        int die_count = 0;
                        int tempx;
                        // For each X, every layer contributes at most one die: the one under its
                        // cursor, if that die's X matches.
                        for (tempx = min_x; tempx <= max_x; tempx++)
                        {
                            for (int i = 0; i < WaferRow.Length; i++)
                            {
                                int WRi = WaferRow[i];
                                if (WRi < Wafer_DataSet.Tables[i].Rows.Count)
                                {
                                    int x = (short)Wafer_DataSet.Tables[i].Rows[WRi]["X_Wafer"];

                                    // Consecutive rows with the same X are skipped so the last of
                                    // them is read. For example, rows at X 3, 3, 4 with the cursor
                                    // at 0 move it to 1, and the second X 3 row is used.
                                    while (WRi < Wafer_DataSet.Tables[i].Rows.Count - 1)
                                    {
                                        short temp_x = (short)Wafer_DataSet.Tables[i].Rows[WRi + 1]["X_Wafer"];
                                        if (temp_x == x)
                                        {
                                            WaferRow[i]++;
                                            WRi = WaferRow[i];
                                        }
                                        else
                                        {
                                            break;
                                        }
                                    }
                                    // When the layer's current X is above tempx, the cursor stays
                                    // put and is tried again at later columns. Rows are sorted and
                                    // X starts at min_x, so the current X is never below tempx.
                                    if (x == tempx)
                                    {
                                        // Only the flag value "P" adds to the cell count, but any
                                        // other value still counts as a die, so the cell is drawn.
                                        string Htrst = Wafer_DataSet.Tables[i].Rows[WRi]["Hardware_Pass_Fail_Flag"].ToString();

                                        if (Htrst == "P")
                                        {
                                            tempbn++;
                                        }

                                        die_count++;

                                        WaferRow[i]++;
                                    }
                                }

                            }
                            // Cells where no layer had a die are written as empty cells; otherwise
                            // the count of "P" dies across layers picks both the colour and the
                            // label.
                            if (die_count > 0)
                                sw_WriteOutHtml.Write(BuildBinRow(tempx, tempy, tempbn, WaferCount));
                            else
                                sw_WriteOutHtml.Write(FormatEmptyCell());

                            // Flushing after each cell pushes the cell to the file as soon as it
                            // is built.
                            sw_WriteOutHtml.Flush();

                            // Both counters belong to a single cell and must be cleared before the
                            // next X.
                            tempbn = 0;
                            die_count = 0;
                        }

                        sw_WriteOutHtml.Write("</tr>\n");
                    }
                    sw_WriteOutHtml.Write("</table>\n<br>\n<br><br>\n<br>\n");

                    // The closing template section follows the grid table.
                    sw_WriteOutHtml.Write(MapStrings[1]);
                    #endregion
                    // Closing the writer also closes the underlying FileStream.
                    sw_WriteOutHtml.Close();
                    sw_WriteOutHtml.Dispose();
                    fs_OutHtml.Close();
                    fs_OutHtml.Dispose();
                    // ErrorFlag is read after the file is written, so a file can exist on disk
                    // even when an empty path is returned.
                    if (ErrorFlag)
                    {
                        ReturnPath = "";
                    }
                    else
                    {
                        ReturnPath = FullPath;
                    }
                    #endregion
                }
                else
                {
                    #region HBIN Stacked Map
                    // Used when WaferInfoTable is null or empty. Each row of LotInfoTable becomes
                    // a layer, and the template file name comes from StringTable instead of a
                    // literal.
                    string FullPath = ExportPath;
                    if (!FullPath.EndsWith("\\"))
                    {
                        FullPath += "\\";
                    }
                    FullPath += "HBIN_Stacked_Fail_Count_Map.html";
                    string Path1 = StringTable.StringTable.Lookup(22676);// File name
                    string[] MapStrings = LoadTemplateSections(StackedMapFormatPath, Path1);
                    FileStream fs_OutHtml = new FileStream(FullPath, System.IO.FileMode.Create, System.IO.FileAccess.Write);
                    StreamWriter sw_WriteOutHtml = new StreamWriter(fs_OutHtml);
                    #region Write To Html
                    MapStrings[0] = MapStrings[0].Replace("__Title__", BuildLotInfo(LotInfoTable.Rows[0]["Lot_Id"].ToString(), true));
                    string FailCountColor = GetFailCountColorLegend(WaferCount);
                    MapStrings[0] = MapStrings[0].Replace("__FailCountColor__", FailCountColor);
                    sw_WriteOutHtml.Write(MapStrings[0]);
                    short max_x = (short)ResultTable.Compute("max(X_Wafer)", "");
                    short max_y = (short)ResultTable.Compute("max(Y_Wafer)", "");

                    short min_x = (short)ResultTable.Compute("min(X_Wafer)", "");
                    short min_y = (short)ResultTable.Compute("min(Y_Wafer)", "");

                    sw_WriteOutHtml.Write("<br><table style='font-family: Times New Roman;font-size:12pt;' Align = center cellSpacing=0 cellPadding=1 width='80%' border=1>\n<tr><th align='left' nowrap='nowrap'><b>Lot Level Stack Wafer Map "
                        + LotInfoTable.Rows[0][StringTable.StringTable.Lookup(790)].ToString()
                        + "</b></th></tr>\n");

                    int tempy;
                    for (tempy = min_y; tempy <= max_y; tempy++)
                    {
                        sw_WriteOutHtml.Write("<tr>\n");

                        DataSet Wafer_DataSet = new DataSet();

                        int[] WaferRow = new int[WaferCount];

                        #region Load Data
                        for (int i = 0; i < WaferCount; i++)
                        {
                            WaferRow[i] = 0;

                            // Here each layer is selected by Lot_Id alone, with quotes doubled as
                            // in the wafer branch.
                            string strSelect = "Lot_Id='" + LotInfoTable.Rows[i]["Lot_Id"].ToString().Replace("'", "''")
                                + "' and Y_Wafer=" + tempy.ToString();
                            DataRow[] Sel_dr = ResultTable.Select(strSelect, "X_Wafer");
                            if (Sel_dr.Length > 0)
                            {
                                Wafer_DataSet.Tables.Add(Sel_dr.CopyToDataTable());
                            }
                            else
                            {
                                Wafer_DataSet.Tables.Add(new DataTable());
                            }
                        }
                        #endregion

                        int tempbn = 0;
                        int die_count = 0;
                        int tempx;
                        for (tempx = min_x; tempx <= max_x; tempx++)
                        {
                            for (int i = 0; i < WaferRow.Length; i++)
                            {
                                int WRi = WaferRow[i];
                                if (WRi < Wafer_DataSet.Tables[i].Rows.Count)
                                {
                                    // This is the same cursor walk as the wafer branch: duplicates
                                    // of an X are skipped to their last row, and the cursor moves
                                    // only when its X matches tempx.
                                    int x = (short)Wafer_DataSet.Tables[i].Rows[WRi]["X_Wafer"];

                                    while (WRi < Wafer_DataSet.Tables[i].Rows.Count - 1)
                                    {
                                        short temp_x = (short)Wafer_DataSet.Tables[i].Rows[WRi + 1]["X_Wafer"];
                                        if (temp_x == x)
                                        {
                                            WaferRow[i]++;
                                            WRi = WaferRow[i];
                                        }
                                        else
                                        {
                                            break;
                                        }
                                    }
                                    if (x == tempx)
                                    {
                                        string Htrst = Wafer_DataSet.Tables[i].Rows[WRi]["Hardware_Pass_Fail_Flag"].ToString();

                                        if (Htrst == "P")
                                        {
                                            tempbn++;
                                        }

                                        die_count++;

                                        WaferRow[i]++;
                                    }
                                }

                            }
                            if (die_count > 0)
                                sw_WriteOutHtml.Write(BuildBinRow(tempx, tempy, tempbn, WaferCount));
                            else
                                sw_WriteOutHtml.Write(FormatEmptyCell());

                            sw_WriteOutHtml.Flush();

                            tempbn = 0;
                            die_count = 0;
                        }

                        sw_WriteOutHtml.Write("</tr>\n");
                    }
                    sw_WriteOutHtml.Write("</table>\n<br>\n<br><br>\n<br>\n");

                    sw_WriteOutHtml.Write(MapStrings[1]);
                    #endregion
                    sw_WriteOutHtml.Close();
                    sw_WriteOutHtml.Dispose();
                    fs_OutHtml.Close();
                    fs_OutHtml.Dispose();
                    if (ErrorFlag)
                    {
                        ReturnPath = "";
                    }
                    else
                    {
                        ReturnPath = FullPath;
                    }
                    #endregion
                }
            }
            else
            {
                // This is the only place hasError is set; callers get an empty path together with
                // the message.
                hasError = true;
                errorMessage = "Stacked Map Create Error: No Result Table";
                return ReturnPath;
            }
            #endregion
            return ReturnPath;
        }
        /// <summary>
        /// Builds the legend cells that replace __FailCountColor__: one cell for 0 in
        /// ReportHeaders[0], then one cell per colour band. Returns empty when there are no layers.
        /// </summary>
        public string GetFailCountColorLegend(int WaferCount)
        {
            if (WaferCount > 0)
            {
                string ColorTD = "";
                ColorTD = "<td height=\"10\" align=\"center\" width=\"1%\" bgcolor=\"" + ReportHeaders[0]
                    + "\" style=\"font-family:Times New Roman;font-size:12pt;color:black\">0</td>\n";
                // Above six layers, the counts are grouped into six bands, each ending at
                // ceil(WaferCount / 6 * j). For WaferCount 12, avg is 2 and the bands read 1-2,
                // 3-4, 5-6, 7-8, 9-10 and 11-12.
                if (WaferCount > 6)
                {
                    double avg = (double)(WaferCount / (double)6);
                    int rightend = 0;
                    for (int j = 1; j <= 6; j++)
                    {
                        int temp = (int)Math.Ceiling(avg * j);
                        string CountRange = "";
                        // A band that covers a single count is labelled with just that count; for
                        // example, a band ending at 5 right after one ending at 4 shows "5".
                        if (rightend + 1 < temp)
                            CountRange = (rightend + 1).ToString() + "-" + temp.ToString();
                        else
                            CountRange = temp.ToString();
                        ColorTD += "<td height=\"10\" align=\"center\" width=\"1%\" bgcolor=\"" + ReportHeaders[j]
                            + "\" style=\"font-family:Times New Roman;font-size:12pt;color:black\">" 
                            + CountRange + "</td>\n";
                        rightend = temp;
                    }
                }
                else
                {
                    // With six or fewer layers, each count from 1 to WaferCount gets its own
                    // colour, ReportHeaders[count]. This matches BuildBinRow, which uses the count
                    // itself as the index.
                    int RangeCount = 1;
                    int rightend = 0;
                    for(int j=1;j<=WaferCount;j++)
                    {
                        ColorTD += "<td height=\"10\" align=\"center\" width=\"1%\" bgcolor=\"" + ReportHeaders[j]
                           + "\" style=\"font-family:Times New Roman;font-size:12pt;color:black\">"
                           + (rightend+1).ToString() + "</td>\n";
                        rightend += RangeCount;
                    }
                }
                string FailCountColor = "<HTML><HEAD><TITLE>Legend Table</TITLE><STYLE=\"font-family:Times New Roman;font-size:12pt;\"></HEAD><BODY>\n<table style=\"font-family:Times New Roman;font-size:12pt;\" border=1>\n"
                   + ColorTD;
                return FailCountColor;
            }
            else
                return "";
            
        }
        /// <summary>
        /// Renders one grid cell for a pass count bn out of WaferCount layers, choosing the colour
        /// index by the same bands as the legend so the two agree.
        /// </summary>
        private string BuildBinRow(int x, int y, int bn, int WaferCount)
        {
            int Color_N = 0;
            // With six or fewer layers, bn is at most WaferCount, so the index stays within 0 to
            // 6.
            if (WaferCount <= 6)
            {
                Color_N = bn;
            }
            else
            {
                // Maps the pass count onto the same six colour bands as the legend. For example,
                // with WaferCount 10 and bn 5, the first band end at or above 5 is band 3, so it
                // uses ReportHeaders[3], the band "5". bn 0 always maps to index 0.
                if (bn > 0)
                {
                    double avg = WaferCount / (double)6;
                    Color_N = 1;
                    while (Color_N < 6 && (int)Math.Ceiling(avg * Color_N) < bn)
                        Color_N++;
                }
            }
            // A cell that has dies but no "P" die shows "No" in the ReportHeaders[0] colour.
            string temp_xy = "No";
            if (bn > 0)
                temp_xy = bn.ToString();
            string Result = "\n" + temp_xy + "</td>";
            Result = "<td class=\"table_column_record\" width=\"1%\" bgcolor=\""
                + ReportHeaders[Color_N] + "\" align=\"center\">" + Result;
            return Result + "\n";
        }
        /// <summary>
        /// Draws one parametric stacked map for each TestsTable row that has raw data. Returns the
        /// path from the last map drawn, or empty when none was drawn.
        /// </summary>
        public string CreateParaStackedMap(string StackedMapFormatPath, string ExportPath, DataTable RawDataTable, DataTable TestsTable
            , int TableIndex)
        {
            string ReturnPath = "";
            for (int i = 0; i < TestsTable.Rows.Count; i++)
            {
                DataRow dr_Test = TestsTable.Rows[i];
                // Filter picks this test's raw rows and is also passed on to
                // CreateOneParaStackedMap.
                string Filter = "Test_Num=" + dr_Test["Test_Num"].ToString();
                string Stack_Out_Name = dr_Test["Stack_Out_Name"].ToString();
                DataRow[] Test_dr = TestInfoTables.Tables[TableIndex].Select("Test_Num="
                    + dr_Test["Test_Num"].ToString());
                string Test_TName = "";
                float? lspecl = null;//= low specification limit
                float? uspecl = null;//= high specification limit
                if (Test_dr.Length > 0)
                {
                    Test_TName = Test_dr[0]["Test_TName"].ToString();
                    // Missing limits stay null; the casts need LSPECL and USPECL stored as Single,
                    // or they throw.
                    if (Test_dr[0]["LSPECL"] != System.DBNull.Value)
                        lspecl = (float)Test_dr[0]["LSPECL"];
                    if (Test_dr[0]["USPECL"] != System.DBNull.Value)
                        uspecl = (float)Test_dr[0]["USPECL"];
                }
                DataRow[] Raw_dr = RawDataTable.Select(Filter, "");
                // CopyToDataTable throws on an empty row set, so the length is checked first, and
                // tests without raw rows are skipped.
                DataTable TableToDraw = Raw_dr.Length > 0 ? Raw_dr.CopyToDataTable() : null;
                if (TableToDraw != null && TableToDraw.Rows.Count > 0)
                {
                    // The limits are passed upper first, then lower; ReturnPath is overwritten by
                    // every map drawn.
                    ReturnPath = CreateOneParaStackedMap(StackedMapFormatPath, ExportPath, TableToDraw, Filter
                        , uspecl, lspecl);
                }
            }
            return ReturnPath;
        }
    }
}
