/*
 * Tests for SumGen.GenerateSummary, which writes a text bin summary from one header row and a bin
 * table. The tests expect the layout to follow the lot name: "NA" gives the missing-header layout
 * with its ERROR4 line, "L123" the evaluation layout, and "ENGINE1" the engineering layout. A lot
 * matching two of these, such as "NA_DEBUG", should get only one layout. Each test builds a
 * generator with Generator, may reshape its bin or test tables, writes to a temporary file and
 * matches the text.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using Xunit;

namespace Ixranix.Tests
{
    public class SumGenTests : IDisposable
    {
        /// <summary>
        /// The name is unique per test instance, so each test writes its own file, and Dispose
        /// removes it.
        /// </summary>
        private readonly string file = Path.Combine(Path.GetTempPath(), "sum-" + Guid.NewGuid().ToString("N") + ".txt");

        public void Dispose()
        {
            File.Delete(file);
        }

        /// <summary>A generator for one lot: hard bin 1 (pass) and hard bin 2 (fail) with the counts given.</summary>
        private static SumGen Generator(string lot, int pass, int fail)
        {
            // The header row gives lot, operation and device. MirCfgHash maps the DEVICE column to
            // the label "Device", which the tests expect beside the value DEV7.
            var header = new DataTable();
            header.Columns.Add("LOT");
            header.Columns.Add("OPERATION_NAME");
            header.Columns.Add("DEVICE");
            header.Rows.Add(lot, "FT1", "DEV7");

            var bins = new DataTable();
            bins.Columns.Add("SumTestNumber", typeof(int));
            bins.Columns.Add("Site", typeof(byte));
            bins.Columns.Add("HardBin", typeof(int));
            bins.Columns.Add("HardBinCount", typeof(int));
            bins.Columns.Add("BinName");
            // Both rows leave SumTestNumber and Site null. The expected totals come from their
            // counts: 90 + 10 gives TEST COUNT 100, and 90 / 100 prints as 90.000%.
            bins.Rows.Add(DBNull.Value, DBNull.Value, 1, pass, "Passed");
            bins.Rows.Add(DBNull.Value, DBNull.Value, 2, fail, "Failed");

            return new SumGen
            {
                SumHeaderRow = header.Rows[0],
                SumBinTable = bins,
                MirCfgHash = new Hashtable { ["DEVICE"] = "Device" },
            };
        }

        [Fact]
        public void SummaryWritesTheCountsAndBinsGiven()
        {
            // The lot "NA" takes the missing-header layout, which names a bin file after the
            // output file with a .bin extension.
            Assert.True(Generator("NA", 90, 10).GenerateSummary(file));

            string text = File.ReadAllText(file);
            Assert.Contains("ERROR4 : MIR Data Unavailable", text);
            Assert.Contains("Device               : DEV7", text);
            Assert.Contains("  TEST COUNT : 100", text);
            Assert.Matches(@"PASS COUNT : 90 +90\.000%", text);
            Assert.Matches(@"FAIL COUNT : 10 +10\.000%", text);
            Assert.Matches(@"BIN :   1  -  PASS +COUNT : 90 +90\.000", text);
            Assert.Contains("Bin File : " + Path.GetFileNameWithoutExtension(file) + ".bin", text);
            // The evaluation layout's whole-file fail count for the same bins.
            Assert.True(Generator("L123", 90, 10).GenerateSummary(file));
            // The evaluation layout writes the fail total with an F prefix, so 10 fails appear as
            // F10.
            Assert.Contains("FAIL WHOLE FILE: F10", File.ReadAllText(file));
        }

        [Fact]
        public void LotWithHeaderWritesTheEvaluationLayout()
        {
            Assert.True(Generator("L123", 30, 70).GenerateSummary(file));

            string text = File.ReadAllText(file);
            Assert.Contains("EVALUATION BIN SUMMARY", text);
            Assert.DoesNotContain("ERROR4", text);
            Assert.Contains("Device               : DEV7", text);
            // Here 30 + 70 gives T100, and the 70 fails give F70.
            Assert.Contains("END OF BIN SUMMARY  TEST COUNT: T100 FAIL WHOLE FILE: F70", text);
            // The missing-header layout's pass and fail counts for the same bins.
            Assert.True(Generator("NA", 30, 70).GenerateSummary(file));
            text = File.ReadAllText(file);
            Assert.Matches(@"PASS COUNT : 30 +30\.000%", text);
            Assert.Matches(@"FAIL COUNT : 70 +70\.000%", text);
            // A debug lot that also matches the missing-header check gets the evaluation layout alone.
            Assert.True(Generator("NA_DEBUG", 30, 70).GenerateSummary(file));
            text = File.ReadAllText(file);
            Assert.Contains("EVALUATION BIN SUMMARY", text);
            Assert.DoesNotContain("ERROR4", text);
        }

        [Fact]
        public void SiteBinSummaryWritesEachGroupWithItsOwnName()
        {
            var gen = Generator("NA", 0, 0);
            // Clearing the table drops the two rows without a site, so only per-site rows remain.
            gen.SumBinTable.Rows.Clear();
            // Per-site rows have no SumTestNumber; the groups follow Site.
            gen.SumBinTable.Rows.Add(DBNull.Value, (byte)1, 1, 5, "PASS");
            gen.SumBinTable.Rows.Add(DBNull.Value, (byte)2, 1, 4, "PASS");
            // The keys are ushort values, and the test expects both NAME1 and NAME2 to appear in
            // the output.
            gen.BinHash = new Hashtable { [(ushort)1] = "NAME1", [(ushort)2] = "NAME2" };

            // ErrorMsg is passed as the assertion message, so a failure shows the generator's own
            // reason.
            Assert.True(gen.GenerateSummary(file), gen.ErrorMsg);

            string text = File.ReadAllText(file);
            Assert.Contains("SITE BIN SUMMARY Based On : 1 2", text);
            Assert.Matches(@"PASS +1  NAME1 ", text);
            Assert.Matches(@"PASS +2  NAME2 ", text);
        }

        [Fact]
        public void EngineeringLotWritesTheWholeFileTestSummary()
        {
            var gen = Generator("ENGINE1", 9, 1);
            // The tested counts are read from the rows these flags select (RetriveSiteCount).
            gen.SumBinTable.Columns.Add("TestCount_Site1", typeof(bool));
            gen.SumBinTable.Columns.Add("Eval_Count", typeof(bool));
            // This added row is for site 1 with 9 passes and sets both flag columns to true.
            gen.SumBinTable.Rows.Add(DBNull.Value, (byte)1, 1, 9, "PASS", true, true);
            gen.SumTestTable = new DataTable();
            gen.SumTestTable.Columns.Add("Site", typeof(byte));
            gen.SumTestTable.Columns.Add("OverallStatus");
            gen.SumTestTable.Columns.Add("TestStatus");
            gen.SumTestTable.Columns.Add("Test_Count", typeof(uint));
            gen.SumTestTable.Columns.Add("Fail_Count", typeof(uint));
            gen.SumTestTable.Rows.Add((byte)1, "FAIL", "VDD", 10u, 1u);
            gen.SumTestTable.Rows.Add((byte)255, "FAIL", "VDD", 10u, 1u);

            Assert.True(gen.GenerateSummary(file), gen.ErrorMsg);

            string text = File.ReadAllText(file);
            Assert.Contains("Error : LOT Type is ENGINEERING", text);
            // The whole-file line is expected to show status FAIL, test VDD, test count 10 and
            // fail count 1.
            Assert.Matches(@"WHOLE FILE TEST SUMMARY\s+-+\s+FAIL +VDD +10 +1 ", text);
            // An engineering lot that also matches the missing-header check gets the engineering layout alone.
            gen.SumHeaderRow["LOT"] = "NA_ENGINE1";
            // The missing-header layout written first reads each row's site, so the two rows without one go.
            gen.SumBinTable.Rows.RemoveAt(0);
            // Removing index 0 twice drops the two original rows with null Site, leaving only the
            // flagged site-1 row.
            gen.SumBinTable.Rows.RemoveAt(0);
            Assert.True(gen.GenerateSummary(file), gen.ErrorMsg);
            text = File.ReadAllText(file);
            Assert.Contains("Error : LOT Type is ENGINEERING", text);
            Assert.DoesNotContain("ERROR4", text);
        }

        [Fact]
        public void SummaryThatCannotBeCreatedReportsFalse()
        {
            var gen = Generator("L123", 1, 0);

            // The path puts directories under a file that does not exist yet, so creation fails.
            // GenerateSummary is expected to return false rather than throw, with ErrorMsg
            // explaining why.
            Assert.False(gen.GenerateSummary(Path.Combine(file, "no", "such", "dir.txt")));
            Assert.StartsWith("Can Not create file", gen.ErrorMsg);
        }
    }
}
