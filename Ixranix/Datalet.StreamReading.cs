/*
 * Reads a binary record stream field by field and builds the DataTable shapes and lookup maps the
 * control fills from it. PreCheck inspects the first two bytes to set reverseByteOrder and then
 * rewinds. ReadFileHeader then loads each record's length, type and subtype, and resets
 * BytesConsumed. The Read and Skip helpers advance a caller-held byte counter that is compared
 * against RecordLength, and SkipRemainder uses that count to move to the next record. The Build
 * methods set loaded flags, and each Clear method checks and resets its own flag, so a flag must
 * stay true only while its table is live.
 */
using System;
using System.Data;

using System.IO;
namespace Ixranix
{
	/// <summary>
	/// Semiconductor testing data manipulating component
	/// </summary>
	public partial class Datalet: System.Windows.Forms.Control
    {		
        /// <summary>
        /// Creates an empty result table under the given name. The primary key on "ID" makes
        /// DataTable reject a second row with the same ID. Sets ResultDataLoaded, the flag
        /// ClearResultData checks before emptying and disposing ResultDataTables.
        /// </summary>
        private DataTable BuildNamedTable(string tableName){
			DataTable table=new DataTable(tableName);
			table.Columns.Add("ID", System.Type.GetType("System.UInt32"));
			table.Columns.Add("LOT_SITE_ID", System.Type.GetType("System.Int32"));			
			table.Columns.Add("WAFER_ID", System.Type.GetType("System.Int32"));
			table.Columns.Add("LOT_ID", System.Type.GetType("System.String"));
			table.Columns.Add("Low Spec", System.Type.GetType("System.String"));
			table.Columns.Add("Mean", System.Type.GetType("System.String"));
			table.Columns.Add("Channel Index", System.Type.GetType("System.Byte"));
			table.Columns.Add("SITE_NUM", System.Type.GetType("System.Byte"));
			table.Columns.Add("X_COORD", System.Type.GetType("System.Int16"));
			table.Columns.Add("Y_COORD", System.Type.GetType("System.Int16"));
			table.Columns.Add("HARD_BIN", System.Type.GetType("System.UInt16"));
			table.Columns.Add("SOFT_BIN", System.Type.GetType("System.UInt16"));
			table.Columns.Add("PART_FLG", System.Type.GetType("System.Char"));
			table.Columns.Add("S_Dev", System.Type.GetType("System.Double"));
			table.Columns.Add("Test Name", System.Type.GetType("System.String"));
			table.Columns.Add("Unit", System.Type.GetType("System.String"));
			table.Columns.Add("Median", System.Type.GetType("System.Double"));
            // Column 3 is "LOT_ID".
            table.Columns[3].AllowDBNull = true;
            // The key must be set after the columns exist, because it looks "ID" up by name.
            table.PrimaryKey=new DataColumn[] {table.Columns["ID"]};
            ResultDataLoaded = true;
            return table;
        }

		/// <summary>
		/// Builds the unnamed wafer configuration schema and sets WaferConfigLoaded, which
		/// ClearWaferConfig uses to decide whether WaferConfigTable needs emptying.
		/// </summary>
		private DataTable BuildWaferConfigTable(){
			DataTable table=new DataTable();
			table.Columns.Add("ID", System.Type.GetType("System.Boolean"));
			table.Columns.Add("TestingProcedures", System.Type.GetType("System.Boolean"));
			table.Columns.Add("PinNO", System.Type.GetType("System.Boolean"));
			table.Columns.Add("WAFER_SIZE", System.Type.GetType("System.Single"));
			table.Columns.Add("DIE_HEIGHT", System.Type.GetType("System.Single"));
			table.Columns.Add("DIE_WIDTH", System.Type.GetType("System.Single"));
			table.Columns.Add("WAFER_UNITS", System.Type.GetType("System.Byte"));
			table.Columns.Add("WaferOrientation", System.Type.GetType("System.Char"));
			table.Columns.Add("CENTER_X", System.Type.GetType("System.Int16"));
			table.Columns.Add("CENTER_Y", System.Type.GetType("System.Int16"));
			table.Columns.Add("POS_X", System.Type.GetType("System.Char"));
			table.Columns.Add("POS_Y", System.Type.GetType("System.Char"));
			WaferConfigLoaded = true;
			return table;
		}

        /// <summary>
        /// Builds the channel summary schema. It sets no loaded flag. Its "Chan Index", "Pin
        /// Enable", "Chan Name" and "Logic Name" columns are the names BuildLookupTables reads from
        /// ChipInfoTable rows.
        /// </summary>
        private DataTable BuildSummaryTable(){
            DataTable table=new DataTable();
			table.Columns.Add("Chan Index", System.Type.GetType("System.UInt16"));
			table.Columns.Add("Chan Type", System.Type.GetType("System.UInt16"));
			table.Columns.Add("Pin Enable", System.Type.GetType("System.String"));
			table.Columns.Add("Chan Name", System.Type.GetType("System.String"));
			table.Columns.Add("Logic Name", System.Type.GetType("System.String"));
			table.Columns.Add("Channel Index", System.Type.GetType("System.Byte"));
			table.Columns.Add("Sub Site", System.Type.GetType("System.Byte"));
			return table;
        }
        #region Dispose Method
        /// <summary>
        /// Dispose Paramater Table for gabbage collection
        /// </summary>
        private void ClearLotInfo()
        {
            // The flag guard makes a second call a no-op, so clearing twice never touches a
            // disposed table.
            if (IsLoaded)
            {
                LotInfoTable.Rows.Clear();
                LotInfoTable.Dispose();
                IsLoaded = false;
            }
        }
        /// <summary>
        /// Dispose Paramater Table for gabbage collection
        /// </summary>
        private void ClearBinInfo()
        {
            if (BinInfoLoaded)
            {
                BinInfoTable.Rows.Clear();
                BinInfoTable.Dispose();
                BinInfoLoaded = false;
            }
        }
        /// <summary>
        /// Dispose Paramater Table for gabbage collection
        /// </summary>
        private void ClearPartInfo()
        {
            if (PartInfoLoaded)
            {
                PartInfoTable.Rows.Clear();
                PartInfoTable.Dispose();
                PartInfoLoaded = false;
            }
        }
        /// <summary>
        /// Dispose Paramater Table for gabbage collection
        /// </summary>
        private void ClearSiteInfo()
        {
            if (SiteInfoLoaded)
            {
                SiteInfoTable.Rows.Clear();
                SiteInfoTable.Dispose();
                SiteInfoLoaded = false;
            }
        }
        /// <summary>
        /// Dispose Paramater Table for gabbage collection
        /// </summary>
        private void ClearTestInfo()
        {
            if (TestInfoTablesLoaded)
            {
                // Every table in the set is emptied and disposed, and then the single flag for the
                // whole set is reset.
                foreach (DataTable aTable in TestInfoTables.Tables)
                {
                    aTable.Rows.Clear();
                    aTable.Dispose();
                }
                TestInfoTablesLoaded = false;
            }
        }
        /// <summary>
        /// Dispose Paramater Table for gabbage collection
        /// </summary>
        private void ClearPartCount()
        {
            if (PartCountLoaded)
            {
                PartCountTable.Rows.Clear();
                PartCountTable.Dispose();
                PartCountLoaded = false;
            }
        }
        /// <summary>
        /// Dispose Paramater Table for gabbage collection
        /// </summary>
        private void ClearTestCount() 
        {
            if (TestCountLoaded)
            {
                TestCountTable.Rows.Clear();
                TestCountTable.Dispose();
                TestCountLoaded = false;
            }
        }
        /// <summary>
        /// Dispose Paramater Table for gabbage collection
        /// </summary>
        private void ClearTestTables()
        {
            if (TestTablesLoaded)
            {
                foreach (DataTable aTable in TestTables.Tables)
                {
                    aTable.Rows.Clear();
                    aTable.Dispose();
                }
                TestTablesLoaded = false;
            }
        }
        /// <summary>
        /// Dispose Paramater Table for gabbage collection
        /// </summary>
        private void ClearHistoTables()
        {
            if (HistoTestsLoaded)
            {
                foreach (DataTable aTable in HistoTestsTables.Tables)
                {
                    aTable.Rows.Clear();
                    aTable.Dispose();
                }
                HistoTestsLoaded = false;
            }
        }
        /// <summary>
        /// Dispose Paramater Table for gabbage collection
        /// </summary>
        private void ClearWaferInfo() 
        {
            if (WaferInfoLoaded)
            {
                WaferInfoTable.Rows.Clear();
                WaferInfoTable.Dispose();
                WaferInfoLoaded = false;
            }
        }
        /// <summary>
        /// Dispose Paramater Table for gabbage collection
        /// </summary>
        private void ClearResultData()
        {
            // Uses the flag that BuildNamedTable sets, so this only runs after a named result
            // table has been built.
            if (ResultDataLoaded)
            {
                foreach (DataTable aTable in ResultDataTables.Tables)
                {
                    aTable.Rows.Clear();
                    aTable.Dispose();
                }
                ResultDataLoaded = false;
            }
        }
        /// <summary>
        /// Dispose Paramater Table for gabbage collection
        /// </summary>
        private void ClearWaferConfig()
        {
            if (WaferConfigLoaded)
            {
                WaferConfigTable.Rows.Clear();
                WaferConfigTable.Dispose();
                WaferConfigLoaded = false;
            }
        }
        #endregion
        #region string Build Helper
        /// <summary>
        /// Sources longer than Num are cut to their first Num characters. Point chooses right (0),
        /// left (1) or alternating (2) placement of each added piece, and counter drives the
        /// alternation.
        /// </summary>
        private string PadString(string Source, int Num, byte Point)
        {
            //0..Right 1..Left 2..Mid
            if (Source.Length > Num)
                Source = Source.Substring(0, Num);
            else
            {
                // counter only advances in mode 2, where even counts append and odd counts
                // prepend.
                int counter = 0;
                for (int l = Source.Length; l < Num; l++)
                    if (Point == 0)
                        Source += "";
                    else if (Point == 1)
                        Source = "" + Source;

                    else if (Point == 2)
                    {
                        if (counter % 2 == 0)
                            Source += "";
                        else
                            Source = "" + Source;
                        counter++;
                    }
            }

            return Source;
        }
        /// <summary>
        /// Splits a name of the form "A&lt;B&gt;C" on the angle brackets into { "A", "B", "C" }. A
        /// name without '&lt;' becomes { name, "", name }, so callers can always index three parts.
        /// </summary>
        private string[] SplitNameParts(string strkind)
        {
            char[] Parser = { '<', '>' };
            string[] strTemp = strkind.Split(Parser);
            if (strkind.IndexOf("<")<0)
            {
                strTemp = new string[3] { strkind, "" , strkind};
            }           
            // IndexOf > 0 only matches a label that appears after the first character of the
            // upper-cased PartLabel.
            if (PartLabel.ToUpper().IndexOf("SJE1200") > 0 || PartLabel.ToUpper().IndexOf("ASL1000") > 0)
            {
                Parser = new char[] { ':' };
                string[] returnstr = new string[3];
                // Example: "P1:CH-1" splits on ':' into { "P1", "CH-1" } and is returned as {
                // "CH-1", "", "P1" }. Without a "-1" past the first character, only element 0 is
                // set and elements 1 and 2 stay null.
                if (strkind.IndexOf("-1")>0)
                {
                    strTemp=strkind.Split(Parser);
                    returnstr[0] = strTemp[1];
                    returnstr[1] = "";
                    returnstr[2] = strTemp[0];
                }else
                    returnstr[0] = strkind;
                strTemp = returnstr;
            }
            return strTemp;
        }
        /// <summary>
        /// Adds Sec seconds to the base moment parsed from the constant, so 3600 gives one hour
        /// after that base. DateTime.Parse reads the constant under the current culture.
        /// </summary>
        private DateTime ConvertFromStdfTime(uint Sec)
        {
            DateTime StartTime = DateTime.Parse("1970/1/1 08:00:00");
            return StartTime.AddSeconds(Sec);//Arthmetic 
        }
        /// <summary>
        /// Inverse of ConvertFromStdfTime: whole seconds elapsed since the same base, truncated by
        /// the cast to UInt32.
        /// </summary>
        private UInt32 ConvertToStdfTime(DateTime tt)
        {
            DateTime StartTime = DateTime.Parse("1970/1/1 08:00:00");
            return (UInt32)(tt - StartTime).TotalSeconds;
        }
        /// <summary>
        /// Prefixes a unit string by its power-of-ten scale: for example, ("A", 3) gives "mA" and
        /// ("Hz", -6) gives "MHz". Any scale not listed returns the string without a prefix.
        /// </summary>
        private string ApplyUnitPrefix(string OutStr, sbyte type)
        {
            string resultstr = "";
            switch (type)
            {
                case 3://m
                    resultstr = "m" + OutStr;
                    break;
                case 6:
                    resultstr = "u" + OutStr;
                    break;
                case 9:
                    resultstr = "n" + OutStr;
                    break;
                case 12:
                    resultstr = "p" + OutStr;
                    break;
                case 15:
                    resultstr = "f" + OutStr;
                    break;
                case -3:
                    resultstr = "k" + OutStr;
                    break;
                case -6:
                    resultstr = "M" + OutStr;
                    break;
                case -9:
                    resultstr = "G" + OutStr;
                    break;
                case -12:
                    resultstr = "T" + OutStr;
                    break;
                default:
                    resultstr = OutStr;
                    break;
            }

            return resultstr;
        }
        #endregion
        /// <summary>
        /// Fills NameByCode and PatternMap from ChipInfoTable, keyed by channel index. Only the
        /// first row for an index is used, and later duplicates are ignored. The unboxing cast
        /// needs "Chan Index" to hold UInt16 values.
        /// </summary>
        private void BuildLookupTables()
        {
            // When not writing, SequenceNumber is forced to 3, so the logic name is used.
            if (!IsWriting)
                SequenceNumber = 3;
            foreach (DataRow row in ChipInfoTable.Rows)
            {
                UInt16 chanIndex = (UInt16)row["Chan Index"];
                string Result_PinNO = row["Pin Enable"].ToString();
                string Chan_name_PinNO = row["Chan Name"].ToString();
                string logic_name_PinNO = row["Logic Name"].ToString();
                
                if (!NameByCode.ContainsKey(chanIndex))
                {
                    // SequenceNumber picks the display name: 1 uses "Pin Enable", 2 uses "Chan
                    // Name", and any other value uses "Logic Name". PatternMap gets the logic name
                    // in every case.
                    if (SequenceNumber == 1)
                        NameByCode.Add(chanIndex, Result_PinNO);
                    else if (SequenceNumber == 2)
                        NameByCode.Add(chanIndex, Chan_name_PinNO);
                    else
                        NameByCode.Add(chanIndex, logic_name_PinNO);
                    PatternMap.Add(chanIndex, logic_name_PinNO);
                }
            }
        }
        /// <summary>
        /// Reads and discards a whole record body, and sets BytesConsumed to RecordLength so later
        /// accounting treats the record as fully consumed. If fewer than RecordLength bytes remain,
        /// nothing is read and BytesConsumed is left as it was.
        /// </summary>
        private void ReadRecordPayload(FileStream FS) 
        {
            if (!(RecordLength > FS.Length - FS.Position))
            {
                FS.Read(new Byte[RecordLength], 0, RecordLength);
                BytesConsumed = RecordLength;
            }
        }
        /// <summary>
        /// pTY is the number of body bytes already consumed. Example: with RecordLength 10, pTY 6
        /// discards the remaining 4 bytes, and pTY 12 seeks 2 bytes back to the record's end. Any
        /// exception from the stream is swallowed.
        /// </summary>
        private void SkipRemainder(int pTY) 
        {
            try
            {
                int dd = RecordLength - pTY;
                if (dd > 0)
                    CurrentStream.Read(new Byte[RecordLength - pTY], 0, RecordLength - pTY);//Skip Other Datas
                else if (dd < 0)
                    CurrentStream.Seek(dd, SeekOrigin.Current);
            }
            catch (Exception) { }
        }

        #region Read Character
        /// <summary>
        /// Each reader below adds the field's nominal width to nint2 even when fewer bytes arrive.
        /// That keeps the counter in step with RecordLength for SkipRemainder. A read that returns
        /// zero bytes yields a fallback value: '*' here, 0 or -1 in the others.
        /// </summary>
        private char  ReadChar(FileStream FS, ref int nint2){ //Read Char Data
			byte[] Output=new byte[1];
			int offset=FS.Read(Output, 0, 1);
			nint2=nint2+1;
			if (offset == 0) return '*';
			return (char)Output[0];
		}
        private byte ReadByte(FileStream FS, ref int nint2){ //Read Byte Data
			byte[] Output=new byte[1];
			int offset=FS.Read(Output, 0, 1);
			nint2=nint2+1;
            if (offset == 0) return 0;
            return Output[0];
		}
        /// <summary>
        /// Same behaviour as ReadByte. The length-prefixed readers call this one.
        /// </summary>
        private byte ReadOctet(FileStream FS, ref int nint2)
        { //Read Byte Data
            byte[] Output = new byte[1];
            int offset = FS.Read(Output, 0, 1);
            nint2 = nint2 + 1;
            if (offset == 0) return 0;
            return Output[0];
        }
        /// <summary>
        /// When reverseByteOrder is set, the bytes are flipped before BitConverter, which uses the
        /// machine's own order. A short read of one byte still converts, with the missing byte left
        /// as zero.
        /// </summary>
        private UInt16 ReadUInt16(FileStream FS, ref int nint2){ //Read Unsigned Int Data
			byte[] Output=new byte[2];
			int offset=FS.Read(Output, 0, 2);
			if (reverseByteOrder) Array.Reverse(Output);
			nint2=nint2+2;
			if (offset == 0) return 0;
			return BitConverter.ToUInt16(Output, 0);
		}
        private UInt32 ReadUInt32(FileStream FS, ref int nint2)
        { //Read Long Unsigned Int Data
            byte[] Output = new byte[4];
            int offset = FS.Read(Output, 0, 4);
            if (reverseByteOrder) Array.Reverse(Output);
            nint2 = nint2 + 4;
            if (offset == 0) return 0;
            return BitConverter.ToUInt32(Output, 0);
        }
        private SByte ReadSByte(FileStream FS, ref int nint2){ //Read Signed Byte Data
			byte[] Output=new byte[1];
			int offset=FS.Read(Output, 0, 1);
			nint2=nint2+1;
            if (offset == 0) return 0;
            return (SByte)Output[0];
		}
        private Int16 ReadInt16(FileStream FS, ref int nint2){ //Read Int Data
			byte[] Output=new byte[2];
			int offset=FS.Read(Output, 0, 2);
			if (reverseByteOrder) Array.Reverse(Output);
			nint2=nint2+2;
			if (offset == 0) return 0;
			return BitConverter.ToInt16(Output,0);
		}
        private int ReadInt32(FileStream FS, ref int nint2)
        { //Read Long Int Data
            byte[] Output = new byte[4];
            int offset = FS.Read(Output, 0, 4);
            if (reverseByteOrder) Array.Reverse(Output);
            nint2 = nint2 + 4;
            if (offset == 0) return 0;
            return BitConverter.ToInt32(Output, 0);
        }
        /// <summary>
        /// A read that returns zero bytes gives -1, which cannot be told apart from a stored -1.
        /// </summary>
        private float ReadFloat(FileStream FS, ref int nint2)
        { //Read Float Data
            byte[] Output = new byte[4];
            int offset = FS.Read(Output, 0, 4);
            if (reverseByteOrder) Array.Reverse(Output);
            nint2 = nint2 + 4;
            if (offset == 0) return -1f;
            return (float)BitConverter.ToSingle(Output, 0);
        }
        private double ReadDouble(FileStream FS, ref int nint2)
        { //Read Double Data
            byte[] Output = new byte[8];
            int offset = FS.Read(Output, 0, 8);
            if (reverseByteOrder) Array.Reverse(Output);
            nint2 = nint2 + 8;
            if (offset == 0) return -1f;
            return BitConverter.ToDouble(Output, 0);
        }
        /// <summary>
        /// Reads a one-byte length and then that many bytes as ASCII, so a length of 3 followed by
        /// "ABC" adds 4 to nint2. Returns "" without reading once nint2 has reached RecordLength.
        /// </summary>
        private string ReadCountedString(FileStream FS, ref int nint2) 
        {
            if (nint2<RecordLength)
            {
                byte len = ReadOctet(FS, ref nint2);
                byte[] Output = new byte[len];
                Output=ReadBytes(FS, len, ref nint2);                        
                return System.Text.Encoding.ASCII.GetString(Output);
            }else return "";
        }//Read String
		/// <summary>
		/// Consumes a length-prefixed string without decoding it, keeping nint2 in step. It does
		/// nothing once the record end is reached.
		/// </summary>
		private void SkipCountedString(FileStream FS, ref int nint2){
            if (nint2 < RecordLength)
            {
                byte len = ReadOctet(FS, ref nint2);
                byte[] Output = new byte[len];
                FS.Read(Output, 0, len);
                nint2 = nint2 + len;
            }
		}
		
		/// <summary>
		/// Reads olen bytes with no length prefix and decodes them with Encoding.Default, which
		/// depends on the platform.
		/// </summary>
		private string ReadFixedString(FileStream FS, Int32 olen, ref int nint2)
		{
            if (nint2 < RecordLength)
            {
                char[] NN = new char[olen];
                Byte[] YY = new Byte[olen];
                YY=ReadBytes(FS, olen, ref nint2);
                NN=System.Text.Encoding.Default.GetChars(YY);
                return new string(NN);
            }else return "";
		}//Read String Fixed Length
		
        /// <summary>
        /// Returns the raw bytes of a length-prefixed field, or an empty array past the record end.
        /// In that case nint2 is left unchanged.
        /// </summary>
        private byte[] ReadCountedBytes(FileStream FS, ref int nint2){ //Read Length are Assigned String
            if(nint2<RecordLength){
                byte len = ReadOctet(FS, ref nint2);
			    byte[] Output=new byte[len];
			    FS.Read(Output,0,len);
			    nint2=nint2+len;
			    return Output;
            }else
                return new byte[0];
		}
        /// <summary>
        /// Guarded like the other readers: past the record end it returns an empty array and does
        /// not move the stream.
        /// </summary>
        private byte[] ReadBytes(FileStream FS, int len_Output, ref int nint2)
        {
            if(nint2<RecordLength){
                byte[] Output = new byte[len_Output];
                FS.Read(Output, 0, len_Output);
                nint2 = nint2 + len_Output;
                return Output;
            }else return new byte[0];
        }
		/// <summary>
		/// The UInt16 prefix counts bits, not bytes, so Num 10 reads Ceiling(10/8.0) = 2 bytes. The
		/// guard requires more than the two prefix bytes to remain in the record.
		/// </summary>
		private byte[] ReadBitArray(FileStream FS, ref int nint2){
            if (nint2 + 2 < RecordLength)
            {
                ushort Num = ReadUInt16(FS, ref nint2);
                int i = (int)Math.Ceiling(Num / 8.0);
                byte[] Output = new byte[0];
                Output = new byte[i];
                for (int j = 0; j < i; j++)
                {
                    Output[j] = ReadOctet(FS, ref nint2);
                }
                return Output;
            }else return new byte[0];
		}//Read Length are Defined
		/// <summary>
		/// Mirrors ReadBitArray but discards the bytes, still adding their count to nint2.
		/// </summary>
		private void SkipBitArray(FileStream FS, ref int nint2){
            if (nint2 + 2 < RecordLength)
            {
                ushort Num = ReadUInt16(FS, ref nint2);
                int i = (int)Math.Ceiling(Num / 8.0);
                byte[] Output = new byte[0];
                Output = new byte[i];
                FS.Read(Output, 0, i);
                nint2 = nint2 + i;
            }
		}//SKip Defined Data

		/// <summary>
		/// Splits one byte into nibbles. Element 0 holds the low nibble, and element 1 keeps the
		/// high nibble in place without shifting it, so 0x5A gives { 0x0A, 0x50 }.
		/// </summary>
		private byte[] ReadNibbles(FileStream FS, ref int nint2){ //Only Read 2 digits
			byte[] Output1=new byte[1];
			int offset=FS.Read(Output1, 0, 1);
			byte[] Output =new byte[2];
			Output[0]=Output1[0];
			Output[1]=Output1[0];
			Output[0] &=0x0F;
			Output[1] &=0xF0;
			nint2 = nint2 + 1;
            if (offset == 0) return new byte[2];
            return Output;
		}

        #endregion

        /// <summary>
		/// Check ATDF or STDF
		/// </summary>
		public void PreCheck(FileStream fs)
		{
			// reverseByteOrder is cleared first so the first value is read in machine order.
			BytesConsumed=0;
            reverseByteOrder = false;
            ushort? headerValue = ReadUInt16(fs, ref BytesConsumed);
            // On a little-endian machine, bytes 02 00 read as 2 and 00 02 read as 512. Any other
            // value is rejected.
            if (headerValue != 2 && headerValue != 512)
            {
                throw new FormatException("Attributed Data Format, Not Semi-Wafer Test Format.");				
			}
            // 512 means the stream's byte order is the opposite of the machine's, so every later
            // multi-byte read must reverse its bytes.
            if (headerValue != 2)
            {
                reverseByteOrder = !reverseByteOrder;
            }
            RecordLength = 2;
            recordType = ReadOctet(fs, ref BytesConsumed);
            recordSubType = ReadOctet(fs, ref BytesConsumed);
            // Rewinds so the first record is read again through ReadFileHeader.
            fs.Seek(0, SeekOrigin.Begin);
        }
        /// <summary>
        /// Reads one record header into RecordLength, recordType and recordSubType, and resets
        /// BytesConsumed so body reads count from zero. Returns 0 at end of stream.
        /// </summary>
        private int ReadFileHeader(FileStream fs)
        {
            byte[] head = new byte[2];
            int offset = 1;
            offset = fs.Read(head, 0, 2);
            if (reverseByteOrder) Array.Reverse(head);
            if (offset != 0)
            {
                RecordLength = BitConverter.ToUInt16(head, 0);

                // If this branch is taken while bytes are being reversed, the method rewinds,
                // flips the order and reads the header again. Otherwise it returns -1.
                if (RecordLength < 0)
                {
                    if (reverseByteOrder)
                    {
                        fs.Seek(0, SeekOrigin.Begin);
                        reverseByteOrder = !reverseByteOrder;
                        return ReadFileHeader(fs);
                    }
                    else
                        return -1;/*File Unavailable*/
                }

                // The byte counts are multiplied together, so a complete header returns 2*1*1 = 2.
                // A missing type or subtype byte makes the result 0.
                offset *= fs.Read(head, 0, 1);
                recordType = head[0];

                offset *= fs.Read(head, 0, 1);
                recordSubType = head[0];
                BytesConsumed = 0;
            }
            return offset;
        }
        /// <summary>
        /// A flag byte of 2 clears reverseByteOrder and 1 sets it. Any other value leaves it
        /// unchanged. The next byte is read only to advance BytesConsumed past it.
        /// </summary>
        private void ReadByteOrderFlag(FileStream fs)
        {
            BytesConsumed = 0;
            byte bf = ReadOctet(fs, ref BytesConsumed);
            if (bf == 2) reverseByteOrder = false;
            else if (bf == 1) reverseByteOrder = true;

            byte os = ReadOctet(fs, ref BytesConsumed);
        }
    }
}
