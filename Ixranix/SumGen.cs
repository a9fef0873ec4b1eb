/*
 * Writes a fixed-width text report of bin counts and per-site test results to a file, built from a
 * header DataRow and the bin and test DataTables that the caller fills through the properties.
 * GenerateSummary picks a layout from the LOT and OPERATION_NAME text: a MIR-unavailable report,
 * an engineering report, or an evaluation bin summary. A later match reopens the file and its
 * layout replaces the earlier output. Each layout writer wraps the FileStream in a StreamWriter
 * and closes it when done. All of them shape their columns with Print and get their numbers from
 * GetTestCounts, GetSite and RetriveSiteCount, which run Select and Compute on SumBinTable. Any
 * failure surfaces as a false return, with the reason left in ErrorMsg.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;

namespace Ixranix
{
    public partial class SumGen
    {


        #region PRIVATE MEMBER VARIABLE ==========================================
        /// <summary>
        /// Read by column name (LOT, OPERATION_NAME and each MirCfgHash key), or by position 1 to
        /// 43 when MirCfgHash is null, so in that case its table must hold at least 44 columns.
        /// </summary>
        private DataRow _SumHeaderRow;
        /// <summary>
        /// Queried by every layout; the code reads its Site, HardBin, HardBinCount, SoftBin,
        /// SoftBinCount, BinName and SumTestNumber columns, and unboxes SoftBinCount as uint.
        /// </summary>
        private DataTable _SumBinTable;
        /// <summary>
        /// Only the engineering layout reads it; rows are picked by Site and must carry
        /// OverallStatus, TestStatus, and uint Test_Count and Fail_Count columns.
        /// </summary>
        private DataTable _SumTestTable;
        /// <summary>
        /// Site numbers kept as text; the bin tables parse each one as a byte and skip any entry
        /// that fails to parse or whose count lookup throws.
        /// </summary>
        private string[] _SiteNumbers;
        private string _ErrorMsg;
        private Hashtable _BinHash;     // Bin no is Key, Bin Name is value
        private Hashtable _MirCfgHash;     // MIR fields are Key, Contents are value
        #endregion ===============================================================

        #region PUBLIC PROPERTIES ================================================
        /// <summary>
        /// Summary file header, which contains separate fields
        /// including, device, package, lot, .... etc.
        /// </summary>
        public System.Data.DataRow SumHeaderRow
        {
            get { return _SumHeaderRow; }
            set { _SumHeaderRow = value; }
        }

        /// <summary>
        /// Summary bin data in a DataTable format.
        /// ColumnName can be SumTestNumber, Site, HardBin, HardBinCount, SoftBin, SoftBinCount
        /// </summary>
        public System.Data.DataTable SumBinTable
        {
            get { return _SumBinTable; }
            set { _SumBinTable = value; }
        }

        /// <summary>
        /// Summary Test data in a DataTable format.
        /// </summary>
        public DataTable SumTestTable
        {
            get { return _SumTestTable; }
            set { _SumTestTable = value; }
        }

        /// <summary>
        /// Error message while there's error or return false for the method
        /// </summary>
        public string ErrorMsg
        {
            get { return _ErrorMsg; }
            set { _ErrorMsg = value; }
        }

        /// <summary>
        /// Hashtable contains Bin no and Bin Name, key is Bin no, value is Bin Name
        /// </summary>
        public Hashtable BinHash
        {
            get { return _BinHash; }
            set { _BinHash = value; }
        }

        /// <summary>
        /// Hashtable contains user defined mir attributes, and values
        /// Header will be displayed in the header section of SUM file
        /// </summary>
        public Hashtable MirCfgHash
        {
            get { return _MirCfgHash; }
            set { _MirCfgHash = value; }
        }
        /// <summary>
        ///  array contains all site to be used, if site is not in this array, but in the SumTable/SumBin, it will
        ///  be ignored
        /// </summary>
        public string[] SiteNumbers
        {
            get { return _SiteNumbers; }
            set { _SiteNumbers = value; }
        }
        #endregion ===============================================================



        #region PUBLIC METHODS ===================================================
        /// <summary>
        /// Only ErrorMsg is initialised; the tables, header row and site list stay null until the
        /// caller sets them, and GenerateSummary needs SumHeaderRow at least, since it reads LOT
        /// first.
        /// </summary>
        public SumGen()
        {
            _ErrorMsg = "";
        }

        /// <summary>
        /// Create SUM file with given filename, information is taken from header table and test table
        /// Getting those information, WE must first fill the bin/test/header table first
        /// return true of false whether successful.  If there's error, use ErrorMsg to get the error message
        /// </summary>
        public bool GenerateSummary(string SumFileName)
        {

            #region CREATE THE FILE AND WRITE THE SUMMARY
            // if file exist, we need to clear it first
            this.ErrorMsg = "";
            // Only creating the stream and the final Close can reach the outer handler, because
            // the inner catch takes every exception thrown while the layouts are written.
            try
            {

                // FileMode.Create truncates any existing file of that name before anything is
                // written.
                FileStream F = new FileStream(SumFileName, FileMode.Create, FileAccess.Write);
                try
                {

                    // SkipWrite records that a layout has already been written and has closed the
                    // stream; while it is true, the evaluation layout at the end is not written,
                    // and a later layout first reopens the file.
                    bool SkipWrite = false;
                    // IndexOf matches the text anywhere in the upper-cased value, so an operation
                    // name such as FINAL, which contains NA, also selects the MIR-unavailable
                    // layout. A null SumHeaderRow throws here, and the inner catch returns false.
                    if (SumHeaderRow["LOT"].ToString().ToUpper().IndexOf("NA") >= 0 ||
                        SumHeaderRow["OPERATION_NAME"].ToString().ToUpper().IndexOf("NA") >= 0)
                    {

                        SkipWrite = true;
                        // Write_SumFile closes its StreamWriter and with it F, which is why the
                        // later branches reopen the file before writing.
                        Write_SumFile(F);
                    }
                    // Both spellings are tested, but any lot containing "ENGINE" also contains
                    // "ENGIN", so the second test alone decides the branch. A later layout
                    // replaces one already written: the writer closed F, so the file is made anew.
                    if (SumHeaderRow["LOT"].ToString().ToUpper().IndexOf("ENGINE") >= 0 ||
                        SumHeaderRow["LOT"].ToString().ToUpper().IndexOf("ENGIN") >= 0)
                    {
                        if (SkipWrite) F = new FileStream(SumFileName, FileMode.Create, FileAccess.Write);
                        SkipWrite = true;
                        WriteSumFileEng(F);
                    }
                    // Worked case: a lot named DEBUG_NA matches the NA test and writes the MIR
                    // layout. It then matches here, reopens the file, and lets the evaluation
                    // layout overwrite that output.
                    if (SumHeaderRow["LOT"].ToString().ToUpper().IndexOf("DEBUG") >= 0)
                    {
                        // A lot containing "DEBUG" clears SkipWrite, so the evaluation layout is
                        // written, in place of any layout an earlier check has already written.
                        if (SkipWrite) F = new FileStream(SumFileName, FileMode.Create, FileAccess.Write);
                        SkipWrite = false;
                    }
                    // Reached with SkipWrite false when no test matched or when DEBUG matched.
                    // This path returns before the Close below, since WriteSumFile has already
                    // closed F.
                    if (SkipWrite == false)
                    {
                        WriteSumFile(F);
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    // we need to catch error while user has this file open
                    this.ErrorMsg = "File is being used, please close st_summary first\n";
                    // The second assignment replaces the fixed message, so the caller receives the
                    // full exception text. That includes failures raised deep inside a writer,
                    // such as a missing header column or a failed unboxing cast.
                    ErrorMsg = ex.ToString();
                    return false;
                }

                // Reached only after the NA or ENGIN layout ran without DEBUG. F is already closed
                // by that writer, and closing a disposed FileStream again has no effect.
                F.Close();
                F.Dispose();
                F = null;


            }
            catch (Exception ex)
            {
                // Any exception reaching this handler, including one from opening the path, is
                // reported with this fixed text, and the exception itself is discarded.
                this.ErrorMsg = "Can Not create file\n\nAllow Us : n = header;\n;no = bin;\n fi = test\n\nPlease try reducing length of test attribute fields and header fields";
                return false;
            }

            #endregion

            // Reached after the NA or ENGIN layout has been written without a DEBUG override.
            return (true);
        }
        #endregion ===============================================================



        #region PRIVATE METHODS ==================================================
        /// <summary>
        /// Writes the MIR-unavailable layout: a banner, header fields, pass and fail totals, a
        /// per-site table, a whole-file table, the bin 1 totals and the derived .bin and .fai
        /// names. Closing sw at the end also closes F.
        /// </summary>
        private void Write_SumFile(FileStream F)
        {
            StreamWriter sw = new StreamWriter(F);
            sw.WriteLine("".PadRight(55, '*'));
            sw.WriteLine("ERROR4 : MIR Data Unavailable");
            sw.WriteLine("".PadRight(55, '*'));
            WriteFewBlankline(sw, 2);
            WriteHeader(sw);

            sw.Flush();
            WriteFewBlankline(sw, 2);


            // GetTestCounts returns false when SumBinTable is null or a sum cannot be parsed as
            // int; only an error line then follows the header.
            int TestCount = 0, FailCount = 0, PassCount = 0;
            if (GetTestCounts(ref TestCount, ref FailCount, ref PassCount))
            {

                // calculate passing rate
                string Fail = "NA", Pass = "NA";
                // The percentages stay NA when no parts were counted, which avoids dividing by
                // zero. For example, 15 fails out of 200 tests give 7.500% failing and 92.500%
                // passing.
                if (TestCount > 0)
                {
                    Fail = (FailCount * 100d / TestCount).ToString("0.000") + "%";
                    Pass = (PassCount * 100d / TestCount).ToString("0.000") + "%";
                }
                sw.WriteLine("  TEST COUNT : " + TestCount.ToString());
                // The count label is padded on the right to 30 columns and the percentage is
                // right-aligned in 9, so both percentages line up in one column.
                sw.WriteLine(Print(" PASS COUNT : " + PassCount.ToString(), 30, TextAlignment.Back) + Print(Pass, 9, TextAlignment.Front));
                sw.WriteLine(Print(" FAIL COUNT : " + FailCount.ToString(), 30, TextAlignment.Back) + Print(Fail, 9, TextAlignment.Front));
                WriteFewBlankline(sw, 2);


                // --- bin summary ----
                ArrayList Al = GetSite();
                // GetSite always builds a new list, so Al is never null here. An empty list skips
                // only the per-site table, and the whole-file heading below then lists no sites.
                if (Al != null && Al.Count > 0)
                {
                    string Ts = "SITE BIN SUMMARY Based On :";
                    for (int TsPT = 0; TsPT < Al.Count; TsPT++)
                    {
                        Ts = Ts + " " + Al[TsPT].ToString();
                    }
                    sw.WriteLine(Ts);
                    sw.WriteLine("".PadRight(80, '='));
                    sw.Flush();

                    // Per-site rows have no SumTestNumber. Sorting by Site then HardBin lets
                    // WriteSumRows group consecutive rows of one Site into a single output line.
                    DataRow[] dr = SumBinTable.Select("SumTestNumber is null and HardBin > 0", "Site,HardBin");
                    WriteSumRows(sw, Al, dr, TestCount, 29);

                    sw.WriteLine("".PadRight(80, '-'));
                    WriteFewBlankline(sw, 2);
                    sw.Flush();
                }
                // ----------------------------------------------------------------
                // ----  whole file bin summary
                string Ss = "WHOLE FILE BIN SUMMARY Based On :";
                for (int SsPT = 0; SsPT < Al.Count; SsPT++)
                {
                    Ss = Ss + " " + Al[SsPT].ToString();
                }
                sw.WriteLine(Ss);
                sw.WriteLine("".PadRight(78, '='));
                sw.Flush();

                // Whole-file rows are the ones carrying a SumTestNumber; WriteSumRows moves a row
                // whose SumTestNumber is 255 into its 255 total. The label column is 23 wide here,
                // against 29 in the per-site table.
                DataRow[] dr232 = SumBinTable.Select("SumTestNumber is not null and HardBin > 0", "Site,HardBin");
                WriteSumRows(sw, Al, dr232, TestCount, 23);

                sw.WriteLine("".PadRight(78, '-'));
                WriteFewBlankline(sw, 2);
                sw.Flush();

                sw.WriteLine("BIN SUMMARY FINAL (100 Percent)");
                sw.WriteLine("".PadRight(77, '='));
                sw.Flush();

                // Lists the bin 1 rows without a SumTestNumber, ordered by Site, each shown as a
                // share of the whole TestCount.
                DataRow[] dr3 = SumBinTable.Select("SUMTESTNUMBER is null and HardBin=1", "Site,HardBin");
                GenFinalBinNewRow(sw, dr3, TestCount);

                sw.WriteLine("".PadRight(77, '-'));
                sw.Flush();

                WriteFewBlankline(sw, 1);
                string FN = System.IO.Path.GetFileNameWithoutExtension(F.Name) + ".bin";
                // Names are cut into 69-character pieces. Continuation lines are indented 11
                // spaces, the width of both the Bin File : and Fail File: labels, so the pieces
                // line up.
                string[] sp = SplitString(FN, 69);
                sw.WriteLine("Bin File : " + sp[0]);
                if (sp.Length > 1)
                {
                    for (int s1PT = 1; s1PT < sp.Length; s1PT++)
                    {
                        sw.WriteLine("".PadLeft(11, ' ') + sp[s1PT]);
                    }
                }

                FN = System.IO.Path.GetFileNameWithoutExtension(F.Name) + ".fai";
                sp = SplitString(FN, 69);
                sw.WriteLine("Fail File: " + sp[0]);
                if (sp.Length > 1)
                {
                    for (int s1PT = 1; s1PT < sp.Length; s1PT++)
                    {
                        sw.WriteLine("".PadLeft(11, ' ') + sp[s1PT]);
                    }
                }



            }
            else
            {
                // if read error
                WriteFewBlankline(sw, 1);
                sw.WriteLine(" Can not get test count, do you have HardBin?");
            }

            sw.Close();
            sw.Dispose();
            sw = null;

        }

        /// <summary>
        /// Write header information
        /// </summary>
        private bool WriteHeader(StreamWriter sw)
        {
            // Returns false with nothing written when there is no header row; the caller ignores
            // the result.
            if (SumHeaderRow != null)
            {
                DataTable dt = SumHeaderRow.Table;

                if (MirCfgHash != null)
                {
                    // display item in Mircfghash, which contains most of the standard MIR field, as well as
                    // user defined MIR field
                    foreach (object O in MirCfgHash.Keys)
                    {
                        // Each key names a header column and its value is the printed label.
                        // Labels are cut or padded to 20 characters and whole lines to 83. Lines
                        // follow Hashtable enumeration order, which is not insertion order, and a
                        // key that is not a column name throws.
                        sw.WriteLine(Print(
                            Print(MirCfgHash[O].ToString().Trim(), 20, TextAlignment.Back) + " : " + SumHeaderRow[O.ToString()].ToString().Trim(), 83, TextAlignment.Back)
                            );
                    }
                }
                else
                {
                    // no mircfg, display every non-empty field
                    for (int i = 1; i < 44; i++)
                    {
                        // Columns 1 to 43 are scanned and column 0 is skipped, so the header table
                        // needs at least 44 columns. Blank values are left out.
                        if (SumHeaderRow[i].ToString().Trim() != "")
                        {
                            sw.WriteLine(Print(Print(dt.Columns[i].ColumnName, 20, TextAlignment.Back) +
                                " : " + SumHeaderRow[i].ToString().Trim(), 83, TextAlignment.Back));
                        }
                    }
                }


                return (true);
            }
            else
            {
                return (false);
            }
        }

        /// <summary>
        /// Builds one line for each run of rows sharing a Site value. Each HardBinCount goes into
        /// Dro under its HardBin, or under 255 when SumTestNumber is 255. The line prints the run's
        /// first BinName, the Site, its BinHash entry, the 255 total with its share of TestCount,
        /// and the Dro entry for each value in Al.
        /// </summary>
        private void WriteSumRows(StreamWriter sw, ArrayList Al, DataRow[] dr, int TestCount, int TxtLength)
        {
            string WriteLine = "";
            // Dro starts with a zero for each value in Al plus the 255 slot; if Al itself holds
            // 255, Add throws on the duplicate key.
            Hashtable Dro = new Hashtable();
            for (int i = 0; i < Al.Count; i++)
            {
                Dro.Add(int.Parse(Al[i].ToString()), 0);
            }
            Dro.Add(255, 0);

            if (dr.Length != 0)
            {
                int nSite = 0;
                string cBinName = "";

                for (int i = 0; i < dr.Length; i++)
                {
                    int iSite = int.Parse(dr[i]["Site"].ToString());
                    int iCount = int.Parse(dr[i]["HardBinCount"].ToString());      // sites' count
                    int iBin = int.Parse(dr[i]["HardBin"].ToString());
                    // A null SumTestNumber counts as 0, so only whole-file rows can reach the 255
                    // slot.
                    int iOffset = dr[i]["SumTestNumber"] == DBNull.Value ? 0 : int.Parse(dr[i]["SumTestNumber"].ToString());     // 255 as offset

                    string cBin = dr[i]["BinName"].ToString();
                    if (iOffset == 255)
                    {
                        iBin = 255;
                    }

                    // The first row seeds the run, so the write branch below never emits an empty
                    // line.
                    if (i == 0)
                    {
                        nSite = iSite;
                        cBinName = cBin;
                    }

                    if (iSite == nSite)
                    {
                        // The Hashtable indexer adds a key that is not yet present, so a bin
                        // outside Al is stored but never printed.
                        Dro[iBin] = iCount;
                    }
                    else
                    {

                        // A change of Site ends the run. The finished line is written with the
                        // previous run's values, then the new row starts the next run.
                        WriteLine = Print(cBinName, TxtLength, TextAlignment.Back);      // write bin name
                        WriteLine = WriteLine + Print(nSite.ToString(), 4, TextAlignment.Front) + " ";        // write bin number
                        if (BinHash != null)
                        {
                            // BinHash is looked up with a boxed ushort, so its keys must be
                            // ushort. A missing key yields null, and ToString then throws.
                            WriteLine = WriteLine + BinHash[(ushort)nSite].ToString().PadLeft(6, ' ') + " "; // write bin name
                        }
                        else
                        {
                            WriteLine = WriteLine + "".PadLeft(6, ' ') + " "; // write bin name
                        }

                        // Example: a 255 total of 12 with a TestCount of 400 prints 3.00%. With a
                        // TestCount of 0, the double division gives NaN or infinity rather than an
                        // exception.
                        WriteLine = WriteLine + Print(Dro[255].ToString(), 5, TextAlignment.Front) + " ";     // write whole file bin count
                        // percent
                        WriteLine = WriteLine + Print(((int)Dro[255] * 100.0 / TestCount).ToString("0.00") + "%", 6, TextAlignment.Front) + " ";

                        for (int idx = 0; idx < Al.Count; idx++)
                        {
                            WriteLine = WriteLine + Print(Dro[int.Parse(Al[idx].ToString())].ToString(), 5, TextAlignment.Front) + " "; // write bin count for that site
                        }
                        sw.WriteLine(WriteLine);

                        // zero whole array
                        for (int idx = 0; idx < Al.Count; idx++)
                        {
                            // Only the Al slots and the 255 slot are reset, so a bin stored
                            // outside Al keeps its count across runs.
                            Dro[int.Parse(Al[idx].ToString())] = 0;
                        }
                        Dro[255] = 0;

                        // prepare new line
                        nSite = iSite;
                        cBinName = cBin;
                        Dro[iBin] = iCount;

                    }
                }

                // write last pass
                WriteLine = Print(cBinName, TxtLength, TextAlignment.Back);      // write bin name
                // The loop writes a line only when Site changes, so the last run is written here
                // once the loop ends; an empty dr writes nothing.
                WriteLine = WriteLine + Print(nSite.ToString(), 4, TextAlignment.Front) + " ";        // write bin number
                if (BinHash != null)
                {
                    WriteLine = WriteLine + BinHash[(ushort)nSite].ToString().PadLeft(6, ' ') + " "; // write bin name
                }
                else
                {
                    WriteLine = WriteLine + "".PadLeft(6, ' ') + " "; // write bin name
                }

                WriteLine = WriteLine + Print(Dro[255].ToString(), 5, TextAlignment.Front) + " ";     // write whole file bin count
                // percent
                WriteLine = WriteLine + Print(((int)Dro[255] * 100.0 / TestCount).ToString("0.00") + "%", 6, TextAlignment.Front) + " ";

                for (int idx = 0; idx < Al.Count; idx++)
                {
                    WriteLine = WriteLine + Print(Dro[int.Parse(Al[idx].ToString())].ToString(), 5, TextAlignment.Front) + " "; // write bin count for that site
                }
                sw.WriteLine(WriteLine);
            }

        }



        /// <summary>
        /// give the total summation of WHOLE pass
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="dr"></param>
        private void GenFinalBinNewRow(StreamWriter sw, DataRow[] dr, int testCount)
        {

            // Writes one line per row: the bin number right-aligned in 4, the bin name, its count
            // padded to 10, and its share of testCount cut or padded to 6 characters. For example,
            // 20 of 400 gives 5.000%.
            string WriteLine = "";

            for (int i = 0; i < dr.Length; i++)
            {

                // This is the row's own HardBinCount; the divisor is the testCount parameter,
                // which differs from this local only by case.
                int TestCount = int.Parse(dr[i]["HardBinCount"].ToString());
                int HardBin = int.Parse(dr[i]["HardBin"].ToString());
                String HardBinName = dr[i]["BinName"].ToString();

                String Bin = HardBinName;

                // Only the exact names Passed and Failed are shortened; other names print
                // unchanged, so lines with longer names run wider.
                if (Bin == "Passed") Bin = "PASS";
                else if (Bin == "Failed") Bin = "FAIL";

                WriteLine = "   BIN :" + HardBin.ToString().PadLeft(4, ' ') + "  -  "
                    + Bin + " ".PadLeft(7, ' ') + "COUNT : ";


                WriteLine += Print(TestCount.ToString(), 10, TextAlignment.Back);
                WriteLine += Print(((double)TestCount * 100 / testCount).ToString("0.000") + "%", 6, TextAlignment.Front);
                sw.WriteLine(WriteLine);
            }
        }

        /// <summary>
        /// write engineering lot summary
        /// </summary>
        private void WriteSumFileEng(FileStream F)
        {


            // Writes the engineering layout: title, timestamp, header, the site list, per-site and
            // whole-file test tables when SumTestTable has rows, hard and soft bin tables, and a
            // totals line. Closing sw also closes F.
            StreamWriter sw = new StreamWriter(F);

            sw.WriteLine("Error : LOT Type is ENGINEERING");
            sw.WriteLine(System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            WriteSumHeader(sw);
            WriteFewBlankline(sw, 1);
            sw.Flush();

            sw.WriteLine(Print("Test Summary For Site", 15, TextAlignment.Front) + " : ");
            // write all sites
            string SiteMsg = "".PadLeft(9, ' ');
            // Each site is right-aligned in 3 and followed by a comma, after a 9-space indent.
            // Sites 1 and 12 give nine spaces and then "  1, 12,".
            if (SiteNumbers != null && SiteNumbers.Length > 0)
            {
                foreach (string S in SiteNumbers)
                {
                    SiteMsg = SiteMsg + Print(S, 3, TextAlignment.Front) + ",";
                }

            }
            sw.WriteLine(SiteMsg);

            WriteFewBlankline(sw, 2);
            sw.Flush();

            if (SumTestTable != null && SumTestTable.Rows.Count > 0)
            {
                sw.WriteLine("WHOLE FILE Fail Pin Summary (By Site)");
                sw.WriteLine(("-").PadRight(82, '-'));
                sw.Flush();

                // The sites come from SumBinTable rather than SiteNumbers, so a site with bin rows
                // but no test rows gets only blank lines.
                ArrayList TestSite = GetSite();
                writeTestSummaryBySite(ref sw, TestSite);

                WriteFewBlankline(sw, 1);
                sw.Flush();

            }


            sw.WriteLine("*************************");
            sw.WriteLine("* START TEST BIN SUMMARY*");
            sw.WriteLine("".PadLeft(46, '-'));
            sw.Flush();
            writeSummarytable(ref sw, 'H');
            WriteFewBlankline(sw, 1);
            sw.Flush();


            sw.WriteLine("*************************");
            sw.WriteLine("* START TEST PIN SUMMARY*");
            sw.WriteLine("".PadLeft(42, '-'));
            sw.Flush();
            writeSummarytable(ref sw, 'S');
            WriteFewBlankline(sw, 1);
            sw.Flush();

            int TestCount = 0, FailCount = 0, PassCount = 0;
            // The result is ignored; if the counts cannot be read they stay 0, and the line
            // reports T0 and F0.
            GetTestCounts(ref TestCount, ref FailCount, ref PassCount);
            sw.WriteLine("    END OF CATEGORY BIN SUMMARY  TEST COUNT: T" + TestCount.ToString() +
                " FAIL WHOLE FILE: F" + FailCount.ToString());
            sw.WriteLine("".PadLeft(73, '='));

            WriteFewBlankline(sw, 2);
            sw.Flush();


            sw.Close();
            sw.Dispose();
            sw = null;
        }

        /// <summary>
        /// Write header fields of the summary file
        /// </summary>
        private bool WriteSumHeader(StreamWriter sw)
        {
            if (SumHeaderRow == null)
            {
                return (false);
            }

            DataTable dt = SumHeaderRow.Table;
            if (MirCfgHash != null)
            {
                foreach (object Key in MirCfgHash.Keys)
                {
                    string Field = Print(MirCfgHash[Key].ToString().Trim(), 20, TextAlignment.Back);
                    sw.WriteLine(Print(Field + " : " + SumHeaderRow[Key.ToString()].ToString().Trim(), 83, TextAlignment.Back));
                }
            }
            else
            {
                for (int i = 1; i < 44; i++)
                {
                    string Value = SumHeaderRow[i].ToString().Trim();
                    if (Value != "")
                    {
                        string Field = Print(dt.Columns[i].ColumnName, 20, TextAlignment.Back);
                        sw.WriteLine(Print(Field + " : " + Value, 83, TextAlignment.Back));
                    }
                }
            }

            return (true);
        }

        /// <summary>
        /// For each site, reads the site's tested count, then writes one line per SumTestTable row
        /// of that site. Each line shows the site, OverallStatus, TestStatus, Test_Count and
        /// Fail_Count, then Fail_Count as a percentage of the site count and of Test_Count. A
        /// second pass does the same for Site 255 against Eval_Count.
        /// </summary>
        private void writeTestSummaryBySite(ref StreamWriter sw, ArrayList TestSite)
        {
            if (TestSite != null && TestSite.Count > 0)
            {
                for (int i = 0; i < TestSite.Count; i++)
                {
                    string TsNo = TestSite[i].ToString();
                    string cString = "";

                    // Unboxing to byte requires the Site column to hold byte values; any other
                    // type throws InvalidCastException, which reaches GenerateSummary's catch.
                    uint SiteCount1 = RetriveSiteCount((byte)TestSite[i]);

                    DataRow[] dr = SumTestTable.Select("Site=" + TsNo.ToString(), "");
                    for (int id = 0; id < dr.Length; id++)
                    {
                        string TestStatus = dr[id]["OverallStatus"].ToString();
                        string TestResult = dr[id]["TestStatus"].ToString();

                        // PassCount holds Test_Count. Both columns must hold uint, since these
                        // unboxing casts throw for any other type.
                        long PassCount = (uint)dr[id]["Test_Count"];
                        long FailCount = (uint)dr[id]["Fail_Count"];

                        cString = " " + Print(TsNo, 5, TextAlignment.Back) + " " + Print(TestStatus, 8, TextAlignment.Back) + " " + Print(TestResult, 32, TextAlignment.Back);
                        cString += " " + Print(PassCount.ToString(), 8, TextAlignment.Back) + " " + Print(FailCount.ToString(), 8, TextAlignment.Back) + " ";
                        // Example: a Fail_Count of 5, a Test_Count of 200 and a site count of 250
                        // print 2.00 and 2.50. A zero divisor prints NA instead.
                        if (SiteCount1 > 0)
                        {
                            cString += Print((FailCount * 100.0 / SiteCount1).ToString(("0.00")), 8, TextAlignment.Back) + " ";
                        }
                        else
                        {
                            cString += Print("NA", 8, TextAlignment.Back) + " ";
                        }
                        if (PassCount > 0)
                        {
                            cString += Print((FailCount * 100.0 / PassCount).ToString(("0.00")), 8, TextAlignment.Back) + " ";
                        }
                        else
                        {
                            cString += Print("NA", 8, TextAlignment.Back) + " ";
                        }

                        sw.WriteLine(cString);

                    }
                    WriteFewBlankline(sw, 2);
                }

                sw.WriteLine("      WHOLE FILE TEST SUMMARY");
                sw.WriteLine(("-").PadRight(78, '-'));

                string cString2 = "";

                uint SiteCount = RetriveSiteCount(255);

                // Site 255 holds the whole-file rows. Their site column is left out, and the
                // divisor is the Eval_Count lookup.
                DataRow[] dr2 = SumTestTable.Select("Site = 255", "");
                for (int id = 0; id < dr2.Length; id++)
                {
                    string TestStatus = dr2[id]["OverallStatus"].ToString();
                    string TestResult = dr2[id]["TestStatus"].ToString();

                    long PassCount = (uint)dr2[id]["Test_Count"];
                    long FailCount = (uint)dr2[id]["Fail_Count"];

                    cString2 = " " + Print(TestStatus, 8, TextAlignment.Back) + " " + Print(TestResult, 32, TextAlignment.Back);
                    cString2 += " " + Print(PassCount.ToString(), 8, TextAlignment.Back) + " " + Print(FailCount.ToString(), 8, TextAlignment.Back) + " ";
                    if (SiteCount > 0)
                    {
                        cString2 += Print((FailCount * 100.0 / SiteCount).ToString(("0.00")), 8, TextAlignment.Back) + " ";
                    }
                    else
                    {
                        cString2 += Print("NA", 8, TextAlignment.Back) + " ";
                    }
                    if (PassCount > 0)
                    {
                        cString2 += Print((FailCount * 100.0 / PassCount).ToString(("0.00")), 8, TextAlignment.Back) + " ";
                    }
                    else
                    {
                        cString2 += Print("NA", 8, TextAlignment.Back) + " ";
                    }

                    sw.WriteLine(cString2);
                }

            }
        }

        /// <summary>
        /// For each site that parses, selects SumBinTable rows with a filter built from Category
        /// and the site. It writes HardBin, SoftBin, a 9-space gap, SoftBinCount and its percentage
        /// of the site's tested count. It then does the same for the Site255 filter, with the
        /// HardBin column left blank.
        /// </summary>
        private void writeSummarytable(ref StreamWriter sw, char Category)
        {
            if (SiteNumbers != null && SiteNumbers.Length > 0)
            {
                for (int Ptr = 0; Ptr < SiteNumbers.Length; Ptr++)
                {

                    string SiteTag = Category + "BIN Site";
                    uint SiteCount = 0;
                    try
                    {
                        // A site that fails byte.Parse, or whose count lookup throws, is skipped
                        // without any output.
                        SiteCount = RetriveSiteCount(byte.Parse(SiteNumbers[Ptr]));
                    }
                    catch (Exception ex)
                    {
                        continue;
                    }


                    // For Category H and site 3, the filter text becomes HBIN Site: number of
                    // tested part(s) = 3. Select parses it as an expression, and any exception it
                    // raises is not caught here.
                    SiteTag = SiteTag + ": number of tested part(s) = " + SiteNumbers[Ptr];

                    DataRow[] dr2 = SumBinTable.Select(SiteTag, "");
                    for (int i = 0; i < dr2.Length; i++)
                    {
                        string TextOutput = Print(dr2[i]["HardBin"].ToString(), 8, TextAlignment.Front); ;
                        TextOutput += Print(dr2[i]["SoftBin"].ToString(), 8, TextAlignment.Front);
                        TextOutput += Print("", 9, TextAlignment.Front);
                        TextOutput += Print(dr2[i]["SoftBinCount"].ToString(), 8, TextAlignment.Front);
                        if (SiteCount > 0)
                        {
                            // SoftBinCount is unboxed as uint and must hold that type. Example: 30
                            // of 600 parts prints 5.00.
                            double per = ((uint)dr2[i]["SoftBinCount"] * 100.0 / SiteCount);
                            string Percent = per.ToString("0.00");
                            TextOutput += Print(Percent, 8, TextAlignment.Front);
                        }
                        else
                        {
                            TextOutput += Print("NA", 8, TextAlignment.Front);
                        }

                        sw.WriteLine(TextOutput);
                    }
                }

                // The whole-file part sits inside the SiteNumbers check, so an empty site list
                // writes nothing at all.
                WriteFewBlankline(sw, 2);

                string SiteTag2 = Category + "BIN Site255:";
                uint SiteCount2 = 0;
                try
                {
                    // The empty catch leaves the count at 0, which prints NA for every row.
                    SiteCount2 = RetriveSiteCount(255);
                }
                catch { }


                DataRow[] dr3 = SumBinTable.Select(SiteTag2, "");
                for (int i = 0; i < dr3.Length; i++)
                {
                    string TextOutput = Print("", 8, TextAlignment.Front);
                    TextOutput += Print(dr3[i]["SoftBin"].ToString(), 8, TextAlignment.Front);
                    TextOutput += Print("", 9, TextAlignment.Front);
                    TextOutput += Print(dr3[i]["SoftBinCount"].ToString(), 8, TextAlignment.Front);
                    if (SiteCount2 > 0)
                    {
                        double per = ((uint)dr3[i]["SoftBinCount"] * 100.0 / SiteCount2);
                        string Percent = per.ToString("0.00");
                        TextOutput += Print(Percent, 8, TextAlignment.Front);
                    }
                    else
                    {
                        TextOutput += Print("NA", 8, TextAlignment.Front);
                    }


                    sw.WriteLine(TextOutput);
                }
            }

        }



        /// <summary>
        /// write evaluation bin summary
        /// </summary>
        private void WriteSumFile(FileStream F)
        {


            // Writes the evaluation layout: timestamp, title, header fields, then whole-file and
            // per-site tables, first for hard bins and then for soft bins, and finally the totals
            // line. Closing sw also closes F.
            StreamWriter sw = new StreamWriter(F);
            sw.WriteLine("Date Generated: " + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            WriteFewBlankline(sw, 1);
            sw.WriteLine("EVALUATION BIN SUMMARY");
            sw.WriteLine("".PadLeft(52, '-'));
            WriteSumHeader(sw);
            WriteFewBlankline(sw, 1);
            sw.Flush();


            WriteBinSummary(sw, 'H');
            WriteFewBlankline(sw, 2);
            sw.Flush();
            WriteBinSummary(sw, 'S');
            WriteFewBlankline(sw, 2);
            sw.Flush();

            int TestCount = 0, FailCount = 0, PassCount = 0;
            // The result is ignored, so unreadable counts print as T0 and F0.
            GetTestCounts(ref TestCount, ref FailCount, ref PassCount);

            sw.WriteLine("    END OF BIN SUMMARY  TEST COUNT: T" + TestCount.ToString() +
             " FAIL WHOLE FILE: F" + FailCount.ToString());
            sw.WriteLine("".PadLeft(73, '='));
            WriteFewBlankline(sw, 2);
            sw.Flush();

            sw.Close();
            sw.Dispose();
            sw = null;

        }




        /// <summary>
        /// summary of bin
        /// </summary>
        private void WriteBinSummary(StreamWriter sw, char Category)
        {
            // With no SiteNumbers nothing is written, not even the title or the whole-file table.
            if (SiteNumbers != null && SiteNumbers.Length > 0)
            {

                // Whole-file rows are selected with the filter text HBIN Site255: or SBIN
                // Site255:, and divided by the Eval_Count lookup.
                string SiteTag = Category + "BIN Site255:";
                uint SiteCount2 = 0;
                try
                {
                    SiteCount2 = RetriveSiteCount(255);
                }
                catch { }
                if (Category == 'H')
                {
                    sw.WriteLine("    WHOLE FILE HARD BIN COUNT(S)");
                }
                else
                {
                    sw.WriteLine("    WHOLE FILE SOFT BIN COUNT(S)");
                }

                sw.WriteLine("+----------+--------------------+----------+----------+");
                sw.WriteLine("|   BIN    |    BIN  NAME       |  COUNT   | PERCENT  |");
                sw.WriteLine("+----------+--------------------+----------+----------+");
                // Both categories print the HardBin and SoftBinCount columns; Category changes
                // only the title and the filter text.
                DataRow[] dr3 = SumBinTable.Select(SiteTag, "");
                for (int i = 0; i < dr3.Length; i++)
                {
                    string TextOutput = Print(dr3[i]["HardBin"].ToString(), 10, TextAlignment.Front);
                    TextOutput += Print(dr3[i]["BinName"].ToString(), 20, TextAlignment.Front);
                    // Example: a SoftBinCount of 30 against an Eval_Count of 600 prints 5.00 in
                    // the PERCENT column.
                    TextOutput += Print(dr3[i]["SoftBinCount"].ToString(), 10, TextAlignment.Front);
                    if (SiteCount2 > 0)
                    {
                        double per = ((uint)dr3[i]["SoftBinCount"] * 100.0 / SiteCount2);
                        string Percent = per.ToString("0.00");
                        TextOutput += Print(Percent, 10, TextAlignment.Front);
                    }
                    else
                    {
                        TextOutput += Print("NA", 10, TextAlignment.Front);
                    }


                    sw.WriteLine(TextOutput);
                }
                WriteFewBlankline(sw, 1);


                // write each site
                for (int Ptr = 0; Ptr < SiteNumbers.Length; Ptr++)
                {

                    string SiteTag2 = Category + "BIN Site";
                    uint SiteCount = 0;
                    try
                    {
                        // A site whose number fails byte.Parse, or whose count lookup throws, gets
                        // no section at all.
                        SiteCount = RetriveSiteCount(byte.Parse(SiteNumbers[Ptr]));
                    }
                    catch (Exception ex)
                    {
                        continue;
                    }
                    WriteFewBlankline(sw, 1);
                    if (Category == 'H')
                    {
                        sw.WriteLine("      Site: " + SiteNumbers[Ptr].ToString() + "      (Hard Bin)");
                    }
                    else
                    {
                        sw.WriteLine("      Site: " + SiteNumbers[Ptr].ToString() + "      (Soft Bin)");
                    }
                    sw.WriteLine("+----------+--------------------+----------+----------+");
                    sw.WriteLine("|   BIN    |    BIN  NAME       |  COUNT   | PERCENT  |");
                    sw.WriteLine("+----------+--------------------+----------+----------+");

                    // For Category S and site 2, the filter text is SBIN Site:2.
                    SiteTag2 = SiteTag2 + ":" + SiteNumbers[Ptr];

                    DataRow[] dr2 = SumBinTable.Select(SiteTag2, "");
                    for (int i = 0; i < dr2.Length; i++)
                    {
                        string TextOutput = Print(dr2[i]["HardBin"].ToString(), 10, TextAlignment.Front);
                        TextOutput += Print(dr2[i]["BinName"].ToString(), 20, TextAlignment.Front);
                        TextOutput += Print(dr2[i]["SoftBinCount"].ToString(), 10, TextAlignment.Front);
                        if (SiteCount > 0)
                        {
                            double per = ((uint)dr2[i]["SoftBinCount"] * 100.0 / SiteCount);
                            string Percent = per.ToString("0.00");
                            TextOutput += Print(Percent, 10, TextAlignment.Front);
                        }
                        else
                        {
                            TextOutput += Print("NA", 10, TextAlignment.Front);
                        }


                        sw.WriteLine(TextOutput);
                    }


                }

            }
        }

        // ======================================================= utility function ===

        /// <summary>
        /// string manipulate functions
        /// </summary>
        private string Print(string Txt, int Length, TextAlignment type)
        {
            // Every column passes through here. Text longer than Length is cut to its first Length
            // characters. Otherwise Front right-aligns it by padding on the left, and any other
            // alignment pads on the right. For example, 42 with width 5 and Front gives three
            // spaces then 42, and ABCDEFG with width 4 gives ABCD.
            if (Txt.Length > Length)
            {
                return (Txt.Substring(0, Length));
            }
            else if (type == TextAlignment.Front)
            {
                return (Txt.PadLeft(Length, ' '));
            }
            else
            {
                return (Txt.PadRight(Length, ' '));
            }
        }

        /// <summary>
        /// write blank line
        /// </summary>
        private void WriteFewBlankline(StreamWriter sw, int L)
        {
            // A count of zero or less writes nothing.
            for (int i = 0; i < L; i++)
            {
                sw.WriteLine("");
            }
        }



        /// <summary>
        /// retrive hard bin count
        /// </summary>
        private bool GetTestCounts(ref int TestCount, ref int FailCount, ref int PassCount)
        {
            // TestCount sums HardBinCount over per-site rows (no SumTestNumber, HardBin above 0),
            // and FailCount sums the same rows except bin 1; PassCount is the difference. Example:
            // bins 1, 5 and 7 holding 380, 15 and 5 give 400 tests, 20 fails and 380 passes.
            if (SumBinTable != null)
            {
                string DefHardBin = "SumTestNumber is null and HardBin > 0";
                // Compute returns DBNull when no row matches, and its text is empty, so a table
                // with no matching rows yields counts of 0 and a true result.
                object OJ = SumBinTable.Compute("sum(HardBinCount)", DefHardBin);       // test count
                object OF = SumBinTable.Compute("sum(HardBinCount)", DefHardBin + " and HardBin <> 1");   // fail count


                // Only the parsing is guarded. A sum beyond int range fails int.Parse and returns
                // false, possibly after TestCount was already set, while an exception from Compute
                // itself propagates to the caller.
                try
                {
                    if (OJ != null && OJ.ToString() != "")
                    {
                        TestCount = int.Parse(OJ.ToString());
                    }
                    else
                    {
                        TestCount = 0;
                    }
                    if (OF != null && OF.ToString() != "")
                    {
                        FailCount = int.Parse(OF.ToString());
                    }
                    else
                    {
                        FailCount = 0;
                    }
                    PassCount = TestCount - FailCount;
                }
                catch (Exception ex)
                {
                    return (false);
                }


                return (true);
            }
            else
            {
                return (false);
            }
        }

        private ArrayList GetSite()
        {
            // Collects each distinct non-null Site value once, comparing boxed values with Equals,
            // and sorts them; Sort needs all values to be of one comparable type. A null
            // SumBinTable throws.
            ArrayList Al = new ArrayList();

            DataRow[] dr = SumBinTable.Select("Site is not null", "");
            foreach (DataRow D in dr)
            {
                if (!Al.Contains(D["Site"]))
                {
                    Al.Add(D["Site"]);
                }
            }
            Al.Sort();
            return Al;
        }

        /// <summary>
        /// retriver site count... used for BIN Summary to get the site tested count
        /// </summary>
        private uint RetriveSiteCount(byte p)
        {
            // Site p is looked up under the name TestCount_Site followed by p, for example
            // TestCount_Site3, and site 255 under Eval_Count. That name is passed to Compute as
            // its filter, and the largest HardBinCount of the matching rows is returned.
            string SearchPattern = "TestCount_Site" + p.ToString();
            if (p == 255)
            {
                SearchPattern = "Eval_Count";
            }

            object OJ = SumBinTable.Compute("Max(HardBinCount)", SearchPattern);

            try
            {
                // No matching rows give DBNull, whose empty text fails uint.Parse, so the result
                // is 0. An exception from Compute, however, is thrown before this try is entered.
                return (uint.Parse(OJ.ToString()));

            }
            catch (Exception ex)
            {
                return (0);
            }
        }

        /// <summary>
        /// split a string to multiple content with length fixed
        /// </summary>
        private string[] SplitString(string cString, int Length)
        {
            // Cuts the string into ceil(length / Length) pieces of Length characters, the last
            // holding the rest. Example: 150 characters with a Length of 69 give pieces of 69, 69
            // and 12. An empty string gives an empty array, but the callers always pass a name
            // ending in .bin or .fai.
            string[] cReturn;

            int iLength = cString.Length;
            int iCount = (int)System.Math.Ceiling(iLength / (double)Length);
            cReturn = new string[iCount];


            int sLen = Length;
            for (int i = 0; i < iCount; i++)
            {


                if (i == iCount - 1)
                {
                    // Only the last piece is shortened, to the characters left after the full
                    // pieces.
                    sLen = iLength - i * Length;
                }
                cReturn[i] = cString.Substring(i * Length, sLen);
            }

            return (cReturn);
        }


        #endregion ===============================================================







    }
}
