/*
 * Runs a dialog for building, saving, deleting and running field operations on the current result
 * table. An operation joins, in order, the values of its input items into one target column, and
 * each item reads a source column and may split it, cut a substring from it, turn it from a number
 * into a character and pad it. Saved operations sit in the configuration's DataProcessManager
 * under "program<>key" and are written out with Flush, while the one being edited lives in
 * ivsInputItemList, walked by ItemIndex. Running ticked grid rows rewrites Form1's shared result
 * table, recopies CurrentRawdataTable and, for X_White or Y_White targets, appends wafer summary
 * rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Data;
using System.Drawing;
using MathNet.Numerics.LinearAlgebra.Double;
using MathNet.Numerics.Statistics;
using System.Text.RegularExpressions;

namespace Ixranix
{
    /// <summary>
    /// Works on Form1's static tables (CurrentRawdataTable, CurrentTestInfoTable,
    /// CurrentRawTableIndex and DataStore) rather than on data passed in. The Load handler reads
    /// CurrentTestInfoTable and CurrentRawdataTable straight away, so both must be set before the
    /// form is shown.
    /// </summary>
    public class DataManagerWin : Form
    {
        /// <summary>
        /// DataFieldList holds the "number&lt;&gt;name&lt;&gt;id" entries that can still be picked.
        /// FilterList is the filtered copy that is usually bound to lb_parameters.
        /// RemovedFilterList keeps the entries taken out by btn_addF_Click so that they can be put
        /// back later.
        /// </summary>
        private List<string> DataFieldList,FilterList,RemovedFilterList;
        /// <summary>
        /// IvsCurrentRawTableName is the trimmed name of the current raw table and forms the
        /// program part of saved keys. IvsCurrentInputFieldName is the data column of the picked
        /// field, such as "TEST_7". UpdateRawDataCoordInfo reads IvsPreRawTableName as its Y source
        /// column and IvsTargetFieldName as its wafer-id column.
        /// </summary>
        private string IvsCurrentRawTableName, IvsPreRawTableName, IvsTargetFieldName, IvsCurrentInputFieldName;
        /// <summary>
        /// Holds the saved operations in DataProcessManager and writes them out with Flush. It
        /// stays null when the parameterless constructor is used, and the listing code then shows
        /// no operations.
        /// </summary>
        private LocalConfig ivsAppConfig;
        /// <summary>
        /// The operation being built or shown, with its TargetField, KeyName, ProgramName and
        /// InputItems. It is replaced by a fresh one whenever the target field changes and after
        /// each save.
        /// </summary>
        private DataOperation ivsInputItemList;
        /// <summary>
        /// Cursor into ivsInputItemList.InputItems. A value equal to Count means the empty new-item
        /// slot, and the value becomes -1 after the last item is removed.
        /// </summary>
        private int ItemIndex;
        /// <summary>
        /// Preview text of each input item, kept at the same positions as InputItems. Joined in
        /// order, these texts show the expected target value in tb_FinalResult.
        /// </summary>
        private List<string> UserInputExpressionList;
        /// <summary>
        /// Sample source value of each input item, kept at the same positions as InputItems. The
        /// prev and next buttons restore it into tb_Vhalue.
        /// </summary>
        private List<string> SourceTextBoxValueList;

        /// <summary>
        /// Designer container that Dispose releases.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panel1;
        /// <summary>
        /// Shows the picked field: a list entry after btn_addF_Click, or the SourceField after
        /// LoadInputItem. Only one field can be held at a time.
        /// </summary>
        private System.Windows.Forms.TextBox tb_selField;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btn_addF;
        private System.Windows.Forms.TextBox txt_Filter;
        private System.Windows.Forms.Button button5;
        private System.Windows.Forms.CheckBox cb_RDictSplitEnable;
        private System.Windows.Forms.Panel gb_Split;
        private System.Windows.Forms.Panel gb_Select;
        private System.Windows.Forms.CheckBox cb_RDictSelectChar;
        private System.Windows.Forms.Button button6;
        private System.Windows.Forms.Button button4;
        private System.Windows.Forms.Button btn_removef;
        private System.Windows.Forms.Label label3;
        /// <summary>
        /// Zero-based index of the split part to keep.
        /// </summary>
        private System.Windows.Forms.TextBox tb_RDicSplitIndex;
        private System.Windows.Forms.Label label4;
        /// <summary>
        /// Splitter text, which RegSplit turns into a regular expression.
        /// </summary>
        private System.Windows.Forms.TextBox tb_RDicSplit;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        /// <summary>
        /// Holds the substring length.
        /// </summary>
        private System.Windows.Forms.TextBox tb_RDicEndChar;
        private System.Windows.Forms.Label label7;
        /// <summary>
        /// Zero-based start position of the substring.
        /// </summary>
        private System.Windows.Forms.TextBox tb_RDicStartChar;
        private System.Windows.Forms.Label label8;
        /// <summary>
        /// Lists either DataFieldList or FilterList, whichever was bound last.
        /// </summary>
        private System.Windows.Forms.ListBox lb_parameters;
        /// <summary>
        /// Sample source value taken from the first row of the working copy. Every preview starts
        /// from it.
        /// </summary>
        private System.Windows.Forms.TextBox tb_Vhalue;
        /// <summary>
        /// Preview of the current item after its steps. It is stored in UserInputExpressionList
        /// when the item is added.
        /// </summary>
        private System.Windows.Forms.TextBox tb_DMResult;
        /// <summary>
        /// Target column of the operation being built. Changing the selection starts a new
        /// operation.
        /// </summary>
        private System.Windows.Forms.ComboBox cb_TargetFieldName;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.CheckBox cb_RDictASCII;
        private System.Windows.Forms.Label label10;
        /// <summary>
        /// Bound to the table built by ConvertDataManagerListToTable. Cell 0 is the enable tick and
        /// cell 1 is the operation key.
        /// </summary>
        private System.Windows.Forms.DataGridView dataGridView1;
        /// <summary>
        /// Shows the built expression, followed by the joined item previews.
        /// </summary>
        private System.Windows.Forms.TextBox tb_FinalResult;
        private System.Windows.Forms.Button btn_submitdataManager;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Button delMap_btn;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Button button_prev_input;
        private System.Windows.Forms.Button button_next_input;
        private System.Windows.Forms.Button btn_addInput;
        /// <summary>
        /// Shows the item cursor as position / count.
        /// </summary>
        private System.Windows.Forms.Label label_item_index;
        private System.Windows.Forms.Button button_remove_input;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label label16;
        /// <summary>
        /// Key name of the operation to save. It is filled in with the target field name when a
        /// target is picked.
        /// </summary>
        private System.Windows.Forms.TextBox tb_keyName;
        /// <summary>
        /// When ticked, the grid lists the operations of every program, not only those of the
        /// current one.
        /// </summary>
        private System.Windows.Forms.CheckBox cb_ShowAllProg;
        /// <summary>
        /// The six grid columns bind by DataPropertyName to the columns made in
        /// CreateDMTableStructure, and their order fixes the cell indexes that the handlers use.
        /// </summary>
        private System.Windows.Forms.DataGridViewCheckBoxColumn col_Enable;
        private System.Windows.Forms.DataGridViewTextBoxColumn OperationKey;
        private System.Windows.Forms.DataGridViewTextBoxColumn col_KeyName;
        private System.Windows.Forms.DataGridViewTextBoxColumn TargetField;
        private System.Windows.Forms.DataGridViewTextBoxColumn col_ProgramName;
        private System.Windows.Forms.DataGridViewTextBoxColumn OperationExpress;
        private System.Windows.Forms.Panel gp_padding;
        /// <summary>
        /// Only its first character is used as the pad character.
        /// </summary>
        private System.Windows.Forms.TextBox tb_paddingChar;
        private System.Windows.Forms.Label label18;
        /// <summary>
        /// Total width that the value is padded to.
        /// </summary>
        private System.Windows.Forms.TextBox tb_paddingLength;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.CheckBox cb_padding_enable;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.RadioButton rb_right;
        /// <summary>
        /// rb_left starts checked, so padding goes on the left unless the user picks right.
        /// </summary>
        private System.Windows.Forms.RadioButton rb_left;

        /// <summary>
        /// Parses X_White and Y_White coordinates and copies the wafer id on every row of both the
        /// working copy and the result table. It then appends one WaferInfoTable summary row per
        /// file and wafer and closes the dialog. X comes from the IvsCurrentInputFieldName column,
        /// split or cut by the current UI settings, and Y comes from the IvsPreRawTableName column.
        /// Both names must be non-empty, or only a warning is shown.
        /// </summary>
        protected void UpdateRawDataCoordInfo()
        {
            // The Ascii-prefixed flags are never set in this method, so the Y text is parsed
            // exactly as read from its column.
            bool IsTextSplit = false;
            bool IsCharSelect = false;
            // Splitter text and part index, read from the split boxes only when split is on.
            string RDPSlitChar = "";
            int RDPSplitIndex = 0;

            // Substring start and length, read from the substring boxes only when substring is on.
            int RDPStartIndex = 0, RDPSelectLength = 0;

            bool IsTextAsciiSplit = false;
            bool IsTextAsciiChar = false;
            string RDPAsciiSplitChar = "";
            int RDPAsciiSplitIndex = 0;

            int RDPAsciiStartIndex = 0, RDPAsciiSelectLength = 0;

            // The UI settings are read only while the preview box holds text. With an empty
            // preview, the X text is parsed as read.
            if (this.tb_DMResult.Text != "")
            {
                // Split and substring are exclusive here, and split wins when both boxes are
                // ticked.
                if (this.cb_RDictSplitEnable.Checked)
                {
                    IsTextSplit = true;
                    RDPSlitChar = this.tb_RDicSplit.Text.Trim();
                    // The index passes through float, so "2.0" selects part 2.
                    RDPSplitIndex = (int)float.Parse(this.tb_RDicSplitIndex.Text.Trim());
                }
                else if (this.cb_RDictSelectChar.Checked)
                {
                    IsCharSelect = true;
                    RDPStartIndex = (int)float.Parse(this.tb_RDicStartChar.Text.Trim());
                    RDPSelectLength = (int)float.Parse(this.tb_RDicEndChar.Text.Trim());
                }
            }

            // Both the working copy and the result table get the same X, Y and wafer-id values so
            // that the two stay in step.
            if (IvsCurrentInputFieldName != "" && IvsPreRawTableName != "")
            {
                // Form1.CurrentRawdataTable is the working copy. The second loop repeats the same
                // steps on the result table at CurrentRawTableIndex.
                foreach (DataRow _dr in Form1.CurrentRawdataTable.Rows)
                {
                    // ToString gives "" for DBNull, and the emptiness check below then skips the X
                    // write.
                    string _textValue = _dr[IvsCurrentInputFieldName].ToString();

                    if (IsTextSplit)
                    {
                        // Example: "12_34" with splitter "_" and index 1 gives "34".
                        _textValue = RegSplit(_textValue, RDPSlitChar)[RDPSplitIndex];
                    }
                    if (IsCharSelect)
                    {
                        // The arguments are start and length, not start and end. Start 1 with
                        // length 2 on "X123" gives "12".
                        _textValue = _textValue.Substring(RDPStartIndex, RDPSelectLength);
                    }

                    if (_textValue != "")
                    {
                        // The text is parsed as float and then truncated, so "12.9" becomes 12.
                        // Empty text leaves the cell as it was.
                        Int16 _xValue = (Int16)float.Parse(_textValue);
                        _dr["X_White"] = _xValue;
                    }

                    string _sortText = _dr[IvsPreRawTableName].ToString();

                    if (IsTextAsciiSplit)
                    {
                        _sortText = RegSplit(_sortText, RDPAsciiSplitChar)[RDPAsciiSplitIndex];
                    }
                    if (IsTextAsciiChar)
                    {
                        _sortText = _sortText.Substring(RDPAsciiStartIndex, RDPAsciiSelectLength);
                    }

                    // The Y text goes through the same float parse and Int16 truncation as X.
                    if (_sortText != "")
                    {
                        Int16 _yValue = (Int16)float.Parse(_sortText);
                        _dr["Y_White"] = _yValue;
                    }

                    if (IvsTargetFieldName != "")
                    {
                        // The wafer id is copied as-is from the chosen column.
                        _dr["STDF_WaferId"] = _dr[IvsTargetFieldName];
                    }
                }

                foreach (DataRow _dr in Form1.DataStore.ResultDataTables.Tables[Form1.CurrentRawTableIndex].Rows)
                {
                    string _textValue = _dr[IvsCurrentInputFieldName].ToString();

                    if (IsTextSplit)
                    {
                        _textValue = RegSplit(_textValue, RDPSlitChar)[RDPSplitIndex];
                    }
                    if (IsCharSelect)
                    {
                        _textValue = _textValue.Substring(RDPStartIndex, RDPSelectLength);
                    }

                    if (_textValue != "")
                    {
                        Int16 _xValue = (Int16)float.Parse(_textValue);
                        _dr["X_White"] = _xValue;
                    }

                    string _sortText = _dr[IvsPreRawTableName].ToString();

                    if (IsTextAsciiSplit)
                    {
                        _sortText = RegSplit(_sortText, RDPAsciiSplitChar)[RDPAsciiSplitIndex];
                    }
                    if (IsTextAsciiChar)
                    {
                        _sortText = _sortText.Substring(RDPAsciiStartIndex, RDPAsciiSelectLength);
                    }

                    if (_sortText != "")
                    {
                        Int16 _yValue = (Int16)float.Parse(_sortText);
                        _dr["Y_White"] = _yValue;
                    }

                    if (IvsTargetFieldName != "")
                    {
                        _dr["STDF_WaferId"] = _dr[IvsTargetFieldName];
                    }
                }

                // Every distinct DataFileId in the working copy becomes one site. The column is
                // read as int.
                var site_list = Form1.CurrentRawdataTable.AsEnumerable()
                                                        .Select(dr => dr.Field<int>("DataFileId"))
                                                        .Distinct();

                foreach (int site_num in site_list)
                {
                    // The wafer list is drawn from the whole table, not filtered by site_num. Each
                    // DataFileId therefore gets one summary row per distinct non-null STDF_WaferId
                    // in the table.
                    var _wafer_list = Form1.CurrentRawdataTable.AsEnumerable()
                                                            .Where(dr => dr.Field<string>("STDF_WaferId") != null)
                                                                .Select(dr => dr.Field<string>("STDF_WaferId"))
                                                                .Distinct().ToList();

                    if (_wafer_list.Count > 0)
                    {
                        foreach (var v in _wafer_list)
                        {
                            DataRow _site_row = Form1.DataStore.WaferInfoTable.NewRow();

                            // RDS_DataID is the row count before the Add, which is the position
                            // the new row will take.
                            _site_row["RDS_DataID"] = Form1.DataStore.WaferInfoTable.Rows.Count;
                            // DataFileId is used just below as a row position in LotInfoTable, so
                            // file ids must match that table's row order.
                            _site_row["DataFileId"] = site_num;

                            //setup UserFile_Name
                            _site_row["UserFile_Name"] = Form1.DataStore.LotInfoTable.Rows[site_num]["UserFile_Name"];

                            //setup print out yield value
                            DataRow[] data_rows = Form1.DataStore.PartCountTable.Select("DataFileId=" + site_num.ToString(), "");
                            // Only the first PartCountTable row that matches the file is used, and
                            // its counts are copied to every wafer row of that file.
                            if (data_rows.Length > 0)
                            {
                                _site_row["STDF_WaferId"] = v;
                                _site_row["PartTested"] = data_rows[0]["PartTested"];
                                _site_row["YieldParts"] = data_rows[0]["YieldParts"];
                                _site_row["CurrentYield"] = data_rows[0]["CurrentYield"];
                                _site_row["FailParts"] = data_rows[0]["FailParts"];
                                _site_row["FailYield"] = data_rows[0]["FailYield"];
                            }
                            else
                            {
                                // With no part-count row, the counts are zero and STDF_WaferId is
                                // left unset on the summary row.
                                _site_row["PartTested"] = 0;
                                _site_row["YieldParts"] = 0;
                                _site_row["CurrentYield"] = 0;
                                _site_row["FailParts"] = 0;
                                _site_row["FailYield"] = 0;
                            }
                            // This method does not clear WaferInfoTable first, so each call adds
                            // another set of rows.
                            Form1.DataStore.WaferInfoTable.Rows.Add(_site_row);
                        }
                    }
                    else
                    {
                        // With no wafer ids in the table, each file still gets one summary row,
                        // with no STDF_WaferId.
                        DataRow _site_row = Form1.DataStore.WaferInfoTable.NewRow();
                        _site_row["RDS_DataID"] = Form1.DataStore.WaferInfoTable.Rows.Count;
                        _site_row["DataFileId"] = site_num;
                        //setup UserFile_Name
                        _site_row["UserFile_Name"] = Form1.DataStore.LotInfoTable.Rows[site_num]["UserFile_Name"];

                        //setup print out yield value
                        DataRow[] data_rows = Form1.DataStore.PartCountTable.Select("DataFileId=" + site_num.ToString(), "");
                        if (data_rows.Length > 0)
                        {
                            _site_row["PartTested"] = data_rows[0]["PartTested"];
                            _site_row["YieldParts"] = data_rows[0]["YieldParts"];
                            _site_row["CurrentYield"] = data_rows[0]["CurrentYield"];
                            _site_row["FailParts"] = data_rows[0]["FailParts"];
                            _site_row["FailYield"] = data_rows[0]["FailYield"];
                        }
                        else
                        {
                            _site_row["PartTested"] = 0;
                            _site_row["YieldParts"] = 0;
                            _site_row["CurrentYield"] = 0;
                            _site_row["FailParts"] = 0;
                            _site_row["FailYield"] = 0;
                        }
                        Form1.DataStore.WaferInfoTable.Rows.Add(_site_row);
                    }
                }

                // Closing without setting DialogResult leaves a ShowDialog caller with Cancel,
                // unlike the Yes set by ExecuteDataOperations.
                this.Close();
            }
            else
            {
                // Reached when either the X source field or the Y column name is empty. No table
                // is changed.
                MessageBox.Show("Please select the result of the parameter that used to convert to wafermap coordinate!",
                                "Error",
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Applies the given saved operations, in list order, to every row of the result table at
        /// Form1.CurrentRawTableIndex and writes each target column in place. Because rows change
        /// in place, a later operation that reads an earlier one's target sees the new value. The
        /// method then recopies CurrentRawdataTable, rebuilds wafer summaries when a coordinate
        /// column was a target, sets DialogResult to Yes and closes the dialog.
        /// </summary>
        protected void ExecuteDataOperations(List<string> DataOperationKeyList)
        {
            // Set by any X_White or Y_White operation on any row. It only decides whether the
            // wafer rebuild runs.
            bool UpdateWaferSite = false;
            foreach (DataRow _dr in Form1.DataStore.ResultDataTables.Tables[Form1.CurrentRawTableIndex].Rows)
            {
                foreach (string _key in DataOperationKeyList)
                {
                    // Each key comes from cell 1 of a ticked grid row and names an entry of
                    // DataProcessManager.
                    DataOperation _operator = ivsAppConfig.DataProcessManager[_key];

                    string _targetFieldName = _operator.TargetField;

                    // X_White and Y_White take the numeric path with no split, substring, ASCII or
                    // padding. Any hit on either of them also triggers the wafer-map rebuild after
                    // the loop.
                    if (_targetFieldName == "X_White" || _targetFieldName == "Y_White") //X_White & Y_White is short type  
                    {
                        UpdateWaferSite = true;
                        foreach (InputItem _inItm in _operator.InputItems)
                        {
                            // A DBNull source is skipped, so on this numeric path an empty cell
                            // leaves the target as it was, unlike the text path, which always
                            // overwrites.
                            if (_dr[_inItm.SourceField] != System.DBNull.Value)
                            {
                                // The text form is used only for the emptiness check, and the
                                // value itself is unboxed below.
                                string _item_value = _dr[_inItm.SourceField].ToString();
                                if (!string.IsNullOrEmpty(_item_value))
                                {
                                    // This unboxes the cell as a float, so the source column must
                                    // hold float values. The cast to Int16 truncates toward zero,
                                    // so 12.7 becomes 12 and -3.9 becomes -3. When several input
                                    // items are set, each non-empty one overwrites the target, so
                                    // the last one wins.
                                    float _floatValue = (float)_dr[_inItm.SourceField];
                                    _dr[_targetFieldName] = (Int16)(_floatValue);
                                }
                            }
                        }
                    }
                    else //other data field
                    {
                        // Starts empty and collects each item's result in item order.
                        string _myValue = "";

                        foreach (InputItem _inItm in _operator.InputItems)
                        {
                            if (_dr[_inItm.SourceField] != System.DBNull.Value)
                            {
                                string _item_value = _dr[_inItm.SourceField].ToString();
                                if (!string.IsNullOrEmpty(_item_value))
                                {
                                    if (_inItm.ApplySplit)
                                    {
                                        // Example: "A-B-C" with splitter "-" and index 2 gives
                                        // "C".
                                        string[] _splitItems = RegSplit(_item_value, _inItm.Splitter);
                                        // An index outside the parts keeps the whole unsplit value.
                                        // The preview in BuildRefinedText gives "" in the same case.
                                        if (_inItm.SplitIndex >= 0 && _inItm.SplitIndex < _splitItems.Length)
                                        {
                                            _item_value = _splitItems[_inItm.SplitIndex];
                                        }
                                    }

                                    if (_inItm.ApplySubStr && CutFits(_item_value, _inItm.SubStrStart, _inItm.SubStrLength))
                                    {
                                        // The second number is a length, not an end index. Start 2
                                        // with length 3 on "ABCDEFG" gives "CDE". Like the split, a
                                        // cut that does not fit keeps the whole value.
                                        _item_value = _item_value.Substring(_inItm.SubStrStart, _inItm.SubStrLength);
                                    }

                                    if (_inItm.ASCII)
                                    {
                                        if (CheckDigitText(_item_value))
                                        {
                                            // Only text that passes the number check is converted
                                            // to the character with that code, so "65" becomes
                                            // "A". Non-numeric text passes through unchanged here,
                                            // whereas the preview clears it.
                                            _item_value = ((char)(int)float.Parse(_item_value)).ToString();
                                        }
                                    }

                                    if (_inItm.ApplyPadding)
                                    {
                                        // PadLeft and PadRight never shorten the text. Padding "7"
                                        // to 3 with '0' gives "007", and padding "1234" to 3
                                        // leaves "1234".
                                        if (_inItm.PaddingLeft)
                                            _item_value = _item_value.PadLeft(_inItm.PaddingCount, _inItm.PaddingChar);
                                        else
                                            _item_value = _item_value.PadRight(_inItm.PaddingCount, _inItm.PaddingChar);
                                    }

                                    // Items are joined in list order with no separator. Null,
                                    // DBNull and empty sources add nothing.
                                    _myValue = _myValue + _item_value;
                                }
                            }
                        }
                        // The target field is always overwritten, with "" when every input was
                        // empty.
                        _dr[_targetFieldName] = _myValue;
                    }
                }
            }

            // The snapshot is a full copy. Later changes to the result table are not seen through
            // CurrentRawdataTable until it is copied again.
            Form1.CurrentRawdataTable = Form1.DataStore.ResultDataTables.Tables[Form1.CurrentRawTableIndex].Copy();

            // The rebuild reads the fresh snapshot, so it sees the coordinates and wafer ids just
            // written.
            if (UpdateWaferSite)
            {
                //build up wafermap coordinate

                var site_list = Form1.CurrentRawdataTable.AsEnumerable()
                                                        .Select(dr => dr.Field<int>("DataFileId"))
                                                        .Distinct();

                foreach (int site_num in site_list)
                {
                    // Each DataFileId gets one summary row per distinct wafer id in its own rows.
                    var _wafer_list = Form1.CurrentRawdataTable.AsEnumerable()
                                                            .Where(dr => dr.Field<int>("DataFileId") == site_num && dr.Field<string>("STDF_WaferId") != null)
                                                                .Select(dr => dr.Field<string>("STDF_WaferId"))
                                                                .Distinct().ToList();

                    if (_wafer_list.Count > 0)
                    {
                        foreach (var v in _wafer_list)
                        {
                            // The count is captured before the Add, so it equals the new row's
                            // position and is reused as both RDS_DataID and STDF_WaferId_Idx. For
                            // example, a table with 3 rows gives the new row id 3, and every raw
                            // row of that wafer gets index 3.
                            int _wdCnt = Form1.DataStore.WaferInfoTable.Rows.Count;
                            DataRow _site_row = Form1.DataStore.WaferInfoTable.NewRow();

                            _site_row["RDS_DataID"] = _wdCnt;
                            _site_row["DataFileId"] = site_num;

                            //setup UserFile_Name
                            _site_row["UserFile_Name"] = Form1.DataStore.LotInfoTable.Rows[site_num]["UserFile_Name"];

                            //setup print out yield value
                            DataRow[] data_rows = Form1.DataStore.PartCountTable.Select("DataFileId=" + site_num.ToString(), "");
                            // As in UpdateRawDataCoordInfo, only the file's first part-count row
                            // is used, and STDF_WaferId is set only when such a row exists.
                            if (data_rows.Length > 0)
                            {
                                _site_row["STDF_WaferId"] = v;
                                _site_row["PartTested"] = data_rows[0]["PartTested"];
                                _site_row["YieldParts"] = data_rows[0]["YieldParts"];
                                _site_row["CurrentYield"] = data_rows[0]["CurrentYield"];
                                _site_row["FailParts"] = data_rows[0]["FailParts"];
                                _site_row["FailYield"] = data_rows[0]["FailYield"];
                            }
                            else
                            {
                                _site_row["PartTested"] = 0;
                                _site_row["YieldParts"] = 0;
                                _site_row["CurrentYield"] = 0;
                                _site_row["FailParts"] = 0;
                                _site_row["FailYield"] = 0;
                            }
                            // Like UpdateRawDataCoordInfo, this appends to WaferInfoTable without
                            // removing rows left by earlier runs.
                            Form1.DataStore.WaferInfoTable.Rows.Add(_site_row);


                            // This tags the file's rows of the result table, not the snapshot in
                            // CurrentRawdataTable. The snapshot is taken again after the wafer
                            // loop so that it carries the new indexes.
                            var _dr_list = Form1.DataStore.ResultDataTables.Tables[Form1.CurrentRawTableIndex].AsEnumerable()
                                                                                                        .Where(dr => dr.Field<int>("DataFileId") == site_num && dr.Field<string>("STDF_WaferId") == v);

                            // Result rows of this file whose wafer id matches v are tagged with
                            // the new summary row's id, which links raw rows to WaferInfoTable.
                            foreach (DataRow _wm_site_row in _dr_list)
                            {
                                _wm_site_row["STDF_WaferId_Idx"] = _wdCnt;
                            }
                        }

                        // The snapshot is recopied once per file that had wafer ids, so after the
                        // loop it carries every file's indexes.
                        Form1.CurrentRawdataTable = Form1.DataStore.ResultDataTables.Tables[Form1.CurrentRawTableIndex].Copy();
                    }
                    else
                    {
                        // A file with no wafer ids gets one summary row, and its raw rows get no
                        // STDF_WaferId_Idx.
                        DataRow _site_row = Form1.DataStore.WaferInfoTable.NewRow();
                        _site_row["RDS_DataID"] = Form1.DataStore.WaferInfoTable.Rows.Count;
                        _site_row["DataFileId"] = site_num;

                        //setup UserFile_Name
                        _site_row["UserFile_Name"] = Form1.DataStore.LotInfoTable.Rows[site_num]["UserFile_Name"];

                        //setup print out yield value
                        DataRow[] data_rows = Form1.DataStore.PartCountTable.Select("DataFileId=" + site_num.ToString(), "");
                        if (data_rows.Length > 0)
                        {
                            _site_row["PartTested"] = data_rows[0]["PartTested"];
                            _site_row["YieldParts"] = data_rows[0]["YieldParts"];
                            _site_row["CurrentYield"] = data_rows[0]["CurrentYield"];
                            _site_row["FailParts"] = data_rows[0]["FailParts"];
                            _site_row["FailYield"] = data_rows[0]["FailYield"];
                        }
                        else
                        {
                            _site_row["PartTested"] = 0;
                            _site_row["YieldParts"] = 0;
                            _site_row["CurrentYield"] = 0;
                            _site_row["FailParts"] = 0;
                            _site_row["FailYield"] = 0;
                        }
                        Form1.DataStore.WaferInfoTable.Rows.Add(_site_row);
                    }

                }

            }

            // Yes tells the caller that operations were applied and the data changed.
            DialogResult = DialogResult.Yes;
            // The dialog closes even when no wafer rebuild was needed. button4_Click calls this
            // only when at least one row was ticked.
            this.Close();
        }

        // Whether a cut of the given start and length lies inside the text. The start and length
        // boxes accept a minus sign, so both are checked too.
        private static bool CutFits(string text, int start, int length)
        {
            // Example: on "ABCDE", start 3 with length 2 fits, since 3 + 2 = 5, but length 3 does
            // not.
            return start >= 0 && length >= 0 && start + length <= text.Length;
        }

        /// <summary>
        /// Turns the typed splitter into a regular expression and splits the input with it. Both
        /// ExecuteDataOperations and the previews use it, so they split the same way. Because of
        /// the regex rules, a splitter of "." on "A.B" gives four empty strings, while "\." splits
        /// on the literal dot.
        /// </summary>
        protected string[] RegSplit(string InputTxt, string Splitter)
        {

            // Named tokens let users type characters that the text box trims or that are hard to
            // enter. For example, "<COMMA>" becomes ",". "<CRLF>" does not contain "<CR>", so the
            // replacement order does not split it.
            Splitter = Splitter.Replace("<CR>", "\r").Replace("<CRLF>", "\r\n")
                                .Replace("<SPACE>", " ")
                                .Replace("<TAB>", "\t")
                                .Replace("<COMMA>", ",");

            // This turns typed two-character escapes, a backslash followed by n, r or t, into the
            // real control characters.
            Splitter = Splitter.Replace("\\n", "\n").Replace("\\r", "\r")
                                .Replace("\\t", "\t");

            // The splitter is used as a regular expression, so ".", "|", "(" and similar
            // characters act as metacharacters. Matching ignores case. An empty pattern splits
            // between every character and adds an empty string at each end.
            return Regex.Split(InputTxt, Splitter, RegexOptions.IgnoreCase);

        }

        /// <summary>
        /// Decides whether a text may be handed to the float.Parse calls that follow it. For
        /// example, "12", "-3.5", ".5" and "007" pass, while "1e3", "+4", "1.2.3", "-" and "abc"
        /// fail.
        /// </summary>
        public bool CheckDigitText(string txt)
        {
            if (!string.IsNullOrEmpty(txt))
            {
                // The pattern allows an optional leading minus, digits and at most one dot, with at
                // least one digit. A plus sign, an exponent or inner spaces fail the check. Empty
                // text is rejected before this point.
                string _pattern = @"^(?=.*\d)-?0*\d{0,}\.?\d{0,}$"; //数字正则表达式
                return RegCheck(txt, _pattern);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Reports whether Pat matches anywhere in Str. Any anchoring has to come from the pattern,
        /// as CheckDigitText does with ^ and $.
        /// </summary>
        public bool RegCheck(string Str, string Pat)
        {
            Match _match = Regex.Match(Str, Pat);
            return _match.Success;
        }

        /// <summary>
        /// Sets up empty lists, empty names and a blank operation, then builds the controls. With
        /// no configuration given, ivsAppConfig stays null.
        /// </summary>
        public DataManagerWin()
        {
            DataFieldList = new List<string>();
            FilterList = new List<string>();
            RemovedFilterList = new List<string>();
            IvsCurrentInputFieldName = "";

            IvsCurrentRawTableName = "";
            IvsPreRawTableName = "";
            IvsTargetFieldName = "";
            ivsAppConfig = null;
            ivsInputItemList = new DataOperation();
            ItemIndex = 0;
            UserInputExpressionList = new List<string>();
            SourceTextBoxValueList = new List<string>();
            InitializeComponent();
        }

        /// <summary>
        /// Starts from the same state as the parameterless constructor, repeated here because this
        /// one does not chain to it, and adds the configuration whose DataProcessManager supplies
        /// and stores the operations.
        /// </summary>
        public DataManagerWin(LocalConfig appConfig)
        {
            DataFieldList = new List<string>();
            FilterList = new List<string>();
            RemovedFilterList = new List<string>();
            IvsCurrentInputFieldName = "";

            IvsCurrentRawTableName = "";
            IvsPreRawTableName = "";
            IvsTargetFieldName = "";
            ivsAppConfig = null;
            ivsInputItemList = new DataOperation();
            ItemIndex = 0;
            UserInputExpressionList = new List<string>();
            SourceTextBoxValueList = new List<string>();

            ivsAppConfig = appConfig;
            InitializeComponent();
        }

        /// <summary>
        /// Builds the empty table that the grid binds to. The column names match the grid columns'
        /// DataPropertyName values, and AutoGenerateColumns is off, so renaming either side breaks
        /// the binding.
        /// </summary>
        protected DataTable CreateDMTableStructure()
        {
            DataTable _dmTable = new DataTable();

            _dmTable.Columns.Add("EnableFlag", typeof(System.Boolean));

            // New rows start unticked, so no operation runs until the user enables it.
            _dmTable.Columns["EnableFlag"].DefaultValue = false;

            _dmTable.Columns.Add("OperationKey", typeof(System.String));
            _dmTable.Columns.Add("KeyName", typeof(System.String));
            _dmTable.Columns.Add("TargetField", typeof(System.String));
            _dmTable.Columns.Add("ProgramName", typeof(System.String));
            _dmTable.Columns.Add("OperationExpress", typeof(System.String));

            return _dmTable;
        }

        protected string BuildExpression(DataOperation dOpr)
        {
            // An operation with no items gives only "T[] = ".
            string _eExp = dOpr.TargetField + "[] = ";

            // Wrappers nest in apply order. An item with split and ASCII shows as
            // "ASCII(SPLIT(B),[1])", and a substring of A from 2 with length 3 shows as
            // "SUBSTR(A[2,3])".
            foreach (var _inItm in dOpr.InputItems)
            {
                string _inf = _inItm.SourceField;

                if (_inItm.ApplySplit)
                {
                    _inf = "SPLIT(" + _inf + ")" +
                                _inItm.Splitter.ToString() + "[" + _inItm.SplitIndex.ToString() + "]";
                }

                if (_inItm.ApplySubStr)
                {
                    _inf = "SUBSTR(" + _inf + "[" + _inItm.SubStrStart.ToString() + "," + _inItm.SubStrLength.ToString() + "])";
                }

                if (_inItm.ASCII)
                {
                    _inf = "ASCII(" + _inf + ")";
                }

                if (_inItm.ApplyPadding)
                {
                    // Example: left padding of A to 3 with '0' shows as "PADDING_LEFT(A[3,0])".
                    if (_inItm.PaddingLeft)
                        _inf = "PADDING_LEFT(" + _inf + "[" + _inItm.PaddingCount.ToString() + "," + _inItm.PaddingChar.ToString() + "])";
                    else
                        _inf = "PADDING_RIGHT(" + _inf + "[" + _inItm.PaddingCount.ToString() + "," + _inItm.PaddingChar.ToString() + "])";
                }

                _eExp = _eExp + "+" + _inf + "[],";
            }

            // Each item adds "+item[]," to the expression. For example, "T[] =
            // +A[],+SPLIT(B),[1][],". Only trailing '+' characters are trimmed, so the final ','
            // stays.
            return _eExp.TrimEnd(new char[] { '+' });
        }

        /// <summary>
        /// Builds a fresh grid table from the saved operations, with one row for each operation of
        /// the current program, or for every operation when show-all is ticked. EnableFlag takes
        /// its default of false, so each rebuild clears the user's ticks.
        /// </summary>
        protected DataTable ConvertDataManagerListToTable()
        {
            DataTable _dmTable = CreateDMTableStructure();

            // A null config, a null map and an empty map all give an empty table.
            if (ivsAppConfig != null)
            {
                if (ivsAppConfig.DataProcessManager != null)
                {
                    if (ivsAppConfig.DataProcessManager.Count > 0)
                    {
                        foreach (string _key in ivsAppConfig.DataProcessManager.Keys)
                        {
                            DataOperation _dOpr = ivsAppConfig.DataProcessManager[_key];
                            // Only operations saved for the current program are listed, unless
                            // "show all" is ticked.
                            if (_dOpr.ProgramName.ToString().Trim() == IvsCurrentRawTableName || cb_ShowAllProg.Checked)
                            {
                                DataRow _dr = _dmTable.NewRow();
                                _dr["OperationKey"] = _key;
                                _dr["KeyName"] = _dOpr.KeyName;
                                _dr["ProgramName"] = _dOpr.ProgramName;
                                _dr["TargetField"] = _dOpr.TargetField;

                                string _eExp = BuildExpression(_dOpr);

                                _dr["OperationExpress"] = _eExp;

                                _dmTable.Rows.Add(_dr);
                            }
                        }
                    }
                }
            }
            return _dmTable;
        }

        /// <summary>
        /// Fills DataFieldList from Form1.CurrentTestInfoTable with one entry per test row. It
        /// appends, so it is run once per form, from the Load handler.
        /// </summary>
        protected void InitTestList()
        {
            DataTable _testinfoData = Form1.CurrentTestInfoTable;

            foreach (DataRow _dr in _testinfoData.Rows)
            {
                // Entries are "number<>name<>id". Filtering and the add/remove moves below all
                // match on this whole string.
                DataFieldList.Add(_dr["RTS_TestNumber"].ToString() + "<>"
                                    + _dr["RTS_TestName"].ToString() + "<>" + _dr["RDS_DataID"].ToString());
            }
        }

        //Load form
        private void DataManagerWin_Load(object sender, EventArgs e)
        {
            // The list is filled before lb_parameters binds to it, because a list box bound to a
            // plain List does not pick up later additions without a rebind.
            InitTestList();

            // The grid columns come from the designer and bind by name to the table's columns.
            dataGridView1.AutoGenerateColumns = false;
            lb_parameters.DataSource = DataFieldList;

            // This must be set before the grid table is built, because
            // ConvertDataManagerListToTable compares each operation's program with it.
            IvsCurrentRawTableName = Form1.CurrentRawdataTable.TableName.Trim();

            dataGridView1.DataSource = ConvertDataManagerListToTable();

            // The delete button is enabled only when the new grid already has a selected row.
            if (dataGridView1.SelectedRows.Count > 0)
            {
                delMap_btn.Enabled = true;
            }

        }

        //Clear filter words
        private void txt_Filter_Enter(object sender, EventArgs e)
        {
            // Clearing the text raises TextChanged, which rebinds the full list through
            // SearchFilterWord.
            txt_Filter.Text = "";
        }

        //Filter word
        private void SearchFilterWord()
        {
            // Rebuilds the list box contents from DataFieldList using the filter box. It is called
            // after each change to DataFieldList so that the current filter stays applied.
            string _filterWord = txt_Filter.Text.Trim();

            if (_filterWord.Trim() != "")
            {
                // DataSource is cleared first so that rebinding FilterList, the same object as
                // before, makes the list box reload its items.
                lb_parameters.DataSource = null;
                FilterList.Clear();

                foreach (string _item in DataFieldList)
                {
                    // This is a case-insensitive substring match on the whole entry, so "vdd"
                    // finds "100<>VDD<>7", and so does "<>7".
                    if (_item.ToUpper().Contains(_filterWord.ToUpper()))
                    {
                        FilterList.Add(_item);
                    }
                }

                lb_parameters.DataSource = FilterList;
            }
            else
            {
                // An empty filter restores the full list.
                FilterList = new List<string>(DataFieldList.ToArray());
                // Here the list box binds DataFieldList itself, not the copy just made.
                lb_parameters.DataSource = DataFieldList;
            }
        }

        private void txt_Filter_TextChanged(object sender, EventArgs e)
        {
            SearchFilterWord();
        }

        private void txt_Filter_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        /// <summary>
        /// Handles the button beside the filter box (button5). Clearing the text first runs
        /// SearchFilterWord through TextChanged, and the lines after that bind a fresh copy of
        /// DataFieldList.
        /// </summary>
        private void txt_Filter_Click(object sender, EventArgs e)
        {
            if (txt_Filter.Text.Trim() != "")
            {
                txt_Filter.Text = "";

                lb_parameters.DataSource = null;
                FilterList.Clear();
                FilterList = new List<string>(DataFieldList.ToArray());
                lb_parameters.DataSource = FilterList;
            }
        }

        //Cancel datamanager window
        private void button6_Click(object sender, EventArgs e)
        {
            // Closes without running anything. Saves and deletions were already flushed when they
            // were made.
            Close();
        }

        //View target data
        private void button4_Click(object sender, EventArgs e)
        {
            // Runs every ticked operation on the result table. With nothing ticked, the dialog
            // stays open.
            this.Cursor = Cursors.WaitCursor;

            List<string> _keyList = new List<string>();

            foreach (DataGridViewRow _dr in dataGridView1.Rows)
            {
                // The grid column order is fixed: cell 0 is the EnableFlag check box and cell 1 is
                // OperationKey. Reordering the columns breaks both this lookup and the later ones.
                bool isEnabled = (bool)_dr.Cells[0].Value;
                // The EnableFlag default of false keeps the cast above from meeting DBNull on rows
                // built by ConvertDataManagerListToTable.
                if (isEnabled)
                {
                    // Keys are collected in grid order, which is the order in which
                    // ExecuteDataOperations applies them.
                    string _testValue = _dr.Cells[1].Value.ToString();
                    _keyList.Add(_testValue);
                }
            }

            if (_keyList.Count > 0)
            {
                ExecuteDataOperations(_keyList);
            }

            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Copies one saved input item into the editing controls. Setting the controls raises their
        /// change handlers: ticking split unticks substring and the reverse, so an item with both
        /// flags shows only substring, and the preview box is refreshed or cleared along the way.
        /// Padding settings are not copied into the padding controls.
        /// </summary>
        protected void LoadInputItem(InputItem iitm)
        {
            IvsCurrentInputFieldName = iitm.SourceField;
            tb_selField.Text = iitm.SourceField;

            cb_RDictASCII.Checked = iitm.ASCII;

            cb_RDictSplitEnable.Checked = iitm.ApplySplit;

            // The splitter is set before the index because the splitter box's TextChanged handler
            // (tb_RDicSplitIndex_TextChanged, by the wiring in InitializeComponent) empties the
            // index box.
            tb_RDicSplit.Text = iitm.Splitter.ToString();

            tb_RDicSplitIndex.Text = iitm.SplitIndex.ToString();

            cb_RDictSelectChar.Checked = iitm.ApplySubStr;

            tb_RDicStartChar.Text = iitm.SubStrStart.ToString();

            tb_RDicEndChar.Text = iitm.SubStrLength.ToString();
        }

        //Select certain Param
        private void btn_addF_Click(object sender, EventArgs e)
        {
            // Only one field can be held at a time, so it must be removed with btn_removef before
            // another is picked.
            if (tb_selField.Text.Trim() == "")
            {
                if (lb_parameters.SelectedItems.Count > 0)
                {
                    // SelectedItem is the full "number<>name<>id" list entry.
                    string _paramString = lb_parameters.SelectedItem.ToString();

                    tb_selField.Text = _paramString;

                    // The chosen field leaves the selectable list and is tracked in
                    // RemovedFilterList so that a reset can put it back.
                    DataFieldList.Remove(_paramString);
                    FilterList.Remove(_paramString);

                    RemovedFilterList.Add(_paramString);

                    lb_parameters.DataSource = null;

                    FilterList = new List<string>(DataFieldList.ToArray());

                    lb_parameters.DataSource = FilterList;

                    string[] split_str = _paramString.Split(new string[] { "<>" }, StringSplitOptions.None);
                    // The data column is "TEST_" followed by the trimmed text after the last "<>"
                    // in the list entry (InitTestList). For example, "100<>VDD<>7" maps to
                    // "TEST_7".
                    IvsCurrentInputFieldName = "TEST_" + split_str[split_str.Length - 1].Trim();


                    if (Form1.CurrentRawdataTable != null && Form1.CurrentRawdataTable.Rows.Count > 0)
                    {
                        // Row 0 of the working copy supplies the sample value that every preview
                        // works from. An empty or null table leaves the sample and the preview
                        // untouched.
                        tb_Vhalue.Text = Form1.CurrentRawdataTable.Rows[0][IvsCurrentInputFieldName].ToString();

                        tb_DMResult.Text = BuildRefinedText();
                    }

                    // Reapplies the current filter so that the list box matches the shortened
                    // DataFieldList.
                    SearchFilterWord();
                }
                else
                {
                    MessageBox.Show("Please select the parameter at first", "Information", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            else
            {
                MessageBox.Show("Please remove the parameter in the table at first", "Information", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        //UnSelect Param
        protected string ClearCurrInputItemUIData()
        {
            // Returns the field text held before clearing, so that btn_removef_Click can put it
            // back in the list. Unticking the check boxes raises their handlers, which clear the
            // preview and reset the box colours.
            string _curInputParam = tb_selField.Text;

            cb_RDictASCII.Checked = false;
            cb_RDictSplitEnable.Checked = false;
            cb_RDictSelectChar.Checked = false;

            cb_padding_enable.Checked = false;

            // Check boxes are always cleared. The text boxes and the current field are cleared
            // only when a field was selected.
            if (!string.IsNullOrEmpty(_curInputParam))
            {
                tb_RDicSplit.Text = "";
                tb_RDicSplitIndex.Text = "";
                tb_RDicStartChar.Text = "";
                tb_RDicEndChar.Text = "";
                tb_selField.Text = "";
                tb_Vhalue.Text = "";
                tb_DMResult.Text = "";

                // Forgets the current source column, so btn_addInput_Click refuses to add an item
                // until a field is picked again.
                IvsCurrentInputFieldName = "";
                tb_Vhalue.Text = "";
                tb_DMResult.Text = "";
                tb_paddingLength.Text = "";
                tb_paddingChar.Text = "";
            }

            return _curInputParam;
        }

        private void btn_removef_Click(object sender, EventArgs e)
        {
            // Clears the editor and gets back the field that was selected.
            string _curInputParam = ClearCurrInputItemUIData();

            if (!string.IsNullOrEmpty(_curInputParam))
            {
                // The text goes back as it stands, and the list is then sorted as text, so
                // "100<>A<>1" sorts before "20<>B<>2".
                DataFieldList.Add(_curInputParam);
                RemovedFilterList.Remove(_curInputParam);

                DataFieldList.Sort();
                lb_parameters.DataSource = null;
                FilterList = new List<string>(DataFieldList.ToArray());
                lb_parameters.DataSource = FilterList;

                // Reapplies the filter to the refreshed list.
                SearchFilterWord();
            }
        }

        //Add input item data
        private void btn_addInput_Click(object sender, EventArgs e)
        {
            bool isNewItem = true;

            // The operation's target is read from the combo box text.
            string _resultField = cb_TargetFieldName.Text.Trim();

            // Set when a field is picked, or when an item is loaded for editing.
            string _src_param = IvsCurrentInputFieldName;

            if (!string.IsNullOrEmpty(_resultField) && !string.IsNullOrEmpty(_src_param))
            {
                InputItem it = null;

                // An index inside the list edits the existing item and keeps its SourceField. An
                // index at Count means a new item is appended.
                if (ivsInputItemList.InputItems.Count > 0 && ItemIndex < ivsInputItemList.InputItems.Count)
                {
                    // Editing updates the step flags and, below, only the settings whose boxes
                    // hold valid text, so other settings keep their saved values. SourceField is
                    // not changed.
                    it = ivsInputItemList.InputItems[ItemIndex];
                    isNewItem = false;
                    it.ApplySplit = cb_RDictSplitEnable.Checked;
                    it.ApplySubStr = cb_RDictSelectChar.Checked;
                    it.ASCII = cb_RDictASCII.Checked;
                    it.ApplyPadding = cb_padding_enable.Checked;
                }
                else
                {
                    it = new InputItem()
                    {
                        SourceField = _src_param,
                        ApplySplit = cb_RDictSplitEnable.Checked,
                        ApplySubStr = cb_RDictSelectChar.Checked,
                        ASCII = cb_RDictASCII.Checked,
                        ApplyPadding = cb_padding_enable.Checked
                    };
                }

                // The splitter and index are taken only from non-empty, valid boxes. The index
                // passes through float, so "2.0" gives 2.
                if (it.ApplySplit)
                {
                    if (!string.IsNullOrEmpty(tb_RDicSplit.Text.Trim()))
                        it.Splitter = tb_RDicSplit.Text.Trim();

                    if (!string.IsNullOrEmpty(tb_RDicSplitIndex.Text.Trim()) && CheckDigitText(tb_RDicSplitIndex.Text.Trim()))
                        it.SplitIndex = (int)float.Parse(tb_RDicSplitIndex.Text.Trim());
                }

                if (it.ApplySubStr)
                {
                    if (!string.IsNullOrEmpty(tb_RDicStartChar.Text.Trim()) && CheckDigitText(tb_RDicStartChar.Text.Trim()))
                        it.SubStrStart = (int)float.Parse(tb_RDicStartChar.Text.Trim());

                    if (!string.IsNullOrEmpty(tb_RDicEndChar.Text.Trim()) && CheckDigitText(tb_RDicEndChar.Text.Trim()))
                        it.SubStrLength = (int)float.Parse(tb_RDicEndChar.Text.Trim());
                }

                // Both the pad count and the pad character must be given, and only the first
                // character of the pad box is used.
                if (it.ApplyPadding)
                {
                    string _padding_count = tb_paddingLength.Text.Trim();
                    string _padding_ch = tb_paddingChar.Text;

                    // Unless rb_left is checked, the item pads on the right.
                    it.PaddingLeft = rb_left.Checked;

                    if (!string.IsNullOrEmpty(_padding_count) && _padding_ch.Length > 0 && CheckDigitText(_padding_count))
                    {
                        it.PaddingCount = int.Parse(_padding_count);
                        it.PaddingChar = _padding_ch[0];
                    }
                    else
                    {
                        // Padding is switched off for this item when the length or the character
                        // is missing or invalid, rather than being saved half-set.
                        it.ApplyPadding = false;
                    }
                }

                // The three lists grow together so that a position in one matches the same
                // position in the others. The prev/next handlers rely on that alignment.
                if (isNewItem)
                {
                    ivsInputItemList.InputItems.Add(it);
                    this.UserInputExpressionList.Add(tb_DMResult.Text);
                    this.SourceTextBoxValueList.Add(tb_Vhalue.Text);
                }
                else
                {
                    // Editing replaces only the stored preview, and the stored sample keeps the
                    // value it had when the item was added.
                    this.UserInputExpressionList[ItemIndex] = tb_DMResult.Text;
                }

                string _temp_exp = "";
                // Joining the previews in item order mirrors how ExecuteDataOperations joins item
                // results. For the first row, this line shows the expected target, except where
                // preview and apply differ.
                foreach (string t in this.UserInputExpressionList)
                {
                    _temp_exp = _temp_exp + t;
                }

                // The first line is the expression and the second line is the joined previews.
                tb_FinalResult.Text = BuildExpression(ivsInputItemList) + Environment.NewLine + _temp_exp;

                // Clears the editor for the next item. The field just used stays out of the list
                // and returns when the target changes or the operation is saved.
                ClearCurrInputItemUIData();

                // After an add, the index points one past the last item, the "new item" slot. This
                // is why the label shows Count / Count.
                ItemIndex = ivsInputItemList.InputItems.Count;

                label_item_index.Text = "" + ivsInputItemList.InputItems.Count + " / " + ivsInputItemList.InputItems.Count;

                // Once there is at least one item, prev becomes available from the new-item slot.
                if (ItemIndex > 0)
                {
                    button_prev_input.Enabled = true;
                }

                if (ItemIndex < ivsInputItemList.InputItems.Count - 1)
                {
                    button_next_input.Enabled = true;
                }

                SearchFilterWord();
            }
            else
            {
                MessageBox.Show("Please check the target field name or source field!", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

        }

        /// <summary>
        /// Handles the prev button. It steps ItemIndex back one and loads that item and its sample
        /// value. From the new-item slot at Count it moves to the last item, so with 3 items
        /// ItemIndex goes from 3 to 2 and the label reads "3 / 3".
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            if (ItemIndex > 0 && ivsInputItemList.InputItems.Count > 0)
            {
                tb_Vhalue.Text = this.SourceTextBoxValueList[--ItemIndex];
                LoadInputItem(ivsInputItemList.InputItems[ItemIndex]);

                if (ItemIndex == 0)
                {
                    button_prev_input.Enabled = false;
                }

                if (ItemIndex < ivsInputItemList.InputItems.Count - 1)
                {
                    button_next_input.Enabled = true;
                }

                // With the cursor on a real item, the remove button is enabled.
                button_remove_input.Enabled = true;
            }
            else
            {
                MessageBox.Show("No data", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            // The label is 1-based, while ItemIndex is 0-based.
            label_item_index.Text = "" + (ItemIndex + 1) + " / " + ivsInputItemList.InputItems.Count;
        }

        /// <summary>
        /// Handles the next button. It steps forward only while a later item exists, so from the
        /// last item or from the new-item slot it shows "No data" and leaves ItemIndex as it is.
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {
            if (ItemIndex < ivsInputItemList.InputItems.Count - 1)
            {
                tb_Vhalue.Text = this.SourceTextBoxValueList[++ItemIndex];
                LoadInputItem(ivsInputItemList.InputItems[ItemIndex]);

                if (ItemIndex == ivsInputItemList.InputItems.Count - 1)
                {
                    button_next_input.Enabled = false;
                }

                if (ItemIndex > 0)
                {
                    button_prev_input.Enabled = true;
                }

                button_remove_input.Enabled = true;
            }
            else
            {
                MessageBox.Show("No data", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            label_item_index.Text = "" + (ItemIndex + 1) + " / " + ivsInputItemList.InputItems.Count;
        }

        /// <summary>
        /// Handles the remove-item button. After a Yes/No prompt, it removes the item at ItemIndex
        /// from the operation being edited.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            //remove current item

            if (ivsInputItemList.InputItems.Count > 0)
            {
                // From the new-item slot, the index steps back to the last real item before it is
                // removed.
                if (ItemIndex == ivsInputItemList.InputItems.Count)
                {
                    ItemIndex = ivsInputItemList.InputItems.Count - 1;
                    tb_Vhalue.Text = this.SourceTextBoxValueList[ItemIndex];
                    LoadInputItem(ivsInputItemList.InputItems[ItemIndex]);
                }

                // The prompt names the item's source column.
                string _msg = "Are you sure to remove the following item?\r\n" + ivsInputItemList.InputItems[ItemIndex].SourceField + "\r\n" +
                             "Please notes that, this action will be effect if you would like to save the target field!!";

                DialogResult _dr = MessageBox.Show(_msg, "Remove Item", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (_dr == DialogResult.Yes)
                {
                    ivsInputItemList.InputItems.RemoveAt(ItemIndex);

                    // After a removal, the index moves to the new last item, or to -1 when the
                    // list is empty.
                    ItemIndex = ivsInputItemList.InputItems.Count - 1;

                    label_item_index.Text = "" + ivsInputItemList.InputItems.Count + " / " + ivsInputItemList.InputItems.Count;

                    // After a removal, the box shows only the rebuilt expression, without the
                    // preview line.
                    tb_FinalResult.Text = BuildExpression(ivsInputItemList);

                    // An index of -1, meaning an empty list, loads nothing.
                    if (ItemIndex >= 0)
                    {
                        LoadInputItem(ivsInputItemList.InputItems[ItemIndex]);
                    }

                    if (ItemIndex == 0)
                    {
                        button_prev_input.Enabled = false;
                    }
                }
            }

        }

        /// <summary>
        /// Computes the preview for the current editor settings from the trimmed sample in
        /// tb_Vhalue. It runs split, substring, ASCII and padding in the same order as
        /// ExecuteDataOperations. An empty sample returns "". Unlike the apply path, a split,
        /// substring or ASCII step that cannot run gives "" rather than passing the value on.
        /// </summary>
        protected string BuildRefinedText()
        {
            string _resultText = tb_Vhalue.Text.Trim();
            string ot = _resultText;
            if (!string.IsNullOrEmpty(_resultText))
            {
                if (cb_RDictSplitEnable.Checked)
                {
                    if (!string.IsNullOrEmpty(tb_RDicSplit.Text.Trim()) && !string.IsNullOrEmpty(tb_RDicSplitIndex.Text.Trim()))
                    {
                        // Split runs only when both a splitter and an index are present. Otherwise
                        // the value passes through unsplit.
                        string _rDicSplitIndex = tb_RDicSplitIndex.Text.Trim();
                        bool indexOk = CheckDigitText(_rDicSplitIndex);
                        if (indexOk)
                        {
                            // The index is parsed through float, so "1.0" is accepted as 1.
                            int rDicSplitIndex_int = (int)float.Parse(_rDicSplitIndex);

                            string[] _splitResult = RegSplit(ot, tb_RDicSplit.Text.Trim());

                            if (rDicSplitIndex_int >= 0 && rDicSplitIndex_int < _splitResult.Length)
                            {
                                ot = _splitResult[rDicSplitIndex_int];
                            }
                            else
                            {
                                ot = "";
                            }
                        }
                        else
                        {
                            ot = "";
                        }
                    }
                }

                // Unlike split, empty start or length boxes clear the preview.
                if (cb_RDictSelectChar.Checked)
                {
                    if (!string.IsNullOrEmpty(tb_RDicStartChar.Text.Trim()) && !string.IsNullOrEmpty(tb_RDicEndChar.Text.Trim()))
                    {
                        string _rDicStartChar = tb_RDicStartChar.Text.Trim();
                        string _rDicEndChar = tb_RDicEndChar.Text.Trim();
                        bool startNumOk = CheckDigitText(_rDicStartChar);
                        bool endNumOk = CheckDigitText(_rDicEndChar);
                        if (startNumOk && endNumOk)
                        {
                            int rDicStartChar_int = (int)float.Parse(_rDicStartChar);
                            int rDicEndChar_int = (int)float.Parse(_rDicEndChar);

                            // The second box is a length, not an end position. Start 2 with length
                            // 3 on "ABCDEFG" gives "CDE". A cut that does not fit the text gives
                            // "".
                            ot = CutFits(ot, rDicStartChar_int, rDicEndChar_int) ? ot.Substring(rDicStartChar_int, rDicEndChar_int) : "";
                        }
                        else
                        {
                            ot = "";
                        }
                    }
                    else
                    {
                        ot = "";
                    }
                }
                // The ASCII step sees the result of the earlier steps. For example, "65-66" split
                // on "-" at index 1 gives "66", and the preview then becomes "B".
                if (cb_RDictASCII.Checked)
                {
                    if (CheckDigitText(ot))
                    {
                        // The preview converts through UInt16 but the apply path converts through
                        // int, so negative or very large codes can differ between the two.
                        ot = ((char)(UInt16)float.Parse(ot)).ToString();
                    }
                    else
                    {
                        ot = "";
                    }
                }

                // Padding is left out while the length or the character is missing or invalid, as
                // the saved item leaves it off.
                if (cb_padding_enable.Checked && tb_paddingChar.Text.Length > 0 && CheckDigitText(tb_paddingLength.Text.Trim()))
                {
                    // Example: "AB" padded on the right to 4 with '*' gives "AB**".
                    int _padding_count = int.Parse(tb_paddingLength.Text.Trim());
                    Char _padding_ch = tb_paddingChar.Text[0];

                    // If neither radio button is checked, no padding is applied.
                    if (rb_left.Checked)
                    {
                        ot = ot.PadLeft(_padding_count, _padding_ch);
                    }
                    else if (rb_right.Checked)
                    {
                        ot = ot.PadRight(_padding_count, _padding_ch);
                    }
                }
            }
            return ot;
        }

        private void cb_RDictSplitEnable_CheckedChanged(object sender, EventArgs e)
        {
            // Enables the split boxes to match the tick.
            gb_Split.Enabled = cb_RDictSplitEnable.Checked;

            // Turning split off clears the preview and any red error colour.
            if (!cb_RDictSplitEnable.Checked)
            {
                tb_DMResult.Text = "";
                tb_RDicSplit.BackColor = Color.White;
                tb_RDicSplitIndex.BackColor = Color.White;
            }
            else
            {
                // Split and substring are kept mutually exclusive in the UI. Stored items can
                // still carry both flags, and the apply path runs split before substring.
                cb_RDictSelectChar.Checked = false;
            }
        }

        private void cb_RDictSelectChar_CheckedChanged(object sender, EventArgs e)
        {
            // Enables the substring boxes to match the tick.
            gb_Select.Enabled = cb_RDictSelectChar.Checked;

            if (!cb_RDictSelectChar.Checked)
            {
                tb_DMResult.Text = "";
                tb_RDicStartChar.BackColor = Color.White;
                tb_RDicEndChar.BackColor = Color.White;
            }
            else
            {
                // Ticking substring unticks split, which also clears the preview through that
                // box's handler.
                cb_RDictSplitEnable.Checked = false;
            }
        }

        /// <summary>
        /// Runs when the split index box changes (see InitializeComponent), though it is named for
        /// the splitter box. It previews only the split step on the trimmed sample, so "A_B_C" with
        /// "_" and index 1 shows "B". A missing splitter or a non-numeric index is coloured red.
        /// </summary>
        private void tb_RDicSplit_TextChanged(object sender, EventArgs e)
        {
            string _txtValue = tb_RDicSplit.Text.Trim();

            if (_txtValue != "")
            {
                tb_RDicSplit.BackColor = Color.White;

                // The index text is checked untrimmed, so a stray space marks it red.
                string _idxValue = tb_RDicSplitIndex.Text;

                if (CheckDigitText(_idxValue))
                {
                    int _intValue = (int)float.Parse(_idxValue);
                    tb_RDicSplitIndex.BackColor = Color.White;

                    string[] _splitedStrArry = RegSplit(tb_Vhalue.Text.Trim(), tb_RDicSplit.Text.Trim());

                    if (_intValue >= 0 && _intValue < _splitedStrArry.Length)
                    {
                        tb_DMResult.Text = _splitedStrArry[_intValue];
                    }
                    else
                    {
                        tb_DMResult.Text = "";
                    }
                }
                else
                {
                    tb_RDicSplitIndex.BackColor = Color.Red;
                    tb_DMResult.Text = "";
                }
            }
            else
            {
                tb_RDicSplit.BackColor = Color.Red;
            }
        }

        /// <summary>
        /// Runs when the splitter box changes. It colours the splitter box and then empties the
        /// preview and the index box, so a new splitter always needs the index typed again.
        /// Emptying the index box also runs tb_RDicSplit_TextChanged, which marks the empty index
        /// red when a splitter is present.
        /// </summary>
        private void tb_RDicSplitIndex_TextChanged(object sender, EventArgs e)
        {
            string _txtValue = tb_RDicSplit.Text.Trim();

            if (_txtValue != "")
            {
                tb_RDicSplit.BackColor = Color.White;
            }
            else
            {
                tb_RDicSplit.BackColor = Color.Red;
            }

            tb_DMResult.Text = "";
            tb_RDicSplitIndex.Text = "";
        }

        /// <summary>
        /// Only colours the start box: it is red when substring is on and the text is not a number.
        /// The preview is refreshed from the length box's handler.
        /// </summary>
        private void tb_RDicStartChar_TextChanged(object sender, EventArgs e)
        {
            string _txtValue = tb_RDicStartChar.Text.Trim();

            if (!cb_RDictSelectChar.Checked || CheckDigitText(_txtValue))
            {
                tb_RDicStartChar.BackColor = Color.White;
            }
            else
            {
                tb_RDicStartChar.BackColor = Color.Red;
            }
        }

        /// <summary>
        /// Previews the substring cut once the start box holds a number, with the start read from
        /// the start box and the length from this box.
        /// </summary>
        private void tb_RDicEndChar_TextChanged(object sender, EventArgs e)
        {
            string _txtValue = tb_RDicStartChar.Text.Trim();
            if (CheckDigitText(_txtValue))
            {
                int _intValueSC = (int)float.Parse(_txtValue);
                tb_RDicStartChar.BackColor = Color.White;

                string _rDicEndChar_txt = tb_RDicEndChar.Text.Trim();
                if (cb_RDictSelectChar.Checked && !CheckDigitText(_rDicEndChar_txt))
                {
                    tb_RDicEndChar.BackColor = Color.Red;
                }
                else
                {
                    int _intValue = (int)float.Parse(_rDicEndChar_txt);
                    tb_RDicEndChar.BackColor = Color.White;
                    // The preview cuts the raw source value in tb_Vhalue, not the split result. A cut
                    // that does not fit the value shows nothing.
                    tb_DMResult.Text = CutFits(tb_Vhalue.Text, _intValueSC, _intValue) ? tb_Vhalue.Text.Substring(_intValueSC, _intValue) : "";
                }
            }
            else
            {
                // With a bad start, the start box turns red only while substring is on.
                if (cb_RDictSelectChar.Checked)
                    tb_RDicStartChar.BackColor = Color.Red;
                else
                    tb_RDicEndChar.BackColor = Color.White;
            }
        }

        /// <summary>
        /// Both branches rebuild the preview, which reads the tick itself, so toggling either way
        /// refreshes it.
        /// </summary>
        private void cb_RDictASCII_CheckedChanged(object sender, EventArgs e)
        {
            if (cb_RDictASCII.Checked)
            {
                tb_DMResult.Text = BuildRefinedText();
            }
            else
            {
                tb_DMResult.Text = BuildRefinedText();
            }
        }

        /// <summary>
        /// Enables the padding panel. The preview is not refreshed until the pad length or the pad
        /// character changes.
        /// </summary>
        private void cb_padding_enable_CheckedChanged(object sender, EventArgs e)
        {
            gp_padding.Enabled = cb_padding_enable.Checked;

            if (!cb_padding_enable.Checked)
            {
                tb_paddingChar.BackColor = Color.White;
                tb_paddingLength.BackColor = Color.White;
            }
        }

        /// <summary>
        /// This check trims, so a lone space counts as no character and turns the box red while
        /// padding is on, whereas BuildRefinedText and btn_addInput_Click test only the untrimmed
        /// length.
        /// </summary>
        private void tb_paddingChar_TextChanged(object sender, EventArgs e)
        {
            if (tb_paddingChar.Text.Trim().Length > 0)
            {
                tb_paddingChar.BackColor = Color.White;
                if (!string.IsNullOrEmpty(tb_paddingLength.Text.Trim()) && CheckDigitText(tb_paddingLength.Text.Trim()))
                {
                    tb_DMResult.Text = BuildRefinedText();
                }
            }
            else
            {
                if (cb_padding_enable.Checked)
                    tb_paddingChar.BackColor = Color.Red;
            }
        }

        /// <summary>
        /// Refreshes the preview only when the length is a number and a pad character is present.
        /// Otherwise the box is marked red while padding is on.
        /// </summary>
        private void tb_paddingLength_TextChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(tb_paddingLength.Text.Trim()) && CheckDigitText(tb_paddingLength.Text.Trim()))
            {
                tb_paddingLength.BackColor = Color.White;
                if (tb_paddingChar.Text.Trim().Length > 0)
                {
                    tb_DMResult.Text = BuildRefinedText();
                }
            }
            else
            {
                if (cb_padding_enable.Checked)
                    tb_paddingLength.BackColor = Color.Red;
            }
        }

        private void cb_TargetFieldName_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Picking a target field starts a fresh operation and drops any input items not yet
            // saved.
            ivsInputItemList = new DataOperation();
            ivsInputItemList.TargetField = cb_TargetFieldName.Text.ToString();
            // The key name defaults to the target name. Editing tb_keyName lets one target be
            // saved under several keys.
            tb_keyName.Text = ivsInputItemList.TargetField;
            // With no target, the buttons for picking fields and adding items are disabled.
            if (!string.IsNullOrEmpty(ivsInputItemList.TargetField))
            {
                btn_removef.Enabled = true;
                btn_addInput.Enabled = true;
                btn_addF.Enabled = true;
            }
            else
            {
                btn_removef.Enabled = false;
                btn_addInput.Enabled = false;
                btn_addF.Enabled = false;
            }

            //reset the removed fields back
            foreach (string _vStr in RemovedFilterList)
            {
                DataFieldList.Add(_vStr);
                // Sorting once per entry gives the same order as sorting once after the loop.
                DataFieldList.Sort();
            }

            lb_parameters.DataSource = null;
            FilterList = new List<string>(DataFieldList.ToArray());
            lb_parameters.DataSource = FilterList;
            RemovedFilterList.Clear();
            // The returned field text is not needed, because the field was already put back above.
            ClearCurrInputItemUIData();
        }

        /// <summary>
        /// Saves the operation being edited under "program&lt;&gt;key", writes out the
        /// configuration, refreshes the grid and resets the editor for a new operation.
        /// </summary>
        private void btn_submitdataManager_Click(object sender, EventArgs e)
        {
            // A target and at least one input item are required.
            if (!string.IsNullOrEmpty(ivsInputItemList.TargetField) && ivsInputItemList.InputItems.Count > 0)
            {
                string _keyName = tb_keyName.Text.Trim();
                // The stored key is the program (raw table) name, then "<>", then the key name.
                // For example, program "P1" with key name "X_White" gives "P1<>X_White". The same
                // key name can therefore be saved once for each program but only once within a
                // program, and a duplicate is rejected below.
                string _keyId = IvsCurrentRawTableName + "<>" + _keyName;

                if (!ivsAppConfig.DataProcessManager.ContainsKey(_keyId))
                {
                    ivsInputItemList.KeyName = _keyName;
                    // ProgramName ties the operation to the current program, so
                    // ConvertDataManagerListToTable lists it by default.
                    ivsInputItemList.ProgramName = IvsCurrentRawTableName;

                    ivsAppConfig.DataProcessManager.Add(_keyId, ivsInputItemList);
                    // The rebuilt grid table clears all enable ticks.
                    dataGridView1.DataSource = ConvertDataManagerListToTable();

                    // The configuration is persisted straight after the add, so a saved operation
                    // survives even if the dialog is cancelled.
                    ivsAppConfig.Flush();

                    //reset to create new
                    ivsInputItemList = new DataOperation();
                    ItemIndex = 0;
                    cb_TargetFieldName.Text = "";
                    // If an item is still selected, setting SelectedIndex to -1 raises
                    // SelectedIndexChanged, whose handler starts another empty operation, restores
                    // removed fields and disables the add buttons.
                    cb_TargetFieldName.SelectedIndex = -1;

                    //disable next and prev buttons
                    ItemIndex = 0;
                    button_prev_input.Enabled = false;
                    button_next_input.Enabled = false;
                    button_remove_input.Enabled = false;

                    //clear list of UserInput Expression and sources
                    UserInputExpressionList.Clear();
                    SourceTextBoxValueList.Clear();

                    IvsCurrentInputFieldName = "";
                    tb_FinalResult.Text = "";

                    // Fields used by the saved operation return to the selectable list.
                    foreach (string _vStr in RemovedFilterList)
                    {
                        DataFieldList.Add(_vStr);
                        DataFieldList.Sort();
                    }
                    RemovedFilterList.Clear();

                    lb_parameters.DataSource = null;
                    FilterList = new List<string>(DataFieldList.ToArray());
                    lb_parameters.DataSource = FilterList;
                }
                else
                {
                    MessageBox.Show("Key name" + ivsInputItemList.TargetField + " already exist! Please change another key name!",
                                    "Information", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            else
            {
                MessageBox.Show("Please input one target field name or at least select one input item!", "Information",
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Loads the selected grid row's saved operation into the editor and shows its first item.
        /// The row is found through SelectedRows, and its cell 1 holds the key.
        /// </summary>
        private void dataGridView1_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
            if (dataGridView1.SelectedRows.Count > 0)
            {
                DataGridViewRow dr = dataGridView1.SelectedRows[0];
                string _dmKey = dr.Cells[1].Value.ToString();
                if (ivsAppConfig.DataProcessManager.ContainsKey(_dmKey))
                {
                    ivsInputItemList = ivsAppConfig.DataProcessManager[_dmKey];
                    cb_TargetFieldName.Text = ivsInputItemList.TargetField;
                    if (ivsInputItemList.InputItems.Count > 0)
                    {
                        LoadInputItem(ivsInputItemList.InputItems[0]);
                        ItemIndex = 0;
                        // The label is 1-based, so item 0 shows as "1 / n".
                        label_item_index.Text = "1 / " + ivsInputItemList.InputItems.Count.ToString();
                    }

                    button6.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Clears the editor and resets the item cursor to 0 and the label to "0 / 0". The items of
        /// the operation being edited are kept.
        /// </summary>
        private void Clear_btn_Click(object sender, EventArgs e)
        {
            ClearCurrInputItemUIData();
            ItemIndex = 0;
            label_item_index.Text = "0 / 0";
        }

        /// <summary>
        /// Deletes the selected grid row's operation from the configuration after a Yes/No prompt.
        /// The prompt shows the full "program&lt;&gt;key" string.
        /// </summary>
        private void delMap_btn_Click(object sender, EventArgs e)
        {
            DataGridViewRow dr = dataGridView1.SelectedRows[0];
            string _dmKey = dr.Cells[1].Value.ToString();

            if (ivsAppConfig.DataProcessManager.ContainsKey(_dmKey))
            {
                DialogResult _result = MessageBox.Show("Are you sure to remove certain data manager: " + _dmKey + "?", "Information",
                                            MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (_result == DialogResult.Yes)
                {
                    ivsAppConfig.DataProcessManager.Remove(_dmKey);

                    // Rebuilding the grid after the removal also clears the enable ticks.
                    dataGridView1.DataSource = ConvertDataManagerListToTable();

                    // The removal is persisted immediately after the user confirms it.
                    ivsAppConfig.Flush();
                }
            }
        }

        /// <summary>
        /// Handles the show-all check box. Rebuilding the table applies the new program filter and
        /// clears the enable ticks.
        /// </summary>
        private void button1_Click_1(object sender, EventArgs e)
        {
            dataGridView1.DataSource = ConvertDataManagerListToTable();
        }

        /// <summary>
        /// Releases the designer container's components before the base form cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out the controls from the form's resources and wires their events. Some
        /// wiring crosses names: the split index box's TextChanged calls tb_RDicSplit_TextChanged
        /// and the splitter box's calls tb_RDicSplitIndex_TextChanged. button_prev_input,
        /// button_next_input and button_remove_input call button2_Click, button3_Click and
        /// button1_Click, button5 calls txt_Filter_Click, and cb_ShowAllProg's CheckedChanged calls
        /// button1_Click_1. The six grid columns are added in a fixed order, which gives the cell
        /// indexes used elsewhere.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataManagerWin));
            this.panel1 = new System.Windows.Forms.Panel();
            this.lb_parameters = new System.Windows.Forms.ListBox();
            this.tb_selField = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.btn_addF = new System.Windows.Forms.Button();
            this.txt_Filter = new System.Windows.Forms.TextBox();
            this.button5 = new System.Windows.Forms.Button();
            this.cb_RDictSplitEnable = new System.Windows.Forms.CheckBox();
            this.gb_Split = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.tb_RDicSplitIndex = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.tb_RDicSplit = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.gb_Select = new System.Windows.Forms.Panel();
            this.label6 = new System.Windows.Forms.Label();
            this.tb_RDicEndChar = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.tb_RDicStartChar = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.cb_RDictSelectChar = new System.Windows.Forms.CheckBox();
            this.button6 = new System.Windows.Forms.Button();
            this.button4 = new System.Windows.Forms.Button();
            this.btn_removef = new System.Windows.Forms.Button();
            this.tb_Vhalue = new System.Windows.Forms.TextBox();
            this.tb_DMResult = new System.Windows.Forms.TextBox();
            this.cb_TargetFieldName = new System.Windows.Forms.ComboBox();
            this.label9 = new System.Windows.Forms.Label();
            this.cb_RDictASCII = new System.Windows.Forms.CheckBox();
            this.label10 = new System.Windows.Forms.Label();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.col_Enable = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.OperationKey = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_KeyName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TargetField = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_ProgramName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.OperationExpress = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tb_FinalResult = new System.Windows.Forms.TextBox();
            this.btn_submitdataManager = new System.Windows.Forms.Button();
            this.label11 = new System.Windows.Forms.Label();
            this.delMap_btn = new System.Windows.Forms.Button();
            this.label12 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label13 = new System.Windows.Forms.Label();
            this.panel3 = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.button_prev_input = new System.Windows.Forms.Button();
            this.button_next_input = new System.Windows.Forms.Button();
            this.btn_addInput = new System.Windows.Forms.Button();
            this.label_item_index = new System.Windows.Forms.Label();
            this.button_remove_input = new System.Windows.Forms.Button();
            this.label14 = new System.Windows.Forms.Label();
            this.panel5 = new System.Windows.Forms.Panel();
            this.label15 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.tb_keyName = new System.Windows.Forms.TextBox();
            this.cb_ShowAllProg = new System.Windows.Forms.CheckBox();
            this.gp_padding = new System.Windows.Forms.Panel();
            this.label17 = new System.Windows.Forms.Label();
            this.rb_right = new System.Windows.Forms.RadioButton();
            this.rb_left = new System.Windows.Forms.RadioButton();
            this.tb_paddingChar = new System.Windows.Forms.TextBox();
            this.label18 = new System.Windows.Forms.Label();
            this.tb_paddingLength = new System.Windows.Forms.TextBox();
            this.label19 = new System.Windows.Forms.Label();
            this.cb_padding_enable = new System.Windows.Forms.CheckBox();
            this.panel1.SuspendLayout();
            this.gb_Split.SuspendLayout();
            this.gb_Select.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.panel2.SuspendLayout();
            this.gp_padding.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lb_parameters);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // lb_parameters
            // 
            resources.ApplyResources(this.lb_parameters, "lb_parameters");
            this.lb_parameters.FormattingEnabled = true;
            this.lb_parameters.Name = "lb_parameters";
            // 
            // tb_selField
            // 
            resources.ApplyResources(this.tb_selField, "tb_selField");
            this.tb_selField.Name = "tb_selField";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // btn_addF
            // 
            this.btn_addF.BackColor = System.Drawing.SystemColors.InactiveCaption;
            resources.ApplyResources(this.btn_addF, "btn_addF");
            this.btn_addF.Name = "btn_addF";
            this.btn_addF.UseVisualStyleBackColor = false;
            this.btn_addF.Click += new System.EventHandler(this.btn_addF_Click);
            // 
            // txt_Filter
            // 
            this.txt_Filter.ForeColor = System.Drawing.SystemColors.WindowFrame;
            resources.ApplyResources(this.txt_Filter, "txt_Filter");
            this.txt_Filter.Name = "txt_Filter";
            this.txt_Filter.TextChanged += new System.EventHandler(this.txt_Filter_TextChanged);
            this.txt_Filter.Enter += new System.EventHandler(this.txt_Filter_Enter);
            this.txt_Filter.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txt_Filter_KeyPress);
            // 
            // button5
            // 
            resources.ApplyResources(this.button5, "button5");
            this.button5.Name = "button5";
            this.button5.UseVisualStyleBackColor = true;
            this.button5.Click += new System.EventHandler(this.txt_Filter_Click);
            // 
            // cb_RDictSplitEnable
            // 
            resources.ApplyResources(this.cb_RDictSplitEnable, "cb_RDictSplitEnable");
            this.cb_RDictSplitEnable.Name = "cb_RDictSplitEnable";
            this.cb_RDictSplitEnable.UseVisualStyleBackColor = true;
            this.cb_RDictSplitEnable.CheckedChanged += new System.EventHandler(this.cb_RDictSplitEnable_CheckedChanged);
            // 
            // gb_Split
            // 
            this.gb_Split.Controls.Add(this.label3);
            this.gb_Split.Controls.Add(this.tb_RDicSplitIndex);
            this.gb_Split.Controls.Add(this.label4);
            this.gb_Split.Controls.Add(this.tb_RDicSplit);
            this.gb_Split.Controls.Add(this.label5);
            resources.ApplyResources(this.gb_Split, "gb_Split");
            this.gb_Split.Name = "gb_Split";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // tb_RDicSplitIndex
            // 
            resources.ApplyResources(this.tb_RDicSplitIndex, "tb_RDicSplitIndex");
            this.tb_RDicSplitIndex.Name = "tb_RDicSplitIndex";
            this.tb_RDicSplitIndex.TextChanged += new System.EventHandler(this.tb_RDicSplit_TextChanged);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // tb_RDicSplit
            // 
            resources.ApplyResources(this.tb_RDicSplit, "tb_RDicSplit");
            this.tb_RDicSplit.Name = "tb_RDicSplit";
            this.tb_RDicSplit.TextChanged += new System.EventHandler(this.tb_RDicSplitIndex_TextChanged);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // gb_Select
            // 
            this.gb_Select.Controls.Add(this.label6);
            this.gb_Select.Controls.Add(this.tb_RDicEndChar);
            this.gb_Select.Controls.Add(this.label7);
            this.gb_Select.Controls.Add(this.tb_RDicStartChar);
            this.gb_Select.Controls.Add(this.label8);
            resources.ApplyResources(this.gb_Select, "gb_Select");
            this.gb_Select.Name = "gb_Select";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // tb_RDicEndChar
            // 
            resources.ApplyResources(this.tb_RDicEndChar, "tb_RDicEndChar");
            this.tb_RDicEndChar.Name = "tb_RDicEndChar";
            this.tb_RDicEndChar.TextChanged += new System.EventHandler(this.tb_RDicEndChar_TextChanged);
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // tb_RDicStartChar
            // 
            resources.ApplyResources(this.tb_RDicStartChar, "tb_RDicStartChar");
            this.tb_RDicStartChar.Name = "tb_RDicStartChar";
            this.tb_RDicStartChar.TextChanged += new System.EventHandler(this.tb_RDicStartChar_TextChanged);
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // cb_RDictSelectChar
            // 
            resources.ApplyResources(this.cb_RDictSelectChar, "cb_RDictSelectChar");
            this.cb_RDictSelectChar.Name = "cb_RDictSelectChar";
            this.cb_RDictSelectChar.UseVisualStyleBackColor = true;
            this.cb_RDictSelectChar.CheckedChanged += new System.EventHandler(this.cb_RDictSelectChar_CheckedChanged);
            // 
            // button6
            // 
            resources.ApplyResources(this.button6, "button6");
            this.button6.Name = "button6";
            this.button6.UseVisualStyleBackColor = true;
            this.button6.Click += new System.EventHandler(this.button6_Click);
            // 
            // button4
            // 
            resources.ApplyResources(this.button4, "button4");
            this.button4.Name = "button4";
            this.button4.UseVisualStyleBackColor = true;
            this.button4.Click += new System.EventHandler(this.button4_Click);
            // 
            // btn_removef
            // 
            resources.ApplyResources(this.btn_removef, "btn_removef");
            this.btn_removef.Name = "btn_removef";
            this.btn_removef.UseVisualStyleBackColor = true;
            this.btn_removef.Click += new System.EventHandler(this.btn_removef_Click);
            // 
            // tb_Vhalue
            // 
            this.tb_Vhalue.BackColor = System.Drawing.SystemColors.ScrollBar;
            resources.ApplyResources(this.tb_Vhalue, "tb_Vhalue");
            this.tb_Vhalue.Name = "tb_Vhalue";
            // 
            // tb_DMResult
            // 
            this.tb_DMResult.BackColor = System.Drawing.SystemColors.ScrollBar;
            resources.ApplyResources(this.tb_DMResult, "tb_DMResult");
            this.tb_DMResult.Name = "tb_DMResult";
            // 
            // cb_TargetFieldName
            // 
            this.cb_TargetFieldName.FormattingEnabled = true;
            this.cb_TargetFieldName.Items.AddRange(new object[] {
            resources.GetString("cb_TargetFieldName.Items"),
            resources.GetString("cb_TargetFieldName.Items1"),
            resources.GetString("cb_TargetFieldName.Items2"),
            resources.GetString("cb_TargetFieldName.Items3"),
            resources.GetString("cb_TargetFieldName.Items4"),
            resources.GetString("cb_TargetFieldName.Items5"),
            resources.GetString("cb_TargetFieldName.Items6")});
            resources.ApplyResources(this.cb_TargetFieldName, "cb_TargetFieldName");
            this.cb_TargetFieldName.Name = "cb_TargetFieldName";
            this.cb_TargetFieldName.SelectedIndexChanged += new System.EventHandler(this.cb_TargetFieldName_SelectedIndexChanged);
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // cb_RDictASCII
            // 
            resources.ApplyResources(this.cb_RDictASCII, "cb_RDictASCII");
            this.cb_RDictASCII.Name = "cb_RDictASCII";
            this.cb_RDictASCII.UseVisualStyleBackColor = true;
            this.cb_RDictASCII.CheckedChanged += new System.EventHandler(this.cb_RDictASCII_CheckedChanged);
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dataGridView1.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.col_Enable,
            this.OperationKey,
            this.col_KeyName,
            this.TargetField,
            this.col_ProgramName,
            this.OperationExpress});
            resources.ApplyResources(this.dataGridView1, "dataGridView1");
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowTemplate.Height = 23;
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            // 
            // col_Enable
            // 
            this.col_Enable.DataPropertyName = "EnableFlag";
            resources.ApplyResources(this.col_Enable, "col_Enable");
            this.col_Enable.Name = "col_Enable";
            // 
            // OperationKey
            // 
            this.OperationKey.DataPropertyName = "OperationKey";
            resources.ApplyResources(this.OperationKey, "OperationKey");
            this.OperationKey.Name = "OperationKey";
            this.OperationKey.ReadOnly = true;
            // 
            // col_KeyName
            // 
            this.col_KeyName.DataPropertyName = "KeyName";
            resources.ApplyResources(this.col_KeyName, "col_KeyName");
            this.col_KeyName.Name = "col_KeyName";
            this.col_KeyName.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.col_KeyName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // TargetField
            // 
            this.TargetField.DataPropertyName = "TargetField";
            resources.ApplyResources(this.TargetField, "TargetField");
            this.TargetField.Name = "TargetField";
            // 
            // col_ProgramName
            // 
            this.col_ProgramName.DataPropertyName = "ProgramName";
            resources.ApplyResources(this.col_ProgramName, "col_ProgramName");
            this.col_ProgramName.Name = "col_ProgramName";
            this.col_ProgramName.ReadOnly = true;
            this.col_ProgramName.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.col_ProgramName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // OperationExpress
            // 
            this.OperationExpress.DataPropertyName = "OperationExpress";
            resources.ApplyResources(this.OperationExpress, "OperationExpress");
            this.OperationExpress.Name = "OperationExpress";
            this.OperationExpress.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.OperationExpress.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // tb_FinalResult
            // 
            this.tb_FinalResult.BackColor = System.Drawing.SystemColors.ScrollBar;
            resources.ApplyResources(this.tb_FinalResult, "tb_FinalResult");
            this.tb_FinalResult.Name = "tb_FinalResult";
            // 
            // btn_submitdataManager
            // 
            resources.ApplyResources(this.btn_submitdataManager, "btn_submitdataManager");
            this.btn_submitdataManager.Name = "btn_submitdataManager";
            this.btn_submitdataManager.UseVisualStyleBackColor = true;
            this.btn_submitdataManager.Click += new System.EventHandler(this.btn_submitdataManager_Click);
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // delMap_btn
            // 
            this.delMap_btn.BackColor = System.Drawing.Color.Salmon;
            resources.ApplyResources(this.delMap_btn, "delMap_btn");
            this.delMap_btn.Name = "delMap_btn";
            this.delMap_btn.UseVisualStyleBackColor = false;
            this.delMap_btn.Click += new System.EventHandler(this.delMap_btn_Click);
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.label13);
            this.panel2.Controls.Add(this.tb_Vhalue);
            this.panel2.Controls.Add(this.tb_DMResult);
            this.panel2.Controls.Add(this.label10);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // panel4
            // 
            this.panel4.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.Name = "panel4";
            // 
            // button_prev_input
            // 
            resources.ApplyResources(this.button_prev_input, "button_prev_input");
            this.button_prev_input.Name = "button_prev_input";
            this.button_prev_input.UseVisualStyleBackColor = true;
            this.button_prev_input.Click += new System.EventHandler(this.button2_Click);
            // 
            // button_next_input
            // 
            resources.ApplyResources(this.button_next_input, "button_next_input");
            this.button_next_input.Name = "button_next_input";
            this.button_next_input.UseVisualStyleBackColor = true;
            this.button_next_input.Click += new System.EventHandler(this.button3_Click);
            // 
            // btn_addInput
            // 
            resources.ApplyResources(this.btn_addInput, "btn_addInput");
            this.btn_addInput.Name = "btn_addInput";
            this.btn_addInput.UseVisualStyleBackColor = true;
            this.btn_addInput.Click += new System.EventHandler(this.btn_addInput_Click);
            // 
            // label_item_index
            // 
            resources.ApplyResources(this.label_item_index, "label_item_index");
            this.label_item_index.Name = "label_item_index";
            // 
            // button_remove_input
            // 
            resources.ApplyResources(this.button_remove_input, "button_remove_input");
            this.button_remove_input.Name = "button_remove_input";
            this.button_remove_input.UseVisualStyleBackColor = true;
            this.button_remove_input.Click += new System.EventHandler(this.button1_Click);
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            // 
            // panel5
            // 
            this.panel5.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            resources.ApplyResources(this.panel5, "panel5");
            this.panel5.Name = "panel5";
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.Name = "label15";
            // 
            // label16
            // 
            resources.ApplyResources(this.label16, "label16");
            this.label16.Name = "label16";
            // 
            // tb_keyName
            // 
            resources.ApplyResources(this.tb_keyName, "tb_keyName");
            this.tb_keyName.Name = "tb_keyName";
            // 
            // cb_ShowAllProg
            // 
            resources.ApplyResources(this.cb_ShowAllProg, "cb_ShowAllProg");
            this.cb_ShowAllProg.Name = "cb_ShowAllProg";
            this.cb_ShowAllProg.UseVisualStyleBackColor = true;
            this.cb_ShowAllProg.CheckedChanged += new System.EventHandler(this.button1_Click_1);
            // 
            // gp_padding
            // 
            this.gp_padding.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.gp_padding.Controls.Add(this.label17);
            this.gp_padding.Controls.Add(this.rb_right);
            this.gp_padding.Controls.Add(this.rb_left);
            this.gp_padding.Controls.Add(this.tb_paddingChar);
            this.gp_padding.Controls.Add(this.label18);
            this.gp_padding.Controls.Add(this.tb_paddingLength);
            this.gp_padding.Controls.Add(this.label19);
            resources.ApplyResources(this.gp_padding, "gp_padding");
            this.gp_padding.Name = "gp_padding";
            // 
            // label17
            // 
            resources.ApplyResources(this.label17, "label17");
            this.label17.Name = "label17";
            // 
            // rb_right
            // 
            resources.ApplyResources(this.rb_right, "rb_right");
            this.rb_right.Name = "rb_right";
            this.rb_right.TabStop = true;
            this.rb_right.UseVisualStyleBackColor = true;
            // 
            // rb_left
            // 
            resources.ApplyResources(this.rb_left, "rb_left");
            this.rb_left.Checked = true;
            this.rb_left.Name = "rb_left";
            this.rb_left.TabStop = true;
            this.rb_left.UseVisualStyleBackColor = true;
            // 
            // tb_paddingChar
            // 
            resources.ApplyResources(this.tb_paddingChar, "tb_paddingChar");
            this.tb_paddingChar.Name = "tb_paddingChar";
            this.tb_paddingChar.TextChanged += new System.EventHandler(this.tb_paddingChar_TextChanged);
            // 
            // label18
            // 
            resources.ApplyResources(this.label18, "label18");
            this.label18.Name = "label18";
            // 
            // tb_paddingLength
            // 
            resources.ApplyResources(this.tb_paddingLength, "tb_paddingLength");
            this.tb_paddingLength.Name = "tb_paddingLength";
            this.tb_paddingLength.TextChanged += new System.EventHandler(this.tb_paddingLength_TextChanged);
            // 
            // label19
            // 
            resources.ApplyResources(this.label19, "label19");
            this.label19.Name = "label19";
            // 
            // cb_padding_enable
            // 
            resources.ApplyResources(this.cb_padding_enable, "cb_padding_enable");
            this.cb_padding_enable.Name = "cb_padding_enable";
            this.cb_padding_enable.UseVisualStyleBackColor = true;
            this.cb_padding_enable.CheckedChanged += new System.EventHandler(this.cb_padding_enable_CheckedChanged);
            // 
            // DataManagerWin
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gp_padding);
            this.Controls.Add(this.cb_padding_enable);
            this.Controls.Add(this.gb_Select);
            this.Controls.Add(this.cb_ShowAllProg);
            this.Controls.Add(this.tb_keyName);
            this.Controls.Add(this.label16);
            this.Controls.Add(this.label15);
            this.Controls.Add(this.panel5);
            this.Controls.Add(this.label14);
            this.Controls.Add(this.button_remove_input);
            this.Controls.Add(this.label_item_index);
            this.Controls.Add(this.btn_addInput);
            this.Controls.Add(this.button_next_input);
            this.Controls.Add(this.button_prev_input);
            this.Controls.Add(this.panel4);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.delMap_btn);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.btn_submitdataManager);
            this.Controls.Add(this.tb_FinalResult);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.cb_RDictASCII);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.cb_TargetFieldName);
            this.Controls.Add(this.btn_removef);
            this.Controls.Add(this.button4);
            this.Controls.Add(this.button6);
            this.Controls.Add(this.cb_RDictSelectChar);
            this.Controls.Add(this.gb_Split);
            this.Controls.Add(this.cb_RDictSplitEnable);
            this.Controls.Add(this.button5);
            this.Controls.Add(this.txt_Filter);
            this.Controls.Add(this.btn_addF);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.tb_selField);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "DataManagerWin";
            this.Load += new System.EventHandler(this.DataManagerWin_Load);
            this.panel1.ResumeLayout(false);
            this.gb_Split.ResumeLayout(false);
            this.gb_Split.PerformLayout();
            this.gb_Select.ResumeLayout(false);
            this.gb_Select.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.gp_padding.ResumeLayout(false);
            this.gp_padding.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
