/*
 * Builds per-lot summary rows in the shared DataStore tables and holds the form's small helpers
 * for test selection, file checks, paths, updates and user messages. AggregateAllLots walks
 * LotInfoTable and, for each lot, calls AggregateBinInfo twice (with 'H' and 'S') and then
 * AggregateTestCounts. Each of these sums the lot's detail rows per key and appends one summary
 * row per key, with subLotIndex and waferIndex set to 255. PopulateWaferInfo adds WaferInfoTable
 * rows from CurrentRawdataTable, PartCountTable and LotInfoTable. HandleLoadResult chooses between
 * ShowMessage, ShowWarning and ApplyUpdate from DataStore's error state after a load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using NPOI.HPSF;
using NPOI.HSSF.UserModel;
using NPOI.POIFS.FileSystem;
using MathNet.Numerics.Interpolation;
using Microsoft.Win32;
using NPOI.SS.UserModel;
using Newtonsoft.Json;
using System.Web.Services.Protocols;

namespace Ixranix
{
    public partial class Form1 : Form
    {
        #region Methods

        /// <summary>
        /// Appends summary bin rows for one lot and one newBinCode1 value, merging all of that
        /// lot's rows that share a newBinCode. Summing goes through dictionaries keyed by bin code,
        /// so the output has one row per distinct code. Example: rows with code 3 and counts 10 and
        /// 5 give one code-3 row with Count 15.
        /// </summary>
        private void AggregateBinInfo(int lotIndex, char dataType)
        {
            string strFilter = "lotIndex=" + lotIndex;
            // Rows with subLotIndex=255 are the summary rows this method writes, so this filter
            // finds a summary left by an earlier call.
            string strFilterOrgBin = strFilter + " and subLotIndex=255 and newBinCode1='" + dataType + "'";
            string strFilterNewBin = strFilter + " and newBinCode1='" + dataType + "'";
            //检查表中是否已有相关的Bin记录
            object cc = DataStore.BinInfoTable.Compute("Count(rid)", strFilterOrgBin);
            object ob = DataStore.BinInfoTable.Compute("Count(rid)", strFilterNewBin);
            // Work is done only when no summary rows exist yet and at least one detail row
            // matches, so calling it again for the same lot and type adds nothing.
            if ((string.IsNullOrEmpty(cc.ToString()) || uint.Parse(cc.ToString()) == 0) && (!string.IsNullOrEmpty(ob.ToString()) && uint.Parse(ob.ToString()) != 0))
            {
                Dictionary<UInt16, UInt32> sbDict = new Dictionary<ushort, uint>();
                Dictionary<ushort, string> bNameDict = new Dictionary<ushort, string>();
                Dictionary<ushort, char> bTypeDict = new Dictionary<ushort, char>();
                // The selected rows include every row of the lot with this type, including any
                // with subLotIndex 255.
                DataRow[] drs = DataStore.BinInfoTable.Select(strFilter + " and newBinCode1='" + dataType + "'", "newBinCode");
                if (drs.Length > 0)
                {
                    foreach (DataRow dr in drs)
                    {
                        // These unboxing casts need the columns to hold exactly UInt16, UInt32 and
                        // char values, or they throw InvalidCastException.
                        UInt16 binCode = (UInt16)dr["newBinCode"];
                        UInt32 binCount = (UInt32)dr["Count"];

                        char tempBinType = (char)dr["newBinCode1"];
                        string tempBinName = dr["newBinName"].ToString();
                        if (sbDict.ContainsKey(binCode))
                        {
                            sbDict[binCode] += binCount;
                        }
                        else
                        {
                            // The name and type are taken from the first row seen for a code;
                            // later rows with the same code add only their count.
                            sbDict[binCode] = binCount;

                            bNameDict[binCode] = tempBinName;
                            bTypeDict[binCode] = tempBinType;
                        }

                    }

                    foreach (UInt16 key in sbDict.Keys)
                    {
                        DataRow dr1 = DataStore.BinInfoTable.NewRow();
                        // rid is the row count before the add, so rows added in this loop get
                        // consecutive ids, e.g. 40, 41, 42 when the table held 40 rows.
                        dr1["rid"] = DataStore.BinInfoTable.Rows.Count;
                        dr1["lotIndex"] = lotIndex;
                        dr1["subLotIndex"] = 255;
                        dr1["waferIndex"] = 255;
                        dr1["newBinCode"] = key;
                        dr1["newBinCode1"] = dataType;
                        dr1["Count"] = sbDict[key];
                        dr1["newBinCode1"] = bTypeDict[key];
                        dr1["newBinName"] = bNameDict[key];
                        DataStore.BinInfoTable.Rows.Add(dr1);
                    }

                }

            }

        }

        /// <summary>
        /// Appends summary rows for one lot in TestCountTable, one per TestIndex, with hardNewBin
        /// and softNewBin each summed over every row of the lot that has that index.
        /// </summary>
        private void AggregateTestCounts(int lotIndex)
        {
            string strFilter = "lotIndex=" + lotIndex;
            string strFilter1 = strFilter + " and hardNewBin > 0";
            string strFilter2 = strFilter + " and softNewBin > 0";
            //检查表中是否已有相关的Bin记录
            object cc = DataStore.TestCountTable.Compute("Count(rid)", strFilter1);
            object ob = DataStore.TestCountTable.Compute("Count(rid)", strFilter2);
            // Goes ahead only when the string of the first Compute result is empty and the
            // softNewBin count is non-zero.
            if (string.IsNullOrEmpty(cc.ToString()) && (!string.IsNullOrEmpty(ob.ToString()) && uint.Parse(ob.ToString()) != 0))
            {
                Dictionary<UInt32, UInt32> hcountDict = new Dictionary<uint, uint>();
                Dictionary<UInt32, UInt32> scountDict = new Dictionary<uint, uint>();
                Dictionary<UInt32, string> testNameDict = new Dictionary<uint, string>();
                Dictionary<UInt32, string> testNumDict = new Dictionary<uint, string>();
                Dictionary<UInt32, char> testTypeDict = new Dictionary<uint, char>();
                // Sorting by TestIndex makes the first row of each index the one whose name,
                // number and type are kept.
                DataRow[] drs = DataStore.TestCountTable.Select(strFilter, "TestIndex");
                if (drs.Length > 0)
                {
                    foreach (DataRow dr in drs)
                    {
                        // The casts need TestIndex, hardNewBin and softNewBin to hold UInt32 and
                        // testType to hold char.
                        UInt32 testIndex = (UInt32)dr["TestIndex"];                       
                        UInt32 hardNewBin = (UInt32)dr["hardNewBin"];
                        UInt32 softNewBin = (UInt32)dr["softNewBin"];

                        char testType = (char)dr["testType"];
                        string testName = dr["testName"].ToString();
                        string testNum = dr["testNum"].ToString();

                        if (hcountDict.ContainsKey(testIndex))
                        {
                            hcountDict[testIndex] += hardNewBin;
                            scountDict[testIndex] += softNewBin;                          
                        }
                        else
                        {
                            hcountDict[testIndex] = hardNewBin;
                            scountDict[testIndex] = softNewBin;
                            testNameDict[testIndex] = testName;
                            testNumDict[testIndex] = testNum;
                            testTypeDict[testIndex] = testType;
                        }

                    }
                    // hcountDict and scountDict always get the same keys, so iterating one is
                    // enough to read both.
                    foreach (UInt32 key in hcountDict.Keys)
                    {
                        DataRow dr1 = DataStore.TestCountTable.NewRow();
                        dr1["rid"] = DataStore.TestCountTable.Rows.Count;
                        dr1["lotIndex"] = lotIndex;
                        dr1["subLotIndex"] = 255;
                        dr1["waferIndex"] = 255;
                        dr1["TestIndex"] = key;                       
                        dr1["testType"] = testTypeDict[key];
                        dr1["hardNewBin"] = hcountDict[key];
                        dr1["softNewBin"] = scountDict[key];
                        dr1["testNum"] = testNumDict[key];
                        dr1["testName"] = testNameDict[key];
                        DataStore.TestCountTable.Rows.Add(dr1);
                    }

                }

            }

        }

        /// <summary>
        /// Runs both bin aggregations and then the test-count aggregation for every lot; lotIndex
        /// must be stored as int in LotInfoTable.
        /// </summary>
        private void AggregateAllLots()
        {
            foreach (DataRow dr in DataStore.LotInfoTable.Rows)
            {
                int lotIndex = (int)dr["lotIndex"];
                AggregateBinInfo(lotIndex,'H');
                AggregateBinInfo(lotIndex,'S');
                AggregateTestCounts(lotIndex);
            }
        }

        /// <summary>
        /// When AppConfig.TestSelectionDict has a non-empty list for the current test table,
        /// removes from SelectedTestsForChart each row whose position in CurrentTestInfoTable is
        /// not in that list.
        /// </summary>
        public void RestoreDefaultTestsForAnalysis()
        {
            string testTableName = CurrentTestInfoTable.TableName;
            if (AppConfig.TestSelectionDict.ContainsKey(testTableName)) {
                if (AppConfig.TestSelectionDict[testTableName].Count > 0)
                {
                    // Walking from the last index down means each RemoveAt does not shift rows
                    // that have not been checked yet.
                    for (int i = CurrentTestInfoTable.Rows.Count - 1; i >= 0; i--)
                    {
                        if (!AppConfig.TestSelectionDict[testTableName].Contains(i))
                        {
                            SelectedTestsForChart.Rows.RemoveAt(i);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Works only when DataStore.TestInfoTables holds exactly one table, and keeps only the
        /// TestIndex values of the top rows of the Pareto result.
        /// </summary>
        public void SelectDefaultTestsForAnalysis()
        {          
            if (DataStore.TestInfoTables.Tables.Count == 1)
            {
                Hashtable sbHash = new Hashtable();
                DataRow[] drs = DataStore.TestCountTable.Select("testType='P'", "softNewBin DESC");
                // TestGroupColumn is cleared before CreateTestsPareto, so the Pareto is built with
                // no grouping column.
                DataStore.TestGroupColumn = "";               
                DataSet tempSoftDs = DataStore.CreateTestsPareto(5, "");
                if (tempSoftDs.Tables.Count > 0 && tempSoftDs.Tables[0]!=null)
                {
                    DataTable dt = tempSoftDs.Tables[0];
                    
                    if (dt.Rows.Count > 0)
                    {
                        // At most four tests are kept: a Pareto table of 7 rows gives 4, and one
                        // of 2 rows gives 2.
                        int tops = 4;
                        if (dt.Rows.Count < 4)
                        {
                            tops = dt.Rows.Count;
                        }
                        for (int k = 0; k < tops; k++)
                        {
                            // Keys are TestIndex as strings, so the check below also compares
                            // ToString values; Hashtable.Add throws if a TestIndex repeats.
                            sbHash.Add(dt.Rows[k]["TestIndex"].ToString(), dt.Rows[k]["testName"]);
                        }
                    }

                    if (sbHash.Count > 0) {
                        // This loop also walks backwards so removals do not shift rows still to be
                        // visited.
                        for (int i = CurrentTestInfoTable.Rows.Count - 1; i > 0; i--)
                        {
                            object tempTestIndex = CurrentTestInfoTable.Rows[i]["TestIndex"];
                            if (!sbHash.ContainsKey(tempTestIndex.ToString()))
                            {
                                SelectedTestsForChart.Rows.RemoveAt(i);
                            }
                        }
                    }                    
                }
            }
           
        }


        /// <summary>
        /// Reads the first line of the server reply, trimmed, with a 6000 ms timeout. Any failure,
        /// including an empty body where ReadLine returns null, sets versionServerReachable to
        /// false and returns an empty string.
        /// </summary>
        private string FetchRemoteVersion() {
            string serverUrl = @"http://203.0.113.10/ChannelManage/VersionManage/GetVersionNO";
            HttpWebRequest request = WebRequest.Create(serverUrl) as HttpWebRequest;
            request.Timeout = 6000;   //设置超时           
            string strCheck = "";
            try
            {
                HttpWebResponse response = request.GetResponse() as HttpWebResponse;
                Stream answerStream = response.GetResponseStream();
                StreamReader readAnswer = new StreamReader(answerStream);
                strCheck = readAnswer.ReadLine().Trim();
                readAnswer.Close();
                readAnswer.Dispose();
                answerStream.Close();
                answerStream.Dispose();

            }
            catch (Exception)
            {
                versionServerReachable = false;
            }
            return strCheck;
        }


        /// <summary>
        /// Tests write access by creating the file. On success an empty file is left at the path,
        /// and an existing file is truncated by File.Create; any exception gives false.
        /// </summary>
        private bool CanCreateFile(string fileName) {
            bool canDoSo = true;
            try
            {                
                FileStream fs = File.Create(fileName);
                fs.Close();
                fs.Dispose();              
            }
            catch (Exception)
            {
                canDoSo = false;
            }
            return canDoSo;
        }

        /// <summary>
        /// DoubleBuffered is a non-public property of Control, so it can only be set through
        /// reflection with NonPublic and Instance flags.
        /// </summary>
        protected void EnableGridDoubleBufferMode(DataGridView dgv)
        {
            Type dgvType = dgv.GetType();
            PropertyInfo pi = dgvType.GetProperty("DoubleBuffered", BindingFlags.Instance | BindingFlags.NonPublic);
            pi.SetValue(dgv, true, null);
        }

        /// <summary>
        /// Adds one WaferInfoTable row per distinct wafID of each lot in CurrentRawdataTable, or a
        /// single row without wafID when the lot has no wafer ids.
        /// </summary>
        private void PopulateWaferInfo()
        {

            IEnumerable<int> lotIDs =
                (from dataRow
                     in CurrentRawdataTable.AsEnumerable()
                 select (int)dataRow["lotIndex"]).Distinct();
            foreach (int lotIndex in lotIDs)
            {
                long tempLotIndex = lotIndex;
                List<string> strWfs =
                (from dataRow
                     in CurrentRawdataTable.AsEnumerable()
                 where (int)dataRow["lotIndex"] == lotIndex
                 select (string)dataRow["wafID"]).Distinct().ToList();

                if (strWfs.Count > 0)
                {
                    foreach (string tempWafer in strWfs)
                    {
                        DataRow dr0 = DataStore.WaferInfoTable.NewRow();
                        dr0["rid"] = DataStore.WaferInfoTable.Rows.Count;
                        dr0["lotIndex"] = tempLotIndex;
                        // LotInfoTable is indexed by position, so the lot index must equal the row
                        // position of that lot in LotInfoTable.
                        dr0["lotIndex1"] = DataStore.LotInfoTable.Rows[(int)tempLotIndex]["lotIndex1"];
                        DataRow[] drs = DataStore.PartCountTable.Select("lotIndex=" + tempLotIndex, "");
                        if (drs.Length > 0)
                        {
                            dr0["wafID"] = tempWafer;                           
                            // Counts and yields come from the lot's first PartCountTable row, so
                            // every wafer of a lot gets the same values.
                            dr0["goodCount"] = drs[0]["goodCount"];
                            dr0["rtestCount"] = drs[0]["rtestCount"];
                            dr0["tstdCount"] = drs[0]["tstdCount"];
                            dr0["tstdYield"] = drs[0]["tstdYield"];
                            dr0["rTestYield"] = drs[0]["rTestYield"];
                      
                        }
                        else
                        {
                            // With no PartCountTable row for the lot, counts and yields become 0
                            // and wafID is left unset.
                            dr0["goodCount"] = 0;
                            dr0["rtestCount"] = 0;
                            dr0["tstdCount"] = 0;
                            dr0["tstdYield"] = 0;
                            dr0["rTestYield"] = 0;

                        }

                        DataStore.WaferInfoTable.Rows.Add(dr0);
                    }
                }
                else
                {
                    DataRow dr0 = DataStore.WaferInfoTable.NewRow();
                    dr0["rid"] = DataStore.WaferInfoTable.Rows.Count;
                    dr0["lotIndex"] = tempLotIndex;
                    dr0["lotIndex1"] = DataStore.LotInfoTable.Rows[(int)tempLotIndex]["lotIndex1"];
                    DataRow[] drs = DataStore.PartCountTable.Select("lotIndex=" + tempLotIndex, "");
                    if (drs.Length > 0)
                    {
                        dr0["goodCount"] = drs[0]["goodCount"];
                        dr0["rtestCount"] = drs[0]["rtestCount"];
                        dr0["tstdCount"] = drs[0]["tstdCount"];
                        dr0["tstdYield"] = drs[0]["tstdYield"];
                        dr0["rTestYield"] = drs[0]["rTestYield"];

                    }
                    else
                    {
                        dr0["goodCount"] = 0;
                        dr0["rtestCount"] = 0;
                        dr0["tstdCount"] = 0;
                        dr0["tstdYield"] = 0;
                        dr0["rTestYield"] = 0;
                    }

                    DataStore.WaferInfoTable.Rows.Add(dr0);
                }
            }

        }

        /// <summary>
        /// Returns an empty table of nine string columns; sttCol and endCol must differ from each
        /// other and from the fixed names, or Columns.Add throws DuplicateNameException.
        /// </summary>
        private DataTable CreateResultTable(string tn, string sttCol, string endCol)
        {
            DataTable tmpDt = new DataTable("TestInfoTableTmp" + tn);
            tmpDt.Columns.Add("TestIndex", typeof(System.String));
            tmpDt.Columns.Add("testName", typeof(System.String));
            tmpDt.Columns.Add("LL", typeof(System.String));
            tmpDt.Columns.Add("Units", typeof(System.String));
            tmpDt.Columns.Add("UL", typeof(System.String));
            tmpDt.Columns.Add(sttCol, typeof(System.String));
            tmpDt.Columns.Add(endCol, typeof(System.String));
            tmpDt.Columns.Add("ColForDisplay", typeof(System.String));
            tmpDt.Columns.Add("ColForChart", typeof(System.String));
            return tmpDt;
        }

        /// <summary>
        /// Compares two files as whole texts after trimming, so only leading or trailing whitespace
        /// is ignored.
        /// </summary>
        private bool FilesMatch(string fn1, string fn2)
        {
            bool isSame = false;
            try
            {
                string fs1Content = File.ReadAllText(fn1);
                string fs2Content = File.ReadAllText(fn2);
                if (fs1Content.Trim() == fs2Content.Trim())
                {
                    isSame = true;
                }
            }
            catch (Exception)
            {
                // When either file can't be read, the result is still true and a message box is
                // shown to the user.
                isSame = true;
                MessageBox.Show("脚本版本异常",
                            "系统提示", MessageBoxButtons.OK,
                        MessageBoxIcon.Hand);
            }
            return isSame;
        }
        
        /// <summary>
        /// Creates sysConfig.js in the startup folder holding DataStore.GetExpiryStamp() only when
        /// the file is absent; an existing file is never rewritten.
        /// </summary>
        private void EnsureDefaultFile()
        {
            string newSysFile = Application.StartupPath + "\\sysConfig.js";
            if (!File.Exists(newSysFile))
            {
                StreamWriter targetFile = System.IO.File.CreateText(newSysFile);
                targetFile.Write(DataStore.GetExpiryStamp());
                targetFile.Close();
                targetFile.Dispose();
            }
        }

        /// <summary>
        /// The old store is disposed before the new one is built from the startup folder, so
        /// nothing may keep using the old DataStore reference.
        /// </summary>
        private void ReloadData() {
            DataStore.Dispose();
            DataStore = new Datalet(Application.StartupPath);
        }
       
        /// <summary>
        /// Adds a trailing backslash when needed, so a startup path of D:\Tool gives
        /// D:\Tool\dataprocess\IVpt_exe\IVpt.exe.
        /// </summary>
        private string GetTargetPath()
        {
            string exeFile = Application.StartupPath;
            if (!exeFile.EndsWith("\\"))
            {
                exeFile = exeFile + "\\";
            }

            exeFile = exeFile + "dataprocess\\";
            exeFile = exeFile + "IVpt_exe\\";           
            exeFile = exeFile + "IVpt.exe";
            return exeFile;
        }

        /// <summary>
        /// Same folder as GetTargetPath, ending in IVpt.vpt; ApplyUpdate uses it as the copy
        /// source.
        /// </summary>
        private string GetUpdatePath()
        {
            string exeFile = Application.StartupPath;
            if (!exeFile.EndsWith("\\"))
            {
                exeFile = exeFile + "\\";
            }

            exeFile = exeFile + "dataprocess\\";
            exeFile = exeFile + "IVpt_exe\\";
            exeFile = exeFile + "IVpt.vpt";
            return exeFile;
        }

        /// <summary>
        /// Same folder again, ending in NIVpt.vpt; ApplyUpdate deletes this file.
        /// </summary>
        private string GetTempPath()
        {
            string exeFile = Application.StartupPath;
            if (!exeFile.EndsWith("\\"))
            {
                exeFile = exeFile + "\\";
            }

            exeFile = exeFile + "dataprocess\\";
            exeFile = exeFile + "IVpt_exe\\";
            exeFile = exeFile + "NIVpt.vpt";
            return exeFile;
        }
        /// <summary>
        /// File.Delete does not throw when NIVpt.vpt is missing, but File.Copy throws when IVpt.vpt
        /// is missing, and it overwrites IVpt.exe.
        /// </summary>
        private void ApplyUpdate() {            
            File.Delete(GetTempPath());
            File.Copy(GetUpdatePath(),
                    GetTargetPath(), true);
        }

        /// <summary>
        /// Error code 759 wins over ErrorFlag: it shows ErrorMsg in the status bar and as a warning
        /// after ApplyUpdate. Any other error runs ApplyUpdate and then shows ErrorMsg through
        /// ShowMessage(1).
        /// </summary>
        private void HandleLoadResult(string resTrp) {
            if (!DataStore.ErrorFlag && DataStore.ErrorCode!=759)
            {
                ShowMessage(0);
                statusLabel.Text = "当前已成功载入数据！";
            }
            else if(DataStore.ErrorCode==759){
                statusLabel.Text = DataStore.ErrorMsg;
                ApplyUpdate();
                ShowWarning(DataStore.ErrorMsg);
            }
            else
            {
                ApplyUpdate();
                ShowMessage(1);
            }
        }
        /// <summary>
        /// Flags 0 and 2 show the same success box, flag 1 shows DataStore.ErrorMsg, and any flag
        /// above 6 shows nothing.
        /// </summary>
        private void ShowMessage(int flag)
        {
            switch (flag)
            {
                case 0:
                    MessageBox.Show("数据加载成功！",
                            "系统通知", MessageBoxButtons.OK,
                         MessageBoxIcon.Asterisk);
                    break;
                case 1:
                    MessageBox.Show(DataStore.ErrorMsg,
                            "系统提示", MessageBoxButtons.OK,
                         MessageBoxIcon.Exclamation);
                    break;
                case 2:
                    MessageBox.Show("数据加载成功！",
                            "系统通知", MessageBoxButtons.OK,
                        MessageBoxIcon.Asterisk);
                    break;
                case 3:
                    MessageBox.Show("未选择测试项，或选择的测试项没有可用数据！",
                                "系统提示", MessageBoxButtons.OK,
                            MessageBoxIcon.Exclamation);
                    break;
                case 4:
                    MessageBox.Show("脚本版本异常",
                            "系统提示", MessageBoxButtons.OK,
                        MessageBoxIcon.Hand);
                    break;
                case 5:
                    MessageBox.Show("Pareto 计算完成！",
                            "系统提示", MessageBoxButtons.OK,
                        MessageBoxIcon.Asterisk);

                    break;
                case 6:
                    MessageBox.Show("Rerace 计算完成！",
                            "系统提示", MessageBoxButtons.OK,
                        MessageBoxIcon.Exclamation);

                    break;

            }
        }
        #endregion
    }
}
