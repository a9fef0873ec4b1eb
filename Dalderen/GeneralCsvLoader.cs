/*
 * Reads one comma-separated test-result file and turns it into three DataSets: master tables for
 * lots, wafers and bin and record summaries; a test-info table listing each test; and a per-part
 * table with one float column per test. Load does all of this in one pass over the file. Header
 * rows fill per-column dictionaries of test names, numbers, limits and units. The first data row
 * freezes those dictionaries into the test list and creates the part table, and every later row
 * adds one part row and raises the bin and record counters. After the last line, lot, wafer and
 * bin-count rows are built from the counters, and the three sets are passed to ExtractionComplete.
 * Row and column indexes in CsvDataConfig are compared with 0-based line and field positions in
 * the file.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Data;

namespace Dalderen
{
    /// <summary>
    /// Loads one test-result CSV into master, test-info and part DataSets and reports results
    /// through events. The layout is chosen by CsvDataConfig.DataFormat.
    /// </summary>
    public class GeneralCsvLoader
    {
        /// <summary>
        /// Raised once for every physical line read, blank or not. Its argument is the stream's
        /// byte position as a whole-number percentage from 0 to 100.
        /// </summary>
        public event ProgressChangedEventHandler ProgressChanged;
        /// <summary>
        /// Raised at the end of Load with the master, test-info and part DataSets, in that order,
        /// but only while isCancelled is false. It is invoked without a null check, so a handler
        /// must be attached before Load runs.
        /// </summary>
        public event ExtractionCompleteEventHandler ExtractionComplete;
        /// <summary>
        /// Receives the missing-file message from Load. It is invoked without a null check, so when
        /// the file is missing and no handler is attached, Load throws NullReferenceException
        /// instead of reporting.
        /// </summary>
        public event ErrorHappendEventHandler ReportError;

        /// <summary>
        /// Stores the layout configuration and gives the working fields their starting values. Load
        /// resets the same fields again, so the DataSets created here are replaced before any line
        /// is read.
        /// </summary>
        public GeneralCsvLoader(Ixranix.CsvDataConfig dataConfig)
        {
            masterDataSet = new DataSet();
            testInfoDataSet = new DataSet();
            waferDataSet = new DataSet();
            
            waferIndex = 0;
            programName = "";
            headNumber = 0;
            siteNumber = 0;
            isCancelled = false;
            this.DataConfig = dataConfig;
        }

        /// <summary>
        /// Path of the file to read. It must be set before Load, which goes on to parse only when
        /// the path is non-empty and File.Exists is true for it.
        /// </summary>
        public string FileName { get; set; }
        /// <summary>
        /// Layout settings from the constructor. Load reads the format, the start indexes and the
        /// nullable row and column indexes from it on every line, so the same settings apply to the
        /// whole file.
        /// </summary>
        private Ixranix.CsvDataConfig DataConfig { get; set; }

        /// <summary>
        /// All state is reset on each call, so one loader can read several files in turn.
        /// waferIndex is reset to 0 here.
        /// </summary>
        public void Load()
        {
            // Every result holder is recreated first. DataSets handed to an earlier
            // ExtractionComplete handler are therefore not changed by this run.
            isCancelled = false;
            masterDataSet = new DataSet();
            testInfoDataSet = new DataSet();
            waferDataSet = new DataSet();
            programName = "";
            waferIndex = 0;
            // These five master tables are created before the file check, so ExtractionComplete
            // receives them even for a missing file, with no rows in that case.
            DataTable dt_MasterKey = this.CreateMasterKey();
            masterDataSet.Tables.Add(dt_MasterKey);
            DataTable dt_MasterTest = this.CreateMasterTest();
            masterDataSet.Tables.Add(dt_MasterTest);
            DataTable dt_MasterTestRunSummary = this.CreateMasterTestRunSummary();
            masterDataSet.Tables.Add(dt_MasterTestRunSummary);
            DataTable dt_MasterBin = this.CreateMasterBin();
            masterDataSet.Tables.Add(dt_MasterBin);
            DataTable dt_MasterTestRunSummarySBin = this.CreateMasterTestRunSummarySBin();
            masterDataSet.Tables.Add(dt_MasterTestRunSummarySBin);

            // The wafer-summary and description tables are added only on this path. A missing file
            // therefore yields five master tables, and a readable file yields seven.
            if (!string.IsNullOrEmpty(FileName) && File.Exists(FileName))
            {
                headNumber = 0;
                // Both stay null until the first data line, where they are built from the header
                // dictionaries.
                DataTable dtTestInfo = null;
                DataTable master_wir = null;
                DataTable dtMasterWirSBinSummaryData = this.CreateMasterWirSBinSummary();
                masterDataSet.Tables.Add(dtMasterWirSBinSummaryData);
                DataTable dt = this.CreateMasterDescData();
                masterDataSet.Tables.Add(dt);
                // Soft-bin counts, keyed first by site number and then by bin number. Key 255 is
                // used for counts across all sites.
                Dictionary<byte, Dictionary<ushort, uint>> bindigit = new Dictionary<byte, Dictionary<ushort, uint>>();
                // Hard-bin counts, with the same site-then-bin layout as bindigit.
                Dictionary<byte, Dictionary<ushort, uint>> wirbindigit = new Dictionary<byte, Dictionary<ushort, uint>>();
                Dictionary<byte, List<uint>> bintestcount = new Dictionary<byte, List<uint>>();
                // Key 255 is the all-sites bucket. Its two counters are [0] all records and [1]
                // fail records, and it is the only key ever added, so the summary ends with one
                // row whose SiteNum is 255.
                bintestcount.Add(255, new List<uint> { 0, 0 }); //<--this is for C# Dictionary necessary
                // Maps each lot text to its sequential number. That number becomes WaferID in part
                // rows and keys the MasterKey and MasterTest rows built after the read.
                Dictionary<string, int> progTypeTable = new Dictionary<string, int>();
                // For each lot, maps each wafer text to its sequential number within that lot.
                // Only the SemiTest and Calrera branch fills it, so the General layout produces no
                // wafer-summary or description rows.
                Dictionary<string, Dictionary<string, int>> lotWaferDict = new Dictionary<string, Dictionary<string, int>>();
                // The file name without its extension is the default program name and also names
                // the test-info and part tables.
                programName = Path.GetFileNameWithoutExtension(Path.GetFileName(FileName));

                // 0-based index of the physical line being handled. Blank lines and skipped lines
                // also advance it, so configured row indexes count blank lines too.
                int lineNo = 0;
                // Used only by the Calrera layout, to consume its first non-empty line.
                bool isHeaderLine = true;
                // Stays true until the first data line, where the test list and part table are
                // built exactly once.
                bool includeKeys = true;

                //Read data
                var fs = new System.IO.FileStream(FileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                // The FileStream is kept in fs so that progress can be computed from its Position
                // and Length while the reader consumes lines.
                var sr = new System.IO.StreamReader(fs);
                string line = "";

                // Maps a file column index to its test index, the number in that test's TNUM_
                // column name. Only the columns in this map get values in part rows.
                Dictionary<int, int> unitNoMasterDescIdmDict = new Dictionary<int, int>();
                // In the General layout this holds the header-row text for each column, used as
                // the test name. Its keys decide which columns become tests.
                Dictionary<int, string> unitNoNeLimLowerDict = new Dictionary<int, string>();
                // Lower and upper limits for each column. The General branch adds an entry only
                // for a numeric cell, while the SemiTest/Calrera branch adds null for a
                // non-numeric one.
                Dictionary<int, float?> unitNoNeLowDict = new Dictionary<int, float?>();
                Dictionary<int, float?> unitNoNeHighDict = new Dictionary<int, float?>();
                // Unit text for each column, stored as it appears, spaces and blanks included.
                Dictionary<int, string> unitNoUnitDict = new Dictionary<int, string>();
                // SemiTest and Calrera only: the parsed test number and the raw test name for each
                // column, from their own header rows.
                Dictionary<int, uint> additionalUnitNoTNUM = new Dictionary<int, uint>();
                Dictionary<int, string> additionalUnitNoTName = new Dictionary<int, string>();

                // Lines before this index are header rows and lines from it on are data. Columns
                // before the column start index are never tests.
                int sRowStartInFile = this.DataConfig.GetDataRowStartIdx();
                int sColStartInFile = this.DataConfig.GetDataColumnStartIdx();
                // Each pass reads one physical line, trims it, then routes it by layout and by
                // whether lineNo is still before the data start row.
                while ((line = sr.ReadLine()) != null)
                {
                    // Trimming the whole line removes only the spaces at its two ends, so
                    // individual cells keep their own spaces. This matters for the
                    // unanchored-space checks in IsUInt and IsFloat.
                    line = line.Trim();
                    // A blank line is counted but never parsed. If a configured header index falls
                    // on a blank line, that kind of header data stays unset.
                    if (string.IsNullOrEmpty(line))
                    {
                        lineNo++;
                        // fs.Position moves with the reader's buffer, not with each line, so
                        // progress rises in steps. For example, 4096 bytes read of 10000 reports
                        // 40.
                        ProgressChanged(Convert.ToInt32(fs.Position * 100 / fs.Length));
                        continue;
                    }

                    // The Calrera layout first consumes its own header line and the line at lineNo
                    // 6, then continues into the shared SemiTest/Calrera branch below.
                    if (DataConfig.DataFormat == Ixranix.CsvDataFormats.Calrera)
                    {
                        if (isHeaderLine)
                        {
                            // In the Calrera layout the first non-empty line is the header. Program
                            // name is taken from its second comma field only when the line starts
                            // with this tab-separated prefix; otherwise the file name is kept.
                            if (line.StartsWith("PROG\tVER\t"))
                            {
                                // The line is split on commas even though the prefix is
                                // tab-separated, so the program name is whatever text lies between
                                // the first and second commas.
                                string[] items = line.Split(',');
                                if (items.Length > 1)
                                {
                                    programName = items[1].Trim();
                                }
                            }
                            // The header line is consumed whatever its content, so the first
                            // non-empty Calrera line never reaches the header-row or data-row
                            // parsing.
                            isHeaderLine = false;
                            lineNo++;
                            continue;
                        }
                        // In the Calrera layout lineNo 6 is skipped without being parsed.
                        if (lineNo == 6)
                        {
                            lineNo++;
                            continue;
                        }
                    }

                    // General layout: rows before the data start row give names, limits and units
                    // per column, and every later non-blank line becomes one part row.
                    if (DataConfig.DataFormat == Ixranix.CsvDataFormats.General)
                    {
                        // Several header kinds may share one row index. Each matching block below
                        // splits the same line again and reads it for its own purpose.
                        if (lineNo < sRowStartInFile)
                        {
                            // The General layout requires RowIdx_Header to be set. Reading .Value
                            // on an empty nullable throws InvalidOperationException.
                            if (DataConfig.RowIdx_Header.Value == lineNo)
                            {
                                // Only columns present in the header row can become tests. Data
                                // fields past the end of the header row are ignored even when data
                                // rows are wider.
                                string[] items0 = line.Split(',');
                                for (int i = 0; i < items0.Length; i++)
                                {
                                    if (i < sColStartInFile)
                                        continue;
                                    
                                    // Every header cell from the data start column on becomes a
                                    // test, even when blank. The cell text is the test name.
                                    unitNoNeLimLowerDict[i] = items0[i];
                                }
                            }
                            // Limit rows are optional. A limit in a column that has no header cell
                            // is stored but never used, because tests come only from the
                            // header-row keys.
                            if (DataConfig.RowIdx_Usl.HasValue && DataConfig.RowIdx_Usl.Value == lineNo)
                            {
                                string[] items0 = line.Split(',');
                                for (int i = 0; i < items0.Length; i++)
                                {
                                    if (i < sColStartInFile)
                                        continue;

                                    // In this layout a non-numeric limit is not stored, so the
                                    // test gets no limit.
                                    if (IsFloat(items0[i]))
                                        unitNoNeHighDict[i] = float.Parse(items0[i]);
                                }
                            }
                            if (DataConfig.RowIdx_Lsl.HasValue && DataConfig.RowIdx_Lsl.Value == lineNo)
                            {
                                string[] items0 = line.Split(',');
                                for (int i = 0; i < items0.Length; i++)
                                {
                                    if (i < sColStartInFile)
                                        continue;

                                    if (IsFloat(items0[i]))
                                        unitNoNeLowDict[i] = float.Parse(items0[i]);
                                }
                            }
                            // Units are stored with their spaces, because the cells are not
                            // trimmed.
                            if (DataConfig.RowIdx_Unit.HasValue && DataConfig.RowIdx_Unit.Value == lineNo)
                            {
                                string[] items0 = line.Split(',');
                                for (int i = 0; i < items0.Length; i++)
                                {
                                    if (i < sColStartInFile)
                                        continue;
                                    unitNoUnitDict[i] = items0[i];
                                }
                            }
                        }
                        else
                        {
                            // This block runs once, on the first non-blank line at or past the
                            // data start row. Tests are fixed from the header rows seen before
                            // that point.
                            if (includeKeys)
                            {
                                includeKeys = false;
                                // Sites 0 and 255 start with a zero bin-0 entry, so the increments
                                // below and the summary loops can rely on these keys existing.
                                bindigit[0] = new Dictionary<ushort, uint>();
                                bindigit[0][0] = 0;
                                bindigit[255] = new Dictionary<ushort, uint>();
                                bindigit[255][0] = 0;
                                bintestcount[255] = new List<uint> { 0, 0 };   //<--this is for C# Dictionary necessary
                                wirbindigit[0] = new Dictionary<ushort, uint>();
                                wirbindigit[0][0] = 0;
                                wirbindigit[255] = new Dictionary<ushort, uint>();
                                wirbindigit[255][0] = 0;
                                // Each header column becomes one test-info row, and its limits and
                                // unit are attached when the same column has them.
                                List<int> masterDescIdmList = unitNoNeLimLowerDict.Keys.ToList();
                                // In the General layout the table name is always the file name
                                // without its extension, because only a Calrera header can replace
                                // programName.
                                dtTestInfo = this.CreateTestInfo(programName);

                                foreach (int unitNo in masterDescIdmList)
                                {
                                    DataRow nrow_tminfo = dtTestInfo.NewRow();
                                    // The test index is the row count before the add, so tests are
                                    // numbered 0, 1, 2… in dictionary order. This maps a file
                                    // column to that index, which names the "TNUM_<index>" value
                                    // column.
                                    unitNoMasterDescIdmDict[unitNo] = dtTestInfo.Rows.Count;
                                    nrow_tminfo["MasterDescIdm"] = (uint)dtTestInfo.Rows.Count;
                                    // In this layout the test number is the file column index. For
                                    // example, the first data column at index 4 gives TNUM 4.
                                    nrow_tminfo["TNUM"] = (uint)unitNo;
                                    nrow_tminfo["TNAME"] = unitNoNeLimLowerDict[unitNo];
                                    nrow_tminfo["DataType"] = 'P';
                                    if (unitNoNeLowDict.ContainsKey(unitNo))
                                        nrow_tminfo["NeLowTestLim"] = unitNoNeLowDict[unitNo];
                                    if (unitNoNeHighDict.ContainsKey(unitNo))
                                        nrow_tminfo["NeHighTestLim"] = unitNoNeHighDict[unitNo];
                                    if (unitNoUnitDict.ContainsKey(unitNo))
                                        nrow_tminfo["UnitCaption"] = unitNoUnitDict[unitNo];
                                    dtTestInfo.Rows.Add(nrow_tminfo);
                                }

                                // Part rows get one "TNUM_<n>" column per test index. The list is
                                // sorted so those columns come out in ascending order.
                                masterDescIdmList = unitNoMasterDescIdmDict.Values.ToList();
                                if (masterDescIdmList.Count>0)
                                {
                                    masterDescIdmList.Sort();
                                }
                                // The part table gets one TNUM_ column for each test index from 0
                                // to n-1. For example, three tests give TNUM_0, TNUM_1 and TNUM_2.
                                master_wir = this.CreateMasterWIR(programName, masterDescIdmList);
                            }
                            // Cells are split on every comma with no quote handling, so column
                            // indexes count raw comma fields.
                            string[] items = line.Split(',');
                            if (items.Length != 0)
                            {
                                DataRow nrow_master_wafer = master_wir.NewRow();
                                // MasterDescIdm is the 0-based part ordinal and is the part
                                // table's primary key.
                                nrow_master_wafer["MasterDescIdm"] = master_wir.Rows.Count;
                                // PF is the row offset from the first data line. Blank lines still
                                // advance lineNo, so with data starting at line 3, the data line
                                // at lineNo 5 gets PF 2 even if line 4 was blank.
                                nrow_master_wafer["PF"] = lineNo - sRowStartInFile;
                                // General rows always get Head 1 and SiteNum 0, have no
                                // coordinates or bins, and keep WaferNo as DBNull.
                                nrow_master_wafer["Head"] = 1;
                                nrow_master_wafer["SiteNum"] = 0;
                                // -32768 (short.MinValue) marks a part with no coordinate.
                                nrow_master_wafer["XCOORD"] = (short)(-32768);
                                nrow_master_wafer["YCOORD"] = (short)(-32768);
                                nrow_master_wafer["HBIN"] = 0;
                                nrow_master_wafer["SBIN"] = 0;
                                // PFBIN defaults to a space when no pass/fail column supplies a
                                // character.
                                nrow_master_wafer["PFBIN"] = (char)32;
                                nrow_master_wafer["TestTime"] = 0;
                                // Each cell is matched by its index against the series columns and
                                // the test columns. Columns that match neither are ignored.
                                for (int j = 0; j < items.Length; j++)
                                {
                                    // In the General layout the series column stands in as the lot
                                    // id and is numbered like a lot.
                                    if (DataConfig.ColIdx_Series.HasValue && j == DataConfig.ColIdx_Series.Value)
                                    {
                                        string items0 = items[j].Trim();
                                        nrow_master_wafer["LOTID"] = items0;
                                        nrow_master_wafer["WaferID"] = 0;
                                        if (progTypeTable.ContainsKey(items0))
                                        {
                                            nrow_master_wafer["WaferID"] = progTypeTable[items0];
                                        }
                                        else
                                        {
                                            // Lot ids get sequential WaferID values in first-seen
                                            // order: the first lot is 0, the next new lot 1, and
                                            // so on.
                                            progTypeTable[items0] = progTypeTable.Count;
                                            nrow_master_wafer["WaferID"] = progTypeTable[items0];
                                        }
                                    }
                                    // If the second series column is configured, its trimmed text
                                    // is stored as DeviceType.
                                    if (DataConfig.ColIdx_2nd_Series.HasValue && j == DataConfig.ColIdx_2nd_Series.Value)
                                        nrow_master_wafer["DeviceType"] = items[j].Trim();
                                    // A value is stored only for columns registered as tests and
                                    // only when the cell passes IsFloat. Other cells stay DBNull.
                                    if (unitNoMasterDescIdmDict.ContainsKey(j) && IsFloat(items[j]))
                                        nrow_master_wafer["TNUM_" + unitNoMasterDescIdmDict[j].ToString()] = float.Parse(items[j]);
                                }
                                // Rows.Add enforces the primary key. MasterDescIdm comes from
                                // Rows.Count, which only grows, so each new value is unused.
                                master_wir.Rows.Add(nrow_master_wafer);

                                // The General layout has no bin columns, so every row counts as
                                // bin 0 for site 0 and for the all-sites total.
                                bindigit[0][0] += 1;
                                bindigit[255][0] += 1;
                                // Both record counters rise for every row, so All_Records and
                                // Fail_Records end equal in the General layout.
                                bintestcount[255][0] += 1;
                                bintestcount[255][1] += 1;
                                var wirbindigit0 = wirbindigit[0];
                                wirbindigit0[0] += 1;
                                var wirbindigit255 = wirbindigit[255];
                                wirbindigit255[0] += 1;
                            }
                        }
                    }
                    else if (DataConfig.DataFormat == Ixranix.CsvDataFormats.SemiTest || DataConfig.DataFormat == Ixranix.CsvDataFormats.Calrera)
                    {
                        // SemiTest and Calrera layouts: header rows give test numbers, names,
                        // limits and units. Data rows may also carry lot, wafer, part, site,
                        // coordinate, bin, pass/fail and test-time columns.
                        if (lineNo < sRowStartInFile) //header
                        {
                            // The SemiTest and Calrera layouts require RowIdx_Tnum and RowIdx_Tnam to
                            // be set, because .Value is read without a check.
                            if (DataConfig.RowIdx_Tnum.Value == lineNo)
                            {
                                // A test-number cell must be all digits with no spaces, because
                                // IsUInt runs on the untrimmed cell. A column whose cell fails
                                // this check is left out of the number map.
                                string[] items0 = line.Split(',');
                                for (int i = 0; i < items0.Length; i++)
                                {
                                    if (i >= sColStartInFile)
                                    {
                                        if (IsUInt(items0[i]))
                                            additionalUnitNoTNUM[i] = uint.Parse(items0[i].Trim());
                                    }
                                }
                            }
                            // Name cells are kept even when blank. When no number cell passes,
                            // every column of this row becomes a test.
                            if (DataConfig.RowIdx_Tnam.Value == lineNo)
                            {
                                string[] items0 = line.Split(',');
                                for (int i = 0; i < items0.Length; i++)
                                {
                                    if (i < sColStartInFile)
                                        continue;

                                    additionalUnitNoTName[i] = items0[i];
                                }
                            }
                            // Unlike the General branch, a non-numeric limit cell stores null
                            // here. The test row then skips it and leaves the limit as DBNull.
                            if (DataConfig.RowIdx_Usl.HasValue && DataConfig.RowIdx_Usl.Value == lineNo)
                            {
                                string[] items0 = line.Split(',');
                                for (int i = 0; i < items0.Length; i++)
                                {
                                    if (i < sColStartInFile)
                                        continue;

                                    if (IsFloat(items0[i]))
                                        unitNoNeHighDict[i] = float.Parse(items0[i]);
                                    else
                                        unitNoNeHighDict[i] = null;
                                }
                            }
                            if (DataConfig.RowIdx_Lsl.HasValue && DataConfig.RowIdx_Lsl.Value == lineNo)
                            {
                                string[] items0 = line.Split(',');
                                for (int i = 0; i < items0.Length; i++)
                                {
                                    if (i < sColStartInFile)
                                        continue;

                                    if (IsFloat(items0[i]))
                                        unitNoNeLowDict[i] = float.Parse(items0[i]);
                                    else
                                        unitNoNeLowDict[i] = null;
                                }
                            }
                            if (DataConfig.RowIdx_Unit.HasValue && DataConfig.RowIdx_Unit.Value == lineNo)
                            {
                                string[] items0 = line.Split(',');
                                for (int i = 0; i < items0.Length; i++)
                                {
                                    if (i < sColStartInFile)
                                        continue;

                                    unitNoUnitDict[i] = items0[i];
                                }
                            }
                        }
                        else
                        {
                            // As in the General branch, this block runs once, on the first data
                            // line. It seeds the site-0 and site-255 bin-0 counters and builds the
                            // test and part tables.
                            if (includeKeys)
                            {
                                includeKeys = false;
                                bindigit[0] = new Dictionary<ushort, uint>();
                                bindigit[0][0] = 0;
                                bindigit[255] = new Dictionary<ushort, uint>();
                                bindigit[255][0] = 0;
                                bintestcount[255] = new List<uint> { 0, 0 };   //<--this is for C# Dictionary necessary
                                wirbindigit[0] = new Dictionary<ushort, uint>();
                                wirbindigit[0][0] = 0;
                                wirbindigit[255] = new Dictionary<ushort, uint>();
                                wirbindigit[255][0] = 0;

                                // Tests come from the columns whose test-number cell was a plain
                                // unsigned integer. If no such cell exists, every column of the
                                // name row becomes a test instead.
                                List<int> masterDescIdmList = additionalUnitNoTNUM.Keys.ToList();
                                dtTestInfo = this.CreateTestInfo(programName);
                                if (masterDescIdmList.Count == 0)
                                    masterDescIdmList = additionalUnitNoTName.Keys.ToList();
                                
                                foreach (int unitNo in masterDescIdmList)
                                {
                                    DataRow nrow_tminfo = dtTestInfo.NewRow();
                                    unitNoMasterDescIdmDict[unitNo] = dtTestInfo.Rows.Count;
                                    nrow_tminfo["MasterDescIdm"] = (uint)dtTestInfo.Rows.Count;
                                    // TNUM starts as the column index and is replaced by the
                                    // header's number where one was parsed. For example, column 7
                                    // with header number 1001 gets TNUM 1001, while in a file with
                                    // only a name row it stays 7.
                                    nrow_tminfo["TNUM"] = (uint)unitNo;
                                    // TNAME defaults to empty and is overwritten below when the
                                    // column has a name cell.
                                    nrow_tminfo["TNAME"] = "";
                                    nrow_tminfo["DataType"] = 'P';
                                    if (additionalUnitNoTNUM.ContainsKey(unitNo))
                                        nrow_tminfo["TNUM"] = additionalUnitNoTNUM[unitNo];
                                    if (additionalUnitNoTName.ContainsKey(unitNo))
                                        nrow_tminfo["TNAME"] = additionalUnitNoTName[unitNo];
                                    // Limits stored as null (non-numeric cells) are skipped, so
                                    // the row leaves them as DBNull.
                                    if (unitNoNeLowDict.ContainsKey(unitNo) && unitNoNeLowDict[unitNo].HasValue)
                                        nrow_tminfo["NeLowTestLim"] = unitNoNeLowDict[unitNo];
                                    if (unitNoNeHighDict.ContainsKey(unitNo) && unitNoNeHighDict[unitNo].HasValue)
                                        nrow_tminfo["NeHighTestLim"] = unitNoNeHighDict[unitNo];
                                    if (unitNoUnitDict.ContainsKey(unitNo))
                                        nrow_tminfo["UnitCaption"] = unitNoUnitDict[unitNo];
                                    dtTestInfo.Rows.Add(nrow_tminfo);
                                }

                                masterDescIdmList = unitNoMasterDescIdmDict.Values.ToList();
                                if (masterDescIdmList.Count > 0)
                                {
                                    masterDescIdmList.Sort();
                                }
                                master_wir = this.CreateMasterWIR(programName, masterDescIdmList);
                            }
                            string[] items = line.Split(',');
                            if (items.Length != 0)
                            {
                                DataRow nrow_master_wafer = master_wir.NewRow();
                                nrow_master_wafer["MasterDescIdm"] = master_wir.Rows.Count;
                                nrow_master_wafer["WaferID"] = 0;
                                nrow_master_wafer["WaferNo"] = 0;
                                // PF defaults to the offset from the data start row. The part-id
                                // column replaces it when that cell is all digits.
                                nrow_master_wafer["PF"] = lineNo - sRowStartInFile;
                                nrow_master_wafer["Head"] = 1;
                                // The site is read before the field loop, so bins in columns left
                                // of the SiteNum column count under the row's own site.
                                siteNumber = 0;
                                // The bounds check covers rows too short to reach the site column.
                                // A non-digit cell leaves the site at 0.
                                if (DataConfig.ColIdx_SiteNum.HasValue && DataConfig.ColIdx_SiteNum.Value < items.Length && IsUInt(items[DataConfig.ColIdx_SiteNum.Value].Trim()))
                                    siteNumber = byte.Parse(items[DataConfig.ColIdx_SiteNum.Value].Trim());
                                nrow_master_wafer["SiteNum"] = siteNumber;
                                nrow_master_wafer["XCOORD"] = (short)(-32768);
                                nrow_master_wafer["YCOORD"] = (short)(-32768);
                                nrow_master_wafer["HBIN"] = 0;
                                nrow_master_wafer["SBIN"] = 0;
                                nrow_master_wafer["PFBIN"] = (char)32;
                                nrow_master_wafer["TestTime"] = 0;

                                // This placeholder lot id is used when no lot column is configured
                                // or the row is too short. Wafer keys equal to it are left out of
                                // the summaries.
                                string sLotId = "未知(Unknow)";
                                //如果开启了手动设置测试批次表头
                                if (DataConfig.ColIdx_LotId.HasValue && DataConfig.ColIdx_LotId.Value < items.Length)
                                    sLotId = items[DataConfig.ColIdx_LotId.Value].Trim();

                                // One pass over every cell. Each configured column is matched when
                                // j reaches its index, so configured columns may appear in any
                                // order.
                                for (int j = 0; j < items.Length; j++)
                                {
                                    // The lot fields are set on every pass of the field loop.
                                    // Repeating them has no further effect once the lot is
                                    // registered.
                                    nrow_master_wafer["LOTID"] = sLotId;
                                    nrow_master_wafer["WaferID"] = 0;
                                    if (progTypeTable.ContainsKey(sLotId))
                                    {
                                        nrow_master_wafer["WaferID"] = progTypeTable[sLotId];
                                    }
                                    else
                                    {
                                        // Lot ids get sequential WaferID values in first-seen
                                        // order. These values key the MasterKey rows built after
                                        // the read.
                                        progTypeTable[sLotId] = progTypeTable.Count;
                                    }
                                    // Every lot gets a wafer map, even when there is no wafer
                                    // column. Such a lot then has an entry in lotWaferDict but
                                    // produces no wafer rows.
                                    if (!lotWaferDict.ContainsKey(sLotId))
                                    {
                                        lotWaferDict[sLotId] = new Dictionary<string, int>();
                                    }
                                    // The wafer text is stored in DeviceType, and its number
                                    // within the lot is stored in WaferNo.
                                    if (DataConfig.ColIdx_WaferId.HasValue && j == DataConfig.ColIdx_WaferId.Value)
                                    {
                                        string sWaferId = items[j].Trim();
                                        nrow_master_wafer["DeviceType"] = sWaferId;
                                        nrow_master_wafer["WaferNo"] = 0;
                                        if (lotWaferDict.ContainsKey(sLotId) && lotWaferDict[sLotId].ContainsKey(sWaferId))
                                        {
                                            nrow_master_wafer["WaferNo"] = lotWaferDict[sLotId][sWaferId];
                                        }
                                        else
                                        {
                                            // Wafer numbers count from 0 within each lot in
                                            // first-seen order. The same wafer text under two lots
                                            // gets separate numbers.
                                            lotWaferDict[sLotId][sWaferId] = lotWaferDict[sLotId].Count;
                                            nrow_master_wafer["WaferNo"] = lotWaferDict[sLotId][sWaferId];
                                        }
                                    }
                                    // PF is overwritten only by an all-digit part id. Any other
                                    // text keeps the line offset.
                                    if (DataConfig.ColIdx_PartId.HasValue && j == DataConfig.ColIdx_PartId.Value)
                                    {
                                        string items0 = items[j].Trim();
                                        if (IsUInt(items0))
                                            nrow_master_wafer["PF"] = uint.Parse(items0);
                                    }
                                    // The site cell is read again inside the loop. It is the same
                                    // cell with the same checks as the pre-read, so the value
                                    // matches and bins on either side use it.
                                    if (DataConfig.ColIdx_SiteNum.HasValue && j == DataConfig.ColIdx_SiteNum.Value)
                                    {
                                        string items0 = items[j].Trim();
                                        if (IsUInt(items0))
                                        {
                                            // IsUInt accepts any digit string. byte.Parse throws
                                            // OverflowException above 255, so site numbers must
                                            // fit in a byte.
                                            siteNumber = byte.Parse(items0);
                                            nrow_master_wafer["SiteNum"] = siteNumber;
                                        }
                                    }
                                    if (DataConfig.ColIdx_XCoord.HasValue && j == DataConfig.ColIdx_XCoord.Value)
                                    {
                                        string items0 = items[j].Trim();
                                        // Only unsigned digits pass IsUInt, so a negative
                                        // coordinate keeps the -32768 marker, and values above
                                        // 32767 make short.Parse throw.
                                        if (IsUInt(items0))
                                            nrow_master_wafer["XCOORD"] = short.Parse(items0);
                                    }
                                    // YCOORD follows the same rules as XCOORD: digits only, the
                                    // -32768 marker otherwise, and short.Parse limits the range.
                                    if (DataConfig.ColIdx_YCoord.HasValue && j == DataConfig.ColIdx_YCoord.Value)
                                    {
                                        string items0 = items[j].Trim();
                                        if (IsUInt(items0))
                                            nrow_master_wafer["YCOORD"] = short.Parse(items0);
                                    }
                                    // With a hard-bin column configured, only an all-digit bin
                                    // cell is counted. A row whose bin cell is text, blank or
                                    // missing counts in no hard bin and keeps HBIN 0.
                                    if (DataConfig.ColIdx_HBin.HasValue)
                                    {
                                        if (j == DataConfig.ColIdx_HBin.Value)
                                        {
                                            string items0 = items[j].Trim();
                                            if (IsUInt(items0))
                                            {
                                                // ushort.Parse throws OverflowException above 65535,
                                                // so bin numbers must fit in 16 bits.
                                                ushort sHbin = ushort.Parse(items0);
                                                nrow_master_wafer["HBIN"] = sHbin;
                                                // Hard-bin counts are kept per site and also under
                                                // 255, keyed by bin number; a bin seen for the first
                                                // time starts at 1.
                                                if (wirbindigit.ContainsKey(siteNumber))
                                                {
                                                    if (wirbindigit[siteNumber].ContainsKey(sHbin))
                                                        wirbindigit[siteNumber][sHbin] += 1;
                                                    else
                                                        wirbindigit[siteNumber][sHbin] = 1;
                                                    if (wirbindigit[255].ContainsKey(sHbin))
                                                        wirbindigit[255][sHbin] += 1;
                                                    else
                                                        wirbindigit[255][sHbin] = 1;
                                                }
                                                else
                                                {
                                                    // This is the first bin seen for this site. Bin 0 is
                                                    // seeded with zero so every site has a bin-0 entry
                                                    // in the summary.
                                                    wirbindigit[siteNumber] = new Dictionary<ushort, uint> { { sHbin, 1 } };
                                                    // Seeding bin 0 matters only when the first bin is
                                                    // not 0. For example, a first bin of 3 gives {3: 1,
                                                    // 0: 0}, and a first bin of 0 gives {0: 1}.
                                                    if (!wirbindigit[siteNumber].ContainsKey(0))
                                                    {
                                                        wirbindigit[siteNumber][0] = 0;
                                                    }
                                                    // The 255 entries feed no output row, because both
                                                    // bin summary loops below skip that key.
                                                    wirbindigit[255] = new Dictionary<ushort, uint> { { sHbin, 1 } };
                                                    if (!wirbindigit[255].ContainsKey(0))
                                                    {
                                                        wirbindigit[255][0] = 0;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else if (j == 0)
                                    {
                                        // With no hard-bin column configured, each row counts once
                                        // in bin 0, on its first field.
                                        wirbindigit[0][0] += 1;
                                        wirbindigit[255][0] += 1;
                                    }
                                    // Soft bins follow the same logic as hard bins, writing to
                                    // SBIN and to bindigit instead of HBIN and wirbindigit.
                                    if (DataConfig.ColIdx_SBin.HasValue)
                                    {
                                        if (j == DataConfig.ColIdx_SBin.Value)
                                        {
                                            string items0 = items[j].Trim();
                                            if (IsUInt(items0))
                                            {
                                                ushort sHbin = ushort.Parse(items0);
                                                nrow_master_wafer["SBIN"] = sHbin;
                                                // Soft-bin counts are kept per site and also under
                                                // 255, keyed by bin number; a bin seen for the first
                                                // time starts at 1.
                                                if (bindigit.ContainsKey(siteNumber))
                                                {
                                                    if (bindigit[siteNumber].ContainsKey(sHbin))
                                                        bindigit[siteNumber][sHbin] += 1;
                                                    else
                                                        bindigit[siteNumber][sHbin] = 1;
                                                    if (bindigit[255].ContainsKey(sHbin))
                                                        bindigit[255][sHbin] += 1;
                                                    else
                                                        bindigit[255][sHbin] = 1;
                                                }
                                                else
                                                {
                                                    // For example, the first row of site 2 with soft bin
                                                    // 5 creates {5: 1, 0: 0} for site 2, so that site
                                                    // later shows a bin-0 row with count 0.
                                                    bindigit[siteNumber] = new Dictionary<ushort, uint> { { sHbin, 1 } };
                                                    if (!bindigit[siteNumber].ContainsKey(0))
                                                    {
                                                        bindigit[siteNumber][0] = 0;
                                                    }
                                                    bindigit[255] = new Dictionary<ushort, uint> { { sHbin, 1 } };
                                                    if (!bindigit[255].ContainsKey(0))
                                                    {
                                                        bindigit[255][0] = 0;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else if (j == 0)
                                    {
                                        // With no soft-bin column configured, each row counts once
                                        // in bin 0, on its first field.
                                        bindigit[0][0] += 1;
                                        bindigit[255][0] += 1;
                                    }
                                    // Only the first character of the trimmed cell is kept. "PASS"
                                    // and "P" both give 'P', while "pass" gives 'p', which the
                                    // record count treats as a failure.
                                    if (DataConfig.ColIdx_PF.HasValue && j == DataConfig.ColIdx_PF.Value)
                                    {
                                        string items0 = items[j].Trim();
                                        if (!string.IsNullOrEmpty(items0))
                                            nrow_master_wafer["PFBIN"] = items0[0];
                                    }
                                    // Test time must be all digits. A decimal or negative time
                                    // leaves TestTime at 0.
                                    if (DataConfig.ColIdx_TestTime.HasValue && j == DataConfig.ColIdx_TestTime.Value)
                                    {
                                        string items0 = items[j].Trim();
                                        if (IsUInt(items0))
                                            nrow_master_wafer["TestTime"] = uint.Parse(items0);
                                    }

                                    // These columns are read only in the Calrera layout. SemiTest
                                    // rows keep PairStr and SBINBName as DBNull and Head at 1.
                                    if (DataConfig.DataFormat == Ixranix.CsvDataFormats.Calrera)
                                    {
                                        if (DataConfig.ColIdx_PartText.HasValue && j == DataConfig.ColIdx_PartText.Value)
                                        {
                                            nrow_master_wafer["PairStr"] = items[j].Trim();
                                        }
                                        if (DataConfig.ColIdx_ChipText.HasValue && j == DataConfig.ColIdx_ChipText.Value)
                                        {
                                            nrow_master_wafer["SBINBName"] = items[j].Trim();
                                        }
                                        // The head cell goes through byte.Parse, so an all-digit
                                        // value above 255 throws OverflowException.
                                        if (DataConfig.ColIdx_Head.HasValue && j == DataConfig.ColIdx_Head.Value)
                                        {
                                            string items0 = items[j].Trim();
                                            if (IsUInt(items0))
                                                nrow_master_wafer["Head"] = byte.Parse(items0);
                                        }
                                    }
                                    // Test values use the same untrimmed IsFloat check as in the
                                    // General branch, so a cell with surrounding spaces stays
                                    // DBNull.
                                    if (unitNoMasterDescIdmDict.ContainsKey(j) && IsFloat(items[j]))
                                        nrow_master_wafer["TNUM_" + unitNoMasterDescIdmDict[j].ToString()] = float.Parse(items[j]);
                                }
                                master_wir.Rows.Add(nrow_master_wafer);
                                // Every data row counts in All_Records; a row counts in Fail_Records
                                // unless its pass/fail field marks it 'P'.
                                bintestcount[255][0] += 1;
                                // The default PFBIN is a space, so when no pass/fail column is
                                // configured, every row counts in Fail_Records.
                                if ((char)nrow_master_wafer["PFBIN"] != 'P')
                                    bintestcount[255][1] += 1;
                            }
                        }
                    }
                    // lineNo advances here for both header and data lines. Blank lines and Calrera
                    // skips advance it on their own paths.
                    lineNo++;
                    // A handler must be attached to ProgressChanged, because it is raised without
                    // a null check.
                    ProgressChanged(Convert.ToInt32(fs.Position * 100 / fs.Length));
                }
                // master_wir and dtTestInfo are created only when the first data line is reached, so
                // a file that ends before its data rows adds neither.
                if (master_wir != null) waferDataSet.Tables.Add(master_wir);
                if (dtTestInfo != null) testInfoDataSet.Tables.Add(dtTestInfo);
                // One MasterKey row and one MasterTest row are written for each lot. progTypeTable
                // is filled only from data rows, which come after master_wir is created, so
                // master_wir is never null inside this loop.
                foreach (string key in progTypeTable.Keys)
                {
                    DataRow nrow_data = dt_MasterKey.NewRow();
                    nrow_data["WaferID"] = progTypeTable[key];
                    // WaferFlatString holds the path exactly as given in FileName.
                    nrow_data["WaferFlatString"] = FileName;
                    // The program name is written to both DEVICE=ProgramName and TestSequence.
                    nrow_data["DEVICE=ProgramName"] = programName;
                    nrow_data["TestSequence"] = programName;
                    nrow_data["LOTID"] = key;
                    dt_MasterKey.Rows.Add(nrow_data);

                    nrow_data = dt_MasterTest.NewRow();
                    nrow_data["WaferID"] = progTypeTable[key];
                    // TESTCOUNT is the number of distinct sites seen for this lot. The column is a
                    // byte, so it holds at most 255.
                    nrow_data["TESTCOUNT"] = master_wir.AsEnumerable().Where(row => row.Field<string>("LOTID") == key).Select(row => row.Field<byte>("SiteNum")).Distinct().Count();
                    dt_MasterTest.Rows.Add(nrow_data);
                    // The placeholder lot can still hold real wafer keys when a wafer column is
                    // configured, and those wafers do get rows. Only a wafer key that is blank or
                    // equal to the placeholder is skipped.
                    if (lotWaferDict.ContainsKey(key))
                    {
                        foreach (string waferKey in lotWaferDict[key].Keys)
                        {
                            // Blank wafer keys and the placeholder are skipped, so only real wafer
                            // ids get summary and description rows.
                            if (!string.IsNullOrEmpty(waferKey.Trim()) && waferKey.Trim() != "未知(Unknow)")
                            {
                                nrow_data = dtMasterWirSBinSummaryData.NewRow();
                                nrow_data["WaferID"] = progTypeTable[key];
                                // MasterDescIdm here is the wafer's number within its lot, not a
                                // row ordinal, so it can repeat across lots. This table has no
                                // primary key, so repeats are allowed.
                                nrow_data["MasterDescIdm"] = lotWaferDict[key][waferKey];
                                nrow_data["DeviceType"] = waferKey;
                                dtMasterWirSBinSummaryData.Rows.Add(nrow_data);
                                nrow_data = dt.NewRow();
                                // Description rows use the running row count as MasterDescIdm,
                                // while WaferNo carries the wafer's number within its lot.
                                nrow_data["MasterDescIdm"] = (uint)dt.Rows.Count;
                                nrow_data["WaferID"] = progTypeTable[key];
                                nrow_data["WaferNo"] = lotWaferDict[key][waferKey];
                                nrow_data["DataType"] = 'D';
                                dt.Rows.Add(nrow_data);
                            }
                        }
                    }
                }
                // Soft-bin rows are written first, then hard-bin rows, into one table where
                // DataType 'S' or 'H' tells them apart. MasterDescIdm keeps counting across both
                // loops, so it stays unique.
                foreach (byte bin in bindigit.Keys)
                {
                    // Key 255 holds totals across all sites, so it gets no per-site soft-bin rows.
                    if (bin != 255)//<--255 : All data
                    {
                        foreach (ushort bin_type in bindigit[bin].Keys)
                        {
                            DataRow ndata = dt_MasterTestRunSummarySBin.NewRow();
                            ndata["MasterDescIdm"] = dt_MasterTestRunSummarySBin.Rows.Count;
                            // waferIndex is always 0 here, because Load resets it at the start.
                            // Every summary row therefore carries WaferID 0, whichever lots the
                            // parts belong to.
                            ndata["WaferID"] = waferIndex;
                            // headNumber is 0, so summary rows use Head 0, while part rows default
                            // to Head 1.
                            ndata["Head"] = headNumber;
                            ndata["SiteNum"] = bin;
                            ndata["DataBinType"] = bin_type;
                            ndata["DataType"] = 'S';
                            // SBinBName is a char column and is set to a space.
                            ndata["SBinBName"] = ' ';
                            // For example, three site-2 rows in soft bin 5 give one row with
                            // SiteNum 2, DataBinType 5 and Para0 3, next to a bin-0 row with Para0
                            // 0 from the seeding.
                            ndata["Para0"] = bindigit[bin][bin_type];
                            dt_MasterTestRunSummarySBin.Rows.Add(ndata);
                        }
                    }
                }
                foreach (byte bin in wirbindigit.Keys)
                {
                    // Key 255 holds totals across all sites, so it gets no per-site hard-bin rows.
                    if (bin != 255)//<--255 : All data
                    {
                        foreach (ushort bin_type in wirbindigit[bin].Keys)
                        {
                            DataRow ndata = dt_MasterTestRunSummarySBin.NewRow();
                            ndata["MasterDescIdm"] = dt_MasterTestRunSummarySBin.Rows.Count;
                            ndata["WaferID"] = waferIndex;
                            ndata["Head"] = headNumber;
                            ndata["SiteNum"] = bin;
                            ndata["DataBinType"] = bin_type;
                            ndata["DataType"] = 'H';
                            ndata["SBinBName"] = ' ';
                            ndata["Para0"] = wirbindigit[bin][bin_type];
                            dt_MasterTestRunSummarySBin.Rows.Add(ndata);
                        }
                    }
                }
                // All_Records and Fail_Records come from the two counters, while Retest_Records,
                // Abort_Records and Good_Records stay DBNull.
                foreach (byte bin in bintestcount.Keys)
                {
                    DataRow ndata = dt_MasterTestRunSummary.NewRow();
                    ndata["MasterDescIdm"] = dt_MasterTestRunSummary.Rows.Count;
                    ndata["WaferID"] = waferIndex;
                    ndata["Head"] = headNumber;
                    ndata["SiteNum"] = bin;
                    ndata["All_Records"] = bintestcount[bin][0];
                    ndata["Fail_Records"] = bintestcount[bin][1];
                    dt_MasterTestRunSummary.Rows.Add(ndata);
                }
                // The reader and stream are closed only on this path, after all summary tables are
                // built.
                sr.Close();
                sr.Dispose();
                fs.Close();
                fs.Dispose();
                // waferIndex is incremented after use, but the next call to Load resets it to 0
                // before it is read again.
                waferIndex++;
            }
            else
            {
                // A missing file is reported, but the completion event still fires below with the
                // empty master tables.
                ReportError(FileName + " file is not exist");
            }
            // Completion is raised only when not cancelled. masterDataSet always holds tables by
            // this point, so the table check passes.
            if (!isCancelled)
                if (masterDataSet != null && masterDataSet.Tables.Count > 0)
                    ExtractionComplete(masterDataSet, testInfoDataSet, waferDataSet);
        }

        /// <summary>
        /// Digits only, with no sign, spaces or decimal point. It does not check size, so the
        /// caller's Parse can still overflow.
        /// </summary>
        bool IsUInt(string str)
        {
            // For example, "42" passes, while "-1", " 42", "4.0" and an empty string fail.
            return Regex.IsMatch(str, @"^\d+$");
        }

        /// <summary>
        /// Accepts an optional sign, digits and at most one dot, with at least one digit, so a
        /// blank cell stays unset. Exponent forms such as "1e-3" are rejected, so their cells stay
        /// unset.
        /// </summary>
        bool IsFloat(string str)
        {
            // For example, "3", "-0.5", "5." and ".25" pass, while ".", "-", "1,5" and " 2" fail.
            return Regex.IsMatch(str, @"^[+-]?(\d+[.]?\d*|[.]\d+)$");
        }

        /// <summary>
        /// Set to false by the constructor and by Load. Load raises ExtractionComplete only while
        /// it is false.
        /// </summary>
        private bool isCancelled;
        /// <summary>
        /// Written as WaferID into the bin and record summary rows. Load resets it to 0 and
        /// increments it only after the summaries are built.
        /// </summary>
        private int waferIndex;
        /// <summary>
        /// These three sets are built by Load and passed to ExtractionComplete. Each call to Load
        /// replaces all three.
        /// </summary>
        private DataSet masterDataSet;
        private DataSet testInfoDataSet;
        private DataSet waferDataSet;
        /// <summary>
        /// Defaults to the file name without its extension, and a Calrera header line can replace
        /// it. It names the test-info and part tables and fills two MasterKey columns.
        /// </summary>
        private string programName;
        /// <summary>
        /// Set to 0 by the constructor and by Load, and written as Head into every summary row.
        /// </summary>
        private byte headNumber;
        /// <summary>
        /// The current row's site, shared between the pre-read before the field loop and the bin
        /// counting inside it. As a byte it cannot exceed 255, and byte.Parse enforces that limit.
        /// </summary>
        private byte siteNumber;

        /// <summary>
        /// Load fills only WaferID, LOTID, TestSequence, DEVICE=ProgramName and WaferFlatString.
        /// Option_flag takes its default, and the InfoNN columns stay DBNull.
        /// </summary>
        private DataTable CreateMasterKey()
        {
            DataTable mkey = new DataTable("MasterKey");
            mkey.Columns.Add("WaferID", System.Type.GetType("System.UInt32"));
            mkey.Columns.Add("LOTID", System.Type.GetType("System.String"));
            mkey.Columns.Add("Info01", System.Type.GetType("System.DateTime"));
            mkey.Columns.Add("Info02", System.Type.GetType("System.DateTime"));
            mkey.Columns.Add("Info03", System.Type.GetType("System.Byte"));
            mkey.Columns.Add("Info04", System.Type.GetType("System.Char"));
            mkey.Columns.Add("Info05", System.Type.GetType("System.Char"));
            mkey.Columns.Add("Info06", System.Type.GetType("System.Char"));
            mkey.Columns.Add("Info07", System.Type.GetType("System.UInt16"));
            mkey.Columns.Add("Info08", System.Type.GetType("System.Char"));
            mkey.Columns.Add("Info09", System.Type.GetType("System.String"));
            mkey.Columns.Add("Info10", System.Type.GetType("System.String"));
            mkey.Columns.Add("Info11", System.Type.GetType("System.String"));
            mkey.Columns.Add("TestSequence", System.Type.GetType("System.String"));
            mkey.Columns.Add("Info12", System.Type.GetType("System.String"));
            mkey.Columns.Add("Info13", System.Type.GetType("System.String"));
            mkey.Columns.Add("Info14", System.Type.GetType("System.String"));
            mkey.Columns.Add("Info15", System.Type.GetType("System.String"));
            mkey.Columns.Add("Info16", System.Type.GetType("System.String"));
            mkey.Columns.Add("Info17", System.Type.GetType("System.String"));
            mkey.Columns.Add("Info18", System.Type.GetType("System.String"));
            mkey.Columns.Add("Info19", System.Type.GetType("System.String"));
            mkey.Columns.Add("Info20", System.Type.GetType("System.String"));
            mkey.Columns.Add("Info21", System.Type.GetType("System.String"));
            mkey.Columns.Add("Info22", System.Type.GetType("System.String"));
            mkey.Columns.Add("Info23", System.Type.GetType("System.String"));
            mkey.Columns.Add("Info24", System.Type.GetType("System.String"));
            mkey.Columns.Add("Info25", System.Type.GetType("System.String"));
            mkey.Columns.Add("Info26", System.Type.GetType("System.String"));
            mkey.Columns.Add("Info27", System.Type.GetType("System.String"));
            mkey.Columns.Add("Info28", System.Type.GetType("System.String"));
            mkey.Columns.Add("Info29", System.Type.GetType("System.String"));
            mkey.Columns.Add("Info30", System.Type.GetType("System.String"));
            mkey.Columns.Add("Info31", System.Type.GetType("System.String"));
            mkey.Columns.Add("Info32", System.Type.GetType("System.String"));
            mkey.Columns.Add("Info33", System.Type.GetType("System.String"));
            mkey.Columns.Add("Info34", System.Type.GetType("System.String"));
            mkey.Columns.Add("Info35", System.Type.GetType("System.String"));
            mkey.Columns.Add("Info36", System.Type.GetType("System.String"));
            mkey.Columns.Add("Info37", System.Type.GetType("System.DateTime"));
            mkey.Columns.Add("Info38", System.Type.GetType("System.String"));
            mkey.Columns.Add("Info39", System.Type.GetType("System.String"));
            mkey.Columns.Add("Info40", System.Type.GetType("System.String"));
            mkey.Columns.Add("Info41", System.Type.GetType("System.String"));
            mkey.Columns.Add("DEVICE=ProgramName", System.Type.GetType("System.String"));
            mkey.Columns.Add("WaferFlatString", System.Type.GetType("System.String"));
            mkey.Columns.Add("Info42", System.Type.GetType("System.Int64"));
            mkey.Columns.Add("Info43", System.Type.GetType("System.Int64"));
            mkey.Columns.Add("Info44", System.Type.GetType("System.DateTime"));
            mkey.Columns.Add("SplitBinSource", System.Type.GetType("System.Int32"));
            mkey.Columns.Add("BinDefanitionSource", System.Type.GetType("System.Int32"));
            mkey.Columns.Add("Option_flag", System.Type.GetType("System.String"));
            // Option_flag defaults to "0" on every new row.
            mkey.Columns["Option_flag"].DefaultValue = "0";
            mkey.Columns.Add("VectName", System.Type.GetType("System.String"));
            // One MasterKey row per lot, keyed by the sequential WaferID from progTypeTable.
            mkey.PrimaryKey = new DataColumn[] { mkey.Columns["WaferID"] };
            return mkey;
        }
        /// <summary>
        /// Load fills only WaferID, MasterDescIdm and DeviceType, so the record-count columns stay
        /// DBNull. No primary key is set, because MasterDescIdm holds a per-lot wafer number that
        /// can repeat.
        /// </summary>
        private DataTable CreateMasterWirSBinSummary()
        {
            DataTable dtMasterWirSBinSummary = new DataTable("MasterWRSBinSummary");
            dtMasterWirSBinSummary.Columns.Add("MasterDescIdm", System.Type.GetType("System.UInt32"));
            dtMasterWirSBinSummary.Columns.Add("WaferID", System.Type.GetType("System.UInt32"));
            dtMasterWirSBinSummary.Columns.Add("LOTID", System.Type.GetType("System.String"));
            dtMasterWirSBinSummary.Columns.Add("Head", System.Type.GetType("System.Byte"));
            dtMasterWirSBinSummary.Columns.Add("NewDefinition", System.Type.GetType("System.Byte"));
            dtMasterWirSBinSummary.Columns.Add("Info02", System.Type.GetType("System.DateTime"));
            dtMasterWirSBinSummary.Columns.Add("DeviceType", System.Type.GetType("System.String"));
            dtMasterWirSBinSummary.Columns.Add("Info37", System.Type.GetType("System.DateTime"));
            dtMasterWirSBinSummary.Columns.Add("All_Records", System.Type.GetType("System.UInt32"));
            dtMasterWirSBinSummary.Columns.Add("Retest_Records", System.Type.GetType("System.UInt32"));
            dtMasterWirSBinSummary.Columns.Add("Abort_Records", System.Type.GetType("System.UInt32"));
            dtMasterWirSBinSummary.Columns.Add("Fail_Records", System.Type.GetType("System.UInt32"));
            dtMasterWirSBinSummary.Columns.Add("Good_Records", System.Type.GetType("System.UInt32"));
            dtMasterWirSBinSummary.Columns.Add("MergeFromIDStr", System.Type.GetType("System.String"));
            dtMasterWirSBinSummary.Columns.Add("MergeFromWaferStr", System.Type.GetType("System.String"));
            dtMasterWirSBinSummary.Columns.Add("MergeFromLotStr", System.Type.GetType("System.String"));
            dtMasterWirSBinSummary.Columns.Add("Info39", System.Type.GetType("System.String"));
            dtMasterWirSBinSummary.Columns.Add("Info40", System.Type.GetType("System.String"));
            dtMasterWirSBinSummary.Columns.Add("FirstWaferFlatNum", System.Type.GetType("System.Int32"));
            dtMasterWirSBinSummary.Columns.Add("PrevWaferFlatNum", System.Type.GetType("System.Int32"));
            dtMasterWirSBinSummary.Columns.Add("SplitBinSource", System.Type.GetType("System.Int32"));
            dtMasterWirSBinSummary.Columns.Add("BinDefanitionSource", System.Type.GetType("System.Int32"));
            return dtMasterWirSBinSummary;
        }
        /// <summary>
        /// Builds the per-part table. It has fixed columns plus one float column
        /// "TNUM_&lt;index&gt;" per test index in columns, in list order.
        /// </summary>
        private DataTable CreateMasterWIR(string ProgName,List<int> columns)
        {
            // The table name is the program name. The test-info table uses the same name, which
            // works because the two tables go into different DataSets.
            DataTable tbl_Master_WIR = new DataTable(ProgName);
            tbl_Master_WIR.Columns.Add("MasterDescIdm", System.Type.GetType("System.Int32"));
            tbl_Master_WIR.Columns.Add("WaferID", System.Type.GetType("System.UInt32"));
            tbl_Master_WIR.Columns.Add("WaferNo", System.Type.GetType("System.UInt32"));
            tbl_Master_WIR.Columns.Add("LOTID", System.Type.GetType("System.String"));
            tbl_Master_WIR.Columns.Add("DeviceType", System.Type.GetType("System.String"));
            tbl_Master_WIR.Columns.Add("PF", System.Type.GetType("System.UInt32"));
            tbl_Master_WIR.Columns.Add("Head", System.Type.GetType("System.Byte"));
            tbl_Master_WIR.Columns.Add("SiteNum", System.Type.GetType("System.Byte"));
            tbl_Master_WIR.Columns.Add("XCOORD", System.Type.GetType("System.Int16"));
            tbl_Master_WIR.Columns.Add("YCOORD", System.Type.GetType("System.Int16"));
            tbl_Master_WIR.Columns.Add("HBIN", System.Type.GetType("System.UInt16"));
            tbl_Master_WIR.Columns.Add("SBIN", System.Type.GetType("System.UInt16"));
            tbl_Master_WIR.Columns.Add("PFBIN", System.Type.GetType("System.Char"));
            tbl_Master_WIR.Columns.Add("TestTime", System.Type.GetType("System.UInt32"));
            tbl_Master_WIR.Columns.Add("PairStr", System.Type.GetType("System.String"));
            tbl_Master_WIR.Columns.Add("SBINBName", System.Type.GetType("System.String"));
            tbl_Master_WIR.Columns.Add("PartFlag", System.Type.GetType("System.UInt32"));
            tbl_Master_WIR.Columns[3].AllowDBNull = true;
            foreach (int key in columns)
            {
                // The test columns are Single, so parsed values keep float precision, and a cell
                // that was never set stays DBNull.
                tbl_Master_WIR.Columns.Add("TNUM_" + key.ToString(), System.Type.GetType("System.Single"));
            }
            // Part rows are keyed by their 0-based row ordinal, which is set from Rows.Count
            // before each add.
            tbl_Master_WIR.PrimaryKey = new DataColumn[] { tbl_Master_WIR.Columns["MasterDescIdm"] };
            return tbl_Master_WIR;
        }
        /// <summary>
        /// One row per lot, in which Load sets only WaferID and TESTCOUNT. This table has no
        /// primary key.
        /// </summary>
        private DataTable CreateMasterTest()
        {
            DataTable mbin = new DataTable("MasterTest");
            mbin.Columns.Add("WaferID", System.Type.GetType("System.UInt32"));
            mbin.Columns.Add("Head", System.Type.GetType("System.Byte"));
            mbin.Columns.Add("NewDefinition", System.Type.GetType("System.Byte"));
            mbin.Columns.Add("TESTCOUNT", System.Type.GetType("System.Byte"));
            // SiteNum is a string column here, unlike the byte SiteNum in the part and summary
            // tables.
            mbin.Columns.Add("SiteNum", System.Type.GetType("System.String"));
            mbin.Columns.Add("PatName", System.Type.GetType("System.String"));
            mbin.Columns.Add("PatSetName", System.Type.GetType("System.String"));
            mbin.Columns.Add("SpeedBinGradeName", System.Type.GetType("System.String"));
            mbin.Columns.Add("StepName", System.Type.GetType("System.String"));
            mbin.Columns.Add("MIR_MODE", System.Type.GetType("System.String"));
            mbin.Columns.Add("MIR_STAT_NUM", System.Type.GetType("System.String"));
            mbin.Columns.Add("TSENSOR_TEMP", System.Type.GetType("System.String"));
            mbin.Columns.Add("EquipName", System.Type.GetType("System.String"));
            mbin.Columns.Add("FirstStartTime", System.Type.GetType("System.String"));
            mbin.Columns.Add("Tester", System.Type.GetType("System.String"));
            mbin.Columns.Add("Operator", System.Type.GetType("System.String"));
            mbin.Columns.Add("Custom", System.Type.GetType("System.String"));
            mbin.Columns.Add("Para7", System.Type.GetType("System.String"));
            mbin.Columns.Add("Para8", System.Type.GetType("System.String"));
            mbin.Columns.Add("Para9", System.Type.GetType("System.String"));
            mbin.Columns.Add("Para10", System.Type.GetType("System.String"));
            return mbin;
        }
        /// <summary>
        /// Rows are keyed by MasterDescIdm. DeviceType is UInt32 here, unlike the text DeviceType
        /// of the part table.
        /// </summary>
        private DataTable CreateMasterBin()
        {
            DataTable mbin = new DataTable("MasterBin");
            mbin.Columns.Add("MasterDescIdm", System.Type.GetType("System.Int32"));
            mbin.Columns.Add("WaferID", System.Type.GetType("System.UInt32"));
            mbin.Columns.Add("DeviceType", System.Type.GetType("System.UInt32"));
            mbin.Columns.Add("Head", System.Type.GetType("System.Byte"));
            mbin.Columns.Add("SiteNum", System.Type.GetType("System.Byte"));
            mbin.Columns.Add("TNUM", System.Type.GetType("System.UInt32"));
            mbin.Columns.Add("DataType", System.Type.GetType("System.Char"));
            mbin.Columns.Add("SBIN_NUM", System.Type.GetType("System.UInt32"));
            mbin.Columns.Add("BinCount", System.Type.GetType("System.UInt32"));
            mbin.Columns.Add("BinFailCount", System.Type.GetType("System.UInt32"));
            mbin.Columns.Add("TNAME", System.Type.GetType("System.String"));
            mbin.Columns.Add("SBIN_NAME", System.Type.GetType("System.String"));
            mbin.Columns.Add("SBIN_PF", System.Type.GetType("System.String"));
            mbin.Columns.Add("SBIN_CAT", System.Type.GetType("System.Byte"));
            mbin.Columns.Add("BinPara1", System.Type.GetType("System.Single"));
            mbin.Columns.Add("BinPara2", System.Type.GetType("System.Single"));
            mbin.Columns.Add("BinPara3", System.Type.GetType("System.Single"));
            mbin.Columns.Add("BinPara4", System.Type.GetType("System.Single"));
            mbin.Columns.Add("BinPara5", System.Type.GetType("System.Single"));
            mbin.PrimaryKey = new DataColumn[] { mbin.Columns["MasterDescIdm"] };
            return mbin;
        }
        /// <summary>
        /// Holds both soft-bin ('S') and hard-bin ('H') counts for each site and bin number, with
        /// Para0 holding the count.
        /// </summary>
        private DataTable CreateMasterTestRunSummarySBin()
        {
            DataTable mbin = new DataTable("MasterTestRunSummarySBin");
            mbin.Columns.Add("MasterDescIdm", System.Type.GetType("System.Int32"));
            mbin.Columns.Add("WaferID", System.Type.GetType("System.UInt32"));
            mbin.Columns.Add("DeviceType", System.Type.GetType("System.String"));
            mbin.Columns.Add("Head", System.Type.GetType("System.Byte"));
            mbin.Columns.Add("SiteNum", System.Type.GetType("System.Byte"));
            mbin.Columns.Add("DataBinType", System.Type.GetType("System.UInt16"));
            mbin.Columns.Add("DataType", System.Type.GetType("System.Char"));
            mbin.Columns.Add("Para0", System.Type.GetType("System.UInt32"));
            mbin.Columns.Add("SBinBName", System.Type.GetType("System.Char"));
            mbin.Columns.Add("BinText", System.Type.GetType("System.String"));
            mbin.PrimaryKey = new DataColumn[] { mbin.Columns["MasterDescIdm"] };
            return mbin;
        }
        /// <summary>
        /// Load writes one 'D' row per real wafer and sets only MasterDescIdm, WaferID, WaferNo and
        /// DataType. This table has no primary key.
        /// </summary>
        private DataTable CreateMasterDescData()
        {
            DataTable mbin = new DataTable("MasterDescData");
            mbin.Columns.Add("MasterDescIdm", System.Type.GetType("System.UInt32"));
            mbin.Columns.Add("WaferID", System.Type.GetType("System.UInt32"));
            mbin.Columns.Add("WaferNo", System.Type.GetType("System.UInt32"));
            mbin.Columns.Add("DescValue1", System.Type.GetType("System.Single"));
            mbin.Columns.Add("DescValue2", System.Type.GetType("System.Single"));
            mbin.Columns.Add("DescValue3", System.Type.GetType("System.Single"));
            mbin.Columns.Add("DescFlag1", System.Type.GetType("System.Byte"));
            mbin.Columns.Add("DataType", System.Type.GetType("System.Char"));
            mbin.Columns.Add("DescX", System.Type.GetType("System.Int16"));
            mbin.Columns.Add("DescY", System.Type.GetType("System.Int16"));
            mbin.Columns.Add("DescFlag2", System.Type.GetType("System.Byte"));
            mbin.Columns.Add("DescFlag3", System.Type.GetType("System.Byte"));
            return mbin;
        }
        /// <summary>
        /// The primary key is the running row count that Load assigns before each add.
        /// </summary>
        private DataTable CreateMasterTestRunSummary()
        {
            DataTable mbin = new DataTable("MasterTestRunSummary");
            mbin.Columns.Add("MasterDescIdm", System.Type.GetType("System.Int32"));
            mbin.Columns.Add("WaferID", System.Type.GetType("System.UInt32"));
            mbin.Columns.Add("DeviceType", System.Type.GetType("System.UInt32"));
            mbin.Columns.Add("Head", System.Type.GetType("System.Byte"));
            mbin.Columns.Add("SiteNum", System.Type.GetType("System.Byte"));
            mbin.Columns.Add("All_Records", System.Type.GetType("System.UInt32"));
            mbin.Columns.Add("Retest_Records", System.Type.GetType("System.UInt32"));
            mbin.Columns.Add("Abort_Records", System.Type.GetType("System.UInt32"));
            mbin.Columns.Add("Fail_Records", System.Type.GetType("System.UInt32"));
            mbin.Columns.Add("Good_Records", System.Type.GetType("System.UInt32"));
            mbin.PrimaryKey = new DataColumn[] { mbin.Columns["MasterDescIdm"] };
            return mbin;
        }
        /// <summary>
        /// The test-info table has one row per test, keyed by the test index that also names the
        /// part-table columns.
        /// </summary>
        public DataTable CreateTestInfo(string ProgName)
        {
            // The method is public, so code outside the class can build a table of the same shape,
            // named by the given program name.
            DataTable tbl_TestInfo = new DataTable(ProgName);
            tbl_TestInfo.Columns.Add("MasterDescIdm", System.Type.GetType("System.UInt32"));
            tbl_TestInfo.Columns.Add("TNUM", System.Type.GetType("System.UInt32"));
            tbl_TestInfo.Columns.Add("TNAME", System.Type.GetType("System.String"));
            tbl_TestInfo.Columns.Add("Instrument", System.Type.GetType("System.String"));
            tbl_TestInfo.Columns.Add("DataType", System.Type.GetType("System.Char"));
            tbl_TestInfo.Columns.Add("Para1", System.Type.GetType("System.Double"));
            tbl_TestInfo.Columns.Add("Para2", System.Type.GetType("System.Double"));
            tbl_TestInfo.Columns.Add("Para3", System.Type.GetType("System.Double"));
            // Load fills NeLowTestLim, NeHighTestLim and UnitCaption when the header rows supply
            // them. The Pow limits, Instrument and Para columns stay DBNull.
            tbl_TestInfo.Columns.Add("NeLowTestLim", System.Type.GetType("System.Single"));
            tbl_TestInfo.Columns.Add("NeHighTestLim", System.Type.GetType("System.Single"));
            tbl_TestInfo.Columns.Add("UnitCaption", System.Type.GetType("System.String"));
            tbl_TestInfo.Columns.Add("PowLowTestLim", System.Type.GetType("System.Single"));
            tbl_TestInfo.Columns.Add("PowHighTestLim", System.Type.GetType("System.Single"));
            // MasterDescIdm is the row ordinal at insert time, so it is unique by construction.
            tbl_TestInfo.PrimaryKey = new DataColumn[] { tbl_TestInfo.Columns["MasterDescIdm"] };
            return tbl_TestInfo;
        }
    }
}
