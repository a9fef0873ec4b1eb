/*
 * Loads test results into shared DataTables from two kinds of input: line-based text files listed
 * in LotInfoTable, and binary record streams read through CurrentStream. Syrovio_ExtractFiles
 * resets the shared tables and, for each lot row, picks or creates the result and test-info tables
 * for that row's JobName before calling Syrovio_ExtractData on the row's file. Syrovio_ExtractData
 * works as a small state machine over the file's lines: header lines, then test-title lines that
 * add result columns and test-info rows, then data lines that each become one result row, and
 * finally two PartCount rows. ParseAllRecords, ParseAllRecordsAlt and ParseRepairFile each loop
 * over records with ReadFileHeader and dispatch on recordType and recordSubType. ReadEntryHeader
 * starts a per-bin row buffer. BaseTestId, LineNumber, lotId, CurrentResultTable and
 * CurrentTestInfoTable are shared between these methods and must be set before parsing reaches
 * them.
 */
using System;
using System.IO;
using System.Data;
using System.Collections;

namespace Ixranix
{
    public partial class Datalet : System.Windows.Forms.Control
    {
        /// <summary>
        /// Rebuilds every shared table, map and DataSet on each call, so results from an earlier
        /// call are discarded, then parses one file per LotInfoTable row in row order.
        /// </summary>
        public void Syrovio_ExtractFiles()
        {
            // Maps JobName to a table index that is used for both ResultDataTables and
            // TestInfoTables. This works because each new job adds exactly one table to each
            // DataSet, in the same order.
            tableIndexByLot = new Hashtable();
            PartCountTable = CreatePartSchema();
            PartInfoTable = BuildLimitSchema();
            TestCountTable = CreateDetailSchema();
            SiteInfoTable = CreateStatsSchema();
            WaferInfoTable = CreateExtendedSchema();
            WaferConfigTable = BuildWaferConfigTable();
            NameByCode = new Hashtable();
            ExponentByIndex = new Hashtable();
            ResultDataTables = new DataSet();
            TestInfoTables = new DataSet();
            TestTables = new DataSet();
            HistoTestsTables = new DataSet();
            ChannelMap = new System.Collections.Hashtable();
            TestIndexByName = new System.Collections.Hashtable();

            // Each row names one data file. Rows that share a JobName append into the same result
            // and test-info tables.
            foreach (System.Data.DataRow DR in LotInfoTable.Rows)
            {
                LineNumber = int.Parse(DR[StringTable.StringTable.Lookup(806)].ToString());
                DataFilePath = DR[StringTable.StringTable.Lookup(908)].ToString();
                JobName = DR[StringTable.StringTable.Lookup(940)].ToString();
                // Row ids restart at 1 for every file, even when that file's rows are appended to
                // a job table that already holds rows.
                BaseTestId = 1;
                // This is an unboxing cast, so the column must hold a boxed ushort exactly; any
                // other stored type throws InvalidCastException. The value is later the divisor
                // for progress and is written to the PartCount row.
                CurrentSiteNumber = (ushort)DR[StringTable.StringTable.Lookup(1388)];
                lotId = DR[StringTable.StringTable.Lookup(790)].ToString();
                productName = DR[StringTable.StringTable.Lookup(1448)].ToString();
                // Adds one site row per lot row. Apart from the line number, it holds only fixed
                // values.
                System.Data.DataRow dr = SiteInfoTable.NewRow();
                dr[StringTable.StringTable.Lookup(806)] = LineNumber;
                dr[StringTable.StringTable.Lookup(638)] = 1;
                dr[StringTable.StringTable.Lookup(2268)] = 1;
                dr[StringTable.StringTable.Lookup(958)] = 1;
                dr[StringTable.StringTable.Lookup(658)] = StringTable.StringTable.Lookup(9506);
                SiteInfoTable.Rows.Add(dr);
                // For a job seen before, the existing tables are reused. The two lookup maps are
                // rebuilt from the test-info table in both directions, between the columns named
                // by Lookup(506) and Lookup(526).
                if (tableIndexByLot.ContainsKey(JobName))
                {
                    CurrentResultTable = ResultDataTables.Tables[(int)tableIndexByLot[JobName]];
                    CurrentTestInfoTable = TestInfoTables.Tables[(int)tableIndexByLot[JobName]];
                    ChannelMap = BuildLookupTable(CurrentTestInfoTable, StringTable.StringTable.Lookup(506), StringTable.StringTable.Lookup(526));
                    TestIndexByName = BuildLookupTable(CurrentTestInfoTable, StringTable.StringTable.Lookup(526), StringTable.StringTable.Lookup(506));
                    // Requires BinNameMap to hold a boxed bool for every job already seen. A
                    // missing key yields null, and unboxing null throws.
                    HasExistingTests = (bool)BinNameMap[JobName];
                }
                else
                {
                    // 建立測試項目清單資料結構
                    CurrentTestInfoTable = CreateTestInfo(JobName);
                    // The new test-info table is added before the result table. Both additions
                    // happen only here, which keeps the two DataSets index-aligned.
                    TestInfoTables.Tables.Add(CurrentTestInfoTable);
                    ChannelMap = new System.Collections.Hashtable();
                    TestIndexByName = new System.Collections.Hashtable();
                    HasExistingTests = false;
                    CurrentResultTable = BuildNamedTable(JobName);// 建立 Result Tables 資料結構
                    ResultDataTables.Tables.Add(CurrentResultTable);
                    // The index is the count before the add, so the first job gets 0 and the
                    // second gets 1, which matches each table's position in its DataSet.
                    tableIndexByLot.Add(JobName, tableIndexByLot.Count);
                    BaseTestId = 1;
                }
                // Parsing fills CurrentResultTable and CurrentTestInfoTable, which were just
                // selected above, and uses this row's LineNumber, lotId and CurrentSiteNumber.
                Syrovio_ExtractData(DataFilePath);
            }
        }
        public void Syrovio_ExtractData(string DataFileName)
        {
            // The reader wraps this stream. Both are closed only after the loop finishes normally.
            System.IO.FileStream F = new System.IO.FileStream(DataFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            System.IO.StreamReader s = new System.IO.StreamReader(F);
            string LotNum = "";
            string LotLabel = "";
            string ProgFileName = "";
            string ProgPath = "";
            string ProgDate = "";
            // This value is copied to PartLabel when the first line is parsed.
            string LotId = StringTable.StringTable.Lookup(36332);
            string TestClass = "";
            DateTime Start_dt;
            // StatusH becomes true at the marker line that contains Lookup(0). Before that,
            // unmatched lines are taken as the program path; after it, they are test titles or
            // data. StatusD becomes true after the first data row, and from then on every
            // non-empty line is parsed as data.
            bool StatusH = false;
            bool StatusD = false;
            int ChipID = 1;
            // N1 counts physical lines, N2 counts test-title lines, PFIndex is the field position
            // of the pass/fail test, and PartNum counts passing rows.
            int N1 = 0, N2 = 0, PFIndex = 0, PartNum = 0;
            string buf;
            System.Data.DataRow drData, dr1;
            string[] arr;
            while ((buf = s.ReadLine()) != null)
            {
                N1++;
                buf = buf.Trim();
                if (buf != "")
                {
                    if (!StatusD)
                    {
                        switch (N1)
                        {
                            case 1:
                                // Regex.Split always returns at least one element, so arr[0] is
                                // always the lot number. The second and third pieces, when
                                // present, are joined into LotLabel with a separator from the
                                // string table.
                                arr = System.Text.RegularExpressions.Regex.Split(buf, StringTable.StringTable.Lookup(36362), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                                if (arr.Length > 0)
                                {
                                    LotNum = arr[0];
                                    if (arr.Length > 1)
                                    {
                                        LotLabel = arr[1];
                                    }
                                    if (arr.Length > 2)
                                    {
                                        LotLabel = LotLabel + StringTable.StringTable.Lookup(10102) + arr[2];
                                    }
                                    // This overwrites the product name that Syrovio_ExtractFiles
                                    // took from LotInfoTable.
                                    productName = LotNum;
                                    PartLabel = LotId;
                                }
                                break;
                            case 2:
                                // The second line must match the format exactly, or ParseExact
                                // throws FormatException. CurrentCulture governs any month or day
                                // names in it.
                                Start_dt = DateTime.ParseExact(buf, StringTable.StringTable.Lookup(36376), System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None);
                                StartTime = Start_dt;
                                break;
                            default:
                                // The chip id is taken from the text after the first colon only.
                                // Any text after a further colon is ignored, and a non-numeric
                                // value throws in int.Parse.
                                if (buf.StartsWith(StringTable.StringTable.Lookup(36560)))
                                {
                                    arr = buf.Split(':');
                                    if (arr.Length > 1)
                                    {
                                        ChipID = int.Parse(arr[1].Trim());
                                    }
                                }
                                else if (buf.Contains(StringTable.StringTable.Lookup(0)))
                                {
                                    // Everything after the first '@' becomes the program file
                                    // name, and its last space-separated token becomes ProgDate.
                                    // For example, "x @ main.prg v2" gives ProgFileName "main.prg
                                    // v2" and ProgDate "v2".
                                    arr = buf.Split('@');
                                    if (arr.Length > 1)
                                    {
                                        ProgFileName = arr[1].Trim();
                                        arr = arr[1].Trim().Split(' ');
                                        if (arr.Length > 1)
                                        {
                                            ProgDate = arr[arr.Length - 1];
                                        }
                                    }
                                    // Once set, StatusH stays true, so ProgPath can no longer
                                    // change.
                                    StatusH = true;
                                }
                                else if (!StatusH)
                                {
                                    ProgPath = buf.Trim();
                                }
                                else//测试项目标题
                                {
                                    // After the marker, a line matching this pattern defines a
                                    // test. The first line that does not match is taken as the
                                    // first data row.
                                    if (System.Text.RegularExpressions.Regex.IsMatch(buf, StringTable.StringTable.Lookup(36598)))
                                    {
                                        arr = System.Text.RegularExpressions.Regex.Split(buf, StringTable.StringTable.Lookup(36626), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                                        if (arr.Length >= 2)
                                        {
                                            // The test number is the first field with the
                                            // Lookup(836) text removed. Any other leftover text
                                            // makes uint.Parse throw.
                                            uint testNo = uint.Parse(arr[0].Trim().Replace(StringTable.StringTable.Lookup(836), ""));
                                            string testNm = arr[1].Trim();
                                            // Result columns are named by title position N2, not
                                            // by testNo. For example, the third title line creates
                                            // the column Lookup(836) + "2", whatever its test
                                            // number is.
                                            if (testNm.ToLower() == StringTable.StringTable.Lookup(36650))
                                            {
                                                //如果为 P/F 项目，则保存下此序号为 P/F 项目
                                                PFIndex = N2;
                                                // The pass/fail test gets a Char column, so its cell
                                                // holds a single mark character.
                                                CurrentResultTable.Columns.Add(StringTable.StringTable.Lookup(836) + N2.ToString(), typeof(System.Char));
                                            }
                                            else
                                            {
                                                CurrentResultTable.Columns.Add(StringTable.StringTable.Lookup(836) + N2.ToString(), typeof(System.Single));
                                            }
                                            //插入 Test_Info数据表内
                                            bool isLimit = false;
                                            float Limit_Value = 0;
                                            string Limit_Unit = "";
                                            // The third field supplies both the limit value and
                                            // the unit, each found by stripping characters with
                                            // its own regex. Convert.ToSingle uses the current
                                            // culture and throws if what remains is not numeric.
                                            if (arr.Length >= 3)
                                            {
                                                string tmpstr = System.Text.RegularExpressions.Regex.Replace(arr[2].Trim(), StringTable.StringTable.Lookup(36670), "");
                                                Limit_Value = Convert.ToSingle(tmpstr);
                                                Limit_Unit = System.Text.RegularExpressions.Regex.Replace(arr[2].Trim(), StringTable.StringTable.Lookup(36688), "");
                                                isLimit = true;
                                            }
                                            else
                                            {
                                                //字段少于3个时只有 test_id、test_name，没有 Limit值
                                            }

                                            // The first value is Rows.Count, so on a fresh table
                                            // the tests are numbered 0, 1, 2 in title order. Data
                                            // parsing later reads this number back, through the
                                            // Lookup(498) column, to build column names.
                                            if (isLimit)
                                                CurrentTestInfoTable.Rows.Add(new object[] { CurrentTestInfoTable.Rows.Count, testNo, testNm, null, 'P', 0, 0, 0, null, Limit_Value, Limit_Unit, null, null });
                                            else
                                                CurrentTestInfoTable.Rows.Add(new object[] { CurrentTestInfoTable.Rows.Count, testNo, testNm, null, 'P', 0, 0, 0, null, Limit_Value, Limit_Unit, null, null });
                                        }
                                        // N2 advances for every line matching the title pattern,
                                        // including those with fewer than two fields that added no
                                        // column.
                                        N2++;
                                    }
                                    else
                                    {
                                        // The first data row is handled here because it is what
                                        // ends the title section. Every later row goes through the
                                        // equivalent branch under StatusD.
                                        arr = System.Text.RegularExpressions.Regex.Split(buf, StringTable.StringTable.Lookup(36704), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                                        // The row is also kept in ResultRowBuffer[0], so the most
                                        // recent row stays reachable after it is added.
                                        drData = ResultRowBuffer[0] = CurrentResultTable.NewRow();
                                        drData[StringTable.StringTable.Lookup(498)] = BaseTestId;
                                        drData[StringTable.StringTable.Lookup(806)] = LineNumber;
                                        drData[StringTable.StringTable.Lookup(790)] = lotId;
                                        drData[StringTable.StringTable.Lookup(658)] = 0;
                                        drData[StringTable.StringTable.Lookup(638)] = 1;
                                        // Field i maps to test-info row i. PFIndex starts at 0, so
                                        // when no title names the pass/fail test, the first field
                                        // is still treated as the mark.
                                        for (int i = 0; i < arr.Length; i++)
                                        {
                                            string tmp1 = arr[i].Trim();
                                            float tmp2 = 0;
                                            if (i != PFIndex)
                                            {
                                                // float.Parse depends on the current culture and
                                                // throws on an empty or non-numeric field. A blank
                                                // measured field therefore stops the parse.
                                                tmp2 = float.Parse(tmp1);
                                                // Fields beyond the declared tests all go to the
                                                // single Lookup(714) column, so the last extra field
                                                // wins.
                                                if (i >= N2)
                                                {
                                                    drData[StringTable.StringTable.Lookup(714)] = tmp2;
                                                }
                                                else
                                                {
                                                    string inx = CurrentTestInfoTable.Rows[i][StringTable.StringTable.Lookup(498)].ToString();
                                                    drData[StringTable.StringTable.Lookup(836) + inx] = tmp2;
                                                    string tmpstr2 = CurrentTestInfoTable.Rows[i][StringTable.StringTable.Lookup(526)].ToString().ToUpper();
                                                    // A test whose upper-cased name equals Lookup(36728)
                                                    // is also stored scaled by 1000 in the Lookup(774)
                                                    // column. For example, 0.0025 is stored as 2.5.
                                                    if (tmpstr2 == StringTable.StringTable.Lookup(36728))
                                                    {
                                                        drData[StringTable.StringTable.Lookup(774)] = tmp2 * 1000;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // Any non-empty mark counts as a fail. Only an empty
                                                // mark is a pass, and only passes increase PartNum.
                                                if (tmp1.Trim() != "")
                                                {
                                                    drData[StringTable.StringTable.Lookup(754)] = 'F';//F:Fail
                                                }
                                                else
                                                {
                                                    drData[StringTable.StringTable.Lookup(754)] = 'P';//P:Pass
                                                    PartNum++;//PartNum 的統計要在此項
                                                }
                                                // The raw mark string is stored in a Char column; an
                                                // empty mark is stored as null, and one longer than a
                                                // single character will not convert.
                                                drData[StringTable.StringTable.Lookup(836) + CurrentTestInfoTable.Rows[i][StringTable.StringTable.Lookup(498)].ToString()] = tmp1 != "" ? tmp1 : DBNull.Value;
                                            }
                                        }
                                        // The Lookup(620) column receives the same running id as
                                        // the Lookup(498) column.
                                        drData[StringTable.StringTable.Lookup(620)] = BaseTestId;
                                        CurrentResultTable.Rows.Add(drData);
                                        // From here on the title branch is never entered again, so
                                        // a later line that looks like a title is parsed as data.
                                        StatusD = true;
                                        BaseTestId++;
                                    }
                                }

                                break;
                        }
                    }
                    else
                    {
                        //進入此部分時，表示已有產生過測試項目，開始讀取結果
                        arr = System.Text.RegularExpressions.Regex.Split(buf, StringTable.StringTable.Lookup(36704), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                        // This does the same per-field work as the first data row above, and
                        // additionally reports progress after each row.
                        drData = ResultRowBuffer[0] = CurrentResultTable.NewRow();
                        drData[StringTable.StringTable.Lookup(498)] = BaseTestId;
                        drData[StringTable.StringTable.Lookup(806)] = LineNumber;
                        drData[StringTable.StringTable.Lookup(790)] = lotId;
                        drData[StringTable.StringTable.Lookup(658)] = 0;
                        drData[StringTable.StringTable.Lookup(638)] = 1;
                        for (int i = 0; i < arr.Length; i++)
                        {
                            string tmp1 = arr[i].Trim();
                            float tmp2 = 0;
                            if (i != PFIndex)
                            {
                                tmp2 = float.Parse(tmp1);
                                if (i >= N2)
                                {
                                    drData[StringTable.StringTable.Lookup(714)] = tmp2;//如果只是Maisure result,則存放取出值;
                                }
                                else
                                {
                                    string inx = CurrentTestInfoTable.Rows[i][StringTable.StringTable.Lookup(498)].ToString();
                                    drData[StringTable.StringTable.Lookup(836) + inx] = tmp2;
                                    if (CurrentTestInfoTable.Rows[i][StringTable.StringTable.Lookup(526)].ToString().ToUpper() == StringTable.StringTable.Lookup(36728))
                                    {
                                        drData[StringTable.StringTable.Lookup(774)] = tmp2 * 1000;
                                    }
                                }
                            }
                            else
                            {
                                if (tmp1.Trim() != "")
                                {
                                    drData[StringTable.StringTable.Lookup(754)] = 'F';//F:Fail
                                }
                                else
                                {
                                    drData[StringTable.StringTable.Lookup(754)] = 'P';//P:Pass
                                    PartNum++;//PartNum 的統計要在此項
                                }
                                drData[StringTable.StringTable.Lookup(836) + CurrentTestInfoTable.Rows[i][StringTable.StringTable.Lookup(498)].ToString()] = tmp1 != "" ? tmp1 : DBNull.Value;
                            }
                        }
                        drData[StringTable.StringTable.Lookup(620)] = BaseTestId;
                        CurrentResultTable.Rows.Add(drData);
                        BaseTestId++;
                        // BaseTestId starts at 1 and is incremented after each row, so this
                        // reports one part ahead; with CurrentSiteNumber = 200 and 50 rows added,
                        // BaseTestId is 51 and progress is 25. A zero CurrentSiteNumber throws
                        // DivideByZeroException here, and the product is computed in int before
                        // the divide.
                        ProgressPercentage = (int)(BaseTestId * 100 / CurrentSiteNumber);
                        // The file's base name is stored again for every data row. Its value does
                        // not change within one file.
                        CurrentFileBaseName = Path.GetFileNameWithoutExtension(DataFileName);// 取得檔名
                        Form1.ReportProgress(ProgressPercentage);// 將數值回傳給主程式
                    }
                }
            }
            // The reader is closed before its underlying stream.
            s.Close();
            s.Dispose();
            F.Close();
            F.Dispose();
            // Adds the summary row for this file. Its fixed values are 255 and 255, it holds the
            // site number, and it records PartNum, the count of rows with an empty pass/fail mark.
            dr1 = PartCountTable.NewRow();//绑定 PartCount Table
            // Numbers are Rows.Count + 1, so ids are 1-based and continue across files.
            dr1[StringTable.StringTable.Lookup(498)] = PartCountTable.Rows.Count + 1;
            dr1[StringTable.StringTable.Lookup(806)] = LineNumber;
            dr1[StringTable.StringTable.Lookup(638)] = 255;
            dr1[StringTable.StringTable.Lookup(658)] = 255;
            dr1[StringTable.StringTable.Lookup(1068)] = CurrentSiteNumber;
            dr1[StringTable.StringTable.Lookup(1088)] = PartNum;
            PartCountTable.Rows.Add(dr1);
            // The second row copies every value of the first, then gets the next id and values 1
            // and 0. For example, starting from an empty table the two rows get ids 1 and 2.
            System.Data.DataRow dr_Total = PartCountTable.NewRow();//绑定 PartCount Table
            dr_Total.ItemArray = dr1.ItemArray;
            dr_Total[StringTable.StringTable.Lookup(498)] = PartCountTable.Rows.Count + 1;
            dr_Total[StringTable.StringTable.Lookup(638)] = 1;
            dr_Total[StringTable.StringTable.Lookup(658)] = 0;
            PartCountTable.Rows.Add(dr_Total);
        }
        /// <summary>
        /// Reads records until ReadFileHeader returns 0. Cancellation is checked before each
        /// record, and a cancel returns without closing CurrentStream.
        /// </summary>
        private void ParseAllRecords()
        {
            while (ReadFileHeader(CurrentStream) != 0)// is not EOF
            {
                // 判斷是否取消解析
                if (Form1.GetCancelStatus())
                    return;
                // Dispatches on recordType and recordSubType as they stand after ReadFileHeader.
                // Any pair not listed below is passed to ReadRecordPayload.
                switch (recordType)
                {
                    case 1:
                        switch (recordSubType)
                        {
                            case 20:
                                UpdateLotDate(CurrentStream);
                                break;
                            case 30:
                                ParsePartCountRecord(CurrentStream);
                                break;
                            case 40:
                                ParseHardBinRecord(CurrentStream);
                                break;
                            case 50:
                                ParseSoftBinRecord(CurrentStream);
                                break;
                            case 60:
                                ParseDieRecord(CurrentStream);
                                break;
                            case 80:
                                ParseSiteDescriptionRecord(CurrentStream);
                                break;
                            default:
                                ReadRecordPayload(CurrentStream);
                                break;
                        }
                        break;
                    case 2:
                        switch (recordSubType)
                        {
                            case 10:
                                ParseTimestampRecord(CurrentStream);
                                break;
                            case 20:
                                ParseWaferInfoRecord(CurrentStream);
                                break;
                            case 30:
                                ParseWaferConfigRecord(CurrentStream);
                                break;
                            default:
                                ReadRecordPayload(CurrentStream);
                                break;
                        }
                        break;
                    case 5:
                        switch (recordSubType)
                        {
                            case 10:
                                ReadEntryHeader(CurrentStream);
                                break;
                            case 20:
                                ReadTestRow(CurrentStream);
                                break;
                            default:
                                ReadRecordPayload(CurrentStream);
                                break;
                        }
                        break;
                    case 10:
                        switch (recordSubType)
                        {
                            case 30:
                                ParseTestCountRecord(CurrentStream);
                                break;
                            default:
                                ReadRecordPayload(CurrentStream);
                                break;
                        }
                        break;
                    case 15:
                        switch (recordSubType)
                        {
                            case 10:
                                // The three type-15 readers run only when their flags are set.
                                // Otherwise the record goes to ReadRecordPayload like an unknown
                                // type.
                                if (Flag_PTR)
                                    ReadPointRecord(CurrentStream);
                                else
                                    ReadRecordPayload(CurrentStream);
                                break;
                            case 15:
                                if (Flag_MPR)
                                    ReadLimitsRecord(CurrentStream);
                                else
                                    ReadRecordPayload(CurrentStream);
                                break;
                            case 20:
                                if (Flag_FTR)
                                    ReadFlagRecord(CurrentStream);
                                else
                                    ReadRecordPayload(CurrentStream);
                                break;
                            default:
                                ReadRecordPayload(CurrentStream);
                                break;
                        }
                        break;
                    case 50:
                        switch (recordSubType)
                        {
                            case 30:
                                // A position of 4 or less means the record sits at the start of
                                // the stream. That record is read with ReadCountedString instead.
                                // Later records are parsed by ParseDtrRecord only when ChipIdType
                                // equals Lookup(14482).
                                if (CurrentStream.Position > 4)
                                {
                                    if (ChipIdType == StringTable.StringTable.Lookup(14482))
                                        ParseDtrRecord(CurrentStream);
                                    else
                                        ReadRecordPayload(CurrentStream);
                                }
                                else
                                    ReadCountedString(CurrentStream, ref BytesConsumed);
                                break;
                            default:
                                ReadRecordPayload(CurrentStream);
                                break;
                        }
                        break;
                    default:
                        ReadRecordPayload(CurrentStream);
                        break;
                }
            }
        }
        /// <summary>
        /// Dispatches exactly like ParseAllRecords, except that records of type 15 with subtypes
        /// 10, 15 and 20 go to ReadAnalogBlock, ReadMultiValueBlock and ReadDigitalBlock.
        /// </summary>
        private void ParseAllRecordsAlt()
        {
            while (ReadFileHeader(CurrentStream) != 0)// is not EOF
            {
                if (Form1.GetCancelStatus())
                    return;
                switch (recordType)
                {
                    case 1:
                        switch (recordSubType)
                        {
                            case 20:
                                UpdateLotDate(CurrentStream);
                                break;
                            case 30:
                                ParsePartCountRecord(CurrentStream);
                                break;
                            case 40:
                                ParseHardBinRecord(CurrentStream);
                                break;
                            case 50:
                                ParseSoftBinRecord(CurrentStream);
                                break;
                            case 60:
                                ParseDieRecord(CurrentStream);
                                break;
                            case 80:
                                ParseSiteDescriptionRecord(CurrentStream);
                                break;
                            default:
                                ReadRecordPayload(CurrentStream);
                                break;
                        }
                        break;
                    case 2:
                        switch (recordSubType)
                        {
                            case 10:
                                ParseTimestampRecord(CurrentStream);
                                break;
                            case 20:
                                ParseWaferInfoRecord(CurrentStream);
                                break;
                            case 30:
                                ParseWaferConfigRecord(CurrentStream);
                                break;
                            default:
                                ReadRecordPayload(CurrentStream);
                                break;
                        }
                        break;
                    case 5:
                        switch (recordSubType)
                        {
                            case 10:
                                ReadEntryHeader(CurrentStream);
                                break;
                            case 20:
                                ReadTestRow(CurrentStream);
                                break;
                            default:
                                ReadRecordPayload(CurrentStream);
                                break;
                        }
                        break;
                    case 10:
                        switch (recordSubType)
                        {
                            case 30:
                                ParseTestCountRecord(CurrentStream);
                                break;
                            default:
                                ReadRecordPayload(CurrentStream);
                                break;
                        }
                        break;
                    case 15:
                        switch (recordSubType)
                        {
                            case 10:
                                if (Flag_PTR)
                                    ReadAnalogBlock(CurrentStream);
                                else
                                    ReadRecordPayload(CurrentStream);
                                break;
                            case 15:
                                if (Flag_MPR)
                                    ReadMultiValueBlock(CurrentStream);
                                else
                                    ReadRecordPayload(CurrentStream);
                                break;
                            case 20:
                                if (Flag_FTR)
                                    ReadDigitalBlock(CurrentStream);
                                else
                                    ReadRecordPayload(CurrentStream);
                                break;
                            default:
                                ReadRecordPayload(CurrentStream);
                                break;
                        }
                        break;
                    case 50:
                        switch (recordSubType)
                        {
                            case 30:
                                if (CurrentStream.Position > 4)
                                {
                                    if (ChipIdType == StringTable.StringTable.Lookup(14482))
                                        ParseDtrRecord(CurrentStream);
                                    else
                                        ReadRecordPayload(CurrentStream);
                                }
                                else
                                    ReadCountedString(CurrentStream, ref BytesConsumed);
                                break;
                            default:
                                ReadRecordPayload(CurrentStream);
                                break;
                        }
                        break;
                    default:
                        ReadRecordPayload(CurrentStream);
                        break;
                }
            }
        }
        // 針對 Repair Database：開啟STDF供datatable使用
        private void ParseRepairFile(string c)
        {
            // Replaces CurrentStream with this file, so any stream it referred to before is no
            // longer reachable through it.
            CurrentStream = new System.IO.FileStream(c, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            RowIndexByKey = new Hashtable();
            BinLimitMap = new Hashtable();
            // The repair data goes into a separate table named by Lookup(36748), so the main
            // TestCountTable is left untouched.
            TestCountTable_ForRepair = CreateDetailSchema();
            TestCountTable_ForRepair.TableName = StringTable.StringTable.Lookup(36748);
            // Only records of type 15 with subtypes 10, 15 or 20 are parsed. Every other record
            // goes to ReadRecordPayload.
            while (ReadFileHeader(CurrentStream) != 0)// is not EOF
            {
                if (Form1.GetCancelStatus())
                {
                    // Unlike the other loops, cancel here uses break, so the stream is still
                    // closed below.
                    break;
                }
                else
                {
                    switch (recordType)
                    {
                        case 15:
                            switch (recordSubType)
                            {
                                case 10:
                                    ReadTestCountBlock(CurrentStream);
                                    break;
                                case 15:
                                    ReadMultiTestRecord(CurrentStream);
                                    break;
                                case 20:
                                    ReadFunctionalTestRecord(CurrentStream);
                                    break;
                                default:
                                    ReadRecordPayload(CurrentStream);
                                    break;
                            }
                            break;
                        default:
                            ReadRecordPayload(CurrentStream);
                            break;
                    }
                }
            }
            CurrentStream.Close();
            CurrentStream.Dispose();
        }
        /// <summary>
        /// Handles records of type 5 and subtype 10. It runs BuildLookupTables once, when
        /// IsFilterEnabled is set, resets the per-entry counters, reads two bytes, and starts a row
        /// buffer for the bin read from the second byte unless that bin already has an entry key.
        /// </summary>
        private void ReadEntryHeader(System.IO.FileStream c)
        {
            if (IsFilterEnabled)
            {
                BuildLookupTables();
                IsFilterEnabled = false;
            }
            // Position minus 4 is taken as where this record began. It is stored only while the
            // field is still 0, so it marks the first such record.
            if (FirstRecordPosition == 0)
            {
                FirstRecordPosition = c.Position - 4;
            }
            // The same position and the same zero test are applied here, so within this method
            // both fields end up recording the first entry.
            if (LastRecordPosition == 0)
            {
                LastRecordPosition = c.Position - 4;
            }

            ErrorMessages.Clear();
            ErrorCount = 0;
            // A negative index starts at 0. Otherwise it advances by one, so a start value of -1
            // gives 0 on the first call.
            if (CurrentIndex < 0) CurrentIndex = 0; else CurrentIndex++;
            AddedKeys.Clear();
            BytesConsumed = 0;
            // The first byte is stored in slot 6. The second byte keys every per-bin map and is
            // stored in slot 7.
            byte b = ReadOctet(c, ref BytesConsumed);
            byte bin = ReadOctet(c, ref BytesConsumed);

            // BaseTestId advances for every entry record, even when the bin already has a key and
            // no new buffer is made.
            BaseTestId++;
            // These two per-bin values are reset on every entry record, whether or not a buffer is
            // created below.
            BinSiteMap[bin] = null;
            EntryCounts[bin] = 0;
            // A buffer is built only for a bin with no entry key. A bin that already has one keeps
            // its earlier buffer and its earlier id.
            if (!EntryKeys.ContainsKey(bin))
            {
                if (!RecordsByEntry.ContainsKey(bin))
                {
                    // The buffer holds CurrentResultTable's default values for every column. Slots
                    // 0 to 7 are set below, so the table needs at least eight columns or the
                    // writes throw.
                    RecordsByEntry.Add(bin, new System.Collections.ArrayList(CurrentResultTable.NewRow().ItemArray));
                }
                else
                {
                    RecordsByEntry[bin] = new System.Collections.ArrayList(CurrentResultTable.NewRow().ItemArray);
                }
                // This guarded Add cannot hit a duplicate key, because the bin was just checked
                // against EntryKeys.
                EntryKeys.Add(bin, BaseTestId);
                RecordsByEntry[bin][0] = BaseTestId;
                RecordsByEntry[bin][1] = LineNumber;
                RecordsByEntry[bin][2] = waferIndex;
                RecordsByEntry[bin][3] = lotId;
                RecordsByEntry[bin][4] = ChipLabel;
                RecordsByEntry[bin][6] = b;
                RecordsByEntry[bin][7] = bin;
            }
            // Passes the two bytes already consumed to SkipRemainder, so the rest of this record
            // is skipped before the next header is read.
            SkipRemainder(BytesConsumed);
        }


    }
}
