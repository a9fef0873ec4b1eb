/*
 * Builds a Datalet control with its default settings, runs the registration checks that decide
 * whether it may work, and supplies helpers that locate, copy, encrypt and decrypt the
 * registration files. The constructor sets its fields first. It then calls ValidateLicenseKey and,
 * only if that left hasError false, VerifyRegistrationFile against the startup folder.
 * Registration outcomes travel through the shared fields hasError, errorMessage and errorCodeValue
 * rather than return values, so callers read those fields after construction. The byte readers
 * near the end move a shared index passed by reference.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using System.IO;
using System.Data.OleDb;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Security.Cryptography;
using System.Drawing.Printing;
using System.Net.NetworkInformation;
using System.Text;

namespace Ixranix
{
    public partial class Datalet : Control
    {
        /// <summary>
        /// The StartUp argument is not read in this body. Every field comes from looked-up strings
        /// or literal defaults. The registration checks run last, after all other state exists, so
        /// they can rely on it.
        /// </summary>
        public Datalet(String StartUp)
        {
            this.cache = new SystemInfoCollector();
            this.GroupColumn = StringTable.StringTable.Lookup(658);
            this.SubGroupColumn = StringTable.StringTable.Lookup(790);
            this.CmpPTR = true;
            this.IncludeMpr = true;
            this.IncludeFtr = false;
            this.CmpCalculateCPKWithPass = false;
            this.CmpExcludeOutlier = false;
            this.CmpNewLimits = false;
            this.CmpNewLimitsRule = StringTable.StringTable.Lookup(13792);
            this.TestGroupColumn = StringTable.StringTable.Lookup(790);
            this.BinGroupColumn = StringTable.StringTable.Lookup(790);
            this.GroupSeparator2 = StringTable.StringTable.Lookup(790);
            this.RunChartSeparator = StringTable.StringTable.Lookup(790);
            this.GroupSeparator = StringTable.StringTable.Lookup(790);
            this.GroupColumn2 = StringTable.StringTable.Lookup(790);
            this.SecondGroupColumn = StringTable.StringTable.Lookup(658);
            this.RowSeparator = StringTable.StringTable.Lookup(790);
            this.YieldSeparator = StringTable.StringTable.Lookup(806);
            this.WMSprtr = StringTable.StringTable.Lookup(790);
            // The array is declared with a fixed length of 12, so the initializer must keep
            // exactly twelve entries or the code will not compile.
            this.SymbolTable = new String[12] {
                StringTable.StringTable.Lookup(13808),
                StringTable.StringTable.Lookup(13822),
                StringTable.StringTable.Lookup(13834),
                StringTable.StringTable.Lookup(13844),
                StringTable.StringTable.Lookup(13860),
                StringTable.StringTable.Lookup(13876),
                StringTable.StringTable.Lookup(13900),
                StringTable.StringTable.Lookup(13920),
                StringTable.StringTable.Lookup(13942),
                StringTable.StringTable.Lookup(13958),
                StringTable.StringTable.Lookup(13970),
                StringTable.StringTable.Lookup(13982),
            };
            // The length comes from the initializer, which has 36 entries, so valid indices run
            // from 0 to 35.
            this.CodeNames = new String[] {
                StringTable.StringTable.Lookup(9506),
                StringTable.StringTable.Lookup(13994),
                StringTable.StringTable.Lookup(14000),
                StringTable.StringTable.Lookup(14006),
                StringTable.StringTable.Lookup(14012),
                StringTable.StringTable.Lookup(14018),
                StringTable.StringTable.Lookup(14024),
                StringTable.StringTable.Lookup(14030),
                StringTable.StringTable.Lookup(14036),
                StringTable.StringTable.Lookup(14042),
                StringTable.StringTable.Lookup(2220),
                StringTable.StringTable.Lookup(14048),
                StringTable.StringTable.Lookup(14054),
                StringTable.StringTable.Lookup(14060),
                StringTable.StringTable.Lookup(14066),
                StringTable.StringTable.Lookup(14072),
                StringTable.StringTable.Lookup(14078),
                StringTable.StringTable.Lookup(14084),
                StringTable.StringTable.Lookup(14090),
                StringTable.StringTable.Lookup(14096),
                StringTable.StringTable.Lookup(14102),
                StringTable.StringTable.Lookup(14108),
                StringTable.StringTable.Lookup(14114),
                StringTable.StringTable.Lookup(14120),
                StringTable.StringTable.Lookup(14126),
                StringTable.StringTable.Lookup(14132),
                StringTable.StringTable.Lookup(14138),
                StringTable.StringTable.Lookup(14144),
                StringTable.StringTable.Lookup(14150),
                StringTable.StringTable.Lookup(836),
                StringTable.StringTable.Lookup(14156),
                StringTable.StringTable.Lookup(14162),
                StringTable.StringTable.Lookup(14168),
                StringTable.StringTable.Lookup(14174),
                StringTable.StringTable.Lookup(14180),
                StringTable.StringTable.Lookup(14186),
            };
            this.RetryLimit = 10;
            this.LabelByNumber = new Dictionary<UInt16, String>();

            this.PMSprtr = StringTable.StringTable.Lookup(790);
            // Seven section names; the headers array built just below also has seven entries.
            this.ReportSections = new String[7] {
                StringTable.StringTable.Lookup(14192),
                StringTable.StringTable.Lookup(14212),
                StringTable.StringTable.Lookup(14224),
                StringTable.StringTable.Lookup(14246),
                StringTable.StringTable.Lookup(14268),
                StringTable.StringTable.Lookup(14284),
                StringTable.StringTable.Lookup(14300),
            };
            this.PPFMSprtr = StringTable.StringTable.Lookup(790);
            this.ReportHeaders = new String[7] {
                StringTable.StringTable.Lookup(14310),
                StringTable.StringTable.Lookup(14328),
                StringTable.StringTable.Lookup(14346),
                StringTable.StringTable.Lookup(14364),
                StringTable.StringTable.Lookup(14382),
                StringTable.StringTable.Lookup(14400),
                StringTable.StringTable.Lookup(14418)
            };
            this.BinSeparator = StringTable.StringTable.Lookup(790);
            this.ChartSeparator = StringTable.StringTable.Lookup(790);

            // Fail Rate
            this.TestFailCountDict = new Dictionary<Int32, Int32>();

            // Every load-state flag starts false, so nothing counts as loaded at construction.
            this.IsLoaded = false;
            this.BinInfoLoaded = false;
            this.PartInfoLoaded = false;
            this.SiteInfoLoaded = false;
            this.WaferConfigLoaded = false;
            this.PartCountLoaded = false;
            this.TestCountLoaded = false;
            this.TestTablesLoaded = false;
            this.HistoTestsLoaded = false;
            this.WaferInfoLoaded = false;
            this.ResultDataLoaded = false;
            this.TestInfoTablesLoaded = false;

            // Nested maps keyed by a string, then two UInt16 keys, ending in a list of UInt32
            // values. The next map takes a string and then a UInt32 to one pair of UInt16 values.
            this.PgmBinTestMatrix = new Dictionary<string, Dictionary<UInt16, Dictionary<UInt16, List<UInt32>>>>();
            this.PgmTestBinMatrix = new Dictionary<string, Dictionary<UInt32, KeyValuePair<UInt16, UInt16>>>();
            BinSiteMap = new Dictionary<Byte, UInt32?>();
            ColumnOffset = 17;

            this.reverseByteOrder = true;
            this.BytesConsumed = 0;
            this.FirstRecordPosition = 0;
            this.LastPosition = 0;
            this.LastRecordPosition = 0;
            // The sequence counter starts at 1, while every stream position above starts at 0.
            this.SequenceNumber = 1;
            this.IsWriting = false;
            this.DataFilePath = "";
            this.WaferId = "";
            this.LineNumber = 0;
            this.lotId = "";
            this.IsFirstLot = true;
            this.SetupName = "";
            this.BaseTestId = 0;
            this.ErrorMessages = new List<String>();
            this.ErrorCount = 0;
            this.JobName = "";
            this.OperatorName = "";
            this.productName = "";
            this.PartLabel = "";
            this.CurrentFileKey = "";
            this.HasWaferMap = false;
            this.HasExistingTests = false;
            this.waferIndex = 0;
            this.HeadIndex = 0;
            this.ChipLabel = "";
            this.TotalTestTime = 0;
            this.MaxTestTime = 0;
            this.IsFilterEnabled = true;
            // Eight row slots, each null until something assigns a DataRow.
            this.ResultRowBuffer = new System.Data.DataRow[8];
            this.RecordsByEntry = new Dictionary<Byte, ArrayList>();
            this.TestCountByName = new Dictionary<String, UInt32>();
            this.NameByCode = new Hashtable();
            this.PatternMap = new Hashtable();
            this.ChipInfoTable = null;
            this.ExponentByIndex = new Hashtable();
            this.IsParsing = false;
            this.PartBinMap = new Dictionary<String, List<UInt16>>();
            this.BinPartMap = new Dictionary<String, List<UInt16>>();
            this.TestSetMap = new Dictionary<String, HashSet<String>>();
            // The 36 characters are 0-9 followed by A-Z, so index i gives the digit for value i in
            // any base up to 36; for example, index 15 is 'F'.
            this.HexDigits = new char[] { '0','1','2','3','4','5','6','7','8','9',
                                         'A','B','C','D','E','F','G','H','I','J',
                                         'K','L','M','N','O','P','Q','R','S','T',
                                         'U','V','W','X','Y','Z'};
            IsWaferMapValid = false;
            ChipIdPrefix = "";
            OutputStatus = default(StatusCode);
            ReportFolder = StringTable.StringTable.Lookup(14436);
            LogFolder = StringTable.StringTable.Lookup(14458);
            SourceFile = "";
            TargetFile = "";
            FileFilter = "";
            ExtensionName = "";
            SiteName = "";
            ToolName = "";
            NullMarker = StringTable.StringTable.Lookup(10794);
            ValueDelimiter = StringTable.StringTable.Lookup(10794);
            LineDelimiter = StringTable.StringTable.Lookup(10794);
            QuoteText = StringTable.StringTable.Lookup(14470);
            CommentPrefix = StringTable.StringTable.Lookup(14470);
            errorMessage = "";
            hasError = false;
            hasWarning = false;
            errorCodeValue = 0;
            StatusText = "";
            IsEnabled = true;
            ShowProgress = false;
            ProgressPercent = 0;
            CurrentFileBaseName = "";
            IsAborted = false;
            IsPaused = false;
            UserName = "";
            LotListContainRetestData = false;
            AllRetestAll = true;
            LotsRetestBinDict = new Dictionary<Int32, String>();
            GroupField = StringTable.StringTable.Lookup(790);
            CurrentSiteNumber = 0;
            Flag_PTR = true;
            Flag_MPR = true;
            Flag_FTR = true;
            Flag_TrimTName = true;
            TK_Type = TestKeyType.TEST_NUM;
            ChipID_DTR_Filter = "";
            ChipIdType = StringTable.StringTable.Lookup(14482);
            // Starts at -1, one below the first valid index 0.
            CurrentIndex = -1;
            AddedKeys = new List<byte>();
            EntryCounts = new Dictionary<byte, int>();
            CurrentScale = 0;
            // These start as DBNull.Value rather than null. DBNull.Value is the ADO.NET marker a
            // DataRow uses for a missing value.
            DefaultLotValue = DBNull.Value;
            DefaultWaferValue = DBNull.Value;
            DefaultSiteValue = DBNull.Value;
            DefaultPartValue = DBNull.Value;
            Unit = "";
            ParamMap = new Hashtable();
            ItemCodes = new Dictionary<String, List<UInt16>>();
            ItemNames = new Dictionary<String, List<String>>();
            RowIndexByKey = new Hashtable();
            BinLimitMap = new Hashtable();
            TestCountTable_ForRepair = new DataTable();
            ReportModeValue = default(ReportMode);
            // The error state is reset again just before the license checks, so no earlier
            // assignment can leave a stale error behind.
            errorMessage = "";
            hasError = false;
            KeyDir = Application.StartupPath;
            // Only hasError decides whether the file check runs. If ValidateLicenseKey sets it,
            // VerifyRegistrationFile is skipped.
            ValidateLicenseKey(ErrorMsg);
            if (!hasError)
            {
                VerifyRegistrationFile(KeyDir);
            }
        }

        #region Integration

        /// <summary>
        /// Compares the bytes RegInfo.FetchR returns with the bytes ReadKeyBytes reads from folder
        /// c. errorCodeValue restarts at 611 on each call. If the arrays are equal, the method adds
        /// 102, sets hasError and message 17, then adds 46 at the end, leaving 611 + 102 + 46 =
        /// 759. Otherwise the value stays 611, RegInfo is initialized with a fresh activation code
        /// and the file bytes, and several files are copied into place.
        /// </summary>
        void VerifyRegistrationFile(String c)
        {
            Boolean flag = false;
            errorCodeValue = 611;
            RegInfo Ri = new RegInfo();
            byte[] baSrcKey = Ri.FetchR();
            byte[] baChkKey = ReadKeyBytes(c);


            // LINQ SequenceEqual compares the lengths and then each byte in order, so arrays of
            // different length never count as equal.
            if (baSrcKey.SequenceEqual(baChkKey))
            {
                errorCodeValue += 102;
                hasError = true;
                errorMessage = GetMessage(17);
                flag = true;
            }
            else
            {
                // Each step from here to the end of the else block runs only when the two byte
                // arrays differ.
                Ri.InitR(CreateActivationCode(), baChkKey);
                // filepath and filename live under the common application data folder. srcfile,
                // appPath2 and DestFileName live beside the executable.
                string filepath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + StringTable.StringTable.Lookup(32792);
                string filename = filepath + StringTable.StringTable.Lookup(32824);
                String srcfile = System.Windows.Forms.Application.StartupPath + StringTable.StringTable.Lookup(25658);
                String DestFileName2 = filename + StringTable.StringTable.Lookup(12276);
                String appPath2 = Application.StartupPath + StringTable.StringTable.Lookup(32842);
                String DestFileName1 = filepath + StringTable.StringTable.Lookup(32862);
                String DestFileName = System.Windows.Forms.Application.StartupPath + StringTable.StringTable.Lookup(32888);
                // Only srcfile is checked. Once it exists, appPath2 must exist too, or the second
                // File.Copy throws and the third copy never happens.
                if (File.Exists(srcfile))
                {
                    // The overwrite argument true replaces any file already at each destination.
                    File.Copy(srcfile, DestFileName2, true);
                    File.Copy(appPath2, DestFileName, true);
                    File.Copy(appPath2, DestFileName1, true);
                }

                string addr = System.Windows.Forms.Application.StartupPath + StringTable.StringTable.Lookup(25638);
                String commonPath = GetCommonDataPath();
                // The common data copy is made once. Because an existing file at commonPath fails
                // the check, that file is never replaced, even though overwrite is true.
                if (!File.Exists(commonPath) && File.Exists(addr))
                {
                    File.Copy(addr, commonPath, true);
                }
            }

            // flag is set only in the matching branch, so 46 is added only after the 102.
            if (flag)
            {
                errorCodeValue += 46;
            }
        }

        /// <summary>
        /// Creates a new RegInfo on every call and returns whatever FetchR yields, with no caching.
        /// </summary>
        Byte[] ReadStoredRegistration()
        {
            Byte[] bySrcKey;
            RegInfo Ri = new RegInfo();
            bySrcKey = Ri.FetchR();
            return bySrcKey;
        }

        /// <summary>
        /// Returns true only when a non-empty stored registration equals the bytes read from path.
        /// An empty stored array returns false without reading the file at all. The length test
        /// short-circuits mismatched sizes: a 16-byte stored key against a 20-byte file gives false
        /// before any byte is compared.
        /// </summary>
        public Boolean MatchesRegistrationFile(String path)
        {
            Boolean flag = false;
            Byte[] storedKey = ReadStoredRegistration();
            if (storedKey.Length != 0)
            {
                Byte[] checkKey = ReadKeyBytes(path);

                if (storedKey.Length == checkKey.Length)
                {
                    if (storedKey.SequenceEqual(checkKey))
                    {
                        flag = true;
                    }
                }
            }
            return flag;
        }

        /// <summary>
        /// Removes every occurrence of one looked-up string from the activation code, then compares
        /// the rest with the serial from FetchS. The == operator on strings is ordinal and
        /// case-sensitive, so a difference in letter case counts as a mismatch.
        /// </summary>
        Boolean IsSerialMatched()
        {
            String activationCode = GetActivationCode();
            RegInfo Ri = new RegInfo();
            String scKgOrg = Ri.FetchS();
            if (activationCode.Replace(StringTable.StringTable.Lookup(6), "") == scKgOrg)
                return true;
            return false;
        }

        /// <summary>
        /// Makes sure a folder tree exists under the common application data folder and seeds it
        /// with up to four files from the current directory. It then reads or creates the stored
        /// value. An existing key file has its trimmed text decrypted. A missing file gets fresh
        /// NewGuidText output, encrypted and written, so later calls read the same value back.
        /// </summary>
        String LoadOrCreateActivationCode()
        {
            String serverdate = "";
            string filepath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + StringTable.StringTable.Lookup(32916);
            // Environment.CurrentDirectory is the process working directory, which can differ from
            // the executable folder when the program is started from elsewhere.
            String appPath = Environment.CurrentDirectory + StringTable.StringTable.Lookup(3608);

            if (!Directory.Exists(filepath))
            {
                Directory.CreateDirectory(filepath);
            }
            string xpath = filepath + StringTable.StringTable.Lookup(32938);
            if (!Directory.Exists(xpath))
            {
                Directory.CreateDirectory(xpath);
            }
            string xfilename = xpath + StringTable.StringTable.Lookup(32824);
            // xfilename is created as a directory, and the copied files and the key file below are
            // placed inside it.
            if (!Directory.Exists(xfilename))
            {
                Directory.CreateDirectory(xfilename);
            }
            String srcfile = appPath + StringTable.StringTable.Lookup(32952);
            String destfile = xpath + StringTable.StringTable.Lookup(32994);
            // Each copy runs only when the destination is missing and the source is present.
            // Existing copies are never overwritten, and a missing source is skipped without
            // error.
            if (!File.Exists(destfile) && File.Exists(srcfile))
            {
                File.Copy(srcfile, destfile, true);
            }
            String srcfile1 = appPath + StringTable.StringTable.Lookup(33020);
            String destfile1 = xfilename + StringTable.StringTable.Lookup(33020);
            if (!File.Exists(destfile1) && File.Exists(srcfile1))
            {
                File.Copy(srcfile1, destfile1, true);
            }
            String srcfile2 = appPath + StringTable.StringTable.Lookup(33038);
            String destfile2 = xfilename + StringTable.StringTable.Lookup(33038);
            if (!File.Exists(destfile2) && File.Exists(srcfile2))
            {
                File.Copy(srcfile2, destfile2, true);
            }
            String srcfile3 = appPath + StringTable.StringTable.Lookup(33056);
            String destfile3 = xfilename + StringTable.StringTable.Lookup(33056);
            if (!File.Exists(destfile3) && File.Exists(srcfile3))
            {
                File.Copy(srcfile3, destfile3, true);
            }
            String kpath = xfilename + StringTable.StringTable.Lookup(33074);
            if (File.Exists(kpath))
            {
                String readFromKey = File.ReadAllText(kpath).Trim();
                try
                {
                    // Only the decryption is guarded. A failure reading the file itself propagates
                    // to the caller.
                    serverdate = DecryptText(readFromKey);
                }
                catch (Exception)
                {
                    // After a decryption failure the returned value is new but is not written
                    // back. The unreadable file stays, so each later call fails the same way and
                    // returns a different value.
                    serverdate = NewGuidText();
                    hasError = true;
                    errorMessage = GetMessage(19);
                }
            }
            else
            {
                // This is the only branch that writes the key file.
                serverdate = NewGuidText();
                String destpath = EncryptText(serverdate);
                File.WriteAllText(kpath, destpath);
            }

            return serverdate;
        }

        /// <summary>
        /// Uses the same looked-up suffix as DestFileName in VerifyRegistrationFile, so both name
        /// the same file beside the executable.
        /// </summary>
        String GetLocalCopyPath()
        {
            String filename = System.Windows.Forms.Application.StartupPath + StringTable.StringTable.Lookup(32888);
            return filename;
        }

        /// <summary>
        /// Overwrites any existing local copy. A missing source is ignored.
        /// </summary>
        void CopyToLocalPath(String ad)
        {
            if (File.Exists(ad))
            {
                File.Copy(ad, GetLocalCopyPath(), true);
            }
        }

        /// <summary>
        /// VerifyRegistrationFile uses this path as the destination of its one-time common data
        /// copy.
        /// </summary>
        String GetCommonDataPath()
        {
            string filename = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            filename += StringTable.StringTable.Lookup(33098);
            return filename;
        }

        /// <summary>
        /// BuildEncodedIdentity reads this file in full.
        /// </summary>
        String GetCommonDataFilePath()
        {
            string filename = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            filename += StringTable.StringTable.Lookup(33158);
            return filename;
        }

        /// <summary>
        /// With va true the base is the startup folder; with va false it is a folder under common
        /// application data. The same final suffix is appended either way.
        /// </summary>
        String BuildPrimaryFilePath(Boolean va)
        {
            String filename = System.Windows.Forms.Application.StartupPath + StringTable.StringTable.Lookup(3608);
            if (!va) filename = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + StringTable.StringTable.Lookup(33226);
            filename += StringTable.StringTable.Lookup(12276);
            return filename;
        }

        /// <summary>
        /// With va false this yields exactly DestFileName1 from VerifyRegistrationFile: the same
        /// common folder, the same subfolder suffix and the same file suffix. With va true it
        /// yields a path beside the executable.
        /// </summary>
        String BuildSecondaryFilePath(Boolean va)
        {
            String filename = Application.StartupPath + StringTable.StringTable.Lookup(3608);
            if (!va) filename = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + StringTable.StringTable.Lookup(32792);
            filename += StringTable.StringTable.Lookup(32862);
            return filename;
        }

        /// <summary>
        /// Encrypts the activation code, reads the whole common data file, and then calls
        /// DeleteLegacyFiles. File.ReadAllText throws if that file is missing. Only when no
        /// deletion failed does the result become the encryption of the encrypted code, a looked-up
        /// separator and the file text; otherwise it is an empty string. The deletions happen on
        /// every call, before the result is chosen.
        /// </summary>
        String BuildEncodedIdentity()
        {
            String src = EncryptText(GetActivationCode());
            string path = GetCommonDataFilePath();

            String text = File.ReadAllText(path);

            if (!DeleteLegacyFiles())
            {
                return EncryptText(src + StringTable.StringTable.Lookup(16296) + text);
            }
            else
                return "";
        }

        /// <summary>
        /// Tries to delete three files and returns true if any delete threw. A file that is already
        /// absent counts as success. It then copies a startup-folder file to
        /// BuildPrimaryFilePath(true) and ignores any copy failure, so the return value reflects
        /// the deletions alone.
        /// </summary>
        Boolean DeleteLegacyFiles()
        {
            Boolean bo = false;
            String path;
            path = BuildPrimaryFilePath(false);
            if (File.Exists(path))
            {
                try
                {
                    File.Delete(path);
                }
                catch (Exception) { bo = true; }
            }
            path = BuildSecondaryFilePath(false);
            if (File.Exists(path))
            {
                try
                {
                    File.Delete(path);
                }
                catch (Exception) { bo = true; }
            }
            path = BuildSecondaryFilePath(true);
            if (File.Exists(path))
            {
                try
                {
                    File.Delete(path);
                }
                catch (Exception) { bo = true; }
            }
            String srcfile = Application.StartupPath + StringTable.StringTable.Lookup(32842);
            if (File.Exists(srcfile))
            {
                try
                {
                    File.Copy(srcfile, BuildPrimaryFilePath(true), true);
                }
                catch (Exception) { }
            }
            return bo;
        }

        /// <summary>
        /// Uses only the first interface the system lists. BitConverter.ToString writes hex pairs
        /// joined by hyphens; bytes 0x00, 0x1A, 0x2B become "00-1A-2B". An interface with no
        /// hardware address gives an empty array and therefore an empty string.
        /// </summary>
        String GetMacAddress()
        {
            NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();
            return BitConverter.ToString(nics[0].GetPhysicalAddress().GetAddressBytes());
        }

        /// <summary>
        /// Joins four labelled fields, each followed by the same looked-up terminator. The result
        /// is empty when either the address text or the encoded identity is empty. That covers a
        /// first interface without a hardware address and a failed deletion inside
        /// BuildEncodedIdentity. BuildEncodedIdentity and its deletions run before the check,
        /// whatever the address turns out to be.
        /// </summary>
        String BuildSystemInfo()
        {
            String psName = Environment.MachineName;
            String psUser = Environment.UserName;
            String mac = GetMacAddress();
            String domain = BuildEncodedIdentity();
            if (mac != "" && domain != "")
            {
                String gnt = StringTable.StringTable.Lookup(33272) + psName + StringTable.StringTable.Lookup(20036);
                gnt += StringTable.StringTable.Lookup(33294) + psUser + StringTable.StringTable.Lookup(20036);
                gnt += StringTable.StringTable.Lookup(33308) + mac + StringTable.StringTable.Lookup(20036);
                gnt += StringTable.StringTable.Lookup(33320) + domain + StringTable.StringTable.Lookup(20036);
                return gnt;
            }
            return "";
        }

        /// <summary>
        /// Returns BuildSystemInfo unchanged, so an empty string signals that either the address or
        /// the encoded identity was unavailable. File-read exceptions from that path still reach
        /// the caller.
        /// </summary>
        public String DeInstall()
        {
            String result = BuildSystemInfo();
            return result;
        }

        #region Methods For Decrypt

        /// <summary>
        /// Advances iIndex by iLen only when that many bytes remain. With length 10 and index 8,
        /// iLen 2 gives 10 &gt;= 10, moves the index to 10 and returns true. iLen 3 returns false
        /// and leaves the index at 8.
        /// </summary>
        Boolean SkipBytes(Byte[] bySrcData, ref Int32 iIndex, Int32 iLen)
        {
            if (bySrcData.Length < iIndex + iLen)
                return false;
            else
            {
                iIndex += iLen;
                return true;
            }
        }

        /// <summary>
        /// At the end of the data this returns a space without advancing, so a real 0x20 byte and
        /// exhausted input look alike. Each byte widens to the char with the same code, 0 to 255.
        /// </summary>
        Char ReadChar(Byte[] bySrcData, ref Int32 iIndex)
        {
            if (bySrcData.Length < iIndex + 1)
            {
                return ' ';
            }

            Char chData = (char)bySrcData[iIndex++];

            return chData;
        }

        /// <summary>
        /// Reads four bytes most-significant first by filling the buffer in reverse before
        /// BitConverter. On a little-endian host, bytes 00 00 01 02 give 0x0102 = 258. With fewer
        /// than four bytes left it returns 0 and leaves the index unchanged, which looks the same
        /// as a stored zero.
        /// </summary>
        int ReadInt32(Byte[] bySrcData, ref Int32 iIndex)
        {
            if (bySrcData.Length < iIndex + 4)
            {
                return 0;
            }

            Byte[] byData = new byte[4];

            byData[3] = bySrcData[iIndex++];
            byData[2] = bySrcData[iIndex++];
            byData[1] = bySrcData[iIndex++];
            byData[0] = bySrcData[iIndex++];

            return BitConverter.ToInt32(byData, 0);
        }

        /// <summary>
        /// Reads the whole file, treats its bytes as ASCII Base64 text, decodes them and runs one
        /// TransformFinalBlock through the transform from CreateCipher(true). A decode or cipher
        /// exception yields an empty array and message 2. Exceptions from opening the file are
        /// outside the try and reach the caller.
        /// </summary>
        Byte[] DecryptFileContents(String sFileName)
        {
            FileStream FS = new FileStream(sFileName, FileMode.Open, FileAccess.Read);
            Byte[] encdata = new Byte[FS.Length];
            FS.Read(encdata, 0, (Int32)FS.Length);

            // The stream is closed before decoding, so the file is not held open while decryption
            // runs.
            FS.Close();
            FS.Dispose();
            try
            {
                Byte[] enData = Convert.FromBase64String(Encoding.ASCII.GetString(encdata));

                ICryptoTransform TDES = CreateCipher(true);

                Byte[] data = TDES.TransformFinalBlock(enData, 0, enData.Length);

                return data;
            }
            catch (Exception)
            {
                errorMessage = GetMessage(2);
                return new Byte[0];
            }
        }

        /// <summary>
        /// Removes two layers. DecryptText comes first; then the first five characters are dropped,
        /// and the rest is Base64-decoded and run through CreateCipher(true). Any failure,
        /// including a first-layer result shorter than five characters, yields an empty array and
        /// message 3.
        /// </summary>
        Byte[] DecryptEncodedString(String encdata)
        {
            try
            {
                encdata = DecryptText(encdata);
                // Substring(5, Length - 5) keeps everything from index 5 to the end. For a
                // 12-character string, that is the last seven characters.
                encdata = encdata.Substring(5, encdata.Length - 5);

                Byte[] enData = Convert.FromBase64String(encdata);

                ICryptoTransform TDES = CreateCipher(true);

                Byte[] data = TDES.TransformFinalBlock(enData, 0, enData.Length);

                return data;
            }
            catch (Exception)
            {
                errorMessage = GetMessage(3);
                return new Byte[0];
            }
        }
        #endregion
        #endregion
    }
}
