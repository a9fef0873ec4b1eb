/*
 * Reads and rewrites binary test-data files made of records, each led by a 4-byte header: a 2-byte
 * payload length, a type byte and a subtype byte. ParseRecords walks CurrentStream header by
 * header and hands each payload to a reader chosen by type and subtype. Each reader fills a
 * DataTable and updates shared Datalet state such as LineNumber, waferIndex, ChipLabel, IsFirstLot
 * and the per-site dedup maps, so record order matters. For example, chip ID text seen before the
 * site info record becomes the lot's name, and a wafer start record sets values that the next
 * wafer result row uses. ModifyMIROfStdf copies a source file to a destination record by record,
 * writing replacements for the lot record and, on request, the wafer config, wafer start and wafer
 * result records. GetSbinHbinHash and GetMirHash build lookup tables from the parsed results and
 * from an XML config.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Windows.Forms;
using System.Xml;
using System.IO;

namespace Ixranix
{
    public partial class Datalet : Control
    {
        /// <summary>
        /// 修改STDF中的一些部分
        /// </summary>
        /// <param name="SourceStdfFile">原Stdf路徑</param>
        /// <param name="DestinateStdfFile">要寫入的Stdf路徑</param>
        /// <param name="LotInfoRow">LotInfo DataRow</param>
        /// <param name="WaferInfoRow">可選參數</param>
        /// <param name="WaferConfigRow">可選參數</param>
        /// <param name="UpdateWaferID">可選參數</param>
        /// <param name="UpdateWaferConfig">可選參數</param>
        public bool ModifyMIROfStdf(string SourceStdfFile, string DestinateStdfFile, DataRow LotInfoRow, DataRow WaferInfoRow = null, DataRow WaferConfigRow = null, bool UpdateWaferID = false, bool UpdateWaferConfig = false)
        {
            if (File.Exists(SourceStdfFile))
            {
                FileStream reader = new FileStream(SourceStdfFile, FileMode.Open, FileAccess.Read);
                // FileMode.Create truncates an existing destination. Both streams are closed only
                // at the end of the success path.
                FileStream writer = new FileStream(DestinateStdfFile, FileMode.Create, FileAccess.Write);

                // The column must hold a boxed bool or the unboxing cast throws; the value is only
                // passed on to the two WriteWaferRecord calls.
                bool UpdateMIRModeCod = (bool)LotInfoRow["UpdateModeCode"];

                // The first 6 bytes are copied without being parsed, so header scanning starts at
                // offset 6.
                byte[] MarkData = new byte[6];
                reader.Read(MarkData, 0, 6);
                writer.Write(MarkData, 0, 6);
                // LastPosition marks the start of the record whose header was just read. Each copy
                // seeks back to it and takes the 4 header bytes plus RecordLength payload bytes as
                // one block.
                long LastPosition = reader.Position;

                int intCount = 1;
                ReadFileHeader(reader);
                // Copies whole records until a type 1 / subtype 10 header appears, but copies at
                // most ten. After the tenth copy the loop ends whatever the current type is, and
                // that record is the one replaced next.
                while (intCount <= 10 && !(recordType == 1 && recordSubType == 10))
                {
                    int iLength = 4 + RecordLength;
                    reader.Seek(LastPosition, SeekOrigin.Begin);
                    byte[] oCurrentRecord = new byte[iLength];
                    reader.Read(oCurrentRecord, 0, iLength);
                    writer.Write(oCurrentRecord, 0, iLength);
                    LastPosition = reader.Position;
                    ReadFileHeader(reader);
                    intCount++;
                }

                // The type 1/10 payload is read past instead of copied, and WriteMirRecord writes
                // in its place from LotInfoRow. The output keeps the record's position in the file
                // while its content changes.
                ReadRecordPayload(reader);
                WriteMirRecord(writer, LotInfoRow);
                LastPosition = reader.Position;


                // Starts at the offset just after the replaced lot record. It moves only when a
                // wafer config record is found and rewritten.
                long TestCodPostion = 0;
                TestCodPostion = LastPosition;
                if (UpdateWaferConfig)
                {
                    bool IsWCRRecord = true;
                    ReadFileHeader(reader);
                    // Scans forward header by header for type 2/30. If a type 2/10 header comes
                    // first, nothing is rewritten, and the reader goes back to LastPosition so the
                    // records it skipped are still copied later.
                    while (!(recordType == 2 && recordSubType == 30))
                    {
                        if (recordType == 2 && recordSubType == 10)
                        {
                            IsWCRRecord = false;
                            reader.Seek(LastPosition, SeekOrigin.Begin);
                            break;
                        }
                        ReadRecordPayload(reader);
                        ReadFileHeader(reader);
                    }
                    if (IsWCRRecord)
                    {
                        byte[] bBuffer_FillData = new byte[] { };

                        // Subtracting 4 backs up over the header just read, so TestCodPostion is
                        // where the 2/30 record begins. MarkLength is the number of bytes between
                        // the replaced lot record and it, which are copied unchanged. Example:
                        // LastPosition 200 and header end 264 give TestCodPostion 260 and
                        // MarkLength 60.
                        TestCodPostion = reader.Position - 4;

                        int MarkLength = (int)(TestCodPostion - LastPosition);
                        reader.Seek(LastPosition, SeekOrigin.Begin);
                        if (MarkLength > 0)
                        {
                            bBuffer_FillData = new byte[MarkLength];
                            reader.Read(bBuffer_FillData, 0, MarkLength);
                            writer.Write(bBuffer_FillData, 0, MarkLength);
                        }


                        // New header: the length 20 taken as the first two bytes of BitConverter's
                        // Int32 output (20 then 0 on a little-endian host), followed by the
                        // original type and subtype.
                        bBuffer_FillData = new byte[] { BitConverter.GetBytes(20)[0], BitConverter.GetBytes(20)[1],
                        recordType, recordSubType,
                        };

                        writer.Write(bBuffer_FillData, 0, 4);
                        // Skipping the original header makes the next 18 bytes the start of its
                        // payload, and 18 + 2 matches the length 20 written above. In
                        // ReadWaferConfigRecord's layout those 18 bytes are the three floats, the
                        // flat unit, the flat char, the width and the height. The X and Y
                        // positions that follow them are replaced here.
                        reader.Seek(4, SeekOrigin.Current);

                        bBuffer_FillData = new byte[18];
                        reader.Read(bBuffer_FillData, 0, 18);
                        writer.Write(bBuffer_FillData, 0, 18);

                        // FlatPosX and FlatPosY must hold boxed chars for these casts. Each is
                        // then cut to its low byte.
                        char PosX = (char)WaferConfigRow["FlatPosX"];
                        char PosY = (char)WaferConfigRow["FlatPosY"];
                        byte[] OPXY_FILLER = new byte[] { (byte)PosX, (byte)PosY };
                        writer.Write(OPXY_FILLER, 0, 2);
                        // Original payload bytes beyond the first 20 are not written. Seeking back
                        // to the header and reading the record again moves the reader past the
                        // whole original record.
                        reader.Seek(TestCodPostion, SeekOrigin.Begin);

                        ReadFileHeader(reader);
                        ReadRecordPayload(reader);
                    }
                    else
                    {
                        reader.Seek(LastPosition, SeekOrigin.Begin);
                    }
                }

                if (UpdateWaferID)
                {
                    // The row must hold the wafer start offset as a long. CopyStreamRange gets it
                    // as the end of the range to copy before record scanning resumes.
                    long WIRPosition = (long)WaferInfoRow["WIR_RecordPosition"];
                    CopyStreamRange(writer, reader, WIRPosition);

                    ReadFileHeader(reader);
                    // Copies whole records until a type 2/10 header, then writes that record's
                    // replacement with WriteWaferRecord and true. The 2/20 loop below does the
                    // same with false.
                    while (!(recordType == 2 && recordSubType == 10))
                    {
                        int iLength = 4 + RecordLength;
                        reader.Seek(LastPosition, SeekOrigin.Begin);
                        byte[] oCurrentRecord = new byte[iLength];
                        reader.Read(oCurrentRecord, 0, iLength);
                        writer.Write(oCurrentRecord, 0, iLength);
                        LastPosition = reader.Position;
                        ReadFileHeader(reader);
                    }

                    ReadRecordPayload(reader);
                    WriteWaferRecord(writer, WaferInfoRow, UpdateMIRModeCod, true);
                    // Second offset from the row, also required to be a long, used as the range
                    // end before the type 2/20 search.
                    long WRRPosition = (long)WaferInfoRow["WRR_RecordPosition"];
                    CopyStreamRange(writer, reader, WRRPosition);

                    ReadFileHeader(reader);
                    while (!(recordType == 2 && recordSubType == 20))
                    {
                        int iLength = 4 + RecordLength;
                        reader.Seek(LastPosition, SeekOrigin.Begin);
                        byte[] oCurrentRecord = new byte[iLength];
                        reader.Read(oCurrentRecord, 0, iLength);
                        writer.Write(oCurrentRecord, 0, iLength);
                        LastPosition = reader.Position;
                        ReadFileHeader(reader);
                    }
                    ReadRecordPayload(reader);
                    WriteWaferRecord(writer, WaferInfoRow, UpdateMIRModeCod, false);
                }
                // Copies everything from the reader's position to the end of the source, so every
                // byte after the last replacement is kept.
                CopyStreamRange(writer, reader, reader.Length);
                reader.Close();
                writer.Close();
                reader.Dispose();
                writer.Dispose();
                return true;
            }
            else
            {
                MessageBox.Show("該文件不存在。", "文件讀取錯誤", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }
        /// <summary>
        /// 取得Bin編號和Bin中文名稱對應的哈希表
        /// </summary>
        /// <param name="LID">Lot編號</param>
        public Hashtable GetSbinHbinHash(int LID)
        {
            Hashtable Ht = new Hashtable();
            // LID is used both as a row index into LotInfoTable, whose DataTableName picks the
            // result table, and as the value in the filter. For example, LID 2 reads row 2 and
            // selects rows where LID=2.
            DataRow[] GDRRows = ResultDataTables.Tables[LotInfoTable.Rows[LID]["DataTableName"].ToString()].Select("LID=" + LID.ToString(), "");
            foreach (DataRow aRow in GDRRows)
            {
                // Only the first name seen for each SBIN is kept, and later rows with the same
                // SBIN are ignored. With no matching rows the table is empty.
                if (!Ht.Contains(aRow["SBIN"]))
                {
                    Ht.Add(aRow["SBIN"], aRow["SBIN_CName"]);
                }
            }
            return Ht;
        }
        /// <summary>
        /// 取得參考提參名稱對應的中文名稱
        /// </summary>
        /// <param name="CfgFileName">配置文件名稱</param>
        /// <param name="MirCfgName">配置路徑</param>
        public Hashtable GetMirHash(string CfgFileName, string MirCfgName)
        {
            Hashtable Ht = new Hashtable();
            XmlDocument Mydoc;
            Mydoc = new XmlDocument();
            // A null resolver stops the loader from fetching DTDs or entities that the file refers
            // to outside itself.
            Mydoc.XmlResolver = null;
            Mydoc.Load(CfgFileName);
            // MirCfgName becomes one path step. For example, "A" gives /Root/A/MIR, and each
            // matching MIR element adds one entry.
            string NodeName = "/Root/" + MirCfgName + "/MIR";
            XmlNodeList MyNodeList = Mydoc.SelectNodes(NodeName);
            foreach (XmlNode aNode in MyNodeList)
            {

                // A repeated Code value makes Hashtable.Add throw ArgumentException, and an
                // element without a Code attribute throws NullReferenceException. With no matching
                // elements the table is empty.
                Ht.Add(aNode.Attributes["Code"].Value, aNode.InnerText);

            }
            Mydoc = null;
            return Ht;
        }
        /// <summary>
        /// 執行解析Stdf
        /// </summary>
        private void ParseRecords()
        {
            // Each pass reads a header, reads exactly RecordLength payload bytes and dispatches
            // them. Parsing ends at the first short header or short payload.
            while (ReadRecordHeader(CurrentStream))
            {
                // Cancellation is checked before each record, so the tables keep everything parsed
                // up to that point.
                if (Form1.GetCancelStatus())
                {
                    return;
                }
                // The whole payload is read before dispatch, so records of unhandled types still
                // move the stream past their full length.
                byte[] oCurrentRecord = new byte[RecordLength];
                if (CurrentStream.Read(oCurrentRecord, 0, RecordLength) == RecordLength)
                {
                    switch (recordType)
                    {
                        case 1:
                            switch (recordSubType)
                            {
                                case 20:
                                    UpdateLotStartTime(oCurrentRecord);
                                    break;
                                case 30:
                                    ReadPartCountRecord(oCurrentRecord);
                                    break;
                                case 40:
                                    ReadHardBinRecord(oCurrentRecord);
                                    break;
                                case 50:
                                    ReadSoftBinRecord(oCurrentRecord);
                                    break;
                                case 60:
                                    ReadDeviceInfoRecord(oCurrentRecord);
                                    break;
                                case 80:
                                    ReadSiteInfoRecord(oCurrentRecord);
                                    break;
                                default:
                                    break;
                            }
                            break;

                        case 2:
                            switch (recordSubType)
                            {
                                case 10:
                                    ReadWaferStartRecord(oCurrentRecord);
                                    break;
                                case 20:
                                    ReadWaferResultRecord(oCurrentRecord);
                                    break;
                                case 30:
                                    ReadWaferConfigRecord(oCurrentRecord);
                                    break;

                            }
                            break;
                        case 5:
                            switch (recordSubType)
                            {
                                case 10:
                                    ReadHeaderRecord(oCurrentRecord);
                                    break;
                                case 20:
                                    ReadResultRecord(oCurrentRecord);
                                    break;
                            }
                            break;
                        case 10:
                            switch (recordSubType)
                            {
                                case 30:
                                    ReadTestCountRecord(oCurrentRecord);
                                    break;
                            }
                            break;
                        case 15:
                            switch (recordSubType)
                            {
                                case 10:
                                    // Each test-data record kind is parsed only while its flag is
                                    // set; otherwise its payload is dropped.
                                    if (Flag_PTR) ReadNumericRecord(oCurrentRecord);
                                    break;
                                case 15:
                                    if (Flag_MPR) ReadArrayRecord(oCurrentRecord);
                                    break;
                                case 20:
                                    if (Flag_FTR) ReadFlagRecord(oCurrentRecord);
                                    break;
                            }
                            break;
                        case 50:
                            switch (recordSubType)
                            {
                                case 30:
                                    if (CurrentStream.Position > 4)
                                    {
                                        // Chip ID records are taken only when ChipIdType is
                                        // exactly this string.
                                        if (ChipIdType == "PMR[30]")
                                            AddChipIdRecord(oCurrentRecord);
                                    }

                                    break;
                                default:
                                    break;
                            }
                            break;
                    }
                }
                else
                {
                    return;
                }
            }

        }

        /// <summary>
        /// 讀取Record的大小
        /// </summary>
        /// <param name="iStrm"></param>
        private bool ReadRecordHeader(FileStream iStrm)//讀取Record的大小
        {
            // Bytes 0-1 give the payload length, byte 2 the type and byte 3 the subtype. Fewer
            // than 4 bytes returns false, which ParseRecords takes as end of data.
            byte[] bBuffer = new byte[4];
            if (iStrm.Read(bBuffer, 0, 4) == 4)
            {
                RecordLength = ReadUInt16(bBuffer, 0);
                recordType = bBuffer[2];
                recordSubType = bBuffer[3];
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// 更新LotInfo中的StartT
        /// </summary>
        private void UpdateLotStartTime(byte[] bBuffer)
        {

            // A payload shorter than 4 bytes leaves StartT untouched, but IsParsing is still set
            // below.
            if (bBuffer.Length >= 4)
            {

                DateTime dtmStart = ConvertFromStdfTime(ReadUInt32(bBuffer, 0));


                foreach (DataRow drLotRow in LotInfoTable.Rows)
                {
                    // Matches lot rows by LotID and by SetupT equal to StartTime. DateTime.Parse
                    // throws if a row's SetupT text cannot be parsed.
                    if (drLotRow["LotID"].ToString() == lotId && DateTime.Parse(drLotRow["SetupT"].ToString()) == StartTime)
                    {
                        // AcceptChanges commits every pending change on the whole table before
                        // each matched row is edited.
                        LotInfoTable.AcceptChanges();
                        drLotRow.BeginEdit();
                        drLotRow["StartT"] = dtmStart;
                        drLotRow.EndEdit();
                    }
                }
            }
            IsParsing = true;
        }
        /// <summary>
        /// 取測試類型是DTR的CSV資料
        /// </summary>
        private void AddChipIdRecord(byte[] bBuffer)//取DTR的CSV資料
        {
            string _DTR = ReadString(bBuffer, 0);

            // Commas become semicolons so the comma used below to join values into
            // ErrorMessages[0] stays a separator. For example, "A,B" is stored as "A;B".
            _DTR = _DTR.Replace(',', ';');
            // While IsFirstLot is set, text builds up in SetupName. ReadSiteInfoRecord copies it
            // to Lot_CName and then clears the flag, so values after that go to ErrorMessages.
            if (IsFirstLot)
            {
                SetupName += _DTR;
            }
            else
            {
                // With exactly one entry key and an existing message, each value is appended to
                // the first message. Otherwise each accepted value becomes a new entry.
                if (EntryKeys.Count == 1 && ErrorMessages.Count > 0)
                {
                    // A null or empty filter accepts every value. Otherwise the match is a
                    // case-insensitive substring test done with ToUpper; for example, filter "ab"
                    // accepts "xAbc".
                    if (string.IsNullOrEmpty(ChipID_DTR_Filter))
                    {
                        ErrorMessages[0] = ErrorMessages[0] + "," + _DTR;
                    }
                    else
                    {
                        if (_DTR.ToUpper().Contains(ChipID_DTR_Filter.ToUpper()))
                        {
                            ErrorMessages[0] = ErrorMessages[0] + "," + _DTR;
                        }
                    }

                }
                else
                {
                    if (string.IsNullOrEmpty(ChipID_DTR_Filter))
                    {
                        ErrorMessages.Add(_DTR);
                    }
                    else
                    {
                        if (_DTR.ToUpper().Contains(ChipID_DTR_Filter.ToUpper()))
                        {
                            ErrorMessages.Add(_DTR);
                        }
                    }

                }
            }
        }
        /// <summary>
        /// 取每個Site的測試數量
        /// </summary>
        private void ReadPartCountRecord(byte[] bBuffer)
        {
            int FStreamPos = 0;

            // Layout: head at 0, site at 1, and four UInt32 values at offsets 2, 6, 10 and 14.
            // TestTime at 18 is read only when the payload has at least 22 bytes; otherwise it
            // stays 0.
            byte HEAD_RUM = PeekByte(bBuffer, FStreamPos++);//headNum
            byte SITE_NUM = PeekByte(bBuffer, FStreamPos++);
            UInt32 NumTest = ReadUInt32(bBuffer, FStreamPos);
            FStreamPos += 4;
            UInt32 HardBin = ReadUInt32(bBuffer, FStreamPos);
            FStreamPos += 4;
            UInt32 SoftBin = ReadUInt32(bBuffer, FStreamPos);
            FStreamPos += 4;
            UInt32 XCoord = ReadUInt32(bBuffer, FStreamPos);
            FStreamPos += 4;
            UInt32 TestTime = 0;
            if (FStreamPos + 4 <= bBuffer.Length)
            {
                TestTime = ReadUInt32(bBuffer, FStreamPos);
            }

            // The first column is the row count before adding, so ids run 0, 1, 2 in insertion
            // order.
            PartCountTable.Rows.Add(new object[]{
            PartCountTable.Rows.Count,LineNumber , waferIndex,
            HEAD_RUM,SITE_NUM,NumTest,HardBin,
            SoftBin,XCoord,TestTime});
        }
        /// <summary>
        /// 取得Hbin資料
        /// </summary>
        private void ReadHardBinRecord(byte[] bBuffer)//取Hbin資料
        {
            int FStreamPos = 0;
            // Byte 0 goes into bySiteNum and byte 1 into byHeadNum. The bin number is at 2 and the
            // count at 4. An optional char at 8 and a string at 9 follow only if bytes remain.
            byte bySiteNum = PeekByte(bBuffer, FStreamPos++);
            byte byHeadNum = PeekByte(bBuffer, FStreamPos++);
            UInt16 NumBins = ReadUInt16(bBuffer, FStreamPos);
            FStreamPos += 2;
            UInt32 Ct = ReadUInt32(bBuffer, FStreamPos);
            FStreamPos += 4;
            // Counts above 0xFFFFFFFA, the five highest UInt32 values, are stored as 0.
            if (Ct > 0xFFFFFFFA)
                Ct = 0;
            char bnt = ' ';
            string bntCName = "";
            if (FStreamPos < bBuffer.Length)
            {
                bnt = ReadChar(bBuffer, FStreamPos++);
                if (FStreamPos < bBuffer.Length)
                {
                    bntCName = ReadString(bBuffer, FStreamPos);
                }
            }

            // A bin number of 65535 is dropped.
            if (NumBins < 65535)
            {
                // The key is "line_site_head", for example "0_1_2". Each bin number is stored once
                // per key, and later records for the same bin under that key are discarded along
                // with their counts.
                if (!PartBinMap.ContainsKey(LineNumber.ToString() + "_" + bySiteNum.ToString() + "_" + byHeadNum.ToString()))
                    PartBinMap[LineNumber.ToString() + "_" + bySiteNum.ToString() + "_" + byHeadNum.ToString()] = new List<UInt16>();
                if (!PartBinMap[LineNumber.ToString() + "_" + bySiteNum.ToString() + "_" + byHeadNum.ToString()].Contains(NumBins))
                {
                    BinInfoTable.Rows.Add(new object[]{
                BinInfoTable.Rows.Count,LineNumber,ChipLabel,
                bySiteNum,byHeadNum,NumBins,'H',Ct,bnt,bntCName});
                    PartBinMap[LineNumber.ToString() + "_" + bySiteNum.ToString() + "_" + byHeadNum.ToString()].Add(NumBins);
                }

            }
        }
        /// <summary>
        /// 取得Sbin資料
        /// </summary>
        private void ReadSoftBinRecord(byte[] bBuffer)//取Sbin資料
        {
            int FStreamPos = 0;
            // Same layout and rules as the hard bin reader, but with its own map and kind 'S'. A
            // bin number seen as both hard and soft is stored once under each kind.
            byte bySiteNum = PeekByte(bBuffer, FStreamPos++);
            byte byHeadNum = PeekByte(bBuffer, FStreamPos++);
            UInt16 NumBins = ReadUInt16(bBuffer, FStreamPos);
            FStreamPos += 2;
            UInt32 Ct = ReadUInt32(bBuffer, FStreamPos);
            FStreamPos += 4;
            if (Ct > 0xFFFFFFFA)
                Ct = 0;
            char bnt = ' ';
            string bntCName = "";
            if (FStreamPos < bBuffer.Length)
            {
                bnt = ReadChar(bBuffer, FStreamPos++);
                if (FStreamPos < bBuffer.Length)
                {
                    bntCName = ReadString(bBuffer, FStreamPos);
                }
            }

            if (NumBins < 65535)
            {
                if (!BinPartMap.ContainsKey(LineNumber.ToString() + "_" + bySiteNum.ToString() + "_" + byHeadNum.ToString()))
                    BinPartMap[LineNumber.ToString() + "_" + bySiteNum.ToString() + "_" + byHeadNum.ToString()] = new List<UInt16>();
                if (!BinPartMap[LineNumber.ToString() + "_" + bySiteNum.ToString() + "_" + byHeadNum.ToString()].Contains(NumBins))
                {
                    BinInfoTable.Rows.Add(new object[]{
                BinInfoTable.Rows.Count,LineNumber,ChipLabel,
                bySiteNum,byHeadNum,NumBins,'S',Ct,bnt,bntCName});
                    BinPartMap[LineNumber.ToString() + "_" + bySiteNum.ToString() + "_" + byHeadNum.ToString()].Add(NumBins);
                }

            }
        }
        /// <summary>
        /// 取Site數量和Site中文名稱
        /// </summary>
        private void ReadDeviceInfoRecord(byte[] bBuffer)//取Site數量和Site中文名稱
        {
            int FStreamPos = 0;
            // Two UInt16 values at 0 and 2, then three strings. Each advance of 1 + Length assumes
            // a one-byte length prefix followed by one byte per character; for example, "AB" takes
            // 3 bytes.
            UInt16 PlrGrpCnt = ReadUInt16(bBuffer, FStreamPos);
            FStreamPos += 2;
            UInt16 PlrGrpLng = ReadUInt16(bBuffer, FStreamPos);
            FStreamPos += 2;
            string PBIN_SBIN = ReadString(bBuffer, FStreamPos);
            FStreamPos += 1 + PBIN_SBIN.Length;

            string HBIN_BNGKind = ReadString(bBuffer, FStreamPos);
            FStreamPos += 1 + HBIN_BNGKind.Length;

            string HBIN_BNG = "";


            HBIN_BNG = ReadString(bBuffer, FStreamPos);
            FStreamPos += 1 + HBIN_BNG.Length;

            byte FIRST_SITE = 0;
            byte SITE_NUM = 0;
            // The two site bytes are optional and stay 0 when the payload ends before them.
            if (FStreamPos + 1 <= bBuffer.Length)
            {
                FIRST_SITE = PeekByte(bBuffer, FStreamPos++);
                if (FStreamPos + 1 <= bBuffer.Length)
                    SITE_NUM = PeekByte(bBuffer, FStreamPos++);
            }

            // IsWriting is only set here, never cleared, so any later empty value leaves it as it
            // was.
            if (!string.IsNullOrEmpty(HBIN_BNGKind))
            {
                IsWriting = true;
            }
            // A user name match overrides the pattern test, so SequenceNumber becomes 3 even if the
            // pattern also matches. With neither match, SequenceNumber keeps its earlier value.
            if (UserName.Contains("ZSX") || UserName.Contains("BNR"))
            {
                SequenceNumber = 3;
            }
            else if (System.Text.RegularExpressions.Regex.IsMatch(PBIN_SBIN, @" = \d \d-A(14|16|32)-"))
            {
                SequenceNumber = 2;
            }
            // One ChipInfoTable row is added per record, holding the values parsed above as they
            // stand.
            DataRow nRow = ChipInfoTable.NewRow();

            nRow["Chan Index"] = PlrGrpCnt;
            nRow["Chan Type"] = PlrGrpLng;
            nRow["Pin Enable"] = PBIN_SBIN;
            nRow["Chan Name"] = HBIN_BNGKind;
            nRow["Logic Name"] = HBIN_BNG;
            nRow["Channel Index"] = FIRST_SITE;
            nRow["Sub Site"] = SITE_NUM;
            ChipInfoTable.Rows.Add(nRow);
        }
        /// <summary>
        /// 取各個Site的數量
        /// </summary>
        private void ReadSiteInfoRecord(byte[] bBuffer)//取site資訊
        {
            int FStreamPos = 0;
            // Head, group and site count are at offsets 0-2. The site numbers follow from offset
            // 3, one byte each.
            byte HEAD_NUM = PeekByte(bBuffer, FStreamPos++);
            byte SITE_GRP = PeekByte(bBuffer, FStreamPos++);
            byte SITE_CNT = PeekByte(bBuffer, FStreamPos++);
            // SITE_CNT + 1 slots let indexes 0 through SITE_CNT fit. A count of 0 gets 8 slots
            // instead.
            HeadIndex = SITE_CNT;
            ResultRowBuffer = new DataRow[SITE_CNT + 1];
            if (SITE_CNT == 0)
            {
                ResultRowBuffer = new DataRow[8];
            }
            byte[] SITE_LIST = new byte[SITE_CNT];
            string SITE_LIST_STR = "";

            // Sites are joined with commas and no trailing comma; for example, bytes 0, 1, 3 give
            // "0,1,3". A count of 0 gives "".
            for (int iCnt = 0; iCnt < SITE_CNT; iCnt++)
            {
                SITE_LIST[iCnt] = PeekByte(bBuffer, FStreamPos++);
                if (iCnt == SITE_CNT - 1)
                    SITE_LIST_STR += SITE_LIST[iCnt].ToString();
                else
                    SITE_LIST_STR += SITE_LIST[iCnt].ToString() + ",";

            }

            string HAND_TYP = "";
            string HAND_ID = "";
            string CARD_TYP = "";
            string CARD_ID = "";

            string LOAD_TYP = "";
            string LOAD_ID = "";
            string DIB_TYP = "";
            string DIB_ID = "";

            string CABL_TYP = "";
            string CABL_ID = "";
            string CONT_TYP = "";
            string CONT_ID = "";
            string LASR_TYP = "";
            string LASR_ID = "";
            string EXTR_TYP = "";
            string EXTR_ID = "";

            // The optional strings come in three groups of 4, 4 and 8. Each group is read only
            // when bytes remain after the previous one, and fields not reached stay "".
            if (FStreamPos < bBuffer.Length)
            {
                HAND_TYP = ReadString(bBuffer, FStreamPos);
                FStreamPos += 1 + HAND_TYP.Length;
                HAND_ID = ReadString(bBuffer, FStreamPos);
                FStreamPos += 1 + HAND_ID.Length;
                CARD_TYP = ReadString(bBuffer, FStreamPos);
                FStreamPos += 1 + CARD_TYP.Length;
                CARD_ID = ReadString(bBuffer, FStreamPos);
                FStreamPos += 1 + CARD_ID.Length;
                if (FStreamPos < bBuffer.Length)
                {
                    LOAD_TYP = ReadString(bBuffer, FStreamPos);
                    FStreamPos += 1 + LOAD_TYP.Length;
                    LOAD_ID = ReadString(bBuffer, FStreamPos);
                    FStreamPos += 1 + LOAD_ID.Length;
                    DIB_TYP = ReadString(bBuffer, FStreamPos);
                    FStreamPos += 1 + DIB_TYP.Length;
                    DIB_ID = ReadString(bBuffer, FStreamPos);
                    FStreamPos += 1 + DIB_ID.Length;
                    if (FStreamPos < bBuffer.Length)
                    {
                        CABL_TYP = ReadString(bBuffer, FStreamPos);
                        FStreamPos += 1 + CABL_TYP.Length;
                        CABL_ID = ReadString(bBuffer, FStreamPos);
                        FStreamPos += 1 + CABL_ID.Length;
                        CONT_TYP = ReadString(bBuffer, FStreamPos);
                        FStreamPos += 1 + CONT_TYP.Length;
                        CONT_ID = ReadString(bBuffer, FStreamPos);
                        FStreamPos += 1 + CONT_ID.Length;
                        LASR_TYP = ReadString(bBuffer, FStreamPos);
                        FStreamPos += 1 + LASR_TYP.Length;
                        LASR_ID = ReadString(bBuffer, FStreamPos);
                        FStreamPos += 1 + LASR_ID.Length;
                        EXTR_TYP = ReadString(bBuffer, FStreamPos);
                        FStreamPos += 1 + EXTR_TYP.Length;
                        EXTR_ID = ReadString(bBuffer, FStreamPos);
                        FStreamPos += 1 + EXTR_ID.Length;
                    }
                }
            }

            SiteInfoTable.Rows.Add(new object[]{
                LineNumber,HEAD_NUM,SITE_GRP,SITE_CNT,SITE_LIST_STR,
                HAND_TYP,HAND_ID,CARD_TYP,CARD_ID,
                LOAD_TYP,LOAD_ID,DIB_TYP,DIB_ID,
                CABL_TYP,CABL_ID,CONT_TYP,CONT_ID,
                LASR_TYP,LASR_ID,EXTR_TYP,EXTR_ID});
            //更新LOTINFO的Lot_CName值

            if (IsFirstLot)
            {
                LotInfoTable.Rows[LineNumber]["Lot_CName"] = SetupName;
                IsFirstLot = false;

            }
        }
        /// <summary>
        /// Process WIR
        /// </summary>
        private void ReadWaferStartRecord(byte[] bBuffer)//Process WIR
        {

            int FStreamPos = 0;
            // Header and payload are already consumed, so subtracting both gives the offset where
            // this record began. For example, position 1000 after a 16-byte payload gives 980.
            TotalTestTime = CurrentStream.Position - 4 - RecordLength;//WIR位置


            byte HEAD_RUM = PeekByte(bBuffer, FStreamPos++);
            byte SITE_NUM = PeekByte(bBuffer, FStreamPos++);

            UInt32 Starttime = ReadUInt32(bBuffer, FStreamPos);
            FStreamPos += 4;

            //取WIR中的WaferName
            if (FStreamPos < bBuffer.Length)
            {
                HasWaferMap = true;
                ChipLabel = ReadString(bBuffer, FStreamPos);

                // A blank label is replaced by the wafer's index, for example "3".
                if (string.IsNullOrEmpty(ChipLabel.Trim()))
                    ChipLabel = waferIndex.ToString();
            }

            // EndTime holds this wafer's converted start time. ReadWaferResultRecord writes it
            // into the wafer row.
            EndTime = ConvertFromStdfTime(Starttime);
        }


        /// <summary>
        /// 取WIR後記錄的數值
        /// </summary>
        private void ReadWaferResultRecord(byte[] bBuffer)//取WIR後記錄的數值
        {
            int FStreamPos = 0;
            byte HEAD_RUM = PeekByte(bBuffer, FStreamPos++);
            byte SITE_NUM = PeekByte(bBuffer, FStreamPos++);
            UInt32 FinishTime = 0;
            UInt32 PartCnt = 0;
            UInt32 RtstCnt = 0;
            UInt32 AbrtCnt = 0;
            UInt32 GoodCnt = 0;
            UInt32 FuncCnt = 0;
            string Sorter = "";
            string Protocol = "";
            string AuxIfo = "";
            // The six counts are read when at least 4 bytes follow head and site. Otherwise they
            // stay 0 and FinishTime 0 is converted.
            if (FStreamPos + 4 <= bBuffer.Length)
            {
                FinishTime = ReadUInt32(bBuffer, FStreamPos);
                FStreamPos += 4;
                PartCnt = ReadUInt32(bBuffer, FStreamPos);
                FStreamPos += 4;
                RtstCnt = ReadUInt32(bBuffer, FStreamPos);
                FStreamPos += 4;
                AbrtCnt = ReadUInt32(bBuffer, FStreamPos);
                FStreamPos += 4;
                GoodCnt = ReadUInt32(bBuffer, FStreamPos);
                FStreamPos += 4;
                FuncCnt = ReadUInt32(bBuffer, FStreamPos);
                FStreamPos += 4;

                if (FStreamPos < bBuffer.Length)
                {
                    Sorter = ReadString(bBuffer, FStreamPos);
                    FStreamPos += 1 + Sorter.Length;
                    if (FStreamPos < bBuffer.Length)
                    {
                        Protocol = ReadString(bBuffer, FStreamPos);
                        FStreamPos += 1 + Protocol.Length;
                        if (FStreamPos < bBuffer.Length)
                            AuxIfo = ReadString(bBuffer, FStreamPos);
                        FStreamPos += 1 + AuxIfo.Length;
                    }
                }
            }
            // The parsed Sorter text is replaced by ChipLabel, so that column gets the label set
            // by ReadWaferStartRecord.
            Sorter = ChipLabel;
            // The offset just past this record. Together with TotalTestTime it places the wafer
            // start record's beginning and this result record's end in the row.
            MaxTestTime = CurrentStream.Position;
            WaferInfoTable.Rows.Add(new object[]{
            waferIndex,LineNumber,lotId,HEAD_RUM,SITE_NUM,
            EndTime,Sorter,ConvertFromStdfTime(FinishTime),
            PartCnt,RtstCnt,AbrtCnt,GoodCnt,FuncCnt,Protocol,
            AuxIfo,"","","",TotalTestTime,MaxTestTime,LastRecordPosition,LastPosition});
            // waferIndex advances so rows from the next wafer's records get the next index.
            LastRecordPosition = 0;
            waferIndex++;
        }


        /// <summary>
        /// 讀取Wafer的施主圈還有FlatPosition
        /// </summary>
        private void ReadWaferConfigRecord(byte[] bBuffer)//讀取Wafer的施主圈還有FlatPosition
        {

            int FStreamPos = 0;
            // An empty payload records nothing. Layout: floats at 0, 4 and 8, unit at 12, flat
            // char at 13 (default 'D'), width at 14, height at 16, X at 18 and Y at 19.
            if (FStreamPos < bBuffer.Length)
            {
                float WaferSize = ReadSingle(bBuffer, FStreamPos);
                FStreamPos += 4;

                float Hd = ReadSingle(bBuffer, FStreamPos);
                FStreamPos += 4;

                float Sd = ReadSingle(bBuffer, FStreamPos);
                FStreamPos += 4;
                byte FlatUnit = PeekByte(bBuffer, FStreamPos++);

                char FlatPosChar = 'D';

                Int16 DieWidth = 0;

                Int16 DieHeight = 0;

                char PosX = ' ';

                char PosY = ' ';
                if (FStreamPos < bBuffer.Length)
                {
                    FlatPosChar = ReadChar(bBuffer, FStreamPos++);
                    if (FStreamPos < bBuffer.Length)
                    {
                        DieWidth = ReadInt16(bBuffer, FStreamPos);
                        FStreamPos += 2;

                        DieHeight = ReadInt16(bBuffer, FStreamPos);
                        FStreamPos += 2;

                        if (FStreamPos < bBuffer.Length)
                        {
                            PosX = ReadChar(bBuffer, FStreamPos++);
                            PosY = ReadChar(bBuffer, FStreamPos++);
                            // X keeps only 'L' or 'R' and Y only 'U' or 'D'. Any other value is
                            // stored as a space.
                            if (PosX != 'L' && PosX != 'R')
                            {
                                PosX = ' ';
                            }
                            if (PosY != 'U' && PosY != 'D')
                            {
                                PosY = ' ';
                            }
                        }
                    }
                }
                // Marks the lot row indexed by LineNumber as having wafer data. The config row is
                // tagged with the current waferIndex.
                LotInfoTable.Rows[LineNumber]["Wafer_Info"] = true;
                HasWaferMap = true;
                WaferConfigTable.Rows.Add(new object[]{WaferConfigTable.Rows.Count,LineNumber,waferIndex,
                    WaferSize,Hd,Sd,FlatUnit,FlatPosChar,DieWidth,DieHeight,PosX,PosY});
            }
        }
        /// <summary>
        /// 讀取測試數據
        /// </summary>
        private void ReadTestCountRecord(byte[] bBuffer)//讀取測試數據
        {
            int FStreamPos = 0;
            // Site at 0, head at 1, flag char at 2, test number at 3, bins at 7 and 11, coordinate
            // at 15 and name at 19.
            byte bySiteNum = PeekByte(bBuffer, FStreamPos++);
            byte byHeadNum = PeekByte(bBuffer, FStreamPos++);
            char tFlag = ReadChar(bBuffer, FStreamPos++);
            UInt32 TestNum = ReadUInt32(bBuffer, FStreamPos);
            FStreamPos += 4;
            bool ID_Filter = false;
            // A test number above 0xFFFFFFFA keeps the record out of TestCountTable. For the bins
            // and coordinate, such values are stored as 0.
            if (TestNum > 0xFFFFFFFA) ID_Filter = true;      //過濾ID數據
            UInt32 HardBin = ReadUInt32(bBuffer, FStreamPos);
            FStreamPos += 4;
            if (HardBin > 0xFFFFFFFA) HardBin = 0;
            UInt32 SoftBin = ReadUInt32(bBuffer, FStreamPos);
            FStreamPos += 4;
            if (SoftBin > 0xFFFFFFFA) SoftBin = 0;
            UInt32 XCoord = ReadUInt32(bBuffer, FStreamPos);
            FStreamPos += 4;
            if (XCoord > 0xFFFFFFFA) XCoord = 0;
            string TestName = "";
            TestName = ReadString(bBuffer, FStreamPos);
            FStreamPos += 1 + TestName.Length;


            string[] AryTestName = SplitNameParts(TestName);
            // When HasExistingTests is set and the first part of the split name is in
            // TestIndexByName, the stored index replaces TestNum, which also changes indexKey
            // below.
            if (HasExistingTests)
            {
                if (TestIndexByName.ContainsKey(AryTestName[0]))
                {
                    TestNum = (UInt32)TestIndexByName[AryTestName[0]];
                }
            }

            string TestResult = null;
            string op = null;
            byte nFlag = 0;
            float result = 0;
            float inLo = 0;
            float inHi = 0;
            float outLo = 0;
            float outHi = 0;
            // Result text, op text and flag byte are each read only if bytes remain. The five
            // floats are read only when 20 bytes remain; otherwise all stay 0.
            if (FStreamPos < bBuffer.Length)
            {
                TestResult = ReadString(bBuffer, FStreamPos);
                FStreamPos += 1 + TestResult.Length;
                if (FStreamPos < bBuffer.Length)
                {
                    op = ReadString(bBuffer, FStreamPos);
                    FStreamPos += 1 + op.Length;
                    if (FStreamPos < bBuffer.Length)
                    {
                        nFlag = ReadByte(bBuffer, FStreamPos++);
                        if (FStreamPos + 20 <= bBuffer.Length)
                        {
                            result = ReadSingle(bBuffer, FStreamPos);
                            FStreamPos += 4;
                            inLo = ReadSingle(bBuffer, FStreamPos);
                            FStreamPos += 4;
                            inHi = ReadSingle(bBuffer, FStreamPos);
                            FStreamPos += 4;
                            outLo = ReadSingle(bBuffer, FStreamPos);
                            FStreamPos += 4;
                            outHi = ReadSingle(bBuffer, FStreamPos);
                            FStreamPos += 4;
                        }
                    }
                }
            }
            // For example, TestNum 105 and name "VDD" give "105_&_VDD". Each key is stored once
            // per line/site/head combination, and later records with the same key are dropped.
            string indexKey = TestNum.ToString() + "_&_" + TestName;
            if (!ID_Filter)
            {
                if (!TestSetMap.ContainsKey(LineNumber.ToString() + "_" + bySiteNum.ToString() + "_" + byHeadNum.ToString())) TestSetMap[LineNumber.ToString() + "_" + bySiteNum.ToString() + "_" + byHeadNum.ToString()] = new HashSet<string>();
                if (!TestSetMap[LineNumber.ToString() + "_" + bySiteNum.ToString() + "_" + byHeadNum.ToString()].Contains(indexKey))
                {
                    TestCountTable.Rows.Add(new object[]{
                TestCountTable.Rows.Count,LineNumber,waferIndex,
                bySiteNum,byHeadNum,TestNum,tFlag,
                HardBin,SoftBin,XCoord,
                TestName,TestResult,op,nFlag,
                result,inLo,inHi,outLo,outHi});
                    TestSetMap[LineNumber.ToString() + "_" + bySiteNum.ToString() + "_" + byHeadNum.ToString()].Add(indexKey);
                }

            }
        }
    }
}
