/*
 * Builds normal probability-plot data for one test column, and loads summary files into the lot
 * and bin tables. CreateOneProbabilityChart reads labels and optional limits from a test-info row
 * and collects the numeric values of the raw table. It computes summary statistics and an
 * acceptance percentage, then pairs each sorted value with a standard-normal quantile, one table
 * per group. Syrovio_OpenFiles checks licensing and can decompress each name first. It finds the
 * companion data file through FindBinFile and ExtractLotId, then calls Syrovio_ExtractSummary,
 * which parses the summary text line by line into LotInfoTable and BinInfoTable. The rows it
 * writes take LineNumber, DataFilePath, WaferId and SetupTime from fields that Syrovio_OpenFiles
 * sets just before the call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using MathNet.Numerics.Distributions;

namespace Ixranix
{
    public partial class Datalet : Control
    {
        /// <summary>
        /// Returns a Histo whose title carries the statistics and whose GroupData holds
        /// value/quantile tables, or null when no row of RawDataTable yields a number; callers must
        /// handle the null. The hasError and errorMessage fields are cleared on entry.
        /// </summary>
        public Histo CreateOneProbabilityChart(DataTable RawDataTable, DataRow TiDr, int TableIndex, int CutOff)
        {
            var chart = new ChartContext();
            hasError = false;
            errorMessage = "";
            chart.Histogram = null;

            // A blank or whitespace GroupField empties the group list, so grpCount is 0 and the
            // single ungrouped table is built further down.
            var grpValues = GetGrpValues(GroupField).Distinct().ToList();
            if (string.IsNullOrEmpty(GroupField.Trim())) grpValues = new List<string>();
            int grpCount = grpValues.Count;

            // The parameterless MathNet Normal is the standard normal (mean 0, deviation 1); it
            // only supplies quantiles for the plot positions.
            Normal normalDist = new Normal();

            chart.Histogram = new Histo();

            // Unboxing with (UInt32) requires the cell to hold exactly a UInt32; any other stored
            // type throws InvalidCastException.
            UInt32 TiNum = (UInt32)TiDr[StringTable.StringTable.Lookup(506)];
            chart.ColumnName = StringTable.StringTable.Lookup(836) + TiDr[StringTable.StringTable.Lookup(498)];
            string TiName = TiDr[StringTable.StringTable.Lookup(526)].ToString();
            string Title = TiNum + StringTable.StringTable.Lookup(16296) + SanitizeTableName(TiName);
            chart.Histogram.TitleX = TiNum + StringTable.StringTable.Lookup(16296) + TiName;
            chart.Histogram.UnitX = TiDr[StringTable.StringTable.Lookup(606)].ToString();
            chart.Histogram.Title = StringTable.StringTable.Lookup(35838) + TiNum + StringTable.StringTable.Lookup(16296) + TiName + StringTable.StringTable.Lookup(10102);

            // A DBNull limit becomes null, and which limits are null picks the acceptance branch
            // below; the (float) unboxing requires a float cell.
            if (TiDr[StringTable.StringTable.Lookup(566)] != DBNull.Value)
            {
                chart.Histogram.LLM = (float)TiDr[StringTable.StringTable.Lookup(566)];
                chart.Histogram.Title += StringTable.StringTable.Lookup(17626) + chart.Histogram.LLM;
            }
            else
            {
                chart.Histogram.LLM = null;
            }

            if (TiDr[StringTable.StringTable.Lookup(586)] != DBNull.Value)
            {
                chart.Histogram.HLM = (float)TiDr[StringTable.StringTable.Lookup(586)];
                chart.Histogram.Title += StringTable.StringTable.Lookup(17640) + chart.Histogram.HLM;
            }
            else
            {
                chart.Histogram.HLM = null;
            }

            chart.Histogram.Title += StringTable.StringTable.Lookup(10120);

            // Only rows that the chart's numeric test accepts are converted, so non-numeric cells
            // are left out of every statistic and count.
            var values = RawDataTable.AsEnumerable().Where(new Func<DataRow, bool>(chart.HasNumericValue)).Select(new Func<DataRow, float>(chart.ReadNumber)).ToList();

            // Sorting lets the median be taken by index: with 5 values the index is 5/2 = 2 (the
            // third), with 4 values also 2, the upper of the two middle values.
            values.Sort();

            if (values.Count > 0)
            {
                float FMin = values.Min();
                float FMax = values.Max();
                float FMean = values.Average();
                float FMedian = values[values.Count / 2];
                float FStdev = GetStdevOfList(values, FMean);

                string CPk_Calc_All = "";
                double CAccept_All = 0.0;
                int CpkOutLim = 0;

                // ComputeCpk yields an object that may be null; in that case CPk keeps the
                // looked-up placeholder text instead of a formatted number.
                object CpkValue = ComputeCpk(chart.Histogram.HLM, chart.Histogram.LLM, FMean, FStdev);
                string CPk = StringTable.StringTable.Lookup(9436);
                if (CpkValue != null) CPk = ((float)CpkValue).ToString(StringTable.StringTable.Lookup(35998));

                if (values.Count > 0)
                {
                    // With only a lower limit, values below it count as out; with only an upper
                    // limit, values above it; with both, values outside either; with neither,
                    // acceptance is 100 percent and nothing counts as out.
                    if (chart.Histogram.HLM == null)
                    {
                        if (chart.Histogram.LLM != null)
                        {
                            CpkOutLim = values.Where(new Func<float, bool>(chart.IsBelowLowerLimit)).Count();
                            // Casting to double before multiplying avoids integer division: 200
                            // values with 5 out gives 195 * 100 / 200 = 97.5.
                            CAccept_All = (double)(values.Count - CpkOutLim) * 100 / values.Count;
                            CPk_Calc_All = CPk;
                        }
                        else
                        {
                            CpkOutLim = 0;
                            CAccept_All = 100;
                            CPk_Calc_All = StringTable.StringTable.Lookup(9436);
                        }
                    }
                    else
                    {
                        if (chart.Histogram.LLM == null)
                        {
                            if (chart.Histogram.HLM != null)
                            {
                                CpkOutLim = values.Where(new Func<float, bool>(chart.IsAboveUpperLimit)).Count();
                                CAccept_All = (double)(values.Count - CpkOutLim) * 100 / values.Count;
                                CPk_Calc_All = CPk;
                            }
                            else
                            {
                                CpkOutLim = 0;
                                CAccept_All = 100;
                                CPk_Calc_All = StringTable.StringTable.Lookup(9436);
                            }
                        }
                        else
                        {
                            // With both limits present, CPk_Calc_All becomes the spread ratio (HLM
                            // - LLM) / (6 * stdev), e.g. limits 4 and 10 with stdev 0.5 give 6 / 3
                            // = 2; a zero stdev leaves it an empty string.
                            CpkOutLim = values.Where(new Func<float, bool>(chart.IsOutsideLimits)).Count();
                            CAccept_All = (double)(values.Count - CpkOutLim) * 100 / values.Count;
                            if (FStdev > 0)
                            {
                                CPk_Calc_All = (((float)chart.Histogram.HLM - (float)chart.Histogram.LLM) / (6f * FStdev)).ToString(StringTable.StringTable.Lookup(35998));
                            }
                        }
                    }
                }

                chart.Histogram.Min = FMin;
                chart.Histogram.Max = FMax;
                chart.Histogram.Mean = FMean;
                chart.Histogram.Median = FMedian;
                chart.Histogram.Stdev = FStdev;
                chart.Histogram.CPK = CpkValue;
                // The title gets the count, the out-of-limit count, the acceptance percentage and
                // the min, max, median, mean and stdev, followed by both Cpk strings.
                chart.Histogram.Title += StringTable.StringTable.Lookup(35866) + values.Count + StringTable.StringTable.Lookup(35880) + CpkOutLim + StringTable.StringTable.Lookup(35896) + CAccept_All.ToString(StringTable.StringTable.Lookup(10090)) + StringTable.StringTable.Lookup(35914) + FMin + StringTable.StringTable.Lookup(35928) + FMax +
                                           StringTable.StringTable.Lookup(35942) + FMedian + StringTable.StringTable.Lookup(35964) + FMean + StringTable.StringTable.Lookup(35980) + FStdev.ToString(StringTable.StringTable.Lookup(35998)) + StringTable.StringTable.Lookup(36012) + CPk_Calc_All + StringTable.StringTable.Lookup(36024) + CPk;
                // GroupData collects one value/quantile table per group, or a single table when
                // there is no grouping.
                var HistoGD = new DataSet();
                chart.Histogram.GroupData = HistoGD;
                if (grpCount == 0)
                {
                    // The filter text is assembled from the column name around looked-up
                    // fragments; the second Select argument sorts the matching rows ascending by
                    // that column, which the quantile pairing needs.
                    string DFilt = chart.ColumnName + StringTable.StringTable.Lookup(17272) + chart.ColumnName + StringTable.StringTable.Lookup(17304) + chart.ColumnName + StringTable.StringTable.Lookup(17336);
                    DataRow[] driGD = RawDataTable.Select(DFilt, chart.ColumnName);
                    if (driGD.Length != 0)
                    {
                        var GD_Sorted = new DataTable();
                        // Column types are resolved from metadata handles; the value column
                        // receives the raw cell and the second column the quantile.
                        GD_Sorted.Columns.Add(StringTable.StringTable.Lookup(36038), Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777295)));
                        GD_Sorted.Columns.Add(StringTable.StringTable.Lookup(9528), Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777321)));
                        for (int iGD = driGD.Length, rowIndex = 0; rowIndex < iGD; rowIndex++)
                        {
                            DataRow newRow = GD_Sorted.NewRow();
                            object thisTi_0 = driGD[rowIndex][chart.ColumnName];
                            newRow[StringTable.StringTable.Lookup(36038)] = driGD[rowIndex][chart.ColumnName];
                            // The plot position (i + 0.5) / n stays strictly between 0 and 1, so
                            // no infinite quantile occurs; for n = 4 the positions 0.125, 0.375,
                            // 0.625 and 0.875 map to about -1.15, -0.32, 0.32 and 1.15.
                            newRow[StringTable.StringTable.Lookup(9528)] = normalDist.InverseCumulativeDistribution((rowIndex + 0.5) / iGD);
                            GD_Sorted.Rows.Add(newRow);
                        }
                        chart.Histogram.GroupData.Tables.Add(GD_Sorted);
                    }
                }
                else
                {
                    // Each group's own filter is joined to the same value filter with a looked-up
                    // connector; if GetFilters returns nothing, the value filter is used alone.
                    for (int idGD = 0; idGD < grpCount; idGD++)
                    {
                        var Filt = GetFilters(GroupField, grpValues[idGD]);
                        string DFiltGD = chart.ColumnName + StringTable.StringTable.Lookup(17272) + chart.ColumnName + StringTable.StringTable.Lookup(17304) + chart.ColumnName + StringTable.StringTable.Lookup(17336);
                        if (!string.IsNullOrEmpty(Filt)) Filt = Filt + StringTable.StringTable.Lookup(17100) + DFiltGD; else Filt = DFiltGD;
                        DataRow[] driGD = RawDataTable.Select(Filt, chart.ColumnName);
                        if (driGD.Length != 0)
                        {
                            // Tables are named from GroupField and the group value, and grpValues
                            // went through Distinct, so the names added to the DataSet do not
                            // collide.
                            var GD_Sorted = new DataTable(GroupField + StringTable.StringTable.Lookup(16296) + grpValues[idGD]);
                            GD_Sorted.Columns.Add(StringTable.StringTable.Lookup(36038), Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777295)));
                            GD_Sorted.Columns.Add(StringTable.StringTable.Lookup(9528), Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777321)));
                            for (int iGD = driGD.Length, rowIndex = 0; rowIndex < iGD; rowIndex++)
                            {
                                DataRow newRow = GD_Sorted.NewRow();
                                object thisTi_0 = driGD[rowIndex][chart.ColumnName];
                                newRow[StringTable.StringTable.Lookup(36038)] = driGD[rowIndex][chart.ColumnName];
                                newRow[StringTable.StringTable.Lookup(9528)] = normalDist.InverseCumulativeDistribution((rowIndex + 0.5) / iGD);
                                GD_Sorted.Rows.Add(newRow);
                            }
                            chart.Histogram.GroupData.Tables.Add(GD_Sorted);
                        }
                    }
                }
            }
            else
            {
                // No numeric values means no statistics or plot data, so null is returned.
                chart.Histogram = null;
            }
            return chart.Histogram;
        }

        /// <summary>
        /// Returns true only when the wafer-map and code check fails. It returns false after
        /// loading, and also when data is already loaded and Redo is not set. Per-file problems are
        /// reported through hasError and ErrorMsg, not through the return value.
        /// </summary>
        public bool Syrovio_OpenFiles(string[] FileNames, bool DecompressGz, bool Redo, bool AppendFiles)
        {
            // A Ready extract state leads to RecheckLicense; any other state leads to
            // CheckLicense.
            if (GetExtractState() == StatusCode.Ready)
            {
                RecheckLicense();
            }
            else CheckLicense();

            if (IsWaferMapValid && VerifyCode(ChipIdPrefix))
            {
                // Loading is skipped when data is already loaded, unless Redo forces it.
                if (!IsLoaded | Redo)
                {
                    // Without AppendFiles both tables start from fresh schemas; with it, rows from
                    // these files are added to whatever the tables already hold.
                    if (!AppendFiles)
                    {
                        LotInfoTable = BuildTestInfoSchema();
                        BinInfoTable = BuildResultSchema();
                    }

                    int iFileNames = 0;
                    string missingMsg = null;

                    foreach (string _string in FileNames)
                    {
                        var Sum_FileName = _string;
                        // When decompression is requested and the name ends with the looked-up
                        // suffix, the last three characters are stripped to form the output name,
                        // and that name is what gets checked and parsed.
                        if (DecompressGz && _string.EndsWith(StringTable.StringTable.Lookup(33390)))
                        {
                            Sum_FileName = _string.Substring(0, _string.Length - 3);
                            DecompressFile(_string, Sum_FileName);
                        }

                        if (File.Exists(Sum_FileName))
                        {
                            // LineNumber is the file's index among the files found so far, and it
                            // tags every row this file produces; missing files do not advance
                            // iFileNames, so indexes stay consecutive.
                            LineNumber = iFileNames;
                            // FindBinFile clears hasError and ErrorMsg on every call, so a
                            // missing-file message from an earlier name can be wiped by a later
                            // file; missingMsg keeps the last such message so it can be restored
                            // after the loop.
                            DataFilePath = FindBinFile(Sum_FileName);

                            if (DataFilePath != "")
                            {
                                // The stream is opened only to read the file length; WaferId gets
                                // the size in megabytes, e.g. 3,145,728 bytes / 1024 / 1024 = 3,
                                // formatted with a looked-up pattern plus a suffix.
                                CurrentStream = new FileStream(DataFilePath, FileMode.Open, FileAccess.Read);
                                SetupTime = File.GetLastWriteTime(Sum_FileName);
                                WaferId = (CurrentStream.Length / 1024.0 / 1024.0).ToString(StringTable.StringTable.Lookup(10322)) + StringTable.StringTable.Lookup(33900);
                                CurrentStream.Close();

                                // lotId starts as the id taken from the file name, but a lot line
                                // inside the summary can overwrite it before rows are written.
                                lotId = ExtractLotId(Sum_FileName);
                                Syrovio_ExtractSummary(Sum_FileName, lotId);
                            }
                            iFileNames++;
                        }
                        else
                        {
                            hasError = true;
                            ErrorMsg = StringTable.StringTable.Lookup(36050) + Path.GetFileName(Sum_FileName) + StringTable.StringTable.Lookup(36066);
                            missingMsg = ErrorMsg;
                        }
                    }

                    // The stored message is restored only when a later file reset hasError, so the
                    // caller still sees that some name was missing.
                    if (missingMsg != null && !hasError)
                    {
                        hasError = true;
                        ErrorMsg = missingMsg;
                    }
                }
                return false;
            }
            else
            {
                hasError = true;
                errorMessage = GetMessage(6);
                return true;
            }
        }

        /// <summary>
        /// Looks in the summary file's directory for files matching a pattern built around the lot
        /// id. Exactly one match is required: zero or several matches set hasError with a message
        /// and return an empty string, as does a file name with no lot id.
        /// </summary>
        private string FindBinFile(string c)
        {
            hasError = false;
            ErrorMsg = "";
            var binFile = "";

            var SumLotName = ExtractLotId(c);
            if (SumLotName != "")
            {
                string[] _dta = Directory.GetFiles(Path.GetDirectoryName(c), StringTable.StringTable.Lookup(36122) + SumLotName + StringTable.StringTable.Lookup(36130));
                if (_dta.Length == 1)
                {
                    binFile = _dta[0];
                }
                else
                {
                    hasError = true;
                    ErrorMsg = StringTable.StringTable.Lookup(36138) + SumLotName + StringTable.StringTable.Lookup(36184);
                }
            }
            else
            {
                hasError = true;
                ErrorMsg = StringTable.StringTable.Lookup(36256) + c + StringTable.StringTable.Lookup(36324);
            }
            return binFile;
        }

        /// <summary>
        /// Takes the name without extension and splits it on underscores; the second token is the
        /// id, extended by a separator and the third token when present. For example,
        /// "X_A12_B3.sum" gives "A12", the separator and "B3", while "X_A12.sum" gives "A12". Later
        /// tokens are ignored, and a name with no underscore gives an empty string.
        /// </summary>
        private string ExtractLotId(string c)
        {
            string result = "";
            c = Path.GetFileNameWithoutExtension(c);
            string[] str = c.Split(new char[] { '_' });
            if (str.Length > 1)
            {
                result = str[1];
                if (str.Length > 2)
                {
                    result = result + StringTable.StringTable.Lookup(15454) + str[2];
                }
            }
            return result;
        }

        /// <summary>
        /// The first and second lines are handled by position: line one gives the product fields
        /// and line two the start time. Every later line is tested against each prefix or pattern
        /// in turn, so one line can trigger several actions. Field values persist across lines, and
        /// each summary-row line records whatever has been parsed up to that point.
        /// </summary>
        public void Syrovio_ExtractSummary(string SummaryFileName, string LotID)
        {
            FileStream fileStream = new FileStream(SummaryFileName, FileMode.Open, FileAccess.Read);
            StreamReader streamReader = new StreamReader(fileStream);
            string empty = "";
            string str1 = "";
            string str2 = "";
            string str3 = "";
            string markText = "";
            string defaultLabel = StringTable.StringTable.Lookup(36332);
            int num = 0;
            int lineCounter = 0;
            string line = "";
            bool endSummary = false;
            while ((line = streamReader.ReadLine()) != null)
            {
                // Blank lines still advance lineCounter, so a blank first line means the next line
                // is taken as the date line.
                lineCounter++;
                line = line.Trim();

                if (line != "")
                {
                    switch (lineCounter)
                    {
                        case 1:
                            str1 = "";
                            // Token 0 becomes the product name; tokens 1 and 2, when present, are
                            // joined into str1 with a looked-up separator, and any further tokens
                            // are dropped.
                            string[] stringSplit = Regex.Split(line, StringTable.StringTable.Lookup(36362), RegexOptions.IgnoreCase);
                            if (stringSplit.Length != 0)
                            {
                                empty = stringSplit[0];
                                if (stringSplit.Length > 1)
                                    str1 = stringSplit[1];
                                if (stringSplit.Length > 2)
                                    str1 = str1 + StringTable.StringTable.Lookup(10102) + stringSplit[2];
                                productName = empty;
                                PartLabel = defaultLabel;
                            }
                            break;
                        case 2:
                            // ParseExact with the current culture throws FormatException when the
                            // second line does not match the looked-up format, which stops the
                            // whole parse.
                            DateTime exact = DateTime.ParseExact(line, StringTable.StringTable.Lookup(36376), CultureInfo.CurrentCulture, DateTimeStyles.None);
                            StartTime = exact;
                            break;
                        default:
                            // Only the text between the first and second colon is kept; str3 and
                            // JobName are set only when that text has more than one
                            // space-separated word, str3 being the last word.
                            if (line.StartsWith(StringTable.StringTable.Lookup(480)))
                            {
                                string[] strArray = line.Split(new char[] { ':' });
                                if (strArray.Length > 1)
                                {
                                    str2 = strArray[1].Trim();
                                    string[] checkLotBica = strArray[1].Trim().Split(' ');
                                    if (checkLotBica.Length > 1)
                                    {
                                        str3 = checkLotBica[checkLotBica.Length - 1];
                                        JobName = str2;
                                    }
                                }
                            }

                            // This overwrites the shared lotId field, which is what later summary
                            // rows record.
                            if (line.StartsWith(StringTable.StringTable.Lookup(36404)))
                            {
                                string[] strArray = line.Split(new char[] { ':' });
                                if (strArray.Length > 1)
                                    lotId = strArray[1].Trim();
                            }

                            // A non-empty value is parsed with int.Parse, which throws on
                            // non-numeric text; a later summary-row line can replace num.
                            if (line.StartsWith(StringTable.StringTable.Lookup(36420)))
                            {
                                string[] strArray = line.Split(new char[] { ':' });
                                if (strArray.Length > 1)
                                {
                                    string checkLotTemp = strArray[1].Trim();
                                    if (checkLotTemp != "")
                                        num = int.Parse(checkLotTemp);
                                }
                            }

                            // Die lines are considered only until the marker line below sets
                            // endSummary; the numeric fields are parsed with UInt16 and UInt32,
                            // which throw on malformed text.
                            if (line.StartsWith(StringTable.StringTable.Lookup(19494)))
                            {
                                if (!endSummary)
                                {
                                    string[] dieFields = Regex.Split(line, StringTable.StringTable.Lookup(36446));
                                    if (dieFields.Length > 3)
                                    {
                                        byte SwBin = 0xFF;
                                        byte HwBin = 0xFF;
                                        ushort DieWafer = 0;
                                        char Passed = 'P';
                                        char FrstFailBinType = 'F';
                                        uint FrstFailBinNum = 0;
                                        string FrstFailBinName = "";
                                        DieWafer = UInt16.Parse(dieFields[1].Split(' ')[0]);
                                        FrstFailBinNum = UInt32.Parse(dieFields[2].Split(' ')[0]);
                                        FrstFailBinName = dieFields[3];
                                    }
                                }
                            }

                            // Text before the first '@' becomes markText, but endSummary is set
                            // whether or not an '@' is present.
                            if (line.Contains(StringTable.StringTable.Lookup(0)))
                            {
                                string[] strArray = line.Split(new char[] { '@' });
                                if (strArray.Length > 1)
                                    markText = strArray[0].Trim();
                                endSummary = true;
                            }

                            // Each matching line adds one LotInfoTable row built from the values
                            // parsed so far, so lines appearing later in the file do not affect
                            // it; LotInfoTable must already exist, which Syrovio_OpenFiles ensures
                            // unless appending.
                            if (line.StartsWith(StringTable.StringTable.Lookup(10218)))
                            {
                                string[] strArray = Regex.Split(line, StringTable.StringTable.Lookup(36470));
                                if (strArray.Length > 1)
                                {
                                    string[] strArray2 = strArray[0].Split(new char[] { ':' });
                                    if (strArray2.Length > 1)
                                        num = int.Parse(strArray2[1].Trim());
                                }

                                DataRow dr_Sum = LotInfoTable.NewRow();

                                dr_Sum[StringTable.StringTable.Lookup(806)] = LineNumber;
                                dr_Sum[StringTable.StringTable.Lookup(790)] = lotId;
                                dr_Sum[StringTable.StringTable.Lookup(1290)] = StartTime;
                                dr_Sum[StringTable.StringTable.Lookup(1308)] = 1;
                                dr_Sum[StringTable.StringTable.Lookup(1428)] = markText;
                                dr_Sum[StringTable.StringTable.Lookup(1448)] = empty;
                                dr_Sum[StringTable.StringTable.Lookup(1468)] = defaultLabel;
                                dr_Sum[StringTable.StringTable.Lookup(940)] = str2;
                                dr_Sum[StringTable.StringTable.Lookup(1488)] = str3;
                                dr_Sum[StringTable.StringTable.Lookup(1526)] = str1;
                                dr_Sum[StringTable.StringTable.Lookup(2054)] = WaferId;
                                dr_Sum[StringTable.StringTable.Lookup(908)] = DataFilePath;
                                dr_Sum[StringTable.StringTable.Lookup(1974)] = SetupTime;
                                dr_Sum[StringTable.StringTable.Lookup(928)] = Path.GetFileName(DataFilePath);
                                dr_Sum[StringTable.StringTable.Lookup(2086)] = false;
                                dr_Sum[StringTable.StringTable.Lookup(1388)] = num;
                                LotInfoTable.Rows.Add(dr_Sum);
                            }

                            // Hardware-bin lines: the bin number comes from the text before the
                            // first colon with a looked-up prefix removed, the count from the
                            // first token after it, and the name from the last piece of a second
                            // split. A name starting with the looked-up prefix marks the bin as
                            // passed.
                            if (Regex.IsMatch(line, StringTable.StringTable.Lookup(36492)))
                            {
                                byte SwBin = 0xFF, HwBin = 0xFF;
                                ushort BinNum = 0;
                                char BinType = 'H';
                                char Passed = ' ';
                                uint BinCount = 0;
                                string BinName = "";
                                string[] _split = line.Split(':');
                                BinNum = UInt16.Parse(_split[0].Trim().Replace(StringTable.StringTable.Lookup(14048), ""));
                                BinCount = UInt32.Parse(Regex.Split(_split[1].Trim(), StringTable.StringTable.Lookup(36362))[0]);
                                var _split2 = Regex.Split(_split[1], StringTable.StringTable.Lookup(9304));
                                BinName = _split2[_split2.Length - 1].Trim();
                                if (BinName.StartsWith(StringTable.StringTable.Lookup(36522)))
                                {
                                    Passed = 'P';
                                }
                                else
                                {
                                    Passed = 'F';
                                }

                                // Two rows go in per bin; each id is Rows.Count + 1 at the time of
                                // adding, so with 4 existing rows the new ids are 5 and 6.
                                BinInfoTable.Rows.Add(new object[9] { BinInfoTable.Rows.Count + 1, LineNumber, SwBin, HwBin, BinNum, BinType, BinCount, Passed, BinName });
                                BinInfoTable.Rows.Add(new object[9] { BinInfoTable.Rows.Count + 1, LineNumber, 1, 0, BinNum, BinType, BinCount, Passed, BinName });
                            }

                            // Software-bin lines are parsed exactly like hardware-bin lines but
                            // with their own number prefix, and their rows are tagged 'S'.
                            if (Regex.IsMatch(line, StringTable.StringTable.Lookup(36530)))
                            {
                                byte SwBin = 0xFF, HwBin = 0xFF;
                                ushort BinNum = 0;
                                char BinType = 'S';
                                char Passed = ' ';
                                uint BinCount = 0;
                                string BinName = "";
                                string[] _split = line.Split(':');
                                BinNum = UInt16.Parse(_split[0].Trim().Replace(StringTable.StringTable.Lookup(14150), ""));
                                BinCount = UInt32.Parse(Regex.Split(_split[1].Trim(), StringTable.StringTable.Lookup(36362))[0]);
                                var _split2 = Regex.Split(_split[1], StringTable.StringTable.Lookup(9304));
                                BinName = _split2[_split2.Length - 1].Trim();
                                if (BinName.StartsWith(StringTable.StringTable.Lookup(36522)))
                                {
                                    Passed = 'P';
                                }
                                else
                                {
                                    Passed = 'F';
                                }

                                BinInfoTable.Rows.Add(new object[9] { BinInfoTable.Rows.Count + 1, LineNumber, SwBin, HwBin, BinNum, BinType, BinCount, Passed, BinName });
                                BinInfoTable.Rows.Add(new object[9] { BinInfoTable.Rows.Count + 1, LineNumber, 1, 0, BinNum, BinType, BinCount, Passed, BinName });
                            }

                            break;
                    }
                }
            }
            // Both the reader and the underlying file stream are closed and disposed once every
            // line has been read.
            streamReader.Close();
            streamReader.Dispose();
            fileStream.Close();
            fileStream.Dispose();
        }
    }
}
