using System;
using System.Collections.Generic;
using System.IO;
using Dalderen;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Xunit;

namespace Ixranix.Tests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so each test gets its own folder, error list and
    /// completion value.
    /// </summary>
    public class MapExporterTests : IDisposable
    {
        /// <summary>
        /// The GUID keeps folders apart when test classes run in parallel or an earlier run left
        /// one behind.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "mapexp-" + Guid.NewGuid().ToString("N"));
        private readonly List<string> errors = new List<string>();
        private string completed;

        public MapExporterTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // Recursive, because the export leaves the workbook inside the folder.
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Errors are collected rather than thrown, so a test can check that there are none or
        /// match them by order and text.
        /// </summary>
        private MapExporter Exporter(Dictionary<string, List<WaferMapData>> maps)
        {
            var exporter = new MapExporter { FolderName = folder, WaferMapsDict = maps };
            exporter.ReportError += msg => errors.Add(msg);
            exporter.ExtractionComplete += saved => completed = saved;
            return exporter;
        }

        private static WaferMapData Wafer(MapTypes type, short maxY = 39)
        {
            // The writer sets the wafer's info block beside the map's rows, so the map is as tall as
            // a small wafer; only the first two rows hold dies.
            var map = new WaferMapData("W01", type, 0, 2, 0, maxY) { LOT_ID = "LOT1" };
            map.LotInfoDict["LOT_ID"] = "LOT1";
            map.LotInfoDict["PART_TYP"] = "DEV1";
            map.LotInfoDict["JOB_NAM"] = "JOB1";
            map.WaferInfoDict["WAFER_ID"] = "W01";
            // 101 is declared a pass bin so that the 'P' dies carry a pass bin number.
            map.PassBinList.Add(101);
            map.UpdateDie((short)0, (short)0, 101, 'P');
            map.UpdateDie((short)1, (short)0, 102, 'F');
            map.UpdateDie((short)2, (short)0, 103, 'F');
            map.UpdateDie((short)0, (short)1, 104, 'F');
            // Die (1,1) is never set, so its cell must stay blank in the workbook.
            map.UpdateDie((short)2, (short)1, 101, 'P');
            return map;
        }

        [Fact]
        public void ExportWritesTheLotWorkbookWithTheBinsOfTheMap()
        {
            Exporter(new Dictionary<string, List<WaferMapData>> { ["LOT1"] = new List<WaferMapData> { Wafer(MapTypes.Bin) } }).Export();

            // The joined messages become the failure text, so a failing run shows what the
            // exporter reported.
            Assert.True(errors.Count == 0, string.Join("\n", errors));
            Assert.NotNull(completed);
            IWorkbook wb;
            using (var fs = File.OpenRead(Path.Combine(folder, "LOT1.xlsx")))
                wb = new XSSFWorkbook(fs);
            ISheet sheet = wb.GetSheet("WaferMap");
            // The top-left die is found by its value, not a fixed cell, so this test is free of
            // layout offsets; it holds as long as no earlier cell on the sheet is 101.
            ICell first = FindNumber(sheet, 101);
            IRow row0 = sheet.GetRow(first.RowIndex), row1 = sheet.GetRow(first.RowIndex + 1);
            int c = first.ColumnIndex;
            Assert.Equal(new double[] { 101, 102, 103 }, new[] { row0.GetCell(c).NumericCellValue, row0.GetCell(c + 1).NumericCellValue, row0.GetCell(c + 2).NumericCellValue });
            Assert.Equal(104, row1.GetCell(c).NumericCellValue);
            // The unset die at (1,1) comes out as an empty cell, not a zero.
            Assert.Equal(CellType.Blank, row1.GetCell(c + 1).CellType);
            Assert.Equal(101, row1.GetCell(c + 2).NumericCellValue);
            Assert.NotNull(wb.GetSheet("Bin Summary"));
        }

        [Fact]
        public void ExportWritesASmallWaferJustBelowTheTopRuler()
        {
            // With maxY 1 the map is two rows tall, shorter than the info block written beside it.
            Exporter(new Dictionary<string, List<WaferMapData>> { ["LOT1"] = new List<WaferMapData> { Wafer(MapTypes.Bin, 1) } }).Export();

            Assert.True(errors.Count == 0, string.Join("\n", errors));
            IWorkbook wb;
            using (var fs = File.OpenRead(Path.Combine(folder, "LOT1.xlsx")))
                wb = new XSSFWorkbook(fs);
            ISheet sheet = wb.GetSheet("WaferMap");
            // Title on row 0, top ruler on row 1, data from row 2 in column 5; the info block
            // starts beside it, on rows the map does not reach.
            ICell first = FindNumber(sheet, 101);
            Assert.Equal(new[] { 2, 5 }, new[] { first.RowIndex, first.ColumnIndex });
            Assert.Equal(104, sheet.GetRow(3).GetCell(5).NumericCellValue);
            Assert.Equal("Device Info:", sheet.GetRow(2).GetCell(0).StringCellValue);
        }

        [Fact]
        public void ExportRefusesOtherMapTypesAndAnEmptyLotList()
        {
            Exporter(new Dictionary<string, List<WaferMapData>> { ["LOT1"] = new List<WaferMapData> { Wafer(MapTypes.Count) } }).Export();
            // The second call has no lots at all, so its error comes second.
            Exporter(new Dictionary<string, List<WaferMapData>>()).Export();

            Assert.Equal(2, errors.Count);
            Assert.Contains("only applicable for WaferMap", errors[0]);
            Assert.Equal("Warning, No map objects found!", errors[1]);
            // Neither refused export may leave a workbook behind.
            Assert.False(File.Exists(Path.Combine(folder, "LOT1.xlsx")));
        }

        /// <summary>
        /// Scans row by row, left to right, and returns the first numeric cell equal to the value;
        /// it fails with the value in the message.
        /// </summary>
        private static ICell FindNumber(ISheet sheet, double value)
        {
            for (int r = sheet.FirstRowNum; r <= sheet.LastRowNum; r++)
            {
                IRow row = sheet.GetRow(r);
                // NPOI returns null for rows that were never created.
                if (row == null) continue;
                foreach (ICell cell in row.Cells)
                    if (cell.CellType == CellType.Numeric && cell.NumericCellValue == value)
                        return cell;
            }
            throw new Xunit.Sdk.XunitException("no cell holds " + value);
        }
    }
}
