/*
 * Parses test data files through a Datalet parser and reshapes the results for callers. Parsing
 * runs either synchronously through ParseStdf/ParseStdfArray or on a BackgroundWorker that is
 * static and so shared by every instance; each path resets the parser, clears the error state and
 * then fills two hashtables and a DataSet from the parser's tables. A caller should build the
 * object, check ErrorFlag, attach progress and completion handlers, start a parse and read
 * StdDataSet, StdLotInfo and StdfWaferInfo afterwards. The two CSV exports write a raw result
 * table with either a multi-row limits header or one merged header line, and the split export
 * spreads test columns over several files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Data;
using System.Collections;
using System.ComponentModel;
using Dalderen;
using System.Linq;
using System.Text;
using NPOI.HSSF.UserModel;
using NPOI.XSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using Datalet = Ixranix.Datalet;




namespace Dalderen
{
    /// <summary>
    /// CALRERA (ETS Data Analytics)
    /// </summary>
	public class CALRERA: IDisposable
	{
		
        #region Private members
		
        /// <summary>
        /// The parser every parse and wafer map call goes through. It is null after a failed
        /// constructor or after Dispose, and the parse methods and _DoWork then do nothing.
        /// </summary>
        Datalet                                 _Datalet = null;
        /// <summary>
        /// Static, so one worker is shared by every CALRERA instance in the process. Each successful
        /// constructor adds its own _DoWork handler to it, so one RunWorkerAsync call runs the
        /// handler of every instance built so far.
        /// </summary>
        static System.ComponentModel.BackgroundWorker  _MxBwBackgroundWorker = new BackgroundWorker();
        /// <summary>
        /// Static, so ExtratProgress reads and writes one value shared by all instances; within
        /// this class only that property touches it.
        /// </summary>
        static int                              _Extrct = 0;
        /// <summary>
        /// Input handed to the worker thread. _SingleFileFlag picks whether _DoWork opens
        /// _StdfFileToBgwThr or _StdfFileArrayToBgwThr, and the Parse...Async method sets both
        /// before starting the worker.
        /// </summary>
        string                                  _StdfFileToBgwThr = "";
        string[]                                _StdfFileArrayToBgwThr = new string[] { };
        bool                                    _SingleFileFlag = true;
        /// <summary>
        /// Test-result columns start at this index when _BlDtStdfRslt renames them. The exports
        /// treat the first _RawDataOffSet - 3 = 13 columns as leading columns that repeat on every
        /// row. _BlDtStdfRslt also removes three columns (SN, Site, orig_idx) from the result
        /// table.
        /// </summary>
        int                                     _RawDataOffSet = 16;
        /// <summary>
        /// Upper bound on the number of test columns per file in ExportRawDataToCSV_SplitColumns;
        /// the leading columns are not counted.
        /// </summary>
        int                                  _MaxCsvColumnCount = 16360;


        /// <summary>Error message if any</summary>
		private string                          _ErrorMsg = "";
        /// <summary>Error flag, indicates errors exists on utilize of CALRERA class</summary>		
		private bool                            _ErrorFlag = false;

        /// <summary>
        /// Guards that let each instance add at most one ProgressChanged and one RunWorkerCompleted
        /// handler to the shared worker; later assignments are ignored.
        /// </summary>
        bool                                    _SetRgsLink = false;
        bool                                    _SetCompletedLink = false;
        /// <summary>
        /// Chooses the CSV header layout: seven lines with per-test info rows when true, a single
        /// merged line when false.
        /// </summary>
        bool                                    _FlagHeaderLimits = true;
        /// <summary>
        /// When true, result columns are renamed to TestPin + TestName and the SN column is dropped
        /// from the PRR_Result table.
        /// </summary>
        bool                                    _FlgUpdtClmnNm = true;
        /// <summary>Std imported from Datalet</summary>
        Hashtable                               _StdLotInfo = null;
        /// <summary>
        /// Rebuilt as empty containers at the start of every parse, because _blDtStdLot uses
        /// Hashtable.Add and _BlDtStdfRslt uses Tables.Add, and both throw on a repeated key or
        /// table name.
        /// </summary>
        Hashtable                               _StdWaferInfo = null;
        DataSet                                 _StdDataSet = null;


		#endregion //private members

		#region public members

		#endregion //public members




		#region Constructor/Destructor

        /// <summary>
        /// If the parser reports an error, it is torn down and dropped, and its message is copied
        /// here. The worker handler is then not registered, so the caller must check ErrorFlag
        /// before using the object.
        /// </summary>
        public CALRERA()
        {
            _Datalet = new Datalet();
            if (_Datalet.ErrorFlag == true)
            {
                _ErrorMsg = _Datalet.ErrorMsg;
                _ErrorFlag = true;
                _Datalet.TearDown();
                _Datalet = null;
            }
            else
            {
                _Datalet.Flag_FTR = true;
                // The worker is static, so every successful constructor sets these same two flags
                // again. ReportProgress and CancelAsync need them to be true.
                _MxBwBackgroundWorker.WorkerReportsProgress = true;
                _MxBwBackgroundWorker.WorkerSupportsCancellation = true;
                // Every instance's handler runs on every RunWorkerAsync call. _DoWork compares
                // e.Argument with this, so only the instance that started the run does any work.
                _MxBwBackgroundWorker.DoWork += new DoWorkEventHandler(_DoWork);
            }
        }

        /// <summary>
        /// Same as the parameterless constructor, but the caller chooses Flag_FTR. A call written
        /// as new CALRERA() binds to the parameterless overload, not to this one with its default
        /// value.
        /// </summary>
        public CALRERA(bool EnableFTR=true)
		{
            _Datalet = new Datalet();
            if (_Datalet.ErrorFlag == true)
            {
                _ErrorMsg = _Datalet.ErrorMsg;
                _ErrorFlag = true;
                _Datalet.TearDown();
                _Datalet = null;
            }
            else
            {
                // Same as the parameterless path except for the caller-supplied Flag_FTR value.
                _Datalet.Flag_FTR = EnableFTR;
                _MxBwBackgroundWorker.WorkerReportsProgress = true;
                _MxBwBackgroundWorker.WorkerSupportsCancellation = true;
                _MxBwBackgroundWorker.DoWork += new DoWorkEventHandler(_DoWork);
            }
		}
        
        /// <summary>
        /// Detaches this instance's worker handler and tears down the parser. Handlers attached
        /// through ProgressChangedEvent and WorkerCompleteEvent stay on the shared worker.
        /// </summary>
        public void Dispose()
        {
            // A fresh delegate built from the same target and method compares equal to the one
            // added in the constructor, so this removes that handler.
            _MxBwBackgroundWorker.DoWork -= new DoWorkEventHandler(_DoWork);
            if (_Datalet != null)
            {
                _Datalet.TearDown();
                _Datalet = null;
            }
        }
		#endregion






		#region Public methods

        /// <summary>
        /// Write-only. Only the first assignment per instance takes effect. Because the worker is
        /// shared, this handler also sees progress reported during runs started by other instances,
        /// or through the static UpdateProgress.
        /// </summary>
        public System.ComponentModel.ProgressChangedEventHandler ProgressChangedEvent
        {
            set
            {
                if (_SetRgsLink == false)
                {
                    _MxBwBackgroundWorker.ProgressChanged += value;
                    _SetRgsLink = true;
                }
            }
        }

        /// <summary>
        /// Write-only, and only the first assignment per instance is kept. It fires after any run
        /// of the shared worker, so a handler should check which instance it is reading results
        /// from.
        /// </summary>
        public RunWorkerCompletedEventHandler WorkerCompleteEvent
        {
            set
            {
                if (_SetCompletedLink == false)
                {
                    _MxBwBackgroundWorker.RunWorkerCompleted += value;
                    _SetCompletedLink = true;
                }
            }
        }

        /// <summary>
        /// Maximum column count, in case dataset size increased over Max Excel column, 
        /// CSV file will be split into multiple files. Each file name is appended 
        /// with the file name suffix _n 
        /// </summary>
        public int MaxCsvColumnCount
        {
            // Used only by ExportRawDataToCSV_SplitColumns to decide how many test columns each
            // file gets.
            get
            {
                return _MaxCsvColumnCount;
            }
            set
            {
                _MaxCsvColumnCount = value;
            }
        }
        public bool UpdateColName
        {
            get
            {
                return _FlgUpdtClmnNm;
            }
            set
            {
                _FlgUpdtClmnNm = value;
            }
        }

        /// <summary>
        /// Holds the parser's message after a failed parse; the exports overwrite it with a success
        /// text.
        /// </summary>
        public string ErrorMsg
        {
            get
            {
                return _ErrorMsg;
            }
            set
            {
                _ErrorMsg = value;
            }
        }
        public bool ErrorFlag
        {
            get
            {
                return _ErrorFlag;
            }
            set
            {
                _ErrorFlag = value;
            }
        }
        public bool HeaderWithLimits
        {
            get
            {
                return _FlagHeaderLimits;
            }
            set
            {
                _FlagHeaderLimits = value;
            }
        }
        /// <summary>
        /// Backed by a static field, so every instance reads and writes the same value.
        /// </summary>
        public int ExtratProgress
        {
            get
            {
                return _Extrct;
            }
            set
            {
                _Extrct = value;
            }
        }
        /// <summary>
        /// Null until the first parse. After a parse it holds whichever of MPR_Result, PRR_Result,
        /// Software_Bin_Summary, Hardware_Bin_Summary, Test_Count_Summary and Part_Count_Summary
        /// had rows.
        /// </summary>
        public DataSet StdDataSet
        {
            get
            {
                return _StdDataSet;
            }
        }
        public Hashtable StdLotInfo
        {
            get
            {
                return _StdLotInfo;
            }
        }
        public Hashtable StdfWaferInfo
        {
            get
            {
                return _StdWaferInfo;
            }
        }
        /// <summary>
        /// Passes the call straight to the parser.
        /// </summary>
        public Dictionary<string, List<WaferMapData>> GetWaferMaps()
        {
            return _Datalet.GetWaferMaps();
        }

        /// <summary>
        /// Export Raw data to CSV file. This method handles special condition where dataset is overlength
        /// </summary>
        /// <param name="ProgramName">Test Program Name</param>
        /// <param name="RawTable">Raw data Dataset</param>
        /// <param name="TestInfoTables">Test Info Dataset</param>
        /// <param name="ExportFileName">Export CSV file name for save</param>
        public void ExportRawDataToCSV_SplitColumns(
             string ProgramName,
             DataTable RawTable,
             DataTable TestInfoTable,
             string ExportFileName)
        {
           
            // Parallel lists: entry i is the name of file i and the raw-table column index where
            // its slice of test columns starts.
            List<string> _ExportFileNameList = new List<string>();
            List<int> _ExportFileColumn = new List<int>();
            
            // Splits only when the columns past _RawDataOffSet exceed the limit. For example,
            // 40016 columns with a limit of 16360 gives 40000 > 16360, so the file is split.
            if (RawTable.Columns.Count - _RawDataOffSet > _MaxCsvColumnCount)
            {
                Int32 _newCounter = 0;
                // The file name is rebuilt with Path.Combine, so the suffixed files land
                // in the same folder as ExportFileName.
                string _FileNameSuffix = Path.Combine(Path.GetDirectoryName(ExportFileName), Path.GetFileNameWithoutExtension(ExportFileName));
                while ((RawTable.Columns.Count - _RawDataOffSet - _MaxCsvColumnCount * _newCounter) > 0)
                {
                    // For example, a name of out\lot.csv becomes out\lot_0.csv, out\lot_1.csv and
                    // so on.
                    _ExportFileNameList.Add(_FileNameSuffix + "_" + _newCounter.ToString() + Path.GetExtension(ExportFileName));
                    _ExportFileColumn.Add(_RawDataOffSet - 3 + _MaxCsvColumnCount * _newCounter);
                    _newCounter++;
                }

            }
            else
            {
                // The single-file case keeps the caller's file name and starts its slice at column
                // 13.
                _ExportFileNameList.Add(ExportFileName);
                _ExportFileColumn.Add(_RawDataOffSet - 3);
            }

            // All files stay open together, so the raw rows can be written to every file in one
            // pass over the table.
            List<FileStream> _MemoryFS=new List<FileStream>();
            List<StreamWriter> _MemorySW=new List<StreamWriter>();
            List<StringBuilder> _MemorySB =new List<StringBuilder>();
            for (int _i = 0; _i < _ExportFileNameList.Count; _i++)
            {
                // FileMode.Create overwrites an existing file with the same name.
                _MemoryFS.Add(new FileStream(_ExportFileNameList[_i], FileMode.Create, FileAccess.Write));
                _MemorySW.Add(new StreamWriter(_MemoryFS[_i]));
                _MemorySB.Add(new StringBuilder());

                //new implementation
                String _SnSRawHeader = "";
                //Header with Limit implementation
                String _HeaderTitle = ",,,,,,,,,,," + ProgramName;
                // Each header row starts with an empty cell and a label, then gets exactly one
                // cell per test column in this file's slice.
                StringBuilder _TestTitleSB = new StringBuilder();
                _TestTitleSB.Append(",Program Name=,");
                StringBuilder _TestNumberSB = new StringBuilder();
                _TestNumberSB.Append(",Test No=,");
                StringBuilder _TestDescriptSB = new StringBuilder();
                _TestDescriptSB.Append(",Test Name=,");
                StringBuilder _TestUnitSB = new StringBuilder();
                _TestUnitSB.Append(",Unit=,");
                StringBuilder _TestLowLimitSB = new StringBuilder();
                _TestLowLimitSB.Append(",Lo Lmt=,");

                StringBuilder _MergedTestSB = new StringBuilder();

                // The 13 leading column names are repeated in every file.
                for (int _j = 0; _j < _RawDataOffSet - 3; _j++)
                {
                    _SnSRawHeader = _SnSRawHeader + RawTable.Columns[_j].ColumnName + ",";
                }
                // The slice for file i runs up to the next file's start column, and the last file
                // runs to the end of the table. In the example, file 0 gets columns 13 to 16372
                // (16360 columns) and file 2 gets 32733 to 40015.
                int _k = RawTable.Columns.Count;
                if(_i<_ExportFileNameList.Count-1)
                    _k=_ExportFileColumn[_i+1];
                for (int _j = _ExportFileColumn[_i];  _j < _k; _j++)
                {
                    // Matches the trimmed column name against TestPin + TestName, the same form
                    // _BlDtStdfRslt uses when it renames result columns. The whole test-info table
                    // is scanned for every column, and if several rows match, the last one is
                    // used.
                    string _rdcn = RawTable.Columns[_j].ColumnName.Trim();
                    DataRow _rdTemp = null;

                    foreach (DataRow _rdr in TestInfoTable.Rows)
                    {
                        string _rtemp = _rdr["TestPin"].ToString() + "" + _rdr["TestName"].ToString();
                        if (_rtemp == _rdcn)
                        {
                            _rdTemp = _rdr;
                        }
                    }
                    if (_rdTemp != null)
                    {
                        _TestUnitSB.Append(_rdTemp["TestPin"].ToString() + ",");
                        _TestTitleSB.Append(_rdTemp["TestName"].ToString() + ",");
                        _TestDescriptSB.Append(_rdTemp["Description"].ToString() + ",");
                        _TestNumberSB.Append(_rdTemp["TestNumber"].ToString() + ",");
                        _TestLowLimitSB.Append(_rdTemp["Limit.LowLimit"].ToString() + ",");
                        _MergedTestSB.Append(_rdTemp["TestPin"].ToString() +  "" + _rdTemp["TestName"].ToString() + ",");
                    }
                    else
                    {
                        _TestUnitSB.Append(",");
                        _TestTitleSB.Append(",");
                        _TestDescriptSB.Append(",");
                        _TestNumberSB.Append(",");
                        _TestLowLimitSB.Append(",");
                        _MergedTestSB.Append(",");
                    }
                }



                // The limits layout writes the title, five info rows and the leading column names.
                // The other layout writes one line: the leading names followed by the merged
                // TestPin + TestName cells.
                if (_FlagHeaderLimits == true)
                {
                    _MemorySW[_i].WriteLine(_HeaderTitle.TrimEnd(','));
                    _MemorySW[_i].WriteLine(_TestTitleSB.ToString().TrimEnd(','));
                    _MemorySW[_i].WriteLine(_TestUnitSB.ToString().TrimEnd(','));
                    _MemorySW[_i].WriteLine(_TestNumberSB.ToString().TrimEnd(','));
                    _MemorySW[_i].WriteLine(_TestDescriptSB.ToString().TrimEnd(','));
                    _MemorySW[_i].WriteLine(_TestLowLimitSB.ToString().TrimEnd(','));
                    // The Substring removes the final comma that the leading-name loop appended.
                    _MemorySW[_i].WriteLine(_SnSRawHeader.Substring(0, _SnSRawHeader.Length - 1));
                }
                else
                {
                    String _MergedHeader = _SnSRawHeader.Substring(0, _SnSRawHeader.Length - 1).TrimEnd(',') + "," + _MergedTestSB.ToString().TrimEnd(',');
                    _MemorySW[_i].WriteLine(_MergedHeader);
                }
            }


            // Each raw row is written once to every file. Every file gets the same 13 leading
            // values followed by its own slice of test values.
            foreach (DataRow _dr in RawTable.Rows)
            {
                Object[] _row = _dr.ItemArray;

                // The per-file builders are reused for every row, so they are cleared first.
                foreach (StringBuilder _temp in _MemorySB)
                    _temp.Clear();
                for (Int32 _j = 0; _j < _RawDataOffSet - 3; _j++)
                {
                    foreach (StringBuilder _temp in _MemorySB)
                        _temp.Append(_row[_j].ToString() + ",");
                }
                
                // The slice bounds are worked out exactly as in the header loop, so each data line
                // matches its file's header.
                for (int _i = 0; _i < _ExportFileNameList.Count; _i++)
                {
                    int _k = RawTable.Columns.Count;
                    if (_i < _ExportFileNameList.Count - 1)
                        _k = _ExportFileColumn[_i + 1];
                    for (int _j = _ExportFileColumn[_i]; _j < _k; _j++)
                    {
                        _MemorySB[_i].Append(_row[_j].ToString() + ",");
                    } 
                    _MemorySW[_i].WriteLine(_MemorySB[_i].ToString().TrimEnd(','));
                }
            }


            // The writers are closed before their streams so buffered text is flushed. Nothing
            // here catches exceptions, so an I/O error leaves the method before this loop and
            // before ErrorMsg is set.
            for (Int32 _i = 0; _i < _ExportFileNameList.Count; _i++)
            {
                _MemorySW[_i].Close();
                _MemorySW[_i].Dispose();
                _MemoryFS[_i].Close();
                _MemoryFS[_i].Dispose();
                _MemorySB[_i].Clear();
                _MemorySB[_i] = null;
            }


            // Only ErrorMsg is updated; ErrorFlag is left as it was.
            this._ErrorMsg = "Export Raw data successfully.";

        }

        /// <summary>
        /// Export Raw data to CSV file.
        /// </summary>
        /// <param name="ProgramName">Test Program Name</param>
        /// <param name="RawTable">Raw data Dataset</param>
        /// <param name="TestInfoTables">Test Info Dataset</param>
        /// <param name="ExportFileName">Export CSV file name for save</param>
        public void ExportRawDataToCSV(
             string ProgramName,
             DataTable RawTable,
             DataTable TestInfoTable,
             string ExportFileName)
        {
            // Writes everything to one file, however many columns there are. FileMode.Create
            // replaces an existing file.
            FileStream _MemoryFS = new FileStream(ExportFileName, FileMode.Create, FileAccess.Write);
            StreamWriter _MemorySW = new StreamWriter(_MemoryFS);

            //new implementation
            String _SnSRawHeader = "";
            //Header with Limit implementation
            String _HeaderTitle = ",,,,,,,,,,," + ProgramName;
            StringBuilder _TestTitleSB = new StringBuilder();
            _TestTitleSB.Append(",Program Name=,");
            StringBuilder _TestNumberSB = new StringBuilder();
            _TestNumberSB.Append(",Test No=,");
            StringBuilder _TestDescriptSB = new StringBuilder();
            _TestDescriptSB.Append(",Test Name=,");
            StringBuilder _TestUnitSB = new StringBuilder();
            _TestUnitSB.Append(",Unit=,");
            StringBuilder _TestLowLimitSB = new StringBuilder();
            _TestLowLimitSB.Append(",Lo Lmt=,");
            

            // _j is the position of the current column: below 13 it is a leading column, otherwise
            // a test column.
            int _j=0;
            StringBuilder _MergedTestSB = new StringBuilder();
            foreach (DataColumn _c in RawTable.Columns)
            {
                if (_j < _RawDataOffSet - 3)
                {
                    // A leading column named orig_idx is left out of the header.
                    if (_c.ColumnName != "orig_idx")
                        _SnSRawHeader = _SnSRawHeader + _c.ColumnName + ",";
                }
                else
                {
                    // Looks up test info exactly as the split export does; the last matching row
                    // wins.
                    string _rdcn = _c.ColumnName.Trim();
                    DataRow _rdTemp = null;

                    foreach (DataRow _rdr in TestInfoTable.Rows)
                    {
                        string _rtemp = _rdr["TestPin"].ToString() + "" + _rdr["TestName"].ToString();
                        if (_rtemp == _rdcn)
                        {
                            _rdTemp = _rdr;
                        }
                    }
                    if (_rdTemp != null)
                    {
                        _TestUnitSB.Append(_rdTemp["TestPin"].ToString() + ",");
                        _TestTitleSB.Append(_rdTemp["TestName"].ToString() + ",");
                        _TestDescriptSB.Append(_rdTemp["Description"].ToString() + ",");
                        _TestNumberSB.Append(_rdTemp["TestNumber"].ToString() + ",");
                        _TestLowLimitSB.Append(_rdTemp["Limit.LowLimit"].ToString() + ",");
                        _MergedTestSB.Append(_rdTemp["TestPin"].ToString() +  "" + _rdTemp["TestName"].ToString() + ",");
                    }
                    else
                    {
                        // Unmatched test columns add an empty cell to every header builder, so the
                        // positions of the following columns do not shift.
                        _TestTitleSB.Append(",");
                        _TestDescriptSB.Append(",");
                        _TestNumberSB.Append(",");
                        _TestLowLimitSB.Append(",");
                        _TestUnitSB.Append(",");
                        _MergedTestSB.Append(",");
                    }
                }
                _j++;
            }

            // Same two header layouts as the split export.
            if (_FlagHeaderLimits == true)
            {
                _MemorySW.WriteLine(_HeaderTitle.TrimEnd(','));
                _MemorySW.WriteLine(_TestTitleSB.ToString().TrimEnd(','));
                _MemorySW.WriteLine(_TestUnitSB.ToString().TrimEnd(','));
                _MemorySW.WriteLine(_TestNumberSB.ToString().TrimEnd(','));
                _MemorySW.WriteLine(_TestDescriptSB.ToString().TrimEnd(','));
                _MemorySW.WriteLine(_TestLowLimitSB.ToString().TrimEnd(','));
                _MemorySW.WriteLine(_SnSRawHeader.Substring(0, _SnSRawHeader.Length - 1));
            }
            else
            {
                String _MergedHeader = _SnSRawHeader.Substring(0, _SnSRawHeader.Length - 1).TrimEnd(',') + "," + _MergedTestSB.ToString().TrimEnd(',');
                _MemorySW.WriteLine(_MergedHeader);
            }
            
            
            // One builder is reused and cleared for each row.
            StringBuilder _TestAll = new StringBuilder();
            foreach (DataRow _dr in RawTable.Rows)
            {
                _TestAll.Clear();
                object[] _row = _dr.ItemArray;
                int _i = 0;
                // Each data row leaves out an orig_idx column, like the leading header, so the
                // two line up.
                foreach (object _r in _row)
                {
                    // Each value's column name is checked by its position, so orig_idx values are
                    // dropped wherever that column sits.
                    if (RawTable.Columns[_i].ColumnName != "orig_idx")
                        _TestAll.Append(_r.ToString() + ",");
                    _i++;
                }
                _MemorySW.WriteLine(_TestAll.ToString().TrimEnd(','));
            }
            
            // The writer is closed first so buffered text reaches the stream before the stream
            // closes.
            _MemorySW.Close();
            _MemoryFS.Close();

            _MemorySW.Dispose();
            _MemoryFS.Dispose();
            this._ErrorMsg = "Export Raw data successfully.";
        }

        /// <summary>
        /// Copies only the first row of each source table into the hashtables, under fixed keys.
        /// The lot table must have a row before site values are read, and the wafer table must have
        /// a row before config values are read. A missing column makes the row indexer throw. Both
        /// callers clear the hashtables first, because Add throws on an existing key.
        /// </summary>
        private void _blDtStdLot(DataTable _dtStdMir, DataTable _dtSite, DataTable _dfWafer, DataTable _dtConf)
        {
            if (_dtStdMir != null && _dtStdMir.Rows.Count > 0)
            {
                _StdLotInfo.Add("MirNull", _dtStdMir.Rows[0]["MirNull"]);
                _StdLotInfo.Add("HeadNumber", _dtStdMir.Rows[0]["HeadNumber"]);
                _StdLotInfo.Add("StationNumber", _dtStdMir.Rows[0]["StationNumber"]);
                _StdLotInfo.Add("Mode_Code", _dtStdMir.Rows[0]["Mode_Code"]);
                _StdLotInfo.Add("ReTestCode", _dtStdMir.Rows[0]["ReTestCode"]);
                _StdLotInfo.Add("ProtectionCode", _dtStdMir.Rows[0]["ProtectionCode"]);
                _StdLotInfo.Add("BurninTime", _dtStdMir.Rows[0]["BurninTime"]);
                _StdLotInfo.Add("JobNam", _dtStdMir.Rows[0]["JobNam"]);
                _StdLotInfo.Add("JobRev", _dtStdMir.Rows[0]["JobRev"]);
                _StdLotInfo.Add("SubLotID", _dtStdMir.Rows[0]["SubLotID"]);
                _StdLotInfo.Add("OperatorName", _dtStdMir.Rows[0]["OperatorName"]);
                _StdLotInfo.Add("ExecType", _dtStdMir.Rows[0]["ExecType"]);
                _StdLotInfo.Add("ExecVer", _dtStdMir.Rows[0]["ExecVer"]);
                _StdLotInfo.Add("TestCod", _dtStdMir.Rows[0]["TestCod"]);
                _StdLotInfo.Add("Aux_File", _dtStdMir.Rows[0]["Aux_File"]);
                _StdLotInfo.Add("PackageType", _dtStdMir.Rows[0]["PackageType"]);
                _StdLotInfo.Add("FamilyID", _dtStdMir.Rows[0]["FamilyID"]);
                _StdLotInfo.Add("DateCode", _dtStdMir.Rows[0]["DateCode"]);
                _StdLotInfo.Add("STDF_SPECNAM", _dtStdMir.Rows[0]["STDF_SPECNAM"]);
                _StdLotInfo.Add("TESTER_RacetrackNumber", _dtStdMir.Rows[0]["TESTER_RacetrackNumber"]);
                _StdLotInfo.Add("TESTER_TestPressNumber", _dtStdMir.Rows[0]["TESTER_TestPressNumber"]);
                _StdLotInfo.Add("TESTER_STDF_Version", _dtStdMir.Rows[0]["TESTER_STDF_Version"]);
                _StdLotInfo.Add("TESTER_ATE_Type", _dtStdMir.Rows[0]["TESTER_ATE_Type"]);
                _StdLotInfo.Add("TESTER_ProberATEDESC_HandlerType", _dtStdMir.Rows[0]["TESTER_ProberATEDESC_HandlerType"]);
                _StdLotInfo.Add("TestModeCode", _dtStdMir.Rows[0]["TestModeCode"]);
                _StdLotInfo.Add("LotId", _dtStdMir.Rows[0]["LotId"]);
                _StdLotInfo.Add("PartTyp", _dtStdMir.Rows[0]["PartTyp"]);
                _StdLotInfo.Add("NodeName", _dtStdMir.Rows[0]["NodeName"]);
                _StdLotInfo.Add("TesterType", _dtStdMir.Rows[0]["TesterType"]);
                _StdLotInfo.Add("AuxiliaryData", _dtStdMir.Rows[0]["AuxiliaryData"]);
                _StdLotInfo.Add("Handler_Planner_ID", _dtStdMir.Rows[0]["Handler_Planner_ID"]);
                _StdLotInfo.Add("Load_Board_ID", _dtStdMir.Rows[0]["Load_Board_ID"]);
                _StdLotInfo.Add("SetupLfts", _dtStdMir.Rows[0]["SetupLfts"]);
                _StdLotInfo.Add("HandlerTemp", _dtStdMir.Rows[0]["HandlerTemp"]);
                _StdLotInfo.Add("InterfaceKit_ID", _dtStdMir.Rows[0]["InterfaceKit_ID"]);
                if (_dtSite != null && _dtSite.Rows.Count > 0)
                {
                    // Site values are added only when the lot table also had a row.
                    _StdLotInfo.Add("HEAD_NUM", _dtSite.Rows[0]["HEAD_NUM"]);
                    _StdLotInfo.Add("SITE_GRP", _dtSite.Rows[0]["SITE_GRP"]);
                    _StdLotInfo.Add("SITE_CNT", _dtSite.Rows[0]["SITE_CNT"]);
                }
            }
            if (_dfWafer != null && _dfWafer.Rows.Count > 0)
            {
                _StdWaferInfo.Add("Rtst_Cod", _dfWafer.Rows[0]["Rtst_Cod"]);
                _StdWaferInfo.Add("Prod_id", _dfWafer.Rows[0]["Prod_id"]);
                _StdWaferInfo.Add("Farbic_id", _dfWafer.Rows[0]["Farbic_id"]);
                _StdWaferInfo.Add("Lot_id", _dfWafer.Rows[0]["Lot_id"]);
                _StdWaferInfo.Add("Fac_id", _dfWafer.Rows[0]["Fac_id"]);
                _StdWaferInfo.Add("Fab_id", _dfWafer.Rows[0]["Fab_id"]);
                _StdWaferInfo.Add("Nod_nam", _dfWafer.Rows[0]["Nod_nam"]);
                _StdWaferInfo.Add("OrientationCode", _dfWafer.Rows[0]["OrientationCode"]);
                _StdWaferInfo.Add("DiePrunedMapped", _dfWafer.Rows[0]["DiePrunedMapped"]);
                _StdWaferInfo.Add("FlatOrientation", _dfWafer.Rows[0]["FlatOrientation"]);
                _StdWaferInfo.Add("CenterDieX", _dfWafer.Rows[0]["CenterDieX"]);
                _StdWaferInfo.Add("CenterDieY", _dfWafer.Rows[0]["CenterDieY"]);
                _StdWaferInfo.Add("PosXDirection", _dfWafer.Rows[0]["PosXDirection"]);
                _StdWaferInfo.Add("PosYDirection", _dfWafer.Rows[0]["PosYDirection"]);
                _StdWaferInfo.Add("DieHeight", _dfWafer.Rows[0]["DieHeight"]);
                _StdWaferInfo.Add("DieWidth", _dfWafer.Rows[0]["DieWidth"]);
                _StdWaferInfo.Add("WaferId", _dfWafer.Rows[0]["WaferId"]);
                if (_dtConf != null && _dtConf.Rows.Count > 0)
                {
                    // The key STDF_SPECNAM is used here and in the lot hashtable; they are
                    // separate hashtables, so the two do not collide.
                    _StdWaferInfo.Add("Operator", _dtConf.Rows[0]["Operator"]);
                    _StdWaferInfo.Add("Equipment", _dtConf.Rows[0]["Equipment"]);
                    _StdWaferInfo.Add("XY_Coord", _dtConf.Rows[0]["XY_Coord"]);
                    _StdWaferInfo.Add("Location", _dtConf.Rows[0]["Location"]);
                    _StdWaferInfo.Add("Device", _dtConf.Rows[0]["Device"]);
                    _StdWaferInfo.Add("Technology", _dtConf.Rows[0]["Technology"]);
                    _StdWaferInfo.Add("OperationType", _dtConf.Rows[0]["OperationType"]);
                    _StdWaferInfo.Add("STDF_SPECNAM", _dtConf.Rows[0]["STDF_SPECNAM"]);
                    _StdWaferInfo.Add("Version", _dtConf.Rows[0]["Version"]);
                    _StdWaferInfo.Add("ContentType", _dtConf.Rows[0]["ContentType"]);
                    _StdWaferInfo.Add("Custom", _dtConf.Rows[0]["Custom"]);
                    _StdWaferInfo.Add("NetProductFlow", _dtConf.Rows[0]["NetProductFlow"]);
                }
            }
        }

        /// <summary>
        /// Copies each non-empty parser table, removes bookkeeping columns, names the copy and adds
        /// it to _StdDataSet. Working on copies leaves the parser's own tables unchanged. Adding a
        /// second table with the same name would throw, which is why each parse starts with a new
        /// DataSet.
        /// </summary>
        private void _BlDtStdfRslt(DataTable _dt_info, DataTable _dt_mpr, DataTable _dt_bin, DataTable _dt_trc,DataTable _dt_pcnt)
        {
            // The test-info table also serves as the lookup for renaming result columns; a result
            // column's number is a row index into it.
            DataTable _dt_mpr_info = _dt_info;
            if (_dt_mpr != null && _dt_mpr.Rows.Count > 0)
            {
                // CopyToDataTable throws on an empty row array, so the Rows.Count check above has
                // to come first.
                DataTable _dt_mpr_rslt = DataTableExtensions.CopyToDataTable(_dt_mpr.Select());

                //rename test result columns by test pin and test name
                if (UpdateColName)
                {
                    // Columns before _RawDataOffSet keep their names.
                    for (int _i = _RawDataOffSet; _i < _dt_mpr_rslt.Columns.Count; _i++)
                    {
                        DataColumn _dc = _dt_mpr_rslt.Columns[_i];
                        // Drops the first character and reads the rest as a row number. For
                        // example, a column "T5" gives 5, so it is renamed from row 5: with
                        // TestPin "VDD" and TestName "Idd" the new name is "VDDIdd". A
                        // one-character name leaves an empty string and is skipped.
                        string _col = _dc.ColumnName.Substring(1, _dc.ColumnName.Length - 1);
                        if (!string.IsNullOrEmpty(_col))
                        {
                            // int.Parse is outside the try, so a suffix that is not an integer
                            // throws out of the method. The try only covers the rename; if the
                            // rename throws, for example because the name is already used, the
                            // column keeps its old name.
                            int _cidx = int.Parse(_col);
                            if (_cidx < _dt_mpr_info.Rows.Count)
                            {
                                try
                                {
                                    _dc.ColumnName = _dt_mpr_info.Rows[_cidx]["TestPin"].ToString() + "" + _dt_mpr_info.Rows[_cidx]["TestName"].ToString();
                                }
                                catch (Exception)
                                {
                                }
                            }                           
                        }
                    }
                }
                // remove the duplicate columns with common info
                _dt_mpr_rslt.Columns.Remove(_dt_mpr_rslt.Columns["SN"]);
                _dt_mpr_rslt.Columns.Remove(_dt_mpr_rslt.Columns["Site"]);
                _dt_mpr_rslt.Columns.Remove(_dt_mpr_rslt.Columns["orig_idx"]);
                _dt_mpr_rslt.TableName = "MPR_Result";
                this._StdDataSet.Tables.Add(_dt_mpr_rslt);

            }
            // SN is removed from the PRR copy only when UpdateColName is set; the other five
            // columns are always removed.
            if (_dt_info != null && _dt_info.Rows.Count > 0)
            {
                DataTable _dt_info_rslt = DataTableExtensions.CopyToDataTable(_dt_info.Select());
                
                if(UpdateColName)_dt_info_rslt.Columns.Remove(_dt_info_rslt.Columns["SN"]);
                _dt_info_rslt.Columns.Remove(_dt_info_rslt.Columns["Total_Test"]);
                _dt_info_rslt.Columns.Remove(_dt_info_rslt.Columns["NumX"]);
                _dt_info_rslt.Columns.Remove(_dt_info_rslt.Columns["NumY"]);
                _dt_info_rslt.Columns.Remove(_dt_info_rslt.Columns["HeadNum"]);
                _dt_info_rslt.Columns.Remove(_dt_info_rslt.Columns["SiteNum"]);
                _dt_info_rslt.TableName = "PRR_Result";
                this._StdDataSet.Tables.Add(_dt_info_rslt);
            }

            if (_dt_bin != null && _dt_bin.Rows.Count > 0)
            {
                // The bin table holds both summaries; its rows are split by the TYPE value into
                // software and hardware tables. An empty match is skipped because CopyToDataTable
                // cannot take zero rows.
                DataRow[] _rows = _dt_bin.Select("TYPE='SBINSUM'");
                if (_rows.Length != 0)
                {
                    DataTable _dt_msb = DataTableExtensions.CopyToDataTable(_rows);
                    _dt_msb.Columns.Remove(_dt_msb.Columns["SN"]);
                    _dt_msb.Columns.Remove(_dt_msb.Columns["Site"]);
                    _dt_msb.Columns.Remove(_dt_msb.Columns["Info"]);
                    _dt_msb.TableName = "Software_Bin_Summary";
                    this._StdDataSet.Tables.Add(_dt_msb);
                }

                _rows = _dt_bin.Select("TYPE='HBINSUM'");
                if (_rows.Length != 0)
                {
                    System.Data.DataTable _dt_msh = System.Data.DataTableExtensions.CopyToDataTable(_rows);
                    _dt_msh.Columns.Remove(_dt_msh.Columns["SN"]);
                    _dt_msh.Columns.Remove(_dt_msh.Columns["Site"]);
                    _dt_msh.Columns.Remove(_dt_msh.Columns["Info"]);
                    _dt_msh.TableName = "Hardware_Bin_Summary";
                    this._StdDataSet.Tables.Add(_dt_msh);
                }
                
            }
            // Only the count columns not listed below are kept in Test_Count_Summary.
            if (_dt_trc != null && _dt_trc.Rows.Count > 0)
            {
                DataTable _dt_trc_rslt = DataTableExtensions.CopyToDataTable(_dt_trc.Select());
                _dt_trc_rslt.Columns.Remove(_dt_trc_rslt.Columns["SN"]);
                _dt_trc_rslt.Columns.Remove(_dt_trc_rslt.Columns["Site"]);
                _dt_trc_rslt.Columns.Remove(_dt_trc_rslt.Columns["Info"]);
                _dt_trc_rslt.Columns.Remove(_dt_trc_rslt.Columns["T0_nameCnt"]);
                _dt_trc_rslt.Columns.Remove(_dt_trc_rslt.Columns["T1_numFail"]);
                _dt_trc_rslt.Columns.Remove(_dt_trc_rslt.Columns["T4_us"]);
                _dt_trc_rslt.Columns.Remove(_dt_trc_rslt.Columns["T5_fRate"]);
                _dt_trc_rslt.Columns.Remove(_dt_trc_rslt.Columns["T6_alrm"]);
                _dt_trc_rslt.Columns.Remove(_dt_trc_rslt.Columns["T7_pLimit"]);
                _dt_trc_rslt.Columns.Remove(_dt_trc_rslt.Columns["T8_fLimit"]);
                _dt_trc_rslt.TableName = "Test_Count_Summary";
                this._StdDataSet.Tables.Add(_dt_trc_rslt);
            }
            if (_dt_pcnt != null && _dt_pcnt.Rows.Count > 0)
            {
                DataTable _dt_pcnt_rslt = DataTableExtensions.CopyToDataTable(_dt_pcnt.Select());
                _dt_pcnt_rslt.Columns.Remove(_dt_pcnt_rslt.Columns["SN"]);
                _dt_pcnt_rslt.Columns.Remove(_dt_pcnt_rslt.Columns["Site"]);
                _dt_pcnt_rslt.Columns.Remove(_dt_pcnt_rslt.Columns["Info"]);
                _dt_pcnt_rslt.TableName = "Part_Count_Summary";
                this._StdDataSet.Tables.Add(_dt_pcnt_rslt);
            }


        }

        /// <summary>
        /// Parse the Std file asynchronously, this method will trigger a worker thread to proceed parse; the 
        /// Dataset is available in StdDataSet once the worker completes
        /// </summary>
        /// <param name="StdfFile">Std file with fullpath as string</param>
        public void ParseStdfAsync(String StdfFile)
        {
            // Stores the path for the worker and passes this as the argument, which is how _DoWork
            // picks out the calling instance. BackgroundWorker.RunWorkerAsync throws if the shared
            // worker is still busy, even with a run started by another instance.
            _StdfFileToBgwThr = StdfFile;
            _SingleFileFlag = true;
            _MxBwBackgroundWorker.RunWorkerAsync(this);
          
        }

        
        /// <summary>
        /// Parse a list of Std file asynchronously, file need to be same program
        /// </summary>
        /// <param name="StdfFileArray"></param>
        public void ParseStdfArrayAsync(String[] StdfFileArray)
        {
            // Stores the reference to the caller's array without copying it; the worker reads it
            // when the run starts.
            _StdfFileArrayToBgwThr = StdfFileArray;
            _SingleFileFlag = false;
            _MxBwBackgroundWorker.RunWorkerAsync(this);
        }

        /// <summary>
        /// Static: it reports on the shared worker, so every attached ProgressChanged handler
        /// receives the value. ReportProgress needs WorkerReportsProgress, which only a successful
        /// constructor turns on.
        /// </summary>
        public static void UpdateProgress(Int32 p)
        {
            _MxBwBackgroundWorker.ReportProgress(p);
        }

        /// <summary>
        /// Runs on the worker thread and writes this instance's result fields there. They should be
        /// read only after RunWorkerCompleted has fired.
        /// </summary>
        private void _DoWork(object sender, DoWorkEventArgs e)
        {
            if (_Datalet != null && e.Argument == this)
            {
                // Resets the parser and replaces the result containers before opening files, so
                // results from an earlier parse cannot mix with this one.
                _Datalet.Reset();        
                _StdDataSet=new DataSet();
                _StdLotInfo = new Hashtable();
                _StdWaferInfo = new Hashtable();
                _ErrorFlag = false;
                _ErrorMsg = "";
                // ExtractAll runs only when OpenFiles returns false. Any error is then read from
                // the parser's ErrorFlag below.
                if (_SingleFileFlag == true)
                    { if (!_Datalet.OpenFiles(new string[] { _StdfFileToBgwThr }, false, true, false)) _Datalet.ExtractAll(); }
                else
                    { if (!_Datalet.OpenFiles(_StdfFileArrayToBgwThr, false, true, false)) _Datalet.ExtractAll(); }

                // With no error and no lot rows, the result containers stay empty and ErrorFlag
                // stays false.
                if (_Datalet.ErrorFlag == false)
                {
                    if (_Datalet.LotInfoTable.Rows.Count > 0)
                        {
                            this._blDtStdLot(_Datalet.LotInfoTable, _Datalet.SiteInfoTable, _Datalet.WaferInfoTable, _Datalet.WaferConfigTable);
                            // Only the first table of TestInfoTables and of ResultDataTables is
                            // used, even when several files were opened.
                            this._BlDtStdfRslt(_Datalet.TestInfoTables.Tables[0], _Datalet.ResultDataTables.Tables[0], _Datalet.BinInfoTable, _Datalet.TestCountTable,_Datalet.PartCountTable);
                        }
                }
                else
                {
                        _ErrorFlag = _Datalet.ErrorFlag;
                        _ErrorMsg = _Datalet.ErrorMsg;
                }
            }

        }

        /// <summary>
        /// Synchronous form of the single-file worker path. It returns true when no error is
        /// recorded. If the parser is null, it returns the flag left from before; for example,
        /// after a failed constructor the flag is true, so it returns false.
        /// </summary>
        public Boolean ParseStdf(String StdfFile)
       {
            if (_Datalet != null)
            {
                _Datalet.Reset();
                _StdDataSet = new DataSet();
                _StdLotInfo = new Hashtable();
                _StdWaferInfo = new Hashtable();
                _ErrorFlag = false;
                _ErrorMsg = "";
                if (!_Datalet.OpenFiles(new string[] { StdfFile }, false, true, false)) _Datalet.ExtractAll();
                if (_Datalet.ErrorFlag == false)
                {
                    if (_Datalet.LotInfoTable.Rows.Count > 0)
                    {
                        this._blDtStdLot(_Datalet.LotInfoTable, _Datalet.SiteInfoTable, _Datalet.WaferInfoTable, _Datalet.WaferConfigTable);
                        this._BlDtStdfRslt(_Datalet.TestInfoTables.Tables[0], _Datalet.ResultDataTables.Tables[0], _Datalet.BinInfoTable, _Datalet.TestCountTable,_Datalet.PartCountTable);
                    }
                }
                else
                {
                    _ErrorFlag = _Datalet.ErrorFlag;
                    _ErrorMsg = _Datalet.ErrorMsg;
                }


            }
            return _ErrorFlag == false;
        }

        /// <summary>
        /// Synchronous form of the multi-file worker path, with the same reset, extraction and
        /// table-building steps as ParseStdf.
        /// </summary>
        public Boolean ParseStdfArray(String[] StdfFileArray)
        {
            if (_Datalet != null)
            { 
                _Datalet.Reset();
                _StdDataSet = new DataSet();
                _StdLotInfo = new Hashtable();
                _StdWaferInfo = new Hashtable();
                _ErrorFlag = false;
                _ErrorMsg = "";
                // As in the other paths, ExtractAll runs only when OpenFiles returns false.
                if (!_Datalet.OpenFiles(StdfFileArray, false, true, false)) _Datalet.ExtractAll();
                if (_Datalet.ErrorFlag == false)
                {
                    if (_Datalet.LotInfoTable.Rows.Count > 0)
                    {
                        this._blDtStdLot(_Datalet.LotInfoTable, _Datalet.SiteInfoTable, _Datalet.WaferInfoTable, _Datalet.WaferConfigTable);
                        this._BlDtStdfRslt(_Datalet.TestInfoTables.Tables[0], _Datalet.ResultDataTables.Tables[0], _Datalet.BinInfoTable, _Datalet.TestCountTable,_Datalet.PartCountTable);
                    }
                }
                else
                {
                    _ErrorFlag = _Datalet.ErrorFlag;
                    _ErrorMsg = _Datalet.ErrorMsg;
                }


            }
            return _ErrorFlag == false;
        }

		#endregion //public methods

	}
}
