/*
 * Writes wafer maps to text files from a template. CreateWaferMap writes one file per row of
 * WaferInfoTable, or one per row of LotInfoTable when there are no wafer rows. For each file it
 * loads the template through LoadTemplateSections and fills the header placeholders. It then draws
 * a grid of die cells from the matching result table and writes the template tail. Cells come from
 * Split_WaferMap_Cell and FormatEmptyCell. Soft bins above 9 are drawn with codes from
 * LabelByNumber, which BuildBinSummary rebuilds in its wafer-map mode, so that call has to run
 * before cells are drawn for the codes to match the header. UpdateTemplateFile edits a template in
 * place by inserting text in front of its markers.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.IO;




namespace Ixranix
{
    public partial class Datalet : Control
    {
        #region "--   類別內部使用函數   --"


        /// <summary>
        /// Returns one entry per exported row, in row order: the written path, or an empty string
        /// when ErrorFlag was set for that row. A file is created for every row either way.
        /// </summary>
        public string[] CreateWaferMap(string WaferMapFormatPath, string ExportPath)
        {
            hasError = false;         //先假設沒有錯誤旗標
            errorMessage = "";

            bool wafermapMode = true;   //假設是一片片 Wafer Map 的模式

            // Sized for wafer mode first and re-sized below for lot mode, so ExportFileIdx never
            // runs past the end in either branch.
            string[] ExportFiles = new string[WaferInfoTable == null ? 0 : WaferInfoTable.Rows.Count];

            #region "--判斷是否以 Wafer 為單位產生 Wafer Map--"
            // With no wafer rows, output falls back to one map per lot, and the result array
            // follows LotInfoTable instead.
            if (WaferInfoTable == null || !(WaferInfoTable.Rows.Count > 0))
            {
                ExportFiles = new string[LotInfoTable.Rows.Count];
                wafermapMode = false;
            }
            #endregion

            int ExportFileIdx = 0;

            #region "--以 Wafer 為單位產生 Wafer Map檔案--"
            if (wafermapMode)
            {
                foreach (DataRow WaferRow in WaferInfoTable.Rows)
                {
                    // Error state is cleared per wafer so a size error on one map does not blank
                    // the result of the next.
                    ErrorMsg = "";
                    hasError = false;
                    // Builds "<ExportPath>\<lotID>_<WaferID>_<CP_No>.txt", adding the backslash
                    // only when missing, e.g. "maps" with lot L1, wafer 3, CP 2 gives
                    // "maps\L1_3_2.txt".
                    string ExportFilename = ExportPath;
                    if (!ExportFilename.EndsWith("\\"))
                    { ExportFilename = ExportFilename + "\\"; }
                    string szLotID = GetLotID((int)WaferRow["LotIdx"]);


                    ExportFilename = ExportFilename + szLotID + "_" + WaferRow["WaferID"].ToString() + "_" + WaferRow["CP_No"].ToString() + ".txt";

                    // Element 0 is the header and element 1 the tail, so the template must contain
                    // a "$$99" marker or reading szFormat[1] later throws.
                    string[] szFormat = LoadTemplateSections(WaferMapFormatPath, szLotID);

                    // FileMode.Create overwrites any earlier map with the same lot, wafer and CP
                    // name.
                    FileStream fs = new FileStream(ExportFilename, FileMode.Create, FileAccess.Write);
                    StreamWriter sw = new StreamWriter(fs);

                    string tmpStr;
                    //將 Wafer Map Header 部份寫進

                    tmpStr = BuildLotInfo(WaferRow["LotIdx"].ToString(), true);
                    // Only the header section receives the lot block ($$240) and the die summary
                    // ($$241); the tail is written unchanged.
                    szFormat[0] = szFormat[0].Replace("$$240", tmpStr);
                    tmpStr = BuildDieSummary((int)WaferRow["LotIdx"], WaferRow["CP_No"].ToString(), true);
                    szFormat[0] = szFormat[0].Replace("$$241", tmpStr);

                    sw.Write(szFormat[0]);

                    // statement to filter and order data
                    string expression;
                    // The filter is built from this row's LotIdx and CP_No, with a fixed suffix
                    // from the string table.
                    expression = "WaferID='" + WaferRow["LotIdx"].ToString() + "' and CP_No=" + WaferRow["CP_No"]?.ToString() + StringTable.StringTable.Lookup(18192);
                    // LotIdx is used as a row position in LotInfoTable; that row's MapID picks
                    // which table in ResultDataTables holds the die results.
                    int map_id = (int)tableIndexByLot[LotInfoTable.Rows[Int32.Parse(WaferRow["LotIdx"].ToString())]["MapID"]];

                    DataRow[] foundRows = ResultDataTables.Tables[map_id].Select(expression, "x DESC, y DESC");


                    if (foundRows.Length != 0)
                    {
                        DataTable tmpinfo = foundRows.CopyToDataTable();

                        // The casts assume x and y columns of type short, since Compute returns
                        // the boxed column value.
                        short maxX = (short)tmpinfo.Compute("Max(x)", "");
                        short maxY = (short)tmpinfo.Compute("Max(y)", "");
                        short minX = (short)tmpinfo.Compute("Min(x)", "");
                        short minY = (short)tmpinfo.Compute("Min(y)", "");

                        // A result set that spans a single column or a single row is rejected as a
                        // size error; the header and tail are still written, but no grid is.
                        if (maxX != minX && maxY != minY)
                        {
                            sw.Write("   /|" + WaferRow["CP_No"].ToString() + "|/   Wafer ID \r\n");

                            // Each grid line starts with "$" and ends with "$A", with one cell per
                            // x from minX to maxX.
                            for (int y = minY; y <= maxY; y++)
                            {
                                sw.Write("$");

                                // Dies on this line sorted by x ascending, so one forward pointer
                                // _d can follow the x loop.
                                DataRow[] tmpRow = tmpinfo.Select("y=" + y.ToString(), "x");
                                int _d = 0;
                                // maxX + 1 is never reached by the x loop, so a line with no dies
                                // prints only empty cells.
                                int _x = maxX + 1;
                                if (tmpRow.Length != 0)
                                {
                                    _x = (short)tmpRow[_d]["x"];
                                }

                                for (int x = minX; x <= maxX; x++)
                                {
                                    if (x == _x)
                                    {

                                        ushort tmpHB = (ushort)tmpRow[_d]["HardBin"];
                                        ushort tmpSB = (ushort)tmpRow[_d]["SoftBin"];

                                        char ch_Vch = (char)tmpRow[_d]["FailFlag"];

                                        // With a nonzero FailFlag, later records at the same x
                                        // replace the current one, so the last record in sorted
                                        // order wins. For xs [2,2,5] at x=2, record 1 is drawn and
                                        // _d ends at 1.
                                        if (ch_Vch != (char)0)
                                        {
                                            int tmp_x = _x;
                                            int _worseDd = _d;
                                            while (tmp_x == _x && (_worseDd < tmpRow.Length - 1))
                                            {
                                                _worseDd++;
                                                tmp_x = (short)tmpRow[_worseDd]["x"];
                                                if (tmp_x == _x)
                                                {
                                                    ch_Vch = (char)tmpRow[_worseDd]["FailFlag"];
                                                    tmpHB = (ushort)tmpRow[_worseDd]["HardBin"];
                                                    tmpSB = (ushort)tmpRow[_worseDd]["SoftBin"];
                                                    _d = _worseDd;
                                                }
                                            }
                                        }

                                        sw.Write(Split_WaferMap_Cell(_x, y, tmpHB, tmpSB, ch_Vch));
                                        // Skips any remaining records at this x, so the next x
                                        // comparison uses the next distinct x. Continuing the
                                        // example, _d moves to 2 and _x to 5; x=3 and x=4 print
                                        // empty cells.
                                        while (_x == x && _d < tmpRow.Length - 1)
                                        {
                                            _d++;
                                            _x = (short)tmpRow[_d]["x"];
                                        }
                                    }
                                    else
                                    {
                                        sw.Write(FormatEmptyCell());
                                    }
                                }
                                sw.Write("$A\r\n");
                            }
                            sw.Write("   ~~~~~~~~~\r\n");
                        }
                        else
                        {
                            hasError = true;
                            ErrorMsg = "Wafer Size error";
                        }
                    }
                    // The tail is written even when no rows matched or the size check failed, so
                    // every file keeps the template's closing section.
                    sw.Write(szFormat[1]);

                    if (ErrorFlag)
                    {
                        ExportFiles[ExportFileIdx] = "";
                    }
                    else
                    {
                        ExportFiles[ExportFileIdx] = ExportFilename;
                    }

                    // The writer is closed before the stream so its buffered text reaches the
                    // file.
                    sw.Close();
                    sw.Dispose();
                    fs.Close();
                    fs.Dispose();
                    ExportFileIdx++;
                }
            }
                #endregion

            #region "--以 Lot 為單位產生 Wafer Map檔案--"
            else
            {
                // Lot mode sets a message but not the error flag, so the fallback alone does not
                // blank any result.
                hasError = false;
                errorMessage = "No WaferInfo";
                foreach (DataRow LotRow in LotInfoTable.Rows)
                {
                    ErrorMsg = "";
                    hasError = false;
                    string ExportFilename = ExportPath;
                    if (!ExportFilename.EndsWith("\\"))
                    { ExportFilename = ExportFilename + "\\"; }
                    string szLotID = GetLotID((int)LotRow["LotIdx"]);


                    // Lot files are named "<lotID>_<LotIdx>.txt", because no wafer or CP number is
                    // available.
                    ExportFilename = ExportFilename + szLotID + "_" + LotRow["LotIdx"].ToString() + ".txt";

                    string[] szFormat = LoadTemplateSections(WaferMapFormatPath, szLotID);

                    FileStream fs = new FileStream(ExportFilename, FileMode.Create, FileAccess.Write);
                    StreamWriter sw = new StreamWriter(fs);

                    string tmpStr;
                    //將 Wafer Map Header 部份寫進

                    tmpStr = BuildLotInfo(LotRow["LotIdx"].ToString(), true);
                    szFormat[0] = szFormat[0].Replace("$$240", tmpStr);
                    // BuildBinSummary in wafer-map mode clears and refills LabelByNumber here,
                    // before any cell is drawn for this lot.
                    tmpStr = BuildBinSummary(LotRow["LotIdx"].ToString(), StringTable.StringTable.Lookup(14150), true);
                    szFormat[0] = szFormat[0].Replace("$$241", tmpStr);

                    sw.Write(szFormat[0]);

                    // statement to filter and order data
                    string expression;
                    // Lot mode always reads CP 1 and adds no string-table suffix to the filter.
                    expression = "WaferID='" + LotRow["LotIdx"] + "' and CP_No=1";
                    int map_id = (int)tableIndexByLot[LotInfoTable.Rows[Int32.Parse(LotRow["LotIdx"].ToString())]["MapID"]];
                    DataRow[] foundRows = ResultDataTables.Tables[map_id].Select(expression, "x DESC, y DESC");


                    if (foundRows.Length != 0)
                    {
                        DataTable tmpinfo = foundRows.CopyToDataTable();

                        short maxX = (short)tmpinfo.Compute("Max(x)", "");
                        short maxY = (short)tmpinfo.Compute("Max(y)", "");
                        short minX = (short)tmpinfo.Compute("Min(x)", "");
                        short minY = (short)tmpinfo.Compute("Min(y)", "");

                        if (maxX != minX && maxY != minY)
                        {
                            // The label line shows the lot's Sublot instead of a CP number.
                            sw.Write("   /|" + LotRow["Sublot"].ToString() + "|/   Wafer ID \r\n");

                            for (int y = minY; y <= maxY; y++)
                            {
                                sw.Write("$");

                                DataRow[] tmpRow = tmpinfo.Select("y=" + y.ToString(), "x");
                                int _d = 0;
                                int _x = maxX + 1;
                                if (tmpRow.Length != 0)
                                {
                                    _x = (short)tmpRow[_d]["x"];
                                }

                                for (int x = minX; x <= maxX; x++)
                                {
                                    if (x == _x)
                                    {

                                        ushort tmpHB = (ushort)tmpRow[_d]["HardBin"];
                                        ushort tmpSB = (ushort)tmpRow[_d]["SoftBin"];

                                        char ch_Vch = (char)tmpRow[_d]["FailFlag"];

                                        // Same duplicate rule as wafer mode: with a nonzero flag,
                                        // the last record at this x in sorted order is drawn.
                                        if (ch_Vch != (char)0)
                                        {
                                            int tmp_x = _x;
                                            int _worseDd = _d;
                                            while (tmp_x == _x && (_worseDd < tmpRow.Length - 1))
                                            {
                                                _worseDd++;
                                                tmp_x = (short)tmpRow[_worseDd]["x"];
                                                if (tmp_x == _x)
                                                {
                                                    ch_Vch = (char)tmpRow[_worseDd]["FailFlag"];
                                                    tmpHB = (ushort)tmpRow[_worseDd]["HardBin"];
                                                    tmpSB = (ushort)tmpRow[_worseDd]["SoftBin"];
                                                    _d = _worseDd;
                                                }
                                            }
                                        }

                                        sw.Write(Split_WaferMap_Cell(_x, y, tmpHB, tmpSB, ch_Vch));
                                        while (_x == x && _d < tmpRow.Length - 1)
                                        {
                                            _d++;
                                            _x = (short)tmpRow[_d]["x"];
                                        }
                                    }
                                    else
                                    {
                                        sw.Write(FormatEmptyCell());
                                    }
                                }
                                sw.Write("$A\r\n");
                            }
                            sw.Write("   ~~~~~~~~~\r\n");
                        }
                        else
                        {
                            hasError = true;
                            ErrorMsg = "Wafer Size error";
                        }
                    }
                    sw.Write(szFormat[1]);

                    if (ErrorFlag)
                    {
                        ExportFiles[ExportFileIdx] = "";
                    }
                    else
                    {
                        ExportFiles[ExportFileIdx] = ExportFilename;
                    }

                    sw.Close();
                    sw.Dispose();
                    fs.Close();
                    fs.Dispose();
                    ExportFileIdx++;
                }

            }
            #endregion

            // Holds one entry per processed row; rows whose ErrorFlag was set hold "" instead of a
            // path.
            return ExportFiles;
        }


        /// <summary>
        /// Encodes one die as a single text line. For example, x=3, y=7, hBin=1, sBin=2 gives
        /// "$-2+&lt;03157+" followed by CRLF.
        /// </summary>
        private string Split_WaferMap_Cell(int x, int y, UInt16 hBin, UInt16 sBin, char ch_Vch)
        {

            // "~" marks a soft bin above 9 that has no code in LabelByNumber.
            string SB_EncodeStr = "~";

            // Soft bins 0 to 9 print as their digit. Higher bins use the code from LabelByNumber
            // and keep "~" when they have none.
            if (sBin <= 9)
            { SB_EncodeStr = sBin.ToString(); }
            else
            {
                if (LabelByNumber.ContainsKey(sBin))
                    SB_EncodeStr = LabelByNumber[sBin];
            }

            string retStr = "-" + SB_EncodeStr + "+";
            // Hard bin 1 gets a "$" prefix. Any other hard bin is wrapped in angle brackets with a
            // symbol picked by soft bin.
            if (hBin == 1)
            {
                retStr = "$" + retStr;
            }
            else
            {
                // The modulo keeps any soft bin inside SymbolTable; with a table of length 16,
                // soft bin 18 uses entry 2.
                retStr = "<" + SymbolTable[sBin % SymbolTable.Length] + "_" + retStr + ">";
            }
            // x and y are written with no separator other than the fixed "15", e.g. x=12, y=4
            // gives "<012154+".
            retStr = retStr + "<0" + x.ToString() + "15" + y.ToString() + "+";

            return retStr + "\r\n";
        }

        /// <summary>
        /// Unlike a die cell, an empty cell carries no line break, so it stays on the current text
        /// line.
        /// </summary>
        private string FormatEmptyCell()
        {
            return "_ ";
        }
        /// <summary>
        /// Reads the whole template, replaces every "$$10" with the lot ID and splits at each
        /// "$$99". Markers beyond the first give extra elements that CreateWaferMap does not read.
        /// </summary>
        private string[] LoadTemplateSections(String filename, String LotID)
        {
            FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read);
            StreamReader sr = new StreamReader(fs);
            string wholeStr = sr.ReadToEnd();
            sr.Close();
            sr.Dispose();
            fs.Close();
            fs.Dispose();

            wholeStr = wholeStr.Replace("$$10", LotID);

            string[] FloderStr = { "$$99", };
            return wholeStr.Split(FloderStr, System.StringSplitOptions.None);

        }
        /// <summary>
        /// Rewrites the template with text inserted before its markers, leaving the markers in
        /// place, so repeated calls keep adding text.
        /// </summary>
        private void UpdateTemplateFile(String filename, string Extra_Info, string Lot_Info, string Wafer_Info)
        {
            FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read);
            StreamReader sr = new StreamReader(fs);
            string wholeStr = sr.ReadToEnd();
            sr.Close();
            sr.Dispose();
            fs.Close();
            fs.Dispose();

            // "$$9" also matches the start of "$$99", so Lot_Info lands before both markers. Then
            // Wafer_Info goes before "$$99": "A$$9B$$99C" becomes "A<lot>$$9B<lot><wafer>$$99C".
            wholeStr = wholeStr.Replace("$$9", Lot_Info + "$$9");
            wholeStr = wholeStr.Replace("$$99", Wafer_Info + "$$99");


            // FileMode.Create truncates the template before the edited text is written back.
            fs = new FileStream(filename, FileMode.Create, FileAccess.Write);
            StreamWriter sw = new StreamWriter(fs);

            sw.Write(wholeStr); ;

            sw.Close();
            sw.Dispose();
            fs.Close();
            fs.Dispose();
        }

        /// <summary>
        /// Builds the bin text for the lot's matching BinInfoTable rows, sorted by bin. One mode
        /// writes per-bin entries and refreshes the soft-bin codes; the other lays the bins out in
        /// rows of twelve.
        /// </summary>
        private string BuildBinSummary(string LotIndex, string FilterValue, bool wafermapMode)
        {
            string expression = StringTable.StringTable.Lookup(14948) + LotIndex + StringTable.StringTable.Lookup(19426) + FilterValue + StringTable.StringTable.Lookup(14750);
            DataRow[] BinRows = BinInfoTable.Select(expression, StringTable.StringTable.Lookup(996));

            string strAll = "";
            string str_bin = "";
            string str_count = "";
            int ItemCount = 0;
            bool sbin0 = false;
            int sbin0_count = 0;

            if (wafermapMode)
            {
                // Codes are handed out from CodeNames[10] through CodeNames[33], 24 in all, in the
                // order bins above 9 first appear.
                RetryLimit = 10;
                LabelByNumber.Clear();
            }

            foreach (DataRow BinRow in BinRows)
            {
                if (wafermapMode)
                {
                    ushort bin = ushort.Parse(BinRow[StringTable.StringTable.Lookup(996)].ToString());
                    // Once the 24 codes are used, each later new bin above 9 gets "~", the same
                    // mark Split_WaferMap_Cell uses for unknown bins.
                    if (bin > 9 && !LabelByNumber.ContainsKey(bin))
                    {
                        // 超過可用編碼範圍時以 ~ 表示
                        if (RetryLimit < 34)
                            LabelByNumber[bin] = CodeNames[RetryLimit++];
                        else
                            LabelByNumber[bin] = "~";
                    }
                    string binLabel = StringTable.StringTable.Lookup(19494) + bin.ToString();

                    // Rows whose label equals this string-table value are not listed on their own;
                    // their counts are summed into one entry added after the loop.
                    if (binLabel != StringTable.StringTable.Lookup(19504))
                    {
                        // Bin 1 is listed without a symbol. Other bins carry SymbolTable[bin %
                        // length], plus their code when above 9, matching how their cells are
                        // drawn.
                        if (bin == 1)
                        {
                            strAll = strAll + StringTable.StringTable.Lookup(19516) + BinRow[StringTable.StringTable.Lookup(996)].ToString() + StringTable.StringTable.Lookup(19756) + BinRow[StringTable.StringTable.Lookup(1050)].ToString() + StringTable.StringTable.Lookup(19830);
                        }
                        else
                        {
                            string mapStr = "";
                            if (bin > 9)
                                mapStr = StringTable.StringTable.Lookup(14798) + LabelByNumber[bin] + StringTable.StringTable.Lookup(14804);
                            strAll = strAll + StringTable.StringTable.Lookup(19852) + SymbolTable[bin % SymbolTable.Length] + StringTable.StringTable.Lookup(19956) + binLabel + mapStr + StringTable.StringTable.Lookup(19756) + BinRow[StringTable.StringTable.Lookup(1050)].ToString() + StringTable.StringTable.Lookup(19830);
                        }
                    }
                    else
                    {
                        sbin0 = true;
                        sbin0_count += int.Parse(BinRow[StringTable.StringTable.Lookup(1050)].ToString());
                    }
                }
                else
                {
                    // 每 12 個 Bin 換一行
                    if (ItemCount == 12)
                    {
                        // Every 12 bins the collected bin line and count line are flushed into
                        // strAll and both buffers restart.
                        strAll = strAll + str_bin + StringTable.StringTable.Lookup(20036) + str_count;
                        strAll += StringTable.StringTable.Lookup(20044);
                        ItemCount = 0;
                        str_bin = "";
                        str_count = "";
                    }
                    // This mode only reads LabelByNumber and adds no codes, so new bins above 9
                    // show "~" here.
                    ushort bin = ushort.Parse(BinRow[StringTable.StringTable.Lookup(996)].ToString());
                    string SB_EncodeStr;
                    if (bin > 9)
                    {
                        if (LabelByNumber.ContainsKey(bin))
                            SB_EncodeStr = LabelByNumber[bin];
                        else
                            SB_EncodeStr = "~";
                    }
                    else
                    {
                        SB_EncodeStr = bin.ToString();
                    }
                    // Each bin label and each count goes through PadOrTruncate with width 10
                    // before being appended, so each flushed line pairs twelve labels with twelve
                    // counts.
                    str_bin += PadOrTruncate(BinRow[StringTable.StringTable.Lookup(996)].ToString() + StringTable.StringTable.Lookup(14744) + SB_EncodeStr, 10, false);
                    str_count += PadOrTruncate(BinRow[StringTable.StringTable.Lookup(1050)].ToString(), 10, false);
                    ItemCount++;
                }
            }

            if (!wafermapMode)
            {
                // Flushes the last group, which holds 1 to 12 bins, or nothing when no rows
                // matched.
                strAll = strAll + str_bin + StringTable.StringTable.Lookup(20036) + str_count;
            }
            else
            {
                // The summed entry uses SymbolTable[0] and appears only if at least one row
                // matched the special label.
                if (sbin0)
                    strAll = strAll + StringTable.StringTable.Lookup(19852) + SymbolTable[0] + StringTable.StringTable.Lookup(20056) + sbin0_count.ToString() + StringTable.StringTable.Lookup(19830);
            }
            return strAll;
        }
        #endregion
    }
}
