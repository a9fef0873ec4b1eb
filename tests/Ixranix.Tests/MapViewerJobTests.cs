using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Dalderen;
using Newtonsoft.Json;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using ReportExport;
using Xunit;

namespace Ixranix.Tests
{
    /// <summary>
    /// The wafer-map viewer's jobs (MapViewer.MainWindow, WPF, not run here) through the code it
    /// calls for them, with the arguments it passes: origin 1 and one sheet per wafer (Form1's
    /// defaults), file names from its hidden-string parts ("S" + n), folders ending in '\'.
    /// </summary>
    public class MapViewerJobTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "mapviewer-" + Guid.NewGuid().ToString("N"));

        public MapViewerJobTests() => Directory.CreateDirectory(folder);

        public void Dispose() => Directory.Delete(folder, true);

        /// <summary>The viewer's default ink rules (CreateRuleSetup), written to and read back from its JSON rule file.</summary>
        private static InkRuleConfigs Rules()
        {
            var rules = new InkRuleConfigs { InlineMode = InlineTypes.PureInline };
            rules.OutsideInkRule.RuleName = "Rule 1";
            rules.OutsideInkRule.InkConfig = new InkCondition { ConnectionType = AdjacentTypes.Border, InkDir = InkDirections.InkOutside };
            rules.OutsideInkRule.SerachConfigs.Add("Cond1", new SearchCondition { ConnectionType = AdjacentTypes.Border, Inline = true, AcceptPassHole = false, MinCount = 5, MaxCount = 0 });
            rules.OutsideInkRule.SerachConfigs.Add("Cond2", new SearchCondition { ConnectionType = AdjacentTypes.Corner, Inline = true, AcceptPassHole = false, MinCount = 8, MaxCount = 0 });
            rules.OutsideInkRule.SerachConfigs.Add("Cond3", new SearchCondition { ConnectionType = AdjacentTypes.Border, Inline = false, AcceptPassHole = false, MinCount = 12, MaxCount = 20 });
            rules.InsideInkRule.RuleName = "Rule 2";
            rules.InsideInkRule.InkConfig = new InkCondition { ConnectionType = AdjacentTypes.Border, MaxCount = 10, MinCount = 0, InkDir = InkDirections.InkInside };
            rules.InsideInkRule.SerachConfigs.Add("Cond1", new SearchCondition { ConnectionType = AdjacentTypes.Border, Inline = false, AcceptPassHole = true, MinCount = 8, MaxCount = 0 });
            return JsonConvert.DeserializeObject<InkRuleConfigs>(JsonConvert.SerializeObject(rules));
        }

        /// <summary>The map's picture with the range's dies marked '*'.</summary>
        private static string[] Marked(WaferMapData map, Range range) =>
            Enumerable.Range(0, map.MapTable.Rows.Count).Select(y => new string(Enumerable.Range(0, map.MapTable.Columns.Count).Select(x =>
                range.DieCoordList.Contains(x + "__" + y) ? '*' : map.MapTable.Rows[y][x] is ushort bin ? (bin == WaferMaps.PassBin ? 'P' : 'F') : '.').ToArray())).ToArray();

        /// <summary>A bin map from digits (the bin; bin 1 passes) and '.' (no die).</summary>
        private static WaferMapData Wafer(string lot, string id, params string[] rows)
        {
            var map = new WaferMapData(id, MapTypes.Bin, 0, (short)(rows[0].Length - 1), 0, (short)(rows.Length - 1)) { LOT_ID = lot };
            map.PassBinList.Add(1);
            map.LotInfoDict["LOT_ID"] = lot;
            map.WaferInfoDict["WAFER_ID"] = id;
            for (short y = 0; y < rows.Length; y++)
                for (short x = 0; x < rows[y].Length; x++)
                    if (rows[y][x] != '.')
                        map.UpdateDie(x, y, (ushort)(rows[y][x] - '0'), rows[y][x] == '1' ? 'P' : 'F');
            return map;
        }

        private static Dictionary<string, List<WaferMapData>> Lot() => new Dictionary<string, List<WaferMapData>>
        {
            ["LOT1"] = new List<WaferMapData> { Wafer("LOT1", "W01", "117", "1.7"), Wafer("LOT1", "W02", "171", "11.") }
        };

        private static XSSFWorkbook Read(string path)
        {
            using (var fs = File.OpenRead(path))
                return new XSSFWorkbook(fs);
        }

        private static string Text(ISheet sheet, int row, int col) => sheet.GetRow(row)?.GetCell(col)?.ToString();

        [Fact]
        public void OutsideInkRuleMarksThePassRingOfAFailLineAndOfAFailClusterOf12To20()
        {
            var map = WaferMaps.FromPicture(
                "PPPPPPPPPPPP",
                "PFFFFFPPPPPP",
                "PPPPPPPPPPPP",
                "PPPPPPPFFFFP",
                "PFFFFPPFFFFP",
                "PPPPPPPFFFFP",
                "PPPPPPPPPPPP");

            // OutsideInkRule_Click: PureInline, the rule read from the rule file, an inker built as
            // LoadInkRules and WaferSelector_Selected build it (no licence check).
            Range ring = new MapInker(map, true, null).ExecuteOutsideInkRules_PureInline(Rules().OutsideInkRule);

            // The line of 5 (Cond1) and the 4x3 block (Cond3) get their border ring; the line of 4 nothing.
            Assert.Equal(new[] {
                "P*****PPPPPP",
                "*FFFFF*PPPPP",
                "P*****P****P",
                "PPPPPP*FFFF*",
                "PFFFFP*FFFF*",
                "PPPPPP*FFFF*",
                "PPPPPPP****P" }, Marked(map, ring));
            // The viewer selects the dies whose tooltip equals one of these texts.
            Assert.Contains("X:0,Y:1,Bin:1", ring.GetDieInfoList(map.MinXCoord, map.MinYCoord));
        }

        [Fact]
        public void InsideInkRuleMarksThePassHoleOfAFailClusterOfAtLeast8()
        {
            var map = WaferMaps.FromPicture(
                "PPPPPPP",
                "PFFFFFP",
                "PFPPFFP",
                "PFFFFFP",
                "PPPPPPP");

            Range holes = new MapInker(map, true, null).ExecuteInsideInkRule(Rules().InsideInkRule);

            Assert.Equal(new[] { "PPPPPPP", "PFFFFFP", "PF**FFP", "PFFFFFP", "PPPPPPP" }, Marked(map, holes));
        }

        [Fact]
        public void SurroundingAndPassHoleSearchOnTheLastRuleResult()
        {
            var map = WaferMaps.FromPicture(
                "PPPPPPPPP",
                "PPPPPPPPP",
                "PPFFFFFPP",
                "PPPPPPPPP",
                "PPPPPPPPP");
            Range ring = new MapInker(map, true, null).ExecuteOutsideInkRules_PureInline(Rules().OutsideInkRule);

            // PatternRecognitionResult_Loader: the pass dies around the last result, diagonals too.
            Range around = ring.GetSurroundingPassArea(map, AdjacentTypes.Both);
            Assert.Equal(new[] { "P*******P", "**PPPPP**", "*PFFFFFP*", "**PPPPP**", "P*******P" }, Marked(map, around));

            // PinholeResult_Loader: the ring is open to the wafer, the inside rule's hole is closed.
            Assert.Equal(0, ring.GetInsidePassHole(map, 0).Count);
            var holed = WaferMaps.FromPicture("PPPPP", "PFFFP", "PFPFP", "PFFFP", "PPPPP");
            Range hole = new MapInker(holed, true, null).ExecuteInsideInkRule(Rules().InsideInkRule);
            Assert.Equal(new[] { "2__2" }, WaferMaps.Coords(hole.GetInsidePassHole(holed, 0)));
        }

        [Fact]
        public void RotateTurnsEveryMapAQuarterClockwiseWithItsNotch()
        {
            var map = WaferMaps.FromPicture("PF.", "FPP");

            map.RotateMap();

            Assert.Equal(new[] { "FP", "PF", "P." }, Marked(map, new Range()));
            Assert.Equal(new short[] { 0, 1, 0, 2 }, new[] { map.MinXCoord, map.MaxXCoord, map.MinYCoord, map.MaxYCoord });
            Assert.Equal(NotchDirection.LEFT, map.WaferNotch);
        }

        [Fact]
        public void PassBinConversionMovesTheLegendBinsDiesToTheGoodCount()
        {
            WaferMapData map = Wafer("LOT1", "W01", "117", "187");

            // ConvertPassBins_Click: the pass bins plus the bin of the selected legend row.
            map.AjustPassBin(new List<ushort>(map.PassBinList) { 7 });

            Assert.Equal(new ushort[] { 1, 7 }, map.PassBinList);
            Assert.Equal(new uint[] { 6, 5, 1 }, new[] { map.TotalCount, map.GoodCount, map.FailCount });
        }

        [Fact]
        public void ExcelButtonWritesTheBinSummaryWorkbookOfEachLot()
        {
            // ExportToCsv_Click for a bin lot: the summary table, the wafer infos and the renamed map
            // tables it builds, then ExportBinSummaryWorkbook.
            var lots = Lot();
            string file = folder + "\\" + "S4418" + "LOT1" + "S4944";
            var table = new DataTable();
            foreach (string c in new[] { "Wafer_ID", "Lot_ID", "Lot_Process", "Wf_Process" }) table.Columns.Add(c, typeof(string));
            table.Columns.Add("Total_die", typeof(int));
            table.Columns.Add("Pass_die", typeof(int));
            table.Columns.Add("Yield", typeof(string));
            var infos = new List<Dictionary<string, string>>();
            var maps = new DataSet();
            foreach (WaferMapData w in lots["LOT1"])
            {
                var info = new Dictionary<string, string>(w.WaferInfoDict) { ["TotalDie"] = w.TotalCount.ToString(), ["RetestCount"] = w.RetestCount.ToString(), ["GoodCount"] = w.GoodCount.ToString(), ["FailCount"] = w.FailCount.ToString() };
                infos.Add(info);
                foreach (ushort bin in w.BinSumDict.Keys)
                    if (!table.Columns.Contains("Bin " + bin)) table.Columns.Add("Bin " + bin, typeof(int)).DefaultValue = 0;
                DataRow row = table.NewRow();
                row["Wafer_ID"] = w.LOT_ID + "-" + w.WAFER_ID;
                row["Total_die"] = w.TotalCount;
                row["Pass_die"] = w.GoodCount;
                row["Yield"] = (w.GoodCount * 100.0 / w.TotalCount).ToString("0.00") + "%";
                foreach (ushort bin in w.BinSumDict.Keys) row["Bin " + bin] = w.BinSumDict[bin];
                table.Rows.Add(row);
                w.MapTable.TableName = w.LOT_ID + "_" + w.MapTable.TableName;
                maps.Tables.Add(w.MapTable);
            }
            var exporter = new WaferMapExcelExporter();
            exporter.SetMapType(MapTypes.Bin);
            exporter.ExportBinSummaryWorkbook(file, lots["LOT1"][0].LotInfoDict, table, infos, maps, lots["LOT1"].Select(w => new Dictionary<ushort, int>(w.BinSumDict)).ToList(),
                new List<ushort> { 1 }, new short[] { 0, 2, 0, 1 }, 1, false);

            XSSFWorkbook book = Read(file);
            Assert.Equal(new[] { "S160", "LOT1_W01", "LOT1_W02" }, Enumerable.Range(0, book.NumberOfSheets).Select(book.GetSheetName));
            ISheet summary = book.GetSheetAt(0);
            Assert.Equal(new[] { "LOT_ID", "LOT1", "Wafer_ID", "Bin 1", "Bin 7" }, new[] { Text(summary, 0, 0), Text(summary, 0, 2), Text(summary, 2, 0), Text(summary, 2, 7), Text(summary, 2, 8) });
            Assert.Equal(new[] { "LOT1-W01", "5", "3", "60.00%", "3", "2" }, new[] { 0, 4, 5, 6, 7, 8 }.Select(c => Text(summary, 3, c)));
            Assert.Equal(new[] { "LOT1-W02", "80.00%", "4", "1" }, new[] { 0, 6, 7, 8 }.Select(c => Text(summary, 4, c)));
            ISheet first = book.GetSheet("LOT1_W01");
            // Wafer info at the left; the map framed from column 4, X 0..2 along the top, Y 0..1 down.
            Assert.Equal(new[] { "WAFER_ID", "W01", "TotalDie", "5", "LOT1_W01" }, new[] { Text(first, 1, 0), Text(first, 1, 1), Text(first, 2, 0), Text(first, 2, 1), Text(first, 0, 4) });
            Assert.Equal(new[] { "0", "1", "2", "0", "1" }, new[] { Text(first, 1, 5), Text(first, 1, 6), Text(first, 1, 7), Text(first, 2, 4), Text(first, 3, 4) });
            Assert.Equal(new[] { "1", "1", "7", "1", "", "7" }, new[] { (2, 5), (2, 6), (2, 7), (3, 5), (3, 6), (3, 7) }.Select(p => Text(first, p.Item1, p.Item2)));
            Assert.Equal(new[] { "1", "7", "1" }, new[] { 5, 6, 7 }.Select(c => Text(book.GetSheet("LOT1_W02"), 2, c)));
        }

        [Fact]
        public void ExcelButtonWritesTheParametricBinWorkbookWithTheRangeLegend()
        {
            var map = new WaferMapData("W01", MapTypes.Parametric, 0, 2, 0, 0) { LOT_ID = "LOT1", LSL = 1f, USL = 2f, Unit = "V", MinVal = 0.5f, MaxVal = 2.5f };
            map.UpdateDie((short)0, (short)0, 0.5f);
            map.UpdateDie((short)1, (short)0, 1.25f);
            map.UpdateDie((short)2, (short)0, 2.5f);
            map.LotInfoDict["Lot_Process"] = "P1";
            map.LotInfoDict["Wf_Process"] = "P2";
            // Adjust_ColorScheme/Adjust_LegendListBox: 11 limits from LSL to USL, one legend row per
            // range; ToParamBinTable puts each value in the range of the first limit above it.
            var limits = Enumerable.Range(0, 11).Select(i => 1f + (2f - 1f) / 10 * i).ToList();
            var legend = Enumerable.Range(0, 12).ToDictionary(i => (ushort)i, i => i == 0 ? "<" + limits[0] + "V" : i == 11 ? ">" + limits[10] + "V" : limits[i - 1] + "V~" + limits[i] + "V");
            var table = new DataTable("E-W01");
            for (int c = 0; c < 3; c++) table.Columns.Add("Column" + c, typeof(ushort));
            table.Rows.Add(table.NewRow());
            for (int c = 0; c < 3; c++) table.Rows[0][c] = (ushort)limits.TakeWhile(l => (float)map.MapTable.Rows[0][c] >= l).Count();
            var maps = new DataSet();
            maps.Tables.Add(table);
            var info = new Dictionary<string, string>(map.WaferInfoDict) { ["Lot_ID"] = map.LOT_ID, ["Lot_Process"] = "P1", ["Wf_Process"] = "P2", ["TotalDie"] = "3" };
            string file = folder + "\\" + "S4466" + "LOT1" + "S4944";

            var exporter = new WaferMapExcelExporter();
            exporter.SetMapType(MapTypes.Parametric);
            exporter.ExportWaferBinWorkbook(file, legend, new List<Dictionary<string, string>> { info }, maps, new short[] { 0, 2, 0, 0 }, 1, false);

            ISheet sheet = Read(file).GetSheet("E-W01");
            // Info rows 1..4, a blank row, then the 12 legend rows in the fixed colour of their range.
            Assert.Equal(new[] { "Lot_ID", "LOT1", "TotalDie", "3" }, new[] { Text(sheet, 1, 0), Text(sheet, 1, 1), Text(sheet, 4, 0), Text(sheet, 4, 1) });
            Assert.Equal(new[] { "<1V", "1V~1.1V", ">2V" }, new[] { Text(sheet, 6, 0), Text(sheet, 7, 0), Text(sheet, 17, 0) });
            short Colour(int row, int col) => ((XSSFCellStyle)sheet.GetRow(row).GetCell(col).CellStyle).FillForegroundColor;
            Assert.Equal(new short[] { 18, 15, 16 }, new[] { Colour(6, 0), Colour(9, 0), Colour(17, 0) });
            // 0.5 V lies below LSL (range 0), 1.25 V in 1.2~1.3 (range 3), 2.5 V above USL (range 11):
            // coloured only, no number.
            Assert.Equal(new short[] { 18, 15, 16 }, new[] { Colour(2, 5), Colour(2, 6), Colour(2, 7) });
            Assert.Equal(new[] { "", "", "" }, new[] { 5, 6, 7 }.Select(c => Text(sheet, 2, c)));
        }

        [Fact]
        public void ExcelButtonColoursBinsFrom12OnWithTheFixedColours()
        {
            var table = new DataTable("W01");
            table.Columns.Add("Column0", typeof(ushort));
            table.Columns.Add("Column1", typeof(ushort));
            table.Rows.Add((ushort)1, (ushort)12);
            var maps = new DataSet();
            maps.Tables.Add(table);
            var names = new Dictionary<ushort, string> { [1] = "PASS", [12] = "LEAK" };
            string file = Path.Combine(folder, "bins.xlsx");

            var exporter = new WaferMapExcelExporter();
            exporter.SetMapType(MapTypes.Bin);
            exporter.ExportWaferBinWorkbook(file, names, new List<Dictionary<string, string>> { new Dictionary<string, string> { ["WAFER_ID"] = "W01" } },
                maps, new short[] { 0, 1, 0, 0 }, 1, false);

            ISheet sheet = Read(file).GetSheet("W01");
            Assert.Equal("12", Text(sheet, 2, 6));
            // Bin 12 takes the first fixed colour again.
            Assert.Equal((short)18, ((XSSFCellStyle)sheet.GetRow(2).GetCell(6).CellStyle).FillForegroundColor);
        }

        [Fact]
        public void CompareButtonWritesTheTwoMapsTheirDifferencesAndTheBinTransitions()
        {
            var lots = Lot();
            // ExportHTML_Compare_Csv_Click: "_-_" + lot-wafer of every wafer in the file name.
            string file = folder + "\\" + "S5256" + "_-_LOT1-W01_-_LOT1-W02" + "S4944";
            var exporter = new WaferMapExcelExporter();

            // The summary reads five lot-info entries under hidden keys (WaferMapExcelExporter.cs
            // 1234-1290), which the engine's maps do not hold: the viewer reports the failure.
            Assert.Throws<KeyNotFoundException>(() => exporter.ExportWaferComparison(file, lots, 1));
            foreach (WaferMapData w in lots["LOT1"])
                foreach (int key in new[] { 490, 564, 612, 778, 820 })
                    w.LotInfoDict["S" + key] = "V" + key;
            exporter.ExportWaferComparison(file, lots, 1);

            XSSFWorkbook book = Read(file);
            ISheet summary = book.GetSheet("S328");
            Assert.Equal(new[] { "LOT1", "LOT1", "W01", "W02", "5", "5" }, new[] { (3, 3), (3, 6), (4, 3), (4, 6), (7, 3), (7, 6) }.Select(p => Text(summary, p.Item1, p.Item2)));
            Assert.Equal("7", Text(book.GetSheet("LOT1S318W01S1080"), 2, 7));
            // Differing positions show both bins; the list gives x, y and the two bins (empty: no die).
            Assert.Equal(new[] { "1S3127", "7S3121", "S3121", "7S312" }, new[] { (2, 6), (2, 7), (3, 6), (3, 7) }.Select(p => Text(book.GetSheet("S1092"), p.Item1, p.Item2)));
            ISheet list = book.GetSheet("S1112");
            Assert.Equal(new[] { "1 0 1 7", "2 0 7 1", "1 1  1", "2 1 7 " }, Enumerable.Range(1, 4).Select(r => string.Join(" ", Enumerable.Range(0, 4).Select(c => Text(list, r, c)))));
            // Transitions of the 5 dies of W01: bin 1 stays twice and goes to 7 once, bin 7 goes to 1.
            ISheet matrix = book.GetSheet("S1144");
            Assert.Equal(new[] { "5", "1", "7" }, new[] { 0, 1, 2 }.Select(c => Text(matrix, 0, c)));
            Assert.Equal(new[] { "1", "2", "1", "3", "0.4", "0.2" }, Enumerable.Range(0, 6).Select(c => Text(matrix, 1, c)));
            Assert.Equal(new[] { "7", "1", "", "2", "0", "0.4" }, Enumerable.Range(0, 6).Select(c => Text(matrix, 2, c)));
        }

        [Fact]
        public void CompareMirroredReadsEachMapAtItsOwnSize()
        {
            var lots = new Dictionary<string, List<WaferMapData>> { ["LOT1"] = new List<WaferMapData> { Wafer("LOT1", "W01", "117", "1.7"), Wafer("LOT1", "W02", "11", "17") } };
            foreach (WaferMapData w in lots["LOT1"])
                foreach (int key in new[] { 490, 564, 612, 778, 820 })
                    w.LotInfoDict["S" + key] = "V" + key;
            string file = Path.Combine(folder, "compare.xlsx");

            // Orientation 3 mirrors both axes: each map is read from its own last row and column.
            new WaferMapExcelExporter().ExportWaferComparison(file, lots, 3);

            ISheet list = Read(file).GetSheet("S1112");
            Assert.Equal(new[] { "1 1  1", "0 1 1 ", "2 0 7 1", "0 0 1 " }, Enumerable.Range(1, 4).Select(r => string.Join(" ", Enumerable.Range(0, 4).Select(c => Text(list, r, c)))));
            Assert.Null(list.GetRow(5));
        }

        [Fact]
        public void TxtButtonWritesATextMapPerWafer()
        {
            WaferMapData w = Lot()["LOT1"][0];
            // Button_ColorPickerScale: one file per wafer, the wafer's own X/Y limits, origin 1.
            string file = folder + "\\" + "S4418" + "LOT1" + "S4498" + "W01" + "S5776";
            var exporter = new WaferMapExcelExporter();
            exporter.SetMapType(w.MapType);

            exporter.WriteTextMap(file, w.LotInfoDict, w.WaferInfoDict, w.MapTable, w.BinSumDict, new[] { w.MinXCoord, w.MaxXCoord, w.MinYCoord, w.MaxYCoord }, 1);

            // Separators, padding, line ends and the bins' symbols are hidden strings
            // (WaferMapExcelExporter.cs 1637-1723, 1884-1895): bin n is "S" + (1416 + 6n), no die "S750".
            string[] lines = File.ReadAllLines(file);
            Assert.Equal(new[] { "LOT_IDS1358LOT1S1364", "WAFER_IDS1358W01S1364" }, lines.Take(2));
            string pad = string.Concat(Enumerable.Repeat("S750", 5));
            string[] rows = lines[3].Split(new[] { "S1376" }, StringSplitOptions.None);
            Assert.Equal(pad + "0S750" + "S1422S1422S1458", rows[0]);
            Assert.Equal(pad + "1S750" + "S1422S750S1458", rows[1]);
            // The counts under the legend: bin 1 three dies, bin 7 two.
            Assert.Equal(string.Concat(Enumerable.Repeat("S750", 9)) + "3" + string.Concat(Enumerable.Repeat("S750", 9)) + "2", lines.Last());
        }

        [Fact]
        public void ExportPlugInWritesOneSheetPerWaferFromTheViewersSettings()
        {
            // The writer puts the wafer's info block beside the map's rows: a wafer as tall as a small one.
            Dictionary<string, List<WaferMapData>> Tall() => new Dictionary<string, List<WaferMapData>> { ["LOT1"] = new List<WaferMapData> {
                Wafer("LOT1", "W01", new[] { "117", "1.7" }.Concat(Enumerable.Repeat("...", 38)).ToArray()), Wafer("LOT1", "W02", new[] { "171", "11." }.Concat(Enumerable.Repeat("...", 38)).ToArray()) } };
            var lots = Tall();
            string done = null;
            var errors = new List<string>();
            // Click_BLoadMDF: the chosen folder, the viewer's maps, its origin (1) and
            // !mapSplitToSheets; the worker then runs the plug-in.
            var exporter = new MapExporter { FolderName = folder, WaferMapsDict = lots, OriginLocation = 1, IsMapInSameSheet = false };
            exporter.ExtractionComplete += saved => done = saved;
            exporter.ReportError += errors.Add;

            // The writer reads the lot's PART_TYP and JOB_NAM (MapWriter.cs 797-841, 1124-1136),
            // which the engine's maps do not hold (they name the program TEST_PROGRAM): reported.
            exporter.Export();
            Assert.Contains("'PART_TYP'", Assert.Single(errors));
            exporter.WaferMapsDict = lots = Tall();
            foreach (WaferMapData w in lots["LOT1"])
            {
                w.LotInfoDict["PART_TYP"] = "DEV1";
                w.LotInfoDict["JOB_NAM"] = "JOB1";
            }
            errors.Clear();
            exporter.Export();

            Assert.True(errors.Count == 0, string.Join("\n", errors));
            Assert.Equal(folder + "\\", done);
            XSSFWorkbook book = Read(Path.Combine(folder, "LOT1.xlsx"));
            Assert.Equal(new[] { "Bin Summary", "LOT1-W01", "LOT1-W02" }, Enumerable.Range(0, book.NumberOfSheets).Select(book.GetSheetName));
            Assert.Equal(new[] { "1", "1", "7", "1", "", "7" }, new[] { (2, 5), (2, 6), (2, 7), (3, 5), (3, 6), (3, 7) }.Select(p => Text(book.GetSheet("LOT1-W01"), p.Item1, p.Item2)));
        }
    }
}
