/*
 * Sets up licensing state and files for Datalet, and provides helpers for extracting STDF data.
 * PrepareDataFolders builds a folder tree under common application data, seeds it from files
 * beside the working directory, and reads or creates an encoded identifier file. CheckLicense
 * picks the key-file path (ReadKeyFile) or CheckLicenseWithoutKey by license mode. Both paths
 * write shared state: the valid flag kOTLD8SoG3, the error flag gYhRcgqAfw, the message gdERRlAsMI
 * and the bits of GXbR7jMnvW. GetTestTable and ExtractFiles run a license check first and do their
 * work only when that state allows it. DeInstall removes license files and returns a text report
 * with machine, user, adapter address and a removal code.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.IO;
using System.IO.Compression;
using System.Management;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
namespace Dalderen
{
    public partial class Datalet
    {
        /// <summary>
        /// Creates three nested folders under common application data, each only if absent. The
        /// order common, data, sub matters because each path extends the one before it. Returns the
        /// identifier: decoded from the id file when that file exists, otherwise newly produced by
        /// CKpwU2b74g and written back encoded.
        /// </summary>
        private string PrepareDataFolders()
        {
            string commonDir;
            string localDir;
            string dataDir;
            string subDir;
            string localFile1;
            string dataFile1;
            string localFile2;
            string subFile2;
            string localFile3;
            string subFile3;
            string idFile;
            string idText;
            string encoded;
            string id = "";
            commonDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(12216);
            // Working directory plus the same suffix that the output-folder setters append when a
            // path lacks it, so the file names below can be concatenated directly.
            localDir = Environment.CurrentDirectory + EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(0);
            if (!Directory.Exists(commonDir))
            {
                Directory.CreateDirectory(commonDir);
            }
            dataDir = commonDir + EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(12238);
            if (!Directory.Exists(dataDir))
            {
                Directory.CreateDirectory(dataDir);
            }
            subDir = dataDir + EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(12098);
            if (!Directory.Exists(subDir))
            {
                Directory.CreateDirectory(subDir);
            }
            localFile1 = localDir + EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(12252);
            dataFile1 = dataDir + EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(12294);
            // Copies only when the target is missing and the local source exists, so an existing
            // copy is never replaced even though the overwrite argument is true.
            if (!File.Exists(dataFile1) && File.Exists(localFile1))
            {
                File.Copy(localFile1, dataFile1, true);
            }
            localFile2 = localDir + EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(12320);
            // The second and third files keep the same name in both places, because the same
            // suffix is appended to the local folder and the sub folder.
            subFile2 = subDir + EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(12320);
            if (!File.Exists(subFile2) && File.Exists(localFile2))
            {
                File.Copy(localFile2, subFile2, true);
            }
            localFile3 = localDir + EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(12338);
            subFile3 = subDir + EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(12338);
            if (!File.Exists(subFile3) && File.Exists(localFile3))
            {
                File.Copy(localFile3, subFile3, true);
            }
            idFile = subDir + EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(12356);
            // An existing id file is decoded. If decoding throws, a fresh id is returned for this
            // run, but the file on disk is left as it is and the error flag and message 19 are
            // set.
            if (File.Exists(idFile))
            {
                idText = File.ReadAllText(idFile).Trim();
                try
                {
                    id = rKDbw4Rs0C(idText);
                }
                catch (Exception)
                {
                    id = CKpwU2b74g();
                    this.gYhRcgqAfw = true;
                    this.gdERRlAsMI = WebbLgYQDs(19);
                }
            }
            else
            {
                // First run: the new id is stored encoded so that later calls take the read
                // branch.
                id = CKpwU2b74g();
                encoded = rY8bbc9iFs(id);
                File.WriteAllText(idFile, encoded);
            }
            return id;
        }
        /// <summary>
        /// A fixed file name in the working directory, used as the copy target by CopyToStampFile.
        /// </summary>
        string GetStampFilePath()
        {
            string path;
            path = Environment.CurrentDirectory + EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(12188);
            return path;
        }
        /// <summary>
        /// Overwrites the stamp file with source. Does nothing if source is missing.
        /// </summary>
        void CopyToStampFile(string source)
        {
            if (File.Exists(source))
            {
                File.Copy(source, GetStampFilePath(), true);
            }
        }
        string GetMachineDataPath()
        {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            path += EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(12380);
            return path;
        }
        /// <summary>
        /// BuildRemovalCode reads this file and fails if it does not exist.
        /// </summary>
        string GetInstallDataPath()
        {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            path += EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(12440);
            return path;
        }
        /// <summary>
        /// local=true gives a path in the working directory, false gives one under common
        /// application data. The same file-name suffix is appended in both cases, so the two paths
        /// differ only by folder.
        /// </summary>
        string GetKeyFilePath(bool local)
        {
            string path;
            path = Environment.CurrentDirectory + EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(0);
            if (!local) path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(12508);
            path += EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(12116);
            return path;
        }
        /// <summary>
        /// Same scheme as GetKeyFilePath, with its own folder and file-name suffixes.
        /// </summary>
        string GetLicenseFilePath(bool local)
        {
            string path;
            path = Environment.CurrentDirectory + EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(0);
            if (!local) path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(12066);

            path += EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(12162);
            return path; 
        }
        /// <summary>
        /// The install data is read before RemoveLicenseFiles runs, so a missing install file
        /// throws before anything is deleted. The result encodes the already encoded id, a
        /// separator and the file text, so the id is encoded twice.
        /// </summary>
        string BuildRemovalCode()
        {
            string encodedId = rY8bbc9iFs(Gmrc());
            string dataPath = GetInstallDataPath();
            string data = File.ReadAllText(dataPath);
            RemoveLicenseFiles();
            return rY8bbc9iFs(encodedId + EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(4694) + data);
        }
        /// <summary>
        /// Deletes the machine-wide key file and both license files; File.Delete ignores a missing
        /// file. The local key file is then overwritten with a file from the working directory, and
        /// File.Copy throws if that source is absent.
        /// </summary>
        void RemoveLicenseFiles()
        {
            File.Delete(GetKeyFilePath(false));
            File.Delete(GetLicenseFilePath(false));
            File.Delete(GetLicenseFilePath(true));
            string source = Environment.CurrentDirectory + EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(12142);
            File.Copy(source, GetKeyFilePath(true), true);
        }
        /// <summary>
        /// Takes the first interface in the order the system returns them. The bytes are written as
        /// dash-separated hex pairs by BitConverter.ToString.
        /// </summary>
        string GetMacAddress()
        {
            NetworkInterface[] interfaces;
            interfaces = NetworkInterface.GetAllNetworkInterfaces();
            return BitConverter.ToString(interfaces[0].GetPhysicalAddress().GetAddressBytes());
        }
        /// <summary>
        /// Building the report has side effects: BuildRemovalCode deletes license files. Each of
        /// the four labelled values ends with the same terminator string.
        /// </summary>
        string BuildDeinstallReport()
        {
            string machine = Environment.MachineName;
            string user = Environment.UserName;
            string mac = GetMacAddress();
            string code = BuildRemovalCode();
            string report = EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(12554) + machine + EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(4892);
            report = report + EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(12576) + user + EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(4892);
            report = report + EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(12590) + mac + EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(4892);
            report = report + EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(12602) + code + EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(4892);
            return report;
        }
        /// <summary>
        /// Public entry point. Calling it removes the license files as well as returning the
        /// report.
        /// </summary>
        public string DeInstall()
        {
            return BuildDeinstallReport();
        }
        /// <summary>
        /// Advances only when the whole span fits, otherwise leaves position as it is and returns
        /// false. Example: length 10, position 8, count 4 gives 12 &gt; 10, so false.
        /// </summary>
        private bool SkipBytes(byte[] buffer,ref int position,int count)
        {
            if (buffer.Length < position + count) return false;
            else
            {
                position = position + count;
                return true;
            }
        }
        /// <summary>
        /// Past the end it returns a space and does not advance. Each byte maps directly to a char
        /// in the range 0–255.
        /// </summary>
        private char ReadChar(byte[] buffer,ref int position)
        {
            if (buffer.Length < position + 1)
            {
                return ' ';
            }
            else
            {
                char c;
                c = Convert.ToChar(buffer[position++]);
                return c;
            }
         }
        /// <summary>
        /// The four bytes are stored in reverse so that BitConverter, on a little-endian machine,
        /// reads them as big-endian. Example: 00 00 01 02 gives 258. Past the end it returns 0 and
        /// position stays put.
        /// </summary>
        private int ReadBigEndianInt32(byte[] buffer,ref int position)
        {
            if (buffer.Length < position + 4)
            {
                return 0;
            }
            else
            {
                byte[] bytes = new byte[4];
                bytes[3] = buffer[position++];
                bytes[2] = buffer[position++];
                bytes[1] = buffer[position++];
                bytes[0] = buffer[position++];
                return BitConverter.ToInt32(bytes, 0);
            }
        }
        /// <summary>
        /// The file is read as ASCII Base64 text, decoded, then decrypted with the transform from
        /// ljDbu3cdtu(true). Only decoding and decryption are inside the try. On failure it returns
        /// an empty array and sets message 2.
        /// </summary>
        private byte[] ReadEncryptedFile(string path)
        {
            FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read);
            byte[] content = new byte[stream.Length];
            stream.Read(content, 0, System.Convert.ToInt32(stream.Length));
            stream.Close();
            stream.Dispose();
            try
            {
                byte[] decoded = Convert.FromBase64String(Encoding.ASCII.GetString(content));
                ICryptoTransform decryptor = ljDbu3cdtu(true);
                byte[] plain = decryptor.TransformFinalBlock(decoded, 0, decoded.Length);
                return plain;
            }
            catch (Exception)
            {
                gdERRlAsMI = WebbLgYQDs(2);
                return new byte[0];
            }
            
        }
        /// <summary>
        /// The text is first passed through rKDbw4Rs0C and its first five characters dropped, then
        /// decoded from Base64 and decrypted. Any exception, including a string shorter than five
        /// characters, gives an empty array and message 3, and the error flag is not set.
        /// </summary>
        private byte[] DecryptLicenseString(string license)
        {           
            try
            {
                license = rKDbw4Rs0C(license);
                license = license.Substring(5, license.Length - 5);
                byte[] data = Convert.FromBase64String(license);
                ICryptoTransform decryptor = ljDbu3cdtu(true);
                byte[] plain = decryptor.TransformFinalBlock(data, 0, data.Length);
                return plain;
            }
            catch(Exception)
            {
                gdERRlAsMI = WebbLgYQDs(3);
                return new byte[0];
            }
            
        }
        /// <summary>
        /// Same five-character drop as DecryptLicenseString, then QICwFWVyCn, then a split on '-'.
        /// Only exactly two parts are kept: "A-B" gives two, while "A-B-C" gives an empty array.
        /// Unlike DecryptLicenseString, an exception also sets the error flag.
        /// </summary>
        private string[] SplitLicenseString(string license)
        {
            string[] parts;
            parts = new string[0];
            try
            {
                license = rKDbw4Rs0C(license);
                license = license.Substring(5, license.Length - 5);
                string text = QICwFWVyCn(license);
                parts = text.Split(new char[] { '-' });
                if (!(parts.Length == 2)) parts = new string[0];
            }catch(Exception)
            {
                gYhRcgqAfw= true;
                gdERRlAsMI = WebbLgYQDs(3);
            }
            return parts;
        }
        /// <summary>
        /// The license check used when no key file is in use. A positive day count from Rw1w6XpcmH
        /// marks the license valid and stores hReLB5wHXe, which GetTestTable and ExtractFiles pass
        /// to ccgwQdh1gp. Zero or negative counts map to messages the same way CheckLicense does.
        /// </summary>
        private  void CheckLicenseWithoutKey()
        {
            int days;
            // The error flag is cleared on every check, but ErrorCode bits are only ever set with
            // OR here, so bit 1 stays set after an earlier failure.
            gYhRcgqAfw = false;
            days = Rw1w6XpcmH(KeyFolder);
            if (days > 0)
            {
                hReLB5wHXe = k8nw4DCPCS();
                kOTLD8SoG3 = true;
                if (kOTLD8SoG3)
                {
                    if (kOTLD8SoG3)
                    {
                        double limit = 40d;
                        if (limit >= 1d)
                        {
                            kOTLD8SoG3 = true;
                            // Fewer than 10 remaining days gives a warning message built around
                            // the count, while the license stays valid.
                            if (days < 10)
                            {
                                gdERRlAsMI = WebbLgYQDs(0) + days.ToString() + WebbLgYQDs(1);
                            }
                        }
                        else
                        {
                            kOTLD8SoG3 = false;
                            gdERRlAsMI = WebbLgYQDs(16);
                            gYhRcgqAfw = true;
                        }
                    }
                    else
                    {
                        gdERRlAsMI = WebbLgYQDs(16);
                        gYhRcgqAfw = true;
                    }
                }
            }
            else
            {
                kOTLD8SoG3 = false;
                // -999, -888 and -777 map to messages 2, 3 and 4, and any other non-positive count
                // maps to message 5.
                switch (days)
                {
                    case -999:
                        gdERRlAsMI = WebbLgYQDs(2);
                        break;
                    case -888:
                        gdERRlAsMI = WebbLgYQDs(3);
                        break;
                    case -777:
                        gdERRlAsMI = WebbLgYQDs(4);
                        break;
                    default:
                        gdERRlAsMI = WebbLgYQDs(5);
                        break;
                }
                gYhRcgqAfw = true;
                GXbR7jMnvW = ErrorCode | 1u;
            }
        }
        /// <summary>
        /// values[3..5] must equal values[0..2] plus 1001, 2008 and 2010. For example, values[0]=1
        /// requires values[3]=1002. Then the two dash-separated parts of expected must match the
        /// strings built from pdJwOiEvmY. A mismatch returns -888.
        /// </summary>
        private int ComputeRemainingDays(int[] values, string expected)
        {
            int days;
            bool valid;
            string[] parts;
            string first;
            string second;
            days = 0;
            valid = true;
            if (!(values[0] + 1001 == values[3])) valid = false;
            if (!(values[1] + 2008 == values[4])) valid = false;
            if (!(values[2] + 2010 == values[5])) valid = false;
            if (valid)
            {
                parts = expected.Split(new char[] { '-' });
                first = new string(pdJwOiEvmY(zSSwTKNLiS()));
                second = new string(pdJwOiEvmY(EZ3wX91cCy()));
                if (!(parts[0] == first))
                {
                    valid = false;
                }
                if (!(parts[1] == second))
                {
                    valid = false;
                }
            }
            if (valid)
            {
                // The three values are weighted 365, 30 and 1. Example: 1, 2, 3 gives
                // 365+60+3=428. Days elapsed since a fixed parsed date are subtracted, and a
                // result of 0 or less returns -777.
                days = values[0] * 365 + values[1] * 30 + values[2];
                int elapsed = (int)(System.DateTime.Now.Date - DateTime.Parse(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(5138))).TotalDays;
                if (days - elapsed > 0)
                {
                    return days - elapsed;
                }
                else
                {
                    return -777;
                }
            }
            else
            {
                return -888;
            }
        }
        /// <summary>
        /// Returns -999 when the file is missing. Otherwise it decrypts the file, skips a 4-byte
        /// header and reads six records. Each record is two chars, an int32 value, one char, an
        /// int32 length, two chars, then length bytes of payload that are skipped. A record with
        /// length 3 therefore takes 16 bytes. The readers return spaces and zeros past the end, so
        /// a short file yields zeros rather than an exception.
        /// </summary>
        private int ReadKeyFile(string path)
        {
            byte[] content;
            FileInfo file = new FileInfo(path);
            int position;
            string text;
            int[] values;
            if (file.Exists)
            {
                content = ReadEncryptedFile(path);
                position = 0;
                text = "";
                values = new int[6];
                SkipBytes(content, ref position, 4);
                for (int i = 0; i < 6; i++)
                {
                    text += ReadChar(content, ref position).ToString();
                    text += ReadChar(content, ref position).ToString();
                    values[i] = ReadBigEndianInt32(content, ref position);
                    text += ReadChar(content, ref position).ToString();
                    int length = ReadBigEndianInt32(content, ref position);
                    text += ReadChar(content, ref position).ToString();
                    text += ReadChar(content, ref position).ToString();
                    SkipBytes(content, ref position, length);
                    // A separator is placed between records but not after the sixth.
                    if (!(i == 5)) text += EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(5068);
                }
                // The collected chars are transformed and passed with the six values to
                // wH3wjccE8f, whose result is the day count.
                text = QICwFWVyCn(text);
                return wH3wjccE8f(values, text);
            }
            else
            {
                return -999;
            }
        }
        /// <summary>
        /// In WithKey mode the key file at KeyFolder is read; any other mode falls through to
        /// CheckLicenseWithoutKey. On failure TearDown runs before the message and bit 1 are set.
        /// This path does not clear the error flag on success.
        /// </summary>
        private void CheckLicense()
        {
            int days;
            if (GetLicenseMode() == SE5dgp4Tgpa97vAOsA.WithKey)
            {
                days = this.ReadKeyFile(KeyFolder);
                if (days > 0)
                {
                    hReLB5wHXe = k8nw4DCPCS();
                    kOTLD8SoG3 = true;
                    if (days < 10)
                    {
                        gdERRlAsMI = WebbLgYQDs(0) + days.ToString() + WebbLgYQDs(1);
                    }
                }
                else
                {
                    kOTLD8SoG3 = false;
                    this.TearDown();
                    switch (days)
                    {
                        case -999:
                            gdERRlAsMI = WebbLgYQDs(2);
                            break;
                        case -888:
                            gdERRlAsMI = WebbLgYQDs(3);
                            break;
                        case -777:
                            gdERRlAsMI = WebbLgYQDs(4);
                            break;

                        default:
                            gdERRlAsMI = WebbLgYQDs(5);
                            break;
                    }
                    gYhRcgqAfw = true;
                    GXbR7jMnvW = ErrorCode | 1u;
                }
            }
            else
            {
                CheckLicenseWithoutKey();
            }
        }

        private void SetLicenseMode(SE5dgp4Tgpa97vAOsA value) { ATbLm14GZ2 = value; }
        private SE5dgp4Tgpa97vAOsA GetLicenseMode() { return ATbLm14GZ2;}
        /// <summary>
        /// The value is stored in two fields, so both hold the same name after the call.
        /// </summary>
        private void SetProgramName(string value) { fXPLk9Z276 = value; OlBLvjd6Hl = fXPLk9Z276;}
        private string GetProgramName() {return fXPLk9Z276;   }
        /// <summary>
        /// Same two-field pattern as SetProgramName, for the second name.
        /// </summary>
        private void SetSecondProgramName(string value) { zCPLpdMw5N = value; ApuLHaH65F = zCPLpdMw5N;}
        private string GetSecondProgramName() { return zCPLpdMw5N;}

        [DescriptionAttribute("Repair stdf file without asking"), CategoryAttribute("Datapar")]
        private bool AutoRepairStdf { get { return TRRRhJDhPC; } set { TRRRhJDhPC = value;}}
         [DescriptionAttribute("Is busy on extracting, read only"), CategoryAttribute("Datapar")]
        public bool IsBusy { get{return sLFREXsRqt;}}
        [DescriptionAttribute("Percentage of progress, read only"), CategoryAttribute("Datapar")]
        public int ProgressPercentage {get{return IuoRoEF8f9;}set{IuoRoEF8f9=value;}}
        [DescriptionAttribute("File which is processing by Datalet, read only"), CategoryAttribute("Datapar")]
        public string CurrentFile {get{return T4kRI2GnRw;}set{T4kRI2GnRw=value;}}
         [DescriptionAttribute("STDF file folder"), CategoryAttribute("Datapar")]
        public string STDFDir { get { return FINLALVft7; } set { FINLALVft7 = value; } }
        [DescriptionAttribute("User name used to access STDF folder"), CategoryAttribute("Datapar")]
        private string StdfUserName { get { return jynLZaTY7p;} set { jynLZaTY7p = value;}}
        [DescriptionAttribute("Domain name used to access STDF folder"), CategoryAttribute("Datapar")]
        private string StdfDomain { get { return MrCL3k1dBl;} set{MrCL3k1dBl = value;} }

           [DescriptionAttribute("User password used to access STDF folder"), CategoryAttribute("Datapar")]
        private string StdfPassword { get { return J5DLz2n2a0;} set { J5DLz2n2a0 = value;}}
        [DescriptionAttribute("Folder for save key file, default is Bin"), CategoryAttribute("Datapar")]
        private string KeyFolder { get { return fQ1RJmBXTp;} set { fQ1RJmBXTp = value;}}
        [DescriptionAttribute("Folder to save Datalet Error logs"), CategoryAttribute("Datapar")]
        private string ErrorLogFolder { get { return d39Ra6CUQb;} set { d39Ra6CUQb = value;}}
        /// <summary>
        /// Error Message, read only
        /// </summary>
        [DescriptionAttribute("Error Message, read only"), CategoryAttribute("Datapar")]
        public string ErrorMsg { get { return gdERRlAsMI; } set { gdERRlAsMI = value; } }

        /// <summary>
        /// Error Flag, read only
        /// </summary>
        [DescriptionAttribute("Error Flag, read only"), CategoryAttribute("Datapar")]
        public bool ErrorFlag { get { return gYhRcgqAfw; } }

        /// <summary>
        /// Warning Flag, read only
        /// </summary>
        [DescriptionAttribute("Warning Flag, read only"), CategoryAttribute("Datapar")]
        public bool WarningFlag { get { return BnhRsRPeKn; } }
        /// <summary>
        /// Error Code, read only
        /// </summary>
        [DescriptionAttribute("Error Code, read only"), CategoryAttribute("Datapar")]
        public uint ErrorCode { get { return GXbR7jMnvW; } }
        /// <summary>
        /// The value must not be empty, because its last character is read with Substring. A
        /// missing trailing suffix is appended, so file names can be concatenated directly.
        /// </summary>
        [DescriptionAttribute("Txt file output folder(summary,datalog)"), CategoryAttribute("Datapar")]
        private string TxtOutputDir { get { return uvKRuwl8qr; } set { if (value.Substring(value.Length - 1, 1) != EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(0)) value += EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(0); uvKRuwl8qr = value;}}
        [DescriptionAttribute("Table ouput folder (Excel,CSV)"), CategoryAttribute("Datapar")]
        private string TableOutputDir { get { return dcqRbWxOaT;} set { if (value.Substring(value.Length - 1, 1) != EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(0)) value += EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(0);dcqRbWxOaT = value;}}
        [DescriptionAttribute("Chart Image files output folder(Pareto,boxplot)"), CategoryAttribute("Datapar")]
        private string ChartOutputDir { get { return mmERwTyIhv;} set { if (value.Substring(value.Length - 1, 1) != EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(0)) value += EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(0);mmERwTyIhv = value;}}
        [DescriptionAttribute("fast extracting mode"), CategoryAttribute("Datapar")]
        private bool FastMode { get { return VAMRgxyowM;} set { VAMRgxyowM = value;}}

        string GetFileName(string path)
        {
            return Path.GetFileName(path);
        }
        /// <summary>
        /// The pattern is compiled on every call. An invalid pattern makes the Regex constructor
        /// throw.
        /// </summary>
        string RegexReplace(string input, string pattern, string replacement)
        {
            Regex regex = new Regex(pattern);
            string result = regex.Replace(input, replacement);
            return result;
        }
         /// <summary>
         /// Copies every column of the source row's table by name, so target must have columns with
         /// those names. A null source returns null and leaves target unchanged.
         /// </summary>
         DataRow CopyRowValues(DataRow target,DataRow source)
        {
            if (source != null)
            {
                DataTable table = source.Table;
                foreach (DataColumn column in table.Columns)
                {
                    target[column.ColumnName] = source[column.ColumnName];
                }
                return target;
            }
            else
            {
                return source;
            }

        }
        FileStream OpenErrorLog()
        {
            FileStream stream;
            // The missing suffix is written back to ErrorLogFolder itself, so the change persists
            // after this call.
            if (!ErrorLogFolder.EndsWith(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(0)))
            {
                ErrorLogFolder += EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(0);
            }
            string logPath = ErrorLogFolder + EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(12616);
            FileInfo logFile = new FileInfo(logPath);
            // Appends when the log exists, otherwise creates it. The caller owns the returned
            // stream and must close it.
            if (logFile.Exists)
            {
                stream = new FileStream(logPath, FileMode.Append, FileAccess.Write);
            }
            else
            {
                stream = new FileStream(logPath,FileMode.Create,FileAccess.Write);
            }
            return stream;
        }

        /// <summary>
        /// A blank or whitespace filter returns the table unchanged. Otherwise matching rows,
        /// sorted by a fixed sort string, become a new table, or an empty clone with the same
        /// schema when nothing matches.
        /// </summary>
        DataTable FilterLotInfo(string filter)
        {
            if (filter.Trim() != "")
            {
                DataRow[] rows = LotInfoTable.Select(filter, EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2060));
                DataTable filtered = rows.Length > 0 ? rows.CopyToDataTable() : LotInfoTable.Clone();
                // The old table is emptied before being replaced, so any other reference to it
                // sees no rows.
                LotInfoTable.Rows.Clear();
                LotInfoTable = filtered;
            }
            return LotInfoTable;
        }
         /// <summary>
         /// Scans STDFDir and all its subfolders for files matching a pattern. Files with the
         /// compressed suffix are unpacked to the same name minus its last three characters.
         /// Warning: a failed unpack deletes the compressed file, and every other match is deleted
         /// with the error flag set. Returns true if at least one file unpacked.
         /// </summary>
         bool UnzipStdfFiles(string folder)
        {
            bool unzipped = false;
            DirectoryInfo dir = new DirectoryInfo(STDFDir);
            FileInfo[] files = dir.GetFiles(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(12660), SearchOption.AllDirectories);
            foreach (FileInfo file in files)
            {
                string fullName = file.FullName;
                if (fullName.EndsWith(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(12672)))
                {
                    string target = fullName.Substring(0, fullName.Length - 3);
                    if (gunzip(fullName, target))
                    {
                        unzipped = true;
                    }
                    else
                    {
                        file.Delete();
                    }
                }
                else
                {
                    file.Delete();
                    ErrorMsg = EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(12682);
                    gYhRcgqAfw = true;
                }
            }
            return unzipped;
        }
         /// <summary>
         /// Runs a license check first and returns null with message 6 unless the license is valid
         /// and ccgwQdh1gp accepts hReLB5wHXe. On first request for an index, the info table is
         /// copied and a boolean flag column added, and an empty clone is made for the histogram
         /// tables.
         /// </summary>
         DataTable GetTestTable(int index)
        {
            if (GetLicenseMode() == Datalet.SE5dgp4Tgpa97vAOsA.WithoutKey)
            {
                CheckLicenseWithoutKey();
            }
            else this.oT0weXvdrw();
            if ((kOTLD8SoG3) && ccgwQdh1gp(hReLB5wHXe))
            {
                if (TestInfoTables != null && TestInfoTables.Tables.Count > index)
                {
                    // Tables are appended rather than placed at index, so indices must first be
                    // requested in order from 0 for each position to match its index.
                    if (TestTables.Tables.Count <= index)
                    {
                        TestTables.Tables.Add(TestInfoTables.Tables[index].Copy());
                        TestTables.Tables[index].Columns.Add(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(12778), typeof(System.Boolean));
                    }
                    if (HistoTestsTables.Tables.Count <= index)
                    {
                        HistoTestsTables.Tables.Add(TestTables.Tables[index].Clone());
                    }
                }
                else
                {
                    // An index past the info tables returns an empty placeholder table and sets error
                    // bit 16.
                    gYhRcgqAfw = true;
                    gdERRlAsMI= EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(12810);
                    GXbR7jMnvW = ErrorCode | 16u;
                    return new System.Data.DataTable(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(12798));
                }
                return TestTables.Tables[index];
            }
            else
            {
                gYhRcgqAfw = true;
                gdERRlAsMI = WebbLgYQDs(6);
                return null;
            }
        }
        /// <summary>
        /// Imports into the histogram table every row whose flag column is true. Each row's flag
        /// must hold a boolean before this runs, because the value is cast directly.
        /// </summary>
        int CollectHistoTests(int index)
        {
            int count = 0;
            foreach (DataRow row in TestTables.Tables[index].Rows)
            {
                if ((System.Boolean)row[EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(12778)])
                    HistoTestsTables.Tables[index].ImportRow(row);
            }
            return count;
        }
        
        /// <summary>
        /// Reads records from qN6LRAyMcE with UYiZ60Nrh until it returns 0, and stops with an error
        /// message on a negative result. Records are dispatched on a7FJpEXgQR and PJ4JvV2ytR:
        /// (0,10) goes to hl53n495j, (1,10) to qy4z8EY31 and sets the stop flag, and everything
        /// else to Kos5FMtrU.
        /// </summary>
        void ParseRecords()
        {
            int result;
            Wa2RCVyUpR=false;

            result = UYiZ60Nrh(qN6LRAyMcE);
            while (result != 0)
            {
                if (result < 0)
                {
                        ErrorMsg = EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(12914);
                    return;
                }
                // The stop flag is checked only after the next read, so one more record is read
                // after qy4z8EY31 before returning.
                if (Wa2RCVyUpR == true)
                {

                    return;
                }
                switch (a7FJpEXgQR)
                {
                    case 0:
                        switch (PJ4JvV2ytR)
                        {

                            case 10:
                                hl53n495j(qN6LRAyMcE);
                                break;
                           default:
                                Kos5FMtrU(qN6LRAyMcE);
                                break;

                        }
                        break;
                    case 1:
                        switch (PJ4JvV2ytR)
                        {

                            case 10:
                                qy4z8EY31(qN6LRAyMcE);
                                Wa2RCVyUpR = true;
                                break;
                        
                            default:
                                Kos5FMtrU(qN6LRAyMcE);
                                break;

                        }
                        break;
                    default:
                        Kos5FMtrU(qN6LRAyMcE);
                        break;
                }
                result = UYiZ60Nrh(qN6LRAyMcE);
            }
        }
        private void SortFilesByTime(ref FileInfo[] files)
        {
            // Sorts ascending by last write time. Ties are broken by full path, ignoring case, so
            // the order is stable between runs.
            System.Array.Sort(files, (first, second) => { int result = first.LastWriteTime.CompareTo(second.LastWriteTime); return result == 0 ? string.Compare(first.FullName, second.FullName, true) : result; });
        }
         /// <summary>
         /// Returns true only when the license check fails, and false after processing, so the
         /// result signals a license failure, not extraction success. Work happens only if
         /// pubJxRJLsB is false or force is set. Unless keepLotInfo is set, LotInfoTable is
         /// replaced first.
         /// </summary>
         bool ExtractFiles(string[] files, bool unzip, bool force, bool keepLotInfo)
        {
            if (GetLicenseMode() == Datalet.SE5dgp4Tgpa97vAOsA.WithoutKey)
            {
                CheckLicenseWithoutKey();
            }
            else this.oT0weXvdrw();
            if ((kOTLD8SoG3) && ccgwQdh1gp(hReLB5wHXe))
            {
            if ((!pubJxRJLsB)|force)
                {
                    if (!keepLotInfo)
                    {
                        LotInfoTable = CfjI7ldQH();
                    }
                    FileInfo[] fileInfos = new FileInfo[files.Length];
                    for (int j = 0; j < files.Length; j++)
                    {
                        fileInfos[j] = new FileInfo(files[j]);
                    }
                    // The sorted names are written back into the caller's array, so the caller
                    // sees its array reordered.
                    SortFilesByTime(ref fileInfos);
                    for (int t = 0; t < files.Length; t++)
                    {
                        files[t] = fileInfos[t].FullName;
                    }

                    foreach (string file in files)
                    {
                        string path = file;
                        if ((unzip) && (file.EndsWith(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(12672))))
                        {
                            path = file.Substring(0, file.Length - 3);
                            gunzip(file, path);
                        }
                        qN6LRAyMcE = new FileStream(path, FileMode.Open, FileAccess.Read);
                        spvLbcSqRG = path;
                        AQKLLJ5Oe1 = System.IO.File.GetLastWriteTime(path);
                        // Size in megabytes: 5,242,880 bytes / 1024 / 1024 = 5, then formatted and
                        // given a unit suffix.
                        XmyLJN6uxG = (qN6LRAyMcE.Length / 1024d / 1024d).ToString(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(13114)) + EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(13126);
                        // ParseRecords reads from the stream just assigned to qN6LRAyMcE, so that
                        // stream must be set before the call and is closed after it.
                        ParseRecords();
                        qN6LRAyMcE.Close();

                    }

                }
                return false;
            }
            else
            {
                gYhRcgqAfw = true;
                gdERRlAsMI = WebbLgYQDs(6);
                return true;
            }
        }
    }

}
