/*
 * Holds the Datalet control's file-loading side: designer-visible properties over internal fields,
 * a licence gate, and STDF scanning. OpenFiles, SearchLot, SearchLots and GetTestsTable each run
 * RecheckLicense or CheckLicense, chosen by the extract state. They then require IsWaferMapValid
 * and VerifyCode(ChipIdPrefix) before touching any data. Each file is opened into the shared
 * CurrentStream and handed to ProcessStdfFile, which reads records until it has parsed the lot
 * record. Failures are reported through hasError, the errorCodeValue bit flags and ErrorMsg
 * instead of exceptions, so callers check ErrorFlag and ErrorMsg after each call.
 */
using System;
using System.Data;
using System.IO.Compression;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Text.RegularExpressions;
using MathNet.Numerics.Statistics;
using System.Drawing.Drawing2D;
using Ixranix;
namespace Ixranix
{
    /// <summary>
    /// Datalet
    /// </summary>
    public partial class Datalet : Control  
    {
        #region 宣告
        [Category("Datapar"), Description("Repair stdf file without asking")]
        public bool EnableStdfRepair
        {
            get
            {
                // Passes straight through to the IsAborted field in both directions.
                return IsAborted;
            }
            set
            {
                IsAborted = value;
            }
        }
        /// <summary>
        /// Is busy on extracting
        /// </summary>
        [Category("Datapar"), Description("Is busy on extracting, read only")]
        public bool IsBusy
        {
            get
            {
                // Reads ShowProgress, which SearchLot and SearchLots set to true on entry and back
                // to false just before they return.
                return ShowProgress;
            }
        }
        /// <summary>
        /// Progress
        /// </summary>
        [Category("Datapar"), Description("Percentage of progress, read only")]
        public int ProgressPercentage
        {
            get
            {
                return ProgressPercent;
            }
            set
            {
                // The search loops write this on every file as an integer percentage of the files
                // found so far.
                ProgressPercent = value;
            }
        }
        /// <summary>
        /// Current working file
        /// </summary>
        [Category("Datapar"), Description("File which is processing by Datalet, read only")]
        public string CurrentFile
        {
            get { return CurrentFileBaseName; }
            set { CurrentFileBaseName = value; }
        }
        /// <summary>
        /// Folder which stores stdf files
        /// </summary>
        [Category("Datapar"), Description("STDF file folder")]
        public string STDFDir
        {
            get
            {
                // Backed by the FileFilter field. ExtractGzFiles, SearchLot and SearchLots read it
                // as the folder to scan. Inside SearchLot a parameter also named FileFilter hides
                // the field, so only this property reaches the field there.
                return FileFilter;
            }
            set
            {
                FileFilter = value;
            }
        }
        /// <summary>
        /// Datalet 專用讀取Stdf的user
        /// </summary>
        [Category("Datapar"), Description("User name used to access STDF folder")]
        public string STDFDirUser
        {
            get
            {
                // Backed by ExtensionName. A non-blank value makes SearchLot and SearchLots
                // impersonate this user before reading STDFDir.
                return ExtensionName;
            }
            set
            {
                ExtensionName = value;
            }
        }
        /// <summary>
        /// Datalet 專用讀取Stdf的Domain name
        /// </summary>
        [Category("Datapar"), Description("Domain name used to access STDF folder")]
        public string STDFDirDomain
        {
            get
            {
                // Backed by SiteName. It is passed to ImpersonateUser as the domain.
                return SiteName;
            }
            set
            {
                SiteName = value;
            }
        }
        /// <summary>
        /// Datalet 專用讀取Stdf的user password
        /// </summary>
        [Category("Datapar"), Description("User password used to access STDF folder")]
        public string STDFDirPass
        {
            get
            {
                // Backed by ToolName. It is passed to ImpersonateUser together with the user and
                // domain.
                return ToolName;
            }
            set
            {
                ToolName = value;
            }
        }
        /// <summary>
        /// Datalet 儲存Key檔位置
        /// </summary>
        [Category("Datapar"), Description("Folder for save key file, default is Bin")]
        public string KeyDir
        {
            get
            {
                // Backed by QuoteText. ReadKeyFile receives this value as its path and checks it
                // with FileInfo, and RecheckLicense passes it to CheckLicenseFile.
                return QuoteText;
            }
            set
            {
                QuoteText = value;
            }
        }
        /// <summary>
        /// Datalet 錯誤訊息寫入路徑
        /// </summary>
        [Category("Datapar"), Description("Folder to save Datalet Error logs")]
        public string LogDir
        {
            get { return StatusText; }
            // Backed by StatusText. OpenLogFile writes a trailing backslash back through this
            // setter before building the log path.
            set { StatusText = value; }
        }
        /// <summary>
        /// Datalet發生錯誤時的訊息，呈現在錯誤顯示時，程式設計師可利用此訊息來做例外處理
        /// </summary>
        [Category("Datapar"), Description("Error Message, read only")]
        public string ErrorMsg
        {
            get { return errorMessage; }
            set { errorMessage = value; }
        }
        /// <summary>
        /// 當有異常錯誤時為True
        /// </summary>
        [Category("Datapar"), Description("Error Flag, read only")]
        public bool ErrorFlag
        {
            // Once set, hasError stays true until a later call resets it; of the methods here,
            // only SearchLots and RecheckLicense set it back to false.
            get { return hasError; }
        }
        /// <summary>
        /// 當有警示性錯誤時為True
        /// </summary>
        [Category("Datapar"), Description("Warning Flag, read only")]
        public bool WarningFlag
        {
            get { return hasWarning; }
        }
        /// <summary>
        /// 當發生錯誤時，紀錄錯誤訊息碼，0：無錯誤，1：CreateTestTables發生錯誤，2:檔案型態錯誤或損壞，4：nochart發生錯誤，8:CredateChart發生錯誤，16:CreateHistogram發生錯誤
        /// </summary>
        [Category("Datapar"), Description("Error Code, read only")]
        public uint ErrorCode
        {
            // Bits are OR'd in and never cleared here: 1 on every licence failure, 16 when
            // GetTestsTable finds no test data at the requested index.
            get { return errorCodeValue; }
        }
        /// <summary>
        /// Txt file output folder(summary,datalog)
        /// </summary>
        [Category("Datapar"), Description("Txt file output folder(summary,datalog)")]
        private string SummaryOutputDir
        { get { return NullMarker; } set { if (value.Substring(value.Length - 1, 1) != "\\")value += "\\"; NullMarker = value; } }
        /// <summary>
        /// Table ouput folder (Excel,CSV)
        /// </summary>
        [Category("Datapar"), Description("Table ouput folder (Excel,CSV)")]
        private string TableOutputDir
        { get { return LineDelimiter; } set { if (value.Substring(value.Length - 1, 1) != "\\")value += "\\"; LineDelimiter = value; } }
        /// <summary>
        /// Chart Image files output folder(Pareto,boxplot)
        /// </summary>
        [Category("Datapar"), Description("Chart Image files output folder(Pareto,boxplot)")]
        private string ChartOutputDir
        { get { return ValueDelimiter; } set { if (value.Substring(value.Length - 1, 1) != "\\")value += "\\"; ValueDelimiter = value; } }
        /// <summary>
        /// 快速解析
        /// </summary>
        [Category("Datapar"), Description("fast extracting mode")]
        public bool FastExtract
        { get { return IsEnabled; } set { IsEnabled = value; } }
        #endregion
        #region lib

        /// <summary>
        /// Returns the last path segment, so "C:\a\b.std" gives "b.std".
        /// </summary>
        private string GetFileNameOnly(string path)
        { return Path.GetFileName(path); }

        private string ReplaceByRegex(string input, string pattern, string replacement)
        {
            // A new Regex is built on each call. An invalid pattern throws ArgumentException to
            // the caller.
            Regex regToCheckOn = new Regex(pattern);
            string returnStr;
            returnStr = regToCheckOn.Replace(input, replacement);
            return returnStr;
        }

        /// <summary>
        /// Copies every column of the source row into the target row, matched by column name;
        /// target columns the source lacks keep their values. The target must have each source
        /// column name, or the indexer throws. A null source returns null and leaves the target
        /// untouched.
        /// </summary>
        private DataRow MergeDataRow(DataRow target, DataRow source)
        {
            // make sure that the source row isn't null
            if (source != null)
            {
                // get the source row's table.  This will be used to 
                // get the column names.
                DataTable drTable = source.Table;
                // iterate through all the columns in the source row table
                foreach (DataColumn column in drTable.Columns)
                {
                    // assign the current source row's value to the target row
                    target[column.ColumnName] = source[column.ColumnName];
                }
                // return the modified datarow.
                return target;
            }
            else
                return source;
        }

        /// <summary>
        /// 開啟一個檔案串流，用來寫入解析時的錯誤訊息
        /// </summary>
        /// <returns>FileStream</returns>
        private FileStream OpenLogFile()
        {
            // The backslash is written back through LogDir, so later reads of LogDir also end with
            // it. For example, "C:\Logs" becomes "C:\Logs\", and the log goes to
            // "C:\Logs\Datalet.log".
            if (!LogDir.EndsWith("\\"))
            {
                LogDir += "\\";
            }
            FileStream fr;
            string FinalLogFile = LogDir + "Datalet.log";
            FileInfo FileInfoInstance = new FileInfo(FinalLogFile);
            // An existing log is appended to and a missing one is created. The caller owns the
            // returned stream and must close it.
            if (FileInfoInstance.Exists)
            {
                fr = new FileStream(FinalLogFile, FileMode.Append, FileAccess.Write);
            }
            else
            {
                fr = new FileStream(FinalLogFile, FileMode.Create, FileAccess.Write);
            }
            return fr;
        }


        /// <summary>
        /// 透過 filter 過濾 LotInfoTable
        /// </summary>
        /// <param name="Filter"></param>
        /// <returns></returns>
        public DataTable FilterLot(string Filter)
        {
            // A blank filter returns LotInfoTable unchanged; a null filter throws at Trim.
            if (Filter.Trim() != "")
            {
                // Matching rows come back sorted by the LOT column.
                DataRow[] filteredRows = LotInfoTable.Select(Filter, "LOT");
                // With no matches, Clone keeps the schema with zero rows, so callers can still
                // bind columns.
                DataTable FilterInfo = filteredRows.Length != 0 ? filteredRows.CopyToDataTable() : LotInfoTable.Clone();
                // The old table object is emptied before it is replaced, so any reference a caller
                // kept to it now sees no rows.
                LotInfoTable.Rows.Clear();
                LotInfoTable = FilterInfo;
            }
            return LotInfoTable;
        }

        #region gzip
        private bool ExtractGzFiles(string FolderName)
        {
			bool DecompressSuccess = false;
            // The search runs over STDFDir and all of its subfolders.
            DirectoryInfo FileDir = new DirectoryInfo(STDFDir);
            FileInfo[] FileArray = FileDir.GetFiles("*.gz", SearchOption.AllDirectories);
            foreach (FileInfo FileItem in FileArray)
            {
                string FileFullLocation = FileItem.FullName;
                if (FileFullLocation.EndsWith(".gz"))
                {
                    // The decompressed file sits beside the archive without the ".gz" suffix, so
                    // "lot1.std.gz" yields "lot1.std".
                    string DecompressedFile = FileFullLocation.Substring(0, FileFullLocation.Length - 3);
					if (DecompressFile(FileFullLocation, DecompressedFile))
					{
						// The result is true when at least one archive decompressed. A
						// successfully decompressed archive is kept in place.
						DecompressSuccess = true;                    
					}
					else
					{
						// An archive that fails to decompress is deleted from the folder.
						FileItem.Delete();
					}                    
                }
                else
                {
                    FileItem.Delete();
                    ErrorMsg = "Files InDirs : file type error!!";
                    hasError = true;
                }
            }
			return DecompressSuccess;
        }

        #endregion
        public DataTable GetTestsTable(int TableIndex)
        {
            // The licence check runs on every call before the per-index tables are built.
            if (GetExtractState() == StatusCode.AUOLS)
            {
                RecheckLicense();
            }
            else
            {
                CheckLicense();
            }
            if (IsWaferMapValid && VerifyCode(ChipIdPrefix))
            {
                if (TestInfoTables != null && TestInfoTables.Tables.Count > TableIndex)
                {
                    // The first request for an index copies the source table and adds a Boolean
                    // "Flag" column. Later requests return that same cached copy. Tables.Add
                    // appends, so a copy lands at TableIndex only when every lower index was
                    // requested first.
                    if (TestTables.Tables.Count <= TableIndex)
                    {
                        TestTables.Tables.Add(TestInfoTables.Tables[TableIndex].Copy());
                        TestTables.Tables[TableIndex].Columns.Add("Flag", typeof(System.Boolean));
                    }

                    if (HistoTestsTables.Tables.Count <= TableIndex)
                    {
                        // The histogram table gets only the schema, including Flag, and starts
                        // empty; UpdateHistoTestsTable fills it.
                        HistoTestsTables.Tables.Add(TestTables.Tables[TableIndex].Clone());
                    }

                }
                else
                {
                    hasError = true;
                    ErrorMsg = "GetTestsTable Error: No RTDF data";
                    // Sets bit 16 of ErrorCode and returns an empty placeholder table named "Not
                    // Available" rather than null.
                    errorCodeValue |= 16;
                    return new DataTable("Not Available");
                }
                return TestTables.Tables[TableIndex];
            }
            else
            {
                // A licence failure returns null here, unlike the no-data case above, so callers
                // must handle both results.
                hasError = true;
                ErrorMsg = GetMessage(6);
                return null;
            }
        }

        public int UpdateHistoTestsTable(int TableIndex)
        {
            int addedCount = 0;
            // Each row's Flag must already hold a bool, because the cast throws on the DBNull that
            // a freshly added Flag column contains. Flagged rows are imported by value, and
            // calling this twice imports them twice.
            foreach (DataRow row in TestTables.Tables[TableIndex].Rows)
            {
                if ((bool)row["Flag"])
                {
                    HistoTestsTables.Tables[TableIndex].ImportRow(row);
                }
            }
            return addedCount;
        }

        private void CheckKeyState()
        {
            // Only the default extract state reads the key file here; any other state is delegated
            // to RecheckLicense.
            if (GetExtractState() == default(StatusCode))
            {
                int CheckLic = ReadKeyFile(KeyDir);
                if (CheckLic > 0)
                {
                    // A positive result is the number of days left, and it issues a new
                    // ChipIdPrefix that VerifyCode checks in the public loaders.
                    ChipIdPrefix = CreateRandomCode();
                    IsWaferMapValid = true;
                    // With fewer than 10 days left, ErrorMsg carries a notice built from messages
                    // 0 and 1 around the day count. For example, 7 days gives GetMessage(0) + "7"
                    // + GetMessage(1). hasError is not set in this case.
                    if (CheckLic < 10)
                    {
                        ErrorMsg = GetMessage(0) + CheckLic.ToString() + GetMessage(1);
                    }
                }
                else
                {
                    IsWaferMapValid = false;
                    // On failure the licence is marked invalid and TearDown runs before the
                    // message for the negative code is chosen.
                    TearDown();
                    switch (CheckLic)
                    {
                        case -999:
                            ErrorMsg = GetMessage(2);
                            break;
                        case -888:
                            ErrorMsg = GetMessage(3);
                            break;
                        case -777:
                            ErrorMsg = GetMessage(4);
                            break;
                        default:
                            ErrorMsg = GetMessage(5);
                            break;
                    }
                    hasError = true;
                    errorCodeValue |= 1;
                }
            }
            else
            {
                RecheckLicense();
            }
        }

        private void SetExtractState(StatusCode value)
        {
            OutputStatus = value;
        }

        private StatusCode GetExtractState()
        {
            return OutputStatus;
        }

        private void SetLastKeyFile(string value)
        {
            // The value is mirrored into SourceFile, so update it only through this setter.
            // Connect reads it as the licence server host.
            ReportFolder = value;
            SourceFile = ReportFolder;
        }

        private string GetLastKeyFile()
        {
            return ReportFolder;
        }

        private void SetKeyCache(string value)
        {
            // This cache value is likewise mirrored into TargetFile, so update it only through this
            // method.
            LogFolder = value;
            TargetFile = LogFolder;
        }

        private string GetKeyCache()
        {
            // Connect parses this value as the licence server port.
            return LogFolder;
        }

        /// <summary>
        /// Floating licence: opens a TCP connection to the licence server at the host and port the
        /// ip/port constructor stored (GetLastKeyFile, GetKeyCache) and reads the server's one-line
        /// answer. The server's protocol is not in the sources, so no answer grants a licence: a
        /// failed connection, a refusal or any answer leaves the licence refused, with the reason in
        /// ErrorMsg.
        /// </summary>
        private void Connect()
        {
            string reason;
            try
            {
                using (System.Net.Sockets.TcpClient client = new System.Net.Sockets.TcpClient())
                {
                    // Here int.Parse throws FormatException for a non-numeric cache, and a failed
                    // connection makes Wait throw AggregateException. The catch below reports
                    // either one.
                    if (!client.ConnectAsync(GetLastKeyFile(), int.Parse(GetKeyCache())).Wait(5000))
                        throw new TimeoutException("no answer within 5 s");
                    client.ReceiveTimeout = 5000;
                    reason = new StreamReader(client.GetStream()).ReadLine() ?? "closed by the server";
                }
            }
            catch (Exception ex)
            {
                // GetBaseException unwraps the AggregateException from Wait, so the message shown
                // is the underlying socket or format error.
                reason = ex.GetBaseException().Message;
            }
            IsWaferMapValid = false;
            hasError = true;
            errorCodeValue |= 1;
            // This writes the backing field directly; it is the same field the ErrorMsg property
            // sets.
            errorMessage = "ERROR: Licence server " + GetLastKeyFile() + ":" + GetKeyCache() + " refused the licence: " + reason;
        }

        #endregion
        #region Function
        private string[] ParseKeyPair(string data)
        {
            string[] bit = new string[0];
            try
            {
                data = DecryptText(data);
                // The first five characters of the decrypted text are dropped. Text shorter than
                // five characters throws here and lands in the catch.
                data = data.Substring(5, data.Length - 5);
                string data2 = DecodeKey(data);
                bit = data2.Split('-');
                // Only an exact two-part split is accepted. For example, "X-Y" returns {"X","Y"},
                // while "X-Y-Z" or "XY" returns an empty array.
                if (bit.Length != 2)
                    bit = new string[] { };
            }
            catch (Exception)
            {
                // On any exception, hasError is set with message 3 and the empty array is
                // returned.
                hasError = true;
                ErrorMsg = GetMessage(3);
            }
            return bit;
        }

        private void RecheckLicense()
        {
            {
                // Clears the error flag first, so a successful recheck erases an earlier error
                // state; errorCodeValue is not cleared.
                hasError = false;
                // The result is read like ReadKeyFile's: positive means days remaining, and -999,
                // -888 or -777 select the failure message.
                int CheckLic = CheckLicenseFile(KeyDir);
                if (CheckLic > 0)
                {
                    ChipIdPrefix = CreateRandomCode();
                    IsWaferMapValid = true;
                    if (IsWaferMapValid)
                    {
                        if (IsWaferMapValid)
                        {
                            double dataVersion = 40;
                            if (dataVersion >= 1)
                            {
                                IsWaferMapValid = true;
                                if (CheckLic < 10)
                                {
                                    // As in CheckKeyState, fewer than 10 remaining days puts a
                                    // notice in ErrorMsg without setting hasError.
                                    ErrorMsg = GetMessage(0) + CheckLic.ToString() + GetMessage(1);
                                }
                            }
                            else
                            {
                                IsWaferMapValid = false;
                                ErrorMsg = GetMessage(16); hasError = true;
                            }
                        }
                        else
                        {
                            ErrorMsg = GetMessage(16);
                            hasError = true;
                        }
                    }
                }
                else
                {
                    IsWaferMapValid = false;
                    switch (CheckLic)
                    {
                        case -999:
                            ErrorMsg = GetMessage(2);
                            break;

                        case -888:
                            ErrorMsg = GetMessage(3);
                            break;

                        case -777:
                            ErrorMsg = GetMessage(4);
                            break;

                        default:
                            ErrorMsg = GetMessage(5);
                            break;
                    }
                    hasError = true;
                    errorCodeValue |= 1;
                }
            }
        }
        #endregion

        private int CheckRemainingDays(int[] demo, string Sn)
        {
            int pass_days = 0;
            bool Check = true;
            // The last three values must equal the first three plus the fixed offsets 1001, 2008
            // and 2010. For example, demo[0] = 1 requires demo[3] = 1002.
            if (!(demo[0] + 1001 == demo[3]))
                Check = false;

            if (!(demo[1] + 2008 == demo[4]))
                Check = false;

            if (!(demo[2] + 2010 == demo[5]))
                Check = false;

            if (Check)
            {
                // Sn must contain at least one '-'; with no second part, bit[1] throws
                // IndexOutOfRangeException, which is not caught here.
                string[] bit = Sn.Split('-');

                // The two halves of Sn must match the machine and host keys, each padded to twelve
                // characters.
                string year = new string(PadToTwelve(BuildMachineKey()));
                string date = new string(PadToTwelve(BuildHostKey()));

                {
                    if (bit[0] != year)
                    {
                        Check = false;
                    }

                    if (bit[1] != date)
                    {
                        Check = false;
                    }
                }
            }

            if (Check)
            {
                // The allowance adds the first three values as years, months and days using 365
                // and 30. For example, {1, 2, 3} gives 365 + 60 + 3 = 428 days.
                pass_days = demo[0] * 365 + demo[1] * 30 + demo[2];
                // This counts the whole days elapsed from the date text in string-table entry
                // 25604 up to today.
                int pass_day = (int)(DateTime.Now.Date - DateTime.Parse(StringTable.StringTable.Lookup(25604))).TotalDays;

                // Continuing the example, 400 elapsed days leaves 428 - 400 = 28. A remainder of
                // zero or less returns -777, and any failed check above returns -888.
                if (pass_days - pass_day > 0)
                {
                    return pass_days - pass_day;
                }
                else
                {
                    return -777;
                }
            }

            else return -888;
        }

        /// <summary>
        /// 取得License剩餘天數，error code -999 = 找不到檔案、-888 檔案驗證失敗、-777 Lic已到期
        /// </summary>
        /// <param name="file">檔案路徑</param>
        /// <returns>剩餘天數</returns>
        private int ReadKeyFile(string file)
        {
            FileInfo FileHandle = new FileInfo(file);
            if (FileHandle.Exists)
            {
                // The decrypted buffer is read with a shared cursor, index, that each Read and
                // Skip call advances.
                byte[] lic_buf = DecryptFileContents(file);

                int index = 0;

                string data = "";

                int[] Demo = new int[6];
                // Layout after a 4-byte prefix: six entries, each of two chars, an Int32 stored in
                // Demo, a char, an Int32 length, two chars, then that many bytes skipped. Five
                // characters from each entry feed the key text.
                SkipBytes(lic_buf, ref index, 4);
                for (int i = 0; i < 6; i++)
                {
                    data += ReadChar(lic_buf, ref index).ToString();
                    data += ReadChar(lic_buf, ref index).ToString();

                    Demo[i] = ReadInt32(lic_buf, ref index);
                    data += ReadChar(lic_buf, ref index).ToString();

                    int Len = ReadInt32(lic_buf, ref index);
                    data += ReadChar(lic_buf, ref index).ToString();
                    data += ReadChar(lic_buf, ref index).ToString();
                    SkipBytes(lic_buf, ref index, Len);

                    // The separator from string-table entry 6 goes between entries, not after the
                    // last, so six entries are joined by five separators.
                    if (i != 5)
                        data += StringTable.StringTable.Lookup(6);
                }
                data = DecodeKey(data);

                // Demo and the decoded key text both go to ValidateDays, whose result is the
                // method's return value.
                return ValidateDays(Demo, data);
            }
            else
            {
                return -999;//license file not found
            }
        }

        #region Functions

        private void ProcessStdfFile()
        {
            try
            {
                // PreCheck runs once, and IsPaused is cleared before the first record header is
                // read.
                PreCheck(CurrentStream);
                IsPaused = false;
                int recordCount = 0;
                int headerResult = 0;
                headerResult = ReadFileHeader(CurrentStream);
                // In practice the loop ends only when a header read returns a negative value, when
                // the lot record has set IsPaused, or on an exception. The break on IsPaused below
                // fires even while fewer than 100 records have been counted.
                while (!IsPaused || recordCount < 100)
                {
                    // A negative header result shows a message box, so in this method a bad header
                    // becomes UI and not an ErrorFlag.
                    if (headerResult < 0)
                    {
                        MessageBox.Show(StringTable.StringTable.Lookup(33620), StringTable.StringTable.Lookup(33820), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        break;
                    }
                    if (IsPaused)
                    {
                        break;
                    }
                    // recordType and recordSubType are fields that the switch reads after each
                    // ReadFileHeader call. In STDF, (0,10) is the File Attributes Record and
                    // (1,10) the Master Information Record.
                    switch (recordType)
                    {
                        case 0:
                            if (recordSubType == 10)
                                ReadByteOrderFlag(CurrentStream);
                            else
                                ReadRecordPayload(CurrentStream);
                            recordCount++;
                            break;
                        case 1:
                            if (recordSubType == 10)
                            {
                                ParseLotRecord(CurrentStream);
                                // Once the lot record is parsed, IsPaused stops the scan, so
                                // records after it in the file are not read here.
                                IsPaused = true;
                            }
                            else
                                ReadRecordPayload(CurrentStream);
                            recordCount++;
                            break;
                        case 50:
                            // Type 50 records are consumed but, unlike every other branch, do not
                            // increase recordCount.
                            if (recordSubType == 30)
                                ReadCountedString(CurrentStream, ref BytesConsumed);
                            else
                                ReadRecordPayload(CurrentStream);
                            break;
                        default:
                            ReadRecordPayload(CurrentStream);
                            recordCount++;
                            break;
                    }
                    headerResult = ReadFileHeader(CurrentStream);
                }
            }
            catch (Exception)
            {
                // Any exception during parsing is shown in a message box and swallowed; the caller
                // closes CurrentStream afterward.
                MessageBox.Show(StringTable.StringTable.Lookup(33858), StringTable.StringTable.Lookup(12650), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private void SortFilesBySize(ref FileInfo[] files)
        {
            // The array is sorted in place with DelegateCache.Instance.CompareByCreationTime.
            Array.Sort<FileInfo>(files, DelegateCache.Instance.CompareByCreationTime);
        }

        /// <summary>
        /// 開啟所有檔案並且解析其內容取出TestTables資料，此方法為非同步作業，但可透過事件偵測是否作業完成
        /// </summary>
        /// <param name="FileNames">檔案路徑陣列(string[])，可包含路徑與檔名</param>
        /// <param name="DecompressGz">是否將gz壓縮檔解壓縮</param>
        /// <param name="Redo">是否做重新執行，Ture:無論是否已跑過，都再跑一次。False:曾跑過，就不再跑，直接讀取原資料表</param>
        /// <param name="AppendFiles">True：native
        /// False：clear native
        /// </param>
        public bool OpenFiles(string[] FileNames, bool DecompressGz, bool Redo, bool AppendFiles)
        {
            // Returns false after the licence passes, whether or not any file was read, and true
            // when the licence check fails.
            if (GetExtractState() == StatusCode.AUOLS) { RecheckLicense(); } else CheckLicense();
            if (IsWaferMapValid && VerifyCode(ChipIdPrefix))
            {
                // The non-short-circuit '|' still evaluates both sides. Files are read when
                // nothing is loaded yet or when Redo is set.
                if (!IsLoaded | Redo)
                {
                    // With AppendFiles false, LotInfoTable is replaced by a fresh empty schema.
                    // With true, new results go into the existing table.
                    if (!AppendFiles)
                    {
                        LotInfoTable = BuildTestInfoSchema();
                    }
                    FileInfo[] fileInfos = new FileInfo[FileNames.Length];
                    for (int i = 0; i < FileNames.Length; i++) fileInfos[i] = new FileInfo(FileNames[i]);
                    SortFilesBySize(ref fileInfos);
                    // The sorted order is written back into the caller's FileNames array, so the
                    // caller sees its array reordered.
                    for (int i = 0; i < FileNames.Length; i++) FileNames[i] = fileInfos[i].FullName;
                    for (int i = 0; i < FileNames.Length; i++)
                    {
                        string FileNow = FileNames[i];
                        if (DecompressGz && FileNames[i].EndsWith(".gz"))
                        {
                            // With decompression on, "a.std.gz" is extracted to "a.std" and that
                            // file is parsed. The return value of DecompressFile is not checked,
                            // so opening a missing result throws from the FileStream constructor.
                            FileNow = FileNames[i].Substring(0, FileNames[i].Length - 3);
                            DecompressFile(FileNames[i], FileNow);
                        }

                        CurrentStream = new System.IO.FileStream(FileNow, FileMode.Open, System.IO.FileAccess.Read);
                        DataFilePath = FileNow;
                        SetupTime = File.GetLastWriteTime(FileNow);
                        // File size in megabytes with two decimals; 3,145,728 bytes gives "3.00
                        // MB".
                        WaferId = (CurrentStream.Length / 1024.0 / 1024.0).ToString("F2") + " MB";
                        ProcessStdfFile();

                        CurrentStream.Close();
                    }
                }
                return false;
            }
            else
            {
                hasError = true;
                ErrorMsg = GetMessage(6);
                return true;
            }
        }

        /// <summary>
        /// 開啟所有檔案並且解析其內容取出TestTables資料，此方法為非同步作業，但可透過事件偵測是否作業完成
        /// </summary>
        /// <param name="Filter">DataRow Filter string</param>
        /// <param name="Redo">是否做重新執行，Ture:無論是否已跑過，都再跑一次。False:曾跑過，就不再跑，直接讀取原資料表</param>
        /// <param name="DecompressGz">是否將gz壓縮檔解壓縮</param>
        /// <param name="FileFilter">filter string for files</param>
        /// <param name="SearchType">True:Direct Match False:Contains</param>
        public void SearchLot(string Filter, bool Redo, bool DecompressGz, string FileFilter, bool SearchType)
        {
            // IsBusy reports true from here until the last line, including when the licence check
            // fails.
            ShowProgress = true;
            if (GetExtractState() == StatusCode.AUOLS) { RecheckLicense(); } else CheckLicense();
            if (IsWaferMapValid && VerifyCode(ChipIdPrefix))
            {
                if (!IsLoaded | Redo)
                {
                    // Every run starts LotInfoTable from an empty schema, so earlier lots are
                    // discarded.
                    LotInfoTable = BuildTestInfoSchema();
                    bool LogInHost = false;
                    if (STDFDirUser.Trim() != "")
                    {
                        LogInHost = true;
                    }
                    //如果非空值 就要判斷使用者名稱與密碼是否正確
                    if (!LogInHost || ImpersonateUser(STDFDirUser, STDFDirDomain, STDFDirPass) == true)
                    {
                        if (DecompressGz)
                        {
                            ExtractGzFiles(STDFDir);
                        }

                        DirectoryInfo tstdirInf = new DirectoryInfo(STDFDir);
                        string SearchString = "*.std*";
                        if (SearchType)
                        {
                            // With SearchType true the filter becomes a file-name prefix, so
                            // "LOT1" searches "LOT1*.std*". Only the top folder is searched.
                            SearchString = FileFilter + SearchString;
                        }
                        try
                        {
                            FileInfo[] FI = tstdirInf.GetFiles(SearchString, SearchOption.TopDirectoryOnly);
                            int ij = 0;
                            foreach (FileInfo ffi in FI)
                            {
                                // Integer progress: with 3 files this reports 33, 66 and 100.
                                ProgressPercentage = ++ij * 100 / FI.Length;
                                CurrentFile = Path.GetFileNameWithoutExtension(ffi.Name);
                                DataFilePath = ffi.FullName;
                                WaferId = (ffi.Length / 1024.0 / 1024.0).ToString("F2") + " MB";
                                try
                                {
                                    CurrentStream = new System.IO.FileStream(ffi.FullName, FileMode.Open, System.IO.FileAccess.Read);
                                    ProcessStdfFile();

                                    CurrentStream.Close();
                                }
                                catch (Exception)
                                {
                                    // A file that cannot be opened or read only replaces ErrorMsg.
                                    // hasError stays unchanged and the loop moves on to the next
                                    // file.
                                    ErrorMsg = StringTable.StringTable.Lookup(33924);
                                }
                            }
                        }
                        catch (Exception)
                        {
                            ErrorMsg = StringTable.StringTable.Lookup(33986);
                        }
                        // The row filter applies only when SearchType is false, that is, when the
                        // file name was not narrowed by FileFilter.
                        if (!SearchType)
                        {
                            if (Filter.Trim() != "")
                            {
                                try
                                {
                                    DataRow[] drs = LotInfoTable.Select(Filter, "LOT");
                                    // No match empties the rows but keeps the schema. A malformed
                                    // filter expression leaves the table unfiltered and puts the
                                    // exception text in ErrorMsg.
                                    if (drs.Length != 0)
                                        LotInfoTable = drs.CopyToDataTable();
                                    else LotInfoTable.Rows.Clear();
                                }
                                catch (Exception ex)
                                {
                                    ErrorMsg = ex.ToString();
                                }
                            }
                        }
                        // Impersonation is reverted only after the scan and filter, which both run
                        // under the impersonated identity.
                        if (LogInHost)
                        {
                            RevertImpersonation();
                        }
                    }
                    else
                    {
                        hasError = true;
                        ErrorMsg = GetMessage(15);
                    }
                }
            }
            else
            {
                hasError = true;
                ErrorMsg = GetMessage(6);
            }
            ShowProgress = false;
        }
        public void SearchLots(string FileNameFilter, string ContentFilter, bool Redo, bool DecompressGz)
        {
            // Unlike SearchLot, this resets hasError and ErrorMsg, so the flags afterward describe
            // this run only.
            hasError = false;
            ErrorMsg = "";
            ShowProgress = true;
            if (GetExtractState() == StatusCode.AUOLS) { RecheckLicense(); } else CheckLicense();
            if (IsWaferMapValid && VerifyCode(ChipIdPrefix))
            {
                if (!IsLoaded | Redo)
                {
                    LotInfoTable = BuildTestInfoSchema();
                    bool LogInHost = false;
                    if (STDFDirUser.Trim() != "")
                    {
                        LogInHost = true;
                    }
                    //如果非空值 就要判斷使用者名稱與密碼是否正確
                    if (!LogInHost || ImpersonateUser(STDFDirUser, STDFDirDomain, STDFDirPass) == true)
                    {
                        if (DecompressGz)
                        {
                            ExtractGzFiles(STDFDir);
                        }

                        DirectoryInfo tstdirInf = new DirectoryInfo(STDFDir);
                        string SearchString = "*.std*";
                        // A non-blank file-name filter is matched anywhere before the extension,
                        // so "A12" searches "*A12*.std*".
                        if (FileNameFilter.Trim() != "")
                        {
                            SearchString = "*" + FileNameFilter.Trim() + SearchString;
                        }
                        try
                        {
                            FileInfo[] FI = tstdirInf.GetFiles(SearchString, SearchOption.TopDirectoryOnly);
                            int ij = 0;
                            foreach (FileInfo ffi in FI)
                            {
                                ProgressPercentage = ++ij * 100 / FI.Length;
                                CurrentFile = Path.GetFileNameWithoutExtension(ffi.Name);
                                // DataFilePath receives the bare file name here, while SearchLot
                                // and OpenFiles store the full path.
                                DataFilePath = ffi.Name;
                                WaferId = (ffi.Length / 1024.0 / 1024.0).ToString("F2") + " MB";
                                try
                                {
                                    // A failure on one file is swallowed silently, and the scan
                                    // continues with the next file.
                                    CurrentStream = new System.IO.FileStream(ffi.FullName, FileMode.Open, System.IO.FileAccess.Read);
                                    ProcessStdfFile();

                                    CurrentStream.Close();
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                        catch (Exception)
                        {
                            // Only a failure to list the folder sets hasError here.
                            hasError = true;
                            ErrorMsg = StringTable.StringTable.Lookup(33986);
                        }
                        if (ContentFilter.Trim() != "")
                        {
                            try
                            {
                                // Matching rows are sorted by LOT. As in SearchLot, no match keeps
                                // the schema with zero rows.
                                DataRow[] drs = LotInfoTable.Select(ContentFilter, "LOT");
                                if (drs.Length != 0)
                                    LotInfoTable = drs.CopyToDataTable();
                                else LotInfoTable.Rows.Clear();
                            }
                            catch (Exception ex)
                            {
                                ErrorMsg = ex.ToString();
                            }
                        }
                        // Runs on every path that impersonated, because exceptions from the scan
                        // and filter are caught above.
                        if (LogInHost)
                            RevertImpersonation();
                    }
                    else
                    {
                        hasError = true;
                        ErrorMsg = GetMessage(15);
                    }
                }
            }
            else
            {
                hasError = true;
                ErrorMsg = GetMessage(6);
            }
            // IsBusy drops back to false here on every path, including when the licence check
            // fails.
            ShowProgress = false;
        }
        #endregion
    }
}
