using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json;
using Xunit;
using Timer = System.Windows.Forms.Timer;

namespace Ixranix.Tests
{
    /// <summary>
    /// The windows the main window opens, each from the menu item, toolbar button or handler the
    /// program wires to it. Their modal dialogs are answered from a timer started before the click.
    /// Windows that need extracted data get, where their code reads them, tables in the shape that
    /// code reads: the engine's own tables name their columns otherwise (see each test).
    /// </summary>
    public class WindowTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "windows-" + Guid.NewGuid().ToString("N"));
        private readonly List<Exception> uiErrors = new List<Exception>();
        private readonly Queue<KeyValuePair<Func<Form, bool>, Action<Form>>> steps = new Queue<KeyValuePair<Func<Form, bool>, Action<Form>>>();
        private readonly Timer timer = new Timer { Interval = 50 };
        private int ticks;

        public WindowTests()
        {
            Directory.CreateDirectory(dir);
            Application.ThreadException += RecordUiError;
            timer.Tick += AnswerNext;
        }

        public void Dispose()
        {
            timer.Dispose();
            Application.ThreadException -= RecordUiError;
            Directory.Delete(dir, true);
            Form1.ExtractStatus = false;
        }

        private void RecordUiError(object sender, ThreadExceptionEventArgs e) => uiErrors.Add(e.Exception);

        /// <summary>Queues what to do in the next window of type T that opens.</summary>
        private WindowTests On<T>(Action<T> act) where T : Form
        {
            steps.Enqueue(new KeyValuePair<Func<Form, bool>, Action<Form>>(f => f is T, f => act((T)f)));
            timer.Start();
            return this;
        }

        /// <summary>Queues reading the text of the next message box, then closing it.</summary>
        private WindowTests OnMessage(Action<string> read)
        {
            steps.Enqueue(new KeyValuePair<Func<Form, bool>, Action<Form>>(f => f.GetType().Name == "MessageBoxForm",
                f => { read(Field<string>(f, "msgbox_text")); f.Close(); }));
            timer.Start();
            return this;
        }

        /// <summary>Queues choosing a file in the program's file dialog (Mono's dialog form), or cancelling it.</summary>
        private WindowTests OnFileDialog(FileDialog dialog, string file)
        {
            // Mono's dialog starts in ~/Desktop, which need not exist.
            dialog.InitialDirectory = dir;
            steps.Enqueue(new KeyValuePair<Func<Form, bool>, Action<Form>>(f => f == Field<Form>(dialog, "form"), f =>
            {
                if (file == null) { Field<Button>(dialog, "cancelButton").PerformClick(); return; }
                Field<ComboBox>(dialog, "fileNameComboBox").Text = file;
                Field<Button>(dialog, "openSaveButton").PerformClick();
            }));
            timer.Start();
            return this;
        }

        private void AnswerNext(object sender, EventArgs e)
        {
            if (steps.Count == 0) { timer.Stop(); return; }
            if (++ticks > 400)
            {
                // Nothing the test waits for came: close what is open so that no dialog hangs.
                timer.Stop();
                uiErrors.Add(new TimeoutException(steps.Count + " windows never opened"));
                steps.Clear();
                foreach (Form open in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                    open.Close();
                return;
            }
            // Only the topmost window: a step for a window under a dialog waits until the dialog
            // has closed, since Mono drops a close that comes while another modal window is open.
            Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
            if (form == null || !steps.Peek().Key(form)) return;
            Action<Form> act = steps.Dequeue().Value;
            ticks = 0;
            // Run outside the tick: Mono delivers no further ticks while one is handled, and the
            // step may open the next dialog.
            form.BeginInvoke((Action)(() =>
            {
                try { Application.DoEvents(); act(form); }
                catch (Exception x) { uiErrors.Add(x); form.Close(); }
            }));
        }

        /// <summary>After the handler returned: every queued window came and was answered without error.</summary>
        private void AssertAnswered()
        {
            Assert.Empty(uiErrors);
            Assert.Empty(steps);
        }

        /// <summary>Lets the UI run until the condition holds (at most ten seconds).</summary>
        private static void WaitFor(Func<bool> done)
        {
            for (DateTime end = DateTime.Now.AddSeconds(10); !done() && DateTime.Now < end; Thread.Sleep(10))
                Application.DoEvents();
        }

        private static void Click(object owner, string control)
        {
            object item = Engine.Get(owner, control);
            if (item is ToolStripItem tool) tool.PerformClick(); else ((Button)item).PerformClick();
        }

        private static T Field<T>(object owner, string name) => (T)Engine.Get(owner, name);

        private static DataTable Table(string name, string columns, Type type, params object[][] rows)
        {
            var table = new DataTable(name);
            foreach (string column in columns.Split(' '))
                table.Columns.Add(column, column.StartsWith(":") ? typeof(string) : type);
            foreach (DataColumn column in table.Columns)
                column.ColumnName = column.ColumnName.TrimStart(':');
            foreach (object[] row in rows)
                table.Rows.Add(row);
            return table;
        }

        /// <summary>
        /// The state extraction leaves (Form1.OnExtractionCompleted, Form1.TabSwitching.cs:485): the engine's
        /// result and test tables, working copies of the first, its name in the result combo, and
        /// the data tabs attached.
        /// </summary>
        private static void Extracted(Form1 form, DataTable raw, DataTable tests)
        {
            Form1.DataStore.ResultDataTables = new DataSet();
            Form1.DataStore.ResultDataTables.Tables.Add(raw.Copy());
            Form1.DataStore.TestInfoTables = new DataSet();
            Form1.DataStore.TestInfoTables.Tables.Add(tests.Copy());
            Form1.CurrentRawTableIndex = 0;
            Form1.CurrentRawdataTable = raw;
            Form1.CurrentTestInfoTable = tests;
            Form1.SelectedTestsForChart = tests.Copy();
            Form1.ExtractStatus = Form1.FilterWinFirstRun = true;
            Engine.Call(form, "FillTableComboBox", Field<ToolStripComboBox>(form, "reportIndexCombo"), Form1.DataStore.ResultDataTables);
            Engine.Call(form, "SetViewMode", true);
        }

        /// <summary>Test information in the layout Form1 reads by name (Form1.MenuItemClicks.cs:426): index, number, name, text, kind, scales, limits, units, formats.</summary>
        private static DataTable TestInfo(params object[][] rows) =>
            Table("PROG1", "TEST_INDEX TEST_NUM :TEST_NAME :TEST_TXT :TEST_TYPE RES_SCAL LLM_SCAL HLM_SCAL LO_LIMIT HI_LIMIT :UNITS :C_RESFMT :C_LLMFMT", typeof(uint), rows);

        [Fact]
        public void FilterFromTheDataMenuStopsUnderMonoWhereItHidesTheFirstTest()
        {
            // DataFilterWin reads the raw rows' lot, wafer, part, head, site and bins by these
            // names (DataFilterWin.cs:165) and a test's values from "TEST_" + its number; the
            // engine's result table names its columns otherwise (Datalet.StreamReading.cs:17).
            DataTable raw = Table("PROG1", ":LotID :WaferId PartId Headnum SiteNum Hbin Sbin XCoord YCoord :PartFlag TestTime TEST_100 TEST_200", typeof(int),
                new object[] { "L1", "W01", 1, 1, 1, 1, 1, 3, 4, "P", 10, 1, 10 },
                new object[] { "L1", "W01", 2, 1, 2, 1, 1, 3, 5, "P", 10, 2, 12 },
                new object[] { "L1", "W01", 3, 1, 1, 2, 20, 4, 4, "F", 10, 1, 25 });
            DataTable tests = TestInfo(new object[] { 0, 100, "VDD" }, new object[] { 1, 200, "IDD" });
            using (var form = new Form1())
            {
                Extracted(form, raw, tests);

                // Shown lists the sites and bins, then marks every test unselected by hiding its
                // row (DataFilterWin.cs:748 -> :214). Mono refuses to hide the row at the grid's
                // currency position even with no current cell, which the code clears for .NET.
                var e = Assert.Throws<InvalidOperationException>(() => Click(form, "filterApplyMenuItem"));
                Assert.Equal("Row associated with the currency manager's position cannot be made invisible.", e.Message);
                Assert.Equal(new object[] { 1, 2 }, Field<ListBox>(form.dfwin, "FilterListBoxObjectA").Items.Cast<object>());
                Assert.Equal(new object[] { 1, 20 }, Field<ListBox>(form.dfwin, "FilterListBoxObjectF").Items.Cast<object>());
                Assert.Equal(raw.Columns.Cast<DataColumn>().Skip(2).Take(11).Select(c => c.ColumnName),
                    ((DataTable)Field<ComboBox>(form.dfwin, "FltrCompValCombo").DataSource).AsEnumerable().Select(r => r[0]));
                form.dfwin.Hide();
            }
        }

        [Fact]
        public void TestSelectionOpensForManyTestsAndStopsAtItsPlaceholderSeparator()
        {
            // TestSelectWindow names a test "<S498><S6><S506><S6><S526>" from hidden column names
            // and a hidden separator (TestSelectWindow.cs:85); its Select parses the text before
            // the first '-' as the test id (:218).
            DataTable tests = Table("PROG1", "S498 :S506 :S526 C3 C4 C5 C6 C7 C8 C9 C10 C11 C12", typeof(int),
                new object[] { 0, "100", "VDD" }, new object[] { 1, "200", "IDD" });
            DataTable raw = Table("PROG1", "PartId SiteNum", typeof(int), new object[] { 1, 1 });
            using (var form = new Form1())
            {
                Extracted(form, raw, tests);
                Engine.Set(form, "SocketTimeoutMs", 1);
                string[] chosen = null, offered = null;
                On<TestSelectWindow>(w =>
                {
                    // In filter mode the chart selection starts on the chosen side.
                    ListBox selected = Field<ListBox>(w, "_listFilter");
                    chosen = selected.Items.Cast<string>().ToArray();
                    selected.SetSelected(0, true);
                    Click(w, "_btnDel");
                    offered = Field<ListBox>(w, "_listSelect").Items.Cast<string>().ToArray();
                    Click(w, "_btnFiltered");   // wired to Btn_Click_Select
                });

                Click(form, "filterApplyMenuItem");

                Assert.Equal(new[] { "0S6100S6VDD", "1S6200S6IDD" }, chosen);
                Assert.Equal(new[] { "0S6100S6VDD" }, offered);
                Assert.IsType<FormatException>(Assert.Single(uiErrors));
                // Nothing was applied: the tests stay, the raw grid is bound again.
                Assert.False(form.tswin.TestSelectWindowApplyStatus);
                Assert.Equal(2, Form1.CurrentTestInfoTable.Rows.Count);
                Assert.Same(raw, Field<DataGridView>(form, "rawDataGrid").DataSource);
            }
        }

        [Fact]
        public void DataManagerSavesAnOperationAndRunsItOnTheResultTable()
        {
            // DataManagerWin lists the tests by these names (DataManagerWin.cs:708) and reads a
            // test's values from "TEST_" + its data id.
            DataTable tests = Table("PROG1", "RTS_TestNumber :RTS_TestName RDS_DataID", typeof(int), new object[] { 100, "VDD", 7 }, new object[] { 200, "IDD", 8 });
            DataTable raw = Table("PROG1", "PartId :TEST_7 :TEST_8 :STDF_LotId", typeof(int), new object[] { 1, "1.5", "10", "" }, new object[] { 2, "1.25", "12", "" });
            string file = Path.Combine(dir, "config.json");
            using (var form = new Form1())
            {
                Form1.AppConfig = new LocalConfig(file);
                Extracted(form, raw, tests);
                On<DataManagerWin>(w =>
                {
                    Field<ComboBox>(w, "cb_TargetFieldName").SelectedItem = "STDF_LotId";
                    Assert.Equal(new[] { "100<>VDD<>7", "200<>IDD<>8" }, Field<ListBox>(w, "lb_parameters").Items.Cast<string>());
                    Field<ListBox>(w, "lb_parameters").SelectedIndex = 0;
                    Click(w, "btn_addF");
                    Assert.Equal("1.5", Field<TextBox>(w, "tb_Vhalue").Text);
                    // The cut preview: from 1 for 2 gives ".5"; a cut past the value's end gives
                    // nothing, and the input keeps that cut.
                    Field<CheckBox>(w, "cb_RDictSelectChar").Checked = true;
                    Field<TextBox>(w, "tb_RDicStartChar").Text = "1";
                    Field<TextBox>(w, "tb_RDicEndChar").Text = "2";
                    Assert.Equal(".5", Field<TextBox>(w, "tb_DMResult").Text);
                    Field<TextBox>(w, "tb_RDicEndChar").Text = "9";
                    Assert.Equal("", Field<TextBox>(w, "tb_DMResult").Text);
                    // Padding ticked with no length yet leaves the preview unpadded.
                    Field<CheckBox>(w, "cb_padding_enable").Checked = true;
                    Field<CheckBox>(w, "cb_RDictASCII").Checked = true;
                    Field<CheckBox>(w, "cb_RDictASCII").Checked = false;
                    Assert.Equal("", Field<TextBox>(w, "tb_DMResult").Text);
                    Field<CheckBox>(w, "cb_padding_enable").Checked = false;
                    Click(w, "btn_addInput");
                    // The split preview on a value: an index of a lone minus sign is no number yet;
                    // 1 takes the second part, -1 none.
                    Field<TextBox>(w, "tb_Vhalue").Text = "1.5";
                    Field<TextBox>(w, "tb_RDicSplit").Text = "\\.";
                    Field<TextBox>(w, "tb_RDicSplitIndex").Text = "-";
                    Assert.Equal(Color.Red, Field<TextBox>(w, "tb_RDicSplitIndex").BackColor);
                    Field<TextBox>(w, "tb_RDicSplitIndex").Text = "1";
                    Assert.Equal("5", Field<TextBox>(w, "tb_DMResult").Text);
                    Field<TextBox>(w, "tb_RDicSplitIndex").Text = "-1";
                    Assert.Equal("", Field<TextBox>(w, "tb_DMResult").Text);
                    Field<CheckBox>(w, "cb_RDictSplitEnable").Checked = true;
                    Field<CheckBox>(w, "cb_RDictASCII").Checked = true;
                    Assert.Equal("", Field<TextBox>(w, "tb_DMResult").Text);
                    Field<TextBox>(w, "tb_RDicSplitIndex").Text = Field<TextBox>(w, "tb_RDicSplit").Text = Field<TextBox>(w, "tb_Vhalue").Text = "";
                    Click(w, "btn_submitdataManager");
                    DataGridView operations = Field<DataGridView>(w, "dataGridView1");
                    Assert.Equal("PROG1<>STDF_LotId", operations.Rows[0].Cells[1].Value);
                    operations.Rows[0].Cells[0].Value = true;
                    Click(w, "button4");
                });

                Click(form, "filterEditMenuItem");

                AssertAnswered();
                // Saved to config.json under program and key name, then run on the result table,
                // where the cut that does not fit keeps each value whole.
                LocalConfig read = JsonConvert.DeserializeObject<LocalConfig>(File.ReadAllText(file));
                Assert.Equal("TEST_7 1 9", string.Join(" ", read.DataProcessManager["PROG1<>STDF_LotId"].InputItems.Select(i => $"{i.SourceField} {i.SubStrStart} {i.SubStrLength}")));
                Assert.Equal(new[] { "1.5", "1.25" }, Form1.CurrentRawdataTable.AsEnumerable().Select(r => r["STDF_LotId"]));
                Assert.Same(Form1.CurrentRawdataTable, Field<DataGridView>(form, "rawDataGrid").DataSource);
                Assert.Equal(2, Field<TabControl>(form, "MainTabs").SelectedIndex);
            }
        }

        [Fact]
        public void DataManagerRunListsEachFilesOwnWafersAndKeepsAValueItCannotSplit()
        {
            var config = new LocalConfig(Path.Combine(dir, "config.json"));
            config.DataProcessManager["K"] = new DataOperation { TargetField = "X_White", InputItems = { new InputItem { SourceField = "TEST_7" } } };
            config.DataProcessManager["L"] = new DataOperation { TargetField = "Name", InputItems = { new InputItem { SourceField = "Name", ApplySplit = true, Splitter = "\\.", SplitIndex = -1 } } };
            DataTable raw = Table("PROG1", "TEST_7 X_White DataFileId :STDF_WaferId STDF_WaferId_Idx :Name", typeof(int));
            raw.Columns["TEST_7"].DataType = typeof(float);
            raw.Columns["X_White"].DataType = typeof(short);
            raw.Rows.Add(1f, null, 0, "A", null, "a.b");
            raw.Rows.Add(2f, null, 1, "B", null, "c.d");
            using (var form = new Form1())
            {
                Extracted(form, raw, Table("PROG1", "RDS_DataID", typeof(int)));
                Form1.DataStore.WaferInfoTable = Table("wafers", "RDS_DataID DataFileId :UserFile_Name :STDF_WaferId PartTested YieldParts CurrentYield FailParts FailYield", typeof(int));
                Form1.DataStore.LotInfoTable = Table("lots", ":UserFile_Name", typeof(int), new object[] { "f0" }, new object[] { "f1" });
                Form1.DataStore.PartCountTable = Table("parts", "DataFileId PartTested YieldParts CurrentYield FailParts FailYield", typeof(int), new object[] { 0, 4, 3, 75, 1, 25 }, new object[] { 1, 2, 2, 100, 0, 0 });

                using (var window = new DataManagerWin(config))
                    Engine.Call(window, "ExecuteDataOperations", new List<string> { "K", "L" });

                Assert.Equal(new[] { "0 0 f0 A 4", "1 1 f1 B 2" }, Form1.DataStore.WaferInfoTable.AsEnumerable().Select(r => $"{r["RDS_DataID"]} {r["DataFileId"]} {r["UserFile_Name"]} {r["STDF_WaferId"]} {r["PartTested"]}"));
                Assert.Equal(new object[] { 0, 1 }, Form1.CurrentRawdataTable.AsEnumerable().Select(r => r["STDF_WaferId_Idx"]));
                Assert.Equal(new[] { "a.b", "c.d" }, Form1.CurrentRawdataTable.AsEnumerable().Select(r => r["Name"]));
            }
        }

        [Fact]
        public void MirEditorOpensOnTheLotRowAndRefusesAWrongTesterId()
        {
            // The MIR editor reads the lot row by these names (MirEditor.cs:47-94, the handler
            // "PathFileName" at Form1.ParetoCharts.cs:68); the engine's lot table is named from the hidden
            // string table (Datalet.TestResultSchemas.cs:99), so the handler stops there on it.
            string stdf = Engine.WriteLot();
            DataTable lots = Table("lots", ":PathFileName :PATH :LOT_ID :USER_TXT :PRE_FAC ST_TIME :PRI_IN :SUB_IN :WAF_POST :OPE_DESC :TST_TMP_DAT1 :TST_TEMP :LOT_TYP1 "
                + ":OPERATOR_NM :FINISH_DY :TESTTYPE :FLAT_TYPE :PART_TYP :NODE_NAME :AUX_FILE :HAND_MODEL :OPE_FREQ :JOB_REV :PACKAGE_TYPE :FAMILY_ID :STAT_NUM :PART_NUM "
                + ":CARD_ID :JOB_NAM :ENG_REMARK :REM_TYP4 :PROBE_COUNT :EXT_FIELD1 :EXT_FIELD2 :EXT_FIELD3 :EXT_FIELD4 :EXT_FIELD5 :EXT_FIELD6 :EXT_FIELD7 :EXT_FIELD8 "
                + ":EXT_FIELD9 FINISH_DT :NOTE", typeof(DateTime));
            lots.Columns.Add("SITE_NUM", typeof(int));
            DataRow lot = lots.Rows.Add(stdf, stdf, Engine.Lot, "PARTX");
            lot["ST_TIME"] = Engine.Start;
            lot["FINISH_DT"] = Engine.Start.AddMinutes(2);
            lot["TESTTYPE"] = Engine.Job;
            lot["SITE_NUM"] = 0;
            lot["TST_TMP_DAT1"] = "7";
            try
            {
                using (var form = new Form1())
                {
                    Form1.DataStore.LotInfoTable = lots;
                    Form1.DataStore.ResultDataTables = new DataSet();
                    Form1.ExtractStatus = true;
                    Field<DataGridView>(form, "LotGrid").DataSource = lots;
                    Engine.Call(form, "SetLotControlsEnabled", true);
                    string device = null;
                    Color wrong = Color.Empty;
                    On<MirEditor>(w =>
                    {
                        device = Field<TextBox>(w, "DevicenametextBox").Text;
                        // The tester id goes into an STDF U*2: 70000 does not fit, nothing is saved.
                        Field<TextBox>(w, "TesterIDtextBox").Text = "70000";
                        Click(w, "saveButton");
                        wrong = Field<TextBox>(w, "TesterIDtextBox").BackColor;
                        Assert.Equal("7", lot["TST_TMP_DAT1"]);
                        // Corrected, the row takes it and the save dialog asks for the new file.
                        Field<TextBox>(w, "TesterIDtextBox").Text = "65535";
                        OnFileDialog(Field<SaveFileDialog>(w, "SToreMIRTOSTDF"), null).On<MirEditor>(e => Click(e, "closeButton"));
                        Click(w, "saveButton");
                    });

                    Click(form, "aboutToolButton");

                    AssertAnswered();
                    Assert.Equal("PARTX", device);
                    Assert.Equal(Color.Red, wrong);
                    Assert.Equal("65535", lot["TST_TMP_DAT1"]);
                }
            }
            finally
            {
                File.Delete(stdf);
            }
        }

        /// <summary>The engine's tables from the engine test's STDF file, the first result table extracted.</summary>
        private static void ExtractedFromStdf(Form1 form)
        {
            string stdf = Engine.WriteLot("W01", "W02");
            Datalet d = Engine.Prepare(stdf);
            Engine.Parse(d, 0);
            File.Delete(stdf);
            Form1.DataStore = d;
            Extracted(form, d.ResultDataTables.Tables[0].Copy(), d.TestInfoTables.Tables[0].Copy());
        }

        [Fact]
        public void SetupChoosesTheCapabilityGroupsAndStartsTheSeparation()
        {
            using (var form = new Form1())
            {
                ExtractedFromStdf(form);
                var worker = Field<BackgroundWorker>(typeof(Form1), "reportWorker");
                object[] offered = null;
                On<SetupWindow>(w =>
                {
                    offered = Field<ComboBox>(w, "comboSeperate").Items.Cast<object>().ToArray();
                    Field<ComboBox>(w, "comboSeperate").Text = "";
                    Field<ComboBox>(w, "comboGroup").Text = "";
                    Click(w, "buttonOK");
                });
                Click(form, "restoreMenuItem");
                WaitFor(() => !worker.IsBusy);

                AssertAnswered();
                // The lists offer the summary columns, named from the hidden string table.
                Assert.Equal(new object[] { "", "S790", "S658", "S1448", "S638", "S940", "S1488", "S10316" }, offered);
                Assert.True(Form1.SetupWindowStatus);
                Assert.Equal(new[] { "", "" }, new[] { Form1.DataStore.GroupColumn, Form1.DataStore.SubGroupColumn });
                // With no group the separation (job E1) takes the tests of the included kinds by
                // "TEST_TYP" and builds one capability table for the whole result table, which the
                // completion handler shows. Each test's row is then read in another layout
                // ("ItemID1", "ITEMID", "LL", "UL"; Datalet.MultiSiteCapability.cs:27),
                // so every row fails with the engine's own warning and the table stays empty.
                var table = (DataTable)Field<DataGridView>(form, "GridResults").DataSource;
                Assert.Equal("File_Name", table.Columns[0].ColumnName);
                Assert.Empty(table.Rows);
                Assert.Equal(table.TableName, Field<ToolStripStatusLabel>(form, "statusLabel").Text);
                Assert.Equal("Processing data failed!", Form1.DataStore.ErrorMsg);
                Assert.Empty(uiErrors);
            }
        }

        [Fact]
        public void TextSummaryAndBinReportDialogsSetWhatTheirHandlersRead()
        {
            using (var form = new Form1())
            {
                ExtractedFromStdf(form);
                object[] configs = null;
                On<TextSumWin>(w => { configs = Field<ComboBox>(w, "cbParams").Items.Cast<object>().ToArray(); Click(w, "button1"); });

                // The handler goes on to the lots and reads each by "lot_index" (Form1.ParetoCharts.cs:156),
                // which the engine's lot table, named from the hidden string table, lacks.
                var e = Assert.Throws<ArgumentException>(() => Click(form, "summaryMenuItem"));

                AssertAnswered();
                Assert.Contains("'lot_index'", e.Message);
                // The configuration list comes from a file whose name is hidden (TextSumWin.cs:53):
                // only the blank choice.
                Assert.Equal(new object[] { "" }, configs);
                Assert.True(Form1.TextSumWinStatus);
                Assert.Equal("", Form1.TextSumMirCfg);

                object[] types = null;
                On<BinReportWin>(w =>
                {
                    types = Field<ComboBox>(w, "comboType").Items.Cast<object>().ToArray();
                    Field<ComboBox>(w, "comboFormat").Text = "Daily";
                    Field<ComboBox>(w, "comboType").SelectedIndex = 1;
                    Click(w, "buttonOK");
                });

                Click(form, "reportSetupMenuItem");

                AssertAnswered();
                Assert.Equal(new object[] { "SWBIN", "HWBIN" }, types);
                Assert.Equal(new object[] { true, "Daily", "HWBIN" }, new object[] { Form1.BinReportWinStatus, Form1.BinReportFormat, Form1.BinReportType });
            }
        }

        [Fact]
        public void LotPropertiesAndManualInkerWriteBackIntoTheTables()
        {
            // The handler flags the lot's "FileSample" column (Form1.MenuItemClicks.cs:42); the inker finds
            // dies by wafer, X and Y and sets both bins by these names (ManualInker.cs:47).
            DataTable lots = Table("lots", ":LOT_ID :FileSample", typeof(string), new object[] { Engine.Lot, "N" });
            DataTable raw = Table("PROG1", "WAFER_ID X_COORD Y_COORD HARD_BIN SOFT_BIN", typeof(int),
                new object[] { 1, 3, 4, 1, 1 }, new object[] { 1, 3, 5, 1, 1 }, new object[] { 2, 3, 4, 1, 1 });
            using (var form = new Form1())
            {
                Extracted(form, raw, TestInfo());
                Form1.DataStore.LotInfoTable = lots;
                Field<DataGridView>(form, "LotGrid").DataSource = lots;
                Engine.Call(form, "SetLotControlsEnabled", true);
                string[] properties = null;
                On<LotPropertiesWin>(w =>
                {
                    DataGridView grid = Field<DataGridView>(w, "propertyGrid");
                    properties = grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value + "=" + r.Cells[1].Value).ToArray();
                    grid.Rows[0].Cells[1].Value = "LOT43";
                    Click(w, "buttonOK");
                });

                Click(form, "helpAboutMenuItem");

                AssertAnswered();
                Assert.Equal(new[] { "LOT_ID=" + Engine.Lot, "FileSample=Y" }, properties);
                Assert.Equal(new object[] { "LOT43", "Y" }, lots.Rows[0].ItemArray);

                string inked = null;
                On<ManualInker>(w =>
                {
                    Assert.Equal(new object[] { 1, 2 }, Field<ComboBox>(w, "comboWafer").Items.Cast<object>());
                    Field<NumericUpDown>(w, "numericBin").Value = 7;
                    Field<TextBox>(w, "textDies").Text = "3,4\r\n3,6";
                    Click(w, "buttonOK");
                }).OnMessage(m => inked = m);

                Click(form, "filterClearMenuItem");

                AssertAnswered();
                Assert.Equal("1 dies inked.", inked);
                Assert.Equal(new object[] { 7, 1, 1 }, raw.AsEnumerable().Select(r => r["HARD_BIN"]));
                Assert.Equal(new object[] { 7, 1, 1 }, raw.AsEnumerable().Select(r => r["SOFT_BIN"]));
            }
        }

        [Fact]
        public void XyCoordinateManagerSetsCoordinatesFromTheChosenColumns()
        {
            // Nothing in the program opens this window; shown as a caller would, on
            // tables in the shape it reads: tests by PatternNo/UtilityName/TestNo, their values
            // in "Col" + TestNo, coordinates and wafer rows by Form1's XY column names.
            DataTable tests = Table("PROG1", ":PatternNo :UtilityName :TestNo", typeof(string), new object[] { "1", "XADR", "5" }, new object[] { "2", "YADR", "6" });
            DataTable raw = Table("PROG1", ":Col5 :Col6 XCoord YCoord :wafID lotIndex", typeof(int));
            raw.Columns["XCoord"].DataType = raw.Columns["YCoord"].DataType = typeof(short);
            raw.Rows.Add("12.7", "-3.9", 0, 0, null, 0);
            raw.Rows.Add("1", "2", 0, 0, "B", 1);
            using (var form = new Form1())
            {
                Extracted(form, raw, tests);
                Form1.DataStore.WaferInfoTable = Table("wafers", "rid lotIndex lotIndex1 :wafID goodCount rtestCount tstdCount tstdYield rTestYield", typeof(long));
                Form1.DataStore.LotInfoTable = Table("lots", "lotIndex1", typeof(long), new object[] { 0 }, new object[] { 1 });
                Form1.DataStore.PartCountTable = Table("parts", "lotIndex goodCount rtestCount tstdCount tstdYield rTestYield", typeof(long), new object[] { 0, 3, 1, 4, 75, 25 }, new object[] { 1, 2, 0, 2, 100, 0 });
                using (var window = new XY_CoordinateManange())
                {
                    window.Show();
                    Application.DoEvents();
                    ListBox list = Field<ListBox>(window, "CM_DataShow");
                    Assert.Equal(new[] { "1-XADR-5", "2-YADR-6" }, list.Items.Cast<string>());
                    list.SelectedIndex = 0;
                    Click(window, "button1");
                    list.SelectedIndex = 0;
                    Click(window, "button2");
                    Assert.Equal(new[] { "1-XADR-5", "2-YADR-6" }, new[] { Field<TextBox>(window, "textBox1").Text, Field<TextBox>(window, "textBox2").Text });

                    Click(window, "SetButton");

                    Assert.Empty(uiErrors);
                    Assert.False(window.Visible);
                }
                // Truncated toward zero into the raw and the engine's result rows; one wafer row
                // for each lot, with its own wafer (none for the first) and part counts.
                Assert.Equal(new object[] { (short)12, (short)-3 }, new[] { Form1.CurrentRawdataTable.Rows[0]["XCoord"], Form1.CurrentRawdataTable.Rows[0]["YCoord"] });
                Assert.Equal((short)12, Form1.DataStore.ResultDataTables.Tables[0].Rows[0]["XCoord"]);
                Assert.Equal(new[] { new object[] { 0L, 0L, 0L, DBNull.Value, 3L, 1L, 4L, 75L, 25L }, new object[] { 1L, 1L, 1L, "B", 2L, 0L, 2L, 100L, 0L } },
                    Form1.DataStore.WaferInfoTable.Rows.Cast<DataRow>().Select(r => r.ItemArray));
            }
        }

        [Fact]
        public void PreferencesOkWritesConfigJsonThatTheStartReadsBack()
        {
            string file = Path.Combine(dir, "config.json");
            using (var form = new Form1())
            {
                Form1.AppConfig = new LocalConfig(file);
                On<PreferencesWin>(w =>
                {
                    Assert.True(Field<Control>(w, "checkbox_ParseFTR").Visible);
                    Field<CheckBox>(w, "checkbox_ParseFTR").Checked = true;
                    Field<RadioButton>(w, "radioButton_floatingLic").Checked = true;
                    Field<TextBox>(w, "textbox_licIP").Text = "127.0.0.1";
                    Field<TextBox>(w, "textbox_licPort").Text = "27000";
                    Field<ComboBox>(w, "combo_extractionTestkey").Text = "TEST_NAME";
                    Click(w, "buttonOkay");
                });

                Click(form, "settingsMenuItem");

                AssertAnswered();
                // As the start reads it (Form1.InitializeAppConfig, Form1.Configuration.cs:189).
                LocalConfig read = JsonConvert.DeserializeObject<LocalConfig>(File.ReadAllText(file));
                Assert.True(read.ExtractionSetting.ParseFTR);
                Assert.Equal(new object[] { LicenseTypes.Floating, "127.0.0.1", "27000", TestKeyType.TEST_NAME },
                    new object[] { read.LicenseSetting.LicenseType, read.LicenseSetting.Host, read.LicenseSetting.Port, read.ExtractionSetting.TestKey });
                // The handler hands the parse settings to the engine.
                Assert.True(Form1.DataStore.Flag_FTR);
                Assert.Equal(TestKeyType.TEST_NAME, Form1.DataStore.TK_Type);
            }
        }

        [Fact]
        public void CsvImportOpensFromTheFileMenuOnThePreviewAndItsRolesReachTheLoader()
        {
            string csv = Path.Combine(dir, "parts.csv");
            File.WriteAllLines(csv, new[] { ",,,,100", "LOT,WAFER,X,Y,Vdd", "L1,1,3,4,1.5", "L1,1,3,5,1.625", "L1,2,4,4,1.375" });
            using (var form = new Form1())
            {
                string[] rows = null;
                OnFileDialog(Field<OpenFileDialog>(form, "InputFileDialog"), csv).On<GeneralCsvLoaderFrm>(w =>
                {
                    Application.DoEvents();
                    rows = Field<ComboBox>(w, "headerRowComboBox").Items.Cast<object>().Select(i => i.ToString()).ToArray();
                    DataGridViewCell lot = Field<DataGridView>(w, "dataGridView").Rows[2].Cells[0];
                    Assert.Equal("L1", lot.FormattedValue);
                    Assert.Equal(SystemColors.ControlText, lot.InheritedStyle.ForeColor);
                    // Mark the test number and name rows and the columns before the test column; the
                    // grid draws their headers anew.
                    Field<ComboBox>(w, "testNumberRowComboBox").SelectedItem = "0";
                    Field<ComboBox>(w, "testNameRowComboBox").SelectedItem = "1";
                    string[] roles = { "lotIdColumnComboBox", "waferIdColumnComboBox", "xCoordColumnComboBox", "yCoordColumnComboBox" };
                    for (int c = 0; c < roles.Length; c++)
                        Field<ComboBox>(w, roles[c]).SelectedItem = c.ToString();
                    Application.DoEvents();
                    Click(w, "okButton");
                });

                Click(form, "exportCsvMenuItem");
                var worker = Field<BackgroundWorker>(form, "ProgressWorker");
                while (worker.IsBusy) Application.DoEvents();
                Application.DoEvents();

                AssertAnswered();
                Assert.Equal(new[] { "None", "0", "1", "2", "3", "4" }, rows);
                // The loader read the one test after the marked columns, three parts of it.
                Assert.Equal(new[] { "Vdd" }, Form1.DataStore.TestInfoTables.Tables[0].AsEnumerable().Select(r => r["TNAME"]));
                Assert.Equal(3, Form1.DataStore.ResultDataTables.Tables[0].Rows.Count);
                // Its lot table is named "MasterKey" (GeneralCsvLoader.cs:826), not the "LotInfo"
                // the handler routes to the engine (Form1.CsvLoaderCallbacks.cs:195): no lot table, so the import
                // ends here (Form1.CsvLoaderCallbacks.cs:25) and never reaches the extraction's licence check.
                Assert.Null(Form1.DataStore.LotInfoTable);
                Assert.Equal("Csv Extract Completed", Field<ToolStripStatusLabel>(form, "statusLabel").Text);
            }
        }

        [Fact]
        public void InfoAndOnlineActivationOpenFromToolbarAndHelpMenu()
        {
            using (var form = new Form1())
            {
                On<InfoWindow>(w =>
                {
                    string[] lines = Field<TextBox>(w, "textInfo").Lines;
                    Assert.Equal(new[] { "CALRERA", "Analysis of semiconductor test data (STDF).", "Folder " + Application.StartupPath }, new[] { lines[0], lines[1], lines[3] });
                    Assert.StartsWith("Version ", lines[2]);
                    Click(w, "buttonOK");
                });
                Click(form, "cutToolButton");
                AssertAnswered();

                string refusal = null;
                On<ActivateOnlineWin>(w => { Field<TextBox>(w, "textSerial").Text = "1234-5678"; Click(w, "buttonActivate"); })
                    .OnMessage(m => refusal = m)
                    .On<ActivateOnlineWin>(w => Click(w, "buttonClose"));
                Click(form, "viewLogMenuItem");

                AssertAnswered();
                Assert.StartsWith("Online activation is not available", refusal);
                Assert.True(Form1.DataStore.ErrorFlag);
            }
        }
    }
}
