/*
 * Builds report data from the bin count tables this control holds, and writes test run sequence
 * files. CreateTestSum makes one bin summary table per bin type, taking its part totals from
 * ComputeLotTotal. CreateBinBarCharts makes one site ratio table per bin of a given pass/fail
 * kind. CreateRunSequence makes one sequence file per lot info row through WriteSequenceFile. Each
 * public method starts by clearing the shared hasError and errorMessage fields. WriteSequenceFile
 * also resets them, so CreateRunSequence copies each failure into locals and restores the result
 * at the end.
 */
#region Using directives

using System;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;
using NDF;
using System.Runtime.InteropServices;
using Newtonsoft.Json.Linq;
using System.Linq;
using System.Linq.Expressions;
using System.Data;
using System.Collections;
using MathNet.Numerics.Statistics;

#endregion


namespace Ixranix {
    public partial class Datalet : Control {
        /// <summary>
        /// Returns a DataSet with one "BINSUM_&lt;value&gt;" table per BinSeparator group value.
        /// Each table has one row per distinct bin number plus name pair, with counts, a pass ratio
        /// and per-head pass totals in one BIN_TOTAL_&lt;head&gt; column per HEAD_NUM group value.
        /// </summary>
        public DataSet CreateTestSum() {
            hasError = false;
            DataSet DS = new DataSet();
            string[] AllBSNums = GetGrpValues( BinSeparator );
            foreach( string BSNum in AllBSNums ) {
                string[] AllPNMGrp = GetGrpValues( "HEAD_NUM" );
                // This lot total, over BIN_TYPE values other than 65535, is the ratio denominator
                // for rows whose BIN_PF is 255.
                uint BSPartCnt = ComputeLotTotal( BSNum );
                // First() throws when LotInfoTable has no row for this bin type. The program name
                // comes from the first matching row only.
                string PGM = LotInfoTable.AsEnumerable().Where( x => x.Field<string>( "BIN_TYPE" ) == BSNum ).Select( x => x.Field<string>( "PGM_NAME" ) ).First();
                DataTable DT = new DataTable( "BINSUM_" + BSNum );
                DT.Columns.Add( "BIN_NUMBER", typeof( UInt32 ) );
                DT.Columns.Add( "BIN_NAME", typeof( string ) );
                DT.Columns.Add( "BIN_CATEGORY", typeof( string ) );
                DT.Columns.Add( "BIN_PF", typeof( string ) );
                DT.Columns.Add( "BIN_PASS_FLAG", typeof( string ) );
                DT.Columns.Add( "PART_TOTAL", typeof( string ) );
                DataColumn DC1 = new DataColumn( "COUNT", typeof( UInt32 ) );
                DC1.DefaultValue = 0;
                DT.Columns.Add( DC1 );
                DataColumn DC2 = new DataColumn( "COUNT_PASS", typeof( UInt32 ) );
                DC2.DefaultValue = 0;
                DT.Columns.Add( DC2 );
                DT.Columns.Add( "RATIO_TOTAL", typeof( float ) );
                foreach( string PN in AllPNMGrp ) {
                    DT.Columns.Add( "BIN_TOTAL_" + PN, typeof( UInt32 ) );
                }
                string BSFilter = GetFilters( "BIN_TYPE", BSNum );
                // Rows for one bin UID must be adjacent here. If the same UID appears again after
                // a different one, it starts a second output row.
                DataRow[] BinInfoR1 = TestCountTable.Select( BSFilter, "" );
                string LastBinUID = "";
                DataRow NewDR = DT.NewRow();
                Hashtable BinCatch = new Hashtable();
                // NewDR collects every row of the current UID. It is added to DT only when the UID
                // changes or the loop ends, so the last group is added after the loop.
                for( int TR = 0; TR < BinInfoR1.Length; TR++ ) {
                    // 這邊使用 BIN_UID(= BIN_NUM + BIN_NAME) 來避免出現 BIN 名稱不同但是號碼一樣的情況
                    UInt32 TBIN = (UInt32) BinInfoR1[TR]["BIN_NUM"];
                    string TBIN_NAME = BinInfoR1[TR]["BIN_NAME"].ToString();
                    string BinUID = TBIN.ToString() + "_" + TBIN_NAME;
                    if( TR == 0 ) {
                        LastBinUID = BinUID;
                        NewDR = DT.NewRow();
                    }
                    if( LastBinUID != BinUID ) {
                        DT.Rows.Add( NewDR );
                        LastBinUID = BinUID;
                        NewDR = DT.NewRow();
                    }
                    byte TSBN = (byte) BinInfoR1[TR]["HEAD_NUM"];
                    byte PF_Flag = (byte) BinInfoR1[TR]["BIN_PF"];
                    string TCAT = BinInfoR1[TR]["BIN_CAT"].ToString();
                    UInt32 TempCount = (UInt32) BinInfoR1[TR]["BIN_CNT"];
                    UInt32 TempPassCount = (UInt32) BinInfoR1[TR]["BIN_PASS_CNT"];
                    // For rows whose BIN_PF is 255, the counts are not split by head. Their ratio
                    // is measured against the lot total, not against the bin's own count.
                    if( PF_Flag == 255 ) {
                        if( !BinCatch.ContainsKey( TBIN.ToString() + "_" + TBIN_NAME ) ) {
                            NewDR["BIN_NUMBER"] = TBIN;
                            NewDR["BIN_NAME"] = TBIN_NAME;
                            NewDR["BIN_CATEGORY"] = TCAT;
                            NewDR["COUNT"] = TempCount;
                            NewDR["COUNT_PASS"] = TempPassCount;
                            NewDR["PART_TOTAL"] = BSPartCnt;
                            // BIN_PF and BIN_PASS_FLAG are filled only when the program and bin
                            // number are both found in PgmTestBinMatrix. Otherwise they stay
                            // DBNull.
                            if( PgmTestBinMatrix.ContainsKey( PGM ) ) {
                                if( PgmTestBinMatrix[PGM].ContainsKey( TBIN ) ) {
                                    UInt16 Lims = PgmTestBinMatrix[PGM][TBIN].Key;
                                    UInt16 Ldls = PgmTestBinMatrix[PGM][TBIN].Value;
                                    NewDR["BIN_PF"] = Lims;
                                    NewDR["BIN_PASS_FLAG"] = Ldls;
                                }
                            }
                            // BinCatch lives for the whole bin type, not just the current row. A
                            // UID first seen with flag 255 therefore blocks the count addition in
                            // the non-255 branch for that UID.
                            BinCatch.Add( TBIN.ToString() + "_" + TBIN_NAME, 255);
                            if( TempCount != 0 ) {
                                // The ratio is rounded to two decimals by formatting and parsing.
                                // For example, 45 passes of a 200 part lot gives "22.50", stored
                                // as 22.5. A zero count stores 0.0 without dividing.
                                NewDR["RATIO_TOTAL"] = float.Parse( ( ( TempPassCount * 100.0 ) / ( BSPartCnt ) ).ToString( "F2" ) );
                            }
                            else {
                                NewDR["RATIO_TOTAL"] = 0.0;
                            }
                        }
                        else {
                            // Later flag-255 rows of the same UID add to the stored counts, and
                            // the ratio is recomputed from the running pass total over the same
                            // lot total.
                            NewDR["COUNT"] = (uint) NewDR["COUNT"] + TempCount;
                            NewDR["COUNT_PASS"] = (uint) NewDR["COUNT_PASS"] + TempPassCount;
                            if( (uint) NewDR["COUNT"] != 0 ) {
                                NewDR["RATIO_TOTAL"] = float.Parse( ( ( (uint) NewDR["COUNT_PASS"] * 100.0 ) / ( BSPartCnt ) ).ToString( "F2" ) );
                            }
                            else {
                                NewDR["RATIO_TOTAL"] = 0.0;
                            }
                        }
                    }
                    else {
                        // An unset cell holds DBNull, whose ToString is empty. So the identity
                        // columns are written only by the first row of the group.
                        if( NewDR["BIN_NUMBER"] == null || string.IsNullOrEmpty( NewDR["BIN_NUMBER"].ToString() ) ) {
                            NewDR["BIN_NUMBER"] = TBIN;
                            NewDR["BIN_NAME"] = TBIN_NAME;
                            NewDR["BIN_CATEGORY"] = TCAT;
                        }
                        // 如果 BinCatch 不存在，舉例 Bin 1_P 與 Bin 1_F 都計入，要記得是以 BIN_NUM + "_" + BIN_NAME 計
                        // 因為原始檔可能包含此類狀況
                        if( !BinCatch.ContainsKey( TBIN.ToString() + "_" + TBIN_NAME ) ) {
                            // Counts are added only while the UID is not in BinCatch. Non-255 rows
                            // never add to BinCatch, so every head row of the group adds its
                            // counts here.
                            UInt32 TempBinCount = (uint) NewDR["COUNT"] + TempCount;
                            UInt32 TempBinPassCount = (uint) NewDR["COUNT_PASS"] + TempPassCount;
                            NewDR["COUNT"] = TempBinCount;
                            NewDR["COUNT_PASS"] = TempBinPassCount;
                            if( TempCount != 0 ) {
                                // Here the ratio is passes over the group's own running count. For
                                // example, after rows of 10/8 and 10/6 it is 14 * 100 / 20 = 70.
                                NewDR["RATIO_TOTAL"] = float.Parse( ( TempBinPassCount * 100.0 / TempBinCount ).ToString( "F2" ) );
                            }
                            else {
                                NewDR["RATIO_TOTAL"] = 0.0;
                            }
                        }
                        // Only heads listed in the HEAD_NUM group values have a column, so rows
                        // for any other head are left out of the per-head totals. The per-head
                        // figure sums pass counts, not total counts.
                        if( DT.Columns.Contains( "BIN_TOTAL_" + TSBN.ToString() ) ) {
                            if( NewDR["BIN_TOTAL_" + TSBN.ToString()] == DBNull.Value ) NewDR["BIN_TOTAL_" + TSBN.ToString()] = 0;
                            NewDR["BIN_TOTAL_" + TSBN.ToString()] = (uint) NewDR["BIN_TOTAL_" + TSBN.ToString()] + TempPassCount;
                        }
                    }
                }
                // With no matching rows, this still adds one row: COUNT and COUNT_PASS are 0 and
                // every other column is DBNull.
                DT.Rows.Add( NewDR );
                // If adding fails, for example because the DataSet already has a table of this
                // name, the table is renamed with the lot ID and added again. int.Parse needs
                // BSNum to be numeric.
                try {
                    DS.Tables.Add( DT );
                } catch( Exception ) {
                    DT.TableName = "BINSUM_" + BSNum + "_ALT_" + GetLotID( int.Parse( BSNum ) );
                    DS.Tables.Add( DT );
                }
            }
            return DS;
        }
        /// <summary>
        /// DataTable.Compute gives DBNull when no row matches. Its empty text makes uint.Parse
        /// throw, so an empty match, like a negative or oversized sum, returns 0.
        /// </summary>
        private uint ComputeBinTotal( int BSNum ) {
            string FStr = "BIN_TYPE=" + BSNum.ToString();
            object TMPLOT = BinInfoTable.Compute( "SUM(BIN_CNT)", FStr );
            try {
                return uint.Parse( TMPLOT.ToString() );
            } catch( Exception ) {
                return 0;
            }
        }
        /// <summary>
        /// Sums BIN_CNT as long over rows whose BIN_PASS_CNT field, read as a string, equals the
        /// given number. The sum is then cast to uint.
        /// </summary>
        private uint SumBinCount( int BSNum ) {
            long SUM = BinInfoTable.AsEnumerable().Where( x => x.Field<string>( "BIN_PASS_CNT" ) == BSNum.ToString() ).Sum( x => (long) x.Field<int>( "BIN_CNT" ) );
            return (uint) SUM;
        }
        private uint ComputeLotTotal( string Filters ) {
            string TempStr = GetFilters( "BIN_TYPE", Filters );
            if( !string.IsNullOrEmpty( TempStr ) ) TempStr += " AND ";
            // A filter F becomes "F AND BIN_TYPE<>65535". An empty filter leaves only the
            // exclusion. A sum that cannot be parsed returns 0, as in ComputeBinTotal.
            string FStr = TempStr + "BIN_TYPE<>65535";
            object TMPLOT = BinInfoTable.Compute( "SUM(BIN_CNT)", FStr );
            try {
                return uint.Parse( TMPLOT.ToString() );
            } catch( Exception ) {
                return 0;
            }
        }
        /// <summary>
        /// Only a comma list is split, with no trimming, so "1, 3" yields "1" and " 3". An empty or
        /// single value such as "2" falls back to every HEAD_NUM group value. A null argument
        /// throws at Trim.
        /// </summary>
        public string[] GetSiteNumbers( string SiteNumStr ) {
            if( SiteNumStr.Trim() != "" ) {
                if( SiteNumStr.IndexOf( ',' ) >= 0 ) {
                    string[] SID = SiteNumStr.Split( ',' );
                    return SID;
                }
            }
            return GetGrpValues( "HEAD_NUM" );
        }
        /// <summary>
        /// Returns a DataSet with one table per bin number whose rows match BinType in BIN_PF and
        /// whose BIN_CNT sum is positive. Each table gives every ChartSeparator value with the
        /// bin's share of that value's counts. On any error it returns null and sets errorMessage.
        /// </summary>
        public DataSet CreateBinBarCharts( string BinType ) {
            hasError = false;
            errorMessage = "";
            DataSet BBCS = null;
            int BCC = GetGrpValues( ChartSeparator ).Length;
            if( BCC > 0 ) {
                if( RunChartSeparator.Trim() == "" ) BCC = 1;
                // BinType is placed inside quotes in the filter text as given.
                DataRow[] BinInfoR = BinInfoTable.Select( "BIN_PF='" + BinType + "' AND BIN_TYPE<>65535", "" );
                if( BinInfoR.Length > 0 ) {
                    DataTable BNInfo = BinInfoR.CopyToDataTable();
                    object R = BNInfo.Compute( "SUM(BIN_CNT)", "" );
                    // A sum over rows whose BIN_CNT is all null comes back as DBNull, and that is
                    // reported as an error.
                    if( R != null && !string.IsNullOrEmpty( R.ToString().Trim() ) ) {
                        //有 Binning 紀錄
                        Hashtable chk = new Hashtable();
                        ArrayList BinNumAry = new ArrayList();
                        ArrayList BinNameAry = new ArrayList();
                        // Keeps bin numbers in first-seen order. Each number is paired with the
                        // name on its first row, so later rows with other names under that number
                        // are not used for the table name.
                        foreach( DataRow DR in BNInfo.Rows ) {
                            string tBINNum = DR["BIN_NUM"].ToString().Trim();
                            string tBINName = DR["BIN_NAME"].ToString().Trim();
                            if( !chk.ContainsKey( tBINNum ) ) {
                                chk.Add( tBINNum, tBINName );
                                BinNumAry.Add( tBINNum );
                                BinNameAry.Add( tBINName );
                            }
                        }
                        BBCS = new DataSet();
                        string[] SID = GetGrpValues( ChartSeparator );
                        for( int BNI = 0; BNI < BinNumAry.Count; BNI++ ) {
                            string BN = BinNumAry[BNI].ToString();
                            string BinFilter = "BIN_NUM=" + BN;
                            object XTBINCNT = BNInfo.Compute( "SUM(BIN_CNT)", BinFilter );
                            if( XTBINCNT != null && !string.IsNullOrEmpty( XTBINCNT.ToString().Trim() ) ) {
                                int BP = int.Parse( XTBINCNT.ToString().Trim() );
                                if( BP > 0 ) {
                                    DataTable NewT = new DataTable( BinType + "_" + BN + "_" + BinNameAry[BNI]?.ToString() );
                                    NewT.Columns.Add( ChartSeparator, typeof( string ) );
                                    NewT.Columns.Add( "Ratio", typeof( float ) );
                                    foreach( string Site in SID ) {
                                        string CnFilter = GetFilters( ChartSeparator, Site );
                                        // The site total is taken from the table already limited
                                        // to this BinType, so the ratio is the bin's share among
                                        // bins of the same pass/fail kind at that site.
                                        object XTOTAL = BNInfo.Compute( "SUM(BIN_CNT)", CnFilter ); // 使用本身、已過濾 Bin Type 的 Table 計算
                                        if( XTOTAL != null && !string.IsNullOrEmpty( XTOTAL.ToString().Trim() ) ) {
                                            int Res_X = int.Parse( XTOTAL.ToString().Trim() );
                                            if( Res_X > 0 ) {
                                                // The bin filter is combined with the site filter.
                                                // An empty site filter means the whole table, so the
                                                // bin filter is used alone.
                                                if( !string.IsNullOrEmpty( CnFilter.Trim() ) ) {
                                                    CnFilter = BinFilter + " AND " + CnFilter;
                                                }
                                                else {
                                                    CnFilter = BinFilter;
                                                }
                                                object XBINCNT = BNInfo.Compute( "SUM(BIN_CNT)", CnFilter );
                                                if( XBINCNT != null && !string.IsNullOrEmpty( XBINCNT.ToString().Trim() ) ) {
                                                    int BinCC = int.Parse( XBINCNT.ToString().Trim() );
                                                    // The division is done on integers before the cast.
                                                    // For example, 7 of 30 gives 700 / 30 = 23, stored
                                                    // as 23.0 and not 23.33.
                                                    NewT.Rows.Add( new object[] { Site, (float) ( ( BinCC * 100 ) / Res_X ) } );
                                                }
                                                else {
                                                    NewT.Rows.Add( new object[] { Site, 0 } );
                                                }
                                            }
                                            else {
                                                NewT.Rows.Add( new object[] { Site, 0 } );
                                            }
                                        }
                                        else {
                                            NewT.Rows.Add( new object[] { Site, 0 } );
                                        }
                                    }
                                    BBCS.Tables.Add( NewT );
                                }
                            }
                        }
                    }
                    else {
                        hasError = true;
                        errorMessage = BinType + "_PF 無法進行 SITE 衍生圖表繪製。";
                    }
                }
                else {
                    hasError = true;
                    errorMessage = "BINSUM 未發現有 BIN_PF為 " + BinType + "，因此無法進行 SITE 衍生圖表繪製。";
                }
            }
            else {
                hasError = true;
                errorMessage = ChartSeparator + "之數量為零，無法進行 SITE 衍生圖表繪製。";
            }
            return BBCS;
        }
        /// <summary>
        /// Writes one sequence file per LotInfoTable row that has HBIN rows for its file. The rows
        /// are read from the ResultDataTables table named by the row's PLTP value. Each row's
        /// HEAD_NUM becomes one entry, placed among filler entries between the minimum HBIN_NUM and
        /// the maximum HBIN_NUM.
        /// </summary>
        public void CreateRunSequence( string RunSequenceFormatPath, string ExportPath ) {
            hasError = false;
            errorMessage = "";
            bool RunHasError = false;
            string RunErrorMessage = "";
            foreach( DataRow Item in LotInfoTable.Rows ) {
                string ToFileName = Item["FILE_NAME"].ToString();
                string ToTableKey = Item["PLTP"].ToString();
                string ToLot = Item["BIN_TYPE"].ToString();
                DataTable HBINTable = ResultDataTables.Tables[ToTableKey];
                // The file name is quoted in the filter string.
                DataRow[] SingleHBINResult = HBINTable.Select( "FILE_NAME='" + ToFileName + "'", "" );
                if( SingleHBINResult.Length > 0 ) {
                    // The maximum HBIN_NUM is the end position a block is padded to. The minimum
                    // is where each new block's leading padding starts.
                    object R = SingleHBINResult.CopyToDataTable().Compute( "MAX(HBIN_NUM)", "" );
                    object R2 = SingleHBINResult.CopyToDataTable().Compute( "MIN(HBIN_NUM)", "" );
                    if( R != null && !string.IsNullOrEmpty( R.ToString() ) ) {
                        string HBIN_NAME = "";
                        string HBIN_SCATE = "";
                        string HBIN_PF = "";
                        byte StartHBIN_NUMBer;
                        byte LastHBin_NUM = 0;
                        bool isFirst = true;
                        bool isBinZeroAdd = true;
                        int EndHBIN_NUM = int.Parse( R.ToString() );
                        LastHBin_NUM = (byte) EndHBIN_NUM;
                        int MinHBIN_NUMber = 0;
                        MinHBIN_NUMber = int.Parse( R2.ToString() );
                        string SeqData = "";
                        // Every block opens with this exact text. The check after the loop
                        // compares against it to see whether the last block got any entries.
                        string BinBlock = @"					<asg SEQUENCE=""SEQ002"">
";
                        foreach( DataRow SR in SingleHBINResult ) {
                            HBIN_NAME = SR["HBIN_NAME"].ToString();
                            HBIN_SCATE = SR["HBIN_SCATE"].ToString();
                            HBIN_PF = SR["HBIN_PF"].ToString();
                            StartHBIN_NUMBer = (byte) SR["HEAD_NUM"];
                            if( isFirst ) {
                                isFirst = false;
                            }
                            // A head number that does not rise past the previous one starts a new
                            // block. The current block is first filled with one filler for each
                            // position from the previous head + 1 up to the maximum, then closed.
                            if( StartHBIN_NUMBer <= LastHBin_NUM ) {
                                if( LastHBin_NUM < EndHBIN_NUM && !isFirst ) {
                                    LastHBin_NUM++;
                                    // LastHBin_NUM is a byte, so the loop stops at 255 rather
                                    // than wrapping.
                                    while( LastHBin_NUM <= EndHBIN_NUM ) {
                                        BinBlock += @"						<execsgl FLOW_ID=""Main_Flow""/>
";
                                        if( LastHBin_NUM == byte.MaxValue ) break;
                                        LastHBin_NUM++;
                                    }
                                    BinBlock += @"					</asg>
";
                                    SeqData += BinBlock;
                                    BinBlock = @"					<asg SEQUENCE=""SEQ002"">
";
                                    isBinZeroAdd = true;
                                    isBinZeroAdd = true;
                                }
                            }
                            // A new block gets one filler for each position from the minimum up to
                            // the current head. For example, with minimum 1 and head 3, positions
                            // 1 and 2 are filled.
                            if( isBinZeroAdd && StartHBIN_NUMBer > MinHBIN_NUMber ) {
                                for( int MGB = MinHBIN_NUMber; MGB < StartHBIN_NUMBer; MGB++ ) {
                                    BinBlock += @"						<execsgl FLOW_ID=""Main_Flow""/>
";
                                }
                                isBinZeroAdd = false;
                            }
                            // Fills gaps between rising heads. For example, a previous head of 1
                            // and a current head of 4 adds fillers for 2 and 3.
                            if( StartHBIN_NUMBer > LastHBin_NUM + 1 ) {
                                for( byte BL = (byte) ( LastHBin_NUM + 1 ) ; BL < StartHBIN_NUMBer; BL++ ) { //需跳格柸的 
                                    BinBlock += @"						<execsgl FLOW_ID=""Main_Flow""/>
";
                                }
                            }
                            // Any HBIN_PF value other than "FAIL" takes the passing test line.
                            if( HBIN_PF == "FAIL" ) BinBlock += @"						<test TNAME=""FAILING_BIN"" ASSIGN_BRANCH_TO_BIN=""true""/>
";
                            else BinBlock += @"						<test TNAME=""PASSING_BIN"" ASSIGN_BRANCH_TO_BIN=""true""/>
";
                            BinBlock += @"						<execsgl SBIN_NUM=""" + HBIN_NAME + @""" SBIN_SNAME=""" + HBIN_SCATE + @""" ALSO_SET_SOFT_BIN=""true""/>
";
                            isBinZeroAdd = false;
                            // Reaching the maximum closes the block at once, so the next row
                            // starts a fresh block with leading padding.
                            if( StartHBIN_NUMBer == EndHBIN_NUM ) {
                                BinBlock += @"					</asg>
";
                                SeqData += BinBlock;
                                BinBlock = @"					<asg SEQUENCE=""SEQ002"">
";
                                isBinZeroAdd = true;
                            }
                            LastHBin_NUM = StartHBIN_NUMBer;
                        }
                        // A trailing block is closed without padding up to the maximum. For
                        // example, with minimum 1, maximum 3 and heads 1, 3, 2, the blocks are [1,
                        // filler, 3] and [filler, 2].
                        if( BinBlock != @"					<asg SEQUENCE=""SEQ002"">
" ) {
                            BinBlock += @"					</asg>
";
                            SeqData += BinBlock;
                        }
                        string FormatFile = RunSequenceFormatPath + @"\RS_Format.TestRunSequence";
                        string SeqFile = ExportPath + @"\SEQ\" + ToLot + @"_" + ToFileName + "_SEQ.TestRunSequence";
                        // WriteSequenceFile clears hasError on entry, so a failure is copied right
                        // away. Only the last failing file's message is kept.
                        WriteSequenceFile( FormatFile, SeqFile, ToFileName, ToLot, SeqData );
                        if( hasError ) {
                            RunHasError = true;
                            RunErrorMessage = errorMessage;
                        }
                    }
                }
            }
            // hasError ends true if any file failed, even when later files were written without
            // error.
            hasError = RunHasError;
            errorMessage = RunErrorMessage;
        }
        /// <summary>
        /// Writes the template's first section with its placeholders filled, then SeqData, then the
        /// template's second section. FileMode.Create replaces any existing file. Exceptions do not
        /// escape: they become errorMessage and set hasError.
        /// </summary>
        private void WriteSequenceFile( string F, string ToF, string FileName, string LotName, string SeqData ) {
            hasError = false;
            errorMessage = "";
            try {
                string[] StrSeqData = LoadTemplateSections( F, LotName );
                string MyFileName = BuildLotInfo( FileName, true );
                // Only the first section gets DATA_FILENAME and PROGRAM_NAME replaced. The second
                // section is written as loaded.
                StrSeqData[0] = StrSeqData[0].Replace( "DATA_FILENAME", MyFileName );
                string XSeq = BuildBinSummary( FileName, "PGM_Step", true );
                StrSeqData[0] = StrSeqData[0].Replace( "PROGRAM_NAME", XSeq );
                System.IO.FileStream SesFile = new System.IO.FileStream( ToF, System.IO.FileMode.Create, System.IO.FileAccess.Write );
                System.IO.StreamWriter SesStream = new System.IO.StreamWriter( SesFile );
                SesStream.Write( StrSeqData[0] );
                SesStream.Flush();
                SesStream.Write( SeqData );
                SesStream.Flush();
                SesStream.Write( StrSeqData[1] );
                SesStream.Flush();
                SesStream.Close();
                SesStream.Dispose();
                SesFile.Close();
                SesFile.Dispose();
            } catch( Exception EXP ) {
                errorMessage = EXP.ToString();
                hasError = true;
            }
        }
    }
}
