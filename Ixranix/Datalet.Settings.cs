/*
 * Holds the settings and working state of the Datalet control, plus helpers that turn its tables
 * into grouping choices and row-filter strings. The constructor checks the address and port, and
 * only when both are present does it pass them on and call Connect; otherwise it records an error.
 * GetGrps reads group definitions from an XML file. GetGrpValues lists the distinct values of one
 * group column. GetFilters and GetFiltersFirstPass turn a chosen group and value into a DataTable
 * filter expression. The table-based helpers read BinInfoTable, PartCountTable, WaferInfoTable and
 * LotInfoTable, so those must be filled before the helpers are called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Xml;
using System.IO.Compression;

namespace Ixranix
{
    public partial class Datalet:System.Windows.Forms.Control
    {
        // Properties
        #region Properties
        /// <summary>
        /// Must set up IP and port
        /// </summary>
        public Datalet(string ip, string port)
        {
            // This runs before the address check, so the cache exists and the error state is reset
            // even when the control is built with a missing IP or port.
            cache = new SystemInfoCollector();
            errorMessage = "";
            hasError = false;

            // Both values must be non-null and non-empty; a string of only spaces still passes
            // this check.
            if (!string.IsNullOrEmpty(ip) && !string.IsNullOrEmpty(port))
            {
                // The state becomes Initializing before the address, the port and Connect are
                // handled. Field initializers such as the separators have already run by this
                // point, so Connect sees the default settings.
                this.SetExtractState(StatusCode.Initializing);
                this.SetLastKeyFile(ip);
                this.SetKeyCache(port);
                this.Connect();

            }
            else
            {
                // No connection is attempted on this path; callers learn of it through
                // errorMessage and hasError, not through an exception.
                this.errorMessage = "ERROR: Must set up IP and port.";
                hasError = true;
            }


        }


        /// <summary>
        /// 모든 Lot의 모든 wafer에 분석에 사용된 Separator
        /// </summary>
        public string GroupColumn = "●";
        /// <summary>The name Form1 sets GroupColumn by: the capability report's separator.</summary>
        public string CmpSprtr { get => GroupColumn; set => GroupColumn = value; }

        /// <summary>
        /// 모든 Lot의 모든 wafer에 분석에 사용된 Comment
        /// </summary>
        public string SubGroupColumn = "";
        /// <summary>The name Form1 sets SubGroupColumn by: the capability report's comparator.</summary>
        public string CmpCmptr { get => SubGroupColumn; set => SubGroupColumn = value; }

        /// <summary>
        /// PTR를 읽는지에 대한 여부
        /// </summary>
        public bool CmpPTR = true;

        /// <summary>
        /// MPR를 읽는지에 대한 여부
        /// </summary>
        public bool IncludeMpr = true;

        /// <summary>
        /// FTR를 읽는지에 대한 여부
        /// </summary>
        public bool IncludeFtr = false;

        /// <summary>
        /// 분석시 Pass유무에 따라 CPK를 다르게 계산할지에 대한 유무
        /// </summary>
        public bool CmpCalculateCPKWithPass = false;

        /// <summary>
        /// 분석시 OA Outlier를 제외할것인지에 대한 유무
        /// </summary>
        public bool CmpExcludeOutlier = false;
        /// <summary>
        /// 分析时是否重新计算LL UL
        /// </summary>
        public bool CmpNewLimits = false;
        /// <summary>
        /// 分析时重新计算LL UL的计算方式
        /// </summary>
        public string CmpNewLimitsRule = "$NL{0}Keyword{0}3$MAX{0}3$MIN{0}3$OA{0}3$F{0}3";
        
        /// <summary>
        /// 모든 Lot에 대한 Test No에 대한 Test에 대한 상세정보 Separator(예전 사양이나 아직 호환성을 위해 있음)
        /// </summary>
        public string TestGroupColumn = "●";
        /// <summary>The name Form1 sets TestGroupColumn by: the test Pareto's separator.</summary>
        public string TpSprtr { get => TestGroupColumn; set => TestGroupColumn = value; }

        /// <summary>
        /// 모든 Lot에 대한 Test No에 대한 Bin에 대한 상세정보 Separator
        /// </summary>
        public string BinGroupColumn = "●";
        /// <summary>The name Form1 sets BinGroupColumn by: the bin Pareto's separator.</summary>
        public string BpSprtr { get => BinGroupColumn; set => BinGroupColumn = value; }

        /// <summary>
        /// 모든 Lot에 대한 TestHead에 대한 Separator
        /// </summary>
        public string GroupSeparator2 = "●";

        /// <summary>
        /// 모든 Lot에 대한 TestSite에 대한 Separator
        /// </summary>
        public string RunChartSeparator = "●";

        /// <summary>
        /// 모든 Lot에 대한 Sampling에 대한 Separator
        /// </summary>
        public string GroupSeparator = "●";

        /// <summary>
        /// 모든 Lot에 대한 ValueChange에 대한 Separator
        /// </summary>
        public string GroupColumn2 = "●";
        public string SecondGroupColumn = "";

        /// <summary>
        /// 모든 Lot에 대한 Retest에 대한 Separator
        /// </summary>
        public string RowSeparator = "●";

        /// <summary>
        /// 모든 Lot에 대한 Yield에 대한 Separator
        /// </summary>
        public string YieldSeparator = "×";

        /// <summary>
        /// 모든 Lot에 대한 Wafer Map에 대한 Separator
        /// </summary>
        public string WMSprtr = "●";

        private string[] SymbolTable = new string[] { "", "", "", "",
            "", "", "", "",
            "", "", "", "" };

        private string[] CodeNames = new string[] { "", "Wafer", "", "", "", "",
            "", "", "", "", "", "",
            "", "", "", "", "", "",
            "", "", "", "", "", "",
            "", "", "", "", "", "",
            "", "", "", "", "", "" };

        private int RetryLimit = 10;

        private Dictionary<ushort, string> BinNameByNumber = new Dictionary<ushort, string>();

        /// <summary>
        /// 모든 Lot에 대한 Part Information의 Separator
        /// </summary>
        public string PMSprtr = "●";

        private string[] ReportSections = new string[] { "SDR_FAAL", "SDR_SDRAMB2EL", "SDR_QSDRFARM", "SDR_BINSUM2INLINE",
                "SDR_SDRREG", "SDR_SDRATM", "SDR_SDREXM" };
        /// <summary>
        /// 모든 Lot에 대한 Part Flag Map에 대한 Separator
        /// </summary>
        public string PPFMSprtr = "●";
        private string[] ReportHeaders = new string[] { "PTR:NO_FAIL", "PTR:NO_OVERALL_RESULT_FLAG", "PTR:LOLIMIT_VIOLATION","PTR:HILIMIT_VIOLATION",
            "PTR:RESULT_UNRELIABLE", "PTR:TIMEOUT", "PTR:NOT_EXECUTED" };
        /// <summary>
        /// 모든 Lot에 대한 Binmap에 대한 Separator
        /// </summary>
        public string BinSeparator = "●";

        public string ChartSeparator = "●";

        public Dictionary<int, int> TestFailCountDict = new Dictionary<int, int>();

        /// <summary>
        /// All the Loaded flags start false, so each reads as not yet loaded until other code sets
        /// it.
        /// </summary>
        private bool IsLoaded = false;
        private bool BinInfoLoaded = false;
        private bool PartInfoLoaded = false;
        private bool LotInfoLoaded = false;
        private bool WaferConfigLoaded = false;
        private bool PartCountLoaded = false;
        private bool TestCountLoaded = false;
        private bool TestTablesLoaded = false;
        private bool HistoTestsLoaded = false;
        private bool WaferInfoLoaded = false;
        private bool ResultDataLoaded = false;
        private bool TestInfoTablesLoaded = false;

        /// <summary>
        /// Three levels of keys (a string, then a ushort, then another ushort) end in a list of
        /// uint values. Only the outer dictionary exists at construction, so inner dictionaries and
        /// lists must be created before values are added.
        /// </summary>
        public Dictionary<string, Dictionary<ushort, Dictionary<ushort, List<uint>>>> PgmBinTestMatrix = new Dictionary<string, Dictionary<ushort, Dictionary<ushort, List<uint>>>>();
        /// <summary>
        /// Under each string key a uint maps straight to one pair of ushort values, so the same
        /// uint under the same string can hold only one pair.
        /// </summary>
        public Dictionary<string, Dictionary<uint, KeyValuePair<ushort, ushort>>> PgmTestBinMatrix = new Dictionary<string, Dictionary<uint, KeyValuePair<ushort, ushort>>>();
        /// <summary>
        /// Values are nullable, so a byte key can be present with no uint attached.
        /// </summary>
        private Dictionary<byte, uint?> BinSiteMap = new Dictionary<byte, uint?>();

        private int ColumnOffset = 17;
        private bool reverseByteOrder = true;
        private int BytesConsumed = 0;
        private long FirstRecordPosition = 0L;
        private long LastPosition = 0L;
        private long LastRecordPosition = 0L;
        private int PassIndex = 1;
        private bool IsWriting = false;
        private string DataFilePath = "";
        private string WaferId = "";
        private int LineNumber = 0;
        private string lotId = "";
        private bool IsFirstLot = true;
        private string SetupName = "";
        private uint BaseTestId = 0u;
        private List<string> ErrorMessages = new List<string>();
        private int ErrorCount = 0;
        private string TesterName = "";
        private string OperatorName = "";
        private string productName = "";
        private string PartLabel = "";
        private string CurrentFileKey = "";
        private bool HasWaferMap = false;
        private bool HasExistingTests = false;
        private int waferIndex = 0;
        private string ChipLabel = "";
        private long TotalTestTime = 0L;
        private long MaxTestTime = 0L;
        private bool IsFilterEnabled = true;
        /// <summary>
        /// Eight slots that all start null.
        /// </summary>
        private DataRow[] ResultRowBuffer = new DataRow[8];
        private Dictionary<byte, ArrayList> RecordsByEntry = new Dictionary<byte, ArrayList>();
        private Dictionary<string, uint> TestCountByName = new Dictionary<string, uint>();
        private Hashtable NameByCode = new Hashtable();
        private Hashtable PatternMap = new Hashtable();
        private DataTable ChipInfoTable = null;
        private Hashtable ExponentByIndex = new Hashtable();
        private bool IsParsing = false;
        private Dictionary<string, List<ushort>> PartBinMap = new Dictionary<string, List<ushort>>();
        private Dictionary<string, List<ushort>> BinPartMap = new Dictionary<string, List<ushort>>();
        private Dictionary<string, HashSet<string>> TestSetMap = new Dictionary<string, HashSet<string>>();
        /// <summary>
        /// Despite the name it holds 36 characters, 0 through 9 and then A through Z, so the
        /// character at index n is the base-36 digit for n; for example index 10 is 'A' and index
        /// 35 is 'Z'.
        /// </summary>
        private char[] HexDigits = new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9',
            'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H', 'I', 'J', 'K', 'L', 'M',
            'N', 'O', 'P', 'Q', 'R', 'S', 'T', 'U', 'V', 'W', 'X', 'Y', 'Z' };
        private bool IsWaferMapValid = false;
        private string ChipIdPrefix = "";
        /// <summary>
        /// default(StatusCode) is the enum value zero, whether or not a member is named for it.
        /// </summary>
        private StatusCode OutputStatus = default(StatusCode);
        private string ReportFolder = "";
        private string LogFolder = "";
        private string SourceFile = "";
        private string TargetFile = "";
        private string FileFilter = "";
        private string ExtensionName = "";
        private string SiteName = "";
        private string ToolName = "";
        private string NullMarker = "";
        private string ValueDelimiter = "";
        private string LineDelimiter = "";
        private string QuoteText = "";
        private string CommentPrefix = "";
        private string errorMessage = "";
        private bool hasError = false;
        private bool hasWarning = false;
        private uint errorCodeValue = 0u;
        private string StatusText = "";
        private bool IsEnabled = true;
        private bool ShowProgress = false;
        private int ProgressPercent = 0;
        private string CurrentFileBaseName = "";
        private bool IsAborted = false;
        private bool IsPaused = false;
        private string UserName = "";

        public bool LotListContainRetestData = false;
        public bool AllRetestAll = true;
        public Dictionary<int, string> LotsRetestBinDict = new Dictionary<int, string>();

        private int RetestIndex = 0;

        public bool Flag_PTR = true;
        public bool Flag_MPR = true;
        public bool Flag_FTR = true;
        public bool Flag_TrimTName = true;
        public TestKeyType TK_Type = TestKeyType.TEST_NUM;
        public string ChipID_DTR_Filter = "";
        public string ChipIdType = "";

        private int CurrentIndex = -1;
        private List<byte> AddedKeys = new List<byte>();
        private Dictionary<byte, int> EntryCounts = new Dictionary<byte, int>();
        /// <summary>
        /// These four defaults start as DBNull.Value, so writing one into a DataRow stores a
        /// database null, not a CLR null.
        /// </summary>
        private object DefaultLotValue = System.DBNull.Value;
        private object DefaultWaferValue = System.DBNull.Value;
        private object DefaultSiteValue = System.DBNull.Value;
        private object DefaultPartValue = System.DBNull.Value;
        private string Unit = "";
        private Hashtable ParamMap = new Hashtable();
        private Dictionary<string, List<ushort>> ItemCodes = new Dictionary<string, List<ushort>>();
        private Dictionary<string, List<string>> ItemNames = new Dictionary<string, List<string>>();
        private Hashtable RowIndexByKey = new Hashtable();
        private Hashtable BinLimitMap = new Hashtable();


        private ReportMode ReportModeValue = default(ReportMode);


        #endregion


        #region Extensions
        /// <summary>
        /// Builds a two-column table of group choices from the Grp nodes whose Node attribute
        /// equals CFG_Name. ValName takes each node's Val attribute. DisName takes its trimmed
        /// text, or Val again when that text is blank; a node without Val throws. Errors from
        /// loading or from the XPath query surface as exceptions, since nothing here catches them.
        /// </summary>
        public System.Data.DataTable GetGrps(string MIR_CFG_FILE, string CFG_Name)
        {
            System.Data.DataTable gt = new System.Data.DataTable();
            gt.Columns.Add("ValName", typeof(string));
            gt.Columns.Add("DisName", typeof(string));

            System.Xml.XmlDocument cfg = new System.Xml.XmlDocument();
            // With no resolver, the document loads without fetching external resources such as
            // DTDs.
            cfg.XmlResolver = null;
            cfg.Load(MIR_CFG_FILE);
            string xPath = "/Config/Grp[@Node='" + CFG_Name + "']";

            System.Xml.XmlNodeList nodeConfigGrp = cfg.SelectNodes(xPath);
          
            foreach (System.Xml.XmlNode nd in nodeConfigGrp)
            {
                if (nd.InnerText.Trim() != "") gt.Rows.Add(new object[] { nd.Attributes["Val"].Value, nd.InnerText.Trim() });
                else gt.Rows.Add(new object[] { nd.Attributes["Val"].Value, nd.Attributes["Val"].Value });
            }
            // Three fixed rows are always appended after the configured ones, all with an empty
            // ValName, so they cannot be told apart by value alone. A file with no matching nodes
            // still yields these three rows.
            gt.Rows.Add(new object[] { "", "NONE" });
            gt.Rows.Add(new object[] { "", "-------------" });
            gt.Rows.Add(new object[] { "", "If NT, Na is empty." });

            return gt;
        }
        /// <summary>
        /// Returns the distinct values of column Grp as strings, with the source table chosen by
        /// the group name. A null Grp throws at the Trim call further down, and a blank one returns
        /// an empty array.
        /// </summary>
        public string[] GetGrpValues(string Grp)
        {
            // wafer no
            if ((Grp == "Wafno") || (Grp == "Wafer"))
            {
                // An empty filter with Grp as the sort selects every row ordered by that column,
                // so the list comes out sorted by the column's own type. For numeric wafer numbers
                // 3, 1, 3 the result is {"1", "3"}. DBNull values become empty strings.
                System.Data.DataRow[] dr = BinInfoTable.Select("", Grp);
                ArrayList ary = new ArrayList();
                for (int i = 0; i < dr.Length; i++)
                {
                    // ArrayList.IndexOf searches linearly, so this dedupe costs time in proportion
                    // to rows times distinct values; the first occurrence keeps its sorted place.
                    if (ary.IndexOf(dr[i][Grp].ToString()) < 0)
                        ary.Add(dr[i][Grp].ToString());
                }

                string[] retStr = new string[ary.Count];
                for (int i = 0; i < ary.Count; i++)
                {
                    retStr[i] = ary[i].ToString();
                }

                if (retStr.Length == 0)
                {
                    // PartCountTable is tried, with the same sort and dedupe, only when
                    // BinInfoTable gave no values at all.
                    dr = PartCountTable.Select("", Grp);
                    ary = new ArrayList();
                    for (int i = 0; i < dr.Length; i++)
                    {
                        if (ary.IndexOf(dr[i][Grp].ToString()) < 0)
                            ary.Add(dr[i][Grp].ToString());
                    }
                    retStr = new string[ary.Count];
                    for (int i = 0; i < ary.Count; i++)
                    {
                        retStr[i] = ary[i].ToString();
                    }
                }

                // With both tables empty the method still returns one entry, the literal "Wafer",
                // so these two group names never yield an empty array.
                if (retStr.Length == 0) retStr = new string[] { "Wafer" };
                return retStr;
            }
            else if (Grp == "Wafer_id")
            {
                // Wafer_id values come from WaferInfoTable in row order, not sorted, and are
                // trimmed before the duplicate check, so "W1" and "W1 " count as one.
                List<string> lstWafer = new List<string>();
                for (int i = 0; i < WaferInfoTable.Rows.Count; i++)
                {
                    string sWafer = WaferInfoTable.Rows[i][Grp].ToString().Trim();
                    if (!lstWafer.Contains(sWafer))
                        lstWafer.Add(sWafer);
                }
                string[] retStr = new string[lstWafer.Count];
                for (int i = 0; i < lstWafer.Count; i++)
                {
                    retStr[i] = lstWafer[i];
                }
                return retStr;
            }

            if (Grp.Trim() != "")
            {
                // Every other non-blank group name is treated as a column of LotInfoTable; a name
                // that is not a column there throws.
                System.Data.DataRow[] dr = LotInfoTable.Select("", Grp);
                ArrayList ary = new ArrayList();
                for (int i = 0; i < dr.Length; i++)
                {
                    if (ary.IndexOf(dr[i][Grp].ToString()) < 0)
                        ary.Add(dr[i][Grp].ToString());
                }

                string[] retStr = new string[ary.Count];
                for (int i = 0; i < ary.Count; i++)
                {
                    retStr[i] = ary[i].ToString();
                }
                return retStr;
            }

            return new string[0];
        }
        /// <summary>
        /// Returns a DataTable filter expression that limits rows to the chosen group value, or an
        /// empty string when no limit applies. The wafer groups filter on their own column. Any
        /// other group is mapped through LotInfoTable to the Waferset_name values of the matching
        /// lots.
        /// </summary>
        public string GetFilters(string Grp, string GrpValue)
        {
            string filterStr = "";
            // Single quotes are doubled so the value stays inside its quoted literal; for example
            // O'Neil becomes 'O''Neil'. A null value is treated as empty.
            string safeValue = (GrpValue ?? "").Replace("'", "''");
            if ((Grp == "Wafno") || (Grp == "Wafer") || (Grp == "Wafer_id"))
            {
                if (Grp == "Wafer_id")
                {
                    // Wafer_id compares as text, and an empty value gives Wafer_id = '' rather
                    // than an IS NULL test.
                    filterStr += Grp + " = '" + safeValue + "'";
                }
                else
                {
                    // GrpValue goes in as a quoted literal that is converted to the column type
                    // (for example "Wafno = '3'"); an empty value selects rows with no wafer number.
                    if (safeValue == "") filterStr += Grp + " IS NULL";
                    else filterStr += Grp + " = '" + safeValue + "'";
                }
            }
            else if (Grp.Trim() != "")
            {
                // Grp goes into the expression unquoted as a column name, while the value is
                // quoted.
                System.Data.DataRow[] dr = LotInfoTable.Select(Grp + " = '" + safeValue + "'", Grp);
                ArrayList ary = new ArrayList();
                for (int i = 0; i < dr.Length; i++)
                {
                    if (ary.IndexOf(dr[i]["Waferset_name"].ToString()) < 0)
                        ary.Add(dr[i]["Waferset_name"].ToString());
                }
                string[] retStr = new string[ary.Count];
                for (int i = 0; i < ary.Count; i++)
                {
                    retStr[i] = ary[i].ToString();
                }
                // When the matching lots give as many distinct Waferset_name values as
                // LotInfoTable has rows, every lot is covered and the filter stays empty. With
                // four lot rows of which two match, named A and B, the result is Waferset_name =
                // 'A' OR Waferset_name = 'B'. No match also leaves the filter empty, which
                // DataTable.Select reads as no filter.
                if (retStr.Length < LotInfoTable.Rows.Count)
                {
                    foreach (string str in retStr)
                    {
                        if (filterStr == "")
                            filterStr += "Waferset_name = '" + str.Replace("'", "''") + "'";
                        else
                            filterStr += " OR Waferset_name = '" + str.Replace("'", "''") + "'";
                    }
                }
            }

            if (filterStr.IndexOf("Waferset_name = '%'") > 0) filterStr = "" + filterStr + "";
            return filterStr;
        }
        /// <summary>
        /// Builds its expression by the same steps as GetFilters, with the same quoting, wafer
        /// cases and Waferset_name mapping, so equal inputs give equal strings from both.
        /// </summary>
        public string GetFiltersFirstPass(string Grp, string GrpValue)
        {
            string filterStr = "";
            string safeValue = (GrpValue ?? "").Replace("'", "''");
            if ((Grp == "Wafno") || (Grp == "Wafer") || (Grp == "Wafer_id"))
            {
                if (Grp == "Wafer_id")
                {
                    filterStr += Grp + " = '" + safeValue + "'";
                }
                else
                {
                    // An empty value for Wafno or Wafer becomes an IS NULL test, as in GetFilters.
                    if (safeValue == "") filterStr += Grp + " IS NULL";
                    else filterStr += Grp + " = '" + safeValue + "'";
                }
            }
            else if (Grp.Trim() != "")
            {
                System.Data.DataRow[] dr = LotInfoTable.Select(Grp + " = '" + safeValue + "'", Grp);
                ArrayList ary = new ArrayList();
                for (int i = 0; i < dr.Length; i++)
                {
                    if (ary.IndexOf(dr[i]["Waferset_name"].ToString()) < 0)
                        ary.Add(dr[i]["Waferset_name"].ToString());
                }
                string[] retStr = new string[ary.Count];
                for (int i = 0; i < ary.Count; i++)
                {
                    retStr[i] = ary[i].ToString();
                }
                // The filter lists the matched Waferset_name values joined by OR only when they
                // number fewer than the lot rows; otherwise it stays empty.
                if (retStr.Length < LotInfoTable.Rows.Count)
                {
                    foreach (string str in retStr)
                    {
                        if (filterStr == "")
                            filterStr += "Waferset_name = '" + str.Replace("'", "''") + "'";
                        else
                            filterStr += " OR Waferset_name = '" + str.Replace("'", "''") + "'";
                    }
                }
            }

            if (filterStr.IndexOf("Waferset_name = '%'") > 0) filterStr = "" + filterStr + "";
            return filterStr;
        }
        #endregion
    }
}
