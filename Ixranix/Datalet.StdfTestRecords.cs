/*
 * Parses binary per-part test records into the rows of CurrentResultTable, with one row buffer per
 * site number kept in RecordsByEntry. ReadHeaderRecord opens a part on a site: it allocates a new
 * id, fills the fixed columns and registers the site in EntryKeys. The numeric, flag and array
 * readers then write test values into that buffer, adding columns to CurrentTestInfoTable and
 * CurrentResultTable the first time a test key is seen. ReadResultRecord fills the bin and
 * coordinate columns, adds the row and removes the site from EntryKeys, so test records that
 * arrive after it are mostly ignored until the next header. ChannelMap maps test keys to column
 * indexes, ExponentByIndex holds the decimal exponent of each column, and every site buffer must
 * stay as long as the result table's column list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace Ixranix
{
	public partial class Datalet : Control
	{
		/// <summary>
		/// The stream has already moved past this record, so going back 4 + RecordLength bytes
		/// gives where it started. Both positions are set here only while they are still zero,
		/// which means each keeps the first header record seen. The lookup tables are built only on
		/// the first call that finds IsFilterEnabled set.
		/// </summary>
		private void ReadHeaderRecord(byte[] data)
		{
			if (IsFilterEnabled)
			{
				BuildLookupTables();
				IsFilterEnabled = false;
			}
			if (FirstRecordPosition == 0L)
			{
				FirstRecordPosition = CurrentStream.Position - 4L - RecordLength;
			}
			if (LastRecordPosition == 0L)
			{
				LastRecordPosition = CurrentStream.Position - 4L - RecordLength;
			}
			ErrorMessages.Clear();
			ErrorCount = 0;
			// ReadResultRecord decrements CurrentIndex, so during a result record it counts parts
			// still open. Example with two sites starting from -1: the headers give 0 and then 1.
			// The first result sees 1 and takes one error message; the second sees 0 and takes the
			// rest.
			if (CurrentIndex < 0)
				CurrentIndex = 0;
			else
				CurrentIndex++;
			// Clearing this on every header record means each site adds at most one row between
			// two header records.
			AddedKeys.Clear();
			int offset = 0;
			byte headNumber = PeekByte(data, offset++);
			byte siteNumber = PeekByte(data, offset++);
			uint partId;
			// Test records use BaseTestId as their default part id, so it must be advanced before
			// them.
			uint nextId = BaseTestId + 1u;
			BaseTestId = nextId;
			partId = nextId;
			// The value is reset to null so that the first failing test seen on this site can
			// record its test number for the bin matrices.
			BinSiteMap[siteNumber] = default(uint?);
			EntryCounts[siteNumber] = 0;
			// A fresh buffer is built only when no part is already open on this site, and it
			// starts from a new row's default values. Indexes 0–4, 6 and 7 are fixed columns. If a
			// header repeats before the result record, the existing buffer and its id are kept.
			if (!EntryKeys.ContainsKey(siteNumber))
			{
				if (!RecordsByEntry.ContainsKey(siteNumber))
				{
					RecordsByEntry.Add(siteNumber, new System.Collections.ArrayList(CurrentResultTable.NewRow().ItemArray));
				}
				else
				{
					RecordsByEntry[siteNumber] = new System.Collections.ArrayList(CurrentResultTable.NewRow().ItemArray);
				}
				EntryKeys.Add(siteNumber, partId);
				RecordsByEntry[siteNumber] [0] = partId;
				RecordsByEntry[siteNumber] [1] = LineNumber;
				RecordsByEntry[siteNumber] [2] = waferIndex;
				RecordsByEntry[siteNumber] [3] = lotId;
				RecordsByEntry[siteNumber] [4] = ChipLabel;
				RecordsByEntry[siteNumber] [6] = headNumber;
				RecordsByEntry[siteNumber] [7] = siteNumber;
			}
		}
		/// <summary>
		/// Reads head, site, part flags, test count, hard and soft bin, x and y, test time and the
		/// part id string, followed by an optional text and an optional byte block. Every field is
		/// read in order because each read moves the offset, even when the value is not used.
		/// </summary>
		private void ReadResultRecord(byte[] data)
		{
			int offset = 0;
			byte headNumber = PeekByte(data, offset++);
			byte siteNumber = PeekByte(data, offset++);
			byte partFlags = ReadByte(data, offset++);
			ushort testCount = ReadUInt16(data, offset);
			offset += 2;
			ushort hardBin = ReadUInt16(data, offset);
			offset += 2;
			ushort softBin = ReadUInt16(data, offset);
			offset += 2;
			short xCoord = ReadInt16(data, offset);
			offset += 2;
			short yCoord = ReadInt16(data, offset);
			offset += 2;
			uint testTime = ReadUInt32(data, offset);
			offset += 4;
			string partId = ReadString(data, offset);
			// Strings carry a one-byte length prefix, so the offset advances by 1 + the decoded
			// length.
			offset += 1 + partId.Length;
			string partText = "";
			byte[] partFix = null;
			if (offset < data.Length)
			{
				partText = ReadString(data, offset);
				offset += 1 + partText.Length;
				// Commas are swapped for semicolons so the stored text contains no commas.
				partText = partText.Replace(',', ';');
				if (offset < data.Length)
				{
					partFix = ReadBytes(data, offset);
					offset += 1 + partFix.Length;
				}
			}
			int failFlag = 0;
			char passFail = ' ';
			// Bit 3 (value 8) of the part flags marks a failed part. Example: site 1 fails first
			// at test 1200 with hard bin 5 and soft bin 17. Test 1200 is added to
			// matrix[key][5][17], and test 1200 maps to (5, 17) if it has no mapping yet.
			// PgmTestBinMatrix must contain CurrentFileKey whenever PgmBinTestMatrix does.
			if ((partFlags & 8) == 8)
			{
				failFlag = 1;
				passFail = 'F';
				if (PgmBinTestMatrix.ContainsKey(CurrentFileKey))
				{
					if (!PgmBinTestMatrix[CurrentFileKey].ContainsKey(hardBin))
					{
						PgmBinTestMatrix[CurrentFileKey][hardBin] = new Dictionary<ushort, List<uint>>();
					}
					if (!PgmBinTestMatrix[CurrentFileKey][hardBin].ContainsKey(softBin))
					{
						PgmBinTestMatrix[CurrentFileKey][hardBin][softBin] = new List<uint>();
					}
					if (BinSiteMap[siteNumber].HasValue && !PgmBinTestMatrix[CurrentFileKey][hardBin][softBin].Contains(BinSiteMap[siteNumber].Value))
					{
						PgmBinTestMatrix[CurrentFileKey][hardBin][softBin].Add(BinSiteMap[siteNumber].Value);
					}
					if (BinSiteMap[siteNumber].HasValue && !PgmTestBinMatrix[CurrentFileKey].ContainsKey(BinSiteMap[siteNumber].Value))
					{
						PgmTestBinMatrix[CurrentFileKey][BinSiteMap[siteNumber].Value] = new KeyValuePair<ushort, ushort>(hardBin, softBin);
					}
				}
			}
			else
			{
				failFlag = 0;
				passFail = 'P';
			}
			bool isWaferChange = false;
			// A part id containing "WaferChange" still has its columns filled, but no row is added
			// for it.
			if (partId.Contains("WaferChange"))
			{
				isWaferChange = true;
			}
			if (partId.Trim() != "")
			{
				// The class [A-z] covers ASCII 'A' through 'z', which includes the six symbols
				// between 'Z' and 'a'. Ids without a match, and blank ids, get the row count plus
				// one instead, for example 41 when 40 rows exist.
				if (System.Text.RegularExpressions.Regex.IsMatch(partId, @"[A-z]+"))
				{
					RecordsByEntry[siteNumber] [5] = partId;
				}
				else
				{
					RecordsByEntry[siteNumber] [5] = (CurrentResultTable.Rows.Count + 1);
				}
			}
			else
			{
				RecordsByEntry[siteNumber] [5] = (CurrentResultTable.Rows.Count + 1);
			}
			RecordsByEntry[siteNumber] [8] = xCoord;
			RecordsByEntry[siteNumber] [9] = yCoord;
			RecordsByEntry[siteNumber] [10] = hardBin;
			RecordsByEntry[siteNumber] [11] = softBin;
			RecordsByEntry[siteNumber] [12] = passFail;
			RecordsByEntry[siteNumber] [13] = testTime;
			RecordsByEntry[siteNumber] [14] = partText;
			if (!isWaferChange)
			{
				System.Data.DataRow row;
				// Each part takes the next error message. When CurrentIndex is 0, the last open
				// part also takes all remaining messages joined with commas, and CurrentIndex is
				// pushed below zero.
				if (ErrorCount < ErrorMessages.Count)
				{
					RecordsByEntry[siteNumber] [15] = ErrorMessages[ErrorCount++];
					if (CurrentIndex == 0 && ErrorCount < ErrorMessages.Count)
					{
						for (int messageIndex = ErrorCount; messageIndex < ErrorMessages.Count; messageIndex++)
						{
							RecordsByEntry[siteNumber] [15] += "," + ErrorMessages[messageIndex];
						}
						CurrentIndex = -1;
					}
				}
				row = CurrentResultTable.NewRow();
				// The buffer is copied into the row by position, so its length must equal the
				// table's column count. The column-adding code keeps them equal by appending
				// DBNull to every buffer.
				row.ItemArray = RecordsByEntry[siteNumber].ToArray();
				if (!AddedKeys.Contains(siteNumber))
				{
					CurrentResultTable.Rows.Add(row);
					AddedKeys.Add(siteNumber);
				}
			}
			// Removing the site from EntryKeys closes the part, and test records for this site are
			// skipped until the next header. For progress, 512 bytes read out of 2048 reports 25.
			CurrentIndex--;
			EntryKeys.Remove(siteNumber);
			LastPosition = CurrentStream.Position;
			ProgressPercentage = (int)(CurrentStream.Position * 100L / CurrentStream.Length);
			Form1.ReportProgress(ProgressPercentage);
		}
		/// <summary>
		/// Reads test number, head, site, test flags, parameter flags and a float result. After
		/// that come the test name, a second string and an optional block of scale, limit and unit
		/// fields.
		/// </summary>
		private void ReadNumericRecord(byte[] data)
		{
			int offset = 0;
			uint partId = BaseTestId;
			uint testNumber = ReadUInt32(data, offset);
			offset += 4;
			byte headNumber = PeekByte(data, offset++);
			byte siteNumber = PeekByte(data, offset++);
			byte testFlags = ReadByte(data, offset++);
			// Bit 7 (value 128) of the test flags marks a failing test. The first such test on a
			// site is stored in BinSiteMap and in column 16. This happens even when no part is
			// open on the site, but the site's buffer must already exist.
			if ((testFlags & 128) == 128)
			{
				if (!BinSiteMap[siteNumber].HasValue)
					BinSiteMap[siteNumber] = testNumber;
				if (RecordsByEntry[siteNumber] [16] == System.DBNull.Value)
				{
					RecordsByEntry[siteNumber] [16] = testNumber;
				}
			}
			if (EntryKeys.ContainsKey(siteNumber))
			{
				partId = (uint)EntryKeys[siteNumber];
				byte parmFlags = ReadByte(data, offset++);
				float result = ReadSingle(data, offset);
				offset += 4;
				object value = result;
				// The result is dropped when flag bit 2 or bit 1 (value 4 or 2) is set, or when
				// the float is NaN.
				if (!((testFlags & 4) != 4 && (testFlags & 2) != 2) || Single.IsNaN(result))
				{
					value = DBNull.Value;
				}
				string testKey = testNumber.ToString();
				string testName = "";
				// Starting at the current row count means "no column yet"; the check further down
				// tests for this value.
				int columnIndex = CurrentTestInfoTable.Rows.Count;
				// When tests are keyed by number and already known, the rest of the record is not
				// read.
				if (TK_Type == TestKeyType.TEST_NUM && ChannelMap.ContainsKey(testKey))
				{
					columnIndex = (int)ChannelMap[testKey];
				}
				else
				{
					testName = ReadString(data, offset);
					offset += 1 + testName.Length;
					// A fixed marker sequence, spaces and tabs are removed. With Flag_TrimTName
					// set, the name is cut at the first '<' or '>', so "VDD<1>" becomes "VDD".
					testName = testName.Trim().Replace("\x2 {::>}", "").Replace(" ", "").Replace("\t", "");
					if (Flag_TrimTName && !String.IsNullOrEmpty(testName))
					{
						int bracketIndex = testName.IndexOfAny(new char[] { '<', '>' });
						if (bracketIndex > -1)
						{
							testName = testName.Substring(0, bracketIndex).Trim();
						}
					}
					if (offset < data.Length)
					{
						string alarmId = ReadString(data, offset);
						offset += 1 + alarmId.Length;
					}
					if (TK_Type == TestKeyType.TEST_NAME)
					{
						testKey = testName;
					}
					if (ChannelMap.ContainsKey(testKey))
					{
						columnIndex = (int)ChannelMap[testKey];
					}
					else if (offset < data.Length)
					{
						// Reads option flags and the scale exponent. Next come two signed bytes
						// kept in DefaultLotValue and DefaultWaferValue and two floats kept in
						// DefaultSiteValue and DefaultPartValue. Option bit 6 (value 64) clears
						// the first byte and first float, and bit 7 (value 128) clears the second
						// pair. Infinite or NaN floats also become DBNull.
						byte optFlags = ReadByte(data, offset++);
						CurrentScale = ReadSByte(data, offset++);
						DefaultLotValue = ReadSByte(data, offset++);
						DefaultWaferValue = ReadSByte(data, offset++);
						DefaultSiteValue = ReadSingle(data, offset);
						offset += 4;
						DefaultPartValue = ReadSingle(data, offset);
						offset += 4;
						if ((optFlags & 64) == 64)
						{
							DefaultLotValue = System.DBNull.Value;
							DefaultSiteValue = System.DBNull.Value;
						}
						if (DefaultSiteValue != System.DBNull.Value && (float.IsInfinity((float)DefaultSiteValue) || Single.IsNaN((float)DefaultSiteValue)))
							DefaultSiteValue = System.DBNull.Value;
						if ((optFlags & 128) == 128)
						{
							DefaultWaferValue = System.DBNull.Value;
							DefaultPartValue = System.DBNull.Value;
						}
						if (DefaultPartValue != System.DBNull.Value && (float.IsInfinity((float)DefaultPartValue) || Single.IsNaN((float)DefaultPartValue)))
							DefaultPartValue = System.DBNull.Value;
						Unit = ReadString(data, offset);
						offset += 1 + Unit.Length;
						// The first exponent recorded for a column wins, and later records reuse
						// it. With scale 3, a stored 0.0025 becomes 2.5, and ApplyUnitPrefix
						// adjusts the unit string.
						if (!ExponentByIndex.ContainsKey(columnIndex))
						{
							ExponentByIndex.Add(columnIndex, CurrentScale);
						}
						else
						{
							CurrentScale = (sbyte)ExponentByIndex[columnIndex];
						}
						if (CurrentScale != 0)
						{
							Unit = ApplyUnitPrefix(Unit, CurrentScale);
							if (!(DefaultSiteValue == System.DBNull.Value))
								DefaultSiteValue = System.Convert.ToDouble(DefaultSiteValue) * System.Math.Pow(10, CurrentScale);
							if (!(DefaultPartValue == System.DBNull.Value))
								DefaultPartValue = System.Convert.ToDouble(DefaultPartValue) * System.Math.Pow(10, CurrentScale);
						}
						// A new test gets an info row of type 'P', a float result column named
						// "Value" plus its index, and a DBNull slot in every site buffer, so row
						// buffers stay aligned with the columns.
						if (!ChannelMap.Contains(testKey))
						{
							columnIndex = CurrentTestInfoTable.Rows.Count;
							CurrentTestInfoTable.Rows.Add(columnIndex, testNumber, testName, "", 'P', CurrentScale, DefaultLotValue, DefaultWaferValue, DefaultSiteValue, DefaultPartValue, Unit, null, null);
							CurrentResultTable.Columns.Add("Value" + columnIndex.ToString(), typeof(float));
							foreach (byte entry in RecordsByEntry.Keys)
							{
								RecordsByEntry[entry].Add(System.DBNull.Value);
							}
							ChannelMap.Add(testKey, columnIndex);
						}
					}
				}
				// Still equal to the row count only when no column was added above, for example
				// when the record lacked the option block. In that case a bare info row with null
				// scale, limits and unit is added.
				if (columnIndex == CurrentTestInfoTable.Rows.Count)
				{
					CurrentTestInfoTable.Rows.Add(columnIndex, testNumber, testName, "", 'P', null, null, null, null, null, null, null, null);
					CurrentResultTable.Columns.Add("Value" + columnIndex.ToString(), typeof(float));
					foreach (byte entry in RecordsByEntry.Keys)
					{
						RecordsByEntry[entry].Add(System.DBNull.Value);
					}
					ChannelMap.Add(testKey, columnIndex);
				}
				// The value is scaled by the column's stored exponent, or by 1 if none is stored.
				// DBNull results leave the slot untouched.
				if (columnIndex < CurrentTestInfoTable.Rows.Count)
				{
					CurrentScale = 0;
					if (ExponentByIndex.ContainsKey(columnIndex))
						CurrentScale = (sbyte)ExponentByIndex[columnIndex];
					if (!(value == System.DBNull.Value))
					{
						value = System.Convert.ToDouble(value) * System.Math.Pow(10, CurrentScale);
						RecordsByEntry[siteNumber] [ColumnOffset + columnIndex] = value;
					}
				}
			}
		}
		/// <summary>
		/// Records a pass/fail value per test: 1 when bit 7 (value 128) of the test flags is set,
		/// otherwise 0. After the flags come an optional fixed block of counts and addresses, then
		/// index arrays, a bit field and strings. Every field is read in order because each read
		/// moves the offset.
		/// </summary>
		private void ReadFlagRecord(byte[] data)
		{
			int offset = 0;
			uint partId = BaseTestId;
			uint testNumber = ReadUInt32(data, offset);
			offset += 4;
			byte headNumber = PeekByte(data, offset++);
			byte siteNumber = PeekByte(data, offset++);
			byte testFlags = ReadByte(data, offset++);
			float flagValue = 0f;
			if ((testFlags & 128) == 128)
			{
				flagValue = 1f;
				if (!BinSiteMap[siteNumber].HasValue)
					BinSiteMap[siteNumber] = testNumber;
				if (RecordsByEntry[siteNumber] [16] == System.DBNull.Value)
				{
					RecordsByEntry[siteNumber] [16] = testNumber;
				}
			}
			if (EntryKeys.ContainsKey(siteNumber))
			{
				partId = (uint)EntryKeys[siteNumber];
				string testKey = testNumber.ToString();
				int columnIndex = CurrentTestInfoTable.Rows.Count;
				if (offset < data.Length)
				{
					byte optFlags = ReadByte(data, offset++);
					uint cycleCount = ReadUInt32(data, offset);
					offset += 4;
					uint relativeAddress = ReadUInt32(data, offset);
					offset += 4;
					uint repeatCount = ReadUInt32(data, offset);
					offset += 4;
					uint failingPins = ReadUInt32(data, offset);
					offset += 4;
					int xFailAddress = ReadInt32(data, offset);
					offset += 4;
					int yFailAddress = ReadInt32(data, offset);
					offset += 4;
					short vectorOffset = ReadInt16(data, offset);
					offset += 2;
					ushort returnCount = ReadUInt16(data, offset);
					offset += 2;
					ushort programCount = ReadUInt16(data, offset);
					offset += 2;
					if (offset < data.Length)
					{
						// The return index array takes two bytes per entry and the return states
						// half a byte each; each step is taken only if it stays inside the record.
						if (returnCount > 0 && !(offset + returnCount > data.Length))
						{
							offset += returnCount * 2;
						}
						if (returnCount > 0 && !(offset + (returnCount + 1) / 2 > data.Length))
						{
							offset += (returnCount + 1) / 2;
						}
						if (programCount > 0 && !(offset + programCount > data.Length))
						{
							offset += programCount * 2;
						}
						if (programCount > 0 && !(offset + (programCount + 1) / 2 > data.Length))
						{
							offset += (programCount + 1) / 2;
						}
						// SkipBitFlags returns the offset just past the bit field, or leaves it
						// where it was when the field does not fit.
						if (offset < data.Length)
						{
							offset = SkipBitFlags(data, offset);
							string vectorName = "";
							string timeSetName = "";
							string opCode = "";
							string testText = "";
							if (offset < data.Length)
							{
								vectorName = ReadString(data, offset);
								offset += 1 + vectorName.Length;
								timeSetName = ReadString(data, offset);
								offset += 1 + timeSetName.Length;
								opCode = ReadString(data, offset);
								offset += 1 + opCode.Length;
								// For wafer-level chip ids, the vector name goes into column 15
								// when no filter is set or the name contains the filter text.
								if (ChipIdType == "Wafer_Level" && (string.IsNullOrEmpty(ChipID_DTR_Filter) || vectorName.Contains(ChipID_DTR_Filter)))
								{
									RecordsByEntry[siteNumber] [15] = vectorName;
								}
								// When tests are keyed by number and the key is known, the test
								// text is not read.
								if (TK_Type == TestKeyType.TEST_NUM && ChannelMap.ContainsKey(testKey))
								{
									columnIndex = (int)ChannelMap[testKey];
								}
								else if (offset < data.Length)
								{
									testText = ReadString(data, offset);
									offset += offset + testText.Length;
									testText = testText.Trim().Replace("\x2 {::>}", "");
									if (Flag_TrimTName && !String.IsNullOrEmpty(testText))
									{
										int bracketIndex = testText.IndexOfAny(new char[] { '<', '>' });
										if (bracketIndex > -1)
										{
											testText = testText.Substring(0, bracketIndex).Trim();
										}
									}
									if (TK_Type == TestKeyType.TEST_NAME)
									{
										testKey = testText;
									}
								}
							}
							// Unknown keys get an info row of type 'F' with null scale fields and
							// zeros in both limit slots. A DBNull slot is added to every site
							// buffer.
							if (!ChannelMap.ContainsKey(testKey))
							{
								columnIndex = CurrentTestInfoTable.Rows.Count;
								CurrentTestInfoTable.Rows.Add(columnIndex, testNumber, testText, "", 'F', System.DBNull.Value, System.DBNull.Value, System.DBNull.Value, 0, 0, System.DBNull.Value, null, null);
								CurrentResultTable.Columns.Add("Value" + columnIndex.ToString(), typeof(float));
								foreach (byte entry in RecordsByEntry.Keys)
								{
									RecordsByEntry[entry].Add(System.DBNull.Value);
								}
								ChannelMap.Add(testKey, columnIndex);
							}
							else
							{
								columnIndex = (int)ChannelMap[testKey];
							}
							RecordsByEntry[siteNumber] [ColumnOffset + columnIndex] = flagValue;
						}
					}
				}
				else
				{
					// The record ends right after the test flags, so a value is stored only when
					// tests are keyed by number and the column already exists.
					if (TK_Type == TestKeyType.TEST_NUM && ChannelMap.ContainsKey(testKey))
					{
						columnIndex = (int)ChannelMap[testKey];
						RecordsByEntry[siteNumber] [ColumnOffset + columnIndex] = flagValue;
					}
				}
			}
		}
		/// <summary>
		/// Reads a test that returns several results, usually one per pin. Test numbers above
		/// 4294967290, the top five uint values, may still create columns but never store values.
		/// </summary>
		private void ReadArrayRecord(byte[] data)
		{
			int offset = 0;
			uint partId = BaseTestId;
			uint testNumber = ReadUInt32(data, offset);
			offset += 4;
			bool isReservedNumber = false;
			if (testNumber > 4294967290u)
				isReservedNumber = true;
			byte headNumber = PeekByte(data, offset++);
			byte siteNumber = PeekByte(data, offset++);
			byte testFlags = ReadByte(data, offset++);
			if ((testFlags & 128) == 128)
			{
				if (!BinSiteMap[siteNumber].HasValue)
					BinSiteMap[siteNumber] = testNumber;
				if (RecordsByEntry[siteNumber] [16] == System.DBNull.Value)
				{
					RecordsByEntry[siteNumber] [16] = testNumber;
				}
			}
			if (EntryKeys.ContainsKey(siteNumber))
			{
				partId = (uint)EntryKeys[siteNumber];
				byte parmFlags = ReadByte(data, offset++);
				ushort returnCount = ReadUInt16(data, offset);
				offset += 2;
				ushort resultCount = ReadUInt16(data, offset);
				offset += 2;
				byte[] returnStates = new byte[returnCount];
				object[] values = new object[resultCount];
				float[] rawValues = new float[resultCount];
				// Return states are packed two per byte, so the index advances twice per byte. For
				// 3 states, 2 bytes are read: states 0 and 1 come from the first byte and state 2
				// from the second.
				for (int stateIndex = 0; stateIndex < returnCount && offset < data.Length; stateIndex++)
				{
					byte[] nibbles = SplitNibbles(data, offset++);
					returnStates[stateIndex] = nibbles[0];
					stateIndex++;
					if (stateIndex < returnCount)
					{
						returnStates[stateIndex] = nibbles[1];
					}
				}
				// Each result takes four bytes. Results past the end of the record and NaN results
				// become DBNull, and test flag bit 2 (value 4) clears every result.
				for (int resultIndex = 0; resultIndex < resultCount; resultIndex++)
				{
					if (offset + 4 > data.Length)
					{
						values[resultIndex] = DBNull.Value;
						continue;
					}
					rawValues[resultIndex] = ReadSingle(data, offset);
					offset += 4;
					if (Single.IsNaN(rawValues[resultIndex]))
						values[resultIndex] = DBNull.Value;
					else
						values[resultIndex] = rawValues[resultIndex];
				}
				if ((testFlags & 4) == 4)
				{
					for (int resultIndex = 0; resultIndex < resultCount; resultIndex++)
					{
						values[resultIndex] = System.DBNull.Value;
					}
				}
				byte optFlags = 0;
				sbyte scale = 0;
				object lowScale = null, highScale = null;
				object lowLimit = null, highLimit = null;
				string units = "";
				bool isNewTest = false;
				string testKey = testNumber.ToString();
				string testName = "";
				// The name and limits are read unless tests are keyed by number and this test
				// already has pin codes.
				if (TK_Type != TestKeyType.TEST_NUM || !ItemCodes.ContainsKey(testKey))
				{
					ushort[] pinBuffer = new ushort[returnCount];
					testName = ReadString(data, offset);
					offset += 1 + testName.Length;
					testName = testName.Trim().Replace("\x2 {::>}", "").Replace(" ", "");
					if (Flag_TrimTName && !String.IsNullOrEmpty(testName))
					{
						int bracketIndex = testName.IndexOfAny(new char[] { '<', '>' });
						if (bracketIndex > -1)
						{
							testName = testName.Substring(0, bracketIndex).Trim();
						}
					}
					if (TK_Type == TestKeyType.TEST_NAME)
					{
						testKey = testName;
					}
					string alarmId = ReadString(data, offset);
					offset += 1 + alarmId.Length;
					if (offset < data.Length)
					{
						// A known test skips the 20-byte limit block, which is 1+1+1+1+4+4+8
						// bytes, the same length an unknown test reads and skips.
						bool isKnownTest = ItemCodes.ContainsKey(testKey);
						if (!isKnownTest)
						{
							optFlags = ReadByte(data, offset++);
							scale = ReadSByte(data, offset++);
							lowScale = ReadSByte(data, offset++);
							highScale = ReadSByte(data, offset++);
							lowLimit = ReadSingle(data, offset);
							offset += 4;
							highLimit = ReadSingle(data, offset);
							offset += 4;
							offset += 8;
							if ((optFlags & 64) != 0)
							{
								lowLimit = System.DBNull.Value;
								lowScale = System.DBNull.Value;
							}
							if (lowLimit != System.DBNull.Value && (float.IsInfinity((float)lowLimit) || Single.IsNaN((float)lowLimit)))
								lowLimit = System.DBNull.Value;
							if ((optFlags & 128) != 0)
							{
								highLimit = System.DBNull.Value;
								highScale = System.DBNull.Value;
							}
							if (highLimit != System.DBNull.Value && (float.IsInfinity((float)highLimit) || Single.IsNaN((float)highLimit)))
								highLimit = System.DBNull.Value;
							isNewTest = true;
						}
						else
						{
							offset += 20;
						}
						// Reading stops at the end of the record, and unread pin indexes stay 0.
						ushort[] pinIndexes = new ushort[returnCount];
						if (offset < data.Length)
						{
							for (int pinIndex = 0; pinIndex < returnCount && offset + 2 <= data.Length; pinIndex++)
							{
								pinIndexes[pinIndex] = ReadUInt16(data, offset);
								offset += 2;
							}
						}
						if (!ItemCodes.ContainsKey(testKey))
						{
							ItemCodes[testKey] = new List<ushort>();
							ItemNames[testKey] = new List<string>();
						}
						// The code list is rebuilt whenever it is shorter than the return count. A
						// name is added only for codes found in NameByCode, so ItemNames can be
						// shorter than ItemCodes.
						if (ItemCodes[testKey].Count < returnCount)
						{
							ItemCodes[testKey].Clear();
							ItemNames[testKey].Clear();
							for (int pinIndex = 0; pinIndex < returnCount; pinIndex++)
							{
								ItemCodes[testKey].Add(pinIndexes[pinIndex]);
								if (NameByCode.ContainsKey(pinIndexes[pinIndex]))
								{
									ItemNames[testKey].Add(NameByCode[pinIndexes[pinIndex]].ToString());
								}
							}
							isNewTest = true;
						}
						if (!isKnownTest)
						{
							units = ReadString(data, offset);
							offset += 1 + units.Length;
						}
					}
				}
				// Column keys are the test number or name, plus "_" and an item name or the result
				// index. Test 500 with names A and B and three results gives "500_A", "500_B" and
				// "500_2". New keys get an info row of type 'M'.
				if (isNewTest)
				{
					for (int resultIndex = 0; resultIndex < resultCount; resultIndex++)
					{
						string columnKey = testNumber.ToString();
						if (TK_Type == TestKeyType.TEST_NAME)
						{
							columnKey = testName;
						}
						if (ItemNames[testKey].Count > 0)
							columnKey += "_" + (resultIndex < ItemNames[testKey].Count ? ItemNames[testKey][resultIndex] : resultIndex.ToString());
						int columnIndex = CurrentTestInfoTable.Rows.Count;
						if (ChannelMap.ContainsKey(columnKey))
						{
							columnIndex = (int)ChannelMap[columnKey];
						}
						else
						{
							ChannelMap.Add(columnKey, columnIndex);
							if (!ExponentByIndex.ContainsKey(columnIndex))
							{
								ExponentByIndex.Add(columnIndex, scale);
							}
							else
							{
								// Here scale takes the stored exponent and keeps that value for
								// the remaining results of this record.
								scale = (sbyte)ExponentByIndex[columnIndex];
							}
							object scaledLowLimit = lowLimit;
							object scaledHighLimit = highLimit;
							string scaledUnits = units;
							if (scale != 0)
							{
								scaledUnits = ApplyUnitPrefix(units, scale);
								if (!(lowLimit == System.DBNull.Value))
									scaledLowLimit = System.Convert.ToDouble(lowLimit) * System.Math.Pow(10, scale);
								if (!(highLimit == System.DBNull.Value))
									scaledHighLimit = System.Convert.ToDouble(highLimit) * System.Math.Pow(10, scale);
							}
							string displayName = testName;
							if (ItemNames[testKey].Count > 0)
								displayName += "_" + (resultIndex < ItemNames[testKey].Count ? ItemNames[testKey][resultIndex] : resultIndex.ToString());
							CurrentTestInfoTable.Rows.Add(columnIndex, testNumber, displayName, "", 'M', scale, lowScale, highScale, scaledLowLimit, scaledHighLimit, scaledUnits, null, null);
							CurrentResultTable.Columns.Add("Value" + columnIndex.ToString(), typeof(float));
							foreach (byte entry in RecordsByEntry.Keys)
							{
								RecordsByEntry[entry].Add(System.DBNull.Value);
							}
						}
					}
				}
				// Values are written only into columns whose key, built the same way as above, is
				// already mapped. Keys with no mapping are skipped.
				if (!isReservedNumber && ItemNames.ContainsKey(testKey))
				{
					if (resultCount > 0)
					{
						for (int resultIndex = 0; resultIndex < resultCount; resultIndex++)
						{
							scale = 0;
							string columnKey = testNumber.ToString();
							if (TK_Type == TestKeyType.TEST_NAME)
							{
								columnKey = testName;
							}
							if (ItemNames[testKey].Count > 0)
							{
								if (resultIndex < ItemNames[testKey].Count)
									columnKey += "_" + ItemNames[testKey][resultIndex];
								else
									columnKey += "_" + resultIndex.ToString();
							}
							if (ChannelMap.ContainsKey(columnKey))
							{
								int columnIndex = (int)ChannelMap[columnKey];
								if (ExponentByIndex.ContainsKey(columnIndex))
									scale = (sbyte)ExponentByIndex[columnIndex];
								if (values[resultIndex] == System.DBNull.Value)
								{
									RecordsByEntry[siteNumber] [ColumnOffset + columnIndex] = System.DBNull.Value;
								}
								else
									RecordsByEntry[siteNumber] [ColumnOffset + columnIndex] = (float)values[resultIndex] * System.Math.Pow(10, scale);
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// When reverseByteOrder is set, the bytes are reversed in the caller's array itself,
		/// before BitConverter reads them. Reading the same field twice would flip it back, so each
		/// field must be read exactly once; the same holds for the other multi-byte readers below.
		/// </summary>
		private ushort ReadUInt16(byte[] data, int offset)
		{
			if (reverseByteOrder)
				System.Array.Reverse(data, offset, 2);
			return System.BitConverter.ToUInt16(data, offset);
		}
		private char ReadChar(byte[] data, int offset)
		{
			return (char)data[offset];
		}
		private byte ReadByte(byte[] data, int offset)
		{
			return data[offset];
		}
		private byte PeekByte(byte[] data, int offset)
		{
			return data[offset];
		}
		private uint ReadUInt32(byte[] data, int offset)
		{
			if (reverseByteOrder)
				System.Array.Reverse(data, offset, 4);
			return System.BitConverter.ToUInt32(data, offset);
		}
		private sbyte ReadSByte(byte[] data, int offset)
		{
			return (sbyte)data[offset];
		}
		private short ReadInt16(byte[] data, int offset)
		{
			if (reverseByteOrder)
				System.Array.Reverse(data, offset, 2);
			return System.BitConverter.ToInt16(data, offset);
		}
		private int ReadInt32(byte[] data, int offset)
		{
			if (reverseByteOrder)
				System.Array.Reverse(data, offset, 4);
			return System.BitConverter.ToInt32(data, offset);
		}
		private float ReadSingle(byte[] data, int offset)
		{
			if (reverseByteOrder)
				System.Array.Reverse(data, offset, 4);
			return System.BitConverter.ToSingle(data, offset);
		}
		private double ReadDouble(byte[] data, int offset)
		{
			if (reverseByteOrder)
				System.Array.Reverse(data, offset, 8);
			return System.BitConverter.ToDouble(data, offset);
		}
		/// <summary>
		/// The first byte gives the length, followed by that many ASCII bytes. The result is ""
		/// when the offset is past the end, the length is zero, or the string would run past the
		/// end.
		/// </summary>
		private string ReadString(byte[] data, int offset)
		{
			if (offset < data.Length)
			{
				byte length = ReadByte(data, offset++);
				if (length > 0 && !(offset + length > data.Length))
				{
					byte[] buffer = new byte[length];
					System.Array.Copy(data, offset, buffer, 0, length);
					return System.Text.Encoding.ASCII.GetString(buffer);
				}
				else
					return "";
			}
			else
				return "";
		}
		/// <summary>
		/// A one-byte length is followed by the data. An empty array is returned when the data
		/// would run past the end.
		/// </summary>
		private byte[] ReadBytes(byte[] data, int offset)
		{
			byte length = PeekByte(data, offset++);
			if (offset + length > data.Length)
				return new byte[0];
			byte[] buffer = new byte[length];
			System.Array.Copy(data, offset, buffer, 0, length);
			return buffer;
		}
		private byte[] ReadBlock(byte[] data, int offset, int length)
		{
			byte[] buffer = new byte[length];
			System.Array.Copy(data, offset, buffer, 0, length);
			return buffer;
		}
		/// <summary>
		/// Reads a 16-bit bit count and skips ceil(count/8) bytes, so 10 bits use 2 bytes and the
		/// returned offset is 4 past the start. When the bytes do not fit, only the count is
		/// skipped. When fewer than 2 bytes remain, the offset is returned unchanged.
		/// </summary>
		private int SkipBitFlags(byte[] data, int offset)
		{
			if (!(offset + 2 > data.Length))
			{
				ushort bitCount = ReadUInt16(data, offset);
				offset += 2;
				byte current = 0;
				byte mask = 1;
				int byteCount = (int)System.Math.Ceiling(bitCount / 8.0);
				if (!(byteCount + offset > data.Length))
				{
					System.Collections.BitArray bits = new System.Collections.BitArray(bitCount);
					for (int bitIndex = 0; bitIndex < bitCount; bitIndex++)
					{
						if (bitIndex % 8 == 0)
						{
							current = ReadByte(data, offset++);
							mask = 1;
						}
						else
						{
							mask <<= 1;
						}
						bits[bitIndex] = (current & mask) > 0;
					}
				}
			}
			return offset;
		}
		/// <summary>
		/// The low nibble is returned as 0–15. The high nibble is masked but not shifted, so it
		/// keeps multiples of 16.
		/// </summary>
		private byte[] SplitNibbles(byte[] data, int offset)
		{
			byte[] nibbles = new byte[2];
			nibbles[0] = data[offset];
			nibbles[1] = data[offset];
			nibbles[0] &= 15;
			nibbles[1] &= 240;
			return nibbles;
		}
	}
}
