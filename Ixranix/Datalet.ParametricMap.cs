/*
 * Builds text-file parametric wafer maps from a DataTable of per-die test results, and summary
 * text for one test column. For each test row, CreateParametricMap sorts the raw data, derives
 * display limits from the quartiles, and splits that range into seven intervals. It then writes
 * one file per wafer, or per lot when no wafer rows exist. Each file is a template header filled
 * by BuildBinLegend, an X/Y grid of cells from GetBinLabel or FormatEmptyCell, and the template
 * tail. BuildDigitRows, PadOrTruncate and GetPPFMapSummary are standalone helpers for axis labels,
 * fixed-width padding and yield statistics.
 */
using System;
using System.Data;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Ixranix
{
    public partial class Datalet : Control
    {
        /// <summary>
        /// 按位生成坐标数字行（每一位数字一行）
        /// </summary>
        private string[] BuildDigitRows(int minValue, int maxValue, int indent)
        {
            // There is one row per decimal digit place of maxValue; for example, maxValue 250
            // gives three rows. A negative minValue adds one extra row above the digit rows for
            // the sign.
            int rowCount = maxValue.ToString().Length;
            if (minValue < 0)
                rowCount++;
            // Every row starts with the same indent, built by PadOrTruncate. Row 0, the units row,
            // then takes the Lookup(9506) string, while all other rows take the same Lookup(10316)
            // string that PadOrTruncate uses for padding.
            string[] rows = new string[rowCount];
            for (int r = 0; r < rows.Length; r++)
            {
                if (r == 0)
                    rows[r] = PadOrTruncate("", indent, false) + StringTable.StringTable.Lookup(9506);
                else
                    rows[r] = PadOrTruncate("", indent, false) + StringTable.StringTable.Lookup(10316);
            }

            // topDigit is the index of the highest digit place. When minValue is negative, row
            // topDigit + 1 is the sign row and is not treated as a digit place.
            int topDigit = rowCount - 1;
            if (minValue < 0)
                topDigit--;

            // The loop runs one step past maxValue, so each row gets maxValue - minValue + 2
            // columns. Negative values are labelled by their absolute value.
            for (int value = minValue; value <= maxValue + 1; value++)
            {
                int rest = value;
                if (rest < 0)
                    rest *= -1;
                bool leadingFound = false;
                for (int digit = topDigit; digit >= 0; digit--)
                {
                    // The quotient is the digit at this place and the remainder is the lower part
                    // still to print. Math.Pow works in double, and both results are cast back to
                    // int.
                    int quotient = (int)(rest / Math.Pow(10d, digit));
                    int remainder = (int)(rest % Math.Pow(10d, digit));
                    // A zero digit is usually shown as a blank cell. It takes the Lookup(9506)
                    // mark when the digit and everything below it are zero after a leading digit,
                    // or at the units place when no digit has been found yet.
                    if (quotient == 0)
                    {
                        if (leadingFound && remainder == 0)
                            rows[digit] += StringTable.StringTable.Lookup(9506);
                        else if (!leadingFound && digit == 0)
                            rows[digit] += StringTable.StringTable.Lookup(9506);
                        else
                            rows[digit] += StringTable.StringTable.Lookup(10316);
                    }
                    else
                    {
                        leadingFound = true;
                        // A digit is printed only when the lower part is zero, so higher rows
                        // label only exact multiples. With maxValue 99, the value 20 prints "2" on
                        // row 1, while 23 prints a blank on row 1 and "3" on row 0.
                        if (remainder == 0)
                        {
                            rows[digit] += quotient.ToString();
                            // The sign row gains one entry each time a digit is printed. It gets
                            // Lookup(6) for a negative value when the printed place is topDigit -
                            // 1, and the blank string otherwise.
                            if (minValue < 0)
                            {
                                if (value < 0 && digit == topDigit - 1)
                                    rows[topDigit + 1] += StringTable.StringTable.Lookup(6);
                                else
                                    rows[topDigit + 1] += StringTable.StringTable.Lookup(10316);
                            }
                        }
                        else
                        {
                            rows[digit] += StringTable.StringTable.Lookup(10316);
                        }
                    }
                    rest = remainder;
                }
            }
            return rows;
        }

        /// <summary>
        /// 将字符串补齐或截断到指定长度
        /// </summary>
        private string PadOrTruncate(string text, int width, bool padRight)
        {
            // Padding is added in whole copies of the Lookup(10316) string. For example, "ab" with
            // width 5 gets three copies, placed before the text when padRight is false.
            int length = text.Length;
            if (length < width)
            {
                string padding = "";
                for (int i = 0; i < width - length; i++)
                {
                    padding += StringTable.StringTable.Lookup(10316);
                }
                if (padRight)
                    text += padding;
                else
                    text = padding + text;
            }
            else
            {
                // Text at or above the width is cut to its first width characters. A negative
                // width reaches Substring and throws ArgumentOutOfRangeException.
                text = text.Substring(0, width);
            }
            return text;
        }

        /// <summary>
        /// 制作Parametric Map地图
        /// </summary>
        public string[] CreateParametricMap(string ParametricMapFormatPath, 
            string ExportPath, 
            DataTable RawDataTable,
            DataTable TestsTable,
            int TableIndex)
        {
            // The error state is cleared once per call. Each wafer or lot below may set it again.
            hasError = false;
            errorMessage = "";
            // The path array holds one slot per test and wafer pair. When there are no wafer rows,
            // it is resized to one slot per test and lot pair below.
            string[] sexpath = new string[(WaferInfoTable == null ? 0 : WaferInfoTable.Rows.Count) * TestsTable.Rows.Count];
            bool WaferFlag = true;
            if (WaferInfoTable == null || WaferInfoTable.Rows.Count <= 0)
            {
                sexpath = new string[LotInfoTable.Rows.Count * TestsTable.Rows.Count];
                WaferFlag = false;
            }
            // n is the running index into sexpath across every test and every wafer or lot. It is
            // shared by both branches.
            int n = 0;
            // 遍历DataTable中的数据构建Parametric Map的数据
            for (int l = 0; l < TestsTable.Rows.Count; l++)
            {
                #region 找出具体ID的数值
                DataRow TestRow = TestsTable.Rows[l];
                // TestNumber
                string TestNumber = "HardBin = 1 " + " and " + "TestNumber = " + TestRow["TestNumber"].ToString();
                string TestName = TestRow["TestName"].ToString();
                // The unit text comes from the first matching row in the selected test-info table.
                // When nothing matches, the legend shows no unit.
                var foundRows = TestInfoTables.Tables[TableIndex].Select("[TestNumber] = " + TestRow["TestNumber"].ToString(), "");
                string UnitText = "";
                if (foundRows.Length > 0)
                {
                    UnitText = foundRows[0]["UnitText"].ToString();
                }

                // The raw rows are sorted ascending by the TestNumber column string and copied.
                // CopyToDataTable throws InvalidOperationException when RawDataTable has no rows.
                DataTable SelTestDataTable = RawDataTable.Select("", TestNumber).CopyToDataTable();
                // These unboxing casts need the aggregate result to be a boxed float. The plain
                // min and max are kept only if the quartile step below is skipped.
                float MaxLimit = (float)SelTestDataTable.Compute("Max(" + TestNumber + ")", "");
                float MinLimit = (float)SelTestDataTable.Compute("Min(" + TestNumber + ")", "");
                // The quartiles are read by position in the sorted copy. With 100 rows, q1 is row
                // 25 and q3 is row 75; a DBNull cell gives an empty string and skips the IQR step.
                string q1 = SelTestDataTable.Rows[SelTestDataTable.Rows.Count / 4][TestNumber].ToString();
                string q3 = SelTestDataTable.Rows[SelTestDataTable.Rows.Count * 3 / 4][TestNumber].ToString();
                
                // 计划采用四分位距剔除异常值
                if (!string.IsNullOrEmpty(q1) && !string.IsNullOrEmpty(q3))
                {
                    // The limits are widened to two interquartile ranges beyond the quartiles. For
                    // example, Q1 1.0 and Q3 3.0 give an IQR of 2 and limits of -3 to 7.
                    float Q1 = float.Parse(q1);
                    float Q3 = float.Parse(q3);
                    float iqr = Q3 - Q1;
                    MinLimit = (float)(Q1 - 2 * iqr);
                    MaxLimit = (float)(Q3 + 2 * iqr);
                }
                // The range is split into seven equal steps, with seven start points from MinLimit
                // to MinLimit + 6 * sp. For -3 to 7, sp is about 1.43 and the points are -3,
                // -1.57, -0.14, 1.29, 2.71, 4.14 and 5.57, with the last interval running to
                // MaxLimit.
                float sp = (float)((MaxLimit - MinLimit) / 7d);
                
                float[] SamplePointSB = new float[7];
                for (int s = 0; s < 7; s++)
                {
                    SamplePointSB[s] = (MinLimit + s * sp);
                }
                #endregion
                
                #region 按晶圆循环制作每一个地图
                // In the wafer branch, each WaferInfoTable row produces its own file for the
                // current test.
                if (WaferFlag)  // 如果存在Wafer表则循环每一个Wafer表制作地图
                {
                    for (int n1 = 0; n1 <= WaferInfoTable.Rows.Count - 1; n1++)
                    {
                        var WaferRow = WaferInfoTable.Rows[n1];
                        #region 制作地图的文件名
                        // 统计地图的文件名
                        string savepath = ExportPath;
                        // A backslash is appended so the file name joins ExportPath as a
                        // directory.
                        if (savepath.EndsWith("\\") == false)
                        {
                            savepath += "\\";
                        }
                        string LotID = GetLotID((int)WaferRow["FileID"]);
                        savepath += "Parametric Map_" + LotID + "_" + WaferRow["TestNumber"].ToString() + "_" + WaferRow[StringTable.StringTable.Lookup(816)].ToString()
                                    + "_" + TestNumber + ".txt";
                        #endregion

                        // Index 0 of the template is written before the grid and index 1 after it.
                        string[] TextByteSZ = LoadTemplateSections(ParametricMapFormatPath, LotID);
                        FileStream stefStream = new FileStream(savepath, FileMode.Create, FileAccess.Write);
                        StreamWriter stw = new StreamWriter(stefStream);

                        // Device
                        string DevName = BuildLotInfo(WaferRow["FileID"].ToString(), true);
                        // Placeholders in the header are replaced in order: device text, then the
                        // interval legend, then the test label.
                        TextByteSZ[0] = TextByteSZ[0].Replace(StringTable.StringTable.Lookup(18074), DevName);

                        // 写主要的统计信息
                        string mapDataString = BuildBinLegend(SamplePointSB, MinLimit, MaxLimit, UnitText);
                        TextByteSZ[0] = TextByteSZ[0].Replace(StringTable.StringTable.Lookup(18108), mapDataString);

                        // 将单位和测试项名写进去
                        TextByteSZ[0] = TextByteSZ[0].Replace(StringTable.StringTable.Lookup(21688), TestNumber + " - " + TestName);

                        stw.Write(TextByteSZ[0]);

                        // 将每个测试点的数值写进ppf文件
                        string whereexp = "WaferNumber = " + WaferRow["FileID"].ToString() + " and SourceFileID = " + WaferRow[StringTable.StringTable.Lookup(816)]?.ToString() + StringTable.StringTable.Lookup(18848);
                        // Only rows for this wafer are kept, using the FileID and the Lookup(816)
                        // column plus an extra clause from Lookup(18848).
                        var mapRows = SelTestDataTable.Select(whereexp, "");
                        if (mapRows.Length > 0)
                        {
                            DataTable SelTestDataTableAgain = mapRows.CopyToDataTable();
                            // The grid bounds are the coordinate extents of this wafer's rows. The
                            // unboxing casts need XCoord and YCoord to be Int16 columns.
                            short maxx = (short)SelTestDataTableAgain.Compute("Max(XCoord)", "");
                            short maxy = (short)SelTestDataTableAgain.Compute("Max(YCoord)", "");
                            short minx = (short)SelTestDataTableAgain.Compute("Min(XCoord)", "");
                            short miny = (short)SelTestDataTableAgain.Compute("Min(YCoord)", "");
                            // A grid is drawn only when both the X span and the Y span are
                            // nonzero. A single row or column of dies sets the error state
                            // instead.
                            if (maxx != minx && maxy != miny)
                            {
                                stw.Write("PageNumber: " + WaferRow[StringTable.StringTable.Lookup(816)].ToString() + "\n");
                                for (int y = miny; y <= maxy; y++)
                                {
                                    // Each grid line starts with a fixed 20-space left margin.
                                    stw.Write("                    ");
                                    DataRow[] drs = SelTestDataTableAgain.Select("YCoord = " + y.ToString(), "XCoord");
                                    int DataPoint = 0;
                                    // NextX is set one past maxx, so a Y line with no rows matches
                                    // no X and prints only empty cells.
                                    int NextX = maxx + 1;
                                    if (drs.Length > 0)
                                    {
                                        NextX = (short)drs[DataPoint]["XCoord"];
                                    }
                                    for (int x = minx; x <= maxx; x++)
                                    {
                                        if (x == NextX)
                                        {
                                            int NextX2 = NextX;
                                            int hs1 = DataPoint;
                                            // Among rows with the same X, DataPoint moves to the
                                            // last one, so its value is printed. For X values
                                            // [2,2,5], x = 2 prints row 1, and the next step moves
                                            // to row 2 at X 5.
                                            while (NextX2 == NextX && hs1 < drs.Length - 1)         // 重复的XCoord会被忽略掉，所以需要剔除重复的
                                            {
                                                hs1++;
                                                NextX2 = (short)drs[hs1]["XCoord"];
                                                if (NextX2 == NextX)
                                                    DataPoint = hs1;
                                            }
                                            // A DBNull cell turns into an empty string here and is
                                            // printed as an empty cell. Otherwise the value is
                                            // unboxed as float.
                                            if (drs[DataPoint][TestNumber] != null && !string.IsNullOrEmpty(drs[DataPoint][TestNumber].ToString()))
                                            {
                                                object testValue = drs[DataPoint][TestNumber];
                                                stw.Write(GetBinLabel((float)testValue, SamplePointSB, MinLimit, MaxLimit));
                                            }
                                            else
                                            {
                                                stw.Write(FormatEmptyCell());
                                            }
                                            // Once the last row is used, NextX stays at its X.
                                            // Because x only rises, no later cell in this line
                                            // matches again.
                                            if (DataPoint < drs.Length - 1)
                                            {
                                                DataPoint++;
                                                NextX = (short)drs[DataPoint]["XCoord"];
                                            }
                                        }
                                        else
                                        {
                                            // 缺点补白
                                            stw.Write(FormatEmptyCell());
                                        }
                                    }
                                    stw.Write("\n");
                                }
                                stw.Write("--------------------------------------------------------------------------------");
                            }
                            else
                            {
                                // The map file is still written, but without a grid.
                                hasError = true;
                                errorMessage = StringTable.StringTable.Lookup(18572);
                            }
                        }

                        // 文件间尾
                        stw.Write(TextByteSZ[1]);

                        // The slot holds the file path, or an empty string when ErrorFlag is set.
                        if (ErrorFlag)
                        {
                            sexpath[n] = "";
                        }
                        else
                        {
                            sexpath[n] = savepath;
                        }
                        // The writer is closed before the stream it wraps.
                        stw.Close();
                        stw.Dispose();
                        stefStream.Close();
                        stefStream.Dispose();
                        n++;
                    }
                }
                else
                {
                    // In the lot branch, each LotInfoTable row produces a file. Rows are matched
                    // by WaferNumber equal to the lot's FileID.
                    hasError = false;
                    ErrorMsg = "Wafer table is empty or invalid.";
                    foreach (DataRow LotRow in LotInfoTable.Rows)
                    {
                        hasError = false;
                        ErrorMsg = "";
                        string savepath = ExportPath;
                        if (savepath.EndsWith("\\") == false)
                        {
                            savepath += "\\";
                        }
                        string LotID = GetLotID((int)LotRow["FileID"]);
                        savepath += "Parametric Map_" + LotID + "_" + LotRow["FileID"].ToString() + "_" + TestNumber + ".txt";

                        string[] TextByteSZ = LoadTemplateSections(ParametricMapFormatPath, LotID);
                        FileStream stefStream = new FileStream(savepath, FileMode.Create, FileAccess.Write);
                        StreamWriter stw = new StreamWriter(stefStream);

                        // Device
                        string DevName = BuildLotInfo(LotRow["FileID"].ToString(), true);
                        TextByteSZ[0] = TextByteSZ[0].Replace(StringTable.StringTable.Lookup(18074), DevName);

                        // 写主要的统计信息
                        string mapDataString = BuildBinLegend(SamplePointSB, MinLimit, MaxLimit, UnitText);
                        TextByteSZ[0] = TextByteSZ[0].Replace(StringTable.StringTable.Lookup(18108), mapDataString);

                        // 将单位和测试项名写进去
                        TextByteSZ[0] = TextByteSZ[0].Replace(StringTable.StringTable.Lookup(21688), TestNumber + " - " + TestName);

                        stw.Write(TextByteSZ[0]);

                        // 将每个测试点的数值写进ppf文件
                        string whereexp = "WaferNumber = " + LotRow["FileID"].ToString() + StringTable.StringTable.Lookup(18848);
                        // The same extra Lookup(18848) clause is appended to the lot filter as in
                        // the wafer branch.
                        var mapRows = SelTestDataTable.Select(whereexp, "");
                        if (mapRows.Length > 0)
                        {
                            DataTable SelTestDataTableAgain = mapRows.CopyToDataTable();
                            short maxx = (short)SelTestDataTableAgain.Compute("Max(XCoord)", "");
                            short maxy = (short)SelTestDataTableAgain.Compute("Max(YCoord)", "");
                            short minx = (short)SelTestDataTableAgain.Compute("Min(XCoord)", "");
                            short miny = (short)SelTestDataTableAgain.Compute("Min(YCoord)", "");
                            if (maxx != minx && maxy != miny)
                            {
                                // The page label comes from the lot row's WaferNumber column
                                // rather than from the filter value.
                                stw.Write("PageNumber: " + LotRow["WaferNumber"].ToString() + "\n");
                                for (int y = miny; y <= maxy; y++)
                                {
                                    stw.Write("                    ");
                                    DataRow[] drs = SelTestDataTableAgain.Select("YCoord = " + y.ToString(), "XCoord");
                                    int DataPoint = 0;
                                    int NextX = maxx + 1;
                                    if (drs.Length > 0)
                                    {
                                        NextX = (short)drs[DataPoint]["XCoord"];
                                    }
                                    for (int x = minx; x <= maxx; x++)
                                    {
                                        if (x == NextX)
                                        {
                                            int NextX2 = NextX;
                                            int hs1 = DataPoint;
                                            while (NextX2 == NextX && hs1 < drs.Length - 1)         // 重复的XCoord会被忽略掉，所以需要剔除重复的
                                            {
                                                hs1++;
                                                NextX2 = (short)drs[hs1]["XCoord"];
                                                if (NextX2 == NextX)
                                                    DataPoint = hs1;
                                            }
                                            if (drs[DataPoint][TestNumber] != null && !string.IsNullOrEmpty(drs[DataPoint][TestNumber].ToString()))
                                            {
                                                object testValue = drs[DataPoint][TestNumber];
                                                stw.Write(GetBinLabel((float)testValue, SamplePointSB, MinLimit, MaxLimit));
                                            }
                                            else
                                            {
                                                stw.Write(FormatEmptyCell());
                                            }
                                            if (DataPoint < drs.Length - 1)
                                            {
                                                DataPoint++;
                                                NextX = (short)drs[DataPoint]["XCoord"];
                                            }
                                        }
                                        else
                                        {
                                            // 缺点补白
                                            stw.Write(FormatEmptyCell());
                                        }
                                    }
                                    stw.Write("\n");
                                }
                                stw.Write("--------------------------------------------------------------------------------");
                            }
                            else
                            {
                                hasError = true;
                                errorMessage = StringTable.StringTable.Lookup(18572);
                            }
                        }

                        // 文件间尾
                        stw.Write(TextByteSZ[1]);
                        if (ErrorFlag)
                        {
                            sexpath[n] = "";
                        }
                        else
                        {
                            sexpath[n] = savepath;
                        }
                        stw.Close();
                        stw.Dispose();
                        stefStream.Close();
                        stefStream.Dispose();
                        n++;
                    }
                }
                #endregion
            }

            // The method always returns a one-element array holding an empty string.
            return new string[] { "" };
        }

        #region CreateParametricMap
        private string BuildBinLegend(float[] SamplePointSB,//采样点
             float LowLimit,//下限
             float HighLimit,//上限
             string UnitText)
        {
            // The legend starts with a Lookup(21786) heading, the unit and a blank line.
            string mapDataString = StringTable.StringTable.Lookup(21786) + UnitText + "\n\n";
            float sampleV = LowLimit;
            int sampleA = 0;
            for (int i = 1; i < SamplePointSB.Length; i++)
            {
                mapDataString += "     " + ReportSections[sampleA] + ". " + sampleV.ToString("0.00") + " to " + SamplePointSB[i].ToString("0.00") + "\n";
                sampleV = SamplePointSB[i];
                sampleA = i;
            }
            // With seven points, the loop writes lines for sections 0 to 5. This final line adds
            // section 6, from the last point to HighLimit, for seven lines in all.
            mapDataString += "     " + ReportSections[sampleA] + ". " + sampleV.ToString("0.00") + " to " + HighLimit.ToString("0.00") + "\n";
            mapDataString += StringTable.StringTable.Lookup(20036);
            return mapDataString;
        }

        /// <summary>
        /// 根据数据值的大小判断需要赋予的数据，并转译为ParametricMap对应的字符
        /// </summary>
        private string GetBinLabel(float y, float[] SamplePointSB, float MinLimit, float MaxLimit)
        {
            // ReportSections must hold at least seven entries, because index 6 is the fallback
            // label.
            string newValue = ReportSections[0];
            bool find = false;
            for (int i = 0; i < SamplePointSB.Length - 1; i++)
            {
                // The bounds are strict, so the first interval whose open range holds y wins. With
                // the example points, 0.5 lies between -0.14 and 1.29 and gets section 2.
                if (y > SamplePointSB[i] && y < SamplePointSB[i + 1])
                {
                    newValue = ReportSections[i];
                    find = true;
                    break;
                }
            }

            // Values above the last point, below the first point, or exactly on any boundary all
            // get section 6.
            if (!find)
                newValue = ReportSections[6];

            // A cell is the section label, the Lookup(21962) separator and the value with two
            // decimals, all in square brackets.
            return "[" + newValue + StringTable.StringTable.Lookup(21962) + y.ToString("0.00") + "]";
        }
        #endregion

        /// <summary>
        /// 针对Parameteric Map中的summary部分的输出
        /// </summary>
        /// <param name="RawDataTable">原始数据表，如果只需要PCM数据表，则要进行过滤</param>
        /// <param name="ColName">列名（测试项编号）</param>
        /// <param name="TestName">测试项名</param>
        /// <param name="UnitText">测试单位</param>
        /// <param name="Lo_Limit">下限</param>
        /// <param name="Hi_Limit">上限</param>
        /// <returns></returns>
        public string GetPPFMapSummary(DataTable RawDataTable,
            string ColName,
            string TestName,
            string UnitText,
            float? Lo_Limit,
            float? Hi_Limit)
        {
            #region 统计Wafer的DieQty和PC
            // DieQty counts every row, including rows where the column is null.
            int DieQty = RawDataTable.Rows.Count;
            string filter = ColName + " IS NOT NULL ";
            // The Count aggregate needs a RecordID column. The IS NOT NULL filter keeps only dies
            // that have a value in ColName.
            int DieTested = (int)RawDataTable.Compute("Count(RecordID)", filter);
            if (Lo_Limit.HasValue)
                filter += " and " + ColName + " >= " + Lo_Limit.ToString();
            if (Hi_Limit.HasValue)
                filter += " and " + ColName + " <= " + Hi_Limit.ToString();
            // Both limits are inclusive, and a missing limit leaves that side open. With no
            // limits, DieGoods equals DieTested.
            int DieGoods = (int)RawDataTable.Compute("Count(RecordID)", filter);

            string sYield = "0";
            // Yield is good over tested, as a percentage with two decimals; for example, 190 of
            // 200 gives 95.00%. With no tested dies it stays "0" with no percent sign.
            if (DieTested > 0)
                sYield = (((double)DieGoods * 100 / DieTested).ToString("0.00")) + "%";
            #endregion

            // A null limit joins as an empty string, so only the unit text appears in its place.
            return "DataItem description: " + TestName +
                        "\nLower limit = " + Lo_Limit + UnitText +
                        " to " + Hi_Limit + UnitText +
                        StringTable.StringTable.Lookup(22304) +
                        "\n\nDie quantity:" + DieQty + "   tested:" + DieTested + "   good:" + DieGoods + "   YIELD:" + sYield;
        }
    }
}
