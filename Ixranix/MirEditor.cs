/*
 * Lets the user view and edit the header fields of one lot row held in Form1.DataStore, write them
 * into a new STDF file, and see test-time statistics for a chosen group of rows. The constructor
 * stores a row index. On load the form copies that lot row, the site row at the same index, and
 * the wafer ID and wafer-config values into its controls; the wafer tables are used only when each
 * holds exactly one row. Save_Click validates a few boxes, writes the edited text back into the
 * shared DataRow, asks for a target path and passes source path, target path and rows to
 * ModifyMIROfStdf. The two combo boxes set sWfID and sMergeValue, which getYield and calculator
 * use to filter LotInfoTable and the matching result table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Ixranix
{
    public partial class MirEditor : Form
    {
        /// <summary>
        /// Index of the edited row in LotInfoTable; the same index is also used to read
        /// SiteInfoTable, so both tables must list lots in the same order.
        /// </summary>
        private int mLotRowId = 0;
        /// <summary>
        /// LOT_ID of the edited row; used in the window title and as the default file name in the
        /// save dialog.
        /// </summary>
        private string sWF = "";
        /// <summary>
        /// Source STDF path taken from the row's PATH column; it must still exist on disk both when
        /// loading and when saving.
        /// </summary>
        private string sFile = "";
        /// <summary>
        /// WF_ID as loaded; Save_Click compares the box against it to decide whether the wafer row
        /// must be rewritten.
        /// </summary>
        private string sWFROW = "";
        /// <summary>
        /// Name of the LotInfoTable column that groups rows for the statistics, either LOT_ID or
        /// USER_TXT, chosen through comboBox1.
        /// </summary>
        private string sWfID = "LOT_ID";
        /// <summary>
        /// Value of the sWfID column that the statistics filter on, taken from comboBox2's
        /// selection.
        /// </summary>
        private string sMergeValue = "";

        /// <summary>
        /// Only records the row index; all reading of the data store waits for the Load event.
        /// </summary>
        public MirEditor(int rowid)
        {
            mLotRowId = rowid;

            InitializeComponent();
        }

        /// <summary>
        /// Fills the form from the shared tables, or reports an error and closes when the table is
        /// empty, the index is out of range or the source file is missing.
        /// </summary>
        private void MirEditor_Load(object c, EventArgs d)
        {
            // The shared ToolTip explains on the progress bar how the elapsed time, test time and
            // rate figures are derived; GetTipStrings later adds a second tip to the same ToolTip.
            sWFToolTip.SetToolTip(this.progressBar1, "统计开始时间：以第一个DIE的时间为开始；\r\n统计结束时间：以最后一个DIE的时间为结束；\r\n经过时间：从连接设备开始到最后一个DIE给出的时间；\r\n测试时间：经过时间-测试开始时间；\r\n生产率：UPH=∑die数量/∑(单die测试的最大时间(ms)*同测数/生产率百分比)");

            if (Form1.DataStore.LotInfoTable.Rows.Count > 0)
            {
                // Selecting index 0 raises SelectedIndexChanged, which runs
                // AddDies_1_2ComboBoxItem, rebinds comboBox2 and through AddSampleComboBoxItem
                // runs the first statistics pass before any fields are filled.
                comboBox1.SelectedIndex = 0;
                comboBox2.SelectedIndex = 0;
            }

            // Wafer ID and wafer-position controls start disabled and are enabled only when the
            // matching single-row table is found below; Save_Click relies on these Enabled flags
            // to decide what to write.
            this.groupBox2.Enabled = false;
            this.groupBox3.Enabled = false;
            this.WFIDtextBox.Enabled = false;

            if (Form1.DataStore.LotInfoTable.Rows.Count > 0 && mLotRowId < Form1.DataStore.LotInfoTable.Rows.Count)
            {
                DataRow row = Form1.DataStore.LotInfoTable.Rows[mLotRowId];

                // ToString on a DBNull cell yields an empty string, so a missing PATH falls into
                // the file-missing branch below.
                sFile = row["PATH"].ToString();
                sWF = row["LOT_ID"].ToString();
                this.Text = "MIR信息编辑 晶圆号" + sWF;

                if (!string.IsNullOrEmpty(sFile) && File.Exists(sFile))
                {
                    DevicenametextBox.Text = row["USER_TXT"].ToString();
                    HandWorkerTextBox.Text = row["PRE_FAC"].ToString();
                    StartDatetextBox.Text = row["ST_TIME"].ToString();
                    MainHandTextBox.Text = row["PRI_IN"].ToString();
                    ProberIDTextBox.Text = row["SUB_IN"].ToString();
                    ProberCardIDTextBox.Text = row["WAF_POST"].ToString();
                    LoadboardIDTextBox.Text = row["OPE_DESC"].ToString();
                    TesterIDtextBox.Text = row["TST_TMP_DAT1"].ToString();
                    // The value "undefined" is shown as an empty box; if the user saves without
                    // typing, TST_TMP_DAT1 becomes an empty string.
                    if (TesterIDtextBox.Text == "undefined")
                    { TesterIDtextBox.Text = ""; }
                    ChannelCountTextBox.Text = row["TST_TEMP"].ToString();
                    ProjectTextBox.Text = row["LOT_TYP1"].ToString(); //工程
                    this.OperatortextBox.Text = row["OPERATOR_NM"].ToString();
                    ProducttextBox.Text = row["FINISH_DY"].ToString();
                    TestCodetextBox.Text = row["TESTTYPE"].ToString();//流程
                    ProductIDTextBox.Text = row["FLAT_TYPE"].ToString();
                    EquipmenttextBox.Text = row["PART_TYP"].ToString();
                    AssemblyLotIDTextBox.Text = row["NODE_NAME"].ToString();
                    TestFreqtextBox.Text = row["AUX_FILE"].ToString();
                    TestNotextBox.Text = row["HAND_MODEL"].ToString();
                    ManagerTextBox.Text = row["OPE_FREQ"].ToString();
                    PackageTypetextBox.Text = row["JOB_REV"].ToString();//封装
                    PackageIDtextBox.Text = row["PACKAGE_TYPE"].ToString();//封装编码
                    ChipTypetextBox.Text = row["FAMILY_ID"].ToString();
                    ProbertextBox.Text = row["STAT_NUM"].ToString();
                    PNtextBox.Text = row["PART_NUM"].ToString();
                    LoadBoardIDtextBox.Text = row["CARD_ID"].ToString();
                    JobNamtextBox.Text = row["JOB_NAM"].ToString();//面积
                    EngRemarktextBox.Text = row["ENG_REMARK"].ToString();//测试要求
                    RemarktextBox.Text = row["REM_TYP4"].ToString();//备注
                    ProbecounttextBox.Text = row["PROBE_COUNT"].ToString();
                    ExtraField1textBox.Text = row["EXT_FIELD1"].ToString();
                    ExtraField2textBox.Text = row["EXT_FIELD2"].ToString();
                    ExtraField3textBox.Text = row["EXT_FIELD3"].ToString();
                    ExtraField4textBox.Text = row["EXT_FIELD4"].ToString();
                    ExtraField5textBox.Text = row["EXT_FIELD5"].ToString();
                    ExtraField6textBox.Text = row["EXT_FIELD6"].ToString();
                    ExtraField7textBox.Text = row["EXT_FIELD7"].ToString();
                    ExtraField8textBox.Text = row["EXT_FIELD8"].ToString();
                    ExtraField9textBox.Text = row["EXT_FIELD9"].ToString();
                    FinishDatetextBox.Text = row["FINISH_DT"].ToString();
                    NoteRichTextBox.Text = row["NOTE"].ToString();

                    // The site row is read at the same index as the lot row; when SiteInfoTable
                    // has fewer rows, the site boxes stay as designed.
                    if (Form1.DataStore.SiteInfoTable != null && mLotRowId < Form1.DataStore.SiteInfoTable.Rows.Count)
                    {
                        DataRow row_site = Form1.DataStore.SiteInfoTable.Rows[mLotRowId];
                        SiteNotextBox.Text = row_site["SITE_COUNT"].ToString();
                        Site1textBox.Text = row_site["SITE1_SORT"].ToString();
                        Site2textBox.Text = row_site["SITE2_SORT"].ToString();
                        Site3textBox.Text = row_site["SITE3_SORT"].ToString();
                        Site4textBox.Text = row_site["SITE4_SORT"].ToString();
                        Site5textBox.Text = row_site["SITE5_SORT"].ToString();
                        Site6textBox.Text = row_site["SITE6_SORT"].ToString();
                        Site7textBox.Text = row_site["SITE7_SORT"].ToString();
                        Site8textBox.Text = row_site["SITE8_SORT"].ToString();
                        Site9textBox.Text = row_site["SITE9_SORT"].ToString();
                        Site10textBox.Text = row_site["SITE10_SORT"].ToString();
                        Site11textBox.Text = row_site["SITE11_SORT"].ToString();
                        Site12textBox.Text = row_site["SITE12_SORT"].ToString();
                        Site13textBox.Text = row_site["SITE13_SORT"].ToString();
                        Site14textBox.Text = row_site["SITE14_SORT"].ToString();
                        Site15textBox.Text = row_site["SITE15_SORT"].ToString();
                    }

                    // 查询 WF ID
                    if (Form1.DataStore.WaferInfoTable != null && Form1.DataStore.WaferInfoTable.Rows.Count == 1)
                    {
                        // Only a single-row wafer table is shown and editable; with zero or
                        // several rows the box stays disabled and Save_Click leaves WF_ID alone.
                        sWFROW = Form1.DataStore.WaferInfoTable.Rows[0]["WF_ID"].ToString();
                        this.WFIDtextBox.Text = sWFROW;
                        this.WFIDtextBox.Enabled = true;
                    }

                    // 查询 WF 设置
                    if (Form1.DataStore.WaferConfigTable != null && Form1.DataStore.WaferConfigTable.Rows.Count == 1)
                    {
                        this.groupBox2.Enabled = true;
                        this.groupBox3.Enabled = true;

                        // The unboxing casts need the columns to hold Char values; any other
                        // stored type throws InvalidCastException here.
                        Char c1 = (Char)Form1.DataStore.WaferConfigTable.Rows[0]["TST_TEMP1"]; //读取晶圆位置已测信息
                        Char c2 = (Char)Form1.DataStore.WaferConfigTable.Rows[0]["TST_TEMP2"];

                        // A space selects radioButton1 in groupBox2, 'L' radioButton4 and 'R'
                        // radioButton3; any other character leaves the group with no selection.
                        // Save_Click maps these back the same way.
                        if (c1 == ' ')
                        {
                            radioButton1.Checked = true;
                        }
                        else if (c1 == 'L')
                        {
                            radioButton4.Checked = true;
                        }
                        else if (c1 == 'R')
                        {
                            radioButton3.Checked = true;
                        }

                        // The second position uses groupBox3: a space selects radioButton2, 'U'
                        // radioButton5 and 'D' radioButton6.
                        if (c2 == ' ')
                        {
                            radioButton2.Checked = true;
                        }
                        else if (c2 == 'U')
                        {
                            radioButton5.Checked = true;
                        }
                        else if (c2 == 'D')
                        {
                            radioButton6.Checked = true;
                        }
                    }
                }
                else
                {
                    MessageBox.Show(sFile + ",文件不存在！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // Close is requested from inside Load, yet the FINISH_DT check after this
                    // branch still runs.
                    this.Close();
                }

                // A DBNull cell prints as an empty string, so rows without a finish time skip the
                // statistics pass.
                if (Form1.DataStore.LotInfoTable.Rows[mLotRowId]["FINISH_DT"] != null && Form1.DataStore.LotInfoTable.Rows[mLotRowId]["FINISH_DT"].ToString().Trim() != "")
                {
                    calculator();
                }
            }
            else
            {
                MessageBox.Show("文件内容为空，无数据！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.Close();
            }
        }

        /// <summary>
        /// Closes without saving; edits already made in the boxes are not written to the table.
        /// </summary>
        private void Verify_Click(object sender, EventArgs e)
        {
            this.Close();//关闭窗口
        }

        /// <summary>
        /// Writes edits into the shared lot row before the dialog opens, so cancelling the dialog
        /// still leaves the new values in LotInfoTable. Columns not assigned here, such as PRE_FAC
        /// or ST_TIME, keep their loaded values.
        /// </summary>
        private void Save_Click(object sender, EventArgs e)
        {
            if (ValidateContent())
            {
                // 读取界面数据
                Form1.DataStore.LotInfoTable.Rows[mLotRowId]["USER_TXT"] = DevicenametextBox.Text.Trim();
                // SUB_IN, WAF_POST, OPE_DESC and TST_TEMP are stored untrimmed, matching the
                // "Text" check in CheckTextBox, which also validates the raw text.
                Form1.DataStore.LotInfoTable.Rows[mLotRowId]["SUB_IN"] = ProberIDTextBox.Text;
                Form1.DataStore.LotInfoTable.Rows[mLotRowId]["WAF_POST"] = ProberCardIDTextBox.Text;
                Form1.DataStore.LotInfoTable.Rows[mLotRowId]["OPE_DESC"] = LoadboardIDTextBox.Text;
                Form1.DataStore.LotInfoTable.Rows[mLotRowId]["TST_TMP_DAT1"] = TesterIDtextBox.Text.Trim();
                Form1.DataStore.LotInfoTable.Rows[mLotRowId]["TST_TEMP"] = ChannelCountTextBox.Text;
                Form1.DataStore.LotInfoTable.Rows[mLotRowId]["LOT_TYP1"] = ProjectTextBox.Text.Trim();
                Form1.DataStore.LotInfoTable.Rows[mLotRowId]["PART_TYP"] = EquipmenttextBox.Text.Trim();
                Form1.DataStore.LotInfoTable.Rows[mLotRowId]["NODE_NAME"] = AssemblyLotIDTextBox.Text.Trim();
                Form1.DataStore.LotInfoTable.Rows[mLotRowId]["OPE_FREQ"] = ManagerTextBox.Text.Trim();
                Form1.DataStore.LotInfoTable.Rows[mLotRowId]["JOB_REV"] = PackageTypetextBox.Text.Trim();
                Form1.DataStore.LotInfoTable.Rows[mLotRowId]["PACKAGE_TYPE"] = PackageIDtextBox.Text.Trim();
                Form1.DataStore.LotInfoTable.Rows[mLotRowId]["FAMILY_ID"] = ChipTypetextBox.Text.Trim();
                Form1.DataStore.LotInfoTable.Rows[mLotRowId]["STAT_NUM"] = ProbertextBox.Text.Trim();
                Form1.DataStore.LotInfoTable.Rows[mLotRowId]["PART_NUM"] = PNtextBox.Text.Trim();
                Form1.DataStore.LotInfoTable.Rows[mLotRowId]["CARD_ID"] = LoadBoardIDtextBox.Text.Trim();
                Form1.DataStore.LotInfoTable.Rows[mLotRowId]["JOB_NAM"] = JobNamtextBox.Text.Trim();
                Form1.DataStore.LotInfoTable.Rows[mLotRowId]["ENG_REMARK"] = EngRemarktextBox.Text.Trim();
                Form1.DataStore.LotInfoTable.Rows[mLotRowId]["REM_TYP4"] = RemarktextBox.Text.Trim();
                Form1.DataStore.LotInfoTable.Rows[mLotRowId]["PROBE_COUNT"] = ProbecounttextBox.Text.Trim();
                Form1.DataStore.LotInfoTable.Rows[mLotRowId]["EXT_FIELD1"] = ExtraField1textBox.Text.Trim();
                Form1.DataStore.LotInfoTable.Rows[mLotRowId]["EXT_FIELD2"] = ExtraField2textBox.Text.Trim();
                Form1.DataStore.LotInfoTable.Rows[mLotRowId]["EXT_FIELD3"] = ExtraField3textBox.Text.Trim();
                Form1.DataStore.LotInfoTable.Rows[mLotRowId]["EXT_FIELD4"] = ExtraField4textBox.Text.Trim();
                Form1.DataStore.LotInfoTable.Rows[mLotRowId]["EXT_FIELD5"] = ExtraField5textBox.Text.Trim();
                Form1.DataStore.LotInfoTable.Rows[mLotRowId]["EXT_FIELD6"] = ExtraField6textBox.Text.Trim();
                Form1.DataStore.LotInfoTable.Rows[mLotRowId]["EXT_FIELD7"] = ExtraField7textBox.Text.Trim();
                Form1.DataStore.LotInfoTable.Rows[mLotRowId]["EXT_FIELD8"] = ExtraField8textBox.Text.Trim();
                Form1.DataStore.LotInfoTable.Rows[mLotRowId]["EXT_FIELD9"] = ExtraField9textBox.Text.Trim();
                Form1.DataStore.LotInfoTable.Rows[mLotRowId]["TESTTYPE"] = TestCodetextBox.Text.Trim();
                Form1.DataStore.LotInfoTable.Rows[mLotRowId]["FLAT_TYPE"] = ProductIDTextBox.Text.Trim();

                // 保存文件
                SToreMIRTOSTDF.FileName = sWF;
                // FileName was preset to the LOT_ID, so the dialog opens with that name proposed.
                DialogResult da = SToreMIRTOSTDF.ShowDialog();
                string sF = SToreMIRTOSTDF.FileName;
                if (da != DialogResult.Cancel)
                {
                    if (!string.IsNullOrEmpty(sF))
                    {
                        // The source file is checked again because it may have been moved since
                        // the form loaded.
                        if (File.Exists(sFile))
                        {
                            bool bIsWafer = false;
                            DataRow waferrow = null;

                            bool bIsWaferconfig = false;
                            DataRow waferconfigrow = null;


                            // WF_ID is written only when its box is enabled and its text differs
                            // from the loaded value; otherwise waferrow stays null and bIsWafer
                            // false.
                            if (this.WFIDtextBox.Enabled && sWFROW != this.WFIDtextBox.Text)
                            {
                                bIsWafer = true;

                                Form1.DataStore.WaferInfoTable.Rows[0]["WF_ID"] = this.WFIDtextBox.Text.Trim();
                                waferrow = Form1.DataStore.WaferInfoTable.Rows[0];
                            }

                            // Unlike WF_ID, the position characters are written back whenever both
                            // groups are enabled, even if unchanged.
                            if (this.groupBox2.Enabled && this.groupBox3.Enabled)
                            {
                                bIsWaferconfig = true;

                                // Both characters default to a space, so radioButton1 or
                                // radioButton2 being checked, or nothing checked, store a space;
                                // e.g. radioButton4 plus radioButton6 store 'L' and 'D'.
                                Char c1 = ' ';
                                if (this.radioButton4.Checked) c1 = 'L';
                                if (this.radioButton3.Checked) c1 = 'R';

                                Char c2 = ' ';
                                if (this.radioButton5.Checked) c2 = 'U';
                                if (this.radioButton6.Checked) c2 = 'D';

                                Form1.DataStore.WaferConfigTable.Rows[0]["TST_TEMP1"] = c1;   //写入晶圆位置信息
                                Form1.DataStore.WaferConfigTable.Rows[0]["TST_TEMP2"] = c2;

                                waferconfigrow = Form1.DataStore.WaferConfigTable.Rows[0];
                            }

                            // 更新 STDF MIR 信息
                            if (Form1.DataStore.ModifyMIROfStdf(sFile, sF, Form1.DataStore.LotInfoTable.Rows[mLotRowId], waferrow, waferconfigrow, bIsWafer, bIsWaferconfig))
                            {
                                // The form closes on both outcomes, so after a failed save the
                                // user must reopen it to retry.
                                MessageBox.Show("保存完成！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                this.Close();//关闭窗口
                            }
                            else
                            {
                                MessageBox.Show("保存出错，请检查输入数据后重试！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                this.Close();//关闭窗口
                            }
                        }
                        else
                        {
                            // Here and on an empty path the form stays open so the user can try
                            // again.
                            MessageBox.Show("STDF文件不存在", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                    else
                    {
                        MessageBox.Show("文件保存路径有误！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                }
            }
        }

        /// <summary>
        /// Every check runs without short-circuiting, so each failing box is coloured red in one
        /// pass rather than only the first.
        /// </summary>
        private bool ValidateContent()
        {
            bool status = true;
            if (!CheckTextBox(ProberIDTextBox, "Text")) status = false;
            if (!CheckTextBox(ProberCardIDTextBox, "Text")) status = false;
            if (!CheckTextBox(LoadboardIDTextBox, "Text")) status = false;
            if (!CheckTextBox(TesterIDtextBox, "Text32")) status = false;
            if (!CheckTextBox(ChannelCountTextBox, "Text")) status = false;

            return status;
        }

        /// <summary>
        /// Colours the box white when valid and red when not; an unknown check type changes nothing
        /// and counts as valid.
        /// </summary>
        private bool CheckTextBox(TextBox mytextbox, string CheckType)
        {
            string checktext;
            // The "Text" type validates the raw text including spaces, while the numeric types
            // validate the trimmed text.
            if (CheckType == "Text")
            {
                checktext = mytextbox.Text;
            }
            else
            {
                checktext = mytextbox.Text.Trim();
            }
            switch (CheckType)
            {
                case "Text":
                    if (RegText.ValidateChar(checktext))
                    {
                        mytextbox.BackColor = Color.White;
                        return true;
                    }
                    else
                    {
                        mytextbox.BackColor = Color.Red;
                        return false;
                    }
                case "Text12":
                    if (RegText.ValidateU1(checktext))
                    {
                        mytextbox.BackColor = Color.White;
                        return true;
                    }
                    else
                    {
                        mytextbox.BackColor = Color.Red;
                        return false;
                    }
                case "Text32":
                    if (RegText.ValidateU2(checktext))
                    {
                        mytextbox.BackColor = Color.White;
                        return true;
                    }
                    else
                    {
                        mytextbox.BackColor = Color.Red;
                        return false;
                    }
                case "Text128":
                    if (RegText.ValidateU4(checktext))
                    {
                        mytextbox.BackColor = Color.White;
                        return true;
                    }
                    else
                    {
                        mytextbox.BackColor = Color.Red;
                        return false;
                    }
                default:
                    break;
            }
            return true;
        }

        private void AddDies_1_2ComboBoxItem(object sender, EventArgs e)
        {
            // Index 0 groups by LOT_ID and index 1 by USER_TXT; the distinct values become
            // comboBox2's items, replacing those it was designed with.
            if (comboBox1.SelectedIndex == 0)
            {
                sWfID = "LOT_ID";
                List<string> wfidlist = Form1.DataStore.LotInfoTable.AsEnumerable().Select(dr => dr.Field<string>("LOT_ID")).Distinct().ToList();
                comboBox2.DataSource = wfidlist;
                // Selecting the first value raises comboBox2's change event, which recomputes the
                // statistics for it; an empty list would make this index invalid, which the Load
                // check on the row count prevents.
                comboBox2.SelectedIndex = 0;
            }
            else if (comboBox1.SelectedIndex == 1)
            {
                sWfID = "USER_TXT";
                List<string> xminlist = Form1.DataStore.LotInfoTable.AsEnumerable().Select(dr => dr.Field<string>("USER_TXT")).Distinct().ToList();
                comboBox2.DataSource = xminlist;
                comboBox2.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Stores the chosen value that getYield and calculator filter on, refreshes the combo
        /// tooltip and recomputes.
        /// </summary>
        private void AddSampleComboBoxItem(object sender, EventArgs e)
        {
            sMergeValue = comboBox2.SelectedValue.ToString();
            GetTipStrings();
            calculator();
        }

        /// <summary>
        /// Returns in seconds the span from the earliest ST_TIME to the latest FINISH_DT among rows
        /// whose sWfID column equals sMergeValue. When every FINISH_DT is null, Max returns null
        /// and the current time is used as the end. When no row matches, Min on the empty list
        /// throws InvalidOperationException.
        /// </summary>
        private double getYield()
        {
            DateTime tec_min_date = DateTime.Now;
            DateTime tec_max_date = DateTime.Now;

            // 获取测试开始时间 和 测试结束时间
            tec_min_date = Form1.DataStore.LotInfoTable.AsEnumerable()
                .Where(dr => dr.Field<string>(sWfID) == sMergeValue)
                .Select(dr => dr.Field<DateTime>("ST_TIME"))
                .ToList()
                .Min();


            tec_max_date = Form1.DataStore.LotInfoTable.AsEnumerable()
                .Where(dr => dr.Field<string>(sWfID) == sMergeValue)
                .Select(dr => dr.Field<DateTime?>("FINISH_DT"))
                .ToList().Max() ?? tec_max_date;

            //经过时间
            TimeSpan ts1 = tec_max_date - tec_min_date;

            // E.g. a start at 08:00 and a finish at 10:30 give 9000 seconds.
            return ts1.TotalSeconds;
        }

        /// <summary>
        /// Fills the statistics group: elapsed hours, die test hours, idle hours, the percentage
        /// bar, counts, and min, max and average die times, plus the mean of an early window of up
        /// to ten dies.
        /// </summary>
        private void calculator()
        {
            double elapsedTime = getYield();
            // E.g. 5400 elapsed seconds show as "1.5" hours.
            lblTotalTestHour.Text = (elapsedTime / 3600d).ToString("#0.0");

            // The scale box must hold a number; empty or non-numeric text makes float.Parse throw
            // FormatException.
            float fScale = float.Parse(tbScale.Text.Trim());

            int iDieCount = 0;
            int iGoodDieCount = 0;

            double TotalDiesTime = 0;
            int TotalDies = 0;
            double DiesTime10 = 0;
            int TotalDites10 = 0;

            bool isLage10 = true;
            bool isFirstTestItem = false;

            // The TESTTYPE of the first matching row names the table in ResultDataTables that
            // holds the per-part results.
            string filename = Form1.DataStore.LotInfoTable.AsEnumerable().Where(dr => dr.Field<string>(sWfID) == sMergeValue).Select(dr => dr.Field<string>("TESTTYPE")).First();

            int? waferId = null;
            if (sWfID == "LOT_ID")
            {
                // When grouping by LOT_ID the first matching row's SITE_NUM selects the result
                // rows; when grouping by USER_TXT the result rows are matched on their own
                // USER_TXT column.
                waferId = Form1.DataStore.LotInfoTable.AsEnumerable().Where(dr => dr.Field<string>(sWfID) == sMergeValue).Select(dr => dr.Field<int>("SITE_NUM")).First();
            }


            string merge = sMergeValue;

            DataTable dt = Form1.DataStore.ResultDataTables.Tables[filename];

            if (dt != null && dt.Rows.Count > 0)
            {
                List<DataRow> wafer = new List<DataRow>();
                if (sWfID == "LOT_ID")
                    wafer = dt.AsEnumerable()
                        .Where(dr => dr.Field<Int32>("SITE_NUM") == waferId).ToList();
                else
                    wafer = dt.AsEnumerable().Where(dr => dr.Field<string>("USER_TXT") == merge).ToList();


                if (wafer.Count > 0)
                {
                    // Starts above any bin so the first row always counts as a new die; a row
                    // counts as a new die when its HARD_BIN is not higher than the previous row's.
                    // E.g. bins 1, 3, 1, 2 count two dies: the 3 and the 2 rise and are treated as
                    // further rows of the die before them.
                    Byte binprev = 255;
                    UInt32 iTotalTime = 0;

                    foreach (DataRow rowdata in wafer)
                    {
                        // The unboxing casts in this loop need HARD_BIN as Byte, PART_TXT as
                        // UInt32 and PART_FLG as char; other stored types throw
                        // InvalidCastException.
                        Byte binNo = (Byte)rowdata["HARD_BIN"];

                        if (binNo <= binprev)
                        {
                            TotalDies++;
                            UInt32 Part_TestTimeMS = (UInt32)rowdata["PART_TXT"];
                            iTotalTime += Part_TestTimeMS;

                            // The very first die is skipped because isFirstTestItem is set only
                            // after it; later dies join the window only while fewer than ten are
                            // in it and no row since the previous counted die, that die included,
                            // had PART_FLG 'F'.
                            if (TotalDites10 < 10 && isLage10 && isFirstTestItem)
                            {
                                DiesTime10 += Part_TestTimeMS;
                                TotalDites10++;
                            }

                            isLage10 = true;

                            if (!isFirstTestItem && binprev == 255)
                            {
                                isFirstTestItem = true;
                            }
                        }

                        // iGoodDieCount and iDieCount count result rows, not the grouped dies
                        // counted by TotalDies.
                        if ((char)rowdata["PART_FLG"] == 'F')
                        {
                            isLage10 = false;
                        }
                        else
                        {
                            iGoodDieCount++;
                        }

                        binprev = binNo;
                        iDieCount++;
                    }

                    if (TotalDies > 0)
                    {
                        // Milliseconds to seconds; e.g. dies of 1500 ms and 2500 ms give 4.0
                        // seconds.
                        TotalDiesTime = iTotalTime * 1d / 1000d;
                    }

                    DataTable sDT = wafer.CopyToDataTable();
                    // The max and min read the PART_TestTime column, not PART_TXT summed above;
                    // Compute returns DBNull when no value exists, which prints empty and leaves
                    // the labels unchanged.
                    var DieTime = sDT.Compute("MAX(PART_TestTime)", "");
                    var MinTime = sDT.Compute("MIN(PART_TestTime)", "");
                    // This is elapsed time in milliseconds divided by the number of result rows,
                    // not the sum of the die times.
                    var AvgTime = (elapsedTime * 1000d / wafer.Count).ToString("#0.0");

                    if (DieTime != null && DieTime.ToString() != "")
                    {
                        lblmaxDieTesttime.Text = "最大die时间:" + DieTime.ToString() + "ms";
                    }
                    if (MinTime != null && MinTime.ToString() != "")
                    {
                        lblminDieTesttime.Text = "最小die时间:" + MinTime.ToString() + "ms";
                    }
                    if (AvgTime != null && AvgTime.ToString() != "")
                    {
                        lblDiePertime.Text = "平均die时间:" + AvgTime.ToString() + "ms";
                    }
                }

                wafer.Clear();
                wafer = null;
                lblDieTotalCount.Text = "Die总数:" + iDieCount.ToString();
                lblPassDieCount.Text = "Die合格数:" + iGoodDieCount.ToString();
            }

            if (TotalDies > 0)
            {
                lblTestHour.Text = (TotalDiesTime / 3600d).ToString("#0.0");
                // Each die adds fScale seconds of overhead. E.g. 7200 s elapsed, 3600 s of die
                // time, 100 dies and scale 18 give 1800 s of overhead, 1800 s idle shown as "0.5"
                // and a 75 percent bar.
                double scaleTime = TotalDies * fScale;
                double idleTime = elapsedTime - TotalDiesTime - scaleTime;
                lblIdleHour.Text = (idleTime / 3600d).ToString("#0.0");

                int percent = 0;
                if (elapsedTime > 0d)
                    percent = (int)(100d * (TotalDiesTime + scaleTime) / elapsedTime);
                // Capped because overhead plus die time can exceed the elapsed span and the bar's
                // range ends at 100.
                if (percent > 100)
                    percent = 100;
                progressBar1.Value = percent;
                label2.Text = (percent.ToString() + "%");

                if (TotalDites10 > 0)
                {
                    // Converts the window's millisecond sum to an average in seconds; e.g. ten
                    // dies totalling 12000 ms show "1.2 (10)".
                    DiesTime10 = DiesTime10 * 0.001 / TotalDites10;
                    lblTotalTestTime.Text = "前10die平均时间:" + DiesTime10.ToString("#0.0") + " (" + TotalDites10.ToString() + ")";
                }
                else
                {
                    lblTotalTestTime.Text = "0";
                }
            }
            else
            {
                lblTestHour.Text = "#0.0";
                lblIdleHour.Text = "#0.0";
                progressBar1.Value = 0;
            }
        }

        /// <summary>
        /// Lets the user rerun the statistics after changing the scale box, which has no change
        /// handler of its own.
        /// </summary>
        private void calcButton_Click(object sender, EventArgs e)
        {
            calculator();
        }

        /// <summary>
        /// Sets shared display timings on the ToolTip and makes the combo box's tip show its
        /// selected value, which may be wider than the box.
        /// </summary>
        private void GetTipStrings()
        {
            this.sWFToolTip.AutomaticDelay = 1000;  //工具提示框自动显示延迟时间
            this.sWFToolTip.AutoPopDelay = 5000;    //工具提示框可见时间
            this.sWFToolTip.ReshowDelay = 500;      //鼠标遍历多个相邻提示窗的时间
            this.sWFToolTip.ShowAlways = true;   //控件未处于激活状态显示提示框

            this.sWFToolTip.SetToolTip(this.comboBox2, this.comboBox2.SelectedValue.ToString());
        }

        private void comboBox2_MouseHover(object sender, EventArgs e)
        {
        }
    }
}
