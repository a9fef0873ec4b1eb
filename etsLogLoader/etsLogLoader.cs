/*
 * Parses comma-separated test log files into ADO.NET DataSets and hands the results to listeners
 * through events. Load walks FileNameList once and treats each existing file as a session. It
 * ignores lines until the quoted REPORT header, then dispatches each later line by its first field
 * to a helper that writes into the session's rows, into summary tables shared by all sessions, or
 * into per-program tables. The helpers share the instance's cursor fields (program key, product
 * id, tester, retest flag) and address maps, so line order matters: a PAIR start event must
 * precede TEST and DETAILTIME lines, and IMPE lines must precede the RSS lines that look up their
 * names. When every file is done, ExtractionComplete receives the summary set, the per-program
 * test set and the per-program detail-time set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Dalderen
{
    /// <summary>
    /// Load rebuilds the DataSets and most cursor fields on each call, so the instance keeps
    /// nothing from an earlier call; listeners must hold on to the sets passed to
    /// ExtractionComplete.
    /// </summary>
    public class etsLogLoader
    {
        /// <summary>
        /// Load invokes all three events directly, so each needs a subscriber before Load runs.
        /// This one receives a whole percent after each END line.
        /// </summary>
        public event ProgressChangedEventHandler ProgressChanged;
        /// <summary>
        /// Raised once at the end of Load with the five-table summary set, the per-program
        /// test-info set and the per-program detail-time set, in that order.
        /// </summary>
        public event ExtractionCompleteEventHandler ExtractionComplete;
        /// <summary>
        /// Receives a message for each list entry that is empty or names no existing file; that
        /// entry is skipped and uses no session index.
        /// </summary>
        public event ErrorHappendEventHandler ReportError;

        public string Title { get; set; }
        public string Desc { get; set; }
        /// <summary>
        /// Title and Desc are display texts; FileExtFilter uses the "label|pattern" form a file
        /// dialog filter takes, here matching *.log files.
        /// </summary>
        public string FileExtFilter { get; set; }
        /// <summary>
        /// Must be assigned before Load. Each existing file becomes one session whose index is its
        /// position among the files actually read, not its position in this list.
        /// </summary>
        public List<string> FileNameList { get; set; }

        /// <summary>
        /// Program names that already have a table in dsTestInfo. The stored value is the table
        /// count right after adding, so the first program maps to 1. A name that turns up again in
        /// a later file marks that file as a retest.
        /// </summary>
        Dictionary<string, int> mapTestToDataTable;
        /// <summary>
        /// For each program name, maps a test address decoded by GetBCD4 to its pattern name and
        /// the row index of its TEST row in that program's test table. DETAILTIME uses the index to
        /// name and find CH- columns, and DELTA uses the pattern name.
        /// </summary>
        Dictionary<string, Dictionary<uint, KeyValuePair<string, int>>> mapDetailedTime;
        /// <summary>
        /// Holds the five summary tables shared by every session of one Load.
        /// </summary>
        DataSet ds;
        /// <summary>
        /// dsTestInfo and dsDetailTime each hold one table per program under the same name. Keeping
        /// them in separate sets lets both tables carry the program name, since one DataSet cannot
        /// hold two tables with the same name.
        /// </summary>
        DataSet dsTestInfo;
        DataSet dsDetailTime;
        /// <summary>
        /// Index of the file being read. It equals the row index of that file's SessionInfo and
        /// MiscInfo rows, because exactly one row is added to each table per file and only files
        /// that are read advance it.
        /// </summary>
        int curIndexSessionInfo = 0;
        /// <summary>
        /// Program name of the current test and detail-time tables, and key into mapDetailedTime.
        /// Load resets it, but it carries over from one file to the next until a new PAIR start
        /// event sets it.
        /// </summary>
        string curKeyDetailTime = "";
        /// <summary>
        /// Product id from the REPORT line. It is copied into RSS, DELTA, WAKE-FWREV and
        /// detail-time rows.
        /// </summary>
        byte curProdId = 0;
        /// <summary>
        /// Tester from the REPORT line; END copies it into each detail-time row.
        /// </summary>
        string curTester = "";
        string curStartTime = "";
        /// <summary>
        /// Set when a file's first PAIR program already has a table. While it is set, that file's
        /// TEST lines are ignored, so the existing program table and its address map are not
        /// extended. Load clears it at the start of each file.
        /// </summary>
        bool retestFlag = false;

        /// <summary>
        /// Gives the instance empty state and its display texts. FileNameList is not set here and
        /// stays null until the caller assigns it.
        /// </summary>
        public etsLogLoader()
        {
            mapTestToDataTable = new Dictionary<string, int>();
            mapDetailedTime = new Dictionary<string, Dictionary<uint, KeyValuePair<string, int>>>();
            ds = new DataSet();
            dsTestInfo = new DataSet();
            dsDetailTime = new DataSet();
            curIndexSessionInfo = 0;
            curKeyDetailTime = "";
            curProdId = 0;
            curTester = "";
            curStartTime = "";
            retestFlag = false;

            this.Title = "测试日志文件(*.log)";
            this.Desc = "Axon_NGR总电极阻抗测试结果";
            this.FileExtFilter = @"测试日志文件(*.log)|*.log";
        }

        /// <summary>
        /// Reads every listed file as one session, then raises ExtractionComplete. The five summary
        /// tables are created once per call and shared by all sessions; their test_row keys are
        /// each table's row count at insert time, so the keys stay unique across files. The program
        /// maps are cleared only at the start of the call, which lets a later file find a program
        /// table built by an earlier one. An exception from any helper leaves Load before
        /// ExtractionComplete is raised.
        /// </summary>
        public void Load()
        {
            mapTestToDataTable.Clear();
            // 实例化
            ds = new DataSet();
            // New sets are created rather than cleared, so sets already handed to an earlier
            // listener are not emptied by a second Load.
            dsTestInfo = new DataSet();
            dsDetailTime = new DataSet();
            curKeyDetailTime = "";
            curIndexSessionInfo = 0;
            curTester = "";
            curStartTime = "";
            // 创建SessionInfo，TestInfo数据表结构
            DataTable dtSessionInfo = CreateSessionInfo();
            ds.Tables.Add(dtSessionInfo);
            DataTable dtMisc = CreateMiscInfo();
            ds.Tables.Add(dtMisc);
            DataTable dtFwInfo = CreateFwInfo();
            ds.Tables.Add(dtFwInfo);
            DataTable dtBoardInfo = CreateProductionBoardInfo();
            ds.Tables.Add(dtBoardInfo);
            DataTable dtTestTime = CreateTestTimeInfo();
            ds.Tables.Add(dtTestTime);
            mapDetailedTime.Clear();
            foreach (var logfile in FileNameList)
            {
                if (!string.IsNullOrEmpty(logfile) && File.Exists(logfile))
                {
                    bool recentReport = false;
                    // End time of the previous END line. DateTime.Now is only a placeholder until
                    // the first END, which does not compare against it.
                    DateTime last_rpt_time = DateTime.Now;
                    // Milliseconds between the last two distinct END times, carried into
                    // test_delta of the next detail-time row. It keeps its last value when two END
                    // lines share a time.
                    uint rpt_delta_ms = 0;
                    // Reset per file, so a file whose REPORT line has no numeric product id
                    // records 0 instead of the previous file's id.
                    curProdId = 0;
                    // Stays null until the file's first PAIR start event, which is how LoadEventS
                    // tells that event from later ones in the same file.
                    DataTable dtEachTestInfo = null;   // 存放当前Test信息 
                    // Detail-time table chosen at the file's first DETAILTIME line.
                    DataTable dtEachTestDetailTimeInfo = null;
                    // Rebuilt for each file, so RSS-BIO lines only find addresses registered by
                    // IMPE-BIO lines of the same file.
                    Dictionary<ushort, KeyValuePair<string, char>> mapImpeAdd = new Dictionary<ushort, KeyValuePair<string, char>>();    // Impe Address to sensor name and pattern id
                    mapImpeAdd.Clear();
                    // Wake counterpart of mapImpeAdd, filled by IMPE-WAKE and read by RSS-WAKE
                    // within one file.
                    Dictionary<ushort, KeyValuePair<string, char>> mapWakeAdd = new Dictionary<ushort, KeyValuePair<string, char>>();    // Wake Address to sensor name and pattern id
                    mapWakeAdd.Clear();
                    // 添加行
                    DataRow drSessionInfo = dtSessionInfo.NewRow();
                    drSessionInfo["sess"] = curIndexSessionInfo;
                    dtSessionInfo.Rows.Add(drSessionInfo);
                    dtSessionInfo.Rows[curIndexSessionInfo]["testfile"] = logfile;
                    dtSessionInfo.Rows[curIndexSessionInfo]["filename"] = Path.GetFileName(logfile);
                    // The MiscInfo row is added in step with the session row, so BEGIN can address
                    // it by the same index.
                    DataRow drMiscInfo = dtMisc.NewRow();
                    drMiscInfo["sess"] = curIndexSessionInfo;
                    dtMisc.Rows.Add(drMiscInfo);
                    int test_row_count = 0;
                    FileStream fStream = new FileStream(logfile, FileMode.Open, FileAccess.Read);
                    StreamReader sReader = new StreamReader(fStream);
                    string line = "";
                    // True until the file's first END. That END's time becomes the session's
                    // test_start instead of producing a delta.
                    bool myHeader = true;
                    // False until the quoted REPORT header is seen; every line before the header
                    // is skipped.
                    bool sumReport = false;
                    // True until the file's first DETAILTIME line. Only that line picks the table
                    // and opens a row; END opens every later row.
                    bool new_test = true;
                    retestFlag = false;
                    // Row being filled for the current test. END adds it and immediately opens the
                    // next one, so the DETAILTIME lines after an END write into a row that is not
                    // in the table yet.
                    DataRow drNewEachTestInfo = null;
                    while ((line = sReader.ReadLine()) != null)
                    {
                        // Splits on every comma without regard to quotes. Fields keep their
                        // surrounding spaces and quotes, which each helper trims and strips per
                        // field.
                        string[] parts = line.Trim().Split(',');
                        if (parts.Length > 0)
                        {
                            if (!sumReport)
                            {
                                // The header tag is matched with its quotes, while the tags below
                                // are matched bare; a quoted tag after the header does not match
                                // any case.
                                if (parts[0].Trim() == "\"REPORT\"")
                                {
                                    // Fills the session row and sets curProdId and curTester for
                                    // the END rows that follow.
                                    LoadReport(parts, dtSessionInfo, curIndexSessionInfo);
                                    sumReport = true;
                                }
                            }
                            else
                            {
                                // Unknown tags are ignored. Helpers either require a minimum field
                                // count or fill only the fields present, so a short line never
                                // indexes past the field array.
                                switch (parts[0].Trim())
                                {
                                    case "BEGIN":
                                        LoadTestBegin(parts, dtSessionInfo, dtMisc, curIndexSessionInfo);
                                        break;
                                    case "EVENT-S":
                                        LoadEventS(parts, dtSessionInfo, curIndexSessionInfo, ref dtEachTestInfo);
                                        break;
                                    case "TEST":
                                        // On a retest file, TEST lines are skipped, so the
                                        // program's test table and address map keep the rows of
                                        // the first file that ran the program.
                                        if (!retestFlag)
                                        {
                                            LoadTest(parts, dtEachTestInfo);
                                        }
                                        break;
                                    case "DETAILTIME":
                                        // Only the first DETAILTIME of a file selects the table
                                        // and opens a row; later ones add channel values to
                                        // whichever row is open.
                                        if (new_test)
                                        {
                                            // A table is built only if the program has none yet in
                                            // dsDetailTime. Its CH- columns come from the address
                                            // map as it stands now, so addresses added by later
                                            // TEST lines get no column. The map for
                                            // curKeyDetailTime must already exist, which needs a
                                            // PAIR start event earlier in this file or in an
                                            // earlier file of the same Load.
                                            if (!mapTestToDataTable.ContainsKey(curKeyDetailTime) || !dsDetailTime.Tables.Contains(curKeyDetailTime))
                                            {
                                                List<int> channelList = new List<int>();

                                                // For example, TEST rows 0, 1 and 2 in the program
                                                // table give the columns CH-0, CH-1 and CH-2, in the
                                                // order the dictionary enumerates its keys.
                                                foreach (uint tmp in mapDetailedTime[curKeyDetailTime].Keys)
                                                {
                                                    channelList.Add(mapDetailedTime[curKeyDetailTime][tmp].Value);
                                                }
                                                dtEachTestDetailTimeInfo = CreateEachTestDetailTimeInfo(curKeyDetailTime, channelList);
                                                dsDetailTime.Tables.Add(dtEachTestDetailTimeInfo);
                                            }
                                            else
                                            {
                                                // Reused when an earlier file ran the same program,
                                                // so rows from several sessions share one table and
                                                // are told apart by sess.
                                                dtEachTestDetailTimeInfo = dsDetailTime.Tables[curKeyDetailTime];
                                            }

                                            new_test = false;
                                            // test_row is the row count before this row is added,
                                            // which keeps it unique for the primary key.
                                            // test_delta is 0 for a file's first test because
                                            // rpt_delta_ms starts at 0.
                                            drNewEachTestInfo = dtEachTestDetailTimeInfo.NewRow();
                                            drNewEachTestInfo["test_row"] = dtEachTestDetailTimeInfo.Rows.Count;
                                            drNewEachTestInfo["sess"] = curIndexSessionInfo;
                                            drNewEachTestInfo["test_delta"] = rpt_delta_ms;
                                        }

                                        // Writes one channel's value into the open row; the row
                                        // only reaches the table when END adds it.
                                        LoadTestDetailTimeInfo(parts, drNewEachTestInfo);
                                        break;
                                    // Expects an earlier DETAILTIME in the same file to have
                                    // chosen the table and opened a row. It completes that row,
                                    // adds it, and opens the next one at once.
                                    case "END":
                                        DateTime endTime = LoadTestEnd(parts, drNewEachTestInfo);
                                        drNewEachTestInfo["tester"] = curTester;
                                        drNewEachTestInfo["start"] = curStartTime;
                                        drNewEachTestInfo["prodid"] = curProdId;
                                        dtEachTestDetailTimeInfo.Rows.Add(drNewEachTestInfo);
                                        drNewEachTestInfo = dtEachTestDetailTimeInfo.NewRow();
                                        // The next row's test_row is the count after the add, one
                                        // more than the row just added.
                                        drNewEachTestInfo["test_row"] = dtEachTestDetailTimeInfo.Rows.Count;
                                        drNewEachTestInfo["sess"] = curIndexSessionInfo;
                                        // Example: a first END at 10:00:00 only sets test_start. A
                                        // second END at 10:00:02.500 gives rpt_delta_ms 2500,
                                        // which goes into the row opened for the third test. A
                                        // third END, also at 10:00:02.500, keeps 2500.
                                        if (myHeader)
                                        {
                                            dtSessionInfo.Rows[curIndexSessionInfo]["test_start"] = endTime;
                                            myHeader = false;
                                        }
                                        else if (endTime != last_rpt_time)
                                        {
                                            rpt_delta_ms = (uint)((endTime - last_rpt_time).TotalMilliseconds);
                                        }
                                        drNewEachTestInfo["test_delta"] = rpt_delta_ms;
                                        if (last_rpt_time != endTime) last_rpt_time = endTime;
                                        // Position counts the bytes the StreamReader has already
                                        // buffered, so the percent can run ahead of the line being
                                        // parsed.
                                        ProgressChanged((int)(fStream.Position * 100d / fStream.Length));
                                        break;
                                    case "REPORT":
                                        recentReport = true;
                                        break;
                                    case "IMPE-BIO":
                                        // IMPE-BIO and IMPE-WAKE lines register addresses in this
                                        // file's maps; the RSS lines later in the file look names
                                        // up there.
                                        LoadImpeBio(parts, mapImpeAdd, dtBoardInfo, curIndexSessionInfo);
                                        break;
                                    case "IMPE-WAKE":
                                        LoadImpeWake(parts, mapWakeAdd, dtBoardInfo, curIndexSessionInfo);
                                        break;
                                    case "PAIR":
                                        // PAIR and DELTA lines both add rows to the shared
                                        // TestTime table.
                                        LoadPair(parts, dtTestTime, curIndexSessionInfo);
                                        break;
                                    case "IMPE-FWREV":
                                        LoadImpeFw(parts, dtFwInfo, curIndexSessionInfo);
                                        break;
                                    case "RSS-BIO":
                                        LoadRssBio(parts, mapImpeAdd, dtBoardInfo, curIndexSessionInfo);
                                        break;
                                    case "RSS-WAKE":
                                        LoadRssWake(parts, mapWakeAdd, dtBoardInfo, curIndexSessionInfo);
                                        break;
                                    case "DELTA":
                                        LoadDelta(parts, dtTestTime, curIndexSessionInfo);
                                        break;
                                    case "WAKE-FWREV":
                                        LoadWakeFw(parts, dtFwInfo, curIndexSessionInfo);
                                        break;
                                    case "CWORD":
                                        LoadConstructDate(parts, dtSessionInfo, curIndexSessionInfo);
                                        break;
                                }
                            }
                        }
                        test_row_count++;
                    }
                    sReader.Close();
                    sReader.Dispose();
                    fStream.Close();
                    fStream.Dispose();
                    // Advances only for files that were read, keeping the index equal to the
                    // number of SessionInfo rows.
                    curIndexSessionInfo++;
                }
                else
                {
                    ReportError(logfile + " is EMPTY or not EXIST!");
                }
            }
            // Raised even when no file could be read, in which case the summary tables are empty.
            ExtractionComplete(ds, dsTestInfo, dsDetailTime);
        }

        /// <summary>
        /// Reads the REPORT header by field position: 1 is the product id, 2 the time, 5 the tester
        /// and 6 to 10 the build strings. Fields 3, 4 and any past 10 are ignored. Because the loop
        /// only visits indexes that exist, a short line simply fills fewer columns.
        /// </summary>
        private void LoadReport(string[] dataLine, DataTable dtSessInfo, int curIndexSessionInfo)
        {
            string tmpValue = "";
            for (int i = 1; i < dataLine.Length; i++)
            {
                switch (i)
                {
                    case 1:
                        tmpValue = dataLine[i].Trim();
                        // A non-numeric product id leaves both prod_id and curProdId unchanged; a
                        // number above 255 makes byte.Parse throw OverflowException.
                        if (isUnsigned(tmpValue))
                        {
                            curProdId = byte.Parse(tmpValue);
                            dtSessInfo.Rows[curIndexSessionInfo]["prod_id"] = curProdId;
                        }
                        break;
                    case 2:
                        tmpValue = dataLine[i].Trim().Replace("\"", "");
                        dtSessInfo.Rows[curIndexSessionInfo]["time"] = tmpValue;
                        break;
                    case 5:
                        tmpValue = dataLine[i].Trim().Replace("\"", "");
                        // An empty tester is stored as UNKNOWN, both in the session row and in
                        // curTester for the detail rows.
                        if (tmpValue == "")
                        {
                            dtSessInfo.Rows[curIndexSessionInfo]["tester"] = "UNKNOWN";
                            curTester = "UNKNOWN";
                        }
                        else
                        {
                            dtSessInfo.Rows[curIndexSessionInfo]["tester"] = tmpValue;
                            curTester = tmpValue;
                        }
                        break;
                    case 6:
                        tmpValue = dataLine[i].Trim().Replace("\"", "");
                        dtSessInfo.Rows[curIndexSessionInfo]["build"] = tmpValue;
                        break;
                    case 7:
                        tmpValue = dataLine[i].Trim().Replace("\"", "");
                        dtSessInfo.Rows[curIndexSessionInfo]["axon_sw_build"] = tmpValue;
                        break;
                    case 8:
                        tmpValue = dataLine[i].Trim().Replace("\"", "");
                        dtSessInfo.Rows[curIndexSessionInfo]["bio_hw_build"] = tmpValue;
                        break;
                    case 9:
                        tmpValue = dataLine[i].Trim().Replace("\"", "");
                        dtSessInfo.Rows[curIndexSessionInfo]["imped_hw_build"] = tmpValue;
                        break;
                    case 10:
                        tmpValue = dataLine[i].Trim().Replace("\"", "");
                        dtSessInfo.Rows[curIndexSessionInfo]["mb_hw_build"] = tmpValue;
                        break;
                }
            }
        }

        /// <summary>
        /// Maps BEGIN fields 1 to 4 to single-character flags on the session row, storing only the
        /// first character, or a space when the field is empty. Field 5 goes to MiscInfo's use_1851
        /// as text. Field 1 is only trimmed, while fields 2 to 5 also lose their quotes.
        /// </summary>
        private void LoadTestBegin(string[] dataLine, DataTable dt, DataTable dtMisc, int curIndexSessionInfo)
        {
            string tmpValue = "";
            for (int i = 1; i < dataLine.Length; i++)
            {
                switch (i)
                {
                    case 1:
                        tmpValue = dataLine[i].Trim();
                        if (tmpValue.Length > 0) dt.Rows[curIndexSessionInfo]["t_1851"] = tmpValue[0];
                        else dt.Rows[curIndexSessionInfo]["t_1851"] = ' ';
                        break;
                    case 2:
                        tmpValue = dataLine[i].Trim().Replace("\"", "");
                        if (tmpValue.Length > 0) dt.Rows[curIndexSessionInfo]["t_ds2760"] = tmpValue[0];
                        else dt.Rows[curIndexSessionInfo]["t_ds2760"] = ' ';
                        break;
                    case 3:
                        tmpValue = dataLine[i].Trim().Replace("\"", "");
                        if (tmpValue.Length > 0) dt.Rows[curIndexSessionInfo]["t_stm8"] = tmpValue[0];
                        else dt.Rows[curIndexSessionInfo]["t_stm8"] = ' ';
                        break;
                    case 4:
                        tmpValue = dataLine[i].Trim().Replace("\"", "");
                        if (tmpValue.Length > 0) dt.Rows[curIndexSessionInfo]["t_bq27200"] = tmpValue[0];
                        else dt.Rows[curIndexSessionInfo]["t_bq27200"] = ' ';
                        break;
                    case 5:
                        tmpValue = dataLine[i].Trim().Replace("\"", "");
                        dtMisc.Rows[curIndexSessionInfo]["use_1851"] = tmpValue;
                        break;
                }
            }
        }

        /// <summary>
        /// Handles start events by the kind in field 1: PAIR, IMPE and GAIN each copy
        /// quote-stripped fields into session columns, and other kinds are ignored. Lines with two
        /// fields or fewer are skipped.
        /// </summary>
        private void LoadEventS(string[] dataLine, DataTable dt, int curIndexSessionInfo, ref DataTable dtEachTestInfo)
        {
            string tmpProgName = "";
            if (dataLine.Length > 2)
            {
                tmpProgName = dataLine[1].Trim();
                switch (tmpProgName)
                {
                    case "PAIR": // for PAIR
                        for (int i = 2; i < dataLine.Length; i++)
                        {
                            switch (i)
                            {
                                case 3:
                                    tmpProgName = dataLine[i].Trim().Replace("\"", "");
                                    dt.Rows[curIndexSessionInfo]["prog"] = tmpProgName;
                                    // Only the first PAIR start event of a file chooses the
                                    // program table. Later ones in the same file still overwrite
                                    // prog on the session row but keep the table.
                                    if (dtEachTestInfo == null)
                                    {
                                        // A new program gets a test table in dsTestInfo and an
                                        // empty address map. A known program reuses its table and
                                        // turns on retestFlag, so this file's TEST lines are
                                        // ignored.
                                        if (!mapTestToDataTable.ContainsKey(tmpProgName))
                                        {
                                            // The detail-table key follows the program named by
                                            // the first PAIR event of each file.
                                            curKeyDetailTime = tmpProgName;
                                            dtEachTestInfo = CreateTestInfo(tmpProgName);
                                            dsTestInfo.Tables.Add(dtEachTestInfo);
                                            mapTestToDataTable.Add(tmpProgName, dsTestInfo.Tables.Count);
                                            mapDetailedTime.Add(tmpProgName, new Dictionary<uint, KeyValuePair<string, int>>());
                                        }
                                        else
                                        {
                                            dtEachTestInfo = dsTestInfo.Tables[tmpProgName];
                                            curKeyDetailTime = tmpProgName;
                                            retestFlag = true;
                                        }
                                    }
                                    break;
                                case 4:
                                    // can be an empty value
                                    tmpProgName = dataLine[i].Trim().Replace("\"", "");
                                    dt.Rows[curIndexSessionInfo]["pair_color"] = tmpProgName;
                                    break;
                            }
                        }
                        break;
                    case "IMPE": // for IMPE
                        // IMPE events fill impe_prog, impe_color and patterns from fields 2, 3 and
                        // 4.
                        for (int i = 2; i < dataLine.Length; i++)
                        {
                            switch (i)
                            {
                                case 2:
                                    tmpProgName = dataLine[i].Trim().Replace("\"", "");
                                    dt.Rows[curIndexSessionInfo]["impe_prog"] = tmpProgName;
                                    break;
                                case 3:
                                    // can be an empty value
                                    tmpProgName = dataLine[i].Trim().Replace("\"", "");
                                    dt.Rows[curIndexSessionInfo]["impe_color"] = tmpProgName;
                                    break;
                                case 4:
                                    // can be an empty value
                                    tmpProgName = dataLine[i].Trim().Replace("\"", "");
                                    dt.Rows[curIndexSessionInfo]["patterns"] = tmpProgName;
                                    break;
                            }
                        }
                        break;
                    case "GAIN": // for GAIN
                        // GAIN events fill gain_prog, gain_color and unity_gain from fields 2, 3
                        // and 5; field 4 is skipped.
                        for (int i = 2; i < dataLine.Length; i++)
                        {
                            switch (i)
                            {
                                case 2:
                                    tmpProgName = dataLine[i].Trim().Replace("\"", "");
                                    dt.Rows[curIndexSessionInfo]["gain_prog"] = tmpProgName;
                                    break;
                                case 3:
                                    // can be an empty value
                                    tmpProgName = dataLine[i].Trim().Replace("\"", "");
                                    dt.Rows[curIndexSessionInfo]["gain_color"] = tmpProgName;
                                    break;
                                case 5:
                                    // can be an empty value
                                    tmpProgName = dataLine[i].Trim().Replace("\"", "");
                                    dt.Rows[curIndexSessionInfo]["unity_gain"] = tmpProgName;
                                    break;
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Turns a TEST line into a row of the current program's test table and records its address
        /// in mapDetailedTime. Field 1 is the address, 3 the 1k impedance, 4 the 100k impedance, 5
        /// the spec text and 6 the pattern name; field 2 is ignored. Lines with fewer than 7
        /// fields, or with an address GetBCD4 cannot read, are skipped. The table passed in is the
        /// one chosen by this file's PAIR start event.
        /// </summary>
        private void LoadTest(string[] dataLine, DataTable dt)
        {
            if (dataLine.Length < 7)
            {
                return;
            }

            string tmpImped = dataLine[1].Trim();
            string tmpPatName = dataLine[6].Trim().Replace("\"", "");
            string tmpImp1kValue = dataLine[3].Trim();
            string tmpImp100kValue = dataLine[4].Trim();
            string tmpNotSpec = dataLine[5].Trim().Replace("\"", "");
            uint? tmpImpedValue = GetBCD4(tmpImped);
            if (tmpImpedValue != null)
            {
                DataRow dataRow = dt.NewRow();
                dataRow["test_row"] = dt.Rows.Count;
                dataRow["test_addr"] = tmpImpedValue.Value;
                dataRow["pat_name"] = tmpPatName;
                dataRow["color"] = 'P';
                // Values are parsed with the invariant culture, so the decimal separator is always
                // a dot. Values at or beyond ±3e38 are dropped because a float tops out near
                // 3.4e38, which leaves the column null.
                if (isFloat(tmpImp1kValue))
                {
                    double val = double.Parse(tmpImp1kValue, CultureInfo.InvariantCulture);
                    if (val < 3e+38 && val > -3e+38)
                        dataRow["imp_1k"] = (float)val;
                }
                if (isFloat(tmpImp100kValue))
                {
                    double val = double.Parse(tmpImp100kValue, CultureInfo.InvariantCulture);
                    if (val < 3e+38 && val > -3e+38)
                        dataRow["imp_100k"] = (float)val;
                }
                dataRow["not_spec"] = tmpNotSpec;
                // Recorded before the row is added, so the stored index, dt.Rows.Count, equals
                // this row's test_row. A repeated address under the same program makes
                // Dictionary.Add throw ArgumentException.
                mapDetailedTime[curKeyDetailTime].Add(tmpImpedValue.Value, new KeyValuePair<string, int>(tmpPatName, dt.Rows.Count));
                dt.Rows.Add(dataRow);
            }
        }

        /// <summary>
        /// Stores one timing value from a DETAILTIME line into the open detail row. Field 1 is the
        /// address in GetBCD4 form and must be in the current program's map; field 4 is the value.
        /// The column written is CH- plus the TEST row index from the map: address 12.5 decodes to
        /// 120005, and if that was TEST row 3 the value goes to CH-3.
        /// </summary>
        private void LoadTestDetailTimeInfo(string[] dataLine, DataRow dr)
        {
            if (dataLine.Length < 5)
            {
                return;
            }

            string tmpPhase = dataLine[1].Trim();
            string tmpDelta = dataLine[4].Trim();

            uint? tmpPhaseValue = GetBCD4(tmpPhase);
            if (tmpPhaseValue != null && mapDetailedTime[curKeyDetailTime].ContainsKey(tmpPhaseValue.Value) && isFloat(tmpDelta))
            {
                try
                {
                    double val = double.Parse(tmpDelta, CultureInfo.InvariantCulture);
                    if (val < 3.2e+38 && val > -3.2e+38)
                    {
                        float fval = (float)val;
                        dr["CH-" + mapDetailedTime[curKeyDetailTime][tmpPhaseValue.Value].Value.ToString()] = fval;
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Fills the open detail row from an END line and returns the END time. Field 1 is color2,
        /// 2 the end time, 3 uid, 4 the stop flag (first character), 5 and 6 signed values, 7 done
        /// and 8 fixt. Numeric fields that fail their pattern check are left unset. The time
        /// defaults to DateTime.Now when the line has fewer than three fields.
        /// </summary>
        private DateTime LoadTestEnd(string[] dataLine, DataRow dr)
        {
            string tmpValue = "";
            DateTime endTime = DateTime.Now;
            for (int i = 1; i < dataLine.Length; i++)
            {
                switch (i)
                {
                    case 1:
                        tmpValue = dataLine[i].Trim();
                        if (isUnsigned(tmpValue))
                        {
                            dr["color2"] = byte.Parse(tmpValue);
                        }
                        break;
                    case 2:
                        tmpValue = dataLine[i].Trim().Replace("\"", "");
                        // DateTime.Parse uses the current culture and throws FormatException on
                        // text it cannot read, which ends the whole Load.
                        endTime = DateTime.Parse(tmpValue);
                        break;
                    case 3:
                        tmpValue = dataLine[i].Trim().Replace("\"", "");
                        dr["uid"] = tmpValue;
                        break;
                    case 4:
                        tmpValue = dataLine[i].Trim().Replace("\"", "");
                        // An empty stop field leaves stop unset.
                        if (tmpValue.Length > 0) dr["stop"] = tmpValue[0];
                        break;
                    case 5:
                        tmpValue = dataLine[i].Trim().Replace("\"", "");
                        if (isSigned(tmpValue)) dr["unknown"] = short.Parse(tmpValue);
                        break;
                    case 6:
                        tmpValue = dataLine[i].Trim().Replace("\"", "");
                        if (isSigned(tmpValue)) dr["unknown55"] = short.Parse(tmpValue);
                        break;
                    case 7:
                        tmpValue = dataLine[i].Trim().Replace("\"", "");
                        if (isUnsigned(tmpValue)) dr["done"] = ushort.Parse(tmpValue);
                        break;
                    case 8:
                        tmpValue = dataLine[i].Trim().Replace("\"", "");
                        if (isSigned(tmpValue)) dr["fixt"] = ushort.Parse(tmpValue);
                        break;
                }
            }

            return endTime;
        }

        /// <summary>
        /// Registers a bio address from an IMPE-BIO line: field 1 is the address, 2 the pattern id
        /// (first character), 3 the channel and 4 the sensor name. The line is skipped unless the
        /// address and channel are unsigned integers. Rows get 255 in prodid and color2 and unit
        /// type S, unlike RSS rows, which carry curProdId and a color2 value from the line.
        /// </summary>
        private void LoadImpeBio(string[] dataLine, Dictionary<ushort, KeyValuePair<string, char>> mapImpeAdd, DataTable dt, int curIndexSessionInfo)
        {
            if (dataLine.Length < 5)
            {
                return;
            }

            string tmpImped = dataLine[1].Trim();
            string tmpChanVal = dataLine[3].Trim();
            string tmpSensorName = dataLine[4].Trim().Replace("\"", "");
            string tmpPattId = dataLine[2].Trim().Replace("\"", "");
            if (isUnsigned(tmpImped) && isUnsigned(tmpChanVal))
            {
                ushort tmpImpedValue = ushort.Parse(tmpImped);
                uint tmpChanValValue = uint.Parse(tmpChanVal);
                // This entry lets later RSS-BIO lines of the same file copy the sensor name and
                // pattern id. A repeated address throws ArgumentException, an empty pattern field
                // makes tmpPattId[0] throw IndexOutOfRangeException, and an address above 65535
                // makes ushort.Parse throw.
                mapImpeAdd.Add(tmpImpedValue, new KeyValuePair<string, char>(tmpSensorName, tmpPattId[0]));
                DataRow drCur = dt.NewRow();
                drCur["test_row"] = dt.Rows.Count;
                drCur["sess"] = curIndexSessionInfo;
                drCur["prodid"] = 255;
                drCur["color2"] = 255;
                drCur["unit_type"] = 'S';
                drCur["imp_addr"] = tmpImpedValue;
                drCur["imp_sensor_name"] = tmpSensorName;
                drCur["imp_patt_id"] = tmpPattId[0];
                drCur["imp_ch"] = tmpChanValValue;
                dt.Rows.Add(drCur);
            }
        }

        /// <summary>
        /// Works like LoadImpeBio for wake addresses, with unit type H and entries going to
        /// mapWakeAdd.
        /// </summary>
        private void LoadImpeWake(string[] dataLine, Dictionary<ushort, KeyValuePair<string, char>> mapWakeAdd, DataTable dt, int curIndexSessionInfo)
        {
            if (dataLine.Length < 5)
            {
                return;
            }

            string tmpWake = dataLine[1].Trim();
            string tmpPattId = dataLine[2].Trim().Replace("\"", "");
            string tmpChanVal = dataLine[3].Trim();
            string tmpSensorName = dataLine[4].Trim().Replace("\"", "");
            if (isUnsigned(tmpWake) && isUnsigned(tmpChanVal))
            {
                ushort tmpWakeValue = ushort.Parse(tmpWake);
                uint tmpChanValValue = uint.Parse(tmpChanVal);
                mapWakeAdd.Add(tmpWakeValue, new KeyValuePair<string, char>(tmpSensorName, tmpPattId[0]));
                DataRow drCur = dt.NewRow();
                drCur["test_row"] = dt.Rows.Count;
                drCur["sess"] = curIndexSessionInfo;
                drCur["prodid"] = 255;
                drCur["color2"] = 255;
                drCur["unit_type"] = 'H';
                drCur["imp_addr"] = tmpWakeValue;
                drCur["imp_sensor_name"] = tmpSensorName;
                drCur["imp_patt_id"] = tmpPattId[0];
                drCur["imp_ch"] = tmpChanValValue;
                dt.Rows.Add(drCur);
            }
        }

        /// <summary>
        /// Adds an RSS-BIO row: field 1 goes to color2 as a byte, field 2 is the address and field
        /// 3 the channel. Fields 1 and 2 must be unsigned integers; field 3 is parsed without a
        /// check, so non-digit text there throws FormatException. The sensor name and pattern id
        /// are filled only if an IMPE-BIO line earlier in the same file registered the address;
        /// otherwise they stay null.
        /// </summary>
        private void LoadRssBio(string[] dataLine, Dictionary<ushort, KeyValuePair<string, char>> mapImpeAdd, DataTable dt, int curIndexSessionInfo)
        {
            if (dataLine.Length < 4)
            {
                return;
            }

            string tmpBioAdd = dataLine[1].Trim();
            string tmpAddr = dataLine[2].Trim();
            string tmpChanVal = dataLine[3].Trim();
            if (isUnsigned(tmpBioAdd) && isUnsigned(tmpAddr))
            {
                ushort tmpAddrValue = ushort.Parse(tmpAddr);
                DataRow drCur = dt.NewRow();
                drCur["test_row"] = dt.Rows.Count;
                drCur["sess"] = curIndexSessionInfo;
                drCur["imp_addr"] = tmpAddrValue;
                drCur["prodid"] = curProdId;
                drCur["color2"] = byte.Parse(tmpBioAdd);
                drCur["unit_type"] = 'S';
                drCur["imp_ch"] = uint.Parse(tmpChanVal);

                if (mapImpeAdd.ContainsKey(tmpAddrValue))
                {
                    drCur["imp_sensor_name"] = mapImpeAdd[tmpAddrValue].Key;
                    drCur["imp_patt_id"] = mapImpeAdd[tmpAddrValue].Value;
                }

                dt.Rows.Add(drCur);
            }
        }

        /// <summary>
        /// Works like LoadRssBio for wake addresses, using mapWakeAdd and unit type H.
        /// </summary>
        private void LoadRssWake(string[] dataLine, Dictionary<ushort, KeyValuePair<string, char>> mapWakeAdd, DataTable dt, int curIndexSessionInfo)
        {
            if (dataLine.Length < 4)
            {
                return;
            }

            string tmpWakeAdd = dataLine[1].Trim();
            string tmpAddr = dataLine[2].Trim();
            string tmpChanVal = dataLine[3].Trim();
            if (isUnsigned(tmpWakeAdd) && isUnsigned(tmpAddr))
            {
                ushort tmpAddrValue = ushort.Parse(tmpAddr);
                DataRow drCur = dt.NewRow();
                drCur["test_row"] = dt.Rows.Count;
                drCur["sess"] = curIndexSessionInfo;
                drCur["imp_addr"] = tmpAddrValue;
                drCur["prodid"] = curProdId;
                drCur["color2"] = byte.Parse(tmpWakeAdd);
                drCur["unit_type"] = 'H';
                drCur["imp_ch"] = uint.Parse(tmpChanVal);

                if (mapWakeAdd.ContainsKey(tmpAddrValue))
                {
                    drCur["imp_sensor_name"] = mapWakeAdd[tmpAddrValue].Key;
                    drCur["imp_patt_id"] = mapWakeAdd[tmpAddrValue].Value;
                }

                dt.Rows.Add(drCur);
            }
        }

        /// <summary>
        /// Adds a TestTime row from a PAIR line: field 1 is the address read by GetBCD4, 2 the
        /// pattern name, 3 the channel and 4 the RSSI. Channel and RSSI stay null when they are not
        /// unsigned integers, and an unreadable address skips the line. prodid and color2 get 255
        /// here, while DELTA rows carry curProdId and a color2 value from the line.
        /// </summary>
        private void LoadPair(string[] dataLine, DataTable dt, int curIndexSessionInfo)
        {
            if (dataLine.Length < 5)
            {
                return;
            }

            string tmpAddr = dataLine[1].Trim();
            string tmpPatName = dataLine[2].Trim().Replace("\"", "");
            string tmpChanVal = dataLine[3].Trim();
            string tmpRssiVal = dataLine[4].Trim();
            uint? tmpAddrValue = GetBCD4(tmpAddr);
            if (tmpAddrValue != null)
            {
                DataRow drCur = dt.NewRow();
                drCur["test_row"] = dt.Rows.Count;
                drCur["sess"] = curIndexSessionInfo;
                drCur["prodid"] = 255;
                drCur["color2"] = 255;
                drCur["test_addr"] = tmpAddrValue.Value;
                if (isUnsigned(tmpChanVal)) drCur["channel"] = uint.Parse(tmpChanVal);
                if (isUnsigned(tmpRssiVal)) drCur["dev_rssi"] = uint.Parse(tmpRssiVal);
                drCur["color"] = 'P';
                drCur["pat_name"] = tmpPatName;
                dt.Rows.Add(drCur);
            }
        }

        /// <summary>
        /// Adds a TestTime row from a DELTA line: field 1 is color2, 2 the address, 3 the channel
        /// and 4 the RSSI. The line has no pattern name, so it is taken from the current program's
        /// address map.
        /// </summary>
        private void LoadDelta(string[] dataLine, DataTable dt, int curIndexSessionInfo)
        {
            if (dataLine.Length < 5)
            {
                return;
            }

            string tmpColor = dataLine[1].Trim();
            string tmpAddr = dataLine[2].Trim();
            string tmpChanVal = dataLine[3].Trim();
            string tmpRssiVal = dataLine[4].Trim();
            uint? tmpAddrValue = GetBCD4(tmpAddr);
            if (isUnsigned(tmpColor) && tmpAddrValue != null)
            {
                DataRow drCur = dt.NewRow();
                drCur["test_row"] = dt.Rows.Count;
                drCur["sess"] = curIndexSessionInfo;
                drCur["prodid"] = curProdId;
                drCur["color2"] = byte.Parse(tmpColor);
                drCur["test_addr"] = tmpAddrValue.Value;
                if (isUnsigned(tmpChanVal)) drCur["channel"] = uint.Parse(tmpChanVal);
                if (isUnsigned(tmpRssiVal)) drCur["dev_rssi"] = uint.Parse(tmpRssiVal);
                // The lookup uses curKeyDetailTime, so a DELTA line before any PAIR start event in
                // the run finds no map for the key "" and leaves pat_name unset.
                if (mapDetailedTime.ContainsKey(curKeyDetailTime) && mapDetailedTime[curKeyDetailTime].ContainsKey(tmpAddrValue.Value))
                {
                    drCur["pat_name"] = mapDetailedTime[curKeyDetailTime][tmpAddrValue.Value].Key;
                }
                drCur["color"] = 'P';
                dt.Rows.Add(drCur);
            }
        }

        /// <summary>
        /// Adds an FwInfo row from an IMPE-FWREV line, with a required fw_imp from field 1 and an
        /// optional fw_wake from field 2; prodid and color2 are set to 255.
        /// </summary>
        private void LoadImpeFw(string[] dataLine, DataTable dt, int curIndexSessionInfo)
        {
            if (dataLine.Length < 3)
            {
                return;
            }

            string tmpFwImp = dataLine[1].Trim();
            string tmpFwWake = dataLine[2].Trim();
            if (isUnsigned(tmpFwImp))
            {
                DataRow drCur = dt.NewRow();
                drCur["test_row"] = dt.Rows.Count;
                drCur["sess"] = curIndexSessionInfo;
                drCur["prodid"] = 255;
                drCur["color2"] = 255;
                drCur["fw_imp"] = uint.Parse(tmpFwImp);
                if (isUnsigned(tmpFwWake)) drCur["fw_wake"] = uint.Parse(tmpFwWake);
                dt.Rows.Add(drCur);
            }
        }

        /// <summary>
        /// Adds an FwInfo row from a WAKE-FWREV line: field 1 is color2, 2 is fw_imp and 3 is
        /// fw_wake, with prodid taken from curProdId. The line is skipped unless fields 1 and 2 are
        /// unsigned integers.
        /// </summary>
        private void LoadWakeFw(string[] dataLine, DataTable dt, int curIndexSessionInfo)
        {
            if (dataLine.Length < 4)
            {
                return;
            }

            string tmpColor = dataLine[1].Trim();
            string tmpFwImp = dataLine[2].Trim();
            string tmpFwWake = dataLine[3].Trim();
            if (isUnsigned(tmpFwImp) && isUnsigned(tmpColor))
            {
                DataRow drCur = dt.NewRow();
                drCur["test_row"] = dt.Rows.Count;
                drCur["sess"] = curIndexSessionInfo;
                drCur["prodid"] = curProdId;
                drCur["color2"] = ushort.Parse(tmpColor);
                if (isUnsigned(tmpFwImp)) drCur["fw_imp"] = uint.Parse(tmpFwImp);
                if (isUnsigned(tmpFwWake)) drCur["fw_wake"] = uint.Parse(tmpFwWake);
                dt.Rows.Add(drCur);
            }
        }

        /// <summary>
        /// Stores field 2 of a CWORD line as the session's construct_date, ignoring field 1.
        /// DateTime.Parse uses the current culture and throws on text it cannot read.
        /// </summary>
        private void LoadConstructDate(string[] dataLine, DataTable dt, int curIndexSessionInfo)
        {
            if (dataLine.Length < 3)
            {
                return;
            }

            string tmpDate = dataLine[2].Trim().Replace("\"", "");
            dt.Rows[curIndexSessionInfo]["construct_date"] = DateTime.Parse(tmpDate);
        }

        /// <summary>
        /// True only for one or more digits with no sign, space or separator: "42" passes, while
        /// "+42", "4.2" and "" fail. Callers then parse with a fixed-size type, which can still
        /// overflow.
        /// </summary>
        private bool isUnsigned(string s_str)
        {
            return Regex.IsMatch(s_str, @"^\d+$");
        }

        /// <summary>
        /// Like isUnsigned but allows one leading sign: "-7" and "+7" pass, "--7" fails.
        /// </summary>
        private bool isSigned(string s_str)
        {
            return Regex.IsMatch(s_str, @"^[-+]?\d+$");
        }

        /// <summary>
        /// Accepts an optional sign, optional leading digits, an optional dot, at least one digit
        /// after it, and an optional exponent. "3", ".5" and "-1.25e3" pass; "1.", "e5" and ""
        /// fail. Callers then read the text with double.Parse and the invariant culture.
        /// </summary>
        private bool isFloat(string s_str)
        {
            return Regex.IsMatch(s_str, @"^[-+]?\d*\.?\d+([eE][-+]?\d+)?$");
        }

        /// <summary>
        /// Turns an address written as whole.fraction into one integer by left-padding the fraction
        /// to four digits and joining the parts: "12.5" becomes 120005, "3.1234" becomes 31234, and
        /// "7" stays 7. Returns null when the joined text is not all digits; a value above
        /// uint.MaxValue makes uint.Parse throw OverflowException. Only the first two dot-separated
        /// parts are joined, so "1.2.3" gives 10002, and a fraction longer than four digits is
        /// joined unpadded.
        /// </summary>
        private uint? GetBCD4(string s_str)
        {
            uint? result = null;
            string[] parts = s_str.Split('.');
            if (parts.Length > 1)
            {
                parts[1] = parts[1].PadLeft(4, '0');
                s_str = parts[0] + parts[1];
            }
            if (isUnsigned(s_str))
                result = uint.Parse(s_str);
            return result;
        }

        /// <summary>
        /// Schema for one row per session. sess is the primary key, so a second row with the same
        /// index throws ConstraintException. New rows leave every column null except unknown20,
        /// which defaults to "--".
        /// </summary>
        private DataTable CreateSessionInfo()
        {
            DataTable dt = new DataTable("SessionInfo");
            dt.Columns.Add("sess", typeof(int));
            dt.Columns.Add("tester", typeof(string));
            dt.Columns.Add("unknown1", typeof(DateTime));
            dt.Columns.Add("test_start", typeof(DateTime));
            dt.Columns.Add("prod_id", typeof(byte));
            dt.Columns.Add("t_1851", typeof(char));
            dt.Columns.Add("t_ds2760", typeof(char));
            dt.Columns.Add("t_stm8", typeof(char));
            dt.Columns.Add("unknown2", typeof(ushort));
            dt.Columns.Add("t_bq27200", typeof(char));
            dt.Columns.Add("gain_prog", typeof(string));
            dt.Columns.Add("bio_hw_build", typeof(string));
            dt.Columns.Add("time", typeof(string));
            dt.Columns.Add("prog", typeof(string));
            dt.Columns.Add("pair_color", typeof(string));
            dt.Columns.Add("build", typeof(string));
            dt.Columns.Add("axon_sw_build", typeof(string));
            dt.Columns.Add("imped_hw_build", typeof(string));
            dt.Columns.Add("mb_hw_build", typeof(string));
            dt.Columns.Add("use_ds2760", typeof(string));
            dt.Columns.Add("use_stm8", typeof(string));
            dt.Columns.Add("use_bq27200", typeof(string));
            dt.Columns.Add("impe_prog", typeof(string));
            dt.Columns.Add("b_gas_verify_sumchk", typeof(string));
            dt.Columns.Add("gain_color", typeof(string));
            dt.Columns.Add("unity_gain", typeof(string));
            dt.Columns.Add("cbyte", typeof(string));
            dt.Columns.Add("unknown3", typeof(string));
            dt.Columns.Add("unknown4", typeof(string));
            dt.Columns.Add("unknown5", typeof(string));
            dt.Columns.Add("impe_color", typeof(string));
            dt.Columns.Add("patterns", typeof(string));
            dt.Columns.Add("unknown6", typeof(string));
            dt.Columns.Add("unknown7", typeof(string));
            dt.Columns.Add("unknown8", typeof(string));
            dt.Columns.Add("unknown9", typeof(string));
            dt.Columns.Add("unknown10", typeof(string));
            dt.Columns.Add("unknown11", typeof(string));
            dt.Columns.Add("unknown12", typeof(string));
            dt.Columns.Add("construct_date", typeof(DateTime));
            dt.Columns.Add("unknown13", typeof(string));
            dt.Columns.Add("unknown14", typeof(string));
            dt.Columns.Add("unknown15", typeof(string));
            dt.Columns.Add("unknown16", typeof(string));
            dt.Columns.Add("filename", typeof(string));
            dt.Columns.Add("testfile", typeof(string));
            dt.Columns.Add("ave_gain_wake", typeof(float));
            dt.Columns.Add("ave_gain_bio", typeof(float));
            dt.Columns.Add("unknown17", typeof(DateTime));
            dt.Columns.Add("unknown18", typeof(int));
            dt.Columns.Add("unknown19", typeof(int));
            dt.Columns.Add("unknown20", typeof(string));
            dt.Columns["unknown20"].DefaultValue = "--";
            dt.Columns.Add("unknown21", typeof(string));
            dt.PrimaryKey = new DataColumn[] { dt.Columns["sess"] };
            return dt;
        }

        /// <summary>
        /// One row per session, added in step with SessionInfo. Only sess and use_1851 are filled
        /// here, and the table has no primary key.
        /// </summary>
        private DataTable CreateMiscInfo()
        {
            DataTable dt = new DataTable("MiscInfo");
            dt.Columns.Add("sess", typeof(int));
            dt.Columns.Add("prodid", typeof(byte));
            dt.Columns.Add("unknown22", typeof(byte));
            dt.Columns.Add("unknown23", typeof(byte));
            dt.Columns.Add("color2", typeof(string));
            dt.Columns.Add("unknown24", typeof(string));
            dt.Columns.Add("unknown25", typeof(string));
            dt.Columns.Add("unknown26", typeof(string));
            dt.Columns.Add("unknown27", typeof(string));
            dt.Columns.Add("unknown28", typeof(string));
            dt.Columns.Add("unknown29", typeof(string));
            dt.Columns.Add("unknown30", typeof(string));
            dt.Columns.Add("use_1851", typeof(string));
            dt.Columns.Add("unknown31", typeof(string));
            dt.Columns.Add("unknown32", typeof(string));
            dt.Columns.Add("unknown33", typeof(string));
            dt.Columns.Add("unknown34", typeof(string));
            dt.Columns.Add("unknown35", typeof(string));
            dt.Columns.Add("unknown36", typeof(string));
            dt.Columns.Add("unknown37", typeof(string));
            dt.Columns.Add("unknown38", typeof(string));
            return dt;
        }

        /// <summary>
        /// Shared by all sessions for IMPE and RSS rows. test_row, the row count at insert time, is
        /// the primary key, and sess tells the files apart; unit_type is S for bio rows and H for
        /// wake rows.
        /// </summary>
        private DataTable CreateProductionBoardInfo()
        {
            DataTable dt = new DataTable("ProductionBoardInfo");
            dt.Columns.Add("test_row", typeof(int));
            dt.Columns.Add("sess", typeof(int));
            dt.Columns.Add("start", typeof(string));
            dt.Columns.Add("prodid", typeof(byte));
            dt.Columns.Add("color2", typeof(byte));
            dt.Columns.Add("imp_addr", typeof(ushort));
            dt.Columns.Add("unit_type", typeof(char));
            dt.Columns.Add("imp_ch", typeof(uint));
            dt.Columns.Add("imp_patt_id", typeof(char));
            dt.Columns.Add("imp_sensor_name", typeof(string));
            dt.PrimaryKey = new DataColumn[] { dt.Columns["test_row"] };
            return dt;
        }

        /// <summary>
        /// Holds IMPE-FWREV and WAKE-FWREV rows from all sessions, keyed by test_row.
        /// </summary>
        private DataTable CreateFwInfo()
        {
            DataTable dt = new DataTable("FwInfo");
            dt.Columns.Add("test_row", typeof(int));
            dt.Columns.Add("sess", typeof(int));
            dt.Columns.Add("start", typeof(int));
            dt.Columns.Add("prodid", typeof(byte));
            dt.Columns.Add("color2", typeof(byte));
            dt.Columns.Add("fw_imp", typeof(uint));
            dt.Columns.Add("unknown39", typeof(uint));
            dt.Columns.Add("unknown40", typeof(uint));
            dt.Columns.Add("fw_wake", typeof(uint));
            dt.Columns.Add("unknown41", typeof(uint));
            dt.PrimaryKey = new DataColumn[] { dt.Columns["test_row"] };
            return dt;
        }

        /// <summary>
        /// Holds PAIR and DELTA rows from all sessions, keyed by test_row; LoadPair and LoadDelta
        /// both set color to P.
        /// </summary>
        private DataTable CreateTestTimeInfo()
        {
            DataTable dt = new DataTable("TestTime");
            dt.Columns.Add("test_row", typeof(int));
            dt.Columns.Add("sess", typeof(int));
            dt.Columns.Add("start", typeof(int));
            dt.Columns.Add("prodid", typeof(byte));
            dt.Columns.Add("color2", typeof(byte));
            dt.Columns.Add("test_addr", typeof(uint));
            dt.Columns.Add("color", typeof(char));
            dt.Columns.Add("channel", typeof(uint));
            dt.Columns.Add("dev_rssi", typeof(uint));
            dt.Columns.Add("unknown42", typeof(uint));
            dt.Columns.Add("pat_name", typeof(string));
            dt.Columns.Add("unknown43", typeof(string));
            dt.Columns.Add("unknown44", typeof(string));
            dt.Columns.Add("unknown45", typeof(byte));
            dt.Columns.Add("unknown46", typeof(float));
            dt.Columns.Add("unknown47", typeof(float));
            dt.Columns.Add("unknown48", typeof(float));
            dt.Columns.Add("unknown49", typeof(float));
            dt.Columns.Add("unknown50", typeof(float));
            dt.PrimaryKey = new DataColumn[] { dt.Columns["test_row"] };
            return dt;
        }

        /// <summary>
        /// Builds one table per program in dsTestInfo, named after the program. LoadTest fills
        /// test_addr, pat_name, color, imp_1k, imp_100k and not_spec. There is no sess column, and
        /// retest files skip TEST lines, so only the first file that runs a program adds rows here.
        /// </summary>
        public DataTable CreateTestInfo(string ProgName)
        {
            DataTable dt = new DataTable(ProgName);
            dt.Columns.Add("test_row", typeof(int));
            dt.Columns.Add("test_addr", typeof(uint));
            dt.Columns.Add("pat_name", typeof(string));
            dt.Columns.Add("unknown51", typeof(string));
            dt.Columns.Add("color", typeof(char));
            dt.Columns.Add("unknown52", typeof(int));
            dt.Columns.Add("unknown53", typeof(int));
            dt.Columns.Add("unknown54", typeof(int));
            dt.Columns.Add("imp_100k", typeof(float));
            dt.Columns.Add("imp_1k", typeof(float));
            dt.Columns.Add("not_spec", typeof(string));
            dt.Columns.Add("limit_highTestLow", typeof(float));
            dt.Columns.Add("limit_lowTestHigh", typeof(float));
            dt.PrimaryKey = new DataColumn[] { dt.Columns["test_row"] };
            return dt;
        }

        /// <summary>
        /// Builds the detail-time table for one program: one row per test of any session, with
        /// fixed columns filled at END and one float column named CH- plus each index in
        /// channelList. test_row is the primary key, and the channel set is fixed when the table is
        /// created.
        /// </summary>
        private DataTable CreateEachTestDetailTimeInfo(string name, List<int> channelList)
        {
            DataTable dt = new DataTable(name);
            dt.Columns.Add("test_row", typeof(int));
            dt.Columns.Add("sess", typeof(int));
            dt.Columns.Add("test_idx", typeof(int));
            dt.Columns.Add("tester", typeof(string));
            dt.Columns.Add("start", typeof(string));
            dt.Columns.Add("uid", typeof(uint));
            dt.Columns.Add("prodid", typeof(byte));
            dt.Columns.Add("color2", typeof(byte));
            dt.Columns.Add("unknown", typeof(short));
            dt.Columns.Add("unknown55", typeof(short));
            dt.Columns.Add("fixt", typeof(ushort));
            dt.Columns.Add("done", typeof(ushort));
            dt.Columns.Add("stop", typeof(char));
            dt.Columns.Add("test_delta", typeof(UInt32));
            dt.Columns.Add("test_result", typeof(string));
            dt.Columns.Add("unknown56", typeof(string));
            dt.Columns["tester"].AllowDBNull = true;
            foreach (int ch in channelList)
            {
                dt.Columns.Add("CH-" + ch.ToString(), typeof(float));
            }
            dt.PrimaryKey = new DataColumn[] { dt.Columns["test_row"] };
            return dt;
        }
    }
}
