namespace Ixranix
{
    /// <summary>
    /// Fixed texts of the main window: status and message-box texts (NSTR_), file names and
    /// path parts, column names of the data tables (SDF_Title_Name_) and pieces of the XPath and
    /// DataTable filter expressions (STR_).
    /// </summary>
    public static class PropertyDictionary
    {
        public const string NSTR_AboutMessage1 = "CALRERA\r\n";
        public const string NSTR_AboutMessage2 = "Analysis of semiconductor test data (STDF).\r\n";
        public const string NSTR_AboutMessage3 = "Ixranix";
        public const string NSTR_AboutMessageCaption = "About CALRERA";

        // File names and path parts; ConfigDirectory and gosPath are folders ending in a separator.
        public const string NSTR_BinXmlSetFilePathName = "BinReportSet.xml";
        public const string NSTR_ExcelFileType161 = "ParametricMapFormat.xls";
        public const string NSTR_ExcelFileType163 = "StackedMapFormat.xls";
        public const string NSTR_ExcelFileType171 = "_BinReport.csv";
        public const string STR_ExcelType = "Excel\\";
        // Help pages beside the program (Form1 opens HelpCALRERA2.0\CALRERA_HELP.htm the same way).
        public const string NSTR_VisitManual = "HelpCALRERA2.0\\CALRERA_HELP.htm";
        public const string NSTR_VisitRelease = "HelpCALRERA2.0\\";

        public const string NSTR_ChartTestCountHeader = "Charting ";
        public const string NSTR_ChartTestCountTail = " selected tests...";
        public const string NSTR_CopyTestItemMessageStr = "\r\nhas been copied to the clipboard.";
        public const string NSTR_CopyTestItemMessageStr1 = "\r\ncould not be copied to the clipboard.";
        public const string NSTR_FiltConditionError = "Filter condition error";
        public const string NSTR_FiltConditionErrorStr = "No tests were selected by the filter conditions.";
        public const string NSTR_ResultStoreDir = "Results saved in ";
        public const string NSTR_StackedMapStoreDir = "Stacked maps saved in ";
        public const string NSTR_SingleTableExportCaption = "Single table export";
        public const string NSTR_SingleTableExportQuestion = "Reload the bin data of the result table?";
        public const string NSTR_SingleTableExportError = "This needs exactly one result table.";
        public const string NSTR_SingleTableExportErrorCaption = "Single table export error";
        public const string NSTR_StdfCsvConverterFailStr = "STDF conversion failed";
        public const string NSTR_StdfMergeCaption = "STDF merge";
        public const string NSTR_StdfMergeQuestion = "Merge all the STDF files into one file?";
        public const string NSTR_StdfMergeDone = "STDF merge done.";
        public const string NSTR_WaitForChartSelection = "Select the tests to chart...";
        public const string NSTR_WaitForChecking = "Checking, please wait...";
        public const string NSTR_WaitForParaAnaProcTime = "Making the parametric pass/fail map, please wait...";
        public const string NSTR_WaitForParaMapProcTime = "Making the parametric map, please wait...";
        public const string NSTR_WaitForStackedMap = "Making the stacked map, please wait...";
        public const string NSTR_WaitForStdfMerge = "Merging STDF files, please wait...";
        public const string STR_sbwtfxdjwdz = " Tests are selected now!";

        // Column names.
        public const string SDF_Title_Name_BinCount = "BIN_COUNT";
        public const string SDF_Title_Name_DMTID = "DMTID";
        public const string SDF_Title_Name_HBN = "HARD_BIN";
        public const string SDF_Title_Name_SBN = "SOFT_BIN";
        public const string SDF_Title_Name_ProbeNum = "PROBE_NUM";
        public const string SDF_Title_Name_SiteNum = "SITE_NUM";
        public const string SDF_Title_Name_SoftBin = "SOFT_BIN";
        public const string SDF_Title_Name_Sort = "SORT";

        // The bin report: its format node in the bin report set, the BinInfoTable rows of one lot
        // ("PROBE_NUM = '3' AND BIN_PF = 'H'") and its bin columns (BIN1, BIN2, ...).
        public const string STR_BinXmlSetNodeHeader = "/BinReportSet/Format[@name='";
        public const string STR_BinXmlSetNodeTail = "']";
        public const string STR_MRRQueryHeader = SDF_Title_Name_ProbeNum + " = '";
        public const string STR_MRRSTCRightHat = "'";
        public const string STR_HBIN = " AND BIN_PF = 'H'";
        public const string STR_SBIN = " AND BIN_PF = 'S'";
        public const string STR_SWBIN = "SWBIN";
        public const string STR_Prefix_BIN = "BIN";

        public const string STR_Parametirc_Failyield = "Parametric_Failyield";
    }
}
