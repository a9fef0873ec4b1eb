/*
 * Writes one text wafer-map file per wafer row, or per lot row when there are no wafer rows, and
 * returns the written paths. Each file gets a compact lot header, then a character grid with one
 * symbol per die at its X/Y position, then a per-bin count summary. The grid and the summary share
 * two pieces of state: LabelByNumber and the RetryLimit counter. Drawing the grid assigns symbols
 * to bins above 9 in the order they are first seen, and the summary reads those assignments, so
 * the summary has to be built after the grid for the same file. Both pieces of state are reset
 * before each file, so every file numbers its symbols from scratch.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Windows.Forms;

namespace Ixranix
{
    public partial class Datalet : Control
    {
        /// <summary>
        /// Builds the bin-count text for one map from the bin-to-count dictionary returned by
        /// CountBinRuns. In the default mode it lays bins out in fixed-width columns using the
        /// symbols LabelByNumber already holds. In SinfGen mode it writes one line per bin and
        /// assigns bin symbols itself.
        /// </summary>
        private string BuildDieSummary(int MapID, string LotID, bool SinfGen)
        {
            int BinCount = 0;
            Dictionary<UInt16, int> SoftBins = CountBinRuns(MapID, LotID, ref BinCount);
            string Str1 = "";
            string Str3 = "";
            string Str4 = "";
            int Rcnt = 0;
            // OutputStr is overwritten before each use in the default mode, so this initial value
            // never reaches the returned text.
            string OutputStr = StringTable.StringTable.Lookup(9506);

            bool YPlus = false;
            int YPlusCount = 0;

            // SinfGen mode builds its own symbol assignment, so it discards any labels left over
            // from drawing a grid and restarts the CodeNames index at 10.
            if (SinfGen)
            {
                RetryLimit = 10;
                LabelByNumber.Clear();
            }

            // Symbols are handed out in the order the dictionary yields its keys. In SinfGen mode
            // that order decides which bin gets CodeNames[10], which gets CodeNames[11], and so
            // on.
            foreach (UInt16 i in SoftBins.Keys)
            {
                if (SinfGen)
                {
                    UInt16 Bin = i;

                    string SSt = StringTable.StringTable.Lookup(14186);

                    // Bins 0 to 9 map straight to CodeNames by their own value. Larger bins take
                    // the next free CodeNames entry from index 10 to 33, which allows 24 distinct
                    // bins before every further new bin gets the fallback string. CodeNames must
                    // therefore hold at least 34 entries.
                    if (Bin > 9)
                    {
                        if (!LabelByNumber.ContainsKey(Bin))
                        {
                            if (RetryLimit < 34)
                            {
                                LabelByNumber[Bin] = CodeNames[RetryLimit++];
                            }
                            else
                                LabelByNumber[Bin] = SSt;
                        }
                        SSt = LabelByNumber[Bin];
                    }
                    else
                        SSt = CodeNames[Bin];

                    SSt = StringTable.StringTable.Lookup(19494) + i.ToString();

                    // A bin whose built label equals the reserved string is not listed on its own
                    // line. Its count is added into YPlusCount and reported once after the loop.
                    if (SSt != StringTable.StringTable.Lookup(19504))
                    {
                        // Bin 1 gets its own line layout, with no table symbol and no bracketed
                        // label.
                        if (i == 1)
                            Str1 = Str1 + StringTable.StringTable.Lookup(19516) + i.ToString() + StringTable.StringTable.Lookup(19756) + SoftBins[i] + StringTable.StringTable.Lookup(19830);
                        else
                        {
                            string SSt1 = "";
                            // Only bins above 9 have an entry in LabelByNumber, so only they get the
                            // bracketed map symbol suffix.
                            if (Bin > 9)
                                SSt1 = StringTable.StringTable.Lookup(14798) + LabelByNumber[Bin] + StringTable.StringTable.Lookup(14804);

                            // The symbol index wraps with modulo, so with a 5-entry SymbolTable,
                            // bin 12 uses SymbolTable[2]. An empty SymbolTable would throw
                            // DivideByZeroException here.
                            Str1 = Str1 + StringTable.StringTable.Lookup(19852) + SymbolTable[i % SymbolTable.Length] + StringTable.StringTable.Lookup(19956) + SSt + SSt1 + StringTable.StringTable.Lookup(19756) + SoftBins[i] + StringTable.StringTable.Lookup(19830);
                        }
                    }
                    else
                    {
                        // YPlus records that at least one bin was folded in, so the combined line
                        // is written only when there is something to report.
                        YPlus = true;
                        YPlusCount += Convert.ToInt32(SoftBins[i]);
                    }

                }
                else
                {
                    // The flush check runs before a bin is added, so a group is emitted only once
                    // a 13th bin arrives. With 25 bins, groups of 12 are flushed before the 13th
                    // and 25th bins, and the last bin is written by the append after the loop.
                    if (Rcnt == 12)
                    {
                        Str1 += Str3 + StringTable.StringTable.Lookup(20036) + Str4;
                        Str1 += StringTable.StringTable.Lookup(20044);
                        Rcnt = 0;
                        Str3 = "";
                        Str4 = "";
                    }

                    ushort shortI = i;

                    // In this mode, symbols for bins above 9 come only from LabelByNumber as it was
                    // filled while drawing the grid. A bin never assigned there shows the fallback
                    // string.
                    if (shortI > 9)
                        if (LabelByNumber.ContainsKey(shortI))
                            OutputStr = LabelByNumber[shortI];
                        else
                            OutputStr = StringTable.StringTable.Lookup(14186);
                    else
                        OutputStr = shortI.ToString();

                    // The bin and its symbol share one cell, and the matching count cell below it
                    // has the same width of 10, so each column of the two lines stays aligned.
                    Str3 = Str3 + PadOrTruncate(i.ToString() + StringTable.StringTable.Lookup(14744) + OutputStr, 10, false);
                    Str4 = Str4 + PadOrTruncate(SoftBins[i].ToString(), 10, false);
                    Rcnt++;
                }
            }

            // Appends the final, possibly partial group. With no bins at all, this adds only the
            // separator between two empty strings.
            if (!SinfGen)
                Str1 += Str3 + StringTable.StringTable.Lookup(20036) + Str4;
            else
            {
                // The folded bins appear as one line marked with SymbolTable[0] and carrying their
                // combined count.
                if (YPlus)
                    Str1 = Str1 + StringTable.StringTable.Lookup(19852) + SymbolTable[0] + StringTable.StringTable.Lookup(20056) + YPlusCount.ToString() + StringTable.StringTable.Lookup(19830);
            }

            return Str1;
        }

        /// <summary>
        /// Returns header text for one lot taken from the first LotInfoTable row that matches
        /// LotID, or an empty string when no row matches. Detailed mode writes nine label/value
        /// lines. Compact mode writes six label/value pairs on one run of text, then a closing
        /// separator.
        /// </summary>
        private string BuildLotInfo(string LotID, bool Detailed)
        {
            // The filter is built by plain string concatenation, so LotID has to be text the
            // DataTable filter syntax accepts in that position.
            string FilterStr = StringTable.StringTable.Lookup(14948) + LotID;
            DataRow[] Rows = LotInfoTable.Select(FilterStr, StringTable.StringTable.Lookup(806));
            string OutputStr = "";
            // Only Rows[0] is read. When several rows match, the sort order passed to Select
            // decides which one is used.
            if (Rows.Length > 0)
            {
                if (Detailed)
                {
                    OutputStr += StringTable.StringTable.Lookup(20256) + Rows[0][StringTable.StringTable.Lookup(790)].ToString() + StringTable.StringTable.Lookup(19830);
                    OutputStr += StringTable.StringTable.Lookup(20394) + Rows[0][StringTable.StringTable.Lookup(1290)].ToString() + StringTable.StringTable.Lookup(19830);
                    OutputStr += StringTable.StringTable.Lookup(20540) + Rows[0][StringTable.StringTable.Lookup(1428)].ToString() + StringTable.StringTable.Lookup(19830);
                    OutputStr += StringTable.StringTable.Lookup(20678) + Rows[0][StringTable.StringTable.Lookup(1448)].ToString() + StringTable.StringTable.Lookup(19830);
                    OutputStr += StringTable.StringTable.Lookup(20822) + Rows[0][StringTable.StringTable.Lookup(940)].ToString() + StringTable.StringTable.Lookup(19830);
                    OutputStr += StringTable.StringTable.Lookup(20964) + Rows[0][StringTable.StringTable.Lookup(1488)].ToString() + StringTable.StringTable.Lookup(19830);
                    OutputStr += StringTable.StringTable.Lookup(21104) + Rows[0][StringTable.StringTable.Lookup(1526)].ToString() + StringTable.StringTable.Lookup(19830);
                    OutputStr += StringTable.StringTable.Lookup(21246) + Rows[0][StringTable.StringTable.Lookup(1606)].ToString() + StringTable.StringTable.Lookup(19830);
                    OutputStr += StringTable.StringTable.Lookup(21380) + Rows[0][StringTable.StringTable.Lookup(1860)].ToString() + StringTable.StringTable.Lookup(19830);
                }
                else
                {
                    // Compact mode puts a width-6 PadOrTruncate of an empty string after each
                    // value as the gap between fields. It leaves out two of the fields that
                    // detailed mode prints.
                    OutputStr += StringTable.StringTable.Lookup(21522) + Rows[0][StringTable.StringTable.Lookup(790)].ToString() + PadOrTruncate("", 6, false);
                    OutputStr += StringTable.StringTable.Lookup(21534) + Rows[0][StringTable.StringTable.Lookup(1290)].ToString() + PadOrTruncate("", 6, false);
                    OutputStr += StringTable.StringTable.Lookup(21548) + Rows[0][StringTable.StringTable.Lookup(1428)].ToString() + PadOrTruncate("", 6, false);
                    OutputStr += StringTable.StringTable.Lookup(21566) + Rows[0][StringTable.StringTable.Lookup(1448)].ToString() + PadOrTruncate("", 6, false);
                    OutputStr += StringTable.StringTable.Lookup(21584) + Rows[0][StringTable.StringTable.Lookup(940)].ToString() + PadOrTruncate("", 6, false);
                    OutputStr += StringTable.StringTable.Lookup(21596) + Rows[0][StringTable.StringTable.Lookup(1606)].ToString() + PadOrTruncate("", 6, false);
                    OutputStr += StringTable.StringTable.Lookup(20036);
                }
            }
            return (OutputStr);
        }

        /// <summary>
        /// Writes one map file per WaferInfoTable row, or one per LotInfoTable row when
        /// WaferInfoTable is null or empty, and returns a path array of the same length. An entry
        /// is the written path, or an empty string when ErrorFlag is set after that file. Both
        /// branches follow the same steps: reset the symbol state, build the path, write the lot
        /// header, draw the grid and write the summary.
        /// </summary>
        public string[] CreateWaferMap(string ExportPath)
        {
            // The null check stops Rows from being read on a null table. In that case the array is
            // replaced below with one sized to LotInfoTable.
            string[] WaferPathNames = new string[WaferInfoTable == null ? 0 : WaferInfoTable.Rows.Count];
            bool ProcessLotInfo = false;
            if (WaferInfoTable == null || !(WaferInfoTable.Rows.Count > 0))
            {
                WaferPathNames = new string[LotInfoTable.Rows.Count];
                ProcessLotInfo = true;
            }

            int pos = 0;

            if (!ProcessLotInfo)
            {
                foreach (DataRow Rw in WaferInfoTable.Rows)
                {
                    // Resets the per-file symbol state and error fields, so bin symbols in this
                    // file do not depend on earlier files.
                    RetryLimit = 10;
                    LabelByNumber.Clear();
                    ErrorMsg = "";
                    hasError = false;

                    // A separator is appended only when ExportPath lacks one, so the folder can be
                    // given with or without a trailing separator.
                    string FilePath = ExportPath;
                    if (!FilePath.EndsWith(StringTable.StringTable.Lookup(3608)))
                    {
                        FilePath += StringTable.StringTable.Lookup(3608);
                    }

                    string LotName = GetLotID((int)Rw[StringTable.StringTable.Lookup(806)]);

                    // The name is the lot name, a separator, this row's wafer column and an
                    // extension. Two rows with the same lot and wafer values therefore write to
                    // the same file.
                    FilePath = FilePath + LotName + StringTable.StringTable.Lookup(15454) + Rw[StringTable.StringTable.Lookup(498)].ToString() + StringTable.StringTable.Lookup(21610);

                    // FileMode.Create truncates any existing file at that path.
                    FileStream fs = new FileStream(FilePath, FileMode.Create, FileAccess.Write);
                    StreamWriter LtStream = new StreamWriter(fs);

                    // The wafer map always uses the compact lot header.
                    string LotStr = BuildLotInfo(Rw[StringTable.StringTable.Lookup(806)].ToString(), false);

                    LtStream.WriteLine(LotStr);

                    // Selects this lot's and this wafer's result records. The sort string passed
                    // to Select orders the rows that are copied into tempTable.
                    string FilterStr = StringTable.StringTable.Lookup(18142) + Rw[StringTable.StringTable.Lookup(806)].ToString() + StringTable.StringTable.Lookup(18156) + Rw[StringTable.StringTable.Lookup(816)]?.ToString() + StringTable.StringTable.Lookup(18192);
                    // The lot column's value is parsed and used directly as a row position in
                    // LotInfoTable, so it must be a valid index there. That row's lot column is
                    // then the key into tableIndexByLot, which picks the results table.
                    int LotTableIndex = (int)tableIndexByLot[LotInfoTable.Rows[int.Parse(Rw[StringTable.StringTable.Lookup(806)].ToString())][StringTable.StringTable.Lookup(940)]];
                    DataRow[] FilterRows = ResultDataTables.Tables[LotTableIndex].Select(FilterStr, StringTable.StringTable.Lookup(620));

                    if (FilterRows.Length > 0)
                    {
                        // When no records match, everything from here to the summary is skipped
                        // and the file holds only the lot header.
                        DataTable tempTable = DataTableExtensions.CopyToDataTable(FilterRows);

                        // Compute returns the aggregate as an object. Unboxing to short succeeds
                        // only if the coordinate columns are Int16.
                        short MaxX = (short)tempTable.Compute(StringTable.StringTable.Lookup(18278), "");
                        short MaxY = (short)tempTable.Compute(StringTable.StringTable.Lookup(18306), "");
                        short MinX = (short)tempTable.Compute(StringTable.StringTable.Lookup(18334), "");
                        short MinY = (short)tempTable.Compute(StringTable.StringTable.Lookup(18362), "");

                        // A grid is drawn only when both X and Y span more than one value. A
                        // single row or a single column of dies sets the error instead, and
                        // LabelByNumber then stays empty for the summary.
                        if ((MaxX != MinX) && (MaxY != MinY))
                        {
                            // Writes the X-axis header rows above the grid, using the same
                            // MinX..MaxX span and a width of 6 to match the row labels.
                            WriteReversedLines(LtStream, MinX, MaxX, 6);

                            LtStream.WriteLine(PadOrTruncate(StringTable.StringTable.Lookup(9506), 6, false));

                            // Each row is the Y value padded to 6 characters and a cell string,
                            // then one cell for every X from MinX to MaxX. For example, MinX=-2
                            // and MaxX=3 gives 6 cells per row.
                            for (int i = MinY; i <= MaxY; i++)
                            {
                                LtStream.Write(PadOrTruncate(i.ToString(), 6, false) + StringTable.StringTable.Lookup(10316));
                                // Records for this row are sorted by X, which lets the loop below
                                // walk them with a single forward cursor, YIndex.
                                DataRow[] YRecords = tempTable.Select(StringTable.StringTable.Lookup(18510) + i.ToString(), StringTable.StringTable.Lookup(678));
                                int YIndex = 0;
                                // BackupX holds the X of the record under the cursor. MaxX+1 can
                                // never equal any j, so a row with no records prints only empty
                                // cells.
                                int BackupX = MaxX+1;
                                if (YRecords.Length != 0)
                                {
                                    // Unboxing the X column to short requires the column to be
                                    // Int16, the same as the aggregates above.
                                    BackupX = (short)YRecords[YIndex][StringTable.StringTable.Lookup(678)];
                                }
                                for (int j = MinX; j <= MaxX; j++)
                                {
                                    // A symbol is written only at the X of the current record.
                                    // Other positions get the empty-cell string.
                                    if (j == BackupX)
                                    {
                                        UInt16 HardBin = (UInt16)YRecords[YIndex][StringTable.StringTable.Lookup(714)];
                                        UInt16 SoftBin = (UInt16)YRecords[YIndex][StringTable.StringTable.Lookup(734)];
                                        Char Opn = (Char)YRecords[YIndex][StringTable.StringTable.Lookup(754)];

                                        // When several records share this X, the scan moves to the
                                        // last record with that X and uses its bins. Sorting keeps
                                        // such duplicates next to each other. If Opn is 0, the
                                        // first record is used and later duplicates with the same
                                        // X are skipped, because the advance below moves past
                                        // every record whose X is not beyond j.
                                        if (Opn > 0)
                                        {
                                            // For example, with row X values [3,3,5] and a nonzero
                                            // Opn on the first record: at j=3 the scan moves
                                            // YIndex to 1 and uses that record's bins, then stops
                                            // at X=5.
                                            int HX = BackupX;
                                            int LIndex = YIndex;

                                            while (HX == BackupX && LIndex < YRecords.Length - 1)
                                            {
                                                LIndex++;
                                                HX = (short)YRecords[LIndex][StringTable.StringTable.Lookup(678)];
                                                if (HX == BackupX)
                                                {
                                                    Opn = (Char)YRecords[LIndex][StringTable.StringTable.Lookup(754)];
                                                    HardBin = (UInt16)YRecords[LIndex][StringTable.StringTable.Lookup(714)];
                                                    SoftBin = (UInt16)YRecords[LIndex][StringTable.StringTable.Lookup(734)];
                                                    YIndex = LIndex;
                                                }
                                            }
                                        }

                                        // The fallback string is what a new bin above 9 receives
                                        // once CodeNames indices 10 to 33 are used up. The summary
                                        // shows the same fallback for such bins.
                                        string BinStr = StringTable.StringTable.Lookup(14186);

                                        // Uses the same symbol rules as the summary, filling
                                        // LabelByNumber as new bins appear. The summary written after
                                        // the grid relies on these entries.
                                        if (SoftBin > 9)
                                        {
                                            if (!LabelByNumber.ContainsKey(SoftBin))
                                            {
                                                if (RetryLimit < 34)
                                                {
                                                    LabelByNumber[SoftBin] = CodeNames[RetryLimit++];
                                                }
                                                else
                                                    LabelByNumber[SoftBin] = BinStr;
                                            }
                                            BinStr = LabelByNumber[SoftBin];
                                        }
                                        else
                                            BinStr = CodeNames[SoftBin];

                                        // The HardBin value read above does not affect the output;
                                        // only SoftBin decides the symbol.
                                        LtStream.Write(BinStr);

                                        // Moves the cursor past every record whose X is at or
                                        // before j. Continuing the [3,3,5] example, after j=3 the
                                        // cursor lands on X=5, so j=4 prints an empty cell. At the
                                        // last record the cursor stays put, and its X, now behind
                                        // j, never matches again.
                                        while (YIndex < YRecords.Length - 1 && BackupX <= j)
                                        {
                                            YIndex++;
                                            BackupX = (short)YRecords[YIndex][StringTable.StringTable.Lookup(678)];
                                        }
                                    }
                                    else
                                    {
                                        LtStream.Write(StringTable.StringTable.Lookup(10316));
                                    }
                                }
                                // The row-ending string is written after the last cell of each Y
                                // row.
                                LtStream.Write(StringTable.StringTable.Lookup(20036));
                            }
                            // After the last row, writes MaxY+1 padded to 6 characters.
                            LtStream.WriteLine(PadOrTruncate((MaxY + 1).ToString(), 6, false));
                        }
                        else
                        {
                            // The error is raised for a degenerate grid, but the file is still
                            // written and still gets the footer and summary below.
                            hasError = true;
                            ErrorMsg = StringTable.StringTable.Lookup(18572);
                        }

                        // The centred caption's width grows with MaxX. For example, MaxX=40 gives
                        // a width of 40/2+15=35 characters.
                        LtStream.WriteLine(StringTable.StringTable.Lookup(20036) + PadOrTruncate(StringTable.StringTable.Lookup(21630), MaxX / 2 + 15, false) + StringTable.StringTable.Lookup(20036));
                        // The summary is built after the grid so it can read the symbols the grid
                        // assigned to bins above 9.
                        LtStream.WriteLine(BuildDieSummary((int)Rw[StringTable.StringTable.Lookup(806)], Rw[StringTable.StringTable.Lookup(816)].ToString(), false));
                    }

                    // The returned entry depends on ErrorFlag; hasError and ErrorMsg are set per
                    // file in this loop.
                    if (ErrorFlag)
                    {
                        WaferPathNames[pos] = "";
                    }
                    else
                    {
                        WaferPathNames[pos] = FilePath;
                    }

                    // The writer and file are closed at the end of every iteration, so each map is
                    // complete on disk before the next file is opened.
                    LtStream.Close();
                    LtStream.Dispose();
                    fs.Close();
                    fs.Dispose();
                    pos++;
                }
            }
            else
            {
                // The lot branch sets these error fields once before the loop and resets hasError
                // and ErrorMsg again inside it.
                hasError = false;
                errorMessage = StringTable.StringTable.Lookup(18696);

                foreach (DataRow Rw in LotInfoTable.Rows)
                {
                    ErrorMsg = "";
                    hasError = false;
                    RetryLimit = 10;
                    LabelByNumber.Clear();

                    string FilePath = ExportPath;
                    if (!FilePath.EndsWith(StringTable.StringTable.Lookup(3608)))
                    {
                        FilePath += StringTable.StringTable.Lookup(3608);
                    }

                    string LotName = GetLotID((int)Rw[StringTable.StringTable.Lookup(806)]);

                    // The file name uses the lot column in place of a wafer column. With each lot
                    // written once, this gives one file per LotInfoTable row.
                    FilePath = FilePath + LotName + StringTable.StringTable.Lookup(15454) + Rw[StringTable.StringTable.Lookup(806)].ToString() + StringTable.StringTable.Lookup(21610);

                    FileStream fs = new FileStream(FilePath, FileMode.Create, FileAccess.Write);
                    StreamWriter LtStream = new StreamWriter(fs);

                    string LotStr = BuildLotInfo(Rw[StringTable.StringTable.Lookup(806)].ToString(), false);

                    LtStream.WriteLine(LotStr);

                    // The filter has only the lot clause, so the grid takes in every record of the
                    // lot, whatever its wafer.
                    string FilterStr = StringTable.StringTable.Lookup(18142) + Rw[StringTable.StringTable.Lookup(806)].ToString() + StringTable.StringTable.Lookup(18192);
                    int LotTableIndex = (int)tableIndexByLot[LotInfoTable.Rows[int.Parse(Rw[StringTable.StringTable.Lookup(806)].ToString())][StringTable.StringTable.Lookup(940)]];
                    DataRow[] FilterRows = ResultDataTables.Tables[LotTableIndex].Select(FilterStr, StringTable.StringTable.Lookup(620));

                    if (FilterRows.Length > 0)
                    {
                        DataTable tempTable = DataTableExtensions.CopyToDataTable(FilterRows);

                        short MaxX = (short)tempTable.Compute(StringTable.StringTable.Lookup(18278), "");
                        short MaxY = (short)tempTable.Compute(StringTable.StringTable.Lookup(18306), "");
                        short MinX = (short)tempTable.Compute(StringTable.StringTable.Lookup(18334), "");
                        short MinY = (short)tempTable.Compute(StringTable.StringTable.Lookup(18362), "");

                        if ((MaxX != MinX) && (MaxY != MinY))
                        {
                            // Unlike the wafer branch, no padded label line follows the axis
                            // header here.
                            WriteReversedLines(LtStream, MinX, MaxX, 6);

                            for (int i = MinY; i <= MaxY; i++)
                            {
                                LtStream.Write(PadOrTruncate(i.ToString(), 6, false) + StringTable.StringTable.Lookup(10316));
                                DataRow[] YRecords = tempTable.Select(StringTable.StringTable.Lookup(18510) + i.ToString(), StringTable.StringTable.Lookup(678));
                                int YIndex = 0;
                                int BackupX = MaxX+1;
                                if (YRecords.Length != 0)
                                {
                                    BackupX = (short)YRecords[YIndex][StringTable.StringTable.Lookup(678)];
                                }
                                for (int j = MinX; j <= MaxX; j++)
                                {
                                    if (j == BackupX)
                                    {
                                        UInt16 HardBin = (UInt16)YRecords[YIndex][StringTable.StringTable.Lookup(714)];
                                        UInt16 SoftBin = (UInt16)YRecords[YIndex][StringTable.StringTable.Lookup(734)];
                                        Char Opn = (Char)YRecords[YIndex][StringTable.StringTable.Lookup(754)];

                                        // Duplicate X values in a row are resolved the same way as
                                        // in the wafer branch: a nonzero Opn moves to the last
                                        // record with that X.
                                        if (Opn > 0)
                                        {
                                            int HX = BackupX;
                                            int LIndex = YIndex;

                                            while (HX == BackupX && LIndex < YRecords.Length - 1)
                                            {
                                                LIndex++;
                                                HX = (short)YRecords[LIndex][StringTable.StringTable.Lookup(678)];
                                                if (HX == BackupX)
                                                {
                                                    Opn = (Char)YRecords[LIndex][StringTable.StringTable.Lookup(754)];
                                                    HardBin = (UInt16)YRecords[LIndex][StringTable.StringTable.Lookup(714)];
                                                    SoftBin = (UInt16)YRecords[LIndex][StringTable.StringTable.Lookup(734)];
                                                    YIndex = LIndex;
                                                }
                                            }
                                        }

                                        string BinStr = StringTable.StringTable.Lookup(14186);

                                        // The symbol rules and the 24-entry limit for bins above 9
                                        // are the same as in the wafer branch, and this pass fills
                                        // LabelByNumber for the lot.
                                        if (SoftBin > 9)
                                        {
                                            if (!LabelByNumber.ContainsKey(SoftBin))
                                            {
                                                if (RetryLimit < 34)
                                                {
                                                    LabelByNumber[SoftBin] = CodeNames[RetryLimit++];
                                                }
                                                else
                                                    LabelByNumber[SoftBin] = BinStr;
                                            }
                                            BinStr = LabelByNumber[SoftBin];
                                        }
                                        else
                                            BinStr = CodeNames[SoftBin];

                                        LtStream.Write(BinStr);

                                        // This is the same forward cursor advance as in the wafer
                                        // branch: it skips records whose X is not beyond j.
                                        while (YIndex < YRecords.Length - 1 && BackupX <= j)
                                        {
                                            YIndex++;
                                            BackupX = (short)YRecords[YIndex][StringTable.StringTable.Lookup(678)];
                                        }
                                    }
                                    else
                                    {
                                        LtStream.Write(StringTable.StringTable.Lookup(10316));
                                    }
                                }
                                LtStream.Write(StringTable.StringTable.Lookup(20036));
                            }
                            LtStream.WriteLine(PadOrTruncate((MaxY + 1).ToString(), 6, false));
                        }
                        else
                        {
                            hasError = true;
                            ErrorMsg = StringTable.StringTable.Lookup(18572);
                        }

                        LtStream.WriteLine(StringTable.StringTable.Lookup(20036) + PadOrTruncate(StringTable.StringTable.Lookup(21630), MaxX / 2 + 15, false) + StringTable.StringTable.Lookup(20036));
                        // The lot file's summary comes from BuildBinSummary, keyed by the lot
                        // value, not from BuildDieSummary.
                        LtStream.WriteLine(BuildBinSummary(Rw[StringTable.StringTable.Lookup(806)].ToString(), StringTable.StringTable.Lookup(14150), false));
                    }

                    if (ErrorFlag)
                    {
                        WaferPathNames[pos] = "";
                    }
                    else
                    {
                        WaferPathNames[pos] = FilePath;
                    }

                    LtStream.Close();
                    LtStream.Dispose();
                    fs.Close();
                    fs.Dispose();
                    pos++;
                }
            }
            // Paths are stored in row order, so index n of the result belongs to the nth row of
            // the table that was processed.
            return (WaferPathNames);
        }

        /// <summary>
        /// Writes the strings from BuildDigitRows for the MinX..MaxX span and the given width as
        /// separate lines, last array element first. The element at index 0 therefore ends up
        /// directly above the grid.
        /// </summary>
        private void WriteReversedLines(StreamWriter Writer, int MinX, int MaxX, int Width)
        {
            string[] FH = BuildDigitRows(MinX, MaxX, Width);

            for (int i = FH.Length - 1; i >= 0; i--)
            {
                Writer.WriteLine(FH[i]);
            }
        }
    }
}
