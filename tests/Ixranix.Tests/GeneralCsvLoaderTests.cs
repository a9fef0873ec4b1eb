/*
 * A CsvDataLoader previews a temporary CSV and detects its layout, then a GeneralCsvLoader built
 * from that layout loads the file. The loader hands three DataSets (master, test info and parts)
 * to its ExtractionComplete handler, and the tests keep them in fields. Messages raised through
 * ReportError go into a list, so a test can require that none occurred or name the exact one. Some
 * tests set a SemiTest layout by hand instead of using the preview. Dispose deletes the file;
 * File.Delete does not throw when the file was never written.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Dalderen;
using Xunit;

namespace Ixranix.Tests
{
    public class GeneralCsvLoaderTests : IDisposable
    {
        private readonly string file = Path.Combine(Path.GetTempPath(), "csvload-" + Guid.NewGuid().ToString("N") + ".csv");
        private readonly List<string> errors = new List<string>();
        /// <summary>
        /// Set only by the ExtractionComplete handler, so they stay null if the loader never raises
        /// it.
        /// </summary>
        private DataSet master, testInfo, parts;

        public void Dispose()
        {
            File.Delete(file);
        }

        /// <summary>Previews the file and loads it with the layout found, as Form1's CSV import does once the user accepts it.</summary>
        private CsvDataLoader Import()
        {
            var preview = new CsvDataLoader(file);
            // Loads when the preview returned a table or, with no table, when it recognised the
            // parameter code export as the Calrera format.
            if (preview.Read25RowsFromCsv() != null || preview.DataFormatConfig.DataFormat == CsvDataFormats.Calrera)
            {
                var loader = new GeneralCsvLoader(preview.DataFormatConfig) { FileName = file };
                loader.ExtractionComplete += (m, t, p) => { master = m; testInfo = t; parts = p; };
                loader.ReportError += msg => errors.Add(msg);
                // A no-op handler, so ProgressChanged has a subscriber while Load runs.
                loader.ProgressChanged += percent => { };
                loader.Load();
            }
            return preview;
        }

        [Fact]
        public void GeneralCsvLoadsIntoLotTestAndPartTables()
        {
            // The third row switches the lot from L1 to L2 and leaves its Idd cell empty.
            File.WriteAllLines(file, new[] { "LOT,Vdd,Idd", "L1,1.5,0.25", "L1,1.625,0.5", "L2,1.375," });

            Import();

            Assert.Empty(errors);
            DataTable lots = master.Tables["MasterKey"];
            // Each new lot gets one key row, with WaferID counting up from 0.
            Assert.Equal(new[] { "L1:0", "L2:1" }, lots.AsEnumerable().Select(r => r["LOTID"] + ":" + r["WaferID"]));
            DataTable tests = testInfo.Tables[0];
            // Test numbers are assigned from 1 in column order.
            Assert.Equal(new[] { "1 Vdd", "2 Idd" }, tests.AsEnumerable().Select(r => r["TNUM"] + " " + r["TNAME"]));
            DataTable rows = parts.Tables[0];
            Assert.Equal(3, rows.Rows.Count);
            // Numeric cells are read into float values.
            Assert.Equal(new object[] { "L1", 1.5f, 0.25f }, new[] { rows.Rows[0]["LOTID"], rows.Rows[0]["TNUM_0"], rows.Rows[0]["TNUM_1"] });
            Assert.Equal(1.625f, rows.Rows[1]["TNUM_0"]);
            // The second lot's first part carries that lot's id, and its blank cell stays empty.
            Assert.Equal(new object[] { "L2", 1L, 1.375f, DBNull.Value }, new[] { rows.Rows[2]["LOTID"], Convert.ToInt64(rows.Rows[2]["WaferID"]), rows.Rows[2]["TNUM_0"], rows.Rows[2]["TNUM_1"] });
        }

        /// <summary>Loads the file with a SemiTest layout: names in row 0, numbers in row 1, the lot in column 0, and the columns given.</summary>
        private void LoadSemiTest(CsvDataConfig config)
        {
            config.DataFormat = CsvDataFormats.SemiTest;
            config.RowIdx_Header = null;
            config.ColIdx_Series = null;
            config.RowIdx_Tnam = 0;
            config.RowIdx_Tnum = 1;
            config.ColIdx_LotId = 0;
            // Row 1 becomes the test-number row, and its entry in RowIdxIconNameDict is set to
            // null.
            config.RowIdxIconNameDict[1] = null;
            var loader = new GeneralCsvLoader(config) { FileName = file };
            loader.ExtractionComplete += (m, t, p) => { master = m; parts = p; };
            loader.ReportError += msg => errors.Add(msg);
            loader.ProgressChanged += percent => { };
            loader.Load();
        }

        [Fact]
        public void SemiTestLayoutWithoutBinColumnsCountsEachPartOnceInBinZero()
        {
            // Row 1 ("NUM,1,2") holds the test numbers for the Vdd and Idd columns.
            File.WriteAllLines(file, new[] { "LOT,Vdd,Idd", "NUM,1,2", "L1,1.5,0.25", "L1,1.625,0.5" });

            LoadSemiTest(new CsvDataConfig());

            Assert.Empty(errors);
            Assert.Equal(2, parts.Tables[0].Rows.Count);
            // With no bin, site or pass/fail columns, both the S and H summaries put the two parts
            // under site 0, bin 0.
            Assert.Equal(new[] { "S 0 0 2", "H 0 0 2" }, master.Tables["MasterTestRunSummarySBin"].AsEnumerable().Select(r => $"{r["DataType"]} {r["SiteNum"]} {r["DataBinType"]} {r["Para0"]}"));
        }

        [Fact]
        public void SemiTestLayoutKeepsEachRowsWaferSiteLotAndPassFail()
        {
            // The hard-bin column stands left of the site column.
            File.WriteAllLines(file, new[] { "LOT,WAF,HB,SITE,PF,Vdd", "L,W,B,S,P,1", "L1,W1,1,2,P,1.5", "L1,W2,3,2,F,1.25", "L2,W1,1,1,P,1.0" });

            // Columns 1 to 4 hold the wafer, hard bin, site and pass/fail, with the lot in column
            // 0.
            LoadSemiTest(new CsvDataConfig { ColIdx_WaferId = 1, ColIdx_HBin = 2, ColIdx_SiteNum = 3, ColIdx_PF = 4 });

            Assert.Empty(errors);
            // The first row of a lot's second wafer has that wafer's number.
            Assert.Equal(new[] { "L1 0 0 2", "L1 0 1 2", "L2 1 0 1" }, parts.Tables[0].AsEnumerable().Select(r => $"{r["LOTID"]} {r["WaferID"]} {r["WaferNo"]} {r["SiteNum"]}"));
            // Only hard-bin rows with a nonzero count are kept: site 2 with bins 1 and 3 from L1,
            // and site 1 with bin 1 from L2.
            Assert.Equal(new[] { "2 1 1", "2 3 1", "1 1 1" }, master.Tables["MasterTestRunSummarySBin"].AsEnumerable()
                .Where(r => (char)r["DataType"] == 'H' && Convert.ToInt32(r["Para0"]) > 0).Select(r => $"{r["SiteNum"]} {r["DataBinType"]} {r["Para0"]}"));
            // Each lot's test row carries that lot's key.
            Assert.Equal(new[] { "0 1", "1 1" }, master.Tables["MasterTest"].AsEnumerable().Select(r => $"{r["WaferID"]} {r["TESTCOUNT"]}"));
            DataRow run = master.Tables["MasterTestRunSummary"].Rows[0];
            // Three parts in all, one of them marked F.
            Assert.Equal("3 1", $"{run["All_Records"]} {run["Fail_Records"]}");
        }

        [Fact]
        public void PreviewRecognisesTheParameterCodeExportWithoutATable()
        {
            File.WriteAllLines(file, new[] { "Parameter code,a,b" });

            var preview = new CsvDataLoader(file);

            Assert.Null(preview.Read25RowsFromCsv());
            Assert.Equal(CsvDataFormats.Calrera, preview.DataFormatConfig.DataFormat);
            // Data is expected from row 6 and column 17 for this layout.
            Assert.Equal(6, preview.DataFormatConfig.GetDataRowStartIdx());
            Assert.Equal(17, preview.DataFormatConfig.GetDataColumnStartIdx());
        }

        [Fact]
        public void AFileThatEndsBeforeItsDataRowsCompletesWithNoPartTable()
        {
            // The parameter code export's data starts at row 6; this file has its first line only.
            File.WriteAllLines(file, new[] { "Parameter code,a,b" });

            Import();

            Assert.Empty(errors);
            Assert.Equal(0, master.Tables["MasterKey"].Rows.Count);
            // Neither parts nor test info holds any table.
            Assert.Equal(0, parts.Tables.Count + testInfo.Tables.Count);
        }

        [Fact]
        public void MissingFileIsReportedAndCompletesWithEmptyTables()
        {
            // No test writes this path here, so the file does not exist.
            var loader = new GeneralCsvLoader(new CsvDataConfig()) { FileName = file };
            loader.ExtractionComplete += (m, t, p) => { master = m; parts = p; };
            loader.ReportError += msg => errors.Add(msg);

            loader.Load();

            // The message is the full path followed by the fixed text " file is not exist".
            Assert.Equal(new[] { file + " file is not exist" }, errors);
            Assert.Equal(0, master.Tables["MasterKey"].Rows.Count);
            Assert.Equal(0, parts.Tables.Count);
        }
    }
}
