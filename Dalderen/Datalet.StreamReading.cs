/*
 * Reads typed fields from a binary file made of length-prefixed records, and builds and tears down
 * the DataTables of the Datalet class. ReadRecordHeader reads a 2-byte length into UeiJkipqGt and
 * two single bytes into a7FJpEXgQR and PJ4JvV2ytR, then resets the running offset u0DJAMyqcS. The
 * Read and Skip helpers take fixed-width fields and move an offset passed by ref, and the string
 * and byte-array readers return empty values once that offset reaches UeiJkipqGt. Multi-byte
 * values are reversed when reverseByteOrder is set, which ReadFileAttributes can change. Each
 * table has a boolean flag that its Create method sets and its Clear method checks and resets, so
 * clearing a table that was never built does nothing.
 */
using System;
using System.Text;
using System.Data;
using System.IO;

namespace Dalderen
{
    public partial class Datalet
    {
        /// <summary>
        /// Builds an unnamed table of 22 typed columns and sets hjhJtUEbOT, the flag
        /// ClearWaferInfoTable checks before it clears and disposes WaferInfoTable.
        /// </summary>
        private DataTable CreateWaferInfoTable()
        {
            DataTable WaferInfo = new DataTable();
            WaferInfo.Columns.Add("SBin", typeof(int));
            WaferInfo.Columns.Add("HCP", typeof(int));
            WaferInfo.Columns.Add("Passed Count", typeof(long));
            WaferInfo.Columns.Add("Failed Count", typeof(byte));
            WaferInfo.Columns.Add("Mask ID", typeof(byte));
            WaferInfo.Columns.Add("Total Parts", typeof(DateTime));
            WaferInfo.Columns.Add("Total Count", typeof(long));
            WaferInfo.Columns.Add("Retest Parts", typeof(DateTime));
            WaferInfo.Columns.Add("Abort Count", typeof(uint));
            WaferInfo.Columns.Add("Test Time(ms)", typeof(uint));
            WaferInfo.Columns.Add("Wafer Size", typeof(uint));
            WaferInfo.Columns.Add("Height", typeof(uint));
            WaferInfo.Columns.Add("Width", typeof(uint));
            WaferInfo.Columns.Add("Center Die", typeof(long));
            WaferInfo.Columns.Add("Center Die X", typeof(long));
            WaferInfo.Columns.Add("Center Die Y", typeof(long));
            WaferInfo.Columns.Add("Min Die X", typeof(long));
            WaferInfo.Columns.Add("Min Die Y", typeof(long));
            WaferInfo.Columns.Add("Max Die X", typeof(string));
            WaferInfo.Columns.Add("Max Die Y", typeof(string));
            WaferInfo.Columns.Add("Scribe Line X", typeof(string));
            WaferInfo.Columns.Add("Scribe Line Y", typeof(string));
            hjhJtUEbOT = true;
            return WaferInfo;
        }

        /// <summary>
        /// Builds an unnamed table of 12 typed columns and sets uMrJ6KIFNL, the flag
        /// ClearWaferConfigTable checks before it touches WaferConfigTable.
        /// </summary>
        private DataTable CreateWaferConfigTable()
        {
            DataTable WaferConfig = new DataTable();
            WaferConfig.Columns.Add("SBin", typeof(string));
            WaferConfig.Columns.Add("HCP", typeof(int));
            WaferConfig.Columns.Add("Bin No", typeof(int));
            WaferConfig.Columns.Add("Wafer Diameter", typeof(float));
            WaferConfig.Columns.Add("Die Height", typeof(float));
            WaferConfig.Columns.Add("Die Width", typeof(float));
            WaferConfig.Columns.Add("Wafer Units", typeof(byte));
            WaferConfig.Columns.Add("Flat/Notch", typeof(char));
            WaferConfig.Columns.Add("Center X", typeof(short));
            WaferConfig.Columns.Add("Center Y", typeof(short));
            WaferConfig.Columns.Add("Positive X", typeof(byte));
            WaferConfig.Columns.Add("Positive Y", typeof(byte));
            uMrJ6KIFNL = true;
            return WaferConfig;
        }

        /// <summary>
        /// Builds a table of 16 columns named by the caller and sets I5ZJDRfabv, which
        /// ClearResultDataTables checks before it empties every table in ResultDataTables.
        /// </summary>
        private DataTable CreateResultDataTable(string tableName)
        {
            DataTable dataTable = new DataTable(tableName);
            dataTable.Columns.Add("SBin", typeof(string));
            dataTable.Columns.Add("HCP", typeof(int));
            dataTable.Columns.Add("Bin No", typeof(int));
            dataTable.Columns.Add("Passed Count", typeof(long));
            dataTable.Columns.Add("Total Count", typeof(long));
            dataTable.Columns.Add("Total Percent", typeof(uint));
            dataTable.Columns.Add("Failed Count", typeof(byte));
            dataTable.Columns.Add("Wfr/Rtst", typeof(byte));
            dataTable.Columns.Add("Parent Bin", typeof(short));
            dataTable.Columns.Add("Bin Name", typeof(short));
            dataTable.Columns.Add("Pareto", typeof(ushort));
            dataTable.Columns.Add("XCoord", typeof(ushort));
            dataTable.Columns.Add("YCoord", typeof(char));
            dataTable.Columns.Add("Sublot No", typeof(uint));
            dataTable.Columns.Add("Sitenum", typeof(long));
            dataTable.Columns.Add("Part No", typeof(long));
            dataTable.Columns[3].AllowDBNull = true;
            // With SBin as primary key, the DataTable rejects a second row with the same SBin
            // value and also a row whose SBin is null.
            dataTable.PrimaryKey = new DataColumn[] { dataTable.Columns["SBin"] };
            I5ZJDRfabv = true;
            return dataTable;
        }

        /// <summary>
        /// Every Clear method here follows one pattern: it acts only if the table's flag is set,
        /// empties the rows, disposes the table and resets the flag, so a second call in a row does
        /// nothing.
        /// </summary>
        private void ClearLotInfoTable()
        {
            if (pubJxRJLsB)
            {
                LotInfoTable.Rows.Clear();
                LotInfoTable.Dispose();
                pubJxRJLsB = false;
            }
        }

        private void ClearBinInfoTable()
        {
            if (QR7JGl8ph8)
            {
                BinInfoTable.Rows.Clear();
                BinInfoTable.Dispose();
                QR7JGl8ph8 = false;
            }
        }

        private void ClearPartInfoTable()
        {
            if (Y69JdsRtqb)
            {
                PartInfoTable.Rows.Clear();
                PartInfoTable.Dispose();
                Y69JdsRtqb = false;
            }
        }

        private void ClearSiteInfoTable()
        {
            if (ppIJj5hUCI)
            {
                SiteInfoTable.Rows.Clear();
                SiteInfoTable.Dispose();
                ppIJj5hUCI = false;
            }
        }

        private void ClearTestInfoTables()
        {
            if (FuJJBrGnFo)
            {
                // Each table is emptied and disposed but stays in the DataSet's Tables collection;
                // only the flag is reset.
                foreach (DataTable table in TestInfoTables.Tables)
                {
                    table.Rows.Clear();
                    table.Dispose();
                }
                FuJJBrGnFo = false;
            }
        }

        private void ClearPartCountTable()
        {
            if (cQ7J4P7R7N)
            {
                PartCountTable.Rows.Clear();
                PartCountTable.Dispose();
                cQ7J4P7R7N = false;
            }
        }

        private void ClearTestCountTable()
        {
            if (dDrJQxy8N4)
            {
                TestCountTable.Rows.Clear();
                TestCountTable.Dispose();
                dDrJQxy8N4 = false;
            }
        }

        private void ClearTestTables()
        {
            if (ayaJeZugWO)
            {
                foreach (DataTable table in TestTables.Tables)
                {
                    table.Rows.Clear();
                    table.Dispose();
                }
                ayaJeZugWO = false;
            }
        }

        private void ClearHistoTestsTables()
        {
            if (GinJivcvQo)
            {
                foreach (DataTable table in HistoTestsTables.Tables)
                {
                    table.Rows.Clear();
                    table.Dispose();
                }
                GinJivcvQo = false;
            }
        }

        private void ClearWaferInfoTable()
        {
            if (hjhJtUEbOT)
            {
                WaferInfoTable.Rows.Clear();
                WaferInfoTable.Dispose();
                hjhJtUEbOT = false;
            }
        }

        private void ClearResultDataTables()
        {
            if (I5ZJDRfabv)
            {
                foreach (DataTable table in ResultDataTables.Tables)
                {
                    table.Rows.Clear();
                    table.Dispose();
                }
                I5ZJDRfabv = false;
            }
        }

        private void ClearWaferConfigTable()
        {
            if (uMrJ6KIFNL)
            {
                WaferConfigTable.Rows.Clear();
                WaferConfigTable.Dispose();
                uMrJ6KIFNL = false;
            }
        }

        /// <summary>
        /// Truncates text longer than width to its first width characters; shorter text gets width
        /// minus length spaces. Alignment 0 adds them on the right, 1 on the left, 2 alternates,
        /// and any other value leaves the text unpadded.
        /// </summary>
        private string PadString(string text, int width, byte alignment)
        {
            int length = text.Length;
            if (length > width)
                text = text.Substring(0, width);
            else
            {
                int padCount = 0;
                for (int i = length; i < width; ++i)
                    if (alignment == 0)
                        text = text + " ";
                    else if (alignment == 1)
                        text = " " + text;
                    else if (alignment == 2)
                    {
                        // Centering starts on the right. For "ab" with width 5 the steps give "ab
                        // ", then " ab ", then " ab  ", so an odd count puts the extra space on
                        // the right.
                        if (padCount % 2 == 0)
                            text = text + " ";
                        else
                            text = " " + text;
                        ++padCount;
                    }
            }
            return text;
        }

        /// <summary>
        /// Splits on both '&lt;' and '&gt;', so "abc&lt;def&gt;ghi" gives "abc", "def", "ghi". Text
        /// without '&lt;' becomes the text, an empty string and the text again, so callers still
        /// get three elements.
        /// </summary>
        private string[] SplitTag(string text)
        {
            char[] separators = new char[] { '<', '>' };
            string[] parts = text.Split(separators);
            if (text.IndexOf("<") < 0)
            {
                string[] plain = new string[3];
                plain[0] = text;
                plain[1] = "";
                plain[2] = text;
                parts = plain;
            }
            // This check runs after the tag split and replaces its result. It matches only when
            // "501" or "LOT 1045" occurs in the upper-cased Dr2LfZLQgu after its first character,
            // because IndexOf must return more than 0.
            if (Dr2LfZLQgu.ToUpper().IndexOf("501") > 0 || Dr2LfZLQgu.ToUpper().IndexOf("LOT 1045") > 0)
            {
                separators = new char[] { ':' };
                string[] result = new string[3];
                if (text.IndexOf(" FILE") > 0 && text.IndexOf(':') >= 0)
                {
                    // Text contains ':' here, so parts[1] is in range. The parts are
                    // swapped: the part after the first colon goes first and the part before it
                    // goes last.
                    parts = text.Split(separators);
                    result[0] = parts[1];
                    result[1] = "";
                    result[2] = parts[0];
                }
                else
                {
                    // Without " FILE" and a colon only the first element is set; the other two stay null.
                    result[0] = text;
                }
                parts = result;
            }
            return parts;
        }

        /// <summary>
        /// Adds the count of seconds to midnight of the epoch parsed from "1970/01/01", so 86400
        /// gives one day later. The result's DateTime.Kind is Unspecified, and no time zone is
        /// applied.
        /// </summary>
        private DateTime ToDateTime(uint seconds)
        {
            DateTime epoch = DateTime.Parse("1970/01/01");
            return epoch.AddSeconds(seconds);
        }

        /// <summary>
        /// Converts the other way by taking TotalSeconds since that same parsed epoch; the cast to
        /// uint drops any fractional second.
        /// </summary>
        private uint ToUnixTime(DateTime time)
        {
            DateTime epoch = DateTime.Parse("1970/01/01");
            TimeSpan elapsed = time - epoch;
            return (uint)elapsed.TotalSeconds;
        }

        /// <summary>
        /// Prefixes the units with a power-of-ten tag for the nine listed scales, so scale -3 with
        /// units "V" gives "1e-3 V". A scale of 0, or any value not listed, returns the units
        /// unchanged.
        /// </summary>
        private string FormatUnits(string units, sbyte scale)
        {
            string result = "";
            switch (scale)
            {
                case -3:
                    result = "1e" + "-3" + " " + units;
                    break;
                case -6:
                    result = "1e" + "-6" + " " + units;
                    break;
                case -9:
                    result = "1e" + "-9" + " " + units;
                    break;
                case -12:
                    result = "1e" + "-12" + " " + units;
                    break;
                case 3:
                    result = "1e" + "+3" + " " + units;
                    break;
                case 6:
                    result = "1e" + "+6" + " " + units;
                    break;
                case 9:
                    result = "1e" + "+9" + " " + units;
                    break;
                case 12:
                    result = "1e" + "+12" + " " + units;
                    break;
                case 15:
                    result = "1e" + "+15" + " " + units;
                    break;
                default:
                    result = units;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Consumes the whole record body of UeiJkipqGt bytes only when that many bytes remain in
        /// the stream, then sets u0DJAMyqcS to UeiJkipqGt to mark the record as fully read. If
        /// fewer bytes remain, neither the stream nor u0DJAMyqcS changes.
        /// </summary>
        private void SkipRecord(FileStream stream)
        {
            if ((UeiJkipqGt <= stream.Length - stream.Position))
            {
                int readCount;
                byte[] buffer = new byte[UeiJkipqGt];
                readCount = stream.Read(buffer, 0, UeiJkipqGt);
                u0DJAMyqcS = UeiJkipqGt;
            }
        }

        /// <summary>
        /// Works on the qN6LRAyMcE stream, not on a parameter. With UeiJkipqGt at 10, a consumed
        /// count of 6 reads and discards 4 bytes, and a count of 12 seeks back 2 bytes. Any
        /// exception is caught and ignored.
        /// </summary>
        private void SkipRemaining(int consumed)
        {
            try
            {
                int remaining = UeiJkipqGt - consumed;
                if (remaining > 0)
                    qN6LRAyMcE.Read(new byte[UeiJkipqGt - consumed], 0, UeiJkipqGt - consumed);
                else if (remaining < 0)
                    qN6LRAyMcE.Seek(remaining, SeekOrigin.Current);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Every single-byte reader adds 1 to position even when no byte was read; at end of stream
        /// this one returns '*' and the numeric ones return 0.
        /// </summary>
        private char ReadChar(FileStream stream, ref int position)
        {
            byte[] buffer = new byte[1];
            int readCount = stream.Read(buffer, 0, 1);
            position = position + 1;
            if (readCount == 0)
                return '*';
            else
                return (char)buffer[0];
        }

        private byte ReadU1(FileStream stream, ref int position)
        {
            byte[] buffer = new byte[1];
            int readCount = stream.Read(buffer, 0, 1);
            position = position + 1;
            if (readCount == 0)
                return 0;
            else
                return buffer[0];
        }

        private byte ReadByte(FileStream stream, ref int position)
        {
            byte[] buffer = new byte[1];
            int readCount = stream.Read(buffer, 0, 1);
            position = position + 1;
            if (readCount == 0)
                return 0;
            else
                return buffer[0];
        }

        /// <summary>
        /// The multi-byte readers advance position by the full field width, whatever the read
        /// returned. Only a read of zero bytes gives the fallback value.
        /// </summary>
        private ushort ReadUInt16(FileStream stream, ref int position)
        {
            byte[] buffer = new byte[2];
            int readCount = stream.Read(buffer, 0, 2);
            // BitConverter uses the machine's byte order, so reversing first reads the opposite
            // order. On a little-endian machine, bytes 01 02 give 513 as read and 258 when
            // reversed.
            if (reverseByteOrder)
                Array.Reverse(buffer);
            position = position + 2;
            if (readCount == 0)
                return 0;
            else
                return BitConverter.ToUInt16(buffer, 0);
        }

        private uint ReadUInt32(FileStream stream, ref int position)
        {
            byte[] buffer = new byte[4];
            int readCount = stream.Read(buffer, 0, 4);
            if (reverseByteOrder)
                Array.Reverse(buffer);
            position = position + 4;
            if (readCount == 0)
                return 0;
            else
                return BitConverter.ToUInt32(buffer, 0);
        }

        private sbyte ReadSByte(FileStream stream, ref int position)
        {
            byte[] buffer = new byte[1];
            int readCount = stream.Read(buffer, 0, 1);
            position = position + 1;
            if (readCount == 0)
                return 0;
            else
                return (sbyte)buffer[0];
        }

        private short ReadInt16(FileStream stream, ref int position)
        {
            byte[] buffer = new byte[2];
            int readCount = stream.Read(buffer, 0, 2);
            if (reverseByteOrder)
                Array.Reverse(buffer);
            position = position + 2;
            if (readCount == 0)
                return 0;
            else
                return BitConverter.ToInt16(buffer, 0);
        }

        private int ReadInt32(FileStream stream, ref int position)
        {
            byte[] buffer = new byte[4];
            int readCount = stream.Read(buffer, 0, 4);
            if (reverseByteOrder)
                Array.Reverse(buffer);
            position = position + 4;
            if (readCount == 0)
                return 0;
            else
                return BitConverter.ToInt32(buffer, 0);
        }

        /// <summary>
        /// At end of stream the floating-point readers return -1, which a caller cannot tell apart
        /// from a stored -1.
        /// </summary>
        private float ReadSingle(FileStream stream, ref int position)
        {
            byte[] buffer = new byte[4];
            int readCount = stream.Read(buffer, 0, 4);
            if (reverseByteOrder)
                Array.Reverse(buffer);
            position = position + 4;
            if (readCount == 0)
                return -1;
            else
                return Convert.ToSingle(BitConverter.ToSingle(buffer, 0));
        }

        private double ReadDouble(FileStream stream, ref int position)
        {
            byte[] buffer = new byte[8];
            int readCount = stream.Read(buffer, 0, 8);
            if (reverseByteOrder)
                Array.Reverse(buffer);
            position = position + 8;
            if (readCount == 0)
                return -1;
            else
                return BitConverter.ToDouble(buffer, 0);
        }

        /// <summary>
        /// Reads a one-byte length, then that many bytes decoded as ASCII, so a string can be at
        /// most 255 bytes long. If position has already reached UeiJkipqGt, it reads nothing and
        /// returns an empty string.
        /// </summary>
        private string ReadString(FileStream stream, ref int position)
        {
            if (position < UeiJkipqGt)
            {
                byte length = ReadByte(stream, ref position);
                byte[] buffer = new byte[length];
                // ReadBytes checks position again after the length byte. With UeiJkipqGt at 5 and
                // position at 4, the length byte moves position to 5, so no bytes follow and the
                // result is empty even when the length is not zero.
                buffer = ReadBytes(stream, length, ref position);
                return Encoding.ASCII.GetString(buffer);
            }
            else
                return "";
        }

        /// <summary>
        /// Consumes a length-prefixed string without decoding it and advances position by the
        /// length byte plus the stated length. Unlike ReadString, it does not check the offset
        /// again after the length byte.
        /// </summary>
        private void SkipString(FileStream stream, ref int position)
        {
            if (position < UeiJkipqGt)
            {
                byte length = ReadByte(stream, ref position);
                byte[] buffer = new byte[length];
                stream.Read(buffer, 0, length);
                position = position + length;
            }
        }

        /// <summary>
        /// Reads a string of fixed length with no length prefix. It returns empty once position has
        /// reached UeiJkipqGt.
        /// </summary>
        private string ReadFixedString(FileStream stream, int length, ref int position)
        {
            if (position < UeiJkipqGt)
            {
                char[] chars = new char[length];
                byte[] buffer = new byte[length];
                buffer = ReadBytes(stream, length, ref position);
                // Decoding uses Encoding.Default rather than ASCII, so bytes above 0x7F follow the
                // platform's default encoding.
                chars = Encoding.Default.GetChars(buffer);
                return new string(chars);
            }
            else
                return "";
        }

        /// <summary>
        /// Returns the raw bytes of a length-prefixed field without decoding. Position advances by
        /// 1 plus the stated length.
        /// </summary>
        private byte[] ReadByteString(FileStream stream, ref int position)
        {
            if (position < UeiJkipqGt)
            {
                byte length = ReadByte(stream, ref position);
                byte[] buffer = new byte[length];
                stream.Read(buffer, 0, length);
                position = position + length;
                return buffer;
            }
            else
                return new byte[0];
        }

        /// <summary>
        /// Reads exactly length bytes when position is still below UeiJkipqGt. Position moves by
        /// length even if the stream returns fewer bytes.
        /// </summary>
        private byte[] ReadBytes(FileStream stream, int length, ref int position)
        {
            if (position < UeiJkipqGt)
            {
                byte[] buffer;
                buffer = new byte[length];
                stream.Read(buffer, 0, length);
                position = position + length;
                return buffer;
            }
            else
                return new byte[0];
        }

        /// <summary>
        /// Needs at least three bytes left in the record, because position + 2 must be below
        /// UeiJkipqGt. Otherwise it reads nothing and returns an empty array.
        /// </summary>
        private byte[] ReadBitField(FileStream stream, ref int position)
        {
            if (position + 2 < UeiJkipqGt)
            {
                // The 2-byte prefix is a count of bits, rounded up to whole bytes: 10 bits give 2
                // bytes and 16 give 2. A count of 0 returns an empty array after the prefix has
                // been consumed.
                int byteCount = (int)Math.Ceiling(ReadUInt16(stream, ref position) / 8.0);
                byte[] buffer;
                buffer = new byte[0];
                buffer = new byte[byteCount];
                for (int i = 0; i < byteCount; i++)
                {
                    buffer[i] = ReadByte(stream, ref position);
                }
                return buffer;
            }
            else
                return new byte[0];
        }

        /// <summary>
        /// Uses the same bit-count prefix and rounding as ReadBitField, but reads the bytes in one
        /// call and discards them.
        /// </summary>
        private void SkipBitField(FileStream stream, ref int position)
        {
            if (position + 2 < UeiJkipqGt)
            {
                int byteCount = (int)Math.Ceiling(ReadUInt16(stream, ref position) / 8.0);
                byte[] buffer;
                buffer = new byte[0];
                buffer = new byte[byteCount];
                stream.Read(buffer, 0, byteCount);
                position = position + byteCount;
            }
        }

        /// <summary>
        /// Splits one byte into two: the first element keeps the low four bits and the second keeps
        /// the high four bits in place, without a shift. So 0xA7 gives 0x07 and 0xA0, and end of
        /// stream gives two zeros.
        /// </summary>
        private byte[] ReadNibbles(FileStream stream, ref int position)
        {
            byte[] buffer = new byte[1];
            int readCount = stream.Read(buffer, 0, 1);
            byte[] nibbles = new byte[2];
            nibbles[0] = buffer[0];
            nibbles[1] = buffer[0];
            nibbles[0] &= 0x0F;
            nibbles[1] &= 0xF0;
            position = position + 1;
            if (readCount == 0)
                return new byte[2];
            else
                return nibbles;
        }

        /// <summary>
        /// Reads the four header bytes of a record. A full header returns 2, the product of the
        /// three read counts, and 0 means one of the single-byte reads got nothing.
        /// </summary>
        private int ReadRecordHeader(FileStream stream)
        {
            byte[] buffer = new byte[2];
            int readCount = 1;
            readCount = stream.Read(buffer, 0, 2);
            if (reverseByteOrder)
                Array.Reverse(buffer);
            // At or past the end of the stream the count is forced to 1, so the two single-byte
            // reads are still tried and their zero counts then make the result 0.
            if (stream.Position >= stream.Length)
                readCount = 1;
            if (readCount != 0)
            {
                // The record length goes through reverseByteOrder like any other multi-byte value,
                // so a header read before ReadFileAttributes runs uses whatever byte order was set
                // at that time.
                UeiJkipqGt = BitConverter.ToUInt16(buffer, 0);
                if (UeiJkipqGt < 0)
                {
                    if (reverseByteOrder)
                    {
                        stream.Seek(0, SeekOrigin.Begin);
                        reverseByteOrder = !reverseByteOrder;
                        return ReadRecordHeader(stream);
                    }
                    else
                        return -1;
                }
                // Multiplying keeps the result at zero once any read returns no bytes. u0DJAMyqcS
                // restarts at 0 so that the field readers count offsets from the start of the new
                // record body.
                readCount = readCount * stream.Read(buffer, 0, 1);
                a7FJpEXgQR = buffer[0];
                readCount = readCount * stream.Read(buffer, 0, 1);
                PJ4JvV2ytR = buffer[0];
                u0DJAMyqcS = 0;
            }
            return readCount;
        }

        /// <summary>
        /// Reads the first two body bytes through u0DJAMyqcS, which ends at 2. The first byte
        /// selects the byte order that every later multi-byte read uses.
        /// </summary>
        private void ReadFileAttributes(FileStream stream)
        {
            u0DJAMyqcS = 0;
            byte cpuType;
            cpuType = ReadByte(stream, ref u0DJAMyqcS);
            // A value of 2 means no reversal and 1 means reversal. Any other value leaves
            // reverseByteOrder as it was.
            if (cpuType == 2)
                reverseByteOrder = false;
            else if (cpuType == 1)
                reverseByteOrder = true;
            byte version;
            version = ReadByte(stream, ref u0DJAMyqcS);
        }
    }
}
