namespace Ixranix
{
    partial class Form1
    {
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Components = new System.ComponentModel.Container();
            this.mainMenu = new System.Windows.Forms.MenuStrip();
            this.ToolBar = new System.Windows.Forms.ToolStrip();
            this.statusBar = new System.Windows.Forms.StatusStrip();
            this.MainTabs = new System.Windows.Forms.TabControl();
            this.loadMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ImportMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.recentMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.updateMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.recentFilesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.filterLoadMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportCsvMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.saveMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuExport = new System.Windows.Forms.ToolStripMenuItem();
            this.exitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuData = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuReport = new System.Windows.Forms.ToolStripMenuItem();
            this.cutMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.filterApplyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.filterResetMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.filterDeleteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.filterEditMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectContextNoneMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.compareMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.restoreMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.importMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showLegendMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.clearMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectAllMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpAboutMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolBarMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.windowMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.zoomMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.propertiesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.undoMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.chartMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.redoMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectAllMenuItemAlt = new System.Windows.Forms.ToolStripMenuItem();
            this.selectFilterMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectClearMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.groupMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectRangeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectInvertMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectNoneMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.filterHelpMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpContentsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.chartZoomMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.printPreviewMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pageSetupMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.languageMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.themeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.checkUpdateMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportToolMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sortMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.printMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.replaceMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.filterClearMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.reportsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.summaryMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.backupMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewReportMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.reportSetupMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportExcelMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.chartExportMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.chartPrintMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.gridCopyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.gridSortMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.gridSplitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.gridSplitOptionMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mergeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.splitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.findMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.chartSplitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.chartSplitOptionMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.chartHelpMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.filterSaveMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.settingsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.filterCopyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuSettings = new System.Windows.Forms.ToolStripMenuItem();
            this.selectHelpMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.treeRefreshMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.filterMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportSplitCsvMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.previewMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewLogMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.gridMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openToolButton = new System.Windows.Forms.ToolStripButton();
            this.ToolbarSave = new System.Windows.Forms.ToolStripButton();
            this.GetBinInfoToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.ToolbarRefresh = new System.Windows.Forms.ToolStripButton();
            this.printToolButton = new System.Windows.Forms.ToolStripButton();
            this.helpToolButton = new System.Windows.Forms.ToolStripButton();
            this.redoToolButton = new System.Windows.Forms.ToolStripButton();
            this.gridToolButton = new System.Windows.Forms.ToolStripButton();
            this.aboutToolButton = new System.Windows.Forms.ToolStripButton();
            this.copyToolButton = new System.Windows.Forms.ToolStripButton();
            this.detailToolButton = new System.Windows.Forms.ToolStripButton();
            this.treeToolButton = new System.Windows.Forms.ToolStripButton();
            this.findToolButton = new System.Windows.Forms.ToolStripButton();
            this.undoToolButton = new System.Windows.Forms.ToolStripButton();
            this.pasteToolButton = new System.Windows.Forms.ToolStripButton();
            this.runToolButton = new System.Windows.Forms.ToolStripButton();
            this.reportToolButton = new System.Windows.Forms.ToolStripButton();
            this.exportSplitButton = new System.Windows.Forms.ToolStripSplitButton();
            this.zoomInToolButton = new System.Windows.Forms.ToolStripButton();
            this.zoomOutToolButton = new System.Windows.Forms.ToolStripButton();
            this.refreshToolButton = new System.Windows.Forms.ToolStripButton();
            this.fitToolButton = new System.Windows.Forms.ToolStripButton();
            this.previewToolButton = new System.Windows.Forms.ToolStripButton();
            this.chartSplitButton = new System.Windows.Forms.ToolStripSplitButton();
            this.selectAllToolButton = new System.Windows.Forms.ToolStripButton();
            this.gridSplitButton = new System.Windows.Forms.ToolStripSplitButton();
            this.stopToolButton = new System.Windows.Forms.ToolStripButton();
            this.reportIndexCombo = new System.Windows.Forms.ToolStripComboBox();
            this.compareOptionCombo = new System.Windows.Forms.ToolStripComboBox();
            this.sizeToolComboBox = new System.Windows.Forms.ToolStripComboBox();
            this.chartIndexComboBox = new System.Windows.Forms.ToolStripComboBox();
            this.cutToolButton = new System.Windows.Forms.ToolStripButton();
            this.selectToolButton = new System.Windows.Forms.ToolStripButton();
            this.statusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.StatusProgress = new System.Windows.Forms.ToolStripStatusLabel();
            this.timeStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.progressBar = new System.Windows.Forms.ToolStripProgressBar();
            this.summaryTab = new System.Windows.Forms.TabPage();
            this.bottomSplitter = new System.Windows.Forms.SplitContainer();
            this.LotGrid = new System.Windows.Forms.DataGridView();
            this.statsGrid = new System.Windows.Forms.DataGridView();
            this.detailTab = new System.Windows.Forms.TabPage();
            this.mainSplitter = new System.Windows.Forms.SplitContainer();
            this.SortedSummaryView = new System.Windows.Forms.DataGridView();
            this.leftSplitter = new System.Windows.Forms.SplitContainer();
            this.compareGrid = new System.Windows.Forms.DataGridView();
            this.GridDetail = new System.Windows.Forms.DataGridView();
            this.rawDataTab = new System.Windows.Forms.TabPage();
            this.rawDataGrid = new System.Windows.Forms.DataGridView();
            this.testInfoTab = new System.Windows.Forms.TabPage();
            this.testInfoGrid = new System.Windows.Forms.DataGridView();
            this.statisticsTab = new System.Windows.Forms.TabPage();
            this.footerPanel = new System.Windows.Forms.Panel();
            this.ComboFilterA = new System.Windows.Forms.ComboBox();
            this.ComboFilterB = new System.Windows.Forms.ComboBox();
            this.checkOneCheckBox = new System.Windows.Forms.CheckBox();
            this.checkTwoCheckBox = new System.Windows.Forms.CheckBox();
            this.checkThreeCheckBox = new System.Windows.Forms.CheckBox();
            this.checkFourCheckBox = new System.Windows.Forms.CheckBox();
            this.compareExcludeOutlierCheck = new System.Windows.Forms.CheckBox();
            this.compareNewLimitsCheck = new System.Windows.Forms.CheckBox();
            this.compareNewLimitsRuleCombo = new System.Windows.Forms.ComboBox();
            this.footerButton = new System.Windows.Forms.Button();
            this.gridApplyButton = new System.Windows.Forms.Button();
            this.toolApplyButton = new System.Windows.Forms.Button();
            this.GridResults = new System.Windows.Forms.DataGridView();
            this.reportTab = new System.Windows.Forms.TabPage();
            this.TabMain = new System.Windows.Forms.TabControl();
            this.lineChartTab = new System.Windows.Forms.TabPage();
            this.topPanel = new System.Windows.Forms.Panel();
            this.groupComboBox = new System.Windows.Forms.ComboBox();
            this.minValueTextBox = new System.Windows.Forms.TextBox();
            this.maxValueTextBox = new System.Windows.Forms.TextBox();
            this.stepTextBox = new System.Windows.Forms.TextBox();
            this.BinParetoButton = new System.Windows.Forms.Button();
            this.groupAddButton = new System.Windows.Forms.Button();
            this.groupFlowPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.barChartTab = new System.Windows.Forms.TabPage();
            this.filterPanel = new System.Windows.Forms.Panel();
            this.filterColumnComboBox = new System.Windows.Forms.ComboBox();
            this.filterPatternTextBox = new System.Windows.Forms.TextBox();
            this.filterNameTextBox = new System.Windows.Forms.TextBox();
            this.filterValueTextBox = new System.Windows.Forms.TextBox();
            this.filterAddButton = new System.Windows.Forms.Button();
            this.filterRemoveButton = new System.Windows.Forms.Button();
            this.filterFlowPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.pieChartTab = new System.Windows.Forms.TabPage();
            this.sortPanel = new System.Windows.Forms.Panel();
            this.sortColumnComboBox = new System.Windows.Forms.ComboBox();
            this.sortOrderTextBox = new System.Windows.Forms.TextBox();
            this.btTlWidth = new System.Windows.Forms.TextBox();
            this.sortNameTextBox = new System.Windows.Forms.TextBox();
            this.TestParetoButton = new System.Windows.Forms.Button();
            this.sortRemoveButton = new System.Windows.Forms.Button();
            this.sortFlowPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.webTab = new System.Windows.Forms.TabPage();
            this.webPanel = new System.Windows.Forms.Panel();
            this.paretoComboBox = new System.Windows.Forms.ComboBox();
            this.webOpenButton = new System.Windows.Forms.Button();
            this.HelpBrowser = new System.Windows.Forms.WebBrowser();
            this.logTab = new System.Windows.Forms.TabPage();
            this.logPanel = new System.Windows.Forms.Panel();
            this.logFilterTextBox = new System.Windows.Forms.TextBox();
            this.logTextBox = new System.Windows.Forms.TextBox();
            this.logRefreshButton = new System.Windows.Forms.Button();
            this.historyFlowPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.historyTab = new System.Windows.Forms.TabPage();
            this.historyPanel = new System.Windows.Forms.Panel();
            this.binModeCombo = new System.Windows.Forms.ComboBox();
            this.binSizeCombo = new System.Windows.Forms.ComboBox();
            this.binWidthTextBox = new System.Windows.Forms.TextBox();
            this.binHeightTextBox = new System.Windows.Forms.TextBox();
            this.historyShowAllCheckBox = new System.Windows.Forms.CheckBox();
            this.historyExportButton = new System.Windows.Forms.Button();
            this.binOccurrencePanel = new System.Windows.Forms.FlowLayoutPanel();
            this.chartTab = new System.Windows.Forms.TabPage();
            this.groupByPanel = new System.Windows.Forms.Panel();
            this.groupByColumnComboBox = new System.Windows.Forms.ComboBox();
            this.groupByValueTextBox = new System.Windows.Forms.TextBox();
            this.groupByNameTextBox = new System.Windows.Forms.TextBox();
            this.binCountBox = new System.Windows.Forms.TextBox();
            this.chartTypeBox = new System.Windows.Forms.ComboBox();
            this.includeEmptyCheck = new System.Windows.Forms.CheckBox();
            this.combinedModeCheck = new System.Windows.Forms.CheckBox();
            this.HistogramButton = new System.Windows.Forms.Button();
            this.groupByAddButton = new System.Windows.Forms.Button();
            this.groupByApplyButton = new System.Windows.Forms.Button();
            this.chartRefreshButton = new System.Windows.Forms.Button();
            this.chartClearButton = new System.Windows.Forms.Button();
            this.chartFlowPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.filterTab = new System.Windows.Forms.TabPage();
            this.limitPanel = new System.Windows.Forms.Panel();
            this.limitColumnComboBox = new System.Windows.Forms.ComboBox();
            this.limitValueTextBox = new System.Windows.Forms.TextBox();
            this.heightBox = new System.Windows.Forms.TextBox();
            this.RunChartTypeComboBox = new System.Windows.Forms.ComboBox();
            this.ShowLimitsCheckBox = new System.Windows.Forms.CheckBox();
            this.CombineChartsCheckBox = new System.Windows.Forms.CheckBox();
            this.RunChartButton = new System.Windows.Forms.Button();
            this.limitAddButton = new System.Windows.Forms.Button();
            this.limitApplyButton = new System.Windows.Forms.Button();
            this.chartCloseButton = new System.Windows.Forms.Button();
            this.limitFlowPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.legendTab = new System.Windows.Forms.TabPage();
            this.legendPanel = new System.Windows.Forms.Panel();
            this.scatterSeparatorBox = new System.Windows.Forms.ComboBox();
            this.scatterWidthBox = new System.Windows.Forms.TextBox();
            this.scatterHeightBox = new System.Windows.Forms.TextBox();
            this.ScatterAxisComboBox = new System.Windows.Forms.ComboBox();
            this.scatterColorButton = new System.Windows.Forms.Button();
            this.legendAddButton = new System.Windows.Forms.Button();
            this.legendApplyButton = new System.Windows.Forms.Button();
            this.chartNextButton = new System.Windows.Forms.Button();
            this.scatterPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.optionsTab = new System.Windows.Forms.TabPage();
            this.optionsPanel = new System.Windows.Forms.Panel();
            this.firstSeparatorBox = new System.Windows.Forms.ComboBox();
            this.secondSeparatorBox = new System.Windows.Forms.ComboBox();
            this.optionsValueTextBox = new System.Windows.Forms.TextBox();
            this.heightTextBox = new System.Windows.Forms.TextBox();
            this.rowComboBox = new System.Windows.Forms.ComboBox();
            this.BoxPlotCheckBox = new System.Windows.Forms.CheckBox();
            this.MeanLineCheckBox = new System.Windows.Forms.CheckBox();
            this.auroraButton = new System.Windows.Forms.Button();
            this.optionsAddButton = new System.Windows.Forms.Button();
            this.optionsApplyButton = new System.Windows.Forms.Button();
            this.chartPrevButton = new System.Windows.Forms.Button();
            this.variabilityPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.exportTab = new System.Windows.Forms.TabPage();
            this.exportPanel = new System.Windows.Forms.Panel();
            this.exportFormatComboBox = new System.Windows.Forms.ComboBox();
            this.exportNameTextBox = new System.Windows.Forms.TextBox();
            this.exportPathTextBox = new System.Windows.Forms.TextBox();
            this.ComboChart = new System.Windows.Forms.ComboBox();
            this.chartStyleButton = new System.Windows.Forms.Button();
            this.browseButton = new System.Windows.Forms.Button();
            this.exportRunButton = new System.Windows.Forms.Button();
            this.resetButton = new System.Windows.Forms.Button();
            this.exportFlowPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.pictureMenu = new System.Windows.Forms.ContextMenuStrip(this.Components);
            this.chartCopyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.chartResetMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.chartSaveMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectContextMenu = new System.Windows.Forms.ContextMenuStrip(this.Components);
            this.selectContextAllMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.treeContextMenu = new System.Windows.Forms.ContextMenuStrip(this.Components);
            this.treeExpandMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.treeCollapseMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ImportFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.InputFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.InputFileDialog2 = new System.Windows.Forms.OpenFileDialog();
            this.OpenDataFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.ExportFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.folderDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.colorDialog = new System.Windows.Forms.ColorDialog();
            this.FileExtractWorker = new System.ComponentModel.BackgroundWorker();
            this.DllUpdateWorker = new System.ComponentModel.BackgroundWorker();
            this.mainMenu.SuspendLayout();
            this.ToolBar.SuspendLayout();
            this.statusBar.SuspendLayout();
            this.MainTabs.SuspendLayout();
            this.summaryTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bottomSplitter)).BeginInit();
            this.bottomSplitter.Panel1.SuspendLayout();
            this.bottomSplitter.Panel2.SuspendLayout();
            this.bottomSplitter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LotGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statsGrid)).BeginInit();
            this.detailTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mainSplitter)).BeginInit();
            this.mainSplitter.Panel1.SuspendLayout();
            this.mainSplitter.Panel2.SuspendLayout();
            this.mainSplitter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SortedSummaryView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.leftSplitter)).BeginInit();
            this.leftSplitter.Panel1.SuspendLayout();
            this.leftSplitter.Panel2.SuspendLayout();
            this.leftSplitter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.compareGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GridDetail)).BeginInit();
            this.rawDataTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.rawDataGrid)).BeginInit();
            this.testInfoTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.testInfoGrid)).BeginInit();
            this.statisticsTab.SuspendLayout();
            this.footerPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GridResults)).BeginInit();
            this.reportTab.SuspendLayout();
            this.TabMain.SuspendLayout();
            this.lineChartTab.SuspendLayout();
            this.topPanel.SuspendLayout();
            this.barChartTab.SuspendLayout();
            this.filterPanel.SuspendLayout();
            this.pieChartTab.SuspendLayout();
            this.sortPanel.SuspendLayout();
            this.webTab.SuspendLayout();
            this.webPanel.SuspendLayout();
            this.logTab.SuspendLayout();
            this.logPanel.SuspendLayout();
            this.historyTab.SuspendLayout();
            this.historyPanel.SuspendLayout();
            this.chartTab.SuspendLayout();
            this.groupByPanel.SuspendLayout();
            this.filterTab.SuspendLayout();
            this.limitPanel.SuspendLayout();
            this.legendTab.SuspendLayout();
            this.legendPanel.SuspendLayout();
            this.optionsTab.SuspendLayout();
            this.optionsPanel.SuspendLayout();
            this.exportTab.SuspendLayout();
            this.exportPanel.SuspendLayout();
            this.pictureMenu.SuspendLayout();
            this.selectContextMenu.SuspendLayout();
            this.treeContextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu
            // 
            this.mainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.loadMenuItem,
            this.MenuData,
            this.viewMenuItem,
            this.chartMenuItem,
            this.groupMenuItem,
            this.reportsMenuItem,
            this.toolsMenuItem,
            this.helpMenuItem});
            this.mainMenu.Location = new System.Drawing.Point(0, 0);
            this.mainMenu.Name = "mainMenu";
            this.mainMenu.Size = new System.Drawing.Size(1264, 24);
            this.mainMenu.TabIndex = 0;
            this.mainMenu.Text = "mainMenu";
            this.mainMenu.Paint += new System.Windows.Forms.PaintEventHandler(this.DrawMenuStripBottomLine);
            // 
            // loadMenuItem
            // 
            this.loadMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ImportMenuItem,
            this.recentMenuItem,
            this.updateMenuItem,
            this.recentFilesMenuItem,
            this.filterLoadMenuItem,
            this.saveMenuItem,
            this.MenuExport,
            this.exitMenuItem});
            this.loadMenuItem.Name = "loadMenuItem";
            this.loadMenuItem.Size = new System.Drawing.Size(210, 22);
            this.loadMenuItem.Text = "&File";
            // 
            // ImportMenuItem
            // 
            this.ImportMenuItem.Name = "ImportMenuItem";
            this.ImportMenuItem.Size = new System.Drawing.Size(210, 22);
            this.ImportMenuItem.Text = "&Open...";
            this.ImportMenuItem.Click += new System.EventHandler(this.OnImportFileMenuClick);
            // 
            // recentMenuItem
            // 
            this.recentMenuItem.Name = "recentMenuItem";
            this.recentMenuItem.Size = new System.Drawing.Size(210, 22);
            this.recentMenuItem.Text = "Open &data file...";
            this.recentMenuItem.Click += new System.EventHandler(this.OpenDataFile);
            // 
            // updateMenuItem
            // 
            this.updateMenuItem.Name = "updateMenuItem";
            this.updateMenuItem.Size = new System.Drawing.Size(210, 22);
            this.updateMenuItem.Text = "&Add files...";
            this.updateMenuItem.Click += new System.EventHandler(this.OnAddFilesClick);
            // 
            // recentFilesMenuItem
            // 
            this.recentFilesMenuItem.Name = "recentFilesMenuItem";
            this.recentFilesMenuItem.Size = new System.Drawing.Size(210, 22);
            this.recentFilesMenuItem.Text = "Open with &repair...";
            this.recentFilesMenuItem.Click += new System.EventHandler(this.OnEnableStdfRepairClick);
            // 
            // filterLoadMenuItem
            // 
            this.filterLoadMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exportCsvMenuItem,
            this.MenuSeparator});
            this.filterLoadMenuItem.Name = "filterLoadMenuItem";
            this.filterLoadMenuItem.Size = new System.Drawing.Size(210, 22);
            this.filterLoadMenuItem.Text = "&Import";
            // 
            // exportCsvMenuItem
            // 
            this.exportCsvMenuItem.Name = "exportCsvMenuItem";
            this.exportCsvMenuItem.Size = new System.Drawing.Size(210, 22);
            this.exportCsvMenuItem.Text = "&CSV file...";
            this.exportCsvMenuItem.Click += new System.EventHandler(this.ImportCsvFile);
            // 
            // MenuSeparator
            // 
            this.MenuSeparator.Name = "MenuSeparator";
            this.MenuSeparator.Size = new System.Drawing.Size(207, 6);
            // 
            // saveMenuItem
            // 
            this.saveMenuItem.Name = "saveMenuItem";
            this.saveMenuItem.Size = new System.Drawing.Size(210, 22);
            this.saveMenuItem.Text = "Save as &NDF...";
            this.saveMenuItem.Click += new System.EventHandler(this.ExportLotToNdf);
            // 
            // MenuExport
            // 
            this.MenuExport.Name = "MenuExport";
            this.MenuExport.Size = new System.Drawing.Size(210, 22);
            this.MenuExport.Text = "&Export...";
            this.MenuExport.Click += new System.EventHandler(this.OnExportActionClick);
            // 
            // exitMenuItem
            // 
            this.exitMenuItem.Name = "exitMenuItem";
            this.exitMenuItem.Size = new System.Drawing.Size(210, 22);
            this.exitMenuItem.Text = "E&xit";
            this.exitMenuItem.Click += new System.EventHandler(this.OnExitClick);
            // 
            // MenuData
            // 
            this.MenuData.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuReport,
            this.cutMenuItem,
            this.copyMenuItem,
            this.filterApplyMenuItem,
            this.filterResetMenuItem,
            this.filterDeleteMenuItem,
            this.filterEditMenuItem,
            this.selectContextNoneMenuItem,
            this.compareMenuItem,
            this.restoreMenuItem,
            this.importMenuItem,
            this.showLegendMenuItem,
            this.selectMenuItem});
            this.MenuData.Name = "MenuData";
            this.MenuData.Size = new System.Drawing.Size(210, 22);
            this.MenuData.Text = "&Data";
            // 
            // MenuReport
            // 
            this.MenuReport.Enabled = false;
            this.MenuReport.Name = "MenuReport";
            this.MenuReport.Size = new System.Drawing.Size(210, 22);
            this.MenuReport.Text = "&Run";
            this.MenuReport.Click += new System.EventHandler(this.OpenFileDB_Click);
            // 
            // cutMenuItem
            // 
            this.cutMenuItem.Name = "cutMenuItem";
            this.cutMenuItem.Size = new System.Drawing.Size(210, 22);
            this.cutMenuItem.Text = "&Cancel";
            this.cutMenuItem.Click += new System.EventHandler(this.OnCancelExtractClick);
            // 
            // copyMenuItem
            // 
            this.copyMenuItem.Name = "copyMenuItem";
            this.copyMenuItem.Size = new System.Drawing.Size(210, 22);
            this.copyMenuItem.Text = "&Copy";
            this.copyMenuItem.Click += new System.EventHandler(this.CopyClick);
            // 
            // filterApplyMenuItem
            // 
            this.filterApplyMenuItem.Enabled = false;
            this.filterApplyMenuItem.Name = "filterApplyMenuItem";
            this.filterApplyMenuItem.Size = new System.Drawing.Size(210, 22);
            this.filterApplyMenuItem.Text = "&Filter...";
            this.filterApplyMenuItem.Click += new System.EventHandler(this.OnFilterClick);
            // 
            // filterResetMenuItem
            // 
            this.filterResetMenuItem.Enabled = false;
            this.filterResetMenuItem.Name = "filterResetMenuItem";
            this.filterResetMenuItem.Size = new System.Drawing.Size(210, 22);
            this.filterResetMenuItem.Text = "R&eset";
            this.filterResetMenuItem.Click += new System.EventHandler(this.OnResetSelectionClick);
            // 
            // filterDeleteMenuItem
            // 
            this.filterDeleteMenuItem.Enabled = false;
            this.filterDeleteMenuItem.Name = "filterDeleteMenuItem";
            this.filterDeleteMenuItem.Size = new System.Drawing.Size(210, 22);
            this.filterDeleteMenuItem.Text = "Remove d&uplicate dies";
            this.filterDeleteMenuItem.Click += new System.EventHandler(this.RemoveDuplicateDies);
            // 
            // filterEditMenuItem
            // 
            this.filterEditMenuItem.Enabled = false;
            this.filterEditMenuItem.Name = "filterEditMenuItem";
            this.filterEditMenuItem.Size = new System.Drawing.Size(210, 22);
            this.filterEditMenuItem.Text = "Data &manager...";
            this.filterEditMenuItem.Click += new System.EventHandler(this.OpenDataManager);
            // 
            // selectContextNoneMenuItem
            // 
            this.selectContextNoneMenuItem.Enabled = false;
            this.selectContextNoneMenuItem.Name = "selectContextNoneMenuItem";
            this.selectContextNoneMenuItem.Size = new System.Drawing.Size(210, 22);
            this.selectContextNoneMenuItem.Text = "Unify duplicate &tests";
            this.selectContextNoneMenuItem.Click += new System.EventHandler(this.MergeDuplicateTestInfo);
            // 
            // compareMenuItem
            // 
            this.compareMenuItem.Enabled = false;
            this.compareMenuItem.Name = "compareMenuItem";
            this.compareMenuItem.Size = new System.Drawing.Size(210, 22);
            this.compareMenuItem.Text = "Re&load bin data";
            this.compareMenuItem.Click += new System.EventHandler(this.OnExportSingleTableClick);
            // 
            // restoreMenuItem
            // 
            this.restoreMenuItem.Enabled = false;
            this.restoreMenuItem.Name = "restoreMenuItem";
            this.restoreMenuItem.Size = new System.Drawing.Size(210, 22);
            this.restoreMenuItem.Text = "&Setup...";
            this.restoreMenuItem.Click += new System.EventHandler(this.OnSetupClick);
            // 
            // importMenuItem
            // 
            this.importMenuItem.Enabled = false;
            this.importMenuItem.Name = "importMenuItem";
            this.importMenuItem.Size = new System.Drawing.Size(210, 22);
            this.importMenuItem.Text = "Test fail c&ount";
            this.importMenuItem.Click += new System.EventHandler(this.OnTestFailCountClick);
            // 
            // showLegendMenuItem
            // 
            this.showLegendMenuItem.Enabled = false;
            this.showLegendMenuItem.Name = "showLegendMenuItem";
            this.showLegendMenuItem.Size = new System.Drawing.Size(210, 22);
            this.showLegendMenuItem.Text = "Detail col&umns";
            this.showLegendMenuItem.Click += new System.EventHandler(this.OnRefreshClick);
            // 
            // selectMenuItem
            // 
            this.selectMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.clearMenuItem,
            this.selectAllMenuItem,
            this.helpAboutMenuItem});
            this.selectMenuItem.Name = "selectMenuItem";
            this.selectMenuItem.Size = new System.Drawing.Size(210, 22);
            this.selectMenuItem.Text = "&Lots";
            // 
            // clearMenuItem
            // 
            this.clearMenuItem.Enabled = false;
            this.clearMenuItem.Name = "clearMenuItem";
            this.clearMenuItem.Size = new System.Drawing.Size(210, 22);
            this.clearMenuItem.Text = "&Delete";
            this.clearMenuItem.Click += new System.EventHandler(this.DeleteLotRowsClick);
            // 
            // selectAllMenuItem
            // 
            this.selectAllMenuItem.Enabled = false;
            this.selectAllMenuItem.Name = "selectAllMenuItem";
            this.selectAllMenuItem.Size = new System.Drawing.Size(210, 22);
            this.selectAllMenuItem.Text = "&Edit";
            this.selectAllMenuItem.Click += new System.EventHandler(this.EditLotCellClick);
            // 
            // helpAboutMenuItem
            // 
            this.helpAboutMenuItem.Enabled = false;
            this.helpAboutMenuItem.Name = "helpAboutMenuItem";
            this.helpAboutMenuItem.Size = new System.Drawing.Size(210, 22);
            this.helpAboutMenuItem.Text = "&Properties...";
            this.helpAboutMenuItem.Click += new System.EventHandler(this.ToggleSelectedRowFlags);
            // 
            // viewMenuItem
            // 
            this.viewMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolBarMenuItem,
            this.windowMenuItem,
            this.zoomMenuItem,
            this.propertiesMenuItem,
            this.undoMenuItem});
            this.viewMenuItem.Name = "viewMenuItem";
            this.viewMenuItem.Size = new System.Drawing.Size(210, 22);
            this.viewMenuItem.Text = "&View";
            // 
            // ToolBarMenuItem
            // 
            this.ToolBarMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ToolBarMenuItem.Checked = true;
            this.ToolBarMenuItem.Name = "ToolBarMenuItem";
            this.ToolBarMenuItem.Size = new System.Drawing.Size(210, 22);
            this.ToolBarMenuItem.Text = "&Toolbar";
            this.ToolBarMenuItem.Click += new System.EventHandler(this.OnToggleToolBarClick);
            // 
            // windowMenuItem
            // 
            this.windowMenuItem.Enabled = false;
            this.windowMenuItem.Name = "windowMenuItem";
            this.windowMenuItem.Size = new System.Drawing.Size(210, 22);
            this.windowMenuItem.Text = "&Pareto";
            this.windowMenuItem.Click += new System.EventHandler(this.ShowLastTabClick);
            // 
            // zoomMenuItem
            // 
            this.zoomMenuItem.Enabled = false;
            this.zoomMenuItem.Name = "zoomMenuItem";
            this.zoomMenuItem.Size = new System.Drawing.Size(210, 22);
            this.zoomMenuItem.Text = "&Scatter";
            this.zoomMenuItem.Click += new System.EventHandler(this.OnSummaryTabClick);
            // 
            // propertiesMenuItem
            // 
            this.propertiesMenuItem.Enabled = false;
            this.propertiesMenuItem.Name = "propertiesMenuItem";
            this.propertiesMenuItem.Size = new System.Drawing.Size(210, 22);
            this.propertiesMenuItem.Text = "&Variability";
            this.propertiesMenuItem.Click += new System.EventHandler(this.OnChartsTabClick);
            // 
            // undoMenuItem
            // 
            this.undoMenuItem.Enabled = false;
            this.undoMenuItem.Name = "undoMenuItem";
            this.undoMenuItem.Size = new System.Drawing.Size(210, 22);
            this.undoMenuItem.Text = "P&robability";
            this.undoMenuItem.Click += new System.EventHandler(this.OnReportsTabClick);
            // 
            // chartMenuItem
            // 
            this.chartMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.redoMenuItem,
            this.selectAllMenuItemAlt,
            this.selectFilterMenuItem,
            this.selectClearMenuItem});
            this.chartMenuItem.Name = "chartMenuItem";
            this.chartMenuItem.Size = new System.Drawing.Size(210, 22);
            this.chartMenuItem.Text = "&Charts";
            // 
            // redoMenuItem
            // 
            this.redoMenuItem.Enabled = false;
            this.redoMenuItem.Name = "redoMenuItem";
            this.redoMenuItem.Size = new System.Drawing.Size(210, 22);
            this.redoMenuItem.Text = "&Histogram window...";
            this.redoMenuItem.Click += new System.EventHandler(this.OnDistributionChartClick);
            // 
            // selectAllMenuItemAlt
            // 
            this.selectAllMenuItemAlt.Enabled = false;
            this.selectAllMenuItemAlt.Name = "selectAllMenuItemAlt";
            this.selectAllMenuItemAlt.Size = new System.Drawing.Size(210, 22);
            this.selectAllMenuItemAlt.Text = "&Trend window...";
            this.selectAllMenuItemAlt.Click += new System.EventHandler(this.OnTrendChartClick);
            // 
            // selectFilterMenuItem
            // 
            this.selectFilterMenuItem.Enabled = false;
            this.selectFilterMenuItem.Name = "selectFilterMenuItem";
            this.selectFilterMenuItem.Size = new System.Drawing.Size(210, 22);
            this.selectFilterMenuItem.Text = "&Box plot window...";
            this.selectFilterMenuItem.Click += new System.EventHandler(this.OnHistogramChartClick);
            // 
            // selectClearMenuItem
            // 
            this.selectClearMenuItem.Enabled = false;
            this.selectClearMenuItem.Name = "selectClearMenuItem";
            this.selectClearMenuItem.Size = new System.Drawing.Size(210, 22);
            this.selectClearMenuItem.Text = "&Cumulative window...";
            this.selectClearMenuItem.Click += new System.EventHandler(this.OnBoxChartClick);
            // 
            // groupMenuItem
            // 
            this.groupMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.selectRangeMenuItem,
            this.selectInvertMenuItem,
            this.selectNoneMenuItem,
            this.filterHelpMenuItem,
            this.helpContentsMenuItem,
            this.chartZoomMenuItem,
            this.printPreviewMenuItem,
            this.pageSetupMenuItem,
            this.languageMenuItem,
            this.themeMenuItem,
            this.checkUpdateMenuItem,
            this.exportToolMenuItem,
            this.sortMenuItem,
            this.printMenuItem,
            this.replaceMenuItem,
            this.filterClearMenuItem});
            this.groupMenuItem.Name = "groupMenuItem";
            this.groupMenuItem.Size = new System.Drawing.Size(210, 22);
            this.groupMenuItem.Text = "&Maps";
            // 
            // selectRangeMenuItem
            // 
            this.selectRangeMenuItem.Enabled = false;
            this.selectRangeMenuItem.Name = "selectRangeMenuItem";
            this.selectRangeMenuItem.Size = new System.Drawing.Size(210, 22);
            this.selectRangeMenuItem.Text = "Wafer map &viewer...";
            this.selectRangeMenuItem.Click += new System.EventHandler(this.ShowWaferMapsClick);
            // 
            // selectInvertMenuItem
            // 
            this.selectInvertMenuItem.Enabled = false;
            this.selectInvertMenuItem.Name = "selectInvertMenuItem";
            this.selectInvertMenuItem.Size = new System.Drawing.Size(210, 22);
            this.selectInvertMenuItem.Text = "&Stacked map viewer...";
            this.selectInvertMenuItem.Click += new System.EventHandler(this.ShowStackedMapsClick);
            // 
            // selectNoneMenuItem
            // 
            this.selectNoneMenuItem.Enabled = false;
            this.selectNoneMenuItem.Name = "selectNoneMenuItem";
            this.selectNoneMenuItem.Size = new System.Drawing.Size(210, 22);
            this.selectNoneMenuItem.Text = "&Parametric map viewer...";
            this.selectNoneMenuItem.Click += new System.EventHandler(this.ShowParametricMapViewer);
            // 
            // filterHelpMenuItem
            // 
            this.filterHelpMenuItem.Enabled = false;
            this.filterHelpMenuItem.Name = "filterHelpMenuItem";
            this.filterHelpMenuItem.Size = new System.Drawing.Size(210, 22);
            this.filterHelpMenuItem.Text = "&Excel lot maps";
            this.filterHelpMenuItem.Click += new System.EventHandler(this.CreateLotMapsClick);
            // 
            // helpContentsMenuItem
            // 
            this.helpContentsMenuItem.Enabled = false;
            this.helpContentsMenuItem.Name = "helpContentsMenuItem";
            this.helpContentsMenuItem.Size = new System.Drawing.Size(210, 22);
            this.helpContentsMenuItem.Text = "Wafer map file (&template)";
            this.helpContentsMenuItem.Click += new System.EventHandler(this.CreateWaferMapClick);
            // 
            // chartZoomMenuItem
            // 
            this.chartZoomMenuItem.Enabled = false;
            this.chartZoomMenuItem.Name = "chartZoomMenuItem";
            this.chartZoomMenuItem.Size = new System.Drawing.Size(210, 22);
            this.chartZoomMenuItem.Text = "Wafer map file (&default)";
            this.chartZoomMenuItem.Click += new System.EventHandler(this.CreateDefaultWaferMapClick);
            // 
            // printPreviewMenuItem
            // 
            this.printPreviewMenuItem.Enabled = false;
            this.printPreviewMenuItem.Name = "printPreviewMenuItem";
            this.printPreviewMenuItem.Size = new System.Drawing.Size(210, 22);
            this.printPreviewMenuItem.Text = "Stac&ked map file";
            this.printPreviewMenuItem.Click += new System.EventHandler(this.CreateStackedMapClick);
            // 
            // pageSetupMenuItem
            // 
            this.pageSetupMenuItem.Enabled = false;
            this.pageSetupMenuItem.Name = "pageSetupMenuItem";
            this.pageSetupMenuItem.Size = new System.Drawing.Size(210, 22);
            this.pageSetupMenuItem.Text = "Stacked map &workbook";
            this.pageSetupMenuItem.Click += new System.EventHandler(this.OnCreateStackedMapClick);
            // 
            // languageMenuItem
            // 
            this.languageMenuItem.Enabled = false;
            this.languageMenuItem.Name = "languageMenuItem";
            this.languageMenuItem.Size = new System.Drawing.Size(210, 22);
            this.languageMenuItem.Text = "Parametric st&acked map...";
            this.languageMenuItem.Click += new System.EventHandler(this.CreateParaStackedMapClick);
            // 
            // themeMenuItem
            // 
            this.themeMenuItem.Enabled = false;
            this.themeMenuItem.Name = "themeMenuItem";
            this.themeMenuItem.Size = new System.Drawing.Size(210, 22);
            this.themeMenuItem.Text = "Para&metric map...";
            this.themeMenuItem.Click += new System.EventHandler(this.GenerateParametricMap);
            // 
            // checkUpdateMenuItem
            // 
            this.checkUpdateMenuItem.Enabled = false;
            this.checkUpdateMenuItem.Name = "checkUpdateMenuItem";
            this.checkUpdateMenuItem.Size = new System.Drawing.Size(210, 22);
            this.checkUpdateMenuItem.Text = "Pass/&fail map...";
            this.checkUpdateMenuItem.Click += new System.EventHandler(this.GeneratePassFailMap);
            // 
            // exportToolMenuItem
            // 
            this.exportToolMenuItem.Enabled = false;
            this.exportToolMenuItem.Name = "exportToolMenuItem";
            this.exportToolMenuItem.Size = new System.Drawing.Size(210, 22);
            this.exportToolMenuItem.Text = "T&hreshold map...";
            this.exportToolMenuItem.Click += new System.EventHandler(this.btnmenu58_Click);
            // 
            // sortMenuItem
            // 
            this.sortMenuItem.Name = "sortMenuItem";
            this.sortMenuItem.Size = new System.Drawing.Size(210, 22);
            this.sortMenuItem.Text = "Parametric map w&orkbook...";
            this.sortMenuItem.Click += new System.EventHandler(this.OnCreateParametricMapClick);
            // 
            // printMenuItem
            // 
            this.printMenuItem.Name = "printMenuItem";
            this.printMenuItem.Size = new System.Drawing.Size(210, 22);
            this.printMenuItem.Text = "Pass/fail map workbook...";
            this.printMenuItem.Click += new System.EventHandler(this.OnCreatePassFailMapClick);
            // 
            // replaceMenuItem
            // 
            this.replaceMenuItem.Name = "replaceMenuItem";
            this.replaceMenuItem.Size = new System.Drawing.Size(210, 22);
            this.replaceMenuItem.Text = "&Run sequence";
            this.replaceMenuItem.Click += new System.EventHandler(this.OnCreateRunSequenceClick);
            // 
            // filterClearMenuItem
            // 
            this.filterClearMenuItem.Enabled = false;
            this.filterClearMenuItem.Name = "filterClearMenuItem";
            this.filterClearMenuItem.Size = new System.Drawing.Size(210, 22);
            this.filterClearMenuItem.Text = "Manual &inker...";
            this.filterClearMenuItem.Click += new System.EventHandler(this.ShowManualInker);
            // 
            // reportsMenuItem
            // 
            this.reportsMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.pasteMenuItem,
            this.summaryMenuItem,
            this.backupMenuItem,
            this.viewReportMenuItem,
            this.reportSetupMenuItem,
            this.exportExcelMenuItem,
            this.chartExportMenuItem});
            this.reportsMenuItem.Enabled = false;
            this.reportsMenuItem.Name = "reportsMenuItem";
            this.reportsMenuItem.Size = new System.Drawing.Size(210, 22);
            this.reportsMenuItem.Text = "&Reports";
            // 
            // pasteMenuItem
            // 
            this.pasteMenuItem.Enabled = false;
            this.pasteMenuItem.Name = "pasteMenuItem";
            this.pasteMenuItem.Size = new System.Drawing.Size(210, 22);
            this.pasteMenuItem.Text = "&Wafer report";
            this.pasteMenuItem.Click += new System.EventHandler(this.GenerateReport);
            // 
            // summaryMenuItem
            // 
            this.summaryMenuItem.Enabled = false;
            this.summaryMenuItem.Name = "summaryMenuItem";
            this.summaryMenuItem.Size = new System.Drawing.Size(210, 22);
            this.summaryMenuItem.Text = "&Text summary...";
            this.summaryMenuItem.Click += new System.EventHandler(this.wsummaryToolStripMenuItem_Click);
            // 
            // backupMenuItem
            // 
            this.backupMenuItem.Enabled = false;
            this.backupMenuItem.Name = "backupMenuItem";
            this.backupMenuItem.Size = new System.Drawing.Size(210, 22);
            this.backupMenuItem.Text = "&QA probability report";
            this.backupMenuItem.Click += new System.EventHandler(this.GenerateProbabilityReport);
            // 
            // viewReportMenuItem
            // 
            this.viewReportMenuItem.Name = "viewReportMenuItem";
            this.viewReportMenuItem.Size = new System.Drawing.Size(210, 22);
            this.viewReportMenuItem.Text = "Bin Pareto &HTML";
            this.viewReportMenuItem.Click += new System.EventHandler(this.ExportBinParetoHtml);
            // 
            // reportSetupMenuItem
            // 
            this.reportSetupMenuItem.Name = "reportSetupMenuItem";
            this.reportSetupMenuItem.Size = new System.Drawing.Size(210, 22);
            this.reportSetupMenuItem.Text = "&Bin report...";
            this.reportSetupMenuItem.Click += new System.EventHandler(this.OnImportBinReportClick);
            // 
            // exportExcelMenuItem
            // 
            this.exportExcelMenuItem.Name = "exportExcelMenuItem";
            this.exportExcelMenuItem.Size = new System.Drawing.Size(210, 22);
            this.exportExcelMenuItem.Text = "Top/bottom &differences...";
            this.exportExcelMenuItem.Click += new System.EventHandler(this.ExportDifferencesClick);
            // 
            // chartExportMenuItem
            // 
            this.chartExportMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.chartPrintMenuItem,
            this.gridCopyMenuItem,
            this.gridSortMenuItem,
            this.gridSplitMenuItem,
            this.gridSplitOptionMenuItem});
            this.chartExportMenuItem.Name = "chartExportMenuItem";
            this.chartExportMenuItem.Size = new System.Drawing.Size(210, 22);
            this.chartExportMenuItem.Text = "Report b&uilder";
            // 
            // chartPrintMenuItem
            // 
            this.chartPrintMenuItem.Name = "chartPrintMenuItem";
            this.chartPrintMenuItem.Size = new System.Drawing.Size(210, 22);
            this.chartPrintMenuItem.Text = "&New report";
            this.chartPrintMenuItem.Click += new System.EventHandler(this.OnResetReportClick);
            // 
            // gridCopyMenuItem
            // 
            this.gridCopyMenuItem.Name = "gridCopyMenuItem";
            this.gridCopyMenuItem.Size = new System.Drawing.Size(210, 22);
            this.gridCopyMenuItem.Text = "Add &Pareto tables";
            this.gridCopyMenuItem.Click += new System.EventHandler(this.OnBuildParetoClick);
            // 
            // gridSortMenuItem
            // 
            this.gridSortMenuItem.Name = "gridSortMenuItem";
            this.gridSortMenuItem.Size = new System.Drawing.Size(210, 22);
            this.gridSortMenuItem.Text = "Add &capability tables";
            this.gridSortMenuItem.Click += new System.EventHandler(this.OnBuildCapabilityClick);
            // 
            // gridSplitMenuItem
            // 
            this.gridSplitMenuItem.Name = "gridSplitMenuItem";
            this.gridSplitMenuItem.Size = new System.Drawing.Size(210, 22);
            this.gridSplitMenuItem.Text = "Add &images";
            this.gridSplitMenuItem.Click += new System.EventHandler(this.OnStartImageWorker);
            // 
            // gridSplitOptionMenuItem
            // 
            this.gridSplitOptionMenuItem.Name = "gridSplitOptionMenuItem";
            this.gridSplitOptionMenuItem.Size = new System.Drawing.Size(210, 22);
            this.gridSplitOptionMenuItem.Text = "&Save report";
            this.gridSplitOptionMenuItem.Click += new System.EventHandler(this.OnSaveReportClick);
            // 
            // toolsMenuItem
            // 
            this.toolsMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mergeMenuItem,
            this.splitMenuItem,
            this.exportMenuItem,
            this.findMenuItem,
            this.chartSplitMenuItem,
            this.chartSplitOptionMenuItem,
            this.chartHelpMenuItem,
            this.filterSaveMenuItem,
            this.settingsMenuItem});
            this.toolsMenuItem.Name = "toolsMenuItem";
            this.toolsMenuItem.Size = new System.Drawing.Size(210, 22);
            this.toolsMenuItem.Text = "&Tools";
            // 
            // mergeMenuItem
            // 
            this.mergeMenuItem.Enabled = false;
            this.mergeMenuItem.Name = "mergeMenuItem";
            this.mergeMenuItem.Size = new System.Drawing.Size(210, 22);
            this.mergeMenuItem.Text = "&Merge STDF files";
            this.mergeMenuItem.Click += new System.EventHandler(this.OnMergeStdfClick);
            // 
            // splitMenuItem
            // 
            this.splitMenuItem.Enabled = false;
            this.splitMenuItem.Name = "splitMenuItem";
            this.splitMenuItem.Size = new System.Drawing.Size(210, 22);
            this.splitMenuItem.Text = "&Split STDF by wafer";
            this.splitMenuItem.Click += new System.EventHandler(this.SplitByWafersClick);
            // 
            // exportMenuItem
            // 
            this.exportMenuItem.Name = "exportMenuItem";
            this.exportMenuItem.Size = new System.Drawing.Size(210, 22);
            this.exportMenuItem.Text = "CS&R to lot info...";
            this.exportMenuItem.Click += new System.EventHandler(this.OnBrowseFileTypeBClick);
            // 
            // findMenuItem
            // 
            this.findMenuItem.Name = "findMenuItem";
            this.findMenuItem.Size = new System.Drawing.Size(210, 22);
            this.findMenuItem.Text = "CS&V to lot info...";
            this.findMenuItem.Click += new System.EventHandler(this.OnBrowseFileTypeCClick);
            // 
            // chartSplitMenuItem
            // 
            this.chartSplitMenuItem.Name = "chartSplitMenuItem";
            this.chartSplitMenuItem.Size = new System.Drawing.Size(210, 22);
            this.chartSplitMenuItem.Text = "Open &output folder";
            this.chartSplitMenuItem.Click += new System.EventHandler(this.OpenOutputFolder);
            // 
            // chartSplitOptionMenuItem
            // 
            this.chartSplitOptionMenuItem.Name = "chartSplitOptionMenuItem";
            this.chartSplitOptionMenuItem.Size = new System.Drawing.Size(210, 22);
            this.chartSplitOptionMenuItem.Text = "Open pro&gram folder";
            this.chartSplitOptionMenuItem.Click += new System.EventHandler(this.OpenAppFolder);
            // 
            // chartHelpMenuItem
            // 
            this.chartHelpMenuItem.Name = "chartHelpMenuItem";
            this.chartHelpMenuItem.Size = new System.Drawing.Size(210, 22);
            this.chartHelpMenuItem.Text = "Open &folder";
            this.chartHelpMenuItem.Click += new System.EventHandler(this.OnHelpLinkClick);
            // 
            // filterSaveMenuItem
            // 
            this.filterSaveMenuItem.Name = "filterSaveMenuItem";
            this.filterSaveMenuItem.Size = new System.Drawing.Size(210, 22);
            this.filterSaveMenuItem.Text = "&Clear temporary files";
            this.filterSaveMenuItem.Click += new System.EventHandler(this.DeleteOutputFiles);
            // 
            // settingsMenuItem
            // 
            this.settingsMenuItem.Name = "settingsMenuItem";
            this.settingsMenuItem.Size = new System.Drawing.Size(210, 22);
            this.settingsMenuItem.Text = "&Preferences...";
            this.settingsMenuItem.Click += new System.EventHandler(this.OpenPreferences);
            // 
            // helpMenuItem
            // 
            this.helpMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.filterCopyMenuItem,
            this.MenuSettings,
            this.selectHelpMenuItem,
            this.treeRefreshMenuItem,
            this.filterMenuItem,
            this.exportSplitCsvMenuItem,
            this.previewMenuItem,
            this.viewLogMenuItem,
            this.gridMenuItem});
            this.helpMenuItem.Name = "helpMenuItem";
            this.helpMenuItem.Size = new System.Drawing.Size(210, 22);
            this.helpMenuItem.Text = "&Help";
            // 
            // filterCopyMenuItem
            // 
            this.filterCopyMenuItem.Name = "filterCopyMenuItem";
            this.filterCopyMenuItem.Size = new System.Drawing.Size(210, 22);
            this.filterCopyMenuItem.Text = "&Help";
            this.filterCopyMenuItem.Click += new System.EventHandler(this.OnOpenStartupFolderClick);
            // 
            // MenuSettings
            // 
            this.MenuSettings.Name = "MenuSettings";
            this.MenuSettings.Size = new System.Drawing.Size(210, 22);
            this.MenuSettings.Text = "&Manual";
            this.MenuSettings.Click += new System.EventHandler(this.OnOpenManualClick);
            // 
            // selectHelpMenuItem
            // 
            this.selectHelpMenuItem.Name = "selectHelpMenuItem";
            this.selectHelpMenuItem.Size = new System.Drawing.Size(210, 22);
            this.selectHelpMenuItem.Text = "&Release notes";
            this.selectHelpMenuItem.Click += new System.EventHandler(this.OnOpenHelpLinkClick);
            // 
            // treeRefreshMenuItem
            // 
            this.treeRefreshMenuItem.Name = "treeRefreshMenuItem";
            this.treeRefreshMenuItem.Size = new System.Drawing.Size(210, 22);
            this.treeRefreshMenuItem.Text = "&Support";
            this.treeRefreshMenuItem.Click += new System.EventHandler(this.OnOpenSupportLinkClick);
            // 
            // filterMenuItem
            // 
            this.filterMenuItem.Name = "filterMenuItem";
            this.filterMenuItem.Size = new System.Drawing.Size(210, 22);
            this.filterMenuItem.Text = "&Website";
            this.filterMenuItem.Click += new System.EventHandler(this.OnOpenWebsiteClick);
            // 
            // exportSplitCsvMenuItem
            // 
            this.exportSplitCsvMenuItem.Name = "exportSplitCsvMenuItem";
            this.exportSplitCsvMenuItem.Size = new System.Drawing.Size(210, 22);
            this.exportSplitCsvMenuItem.Text = "&Import licence...";
            this.exportSplitCsvMenuItem.Click += new System.EventHandler(this.OnOpenDataFileClick);
            // 
            // previewMenuItem
            // 
            this.previewMenuItem.Name = "previewMenuItem";
            this.previewMenuItem.Size = new System.Drawing.Size(210, 22);
            this.previewMenuItem.Text = "Copy &activation code";
            this.previewMenuItem.Click += new System.EventHandler(this.OnCopyStatusClick);
            // 
            // viewLogMenuItem
            // 
            this.viewLogMenuItem.Name = "viewLogMenuItem";
            this.viewLogMenuItem.Size = new System.Drawing.Size(210, 22);
            this.viewLogMenuItem.Text = "&Online activation...";
            this.viewLogMenuItem.Click += new System.EventHandler(this.ShowActivationDialog);
            // 
            // gridMenuItem
            // 
            this.gridMenuItem.Name = "gridMenuItem";
            this.gridMenuItem.Size = new System.Drawing.Size(210, 22);
            this.gridMenuItem.Text = "&Deactivate licence...";
            this.gridMenuItem.Click += new System.EventHandler(this.ExportReportText);
            // 
            // ToolBar
            // 
            this.ToolBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openToolButton,
            this.ToolbarSave,
            this.GetBinInfoToolStripButton,
            this.ToolbarRefresh,
            this.printToolButton,
            this.helpToolButton,
            this.redoToolButton,
            this.gridToolButton,
            this.aboutToolButton,
            this.copyToolButton,
            this.detailToolButton,
            this.treeToolButton,
            this.findToolButton,
            this.undoToolButton,
            this.pasteToolButton,
            this.runToolButton,
            this.reportToolButton,
            this.exportSplitButton,
            this.zoomInToolButton,
            this.zoomOutToolButton,
            this.refreshToolButton,
            this.fitToolButton,
            this.previewToolButton,
            this.chartSplitButton,
            this.selectAllToolButton,
            this.gridSplitButton,
            this.stopToolButton,
            this.reportIndexCombo,
            this.compareOptionCombo,
            this.sizeToolComboBox,
            this.chartIndexComboBox,
            this.cutToolButton,
            this.selectToolButton});
            this.ToolBar.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.ToolBar.Location = new System.Drawing.Point(0, 24);
            this.ToolBar.Name = "ToolBar";
            this.ToolBar.Size = new System.Drawing.Size(1264, 25);
            this.ToolBar.TabIndex = 1;
            this.ToolBar.Text = "ToolBar";
            this.ToolBar.Paint += new System.Windows.Forms.PaintEventHandler(this.DrawToolStripTopLine);
            // 
            // openToolButton
            // 
            this.openToolButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.openToolButton.Name = "openToolButton";
            this.openToolButton.Text = "Open";
            this.openToolButton.Click += new System.EventHandler(this.OnOpenFileMenuClick);
            // 
            // ToolbarSave
            // 
            this.ToolbarSave.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.ToolbarSave.Name = "ToolbarSave";
            this.ToolbarSave.Text = "Export";
            this.ToolbarSave.Click += new System.EventHandler(this.OnExportActionClick);
            // 
            // GetBinInfoToolStripButton
            // 
            this.GetBinInfoToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.GetBinInfoToolStripButton.Name = "GetBinInfoToolStripButton";
            this.GetBinInfoToolStripButton.Text = "STDF to text";
            this.GetBinInfoToolStripButton.Click += new System.EventHandler(this.OnBrowseStdfClick);
            // 
            // ToolbarRefresh
            // 
            this.ToolbarRefresh.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.ToolbarRefresh.Enabled = false;
            this.ToolbarRefresh.Name = "ToolbarRefresh";
            this.ToolbarRefresh.Text = "Run";
            this.ToolbarRefresh.Click += new System.EventHandler(this.RefreshSYL_CLICK);
            // 
            // printToolButton
            // 
            this.printToolButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.printToolButton.Name = "printToolButton";
            this.printToolButton.Text = "Cancel";
            this.printToolButton.Click += new System.EventHandler(this.OnCancelExtractClick);
            // 
            // helpToolButton
            // 
            this.helpToolButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.helpToolButton.Enabled = false;
            this.helpToolButton.Name = "helpToolButton";
            this.helpToolButton.Text = "Delete lots";
            this.helpToolButton.Click += new System.EventHandler(this.DeleteLotRowsClick);
            // 
            // redoToolButton
            // 
            this.redoToolButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.redoToolButton.Enabled = false;
            this.redoToolButton.Name = "redoToolButton";
            this.redoToolButton.Text = "Edit lot";
            this.redoToolButton.Click += new System.EventHandler(this.EditLotCellClick);
            // 
            // gridToolButton
            // 
            this.gridToolButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.gridToolButton.Enabled = false;
            this.gridToolButton.Name = "gridToolButton";
            this.gridToolButton.Text = "Lot properties";
            this.gridToolButton.Click += new System.EventHandler(this.ToggleSelectedRowFlags);
            // 
            // aboutToolButton
            // 
            this.aboutToolButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.aboutToolButton.Enabled = false;
            this.aboutToolButton.Name = "aboutToolButton";
            this.aboutToolButton.Text = "Edit MIR";
            this.aboutToolButton.Click += new System.EventHandler(this.EditCurrentRowMir);
            // 
            // copyToolButton
            // 
            this.copyToolButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.copyToolButton.Enabled = false;
            this.copyToolButton.Name = "copyToolButton";
            this.copyToolButton.Text = "Show details";
            this.copyToolButton.Click += new System.EventHandler(this.OnRefreshClick);
            // 
            // detailToolButton
            // 
            this.detailToolButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.detailToolButton.Enabled = false;
            this.detailToolButton.Name = "detailToolButton";
            this.detailToolButton.Text = "Hide details";
            this.detailToolButton.Visible = false;
            this.detailToolButton.Click += new System.EventHandler(this.OnRefreshClick);
            // 
            // treeToolButton
            // 
            this.treeToolButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.treeToolButton.Enabled = false;
            this.treeToolButton.Name = "treeToolButton";
            this.treeToolButton.Text = "Fail count";
            this.treeToolButton.Click += new System.EventHandler(this.OnTestFailCountClick);
            // 
            // findToolButton
            // 
            this.findToolButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.findToolButton.Enabled = false;
            this.findToolButton.Name = "findToolButton";
            this.findToolButton.Text = "Filter";
            this.findToolButton.Click += new System.EventHandler(this.OnFilterClick);
            // 
            // undoToolButton
            // 
            this.undoToolButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.undoToolButton.Enabled = false;
            this.undoToolButton.Name = "undoToolButton";
            this.undoToolButton.Text = "Reset";
            this.undoToolButton.Click += new System.EventHandler(this.OnResetSelectionClick);
            // 
            // pasteToolButton
            // 
            this.pasteToolButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.pasteToolButton.Enabled = false;
            this.pasteToolButton.Name = "pasteToolButton";
            this.pasteToolButton.Text = "Copy";
            this.pasteToolButton.Click += new System.EventHandler(this.CopyClick);
            // 
            // runToolButton
            // 
            this.runToolButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.runToolButton.Enabled = false;
            this.runToolButton.Name = "runToolButton";
            this.runToolButton.Text = "Setup";
            this.runToolButton.Click += new System.EventHandler(this.OnSetupClick);
            // 
            // reportToolButton
            // 
            this.reportToolButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.reportToolButton.Enabled = false;
            this.reportToolButton.Name = "reportToolButton";
            this.reportToolButton.Text = "Report";
            this.reportToolButton.Click += new System.EventHandler(this.GenerateReport);
            // 
            // exportSplitButton
            // 
            this.exportSplitButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.exportSplitButton.Enabled = false;
            this.exportSplitButton.Name = "exportSplitButton";
            this.exportSplitButton.Text = "Export";
            this.exportSplitButton.ButtonClick += new System.EventHandler(this.OnExportActionClick);
            // 
            // zoomInToolButton
            // 
            this.zoomInToolButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.zoomInToolButton.Enabled = false;
            this.zoomInToolButton.Name = "zoomInToolButton";
            this.zoomInToolButton.Text = "Wafer map";
            this.zoomInToolButton.Click += new System.EventHandler(this.ShowWaferMapsClick);
            // 
            // zoomOutToolButton
            // 
            this.zoomOutToolButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.zoomOutToolButton.Enabled = false;
            this.zoomOutToolButton.Name = "zoomOutToolButton";
            this.zoomOutToolButton.Text = "Stacked map";
            this.zoomOutToolButton.Click += new System.EventHandler(this.ShowStackedMapsClick);
            // 
            // refreshToolButton
            // 
            this.refreshToolButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.refreshToolButton.Enabled = false;
            this.refreshToolButton.Name = "refreshToolButton";
            this.refreshToolButton.Text = "Data manager";
            this.refreshToolButton.Click += new System.EventHandler(this.OpenDataManager);
            // 
            // fitToolButton
            // 
            this.fitToolButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.fitToolButton.Enabled = false;
            this.fitToolButton.Name = "fitToolButton";
            this.fitToolButton.Text = "Pareto";
            this.fitToolButton.Click += new System.EventHandler(this.ShowLastTabClick);
            // 
            // previewToolButton
            // 
            this.previewToolButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.previewToolButton.Enabled = false;
            this.previewToolButton.Name = "previewToolButton";
            this.previewToolButton.Text = "Scatter";
            this.previewToolButton.Click += new System.EventHandler(this.OnDetailTabClick);
            // 
            // chartSplitButton
            // 
            this.chartSplitButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.chartSplitButton.Enabled = false;
            this.chartSplitButton.Name = "chartSplitButton";
            this.chartSplitButton.Text = "Variability";
            this.chartSplitButton.ButtonClick += new System.EventHandler(this.OnChartsTabClick);
            // 
            // selectAllToolButton
            // 
            this.selectAllToolButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.selectAllToolButton.Enabled = false;
            this.selectAllToolButton.Name = "selectAllToolButton";
            this.selectAllToolButton.Text = "Probability";
            this.selectAllToolButton.Click += new System.EventHandler(this.OnReportsTabClick);
            // 
            // gridSplitButton
            // 
            this.gridSplitButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.gridSplitButton.Enabled = false;
            this.gridSplitButton.Name = "gridSplitButton";
            this.gridSplitButton.Text = "Histogram window";
            this.gridSplitButton.ButtonClick += new System.EventHandler(this.OnDistributionChartClick);
            // 
            // stopToolButton
            // 
            this.stopToolButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.stopToolButton.Enabled = false;
            this.stopToolButton.Name = "stopToolButton";
            this.stopToolButton.Text = "Run sequence";
            this.stopToolButton.Click += new System.EventHandler(this.OnRunSequenceMenuClick);
            // 
            // reportIndexCombo
            // 
            this.reportIndexCombo.Name = "reportIndexCombo";
            this.reportIndexCombo.Size = new System.Drawing.Size(121, 25);
            this.reportIndexCombo.Visible = false;
            this.reportIndexCombo.SelectedIndexChanged += new System.EventHandler(this.reportIndexCombo_SelectedIndexChanged);
            // 
            // compareOptionCombo
            // 
            this.compareOptionCombo.Name = "compareOptionCombo";
            this.compareOptionCombo.Size = new System.Drawing.Size(121, 25);
            this.compareOptionCombo.Visible = false;
            this.compareOptionCombo.SelectedIndexChanged += new System.EventHandler(this.OnResultTableIndexChanged);
            // 
            // sizeToolComboBox
            // 
            this.sizeToolComboBox.Name = "sizeToolComboBox";
            this.sizeToolComboBox.Size = new System.Drawing.Size(121, 25);
            this.sizeToolComboBox.Visible = false;
            this.sizeToolComboBox.SelectedIndexChanged += new System.EventHandler(this.SizeToolComboBoxSelectedIndexChanged);
            // 
            // chartIndexComboBox
            // 
            this.chartIndexComboBox.Name = "chartIndexComboBox";
            this.chartIndexComboBox.Size = new System.Drawing.Size(121, 25);
            this.chartIndexComboBox.Visible = false;
            // 
            // cutToolButton
            // 
            this.cutToolButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.cutToolButton.Name = "cutToolButton";
            this.cutToolButton.Text = "Info";
            this.cutToolButton.Click += new System.EventHandler(this.OnInfoClick);
            // 
            // selectToolButton
            // 
            this.selectToolButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.selectToolButton.Name = "selectToolButton";
            this.selectToolButton.Text = "About";
            this.selectToolButton.Click += new System.EventHandler(this.OnAboutClick);
            // 
            // statusBar
            // 
            this.statusBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.statusLabel,
            this.StatusProgress,
            this.timeStatusLabel,
            this.progressBar});
            this.statusBar.Location = new System.Drawing.Point(0, 739);
            this.statusBar.Name = "statusBar";
            this.statusBar.Size = new System.Drawing.Size(1264, 22);
            this.statusBar.TabIndex = 3;
            this.statusBar.Text = "statusBar";
            // 
            // statusLabel
            // 
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Spring = true;
            this.statusLabel.Text = "Ready";
            this.statusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // StatusProgress
            // 
            this.StatusProgress.Name = "StatusProgress";
            this.StatusProgress.Visible = false;
            // 
            // timeStatusLabel
            // 
            this.timeStatusLabel.Name = "timeStatusLabel";
            this.timeStatusLabel.Visible = false;
            // 
            // progressBar
            // 
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(200, 16);
            this.progressBar.Visible = false;
            // 
            // MainTabs
            // 
            this.MainTabs.Controls.Add(this.summaryTab);
            this.MainTabs.Controls.Add(this.detailTab);
            this.MainTabs.Controls.Add(this.rawDataTab);
            this.MainTabs.Controls.Add(this.testInfoTab);
            this.MainTabs.Controls.Add(this.statisticsTab);
            this.MainTabs.Controls.Add(this.reportTab);
            this.MainTabs.Controls.Add(this.chartTab);
            this.MainTabs.Controls.Add(this.filterTab);
            this.MainTabs.Controls.Add(this.legendTab);
            this.MainTabs.Controls.Add(this.optionsTab);
            this.MainTabs.Controls.Add(this.exportTab);
            this.MainTabs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainTabs.Location = new System.Drawing.Point(0, 49);
            this.MainTabs.Name = "MainTabs";
            this.MainTabs.SelectedIndex = 0;
            this.MainTabs.Size = new System.Drawing.Size(1264, 690);
            this.MainTabs.TabIndex = 2;
            this.MainTabs.SelectedIndexChanged += new System.EventHandler(this.cb_OpTestName_SelectedIndexChanged);
            // 
            // summaryTab
            // 
            this.summaryTab.Controls.Add(this.bottomSplitter);
            this.summaryTab.Location = new System.Drawing.Point(4, 22);
            this.summaryTab.Name = "summaryTab";
            this.summaryTab.Padding = new System.Windows.Forms.Padding(3);
            this.summaryTab.Size = new System.Drawing.Size(1256, 664);
            this.summaryTab.TabIndex = 0;
            this.summaryTab.Text = "Lots";
            this.summaryTab.UseVisualStyleBackColor = true;
            // 
            // bottomSplitter
            // 
            this.bottomSplitter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.bottomSplitter.Location = new System.Drawing.Point(3, 3);
            this.bottomSplitter.Name = "bottomSplitter";
            this.bottomSplitter.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // bottomSplitter.Panel1
            // 
            this.bottomSplitter.Panel1.Controls.Add(this.LotGrid);
            // 
            // bottomSplitter.Panel2
            // 
            this.bottomSplitter.Panel2.Controls.Add(this.statsGrid);
            this.bottomSplitter.Panel2Collapsed = true;
            this.bottomSplitter.Size = new System.Drawing.Size(1250, 658);
            this.bottomSplitter.SplitterDistance = 420;
            this.bottomSplitter.TabIndex = 0;
            // 
            // LotGrid
            // 
            this.LotGrid.AllowUserToAddRows = false;
            this.LotGrid.AllowUserToDeleteRows = false;
            this.LotGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.LotGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LotGrid.Location = new System.Drawing.Point(0, 0);
            this.LotGrid.Name = "LotGrid";
            this.LotGrid.Size = new System.Drawing.Size(1250, 420);
            this.LotGrid.TabIndex = 0;
            this.LotGrid.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.LotGridCellClick);
            this.LotGrid.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.LotGridCellNoop);
            this.LotGrid.DoubleClick += new System.EventHandler(this.OpenCurrentRow);
            this.LotGrid.KeyDown += new System.Windows.Forms.KeyEventHandler(this.HandleGridKeyDown);
            // 
            // statsGrid
            // 
            this.statsGrid.AllowUserToAddRows = false;
            this.statsGrid.AllowUserToDeleteRows = false;
            this.statsGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.statsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.statsGrid.Location = new System.Drawing.Point(0, 0);
            this.statsGrid.Name = "statsGrid";
            this.statsGrid.ReadOnly = true;
            this.statsGrid.Size = new System.Drawing.Size(1250, 234);
            this.statsGrid.TabIndex = 0;
            // 
            // detailTab
            // 
            this.detailTab.Controls.Add(this.mainSplitter);
            this.detailTab.Location = new System.Drawing.Point(4, 22);
            this.detailTab.Name = "detailTab";
            this.detailTab.Padding = new System.Windows.Forms.Padding(3);
            this.detailTab.Size = new System.Drawing.Size(1256, 664);
            this.detailTab.TabIndex = 1;
            this.detailTab.Text = "Bin summary";
            this.detailTab.UseVisualStyleBackColor = true;
            // 
            // mainSplitter
            // 
            this.mainSplitter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainSplitter.Location = new System.Drawing.Point(3, 3);
            this.mainSplitter.Name = "mainSplitter";
            this.mainSplitter.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // mainSplitter.Panel1
            // 
            this.mainSplitter.Panel1.Controls.Add(this.SortedSummaryView);
            // 
            // mainSplitter.Panel2
            // 
            this.mainSplitter.Panel2.Controls.Add(this.leftSplitter);
            this.mainSplitter.Size = new System.Drawing.Size(1250, 658);
            this.mainSplitter.SplitterDistance = 200;
            this.mainSplitter.TabIndex = 0;
            // 
            // SortedSummaryView
            // 
            this.SortedSummaryView.AllowUserToAddRows = false;
            this.SortedSummaryView.AllowUserToDeleteRows = false;
            this.SortedSummaryView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.SortedSummaryView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SortedSummaryView.Location = new System.Drawing.Point(0, 0);
            this.SortedSummaryView.Name = "SortedSummaryView";
            this.SortedSummaryView.ReadOnly = true;
            this.SortedSummaryView.Size = new System.Drawing.Size(1250, 200);
            this.SortedSummaryView.TabIndex = 0;
            // 
            // leftSplitter
            // 
            this.leftSplitter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.leftSplitter.Location = new System.Drawing.Point(0, 0);
            this.leftSplitter.Name = "leftSplitter";
            this.leftSplitter.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // leftSplitter.Panel1
            // 
            this.leftSplitter.Panel1.Controls.Add(this.compareGrid);
            // 
            // leftSplitter.Panel2
            // 
            this.leftSplitter.Panel2.Controls.Add(this.GridDetail);
            this.leftSplitter.Size = new System.Drawing.Size(1250, 454);
            this.leftSplitter.SplitterDistance = 200;
            this.leftSplitter.TabIndex = 0;
            // 
            // compareGrid
            // 
            this.compareGrid.AllowUserToAddRows = false;
            this.compareGrid.AllowUserToDeleteRows = false;
            this.compareGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.compareGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.compareGrid.Location = new System.Drawing.Point(0, 0);
            this.compareGrid.Name = "compareGrid";
            this.compareGrid.ReadOnly = true;
            this.compareGrid.Size = new System.Drawing.Size(1250, 200);
            this.compareGrid.TabIndex = 0;
            // 
            // GridDetail
            // 
            this.GridDetail.AllowUserToAddRows = false;
            this.GridDetail.AllowUserToDeleteRows = false;
            this.GridDetail.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.GridDetail.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GridDetail.Location = new System.Drawing.Point(0, 0);
            this.GridDetail.Name = "GridDetail";
            this.GridDetail.ReadOnly = true;
            this.GridDetail.Size = new System.Drawing.Size(1250, 250);
            this.GridDetail.TabIndex = 0;
            this.GridDetail.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnLotTestCellClick);
            this.GridDetail.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.ShowSingleTestMenu);
            // 
            // rawDataTab
            // 
            this.rawDataTab.Controls.Add(this.rawDataGrid);
            this.rawDataTab.Location = new System.Drawing.Point(4, 22);
            this.rawDataTab.Name = "rawDataTab";
            this.rawDataTab.Padding = new System.Windows.Forms.Padding(3);
            this.rawDataTab.Size = new System.Drawing.Size(1256, 664);
            this.rawDataTab.TabIndex = 2;
            this.rawDataTab.Text = "Raw data";
            this.rawDataTab.UseVisualStyleBackColor = true;
            // 
            // rawDataGrid
            // 
            this.rawDataGrid.AllowUserToAddRows = false;
            this.rawDataGrid.AllowUserToDeleteRows = false;
            this.rawDataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.rawDataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rawDataGrid.Location = new System.Drawing.Point(3, 3);
            this.rawDataGrid.Name = "rawDataGrid";
            this.rawDataGrid.Size = new System.Drawing.Size(1250, 658);
            this.rawDataGrid.TabIndex = 0;
            this.rawDataGrid.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.ShowGridContextMenu);
            this.rawDataGrid.RowPostPaint += new System.Windows.Forms.DataGridViewRowPostPaintEventHandler(this.OnGridRowPostPaint);
            this.rawDataGrid.Scroll += new System.Windows.Forms.ScrollEventHandler(this.OnGridScroll);
            // 
            // testInfoTab
            // 
            this.testInfoTab.Controls.Add(this.testInfoGrid);
            this.testInfoTab.Location = new System.Drawing.Point(4, 22);
            this.testInfoTab.Name = "testInfoTab";
            this.testInfoTab.Padding = new System.Windows.Forms.Padding(3);
            this.testInfoTab.Size = new System.Drawing.Size(1256, 664);
            this.testInfoTab.TabIndex = 3;
            this.testInfoTab.Text = "Test info";
            this.testInfoTab.UseVisualStyleBackColor = true;
            // 
            // testInfoGrid
            // 
            this.testInfoGrid.AllowUserToAddRows = false;
            this.testInfoGrid.AllowUserToDeleteRows = false;
            this.testInfoGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.testInfoGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.testInfoGrid.Location = new System.Drawing.Point(3, 3);
            this.testInfoGrid.Name = "testInfoGrid";
            this.testInfoGrid.Size = new System.Drawing.Size(1250, 658);
            this.testInfoGrid.TabIndex = 0;
            this.testInfoGrid.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.CopyRowInfoToChart);
            this.testInfoGrid.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnPasteKeyDown);
            // 
            // statisticsTab
            // 
            this.statisticsTab.Controls.Add(this.GridResults);
            this.statisticsTab.Controls.Add(this.footerPanel);
            this.statisticsTab.Location = new System.Drawing.Point(4, 22);
            this.statisticsTab.Name = "statisticsTab";
            this.statisticsTab.Padding = new System.Windows.Forms.Padding(3);
            this.statisticsTab.Size = new System.Drawing.Size(1256, 664);
            this.statisticsTab.TabIndex = 4;
            this.statisticsTab.Text = "Capability";
            this.statisticsTab.UseVisualStyleBackColor = true;
            // 
            // footerPanel
            // 
            this.footerPanel.Controls.Add(this.ComboFilterA);
            this.footerPanel.Controls.Add(this.ComboFilterB);
            this.footerPanel.Controls.Add(this.checkOneCheckBox);
            this.footerPanel.Controls.Add(this.checkTwoCheckBox);
            this.footerPanel.Controls.Add(this.checkThreeCheckBox);
            this.footerPanel.Controls.Add(this.checkFourCheckBox);
            this.footerPanel.Controls.Add(this.compareExcludeOutlierCheck);
            this.footerPanel.Controls.Add(this.compareNewLimitsCheck);
            this.footerPanel.Controls.Add(this.compareNewLimitsRuleCombo);
            this.footerPanel.Controls.Add(this.footerButton);
            this.footerPanel.Controls.Add(this.gridApplyButton);
            this.footerPanel.Controls.Add(this.toolApplyButton);
            this.footerPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.footerPanel.Location = new System.Drawing.Point(3, 3);
            this.footerPanel.Name = "footerPanel";
            this.footerPanel.Size = new System.Drawing.Size(1250, 62);
            this.footerPanel.TabIndex = 0;
            // 
            // ComboFilterA
            // 
            this.ComboFilterA.FormattingEnabled = true;
            this.ComboFilterA.Location = new System.Drawing.Point(6, 6);
            this.ComboFilterA.Name = "ComboFilterA";
            this.ComboFilterA.Size = new System.Drawing.Size(130, 21);
            this.ComboFilterA.TabIndex = 0;
            // 
            // ComboFilterB
            // 
            this.ComboFilterB.FormattingEnabled = true;
            this.ComboFilterB.Location = new System.Drawing.Point(142, 6);
            this.ComboFilterB.Name = "ComboFilterB";
            this.ComboFilterB.Size = new System.Drawing.Size(130, 21);
            this.ComboFilterB.TabIndex = 1;
            // 
            // checkOneCheckBox
            // 
            this.checkOneCheckBox.AutoSize = true;
            this.checkOneCheckBox.Location = new System.Drawing.Point(278, 9);
            this.checkOneCheckBox.Name = "checkOneCheckBox";
            this.checkOneCheckBox.Size = new System.Drawing.Size(60, 16);
            this.checkOneCheckBox.TabIndex = 2;
            this.checkOneCheckBox.Text = "FTR";
            this.checkOneCheckBox.UseVisualStyleBackColor = true;
            // 
            // checkTwoCheckBox
            // 
            this.checkTwoCheckBox.AutoSize = true;
            this.checkTwoCheckBox.Location = new System.Drawing.Point(344, 9);
            this.checkTwoCheckBox.Name = "checkTwoCheckBox";
            this.checkTwoCheckBox.Size = new System.Drawing.Size(60, 16);
            this.checkTwoCheckBox.TabIndex = 3;
            this.checkTwoCheckBox.Text = "MPR";
            this.checkTwoCheckBox.UseVisualStyleBackColor = true;
            // 
            // checkThreeCheckBox
            // 
            this.checkThreeCheckBox.AutoSize = true;
            this.checkThreeCheckBox.Location = new System.Drawing.Point(410, 9);
            this.checkThreeCheckBox.Name = "checkThreeCheckBox";
            this.checkThreeCheckBox.Size = new System.Drawing.Size(60, 16);
            this.checkThreeCheckBox.TabIndex = 4;
            this.checkThreeCheckBox.Text = "PTR";
            this.checkThreeCheckBox.UseVisualStyleBackColor = true;
            // 
            // checkFourCheckBox
            // 
            this.checkFourCheckBox.AutoSize = true;
            this.checkFourCheckBox.Location = new System.Drawing.Point(476, 9);
            this.checkFourCheckBox.Name = "checkFourCheckBox";
            this.checkFourCheckBox.Size = new System.Drawing.Size(115, 16);
            this.checkFourCheckBox.TabIndex = 5;
            this.checkFourCheckBox.Text = "CPK of passes";
            this.checkFourCheckBox.UseVisualStyleBackColor = true;
            // 
            // compareExcludeOutlierCheck
            // 
            this.compareExcludeOutlierCheck.AutoSize = true;
            this.compareExcludeOutlierCheck.Location = new System.Drawing.Point(597, 9);
            this.compareExcludeOutlierCheck.Name = "compareExcludeOutlierCheck";
            this.compareExcludeOutlierCheck.Size = new System.Drawing.Size(136, 16);
            this.compareExcludeOutlierCheck.TabIndex = 6;
            this.compareExcludeOutlierCheck.Text = "Exclude outliers";
            this.compareExcludeOutlierCheck.UseVisualStyleBackColor = true;
            // 
            // compareNewLimitsCheck
            // 
            this.compareNewLimitsCheck.AutoSize = true;
            this.compareNewLimitsCheck.Location = new System.Drawing.Point(6, 37);
            this.compareNewLimitsCheck.Name = "compareNewLimitsCheck";
            this.compareNewLimitsCheck.Size = new System.Drawing.Size(94, 16);
            this.compareNewLimitsCheck.TabIndex = 7;
            this.compareNewLimitsCheck.Text = "New limits";
            this.compareNewLimitsCheck.UseVisualStyleBackColor = true;
            // 
            // compareNewLimitsRuleCombo
            // 
            this.compareNewLimitsRuleCombo.FormattingEnabled = true;
            this.compareNewLimitsRuleCombo.Items.AddRange(new object[] {
            "Left Shift 3 Sigma Right Shift 3 Sigma",
            "Left Shift 4 Sigma Right Shift 4 Signa",
            "Left Shift 6 Sigma Right Shift 6 Sigma"});
            this.compareNewLimitsRuleCombo.Location = new System.Drawing.Point(106, 34);
            this.compareNewLimitsRuleCombo.Name = "compareNewLimitsRuleCombo";
            this.compareNewLimitsRuleCombo.Size = new System.Drawing.Size(260, 21);
            this.compareNewLimitsRuleCombo.TabIndex = 8;
            this.compareNewLimitsRuleCombo.Text = "Left Shift 3 Sigma Right Shift 3 Sigma";
            // 
            // footerButton
            // 
            this.footerButton.Location = new System.Drawing.Point(372, 34);
            this.footerButton.Name = "footerButton";
            this.footerButton.Size = new System.Drawing.Size(65, 23);
            this.footerButton.TabIndex = 9;
            this.footerButton.Text = "Compare";
            this.footerButton.UseVisualStyleBackColor = true;
            this.footerButton.Click += new System.EventHandler(this.StartCompareRun);
            // 
            // gridApplyButton
            // 
            this.gridApplyButton.Location = new System.Drawing.Point(443, 34);
            this.gridApplyButton.Name = "gridApplyButton";
            this.gridApplyButton.Size = new System.Drawing.Size(79, 23);
            this.gridApplyButton.TabIndex = 10;
            this.gridApplyButton.Text = "Array map";
            this.gridApplyButton.UseVisualStyleBackColor = true;
            this.gridApplyButton.Click += new System.EventHandler(this.ExportWaferGroupWorkbook);
            // 
            // toolApplyButton
            // 
            this.toolApplyButton.Location = new System.Drawing.Point(528, 34);
            this.toolApplyButton.Name = "toolApplyButton";
            this.toolApplyButton.Size = new System.Drawing.Size(72, 23);
            this.toolApplyButton.TabIndex = 11;
            this.toolApplyButton.Text = "Setup...";
            this.toolApplyButton.UseVisualStyleBackColor = true;
            this.toolApplyButton.Click += new System.EventHandler(this.OnSetupClick);
            // 
            // GridResults
            // 
            this.GridResults.AllowUserToAddRows = false;
            this.GridResults.AllowUserToDeleteRows = false;
            this.GridResults.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.GridResults.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GridResults.Location = new System.Drawing.Point(3, 65);
            this.GridResults.Name = "GridResults";
            this.GridResults.ReadOnly = true;
            this.GridResults.Size = new System.Drawing.Size(1250, 596);
            this.GridResults.TabIndex = 1;
            this.GridResults.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnTestInfoCellClick);
            this.GridResults.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.ShowMultiTestMenu);
            // 
            // reportTab
            // 
            this.reportTab.Controls.Add(this.TabMain);
            this.reportTab.Location = new System.Drawing.Point(4, 22);
            this.reportTab.Name = "reportTab";
            this.reportTab.Padding = new System.Windows.Forms.Padding(3);
            this.reportTab.Size = new System.Drawing.Size(1256, 664);
            this.reportTab.TabIndex = 5;
            this.reportTab.Text = "Pareto";
            this.reportTab.UseVisualStyleBackColor = true;
            // 
            // TabMain
            // 
            this.TabMain.Controls.Add(this.lineChartTab);
            this.TabMain.Controls.Add(this.barChartTab);
            this.TabMain.Controls.Add(this.pieChartTab);
            this.TabMain.Controls.Add(this.webTab);
            this.TabMain.Controls.Add(this.logTab);
            this.TabMain.Controls.Add(this.historyTab);
            this.TabMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TabMain.Location = new System.Drawing.Point(3, 3);
            this.TabMain.Name = "TabMain";
            this.TabMain.SelectedIndex = 0;
            this.TabMain.Size = new System.Drawing.Size(1250, 658);
            this.TabMain.TabIndex = 0;
            this.TabMain.Resize += new System.EventHandler(this.ResizeReportBrowser);
            // 
            // lineChartTab
            // 
            this.lineChartTab.Controls.Add(this.groupFlowPanel);
            this.lineChartTab.Controls.Add(this.topPanel);
            this.lineChartTab.Location = new System.Drawing.Point(4, 22);
            this.lineChartTab.Name = "lineChartTab";
            this.lineChartTab.Padding = new System.Windows.Forms.Padding(3);
            this.lineChartTab.Size = new System.Drawing.Size(1242, 630);
            this.lineChartTab.TabIndex = 0;
            this.lineChartTab.Text = "Bin Pareto";
            this.lineChartTab.UseVisualStyleBackColor = true;
            // 
            // topPanel
            // 
            this.topPanel.Controls.Add(this.groupComboBox);
            this.topPanel.Controls.Add(this.minValueTextBox);
            this.topPanel.Controls.Add(this.maxValueTextBox);
            this.topPanel.Controls.Add(this.stepTextBox);
            this.topPanel.Controls.Add(this.BinParetoButton);
            this.topPanel.Controls.Add(this.groupAddButton);
            this.topPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.topPanel.Location = new System.Drawing.Point(3, 3);
            this.topPanel.Name = "topPanel";
            this.topPanel.Size = new System.Drawing.Size(1236, 34);
            this.topPanel.TabIndex = 0;
            // 
            // groupComboBox
            // 
            this.groupComboBox.FormattingEnabled = true;
            this.groupComboBox.Location = new System.Drawing.Point(6, 6);
            this.groupComboBox.Name = "groupComboBox";
            this.groupComboBox.Size = new System.Drawing.Size(130, 21);
            this.groupComboBox.TabIndex = 0;
            // 
            // minValueTextBox
            // 
            this.minValueTextBox.Location = new System.Drawing.Point(142, 6);
            this.minValueTextBox.Name = "minValueTextBox";
            this.minValueTextBox.Size = new System.Drawing.Size(50, 21);
            this.minValueTextBox.TabIndex = 1;
            this.minValueTextBox.Text = "10";
            // 
            // maxValueTextBox
            // 
            this.maxValueTextBox.Location = new System.Drawing.Point(198, 6);
            this.maxValueTextBox.Name = "maxValueTextBox";
            this.maxValueTextBox.Size = new System.Drawing.Size(50, 21);
            this.maxValueTextBox.TabIndex = 2;
            this.maxValueTextBox.Text = "600";
            // 
            // stepTextBox
            // 
            this.stepTextBox.Location = new System.Drawing.Point(254, 6);
            this.stepTextBox.Name = "stepTextBox";
            this.stepTextBox.Size = new System.Drawing.Size(50, 21);
            this.stepTextBox.TabIndex = 3;
            this.stepTextBox.Text = "400";
            // 
            // BinParetoButton
            // 
            this.BinParetoButton.BackgroundImage = global::Ixranix.Properties.Resources.colorPlate32;
            this.BinParetoButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.BinParetoButton.Location = new System.Drawing.Point(310, 6);
            this.BinParetoButton.Name = "BinParetoButton";
            this.BinParetoButton.Size = new System.Drawing.Size(60, 23);
            this.BinParetoButton.TabIndex = 4;
            this.BinParetoButton.Text = "Color...";
            this.BinParetoButton.UseVisualStyleBackColor = true;
            this.BinParetoButton.Click += new System.EventHandler(this.ChooseButtonColor);
            // 
            // groupAddButton
            // 
            this.groupAddButton.Location = new System.Drawing.Point(376, 6);
            this.groupAddButton.Name = "groupAddButton";
            this.groupAddButton.Size = new System.Drawing.Size(60, 23);
            this.groupAddButton.TabIndex = 5;
            this.groupAddButton.Text = "Draw";
            this.groupAddButton.UseVisualStyleBackColor = true;
            this.groupAddButton.Click += new System.EventHandler(this.BuildBinsParetoCharts);
            // 
            // groupFlowPanel
            // 
            this.groupFlowPanel.AutoScroll = true;
            this.groupFlowPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupFlowPanel.Location = new System.Drawing.Point(3, 37);
            this.groupFlowPanel.Name = "groupFlowPanel";
            this.groupFlowPanel.Size = new System.Drawing.Size(1236, 590);
            this.groupFlowPanel.TabIndex = 1;
            // 
            // barChartTab
            // 
            this.barChartTab.Controls.Add(this.filterFlowPanel);
            this.barChartTab.Controls.Add(this.filterPanel);
            this.barChartTab.Location = new System.Drawing.Point(4, 22);
            this.barChartTab.Name = "barChartTab";
            this.barChartTab.Padding = new System.Windows.Forms.Padding(3);
            this.barChartTab.Size = new System.Drawing.Size(1242, 630);
            this.barChartTab.TabIndex = 1;
            this.barChartTab.Text = "Bin Pareto 2";
            this.barChartTab.UseVisualStyleBackColor = true;
            // 
            // filterPanel
            // 
            this.filterPanel.Controls.Add(this.filterColumnComboBox);
            this.filterPanel.Controls.Add(this.filterPatternTextBox);
            this.filterPanel.Controls.Add(this.filterNameTextBox);
            this.filterPanel.Controls.Add(this.filterValueTextBox);
            this.filterPanel.Controls.Add(this.filterAddButton);
            this.filterPanel.Controls.Add(this.filterRemoveButton);
            this.filterPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.filterPanel.Location = new System.Drawing.Point(3, 3);
            this.filterPanel.Name = "filterPanel";
            this.filterPanel.Size = new System.Drawing.Size(1236, 34);
            this.filterPanel.TabIndex = 0;
            // 
            // filterColumnComboBox
            // 
            this.filterColumnComboBox.FormattingEnabled = true;
            this.filterColumnComboBox.Location = new System.Drawing.Point(6, 6);
            this.filterColumnComboBox.Name = "filterColumnComboBox";
            this.filterColumnComboBox.Size = new System.Drawing.Size(130, 21);
            this.filterColumnComboBox.TabIndex = 0;
            // 
            // filterPatternTextBox
            // 
            this.filterPatternTextBox.Location = new System.Drawing.Point(142, 6);
            this.filterPatternTextBox.Name = "filterPatternTextBox";
            this.filterPatternTextBox.Size = new System.Drawing.Size(50, 21);
            this.filterPatternTextBox.TabIndex = 1;
            this.filterPatternTextBox.Text = "10";
            // 
            // filterNameTextBox
            // 
            this.filterNameTextBox.Location = new System.Drawing.Point(198, 6);
            this.filterNameTextBox.Name = "filterNameTextBox";
            this.filterNameTextBox.Size = new System.Drawing.Size(50, 21);
            this.filterNameTextBox.TabIndex = 2;
            this.filterNameTextBox.Text = "600";
            // 
            // filterValueTextBox
            // 
            this.filterValueTextBox.Location = new System.Drawing.Point(254, 6);
            this.filterValueTextBox.Name = "filterValueTextBox";
            this.filterValueTextBox.Size = new System.Drawing.Size(50, 21);
            this.filterValueTextBox.TabIndex = 3;
            this.filterValueTextBox.Text = "400";
            // 
            // filterAddButton
            // 
            this.filterAddButton.BackgroundImage = global::Ixranix.Properties.Resources.colorPlate32;
            this.filterAddButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.filterAddButton.Location = new System.Drawing.Point(310, 6);
            this.filterAddButton.Name = "filterAddButton";
            this.filterAddButton.Size = new System.Drawing.Size(60, 23);
            this.filterAddButton.TabIndex = 4;
            this.filterAddButton.Text = "Color...";
            this.filterAddButton.UseVisualStyleBackColor = true;
            this.filterAddButton.Click += new System.EventHandler(this.ChooseSecondButtonColor);
            // 
            // filterRemoveButton
            // 
            this.filterRemoveButton.Location = new System.Drawing.Point(376, 6);
            this.filterRemoveButton.Name = "filterRemoveButton";
            this.filterRemoveButton.Size = new System.Drawing.Size(60, 23);
            this.filterRemoveButton.TabIndex = 5;
            this.filterRemoveButton.Text = "Draw";
            this.filterRemoveButton.UseVisualStyleBackColor = true;
            this.filterRemoveButton.Click += new System.EventHandler(this.BuildBinsParetoChartsAlt);
            // 
            // filterFlowPanel
            // 
            this.filterFlowPanel.AutoScroll = true;
            this.filterFlowPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.filterFlowPanel.Location = new System.Drawing.Point(3, 37);
            this.filterFlowPanel.Name = "filterFlowPanel";
            this.filterFlowPanel.Size = new System.Drawing.Size(1236, 590);
            this.filterFlowPanel.TabIndex = 1;
            // 
            // pieChartTab
            // 
            this.pieChartTab.Controls.Add(this.sortFlowPanel);
            this.pieChartTab.Controls.Add(this.sortPanel);
            this.pieChartTab.Location = new System.Drawing.Point(4, 22);
            this.pieChartTab.Name = "pieChartTab";
            this.pieChartTab.Padding = new System.Windows.Forms.Padding(3);
            this.pieChartTab.Size = new System.Drawing.Size(1242, 630);
            this.pieChartTab.TabIndex = 2;
            this.pieChartTab.Text = "Test Pareto";
            this.pieChartTab.UseVisualStyleBackColor = true;
            // 
            // sortPanel
            // 
            this.sortPanel.Controls.Add(this.sortColumnComboBox);
            this.sortPanel.Controls.Add(this.sortOrderTextBox);
            this.sortPanel.Controls.Add(this.btTlWidth);
            this.sortPanel.Controls.Add(this.sortNameTextBox);
            this.sortPanel.Controls.Add(this.TestParetoButton);
            this.sortPanel.Controls.Add(this.sortRemoveButton);
            this.sortPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.sortPanel.Location = new System.Drawing.Point(3, 3);
            this.sortPanel.Name = "sortPanel";
            this.sortPanel.Size = new System.Drawing.Size(1236, 34);
            this.sortPanel.TabIndex = 0;
            // 
            // sortColumnComboBox
            // 
            this.sortColumnComboBox.FormattingEnabled = true;
            this.sortColumnComboBox.Location = new System.Drawing.Point(6, 6);
            this.sortColumnComboBox.Name = "sortColumnComboBox";
            this.sortColumnComboBox.Size = new System.Drawing.Size(130, 21);
            this.sortColumnComboBox.TabIndex = 0;
            // 
            // sortOrderTextBox
            // 
            this.sortOrderTextBox.Location = new System.Drawing.Point(142, 6);
            this.sortOrderTextBox.Name = "sortOrderTextBox";
            this.sortOrderTextBox.Size = new System.Drawing.Size(50, 21);
            this.sortOrderTextBox.TabIndex = 1;
            this.sortOrderTextBox.Text = "10";
            // 
            // btTlWidth
            // 
            this.btTlWidth.Location = new System.Drawing.Point(198, 6);
            this.btTlWidth.Name = "btTlWidth";
            this.btTlWidth.Size = new System.Drawing.Size(50, 21);
            this.btTlWidth.TabIndex = 2;
            this.btTlWidth.Text = "600";
            // 
            // sortNameTextBox
            // 
            this.sortNameTextBox.Location = new System.Drawing.Point(254, 6);
            this.sortNameTextBox.Name = "sortNameTextBox";
            this.sortNameTextBox.Size = new System.Drawing.Size(50, 21);
            this.sortNameTextBox.TabIndex = 3;
            this.sortNameTextBox.Text = "400";
            // 
            // TestParetoButton
            // 
            this.TestParetoButton.BackgroundImage = global::Ixranix.Properties.Resources.colorPlate32;
            this.TestParetoButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.TestParetoButton.Location = new System.Drawing.Point(310, 6);
            this.TestParetoButton.Name = "TestParetoButton";
            this.TestParetoButton.Size = new System.Drawing.Size(60, 23);
            this.TestParetoButton.TabIndex = 4;
            this.TestParetoButton.Text = "Color...";
            this.TestParetoButton.UseVisualStyleBackColor = true;
            this.TestParetoButton.Click += new System.EventHandler(this.ChooseThirdButtonColor);
            // 
            // sortRemoveButton
            // 
            this.sortRemoveButton.Location = new System.Drawing.Point(376, 6);
            this.sortRemoveButton.Name = "sortRemoveButton";
            this.sortRemoveButton.Size = new System.Drawing.Size(60, 23);
            this.sortRemoveButton.TabIndex = 5;
            this.sortRemoveButton.Text = "Draw";
            this.sortRemoveButton.UseVisualStyleBackColor = true;
            this.sortRemoveButton.Click += new System.EventHandler(this.BuildTestsParetoCharts);
            // 
            // sortFlowPanel
            // 
            this.sortFlowPanel.AutoScroll = true;
            this.sortFlowPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sortFlowPanel.Location = new System.Drawing.Point(3, 37);
            this.sortFlowPanel.Name = "sortFlowPanel";
            this.sortFlowPanel.Size = new System.Drawing.Size(1236, 590);
            this.sortFlowPanel.TabIndex = 1;
            // 
            // webTab
            // 
            this.webTab.Controls.Add(this.HelpBrowser);
            this.webTab.Controls.Add(this.webPanel);
            this.webTab.Location = new System.Drawing.Point(4, 22);
            this.webTab.Name = "webTab";
            this.webTab.Padding = new System.Windows.Forms.Padding(3);
            this.webTab.Size = new System.Drawing.Size(1242, 630);
            this.webTab.TabIndex = 3;
            this.webTab.Text = "Pareto report";
            this.webTab.UseVisualStyleBackColor = true;
            // 
            // webPanel
            // 
            this.webPanel.Controls.Add(this.paretoComboBox);
            this.webPanel.Controls.Add(this.webOpenButton);
            this.webPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.webPanel.Location = new System.Drawing.Point(3, 3);
            this.webPanel.Name = "webPanel";
            this.webPanel.Size = new System.Drawing.Size(1236, 34);
            this.webPanel.TabIndex = 0;
            // 
            // paretoComboBox
            // 
            this.paretoComboBox.FormattingEnabled = true;
            this.paretoComboBox.Location = new System.Drawing.Point(6, 6);
            this.paretoComboBox.Name = "paretoComboBox";
            this.paretoComboBox.Size = new System.Drawing.Size(160, 21);
            this.paretoComboBox.TabIndex = 0;
            // 
            // webOpenButton
            // 
            this.webOpenButton.Location = new System.Drawing.Point(172, 6);
            this.webOpenButton.Name = "webOpenButton";
            this.webOpenButton.Size = new System.Drawing.Size(60, 23);
            this.webOpenButton.TabIndex = 1;
            this.webOpenButton.Text = "Show";
            this.webOpenButton.UseVisualStyleBackColor = true;
            this.webOpenButton.Click += new System.EventHandler(this.ShowBinParetoReport);
            // 
            // HelpBrowser
            // 
            this.HelpBrowser.Location = new System.Drawing.Point(3, 37);
            this.HelpBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.HelpBrowser.Name = "HelpBrowser";
            this.HelpBrowser.Size = new System.Drawing.Size(1236, 590);
            this.HelpBrowser.TabIndex = 1;
            // 
            // logTab
            // 
            this.logTab.Controls.Add(this.historyFlowPanel);
            this.logTab.Controls.Add(this.logPanel);
            this.logTab.Location = new System.Drawing.Point(4, 22);
            this.logTab.Name = "logTab";
            this.logTab.Padding = new System.Windows.Forms.Padding(3);
            this.logTab.Size = new System.Drawing.Size(1242, 630);
            this.logTab.TabIndex = 4;
            this.logTab.Text = "Yield trend";
            this.logTab.UseVisualStyleBackColor = true;
            // 
            // logPanel
            // 
            this.logPanel.Controls.Add(this.logFilterTextBox);
            this.logPanel.Controls.Add(this.logTextBox);
            this.logPanel.Controls.Add(this.logRefreshButton);
            this.logPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.logPanel.Location = new System.Drawing.Point(3, 3);
            this.logPanel.Name = "logPanel";
            this.logPanel.Size = new System.Drawing.Size(1236, 34);
            this.logPanel.TabIndex = 0;
            // 
            // logFilterTextBox
            // 
            this.logFilterTextBox.Location = new System.Drawing.Point(6, 6);
            this.logFilterTextBox.Name = "logFilterTextBox";
            this.logFilterTextBox.Size = new System.Drawing.Size(50, 21);
            this.logFilterTextBox.TabIndex = 0;
            this.logFilterTextBox.Text = "600";
            // 
            // logTextBox
            // 
            this.logTextBox.Location = new System.Drawing.Point(62, 6);
            this.logTextBox.Name = "logTextBox";
            this.logTextBox.Size = new System.Drawing.Size(50, 21);
            this.logTextBox.TabIndex = 1;
            this.logTextBox.Text = "400";
            // 
            // logRefreshButton
            // 
            this.logRefreshButton.Location = new System.Drawing.Point(118, 6);
            this.logRefreshButton.Name = "logRefreshButton";
            this.logRefreshButton.Size = new System.Drawing.Size(60, 23);
            this.logRefreshButton.TabIndex = 2;
            this.logRefreshButton.Text = "Draw";
            this.logRefreshButton.UseVisualStyleBackColor = true;
            this.logRefreshButton.Click += new System.EventHandler(this.OnYieldTrendRefreshClick);
            // 
            // historyFlowPanel
            // 
            this.historyFlowPanel.AutoScroll = true;
            this.historyFlowPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.historyFlowPanel.Location = new System.Drawing.Point(3, 37);
            this.historyFlowPanel.Name = "historyFlowPanel";
            this.historyFlowPanel.Size = new System.Drawing.Size(1236, 590);
            this.historyFlowPanel.TabIndex = 1;
            // 
            // historyTab
            // 
            this.historyTab.Controls.Add(this.binOccurrencePanel);
            this.historyTab.Controls.Add(this.historyPanel);
            this.historyTab.Location = new System.Drawing.Point(4, 22);
            this.historyTab.Name = "historyTab";
            this.historyTab.Padding = new System.Windows.Forms.Padding(3);
            this.historyTab.Size = new System.Drawing.Size(1242, 630);
            this.historyTab.TabIndex = 5;
            this.historyTab.Text = "Bin occurrence";
            this.historyTab.UseVisualStyleBackColor = true;
            // 
            // historyPanel
            // 
            this.historyPanel.Controls.Add(this.binModeCombo);
            this.historyPanel.Controls.Add(this.binSizeCombo);
            this.historyPanel.Controls.Add(this.binWidthTextBox);
            this.historyPanel.Controls.Add(this.binHeightTextBox);
            this.historyPanel.Controls.Add(this.historyShowAllCheckBox);
            this.historyPanel.Controls.Add(this.historyExportButton);
            this.historyPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.historyPanel.Location = new System.Drawing.Point(3, 3);
            this.historyPanel.Name = "historyPanel";
            this.historyPanel.Size = new System.Drawing.Size(1236, 34);
            this.historyPanel.TabIndex = 0;
            // 
            // binModeCombo
            // 
            this.binModeCombo.FormattingEnabled = true;
            this.binModeCombo.Items.AddRange(new object[] {
            "Pass",
            "Fail"});
            this.binModeCombo.Location = new System.Drawing.Point(6, 6);
            this.binModeCombo.Name = "binModeCombo";
            this.binModeCombo.Size = new System.Drawing.Size(80, 21);
            this.binModeCombo.TabIndex = 0;
            this.binModeCombo.Text = "Pass";
            this.binModeCombo.SelectedIndexChanged += new System.EventHandler(this.LoadDataColumns);
            // 
            // binSizeCombo
            // 
            this.binSizeCombo.FormattingEnabled = true;
            this.binSizeCombo.Location = new System.Drawing.Point(92, 6);
            this.binSizeCombo.Name = "binSizeCombo";
            this.binSizeCombo.Size = new System.Drawing.Size(80, 21);
            this.binSizeCombo.TabIndex = 1;
            // 
            // binWidthTextBox
            // 
            this.binWidthTextBox.Location = new System.Drawing.Point(178, 6);
            this.binWidthTextBox.Name = "binWidthTextBox";
            this.binWidthTextBox.Size = new System.Drawing.Size(50, 21);
            this.binWidthTextBox.TabIndex = 2;
            this.binWidthTextBox.Text = "600";
            // 
            // binHeightTextBox
            // 
            this.binHeightTextBox.Location = new System.Drawing.Point(234, 6);
            this.binHeightTextBox.Name = "binHeightTextBox";
            this.binHeightTextBox.Size = new System.Drawing.Size(50, 21);
            this.binHeightTextBox.TabIndex = 3;
            this.binHeightTextBox.Text = "400";
            // 
            // historyShowAllCheckBox
            // 
            this.historyShowAllCheckBox.AutoSize = true;
            this.historyShowAllCheckBox.Location = new System.Drawing.Point(290, 9);
            this.historyShowAllCheckBox.Name = "historyShowAllCheckBox";
            this.historyShowAllCheckBox.Size = new System.Drawing.Size(80, 16);
            this.historyShowAllCheckBox.TabIndex = 4;
            this.historyShowAllCheckBox.Text = "Show all";
            this.historyShowAllCheckBox.UseVisualStyleBackColor = true;
            // 
            // historyExportButton
            // 
            this.historyExportButton.Location = new System.Drawing.Point(376, 6);
            this.historyExportButton.Name = "historyExportButton";
            this.historyExportButton.Size = new System.Drawing.Size(60, 23);
            this.historyExportButton.TabIndex = 5;
            this.historyExportButton.Text = "Draw";
            this.historyExportButton.UseVisualStyleBackColor = true;
            this.historyExportButton.Click += new System.EventHandler(this.BuildBinOccurrenceCharts);
            // 
            // binOccurrencePanel
            // 
            this.binOccurrencePanel.AutoScroll = true;
            this.binOccurrencePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.binOccurrencePanel.Location = new System.Drawing.Point(3, 37);
            this.binOccurrencePanel.Name = "binOccurrencePanel";
            this.binOccurrencePanel.Size = new System.Drawing.Size(1236, 590);
            this.binOccurrencePanel.TabIndex = 1;
            // 
            // chartTab
            // 
            this.chartTab.Controls.Add(this.chartFlowPanel);
            this.chartTab.Controls.Add(this.groupByPanel);
            this.chartTab.Location = new System.Drawing.Point(4, 22);
            this.chartTab.Name = "chartTab";
            this.chartTab.Padding = new System.Windows.Forms.Padding(3);
            this.chartTab.Size = new System.Drawing.Size(1256, 664);
            this.chartTab.TabIndex = 6;
            this.chartTab.Text = "Histogram";
            this.chartTab.UseVisualStyleBackColor = true;
            // 
            // groupByPanel
            // 
            this.groupByPanel.Controls.Add(this.groupByColumnComboBox);
            this.groupByPanel.Controls.Add(this.groupByValueTextBox);
            this.groupByPanel.Controls.Add(this.groupByNameTextBox);
            this.groupByPanel.Controls.Add(this.binCountBox);
            this.groupByPanel.Controls.Add(this.chartTypeBox);
            this.groupByPanel.Controls.Add(this.includeEmptyCheck);
            this.groupByPanel.Controls.Add(this.combinedModeCheck);
            this.groupByPanel.Controls.Add(this.HistogramButton);
            this.groupByPanel.Controls.Add(this.groupByAddButton);
            this.groupByPanel.Controls.Add(this.groupByApplyButton);
            this.groupByPanel.Controls.Add(this.chartRefreshButton);
            this.groupByPanel.Controls.Add(this.chartClearButton);
            this.groupByPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupByPanel.Location = new System.Drawing.Point(3, 3);
            this.groupByPanel.Name = "groupByPanel";
            this.groupByPanel.Size = new System.Drawing.Size(1250, 34);
            this.groupByPanel.TabIndex = 0;
            // 
            // groupByColumnComboBox
            // 
            this.groupByColumnComboBox.FormattingEnabled = true;
            this.groupByColumnComboBox.Location = new System.Drawing.Point(6, 6);
            this.groupByColumnComboBox.Name = "groupByColumnComboBox";
            this.groupByColumnComboBox.Size = new System.Drawing.Size(130, 21);
            this.groupByColumnComboBox.TabIndex = 0;
            // 
            // groupByValueTextBox
            // 
            this.groupByValueTextBox.Location = new System.Drawing.Point(142, 6);
            this.groupByValueTextBox.Name = "groupByValueTextBox";
            this.groupByValueTextBox.Size = new System.Drawing.Size(50, 21);
            this.groupByValueTextBox.TabIndex = 1;
            this.groupByValueTextBox.Text = "400";
            // 
            // groupByNameTextBox
            // 
            this.groupByNameTextBox.Location = new System.Drawing.Point(198, 6);
            this.groupByNameTextBox.Name = "groupByNameTextBox";
            this.groupByNameTextBox.Size = new System.Drawing.Size(50, 21);
            this.groupByNameTextBox.TabIndex = 2;
            this.groupByNameTextBox.Text = "300";
            // 
            // binCountBox
            // 
            this.binCountBox.Location = new System.Drawing.Point(254, 6);
            this.binCountBox.Name = "binCountBox";
            this.binCountBox.Size = new System.Drawing.Size(40, 21);
            this.binCountBox.TabIndex = 3;
            this.binCountBox.Text = "20";
            // 
            // chartTypeBox
            // 
            this.chartTypeBox.FormattingEnabled = true;
            this.chartTypeBox.Items.AddRange(new object[] {
            "Auto",
            "MinToMax",
            "Spec1",
            "Spec2",
            "Spec4",
            "Spec6",
            "Spec10",
            "Sigma8",
            "Sigma12"});
            this.chartTypeBox.Location = new System.Drawing.Point(300, 6);
            this.chartTypeBox.Name = "chartTypeBox";
            this.chartTypeBox.Size = new System.Drawing.Size(90, 21);
            this.chartTypeBox.TabIndex = 4;
            this.chartTypeBox.Text = "Auto";
            this.chartTypeBox.SelectedIndexChanged += new System.EventHandler(this.SyncChartType);
            // 
            // includeEmptyCheck
            // 
            this.includeEmptyCheck.AutoSize = true;
            this.includeEmptyCheck.Location = new System.Drawing.Point(396, 9);
            this.includeEmptyCheck.Name = "includeEmptyCheck";
            this.includeEmptyCheck.Size = new System.Drawing.Size(101, 16);
            this.includeEmptyCheck.TabIndex = 5;
            this.includeEmptyCheck.Text = "Show limits";
            this.includeEmptyCheck.UseVisualStyleBackColor = true;
            // 
            // combinedModeCheck
            // 
            this.combinedModeCheck.AutoSize = true;
            this.combinedModeCheck.Location = new System.Drawing.Point(503, 9);
            this.combinedModeCheck.Name = "combinedModeCheck";
            this.combinedModeCheck.Size = new System.Drawing.Size(80, 16);
            this.combinedModeCheck.TabIndex = 6;
            this.combinedModeCheck.Text = "Combined";
            this.combinedModeCheck.UseVisualStyleBackColor = true;
            // 
            // HistogramButton
            // 
            this.HistogramButton.BackgroundImage = global::Ixranix.Properties.Resources.colorPlate32;
            this.HistogramButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.HistogramButton.Location = new System.Drawing.Point(589, 6);
            this.HistogramButton.Name = "HistogramButton";
            this.HistogramButton.Size = new System.Drawing.Size(60, 23);
            this.HistogramButton.TabIndex = 7;
            this.HistogramButton.Text = "Color...";
            this.HistogramButton.UseVisualStyleBackColor = true;
            this.HistogramButton.Click += new System.EventHandler(this.ChooseDefaultColor);
            // 
            // groupByAddButton
            // 
            this.groupByAddButton.Location = new System.Drawing.Point(655, 6);
            this.groupByAddButton.Name = "groupByAddButton";
            this.groupByAddButton.Size = new System.Drawing.Size(121, 23);
            this.groupByAddButton.TabIndex = 8;
            this.groupByAddButton.Text = "Select tests...";
            this.groupByAddButton.UseVisualStyleBackColor = true;
            this.groupByAddButton.Click += new System.EventHandler(this.ApplyFiltersAndRefresh);
            // 
            // groupByApplyButton
            // 
            this.groupByApplyButton.Location = new System.Drawing.Point(782, 6);
            this.groupByApplyButton.Name = "groupByApplyButton";
            this.groupByApplyButton.Size = new System.Drawing.Size(60, 23);
            this.groupByApplyButton.TabIndex = 9;
            this.groupByApplyButton.Text = "Draw";
            this.groupByApplyButton.UseVisualStyleBackColor = true;
            this.groupByApplyButton.Click += new System.EventHandler(this.StartReportGeneration);
            // 
            // chartRefreshButton
            // 
            this.chartRefreshButton.Location = new System.Drawing.Point(848, 6);
            this.chartRefreshButton.Name = "chartRefreshButton";
            this.chartRefreshButton.Size = new System.Drawing.Size(107, 23);
            this.chartRefreshButton.TabIndex = 10;
            this.chartRefreshButton.Text = "Draw and wait";
            this.chartRefreshButton.UseVisualStyleBackColor = true;
            this.chartRefreshButton.Click += new System.EventHandler(this.ReloadDataOnClick);
            // 
            // chartClearButton
            // 
            this.chartClearButton.Location = new System.Drawing.Point(961, 6);
            this.chartClearButton.Name = "chartClearButton";
            this.chartClearButton.Size = new System.Drawing.Size(86, 23);
            this.chartClearButton.TabIndex = 11;
            this.chartClearButton.Text = "Select all";
            this.chartClearButton.UseVisualStyleBackColor = true;
            this.chartClearButton.Click += new System.EventHandler(this.ToggleChartPanelBorders);
            // 
            // chartFlowPanel
            // 
            this.chartFlowPanel.AutoScroll = true;
            this.chartFlowPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chartFlowPanel.Location = new System.Drawing.Point(3, 37);
            this.chartFlowPanel.Name = "chartFlowPanel";
            this.chartFlowPanel.Size = new System.Drawing.Size(1250, 624);
            this.chartFlowPanel.TabIndex = 1;
            this.chartFlowPanel.MouseClick += new System.Windows.Forms.MouseEventHandler(this.FocusHistogramPanel);
            this.chartFlowPanel.Scroll += new System.Windows.Forms.ScrollEventHandler(this.FocusHistogramPanelOnScroll);
            // 
            // filterTab
            // 
            this.filterTab.Controls.Add(this.limitFlowPanel);
            this.filterTab.Controls.Add(this.limitPanel);
            this.filterTab.Location = new System.Drawing.Point(4, 22);
            this.filterTab.Name = "filterTab";
            this.filterTab.Padding = new System.Windows.Forms.Padding(3);
            this.filterTab.Size = new System.Drawing.Size(1256, 664);
            this.filterTab.TabIndex = 7;
            this.filterTab.Text = "Run chart";
            this.filterTab.UseVisualStyleBackColor = true;
            // 
            // limitPanel
            // 
            this.limitPanel.Controls.Add(this.limitColumnComboBox);
            this.limitPanel.Controls.Add(this.limitValueTextBox);
            this.limitPanel.Controls.Add(this.heightBox);
            this.limitPanel.Controls.Add(this.RunChartTypeComboBox);
            this.limitPanel.Controls.Add(this.ShowLimitsCheckBox);
            this.limitPanel.Controls.Add(this.CombineChartsCheckBox);
            this.limitPanel.Controls.Add(this.RunChartButton);
            this.limitPanel.Controls.Add(this.limitAddButton);
            this.limitPanel.Controls.Add(this.limitApplyButton);
            this.limitPanel.Controls.Add(this.chartCloseButton);
            this.limitPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.limitPanel.Location = new System.Drawing.Point(3, 3);
            this.limitPanel.Name = "limitPanel";
            this.limitPanel.Size = new System.Drawing.Size(1250, 34);
            this.limitPanel.TabIndex = 0;
            // 
            // limitColumnComboBox
            // 
            this.limitColumnComboBox.FormattingEnabled = true;
            this.limitColumnComboBox.Location = new System.Drawing.Point(6, 6);
            this.limitColumnComboBox.Name = "limitColumnComboBox";
            this.limitColumnComboBox.Size = new System.Drawing.Size(130, 21);
            this.limitColumnComboBox.TabIndex = 0;
            // 
            // limitValueTextBox
            // 
            this.limitValueTextBox.Location = new System.Drawing.Point(142, 6);
            this.limitValueTextBox.Name = "limitValueTextBox";
            this.limitValueTextBox.Size = new System.Drawing.Size(50, 21);
            this.limitValueTextBox.TabIndex = 1;
            this.limitValueTextBox.Text = "400";
            // 
            // heightBox
            // 
            this.heightBox.Location = new System.Drawing.Point(198, 6);
            this.heightBox.Name = "heightBox";
            this.heightBox.Size = new System.Drawing.Size(50, 21);
            this.heightBox.TabIndex = 2;
            this.heightBox.Text = "300";
            // 
            // RunChartTypeComboBox
            // 
            this.RunChartTypeComboBox.FormattingEnabled = true;
            this.RunChartTypeComboBox.Items.AddRange(new object[] {
            "Y/Div=6",
            "Y/Div=8",
            "Y/Div=10",
            "Y/Div=12",
            "Y/Div=14"});
            this.RunChartTypeComboBox.Location = new System.Drawing.Point(254, 6);
            this.RunChartTypeComboBox.Name = "RunChartTypeComboBox";
            this.RunChartTypeComboBox.Size = new System.Drawing.Size(80, 21);
            this.RunChartTypeComboBox.TabIndex = 3;
            // 
            // ShowLimitsCheckBox
            // 
            this.ShowLimitsCheckBox.AutoSize = true;
            this.ShowLimitsCheckBox.Location = new System.Drawing.Point(340, 9);
            this.ShowLimitsCheckBox.Name = "ShowLimitsCheckBox";
            this.ShowLimitsCheckBox.Size = new System.Drawing.Size(101, 16);
            this.ShowLimitsCheckBox.TabIndex = 4;
            this.ShowLimitsCheckBox.Text = "Show limits";
            this.ShowLimitsCheckBox.UseVisualStyleBackColor = true;
            // 
            // CombineChartsCheckBox
            // 
            this.CombineChartsCheckBox.AutoSize = true;
            this.CombineChartsCheckBox.Location = new System.Drawing.Point(447, 9);
            this.CombineChartsCheckBox.Name = "CombineChartsCheckBox";
            this.CombineChartsCheckBox.Size = new System.Drawing.Size(73, 16);
            this.CombineChartsCheckBox.TabIndex = 5;
            this.CombineChartsCheckBox.Text = "Combine";
            this.CombineChartsCheckBox.UseVisualStyleBackColor = true;
            // 
            // RunChartButton
            // 
            this.RunChartButton.BackgroundImage = global::Ixranix.Properties.Resources.colorPlate32;
            this.RunChartButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.RunChartButton.Location = new System.Drawing.Point(526, 6);
            this.RunChartButton.Name = "RunChartButton";
            this.RunChartButton.Size = new System.Drawing.Size(60, 23);
            this.RunChartButton.TabIndex = 6;
            this.RunChartButton.Text = "Color...";
            this.RunChartButton.UseVisualStyleBackColor = true;
            this.RunChartButton.Click += new System.EventHandler(this.PickButtonColor);
            // 
            // limitAddButton
            // 
            this.limitAddButton.Location = new System.Drawing.Point(592, 6);
            this.limitAddButton.Name = "limitAddButton";
            this.limitAddButton.Size = new System.Drawing.Size(121, 23);
            this.limitAddButton.TabIndex = 7;
            this.limitAddButton.Text = "Select tests...";
            this.limitAddButton.UseVisualStyleBackColor = true;
            this.limitAddButton.Click += new System.EventHandler(this.OnRunChartClick);
            // 
            // limitApplyButton
            // 
            this.limitApplyButton.Location = new System.Drawing.Point(719, 6);
            this.limitApplyButton.Name = "limitApplyButton";
            this.limitApplyButton.Size = new System.Drawing.Size(60, 23);
            this.limitApplyButton.TabIndex = 8;
            this.limitApplyButton.Text = "Draw";
            this.limitApplyButton.UseVisualStyleBackColor = true;
            this.limitApplyButton.Click += new System.EventHandler(this.StartRunChartWork);
            // 
            // chartCloseButton
            // 
            this.chartCloseButton.Location = new System.Drawing.Point(785, 6);
            this.chartCloseButton.Name = "chartCloseButton";
            this.chartCloseButton.Size = new System.Drawing.Size(86, 23);
            this.chartCloseButton.TabIndex = 9;
            this.chartCloseButton.Text = "Select all";
            this.chartCloseButton.UseVisualStyleBackColor = true;
            this.chartCloseButton.Click += new System.EventHandler(this.ToggleProbabilityPanelBorders);
            // 
            // limitFlowPanel
            // 
            this.limitFlowPanel.AutoScroll = true;
            this.limitFlowPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.limitFlowPanel.Location = new System.Drawing.Point(3, 37);
            this.limitFlowPanel.Name = "limitFlowPanel";
            this.limitFlowPanel.Size = new System.Drawing.Size(1250, 624);
            this.limitFlowPanel.TabIndex = 1;
            this.limitFlowPanel.MouseClick += new System.Windows.Forms.MouseEventHandler(this.FocusRunChartPanel);
            this.limitFlowPanel.Scroll += new System.Windows.Forms.ScrollEventHandler(this.FocusRunChartPanelOnScroll);
            // 
            // legendTab
            // 
            this.legendTab.Controls.Add(this.scatterPanel);
            this.legendTab.Controls.Add(this.legendPanel);
            this.legendTab.Location = new System.Drawing.Point(4, 22);
            this.legendTab.Name = "legendTab";
            this.legendTab.Padding = new System.Windows.Forms.Padding(3);
            this.legendTab.Size = new System.Drawing.Size(1256, 664);
            this.legendTab.TabIndex = 8;
            this.legendTab.Text = "Scatter";
            this.legendTab.UseVisualStyleBackColor = true;
            // 
            // legendPanel
            // 
            this.legendPanel.Controls.Add(this.scatterSeparatorBox);
            this.legendPanel.Controls.Add(this.scatterWidthBox);
            this.legendPanel.Controls.Add(this.scatterHeightBox);
            this.legendPanel.Controls.Add(this.ScatterAxisComboBox);
            this.legendPanel.Controls.Add(this.scatterColorButton);
            this.legendPanel.Controls.Add(this.legendAddButton);
            this.legendPanel.Controls.Add(this.legendApplyButton);
            this.legendPanel.Controls.Add(this.chartNextButton);
            this.legendPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.legendPanel.Location = new System.Drawing.Point(3, 3);
            this.legendPanel.Name = "legendPanel";
            this.legendPanel.Size = new System.Drawing.Size(1250, 34);
            this.legendPanel.TabIndex = 0;
            // 
            // scatterSeparatorBox
            // 
            this.scatterSeparatorBox.FormattingEnabled = true;
            this.scatterSeparatorBox.Location = new System.Drawing.Point(6, 6);
            this.scatterSeparatorBox.Name = "scatterSeparatorBox";
            this.scatterSeparatorBox.Size = new System.Drawing.Size(130, 21);
            this.scatterSeparatorBox.TabIndex = 0;
            // 
            // scatterWidthBox
            // 
            this.scatterWidthBox.Location = new System.Drawing.Point(142, 6);
            this.scatterWidthBox.Name = "scatterWidthBox";
            this.scatterWidthBox.Size = new System.Drawing.Size(50, 21);
            this.scatterWidthBox.TabIndex = 1;
            this.scatterWidthBox.Text = "400";
            // 
            // scatterHeightBox
            // 
            this.scatterHeightBox.Location = new System.Drawing.Point(198, 6);
            this.scatterHeightBox.Name = "scatterHeightBox";
            this.scatterHeightBox.Size = new System.Drawing.Size(50, 21);
            this.scatterHeightBox.TabIndex = 2;
            this.scatterHeightBox.Text = "300";
            // 
            // ScatterAxisComboBox
            // 
            this.ScatterAxisComboBox.FormattingEnabled = true;
            this.ScatterAxisComboBox.Items.AddRange(new object[] {
            "Max/Min",
            "10%",
            "50%",
            "100%",
            "200%",
            "450%"});
            this.ScatterAxisComboBox.Location = new System.Drawing.Point(254, 6);
            this.ScatterAxisComboBox.Name = "ScatterAxisComboBox";
            this.ScatterAxisComboBox.Size = new System.Drawing.Size(80, 21);
            this.ScatterAxisComboBox.TabIndex = 3;
            this.ScatterAxisComboBox.Text = "Max/Min";
            // 
            // scatterColorButton
            // 
            this.scatterColorButton.BackgroundImage = global::Ixranix.Properties.Resources.colorPlate32;
            this.scatterColorButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.scatterColorButton.Location = new System.Drawing.Point(340, 6);
            this.scatterColorButton.Name = "scatterColorButton";
            this.scatterColorButton.Size = new System.Drawing.Size(60, 23);
            this.scatterColorButton.TabIndex = 4;
            this.scatterColorButton.Text = "Color...";
            this.scatterColorButton.UseVisualStyleBackColor = true;
            this.scatterColorButton.Click += new System.EventHandler(this.PickScatterColor);
            // 
            // legendAddButton
            // 
            this.legendAddButton.Location = new System.Drawing.Point(406, 6);
            this.legendAddButton.Name = "legendAddButton";
            this.legendAddButton.Size = new System.Drawing.Size(121, 23);
            this.legendAddButton.TabIndex = 5;
            this.legendAddButton.Text = "Select tests...";
            this.legendAddButton.UseVisualStyleBackColor = true;
            this.legendAddButton.Click += new System.EventHandler(this.OnSummaryClick);
            // 
            // legendApplyButton
            // 
            this.legendApplyButton.Location = new System.Drawing.Point(533, 6);
            this.legendApplyButton.Name = "legendApplyButton";
            this.legendApplyButton.Size = new System.Drawing.Size(60, 23);
            this.legendApplyButton.TabIndex = 6;
            this.legendApplyButton.Text = "Draw";
            this.legendApplyButton.UseVisualStyleBackColor = true;
            this.legendApplyButton.Click += new System.EventHandler(this.ConfirmSummaryRun);
            // 
            // chartNextButton
            // 
            this.chartNextButton.Location = new System.Drawing.Point(599, 6);
            this.chartNextButton.Name = "chartNextButton";
            this.chartNextButton.Size = new System.Drawing.Size(86, 23);
            this.chartNextButton.TabIndex = 7;
            this.chartNextButton.Text = "Select all";
            this.chartNextButton.UseVisualStyleBackColor = true;
            this.chartNextButton.Click += new System.EventHandler(this.ToggleParetoPanelBorders);
            // 
            // scatterPanel
            // 
            this.scatterPanel.AutoScroll = true;
            this.scatterPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scatterPanel.Location = new System.Drawing.Point(3, 37);
            this.scatterPanel.Name = "scatterPanel";
            this.scatterPanel.Size = new System.Drawing.Size(1250, 624);
            this.scatterPanel.TabIndex = 1;
            this.scatterPanel.MouseClick += new System.Windows.Forms.MouseEventHandler(this.FocusScatterPanel);
            this.scatterPanel.Scroll += new System.Windows.Forms.ScrollEventHandler(this.FocusScatterPanelOnScroll);
            // 
            // optionsTab
            // 
            this.optionsTab.Controls.Add(this.variabilityPanel);
            this.optionsTab.Controls.Add(this.optionsPanel);
            this.optionsTab.Location = new System.Drawing.Point(4, 22);
            this.optionsTab.Name = "optionsTab";
            this.optionsTab.Padding = new System.Windows.Forms.Padding(3);
            this.optionsTab.Size = new System.Drawing.Size(1256, 664);
            this.optionsTab.TabIndex = 9;
            this.optionsTab.Text = "Variability";
            this.optionsTab.UseVisualStyleBackColor = true;
            // 
            // optionsPanel
            // 
            this.optionsPanel.Controls.Add(this.firstSeparatorBox);
            this.optionsPanel.Controls.Add(this.secondSeparatorBox);
            this.optionsPanel.Controls.Add(this.optionsValueTextBox);
            this.optionsPanel.Controls.Add(this.heightTextBox);
            this.optionsPanel.Controls.Add(this.rowComboBox);
            this.optionsPanel.Controls.Add(this.BoxPlotCheckBox);
            this.optionsPanel.Controls.Add(this.MeanLineCheckBox);
            this.optionsPanel.Controls.Add(this.auroraButton);
            this.optionsPanel.Controls.Add(this.optionsAddButton);
            this.optionsPanel.Controls.Add(this.optionsApplyButton);
            this.optionsPanel.Controls.Add(this.chartPrevButton);
            this.optionsPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.optionsPanel.Location = new System.Drawing.Point(3, 3);
            this.optionsPanel.Name = "optionsPanel";
            this.optionsPanel.Size = new System.Drawing.Size(1250, 34);
            this.optionsPanel.TabIndex = 0;
            // 
            // firstSeparatorBox
            // 
            this.firstSeparatorBox.FormattingEnabled = true;
            this.firstSeparatorBox.Location = new System.Drawing.Point(6, 6);
            this.firstSeparatorBox.Name = "firstSeparatorBox";
            this.firstSeparatorBox.Size = new System.Drawing.Size(130, 21);
            this.firstSeparatorBox.TabIndex = 0;
            this.firstSeparatorBox.SelectedIndexChanged += new System.EventHandler(this.OnFilterChanged);
            // 
            // secondSeparatorBox
            // 
            this.secondSeparatorBox.FormattingEnabled = true;
            this.secondSeparatorBox.Location = new System.Drawing.Point(142, 6);
            this.secondSeparatorBox.Name = "secondSeparatorBox";
            this.secondSeparatorBox.Size = new System.Drawing.Size(130, 21);
            this.secondSeparatorBox.TabIndex = 1;
            // 
            // optionsValueTextBox
            // 
            this.optionsValueTextBox.Location = new System.Drawing.Point(278, 6);
            this.optionsValueTextBox.Name = "optionsValueTextBox";
            this.optionsValueTextBox.Size = new System.Drawing.Size(50, 21);
            this.optionsValueTextBox.TabIndex = 2;
            this.optionsValueTextBox.Text = "400";
            // 
            // heightTextBox
            // 
            this.heightTextBox.Location = new System.Drawing.Point(334, 6);
            this.heightTextBox.Name = "heightTextBox";
            this.heightTextBox.Size = new System.Drawing.Size(50, 21);
            this.heightTextBox.TabIndex = 3;
            this.heightTextBox.Text = "300";
            // 
            // rowComboBox
            // 
            this.rowComboBox.FormattingEnabled = true;
            this.rowComboBox.Items.AddRange(new object[] {
            "Y/Div=6",
            "Y/Div=8",
            "Y/Div=10",
            "Y/Div=12",
            "Y/Div=14"});
            this.rowComboBox.Location = new System.Drawing.Point(390, 6);
            this.rowComboBox.Name = "rowComboBox";
            this.rowComboBox.Size = new System.Drawing.Size(80, 21);
            this.rowComboBox.TabIndex = 4;
            // 
            // BoxPlotCheckBox
            // 
            this.BoxPlotCheckBox.AutoSize = true;
            this.BoxPlotCheckBox.Location = new System.Drawing.Point(476, 9);
            this.BoxPlotCheckBox.Name = "BoxPlotCheckBox";
            this.BoxPlotCheckBox.Size = new System.Drawing.Size(80, 16);
            this.BoxPlotCheckBox.TabIndex = 5;
            this.BoxPlotCheckBox.Text = "Box plot";
            this.BoxPlotCheckBox.UseVisualStyleBackColor = true;
            // 
            // MeanLineCheckBox
            // 
            this.MeanLineCheckBox.AutoSize = true;
            this.MeanLineCheckBox.Location = new System.Drawing.Point(562, 9);
            this.MeanLineCheckBox.Name = "MeanLineCheckBox";
            this.MeanLineCheckBox.Size = new System.Drawing.Size(87, 16);
            this.MeanLineCheckBox.TabIndex = 6;
            this.MeanLineCheckBox.Text = "Mean line";
            this.MeanLineCheckBox.UseVisualStyleBackColor = true;
            // 
            // auroraButton
            // 
            this.auroraButton.BackgroundImage = global::Ixranix.Properties.Resources.colorPlate32;
            this.auroraButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.auroraButton.Location = new System.Drawing.Point(655, 6);
            this.auroraButton.Name = "auroraButton";
            this.auroraButton.Size = new System.Drawing.Size(60, 23);
            this.auroraButton.TabIndex = 7;
            this.auroraButton.Text = "Color...";
            this.auroraButton.UseVisualStyleBackColor = true;
            this.auroraButton.Click += new System.EventHandler(this.OnPickColorClick);
            // 
            // optionsAddButton
            // 
            this.optionsAddButton.Location = new System.Drawing.Point(721, 6);
            this.optionsAddButton.Name = "optionsAddButton";
            this.optionsAddButton.Size = new System.Drawing.Size(121, 23);
            this.optionsAddButton.TabIndex = 8;
            this.optionsAddButton.Text = "Select tests...";
            this.optionsAddButton.UseVisualStyleBackColor = true;
            this.optionsAddButton.Click += new System.EventHandler(this.OnGenerateReportClick);
            // 
            // optionsApplyButton
            // 
            this.optionsApplyButton.Location = new System.Drawing.Point(848, 6);
            this.optionsApplyButton.Name = "optionsApplyButton";
            this.optionsApplyButton.Size = new System.Drawing.Size(60, 23);
            this.optionsApplyButton.TabIndex = 9;
            this.optionsApplyButton.Text = "Draw";
            this.optionsApplyButton.UseVisualStyleBackColor = true;
            this.optionsApplyButton.Click += new System.EventHandler(this.OnVariabilityChartClick);
            // 
            // chartPrevButton
            // 
            this.chartPrevButton.Location = new System.Drawing.Point(914, 6);
            this.chartPrevButton.Name = "chartPrevButton";
            this.chartPrevButton.Size = new System.Drawing.Size(86, 23);
            this.chartPrevButton.TabIndex = 10;
            this.chartPrevButton.Text = "Select all";
            this.chartPrevButton.UseVisualStyleBackColor = true;
            this.chartPrevButton.Click += new System.EventHandler(this.ToggleSummaryPanelBorders);
            // 
            // variabilityPanel
            // 
            this.variabilityPanel.AutoScroll = true;
            this.variabilityPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.variabilityPanel.Location = new System.Drawing.Point(3, 37);
            this.variabilityPanel.Name = "variabilityPanel";
            this.variabilityPanel.Size = new System.Drawing.Size(1250, 624);
            this.variabilityPanel.TabIndex = 1;
            this.variabilityPanel.Click += new System.EventHandler(this.FocusBoxPanel);
            this.variabilityPanel.Scroll += new System.Windows.Forms.ScrollEventHandler(this.FocusBoxPanelOnScroll);
            // 
            // exportTab
            // 
            this.exportTab.Controls.Add(this.exportFlowPanel);
            this.exportTab.Controls.Add(this.exportPanel);
            this.exportTab.Location = new System.Drawing.Point(4, 22);
            this.exportTab.Name = "exportTab";
            this.exportTab.Padding = new System.Windows.Forms.Padding(3);
            this.exportTab.Size = new System.Drawing.Size(1256, 664);
            this.exportTab.TabIndex = 10;
            this.exportTab.Text = "Probability";
            this.exportTab.UseVisualStyleBackColor = true;
            // 
            // exportPanel
            // 
            this.exportPanel.Controls.Add(this.exportFormatComboBox);
            this.exportPanel.Controls.Add(this.exportNameTextBox);
            this.exportPanel.Controls.Add(this.exportPathTextBox);
            this.exportPanel.Controls.Add(this.ComboChart);
            this.exportPanel.Controls.Add(this.chartStyleButton);
            this.exportPanel.Controls.Add(this.browseButton);
            this.exportPanel.Controls.Add(this.exportRunButton);
            this.exportPanel.Controls.Add(this.resetButton);
            this.exportPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.exportPanel.Location = new System.Drawing.Point(3, 3);
            this.exportPanel.Name = "exportPanel";
            this.exportPanel.Size = new System.Drawing.Size(1250, 34);
            this.exportPanel.TabIndex = 0;
            // 
            // exportFormatComboBox
            // 
            this.exportFormatComboBox.FormattingEnabled = true;
            this.exportFormatComboBox.Location = new System.Drawing.Point(6, 6);
            this.exportFormatComboBox.Name = "exportFormatComboBox";
            this.exportFormatComboBox.Size = new System.Drawing.Size(130, 21);
            this.exportFormatComboBox.TabIndex = 0;
            // 
            // exportNameTextBox
            // 
            this.exportNameTextBox.Location = new System.Drawing.Point(142, 6);
            this.exportNameTextBox.Name = "exportNameTextBox";
            this.exportNameTextBox.Size = new System.Drawing.Size(50, 21);
            this.exportNameTextBox.TabIndex = 1;
            this.exportNameTextBox.Text = "400";
            // 
            // exportPathTextBox
            // 
            this.exportPathTextBox.Location = new System.Drawing.Point(198, 6);
            this.exportPathTextBox.Name = "exportPathTextBox";
            this.exportPathTextBox.Size = new System.Drawing.Size(50, 21);
            this.exportPathTextBox.TabIndex = 2;
            this.exportPathTextBox.Text = "300";
            // 
            // ComboChart
            // 
            this.ComboChart.FormattingEnabled = true;
            this.ComboChart.Items.AddRange(new object[] {
            "Max/Min",
            "10%",
            "50%",
            "100%",
            "200%",
            "450%"});
            this.ComboChart.Location = new System.Drawing.Point(254, 6);
            this.ComboChart.Name = "ComboChart";
            this.ComboChart.Size = new System.Drawing.Size(80, 21);
            this.ComboChart.TabIndex = 3;
            this.ComboChart.Text = "Max/Min";
            // 
            // chartStyleButton
            // 
            this.chartStyleButton.BackgroundImage = global::Ixranix.Properties.Resources.colorPlate32;
            this.chartStyleButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.chartStyleButton.Location = new System.Drawing.Point(340, 6);
            this.chartStyleButton.Name = "chartStyleButton";
            this.chartStyleButton.Size = new System.Drawing.Size(60, 23);
            this.chartStyleButton.TabIndex = 4;
            this.chartStyleButton.Text = "Color...";
            this.chartStyleButton.UseVisualStyleBackColor = true;
            this.chartStyleButton.Click += new System.EventHandler(this.PickButtonColor2);
            // 
            // browseButton
            // 
            this.browseButton.Location = new System.Drawing.Point(406, 6);
            this.browseButton.Name = "browseButton";
            this.browseButton.Size = new System.Drawing.Size(121, 23);
            this.browseButton.TabIndex = 5;
            this.browseButton.Text = "Select tests...";
            this.browseButton.UseVisualStyleBackColor = true;
            this.browseButton.Click += new System.EventHandler(this.OnFilterAndSelectClick);
            // 
            // exportRunButton
            // 
            this.exportRunButton.Location = new System.Drawing.Point(533, 6);
            this.exportRunButton.Name = "exportRunButton";
            this.exportRunButton.Size = new System.Drawing.Size(60, 23);
            this.exportRunButton.TabIndex = 6;
            this.exportRunButton.Text = "Draw";
            this.exportRunButton.UseVisualStyleBackColor = true;
            this.exportRunButton.Click += new System.EventHandler(this.StartYieldRun);
            // 
            // resetButton
            // 
            this.resetButton.Location = new System.Drawing.Point(599, 6);
            this.resetButton.Name = "resetButton";
            this.resetButton.Size = new System.Drawing.Size(86, 23);
            this.resetButton.TabIndex = 7;
            this.resetButton.Text = "Select all";
            this.resetButton.UseVisualStyleBackColor = true;
            this.resetButton.Click += new System.EventHandler(this.ToggleSelectedChartsBorders);
            // 
            // exportFlowPanel
            // 
            this.exportFlowPanel.AutoScroll = true;
            this.exportFlowPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.exportFlowPanel.Location = new System.Drawing.Point(3, 37);
            this.exportFlowPanel.Name = "exportFlowPanel";
            this.exportFlowPanel.Size = new System.Drawing.Size(1250, 624);
            this.exportFlowPanel.TabIndex = 1;
            this.exportFlowPanel.Scroll += new System.Windows.Forms.ScrollEventHandler(this.FocusSummaryPanelOnScroll);
            // 
            // pictureMenu
            // 
            this.pictureMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.chartCopyMenuItem,
            this.chartResetMenuItem,
            this.chartSaveMenuItem});
            this.pictureMenu.Name = "pictureMenu";
            this.pictureMenu.Size = new System.Drawing.Size(211, 70);
            this.pictureMenu.Opening += new System.ComponentModel.CancelEventHandler(this.OnPictureContextMenuOpening);
            // 
            // chartCopyMenuItem
            // 
            this.chartCopyMenuItem.Name = "chartCopyMenuItem";
            this.chartCopyMenuItem.Size = new System.Drawing.Size(210, 22);
            this.chartCopyMenuItem.Text = "&Copy";
            this.chartCopyMenuItem.Click += new System.EventHandler(this.CopyPictureToClipboard);
            // 
            // chartResetMenuItem
            // 
            this.chartResetMenuItem.Name = "chartResetMenuItem";
            this.chartResetMenuItem.Size = new System.Drawing.Size(210, 22);
            this.chartResetMenuItem.Text = "&Redraw";
            this.chartResetMenuItem.Click += new System.EventHandler(this.RefreshSelectedChart);
            // 
            // chartSaveMenuItem
            // 
            this.chartSaveMenuItem.Name = "chartSaveMenuItem";
            this.chartSaveMenuItem.Size = new System.Drawing.Size(210, 22);
            this.chartSaveMenuItem.Text = "&Add to report";
            this.chartSaveMenuItem.Click += new System.EventHandler(this.OnAddImageClick);
            // 
            // selectContextMenu
            // 
            this.selectContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.selectContextAllMenuItem});
            this.selectContextMenu.Name = "selectContextMenu";
            this.selectContextMenu.Size = new System.Drawing.Size(211, 26);
            // 
            // selectContextAllMenuItem
            // 
            this.selectContextAllMenuItem.Name = "selectContextAllMenuItem";
            this.selectContextAllMenuItem.Size = new System.Drawing.Size(210, 22);
            this.selectContextAllMenuItem.Text = "&Add to chart selection";
            this.selectContextAllMenuItem.Click += new System.EventHandler(this.CopySelectedTests);
            // 
            // treeContextMenu
            // 
            this.treeContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.treeExpandMenuItem,
            this.treeCollapseMenuItem});
            this.treeContextMenu.Name = "treeContextMenu";
            this.treeContextMenu.Size = new System.Drawing.Size(211, 48);
            // 
            // treeExpandMenuItem
            // 
            this.treeExpandMenuItem.Name = "treeExpandMenuItem";
            this.treeExpandMenuItem.Size = new System.Drawing.Size(210, 22);
            this.treeExpandMenuItem.Text = "&Delete rows";
            this.treeExpandMenuItem.Click += new System.EventHandler(this.DeleteSelectedRows);
            // 
            // treeCollapseMenuItem
            // 
            this.treeCollapseMenuItem.Name = "treeCollapseMenuItem";
            this.treeCollapseMenuItem.Size = new System.Drawing.Size(210, 22);
            this.treeCollapseMenuItem.Text = "&Export datalog...";
            this.treeCollapseMenuItem.Click += new System.EventHandler(this.ExportSelectedRowsClick);
            // 
            // ImportFileDialog
            // 
            this.ImportFileDialog.Filter = "STDF files (*.std;*.stdf;*.gz)|*.std;*.stdf;*.gz|Data files (*.ndf;*.fdf)|*.ndf;*.fdf|All files (*.*)|*.*";
            this.ImportFileDialog.Multiselect = true;
            this.ImportFileDialog.FileOk += new System.ComponentModel.CancelEventHandler(this.OnOpenFileDialogFileOk);
            // 
            // InputFileDialog
            // 
            this.InputFileDialog.Multiselect = true;
            // 
            // InputFileDialog2
            // 
            this.InputFileDialog2.Multiselect = true;
            this.InputFileDialog2.FileOk += new System.ComponentModel.CancelEventHandler(this.OnFileDialogClosing);
            // 
            // OpenDataFileDialog
            // 
            this.OpenDataFileDialog.Filter = "All files (*.*)|*.*";
            this.OpenDataFileDialog.FileOk += new System.ComponentModel.CancelEventHandler(this.OpenDataFileDialogFileOk);
            // 
            // ExportFileDialog
            // 
            this.ExportFileDialog.Filter = "文字檔 (*.txt , *.log)|*.txt;*.log|DASETTINGS Files (*.dasettings)|*.dasettings|XLS ExcelBook file | *.xls|All files(*.*)|*.*";
            this.ExportFileDialog.FileOk += new System.ComponentModel.CancelEventHandler(this.ExportFileDialogFileOk);
            // 
            // folderDialog
            // 
            // 
            // colorDialog
            // 
            // 
            // FileExtractWorker
            // 
            this.FileExtractWorker.WorkerReportsProgress = true;
            this.FileExtractWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.CollectPanelImages);
            this.FileExtractWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.OnImageProgressChanged);
            this.FileExtractWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.OnImageWorkCompleted);
            // 
            // DllUpdateWorker
            // 
            this.DllUpdateWorker.WorkerReportsProgress = true;
            this.DllUpdateWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.RunSelectedPlugin);
            this.DllUpdateWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.DllUpdateProgressStatus);
            this.DllUpdateWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.DllExtractComplete);
            // 
            // Form1
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1264, 761);
            this.Controls.Add(this.MainTabs);
            this.Controls.Add(this.ToolBar);
            this.Controls.Add(this.statusBar);
            this.Controls.Add(this.mainMenu);
            this.MainMenuStrip = this.mainMenu;
            this.Name = "Form1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "CALRERA";
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnFileDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.OnFileDragEnter);
            this.treeContextMenu.ResumeLayout(false);
            this.selectContextMenu.ResumeLayout(false);
            this.pictureMenu.ResumeLayout(false);
            this.exportPanel.ResumeLayout(false);
            this.exportPanel.PerformLayout();
            this.exportTab.ResumeLayout(false);
            this.optionsPanel.ResumeLayout(false);
            this.optionsPanel.PerformLayout();
            this.optionsTab.ResumeLayout(false);
            this.legendPanel.ResumeLayout(false);
            this.legendPanel.PerformLayout();
            this.legendTab.ResumeLayout(false);
            this.limitPanel.ResumeLayout(false);
            this.limitPanel.PerformLayout();
            this.filterTab.ResumeLayout(false);
            this.groupByPanel.ResumeLayout(false);
            this.groupByPanel.PerformLayout();
            this.chartTab.ResumeLayout(false);
            this.historyPanel.ResumeLayout(false);
            this.historyPanel.PerformLayout();
            this.historyTab.ResumeLayout(false);
            this.logPanel.ResumeLayout(false);
            this.logPanel.PerformLayout();
            this.logTab.ResumeLayout(false);
            this.webPanel.ResumeLayout(false);
            this.webPanel.PerformLayout();
            this.webTab.ResumeLayout(false);
            this.sortPanel.ResumeLayout(false);
            this.sortPanel.PerformLayout();
            this.pieChartTab.ResumeLayout(false);
            this.filterPanel.ResumeLayout(false);
            this.filterPanel.PerformLayout();
            this.barChartTab.ResumeLayout(false);
            this.topPanel.ResumeLayout(false);
            this.topPanel.PerformLayout();
            this.lineChartTab.ResumeLayout(false);
            this.TabMain.ResumeLayout(false);
            this.reportTab.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.GridResults)).EndInit();
            this.footerPanel.ResumeLayout(false);
            this.footerPanel.PerformLayout();
            this.statisticsTab.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.testInfoGrid)).EndInit();
            this.testInfoTab.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.rawDataGrid)).EndInit();
            this.rawDataTab.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.GridDetail)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.compareGrid)).EndInit();
            this.leftSplitter.Panel1.ResumeLayout(false);
            this.leftSplitter.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.leftSplitter)).EndInit();
            this.leftSplitter.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.SortedSummaryView)).EndInit();
            this.mainSplitter.Panel1.ResumeLayout(false);
            this.mainSplitter.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.mainSplitter)).EndInit();
            this.mainSplitter.ResumeLayout(false);
            this.detailTab.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.statsGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LotGrid)).EndInit();
            this.bottomSplitter.Panel1.ResumeLayout(false);
            this.bottomSplitter.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.bottomSplitter)).EndInit();
            this.bottomSplitter.ResumeLayout(false);
            this.summaryTab.ResumeLayout(false);
            this.MainTabs.ResumeLayout(false);
            this.statusBar.ResumeLayout(false);
            this.statusBar.PerformLayout();
            this.ToolBar.ResumeLayout(false);
            this.ToolBar.PerformLayout();
            this.mainMenu.ResumeLayout(false);
            this.mainMenu.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.DataGridView testInfoGrid;
        private System.Windows.Forms.DataGridView SortedSummaryView;
        private System.Windows.Forms.ToolStripButton detailToolButton;
        private System.Windows.Forms.ToolStripButton reportToolButton;
        private System.Windows.Forms.ToolStripButton GetBinInfoToolStripButton;
        private System.Windows.Forms.ToolStripMenuItem summaryMenuItem;
        private System.Windows.Forms.TextBox btTlWidth;
        private System.Windows.Forms.CheckBox CombineChartsCheckBox;

        // The code reaches the test-info grid and the bin summary grid under these other names too.
        private System.Windows.Forms.DataGridView HHLLShow => this.testInfoGrid;
        private System.Windows.Forms.DataGridView editGrid => this.testInfoGrid;
        private System.Windows.Forms.DataGridView dataGridView2 => this.testInfoGrid;
        private System.Windows.Forms.DataGridView dataGridView5 => this.testInfoGrid;
    }
}
