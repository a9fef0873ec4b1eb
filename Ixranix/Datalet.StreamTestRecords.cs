/*
 * Parses four kinds of binary test records from an open file stream into per-site row buffers, a
 * result table and a test-info table. The three per-test readers key each test by number or by
 * name. Each new key gets the next test-info row index and an "N"+index result column, and every
 * site buffer gets one more DBNull slot. Results then go into the site buffer at ColumnOffset plus
 * that index, scaled by a stored power of ten. ReadTestRow closes a site: it fills the part
 * fields, appends the buffer as a row once per site and removes the site from EntryKeys, after
 * which per-test records for that site store nothing. Each reader resets BytesConsumed, reads
 * optional tails only while it is below RecordLength, and ends by passing the count to
 * SkipRemainder.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Ixranix
{
	public partial class Datalet : Control
	{
		/// <summary>
		/// Reads one part-result record, fills the fixed columns of that site's buffer and commits
		/// the buffer as a result row. The read order follows the record layout, since each read
		/// advances both the stream and BytesConsumed.
		/// </summary>
		private void ReadTestRow(FileStream fileIn)
		{
			// Reset so the BytesConsumed < RecordLength checks below measure only this record.
			this.BytesConsumed = 0;
			byte sHeadNum = this.ReadOctet(fileIn, ref this.BytesConsumed);
			byte sSiteNum = this.ReadOctet(fileIn, ref this.BytesConsumed);
			byte sPartFlag = this.ReadByte(fileIn, ref this.BytesConsumed);
			ushort numTest = this.ReadUInt16(fileIn, ref this.BytesConsumed);
			ushort hbin = this.ReadUInt16(fileIn, ref this.BytesConsumed);
			ushort sbin = this.ReadUInt16(fileIn, ref this.BytesConsumed);
			short X = this.ReadInt16(fileIn, ref this.BytesConsumed);
			short Y = this.ReadInt16(fileIn, ref this.BytesConsumed);
			uint TestTime = this.ReadUInt32(fileIn, ref this.BytesConsumed);
			string partID = this.ReadCountedString(fileIn, ref this.BytesConsumed);
			string partTXTDATA = "";
			byte[] partFixInfo = null;
			// The text and fix-info fields are optional and are read only when the record is
			// longer than the fixed part plus the part ID. Commas in the text are swapped for
			// semicolons, so the stored value holds none.
			if (this.BytesConsumed < this.RecordLength)
			{
				partTXTDATA = this.ReadCountedString(fileIn, ref this.BytesConsumed);
				partTXTDATA = partTXTDATA.Replace(',', ';');
				partFixInfo = this.ReadCountedBytes(fileIn, ref this.BytesConsumed);
			}
			char hardFunBin = ' ';
			// Bit 8 of the part flag gives bin letter 'F'; otherwise it is 'P'. For 'F' parts the
			// matrices change only when the current file already has an entry in PgmBinTestMatrix.
			if ((sPartFlag & 8) == 8)
			{
				hardFunBin = 'F';
				if (this.PgmBinTestMatrix.ContainsKey(this.CurrentFileKey))
				{
					if (!this.PgmBinTestMatrix[this.CurrentFileKey].ContainsKey(hbin))
					{
						this.PgmBinTestMatrix[this.CurrentFileKey][hbin] = new Dictionary<ushort, List<uint>>();
					}
					if (!this.PgmBinTestMatrix[this.CurrentFileKey][hbin].ContainsKey(sbin))
					{
						this.PgmBinTestMatrix[this.CurrentFileKey][hbin][sbin] = new List<uint>();
					}
					// BinSiteMap holds the first test number seen with data-flag bit 128 for this
					// site; if there is none, neither matrix changes. A test number is added once
					// per hard/soft bin pair, e.g. site 2 with test 1005 in bins 3/17 adds 1005 to
					// list [3][17] only if it is absent.
					if (this.BinSiteMap[sSiteNum].HasValue && !this.PgmBinTestMatrix[this.CurrentFileKey][hbin][sbin].Contains(this.BinSiteMap[sSiteNum].Value))
					{
						this.PgmBinTestMatrix[this.CurrentFileKey][hbin][sbin].Add(this.BinSiteMap[sSiteNum].Value);
					}
					// Only the first bin pair seen for a test number is kept; later parts with the
					// same test number leave it unchanged.
					if (this.BinSiteMap[sSiteNum].HasValue && !this.PgmTestBinMatrix[this.CurrentFileKey].ContainsKey(this.BinSiteMap[sSiteNum].Value))
					{
						this.PgmTestBinMatrix[this.CurrentFileKey][this.BinSiteMap[sSiteNum].Value] = new KeyValuePair<ushort, ushort>(hbin, sbin);
					}
				}
			}
			else
			{
				hardFunBin = 'P';
			}
			bool isMPR = false;
			// A part ID containing "MPR" still fills the buffer, but no row is added and no error
			// message is consumed.
			if (partID.Contains("MPR"))
			{
				isMPR = true;
			}
			// Column 5 gets the part ID only when it is non-blank and matches the pattern;
			// otherwise it is the next row number, e.g. 41 when the table already holds 40 rows.
			if (partID.Trim() != "")
			{
				if (Regex.IsMatch(partID, "LX ?[0-9]+"))
				{
					this.RecordsByEntry[sSiteNum][5] = partID;
				}
				else
				{
					this.RecordsByEntry[sSiteNum][5] = this.CurrentResultTable.Rows.Count + 1;
				}
			}
			else
			{
				this.RecordsByEntry[sSiteNum][5] = this.CurrentResultTable.Rows.Count + 1;
			}
			// Columns 8 to 14 take the coordinates, hard and soft bin, bin letter, test time and
			// part text.
			this.RecordsByEntry[sSiteNum][8] = X;
			this.RecordsByEntry[sSiteNum][9] = Y;
			this.RecordsByEntry[sSiteNum][10] = hbin;
			this.RecordsByEntry[sSiteNum][11] = sbin;
			this.RecordsByEntry[sSiteNum][12] = hardFunBin;
			this.RecordsByEntry[sSiteNum][13] = TestTime;
			this.RecordsByEntry[sSiteNum][14] = partTXTDATA;
			if (!isMPR)
			{
				// Error messages are handed out one per committed part, with ErrorCount pointing
				// to the next unused one. When CurrentIndex is 0, the remaining ones are joined on
				// as well: with three messages and ErrorCount 0, column 15 becomes "m0,m1,m2".
				// CurrentIndex is then set to -1, which the decrement below turns into -2.
				if (this.ErrorCount < this.ErrorMessages.Count)
				{
					this.RecordsByEntry[sSiteNum][15] = this.ErrorMessages[this.ErrorCount++];
					if (this.CurrentIndex == 0 && this.ErrorCount < this.ErrorMessages.Count)
					{
						for (int i = this.ErrorCount; i < this.ErrorMessages.Count; i++)
						{
							this.RecordsByEntry[sSiteNum][15] = this.RecordsByEntry[sSiteNum][15]?.ToString() + "," + this.ErrorMessages[i];
						}
						this.CurrentIndex = -1;
					}
				}
				// The row is built from the whole site buffer in order, so buffer slots line up
				// with result columns because readers add a column and a slot together.
				DataRow dataRow2 = this.CurrentResultTable.NewRow();
				dataRow2.ItemArray = this.RecordsByEntry[sSiteNum].ToArray();
				// AddedKeys lets each site add at most one row; a later part on a site already
				// listed fills the buffer but adds nothing.
				if (!this.AddedKeys.Contains(sSiteNum))
				{
					this.CurrentResultTable.Rows.Add(dataRow2);
					this.AddedKeys.Add(sSiteNum);
				}
			}
			// Removing the site from EntryKeys stops the per-test readers from storing further
			// results for it.
			this.CurrentIndex--;
			this.EntryKeys.Remove(sSiteNum);
			this.SkipRemainder(this.BytesConsumed);
			this.LastPosition = fileIn.Position;
			// Progress is the percentage of the file read, e.g. position 250 of 1000 bytes gives
			// 25.
			this.ProgressPercentage = (int)(fileIn.Position * 100L / fileIn.Length);
			Form1.ReportProgress(this.ProgressPercentage);
		}

		/// <summary>
		/// Reads one multi-result test record for one site, with optional limits, scale, units and
		/// per-result codes that are parsed only the first time a test key is seen. Each result
		/// gets its own column, keyed by the test key plus a per-result suffix.
		/// </summary>
		private void ReadLimitsRecord(FileStream fileIn)
		{
			uint num = this.BaseTestId;
			this.BytesConsumed = 0;
			uint trueTestNum = this.ReadUInt32(fileIn, ref this.BytesConsumed);
			bool isOverFlowRes = false;
			// Test numbers above 4294967290, within five of the largest uint, still create
			// columns, but their results are not stored in the site buffer.
			if (trueTestNum > 4294967290u)
			{
				isOverFlowRes = true;
			}
			byte hsiteNum = this.ReadOctet(fileIn, ref this.BytesConsumed);
			byte ssiteNum = this.ReadOctet(fileIn, ref this.BytesConsumed);
			byte hDataByte = this.ReadByte(fileIn, ref this.BytesConsumed);
			// Bit 128 of the data flag keeps the first such test number per site in BinSiteMap and
			// column 16; later ones don't overwrite it.
			if ((hDataByte & 128) == 128)
			{
				if (!this.BinSiteMap[ssiteNum].HasValue)
				{
					this.BinSiteMap[ssiteNum] = new uint?(trueTestNum);
				}
				if (this.RecordsByEntry[ssiteNum][16] == DBNull.Value)
				{
					this.RecordsByEntry[ssiteNum][16] = trueTestNum;
				}
			}
			// For a site not in EntryKeys, only the header is read and nothing is stored.
			if (this.EntryKeys.ContainsKey(ssiteNum))
			{
				num = (uint)this.EntryKeys[ssiteNum];
				byte testFlag = this.ReadByte(fileIn, ref this.BytesConsumed);
				ushort psrNum = this.ReadUInt16(fileIn, ref this.BytesConsumed);
				ushort numRes = this.ReadUInt16(fileIn, ref this.BytesConsumed);
				byte[] psrBins = new byte[psrNum];
				// ReadNibbles yields two values per call, so the index advances twice per pass.
				// With psrNum 3 there are two calls, and the second call's upper value is dropped.
				for (int i = 0; i < psrNum; i++)
				{
					byte[] temp = this.ReadNibbles(fileIn, ref this.BytesConsumed);
					psrBins[i] = temp[0];
					i++;
					if (i < psrNum)
					{
						psrBins[i] = temp[1];
					}
				}
				object[] resArray = new object[numRes];
				float[] resFloatArray = new float[numRes];
				for (int i = 0; i < numRes; i++)
				{
					resFloatArray[i] = this.ReadFloat(fileIn, ref this.BytesConsumed);
					// NaN results become DBNull, and bit 4 of the data flag turns every result
					// into DBNull. resFloatArray keeps the raw values and later only sets the loop
					// count.
					if (float.IsNaN(resFloatArray[i]))
					{
						resArray[i] = DBNull.Value;
					}
					else
					{
						resArray[i] = resFloatArray[i];
					}
				}
				if ((hDataByte & 4) == 4)
				{
					for (int i = 0; i < numRes; i++)
					{
						resArray[i] = DBNull.Value;
					}
				}
				ushort[] psrNums = new ushort[psrNum];
				// The name is trimmed, then "<\0" pairs and any other nul characters are removed.
				string testName = this.ReadCountedString(fileIn, ref this.BytesConsumed).Trim().Replace("<\0", "").Replace("\0", "");
				// With Flag_TrimTName the name is cut before the first '<' or '>', e.g. "VDD <hi>"
				// becomes "VDD".
				if (this.Flag_TrimTName && !string.IsNullOrEmpty(testName))
				{
					int idx = testName.IndexOfAny(new char[]
					{
						'<',
						'>'
					});
					if (idx > -1)
					{
						testName = testName.Substring(0, idx).Trim();
					}
				}
				// TestKey is the test number as text unless TK_Type is TEST_NAME; then tests with
				// the same name share codes, scales and columns.
				string TestKey = trueTestNum.ToString();
				if (this.TK_Type == TestKeyType.TEST_NAME)
				{
					TestKey = testName;
				}
				string testLow = this.ReadCountedString(fileIn, ref this.BytesConsumed);
				bool _haveLimit = false;
				byte hardFlag = 0;
				sbyte resScale = 0;
				object hlimit = null;
				object llimit = null;
				object objectValue = null;
				object objectValue2 = null;
				float hLimitF = 0f;
				float lLimitF = 0f;
				string hLimitS = "";
				string lLimitS = "";
				string units = "";
				string CondDesc = "";
				object objectValue3 = null;
				object objectValue4 = null;
				// For a key already in ItemCodes the limit block is not parsed again. The 20
				// skipped bytes equal its fixed part: four one-byte fields plus four four-byte
				// floats.
				if (this.BytesConsumed < this.RecordLength)
				{
					bool exi = this.ItemCodes.ContainsKey(TestKey);
					if (!exi)
					{
						hardFlag = this.ReadByte(fileIn, ref this.BytesConsumed);
						resScale = this.ReadSByte(fileIn, ref this.BytesConsumed);
						objectValue = this.ReadSByte(fileIn, ref this.BytesConsumed);
						objectValue2 = this.ReadSByte(fileIn, ref this.BytesConsumed);
						hlimit = this.ReadFloat(fileIn, ref this.BytesConsumed);
						llimit = this.ReadFloat(fileIn, ref this.BytesConsumed);
						hLimitF = this.ReadFloat(fileIn, ref this.BytesConsumed);
						lLimitF = this.ReadFloat(fileIn, ref this.BytesConsumed);
						// Bit 64 of hardFlag drops the high limit and objectValue, bit 128 drops
						// the low limit and objectValue2; infinite or NaN limits are also stored
						// as DBNull.
						if ((hardFlag & 64) != 0)
						{
							hlimit = DBNull.Value;
							objectValue = DBNull.Value;
						}
						bool dv = hlimit != DBNull.Value && (float.IsInfinity((float)hlimit) || float.IsNaN((float)hlimit));
						if (dv)
						{
							hlimit = DBNull.Value;
						}
						if ((hardFlag & 128) != 0)
						{
							llimit = DBNull.Value;
							objectValue2 = DBNull.Value;
						}
						bool dv2 = llimit != DBNull.Value && (float.IsInfinity((float)llimit) || float.IsNaN((float)llimit));
						if (dv2)
						{
							llimit = DBNull.Value;
						}
						_haveLimit = true;
					}
					else
					{
						byte[] tmp = new byte[20];
						fileIn.Read(tmp, 0, 20);
						this.BytesConsumed += 20;
					}
					psrNums = new ushort[psrNum];
					// The codes are read only if bytes remain; otherwise psrNums stays all zero.
					if (this.BytesConsumed < this.RecordLength)
					{
						for (int i = 0; i < psrNum; i++)
						{
							psrNums[i] = this.ReadUInt16(fileIn, ref this.BytesConsumed);
						}
					}
					if (!this.ItemCodes.ContainsKey(TestKey))
					{
						this.ItemCodes[TestKey] = new List<ushort>();
						this.ItemNames[TestKey] = new List<string>();
					}
					// The stored code list is replaced whenever this record carries more codes, so
					// the longest list seen is kept. ItemNames gets names only for codes found in
					// NameByCode, so it can be shorter than ItemCodes.
					if (this.ItemCodes[TestKey].Count < psrNum)
					{
						this.ItemCodes[TestKey].Clear();
						this.ItemNames[TestKey].Clear();
						for (int i = 0; i < psrNum; i++)
						{
							this.ItemCodes[TestKey].Add(psrNums[i]);
							if (this.NameByCode.ContainsKey(psrNums[i]))
							{
								this.ItemNames[TestKey].Add(this.NameByCode[psrNums[i]].ToString());
							}
						}
						// Setting _haveLimit here sends a known key with a longer code list
						// through column creation below.
						_haveLimit = true;
					}
					// The trailing strings and two floats come only with a fresh limit block; bits
					// 4 and 8 of hardFlag each mark one float as absent.
					if (!exi)
					{
						units = this.ReadCountedString(fileIn, ref this.BytesConsumed);
						lLimitS = this.ReadCountedString(fileIn, ref this.BytesConsumed);
						hLimitS = this.ReadCountedString(fileIn, ref this.BytesConsumed);
						CondDesc = this.ReadCountedString(fileIn, ref this.BytesConsumed);
						string nullableV = this.ReadCountedString(fileIn, ref this.BytesConsumed);
						objectValue4 = DBNull.Value;
						if ((hardFlag & 4) == 0)
						{
							objectValue4 = this.ReadFloat(fileIn, ref this.BytesConsumed);
						}
						objectValue3 = DBNull.Value;
						if ((hardFlag & 8) == 0)
						{
							objectValue3 = this.ReadFloat(fileIn, ref this.BytesConsumed);
						}
					}
				}
				// Each result's key is TestKey plus "-" and a code name while names last, then "-"
				// and the index. For example, test 1200 with names A and B and three results gives
				// 1200-A, 1200-B and 1200-2. With no names every result keys to TestKey alone.
				if (_haveLimit)
				{
					for (int i = 0; i < numRes; i++)
					{
						string psrIndex = trueTestNum.ToString();
						if (this.TK_Type == TestKeyType.TEST_NAME)
						{
							psrIndex = testName;
						}
						if (this.ItemNames[TestKey].Count > 0)
						{
							if (i < this.ItemNames[TestKey].Count)
							{
								psrIndex = psrIndex + "-" + this.ItemNames[TestKey][i];
							}
							else
							{
								psrIndex = (psrIndex + "-" + i.ToString());
							}
						}
						// A new key takes the current test-info row count as its index, so the
						// index equals the row position it is added at.
						int npatIdx = this.CurrentTestInfoTable.Rows.Count;
						if (this.ChannelMap.ContainsKey(psrIndex))
						{
							npatIdx = (int)this.ChannelMap[psrIndex];
						}
						else
						{
							this.ChannelMap.Add(psrIndex, npatIdx);
							// The first scale stored for an index wins; a later record reuses it
							// instead of its own.
							if (!this.ExponentByIndex.ContainsKey(npatIdx))
							{
								this.ExponentByIndex.Add(npatIdx, resScale);
							}
							else
							{
								resScale = (sbyte)this.ExponentByIndex[npatIdx];
							}
							object _hLimit = hlimit;
							object _lLimit = llimit;
							string _units = units;
							// Limits are multiplied by 10 to the scale and the unit gets a prefix,
							// e.g. scale 3 and a high limit of 0.002 give 2.
							if (resScale != 0)
							{
								_units = this.ApplyUnitPrefix(units, resScale);
								if (hlimit != DBNull.Value)
								{
									_hLimit = Convert.ToDouble(hlimit) * Math.Pow(10.0, resScale);
								}
								if (llimit != DBNull.Value)
								{
									_lLimit = Convert.ToDouble(llimit) * Math.Pow(10.0, resScale);
								}
							}
							string parameterSite = testName;
							if (this.ItemNames[TestKey].Count > 0)
							{
								if (i < this.ItemNames[TestKey].Count)
								{
									parameterSite = parameterSite + "-" + this.ItemNames[TestKey][i];
								}
								else
								{
									parameterSite = parameterSite + "-" + i.ToString();
								}
							}
							this.CurrentTestInfoTable.Rows.Add(new object[]
							{
								npatIdx,
								trueTestNum,
								parameterSite,
								"",
								'M',
								resScale,
								objectValue,
								objectValue2,
								_hLimit,
								_lLimit,
								_units,
								null,
								null
							});
							// Each site buffer grows by a DBNull slot so that the buffers keep one
							// slot per result column.
							this.CurrentResultTable.Columns.Add("N" + npatIdx.ToString(), Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777295)));
							foreach (byte key in this.RecordsByEntry.Keys)
							{
								this.RecordsByEntry[key].Add(DBNull.Value);
							}
						}
					}
				}
				// Results are stored only for keys already in ItemNames, which needs a limit block
				// read for this key in this or an earlier record.
				if (!isOverFlowRes && this.ItemNames.ContainsKey(TestKey))
				{
					if (resFloatArray.Length > 0)
					{
						for (int i = 0; i < resFloatArray.Length; i++)
						{
							// The scale is reset for each result, so a column with no stored scale
							// gets the raw value; 2.5 with scale -3 is stored as 0.0025.
							resScale = 0;
							string psrIndex2 = trueTestNum.ToString();
							if (this.TK_Type == TestKeyType.TEST_NAME)
							{
								psrIndex2 = testName;
							}
							if (this.ItemNames[TestKey].Count > 0)
							{
								if (i < this.ItemNames[TestKey].Count)
								{
									psrIndex2 = psrIndex2 + "-" + this.ItemNames[TestKey][i];
								}
								else
								{
									psrIndex2 = psrIndex2 + "-" + i.ToString();
								}
							}
							if (this.ChannelMap.ContainsKey(psrIndex2))
							{
								int patIndx = (int)this.ChannelMap[psrIndex2];
								if (this.ExponentByIndex.ContainsKey(patIndx))
								{
									resScale = (sbyte)this.ExponentByIndex[patIndx];
								}
								if (resArray[i] == DBNull.Value)
								{
									this.RecordsByEntry[ssiteNum][this.ColumnOffset + patIndx] = DBNull.Value;
								}
								else
								{
									this.RecordsByEntry[ssiteNum][this.ColumnOffset + patIndx] = (float)resArray[i] * Math.Pow(10.0, resScale);
								}
							}
						}
					}
				}
			}
			// Reached also for sites not in EntryKeys, with only the header counted.
			this.SkipRemainder(this.BytesConsumed);
		}

		/// <summary>
		/// Reads one single-result test record. The result is stored in the site's column for the
		/// test key, creating the test-info row and column the first time the key appears.
		/// </summary>
		private void ReadPointRecord(FileStream fileIn)
		{
			uint num = this.BaseTestId;
			this.BytesConsumed = 0;
			uint trueTestNum = this.ReadUInt32(fileIn, ref this.BytesConsumed);
			byte hsiteNum = this.ReadOctet(fileIn, ref this.BytesConsumed);
			byte ssiteNum = this.ReadOctet(fileIn, ref this.BytesConsumed);
			byte hDataByte = this.ReadByte(fileIn, ref this.BytesConsumed);
			if ((hDataByte & 128) == 128)
			{
				if (!this.BinSiteMap[ssiteNum].HasValue)
				{
					this.BinSiteMap[ssiteNum] = new uint?(trueTestNum);
				}
				if (this.RecordsByEntry[ssiteNum][16] == DBNull.Value)
				{
					this.RecordsByEntry[ssiteNum][16] = trueTestNum;
				}
			}
			if (this.EntryKeys.ContainsKey(ssiteNum))
			{
				num = (uint)this.EntryKeys[ssiteNum];
				byte testFlag = this.ReadByte(fileIn, ref this.BytesConsumed);
				float res = this.ReadFloat(fileIn, ref this.BytesConsumed);
				object resVal = res;
				// The result is DBNull when bit 4 or bit 2 of the data flag is set, or when it is
				// NaN.
				if (!((hDataByte & 4) != 4 && (hDataByte & 2) != 2) || float.IsNaN(res))
				{
					resVal = DBNull.Value;
				}
				// Here tabs also become spaces, which the other readers don't do.
				string testName = this.ReadCountedString(fileIn, ref this.BytesConsumed).Trim().Replace("<\0", "").Replace("\0", "").Replace("\t", " ");
				if (this.Flag_TrimTName && !string.IsNullOrEmpty(testName))
				{
					int idx = testName.IndexOfAny(new char[]
					{
						'<',
						'>'
					});
					if (idx > -1)
					{
						testName = testName.Substring(0, idx).Trim();
					}
				}
				// The condition text is read only to move past it.
				if (this.BytesConsumed < this.RecordLength)
				{
					string condDesc = this.ReadCountedString(fileIn, ref this.BytesConsumed);
				}
				string TestKey = trueTestNum.ToString();
				if (this.TK_Type == TestKeyType.TEST_NAME)
				{
					TestKey = testName;
				}
				// A known key reuses its index. The limit block is parsed only for unknown keys
				// with bytes left; for known keys it stays unread.
				int npatIdx = this.CurrentTestInfoTable.Rows.Count;
				if (this.ChannelMap.ContainsKey(TestKey))
				{
					npatIdx = (int)this.ChannelMap[TestKey];
				}
				else if (this.BytesConsumed < this.RecordLength)
				{
					byte testFlag2 = this.ReadByte(fileIn, ref this.BytesConsumed);
					// These values live in fields rather than locals, keep their values into later
					// records, and are assigned only in this branch.
					this.CurrentScale = this.ReadSByte(fileIn, ref this.BytesConsumed);
					this.DefaultLotValue = this.ReadSByte(fileIn, ref this.BytesConsumed);
					this.DefaultWaferValue = this.ReadSByte(fileIn, ref this.BytesConsumed);
					this.DefaultSiteValue = this.ReadFloat(fileIn, ref this.BytesConsumed);
					this.DefaultPartValue = this.ReadFloat(fileIn, ref this.BytesConsumed);
					// Bit 64 clears DefaultLotValue and DefaultSiteValue, bit 128 clears
					// DefaultWaferValue and DefaultPartValue; infinite or NaN floats also become
					// DBNull.
					if ((testFlag2 & 64) == 64)
					{
						this.DefaultLotValue = DBNull.Value;
						this.DefaultSiteValue = DBNull.Value;
					}
					bool dv = this.DefaultSiteValue != DBNull.Value && (float.IsInfinity((float)this.DefaultSiteValue) || float.IsNaN((float)this.DefaultSiteValue));
					if (dv)
					{
						this.DefaultSiteValue = DBNull.Value;
					}
					if ((testFlag2 & 128) == 128)
					{
						this.DefaultWaferValue = DBNull.Value;
						this.DefaultPartValue = DBNull.Value;
					}
					bool dv2 = this.DefaultPartValue != DBNull.Value && (float.IsInfinity((float)this.DefaultPartValue) || float.IsNaN((float)this.DefaultPartValue));
					if (dv2)
					{
						this.DefaultPartValue = DBNull.Value;
					}
					this.Unit = this.ReadCountedString(fileIn, ref this.BytesConsumed);
					// The scale is stored under the index this key is about to receive; a scale
					// already held there overrides the record's value.
					if (!this.ExponentByIndex.ContainsKey(npatIdx))
					{
						this.ExponentByIndex.Add(npatIdx, this.CurrentScale);
					}
					else
					{
						this.CurrentScale = (sbyte)this.ExponentByIndex[npatIdx];
					}
					if (this.CurrentScale != 0)
					{
						this.Unit = this.ApplyUnitPrefix(this.Unit, this.CurrentScale);
						if (this.DefaultSiteValue != DBNull.Value)
						{
							this.DefaultSiteValue = Convert.ToDouble(this.DefaultSiteValue) * Math.Pow(10.0, CurrentScale);
						}
						if (this.DefaultPartValue != DBNull.Value)
						{
							this.DefaultPartValue = Convert.ToDouble(this.DefaultPartValue) * Math.Pow(10.0, CurrentScale);
						}
					}
					if (!this.ChannelMap.Contains(TestKey))
					{
						npatIdx = this.CurrentTestInfoTable.Rows.Count;
						this.CurrentTestInfoTable.Rows.Add(new object[]
						{
							npatIdx,
							trueTestNum,
							testName,
							"",
							'P',
							this.CurrentScale,
							this.DefaultLotValue,
							this.DefaultWaferValue,
							this.DefaultSiteValue,
							this.DefaultPartValue,
							this.Unit,
							null,
							null
						});
						this.CurrentResultTable.Columns.Add("N" + npatIdx.ToString(), Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777295)));
						foreach (byte key in this.RecordsByEntry.Keys)
						{
							this.RecordsByEntry[key].Add(DBNull.Value);
						}
						this.ChannelMap.Add(TestKey, npatIdx);
					}
				}
				// True only for an unknown key whose record ended before the limit block; the test
				// still gets a row, without limits, and a column.
				if (npatIdx == this.CurrentTestInfoTable.Rows.Count)
				{
					this.CurrentTestInfoTable.Rows.Add(new object[]
					{
						npatIdx,
						trueTestNum,
						testName,
						"",
						'P',
						null,
						null,
						null,
						null,
						null,
						null,
						null,
						null
					});
					this.CurrentResultTable.Columns.Add("N" + npatIdx.ToString(), Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777295)));
					foreach (byte key2 in this.RecordsByEntry.Keys)
					{
						this.RecordsByEntry[key2].Add(DBNull.Value);
					}
					this.ChannelMap.Add(TestKey, npatIdx);
				}
				// A non-null result is scaled by the index's stored scale, or left as is when none
				// exists; 1.5 with scale 3 is stored as 1500. A DBNull result leaves the buffer
				// slot unchanged.
				if (npatIdx < this.CurrentTestInfoTable.Rows.Count)
				{
					this.CurrentScale = 0;
					if (this.ExponentByIndex.ContainsKey(npatIdx))
					{
						this.CurrentScale = (sbyte)this.ExponentByIndex[npatIdx];
					}
					if (resVal != DBNull.Value)
					{
						resVal = Convert.ToDouble(resVal) * Math.Pow(10.0, CurrentScale);
						this.RecordsByEntry[ssiteNum][this.ColumnOffset + npatIdx] = resVal;
					}
				}
			}
			this.SkipRemainder(this.BytesConsumed);
		}

		/// <summary>
		/// Reads one functional-test record whose value is 1 when bit 128 of the data flag is set
		/// and 0 otherwise. It is stored in the site's column for the test key.
		/// </summary>
		private void ReadFlagRecord(FileStream fileIn)
		{
			uint num = this.BaseTestId;
			this.BytesConsumed = 0;
			uint trueTestNum = this.ReadUInt32(fileIn, ref this.BytesConsumed);
			byte hsiteNum = this.ReadOctet(fileIn, ref this.BytesConsumed);
			byte ssiteNum = this.ReadOctet(fileIn, ref this.BytesConsumed);
			byte hDataByte = this.ReadByte(fileIn, ref this.BytesConsumed);
			float flagValue = 0f;
			if ((hDataByte & 128) == 128)
			{
				flagValue = 1f;
				if (!this.BinSiteMap[ssiteNum].HasValue)
				{
					this.BinSiteMap[ssiteNum] = new uint?(trueTestNum);
				}
				if (this.RecordsByEntry[ssiteNum][16] == DBNull.Value)
				{
					this.RecordsByEntry[ssiteNum][16] = trueTestNum;
				}
			}
			if (this.EntryKeys.ContainsKey(ssiteNum))
			{
				num = (uint)this.EntryKeys[ssiteNum];
				// Unless TK_Type is TEST_NAME, the key stays the test number as text even after
				// the name is read.
				string testName = trueTestNum.ToString();
				if (this.BytesConsumed < this.RecordLength)
				{
					byte testFlag = this.ReadByte(fileIn, ref this.BytesConsumed);
					uint hlimit = this.ReadUInt32(fileIn, ref this.BytesConsumed);
					uint llimit = this.ReadUInt32(fileIn, ref this.BytesConsumed);
					uint ReslLimit = this.ReadUInt32(fileIn, ref this.BytesConsumed);
					uint RestLimit = this.ReadUInt32(fileIn, ref this.BytesConsumed);
					int ResScale = this.ReadInt32(fileIn, ref this.BytesConsumed);
					int LoLimitScale = this.ReadInt32(fileIn, ref this.BytesConsumed);
					short units = this.ReadInt16(fileIn, ref this.BytesConsumed);
					// Each later group is read only while bytes remain, so a short record stops
					// after the fixed fields.
					if (this.BytesConsumed < this.RecordLength)
					{
						ushort psrNum = this.ReadUInt16(fileIn, ref this.BytesConsumed);
						ushort numRes = this.ReadUInt16(fileIn, ref this.BytesConsumed);
						// Each list is read only when its count is below the bytes left. The
						// packed array after it holds two entries per byte, e.g. 5 entries take 3
						// bytes.
						if (psrNum < this.RecordLength - this.BytesConsumed)
						{
							ushort[] psrPort = new ushort[psrNum];
							for (int i = 0; i < psrNum; i++)
							{
								psrPort[i] = this.ReadUInt16(fileIn, ref this.BytesConsumed);
							}
							ushort byteLength = (ushort)((psrNum + 1) / 2);
							byte[] psrBin = new byte[byteLength];
							for (int i = 0; i < byteLength; i++)
							{
								psrBin[i] = this.ReadOctet(fileIn, ref this.BytesConsumed);
							}
						}
						if (numRes < this.RecordLength - this.BytesConsumed)
						{
							ushort[] psrIndx = new ushort[numRes];
							for (int i = 0; i < numRes; i++)
							{
								psrIndx[i] = this.ReadUInt16(fileIn, ref this.BytesConsumed);
							}
							ushort byteLength = (ushort)((numRes + 1) / 2);
							byte[] pinMode = new byte[byteLength];
							for (int i = 0; i < byteLength; i++)
							{
								pinMode[i] = this.ReadOctet(fileIn, ref this.BytesConsumed);
							}
						}
						if (this.BytesConsumed < this.RecordLength)
						{
							byte[] condFlag = this.ReadBitArray(fileIn, ref this.BytesConsumed);
							string condDesc = this.ReadCountedString(fileIn, ref this.BytesConsumed);
							string unit = this.ReadCountedString(fileIn, ref this.BytesConsumed);
							string pinName = this.ReadCountedString(fileIn, ref this.BytesConsumed);
							// Only "<\0" pairs are removed from this name, not lone nul
							// characters.
							string testNameRaw = this.ReadCountedString(fileIn, ref this.BytesConsumed).Trim().Replace("<\0", "");
							if (this.Flag_TrimTName && !string.IsNullOrEmpty(testNameRaw))
							{
								int idx = testNameRaw.IndexOfAny(new char[]
								{
									'<',
									'>'
								});
								if (idx > -1)
								{
									testNameRaw = testNameRaw.Substring(0, idx).Trim();
								}
							}
							if (this.TK_Type == TestKeyType.TEST_NAME)
							{
								testName = testNameRaw;
							}
							// A known key gets the value in its existing column. A new key first
							// adds an 'F' row with zero limits, a column and a slot in every site
							// buffer. Either way, storing needs a record long enough to carry the
							// name.
							int patIdx = this.CurrentTestInfoTable.Rows.Count;
							if (this.ChannelMap.ContainsKey(testName))
							{
								patIdx = (int)this.ChannelMap[testName];
								this.RecordsByEntry[ssiteNum][this.ColumnOffset + patIdx] = flagValue;
							}
							else
							{
								this.CurrentTestInfoTable.Rows.Add(new object[]
								{
									patIdx,
									trueTestNum,
									testNameRaw,
									"",
									'F',
									DBNull.Value,
									DBNull.Value,
									DBNull.Value,
									0,
									0,
									DBNull.Value,
									null,
									null
								});
								this.CurrentResultTable.Columns.Add("N" + patIdx.ToString(), Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777295)));
								foreach (byte key in this.RecordsByEntry.Keys)
								{
									this.RecordsByEntry[key].Add(DBNull.Value);
								}
								this.ChannelMap.Add(testName, patIdx);
								this.RecordsByEntry[ssiteNum][this.ColumnOffset + patIdx] = flagValue;
							}
							// With ChipIdType "DTR", the condition text overwrites column 15 when
							// no filter is set or the text contains ChipID_DTR_Filter.
							if (this.ChipIdType == "DTR" && (string.IsNullOrEmpty(this.ChipID_DTR_Filter) || condDesc.Contains(this.ChipID_DTR_Filter)))
							{
								this.RecordsByEntry[ssiteNum][15] = condDesc;
							}
						}
						// The trailing strings and byte are read only to move past them, each
						// group only while bytes remain.
						if (this.BytesConsumed < this.RecordLength)
						{
							string psrName = this.ReadCountedString(fileIn, ref this.BytesConsumed);
							if (this.BytesConsumed < this.RecordLength)
							{
								string bias = this.ReadCountedString(fileIn, ref this.BytesConsumed);
								if (this.BytesConsumed < this.RecordLength)
								{
									string cornerID = this.ReadCountedString(fileIn, ref this.BytesConsumed);
									byte overFlow = this.ReadOctet(fileIn, ref this.BytesConsumed);
								}
							}
						}
					}
				}
			}
			// Every path ends here with the bytes read so far, including sites stopped after the
			// header.
			this.SkipRemainder(this.BytesConsumed);
		}
	}
}
