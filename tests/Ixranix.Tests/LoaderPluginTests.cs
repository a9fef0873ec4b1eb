/*
 * Runs each loader plug-in on a small temporary file in its own text format and checks the three
 * DataSets it hands to its completion event. Load wires a Sink to the loader's events by name,
 * sets FileNameList and calls Load through reflection, so the sink is filled when Load returns.
 * Each test instance gets a fresh folder from the constructor, and Dispose deletes it with
 * everything written there. The last test follows Form1's plug-in path: it builds the menu items
 * from the Script folder's libraries, sets the chosen plug-in and its files as the menu click
 * would, runs DllUpdateWorker, and reads Form1.DataStore and the window's controls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Dalderen;
using Xunit;

namespace Ixranix.Tests
{
    /// <summary>The five loader plug-ins, each on a small file of its format, and Form1's plug-in path.</summary>
    public class LoaderPluginTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits with no hyphens, so each instance, and so each test,
        /// writes into a folder no other test shares.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "loaders-" + Guid.NewGuid().ToString("N"));

        public LoaderPluginTests() => Directory.CreateDirectory(dir);

        /// <summary>
        /// The delete is recursive, so every file that Write made goes with the folder.
        /// </summary>
        public void Dispose() => Directory.Delete(dir, true);

        /// <summary>
        /// Returns the full path, which is what the loaders receive in FileNameList.
        /// </summary>
        private string Write(string name, params string[] lines)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllLines(path, lines);
            return path;
        }

        /// <summary>Collects what a loader raises; wired by event name, as Form1 wires a plug-in.</summary>
        private class Sink
        {
            /// <summary>
            /// Only Complete sets these, so they stay null unless ExtractionComplete is raised. The
            /// test that feeds a path with no file reads Info and Raw, so it relies on the
            /// completion event being raised even when the only file fails.
            /// </summary>
            public DataSet Info, Spec, Raw;
            public List<string> Errors = new List<string>();
            /// <summary>
            /// Discards the value; it exists only so that the ProgressChanged event has a method to
            /// bind to.
            /// </summary>
            public void Progress(int i) { }
            public void Complete(DataSet info, DataSet spec, DataSet raw) { Info = info; Spec = spec; Raw = raw; }
            public void Error(string msg) => Errors.Add(msg);
        }

        /// <summary>
        /// Handlers are attached before Load runs because the loaders raise their events during
        /// Load. Load is invoked synchronously, so the returned sink is complete. An exception from
        /// Load arrives wrapped in TargetInvocationException.
        /// </summary>
        private static Sink Load(object loader, params string[] files)
        {
            var sink = new Sink();
            // Each pair names a loader event and the Sink method that receives it.
            foreach (var (evt, method) in new[] { ("ProgressChanged", "Progress"), ("ExtractionComplete", "Complete"), ("ReportError", "Error") })
            {
                EventInfo info = loader.GetType().GetEvent(evt);
                // CreateDelegate binds by method name to the event's own delegate type and throws
                // if the signatures differ, so each Sink method has to match that event on every
                // loader.
                info.AddEventHandler(loader, Delegate.CreateDelegate(info.EventHandlerType, sink, method));
            }
            // The property is set with a List<string> of the given paths.
            loader.GetType().GetProperty("FileNameList").SetValue(loader, files.ToList());
            loader.GetType().GetMethod("Load").Invoke(loader, null);
            return sink;
        }

        /// <summary>
        /// A header of "key : value" lines, a separator, the names row and the units row, the spec
        /// rows, a second separator, two wafer rows and a Mean row. Later tests derive variants of
        /// it with string Replace.
        /// </summary>
        private static readonly string[] VelmeLinFile =
        {
            "Account : ACC1          TALLEVIK Product ID : TP1",
            "Customer Product ID : CP1          Fab : F12",
            "Lot ID :          LV1          Wafer Count : 2",
            "Process : PR1          PCM Spec : SPEC1",
            "Date : 2024/01/02          Wafer Count : 2",
            "==========================",
            "WAF    VT    ID",
            "ID     V     A",
            "Spec High    1.0    2.0",
            "Spec Low     0.5    1.5",
            "--------------------------",
            "W01    0.5    1.5",
            "W02    0.625    1.75",
            "Mean   0.5625   1.625",
        };

        [Fact]
        public void EtsLogLoaderReadsSessionTestsAndChannelTimes()
        {
            // A REPORT line, one program event with two tests and two END lines. DETAILTIME lines
            // belong to the END that follows them: 1.2 and 1.3 to the first END, and 1.2 alone to
            // the second.
            string file = Write("run.log",
                "\"REPORT\",7,\"2024-01-02 10:00:00\",x,x,\"T01\",\"b1\",\"sw1\",\"bio1\",\"imp1\",\"mb1\"",
                "BEGIN,Y,N,N,N,yes",
                "EVENT-S,PAIR,x,\"PROG1\",\"red\"",
                "TEST,1.2,x,100.5,200.5,\"ok\",PA",
                "TEST,1.3,x,101.5,201.5,\"ok\",PB",
                "DETAILTIME,1.2,x,x,3.5",
                "DETAILTIME,1.3,x,x,4.5",
                "END,3,\"2024-01-02 10:00:01\",1234,P,0,0,1,2",
                "DETAILTIME,1.2,x,x,3.75",
                "END,3,\"2024-01-02 10:00:03\",1235,P,0,0,1,2");

            Sink r = Load(new etsLogLoader(), file);

            Assert.Empty(r.Errors);
            DataRow session = r.Info.Tables["SessionInfo"].Rows.Cast<DataRow>().Single();
            // tester and prog come from the quoted fields of REPORT and EVENT-S, prod_id is
            // REPORT's second field 7 held as a byte, and filename is the name without its folder.
            Assert.Equal(new object[] { "T01", "PROG1", (byte)7, "run.log" }, new[] { session["tester"], session["prog"], session["prod_id"], session["filename"] });
            DataTable tests = r.Spec.Tables["PROG1"];
            // The tests table is named after the program. TEST 1.2 is expected as test_addr 10002
            // and 1.3 as 10003, with imp_1k taken from the fourth field (100.5, 101.5).
            Assert.Equal(new[] { "10002 PA 100.5", "10003 PB 101.5" }, tests.AsEnumerable().Select(t => t["test_addr"] + " " + t["pat_name"] + " " + t["imp_1k"]));
            DataTable times = r.Raw.Tables["PROG1"];
            // The first END closes row 0: channel CH-0 holds test 1.2's time and CH-1 holds 1.3's,
            // both floats, and uid is END's fourth field as a uint.
            Assert.Equal(new object[] { 3.5f, 4.5f, 1234u }, new[] { times.Rows[0]["CH-0"], times.Rows[0]["CH-1"], times.Rows[0]["uid"] });
            // Only 1.2 was timed before the second END, so CH-1 is DBNull: a row's channels do not
            // carry over from the row before.
            Assert.Equal(new object[] { 3.75f, DBNull.Value, 1235u }, new[] { times.Rows[1]["CH-0"], times.Rows[1]["CH-1"], times.Rows[1]["uid"] });
        }

        [Fact]
        public void EtsLogLoaderKeepsAnEndLineWithAnEmptyStopField()
        {
            string file = Write("run.log",
                "\"REPORT\",7,\"2024-01-02 10:00:00\",x,x,\"T01\",\"b1\",\"sw1\",\"bio1\",\"imp1\",\"mb1\"",
                "BEGIN,Y,N,N,N,yes",
                "EVENT-S,PAIR,x,\"PROG1\",\"red\"",
                "TEST,1.2,x,100.5,200.5,\"ok\",PA",
                "DETAILTIME,1.2,x,x,3.5",
                "END,3,\"2024-01-02 10:00:01\",1234,,0,0,1,2",
                "DETAILTIME,1.2,x,x,3.75",
                "END,3,\"2024-01-02 10:00:03\",1235,P,0,0,1,2");

            Sink r = Load(new etsLogLoader(), file);

            Assert.Empty(r.Errors);
            DataTable times = r.Raw.Tables["PROG1"];
            // An empty stop field gives DBNull while the non-empty one gives the char 'P', and the
            // times before and after the empty-stop END are both still read.
            Assert.Equal(new object[] { DBNull.Value, 'P', 3.5f, 3.75f }, new[] { times.Rows[0]["stop"], times.Rows[1]["stop"], times.Rows[0]["CH-0"], times.Rows[1]["CH-0"] });
        }

        [Fact]
        public void BriviNiaReadsHeaderLimitsAndMeasurements()
        {
            // The file name without its extension ("prog7") names the spec and raw tables. The
            // first column of each data row is the site, and the columns after the ninth are
            // tests.
            string file = Write("prog7.csv",
                "1234^CP",
                "LOT_ID:LOT7",
                "WAFER_ID:3",
                "SESSION:1",
                "#WBinSummary_1\tPASS\t1",
                "SBIN_NUM,1,2",
                "PARAM_NAM,PART_NUM,RESULT,SOFT_BIN,TEST_TIM,a,b,c,d,VDD,IDD",
                "UNIT,,,,,,,,,V,mA",
                "LOW_LIMIT,,,,,,,,,1.0,0.5",
                "FAIL,,,,,,,,,2.0,1.5",
                "0,1,PASS,1,12,0,0,0,0,1.5,1.0",
                "0,2,FAIL,2,13,0,0,0,0,2.5,0.75",
                "-1,3,PASS,1,14,0,0,0,0,1.25,1.25");

            Sink r = Load(new briviNia(), file);

            Assert.Empty(r.Errors);
            DataRow wafer = r.Info.Tables["WaferInfo"].Rows[0];
            Assert.Equal(new object[] { "LOT7", "3" }, new[] { wafer["LOT_ID"], wafer["WAFER_ID"] });
            // IspNumb is the part before "^" on the first line, and MainProgName is the file name
            // stem.
            Assert.Equal(new object[] { "1234", (byte)1, "prog7" }, new[] { r.Info.Tables["FileInfo"].Rows[0]["IspNumb"], r.Info.Tables["FileInfo"].Rows[0]["IspKind"], r.Info.Tables["FileInfo"].Rows[0]["MainProgName"] });
            // TEST_NUM holds the column name, and MLOW_LIMIT and MUVL_LIMIT come from the
            // LOW_LIMIT and FAIL rows. The stored limits print as "1" and "2", not "1.0".
            Assert.Equal(new[] { "VDD V 1 2", "IDD mA 0.5 1.5" }, r.Spec.Tables["prog7"].AsEnumerable().Select(t => $"{t["TEST_NUM"]} {t["INCHR_UNIT"]} {t["MLOW_LIMIT"]} {t["MUVL_LIMIT"]}"));
            DataTable parts = r.Raw.Tables["prog7"];
            // PART_NUM is a uint, RESULT PASS becomes 'P', SOFT_BIN is a ushort, and VDD and IDD
            // land in TG0 and TG1 in column order.
            Assert.Equal(new object[] { 1u, 'P', (ushort)1, 1.5f, 1.0f }, new[] { parts.Rows[0]["PART_NUM"], parts.Rows[0]["TEST_RSLT"], parts.Rows[0]["SOFT_BIN"], parts.Rows[0]["TG0"], parts.Rows[0]["TG1"] });
            Assert.Equal(new object[] { 'F', 2.5f, 0.75f }, new[] { parts.Rows[1]["TEST_RSLT"], parts.Rows[1]["TG0"], parts.Rows[1]["TG1"] });
            // A part on a site below 0 (relative to site 0) is loaded, but not counted per site.
            Assert.Equal(new object[] { 3u, 1.25f }, new[] { parts.Rows[2]["PART_NUM"], parts.Rows[2]["TG0"] });
            // All sites (255) and site 0: two parts tested, one good.
            Assert.Equal(new[] { "255:2/1", "0:2/1" }, r.Info.Tables["HBinSummary"].AsEnumerable().Select(h => $"{h["SITE_NUM"]}:{h["TOTN"]}/{h["GOOD"]}"));
        }

        [Fact]
        public void SmicWatLoaderReadsItemsAndTestPoints()
        {
            // OP# gives the product key, and TEST_SET_ID gives both the program name and the name
            // of the spec and raw tables. The three Args-Info rows hold each item's unit and two
            // limits.
            string file = Write("parameter1.txt",
                "# SMIC WAT",
                "Product Key",
                "OP#,PK01",
                "LOT_ID,LOTS1",
                "SUBSTRATE_ID,W05",
                "TEST_SET_ID,WATP",
                "WAP_INFO,Opens",
                "Map-Lists,Args-Name,Point,Site,VT,ID",
                "Map-Lists,Args-Info1,,,V,A",
                "Map-Lists,Args-Info2,,,0.25,0.5",
                "Map-Lists,Args-Info3,,,0.75,1.5",
                "Map-Lists,Data,P1,1,0.45,0.005",
                "Map-Lists,Data,P2,2,0.55,0.006");

            Sink r = Load(new SmicWatLoader(), file);

            Assert.Empty(r.Errors);
            DataRow lot = r.Info.Tables["Files"].Rows[0];
            Assert.Equal(new object[] { "LOTS1", "W05", "PK01", "WATP" }, new[] { lot["lot_id"], lot["WAFER_ID"], lot["PRODUCT_KEY"], lot["TEST_PROGRAM_NAME"] });
            // One spec row per item column, in column order, with Args_Info1 to Args_Info3 taken
            // from the matching Map-Lists rows.
            Assert.Equal(new[] { "VT V 0.25 0.75", "ID A 0.5 1.5" }, r.Spec.Tables["WATP"].AsEnumerable().Select(t => $"{t["TestItemName"]} {t["Args_Info1"]} {t["Args_Info2"]} {t["Args_Info3"]}"));
            DataTable points = r.Raw.Tables["WATP"];
            // Each Data row gives a point: its name, its site, the lot id copied from the header,
            // and the values in Col_0 and Col_1 by item position.
            Assert.Equal(new[] { "P1 1 LOTS1 0.45 0.005", "P2 2 LOTS1 0.55 0.006" }, points.AsEnumerable().Select(p => $"{p["MainList_TestPointName"]} {p["Site"]} {p["lot_id"]} {p["Col_0"]} {p["Col_1"]}"));
            // Each of the two sites has one point.
            Assert.Equal(new[] { "1:1", "2:1" }, r.Info.Tables["SiteCounts"].AsEnumerable().Select(s => $"{s["Site"]}:{s["Test_Count"]}"));
        }

        [Fact]
        public void TallevikWatLoaderReadsHeaderParametersAndValues()
        {
            // "Step No 7" names the tables. Rows start with the site, then a second column, then
            // the values. U Lmt is the upper limit and L Lmt the lower.
            string file = Write("wat.csv",
                "TALLEVIK WAT Data File",
                "Header, V2.1, Lot ID: LT9, Temperature: 25, Step No 7",
                "Summary, Wafer ID: 04, Tested Date: 2024/01/02",
                "Site,Name,VT,ID",
                "U Lmt,,1.0,2.0",
                "L Lmt,,0.25,0.5",
                "1,1,0.5,1.5",
                "2,1,0.625,1.75");

            Sink r = Load(new TallevikWatLoader(), file);

            Assert.Empty(r.Errors);
            DataRow task = r.Info.Tables["ExtractTaskDt"].Rows[0];
            // Wafer_Id keeps its leading zero ("04") as text, and PName is the step number.
            Assert.Equal(new object[] { "LT9", "04", "7", "25", "V2.1" }, new[] { task["Lot_Id"], task["Wafer_Id"], task["PName"], task["Temperature"], task["File_Version"] });
            // z_index counts the items from 0, and each item pairs L Lmt as lower with U Lmt as
            // upper.
            Assert.Equal(new[] { "0 VT 0.25 1.0", "1 ID 0.5 2.0" }, r.Spec.Tables["7"].AsEnumerable().Select(t => $"{t["z_index"]} {t["ParameterName"]} {t["param_SpecLower"]} {t["param_SpecUpper"]}"));
            Assert.Equal(new[] { "1 04 0.5 1.5", "2 04 0.625 1.75" }, r.Raw.Tables["7"].AsEnumerable().Select(m => $"{m["x_str"]} {m["Wafer_Id"]} {m["x0"]} {m["x1"]}"));
            // Both data rows have 1 in their second column, and the segment table counts them as
            // one entry: soft bin 1 with count 2.
            Assert.Equal(new[] { "1:2" }, r.Info.Tables["ExtractSegmentDt"].AsEnumerable().Select(s => $"{s["param_SoftBin"]}:{s["SCount"]}"));
        }

        [Fact]
        public void TallevikWatLoaderAppendsASecondFileOfTheSameStep()
        {
            // This local function hides System.IO.File within the method, which is why the files
            // are written through Write.
            string[] File(string wafer, string row1, string row2) => new[]
            {
                "TALLEVIK WAT Data File",
                "Header, V2.1, Lot ID: LT9, Temperature: 25, Step No 7",
                "Summary, Wafer ID: " + wafer + ", Tested Date: 2024/01/02",
                "Site,Name,VT,ID", "U Lmt,,1.0,2.0", "L Lmt,,0.25,0.5", row1, row2,
            };
            string a = Write("wat1.csv", File("04", "1,1,0.5,1.5", "2,1,0.625,1.75"));
            string b = Write("wat2.csv", File("05", "1,1,0.75,2.5", "2,1,0.875,2.75"));

            Sink r = Load(new TallevikWatLoader(), a, b);

            Assert.Empty(r.Errors);
            // The second file's rows follow the first file's in the same table, each with the
            // wafer id from its own Summary line.
            Assert.Equal(new[] { "1 04 0.5 1.5", "2 04 0.625 1.75", "1 05 0.75 2.5", "2 05 0.875 2.75" },
                r.Raw.Tables["7"].AsEnumerable().Select(m => $"{m["x_str"]} {m["Wafer_Id"]} {m["x0"]} {m["x1"]}"));
        }

        [Fact]
        public void VelmeLinReadsLotTestsAndWafers()
        {
            // "W01" and "W02" become WAFER_ID "01" and "02", and the Mean row adds no wafer.
            string file = Write("lot.wat", VelmeLinFile);

            Sink r = Load(new VelmeLin(), file);

            Assert.Empty(r.Errors);
            DataRow lot = r.Info.Tables["LOTINFO"].Rows[0];
            // LOT_ID comes from Lot ID, FAMLY_ID from the first line's product id, PART_TYP from
            // Customer Product ID, FACIL_ID from Fab, PROC_ID from Process, JOB_NAM from PCM Spec,
            // and START_T from the parsed Date.
            Assert.Equal(new object[] { "LV1", "TP1", "CP1", "F12", "PR1", "SPEC1", new DateTime(2024, 1, 2) }, new[] { lot["LOT_ID"], lot["FAMLY_ID"], lot["PART_TYP"], lot["FACIL_ID"], lot["PROC_ID"], lot["JOB_NAM"], lot["START_T"] });
            // The spec table is named by PCM Spec. TEST_NUM counts the columns from 0, LO_LIMIT
            // comes from Spec Low and HI_LIMIT from Spec High, printed as "1" and "2".
            Assert.Equal(new[] { "0 VT V 0.5 1", "1 ID A 1.5 2" }, r.Spec.Tables["SPEC1"].AsEnumerable().Select(t => $"{t["TEST_NUM"]} {t["TEST_NAM"]} {t["UNITS"]} {t["LO_LIMIT"]} {t["HI_LIMIT"]}"));
            // WID is a running wafer index from 0, and T0 and T1 hold the values by column.
            Assert.Equal(new[] { "01 0 0.5 1.5", "02 1 0.625 1.75" }, r.Raw.Tables["SPEC1"].AsEnumerable().Select(p => $"{p["WAFER_ID"]} {p["WID"]} {p["T0"]} {p["T1"]}"));
            Assert.Equal(new[] { "01", "02" }, r.Info.Tables["WAFERINFO"].AsEnumerable().Select(w => (string)w["WAFER_ID"]));
            // A date with a time of day keeps both, and a blank line among the data rows adds no wafer.
            Sink timed = Load(new VelmeLin(), Write("timed.wat", VelmeLinFile.Select(l => l.Replace("2024/01/02", "2024/01/02 11:28:55").Replace("W02", "\nW02")).ToArray()));
            Assert.Equal(new DateTime(2024, 1, 2, 11, 28, 55), timed.Info.Tables["LOTINFO"].Rows[0]["START_T"]);
            Assert.Equal(new[] { "01", "02" }, timed.Info.Tables["WAFERINFO"].AsEnumerable().Select(w => (string)w["WAFER_ID"]));
        }

        [Fact]
        public void VelmeLinAddsALaterFileOfTheSameSpecToThatSpecsTables()
        {
            // The second file differs only in its lot id, so both name the same spec SPEC1.
            string first = Write("lot1.wat", VelmeLinFile), second = Write("lot2.wat", VelmeLinFile.Select(l => l.Replace("LV1", "LV2")).ToArray());

            Sink r = Load(new VelmeLin(), first, second);

            Assert.Empty(r.Errors);
            // The second file's tests are not added again: the spec table still has its two rows.
            Assert.Equal(new[] { "VT", "ID" }, r.Spec.Tables["SPEC1"].AsEnumerable().Select(t => (string)t["TEST_NAM"]));
            // LID is the file's index, while WID keeps counting across files, running 0 to 3.
            Assert.Equal(new[] { "0 01 0 0.5 1.5", "0 02 1 0.625 1.75", "1 01 2 0.5 1.5", "1 02 3 0.625 1.75" },
                r.Raw.Tables["SPEC1"].AsEnumerable().Select(p => $"{p["LID"]} {p["WAFER_ID"]} {p["WID"]} {p["T0"]} {p["T1"]}"));
            // Each file's wafers and part count come from that file's rows.
            Assert.Equal(new[] { "0 01", "0 02", "1 01", "1 02" }, r.Info.Tables["WAFERINFO"].AsEnumerable().Select(w => $"{w["LID"]} {w["WAFER_ID"]}"));
            // Each file's PARTCOUNT row is 2, one per wafer row in that file.
            Assert.Equal(new[] { "0 2", "1 2" }, r.Info.Tables["PARTCOUNT"].AsEnumerable().Select(c => $"{c["LID"]} {c["PART_CNT"]}"));
        }

        [Fact]
        public void EachLoaderReportsAMissingFileAndSkipsIt()
        {
            // A path in the test folder where no file is written.
            string missing = Path.Combine(dir, "missing.dat");
            foreach (object loader in new object[] { new etsLogLoader(), new briviNia(), new SmicWatLoader(), new TallevikWatLoader(), new VelmeLin() })
            {
                Sink r = Load(loader, missing);

                // Assert.Single returns the one message, which has to contain the path.
                Assert.Contains(missing, Assert.Single(r.Errors));
                // Tables may exist but hold no rows.
                Assert.Empty(r.Info.Tables.Cast<DataTable>().SelectMany(t => t.Rows.Cast<DataRow>()));
                Assert.Empty(r.Raw.Tables.Cast<DataTable>().SelectMany(t => t.Rows.Cast<DataRow>()));
            }
        }

        [Fact]
        public void PluginMenuFromTheScriptFolderRunsTheLoaderIntoTheMainWindow()
        {
            string file = Write("lot.wat", VelmeLinFile);
            using (var form = new Form1())
            {
                // LoadPluginMenu's loop, over the Script folder the build puts beside Ixranix.exe
                // (the test host's own startup folder has none).
                string script = Path.Combine(Path.GetDirectoryName(new Uri(typeof(Form1).Assembly.CodeBase).LocalPath), "Script");
                // Each library goes through the window's own item builder. The texts are sorted
                // ordinally before comparing, so the order of GetFiles does not matter.
                var items = Directory.GetFiles(script, "*.dll").Select(f => (ToolStripMenuItem)Priv.Call(form, "CreatePluginMenuItem", f)).ToList();
                Assert.Equal(new[] { "CSV로더", "SMIC WAT測試文件", "TALLEVIK WAT Data Extractor", "VelmeLin", "测试日志文件(*.log)" }, items.Select(i => i.Text).OrderBy(t => t, StringComparer.Ordinal));
                ToolStripMenuItem item = items.Single(i => i.Text == "VelmeLin");
                Assert.Equal("Load Tallevik new format WAT files to CALRERA", item.ToolTipText);
                // Tag holds the plug-in's index into the window's parallel lists PluginFilters,
                // KnownTypes and ObjectCache.
                int index = (int)item.Tag;
                Assert.Equal("TALLEVIK WAT|*.wat|TXT|*.txt", Priv.Get<List<string>>(form, "PluginFilters")[index]);
                // OnPluginMenuClick gives each plug-in's filter to the file dialog, which accepts it.
                using (var dialog = new OpenFileDialog())
                    foreach (string filter in Priv.Get<List<string>>(form, "PluginFilters"))
                        dialog.Filter = filter;

                // What OnPluginMenuClick does once its file dialog returns the file.
                typeof(Form1).GetField("selectedPluginIndex", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(form, index);
                // The file list is set on the cached loader instance at that index, which is the
                // object the worker runs.
                Priv.Get<List<Type>>(form, "KnownTypes")[index].GetProperty("FileNameList").SetValue(Priv.Get<List<object>>(form, "ObjectCache")[index], new List<string> { file });
                // done is set by a handler attached before RunWorkerAsync, and it stays attached
                // for the second run below.
                var worker = Priv.Get<BackgroundWorker>(form, "DllUpdateWorker");
                bool done = false;
                worker.RunWorkerCompleted += (s, e) => done = true;
                worker.RunWorkerAsync();
                // A plug-in clicked while the run is busy starts nothing: no file dialog opens (any
                // that does is closed), and the running plug-in stays selected.
                using (var closer = new Timer { Interval = 300 })
                {
                    // Closes every visible form. This window was never shown, so it is not Visible
                    // and is spared.
                    closer.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToList().ForEach(f => f.Close());
                    closer.Start();
                    // The sender is another plug-in's item, clicked while the worker is busy.
                    Priv.Call(form, "OnPluginMenuClick", items.First(i => i != item), EventArgs.Empty);
                }
                Assert.Equal(index, Priv.Get<int>(form, "selectedPluginIndex"));
                // RunWorkerCompleted is posted back to this thread, so messages are pumped until
                // it arrives or 20 seconds pass.
                for (DateTime end = DateTime.Now.AddSeconds(20); !done && DateTime.Now < end;)
                    Application.DoEvents();

                Assert.True(done);
                Assert.Equal(new[] { "VT", "ID" }, Form1.DataStore.TestInfoTables.Tables["SPEC1"].AsEnumerable().Select(t => (string)t["TEST_NAM"]));
                // 0.5 is W01's VT and 1.75 is W02's ID in VelmeLinFile.
                Assert.Equal(new object[] { 0.5f, 1.75f }, new[] { Form1.DataStore.ResultDataTables.Tables["SPEC1"].Rows[0]["T0"], Form1.DataStore.ResultDataTables.Tables["SPEC1"].Rows[1]["T1"] });
                // The lot table reaches the lot grid; the extraction-completed step then shows the
                // engine's licence refusal.
                Assert.Same(Form1.DataStore.LotInfoTable, Priv.Get<DataGridView>(form, "LotGrid").DataSource);
                Assert.Equal("LV1", Form1.DataStore.LotInfoTable.Rows[0]["LOT_ID"]);
                // The status shows the engine's error message as it stands after the load.
                Assert.Equal(Form1.DataStore.ErrorMsg, Priv.Get<ToolStripStatusLabel>(form, "statusLabel").Text);

                // A file whose header names no spec stops the loader on its first "WAF" line: the
                // status says why, and the tables of the earlier load stay off the lot grid.
                Priv.Get<DataGridView>(form, "LotGrid").DataSource = null;
                // The Process line is the one that carries PCM Spec, so dropping it also drops the
                // process.
                Priv.Get<List<Type>>(form, "KnownTypes")[index].GetProperty("FileNameList").SetValue(Priv.Get<List<object>>(form, "ObjectCache")[index],
                    new List<string> { Write("nospec.wat", VelmeLinFile.Where(l => !l.Contains("PCM Spec")).ToArray()) });
                // The flag is cleared before the same worker runs again.
                done = false;
                worker.RunWorkerAsync();
                for (DateTime end = DateTime.Now.AddSeconds(20); !done && DateTime.Now < end;)
                    Application.DoEvents();

                Assert.True(done);
                // The grid was cleared before the run and is not bound again after the failed
                // load.
                Assert.Null(Priv.Get<DataGridView>(form, "LotGrid").DataSource);
                Assert.StartsWith("Object reference not set", Priv.Get<ToolStripStatusLabel>(form, "statusLabel").Text);
            }
        }
    }
}
