using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Ixranix.Tests
{
    /// <summary>
    /// The windows that lay themselves out from their .resx open as their callers open them, and
    /// every control they declare ends up with a size, inside its parent, with its text.
    /// </summary>
    public class WindowResourceTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "winres-" + Guid.NewGuid().ToString("N"));
        private readonly List<Exception> uiErrors = new List<Exception>();

        public WindowResourceTests()
        {
            Directory.CreateDirectory(dir);
            Application.ThreadException += RecordUiError;
        }

        public void Dispose()
        {
            Application.ThreadException -= RecordUiError;
            Directory.Delete(dir, true);
        }

        private void RecordUiError(object sender, ThreadExceptionEventArgs e)
        {
            uiErrors.Add(e.Exception);
        }

        /// <summary>Shows the window, lets it load and paint, and returns its controls by field name.</summary>
        private Dictionary<string, Control> Open(Form window)
        {
            window.Show();
            Application.DoEvents();
            return window.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .Where(f => typeof(Control).IsAssignableFrom(f.FieldType))
                .Select(f => new { f.Name, Control = (Control)f.GetValue(window) })
                .Where(c => c.Control != null && c.Control.Parent != null)   // the context menus have no parent
                .ToDictionary(c => c.Name, c => c.Control);
        }

        private static void AssertLaidOut(Form window, Dictionary<string, Control> controls)
        {
            foreach (KeyValuePair<string, Control> c in controls)
            {
                Rectangle bounds = c.Value.Bounds;
                Assert.True(bounds.Width > 0 && bounds.Height > 0, c.Key + " has no size");
                Assert.True(c.Value.Parent.ClientRectangle.Contains(bounds),
                    c.Key + " " + bounds + " lies outside its parent " + c.Value.Parent.ClientRectangle);
                Assert.True(c.Value.Visible, c.Key + " is hidden");
            }
            Assert.Equal(controls.Count, controls.Values.Count(c => window.Contains(c)));
        }

        [Fact]
        public void PreferencesOpensFromTheApplicationSettings()
        {
            var config = new LocalConfig(Path.Combine(dir, "config.json"));

            using (var window = new PreferencesWin(config))
            {
                Dictionary<string, Control> c = Open(window);

                AssertLaidOut(window, c);
                Assert.Equal(new Size(560, 437), window.ClientSize);
                Assert.Equal("Preferences", window.Text);
                Assert.Equal(new[] { "License:", "Standalone", "Floating", "Wafer map", "Report", "OK", "Cancel" },
                    new[] { "label_license", "radioButton_soloLic", "radioButton_floatingLic", "groupBox_map", "groupBox_report", "buttonOkay", "buttonCancel" }.Select(n => c[n].Text));
                Assert.Equal(new object[] { "TEST_NUM", "TEST_NAME", "TEST_INDEX" }, ((ComboBox)c["combo_extractionTestkey"]).Items.Cast<object>());
                Assert.Equal(new object[] { "English", "简体中文", "繁體中文" }, ((ComboBox)c["cmbox_Language"]).Items.Cast<object>());
                // Load has copied the settings in: English for the empty language, the test key
                // and the chip id type by name.
                Assert.Equal(new[] { "English", config.ExtractionSetting.TestKey.ToString(), config.ExtractionSetting.ChipIdType.ToString() }, new[] { "cmbox_Language", "combo_extractionTestkey", "combo_extractionChipIDtype" }.Select(n => c[n].Text));
                Assert.Empty(uiErrors);
                window.Close();
            }
        }

        [Fact]
        public void CsvImportOpensOnThePreviewTable()
        {
            string file = Path.Combine(dir, "preview.csv");
            File.WriteAllLines(file, new[] { "LOT,WAFER,X,Y,Vdd", "L1,1,3,4,1.5", "L1,1,3,5,1.625", "L1,2,4,4,1.375" });
            DataTable preview = new CsvDataLoader(file).Read25RowsFromCsv();
            var config = new CsvDataConfig();
            // CsvDataConfig marks row 0 and column 0 with icons from Properties.Resources, which are
            // null while Properties/Resources.resx holds no images, and the grid draws them in its
            // headers; blank bitmaps stand in for them.
            foreach (int row in config.RowIdxIconNameDict.Keys.ToList())
                config.RowIdxIconNameDict[row] = new Bitmap(25, 25);
            foreach (int column in config.ColIdxIconNameDict.Keys.ToList())
                config.ColIdxIconNameDict[column] = new Bitmap(25, 25);

            using (var window = new GeneralCsvLoaderFrm(preview, config))
            {
                Dictionary<string, Control> c = Open(window);

                AssertLaidOut(window, c);
                Assert.Equal("CSV import", window.Text);
                Assert.Equal(new[] { "Header row:", "Test time column:", "OK", "Cancel" },
                    new[] { "headerRowLabel", "testTimeColumnLabel", "okButton", "cancelButton" }.Select(n => c[n].Text));
                Assert.Equal(DockStyle.Left, c["settingsPanel"].Dock);
                Assert.Equal(DockStyle.Fill, c["gridPanel"].Dock);
                // Load has bound the four preview rows and five columns and refilled the combos.
                Assert.Equal(new object[] { "None", "0", "1", "2", "3" }, ((ComboBox)c["headerRowComboBox"]).Items.Cast<object>());
                Assert.Equal(new object[] { "None", "0", "1", "2", "3", "4" }, ((ComboBox)c["lotIdColumnComboBox"]).Items.Cast<object>());
                Assert.StartsWith("Rendering ", ((StatusStrip)c["statusStrip"]).Items[0].Text);
                Assert.Empty(uiErrors);
                window.Close();
            }
        }
    }
}
