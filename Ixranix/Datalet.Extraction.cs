/*
 * Loads the data files listed in LotInfoTable into per-lot DataTables and lookup maps, and later
 * empties or releases that state. ExtractAll checks the license and wafer-map preconditions and
 * rebuilds every shared table and map. It then walks the lot rows in order. For each row it
 * selects or creates that lot's result and test-info tables, copies the row's settings into
 * fields, optionally impersonates a configured account, opens the file for one of two parsers and
 * back-fills test names. Fields such as CurrentResultTable, JobName and BaseTestId carry state
 * between rows, so later rows of a lot reuse its tables; TearDown releases most tables, Reset
 * empties only their rows, and MergeWaferMaps overlays one wafer map on another and recounts its
 * bins.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Data;
using System.Windows.Forms;
using Dalderen;
namespace Ixranix
{
    public partial class Datalet:Control
    {
        /// <summary>
        /// Stops with an error message when the wafer map is invalid or ChipIdPrefix fails
        /// verification. Otherwise it drops the tables and maps of any earlier run before reading
        /// the first file. TestCountByName is not reset here, so per-lot base counts survive
        /// between calls.
        /// </summary>
        public void ExtractAll()
        {
            this.ShowProgress = true;
            // The license path depends on the extract state: the Stdf state re-checks, and any
            // other state runs the normal check.
            if (this.GetExtractState() == StatusCode.Stdf)
            {
                this.RecheckLicense();
            }
            else this.CheckLicense();
            if (this.IsWaferMapValid && this.VerifyCode(this.ChipIdPrefix))
            {
                TestFailCountDict.Clear();
                // Schema tables are rebuilt empty, and the DataSets and hashtables are replaced
                // with new instances, each time extraction starts.
                this.BinInfoTable = this.BuildResultSchema();
                this.PartCountTable = this.CreatePartSchema();
                this.PartInfoTable = this.BuildLimitSchema();
                this.TestCountTable = this.CreateDetailSchema();
                this.SiteInfoTable = this.CreateStatsSchema();
                this.WaferInfoTable = this.CreateExtendedSchema();
                this.WaferConfigTable = this.BuildWaferConfigTable();
                this.ExponentByIndex = new System.Collections.Hashtable();
                this.ResultDataTables = new System.Data.DataSet();
                this.TestInfoTables = new System.Data.DataSet();
                this.TestTables = new System.Data.DataSet();
                this.HistoTestsTables = new System.Data.DataSet();
                this.ChannelMap = new System.Collections.Hashtable();
                this.TestIndexByName = new System.Collections.Hashtable();
                this.tableIndexByLot = new System.Collections.Hashtable();
                this.BinNameMap = new System.Collections.Hashtable();
                this.PartBinMap = new System.Collections.Generic.Dictionary<string, List<ushort>>();
                this.BinPartMap = new System.Collections.Generic.Dictionary<string, List<ushort>>();
                this.TestSetMap = new System.Collections.Generic.Dictionary<string, HashSet<string>>();
                // Both matrices are keyed by the sanitized lot key and filled per lot below; they
                // are reset once per run, not per file.
                this.PgmBinTestMatrix = new Dictionary<string, Dictionary<ushort, Dictionary<ushort, List<uint>>>>();
                PgmTestBinMatrix = new Dictionary<string, Dictionary<uint, KeyValuePair<ushort, ushort>>>();
                this.waferIndex = 0;
                this.LineNumber = 0;
                this.ChipLabel = "";
                ItemNames = new Dictionary<string, List<string>>();
                ItemCodes = new Dictionary<string, List<ushort>>();
                ParamMap = new System.Collections.Hashtable();
                for (int l = 0; l < this.LotInfoTable.Rows.Count; l++)
                {
                    // Cancellation is checked before each file starts; breaking here skips the
                    // remaining rows but still turns the progress display off.
                    if (Form1.GetCancelNextStatus())
                    {
                        break;
                    }
                    // EntryKeys, NameByCode, PatternMap and ChipInfoTable are rebuilt for every
                    // file, unlike the run-wide maps above.
                    this.EntryKeys = new System.Collections.Hashtable();
                    string LotID = this.LotInfoTable.Rows[l]["LOT_ID"].ToString();
                    this.CurrentFileKey = SanitizeTableName(LotID);
                    this.NameByCode = new System.Collections.Hashtable();
                    this.PatternMap = new System.Collections.Hashtable();
                    ChipInfoTable = BuildSummaryTable();
                    this.IsWriting = false;
                    
                    this.SequenceNumber = 1;
                    IsFilterEnabled = true;
                    // Both matrices get an entry the first time a lot key appears; a repeated key
                    // keeps the entries built from earlier files of that lot.
                    if (!PgmBinTestMatrix.ContainsKey(CurrentFileKey))
                    {
                        PgmBinTestMatrix.Add(CurrentFileKey, new Dictionary<ushort, Dictionary<ushort, List<uint>>>());
                        PgmTestBinMatrix[CurrentFileKey] = new Dictionary<uint, KeyValuePair<ushort, ushort>>();
                    }

                    // tableIndexByLot maps a LotID to the shared position of its tables in
                    // ResultDataTables and TestInfoTables. When the lot was seen before and
                    // differs from the previous row's lot, the current tables and both test
                    // lookups are switched back to it. When it equals JobName, the previous row
                    // was the same lot and its tables are already current.
                    if (this.tableIndexByLot.ContainsKey(LotID))
                    {
                        if (this.JobName != LotID)
                        {
                            this.CurrentResultTable = this.ResultDataTables.Tables[(int)this.tableIndexByLot[LotID]];
                            this.CurrentTestInfoTable = this.TestInfoTables.Tables[(int)this.tableIndexByLot[LotID]];
                            this.ChannelMap = this.BuildLookupTable(this.CurrentTestInfoTable, "TEST_NUM", "TEST_NAME");
                            this.TestIndexByName = this.BuildLookupTable(this.CurrentTestInfoTable, "TEST_NAME", "TEST_NUM");
                            // Restores the flag stored in BinNameMap after this lot's first file
                            // was parsed, and the base test id saved at the end of this lot's last
                            // row.
                            this.HasExistingTests = (bool)this.BinNameMap[LotID];
                            this.BaseTestId = this.TestCountByName[LotID];
                        }
                    }
                    else
                    {
                        this.CurrentTestInfoTable = this.CreateTestInfo(LotID);
                        this.TestInfoTables.Tables.Add(this.CurrentTestInfoTable);
                        this.ChannelMap = new System.Collections.Hashtable();
                        this.TestIndexByName = new System.Collections.Hashtable();
                        this.HasExistingTests = false;
                        this.CurrentResultTable = this.BuildNamedTable(LotID);
                        this.ResultDataTables.Tables.Add(this.CurrentResultTable);
                        // The index is read before adding, so it matches the position just given
                        // to both new tables: the third distinct lot gets 2.
                        this.tableIndexByLot.Add(LotID, this.tableIndexByLot.Count);
                        this.BaseTestId = 0U;
                    }
                    // The row's cells must parse: SPEC_ID as an int, INS_DATE as a date and
                    // TRIM_BAD_SORT as a bool such as True or False. A bad value throws out of
                    // ExtractAll and ends the loop.
                    this.DataFilePath = this.LotInfoTable.Rows[l]["FILE_PATH"].ToString();
                    this.LineNumber = int.Parse(this.LotInfoTable.Rows[l]["SPEC_ID"].ToString());
                    this.lotId = this.LotInfoTable.Rows[l]["PROGRAM"].ToString();
                    this.StartTime = System.DateTime.Parse(this.LotInfoTable.Rows[l]["INS_DATE"].ToString());
                    this.JobName = LotID;
                    this.OperatorName = this.LotInfoTable.Rows[l]["WORK_PKGCODE"].ToString();
                    this.productName = this.LotInfoTable.Rows[l]["TESTER_TYPE"].ToString();
                    this.PartLabel = this.LotInfoTable.Rows[l]["PROBER_TYPE"].ToString();
                    this.reverseByteOrder = bool.Parse(this.LotInfoTable.Rows[l]["TRIM_BAD_SORT"].ToString());
                    // These positions and flags are zeroed for each file, so values left by the
                    // previous file's parse do not carry into this row.
                    this.FirstRecordPosition = 0L;
                    this.LastPosition = 0L;
                    this.LastRecordPosition = 0L;
                    this.IsParsing = false;
                    this.HasWaferMap = false;
                    bool flag = false;
                    // Impersonation is used only when a directory user name is set; a blank or
                    // whitespace name reads the file under the current identity.
                    if (this.STDFDirUser.Trim() != "")
                    {
                        flag = true;
                    }
                    // When impersonation fails, the file is skipped, the error is recorded and the
                    // loop goes on to the next row.
                    if (!flag || this.ImpersonateUser(this.STDFDirUser, this.STDFDirDomain, this.STDFDirPass))
                    {
                        try
                        {
                        this.CurrentStream = new System.IO.FileStream(this.DataFilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                        // Builds progress text such as "Processing:2 of 5 data.stdf" for the
                        // second of five rows.
                        this.CurrentFile = "Processing:" + (l + 1).ToString() + " of " + this.LotInfoTable.Rows.Count.ToString() + " " + Path.GetFileName(this.CurrentStream.Name);
                        this.ByteOffset = this.CurrentStream.Length;
                        // TK_Type chooses the parser: TEST_INDEX uses ParseAllRecordsAlt, and
                        // every other value uses ParseRecords. ByteOffset holds the full file
                        // length and FileSize the stream position after parsing.
                        if (!(this.TK_Type == TestKeyType.TEST_INDEX)) ParseRecords(); else ParseAllRecordsAlt();
                        this.FileSize = this.CurrentStream.Position;
                        this.CurrentStream.Close();
                        this.EntryKeys.Clear();
                        this.EntryKeys = null;
                        // FILE_SIZE and PARSING_TIME receive FirstRecordPosition and LastPosition,
                        // which were zeroed before parsing and stay 0 unless the parser sets them.
                        LotInfoTable.Rows[l]["FILE_SIZE"] = FirstRecordPosition;
                        LotInfoTable.Rows[l]["PARSING_TIME"] = LastPosition;
                        // Only the first file of a lot records HasExistingTests; later files of
                        // that lot leave the stored flag unchanged.
                        if (!BinNameMap.ContainsKey(JobName))
                        {
                            BinNameMap.Add(JobName, HasExistingTests);
                        }
                        // Repair is offered for the first file that ends with IsParsing false
                        // while the run is not cancelled. EnableStdfRepair is then cleared, so
                        // later files in the run are not offered repair unless it is set again.
                        if (!IsParsing && !Form1.CancelNextFile && EnableStdfRepair)
                        {
                            PromptAndRepair(DataFilePath);
                            EnableStdfRepair = false;
                        }
                        // Builds a TEST_NUM to TEST_TXT map from TestCountTable. When a number
                        // appears in several rows the last row wins: rows (7, a) and (7, b) leave
                        // 7 mapped to b.
                        var sortdict = TestCountTable.AsEnumerable().Cast<DataRow>().Select(r => new KeyValuePair<uint, string>(Convert.ToUInt32(r["TEST_NUM"]), Convert.ToString(r["TEST_TXT"])));
                        Dictionary<uint, string> dict = new Dictionary<uint, string>();
                        foreach (var k in sortdict)
                        {
                            dict[k.Key] = k.Value;
                        }
                        // Test-info rows of the current lot whose BASE_UNITS is the literal EMPTY
                        // take both text and name from the map, and rows with no matching number
                        // keep their values. The TEST_NUM cell must hold a uint for the unboxing
                        // cast.
                        var infos = TestInfoTables.Tables[JobName].AsEnumerable().Cast<DataRow>().Where(r => (String)r["BASE_UNITS"] == "EMPTY");
                        if (infos.Count() > 0)
                        {
                            foreach (var info in infos)
                            {
                                uint tnum = (uint)info["TEST_NUM"];
                                if (dict.ContainsKey(tnum))
                                {
                                    info["TEST_TXT"] = dict[tnum];
                                    info["TEST_NAME"] = dict[tnum];
                                }
                            }
                        }
                        // Rows whose COND_UNITS is EMPTY get only TEST_TXT replaced, so their
                        // TEST_NAME keeps the parsed value.
                        infos = TestInfoTables.Tables[JobName].AsEnumerable().Cast<DataRow>().Where(r => (String)r["COND_UNITS"] == "EMPTY");
                        if (infos.Count() > 0)
                        {
                            foreach (var info in infos)
                            {
                                uint tnum = (uint)info["TEST_NUM"];
                                if (dict.ContainsKey(tnum))
                                {
                                    info["TEST_TXT"] = dict[tnum];
                                }
                            }
                        }

                        }
                        finally
                        {
                        // The impersonation is undone after the tables are filled or when parsing
                        // throws; an exception while parsing still leaves the stream open.
                        if (flag)
                        {
                            RevertImpersonation();
                        }
                        }
                    }
                    else
                    {
                        this.hasError = true;
                        this.errorMessage = GetMessage(15);
                    }
                    // Saves BaseTestId for this lot on every pass, including a failed
                    // impersonation, so a later row of the same lot resumes from it.
                    this.TestCountByName[LotID] = this.BaseTestId;
                }
            }
            else
            {
                this.hasError = true;
                this.errorMessage = GetMessage(6);
            }
            this.ShowProgress = false;
        }
        /// <summary>
        /// Each table that exists is passed to its matching Clear method and then set to null.
        /// SiteInfoTable, WaferConfigTable and WaferInfoTable are cleared but kept. The error state
        /// is then reset and a garbage collection forced. Every step checks for null first, so this
        /// can run before any extraction or more than once.
        /// </summary>
        public void TearDown()
        {
            if (this.LotInfoTable != null)
            {
                this.ClearLotInfo();
                this.LotInfoTable = null;
            }
            if (this.BinInfoTable != null)
            {
                this.ClearBinInfo();
                this.BinInfoTable = null;
            }
            if (this.PartCountTable != null)
            {
                this.ClearPartCount();
                this.PartCountTable = null;
            }
            if (this.PartInfoTable != null)
            {
                this.ClearPartInfo();
                this.PartInfoTable = null;
            }
            if (this.SiteInfoTable != null)
            {
                this.ClearSiteInfo();
            }
            if (this.WaferConfigTable != null)
            {
                this.ClearWaferConfig();
            }
            if (this.WaferInfoTable != null)
            {
                this.ClearWaferInfo();
            }
            if (this.TestTables != null)
            {
                this.ClearTestTables();
                this.TestTables = null;
            }
            if (this.TestInfoTables != null)
            {
                this.ClearTestInfo();
                this.TestInfoTables = null;
            }
            if (this.TestCountTable != null)
            {
                this.ClearTestCount();
                this.TestCountTable = null;
            }
            if (this.ResultDataTables != null)
            {
                this.ClearResultData();
                this.ResultDataTables = null;
            }
            if (this.NameByCode != null)
            {
                this.NameByCode.Clear();
                this.NameByCode = null;
            }
            if (this.PatternMap != null)
            {
                this.PatternMap.Clear();
                this.PatternMap = null;
            }
            if (this.ExponentByIndex != null)
            {
                this.ExponentByIndex.Clear();
                this.ExponentByIndex = null;
            }
            // Disposing here closes a stream left open when parsing threw, since ExtractAll closes
            // it only after the parser returns.
            if (this.CurrentStream != null)
            {
                this.CurrentStream.Dispose();
                this.CurrentStream = null;
            }
            this.errorMessage = "";
            this.errorCodeValue = 0U;
            this.hasError = false;
            System.GC.Collect();
        }
        /// <summary>
        /// Empties rows but keeps every table, DataSet and schema, so a new extraction can refill
        /// them. Each block runs only when its Loaded flag is set, and DataSets are emptied table
        /// by table.
        /// </summary>
        public void Reset()
        {
            if (this.IsLoaded)
            {
                this.LotInfoTable.Rows.Clear();
            }
            if (this.BinInfoLoaded)
            {
                this.BinInfoTable.Rows.Clear();
            }
            if (this.PartInfoLoaded)
            {
                this.PartInfoTable.Rows.Clear();
            }
            if (this.SiteInfoLoaded)
            {
                this.SiteInfoTable.Rows.Clear();
            }
            if (this.WaferInfoLoaded)
            {
                this.WaferInfoTable.Rows.Clear();
            }
            if (this.WaferConfigLoaded)
            {
                this.WaferConfigTable.Rows.Clear();
            }
            if (this.TestInfoTablesLoaded)
            {
                foreach (DataTable dataTable in this.TestInfoTables.Tables)
                {
                    dataTable.Rows.Clear();
                }
            }
            if (this.PartCountLoaded)
            {
                this.PartCountTable.Rows.Clear();
            }
            if (this.TestCountLoaded)
            {
                this.TestCountTable.Rows.Clear();
            }
            if (this.TestTablesLoaded)
            {
                foreach (DataTable dataTable2 in this.TestTables.Tables)
                {
                    dataTable2.Rows.Clear();
                }
            }
            if (this.ResultDataLoaded)
            {
                foreach (DataTable dataTable3 in this.ResultDataTables.Tables)
                {
                    dataTable3.Rows.Clear();
                }
            }
            if (this.NameByCode != null)
            {
                this.NameByCode.Clear();
            }
            if (this.NameByCode != null)
            {
                this.ExponentByIndex.Clear();
            }
            System.GC.Collect();
        }
        /// <summary>
        /// Logs on with the given credentials and duplicates the token, then starts impersonation
        /// and stores the context in ImpersonationContext for RevertImpersonation. ExtractAll
        /// passes the STDFDir user, domain and password in that order. Any failing step falls
        /// through to close whichever handles were obtained and return false.
        /// </summary>
        private bool ImpersonateUser(string c, string d, string e)
        {
            System.Security.Principal.WindowsIdentity windowsIdentity;
            IntPtr c2 = System.IntPtr.Zero;
            IntPtr intPtr = System.IntPtr.Zero;
            // Drops any impersonation the thread already has, so the logon runs under the process
            // identity.
            if (Datalet.RevertToSelf())
            {
                if (Datalet.LogonUser(c, d, e, 2, 0, ref c2) != 0)
                {
                    if (Datalet.DuplicateToken(c2, 2, ref intPtr) != 0)
                    {
                        windowsIdentity = new System.Security.Principal.WindowsIdentity(intPtr);
                        this.ImpersonationContext = windowsIdentity.Impersonate();
                        if (this.ImpersonationContext != null)
                        {
                            // On success both raw handles are closed before returning true, and
                            // the impersonation stays in effect through ImpersonationContext.
                            Datalet.CloseHandle(c2);
                            Datalet.CloseHandle(intPtr);
                            return true;
                        }
                    }
                }
            }
            if (c2 != System.IntPtr.Zero)
            {
                Datalet.CloseHandle(c2);
            }
            if (intPtr != System.IntPtr.Zero)
            {
                Datalet.CloseHandle(intPtr);
            }
            return false;
        }

        /// <summary>
        /// Must follow a successful ImpersonateUser because it undoes the stored context.
        /// ExtractAll calls it only when impersonation was requested and succeeded.
        /// </summary>
        private void RevertImpersonation()
        {
            this.ImpersonationContext.Undo();
        }

        /// <summary>
        /// Copies every non-null cell of source into target, converting between the two coordinate
        /// origins. Example: a source cell at column 2, with source MinX 5 and target MinX 3, lands
        /// in target column 2+5-3 = 4. A source larger than target in either dimension leaves
        /// target unchanged, and a cell that lands outside target's table is skipped.
        /// </summary>
        private Dalderen.WaferMapData MergeWaferMaps(Dalderen.WaferMapData target, Dalderen.WaferMapData source)
        {
            if (source.MapTable.Rows.Count > target.MapTable.Rows.Count || source.MapTable.Columns.Count > target.MapTable.Columns.Count)
            {
            }
            else
            {
                for (int r = 0; r < source.MapTable.Rows.Count; r++)
                {
                    for (int c = 0; c < source.MapTable.Columns.Count; c++)
                    {
                        if (source.MapTable.Rows[r][c] != System.DBNull.Value)
                        {
                            int xc = c + source.MinXCoord;
                            int yc = r + source.MinYCoord;
                            int nc = xc - target.MinXCoord;
                            int nr = yc - target.MinYCoord;
                            if (nc < 0 || nr < 0 || nr >= target.MapTable.Rows.Count || nc >= target.MapTable.Columns.Count) continue;
                            target.MapTable.Rows[nr][nc] = source.MapTable.Rows[r][c];
                        }
                    }
                }
                // Pass bins are unioned, so a bin counted as passing in either map passes in the
                // merged map.
                foreach (ushort bin in source.PassBinList)
                {
                    if (!target.PassBinList.Contains(bin))
                    {
                        target.PassBinList.Add(bin);
                    }
                }
                // For a bin number named in both maps, the target's name is kept.
                foreach (ushort key in source.BinNameDict.Keys)
                {
                    if (!target.BinNameDict.ContainsKey(key))
                    {
                        target.BinNameDict.Add(key, source.BinNameDict[key]);
                    }
                }
                // Retest count and the lot and wafer info are taken from source outright,
                // replacing target's.
                target.RetestCount = source.RetestCount;
                target.LotInfoDict = source.LotInfoDict;
                target.WaferInfoDict = source.WaferInfoDict;
                // Totals are recomputed from the merged grid rather than added, so cells
                // overwritten by source are not counted twice. Example: cells with bins 1, 1 and 5
                // and pass list {1} give BinSumDict {1: 2, 5: 1}, TotalCount 3, GoodCount 2 and
                // FailCount 1.
                target.BinSumDict.Clear();
                target.TotalCount = 0;
                target.GoodCount = 0;
                target.FailCount = 0;
                for (int r = 0; r < target.MapTable.Rows.Count; r++)
                {
                    for (int c = 0; c < target.MapTable.Columns.Count; c++)
                    {
                        if (target.MapTable.Rows[r][c] != System.DBNull.Value)
                        {
                            // The unboxing cast needs every filled cell to hold a ushort.
                            ushort bin = (ushort)target.MapTable.Rows[r][c];
                            if (target.BinSumDict.ContainsKey(bin))
                            {
                                target.BinSumDict[bin] = target.BinSumDict[bin] + 1;
                            }
                            else
                            {
                                target.BinSumDict[bin] = 1;
                            }
                            target.TotalCount++;
                            if (target.PassBinList.Contains(bin))
                            {
                                target.GoodCount++;
                            }
                            else
                            {
                                target.FailCount++;
                            }
                        }
                    }
                }
            }

            // Returns the same target instance, changed in place.
            return target;
        }
    }
}
