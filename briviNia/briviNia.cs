/*
 * Reads a list of CSV test-result files line by line into ADO.NET DataTables, then passes three
 * DataSets to subscribers through an event. Load resets its state, builds the file-level tables,
 * and then walks each existing file through a three-state block machine. Header key:value lines
 * fill FileInfo and WaferInfo. "#WBinSummary" lines in the summary block become bin-name rows.
 * After the "SBIN_NUM" line, four description lines build a per-program column map and test-info
 * rows, and every later line becomes a measurement row. Measurement and test-info tables are keyed
 * by program name, so files sharing a name append to the same tables. Per-site bin counts are
 * written after each file, and progress, errors and completion are raised as events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.IO;
using System.Data;
using System.Globalization;

namespace Dalderen
{
    /// <summary>
    /// Keeps everything for one Load run in instance fields: the three DataSets, the column map and
    /// the per-file header state. A run's results stay in those DataSets until the next Load
    /// replaces them.
    /// </summary>
    public class briviNia
    {
        /// <summary>
        /// Raised once per stored measurement row with the current file's read position as a whole
        /// percent, so it climbs from 0 to 100 again for each file.
        /// </summary>
        public event ProgressChangedEventHandler ProgressChanged;

        /// <summary>
        /// Sets only the display texts. FileExtFilter uses the "description|pattern" file-dialog
        /// filter format. FileNameList is left null, so it must be assigned before Load, whose
        /// foreach would otherwise throw.
        /// </summary>
        public briviNia()
        {
            Title = "CSV로더";
            Desc = "CSV파일을 Load하기 위한 라이브러리입니다.";
            FileExtFilter = "csv 파일(*.csv)|*.csv";
        }

        /// <summary>
        /// Raised at most once, at the end of Load, with the summary set, the test-info set and the
        /// measurement set, in that order.
        /// </summary>
        public event ExtractionCompleteEventHandler ExtractionComplete;
        /// <summary>
        /// Receives a readable message. It is raised for an entry that is empty or not on disk, and
        /// for a file whose first header line has no '^' version mark.
        /// </summary>
        public event ErrorHappendEventHandler ReportError;

        // 파일  추출 범위
        private Dictionary<string, int> _extractScope = new Dictionary<string, int>();

        // 컬럼맵
        private Dictionary<string, Dictionary<int, string>> _luColName = new Dictionary<string, Dictionary<int, string>>();

        // SQL화일
        private DataSet _dsSql = new DataSet();

        // KSQL화일 (테스트 정보)
        private DataSet _dsKSql = new DataSet();
        
        // ISQL화일 (측정값)
        private DataSet _dsISql = new DataSet();

        /// <summary>
        /// Index of the file being parsed. It advances only for files that exist, so it always
        /// equals the position of that file's row in FileInfo and WaferInfo, which both gain
        /// exactly one row per such file.
        /// </summary>
        private int _fileIndex = 0;
        /// <summary>
        /// Current program name. It names the measurement table, the test-info table and the
        /// column-map entry that data lines are written through, so it must be set (at SESSION or
        /// SET_UP_ID) before the data block starts.
        /// </summary>
        private string _mainProgName = "";
        /// <summary>
        /// File name without extension from the PROGRAM_FILE line. It is only consulted when the
        /// SESSION line sets the program name, so PROGRAM_FILE has to appear before SESSION to take
        /// effect.
        /// </summary>
        private string _progFileName = "";
        /// <summary>
        /// Set from the version line (1 for CP, 2 for EDS, else 0) and written as HEAD_NUM in the
        /// per-site bin summary rows.
        /// </summary>
        private byte _ispKind = 0; // 0:unknown, 1:1st, 2:2nd
        /// <summary>
        /// Sub-program name stamped on every measurement row of the current file, so rows from
        /// different files in a shared table can be told apart.
        /// </summary>
        private string _subProgName = "";
        private string _ispDate = "";
        /// <summary>
        /// True when the current program name was already in the column map. When it is set, the
        /// FAIL line does not rebuild columns, and data lines reuse the existing map.
        /// </summary>
        private bool _nameDuplicate = false;
        /// <summary>
        /// Set when a file lacks a version mark. It is checked only at the end of Load, where it
        /// suppresses ExtractionComplete for the whole run.
        /// </summary>
        private bool _cancel = false;

        public string Title { get; set; }
        public string Desc { get; set; }
        public string FileExtFilter { get; set; }
        /// <summary>
        /// Paths are processed in list order. Each entry that is null, empty or missing produces
        /// one ReportError call and no table rows.
        /// </summary>
        public List<string> FileNameList { get; set; }

        /// <summary>
        /// Runs synchronously: each file is fully read and summarised before the next one starts,
        /// and events fire on the calling thread. A second call starts from fresh DataSets and a
        /// cleared column map, so results do not accumulate across calls.
        /// </summary>
        public void Load()
        {
            // Cleared at the start so a cancel from a previous run does not block this run's
            // completion event.
            this._cancel = false;
            _extractScope.Clear();

            // New DataSet objects rather than cleared ones, so sets handed out by an earlier
            // ExtractionComplete are left as they were.
            _dsSql = new DataSet();
            _dsKSql = new DataSet();
            _dsISql = new DataSet();

            // Reset here as well as per file, so nothing from a previous run leaks into the first
            // file.
            this._mainProgName = "";
            this._fileIndex = 0;
            this._subProgName = "";
            this._ispDate = "";


            // FileInfo 테이블 생성
            DataTable tFileInfo = CreateFileInfoTable();
            // Tables are added to the summary set in this order: FileInfo, WaferInfo, HBinSummary,
            // SBinSummary, TestSummary. A consumer indexing by position relies on this order.
            _dsSql.Tables.Add(tFileInfo);

            // WaferInfo 테이블 생성
            DataTable tWaferInfo = CreateWaferInfoTable();
            _dsSql.Tables.Add(tWaferInfo);

            // HBinSummary 테이블 생성
            DataTable tHBinSummary = CreateHBinSummaryTable();
            _dsSql.Tables.Add(tHBinSummary);

            // SBinSummary 테이블 생성
            DataTable tSBinSummary = CreateSBinSummaryTable();
            _dsSql.Tables.Add(tSBinSummary);

            // TestSummary 테이블 생성
            DataTable tTestSummary = CreateTestSummaryTable();
            _dsSql.Tables.Add(tTestSummary);            

            // BinInfo를 다시 로딩해야 하는 경우를 위해
            this._luColName.Clear();

            // 화일 목록 순회하며 로딩
            foreach (string strFilePath in FileNameList)
            {
                // A file must both be named and exist. Otherwise it falls to the else branch,
                // which reports it and leaves _fileIndex unchanged.
                if (!string.IsNullOrEmpty(strFilePath) && File.Exists(strFilePath))
                {
                    // Reset per file so a version line that is neither CP nor EDS leaves 0, not
                    // the previous file's kind.
                    this._ispKind = 0;

                    // 테스트 정보
                    System.Data.DataTable tTestInfo = null;

                    // 측정값
                    System.Data.DataTable tMeasurement = null;

                    // Bin 이름 정보
                    Dictionary<ushort, string> dicSummary = new Dictionary<ushort, string>();
                   
                    // Site별 Bin 개수
                    Dictionary<byte, Dictionary<ushort, uint>> dicSBinSummary = new Dictionary<byte, Dictionary<ushort, uint>>();

                    // Site별 전체/Good 개수
                    Dictionary<byte, List<uint>> dicHBinSummary = new Dictionary<byte, List<uint>>();
                    // Key 255 is pre-seeded as the all-sites total, with [0] counting parts and
                    // [1] counting passes. This guarantees at least one HBinSummary row per file
                    // even when no data lines are counted.
                    dicHBinSummary.Add(byte.MaxValue, new List<uint>() { 0, 0 });

                    // FileInfo 테이블에 행 추가
                    System.Data.DataRow rowFileInfo = tFileInfo.NewRow();
                    // The row is added first and then filled through Rows[_fileIndex]. This works
                    // because the table is new in each Load and gains one row per existing file,
                    // in index order.
                    rowFileInfo["FileIndex"] = this._fileIndex;
                    tFileInfo.Rows.Add(rowFileInfo);
                    tFileInfo.Rows[_fileIndex]["FilePath"] = strFilePath;
                    tFileInfo.Rows[_fileIndex]["FileName"] = Path.GetFileName(strFilePath);


                    // WaferInfo 테이블에 행 추가
                    System.Data.DataRow rowWaferInfo = tWaferInfo.NewRow();
                    rowWaferInfo["FileIndex"] = this._fileIndex;
                    // WaferInfo gets its row in step with FileInfo, so header keys can address
                    // both tables by the same _fileIndex.
                    tWaferInfo.Rows.Add(rowWaferInfo);


                    // Every file starts in the header block. The state only moves forward: SESSION
                    // switches it to Summary, and the SBIN_NUM line switches it to Data.
                    CsvBlockTypes CsvBlockType = CsvBlockTypes.Header;

                    // Opened read-only and closed explicitly after the line loop. The stream is
                    // kept in a variable so its Position and Length can drive the progress
                    // percentage.
                    FileStream objFileStream = new FileStream(strFilePath, FileMode.Open, FileAccess.Read);
                    StreamReader objStreamReader = new StreamReader(objFileStream);
                    string nextLine = "";

                    // Cleared per file so a duplicate name in one file does not stop the next file
                    // from building its columns.
                    this._nameDuplicate = false;


                    // True until the first non-empty, non-numeric line, which is always treated as
                    // the version line.
                    bool bHeader = true;
                    // True while the data block is still reading its description lines. Set to
                    // false once the FAIL line has been handled.
                    bool bColumnName = true;

                    System.Data.DataRow rowMeasurement = null;

                    // 측정값 Max 컬럼 갯수
                    int intMaxColumn = 9;

                    // Hold the raw description lines until FAIL arrives. The LOW_LIMIT line (CY)
                    // becomes lower limits and the FAIL line (Result) becomes upper limits. If no
                    // PARAM_NAM line follows, the SBIN_NUM line stored here serves as the names.
                    string strParameterNames_WT = "";
                    string strParameterNames_CX = "";
                    string strParameterNames_CY = "";
                    string strParameterNames_Result = "";

                    // Reset per file so the SESSION logic picks a name for this file rather than
                    // reusing the previous file's.
                    this._mainProgName = "";
                    this._progFileName = "";
                    this._subProgName = "";

                    while ((nextLine = objStreamReader.ReadLine()) != null)
                    {
                        // Trimmed once, so every prefix and key test below works on text without
                        // surrounding spaces.
                        nextLine = nextLine.Trim();

                        // A line that is a bare number in any block is skipped. For example "12",
                        // "-3.5" and ".5" match, while "1,2" and "SITE" do not.
                        if (!this.RegexNumber(nextLine))
                        {
                            if (!string.IsNullOrEmpty(nextLine))
                            {
                                // Header 블록이면
                                if (CsvBlockType == CsvBlockTypes.Header)
                                {
                                    // 큰따옴표 지움
                                    nextLine = nextLine.Replace("\"", "");

                                    // Only the very first text line reaches this branch. Every
                                    // later header line goes to the key parsing below.
                                    if (bHeader)
                                    {
                                        bHeader = false;

                                        // 첫 줄은 검사번호^검사종류 형식
                                        if (nextLine.Contains("^"))
                                        {
                                            // For example "A123^CP" splits into "A123" and "CP",
                                            // giving IspNumb "A123" and IspKind 1. The kind text
                                            // is compared untrimmed, so "A123^ CP" leaves IspKind
                                            // empty and _ispKind at 0.
                                            string[] strarrVersionSplit = Regex.Split(nextLine, @"\^");

                                            if (strarrVersionSplit.Length > 1)
                                            {
                                                tFileInfo.Rows[_fileIndex]["IspNumb"] = strarrVersionSplit[0].Trim();

                                                if (strarrVersionSplit[1] == "CP")
                                                {
                                                    tFileInfo.Rows[_fileIndex]["IspKind"] = 1;
                                                    this._ispKind = 1;
                                                }
                                                else if (strarrVersionSplit[1] == "EDS")
                                                {
                                                    tFileInfo.Rows[_fileIndex]["IspKind"] = 2;
                                                    this._ispKind = 2;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // 버전 표시가 없는건 지원 안함
                                            ReportError("버전명이 표기되어 있지 않습니다. 파일이 손상되지 않았는지 확인해 주십시오.");
                                            // The break stops reading this file only. Its summary
                                            // rows are still written, it still takes a file index,
                                            // and later files are still loaded, but the completion
                                            // event is withheld at the end.
                                            this._cancel = true;
                                            break;
                                        }

                                    }
                                    else
                                    {
                                        #region 프로그램명 얻기
                                        // 프로그램 정보가 나오기 시작한다는 의미
                                        if (nextLine.StartsWith("SESSION:"))
                                        {
                                            // The program name is set only once per file: the
                                            // PROGRAM_FILE name wins if it was seen, otherwise the
                                            // CSV file name is used. _progFileName is reset for
                                            // each file, so a file with no PROGRAM_FILE line uses
                                            // its own CSV file name.
                                            if (string.IsNullOrEmpty(this._mainProgName))
                                            {
                                                if (string.IsNullOrEmpty(_progFileName))
                                                {
                                                    this._mainProgName = Path.GetFileNameWithoutExtension(Path.GetFileName(strFilePath)).Trim();
                                                }
                                                else
                                                {
                                                    this._mainProgName = _progFileName;
                                                }

                                                // Overwrites the row's MainProgName each time the
                                                // name is chosen here. A later SET_UP_ID key can
                                                // still replace it.
                                                tFileInfo.Rows[_fileIndex]["MainProgName"] = this._mainProgName;

                                                #region 해당 Row의 DataTable 설정
                                                // The map is cleared only at the start of Load, so a
                                                // second file with the same program name also sets
                                                // the flag. Its columns are then reused instead of
                                                // added again.
                                                if (!this._luColName.ContainsKey(this._mainProgName))
                                                    this._luColName.Add(this._mainProgName, new Dictionary<int, string>());
                                                else
                                                    this._nameDuplicate = true; // 한 파일내에 동명의 프로그램이 두번 나오면 명확히 하기 위함

                                                // Each program gets a pair of tables with the same
                                                // name, kept in two different DataSets because one
                                                // DataSet cannot hold two tables with the same name.
                                                if (!_dsISql.Tables.Contains(this._mainProgName))
                                                {
                                                    tMeasurement = CreateMeasurementTable(this._mainProgName);
                                                    tTestInfo = CreateTestInfo(this._mainProgName);
                                                    _dsKSql.Tables.Add(tTestInfo);
                                                    _dsISql.Tables.Add(tMeasurement);
                                                }
                                                else
                                                {
                                                    tMeasurement = _dsISql.Tables[this._mainProgName];
                                                    tTestInfo = _dsKSql.Tables[this._mainProgName];
                                                }
                                                #endregion


                                            }
                                            // _subProgName is cleared at the start of each file,
                                            // so a file without a SUB_PROG_NAME key uses its own
                                            // file name.
                                            if (string.IsNullOrEmpty(_subProgName))
                                            {
                                                this._subProgName = Path.GetFileNameWithoutExtension(Path.GetFileName(strFilePath)).Trim();
                                            }
                                            // The SUB_PROG_NAME key, when it comes later in the
                                            // header, replaces this value in both the field and
                                            // the row.
                                            tFileInfo.Rows[_fileIndex]["SubProgName"] = this._subProgName;

                                            // 여기 들어오면 Header임. 브레이크 하지 말것
                                            CsvBlockType = CsvBlockTypes.Summary;
                                        } // SESSION 체크
                                        #endregion

                                        // Only the text between the first and second colon is used
                                        // as the value. For example "START_T: 10:30:00" stores
                                        // "10". The PROGRAM_FILE branch works on the whole line
                                        // for this reason.
                                        string[] splitColon = nextLine.Split(':');

                                        // 세부값
                                        if (splitColon.Length > 1)
                                        {
                                            // Keys are compared exactly and case-sensitively. The
                                            // checks are separate ifs, but each key text is
                                            // different, so at most one branch runs per line.
                                            string key = splitColon[0].Trim();

                                            if (key == "CustomerProductID" || key == "DEVICE_ID")
                                            {
                                                // Values go to FileInfo by _fileIndex. When a key
                                                // appears twice, the later line wins.
                                                tFileInfo.Rows[_fileIndex]["DEVICE_ID"] = splitColon[1].Trim();
                                            }
                                            if (key == "PROGRAM_NAME" || key == "PROGRM")
                                            {
                                                tFileInfo.Rows[_fileIndex]["PROGRAM_NAME"] = splitColon[1].Trim();
                                            }
                                            if (key == "SET_UP_ID" || key == "ATP V1.7.5MAIN")
                                            {
                                                // If this key comes before SESSION, the name is
                                                // already set, so SESSION keeps it and skips its own
                                                // setup. If it comes after SESSION, a second map
                                                // entry and table pair is registered under the new
                                                // name, and data lines use this one.
                                                tFileInfo.Rows[_fileIndex]["MainProgName"] = splitColon[1].Trim();
                                                this._mainProgName = splitColon[1].Trim();

                                                #region 해당 Row의 DataTable 설정
                                                if (!this._luColName.ContainsKey(this._mainProgName))
                                                    this._luColName.Add(this._mainProgName, new Dictionary<int, string>());
                                                else
                                                    this._nameDuplicate = true; // 한 파일내에 동명의 프로그램이 두번 나오면 명확히 하기 위함

                                                // Same lookup-or-create step as at SESSION, so
                                                // measurement and test-info tables stay paired by
                                                // name.
                                                if (!_dsISql.Tables.Contains(this._mainProgName))
                                                {
                                                    tMeasurement = CreateMeasurementTable(this._mainProgName);
                                                    tTestInfo = CreateTestInfo(this._mainProgName);
                                                    _dsKSql.Tables.Add(tTestInfo);
                                                    _dsISql.Tables.Add(tMeasurement);
                                                }
                                                else
                                                {
                                                    tMeasurement = _dsISql.Tables[this._mainProgName];
                                                    tTestInfo = _dsKSql.Tables[this._mainProgName];
                                                }
                                                #endregion

                                            }
                                            if (key == "JOB_REV")
                                            {
                                                tFileInfo.Rows[_fileIndex]["PROGRAM_VERSION"] = splitColon[1].Trim();
                                            }
                                            if (key == "SUB_PROG_NAME" || key == "ATP V1.0.0_SEDIT_EAGLE_G_Touch")
                                            {
                                                // Overrides the fallback file name chosen at
                                                // SESSION, because this row and field are read later
                                                // by every measurement row.
                                                tFileInfo.Rows[_fileIndex]["SubProgName"] = splitColon[1].Trim();
                                                this._subProgName = splitColon[1].Trim();
                                            }
                                            if (key == "NODE_NAME" || key == "TST_HEAD")
                                            {
                                                tFileInfo.Rows[_fileIndex]["TST_HEAD"] = splitColon[1].Trim();
                                            }
                                            if (key == "SITE_NO" || key == "TST_SITE")
                                            {
                                                tFileInfo.Rows[_fileIndex]["SITE_NO"] = splitColon[1].Trim();
                                            }
                                            if (key == "TEST_CODE" || key == "TST_OPER")
                                            {
                                                // TEST_CODE goes to the string column InspKind,
                                                // which is separate from the byte column IspKind set
                                                // from the version line.
                                                tFileInfo.Rows[_fileIndex]["InspKind"] = splitColon[1].Trim();
                                            }
                                            if (key == "START_T" || key == "TST_T")
                                            {
                                                tFileInfo.Rows[_fileIndex]["TST_T"] = splitColon[1].Trim();
                                            }
                                            // Matches only the exact key text, including the space
                                            // inside it.
                                            if (key == "NO_OF_SINGLE_ Touchdown")
                                            {
                                                tFileInfo.Rows[_fileIndex]["TOTNO"] = splitColon[1].Trim();
                                            }
                                            if (key == "DEVT" || key == "TST_TEMP")
                                            {
                                                tFileInfo.Rows[_fileIndex]["TST_TEMP"] = splitColon[1].Trim();
                                            }
                                            if (key == "PROGRAM_FILE")
                                            {
                                                // 경로에 ':'가 포함될 수 있으므로 줄 전체에서 키만 제거
                                                string strProgramPath = nextLine.Replace("PROGRAM_FILE:", "");
                                                // The replace removes the key wherever it occurs, so
                                                // the stored path keeps any space that followed the
                                                // colon.
                                                tFileInfo.Rows[_fileIndex]["PROGRAM_PATH"] = strProgramPath;
                                                // For example "PROGRAM_FILE: C:\p\ABC.prg" yields
                                                // "ABC".
                                                this._progFileName = Path.GetFileNameWithoutExtension(Path.GetFileName(strProgramPath)).Trim();
                                            }

                                            // NT1 = NA, 이런식으로 나오는 경우도 있음
                                            if (key == "NT1")
                                            {
                                                tFileInfo.Rows[_fileIndex]["RETEST_HANDLER"] = splitColon[1].Trim();
                                            }
                                            if (key == "NT2")
                                            {
                                                tFileInfo.Rows[_fileIndex]["RETEST_CARD"] = splitColon[1].Trim();
                                            }
                                            if (key == "X_WAFER_COORD")
                                            {
                                                tFileInfo.Rows[_fileIndex]["X_WAFER_COORD"] = splitColon[1].Trim();
                                            }
                                            if (key == "Y_WAFER_COORD")
                                            {
                                                tFileInfo.Rows[_fileIndex]["Y_WAFER_COORD"] = splitColon[1].Trim();
                                            }
                                            if (key == "TEMPERATURE")
                                            {
                                                tFileInfo.Rows[_fileIndex]["TEMPERATURE"] = splitColon[1].Trim();
                                            }
                                            if (key == "MODE_COD" && splitColon[1].Trim().Length > 0)
                                            {
                                                // The column is a char, so only the first character
                                                // of the value is kept. For example "MODE_COD: P"
                                                // stores 'P'. An empty value is skipped rather than
                                                // indexed.
                                                tFileInfo.Rows[_fileIndex]["MODE_CODE"] = splitColon[1].Trim()[0];
                                            }
                                            if (key == "PROT_COD" && splitColon[1].Trim().Length > 0)
                                            {
                                                tFileInfo.Rows[_fileIndex]["PROT_CODE"] = splitColon[1].Trim()[0];
                                            }


                                            if (key == "PART_ID" || key == "OPER_NAM")
                                            {
                                                // Wafer fields use the same _fileIndex row position
                                                // as FileInfo.
                                                tWaferInfo.Rows[_fileIndex]["PART_ID"] = splitColon[1].Trim();
                                            }
                                            if (key == "LOT_ID")
                                            {
                                                tWaferInfo.Rows[_fileIndex]["LOT_ID"] = splitColon[1].Trim();
                                            }
                                            if (key == "WAFER_ID")
                                            {
                                                tWaferInfo.Rows[_fileIndex]["WAFER_ID"] = splitColon[1].Trim();
                                            }

                                        }// 세부값 체크
                                    } // bHeader
                                } // Header 체크
                                else if (CsvBlockType == CsvBlockTypes.Summary)
                                {
                                    // End of Measusrement block 문장 나오면 패스
                                    if (nextLine.Contains("End of Measurement Block"))
                                    {
                                        // This line is skipped only while in the summary block. In
                                        // the other blocks it is handled like any other line.
                                        continue;
                                    }
                                    if (nextLine.StartsWith("#WBinSummary"))
                                    {
                                        // The line needs at least three tab-separated fields: tag,
                                        // bin name and count. With fewer fields, the indexing
                                        // below throws IndexOutOfRangeException.
                                        string[] WBinSummarySplit = Regex.Split(nextLine, @"\t");

                                        // For example "#WBinSummary_1" becomes "#WBINSUMMARY_1",
                                        // then "_1", then "1".
                                        string H_Bin_ = WBinSummarySplit[0].Trim().ToUpper().Replace("#WBINSUMMARY", "").Replace("_", "");
                                        string H_Bin_resultCond = WBinSummarySplit[1].Trim();
                                        string H_Bin_Count = WBinSummarySplit[2].Trim();

                                        DataRow rowsFailDefectSummaryInfo = tSBinSummary.NewRow();
                                        // row_num is the row count before the add. Because rows
                                        // are only appended, this keeps the primary key unique
                                        // within the run.
                                        rowsFailDefectSummaryInfo["row_num"] = tSBinSummary.Rows.Count;
                                        rowsFailDefectSummaryInfo["FileIndex"] = this._fileIndex;
                                        // 255 in HEAD_NUM and SITE_NUM marks these rows as
                                        // file-level bin definitions. Per-site counts are added
                                        // after the file with real site numbers and _ispKind as
                                        // head.
                                        rowsFailDefectSummaryInfo["HEAD_NUM"] = 255;
                                        rowsFailDefectSummaryInfo["SITE_NUM"] = 255;
                                        rowsFailDefectSummaryInfo["SBIN_PF"] = 'S';
                                        rowsFailDefectSummaryInfo["RETEST_CODE"] = ' ';
                                        rowsFailDefectSummaryInfo["SBIN_NAM"] = H_Bin_resultCond;

                                        // Only an all-digit bin tag gets HBIN_NUM and a name
                                        // entry. If the same bin appears again, the first name is
                                        // kept for the per-site rows.
                                        if (this.RegexUnsigned(H_Bin_))
                                        {
                                            ushort shBinNum = ushort.Parse(H_Bin_);
                                            rowsFailDefectSummaryInfo["HBIN_NUM"] = shBinNum;
                                            if (dicSummary.ContainsKey(shBinNum) == false)
                                            {
                                                dicSummary.Add(shBinNum, H_Bin_resultCond);
                                            }
                                        }

                                        // A non-numeric count leaves SBIN_CNT empty instead of
                                        // failing the line.
                                        if (this.RegexUnsigned(H_Bin_Count)) rowsFailDefectSummaryInfo["SBIN_CNT"] = uint.Parse(H_Bin_Count);

                                        tSBinSummary.Rows.Add(rowsFailDefectSummaryInfo);

                                    }
                                    else
                                    {
                                        // Any other summary line is ignored. The SBIN_NUM line
                                        // ends the summary block and is kept as fallback parameter
                                        // names.
                                        if (nextLine.StartsWith("SBIN_NUM"))
                                        {
                                            strParameterNames_WT = nextLine;
                                            CsvBlockType = CsvBlockTypes.Data;

                                            bColumnName = true;
                                        }
                                    }
                                   
                                } // Summary 체크
                                else if (CsvBlockType == CsvBlockTypes.Data)
                                {
                                    #region 측정값 블록
                                    // The four description lines may come in any order, but FAIL
                                    // must be last because it triggers the build. Lines with other
                                    // prefixes are ignored here.
                                    if (bColumnName)
                                    {
                                        // 컬럼 분석해서 _luColName에 저장
                                        // ex >> <0, SITE_NUM>, <1, PART_NUM>, ... <9, TG0>, <10, TG1> ...
                                        if (nextLine.StartsWith("PARAM_NAM"))
                                        {
                                            strParameterNames_WT = nextLine;
                                        }
                                        if (nextLine.StartsWith("UNIT"))
                                        {
                                            strParameterNames_CX = nextLine;
                                        }
                                        if (nextLine.StartsWith("LOW_LIMIT"))
                                        {
                                            strParameterNames_CY = nextLine;
                                        }
                                        if (nextLine.StartsWith("FAIL"))
                                        {
                                            strParameterNames_Result = nextLine;

                                            // Skipped for a name already in the map. Adding again
                                            // would repeat a dictionary key and a column name,
                                            // both of which throw.
                                            if (!this._nameDuplicate)
                                            {
                                                string[] arrParameterNames_WT = strParameterNames_WT.Split(',');
                                                string[] arrParameterNames_CX = strParameterNames_CX.Split(',');
                                                string[] arrParameterNames_CY = strParameterNames_CY.Split(',');
                                                string[] arrParameterNames_Result = strParameterNames_Result.Split(',');

                                                // The shortest of the four lines bounds the loop, so
                                                // an entry missing from any one line is not turned
                                                // into a column.
                                                int intMinLength = arrParameterNames_WT.Length;
                                                if (arrParameterNames_CX.Length < intMinLength) intMinLength = arrParameterNames_CX.Length;
                                                if (arrParameterNames_CY.Length < intMinLength) intMinLength = arrParameterNames_CY.Length;
                                                if (arrParameterNames_Result.Length < intMinLength) intMinLength = arrParameterNames_Result.Length;

                                                for (int j = 0; j < intMinLength; j++)
                                                {
                                                    // Positions 0 to 8 are part attributes. Only the
                                                    // five names below are mapped, so values under any
                                                    // other name in those positions are dropped.
                                                    // Position 9 and above are always tests.
                                                    if (j < intMaxColumn)
                                                    {
                                                        switch (arrParameterNames_WT[j].Trim())
                                                        {
                                                            case "SITE_NUM": { if (!this._luColName[this._mainProgName].ContainsKey(j)) this._luColName[this._mainProgName].Add(j, "SITE_NUM"); break; }
                                                            case "PART_NUM": { if (!this._luColName[this._mainProgName].ContainsKey(j)) this._luColName[this._mainProgName].Add(j, "PART_NUM"); break; }
                                                            case "RESULT": { if (!this._luColName[this._mainProgName].ContainsKey(j)) this._luColName[this._mainProgName].Add(j, "TEST_RSLT"); break; }
                                                            case "SOFT_BIN": { if (!this._luColName[this._mainProgName].ContainsKey(j)) this._luColName[this._mainProgName].Add(j, "SOFT_BIN"); break; }
                                                            case "TEST_TIM": { if (!this._luColName[this._mainProgName].ContainsKey(j)) this._luColName[this._mainProgName].Add(j, "TEST_TIME"); break; }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // Every test position gets a test-info row and a
                                                        // float measurement column named after that row.
                                                        DataRow row = tTestInfo.NewRow();

                                                        // The row number is the count before the add,
                                                        // starting at 0. The table is shared by all files of
                                                        // the same program, so numbering continues across
                                                        // files.
                                                        row["row_num"] = tTestInfo.Rows.Count;
                                                        row["TN"] = tTestInfo.Rows.Count;
                                                        row["TEST_NUM"] = arrParameterNames_WT[j].Trim();
                                                        row["DATA_TYP"] = 'P';

                                                        string strValue;

                                                        // The pattern accepts forms like "-1.5", "3" and
                                                        // ".5", but not exponent forms like "1E-3". Those
                                                        // leave the limit empty. Parsing with the invariant
                                                        // culture makes '.' the decimal separator on any
                                                        // machine.
                                                        if (RegexDigit(arrParameterNames_CY[j].Trim()))
                                                        {
                                                            double _tempValue_Lower = double.Parse(arrParameterNames_CY[j].Trim(), CultureInfo.InvariantCulture);

                                                            // Keeps the value inside float's range of about
                                                            // ±3.4E+38, so the cast never becomes infinity. A
                                                            // value outside this band leaves the limit empty.
                                                            if (_tempValue_Lower < 3.2E+38 && _tempValue_Lower > -3.2E+38)
                                                                row["MLOW_LIMIT"] = (float)_tempValue_Lower;
                                                        }
                                                        if (RegexDigit(arrParameterNames_Result[j].Trim()))
                                                        {
                                                            double _tempValue_Upper = double.Parse(arrParameterNames_Result[j].Trim(), CultureInfo.InvariantCulture);

                                                            if (_tempValue_Upper < 3.2E+38 && _tempValue_Upper > -3.2E+38)
                                                                row["MUVL_LIMIT"] = (float)_tempValue_Upper;
                                                        }

                                                        // The unit is written only when the UNIT line has
                                                        // text at this position.
                                                        if (!string.IsNullOrEmpty(arrParameterNames_CX[j].Trim()))
                                                            row["INCHR_UNIT"] = arrParameterNames_CX[j].Trim();

                                                        tTestInfo.Rows.Add(row);

                                                        // column명 초기화
                                                        strValue = "TG" + row["row_num"].ToString();

                                                        tMeasurement.Columns.Add(strValue, typeof(float));

                                                        // Records which CSV position feeds this column. Data
                                                        // lines rely on this exact position-to-column
                                                        // mapping.
                                                        this._luColName[this._mainProgName].Add(j, strValue);
                                                    }
                                                }
                                            }

                                            // From here on, every line in this file is stored as a
                                            // measurement row.
                                            bColumnName = false;
                                        } // FAIL 체크
                                    } // bColumnName
                                    else
                                    {
                                        // Measurement 측정치 저장
                                        rowMeasurement = tMeasurement.NewRow();
                                        // row_num counts rows across all files of this program.
                                        // FileIndex and SubProgName record which file the row came
                                        // from.
                                        rowMeasurement["row_num"] = tMeasurement.Rows.Count;
                                        rowMeasurement["FileIndex"] = this._fileIndex;
                                        rowMeasurement["SubProgName"] = this._subProgName;

                                        string[] arrValues = nextLine.Split(',');

                                        for (int i = 0; i < arrValues.Length; i++)
                                        {
                                            // Only positions present in the map are stored. The
                                            // map belongs to the current program name, so that
                                            // name must be registered before any data line.
                                            if (this._luColName[this._mainProgName].ContainsKey(i))
                                            {
                                                if (i < intMaxColumn)
                                                {
                                                    // Position 2 is always treated as the result,
                                                    // whatever name the map holds for it. "PASS" in any
                                                    // case gives 'P', and any other text gives 'F'.
                                                    if (i == 2)
                                                    {
                                                        if (arrValues[i].Trim().ToUpper() == "PASS") rowMeasurement["TEST_RSLT"] = 'P'; else rowMeasurement["TEST_RSLT"] = 'F';
                                                    }
                                                    else
                                                    {
                                                        // Text is assigned to typed columns, and the DataRow
                                                        // converts it to the column's type. For example "3"
                                                        // is stored in the byte SITE_NUM column.
                                                        rowMeasurement[this._luColName[this._mainProgName][i]] = arrValues[i].Trim();
                                                    }
                                                }
                                                else
                                                {
                                                    // Non-numeric test values such as "NA" leave the
                                                    // cell empty. Numbers outside the float band are
                                                    // also left empty.
                                                    if (RegexDigit(arrValues[i].Trim()))
                                                    {
                                                        double tmpValue = double.Parse(arrValues[i].Trim(), CultureInfo.InvariantCulture);

                                                        if (tmpValue < 3.2E+38 && tmpValue > -3.2E+38)
                                                            rowMeasurement[this._luColName[this._mainProgName][i]] = (float)tmpValue;
                                                    }
                                                }
                                            }
                                        }

                                        tMeasurement.Rows.Add(rowMeasurement);

                                        // 일단 부품별 Test Count를 구함.
                                        // A site below 0 or an empty site has no byte key, so that
                                        // part is loaded but not counted in the bin summaries.
                                        if (arrValues.Length > 3 && this.RegexUnsigned(arrValues[0].Trim()) && this.RegexUnsigned(arrValues[3].Trim()))
                                        {
                                            // For example the line "0,17,PASS,1,..." counts site
                                            // 0, bin 1, passed. A site above 255 passes the digit
                                            // check, but byte.Parse throws OverflowException.
                                            byte intSite = byte.Parse(arrValues[0].Trim()); // Site가 byte max(255) 보다 크지는 않겠지
                                            // The bin is always read from position 3, independent
                                            // of the column map.
                                            ushort intHbin = ushort.Parse(arrValues[3].Trim());

                                            bool isBin1 = false;

                                            // Pass or fail is decided from position 2, the same
                                            // way as TEST_RSLT above.
                                            if (arrValues[2].Trim().ToUpper() == "PASS") isBin1 = true;

                                            // Counts are kept per site and then per bin. The first
                                            // part seen creates the entry at 1.
                                            if (!dicSBinSummary.ContainsKey(intSite)) dicSBinSummary.Add(intSite, new Dictionary<ushort, uint>());
                                            if (!dicSBinSummary[intSite].ContainsKey(intHbin))
                                            {
                                                dicSBinSummary[intSite][intHbin] = 1;
                                            }
                                            else
                                            {
                                                dicSBinSummary[intSite][intHbin] = dicSBinSummary[intSite][intHbin] + 1;
                                            }

                                            if (!dicHBinSummary.ContainsKey(intSite))
                                            {
                                                dicHBinSummary.Add(intSite, new List<uint>() { 0, 0 });
                                            }

                                            // Every counted part adds to its site and to the 255
                                            // total, and passes also add to the good counts. For
                                            // example, two passes and one fail on site 0 plus one
                                            // fail on site 1 give site 0 {3,2}, site 1 {1,0} and
                                            // 255 {4,2}.
                                            dicHBinSummary[intSite][0] += 1;
                                            dicHBinSummary[byte.MaxValue][0] += 1;

                                            if (isBin1)
                                            {
                                                dicHBinSummary[intSite][1] += 1;
                                                dicHBinSummary[byte.MaxValue][1] += 1;
                                            }
                                        }

                                        // Position is in bytes and moves ahead of the parsed line
                                        // because StreamReader reads in blocks, so the percent
                                        // leads slightly. Multiplying the long values before
                                        // dividing avoids integer truncation to 0.
                                        this.ProgressChanged((int)(objFileStream.Position * 100 / objFileStream.Length));
                                    }
                                    #endregion
                                } // Data 블록 체크
                            } // Blank 체크
                        } // 숫자만 있는 줄 체크
                    } // while 문


                    // Site별로 순회
                    foreach (byte bytSite in dicSBinSummary.Keys)
                    {
                        // Site가 255가 아니면
                        if (bytSite != byte.MaxValue)
                        {
                            // Bin별로 순회
                            foreach (ushort shBin in dicSBinSummary[bytSite].Keys)
                            {
                                // One row per site and bin. Site 255 is skipped here because that
                                // number marks the file-level rows from #WBinSummary lines.
                                DataRow rowSBinSummary = tSBinSummary.NewRow();

                                rowSBinSummary["row_num"] = tSBinSummary.Rows.Count;
                                rowSBinSummary["FileIndex"] = this._fileIndex;
                                // HEAD_NUM carries the file's kind (0, 1 or 2), not a tester head.
                                rowSBinSummary["HEAD_NUM"] = this._ispKind;
                                rowSBinSummary["SITE_NUM"] = bytSite;
                                rowSBinSummary["HBIN_NUM"] = shBin;
                                rowSBinSummary["SBIN_PF"] = 'S';
                                rowSBinSummary["RETEST_CODE"] = ' ';
                                rowSBinSummary["SBIN_CNT"] = dicSBinSummary[bytSite][shBin];

                                // The bin name comes from the #WBinSummary line with the same
                                // number, when there was one.
                                if (dicSummary.ContainsKey(shBin)) rowSBinSummary["SBIN_NAM"] = dicSummary[shBin];

                                tSBinSummary.Rows.Add(rowSBinSummary);
                            }
                        }
                    }

                    // HBinSummary 테이블
                    foreach (byte bytSite in dicHBinSummary.Keys)
                    {
                        // One row per site plus the 255 total row. Rows are appended, so row_num
                        // stays unique across files.
                        DataRow rowHBinSummary = tHBinSummary.NewRow();

                        rowHBinSummary["row_num"] = tHBinSummary.Rows.Count;
                        rowHBinSummary["FileIndex"] = this._fileIndex;
                        rowHBinSummary["HEAD_NUM"] = this._ispKind;
                        rowHBinSummary["SITE_NUM"] = bytSite;
                        // [0] holds the total parts and [1] holds the passed parts.
                        rowHBinSummary["TOTN"] = dicHBinSummary[bytSite][0];
                        rowHBinSummary["GOOD"] = dicHBinSummary[bytSite][1];

                        tHBinSummary.Rows.Add(rowHBinSummary);
                    }



                    // Closed before the index advances, including after a version-mark break.
                    objStreamReader.Close();
                    objStreamReader.Dispose();

                    objFileStream.Close();
                    objFileStream.Dispose();

                    // Advanced only for opened files, which keeps _fileIndex aligned with the
                    // FileInfo and WaferInfo row positions.
                    this._fileIndex++; // 한 파일 끝
                }
                else
                {
                    // A missing file gets no rows and no index, and parsing moves on to the next
                    // path.
                    this.ReportError(strFilePath + " - 파일이 존재하지 않습니다.");
                }
            }
            
            // After the table setup the summary set always has five tables, so in practice only a
            // cancel from any file suppresses the event.
            if (!this._cancel && (_dsSql != null && this._dsSql.Tables.Count > 0))
                // 작업이 완료되었음을 알리는 이벤트 호출
                ExtractionComplete(_dsSql, _dsKSql, _dsISql);
        }

        #region 유효성 체크 함수
        // 유효성 체크 :: 숫자만
        private bool RegexInteger(string str)
        {
            // ^ : 문자열 시작 지정, $ : 문자열 종료 지정 
            // 간혹 - 값이 나오는데 이건 - Site를 0번에 대한 상대적 값이라고 하네요
            return Regex.IsMatch(str, "^-?[0-9]*$");
        }

        // 유효성 체크 :: 숫자만 (부호 없음)
        private bool RegexUnsigned(string str)
        {
            // One or more digits and nothing else, no sign or point. For example "007" matches,
            // while "-1" and "1.0" do not.
            return Regex.IsMatch(str, "^[0-9]+$");
        }

        // 유효성 체크 :: 숫자만 (음수도 포함)
        private bool RegexDigit(string str)
        {
            // Optional leading '-' or '.', then digits, optional points and digits. For example
            // "-2", "3.14" and ".5" match, while "1E5" and "+1" do not.
            return Regex.IsMatch(str, @"^[-\.]?\d+\.*\d*$");
        }

        // 유효성 체크 :: 숫자만 (음수,소숫점 포함)
        private bool RegexNumber(string str)
        {
            // Same pattern as RegexDigit. Used to drop lines that consist of a single number.
            return Regex.IsMatch(str, @"^[-\.]?\d+\.*\d*$");
        }

        // 유효성 체크 :: 16진수
        private bool RegexHex(string str)
        {
            // A '#' followed by hexadecimal digits, such as "#1F".
            return Regex.IsMatch(str, @"^#[A-Fa-f0-9]+$");
        }

        /// <summary>
        /// Turns "whole.fraction" into one integer by padding the fraction to at least four digits.
        /// For example "12.3" becomes "120003", so 120003, and "12" becomes 12. The result is null
        /// when the joined text fails the integer pattern.
        /// </summary>
        private uint? CheckWaferID(string str)
        {
            uint? value = null;

            // Only the first two parts are used, so any text after a second point is dropped.
            String[] decimalSplit = str.Split('.');

            if (decimalSplit.Length > 1)
            {
                // Pads on the left and never truncates. "12.34567" keeps all five digits and gives
                // 1234567.
                decimalSplit[1] = decimalSplit[1].PadLeft(4, '0');
            }

            str = decimalSplit.Length > 1 ? decimalSplit[0] + decimalSplit[1] : decimalSplit[0];

            // Parsed as uint, so the value must fit that type.
            if (RegexInteger(str))
                value = uint.Parse(str);

            return value;
        }
        #endregion

        #region 테이블 생성 부분 (프로젝트별로 단조로우므로 정의 변경하기 용이하도록 함수로 분리)

        // FileInfo 테이블 생성
        private DataTable CreateFileInfoTable()
        {
            // One row per loaded file, keyed by FileIndex. Load fills most columns from header
            // keys, and columns no key maps to stay empty.
            DataTable tFileInfo = new DataTable("FileInfo"); // 프로그램 정보

            tFileInfo.Columns.Add("FileIndex", typeof(int)); // 파일 Index
            tFileInfo.Columns.Add("SubProgName", typeof(string));
            tFileInfo.Columns.Add("SETUP_T", typeof(DateTime));
            tFileInfo.Columns.Add("START_T", typeof(DateTime));
            tFileInfo.Columns.Add("IspKind", typeof(byte)); // IspKind (CP:1, EDS:2)
            tFileInfo.Columns.Add("PROT_CODE", typeof(char));
            tFileInfo.Columns.Add("RETEST_CODE", typeof(char));
            tFileInfo.Columns.Add("MODE_CODE", typeof(char));
            tFileInfo.Columns.Add("BURN_TIME", typeof(ushort));
            tFileInfo.Columns.Add("CMOD_CODE", typeof(char));
            tFileInfo.Columns.Add("SITE_NO", typeof(string));
            tFileInfo.Columns.Add("DEVICE_ID", typeof(string)); // PART NAME
            tFileInfo.Columns.Add("IspNumb", typeof(string)); // Insp No
            tFileInfo.Columns.Add("MainProgName", typeof(string));
            tFileInfo.Columns.Add("TOTNO", typeof(string));
            tFileInfo.Columns.Add("TST_HEAD", typeof(string));
            tFileInfo.Columns.Add("PROGRAM_NAME", typeof(string));
            tFileInfo.Columns.Add("RETEST_CARD", typeof(string));
            tFileInfo.Columns.Add("X_WAFER_COORD", typeof(string));
            tFileInfo.Columns.Add("TST_TEMP", typeof(string));
            tFileInfo.Columns.Add("TST_T", typeof(string)); // Start T
            tFileInfo.Columns.Add("SA_NAM", typeof(string));
            tFileInfo.Columns.Add("PROGRAM_PATH", typeof(string));
            tFileInfo.Columns.Add("InspKind", typeof(string));
            tFileInfo.Columns.Add("TST_TEST", typeof(string)); // Test Code
            tFileInfo.Columns.Add("Y_WAFER_COORD", typeof(string));
            tFileInfo.Columns.Add("RETEST_HANDLER", typeof(string));
            tFileInfo.Columns.Add("BIN_COUNT", typeof(string));
            tFileInfo.Columns.Add("TOTAL_COUNT", typeof(string));
            tFileInfo.Columns.Add("JOB_NAME", typeof(string));
            tFileInfo.Columns.Add("FACILITY_ID", typeof(string));
            tFileInfo.Columns.Add("FLOOR_ID", typeof(string));
            tFileInfo.Columns.Add("TEMPERATURE", typeof(string));
            tFileInfo.Columns.Add("PROCESS_ID", typeof(string));
            tFileInfo.Columns.Add("SET_UP_ID", typeof(string));
            tFileInfo.Columns.Add("DESIGN_REV", typeof(string));
            tFileInfo.Columns.Add("PROGRAM_VERSION", typeof(string)); //  Job Rev
            tFileInfo.Columns.Add("ETC01", typeof(string));
            tFileInfo.Columns.Add("ETC02", typeof(string));
            tFileInfo.Columns.Add("ETC03", typeof(DateTime));
            tFileInfo.Columns.Add("ETC04", typeof(string));
            tFileInfo.Columns.Add("ETC05", typeof(string));
            tFileInfo.Columns.Add("ETC06", typeof(string));
            tFileInfo.Columns.Add("ETC07", typeof(string));
            tFileInfo.Columns.Add("FileName", typeof(string)); // 파일 Name
            tFileInfo.Columns.Add("FilePath", typeof(string)); // 파일 Path
            tFileInfo.Columns.Add("ETC08", typeof(long));
            tFileInfo.Columns.Add("ETC09", typeof(long));
            tFileInfo.Columns.Add("ETC10", typeof(DateTime));
            tFileInfo.Columns.Add("ETC11", typeof(uint));
            tFileInfo.Columns.Add("ETC12", typeof(uint));
            tFileInfo.Columns.Add("ETC13", typeof(string));
            // New FileInfo rows start with "CP" in ETC13 unless something sets it.
            tFileInfo.Columns["ETC13"].DefaultValue = "CP";
            tFileInfo.Columns.Add("ETC14", typeof(string));

            // The primary key on FileIndex rejects a second row with the same index. This holds
            // because _fileIndex increments after every opened file.
            tFileInfo.PrimaryKey = new DataColumn[] { tFileInfo.Columns["FileIndex"] };

            return tFileInfo;
        }

        // WaferInfo 테이블 생성
        private DataTable CreateWaferInfoTable()
        {
            // Has no primary key. Load reaches its rows by position, matching _fileIndex.
            DataTable tWaferInfo = new DataTable("WaferInfo");

            tWaferInfo.Columns.Add("FileIndex", typeof(int));
            tWaferInfo.Columns.Add("HEAD_NUM", typeof(byte));
            tWaferInfo.Columns.Add("SITE_GRP", typeof(byte));
            tWaferInfo.Columns.Add("SITE_CNT", typeof(byte));
            tWaferInfo.Columns.Add("SITE_NUM", typeof(string));
            tWaferInfo.Columns.Add("WAFER_ETC01", typeof(string));
            tWaferInfo.Columns.Add("PART_ID", typeof(string)); // Part ID
            tWaferInfo.Columns.Add("WAFER_ETC02", typeof(string));
            tWaferInfo.Columns.Add("WAFER_ETC03", typeof(string));
            tWaferInfo.Columns.Add("WAFER_ETC04", typeof(string));
            tWaferInfo.Columns.Add("LOT_ID", typeof(string)); // Lot No
            tWaferInfo.Columns.Add("WAFER_ETC05", typeof(string));
            tWaferInfo.Columns.Add("WAFER_ETC06", typeof(string));
            tWaferInfo.Columns.Add("WAFER_ETC07", typeof(string));
            tWaferInfo.Columns.Add("WAFER_ETC08", typeof(string));
            tWaferInfo.Columns.Add("WAFER_ETC09", typeof(string));
            tWaferInfo.Columns.Add("WAFER_ID", typeof(string)); // Wafer No
            tWaferInfo.Columns.Add("WAFER_ETC10", typeof(string));
            tWaferInfo.Columns.Add("WAFER_ETC11", typeof(string));
            tWaferInfo.Columns.Add("WAFER_ETC12", typeof(string));
            tWaferInfo.Columns.Add("WAFER_ETC13", typeof(string));

            return tWaferInfo;
        }

        // SBinSummary 테이블 생성
        private DataTable CreateSBinSummaryTable()
        {
            // Holds both the file-level bin definitions (SITE_NUM 255) and the per-site counts
            // written after each file.
            DataTable tSBinSummary = new DataTable("SBinSummary");

            tSBinSummary.Columns.Add("row_num", typeof(uint));
            tSBinSummary.Columns.Add("FileIndex", typeof(int));
            tSBinSummary.Columns.Add("ISP_NO", typeof(string));
            tSBinSummary.Columns.Add("HEAD_NUM", typeof(byte));
            tSBinSummary.Columns.Add("SITE_NUM", typeof(byte));
            tSBinSummary.Columns.Add("HBIN_NUM", typeof(ushort));
            tSBinSummary.Columns.Add("SBIN_PF", typeof(char));
            tSBinSummary.Columns.Add("SBIN_CNT", typeof(uint));
            tSBinSummary.Columns.Add("RETEST_CODE", typeof(char));
            tSBinSummary.Columns.Add("SBIN_NAM", typeof(string));

            // row_num is assigned from the row count before each add, so keys are unique in append
            // order.
            tSBinSummary.PrimaryKey = new DataColumn[] { tSBinSummary.Columns["row_num"] };

            return tSBinSummary;
        }

        // HBinSummary 테이블 생성
        private DataTable CreateHBinSummaryTable()
        {
            // Holds one total and good count per site per file, plus the 255 all-sites row.
            DataTable tHBinSummary = new DataTable("HBinSummary");

            tHBinSummary.Columns.Add("row_num", typeof(uint));
            tHBinSummary.Columns.Add("FileIndex", typeof(int));
            tHBinSummary.Columns.Add("ISP_NO", typeof(int));
            tHBinSummary.Columns.Add("HEAD_NUM", typeof(byte));
            tHBinSummary.Columns.Add("SITE_NUM", typeof(byte));
            tHBinSummary.Columns.Add("TOTN", typeof(uint));
            tHBinSummary.Columns.Add("RTST_CNT", typeof(uint));
            tHBinSummary.Columns.Add("ABRT_CNT", typeof(uint));
            tHBinSummary.Columns.Add("GOOD", typeof(uint));
            tHBinSummary.Columns.Add("FUNC_CNT", typeof(uint));

            // Keyed by row_num, which is taken from the row count at insert time.
            tHBinSummary.PrimaryKey = new DataColumn[] { tHBinSummary.Columns["row_num"] };

            return tHBinSummary;
        }

        // TestSummary 테이블 생성
        private DataTable CreateTestSummaryTable()
        {
            // Has the same key scheme as the other summary tables.
            DataTable tTestSummary = new DataTable("TestSummary");

            tTestSummary.Columns.Add("row_num", typeof(uint));
            tTestSummary.Columns.Add("FileIndex", typeof(int));
            tTestSummary.Columns.Add("ISP_NO", typeof(int));
            tTestSummary.Columns.Add("HEAD_NUM", typeof(byte));
            tTestSummary.Columns.Add("SITE_NUM", typeof(byte));
            tTestSummary.Columns.Add("TN", typeof(uint));
            tTestSummary.Columns.Add("DATA_TYP", typeof(char));
            tTestSummary.Columns.Add("EXEC_CNT", typeof(uint));
            tTestSummary.Columns.Add("FAIL_CNT", typeof(uint));
            tTestSummary.Columns.Add("ALARM_CNT", typeof(uint));
            tTestSummary.Columns.Add("TEST_NUM", typeof(string));
            tTestSummary.Columns.Add("SEQ_NAME", typeof(string));
            tTestSummary.Columns.Add("TEST_LABEL", typeof(string));
            tTestSummary.Columns.Add("OPT_FLAG", typeof(byte));
            tTestSummary.Columns.Add("TEST_TIM_AVG", typeof(float));
            tTestSummary.Columns.Add("TEST_MIN", typeof(float));
            tTestSummary.Columns.Add("TEST_MAX", typeof(float));
            tTestSummary.Columns.Add("TEST_SUMS", typeof(float));
            tTestSummary.Columns.Add("TEST_SQRS", typeof(float));

            // Primary Key 생성
            tTestSummary.PrimaryKey = new DataColumn[] { tTestSummary.Columns["row_num"] };

            return tTestSummary;
        }

        /// <summary>
        /// 측정치 테이블을 생성
        /// </summary>
        /// <param name="ProgName">프로그램명 (테이블명)</param>
        /// <returns></returns>
        private DataTable CreateMeasurementTable(string ProgName)
        {
            // The table is named after the program. These fixed columns come first, and one float
            // "TG" column per test is appended while the description lines are parsed.
            DataTable tMeasurement = new DataTable(ProgName);

            tMeasurement.Columns.Add("row_num", typeof(uint));
            tMeasurement.Columns.Add("FileIndex", typeof(int));
            tMeasurement.Columns.Add("PART_SEQ", typeof(int));
            tMeasurement.Columns.Add("SubProgName", typeof(string));
            tMeasurement.Columns.Add("ISP_NO", typeof(string));
            tMeasurement.Columns.Add("PART_NUM", typeof(uint));
            tMeasurement.Columns.Add("HEAD_NUM", typeof(byte));
            tMeasurement.Columns.Add("SITE_NUM", typeof(byte)); // 검사 Site
            tMeasurement.Columns.Add("X_COORD", typeof(short)); // X좌표
            tMeasurement.Columns.Add("Y_COORD", typeof(short)); // Y좌표
            tMeasurement.Columns.Add("HARD_BIN", typeof(ushort));
            tMeasurement.Columns.Add("SOFT_BIN", typeof(ushort));
            tMeasurement.Columns.Add("TEST_RSLT", typeof(char)); // P / F
            tMeasurement.Columns.Add("TEST_TIME", typeof(uint));
            tMeasurement.Columns.Add("PART_TXT", typeof(string));
            tMeasurement.Columns.Add("PART_FIX", typeof(string));
            // Columns[3] is SubProgName, which may be left null.
            tMeasurement.Columns[3].AllowDBNull = true;

            // Primary Key 생성
            tMeasurement.PrimaryKey = new DataColumn[] { tMeasurement.Columns["row_num"] };

            return tMeasurement;
        }

        /// <summary>
        /// The table takes the program name, the same as its measurement table, and is kept in the
        /// separate test-info DataSet. One row per test holds its name, limits and unit.
        /// </summary>
        public DataTable CreateTestInfo(string ProgName)
        {
            DataTable tTestInfo = new DataTable(ProgName);

            // row_num doubles as the number in the matching "TG" measurement column name.
            tTestInfo.Columns.Add("row_num", typeof(int));
            tTestInfo.Columns.Add("TN", typeof(uint));
            tTestInfo.Columns.Add("TEST_NUM", typeof(string));
            tTestInfo.Columns.Add("MLIR_TNAME", typeof(string));
            tTestInfo.Columns.Add("DATA_TYP", typeof(Char));
            tTestInfo.Columns.Add("RESULT_SCALE", typeof(sbyte));
            tTestInfo.Columns.Add("LOW_SCALE", typeof(sbyte));
            tTestInfo.Columns.Add("HIGH_SCALE", typeof(sbyte));
            // The lower limit comes from the LOW_LIMIT line and the upper limit from the FAIL
            // line. Each stays empty when its value is not a plain number within float range.
            tTestInfo.Columns.Add("MLOW_LIMIT", typeof(float));
            tTestInfo.Columns.Add("MUVL_LIMIT", typeof(float));
            tTestInfo.Columns.Add("INCHR_UNIT", typeof(string));
            tTestInfo.Columns.Add("LOW_SPEC", typeof(float));
            tTestInfo.Columns.Add("HIGH_SPEC", typeof(float));
            // Primary Key 생성
            tTestInfo.PrimaryKey = new DataColumn[] { tTestInfo.Columns["row_num"] };

            // The primary key on row_num rejects a second row with the same number. Load assigns
            // it from the row count, so each new row gets the next number.
            return tTestInfo;
        }


        #endregion
    }
}
