using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Ixranix.Tests
{
    /// <summary>
    /// The main window's jobs on extracted data, behind the licence check: each
    /// runs its handler on the window LoadedWindow sets up and checks what it does, or where a
    /// hidden or unknown column name stops it.
    /// </summary>
    public class DataViewJobTests
    {
        [Fact]
        public void ExtractionResultShowsTheLotsAndTheFirstResultTable()
        {
            using (var w = new LoadedWindow())
            {
                // Up to its stop the completion binds the lot list and lists the result tables.
                Assert.True(Form1.ExtractStatus);
                Assert.Same(w.D.LotInfoTable, w.Get<DataGridView>("LotGrid").DataSource);
                Assert.Equal(new[] { Engine.Job }, w.Get<ToolStripComboBox>("reportIndexCombo").Items.Cast<object>().Select(i => i.ToString()));
                Assert.Equal(8, Form1.CurrentRawdataTable.Rows.Count);
                Assert.NotSame(w.D.ResultDataTables.Tables[0], Form1.CurrentRawdataTable);
                // The grid builder names the value columns by stripping the hidden prefix.
                Assert.Throws<FormatException>(() => w.Call("BuildGridColumns", w.Get<DataGridView>("rawDataGrid"), Form1.CurrentRawdataTable));
                // The Pareto tab binds its group choices to the detail column names.
                w.Tab(5);
                Assert.Equal(Form1.GroupColumnsFull.ToArray(), (object[])w.Get<ComboBox>("groupComboBox").DataSource);
            }
        }

        [Fact]
        public void LotListWork()
        {
            using (var w = new LoadedWindow(Engine.Job, Engine.Job))
            {
                var lots = w.Get<DataGridView>("LotGrid");
                Assert.Equal(2, lots.Rows.Count);
                // A click lists the lot's wafers by the lot column "lot_id" (hidden names).
                Assert.Contains("'lot_id'", Assert.Throws<ArgumentException>(() => w.Call("LotGridCellClick", lots, new DataGridViewCellEventArgs(1, 0))).Message);
                // Editing puts the first selected row's column 1 into edit mode.
                lots.ClearSelection();
                lots.Rows[1].Cells[3].Selected = true;
                w.Click("EditLotCellClick");
                Assert.Equal(new[] { 1, 1 }, new[] { lots.CurrentCell.RowIndex, lots.CurrentCell.ColumnIndex });
                lots.EndEdit();
                // Deleting removes the selected lot and numbers the rest from 0.
                lots.ClearSelection();
                lots.Rows[0].Selected = true;
                w.Click("DeleteLotRowsClick");
                Assert.Equal(new object[] { 0 }, w.D.LotInfoTable.AsEnumerable().Select(r => r[0]));
                Assert.Equal(w.Files[1], w.D.LotInfoTable.Rows[0][45]);
                // Properties: the sample flags are set, then the lot properties window opens.
                lots.Rows[0].Selected = true;
                w.Click("ToggleSelectedRowFlags");
                Assert.Contains(w.Windows, t => t.StartsWith("LotPropertiesWin"));
            }
        }

        [Fact]
        public void SwitchingTheResultTableCopiesItsTables()
        {
            using (var w = new LoadedWindow(Engine.Job, "PROG2"))
            {
                var combo = w.Get<ToolStripComboBox>("reportIndexCombo");
                Assert.Equal(2, combo.Items.Count);
                // The new tables are copied in, then the grid builder stops as after extraction.
                Assert.Throws<FormatException>(() => combo.SelectedIndex = 1);
                Assert.Equal(1, Form1.CurrentRawTableIndex);
                Assert.Equal("PROG2", Form1.CurrentRawdataTable.TableName);
                Assert.NotSame(w.D.ResultDataTables.Tables[1], Form1.CurrentRawdataTable);
            }
        }

        [Fact]
        public void RawDataGridTools()
        {
            using (var w = new LoadedWindow())
            {
                w.Tab(2);
                var grid = w.Get<DataGridView>("rawDataGrid");
                // Detail columns: the chip-id and part columns 3, 5-12 show and hide together.
                w.Click("OnRefreshClick");
                bool shown = grid.Columns[5].Visible;
                w.Click("OnRefreshClick");
                Assert.All(new[] { 3, 5, 6, 7, 8, 9, 10, 11, 12 }, c => Assert.Equal(!shown, grid.Columns[c].Visible));
                // Delete removes the selected rows from the grid.
                grid.ClearSelection();
                grid.Rows[0].Selected = grid.Rows[1].Selected = true;
                w.Click("DeleteSelectedRows");
                Assert.Equal(6, grid.Rows.Count);
                // Fail counts are looked up by the hidden test-number column.
                Assert.Contains("'S498'", w.Stop<ArgumentException>("OnTestFailCountClick").Message);
            }
        }

        [Fact]
        public void TestInfoEditsCopyAndDuplicateDies()
        {
            using (var w = new LoadedWindow())
            {
                // Test info: a double click copies the row's columns 8 and 9 to the chart test
                // whose TEST_NUM is the grid row's first cell, the row index 0, which no test has.
                DataTable info0 = Form1.CurrentTestInfoTable;
                info0.Rows[0]["LO_LIMIT"] = 0.4f;
                w.Call("CopyRowInfoToChart", w.Form, new DataGridViewCellEventArgs(1, 0));
                Assert.Equal(new object[] { 0.5f, 5f }, Form1.SelectedTestsForChart.AsEnumerable().Select(r => r["LO_LIMIT"]));
                // Unifying repeated tests gives a later row of a test number the first row's
                // units and limits.
                info0.Rows.Add(2, 100u, "VDD2", "", 'P', null, null, null, 0.1f, 0.2f, "mV");
                w.Click("MergeDuplicateTestInfo");
                Assert.Equal(new object[] { 0.4f, 1.5f, "V" }, new[] { "LO_LIMIT", "HI_LIMIT", "UNITS" }.Select(c => info0.Rows[2][c]));
                info0.Rows.RemoveAt(2);
                // Paste: a clipboard row goes into the test info from the current cell on.
                var info = w.Get<DataGridView>("testInfoGrid");
                info.CurrentCell = info.Rows[0].Cells[2];
                Clipboard.SetText("VCC\t7");
                w.Call("OnPasteKeyDown", info, new KeyEventArgs(Keys.Control | Keys.V));
                Assert.Equal(new object[] { 0, 100u, "VCC", "7", 'P' }, Form1.CurrentTestInfoTable.Rows[0].ItemArray.Take(5));
                // Copy takes the raw-data grid's selection to the clipboard.
                w.Tab(2);
                w.Get<DataGridView>("rawDataGrid").SelectAll();
                w.Click("CopyClick");
                Assert.Contains(Engine.Lot + "\tW01", Clipboard.GetText());
                // Remove duplicate dies: with none, nothing goes and the code says so.
                DataTable result = Form1.DataStore.ResultDataTables.Tables[0];
                int rows = result.Rows.Count;
                w.Click("RemoveDuplicateDies");
                Application.DoEvents();
                Assert.Equal(rows, result.Rows.Count);
                Assert.Contains(w.Windows, t => t.Contains("無重複資料!"));
                // A later row on the same wafer, X and Y replaces the earlier one; the refresh after
                // the removal stops on the hidden value-column prefix (Form1.UiLayout.cs:507), before the
                // count message.
                DataRow first = result.Rows[1], copy = result.NewRow();
                copy.ItemArray = first.ItemArray;
                copy["ID"] = 999u;
                result.Rows.Add(copy);
                Assert.Contains("BuildGridColumns", w.Stop<FormatException>("RemoveDuplicateDies").StackTrace);
                Assert.Equal(rows, result.Rows.Count);
                Assert.Equal(DataRowState.Detached, first.RowState);
                Assert.Same(copy, result.Rows[rows - 1]);
            }
        }

        [Fact]
        public void PasteKeepsTheFirstLinesWidthAndAddsTypedColumnsPastTheLast()
        {
            using (var w = new LoadedWindow())
            {
                var info = w.Get<DataGridView>("testInfoGrid");
                DataTable table = Form1.CurrentTestInfoTable;
                int columns = table.Columns.Count;
                // A later line wider than the first is cut to the first line's width.
                info.CurrentCell = info.Rows[0].Cells[2];
                Clipboard.SetText("VCC\r\nVEE\t9");
                w.Call("OnPasteKeyDown", info, new KeyEventArgs(Keys.Control | Keys.V));
                Assert.Equal(new object[] { "VCC", "VEE" }, table.AsEnumerable().Take(2).Select(r => r[2]));
                // From the last column on, a new column is added, typed by its pasted values.
                info.CurrentCell = info.Rows[0].Cells[columns - 1];
                Clipboard.SetText("True\t1.5");
                w.Call("OnPasteKeyDown", info, new KeyEventArgs(Keys.Control | Keys.V));
                Assert.Equal(typeof(double), table.Columns[columns].DataType);
                Assert.Equal(new object[] { true, 1.5 }, new[] { table.Rows[0][columns - 1], table.Rows[0][columns] });
            }
        }

        [Fact]
        public void DoubleClickOnTheTestInfoHeaderChangesNothing()
        {
            using (var w = new LoadedWindow())
            {
                // A double click on the column header comes with row index -1.
                object[][] before = Form1.SelectedTestsForChart.AsEnumerable().Select(r => r.ItemArray).ToArray();
                w.Call("CopyRowInfoToChart", w.Form, new DataGridViewCellEventArgs(1, -1));
                Assert.Equal(before, Form1.SelectedTestsForChart.AsEnumerable().Select(r => r.ItemArray).ToArray());
            }
        }

        [Fact]
        public void DataManagerAndBinReload()
        {
            using (var w = new LoadedWindow())
            {
                // The data manager opens on the extracted data; its test list reads the tests by
                // "RTS_TestNumber".
                w.Click("OpenDataManager");
                Assert.Contains(w.Windows, t => t.StartsWith("DataManagerWin"));
                Assert.Contains("'RTS_TestNumber'", w.UiErrors.Single().Message);
                // Reloading the bin data asks first, then rebuilds the bin tables by "ProdId".
                w.Answer = "Yes";
                Assert.Contains("'ProdId'", w.Stop<ArgumentException>("OnExportSingleTableClick").Message);
            }
        }

        [Fact]
        public void FilterResetAndTestSelection()
        {
            using (var w = new LoadedWindow())
            {
                // The filter window reads the lots, wafers and sites of the rows by "LotID".
                Assert.Contains("'LotID'", w.Stop<ArgumentException>("OnFilterClick").Message);
                // Reset copies the engine's tables afresh, then rebuilds the grid, which stops as
                // after extraction.
                Form1.CurrentRawdataTable.Rows.RemoveAt(0);
                w.Stop<FormatException>("OnResetSelectionClick");
                Assert.Equal(8, Form1.CurrentRawdataTable.Rows.Count);
                // The post-step of a test choice takes the chart selection from the test info.
                Form1.SelectedTestsForChart.Rows.Clear();
                w.Call("ApplyTestSelection");
                Assert.Equal(2, Form1.SelectedTestsForChart.Rows.Count);
                // The default choice ranks soft bins by "softNewBin"; a test chosen in the detail
                // grid (first cell: test number) joins the chart selection unless already there.
                Assert.Contains("softNewBin", Assert.Throws<IndexOutOfRangeException>(() => w.Call("SelectDefaultTestsForAnalysis")).Message);
                Form1.SelectedTestsForChart.Rows.RemoveAt(1);
                var detail = w.Get<DataGridView>("GridDetail");
                detail.Columns.Add("TEST_NUM", "TEST_NUM");
                detail.Rows.Add(200u);
                detail.Rows.Add(100u);
                detail.Rows[0].Selected = detail.Rows[1].Selected = true;
                w.Click("CopySelectedTests");
                Assert.Equal(new object[] { 100u, 200u }, Form1.SelectedTestsForChart.AsEnumerable().Select(r => r["TEST_NUM"]));
                Assert.Equal("2 Item(s) has been added!", w.Status);
                // Variability grouping: the second list is the first without its choice.
                w.Tab(9);
                var first = w.Get<ComboBox>("firstSeparatorBox");
                first.SelectedIndex = 1;
                w.Click("OnFilterChanged");
                var second = (System.Collections.IEnumerable)w.Get<ComboBox>("secondSeparatorBox").DataSource;
                Assert.Equal(new object[] { "S60134" }.Concat(first.Items.Cast<object>().Where(i => !i.Equals(first.SelectedItem))), second.Cast<object>());
            }
        }
    }
}
