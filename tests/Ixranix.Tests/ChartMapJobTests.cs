using System;
using System.Data;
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
    }
}
