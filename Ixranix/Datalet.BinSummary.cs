/*
 * Writes bin-level data held by this control into two kinds of output. CreateOneParaStackedMap
 * fills a text template with one cell per die position, and each cell counts how many stacked
 * groups have a ColName value outside the given limits. The groups are the rows of WaferInfoTable,
 * or the rows of LotInfoTable when WaferInfoTable is empty. CreateBinSum returns a DataSet with
 * one table per value from GetGrpValues(BinSeparator), built from BinInfoTable. Each table has a
 * total row and one row per value from GetGrpValues(Lookup(658)), with a quantity and percentage
 * column and one int column per bin number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Data;
using System.Resources;
using System.ComponentModel;
using Matrix32 = System.Drawing.Drawing2D.Matrix;
using System.Reflection.Emit;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System.Data.OleDb;
using System.Security.Principal;
using Stacked = Ixranix;
namespace Ixranix {
    public partial class Datalet : Control {
        /// <summary>
        /// Stacked Map 產生程式
        /// </summary>
        /// <param name="StackedMapFormatPath">map 格式化檔(如A60/NDRFile/StackedMap0Format.txt</param>
        /// <param name="ExportPath">放置目錄，並網自行存一檔名之 txt</param>
        /// <param name="RawTable">放置BinTable 的 Raw Data</param>
        /// <param name="ColName">Stacked Map 產生之參數(ex Voltage1)</param>
        /// <param name="Lo_Limit">低於Spec 亮色匣子</param>
        /// <param name="Hi_Limit">超過Spec 亮色匣子</param>
        public string CreateOneParaStackedMap(String StackedMapFormatPath, string ExportPath, DataTable RawTable, String ColName, float? Lo_Limit, float? Hi_Limit) {
            // Clears the error state before any work. The return value at the end is chosen by
            // ErrorFlag.
            this.hasError = false;
            this.errorMessage = "";
            bool isWaferSummary = true;
            // The number of stacked groups (layers) is both the size of the per-row cursor array
            // and the denominator passed to BuildBinRow and the color legend. For example, 25
            // wafer rows give 25 layers.
            int iPassBinCnt = this.WaferInfoTable != null ? this.WaferInfoTable.Rows.Count : 0;
            // With no wafer rows, the lot rows become the layers, so LotInfoTable must be non-null
            // here.
            if ((this.WaferInfoTable == null) || this.WaferInfoTable.Rows.Count <= 0) {
                iPassBinCnt = this.LotInfoTable.Rows.Count;
                isWaferSummary = false;
            }
            // The two branches differ in only three places: the template body symbol, the
            // per-group select filter (the wafer branch also matches the Lookup(816) field), and
            // the field written into the map header line.
            if (isWaferSummary) {
                string ExpName = ExportPath;
                // Makes sure the path ends with the Lookup(3608) text before the file name is
                // appended, so a path given with or without it yields the same file name.
                if (!ExpName.EndsWith(StringTable.StringTable.Lookup(3608)))
                    ExpName += StringTable.StringTable.Lookup(3608);
                // The file name embeds ColName, giving one file per parameter. FileMode.Create
                // overwrites an existing file of that name.
                ExpName += StringTable.StringTable.Lookup(22952) + ColName + StringTable.StringTable.Lookup(22990);
                String StackedFmtBodySym = StringTable.StringTable.Lookup(22626);
                // The template is split at the body symbol. FmtFile[0] is written before the map
                // and FmtFile[1] after it, so at least two sections are expected.
                string[] FmtFile = LoadTemplateSections(StackedMapFormatPath, StackedFmtBodySym);
                FileStream rfs = new FileStream(ExpName, FileMode.Create, FileAccess.Write);
                StreamWriter ExportFile = new StreamWriter(rfs);
                string LotInfo = BuildLotInfo(WaferInfoTable.Rows[0][StringTable.StringTable.Lookup(806)].ToString(), true);
                // Fills the placeholders in the leading section before it is written. The legend
                // is scaled by the layer count.
                FmtFile[0] = FmtFile[0].Replace(StringTable.StringTable.Lookup(18074), LotInfo);
                string ColorLegend = this.GetFailCountColorLegend(iPassBinCnt);
                FmtFile[0] = FmtFile[0].Replace(StringTable.StringTable.Lookup(18108), ColorLegend);
                ExportFile.Write(FmtFile[0]);
                // Compute returns a boxed object that must unbox to Int16, so the aggregated
                // column must be Int16 and RawTable must have rows. An empty table yields DBNull
                // and the cast throws.
                Int16 XMax = (Int16)RawTable.Compute(StringTable.StringTable.Lookup(18278), "");
                Int16 YMax = (Int16)RawTable.Compute(StringTable.StringTable.Lookup(18306), "");
                Int16 XMin = (Int16)RawTable.Compute(StringTable.StringTable.Lookup(18334), "");
                Int16 YMin = (Int16)RawTable.Compute(StringTable.StringTable.Lookup(18362), "");

                ExportFile.Write(StringTable.StringTable.Lookup(18390) + LotInfoTable.Rows[0][StringTable.StringTable.Lookup(806)].ToString() + StringTable.StringTable.Lookup(18416));
                // One output row per y from YMin to YMax inclusive, each wrapped in the
                // Lookup(18494) and Lookup(18530) texts.
                for (int yIndx = YMin; yIndx <= YMax; yIndx++) {
                    ExportFile.Write(StringTable.StringTable.Lookup(18494));
                    // BinMaps holds one table per layer, with index w matching BinIndx[w]. Both
                    // are rebuilt for every y.
                    DataSet BinMaps = new DataSet();
                    int[] BinIndx = new int[iPassBinCnt];
                    DataRow[] poses;

                    // For each layer, selects the rows of that layer at this y, sorted by the
                    // Lookup(678) column, so a forward-only cursor can walk them in step with
                    // xIndx.
                    for (int i = 0; i < iPassBinCnt; i++) {
                        BinIndx[i] = 0;
                        String expr = StringTable.StringTable.Lookup(18142) + WaferInfoTable.Rows[i][StringTable.StringTable.Lookup(806)].ToString() + StringTable.StringTable.Lookup(18156) + WaferInfoTable.Rows[i][StringTable.StringTable.Lookup(816)]?.ToString() + StringTable.StringTable.Lookup(22644) + yIndx.ToString();
                        poses = RawTable.Select(expr, StringTable.StringTable.Lookup(678));
                        // An empty DataTable is added for a layer with no rows, so table indexes
                        // stay aligned with layer indexes.
                        if (poses.Length > 0)
                            BinMaps.Tables.Add(poses.CopyToDataTable());
                        else
                            BinMaps.Tables.Add(new DataTable());
                    }
                    ///開始比對
                    int FailCounter = 0, wafSum = 0;
                    // Merge walk across x. BinIndx[w] points at layer w's next unread row, and a
                    // row is consumed only when its key equals xIndx. Example with keys 3,3,5 and
                    // XMin 3: at x=3 the while skips the first 3 (cursor 1), the match counts row
                    // 1 and the cursor goes to 2. At x=4, key 5 does not match. At x=5 it is
                    // counted.
                    for (int xIndx = XMin; xIndx <= XMax; xIndx++) {
                        for (int w = 0; w < BinIndx.Length; w++) {
                            int iC = BinIndx[w];
                            if (iC < BinMaps.Tables[w].Rows.Count) {
                                Int16 iBinNo = (Int16)BinMaps.Tables[w].Rows[iC][StringTable.StringTable.Lookup(678)];
                                // Runs of equal keys are skipped so only the last row of a run is
                                // read. The count stays at most one per layer per cell.
                                while (iC < BinMaps.Tables[w].Rows.Count - 1) {
                                    Int16 jBinNo = (Int16)BinMaps.Tables[w].Rows[iC + 1][StringTable.StringTable.Lookup(678)];
                                    if (jBinNo == iBinNo) {
                                        iC = ++BinIndx[w];
                                        continue;
                                    }
                                    break;
                                }
                                if (iBinNo == xIndx) {
                                    // A DBNull value still advances the cursor but is not counted
                                    // in wafSum. If every layer is null at a position, the cell is
                                    // written as empty.
                                    if (BinMaps.Tables[w].Rows[iC][ColName] != DBNull.Value) {
                                        // The unboxing cast requires the ColName column to hold
                                        // float (Single) values.
                                        float myVal = (float)BinMaps.Tables[w].Rows[iC][ColName];
                                        // Comparisons with a null float? are false, so a null
                                        // Lo_Limit or Hi_Limit disables that side of the check.
                                        if (myVal < Lo_Limit || myVal > Hi_Limit)
                                            FailCounter++;
                                        wafSum++;
                                    }
                                    BinIndx[w]++;
                                }
                            }
                        }
                        // The cell receives the fail count and the total layer count, not wafSum.
                        // With 25 layers, 20 of them having values and 3 out of limits,
                        // BuildBinRow gets (x, y, 3, 25).
                        if (wafSum > 0)
                            ExportFile.Write(BuildBinRow(xIndx, yIndx, FailCounter, iPassBinCnt));
                        else
                            ExportFile.Write(FormatEmptyCell());
                        // Flushes after each cell so the file grows as the map is built. Both
                        // counters then reset for the next x.
                        ExportFile.Flush();
                        FailCounter = 0;
                        wafSum = 0;
                    }
                    ExportFile.Write(StringTable.StringTable.Lookup(18530));
                }
                // Closes the map body, then appends the trailing template section.
                ExportFile.Write(StringTable.StringTable.Lookup(18548));
                ExportFile.Write(FmtFile[1]);
                // Closing the StreamWriter also closes rfs. The later rfs calls repeat that.
                ExportFile.Close();
                ExportFile.Dispose();
                rfs.Close();
                rfs.Dispose();
                // The caller receives an empty string when ErrorFlag is set, otherwise the written
                // path.
                if (this.ErrorFlag)
                    return "";
                else
                    return ExpName;
            } else {
                //針對LOT Info 為底的 Stacked Map
                string ExpName = ExportPath;
                if (!ExpName.EndsWith(StringTable.StringTable.Lookup(3608)))
                    ExpName += StringTable.StringTable.Lookup(3608);
                ExpName += StringTable.StringTable.Lookup(22952) + ColName + StringTable.StringTable.Lookup(22990);
                // Uses a different body symbol, so the lot template must contain this one rather
                // than the wafer symbol.
                String StackedFmtBodySym = StringTable.StringTable.Lookup(22676);
                string[] FmtFile = LoadTemplateSections(StackedMapFormatPath, StackedFmtBodySym);
                FileStream rfs = new FileStream(ExpName, FileMode.Create, FileAccess.Write);
                StreamWriter ExportFile = new StreamWriter(rfs);
                string LotInfo = BuildLotInfo(LotInfoTable.Rows[0][StringTable.StringTable.Lookup(806)].ToString(), true);
                FmtFile[0] = FmtFile[0].Replace(StringTable.StringTable.Lookup(18074), LotInfo);
                string ColorLegend = this.GetFailCountColorLegend(iPassBinCnt);
                FmtFile[0] = FmtFile[0].Replace(StringTable.StringTable.Lookup(18108), ColorLegend);
                ExportFile.Write(FmtFile[0]);
                Int16 XMax = (Int16)RawTable.Compute(StringTable.StringTable.Lookup(18278), "");
                Int16 YMax = (Int16)RawTable.Compute(StringTable.StringTable.Lookup(18306), "");
                Int16 XMin = (Int16)RawTable.Compute(StringTable.StringTable.Lookup(18334), "");
                Int16 YMin = (Int16)RawTable.Compute(StringTable.StringTable.Lookup(18362), "");
                // The header line takes the Lookup(790) field of the first lot row, whereas the
                // wafer branch uses Lookup(806).
                ExportFile.Write(StringTable.StringTable.Lookup(18390) + LotInfoTable.Rows[0][StringTable.StringTable.Lookup(790)].ToString() + StringTable.StringTable.Lookup(18416));
                for (int yIndx = YMin; yIndx <= YMax; yIndx++) {
                    ExportFile.Write(StringTable.StringTable.Lookup(18494));
                    DataSet BinMaps = new DataSet();
                    int[] BinIndx = new int[iPassBinCnt];
                    DataRow[] poses;
                    for (int i = 0; i < iPassBinCnt; i++) {
                        BinIndx[i] = 0;
                        // The filter matches only the Lookup(806) field and y, with no second
                        // field, so every RawTable row sharing that value joins the layer.
                        String expr = StringTable.StringTable.Lookup(18142) + LotInfoTable.Rows[i][StringTable.StringTable.Lookup(806)].ToString() + StringTable.StringTable.Lookup(22644) + yIndx.ToString();
                        poses = RawTable.Select(expr, StringTable.StringTable.Lookup(678));
                        if (poses.Length > 0)
                            BinMaps.Tables.Add(poses.CopyToDataTable());
                        else
                            BinMaps.Tables.Add(new DataTable());
                    }
                    ///開始比對
                    int FailCounter = 0, wafCnt = 0;
                    for (int xIndx = XMin; xIndx <= XMax; xIndx++) {
                        for (int w = 0; w < BinIndx.Length; w++) {
                            int iC = BinIndx[w];
                            if (iC < BinMaps.Tables[w].Rows.Count) {
                                // Same skip-duplicates cursor walk as the wafer branch. Only the
                                // last row of a run of equal keys is read.
                                Int16 fBinNo = (Int16)BinMaps.Tables[w].Rows[iC][StringTable.StringTable.Lookup(678)];
                                while (iC < BinMaps.Tables[w].Rows.Count - 1) {
                                    Int16 jBinNo = (Int16)BinMaps.Tables[w].Rows[iC + 1][StringTable.StringTable.Lookup(678)];
                                    if (jBinNo == fBinNo) {
                                        iC = ++BinIndx[w];
                                        continue;
                                    }
                                    break;
                                }
                                if (fBinNo == xIndx) {
                                    if (BinMaps.Tables[w].Rows[iC][ColName] != DBNull.Value) {
                                        float xVal = (float)BinMaps.Tables[w].Rows[iC][ColName];
                                        if ((xVal < Lo_Limit) || (xVal > Hi_Limit))
                                            FailCounter++;
                                        wafCnt++;
                                    }
                                    BinIndx[w]++;
                                }
                            }
                        }
                        // As in the wafer branch, the denominator is the layer count, and a
                        // position with no non-null value gets an empty cell.
                        if (wafCnt > 0)
                            ExportFile.Write(BuildBinRow(xIndx, yIndx, FailCounter, iPassBinCnt));
                        else
                            ExportFile.Write(FormatEmptyCell());
                        ExportFile.Flush();
                        FailCounter = 0;
                        wafCnt = 0;
                    }
                    ExportFile.Write(StringTable.StringTable.Lookup(18530));
                }
                ExportFile.Write(StringTable.StringTable.Lookup(18548));
                ExportFile.Write(FmtFile[1]);
                ExportFile.Close();
                ExportFile.Dispose();
                rfs.Close();
                rfs.Dispose();
                if (this.ErrorFlag)
                    return "";
                else
                    return ExpName;

            }
        }

        /// <summary>
        /// BinType selects BinInfoTable rows by their Lookup(900) field and prefixes every bin
        /// column name. Each result table is named from the group value.
        /// </summary>
        public DataSet CreateBinSum(String BinType) {
            string CBtmlBinType = BinType;
            // Only hasError is reset here; errorMessage keeps its previous text.
            this.hasError = false;
            DataSet ret = new DataSet();
            string[] AllLotArray = this.GetGrpValues(BinSeparator);
            for (int lix = 0; lix < AllLotArray.Length; lix++) {
                // Each STBIN value becomes one data row in the table when it has matching bin
                // rows.
                string[] STBIN = this.GetGrpValues(StringTable.StringTable.Lookup(658));
                DataTable BinSum = new DataTable(StringTable.StringTable.Lookup(23012) + AllLotArray[lix]);
                // Three fixed columns sit at ordinals 0, 1 and 2 (label, int quantity, percentage
                // text). Later code reaches them by ordinal, and Count > 3 at the check below
                // means bin columns exist.
                BinSum.Columns.Add(StringTable.StringTable.Lookup(23026), typeof(String));
                BinSum.Columns.Add(StringTable.StringTable.Lookup(23038), typeof(int));
                BinSum.Columns.Add(StringTable.StringTable.Lookup(15942), typeof(String));
                // Collects the distinct bin numbers of this bin type across all of BinInfoTable,
                // not just this group, so every group table gets the same columns. The Lookup(996)
                // field must be typed UInt16.
                List<UInt16> AllBins = new List<UInt16>(BinInfoTable.AsEnumerable().Cast<DataRow>().Where(r => r.Field<String>(StringTable.StringTable.Lookup(900)).Equals(CBtmlBinType)).Select((DataRow rw) => rw.Field<UInt16>(StringTable.StringTable.Lookup(996))).Distinct());
                // Sorting puts the bin columns in ascending bin-number order.
                AllBins.Sort();
                foreach (UInt16 rn in AllBins) {
                    string colName = CBtmlBinType + StringTable.StringTable.Lookup(19494) + rn.ToString();
                    if (!BinSum.Columns.Contains(colName)) {
                        DataColumn dc = new DataColumn(colName, typeof(int));
                        // DefaultValue 0 makes bins absent from a row show 0, and lets the +=
                        // accumulation below start from 0.
                        dc.DefaultValue = 0;
                        BinSum.Columns.Add(dc);
                    }
                }
                bool NonPass = false;
                // The filter is the group restriction from GetFilters, joined with the
                // Lookup(17100) text only when non-empty, plus the bin-type clause.
                string sqlCmd = GetFilters(StringTable.StringTable.Lookup(790), AllLotArray[lix]);
                if (!String.IsNullOrEmpty(sqlCmd))
                    sqlCmd += StringTable.StringTable.Lookup(17100);
                sqlCmd += StringTable.StringTable.Lookup(23054) + CBtmlBinType + StringTable.StringTable.Lookup(14750);
                DataRow[] SelBin = BinInfoTable.Select(sqlCmd, StringTable.StringTable.Lookup(23114));
                if (SelBin.Length > 0) {
                    DataRow NewSumRow = BinSum.NewRow();
                    // The first row is the total over all bin rows of the group, labeled with the
                    // Lookup(15256) text.
                    NewSumRow[StringTable.StringTable.Lookup(23026)] = StringTable.StringTable.Lookup(15256);
                    long SumOfQty = 0, SumFailCount = 0, SumPassCnt = 0;
                    NonPass = false;
                    foreach (DataRow bin in SelBin) {
                        string colName = CBtmlBinType + StringTable.StringTable.Lookup(19494) + bin[StringTable.StringTable.Lookup(996)].ToString();
                        // int.Parse throws on non-numeric or out-of-range quantities.
                        int intval = int.Parse(bin[StringTable.StringTable.Lookup(1050)].ToString());
                        SumOfQty = SumOfQty + intval;
                        NewSumRow[colName] = intval;
                        // Rows whose bin number equals the Lookup(13994) text feed the pass total.
                        if (bin[StringTable.StringTable.Lookup(996)].ToString() == StringTable.StringTable.Lookup(13994))
                            SumPassCnt += intval;
                        // A Lookup(14132) kind adds to the fail total and marks NonPass. A
                        // Lookup(14072) kind marks NonPass without adding to the fail total.
                        if (bin[StringTable.StringTable.Lookup(1034)].ToString() == StringTable.StringTable.Lookup(14132)) {
                            SumFailCount = SumFailCount + intval;
                            NonPass = true;
                        } else if (bin[StringTable.StringTable.Lookup(1034)].ToString() == StringTable.StringTable.Lookup(14072))
                            NonPass = true;
                    }
                    NewSumRow[StringTable.StringTable.Lookup(23038)] = SumOfQty;
                    // Any fail-type row makes the percentage a fail share, otherwise it is a pass
                    // share. Example: quantity 200 with fail 10 gives 10*100.0/200 = 5, formatted
                    // by Lookup(10322). A zero quantity writes the Lookup(10090) text instead.
                    if (NonPass) {
                        if (SumOfQty > 0)
                            NewSumRow[StringTable.StringTable.Lookup(15942)] = (SumFailCount * 100.0 / SumOfQty).ToString(StringTable.StringTable.Lookup(10322));
                        else
                            NewSumRow[StringTable.StringTable.Lookup(15942)] = StringTable.StringTable.Lookup(10090);
                    } else {
                        if (SumOfQty > 0)
                            NewSumRow[StringTable.StringTable.Lookup(15942)] = (SumPassCnt * 100.0 / SumOfQty).ToString(StringTable.StringTable.Lookup(10322));
                        else
                            NewSumRow[StringTable.StringTable.Lookup(15942)] = StringTable.StringTable.Lookup(10090);
                        // Renames the percentage column for the whole table, so every row's
                        // percentage appears under the new name.
                        BinSum.Columns[2].ColumnName = StringTable.StringTable.Lookup(23140);
                    }
                    BinSum.Rows.Add(NewSumRow);
                }
                // Bin columns already exist, so each STBIN row only fills them by name.
                if (BinSum.Columns.Count > 3) {
                    foreach (string EachSTBIN in STBIN) {
                        DataRow NewSumRow = BinSum.NewRow();
                        NonPass = false;
                        sqlCmd = GetFilters(StringTable.StringTable.Lookup(790), AllLotArray[lix]);
                        if (!String.IsNullOrEmpty(sqlCmd))
                            sqlCmd += StringTable.StringTable.Lookup(17100);
                        // Adds the STBIN value clause to the group and bin-type filter. Results
                        // are ordered by bin number.
                        sqlCmd += StringTable.StringTable.Lookup(23154) + EachSTBIN + StringTable.StringTable.Lookup(16942) + CBtmlBinType + StringTable.StringTable.Lookup(14750);
                        SelBin = BinInfoTable.Select(sqlCmd, StringTable.StringTable.Lookup(996));
                        if (SelBin.Length > 0) {
                            NewSumRow[0] = EachSTBIN;
                            long SumOfQty = 0, SumFailCount = 0, SumPassCnt = 0;
                            foreach (DataRow bin in SelBin) {
                                string colName = CBtmlBinType + StringTable.StringTable.Lookup(19494) + bin[StringTable.StringTable.Lookup(996)].ToString();
                                int intval = 0;
                                string chkval = bin[StringTable.StringTable.Lookup(1050)].ToString().Trim();
                                // long.Parse throws on non-numeric text. Values at or above
                                // Int32.MaxValue leave intval at 0 and add nothing. For example,
                                // "3000000000" contributes 0 to every total.
                                long lval = long.Parse(chkval);
                                if (lval < Int32.MaxValue)
                                    intval = int.Parse(chkval);
                                // Accumulates, so several rows for the same bin within one STBIN
                                // value add up. The column must exist or the indexer throws.
                                NewSumRow[colName] = ((int)NewSumRow[colName]) + intval;
                                if (bin[StringTable.StringTable.Lookup(996)].ToString() == StringTable.StringTable.Lookup(13994))
                                    SumPassCnt += intval;
                                if (bin[StringTable.StringTable.Lookup(1034)].ToString() == StringTable.StringTable.Lookup(14132)) {
                                    SumFailCount = SumFailCount + intval;
                                    NonPass = true;
                                }
                                SumOfQty = SumOfQty + intval;
                            }
                            NewSumRow[1] = SumOfQty;
                            if (NonPass) {
                                if (SumOfQty > 0)
                                    NewSumRow[2] = (SumFailCount * 100.0 / SumOfQty).ToString(StringTable.StringTable.Lookup(10322));
                                else
                                    NewSumRow[2] = StringTable.StringTable.Lookup(10090);
                            } else {
                                if (NewSumRow.ItemArray.Length > 2) {
                                    if (SumOfQty > 0)
                                        NewSumRow[2] = (SumPassCnt * 100.0 / SumOfQty).ToString(StringTable.StringTable.Lookup(10322));
                                    else
                                        NewSumRow[2] = StringTable.StringTable.Lookup(10090);
                                    // A pass-share row renames the percentage column again, for
                                    // the whole table.
                                    BinSum.Columns[2].ColumnName = StringTable.StringTable.Lookup(23140);
                                }
                            }
                            BinSum.Rows.Add(NewSumRow);
                        }
                    }
                } else {
                    // No column was made from AllBins, so bin columns are built from the rows of
                    // the first STBIN value. firstGroup turns false after that value whether or
                    // not it had rows, so columns come only from it.
                    bool firstGroup = true;
                    foreach (string EachSTBIN in STBIN) {
                        DataRow NewSumRow = BinSum.NewRow();
                        NonPass = false;
                        sqlCmd = GetFilters(StringTable.StringTable.Lookup(790), AllLotArray[lix]);
                        if (!String.IsNullOrEmpty(sqlCmd))
                            sqlCmd += StringTable.StringTable.Lookup(17100);
                        sqlCmd += StringTable.StringTable.Lookup(23154) + EachSTBIN + StringTable.StringTable.Lookup(16942) + CBtmlBinType + StringTable.StringTable.Lookup(14750);
                        SelBin = BinInfoTable.Select(sqlCmd, StringTable.StringTable.Lookup(996));
                        if (SelBin.Length > 0) {
                            // For the first value, data goes into a positional array: three fixed
                            // slots plus one per selected row. Rows.Add(object[]) maps entry i to
                            // column i.
                            object[] newRowAsArray = new object[SelBin.Length + 3];
                            newRowAsArray[0] = EachSTBIN;
                            NewSumRow[0] = EachSTBIN;
                            // The slot for the next newly created column. It advances only when a
                            // new column was added.
                            int NewSumRowIndex = 3;
                            long SumOfQty = 0, SumFailCount = 0, SumPassCnt = 0;
                            foreach (DataRow bin in SelBin) {
                                string colName = CBtmlBinType + StringTable.StringTable.Lookup(19494) + bin[StringTable.StringTable.Lookup(996)].ToString();
                                int intval = int.Parse(bin[StringTable.StringTable.Lookup(1050)].ToString());
                                bool isOldCol = false;
                                if (firstGroup) {
                                    if (!BinSum.Columns.Contains(colName)) {
                                        DataColumn dc = new DataColumn(colName, typeof(int));
                                        dc.DefaultValue = 0;
                                        BinSum.Columns.Add(dc);
                                        newRowAsArray[NewSumRowIndex] = intval;
                                    } else {
                                        // A repeated bin adds into its existing slot and drops the
                                        // array's last slot, because it created no column. Array
                                        // length stays equal to column count. Example: bins 1,2,2
                                        // give length 6 until the second 2 trims it to 5.
                                        newRowAsArray[BinSum.Columns[colName].Ordinal] = ((int)newRowAsArray[BinSum.Columns[colName].Ordinal]) + intval;
                                        isOldCol = true;
                                        object[] newRowAsArray2 = new object[newRowAsArray.Length - 1];
                                        Array.Copy(newRowAsArray, newRowAsArray2, newRowAsArray.Length - 1);
                                        newRowAsArray = newRowAsArray2;
                                    }
                                } else {
                                    // Later values write by name into columns made by the first
                                    // value. A bin the first value lacked has no column and the
                                    // indexer throws.
                                    NewSumRow[colName] = intval;
                                }
                                SumOfQty = SumOfQty + intval;
                                if (bin[StringTable.StringTable.Lookup(996)].ToString() == StringTable.StringTable.Lookup(13994))
                                    SumPassCnt += intval;
                                if (bin[StringTable.StringTable.Lookup(1034)].ToString() == StringTable.StringTable.Lookup(14132)) {
                                    SumFailCount = SumFailCount + intval;
                                    NonPass = true;
                                }
                                if (!isOldCol)
                                    NewSumRowIndex++;
                            }
                            if (firstGroup)
                                newRowAsArray[1] = SumOfQty;
                            else
                                NewSumRow[1] = SumOfQty;
                            if (NonPass) {
                                if (SumOfQty > 0)
                                    NewSumRow[2] = (SumFailCount * 100.0 / SumOfQty).ToString(StringTable.StringTable.Lookup(10322));
                                else
                                    NewSumRow[2] = StringTable.StringTable.Lookup(10090);
                                // The percentage is copied into the array because, for the first
                                // value, the array rather than NewSumRow is what gets added.
                                newRowAsArray[2] = NewSumRow[2];
                            } else {
                                if (NewSumRow.ItemArray.Length > 2) {
                                    if (SumOfQty > 0)
                                        NewSumRow[2] = (SumPassCnt * 100.0 / SumOfQty).ToString(StringTable.StringTable.Lookup(10322));
                                    else
                                        NewSumRow[2] = StringTable.StringTable.Lookup(10090);
                                    BinSum.Columns[2].ColumnName = StringTable.StringTable.Lookup(23140);
                                    newRowAsArray[2] = NewSumRow[2];
                                }
                            }
                            if (firstGroup)
                                BinSum.Rows.Add(newRowAsArray);
                            else
                                BinSum.Rows.Add(NewSumRow);
                        }
                        firstGroup = false;
                    }
                }
                // Adding a table whose name already exists in ret throws. The catch renames it
                // using GetLotID, which needs the group value to parse as int.
                try {
                    ret.Tables.Add(BinSum);
                } catch (Exception) {
                    BinSum.TableName = StringTable.StringTable.Lookup(23214) + AllLotArray[lix] + StringTable.StringTable.Lookup(23226) + GetLotID(int.Parse(AllLotArray[lix]));
                    ret.Tables.Add(BinSum);
                }
            }
            // Returns one table per group value, or an empty DataSet when GetGrpValues returns
            // none.
            return ret;
        }
    }
}
