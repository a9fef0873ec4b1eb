using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace Ixranix.Tests
{
    /// <summary>
    /// Reaches the engine behind its licence check: the tables and per-file state that
    /// Datalet.ExtractAll (Datalet.Extraction.cs) sets up once IsWaferMapValid && VerifyCode(...) hold are
    /// set up here through the engine's own schema builders, and then the engine's own record
    /// parser (ParseRecords) reads the file.
    /// </summary>
    static class Engine
    {
        public const string Lot = "LOT42", Job = "PROG1";
        public static readonly DateTime Start = new DateTime(2021, 3, 4, 5, 6, 7);

        public static object Get(object o, string name) => Member(o, name) is FieldInfo f ? f.GetValue(o) : ((PropertyInfo)Member(o, name)).GetValue(o);

        public static void Set(object o, string name, object value)
        {
            if (Member(o, name) is FieldInfo f) f.SetValue(o, value); else ((PropertyInfo)Member(o, name)).SetValue(o, value);
        }

        public static object Call(object o, string name, params object[] args)
        {
            try { return o.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, args.Select(a => a.GetType()).ToArray(), null).Invoke(o, args); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        }

        private static MemberInfo Member(object o, string name)
        {
            const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
            for (Type t = o as Type ?? o.GetType(); t != null; t = t.BaseType)
            {
                MemberInfo m = (MemberInfo)t.GetField(name, all) ?? t.GetProperty(name, all);
                if (m != null) return m;
            }
            throw new MissingMemberException(name);
        }

        public static uint Stamp(DateTime t) => (uint)(t - new DateTime(1970, 1, 1, 8, 0, 0)).TotalSeconds;

        /// <summary>
        /// One lot; per wafer four parts on sites 1 and 2 with two tests each (100 VDD in V, 200
        /// IDD in mA); the fourth part fails IDD and goes to hard bin 2 / soft bin 20.
        /// </summary>
        public static string WriteLot(params string[] wafers)
        {
            uint start = Stamp(Start);
            var b = new StdfBuilder().Far().Mir(Lot, "PARTX", Job, start);
            float[] vdd = { 1.0f, 1.1f, 0.9f, 1.2f }, idd = { 10f, 12f, 11f, 25f };
            foreach (string wafer in wafers.Length == 0 ? new[] { "W01" } : wafers)
            {
                b.Wir(wafer, start);
                for (int p = 0; p < 4; p++)
                {
                    int site = p % 2 + 1;
                    bool pass = idd[p] <= 20f;
                    b.Pir(site).Ptr(100, site, vdd[p], "VDD", 0.5f, 1.5f, "V").Ptr(200, site, idd[p], "IDD", 5f, 20f, "mA")
                        .Prr(site, pass, 2, pass ? 1 : 2, pass ? 1 : 20, p, p % 2, (p + 1).ToString());
                }
                b.Wrr(wafer, start + 60, 4, 3);
            }
            b.Hbr(255, 1, 3, 'P', "PASS").Hbr(255, 2, 1, 'F', "FAIL_IDD").Sbr(255, 1, 3, 'P', "GOOD").Sbr(255, 20, 1, 'F', "IDD_HI")
                .Pcr(255, 4, 3).Mrr(start + 120);
            string path = Path.Combine(Path.GetTempPath(), "ixr-" + Guid.NewGuid().ToString("N") + ".stdf");
            b.Save(path);
            return path;
        }

        /// <summary>A new engine with the tables ExtractAll builds before its per-file loop.</summary>
        public static Datalet Prepare(params string[] files)
        {
            var d = new Datalet();
            // Form1's constructor lets the extraction worker report progress; the parser reports
            // through it. A worker that has run a job once can no longer report, so a fresh one.
            Set(typeof(Form1), "reportWorker", new BackgroundWorker { WorkerReportsProgress = true });
            d.LotInfoTable = (DataTable)Call(d, "BuildTestInfoSchema");
            d.BinInfoTable = (DataTable)Call(d, "BuildResultSchema");
            d.PartCountTable = (DataTable)Call(d, "CreatePartSchema");
            d.PartInfoTable = (DataTable)Call(d, "BuildLimitSchema");
            d.TestCountTable = (DataTable)Call(d, "CreateDetailSchema");
            d.SiteInfoTable = (DataTable)Call(d, "CreateStatsSchema");
            d.WaferInfoTable = (DataTable)Call(d, "CreateExtendedSchema");
            d.WaferConfigTable = (DataTable)Call(d, "BuildWaferConfigTable");
            d.ResultDataTables = new DataSet();
            d.TestInfoTables = new DataSet();
            d.TestTables = new DataSet();
            d.HistoTestsTables = new DataSet();
            foreach (string h in new[] { "ExponentByIndex", "ChannelMap", "TestIndexByName", "tableIndexByLot", "BinNameMap", "ParamMap" })
                Set(d, h, new Hashtable());
            foreach (string m in new[] { "PartBinMap", "BinPartMap", "TestSetMap", "PgmBinTestMatrix", "PgmTestBinMatrix", "ItemNames", "ItemCodes" })
                Set(d, m, Activator.CreateInstance(Get(d, m).GetType()));
            // The lot rows OpenFiles' MIR parse (ParseLotRecord, Datalet.StreamSummaryRecords.cs) adds, in its
            // column order; the columns' names come from the hidden string table.
            for (int l = 0; l < files.Length; l++)
            {
                var row = d.LotInfoTable.NewRow();
                row[0] = l; row[1] = Lot; row[2] = row[3] = Start; row[13] = Job; row[45] = files[l]; row[46] = false; row[47] = false; row[48] = File.GetLastWriteTime(files[l]);
                d.LotInfoTable.Rows.Add(row);
            }
            return d;
        }

        /// <summary>
        /// ExtractAll's per-file loop body for lot row l, up to and including ParseRecords.
        /// ExtractAll reads the lot row by readable names (LOT_ID, FILE_PATH, SPEC_ID, PROGRAM,
        /// INS_DATE, TRIM_BAD_SORT), which the lot table, named from the hidden string table, does
        /// not have (Datalet.Extraction.cs:70); here they are taken by position as ParseLotRecord wrote
        /// them. The parser then reads every record; only the last, the MRR, stops: its handler
        /// (UpdateLotStartTime, Datalet.StdfParsing.cs:415) also looks up lot columns by readable names.
        /// </summary>
        public static void Parse(Datalet d, int l)
        {
            DataRow lot = d.LotInfoTable.Rows[l];
            string key = lot[13].ToString();
            Set(d, "EntryKeys", new Hashtable());
            Set(d, "CurrentFileKey", key);
            Set(d, "NameByCode", new Hashtable());
            Set(d, "PatternMap", new Hashtable());
            Set(d, "ChipInfoTable", Call(d, "BuildSummaryTable"));
            Set(d, "IsWriting", false);
            Set(d, "SequenceNumber", 1);
            Set(d, "IsFilterEnabled", true);
            if (!d.PgmBinTestMatrix.ContainsKey(key))
            {
                d.PgmBinTestMatrix[key] = new Dictionary<ushort, Dictionary<ushort, List<uint>>>();
                d.PgmTestBinMatrix[key] = new Dictionary<uint, KeyValuePair<ushort, ushort>>();
            }
            var index = (Hashtable)Get(d, "tableIndexByLot");
            if (!index.ContainsKey(key))
            {
                Set(d, "CurrentTestInfoTable", d.CreateTestInfo(key));
                Set(d, "ChannelMap", new Hashtable());
                Set(d, "TestIndexByName", new Hashtable());
                d.TestInfoTables.Tables.Add((DataTable)Get(d, "CurrentTestInfoTable"));
                Set(d, "CurrentResultTable", Call(d, "BuildNamedTable", key));
                d.ResultDataTables.Tables.Add((DataTable)Get(d, "CurrentResultTable"));
                index.Add(key, index.Count);
                Set(d, "BaseTestId", 0u);
            }
            Set(d, "DataFilePath", lot[45].ToString());
            Set(d, "LineNumber", (int)lot[0]);
            Set(d, "lotId", lot[1].ToString());
            Set(d, "StartTime", (DateTime)lot[3]);
            Set(d, "JobName", key);
            Set(d, "reverseByteOrder", (bool)lot[46]);
            foreach (string p in new[] { "FirstRecordPosition", "LastPosition", "LastRecordPosition" })
                Set(d, p, 0L);
            using (var stream = new FileStream(lot[45].ToString(), FileMode.Open, FileAccess.Read))
            {
                Set(d, "CurrentStream", stream);
                var mrr = Assert.Throws<ArgumentException>(() => Call(d, "ParseRecords"));
                Assert.Contains("'LotID'", mrr.Message);
                Assert.Equal(stream.Length, stream.Position);
            }
        }
    }

    public class EngineTests : IDisposable
    {
        private readonly List<string> files = new List<string>();

        public void Dispose() => files.ForEach(File.Delete);

        private static object[] Cells(DataRow row, int from, int count) => row.ItemArray.Skip(from).Take(count).ToArray();

        [Fact]
        public void ParserReadsAWrittenStdfFileIntoTheEngineTables()
        {
            files.Add(Engine.WriteLot());
            Datalet d = Engine.Prepare(files[0]);
            Engine.Parse(d, 0);

            // Results: one row per part, then one value column per test in the order first seen.
            DataTable results = d.ResultDataTables.Tables[Engine.Job];
            Assert.Equal(4, results.Rows.Count);
            Assert.Equal(new object[] { 4u, 0, 0, Engine.Lot, "W01", "4", (byte)1, (byte)2, (short)3, (short)1, (ushort)2, (ushort)20, 'F', 10.0, "", DBNull.Value, 200.0, 1.2f, 25f },
                results.Rows[3].ItemArray);
            Assert.Equal(new object[] { (byte)1, (byte)2, (byte)1, (byte)2 }, results.AsEnumerable().Select(r => r[7]));
            Assert.Equal(new object[] { 'P', 'P', 'P', 'F' }, results.AsEnumerable().Select(r => r[12]));
            Assert.Equal(new object[] { 1.0f, 1.1f, 0.9f, 1.2f }, results.AsEnumerable().Select(r => r["Value0"]));
            Assert.Equal(new object[] { 10f, 12f, 11f, 25f }, results.AsEnumerable().Select(r => r["Value1"]));

            // Test info: index, number, name, text, kind, three scales, limits, units.
            DataTable tests = d.TestInfoTables.Tables[Engine.Job];
            Assert.Equal(new object[] { 0, 100u, "VDD", "", 'P', 0f, 0f, 0f, 0.5f, 1.5f, "V" }, Cells(tests.Rows[0], 0, 11));
            Assert.Equal(new object[] { 1, 200u, "IDD", "", 'P', 0f, 0f, 0f, 5f, 20f, "mA" }, Cells(tests.Rows[1], 0, 11));

            // Bins (all-site summaries, head 255), hard then soft: number, kind, count, P/F, name.
            Assert.Equal(new[] { "1 H 3 P PASS", "2 H 1 F FAIL_IDD", "1 S 3 P GOOD", "20 S 1 F IDD_HI" },
                d.BinInfoTable.AsEnumerable().Select(r => string.Join(" ", Cells(r, 5, 5))));
            // Part counts: head, site, parts, retests, aborts, good, functional.
            Assert.Equal(new object[] { 255.0, 255.0, 4u, 0u, 0u, 3u, 0u }, Cells(d.PartCountTable.Rows[0], 3, 7));
            // Wafer: index, lot row, lot, head, site, start, id, finish, the five counts.
            Assert.Equal(new object[] { 0, 0, Engine.Lot, 1.0, 255.0, Engine.Start, "W01", Engine.Start.AddMinutes(1), 4u, 0u, 0u, 3u, 0u },
                Cells(d.WaferInfoTable.Rows[0], 0, 13));
            // A failing part links its hard and soft bin to its first failing test.
            Assert.Equal(new uint[] { 200 }, d.PgmBinTestMatrix[Engine.Job][2][20]);
            Assert.Equal(new KeyValuePair<ushort, ushort>(2, 20), d.PgmTestBinMatrix[Engine.Job][200]);
        }

        [Fact]
        public void PinMapsPartIdsAndResultsWithoutDefinitionOrValidity()
        {
            uint t = Engine.Stamp(Engine.Start);
            string file = Path.Combine(Path.GetTempPath(), "ixr-" + Guid.NewGuid().ToString("N") + ".stdf");
            files.Add(file);
            new StdfBuilder().Far().Mir(Engine.Lot, "PARTX", Engine.Job, t).Pmr(1, "CH1", "PHY1", "LOG1").Wir("W01", t)
                .Pir(1).Ptr(100, 1, 1.0f, "VDD", 0.5f, 1.5f, "V").Prr(1, true, 1, 1, 1, 0, 0, "A7")
                .Pir(1).Ptr(100, 1, 1.1f, 0).Prr(1, true, 1, 1, 1, 1, 0, "")
                .Pir(1).Ptr(100, 1, 9.9f, 0x02).Prr(1, true, 1, 1, 1, 2, 0, "3")
                .Wrr("W01", t, 3, 3).Mrr(t).Save(file);
            Datalet d = Engine.Prepare(file);
            Engine.Parse(d, 0);

            // The pin map fills the channel table; the first part header turns it into the
            // channel-name and logical-name lookups.
            Assert.Equal("CH1", ((Hashtable)Engine.Get(d, "NameByCode"))[(ushort)1]);
            Assert.Equal("LOG1", ((Hashtable)Engine.Get(d, "PatternMap"))[(ushort)1]);
            DataTable results = d.ResultDataTables.Tables[Engine.Job];
            // A part id with letters is kept; others are numbered by row.
            Assert.Equal(new object[] { "A7", "2", "3" }, results.AsEnumerable().Select(r => r[5]));
            // A known test number needs no name or limits; a result flagged invalid stays empty.
            Assert.Single(d.TestInfoTables.Tables[Engine.Job].Rows);
            Assert.Equal(new object[] { 1.0f, 1.1f, DBNull.Value }, results.AsEnumerable().Select(r => r["Value0"]));
        }

        [Fact]
        public void SiteRecordListsItsSitesSeparatedByCommas()
        {
            Datalet d = Engine.Prepare();
            Engine.Set(d, "IsFirstLot", false);

            // SDR: head 1, group 1, three sites 1, 2 and 4.
            Engine.Call(d, "ReadSiteInfoRecord", new byte[] { 1, 1, 3, 1, 2, 4 });

            Assert.Equal("1,2,4", d.SiteInfoTable.Rows[0][4]);
        }

        [Fact]
        public void RetestCodesAreReturnedForTheRetestLots()
        {
            var d = new Datalet { LotInfoTable = new DataTable() };
            d.LotInfoTable.Columns.Add("RTU1");
            d.LotInfoTable.Columns.Add("RTU2");
            d.LotInfoTable.Columns.Add("SYID", typeof(int));
            d.LotInfoTable.Rows.Add("ReTEST", "B2", 5);
            d.LotInfoTable.Rows.Add("FIRST", "", 6);
            d.LotInfoTable.Rows.Add("ReTEST", "ALL", 7);

            Dictionary<int, string> codes = d.GetLotsRetestCodeInDict();

            Assert.Equal(new[] { "5 B2", "7 ALL" }, codes.Select(c => c.Key + " " + c.Value));
            Assert.True(d.LotListContainRetestData);
            Assert.False(d.AllRetestAll);
        }

        [Fact]
        public void RunChartRangeSkipsASeriesWithoutDisplayBounds()
        {
            var group = new ChartDataGroup
            {
                ChartType = ChartTypes.RunChart,
                GroupDataSet = new List<ChartData> { new ChartData { PrimaryDisplayMin = 0f, PrimaryDisplayMax = 10f }, new ChartData() }
            };

            group.UpdatePrimaryAxisMinMax(ChartDisplayRangeMode.Auto, 10);

            Assert.Equal(new float?[] { 0f, 10f, 1f }, new[] { group.YMin, group.YMax, group.YStep });
        }

        [Fact]
        public void HistogramAxisTakesTheRequestedBarCount()
        {
            // As GetNewHistogram's group (type Histo) asks for its shared x axis with BarCount 5.
            var group = new ChartDataGroup { GroupDataSet = new List<ChartData> { new ChartData { PrimaryDisplayMin = 0f, PrimaryDisplayMax = 10f } } };

            group.UpdatePrimaryAxisMinMax(ChartDisplayRangeMode.Auto, 5);

            Assert.Equal(new float?[] { 0f, 10f, 2f }, new[] { group.XMin, group.XMax, group.XStep });
            Assert.Equal(5, group.XStepCount);
        }

        /// <summary>
        /// The capability row of one item with the given limits, whose site "1" measured the
        /// given values.
        /// </summary>
        private static DataRow CapabilityRow(Datalet d, object ll, object ul, params float[] values)
        {
            var table = (DataTable)Engine.Call(d, "CreateResultTable", "T", "");
            var items = new DataTable();
            foreach (string n in new[] { "ItemID1", "ITEMID", "BX_Name", "ITEM_Name", "ItemType" })
                items.Columns.Add(n, typeof(string));
            items.Columns.Add("LL", typeof(float));
            items.Columns.Add("UL", typeof(float));
            items.Rows.Add("1", "C1", "1", "VDD", "P", ll, ul);
            var measured = new DataTable();
            measured.Columns.Add("ItemID1", typeof(string));
            measured.Columns.Add("Value1", typeof(float));
            foreach (float v in values)
                measured.Rows.Add("site1", v);
            typeof(Datalet).GetMethod("AddCapabilityRows", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(d, new object[] { table, measured, items, "", false, "", 1, 0, false });
            return Assert.Single(table.Rows.Cast<DataRow>());
        }

        [Fact]
        public void CapabilityRowPutsEachFigureInItsOwnColumn()
        {
            DataRow row = CapabilityRow(new Datalet(), 0f, 10f, 1.5f, 2.5f, 12f);

            Assert.Equal(new object[] { 1.5f, 2.5f, 12f, 3, 1 }, new[] { "Min", "Median", "Max", "Count", "Fail_Count" }.Select(n => row[n]));
        }

        [Fact]
        public void CapabilityKeepsASiteWhoseValuesAreAllEqualWhenOutliersAreExcluded()
        {
            DataRow row = CapabilityRow(new Datalet { CmpExcludeOutlier = true }, DBNull.Value, DBNull.Value, 5f, 5f, 5f, 5f);

            Assert.Equal(new object[] { 4, 0, 5f, 5f }, new[] { "Count", "BeyondOutlier", "Laq", "Uaq" }.Select(n => row[n]));
        }

        [Fact]
        public void ProbabilityChartGroupsByWaferAndTakesTheMedianOfTheSortedValues()
        {
            var d = new Datalet { GroupField = "Wafno", BinInfoTable = new DataTable() };
            d.BinInfoTable.Columns.Add("Wafno", typeof(int));
            d.BinInfoTable.Rows.Add(1);
            var tests = new DataTable();
            tests.Columns.Add("TID_Index", typeof(uint));
            tests.Columns.Add("TestID", typeof(int));
            tests.Columns.Add("TestName", typeof(string));
            tests.Columns.Add("Unit", typeof(string));
            tests.Columns.Add("LMT", typeof(float));
            tests.Columns.Add("HMT", typeof(float));
            tests.Rows.Add(0u, 1, "VDD", "V", DBNull.Value, DBNull.Value);
            var raw = new DataTable();
            raw.Columns.Add("Wafno", typeof(int));
            raw.Columns.Add("ID1", typeof(float));
            foreach (float v in new[] { 3f, 1f, 2f })
                raw.Rows.Add(1, v);

            Histo h = Assert.Single(d.CreateProbabilityChart(raw, tests, 0, 0));

            Assert.Equal(2f, h.Median);
            DataTable wafer = Assert.Single(h.GroupData.Tables.Cast<DataTable>());
            Assert.Equal(new object[] { 1f, 2f, 3f }, wafer.AsEnumerable().Select(r => r["LotNumber"]));
        }

        /// <summary>
        /// An engine whose lot L1 is the one group, with test 1 measured 10, 1, 4, 2 and 3 (median
        /// 3, mean 4), and limits llm..hlm when given.
        /// </summary>
        private static Datalet HistogramEngine(out DataTable tests, out DataTable raw, float? llm = null, float? hlm = null)
        {
            var d = new Datalet { GroupSeparator2 = "Lot", LotInfoTable = new DataTable(), TestInfoTables = new DataSet() };
            d.LotInfoTable.Columns.Add("Lot");
            d.LotInfoTable.Columns.Add("Waferset_name");
            d.LotInfoTable.Rows.Add("L1", "A");
            DataTable limits = d.TestInfoTables.Tables.Add();
            limits.Columns.Add("TestNO", typeof(int));
            limits.Columns.Add("HLM", typeof(float));
            limits.Columns.Add("LLM", typeof(float));
            limits.Columns.Add("Unit");
            if (llm != null)
                limits.Rows.Add(1, hlm, llm, "V");
            tests = new DataTable();
            tests.Columns.Add("TestNo", typeof(int));
            tests.Columns.Add("TestName");
            tests.Rows.Add(1, "VDD");
            raw = new DataTable();
            raw.Columns.Add("ID_FK", typeof(int));
            raw.Columns.Add("Col_1", typeof(float));
            foreach (float v in new[] { 10f, 1f, 4f, 2f, 3f })
                raw.Rows.Add(raw.Rows.Count + 1, v);
            return d;
        }

        [Fact]
        public void CombinedHistogramCentresOnTheMedian()
        {
            Datalet d = HistogramEngine(out DataTable tests, out DataTable raw);

            Histo h = Assert.Single(d.GetCombinedHistoReprot(raw, tests, 0, false, 10, 0));

            Assert.Equal(new object[] { 3f, 1f, 10f }, new[] { h.Mean, h.Min, h.Max });
        }

        [Fact]
        public void CombinedHistogramCutOffOneKeepsOnlyValuesWithinTheLimits()
        {
            Datalet d = HistogramEngine(out DataTable tests, out DataTable raw, llm: 2f, hlm: 4f);

            Histo h = Assert.Single(d.GetCombinedHistoReprot(raw, tests, 0, false, 10, 1));

            // LLM2 and HLM2 carry the median and deviation of the kept values 2, 3 and 4.
            Assert.Equal(new object[] { 3f, 1f }, new[] { h.LLM2, h.HLM2 });
        }
    }
}
