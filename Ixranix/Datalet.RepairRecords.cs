/*
 * Reads multi-result and functional test records from a binary stream into per-site and all-site
 * count rows. It also provides helpers that estimate a sample rate, reverse a byte array and tally
 * bins per die from stored results. Both record readers reset BytesConsumed, read fixed fields
 * through the shared Read* helpers and keep the first text seen for a test number in BinLimitMap.
 * They then find or append rows in TestCountTable_ForRepair through RowIndexByKey and bump those
 * rows' counters. Each reader ends by handing BytesConsumed to SkipRemainder, so every read must
 * add to that count.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;

namespace Ixranix
{
    public partial class Datalet : Control
    {
        private void ReadMultiTestRecord(FileStream c)
        {
            // Resetting here makes BytesConsumed count only this record's bytes, which is the
            // figure later handed to SkipRemainder.
            BytesConsumed = 0;
            uint testNumber = ReadUInt32(c, ref BytesConsumed);
            // Test numbers of 4294967290 and above skip all parsing and counting; the record then
            // goes straight to SkipRemainder with only the four bytes of the test number consumed.
            if (testNumber < 4294967290)
            {
                byte headNumber = ReadOctet(c, ref BytesConsumed);
                byte siteNumber = ReadOctet(c, ref BytesConsumed);
                byte testFlags = ReadByte(c, ref BytesConsumed);
                byte parmFlags = ReadByte(c, ref BytesConsumed);
                ushort returnCount = ReadUInt16(c, ref BytesConsumed);
                ushort resultCount = ReadUInt16(c, ref BytesConsumed);
                byte[] returnStates = new byte[returnCount];
                // The loop index advances twice per pass because each ReadNibbles call yields two
                // states. For example, returnCount 3 takes two calls: states 0 and 1 from the
                // first, state 2 from the second, whose second nibble is dropped.
                for (int index = 0; index < returnCount; index++)
                {
                    byte[] nibbles = ReadNibbles(c, ref BytesConsumed);
                    returnStates[index] = nibbles[0];
                    index++;
                    // Guards an odd returnCount, where the last byte read carries only one wanted
                    // state.
                    if (index < returnCount)
                    {
                        returnStates[index] = nibbles[1];
                    }
                }
                object[] results = new object[resultCount];
                for (int index = 0; index < resultCount; index++)
                {
                    results[index] = ReadFloat(c, ref BytesConsumed);
                }
                // When bit 0x04 of testFlags is set, every result already read is replaced with
                // DBNull. The floats are still read first so the byte count stays in step.
                if ((testFlags & 0x04) == 0x04)
                {
                    for (int index = 0; index < resultCount; index++)
                    {
                        results[index] = DBNull.Value;
                    }
                }
                ushort[] returnIndexes = new ushort[returnCount];
                string testText = ReadCountedString(c, ref BytesConsumed);
                // The first text stored for a test number wins; later records for the same number
                // reuse the stored text instead of their own.
                if (!BinLimitMap.ContainsKey(testNumber))
                {
                    BinLimitMap.Add(testNumber, testText);
                }
                else
                {
                    testText = BinLimitMap[testNumber].ToString();
                }

                // Two row keys are built: one per test number and site, and one per test number
                // alone for the row that sums all sites.
                string siteKey = testNumber.ToString() + StringTable.StringTable.Lookup(15454) + siteNumber.ToString();
                string totalKey = testNumber.ToString() + StringTable.StringTable.Lookup(36820);

                // The row index is taken from Rows.Count before the row is added. That equals the
                // position the appended row will hold, which stays true only while rows are
                // appended and never removed or reordered.
                if (!RowIndexByKey.ContainsKey(siteKey))
                {
                    RowIndexByKey.Add(siteKey, TestCountTable_ForRepair.Rows.Count);
                    DataRow newSiteRow = TestCountTable_ForRepair.NewRow();

                    newSiteRow[StringTable.StringTable.Lookup(498)] = TestCountTable_ForRepair.Rows.Count;
                    newSiteRow[StringTable.StringTable.Lookup(806)] = 0;
                    newSiteRow[StringTable.StringTable.Lookup(816)] = 0;
                    newSiteRow[StringTable.StringTable.Lookup(638)] = headNumber;
                    newSiteRow[StringTable.StringTable.Lookup(658)] = siteNumber;
                    newSiteRow[StringTable.StringTable.Lookup(506)] = testNumber;
                    // The record kind letter is 'M' here and 'F' in ReadFunctionalTestRecord, so
                    // rows of both readers can share the table and still be told apart.
                    newSiteRow[StringTable.StringTable.Lookup(546)] = 'M';
                    newSiteRow[StringTable.StringTable.Lookup(3016)] = 0;
                    newSiteRow[StringTable.StringTable.Lookup(3036)] = 0;
                    newSiteRow[StringTable.StringTable.Lookup(3056)] = 0;
                    newSiteRow[StringTable.StringTable.Lookup(526)] = testText;
                    newSiteRow[StringTable.StringTable.Lookup(3076)] = "";
                    TestCountTable_ForRepair.Rows.Add(newSiteRow);
                }
                DataRow siteRow = TestCountTable_ForRepair.Rows[(int)RowIndexByKey[siteKey]];

                if (!RowIndexByKey.ContainsKey(totalKey))
                {
                    RowIndexByKey.Add(totalKey, TestCountTable_ForRepair.Rows.Count);
                    DataRow newTotalRow = TestCountTable_ForRepair.NewRow();

                    newTotalRow[StringTable.StringTable.Lookup(498)] = TestCountTable_ForRepair.Rows.Count;
                    newTotalRow[StringTable.StringTable.Lookup(806)] = 0;
                    newTotalRow[StringTable.StringTable.Lookup(816)] = 0;
                    // The all-sites row uses 255 for both head and site in place of real numbers.
                    newTotalRow[StringTable.StringTable.Lookup(638)] = 255;
                    newTotalRow[StringTable.StringTable.Lookup(658)] = 255;
                    newTotalRow[StringTable.StringTable.Lookup(506)] = testNumber;
                    newTotalRow[StringTable.StringTable.Lookup(546)] = 'M';
                    newTotalRow[StringTable.StringTable.Lookup(3016)] = 0;
                    newTotalRow[StringTable.StringTable.Lookup(3036)] = 0;
                    newTotalRow[StringTable.StringTable.Lookup(3056)] = 0;
                    newTotalRow[StringTable.StringTable.Lookup(526)] = testText;
                    // Unlike the per-site row and the functional total row, this total row also
                    // gets the test text in this column.
                    newTotalRow[StringTable.StringTable.Lookup(3076)] = testText;
                    TestCountTable_ForRepair.Rows.Add(newTotalRow);
                }
                DataRow totalRow = TestCountTable_ForRepair.Rows[(int)RowIndexByKey[totalKey]];

                // Each record adds one to this counter in both its site row and its total row, so
                // a total row's count is the sum over all sites.
                siteRow[StringTable.StringTable.Lookup(3016)] = (uint)(siteRow[StringTable.StringTable.Lookup(3016)]) + 1;
                totalRow[StringTable.StringTable.Lookup(3016)] = (uint)(totalRow[StringTable.StringTable.Lookup(3016)]) + 1;

                // Bit 0x80 of testFlags decides whether this second counter is also bumped, again
                // in both rows.
                if ((testFlags & 0x80) != 0)
                {
                    siteRow[StringTable.StringTable.Lookup(3036)] = (uint)(siteRow[StringTable.StringTable.Lookup(3036)]) + 1;
                    totalRow[StringTable.StringTable.Lookup(3036)] = (uint)(totalRow[StringTable.StringTable.Lookup(3036)]) + 1;
                }
            }
            SkipRemainder(BytesConsumed);
        }
        private void ReadFunctionalTestRecord(FileStream c)
        {
            BytesConsumed = 0;
            uint testNumber = ReadUInt32(c, ref BytesConsumed);
            byte headNumber = ReadOctet(c, ref BytesConsumed);
            byte siteNumber = ReadOctet(c, ref BytesConsumed);
            byte testFlags = ReadByte(c, ref BytesConsumed);
            byte optionFlags = ReadByte(c, ref BytesConsumed);
            uint cycleCount = ReadUInt32(c, ref BytesConsumed);
            uint relativeAddress = ReadUInt32(c, ref BytesConsumed);
            uint repeatCount = ReadUInt32(c, ref BytesConsumed);
            uint failCount = ReadUInt32(c, ref BytesConsumed);
            int xFailAddress = ReadInt32(c, ref BytesConsumed);
            int yFailAddress = ReadInt32(c, ref BytesConsumed);
            int vectorOffset = ReadInt32(c, ref BytesConsumed);
            ushort returnCount = ReadUInt16(c, ref BytesConsumed);
            ushort programCount = ReadUInt16(c, ref BytesConsumed);
            ushort stateByteCount;

            // The index and state arrays are read only when the count is less than the bytes left
            // in RecordLength; otherwise reading moves straight on to the strings.
            if (returnCount < RecordLength - BytesConsumed)
            {
                ushort[] returnIndexes = new ushort[returnCount];
                for (int index = 0; index < returnCount; index++)
                {
                    returnIndexes[index] = ReadUInt16(c, ref BytesConsumed);
                }
                // States are packed two per byte, so the byte count rounds up: returnCount 5 gives
                // (5+1)/2 = 3 bytes.
                stateByteCount = (ushort)((returnCount + 1) / 2);
                byte[] returnStates = new byte[stateByteCount];
                for (int index = 0; index < stateByteCount; index++)
                {
                    returnStates[index] = ReadOctet(c, ref BytesConsumed);
                }
            }
            if (programCount < RecordLength - BytesConsumed)
            {
                ushort[] programIndexes = new ushort[programCount];
                for (int index = 0; index < programCount; index++)
                {
                    programIndexes[index] = ReadUInt16(c, ref BytesConsumed);
                }
                // Same rounding as for the return states: programCount 4 gives (4+1)/2 = 2 bytes.
                stateByteCount = (ushort)((programCount + 1) / 2);
                byte[] programStates = new byte[stateByteCount];
                for (int index = 0; index < stateByteCount; index++)
                {
                    programStates[index] = ReadOctet(c, ref BytesConsumed);
                }
            }
            // Four counted strings follow in a fixed order. All must be read to keep BytesConsumed
            // right, but only the fourth is kept as the test text.
            string firstText = ReadCountedString(c, ref BytesConsumed);
            string secondText = ReadCountedString(c, ref BytesConsumed);
            string thirdText = ReadCountedString(c, ref BytesConsumed);
            string testText = ReadCountedString(c, ref BytesConsumed);
            if (!BinLimitMap.ContainsKey(testNumber))
            {
                BinLimitMap.Add(testNumber, testText);
            }
            else
            {
                testText = BinLimitMap[testNumber].ToString();
            }

            // Row lookup and counting from here on match ReadMultiTestRecord, apart from the 'F'
            // kind letter and the empty text column on the total row.
            string siteKey = testNumber.ToString() + StringTable.StringTable.Lookup(15454) + siteNumber.ToString();
            string totalKey = testNumber.ToString() + StringTable.StringTable.Lookup(36820);

            if (!RowIndexByKey.ContainsKey(siteKey))
            {
                RowIndexByKey.Add(siteKey, TestCountTable_ForRepair.Rows.Count);
                DataRow newSiteRow = TestCountTable_ForRepair.NewRow();
                newSiteRow[StringTable.StringTable.Lookup(498)] = TestCountTable_ForRepair.Rows.Count;
                newSiteRow[StringTable.StringTable.Lookup(806)] = 0;
                newSiteRow[StringTable.StringTable.Lookup(816)] = 0;
                newSiteRow[StringTable.StringTable.Lookup(638)] = headNumber;
                newSiteRow[StringTable.StringTable.Lookup(658)] = siteNumber;
                newSiteRow[StringTable.StringTable.Lookup(506)] = testNumber;
                newSiteRow[StringTable.StringTable.Lookup(546)] = 'F';
                newSiteRow[StringTable.StringTable.Lookup(3016)] = 0;
                newSiteRow[StringTable.StringTable.Lookup(3036)] = 0;
                newSiteRow[StringTable.StringTable.Lookup(3056)] = 0;
                newSiteRow[StringTable.StringTable.Lookup(526)] = testText;
                newSiteRow[StringTable.StringTable.Lookup(3076)] = "";
                TestCountTable_ForRepair.Rows.Add(newSiteRow);
            }
            DataRow siteRow = TestCountTable_ForRepair.Rows[(int)RowIndexByKey[siteKey]];

            if (!RowIndexByKey.ContainsKey(totalKey))
            {
                RowIndexByKey.Add(totalKey, TestCountTable_ForRepair.Rows.Count);
                DataRow newTotalRow = TestCountTable_ForRepair.NewRow();
                newTotalRow[StringTable.StringTable.Lookup(498)] = TestCountTable_ForRepair.Rows.Count;
                newTotalRow[StringTable.StringTable.Lookup(806)] = 0;
                newTotalRow[StringTable.StringTable.Lookup(816)] = 0;
                newTotalRow[StringTable.StringTable.Lookup(638)] = 255;
                newTotalRow[StringTable.StringTable.Lookup(658)] = 255;
                newTotalRow[StringTable.StringTable.Lookup(506)] = testNumber;
                newTotalRow[StringTable.StringTable.Lookup(546)] = 'F';
                newTotalRow[StringTable.StringTable.Lookup(3016)] = 0;
                newTotalRow[StringTable.StringTable.Lookup(3036)] = 0;
                newTotalRow[StringTable.StringTable.Lookup(3056)] = 0;
                newTotalRow[StringTable.StringTable.Lookup(526)] = testText;
                newTotalRow[StringTable.StringTable.Lookup(3076)] = "";
                TestCountTable_ForRepair.Rows.Add(newTotalRow);
            }
            DataRow totalRow = TestCountTable_ForRepair.Rows[(int)RowIndexByKey[totalKey]];

            siteRow[StringTable.StringTable.Lookup(3016)] = (uint)(siteRow[StringTable.StringTable.Lookup(3016)]) + 1;
            totalRow[StringTable.StringTable.Lookup(3016)] = (uint)(totalRow[StringTable.StringTable.Lookup(3016)]) + 1;

            if ((testFlags & 0x80) != 0)
            {
                siteRow[StringTable.StringTable.Lookup(3036)] = (uint)(siteRow[StringTable.StringTable.Lookup(3036)]) + 1;
                totalRow[StringTable.StringTable.Lookup(3036)] = (uint)(totalRow[StringTable.StringTable.Lookup(3036)]) + 1;
            }
            SkipRemainder(BytesConsumed);
        }
        /// <summary>
        /// Estimates a sample rate as the span between two aggregate values of CurrentResultTable
        /// divided by its row count. Returns 0 for an empty table and 1 when the aggregates can't
        /// be parsed as integers.
        /// </summary>
        public int GetStdfSampleRate()
        {
            int rowCount = CurrentResultTable.Rows.Count;
            // DataTable.Compute evaluates an aggregate expression over all rows; the empty second
            // argument applies no row filter.
            object maxValue = CurrentResultTable.Compute(StringTable.StringTable.Lookup(36832), "");
            object minValue = CurrentResultTable.Compute(StringTable.StringTable.Lookup(36860), "");
            int rate = 1;

            if (rowCount > 0)
            {
                try
                {
                    // Integer division truncates. For example, values 100 and 1 with 25 rows give
                    // (100 - 1 + 1) / 25 = 4, and with 30 rows give 100 / 30 = 3.
                    rate = (int.Parse(maxValue.ToString()) - int.Parse(minValue.ToString()) + 1) / rowCount;
                }
                catch (Exception ex)
                {
                    string s = ex.ToString();
                }
            }
            else
            {
                rate = 0;
            }
            return rate;
        }
        /// <summary>
        /// Returns a new array with the bytes in reverse order, leaving source as it was. {1, 2, 3}
        /// becomes {3, 2, 1}, and an empty array gives an empty array.
        /// </summary>
        private byte[] ReverseBytes(byte[] source)
        {
            byte[] reversed = new byte[source.Length];
            for (int index = source.Length - 1; index >= 0; index--)
            {
                // Source position index lands at Length - index - 1, so the last source byte goes
                // to position 0.
                reversed[source.Length - index - 1] = source[index];
            }
            return reversed;
        }
        /// <summary>
        /// Looks up the result table of the lot at row GlobalLID of LotInfoTable and selects its
        /// rows with Filter in a set sort order. It counts soft and hard bins per die, treating a
        /// die that repeats its predecessor's coordinates as a retest. The returned DataSet holds a
        /// table cloned from BinInfoTable.
        /// </summary>
        public DataSet RecoverWaferSummaryFromPRR(string Filter, int GlobalLID)
        {
            DataSet ds = new DataSet();

            // Clone copies the schema of BinInfoTable but none of its rows.
            DataTable BinInfoWaferSummaryTable = BinInfoTable.Clone();

            #region To Collection All PRR to Construct WaferSummary Table

            BinInfoWaferSummaryTable.TableName = StringTable.StringTable.Lookup(17056);

            string lotName = LotInfoTable.Rows[GlobalLID][StringTable.StringTable.Lookup(940)].ToString();
            // The lot name found in LotInfoTable picks which table of ResultDataTables to read.
            int dataTableIndex = (int)tableIndexByLot[lotName];

            Dictionary<string, int> SoftBinWaferSummary = new Dictionary<string, int>();
            Dictionary<string, int> HardBinWaferSummray = new Dictionary<string, int>();

            // DataTable.Select applies Filter as a row filter and the second argument as a sort
            // order.
            DataRow[] FilterArr = ResultDataTables.Tables[dataTableIndex].Select(Filter, StringTable.StringTable.Lookup(36888));

            short LotLastDieX = 0;
            short LotLastDieY = 0;

            ushort LastHardBin = 0;
            ushort LastSoftBin = 0;


            for (int x = 0; x < FilterArr.Length; x++)
            {
                object X = FilterArr[x][StringTable.StringTable.Lookup(806)];
                object Y = FilterArr[x][StringTable.StringTable.Lookup(816)];
                object SITE_NUM = FilterArr[x][StringTable.StringTable.Lookup(638)];
                object TEST_T = FilterArr[x][StringTable.StringTable.Lookup(658)];

                short xCoord = (short)FilterArr[x][StringTable.StringTable.Lookup(678)];
                short yCoord = (short)FilterArr[x][StringTable.StringTable.Lookup(696)];
                ushort HardBin = (ushort)FilterArr[x][StringTable.StringTable.Lookup(714)];
                ushort SoftBin = (ushort)FilterArr[x][StringTable.StringTable.Lookup(734)];

                string HardBinKey = HardBin.ToString();
                string SoftBinKey = SoftBin.ToString();

                // Only the row just before is compared, so repeats of a die count as retests only
                // when the sort places them next to each other. The x != 0 check keeps the first
                // row from matching the starting (0, 0) coordinates.
                if (x != 0 && LotLastDieX == xCoord && LotLastDieY == yCoord)//Re-Test
                {
                    //RemoveSoftBin from Pre-Result
                    string LastSoftBinStr = LastSoftBin.ToString();
                    // The earlier result for this die is withdrawn before the new one is added.
                    // For example, die (3, 4) with soft bin 1 and then soft bin 5 ends with bin 1
                    // at 0 and bin 5 at 1.
                    SoftBinWaferSummary[LastSoftBinStr] = SoftBinWaferSummary[LastSoftBinStr] - 1;

                    string LastHardBinStr = LastHardBin.ToString();
                    HardBinWaferSummray[LastHardBinStr] = HardBinWaferSummray[LastHardBinStr] - 1;

                    if (SoftBinWaferSummary.ContainsKey(SoftBinKey))
                    {
                        SoftBinWaferSummary[SoftBinKey] = SoftBinWaferSummary[SoftBinKey] + 1;
                    }
                    else
                    {
                        SoftBinWaferSummary[SoftBinKey] = 1;
                    }

                    if (HardBinWaferSummray.ContainsKey(HardBinKey))
                    {
                        HardBinWaferSummray[HardBinKey] = HardBinWaferSummray[HardBinKey] + 1;
                    }
                    else
                    {
                        HardBinWaferSummray[HardBinKey] = 1;
                    }

                }
                else
                {
                    if (SoftBinWaferSummary.ContainsKey(SoftBinKey))
                    {
                        SoftBinWaferSummary[SoftBinKey] = SoftBinWaferSummary[SoftBinKey] + 1;
                    }
                    else
                    {
                        SoftBinWaferSummary[SoftBinKey] = 1;
                    }

                    if (HardBinWaferSummray.ContainsKey(HardBinKey))
                    {
                        HardBinWaferSummray[HardBinKey] = HardBinWaferSummray[HardBinKey] + 1;
                    }
                    else
                    {
                        HardBinWaferSummray[HardBinKey] = 1;
                    }
                }

                // Remembering this row's coordinates and bins lets the next row detect a retest
                // and undo exactly these counts.
                LotLastDieX = xCoord;
                LotLastDieY = yCoord;
                LastHardBin = HardBin;
                LastSoftBin = SoftBin;
            }

            ds.Tables.Add(BinInfoWaferSummaryTable);


            #endregion
            return ds;
        }
    }
}
