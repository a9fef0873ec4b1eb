using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Ixranix.Tests
{
    /// <summary>
    /// The main window as the extraction's completion (OnExtractionCompleted) leaves it, behind the
    /// licence check, with the engine's tables from Engine.WriteLot. The completion stops where it
    /// lists the bin codes by the hidden column "BinCode" (Form1.TableExport.cs:28), and the raw-data grid
    /// builder stops on the hidden value-column prefix (Form1.UiLayout.cs:507); what the completion does
    /// after those lines is done here: the chart selection, the grids bound, the view mode.
    /// Dialogs the handlers open are noted in Windows and closed (or answered by Answer).
    /// </summary>
    sealed class LoadedWindow : IDisposable
    {
        private const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        public readonly List<string> Files = new List<string>();
        public readonly List<string> Windows = new List<string>();
        public readonly Datalet D;
        public readonly Form1 Form;
        public Exception WorkerError;
        /// <summary>Exceptions in the windows' own events (their Load), as the program's thread handler gets them.</summary>
        public readonly List<Exception> UiErrors = new List<Exception>();
        /// <summary>The caption of the button to press in the next dialogs, e.g. "Yes" or "OK".</summary>
        public string Answer;
        private readonly Timer closer = new Timer { Interval = 200 };

        public LoadedWindow(params string[] jobs)
        {
            jobs = jobs.Length == 0 ? new[] { Engine.Job } : jobs;
            foreach (string job in jobs)
                Files.Add(Engine.WriteLot("W01", "W02"));
            D = Engine.Prepare(Files.ToArray());
            for (int l = 0; l < jobs.Length; l++)
            {
                D.LotInfoTable.Rows[l][13] = jobs[l];
                Engine.Parse(D, l);
            }
            ((BackgroundWorker)typeof(Form1).GetField("reportWorker", All).GetValue(null)).RunWorkerCompleted += (s, e) => WorkerError = e.Error;
            // The state the licence check leaves when the licence passes.
            Engine.Set(D, "hasError", false);
            Form = new Form1();
            Form.Show();
            Form1.DataStore = D;
            Form1.CurrentRawTableIndex = 0;
            var stop = Assert.Throws<IndexOutOfRangeException>(() => Call("OnExtractionCompleted", Form, new RunWorkerCompletedEventArgs(null, null, false)));
            Assert.Contains("BinCode", stop.Message);
            Form1.SelectedTestsForChart = Form1.CurrentTestInfoTable.Copy();
            Get<DataGridView>("rawDataGrid").AutoGenerateColumns = true;
            Get<DataGridView>("rawDataGrid").DataSource = Form1.CurrentRawdataTable;
            Get<DataGridView>("testInfoGrid").DataSource = Form1.CurrentTestInfoTable;
            Call("SetViewMode", true);
            Application.DoEvents();
            Application.ThreadException += RecordUiError;
            closer.Tick += CloseDialogs;
            closer.Start();
        }

        public T Get<T>(string name) => (T)typeof(Form1).GetField(name, All).GetValue(Form);

        public string Status => Get<ToolStripStatusLabel>("statusLabel").Text;

        public object Call(string name, params object[] args)
        {
            try { return typeof(Form1).GetMethod(name, All).Invoke(Form, args); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        }

        /// <summary>Calls a click handler as its menu item or button does.</summary>
        public void Click(string handler) => Call(handler, Form, EventArgs.Empty);

        /// <summary>Calls a click handler and returns what stops it.</summary>
        public T Stop<T>(string handler) where T : Exception => Assert.Throws<T>(() => Click(handler));

        /// <summary>Shows a main tab as the user does; the tab handler sets up its controls.</summary>
        public void Tab(int index)
        {
            Get<TabControl>("MainTabs").SelectedIndex = index;
            Application.DoEvents();
        }

        /// <summary>Waits for the shared worker that a chart or map job started.</summary>
        public void WaitForWorker()
        {
            var worker = (BackgroundWorker)typeof(Form1).GetField("reportWorker", All).GetValue(null);
            for (int i = 0; i < 600 && worker.IsBusy; i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            Application.DoEvents();
        }

        private void CloseDialogs(object sender, EventArgs e)
        {
            foreach (Form window in Application.OpenForms.Cast<Form>().Where(w => w != Form && w.Visible).ToList())
            {
                // Message boxes keep their text in fields of their own.
                IEnumerable<object> texts = window.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.FieldType == typeof(string)).Select(f => f.GetValue(window));
                Windows.Add(window.GetType().Name + ": " + string.Join(" | ", new object[] { window.Text }.Concat(texts)));
                Button button = Buttons(window).FirstOrDefault(b => b.Text.Replace("&", "") == Answer);
                if (button != null)
                    button.PerformClick();
                else
                    window.Close();
            }
        }

        private static IEnumerable<Button> Buttons(Control parent) => parent.Controls.OfType<Button>().Concat(parent.Controls.Cast<Control>().SelectMany(Buttons));

        private void RecordUiError(object sender, System.Threading.ThreadExceptionEventArgs e) => UiErrors.Add(e.Exception);

        public void Dispose()
        {
            Application.ThreadException -= RecordUiError;
            closer.Stop();
            Form.Dispose();
            Form1.ExtractStatus = false;
            foreach (string file in Files.Where(File.Exists))
                File.Delete(file);
        }
    }
}
