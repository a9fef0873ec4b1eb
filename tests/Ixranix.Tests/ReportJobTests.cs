using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ixranix.ExportUtil;
using Xunit;

namespace Ixranix.Tests
{
    /// <summary>
    /// Reports, exports and STDF tools from the main window, behind the licence
    /// check, on the window LoadedWindow sets up.
    /// </summary>
    public class ReportJobTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "reports-" + Guid.NewGuid().ToString("N"));

        public ReportJobTests() => Directory.CreateDirectory(folder);

        public void Dispose() => Directory.Delete(folder, true);

        [Fact]
        public void ExportOfTheTabs()
        {
            using (var w = new LoadedWindow())
            {
                var dialog = w.Get<SaveFileDialog>("ExportFileDialog");
                dialog.InitialDirectory = folder;
                // Test info (tab 3): saved as text, one line per test.
                w.Tab(3);
                w.Answer = "Save";
                w.Click("OnExportActionClick");
                string saved = Directory.GetFiles(folder).Single();
                Assert.Equal("轉檔至: " + saved, w.Status);
                Assert.Equal(3, File.ReadAllLines(saved).Length);
                Assert.Contains("VDD", File.ReadAllText(saved));
                // Raw data (tab 2): the file name starts with the sublots, read by "sublot_id".
                w.Answer = null;
                w.Tab(2);
                Assert.Contains("'sublot_id'", w.Stop<ArgumentException>("OnExportActionClick").Message);
                // Capability (tab 4) needs a capability run first.
                w.Tab(4);
                w.Click("OnExportActionClick");
                Assert.Contains(w.Windows, t => t.Contains("目前檔案沒有Capability 數據!!"));
            }
        }

        [Fact]
        public void WaferAndProbabilityReports()
        {
            using (var w = new LoadedWindow())
            {
                // The wafer report names its file by the wafer column "WAFER_ID"; the QA report
                // by the lot column "YrNo".
                Assert.Contains("'WAFER_ID'", w.Stop<ArgumentException>("GenerateReport").Message);
                Assert.Contains("'YrNo'", w.Stop<ArgumentException>("GenerateProbabilityReport").Message);
            }
        }

        [Fact]
        public void ReportBuiltStepByStepIsSavedAndThePdfConversionFindsNoWord()
        {
            using (var w = new LoadedWindow())
            {
                // Pareto tables are listed by "LOT_ID"; capability tables need a capability run;
                // images need chosen charts.
                Assert.Contains("'LOT_ID'", w.Stop<ArgumentException>("OnBuildParetoClick").Message);
                w.Click("OnBuildCapabilityClick");
                Assert.Equal("No data can be show in std tables", w.Status);
                w.Click("OnStartImageWorker");
                var images = w.Get<BackgroundWorker>("FileExtractWorker");
                for (int i = 0; i < 500 && images.IsBusy; i++)
                    Application.DoEvents();
                System.Threading.Thread.Sleep(400);
                Application.DoEvents();
                Assert.Contains(w.Windows, t => t.Contains("No images can be inserted."));

                // The report the extraction starts (its completion stops before it, see LoadedWindow).
                var report = new ReportBuilder(folder + @"\");
                report.AddHeaderFooter("1.0");
                report.AddTitle("Simple Data Diagram Report.");
                typeof(Form1).GetField("reportBuilder", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(w.Form, report);
                // Saved; then for a PDF, Word2Pdf looks Word up by its COM name, which Mono does
                // not do (on Windows without Word it finds none and the .doc is opened).
                Assert.Equal(ReportFormats.PDF, Form1.AppConfig.ReportFormat);
                Assert.Contains("Unmanaged activation", w.Stop<NotImplementedException>("OnSaveReportClick").Message);
                Assert.True(File.Exists(report.ReportFile));
                File.Delete(report.ReportFile);
                // "New report" starts one with the lots, read by "LOT".
                Assert.Contains("'LOT'", w.Stop<ArgumentException>("OnResetReportClick").Message);
            }
        }

        [Fact]
        public void BinParetoHtmlBinReportAndTextSummary()
        {
            using (var w = new LoadedWindow())
            {
                // The Pareto HTML file is named by the lot column "LotId".
                Assert.Contains("'LotId'", w.Stop<ArgumentException>("ExportBinParetoHtml").Message);
                // Bin report: the format window opens.
                w.Click("OnImportBinReportClick");
                Assert.Contains(w.Windows, t => t.StartsWith("BinReportWin"));
                // Text summary: confirmed, each lot's sites are found by "lot_index".
                w.Answer = "S109654";
                Assert.Contains("'lot_index'", w.Stop<ArgumentException>("wsummaryToolStripMenuItem_Click").Message);
                Assert.Equal("正在生成Summary...", w.Status);
            }
        }

        [Fact]
        public void NdfDifferencesDatalogAndArrayMap()
        {
            using (var w = new LoadedWindow())
            {
                // NDF save names the file by "LOT_ID"; differences split by a hidden column.
                Assert.Contains("'LOT_ID'", w.Stop<ArgumentException>("ExportLotToNdf").Message);
                Assert.Contains("'S61702'", w.Stop<ArgumentException>("ExportDifferencesClick").Message);
                // Datalog of the chosen rows: the file is made, then the tests are read by "test_no".
                var grid = w.Get<DataGridView>("rawDataGrid");
                grid.Rows[0].Selected = true;
                Assert.Contains("'test_no'", w.Stop<ArgumentException>("ExportSelectedRowsClick").Message);
                // Its name: the temp path, then hidden text and a time format that is hidden too.
                string datalog = w.Get<string>("TempDirectory").Replace('\\', '/') + "S61714S46486S61744";
                Assert.Equal(0, new FileInfo(datalog).Length);
                File.Delete(datalog);
                // The array map needs a capability run's groups.
                w.Click("ExportWaferGroupWorkbook");
                Assert.Contains(w.Windows, t => t.Contains("群組條件不正確"));
            }
        }

        [Fact]
        public void MergeOfOneFileAndMirEdit()
        {
            using (var w = new LoadedWindow())
            {
                // One file: the merge finds nothing to merge and says so.
                w.Click("OnMergeStdfClick");
                Assert.Contains(w.Windows, t => t.Contains("S40040"));
                Assert.Equal(PropertyDictionary.NSTR_StdfMergeDone, w.Status);
                // The MIR editor is opened on the lot's file, read by "PathFileName".
                w.Get<DataGridView>("LotGrid").Rows[0].Selected = true;
                Assert.Contains("'PathFileName'", w.Stop<ArgumentException>("EditCurrentRowMir").Message);
            }
        }
    }
}
