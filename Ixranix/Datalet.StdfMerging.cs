/*
 * Merges the data files of one lot into a single output file, and repairs one file whose ending is
 * incomplete, writing binary records by hand. MergeStdfFiles checks the lot rows with
 * ValidateLotInfo and copies the earliest-begun file to a new path. It then appends byte ranges
 * from the other files through CopyStreamRange, using offsets held in LotInfoTable and
 * WaferInfoTable. Finally it rebuilds bin, part and test-count summaries and writes them through
 * finalwriteStdfFile. PromptAndRepair cuts a file at a stored offset and appends summary records.
 * All these methods share the control's DataTables and the reverseByteOrder flag, which sets the
 * byte order of multi-byte values.
 */
#region using global

using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

using System.Windows.Forms;
using System.Text;
using System.Data;
using System.Collections;
using MathNet.Numerics.Statistics;


# endregion using global
namespace Ixranix
{
    public partial class Datalet : System.Windows.Forms.Control
    {
        /// <summary>
        /// Checks that the bytes written for the current record match RecordLength. If more bytes
        /// were consumed than the length allows, it shows an error and returns false without
        /// writing. If fewer, it pads the gap with zero bytes: RecordLength 10 and BytesConsumed 7
        /// writes 3 zero bytes. Equal values write nothing and return true.
        /// </summary>
        private bool chechforb4Save(FileStream fsw)
        {
            bool boRet = true;
            if (this.RecordLength < this.BytesConsumed)
            {
                boRet = false;
                MessageBox.Show(StringTable.StringTable.Lookup(37006), StringTable.StringTable.Lookup(37144), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return boRet;
            }
            if (this.RecordLength > this.BytesConsumed)
            {
                byte[] padByte = new byte[this.RecordLength - this.BytesConsumed];
                for (int i = 0; i < this.RecordLength - this.BytesConsumed; i++)
                {
                    padByte[i] = 0;
                }
                fsw.Write(padByte, 0, this.RecordLength - this.BytesConsumed);
            }
            return boRet;
        }
        /// <summary>
        /// Writes one complete record built from fixed values plus a text from the string table. It
        /// starts with a 2-byte length, a type byte and a subtype byte, then the body fields in the
        /// order written below.
        /// </summary>
        private void WriteFileHeader(FileStream fsw)
        {
            string user_txt = StringTable.StringTable.Lookup(36938);

            byte[] head_num = new byte[] { 1 };
            byte[] site_num = new byte[] { 1 };
            byte[] part_flg = new byte[] { 28 };
            byte[] num_test = BitConverter.GetBytes((ushort)0);
            byte[] hard_bin = BitConverter.GetBytes((ushort)0);
            byte[] soft_bin = BitConverter.GetBytes((ushort)65535);//0xFFFF
            byte[] x_coord = BitConverter.GetBytes((short)(-32768));
            byte[] y_coord = BitConverter.GetBytes((short)(-32768));
            byte[] test_t = BitConverter.GetBytes((uint)0); //4bytes
            byte[] part_id = new byte[1];
            // The length fields use the byte count of this encoding, which can differ from the
            // string's character count.
            byte[] user_len = System.Text.Encoding.Default.GetBytes(user_txt);
            // Converts a string to an ANSI character array  
            byte[] charArr = new byte[] { (byte)user_len.Length };

            // The length counts only the body, not the 4 header bytes: 1+1+1+2+2+2+2+2+4+1 fixed
            // bytes, plus one length byte, plus the text bytes. A 5-byte text therefore gives 24.
            ushort recLength = (ushort)(head_num.Length + site_num.Length + part_flg.Length + num_test.Length + hard_bin.Length + soft_bin.Length + x_coord.Length + y_coord.Length + test_t.Length + part_id.Length + user_len.Length + charArr.Length);
            byte[] recLen = BitConverter.GetBytes(recLength);
            byte[] recTyp = new byte[] { 5 };
            byte[] recSub = new byte[] { 20 };

            // BitConverter yields bytes in the machine's order, so the multi-byte values are
            // flipped when the file needs the other order. Single-byte fields have no order and
            // stay as they are.
            if (this.reverseByteOrder)
            {
                recLen = ReverseBytes(recLen);
                num_test = ReverseBytes(num_test);
                hard_bin = ReverseBytes(hard_bin);
                soft_bin = ReverseBytes(soft_bin);
                x_coord = ReverseBytes(x_coord);
                y_coord = ReverseBytes(y_coord);
                test_t = ReverseBytes(test_t);
            }
            // The write order is the on-disk field order. The one-byte text length (charArr) comes
            // before the text bytes (user_len), and part_id is a single zero byte.
            fsw.Write(recLen, 0, recLen.Length);
            fsw.Write(recTyp, 0, recTyp.Length);
            fsw.Write(recSub, 0, recSub.Length);
            fsw.Write(head_num, 0, head_num.Length);
            fsw.Write(site_num, 0, site_num.Length);
            fsw.Write(part_flg, 0, part_flg.Length);
            fsw.Write(num_test, 0, num_test.Length);
            fsw.Write(hard_bin, 0, hard_bin.Length);
            fsw.Write(soft_bin, 0, soft_bin.Length);
            fsw.Write(x_coord, 0, x_coord.Length);
            fsw.Write(y_coord, 0, y_coord.Length);
            fsw.Write(test_t, 0, test_t.Length);
            fsw.Write(part_id, 0, part_id.Length);
            fsw.Write(charArr, 0, charArr.Length);
            fsw.Write(user_len, 0, user_len.Length);
        }
        /// <summary>
        /// Writes the records for each table in dtFinalResult, chosen by table name, and always
        /// writes the lot info record afterwards. Tables with other names are skipped. finalmsg is
        /// a value parameter, so the texts appended here only reach the closing message box, which
        /// is shown only when msgLevel is Information.
        /// </summary>
        private void finalwriteStdfFile(FileStream fsw, DataSet dtFinalResult, ReportMode msgLevel, string finalmsg)
        {

            // multBin becomes true as soon as the set holds any table, whatever its name. An empty
            // DataSet leaves it false, and the final message then uses the warning icon instead of
            // the information icon.
            bool multBin = false;

            foreach (DataTable dt in dtFinalResult.Tables)
            {
                multBin = true;
                string tableName = dt.TableName;
                if (tableName == StringTable.StringTable.Lookup(36748))
                {
                    WriteDetailRecords(fsw, dt);
                    finalmsg += StringTable.StringTable.Lookup(37182);
                    fsw.Flush();
                }
                else if (tableName == StringTable.StringTable.Lookup(36916))
                {
                    WritePRRDetail(fsw, dt);
                    finalmsg += StringTable.StringTable.Lookup(37294);
                    fsw.Flush();
                }
                else if (tableName == StringTable.StringTable.Lookup(17056))
                {
                    // All rows matching the first filter are written with argument 0 before any
                    // row of the second filter is written with 1, so the two groups never
                    // interleave in the file.
                    foreach (DataRow dr1 in dt.Select(StringTable.StringTable.Lookup(37408), ""))
                    {
                        WriteHeaderRecord(fsw, dr1, 0);
                        fsw.Flush();
                    }
                    finalmsg += StringTable.StringTable.Lookup(37436);
                    foreach (DataRow dr2 in dt.Select(StringTable.StringTable.Lookup(37542), ""))
                    {
                        WriteHeaderRecord(fsw, dr2, 1);
                        fsw.Flush();
                    }
                    finalmsg += StringTable.StringTable.Lookup(37570);
                }
            }
            // Runs after every table, and also when the set is empty.
            WriteLotInfoRecord(fsw);
            finalmsg += StringTable.StringTable.Lookup(37680);
            finalmsg += StringTable.StringTable.Lookup(37800);



            if (msgLevel == ReportMode.Information)
            {
            if (multBin) MessageBox.Show(finalmsg, StringTable.StringTable.Lookup(37922), MessageBoxButtons.OK, MessageBoxIcon.Information); else MessageBox.Show(finalmsg, StringTable.StringTable.Lookup(37922), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Runs only when recordType and recordSubType are not the pair 1 and 20, and only after
        /// the user answers Yes. It parses the file again, opens it for writing at a stored offset,
        /// cuts off an incomplete tail if needed, and appends summary and lot records.
        /// </summary>
        private void PromptAndRepair(string filePath)
        {
            if (this.recordType != 1 || !(this.recordSubType == 20))
            {

                bool ConfirmToFinalWrite = false;
                bool finalwrite = false;
                DialogResult dr = MessageBox.Show(this.CurrentFile + StringTable.StringTable.Lookup(37986), StringTable.StringTable.Lookup(38114), MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                if (dr == DialogResult.Yes)
                {
                    ConfirmToFinalWrite = true;
                }
                if (ConfirmToFinalWrite)
                {
                    // A count of 0 stops the repair with a warning, and the file is never opened.
                    // Any other value continues.
                    int MprRecCnt = this.GetStdfSampleRate();
                    if (MprRecCnt != 0)
                    {
                        this.hasError = false;
                        this.errorMessage = "";
                        string finalmsg = "";
                        this.ParseRepairFile(filePath);
                        // FileMode.Open with write access keeps the existing bytes. Writing after
                        // the Seek overwrites from that offset, and the file only shrinks where
                        // SetLength is called.
                        FileStream fsw = new FileStream(filePath, FileMode.Open, FileAccess.Write);

                        // The offset is read from LotInfoTable row 0. The cast requires the value
                        // to be stored as Int64.
                        Int64 locationOfpatternSerStart = (Int64)LotInfoTable.Rows[0][StringTable.StringTable.Lookup(2170)];
                        fsw.Seek(locationOfpatternSerStart, SeekOrigin.Begin);

                        {
                            // This test reads recordType and recordSubType as they stand after
                            // ParseRepairFile. Unless the last record is the pair 5/20 or 2/20,
                            // the file is cut at the offset before new records are written.
                            // Writing continues in both cases.
                            if (((this.recordType != 5) || (this.recordSubType != 20)) && ((this.recordType != 2) || (this.recordSubType != 20)))
                            {
                                finalmsg += StringTable.StringTable.Lookup(38170);
                                fsw.SetLength(locationOfpatternSerStart);
                                finalwrite = true;
                            }
                            else
                            {
                                finalwrite = true;
                            }

                        }


                        if (finalwrite)
                        {
                            DataSet t = ExameResultTableForRepair(StringTable.StringTable.Lookup(14948) + this.LineNumber.ToString());
                            // Summary records are written here only when the file has a wafer map
                            // and WaferInfoTable has no rows. Even then, only tables with the one
                            // matching name are written.
                            if (this.HasWaferMap && WaferInfoTable.Rows.Count == 0)
                    {
                    if (t.Tables.Count > 0)
                    {
                    foreach (DataTable dt in t.Tables)
                    {
                    if (dt.TableName == StringTable.StringTable.Lookup(36916))
                    {

                    WriteSummaryRecord(fsw, dt);
                    fsw.Flush();
                    finalmsg += StringTable.StringTable.Lookup(38282);
                    }

                    }
                    }
                    }

                            // With a count above 1, three notes carrying the count are appended
                            // and an empty DataSet is passed. Only the lot info record is then
                            // written, and the message uses the warning icon. For a count of 3,
                            // each note reads with 3. Any other non-zero count passes t.
                            if (MprRecCnt > 1)
                            {
                                finalmsg = finalmsg + StringTable.StringTable.Lookup(38390) + MprRecCnt.ToString() + StringTable.StringTable.Lookup(38514);
                                finalmsg = finalmsg + StringTable.StringTable.Lookup(38522) + MprRecCnt.ToString() + StringTable.StringTable.Lookup(38514);
                                finalmsg = finalmsg + StringTable.StringTable.Lookup(38650) + MprRecCnt.ToString() + StringTable.StringTable.Lookup(38514);
                                finalwriteStdfFile(fsw, new DataSet(), ReportMode.Information, finalmsg);
                            }
                            else
                            {
                                finalwriteStdfFile(fsw, t, ReportMode.Information, finalmsg);
                            }
                        }

                        fsw.Flush();
                        fsw.Close();
                        fsw.Dispose();
                    }
                    else
                    {
                        MessageBox.Show(StringTable.StringTable.Lookup(38782), StringTable.StringTable.Lookup(38914), MessageBoxButtons.OK, MessageBoxIcon.Warning);

                    }

                }
            }
        }
        /// <summary>
        /// Merges every file listed in LotInfoTable into a copy of the earliest-begun file. When
        /// all rows are retests (ConfirmToFinalWrite), it picks per file between appending only the
        /// wafer range and appending the whole range, by comparing bounds. Otherwise it appends
        /// each other file's stored range. It ends by writing rebuilt summaries and opening the
        /// output folder.
        /// </summary>
        public void MergeStdfFiles(bool MergeToOneWafer)
        {
            int WaferRow = 0;
            bool ConfirmToFinalWrite = false;
            // Returns false on fewer than two rows or on mismatched lot data. WaferRow picks the
            // base row, and ConfirmToFinalWrite becomes true only when every row is flagged as
            // retest.
            bool DataExisted = this.ValidateLotInfo(ref ConfirmToFinalWrite, ref WaferRow);
            if (DataExisted)
            {

                // Computed before any file work. The retest branch later sets it false, so that
                // branch always writes the rebuilt summaries.
                bool useSampleMpr = this.ArrayEqual2DateView();

                string startupPath = System.Windows.Forms.Application.StartupPath;
                // The separator is added only when StartupPath lacks it. The output path is this
                // folder, plus a sub-folder name, plus the base file name with a suffix and its
                // own extension.
                if (!startupPath.EndsWith(StringTable.StringTable.Lookup(3608)))
                    startupPath += StringTable.StringTable.Lookup(3608);
                startupPath += StringTable.StringTable.Lookup(38954);
                string baseFrn = LotInfoTable.Rows[WaferRow][StringTable.StringTable.Lookup(908)].ToString();
                
                string MergeArgFileN = startupPath + System.IO.Path.GetFileNameWithoutExtension(baseFrn) + StringTable.StringTable.Lookup(38974) + System.IO.Path.GetExtension(baseFrn);

                bool finalwrite = false;

                try
                {
                    // An existing output is deleted first, because File.Copy without overwrite
                    // throws when the target exists. Any failure in delete or copy is caught and
                    // reported with the current directory, and the merge stops.
                    if (System.IO.File.Exists(MergeArgFileN))
                    {

                        System.IO.File.Delete(MergeArgFileN); /* Delete the file. */

                    }


                    System.IO.File.Copy(baseFrn, MergeArgFileN);
                    finalwrite = true;


                }
                catch (Exception)
                {
                    finalwrite = false;
                    MessageBox.Show(StringTable.StringTable.Lookup(38992) + System.Environment.CurrentDirectory + StringTable.StringTable.Lookup(39118), StringTable.StringTable.Lookup(39168), MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }

                if (finalwrite)
                {


                    // The copy already holds the base file's bytes. Later writes overwrite it from
                    // a chosen offset onward.
                    FileStream fswMerge = new FileStream(MergeArgFileN, FileMode.Open, FileAccess.Write);





                    if (ConfirmToFinalWrite)
                    {
                       FileStream fsrbase = new FileStream(LotInfoTable.Rows[WaferRow][StringTable.StringTable.Lookup(908)].ToString(), FileMode.Open, FileAccess.Read);
                       
                        short finalHW = 0, finalSW = 0;
                        Int64 locationByteOfFinalFileRea = 0, locationByteOfFinalFileWrite = 0;
                        string condiStr = StringTable.StringTable.Lookup(14948) + WaferRow.ToString();
                        // The base file has two start offsets. The LotInfoTable offset is used
                        // when whole file ranges are appended, and the WaferInfoTable aggregate
                        // when only a wafer range is appended.
                        Int64 BeginBeforeOnlyRetestWaferFile = (Int64)LotInfoTable.Rows[WaferRow][StringTable.StringTable.Lookup(2170)];
                        condiStr = StringTable.StringTable.Lookup(14948) + WaferRow.ToString();
                        object RowPos = this.WaferInfoTable.Compute(StringTable.StringTable.Lookup(39208), condiStr);
                        Int64 BeginBoWafer = (Int64)RowPos;
                        // finalHW and finalSW hold the bounds of the wafer that is currently last
                        // in the output. Each other file's bounds are compared against them to
                        // choose a branch.
                        ReadWaferBounds(WaferRow.ToString(), false, ref finalHW, ref finalSW);

                        foreach (DataRow dr in this.LotInfoTable.Rows)
                        {

                            // Column 806 is compared as text here but as int in the else branch.
                            // Both skip the base row itself.
                            if (dr[StringTable.StringTable.Lookup(806)].ToString() != WaferRow.ToString())
                            {
                                short otherHW = 0, otherSW = 0;
                                Int64 fileStart = 0, waferStart = 0, fileEnd = 0, waferEnd = 0;

                                // Only one reader is open at a time: the previous file is disposed
                                // before the next row's file is opened.
                                fsrbase.Dispose();
                                fsrbase = new FileStream(dr[StringTable.StringTable.Lookup(908)].ToString(), FileMode.Open, FileAccess.Read);
                                condiStr = StringTable.StringTable.Lookup(14948) + dr[StringTable.StringTable.Lookup(806)].ToString();

                                // Four aggregates over this row's WaferInfoTable rows give the
                                // file and wafer start and end offsets. Each must be stored as
                                // Int64 for the casts below.
                                object RowPosR = this.WaferInfoTable.Compute(StringTable.StringTable.Lookup(39236), condiStr);
                                object RowPosR1 = this.WaferInfoTable.Compute(StringTable.StringTable.Lookup(39280), condiStr);
                                fileStart = (Int64)RowPosR;
                                waferStart = (Int64)RowPosR1;

                                object RowPos2 = this.WaferInfoTable.Compute(StringTable.StringTable.Lookup(39312), condiStr);
                                object RowPos3 = this.WaferInfoTable.Compute(StringTable.StringTable.Lookup(39208), condiStr);
                                fileEnd = (Int64)RowPos2;
                                waferEnd = (Int64)RowPos3;

                                ReadWaferBounds(dr[StringTable.StringTable.Lookup(806)].ToString(), true, ref otherHW, ref otherSW);

                                // When bounds match and MergeToOneWafer is false, only
                                // waferStart..waferEnd is appended, continuing the last wafer.
                                // Otherwise the whole fileStart..fileEnd range is appended.
                                if ((!MergeToOneWafer) && finalHW == otherHW && finalSW == otherSW)
                                {


                                    // Each counter starts at 0 and triggers a Seek only while it
                                    // is still 0. Both branches add to both counters, so once a
                                    // non-zero amount has been added, later copies continue at the
                                    // writer's current position. For example, if the first row
                                    // takes the else branch and adds 500 to the write counter, a
                                    // later matching row does not seek to BeginBoWafer.
                                    if (locationByteOfFinalFileWrite == 0)
                                    {
                                        locationByteOfFinalFileWrite = BeginBoWafer;                                    
                                        fswMerge.Seek(locationByteOfFinalFileWrite, SeekOrigin.Begin);
                                    }
               

                                    locationByteOfFinalFileWrite += waferEnd - waferStart;
                                    locationByteOfFinalFileRea += fileEnd - waferStart;

                                    fsrbase.Seek(waferStart, SeekOrigin.Begin);

                                    // CopyStreamRange copies from the reader position set by the
                                    // Seek above, up to the given end offset.
                                    this.CopyStreamRange(fswMerge, fsrbase, waferEnd);

                                    // After appending, this row's bounds become the reference for
                                    // the next row.
                                    ReadWaferBounds(dr[StringTable.StringTable.Lookup(806)].ToString(), false, ref finalHW, ref finalSW);
                                }
                                else
                                {

                                    if (locationByteOfFinalFileRea == 0)
                                    {
                                        locationByteOfFinalFileRea = BeginBeforeOnlyRetestWaferFile;
                                        fswMerge.Seek(locationByteOfFinalFileRea, SeekOrigin.Begin);
                                    }

                                    locationByteOfFinalFileWrite += waferEnd - fileStart;
                                    locationByteOfFinalFileRea += fileEnd - fileStart;



                                    fsrbase.Seek(fileStart, SeekOrigin.Begin);

                                    this.CopyStreamRange(fswMerge, fsrbase, fileEnd);

                                    condiStr = StringTable.StringTable.Lookup(14948) + dr[StringTable.StringTable.Lookup(806)].ToString();
                                    System.Data.DataRow[] foundRows;
                                    foundRows = WaferInfoTable.Select(condiStr, "");

                                    // With more than one WaferInfoTable row for this lot row, the
                                    // bounds are read again. With one row, the reference keeps the
                                    // larger of each pair: 10/12 and 14/9 give 14/12.
                                    if (foundRows.Length > 1)
                                    {
                                        
                                        ReadWaferBounds(dr[StringTable.StringTable.Lookup(806)].ToString(), false, ref finalHW, ref finalSW);
                                    }
                                    else
                                    {

                                    finalHW = Math.Max(finalHW, otherHW);
                                    finalSW = Math.Max(finalSW, otherSW);
 
                                    }

                                }
                            }
                        }

                        // Setting useSampleMpr to false here makes the summary block below always
                        // run in this branch.
                        this.WriteSummaryRecord(fswMerge, this.PartCountTable);
                        useSampleMpr = false;

                        fsrbase.Close();
                        fsrbase.Dispose();
                    }
                    else
                    {
                        // Writing starts at the base row's stored end offset. Each other row's
                        // range, between its two stored offsets, is appended in table order.
                        fswMerge.Seek((Int64)LotInfoTable.Rows[WaferRow][StringTable.StringTable.Lookup(2170)], SeekOrigin.Begin);
                        FileStream fsrbase = new FileStream(LotInfoTable.Rows[WaferRow][StringTable.StringTable.Lookup(908)].ToString(), FileMode.Open, FileAccess.Read);

                        foreach (DataRow dr in this.LotInfoTable.Rows)
                        {

                            if (!((int)dr[StringTable.StringTable.Lookup(806)] == WaferRow))
                            {
                                Int64 fileStart = (Int64)dr[StringTable.StringTable.Lookup(2136)], fileEnd = (Int64)dr[StringTable.StringTable.Lookup(2170)];

                                fsrbase.Dispose();
                                fsrbase = new FileStream(dr[StringTable.StringTable.Lookup(908)].ToString(), FileMode.Open, FileAccess.Read);
                                fsrbase.Seek( fileStart, SeekOrigin.Begin);
                                this.CopyStreamRange(fswMerge, fsrbase,  fileEnd);

                            }
                        }
                        // After the loop, fsrbase is the file of the last other row, positioned at
                        // its end offset. This call copies that file's remaining tail up to its
                        // length.
                        if (useSampleMpr)
                        {
                    this.CopyStreamRange(fswMerge, fsrbase, fsrbase.Length);
                        }

                        fsrbase.Close();
                        fsrbase.Dispose();
                    }


                    // NoInformation keeps finalwriteStdfFile from showing its own message. The
                    // three rebuilt tables are written in the order added.
                    if (!useSampleMpr)
                    { 
                     DataSet dtResult = new DataSet();
                    dtResult.Tables.Add(this.BuildBinSummaryTable());
                    dtResult.Tables.Add(this.BuildPartSummaryTable());
                    dtResult.Tables.Add(this.MergeTestCounts());

                    this.finalwriteStdfFile(fswMerge, dtResult, ReportMode.NoInformation, "");
                    }
                    fswMerge.Close();
                    fswMerge.Dispose();

                    MessageBox.Show(StringTable.StringTable.Lookup(39350), StringTable.StringTable.Lookup(39414), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    // startupPath already includes the output sub-folder, so that folder is
                    // opened.
                    System.Diagnostics.Process.Start(startupPath);

                }
            }
        }
        /// <summary>
        /// Copies from the reader's current position up to file_end, excluding file_end, in
        /// 1000-byte chunks with a shortened last chunk. For example, position 0 and end 2500 give
        /// chunks of 1000, 1000 and 500. If the position is already at or past file_end, nothing is
        /// copied. The writer continues from its own current position.
        /// </summary>
        private void CopyStreamRange(FileStream fswobj, FileStream fsrobj, Int64 file_end)
        {

            int copyBufLen = 1000;
            byte[] data = new byte[copyBufLen];

            while (fsrobj.Position < file_end)
            {
                if (copyBufLen + fsrobj.Position > file_end)
                {
                    copyBufLen = (int)(file_end - fsrobj.Position);
                }
                fsrobj.Read(data, 0, copyBufLen);
                fswobj.Write(data, 0, copyBufLen);
            }

        }
        /// <summary>
        /// Finds a WaferInfoTable row index through an aggregate chosen by useSampleW, then takes
        /// two aggregates over CurrentResultTable rows filtered by that row's column value. Only
        /// the two casts are inside the try. If Compute finds no rows it returns DBNull, the cast
        /// throws, and the method returns false with both values 0. Failures in the lookups before
        /// the try reach the caller.
        /// </summary>
        private bool ReadWaferBounds(string WaferRow, bool useSampleW, ref short maxHW, ref short maxSW)
        {
            bool boRet = true;
            string condiStr = StringTable.StringTable.Lookup(14948) + WaferRow;

            string strc = StringTable.StringTable.Lookup(39438);

            if (useSampleW)
            {
                strc = StringTable.StringTable.Lookup(39456);
            }



            object RowPos = this.WaferInfoTable.Compute(strc, condiStr);
            string index = this.WaferInfoTable.Rows[(int)RowPos][StringTable.StringTable.Lookup(816)].ToString();
            condiStr = StringTable.StringTable.Lookup(35526) + index + StringTable.StringTable.Lookup(14750);
            object maxh = this.CurrentResultTable.Compute(StringTable.StringTable.Lookup(18278), condiStr);
            object maxs = this.CurrentResultTable.Compute(StringTable.StringTable.Lookup(18306), condiStr);




            try
            {
                maxHW = (short)maxh;
                maxSW = (short)maxs;

              
            }
            catch (Exception)
            {
                boRet = false;
                maxHW = 0;
                maxSW = 0;
            }
            return boRet;
        }

        /// <summary>
        /// The earliest Begin time picks WaferRow. LastSaveTime becomes the latest save time of all
        /// the rows. The retest flag of every row, row 0 included, is checked for mixed files.
        /// </summary>
        private bool ValidateLotInfo(ref bool ConfirmToFinalWrite, ref int WaferRow)
        {

            // isFlag starts as row 0's retest flag and isSample as its opposite, so row 0 counts
            // in exactly one group.
            bool isFlag = false, isSample = false;
            bool boRet = true;
            if (this.LotInfoTable.Rows.Count > 1)
            {
                string lotId = this.LotInfoTable.Rows[0][StringTable.StringTable.Lookup(790)].ToString();
                string lotTy = this.LotInfoTable.Rows[0][StringTable.StringTable.Lookup(940)].ToString();
                this.LastSaveTime = (DateTime)this.LotInfoTable.Rows[0][StringTable.StringTable.Lookup(1974)];
                WaferRow = 0;
                DateTime beginT = (DateTime)this.LotInfoTable.Rows[0][StringTable.StringTable.Lookup(1290)];
                isFlag = (bool)this.LotInfoTable.Rows[0][StringTable.StringTable.Lookup(2086)];
                isSample = !isFlag;

                // The loop starts at 1 because row 0 seeded every value. WaferRow takes the row's
                // column value, not the loop index i. Because the begin-time test is strict, an
                // earlier row keeps WaferRow on a tie.
                for (int i = 1; i < this.LotInfoTable.Rows.Count; i++)
                {
                    // The first lot id or type mismatch shows a warning and stops the loop.
                    // LastSaveTime and WaferRow keep what the earlier rows gave them.
                    if (this.LotInfoTable.Rows[i][StringTable.StringTable.Lookup(790)].ToString() != lotId)
                    {
                        boRet = false;
                        MessageBox.Show(StringTable.StringTable.Lookup(39474), StringTable.StringTable.Lookup(39606), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        break;
                    }
                    if (this.LotInfoTable.Rows[i][StringTable.StringTable.Lookup(940)].ToString() != lotTy)
                    {
                        boRet = false;
                        MessageBox.Show(StringTable.StringTable.Lookup(39642), StringTable.StringTable.Lookup(39606), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        break;
                    }
                    DateTime tStart = (DateTime)this.LotInfoTable.Rows[i][StringTable.StringTable.Lookup(1974)];
                    if (tStart > this.LastSaveTime)
                    {
                        this.LastSaveTime = tStart;
                    }
                    DateTime tBegin = (DateTime)this.LotInfoTable.Rows[i][StringTable.StringTable.Lookup(1290)];

                    if (tBegin < beginT)
                    {
                        beginT = tBegin;
                        WaferRow = (int)this.LotInfoTable.Rows[i][StringTable.StringTable.Lookup(806)];

                    }
                    bool isRetest = (bool)this.LotInfoTable.Rows[i][StringTable.StringTable.Lookup(2086)];


                    if (isRetest)
                    {
                        isFlag = true;

                    }
                    else
                    {
                        isSample = true;

                    }

                }

                // With flags true, true, false both values are set and the files are rejected.
                // When a mismatch broke the loop earlier, ConfirmToFinalWrite is still set from
                // isFlag, but boRet is false.
                if ((isFlag) & (isSample))
                {
                    boRet = false;
                    MessageBox.Show(StringTable.StringTable.Lookup(39788), StringTable.StringTable.Lookup(39606),  MessageBoxButtons.OK, MessageBoxIcon.Error);

                }
                else
                {
                    ConfirmToFinalWrite = isFlag;
                }
            }
            else
            {
                boRet = false;
                MessageBox.Show(StringTable.StringTable.Lookup(40040), StringTable.StringTable.Lookup(39606), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            return boRet;

        }

        /// <summary>
        /// Compares a total over CurrentResultTable with a filtered total in PartCountTable for the
        /// row that began last. Unlike ValidateLotInfo, it uses &gt;=, so on equal begin times the
        /// later row wins.
        /// </summary>
        private bool ArrayEqual2DateView()
        {
            // This value is parsed from text, so any numeric type works. The PartCountTable result
            // below is unboxed instead and must be stored as uint.
            uint t2d = uint.Parse(this.CurrentResultTable.Compute(StringTable.StringTable.Lookup(40136), "").ToString());
            
            DateTime ut = (DateTime)this.LotInfoTable.Rows[0][StringTable.StringTable.Lookup(1290)];




            int index2d;
            index2d = 0;

            foreach (DataRow dr in this.LotInfoTable.Rows)
            {
                DateTime tStii = (DateTime)dr[StringTable.StringTable.Lookup(1290)];

                if (tStii >= ut)
                {
                    ut = tStii;
                    index2d = (int)dr[StringTable.StringTable.Lookup(806)];
                }

            }

            string condi2d = StringTable.StringTable.Lookup(14948) + index2d.ToString() + StringTable.StringTable.Lookup(16098);
            object to3d = this.PartCountTable.Compute(StringTable.StringTable.Lookup(40168), condi2d);
            uint t3d = (uint)to3d;
            if (t3d == t2d)
            {
                return true;
            } else
            return false;
        }

        /// <summary>
        /// Merges BinInfoTable rows that share the two key columns and bin type into one row,
        /// summing the count column: counts 5 and 7 give 12. The Hashtable maps each key to its
        /// row's position, taken from Rows.Count before Rows.Add. A key's first row is copied whole
        /// through ItemArray, so the schema must match BinInfoTable's column order.
        /// </summary>
        private DataTable BuildBinSummaryTable()
        {
            DataTable dtRepair = BuildResultSchema();
            dtRepair.TableName = StringTable.StringTable.Lookup(17056);
            Hashtable myHt = new Hashtable();
            foreach (DataRow drBin in this.BinInfoTable.Rows)
            {
                string keyStr;
                string bintype = drBin[StringTable.StringTable.Lookup(658)].ToString();
                // Rows whose other column equals the special value are grouped under that value,
                // whatever their own type column holds.
                if (drBin[StringTable.StringTable.Lookup(638)].ToString() == StringTable.StringTable.Lookup(40198))
                { bintype = StringTable.StringTable.Lookup(40198); }

                keyStr = drBin[StringTable.StringTable.Lookup(996)].ToString() + StringTable.StringTable.Lookup(15454) + drBin[StringTable.StringTable.Lookup(1014)].ToString() + StringTable.StringTable.Lookup(15454) + bintype;
                if (myHt.ContainsKey(keyStr))
                {
 
                    dtRepair.Rows[(int)(myHt[keyStr])][StringTable.StringTable.Lookup(1050)] = (uint)dtRepair.Rows[(int)(myHt[keyStr])][StringTable.StringTable.Lookup(1050)] + (uint)drBin[StringTable.StringTable.Lookup(1050)];
                }
                else
                {
                    myHt.Add(keyStr, dtRepair.Rows.Count);
                    dtRepair.Rows.Add(drBin.ItemArray);
                }

            }
            return dtRepair;
        }
        /// <summary>
        /// Uses the same grouping as BuildBinSummaryTable on PartCountTable, keyed on bin type
        /// alone, and sums its two count columns. A key's first row supplies every other column.
        /// </summary>
        private DataTable BuildPartSummaryTable()
        {

            DataTable dtRepair = CreatePartSchema();
            dtRepair.TableName = StringTable.StringTable.Lookup(36916);
            Hashtable myHt = new Hashtable();
            foreach (DataRow drPart in this.PartCountTable.Rows)
            {
                string keyStr;

                string bintype = drPart[StringTable.StringTable.Lookup(658)].ToString();
                if (drPart[StringTable.StringTable.Lookup(638)].ToString() == StringTable.StringTable.Lookup(40198))
                { bintype = StringTable.StringTable.Lookup(40198); }

                keyStr = bintype;
                if (myHt.ContainsKey(keyStr))
                {
                    dtRepair.Rows[(int)(myHt[keyStr])][StringTable.StringTable.Lookup(1068)] = (uint)dtRepair.Rows[(int)(myHt[keyStr])][StringTable.StringTable.Lookup(1068)] + (uint)drPart[StringTable.StringTable.Lookup(1068)];
                    dtRepair.Rows[(int)(myHt[keyStr])][StringTable.StringTable.Lookup(1088)] = (uint)dtRepair.Rows[(int)(myHt[keyStr])][StringTable.StringTable.Lookup(1088)] + (uint)drPart[StringTable.StringTable.Lookup(1088)];
                }
                else
                {


                    myHt.Add(keyStr, dtRepair.Rows.Count);
                    dtRepair.Rows.Add(drPart.ItemArray);
                }

            }

            return dtRepair;
        }
    }



}
