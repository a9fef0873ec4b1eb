/*
 * Runs Datalet's license checks and the helpers they rely on. The constructor initializes, checks
 * the license at workPath, and registers StartUp only if that check raised no error. Remaining
 * days come from a byte buffer, either a local license file or decoded remote data, parsed into
 * six integers and a code string. A stamp file holds an encrypted date set 40 days ahead, which
 * each check compares with now plus 41 days and then rewrites. The checks report through the
 * shared fields hasError, licenseValid, errorMessage and errorCode, and also set randomCode,
 * workPath and stampFilePath.
 */
namespace Dalderen
{
    using System;
    using System.Data;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.Management;
    using System.Security.Cryptography;
    using System.Text;
    using System.Runtime.CompilerServices;
    public partial class Datalet
    {
        /// <summary>
        /// The two initialization calls run before the check, and registration only runs when
        /// CheckLicense left hasError false.
        /// </summary>
        public Datalet(string StartUp)
        {
          
            // 应用程序全局初始化
            AppInit_Global();
            //全局变量默认值声明
            GlobalVrInt();
           
            CheckLicense(ErrorMsg);
            if (!hasError)
            {
                RegisterLicense(StartUp);
            }          
        }

        /// <summary>
        /// Returns -999 unless remote mode is active or both the license file and the key file
        /// exist. Because &amp;&amp; binds tighter than ||, remote mode alone is enough. Otherwise
        /// the buffer is walked with a moving position, and the six values plus the normalized code
        /// go to ComputeRemainingDays.
        /// </summary>
        private int GetRemainingDays(string path)
        {
            FileInfo info = new FileInfo(path);
            if (GetLicenseMode() == LicenseMode.Remote || info.Exists && File.Exists(GetKeyFilePath()))
            {
                byte[] data;
                if (GetLicenseMode() == LicenseMode.Remote)
                {
                    data = DecodeRemoteLicense(remoteLicenseData);
                }
                else
                {
                    data = ReadLicenseFile(path);
                }
                int position = 0;
                string code = "";
                int[] values = new int[6];
                // The buffer starts with a 4-byte header that carries nothing used here.
                SkipBytes(data, ref position, 4);
                // Each of the six records adds five code bytes to the code string, keeps one Int32
                // value, and reads a second Int32 that gives how many trailing bytes to jump over
                // before the next record.
                for (int i = 0; i < 6; i++)
                {
                    code += ReadCodeByte(data, ref position).ToString();
                    code += ReadCodeByte(data, ref position).ToString();
                    values[i] = ReadInt32(data, ref position);
                    code += ReadCodeByte(data, ref position).ToString();
                    int skip = ReadInt32(data, ref position);
                    code += ReadCodeByte(data, ref position).ToString();
                    code += ReadCodeByte(data, ref position).ToString();
                    // The skip length comes from the data itself, so the next record starts right
                    // after this record's variable-length tail.
                    SkipBytes(data, ref position, skip);
                    // The separator goes between records only, so six records give five
                    // separators.
                    if (i != 5) code += StringTable.Get(5068);
                }
                code = NormalizeCode(code);
                return ComputeRemainingDays(values, code);
            }
            else
            {
                // The checks map this sentinel to message 2.
                return -999;
            }
        }

        /// <summary>
        /// Builds a 12-character code whose second half is tied to the first by fixed offsets.
        /// Next(1, 26) yields indexes 1 to 25, so the largest index read is 25 + 8 = 33. For
        /// example, index 3 at position 0 gives codeChars[3] followed later by codeChars[11].
        /// </summary>
        private string GenerateRandomCode()
        {
            string first = "";
            string second = "";
            int[] offsets = new int[] { 8, 4, 0, 1, 1, 2 };
            Random random = new Random();
            for (int i = 0; i < 6; i++)
            {
                int index = random.Next(1, 26);
                first += codeChars[index].ToString();
                second += codeChars[index + offsets[i]].ToString();
            }
            return first + second;
        }

        /// <summary>
        /// Checks the pairing made by GenerateRandomCode, so that the value at position i plus
        /// offsets[i] equals the value at i + 6. All six pairs are tested rather than stopping at
        /// the first mismatch, and the input needs at least 12 characters.
        /// </summary>
        private bool IsRandomCodeValid(string code)
        {
            char[] chars = ToCodeChars(code);
            bool valid = true;
            int[] offsets = new int[] { 8, 4, 0, 1, 1, 2 };
            for (int i = 0; i < 6; i++)
            {
                if (CodeValue(chars[i]) + offsets[i] != CodeValue(chars[i + 6]))
                {
                    valid = false;
                }
            }
            return valid;
        }

        /// <summary>
        /// The full check used by Verify: the same days and stamp logic as CheckLicense, plus a
        /// registry match and a serial match, and a separate message for the -666 result.
        /// </summary>
        private void CheckLicenseFull()
        {
            // Paths are only extended when workPath lacks the marker, so a second call does not
            // append the suffix again.
            if (!workPath.Contains(StringTable.Get(5160)))
            {
                stampFilePath = workPath + StringTable.Get(5172);
                stampFilePath = GetStampFilePath();
                workPath += StringTable.Get(5192);
                workPath = GetLicenseFilePath();
            }
            // A positive day count means valid. Zero or a negative value is either a sentinel or a
            // plain expiry.
            int days = GetRemainingDays(workPath);
            if (days > 0)
            {
                randomCode = GenerateRandomCode();
                licenseValid = true;
                if (licenseValid)
                {
                    DateTime stampDate = ReadStampDate();
                    // ReadStampDate sets licenseValid itself, so this test catches a missing or
                    // unreadable stamp before any date arithmetic.
                    if (licenseValid)
                    {
                        // A stamp written at time t holds t plus 40 days, so checking at t' gives
                        // t' - t + 1 days, which passes for any t' at or after t. If the clock is
                        // moved back two days, the span is -1 and the check fails.
                        double span = (DateTime.Now.AddDays(41d) - stampDate).TotalDays;
                        if (span >= 1d)
                        {
                            // Rewriting the stamp moves the reference forward, so the next check
                            // compares against this run's time.
                            WriteStamp();
                            // Fewer than ten days left sets a warning in errorMessage but does not
                            // set hasError.
                            if (days < 10)
                            {
                                errorMessage = GetMessage(0) + days.ToString() + GetMessage(1);
                            }
                            // Both the stored registration bytes and the stored serial must match,
                            // or error code 759 is raised.
                            if (ChkR(workPath) && IsSerialRegistered())
                            {
                                licenseValid = true;
                            }
                            else
                            {
                                errorCode = 759u;
                                hasError = true;
                                errorMessage = GetMessage(16);
                            }
                        }
                        else
                        {
                            licenseValid = false;
                            errorMessage = GetMessage(16);
                            hasError = true;
                        }
                    }
                    else
                    {
                        errorMessage = GetMessage(16);
                        hasError = true;
                    }
                }
            }
            else
            {
                licenseValid = false;
                // Known sentinel results get their own messages, and any other non-positive count
                // falls to message 5.
                switch (days)
                {
                    case -999:
                        errorMessage = GetMessage(2);
                        break;
                    case -888:
                        errorMessage = GetMessage(3);
                        break;
                    case -777:
                        errorMessage = GetMessage(4);
                        break;
                    case -666:
                        errorMessage = GetMessage(19);
                        break;
                    default:
                        errorMessage = GetMessage(5);
                        break;
                }
                hasError = true;
                // Sets the low bit on top of the current ErrorCode value.
                errorCode = ErrorCode | 1u;
            }
        }

        /// <summary>
        /// The lighter check used at construction: it prepares the license file first and applies
        /// the days and stamp rules without the registry or serial checks. A -666 result here falls
        /// to the default message.
        /// </summary>
        private void CheckLicense(string message)
        {
            if (!workPath.Contains(StringTable.Get(5160)))
            {
                stampFilePath = workPath + StringTable.Get(5172);
                workPath += StringTable.Get(5192);
            }
            PrepareLicenseFile(workPath);
            int days = GetRemainingDays(workPath);
            if (days > 0)
            {
                randomCode = GenerateRandomCode();
                licenseValid = true;
                if (licenseValid)
                {
                    DateTime stampDate = ReadStampDate();
                    if (licenseValid)
                    {
                        double span = (DateTime.Now.AddDays(41d) - stampDate).TotalDays;
                        if (span >= 1d)
                        {
                            WriteStamp();
                            if (days < 10)
                            {
                                errorMessage = GetMessage(0) + days.ToString() + GetMessage(1);
                            }
                            licenseValid = true;
                        }
                        else
                        {
                            licenseValid = false;
                            errorMessage = GetMessage(16);
                            hasError = true;
                        }
                    }
                    else
                    {
                        errorMessage = GetMessage(16);
                        hasError = true;
                    }
                }
            }
            else
            {
                licenseValid = false;
                switch (days)
                {
                    case -999:
                        errorMessage = GetMessage(2);
                        break;
                    case -888:
                        errorMessage = GetMessage(3);
                        break;
                    case -777:
                        errorMessage = GetMessage(4);
                        break;
                    default:
                        errorMessage = GetMessage(5);
                        break;
                }
                hasError = true;
                errorCode = ErrorCode | 1u;
            }
        }

        /// <summary>
        /// Clears ErrorMsg, runs the remote or the full local check depending on the license mode,
        /// and returns ErrorMsg.
        /// </summary>
        private string Verify()
        {
            ErrorMsg = "";
            if (GetLicenseMode() == LicenseMode.Remote)
            {
                CheckRemoteLicense();
            }
            else
            {
                CheckLicenseFull();
            }
            return ErrorMsg;
        }

        /// <summary>
        /// Takes 6 hash characters from the machine name and 4 from the user domain, so the filler
        /// is cut to 2 characters to make 12, then hashes the joined string. Both hashes must be at
        /// least that long for Substring to succeed.
        /// </summary>
        private string GetMachineCode()
        {
            string machine = HashText(Environment.MachineName).Substring(0, 6);
            string domain = HashText(Environment.UserDomainName).Substring(0, 4);
            string filler = StringTable.Get(5220);
            if (machine.Length + domain.Length < 12) filler = filler.Substring(0, 12 - machine.Length - domain.Length);
            return HashText(machine + filler + domain);
        }

        /// <summary>
        /// A character not found yields 0, the same result as the first code character.
        /// </summary>
        private int IndexOfCodeChar(char c)
        {
            int index = 0;
            for (int i = 0; i < codeChars.Length; i++)
            {
                if (codeChars[i] == c)
                {
                    index = i;
                    break;
                }
            }
            return index;
        }

        private char CodeCharAt(int index)
        {
            // Indexes of 36 or more become a space.
            if (index < 36) return codeChars[index];
            else return ' ';
        }

        /// <summary>
        /// Pairs position i with position 11 - i for the first six positions. The left slot takes
        /// the right value, and the right slot takes the left value minus the right value, wrapped
        /// mod 36. For example, values 5 and 20 become 20 and 21, since 5 - 20 + 36 = 21. The input
        /// needs at least 12 characters.
        /// </summary>
        private char[] UnscrambleCode(string code)
        {
            char[] chars = code.ToCharArray();
            int[] values = new int[chars.Length];
            int diff;
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = IndexOfCodeChar(chars[i]);
            }
            diff = 0;
            for (int i = 0; i < 6; i++)
            {
                diff = values[i] - values[11 - i];
                if (diff < 0) diff += 36;
                values[i] = values[11 - i];
                values[11 - i] = diff;
            }
            for (int i = 0; i < values.Length; i++)
            {
                chars[i] = CodeCharAt(values[i]);
            }
            return chars;
        }

        /// <summary>
        /// The decoded text is read as 12 machine characters, a 4-digit day allowance and a
        /// 12-character key. The key is returned only when the unscrambled machine part matches
        /// this machine and the allowance exceeds the days elapsed since a fixed reference date.
        /// With "0365", 300 elapsed days returns the key, and 365 returns an empty string.
        /// </summary>
        private string ReadKeyFromFile(string path)
        {
            string key = "";
            string text = DecodeKeyFile(path);
            string machinePart = text.Substring(0, 12);
            string daysPart = text.Substring(12, 4);
            string keyPart = text.Substring(16, 12);
            if (new string(UnscrambleCode(machinePart)) == GetMachineCode())
            {
                // int.Parse throws if the four characters are not digits.
                int allowedDays = int.Parse(daysPart);
                int elapsedDays = (int)(DateTime.Now.Date - DateTime.Parse(StringTable.Get(5248))).TotalDays;
                if (allowedDays > elapsedDays)
                {
                    key = keyPart;
                }
            }
            return key;
        }

        private byte RandomByte()
        {
            // Next excludes its upper bound, so the result is between 1 and 126.
            return RandomByteInRange(1, 127);
        }

        private byte RandomByteInRange(int min, int max)
        {
            // Seeding from a new Guid's hash keeps calls made close together from sharing a
            // time-based seed.
            Random random = new Random(Guid.NewGuid().GetHashCode());
            return (byte)random.Next(min, max);
        }

        private byte[] ReadAllFileBytes(string path)
        {
            FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read);
            byte[] data = new byte[stream.Length];
            BinaryReader reader = new BinaryReader(stream);
            // Reads the whole file with a single Read call, sized to the stream length.
            reader.Read(data, 0, (int)stream.Length);
            reader.Close();
            stream.Close();
            stream.Dispose();
            return data;
        }

        /// <summary>
        /// Counts how many of the header positions 14 and 15 fall inside the scan that starts at
        /// start. Below 15 both are scanned, giving 2, exactly 15 gives 1, and above 15 gives 0.
        /// </summary>
        private int GetPaddingOffset(byte start)
        {
            int offset = 2;
            if (start == 15) offset = 1;
            if (start > 15) offset = 0;
            return offset;
        }

        private string DecodeKeyFile(string path)
        {
            byte[] data = ReadAllFileBytes(path);
            // Bytes 14 and 15 are header values, the scan start and the shift, and are never
            // treated as payload.
            byte start = data[14];
            byte shift = data[15];
            int offset = GetPaddingOffset(start);
            // Keeps every third byte of the scanned payload. For a 100-byte file with start 20, 80
            // positions are scanned, and counters 0, 3 and so on up to 78 give 27 bytes, matching
            // (100 + 1 - 20 - 0) / 3 = 27.
            byte[] result = new byte[(data.Length + 1 - start - offset) / 3];
            int counter = 0;
            int count = 0;
            for (int i = start; i < data.Length; i++)
            {
                if (i != 14 && i != 15)
                {
                    if (counter % 3 == 0)
                    {
                        // The length guard keeps the write inside result when the scan yields one
                        // byte more than the computed length.
                        if (count < result.Length)
                        {
                            result[count] = data[i];
                            count++;
                        }
                    }
                    counter++;
                }
            }
            // Undoes the shift with wrap at 127. For example, byte 10 with shift 20 becomes -10 +
            // 127 = 117 before ASCII decoding.
            result = ShiftBytes(result, shift, -1);
            return Encoding.ASCII.GetString(result);
        }

        /// <summary>
        /// Changes the array in place and returns the same array.
        /// </summary>
        private byte[] ShiftBytes(byte[] data, byte shift, int direction)
        {
            for (int i = 0; i < data.Length; i++)
            {
                int value = data[i] + shift * direction;
                if (value < 0) value += 127;
                data[i] = (byte)value;
            }
            return data;
        }

        /// <summary>
        /// Copies the decompressed stream to the target in 4096-byte chunks until Read returns 0.
        /// It returns true on failure and false on success, and an exception sets hasError and
        /// message 12.
        /// </summary>
        public bool gunzip(string strCompressFileName, string strDecompressFileName)
        {
            int read = 0;
            int size = 4096;
            byte[] buffer = new byte[4096];
            bool failed = false;
            try
            {
                using (FileStream source = new FileStream(strCompressFileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    using (FileStream target = new FileStream(strDecompressFileName, FileMode.Create, FileAccess.Write, FileShare.None))
                    {
                        using (GZipStream zip = new GZipStream(source, CompressionMode.Decompress, true))
                        {
                            while (true)
                            {
                                read = zip.Read(buffer, 0, size);
                                if (read != 0) target.Write(buffer, 0, read);
                                if (read == 0)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                hasError = true;
                errorMessage = GetMessage(12);
                failed = true;
                return failed;
            }
            return failed;
        }

        /// <summary>
        /// Compresses the whole source file read into one buffer. It returns true on failure,
        /// including a short read, which does not set hasError.
        /// </summary>
        public bool gzip(string OrgFileName, string NewFileName)
        {
            bool failed = false;
            try
            {
                byte[] buffer;
                int read;
                FileStream source = new FileStream(OrgFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                FileStream target = new FileStream(NewFileName, FileMode.Create, FileAccess.Write, FileShare.None);
                GZipStream zip = new GZipStream(target, CompressionMode.Compress, true);
                buffer = new byte[source.Length];
                read = source.Read(buffer, 0, (int)source.Length);
                if (read != source.Length)
                {
                    failed = true;
                    return failed;
                }
                zip.Write(buffer, 0, read);
                zip.Close();
                target.Close();
                source.Close();
                zip.Dispose();
                target.Dispose();
                source.Dispose();
            }
            catch (Exception)
            {
                hasError = true;
                errorMessage = StringTable.Get(5270);
                failed = true;
                return failed;
            }
            return failed;
        }

        private ICryptoTransform CreateCryptoTransform(bool decrypt)
        {
            // Key and IV both come from Base64 strings in StringTable, so encryptor and decryptor
            // share the same settings.
            TripleDES des = new TripleDESCryptoServiceProvider();
            des.Key = GetCryptoBytes(true);
            des.IV = GetCryptoBytes(false);
            if (decrypt) return des.CreateDecryptor();
            else return des.CreateEncryptor();
        }

        /// <summary>
        /// The inverse of EncryptText: Base64 ciphertext in, UTF-16 text out. Invalid Base64 or a
        /// bad padding block throws.
        /// </summary>
        private string DecryptText(string text)
        {
            byte[] data = Convert.FromBase64String(text);
            ICryptoTransform transform = CreateCryptoTransform(true);
            byte[] result = transform.TransformFinalBlock(data, 0, data.Length);
            return Encoding.Unicode.GetString(result);
        }

        private string EncryptText(string text)
        {
            byte[] data = Encoding.Unicode.GetBytes(text);
            ICryptoTransform transform = CreateCryptoTransform(false);
            byte[] result = transform.TransformFinalBlock(data, 0, data.Length);
            return Convert.ToBase64String(result);
        }

        private byte[] GetCryptoBytes(bool key)
        {
            string keyText = StringTable.Get(5528);
            string ivText = StringTable.Get(5596);
            byte[] result;
            if (key) result = Convert.FromBase64String(keyText);
            else result = Convert.FromBase64String(ivText);
            return result;
        }

        /// <summary>
        /// Indexes 0 to 19 map to string ids whose text is stored encrypted. An out-of-range index
        /// returns an empty string without decrypting.
        /// </summary>
        private string GetMessage(int index)
        {
            int[] ids = new int[]
            {
                5624, 5844, 6152, 6308, 6656, 7044, 7176, 7332, 7848, 8108,
                8432, 8972, 9448, 9668, 9720, 9940, 10376, 10636, 11136, 11636
            };
            string message = "";
            if (index >= 0 && index < ids.Length)
            {
                message = StringTable.Get(ids[index]);
            }
            if (message != "")
            {
                message = DecryptText(message);
            }
            return message;
        }

        /// <summary>
        /// The 40-day offset pairs with the 41-day offset in the checks, so a fresh stamp gives a
        /// span of just over one day.
        /// </summary>
        private string BuildStampText()
        {
            DateTime date = DateTime.Now;
            date = date.AddDays(40d);
            return EncryptText(date.ToString(StringTable.Get(12024)));
        }

        public string gTspH3Y8z30ms()
        {
            return BuildStampText();
        }

        /// <summary>
        /// Returns the stamp file's first line, or an empty string when the file is missing or
        /// reading fails. ReadLine can return null for an empty file, which DecryptIfPresent lets
        /// through.
        /// </summary>
        private string ReadStampLine()
        {
            string path = stampFilePath;
            string line = "";
            if (File.Exists(path))
            {
                try
                {
                    FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read);
                    StreamReader reader = new StreamReader(stream);
                    line = reader.ReadLine();
                    reader.Close();
                    reader.Dispose();
                    stream.Close();
                    stream.Dispose();
                }
                catch (Exception)
                {
                }
            }
            return line;
        }

        private string DecryptIfPresent(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                text = DecryptText(text);
            }
            return text;
        }

        private DateTime ReadStampDate()
        {
            // Decryption happens outside the try, so a decryption exception reaches the caller.
            string text = DecryptIfPresent(ReadStampLine());
            if (!string.IsNullOrEmpty(text))
            {
                try
                {
                    DateTime date = DateTime.Parse(text);
                    licenseValid = true;
                    return date;
                }
                catch (Exception)
                {
                    licenseValid = false;
                    errorMessage = GetMessage(16);
                    // A date 100 years ahead makes the span check negative, so a caller that
                    // ignored licenseValid would still fail.
                    return DateTime.Now.AddYears(100);
                }
            }
            else
            {
                licenseValid = false;
                errorMessage = GetMessage(16);
                return DateTime.Now.AddYears(100);
            }
        }

        /// <summary>
        /// Only rewrites an existing stamp file, truncating it, and never creates one.
        /// </summary>
        private bool WriteStamp()
        {
            bool written = false;
            string path = stampFilePath;
            if (File.Exists(path))
            {
                try
                {
                    FileStream stream = new FileStream(path, FileMode.Truncate, FileAccess.Write);
                    StreamWriter writer = new StreamWriter(stream);
                    writer.Write(BuildStampText());
                    writer.Close();
                    writer.Dispose();
                    stream.Close();
                    stream.Dispose();
                }
                catch (Exception)
                {
                    written = false;
                }
            }
            return written;
        }

        /// <summary>
        /// Returns an empty array when not in remote mode and the file is missing.
        /// </summary>
        private byte[] ReadLicenseBytes(string path)
        {
            byte[] data = new byte[0];
            FileInfo info = new FileInfo(path);
            if (GetLicenseMode() == LicenseMode.Remote || info.Exists)
            {
                if (GetLicenseMode() == LicenseMode.Remote)
                {
                    data = DecodeRemoteLicense(remoteLicenseData);
                }
                else
                {
                    data = ReadLicenseFile(path);
                }
            }
            return data;
        }

        /// <summary>
        /// Starts errorCode at 611. Registration bytes equal to this license add 102 and then 46,
        /// giving 759, the same code CheckLicenseFull uses for a registry mismatch.
        /// </summary>
        private void RegisterLicense(string path)
        {
            errorCode = 611u;
            RegInfo reg = new RegInfo();
            byte[] registered = reg.FetchR();
            byte[] license = ReadLicenseBytes(path);
            bool reused = false;
            // Two empty arrays compare equal, so this branch is also taken when both are empty.
            if (registered.SequenceEqual(license))
            {
                errorCode += 102u;
                hasError = true;
                errorMessage = GetMessage(17);
                reused = true;
            }
            else
            {
                // Stores the license bytes under the registration key, then copies the license and
                // key files into the shared data folder and the working directory.
                reg.InitR(GetRegistrationKey(), license);
                string dataFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + StringTable.Get(12066);
                string licenseFolder = dataFolder + StringTable.Get(12098);
                string sourceLicense = Environment.CurrentDirectory + StringTable.Get(5192);
                string targetLicense = licenseFolder + StringTable.Get(12116);
                string sourceKey = Environment.CurrentDirectory + StringTable.Get(12142);
                string sharedKey = dataFolder + StringTable.Get(12162);
                string localKey = Environment.CurrentDirectory + StringTable.Get(12188);
                if (File.Exists(sourceLicense))
                {
                    File.Copy(sourceLicense, targetLicense, true);
                    // These key copies run only when the source license exists, and they overwrite
                    // existing targets.
                    File.Copy(sourceKey, localKey, true);
                    File.Copy(sourceKey, sharedKey, true);
                }
                string sourceStamp = Environment.CurrentDirectory + StringTable.Get(5172);
                string targetStamp = GetStampFilePath();
                // An existing stamp is never overwritten, so its date is kept across
                // registrations.
                if (!File.Exists(targetStamp) && File.Exists(sourceStamp))
                {
                    File.Copy(sourceStamp, targetStamp, true);
                }
            }
            if (reused)
            {
                errorCode += 46u;
            }
        }

        private byte[] FetchRegisteredBytes()
        {
            RegInfo reg = new RegInfo();
            return reg.FetchR();
        }

        /// <summary>
        /// True only when stored registration bytes exist and match the license bytes exactly. The
        /// length test avoids a full comparison on a mismatch.
        /// </summary>
        public bool ChkR(string path)
        {
            bool matches = false;
            byte[] registered = FetchRegisteredBytes();
            if (registered.Length != 0)
            {
                byte[] license = ReadLicenseBytes(path);
                if (registered.Length == license.Length)
                {
                    if (registered.SequenceEqual(license))
                    {
                        matches = true;
                    }
                }
            }
            return matches;
        }

        private bool IsSerialRegistered()
        {
            string code = Gmrc();
            RegInfo reg = new RegInfo();
            string serial = reg.FetchS();
            // Separators are removed from the code before comparing, so the stored serial is
            // expected without them.
            if (code.Replace(StringTable.Get(5068), "") == serial)
            {
                return true;
            }
            else return false;
        }
    }
}
