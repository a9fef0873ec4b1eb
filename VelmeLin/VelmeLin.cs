/*
 * Parses text WAT reports in a fixed layout into ADO.NET DataSets: one set of per-file info tables
 * (lot, site, part count, bin, test count, wafer), one test definition table per spec, and one
 * result table per spec with one float column per test. Load reads each listed file line by line.
 * Lines before the === marker fill the file's LOTINFO row and select or create the spec's tables.
 * Later lines add test definitions, units and limits, and buffer measurement rows. After each file
 * the buffered rows are written to the spec's result table, and part count, site and wafer rows
 * are derived from them. The dictionary fields let files of the same spec share tables and column
 * mappings within one Load call.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.IO;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Data;
using Dalderen;
using System.ComponentModel;

namespace Dalderen
{
    /// <summary>
    /// A caller assigns FileNameList, attaches handlers to ReportError and ExtractionComplete, then
    /// calls Load. Results arrive only through ExtractionComplete, since Load returns nothing.
    /// </summary>
    public class VelmeLin
    {
        #region class member
        public event ProgressChangedEventHandler ProgressChanged;
        public event ExtractionCompleteEventHandler ExtractionComplete;
        /// <summary>
        /// Raised with a message string when a listed path is missing or a file's first line lacks
        /// the product ID marker.
        /// </summary>
        public event ErrorHappendEventHandler ReportError;

        /// <summary>
        /// Maps a spec name to the position of its tables in both TestSpecTableSet and RawDataSet.
        /// The two sets receive a new spec's tables together, so one index serves both.
        /// </summary>
        Dictionary<string, int> ProgramTableIdx_Dict = new Dictionary<string, int>();
        /// <summary>
        /// Per spec name, maps a test name to its TestInfo row index. A test seen in an earlier
        /// file with the same spec reuses its row and result column.
        /// </summary>
        Dictionary<string, Dictionary<string, int>> TestInfoDictDict = new Dictionary<string, Dictionary<string, int>>();
        /// <summary>
        /// Per spec name, maps a header token position (1 for the first test after the WAF label)
        /// to a TestInfo row index. The units and limit lines use it.
        /// </summary>
        Dictionary<string, Dictionary<int, int>> ColIdx_TiIdx_Dict_Dict = new Dictionary<string, Dictionary<int, int>>();
        /// <summary>
        /// Per spec name, maps a header token position to a ResultData column index. Each
        /// measurement value is placed through it.
        /// </summary>
        Dictionary<string, Dictionary<int, int>> ColIdx_RdIdx_Dict_Dict = new Dictionary<string, Dictionary<int, int>>();
        /// <summary>
        /// These are the three sets handed to ExtractionComplete. Load replaces each with a new
        /// DataSet, so a set passed to an earlier ExtractionComplete is not altered by a later
        /// Load.
        /// </summary>
        DataSet InfoTableSet = new DataSet();
        DataSet TestSpecTableSet = new DataSet();
        DataSet RawDataSet = new DataSet();

        #region tmp values
        /// <summary>
        /// LID of the file being parsed. It also equals that file's row index in LOTINFO, because
        /// each file that passes the existence check adds one LOTINFO row and advances this by one.
        /// </summary>
        int file_idx = 0;
        string CurrProgramName = "";
        /// <summary>
        /// Written into HEAD_NUM of result, part count and wafer rows. It is reset to 0 for each
        /// file.
        /// </summary>
        byte HeadNum = 0;
        /// <summary>
        /// Lot ID from the latest Lot ID line, copied into each buffered result row and each wafer
        /// row. It is reset only at the start of Load.
        /// </summary>
        string CurrLotID = "";
        string CurrWaferID = "";
        /// <summary>
        /// Chooses between the two placement paths in the data section. It is set false at the
        /// start of each file.
        /// </summary>
        bool HasTestDefinition = false;
        #endregion
        #endregion

        /// <summary>
        /// Only the descriptive properties are set here; FileNameList stays null until the caller
        /// assigns it.
        /// </summary>
        public VelmeLin()
        {
            this.Title = "VelmeLin";
            this.Desc = "Load Tallevik new format WAT files to CALRERA";
            // Filter text is pairs of a display label and a wildcard pattern, all joined by |,
            // here for .wat and .txt files.
            this.FileExtFilter = "TALLEVIK WAT|*.wat|TXT|*.txt";
        }

        #region Base loader property
        public string Title
        {
            get;
            set;
        }

        public string Desc
        {
            get;
            set;
        }

        public string FileExtFilter
        {
            get;
            set;
        }

        /// <summary>
        /// Load walks this list in order. An entry's position among the files that exist decides
        /// its LID.
        /// </summary>
        public List<string> FileNameList
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// Runs synchronously: resets state, builds the six info tables, parses each file in turn,
        /// then raises ExtractionComplete once. Files of one spec end up in one TestInfo table and
        /// one result table, told apart by LID.
        /// </summary>
        public void Load()
        {
            #region clear variables
            // Cleared together with the DataSets below, since its values are table positions
            // inside those sets.
            ProgramTableIdx_Dict.Clear();
            InfoTableSet = new DataSet();
            TestSpecTableSet = new DataSet();
            RawDataSet = new DataSet();
            CurrProgramName = "";
            file_idx = 0;
            CurrLotID = "";
            CurrWaferID = "";
            
            #region create info table
            // Info tables are created once per Load and shared by all files; each row carries LID
            // to say which file it came from.
            DataTable lotinfo = CreateLotInfo();
            InfoTableSet.Tables.Add(lotinfo);

            DataTable siteinfo = CreateSiteInfo();
            InfoTableSet.Tables.Add(siteinfo);

            DataTable partcount = CreatePartCount();
            InfoTableSet.Tables.Add(partcount);

            DataTable bininfo = CreateBinInfo();
            InfoTableSet.Tables.Add(bininfo);

            DataTable testcount = CreateTestCount();
            InfoTableSet.Tables.Add(testcount);

            DataTable waferinfo = CreateWaferInfo();
            InfoTableSet.Tables.Add(waferinfo);
            #endregion
            TestInfoDictDict.Clear();
            #endregion

            #region start loading
            foreach (string filename in FileNameList)
            {
                // A null, empty or missing path is reported and skipped without taking a LID, so
                // file_idx values stay consecutive.
                if (string.IsNullOrEmpty(filename) || !File.Exists(filename))
                {
                    ReportError(filename + " does not exist!");
                    continue;
                }
                #region set variables
                this.HeadNum = 0;
                // 16 is the number of fixed columns CreateResultData places before the first test
                // column (ID through CHIP_TEXT).
                int testDataStartIdx = 16;//for has description
                int TestDataStartIdx = 16;//for has description
                DataTable TestInfo = null;
                DataTable ResultData = null;
                // These fresh dicts are replaced by the spec's stored dicts once the Process line
                // is read, so test mappings build up across files of one spec.
                Dictionary<string, int> TestInfoDict = new Dictionary<string, int>();
                Dictionary<int, int> ColIdx_TiIdx_Dict = new Dictionary<int, int>();
                Dictionary<int, int> ColIdx_RdIdx_Dict = new Dictionary<int, int>();
                // Holds this file's result rows, keyed by wafer label and occurrence. They are
                // kept as ArrayLists so that columns added by a later WAF line can still be padded
                // onto them before the rows enter ResultData.
                Dictionary<string, ArrayList> rawDataBuffer = new Dictionary<string, ArrayList>();
                // Maps a wafer ID to its order of first appearance in this file. That order is
                // stored as a provisional WID, which the wafer info step later replaces.
                Dictionary<string, int> waferIdxBuffer = new Dictionary<string, int>();
                Dictionary<ushort, KeyValuePair<string, char>> binNameBuffer = new Dictionary<ushort, KeyValuePair<string, char>>();
                binNameBuffer.Clear();
                Dictionary<ushort, KeyValuePair<string, char>> swBinNameBuffer = new Dictionary<ushort, KeyValuePair<string, char>>();
                swBinNameBuffer.Clear();

                // The LOTINFO row is added first and then filled through Rows[file_idx], which
                // relies on the row index matching file_idx.
                DataRow info_row = lotinfo.NewRow();
                info_row["LID"] = file_idx;
                lotinfo.Rows.Add(info_row);
                lotinfo.Rows[file_idx]["FILE_NAM"] = filename;
                lotinfo.Rows[file_idx]["FILE"] = Path.GetFileName(filename);

                // This SITEINFO row holds only LID; the row with the site counts is added after
                // parsing.
                info_row = siteinfo.NewRow();
                info_row["LID"] = file_idx;
                siteinfo.Rows.Add(info_row);
                int line_no = 0;

                #endregion

                #region read whole file
                FileStream filestream = new FileStream(filename, FileMode.Open, FileAccess.Read);
                StreamReader sr = new StreamReader(filestream);
                string str = "";
                bool FirstLine = true;
                bool isData = false ;
                HasTestDefinition = false;
                // Counts the lines seen per wafer ID in this file. The count becomes the row key's
                // suffix and its PART_ID.
                Dictionary<string, int> Wafer_TestMemo_Dict = new Dictionary<string,int>() ;
                while ((str = sr.ReadLine()) != null)
                {
                    // Lines are trimmed, so each StartsWith check below matches from the first
                    // non-blank character.
                    str = str.Trim();
                    if (FirstLine)
                    {
                        // Only the first line is checked for the marker. It then falls through to
                        // header parsing, so if it is the Account line its product ID is read too.
                        if (!str.Contains("TALLEVIK Product ID"))
                        {
                            this.ReportError("Invalid TALLEVIK WAT data format!");
                            break;
                        }
                        else
                        {
                            FirstLine = false;
                        }
                    }
                    // Every line before the one starting with === is header. That line sets
                    // isData, and each later line is read as data.
                    if (!isData)
                    {
                        #region header section
                        if (str.StartsWith("Account :"))
                        {
                            // Example: 'Account : A1   TALLEVIK Product ID : P7' gives FAMLY_ID
                            // 'P7'. Without that label the field stays empty.
                            string []lotInfoStr=Regex.Split(str, "TALLEVIK Product ID :") ;
                            if(lotInfoStr.Length>1) lotinfo.Rows[file_idx]["FAMLY_ID"] = lotInfoStr[1].Trim() ;
                        }
                        else if (str.StartsWith("Customer Product ID :"))
                        {
                            // Example: 'Customer Product ID : C9   Fab : F2' gives FACIL_ID 'F2'.
                            // The left part is then split on every colon, and PART_TYP is 'C9',
                            // the text between the first and second colon.
                            string []lotInfoStr=Regex.Split(str, "Fab :") ;
                            if(lotInfoStr.Length>1) lotinfo.Rows[file_idx]["FACIL_ID"] = lotInfoStr[1].Trim() ;
                            str=lotInfoStr[0].Trim() ;
                            lotInfoStr=Regex.Split(str, ":") ;
                            if(lotInfoStr.Length>1) lotinfo.Rows[file_idx]["PART_TYP"] = lotInfoStr[1].Trim() ;
                        }
                        else if (str.StartsWith("Lot ID :"))
                        {
                            // The value is the piece after the first run of 10 to 50 whitespace
                            // characters. 'Lot ID :' followed by 12 spaces and 'L5' gives L5. With
                            // a narrower gap there is no second piece, and CurrLotID keeps its
                            // previous value.
                            string[] lotInfoStr = Regex.Split(str, @"[\s]{10,50}");//兩行之間依樣式可以空格符最少10,最多50個字
                            if (lotInfoStr.Length > 1)
                            {
                                // A blank value is stored as the text NULL rather than as an empty
                                // string.
                                if (string.IsNullOrEmpty(CurrLotID = lotInfoStr[1].Trim())) CurrLotID = "NULL" ;
                                lotinfo.Rows[file_idx]["LOT_ID"] = CurrLotID;
                            }
                        }
                        else if (str.StartsWith("Process :"))
                        {
                            // The text after 'PCM Spec :' names the spec. It decides which
                            // TestInfo table, result table and mapping dicts this file writes to.
                            string []lotInfoStr=Regex.Split(str, "PCM Spec :") ;
                            if(lotInfoStr.Length>1) 
                            {
                                this.CurrProgramName = lotInfoStr[1].Trim() ;
                                lotinfo.Rows[file_idx]["JOB_NAM"] = this.CurrProgramName ;
                                lotinfo.Rows[file_idx]["SPEC_NAM"] = this.CurrProgramName ;
                                if (this.ProgramTableIdx_Dict.ContainsKey(CurrProgramName))//find if exist program table
                                {
                                    // Reusing the stored dicts means new test names in this file
                                    // extend the same tables and mappings.
                                    TestInfo = this.TestSpecTableSet.Tables[ProgramTableIdx_Dict[CurrProgramName]];
                                    ResultData = this.RawDataSet.Tables[ProgramTableIdx_Dict[CurrProgramName]];
                                    ColIdx_TiIdx_Dict = ColIdx_TiIdx_Dict_Dict[this.CurrProgramName];
                                    ColIdx_RdIdx_Dict = ColIdx_RdIdx_Dict_Dict[this.CurrProgramName];//use previous dict
                                    TestInfoDict = TestInfoDictDict[this.CurrProgramName];
                                }
                                else
                                {
                                    // A new spec gets its own pair of tables, appended to both
                                    // sets at the position equal to the dictionary count stored
                                    // next.
                                    TestInfo = CreateTestInfo(this.CurrProgramName);
                                    ResultData = CreateResultData(this.CurrProgramName);
                                    this.ProgramTableIdx_Dict.Add(CurrProgramName, ProgramTableIdx_Dict.Count);//new program name to dict
                                    this.TestSpecTableSet.Tables.Add(TestInfo);
                                    this.RawDataSet.Tables.Add(ResultData);
                                    
                                    // The current dict objects themselves are stored, so entries
                                    // the WAF line adds later are seen under this spec.
                                    ColIdx_TiIdx_Dict_Dict[this.CurrProgramName] = ColIdx_TiIdx_Dict;//add new test info table
                                    ColIdx_RdIdx_Dict_Dict[this.CurrProgramName] = ColIdx_RdIdx_Dict;//add new result data table
                                    TestInfoDictDict[this.CurrProgramName] = TestInfoDict;
                                }
                            }
                            // The left part, such as 'Process : X', is split on colons; the piece
                            // after the first colon becomes PROC_ID.
                            lotInfoStr = Regex.Split(lotInfoStr[0].Trim(), ":");
                            if (lotInfoStr.Length > 1) lotinfo.Rows[file_idx]["PROC_ID"] = lotInfoStr[1].Trim();
                        }
                        else if (str.StartsWith("Date :"))
                        {
                            // Only the part before 'Wafer Count :' is kept; the wafer count itself
                            // is not stored.
                            string[] lotInfoStr = Regex.Split(str, "Wafer Count :");
                            // Only the first colon ends the label, so a time of day stays in the value.
                            lotInfoStr = lotInfoStr[0].Trim().Split(new[] { ':' }, 2);
                            if (lotInfoStr.Length > 1)
                            {
                                #region try format start time
                                //可能為 17-Oct-16 11:28:55
                                DateTime dt = DateTime.Now;
                                try
                                {
                                    // DateTime.Parse uses the current culture. A value it cannot
                                    // read is swallowed, and START_T stays empty.
                                    dt = DateTime.Parse(lotInfoStr[1].Trim());
                                    lotinfo.Rows[file_idx]["START_T"] = dt;
                                }
                                catch(Exception ex)
                                {
                                }

                                #endregion
                            }
                        }
                        else if (str.StartsWith("==="))
                        {
                            isData = true;
                        }
                        #endregion
                    }
                    else
                    {
                        #region data section
                        if (str.StartsWith("-----") || str.Trim().Length == 0)
                            continue;//skip seperate and blank lines
                        else if (str.StartsWith("WAF    "))
                        {
                            // Token 0 is the WAF label, so header positions start at 1. The same
                            // positions index the units, limit and value lines.
                            string []wafHeaStr=Regex.Split(str, @"[\s]+") ;
                            for(int i=1 ; i<wafHeaStr.Length ;i++)
                            {
                                if (!HasTestDefinition)
                                {
                                    var header = wafHeaStr[i].Trim();
                                    // A test name already seen for this spec gets no new row or
                                    // column, and its position keeps the mapping stored when the
                                    // name was first seen.
                                    if (!TestInfoDict.ContainsKey(header))
                                    {
                                        // Worked example on a new spec: the first test gets Idx 0
                                        // and result column 16, named T0, because the result table
                                        // starts with 16 fixed columns. The second test gets Idx 1
                                        // and column 17, named T1. TEST_NUM reuses Idx.
                                        int Idx = TestInfo.Rows.Count;
                                        TestInfoDict.Add(header, Idx);
                                        //add linking dicts
                                        if (ColIdx_TiIdx_Dict.ContainsKey(i)) ColIdx_TiIdx_Dict[i] = Idx; else ColIdx_TiIdx_Dict.Add(i, Idx);
                                        if (ColIdx_RdIdx_Dict.ContainsKey(i)) ColIdx_RdIdx_Dict[i] = ResultData.Columns.Count; else ColIdx_RdIdx_Dict.Add(i, ResultData.Columns.Count);

                                        DataRow ti_row = TestInfo.NewRow();
                                        ti_row["ID"] = Idx;
                                        ti_row["TEST_NUM"] = Idx;
                                        ti_row["TEST_NAM"] = header;
                                        ti_row["TEST_TYP"] = 'P';
                                        TestInfo.Rows.Add(ti_row);
                                        ResultData.Columns.Add("T" + Idx.ToString(), typeof(float));

                                        // Rows already buffered get a DBNull slot for the new
                                        // column. This keeps their length equal to ResultData's
                                        // column count when they are copied into ItemArray.
                                        foreach (var key in rawDataBuffer.Keys)
                                        {
                                            rawDataBuffer[key].Add(DBNull.Value);
                                        }
                                    }
                                }
                                else
                                {
                                    TestDataStartIdx++;
                                }
                            }
                        }
                        else if (str.StartsWith("ID     "))//units
                        {
                            if (!HasTestDefinition)
                            {
                                // The line is split on runs of two or more whitespace characters,
                                // so a unit containing a single space stays one token. Token i
                                // must have a mapping from the WAF line, or the lookup throws.
                                string[] unitStr = Regex.Split(str, "[\\s]{2,100}");//for spec/units str
                                for (int i = 1; i < unitStr.Length; i++)
                                {
                                    string MySpec = unitStr[i].Trim();
                                    TestInfo.Rows[ColIdx_TiIdx_Dict[i]]["UNITS"] = MySpec;
                                }
                            }
                        }
                        else if (str.StartsWith("Spec High"))// HI Limit
                        {
                            if (!HasTestDefinition)
                            {
                                // Removing 'Spec' leaves 'High' as token 0, so token i lines up
                                // with header position i. Example: 'Spec High  1.5  NA' stores 1.5
                                // for position 1 and skips NA.
                                string[] unitStr = Regex.Split(str.Replace("Spec", "").Trim(), "[\\s]+");
                                for (int i = 1; i < unitStr.Length; i++)
                                {
                                    // The lookup sits inside the try, so a position with no
                                    // mapping is skipped, as is any value float.Parse rejects.
                                    // Values are read with the invariant culture, so '.' is the
                                    // decimal mark.
                                    try
                                    {
                                        float Limit = float.Parse(unitStr[i].Trim(), CultureInfo.InvariantCulture);
                                        TestInfo.Rows[ColIdx_TiIdx_Dict[i]]["HI_LIMIT"] = Limit;
                                    }
                                    catch (Exception ex)//only set floats
                                    {
                                        //do nothing
                                    }
                                }
                            }
                            else//has description
                            {
                                testDataStartIdx = TestDataStartIdx;
                            }
                        }
                        else if (str.StartsWith("Spec Low"))// LO Limit
                        {
                            if (!HasTestDefinition)
                            {
                                string[] unitStr = Regex.Split(str.Replace("Spec", "").Trim(), "[\\s]+");
                                // As for the high limits, token 0 is the label and token i lines
                                // up with header position i.
                                for (int i = 1; i < unitStr.Length; i++)
                                {
                                    try
                                    {
                                        float Limit = float.Parse(unitStr[i].Trim(), CultureInfo.InvariantCulture);
                                        TestInfo.Rows[ColIdx_TiIdx_Dict[i]]["LO_LIMIT"] = Limit;
                                    }
                                    catch (Exception ex)//only set floats
                                    {
                                        //do nothing
                                    }
                                }
                            }
                        }
                        else if (!str.StartsWith("Mean   ") && !str.Contains("Std Dev ") && !str.StartsWith("CP     ") && !str.StartsWith("CPK    "))
                        {
                            string[] dataStr = Regex.Split(str, "[\\s]+");
                            // Every W is removed from token 0 to form the wafer ID, so 'W03'
                            // becomes '03'.
                            string wafer_id = dataStr[0].Replace("W", "").Trim();
                            if (!waferIdxBuffer.ContainsKey(wafer_id))
                            {
                                // The count before insertion gives 0 for the first wafer seen in
                                // this file and 1 for the next.
                                waferIdxBuffer[wafer_id] = waferIdxBuffer.Count;
                            }

                            string rawKey;
                            if (Wafer_TestMemo_Dict.ContainsKey(wafer_id))
                                Wafer_TestMemo_Dict[wafer_id]++;
                            else
                                Wafer_TestMemo_Dict[wafer_id] = 1;
                            // Key example: the first line for W03 gives 'W03-1' and the next gives
                            // 'W03-2'. The counter rises on every line, so each line starts a new
                            // buffered row.
                            rawKey = dataStr[0].Trim() + "-" + Wafer_TestMemo_Dict[wafer_id];
                            if (!rawDataBuffer.ContainsKey(rawKey))
                            {
                                rawDataBuffer.Add(rawKey, new ArrayList());
                                // The new row starts as all DBNull, sized to the result table's
                                // current columns. Slots 0 to 7 follow the fixed column order ID,
                                // LID, WID, LOT_ID, WAFER_ID, PART_ID, HEAD_NUM, SITE_NUM.
                                for (int j = 0; j < ResultData.Columns.Count; j++)
                                {
                                    rawDataBuffer[rawKey].Add(DBNull.Value);
                                }
                                // ID counts the rows already in the table plus those buffered,
                                // including this one. With 5 stored rows, this file's first row
                                // gets 6 and its second gets 7, keeping the primary key unique
                                // across files.
                                rawDataBuffer[rawKey][0] = ResultData.Rows.Count + rawDataBuffer.Count;
                                rawDataBuffer[rawKey][1] = file_idx;
                                rawDataBuffer[rawKey][2] = waferIdxBuffer[wafer_id];
                                rawDataBuffer[rawKey][3] = CurrLotID;
                                rawDataBuffer[rawKey][4] = wafer_id;
                                // The per-wafer occurrence count goes into PART_ID.
                                rawDataBuffer[rawKey][5] = Wafer_TestMemo_Dict[wafer_id].ToString() ;
                                rawDataBuffer[rawKey][6] = HeadNum;
                                // Site is set to 0 for every row here, so the part count step
                                // finds a single site per file.
                                rawDataBuffer[rawKey][7] = 0;
                            }
                            for (int j = 1; j < dataStr.Length; j++)
                            {

                                // Value token j goes to the column mapped for header position j.
                                // float.Parse with the invariant culture throws on a non-numeric
                                // token, and nothing in Load catches that.
                                if (!HasTestDefinition) rawDataBuffer[rawKey][ColIdx_RdIdx_Dict[j]] = float.Parse(dataStr[j].Trim(), CultureInfo.InvariantCulture);
                                else rawDataBuffer[rawKey][testDataStartIdx + j - 2] = float.Parse(dataStr[j].Trim(), CultureInfo.InvariantCulture);
                            }
                        }
                        #endregion
                    }
                }

                #region filled raw data table
                // Buffered rows become ResultData rows only after the whole file is read, when the
                // column count is final.
                foreach (var key in rawDataBuffer.Keys)
                {
                    DataRow dr = ResultData.NewRow();
                    dr.ItemArray = rawDataBuffer[key].ToArray();
                    ResultData.Rows.Add(dr);
                }
                #endregion
                sr.Close();
                sr.Dispose();
                filestream.Close();
                filestream.Dispose();
                #endregion

                #region filled other info tables
                // The spec's tables may hold earlier files' rows; this file's rows are its LID's.
                List<DataRow> fileRows = ResultData.AsEnumerable().Where(r => r.Field<int>("LID") == file_idx).ToList();
                //add partcount
                List<byte> siteIdxList = fileRows.Select(r => r.Field<byte>("SITE_NUM")).Distinct().ToList();
                string siteStr = "";
                // Each distinct SITE_NUM among this file's rows gets one PARTCOUNT row.
                foreach (byte s in siteIdxList)
                {
                    siteStr = siteStr + s.ToString() + ",";
                    // Counts this file's rows at site s. With 40 rows, all at site 0, the file
                    // gets one PARTCOUNT row with PART_CNT 40.
                    int partUsed = fileRows.Where(r => r.Field<byte>("SITE_NUM") == s).Select(r => r.Field<byte>("SITE_NUM")).Count();
                    DataRow pc_row = partcount.NewRow();
                    // ID is the row count before insertion, so IDs run 0, 1, 2 across all files of
                    // the call.
                    pc_row["ID"] = partcount.Rows.Count;
                    pc_row["LID"] = file_idx;
                    pc_row["HEAD_NUM"] = this.HeadNum;
                    pc_row["SITE_NUM"] = s;
                    pc_row["PART_CNT"] = partUsed;
                    partcount.Rows.Add(pc_row);
                }
                siteStr = siteStr.TrimEnd(',');

                //add siteinfo
                DataRow site_row = siteinfo.NewRow();
                site_row["LID"] = file_idx;
                site_row["SITE_GRP"] = 1;
                // SITE_CNT and SITE_NUM both receive the number of distinct sites.
                site_row["SITE_CNT"] = siteIdxList.Count;
                site_row["SITE_NUM"] = siteIdxList.Count;
                siteinfo.Rows.Add(site_row);

                //add waferinfo
                List<string> waferList = fileRows.Select(r => r.Field<string>("WAFER_ID")).Distinct().ToList();
                // Each distinct wafer of this file gets a WAFERINFO row. Its ID comes from the
                // table's row count, so it runs across the whole call, unlike the per-file order
                // stored in WID earlier.
                foreach (string w in waferList)
                {
                    int row_idx = waferinfo.Rows.Count;
                    DataRow wi_row = waferinfo.NewRow();
                    wi_row["ID"] = row_idx;
                    wi_row["LID"] = file_idx;
                    wi_row["LOT_ID"]=CurrLotID ;
                    wi_row["HEAD_NUM"] = this.HeadNum;
                    wi_row["WAFER_ID"] = w;
                    waferinfo.Rows.Add(wi_row);
                    //add WID
                    var rr = fileRows.Where(dr_l => dr_l.Field<string>("WAFER_ID") == w);
                    foreach (DataRow r in rr)
                    {
                        // WID on each of this wafer's result rows is overwritten with the
                        // WAFERINFO ID. Example: file 0 with wafers 01 and 02 gives IDs 0 and 1; a
                        // later file's wafer 01 gets ID 2.
                        r["WID"] = row_idx;
                    }
                }
                #endregion

                // Advanced only after all of the file's rows are written, keeping the LOTINFO row
                // index and LID in step.
                file_idx++;
            }
            #endregion
            // Raised once after the last file, with the info, test definition and result sets in
            // that order.
            ExtractionComplete(InfoTableSet, TestSpecTableSet, RawDataSet);
        }

        #region support functions
        private bool IsDigit(string str)
        {
            // IsMatch is not anchored, so this is true when a digit appears anywhere in the
            // string; 'a1' passes.
            return Regex.IsMatch(str, "[\\d]+");
        }

        private bool IsInt(string str)
        {
            // Also unanchored: true whenever a digit appears, with or without a minus sign before
            // it.
            return Regex.IsMatch(str, "[-]?[\\d]+");
        }

        private bool IsFloat(string str)
        {
            // Unanchored as well, so it does not check that the whole string is a number; any
            // string containing a digit passes.
            return Regex.IsMatch(str, "[-]?[\\d]+[.]*[\\d]*");
        }

        /// <summary>
        /// Turns a dotted test number into an integer by padding the fraction to four digits.
        /// '0.0507' becomes '0' + '0507', which gives 507; '1.5' becomes '1' + '0005', which gives
        /// 10005.
        /// </summary>
        private uint? GetTestNum(string tn_str)
        {
            uint? testnum = null;
            //Eg. 0.0507
            string[] numStr = tn_str.Split('.');
            if (numStr.Length > 1)
            {
                numStr[1] = numStr[1].PadLeft(4, '0');
            }
            tn_str = numStr[0] + numStr[1];
            // Null is returned when the combined text holds no digit.
            if (this.IsDigit(tn_str))
                testnum = uint.Parse(tn_str);
            return testnum;
        }
        #endregion

        #region create table functions
        /// <summary>
        /// LID is the primary key, so LOTINFO holds at most one row per LID. Adding a second row
        /// with the same LID throws a ConstraintException.
        /// </summary>
        private DataTable CreateLotInfo()////Set Primary Key for the table
        {
            DataTable d_table = new DataTable("LOTINFO");
            d_table.Columns.Add("LID", typeof(int));
            d_table.Columns.Add("LOT_ID", typeof(string));
            d_table.Columns.Add("SETUP_T", typeof(DateTime));
            d_table.Columns.Add("START_T", typeof(DateTime));
            d_table.Columns.Add("STAT_NUM", typeof(byte));
            d_table.Columns.Add("MODE_COD", typeof(char));
            d_table.Columns.Add("RTST_COD", typeof(char));
            d_table.Columns.Add("PROT_COD", typeof(char));
            d_table.Columns.Add("BURN_TIM", typeof(ushort));
            d_table.Columns.Add("CMOD_COD", typeof(char));
            d_table.Columns.Add("PART_TYP", typeof(string));
            d_table.Columns.Add("NODE_NAM", typeof(string));
            d_table.Columns.Add("TSTR_TYP", typeof(string));
            d_table.Columns.Add("JOB_NAM", typeof(string));
            d_table.Columns.Add("JOB_REV", typeof(string));
            d_table.Columns.Add("SBLOT_ID", typeof(string));
            d_table.Columns.Add("OPER_NAM", typeof(string));
            d_table.Columns.Add("EXEC_TYP", typeof(string));
            d_table.Columns.Add("EXEC_VER", typeof(string));
            d_table.Columns.Add("TEST_COD", typeof(string));
            d_table.Columns.Add("TST_TEMP", typeof(string));
            d_table.Columns.Add("USER_TXT", typeof(string));
            d_table.Columns.Add("AUX_FILE", typeof(string));
            d_table.Columns.Add("PKG_TYP", typeof(string));
            d_table.Columns.Add("FAMLY_ID", typeof(string));
            d_table.Columns.Add("DATE_COD", typeof(string));
            d_table.Columns.Add("FACIL_ID", typeof(string));
            d_table.Columns.Add("FLOOR_ID", typeof(string));
            d_table.Columns.Add("PROC_ID", typeof(string));
            d_table.Columns.Add("OPER_FRQ", typeof(string));
            d_table.Columns.Add("SPEC_NAM", typeof(string));
            d_table.Columns.Add("SPEC_VER", typeof(string));
            d_table.Columns.Add("FLOW_ID", typeof(string));
            d_table.Columns.Add("SETUP_ID", typeof(string));
            d_table.Columns.Add("DSGN_REV", typeof(string));
            d_table.Columns.Add("ENG_ID", typeof(string));
            d_table.Columns.Add("ROM_COD", typeof(string));
            d_table.Columns.Add("SERL_NUM", typeof(string));
            d_table.Columns.Add("SUPR_NAM", typeof(string));
            d_table.Columns.Add("FINISH_T", typeof(DateTime));
            d_table.Columns.Add("DISP_COD", typeof(string));
            d_table.Columns.Add("USR_DESC", typeof(string));
            d_table.Columns.Add("EXC_DESC", typeof(string));
            d_table.Columns.Add("SIZE", typeof(string));
            d_table.Columns.Add("FILE", typeof(string));
            d_table.Columns.Add("FILE_NAM", typeof(string));
            d_table.Columns.Add("CPU_TYPE", typeof(bool));
            d_table.Columns.Add("WAFER_SORT", typeof(bool));
            d_table.Columns.Add("MODIFY_TIME", typeof(DateTime));
            d_table.Columns.Add("FIRST_PIR_START", typeof(long));
            d_table.Columns.Add("LAST_PRR_END", typeof(long));
            d_table.Columns.Add("RTST_BINS", typeof(string));
            // Rows added without a value for this column get 'A'.
            d_table.Columns["RTST_BINS"].DefaultValue = "A" ;
            d_table.Columns.Add("LOT_TEXT", typeof(string));
            //add primary key
            d_table.PrimaryKey = new DataColumn[] { d_table.Columns["LID"] };
            return d_table;
        }

        /// <summary>
        /// There is no key; rows are told apart by the ID that Load sets from the row count.
        /// </summary>
        private DataTable CreateWaferInfo()
        {
            DataTable d_table = new DataTable("WAFERINFO");
            d_table.Columns.Add("ID", typeof(int));
            d_table.Columns.Add("LID", typeof(int));
            d_table.Columns.Add("LOT_ID", typeof(string));
            d_table.Columns.Add("HEAD_NUM", typeof(byte));
            d_table.Columns.Add("SITE_GRP", typeof(byte));
            d_table.Columns.Add("START_T", typeof(DateTime));
            d_table.Columns.Add("WAFER_ID", typeof(string));
            d_table.Columns.Add("FINISH_T", typeof(DateTime));
            d_table.Columns.Add("PART_CNT", typeof(uint));
            d_table.Columns.Add("RTST_CNT", typeof(uint));
            d_table.Columns.Add("ABRT_CNT", typeof(uint));
            d_table.Columns.Add("GOOD_CNT", typeof(uint));
            d_table.Columns.Add("FUNC_CNT", typeof(uint));
            d_table.Columns.Add("FABWF_ID", typeof(string));
            d_table.Columns.Add("FRAME_ID", typeof(string));
            d_table.Columns.Add("MASK_ID", typeof(string));
            d_table.Columns.Add("USR_DESC", typeof(string));
            d_table.Columns.Add("EXC_DESC", typeof(string));
            //Extended
            d_table.Columns.Add("WIR_START", typeof(long));
            d_table.Columns.Add("WRR_END", typeof(long));
            d_table.Columns.Add("FIRST_PIR_START", typeof(long));
            d_table.Columns.Add("LAST_PRR_END", typeof(long));

            //no primary key, cause some field value is not sure
            return d_table;
        }

        /// <summary>
        /// Columns for wafer size, die size, units, flat orientation and center, linked to a file
        /// and wafer by LID and WID.
        /// </summary>
        private DataTable CreateWaferConfig()
        {
            DataTable d_table = new DataTable("WAFERINFO");
            d_table.Columns.Add("ID", typeof(int));
            d_table.Columns.Add("LID", typeof(int));
            d_table.Columns.Add("WID", typeof(int));
            d_table.Columns.Add("WAFER_SIZ", typeof(float));
            d_table.Columns.Add("DIE_HT", typeof(float));
            d_table.Columns.Add("DIE_WID", typeof(float));
            d_table.Columns.Add("WF_UNITS", typeof(byte));
            d_table.Columns.Add("WF_FLAT", typeof(char));
            d_table.Columns.Add("CENTER_X", typeof(short));
            d_table.Columns.Add("CENTER_Y", typeof(short));
            d_table.Columns.Add("POS_X", typeof(byte));
            d_table.Columns.Add("POS_Y", typeof(byte));

            //no primary key, cause some field value is not sure
            return d_table;
        }

        /// <summary>
        /// SITEINFO has no key, which lets Load add two rows with the same LID for one file.
        /// </summary>
        private DataTable CreateSiteInfo()
        {
            DataTable d_table = new DataTable("SITEINFO");
            d_table.Columns.Add("LID", typeof(int));
            d_table.Columns.Add("HEAD_NUM", typeof(byte));
            d_table.Columns.Add("SITE_GRP", typeof(byte));
            d_table.Columns.Add("SITE_CNT", typeof(byte));
            d_table.Columns.Add("SITE_NUM", typeof(string));
            d_table.Columns.Add("HAND_TYP", typeof(string));
            d_table.Columns.Add("HAND_ID", typeof(string));
            d_table.Columns.Add("CARD_TYP", typeof(string));
            d_table.Columns.Add("CARD_ID", typeof(string));
            d_table.Columns.Add("LOAD_TYP", typeof(string));
            d_table.Columns.Add("LOAD_ID", typeof(string));
            d_table.Columns.Add("DIB_TYP", typeof(string));
            d_table.Columns.Add("DIB_ID", typeof(string));
            d_table.Columns.Add("CABL_TYP", typeof(string));
            d_table.Columns.Add("CABL_ID", typeof(string));
            d_table.Columns.Add("CONT_TYP", typeof(string));
            d_table.Columns.Add("CONT_ID", typeof(string));
            d_table.Columns.Add("LASR_TYP", typeof(string));
            d_table.Columns.Add("LASR_ID", typeof(string));
            d_table.Columns.Add("EXTR_TYP", typeof(string));
            d_table.Columns.Add("EXTR_ID", typeof(string));
            //no primary key, cause some field value is not sure
            return d_table;
        }

        /// <summary>
        /// ID is the key. A bin row is tied to a file by LID and to a wafer by the WAFER_ID text.
        /// </summary>
        private DataTable CreateBinInfo()
        {
            DataTable d_table = new DataTable("BININFO");
            d_table.Columns.Add("ID", typeof(Int64));
            d_table.Columns.Add("LID", typeof(int));
            d_table.Columns.Add("WAFER_ID", typeof(string));
            d_table.Columns.Add("HEAD_NUM", typeof(byte));
            d_table.Columns.Add("SITE_NUM", typeof(byte));
            d_table.Columns.Add("BIN_NUM", typeof(ushort));
            d_table.Columns.Add("BIN_TYPE", typeof(char));
            d_table.Columns.Add("BIN_CNT", typeof(uint));
            d_table.Columns.Add("BIN_PF", typeof(char));
            d_table.Columns.Add("BIN_NAM", typeof(string));
            d_table.PrimaryKey = new DataColumn[] { d_table.Columns["ID"] };
            return d_table;
        }

        /// <summary>
        /// ID is the key. Load sets it from the row count, so IDs stay unique while rows are only
        /// appended.
        /// </summary>
        private DataTable CreatePartCount()
        {
            DataTable d_table = new DataTable("PARTCOUNT");
            d_table.Columns.Add("ID", typeof(Int64));
            d_table.Columns.Add("LID", typeof(int));
            d_table.Columns.Add("WAFER_ID", typeof(int));
            d_table.Columns.Add("HEAD_NUM", typeof(byte));
            d_table.Columns.Add("SITE_NUM", typeof(byte));
            d_table.Columns.Add("PART_CNT", typeof(uint));
            d_table.Columns.Add("RTST_CNT", typeof(uint));
            d_table.Columns.Add("ABRT_CNT", typeof(uint));
            d_table.Columns.Add("GOOD_CNT", typeof(uint));
            d_table.Columns.Add("FUNC_CNT", typeof(uint));
            d_table.PrimaryKey = new DataColumn[] { d_table.Columns["ID"] };
            return d_table;
        }

        /// <summary>
        /// Per-test execution and failure counts with value sums and extremes, keyed by ID and
        /// split by LID, wafer, head and site.
        /// </summary>
        private DataTable CreateTestCount()
        {
            DataTable d_table = new DataTable("TESTCOUNT");
            d_table.Columns.Add("ID", typeof(Int64));
            d_table.Columns.Add("LID", typeof(int));
            d_table.Columns.Add("WAFER_ID", typeof(int));
            d_table.Columns.Add("HEAD_NUM", typeof(byte));
            d_table.Columns.Add("SITE_NUM", typeof(byte));
            d_table.Columns.Add("TEST_NUM", typeof(uint));
            d_table.Columns.Add("TEST_TYP", typeof(char));
            d_table.Columns.Add("EXEC_CNT", typeof(uint));
            d_table.Columns.Add("FAIL_CNT", typeof(uint));
            d_table.Columns.Add("ALRM_CNT", typeof(uint));
            d_table.Columns.Add("TEST_NAM", typeof(string));
            d_table.Columns.Add("SEQ_NAME", typeof(string));
            d_table.Columns.Add("TEST_LBL", typeof(string));
            d_table.Columns.Add("OPT_FLAG", typeof(byte));
            d_table.Columns.Add("TEST_TIM", typeof(float));
            d_table.Columns.Add("TEST_MIN", typeof(float));
            d_table.Columns.Add("TEST_MAX", typeof(float));
            d_table.Columns.Add("TST_SUMS", typeof(float));
            d_table.Columns.Add("TST_SQRS", typeof(float));
            d_table.PrimaryKey = new DataColumn[] { d_table.Columns["ID"] };
            return d_table;
        }

        /// <summary>
        /// The table is named after the spec, so it can be found by name in TestSpecTableSet as
        /// well as by the stored index. ID is the key and equals the row's position, because Load
        /// sets it from the row count.
        /// </summary>
        public DataTable CreateTestInfo(string ProgName)
        {
            DataTable d_table = new DataTable(ProgName);
            d_table.Columns.Add("ID", typeof(int));
            d_table.Columns.Add("TEST_NUM", typeof(uint));
            d_table.Columns.Add("TEST_NAM", typeof(string));
            d_table.Columns.Add("TEST_FUN", typeof(string));
            d_table.Columns.Add("TEST_TYP", typeof(char));
            d_table.Columns.Add("RES_SCAL", typeof(sbyte));
            d_table.Columns.Add("LLM_SCAL", typeof(sbyte));
            d_table.Columns.Add("HLM_SCAL", typeof(sbyte));
            d_table.Columns.Add("LO_LIMIT", typeof(float));
            d_table.Columns.Add("HI_LIMIT", typeof(float));
            d_table.Columns.Add("UNITS", typeof(string));
            d_table.Columns.Add("LO_SPEC", typeof(float));
            d_table.Columns.Add("HI_SPEC", typeof(float));
            //add primary key
            d_table.PrimaryKey = new DataColumn[] { d_table.Columns["ID"] };
            return d_table;
        }

        /// <summary>
        /// Columns 0 to 15 are fixed. Load's buffered rows fill slots 0 to 7 in this order, and
        /// test values go from column 16 on. Passing TestList adds one float column T&lt;n&gt; per
        /// entry; Load passes none and adds test columns as it reads them.
        /// </summary>
        private DataTable CreateResultData(string ProgName, List<int> TestList = null)
        {
            DataTable d_table = new DataTable(ProgName);
            d_table.Columns.Add("ID", typeof(Int64));
            d_table.Columns.Add("LID", typeof(int));
            d_table.Columns.Add("WID", typeof(int));
            d_table.Columns.Add("LOT_ID", typeof(string));
            d_table.Columns.Add("WAFER_ID", typeof(string));
            d_table.Columns.Add("PART_ID", typeof(uint));
            d_table.Columns.Add("HEAD_NUM", typeof(byte));
            d_table.Columns.Add("SITE_NUM", typeof(byte));
            d_table.Columns.Add("X_COORD", typeof(short));
            d_table.Columns.Add("Y_COORD", typeof(short));
            d_table.Columns.Add("HARD_BIN", typeof(ushort));
            d_table.Columns.Add("SOFT_BIN", typeof(ushort));
            d_table.Columns.Add("PART_FLG", typeof(char));
            d_table.Columns.Add("TEST_T", typeof(uint));
            d_table.Columns.Add("PART_TEXT", typeof(string));
            d_table.Columns.Add("CHIP_TEXT", typeof(string));
            d_table.Columns[3].AllowDBNull = true;//MOD_694 support loading wat data with header type but without lot id value.
            if (TestList != null)
            {
                foreach (int t in TestList)
                {
                    d_table.Columns.Add("T" + t.ToString(), typeof(float));
                }
            }
            // ID is the key. Load gives each row a running ID so that rows from several files can
            // share the table.
            d_table.PrimaryKey = new DataColumn[] { d_table.Columns["ID"] };
            return d_table;
        }

        #endregion

    }
}
