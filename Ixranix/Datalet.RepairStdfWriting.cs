/*
 * Turns a filtered set of result rows into count tables for repair output, and writes
 * length-prefixed binary records to an open FileStream. ExameResultTableForRepair walks the
 * selected rows once and tallies them into a location table and a bin table, each keyed through
 * Hashtables that map a composed key to a row index. Each writer builds its fields, sums their
 * sizes into a two-byte length, and byte-swaps the multi-byte fields with ReverseBytes when
 * reverseByteOrder is set. It then writes the length, a type byte, a sub-type byte and the
 * payload. The writers never open, seek or close the stream, so the order of calls fixes the file
 * layout.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Collections;
using System.IO;
using System.Windows.Forms;


namespace Ixranix
{
    public partial class Datalet : Control
    {

        /// <summary>
        /// Returns a DataSet holding TestCountTable_ForRepair (when it can be added), a
        /// location-count table and a bin-count table, all built from the rows of
        /// CurrentResultTable that match Filter. GlobalLID is stamped into every new row of both
        /// built tables. A filter that matches nothing leaves the location table empty and the bin
        /// table with only its totals row.
        /// </summary>
        public DataSet ExameResultTableForRepair(string Filter, int GlobalLID)
        {
            // The result set is new on each call, but TestCountTable_ForRepair is an existing
            // table and is added to it by reference, not copied.
            DataSet ds = new DataSet();
            DataTable PinLocationTable = BuildResultSchema();
            PinLocationTable.TableName = StringTable.StringTable.Lookup(17056);
            DataTable GlobalErrorRecodeTable = CreatePartSchema();
            GlobalErrorRecodeTable.TableName = StringTable.StringTable.Lookup(36916);
            // Row 0 is the totals row, and later code relies on it being at index 0. Every
            // processed result row increments its counters, on top of the per-key rows appended
            // after it.
            GlobalErrorRecodeTable.Rows.Add(new object[] {
                GlobalErrorRecodeTable.Rows.Count,
                GlobalLID,
                waferIndex,
                0xff,
                0xff,
                (UInt32)0,
                (UInt32)0,
                (UInt32)0,
                (UInt32)0,
                (UInt32)0});

            // Each Hashtable maps a composed key to the index of the row it created. The stored
            // index is Rows.Count taken just before the Add, so it stays valid only while rows are
            // appended and never removed or reordered.
            System.Collections.Hashtable HardErrorSymbolHash = new System.Collections.Hashtable();
            System.Collections.Hashtable ErrorPositionHash = new System.Collections.Hashtable();
            System.Collections.Hashtable ErrorSymbolHash_H = new System.Collections.Hashtable();
            System.Collections.Hashtable ErrorSiteHash_H = new System.Collections.Hashtable();
            System.Collections.Hashtable ErrorSiteHash_V = new System.Collections.Hashtable();

            // The sort expression sets the visiting order, which decides the order rows are
            // appended and so each key's row index.
            DataRow[] dr_locations = CurrentResultTable.Select(Filter, StringTable.StringTable.Lookup(498));

            foreach (DataRow dr in dr_locations)
            {
                //the pin information of the row
                string pinInfo = dr[StringTable.StringTable.Lookup(678)].ToString() + StringTable.StringTable.Lookup(10102) + dr[StringTable.StringTable.Lookup(696)].ToString();
                //this map shows the location of every pin in the PinLocationTable: key=locationString  value=indexOfPinLocationTable
                if (ErrorPositionHash.ContainsKey(dr[StringTable.StringTable.Lookup(658)].ToString() + StringTable.StringTable.Lookup(15454) + dr[StringTable.StringTable.Lookup(714)].ToString()) == true)
                {
                    // A key seen before only bumps the count column of its existing row. For
                    // example, result rows whose two key fields read (3,A), (3,A), (5,A) give a
                    // row for 3/A with count 2 and a row for 5/A with count 1.
                    int i = (int)ErrorPositionHash[dr[StringTable.StringTable.Lookup(658)].ToString() + StringTable.StringTable.Lookup(15454) + dr[StringTable.StringTable.Lookup(714)].ToString()];
                    // The (UInt32) cast unboxes the stored value, so the count column must hold
                    // UInt32. Any other stored type throws InvalidCastException. The increment
                    // runs unchecked, so it would wrap at UInt32.MaxValue.
                    UInt32 value = (UInt32)PinLocationTable.Rows[i][StringTable.StringTable.Lookup(1050)];
                    PinLocationTable.Rows[i][StringTable.StringTable.Lookup(1050)] = value + 1;
                }
                else
                {
                    // The index is recorded before the Add, and the Add appends at exactly that
                    // position, so key and row index agree.
                    ErrorPositionHash.Add(dr[StringTable.StringTable.Lookup(658)].ToString() + StringTable.StringTable.Lookup(15454) + dr[StringTable.StringTable.Lookup(714)].ToString(), PinLocationTable.Rows.Count);
                    PinLocationTable.Rows.Add(new object[]{
                        PinLocationTable.Rows.Count,
                        GlobalLID,
                        ChipLabel,
                        dr[StringTable.StringTable.Lookup(638)],
                        dr[StringTable.StringTable.Lookup(658)],
                        dr[StringTable.StringTable.Lookup(714)],
                        'H',
                        1,
                        (char)dr[StringTable.StringTable.Lookup(754)],
                        ""
                    });
                }

                // This key drops the first field and keeps only the prefix plus the second field,
                // so rows that differ only in the first field share one entry. In the (3,A),
                // (3,A), (5,A) example this gives a single row for A with count 3.
                if (ErrorSiteHash_H.ContainsKey(StringTable.StringTable.Lookup(36926) + dr[StringTable.StringTable.Lookup(714)].ToString()) == true)
                {
                    int i = (int)ErrorSiteHash_H[StringTable.StringTable.Lookup(36926) + dr[StringTable.StringTable.Lookup(714)].ToString()];
                    UInt32 value = (UInt32)PinLocationTable.Rows[i][StringTable.StringTable.Lookup(1050)];
                    PinLocationTable.Rows[i][StringTable.StringTable.Lookup(1050)] = value + 1;
                }
                else
                {
                    ErrorSiteHash_H.Add(StringTable.StringTable.Lookup(36926) + dr[StringTable.StringTable.Lookup(714)].ToString(), PinLocationTable.Rows.Count);
                    // Aggregate rows carry 255 and 0 in the two slots that per-key rows fill from
                    // the result row. That is how these rows differ from the per-key rows in the
                    // same table.
                    PinLocationTable.Rows.Add(new object[]{
                        PinLocationTable.Rows.Count,
                        GlobalLID,
                        ChipLabel,
                        255,
                        0,
                        dr[StringTable.StringTable.Lookup(714)],
                        'H',
                        1,
                        (char)dr[StringTable.StringTable.Lookup(754)],
                        ""});
                }

                // Same counting scheme as the 'H' block above, but keyed on the third field
                // instead of the second, and the rows are tagged 'S'.
                if (ErrorSymbolHash_H.ContainsKey(dr[StringTable.StringTable.Lookup(658)].ToString() + StringTable.StringTable.Lookup(15454) + dr[StringTable.StringTable.Lookup(734)].ToString()) == true)
                {
                    int i = (int)ErrorSymbolHash_H[dr[StringTable.StringTable.Lookup(658)].ToString() + StringTable.StringTable.Lookup(15454) + dr[StringTable.StringTable.Lookup(734)].ToString()];
                    UInt32 value = (UInt32)PinLocationTable.Rows[i][StringTable.StringTable.Lookup(1050)];
                    PinLocationTable.Rows[i][StringTable.StringTable.Lookup(1050)] = value + 1;
                }
                else
                {
                    ErrorSymbolHash_H.Add(dr[StringTable.StringTable.Lookup(658)].ToString() + StringTable.StringTable.Lookup(15454) + dr[StringTable.StringTable.Lookup(734)].ToString(), PinLocationTable.Rows.Count);
                    PinLocationTable.Rows.Add(new object[]{
                        PinLocationTable.Rows.Count,
                        GlobalLID,
                        ChipLabel,
                        dr[StringTable.StringTable.Lookup(638)],
                        dr[StringTable.StringTable.Lookup(658)],
                        dr[StringTable.StringTable.Lookup(734)],
                        'S',
                        1,
                        dr[StringTable.StringTable.Lookup(754)],
                        ""});
                }

                // Aggregate counterpart of the 'S' block, keyed only on the third field. It
                // mirrors the 'H' aggregate above.
                if (ErrorSiteHash_V.ContainsKey(StringTable.StringTable.Lookup(36926) + dr[StringTable.StringTable.Lookup(734)].ToString()) == true)
                {
                    int i = (int)ErrorSiteHash_V[StringTable.StringTable.Lookup(36926) + dr[StringTable.StringTable.Lookup(734)].ToString()];
                    UInt32 value = (UInt32)PinLocationTable.Rows[i][StringTable.StringTable.Lookup(1050)];
                    PinLocationTable.Rows[i][StringTable.StringTable.Lookup(1050)] = value + 1;
                }
                else
                {
                    ErrorSiteHash_V.Add(StringTable.StringTable.Lookup(36926) + dr[StringTable.StringTable.Lookup(734)].ToString(), PinLocationTable.Rows.Count);
                    PinLocationTable.Rows.Add(new object[]{
                        PinLocationTable.Rows.Count,
                        GlobalLID,
                        ChipLabel,
                        255,
                        0,
                        dr[StringTable.StringTable.Lookup(734)],
                        'S',
                        1,
                        dr[StringTable.StringTable.Lookup(754)],
                        ""});
                }

                //this map shows the location of global error in the GlobalErrorRecodeTable  key=bin value=indexOfglobalErrorTable
                if (HardErrorSymbolHash.ContainsKey(dr[StringTable.StringTable.Lookup(658)]) == true)
                {
                    // This table is keyed by the boxed field value itself, not its string.
                    // Hashtable matching therefore follows the value's Equals and GetHashCode, so
                    // the column must keep one type for repeats to be found.
                    int i = (int)HardErrorSymbolHash[dr[StringTable.StringTable.Lookup(658)]];
                    // Row 0 is bumped on every visit, and the key's own row is bumped too, so row
                    // 0 ends up holding the sum over all keys.
                    GlobalErrorRecodeTable.Rows[0][StringTable.StringTable.Lookup(1068)] = (UInt32)GlobalErrorRecodeTable.Rows[0][StringTable.StringTable.Lookup(1068)] + 1;
                    GlobalErrorRecodeTable.Rows[i][StringTable.StringTable.Lookup(1068)] = (UInt32)GlobalErrorRecodeTable.Rows[i][StringTable.StringTable.Lookup(1068)] + 1;
                    // When the flag field's text equals the string-table entry, a second counter
                    // is incremented as well, on row 0 and on the key's row. For keys 7, 7, 9 with
                    // only the second row matching, row 0 ends with 3 in the first counter and 1
                    // in the second.
                    if (dr[StringTable.StringTable.Lookup(754)].ToString() == StringTable.StringTable.Lookup(14132))
                    {
                        GlobalErrorRecodeTable.Rows[0][StringTable.StringTable.Lookup(1088)] = (UInt32)GlobalErrorRecodeTable.Rows[0][StringTable.StringTable.Lookup(1088)] + 1;
                        GlobalErrorRecodeTable.Rows[i][StringTable.StringTable.Lookup(1088)] = (UInt32)GlobalErrorRecodeTable.Rows[i][StringTable.StringTable.Lookup(1088)] + 1;
                    }
                }
                else
                {
                    // Here the new row is created with its counters already set by the Add below,
                    // so only row 0 needs an explicit increment.
                    HardErrorSymbolHash.Add(dr[StringTable.StringTable.Lookup(658)], GlobalErrorRecodeTable.Rows.Count);
                    GlobalErrorRecodeTable.Rows[0][StringTable.StringTable.Lookup(1068)] = (UInt32)GlobalErrorRecodeTable.Rows[0][StringTable.StringTable.Lookup(1068)] + 1;
                    if (dr[StringTable.StringTable.Lookup(754)].ToString() == StringTable.StringTable.Lookup(14132))
                    {
                        GlobalErrorRecodeTable.Rows[0][StringTable.StringTable.Lookup(1088)] = (UInt32)GlobalErrorRecodeTable.Rows[0][StringTable.StringTable.Lookup(1088)] + 1;
                        // The new row starts with 1 in both counters because the current result
                        // row both counts and matches. The other branch starts the second counter
                        // at 0.
                        GlobalErrorRecodeTable.Rows.Add(new object[] { GlobalErrorRecodeTable.Rows.Count, GlobalLID, waferIndex, 1, dr[StringTable.StringTable.Lookup(658)], (UInt32)1, (UInt32)0, (UInt32)0, (UInt32)1, (UInt32)0 });
                    }
                    else
                    {
                        GlobalErrorRecodeTable.Rows.Add(new object[] { GlobalErrorRecodeTable.Rows.Count, GlobalLID, waferIndex, 1, dr[StringTable.StringTable.Lookup(658)], (UInt32)1, (UInt32)0, (UInt32)0, (UInt32)0, (UInt32)0 });
                    }
                }
            }
            // DataTableCollection.Add throws if the table is null, already belongs to another
            // DataSet, or has a clashing name. The empty catch lets the two built tables still be
            // added and returned in those cases.
            try
            {
                ds.Tables.Add(TestCountTable_ForRepair);
            }
            catch (Exception ex) { }
            ds.Tables.Add(PinLocationTable);
            ds.Tables.Add(GlobalErrorRecodeTable);
            return ds;
        }

        /// <summary>
        /// Convenience overload that uses the current LineNumber as the GlobalLID for the new rows.
        /// </summary>
        public DataSet ExameResultTableForRepair(string Filter)
        {
            return ExameResultTableForRepair(Filter, LineNumber);
        }

        /// <summary>
        /// Writes one fixed-size record from a single row. The last argument only chooses the
        /// sub-type byte: 0 gives 40, anything else gives 50. The payload is 1+1+2+4+1+1 = 10
        /// bytes, so 14 bytes reach the stream including the 2-byte length, type and sub-type.
        /// </summary>
        private void WriteHeaderRecord(FileStream f1, DataRow dr, int GLobalLID_or_GlobalError_)
        {
            // These are unboxing casts, so each column must store exactly the type cast to (byte,
            // UInt16, UInt32, char), or InvalidCastException is thrown.
            byte[] HardBin = new byte[] { (byte)dr[StringTable.StringTable.Lookup(638)] };
            byte[] SoftBin = new byte[] { (byte)dr[StringTable.StringTable.Lookup(658)] };
            byte[] xLocation = System.BitConverter.GetBytes((UInt16)dr[StringTable.StringTable.Lookup(996)]);
            byte[] yLocation = System.BitConverter.GetBytes((UInt32)dr[StringTable.StringTable.Lookup(1050)]);
            byte[] deviceid = new byte[] { Convert.ToByte((char)dr[StringTable.StringTable.Lookup(1034)]) };
            // A single zero byte written as the last payload field.
            byte[] head_site = new byte[1];
            // The length counts only the payload, not its own two bytes or the type and sub-type
            // bytes.
            UInt16 record_length = (UInt16)(HardBin.Length
                                              + SoftBin.Length
                                              + xLocation.Length
                                              + yLocation.Length
                                              + deviceid.Length
                                              + head_site.Length);

            byte[] record_length_bytes = System.BitConverter.GetBytes(record_length);
            byte[] TypeId = new byte[] { 1 };
            byte[] RecordById;

            if (GLobalLID_or_GlobalError_ == 0)
            {
                RecordById = new byte[] { 40 };
            }
            else
            {
                RecordById = new byte[] { 50 };
            }

            // Only multi-byte values need swapping. BitConverter produces the machine's native
            // order, and single bytes have no order.
            if (reverseByteOrder == true)
            {
                xLocation = ReverseBytes(xLocation);
                yLocation = ReverseBytes(yLocation);
                record_length_bytes = ReverseBytes(record_length_bytes);
            }
            // Fields go out in this fixed order, and a reader has to consume them the same way.
            f1.Write(record_length_bytes, 0, record_length_bytes.Length);
            f1.Write(TypeId, 0, TypeId.Length);
            f1.Write(RecordById, 0, RecordById.Length);
            f1.Write(HardBin, 0, HardBin.Length);
            f1.Write(SoftBin, 0, SoftBin.Length);
            f1.Write(xLocation, 0, xLocation.Length);
            f1.Write(yLocation, 0, yLocation.Length);
            f1.Write(deviceid, 0, deviceid.Length);
            f1.Write(head_site, 0, head_site.Length);
        }

        /// <summary>
        /// Writes one record per row of dt, all with type 1 and sub-type 30. Each payload is
        /// 1+1+4×5 = 22 bytes, so 26 bytes reach the stream per row.
        /// </summary>
        private void WritePRRDetail(FileStream f1, DataTable dt)
        {
            foreach (DataRow dr in dt.Rows)
            {
                byte[] head_no = new byte[] { (byte)dr[StringTable.StringTable.Lookup(638)] };
                byte[] site_no = new byte[] { (byte)dr[StringTable.StringTable.Lookup(658)] };
                byte[] num_test = System.BitConverter.GetBytes((UInt32)dr[StringTable.StringTable.Lookup(1068)]);
                byte[] num_fail = System.BitConverter.GetBytes((UInt32)dr[StringTable.StringTable.Lookup(2288)]);
                byte[] xcoord = System.BitConverter.GetBytes((UInt32)dr[StringTable.StringTable.Lookup(2308)]);
                byte[] ycoord = System.BitConverter.GetBytes((UInt32)dr[StringTable.StringTable.Lookup(1088)]);
                // An empty value in this column is replaced by 0 in the caller's row itself, so
                // the cast below can proceed. The source table is changed as a side effect.
                if (dr[StringTable.StringTable.Lookup(2328)] == null || dr[StringTable.StringTable.Lookup(2328)] == DBNull.Value) dr[StringTable.StringTable.Lookup(2328)] = 0;
                byte[] TT = System.BitConverter.GetBytes((UInt32)dr[StringTable.StringTable.Lookup(2328)]);
                UInt16 record_length = (UInt16)(head_no.Length
                                                + site_no.Length
                                                + num_test.Length
                                                + num_fail.Length
                                                + xcoord.Length
                                                + ycoord.Length
                                                + TT.Length);
                byte[] record_length_bytes = System.BitConverter.GetBytes(record_length);
                byte[] TypeId = new byte[] { 1 };
                byte[] RecordById = new byte[] { 30 };
                // The two single-byte head and site fields are left as is, and all five UInt32
                // fields and the length are swapped.
                if (reverseByteOrder == true)
                {
                    num_test = ReverseBytes(num_test);
                    num_fail = ReverseBytes(num_fail);
                    xcoord = ReverseBytes(xcoord);
                    ycoord = ReverseBytes(ycoord);
                    TT = ReverseBytes(TT);
                    record_length_bytes = ReverseBytes(record_length_bytes);
                }
                f1.Write(record_length_bytes, 0, record_length_bytes.Length);
                f1.Write(TypeId, 0, TypeId.Length);
                f1.Write(RecordById, 0, RecordById.Length);
                f1.Write(head_no, 0, head_no.Length);
                f1.Write(site_no, 0, site_no.Length);
                f1.Write(num_test, 0, num_test.Length);
                f1.Write(num_fail, 0, num_fail.Length);
                f1.Write(xcoord, 0, xcoord.Length);
                f1.Write(ycoord, 0, ycoord.Length);
                f1.Write(TT, 0, TT.Length);
            }

        }

        /// <summary>
        /// Writes one variable-length record per row, type 10 and sub-type 30. The payload is 22
        /// fixed bytes plus the two encoded strings. For example, a 3-byte text field and a 5-byte
        /// name give 22+3+5 = 30, and 34 bytes are written in total.
        /// </summary>
        private void WriteDetailRecords(FileStream f1, DataTable dt)
        {
            foreach (DataRow dr in dt.Rows)
            {
                byte[] head_no = new byte[] { (byte)dr[StringTable.StringTable.Lookup(638)] };
                byte[] site_no = new byte[] { (byte)dr[StringTable.StringTable.Lookup(658)] };
                byte[] TEST_FLG_byte = new byte[] { Convert.ToByte((char)dr[StringTable.StringTable.Lookup(546)]) };
                byte[] num_pin = System.BitConverter.GetBytes((UInt32)dr[StringTable.StringTable.Lookup(506)]);
                byte[] reserved_pattern = System.BitConverter.GetBytes((UInt32)dr[StringTable.StringTable.Lookup(3016)]);
                byte[] pattern = System.BitConverter.GetBytes((UInt32)dr[StringTable.StringTable.Lookup(3036)]);
                // UInt32.MaxValue is the fallback. If the column can't be unboxed as UInt32 (for
                // instance DBNull), the exception is swallowed and 0xFFFFFFFF is written in its
                // place.
                uint field_val = UInt32.MaxValue;
                try
                {
                    field_val = (UInt32)dr[StringTable.StringTable.Lookup(3056)];
                }
                catch (Exception ex){};
                byte[] resultval = System.BitConverter.GetBytes(field_val);
                // Encoding.Default sets the byte count, which can exceed the character count for
                // non-ASCII text. The byte count is what the length prefix and the record length
                // use.
                byte[] field_str = System.Text.Encoding.Default.GetBytes(dr[StringTable.StringTable.Lookup(526)].ToString());
                // The prefix is one byte, so it keeps only the low 8 bits of the length. Strings
                // are expected to encode to at most 255 bytes for the prefix to match the bytes
                // that follow.
                byte[] field_str_length_c = new byte[] { (byte)field_str.Length };
                byte[] name = System.Text.Encoding.Default.GetBytes(dr[StringTable.StringTable.Lookup(3076)].ToString());
                byte[] name_length_c = new byte[] { (byte)name.Length };

                byte[] blank = new byte[1];
                // The sum lists the fields in a different order from the writes below, but the
                // total is the same. The single blank byte at the end is counted too.
                UInt16 record_length = (UInt16)(head_no.Length
                                                + site_no.Length
                                                + TEST_FLG_byte.Length
                                                + num_pin.Length
                                                + reserved_pattern.Length
                                                + pattern.Length
                                                + resultval.Length
                                                + field_str.Length
                                                + field_str_length_c.Length
                                                + name.Length
                                                + name_length_c.Length
                                                + blank.Length);

                byte[] record_length_bytes = System.BitConverter.GetBytes(record_length);
                byte[] TypeId = new byte[] { 10 };
                byte[] RecordById = new byte[] { 30 };
                if (reverseByteOrder == true)
                {
                    num_pin = ReverseBytes(num_pin);
                    reserved_pattern = ReverseBytes(reserved_pattern);
                    pattern = ReverseBytes(pattern);
                    resultval = ReverseBytes(resultval);
                    record_length_bytes = ReverseBytes(record_length_bytes);
                }
                f1.Write(record_length_bytes, 0, record_length_bytes.Length);
                f1.Write(TypeId, 0, TypeId.Length);
                f1.Write(RecordById, 0, RecordById.Length);
                f1.Write(head_no, 0, head_no.Length);
                f1.Write(site_no, 0, site_no.Length);
                f1.Write(TEST_FLG_byte, 0, TEST_FLG_byte.Length);
                f1.Write(num_pin, 0, num_pin.Length);
                f1.Write(reserved_pattern, 0, reserved_pattern.Length);
                f1.Write(pattern, 0, pattern.Length);
                f1.Write(resultval, 0, resultval.Length);
                // Each string is written as its one-byte length followed by its bytes, then a
                // single zero byte closes the record.
                f1.Write(field_str_length_c, 0, field_str_length_c.Length);
                f1.Write(field_str, 0, field_str.Length);
                f1.Write(name_length_c, 0, name_length_c.Length);
                f1.Write(name, 0, name.Length);
                f1.Write(blank, 0, blank.Length);
            }
        }

        /// <summary>
        /// Writes one summary record (type 2, sub-type 20) built from aggregates over
        /// BinSummaryTable. Rows whose head-bin byte is 255 are excluded from the four count sums.
        /// The payload is 32 fixed bytes plus the wafer-id and flat-string bytes.
        /// </summary>
        private void WriteSummaryRecord(FileStream f1, DataTable BinSummaryTable)
        {
            DataRow FirstRow = BinSummaryTable.Rows[0];
            foreach (DataRow temp_BinSummaryTable_Row in BinSummaryTable.Rows)
            {
                byte hard_bin = (byte)temp_BinSummaryTable_Row[StringTable.StringTable.Lookup(638)];
                if (hard_bin == 255)
                {
                    FirstRow = temp_BinSummaryTable_Row;
                }
            }
            EnumerableRowCollection<int> rec_cnt_Constrain50 = from p1 in BinSummaryTable.AsEnumerable() select (int)p1[StringTable.StringTable.Lookup(1068)];
            // These two sums cover every row except those marked 255, and add up the count and
            // fail columns. Those columns are unboxed as int, so they must store Int32.
            int sum_rec_cnt_Constrain50 = (from p in BinSummaryTable.AsEnumerable() where (byte)p[StringTable.StringTable.Lookup(638)] != 255 select p).Sum(p => (int)p[StringTable.StringTable.Lookup(1068)]);
            int sum_rec_fcnt_Constrain50 = (from p in BinSummaryTable.AsEnumerable() where (byte)p[StringTable.StringTable.Lookup(638)] != 255 select p).Sum(p => (int)p[StringTable.StringTable.Lookup(2288)]);
            // These two sums apply the same 255 exclusion and also keep only rows whose type char
            // is 'S'. So they never exceed the two sums above when all counts are non-negative.
            int sum_rec_cnt = (from p in BinSummaryTable.AsEnumerable() where (byte)p[StringTable.StringTable.Lookup(638)] != 255 && (char)p[StringTable.StringTable.Lookup(754)] == 'S' select p).Sum(p => (int)p[StringTable.StringTable.Lookup(1068)]);
            int sum_rec_fcnt = (from p in BinSummaryTable.AsEnumerable() where (byte)p[StringTable.StringTable.Lookup(638)] != 255 && (char)p[StringTable.StringTable.Lookup(754)] == 'S' select p).Sum(p => (int)p[StringTable.StringTable.Lookup(2288)]);
            // This sum has no 255 exclusion. It counts every row that DelegateCache flags as
            // enabled, using the record number DelegateCache reads from each row.
            int sum_enabled_cnt = (from p in BinSummaryTable.AsEnumerable() where DelegateCache.Instance.IsEnabledFlagSet(p) select p).Sum(p => DelegateCache.Instance.ReadRecordNumber(p));
            // Time is given as whole seconds since the reference instant parsed from the string
            // table. The cast to UInt32 drops the fractional part. The default source is the
            // current LotInfoTable row.
            UInt32 elp_sec = (UInt32)(((DateTime)LotInfoTable.Rows[LineNumber][StringTable.StringTable.Lookup(2110)]) - DateTime.Parse(StringTable.StringTable.Lookup(25184))).TotalSeconds;
            // In the Ended report mode, LastSaveTime replaces the lot-table time.
            if (ReportModeValue == ReportMode.Ended)
            {
                elp_sec = (UInt32)(LastSaveTime - DateTime.Parse(StringTable.StringTable.Lookup(25184))).TotalSeconds;
            }
            string wf_flat = StringTable.StringTable.Lookup(36938);
            string wafer_id = ChipLabel;
            byte[] head_no_byte = new byte[] { 1 };
            byte[] site_group_no_byte = new byte[] { 255 };
            byte[] elp_sec_byte = System.BitConverter.GetBytes(elp_sec);
            byte[] sum_rec_cnt_Constrain50_byte = System.BitConverter.GetBytes((UInt32)sum_rec_cnt_Constrain50);
            byte[] sum_rec_fcnt_Constrain50_byte = System.BitConverter.GetBytes((UInt32)sum_rec_fcnt_Constrain50);
            byte[] sum_rec_cnt_byte = System.BitConverter.GetBytes((UInt32)sum_rec_cnt);
            byte[] sum_rec_fcnt_byte = System.BitConverter.GetBytes((UInt32)sum_rec_fcnt);
            byte[] sum_enabled_cnt_byte = System.BitConverter.GetBytes((UInt32)sum_enabled_cnt);
            // The wafer id is ChipLabel, encoded with Encoding.Default and prefixed by a one-byte
            // length, so it must stay within 255 bytes.
            byte[] wafer_id_byte = System.Text.Encoding.Default.GetBytes(wafer_id);
            byte[] wafer_id_length_c = new byte[] { (byte)wafer_id_byte.Length };
            byte[] blank1 = new byte[1];
            byte[] blank2 = new byte[1];
            byte[] blank3 = new byte[1];
            byte[] blank4 = new byte[1];
            byte[] wf_flat_byte = System.Text.Encoding.Default.GetBytes(wf_flat);
            byte[] wf_flat_length_c = new byte[] { (byte)wf_flat_byte.Length };
            // 1+1+4+5×4 = 26 bytes of fixed fields, plus two length bytes and four blank bytes,
            // give 32 bytes. The wafer-id and flat-string bytes are added to that. The whole sum
            // is truncated to UInt16.
            UInt16 record_length = (UInt16)(head_no_byte.Length
                                            + site_group_no_byte.Length
                                            + elp_sec_byte.Length
                                            + sum_rec_cnt_Constrain50_byte.Length
                                            + sum_rec_fcnt_Constrain50_byte.Length
                                            + sum_rec_cnt_byte.Length
                                            + sum_rec_fcnt_byte.Length
                                            + sum_enabled_cnt_byte.Length
                                            + wafer_id_byte.Length + wafer_id_length_c.Length + blank1.Length + blank2.Length + blank3.Length + blank4.Length + wf_flat_length_c.Length + wf_flat_byte.Length);
            byte[] record_length_bytes = System.BitConverter.GetBytes(record_length);
            byte[] TypeId = new byte[] { 2 };
            byte[] RecordById = new byte[] { 20 };
            // The two single-byte fields are left alone. All the four-byte counts, the seconds and
            // the length are swapped.
            if (reverseByteOrder)
            {
                sum_rec_cnt_Constrain50_byte = ReverseBytes(sum_rec_cnt_Constrain50_byte);
                sum_rec_fcnt_Constrain50_byte = ReverseBytes(sum_rec_fcnt_Constrain50_byte);
                sum_rec_cnt_byte = ReverseBytes(sum_rec_cnt_byte);
                sum_rec_fcnt_byte = ReverseBytes(sum_rec_fcnt_byte);
                sum_enabled_cnt_byte = ReverseBytes(sum_enabled_cnt_byte);
                elp_sec_byte = ReverseBytes(elp_sec_byte);
                record_length_bytes = ReverseBytes(record_length_bytes);
            }
            f1.Write(record_length_bytes, 0, record_length_bytes.Length);
            f1.Write(TypeId, 0, TypeId.Length);
            f1.Write(RecordById, 0, RecordById.Length);
            f1.Write(head_no_byte, 0, head_no_byte.Length);
            f1.Write(site_group_no_byte, 0, site_group_no_byte.Length);
            f1.Write(elp_sec_byte, 0, elp_sec_byte.Length);
            f1.Write(sum_rec_cnt_Constrain50_byte, 0, sum_rec_cnt_Constrain50_byte.Length);
            f1.Write(sum_rec_fcnt_Constrain50_byte, 0, sum_rec_fcnt_Constrain50_byte.Length);
            f1.Write(sum_rec_cnt_byte, 0, sum_rec_cnt_byte.Length);
            f1.Write(sum_rec_fcnt_byte, 0, sum_rec_fcnt_byte.Length);
            f1.Write(sum_enabled_cnt_byte, 0, sum_enabled_cnt_byte.Length);
            // Both strings are written length-first, with the four zero bytes between them.
            f1.Write(wafer_id_length_c, 0, wafer_id_length_c.Length);
            f1.Write(wafer_id_byte, 0, wafer_id_byte.Length);
            f1.Write(blank1, 0, blank1.Length);
            f1.Write(blank2, 0, blank2.Length);
            f1.Write(blank3, 0, blank3.Length);
            f1.Write(blank4, 0, blank4.Length);
            f1.Write(wf_flat_length_c, 0, wf_flat_length_c.Length);
            f1.Write(wf_flat_byte, 0, wf_flat_byte.Length);
        }

        /// <summary>
        /// Writes one record of type 1, sub-type 20, that shares its time source and flat string
        /// with WriteSummaryRecord. The type byte (1 here, 2 there) is what tells the two records
        /// apart, since both use sub-type 20. The payload is 4+1+1+1 = 7 bytes plus the flat-string
        /// bytes.
        /// </summary>
        private void WriteLotInfoRecord(FileStream f1)
        {
            // Same rule as the summary record: seconds from the reference instant, taken from the
            // lot table unless the report mode is Ended.
            UInt32 test_time_sec = (UInt32)(((DateTime)LotInfoTable.Rows[LineNumber][StringTable.StringTable.Lookup(2110)]) - DateTime.Parse(StringTable.StringTable.Lookup(25184))).TotalSeconds;
            if (ReportModeValue == ReportMode.Ended)
            {
                test_time_sec = (UInt32)(LastSaveTime - DateTime.Parse(StringTable.StringTable.Lookup(25184))).TotalSeconds;
            }
            string wf_flat = StringTable.StringTable.Lookup(36938);

            byte[] test_time_sec_byte = System.BitConverter.GetBytes(test_time_sec);
            byte[] x_byte = new byte[] { 32 };
            byte[] center_y_byte = new byte[] { 0 };
            byte[] wf_flat_byte = System.Text.Encoding.Default.GetBytes(wf_flat);
            byte[] wf_flat_length_c = new byte[] { (byte)wf_flat_byte.Length };
            // For example, a 2-byte flat string gives 4+1+1+2+1 = 9 payload bytes, and 13 bytes
            // are written in all.
            UInt16 record_length = (UInt16)(test_time_sec_byte.Length + x_byte.Length + center_y_byte.Length + wf_flat_byte.Length + wf_flat_length_c.Length);

            byte[] record_length_bytes = System.BitConverter.GetBytes(record_length);
            byte[] TypeId = new byte[] { 1 };
            byte[] RecordById = new byte[] { 20 };
            // Only the seconds field and the length are multi-byte, so they are the only values
            // swapped.
            if (reverseByteOrder)
            {
                test_time_sec_byte = ReverseBytes(test_time_sec_byte);
                record_length_bytes = ReverseBytes(record_length_bytes);
            }
            f1.Write(record_length_bytes, 0, record_length_bytes.Length);
            f1.Write(TypeId, 0, TypeId.Length);
            f1.Write(RecordById, 0, RecordById.Length);
            f1.Write(test_time_sec_byte, 0, test_time_sec_byte.Length);
            f1.Write(x_byte, 0, x_byte.Length);
            f1.Write(center_y_byte, 0, center_y_byte.Length);
            f1.Write(wf_flat_length_c, 0, wf_flat_length_c.Length);
            f1.Write(wf_flat_byte, 0, wf_flat_byte.Length);
        }
    }
}
