/*
 * Parses several kinds of test records from a FileStream into state the Datalet shares across
 * calls. Each reader resets the counter u0DJAMyqcS and pulls fields in a fixed order through
 * helper calls that take it by ref. It compares the counter with UeiJkipqGt to decide whether
 * optional trailing fields are present. A test seen for the first time gets a row in
 * CurrentTestInfoTable, a float column "RID"+index in I4PL0ELgKA, a DBNull slot in every site list
 * of fU9LrBEvfL and a ChannelMap entry, after which its value is written into the site's list.
 * Every reader ends by passing the final counter to roKFXNN4W.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Dalderen
{
public partial class Datalet {

    //METHODS



    private void cmQbZdCPoX(System.IO.FileStream d) 
    {
        // headValue starts at BaseTestId and is replaced by the LKgL9LA1Fl entry for the site when
        // there is one.
        uint headValue = this.BaseTestId;
        // Every helper below takes this counter by ref, so it must start at zero for each record
        // before the later comparisons with UeiJkipqGt mean anything.
        u0DJAMyqcS = 0;

        // Test numbers above 4294967290 (the top five uint values, 4294967291 to 4294967295) still
        // register a test, but no averaged value is stored for them.
        uint testNumber = j896L9leo(d, ref u0DJAMyqcS);

        bool skipValues = false;
        if(testNumber > 4294967290) skipValues = true;

        byte headNumber = EENdWLhD6(d, ref u0DJAMyqcS);
        byte siteNumber = EENdWLhD6(d, ref u0DJAMyqcS);
        byte testFlags = yyNGGxEIg(d, ref u0DJAMyqcS);
        // The braces close on this line, so in this reader parsing goes on whether or not the site
        // is a key of LKgL9LA1Fl.
        if(LKgL9LA1Fl.ContainsKey(siteNumber)) {headValue = (uint) LKgL9LA1Fl[siteNumber];}

        byte parmFlags = yyNGGxEIg(d, ref u0DJAMyqcS);
        ushort returnCount = kTsjuD4Ma(d, ref u0DJAMyqcS);
        ushort resultCount = kTsjuD4Ma(d, ref u0DJAMyqcS);
        byte[] returnStates = new byte[returnCount];

        // Each mwHAS3wHG call yields two states, and i is advanced twice per pass. With
        // returnCount 3, the first call fills slots 0 and 1, the second fills slot 2, and its
        // second byte is dropped by the bounds check.
        for(int i = 0; i < returnCount; i++) 
{
            byte[] statePair = mwHAS3wHG(d, ref u0DJAMyqcS);
            returnStates[i] = statePair[0];
            i++;
            if (i < returnCount) {
                returnStates[i] = statePair[1];
            }
        }

        // Each entry holds the boxed float returned by vQFiy0g7y until flag bit 0x4 replaces all
        // of them with DBNull.
        object[] results = new object[resultCount];
        for(int i = 0; i < resultCount; i++) 
{
            results[i] = vQFiy0g7y(d, ref u0DJAMyqcS);
        }

        if ((testFlags & 0x4) == 0x4) 
{
            for(int i = 0; i < resultCount; i++) 
{
                results[i] = System.DBNull.Value;
            }
        }

        // This array is only a default; it is replaced with returnCount entries when the optional
        // tail is read or when ParamMap already holds indexes for the test.
        ushort[] returnIndexes = new ushort[resultCount];

        string testName = NpbDAQvtO(d, ref u0DJAMyqcS);
        if (!string.IsNullOrEmpty(testName)) 
{
            // The name is cut at the first '<' or '>' and trimmed, so "Vdd <pin3>" becomes "Vdd"
            // and tests that differ only in the bracketed part share one key.
            int bracketPos = testName.IndexOfAny(new char[] { '<', '>' });
            if (bracketPos > -1) 
{
                testName = testName.Substring(0, bracketPos).Trim();
            }
        }

        string alarmId = "";
        alarmId = NpbDAQvtO(d, ref u0DJAMyqcS);

        // Tests are keyed by number and cleaned name, for example 100 and "Vdd" give "100_Vdd".
        string testKey = testNumber.ToString() + "_" + testName;

        // A new test takes the current row count as its index. Because its row is appended right
        // away, the index always equals the row's position, which the Rows[testIndex] writes below
        // depend on.
        int testIndex = CurrentTestInfoTable.Rows.Count;
        if (ChannelMap.ContainsKey(testKey)) 
{
            testIndex = (int)ChannelMap[testKey];
        }
        else 
{
            CurrentTestInfoTable.Rows.Add(
                testIndex, 
                testNumber, 
                testName, 
                "", 
                'M', 
                null, null, null, null, null, null, null, null);
            I4PL0ELgKA.Columns.Add("RID" + testIndex.ToString(), typeof(float));

            // Every existing site list grows by one DBNull slot, so that position ColumnOffset +
            // testIndex exists in each list when a value is stored later.
            foreach(byte site in fU9LrBEvfL.Keys) 
{
                fU9LrBEvfL[site].Add(DBNull.Value);
            }

            ChannelMap.Add(testKey, testIndex);
        }

        // Limit and unit fields follow only when the counter has not yet reached UeiJkipqGt;
        // otherwise the test keeps whatever was stored for it earlier.
        if (u0DJAMyqcS < UeiJkipqGt) {
            byte optFlags = yyNGGxEIg(d, ref u0DJAMyqcS);
            sbyte resScale = CE74jMiVH(d, ref u0DJAMyqcS);
            object loScale = CE74jMiVH(d, ref u0DJAMyqcS);
            object hiScale = CE74jMiVH(d, ref u0DJAMyqcS);
            object loLimit = vQFiy0g7y(d, ref u0DJAMyqcS);
            object hiLimit = vQFiy0g7y(d, ref u0DJAMyqcS);
            float startIn = vQFiy0g7y(d, ref u0DJAMyqcS);
            float incrIn = vQFiy0g7y(d, ref u0DJAMyqcS);

            // Bit 0x40 clears the low limit and its scale, and bit 0x80 clears the high pair, so
            // those cells hold DBNull rather than the bytes read.
            if ((optFlags & 0x40) != 0) { loLimit = DBNull.Value; loScale = DBNull.Value; }
            if ((optFlags & 0x80) != 0) { hiLimit = DBNull.Value; hiScale = DBNull.Value; }

            returnIndexes = new ushort[returnCount];

            for(int i = 0; i < returnCount; i++) {
                returnIndexes[i] = kTsjuD4Ma(d, ref u0DJAMyqcS);
            }

            // Only the first set of return indexes read for a test is kept in ParamMap; later
            // records do not replace it.
            if(!ParamMap.ContainsKey(testIndex))
                ParamMap.Add(testIndex, returnIndexes);

            string units = NpbDAQvtO(d, ref u0DJAMyqcS);
            string unitsIn = NpbDAQvtO(d, ref u0DJAMyqcS);
            string resultFormat = NpbDAQvtO(d, ref u0DJAMyqcS);
            string loLimitFormat = NpbDAQvtO(d, ref u0DJAMyqcS);
            string hiLimitFormat = NpbDAQvtO(d, ref u0DJAMyqcS);

            // The first exponent seen for a test is stored and wins. A later record's own exponent
            // is discarded in favour of the stored one, so all values of a test are scaled alike.
            if(!ExponentByIndex.ContainsKey(testIndex)) {
                ExponentByIndex.Add(testIndex, resScale);
            } else {
                resScale = (sbyte)ExponentByIndex[testIndex];
            }



            // With resScale 3, a low limit of 0.002 becomes 0.002 × 10^3 = 2. units is passed
            // through HsZ1Nfb1C with the same exponent; DBNull limits are left as they are.
            if(resScale != 0) {
                units = HsZ1Nfb1C(units, resScale);
                if(loLimit != DBNull.Value) loLimit = 
                    Convert.ToDouble(loLimit) * Math.Pow(10, resScale);
                if(hiLimit != DBNull.Value) hiLimit = 
                    Convert.ToDouble(hiLimit) * Math.Pow(10, resScale);
            }



            // Each spec value is present in the stream only when its flag bit (4 for low, 8 for
            // high) is clear; when the bit is set nothing is read and the value stays DBNull.
            object loSpec = DBNull.Value;
            if ((optFlags & 4) == 0) {
                loSpec = vQFiy0g7y(d, ref u0DJAMyqcS);
            }
            object hiSpec = DBNull.Value;
            if ((optFlags & 8) == 0) {
                hiSpec = vQFiy0g7y(d, ref u0DJAMyqcS);
            }

            // These writes overwrite the row's limit columns each time the tail is present, so the
            // last record with a tail decides MIN, MAX, MINC, MAXC and UNITS.
            CurrentTestInfoTable.Rows[testIndex]["CODI"] = resScale;


            CurrentTestInfoTable.Rows[testIndex]["MIN"] = loScale;
            CurrentTestInfoTable.Rows[testIndex]["MAX"] = hiScale;
            CurrentTestInfoTable.Rows[testIndex]["MINC"] = loLimit;
            CurrentTestInfoTable.Rows[testIndex]["MAXC"] = hiLimit;
            CurrentTestInfoTable.Rows[testIndex]["UNITS"] = units;



        }
        else 
{
            // Without a tail, the indexes stored for this test by an earlier record are reused.
            if(ParamMap.ContainsKey(testIndex)) {
                returnIndexes = (ushort[])ParamMap[testIndex];
            }
        }

        if (!skipValues) 
{
            // Nothing is stored when there are no results or when flag bit 0x4 marks them invalid;
            // the test's slot keeps its earlier value or its DBNull.
            if (resultCount > 0 && (testFlags & 0x4) == 0) 
{
                sbyte resScale = 0;
                if(ExponentByIndex.ContainsKey(testIndex))
                    resScale = (sbyte)ExponentByIndex[testIndex];

                double sum = 0;
                for(int i = 0; i < resultCount; i++) 
{
                    // Results 1, 2 and 3 with resScale 0 sum to 6 and store 6 / 3 = 2. With
                    // resScale -3 each term is multiplied by 0.001, giving 0.002.
                    sum += System.Convert.ToSingle(results[i]) * Math.Pow(10, resScale);
                }

                // ColumnOffset offsets the test index into the site's list.
                fU9LrBEvfL[siteNumber][ColumnOffset + testIndex] = sum / resultCount;
            }
        }

        // Every reader in this class finishes with this call on the counter, including when
        // optional parts were not read.
        roKFXNN4W(u0DJAMyqcS);
    }



    /// <summary>
    /// Parses a pass/fail record and stores 1 for a failing test (flag bit 0x80) or 0 otherwise, in
    /// a row of kind 'F'. Each optional part is read only if the counter is still below UeiJkipqGt.
    /// </summary>
    private void ReadDigitalBlock(System.IO.FileStream d) 
{
        uint headValue = this.BaseTestId;
        u0DJAMyqcS = 0;

        uint testNumber = j896L9leo(d, ref u0DJAMyqcS);
        byte headNumber = EENdWLhD6(d, ref u0DJAMyqcS);
        byte siteNumber = EENdWLhD6(d, ref u0DJAMyqcS);
        byte testFlags = yyNGGxEIg(d, ref u0DJAMyqcS);

        // Unlike cmQbZdCPoX, this brace stays open to the end of the method, so the rest of the
        // record is parsed only when siteNumber is a key of LKgL9LA1Fl.
        if(LKgL9LA1Fl.ContainsKey(siteNumber)) {headValue = (uint) LKgL9LA1Fl[siteNumber];
            float failValue = 0f;
            if ((testFlags & 0x80) == 0x80) {
                failValue = 1f;
            }

        // d.Read bypasses the helpers, so the counter is advanced by hand by the same 27 bytes to
        // stay in step with the stream.
        if (u0DJAMyqcS < UeiJkipqGt) {
            byte[] skippedBytes = new byte[27];
            d.Read(skippedBytes, 0, 27);
            u0DJAMyqcS += 27;

        if (u0DJAMyqcS < UeiJkipqGt) {
            ushort returnCount = kTsjuD4Ma(d, ref u0DJAMyqcS);
            ushort programCount = kTsjuD4Ma(d, ref u0DJAMyqcS);

        // An index list and its state list are read only when returnCount is below what remains
        // between the counter and UeiJkipqGt; the same test applies to the program list next.
        if (returnCount < UeiJkipqGt - u0DJAMyqcS) {
            ushort[] returnIndexes = new ushort[returnCount];
            
            for(int i = 0; i < returnCount; i++) 
{
                returnIndexes[i] = kTsjuD4Ma(d, ref u0DJAMyqcS);
            }

            ushort count = returnCount;
            byte[] returnStates = new byte[count];

            for(int i = 0; i < count; i++) 
{
                returnStates[i] = EENdWLhD6(d, ref u0DJAMyqcS);
            }
        }

        if (programCount < UeiJkipqGt - u0DJAMyqcS) {
            ushort[] programIndexes = new ushort[programCount];
            
            for(int i = 0; i < programCount; i++) 
{
                programIndexes[i] = kTsjuD4Ma(d, ref u0DJAMyqcS);
            }

            ushort count = programCount;
            byte[] programStates = new byte[count];

            for(int i = 0; i < count; i++) 
{
                programStates[i] = EENdWLhD6(d, ref u0DJAMyqcS);
            }
        }



        if (u0DJAMyqcS < UeiJkipqGt) {
            // Nothing these four calls return is kept; they are made for their effect on d and the
            // counter before the test name is read.
            FDlHkGMX2(d, ref u0DJAMyqcS);
            eSlBXlCA3(d, ref u0DJAMyqcS);
            eSlBXlCA3(d, ref u0DJAMyqcS);
            eSlBXlCA3(d, ref u0DJAMyqcS);

            // Trimming and removing NUL characters happen before the bracket cut, so the key uses
            // the cleaned name.
            string testName = NpbDAQvtO(d, ref u0DJAMyqcS).Trim().Replace("\0", "");
            
            if (!string.IsNullOrEmpty(testName)) 
{
                int bracketPos = testName.IndexOfAny(new char[] { '<', '>' });
                if (bracketPos > -1) 
{
                    testName = testName.Substring(0, bracketPos).Trim();
                }
            }

            string testKey = testNumber.ToString() + "_" + testName;

            int testIndex = CurrentTestInfoTable.Rows.Count;
            if (ChannelMap.ContainsKey(testKey)) 
{
                testIndex = (int)ChannelMap[testKey];
            }
            else 
{
                // Kind 'F' rows get DBNull in six value columns, unlike the nulls used for 'M'
                // rows in cmQbZdCPoX.
                testIndex = CurrentTestInfoTable.Rows.Count;
                CurrentTestInfoTable.Rows.Add(
                    testIndex, 
                    testNumber, 
                    testName, 
                    "", 
                    'F', 
                    DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, 
                    null, null);
                I4PL0ELgKA.Columns.Add("RID" + testIndex.ToString(), typeof(float));

                foreach(byte site in fU9LrBEvfL.Keys) 
{
                    fU9LrBEvfL[site].Add(DBNull.Value);
                }

                ChannelMap.Add(testKey, testIndex);
            }

            // The value is written only when the test has a real row; a known test's stored index
            // passes this check as well.
            if(testIndex < CurrentTestInfoTable.Rows.Count) {
                fU9LrBEvfL[siteNumber][ColumnOffset + testIndex] = failValue;
            }

        }
        }
        }
        }
        roKFXNN4W(u0DJAMyqcS);
    }



    /// <summary>
    /// Parses a single-result record and stores its scaled value in a row of kind 'P'. Its optional
    /// fields go into the shared members CurrentScale, Unit and the Default*Value fields, which
    /// keep their last values across records.
    /// </summary>
    private void ReadPointRecord(System.IO.FileStream d) 
    {
        uint headValue = this.BaseTestId;
        u0DJAMyqcS = 0;

        uint testNumber = j896L9leo(d, ref u0DJAMyqcS);
        byte headNumber = EENdWLhD6(d, ref u0DJAMyqcS);
        byte siteNumber = EENdWLhD6(d, ref u0DJAMyqcS);
        byte testFlags = yyNGGxEIg(d, ref u0DJAMyqcS);

        // This brace stays open almost to the end, so everything after it, including the value
        // write, runs only for sites found in LKgL9LA1Fl.
        if(LKgL9LA1Fl.ContainsKey(siteNumber)) {headValue = (uint) LKgL9LA1Fl[siteNumber];
            byte parmFlags = yyNGGxEIg(d, ref u0DJAMyqcS);
        float result = vQFiy0g7y(d, ref u0DJAMyqcS);
        object value = result;
        
        // A result marked invalid by bit 0x4 or read as NaN becomes DBNull and is later not
        // written at all.
        if ((testFlags & 0x4) == 0x4 || Single.IsNaN(result)) {
            value = DBNull.Value;
        }

        string testName = NpbDAQvtO(d, ref u0DJAMyqcS);
            if (!string.IsNullOrEmpty(testName)) 
{
                int bracketPos = testName.IndexOfAny(new char[] { '<', '>' });
                if (bracketPos > -1) 
{
                    testName = testName.Substring(0, bracketPos).Trim();
                }
            }

        if (u0DJAMyqcS < UeiJkipqGt) {
            string alarmId = NpbDAQvtO(d, ref u0DJAMyqcS);
        }


        // Here the key is the test number alone, without the name, so point tests with the same
        // number but different names share one index.
        string testKey = testNumber.ToString();
        
        int testIndex = CurrentTestInfoTable.Rows.Count;
        if (ChannelMap.ContainsKey(testKey)) 
{
            testIndex = (int)ChannelMap[testKey];
        }

        // These fields are read even for a known test, so the shared members are overwritten on
        // every record that carries the tail.
        if (u0DJAMyqcS < UeiJkipqGt) {
            byte optFlags = yyNGGxEIg(d, ref u0DJAMyqcS);
            CurrentScale = CE74jMiVH(d, ref u0DJAMyqcS);
            DefaultLotValue = CE74jMiVH(d, ref u0DJAMyqcS);
            DefaultWaferValue = CE74jMiVH(d, ref u0DJAMyqcS);
            DefaultSiteValue = vQFiy0g7y(d, ref u0DJAMyqcS);
            DefaultPartValue = vQFiy0g7y(d, ref u0DJAMyqcS);

            // Bit 0x40 clears DefaultLotValue and DefaultSiteValue together, and bit 0x80 clears
            // DefaultWaferValue and DefaultPartValue.
            if ((optFlags & 0x40) == 0x40) 
{
                DefaultLotValue = DBNull.Value;
                DefaultSiteValue = DBNull.Value;
            }
            if ((optFlags & 0x80) == 0x80) 
{
                DefaultWaferValue = DBNull.Value;
                DefaultPartValue = DBNull.Value;
            }

            Unit = NpbDAQvtO(d, ref u0DJAMyqcS);

            // For a new test, testIndex is still the row count here. Nothing is added before the
            // row at the next step, so the exponent lands under the same index that row receives.
            if(!ExponentByIndex.ContainsKey(testIndex)) {
                ExponentByIndex.Add(testIndex, CurrentScale);
            } else {
                CurrentScale = (sbyte)ExponentByIndex[testIndex];
            }


            if(CurrentScale != 0) {
                Unit = HsZ1Nfb1C(Unit, CurrentScale);
                if(DefaultSiteValue != DBNull.Value) DefaultSiteValue = 
                    Convert.ToDouble(DefaultSiteValue) * Math.Pow(10, CurrentScale);
                if(DefaultPartValue != DBNull.Value) DefaultPartValue = 
                    Convert.ToDouble(DefaultPartValue) * Math.Pow(10, CurrentScale);
            }


            // The row is created only on this path, so an unknown test whose record lacks the tail
            // gets no row and its value is dropped by the index check below.
            if (!ChannelMap.Contains(testKey)) 
{
                testIndex = CurrentTestInfoTable.Rows.Count;
                CurrentTestInfoTable.Rows.Add(
                    testIndex, 
                    testNumber, 
                    testName, 
                    "", 
                    'P', 
                    CurrentScale, DefaultLotValue, DefaultWaferValue, DefaultSiteValue, DefaultPartValue, 
                    Unit, 
                    null, null);
                I4PL0ELgKA.Columns.Add("RID" + testIndex.ToString(), typeof(float));

                foreach(byte site in fU9LrBEvfL.Keys) 
{
                    fU9LrBEvfL[site].Add(DBNull.Value);
                }
                ChannelMap.Add(testKey, testIndex);
            }
        }

        // The value is scaled by the stored exponent, for example 5 with exponent -3 gives 0.005.
        // A DBNull value leaves the slot untouched rather than writing DBNull.
        if(testIndex < CurrentTestInfoTable.Rows.Count) {
            CurrentScale = 0;
            if(ExponentByIndex.ContainsKey(testIndex)) CurrentScale = (sbyte)ExponentByIndex[testIndex];
            if(value != DBNull.Value) {
                value = Convert.ToDouble(value) * Math.Pow(10, CurrentScale);
                fU9LrBEvfL[siteNumber][ColumnOffset + testIndex] = value;
            }
        }


        }
        roKFXNN4W(u0DJAMyqcS);
    }



    /// <summary>
    /// Parses a functional record storing 1 for failure (bit 0x80) or 0. A test already in
    /// ChannelMap skips the rest of the record entirely; only an unknown test has its tail parsed
    /// and gets an 'F' row.
    /// </summary>
    private void ReadFlagRecord(System.IO.FileStream d) 
    {
        u0DJAMyqcS = 0;

        uint testNumber = j896L9leo(d, ref u0DJAMyqcS);
        byte headNumber = EENdWLhD6(d, ref u0DJAMyqcS);
        byte siteNumber = EENdWLhD6(d, ref u0DJAMyqcS);
        byte testFlags = yyNGGxEIg(d, ref u0DJAMyqcS);
        float failValue = 0f;
        if ((testFlags & 0x80) == 0x80) 
{
            failValue = 1f;
        }

        bool known = false;

        string testKey = testNumber.ToString();
        int testIndex = CurrentTestInfoTable.Rows.Count;
        // The key is the number alone, as in ReadPointRecord, so a known number takes the short
        // path whatever its name.
        if (ChannelMap.ContainsKey(testKey)) {testIndex = (int)ChannelMap[testKey]; known = true;}


        if (!known) {
            if (u0DJAMyqcS < UeiJkipqGt) {
                byte optFlags = yyNGGxEIg(d, ref u0DJAMyqcS);
                uint cycleCount = j896L9leo(d, ref u0DJAMyqcS);
                uint vectorAddress = j896L9leo(d, ref u0DJAMyqcS);
                uint repeatCount = j896L9leo(d, ref u0DJAMyqcS);
                uint failPinCount = j896L9leo(d, ref u0DJAMyqcS);
                int xFailAddress = Btee6e4D3(d, ref u0DJAMyqcS);
                int yFailAddress = Btee6e4D3(d, ref u0DJAMyqcS);
                short vectorOffset = J7EQTeqyd(d, ref u0DJAMyqcS);

            // Each following block sits inside the one before, so a record that ends early stops
            // parsing at that point.
            if (u0DJAMyqcS < UeiJkipqGt) {
                ushort returnCount = kTsjuD4Ma(d, ref u0DJAMyqcS);
                ushort programCount = kTsjuD4Ma(d, ref u0DJAMyqcS);

            if (returnCount < UeiJkipqGt - u0DJAMyqcS) {
                ushort[] returnIndexes = new ushort[returnCount];
                
            for(int i = 0; i < returnCount; i++) 
{
                returnIndexes[i] = kTsjuD4Ma(d, ref u0DJAMyqcS);
            }

            ushort count = returnCount;
            byte[] returnStates = new byte[count];
            
            for(int i = 0; i < count; i++) 
{
                returnStates[i] = EENdWLhD6(d, ref u0DJAMyqcS);
            }
            }

            if (programCount < UeiJkipqGt - u0DJAMyqcS) {
                ushort[] programIndexes = new ushort[programCount];
                
            for(int i = 0; i < programCount; i++) 
{
                programIndexes[i] = kTsjuD4Ma(d, ref u0DJAMyqcS);
            }

            ushort count = programCount;
            byte[] programStates = new byte[count];
            
            for(int i = 0; i < count; i++) 
{
                programStates[i] = EENdWLhD6(d, ref u0DJAMyqcS);
            }
            }



            // The row and ChannelMap entry are created only if parsing gets this far. Otherwise
            // testIndex stays equal to the row count and the check at the end stores nothing.
            if (u0DJAMyqcS < UeiJkipqGt) {
                byte[] failPinBits = V7kvyl07d(d, ref u0DJAMyqcS);
                string vectorName = NpbDAQvtO(d, ref u0DJAMyqcS);
                string timeSetName = NpbDAQvtO(d, ref u0DJAMyqcS);
                string opCode = NpbDAQvtO(d, ref u0DJAMyqcS);

                string testName = NpbDAQvtO(d, ref u0DJAMyqcS);
            
                if (!string.IsNullOrEmpty(testName)) 
{
                    int bracketPos = testName.IndexOfAny(new char[] { '<', '>' });
                    if (bracketPos > -1) 
{
                        testName = testName.Substring(0, bracketPos).Trim();
                    }
                }
                
                testIndex = CurrentTestInfoTable.Rows.Count;
                CurrentTestInfoTable.Rows.Add(
                    testIndex, testNumber, 
                    testName.Trim().Replace("\0", ""),
                    "", 'F', 
                    DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, 
                    DBNull.Value, 
                    null, null);
                I4PL0ELgKA.Columns.Add("RID" + testIndex.ToString(), typeof(float));

                foreach(byte site in fU9LrBEvfL.Keys) 
{
                    fU9LrBEvfL[site].Add(DBNull.Value);
                }

                ChannelMap.Add(testKey, testIndex);
            }

            // The last text fields are read in order, each only if the counter is still below
            // UeiJkipqGt; their values are not kept.
            if (u0DJAMyqcS < UeiJkipqGt) {
                string alarmId = NpbDAQvtO(d, ref u0DJAMyqcS);

                if (u0DJAMyqcS < UeiJkipqGt) {
                    string programText = NpbDAQvtO(d, ref u0DJAMyqcS);

                    if (u0DJAMyqcS < UeiJkipqGt) {
                        string resultText = NpbDAQvtO(d, ref u0DJAMyqcS);
                        byte patternGenNumber = EENdWLhD6(d, ref u0DJAMyqcS);
                        string spinMap = NpbDAQvtO(d, ref u0DJAMyqcS);
            }
            }
            }
            }
            }
        }

        // A known test or a newly added one passes this check; an unknown test whose record was
        // too short to add a row does not.
        if(testIndex < CurrentTestInfoTable.Rows.Count) {
            fU9LrBEvfL[siteNumber][ColumnOffset + testIndex] = failValue;
        }

        roKFXNN4W(u0DJAMyqcS);
        return;
    }



    /// <summary>
    /// Parses a multi-result record and gives each result its own 'M' row, keyed by number, name
    /// and a label from NameByCode. ItemCodes and ItemNames remember the indexes and labels per
    /// test key across records.
    /// </summary>
    private void ReadLimitsRecord(System.IO.FileStream d) 
    {
        uint headValue = this.BaseTestId;
        u0DJAMyqcS = 0;

        uint testNumber = j896L9leo(d, ref u0DJAMyqcS);

        bool skipValues = false;
        // As in cmQbZdCPoX, test numbers above 4294967290 still create rows, but their values are
        // not written.
        if(testNumber > 4294967290) skipValues = true;

        byte headNumber = EENdWLhD6(d, ref u0DJAMyqcS);
        byte siteNumber = EENdWLhD6(d, ref u0DJAMyqcS);
        byte testFlags = yyNGGxEIg(d, ref u0DJAMyqcS);

        // The brace stays open to the end of the method, so this record is parsed and stored only
        // for sites found in LKgL9LA1Fl.
        if(LKgL9LA1Fl.ContainsKey(siteNumber)) {headValue = (uint) LKgL9LA1Fl[siteNumber];
            byte parmFlags = yyNGGxEIg(d, ref u0DJAMyqcS);
        ushort returnCount = kTsjuD4Ma(d, ref u0DJAMyqcS);
        ushort resultCount = kTsjuD4Ma(d, ref u0DJAMyqcS);
        byte[] returnStates = new byte[returnCount];

        for(int i = 0; i < returnCount; i++) 
{
            byte[] statePair = mwHAS3wHG(d, ref u0DJAMyqcS);
            returnStates[i] = statePair[0];
            i++;
            if (i < returnCount) {
                returnStates[i] = statePair[1];
            }
        }

        object[] results = new object[resultCount];
        // A NaN result becomes DBNull here, and flag bit 0x4 then turns every result into DBNull.
        float[] rawResults = new float[resultCount];
        for(int i = 0; i < resultCount; i++) 
{
            rawResults[i] = vQFiy0g7y(d, ref u0DJAMyqcS);
            if(Single.IsNaN(rawResults[i])) results[i] = DBNull.Value;
            else results[i] = rawResults[i];
        }

        if ((testFlags & 0x4) == 0x4) 
{
            for(int i = 0; i < resultCount; i++) 
{
                results[i] = System.DBNull.Value;
            }
        }

        ushort[] returnIndexes = new ushort[returnCount];

        // NUL and carriage return characters are removed before the bracket cut, so the key and
        // the row names use the cleaned name.
        string testName = NpbDAQvtO(d, ref u0DJAMyqcS).Trim().Replace("\0", "").Replace("\r", "");
        if (!string.IsNullOrEmpty(testName)) 
{
            int bracketPos = testName.IndexOfAny(new char[] { '<', '>' });
            if (bracketPos > -1) 
{
                testName = testName.Substring(0, bracketPos).Trim();
            }
        }

        string testKey = testNumber.ToString() + "_" + testName;
        string alarmId = NpbDAQvtO(d, ref u0DJAMyqcS);

        bool addColumns = false;

        byte optFlags = 0;
        sbyte resScale = 0;
        object loScale = null;
        object hiScale = null;
        object loLimit = null;
        object hiLimit = null;
        float startIn = 0;
        float incrIn = 0;
        string units = "";
        string unitsIn = "";
        string resultFormat = "";
        string loLimitFormat = "";
        string hiLimitFormat = "";
        object loSpec = null;
        object hiSpec = null;

        // Limits are parsed only the first time a number_name key appears in ItemCodes.
        if (u0DJAMyqcS < UeiJkipqGt) {
            // knownTest is taken before ItemCodes is filled below, so it reflects only earlier
            // records.
            bool knownTest = ItemCodes.ContainsKey(testKey);
            if (!knownTest) {
                optFlags = yyNGGxEIg(d, ref u0DJAMyqcS);
                resScale = CE74jMiVH(d, ref u0DJAMyqcS);
                loScale = CE74jMiVH(d, ref u0DJAMyqcS);
                hiScale = CE74jMiVH(d, ref u0DJAMyqcS);
                loLimit = vQFiy0g7y(d, ref u0DJAMyqcS);
                hiLimit = vQFiy0g7y(d, ref u0DJAMyqcS);
                startIn = vQFiy0g7y(d, ref u0DJAMyqcS);
                incrIn = vQFiy0g7y(d, ref u0DJAMyqcS);

                if ((optFlags & 0x40) != 0) { loLimit = DBNull.Value; loScale = DBNull.Value; }
                if ((optFlags & 0x80) != 0) { hiLimit = DBNull.Value; hiScale = DBNull.Value; }
                addColumns = true;
            } else {
                // For a known key, 20 bytes are skipped by hand, matching one byte, three sbytes
                // and four floats read in the other branch, and the counter is advanced to match.
                byte[] skippedBytes = new byte[20];
                d.Read(skippedBytes, 0, 20);
                u0DJAMyqcS += 20;
            }

            returnIndexes = new ushort[returnCount];

            // When the counter has already reached UeiJkipqGt, the indexes stay zero, and those
            // zeros can still be copied into ItemCodes below.
            if (u0DJAMyqcS < UeiJkipqGt) {
                for(int i = 0; i < returnCount; i++) {
                    returnIndexes[i] = kTsjuD4Ma(d, ref u0DJAMyqcS);
                }
            }

            // ItemCodes holds the return indexes for each key, and ItemNames holds the matching
            // labels found in NameByCode.
            if(!ItemCodes.ContainsKey(testKey)) {
                ItemCodes[testKey] = new List<ushort>();
                ItemNames[testKey] = new List<string>();
            }

            // The stored lists are rebuilt only when the new record has more indexes. With 0
            // stored and returnCount 4, both lists are refilled and addColumns is set, so pins can
            // be added on a later record.
            if (ItemCodes[testKey].Count < returnCount) {
                ItemCodes[testKey].Clear();
                ItemNames[testKey].Clear();
                for (int i = 0; i < returnCount; i++) {
                    ItemCodes[testKey].Add(returnIndexes[i]);
                    
                    // An index with no entry in NameByCode adds no label, so the label list can be
                    // shorter than the index list.
                    if(NameByCode.ContainsKey(returnIndexes[i])) {
                        ItemNames[testKey].Add(NameByCode[returnIndexes[i]].ToString());
                    }
                }
                addColumns = true;
            }

            // When the key was already known, these fields are not read and keep their initial
            // values: empty units and null limits.
            if(!knownTest) {
                units = NpbDAQvtO(d, ref u0DJAMyqcS);
                unitsIn = NpbDAQvtO(d, ref u0DJAMyqcS);
                resultFormat = NpbDAQvtO(d, ref u0DJAMyqcS);
                loLimitFormat = NpbDAQvtO(d, ref u0DJAMyqcS);
                hiLimitFormat = NpbDAQvtO(d, ref u0DJAMyqcS);

                loSpec = DBNull.Value;
                if ((optFlags & 0x4) == 0) {
                    loSpec = vQFiy0g7y(d, ref u0DJAMyqcS);
                }
                hiSpec = DBNull.Value;
                if ((optFlags & 0x8) == 0) {
                    hiSpec = vQFiy0g7y(d, ref u0DJAMyqcS);
                }
            }
        }



            // For test 100 named "Idd" with labels "A" and "B" and three results, the pin keys are
            // "100_Idd_A", "100_Idd_B" and "100_Idd_". Unlabelled results all share the last form.
            if (addColumns) {
                for (int i = 0; i < resultCount; i++) {
                    string pinKey = testNumber.ToString() + "_" + testName + "_";
                    if (ItemNames[testKey].Count > i) 
                {
                    pinKey += ItemNames[testKey][i];
                    }

                    int pinIndex = CurrentTestInfoTable.Rows.Count;
                    if (ChannelMap.ContainsKey(pinKey)) 
{
                        pinIndex = (int)ChannelMap[pinKey];
                    }
                    else 
{
                        ChannelMap.Add(pinKey, pinIndex);

                        // resScale is reused across loop passes, so an exponent read back here
                        // also scales the next new pin, unless that pin already has an exponent
                        // stored.
                        if(!ExponentByIndex.ContainsKey(pinIndex)) {
                            ExponentByIndex.Add(pinIndex, resScale);
                        } else {
                            resScale = (sbyte)ExponentByIndex[pinIndex];
                        }
                        object scaledLo = loLimit;
                        object scaledHi = hiLimit;
                        string scaledUnits = units;

                        if(resScale != 0) {
                            scaledUnits = HsZ1Nfb1C(units, resScale);
                            if(loLimit != DBNull.Value) scaledLo = Convert.ToDouble(loLimit) * Math.Pow(10, resScale);
                            if(hiLimit != DBNull.Value) scaledHi = 
                                Convert.ToDouble(hiLimit) * Math.Pow(10, resScale);
                        }

                        // The row name adds the label, so the example pins are named "Idd_A" and
                        // "Idd_B", while an unlabelled pin keeps the plain test name.
                        string rowName = testName;
                        if (ItemNames[testKey].Count > i) 
{
                            rowName += "_" + 
                            ItemNames[testKey][i];
                        }

                        CurrentTestInfoTable.Rows.Add(
                            pinIndex, testNumber, rowName, 
                            "", 
                            'M', 
                            resScale, loScale, hiScale, scaledLo, scaledHi, scaledUnits, 
                            null, null);
                        I4PL0ELgKA.Columns.Add("RID" + pinIndex.ToString(), typeof(float));

                        foreach(byte site in fU9LrBEvfL.Keys) 
{
                            fU9LrBEvfL[site].Add(DBNull.Value);
                        }
                    }
                }
            }

            // Values are written only if the key has a label list, which requires that at least
            // one record for it reached the limit fields.
            if (!skipValues) {
                if (ItemNames.ContainsKey(testKey)) {
                    if (resultCount > 0) 
                    {
                        for (int i = 0; i < resultCount; i++) {
                            resScale = 0;
                            string pinKey = testNumber.ToString() + "_" + testName + "_";
                            if (ItemNames[testKey].Count > i) 
                            {
                                pinKey += ItemNames[testKey][i];
                            }

                            if (ChannelMap.ContainsKey(pinKey)) 
                            {
                                int pinIndex = (int)ChannelMap[pinKey];

                                if(ExponentByIndex.ContainsKey(pinIndex))
                                    resScale = (sbyte)ExponentByIndex[pinIndex];

                                // Unlike the other readers, a missing result writes DBNull into
                                // the pin's slot, overwriting any earlier value.
                                if (results[i] == DBNull.Value) {
                                        fU9LrBEvfL[siteNumber][ColumnOffset + pinIndex] = 
                                            DBNull.Value;
                                    } else fU9LrBEvfL[siteNumber][ColumnOffset + pinIndex] = 
                                            (float) results[i] * Math.Pow(10, resScale);
                            }
                        }
                    }

                }
            }
        }

    // This call runs only when siteNumber is found in LKgL9LA1Fl, because it sits inside that
    // block.
    roKFXNN4W(u0DJAMyqcS);
    return;
    }
}
}
