/*
 * Exports wafer maps grouped by lot, writing one Excel workbook per lot. Export fixes up
 * FolderName and then ExportExcelMap calls WriteExcelMap once for each lot in WaferMapsDict.
 * WriteExcelMap builds a consolidated table with one row per wafer plus an average row, collects
 * each wafer's map table into a DataSet, and passes everything to MapWriter. Bin columns come from
 * a per-program config file read by GetLocalBinConfigDict when that file yields entries; otherwise
 * they come from the bins each wafer reports. The events are raised without a null check, so
 * handlers must be attached before Export runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Dalderen
{
    /// <summary>
    /// Receives FolderName, which by then ends with a backslash.
    /// </summary>
    public delegate void ExtractCompleteEventHandler(String SavedFolder);

    public class MapExporter : IDisposable
    {
        public event ProgressChangedEventHandler ProgressChanged;
        public event ExtractCompleteEventHandler ExtractionComplete;
        public event ErrorHappendEventHandler ReportError;

        public MapExporter()
        {
            Title = "Export Excel";
            Desc = "Export wafer map in new Excel format";
            FileExtFilter = "EXCEL|*.xlsx";
            // This value is passed unchanged to MapWriter.WriteLotWaferMap.
            IsMapInSameSheet = true;
        }

        public String Title { get; set; }
        public String Desc { get; set; }
        public string FileExtFilter { get; set; }
        /// <summary>
        /// Used as a plain string prefix for output paths, so it must be set, and must be non-null,
        /// before Export is called.
        /// </summary>
        public string FolderName { get; set; }
        public bool IsMapInSameSheet { get; set; }
        /// <summary>
        /// Passed to MapWriter only when the lot holds Bin maps.
        /// </summary>
        public int OriginLocation { get; set; }
        /// <summary>
        /// Keyed by lot id. Each list becomes one workbook named after its key, and the first wafer
        /// in a list supplies the lot-wide settings.
        /// </summary>
        public Dictionary<string, List<WaferMapData>> WaferMapsDict { get; set; }
        private Dictionary<ushort, string> ValZoneDict = new Dictionary<ushort, string>();

        private int CurrMapIdx = 0;

        private void WriteExcelMap(string CurrLot, List<WaferMapData> MapList, string fileName)
        {
            // An empty list writes no file and raises no event.
            if (MapList.Count > 0)
            {
                bool IsError = false;

                #region Init Variable
                // The program name comes from the first wafer's JOB_NAM entry. A non-empty result
                // replaces both the bin names and the bin column set for the whole lot.
                Dictionary<ushort, string> BinConfigDict = GetLocalBinConfigDict(MapList[0].LotInfoDict.ContainsKey("JOB_NAM") ? MapList[0].LotInfoDict["JOB_NAM"] : "");
                System.Data.DataSet NewExcel = new System.Data.DataSet();
                Dictionary<string, string> LotInfoDict = new Dictionary<string, string>();
                List<Dictionary<string, string>> WaferInfoDict_List = new List<Dictionary<string, string>>();
                List<Dictionary<ushort, int>> BinSumDict_List = new List<Dictionary<ushort, int>>();
                Dictionary<ushort, string> BinNameDict = new Dictionary<ushort, string>();
                List<ushort> PassBinList = new List<ushort>();
                List<string> HeaderList = new List<string>();

                // Columns 0 to 9 are fixed. UpdateBinSumTableStruct appends the bin columns from
                // index 10 on, and both the average row and its loop below depend on this layout.
                System.Data.DataTable ConsolidatedSumTable = new System.Data.DataTable();
                ConsolidatedSumTable.Columns.Add("LOT", typeof(String));
                ConsolidatedSumTable.Columns.Add("WaferID", typeof(String));
                ConsolidatedSumTable.Columns.Add("Tester", typeof(String));
                ConsolidatedSumTable.Columns.Add("Probe_Card", typeof(String));
                ConsolidatedSumTable.Columns.Add("Start_Time", typeof(String));
                ConsolidatedSumTable.Columns.Add("End_Time", typeof(String));
                ConsolidatedSumTable.Columns.Add("Test_Prog", typeof(String));
                ConsolidatedSumTable.Columns.Add("Test_Code", typeof(String));
                ConsolidatedSumTable.Columns.Add("Total", typeof(String));
                ConsolidatedSumTable.Columns.Add("Yield", typeof(String));

                // Layout is minX, maxX, minY, maxY. For example, wafers spanning X -5..20 and
                // -3..22 give MapSize[0] = -5 and MapSize[1] = 22. The maxima start at 0 and only
                // grow, while the minima are reset from the first wafer.
                short[] MapSize = new short[4] { 0, 0, 0, 0 };
                MapWriter MapWriterObj = new MapWriter();
                MapWriterObj.MapType = MapList[0].MapType;
                // Copied so the totals added below don't change the first wafer's own dictionary.
                LotInfoDict = MapList[0].LotInfoDict.ToDictionary(p => p.Key, p => p.Value);
                BinNameDict = MapList[0].BinNameDict;
                if (BinConfigDict != null && BinConfigDict.Count > 0)
                {
                    BinNameDict = BinConfigDict;
                }
                #endregion
                
                if (!IsError)
                {
                    #region Process Merging Map Indicator
                    // Counts the wafers in the lot.
                    LotInfoDict["TotalPcs"] = MapList.Count.ToString();
                    #endregion

                    #region Process Generating Consolidated Bin Sum Table
                    int TotalTested = 0, TotalPass = 0, TotalFail = 0, i = 0;
                    double TotalYield = 0.0;
                    Dictionary<ushort, uint> BinSummaryDict = new Dictionary<ushort,uint>();
                    foreach (WaferMapData wMap in MapList)
                    {
                        #region Adding local bin result
                        TotalTested += (int)wMap.TotalCount;
                        TotalPass += (int)wMap.GoodCount;
                        TotalFail += (int)wMap.FailCount;
                        

                        //Get Map Max and Min. Note: used for WaferMap only. Others type can ignore
                        //Assume all wafer size are same
                        if (wMap.MaxXCoord > MapSize[1]) MapSize[1] = wMap.MaxXCoord;
                        // Comparing by reference against MapList[0] seeds the minimum from the
                        // first wafer, even if it is positive.
                        if (wMap == MapList[0] || wMap.MinXCoord < MapSize[0]) MapSize[0] = wMap.MinXCoord;
                        if (wMap.MaxYCoord > MapSize[3]) MapSize[3] = wMap.MaxYCoord;
                        if (wMap == MapList[0] || wMap.MinYCoord < MapSize[2]) MapSize[2] = wMap.MinYCoord;

                        //For Die display in Map
                        BinSumDict_List.Add(new Dictionary<ushort, int>(wMap.BinSumDict));
                        foreach (ushort Bin in wMap.PassBinList)
                        {
                            if (!PassBinList.Contains(Bin)) PassBinList.Add(Bin);
                        }

                        WaferInfoDict_List.Add(new Dictionary<string, string>(wMap.WaferInfoDict));
                        // Add throws if a wafer's info already has a Total key. That throw happens
                        // outside the try below, so it leaves Export.
                        WaferInfoDict_List[WaferInfoDict_List.Count - 1].Add("Total", wMap.TotalCount.ToString());
                        if (wMap.MapType == MapTypes.Bin)
                        {
                            WaferInfoDict_List[WaferInfoDict_List.Count - 1].Add("Retest", wMap.RetestCount.ToString());
                            WaferInfoDict_List[WaferInfoDict_List.Count - 1].Add("Good", wMap.GoodCount.ToString());
                            WaferInfoDict_List[WaferInfoDict_List.Count - 1].Add("Fail", wMap.FailCount.ToString());
                        }
                        // Called for every wafer, so bins first seen on a later wafer still get a
                        // column. Rows added earlier show the column default of "0".
                        UpdateBinSumTableStruct(ConsolidatedSumTable, wMap.PassBinList, wMap.BinSumDict, BinConfigDict);


                        System.Data.DataRow NewRow = ConsolidatedSumTable.NewRow();
                        NewRow["LOT"] = wMap.LOT_ID;
                        NewRow["WaferID"] = wMap.WAFER_ID;
                        if (wMap.LotInfoDict.ContainsKey("NODE_NAM")) NewRow["Tester"] = wMap.LotInfoDict["NODE_NAM"];
                        if (wMap.WaferInfoDict.ContainsKey("CARD_ID")) NewRow["Probe_Card"] = wMap.WaferInfoDict["CARD_ID"];
                        if (wMap.WaferInfoDict.ContainsKey("START_T")) NewRow["Start_Time"] = wMap.WaferInfoDict["START_T"].ToString();
                        if (wMap.WaferInfoDict.ContainsKey("FINISH_T")) NewRow["End_Time"] = wMap.WaferInfoDict["FINISH_T"].ToString();
                        if (wMap.LotInfoDict.ContainsKey("JOB_NAM")) NewRow["Test_Prog"] = wMap.LotInfoDict["JOB_NAM"];
                        if (wMap.LotInfoDict.ContainsKey("TEST_COD")) NewRow["Test_Code"] = wMap.LotInfoDict["TEST_COD"];

                        //Processing Yield here
                        NewRow["Yield"] = "N/A";
                        NewRow["Total"] = wMap.TotalCount.ToString();
                        // A wafer with TotalCount 0 keeps "N/A" and adds nothing to TotalYield,
                        // but it still counts in the divisor of the average below.
                        if (wMap.TotalCount != 0)
                        {
                            NewRow["Yield"] = (wMap.GoodCount * 100.0 / wMap.TotalCount).ToString("0.00");
                            TotalYield += (wMap.GoodCount * 100.0 / wMap.TotalCount);
                        }


                        //Each new Bin column will preset as 0 when creating Column. Next line will update the actual value
                        foreach (ushort Sts in wMap.BinSumDict.Keys)
                        {
                            // With a bin config, bins missing from it get no column, but they are
                            // still summed into BinSummaryDict.
                            if (ConsolidatedSumTable.Columns.Contains("Bin" + Sts.ToString())) NewRow["Bin" + Sts.ToString()] = wMap.BinSumDict[Sts].ToString();
                            if (BinSummaryDict.ContainsKey(Sts))
                            {
                                // Holds the pooled die count per bin across all wafers, for the
                                // average row.
                                BinSummaryDict[Sts] = BinSummaryDict[Sts] + (uint)wMap.BinSumDict[Sts];
                            }
                            else
                            {
                                BinSummaryDict[Sts] = (uint)wMap.BinSumDict[Sts];
                            }
                        }

                        ConsolidatedSumTable.Rows.Add(NewRow);

                        // The lot id is prefixed and colons are removed because Excel sheet names
                        // can't contain colons. The rename changes the wafer's own table, so a
                        // second export would prefix it again.
                        wMap.MapTable.TableName = wMap.LOT_ID + "-" + wMap.MapTable.TableName;
                        wMap.MapTable.TableName = wMap.MapTable.TableName.Replace(":", "");
                        // A DataSet rejects two tables with the same name, so renamed map tables
                        // must be unique within the lot.
                        NewExcel.Tables.Add(wMap.MapTable);

                        #endregion
                    }
                    LotInfoDict["TotalTested"] = TotalTested.ToString();
                    LotInfoDict["TotalPass"] = TotalPass.ToString();
                    LotInfoDict["TotalFail"] = TotalFail.ToString();
                    // This is the mean of per-wafer yields, not the pooled yield. Wafers with
                    // 90/100 and 10/10 good give (90 + 100) / 2 = 95.00%, while pooled it would be
                    // 100/110.
                    LotInfoDict["AvgYield"] = (TotalYield / MapList.Count).ToString("0.00") + "%";
                    System.Data.DataRow RowAvg = ConsolidatedSumTable.NewRow();
                    RowAvg[0] = "Average";
                    // Index 8 is Total and index 9 is Yield. Index 0 carries the "Average" label
                    // in the LOT column.
                    RowAvg[8] = TotalTested.ToString();
                    RowAvg[9] = LotInfoDict["AvgYield"];
                    for (int Index = 10; Index < ConsolidatedSumTable.Columns.Count; Index++)
                    {
                        // Recovers the bin number from the column name, so "Bin12" gives 12.
                        ushort Bin = ushort.Parse(ConsolidatedSumTable.Columns[Index].ColumnName.Replace("Bin", "").Trim());
                        // Each bin's share of all tested dies in the lot. For example, 30 dies of
                        // bin 5 out of 200 tested gives 15.00%.
                        if (BinSummaryDict.ContainsKey(Bin)) RowAvg[Index] = ((BinSummaryDict[Bin]) * 100.0 / TotalTested).ToString("0.00") + "%";
                        else RowAvg[Index] = "0.00%";
                    }
                    ConsolidatedSumTable.Rows.Add(RowAvg);
                    #endregion

                    #region Exporting session

                    String LocalFileName = fileName;
                    try
                    {
                        // The map type is taken from the first wafer only. Non-Bin lots report an
                        // error and write no file.
                        if (MapList[0].MapType == MapTypes.Bin)
                        {
                            MapWriterObj.OriginLocation = OriginLocation;
                            MapWriterObj.WriteLotWaferMap(LocalFileName, LotInfoDict, ConsolidatedSumTable, WaferInfoDict_List, NewExcel, BinSumDict_List, PassBinList, BinNameDict, MapSize, IsMapInSameSheet);
                        }
                        else
                        {
                            ReportError("Error, this PlugIn only applicable for WaferMap, please use default Excel format [2nd button] for ParametricMap & StackedMap exportation.");
                        }
                    }
                    catch (Exception Ex)
                    {
                        IsError = true;
                        String Msg = Ex.ToString();
                        ReportError(Ex.Message);
                    }

                    MapWriterObj = null;
                    // Clearing the tables detaches the wafers' map tables, since a DataTable can
                    // belong to only one DataSet at a time.
                    NewExcel.Tables.Clear();
                    NewExcel.Dispose();


                    #endregion
                }
            }
        }


        /// <summary>
        /// Reads "bin,name" lines from a file named after the program, under the current directory.
        /// Blank lines, lines without a comma and lines with a non-numeric bin are skipped, and the
        /// first name for a repeated bin wins. For example, "3, Open" maps 3 to "Open". A missing
        /// file returns an empty dictionary, which callers treat as no config.
        /// </summary>
        private Dictionary<ushort, string> GetLocalBinConfigDict(string ProgramName)
        {
            Dictionary<ushort, string> BinConfigDict = new Dictionary<ushort, string>();
            String FullPath = Environment.CurrentDirectory + "\\PlugIn\\MapExporter\\BinConfig\\" + ProgramName + ".txt";
            if (File.Exists(FullPath))
            {
                FileStream fs = new FileStream(FullPath, FileMode.Open, FileAccess.Read);
                StreamReader sr = new StreamReader(fs);

                String Linestr = "";
                while ((Linestr = sr.ReadLine()) != null)
                {
                    Linestr = Linestr.Trim();
                    if (!String.IsNullOrEmpty(Linestr))
                    {
                        String[] dataArr = Linestr.Split(new char[] { ',' });
                        // Only the first two fields are used, and any further fields are ignored.
                        if (dataArr.Length > 1)
                        {
                            try
                            {
                                ushort Key = ushort.Parse(dataArr[0].Trim());
                                if (!BinConfigDict.ContainsKey(Key)) BinConfigDict.Add(Key, dataArr[1].Trim());
                            }
                            catch (Exception)
                            {
                            }

                        }
                    }
                }
                sr.Close();
                sr.Dispose();
                fs.Close();
                fs.Dispose();
            }
            return BinConfigDict;
        }

        /// <summary>
        /// Only ever adds columns, each of type String with default "0". Adding a bin twice is
        /// harmless because of the Contains check.
        /// </summary>
        private void UpdateBinSumTableStruct(System.Data.DataTable dt, List<ushort> PassBinList, Dictionary<ushort, int> BinSumDict, Dictionary<ushort, string> BinConfigDict)
        {
            List<ushort> BinList = BinSumDict.Keys.ToList<ushort>();

            //Populate all pass bin in
            foreach (ushort Pass in PassBinList)
            {
                BinList.Add(Pass);
            }

            // Sorting puts new bin columns in ascending order within this call. Bins added by
            // later wafers still land after the earlier columns.
            BinList.Sort();

            if (BinConfigDict != null && BinConfigDict.Count > 0)
            {
                // A config replaces the wafer's own bins, so columns follow the config
                // dictionary's key order instead.
                BinList = BinConfigDict.Keys.ToList<ushort>();
            }

            foreach (ushort Tag in BinList)
            {
                if (!dt.Columns.Contains("Bin" + Tag.ToString()))
                {
                    dt.Columns.Add("Bin" + Tag.ToString(), typeof(String));
                    dt.Columns["Bin" + Tag.ToString()].DefaultValue = "0";
                }
            }
        }

        public void ExportExcelMap()
        {
            foreach (string lotId in WaferMapsDict.Keys)
            {
                // Relies on FolderName already ending with a backslash, which Export guarantees
                // but a direct call does not.
                String fileName = FolderName + @"" + lotId + ".xlsx";
                WriteExcelMap(lotId, WaferMapsDict[lotId], fileName);
            }
            
        }

        public void Export()
        {
            //------------ Check if folder path format is right ------------
            if (!FolderName.EndsWith(@"\")) FolderName += @"\";
            //------------ End of check if folder path format is right ------------
            if (WaferMapsDict != null && WaferMapsDict.Count > 0)
            {
                ExportExcelMap();
                // Raised even when some lots reported errors along the way.
                ExtractionComplete(FolderName);
            }
            else
            {
                ReportError("Warning, No map objects found!");
            }
        }

        public void Dispose()
        {
            // Clears the caller's dictionary itself, not a copy. WaferMapsDict must be non-null
            // here.
            WaferMapsDict.Clear();
        }
    }
}
