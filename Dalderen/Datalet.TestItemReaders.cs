/*
 * Parses group, test and repetition records from a FileStream into report state shared across the
 * Datalet class. Each reader sets u0DJAMyqcS to zero, passes it by reference to every read helper
 * and hands its final value to roKFXNN4W; the group reader also compares it with UeiJkipqGt before
 * each optional section. Group records keep field names per group key in ItemCodes and ItemNames,
 * register each parameter once in ChannelMap, CurrentTestInfoTable, I4PL0ELgKA and the lists of
 * fU9LrBEvfL, then write scaled values into those lists. Test and repetition records count started
 * and aborted runs in TestCountTable_ForRepair rows found through RowIndexByKey.
 */
using System;

using System.IO;

using System.Data;
using System.Collections.Generic;

namespace Dalderen
{
    public partial class Datalet
    {
        // Group item
        private void ReadGroupItem(FileStream stream)
        {
            uint itemIndex = BaseTestId;

            // Retrieve group number and use name
            u0DJAMyqcS = 0;
            // u0DJAMyqcS starts from zero for each record, and its value after the reads below
            // decides whether the optional configuration sections further down are read at all.
            uint groupNo = j896L9leo(stream, ref u0DJAMyqcS);
            bool isReserved = false;
            // Group numbers above 4294967290 (0xFFFFFFFA), that is the five values 0xFFFFFFFB to
            // 0xFFFFFFFF, are marked reserved: their parameters can still be registered below, but
            // their values are never written into the device lists.
            if (groupNo > 4294967290U) isReserved = true;
            // Each call takes the next field from the stream, so the order and count of these
            // reads must match the record layout.
            byte slot = EENdWLhD6(stream, ref u0DJAMyqcS);
            byte deviceNo = EENdWLhD6(stream, ref u0DJAMyqcS);
            byte flags = yyNGGxEIg(stream, ref u0DJAMyqcS);

            // If this is a group in use
            if (LKgL9LA1Fl.ContainsKey(deviceNo))
            {
                // Reached only when deviceNo is a key of LKgL9LA1Fl; for any other device the rest
                // of the record is left unread and control goes straight to roKFXNN4W.
                itemIndex = (uint)LKgL9LA1Fl[deviceNo];

                // Retrieve parameter information
                byte paramGroup = yyNGGxEIg(stream, ref u0DJAMyqcS);
                // Both counts are ushort, so 0 to 65535; a zero count gives empty arrays and skips
                // every loop that depends on it.
                ushort paramCount = kTsjuD4Ma(stream, ref u0DJAMyqcS);
                ushort valueCount = kTsjuD4Ma(stream, ref u0DJAMyqcS);

                // Convert parameter indices
                byte[] paramIndices = new byte[paramCount];
                // Two indices are packed per read
                for (int i = 0; i < paramCount; i++)
                {
                    // Each read yields at least two bytes and the loop advances i twice per pass,
                    // so paramCount 5 takes three reads filling indices 0-1, 2-3 and 4, and the
                    // second byte of the last read is dropped.
                    byte[] packed = mwHAS3wHG(stream, ref u0DJAMyqcS);
                    paramIndices[i] = packed[0];
                    i++;
                    if (i < paramCount)
                    {
                        paramIndices[i] = packed[1];
                    }
                }

                // Retrieve parameter values
                object[] values = new object[valueCount];
                float[] rawValues = new float[valueCount];
                for (int i = 0; i < valueCount; i++)
                {
                    // A NaN reading becomes DBNull; any other value is stored as a boxed float,
                    // which the (float) cast used when writing device slots relies on.
                    rawValues[i] = vQFiy0g7y(stream, ref u0DJAMyqcS);
                    if (Single.IsNaN(rawValues[i])) values[i] = DBNull.Value;
                    else values[i] = rawValues[i];
                }
                // If it's a repetition, set parameters to null
                if ((flags & 4) == 4)
                {
                    // The values were already read above, so the stream stays aligned; flag 0x04
                    // only blanks them, so the later loop writes DBNull into every slot.
                    for (int i = 0; i < valueCount; i++)
                    {
                        values[i] = DBNull.Value;
                    }
                }

                // Retrieve field indices
                ushort[] fieldIndices = new ushort[paramCount];

                // Retrieve names for title row
                string groupName = NpbDAQvtO(stream, ref u0DJAMyqcS).Trim().Replace("POS ", "").Replace("NEG ", "");
                // Clip qualitative result text at delimiter
                if (!string.IsNullOrEmpty(groupName))
                {
                    // Example: a raw name " POS Glucose <5" is trimmed, loses every "POS " and
                    // "NEG " occurrence anywhere in the string, giving "Glucose <5", and is then
                    // cut before '<' to "Glucose".
                    int cut = groupName.IndexOfAny(new char[] { '<', '>' });
                    if (cut > -1)
                    {
                        groupName = groupName.Substring(0, cut).Trim();
                    }
                }
                // Group 12 named "Glucose" gives the key "12_Glucose"; this key indexes ItemCodes
                // and ItemNames, so the same name under another group number is a separate entry.
                string groupKey = groupNo.ToString() + "_";
                groupKey += groupName;
                string groupText = NpbDAQvtO(stream, ref u0DJAMyqcS);

                // Parameters
                bool configRead = false;
                // These defaults are what later steps see when the configuration section is
                // absent: configRead stays false, so no parameter is registered, and exponent
                // stays 0.
                byte configFlags = 0;
                sbyte exponent = 0;
                object calMinDisplay = null;
                object calMaxDisplay = null;
                object calMinStored = null;
                object calMaxStored = null;
                float reserved1 = 0;
                float reserved2 = 0;
                string itemId = "";
                string controlItemId = "";
                string positiveItemId = "";
                string negativeItemId = "";
                string storageId = "";
                object calLower = null;
                object calUpper = null;

                // Parameter configuration
                if (u0DJAMyqcS < UeiJkipqGt)
                {
                    // This lookup result is not used further; ItemCodes[groupKey] is overwritten
                    // below whenever paramCount is above zero.
                    bool isKnownGroup = ItemCodes.ContainsKey(groupKey);
                    // Entered only when u0DJAMyqcS is still below UeiJkipqGt after the names;
                    // otherwise the record carries values but no configuration.
                    configFlags = yyNGGxEIg(stream, ref u0DJAMyqcS);
                    exponent = CE74jMiVH(stream, ref u0DJAMyqcS);
                    calMinDisplay = CE74jMiVH(stream, ref u0DJAMyqcS);
                    calMaxDisplay = CE74jMiVH(stream, ref u0DJAMyqcS);
                    calMinStored = vQFiy0g7y(stream, ref u0DJAMyqcS);
                    calMaxStored = vQFiy0g7y(stream, ref u0DJAMyqcS);
                    reserved1 = vQFiy0g7y(stream, ref u0DJAMyqcS);
                    reserved2 = vQFiy0g7y(stream, ref u0DJAMyqcS);
                    // Flag 0x40 blanks both minimum limits and 0x80 both maximum limits; the
                    // floats are read before this, so the stream position does not depend on these
                    // two bits.
                    if ((configFlags & 0x40) != 0)
                    {
                        calMinStored = DBNull.Value;
                        calMinDisplay = DBNull.Value;
                    }
                    if ((configFlags & 0x80) != 0)
                    {
                        calMaxStored = DBNull.Value;
                        calMaxDisplay = DBNull.Value;
                    }
                    // configRead is set whenever this section is entered, so registration below
                    // then depends only on ItemNames holding groupKey, which may come from this
                    // record or an earlier one.
                    configRead = true;

                    fieldIndices = new ushort[paramCount];
                    // Retrieve field indices
                    if (u0DJAMyqcS < UeiJkipqGt)
                    {
                        for (int i = 0; i < paramCount; i++)
                        {
                            // Field indices are read only if a second UeiJkipqGt check passes;
                            // otherwise fieldIndices keeps its zeros and, with paramCount above
                            // zero, ItemCodes is filled with code 0.
                            fieldIndices[i] = kTsjuD4Ma(stream, ref u0DJAMyqcS);
                        }
                    }
                    // Record field indices
                    if (paramCount > 0)
                    {
                        // The lists are replaced, not appended to, so the last configuration read
                        // for a group key wins. ItemNames gets a name only for indices found in
                        // NameByCode, so it can be shorter than paramCount.
                        ItemCodes[groupKey] = new List<ushort>();
                        ItemNames[groupKey] = new List<string>();
                        for (int i = 0; i < paramCount; i++)
                        {
                            ItemCodes[groupKey].Add(fieldIndices[i]);
                            if (NameByCode.ContainsKey(fieldIndices[i]))
                            {
                                // Presence is checked in NameByCode but the name is taken from
                                // PatternMap, so a code found in NameByCode must also be a key of
                                // PatternMap for this lookup to succeed.
                                ItemNames[groupKey].Add(PatternMap[fieldIndices[i]].ToString());
                            }
                        }
                        configRead = true;
                    }

                    // Extended data
                    if (u0DJAMyqcS < UeiJkipqGt)
                    {
                        // These five strings and the two limits are read in this order only when a
                        // third UeiJkipqGt check passes; itemId is the base of the stored unit id
                        // of new parameters.
                        itemId = NpbDAQvtO(stream, ref u0DJAMyqcS);
                        controlItemId = NpbDAQvtO(stream, ref u0DJAMyqcS);
                        positiveItemId = NpbDAQvtO(stream, ref u0DJAMyqcS);
                        negativeItemId = NpbDAQvtO(stream, ref u0DJAMyqcS);
                        storageId = NpbDAQvtO(stream, ref u0DJAMyqcS);
                        calLower = DBNull.Value;
                        // Unlike 0x40 and 0x80, flags 0x04 and 0x08 decide whether the lower and
                        // upper values are in the stream at all: when a bit is set nothing is read
                        // and the value stays DBNull.
                        if ((configFlags & 0x04) == 0)
                        {
                            calLower = vQFiy0g7y(stream, ref u0DJAMyqcS);
                        }
                        calUpper = DBNull.Value;
                        if ((configFlags & 0x08) == 0)
                        {
                            calUpper = vQFiy0g7y(stream, ref u0DJAMyqcS);
                        }
                    }
                }

                // Write values to report table, only if read completed now or previously
                if (configRead && ItemNames.ContainsKey(groupKey))
                {
                    // Runs when configuration was read in this record and ItemNames holds
                    // groupKey, which the lookup below needs.
                    for (int i = 0; i < valueCount; i++)
                    {
                        // Build parameter key
                        string paramKey = groupNo.ToString() + "_" + groupName + "_";
                        // The parameter key appends the i-th field name. This assumes
                        // ItemNames[groupKey] has at least valueCount entries whenever it is not
                        // empty.
                        if (ItemNames[groupKey].Count > 0) paramKey += ItemNames[groupKey][i];

                        // Add parameters
                        int paramId = CurrentTestInfoTable.Rows.Count;
                        // A new parameter's id is the row count before its row is added, so ids
                        // run 0, 1, 2 in step with CurrentTestInfoTable rows; a key already in
                        // ChannelMap reuses its id and adds nothing, so each parameter key is
                        // registered once.
                        if (ChannelMap.ContainsKey(paramKey))
                        {
                            paramId = (int)ChannelMap[paramKey];
                        }
                        else
                        {
                            ChannelMap.Add(paramKey, paramId);
                            // ExponentByIndex keeps the first exponent stored for an id; when one
                            // already exists it replaces the local exponent, which then also holds
                            // for later iterations of this loop.
                            if (!ExponentByIndex.ContainsKey(paramId))
                            {
                                ExponentByIndex.Add(paramId, exponent);
                            }
                            else
                            {
                                exponent = (sbyte)ExponentByIndex[paramId];
                            }
                            object scaledMin = calMinStored;
                            object scaledMax = calMaxStored;
                            string unitId = itemId;
                            // Stored limits are scaled by ten to the exponent, e.g. exponent -3
                            // turns 2500 into 2.5; DBNull limits stay DBNull, and HsZ1Nfb1C
                            // derives the unit id from itemId and the exponent.
                            if (exponent != 0)
                            {
                                unitId = HsZ1Nfb1C(itemId, exponent);
                                if (!calMinStored.Equals(DBNull.Value)) scaledMin = Convert.ToDouble(calMinStored) * Math.Pow(10, exponent);
                                if (!calMaxStored.Equals(DBNull.Value)) scaledMax = Convert.ToDouble(calMaxStored) * Math.Pow(10, exponent);
                            }

                            string displayGroupName = groupName;
                            // The display name appends the i-th field name, e.g. "Glucose_A"; with
                            // no field names, every value of the group shares the plain group
                            // name.
                            if (ItemNames[groupKey].Count > 0) displayGroupName = displayGroupName + "_" + ItemNames[groupKey][i];

                            // Create row in table (excluding result fields)
                            CurrentTestInfoTable.Rows.Add(new object[] {
                                paramId, // parameterId
                                groupNo, // groupId
                                displayGroupName, // groupName
                                "", // displayName
                                'M', // reportTypeCode
                                exponent, // valueExpMult
                                calMinDisplay, // calRangeMinInDisplayUnit
                                calMaxDisplay, // calRangeMaxInDisplayUnit
                                scaledMin, // calRangeMinInStoredUnit
                                scaledMax, // calRangeMaxInStoredUnit
                                unitId, // storedUnitId
                                null, // photo1
                                null // photo2
                            });
                            // Value column for the new parameter
                            I4PL0ELgKA.Columns.Add("c" + paramId.ToString(), typeof(double));
                            // Adding a column to I4PL0ELgKA is paired with appending DBNull to
                            // every device list in fU9LrBEvfL, so each list gains one slot per
                            // registered parameter and the indexed writes below stay in range.
                            foreach (byte deviceKey in fU9LrBEvfL.Keys)
                            {
                                fU9LrBEvfL[deviceKey].Add(DBNull.Value);
                            }
                        }
                    }
                }

                // Values are written for non-reserved groups whose field names are known, whether
                // registered by this record or an earlier one; parameter keys missing from
                // ChannelMap are skipped.
                if (!isReserved && ItemNames.ContainsKey(groupKey))
                {
                    // (if parameterId exists)
                    if (valueCount > 0)
                    {
                        for (int i = 0; i < valueCount; i++)
                        {
                            // Reset for each value so that a parameter without a stored exponent
                            // is written unscaled instead of with the previous parameter's
                            // exponent.
                            exponent = 0;
                            // Set new parameter to calculation result
                            string paramKey = groupNo.ToString() + "_" + groupName + "_";
                            if (ItemNames[groupKey].Count > 0) paramKey += ItemNames[groupKey][i];
                            if (ChannelMap.ContainsKey(paramKey))
                            {
                                int paramId = (int)ChannelMap[paramKey];
                                if (ExponentByIndex.ContainsKey(paramId)) exponent = (sbyte)ExponentByIndex[paramId];
                                // Slots are addressed at offset ColumnOffset plus the parameter id,
                                // matching the order in which the columns were added above.
                                if (values[i] == DBNull.Value) { fU9LrBEvfL[deviceNo][ColumnOffset + paramId] = DBNull.Value; continue; }
                                // The boxed float is unboxed and scaled, e.g. 1234 with exponent
                                // -2 is written as 12.34; fU9LrBEvfL must already hold deviceNo as
                                // a key, because it is only indexed here, never added.
                                fU9LrBEvfL[deviceNo][ColumnOffset + paramId] = (float)values[i] * Math.Pow(10, exponent);
                            }
                        }
                    }
                }
            }
            // roKFXNN4W receives the final u0DJAMyqcS for every group record, including those for
            // devices outside LKgL9LA1Fl whose body was not read.
            roKFXNN4W(u0DJAMyqcS);
        }

        // Test item
        private void ReadTestItem(FileStream stream)
        {
            // Reset before the first read so each test record starts from zero; the read order
            // fixes which stream field each local receives.
            u0DJAMyqcS = 0;
            uint testNo = j896L9leo(stream, ref u0DJAMyqcS); // testNo
            byte assayNr = EENdWLhD6(stream, ref u0DJAMyqcS); // assayNr
            byte deviceSerial = EENdWLhD6(stream, ref u0DJAMyqcS); // deviceSerial
            byte exitFlags = yyNGGxEIg(stream, ref u0DJAMyqcS); // exitFlags
            byte successCrit = yyNGGxEIg(stream, ref u0DJAMyqcS); // successCrit
            object resultValue = vQFiy0g7y(stream, ref u0DJAMyqcS); // overallResultValue
            string groupName = NpbDAQvtO(stream, ref u0DJAMyqcS); // groupName
            if (!string.IsNullOrEmpty(groupName))
            {
                // The name is cut at the first '<' or '>' as group names are, but no "POS " or
                // "NEG " text is removed here.
                int cut = groupName.IndexOfAny(new char[] { '<', '>' });
                if (cut > -1)
                {
                    groupName = groupName.Substring(0, cut).Trim();
                }
            }
            // BinLimitMap keeps the first name seen for a test number; later records with the same
            // number take that stored name instead of their own, so all rows for the number show
            // one name.
            if (!BinLimitMap.ContainsKey(testNo))
            {
                BinLimitMap.Add(testNo, groupName);
            }
            else
            {
                groupName = BinLimitMap[testNo].ToString();
            }

            // Count result in report table
            string deviceKey = testNo.ToString() + "_" + deviceSerial.ToString();
            // Test 7 on serial 3 gives "7_3" for the device row and "7_parent" for the summary row
            // shared by all serials of test 7.
            string parentKey = testNo.ToString() + "_parent";
            if (!RowIndexByKey.ContainsKey(deviceKey))
            {
                // Add row to new internal table
                RowIndexByKey.Add(deviceKey, TestCountTable_ForRepair.Rows.Count);
                // The index stored in RowIndexByKey and the rowKey column both equal Rows.Count
                // before the add, so they point at the new row as long as rows are only appended.
                DataRow newRow = TestCountTable_ForRepair.NewRow();
                newRow["rowKey"] = TestCountTable_ForRepair.Rows.Count;
                newRow["isParent"] = 0;
                newRow["assayRepCnt"] = 0;
                newRow["assayNr"] = assayNr;
                newRow["deviceSerial"] = deviceSerial;
                newRow["resultAssayNr"] = testNo;
                newRow["resultDeviceSerial"] = 'P'; // parent key
                newRow["resultRunStarted"] = 0;
                newRow["resultDone"] = 0;
                newRow["resultAborted"] = 0;
                newRow["groupName"] = groupName;
                newRow["signature"] = "";
                TestCountTable_ForRepair.Rows.Add(newRow);
            }
            DataRow row = TestCountTable_ForRepair.Rows[(int)RowIndexByKey[deviceKey]];
            if (!RowIndexByKey.ContainsKey(parentKey))
            {
                // Add row to new internal table
                RowIndexByKey.Add(parentKey, TestCountTable_ForRepair.Rows.Count);
                DataRow newParentRow = TestCountTable_ForRepair.NewRow();
                newParentRow["rowKey"] = TestCountTable_ForRepair.Rows.Count;
                newParentRow["isParent"] = 0;
                newParentRow["assayRepCnt"] = 0;
                // The summary row uses 255 for assay number and serial instead of a real device,
                // while isParent stays 0 as in the device row.
                newParentRow["assayNr"] = 255;
                newParentRow["deviceSerial"] = 255;
                newParentRow["resultAssayNr"] = testNo;
                newParentRow["resultDeviceSerial"] = 'P'; // parent key
                newParentRow["resultRunStarted"] = 0;
                newParentRow["resultDone"] = 0;
                newParentRow["resultAborted"] = 0;
                newParentRow["groupName"] = groupName;
                newParentRow["signature"] = "";
                TestCountTable_ForRepair.Rows.Add(newParentRow);
            }
            DataRow parentRow = TestCountTable_ForRepair.Rows[(int)RowIndexByKey[parentKey]];
            // Both counters are unboxed as uint, so these columns must be of type UInt32; the
            // parent row is incremented for every record, so it totals the device rows of the same
            // test number.
            row["resultRunStarted"] = (uint)row["resultRunStarted"] + 1;
            parentRow["resultRunStarted"] = (uint)parentRow["resultRunStarted"] + 1;
            // Exit flag 0x80 counts the run as aborted in the device row and the parent row alike.
            if ((exitFlags & 0x80) != 0)
            {
                row["resultAborted"] = (uint)row["resultAborted"] + 1;
                parentRow["resultAborted"] = (uint)parentRow["resultAborted"] + 1;
            }
            roKFXNN4W(u0DJAMyqcS);
        }

        // Repetition item
        private void ReadRepetitionItem(FileStream stream)
        {
            u0DJAMyqcS = 0;
            uint repetitionNo = j896L9leo(stream, ref u0DJAMyqcS); // repetitionNo
            // Repetition numbers from 0xFFFFFFFA upward, six values, skip the whole body; only the
            // number is read before roKFXNN4W is called.
            if (repetitionNo < 0xFFFFFFFA)
            {
                // Retrieve test overview
                byte locationCode = EENdWLhD6(stream, ref u0DJAMyqcS); // locationCode (traySlotNr)
                byte deviceSerial = EENdWLhD6(stream, ref u0DJAMyqcS); // deviceSerial

                // Retrieve hardware data
                byte exitFlags = yyNGGxEIg(stream, ref u0DJAMyqcS); // exitFlags
                byte successCrit = yyNGGxEIg(stream, ref u0DJAMyqcS); // successCrit

                // Retrieve result table
                ushort paramCount = kTsjuD4Ma(stream, ref u0DJAMyqcS); // paramCount
                ushort valueCount = kTsjuD4Ma(stream, ref u0DJAMyqcS); // valueCount
                byte[] paramIndices = new byte[paramCount];
                // Two indices are packed per read
                for (int i = 0; i < paramCount; i++)
                {
                    // Same packing as in group records: paramCount 3 takes two reads, and the
                    // second byte of the last read is dropped.
                    byte[] packed = mwHAS3wHG(stream, ref u0DJAMyqcS);
                    paramIndices[i] = packed[0];
                    i++;
                    if (i < paramCount)
                    {
                        paramIndices[i] = packed[1];
                    }
                }

                // Retrieve result values
                object[] values = new object[valueCount];
                for (int i = 0; i < valueCount; i++)
                {
                    // Unlike group records, NaN readings are kept as floats here; flag 0x04 below
                    // still blanks every value after all of them have been read.
                    values[i] = vQFiy0g7y(stream, ref u0DJAMyqcS);
                }
                // If it's a repetition, set parameters to null
                if ((exitFlags & 4) == 4)
                {
                    for (int i = 0; i < valueCount; i++)
                    {
                        values[i] = DBNull.Value;
                    }
                }

                ushort[] fieldIndices = new ushort[paramCount];

                // Retrieve signature
                string signature = NpbDAQvtO(stream, ref u0DJAMyqcS); // signature
                // Clip qualitative result text at delimiter
                if (!string.IsNullOrEmpty(signature))
                {
                    int cut = signature.IndexOfAny(new char[] { '<', '>' });
                    if (cut > -1)
                    {
                        signature = signature.Substring(0, cut).Trim();
                    }
                }
                // The signature goes into the same BinLimitMap as test names, so a repetition
                // number equal to a test number reuses whichever name was stored first for that
                // number.
                if (!BinLimitMap.ContainsKey(repetitionNo))
                {
                    BinLimitMap.Add(repetitionNo, signature);
                }
                else
                {
                    signature = BinLimitMap[repetitionNo].ToString();
                }

                // Count result in report table
                string deviceKey = repetitionNo.ToString() + "_" + deviceSerial.ToString();
                // Keys are built as for tests, e.g. "7_3" and "7_parent", in the same
                // RowIndexByKey, so equal numbers count into the same rows; rows first created
                // here carry 'M' instead of 'P'.
                string parentKey = repetitionNo.ToString() + "_parent";
                if (!RowIndexByKey.ContainsKey(deviceKey))
                {
                    // Add row to new internal table
                    RowIndexByKey.Add(deviceKey, TestCountTable_ForRepair.Rows.Count);
                    DataRow newRow = TestCountTable_ForRepair.NewRow();
                    newRow["rowKey"] = TestCountTable_ForRepair.Rows.Count;
                    newRow["isParent"] = 0;
                    newRow["assayRepCnt"] = 0;
                    newRow["assayNr"] = locationCode;
                    newRow["deviceSerial"] = deviceSerial;
                    newRow["resultAssayNr"] = repetitionNo;
                    newRow["resultDeviceSerial"] = 'M'; // parent key
                    newRow["resultRunStarted"] = 0;
                    newRow["resultDone"] = 0;
                    newRow["resultAborted"] = 0;
                    newRow["groupName"] = signature;
                    newRow["signature"] = "";
                    TestCountTable_ForRepair.Rows.Add(newRow);
                }
                DataRow row = TestCountTable_ForRepair.Rows[(int)RowIndexByKey[deviceKey]];
                if (!RowIndexByKey.ContainsKey(parentKey))
                {
                    // Add row to new internal table
                    RowIndexByKey.Add(parentKey, TestCountTable_ForRepair.Rows.Count);
                    DataRow newParentRow = TestCountTable_ForRepair.NewRow();
                    newParentRow["rowKey"] = TestCountTable_ForRepair.Rows.Count;
                    newParentRow["isParent"] = 0;
                    newParentRow["assayRepCnt"] = 0;
                    newParentRow["assayNr"] = 255;
                    newParentRow["deviceSerial"] = 255;
                    newParentRow["resultAssayNr"] = repetitionNo;
                    newParentRow["resultDeviceSerial"] = 'M'; // parent key
                    newParentRow["resultRunStarted"] = 0;
                    newParentRow["resultDone"] = 0;
                    newParentRow["resultAborted"] = 0;
                    newParentRow["groupName"] = signature;
                    // Only a parent row created by a repetition gets the signature in its
                    // signature column; device rows keep an empty string.
                    newParentRow["signature"] = signature;
                    TestCountTable_ForRepair.Rows.Add(newParentRow);
                }
                DataRow parentRow = TestCountTable_ForRepair.Rows[(int)RowIndexByKey[parentKey]];
                // Counting matches ReadTestItem: one started run per record in both rows, plus an
                // abort in both when exit flag 0x80 is set.
                row["resultRunStarted"] = (uint)row["resultRunStarted"] + 1;
                parentRow["resultRunStarted"] = (uint)parentRow["resultRunStarted"] + 1;
                if ((exitFlags & 0x80) != 0)
                {
                    row["resultAborted"] = (uint)row["resultAborted"] + 1;
                    parentRow["resultAborted"] = (uint)parentRow["resultAborted"] + 1;
                }
            }
            roKFXNN4W(u0DJAMyqcS);
        }
    }
}
