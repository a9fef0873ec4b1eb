/*
 * Parses comma-separated WAT log files, one at a time, into ADO.NET DataSets and hands them over
 * through the ExtractionComplete event. Load builds the shared result tables, then reads each
 * existing file's header of key,value lines until a WAP_INFO line with value Opens switches it to
 * map-list mode. In that mode, Args-* lines define the test items of the current test program and
 * Data lines add one row of float values per test point. Each program gets an item table in
 * TestInfoDs and a value table in TestPointItemNamesDs, both named after it. The two dictionary
 * fields keep each program's field-to-column mappings so later files of the same program append to
 * the same tables. After each file, per-site counts, a wafer count row and distinct test-point
 * names are derived from that file's rows, and curFileid advances.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

namespace Dalderen
{

    /// <summary>
    /// SMIC WAT log文件解析類
    /// </summary>
    public class SmicWatLoader
    {
        //==========================================Event==================================
        public event ProgressChangedEventHandler ProgressChanged;
        /// <summary>
        /// Raised at the end of Load with the results DataSet, the item-definition DataSet and the
        /// per-program value DataSet, in that order. It is called through Invoke, so a handler must
        /// be attached before Load runs.
        /// </summary>
        public event ExtractionCompleteEventHandler ExtractionComplete;
        /// <summary>
        /// Called with a message when a file's first non-# line lacks Product Key and when a listed
        /// path is empty or not found. A handler must be attached before Load.
        /// </summary>
        public event ErrorHappendEventHandler ReportError;
        //==========================================內部變量====================================
        #region 輸出結果
        private Dictionary<string, int> TnCnt;//每種測試程序所測試的測試項的總數的表
        /// <summary>
        /// The key is the test program name. The inner map turns a raw field index (4 and up) of an
        /// Args or Data line into the item id, which is also the row index in that program's
        /// TestInfoDs table. A key present here marks the program as already defined.
        /// </summary>
        private Dictionary<string, Dictionary<int, int>> TnCol2IdNameMap;//每種測試程序中，在原始行中的列號與測試項id的映射表
        /// <summary>
        /// Same keys as the map above. The inner map turns a raw field index into the column
        /// ordinal in that program's value table, starting at 16, the first ordinal after the fixed
        /// columns of GenTestPointTable.
        /// </summary>
        private Dictionary<string, Dictionary<int, int>> TnCol2MapListCol;//每種測試程序中，在原始行中的列號與測試點數據表列號的映射表
        /// <summary>
        /// Receives the Files, Files_WaferId, SiteCounts, TestPointValues, TestItemValues and
        /// TestPointItemNames tables in Load.
        /// </summary>
        private DataSet results;
        private DataSet TestInfoDs;//每個測試程序對應的所有的測試項目信息
        private DataSet TestPointItemNamesDs;//每個測試程序對應的測試點數據
        #endregion
        #region public切換配置數據
        /// <summary>
        /// Advances only for files that exist, so it always equals the index of the current file's
        /// row in the Files table. The results_file.Rows[curFileid] lookups depend on this.
        /// </summary>
        private int curFileid;//當前的文件id，從0開始編號，依次遞增
        private string curTn;//當前的測試程序name, 每讀到一個TEST_SET_ID，就改變當前的程序名稱
        /// <summary>
        /// Copied into waf_site of value, site-count, wafer and name rows. Load sets it to 0 at the
        /// start of each file.
        /// </summary>
        private byte curWi;//當前的WAFER SITE的值
        private string curLotId;
        #endregion
        #region 切換數據
        /// <summary>
        /// Reset to false for each file and set true when TEST_SET_ID names a program already
        /// defined. While true, Args-* lines are ignored and Data lines append to the existing
        /// tables.
        /// </summary>
        private bool HasReadMapListFirst;//假如測試項目名已經找到對應的數據表則true
        #endregion
        #region 內部functions

        //SmicWatLoader类的构造函数，初始化内部变量及界面文字
        public SmicWatLoader()
        {
            #region 預處理
            // Creates the containers that Load later clears or replaces. FileNameList is left
            // unset and must be assigned before Load.
            TnCnt = new Dictionary<string, int>();
            TnCol2IdNameMap = new Dictionary<string, Dictionary<int, int>>();
            TnCol2MapListCol = new Dictionary<string, Dictionary<int, int>>();
            results = new DataSet();
            TestInfoDs = new DataSet();
            TestPointItemNamesDs = new DataSet();
            curFileid = 0;
            curTn = "";
            curWi = 0;
            curLotId = "";

            HasReadMapListFirst = false;

            // Title, Desc and FileExtFilter are interface text. The filter uses the open-file
            // dialog format of alternating name|pattern pairs, with patterns separated by
            // semicolons.
            Title = "SMIC WAT測試文件";
            Desc = "工程師可以在本界面加載SMIC WAT測試文件，如果已經加載了parameter.txt,maplist.txt和waf_info.csv文件（在選擇文件之前，請先在界面選擇好你所需要的測試程序和wafer id，我們在加載文件時會根據你所選擇的測試程序和wafer id過濾掉無關的信息，如果沒有選擇，則默認加載所有的文件信息）";
            FileExtFilter = "Parameter|parameter*.txt;*.d1p;*.d1p1;*parm*|所有檔案|*.*";
            #endregion
        }
        #endregion
        #region 變量的屬性訪問
        /// <summary>
        /// 該LOADER的標題
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 該LOADER的描述
        /// </summary>
        public string Desc { get; set; }
        /// <summary>
        /// 打開文件對話框中，支持對文件類型過濾的字符串。例如：測試資料檔|*.d1|所有檔案|*.*
        /// </summary>
        public string FileExtFilter { get; set; }
        /// <summary>
        /// Paths are processed in list order. Null, empty or missing entries are reported through
        /// ReportError and consume no file id.
        /// </summary>
        public List<string> FileNameList { get; set; }
        #endregion

        /// <summary>
        /// 加載數據
        /// </summary>
        public void Load() //FileNameList:文件名的集合,
        {
            #region 預處理
            // Resets the per-call state so a repeated Load starts again from file id 0 with fresh
            // DataSets.
            TnCnt.Clear();

            results = new DataSet();
            TestInfoDs = new DataSet();
            TestPointItemNamesDs = new DataSet();
            curLotId = "";
            curFileid = 0;
            curTn = "";
            #endregion 預處理

            #region 建表上下文架構
            //將本次結果中涉及的所有文件加載完入此表
            DataTable results_file = GenResultsFile();
            results.Tables.Add(results_file);

            //將所有的wafer信息加載完，目前其實只有waf_site有用
            DataTable results_wafer = GenResultsWafer();
            results.Tables.Add(results_wafer);

            DataTable site_counts = GenSiteCounts();
            results.Tables.Add(site_counts);

            DataTable test_point_values = GenTestPointValues();
            results.Tables.Add(test_point_values);

            DataTable test_item_values = GenTestItemValues();
            results.Tables.Add(test_item_values);

            // 产生 TestPointItemNames Table
            DataTable test_point_item_names = GenTestPointItemNames();
            results.Tables.Add(test_point_item_names);

            //記錄所有不同的測試程序分别所包含測試項的列名
            TnCol2IdNameMap.Clear();
            TnCol2MapListCol.Clear();
            #endregion

            #region 處理每一個文件
            foreach (string fn in FileNameList)
            {
                if (!string.IsNullOrEmpty(fn) && File.Exists(fn))
                {
                    #region 文件上下文初始化
                    curWi = 0;

                    DataTable TnCol2IdNameMap_Dt = null;
                    DataTable TnCol2MapListCol_Dt = null;

                    // Fresh maps for each file. They are stored in the dictionaries only when
                    // Args-Name defines a new program, and are replaced by the stored maps when
                    // TEST_SET_ID finds a known program.
                    Dictionary<int, int> TnCol2IdNameMap_Map = new Dictionary<int, int>();
                    Dictionary<int, int> TnCol2MapListCol_Map = new Dictionary<int, int>();

                    // The Files row is added before reading, so its index equals curFileid even if
                    // the file turns out to be malformed.
                    DataRow rf = results_file.NewRow();
                    rf["file_id"] = curFileid;
                    results_file.Rows.Add(rf);

                    results_file.Rows[curFileid]["file_name"] = fn;
                    results_file.Rows[curFileid]["file_nameOnly"] = Path.GetFileName(fn);

                    // First of two Files_WaferId rows for this file. It carries only file_id; the
                    // count row is appended after reading.
                    rf = results_wafer.NewRow();
                    rf["file_id"] = curFileid;
                    results_wafer.Rows.Add(rf);

                    FileStream file = new FileStream(fn, FileMode.Open, FileAccess.Read);
                    StreamReader sr = new StreamReader(file);
                    string line = "";
                    // Until the Product Key line is seen, lines containing # are skipped. Any
                    // other line, including a blank one, reports an error and stops reading this
                    // file, yet the file still gets its count rows and consumes its id.
                    bool firstLine = true;//是否第一行
                    bool NeedReadMapList = false; //是否需要加載map,是否需要maplist
                    HasReadMapListFirst = false;
                    #endregion

                    while ((line = sr.ReadLine()) != null)
                    {

                        // Trimming first keeps indentation from affecting the # checks, the
                        // StartsWith test and the key comparisons.
                        line = line.Trim();
                        #region "判斷首行是否合法"
                        if (firstLine)
                        {
                            if (line.Contains(@"#"))
                            {
                                continue;
                            }
                            else if (line.Contains(@"Product Key"))
                            {
                                firstLine = false;
                                continue;
                            }

                            else
                            {
                                ReportError(@"檔案格式不正確，我們無法加載此文件!");
                                break;
                            }
                        }
                        #endregion

                        if (!NeedReadMapList)
                        {
                            string[] arry = line.Split(new char[] { ',' });
                            // A line without a comma splits into one field and is ignored in
                            // header mode.
                            if (arry.Length > 1)
                            {
                                #region "不需讀取 Maplist 的分支"

                                // Keys are trimmed and upper-cased, so Lot_Id matches LOT_ID.
                                // Values are only trimmed, and fields after the second are
                                // ignored.
                                switch (arry[0].Trim().ToUpper())
                                {
                                    case "OP#":
                                        results_file.Rows[curFileid]["PRODUCT_KEY"] = arry[1].Trim();
                                        break;
                                    case "SUBSTRATE_ID":
                                        results_file.Rows[curFileid]["WAFER_ID"] = arry[1].Trim();
                                        break;
                                    case "LOT_ID":
                                        curLotId = arry[1].Trim();
                                        results_file.Rows[curFileid]["lot_id"] = curLotId;
                                        break;
                                    case "WAFER_FLAT_NUM":
                                        results_file.Rows[curFileid]["WAFER_FLAT_NUMBER"] = arry[1].Trim();
                                        break;
                                    case "START_DATE":
                                        // A value DateTime.Parse cannot read under the current
                                        // culture is dropped without a message, leaving
                                        // TEST_STRT_DATETIME as DBNull.
                                        try
                                        {
                                            DateTime dt = DateTime.Parse(arry[1].Trim());
                                            results_file.Rows[curFileid]["TEST_STRT_DATETIME"] = dt;
                                        }
                                        catch (Exception)
                                        {

                                        }
                                        break;
                                    case "TEST_SET_ID":
                                        // Each TEST_SET_ID switches the current program. A later
                                        // one in the same file overwrites TEST_PROGRAM_NAME.
                                        curTn = arry[1].Trim();
                                        results_file.Rows[curFileid]["TEST_PROGRAM_NAME"] = curTn;
                                        // A program defined by an earlier file in this Load reuses
                                        // that file's tables and maps, so Data rows append to the
                                        // same value table and Args-* lines are skipped. This
                                        // relies on the items sitting in the same fields as
                                        // before.
                                        if (TnCol2IdNameMap.ContainsKey(curTn))
                                        {
                                            HasReadMapListFirst = true;
                                            TnCol2IdNameMap_Dt = TestInfoDs.Tables[curTn];
                                            TnCol2MapListCol_Dt = TestPointItemNamesDs.Tables[curTn];
                                            TnCol2IdNameMap_Map = TnCol2IdNameMap[curTn];
                                            TnCol2MapListCol_Map = TnCol2MapListCol[curTn];
                                        }
                                        break;
                                    case "PROBE_CARD_NUM":
                                        results_file.Rows[curFileid]["PROBE_CARD_NUMBER"] = arry[1].Trim();
                                        break;
                                    case "WAP_INFO":
                                        // The value must be exactly Opens, case-sensitive. From
                                        // here on no header key is read for the rest of the file.
                                        if (arry[1].Trim() == @"Opens")
                                            NeedReadMapList = true;
                                        break;
                                }
                                #endregion
                            }
                        }
                        else
                        {
                            #region "需讀取 Maplist 的分支"
                            // Only lines whose first field contains Map-Lists are used. The
                            // trimmed second field, compared case-sensitively, selects the line
                            // kind.
                            if (line.StartsWith(@"#")) continue;
                            string[] arry = line.Split(new char[] { ',' });
                            if (arry.Length == 0 || !arry[0].Contains(@"Map-Lists"))
                            {
                                continue;
                            }

                            switch (arry[1].Trim())
                            {
                                case "Args-Name": //讀到測試項目名行，建立該測試程序的測試項目表與測試點數據表
                                    if (!HasReadMapListFirst)
                                    {
                                        TnCol2IdNameMap_Dt = CreateTestInfo(curTn);
                                        TestInfoDs.Tables.Add(TnCol2IdNameMap_Dt);
                                        // Fields 0 to 3 are not items; on Data lines, fields 2 and
                                        // 3 are the test point name and site. Value columns start
                                        // at ordinal 16. Example: fields 4 and 5 named VT and IDS
                                        // get ids 0 and 1, rows 0 and 1 here, and columns Col_0
                                        // and Col_1 at ordinals 16 and 17.
                                        int mapListCol = 16;
                                        for (int i = 4; i < arry.Length; i++)
                                        {
                                            string itemName = arry[i].Trim();
                                            if (!TnCol2IdNameMap_Map.ContainsKey(i))
                                            {
                                                // The item id is the row count before the add, so
                                                // ids run 0, 1, 2 in field order and double as the
                                                // row indexes used by the Args-Info lines.
                                                // MAPLIST_COL_ID receives the same value.
                                                int itemId = TnCol2IdNameMap_Dt.Rows.Count;
                                                TnCol2IdNameMap_Map.Add(i, itemId);
                                                TnCol2MapListCol_Map.Add(i, mapListCol++);
                                                DataRow itemRow = TnCol2IdNameMap_Dt.NewRow();
                                                itemRow["id"] = itemId;
                                                itemRow["MAPLIST_COL_ID"] = itemId;
                                                itemRow["TestItemName"] = itemName;
                                                TnCol2IdNameMap_Dt.Rows.Add(itemRow);
                                            }
                                        }
                                        // The value table is built only once all item ids are
                                        // known, with one float column Col_<id> per item. Storing
                                        // both maps under curTn afterwards marks the program as
                                        // defined for later files.
                                        TnCol2MapListCol_Dt = GenTestPointTable(curTn, TnCol2IdNameMap_Map.Values.ToList());
                                        TestPointItemNamesDs.Tables.Add(TnCol2MapListCol_Dt);
                                        TnCol2IdNameMap[curTn] = TnCol2IdNameMap_Map;
                                        TnCol2MapListCol[curTn] = TnCol2MapListCol_Map;
                                    }
                                    break;
                                case "Args-Info1":
                                    if (!HasReadMapListFirst)
                                    {
                                        // Each field index must already be in the map from
                                        // Args-Name. A field beyond those of the name line has no
                                        // item, and the lookup throws KeyNotFoundException.
                                        for (int i = 4; i < arry.Length; i++)
                                        {
                                            TnCol2IdNameMap_Dt.Rows[TnCol2IdNameMap_Map[i]]["Args_Info1"] = arry[i].Trim();
                                        }
                                    }
                                    break;
                                case "Args-Info2":
                                    if (!HasReadMapListFirst)
                                    {
                                        for (int i = 4; i < arry.Length; i++)
                                        {
                                            // Parsed with InvariantCulture, so the decimal
                                            // separator is a dot; for example, 1.5 gives 1.5f.
                                            // Text that is not a number throws FormatException out
                                            // of Load.
                                            TnCol2IdNameMap_Dt.Rows[TnCol2IdNameMap_Map[i]]["Args_Info2"] = float.Parse(arry[i].Trim(), CultureInfo.InvariantCulture);
                                        }
                                    }
                                    break;
                                case "Args-Info3":
                                    if (!HasReadMapListFirst)
                                    {
                                        for (int i = 4; i < arry.Length; i++)
                                        {
                                            // Same parsing and index lookup as Args-Info2, stored
                                            // in Args_Info3.
                                            TnCol2IdNameMap_Dt.Rows[TnCol2IdNameMap_Map[i]]["Args_Info3"] = float.Parse(arry[i].Trim(), CultureInfo.InvariantCulture);
                                        }
                                    }
                                    break;
                                case "Data": //測試點數據行
                                    // Runs for both new and known programs. It needs a value
                                    // table, so a Data line must follow Args-Name or a TEST_SET_ID
                                    // of a known program.
                                    DataRow valueRow = TnCol2MapListCol_Dt.NewRow();
                                    // id and Info91 both take the row count before the add. This
                                    // is a 0-based sequence across all files sharing the program,
                                    // which keeps the id primary key unique.
                                    valueRow["id"] = TnCol2MapListCol_Dt.Rows.Count;
                                    valueRow["file_id"] = curFileid;
                                    valueRow["lot_id"] = curLotId;
                                    valueRow["MainList_TestPointName"] = arry[2].Trim();
                                    valueRow["Info91"] = TnCol2MapListCol_Dt.Rows.Count;
                                    valueRow["waf_site"] = curWi;
                                    // The site text is stored in the byte Site column, which the
                                    // site counting below reads back as byte.
                                    valueRow["Site"] = arry[3].Trim();
                                    for (int i = 4; i < arry.Length; i++)
                                    {
                                        // Field i goes to the ordinal recorded by Args-Name; for
                                        // example, field 5 goes to ordinal 17 (Col_1). Values are
                                        // parsed with InvariantCulture, like the Args-Info
                                        // numbers.
                                        valueRow[TnCol2MapListCol_Map[i]] = float.Parse(arry[i], CultureInfo.InvariantCulture);
                                    }
                                    TnCol2MapListCol_Dt.Rows.Add(valueRow);
                                    break;
                            }
                            #endregion
                        }
                    }
                    #region 生產結果
                    // Closed after the loop, whether reading ended at end of file or on a rejected
                    // first line.
                    sr.Close(); sr.Dispose();
                    file.Close(); file.Dispose();
                    #endregion

                    //統計每個Site的測試點數量
                    List<byte> siteList = TnCol2MapListCol_Dt == null
                        ? new List<byte>()
                        : TnCol2MapListCol_Dt.AsEnumerable().Where(p => p.Field<int>(@"file_id") == curFileid).Select(p => p.Field<byte>(@"Site")).Distinct().ToList();
                    // siteList holds the distinct Site values of this file's rows only, because
                    // the value table can also hold rows from earlier files of the same program.
                    // It is empty when no value table exists for this file.
                    foreach (byte site in siteList)
                    {
                        // Example: a file with 5 Data rows at site 1 and 4 at site 2 adds two
                        // SiteCounts rows, with Test_Count 5 and 4. Ids continue as the table's
                        // row count.
                        int siteTestCount = TnCol2MapListCol_Dt.AsEnumerable().Count(p => p.Field<int>(@"file_id") == curFileid && p.Field<byte>(@"Site") == site);
                        DataRow siteRow = site_counts.NewRow();
                        siteRow["id"] = site_counts.Rows.Count;
                        siteRow["file_id"] = curFileid;
                        siteRow["waf_site"] = curWi;
                        siteRow["Site"] = site;
                        siteRow["Test_Count"] = siteTestCount;
                        site_counts.Rows.Add(siteRow);
                    }

                    // Second Files_WaferId row for this file. All_test_counts and Site both
                    // receive the number of distinct sites, 2 in the example above, and the
                    // program count is fixed at 1.
                    DataRow count_line = results_wafer.NewRow();
                    count_line["file_id"] = curFileid;
                    count_line["All_test_program_counts"] = 1;
                    count_line["All_test_counts"] = siteList.Count;
                    count_line["Site"] = siteList.Count;
                    results_wafer.Rows.Add(count_line);

                    //為每個不重複的測試點分配id
                    List<string> testPointNames = TnCol2MapListCol_Dt == null
                        ? new List<string>()
                        : TnCol2MapListCol_Dt.AsEnumerable().Where(p => p.Field<int>(@"file_id") == curFileid).Select(p => p.Field<string>(@"MainList_TestPointName")).Distinct().ToList();
                    // Each distinct test point name of this file gets one TestPointItemNames row.
                    // Ids are the table's row count, so they continue across files and programs
                    // instead of restarting.
                    foreach (string testPointName in testPointNames)
                    {
                        int testPointInfoId = test_point_item_names.Rows.Count;
                        DataRow nameRow = test_point_item_names.NewRow();
                        nameRow["id"] = testPointInfoId;
                        nameRow["file_id"] = curFileid;
                        nameRow["lot_id"] = curLotId;
                        nameRow["waf_site"] = curWi;
                        nameRow["MainList_TestPointName"] = testPointName;
                        test_point_item_names.Rows.Add(nameRow);
                        var relatedLines = TnCol2MapListCol_Dt.AsEnumerable().Where(p => p.Field<int>(@"file_id") == curFileid && p.Field<string>(@"MainList_TestPointName") == testPointName);
                        foreach (DataRow relatedLine in relatedLines)
                        {
                            // Links every Data row of this file with this name to the new id.
                            relatedLine[@"TestPoint_Info_Id"] = testPointInfoId;
                        }
                    }

                    // Incremented only after all of this file's rows are written, which keeps the
                    // Files-row index in step for the next file.
                    ++curFileid;
                }
                else
                {
                    //檔案沒有找到
                    ReportError(fn + " 沒有找到!");
                }
            }
            #endregion
            //最後觸發加載完畢事件
            ExtractionComplete.Invoke(results, TestInfoDs, TestPointItemNamesDs);
        }

        #region 建立資料表
        //建立一個表，主要用來記錄所有加載的文件及其表頭信息
        private DataTable GenResultsFile()
        {
            // Rows are located by position through curFileid and keyed by file_id. The header keys
            // fill lot_id, TEST_STRT_DATETIME, PRODUCT_KEY, WAFER_FLAT_NUMBER, TEST_PROGRAM_NAME,
            // WAFER_ID and PROBE_CARD_NUMBER; Load fills file_name and file_nameOnly.
            DataTable tbl = new DataTable(@"Files");
            tbl.Columns.Add(@"file_id", typeof(int));
            tbl.Columns.Add(@"lot_id", typeof(string));
            tbl.Columns.Add(@"Info01", typeof(DateTime));
            tbl.Columns.Add(@"TEST_STRT_DATETIME", typeof(DateTime));
            tbl.Columns.Add(@"Info02", typeof(byte));
            tbl.Columns.Add(@"Info03", typeof(double));
            tbl.Columns.Add(@"Info04", typeof(double));
            tbl.Columns.Add(@"Info05", typeof(double));
            tbl.Columns.Add(@"Info06", typeof(short));
            tbl.Columns.Add(@"Info07", typeof(double));
            tbl.Columns.Add(@"PRODUCT_KEY", typeof(string));
            tbl.Columns.Add(@"WAFER_FLAT_NUMBER", typeof(string));
            tbl.Columns.Add(@"Info08", typeof(string));
            tbl.Columns.Add(@"TEST_PROGRAM_NAME", typeof(string));
            tbl.Columns.Add(@"Info09", typeof(string));
            tbl.Columns.Add(@"WAFER_ID", typeof(string));
            tbl.Columns.Add(@"PROBE_CARD_NUMBER", typeof(string));
            tbl.Columns.Add(@"Info10", typeof(string));
            tbl.Columns.Add(@"Info11", typeof(string));
            tbl.Columns.Add(@"Info12", typeof(string));
            tbl.Columns.Add(@"Info13", typeof(string));
            tbl.Columns.Add(@"Info14", typeof(string));
            tbl.Columns.Add(@"Info15", typeof(string));
            tbl.Columns.Add(@"Info16", typeof(string));
            tbl.Columns.Add(@"Info17", typeof(string));
            tbl.Columns.Add(@"Info18", typeof(string));
            tbl.Columns.Add(@"Info19", typeof(string));
            tbl.Columns.Add(@"Info20", typeof(string));
            tbl.Columns.Add(@"Info21", typeof(string));
            tbl.Columns.Add(@"Info22", typeof(string));
            tbl.Columns.Add(@"Info23", typeof(string));
            tbl.Columns.Add(@"Info24", typeof(string));
            tbl.Columns.Add(@"Info25", typeof(string));
            tbl.Columns.Add(@"Info26", typeof(string));
            tbl.Columns.Add(@"Info27", typeof(string));
            tbl.Columns.Add(@"Info28", typeof(string));
            tbl.Columns.Add(@"Info29", typeof(string));
            tbl.Columns.Add(@"Info30", typeof(string));
            tbl.Columns.Add(@"Info31", typeof(string));
            tbl.Columns.Add(@"_LAST_UPDATE_TIME", typeof(DateTime));
            tbl.Columns.Add(@"Info32", typeof(string));
            tbl.Columns.Add(@"Info33", typeof(string));
            tbl.Columns.Add(@"Info34", typeof(string));
            tbl.Columns.Add(@"Info35", typeof(string));
            tbl.Columns.Add(@"file_nameOnly", typeof(string));
            tbl.Columns.Add(@"file_name", typeof(string));
            tbl.Columns.Add(@"Info36", typeof(bool));
            tbl.Columns.Add(@"Info37", typeof(bool));
            tbl.Columns.Add(@"Info38", typeof(DateTime));
            tbl.Columns.Add(@"Info39", typeof(long));
            tbl.Columns.Add(@"Info40", typeof(long));
            tbl.Columns.Add(@"Info41", typeof(string));
            // New rows get an empty string in Info41 instead of DBNull.
            tbl.Columns[@"Info41"].DefaultValue = "";
            tbl.Columns.Add(@"Info42", typeof(string));

            tbl.PrimaryKey = new DataColumn[] { tbl.Columns["file_id"] };//定义file_id列为主键
            return tbl;
        }

        //每個文件中所有不重複的測試點
        private DataTable GenTestPointItemNames()
        {
            // Filled after each file with one row per distinct test point name. The same name in
            // different files gets separate rows.
            DataTable tbl = new DataTable(@"TestPointItemNames");
            tbl.Columns.Add(@"id", typeof(int));
            tbl.Columns.Add(@"file_id", typeof(int));
            tbl.Columns.Add(@"lot_id", typeof(string));
            tbl.Columns.Add(@"waf_site", typeof(byte));
            tbl.Columns.Add(@"All_test_program_counts", typeof(byte));
            tbl.Columns.Add(@"TEST_STRT_DATETIME", typeof(DateTime));
            tbl.Columns.Add(@"MainList_TestPointName", typeof(string));
            tbl.Columns.Add(@"_LAST_UPDATE_TIME", typeof(DateTime));
            tbl.Columns.Add(@"Test_Count", typeof(ushort));
            tbl.Columns.Add(@"Info43", typeof(ushort));
            tbl.Columns.Add(@"Info44", typeof(ushort));
            tbl.Columns.Add(@"Info45", typeof(ushort));
            tbl.Columns.Add(@"Info46", typeof(ushort));
            tbl.Columns.Add(@"Info47", typeof(string));
            tbl.Columns.Add(@"Info48", typeof(string));
            tbl.Columns.Add(@"Info49", typeof(string));
            tbl.Columns.Add(@"Info33", typeof(string));
            tbl.Columns.Add(@"Info34", typeof(string));
            tbl.Columns.Add(@"Info50", typeof(long));
            tbl.Columns.Add(@"Info51", typeof(long));
            tbl.Columns.Add(@"Info39", typeof(long));
            tbl.Columns.Add(@"Info40", typeof(long));
            return tbl;
        }

        // 创建一个files and wafer的表
        private DataTable GenResultsWafer()
        {
            // Receives two rows per loaded file, so file_id has no key constraint here.
            DataTable tbl = new DataTable(@"Files_WaferId");
            tbl.Columns.Add(@"file_id", typeof(int));
            tbl.Columns.Add(@"waf_site", typeof(byte));
            tbl.Columns.Add(@"All_test_program_counts", typeof(byte));
            tbl.Columns.Add(@"All_test_counts", typeof(byte));
            tbl.Columns.Add(@"Site", typeof(string));
            tbl.Columns.Add(@"Info52", typeof(string));
            tbl.Columns.Add(@"Info53", typeof(string));
            tbl.Columns.Add(@"Info54", typeof(string));
            tbl.Columns.Add(@"Info55", typeof(string));
            tbl.Columns.Add(@"Info56", typeof(string));
            tbl.Columns.Add(@"Info57", typeof(string));
            tbl.Columns.Add(@"Info58", typeof(string));
            tbl.Columns.Add(@"Info59", typeof(string));
            tbl.Columns.Add(@"Info60", typeof(string));
            tbl.Columns.Add(@"Info61", typeof(string));
            tbl.Columns.Add(@"Info62", typeof(string));
            tbl.Columns.Add(@"Info63", typeof(string));
            tbl.Columns.Add(@"Info64", typeof(string));
            tbl.Columns.Add(@"Info65", typeof(string));
            tbl.Columns.Add(@"Info66", typeof(string));
            tbl.Columns.Add(@"Info67", typeof(string));
            return tbl;
        }

        private DataTable GenTestPointValues()
        {
            DataTable tbl = new DataTable(@"TestPointValues");
            tbl.Columns.Add(@"id", typeof(long));
            tbl.Columns.Add(@"file_id", typeof(int));
            tbl.Columns.Add(@"MainList_TestPointName", typeof(string));
            tbl.Columns.Add(@"waf_site", typeof(byte));
            tbl.Columns.Add(@"Site", typeof(byte));
            tbl.Columns.Add(@"Info68", typeof(short));
            tbl.Columns.Add(@"Info69", typeof(double));
            tbl.Columns.Add(@"Info70", typeof(ushort));
            tbl.Columns.Add(@"Info71", typeof(double));
            tbl.Columns.Add(@"Info72", typeof(string));
            tbl.PrimaryKey = new DataColumn[] { tbl.Columns["id"] };
            return tbl;
        }

        //每個Site的測試點數量
        private DataTable GenSiteCounts()
        {
            // Load adds one row per distinct site per file, with id set to the row count so the
            // primary key stays unique.
            DataTable tbl = new DataTable(@"SiteCounts");
            tbl.Columns.Add(@"id", typeof(long));
            tbl.Columns.Add(@"file_id", typeof(int));
            tbl.Columns.Add(@"MainList_TestPointName", typeof(int));
            tbl.Columns.Add(@"waf_site", typeof(byte));
            tbl.Columns.Add(@"Site", typeof(byte));
            tbl.Columns.Add(@"Test_Count", typeof(ushort));
            tbl.Columns.Add(@"Info43", typeof(ushort));
            tbl.Columns.Add(@"Info44", typeof(ushort));
            tbl.Columns.Add(@"Info45", typeof(ushort));
            tbl.Columns.Add(@"Info46", typeof(ushort));
            tbl.PrimaryKey = new DataColumn[] { tbl.Columns["id"] };
            return tbl;
        }

        private DataTable GenTestItemValues()
        {
            DataTable tbl = new DataTable(@"TestItemValues");
            tbl.Columns.Add(@"id", typeof(long));
            tbl.Columns.Add(@"file_id", typeof(int));
            tbl.Columns.Add(@"MainList_TestPointName", typeof(int));
            tbl.Columns.Add(@"waf_site", typeof(byte));
            tbl.Columns.Add(@"Site", typeof(byte));
            tbl.Columns.Add(@"MAPLIST_COL_ID", typeof(ushort));
            tbl.Columns.Add(@"Info73", typeof(double));
            tbl.Columns.Add(@"Info74", typeof(ushort));
            tbl.Columns.Add(@"Info75", typeof(ushort));
            tbl.Columns.Add(@"Info76", typeof(ushort));
            tbl.Columns.Add(@"TestItemName", typeof(string));
            tbl.Columns.Add(@"Info77", typeof(string));
            tbl.Columns.Add(@"Info78", typeof(string));
            tbl.Columns.Add(@"Info79", typeof(byte));
            tbl.Columns.Add(@"Info80", typeof(float));
            tbl.Columns.Add(@"Info81", typeof(float));
            tbl.Columns.Add(@"Info82", typeof(float));
            tbl.Columns.Add(@"Info83", typeof(float));
            tbl.Columns.Add(@"Info84", typeof(float));
            tbl.PrimaryKey = new DataColumn[] { tbl.Columns["id"] };
            return tbl;
        }

        //某個測試程序的所有測試項目信息
        public DataTable CreateTestInfo(string ProgName)
        {
            // The table takes the program name so TEST_SET_ID can find it again through
            // TestInfoDs.Tables[curTn]. It holds one row per item, with id equal to the row index.
            DataTable tbl = new DataTable(ProgName);
            tbl.Columns.Add(@"id", typeof(int));
            tbl.Columns.Add(@"MAPLIST_COL_ID", typeof(ushort));
            tbl.Columns.Add(@"TestItemName", typeof(string));
            tbl.Columns.Add(@"Info85", typeof(string));
            tbl.Columns.Add(@"Info73", typeof(double));
            tbl.Columns.Add(@"Info86", typeof(decimal));
            tbl.Columns.Add(@"Info87", typeof(decimal));
            tbl.Columns.Add(@"Info88", typeof(decimal));
            // Args_Info2 and Args_Info3 hold the floats from the Args-Info2 and Args-Info3 lines;
            // Args_Info1 holds the text from Args-Info1.
            tbl.Columns.Add(@"Args_Info2", typeof(float));
            tbl.Columns.Add(@"Args_Info3", typeof(float));
            tbl.Columns.Add(@"Args_Info1", typeof(string));
            tbl.Columns.Add(@"Info89", typeof(float));
            tbl.Columns.Add(@"Info90", typeof(float));
            tbl.PrimaryKey = new DataColumn[] { tbl.Columns["id"] };
            return tbl;
        }

        //某個測試程序的測試點數據表，每個測試項目佔一列
        private DataTable GenTestPointTable(string tableName, List<int> itemIds = null)
        {
            // Named after the program, like its item table, and found through
            // TestPointItemNamesDs.Tables[curTn].
            DataTable tbl = new DataTable(tableName);
            tbl.Columns.Add(@"id", typeof(long));
            tbl.Columns.Add(@"file_id", typeof(int));
            tbl.Columns.Add(@"TestPoint_Info_Id", typeof(int));
            tbl.Columns.Add(@"lot_id", typeof(string));
            tbl.Columns.Add(@"MainList_TestPointName", typeof(string));
            tbl.Columns.Add(@"Info91", typeof(ushort));
            tbl.Columns.Add(@"waf_site", typeof(byte));
            tbl.Columns.Add(@"Site", typeof(byte));
            tbl.Columns.Add(@"Info92", typeof(uint));
            tbl.Columns.Add(@"Info93", typeof(uint));
            tbl.Columns.Add(@"Info94", typeof(short));
            tbl.Columns.Add(@"Info95", typeof(short));
            tbl.Columns.Add(@"Info96", typeof(double));
            tbl.Columns.Add(@"Info97", typeof(ushort));
            tbl.Columns.Add(@"Info98", typeof(string));
            tbl.Columns.Add(@"Info99", typeof(string));
            // Index 3 is lot_id.
            tbl.Columns[3].AllowDBNull = true;
            // With itemIds null, only the sixteen fixed columns exist; Load always passes the ids.
            // Each Col_<id> follows the fixed columns, so the n-th item column sits at ordinal
            // 16+n.
            if (itemIds != null)
            {
                foreach (int itemId in itemIds)
                {
                    tbl.Columns.Add(@"Col_" + itemId.ToString(), typeof(float));
                }
            }
            // id must be unique. Load gives each Data row the current row count, which holds as
            // long as rows are only appended.
            tbl.PrimaryKey = new DataColumn[] { tbl.Columns["id"] };
            return tbl;
        }
        #endregion
    }
}
