/*
 * Shows a WPF chart window for a set of test statistics, with one page for each key of the
 * statistics dictionary. Every handler loads the current page into the chart by passing that key's
 * statistics and raw data to MainChartObject.LoadData. _ListIndex is the shared cursor into
 * _PageKeys, and the list view's selected index keeps it in step. Toolbar handlers change the
 * chart type and display range and copy per-page Y-axis bounds to other pages. Further handlers
 * copy or save the chart as a PNG, or export every page into a Word report built by ReportBuilder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

using System.IO;
using Garmevio.Models;
using System.Text.RegularExpressions;
using Ixranix.ExportUtil;


namespace Garmevio
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class MainWindow : Window
    {
        #region instance level variables
        /// <summary>
        /// Default chart type, used only by the parameterless constructor; the data constructor
        /// overwrites it and the chart-type selector keeps it current.
        /// </summary>
        private ChartTypes _ChartType = ChartTypes.Histo;
        /// <summary>
        /// Chart-type text used as the window-title prefix when a test is selected, so it must be
        /// updated together with _ChartType.
        /// </summary>
        private String _Label = "直方圖";
        /// <summary>
        /// Display range reapplied to the chart on every list selection, so each newly shown page
        /// uses the range chosen in the range selector.
        /// </summary>
        private DisplayRanges _DisplayRange = DisplayRanges.Spec2;
        private String _GroupName = "";
        /// <summary>
        /// Cursor into _PageKeys; -1 means there is no page, and it becomes 0 only when the
        /// statistics dictionary is non-empty.
        /// </summary>
        private int _ListIndex = -1;
        /// <summary>
        /// Set while the report export loop runs; Prev, Next and a second export return early while
        /// it is true.
        /// </summary>
        private bool _IsExporting = false;
        /// <summary>
        /// Snapshot of the statistics dictionary's keys, taken in the same enumeration order that
        /// DrawTestList uses, so list item i and _PageKeys[i] name the same page.
        /// </summary>
        private List<String> _PageKeys = new List<string>();
        private Dictionary<String, TestStatisticalClass> _TestStatiscialDict = new Dictionary<String, TestStatisticalClass>();
        /// <summary>
        /// Must hold every key of the statistics dictionary, because each LoadData call indexes it
        /// with the same page key.
        /// </summary>
        private Dictionary<String, Dictionary<String, List<Nullable<Single>>>> _RawDataGroupDict = new Dictionary<string, Dictionary<string, List<float?>>>();

        /// <summary>
        /// Trailing backslashes are trimmed before "\img" is added, so a base of "C:\app\" becomes
        /// "C:\app\img"; the export loop appends each report name directly to this string.
        /// </summary>
        private String _ExportPicDir = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\') + "\\img";

        #endregion

        /// <summary>
        /// The window is built only if CheckRequiredFile passes; otherwise a message is shown and
        /// the window closes without InitializeComponent having run.
        /// </summary>
        public MainWindow()
        {
            if (CheckRequiredFile())
            {
                InitializeComponent();
            }
            else
            {
                MessageBox.Show("缺少必要檔案，無法開啟視窗。");
                this.Close();
            }
        }

        /// <summary>
        /// The dictionaries are stored by reference, so the View_Min and View_Max values that the
        /// handlers write land in the caller's TestStatisticalClass objects.
        /// </summary>
        public MainWindow(ChartTypes chart_type, String group_name,
            Dictionary<String, TestStatisticalClass> test_statistical_data_dict,
            Dictionary<String, Dictionary<String, List<Nullable<Single>>>> raw_data_group_dict
            )
        {
            

            InitializeComponent();
            this._ChartType = chart_type;
            this._GroupName = group_name;
            this._TestStatiscialDict = test_statistical_data_dict;
            this._RawDataGroupDict = raw_data_group_dict;
            // With an empty dictionary, _PageKeys stays empty and _ListIndex stays -1, which the
            // load and export code check before indexing.
            if (_TestStatiscialDict.Count > 0)
            {
                this._PageKeys = _TestStatiscialDict.Keys.ToList();
                this._ListIndex = 0;
            }
            // The same four titles are set in ToolButtonChartTypeSelector_SelectionChanged, so a
            // change to one place needs the same change in the other.
            switch(chart_type)
            {
                case ChartTypes.Histo:
                    this._Label = this.Title = "直方圖";
                    break;
                case ChartTypes.Scatter:
                    this._Label = this.Title = "XBar+R 管制圖";
                    break;
                case ChartTypes.Boxp:
                    this._Label = this.Title = "BoxPlot 箱形圖";
                    break;
                case ChartTypes.Cumulative:
                    this._Label = this.Title = "Cumulative 機率圖";
                    break;
            }
            // Routes the chart's messages to the status label through SetStatusText.
            this.MainChartObject.CallPrintMsg = new PrintMsgToParentWin(SetStatusText);
        }

        #region button initial function
        /// <summary>
        /// Runs once the chart control is loaded. It sets the chart type before the first LoadData
        /// so page 0 is drawn as the requested chart.
        /// </summary>
        private void MainChartObject_Loaded(object sender, RoutedEventArgs e)
        {
            this.MainChartObject.ChartType = this._ChartType;
            if (_PageKeys.Count > 0)
            {

                DrawTestList();
                this.MainChartObject.LoadData(_TestStatiscialDict[_PageKeys[_ListIndex]], _GroupName, _RawDataGroupDict[_PageKeys[_ListIndex]]);
                // The cast works because DrawTestList adds ListViewItem objects directly.
                // Selecting the item raises TestListView_SelectionChanged, which loads the page
                // again with the stored display range and sets the title.
                System.Windows.Controls.ListViewItem Item = this.TestListView.Items[0] as System.Windows.Controls.ListViewItem;
                Item.IsSelected = true;
            }

            // These indices are the inverse of the mapping in
            // ToolButtonChartTypeSelector_SelectionChanged, so the selector shows the type passed
            // to the constructor.
            switch (_ChartType)
            {
                case ChartTypes.Histo:
                    this.ToolButtonChartTypeSelector.SelectedIndex = 0;
                    break;
                case ChartTypes.Scatter:
                    this.ToolButtonChartTypeSelector.SelectedIndex = 1;
                    break;
                case ChartTypes.Boxp:
                    this.ToolButtonChartTypeSelector.SelectedIndex = 2;
                    break;
                case ChartTypes.Cumulative:
                    this.ToolButtonChartTypeSelector.SelectedIndex = 3;
                    break;
            }
        }

        /// <summary>
        /// Dispatcher.Invoke marshals the update onto the window's UI thread, so the chart can
        /// report status from any thread.
        /// </summary>
        private void SetStatusText(String text)
        {
            this.Dispatcher.Invoke(new Action(() =>
            this.StatusLabel.Content = text));
        }

        #endregion

        #region function module

        /// <summary>
        /// 修改匯出檔案名稱，避免違反檔名規則
        /// </summary>
        private string AdjustExportPicName(String origin_name)
        {
            // The character class strips the characters < > : / ? * | " and the backslash, so
            // "A/B:C" becomes "ABC". The result is then cut to its first 40 characters, so a
            // 50-character name keeps only 40.
            String ret_name = Regex.Replace(origin_name, "[<|>|:|/|?|*|\\||\"|\\\\]+", "", RegexOptions.IgnoreCase);
            if (ret_name.Length > 40)
            {
                ret_name = ret_name.Substring(0, 40);
            }
            return ret_name;
        }
        #endregion
        /// <summary>
        /// Rebuilds the list with one item per statistics key in dictionary order. Each item shows
        /// "#" + TEST_NUM + "_" + TEST_NAM (for example "#12_Vth") and keeps the key in Tag.
        /// </summary>
        private void DrawTestList()
        {
            this.TestListView.Items.Clear();
            foreach (String key in this._TestStatiscialDict.Keys)
            {

                this.TestListView.Items.Add(new System.Windows.Controls.ListViewItem() { Content = "#" + this._TestStatiscialDict[key].TEST_NUM.ToString() + "_" + this._TestStatiscialDict[key].TEST_NAM, Tag = key });
            }
        }

        /// <summary>
        /// 檢查必要檔案是否存在
        /// </summary>
        private Boolean CheckRequiredFile()
        {
            // The result depends only on the ErrorFlag of a newly created Dalderen.CALRERA
            // instance; true means the window may be built.
            Dalderen.CALRERA Check = new Dalderen.CALRERA();
            return !Check.ErrorFlag;
        }

        #region event function


        /// <summary>
        /// Handle Selection Changed on the Main List View, including redraw the chart.
        /// </summary>
        private void TestListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips while the list view field is still null, and otherwise copies the selected
            // index into the shared cursor before loading that page.
            if (this.TestListView != null)
            {
                int SelectedIndex = this.TestListView.SelectedIndex;
                this._ListIndex = SelectedIndex;
                // The stored range is pushed back into the chart before loading, so the new page
                // is drawn with the range last chosen in the range selector.
                this.MainChartObject.DisplayRange = _DisplayRange;
                    this.MainChartObject.LoadData(_TestStatiscialDict[_PageKeys[_ListIndex]], _GroupName, _RawDataGroupDict[_PageKeys[_ListIndex]]);
                // The title combines the chart label and the test, for example "直方圖: #12_Vth".
                this.Title = _Label + ": #" + _TestStatiscialDict[_PageKeys[_ListIndex]].TEST_NUM.ToString() + "_" + _TestStatiscialDict[_PageKeys[_ListIndex]].TEST_NAM;
            }
        }
        /// <summary>
        /// Moves back by changing the list selection rather than _ListIndex, so
        /// TestListView_SelectionChanged does the loading and keeps list and cursor in step.
        /// </summary>
        private void ToolButtonPrev_Click(object sender, RoutedEventArgs e)
        {
            if (this._IsExporting) return;
            if (this._ListIndex > 0)
            {
                this.TestListView.SelectedIndex = this._ListIndex - 1;
            }
            else
            {
                this.StatusLabel.Content = "已到第一張圖表。";
            }
        }

        private void ToolButtonNext_Click(object sender, RoutedEventArgs e)
        {
            if (this._IsExporting) return;
            // The upper bound is Count - 1. With no pages both sides are -1, so the end-of-list
            // message is shown instead of a selection change.
            if (this._ListIndex < this._PageKeys.Count - 1)
            {
                this.TestListView.SelectedIndex = this._ListIndex + 1;
            }
            else
            {
                this.StatusLabel.Content = "已到最後一張圖表。";
            }
        }

        /// <summary>
        /// Skips while either control is still null. Otherwise it updates the chart, _ChartType,
        /// _Label and the title together, so the later saves and export use the new type in their
        /// file names.
        /// </summary>
        private void ToolButtonChartTypeSelector_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ToolButtonChartTypeSelector != null && this.MainChartObject != null)
            {
                int Index = this.ToolButtonChartTypeSelector.SelectedIndex;
                switch (Index)
                {
                    case 0:
                        this.MainChartObject.ChartType = ChartTypes.Histo;
                        this._ChartType = ChartTypes.Histo;
                        this._Label = this.Title = "直方圖";
                        break;
                    case 1:
                        MainChartObject.ChartType = ChartTypes.Scatter;
                        this._ChartType = ChartTypes.Scatter;
                        this._Label = this.Title = "XBar+R 管制圖";
                        break;
                    case 2:
                        this.MainChartObject.ChartType = ChartTypes.Boxp;
                        this._ChartType = ChartTypes.Boxp;
                        this._Label = this.Title = "BoxPlot 箱形圖";
                        break;
                    case 3:
                        this.MainChartObject.ChartType = ChartTypes.Cumulative;
                        this._ChartType = ChartTypes.Cumulative;
                        this._Label = this.Title = "Cumulative 機率圖";
                        break;
                }
                // The reload is skipped when there is no page (cursor -1); an index outside 0 to 3
                // changes nothing but still reloads.
                if (this._ListIndex >= 0)
                    this.MainChartObject.LoadData(_TestStatiscialDict[_PageKeys[_ListIndex]], _GroupName, _RawDataGroupDict[_PageKeys[_ListIndex]]);
            }
        }

        /// <summary>
        /// Maps the range selector (0 = Spec2, 1 = Spec4, 2 = MinToMax) onto the chart and stores
        /// it in _DisplayRange for later selections.
        /// </summary>
        private void ToolButtonViewRangeSelector_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ToolButtonViewRangeSelector != null && this.MainChartObject != null)
            {
                int Index = this.ToolButtonViewRangeSelector.SelectedIndex;
                switch (Index)
                {
                    case 0:
                        this.MainChartObject.DisplayRange = DisplayRanges.Spec2;
                        break;
                    case 1:
                        this.MainChartObject.DisplayRange = DisplayRanges.Spec4;
                        break;
                    case 2:
                        this.MainChartObject.DisplayRange = DisplayRanges.MinToMax;
                        break;
                }
                this._DisplayRange = this.MainChartObject.DisplayRange;
                // Clears the custom Y-axis bounds of every page, not only the shown one, so each
                // page is drawn from the new range when next loaded.
                foreach (String key in this._PageKeys)
                {
                    this._TestStatiscialDict[key].View_Min = null;
                    this._TestStatiscialDict[key].View_Max = null;
                }
                this.MainChartObject.LoadData(_TestStatiscialDict[_PageKeys[_ListIndex]], _GroupName, _RawDataGroupDict[_PageKeys[_ListIndex]]);
            }
        }

        /// <summary>
        /// Clears the custom Y-axis bounds of the current page only. It then reapplies the
        /// selector's range and redraws, leaving other pages' bounds untouched.
        /// </summary>
        private void ToolButtonRefresh_Click(object sender, RoutedEventArgs e)
        {
            if (ToolButtonViewRangeSelector != null && this.MainChartObject != null)
            {
                this._TestStatiscialDict[_PageKeys[_ListIndex]].View_Max = null;
                this._TestStatiscialDict[_PageKeys[_ListIndex]].View_Min = null;
                int Index = this.ToolButtonViewRangeSelector.SelectedIndex;
                switch (Index)
                {
                    case 0:
                        this.MainChartObject.DisplayRange = DisplayRanges.Spec2;
                        break;
                    case 1:
                        this.MainChartObject.DisplayRange = DisplayRanges.Spec4;
                        break;
                    case 2:
                        this.MainChartObject.DisplayRange = DisplayRanges.MinToMax;
                        break;
                }
                this.MainChartObject.LoadData(_TestStatiscialDict[_PageKeys[_ListIndex]], _GroupName, _RawDataGroupDict[_PageKeys[_ListIndex]]);
            }
        }

        /// <summary>
        /// Index 0 is the neutral entry. Index 1 copies the current page's bounds to every other
        /// page, 2 copies them to pages with the same TEST_NUM, and 3 copies them to pages with the
        /// same LO_LIMIT and HI_LIMIT.
        /// </summary>
        private void ToolButtonApplyViewSelector_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ToolButtonApplyViewSelector != null)
            {
                int selected_idx = this.ToolButtonApplyViewSelector.SelectedIndex;
                if (selected_idx > 0)
                {
                    TestStatisticalClass current_statistical_data = this._TestStatiscialDict[_PageKeys[_ListIndex]];
                    // Copying is allowed only when both bounds of the current page are set;
                    // clearing by the range selector or Refresh sets them back to null.
                    if (current_statistical_data.View_Max != null && current_statistical_data.View_Min != null)
                    {

                        switch (selected_idx)
                        {
                            case 1:
                                // Apply to the whole test
                                for (int i = 0; i < _PageKeys.Count; i++)
                                {
                                    if (i != this._ListIndex)
                                    {
                                        this._TestStatiscialDict[_PageKeys[i]].View_Max = current_statistical_data.View_Max;
                                        this._TestStatiscialDict[_PageKeys[i]].View_Min = current_statistical_data.View_Min;
                                    }
                                }
                                break;
                            case 2:
                                // Apply to the same test number
                                for (int i = 0; i < _PageKeys.Count; i++)
                                {
                                    if (i != this._ListIndex)
                                    {
                                        // The current page is excluded by index, so it is never
                                        // overwritten with its own bounds.
                                        if (this._TestStatiscialDict[_PageKeys[i]].TEST_NUM == current_statistical_data.TEST_NUM)
                                        {
                                            this._TestStatiscialDict[_PageKeys[i]].View_Max = current_statistical_data.View_Max;
                                            this._TestStatiscialDict[_PageKeys[i]].View_Min = current_statistical_data.View_Min;
                                        }
                                    }
                                }
                                break;
                            case 3:
                                // Apply to the same test Spec.
                                for (int i = 0; i < _PageKeys.Count; i++)
                                {
                                    if (i != this._ListIndex
                                        && this._TestStatiscialDict[_PageKeys[i]].LO_LIMIT == current_statistical_data.LO_LIMIT
                                        && this._TestStatiscialDict[_PageKeys[i]].HI_LIMIT == current_statistical_data.HI_LIMIT)
                                    {
                                        this._TestStatiscialDict[_PageKeys[i]].View_Max = current_statistical_data.View_Max;
                                        this._TestStatiscialDict[_PageKeys[i]].View_Min = current_statistical_data.View_Min;
                                    }
                                }
                                break;
                        }
                        // The text is read from the selected ComboBoxItem's Content, so the
                        // selector's entries must be ComboBoxItem objects for the cast to hold.
                        this.StatusLabel.Content = "// 已將 Y 軸範圍應用至 " + ((ComboBoxItem)this.ToolButtonApplyViewSelector.SelectedItem).Content.ToString() + "。 //";
                        MessageBox.Show(this.StatusLabel.Content.ToString());
                    }
                    else
                    {
                        MessageBox.Show("請先修改此圖表的顯示範圍\nY軸最低: Max: 系統自動判別, Min: 系統自動判別;\nY軸最高: Max: 系統自動判別, Min: 系統自動判別");
                    }
                    // Resetting to 0 lets the same choice be picked again. The change re-enters
                    // this handler, and index 0 does nothing.
                    this.ToolButtonApplyViewSelector.SelectedIndex = 0;
                }
            }
        }

        private void ToolButtonLegend_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Captures the chart at its current size, truncated to whole pixels at 96 DPI.
        /// </summary>
        private void ToolButtonCopy_Click(object sender, RoutedEventArgs e)
        {
            if (this.MainChartObject != null)
            {
                int w = (int)this.MainChartObject.ActualWidth, h = (int)this.MainChartObject.ActualHeight;
                RenderTargetBitmap png = new RenderTargetBitmap(w, h, 96, 96, PixelFormats.Pbgra32);
                DrawingVisual dv = new DrawingVisual();
                // Painting the chart through a VisualBrush into a rectangle at (0,0) captures the
                // chart alone at the bitmap's origin, whatever its position in the window.
                using (DrawingContext ctx = dv.RenderOpen())
                {
                    VisualBrush vb = new VisualBrush(this.MainChartObject);
                    ctx.DrawRectangle(vb, null, new Rect(new System.Windows.Point(), new System.Windows.Size(w, h)));
                }
                png.Render(dv);

                System.Windows.Clipboard.SetImage(png);
                this.StatusLabel.Content = "/* 已複製至剪貼簿。 */";
            }
        }
        /// <summary>
        /// Suggests a name such as "Histo_#12_Vth", built from the chart type and the cleaned test
        /// name. The chart image is then rendered the same way as in the copy handler.
        /// </summary>
        private void ToolButtonSave_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.SaveFileDialog SaveDialog = new System.Windows.Forms.SaveFileDialog();
            SaveDialog.Filter = "PNG File(*.png)|*.png";

            String file = "#" + _TestStatiscialDict[_PageKeys[_ListIndex]].TEST_NUM.ToString() + "_" + AdjustExportPicName(_TestStatiscialDict[_PageKeys[_ListIndex]].TEST_NAM);
            String save_file_main_name = (this._ChartType).ToString() + "_" + file;
            SaveDialog.FileName = save_file_main_name;
            System.Windows.Forms.DialogResult result = SaveDialog.ShowDialog();
            int w = (int)this.MainChartObject.ActualWidth, h = (int)this.MainChartObject.ActualHeight;
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                string FileName = SaveDialog.FileName;

                // FileMode.Create creates the file or truncates an existing one before the PNG is
                // written.
                FileStream Fs = new FileStream(FileName, FileMode.Create);
                RenderTargetBitmap png = new RenderTargetBitmap(w, h, 96, 96, PixelFormats.Pbgra32);
                DrawingVisual dv = new DrawingVisual();
                using (DrawingContext ctx = dv.RenderOpen())
                {
                    VisualBrush vb = new VisualBrush(this.MainChartObject);
                    ctx.DrawRectangle(vb, null, new Rect(new System.Windows.Point(), new System.Windows.Size(w, h)));
                }
                png.Render(dv);

                BitmapEncoder encoder;
                encoder= new PngBitmapEncoder();


                encoder.Frames.Add(BitmapFrame.Create(png));
                encoder.Save(Fs);
                Fs.Close();
                this.StatusLabel.Content = "成功輸出至 " + FileName;
            }
            else
            {
                this.StatusLabel.Content = "取消輸出";
            }
        }

        /// <summary>
        /// Writes one PNG per page into the image folder and adds each to a Word report, loading
        /// every page into the visible chart in turn.
        /// </summary>
        private async void ToolButtonExport_Click(object sender, RoutedEventArgs e)
        {
            if (this._IsExporting) return;

            System.Windows.Forms.SaveFileDialog SaveDialog = new System.Windows.Forms.SaveFileDialog();
            SaveDialog.Filter = "Microsoft Word 2007/2010(*.docx)|*.docx";

            // The suggested report name is the chart type plus "_Report", for example
            // "Histo_Report".
            String save_file_main_name = (this._ChartType).ToString() + "_Report";
            SaveDialog.FileName = save_file_main_name;
            System.Windows.Forms.DialogResult result = SaveDialog.ShowDialog();
            // Width and height are read once, so every exported image has the chart's size at the
            // moment the dialog closed.
            int w = (int)this.MainChartObject.ActualWidth, h = (int)this.MainChartObject.ActualHeight;
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                string FileName = SaveDialog.FileName;
                String save_file_only_name = System.IO.Path.GetFileNameWithoutExtension(FileName);
                this.StatusLabel.Content = "Start Export ...";

                ReportBuilder Rb = new ReportBuilder(FileName);
                Rb.AddHeaderFooter("SELDAVIK 電子材料檢驗\n第");
                Rb.AddTitle(save_file_only_name);
                // _ListIndex doubles as the export loop cursor, so every page is loaded into the
                // visible chart in turn. It is set back to the selected page once the loop ends.
                int saved_index = this._ListIndex;
                // The flag is set and the list disabled only after the dialog returns OK. Each
                // await yields to the UI, so without these guards Prev, Next or the list could
                // move the cursor mid-export.
                this._IsExporting = true;
                this.TestListView.IsEnabled = false;
                this._ListIndex = 0;
                while (this._ListIndex < this._PageKeys.Count)
                {
                    this.MainChartObject.LoadData(_TestStatiscialDict[_PageKeys[_ListIndex]], _GroupName, _RawDataGroupDict[_PageKeys[_ListIndex]]);
                    // The await gives the dispatcher time to lay out and render the newly loaded
                    // data before the chart is captured: 1000 ms for Scatter, 150 ms for other
                    // types.
                    if (this._ChartType == ChartTypes.Scatter)
                    {
                        await Task.Delay(1000);
                    }
                    else
                    {
                        await Task.Delay(150);
                    }

                    // Report text such as "Histo_#12_Vth" serves as both the PNG name and the
                    // picture caption.
                    String report_text = this._ChartType.ToString() + "_" + "#" + _TestStatiscialDict[_PageKeys[_ListIndex]].TEST_NUM.ToString() + "_" + AdjustExportPicName(_TestStatiscialDict[_PageKeys[_ListIndex]].TEST_NAM);
                    String save_file = _ExportPicDir + report_text + ".png";

                    FileStream Fs = new FileStream(save_file, FileMode.Create);
                    RenderTargetBitmap png = new RenderTargetBitmap(w, h, 96, 96, PixelFormats.Pbgra32);
                    DrawingVisual dv = new DrawingVisual();
                    using (DrawingContext ctx = dv.RenderOpen())
                    {
                        VisualBrush vb = new VisualBrush(this.MainChartObject);
                        ctx.DrawRectangle(vb, null, new Rect(new System.Windows.Point(), new System.Windows.Size(w, h)));
                    }
                    png.Render(dv);

                    BitmapEncoder encoder;
                    encoder = new PngBitmapEncoder();
                    
                    encoder.Frames.Add(BitmapFrame.Create(png));
                    encoder.Save(Fs);
                    Fs.Close();
                    // Passes true for every page but the last and false for the last one.
                    if (this._ListIndex < this._PageKeys.Count - 1)
                        Rb.AddPictrures(new string[] { save_file }, new string[] { report_text }, true);
                    else
                        Rb.AddPictrures(new string[] { save_file }, new string[] { report_text }, false);


                    // Progress shows the one-based page number, for example "3/10" after the third
                    // of ten pages.
                    this.StatusLabel.Content = "/* 已輸出 " + (this._ListIndex + 1).ToString() + "/" + this._PageKeys.Count.ToString() + " 圖表。 */";

                    report_text = null;
                    save_file = null;
                    Fs = null;
                    png = null;
                    dv = null;
                    encoder = null;
                    this._ListIndex++;
                }
                // The cursor is set back to the selected page and that page is shown again.
                this._ListIndex = saved_index;
                // With no pages the loop never ran and the saved cursor is -1, so no reload is
                // attempted; the report is still saved with only its header and title.
                if (this._ListIndex >= 0)
                    this.MainChartObject.LoadData(_TestStatiscialDict[_PageKeys[_ListIndex]], _GroupName, _RawDataGroupDict[_PageKeys[_ListIndex]]);
                this.TestListView.IsEnabled = true;
                this._IsExporting = false;
                // The report is saved and disposed only after the whole loop, so the Word file is
                // written in one step at the end.
                Rb.Save();
                Rb.Dispose();
                this.StatusLabel.Content = "成功輸出至 " + FileName;

                FileName = null;
                save_file_only_name = null;
                Rb = null;
            }
            else
            {
                this.StatusLabel.Content = "取消輸出";
            }
        }

        #endregion

    }
}
