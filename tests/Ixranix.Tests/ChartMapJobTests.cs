using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Ixranix.Tests
{
    /// <summary>
    /// Capability, chart and wafer-map jobs from their tab's buttons, behind
    /// the licence check. Each stops where it reads a column by a hidden or unknown name, before a
    /// chart or map file is written; the tests check how far each gets.
    /// </summary>
    public class ChartMapJobTests
    {
        [Fact]
        public void CapabilityTablesAndCompareRun()
        {
            using (var w = new LoadedWindow())
            {
                // Setup: cancelled, nothing runs; confirmed with the subgroup the window offers
                // (as last chosen), the worker lists that column's values to split the capability
                // tables, and the column is named from the hidden string table (Datalet.CapabilityReport.cs:585).
                w.Click("OnSetupClick");
                Assert.Contains(w.Windows, t => t.StartsWith("SetupWindow"));
                Assert.Equal("Setup Cancel", w.Status);
                Form1.CurrentGroupValue = "S790";
                w.Answer = "OK";
                w.Click("OnSetupClick");
                w.WaitForWorker();
                Assert.Contains("S790", w.WorkerError.Message);
                // The compare run lists the group values of a hidden lot column.
                w.Answer = null;
                w.Tab(4);
                w.Click("StartCompareRun");
                w.WaitForWorker();
                Assert.Contains("S790", w.WorkerError.Message);
                // The statistics for the chart window find the test by a hidden column.
                Assert.Contains("'S506'", Assert.Throws<ArgumentException>(() => w.Call("BuildTestStatistics", 0)).Message);
            }
        }

        [Fact]
        public void ParetoYieldTrendAndBinOccurrence()
        {
            using (var w = new LoadedWindow())
            {
                w.Tab(5);
                Assert.Equal("Lot Info Table", w.Status);
                // Bin and test Paretos by the chosen group: the group's filter names
                // "Waferset_name".
                foreach (string handler in new[] { "BuildBinsParetoCharts", "BuildBinsParetoChartsAlt", "BuildTestsParetoCharts" })
                    Assert.Contains("'Waferset_name'", w.Stop<ArgumentException>(handler).Message);
                // The yield trend's chart width must be a number: without one it says so and stops.
                TextBox width = w.Get<TextBox>("logFilterTextBox");
                string widthText = width.Text;
                width.Text = "";
                w.Click("OnYieldTrendRefreshClick");
                Assert.Contains(w.Windows, t => t.StartsWith("MessageBoxForm") && t.Contains("S53608"));
                width.Text = widthText;
                // The yield trend and bin occurrence: lots by "DeviceYield", bin codes by "BinCode".
                Assert.Contains("DeviceYield", w.Stop<IndexOutOfRangeException>("OnYieldTrendRefreshClick").Message);
                Assert.Contains("DeviceYield", w.Stop<IndexOutOfRangeException>("BuildBinOccurrenceCharts").Message);
                Assert.Contains("BinCode", w.Stop<IndexOutOfRangeException>("LoadDataColumns").Message);
                Assert.Empty(new[] { "groupFlowPanel", "filterFlowPanel", "sortFlowPanel", "historyFlowPanel", "binOccurrencePanel" }.SelectMany(p => w.Get<Control>(p).Controls.Cast<Control>()));
            }
        }

        [Fact]
        public void HistogramRunScatterVariabilityAndProbabilityCharts()
        {
            using (var w = new LoadedWindow())
            {
                // Histograms (tab 6): in the worker each test is found by a hidden column; drawn
                // at once, the groups are listed by "LOT_ID".
                w.Tab(6);
                w.Click("StartReportGeneration");
                Assert.StartsWith("2 Test(s) was/were selected", w.Status);
                w.WaitForWorker();
                Assert.Contains("'S506'", w.WorkerError.Message);
                Assert.Contains("LOT_ID", w.Stop<IndexOutOfRangeException>("ReloadDataOnClick").Message);
                // Run charts (tab 7): the parts are ordered by "TestID".
                w.Tab(7);
                w.Click("StartRunChartWork");
                w.WaitForWorker();
                Assert.Contains("'TestID'", w.WorkerError.Message);
                // Scatter plots (tab 8): the tests are paired by "TestName".
                w.Tab(8);
                Assert.Contains("'TestName'", w.Stop<ArgumentException>("ConfirmSummaryRun").Message);
                // Variability (tab 9): the second grouping, none by default, is a hidden name.
                w.Tab(9);
                w.Click("OnVariabilityChartClick");
                w.WaitForWorker();
                Assert.Contains("S60134", w.WorkerError.Message);
                // Probability (tab 10): as the histogram, by the hidden test column.
                w.Tab(10);
                w.Click("StartYieldRun");
                w.WaitForWorker();
                Assert.Contains("'S506'", w.WorkerError.Message);
                // No chart was made, so a redraw finds no chart to redraw.
                w.Click("RefreshSelectedChart");
                Assert.Empty(new[] { "chartFlowPanel", "limitFlowPanel", "scatterPanel", "variabilityPanel", "exportFlowPanel" }.SelectMany(p => w.Get<Control>(p).Controls.Cast<Control>()));
            }
        }

        [Fact]
        public void ViewerWindowsNeedWpf()
        {
            using (var w = new LoadedWindow())
            {
                // The handlers that open a WPF window (wafer maps, stacked and parametric maps, the
                // chart window) cannot be compiled by Mono, which has no WPF.
                foreach (string handler in new[] { "ShowWaferMapsClick", "ShowStackedMapsClick", "ShowParametricMapViewer", "OnDistributionChartClick" })
                    Assert.Contains("PresentationFramework", Assert.ThrowsAny<Exception>(() => w.Click(handler)).Message);
            }
        }

        [Fact]
        public void WaferMapFiles()
        {
            // The parametric maps first ask for the tests; the test window reads the rows' lots
            // by "LotID". It stops inside the window, which then stays modal: one window each.
            foreach (string handler in new[] { "CreateParaStackedMapClick", "GenerateParametricMap", "GeneratePassFailMap" })
                using (var w = new LoadedWindow())
                    Assert.Contains("'LotID'", w.Stop<ArgumentException>(handler).Message);
            using (var w = new LoadedWindow())
            {
                // Map files from the template and by default, the stacked map, the run sequence.
                Assert.Contains("'LotIdx'", w.Stop<ArgumentException>("CreateWaferMapClick").Message);
                Assert.Contains("'S806'", w.Stop<ArgumentException>("CreateDefaultWaferMapClick").Message);
                Assert.Contains("Header_Id", w.Stop<IndexOutOfRangeException>("CreateStackedMapClick").Message);
                Assert.Contains("Header_Id", w.Stop<IndexOutOfRangeException>("OnCreateStackedMapClick").Message);
                Assert.Contains("'FILE_NAME'", w.Stop<ArgumentException>("OnCreateRunSequenceClick").Message);
            }
        }

        [Fact]
        public void ParametricPassFailMapReadsTheTestsColumnAndLimitsUpToTheHiddenLotFilter()
        {
            // The table layout CreateParametricPassFailMap reads (Datalet.ParametricPassFailMap.cs).
            string dir = Path.Combine(Path.GetTempPath(), "ppf-" + Guid.NewGuid().ToString("N")), template = Path.Combine(dir, "map.html");
            Directory.CreateDirectory(dir);
            File.WriteAllText(template, "<html>$$99</html>");
            var spec = new DataSet();
            spec.Tables.Add(Table("test_name sl_unit sl_low_limt sl_high_limt", new[] { typeof(string), typeof(string), typeof(float), typeof(float) }, new object[] { "VDD", "V", 1f, 2f }));
            var d = new Datalet
            {
                TestInfoTables = spec,
                WaferInfoTable = Table("lot_id abbr_opt wafer_id", new[] { typeof(int), typeof(string), typeof(int) }, new object[] { 1, "P1", 3 }),
                LotInfoTable = Table("LOT_DTL_ID lot_id", new[] { typeof(int), typeof(string) }, new object[] { 1, "LOT42" }),
            };
            DataTable raw = Table("RecordID lot_id wafer_id die_x die_y VDD", new[] { typeof(int), typeof(int), typeof(int), typeof(short), typeof(short), typeof(float) },
                new object[] { 1, 1, 3, (short)0, (short)0, 1.5f }, new object[] { 2, 1, 3, (short)1, (short)1, 2.5f });
            try
            {
                // The test's column and limits are found; the wafer's file is opened, and the lot
                // text is then looked up by hidden columns.
                var e = Assert.ThrowsAny<Exception>(() => d.CreateParametricPassFailMap(template, dir, raw, Table("abbr_opt test_name", new[] { typeof(string), typeof(string) }, new object[] { "VDD", "Supply" }), 0));
                Assert.Contains("S806", e.Message);
                Assert.True(File.Exists(Path.Combine(dir, "Map_LOT42_P1_3_[VDD].html")));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void StackedMapCountsEachWafersEdsFailsAtTheirOwnCoordinates()
        {
            // The table layout GetStackedMaps reads (Datalet.StackedWaferMaps.cs): wafer W1's EDS
            // test failed the die at (1,1) and passed (2,2); a final test row passed (1,1).
            Type u2 = typeof(ushort), u4 = typeof(uint), s = typeof(string), f = typeof(float);
            Form1.CurrentRawdataTable = Table("TEST_TYPE PROD_ID COUNT_COL SBIN_FAIL_RATE TEST_QTY SBIN_NUM FAIL_QTY PARTFLG LOT_ID X_COORD Y_COORD",
                new[] { s, s, u4, typeof(double), u4, u2, u4, typeof(short), s, f, f },
                new object[] { "EDS", "W1", 1u, 0d, 1u, (ushort)7, 1u, (short)'F', "L1", 1f, 1f },
                new object[] { "EDS", "W1", 1u, 0d, 1u, (ushort)1, 0u, (short)'P', "L1", 2f, 2f },
                new object[] { "FT", "W1", 1u, 0d, 1u, (ushort)1, 0u, (short)'P', "L1", 1f, 1f });
            var d = new Datalet
            {
                WaferInfoTable = Table("TEST_TYPE PROD_ID TESTSITE LOT_ID PROD_VERSION TEST_TEMPERATURE TESTTIME", new[] { s, s, typeof(int), typeof(int), s, s, s },
                    new object[] { "EDS", "W1", 1, 0, "V1", "25", "10" }),
                BinInfoTable = Table("IS_PASS BIN_T SBIN_NUM", new[] { typeof(bool), u2, u2 }, new object[] { true, (ushort)1, (ushort)1 }),
                LotInfoTable = Table("PROG PROD_TYPE TEST_STEP OPERATOR TEST_ENG_ID", new[] { s, s, s, s, s }, new object[] { "P", "T", "CP1", "OP", "E" }),
                WaferConfigTable = Table("SITE_NO", new[] { s }),
            };

            DataTable stacked = d.GetStackedMaps()["T"].Single().MapTable;

            // The union range starts at 0: no die at (0,0), one failing wafer at (1,1), none at (2,2).
            Assert.Equal(new object[] { DBNull.Value, (ushort)1, (ushort)0 }, new[] { stacked.Rows[0][0], stacked.Rows[1][1], stacked.Rows[2][2] });
        }

        private static DataTable Table(string columns, Type[] types, params object[][] rows)
        {
            var table = new DataTable("T");
            string[] names = columns.Split(' ');
            for (int c = 0; c < names.Length; c++)
                table.Columns.Add(names[c], types[c]);
            foreach (object[] row in rows)
                table.Rows.Add(row);
            return table;
        }
    }
}
