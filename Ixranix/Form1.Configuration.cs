/*
 * Writes a fixed-width text report for selected raw-data rows, loads application settings, emails
 * error reports over SMTP, and rebuilds and summarizes bin tables per lot. Settings come from a
 * JSON file in the common application data folder when it exists. Otherwise InitializeAppConfig
 * creates a LocalConfig, lets InitializeConfiguration fill form fields from an XML file, copies
 * those fields into AppConfig and flushes it. On the bin side, RebuildBinTables clears and refills
 * DataStore.BinInfoTable and PartCountTable; BuildBinSummary and ReloadBinData both call it first
 * and then work on the fresh rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Net.Mail;
using System.Net;
using System.IO;
using System.Xml;
using System.Management;
using System.Data;
using NDF;

namespace Ixranix
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// 输出所选 Wafer 的数据到同一个txt文件中
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="selectedRowIndexes"></param>
        private void WriteReport(string fileName, System.Collections.Generic.List<int> selectedRowIndexes)
        {
            // FileMode.Create truncates any existing file, so every selected row ends up in this
            // one new file.
            FileStream txtStream = new FileStream(fileName, FileMode.Create, FileAccess.Write);

            StreamWriter outTxt = new System.IO.StreamWriter(txtStream);

            // One builder holds a single wafer's block at a time; it is written and cleared at the
            // end of each iteration.
            StringBuilder sContent = new StringBuilder();

            // 逐个 Wafer 写入txt
            foreach (int selectedRowIndex in selectedRowIndexes)
            {
                // Each index is a row position in CurrentRawdataTable and must be within its Rows
                // range.
                DataRow row = CurrentRawdataTable.Rows[selectedRowIndex];

                sContent.Append(Environment.NewLine + "#########################################################" + Environment.NewLine);
                sContent.Append("***********  Raw data of P/N import into the sheet *********" + Environment.NewLine);

                // Each test definition yields at most one line; its test_no is an offset from
                // RAW_DATA_BEGIN into the raw-data row's columns.
                foreach (DataRow row2 in CurrentTestInfoTable.Rows)
                {
                    int test_no = (int)row2["test_no"];
                    char test_type = (char)row2["TEST_TYP"];
                    uint binNO = (uint)row2["HARD_BIN"];
                    string testname = row2["TEST_TXT"].ToString();
                    // Names are cut to 50 characters and padded to 50 so the name column keeps a
                    // fixed width; a 60-character name keeps only its first 50.
                    if (testname.Length > 50) testname = testname.Substring(0,50);
                    testname = testname.PadRight(50, ' ');

                    // A DBNull limit leaves the nullable at null, so no bound is checked, and
                    // leaves the text empty, so that column adds no characters to the line.
                    float? lolimit = null;
                    string lolimitS = "";
                    if (row2["LO_LIMIT"] != DBNull.Value)
                    {
                        lolimit = (float)row2["LO_LIMIT"];
                        lolimitS = ((float)row2["LO_LIMIT"]).ToString("f7").PadLeft(13, ' ');
                    }
                    string hilimitS = "";
                    float? hilimit = null;
                    if (row2["HI_LIMIT"] != DBNull.Value)
                    {
                        hilimit = (float)row2["HI_LIMIT"];
                        hilimitS = ((float)row2["HI_LIMIT"]).ToString("f7").PadLeft(13, ' ');
                    }

                    string unit = row2["Unit"].ToString();

                    string flag = "";

                    // Tests with no value in this row are skipped and produce no line at all.
                    if (row[Constants.wafer.RAW_DATA_BEGIN + test_no] != DBNull.Value)
                    {

                        float value = (float)row[Constants.wafer.RAW_DATA_BEGIN + test_no];

                        // LO is tested after HI, so if both held LO would be kept; with limits 3
                        // and 10, a value of 5 leaves the flag empty and 12 gives "HI".
                        if (hilimit != null && value > hilimit)
                        {
                            flag = "HI";
                        }
                        if (lolimit != null && value < lolimit)
                        {
                            flag = "LO";
                        }

                        // Type 'F' rows print only bin, flag, unit and name, with blanks where the
                        // limits and value would go.
                        if (test_type != 'F')
                        {
                            // Columns are bin (10), low limit (13), flag (4), value (13), high
                            // limit (13), unit (8), 21 spaces and name (50); bin 3 becomes nine
                            // spaces plus "3", and a value of 1.5 becomes "1.5000000"
                            // right-aligned in 13.
                            sContent.AppendFormat("{0}{1}{2}{3}{4}{5}{6}{7}" + Environment.NewLine, binNO.ToString().PadLeft(10, ' '), lolimitS, flag.PadRight(4, ' '), value.ToString("f7").PadLeft(13, ' '), hilimitS, unit.PadRight(8, ' '), "".PadLeft(21, ' '), testname.PadRight(50, ' '));
                        }
                        else
                        {
                            sContent.AppendFormat("{0}{1}{2}{3}{4}{5}{6}{7}" + Environment.NewLine, binNO.ToString().PadLeft(10, ' '), "".PadLeft(13, ' '), flag.PadRight(4, ' '), "".PadLeft(13, ' '), "".PadLeft(13, ' '), unit.PadRight(8, ' '), "".PadLeft(21, ' '), testname.PadRight(50, ' '));
                        }
                    }

                }
                sContent.AppendFormat(Environment.NewLine + "***************  Done of raw data of P/N  ****************" + Environment.NewLine);

                sContent.AppendFormat("GKID (Web index)        " + row["GKID"].ToString() + Environment.NewLine);
                sContent.AppendFormat("#########################################################" + Environment.NewLine);

                string rowType = "Wafer";
                // A STATUS of 'F' labels the block "Fail Lot"; any other status labels it "Wafer".
                if ((char)row[Constants.wafer.STATUS] == 'F') rowType = "Fail Lot";

                sContent.AppendFormat("Type                     {0}" + Environment.NewLine, rowType.PadLeft(15, ' '));
                // TotalP passes TOTAL_PARTS through GetBinName with 'S', while the YieldB1 line
                // below prints the raw TOTAL_PARTS value.
                sContent.AppendFormat("TotalP (CPn)             {0}" + Environment.NewLine, GetBinName((ushort)row[Constants.wafer.TOTAL_PARTS], 'S').PadLeft(15, ' '));
                sContent.AppendFormat("Bad/Ng                   {0}" + Environment.NewLine, row[Constants.wafer.BAD_PARTS].ToString().PadLeft(15, ' '));
                sContent.AppendFormat("YieldB1                  {0}" + Environment.NewLine, row[Constants.wafer.TOTAL_PARTS].ToString().PadLeft(15, ' '));
                sContent.AppendFormat("Rx                       {0}" + Environment.NewLine, row[Constants.wafer.GOOD_PARTS].ToString().PadLeft(15, ' '));
                // The test time gets a "Sec" suffix before being right-aligned to 15 characters.
                sContent.AppendFormat("Tx                       {0}" + Environment.NewLine, (row[Constants.wafer.TEST_TIME].ToString() + "Sec").PadLeft(15, ' '));
                sContent.AppendFormat("#########################################################" + Environment.NewLine + Environment.NewLine);

                // Each wafer's block goes to the writer before the builder is cleared for the next
                // wafer.
                outTxt.Write(sContent.ToString());
                sContent.Clear();
            }

            // Closing the writer flushes its buffered text to the stream before the stream itself
            // is closed.
            outTxt.Close();
            outTxt.Dispose();
            txtStream.Close();
            txtStream.Dispose();
        }






        /// <summary>
        /// Builds a UTF-8 HTML message from a fixed sender, authenticates with that sender's
        /// credentials and sends it synchronously; any SMTP failure surfaces as an exception from
        /// Send to the caller. It is static and touches no form state.
        /// </summary>
        public static void SendErrorReport(string sendTo, string subject, string body)
        {
            //from and to
            string sendFrom = "error.report@mail.example";

            string smtpServer = "smtp.mail.example"; //You may have to change this based on your SMTP Server
            string sendPWD = "<SMTP_PASSWORD>";

            //create the mail message
            MailMessage mail = new MailMessage(sendFrom, sendTo, subject, body);
            //set the content encoding 
            mail.BodyEncoding = Encoding.UTF8;
            // Replaces the address-only sender set by the constructor with one that also carries a
            // display name.
            mail.From = new MailAddress(sendFrom, "CALRERA Error Report");

            //other headers
            SmtpClient smtp = new SmtpClient(smtpServer);
            // The body is sent as HTML, so callers passing plain text should include markup for
            // line breaks.
            mail.IsBodyHtml = true;

            smtp.Credentials = new NetworkCredential(sendFrom, sendPWD);
            smtp.DeliveryMethod = SmtpDeliveryMethod.Network;

            smtp.Send(mail);
        }

        /// <summary>
        /// 初始化配置檔
        /// </summary>
        public void InitializeAppConfig()
        {
            //首先找 %ProgramData%\ixranix\CALRERA\config.json
            //其次找 執行目錄\config.xml
            string f = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            // The JSON file is looked for first; the XML files are read only when it is absent.
            f += "\\ixranix\\CALRERA\\config.json";
            if (File.Exists(f))
            {
                string jsonStr = File.ReadAllText(f);
                try
                {
                    // If deserialization throws, the message goes to the status bar and no new
                    // settings object is assigned here.
                    Form1.AppConfig = Newtonsoft.Json.JsonConvert.DeserializeObject<LocalConfig>(jsonStr);
                    // Records the path the settings were loaded from on the deserialized object.
                    Form1.AppConfig.FileName = f;
                }
                catch (Exception e)
                {
                    statusLabel.Text = e.Message;
                }
            }
            else
            {
                // AppConfig must exist before InitializeConfiguration runs, because that method
                // writes AppConfig.WaferMapSetting.CoordOrigin directly.
                AppConfig = new LocalConfig(f);

                InitializeConfiguration();
                
                // Copies the form fields set from XML into AppConfig: ShowWelcomeWin comes from
                // IsReady and AutoExtract from IsExtracting, which the XML "AutoUpdate" element
                // sets.
                AppConfig.ShowWelcomeWin = IsReady;
                AppConfig.AutoExtract = IsExtracting;
                AppConfig.AutoUpdate = this.SoftwareAutoUpdate;
                // License host and port are stored only when the KeyLock element matched during
                // XML parsing.
                if (SuppressErrorDialog)
                {
                    AppConfig.LicenseSetting.LicenseType = LicenseTypes.Floating;
                    AppConfig.LicenseSetting.Host = txtIp;
                    AppConfig.LicenseSetting.Port = txtPort;
                }

                AppConfig.WaferMapSetting.SplitToSheets = SplitExcelMap;

                AppConfig.ExtractionSetting.ParseFTR = ParseFtrFlag;
                AppConfig.ExtractionSetting.ParseMPR = FastExtractEnabled;
                AppConfig.ExtractionSetting.ParsePTR = ParseAllRecords;

                // Called once, after every field has been copied into AppConfig.
                AppConfig.Flush();
            }

        }
        /// <summary>
        /// 初始化的时候读配置
        /// </summary>
        public void InitializeConfiguration()
        {
            string f = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            // The common application data folder wins; the startup directory's config.xml is used
            // only when that file is missing.
            f += "\\ixranix\\CALRERA\\config.xml";
            if (!File.Exists(f))
            {
                f = Application.StartupPath.TrimEnd('\\') + "\\config.xml";
            }

            XmlParser xmlParser = new XmlParser(f);
            XmlNodeList list = xmlParser.GetNodesList(XmlParser.Form1Root);

            // Each element under Form1Root is matched by name independently, so a repeated element
            // overwrites the values set by an earlier one.
            foreach (XmlNode node in list)
            {
                if (node.Name == "ShowWelcomeWin")//开机不显示欢迎信息下次直接遍历界面
                {
                    // Empty text leaves the field unchanged; any other text must parse as a
                    // boolean, or bool.Parse throws a FormatException.
                    string value = node.InnerText.ToString().Trim();
                    if (!string.IsNullOrEmpty(value))
                    {
                        IsReady = bool.Parse(value);
                    }
                }

                if (node.Name == "AutoUpdate")//启动时自动解析
                {
                    string value = node.InnerText.ToString().Trim();
                    if (!string.IsNullOrEmpty(value))
                    {
                        IsExtracting = bool.Parse(value);
                    }
                }
                if (node.Name == "SoftwareAutoUpdate")//启动时自动更新
                {
                    string value = node.InnerText.ToString().Trim();
                    if (!string.IsNullOrEmpty(value))
                    {
                        SoftwareAutoUpdate = bool.Parse(value);
                    }
                }

                if (node.Name == "KeyLock")
                {
                    string value = node.InnerText.ToString().Trim();
                    // Only an exact text match sets the flag, and the element must then carry both
                    // "ip" and "port" attributes.
                    if (value == "RUKH-GSF4NT")
                    {
                        SuppressErrorDialog = true;
                        txtIp = node.Attributes["ip"].Value.ToString().Trim();
                        txtPort = node.Attributes["port"].Value.ToString().Trim();
                    }
                }
                if (node.Name == "Database")
                {
                    string value = node.InnerText.ToString().Trim();
                    // "Local" switches the import dialog filter and sets IsCancelled; any other
                    // value changes nothing.
                    if (value == "Local")
                    {
                        //lOCALDB
                        this.ImportFileDialog.Filter = "DataBase(*.A2L)|*.A2L;*.calrera";
                        IsCancelled = true;
                    }
                }
                if (node.Name == "WaferMap")
                {
                    foreach (XmlNode cnn in node.ChildNodes)
                    {
                        if (cnn.Name == "SplitWafer")
                        {
                            // SplitWafer must carry a "checked" attribute holding a boolean.
                            string value = cnn.Attributes["checked"].Value.ToString().Trim();
                            SplitExcelMap = bool.Parse(value);
                        }

                        if (cnn.Name == "coord_top_left")
                        {
                            string value = cnn.Attributes["checked"].Value.ToString().Trim();
                            bool coord_top_left = bool.Parse(value);
                            // Only true changes the origin; false leaves CoordOrigin at whatever
                            // value AppConfig already holds.
                            if (coord_top_left == true)
                                AppConfig.WaferMapSetting.CoordOrigin = MapCoordOriginPos.TopLeft;
                        }
                    }
                }
                if (node.Name == "DataExtract")
                {
                    // Each DataExtract element resets the key mode to TEST_NUM and switches it to
                    // TEST_NAME only when the attribute is exactly "TEST_NAME".
                    TestKeyMode = TestKeyType.TEST_NUM;

                    if (node.Attributes["testitemKey"] != null && node.Attributes["testitemKey"].Value.ToString().Trim() == "TEST_NAME")
                        TestKeyMode = TestKeyType.TEST_NAME;

                    foreach (XmlNode cnn in node.ChildNodes)
                    {
                        // Unlike the top-level elements, child text is parsed without an empty
                        // check, so an empty parse_* element throws.
                        string value = cnn.InnerText.Trim();
                        if (cnn.Name == "parse_ptr")
                        {
                            ParseAllRecords = bool.Parse(value);
                        }
                        if (cnn.Name == "parse_ftr")
                        {
                            ParseFtrFlag = bool.Parse(value);
                        }
                        if (cnn.Name == "parse_mpr")
                        {
                            FastExtractEnabled = bool.Parse(value);
                        }
                    }
                }
            }
        }



        /// <summary>
        /// 按 Lot 汇总各 Bin 的数量
        /// </summary>
        /// <param name="table">Bin 类别</param>
        /// <returns></returns>
        private DataSet BuildBinSummary(char table = 'H')
        {
            // Returns one DataTable per distinct LOTID, named after that lot, with one row per
            // PART_ID plus BIN_NAM, BIN_COUNT, Yield and one BINn column for each hard bin seen in
            // that lot.
            DataSet ds = new DataSet();
            // 计算各Bin各项Total数
            DataTable group_sumcount;

            // 重建 Bin 表
            RebuildBinTables();

            // A lot can span several ProdIds, so the grouping starts from distinct lot IDs and
            // then gathers each lot's ProdIds.
            List<string> LOTIDS = DataStore.LotInfoTable.AsEnumerable().Select(r => r.Field<string>("LOTID")).Distinct().ToList();

            foreach (string LOTID in LOTIDS)
            {
                List<int> ids = DataStore.LotInfoTable.AsEnumerable()
                    .Where(r => r.Field<string>("LOTID") == LOTID)
                    .Select(r => r.Field<int>("ProdId"))
                    .Distinct()
                    .ToList();

                // This query is deferred and only evaluated by the row loop below, against the
                // freshly rebuilt BinInfoTable.
                EnumerableRowCollection<DataRow> aQueryBinInfo = from row in DataStore.BinInfoTable.AsEnumerable().Cast<DataRow>()
                                                                 where ids.Contains((int)row["ProdId"])
                                                                 select row;

                List<byte> aQueryIndexBin = DataStore.BinInfoTable.AsEnumerable()
                    .Cast<DataRow>()
                    .Where(row => ids.Contains(row.Field<int>("ProdId")))
                    .Select(row => row.Field<byte>("HARD_BIN"))
                    .Distinct()
                    .ToList();
                // Sorting puts the BINn columns in ascending numeric bin order.
                aQueryIndexBin.Sort();

                // The lot's total of all bin counts, accumulated as a long; it is the denominator
                // for Yield.
                long iQueryAllBinSum = DataStore.BinInfoTable.AsEnumerable()
                    .Cast<DataRow>()
                    .Where(row => ids.Contains(row.Field<int>("ProdId")))
                    .Select(row => row.Field<uint>("BIN_COUNT"))
                    .Sum(x => x);

                group_sumcount = new DataTable(LOTID);
                group_sumcount.Columns.Add("PART_ID", typeof(ushort));
                group_sumcount.Columns.Add("BIN_NAM", typeof(string));
                group_sumcount.Columns.Add("BIN_COUNT", typeof(int));
                group_sumcount.Columns.Add("Yield", typeof(Double));
                foreach (byte binIndex in aQueryIndexBin)
                {
                    group_sumcount.Columns.Add("BIN" + binIndex.ToString(), typeof(int));
                }

                // Maps PART_ID to its row position so that bin rows sharing a PART_ID merge into
                // one output row.
                Dictionary<ushort, int> dictRowIndex = new Dictionary<ushort, int>();
                foreach (DataRow row in aQueryBinInfo)
                {
                    byte iHARD_BIN = (byte)row["HARD_BIN"];
                    byte iSOFT_BIN = (byte)row["SOFT_BIN"];
                    ushort iPartID = (ushort)row["PART_ID"];
                    string iBIN_NAM = row["BIN_NAM"].ToString();
                    uint iBIN_COUNT = (uint)row["BIN_COUNT"];

                    // A new row is created on every pass but only added when the PART_ID is new;
                    // otherwise it is replaced by the stored row.
                    DataRow isRow = group_sumcount.NewRow();

                    // 如果找到存过的合并Bin
                    if (dictRowIndex.ContainsKey(iPartID))
                    {
                        // 那么调用它做赋值操作
                        isRow = group_sumcount.Rows[dictRowIndex[iPartID]];
                    }
                    else
                    {
                        // 如果未找到存过的合并Bin，就new一条新的，并且保存下来
                        dictRowIndex[iPartID] = group_sumcount.Rows.Count;
                        group_sumcount.Rows.Add(isRow);
                    }
                    // 统计合并Bin，创建新表=>各Bin的SUM值
                    isRow["PART_ID"] = iPartID;
                    // An empty name does not overwrite a name set by an earlier row with the same
                    // PART_ID.
                    if (iBIN_NAM != "") isRow["BIN_NAM"] = iBIN_NAM;
                    // Hard bin 255 rows supply BIN_COUNT and Yield; with 950 of a lot total of
                    // 1000, Yield is 95. A zero total leaves Yield as DBNull, avoiding division by
                    // zero.
                    if (iHARD_BIN == 255)
                    {
                        isRow["BIN_COUNT"] = iBIN_COUNT;
                        if (iQueryAllBinSum > 0) isRow["Yield"] = Math.Round((iBIN_COUNT * 100.00 / iQueryAllBinSum), 2);//保存良率
                    }
                    else
                    {
                        // The column name uses the hard bin, matching the columns created from the
                        // distinct hard bins.
                        isRow["BIN" + iHARD_BIN] = iBIN_COUNT;
                    }
                }

                // A repeated PART_ID and hard bin pair overwrites the earlier count rather than
                // adding to it.
                ds.Tables.Add(group_sumcount);
            }
            return ds;
        }

        /// <summary>
        /// 补充 Extracted 的数据
        /// </summary>
        private void RebuildBinTables()
        {
            // Both tables are emptied first, so each rebuild reflects only the current
            // LotInfoTable.
            DataStore.BinInfoTable.Rows.Clear();
            DataStore.PartCountTable.Rows.Clear();

            foreach (DataRow row in DataStore.LotInfoTable.Rows)
            {
                int pidBelong = (int)row["ProdId"];
                // This filter string and the ProdId select the result set that DataStore returns
                // for this product.
                string lotid = "ProdId=" + pidBelong.ToString();

                bool withWafer = false;
                if (DataStore.WaferInfoTable.Rows.Count > 0)
                {
                    DataRow[] hasWaferItems = DataStore.WaferInfoTable.Select("ProdId=" + pidBelong.ToString(), "");
                    if (hasWaferItems.Length != 0) withWafer = true;
                }

                // Of the returned tables, only those named "PTR" and "PRR" are read; any others
                // are ignored.
                DataSet dataSet = DataStore.ExameResultTableForRepair(lotid, pidBelong);

                foreach (DataTable dataTable in dataSet.Tables)
                {
                    if (dataTable.TableName == "PTR")
                    {
                        foreach (DataRow row2 in dataTable.Rows)
                        {
                            // The first column is a running index equal to the current row count
                            // (0, 1, 2, ...), followed by columns 1 to 8 of the result row, whose
                            // order must match the target table's column layout.
                            DataStore.BinInfoTable.Rows.Add(new object[] { DataStore.BinInfoTable.Rows.Count, row2[1], row2[2], row2[3], row2[4], row2[5], row2[6], row2[7], row2[8] });
                        }
                    }
                    else if (dataTable.TableName == "PRR")
                    {
                        foreach (DataRow row2 in dataTable.Rows)
                        {
                            // Same layout for part counts: a running index, then columns 1 to 8 of
                            // the PRR row.
                            DataStore.PartCountTable.Rows.Add(new object[] { DataStore.PartCountTable.Rows.Count, row2[1], row2[2], row2[3], row2[4], row2[5], row2[6], row2[7], row2[8] });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the bin tables before UpdateBinCombine so that the combine step works on the
        /// fresh rows.
        /// </summary>
        private void ReloadBinData()
        {
            RebuildBinTables();
            //回填ParentTable的Bin后填Bin
            UpdateBinCombine(true);
        }
    }
}
