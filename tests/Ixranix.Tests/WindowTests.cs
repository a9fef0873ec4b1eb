using System;
using System.Collections.Generic;
using System.Data;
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
            File.AppendAllText("/tmp/wh/ticks.log", ticks + " " + steps.Count + " " + string.Join(",", Application.OpenForms.Cast<Form>().Select(f => f.GetType().Name + ":" + f.Visible + ":" + f.Modal + (f.GetType().Name == "MessageBoxForm" ? Field<string>(f, "msgbox_text") : ""))) + " " + string.Join("|", uiErrors.Select(x => x.Message)) + "\n");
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
            Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && steps.Peek().Key(f));
            if (form == null) return;
            Action<Form> act = steps.Dequeue().Value;
            ticks = 0;
            // Run outside the tick: Mono delivers no further ticks while one is handled, and the
            // step may open the next dialog.
            form.BeginInvoke((Action)(() =>
            {
                try { act(form); }
                catch (Exception x) { uiErrors.Add(x); form.Close(); }
            }));
        }

        /// <summary>After the handler returned: every queued window came and was answered without error.</summary>
        private void AssertAnswered()
        {
            Assert.Empty(uiErrors);
            Assert.Empty(steps);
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
        /// The state extraction leaves (Form1.OnExtractionCompleted, Form1.2.cs:485): the engine's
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

        /// <summary>Test information in the layout Form1 reads by name (Form1.12.cs:426): index, number, name, text, kind, scales, limits, units, formats.</summary>
        private static DataTable TestInfo(params object[][] rows) =>
            Table("PROG1", "TEST_INDEX TEST_NUM :TEST_NAME :TEST_TXT :TEST_TYPE RES_SCAL LLM_SCAL HLM_SCAL LO_LIMIT HI_LIMIT :UNITS :C_RESFMT :C_LLMFMT", typeof(uint), rows);

        [Fact]
        public void FilterFromTheDataMenuStopsUnderMonoWhereItHidesTheFirstTest()
        {
            // DataFilterWin reads the raw rows' lot, wafer, part, head, site and bins by these
            // names (DataFilterWin.cs:165) and a test's values from "TEST_" + its number; the
            // engine's result table names its columns otherwise (Datalet.21.cs:17).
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
                // As the start reads it (Form1.InitializeAppConfig, Form1.18.cs:189).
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
                var worker = Field<System.ComponentModel.BackgroundWorker>(form, "ProgressWorker");
                while (worker.IsBusy) Application.DoEvents();
                Application.DoEvents();

                AssertAnswered();
                Assert.Equal(new[] { "None", "0", "1", "2", "3", "4" }, rows);
                // The loader read the one test after the marked columns, three parts of it.
                Assert.Equal(new[] { "Vdd" }, Form1.DataStore.TestInfoTables.Tables[0].AsEnumerable().Select(r => r["TNAME"]));
                Assert.Equal(3, Form1.DataStore.ResultDataTables.Tables[0].Rows.Count);
                // Its lot table is named "MasterKey" (GeneralCsvLoader.cs:826), not the "LotInfo"
                // the handler routes to the engine (Form1.14.cs:195): no lot table, so the import
                // ends here (Form1.14.cs:25) and never reaches the extraction's licence check.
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
