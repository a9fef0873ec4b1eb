using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NDF;
using Xunit;

namespace Ixranix.Tests
{
    /// <summary>
    /// The engine's jobs on the tables the parser filled (Engine.Parse). Most stop where they look
    /// up a column whose name is hidden: each test checks what the job computes up to
    /// there and the lookup it stops at.
    /// </summary>
    public class EngineJobTests : IDisposable
    {
        private readonly List<string> files = new List<string>();
        private readonly Datalet d;

        public EngineJobTests()
        {
            files.Add(Engine.WriteLot("W01", "W02"));
            d = Engine.Prepare(files[0]);
            Engine.Parse(d, 0);
        }

        public void Dispose() => files.Where(File.Exists).ToList().ForEach(File.Delete);

        private Form1 MainWindow()
        {
            var form = new Form1();
            Form1.DataStore = d;
            return form;
        }

        [Fact]
        public void BinAndTestSummaries()
        {
            string lotColumn = d.BinSeparator;
            using (Form1 form = MainWindow())
            {
                // The summary handler sets the engine's group column to a tab, then rolls the lots
                // up by a lot column it names "lotIndex".
                var e = Assert.Throws<ArgumentException>(() => Engine.Call(form, "ConvertControlWindowButton", true));
                Assert.Contains("'lotIndex'", e.Message);
            }
            // Grouped by that tab, the builders find no groups and give no tables.
            Assert.Equal("\t", d.BinSeparator);
            Assert.Equal(0, d.CreateBinSum("Fail").Tables.Count + d.CreateBinSum("Pass").Tables.Count + d.CreateTestSum().Tables.Count);
            // Grouped by the lot column (the engine's default), the bin summary then groups by a
            // hidden column the lot table does not have; the test summary by "HEAD_NUM".
            d.BinSeparator = lotColumn;
            Assert.Equal(new[] { Engine.Lot }, d.GetGrpValues(d.BinSeparator));
            Assert.Contains("S658", Assert.Throws<IndexOutOfRangeException>(() => d.CreateBinSum("Fail")).Message);
            Assert.Contains("HEAD_NUM", Assert.Throws<IndexOutOfRangeException>(() => d.CreateTestSum()).Message);
        }

        [Fact]
        public void ParetoData()
        {
            // Ungrouped, as Form1 asks for "无": both Paretos take their denominator from
            // PartCountTable columns "GoodBinCount" and "BinType", which no table has.
            d.BpSprtr = d.TpSprtr = "";
            Assert.Contains("BinType", Assert.Throws<EvaluateException>(() => d.CreateBinsPareto(@"\NemoCharts\Test-Pareto.jpg", 10)).Message);
            Assert.Contains("BinType", Assert.Throws<EvaluateException>(() => d.CreateTestsPareto(10, "")).Message);
        }

        [Fact]
        public void TopBinTableRanksBinsByTheirMergedCount()
        {
            // Bin 2 has two rows of 4 dies, bin 1 one row of 5: merged, bin 2 is the top bin.
            var e = new Datalet { LotInfoTable = new DataTable(), BinInfoTable = new DataTable() };
            foreach (string c in new[] { "LOT_ID", "N", "Waferset_name" })
                e.LotInfoTable.Columns.Add(c);
            e.LotInfoTable.Rows.Add("L1", "L1", "L1");
            e.BinInfoTable.Columns.Add("Bin", typeof(ushort));
            e.BinInfoTable.Columns.Add("BinDescription");
            e.BinInfoTable.Columns.Add("PassOrFail");
            e.BinInfoTable.Columns.Add("Gross", typeof(uint));
            e.BinInfoTable.Columns.Add("WaferID");
            e.BinInfoTable.Rows.Add((ushort)1, "A", "F", 5u, "H");
            e.BinInfoTable.Rows.Add((ushort)2, "B", "F", 4u, "H");
            e.BinInfoTable.Rows.Add((ushort)2, "B", "F", 4u, "H");
            DataTable top = e.CreateParetoTableSet("H", 1).Tables["L1"];
            Assert.Equal(new object[] { (ushort)2, 8u }, new[] { top.Rows[0]["Bin"], top.Rows[0]["Gross"] });
        }

        [Fact]
        public void RunSequenceFindsTheLotsHardBins()
        {
            var e = new Datalet { LotInfoTable = new DataTable(), ResultDataTables = new DataSet() };
            foreach (string c in new[] { "FILE_NAME", "PLTP", "BIN_TYPE" })
                e.LotInfoTable.Columns.Add(c);
            e.LotInfoTable.Rows.Add("f1", "T1", "L1");
            DataTable hbin = e.ResultDataTables.Tables.Add("T1");
            foreach (string c in new[] { "FILE_NAME", "HBIN_NAME", "HBIN_SCATE", "HBIN_PF" })
                hbin.Columns.Add(c);
            hbin.Columns.Add("HBIN_NUM", typeof(int));
            hbin.Columns.Add("HEAD_NUM", typeof(byte));
            hbin.Rows.Add("f1", "1", "GOOD", "PASS", 1, (byte)1);
            string none = Path.Combine(Path.GetTempPath(), "noformat-" + Guid.NewGuid().ToString("N"));
            e.CreateRunSequence(none, none);
            // The file's hard bins were found and its sequence written from the format file,
            // which this folder lacks: the failure is reported through the error flag.
            Assert.True(e.ErrorFlag);
            Assert.Contains("RS_Format.TestRunSequence", e.ErrorMsg);
        }

        [Fact]
        public void HistogramData()
        {
            DataTable raw = d.ResultDataTables.Tables[0];
            // Ungrouped ("" as the group column) there are no group values; the histogram then
            // reads the test's number from the test-info row by a hidden column name.
            Assert.Empty(d.GetGroupValues<string>("", 0, raw));
            var e = Assert.Throws<ArgumentException>(() => d.GetNewHistogram(raw, d.TestInfoTables.Tables[0].Rows[0], "", "", new Dictionary<string, List<string>>(), ChartDisplayRangeMode.MinToMax, 20));
            Assert.Contains("'S506'", e.Message);
        }

        [Fact]
        public void WaferMapData()
        {
            // The wafers and lot rows are read from the results; the bin names are then looked up
            // in the bin table, whose columns have hidden names.
            Assert.Equal(new[] { 0, 1 }, d.ResultDataTables.Tables[0].AsEnumerable().Select(r => r.Field<int>("WAFER_ID")).Distinct());
            Form1.DataStore = d;
            var e = Assert.Throws<ArgumentException>(() => d.GetWaferMaps());
            Assert.Contains("'LOT_SITE_ID'", e.Message);
            Assert.DoesNotContain("LOT_SITE_ID", d.BinInfoTable.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
        }

        [Fact]
        public void ExcelWaferMap()
        {
            using (Form1 form = MainWindow())
            {
                // The worker takes one map per distinct lot-table column "File".
                var e = Assert.Throws<ArgumentException>(() => Engine.Call(form, "CreateLotMapsWork", form, new DoWorkEventArgs(null)));
                Assert.Contains("'File'", e.Message);
            }
            // The map itself selects the lot's wafers by "LotID" sorted by "StartTime".
            var map = Assert.Throws<IndexOutOfRangeException>(() => d.CreateLotExcelWaferMap(Path.GetTempPath(), Path.GetFileName(files[0])));
            Assert.Contains("StartTime", map.Message);
        }

        [Fact]
        public void MergeOfTwoFiles()
        {
            files.Add(Engine.WriteLot("W03"));
            Datalet two = Engine.Prepare(files[0], files[1]);
            Engine.Parse(two, 0);
            Engine.Parse(two, 1);
            // The merge checks the lot rows first and takes the latest finish time, which stays
            // empty: the MRR that carries it stops the parser (Engine.Parse).
            Assert.All(two.LotInfoTable.AsEnumerable(), r => Assert.Equal(DBNull.Value, r[39]));
            Assert.Throws<InvalidCastException>(() => two.MergeStdfFiles(false));
        }

        [Fact]
        public void SplitByWafer()
        {
            using (Form1 form = MainWindow())
            {
                // Two wafers pass the first check; the second reads the lot column "CanSplitWafer".
                var e = Assert.Throws<ArgumentException>(() => Engine.Call(form, "SplitByWafersClick", form, EventArgs.Empty));
                Assert.Contains("'CanSplitWafer'", e.Message);
            }
        }

        [Fact]
        public void MirEdit()
        {
            // As MirEditor's save calls it for the lot row, with no wafer or wafer-config change.
            string target = files[0] + ".mir";
            files.Add(target);
            var e = Assert.Throws<ArgumentException>(() => d.ModifyMIROfStdf(files[0], target, d.LotInfoTable.Rows[0], null, null, false, false));
            Assert.Contains("'UpdateModeCode'", e.Message);
            // The target is created before the lot row is read, and stays empty.
            Assert.Equal(0, new FileInfo(target).Length);

            // A file with no MIR among its first records: after ten records the copy stops, and the
            // record in the MIR's place is written from the lot row, which has no "IS_LITTLE_END".
            var noMir = new StdfBuilder().Far();
            for (int i = 0; i < 12; i++) noMir.Pir(1);
            string source = files[0] + ".src";
            files.AddRange(new[] { source, target += ".nomir" });
            noMir.Save(source);
            var lot = new DataTable();
            lot.Columns.Add("UpdateModeCode", typeof(bool));
            lot.Rows.Add(false);
            var edit = System.Threading.Tasks.Task.Run(() => d.ModifyMIROfStdf(source, target, lot.Rows[0]));
            Assert.True(((IAsyncResult)edit).AsyncWaitHandle.WaitOne(10000));
            Assert.Contains("'IS_LITTLE_END'", Assert.IsType<ArgumentException>(edit.Exception.InnerException).Message);
        }

        [Fact]
        public void NdfSaveAndLoad()
        {
            string ndf = Path.Combine(Path.GetTempPath(), "ixr-" + Guid.NewGuid().ToString("N") + ".ndf");
            files.Add(ndf);
            // Form1.ExportLotToNdf's writes, after its file dialog. The lot table's columns are
            // typed by metadata tokens, all object here, and the one with a default value cannot
            // be saved.
            using (var writer = new NdfReader())
            {
                Save(writer, ndf, d.LotInfoTable);
                Assert.Contains("complexType", Assert.Throws<ArgumentException>(() => writer.CloseNdf()).Message);
            }

            // Every other table goes through, and Form1's NDF open loads them into a new engine,
            // whose licence check then leaves the refusal in the status bar.
            using (var writer = new NdfReader())
            {
                Save(writer, ndf, null);
                writer.CloseNdf();
            }
            using (Form1 form = MainWindow())
            {
                ((OpenFileDialog)Engine.Get(form, "ImportFileDialog")).FileName = ndf;
                Engine.Call(form, "OnOpenFileDialogFileOk", form, new CancelEventArgs());
                Datalet loaded = Form1.DataStore;
                Assert.NotSame(d, loaded);
                Assert.Null(loaded.LotInfoTable);
                foreach (string t in new[] { "WaferInfoTable", "SiteInfoTable", "WaferConfigTable", "BinInfoTable", "PartCountTable", "TestCountTable" })
                    AssertSameRows((DataTable)Engine.Get(d, t), (DataTable)Engine.Get(loaded, t));
                AssertSameRows(d.TestInfoTables.Tables[0], loaded.TestInfoTables.Tables[0]);
                AssertSameRows(d.ResultDataTables.Tables[0], loaded.ResultDataTables.Tables[0]);
                Assert.True(loaded.ErrorFlag);
                Assert.Equal(loaded.ErrorMsg, ((ToolStripStatusLabel)Engine.Get(form, "statusLabel")).Text);
            }
        }

        private void Save(NdfReader writer, string path, DataTable lot)
        {
            writer.CreateNdf(path, "Demo");
            writer.WriteTableToNdf("LotInfoTable", "LotInfoTable", lot);
            writer.WriteTableToNdf("WaferInfoTable", "WaferInfoTable", d.WaferInfoTable);
            writer.WriteTableToNdf("SiteInfoTable", "SiteInfoTable", d.SiteInfoTable);
            writer.WriteTableToNdf("WaferConfigTable", "WaferConfigTable", d.WaferConfigTable);
            writer.WriteTableToNdf("BinInfoTable", "BinInfoTable", d.BinInfoTable);
            writer.WriteTableToNdf("PartCountTable", "PartCountTable", d.PartCountTable);
            writer.WriteTableToNdf("TestCountTable", "TestCountTable", d.TestCountTable);
            foreach (DataTable t in d.TestInfoTables.Tables)
                writer.WriteTableToNdf(t.TableName + "_TIT", "TestInfoTable", t);
            foreach (DataTable t in d.ResultDataTables.Tables)
                writer.WriteTableToNdf(t.TableName, "RawDataTable", t);
        }

        private static void AssertSameRows(DataTable expected, DataTable actual)
        {
            Assert.Equal(expected.Columns.Cast<DataColumn>().Select(c => c.ColumnName + ":" + c.DataType), actual.Columns.Cast<DataColumn>().Select(c => c.ColumnName + ":" + c.DataType));
            Assert.Equal(expected.AsEnumerable().Select(r => r.ItemArray), actual.AsEnumerable().Select(r => r.ItemArray));
        }
    }
}
