/*
 * Parses comma-separated WAT data files into ADO.NET DataSets and hands them to an
 * ExtractionComplete handler. Load walks FileNameList in order. For each existing file it checks
 * the first line, then reads Header and Summary lines for lot, temperature, step, wafer and date.
 * After that it reads a Site name line, limit and unit lines, and measurement lines. Files with
 * the same step name share one parameter table in MDt_l and one measurement table at the same
 * index in AMDt_l; later files with that step are written as reruns into the column layout of the
 * first. After each file, per-bin counts and per-program index rows go into the summary tables in
 * TDt_l.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Globalization;
using System.Text.RegularExpressions;
using System.IO;

namespace Dalderen
{
    public class TallevikWatLoader
    {
        public event ProgressChangedEventHandler ProgressChanged;
        /// <summary>
        /// Raised once at the end of Load with the summary, parameter and measurement DataSets, in
        /// that order. Load raises it without a null check, so a handler must be attached before
        /// Load runs.
        /// </summary>
        public event ExtractionCompleteEventHandler ExtractionComplete;
        /// <summary>
        /// Raised for an empty or missing path and for a first line without the file marker. Load
        /// then moves on to the next path rather than stopping. Like ExtractionComplete it is
        /// raised without a null check, so it needs a handler.
        /// </summary>
        public event ErrorHappendEventHandler ReportError;

        /// <summary>
        /// Sets the display text and a file dialog filter string in description|pattern pairs,
        /// where one description covers both the csv and txt patterns joined by a semicolon.
        /// </summary>
        public TallevikWatLoader()
        {
            this.Title = ("TALLEVIK WAT Data Extractor");
            this.Desc = ("TALLEVIK WAT Data Extractor");
            this.FileExtFilter = ("TALLEVIK WAT Data File (*.csv,*.txt)|*.csv;*.txt|All Files (*.*)|*.*");
        }

        private string _title;
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        private string _desc;
        public string Desc
        {
            get { return _desc; }
            set { _desc = value; }
        }

        private string _fileExt;
        public string FileExtFilter
        {
            get { return _fileExt; }
            set { _fileExt = value; }
        }

        /// <summary>
        /// Paths to read, in order. Load enumerates this list directly, so it must be set before
        /// Load. Empty entries and paths that do not exist are reported and skipped without using
        /// up a task id.
        /// </summary>
        private List<string> _fileNameList;
        public List<string> FileNameList
        {
            get { return _fileNameList; }
            set { _fileNameList = value; }
        }

        /// <summary>
        /// A new step's index is taken as dts.Count just before its two tables are added. Both
        /// DataSets receive tables in the same order, so that count matches the position in each.
        /// </summary>
        private Dictionary<string, int> dts = new Dictionary<string, int>();        // 每個量測站式各別在 xxDt，xxesDt 中放置的位置
        /// <summary>
        /// Per step name, maps a Site-line field position i to the row of that parameter in the
        /// step's parameter table. For example, field 2 maps to row 0 for the first parameter.
        /// </summary>
        private Dictionary<string, Dictionary<int, int>> MsmtPointIndex_d = new Dictionary<string, Dictionary<int, int>>();     // 每個量測站式中，量測位置名稱及其在 xxDt,xxesDt 中放置的位置
        /// <summary>
        /// Per step name, maps a Site-line field position i to the ordinal of that parameter's x
        /// column in the measurement table. For example, field 2 maps to 16, right after the 16
        /// fixed columns.
        /// </summary>
        private Dictionary<string, Dictionary<int, int>> MsmtPointDtStart = new Dictionary<string, Dictionary<int, int>>();     // 每個量測站式中，量測位置名稱及其在 xxDt,xxesDt 中放置的位置

        // 用為 DataGridView 加載用資料集
        private DataSet TDt_l = new DataSet();          // 測試資料
        /// <summary>
        /// Holds one parameter table per step name, at the index dts gives.
        /// </summary>
        private DataSet MDt_l = new DataSet();          // 量測資料數據本身
        /// <summary>
        /// Holds one measurement table per step name, at the same index as the step's parameter
        /// table in MDt_l.
        /// </summary>
        private DataSet AMDt_l = new DataSet();         // 各量測站式的資訊 primary key : z_index
        /// <summary>
        /// Task id of the file being read. It advances once per existing file, so it always equals
        /// the number of rows already in ExtractTaskDt.
        /// </summary>
        private int FileIndex = 0;
        private string PIN = "";
        /// <summary>
        /// Reset to 0 for each file and written as z_wafer_number into measurement, segment and
        /// wafer-id rows; nothing in this class gives it another value.
        /// </summary>
        private byte ResStr = 0;
        private string Wafer_id = "";
        /// <summary>
        /// True while reading a file whose step name already has tables from an earlier file in
        /// this Load call.
        /// </summary>
        private bool bIsRerun = false;

        /// <summary>
        /// Each call starts from fresh DataSets, an empty dts and FileIndex 0, so results from an
        /// earlier call are not mixed in. The two point-map dictionaries are not cleared, but their
        /// entries are replaced when a step is first seen again.
        /// </summary>
        public void Load()
        {
            dts.Clear();
            TDt_l = new DataSet();
            MDt_l = new DataSet();
            AMDt_l = new DataSet();
            PIN = "";
            FileIndex = 0;
            Wafer_id = "";

            // The six summary tables are added to TDt_l in this order, before any file is read,
            // and consumers can find them by their table names.
            DataTable ExtractTaskDt = CreateExtractTaskDt();
            TDt_l.Tables.Add(ExtractTaskDt);
            DataTable extractFileDt = CreateExtractFileDt();
            TDt_l.Tables.Add(extractFileDt);
            DataTable extractSegmentDt = CreateExtractSegmentDt();
            TDt_l.Tables.Add(extractSegmentDt);
            DataTable extractMsmtEquipDt = CreateExtractMsmtEquipDt();
            TDt_l.Tables.Add(extractMsmtEquipDt);
            DataTable extractSiteLabelDt = CreateExtractSiteLabelDt();
            TDt_l.Tables.Add(extractSiteLabelDt);
            DataTable extractWaferIdDt = CreateExtractWaferIdDt();
            TDt_l.Tables.Add(extractWaferIdDt);

            foreach (string FilePath in FileNameList)
            {
                if (!string.IsNullOrEmpty(FilePath) && File.Exists(FilePath))
                {
                    // Reset per file, before any row of this file copies it.
                    ResStr = 0;
                    // Ordinal of the first parameter column in the measurement table. It equals
                    // the 16 fixed columns that CreateDtates defines and is used to place values
                    // on a rerun.
                    int recCnt = 16;
                    int DataPointIndex = 16;
                    // Both stay null until a Header line names the step. The null check after the
                    // read loop relies on that to skip the summary steps.
                    DataTable MsmtDt = null;
                    DataTable MsmtesDt = null;

                    // Maps a parameter name to its parameter-table row for this file only. It is
                    // used to skip a name that appears again in this file's Site lines.
                    Dictionary<string, int> MsmtPointNameIndex = new Dictionary<string, int>();
                    // These start as fresh maps for a new step. They are replaced by the stored
                    // maps when the step was seen before, and stored by reference otherwise, so
                    // entries added while reading the Site line show up through MsmtPointIndex_d
                    // and MsmtPointDtStart.
                    Dictionary<int, int> MsmtPointIndex = new Dictionary<int, int>();
                    Dictionary<int, int> MsmtPointDtstart = new Dictionary<int, int>();

                    // Pending measurement rows keyed by program id, apostrophe and name. Each is
                    // an ArrayList as wide as the measurement table, and they become DataRows only
                    // after the whole file is read.
                    Dictionary<string, System.Collections.ArrayList> MsmtPDts = new Dictionary<string, System.Collections.ArrayList>();
                    // Maps a program id to its first-seen order within this file; for example, ids
                    // A, B, A give A 0 and B 1.
                    Dictionary<string, int> programIndex = new Dictionary<string, int>();

                    // Each existing file adds exactly one row here and bumps FileIndex exactly
                    // once. Row position therefore equals FileIndex, and the Rows[FileIndex]
                    // lookups below depend on that.
                    DataRow newDr = ExtractTaskDt.NewRow();
                    newDr["EXTRACT_TASK_ID"] = FileIndex;
                    ExtractTaskDt.Rows.Add(newDr);

                    ExtractTaskDt.Rows[FileIndex]["Name"] = FilePath;
                    ExtractTaskDt.Rows[FileIndex]["RawName"] = Path.GetFileName(FilePath);

                    // A row for this task is added before reading. The bin counts go into a second
                    // row with the same id, added after parsing.
                    newDr = extractFileDt.NewRow();
                    newDr["EXTRACT_TASK_ID"] = FileIndex;
                    extractFileDt.Rows.Add(newDr);

                    // Both streams are closed explicitly after the read loop, once the pending
                    // rows have been turned into table rows.
                    FileStream fs = new FileStream(FilePath, FileMode.Open, FileAccess.Read);
                    StreamReader sr = new StreamReader(fs);

                    string lineString = "";

                    // True only for the first line, which must carry the file marker.
                    bool bFileBoarder = true;

                    // Switches from header parsing to data parsing once the Summary line is read.
                    // Before it, lines other than Header and Summary are ignored; after it, Header
                    // and Summary lines are no longer handled as such.
                    bool bPCMTestFlow = false;

                    // Set again only when this file's step name matches tables created for an
                    // earlier file in this Load.
                    bIsRerun = false;

                    while ((lineString = sr.ReadLine()) != null) // break when finish each file
                    {
                        // Trimming first lets the prefix tests below match lines that carry
                        // leading spaces.
                        lineString = lineString.Trim();

                        if (bFileBoarder)
                        {
                            // A first line without the marker reports an error and stops reading.
                            // The streams are then closed and the remaining per-file steps are
                            // skipped, since MsmtDt and MsmtesDt are still null.
                            if (!lineString.Contains("WAT Data File"))
                            {
                                ReportError("Unexpected File Format");
                                break;
                            }
                            bFileBoarder = false;
                        }
                        else
                        {
                            if (!bPCMTestFlow)
                            {
                                // The line is split on a comma plus any following whitespace, so
                                // "Header, X" yields the field "X", and that second field becomes
                                // File_Version.
                                if (lineString.StartsWith("Header,"))
                                {
                                    string[] tempSplitArray = Regex.Split(lineString, ",\\s*");
                                    // The version is written only when the line has a second
                                    // field.
                                    if (tempSplitArray.Length > 1)
                                        ExtractTaskDt.Rows[FileIndex]["File_Version"] = tempSplitArray[1];

                                    lineString = tempSplitArray[0].Trim();

                                    // Fields are matched by substring, so one Header line can
                                    // carry lot, temperature and step in any order. Each label is
                                    // removed from its field and the rest is trimmed.
                                    foreach (string strSegment in tempSplitArray)
                                    {
                                        if (strSegment.Contains("Lot ID:"))
                                        {
                                            ExtractTaskDt.Rows[FileIndex]["Lot_Id"] = strSegment.Replace("Lot ID:", "").Trim();
                                        }
                                        else if (strSegment.Contains("Temperature:"))
                                        {
                                            ExtractTaskDt.Rows[FileIndex]["Temperature"] = strSegment.Replace("Temperature:", "").Trim();
                                        }
                                        else if (strSegment.Contains("Step No"))
                                        {
                                            // The step name keys every per-step structure: dts,
                                            // the two point maps, and the table names in MDt_l and
                                            // AMDt_l.
                                            this.PIN = strSegment.Replace("Step No", "").Trim();
                                            ExtractTaskDt.Rows[FileIndex]["PName"] = this.PIN;
                                            // A step already seen in this Load reuses its tables
                                            // and point maps, and the file becomes a rerun. It
                                            // records no new parameters, limits or units, and its
                                            // values are placed by field position.
                                            if (dts.ContainsKey(this.PIN))
                                            {
                                                MsmtDt = MDt_l.Tables[dts[this.PIN]];
                                                MsmtesDt = AMDt_l.Tables[dts[this.PIN]];
                                                MsmtPointIndex = MsmtPointIndex_d[this.PIN];
                                                MsmtPointDtstart = MsmtPointDtStart[this.PIN];
                                                bIsRerun = true;
                                            }
                                            else
                                            {
                                                // A new step gets a parameter table and a
                                                // measurement table, both named after it and added
                                                // to MDt_l and AMDt_l at the same index, which dts
                                                // records.
                                                MsmtDt = CreateTestInfo(this.PIN);
                                                MsmtesDt = CreateDtates(this.PIN);
                                                dts.Add(this.PIN, dts.Count);
                                                MDt_l.Tables.Add(MsmtDt);
                                                AMDt_l.Tables.Add(MsmtesDt);
                                                // Indexer assignment, rather than Add, replaces any
                                                // entry left from an earlier Load call, since these
                                                // two dictionaries are not cleared there.
                                                MsmtPointIndex_d[this.PIN] = MsmtPointIndex;
                                                MsmtPointDtStart[this.PIN] = MsmtPointDtstart;
                                            }

                                        }
                                    }
                                }
                                else if (lineString.StartsWith("Summary,"))
                                {
                                    // Split the same way as the Header line, with each field
                                    // tested by substring.
                                    string[] tempSplitArray = Regex.Split(lineString, ",\\s*");

                                    foreach (string strSegment in tempSplitArray)
                                    {
                                        if (strSegment.Contains("Wafer ID:"))
                                        {
                                            // Wafer_id is reset only at the start of Load. Once
                                            // set, it is copied into every later pending row and
                                            // wafer-id row of this call until another Wafer ID
                                            // replaces it.
                                            Wafer_id = strSegment.Replace("Wafer ID:", "").Trim();
                                            ExtractTaskDt.Rows[FileIndex]["Wafer_Id"] = Wafer_id;
                                        }
                                        else if (strSegment.Contains("Tested Date:"))
                                        {
                                            // DateTime.Parse here uses the current culture. A date
                                            // that does not parse is ignored and leaves Start_Dt
                                            // empty.
                                            try
                                            {
                                                DateTime cTime_l = DateTime.Parse(strSegment.Replace("Tested Date:", "").Trim());
                                                ExtractTaskDt.Rows[FileIndex]["Start_Dt"] = cTime_l;
                                            }
                                            catch (Exception)
                                            {
                                            }
                                        }
                                    }
                                    // From here on every line goes to the data branch, whether or
                                    // not a Wafer ID or date was found.
                                    bPCMTestFlow = true;
                                }
                            }
                            else if (!lineString.StartsWith("#"))
                            {
                                // Split on bare commas, with each field trimmed. The first two
                                // fields are skipped, and fields from position 2 on are parameter
                                // names.
                                if (lineString.StartsWith("Site,"))
                                {
                                    string[] tempSplitArray = Regex.Split(lineString, ",");
                                    for (int i = 2; i < tempSplitArray.Length; i++)
                                    {
                                        // On a rerun the Site line adds nothing: names, rows and x
                                        // columns all come from the first file with this step.
                                        if (!bIsRerun)
                                        {
                                            string testConditionString = tempSplitArray[i].Trim();
                                            // A name already seen in this file is passed over, so
                                            // its field position gets no mapping of its own.
                                            if (!MsmtPointNameIndex.ContainsKey(testConditionString))
                                            {
                                                // The new parameter's number is the current row
                                                // count of the parameter table, so parameters are
                                                // numbered 0, 1, 2 in first-seen order.
                                                int newTestConditionIndex = MsmtDt.Rows.Count;
                                                MsmtPointNameIndex.Add(testConditionString, newTestConditionIndex);
                                                // Set-or-add keeps the map consistent if a later
                                                // Site line reuses a field position.
                                                if (MsmtPointIndex.ContainsKey(i))
                                                    MsmtPointIndex[i] = newTestConditionIndex;
                                                else
                                                    MsmtPointIndex.Add(i, newTestConditionIndex);
                                                // Records the ordinal the new x column will take,
                                                // read before the column is added. With 16 fixed
                                                // columns, the first parameter lands at 16 and the
                                                // next at 17.
                                                if (MsmtPointDtstart.ContainsKey(i))
                                                    MsmtPointDtstart[i] = MsmtesDt.Columns.Count;
                                                else
                                                    MsmtPointDtstart.Add(i, MsmtesDt.Columns.Count);

                                                // The parameter row holds the number in both z_index
                                                // and z_param_index, and param_type is set to 'P'
                                                // for every row made here.
                                                DataRow testConditionDr = MsmtDt.NewRow();
                                                testConditionDr["z_index"] = newTestConditionIndex;
                                                testConditionDr["z_param_index"] = newTestConditionIndex;
                                                testConditionDr["ParameterName"] = testConditionString;
                                                testConditionDr["param_type"] = 'P';
                                                MsmtDt.Rows.Add(testConditionDr);

                                                // The column name carries the parameter number, for
                                                // example x0 for the first parameter. The column
                                                // type resolves to float.
                                                MsmtesDt.Columns.Add("x" + (newTestConditionIndex).ToString(), Type.GetType("System.Single"));

                                                // Rows already pending are padded so every ArrayList
                                                // stays as wide as the table. The ItemArray
                                                // assignment after the loop relies on that width.
                                                foreach (string keyIndex in MsmtPDts.Keys)
                                                {
                                                    MsmtPDts[keyIndex].Add(System.DBNull.Value);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            DataPointIndex++;
                                        }
                                    }
                                }
                                else if (lineString.StartsWith("U Lmt,"))
                                {
                                    // Upper limits are kept as the raw text in a string column.
                                    // MsmtPointIndex[i] needs the Site line to have mapped field i
                                    // first.
                                    if (!bIsRerun)
                                    {
                                        string[] tempSplitArray = Regex.Split(lineString, ",");
                                        for (int i = 2; i < tempSplitArray.Length; i++)
                                        {
                                            string strUpperLimit = tempSplitArray[i].Trim();

                                            MsmtDt.Rows[MsmtPointIndex[i]]["param_SpecUpper"] = strUpperLimit;
                                        }
                                    }
                                }
                                else if (lineString.StartsWith("L Lmt,"))
                                {
                                    if (!bIsRerun)
                                    {
                                        // L Lmt 後的數值格式 1.2034e+000
                                        string[] tempSplitArray = Regex.Split(lineString, ",");
                                        // Each cell is parsed with the invariant culture, so the
                                        // decimal separator is a dot. A cell that fails to parse,
                                        // or a field with no mapped parameter, is skipped and
                                        // leaves param_SpecLower empty.
                                        int s = 2;
                                        while (s < tempSplitArray.Length)
                                        {
                                            try
                                            {
                                                float strLowerSpecLimit = float.Parse(tempSplitArray[s].Trim(), CultureInfo.InvariantCulture);
                                                MsmtDt.Rows[MsmtPointIndex[s]]["param_SpecLower"] = strLowerSpecLimit;
                                            }
                                            catch (Exception)
                                            {
                                            }
                                            s++;
                                        }
                                    }
                                    else
                                    {
                                        // On a rerun, recCnt is the ordinal of the first parameter
                                        // column, right after the 16 fixed columns.
                                        recCnt = 16;
                                    }
                                }
                                else if (lineString.StartsWith("Unit,"))
                                {
                                    // Unit cells are parsed as numbers into the float param_Dim
                                    // column. A cell that is not a number, or has no mapped
                                    // parameter, leaves it empty.
                                    if (!bIsRerun)
                                    {
                                        string[] tempSplitArray = Regex.Split(lineString, ",");
                                        int s = 2;
                                        while (s < tempSplitArray.Length)
                                        {
                                            try
                                            {
                                                float strLowerSpecLimit = float.Parse(tempSplitArray[s].Trim(), CultureInfo.InvariantCulture);
                                                MsmtDt.Rows[MsmtPointIndex[s]]["param_Dim"] = strLowerSpecLimit;
                                            }
                                            catch (Exception)
                                            {
                                            }
                                            s++;
                                        }
                                    }
                                }
                                else if (!lineString.Contains("T#") && !lineString.Contains("Ch"))
                                {
                                    string[] strSplit_l = Regex.Split(lineString, ",");
                                    // The program id gets its first-seen ordinal in programIndex
                                    // if it is new in this file.
                                    string sID_l = strSplit_l[0].Trim();
                                    if (!programIndex.ContainsKey(sID_l))
                                    {
                                        programIndex[sID_l] = programIndex.Count;
                                    }
                                    // Apostrophes are stripped from the name, then one is placed
                                    // between id and name to form the key; for example, id A and
                                    // name 1 give A'1. A repeated key reuses the same pending row,
                                    // so its later values overwrite earlier ones.
                                    string mNameString = strSplit_l[1].Trim().Replace("'", "");
                                    string pmNameString = strSplit_l[0].Trim() + "'" + mNameString;

                                    // 確認每支程式應放入幾筆資料
                                    if (!MsmtPDts.ContainsKey(pmNameString))
                                    {
                                        // A new pending row starts as wide as the table's current
                                        // column count and entirely DBNull; then positions 0 to 7
                                        // are filled.
                                        MsmtPDts.Add(pmNameString, new System.Collections.ArrayList());
                                        // Position 0, the z_index key, is the table's row count
                                        // plus the pending count including this row. Rows are only
                                        // added after the file is read, so keys run Rows.Count+1,
                                        // +2, and so on: 1, 2, 3 for a fresh table, or 6, 7 after
                                        // five earlier rows.
                                        for (int i = 0; i < MsmtesDt.Columns.Count; i++)
                                        {
                                            MsmtPDts[pmNameString].Add(System.DBNull.Value);
                                        }

                                        // primary key
                                        MsmtPDts[pmNameString][0] = MsmtesDt.Rows.Count + MsmtPDts.Count;

                                        // sourceFileIndex
                                        MsmtPDts[pmNameString][1] = FileIndex;

                                        // z_program_index
                                        MsmtPDts[pmNameString][2] = programIndex[sID_l];

                                        // wafer_id
                                        MsmtPDts[pmNameString][3] = Wafer_id;

                                        // program_id
                                        MsmtPDts[pmNameString][4] = sID_l;

                                        // program_name
                                        MsmtPDts[pmNameString][5] = mNameString;

                                        // z_wafer_number
                                        MsmtPDts[pmNameString][6] = ResStr;

                                        // Position 7 is the param_SoftBin column, so field 1 also
                                        // becomes the bin that the per-bin counts after the loop
                                        // group by. By column order, positions 4 and 5 land in
                                        // x_str and x_int, and position 2 in
                                        // z_extract_msmtequip_index, which is overwritten after
                                        // the loop.
                                        MsmtPDts[pmNameString][7] = mNameString;
                                    }

                                    // Values start at field 2. For the first file of a step, field
                                    // i goes to the ordinal recorded for field i. On a rerun it
                                    // goes to 16 + i - 2, so field 2 fills ordinal 16, and values
                                    // follow the first file's layout by position rather than by
                                    // name.
                                    for (int i = 2; i < strSplit_l.Length; i++)
                                    {
                                        if (!bIsRerun)
                                            MsmtPDts[pmNameString][MsmtPointDtstart[i]] = float.Parse(strSplit_l[i].Trim(), CultureInfo.InvariantCulture);
                                        else
                                            MsmtPDts[pmNameString][recCnt + i - 2] = float.Parse(strSplit_l[i].Trim(), CultureInfo.InvariantCulture);
                                    }
                                }
                            }
                        }
                    } // end of while loop

                    // Each pending ArrayList becomes one table row through ItemArray, whose length
                    // matches the column count thanks to the padding above.
                    foreach (string PSNFullString in MsmtPDts.Keys)
                    {
                        DataRow dr = MsmtesDt.NewRow();
                        dr.ItemArray = MsmtPDts[PSNFullString].ToArray();
                        MsmtesDt.Rows.Add(dr);
                    }

                    // The reader and the underlying file stream are closed only here, after the
                    // pending rows are written.
                    sr.Close();
                    sr.Dispose();
                    fs.Close();
                    fs.Dispose();

                    // Reached when no Header line gave a step name, which includes a bad first
                    // line. The task id is still used up, so later files keep matching row
                    // positions.
                    if (MsmtesDt == null)
                    {
                        FileIndex = FileIndex + 1;
                        continue;
                    }

                    // Takes the distinct soft bin values over every row of this step's table. On a
                    // rerun that includes rows from earlier files with the same step.
                    List<byte> BinList = MsmtesDt.AsEnumerable().Select(r => (byte)r.Field<byte>("param_SoftBin")).ToList().Distinct().ToList();

                    // Each bin's count is the number of rows that hold it. For example, bins 1, 1,
                    // 3 give segment rows (bin 1, count 2) and (bin 3, count 1).
                    foreach (byte binNo in BinList)
                    {
                        // count chip count using jus sbin result
                        int BinCount = MsmtesDt.AsEnumerable().Where(r => r.Field<byte>("param_SoftBin") == binNo).Select(r => (byte)r.Field<byte>("param_SoftBin")).Count();

                        DataRow newDR = extractSegmentDt.NewRow();
                        // z_index is the segment table's current row count, so it keeps running
                        // across files.
                        newDR["z_index"] = extractSegmentDt.Rows.Count;
                        newDR["EXTRACT_TASK_ID"] = FileIndex;
                        newDR["z_wafer_number"] = ResStr;
                        newDR["param_SoftBin"] = binNo;
                        newDR["SCount"] = BinCount;

                        extractSegmentDt.Rows.Add(newDR);
                    }

                    // Chips_Qty and param_SoftBin both get the number of distinct bins, for
                    // example 2 for bins 1, 1, 3, while testsite_qty is fixed at 1.
                    DataRow eElem = extractFileDt.NewRow();
                    eElem["EXTRACT_TASK_ID"] = FileIndex;
                    eElem["testsite_qty"] = 1;
                    eElem["Chips_Qty"] = BinList.Count;
                    eElem["param_SoftBin"] = BinList.Count;

                    extractFileDt.Rows.Add(eElem);

                    // Takes the distinct program ids held in x_str. Each gets one ExtractWaferIdDt
                    // row, and that row's z_index is then written into the matching measurement
                    // rows.
                    List<string> testerTypeList = MsmtesDt.AsEnumerable().Select(r => r.Field<string>("x_str")).ToList().Distinct().ToList();

                    foreach (string strPMInfo in testerTypeList)
                    {
                        // The index continues across files because it is taken from the table's
                        // current row count.
                        int newExtractMsmtEquipIndex = extractWaferIdDt.Rows.Count;
                        DataRow newDr2 = extractWaferIdDt.NewRow();
                        newDr2["z_index"] = newExtractMsmtEquipIndex;
                        newDr2["EXTRACT_TASK_ID"] = FileIndex;
                        newDr2["Wafer_Id"] = Wafer_id;
                        newDr2["z_wafer_number"] = ResStr;
                        newDr2["x_str"] = strPMInfo;
                        extractWaferIdDt.Rows.Add(newDr2);

                        // task index 因為在計算 sum 時一併紀錄正確的比數，所以再次修正 task index number
                        var MsmtRows = MsmtesDt.AsEnumerable().Where(r => r.Field<string>("x_str") == strPMInfo);

                        // Replaces the per-file program ordinal set at position 2 with this
                        // wafer-id row's index. On a rerun, earlier files' rows with the same id
                        // are repointed to the newest index too.
                        foreach (DataRow dr in MsmtRows)
                        {
                            // 在加入 site 資訊後，與原先的必須帶入實際 task index
                            dr["z_extract_msmtequip_index"] = newExtractMsmtEquipIndex;
                        }
                    }

                    // The task id advances here for a file that reached the summary steps.
                    FileIndex = FileIndex + 1;
                }
                else
                {
                    // An empty or missing path gets no task row and does not advance FileIndex.
                    ReportError(FilePath + "does not exist!");
                }
            } // end of for each

            // Raised once after every path has been handled, with the three DataSets built during
            // this call.
            ExtractionComplete(TDt_l, MDt_l, AMDt_l);
        }

        /// <summary>
        /// Keyed on EXTRACT_TASK_ID, which Load sets to FileIndex, so each file needs its own id.
        /// Load writes only the id, Name, RawName, File_Version, Lot_Id, Temperature, PName,
        /// Wafer_Id and Start_Dt columns.
        /// </summary>
        private DataTable CreateExtractTaskDt()
        {
            DataTable dataTableExamine = new DataTable("ExtractTaskDt");

            dataTableExamine.Columns.Add("EXTRACT_TASK_ID", Type.GetType("System.Int32"));
            dataTableExamine.Columns.Add("Wafer_Id", Type.GetType("System.String"));    //晶圓編號
            dataTableExamine.Columns.Add("finish_time", Type.GetType("System.DateTime"));
            dataTableExamine.Columns.Add("Start_Dt", Type.GetType("System.DateTime"));
            dataTableExamine.Columns.Add("AgingTime", Type.GetType("System.Byte"));
            dataTableExamine.Columns.Add("file_name_suffix", Type.GetType("System.Char"));
            dataTableExamine.Columns.Add("creator", Type.GetType("System.Char"));
            dataTableExamine.Columns.Add("modifier", Type.GetType("System.Char"));
            dataTableExamine.Columns.Add("Duration", Type.GetType("System.Int16"));
            dataTableExamine.Columns.Add("Datalog_mode", Type.GetType("System.Char"));
            dataTableExamine.Columns.Add("Lot_Id", Type.GetType("System.String"));       //批號
            dataTableExamine.Columns.Add("User_Name", Type.GetType("System.String"));
            dataTableExamine.Columns.Add("Task_Name", Type.GetType("System.String"));
            dataTableExamine.Columns.Add("PName", Type.GetType("System.String"));        //測試條件
            dataTableExamine.Columns.Add("Task_Version", Type.GetType("System.String"));
            dataTableExamine.Columns.Add("File_Version", Type.GetType("System.String"));
            dataTableExamine.Columns.Add("TestPlatform", Type.GetType("System.String"));
            dataTableExamine.Columns.Add("TestProgram", Type.GetType("System.String"));
            dataTableExamine.Columns.Add("ProbeCard", Type.GetType("System.String"));    //Prb
            dataTableExamine.Columns.Add("TestHead", Type.GetType("System.String"));     //Hif
            dataTableExamine.Columns.Add("TestChip", Type.GetType("System.String"));     //TCP
            dataTableExamine.Columns.Add("Device", Type.GetType("System.String"));
            dataTableExamine.Columns.Add("Facility", Type.GetType("System.String"));
            dataTableExamine.Columns.Add("FacilityRegion", Type.GetType("System.String"));
            dataTableExamine.Columns.Add("ManufacturingArea", Type.GetType("System.String"));
            dataTableExamine.Columns.Add("BlueprintLocation", Type.GetType("System.String"));
            dataTableExamine.Columns.Add("Technology ", Type.GetType("System.String"));
            dataTableExamine.Columns.Add("Package", Type.GetType("System.String"));
            dataTableExamine.Columns.Add("Temperature", Type.GetType("System.String"));    //溫度
            dataTableExamine.Columns.Add("HoldTime", Type.GetType("System.String"));     //停留時間
            dataTableExamine.Columns.Add("PasswdResult", Type.GetType("System.String"));
            dataTableExamine.Columns.Add("DebugMode", Type.GetType("System.String"));
            dataTableExamine.Columns.Add("HandlerType", Type.GetType("System.String"));
            dataTableExamine.Columns.Add("StartCondition", Type.GetType("System.String"));
            dataTableExamine.Columns.Add("FinishCondition", Type.GetType("System.String"));
            dataTableExamine.Columns.Add("TestSpeed", Type.GetType("System.String"));
            dataTableExamine.Columns.Add("OverKill", Type.GetType("System.String"));
            dataTableExamine.Columns.Add("UnderKill", Type.GetType("System.String"));
            dataTableExamine.Columns.Add("Original", Type.GetType("System.String"));
            dataTableExamine.Columns.Add("Finish_DT", Type.GetType("System.DateTime"));
            dataTableExamine.Columns.Add("CompleteResult", Type.GetType("System.String"));
            dataTableExamine.Columns.Add("UpperLimit", Type.GetType("System.String"));
            dataTableExamine.Columns.Add("LowerLimit", Type.GetType("System.String"));
            dataTableExamine.Columns.Add("NoYield", Type.GetType("System.String"));
            dataTableExamine.Columns.Add("RawName", Type.GetType("System.String"));
            dataTableExamine.Columns.Add("Name", Type.GetType("System.String"));        //檔名
            dataTableExamine.Columns.Add("TopLimit", Type.GetType("System.Boolean"));
            dataTableExamine.Columns.Add("BottomLimit", Type.GetType("System.Boolean"));
            dataTableExamine.Columns.Add("ReExecuteTime", Type.GetType("System.DateTime"));
            dataTableExamine.Columns.Add("Test_Site_Qty", Type.GetType("System.Int64"));
            dataTableExamine.Columns.Add("effect_die", Type.GetType("System.Int64"));
            dataTableExamine.Columns.Add("MainProgram", Type.GetType("System.String"));
            // New rows get "N" here, and Load does not set it.
            dataTableExamine.Columns["MainProgram"].DefaultValue = "N";
            dataTableExamine.Columns.Add("FacilityId", Type.GetType("System.String"));

            dataTableExamine.PrimaryKey = new DataColumn[] { dataTableExamine.Columns["EXTRACT_TASK_ID"] };
            return dataTableExamine;
        }

        /// <summary>
        /// Has no primary key. Load adds one row per distinct program id per file, with z_index
        /// taken from the running row count.
        /// </summary>
        private DataTable CreateExtractWaferIdDt()
        {
            DataTable dataTableExamine = new DataTable("ExtractWaferIdDt");

            dataTableExamine.Columns.Add("z_index", Type.GetType("System.Int32"));
            dataTableExamine.Columns.Add("EXTRACT_TASK_ID", Type.GetType("System.Int32"));
            dataTableExamine.Columns.Add("Wafer_Id", Type.GetType("System.String"));
            dataTableExamine.Columns.Add("z_wafer_number", Type.GetType("System.Byte"));
            dataTableExamine.Columns.Add("testsite_qty", Type.GetType("System.Byte"));
            dataTableExamine.Columns.Add("Start_Dt", Type.GetType("System.DateTime"));
            dataTableExamine.Columns.Add("x_str", Type.GetType("System.String"));
            dataTableExamine.Columns.Add("Finish_DT", Type.GetType("System.DateTime"));
            dataTableExamine.Columns.Add("SCount", Type.GetType("System.UInt16"));
            dataTableExamine.Columns.Add("Value1", Type.GetType("System.UInt16"));
            dataTableExamine.Columns.Add("Value2", Type.GetType("System.UInt16"));
            dataTableExamine.Columns.Add("Value3", Type.GetType("System.UInt16"));
            dataTableExamine.Columns.Add("Value4", Type.GetType("System.UInt16"));
            dataTableExamine.Columns.Add("s_msmt_extract_sites", Type.GetType("System.String"));
            dataTableExamine.Columns.Add("x_offset", Type.GetType("System.String"));
            dataTableExamine.Columns.Add("y_offset", Type.GetType("System.String"));
            dataTableExamine.Columns.Add("UpperLimit", Type.GetType("System.String"));
            dataTableExamine.Columns.Add("LowerLimit", Type.GetType("System.String"));
            dataTableExamine.Columns.Add("z_msmt_extract_site", Type.GetType("System.Int64"));
            dataTableExamine.Columns.Add("z_msmt_extract_siteqty", Type.GetType("System.Int64"));
            dataTableExamine.Columns.Add("Test_Site_Qty", Type.GetType("System.Int64"));
            dataTableExamine.Columns.Add("effect_die", Type.GetType("System.Int64"));
            return dataTableExamine;
        }

        /// <summary>
        /// Load adds two rows per parsed file with the same task id. param_SoftBin is a string
        /// column here, unlike the Byte column of the same name in other tables.
        /// </summary>
        private DataTable CreateExtractFileDt()
        {
            DataTable dataTableExamine = new DataTable("ExtractFileDt");

            dataTableExamine.Columns.Add("EXTRACT_TASK_ID", Type.GetType("System.Int32"));
            dataTableExamine.Columns.Add("z_wafer_number", Type.GetType("System.Byte"));
            dataTableExamine.Columns.Add("testsite_qty", Type.GetType("System.Byte"));
            dataTableExamine.Columns.Add("Chips_Qty", Type.GetType("System.Byte"));
            dataTableExamine.Columns.Add("param_SoftBin", Type.GetType("System.String"));
            dataTableExamine.Columns.Add("File_Path", Type.GetType("System.String"));
            dataTableExamine.Columns.Add("ResultPath", Type.GetType("System.String"));
            dataTableExamine.Columns.Add("Path", Type.GetType("System.String"));
            dataTableExamine.Columns.Add("VectorPath", Type.GetType("System.String"));
            dataTableExamine.Columns.Add("ExecutionCode", Type.GetType("System.String"));
            dataTableExamine.Columns.Add("MessageText", Type.GetType("System.String"));
            dataTableExamine.Columns.Add("MessageCode", Type.GetType("System.String"));
            dataTableExamine.Columns.Add("WaferName", Type.GetType("System.String"));
            dataTableExamine.Columns.Add("TapeFrameNumber", Type.GetType("System.String"));
            dataTableExamine.Columns.Add("TestFloor", Type.GetType("System.String"));
            dataTableExamine.Columns.Add("Operation_Cd", Type.GetType("System.String"));
            dataTableExamine.Columns.Add("StartDate", Type.GetType("System.String"));
            dataTableExamine.Columns.Add("OFlat", Type.GetType("System.String"));
            dataTableExamine.Columns.Add("WaferPath", Type.GetType("System.String"));
            dataTableExamine.Columns.Add("SampleMethod", Type.GetType("System.String"));
            dataTableExamine.Columns.Add("ResourcePath", Type.GetType("System.String"));
            return dataTableExamine;
        }

        /// <summary>
        /// Keyed on z_index; x_str is an Int32 here, unlike the string x_str of the measurement
        /// table.
        /// </summary>
        private DataTable CreateExtractSiteLabelDt()
        {
            DataTable dataTableExamine = new DataTable("ExtractSiteLabelDt");
            dataTableExamine.Columns.Add("z_index", Type.GetType("System.Int64"));
            dataTableExamine.Columns.Add("EXTRACT_TASK_ID", Type.GetType("System.Int32"));
            dataTableExamine.Columns.Add("x_str", Type.GetType("System.Int32"));
            dataTableExamine.Columns.Add("z_wafer_number", Type.GetType("System.Byte"));
            dataTableExamine.Columns.Add("param_SoftBin", Type.GetType("System.Byte"));
            dataTableExamine.Columns.Add("z_param_index", Type.GetType("System.UInt16"));
            dataTableExamine.Columns.Add("param_type", Type.GetType("System.Char"));
            dataTableExamine.Columns.Add("bOutput", Type.GetType("System.UInt16"));
            dataTableExamine.Columns.Add("Index", Type.GetType("System.UInt16"));
            dataTableExamine.Columns.Add("x_num", Type.GetType("System.UInt16"));
            dataTableExamine.Columns.Add("ParameterName", Type.GetType("System.String"));
            dataTableExamine.Columns.Add("WaferSiteNumber", Type.GetType("System.String"));
            dataTableExamine.Columns.Add("s_compare_strings", Type.GetType("System.String"));
            dataTableExamine.Columns.Add("correct", Type.GetType("System.Byte"));
            dataTableExamine.Columns.Add("X", Type.GetType("System.Single"));
            dataTableExamine.Columns.Add("Y", Type.GetType("System.Single"));
            dataTableExamine.Columns.Add("Offset", Type.GetType("System.Single"));
            dataTableExamine.Columns.Add("Rotation", Type.GetType("System.Single"));
            dataTableExamine.Columns.Add("size_X", Type.GetType("System.Single"));

            dataTableExamine.PrimaryKey = new DataColumn[] { dataTableExamine.Columns["z_index"] };

            return dataTableExamine;
        }

        /// <summary>
        /// Holds one row per distinct soft bin per file, keyed on the running z_index. SCount is a
        /// UInt16 that receives the row count for that bin.
        /// </summary>
        private DataTable CreateExtractSegmentDt()
        {
            DataTable dataTableExamine = new DataTable("ExtractSegmentDt");
            dataTableExamine.Columns.Add("z_index", Type.GetType("System.Int64"));
            dataTableExamine.Columns.Add("EXTRACT_TASK_ID", Type.GetType("System.Int32"));
            dataTableExamine.Columns.Add("x_str", Type.GetType("System.Int32"));
            dataTableExamine.Columns.Add("z_wafer_number", Type.GetType("System.Byte"));
            dataTableExamine.Columns.Add("param_SoftBin", Type.GetType("System.Byte"));
            dataTableExamine.Columns.Add("SCount", Type.GetType("System.UInt16"));
            dataTableExamine.Columns.Add("Value1", Type.GetType("System.UInt16"));
            dataTableExamine.Columns.Add("Value2", Type.GetType("System.UInt16"));
            dataTableExamine.Columns.Add("Value3", Type.GetType("System.UInt16"));
            dataTableExamine.Columns.Add("Value4", Type.GetType("System.UInt16"));

            dataTableExamine.PrimaryKey = new DataColumn[] { dataTableExamine.Columns["z_index"] };
            return dataTableExamine;
        }

        /// <summary>
        /// Keyed on z_index, with x_str stored as a string as in the measurement table.
        /// </summary>
        private DataTable CreateExtractMsmtEquipDt()
        {
            DataTable dataTableExamine = new DataTable("ExtractMsmtEquipDt");
            dataTableExamine.Columns.Add("z_index", Type.GetType("System.Int64"));
            dataTableExamine.Columns.Add("EXTRACT_TASK_ID", Type.GetType("System.Int32"));
            dataTableExamine.Columns.Add("x_str", Type.GetType("System.String"));
            dataTableExamine.Columns.Add("z_wafer_number", Type.GetType("System.Byte"));
            dataTableExamine.Columns.Add("param_SoftBin", Type.GetType("System.Byte"));
            dataTableExamine.Columns.Add("test_site_number", Type.GetType("System.Int16"));
            dataTableExamine.Columns.Add("test_site", Type.GetType("System.Char"));
            dataTableExamine.Columns.Add("Span", Type.GetType("System.UInt16"));
            dataTableExamine.Columns.Add("TestMethod", Type.GetType("System.Char"));
            dataTableExamine.Columns.Add("lot_equipment", Type.GetType("System.String"));

            dataTableExamine.PrimaryKey = new DataColumn[] { dataTableExamine.Columns["z_index"] };

            return dataTableExamine;
        }

        /// <summary>
        /// Holds one row per parameter, where z_index and z_param_index both equal the row position
        /// Load assigns. param_SpecUpper is a string column, so upper limits keep their raw text,
        /// while the lower limit and param_Dim are floats.
        /// </summary>
        public DataTable CreateTestInfo(string ProgName)
        {
            DataTable dataTable = new DataTable(ProgName);

            dataTable.Columns.Add("z_index", Type.GetType("System.Int32"));
            dataTable.Columns.Add("z_param_index", Type.GetType("System.UInt16"));
            dataTable.Columns.Add("ParameterName", Type.GetType("System.String"));
            dataTable.Columns.Add("param_atrb", Type.GetType("System.String"));
            dataTable.Columns.Add("param_type", Type.GetType("System.Char"));
            dataTable.Columns.Add("param_unit", Type.GetType("System.Decimal"));
            dataTable.Columns.Add("param_spec", Type.GetType("System.Decimal"));
            dataTable.Columns.Add("param_loc", Type.GetType("System.Decimal"));
            dataTable.Columns.Add("param_Dim", Type.GetType("System.Single"));
            dataTable.Columns.Add("param_SpecLower", Type.GetType("System.Single"));
            dataTable.Columns.Add("param_SpecUpper", Type.GetType("System.String"));
            dataTable.Columns.Add("SpecL", Type.GetType("System.Single"));
            dataTable.Columns.Add("SpecU", Type.GetType("System.Single"));
            dataTable.PrimaryKey = new DataColumn[] { dataTable.Columns["z_index"] };

            return dataTable;
        }

        /// <summary>
        /// Builds the measurement table with 16 fixed columns, matching the 16 that recCnt starts
        /// from in Load, followed by one float column xN per parameter number N. Load passes no
        /// list, so the x columns are added while the Site line is read; a list adds them up front
        /// in its order.
        /// </summary>
        private DataTable CreateDtates(string ProgName, List<int> ParameterIndexList = null)
        {
            DataTable dataTable = new DataTable(ProgName);

            dataTable.Columns.Add("z_index", Type.GetType("System.Int64"));
            dataTable.Columns.Add("EXTRACT_TASK_ID", Type.GetType("System.Int32"));
            dataTable.Columns.Add("z_extract_msmtequip_index", Type.GetType("System.Int32"));
            dataTable.Columns.Add("Wafer_Id", Type.GetType("System.String"));
            dataTable.Columns.Add("x_str", Type.GetType("System.String"));
            dataTable.Columns.Add("x_int", Type.GetType("System.UInt16"));
            dataTable.Columns.Add("z_wafer_number", Type.GetType("System.Byte"));
            dataTable.Columns.Add("param_SoftBin", Type.GetType("System.Byte"));
            dataTable.Columns.Add("param_Result", Type.GetType("System.Double"));
            dataTable.Columns.Add("Covariance", Type.GetType("System.Double"));
            dataTable.Columns.Add("Wafer_Number", Type.GetType("System.Int16"));
            dataTable.Columns.Add("param_HardBin", Type.GetType("System.Int16"));
            dataTable.Columns.Add("DriverSort", Type.GetType("System.Char"));
            dataTable.Columns.Add("z_label_site_index", Type.GetType("System.UInt16"));
            dataTable.Columns.Add("Wafer_Site_Number", Type.GetType("System.String"));
            dataTable.Columns.Add("bIsFail", Type.GetType("System.String"));

            // Columns[3] is Wafer_Id, so this index depends on the column order above.
            dataTable.Columns[3].AllowDBNull = true;

            if (ParameterIndexList != null)
            {
                foreach (int testConditionIndex in ParameterIndexList)
                {
                    dataTable.Columns.Add("x" + testConditionIndex.ToString(), Type.GetType("System.Single"));
                }
            }
            // Keyed on z_index, so each pending row's key from Load must be distinct within the
            // step's table, which the row-count-based numbering provides.
            dataTable.PrimaryKey = new DataColumn[] { dataTable.Columns["z_index"] };

            return dataTable;
        }
    }
}
