/*
 * Parses four kinds of binary test records from a FileStream into shared per-site tables. Each
 * reader restarts @BytesConsumed, passes it by reference through every field read, and compares it
 * with @RecordLength to decide whether optional trailing fields are present. At the end it hands
 * the consumed count to SkipRemainder. The per-site counter @EntryCounts gives each test its
 * index, which selects a row in @CurrentTestInfoTable, a column "R"+index in @CurrentResultTable,
 * and a slot at @ColumnOffset+index in that site's @RecordsByEntry list. ReadTestCountBlock
 * instead accumulates execution and fail counts into @TestCountTable_ForRepair.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.IO;
using System.Drawing.Imaging;
using System.Xml.XPath;
using MathNet.Numerics.LinearAlgebra;

namespace Ixranix
{
    public partial class Datalet : System.Windows.Forms.Control
    {
        private void ReadAnalogBlock(System.IO.FileStream stream)
        {
            // Starts from @BaseTestId and is replaced by the site's key when the site is tracked.
            System.UInt32 entryId = @BaseTestId;
            // Reset per record so that the comparisons with @RecordLength below measure only this
            // record's bytes.
            @BytesConsumed = 0;
            System.UInt32 testNumber = ReadUInt32(stream, ref @BytesConsumed);
            System.Byte headNumber = ReadOctet(stream, ref @BytesConsumed);
            System.Byte siteNumber = ReadOctet(stream, ref @BytesConsumed);
            System.Byte testFlags = ReadByte(stream, ref @BytesConsumed);
            // The post-increment hands out the site's next test index and advances the counter for
            // every record, even one from a site that is not in @EntryKeys, so indexes stay in
            // step with record order. For example, the third record for site 2 gets index 2.
            System.Int32 testIndex = @EntryCounts[siteNumber]++;
            // When bit 128 of the test flags is set, only the first such test number per site is
            // kept, both in @BinSiteMap and in slot 16 of the site's record list. Later records
            // with the bit set leave both unchanged.
            if ((testFlags & 128) == 128) {
                if (!@BinSiteMap[siteNumber].HasValue) @BinSiteMap[siteNumber] = testNumber;
                if (@RecordsByEntry[siteNumber][16] == System.DBNull.Value)
                {
                    @RecordsByEntry[siteNumber][16] = testNumber;
                }
            }
            // Sites missing from @EntryKeys get only the counter and flag handling above, and the
            // rest of their record is left to SkipRemainder.
            if (@EntryKeys.ContainsKey(siteNumber))
            {
                entryId = (System.UInt32)@EntryKeys[siteNumber];
                System.Byte parmFlags = ReadByte(stream, ref @BytesConsumed);
                System.Single result = ReadFloat(stream, ref @BytesConsumed);
                System.Object value = result;
                // By De Morgan this blanks the value when flag bit 4 or bit 2 is set, or when the
                // reading is NaN. A blanked value is never written into the record list below.
                if (!((testFlags & 4) != 4 && (testFlags & 2) != 2) || Single.IsNaN(result))
                {
                    value = System.DBNull.Value;
                }

                // Normalizes the name using the inline-commented table strings: it trims the name,
                // removes spaces and "\0" characters, and turns "_" into "-".
                System.String testName = ReadCountedString(stream, ref @BytesConsumed).Trim().Replace(StringTable.StringTable.Lookup(36786) /* " " */, "").Replace(StringTable.StringTable.Lookup(10102) /* "\0" */, "").Replace(StringTable.StringTable.Lookup(34076) /* "_" */, StringTable.StringTable.Lookup(15454) /* "-" */);
                // With Flag_TrimTName set, the name is cut at the first '<' or '>' and trimmed
                // again. For example, "VDD<max>" becomes "VDD" and "<x>" becomes an empty string.
                if (Flag_TrimTName && !String.IsNullOrEmpty(testName))
                {
                    int cutIndex = testName.IndexOfAny(new char[] { '<', '>' });
                    if (cutIndex > -1)
                    {
                        testName = testName.Substring(0, cutIndex).Trim();
                    }
                }
                // Fields after the name are optional. Each group is read only while the bytes
                // consumed stay below @RecordLength.
                if (@BytesConsumed < @RecordLength)
                {
                    System.String alarmId = ReadCountedString(stream, ref @BytesConsumed);
                }
                if (@BytesConsumed < @RecordLength)
                {
                    System.Byte optFlags = ReadByte(stream, ref @BytesConsumed);
                    @CurrentScale = ReadSByte(stream, ref @BytesConsumed);
                    @DefaultLotValue = ReadSByte(stream, ref @BytesConsumed);
                    @DefaultWaferValue = ReadSByte(stream, ref @BytesConsumed);
                    @DefaultSiteValue = ReadFloat(stream, ref @BytesConsumed);
                    @DefaultPartValue = ReadFloat(stream, ref @BytesConsumed);
                    // Flag bit 64 blanks the lot and site defaults, and bit 128 blanks the wafer
                    // and part defaults. Separately, an infinite or NaN float default is also
                    // blanked.
                    if ((optFlags & 64) == 64)
                    {
                        @DefaultLotValue = System.DBNull.Value;
                        @DefaultSiteValue = System.DBNull.Value;
                    }
                    if (((@DefaultSiteValue != System.DBNull.Value) && ((Single.IsInfinity(((System.Single)(@DefaultSiteValue))) || Single.IsNaN(((System.Single)(@DefaultSiteValue))))))) @DefaultSiteValue = System.DBNull.Value;
                    if ((optFlags & 128) == 128)
                    {
                        @DefaultWaferValue = System.DBNull.Value;
                        @DefaultPartValue = System.DBNull.Value;
                    }
                    if (((@DefaultPartValue != System.DBNull.Value) && ((Single.IsInfinity(((System.Single)(@DefaultPartValue))) || Single.IsNaN(((System.Single)(@DefaultPartValue))))))) @DefaultPartValue = System.DBNull.Value;
                    @Unit = ReadCountedString(stream, ref @BytesConsumed);
                    // The first scale seen for a test index is kept. Later records for the same
                    // index reuse the stored exponent, so every value of one column is scaled
                    // alike.
                    if (!@ExponentByIndex.ContainsKey(testIndex))
                    {
                        @ExponentByIndex.Add(testIndex, @CurrentScale);
                    }
                    else
                    {
                        @CurrentScale = ((System.SByte)@ExponentByIndex[testIndex]);
                    }
                    // A non-zero scale rewrites the unit through ApplyUnitPrefix and multiplies
                    // the float defaults by 10^scale. For example, scale 3 turns 0.0025 into 2.5.
                    if ((@CurrentScale != 0))
                    {
                        @Unit = ApplyUnitPrefix(@Unit, @CurrentScale);
                        if (!(@DefaultSiteValue == System.DBNull.Value)) @DefaultSiteValue = System.Convert.ToDouble(@DefaultSiteValue) * System.Math.Pow(10, @CurrentScale);
                        if (!(@DefaultPartValue == System.DBNull.Value)) @DefaultPartValue = System.Convert.ToDouble(@DefaultPartValue) * System.Math.Pow(10, @CurrentScale);
                    }
                    // Adds the info row with the defaults only when this index has no row yet. A
                    // new result column also appends a DBNull to every site's list, which keeps
                    // all lists the same length as the column set.
                    if (!(testIndex < @CurrentTestInfoTable.Rows.Count))
                    {
                        @CurrentTestInfoTable.Rows.Add(new System.Object[] { testIndex, testNumber, testName, "", 'P', @CurrentScale, @DefaultLotValue, @DefaultWaferValue, @DefaultSiteValue, @DefaultPartValue, @Unit, null, null });
                        @CurrentResultTable.Columns.Add("R" + testIndex.ToString(), typeof(System.Single));
                        foreach (System.Byte key in @RecordsByEntry.Keys)
                        {
                            @RecordsByEntry[key].Add(System.DBNull.Value);
                        }
                    }
                }
                if (testIndex == @CurrentTestInfoTable.Rows.Count)
                {
                    @CurrentTestInfoTable.Rows.Add(new System.Object[] { testIndex, testNumber, testName, "", 'P', null, null, null, null, null, null, null, null });
                    @CurrentResultTable.Columns.Add("R" + testIndex.ToString(), typeof(System.Single));
                    foreach (System.Byte key in @RecordsByEntry.Keys)
                    {
                        @RecordsByEntry[key].Add(System.DBNull.Value);
                    }
                }
                // A row for this index may still be missing when testIndex is more than one past
                // the table's row count. In that case the value is dropped.
                if ((testIndex < @CurrentTestInfoTable.Rows.Count))
                {
                    @CurrentScale = 0;
                    if (@ExponentByIndex.ContainsKey(testIndex)) @CurrentScale = ((System.SByte)@ExponentByIndex[testIndex]);
                    // The stored exponent, or 0 when none exists (a factor of 1), is applied again
                    // here to the raw result before it is placed at @ColumnOffset+testIndex.
                    if (!(value == System.DBNull.Value))
                    {
                        value = System.Convert.ToDouble(value) * System.Math.Pow(10, @CurrentScale);
                        @RecordsByEntry[siteNumber][@ColumnOffset + testIndex] = value;
                    }
                }
            }
            // Called on every path, so the stream is positioned after this record even when the
            // site was untracked or optional fields were absent.
            SkipRemainder(@BytesConsumed);
        }
        /// <summary>
        /// Reads one functional test record. It registers an 'F' test column and stores 1 when flag
        /// bit 128 is set, or 0 otherwise. It can also copy the vector name into slot 15 of the
        /// site's list.
        /// </summary>
        private void ReadDigitalBlock(System.IO.FileStream stream)
        {
            System.UInt32 entryId = @BaseTestId;
            @BytesConsumed = 0;
            System.UInt32 testNumber = ReadUInt32(stream, ref @BytesConsumed);
            System.Byte headNumber = ReadOctet(stream, ref @BytesConsumed);
            System.Byte siteNumber = ReadOctet(stream, ref @BytesConsumed);
            System.Byte testFlags = ReadByte(stream, ref @BytesConsumed);
            // Same per-site index allocation as in ReadAnalogBlock, done before the @EntryKeys
            // check.
            System.Int32 testIndex = @EntryCounts[siteNumber]++;
            // Stays 0 unless flag bit 128 is set, in which case it becomes 1 and the bin-site
            // bookkeeping below also runs.
            System.Single failValue = 0;
            if ((testFlags & 128) == 128)
            {
                failValue = 1;
                if (!@BinSiteMap[siteNumber].HasValue) @BinSiteMap[siteNumber] = testNumber;
                if (@RecordsByEntry[siteNumber][16] == System.DBNull.Value)
                {
                    @RecordsByEntry[siteNumber][16] = testNumber;
                }
            }
            if (@EntryKeys.ContainsKey(siteNumber))
            {
                entryId = (System.UInt32)@EntryKeys[siteNumber];
                // Each nested @RecordLength check lets a shorter record stop cleanly after any
                // complete group of fields.
                if (@BytesConsumed < @RecordLength)
                {
                    System.Byte optFlags = ReadByte(stream, ref @BytesConsumed);
                    System.UInt32 cycleCount = ReadUInt32(stream, ref @BytesConsumed);
                    System.UInt32 relativeAddress = ReadUInt32(stream, ref @BytesConsumed);
                    System.UInt32 repeatCount = ReadUInt32(stream, ref @BytesConsumed);
                    System.UInt32 failCount = ReadUInt32(stream, ref @BytesConsumed);
                    System.Int32 xFailAddress = ReadInt32(stream, ref @BytesConsumed);
                    System.Int32 yFailAddress = ReadInt32(stream, ref @BytesConsumed);
                    System.Int16 vectorOffset = ReadInt16(stream, ref @BytesConsumed);
                    // The two counts are read first, and each one governs an index list and a
                    // packed state list that follow.
                    if (@BytesConsumed < @RecordLength)
                    {
                        System.UInt16 returnCount = ReadUInt16(stream, ref @BytesConsumed);
                        System.UInt16 programCount = ReadUInt16(stream, ref @BytesConsumed);
                        System.UInt16[] indexes;
                        System.Byte[] states;
                        System.UInt16 stateCount;
                        // A list is read only if its count is smaller than the bytes left in the
                        // record. A count of n reads n UInt16 indexes and then (n+1)/2 octets, so
                        // n = 5 reads 5 indexes and 3 octets.
                        if (returnCount < @RecordLength - @BytesConsumed)
                        {
                            indexes = new System.UInt16[returnCount];
                            for (int k = 0; k < returnCount; k++)
                            {
                                indexes[k] = ReadUInt16(stream, ref @BytesConsumed);
                            }
                            stateCount = (System.UInt16)((returnCount + 1) / 2);
                            states = new System.Byte[stateCount];
                            for (int k = 0; k < stateCount; k++)
                            {
                                states[k] = ReadOctet(stream, ref @BytesConsumed);
                            }
                        }
                        // Uses the same size guard and layout as the first list, this time driven
                        // by the second count.
                        if (programCount < @RecordLength - @BytesConsumed)
                        {
                            indexes = new System.UInt16[programCount];
                            for (int k = 0; k < programCount; k++)
                            {
                                indexes[k] = ReadUInt16(stream, ref @BytesConsumed);
                            }
                            stateCount = (System.UInt16)((programCount + 1) / 2);
                            states = new System.Byte[stateCount];
                            for (int k = 0; k < stateCount; k++)
                            {
                                states[k] = ReadOctet(stream, ref @BytesConsumed);
                            }
                        }
                        // The name fields and the result store are reached only when bytes remain
                        // after both lists. Otherwise this record registers no column and stores
                        // no value.
                        if (@BytesConsumed < @RecordLength)
                        {
                            System.Byte[] failPins = ReadBitArray(stream, ref @BytesConsumed);
                            System.String vectorName = ReadCountedString(stream, ref @BytesConsumed);
                            System.String timeSet = ReadCountedString(stream, ref @BytesConsumed);
                            System.String opCode = ReadCountedString(stream, ref @BytesConsumed);
                            // Only spaces are removed here. "\0" and "_" are kept as they are,
                            // unlike in the other two readers.
                            System.String testName = ReadCountedString(stream, ref @BytesConsumed).Trim().Replace(StringTable.StringTable.Lookup(36786) /* " " */, "");
                            if (Flag_TrimTName && !String.IsNullOrEmpty(testName))
                            {
                                int cutIndex = testName.IndexOfAny(new char[] { '<', '>' });
                                if (cutIndex > -1)
                                {
                                    testName = testName.Substring(0, cutIndex).Trim();
                                }
                            }
                            // Registers an 'F' row with the two float limits set to 0 and the
                            // other limit fields set to DBNull. As elsewhere, it also appends a
                            // DBNull slot to every site's list.
                            if (!(testIndex < @CurrentTestInfoTable.Rows.Count))
                            {
                                @CurrentTestInfoTable.Rows.Add(new System.Object[] { testIndex, testNumber, testName, "", 'F', System.DBNull.Value, System.DBNull.Value, System.DBNull.Value, 0, 0, System.DBNull.Value, null, null });
                                @CurrentResultTable.Columns.Add("R" + testIndex.ToString(), typeof(System.Single));
                                foreach (System.Byte key in @RecordsByEntry.Keys)
                                {
                                    @RecordsByEntry[key].Add(System.DBNull.Value);
                                }
                            }
                            // Stores the 0/1 value without scaling. Functional tests have no
                            // exponent entry.
                            if (testIndex < @CurrentTestInfoTable.Rows.Count) @RecordsByEntry[siteNumber][@ColumnOffset + testIndex] = failValue;
                            // When ChipIdType matches the inline-commented "DTR" string, the
                            // vector name goes into slot 15. An empty ChipID_DTR_Filter accepts
                            // any vector name. Otherwise the name must contain the filter text,
                            // and a later matching record overwrites an earlier one.
                            if (ChipIdType == StringTable.StringTable.Lookup(36792) /* "DTR" */ && (String.IsNullOrEmpty(ChipID_DTR_Filter) || vectorName.Contains(ChipID_DTR_Filter)))
                            {
                                @RecordsByEntry[siteNumber][15] = vectorName;
                            }
                        }
                        // The remaining optional strings and octet are read one level at a time,
                        // while the byte count allows.
                        if (@BytesConsumed < @RecordLength)
                        {
                            System.String alarmId = ReadCountedString(stream, ref @BytesConsumed);
                            if (@BytesConsumed < @RecordLength)
                            {
                                System.String programText = ReadCountedString(stream, ref @BytesConsumed);
                                if (@BytesConsumed < @RecordLength)
                                {
                                    System.String resultText = ReadCountedString(stream, ref @BytesConsumed);
                                    System.Byte patternNumber = ReadOctet(stream, ref @BytesConsumed);
                                }
                            }
                        }
                    }
                }
            }
            // Skips whatever this record still holds after the last field read, so the next record
            // starts aligned.
            SkipRemainder(@BytesConsumed);
        }
        /// <summary>
        /// Reads one multi-result test record and expands it into one 'M' column per result,
        /// starting at the test's index. It then advances the site counter past all of those
        /// columns so the next test gets a fresh index.
        /// </summary>
        private void ReadMultiValueBlock(System.IO.FileStream stream)
        {
            System.UInt32 entryId = @BaseTestId;
            @BytesConsumed = 0;
            System.UInt32 testNumber = ReadUInt32(stream, ref @BytesConsumed);
            var isReserved = false;
            if (testNumber > 4294967290)
            {
                isReserved = true;
            }
            System.Byte headNumber = ReadOctet(stream, ref @BytesConsumed);
            System.Byte siteNumber = ReadOctet(stream, ref @BytesConsumed);
            System.Byte testFlags = ReadByte(stream, ref @BytesConsumed);
            System.Int32 testIndex = @EntryCounts[siteNumber]++;
            if ((testFlags & 128) == 128)
            {
                if (!@BinSiteMap[siteNumber].HasValue) @BinSiteMap[siteNumber] = testNumber;
                if (@RecordsByEntry[siteNumber][16] == System.DBNull.Value)
                {
                    @RecordsByEntry[siteNumber][16] = testNumber;
                }
            }
            // As in the other readers, the body runs only for sites in @EntryKeys.
            if (@EntryKeys.ContainsKey(siteNumber))
            {
                entryId = (System.UInt32)@EntryKeys[siteNumber];
                System.Byte parmFlags = ReadByte(stream, ref @BytesConsumed);
                System.UInt16 returnCount = ReadUInt16(stream, ref @BytesConsumed);
                System.UInt16 resultCount = ReadUInt16(stream, ref @BytesConsumed);
                System.Byte[] returnStates = new System.Byte[returnCount];
                // Two return states come from each ReadNibbles call, and the body advances index a
                // second time. With returnCount 3, the calls fill states 0 and 1, then state 2,
                // and the second nibble is discarded because index 3 is not below 3.
                for (int index = 0; index < returnCount; index++)
                {
                    System.Byte[] nibbles = ReadNibbles(stream, ref @BytesConsumed);
                    returnStates[index] = nibbles[0];
                    index++;
                    if (index < returnCount)
                    {
                        returnStates[index] = nibbles[1];
                    }
                }
                System.Object[] values = new System.Object[resultCount];
                System.Single[] results = new System.Single[resultCount];
                for (int i = 0; i < resultCount; i++)
                {
                    results[i] = ReadFloat(stream, ref @BytesConsumed);
                    if (Single.IsNaN(results[i])) values[i] = System.DBNull.Value;
                    else values[i] = results[i];
                }
                // Flag bit 4 blanks every result of the record, whatever was read.
                if ((testFlags & 4) == 4)
                {
                    for (int i = 0; i < resultCount; i++)
                    {
                        values[i] = System.DBNull.Value;
                    }
                }
                System.UInt16[] returnIndexes = new System.UInt16[returnCount];
                // Trims the name and removes spaces and "\0", but keeps "_", which here also
                // serves as the separator for item-name suffixes.
                System.String testName = ReadCountedString(stream, ref @BytesConsumed).Trim().Replace(StringTable.StringTable.Lookup(36786) /* " " */, "").Replace(StringTable.StringTable.Lookup(10102) /* "\0" */, "");
                if (Flag_TrimTName && !String.IsNullOrEmpty(testName))
                {
                    int cutIndex = testName.IndexOfAny(new char[] { '<', '>' });
                    if (cutIndex > -1)
                    {
                        testName = testName.Substring(0, cutIndex).Trim();
                    }
                }
                System.String alarmId = ReadCountedString(stream, ref @BytesConsumed);
                System.Boolean isNewTest = false;
                System.Byte optFlags = 0;
                System.SByte scale = 0;
                System.Object lowScale = null, highScale = null, lowLimit = null, highLimit = null;
                System.Single startInput = 0, incrementInput = 0;
                System.String units = "", unitsInput = "", resultFormat = "", lowLimitFormat = "", highLimitFormat = "";
                System.Object lowSpec = null, highSpec = null;
                // The limit block is decoded only for the first record of a test index, which has
                // no item codes yet. Later records skip the same 20 bytes unread.
                if (@BytesConsumed < @RecordLength)
                {
                    // The key is the test index as a string, and @ItemNames uses the same key.
                    System.Boolean hasCodes = @ItemCodes.ContainsKey(testIndex.ToString());
                    if (!hasCodes)
                    {
                        optFlags = ReadByte(stream, ref @BytesConsumed);
                        scale = ReadSByte(stream, ref @BytesConsumed);
                        lowScale = ReadSByte(stream, ref @BytesConsumed);
                        highScale = ReadSByte(stream, ref @BytesConsumed);
                        lowLimit = ReadFloat(stream, ref @BytesConsumed);
                        highLimit = ReadFloat(stream, ref @BytesConsumed);
                        startInput = ReadFloat(stream, ref @BytesConsumed);
                        incrementInput = ReadFloat(stream, ref @BytesConsumed);
                        // Flag bit 64 blanks the low limit and low scale, and bit 128 blanks the
                        // high pair. A limit that is infinite or NaN is also blanked.
                        if ((optFlags & 64) != 0)
                        {
                            lowLimit = System.DBNull.Value;
                            lowScale = System.DBNull.Value;
                        }
                        if (lowLimit != System.DBNull.Value && (Single.IsInfinity((Single)lowLimit) || Single.IsNaN((Single)lowLimit))) lowLimit = System.DBNull.Value;
                        if ((optFlags & 128) != 0)
                        {
                            highLimit = System.DBNull.Value;
                            highScale = System.DBNull.Value;
                        }
                        if (highLimit != System.DBNull.Value && (Single.IsInfinity((Single)highLimit) || Single.IsNaN((Single)highLimit))) highLimit = System.DBNull.Value;
                        isNewTest = true;
                    }
                    else
                    {
                        // Twenty bytes are the four one-byte fields plus the four Single values
                        // that the other branch reads, so the position matches in both cases.
                        System.Byte[] skipped = new System.Byte[20];

                        stream.Read(skipped, 0, 20);
                        @BytesConsumed = @BytesConsumed + 20;
                    }
                    // The return indexes are read only when bytes remain. Otherwise they stay
                    // zero.
                    returnIndexes = new System.UInt16[returnCount];
                    if (@BytesConsumed < @RecordLength)
                    {
                        for (int i = 0; i < returnCount; i++)
                        {
                            returnIndexes[i] = ReadUInt16(stream, ref @BytesConsumed);
                        }
                    }
                    // Creates empty code and name lists the first time a test index is seen, so
                    // the lookups below never miss.
                    if (!@ItemCodes.ContainsKey(testIndex.ToString()))
                    {
                        @ItemCodes[testIndex.ToString()] = new System.Collections.Generic.List<ushort>();
                        @ItemNames[testIndex.ToString()] = new System.Collections.Generic.List<string>();
                    }
                    // The stored codes are replaced only when this record carries more of them
                    // than are stored, so a later shorter record keeps the longer list. A name is
                    // added only for a code found in @NameByCode, so the name list can be shorter
                    // than the code list.
                    if (@ItemCodes[testIndex.ToString()].Count < returnCount)
                    {
                        @ItemCodes[testIndex.ToString()].Clear();
                        @ItemNames[testIndex.ToString()].Clear();
                        for (int k = 0; k < returnCount; k++)
                        {
                            @ItemCodes[testIndex.ToString()].Add(returnIndexes[k]);
                            if (@NameByCode.ContainsKey(returnIndexes[k]))
                            {
                                @ItemNames[testIndex.ToString()].Add(@NameByCode[returnIndexes[k]].ToString());
                            }
                        }
                        isNewTest = true;
                    }
                    // Unit and format strings and the spec limits are read only on the first
                    // visit. The spec limits are optional: flag bits 4 and 8, when clear, each add
                    // one Single value.
                    if (!hasCodes)
                    {
                        units = ReadCountedString(stream, ref @BytesConsumed);
                        unitsInput = ReadCountedString(stream, ref @BytesConsumed);
                        resultFormat = ReadCountedString(stream, ref @BytesConsumed);
                        lowLimitFormat = ReadCountedString(stream, ref @BytesConsumed);
                        highLimitFormat = ReadCountedString(stream, ref @BytesConsumed);
                        lowSpec = System.DBNull.Value;
                        if ((optFlags & 4) == 0)
                        {
                            lowSpec = ReadFloat(stream, ref @BytesConsumed);
                        }
                        highSpec = System.DBNull.Value;
                        if ((optFlags & 8) == 0)
                        {
                            highSpec = ReadFloat(stream, ref @BytesConsumed);
                        }
                    }
                }
                // Set when limits were decoded or the item codes were refreshed. This is the only
                // time new rows and columns are created.
                if (isNewTest)
                {
                    // The first scale is kept per test index, as in ReadAnalogBlock. A stored
                    // exponent overrides the one just read.
                    if (!@ExponentByIndex.ContainsKey(testIndex))
                    {
                        @ExponentByIndex.Add(testIndex, scale);
                    }
                    else
                    {
                        scale = ((System.SByte)@ExponentByIndex[testIndex]);
                    }
                    System.Object scaledLow = lowLimit, scaledHigh = highLimit;
                    System.String scaledUnits = units;
                    // For example, with scale -3 a high limit of 1500 is stored as 1.5 and the
                    // unit passes through ApplyUnitPrefix. The unscaled limits are kept in
                    // lowLimit and highLimit.
                    if ((scale != 0))
                    {
                        scaledUnits = ApplyUnitPrefix(units, scale);
                        if (!(lowLimit == System.DBNull.Value)) scaledLow = System.Convert.ToDouble(lowLimit) * System.Math.Pow(10, scale);
                        if (!(highLimit == System.DBNull.Value)) scaledHigh = System.Convert.ToDouble(highLimit) * System.Math.Pow(10, scale);
                    }
                    // Result i goes into column testIndex+i. For example, test index 5 with 3
                    // results uses columns 5, 6 and 7.
                    System.Int32 columnIndex = testIndex;
                    for (int i = 0; i < resultCount; i++)
                    {
                        System.String itemName = testName;
                        // A result gets a suffix only if an item name exists at its position. For
                        // example, "IDD" with the name "CORE" becomes "IDD" + "_" + "CORE", and
                        // results past the name list keep the bare test name.
                        if (i < @ItemNames[testIndex.ToString()].Count)
                            itemName = itemName + StringTable.StringTable.Lookup(0) /* "_" */ + @ItemNames[testIndex.ToString()][i];
                        // Adds a row and column only for column indexes not yet registered. This
                        // also appends a DBNull slot to every site's list to keep the lists
                        // aligned.
                        if (!(columnIndex < @CurrentTestInfoTable.Rows.Count))
                        {
                            @CurrentTestInfoTable.Rows.Add(new System.Object[] { columnIndex, testNumber, itemName, "", 'M', scale, lowScale, highScale, scaledLow, scaledHigh, scaledUnits, null, null });
                            @CurrentResultTable.Columns.Add("R" + columnIndex.ToString(), typeof(System.Single));
                            foreach (System.Byte key in @RecordsByEntry.Keys)
                            {
                                @RecordsByEntry[key].Add(System.DBNull.Value);
                            }
                        }
                        columnIndex++;
                    }
                }
                if (!isReserved && @ItemNames.ContainsKey(testIndex.ToString()))
                {
                    if (resultCount > 0)
                    {
                        System.Int32 columnIndex = testIndex;
                        for (int i = 0; i < resultCount; i++)
                        {
                            scale = 0;
                            if (@ExponentByIndex.ContainsKey(testIndex)) scale = ((System.SByte)@ExponentByIndex[testIndex]);
                            // A blank result clears the slot. Any other result is multiplied by
                            // 10^scale using the exponent stored for the base test index.
                            if (values[i] == System.DBNull.Value) @RecordsByEntry[siteNumber][@ColumnOffset + columnIndex] = System.DBNull.Value;
                            else @RecordsByEntry[siteNumber][@ColumnOffset + columnIndex] = ((System.Single)values[i] * (System.Math.Pow(10, scale)));
                            columnIndex++;
                        }
                        @EntryCounts[siteNumber] = columnIndex;
                    }
                }
            }
            // Skips the spec fields and anything else left unread, which matters most on the path
            // where the first-visit fields were skipped.
            SkipRemainder(@BytesConsumed);
        }

        private void ReadTestCountBlock(System.IO.FileStream stream)
        {
            @BytesConsumed = 0;
            System.UInt32 testNumber = ReadUInt32(stream, ref @BytesConsumed);
            System.Byte siteNumber = ReadOctet(stream, ref @BytesConsumed);
            System.Byte binNumber = ReadOctet(stream, ref @BytesConsumed);
            System.Byte testFlags = ReadByte(stream, ref @BytesConsumed);
            System.Byte parmFlags = ReadByte(stream, ref @BytesConsumed);
            // The result is read only to move past it. It is not stored anywhere.
            System.Object result = ReadFloat(stream, ref @BytesConsumed);
            System.String testName = ReadCountedString(stream, ref @BytesConsumed);
            // The first name seen for a test number is kept, and later records for that number
            // take the stored name instead of their own.
            if (!@BinLimitMap.ContainsKey(testNumber))
            {
                @BinLimitMap.Add(testNumber, testName);
            }
            else
            {
                testName = @BinLimitMap[testNumber].ToString();
            }
            // Keys combine the test number with the bin (siteKey) or with "-0" (totalKey). For
            // example, test 1200 with bin 3 uses "1200-3" and "1200-0".
            System.String siteKey = testNumber.ToString() + StringTable.StringTable.Lookup(15454) /* "-" */ + binNumber.ToString();
            System.String totalKey = testNumber.ToString() + StringTable.StringTable.Lookup(36820) /* "-0" */;
            System.Data.DataRow siteRow;
            // @RowIndexByKey maps a key to the position of its row. The index is recorded before
            // the add, so it equals the new row's own position.
            if (!@RowIndexByKey.ContainsKey(siteKey))
            {
                @RowIndexByKey.Add(siteKey, @TestCountTable_ForRepair.Rows.Count);
                siteRow = @TestCountTable_ForRepair.NewRow();
                // "TI" receives the row count taken before the add, which is the same position as
                // stored in @RowIndexByKey.
                siteRow[StringTable.StringTable.Lookup(498) /* "TI" */] = @TestCountTable_ForRepair.Rows.Count;
                siteRow[StringTable.StringTable.Lookup(806) /* "TestNum" */] = 0;
                siteRow[StringTable.StringTable.Lookup(816) /* "AvgTestNum" */] = 0;
                siteRow[StringTable.StringTable.Lookup(638) /* "SiteNum" */] = siteNumber;
                siteRow[StringTable.StringTable.Lookup(658) /* "HardBin" */] = binNumber;
                siteRow[StringTable.StringTable.Lookup(506) /* "TestNumber" */] = testNumber;
                siteRow[StringTable.StringTable.Lookup(546) /* "TestType" */] = 'P';
                siteRow[StringTable.StringTable.Lookup(3016) /* "ExecCount" */] = 0;
                siteRow[StringTable.StringTable.Lookup(3036) /* "Fail_Count" */] = 0;
                siteRow[StringTable.StringTable.Lookup(3056) /* "Alarms" */] = 0;
                siteRow[StringTable.StringTable.Lookup(526) /* "TestName" */] = testName;
                siteRow[StringTable.StringTable.Lookup(3076) /* "CPU_TIME" */] = "";
                @TestCountTable_ForRepair.Rows.Add(siteRow);
            }
            // The row is fetched again by index on both the new and existing paths, so the counter
            // updates below work the same way in both cases.
            siteRow = @TestCountTable_ForRepair.Rows[(System.Int32)@RowIndexByKey[siteKey]];
            System.Data.DataRow totalRow;
            if (!@RowIndexByKey.ContainsKey(totalKey))
            {
                @RowIndexByKey.Add(totalKey, @TestCountTable_ForRepair.Rows.Count);
                totalRow = @TestCountTable_ForRepair.NewRow();

                totalRow[StringTable.StringTable.Lookup(498) /* "TI" */] = @TestCountTable_ForRepair.Rows.Count;
                totalRow[StringTable.StringTable.Lookup(806) /* "TestNum" */] = 0;
                totalRow[StringTable.StringTable.Lookup(816) /* "AvgTestNum" */] = 0;
                // The total row uses 255 for both site and bin, which sets it apart from the
                // per-bin rows.
                totalRow[StringTable.StringTable.Lookup(638) /* "SiteNum" */] = 255;
                totalRow[StringTable.StringTable.Lookup(658) /* "HardBin" */] = 255;
                totalRow[StringTable.StringTable.Lookup(506) /* "TestNumber" */] = testNumber;
                totalRow[StringTable.StringTable.Lookup(546) /* "TestType" */] = 'P';
                totalRow[StringTable.StringTable.Lookup(3016) /* "ExecCount" */] = 0;
                totalRow[StringTable.StringTable.Lookup(3036) /* "Fail_Count" */] = 0;
                totalRow[StringTable.StringTable.Lookup(3056) /* "Alarms" */] = 0;
                totalRow[StringTable.StringTable.Lookup(526) /* "TestName" */] = testName;
                totalRow[StringTable.StringTable.Lookup(3076) /* "CPU_TIME" */] = "";
                @TestCountTable_ForRepair.Rows.Add(totalRow);
            }
            totalRow = @TestCountTable_ForRepair.Rows[(System.Int32)@RowIndexByKey[totalKey]];

            // Every record adds one execution to both its per-bin row and its total row, so the
            // total row's count is the sum over all bins of that test number.
            siteRow[StringTable.StringTable.Lookup(3016) /* "ExecCount" */] = ((System.UInt32)siteRow[StringTable.StringTable.Lookup(3016) /* "ExecCount" */] + 1);
            totalRow[StringTable.StringTable.Lookup(3016) /* "ExecCount" */] = ((System.UInt32)totalRow[StringTable.StringTable.Lookup(3016) /* "ExecCount" */] + 1);
            // Flag bit 128 also adds one to the fail count of both rows.
            if ((testFlags & 128) != 0)
            {
                siteRow[StringTable.StringTable.Lookup(3036) /* "Fail_Count" */] = ((System.UInt32)siteRow[StringTable.StringTable.Lookup(3036) /* "Fail_Count" */] + 1);
                totalRow[StringTable.StringTable.Lookup(3036) /* "Fail_Count" */] = ((System.UInt32)totalRow[StringTable.StringTable.Lookup(3036) /* "Fail_Count" */] + 1);
            }
            // Positions the stream after this record, including any name bytes beyond those read.
            SkipRemainder(@BytesConsumed);
        }

    }
}
