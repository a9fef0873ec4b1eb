/*
 * Holds the state of a WinForms control that reads a binary record stream into ADO.NET tables and
 * data sets, and offers two static helpers for charts. The constructor gives every table, map,
 * counter and string setting its starting value. It then sets KeyDir and calls CheckLicense as its
 * last two steps. GetStdevOfList and RegularAxisRuler are pure functions that use no instance
 * state. The P/Invoke declarations wrap the Win32 calls for logging on as another account,
 * duplicating and closing its token, and reverting to the process identity; ImpersonationContext
 * holds the WindowsImpersonationContext type that such a token leads to.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Data;
using System.Linq;
using System.Security.Principal;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Ixranix
{
    public partial class Datalet : Control
    {
        private SystemInfoCollector cache;
        /// <summary>
        /// Starts empty in the constructor, keyed by an unsigned 16-bit number.
        /// </summary>
        private Dictionary<ushort, string> LabelByNumber;
        public DataTable BinInfoTable;
        public DataTable PartInfoTable;
        private bool SiteInfoLoaded;
        public DataTable WaferConfigTable;
        public DataTable TestInfoTable;
        public DataTable PartCountTable;
        public DataTable TestCountTable;
        public DataSet TestTables;
        public DataSet HistoTestsTables;
        public DataSet TestInfoTables;
        /// <summary>
        /// The fields from here to SequenceNumber track the record being read and where the reader
        /// stands; the constructor zeroes them all except SequenceNumber, which starts at 1.
        /// </summary>
        private ushort RecordLength;
        private byte recordType;
        private byte recordSubType;
        private long ByteOffset;
        private long FileSize;
        private int SequenceNumber;
        private DateTime SetupTime;
        private FileStream CurrentStream;
        private FileStream LogStream;
        private StreamWriter LogWriter;
        private DateTime StartTime;
        private string JobName;
        private byte HeadIndex;
        private DateTime EndTime;
        private DataTable CurrentResultTable;
        private DataTable CurrentTestInfoTable;
        private Hashtable EntryKeys;
        private Hashtable ChannelMap;
        private Hashtable TestIndexByName;
        private Hashtable BinNameMap;
        private WindowsImpersonationContext ImpersonationContext;
        public string GroupField;
        /// <summary>The name ChartSetup reads GroupField by: the probability chart's separator.</summary>
        public string PSprtr { get => GroupField; set => GroupField = value; }
        private ushort CurrentSiteNumber;
        private sbyte CurrentScale;
        public DataTable TestCountTable_ForRepair;
        private DateTime LastSaveTime;

        /// <summary>
        /// Bound to the ANSI entry point LogonUserA, so the strings are marshalled as ANSI. As with
        /// the Win32 BOOL it maps to, the int result is nonzero on success, and the new token comes
        /// back through the ref argument.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "LogonUserA")]
        private static extern int LogonUser(string userName, string domain, string password, int logonType, int logonProvider, ref IntPtr token);

        /// <summary>
        /// SetLastError is true, so after a zero result Marshal.GetLastWin32Error gives the failure
        /// code. The duplicate token arrives in the ref argument and, like any token, must later go
        /// to CloseHandle.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "DuplicateToken", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern int DuplicateToken(IntPtr existingToken, int impersonationLevel, ref IntPtr duplicateToken);

        /// <summary>
        /// Ends any impersonation on the calling thread so it runs as the process identity again;
        /// false means the call failed.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "RevertToSelf", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool RevertToSelf();

        /// <summary>
        /// Releases a Win32 handle such as a token from LogonUser or DuplicateToken; each handle
        /// should be closed once.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "CloseHandle", CharSet = CharSet.Auto)]
        private static extern bool CloseHandle(IntPtr handle);


        /// <summary>
        /// Gives the sample standard deviation, dividing by Count minus one. Mean is not computed
        /// here, so the caller must pass the mean of this same list. Example: {1, 2, 3} with mean 2
        /// gives squares 1, 0, 1, sum 2, variance 2 / 2 = 1, result 1. A list of one item gives 0 /
        /// 0, which is NaN in float.
        /// </summary>
        public static float GetStdevOfList(List<float> DataList, float Mean)
        {
            float VarianceOfList = (DataList.Select(item => (item - Mean) * (item - Mean)).ToList()).Sum() / (DataList.Count - 1);
            return (float)Math.Sqrt((double)VarianceOfList);
        }

        /// <summary>
        /// Chooses round axis bounds and a round step around [min, max], aiming for about numSteps
        /// intervals. Returns {maximum, minimum, increment, interval count}. Example: min 0, max 7,
        /// numSteps 5 gives step 1.4, tens 10, norm 0.14 snapped to 0.2, increment 2, maximum 8,
        /// minimum 0, count 4.
        /// </summary>
        public static double[] RegularAxisRuler(double min, double max, int numSteps)
        {
            double[] kaka = new double[4];

            // range
            if (min == max)
            {
                // A zero range would make step zero and Log10 give negative infinity, so equal
                // bounds are pulled apart first. max is widened using the already lowered min, so
                // the spread is uneven: min = max = 10 with numSteps 5 gives min 8 and max 11.6.
                if (min != 0)
                {
                    min -= Math.Abs(min / numSteps);
                    max += Math.Abs(min / numSteps);
                }
                else
                {
                    // Both bounds are zero, so no fraction of them can widen the range; a fixed -1
                    // to 1 range is used.
                    min = -1;
                    max = 1;
                }
            }
            double range = max - min;

            // steps
            double step = range / numSteps;
            // tens is the smallest power of ten at or above step, so step / tens lies in (0.1, 1].
            // An exact power such as step 1 gives tens 1 and norm 1.
            double tens = Math.Pow(10, System.Math.Ceiling(Math.Log10(step)));

            // Snaps the scaled step up to the next of 0.1, 0.2, 0.25, 0.5 or 1, so the increment
            // is always one of these times a power of ten.
            double norm = step / tens;
            if (norm <= 0.1)
                norm = 0.1;
            else if (norm <= 0.2)
                norm = 0.2;
            else if (norm <= 0.25)
                norm = 0.25;
            else if (norm <= 0.5)
                norm = 0.5;
            else
                norm = 1;

            double increment = norm * tens;

            // axis min/max
            double maximum = System.Math.Ceiling(max / increment) * increment;
            double minimum = System.Math.Floor(min / increment) * increment;

            kaka[0] = maximum;      //Max
            kaka[1] = minimum;      //Min
            kaka[2] = increment;    //step
            // Count of intervals between the rounded bounds; it is computed in double, so it can
            // be slightly off a whole number and callers may need to round it.
            kaka[3] = (maximum - minimum) / increment;  //Number

            return kaka;
        }

        #region 建構式 Datalet()
        /// <summary>
        /// Assigns defaults in one pass. KeyDir is set to the application startup folder just
        /// before CheckLicense, so it already holds that folder when the check runs.
        /// </summary>
        public Datalet()
        {
            cache = new SystemInfoCollector();

            GroupColumn = StringTable.StringTable.Lookup(658);
            SubGroupColumn = StringTable.StringTable.Lookup(790);
            CmpPTR = true;
            IncludeMpr = true;
            IncludeFtr = false;
            CmpCalculateCPKWithPass = false;
            CmpExcludeOutlier = false;
            CmpNewLimits = false;
            CmpNewLimitsRule = StringTable.StringTable.Lookup(13792);
            TestGroupColumn = StringTable.StringTable.Lookup(790);
            BinGroupColumn = StringTable.StringTable.Lookup(790);
            GroupSeparator2 = StringTable.StringTable.Lookup(790);
            RunChartSeparator = StringTable.StringTable.Lookup(790);
            GroupSeparator = StringTable.StringTable.Lookup(790);
            GroupColumn2 = StringTable.StringTable.Lookup(790);
            SecondGroupColumn = StringTable.StringTable.Lookup(658);
            RowSeparator = StringTable.StringTable.Lookup(790);
            YieldSeparator = StringTable.StringTable.Lookup(806);
            WMSprtr = StringTable.StringTable.Lookup(790);
            // Twelve symbol strings, each read from StringTable by its numeric key.
            SymbolTable = new string[] { StringTable.StringTable.Lookup(13808), StringTable.StringTable.Lookup(13822), StringTable.StringTable.Lookup(13834), StringTable.StringTable.Lookup(13844), StringTable.StringTable.Lookup(13860), StringTable.StringTable.Lookup(13876), StringTable.StringTable.Lookup(13900), StringTable.StringTable.Lookup(13920), StringTable.StringTable.Lookup(13942), StringTable.StringTable.Lookup(13958), StringTable.StringTable.Lookup(13970), StringTable.StringTable.Lookup(13982) };
            // Thirty-six code names, each looked up from StringTable.
            CodeNames = new string[] { StringTable.StringTable.Lookup(9506), StringTable.StringTable.Lookup(13994), StringTable.StringTable.Lookup(14000), StringTable.StringTable.Lookup(14006), StringTable.StringTable.Lookup(14012), StringTable.StringTable.Lookup(14018), StringTable.StringTable.Lookup(14024), StringTable.StringTable.Lookup(14030), StringTable.StringTable.Lookup(14036), StringTable.StringTable.Lookup(14042), StringTable.StringTable.Lookup(2220), StringTable.StringTable.Lookup(14048), StringTable.StringTable.Lookup(14054), StringTable.StringTable.Lookup(14060), StringTable.StringTable.Lookup(14066), StringTable.StringTable.Lookup(14072), StringTable.StringTable.Lookup(14078), StringTable.StringTable.Lookup(14084), StringTable.StringTable.Lookup(14090), StringTable.StringTable.Lookup(14096), StringTable.StringTable.Lookup(14102), StringTable.StringTable.Lookup(14108), StringTable.StringTable.Lookup(14114), StringTable.StringTable.Lookup(14120), StringTable.StringTable.Lookup(14126), StringTable.StringTable.Lookup(14132), StringTable.StringTable.Lookup(14138), StringTable.StringTable.Lookup(14144), StringTable.StringTable.Lookup(14150), StringTable.StringTable.Lookup(836), StringTable.StringTable.Lookup(14156), StringTable.StringTable.Lookup(14162), StringTable.StringTable.Lookup(14168), StringTable.StringTable.Lookup(14174), StringTable.StringTable.Lookup(14180), StringTable.StringTable.Lookup(14186) };
            RetryLimit = 10;
            LabelByNumber = new Dictionary<ushort, string>();
            PMSprtr = StringTable.StringTable.Lookup(790);
            // ReportSections and ReportHeaders, two lines below, both hold seven entries.
            ReportSections = new string[] { StringTable.StringTable.Lookup(14192), StringTable.StringTable.Lookup(14212), StringTable.StringTable.Lookup(14224), StringTable.StringTable.Lookup(14246), StringTable.StringTable.Lookup(14268), StringTable.StringTable.Lookup(14284), StringTable.StringTable.Lookup(14300) };
            PPFMSprtr = StringTable.StringTable.Lookup(790);
            ReportHeaders = new string[] { StringTable.StringTable.Lookup(14310), StringTable.StringTable.Lookup(14328), StringTable.StringTable.Lookup(14346), StringTable.StringTable.Lookup(14364), StringTable.StringTable.Lookup(14382), StringTable.StringTable.Lookup(14400), StringTable.StringTable.Lookup(14418) };
            BinSeparator = StringTable.StringTable.Lookup(790);
            ChartSeparator = StringTable.StringTable.Lookup(790);

            #region Table初始化
            // Each table below is set to null together with its loaded flag set to false, so no
            // data counts as loaded until a load assigns both.
            TestFailCountDict = new Dictionary<int, int>();

            LotInfoTable = null;
            IsLoaded = false;

            BinInfoTable = null;
            BinInfoLoaded = false;

            PartInfoTable = null;
            PartInfoLoaded = false;

            SiteInfoTable = null;
            SiteInfoLoaded = false;

            WaferConfigTable = null;
            WaferConfigLoaded = false;

            TestInfoTable = null;

            PartCountTable = null;
            PartCountLoaded = false;

            TestCountTable = null;
            TestCountLoaded = false;

            TestTables = null;
            TestTablesLoaded = false;

            HistoTestsTables = null;
            HistoTestsLoaded = false;

            WaferInfoTable = null;
            WaferInfoLoaded = false;

            ResultDataTables = null;
            ResultDataLoaded = false;

            TestInfoTables = null;
            TestInfoTablesLoaded = false;

            // PgmBinTestMatrix nests three levels: a string key, then two ushort keys, down to a
            // list of uint values. PgmTestBinMatrix maps a string key and a uint key to a pair of
            // ushort values.
            PgmBinTestMatrix = new Dictionary<string, Dictionary<ushort, Dictionary<ushort, List<uint>>>>();
            PgmTestBinMatrix = new Dictionary<string, Dictionary<uint, KeyValuePair<ushort, ushort>>>();

            BinSiteMap = new Dictionary<byte, uint?>();
            ColumnOffset = 17;
            RecordLength = 0;
            recordType = 0;
            recordSubType = 0;
            // reverseByteOrder starts true, so multi-byte values are byte-swapped unless a later
            // step turns this off.
            reverseByteOrder = true;
            BytesConsumed = 0;
            ByteOffset = 0;
            FileSize = 0;
            FirstRecordPosition = 0;
            LastPosition = 0;
            LastRecordPosition = 0;
            // SequenceNumber starts at 1, while the other counters and positions nearby start at
            // zero.
            SequenceNumber = 1;
            IsWriting = false;
            DataFilePath = "";
            WaferId = "";
            SetupTime = new DateTime();
            CurrentStream = null;
            LogStream = null;
            LogWriter = null;
            LineNumber = 0;
            lotId = "";
            IsFirstLot = true;
            SetupName = "";
            StartTime = new DateTime();
            BaseTestId = 0;
            ErrorMessages = new List<string>();
            ErrorCount = 0;
            JobName = "";
            OperatorName = "";
            productName = "";
            PartLabel = "";
            CurrentFileKey = "";
            HasWaferMap = false;
            HasExistingTests = false;

            waferIndex = 0;
            HeadIndex = 0;
            ChipLabel = "";
            EndTime = new DateTime();
            TotalTestTime = 0;
            MaxTestTime = 0;
            IsFilterEnabled = true;

            // ResultRowBuffer is a fixed array of eight DataRow slots, all null at first; the
            // array does not grow.
            ResultRowBuffer = new DataRow[8];
            RecordsByEntry = new Dictionary<byte, ArrayList>();

            CurrentTestInfoTable = null;
            CurrentResultTable = null;
            EntryKeys = null;

            ChannelMap = null;

            TestIndexByName = null;

            tableIndexByLot = null;

            TestCountByName = new Dictionary<string, uint>();

            BinNameMap = null;

            NameByCode = new Hashtable();

            PatternMap = new Hashtable();

            ChipInfoTable = null;

            ExponentByIndex = new Hashtable();
            IsParsing = false;

            PartBinMap = new Dictionary<string, List<ushort>>();
            BinPartMap = new Dictionary<string, List<ushort>>();
            TestSetMap = new Dictionary<string, HashSet<string>>();
            // HexDigits holds 36 characters, 0 to 9 then A to Z, so any index from 0 to 35 picks
            // one character.
            HexDigits = new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H', 'I', 'J', 'K', 'L', 'M', 'N', 'O', 'P', 'Q', 'R', 'S', 'T', 'U', 'V', 'W', 'X', 'Y', 'Z' };
            IsWaferMapValid = false;
            ChipIdPrefix = "";
            OutputStatus = default(StatusCode);
            ReportFolder = StringTable.StringTable.Lookup(14436);
            LogFolder = StringTable.StringTable.Lookup(14458);
            SourceFile = "";
            TargetFile = "";
            FileFilter = "";
            ExtensionName = "";
            SiteName = "";
            ToolName = "";
            // NullMarker, ValueDelimiter and LineDelimiter all start from the same StringTable
            // entry, and QuoteText and CommentPrefix share another.
            NullMarker = StringTable.StringTable.Lookup(10794);
            ValueDelimiter = StringTable.StringTable.Lookup(10794);
            LineDelimiter = StringTable.StringTable.Lookup(10794);
            QuoteText = StringTable.StringTable.Lookup(14470);
            CommentPrefix = StringTable.StringTable.Lookup(14470);
            errorMessage = "";
            hasError = false;
            hasWarning = false;
            IsEnabled = true;
            ShowProgress = false;

            ProgressPercent = 0;
            CurrentFileBaseName = "";
            IsAborted = false;
            IsPaused = false;

            errorCodeValue = 0;
            StatusText = "";
            UserName = "";
            LotListContainRetestData = false;
            AllRetestAll = true;
            LotsRetestBinDict = new Dictionary<int, string>();

            GroupField = StringTable.StringTable.Lookup(790);
            CurrentSiteNumber = 0;
            Flag_PTR = true;
            Flag_MPR = true;
            Flag_FTR = true;
            Flag_TrimTName = true;
            // Test key type starts as TestKeyType.TEST_NUM, and the Flag_ switches for PTR, MPR,
            // FTR and trimmed test names all start true.
            TK_Type = TestKeyType.TEST_NUM;
            ChipID_DTR_Filter = "";
            ChipIdType = StringTable.StringTable.Lookup(14482);

            // CurrentIndex starts at -1, unlike the other counters and positions, which start at
            // zero.
            CurrentIndex = -1;
            AddedKeys = new List<byte>();
            EntryCounts = new Dictionary<byte, int>();
            CurrentScale = 0;
            // DBNull.Value is the ADO.NET marker for a database null, so these defaults can go
            // straight into DataRow cells.
            DefaultLotValue = DBNull.Value;
            DefaultWaferValue = DBNull.Value;
            DefaultSiteValue = DBNull.Value;
            DefaultPartValue = DBNull.Value;
            Unit = "";
            ParamMap = new Hashtable();
            ItemCodes = new Dictionary<string, List<ushort>>();
            ItemNames = new Dictionary<string, List<string>>();

            RowIndexByKey = new Hashtable();
            BinLimitMap = new Hashtable();

            // Unlike TestCountTable, which starts null, this table is created at once, empty and
            // with no columns.
            TestCountTable_ForRepair = new DataTable();

            ReportModeValue = default(ReportMode);
            errorMessage = "";
            hasError = false;
            #endregion

            KeyDir = Application.StartupPath;
            CheckLicense();
        }
        #endregion
    }
}
