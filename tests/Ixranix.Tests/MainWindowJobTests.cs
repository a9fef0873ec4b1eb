/*
 * Drives Form1 through its menu items, toolbar buttons and handlers, with no extracted data
 * loaded. Each test gets a new shown window, its own temporary folder and a Dialogs helper whose
 * timer, every 200 ms, handles each window a handler opens while that handler's modal loop runs.
 * Dialogs accepts file dialogs with the file chosen for them, notes other windows in Seen as
 * "type: caption" plus the message text, hands a window to OnWindow when that is set, and closes
 * the rest. Tests that change config.xml, the startup folder, ProgramData or the static AppConfig
 * put back what they found in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Ixranix.Tests
{
    /// <summary>
    /// The main window's jobs that need no extracted data, reached through the menu items and
    /// toolbar buttons Form1.Designer.cs wires them to.
    /// </summary>
    public class MainWindowJobTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "mainjobs-" + Guid.NewGuid().ToString("N"));
        private readonly Form1 form;
        private readonly Dialogs dialogs;

        /// <summary>
        /// The window is shown before Dialogs starts, and Dialogs ignores every window already
        /// visible then.
        /// </summary>
        public MainWindowJobTests()
        {
            Directory.CreateDirectory(dir);
            form = new Form1();
            form.Show();
            dialogs = new Dialogs();
        }

        public void Dispose()
        {
            // The timer stops first, so no tick runs against a disposed window.
            dialogs.Dispose();
            form.Dispose();
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Reads a private field of the window by name.
        /// </summary>
        private T Item<T>(string name) => Priv.Get<T>(form, name);

        /// <summary>
        /// Clicks the item as the user would, raising its Click handlers.
        /// </summary>
        private void Click(string item) => Item<ToolStripItem>(item).PerformClick();

        private string Status => Item<ToolStripStatusLabel>("statusLabel").Text;

        /// <summary>
        /// Writes the text (by default "x") and returns the full path.
        /// </summary>
        private string NewFile(string name, string text = "x")
        {
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void ConfigXmlBesideTheProgramSetsTheEngineAndTheFloatingLicence()
        {
            // The test requires this file to be absent, because the program reads it in place of
            // config.xml.
            string json = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\ixranix\\CALRERA\\config.json";
            Assert.False(File.Exists(json), json + " exists: the program reads it instead of config.xml");
            string xml = Application.StartupPath.TrimEnd('\\') + "\\config.xml";
            // The existing config.xml, if any, is kept so the finally block can put it back.
            string kept = File.Exists(xml) ? File.ReadAllText(xml) : null;
            // A local licence server whose port goes into KeyLock, so the engine's licence request
            // reaches it.
            using (var server = new Stubs.LicenceServer())
            {
                File.WriteAllText(xml,
                    "<configuration><Form1>" +
                    "<AutoUpdate>true</AutoUpdate><SoftwareAutoUpdate>false</SoftwareAutoUpdate>" +
                    "<KeyLock ip='127.0.0.1' port='" + server.Port + "'>RUKH-GSF4NT</KeyLock>" +
                    "<WaferMap><SplitWafer checked='true'/></WaferMap>" +
                    "<DataExtract><parse_ptr>false</parse_ptr><parse_ftr>true</parse_ftr><parse_mpr>false</parse_mpr></DataExtract>" +
                    "</Form1></configuration>");
                try
                {
                    using (var started = new Form1())
                    {
                        LocalConfig c = Form1.AppConfig;
                        // The settings read from config.xml carry the config.json path as their
                        // file name.
                        Assert.Equal(json, c.FileName);
                        // The XML AutoUpdate value sets AutoExtract, while SoftwareAutoUpdate sets
                        // AutoUpdate.
                        Assert.True(c.AutoExtract);
                        Assert.False(c.AutoUpdate);
                        // A KeyLock with ip and port attributes gives a floating licence at that
                        // host and port.
                        Assert.Equal(LicenseTypes.Floating, c.LicenseSetting.LicenseType);
                        Assert.Equal(new[] { "127.0.0.1", server.Port.ToString() }, new[] { c.LicenseSetting.Host, c.LicenseSetting.Port });
                        Assert.True(Form1.SplitExcelMap);
                        // The three parse flags follow the DataExtract elements in order: PTR, FTR
                        // and MPR.
                        Assert.Equal(new[] { false, true, false }, new[] { Form1.DataStore.Flag_PTR, Form1.DataStore.Flag_FTR, Form1.DataStore.Flag_MPR });

                        // The engine asked the licence server the settings name, which refused.
                        Assert.True(Form1.DataStore.ErrorFlag);
                        // The message names the server as host:port.
                        Assert.Contains("127.0.0.1:" + server.Port + " refused the licence", Form1.DataStore.ErrorMsg);
                        Assert.Equal(Form1.DataStore.ErrorMsg, Priv.Get<ToolStripStatusLabel>(started, "statusLabel").Text);
                    }
                }
                finally
                {
                    // With no config.xml before the test, the one written here is removed.
                    if (kept == null)
                        File.Delete(xml);
                    else
                        File.WriteAllText(xml, kept);
                }
            }
            // The migrated settings are written only where their folder already exists.
            Assert.False(File.Exists(json));
        }

        [Fact]
        public void FirstStartWithCoordTopLeftInConfigXmlStartsWithATopLeftOrigin()
        {
            string xml = Application.StartupPath.TrimEnd('\\') + "\\config.xml";
            string kept = File.Exists(xml) ? File.ReadAllText(xml) : null;
            // AppConfig is static and shared by every test, so it is saved and restored.
            LocalConfig before = Form1.AppConfig;
            File.WriteAllText(xml,
                "<configuration><Form1><SoftwareAutoUpdate>false</SoftwareAutoUpdate>" +
                "<WaferMap><coord_top_left checked='true'/></WaferMap></Form1></configuration>");
            try
            {
                // A first start has no config yet: the program's start leaves it unset without config.json.
                Form1.AppConfig = null;
                // Constructing the window reads config.xml, and coord_top_left checked gives a
                // top-left origin.
                using (new Form1())
                    Assert.Equal(MapCoordOriginPos.TopLeft, Form1.AppConfig.WaferMapSetting.CoordOrigin);
            }
            finally
            {
                Form1.AppConfig = before;
                if (kept == null)
                    File.Delete(xml);
                else
                    File.WriteAllText(xml, kept);
            }
        }

        [Fact]
        public void PreferencesOkCopiesTheParseOptionsIntoTheEngine()
        {
            // Saving goes into the test folder, where the last assertion checks that the file was
            // written.
            Form1.AppConfig.FileName = Path.Combine(dir, "config.json");
            // The current flags are read first, so that setting their inverse proves the dialog's
            // values reached the engine.
            bool ftr = Form1.DataStore.Flag_FTR, trim = Form1.DataStore.Flag_TrimTName;
            // Runs on the Preferences window, queued by Dialogs after the window opens: it changes
            // the controls, then presses OK.
            dialogs.OnWindow = w =>
            {
                Assert.IsType<PreferencesWin>(w);
                Priv.Get<CheckBox>(w, "checkbox_ParseFTR").Checked = !ftr;
                Priv.Get<CheckBox>(w, "checkbox_namefilter").Checked = !trim;
                Priv.Get<CheckBox>(w, "checkbox_MapToSheets").Checked = true;
                // The combo text "TEST_NAME" becomes TestKeyType.TEST_NAME.
                Priv.Get<ComboBox>(w, "combo_extractionTestkey").Text = "TEST_NAME";
                Priv.Get<Button>(w, "buttonOkay").PerformClick();
            };

            Click("settingsMenuItem");

            Assert.Empty(dialogs.Errors);
            // Only the Preferences window opened, with no message box after OK.
            Assert.Equal(new[] { "PreferencesWin: Preferences" }, dialogs.Seen);
            Assert.Equal(!ftr, Form1.DataStore.Flag_FTR);
            Assert.Equal(!trim, Form1.DataStore.Flag_TrimTName);
            Assert.Equal(TestKeyType.TEST_NAME, Form1.DataStore.TK_Type);
            Assert.True(Form1.SplitExcelMap);
            Assert.True(File.Exists(Form1.AppConfig.FileName));
        }

        [Fact]
        public void PreferencesCancelKeepsTheMapOriginAndOkSavesIt()
        {
            // Any save goes into the test folder.
            Form1.AppConfig.FileName = Path.Combine(dir, "config.json");
            MapCoordOriginPos before = Form1.AppConfig.WaferMapSetting.CoordOrigin;
            // Starting from Auto makes the two outcomes, Auto and BottomLeft, tell apart.
            Form1.AppConfig.WaferMapSetting.CoordOrigin = MapCoordOriginPos.Auto;
            // Cancel has to come first: once OK has saved BottomLeft, a later Cancel could not be
            // told apart from a kept value.
            foreach (string button in new[] { "buttonCancel", "buttonOkay" })
            {
                dialogs.OnWindow = w =>
                {
                    Priv.Get<RadioButton>(w, "radioButton_mapCoordBottomLeft").Checked = true;
                    Priv.Get<Button>(w, button).PerformClick();
                };
                Click("settingsMenuItem");
                Assert.Equal(button == "buttonOkay" ? MapCoordOriginPos.BottomLeft : MapCoordOriginPos.Auto, Form1.AppConfig.WaferMapSetting.CoordOrigin);
            }
            Assert.Empty(dialogs.Errors);
            // The origin is put back for later tests, since AppConfig is shared.
            Form1.AppConfig.WaferMapSetting.CoordOrigin = before;
        }

        [Fact]
        public void ImportingAFileThatIsNoLicenceStopsAtTheExpiryStampAndSaysSo()
        {
            // The install's folder for the imported key, with the copy the import falls back to.
            string folder = Application.StartupPath + "/dataprocess";
            string stamp = Application.StartupPath + "/sysConfig.js";
            // The test needs both paths absent at the start, so that its cleanup removes only what
            // this run made.
            Assert.False(Directory.Exists(folder) || File.Exists(stamp), "a key folder or expiry stamp is in the test host's folder (left by an interrupted run?)");
            // An installed file already in the key folder.
            Directory.CreateDirectory(folder + "/IVpt_exe");
            File.WriteAllText(folder + "/IVpt_exe/IVpt.vpt", "installed");
            try
            {
                // The licence file dialog's OK (OnOpenDataFileClick only shows the dialog).
                Item<OpenFileDialog>("OpenDataFileDialog").FileName = NewFile("not-a-key.lic", "not a key");

                // Calls the dialog's FileOk handler directly with a fresh CancelEventArgs.
                Priv.Call(form, "OpenDataFileDialogFileOk", form, new System.ComponentModel.CancelEventArgs());

                // The file is copied into place; the expiry stamp written next is encrypted with a
                // key that is not in the sources, so the import ends in its catch-all message.
                Assert.Equal("not a key", File.ReadAllText(folder + "/IVpt_exe/IVpt.exe"));
                // One message box shows, with the caption and text given.
                Assert.Equal(new[] { "MessageBoxForm: 系统提示 | 脚本版本异常" }, dialogs.Seen);
                // The import leaves the engine's error flag set.
                Assert.True(Form1.DataStore.ErrorFlag);
            }
            finally
            {
                // Removes the key folder with its contents and the stamp file.
                Directory.Delete(folder, true);
                File.Delete(stamp);
            }
        }

        [Fact]
        public void ActivationCodeAndDeactivationStopWhereTheKeyTextsAreNotInTheSources()
        {
            // Building the host key first makes the program's data folders (placeholder names here).
            string data = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + StringTable.StringTable.Lookup(32916);
            // Three nested folders: the data folder, then one more level, then one below that.
            string[] folders = { data, data + StringTable.StringTable.Lookup(32938), data + StringTable.StringTable.Lookup(32938) + StringTable.StringTable.Lookup(32824) };
            // Only the folders absent now are noted, so cleanup removes just what the click
            // creates.
            string[] made = folders.Where(f => !Directory.Exists(f)).ToArray();
            string status = Status;
            string info = Path.Combine(dir, "info.txt");
            try
            {
                // The code is built from the machine key (padded with a hidden filler), the host key
                // (kept encrypted) and a hidden digit pattern: one of them stops it.
                Exception copy = Record.Exception(() => Click("previewMenuItem"));
                // Either exception type may end the copy step; the message shows the whole
                // exception if neither does.
                Assert.True(copy is ArgumentOutOfRangeException || copy is FormatException, copy?.ToString());
                // The stack trace shows that the exception came from the engine's Datalet class.
                Assert.Contains("Ixranix.Datalet.", copy.StackTrace);
                // The status line is left as it was.
                Assert.Equal(status, Status);

                // Deactivation builds the same code before it reads or deletes any licence file.
                dialogs.Choose(Item<SaveFileDialog>("ExportFileDialog"), info);
                Exception deactivate = Record.Exception(() => Click("gridMenuItem"));
                // Deactivation ends with the same exception type as the copy step.
                Assert.Equal(copy.GetType(), deactivate?.GetType());
                Assert.False(File.Exists(info));
                // No window was shown, so the save dialog never opened.
                Assert.Empty(dialogs.Seen);
            }
            finally
            {
                // Reversed so that inner folders go before their parents, since the non-recursive
                // Delete needs an empty folder.
                foreach (string f in Enumerable.Reverse(made).Where(Directory.Exists))
                    Directory.Delete(f);
            }
        }

        [Fact]
        public void AboutInfoAndOnlineActivationOpenFromTheirItems()
        {
            // Each click opens one modal window that Dialogs notes and closes before the next
            // click runs, so Seen follows the click order.
            Click("selectToolButton");
            Click("cutToolButton");
            Click("viewLogMenuItem");

            Assert.Equal(new[]
            {
                "MessageBoxForm: About CALRERA | CALRERA\r\nAnalysis of semiconductor test data (STDF).\r\nIxranix",
                "InfoWindow: Info",
                "ActivateOnlineWin: Online Activation",
            }, dialogs.Seen);
        }

        [Fact]
        public void TabJumpsSelectTheirTabsOnceTheDataTabsAreAttached()
        {
            var tabs = Item<TabControl>("MainTabs");
            // Four menu items and four toolbar buttons, each jumping to a tab.
            string[] items = { "windowMenuItem", "zoomMenuItem", "propertiesMenuItem", "undoMenuItem", "fitToolButton", "previewToolButton", "chartSplitButton", "selectAllToolButton" };
            // Resets to the first tab, then triggers the item; a split button gets
            // PerformButtonClick so that its button part acts rather than its drop-down.
            Func<string, int> jump = item =>
            {
                tabs.SelectedIndex = 0;
                if (Item<ToolStripItem>(item) is ToolStripSplitButton split)
                    split.PerformButtonClick();
                else
                    Click(item);
                return tabs.SelectedIndex;
            };

            // Before an extraction the window has only the lot tab, and the jumps are disabled.
            Assert.Equal(1, tabs.TabCount);
            Assert.All(items, i => Assert.False(Item<ToolStripItem>(i).Enabled, i));

            // The extraction's completion attaches the ten data tabs and enables the jumps.
            Priv.Call(form, "SetViewMode", true);
            // The menu items go to tabs 5, 8, 9 and 10, and the toolbar buttons repeat the same
            // four.
            Assert.Equal(new[] { 5, 8, 9, 10, 5, 8, 9, 10 }, items.Select(jump));
        }

        [Fact]
        public void ClearTemporaryFilesDeletesOnlyFilesOlderThanADay()
        {
            // The window's private temp folder, which the clear command scans.
            string temp = Item<string>("TempDirectory");
            string old = Path.Combine(temp, "old-" + Guid.NewGuid().ToString("N") + ".png");
            string recent = Path.Combine(temp, "new-" + Guid.NewGuid().ToString("N") + ".png");
            File.WriteAllText(old, "x");
            // Two days old, so past the one-day limit, while the recent file stays under it.
            File.SetLastWriteTime(old, DateTime.Now.AddDays(-2));
            File.WriteAllText(recent, "x");
            try
            {
                Click("filterSaveMenuItem");

                Assert.False(File.Exists(old));
                Assert.True(File.Exists(recent));
                // One message box with the caption and text given.
                Assert.Equal(new[] { "MessageBoxForm: 確認 | 暫存檔清除完成！" }, dialogs.Seen);
            }
            finally
            {
                // File.Delete does not throw on a path with no file, so this cleanup also suits
                // the file already deleted.
                File.Delete(old);
                File.Delete(recent);
            }
        }

        [Fact]
        public void HelpLinksAndFolderItemsAskTheSystemToOpenThemAndHereNothingCan()
        {
            // Each hands a page or folder to Process.Start; Mono finds no program to open it with
            // (and with an empty PATH could not start one), and the handler lets that through.
            string path = Environment.GetEnvironmentVariable("PATH");
            // PATH is set to the empty test folder, so no program can be found to open the target.
            Environment.SetEnvironmentVariable("PATH", dir);
            try
            {
                // Each of the eight items has to throw a Win32Exception with this message out of
                // its click.
                foreach (string item in new[] { "filterCopyMenuItem", "MenuSettings", "selectHelpMenuItem", "treeRefreshMenuItem", "filterMenuItem", "chartSplitMenuItem", "chartSplitOptionMenuItem", "chartHelpMenuItem" })
                    Assert.Contains("Cannot find the specified file", Assert.Throws<Win32Exception>(() => Click(item)).Message);
            }
            finally
            {
                // PATH is restored even when an assertion fails.
                Environment.SetEnvironmentVariable("PATH", path);
            }
            // No window opened before the exception.
            Assert.Empty(dialogs.Seen);
        }

        [Fact]
        public void ConvertersThatAreMissingEndWithTheCodesOwnMessages()
        {
            // STDF to text: the converter can't start, and the finish handler announces the end.
            dialogs.Choose(Item<OpenFileDialog>("InputFileDialog2"), NewFile("a.stdf"));
            Click("GetBinInfoToolStripButton");
            Assert.Equal(new[] { "MessageBoxForm: 提示 | 转换完成." }, dialogs.Seen);
            // The finish handler leaves the status empty.
            Assert.Equal("", Status);

            // CSR to lot info offers *.csv, which the converter step does not take.
            dialogs.Seen.Clear();
            dialogs.Choose(Item<OpenFileDialog>("InputFileDialog2"), NewFile("b.csv"));
            Click("exportMenuItem");
            // Two boxes in order: first the file-type error, then the import-done notice.
            Assert.Equal(new[] { "MessageBoxForm: 错误 | 不支持的文件类型！", "MessageBoxForm: 提示 | Lot信息已导入完成" }, dialogs.Seen);
            Assert.Equal("LOT信息已导入完成.", Status);

            // An ATDF file goes to file\converter\AstTxt.exe, which is missing.
            dialogs.Seen.Clear();
            dialogs.Choose(Item<OpenFileDialog>("InputFileDialog2"), NewFile("c.atdf"));
            Click("findMenuItem");
            Assert.Equal(new[] { "MessageBoxForm: 提示 | Lot信息已导入完成" }, dialogs.Seen);
            // Both converter items are enabled again afterwards.
            Assert.True(Item<ToolStripMenuItem>("exportMenuItem").Enabled && Item<ToolStripMenuItem>("findMenuItem").Enabled);

            // An FDF file opened for loading: starting STDF2TXT.exe throws out of the open handler,
            // and Open stays disabled as for a conversion under way.
            dialogs.Seen.Clear();
            dialogs.Choose(Item<OpenFileDialog>("ImportFileDialog"), NewFile("d.fdf"));
            Click("ImportMenuItem");
            Assert.Empty(dialogs.Seen);
            // The exception is raised inside the accepted file dialog's OK, so Dialogs collects it
            // rather than the click.
            Assert.Contains("STDF2TXT.exe", Assert.IsType<Win32Exception>(Assert.Single(dialogs.Errors)).Message);
            Assert.Equal("使用者選擇FDF格式轉到NDF+.csv格式", Status);
            // Open stays disabled after the exception.
            Assert.False(Item<ToolStripMenuItem>("ImportMenuItem").Enabled);
        }

        [Fact]
        public void ExitEndsTheMessageLoop()
        {
            // The timer fires once the message loop is running and stops itself, so Exit is
            // clicked only once.
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) => { timer.Stop(); Click("exitMenuItem"); };
            timer.Start();

            // Run shows the window and returns when it closes.
            Application.Run(form);

            // The window passed to Run is disposed when it closes.
            Assert.True(form.IsDisposed);
        }

        /// <summary>
        /// Answers the dialogs a handler opens: accepts a file dialog with the file chosen for it,
        /// notes the other windows and message boxes, hands a window to OnWindow if set, and
        /// closes the rest.
        /// </summary>
        private sealed class Dialogs : IDisposable
        {
            private const BindingFlags All = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
            /// <summary>
            /// Polls every 200 ms, from within whatever modal loop is running.
            /// </summary>
            private readonly Timer timer = new Timer { Interval = 200 };
            /// <summary>
            /// Maps each file dialog to the path it should accept; an entry is used once.
            /// </summary>
            private readonly Dictionary<FileDialog, string> files = new Dictionary<FileDialog, string>();
            public readonly List<string> Seen = new List<string>();
            public readonly List<Exception> Errors = new List<Exception>();
            /// <summary>
            /// Windows to skip: those open before this test, and those whose answer is still
            /// queued.
            /// </summary>
            private readonly HashSet<Form> accepted = new HashSet<Form>();
            public Action<Form> OnWindow;

            public Dialogs()
            {
                // A window an earlier test left open (the filter window stays modal when it stops)
                // is not this test's.
                accepted.UnionWith(Application.OpenForms.Cast<Form>().Where(w => w.Visible));
                timer.Tick += Answer;
                timer.Start();
            }

            /// <summary>
            /// The dialog starts in the file's folder, and the file is noted for the next time the
            /// dialog opens.
            /// </summary>
            public void Choose(FileDialog dialog, string file)
            {
                dialog.InitialDirectory = Path.GetDirectoryName(file);
                files[dialog] = file;
            }

            /// <summary>
            /// For each visible window other than Form1 and not yet handled, either accepts it as a
            /// chosen file dialog or notes it and hands it on or closes it.
            /// </summary>
            private void Answer(object sender, EventArgs e)
            {
                foreach (Form w in Application.OpenForms.Cast<Form>().Where(w => w.Visible && !(w is Form1) && !accepted.Contains(w)).ToList())
                {
                    // Finds the chosen dialog whose private form field is this window.
                    FileDialog chosen = files.Keys.FirstOrDefault(d => typeof(FileDialog).GetField("form", All).GetValue(d) == w);
                    if (chosen != null)
                    {
                        string file = files[chosen];
                        // The entry is removed so a second showing of the same dialog is not
                        // answered with it.
                        files.Remove(chosen);
                        // Marked as handled so later ticks skip it until the queued answer has
                        // run.
                        accepted.Add(w);
                        // Accepted after this tick, so that a box the handler shows gets answered too.
                        w.BeginInvoke((Action)(() =>
                        {
                            try
                            {
                                ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", All).GetValue(chosen)).Text = file;
                                // Types the file name, then runs the dialog's open or save button
                                // handler as a press would.
                                typeof(FileDialog).GetMethod("OnClickOpenSaveButton", All).Invoke(chosen, new object[] { null, EventArgs.Empty });
                            }
                            catch (Exception error) { Errors.Add(error is TargetInvocationException inner ? inner.InnerException : error); w.Close(); }
                            accepted.Remove(w);
                        }));
                        continue;
                    }
                    // Message boxes add their text, read from their msgbox_text field.
                    string text = w.GetType().Name == "MessageBoxForm" ? " | " + Priv.Get<string>(w, "msgbox_text") : "";
                    Seen.Add(w.GetType().Name + ": " + w.Text + text);
                    Action<Form> act = OnWindow;
                    // OnWindow gets only windows that are not message boxes; message boxes are
                    // always closed.
                    if (act != null && text == "")
                    {
                        accepted.Add(w);
                        // The action is captured now, so a later change of OnWindow does not alter
                        // the call already queued. Its errors are collected and the window is
                        // closed.
                        w.BeginInvoke((Action)(() => { try { act(w); } catch (Exception error) { Errors.Add(error); w.Close(); } }));
                    }
                    else
                        w.Close();
                }
            }

            /// <summary>
            /// Stops the polling so no tick runs after the test.
            /// </summary>
            public void Dispose()
            {
                timer.Stop();
                timer.Dispose();
            }
        }
    }
}
