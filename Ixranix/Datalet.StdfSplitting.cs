/*
 * Splits one multi-wafer STDF source into one file per wafer, merges test-count rows, and writes
 * lot and wafer rows as binary records. SplitStdfFileByWafers runs ValidateLotInfo first. For each
 * WaferInfoTable row it then builds an output file from the source's shared leading bytes, that
 * wafer's own byte range, and the result data passed through ExameResultTableForRepair and
 * finalwriteStdfFile. MergeTestCounts reads TestCountTable and returns a new table without
 * changing the source. The two record writers write a two-byte length, a type byte, a subtype byte
 * and then the fields, reversing multi-byte values when the caller's flag asks for it.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Data;
using System.Diagnostics;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Ixranix
{
    public partial class Datalet : Control
    {
        /// <summary>
        /// Returns a copy of TestCountTable with one row per test number and location, summing
        /// EXEC_CNT and FAIL_CNT across the merged rows. TestCountTable itself is left unchanged.
        /// An empty source yields an empty table with the same columns.
        /// </summary>
        private DataTable MergeTestCounts()
        {
            // Clone copies only the columns and constraints, not the rows, so the output starts
            // empty and is filled only by the loop below.
            DataTable outputTable = TestCountTable.Clone();
            outputTable.TableName = "NEW_TestCountTable";
            Hashtable HashItem = new Hashtable();
            foreach (DataRow row in TestCountTable.Rows)
            {
                string location = row["SITE_NUM"].ToString();
                // Rows on head 255 are grouped by the fixed location "255" rather than by their
                // own SITE_NUM. Different sites on that head therefore fold into one row.
                if (row["HEAD_NUM"].ToString() == "255") location = "255";
                // Example: TEST_NUM 100 on SITE_NUM 3 with HEAD_NUM 255 gives key "100~255". The
                // same test on head 1, site 2 gives "100~2", so those two rows stay separate.
                string content = row["TEST_NUM"].ToString() + "~" + location;
                if (HashItem.ContainsKey(content))
                {
                    // The stored value is the row's index in outputTable. The index stays valid
                    // because rows are only ever appended, never removed or reordered.
                    DataRow erow = outputTable.Rows[(int)HashItem[content]];
                    // Both count columns must hold boxed UInt32 values, or the unboxing cast
                    // throws InvalidCastException. Example: an existing row with EXEC 5 and FAIL 1
                    // plus an incoming row with EXEC 3 and FAIL 2 becomes EXEC 8 and FAIL 3.
                    erow["EXEC_CNT"] = ((UInt32)erow["EXEC_CNT"]) + ((UInt32)row["EXEC_CNT"]);
                    erow["FAIL_CNT"] = ((UInt32)erow["FAIL_CNT"]) + ((UInt32)row["FAIL_CNT"]);
                }
                else
                {
                    HashItem.Add(content, outputTable.Rows.Count);
                    // The first row seen for a key supplies every non-count column of the merged
                    // row. Later rows with that key add only their counts.
                    outputTable.Rows.Add(row.ItemArray);
                }
            }
            return outputTable;
        }

        /// <summary>
        /// Returns true only when there is exactly one lot row, more than one wafer row, and that
        /// lot's CanSplitWafer flag is true. Each failed condition shows its own warning box.
        /// </summary>
        private bool ValidateLotInfo()
        {
            bool result = true;
            if (LotInfoTable.Rows.Count == 1)
            {
                // The wafer-count check and the split-flag check both run, so a file that fails
                // both shows two messages in turn. A file with zero or one wafer row is rejected.
                if (WaferInfoTable.Rows.Count <= 1)
                {
                    result = false;
                    MessageBox.Show("This file is not a Wafer Map.", "POR_Axes", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                // CanSplitWafer must hold a boxed bool. A DBNull value makes this cast throw
                // instead of returning false.
                if (!((bool)LotInfoTable.Rows[0]["CanSplitWafer"]))
                {
                    result = false;
                    MessageBox.Show("This file can't be the Wafer Map split source.", "POR_Axes", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            else
            {
                result = false;
                MessageBox.Show("This function can't be proceeded due to " + "\r\n" + "file data structure issue." + "\r\n" + "Please cheack if files are the standard STDF format.", "POR_Axes", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            return result;
        }

        /// <summary>
        /// Writes each wafer into its own file under a Wafers folder beside the executable, then
        /// opens that folder in the shell. If validation fails, nothing is created or opened.
        /// </summary>
        public void SplitStdfFileByWafers()
        {
            if (ValidateLotInfo())
            {
                string folderPath = Application.StartupPath;
                // Example: a startup path of C:\App becomes C:\App\Wafers\, so the file name can
                // be appended directly.
                if (!folderPath.EndsWith(@"\")) folderPath = folderPath + @"\";
                folderPath = folderPath + @"Wafers\";
                // CreateDirectory does nothing when the folder already exists, so repeated splits
                // reuse it.
                Directory.CreateDirectory(folderPath);
                FileStream sfos = new FileStream(LotInfoTable.Rows[0]["FilePath"].ToString(), FileMode.Open, FileAccess.Read);
                string fileHead = Path.GetFileNameWithoutExtension(LotInfoTable.Rows[0]["FileName"].ToString());
                long startTagSeek = 0;
                foreach (DataRow wfrow in WaferInfoTable.Rows)
                {
                    // The source is rewound for every wafer so that the leading section is copied
                    // again from byte 0 into each new file.
                    sfos.Seek(0, SeekOrigin.Begin);
                    // Example: a FileName of LOT1.stdf and a WAFER_ID of W/01 give LOT1~W_01.std,
                    // because '/' is not allowed in a Windows file name.
                    string filePath = folderPath + fileHead + "~" + ToFileNamePart(wfrow["WAFER_ID"].ToString()) + @".std";
                    // FileMode.Create truncates an existing file. Two wafers whose IDs map to the
                    // same name therefore leave only the later wafer's output.
                    FileStream slfc = new FileStream(filePath, FileMode.Create, FileAccess.Write);
                    // The leading length is fixed by the first row whose StartTagSeek is non-zero.
                    // Every later wafer reuses that value instead of its own offset.
                    if (startTagSeek == 0) startTagSeek = (long)wfrow["StartTagSeek"];
                    long endTagSeek = (long)wfrow["StartTagSeek"];
                    long readCount = (long)wfrow["NumTestTagBytes"];
                    // With the source at byte 0, the first wafer's start offset is passed as the
                    // count. Every output therefore receives the same leading section, before any
                    // wafer-specific bytes.
                    this.CopyStreamRange(slfc, sfos, startTagSeek);
                    // The source then jumps to this wafer's own StartTagSeek, and NumTestTagBytes
                    // is passed for the wafer-specific part.
                    sfos.Seek(endTagSeek, SeekOrigin.Begin);
                    this.CopyStreamRange(slfc, sfos, readCount);
                    // The filter is a DataTable expression built around the raw WAFER_ID inside
                    // single quotes. It selects only this wafer's results for the final write.
                    DataSet wfds = ExameResultTableForRepair("WaferID = '" + wfrow["WAFER_ID"].ToString() + "'");
                    this.finalwriteStdfFile(slfc, wfds, ReportMode.FromGraph, "");
                    slfc.Close();
                    slfc.Dispose();
                }
                // The source stays open across all wafers and is closed only after the last output
                // file is finished.
                sfos.Close();
                sfos.Dispose();
                MessageBox.Show("File Split Completed!", "Wafer File Split", MessageBoxButtons.OK, MessageBoxIcon.Information);
                Process.Start(folderPath);
            }
        }

        /// <summary>
        /// Replaces each character that Path.GetInvalidFileNameChars reports with '_', so the
        /// output has the same length as the input. Example: "A:B" becomes "A_B". A null value
        /// throws when its Length is read.
        /// </summary>
        private static string ToFileNamePart(string value)
        {
            char[] invalid = Path.GetInvalidFileNameChars();
            StringBuilder sb = new StringBuilder(value.Length);
            foreach (char c in value) sb.Append(Array.IndexOf(invalid, c) >= 0 ? '_' : c);
            return sb.ToString();
        }

        /// <summary>
        /// Writes one record of type 1, subtype 10 from a single row. The record holds eight fixed
        /// fields, then 30 strings, each preceded by a one-byte length.
        /// </summary>
        private void WriteMirRecord(FileStream Fs, DataRow MirrorRow)
        {
            DataRow dr = MirrorRow;
            // When IS_LITTLE_END is true, the multi-byte values are passed through ReverseBytes.
            // BitConverter itself always produces the host's byte order.
            bool biteEx = (bool)dr["IS_LITTLE_END"];
            byte[] SETUP_TIME = BitConverter.GetBytes(ConvertToStdfTime((DateTime)dr["SETUP_TIME"]));
            byte[] START_TIME = BitConverter.GetBytes(ConvertToStdfTime((DateTime)dr["START_T"]));
            // Each cast unboxes, so STAT_NUM must be stored as a byte, the code fields as char,
            // and BURN_TIM as UInt16. Any other stored type throws InvalidCastException.
            byte[] STAT_NUM = new byte[1] { (byte)dr["STAT_NUM"] };
            byte[] MODE_COD = new byte[1] { (byte)(char)dr["MODE_COD"] };
            byte[] RTST_COD = new byte[1] { (byte)(char)dr["RTST_COD"] };
            byte[] PROT_COD = new byte[1] { (byte)(char)dr["PROT_COD"] };
            byte[] BURN_TIM = BitConverter.GetBytes((UInt16)dr["BURN_TIM"]);
            byte[] CMOD_COD = new byte[1] { (byte)(char)dr["CMOD_COD"] };
            // Only the two time values and BURN_TIM span more than one byte among the fixed
            // fields. The single-byte fields need no reordering.
            if (biteEx)
            {
                SETUP_TIME = ReverseBytes(SETUP_TIME);
                START_TIME = ReverseBytes(START_TIME);
                BURN_TIM = ReverseBytes(BURN_TIM);
            }
            // Strings are encoded with Encoding.Default. The one-byte prefix can hold only 0 to
            // 255, so the cast keeps just the low eight bits of longer byte counts.
            byte[] LOT_ID = System.Text.Encoding.Default.GetBytes(dr["LOT_ID"].ToString());
            byte[] LOT_ID_len = new byte[1] { (byte)LOT_ID.Length };
            byte[] PART_TYP = System.Text.Encoding.Default.GetBytes(dr["PART_TYP"].ToString());
            byte[] PART_TYP_len = new byte[1] { (byte)PART_TYP.Length };
            byte[] NODE_NAM = System.Text.Encoding.Default.GetBytes(dr["NODE_NAM"].ToString());
            byte[] NODE_NAM_len = new byte[1] { (byte)NODE_NAM.Length };
            byte[] TSTR_TYP = System.Text.Encoding.Default.GetBytes(dr["TSTR_TYP"].ToString());
            byte[] TSTR_TYP_len = new byte[1] { (byte)TSTR_TYP.Length };
            byte[] JOB_NAM = System.Text.Encoding.Default.GetBytes(dr["JOB_NAM"].ToString());
            byte[] JOB_NAM_len = new byte[1] { (byte)JOB_NAM.Length };
            byte[] OPER_NAM = System.Text.Encoding.Default.GetBytes(dr["OPER_NAM"].ToString());
            byte[] OPER_NAM_len = new byte[1] { (byte)OPER_NAM.Length };
            byte[] FACIL_ID = System.Text.Encoding.Default.GetBytes(dr["FACIL_ID"].ToString());
            byte[] FACIL_ID_len = new byte[1] { (byte)FACIL_ID.Length };
            byte[] FLOOR_ID = System.Text.Encoding.Default.GetBytes(dr["FLOOR_ID"].ToString());
            byte[] FLOOR_ID_len = new byte[1] { (byte)FLOOR_ID.Length };
            byte[] PROC_ID = System.Text.Encoding.Default.GetBytes(dr["PROC_ID"].ToString());
            byte[] PROC_ID_len = new byte[1] { (byte)PROC_ID.Length };
            byte[] OPER_FRQ = System.Text.Encoding.Default.GetBytes(dr["OPER_FRQ"].ToString());
            byte[] OPER_FRQ_len = new byte[1] { (byte)OPER_FRQ.Length };
            byte[] SPEC_NAM = System.Text.Encoding.Default.GetBytes(dr["SPEC_NAM"].ToString());
            byte[] SPEC_NAM_len = new byte[1] { (byte)SPEC_NAM.Length };
            byte[] SPEC_VER = System.Text.Encoding.Default.GetBytes(dr["SPEC_VER"].ToString());
            byte[] SPEC_VER_len = new byte[1] { (byte)SPEC_VER.Length };
            byte[] FLOW_ID = System.Text.Encoding.Default.GetBytes(dr["FLOW_ID"].ToString());
            byte[] FLOW_ID_len = new byte[1] { (byte)FLOW_ID.Length };
            byte[] SETUP_ID = System.Text.Encoding.Default.GetBytes(dr["SETUP_ID"].ToString());
            byte[] SETUP_ID_len = new byte[1] { (byte)SETUP_ID.Length };
            byte[] DSGN_REV = System.Text.Encoding.Default.GetBytes(dr["DSGN_REV"].ToString());
            byte[] DSGN_REV_len = new byte[1] { (byte)DSGN_REV.Length };
            byte[] ENG_ID = System.Text.Encoding.Default.GetBytes(dr["ENG_ID"].ToString());
            byte[] ENG_ID_len = new byte[1] { (byte)ENG_ID.Length };
            byte[] ROM_COD = System.Text.Encoding.Default.GetBytes(dr["ROM_COD"].ToString());
            byte[] ROM_COD_len = new byte[1] { (byte)ROM_COD.Length };
            byte[] SERL_NUM = System.Text.Encoding.Default.GetBytes(dr["SERL_NUM"].ToString());
            byte[] SERL_NUM_len = new byte[1] { (byte)SERL_NUM.Length };
            byte[] SUPR_NAM = System.Text.Encoding.Default.GetBytes(dr["SUPR_NAM"].ToString());
            byte[] SUPR_NAM_len = new byte[1] { (byte)SUPR_NAM.Length };
            byte[] USER_TXT = System.Text.Encoding.Default.GetBytes(dr["USER_TXT"].ToString());
            byte[] USER_TXT_len = new byte[1] { (byte)USER_TXT.Length };
            byte[] HAND_ID = System.Text.Encoding.Default.GetBytes(dr["HAND_ID"].ToString());
            byte[] HAND_ID_len = new byte[1] { (byte)HAND_ID.Length };
            byte[] LOAD_ID = System.Text.Encoding.Default.GetBytes(dr["LOAD_ID"].ToString());
            byte[] LOAD_ID_len = new byte[1] { (byte)LOAD_ID.Length };
            byte[] CARD_ID = System.Text.Encoding.Default.GetBytes(dr["CARD_ID"].ToString());
            byte[] CARD_ID_len = new byte[1] { (byte)CARD_ID.Length };
            byte[] LOAD_TYP = System.Text.Encoding.Default.GetBytes(dr["LOAD_TYP"].ToString());
            byte[] LOAD_TYP_len = new byte[1] { (byte)LOAD_TYP.Length };
            byte[] HAND_TYP = System.Text.Encoding.Default.GetBytes(dr["HAND_TYP"].ToString());
            byte[] HAND_TYP_len = new byte[1] { (byte)HAND_TYP.Length };
            byte[] CARD_TYP = System.Text.Encoding.Default.GetBytes(dr["CARD_TYP"].ToString());
            byte[] CARD_TYP_len = new byte[1] { (byte)CARD_TYP.Length };
            byte[] PROBCARD_TYP = System.Text.Encoding.Default.GetBytes(dr["PROBCARD_TYP"].ToString());
            byte[] PROBCARD_TYP_len = new byte[1] { (byte)PROBCARD_TYP.Length };
            byte[] DIB_ID = System.Text.Encoding.Default.GetBytes(dr["DIB_ID"].ToString());
            byte[] DIB_ID_len = new byte[1] { (byte)DIB_ID.Length };
            byte[] CABL_ID = System.Text.Encoding.Default.GetBytes(dr["CABL_ID"].ToString());
            byte[] CABL_ID_len = new byte[1] { (byte)CABL_ID.Length };
            byte[] CONT_ID = System.Text.Encoding.Default.GetBytes(dr["CONT_ID"].ToString());
            byte[] CONT_ID_len = new byte[1] { (byte)CONT_ID.Length };
            // The length counts only the field bytes and leaves out the four-byte header. Example:
            // if every string is empty except LOT_ID "ABC" (3 bytes), the length is the two time
            // fields plus 7 (five single bytes and BURN_TIM), plus 30 prefixes, plus 3.
            UInt16 RecLen = (UInt16)(SETUP_TIME.Length
                + START_TIME.Length
                + STAT_NUM.Length
                + MODE_COD.Length
                + RTST_COD.Length
                + PROT_COD.Length
                + BURN_TIM.Length
                + CMOD_COD.Length
                + LOT_ID_len.Length + LOT_ID.Length
                + PART_TYP_len.Length + PART_TYP.Length
                + NODE_NAM_len.Length + NODE_NAM.Length
                + TSTR_TYP_len.Length + TSTR_TYP.Length
                + JOB_NAM_len.Length + JOB_NAM.Length
                + OPER_NAM_len.Length + OPER_NAM.Length
                + FACIL_ID_len.Length + FACIL_ID.Length
                + FLOOR_ID_len.Length + FLOOR_ID.Length
                + PROC_ID_len.Length + PROC_ID.Length
                + OPER_FRQ_len.Length + OPER_FRQ.Length
                + SPEC_NAM_len.Length + SPEC_NAM.Length
                + SPEC_VER_len.Length + SPEC_VER.Length
                + FLOW_ID_len.Length + FLOW_ID.Length
                + SETUP_ID_len.Length + SETUP_ID.Length
                + DSGN_REV_len.Length + DSGN_REV.Length
                + ENG_ID_len.Length + ENG_ID.Length
                + ROM_COD_len.Length + ROM_COD.Length
                + SERL_NUM_len.Length + SERL_NUM.Length
                + SUPR_NAM_len.Length + SUPR_NAM.Length
                + USER_TXT_len.Length + USER_TXT.Length
                + HAND_ID_len.Length + HAND_ID.Length
                + LOAD_ID_len.Length + LOAD_ID.Length
                + CARD_ID_len.Length + CARD_ID.Length
                + LOAD_TYP_len.Length + LOAD_TYP.Length
                + HAND_TYP_len.Length + HAND_TYP.Length
                + CARD_TYP_len.Length + CARD_TYP.Length
                + PROBCARD_TYP_len.Length + PROBCARD_TYP.Length
                + DIB_ID_len.Length + DIB_ID.Length
                + CABL_ID_len.Length + CABL_ID.Length
                + CONT_ID_len.Length + CONT_ID.Length);

            // The header is the two-byte length, then type 1, then subtype 10. The length bytes
            // are reversed under the same flag as the fields, so the reader sees one consistent
            // byte order.
            byte[] dlc = BitConverter.GetBytes(RecLen);
            byte[] rec_t = new byte[1] { 1 };
            byte[] subt = new byte[1] { 10 };
            if (biteEx) dlc = ReverseBytes(dlc);
            Fs.Write(dlc, 0, dlc.Length);
            Fs.Write(rec_t, 0, rec_t.Length);
            Fs.Write(subt, 0, subt.Length);
            // The write order below must match the sum above field for field. Adding or dropping a
            // field in one place and not the other would make the stored length wrong.
            Fs.Write(SETUP_TIME, 0, SETUP_TIME.Length);
            Fs.Write(START_TIME, 0, START_TIME.Length);
            Fs.Write(STAT_NUM, 0, STAT_NUM.Length);
            Fs.Write(MODE_COD, 0, MODE_COD.Length);
            Fs.Write(RTST_COD, 0, RTST_COD.Length);
            Fs.Write(PROT_COD, 0, PROT_COD.Length);
            Fs.Write(BURN_TIM, 0, BURN_TIM.Length);
            Fs.Write(CMOD_COD, 0, CMOD_COD.Length);
            Fs.Write(LOT_ID_len, 0, LOT_ID_len.Length);
            Fs.Write(LOT_ID, 0, LOT_ID.Length);
            Fs.Write(PART_TYP_len, 0, PART_TYP_len.Length);
            Fs.Write(PART_TYP, 0, PART_TYP.Length);
            Fs.Write(NODE_NAM_len, 0, NODE_NAM_len.Length);
            Fs.Write(NODE_NAM, 0, NODE_NAM.Length);
            Fs.Write(TSTR_TYP_len, 0, TSTR_TYP_len.Length);
            Fs.Write(TSTR_TYP, 0, TSTR_TYP.Length);
            Fs.Write(JOB_NAM_len, 0, JOB_NAM_len.Length);
            Fs.Write(JOB_NAM, 0, JOB_NAM.Length);
            Fs.Write(OPER_NAM_len, 0, OPER_NAM_len.Length);
            Fs.Write(OPER_NAM, 0, OPER_NAM.Length);
            Fs.Write(FACIL_ID_len, 0, FACIL_ID_len.Length);
            Fs.Write(FACIL_ID, 0, FACIL_ID.Length);
            Fs.Write(FLOOR_ID_len, 0, FLOOR_ID_len.Length);
            Fs.Write(FLOOR_ID, 0, FLOOR_ID.Length);
            Fs.Write(PROC_ID_len, 0, PROC_ID_len.Length);
            Fs.Write(PROC_ID, 0, PROC_ID.Length);
            Fs.Write(OPER_FRQ_len, 0, OPER_FRQ_len.Length);
            Fs.Write(OPER_FRQ, 0, OPER_FRQ.Length);
            Fs.Write(SPEC_NAM_len, 0, SPEC_NAM_len.Length);
            Fs.Write(SPEC_NAM, 0, SPEC_NAM.Length);
            Fs.Write(SPEC_VER_len, 0, SPEC_VER_len.Length);
            Fs.Write(SPEC_VER, 0, SPEC_VER.Length);
            Fs.Write(FLOW_ID_len, 0, FLOW_ID_len.Length);
            Fs.Write(FLOW_ID, 0, FLOW_ID.Length);
            Fs.Write(SETUP_ID_len, 0, SETUP_ID_len.Length);
            Fs.Write(SETUP_ID, 0, SETUP_ID.Length);
            Fs.Write(DSGN_REV_len, 0, DSGN_REV_len.Length);
            Fs.Write(DSGN_REV, 0, DSGN_REV.Length);
            Fs.Write(ENG_ID_len, 0, ENG_ID_len.Length);
            Fs.Write(ENG_ID, 0, ENG_ID.Length);
            Fs.Write(ROM_COD_len, 0, ROM_COD_len.Length);
            Fs.Write(ROM_COD, 0, ROM_COD.Length);
            Fs.Write(SERL_NUM_len, 0, SERL_NUM_len.Length);
            Fs.Write(SERL_NUM, 0, SERL_NUM.Length);
            Fs.Write(SUPR_NAM_len, 0, SUPR_NAM_len.Length);
            Fs.Write(SUPR_NAM, 0, SUPR_NAM.Length);
            Fs.Write(USER_TXT_len, 0, USER_TXT_len.Length);
            Fs.Write(USER_TXT, 0, USER_TXT.Length);
            Fs.Write(HAND_ID_len, 0, HAND_ID_len.Length);
            Fs.Write(HAND_ID, 0, HAND_ID.Length);
            Fs.Write(LOAD_ID_len, 0, LOAD_ID_len.Length);
            Fs.Write(LOAD_ID, 0, LOAD_ID.Length);
            Fs.Write(CARD_ID_len, 0, CARD_ID_len.Length);
            Fs.Write(CARD_ID, 0, CARD_ID.Length);
            Fs.Write(LOAD_TYP_len, 0, LOAD_TYP_len.Length);
            Fs.Write(LOAD_TYP, 0, LOAD_TYP.Length);
            Fs.Write(HAND_TYP_len, 0, HAND_TYP_len.Length);
            Fs.Write(HAND_TYP, 0, HAND_TYP.Length);
            Fs.Write(CARD_TYP_len, 0, CARD_TYP_len.Length);
            Fs.Write(CARD_TYP, 0, CARD_TYP.Length);
            Fs.Write(PROBCARD_TYP_len, 0, PROBCARD_TYP_len.Length);
            Fs.Write(PROBCARD_TYP, 0, PROBCARD_TYP.Length);
            Fs.Write(DIB_ID_len, 0, DIB_ID_len.Length);
            Fs.Write(DIB_ID, 0, DIB_ID.Length);
            Fs.Write(CABL_ID_len, 0, CABL_ID_len.Length);
            Fs.Write(CABL_ID, 0, CABL_ID.Length);
            Fs.Write(CONT_ID_len, 0, CONT_ID_len.Length);
            Fs.Write(CONT_ID, 0, CONT_ID.Length);
        }

        /// <summary>
        /// Writes one wafer row as either a record of type 2, subtype 10 (isWirr true, the default)
        /// or type 2, subtype 20 (isWirr false). biteEx defaults to false, which writes host byte
        /// order.
        /// </summary>
        private void WriteWaferRecord(FileStream Fs, DataRow WRow, bool biteEx = false, bool isWirr = true)
        {
            UInt16 RecLen = 0;
            if (isWirr)
            {
                byte[] START_T = BitConverter.GetBytes(ConvertToStdfTime((DateTime)WRow["START_T"]));
                byte[] HEAD_NUM = new byte[1] { (byte)WRow["HEAD_NUM"] };
                byte[] X_WAFER = new byte[1] { (byte)WRow["X_WAFER"] };
                byte[] WAFER_ID = System.Text.Encoding.Default.GetBytes(WRow["WAFER_ID"].ToString());
                byte[] WAFER_ID_len = new byte[1] { (byte)WAFER_ID.Length };
                if (biteEx) START_T = ReverseBytes(START_T);
                // Example: with WAFER_ID "W01", the length is 1 + 1 + the START_T byte count + 1
                // prefix + 3 bytes. This is the same total as the order in which the fields are
                // written below.
                RecLen = (UInt16)(HEAD_NUM.Length + X_WAFER.Length + START_T.Length + WAFER_ID.Length + WAFER_ID_len.Length);
                byte[] dlc = BitConverter.GetBytes(RecLen);
                byte[] rec_t = new byte[1] { 2 };
                byte[] subt = new byte[1] { 10 };
                if (biteEx) dlc = ReverseBytes(dlc);
                Fs.Write(dlc, 0, dlc.Length);
                Fs.Write(rec_t, 0, rec_t.Length);
                Fs.Write(subt, 0, subt.Length);
                Fs.Write(HEAD_NUM, 0, HEAD_NUM.Length);
                Fs.Write(X_WAFER, 0, X_WAFER.Length);
                Fs.Write(START_T, 0, START_T.Length);
                Fs.Write(WAFER_ID_len, 0, WAFER_ID_len.Length);
                Fs.Write(WAFER_ID, 0, WAFER_ID.Length);
            }
            else
            {
                // This branch reads a different set of columns: FINISH_T, five UInt32 counts and
                // six strings. The row must carry all of them, or the lookups and casts throw.
                byte[] HEAD_NUM = new byte[1] { (byte)WRow["HEAD_NUM"] };
                byte[] X_WAFER = new byte[1] { (byte)WRow["X_WAFER"] };
                byte[] FINISH_T = BitConverter.GetBytes(ConvertToStdfTime((DateTime)WRow["FINISH_T"]));
                // Each count must be stored as UInt32 and adds four bytes. All five are reversed
                // together with FINISH_T when biteEx is set.
                byte[] PART_CNT = BitConverter.GetBytes((UInt32)WRow["PART_CNT"]);
                byte[] RTST_CNT = BitConverter.GetBytes((UInt32)WRow["RTST_CNT"]);
                byte[] ABRT_CNT = BitConverter.GetBytes((UInt32)WRow["ABRT_CNT"]);
                byte[] GOOD_CNT = BitConverter.GetBytes((UInt32)WRow["GOOD_CNT"]);
                byte[] FUNC_CNT = BitConverter.GetBytes((UInt32)WRow["FUNC_CNT"]);
                byte[] WAFER_ID = System.Text.Encoding.Default.GetBytes(WRow["WAFER_ID"].ToString());
                byte[] WAFER_ID_len = new byte[1] { (byte)WAFER_ID.Length };
                byte[] FABWF_ID = System.Text.Encoding.Default.GetBytes(WRow["FABWF_ID"].ToString());
                byte[] FABWF_ID_len = new byte[1] { (byte)FABWF_ID.Length };
                byte[] FRAME_ID = System.Text.Encoding.Default.GetBytes(WRow["FRAME_ID"].ToString());
                byte[] FRAME_ID_len = new byte[1] { (byte)FRAME_ID.Length };
                byte[] MASK_ID = System.Text.Encoding.Default.GetBytes(WRow["MASK_ID"].ToString());
                byte[] MASK_ID_len = new byte[1] { (byte)MASK_ID.Length };
                byte[] USR_DESC = System.Text.Encoding.Default.GetBytes(WRow["USR_DESC"].ToString());
                byte[] USR_DESC_len = new byte[1] { (byte)USR_DESC.Length };
                byte[] EXC_DESC = System.Text.Encoding.Default.GetBytes(WRow["EXC_DESC"].ToString());
                byte[] EXC_DESC_len = new byte[1] { (byte)EXC_DESC.Length };
                if (biteEx)
                {
                    FINISH_T = ReverseBytes(FINISH_T);
                    PART_CNT = ReverseBytes(PART_CNT);
                    RTST_CNT = ReverseBytes(RTST_CNT);
                    ABRT_CNT = ReverseBytes(ABRT_CNT);
                    GOOD_CNT = ReverseBytes(GOOD_CNT);
                    FUNC_CNT = ReverseBytes(FUNC_CNT);
                }
                // Example: with all six strings empty, the length is 2 + the FINISH_T byte count +
                // 20 (five counts) + 6 prefixes. Each non-empty string adds its encoded byte
                // count.
                RecLen = (UInt16)(
                    HEAD_NUM.Length +
                    X_WAFER.Length +
                    FINISH_T.Length +
                    PART_CNT.Length +
                    RTST_CNT.Length +
                    ABRT_CNT.Length +
                    GOOD_CNT.Length +
                    FUNC_CNT.Length +
                    WAFER_ID.Length +
                    FABWF_ID.Length +
                    FRAME_ID.Length +
                    MASK_ID.Length +
                    USR_DESC.Length +
                    EXC_DESC.Length +
                    WAFER_ID_len.Length +
                    FABWF_ID_len.Length +
                    FRAME_ID_len.Length +
                    MASK_ID_len.Length +
                    USR_DESC_len.Length +
                    EXC_DESC_len.Length);
                byte[] dlc = BitConverter.GetBytes(RecLen);
                byte[] rec_t = new byte[1] { 2 };
                // Subtype 20 tells a reader that this record carries the finish-time layout, not
                // the start-time layout written with subtype 10.
                byte[] subt = new byte[1] { 20 };
                if (biteEx) dlc = ReverseBytes(dlc);
                Fs.Write(dlc, 0, dlc.Length);
                Fs.Write(rec_t, 0, rec_t.Length);
                Fs.Write(subt, 0, subt.Length);
                Fs.Write(HEAD_NUM, 0, HEAD_NUM.Length);
                Fs.Write(X_WAFER, 0, X_WAFER.Length);
                Fs.Write(FINISH_T, 0, FINISH_T.Length);
                Fs.Write(PART_CNT, 0, PART_CNT.Length);
                Fs.Write(RTST_CNT, 0, RTST_CNT.Length);
                Fs.Write(ABRT_CNT, 0, ABRT_CNT.Length);
                Fs.Write(GOOD_CNT, 0, GOOD_CNT.Length);
                Fs.Write(FUNC_CNT, 0, FUNC_CNT.Length);
                Fs.Write(WAFER_ID_len, 0, WAFER_ID_len.Length);
                Fs.Write(WAFER_ID, 0, WAFER_ID.Length);
                Fs.Write(FABWF_ID_len, 0, FABWF_ID_len.Length);
                Fs.Write(FABWF_ID, 0, FABWF_ID.Length);
                Fs.Write(FRAME_ID_len, 0, FRAME_ID_len.Length);
                Fs.Write(FRAME_ID, 0, FRAME_ID.Length);
                Fs.Write(MASK_ID_len, 0, MASK_ID_len.Length);
                Fs.Write(MASK_ID, 0, MASK_ID.Length);
                Fs.Write(USR_DESC_len, 0, USR_DESC_len.Length);
                Fs.Write(USR_DESC, 0, USR_DESC.Length);
                Fs.Write(EXC_DESC_len, 0, EXC_DESC_len.Length);
                Fs.Write(EXC_DESC, 0, EXC_DESC.Length);
            }
        }
    }
}
