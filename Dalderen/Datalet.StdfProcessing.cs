/*
 * Parses the files given to ParseStdf or ParseStdfs. ProcessLots builds fresh output tables and
 * maps, then walks LotInfoTable row by row, opening each row's file read-only and passing it to
 * one of three reader routines chosen by a text column. Rows with the same key share one result
 * table and one test info table, located through tableIndexByLot. Per-key state such as BaseTestId
 * is saved after each row and restored when that key comes back. TearDown releases tables and
 * maps, Reset only empties rows of flagged tables, and MergeWaferMap folds one wafer map into
 * another on absolute die coordinates and recounts its bins.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;

namespace Dalderen
{
    public partial class Datalet
    {
        // shared routine called from various public routines below

        private void ProcessLots()
        {
            // set flag to true at the beginning
            sLFREXsRqt = true;

            // The result of RbjR1dhObN decides whether oT0weXvdrw or yj3b8gaYVS runs; either way
            // control goes on to the check below.
            if (RbjR1dhObN() != SE5dgp4Tgpa97vAOsA.Valid) { oT0weXvdrw(); } else { yj3b8gaYVS(); }

            // The tables are rebuilt and the lot rows read only when both conditions hold.
            // Otherwise no row is read, and the else branch sets gYhRcgqAfw and stores
            // WebbLgYQDs(6) in gdERRlAsMI.
            if (kOTLD8SoG3 && ccgwQdh1gp(hReLB5wHXe))
            {
                // Each call builds a new table, so results from an earlier ProcessLots run are
                // replaced rather than appended to.
                BinInfoTable = OS5hoU3WM();
                PartCountTable = PVQ2nH1G2();
                PartInfoTable = JvRCTMiVH();
                TestCountTable = XScWjcHAV();
                SiteInfoTable = RW2K4occg();
                WaferInfoTable = GBXfvbHPA();
                WaferConfigTable = zGPlSvEPM();
                NameByCode = new Hashtable();
                PatternMap = new Hashtable();
                ExponentByIndex = new Hashtable();
                ResultDataTables = new DataSet();
                TestInfoTables = new DataSet();
                TestTables = new DataSet();
                HistoTestsTables = new DataSet();
                ChannelMap = new Hashtable();
                HlbLqbHWoR = new Hashtable();
                tableIndexByLot = new Hashtable();
                BinNameMap = new Hashtable();
                PartBinMap = new Dictionary<string, List<ushort>>();
                BinPartMap = new Dictionary<string, List<ushort>>();
                cOvLQs4bjA = new Dictionary<string, HashSet<string>>();
                mViLY5Cm12 = 0;
                MsdL7Npfvg = 0;
                ChipLabel = "";
                ItemNames = new Dictionary<string, List<string>>();
                ItemCodes = new Dictionary<string, List<ushort>>();
                ParamMap = new Hashtable();

				// Rows are handled in table order, and JobName and the current tables carry over
				// from one row to the next.
				for (int xk = 0; xk < LotInfoTable.Rows.Count; xk++)
                {
                    LKgL9LA1Fl = new Hashtable();

                    string tableKey = LotInfoTable.Rows[xk][ASCIIEncoding.ASCII.GetString(new byte[] { 102, 105, 108, 101 }) + WebbLgYQDs(4, 0)].ToString();

                    // Rows sharing a key share one result table and one test info table; the index
                    // stored in tableIndexByLot is that table's position in both DataSets, since both
                    // are added in step.
                    if (tableIndexByLot.ContainsKey(tableKey))
                    {
                        // When the key equals JobName, the previous row already used these tables,
                        // so they stay as they are. Only a return to an earlier key needs them
                        // restored.
                        if (JobName != tableKey)
                        {

                            I4PL0ELgKA = ResultDataTables.Tables[(int)tableIndexByLot[tableKey]];

                            CurrentTestInfoTable = TestInfoTables.Tables[(int)tableIndexByLot[tableKey]];
                            // Both lookups come from the same pair of columns with the roles
                            // swapped, giving one mapping in each direction.
                            ChannelMap = BuildLookupTable(CurrentTestInfoTable, WebbLgYQDs(4, 1), WebbLgYQDs(4, 2));

                            HlbLqbHWoR = BuildLookupTable(CurrentTestInfoTable, WebbLgYQDs(4, 2), WebbLgYQDs(4, 1));

                            // The flag and BaseTestId come back from what the last row with this
                            // key saved at the end of the loop body.
                            iOPLVFMSKT = (bool)BinNameMap[tableKey];
                            BaseTestId = TestCountByName[tableKey];
                        }
                    }
                    else
                    {
                        CurrentTestInfoTable = CreateTestInfo(tableKey);
                        TestInfoTables.Tables.Add(CurrentTestInfoTable);
                        ChannelMap = new Hashtable();
                        HlbLqbHWoR = new Hashtable();
                        iOPLVFMSKT = false;
                        I4PL0ELgKA = M4tVh64q9(tableKey);
                        ResultDataTables.Tables.Add(I4PL0ELgKA);
                        // The index is the count before adding, so the first key gets 0 and the
                        // second gets 1. This matches the positions of the tables just added to
                        // both DataSets.
                        tableIndexByLot.Add(tableKey, tableIndexByLot.Count);
                        BaseTestId = 0;
                    }
                    spvLbcSqRG = LotInfoTable.Rows[xk][ASCIIEncoding.ASCII.GetString(new byte[] { 112, 65, 100, 100, 114 }) + WebbLgYQDs(4, 3)].ToString();
                    // Convert.ToInt32 and Convert.ToDateTime throw if the cell text is not a
                    // number or a date, and that ends the whole run.
                    MsdL7Npfvg = Convert.ToInt32(LotInfoTable.Rows[xk][ASCIIEncoding.ASCII.GetString(new byte[] { 72, 101, 97, 100, 67, 111, 100, 101 })].ToString());
                    YxqLaJSsQX = LotInfoTable.Rows[xk][ASCIIEncoding.ASCII.GetString(new byte[] { 72, 101, 97, 100, 78, 97, 109, 101 })].ToString();
                    P0nLoTBCXy = Convert.ToDateTime(LotInfoTable.Rows[xk][ASCIIEncoding.ASCII.GetString(new byte[] { 99, 114, 101, 97, 116, 105, 111, 110, 84, 105, 109, 101 })].ToString());
                    JobName = tableKey;
                    MJ1L2kauP8 = LotInfoTable.Rows[xk][WebbLgYQDs(5, 0)].ToString();
                    nlELWgonCq = LotInfoTable.Rows[xk][WebbLgYQDs(5, 1)].ToString();
                    Dr2LfZLQgu = LotInfoTable.Rows[xk][WebbLgYQDs(5, 2)].ToString();
                    // bool.Parse accepts only true or false in any letter case, so any other text
                    // throws FormatException.
                    reverseByteOrder = bool.Parse(LotInfoTable.Rows[xk][WebbLgYQDs(5, 3)].ToString());
                    // Record positions and parsing flags start at zero or false for each file, so
                    // values left by the previous file do not reach this row.
                    FirstRecordPosition = 0;
                    jlILuy1rKY = 0;
                    LastRecordPosition = 0;
                    IsParsing = false;
                    HasWaferMap = false;
                    // The file is opened read-only at the path taken from the row; a failure to
                    // open throws out of the loop.
                    qN6LRAyMcE = new FileStream(spvLbcSqRG, FileMode.Open, FileAccess.Read);

                    // The label counts files from one. For example, the third of five rows gives
                    // xk + 1 = 3 with 5 as the total, followed by the file name without its
                    // folder.
                    CurrentFile = WebbLgYQDs(6, 0) + (xk + 1) + WebbLgYQDs(6, 1) + LotInfoTable.Rows.Count + WebbLgYQDs(6, 2) + Path.GetFileName(qN6LRAyMcE.Name);

                    // ByteOffset holds the whole file length in bytes, taken before any reading.
                    ByteOffset = qN6LRAyMcE.Length;
                    // The text is trimmed and uppercased so the tests below ignore case and
                    // surrounding spaces. The first matching branch wins, and a category equal to
                    // WebbLgYQDs(6, 9) runs no reader at all.
                    string category = LotInfoTable.Rows[xk][WebbLgYQDs(5, 2)].ToString().Trim().ToUpper();
                    if (category.Contains(WebbLgYQDs(6, 3)) || category.Contains(ASCIIEncoding.ASCII.GetString(new byte[]{26, 114, 108, 57, 98, 32, 55, 103, 98, 57, 115, 123, 100, 86, 99, 119, 113, 35, 37, 49, 59, 118, 48, 35, 36, 100})) || category.Contains(WebbLgYQDs(6, 5)) || category.Contains(WebbLgYQDs(6, 6)))
                    {
                        CI5J7nC7h2();
                    }
                    else if (category.Contains(WebbLgYQDs(6, 7)) || category.Contains(WebbLgYQDs(6, 8)))
                    {
                        aoLJaMnULd();
                    }
                    else if (category != WebbLgYQDs(6, 9))
                    {
                        yA7JcxwmvN();
                    }

                    // FileSize is where the reader left the stream, which equals the file length
                    // only if the reader read to the end.
                    FileSize = qN6LRAyMcE.Position;
                    qN6LRAyMcE.Close();
                    // LKgL9LA1Fl lives for one file: it is created at the top of each iteration
                    // and dropped here.
                    LKgL9LA1Fl.Clear();
                    LKgL9LA1Fl = null;

                    // The record positions the reader found are written back into this file's own
                    // row.
                    LotInfoTable.Rows[xk][ASCIIEncoding.ASCII.GetString(new byte[] { 70, 105, 108, 101, 115, 105, 122, 101, 73, 110 }) + WebbLgYQDs(6, 10)] = FirstRecordPosition;
                    LotInfoTable.Rows[xk][ASCIIEncoding.ASCII.GetString(new byte[] { 70, 105, 108, 101, 115, 105, 122, 101, 79, 117, 116 }) + WebbLgYQDs(6, 11)] = jlILuy1rKY;

                    // Only the first row of a key stores its flag. Later rows with that key change
                    // iOPLVFMSKT but not the stored entry.
                    if (!BinNameMap.ContainsKey(JobName)) { BinNameMap.Add(JobName, iOPLVFMSKT); }

                    // Stored so the next row with this key resumes from this BaseTestId instead of
                    // zero.
                    TestCountByName[tableKey] = BaseTestId;
                }
            }
            else
            {
                gYhRcgqAfw = true;
                gdERRlAsMI = WebbLgYQDs(6);
            }

            // after this is done, set flag back to false so that it can be overridden again by another invocation
            sLFREXsRqt = false;
        }


        // public routines
        //------------------------------------------------------------------------------------------
        public void ParseStdf(string StdfFile) { OpenFiles(new string[] { StdfFile }, false, false, false); ProcessLots(); }
        /// <summary>
        /// All paths go to OpenFiles together and are handled in one ProcessLots pass, so files
        /// that share a key end up in shared tables.
        /// </summary>
        public void ParseStdfs(string[] StdfFileArray) { OpenFiles(StdfFileArray, false, false, false); ProcessLots(); }
        //------------------------------------------------------------------------------------------
        public void TearDown()
        {
            // Each table that is present is passed to its own release routine first; the maps are
            // then emptied and the open stream, if any, is disposed.
            if (LotInfoTable != null) { NsVYLxabx(); LotInfoTable = null; }
            if (BinInfoTable != null) { NaUTXjm3C(); BinInfoTable = null; }
            if (PartCountTable != null) { gwDS3Jg63(); PartCountTable = null; }
            if (PartInfoTable != null) { HLuXTRQVi(); PartInfoTable = null; }
            if (SiteInfoTable != null) { zfFPWSo09(); }
            if (WaferConfigTable != null) { JIqykC15Q(); }
            if (WaferInfoTable != null) { UUm879y5g(); }
            if (TestTables != null) { gJqrDru8l(); TestTables = null; }
            if (TestInfoTables != null) { kgLNZux7G(); TestInfoTables = null; }
            if (TestCountTable != null) { x0EOZaDoe(); TestCountTable = null; }
            if (ResultDataTables != null) { dhG9J0nMf(); ResultDataTables = null; }
            if (NameByCode != null) { NameByCode.Clear(); NameByCode = null; }
            if (PatternMap != null) { PatternMap.Clear(); PatternMap = null; }
            if (ExponentByIndex != null) { ExponentByIndex.Clear(); ExponentByIndex = null; }
            if (qN6LRAyMcE != null) { qN6LRAyMcE.Dispose(); qN6LRAyMcE = null; }
            // These clear the values that ProcessLots sets when it skips parsing.
            gdERRlAsMI = "";
            GXbR7jMnvW = 0;
            gYhRcgqAfw = false;
            // GC.Collect forces a full garbage collection so memory held by the released objects
            // is reclaimed now.
            GC.Collect();
        }
        //------------------------------------------------------------------------------------------
        public void Reset()
        {
            // Reset keeps every table and its columns and only removes rows, and only from tables
            // whose flag is set. Each flag is cleared together with its table, so a second Reset
            // leaves those tables alone.
            if (pubJxRJLsB) { LotInfoTable.Rows.Clear(); pubJxRJLsB = false; }
            if (QR7JGl8ph8) { BinInfoTable.Rows.Clear(); QR7JGl8ph8 = false; }
            if (Y69JdsRtqb) { PartInfoTable.Rows.Clear(); Y69JdsRtqb = false; }
            if (ppIJj5hUCI) { SiteInfoTable.Rows.Clear(); ppIJj5hUCI = false; }
            if (hjhJtUEbOT) { WaferInfoTable.Rows.Clear(); hjhJtUEbOT = false; }
            if (uMrJ6KIFNL) { WaferConfigTable.Rows.Clear(); uMrJ6KIFNL = false; }
            if (FuJJBrGnFo) { foreach (DataTable tbl in TestInfoTables.Tables) { tbl.Rows.Clear(); } FuJJBrGnFo = false; }
            if (cQ7J4P7R7N) { PartCountTable.Rows.Clear(); cQ7J4P7R7N = false; }
            if (dDrJQxy8N4) { TestCountTable.Rows.Clear(); dDrJQxy8N4 = false; }
            if (ayaJeZugWO) { foreach (DataTable tbl in TestTables.Tables) { tbl.Rows.Clear(); } ayaJeZugWO = false; }
            if (I5ZJDRfabv) { foreach (DataTable tbl in ResultDataTables.Tables) { tbl.Rows.Clear(); } I5ZJDRfabv = false; }
            if (NameByCode != null) { NameByCode.Clear(); }
            // The condition tests NameByCode while clearing ExponentByIndex.
            if (NameByCode != null) { ExponentByIndex.Clear(); }
            GC.Collect();
        }

        /// <summary>
        /// Returns d changed in place. Cells from o overwrite d's cells at the same absolute
        /// coordinates, pass bins and bin names are unioned, o's retest count and info dictionaries
        /// replace d's, and d's totals are recounted.
        /// </summary>
        private WFDF MergeWaferMap(WFDF d, WFDF o)
        {
            // If o has more rows or more columns than d, d comes back untouched and nothing is
            // merged.
            if (o.MapTable.Rows.Count > d.MapTable.Rows.Count || o.MapTable.Columns.Count > d.MapTable.Columns.Count) { return d; }

            // INTEGRATION

            for (int xk = 0; xk < o.MapTable.Rows.Count; xk++)
            {
                for (int k = 0; k < o.MapTable.Columns.Count; k++)
                {
                    // Empty cells in o leave the matching cell of d unchanged.
                    if (o.MapTable.Rows[xk][k] != System.DBNull.Value)
                    {
                        // For example, with o.MinXCoord 3 and k 2, x is 5; with d.MinXCoord 1, the
                        // target column nx is 4.
                        int x = k + o.MinXCoord;
                        int y = xk + o.MinYCoord;
						// Map o's column k back to its absolute X, then into d's column index; a
						// cell that lands outside d's rows or columns is skipped.
						int nx = x - d.MinXCoord;
						int ny = y - d.MinYCoord;
                        if (nx < 0 || ny < 0 || ny >= d.MapTable.Rows.Count || nx >= d.MapTable.Columns.Count) { continue; }
                        d.MapTable.Rows[ny][nx] = o.MapTable.Rows[xk][k];
                    }
                }
            }

            // Entries are added only if missing, so there are no duplicates, and a bin name
            // already in d keeps its name.
            foreach (ushort c in o.PassBinList) { if (!d.PassBinList.Contains(c)) { d.PassBinList.Add(c); } }
            foreach (ushort c in o.BinNameDict.Keys) { if (!d.BinNameDict.ContainsKey(c)) { d.BinNameDict.Add(c, o.BinNameDict[c]); } }

            // The retest count and both info dictionaries are taken from o outright, not combined
            // with d's.
            d.RetestCount = o.RetestCount;

            // d's table is not resized, so d keeps its bounds; o's cells outside them were skipped.

            d.LotInfoDict = o.LotInfoDict;
            d.WaferInfoDict = o.WaferInfoDict;

            // Totals are rebuilt from the merged map rather than added to, so a cell that o
            // overwrote is counted once.
            d.BinSumDict.Clear();
            d.TotalCount = 0;
            d.GoodCount = 0;
            d.FailCount = 0;
            for (int xk = 0; xk < d.MapTable.Rows.Count; xk++)
            {
                for (int k = 0; k < d.MapTable.Columns.Count; k++)
                {
                    if (d.MapTable.Rows[xk][k] != System.DBNull.Value)
                    {
                        // The cast expects every non-null cell to hold a boxed ushort; any other
                        // stored type throws InvalidCastException.
                        ushort bin = (ushort)d.MapTable.Rows[xk][k];
                        if (d.BinSumDict.ContainsKey(bin)) { d.BinSumDict[bin]++; } else { d.BinSumDict[bin] = 1; }
                        d.TotalCount += 1;
                        // A bin counts as good only if it is in the merged PassBinList. For
                        // example, cells 1, 1 and 5 with pass list {1} give TotalCount 3,
                        // GoodCount 2 and FailCount 1.
                        if (d.PassBinList.Contains(bin)) { d.GoodCount += 1; } else { d.FailCount += 1; }
                    }
                }
            }

            return d;
        }
    }
}
