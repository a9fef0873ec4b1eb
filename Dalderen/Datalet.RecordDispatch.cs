/*
 * Walks a binary record stream held in qN6LRAyMcE and hands each record to a handler chosen by two
 * bytes: the type in a7FJpEXgQR and the subtype in PJ4JvV2ytR. Both are read after each UYiZ60Nrh
 * call that returns non-zero. The four parse loops share one dispatch table and differ only in the
 * handlers they pick for a few subtypes. Any unmatched record, or one whose flag (Flag_PTR,
 * Flag_MPR or Flag_FTR) is off, goes to Kos5FMtrU. LoadTestCountsForRepair is a separate pass that
 * opens the file itself, starts fresh lookup tables and handles only type 15 records. Through
 * ReadFunctionalTestForRepair it builds per-site and per-test counter rows.
 */
using System;
using System.IO;
using System.Data;
using System.Linq;
using System.Collections;
namespace Dalderen
{
	public partial class Datalet
	{
		/// <summary>
		/// Reads one record from d, field by field, and folds it into TestCountTable_ForRepair.
		/// Each record adds one to TST_COUNT on its per-site row and on its all-site summary row.
		/// It also adds one to TST_FAIL_COUNT on both rows when bit 7 of testFlag is set. A missing
		/// row is created on first sight of its key, with all counters at zero.
		/// </summary>
		private void ReadFunctionalTestForRepair(FileStream d)
		{
			// The offset starts at zero for each record. Every reader below receives it by ref, so
			// the calls must stay in the record's field order; moving one read shifts every field
			// after it.
			this.u0DJAMyqcS = 0;
			uint testNumber = this.j896L9leo(d, ref this.u0DJAMyqcS);
			byte headNumber = this.EENdWLhD6(d, ref this.u0DJAMyqcS);
			byte siteNumber = this.EENdWLhD6(d, ref this.u0DJAMyqcS);
			byte testFlag = this.yyNGGxEIg(d, ref this.u0DJAMyqcS);
			byte optionFlag = this.yyNGGxEIg(d, ref this.u0DJAMyqcS);
			uint cycleCount = this.j896L9leo(d, ref this.u0DJAMyqcS);
			uint relativeAddress = this.j896L9leo(d, ref this.u0DJAMyqcS);
			uint repeatCount = this.j896L9leo(d, ref this.u0DJAMyqcS);
			uint failCount = this.j896L9leo(d, ref this.u0DJAMyqcS);
			int xFailAddress = this.Btee6e4D3(d, ref this.u0DJAMyqcS);
			int yFailAddress = this.Btee6e4D3(d, ref this.u0DJAMyqcS);
			int vectorOffset = this.Btee6e4D3(d, ref this.u0DJAMyqcS);
			ushort returnCount = this.kTsjuD4Ma(d, ref this.u0DJAMyqcS);
			ushort programCount = this.kTsjuD4Ma(d, ref this.u0DJAMyqcS);
			// The index and state arrays are read only when the count is below UeiJkipqGt minus
			// the current offset. If the count is not smaller, neither the indexes nor the state
			// bytes are consumed here, and the next read starts right after programCount.
			if (returnCount < this.UeiJkipqGt - this.u0DJAMyqcS)
			{
				ushort[] returnIndexes = new ushort[(int)returnCount];
				for (int i = 0; i < returnCount; i++)
				{
					returnIndexes[i] = this.kTsjuD4Ma(d, ref this.u0DJAMyqcS);
				}
				// States take one byte per two entries, rounded up. For example, 5 entries give (5
				// + 1) / 2 = 3 bytes and 4 entries give 2. A count of zero reads no bytes.
				ushort stateCount = (ushort)((returnCount + 1) / 2);
				byte[] returnStates = new byte[(int)stateCount];
				for (int i = 0; i < stateCount; i++)
				{
					returnStates[i] = this.EENdWLhD6(d, ref this.u0DJAMyqcS);
				}
			}
			// Uses the same guard and layout as the return arrays. The offset checked here already
			// includes any return bytes read just above.
			if (programCount < this.UeiJkipqGt - this.u0DJAMyqcS)
			{
				ushort[] programIndexes = new ushort[(int)programCount];
				for (int i = 0; i < programCount; i++)
				{
					programIndexes[i] = this.kTsjuD4Ma(d, ref this.u0DJAMyqcS);
				}
				ushort stateCount = (ushort)((programCount + 1) / 2);
				byte[] programStates = new byte[(int)stateCount];
				for (int i = 0; i < stateCount; i++)
				{
					programStates[i] = this.EENdWLhD6(d, ref this.u0DJAMyqcS);
				}
			}
			// The four strings are read in sequence. Only testText is used after this point.
			string vectorName = this.NpbDAQvtO(d, ref this.u0DJAMyqcS);
			string timeSet = this.NpbDAQvtO(d, ref this.u0DJAMyqcS);
			string opCode = this.NpbDAQvtO(d, ref this.u0DJAMyqcS);
			string testText = this.NpbDAQvtO(d, ref this.u0DJAMyqcS);
			// Cuts the text at the first '<' or '>' and trims it. For example, "VDD_CHECK <pin3>"
			// becomes "VDD_CHECK". A text that starts with '<' becomes empty.
			if (!string.IsNullOrEmpty(testText))
			{
				int bracketIndex = testText.IndexOfAny(new char[]
				{
					'<',
					'>'
				});
				if (bracketIndex > -1)
				{
					testText = testText.Substring(0, bracketIndex).Trim();
				}
			}
			// The first text seen for a test number wins. Later records with the same number take
			// the stored text, so every row for one test shares one label even if later records
			// carry a different string.
			if (!this.BinLimitMap.ContainsKey(testNumber))
			{
				this.BinLimitMap.Add(testNumber, testText);
			}
			else
			{
				testText = this.BinLimitMap[testNumber].ToString();
			}
			// For test 1001 at site 2 the keys are "1001_2" and "1001_255_255". The second key has
			// no site part, so all sites of a test share one summary row.
			string testKey = testNumber.ToString() + "_" + siteNumber.ToString();
			string summaryKey = testNumber.ToString() + "_255_255";
			// RowIndexByKey stores Rows.Count before the add, which is exactly the index the new
			// row lands at. TST_TEMP_SN gets the same number. With 3 rows already present, the key
			// maps to 3 and the row becomes Rows[3]. Removing rows from the table would break this
			// mapping.
			if (!this.RowIndexByKey.ContainsKey(testKey))
			{
				this.RowIndexByKey.Add(testKey, this.TestCountTable_ForRepair.Rows.Count);
				DataRow newTestRow = this.TestCountTable_ForRepair.NewRow();
				newTestRow["TST_TEMP_SN"] = this.TestCountTable_ForRepair.Rows.Count;
				newTestRow["HEAD_NUM"] = 0;
				newTestRow["SITE_NUM"] = 0;
				newTestRow["TEST_NUM"] = headNumber;
				newTestRow["HARD_BIN"] = siteNumber;
				newTestRow["PART_ID"] = testNumber;
				newTestRow["PART_FLG"] = 'F';
				newTestRow["TST_COUNT"] = 0u;
				newTestRow["TST_FAIL_COUNT"] = 0u;
				newTestRow["RTST_FAIL_COUNT"] = 0u;
				newTestRow["TEST_TXT"] = testText;
				newTestRow["ALARM_ID"] = "";
				this.TestCountTable_ForRepair.Rows.Add(newTestRow);
			}
			// The lookup comes after the possible insert, so the key is always present on this
			// path.
			DataRow testRow = this.TestCountTable_ForRepair.Rows[(int)this.RowIndexByKey[testKey]];
			// The summary row differs from a per-site row only in taking fixed 255 values where
			// the per-site row takes headNumber and siteNumber.
			if (!this.RowIndexByKey.ContainsKey(summaryKey))
			{
				this.RowIndexByKey.Add(summaryKey, this.TestCountTable_ForRepair.Rows.Count);
				DataRow newSummaryRow = this.TestCountTable_ForRepair.NewRow();
				newSummaryRow["TST_TEMP_SN"] = this.TestCountTable_ForRepair.Rows.Count;
				newSummaryRow["HEAD_NUM"] = 0;
				newSummaryRow["SITE_NUM"] = 0;
				newSummaryRow["TEST_NUM"] = 255;
				newSummaryRow["HARD_BIN"] = 255;
				newSummaryRow["PART_ID"] = testNumber;
				newSummaryRow["PART_FLG"] = 'F';
				newSummaryRow["TST_COUNT"] = 0u;
				newSummaryRow["TST_FAIL_COUNT"] = 0u;
				newSummaryRow["RTST_FAIL_COUNT"] = 0u;
				newSummaryRow["TEST_TXT"] = testText;
				newSummaryRow["ALARM_ID"] = "";
				this.TestCountTable_ForRepair.Rows.Add(newSummaryRow);
			}
			DataRow summaryRow = this.TestCountTable_ForRepair.Rows[(int)this.RowIndexByKey[summaryKey]];
			// The counters were seeded as uint values, so the (uint) unboxing on each increment
			// matches the stored type.
			testRow["TST_COUNT"] = (uint)testRow["TST_COUNT"] + 1u;
			summaryRow["TST_COUNT"] = (uint)summaryRow["TST_COUNT"] + 1u;
			// Only bit 7 (value 128) of testFlag is checked. The other bits do not affect the
			// counts.
			if ((testFlag & 128) != 0)
			{
				testRow["TST_FAIL_COUNT"] = (uint)testRow["TST_FAIL_COUNT"] + 1u;
				summaryRow["TST_FAIL_COUNT"] = (uint)summaryRow["TST_FAIL_COUNT"] + 1u;
			}
			// The offset reached after all fields is passed on to roKFXNN4W.
			this.roKFXNN4W(this.u0DJAMyqcS);
		}
		/// <summary>
		/// This is the base dispatch loop. Types 1, 2, 5, 10, 15 and 50 have known subtypes. Each
		/// handler receives the shared stream, and every other combination goes to Kos5FMtrU.
		/// </summary>
		private void ParseRecords()
		{
			// The loop runs while UYiZ60Nrh returns non-zero. After each call, a7FJpEXgQR and
			// PJ4JvV2ytR hold the type and subtype of the record about to be handled.
			while (this.UYiZ60Nrh(this.qN6LRAyMcE) != 0)
			{
				byte recordType = this.a7FJpEXgQR;
				switch (recordType)
				{
				case 1:
				{
					byte recordSubType = this.PJ4JvV2ytR;
					switch (recordSubType)
					{
					case 20:
						this.kXHwu5pGjC(this.qN6LRAyMcE);
						break;
					case 30:
						this.NdIwJIOabg(this.qN6LRAyMcE);
						break;
					case 40:
						this.AeNwLaliwy(this.qN6LRAyMcE);
						break;
					case 50:
						this.pcAwRdKtIF(this.qN6LRAyMcE);
						break;
					case 60:
						this.ynpwcEeFqm(this.qN6LRAyMcE);
						break;
					case 80:
						this.TolwgvUs5L(this.qN6LRAyMcE);
						break;
					default:
						this.Kos5FMtrU(this.qN6LRAyMcE);
						break;
					}
					break;
				}
				case 2:
				{
					byte recordSubType = this.PJ4JvV2ytR;
					switch (recordSubType)
					{
					case 10:
						this.J3PwEwFH75(this.qN6LRAyMcE);
						break;
					case 20:
						this.u6IwoNWNH5(this.qN6LRAyMcE);
						break;
					case 30:
						this.YppwIMmISM(this.qN6LRAyMcE);
						break;
					default:
						this.Kos5FMtrU(this.qN6LRAyMcE);
						break;
					}
					break;
				}
				case 5:
				{
					byte recordSubType = this.PJ4JvV2ytR;
					switch (recordSubType)
					{
					case 10:
						this.EguwKpPLoj(this.qN6LRAyMcE);
						break;
					case 20:
						this.R6UwWvEecV(this.qN6LRAyMcE);
						break;
					default:
						this.Kos5FMtrU(this.qN6LRAyMcE);
						break;
					}
					break;
				}
				case 10:
				{
					byte recordSubType = this.PJ4JvV2ytR;
					if (recordSubType == 30)
					{
						this.Gddwl7INke(this.qN6LRAyMcE);
					}
					else
					{
						this.Kos5FMtrU(this.qN6LRAyMcE);
					}
					break;
				}
				case 15:
				{
					byte recordSubType = this.PJ4JvV2ytR;
					switch (recordSubType)
					{
					case 10:
						// Each of the three type 15 subtypes is handled only when its flag is set.
						// Otherwise it takes the same Kos5FMtrU path as an unknown record.
						if (this.Flag_PTR)
						{
							this.ReadPointRecord(this.qN6LRAyMcE);
						}
						else
						{
							this.Kos5FMtrU(this.qN6LRAyMcE);
						}
						break;
					case 15:
						if (this.Flag_MPR)
						{
							this.ReadLimitsRecord(this.qN6LRAyMcE);
						}
						else
						{
							this.Kos5FMtrU(this.qN6LRAyMcE);
						}
						break;
					case 20:
						if (this.Flag_FTR)
						{
							this.ReadFlagRecord(this.qN6LRAyMcE);
						}
						else
						{
							this.Kos5FMtrU(this.qN6LRAyMcE);
						}
						break;
					default:
						this.Kos5FMtrU(this.qN6LRAyMcE);
						break;
					}
					break;
				}
				case 50:
				{
					byte recordSubType = this.PJ4JvV2ytR;
					if (recordSubType == 30)
					{
						// When the stream position is 4 or less, vRYwwF94h2 is skipped. The string
						// is read through NpbDAQvtO instead, and the result is discarded.
						if (this.qN6LRAyMcE.Position > 4L)
						{
							this.vRYwwF94h2(this.qN6LRAyMcE);
						}
						else
						{
							this.NpbDAQvtO(this.qN6LRAyMcE, ref this.u0DJAMyqcS);
						}
					}
					else
					{
						this.Kos5FMtrU(this.qN6LRAyMcE);
					}
					break;
				}
				default:
					this.Kos5FMtrU(this.qN6LRAyMcE);
					break;
				}
			}
		}
		/// <summary>
		/// Same table as ParseRecords except in two places. Type 5 subtype 10 goes to pl1wCKuhgr.
		/// Type 50 subtype 30 always goes to udwwbIyiMb, with no stream position check.
		/// </summary>
		private void ParseRecordsWithAlternatePartAndText()
		{
			while (this.UYiZ60Nrh(this.qN6LRAyMcE) != 0)
			{
				byte recordType = this.a7FJpEXgQR;
				switch (recordType)
				{
				case 1:
				{
					byte recordSubType = this.PJ4JvV2ytR;
					switch (recordSubType)
					{
					case 20:
						this.kXHwu5pGjC(this.qN6LRAyMcE);
						break;
					case 30:
						this.NdIwJIOabg(this.qN6LRAyMcE);
						break;
					case 40:
						this.AeNwLaliwy(this.qN6LRAyMcE);
						break;
					case 50:
						this.pcAwRdKtIF(this.qN6LRAyMcE);
						break;
					case 60:
						this.ynpwcEeFqm(this.qN6LRAyMcE);
						break;
					case 80:
						this.TolwgvUs5L(this.qN6LRAyMcE);
						break;
					default:
						this.Kos5FMtrU(this.qN6LRAyMcE);
						break;
					}
					break;
				}
				case 2:
				{
					byte recordSubType = this.PJ4JvV2ytR;
					switch (recordSubType)
					{
					case 10:
						this.J3PwEwFH75(this.qN6LRAyMcE);
						break;
					case 20:
						this.u6IwoNWNH5(this.qN6LRAyMcE);
						break;
					case 30:
						this.YppwIMmISM(this.qN6LRAyMcE);
						break;
					default:
						this.Kos5FMtrU(this.qN6LRAyMcE);
						break;
					}
					break;
				}
				case 5:
				{
					byte recordSubType = this.PJ4JvV2ytR;
					switch (recordSubType)
					{
					case 10:
						// This is one of the two points where this loop departs from ParseRecords.
						this.pl1wCKuhgr(this.qN6LRAyMcE);
						break;
					case 20:
						this.R6UwWvEecV(this.qN6LRAyMcE);
						break;
					default:
						this.Kos5FMtrU(this.qN6LRAyMcE);
						break;
					}
					break;
				}
				case 10:
				{
					byte recordSubType = this.PJ4JvV2ytR;
					if (recordSubType == 30)
					{
						this.Gddwl7INke(this.qN6LRAyMcE);
					}
					else
					{
						this.Kos5FMtrU(this.qN6LRAyMcE);
					}
					break;
				}
				case 15:
				{
					byte recordSubType = this.PJ4JvV2ytR;
					switch (recordSubType)
					{
					case 10:
						if (this.Flag_PTR)
						{
							this.ReadPointRecord(this.qN6LRAyMcE);
						}
						else
						{
							this.Kos5FMtrU(this.qN6LRAyMcE);
						}
						break;
					case 15:
						if (this.Flag_MPR)
						{
							this.ReadLimitsRecord(this.qN6LRAyMcE);
						}
						else
						{
							this.Kos5FMtrU(this.qN6LRAyMcE);
						}
						break;
					case 20:
						if (this.Flag_FTR)
						{
							this.ReadFlagRecord(this.qN6LRAyMcE);
						}
						else
						{
							this.Kos5FMtrU(this.qN6LRAyMcE);
						}
						break;
					default:
						this.Kos5FMtrU(this.qN6LRAyMcE);
						break;
					}
					break;
				}
				case 50:
				{
					byte recordSubType = this.PJ4JvV2ytR;
					if (recordSubType == 30)
					{
						// The stream position is not checked here, unlike in ParseRecords.
						this.udwwbIyiMb(this.qN6LRAyMcE);
					}
					else
					{
						this.Kos5FMtrU(this.qN6LRAyMcE);
					}
					break;
				}
				default:
					this.Kos5FMtrU(this.qN6LRAyMcE);
					break;
				}
			}
		}
		/// <summary>
		/// Same table as ParseRecords, except for three points. Type 15 subtypes 10 and 20 go to
		/// ReadAnalogBlock and ReadDigitalBlock. Type 50 subtype 30 calls vRYwwF94h2 with no stream
		/// position check.
		/// </summary>
		private void ParseRecordsWithAlternateTests()
		{
			while (this.UYiZ60Nrh(this.qN6LRAyMcE) != 0)
			{
				byte recordType = this.a7FJpEXgQR;
				switch (recordType)
				{
				case 1:
				{
					byte recordSubType = this.PJ4JvV2ytR;
					switch (recordSubType)
					{
					case 20:
						this.kXHwu5pGjC(this.qN6LRAyMcE);
						break;
					case 30:
						this.NdIwJIOabg(this.qN6LRAyMcE);
						break;
					case 40:
						this.AeNwLaliwy(this.qN6LRAyMcE);
						break;
					case 50:
						this.pcAwRdKtIF(this.qN6LRAyMcE);
						break;
					case 60:
						this.ynpwcEeFqm(this.qN6LRAyMcE);
						break;
					case 80:
						this.TolwgvUs5L(this.qN6LRAyMcE);
						break;
					default:
						this.Kos5FMtrU(this.qN6LRAyMcE);
						break;
					}
					break;
				}
				case 2:
				{
					byte recordSubType = this.PJ4JvV2ytR;
					switch (recordSubType)
					{
					case 10:
						this.J3PwEwFH75(this.qN6LRAyMcE);
						break;
					case 20:
						this.u6IwoNWNH5(this.qN6LRAyMcE);
						break;
					case 30:
						this.YppwIMmISM(this.qN6LRAyMcE);
						break;
					default:
						this.Kos5FMtrU(this.qN6LRAyMcE);
						break;
					}
					break;
				}
				case 5:
				{
					byte recordSubType = this.PJ4JvV2ytR;
					switch (recordSubType)
					{
					case 10:
						this.EguwKpPLoj(this.qN6LRAyMcE);
						break;
					case 20:
						this.R6UwWvEecV(this.qN6LRAyMcE);
						break;
					default:
						this.Kos5FMtrU(this.qN6LRAyMcE);
						break;
					}
					break;
				}
				case 10:
				{
					byte recordSubType = this.PJ4JvV2ytR;
					if (recordSubType == 30)
					{
						this.Gddwl7INke(this.qN6LRAyMcE);
					}
					else
					{
						this.Kos5FMtrU(this.qN6LRAyMcE);
					}
					break;
				}
				case 15:
				{
					byte recordSubType = this.PJ4JvV2ytR;
					switch (recordSubType)
					{
					case 10:
						if (this.Flag_PTR)
						{
							// This is still gated by Flag_PTR, as in the other loops. Only the
							// handler changes.
							this.ReadAnalogBlock(this.qN6LRAyMcE);
						}
						else
						{
							this.Kos5FMtrU(this.qN6LRAyMcE);
						}
						break;
					case 15:
						if (this.Flag_MPR)
						{
							this.ReadLimitsRecord(this.qN6LRAyMcE);
						}
						else
						{
							this.Kos5FMtrU(this.qN6LRAyMcE);
						}
						break;
					case 20:
						if (this.Flag_FTR)
						{
							this.ReadDigitalBlock(this.qN6LRAyMcE);
						}
						else
						{
							this.Kos5FMtrU(this.qN6LRAyMcE);
						}
						break;
					default:
						this.Kos5FMtrU(this.qN6LRAyMcE);
						break;
					}
					break;
				}
				case 50:
				{
					byte recordSubType = this.PJ4JvV2ytR;
					if (recordSubType == 30)
					{
						// Unlike ParseRecords, this branch calls vRYwwF94h2 even at the start of
						// the stream.
						this.vRYwwF94h2(this.qN6LRAyMcE);
					}
					else
					{
						this.Kos5FMtrU(this.qN6LRAyMcE);
					}
					break;
				}
				default:
					this.Kos5FMtrU(this.qN6LRAyMcE);
					break;
				}
			}
		}
		/// <summary>
		/// Same as ParseRecordsWithAlternateTests, except that type 15 subtype 15 goes to
		/// ReadMultiValueBlock. All three type 15 handlers are replaced here.
		/// </summary>
		private void ParseRecordsWithAllAlternateTests()
		{
			while (this.UYiZ60Nrh(this.qN6LRAyMcE) != 0)
			{
				byte recordType = this.a7FJpEXgQR;
				switch (recordType)
				{
				case 1:
				{
					byte recordSubType = this.PJ4JvV2ytR;
					switch (recordSubType)
					{
					case 20:
						this.kXHwu5pGjC(this.qN6LRAyMcE);
						break;
					case 30:
						this.NdIwJIOabg(this.qN6LRAyMcE);
						break;
					case 40:
						this.AeNwLaliwy(this.qN6LRAyMcE);
						break;
					case 50:
						this.pcAwRdKtIF(this.qN6LRAyMcE);
						break;
					case 60:
						this.ynpwcEeFqm(this.qN6LRAyMcE);
						break;
					case 80:
						this.TolwgvUs5L(this.qN6LRAyMcE);
						break;
					default:
						this.Kos5FMtrU(this.qN6LRAyMcE);
						break;
					}
					break;
				}
				case 2:
				{
					byte recordSubType = this.PJ4JvV2ytR;
					switch (recordSubType)
					{
					case 10:
						this.J3PwEwFH75(this.qN6LRAyMcE);
						break;
					case 20:
						this.u6IwoNWNH5(this.qN6LRAyMcE);
						break;
					case 30:
						this.YppwIMmISM(this.qN6LRAyMcE);
						break;
					default:
						this.Kos5FMtrU(this.qN6LRAyMcE);
						break;
					}
					break;
				}
				case 5:
				{
					byte recordSubType = this.PJ4JvV2ytR;
					switch (recordSubType)
					{
					case 10:
						this.EguwKpPLoj(this.qN6LRAyMcE);
						break;
					case 20:
						this.R6UwWvEecV(this.qN6LRAyMcE);
						break;
					default:
						this.Kos5FMtrU(this.qN6LRAyMcE);
						break;
					}
					break;
				}
				case 10:
				{
					byte recordSubType = this.PJ4JvV2ytR;
					if (recordSubType == 30)
					{
						this.Gddwl7INke(this.qN6LRAyMcE);
					}
					else
					{
						this.Kos5FMtrU(this.qN6LRAyMcE);
					}
					break;
				}
				case 15:
				{
					byte recordSubType = this.PJ4JvV2ytR;
					switch (recordSubType)
					{
					case 10:
						if (this.Flag_PTR)
						{
							this.ReadAnalogBlock(this.qN6LRAyMcE);
						}
						else
						{
							this.Kos5FMtrU(this.qN6LRAyMcE);
						}
						break;
					case 15:
						if (this.Flag_MPR)
						{
							// This is still gated by Flag_MPR. It is the only difference from
							// ParseRecordsWithAlternateTests.
							this.ReadMultiValueBlock(this.qN6LRAyMcE);
						}
						else
						{
							this.Kos5FMtrU(this.qN6LRAyMcE);
						}
						break;
					case 20:
						if (this.Flag_FTR)
						{
							this.ReadDigitalBlock(this.qN6LRAyMcE);
						}
						else
						{
							this.Kos5FMtrU(this.qN6LRAyMcE);
						}
						break;
					default:
						this.Kos5FMtrU(this.qN6LRAyMcE);
						break;
					}
					break;
				}
				case 50:
				{
					byte recordSubType = this.PJ4JvV2ytR;
					if (recordSubType == 30)
					{
						this.vRYwwF94h2(this.qN6LRAyMcE);
					}
					else
					{
						this.Kos5FMtrU(this.qN6LRAyMcE);
					}
					break;
				}
				default:
					this.Kos5FMtrU(this.qN6LRAyMcE);
					break;
				}
			}
		}
		/// <summary>
		/// Opens the file at path d into the shared stream field and rebuilds the counting state
		/// from scratch. It then runs its own loop over type 15 records only. Calling it again
		/// discards the tables built by an earlier call.
		/// </summary>
		private void LoadTestCountsForRepair(string d)
		{
			// The stream is stored in qN6LRAyMcE because every reader and skip call below takes it
			// from that field.
			this.qN6LRAyMcE = new FileStream(d, FileMode.Open, FileAccess.Read);
			// New hashtables mean per-site rows, summary rows and stored texts never carry over
			// between runs.
			this.RowIndexByKey = new Hashtable();
			this.BinLimitMap = new Hashtable();
			this.TestCountTable_ForRepair = this.XScWjcHAV();
			// Sets the TableName of the table built by XScWjcHAV.
			this.TestCountTable_ForRepair.TableName = "PTR_FTR";
			while (this.UYiZ60Nrh(this.qN6LRAyMcE) != 0)
			{
				byte recordType = this.a7FJpEXgQR;
				// Every other record type is passed to Kos5FMtrU.
				if (recordType != 15)
				{
					this.Kos5FMtrU(this.qN6LRAyMcE);
				}
				else
				{
					byte recordSubType = this.PJ4JvV2ytR;
					// Unlike the parse loops, these subtypes are not gated by Flag_PTR, Flag_MPR
					// or Flag_FTR. Subtypes 10, 15 and 20 are always handled.
					switch (recordSubType)
					{
					case 10:
						this.ReadTestCountBlock(this.qN6LRAyMcE);
						break;
					case 15:
						this.ReadMultiTestRecord(this.qN6LRAyMcE);
						break;
					case 20:
						this.ReadFunctionalTestForRepair(this.qN6LRAyMcE);
						break;
					default:
						this.Kos5FMtrU(this.qN6LRAyMcE);
						break;
					}
				}
			}
			// The stream is closed only after the loop ends normally.
			this.qN6LRAyMcE.Close();
			this.qN6LRAyMcE.Dispose();
		}
	}
}
