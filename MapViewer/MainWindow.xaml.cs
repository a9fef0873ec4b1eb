/*
 * Shows wafer maps in a WPF window and lets the user zoom, select, recolour and ink dies and
 * export the maps. Maps arrive grouped by lot in a dictionary. currentLotId and currentWaferIndex
 * pick the shown wafer, and the Adjust_* methods rebuild colours, legend, palette, ink targets and
 * info rows from it before AddMapBlocks draws one rectangle per die onto MapCnv through the
 * dispatcher. Each die rectangle carries its bin or range bucket in Tag and its real coordinates
 * in its tooltip, and selection, inking, legend clicks and rule results all work by reading these
 * back. Inking writes new bins into the wafer's MapTable and counts and keeps one step of undo.
 * Plug-in assemblies found at load time get toolbar buttons, run on one shared BackgroundWorker,
 * and call back into public methods of this window to report progress, errors and newly loaded
 * maps.
 */
using System;
using System.Linq;
using System.Data;
using System.Windows;
using System.Windows.Shapes;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using System.Collections.Generic;
using Dalderen;
using System.ComponentModel;

using AboutDialogs;

using System.Diagnostics;

using ReportExport;

namespace MapViewer
{
    using StringResources;
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Fill for every pass bin of SORT and Count maps, and the colour of palette item 0.
        /// InkUndoButton_Click also repaints a restored pass die with it, so changing it changes
        /// all pass dies drawn from then on.
        /// </summary>
        private Brush passBrush = Brushes.Lime;
        /// <summary>
        /// Fail bin colours, 18 in all. Adjust_ColorScheme hands them out in ascending fail bin
        /// order, and InkCustBin_Click picks one for a typed bin by the number of ink brushes. Each
        /// colour used also becomes a hatched ink brush through GetGridBrush.
        /// </summary>
        private List<Brush> failBrushList = new List<Brush> { Brushes.Red, Brushes.Orange, Brushes.Blue, Brushes.Aqua, Brushes.Yellow, Brushes.BlueViolet, Brushes.DodgerBlue, Brushes.Chocolate, Brushes.SlateGray, Brushes.MediumAquamarine, Brushes.Gold, Brushes.Fuchsia, Brushes.RoyalBlue, Brushes.Moccasin, Brushes.Thistle, Brushes.ForestGreen, Brushes.Crimson, Brushes.HotPink };
        /// <summary>
        /// True bins parametric values against the wafer's LSL/USL where present; false bins them
        /// against its measured MinVal/MaxVal. ColorRangeSelector_Selected sets it, and
        /// Adjust_ColorScheme and ToParamBinTable read it.
        /// </summary>
        private bool useSpecRange = true;
        /// <summary>
        /// One colour per parametric range bucket, from dark blue for values below the lower limit
        /// to dark red for values above the upper. Its 12 entries match the 12 bucket keys (0–11)
        /// that Adjust_ColorScheme puts into binBrushDict.
        /// </summary>
        private List<Brush> paramBrushList = new List<Brush> { Brushes.DarkBlue, Brushes.Blue, Brushes.SkyBlue, Brushes.Cyan, Brushes.PaleGreen, Brushes.Lime, Brushes.Yellow, Brushes.Gold, Brushes.Orange, Brushes.OrangeRed, Brushes.Red, Brushes.DarkRed };
        /// <summary>
        /// The 11 bucket boundaries of the current parametric wafer, built by Adjust_ColorScheme.
        /// Adjust_LegendListBox and Add_MapBlocks read it, so it must be rebuilt before either runs
        /// for a new wafer or range choice.
        /// </summary>
        private List<float> paramRangeList = new List<float>();
        /// <summary>
        /// Bucket index to legend text, exactly as shown in the parametric legend. Only
        /// Adjust_LegendListBox fills it, and the parametric workbook export reads it.
        /// </summary>
        private Dictionary<ushort, string> paramLegendDict = new Dictionary<ushort, string>();
        /// <summary>
        /// Key of the lot shown. Together with currentWaferIndex it names the wafer that every
        /// Adjust_* method, the drawing code and the ink and export handlers read.
        /// </summary>
        private string currentLotId = "";
        /// <summary>
        /// Index into the sorted wafer list of currentLotId. WaferSelector_Selected keeps it equal
        /// to the selector's selected index.
        /// </summary>
        private int currentWaferIndex = 0;
        /// <summary>
        /// Origin as passed to the constructor: 0 asks Add_MapBlocks to derive the origin per wafer
        /// from its wafer info, and 1–4 fixes it for every wafer. Plug-ins receive this raw value,
        /// not the derived one.
        /// </summary>
        private int originLocation = 0;
        /// <summary>
        /// Corner of the drawn map where the smallest visible coordinates sit, from 1 to 4.
        /// Add_MapBlocks sets it on every draw, and the mouse wheel and the exports read the value
        /// left by the last draw.
        /// </summary>
        private int mapOrigin = 1;
        /// <summary>
        /// Passed on negated to the workbook export and to plug-ins, which receive it as the flag
        /// for putting all wafers in one sheet.
        /// </summary>
        private bool mapSplitToSheets = true;
        /// <summary>
        /// Lot key to its wafers, each list sorted by WAFER_ID. It holds every map this window
        /// shows; LoadComplete_Function replaces the whole dictionary.
        /// </summary>
        private Dictionary<string, List<WaferMapData>> waferMapsDict = new Dictionary<string, List<WaferMapData>>();
        /// <summary>
        /// Column and row counts of the current wafer's MapTable, set by AdjustInfoCanvas. These
        /// starting values apply only until the first wafer is set up.
        /// </summary>
        private int mapXCount = 120;
        private int mapYCount = 100;
        /// <summary>
        /// Visible part of MapTable as half-open index ranges [start, end) per axis. Add_MapBlocks
        /// draws only these cells, and the mouse wheel moves and shrinks them.
        /// </summary>
        private int viewXStart = 0;
        private int viewXEnd = 120;
        private int viewYStart = 0;
        private int viewYEnd = 100;
        /// <summary>
        /// MapTable cell under the mouse at the last wheel step, used as the centre of the zoomed
        /// window.
        /// </summary>
        private int zoomCenterX = 60;
        private int zoomCenterY = 60;
        /// <summary>
        /// Fraction of the map shown along each axis: 1.0, 0.75, 0.5 or 0.25. Only at exactly 1 is
        /// the notch marker added.
        /// </summary>
        private double zoomScale = 1.0;
        /// <summary>
        /// Die picked by the last plain click. Die_Painter selects the rectangle between it and the
        /// die under the mouse, and Color_Selected changes nothing while it is set.
        /// </summary>
        private Rectangle lastSelectedDie = null;
        /// <summary>
        /// Notch side of the current wafer, copied by AdjustInfoCanvas and drawn by
        /// Add_NotchDirection.
        /// </summary>
        private NotchDirection waferNotch = NotchDirection.UP;
        /// <summary>
        /// Fill per die Tag value: the bin for SORT and Count maps, the bucket index for parametric
        /// maps. Every Tag drawn needs a key here, or the lookup in Add_MapBlocks throws.
        /// </summary>
        private Dictionary<ushort, Brush> binBrushDict = new Dictionary<ushort, Brush>();
        /// <summary>
        /// Hatched fill per fail bin, used to draw inked dies. Pass bins have no entry.
        /// </summary>
        private Dictionary<ushort, VisualBrush> inkBrushDict = new Dictionary<ushort, VisualBrush>();
        /// <summary>
        /// Selected dies as "X,Y" keys in real coordinates. Add_MapBlocks outlines these again
        /// after a redraw.
        /// </summary>
        private List<string> selectedDieList = new List<string>();
        /// <summary>
        /// Inked dies as "X,Y" keys. Add_MapBlocks draws them with the hatched brush of their
        /// current bin.
        /// </summary>
        private List<string> inkedDieList = new List<string>();
        /// <summary>
        /// Die key to the bin it held before the last ink step. An empty dictionary means there is
        /// nothing to undo.
        /// </summary>
        private Dictionary<string, ushort> undoInkDict = new Dictionary<string, ushort>();
        /// <summary>
        /// Set once the canvas has loaded; resize, wheel and selector redraws are skipped before
        /// that.
        /// </summary>
        private bool canvasLoaded = false;
        /// <summary>
        /// Folder picked last in SaveFolderSelector, used as the starting folder of the next
        /// dialog.
        /// </summary>
        private string lastSaveFolder = "";
        /// <summary>
        /// Whether the side panel is shown. Adjust_LotView toggles it, and Windows_SizeChanged
        /// sizes the map column by it.
        /// </summary>
        private bool lotViewShown = true;
        /// <summary>
        /// A single worker runs every plug-in. Its handlers are attached once in
        /// StartMapChooserStuff, and a second run cannot start while one is busy.
        /// </summary>
        private BackgroundWorker pluginWorker = new BackgroundWorker();
        private System.Windows.Forms.FolderBrowserDialog pluginFolderDialog = new System.Windows.Forms.FolderBrowserDialog();
        private System.Windows.Forms.OpenFileDialog pluginFileDialog = new System.Windows.Forms.OpenFileDialog();
        private DateTime pluginStartTime;
        /// <summary>
        /// Cleared when a run starts and set by ReportError_Function. ExtractComplete_Function
        /// reports failure when it is set.
        /// </summary>
        private bool pluginErrorFlag = false;
        /// <summary>
        /// Index of the plug-in chosen by the last button click, into the three plug-in lists
        /// below.
        /// </summary>
        private int pluginIndex = 0;
        /// <summary>
        /// Plug-in type, run method and instance. The three lists are appended together in the
        /// Get_Button_* methods, so one index reaches all three.
        /// </summary>
        private List<Type> pluginTypeList = new List<Type>();
        private List<MethodInfo> pluginMethodList = new List<MethodInfo>();
        private List<object> pluginWorkerList = new List<object>();
        /// <summary>
        /// File type text read from each plug-in that could be instantiated.
        /// </summary>
        private List<string> pluginFileTypeList = new List<string>();
        /// <summary>
        /// Whether DllExtractComplete rebuilds the view from waferMapsDict when a plug-in run ends.
        /// </summary>
        private bool refreshOnComplete = true;
        /// <summary>
        /// Last ink rule result. PatternRecognitionResult_Loader and PinholeResult_Loader start
        /// from it.
        /// </summary>
        private Range patternRange = new Range();
        /// <summary>
        /// Rules read from, or written to, the rule JSON file. It stays null until LoadInkRules
        /// finds the rule folder, and the rule buttons report that no rules are loaded while it is
        /// null.
        /// </summary>
        private InkRuleConfigs inkRuleConfigs = null;
        /// <summary>
        /// Rule engine bound to one wafer. It is rebuilt on each wafer change and each rule load.
        /// </summary>
        private MapInker mapInker = null;
        /// <summary>
        /// Constructs the checker and reports success when its ErrorFlag is clear after
        /// construction.
        /// </summary>
        private bool CheckLicense()
        {
            CALRERA licenseChecker = new CALRERA();
            return !licenseChecker.ErrorFlag;
        }

        #region constructor
        /// <summary>
        /// Opens a viewer on the given maps. A new sorted list is made for each lot, so later
        /// changes to the caller's lists do not reach this window, but the wafer objects themselves
        /// are shared with the caller.
        /// </summary>
        public MainWindow(Dictionary<string, List<WaferMapData>> wafermaps_dict, int origin_loc = 0, bool map_split_to_sheets = true)
        {
            originLocation = origin_loc;
            // An origin location of 0 means the origin is derived per wafer from its wafer info
            // when the map is drawn. Any other value is used as is.
            if (originLocation != 0)
                mapOrigin = originLocation;
            mapSplitToSheets = map_split_to_sheets;

            // The controls must exist before the lines below set their visibility and enabled
            // state.
            InitializeComponent();

            foreach (var key in wafermaps_dict.Keys)
            {
                // Wafers of each lot are kept sorted by WAFER_ID. The wafer selector and
                // currentWaferIndex index this order.
                waferMapsDict[key] = wafermaps_dict[key].OrderBy(w => w.WAFER_ID).ToList();
            }
            // The current lot is the first key of the dictionary passed in. An empty dictionary
            // makes First() throw.
            currentLotId = wafermaps_dict.Keys.First();
            currentWaferIndex = 0;
            // The separate-view button appears when there is more than one lot or when any lot has
            // more than one wafer.
            if (waferMapsDict.Count > 1)
            {
                ToolSeperateView.Visibility = Visibility.Visible;
            }
            foreach (var key in waferMapsDict.Keys)
            {
                if (waferMapsDict[key].Count > 1)
                    ToolSeperateView.Visibility = Visibility.Visible;
            }
            selectedDieList.Clear();
            inkedDieList.Clear();
            undoInkDict.Clear();
            // Undo starts disabled; only an ink step enables it.
            ToolUndoInk.IsEnabled = false;

            // Comparison is enabled only for exactly two lots, or two wafers in the first lot, and
            // only when every map is a SORT map.
            if (wafermaps_dict.Count == 2 || wafermaps_dict[currentLotId].Count == 2)
            {
                bool CompareFlag = true;
                // Any map that is not SORT, in any lot passed in, turns comparison off.
                foreach (string LotId in wafermaps_dict.Keys)
                {
                    foreach (WaferMapData wf in wafermaps_dict[LotId])
                    {
                        if (wf.MapType != MapTypes.Bin)
                            CompareFlag = false;
                    }
                }
                if (CompareFlag)
                    ExportCompare.IsEnabled = true;
            }
            
        }

        public MainWindow()
        {
            // Without maps, waferMapsDict stays empty, so every ContainsKey guard fails and
            // nothing is drawn until a load plug-in supplies maps through LoadComplete_Function.
            if (CheckLicense())
            {
                InitializeComponent();
                currentLotId = "";
                currentWaferIndex = 0;

                selectedDieList.Clear();
                inkedDieList.Clear();
                undoInkDict.Clear();
            }
            else
            {
                // The window closes from its own constructor when the license check reports an
                // error.
                MessageBox.Show(StringTable.mDKWwM2ogx(3016));
                Close();
            }
        }
        #endregion constructor

        #region method
        /// <summary>
        /// A 5×5 tile is filled with the bin colour and crossed by one diagonal line. Tiled in
        /// absolute units, this hatching marks inked dies.
        /// </summary>
        private VisualBrush GetGridBrush(Brush brushColor, Brush gridColor)
        {
            VisualBrush brush = new VisualBrush();
            // The tile keeps its 5-unit size in absolute units, so the hatch keeps a 5 px pitch
            // however large the die block is drawn.
            brush.TileMode = TileMode.Tile;
            brush.Stretch = Stretch.None;
            brush.Viewport = new Rect(0, 0, 5, 5);
            brush.ViewportUnits = BrushMappingMode.Absolute;
            brush.Viewbox = new Rect(0, 0, 5, 5);
            brush.ViewboxUnits = BrushMappingMode.Absolute;

            Canvas brushCanvas = new Canvas();

            Rectangle rect = new Rectangle();
            rect.Width = 5;
            rect.Height = 5;
            rect.Fill = brushColor;
            rect.StrokeThickness = 0;
            brushCanvas.Children.Add(rect);

            // The stroke runs from the bottom-left to the top-right corner of the tile, so
            // neighbouring tiles join into continuous diagonal lines.
            Line line = new Line();
            line.X1 = 0;
            line.Y1 = 5;
            line.X2 = 5;
            line.Y2 = 0;
            line.Stroke = gridColor;

            brushCanvas.Children.Add(line);
            brush.Visual = brushCanvas;

            return brush;
        }

        /// <summary>
        /// Rebuilds the ink target list, for SORT maps only.
        /// </summary>
        private void Adjust_BinInker()
        {
            InkBins.Items.Clear();
            if (waferMapsDict.ContainsKey(currentLotId))
            {
                // Only the current wafer is read. currentWaferIndex must be a valid index for
                // currentLotId, or this throws.
                WaferMapData wfdfObj = waferMapsDict[currentLotId][currentWaferIndex];
                if (wfdfObj.MapType == MapTypes.Bin)
                {
                    // Only fail bins are offered as ink targets, sorted ascending, and the lowest
                    // is preselected.
                    List<ushort> SortedBin = wfdfObj.BinSumDict.Keys.Cast<ushort>().Where(bn => !wfdfObj.PassBinList.Contains(bn)).ToList();
                    SortedBin.Sort();
                    for (int index = 0; index < SortedBin.Count; index++)
                    {
                        // The item text is the bin number itself, which InkCustBin_Click parses
                        // back to get the bin to ink with.
                        TextBlock BinField = new TextBlock { Text = SortedBin[index].ToString() };
                        InkBins.Items.Add(BinField);
                        if (0 == index)
                        {
                            InkBins.SelectedItem = BinField;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Palette item 0 is the pass colour, then the fail colours. Each Tag holds the brush that
        /// Color_Selected applies.
        /// </summary>
        private void Adjust_ColorPalette()
        {
            ColorSelector.Items.Clear();

            Rectangle PassColorBlock = new Rectangle();
            PassColorBlock.Width = 10;
            PassColorBlock.Height = 10;
            PassColorBlock.Fill = this.passBrush;
            PassColorBlock.Tag = this.passBrush;
            PassColorBlock.Stroke = Brushes.Gray;
            PassColorBlock.StrokeThickness = 1;
            ColorSelector.Items.Add(PassColorBlock);
            foreach (Brush color in failBrushList)
            {
                Rectangle ColorBlock = new Rectangle();
                ColorBlock.Width = 10;
                ColorBlock.Height = 10;
                ColorBlock.Fill = color;
                ColorBlock.Tag = color;
                ColorBlock.Stroke = Brushes.Gray;
                ColorBlock.StrokeThickness = 1;
                ColorSelector.Items.Add(ColorBlock);
            }
            // The palette goes back to the pass colour each time this runs for a new wafer.
            ColorSelector.SelectedIndex = 0;

            if (waferMapsDict.ContainsKey(currentLotId))
            {
                // The range choice and pass/fail conversion buttons appear only for parametric
                // wafers, and stacking only for SORT wafers.
                if (waferMapsDict[currentLotId][currentWaferIndex].MapType == MapTypes.Parametric)
                {
                    RangeLabel.Visibility = Visibility.Visible;
                    RangeSelector.Visibility = Visibility.Visible;
                    ToolToPF.Visibility = Visibility.Visible;
                }
                else
                {
                    RangeLabel.Visibility = Visibility.Collapsed;
                    RangeSelector.Visibility = Visibility.Collapsed;
                    ToolToPF.Visibility = Visibility.Collapsed;
                }
                if (waferMapsDict[currentLotId][currentWaferIndex].MapType == MapTypes.Bin)
                {
                    ToolToStack.Visibility = Visibility.Visible;
                }
                else
                {
                    ToolToStack.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Rebuilds the legend for the current wafer from paramRangeList for parametric maps or
        /// BinSumDict otherwise. Adjust_ColorScheme must run first, because the parametric branch
        /// reads the boundaries and the other branch the brushes that it builds.
        /// </summary>
        private void Adjust_LegendListBox()
        {
            if (waferMapsDict.ContainsKey(currentLotId))
            {
                if (waferMapsDict[currentLotId].Count > 0)
                {
                    // The legend is cleared only when the lot exists and has wafers, so an unknown
                    // lot leaves the old rows in place.
                    LegendListBox.Items.Clear();
                    if (waferMapsDict[currentLotId][currentWaferIndex].MapType == MapTypes.Parametric)
                    {
                        paramLegendDict.Clear();
                        // There is one legend row per range bucket, one more than the boundaries:
                        // "<" before the first, ">" after the last, "a~b" between neighbours. Tag
                        // and paramLegendDict key are the bucket index that die blocks carry in
                        // Tag.
                        for (int index = 0; index < paramRangeList.Count + 1; index++)
                        {
                            StackPanel LegendBlock = new StackPanel();
                            LegendBlock.Orientation = Orientation.Horizontal;
                            LegendBlock.Tag = index;
                            LegendBlock.MouseDown += Legend_MouseDown;
                            Rectangle ColorBlock = new Rectangle();
                            ColorBlock.Width = 10;
                            ColorBlock.Height = 10;
                            // Buckets past the end of the colour list fall back to the last
                            // colour, the same rule Adjust_ColorScheme applies.
                            if (index < paramBrushList.Count)
                                ColorBlock.Fill = paramBrushList[index];
                            else
                                ColorBlock.Fill = paramBrushList[paramBrushList.Count - 1];

                            TextBlock LegendStr = new TextBlock();
                            // Example with boundaries 0, 1, …, 10 and unit V: row 0 reads "<0V",
                            // row 1 "0V~1V" and row 11 ">10V". An empty paramRangeList makes row 0
                            // throw, which is why the boundaries must be built first.
                            if (index == 0)
                            {
                                LegendStr.Text = "<" + paramRangeList[index].ToString() + waferMapsDict[currentLotId][currentWaferIndex].Unit;
                            }
                            else if (index >= paramRangeList.Count)
                            {
                                LegendStr.Text = ">" + paramRangeList[index - 1].ToString() + waferMapsDict[currentLotId][currentWaferIndex].Unit;
                            }
                            else
                            {
                                LegendStr.Text = paramRangeList[index - 1].ToString() + waferMapsDict[currentLotId][currentWaferIndex].Unit + "~" + paramRangeList[index].ToString() + waferMapsDict[currentLotId][currentWaferIndex].Unit;
                            }

                            // paramLegendDict maps the bucket index to its text and is passed to
                            // the parametric Excel export.
                            paramLegendDict.Add((ushort)index, LegendStr.Text);

                            LegendBlock.Children.Add(ColorBlock);
                            LegendBlock.Children.Add(LegendStr);
                            LegendListBox.Items.Add(LegendBlock);
                        }
                    }
                    else
                    {
                        // Bins are listed in ascending order with their die counts, e.g. "Bin: 7
                        // --- 12" for twelve dies in bin 7.
                        Dictionary<ushort, int> BinSumDict = waferMapsDict[currentLotId][currentWaferIndex].BinSumDict;
                        List<ushort> BinValList = BinSumDict.Keys.ToList();
                        BinValList.Sort();
                        foreach (ushort BinVal in BinValList)
                        {
                            StackPanel LegendBlock = new StackPanel();
                            LegendBlock.Orientation = Orientation.Horizontal;
                            // The legend Tag is the bin value, so Legend_MouseDown and
                            // Color_Selected can match it against the die block Tag as text.
                            LegendBlock.Tag = BinVal;
                            LegendBlock.MouseDown += Legend_MouseDown;
                            Rectangle ColorBlock = new Rectangle();
                            ColorBlock.Width = 10;
                            ColorBlock.Height = 10;
                            // Each bin in BinSumDict must have a brush, which Adjust_ColorScheme
                            // gives to every key it finds.
                            ColorBlock.Fill = binBrushDict[BinVal];

                            TextBlock LegendStr = new TextBlock();
                            // Count maps use the same rows with the label "Yield:" in place of
                            // "Bin:".
                            if (waferMapsDict[currentLotId][currentWaferIndex].MapType == MapTypes.Bin) 
                                LegendStr.Text = "Bin: " + BinVal.ToString() + " --- " + BinSumDict[BinVal].ToString();
                            else
                                LegendStr.Text = "Yield: " + BinVal.ToString() + " --- " + BinSumDict[BinVal].ToString();

                            LegendBlock.Children.Add(ColorBlock);
                            LegendBlock.Children.Add(LegendStr);
                            LegendListBox.Items.Add(LegendBlock);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds binBrushDict (and inkBrushDict for SORT) for the current wafer. Legends and
        /// drawing look up every bin here, so this must run before them.
        /// </summary>
        private void Adjust_ColorScheme()
        {
            if (waferMapsDict.ContainsKey(currentLotId))
            {
                if (waferMapsDict[currentLotId].Count > 0)
                {
                    // Both dictionaries are emptied first, so brushes of the previous wafer's bins
                    // cannot carry over to this one.
                    binBrushDict.Clear();
                    inkBrushDict.Clear();

                    switch (waferMapsDict[currentLotId][currentWaferIndex].MapType)
                    {
                        case MapTypes.Bin:

                            int colorIndex = 0;
                            // Sorting fixes the colour order: the lowest fail bin gets red, the
                            // next orange, and so on down failBrushList, whatever order the bins
                            // were counted in.
                            List<ushort> BinValList = waferMapsDict[currentLotId][currentWaferIndex].BinSumDict.Keys.ToList();
                            BinValList.Sort();
                            foreach (ushort Bin in BinValList)
                            {
                                if (!waferMapsDict[currentLotId][currentWaferIndex].PassBinList.Contains(Bin))
                                {
                                    // Only fail bins get a hatched ink brush. Pass bins share
                                    // passBrush and have no entry in inkBrushDict.
                                    binBrushDict.Add(Bin, failBrushList[colorIndex]);
                                    inkBrushDict.Add(Bin, GetGridBrush(failBrushList[colorIndex], Brushes.Black));
                                    colorIndex++;
                                    // The fail palette has 18 colours. The nineteenth fail bin
                                    // wraps back to the first colour.
                                    if (colorIndex >= failBrushList.Count)
                                        colorIndex -= failBrushList.Count;
                                }
                                else
                                {
                                    binBrushDict.Add(Bin, passBrush);
                                }
                            }
                            break;
                        case MapTypes.Count:

                            // colorCount counts fail bins only, so pass bins do not use up a
                            // shade.
                            int colorCount = 0;
                            // The bin count is made even and split in half. Fail bins in the first
                            // half fade from light pink to red, and the rest darken from red
                            // toward black. Example: 5 bins gives BinCount 6, half 3 and a step of
                            // 255 / 3 = 85.
                            int BinCount = waferMapsDict[currentLotId][currentWaferIndex].BinSumDict.Keys.Count + 1;
                            if (BinCount % 2 == 1)
                                BinCount++;
                            int halfBinCount = BinCount / 2;
                            byte colorIncrByte = (byte)(255 / halfBinCount);
  
                            // Keys are taken in dictionary order here, not sorted, so the shades
                            // follow the order in which BinSumDict received its bins.
                            foreach ( ushort Bin in waferMapsDict[currentLotId][currentWaferIndex].BinSumDict.Keys)
                            {
                                if (!waferMapsDict[currentLotId][currentWaferIndex].PassBinList.Contains(Bin))
                                {
                                    if (colorCount < halfBinCount)
                                    {
                                        // Green and blue are 240, 155, 70 for colorCount 0, 1, 2
                                        // when the step is 85.
                                        Color rgbFillColor = Color.FromRgb(255, (byte)(240 - (colorIncrByte * colorCount)), (byte)(240 - (colorIncrByte * colorCount)));
                                        Brush newfill = new SolidColorBrush(rgbFillColor);
                                        binBrushDict.Add(Bin, newfill);
                                    }
                                    else
                                    {
                                        // Continuing the example with half 3 and step 85:
                                        // colorCount 3 gives red 170 and colorCount 4 gives red
                                        // 85, each with green and blue 0.
                                        Color rgbFillColor = Color.FromRgb((byte)(255 - (colorIncrByte * (colorCount - halfBinCount + 1))), 0, 0);
                                        Brush newfill = new SolidColorBrush(rgbFillColor);
                                        binBrushDict.Add(Bin, newfill);
                                    }
                                    colorCount++;
                                }
                                else
                                {
                                    binBrushDict.Add(Bin, passBrush);
                                }
                            }


                            break;
                        case MapTypes.Parametric:

                            // MaxVal and MinVal must hold values here; reading Value of an empty
                            // nullable throws.
                            float MaxSpec = waferMapsDict[currentLotId][currentWaferIndex].MaxVal.Value;
                            float MinSpec = waferMapsDict[currentLotId][currentWaferIndex].MinVal.Value;

                            if (useSpecRange)
                            {
                                if (waferMapsDict[currentLotId][currentWaferIndex].USL.HasValue)
                                {
                                    MaxSpec = waferMapsDict[currentLotId][currentWaferIndex].USL.Value;
                                }
                                if (waferMapsDict[currentLotId][currentWaferIndex].LSL.HasValue)
                                {
                                    MinSpec = waferMapsDict[currentLotId][currentWaferIndex].LSL.Value;
                                }
                            }

                            // Ten equal steps between the lower and upper limit give 11
                            // boundaries. Example: LSL 1.0, USL 2.0 gives 1.0, 1.1, …, 2.0. With
                            // useSpecRange the spec limits replace MinVal/MaxVal only when they
                            // are present.
                            float Streach = (MaxSpec - MinSpec) / 10;
                            paramRangeList.Clear();

                            int index = 0;
                            for (index = 0; index <= 10; index++)
                            {
                                if (index < paramBrushList.Count)
                                {
                                    // paramRangeList.Count equals index at this point, because the
                                    // boundary is appended after the brush.
                                    binBrushDict.Add((ushort)index, paramBrushList[paramRangeList.Count]);

                                }
                                else
                                {
                                    binBrushDict.Add((ushort)index, paramBrushList[paramBrushList.Count - 1]);
                                }
                                paramRangeList.Add(MinSpec + (Streach * index));
                            }
                            // Key 11 is for values at or above the last boundary, so 12 keys
                            // (0–11) line up with the 12 colours in paramBrushList.
                            binBrushDict.Add((ushort)index, paramBrushList[paramBrushList.Count - 1]);

                            break;
                        default:

                            break;
                    }
                }
            }
        }

        private void AdjusrInfoListView()
        {
            // Rebuilds the lot and wafer selectors from waferMapsDict and makes the first lot
            // listed the current one.
            LotSelector.Items.Clear();
            WaferSelector.Items.Clear();

            foreach (string LotKey in waferMapsDict.Keys)
            {
                ListBoxItem LotItem = new ListBoxItem();
                LotItem.Content = LotKey;
                LotSelector.Items.Add(LotItem);
            }

            if (LotSelector.Items.Count > 0)
            {
                LotSelector.SelectedIndex = 0;
                ListBoxItem LotItem = (ListBoxItem)LotSelector.SelectedItem;
                // The lot key is read back from the first item's content, which is the
                // dictionary's first key.
                currentLotId = LotItem.Content.ToString();

                AdjustWaferListView();
            }

        }

        private void AdjustWaferListView()
        {
            if (waferMapsDict.ContainsKey(currentLotId))
            {
                WaferSelector.Items.Clear();
                foreach (WaferMapData WfdfObj in waferMapsDict[currentLotId])
                {
                    ListBoxItem WaferItem = new ListBoxItem();
                    WaferItem.Content = WfdfObj.WAFER_ID;
                    WaferSelector.Items.Add(WaferItem);
                }
                if (WaferSelector.Items.Count > 0)
                {
                    // The first wafer becomes the selected item; WaferSelector_Selected takes
                    // currentWaferIndex from this selection.
                    WaferSelector.SelectedIndex = 0;
                }
            }
        }

        private void AdjustInfoListView()
        {
            ListView InfoListView = this.InfoListView;
            // The null check covers calls made before the list control exists.
            if (InfoListView != null)
            {
                InfoListView.Items.Clear();
                if (waferMapsDict.ContainsKey(currentLotId))
                {
                    if (waferMapsDict[currentLotId].Count > 0)
                    {
                        // Rows come in a fixed order: lot fields, wafer fields, Total Die, then
                        // SORT-only counts and yields.
                        foreach (string lotkey in waferMapsDict[currentLotId][currentWaferIndex].LotInfoDict.Keys)
                        {
                            InfoListView.Items.Add(new KeyValue<string, string>(lotkey, waferMapsDict[currentLotId][currentWaferIndex].LotInfoDict[lotkey]));
                        }
                        foreach (string waferkey in waferMapsDict[currentLotId][currentWaferIndex].WaferInfoDict.Keys)
                        {
                            InfoListView.Items.Add(new KeyValue<string, string>(waferkey, waferMapsDict[currentLotId][currentWaferIndex].WaferInfoDict[waferkey]));
                        }
                        // Total Die is listed for every map type; the rows after it are for SORT
                        // maps only.
                        InfoListView.Items.Add(new KeyValue<string, string>("Total Die", waferMapsDict[currentLotId][currentWaferIndex].TotalCount.ToString()));
                        if (waferMapsDict[currentLotId][currentWaferIndex].MapType == MapTypes.Bin)
                        {
                            InfoListView.Items.Add(new KeyValue<string, string>("Yield Die", waferMapsDict[currentLotId][currentWaferIndex].GoodCount.ToString()));
                            InfoListView.Items.Add(new KeyValue<string, string>("Fail Die", waferMapsDict[currentLotId][currentWaferIndex].FailCount.ToString()));
                            // Yield is shown as NA when TotalCount is 0 to avoid dividing by zero.
                            if (waferMapsDict[currentLotId][currentWaferIndex].TotalCount != 0)
                                InfoListView.Items.Add(new KeyValue<string, string>("Yield %", (waferMapsDict[currentLotId][currentWaferIndex].GoodCount * 100.0 / waferMapsDict[currentLotId][currentWaferIndex].TotalCount).ToString("0.00") + "%"));
                            else
                                InfoListView.Items.Add(new KeyValue<string, string>("Yield %", "NA"));

                            if (waferMapsDict[currentLotId][currentWaferIndex].RetestCount != 0)
                            {
                                InfoListView.Items.Add(new KeyValue<string, string>("Retest Die", waferMapsDict[currentLotId][currentWaferIndex].RetestCount.ToString()));
                                if (waferMapsDict[currentLotId][currentWaferIndex].TotalCount != 0)
                                    InfoListView.Items.Add(new KeyValue<string, string>("First Good %", (waferMapsDict[currentLotId][currentWaferIndex].FirstGood * 100.0 / waferMapsDict[currentLotId][currentWaferIndex].TotalCount).ToString("0.00") + "%"));
                                else
                                    InfoListView.Items.Add(new KeyValue<string, string>("First Good %", "NA"));

                                // This division needs no zero check, since it runs only inside the
                                // RetestCount != 0 branch.
                                InfoListView.Items.Add(new KeyValue<string, string>("Retest Good %", (waferMapsDict[currentLotId][currentWaferIndex].RetestGood * 100.0 / waferMapsDict[currentLotId][currentWaferIndex].RetestCount).ToString("0.00") + "%"));

                                // Per-site first and retest yields appear only when retest counts
                                // were kept per site.
                                if (waferMapsDict[currentLotId][currentWaferIndex].RetestCount_Site.Count > 0)
                                {
                                    string firstyield = "";
                                    foreach (byte Site in waferMapsDict[currentLotId][currentWaferIndex].TotalCount_Site.Keys)
                                    {
                                        // Per-site yield is NA when a site has no dies or no good
                                        // dies. Example: 45 good out of 50 shows "S1: 90.00%".
                                        if (waferMapsDict[currentLotId][currentWaferIndex].TotalCount_Site[Site] > 0 && waferMapsDict[currentLotId][currentWaferIndex].FirstGood_Site.ContainsKey(Site) && waferMapsDict[currentLotId][currentWaferIndex].FirstGood_Site[Site] != 0)
                                        {
                                            firstyield += "S" + Site.ToString() + ": " + (waferMapsDict[currentLotId][currentWaferIndex].FirstGood_Site[Site] * 100.0 / waferMapsDict[currentLotId][currentWaferIndex].TotalCount_Site[Site]).ToString("0.00") + "%; ";
                                        }
                                        else
                                        {
                                            firstyield += "S" + Site.ToString() + ": NA" + "; ";
                                        }
                                    }
                                    // Trim removes the trailing space and TrimEnd the last ';' of
                                    // the joined "S…; " list.
                                    firstyield = firstyield.Trim().TrimEnd(';');
                                    InfoListView.Items.Add(new KeyValue<string, string>("First Yield by Site", firstyield));

                                    string retestyield = "";
                                    // Retest yield by site divides RetestGood_Site by
                                    // RetestCount_Site and lists the sites that RetestCount_Site
                                    // holds, e.g. 18 good of 20 retested gives "S1: 90.00%".
                                    foreach (byte Site in waferMapsDict[currentLotId][currentWaferIndex].RetestCount_Site.Keys)
                                    {
                                        if (waferMapsDict[currentLotId][currentWaferIndex].RetestCount_Site[Site] > 0 && waferMapsDict[currentLotId][currentWaferIndex].RetestGood_Site.ContainsKey(Site) && waferMapsDict[currentLotId][currentWaferIndex].RetestGood_Site[Site] != 0)
                                        {
                                            retestyield += "S" + Site.ToString() + ": " + (waferMapsDict[currentLotId][currentWaferIndex].RetestGood_Site[Site] * 100.0 / waferMapsDict[currentLotId][currentWaferIndex].RetestCount_Site[Site]).ToString("0.00") + "%; ";
                                        }
                                        else
                                        {
                                            retestyield += "S" + Site.ToString() + ": NA" + "; ";
                                        }
                                    }
                                    retestyield = retestyield.Trim().TrimEnd(';');
                                    InfoListView.Items.Add(new KeyValue<string, string>("Retest Yield by Site", retestyield));
                                }
                            }
                            if (waferMapsDict[currentLotId][currentWaferIndex].TotalCount_Site.Count > 0)
                            {
                                string yield = "";
                                // Overall yield by site divides GoodCount_Site by TotalCount_Site
                                // for each site in TotalCount_Site.
                                foreach (byte Site in waferMapsDict[currentLotId][currentWaferIndex].TotalCount_Site.Keys)
                                {
                                    if (waferMapsDict[currentLotId][currentWaferIndex].TotalCount_Site[Site] > 0 && waferMapsDict[currentLotId][currentWaferIndex].GoodCount_Site.ContainsKey(Site) && waferMapsDict[currentLotId][currentWaferIndex].GoodCount_Site[Site] != 0)
                                    {
                                        yield += "S" + Site.ToString() + ": " + (waferMapsDict[currentLotId][currentWaferIndex].GoodCount_Site[Site] * 100.0 / waferMapsDict[currentLotId][currentWaferIndex].TotalCount_Site[Site]).ToString("0.00") + "%; ";
                                    }
                                    else
                                    {
                                        yield += "S" + Site.ToString() + ": NA" + "; ";
                                    }
                                }
                                yield = yield.Trim().TrimEnd(';');
                                InfoListView.Items.Add(new KeyValue<string, string>("Yield by Site", yield));
                            }
                        }
                    }
                }
            }

        }

        private void AdjustInfoCanvas()
        {
            if (waferMapsDict.ContainsKey(currentLotId))
            {
                if (waferMapsDict[currentLotId].Count > 0)
                {
                    // Counts are inclusive. Example: X from -5 to 5 gives 11 columns.
                    mapXCount = waferMapsDict[currentLotId][currentWaferIndex].MaxXCoord - waferMapsDict[currentLotId][currentWaferIndex].MinXCoord + 1;
                    mapYCount = waferMapsDict[currentLotId][currentWaferIndex].MaxYCoord - waferMapsDict[currentLotId][currentWaferIndex].MinYCoord + 1;

                    // The notch is copied on each call, so a wafer rotated by
                    // RotateMapButton_Click draws its new notch.
                    waferNotch = waferMapsDict[currentLotId][currentWaferIndex].WaferNotch;

                    // Any wafer change resets the view to the whole map at scale 1.0 and disables
                    // undo, because undo entries refer to the previous map.
                    viewXStart = 0;
                    viewXEnd = mapXCount;
                    viewYStart = 0;
                    viewYEnd = mapYCount;

                    // The zoom centre starts at the middle of the map, e.g. 120 columns put it at
                    // column 60.
                    zoomCenterX = mapXCount / 2;
                    zoomCenterY = mapYCount / 2;

                    zoomScale = 1.0;

                    ToolUndoInk.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Clears and rebuilds the canvas for the current view window and enables inking only for
        /// SORT maps.
        /// </summary>
        private void AddMapBlocks(Canvas MapCnv, WaferMapData wfdfObj)
        {
            // The wait cursor shows while the blocks are rebuilt on the UI thread and returns to
            // the arrow at the end.
            Cursor = Cursors.Wait;
            MapCnv.Children.Clear();

            // The die size comes from the canvas size at draw time, so a resize followed by a
            // redraw rescales every block.
            double WndWidth = MapCnv.ActualWidth;
            double WndHeight = MapCnv.ActualHeight;
            // Ink controls follow the map type of the wafer being drawn; non-SORT maps also lose
            // undo.
            if (wfdfObj.MapType == MapTypes.Bin)
            {
                ToolInk.IsEnabled = true;
                InkBins.IsEnabled = true;
            }
            else
            {
                ToolInk.IsEnabled = false;
                InkBins.IsEnabled = false;
                ToolUndoInk.IsEnabled = false;
            }
            // A wafer without MapTable draws no dies but still gets the notch marker at full view.
            if (wfdfObj.MapTable != null)
            {
                Add_MapBlocks(MapCnv, WndWidth, WndHeight, wfdfObj);
            }
             
            // The notch marker is drawn only at full view. It is the last child of the canvas,
            // which the reverse loops skip.
            if (zoomScale == 1)
            {
                System.Windows.Shapes.Path NotchPath = Add_NotchDirection(WndWidth, WndHeight, waferNotch);
                Canvas.SetTop(NotchPath, 0);
                Canvas.SetLeft(NotchPath, 0);
                MapCnv.Children.Add(NotchPath);
            }
            Cursor = Cursors.Arrow;
        }

        private void Add_MapBlocks(Canvas MapCnv, double windowWidth, double windowHeight, WaferMapData wfdfObj)
        {
            // mapOrigin is reset on every draw. With originLocation 0 it is taken from the first
            // letters of FlatNotchLoc and ProberType: D+R→1, D+L→4, U+R→2, U+L→3. Any other
            // combination stays at 1.
            mapOrigin = 1;
            if (originLocation == 0)
            {
                if (wfdfObj.WaferInfoDict.ContainsKey("FlatNotchLoc") && wfdfObj.WaferInfoDict.ContainsKey("ProberType"))
                {
                    string flatNotchLoc = wfdfObj.WaferInfoDict["FlatNotchLoc"].ToString();
                    string proberType = wfdfObj.WaferInfoDict["ProberType"].ToString();
                    if ((!string.IsNullOrEmpty(flatNotchLoc)) && (!string.IsNullOrEmpty(proberType)))
                    {
                        char flatNotch = flatNotchLoc[0];
                        char prober = proberType[0];
                        if (prober == 'D')
                        {
                            if (flatNotch == 'R')
                                mapOrigin = 1;
                            else if (flatNotch == 'L')
                                mapOrigin = 4;
                        }
                        else if (prober == 'U')
                        {
                            if (flatNotch == 'R')
                                mapOrigin = 2;
                            else if (flatNotch == 'L')
                                mapOrigin = 3;
                        }

                    }
                }
            }
            else
            {
                mapOrigin = originLocation;
            }       

            // This is the pixel pitch of one die in the visible window. Example: 600 px across 120
            // columns gives 5 px per die. The block is drawn 2 px narrower (3 px), which leaves a
            // visible gap.
            double dieXIntUnit = windowWidth / (viewXEnd - viewXStart);
            double dieYIntUnit = windowHeight / (viewYEnd - viewYStart);

            // With the reversals below, the smallest visible coordinates land at the top-left for
            // origin 1, bottom-left for 2, bottom-right for 3 and top-right for 4.
            for (int Yindex = viewYStart; Yindex < viewYEnd; Yindex++)          // YOffset index
            {
                // The +1 keeps blocks off the canvas edge. For origins 2 and 3 the row order is
                // reversed, so the first visible row is drawn at the bottom.
                double YOffset = (Yindex - viewYStart) * dieYIntUnit + 1;
                if (mapOrigin == 2 || mapOrigin == 3)
                {
                    YOffset = (viewYEnd - Yindex - 1) * dieYIntUnit + 1;
                }

                for (int Xindex = viewXStart; Xindex < viewXEnd; Xindex++)       // XOffset index
                {
                    double XOffset = (Xindex - viewXStart) * dieXIntUnit + 1;
                    if (mapOrigin == 3 || mapOrigin == 4)
                    {
                        // For origins 3 and 4 the column order is reversed, so the first visible
                        // column is drawn at the right edge.
                        XOffset = (viewXEnd - Xindex - 1) * dieXIntUnit;
                    }

                    // The stroke is black but zero wide. Selection shows by setting
                    // StrokeThickness to 1, and every selection, legend and ink routine tests for
                    // that value.
                    Rectangle DieBlock = new Rectangle();
                    DieBlock.Stroke = Brushes.Black;
                    DieBlock.StrokeThickness = 0;
                    // Width and height are never set below 1 px, so dense maps still show every
                    // die.
                    if (dieXIntUnit - 2 > 1)
                        DieBlock.Width = dieXIntUnit - 2;
                    else
                        DieBlock.Width = 1;
                    if (dieYIntUnit - 2 > 1)
                        DieBlock.Height = dieYIntUnit - 2;
                    else
                        DieBlock.Height = 1;

                    // MapTable is indexed row = Y, column = X, both relative to MinYCoord and
                    // MinXCoord. The tooltip adds the minimums back to show the real coordinates.
                    object dieValObj = wfdfObj.MapTable.Rows[Yindex][Xindex];
                    // DBNull marks a position with no die. It is drawn white, gets no Tag and no
                    // mouse handlers, so it cannot be selected or inked.
                    if (dieValObj == DBNull.Value)
                    {
                        DieBlock.Fill = Brushes.White;
                        DieBlock.ToolTip = "X:" + (Xindex + wfdfObj.MinXCoord).ToString() + ",Y:" + (Yindex + wfdfObj.MinYCoord).ToString();
                    }
                    else
                    {
                        if ((wfdfObj.MapType == MapTypes.Parametric))
                        {
                            // Parametric MapTable cells hold floats and SORT or Count cells hold
                            // ushorts; a cell of another type makes these casts throw.
                            float paramVal = (float)dieValObj;
                            ushort binVal = 0;
                            // Picks the index of the first range boundary greater than the value.
                            // Example: boundaries 0,1,…,10 give 3.5 → 4, -1 → 0 and 12 → 11 (past
                            // the end). Index 11 exists in binBrushDict because of the extra entry
                            // added after the loop in Adjust_ColorScheme.
                            for (binVal = 0; binVal < paramRangeList.Count; binVal++)
                            {
                                if (paramVal < paramRangeList[binVal])
                                {
                                    break;
                                }
                            }
                            DieBlock.Fill = binBrushDict[binVal];
                            DieBlock.ToolTip = "X:" + (Xindex + wfdfObj.MinXCoord).ToString() + ",Y:" + (Yindex + wfdfObj.MinYCoord).ToString();
                            // The value follows a newline, so when its text has no comma this
                            // tooltip splits on ',' into two parts, and Die_Painter and
                            // Die_SelectedArea add parametric dies to no coordinate list.
                            DieBlock.ToolTip += "\nValue: " + dieValObj.ToString() + wfdfObj.Unit;
                            // The Tag is the bucket index, which Legend_MouseDown and
                            // Color_Selected compare with the legend Tag.
                            DieBlock.Tag = binVal;
                            DieBlock.MouseDown += Die_Inker;
                            DieBlock.MouseEnter += Die_Painter;
                        }
                        else
                        {
                            ushort DieBin = (ushort)dieValObj;
                            DieBlock.Fill = binBrushDict[DieBin];
                            DieBlock.ToolTip = "X:" + (Xindex + wfdfObj.MinXCoord).ToString() + ",Y:" + (Yindex + wfdfObj.MinYCoord).ToString();
                            // The SORT tooltip has the form "X:3,Y:4,Bin:7", three parts on ','.
                            // The selection, ink and undo code read the coordinates back from this
                            // shape.
                            DieBlock.ToolTip += ",Bin:" + dieValObj.ToString();
                            // "X,Y" in real coordinates is the key shared by selectedDieList,
                            // inkedDieList and undoInkDict, so selection and ink survive a redraw.
                            string XYKeyString = (Xindex + wfdfObj.MinXCoord).ToString() + "," + (Yindex + wfdfObj.MinYCoord).ToString();
                            if (selectedDieList.Contains(XYKeyString))
                                DieBlock.StrokeThickness = 1;

                            // Inked dies show the hatched brush for their current bin in place of
                            // the plain fill.
                            if (inkedDieList.Contains(XYKeyString))
                            {
                                DieBlock.Fill = inkBrushDict[DieBin];
                            }

                            // The Tag is the bin as a ushort; InkCustBin_Click and
                            // InkUndoButton_Click cast it back.
                            DieBlock.Tag = DieBin;
                            DieBlock.MouseDown += Die_Inker;
                            DieBlock.MouseEnter += Die_Painter;
                        }
                    }
                    Canvas.SetLeft(DieBlock, XOffset);
                    Canvas.SetTop(DieBlock, YOffset);
                    MapCnv.Children.Add(DieBlock);
                }
            }
        }

        private System.Windows.Shapes.Path Add_NotchDirection(double widthUnit, double heightUnit, NotchDirection WaferNotch)
        {
            // The notch is a line path from one side point through the canvas centre to the other.
            // Its span is a fifth of the side it sits on. The 3 px inset keeps it inside the clip.
            double NotchWidth = widthUnit / 5;
            double PointA1 = widthUnit / 2 + NotchWidth / 2;
            double PointA2 = heightUnit - 3;
            double PointB1 = widthUnit / 2 - NotchWidth / 2;
            double PointB2 = heightUnit - 3;

            // UP, the default, keeps both end points 3 px above the bottom edge, and DOWN puts
            // them 3 px below the top. Example: a 500 px wide canvas gives a 100 px span from x
            // 200 to x 300.
            if (WaferNotch == NotchDirection.LEFT)
            {
                NotchWidth = heightUnit / 5;
                PointA1 = 3;
                PointA2 = heightUnit / 2 + NotchWidth / 2;
                PointB1 = 3;
                PointB2 = heightUnit / 2 - NotchWidth / 2;
            }
            else if (WaferNotch == NotchDirection.RIGHT)
            {
                NotchWidth = heightUnit / 5;
                PointA1 = widthUnit - 3;
                PointA2 = heightUnit / 2 - NotchWidth / 2;
                PointB1 = widthUnit - 3;
                PointB2 = heightUnit / 2 + NotchWidth / 2;
            }
            else if (WaferNotch == NotchDirection.DOWN)
            {
                NotchWidth = widthUnit / 5;
                PointA1 = widthUnit / 2 - NotchWidth / 2;
                PointA2 = 3;
                PointB1 = widthUnit / 2 + NotchWidth / 2;
                PointB2 = 3;
            }
            else if (WaferNotch == NotchDirection.UP)
            {
                NotchWidth = widthUnit / 5;
                PointA1 = widthUnit / 2 + NotchWidth / 2;
                PointA2 = heightUnit - 3;
                PointB1 = widthUnit / 2 - NotchWidth / 2;
                PointB2 = heightUnit - 3;
            }

            System.Windows.Shapes.Path NotchPath = new System.Windows.Shapes.Path();
            // The path text is assembled from table strings around the two end points and the
            // canvas centre, then parsed into geometry.
            NotchPath.Data = Geometry.Parse(StringTable.mDKWwM2ogx(3496) + PointA1.ToString() + "," + PointA2.ToString() + StringTable.mDKWwM2ogx(3504) + (widthUnit / 2).ToString() + "," + (heightUnit / 2).ToString() + StringTable.mDKWwM2ogx(3514) + PointB1.ToString() + "," + PointB2.ToString() + StringTable.mDKWwM2ogx(3532));
            NotchPath.StrokeThickness = 2;
            NotchPath.Stroke = Brushes.LightGoldenrodYellow;
            return NotchPath;
        }

        // Mouse Functions
        private void Die_Painter(object DieBlockObj, MouseEventArgs MouseArgs)
        {
            if (MouseArgs.LeftButton == MouseButtonState.Pressed)
            {
                Rectangle DieBlock = (Rectangle)DieBlockObj;
                DieBlock.StrokeThickness = 1;
                string SelectedXYCoord = DieBlock.ToolTip.ToString();
                string[] XyCoordsSplitAry = SelectedXYCoord.Split(',');
                // A tooltip is used only when splitting on ',' gives more than two parts. The X
                // and Y text is always taken from the first two parts.
                if (XyCoordsSplitAry.Length > 2)
                {
                    string XCoordStr = XyCoordsSplitAry[0].Replace("X:", "").Trim();
                    string YCoordStr = XyCoordsSplitAry[1].Replace("Y:", "").Trim();
                    selectedDieList.Add(XCoordStr + "," + YCoordStr);
                    if (lastSelectedDie != null)
                    {
                        string XYCoord = lastSelectedDie.ToolTip.ToString();
                        string[] XYCoordSplitAry = XYCoord.Split(',');
                        if (XyCoordsSplitAry.Length > 2)
                        {
                            string PreXCoordStr = XYCoordSplitAry[0].Replace("X:", "").Trim();
                            string PreYCoordStr = XYCoordSplitAry[1].Replace("Y:", "").Trim();
                            int PreXCoord = int.Parse(PreXCoordStr);
                            int PreYCoord = int.Parse(PreYCoordStr);
                            int XCoord = int.Parse(XCoordStr);
                            int YCoord = int.Parse(YCoordStr);
                            // The bounds start at the anchor and widen to the current die.
                            // Example: anchor (2,3) and current (5,1) give X 2..5 and Y 1..3, both
                            // inclusive.
                            int XCoordMin = PreXCoord;
                            int XCoordMax = PreXCoord;
                            int YCoordMin = PreYCoord;
                            int YCoordMax = PreYCoord;
                            if (XCoord > PreXCoord)
                            {                                
                                XCoordMax = XCoord;
                            }
                            else
                            {                                
                                XCoordMin = XCoord;
                            }
                            if (YCoord > PreYCoord)
                            {                               
                                YCoordMax = YCoord;
                            }
                            else
                            {                                
                                YCoordMin = YCoord;
                            }

                            // Counting down from Count - 2 leaves out the last child. At full view
                            // that child is the notch Path, which is added after all die
                            // rectangles. The cast to Rectangle below relies on every other child
                            // being a die block.
                            for (int childIndex = MapCnv.Children.Count - 2; childIndex >= 0; childIndex--)
                            {
                                UIElement element = MapCnv.Children[childIndex];
                                Rectangle block = (Rectangle)element;
                                // Only tooltips with a non-empty third part, the SORT form, count
                                // as dies here; white empty positions have two parts and are
                                // passed over.
                                if  (block.ToolTip != null)
                                {
                                    string blockToolTip = block.ToolTip.ToString();
                                    string[] blockToolTipSplitAry = blockToolTip.Split(',');
                                    if (blockToolTipSplitAry.Length > 2)
                                    {
                                        if (!string.IsNullOrEmpty(blockToolTipSplitAry[2].Trim()))
                                        {
                                            string blockXCoordStr = blockToolTipSplitAry[0].Trim().ToString().Replace("X:", "");
                                            string blockYCoordStr = blockToolTipSplitAry[1].Trim().ToString().Replace("Y:", "");
                                            if ((!string.IsNullOrEmpty(blockXCoordStr)) && (!string.IsNullOrEmpty(blockYCoordStr)))
                                            {
                                                int blockXCoord = int.Parse(blockXCoordStr);
                                                int blockYCoord = int.Parse(blockYCoordStr);

                                                if (blockXCoord >= XCoordMin && blockXCoord <= XCoordMax && blockYCoord >= YCoordMin && blockYCoord <= YCoordMax)
                                                {
                                                    block.StrokeThickness = 1;
                                                    selectedDieList.Add(blockXCoordStr + "," + blockYCoordStr);
                                                }
                                            }
                                        }                                        
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Toggles one die. Selecting makes it the anchor for range selection in Die_Painter, and
        /// deselecting clears the anchor.
        /// </summary>
        private void Die_SelectedArea(Rectangle DieBlock)
        {
            // StrokeThickness 1 is the selected state, so this branch deselects the die.
            if (DieBlock.StrokeThickness == 1)
            {
                DieBlock.StrokeThickness = 0;
                lastSelectedDie = null;
                string SelectedXYCoord = DieBlock.ToolTip.ToString();
                string[] XyCoordsSplitAry = SelectedXYCoord.Split(',');
                if (XyCoordsSplitAry.Length > 2)
                {
                    string XCoordStr = XyCoordsSplitAry[0].Replace("X:", "").Trim();
                    string YCoordStr = XyCoordsSplitAry[1].Replace("Y:", "").Trim();
                    selectedDieList.Remove(XCoordStr + "," + YCoordStr);
                }
            }
            else
            {
                DieBlock.StrokeThickness = 1;

                lastSelectedDie = DieBlock;

                string SelectedXYCoord = DieBlock.ToolTip.ToString();
                string[] XyCoordsSplitAry = SelectedXYCoord.Split(',');
                if (XyCoordsSplitAry.Length > 2)
                {
                    string XCoordStr = XyCoordsSplitAry[0].Replace("X:", "").Trim();
                    string YCoordStr = XyCoordsSplitAry[1].Replace("Y:", "").Trim();
                    selectedDieList.Add(XCoordStr + "," + YCoordStr);
                }
            }
        }

        /// <summary>
        /// The left button toggles a die. The right button clears the whole selection.
        /// </summary>
        private void Die_Inker(object DieBlockObj, MouseEventArgs MouseArgs)
        {
            if (MouseArgs.LeftButton == MouseButtonState.Pressed)
            {
                Rectangle DieBlock = (Rectangle)DieBlockObj;
                Die_SelectedArea(DieBlock);
                // The status bar shows the clicked die's tooltip text.
                StatusLabel.Content = DieBlock.ToolTip.ToString();
            }
            else if (MouseArgs.RightButton == MouseButtonState.Pressed)
            {
                // A right click clears every outline, the legend selection, the stored selection
                // list and the anchor.
                for (int childIndex = MapCnv.Children.Count - 2; childIndex >= 0; childIndex--)
                {
                    UIElement element = MapCnv.Children[childIndex];
                    Rectangle block = (Rectangle)element;
                    block.StrokeThickness = 0;
                }
                LegendListBox.UnselectAll();
                selectedDieList.Clear();
                lastSelectedDie = null;
                StatusLabel.Content = "Selected Area Cleared";
            }
        }

        // Events
        private void Windows_Loaded(object windows, RoutedEventArgs windowArgs)
        {
            // The map column width is set to the window height so the canvas starts roughly
            // square.
            MainGrid.ColumnDefinitions[0].Width = new GridLength(MainWin.ActualHeight, GridUnitType.Pixel);

            // Same order as a wafer change: selectors, view extents, colours, palette, legend, ink
            // targets and info rows. AdjusrInfoListView also resets currentLotId to the first lot
            // listed.
            AdjusrInfoListView();

            AdjustInfoCanvas();

            Adjust_ColorScheme();

            Adjust_ColorPalette();

            Adjust_LegendListBox();

            Adjust_BinInker();

            AdjustInfoListView();

            if (waferMapsDict.ContainsKey(currentLotId))
                StatusLabel.Content = "Lot ID: " + waferMapsDict[currentLotId][currentWaferIndex].WAFER_ID + " Wafer ID: " + currentLotId + " is loaded";

            // Resize and colour handlers are attached only after the first setup, so building the
            // controls does not trigger redraws or recolouring.
            MapCnv.SizeChanged += Canvas_SizeChanged;

            ColorSelector.SelectionChanged += Color_Selected;

            // Plug-in buttons are built before the ink rules are loaded.
            StartMapChooserStuff();

            LoadInkRules();
        }

        private void Canvas_SizeChanged(object canvas, SizeChangedEventArgs sizeArgs)
        {
            // canvasLoaded prevents drawing before the canvas has a size.
            if (waferMapsDict.ContainsKey(currentLotId) && waferMapsDict[currentLotId].Count > 0 && canvasLoaded)
            {
                // The redraw is queued, so each quick size change queues one full rebuild of the
                // canvas.
                Action<Canvas, WaferMapData> DelAddMapBlocks = new Action<Canvas, WaferMapData>(AddMapBlocks);
                MapCnv.Dispatcher.BeginInvoke(DelAddMapBlocks, MapCnv, waferMapsDict[currentLotId][currentWaferIndex]);
            }
        }

        private void Windows_SizeChanged(object window, SizeChangedEventArgs args)
        {
            if (lotViewShown)
            {
                // With the side panel shown, the map column is resized only on maximize, matching
                // it to the window height.
                if (WindowState == WindowState.Maximized)
                {
                    MainGrid.ColumnDefinitions[0].Width = new GridLength(MainWin.ActualHeight, GridUnitType.Pixel);
                }
            }
            else
            {
                // With the lot view hidden the map takes the whole window width less 20 px.
                MainGrid.ColumnDefinitions[0].Width = new GridLength(MainWin.ActualWidth - 20, GridUnitType.Pixel);
            }
        }

        private void Canvas_Loaded(object Canvas, RoutedEventArgs CanvasArgs)
        {
            if (waferMapsDict.ContainsKey(currentLotId))
            {
                if (waferMapsDict[currentLotId].Count > 0)
                {
                    Action<Canvas, WaferMapData> DelAddMapBlocks = new Action<Canvas, WaferMapData>(AddMapBlocks);
                    MapCnv.Dispatcher.BeginInvoke(DelAddMapBlocks, MapCnv, waferMapsDict[currentLotId][currentWaferIndex]);

                    this.Title = "MapViewer-" + currentLotId;
                }
            }
            // This is set after the first queued draw, so SizeChanged and wheel events redraw only
            // from here on.
            canvasLoaded = true;
        }

        private void MapCnv_MouseEnter(object canvas, MouseEventArgs mouseArgs)
        {
        }

        private void MapCnv_MouseWheel(object canvas, MouseWheelEventArgs mouseArgs)
        {
            if (waferMapsDict.ContainsKey(currentLotId) && waferMapsDict[currentLotId].Count > 0 && canvasLoaded)
            {
                // The mouse position is in canvas pixels.
                Point p = mouseArgs.GetPosition(MapCnv);
                double XCoordX = p.X;
                double YCoordY = p.Y;

                // Maps the mouse pixel back to a map column or row inside the current view.
                // Example: width 600 px, mapXCount 120, zoomScale 1.0, mouse at x = 300 gives
                // column 0 + 300 * 1 * 120 / 600 = 60.
                zoomCenterX = viewXStart + (int)(XCoordX * zoomScale * mapXCount / MapCnv.ActualWidth);
                zoomCenterY = viewYStart + (int)(YCoordY * zoomScale * mapYCount / MapCnv.ActualHeight);
                // Origins 2 and 3 draw rows bottom-up, so Y is counted back from viewYEnd to match
                // the drawing in Add_MapBlocks.
                if (mapOrigin == 2 || mapOrigin == 3)
                {
                    zoomCenterY = viewYEnd - (int)(YCoordY * zoomScale * mapYCount / MapCnv.ActualHeight);
                }
                // Origins 3 and 4 draw columns right-to-left, so X is counted back from viewXEnd.
                if (mapOrigin == 3 || mapOrigin == 4)
                {
                    zoomCenterX = viewXEnd - (int)(XCoordX * zoomScale * mapXCount / MapCnv.ActualWidth);
                }

                bool ResizeMapFlag = true;

                // A positive Delta (wheel forward) zooms in and a negative one zooms out, one 0.25
                // step per event.
                if (mouseArgs.Delta > 0)
                {
                    // The scale steps 1.0 → 0.75 → 0.5 → 0.25. The check allows one more step only
                    // while the scale is at least 0.5, so 0.25 is the deepest zoom.
                    if (zoomScale >= 0.5)
                    {
                        zoomScale -= 0.25;
                    }
                    else
                    {
                        ResizeMapFlag = false;
                        StatusLabel.Content = "Maximum zoom in!";
                    }
                }
                else
                {
                    if (zoomScale < 1)
                    {
                        zoomScale += 0.25;
                    }
                    else
                    {
                        ResizeMapFlag = false;
                        StatusLabel.Content = "Orginal size! Maximum zoom out!";
                    }
                }

                if (ResizeMapFlag)
                {
                    // Returning to 1.0 restores the full map exactly instead of recomputing it
                    // from a rounded centre.
                    if (zoomScale == 1)
                    {
                        viewXStart = 0;
                        viewXEnd = mapXCount;
                        viewYStart = 0;
                        viewYEnd = mapYCount;
                    }
                    else
                    {
                        // The view spans zoomScale of the map, centred on the mouse. Example:
                        // mapXCount 120, scale 0.5, centre 20 gives start -10. That is clamped to
                        // 0, and the end becomes 0 + 60 = 60, so the window width is kept.
                        viewXStart = (int)(zoomCenterX - zoomScale * mapXCount * 0.5);
                        viewXEnd = (int)(zoomCenterX + zoomScale * mapXCount * 0.5);

                        if (viewXStart < 0)
                        {
                            viewXStart = 0;
                            viewXEnd = (int)(viewXStart + zoomScale * mapXCount);
                        }
                        else if (viewXEnd > mapXCount)
                        {
                            viewXEnd = mapXCount;
                            viewXStart = (int)(viewXEnd - zoomScale * mapXCount);
                        }

                        // Rows are fitted like columns. Example: 100 rows, scale 0.75 and centre
                        // 90 give 52..127; the end is clamped to 100 and the start becomes 100 −
                        // 75 = 25.
                        viewYStart = (int)(zoomCenterY - zoomScale * mapYCount * 0.5);
                        viewYEnd = (int)(zoomCenterY + zoomScale * mapYCount * 0.5);

                        if (viewYStart < 0)
                        {
                            viewYStart = 0;
                            viewYEnd = (int)(viewYStart + zoomScale * mapYCount);
                        }
                        else if (viewYEnd > mapYCount)
                        {
                            viewYEnd = mapYCount;
                            viewYStart = (int)(viewYEnd - zoomScale * mapYCount);
                        }
                    }

                    // Drawing is queued on the dispatcher rather than run inline, so the canvas is
                    // rebuilt after the current input event finishes.
                    Action<Canvas, WaferMapData> DelAddMapBlocks = new Action<Canvas, WaferMapData>(AddMapBlocks);
                    MapCnv.Dispatcher.BeginInvoke(DelAddMapBlocks, MapCnv, waferMapsDict[currentLotId][currentWaferIndex]);

                    StatusLabel.Content = "Center (X,Y) = " + zoomCenterX.ToString() + ", " + zoomCenterY.ToString();
                    // The status line shows the centre and the visible index ranges, followed by a
                    // table string.
                    StatusLabel.Content += "      X:" + viewXStart.ToString() + "-" + viewXEnd.ToString() + ",  Y:" + viewYStart.ToString() + "-" + viewYEnd.ToString() + StringTable.mDKWwM2ogx(4326);
                }
            }
        }

        /// <summary>
        /// Outlines all dies whose Tag matches the legend entry and clears the rest. Only
        /// parametric maps report a count.
        /// </summary>
        private void Legend_MouseDown(object blockObj, MouseButtonEventArgs mouseArgs)
        {
            StackPanel legendBlock = (StackPanel)blockObj;
            if (legendBlock.Tag != null)
            {
                string legendTagStr = legendBlock.Tag.ToString().Trim();
                if (!string.IsNullOrEmpty(legendTagStr))
                {
                    // The Tag must parse as a ushort; both bin values and bucket indexes do.
                    ushort padID = ushort.Parse(legendTagStr);
                    int count = 0;
                    for (int childIndex = MapCnv.Children.Count - 2; childIndex >= 0; childIndex--)
                    {
                        UIElement element = MapCnv.Children[childIndex];
                        Rectangle block = (Rectangle)element;
                        if (block.Tag != null)
                        {
                            string blockTag = block.Tag.ToString();
                            // Matching is by Tag text, so a die with ushort Tag 7 matches a legend
                            // whose Tag is the int 7.
                            if (blockTag == legendTagStr)
                            {
                                // Matching dies are outlined but not added to selectedDieList.
                                // InkCustBin_Click inks by outline, so it inks them, but a redraw
                                // drops the outline.
                                block.StrokeThickness = 1;
                                if (waferMapsDict[currentLotId][currentWaferIndex].MapType == MapTypes.Parametric)
                                {
                                    count++;
                                }
                            }
                            else
                            {
                                block.StrokeThickness = 0;
                            }
                        }
                    }
                    if (waferMapsDict[currentLotId][currentWaferIndex].MapType == MapTypes.Parametric)
                    {
                        StatusLabel.Content = "Number of dies selected: " + count.ToString() + "/" + waferMapsDict[currentLotId][currentWaferIndex].TotalCount.ToString();
                    }
                }
            }
        }

        // ComboBox
        private void Legend_Selected(object senderObj, SelectionChangedEventArgs eventArgs)
        {
        }

        // Event
        private void Legend_KeyDown(object senderObj, KeyEventArgs eventArgs)
        {

        }

        /// <summary>
        /// Returns a folder path ending in '\', or null on cancel.
        /// </summary>
        private string SaveFolderSelector()
        {
            // A new dialog is made on each call, starting at the last folder used.
            System.Windows.Forms.FolderBrowserDialog SaveFileLocDlg = new System.Windows.Forms.FolderBrowserDialog();
            if (!string.IsNullOrEmpty(lastSaveFolder))
            {
                SaveFileLocDlg.SelectedPath = lastSaveFolder;
            }
            System.Windows.Forms.DialogResult DlgResult = SaveFileLocDlg.ShowDialog();
            // lastSaveFolder is updated even on cancel, so the next dialog opens where this one
            // was left.
            string FolderLocation = lastSaveFolder = SaveFileLocDlg.SelectedPath;
            if (DlgResult == System.Windows.Forms.DialogResult.Cancel)
                FolderLocation = null;
            else
            {
                // A trailing backslash lets callers append a file name directly.
                if (FolderLocation != "" && !FolderLocation.EndsWith("\\"))
                    FolderLocation += "\\";
            }

            return FolderLocation;
        }

        private string SaveFileSelector(string Fileextension)
        {
            // Suggested name: a prefix chosen by map type, the lot, a separator and, unless the
            // filter has the marker, the selected wafer, with "_-_" shortened to "-".
            string SaveFileName = StringTable.mDKWwM2ogx(4418);
            if (waferMapsDict[currentLotId][currentWaferIndex].MapType == Dalderen.MapTypes.Count)
                SaveFileName = StringTable.mDKWwM2ogx(4440);
            if (waferMapsDict[currentLotId][currentWaferIndex].MapType == Dalderen.MapTypes.Parametric)
                SaveFileName = StringTable.mDKWwM2ogx(4466);
            SaveFileName += currentLotId + StringTable.mDKWwM2ogx(4498);
            // The wafer ID is appended to the suggested name only when the filter text lacks the
            // given marker.
            if (!Fileextension.Contains(StringTable.mDKWwM2ogx(4504)))
            {
                ListBoxItem WaferObj = (ListBoxItem)WaferSelector.SelectedItem;
                SaveFileName += WaferObj.Content?.ToString();
            }

            Microsoft.Win32.SaveFileDialog TotalSummaryDlg = new Microsoft.Win32.SaveFileDialog();
            TotalSummaryDlg.Filter = Fileextension;
            TotalSummaryDlg.FileName = SaveFileName.Replace("_-_", "-");
            SaveFileName = null;
            // In WPF, ShowDialog returns bool?. Cancel gives false, and the method then returns
            // null.
            if (TotalSummaryDlg.ShowDialog().Value)
            {
                SaveFileName = TotalSummaryDlg.FileName;
            }

            return SaveFileName;
        }

        private void ShowAbout_Click(object infoBtnObj, RoutedEventArgs btnArgs)
        {
            AboutForm aboutForm = new AboutForm();
            aboutForm.ShowDialog();
        }

        private void UnselectDies_Click(object unselectBtnObj, RoutedEventArgs btnArgs)
        {
            for (int childIndex = MapCnv.Children.Count - 2; childIndex >= 0; childIndex--)
            {
                UIElement element = MapCnv.Children[childIndex];
                Rectangle block = (Rectangle)element;
                block.StrokeThickness = 0;
            }
            LegendListBox.UnselectAll();
            selectedDieList.Clear();
            lastSelectedDie = null;
            StatusLabel.Content = "Selected Area Cleared";
        }

        private void InfoListView_SizeChanged(object listViewObj, SizeChangedEventArgs sizeArgs)
        {
            ListView listView = (ListView)listViewObj;
            double listWidth = listView.ActualWidth;
            GridView gridView = listView.View as GridView;
            gridView.Columns[0].Width = listWidth / 2;
            gridView.Columns[1].Width = listWidth / 2;
        }

        private void InfoListView_Loaded(object listViewObj, RoutedEventArgs loadedArgs)
        {
        }

        private void XAxisBottom_Click(object toggleObj, RoutedEventArgs btnArgs)
        {
            if (waferMapsDict.ContainsKey(currentLotId) && waferMapsDict[currentLotId].Count > 0 && canvasLoaded)
            {
                Action<Canvas, WaferMapData> DelAddMapBlocks = new Action<Canvas, WaferMapData>(AddMapBlocks);
                MapCnv.Dispatcher.BeginInvoke(DelAddMapBlocks, MapCnv, waferMapsDict[currentLotId][currentWaferIndex]);
                this.Title = "MapViewer-" + currentLotId;
            }
        }

        private void ExportImage_Click(object SaveImageBtn, RoutedEventArgs btnArgs)
        {
            // The filter string picks the image type; a null name means the dialog was cancelled.
            string SaveFileName = SaveFileSelector(StringTable.mDKWwM2ogx(4722));
            if (SaveFileName != null)
            {
                // The file is created before rendering, so a render failure leaves an empty file.
                FileStream ImageFileStream = new FileStream(SaveFileName, FileMode.Create);
                // The whole map and legend grid is rendered at 96 DPI, so the image size in pixels
                // equals its layout size.
                RenderTargetBitmap targetBitmap = new RenderTargetBitmap((int)MainGrid.ActualWidth, (int)MainGrid.ActualHeight, 96, 96, PixelFormats.Pbgra32);
                // MainGrid is rendered as it is laid out now, so a zoomed view exports zoomed.
                targetBitmap.Render(MainGrid);
                BitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(targetBitmap));
                encoder.Save(ImageFileStream);
                ImageFileStream.Close();
                
                StatusLabel.Content = "PNG saved to " + SaveFileName;
                MessageBox.Show("PNG saved to " + SaveFileName, "Success", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        private void ExportToCsv_Click(object SaveCsvBtn, RoutedEventArgs btnArgs)
        {

            // One workbook per lot is written into the chosen folder.
            if (waferMapsDict[currentLotId].Count > 0)
            {
                bool errorflag = false;
                string SaveFileName = SaveFolderSelector();
                if ((SaveFileName != null) && (SaveFileName != ""))
                {
                    foreach (string LotID in waferMapsDict.Keys)
                    {
                        // The export loop changes currentLotId to each lot in turn and leaves it
                        // at the last one. A lot with fewer wafers than the selected index is
                        // taken at its last wafer. The Adjust_* calls below rebuild colours and
                        // legends for that lot.
                        currentLotId = LotID;
                        currentWaferIndex = Math.Min(currentWaferIndex, waferMapsDict[LotID].Count - 1);
                        DataSet MapsDataSet = new DataSet();
                        Dictionary<string, string> LotInfo = new Dictionary<string, string>();
                        List<Dictionary<string, string>> WaferInfo = new List<Dictionary<string, string>>();
                        List<Dictionary<ushort, int>> BinSumDict = new List<Dictionary<ushort, int>>();
                        List<ushort> AllPassBin = new List<ushort>();

                        DataTable WaferInfoDataTable = new DataTable();
                        WaferInfoDataTable.Columns.Add("Wafer_ID", typeof(string));
                        WaferInfoDataTable.Columns.Add("Lot_ID", typeof(string));
                        WaferInfoDataTable.Columns.Add("Lot_Process", typeof(string));
                        WaferInfoDataTable.Columns.Add("Wf_Process", typeof(string));
                        WaferInfoDataTable.Columns.Add("Total_die", typeof(int));
                        WaferInfoDataTable.Columns.Add("Pass_die", typeof(int));
                        WaferInfoDataTable.Columns.Add("Yield", typeof(string));

                        // The bounds start past any coordinate, so the wafers' own minimum and
                        // maximum are taken.
                        short[] HardXYLimit = new short[4] { short.MaxValue, short.MinValue, short.MaxValue, short.MinValue };
                        WaferMapExcelExporter AutomicReportObj = new WaferMapExcelExporter();
                        // The lot's first wafer decides the workbook kind and the file name
                        // prefix.
                        AutomicReportObj.SetMapType(waferMapsDict[currentLotId][0].MapType);
                        string currentFileName = LotID;
                        switch (AutomicReportObj.MapType())
                        {
                            case MapTypes.Bin:
                                // File name: folder, prefix by map type, the lot with "_-_"
                                // shortened to "-", then an extension from the table.
                                currentFileName = SaveFileName + StringTable.mDKWwM2ogx(4418) + currentFileName.Replace("_-_", "-") + StringTable.mDKWwM2ogx(4944);
                                break;
                            case MapTypes.Count:
                                currentFileName = SaveFileName + StringTable.mDKWwM2ogx(4440) + currentFileName.Replace("_-_", "-") + StringTable.mDKWwM2ogx(4944);
                                break;
                            case MapTypes.Parametric:
                                currentFileName = SaveFileName + StringTable.mDKWwM2ogx(4466) + currentFileName.Replace("_-_", "-") + StringTable.mDKWwM2ogx(4944);
                                break;
                            default:
                                currentFileName = SaveFileName + StringTable.mDKWwM2ogx(4418) + currentFileName.Replace("_-_", "-") + StringTable.mDKWwM2ogx(4944);
                                break;
                        }

                        // These refresh paramLegendDict and the colour ranges for the lot being
                        // exported before its workbook is written.
                        AdjustInfoCanvas();
                        Adjust_ColorScheme();
                        Adjust_LegendListBox();
                        AdjustInfoListView();

                        // Lot info comes from the lot's first wafer; the other wafers' lot info is
                        // not used.
                        LotInfo = waferMapsDict[LotID][0].LotInfoDict;
                        foreach (WaferMapData DieInfoObj in waferMapsDict[LotID])
                        {
                            // HardXYLimit holds {minX, maxX, minY, maxY}. Example: wafers spanning
                            // X −5..5 and −7..3 give −7 and 5.
                            if (DieInfoObj.MaxXCoord > HardXYLimit[1])
                                HardXYLimit[1] = DieInfoObj.MaxXCoord;
                            if (DieInfoObj.MinXCoord < HardXYLimit[0])
                                HardXYLimit[0] = DieInfoObj.MinXCoord;
                            if (DieInfoObj.MaxYCoord > HardXYLimit[3])
                                HardXYLimit[3] = DieInfoObj.MaxYCoord;
                            if (DieInfoObj.MinYCoord < HardXYLimit[2])
                                HardXYLimit[2] = DieInfoObj.MinYCoord;
                            if (DieInfoObj.MapType == MapTypes.Parametric)
                            {
                                // Parametric wafers go into the workbook as bucket index tables
                                // made from their float maps.
                                MapsDataSet.Tables.Add(ToParamBinTable(DieInfoObj));
                            }

                            // Bin sums and wafer info are copied per wafer, so the extra keys
                            // added below do not change the wafer objects.
                            BinSumDict.Add(new Dictionary<ushort, int>(DieInfoObj.BinSumDict));
                            foreach (ushort key in DieInfoObj.PassBinList)
                            {
                                if (!AllPassBin.Contains(key))
                                    AllPassBin.Add(key);
                            }

                            WaferInfo.Add(new Dictionary<string, string>(DieInfoObj.WaferInfoDict));
                            if (DieInfoObj.MapType == MapTypes.Parametric)
                            {
                                // For parametric maps the lot id and both process fields are put
                                // into the wafer info copy; LotInfoDict must hold Lot_Process and
                                // Wf_Process, or the lookup throws.
                                WaferInfo[WaferInfo.Count - 1]["Lot_ID"] = DieInfoObj.LOT_ID;
                                WaferInfo[WaferInfo.Count - 1]["Lot_Process"] = DieInfoObj.LotInfoDict["Lot_Process"];
                                WaferInfo[WaferInfo.Count - 1]["Wf_Process"] = DieInfoObj.LotInfoDict["Wf_Process"];
                            }

                            // Add throws if the wafer info copy already has a TotalDie key; the
                            // copy starts from WaferInfoDict.
                            WaferInfo[WaferInfo.Count - 1].Add("TotalDie", DieInfoObj.TotalCount.ToString());
                            if (DieInfoObj.MapType == MapTypes.Bin)
                            {
                                WaferInfo[WaferInfo.Count - 1].Add("RetestCount", DieInfoObj.RetestCount.ToString());
                                WaferInfo[WaferInfo.Count - 1].Add("GoodCount", DieInfoObj.GoodCount.ToString());
                                WaferInfo[WaferInfo.Count - 1].Add("FailCount", DieInfoObj.FailCount.ToString());
                            }

                            // Bin columns must exist before the row is filled, so the table grows
                            // as each new bin appears.
                            Adjust_BinSumTable(WaferInfoDataTable, DieInfoObj.BinSumDict);
                            DataRow WaferInfoDataRow = WaferInfoDataTable.NewRow();
                            // Example: lot L1 and wafer 03 give Wafer_ID "L1-03".
                            WaferInfoDataRow["Wafer_ID"] = DieInfoObj.LOT_ID + "-" + DieInfoObj.WAFER_ID;
                            WaferInfoDataRow["Lot_ID"] = DieInfoObj.LOT_ID;
                            if (DieInfoObj.LotInfoDict.ContainsKey("Lot_Process"))
                                WaferInfoDataRow["Lot_Process"] = DieInfoObj.LotInfoDict["Lot_Process"];
                            if (DieInfoObj.WaferInfoDict.ContainsKey("Wf_Process"))
                                WaferInfoDataRow["Wf_Process"] = DieInfoObj.WaferInfoDict["Wf_Process"];
                            WaferInfoDataRow["Total_die"] = DieInfoObj.TotalCount;
                            WaferInfoDataRow["Pass_die"] = DieInfoObj.GoodCount;
                            // Non-SORT rows keep the yield "0"; SORT rows with no dies keep it
                            // too.
                            WaferInfoDataRow["Yield"] = "0";
                            if (DieInfoObj.MapType == MapTypes.Bin)
                            {
                                if (DieInfoObj.TotalCount != 0)
                                    WaferInfoDataRow["Yield"] = (DieInfoObj.GoodCount * 100.0 / DieInfoObj.TotalCount).ToString("0.00") + "%";
                            }
                            foreach (ushort key in DieInfoObj.BinSumDict.Keys)
                            {
                                WaferInfoDataRow["Bin " + key.ToString()] = DieInfoObj.BinSumDict[key];
                            }
                            WaferInfoDataTable.Rows.Add(WaferInfoDataRow);

                            if (DieInfoObj.MapType != MapTypes.Parametric)
                            {
                                
                                // The wafer's own MapTable is renamed in place, and the new name
                                // stays after the export.
                                DieInfoObj.MapTable.TableName = DieInfoObj.LOT_ID + "_" + DieInfoObj.MapTable.TableName;
                                DieInfoObj.MapTable.TableName = DieInfoObj.MapTable.TableName.Replace("_-_", "");
                                MapsDataSet.Tables.Add(DieInfoObj.MapTable);
                            }
                        }

                        try
                        {
                            // The workbook kind follows this lot's wafer at currentWaferIndex,
                            // which the Math.Min above keeps in range.
                            if (waferMapsDict[currentLotId][currentWaferIndex].MapType == MapTypes.Parametric)
                            {
                                AutomicReportObj.ExportWaferBinWorkbook(currentFileName, paramLegendDict, WaferInfo, MapsDataSet, HardXYLimit, mapOrigin, false);
                            }
                            else
                            {
                                AutomicReportObj.ExportBinSummaryWorkbook(currentFileName, LotInfo, WaferInfoDataTable, WaferInfo, MapsDataSet, BinSumDict, AllPassBin, HardXYLimit, mapOrigin, !mapSplitToSheets);
                            }
                        }
                        catch (Exception ExportError)
                        {
                            errorflag = true;
                            StatusLabel.Content = ExportError.ToString();
                            MessageBox.Show("Error: Cannot save to Excel. Excel may be open or missing key components!", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                        }

                        AutomicReportObj = null;
                        // A DataTable can belong to only one DataSet, so the tables are detached
                        // here before the next lot or a later export adds them again.
                        MapsDataSet.Tables.Clear();
                        MapsDataSet.Dispose();
                    }
                    // Success is reported once, only when no lot failed.
                    if (!errorflag)
                    {
                        StatusLabel.Content = "Excel saved to " + SaveFileName;
                        MessageBox.Show("Excel saved to " + SaveFileName, "Success", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                }
            }
        }

        private void ExportHTML_Compare_Csv_Click(object SaveCsvBtn, RoutedEventArgs btnArgs)
        {
            // The same two-map test as in the constructor, applied to the window's own dictionary.
            if (waferMapsDict.Count == 2 || waferMapsDict[currentLotId].Count == 2)
            {
                // Every wafer adds "_-_LOT-WAFER" to the file name. Example: two lots with one
                // wafer each give "_-_A-1_-_B-1".
                string LotWfIdInfiles = "";
                foreach (string keyStr in waferMapsDict.Keys)
                {
                    foreach (WaferMapData wfObj in waferMapsDict[keyStr])
                        LotWfIdInfiles += "_-_" + wfObj.LOT_ID + "-" + wfObj.WAFER_ID;
                }
                string saveFileName = SaveFolderSelector();
                if ((saveFileName != null) && (saveFileName != ""))
                {
                    saveFileName = saveFileName + StringTable.mDKWwM2ogx(5256) + LotWfIdInfiles + StringTable.mDKWwM2ogx(4944);
                    try
                    {
                        WaferMapExcelExporter compareExporter = new WaferMapExcelExporter();
                        // The whole dictionary and the origin of the last draw go to the
                        // comparison export.
                        compareExporter.ExportWaferComparison(saveFileName, waferMapsDict, mapOrigin);
                        compareExporter = null;

                        StatusLabel.Content = "Comparison saved to " + saveFileName;
                        MessageBox.Show("Comparison saved to " + saveFileName, "Success", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                    catch (Exception ex)
                    {
                        string errMessage = ex.ToString();
                        StatusLabel.Content = "Fail to save Comparison!";
                        MessageBox.Show("Fail to save Comparison! Incorrect input data set or incorrect input file!", "Error", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }

                }
            }
            else
            {
                // The count shown is the number of lots, not wafers.
                StatusLabel.Content = "Number of total wafers: " + waferMapsDict.Count.ToString() + ". Please select two lots to compare!";
            }
        }

        private void Adjust_BinSumTable(DataTable DataTableObj, Dictionary<ushort, int> BinSumDict)
        {
            // A column is added for each bin not seen in earlier wafers, with default 0, so wafers
            // without that bin get 0 instead of DBNull.
            foreach (ushort key in BinSumDict.Keys)
            {
                if (!DataTableObj.Columns.Contains("Bin " + key.ToString()))
                {
                    DataTableObj.Columns.Add("Bin " + key.ToString(), typeof(int));
                    DataTableObj.Columns["Bin " + key.ToString()].DefaultValue = 0;
                }
            }
        }

        private DataTable ToParamBinTable(WaferMapData wfdfObj)
        {
            // Builds a ushort table with the same shape as the map. Each non-empty cell holds its
            // range bucket index, and empty cells stay DBNull.
            DataTable ParamMapDataTable = new DataTable("E-" + wfdfObj.WAFER_ID);
            for (int columnIndex = 0; columnIndex < wfdfObj.MapTable.Columns.Count; columnIndex++)
            {
                // Columns are named Column0, Column1, … and typed ushort to hold bucket indexes.
                ParamMapDataTable.Columns.Add("Column" + columnIndex.ToString(), typeof(ushort));
            }
            for (int rowIndex = 0; rowIndex < wfdfObj.MapTable.Rows.Count; rowIndex++)
            {
                // Rows are added empty, so every cell is DBNull until a bucket is written into it.
                ParamMapDataTable.Rows.Add(ParamMapDataTable.NewRow());
            }

            float MaxSpec = wfdfObj.MaxVal.Value;
            float MinSpec = wfdfObj.MinVal.Value;

            if (useSpecRange)
            {
                if (wfdfObj.USL.HasValue)
                {
                    MaxSpec = wfdfObj.USL.Value;
                }
                if (wfdfObj.LSL.HasValue)
                {
                    MinSpec = wfdfObj.LSL.Value;
                }
            }

            float Streach = (MaxSpec - MinSpec) / 10;
            List<float> PrmTestRangeStrList = new List<float>();

            int index = 0;
            for (index = 0; index <= 10; index++)
            {
                PrmTestRangeStrList.Add(MinSpec + (Streach * index));
            }
            for (int columnIndex = 0; columnIndex < wfdfObj.MapTable.Columns.Count; columnIndex++)
            {
                for (int rowIndex = 0; rowIndex < wfdfObj.MapTable.Rows.Count; rowIndex++)
                {
                    if (wfdfObj.MapTable.Rows[rowIndex][columnIndex] != DBNull.Value)
                    {
                        float paramVal = (float)wfdfObj.MapTable.Rows[rowIndex][columnIndex];
                        ushort binVal = 0;
                        for (binVal = 0; binVal < paramRangeList.Count; binVal++)
                        {
                            if (paramVal < paramRangeList[binVal])
                            {
                                break;
                            }
                        }
                        ParamMapDataTable.Rows[rowIndex][columnIndex] = binVal;
                    }
                }
            }

            return ParamMapDataTable;
        }

        /// <summary>
        /// Writes a text map for every wafer of every lot, but only when the current wafer is a
        /// SORT map.
        /// </summary>
        private void Button_ColorPickerScale(object ImConvertBtnObj, RoutedEventArgs args)
        {
            if (waferMapsDict[currentLotId][currentWaferIndex].MapType == MapTypes.Bin)
            {
                if (waferMapsDict[currentLotId].Count > 0)
                {
                    bool errorflag = false;
                    string SaveFileName = SaveFolderSelector();
                    if ((SaveFileName != null) && (SaveFileName != ""))
                    {
                        ReportExport.WaferMapExcelExporter AutomicReportObj = new ReportExport.WaferMapExcelExporter();
                        foreach (string LotID in waferMapsDict.Keys)
                        {
                            foreach (WaferMapData wfdfObj in waferMapsDict[LotID])
                            {
                                // One text map is written per wafer of every lot. A failure on one
                                // wafer is reported and the loop goes on with the next.
                                string currentFileName = SaveFileName + StringTable.mDKWwM2ogx(4418) + LotID.Replace("_-_", "-") + StringTable.mDKWwM2ogx(4498) + wfdfObj.WAFER_ID + StringTable.mDKWwM2ogx(5776);
                                AutomicReportObj.SetMapType(wfdfObj.MapType);

                                try
                                {
                                    // Each text map uses its own wafer's bounds {minX, maxX, minY,
                                    // maxY}, unlike the per-lot bounds of the workbook export.
                                    short[] HardXYLimit = new short[4] { wfdfObj.MinXCoord, wfdfObj.MaxXCoord, wfdfObj.MinYCoord, wfdfObj.MaxYCoord };
                                    AutomicReportObj.WriteTextMap(currentFileName, wfdfObj.LotInfoDict, wfdfObj.WaferInfoDict, wfdfObj.MapTable, wfdfObj.BinSumDict, HardXYLimit, mapOrigin);
                                }
                                catch (Exception ExportError)
                                {
                                    errorflag = true;
                                    errorflag = true;
                                    StatusLabel.Content = ExportError.ToString();
                                    MessageBox.Show("Error: Cannot save to Excel. Excel may be open or missing key components!", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                                }
                            }
                        }
                        if (!errorflag)
                        {
                            StatusLabel.Content = "Txt saved to " + SaveFileName;
                            MessageBox.Show("Txt saved to " + SaveFileName, "Success", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        }
                    }
                }
            }
            else
            {
                MessageBox.Show("Only Sort maps are supported!", "Fail", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }


        /// <summary>
        /// Turns every wafer into a SORT pass/fail map against its limits and opens the result in a
        /// new viewer; the maps of this window stay as they are.
        /// </summary>
        private void ExportLotView_Click(object ExportLotViewBtnObj, RoutedEventArgs args)
        {
            Dictionary<string, List<WaferMapData>> UpdatedMapListDict = new Dictionary<string, List<WaferMapData>>();
            foreach (string LotID in waferMapsDict.Keys)
            {
                List<WaferMapData> UpdatedwfdfObjList = new List<WaferMapData>();
                foreach (WaferMapData wfdfObj in waferMapsDict[LotID])
                {
                    // The new map covers the same coordinate range, so its cells line up index for
                    // index with the source table.
                    WaferMapData NewWfdfObj = new WaferMapData(wfdfObj.WAFER_ID, MapTypes.Bin, wfdfObj.MinXCoord, wfdfObj.MaxXCoord, wfdfObj.MinYCoord, wfdfObj.MaxYCoord);

                    for (int YIndex = 0; YIndex < wfdfObj.MapTable.Rows.Count; YIndex++)
                    {
                        for (int XIndex = 0; XIndex < wfdfObj.MapTable.Columns.Count; XIndex++)
                        {
                            if (wfdfObj.MapTable.Rows[YIndex][XIndex] != null && wfdfObj.MapTable.Rows[YIndex][XIndex] != DBNull.Value)
                            {
                                // The pass/fail view uses bin 1/'P' for pass and 0/'F' for fail. A
                                // value equal to USL or LSL counts as pass, and a missing limit is
                                // not checked.
                                ushort SwBin = 1;
                                char HwBin = 'P';

                                // Example: USL 2.0 and LSL 1.0 make 2.5 bin 0/'F', 1.0 bin 1/'P'
                                // and 0.9 bin 0/'F'. The cell is read as a float for both tests.
                                if (wfdfObj.USL.HasValue)
                                {
                                    if ((float)wfdfObj.MapTable.Rows[YIndex][XIndex] > wfdfObj.USL.Value)
                                    {
                                        SwBin = 0;
                                        HwBin = 'F';
                                    }
                                }
                                if (wfdfObj.LSL.HasValue)
                                {
                                    if ((float)wfdfObj.MapTable.Rows[YIndex][XIndex] < wfdfObj.LSL.Value)
                                    {
                                        SwBin = 0;
                                        HwBin = 'F';
                                    }
                                }
                                NewWfdfObj.UpdateDie(YIndex, XIndex, SwBin, HwBin);
                            }
                        }
                    }

                    // Bin 1 is the only pass bin of the converted map. The result opens in a new
                    // window and the current maps are left as they are.
                    NewWfdfObj.PassBinList = new List<ushort>() { 1 };
                    NewWfdfObj.LotInfoDict = new Dictionary<string, string>(wfdfObj.LotInfoDict);
                    NewWfdfObj.WaferInfoDict = new Dictionary<string, string>(wfdfObj.WaferInfoDict);
                    NewWfdfObj.LOT_ID = wfdfObj.LOT_ID;
                    UpdatedwfdfObjList.Add(NewWfdfObj);
                }
                // Update Map List Dict
                UpdatedMapListDict.Add(LotID, UpdatedwfdfObjList);
            }
            // The new window gets the default origin and sheet settings, not this window's.
            MainWindow NewMapViewerWindow = new MainWindow(UpdatedMapListDict);
            NewMapViewerWindow.Show();
        }

        /// <summary>
        /// Stacks wafers into one Count map whose cell is the number of failing wafers at that
        /// table position, and opens it in a new window.
        /// </summary>
        private void ExportStackMap_Click(object ExportToStackBtnObj, RoutedEventArgs args)
        {
            // The bounding box starts from the current wafer and widens to cover every stacked
            // wafer.
            short XCoordMin = waferMapsDict[currentLotId][currentWaferIndex].MinXCoord;
            short XCoordMax = waferMapsDict[currentLotId][currentWaferIndex].MaxXCoord;
            short YCoordMin = waferMapsDict[currentLotId][currentWaferIndex].MinYCoord;
            short YCoordMax = waferMapsDict[currentLotId][currentWaferIndex].MaxYCoord;
            List<string> LotIDs = new List<string>();
            List<string> WafIDs = new List<string>();
            // With one lot there is no prompt, and all lots are stacked.
            MessageBoxResult ResultMesg = MessageBoxResult.Yes;
            // Yes stacks every lot; No stacks only the current lot.
            if (waferMapsDict.Keys.Count > 1)
            {
                ResultMesg = MessageBox.Show(StringTable.mDKWwM2ogx(5892), "Confirm", MessageBoxButton.YesNo, MessageBoxImage.Question);
            }
            bool AllLots = true;
            if (ResultMesg == MessageBoxResult.No)
                AllLots = false;

            if (AllLots)
            {
                foreach (string LotID in waferMapsDict.Keys)
                {
                    foreach (WaferMapData wfdfObj in waferMapsDict[LotID])
                    {
                        if (!LotIDs.Contains(LotID))
                            LotIDs.Add(LotID);
                        // Wafer ids are collected without duplicates, so the same id in two lots
                        // appears once in the stacked wafer id.
                        if (!WafIDs.Contains(wfdfObj.WAFER_ID))
                            WafIDs.Add(wfdfObj.WAFER_ID);
                        if (wfdfObj.MinXCoord < XCoordMin)
                            XCoordMin = wfdfObj.MinXCoord;
                        if (wfdfObj.MaxXCoord > XCoordMax)
                            XCoordMax = wfdfObj.MaxXCoord;
                        if (wfdfObj.MinYCoord < YCoordMin)
                            YCoordMin = wfdfObj.MinYCoord;
                        if (wfdfObj.MaxYCoord > YCoordMax)
                            YCoordMax = wfdfObj.MaxYCoord;
                    }
                }
            }
            else
            {
                foreach (WaferMapData wfdfObj in waferMapsDict[currentLotId])
                {
                    if (!LotIDs.Contains(currentLotId))
                        LotIDs.Add(currentLotId);
                    if (!WafIDs.Contains(wfdfObj.WAFER_ID))
                        WafIDs.Add(wfdfObj.WAFER_ID);
                    if (wfdfObj.MinXCoord < XCoordMin)
                        XCoordMin = wfdfObj.MinXCoord;
                    if (wfdfObj.MaxXCoord > XCoordMax)
                        XCoordMax = wfdfObj.MaxXCoord;
                    if (wfdfObj.MinYCoord < YCoordMin)
                        YCoordMin = wfdfObj.MinYCoord;
                    if (wfdfObj.MaxYCoord > YCoordMax)
                        YCoordMax = wfdfObj.MaxYCoord;
                }
            }

            string allWaferIdStr = "";
            foreach (string waferIdStr in WafIDs)
                allWaferIdStr += waferIdStr + ",";
            allWaferIdStr = allWaferIdStr.TrimEnd(',');
            // The stack table spans the combined bounds. Example: X ranges −5..5 and −7..3 give
            // −7..5, 13 columns.
            WaferMapData NewWfdfObj = new WaferMapData(allWaferIdStr, MapTypes.Count, XCoordMin, XCoordMax, YCoordMin, YCoordMax);
            for (int YIndex = 0; YIndex < NewWfdfObj.MapTable.Rows.Count; YIndex++)
            {
                for (int XIndex = 0; XIndex < NewWfdfObj.MapTable.Columns.Count; XIndex++)
                {
                    System.Nullable<ushort> DutBin = null;

                    if (AllLots)
                    {
                        foreach (string LotID in waferMapsDict.Keys)
                        {
                            foreach (WaferMapData wfdfObj in waferMapsDict[LotID])
                            {
                                // Cells are matched by table index, not by real coordinate. Wafers
                                // smaller than the stack table are skipped where they have no
                                // cell.
                                if (wfdfObj.MapTable.Rows.Count > YIndex && wfdfObj.MapTable.Columns.Count > XIndex)
                                {
                                    if (wfdfObj.MapTable.Rows[YIndex][XIndex] != null && wfdfObj.MapTable.Rows[YIndex][XIndex] != DBNull.Value)
                                    {
                                        if (!wfdfObj.PassBinList.Contains((ushort)wfdfObj.MapTable.Rows[YIndex][XIndex]))
                                        {
                                            // Each die holds the count of wafers that failed
                                            // there. It is 0 if only passes were seen, and it
                                            // stays empty if no wafer has a die there. Example:
                                            // fails on 2 of 3 wafers give 2.
                                            if (!DutBin.HasValue)
                                                DutBin = 1;
                                            else
                                                DutBin = (ushort?)(DutBin + 1);
                                        }
                                        else
                                        {
                                            if (!DutBin.HasValue)
                                                DutBin = 0;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        foreach (WaferMapData wfdfObj in waferMapsDict[currentLotId])
                        {
                            if (wfdfObj.MapTable.Rows.Count > YIndex && wfdfObj.MapTable.Columns.Count > XIndex)
                            {
                                if (wfdfObj.MapTable.Rows[YIndex][XIndex] != null && wfdfObj.MapTable.Rows[YIndex][XIndex] != DBNull.Value)
                                {
                                    if (!wfdfObj.PassBinList.Contains((ushort)wfdfObj.MapTable.Rows[YIndex][XIndex]))
                                    {
                                        if (!DutBin.HasValue)
                                            DutBin = 1;
                                        else
                                            DutBin = (ushort?)(DutBin + 1);
                                    }
                                    else
                                    {
                                        if (!DutBin.HasValue)
                                            DutBin = 0;
                                    }
                                }
                            }
                        }
                    }

                    if (DutBin.HasValue)
                    {
                        // Positions where no wafer had a die stay empty in the stacked map.
                        NewWfdfObj.UpdateDie(YIndex, XIndex, DutBin.Value);
                    }
                }
            }
            Dictionary<string, List<WaferMapData>> UpdatedMapListDict = new Dictionary<string, List<WaferMapData>>();
            string lotidStr = currentLotId;
            // Stacks of all lots are filed under "ALL_Lots", single-lot stacks under the current
            // lot's key.
            if (AllLots)
                lotidStr = "ALL_Lots";
            UpdatedMapListDict.Add(lotidStr, new List<WaferMapData>() { NewWfdfObj });
            // Bin 0, meaning no wafer failed, is the pass bin of the stacked map.
            NewWfdfObj.PassBinList.Add(0);
            // Lot IDs are stored as Lot0, Lot1, … in the order they were first met.
            for (int index = 0; index < LotIDs.Count; index++)
                NewWfdfObj.LotInfoDict.Add("Lot"+index.ToString(), LotIDs[index]);
            NewWfdfObj.WaferInfoDict.Add("WaferIDs", allWaferIdStr);
            MainWindow NewMapViewerWindow = new MainWindow(UpdatedMapListDict);

            NewMapViewerWindow.Show();
        }

        /// <summary>
        /// Public so SeperateMapButton_Click can hide the side panel of each new window it opens.
        /// </summary>
        public void Adjust_LotView()
        {
            if (lotViewShown)
            {
                lotViewShown = false;
                // Hiding the lot view shrinks the window to the map column. Showing it again adds
                // back the window height for the side panel.
                MainWin.Width = MainGrid.ColumnDefinitions[0].ActualWidth;
            }
            else
            {
                lotViewShown = true;
                MainWin.Width = MainGrid.ColumnDefinitions[0].ActualWidth + MainWin.ActualHeight;
            }
        }

        private void Button_ShowLotWafer(object labelObj, RoutedEventArgs labelArgs)
        {
            Adjust_LotView();
        }

        private void DLLMoudlesWork(object sender, DoWorkEventArgs e)
        {
            // This runs on the BackgroundWorker thread. The plug-in's run method is called with no
            // arguments on the worker chosen by pluginIndex.
            pluginErrorFlag = false;
            if (pluginMethodList[pluginIndex] != null && pluginWorkerList[pluginIndex] != null)
                pluginMethodList[pluginIndex].Invoke(pluginWorkerList[pluginIndex], new object[] { });

        }

        public void DllExtractComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            // Export plug-ins call ExtractComplete_Function, which clears this flag so the view is
            // not rebuilt. Load plug-ins call LoadComplete_Function, which sets it, so the new
            // maps are shown. A run that threw is reported and nothing is rebuilt.
            if (e.Error != null)
                ReportError_Function((e.Error.InnerException ?? e.Error).Message);
            else if (refreshOnComplete)
            {
                StatusLabel.Content = "READY!";              
                AdjusrInfoListView();             

                AdjustInfoCanvas();

                Adjust_ColorScheme();

                Adjust_ColorPalette();

                Adjust_LegendListBox();

                Adjust_BinInker();

                AdjustInfoListView();

                if (waferMapsDict.ContainsKey(currentLotId))
                    StatusLabel.Content = "Lot ID: " + waferMapsDict[currentLotId][currentWaferIndex].WAFER_ID + " Wafer ID: " + currentLotId + " is loaded";

                LoadInkRules();
            }
        }

        /// <summary>
        /// BackgroundWorker raises ProgressChanged on the UI thread here, so the label is set
        /// directly: the percentage followed by a table string.
        /// </summary>
        public void DllUpdateProgressStatus(object sender, ProgressChangedEventArgs e)
        {
            StatusLabel.Content = e.ProgressPercentage.ToString() + StringTable.mDKWwM2ogx(700);
        }

        /// <summary>
        /// Bound to a plug-in progress event by GetClassFunction, which finds only public methods.
        /// </summary>
        public void ReportProgress_Function(int i)
        {
            // BackgroundWorker.ReportProgress throws for values above 100, so larger values are
            // clamped.
            if (i > 100)
                i = 100;
            pluginWorker.ReportProgress(i);
        }

        public void ExtractComplete_Function(string SavedFolder)
        {
            refreshOnComplete = false;
            // Text starting with a table prefix is treated as an error message and shown as it is.
            if (SavedFolder.StartsWith(StringTable.mDKWwM2ogx(5170)))
            {
                MessageBox.Show(SavedFolder, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                // Plug-in callbacks may come from the worker thread, so the label is updated
                // through the dispatcher.
                this.Dispatcher.Invoke(delegate { StatusLabel.Content = SavedFolder; });
            }
            else
            {
                if (!pluginErrorFlag)
                {
                    // The success message names the folder read back from the plug-in's folder
                    // property, the same property Click_BLoadMDF sets.
                    MessageBox.Show("Exported Results in " + pluginTypeList[pluginIndex].GetProperty(StringTable.mDKWwM2ogx(6370)).GetValue(pluginWorkerList[pluginIndex], new object[] { }).ToString(),
                        "Export Completed", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    this.Dispatcher.Invoke(delegate { StatusLabel.Content = StringTable.mDKWwM2ogx(8174); });
                }
                else
                {
                    MessageBox.Show(StringTable.mDKWwM2ogx(6412), "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
        }

        public void LoadComplete_Function(Dictionary<string, List<WaferMapData>> MapListDict)
        {
            // The loaded maps replace the whole dictionary, and the view moves to the first lot
            // and wafer. An empty result makes First() throw.
            waferMapsDict = MapListDict;
            currentLotId = waferMapsDict.Keys.First();
            currentWaferIndex = 0;
            refreshOnComplete = true;
        }

        /// <summary>
        /// Called by plug-ins on failure. It marks the run as failed for ExtractComplete_Function
        /// and updates the label through the dispatcher, since it may run on the worker thread.
        /// </summary>
        public void ReportError_Function(string msg)
        {
            pluginErrorFlag = true;
            this.Dispatcher.Invoke(delegate { StatusLabel.Content = StringTable.mDKWwM2ogx(8216) + msg; });
        }

        /// <summary>
        /// Attaches the worker handlers and adds one toolbar button per plug-in assembly found in
        /// two folders under the application folder. Windows_Loaded calls it once; each further
        /// call would attach the handlers again.
        /// </summary>
        private void StartMapChooserStuff()
        {
            pluginWorker.WorkerReportsProgress = true;
            pluginWorker.DoWork += DLLMoudlesWork;
            pluginWorker.ProgressChanged += DllUpdateProgressStatus;
            pluginWorker.RunWorkerCompleted += DllExtractComplete;

            string exeLocation = AppDomain.CurrentDomain.BaseDirectory + StringTable.mDKWwM2ogx(6490);
            if (Directory.Exists(exeLocation))
            {
                // Assemblies in the first folder get buttons from Get_Button_xml, which open the
                // file dialog; the toolbar is shown only when a file is found.
                string[] txtFileNames = Directory.GetFiles(exeLocation, StringTable.mDKWwM2ogx(6528));
                if (txtFileNames.Length > 0)
                {
                    ToolBarSave.Visibility = Visibility.Visible;
                    foreach (var fileNamePath in txtFileNames)
                    {
                        ToolBarSave.Items.Add(Get_Button_xml(fileNamePath));
                    }
                }
            }

            exeLocation = AppDomain.CurrentDomain.BaseDirectory + StringTable.mDKWwM2ogx(6554);
            if (Directory.Exists(exeLocation))
            {
                // Assemblies in the second folder get buttons from Get_Button_tpb, which open the
                // folder dialog.
                string[] tpbFileNames = Directory.GetFiles(exeLocation, StringTable.mDKWwM2ogx(6596));
                if (tpbFileNames.Length > 0)
                {
                    ToolBarSave.Visibility = Visibility.Visible;
                    foreach (var fileNamePath in tpbFileNames)
                    {
                        ToolBarSave.Items.Add(Get_Button_tpb(fileNamePath));
                    }
                }
            }

        }

        /// <summary>
        /// Loads a plug-in assembly and creates the class named from a fixed prefix plus the
        /// assembly name. It wires three plug-in events to public methods of this window and reads
        /// its button text and file type.
        /// </summary>
        Button Get_Button_xml(string filePath)
        {
            Button exporterBtn = new Button();
            if (File.Exists(filePath))
            {
                Assembly myLibraryFile = Assembly.LoadFile(filePath);
                string className = StringTable.mDKWwM2ogx(2874);
                string projName = myLibraryFile.GetName().Name;
                // The type name is a table prefix, a separator and the assembly name, so each
                // plug-in's class is named after its own assembly.
                Type nameClass = myLibraryFile.GetType(className + StringTable.mDKWwM2ogx(6626) + projName);
                // An assembly without the class is reported below, with its assembly name.
                object worker = nameClass == null ? null : Activator.CreateInstance(nameClass);               // An instance of NameClass
                if (worker != null)
                {
                    string notifyThreadEvent = StringTable.mDKWwM2ogx(6632);
                    string notifyThreadMethod = StringTable.mDKWwM2ogx(6666);
                    // Three plug-in events are bound to public methods of this window; the event
                    // and method names come from the table.
                    GetClassFunction(nameClass, worker, notifyThreadEvent, notifyThreadMethod);

                    notifyThreadEvent = StringTable.mDKWwM2ogx(6716);
                    notifyThreadMethod = StringTable.mDKWwM2ogx(6756);
                    GetClassFunction(nameClass, worker, notifyThreadEvent, notifyThreadMethod);

                    notifyThreadEvent = StringTable.mDKWwM2ogx(6802);
                    notifyThreadMethod = StringTable.mDKWwM2ogx(6828);
                    GetClassFunction(nameClass, worker, notifyThreadEvent, notifyThreadMethod);

                    // Button text, version and file type come from public properties; a missing
                    // property makes GetProperty return null and this call throw.
                    string buttonDes = nameClass.GetProperty(StringTable.mDKWwM2ogx(6872)).GetValue(worker, new object[] { }).ToString();
                    string version = nameClass.GetProperty(StringTable.mDKWwM2ogx(6886)).GetValue(worker, new object[] { }).ToString();
                    string filetype = nameClass.GetProperty(StringTable.mDKWwM2ogx(6898)).GetValue(worker, new object[] { }).ToString();
                    pluginFileTypeList.Add(filetype);
                    // The run method is found by name; Get_Button_tpb looks for a different name.
                    MethodInfo runWorkerThreadInfo = nameClass.GetMethod(StringTable.mDKWwM2ogx(6928));
                    if (runWorkerThreadInfo != null)
                    {
                        // A button is made only when the plug-in has its run method.
                        exporterBtn.Height = 33;
                        exporterBtn.ToolTip = buttonDes;
                        exporterBtn.IsEnabled = true;
                        StackPanel btnPanel = new StackPanel { Orientation = Orientation.Horizontal };
                        TextBlock exportIconLabel = new TextBlock { Text = StringTable.mDKWwM2ogx(6940), FontSize = 24, FontFamily = new FontFamily(StringTable.mDKWwM2ogx(6946)), Foreground = new SolidColorBrush(Colors.DarkCyan) };
                        btnPanel.Children.Add(exportIconLabel);
                        TextBlock exportDesLabel = new TextBlock { Text = buttonDes, FontSize = 14, VerticalAlignment = VerticalAlignment.Center };
                        btnPanel.Children.Add(exportDesLabel);
                        exporterBtn.Content = btnPanel;

                        // The button Tag is the index shared by pluginTypeList, pluginMethodList
                        // and pluginWorkerList. These three are always added together, so the Tag
                        // indexes all of them.
                        exporterBtn.Tag = pluginTypeList.Count;

                        pluginTypeList.Add(nameClass);
                        pluginMethodList.Add(runWorkerThreadInfo);
                        pluginWorkerList.Add(worker);

                        exporterBtn.Click += Click_BLoadMDFtpb;
                    }
                    else
                    {
                        StatusLabel.Content = StringTable.mDKWwM2ogx(6984) + System.IO.Path.GetFileNameWithoutExtension(filePath) + StringTable.mDKWwM2ogx(7030);
                    }
                }
                else
                {
                    StatusLabel.Content = StringTable.mDKWwM2ogx(7066) + (nameClass?.ToString() ?? projName);
                }
            }

            return exporterBtn;
        }

        /// <summary>
        /// Same steps as Get_Button_xml, but with a different handler for the second event, a
        /// different run method name and icon text, and a click handler that opens a folder dialog.
        /// </summary>
        Button Get_Button_tpb(string filePath)
        {
            Button exporterBtn = new Button();
            if (File.Exists(filePath))
            {
                Assembly myLibraryFile = Assembly.LoadFile(filePath);
                string className = StringTable.mDKWwM2ogx(2874);
                string projName = myLibraryFile.GetName().Name;
                Type nameClass = myLibraryFile.GetType(className + StringTable.mDKWwM2ogx(6626) + projName);
                // An assembly without the class is reported below, with its assembly name.
                object worker = nameClass == null ? null : Activator.CreateInstance(nameClass); 
                if (worker != null)
                {
                    string notifyThreadEvent = StringTable.mDKWwM2ogx(6632);
                    string notifyThreadMethod = StringTable.mDKWwM2ogx(6666);
                    GetClassFunction(nameClass, worker, notifyThreadEvent, notifyThreadMethod);

                    notifyThreadEvent = StringTable.mDKWwM2ogx(6716);
                    notifyThreadMethod = StringTable.mDKWwM2ogx(7122);
                    GetClassFunction(nameClass, worker, notifyThreadEvent, notifyThreadMethod);

                    notifyThreadEvent = StringTable.mDKWwM2ogx(6802);
                    notifyThreadMethod = StringTable.mDKWwM2ogx(6828);
                    GetClassFunction(nameClass, worker, notifyThreadEvent, notifyThreadMethod);

                    string buttonDes = nameClass.GetProperty(StringTable.mDKWwM2ogx(6872)).GetValue(worker, new object[] { }).ToString();
                    string version = nameClass.GetProperty(StringTable.mDKWwM2ogx(6886)).GetValue(worker, new object[] { }).ToString();
                    string filetype = nameClass.GetProperty(StringTable.mDKWwM2ogx(6898)).GetValue(worker, new object[] { }).ToString();
                    pluginFileTypeList.Add(filetype);

                    MethodInfo runWorkerThreadInfo = nameClass.GetMethod(StringTable.mDKWwM2ogx(7174));
                    if (runWorkerThreadInfo != null)
                    {
                        exporterBtn.Height = 33;
                        exporterBtn.ToolTip = buttonDes;
                        exporterBtn.IsEnabled = true;
                        StackPanel btnPanel = new StackPanel { Orientation = Orientation.Horizontal };
                        TextBlock exportIconLabel = new TextBlock { Text = StringTable.mDKWwM2ogx(7190), FontSize = 24, FontFamily = new FontFamily(StringTable.mDKWwM2ogx(6946)), Foreground = new SolidColorBrush(Colors.DarkCyan) };
                        btnPanel.Children.Add(exportIconLabel);
                        TextBlock exportDesLabel = new TextBlock { Text = buttonDes, FontSize = 14, VerticalAlignment = VerticalAlignment.Center };
                        btnPanel.Children.Add(exportDesLabel);
                        exporterBtn.Content = btnPanel;

                        exporterBtn.Tag = pluginTypeList.Count;

                        pluginTypeList.Add(nameClass);
                        pluginMethodList.Add(runWorkerThreadInfo);
                        pluginWorkerList.Add(worker);

                        exporterBtn.Click += Click_BLoadMDF;
                    }
                    else
                    {
                        StatusLabel.Content = StringTable.mDKWwM2ogx(6984) + System.IO.Path.GetFileNameWithoutExtension(filePath) + StringTable.mDKWwM2ogx(7030);
                    }
                }
                else
                {
                    StatusLabel.Content = StringTable.mDKWwM2ogx(7066) + (nameClass?.ToString() ?? projName);
                }
            }
            return exporterBtn;
        }

        /// <summary>
        /// Binds a named event of the plug-in to the named public method of this window. The
        /// plug-in must declare the event, or eventInfo is null and the next line throws.
        /// </summary>
        void GetClassFunction(Type className, object Worker, string eventName, string eventMethod)
        {
            EventInfo eventInfo = className.GetEvent(eventName);
            Type tDelegate = eventInfo.EventHandlerType;

            // Handlers are found with the default GetMethod, which sees only public methods. That
            // is why the callback methods are public. The handler must match the event's delegate
            // type, or CreateDelegate throws.
            MethodInfo thisMethod = this.GetType().GetMethod(eventMethod);
            Delegate del = Delegate.CreateDelegate(tDelegate, this, thisMethod);

            MethodInfo addEventHandler = eventInfo.GetAddMethod();
            object[] addHandlerArgs = { del };
            // The handler is added by invoking the event's add accessor on the plug-in instance.
            if (Worker != null)
                addEventHandler.Invoke(Worker, addHandlerArgs);
        }

        /// <summary>
        /// Runs a plug-in on a chosen folder.
        /// </summary>
        private void Click_BLoadMDF(object sender, EventArgs e)
        {
            // The button Tag is the plug-in's index in the three lists.
            pluginIndex = (int)((Button)sender).Tag;
            if (pluginFolderDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                //Import File
                PropertyInfo rootFolderProperty = pluginTypeList[pluginIndex].GetProperty(StringTable.mDKWwM2ogx(6370));
                // The chosen folder, the current maps, and optionally the origin and multi-wafer
                // flag are passed to the plug-in through its properties before the worker starts.
                rootFolderProperty.SetValue(pluginWorkerList[pluginIndex], pluginFolderDialog.SelectedPath, null);

                PropertyInfo setsWaferList = pluginTypeList[pluginIndex].GetProperty(StringTable.mDKWwM2ogx(7196));
                // The plug-in gets this window's dictionary object itself, so it sees the maps
                // shown and any change it makes to them.
                setsWaferList.SetValue(pluginWorkerList[pluginIndex], waferMapsDict, null);

                PropertyInfo setOrigin = pluginTypeList[pluginIndex].GetProperty(StringTable.mDKWwM2ogx(7226));
                if (setOrigin != null)
                {
                    // Passes the raw originLocation, where 0 still means derive per wafer.
                    setOrigin.SetValue(pluginWorkerList[pluginIndex], originLocation, null);
                }

                // The origin and multi-wafer properties are optional; a plug-in without them
                // simply does not get those values.
                PropertyInfo setMultiWfsInOne = pluginTypeList[pluginIndex].GetProperty(StringTable.mDKWwM2ogx(7258));
                if (setMultiWfsInOne != null)
                {
                    setMultiWfsInOne.SetValue(pluginWorkerList[pluginIndex], !mapSplitToSheets, null);
                }

                pluginStartTime = DateTime.Now;
                // RunWorkerAsync throws if the worker is still busy with an earlier plug-in run.
                pluginWorker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Runs a plug-in on the files chosen in the open dialog, passed as a list of paths.
        /// </summary>
        private void Click_BLoadMDFtpb(object sender, EventArgs e)
        {
            pluginIndex = (int)((Button)sender).Tag;
            if (pluginFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                PropertyInfo fileNameLstProperty = pluginTypeList[pluginIndex].GetProperty(StringTable.mDKWwM2ogx(7294));
                fileNameLstProperty.SetValue(pluginWorkerList[pluginIndex], pluginFileDialog.FileNames.ToList(), null);

                pluginStartTime = DateTime.Now;
                pluginWorker.RunWorkerAsync();
            }
        }

        protected InkRuleConfigs CreateRuleSetup()
        {
            InkRuleConfigs MyRuleCfgs = new InkRuleConfigs();
            // Default rules, written to disk when no rule file exists. The outside rule has three
            // search conditions, and the inside rule inks at most 10 dies inward.
            MyRuleCfgs.InlineMode = InlineTypes.PureInline;

            if (MyRuleCfgs.OutsideInkRule == null)
            {
                MyRuleCfgs.OutsideInkRule = new InkRule();
            }
            MyRuleCfgs.OutsideInkRule.RuleName = "Rule 1";
            // Rule 1 inks outward over border neighbours. Its three conditions differ in
            // adjacency, inline flag and counts: 5, 8 and 12–20.
            MyRuleCfgs.OutsideInkRule.InkConfig = new InkCondition { ConnectionType = AdjacentTypes.Border, InkDir = InkDirections.InkOutside };
            MyRuleCfgs.OutsideInkRule.SerachConfigs.Add("Cond1", new SearchCondition { ConnectionType = AdjacentTypes.Border, Inline = true, AcceptPassHole = false, MinCount = 5, MaxCount = 0 });
            MyRuleCfgs.OutsideInkRule.SerachConfigs.Add("Cond2", new SearchCondition { ConnectionType = AdjacentTypes.Corner, Inline = true, AcceptPassHole = false, MinCount = 8, MaxCount = 0 });
            MyRuleCfgs.OutsideInkRule.SerachConfigs.Add("Cond3", new SearchCondition { ConnectionType = AdjacentTypes.Border, Inline = false, AcceptPassHole = false, MinCount = 12, MaxCount = 20 });

            if (MyRuleCfgs.InsideInkRule == null)
            {
                MyRuleCfgs.InsideInkRule = new InkRule();
            }
            MyRuleCfgs.InsideInkRule.RuleName = "Rule 2";
            // Rule 2 inks inward over border neighbours, up to 10 dies, and its one condition
            // accepts pass holes.
            MyRuleCfgs.InsideInkRule.InkConfig = new InkCondition { ConnectionType = AdjacentTypes.Border, MaxCount = 10, MinCount = 0, InkDir = InkDirections.InkInside };
            MyRuleCfgs.InsideInkRule.SerachConfigs.Add("Cond1", new SearchCondition { ConnectionType = AdjacentTypes.Border, Inline = false, AcceptPassHole = true, MinCount = 8, MaxCount = 0 });

            return MyRuleCfgs;
        }

        private void MarkBlackCluster_Click(object buttonObj, RoutedEventArgs btnArgs)
        {
        }

        private void OutsideInkRule_Click(object buttonObj, RoutedEventArgs btnArgs)
        {
            // Both a rule set and an inker are needed; LoadInkRules provides them.
            if (mapInker != null && inkRuleConfigs != null)
            {
                //Inline or Non-Inline, this is a question!
                if (inkRuleConfigs.InlineMode == InlineTypes.UnionInline)
                    patternRange = mapInker.ExecuteOutsideRules_UnionInline(inkRuleConfigs.OutsideInkRule);
                else
                    patternRange = mapInker.ExecuteOutsideInkRules_PureInline(inkRuleConfigs.OutsideInkRule);


                if (patternRange.Count > 0)
                {
                    // Result coordinates are turned into tooltip-style strings using the wafer
                    // minimums, so they can be matched against the die tooltips.
                    List<string> xyCoordAllList = patternRange.GetDieInfoList(waferMapsDict[currentLotId][currentWaferIndex].MinXCoord, waferMapsDict[currentLotId][currentWaferIndex].MinYCoord);
                    // This loop runs forward to Count - 1 and so also leaves out the last child,
                    // the notch path at full view.
                    for (int childIndex = 0; childIndex < MapCnv.Children.Count - 1; childIndex++)
                    {
                        UIElement element = MapCnv.Children[childIndex];
                        Rectangle diePosBlock = (Rectangle)element;
                        // Every die block gets a string tooltip in Add_MapBlocks, so this cast
                        // holds for die blocks.
                        string xyCoordInfo = (string)diePosBlock.ToolTip;
                        // The selection is cleared die by die, so only the rule result stays
                        // selected.
                        if (diePosBlock.StrokeThickness == 1)
                        {
                            diePosBlock.StrokeThickness = 0;
                            string xyCoord1 = xyCoordInfo.Replace(StringTable.mDKWwM2ogx(3444), "").Replace(StringTable.mDKWwM2ogx(7502), "");
                            // The text is cut at the last comma to keep only the "X,Y" key.
                            xyCoord1 = xyCoord1.Substring(0, xyCoord1.LastIndexOf(','));
                            selectedDieList.Remove(xyCoord1);
                        }

                        if (xyCoordAllList.Contains(xyCoordInfo))
                        {
                            // Die_SelectedArea toggles the die; it was just cleared above, so here
                            // it always selects it.
                            Die_SelectedArea(diePosBlock);
                            string xyCoord1 = xyCoordInfo.Replace(StringTable.mDKWwM2ogx(3444), "").Replace(StringTable.mDKWwM2ogx(7502), "");
                            xyCoord1 = xyCoord1.Substring(0, xyCoord1.LastIndexOf(','));
                            selectedDieList.Add(xyCoord1);
                        }
                    }
                    // Nothing is inked here; the result is only selected, ready for
                    // InkCustBin_Click.
                    StatusLabel.Content = StringTable.mDKWwM2ogx(7594);
                }
                else
                {
                    StatusLabel.Content = "Condition is not met. No die is outside ink rule";
                }
            }
            else
            {
                StatusLabel.Content = "Please load edited Ink rule file firstly";
            }

        }

        /// <summary>
        /// Same steps as OutsideInkRule_Click with the inside rule, which has no inline variant.
        /// </summary>
        private void InsideInkRule_Click(object buttonObj, RoutedEventArgs btnArgs)
        {
            if (mapInker != null && inkRuleConfigs != null)
            {
                patternRange = mapInker.ExecuteInsideInkRule(inkRuleConfigs.InsideInkRule);

                if (patternRange.Count > 0)
                {
                    List<string> xyCoordAllList = patternRange.GetDieInfoList(waferMapsDict[currentLotId][currentWaferIndex].MinXCoord, waferMapsDict[currentLotId][currentWaferIndex].MinYCoord);
                    for (int childIndex = 0; childIndex < MapCnv.Children.Count - 1; childIndex++)
                    {
                        UIElement element = MapCnv.Children[childIndex];
                        Rectangle diePosBlock = (Rectangle)element;
                        string xyCoordInfo = (string)diePosBlock.ToolTip;
                        if (diePosBlock.StrokeThickness == 1)
                        {
                            diePosBlock.StrokeThickness = 0;
                            string txtcoordinates = xyCoordInfo.Replace("X:", "").Replace(", Y:", "");
                            txtcoordinates = txtcoordinates.Substring(0, txtcoordinates.LastIndexOf(','));
                            selectedDieList.Remove(txtcoordinates);
                        }
                        if (xyCoordAllList.Contains(xyCoordInfo))
                        {
                            Die_SelectedArea(diePosBlock);
                            string txtcoordinates = xyCoordInfo.Replace(StringTable.mDKWwM2ogx(3444), "").Replace(StringTable.mDKWwM2ogx(7502), "");
                            txtcoordinates = txtcoordinates.Substring(0, txtcoordinates.LastIndexOf(','));
                            selectedDieList.Add(txtcoordinates);
                        }
                    }
                    StatusLabel.Content = StringTable.mDKWwM2ogx(7594);
                }
                else
                {
                    StatusLabel.Content = "Condition is not met. No die is inside ink rule";
                }
            }
            else
            {
                StatusLabel.Content = "Please load edited Ink rule file firstly";
            }
        }

        private void EditInkRuleFile_Click(object configWriterObj, RoutedEventArgs configWriterArgs)
        {
            // Both the editor program and a folder beside it must exist, or the click does
            // nothing.
            string exeLocation = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\') + StringTable.mDKWwM2ogx(3830);
            string dllLocation = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\') + StringTable.mDKWwM2ogx(8074);
            if (File.Exists(exeLocation) && Directory.Exists(dllLocation))
            {
                Process newProcess = new Process();
                newProcess.StartInfo.FileName = exeLocation;
                newProcess.EnableRaisingEvents = true;
                // When the rule editor exits, the rules are reloaded without status messages.
                newProcess.Exited += new EventHandler(MyProcessExited_v1);
                newProcess.Start();

            }

        }

        /// <summary>
        /// Process raises Exited on a thread-pool thread unless a SynchronizingObject is set; with
        /// printMsg false, LoadInkRules touches no controls.
        /// </summary>
        private void MyProcessExited_v1(object sender, System.EventArgs e)
        {
            LoadInkRules(false);
        }

        /// <summary>
        /// Reads or creates the ink rule file under the application folder and builds the map inker
        /// for the current wafer.
        /// </summary>
        private void LoadInkRules(bool printMsg=true)
        {
            string exeLocation = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\') + StringTable.mDKWwM2ogx(3548);
            string jsonLocation = exeLocation + StringTable.mDKWwM2ogx(3586);
            // Without the rule folder nothing happens, so inkRuleConfigs and mapInker keep their
            // earlier values.
            if (Directory.Exists(exeLocation))
            {
                if (File.Exists(jsonLocation))
                {
                    string jsonRead = System.IO.File.ReadAllText(jsonLocation);
                    // An existing rule file is read as JSON. Otherwise the default rules are
                    // created and written, so the editor has a file to open.
                    inkRuleConfigs = JsonConvert.DeserializeObject<InkRuleConfigs>(jsonRead);
                    if (printMsg)
                        StatusLabel.Content = StringTable.mDKWwM2ogx(3616);
                }
                else
                {
                    inkRuleConfigs = CreateRuleSetup();
                    string jsonText = JsonConvert.SerializeObject(inkRuleConfigs);
                    System.IO.File.WriteAllText(jsonLocation, jsonText);
                    if (printMsg)
                        StatusLabel.Content = StringTable.mDKWwM2ogx(3698);
                }

                if (waferMapsDict.ContainsKey(currentLotId) && waferMapsDict[currentLotId].Count > 0)
                {
                    // An inker is built for the current wafer. Wafer changes build a new one in
                    // WaferSelector_Selected.
                    mapInker = new MapInker(waferMapsDict[currentLotId][currentWaferIndex], true, null);
                }

                if (printMsg)
                {
                    // The rule and editor buttons appear only on a load that reports status, and
                    // only when the editor program exists.
                    string configDllPath = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\') + StringTable.mDKWwM2ogx(3830);
                    if (File.Exists(configDllPath) && Directory.Exists(exeLocation))
                    {
                        ToolExecInkRuleOutside.Visibility = Visibility.Visible;
                        ToolExecInkRuleInside.Visibility = Visibility.Visible;
                        ToolEditInkRule.Visibility = Visibility.Visible;
                    }
                }

            }
        }

        #endregion method

        #region formcontrol

        private void LotSelector_Selected(object senderObj, SelectionChangedEventArgs eventArgs)
        {
            if (LotSelector != null)
            {
                if (LotSelector.Items.Count > 0)
                {
                    // The selected item's text is the lot key.
                    ListBoxItem LotItem = (ListBoxItem)LotSelector.SelectedItem;
                    currentLotId = LotItem.Content.ToString();

                    // AdjustWaferListView refills the wafer list and selects its first wafer.
                    AdjustWaferListView();

                    this.Title = "MapViewer-" + currentLotId;

                    // Selection and ink marks are keyed by coordinates, so they are cleared when
                    // the lot changes.
                    selectedDieList.Clear();
                    inkedDieList.Clear();
                    // undoInkDict is kept, but undo stays disabled until the next ink step, which
                    // clears it first.
                    ToolUndoInk.IsEnabled = false;
                }
            }
        }

        private void WaferSelector_Selected(object senderObj, SelectionChangedEventArgs eventArgs)
        {
            if (WaferSelector != null)
            {
                if (WaferSelector.Items.Count > 0)
                {
                    // currentWaferIndex follows the selector, which lists wafers in the same
                    // sorted order as waferMapsDict.
                    currentWaferIndex = WaferSelector.SelectedIndex;
              
                    selectedDieList.Clear();
                    inkedDieList.Clear();
                    ToolUndoInk.IsEnabled = false;
                    // Order matters: the view extents first, then colours, then the palette,
                    // inker, legend and info, which read the brushes just built.
                    AdjustInfoCanvas();

                    Adjust_ColorScheme();

                    Adjust_ColorPalette();

                    Adjust_BinInker();

                    Adjust_LegendListBox();

                    AdjustInfoListView();

                    if (MapCnv != null && canvasLoaded)
                    {
                        Cursor = Cursors.Wait;
                        Action<Canvas, WaferMapData> DelAddMapBlocks = new Action<Canvas, WaferMapData>(AddMapBlocks);
                        MapCnv.Dispatcher.BeginInvoke(DelAddMapBlocks, MapCnv, waferMapsDict[currentLotId][currentWaferIndex]);
                        Cursor = Cursors.Arrow;
                        // The ink toolbar is shown for SORT wafers only.
                        if (waferMapsDict[currentLotId][currentWaferIndex].MapType == MapTypes.Bin)
                        {
                            ToolBarInk.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            ToolBarInk.Visibility = Visibility.Collapsed;
                        }
                    }

                    if (waferMapsDict.ContainsKey(currentLotId))
                        StatusLabel.Content = "Lot ID: " + waferMapsDict[currentLotId][currentWaferIndex].WAFER_ID + " Wafer ID: " + currentLotId + " is loaded";

                    // A new inker is made for the newly selected wafer, so rules run on it.
                    if (waferMapsDict.ContainsKey(currentLotId))
                        if (waferMapsDict[currentLotId].Count > 0)
                                mapInker = new MapInker(waferMapsDict[currentLotId][currentWaferIndex], true, null);

                }
            }
        }       

        private void ResetBinsButton_Click(object resetBinBtnObj, RoutedEventArgs btnArgs)
        {
            if (waferMapsDict[currentLotId].Count > 0 && canvasLoaded)
            {
                // AdjustInfoCanvas resets the zoom to the full map and disables undo before the
                // redraw.
                AdjustInfoCanvas();

                Action<Canvas, WaferMapData> DelAddMapBlocks = new Action<Canvas, WaferMapData>(AddMapBlocks);
                MapCnv.Dispatcher.BeginInvoke(DelAddMapBlocks, MapCnv, waferMapsDict[currentLotId][currentWaferIndex]);
            }
        }

        private void SeperateMapButton_Click(object separateBtnObj, RoutedEventArgs btnArgs)
        {
            
            // Opens one window per wafer and then closes this one.
            foreach (string lotKey in waferMapsDict.Keys)
            {
                foreach (WaferMapData wfObj in waferMapsDict[lotKey])
                {
                    Dictionary<string, List<WaferMapData>> splitMapListDict = new Dictionary<string, List<WaferMapData>>();
                    splitMapListDict.Add(lotKey, new List<WaferMapData>() { wfObj });
                    // Each new window holds one wafer under its lot key, uses the default origin
                    // and sheet settings, and is shrunk to 360×400 with its side panel hidden.
                    MainWindow NewMapViewerWindow = new MainWindow(splitMapListDict);
                    NewMapViewerWindow.WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
                    NewMapViewerWindow.Show();
                    NewMapViewerWindow.Adjust_LotView();
                    NewMapViewerWindow.Width = 360;
                    NewMapViewerWindow.Height = 400;
                }
            }
            Close();
        }

        private void RotateMapButton_Click(object rotateButton, RoutedEventArgs btnArgs)
        {
            if (waferMapsDict[currentLotId].Count > 0 && canvasLoaded)
            {
                // Every wafer of the lot is rotated, so switching wafers keeps the same
                // orientation. Stored selections, ink marks and undo entries refer to the old
                // coordinates and are dropped.
                foreach (WaferMapData wfdfObj in waferMapsDict[currentLotId])
                {
                    wfdfObj.RotateMap();
                }
                selectedDieList.Clear();
                inkedDieList.Clear();
                undoInkDict.Clear();
                lastSelectedDie = null;
                AdjustInfoCanvas();

                Action<Canvas, WaferMapData> DelAddMapBlocks = new Action<Canvas, WaferMapData>(AddMapBlocks);
                MapCnv.Dispatcher.BeginInvoke(DelAddMapBlocks, MapCnv, waferMapsDict[currentLotId][currentWaferIndex]);

                ListView InfoListView = this.InfoListView;
                for (int index = 0; index < InfoListView.Items.Count; index++)
                {
                    // KeyValue.ToString gives text such as "[Notch, U]", so any row whose key or
                    // value contains "Notch" matches.
                    string item = InfoListView.Items[index].ToString();
                    if (item.Contains("Notch"))
                    {
                        // Only the Notch row of the info list is replaced with the first letter of
                        // the new notch direction.
                        InfoListView.Items[index] = new KeyValue<string, char>("Notch", waferMapsDict[currentLotId][currentWaferIndex].WaferNotch.ToString().First());
                    }
                }
            }
        }

        private void ConvertPassBins_Click(object AfterUnselectLegendItemObj, RoutedEventArgs args)
        {
            if (LegendListBox.SelectedItems.Count > 0 && canvasLoaded)
            {
                // Only the first selected legend row is used; its Tag is the bin value.
                StackPanel legendBlock = (StackPanel)LegendListBox.SelectedItems[0];
                if (legendBlock.Tag != null)
                {
                    string legendStr = legendBlock.Tag.ToString().Trim();
                    ushort legendBinVal = ushort.Parse(legendStr);
                    // The selected legend bin is added to the wafer's pass bins. The colours,
                    // legend, yields and drawing are then rebuilt from that list.
                    List<ushort> newpassBinList = new List<ushort>(waferMapsDict[currentLotId][currentWaferIndex].PassBinList);
                    newpassBinList.Add(legendBinVal);
                    // The list with the extra bin goes to the wafer's AjustPassBin; the wafer's
                    // own list is not changed here.
                    waferMapsDict[currentLotId][currentWaferIndex].AjustPassBin(newpassBinList);

                    Adjust_ColorScheme();
                    Adjust_LegendListBox();
                    AdjustInfoListView();

                    AdjustInfoCanvas();
                    Action<Canvas, WaferMapData> DelAddMapBlocks = new Action<Canvas, WaferMapData>(AddMapBlocks);
                    MapCnv.Dispatcher.BeginInvoke(DelAddMapBlocks, MapCnv, waferMapsDict[currentLotId][currentWaferIndex]);
                }
            }
            else
            {
                MessageBox.Show("Please select the block belongs to failbin first from Bin/Measurement chart to edit pass bin!", "Information", MessageBoxButton.OK);
            }
        }

        private void Color_Selected(object colorBoxObj, SelectionChangedEventArgs selectionChnageArgs)
        {
            if (ColorSelector != null && ColorSelector.Items.Count > 0)
            {
                // Each palette item's Tag holds its brush.
                Rectangle ColorSelected = (Rectangle)ColorSelector.SelectedItem;
                Brush newfill = (Brush)ColorSelected.Tag;
                // While a single die is the last selection, picking a colour changes nothing.
                if (lastSelectedDie != null)
                {
                }
                else if (LegendListBox.SelectedItems.Count > 0)
                {
                    StackPanel legendBlock = (StackPanel)LegendListBox.SelectedItems[0];
                    if (legendBlock.Tag != null)
                    {
                        string legendStr = legendBlock.Tag.ToString().Trim();
                        if (!string.IsNullOrEmpty(legendStr))
                        {
                            Rectangle legendBlockShape = (Rectangle)legendBlock.Children[0];
                            // The legend swatch takes the new fill as well.
                            legendBlockShape.Fill = newfill;
                            ushort legendBinVal = ushort.Parse(legendStr);
                            // Recolouring a bin changes binBrushDict and every die block whose Tag
                            // matches the legend Tag.
                            binBrushDict[legendBinVal] = newfill;
                            for (int childIndex = MapCnv.Children.Count - 2; childIndex >= 0; childIndex--)
                            {
                                UIElement element = MapCnv.Children[childIndex];
                                Rectangle block = (Rectangle)element;
                                if (block.Tag != null)
                                {
                                    string blockTag = block.Tag.ToString();
                                    if (blockTag == legendStr)
                                    {
                                        block.Fill = newfill;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Inks every outlined die with the chosen fail bin. It updates each die's fill, Tag,
        /// tooltip and MapTable cell, moves the bin counts, and records the old bins for one undo
        /// step.
        /// </summary>
        private void InkCustBin_Click(object colorBoxObj, RoutedEventArgs selectionChnageArgs)
        {
            string customBin = InkCustBin.Text.Trim();
            object newfillobj = null;
            // A typed bin takes priority over the dropdown.
            if (string.IsNullOrEmpty(customBin))
            {
                newfillobj = InkBins.SelectedItem;
            }

            if (newfillobj != null || !string.IsNullOrEmpty(customBin))
            {
                // A bin taken from the list is parsed from its text; the list holds only fail
                // bins.
                ushort DieNewBin = 0;
                if (string.IsNullOrEmpty(customBin))
                {
                    TextBlock newfield = (TextBlock)newfillobj;
                    DieNewBin = ushort.Parse(newfield.Text.Trim());
                }
                else
                {
                    // Inked dies count as fails, so a typed pass bin is refused, as the list
                    // offers only fail bins.
                    if (!ushort.TryParse(customBin, out DieNewBin) || waferMapsDict[currentLotId][currentWaferIndex].PassBinList.Contains(DieNewBin))
                        return;
                    // A typed bin not yet on the map gets a zero count and the next palette
                    // colour, chosen by the number of ink brushes. Example: 4 ink brushes gives
                    // colour index 4.
                    if (!inkBrushDict.ContainsKey(DieNewBin))
                    {
                        int newcolorindex = inkBrushDict.Count % failBrushList.Count;
                        // The zero count gives the new bin an entry, so the += below and the
                        // legend can use it.
                        waferMapsDict[currentLotId][currentWaferIndex].BinSumDict[DieNewBin] = 0;
                        binBrushDict.Add(DieNewBin, failBrushList[newcolorindex]);
                        inkBrushDict.Add(DieNewBin, GetGridBrush(failBrushList[newcolorindex], Brushes.Black));
                    }
                }

                Brush newfill = inkBrushDict[DieNewBin];
                // Undo keeps only the last ink operation.
                undoInkDict.Clear();
                Dictionary<ushort, uint> dictbinoffset = new Dictionary<ushort, uint>();
                uint totaltobeadded = 0;
                uint totalpassbin = 0;
                // Every outlined die is inked, whether it was outlined by click, drag, legend or
                // rule result.
                for (int childIndex = MapCnv.Children.Count - 2; childIndex >= 0; childIndex--)
                {
                    UIElement element = MapCnv.Children[childIndex];
                    Rectangle block = (Rectangle)element;
                    if (block.StrokeThickness == 1)
                    {
                        block.Fill = newfill;
                        if (block.ToolTip != null)
                        {
                            string blockToolTip = block.ToolTip.ToString();
                            string[] blockToolTipSplitAry = blockToolTip.Split(',');
                            if (blockToolTipSplitAry.Length > 2)
                            {
                                string blockXCoordStr = blockToolTipSplitAry[0].Trim().ToString().Replace("X:", "");
                                string blockYCoordStr = blockToolTipSplitAry[1].Trim().ToString().Replace("Y:", "");
                                // Tag holds the die's bin before inking and is replaced by the new
                                // bin below.
                                ushort blockBinVal = (ushort)block.Tag;
                                totaltobeadded++;
                                // An inked pass die moves from the good count to the fail count;
                                // fail dies only change bin.
                                if (waferMapsDict[currentLotId][currentWaferIndex].PassBinList.Contains(blockBinVal))
                                {
                                    totalpassbin++;
                                }
                                if (dictbinoffset.ContainsKey(blockBinVal))
                                    dictbinoffset[blockBinVal]++;
                                else
                                    dictbinoffset[blockBinVal] = 1;
                                // The ink mark is kept by key, so a redraw shows the hatch again.
                                inkedDieList.Add(blockXCoordStr + "," + blockYCoordStr);
                                if ((!string.IsNullOrEmpty(blockXCoordStr)) && (!string.IsNullOrEmpty(blockYCoordStr)))
                                {
                                    int blockXCoord = int.Parse(blockXCoordStr);
                                    int blockYCoord = int.Parse(blockYCoordStr);
                                    // The row index comes from Y and the column index from X,
                                    // matching MapTable's row = Y layout.
                                    int XCoordIndex = blockYCoord - waferMapsDict[currentLotId][currentWaferIndex].MinYCoord;
                                    int YCoordIndex = blockXCoord - waferMapsDict[currentLotId][currentWaferIndex].MinXCoord;
                                    // The new bin written into MapTable is what exports and later
                                    // redraws see.
                                    waferMapsDict[currentLotId][currentWaferIndex].MapTable.Rows[XCoordIndex][YCoordIndex] = DieNewBin;

                                    // Undo set
                                    undoInkDict.Add(blockXCoord.ToString() + "," + blockYCoord.ToString(), blockBinVal);
                                    block.Tag = DieNewBin;
                                    // The tooltip is rebuilt in the three-part form, so a later
                                    // ink or undo can read it back.
                                    block.ToolTip = "X:" + blockXCoordStr + ",Y:" + blockYCoordStr + ",Bin:" + DieNewBin.ToString();
                                }
                            }
                        }
                    }
                }
                // Counts move from each old bin to the new bin. Inked pass dies move from the good
                // count to the fail count. Example: inking 3 dies, 1 of them pass, adds 3 to the
                // new bin, takes 1 from GoodCount and adds 1 to FailCount.
                waferMapsDict[currentLotId][currentWaferIndex].BinSumDict[DieNewBin] += (int)totaltobeadded;
                foreach (var obj in dictbinoffset.Keys)
                {
                    waferMapsDict[currentLotId][currentWaferIndex].BinSumDict[obj] -= (int)dictbinoffset[obj];
                }
                waferMapsDict[currentLotId][currentWaferIndex].GoodCount -= totalpassbin;
                waferMapsDict[currentLotId][currentWaferIndex].FailCount += totalpassbin;
                if (undoInkDict.Count > 0)
                    ToolUndoInk.IsEnabled = true;
                // Brushes are not rebuilt; the legend and info rows are, from the updated counts.
                Adjust_LegendListBox();
                AdjustInfoListView();
            }
        }

        private void InkCustBin_TextChange(object senderObj, TextChangedEventArgs textArgs)
        {
            string customBin = InkCustBin.Text.Trim();
            if (!string.IsNullOrEmpty(customBin))
            {
                // Typing a bin disables the list, because a typed bin takes priority.
                InkBins.IsEnabled = false;
                InkCustBin.Background = Brushes.White;
                try
                {
                    // Parsing only checks the text. A value that is not a valid ushort turns the
                    // box pink.
                    ushort newDieVal = ushort.Parse(customBin);
                }
                catch (Exception e)
                {
                    InkCustBin.Background = Brushes.Pink;
                }

            }
            else
            {
                InkBins.IsEnabled = true;
            }
        }

        /// <summary>
        /// Restores the bins recorded by the last ink step, reversing the count moves, and then
        /// disables undo.
        /// </summary>
        private void InkUndoButton_Click(object inkBinObj, RoutedEventArgs btnArgs)
        {
            if (undoInkDict.Count > 0)
            {
                for (int childIndex = MapCnv.Children.Count - 2; childIndex >= 0; childIndex--)
                {
                    UIElement element = MapCnv.Children[childIndex];
                    Rectangle block = (Rectangle)element;
                    if (block.ToolTip != null)
                    {
                        string blockToolTip = block.ToolTip.ToString();
                        string[] blockToolTipSplitAry = blockToolTip.Split(',');
                        if (blockToolTipSplitAry.Length > 2)
                        {
                            string blockXCoordStr = blockToolTipSplitAry[0].Trim().ToString().Replace("X:", "");
                            string blockYCoordStr = blockToolTipSplitAry[1].Trim().ToString().Replace("Y:", "");

                            // Every die's ink mark is removed, not only the dies in the undo set.
                            inkedDieList.Remove(blockXCoordStr + "," + blockYCoordStr);
                            if ((!string.IsNullOrEmpty(blockXCoordStr)) && (!string.IsNullOrEmpty(blockYCoordStr)) && undoInkDict.ContainsKey(blockXCoordStr + "," + blockYCoordStr))
                            {
                                int blockXCoord = int.Parse(blockXCoordStr);
                                int blockYCoord = int.Parse(blockYCoordStr);

                                // Example: a die inked from pass bin 1 to bin 9 goes back to 1;
                                // bin 9 loses one, bin 1 gains one, GoodCount rises by one and
                                // FailCount falls by one.
                                ushort blockBinVal = undoInkDict[blockXCoordStr+ "," + blockYCoordStr];
                                // A restored bin is repainted with passBrush if it is a pass bin,
                                // otherwise with its bin brush.
                                if (waferMapsDict[currentLotId][currentWaferIndex].PassBinList.Contains(blockBinVal))
                                {
                                    block.Fill = passBrush;
                                }
                                else
                                {
                                    block.Fill = binBrushDict[blockBinVal];
                                }
                                int XCoordIndex = blockYCoord - waferMapsDict[currentLotId][currentWaferIndex].MinYCoord;
                                int YCoordIndex = blockXCoord - waferMapsDict[currentLotId][currentWaferIndex].MinXCoord;
                                // MapTable gets the old bin back, so exports no longer see the
                                // ink.
                                waferMapsDict[currentLotId][currentWaferIndex].MapTable.Rows[XCoordIndex][YCoordIndex] = blockBinVal;
                                // The counts move back from the inked bin (the Tag) as the ink moved
                                // them, and the die shows its old bin again.
                                waferMapsDict[currentLotId][currentWaferIndex].BinSumDict[(ushort)block.Tag]--;
                                waferMapsDict[currentLotId][currentWaferIndex].BinSumDict[blockBinVal]++;
                                if (waferMapsDict[currentLotId][currentWaferIndex].PassBinList.Contains(blockBinVal))
                                {
                                    waferMapsDict[currentLotId][currentWaferIndex].GoodCount++;
                                    waferMapsDict[currentLotId][currentWaferIndex].FailCount--;
                                }
                                block.Tag = blockBinVal;
                                block.ToolTip = "X:" + blockXCoordStr + ",Y:" + blockYCoordStr + ",Bin:" + blockBinVal.ToString();
                            }
                        }
                    }
                }
                undoInkDict.Clear();
                ToolUndoInk.IsEnabled = false;
                Adjust_LegendListBox();
                AdjustInfoListView();
            }
        }

        private void ColorRangeSelector_Selected(object senderObj, SelectionChangedEventArgs eventArgs)
        {
            // Index 0 ("Spec") bins values against USL/LSL, and index 1 against the wafer's
            // min/max values.
            if (RangeSelector.SelectedIndex == 0)
            {
                useSpecRange = true;
            }
            else
            {
                useSpecRange = false;
            }

            // Colours and legend are rebuilt first; the redraw below also resets the zoom through
            // AdjustInfoCanvas.
            Adjust_ColorScheme();
            Adjust_LegendListBox();

            if (waferMapsDict.ContainsKey(currentLotId))
            {
                if (waferMapsDict[currentLotId].Count > 0 && canvasLoaded)
                {
                    AdjustInfoCanvas();
                    Action<Canvas, WaferMapData> DelAddMapBlocks = new Action<Canvas, WaferMapData>(AddMapBlocks);
                    MapCnv.Dispatcher.BeginInvoke(DelAddMapBlocks, MapCnv, waferMapsDict[currentLotId][currentWaferIndex]);
                }
            }

        }


        #endregion formcontrol

        #region PatternRecognition Rusult Loader
        /// <summary>
        /// Replaces the selection with the area GetSurroundingPassArea returns around the last rule
        /// result, taking both neighbour kinds.
        /// </summary>
        private void PatternRecognitionResult_Loader(object infoRefresher, RoutedEventArgs btnArgs)
        {
            if (patternRange.Count > 0)
            {
                // The stored pattern is replaced by its surrounding pass area, so repeated clicks
                // grow it further.
                patternRange = patternRange.GetSurroundingPassArea(waferMapsDict[currentLotId][currentWaferIndex], AdjacentTypes.Both);
                List<string> CoordStrList = patternRange.GetDieInfoList(waferMapsDict[currentLotId][currentWaferIndex].MinXCoord, waferMapsDict[currentLotId][currentWaferIndex].MinYCoord);
                for (int XIndex = 0; XIndex < MapCnv.Children.Count - 1; XIndex++)
                {
                    Rectangle block = (Rectangle)MapCnv.Children[XIndex];
                    // Each child's tooltip is read with ToString, so every child before the last
                    // must be a die block.
                    string coordinator = block.ToolTip.ToString();
                    if (block.StrokeThickness == 1)
                    {
                        block.StrokeThickness = 0;
                        string txtcoordinates = coordinator.Replace(StringTable.mDKWwM2ogx(3444), "").Replace(StringTable.mDKWwM2ogx(7502), "");
                        txtcoordinates = txtcoordinates.Substring(0, txtcoordinates.LastIndexOf(','));
                        selectedDieList.Remove(txtcoordinates);

                    }

                    if (CoordStrList.Contains(coordinator))
                    {
                        Die_SelectedArea(block);
                        string txtcoordinates = coordinator.Replace(StringTable.mDKWwM2ogx(3444), "").Replace(StringTable.mDKWwM2ogx(7502), "");
                        txtcoordinates = txtcoordinates.Substring(0, txtcoordinates.LastIndexOf(','));
                        selectedDieList.Add(txtcoordinates);

                    }
                }


            }
            else
            {
                StatusLabel.Content = "There is no pattern result to mark";
            }

        }

        /// <summary>
        /// Selects the dies GetInsidePassHole finds in the last rule result. When it finds none,
        /// the selection stays as it was and no message is shown.
        /// </summary>
        private void PinholeResult_Loader(object infoRefresher, RoutedEventArgs btnArgs)
        {
            if (patternRange.Count > 0)
            {
                // Holes are looked up inside the last pattern result; the pattern itself is kept.
                Range MyPinHoleRange = patternRange.GetInsidePassHole(waferMapsDict[currentLotId][currentWaferIndex], 0);
                if (MyPinHoleRange.Count > 0)
                {
                    List<string> CoordStrList = MyPinHoleRange.GetDieInfoList(waferMapsDict[currentLotId][currentWaferIndex].MinXCoord, waferMapsDict[currentLotId][currentWaferIndex].MinYCoord);
                    for (int childIndex = 0; childIndex < MapCnv.Children.Count - 1; childIndex++)
                    {
                        Rectangle diePosBlock = (Rectangle)MapCnv.Children[childIndex];
                        string xyCoordInfo = diePosBlock.ToolTip.ToString();
                        if (diePosBlock.StrokeThickness == 1)
                        {
                            diePosBlock.StrokeThickness = 0;
                            string txtcoordinates = xyCoordInfo.Replace(StringTable.mDKWwM2ogx(3444), "").Replace(StringTable.mDKWwM2ogx(7502), "");
                            txtcoordinates = txtcoordinates.Substring(0, txtcoordinates.LastIndexOf(','));
                            selectedDieList.Remove(txtcoordinates);

                        }
                        if (CoordStrList.Contains(xyCoordInfo))
                        {
                            Die_SelectedArea(diePosBlock);
                            string txtcoordinates = xyCoordInfo.Replace(StringTable.mDKWwM2ogx(3444), "").Replace(StringTable.mDKWwM2ogx(7502), "");
                            txtcoordinates = txtcoordinates.Substring(0, txtcoordinates.LastIndexOf(','));
                            selectedDieList.Add(txtcoordinates);
                        }
                    }
                }
            }
            else
            {
                StatusLabel.Content = "There is no pinhole result to show";
            }
        }

        #endregion PatternRecognition Rusult Loader
    }
}
