/*
 * Finds extraction plug-ins as DLLs in the Script folder beside the executable, adds one menu item
 * for each, and runs the chosen plug-in on a background worker. Loading creates one instance per
 * assembly and binds its ProgressChanged, ExtractionComplete and ReportError events to this form's
 * public handlers by reflection. It also records the plug-in's type, Load method and instance in
 * parallel lists, indexed by the menu item's Tag. A menu click passes the chosen files to the
 * instance, and then the worker calls Load. The plug-in reports progress through the worker and
 * delivers its DataSets into the static DataStore, whose lot table is bound to the grid once the
 * worker ends.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
namespace Ixranix
{
    public partial class Form1 : Form
    {
        private static string CurrentVersion;

        public static LocalConfig AppConfig = null;

        public static int PartInfoColumnCnt = 17;

        /// <summary>
        /// Shared holder for the extracted tables. ExtractComplete_Function writes into it and
        /// DllExtractComplete reads from it, so it must be assigned before any plug-in raises
        /// ExtractionComplete, because both handlers dereference it without a null check.
        /// </summary>
        public static Datalet DataStore;

        public static bool SplitExcelMap = false;

        private static string[] ProductNames = new string[3]
        {
             "Max",
             "Max",
             "Max"
        };

        private static string[] ProductEditions = new string[3]
        {
             "MaxCol(0-15):0,MaxRow(16-31):0;MinCol(16-31):0,MinCol(0-15):0;Zero:True;",
             "BKC:1,2:SUM,R;",
             "BKC:1,2:SUM,R;"
        };

        private static string[] NullMarkers = new string[3]
        {
             "E3:F9;",
             "E3:F9;",
             "E3:F9;"
        };

        public static int OriginLocation = 0;

        private DateTime RunStartTime;

        public static bool CancelNextFile = false;

        public static bool ExtractStatus = false;

        public static int CurrentRawTableIndex = 0;

        public static bool SetupWindowStatus = false;

        public static string CurrentReport = "";

        public static string CurrentGroupValue = "";

        public static string CurrentSeperateValue = "";

        public static bool TestSelectWindowStatus = false;

        public static bool FilterWinFirstRun = true;

        public static string NewDistributionGroupName = "新建...";

        public static string BinReportType = "";
        public static string BinReportFormat = "";
        public static bool BinReportWinStatus = false;

        public static bool TextSumWinStatus = false;
        public static string TextSumMirCfg = "";

        private ToolStripStatusLabel statusLabel;

        private ToolStripProgressBar progressBar;

        private DataGridView LotGrid;

        private BackgroundWorker DllUpdateWorker;

        private ToolStripSeparator MenuSeparator;

        private OpenFileDialog InputFileDialog;

        /// <summary>
        /// Written by OnPluginMenuClick on the UI thread and read by RunSelectedPlugin on the
        /// worker thread. The IsBusy check in the click handler keeps it from changing while a run
        /// is in progress.
        /// </summary>
        private int selectedPluginIndex;

        /// <summary>
        /// KnownTypes, MethodList and ObjectCache grow together in CreatePluginMenuItem, so
        /// position n in each describes the same plug-in, and n is stored in that plug-in's menu
        /// item Tag.
        /// </summary>
        private List<System.Type> KnownTypes;

        private List<System.Reflection.MethodInfo> MethodList;

        private List<object> ObjectCache;

        /// <summary>
        /// Holds each plug-in's FileExtFilter string, which OnPluginMenuClick assigns unchanged to
        /// the OpenFileDialog Filter, so it must use the dialog's "description|pattern" format.
        /// </summary>
        private List<string> PluginFilters;
        /// <summary>
        /// Uses the exclamation icon, whereas ReportError_Function, which plug-ins reach through
        /// their ReportError event, uses the Hand icon.
        /// </summary>
        private void ShowWarning(string c)
        {
            MessageBox.Show(c, "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        /// <summary>
        /// Passes on whatever string DataStore.DeInstall returns, and it needs DataStore to be
        /// non-null.
        /// </summary>
        private string Uninstall()
        {
            return DataStore.DeInstall();
        }

        /// <summary>
        /// Runs on the background worker. The plug-in's Load method is invoked with no arguments, so
        /// any Load that takes parameters fails here. The index must already be set by
        /// OnPluginMenuClick.
        /// </summary>
        private void RunSelectedPlugin(object c, DoWorkEventArgs d)
        {
            if (this.MethodList[this.selectedPluginIndex] != null && this.ObjectCache[this.selectedPluginIndex] != null)
                this.MethodList[this.selectedPluginIndex].Invoke(this.ObjectCache[this.selectedPluginIndex], new object[0]);
        }

        /// <summary>
        /// The grid and follow-up steps run only when the plug-in finished and the lot table has
        /// rows; an error, an empty or a missing table leaves just the status text changed.
        /// </summary>
        public void DllExtractComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            // Load is called through MethodInfo.Invoke, which wraps an exception thrown by the
            // plug-in in a TargetInvocationException, so the inner exception carries the plug-in's
            // own message when there is one.
            this.statusLabel.Text = e.Error == null ? "Extract Lot complete!" : (e.Error.InnerException ?? e.Error).Message;
            this.progressBar.Visible = false;
            // Lets the new status text and the hidden progress bar repaint before the grid binding
            // and the dialog take over the UI thread.
            Application.DoEvents();
            if (e.Error != null)
                return;
            if (DataStore.LotInfoTable != null && DataStore.LotInfoTable.Rows.Count > 0)
            {
                this.LotGrid.DataSource = DataStore.LotInfoTable;
                this.OKDialog(true);
                // Passes freshly built completion arguments with no result, no error and no
                // cancellation, so that handler sees a successful run.
                this.OnExtractionCompleted(null, new RunWorkerCompletedEventArgs(null, null, cancelled: false));
            }
        }

        public void DllUpdateProgressStatus(object sender, ProgressChangedEventArgs e)
        {
            // Example: a report of 40 shows "40 % is processed.....!" and moves the bar to 40.
            this.statusLabel.Text = e.ProgressPercentage + " % is processed.....!";
            this.progressBar.Value = e.ProgressPercentage;
        }

        public void ReportProgress_Function(int i)
        {
            // Only values above 100 are capped. For example, a plug-in that reports 130 has 100
            // passed to the worker. BackgroundWorker.ReportProgress also needs
            // WorkerReportsProgress to be enabled, otherwise it throws.
            if (i > 100)
                i = 100;
            this.DllUpdateWorker.ReportProgress(i);
        }

        /// <summary>
        /// Bound by name to each plug-in's ExtractionComplete event. Only tables whose name matches
        /// one of the six cases are kept; others are ignored. A null set leaves the matching
        /// DataStore entries as they were.
        /// </summary>
        public void ExtractComplete_Function(DataSet InfoTableSet, DataSet TestSpecSet, DataSet RawDataSet)
        {
            if (InfoTableSet != null)
            {
                // Tables are kept by reference, not copied. If one set holds both "LOTINFO" and
                // "LotInfoTable", the one later in Tables order is the one that remains.
                foreach (DataTable Table in InfoTableSet.Tables)
                {
                    // The string switch is case-sensitive, so a table named "LotInfo" or "lotinfo"
                    // matches no case.
                    switch (Table.TableName)
                    {
                        case "LotInfoTable": case "LOTINFO":
                            DataStore.LotInfoTable = Table;
                            break;
                        case "WaferInfoTable": case "WAFERINFO":
                            DataStore.WaferInfoTable = Table;
                            break;
                        case "SiteInfoTable": case "SITEINFO":
                            DataStore.SiteInfoTable = Table;
                            break;
                        case "PartCountTable": case "PARTCOUNT":
                            DataStore.PartCountTable = Table;
                            break;
                        case "BinInfoTable": case "BININFO":
                            DataStore.BinInfoTable = Table;
                            break;
                        case "TestCountTable": case "TESTCOUNT":
                            DataStore.TestCountTable = Table;
                            break;
                    }
                }
            }
            if (TestSpecSet != null)
            {
                // The whole set replaces the previous one, with no merging of tables.
                DataStore.TestInfoTables = TestSpecSet;
            }
            if (RawDataSet != null)
            {
                DataStore.ResultDataTables = RawDataSet;
            }
        }

        public void ReportError_Function(string msg)
        {
            MessageBox.Show(msg, "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        private void LoadPluginMenu()
        {
            // Example: with the executable in C:\App, every *.dll directly inside C:\App/Script/
            // is tried, and subfolders are not searched.
            string text = Application.StartupPath + "/Script/";
            if (Directory.Exists(text))
            {
                string[] files = Directory.GetFiles(text, "*.dll");
                if (files.Length != 0)
                {
                    string[] array = files;
                    // Menu order and the Tag index both follow the order GetFiles returns. An
                    // exception thrown while loading one file leaves this loop, so the files after
                    // it get no menu item.
                    foreach (string c in array)
                    {
                        ToolStripMenuItem item = this.CreatePluginMenuItem(c);
                        if (item != null)
                            this.MenuSeparator.GetCurrentParent().Items.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Loads one assembly and expects a public type named
        /// "Dalderen.&lt;AssemblyName&gt;" with a parameterless constructor, the events
        /// ProgressChanged, ExtractionComplete and ReportError, and the properties Title, Desc and
        /// FileExtFilter. If any of these is absent, a reflection call throws instead of returning null.
        /// </summary>
        private ToolStripMenuItem CreatePluginMenuItem(string c)
        {
            ToolStripMenuItem toolStripMenuItem = null;
            if (File.Exists(c))
            {
                System.Reflection.Assembly assembly = System.Reflection.Assembly.LoadFile(c);
                string text = "Dalderen." + assembly.GetName().Name;
                System.Type type = assembly.GetType(text);
                object obj = Activator.CreateInstance(type);
                if (obj != null)
                {
                    this.WireEventHandler(type, obj, "ProgressChanged", "ReportProgress_Function");
                    this.WireEventHandler(type, obj, "ExtractionComplete", "ExtractComplete_Function");
                    this.WireEventHandler(type, obj, "ReportError", "ReportError_Function");
                    string text2 = type.GetProperty("Title").GetValue(obj, null).ToString();
                    string text3 = type.GetProperty("Desc").GetValue(obj, null).ToString();
                    string text4 = type.GetProperty("FileExtFilter").GetValue(obj, null).ToString();
                    // The filter is added before Load is checked, so a plug-in without Load still
                    // gets a filter entry. PluginFilters can then drift from MethodList indexes,
                    // while the menu Tag indexes both.
                    this.PluginFilters.Add(text4);
                    // GetMethod by name alone throws AmbiguousMatchException when the type has
                    // more than one public Load overload.
                    System.Reflection.MethodInfo method = type.GetMethod("Load");
                    if (method != null)
                    {
                        toolStripMenuItem = new ToolStripMenuItem();
                        toolStripMenuItem.Name = "RunExplorer" + text2;
                        toolStripMenuItem.Text = text2;
                        toolStripMenuItem.ToolTipText = text3;
                        // The count is read before the three lists grow, so it equals the index
                        // the new entries will take. For example, the third accepted plug-in gets
                        // Tag 2.
                        toolStripMenuItem.Tag = this.MethodList.Count;
                        this.KnownTypes.Add(type);
                        this.MethodList.Add(method);
                        this.ObjectCache.Add(obj);
                        toolStripMenuItem.Click += new EventHandler(this.OnPluginMenuClick);
                    }
                    else
                    {
                        this.statusLabel.Text = "Script " + Path.GetFileNameWithoutExtension(c) + " has no Run() method to initiate!";
                    }
                }
                else
                {
                    this.statusLabel.Text = "Cannot create script instance : " + type.ToString();
                }
            }
            return toolStripMenuItem;
        }

        private void WireEventHandler(System.Type c, object d, string e, string f)
        {
            // GetEvent returns null for a missing public event, and the next line then throws.
            EventInfo @event = c.GetEvent(e);
            System.Type eventHandlerType = @event.EventHandlerType;
            // GetMethod(string) finds only public methods, so each handler named by the caller
            // must stay public on Form1.
            System.Reflection.MethodInfo method = typeof(Form1).GetMethod(f);
            // CreateDelegate throws ArgumentException when the form method's signature does not
            // fit the plug-in's event delegate type. For example, ProgressChanged must take a
            // single int to match ReportProgress_Function.
            Delegate delegate2 = Delegate.CreateDelegate(eventHandlerType, this, method);
            System.Reflection.MethodInfo addMethod = @event.GetAddMethod();
            object[] parameters = new object[1] { delegate2 };
            // With a null instance nothing is attached, but the event and method lookups above
            // have already run.
            if (d != null)
                addMethod.Invoke(d, parameters);
        }

        /// <summary>
        /// The chosen files are handed to the plug-in through its FileNameList property as a
        /// List&lt;string&gt;, then Load starts on the worker. Cancelling the dialog or choosing no
        /// files starts nothing, and so does a click while a plug-in is still running.
        /// </summary>
        private void OnPluginMenuClick(object c, EventArgs d)
        {
            if (this.DllUpdateWorker.IsBusy)
                return;
            // The Tag boxes the index assigned in CreatePluginMenuItem, so the unboxing cast to
            // int matches it.
            this.selectedPluginIndex = (int)((ToolStripMenuItem)c).Tag;
            List<string> list = new List<string>();
            this.InputFileDialog.Filter = this.PluginFilters[selectedPluginIndex];
            if (this.InputFileDialog.ShowDialog() == DialogResult.OK)
            {
                string[] fileNames = this.InputFileDialog.FileNames;
                foreach (string item in fileNames)
                {
                    list.Add(item);
                }
                // Lets the closed dialog's area repaint before the worker starts.
                Application.DoEvents();
                if (list.Count > 0)
                {
                    // The plug-in must expose a public, writable FileNameList whose type accepts a
                    // List<string>, otherwise SetValue throws here on the UI thread.
                    PropertyInfo property = this.KnownTypes[this.selectedPluginIndex].GetProperty("FileNameList");
                    property.SetValue(this.ObjectCache[this.selectedPluginIndex], list, null);
                    this.progressBar.Value = 0;
                    this.progressBar.Visible = true;
                    this.RunStartTime = DateTime.Now;
                    // Raises DoWork on a thread-pool thread, and per RunSelectedPlugin's notes
                    // that is where Load runs, so the plug-in's ProgressChanged and
                    // ExtractionComplete events fire from that thread.
                    this.DllUpdateWorker.RunWorkerAsync();
                }
            }
        }
    }
}
