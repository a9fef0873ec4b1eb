/*
 * Builds a Windows Forms window and holds its working state. The constructor lays out the designer
 * controls and reads the application configuration. It creates a Datalet, passing a host and port
 * when the license type is Floating, and copies the extraction switches onto it. It then creates
 * the filter and test-selection windows, wires the static extraction worker to this form's
 * handlers, and creates working folders under the startup path. The constructor that takes
 * arguments runs all of that first and then loads the given files. Several filter and column
 * routines all end in ApplyTestSelection, which copies the current test info table into the static
 * chart selection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Net.Sockets;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Ixranix.ExportUtil;
using Dalderen;

namespace Ixranix
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Both start as null. Code that closes or reads them must handle the case where no
        /// connection was ever made.
        /// </summary>
        protected Thread threadClient;
        protected Socket sockClient;
        /// <summary>
        /// Kept as strings and not set by the constructor, so both start as null.
        /// </summary>
        protected string txtIp;
        protected string txtPort;
        /// <summary>
        /// Starts at 0 and is protected, so derived forms can read and change it.
        /// </summary>
        protected int HandshakeState = 0;

        /// <summary>
        /// Set only by the constructor that takes arguments. It stays null when the form is built
        /// with the parameterless constructor.
        /// </summary>
        string[] StartupFiles;
        int LanguageIndex;


        #region 静态变量


        /// <summary>
        /// The constructor sets this to 1000; until then it is 0.
        /// </summary>
        int SocketTimeoutMs;
        bool ShowTips;

        #endregion

        #region 内部变量

        /// <summary>
        /// This worker is static and created once for the type, so every Form1 instance shares it.
        /// Handlers attached by one instance stay attached for all, and starting it while IsBusy is
        /// true throws InvalidOperationException.
        /// </summary>
        private static BackgroundWorker reportWorker = new BackgroundWorker();

        /// <summary>
        /// Starts as null; the constructor does not set it.
        /// </summary>
        string DefaultLogName;
        string TreeViewAListSelectedPath;
        string TreeViewBListSelectedPath;
        /// <summary>
        /// The constructor gives this and openFolderPath the same string: the startup path with a
        /// backslash appended, so a file name can be added directly. For example, a startup path of
        /// C:\App gives C:\App\.
        /// </summary>
        string ConfigDirectory;
        /// <summary>
        /// The constructor sets these paths, except openFolderPath. TempDirectory and WSummPath
        /// have no trailing backslash because they are passed to CreateDirectory. TempImagePath,
        /// ChartSavePath, chartImageFolder and gosPath get TempDirectory plus a backslash. With a
        /// startup path of C:\App, TempDirectory is C:\App\Temp, the four image paths are
        /// C:\App\Temp\, and WSummPath is C:\App\SUMMARYALL.
        /// </summary>
        string TempDirectory, TempImagePath, gosPath, WSummPath, ChartSavePath, chartImageFolder, openFolderPath;
        /// <summary>
        /// Starts false and stays false until code assigns it.
        /// </summary>
        bool versionServerReachable;

        /// <summary>
        /// These four flags all start false; the constructor sets none of them.
        /// </summary>
        bool IsReady;
        bool IsExtracting;
        bool SuppressErrorDialog;
        bool IsCancelled;


        /// <summary>
        /// Public, so another class can switch it. It starts false.
        /// </summary>
        public bool SoftwareAutoUpdate;

        bool ParseAllRecords;
        /// <summary>
        /// The constructor copies the ParseFTR setting to DataStore.Flag_FTR, not to this field.
        /// This field therefore stays false until something assigns it.
        /// </summary>
        bool ParseFtrFlag;
        bool FastExtractEnabled;
        /// <summary>
        /// The constructor reads this from the TestKey extraction setting and passes the same value
        /// to DataStore.TK_Type. Code that changes it later must decide whether DataStore should
        /// see the change too.
        /// </summary>
        TestKeyType TestKeyMode;

        /// <summary>
        /// ApplyTestSelection replaces this with a DataTable.Copy of CurrentTestInfoTable. Rows
        /// edited here therefore do not change the test info table. Because the field is static,
        /// every Form1 instance writes to the same field.
        /// </summary>
        static public DataTable SelectedTestsForChart;


        #region 下载任务执行进度
        /// <summary>
        /// Both start false.
        /// </summary>
        bool IsDataLoaded;
        bool ShowChipIdColumn;
        #endregion

        #region 当前TAB选中数据
        /// <summary>
        /// These hold the table behind the selected tab. They are static, so code outside this form
        /// sees whatever was assigned last. Callers must expect null before any data is loaded.
        /// </summary>
        public static DataTable CurrentRawdataTable, CurrentTestInfoTable;
        #endregion

        /// <summary>
        /// All four DataSets start as null; code that reads them needs a load to have run first.
        /// </summary>
        DataSet SourceDataSet;
        DataSet binSummarySet;
        DataSet reportDataSet;
        DataSet exportDataSet;
        /// <summary>
        /// These are untyped ArrayLists, so every element needs a cast when read, and a wrong
        /// element type only fails at that cast.
        /// </summary>
        public static ArrayList GroupColumns, GroupColumnsFull;

        /// <summary>
        /// Starts as null; the constructor does not create it.
        /// </summary>
        string[] filterColumns;


        bool HasUnsavedChanges;
        string LastSelectedFile;



        /// <summary>
        /// Static and shared with the selection windows; both stay null until assigned.
        /// </summary>
        public static DataTable AllTestsTable, SelectedTestsTable;


        /// <summary>
        /// Null until code assigns a builder.
        /// </summary>
        ReportBuilder reportBuilder;

        /// <summary>
        /// Integer fields start at 0. Code that divides by or pages with RowLimit needs it assigned
        /// first.
        /// </summary>
        int RowLimit;
        /// <summary>
        /// HandleWideTable resets this to 0.
        /// </summary>
        int SelectedRowIndex;
        /// <summary>
        /// HandleWideTable sets this to RowLimit * 2 - 1. With the RowLimit of 100 that the
        /// constructor sets, that is 199: the last zero-based column of the first 200-column page.
        /// </summary>
        int PageIndex;
        bool IsFilterActive;
        int ErrorCount;

        /// <summary>
        /// Protected, so derived forms can set it. It starts false.
        /// </summary>
        protected bool AddFileFlag;


        /// <summary>
        /// Starts as null rather than an empty string, so a comparison against it must allow for
        /// null.
        /// </summary>
        string LastFilterText;

        #region 报告导出
        #endregion




        #endregion

        #region 图表缩放（显示范围）

        /// <summary>
        /// Starts at 0; the constructor leaves it there.
        /// </summary>
        int ChartScaleIndex;


        /// <summary>
        /// Never explicitly set here, so it starts as FullData until code assigns it.
        /// </summary>
        ChartDisplayRangeMode ChartRangeMode;

        #endregion

        string XAxisLabel;
        string YAxisLabel;
        /// <summary>
        /// chartWidth, chartHeight, ChartMargin and ChartOffset start at 0. The constructor sets
        /// only ChartLineWidth, to 1, so size and margin values must be assigned before any drawing
        /// relies on them.
        /// </summary>
        int chartWidth;
        int chartHeight;
        int ChartMargin;
        int ChartLineWidth;
        bool ShowGridLines;
        int ChartOffset;

        /// <summary>
        /// Color fields start as Color.Empty, not as a visible color, until they are assigned.
        /// </summary>
        Color BackgroundColor;
        /// <summary>
        /// The constructor sets this to SystemColors.ControlDark. That color follows the Windows
        /// color settings rather than a fixed value, while BackgroundColor stays Color.Empty.
        /// </summary>
        Color GridColor;

        /// <summary>
        /// Font holds a GDI handle. Fonts created for these fields should be disposed when replaced
        /// or when the form closes.
        /// </summary>
        Font TitleFont, HeaderFont, CellFont, SelectedRowHeaderFont;

        /// <summary>
        /// Written with its full namespace. It is null until code creates or assigns it.
        /// </summary>
        System.Windows.Forms.PictureBox LogoPictureBox;
        /// <summary>
        /// Null until assigned. Assigning one style object to several cells means a change to it
        /// shows in all of them.
        /// </summary>
        DataGridViewCellStyle GridCellStyle;

        /// <summary>
        /// Matches an optional leading minus, one or more digits, an optional dot and optional
        /// digits after it, over the whole string. "-12.5", "12" and "12." match; ".5", "+3", "1e3"
        /// and " 12" do not. Input is not trimmed here, so surrounding spaces make a value count as
        /// non-numeric.
        /// </summary>
        Regex NumberPattern = new Regex(@"(^-?\d+\.?\d*$)");

        /// <summary>
        /// Matches only whole integers with an optional leading minus: "-7" and "042" match, "7.0"
        /// does not. The group (\d)+ keeps only the last digit it captured, so read Match.Value
        /// rather than Groups[1] when the full number is needed.
        /// </summary>
        Regex NamePattern = new Regex(@"^-?(\d)+$");

        /// <summary>
        /// Created empty rather than null, so it can be added to before any load. The other lists
        /// at the end of the class start as null.
        /// </summary>
        List<string> ColumnNames = new List<string>();

        bool IsGridLoaded;

        /// <summary>
        /// Null until a loader is created. WireLoaderEvents runs in the constructor, so any loader
        /// it hooks must exist by then or be hooked again once created.
        /// </summary>
        GeneralCsvLoader CsvLoader;
        /// <summary>
        /// Unlike the static reportWorker, each form creates its own ProgressWorker. Only progress
        /// reporting is switched on; WorkerSupportsCancellation stays false, so calling CancelAsync
        /// on it throws InvalidOperationException.
        /// </summary>
        BackgroundWorker ProgressWorker;

        private IContainer Components;
        private MenuStrip mainMenu;
        private ToolStripMenuItem MenuData;
        private ToolStripMenuItem MenuExport;
        private ToolStripMenuItem saveMenuItem;
        private ToolStripMenuItem exitMenuItem;
        private ToolStripMenuItem loadMenuItem;
        private ToolStripMenuItem ToolBarMenuItem;
        private ToolStripMenuItem chartMenuItem;
        private ToolStripMenuItem MenuSettings;
        private ToolStripMenuItem helpMenuItem;
        private StatusStrip statusBar;
        private ToolStripMenuItem viewMenuItem;
        private ToolStripMenuItem filterMenuItem;
        private ToolStripMenuItem groupMenuItem;
        private ToolStripMenuItem sortMenuItem;
        private ToolStripMenuItem toolsMenuItem;
        private ToolStripMenuItem printMenuItem;
        private ToolStripMenuItem settingsMenuItem;
        private ToolStripStatusLabel timeStatusLabel;
        private OpenFileDialog ImportFileDialog;
        private ToolStripMenuItem MenuReport;
        private ToolStripMenuItem updateMenuItem;
        private FolderBrowserDialog folderDialog;
        private TabPage summaryTab;
        private TabPage detailTab;
        private TabPage chartTab;
        private TabPage rawDataTab;
        private DataGridView summaryGrid;
        private TabPage testInfoTab;
        private DataGridView rawDataGrid;
        private TabPage filterTab;
        private TabControl MainTabs;
        private TabPage reportTab;
        private ToolStripStatusLabel StatusProgress;
        private TabPage statisticsTab;
        private ToolStripMenuItem importMenuItem;
        private ToolStripMenuItem recentMenuItem;
        private ToolStripMenuItem backupMenuItem;
        private ToolStripMenuItem restoreMenuItem;
        private ToolStripMenuItem compareMenuItem;
        private ToolStripMenuItem mergeMenuItem;
        private ToolStripMenuItem splitMenuItem;
        private ToolStripMenuItem selectAllMenuItem;
        private ToolStripMenuItem clearMenuItem;
        private ToolStripMenuItem undoMenuItem;
        private ToolStripMenuItem redoMenuItem;
        private OpenFileDialog templateDialog;
        private OpenFileDialog OpenDataFileDialog;
        private ToolStripMenuItem copyMenuItem;
        private ToolStripMenuItem pasteMenuItem;
        private ToolStripMenuItem cutMenuItem;
        private ToolStripMenuItem ImportMenuItem;
        private ToolStripMenuItem exportMenuItem;
        private ToolStripMenuItem findMenuItem;
        private ToolStripMenuItem replaceMenuItem;
        private ToolStripMenuItem zoomMenuItem;
        private OpenFileDialog InputFileDialog2;
        private ToolStripMenuItem previewMenuItem;
        private ToolStripMenuItem propertiesMenuItem;
        private SplitContainer mainSplitter;
        private SplitContainer leftSplitter;
        private DataGridView infoGrid;
        private DataGridView compareGrid;
        private DataGridView GridDetail;
        private ToolStripMenuItem exportToolMenuItem;
        private SplitContainer bottomSplitter;
        private DataGridView statsGrid;
        private ToolStripMenuItem windowMenuItem;
        private ToolStripMenuItem helpContentsMenuItem;
        private TabControl TabMain;
        private TabPage lineChartTab;
        private TabPage barChartTab;
        private TabPage pieChartTab;
        private Panel topPanel;
        private Label groupLabel;
        private ComboBox groupComboBox;
        private Button groupAddButton;
        private Button groupRemoveButton;
        private ComboBox separateComboBox;
        private Label separateLabel;
        private FlowLayoutPanel groupFlowPanel;
        private Label minValueLabel;
        private TextBox minValueTextBox;
        private TextBox maxValueTextBox;
        private Label maxValueLabel;
        private TextBox stepTextBox;
        private Label stepLabel;
        private ColorDialog colorDialog;
        private Button BinParetoButton;
        private Panel filterPanel;
        private Button filterAddButton;
        private TextBox filterValueTextBox;
        private Label filterValueLabel;
        private TextBox filterNameTextBox;
        private Label filterNameLabel;
        private TextBox filterPatternTextBox;
        private Label filterPatternLabel;
        private Button filterRemoveButton;
        private ComboBox filterColumnComboBox;
        private Label filterColumnLabel;
        private FlowLayoutPanel filterFlowPanel;
        private Panel sortPanel;
        private Button TestParetoButton;
        private TextBox sortNameTextBox;
        private Label sortNameLabel;
        private TextBox sortValueTextBox;
        private Label sortValueLabel;
        private TextBox sortOrderTextBox;
        private Label sortOrderLabel;
        private Button sortRemoveButton;
        private ComboBox sortColumnComboBox;
        private Label sortColumnLabel;
        private FlowLayoutPanel sortFlowPanel;
        private FlowLayoutPanel chartFlowPanel;
        private Panel groupByPanel;
        private Button groupByAddButton;
        private Button HistogramButton;
        private TextBox groupByNameTextBox;
        private Label groupByNameLabel;
        private TextBox groupByValueTextBox;
        private Label groupByValueLabel;
        private Button groupByApplyButton;
        private ComboBox groupByColumnComboBox;
        private Label groupByColumnLabel;
        private FlowLayoutPanel limitFlowPanel;
        private Panel limitPanel;
        private Button limitAddButton;
        private Button RunChartButton;
        private TextBox heightBox;
        private Label limitNameLabel;
        private TextBox limitValueTextBox;
        private Label limitValueLabel;
        private Button limitApplyButton;
        private ComboBox limitColumnComboBox;
        private Label limitColumnLabel;
        private ToolStripMenuItem exportCsvMenuItem;
        private ToolStripMenuItem exportExcelMenuItem;
        private TabPage legendTab;
        private FlowLayoutPanel scatterPanel;
        private Panel legendPanel;
        private Button legendAddButton;
        private Button scatterColorButton;
        private TextBox scatterHeightBox;
        private Label legendNameLabel;
        private TextBox scatterWidthBox;
        private Label legendValueLabel;
        private Button legendApplyButton;
        private ComboBox scatterSeparatorBox;
        private Label legendColumnLabel;
        private FlowLayoutPanel axisFlowPanel;
        private Panel axisPanel;
        private Button axisAddButton;
        private Button axisRemoveButton;
        private TextBox axisNameTextBox;
        private Label axisNameLabel;
        private TextBox axisValueTextBox;
        private Label axisValueLabel;
        private Button axisApplyButton;
        private ComboBox axisColumnComboBox;
        private Label axisColumnLabel;
        private CheckBox includeEmptyCheck;
        private TextBox binCountBox;
        private Label gridLabel;
        private TabPage optionsTab;
        private FlowLayoutPanel variabilityPanel;
        private Panel optionsPanel;
        private Button optionsAddButton;
        private Button auroraButton;
        private TextBox heightTextBox;
        private Label optionsNameLabel;
        private TextBox optionsValueTextBox;
        private Label optionsValueLabel;
        private Button optionsApplyButton;
        private ComboBox firstSeparatorBox;
        private Label optionsColumnLabel;
        private Button browseButton;
        private Button cancelButton;
        private TextBox pathTextBox;
        private Label pathLabel;
        private TextBox extraTextBox;
        private Label extraLabel;
        private Button extraButton;
        private ComboBox extraComboBox;
        private Label extraComboLabel;
        private CheckBox BoxPlotCheckBox;
        private CheckBox MeanLineCheckBox;
        private ToolStripMenuItem languageMenuItem;
        private ToolStripMenuItem themeMenuItem;
        private Panel footerPanel;
        private Button footerButton;
        /// <summary>
        /// The constructor binds this and ComboFilterB to two separate arrays made from
        /// GroupColumns. With separate data sources, each combo keeps its own current position in
        /// the form's BindingContext, instead of moving together as they would if bound to one
        /// shared source.
        /// </summary>
        private ComboBox ComboFilterA;
        private Label footerLabel;
        private Panel gridPanel;
        private DataGridView GridResults;
        private ComboBox ComboFilterB;
        private Label gridComboLabel;
        private ToolStripStatusLabel versionStatusLabel;
        private ToolStripMenuItem helpAboutMenuItem;
        private ToolStripMenuItem checkUpdateMenuItem;
        private Label sheetLabel;
        private ComboBox chartTypeBox;
        private ComboBox RunChartTypeComboBox;
        private Label columnLabel;
        private ComboBox rowComboBox;
        private Label rowLabel;
        private TabPage exportTab;
        private FlowLayoutPanel exportFlowPanel;
        private Panel exportPanel;
        private Button chartStyleButton;
        private TextBox exportPathTextBox;
        private Label exportPathLabel;
        private TextBox exportNameTextBox;
        private Label exportNameLabel;
        private Button exportRunButton;
        private ComboBox exportFormatComboBox;
        private Label exportFormatLabel;
        private ToolStripMenuItem reportsMenuItem;
        private ToolStripMenuItem reportSetupMenuItem;
        private SaveFileDialog ExportFileDialog;
        private ToolStripMenuItem printPreviewMenuItem;
        private ToolStripMenuItem pageSetupMenuItem;
        private CheckBox autoOpenCheckBox;
        private TabPage webTab;
        private FlowLayoutPanel webFlowPanel;
        private Panel webPanel;
        private Button webOpenButton;
        private WebBrowser HelpBrowser;
        private ComboBox paretoComboBox;
        private Label webUrlLabel;
        private ToolStripMenuItem viewLogMenuItem;
        private ToolStripMenuItem viewReportMenuItem;
        private ImageList iconList;
        private TabPage logTab;
        private Panel logPanel;
        private TextBox logTextBox;
        private Label logLabel;
        private TextBox logFilterTextBox;
        private Label logFilterLabel;
        private Label logCountLabel;
        private Button logClearButton;
        private Button logSaveButton;
        private Button logRefreshButton;
        private Button logCopyButton;
        private TabPage historyTab;
        private Panel historyPanel;
        private Button historyDeleteButton;
        private ComboBox historyComboBox;
        private TextBox binHeightTextBox;
        private Label historyLabel;
        private Label historyCountLabel;
        private Label historyDateLabel;
        private TextBox binWidthTextBox;
        private ComboBox binSizeCombo;
        private Label historyFilterLabel;
        private ComboBox binModeCombo;
        private Label historySortLabel;
        private CheckBox historyShowAllCheckBox;
        private FlowLayoutPanel historyFlowPanel;
        private FlowLayoutPanel binOccurrencePanel;
        private Button historyExportButton;
        private ComboBox historyExportComboBox;
        private ToolStripButton openToolButton;
        private ToolStripButton ToolbarSave;
        private ToolStripButton ToolbarRefresh;
        private ToolStripButton printToolButton;
        private ToolStripButton previewToolButton;
        private ToolStripSeparator toolSeparator1;
        private ToolStripButton cutToolButton;
        private ToolStripButton copyToolButton;
        private ToolStripButton pasteToolButton;
        private ToolStripButton undoToolButton;
        private ToolStripSeparator toolSeparator2;
        private ToolStripButton redoToolButton;
        private ToolStripButton findToolButton;
        private ToolStripButton helpToolButton;
        private ToolStripButton aboutToolButton;
        private ToolStripSeparator toolSeparator3;
        private ToolStripButton runToolButton;
        private ToolStripButton stopToolButton;
        private ToolStripButton refreshToolButton;
        private ToolStripButton zoomInToolButton;
        private ToolStripButton zoomOutToolButton;
        private ToolStripButton fitToolButton;
        private ToolStripSplitButton exportSplitButton;
        private ToolStripMenuItem exportSplitCsvMenuItem;
        private ToolStripMenuItem exportSplitExcelMenuItem;
        private ToolStripMenuItem exportSplitPdfMenuItem;
        private ToolStripSeparator toolSeparator4;
        private ToolStripComboBox reportIndexCombo;
        private ToolStripComboBox compareOptionCombo;
        private ToolStripComboBox sizeToolComboBox;
        private ToolStrip ToolBar;
        private ComboBox ComboChart;
        private Label toolLabel;
        private Button toolApplyButton;
        private Button toolCancelButton;
        private ContextMenuStrip pictureMenu;
        private ToolStripMenuItem gridCopyMenuItem;
        private CheckBox ShowLimitsCheckBox;
        private ToolStripMenuItem gridSortMenuItem;
        private Button gridApplyButton;
        private ComboBox ScatterAxisComboBox;
        private Label gridFilterLabel;
        private ToolStripButton gridToolButton;
        private ToolStripMenuItem gridMenuItem;
        private ToolStripSplitButton gridSplitButton;
        private ToolStripMenuItem gridSplitMenuItem;
        private ToolStripMenuItem gridSplitOptionMenuItem;
        private ToolStripSplitButton chartSplitButton;
        private ToolStripMenuItem chartSplitMenuItem;
        private ToolStripMenuItem chartSplitOptionMenuItem;
        private ToolStripMenuItem chartExportMenuItem;
        private ToolStripMenuItem chartPrintMenuItem;
        private ToolStripMenuItem chartSaveMenuItem;
        private ToolStripMenuItem chartCopyMenuItem;
        private ToolStripMenuItem chartZoomMenuItem;
        private ToolStripMenuItem chartResetMenuItem;
        private ToolStripMenuItem chartHelpMenuItem;
        private Button chartApplyButton;
        private ToolStripComboBox chartIndexComboBox;
        private Button loadButton;
        private ToolStripMenuItem recentFilesMenuItem;
        private Button resetButton;
        /// <summary>
        /// A separate worker from the static reportWorker. The constructor wires the extraction
        /// handlers only to reportWorker.
        /// </summary>
        private BackgroundWorker FileExtractWorker;
        private Button chartRefreshButton;
        private Button chartClearButton;
        private Button chartCloseButton;
        private Button chartNextButton;
        private Button chartPrevButton;
        private ToolStripMenuItem filterApplyMenuItem;
        private ToolStripMenuItem filterClearMenuItem;
        private ToolStripMenuItem filterSaveMenuItem;
        private ToolStripMenuItem filterLoadMenuItem;
        private ToolStripMenuItem filterResetMenuItem;
        private ToolStripMenuItem filterDeleteMenuItem;
        private ToolStripMenuItem filterEditMenuItem;
        private ToolStripMenuItem filterCopyMenuItem;
        private ToolStripMenuItem filterHelpMenuItem;
        private Panel checkPanel;
        private CheckBox checkOneCheckBox;
        private CheckBox checkTwoCheckBox;
        private CheckBox checkThreeCheckBox;
        private CheckBox checkFourCheckBox;
        private ToolStripMenuItem showLegendMenuItem;
        private ToolStripButton showLegendToolButton;
        private Panel selectPanel;
        private CheckBox compareNewLimitsCheck;
        private ComboBox compareNewLimitsRuleCombo;
        private CheckBox compareExcludeOutlierCheck;
        private CheckBox combinedModeCheck;
        private ToolStripMenuItem selectMenuItem;
        private ToolStripMenuItem selectAllMenuItemAlt;
        private ToolStripMenuItem selectNoneMenuItem;
        private ToolStripMenuItem selectInvertMenuItem;
        private ToolStripMenuItem selectRangeMenuItem;
        private ToolStripMenuItem selectFilterMenuItem;
        private ToolStripMenuItem selectClearMenuItem;
        private ComboBox secondSeparatorBox;
        private ToolStripMenuItem selectHelpMenuItem;
        private ToolStripButton selectToolButton;
        private ContextMenuStrip selectContextMenu;
        private ToolStripMenuItem selectContextAllMenuItem;
        private ToolStripMenuItem selectContextNoneMenuItem;
        private CheckBox compareShowAllCheck;
        private ToolStripButton selectAllToolButton;
        private ToolStripSeparator toolSeparator6;
        private ToolStripSeparator toolSeparator7;
        private ToolStripButton selectNoneToolButton;
        private ContextMenuStrip treeContextMenu;
        private ToolStripMenuItem treeExpandMenuItem;
        private ToolStripMenuItem treeCollapseMenuItem;
        private ToolStripButton treeToolButton;
        private ToolStripMenuItem treeRefreshMenuItem;

        /// <summary>
        /// Starts as null; LoadInputFiles is the routine the constructor that takes arguments calls
        /// with the files it receives.
        /// </summary>
        string[] InputFiles;
        int MatchedFileCount;
        /// <summary>
        /// Starts at 0, the first tab.
        /// </summary>
        int CurrentTabIndex;
        /// <summary>
        /// Starts as null; indexing it before it is filled throws.
        /// </summary>
        TabPage[] TabPages;

        /// <summary>
        /// Public, so other windows can reach these child windows through this form. Both stay null
        /// until created.
        /// </summary>
        public DataFilterWin dfwin;
        /// <summary>
        /// Both are created once in the constructor and kept for the life of the form. The filter
        /// window receives the same AppConfig object this form reads.
        /// </summary>
        public TestSelectWindow tswin;

        /// <summary>
        /// The counters start at 0 and the flag starts false.
        /// </summary>
        int ProcessedCount;
        bool PluginsLoaded;
        int PluginCount;

        /// <summary>
        /// Column names of the raw, wafer and part count tables, as PopulateWaferInfo writes them.
        /// </summary>
        public const string X_Coordinate = "XCoord", Y_Coordinate = "YCoord", Index_Col = "wafID", Lot_No_Index = "lotIndex",
            Wafer_No = "rid", TestProgram_No = "lotIndex1", Month_Lot_Total_UPH_File = "goodCount", Month_Lot_UPH_File = "rtestCount",
            Day_Lot_Total_UPH_File = "tstdCount", Day_Lot_UPH_File = "tstdYield", Day_Lot_Effective_UPH_File = "rTestYield";

        /// <summary>
        /// The steps run in this order because each step needs the one before it: designer controls
        /// first, then configuration, then the Datalet that reads configuration, then workers,
        /// paths, defaults and lists, and finally the status text.
        /// </summary>
        public Form1()
        {
            // Must come first, because later lines set DataSource and Text on designer controls
            // that would still be null before this call.
            InitializeComponent();
            // Every AppConfig read below depends on this call having loaded the settings.
            InitializeAppConfig();
            // Only a Floating license type gets a Datalet built with the configured host and port;
            // every other license type uses the parameterless Datalet.
            if (AppConfig.LicenseSetting.LicenseType == LicenseTypes.Floating)
                DataStore = new Datalet(AppConfig.LicenseSetting.Host, AppConfig.LicenseSetting.Port);
            else
                DataStore = new Datalet();
            // The settings are copied once here, so a later change to AppConfig does not reach
            // DataStore unless it is copied again.
            SplitExcelMap = AppConfig.WaferMapSetting.SplitToSheets;
            DataStore.Flag_FTR = AppConfig.ExtractionSetting.ParseFTR;
            DataStore.Flag_MPR = AppConfig.ExtractionSetting.ParseMPR;
            DataStore.Flag_PTR = AppConfig.ExtractionSetting.ParsePTR;
            DataStore.Flag_TrimTName = AppConfig.ExtractionSetting.TrimTestName;
            DataStore.ChipID_DTR_Filter = AppConfig.ExtractionSetting.ChipID_DTR_Filter;
            TestKeyMode = AppConfig.ExtractionSetting.TestKey;
            DataStore.TK_Type = TestKeyMode;
            // ChipIdTypes.DTR maps to the string "DTR"; any other value, not only one specific
            // alternative, maps to "UID".
            DataStore.ChipIdType = AppConfig.ExtractionSetting.ChipIdType == ChipIdTypes.DTR ? "DTR" : "UID";

            dfwin = new DataFilterWin(AppConfig);
            tswin = new TestSelectWindow();

            reportWorker.WorkerReportsProgress = true;
            reportWorker.WorkerSupportsCancellation = true;
            // BackgroundWorker runs DoWork on a thread-pool thread, so ExtractWorkerDoWork must
            // not touch controls directly. RunWorkerCompleted and ProgressChanged are raised
            // through the synchronization context current when RunWorkerAsync is called, which is
            // the UI thread when called from the form, so those handlers can update controls.
            reportWorker.DoWork += ExtractWorkerDoWork;
            reportWorker.RunWorkerCompleted += OnExtractionCompleted;
            reportWorker.ProgressChanged += OnExtractionProgressChanged;
            // Created after reportWorker is wired and before WireLoaderEvents, so that call finds
            // this worker already in place.
            ProgressWorker = new BackgroundWorker();
            ProgressWorker.WorkerReportsProgress = true;
            WireLoaderEvents();

            // Read once at construction from the application's product version.
            CurrentVersion = Application.ProductVersion;
            // The chained assignment gives both fields the same string, with a trailing backslash
            // so file names can be appended.
            ConfigDirectory = openFolderPath = Application.StartupPath + @"\";
            TempDirectory = Application.StartupPath + @"\Temp";
            // All four fields receive the same string.
            TempImagePath = ChartSavePath = chartImageFolder = gosPath = TempDirectory + @"\";
            WSummPath = Application.StartupPath + @"\SUMMARYALL";
            // CreateDirectory does nothing when the folder already exists and creates any missing
            // parents. An IO or permission error here throws out of the constructor, and the form
            // is not created.
            System.IO.Directory.CreateDirectory(TempDirectory);
            System.IO.Directory.CreateDirectory(WSummPath);
            // Defaults that the field declarations leave at 0 or Empty. RowLimit of 100 makes
            // HandleWideTable show 200 columns per page.
            SocketTimeoutMs = 1000;
            RowLimit = 100;
            ChartLineWidth = 1;
            GridColor = SystemColors.ControlDark;
            // Built from the form's Font as it stands at this point, so this bold font keeps that
            // family and size even if the form's Font changes later.
            SelectedRowHeaderFont = new Font(Font, FontStyle.Bold);
            // These static lists are replaced each time a Form1 is constructed. Other windows
            // reading GroupColumns or GroupColumnsFull see the set from the latest form.
            GroupColumns = GetSummaryColumnNames();
            GroupColumnsFull = GetDetailColumnNames();
            // ToArray is called once per combo, so each gets its own array as described at the
            // ComboFilterA field.
            ComboFilterA.DataSource = GroupColumns.ToArray();
            ComboFilterB.DataSource = GroupColumns.ToArray();

            // These lists are created here rather than at their declarations, so they are null
            // during InitializeComponent and InitializeAppConfig and usable only from this point
            // on.
            KnownTypes = new List<Type>();
            MethodList = new List<MethodInfo>();
            ObjectCache = new List<object>();
            PluginFilters = new List<string>();
            // Ten slots, all null until tabs are stored in them. An index outside 0 to 9 throws.
            TabPages = new TabPage[10];
            // Runs after the lists and the TabPages array exist, and before the plugin menu is
            // built.
            SetExtraTabsAttached(false);
            LoadPluginMenu();
            // Shows whatever message DataStore holds after the setup above, which can be empty
            // when nothing went wrong.
            statusLabel.Text = DataStore.ErrorMsg;
        }

        /// <summary>
        /// The chained this() call runs the whole parameterless setup first, so configuration,
        /// DataStore and the workers are ready before any file is loaded.
        /// </summary>
        public Form1(string[] args) : this()
        {
            StartupFiles = args;
            LoadInputFiles(StartupFiles);
        }

        /// <summary>
        /// After a filter or a test choice: the chart selection is taken again from the test info
        /// table and the selection saved for it, as after an extraction.
        /// </summary>
        private void ApplyTestSelection()
        {
            // Throws NullReferenceException when no test info table has been set yet. Copy takes
            // both the schema and the rows, so later edits to the chart selection leave
            // CurrentTestInfoTable unchanged.
            SelectedTestsForChart = CurrentTestInfoTable.Copy();
            // Runs after the copy, so the saved selection is applied to the new table rather than
            // to the one it replaces.
            RestoreDefaultTestsForAnalysis();
        }

        /// <summary>
        /// These five names all run ApplyTestSelection. Calling two of them in a row copies the
        /// table and restores the selection twice.
        /// </summary>
        private void ApplyFilterToTables() => ApplyTestSelection();
        private void RefreshFilteredData() => ApplyTestSelection();
        private void setSelectedTestsForChart() => ApplyTestSelection();
        private void CreateSelectedTestForChart() => ApplyTestSelection();
        private void DataGridViewColumnInitialize() => ApplyTestSelection();

        private void OKDialog(bool enabled) => SetLotControlsEnabled(enabled);

        private void UpdateBinCombine(bool combine) => AggregateAllLots();

        /// <summary>
        /// Clears the chart panels before another result table or extraction fills them.
        /// </summary>
        private void ResetViewers()
        {
            // Ten panels are listed by hand; a panel that should be emptied when another result
            // arrives has to be added to this array. A null entry would throw at Controls.
            foreach (FlowLayoutPanel panel in new FlowLayoutPanel[] { chartFlowPanel, limitFlowPanel, scatterPanel, historyFlowPanel, binOccurrencePanel, variabilityPanel, groupFlowPanel, filterFlowPanel, sortFlowPanel, exportFlowPanel })
                panel.Controls.Clear();
        }

        /// <summary>
        /// A table of more than 500 columns is shown RowLimit * 2 columns at a time, starting at
        /// the first; CurrentTable_Use_Visible pages on from there.
        /// </summary>
        private void HandleWideTable()
        {
            // Selection goes back to the first row so it cannot point past the new page.
            SelectedRowIndex = 0;
            // With RowLimit at 100 this gives 199, so columns 0 to 199 form the first page. If
            // RowLimit were still 0, the result would be -1.
            PageIndex = RowLimit * 2 - 1;
        }
    }
}
