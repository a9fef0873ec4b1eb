/*
 * Each test builds small DataSets or DataTables in memory, writes them with one export class into
 * a temporary folder, then reopens the output with NPOI or reads the CSV lines back. It then
 * checks cell text, cell types, fonts, picture sizes and how tables are split. The constructor
 * creates the folder and Dispose deletes it with its contents. xUnit builds a new instance for
 * each test, so every test starts with its own empty folder. ReadXlsx, Text, Map and Pair are
 * helpers shared by the assertions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Dalderen;
using ExcelExport;
using ExcelExport2;
using Ixranix.ExportUtil;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using NPOI.XWPF.UserModel;
using Spreadsheet.Export;
using Xunit;

namespace Ixranix.Tests
{
    public class ExportTests : IDisposable
    {
        /// <summary>
        /// The GUID in "N" format is 32 hex digits with no dashes, so each instance, and so each
        /// test, gets its own folder.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "export-" + Guid.NewGuid().ToString("N"));

        public ExportTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // Passing true deletes the folder recursively, taking every file the test wrote with
            // it.
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// This method hides the type System.IO.File inside the class, which is why the tests spell
        /// out System.IO.File when they need the type.
        /// </summary>
        private string File(string name) => Path.Combine(folder, name);

        /// <summary>
        /// The workbook is read completely while the stream is open, and the using block then
        /// closes the file so Dispose can delete the folder.
        /// </summary>
        private static XSSFWorkbook ReadXlsx(string path)
        {
            using (var fs = System.IO.File.OpenRead(path))
                return new XSSFWorkbook(fs);
        }

        /// <summary>
        /// The null-conditional operators return null instead of throwing when a row or cell was
        /// never created. ToString gives the cell's text, so a numeric 3 reads as "3".
        /// </summary>
        private static string Text(ISheet sheet, int row, int col) => sheet.GetRow(row)?.GetCell(col)?.ToString();

        /// <summary>
        /// Builds a wafer map with one ushort column per value in the first array (X0, X1, and so
        /// on) and one table row per array. At least one array is needed because rows[0] sets the
        /// column count.
        /// </summary>
        private static DataTable Map(string name, params ushort[][] rows)
        {
            var map = new DataTable(name);
            for (int c = 0; c < rows[0].Length; c++) map.Columns.Add("X" + c, typeof(ushort));
            // Cast<object> boxes each ushort so Rows.Add gets separate values; a ushort[] is not
            // an object[] and would arrive as a single value.
            foreach (ushort[] row in rows) map.Rows.Add(row.Cast<object>().ToArray());
            return map;
        }

        private static Dictionary<string, string> Pair(string key, string value) => new Dictionary<string, string> { [key] = value };

        [Fact]
        public void ExcelExporterWritesEachTableToASheetWithNumbersAsNumbers()
        {
            var ds = new DataSet();
            // The test looks this table up as sheet "Bins_1_2", with the space and the slash each
            // replaced by an underscore.
            DataTable bins = ds.Tables.Add("Bins 1/2");
            bins.Columns.Add("Bin", typeof(int));
            bins.Columns.Add("Yield", typeof(double));
            bins.Columns.Add("Name", typeof(string));
            bins.Rows.Add(1, 98.5, "PASS");
            // DBNull in the double column is expected to become a blank cell, not a zero or an
            // empty string.
            bins.Rows.Add(7, DBNull.Value, "OPEN");
            // A column added without a type holds strings.
            ds.Tables.Add("Lots").Columns.Add("Lot");
            ds.Tables["Lots"].Rows.Add("L1");

            using (var exporter = new ExcelExporter())
                exporter.ExportDataSet(File("data.xlsx"), ds);

            XSSFWorkbook book = ReadXlsx(File("data.xlsx"));
            ISheet sheet = book.GetSheet("Bins_1_2");
            Assert.Equal(new[] { "Bin", "Yield", "Name" }, new[] { Text(sheet, 0, 0), Text(sheet, 0, 1), Text(sheet, 0, 2) });
            Assert.Equal(CellType.Numeric, sheet.GetRow(1).GetCell(0).CellType);
            Assert.Equal(98.5, sheet.GetRow(1).GetCell(1).NumericCellValue);
            Assert.Equal("PASS", Text(sheet, 1, 2));
            Assert.Equal(7, sheet.GetRow(2).GetCell(0).NumericCellValue);
            Assert.Equal(CellType.Blank, sheet.GetRow(2).GetCell(1).CellType);
            Assert.Equal("L1", Text(book.GetSheet("Lots"), 1, 0));
        }

        [Fact]
        public void ExcelExporterWritesFractionalDecimalsAndLargeLongsAsNumbers()
        {
            var ds = new DataSet();
            DataTable t = ds.Tables.Add("Stats");
            t.Columns.Add("Mean", typeof(decimal));
            t.Columns.Add("Count", typeof(long));
            // 3000000000 is larger than int.MaxValue, so the long must reach the cell without
            // narrowing, and 1.5m checks that a decimal keeps its fraction.
            t.Rows.Add(1.5m, 3000000000L);

            using (var exporter = new ExcelExporter())
                exporter.ExportDataSet(File("stats.xlsx"), ds);

            ISheet sheet = ReadXlsx(File("stats.xlsx")).GetSheet("Stats");
            Assert.Equal(1.5, sheet.GetRow(1).GetCell(0).NumericCellValue);
            Assert.Equal(3000000000d, sheet.GetRow(1).GetCell(1).NumericCellValue);
        }

        [Fact]
        public void ExcelExporterStacksTheMachineAndAxisTablesOfTheSameIndexBelowEachTable()
        {
            // Builds one DataSet holding one table per name, with one column named name + "Col"
            // and one row holding name + "1", so every cell shows which table it came from.
            DataSet Set(params string[] names)
            {
                var ds = new DataSet();
                foreach (string name in names)
                {
                    DataTable t = ds.Tables.Add(name);
                    t.Columns.Add(name + "Col");
                    t.Rows.Add(name + "1");
                }
                return ds;
            }

            using (var exporter = new ExcelExporter())
                exporter.ExportDataSetsStacked(File("stacked.xlsx"), Set("A", "B"), Set("M"), Set("X"));

            XSSFWorkbook book = ReadXlsx(File("stacked.xlsx"));
            ISheet a = book.GetSheet("A");
            // Each table: its header, its row, then a blank row before the next one.
            Assert.Equal(new[] { "ACol", "A1", "MCol", "M1", "XCol", "X1" },
                new[] { Text(a, 0, 0), Text(a, 1, 0), Text(a, 3, 0), Text(a, 4, 0), Text(a, 6, 0), Text(a, 7, 0) });
            // LastRowNum is zero-based, so 2 means a row exists at index 2, after B's header and
            // data row. The separator row is expected even though no table follows it.
            Assert.Equal(2, book.GetSheet("B").LastRowNum);
        }

        [Fact]
        public void ReportBuilderWritesTheTitleTheTableAndThePictureScaledToThePageWidth()
        {
            string picture = File("chart.bmp");
            // The bitmap's pixel size, not its content, is what the scaling check depends on.
            using (var bmp = new Bitmap(1152, 800))
                bmp.Save(picture, ImageFormat.Bmp);
            var tables = new DataSet();
            DataTable bins = tables.Tables.Add("Bins");
            bins.Columns.Add("Bin");
            bins.Columns.Add("Count");
            bins.Rows.Add("1", "98");

            using (var report = new ReportBuilder(File("report.docx")))
            {
                report.AddTitle("Lot report");
                report.AddTableSet(tables);
                // Pictures and captions are paired by their position in the two arrays.
                report.AddPictrures(new[] { picture }, new[] { "Bin map" });
                report.Save();
            }

            XWPFDocument doc;
            using (var fs = System.IO.File.OpenRead(File("report.docx")))
                doc = new XWPFDocument(fs);
            List<string> paragraphs = doc.Paragraphs.Select(p => p.Text).ToList();
            Assert.Equal("Lot report", paragraphs[0]);
            // The table's heading paragraph is a fixed prefix followed by the table name.
            Assert.Contains("圖表 Bins", paragraphs);
            Assert.Contains("Bin map", paragraphs);
            // Single throws unless exactly one table exists, so the title and picture must not add
            // tables.
            XWPFTable table = doc.Tables.Single();
            Assert.Equal(new[] { "Bin", "Count", "1", "98" },
                new[] { table.GetRow(0).GetCell(0).GetText(), table.GetRow(0).GetCell(1).GetText(), table.GetRow(1).GetCell(0).GetText(), table.GetRow(1).GetCell(1).GetText() });
            Assert.Single(doc.AllPictures);
            // 1152x800 pixels are scaled to 576 wide, keeping the aspect ratio: 576x400.
            var size = doc.Paragraphs.SelectMany(p => p.Runs).SelectMany(r => r.GetEmbeddedPictures()).Single().GetCTPicture().spPr.xfrm.ext;
            // The extents are in EMU: 5760000 is 576 × 10000 and 4000000 is 400 × 10000.
            Assert.Equal(new long[] { 5760000, 4000000 }, new[] { size.cx, size.cy });
        }

        [Fact]
        public void ReportBuilderDrawsParetoBarsAndSplitsCapabilityTablesEvery24Rows()
        {
            var pareto = new DataSet();
            DataTable p = pareto.Tables.Add("Pareto");
            p.Columns.Add("Bin");
            // The Percent column is a float column, and its value of 45 is what becomes the bar
            // marks.
            p.Columns.Add("Percent", typeof(float));
            p.Rows.Add("7", 45f);
            var capability = new DataSet();
            DataTable c = capability.Tables.Add("Cp");
            c.Columns.Add("Machine");
            // Thirty machine rows are more than one 24-row table holds, which forces a split.
            for (int i = 0; i < 30; i++) c.Rows.Add("M" + i);

            using (var report = new ReportBuilder(File("tables.docx")))
            {
                report.AddParetoTables(pareto);
                report.AddCapabilityTables(capability);
                report.Save();
            }

            XWPFDocument doc;
            using (var fs = System.IO.File.OpenRead(File("tables.docx")))
                doc = new XWPFDocument(fs);
            // One bar mark per 5 percent: 45 gives 9.
            Assert.Equal("|||||||||", doc.Tables[0].GetRow(1).GetCell(2).GetText());
            // 30 rows: a table of 24 and one of 6, each under its own header row.
            Assert.Equal(new[] { 25, 7 }, new[] { doc.Tables[1].Rows.Count, doc.Tables[2].Rows.Count });
            // M24 is the 25th machine and the first data row of the second table, so the split
            // keeps the original row order.
            Assert.Equal("M24", doc.Tables[2].GetRow(1).GetCell(0).GetText());
        }

        [Fact]
        public void SpreadsheetExporterWritesTheLotSummaryAndOneFramedMapSheetPerWafer()
        {
            var summary = new DataTable();
            summary.Columns.Add("Wafer");
            summary.Rows.Add("W01");
            var maps = new DataSet();
            // Each array is one map row with one value per X position, and 65535 is
            // ushort.MaxValue.
            maps.Tables.Add(Map("W01", new ushort[] { 1, 7, 65535 }, new ushort[] { 1, 1, 7 }));
            // Holds one bin-count dictionary per wafer, in the same order as the map tables.
            var binCounts = new List<Dictionary<ushort, int>> { new Dictionary<ushort, int> { [1] = 3, [7] = 2 } };

            using (var exporter = new SpreadsheetExporter())
                exporter.generateWithHeaderTable(File("lot.xlsx"), Pair("LOT", "L1"), summary, new List<Dictionary<string, string>> { Pair("WAFER", "W01") },
                    maps, binCounts, new List<ushort> { 1 }, new short[] { 5, 7, 10, 11 }, false);

            XSSFWorkbook book = ReadXlsx(File("lot.xlsx"));
            ISheet title = book.GetSheet("Title");
            // The lot's key and value go in row 0 at columns 0 and 2, and the summary table's
            // header starts at row 2 with its data below.
            Assert.Equal(new[] { "LOT", "L1", "Wafer", "W01" }, new[] { Text(title, 0, 0), Text(title, 0, 2), Text(title, 2, 0), Text(title, 3, 0) });
            ISheet sheet = book.GetSheet("W01");
            // The wafer's info at the left, the map framed from column 4 under its name.
            Assert.Equal(new[] { "WAFER", "W01", "W01" }, new[] { Text(sheet, 1, 0), Text(sheet, 1, 1), Text(sheet, 0, 4) });
            // The frame counts X from range[0] along the top and Y from range[2] down the side.
            Assert.Equal(new[] { "5", "6", "7", "10", "11" }, new[] { Text(sheet, 1, 5), Text(sheet, 1, 6), Text(sheet, 1, 7), Text(sheet, 2, 4), Text(sheet, 3, 4) });
            // Map row 0, column 0 lands at sheet row 2, column 5, inside the frame whose corner is
            // row 1, column 4.
            Assert.Equal(new double[] { 1, 7, 1, 1, 7 }, new[] { sheet.GetRow(2).GetCell(5), sheet.GetRow(2).GetCell(6), sheet.GetRow(3).GetCell(5), sheet.GetRow(3).GetCell(6), sheet.GetRow(3).GetCell(7) }.Select(x => x.NumericCellValue));
            // 65535 marks a position without a die: the cell stays empty.
            Assert.Equal(CellType.Blank, sheet.GetRow(2).GetCell(7).CellType);
        }

        [Fact]
        public void SpreadsheetExporterPutsAllMapsSideBySideOnOneSheetWhenCombined()
        {
            var maps = new DataSet();
            maps.Tables.Add(Map("W01", new ushort[] { 1, 7, 1 }, new ushort[] { 1, 1, 7 }));
            maps.Tables.Add(Map("W02", new ushort[] { 7, 7, 1 }, new ushort[] { 1, 1, 1 }));
            var infos = new List<Dictionary<string, string>> { Pair("WAFER", "W01"), Pair("WAFER", "W02") };

            using (var exporter = new SpreadsheetExporter())
                exporter.ExportWorkbook(File("maps.xlsx"), infos, maps, new Dictionary<ushort, int> { [1] = 7, [7] = 5 }, new List<ushort> { 1 }, new short[] { 1, 3, 1, 2 }, true);

            XSSFWorkbook book = ReadXlsx(File("maps.xlsx"));
            Assert.Equal(new[] { "Title", "All Data" }, new[] { book.GetSheetName(0), book.GetSheetName(1) });
            ISheet title = book.GetSheet("Title");
            // Each wafer's info block starts three columns after the previous one, so W02's starts
            // at column 3.
            Assert.Equal(new[] { "WAFER", "W01", "WAFER", "W02" }, new[] { Text(title, 0, 0), Text(title, 0, 1), Text(title, 0, 3), Text(title, 0, 4) });
            ISheet sheet = book.GetSheet("All Data");
            // A map of 3 columns takes a frame of 5, then one spacer column: the second starts at 6.
            Assert.Equal(new[] { "Days W01", "Days W02" }, new[] { Text(sheet, 0, 0), Text(sheet, 0, 6) });
            // W01's first map row (1,7,1) and W02's (7,7,1) appear at columns 1 to 2 and 7 to 8,
            // one column after each block's label column.
            Assert.Equal(new[] { "1", "7", "7", "7" }, new[] { Text(sheet, 2, 1), Text(sheet, 2, 2), Text(sheet, 2, 7), Text(sheet, 2, 8) });
        }

        [Fact]
        public void SpreadsheetExporterTakesOnlyUshortBinsInTheMaps()
        {
            var maps = new DataSet();
            DataTable map = maps.Tables.Add("W01");
            // An int column in place of ushort.
            map.Columns.Add("X0", typeof(int));
            map.Rows.Add(1);

            using (var exporter = new SpreadsheetExporter())
                Assert.Throws<InvalidCastException>(() => exporter.ExportWorkbook(File("bad.xlsx"), new List<Dictionary<string, string>>(), maps,
                    new Dictionary<ushort, int>(), new List<ushort>(), new short[] { 1, 1, 1, 1 }, false));
            Assert.False(System.IO.File.Exists(File("bad.xlsx")));
        }

        [Fact]
        public void ExportTablePutsTheLimitsOverTheParameterColumnsFromColumn13()
        {
            var info = new DataTable();
            info.Columns.Add("Parameter");
            info.Columns.Add("Index", typeof(uint));
            info.Columns.Add("Description");
            info.Columns.Add("Minimum", typeof(float));
            info.Columns.Add("Maximum", typeof(float));
            info.Rows.Add("VDD", 3u, "supply", 1.5f, 2.5f);
            var raw = new DataTable("Raw data");
            // Thirteen leading columns put VDD at column 13, where the limit block begins.
            for (int c = 0; c < 13; c++) raw.Columns.Add("C" + c, typeof(int));
            raw.Columns.Add("VDD", typeof(float));
            raw.Rows.Add(Enumerable.Range(0, 13).Cast<object>().Concat(new object[] { 1.75f }).ToArray());

            using (var export = new ExportTable())
            {
                export.ExportDataToExcel(File("limits.xlsx"), info, raw);
                // Passing false writes the same data without the limit block, so the data header
                // sits in row 0.
                export.ExportDataToExcel(File("plain.xlsx"), info, raw, false);
            }

            // The space in "Raw data" becomes an underscore in the sheet name.
            ISheet sheet = ReadXlsx(File("limits.xlsx")).GetSheet("Raw_data");
            Assert.Equal(new[] { "Parameter", "VDD", "3", "1.5", "2.5", "supply" },
                new[] { Text(sheet, 0, 0), Text(sheet, 0, 13), Text(sheet, 1, 13), Text(sheet, 2, 13), Text(sheet, 3, 13), Text(sheet, 4, 13) });
            // Each row's label in column 0 names what the row holds.
            Assert.Equal(new[] { "Index", "Minimum", "Maximum", "Description" }, Enumerable.Range(1, 4).Select(r => Text(sheet, r, 0)));
            // Under the block the data header names only the first 13 columns.
            Assert.Equal(new[] { "C12", "", "1.75" }, new[] { Text(sheet, 5, 12), Text(sheet, 5, 13), Text(sheet, 6, 13) });
            ISheet plain = ReadXlsx(File("plain.xlsx")).GetSheet("Raw_data");
            Assert.Equal(new[] { "C0", "VDD", "1.75" }, new[] { Text(plain, 0, 0), Text(plain, 0, 13), Text(plain, 1, 13) });
        }

        [Fact]
        public void WorkbookExporterComparesTheSecondGroupByKeyAndMarksRatiosBeyond10()
        {
            var data = new DataSet();
            DataTable t = data.Tables.Add("T");
            // Group splits the rows into the two sets being compared, and the int column 群昵称 is
            // the key used to match their rows.
            t.Columns.Add("Group");
            t.Columns.Add("群昵称", typeof(int));
            t.Columns.Add("日期");
            foreach (string name in new[] { "微信号", "微信群名" }) t.Columns.Add(name, typeof(float));
            t.Columns.Add("群ID");
            foreach (string name in new[] { "微信号ID", "微信群ID" }) t.Columns.Add(name, typeof(float));
            // Group B lists keys 2 then 1 while A lists 1, 2 then 3, so rows must be matched by
            // key, not by position. Key 3 has no B row.
            t.Rows.Add("A", 1, "d", 10f, 50f, "g", 120f, 0f);
            t.Rows.Add("A", 2, "d", 10f, 50f, "g", 100f, 0f);
            t.Rows.Add("A", 3, "d", 10f, 50f, "g", 100f, 0f);
            t.Rows.Add("B", 2, "d", 10f, 50f, "g", 101f, 0f);
            t.Rows.Add("B", 1, "d", 10f, 50f, "g", 100f, 0f);

            using (var exporter = new WorkbookExporter())
                exporter.ExportToFile(File("compare.xlsx"), data);

            XSSFWorkbook book = ReadXlsx(File("compare.xlsx"));
            ISheet sheet = book.GetSheet("T");
            // The title joins the two group values and the table name with underscores.
            Assert.Equal("搬运组 A_B_T 详情：", Text(sheet, 0, 0));
            // Difference = A - B of the row with the same key; ratio = difference * 100 / (50 - 10).
            Assert.Equal(new[] { "120", "100", "20", "50" }, new[] { Text(sheet, 3, 5), Text(sheet, 3, 7), Text(sheet, 3, 9), Text(sheet, 3, 10) });
            // For key 2: 100 − 101 = −1, and −1 × 100 / 40 = −2.5.
            Assert.Equal(new[] { "-1", "-2.5" }, new[] { Text(sheet, 4, 9), Text(sheet, 4, 10) });
            // Key 3 has no partner in B, so its B value and difference cells stay empty.
            Assert.Equal(new[] { "", "" }, new[] { Text(sheet, 5, 7), Text(sheet, 5, 9) });
            // Reads the font colour index of the ratio cell in column 10 of the given row.
            short Colour(int row) => book.GetFontAt(sheet.GetRow(row).GetCell(10).CellStyle.FontIndex).Color;
            // Ratio 50 is beyond 10 and gets a different font colour from −2.5, which is not.
            Assert.Equal(new short[] { 10, 8 }, new[] { Colour(3), Colour(4) });
        }

        [Fact]
        public void CalreraRawExportKeepsTheFirstColumnWhenTheTableHasNoOrigIdx()
        {
            var raw = new DataTable("MPR_Result");
            for (int c = 0; c < 13; c++) raw.Columns.Add("C" + c);
            // The data column's name is the info row's TestPin followed by its TestName.
            raw.Columns.Add("P1VDD");
            raw.Rows.Add(Enumerable.Range(0, 13).Select(i => (object)i.ToString()).Concat(new object[] { "1.75" }).ToArray());
            var info = new DataTable();
            foreach (string name in new[] { "TestPin", "TestName", "Description", "TestNumber", "Limit.LowLimit" }) info.Columns.Add(name);
            info.Rows.Add("P1", "VDD", "supply", "3", "1.5");

            var calrera = new CALRERA();
            // Dispose runs in finally so the output is released even if the export throws, before
            // the folder is deleted.
            try { calrera.ExportRawDataToCSV("PROG", raw, info, File("raw.csv")); }
            finally { calrera.Dispose(); }

            string[] lines = System.IO.File.ReadAllLines(File("raw.csv"));
            // Six header rows, then the leading column names, then the data.
            Assert.Equal("C0,C1,C2,C3,C4,C5,C6,C7,C8,C9,C10,C11,C12", lines[6]);
            Assert.Equal("0,1,2,3,4,5,6,7,8,9,10,11,12,1.75", lines[7]);
        }
    }
}
