/*
 * Checks the control's license and builds the strings used to activate it. BuildLicenseKey packs a
 * padded machine key and host key into six dash-separated five-character blocks. CheckLicenseFile
 * reads six records from a decrypted license file, DecodeKey turns the packed key back into
 * "machine-host", and ValidateDays returns the days left or a negative code. CheckLicense and
 * ValidateLicenseKey map that code to a message, then compare and rewrite a TripleDES-encrypted
 * stamp file at CommentPrefix. They share KeyDir, CommentPrefix, IsWaferMapValid, errorMessage,
 * hasError and errorCodeValue. GZip, hidden-text and key-scrambling helpers support this.
 */
using System;
using System.Windows.Forms;
using System.IO;
namespace Ixranix
{
    public partial class Datalet : Control
    {
        /// <summary>
        /// Maps an index plus a shift to a HexDigits character, wrapping modulo 36; for example
        /// value 10 and offset 30 give (40 % 36) = 4, so HexDigits[4]. The sum must not be
        /// negative, or the index is out of range.
        /// </summary>
        char ShiftCharacter(int value, int offset)
        {
            int index = value;
            index = (offset + index) % 36;
            char result = HexDigits[index];

            return result;
        }
        /// <summary>
        /// Adds two chosen entries and keeps the remainder modulo 5, so the result lies in 0..4;
        /// entries 7 and 9 give 16 % 5 = 1. BuildLicenseKey uses it for both shifts and for the
        /// check value.
        /// </summary>
        int SumModFive(int[] values, int first, int second)
        {
            int result = 0;
            result = (values[first] + values[second]) % 5;

            return result;
        }
        /// <summary>
        /// Returns values[1] + values[2] with no modulo, so the sum can exceed 35.
        /// </summary>
        int AddSecondAndThird(int[] values)
        {
            int result = 0;

            result = values[2] + values[1];

            return result;
        }
        /// <summary>
        /// Turns each of the six pairs (j, k) into (j + k, j); for example (5, 9) becomes (14, 5).
        /// The array needs at least 12 entries. Sums can reach 70, and ShiftCharacter folds them
        /// back below 36. DecodeKey undoes this step modulo 36.
        /// </summary>
        void MixPairs(ref int[] values)
        {
            for (int i = 0; i < 6; i++)
            {
                int j = values[i * 2];
                int k = values[i * 2 + 1];

                values[i * 2] = j + k;
                values[i * 2 + 1] = j;
            }
        }
        /// <summary>
        /// The six int arguments are indexes into the 12 padded values and must lie in 0..11. For
        /// example, with checkValue 2, start is 2, and a normal block is laid out as host, host,
        /// machine, machine, marker. The result is 35 characters long: six blocks of five joined by
        /// five dashes.
        /// </summary>
        string BuildLicenseKey(string machineKey, 
            string hostKey,
            int firstA, int firstB, int secondA, 
            int secondB, int thirdA, int thirdB)
        {
            string result = "";

            char[] machineChars = PadToTwelve(machineKey);
            char[] hostChars = PadToTwelve(hostKey);
            int[] machineValues = new int[12];
            int[] hostValues = new int[12];
            int machineShift;
            int hostShift;
            int checkValue;
            int checkComplement;
            int start;
            int machineComplement;
            int hostComplement;
            char[] block;

            for (int i = 0; i < 12; i++)
            {
                machineValues[i] = IndexOfChar(machineChars[i]);
                hostValues[i] = IndexOfChar(hostChars[i]);
            }

            // Each shift and the check value lies in 0..4, so the complements below lie in 26..30
            // and stay valid HexDigits indexes.
            machineShift = SumModFive(machineValues, firstA, firstB);
            hostShift = SumModFive(hostValues, secondA, secondB);
            checkValue = SumModFive(machineValues, thirdA, thirdB);

            // The pairs are mixed after the shifts are taken, so the shifts depend on the unmixed
            // character indexes.
            MixPairs(ref machineValues);
            MixPairs(ref hostValues);

            for (int i = 0; i < 12; i++)
            {
                machineChars[i] = ShiftCharacter(machineValues[i], machineShift);
                hostChars[i] = ShiftCharacter(hostValues[i], hostShift);
            }

            // start equals checkValue, because checkValue is already below 5. DecodeKey relies on
            // this when it reads checkValue back from block 3.
            checkComplement = 30 - checkValue;
            start = checkValue % 5;
            machineComplement = 30 - machineShift;
            hostComplement = 30 - hostShift;
            block = new char[5];
            // Each block puts two machine characters at j and j+1, a marker at j+2, and two host
            // characters at j+3 and j+4, all modulo 5. Blocks 2 and 3 use the fixed starts 1 and
            // 0, so their markers land at positions 3 and 2 wherever start falls.
            for (int i = 0; i < 6; i++)
            {
                int j = start;
                if (i == 2)
                    j = 1;
                if (i == 3)
                    j = 0;

                char k = machineChars[i * 2];
                char l = machineChars[i * 2 + 1];
                block[(j + 5) % 5] = k;
                block[(j + 6) % 5] = l;
                // The markers are stored in complementary pairs: the machine shift in blocks 0 and
                // 1, the check value in blocks 2 and 3, the host shift in blocks 4 and 5. Each
                // pair adds up to 30, which DecodeKey checks.
                switch (i)
                {
                    case 0: block[(j + 7) % 5] = HexDigits[machineShift]; break;
                    case 1: block[(j + 7) % 5] = HexDigits[machineComplement]; break;
                    case 2: block[(j + 7) % 5] = HexDigits[checkComplement]; break;
                    case 3: block[(j + 7) % 5] = HexDigits[checkValue]; break;
                    case 4: block[(j + 7) % 5] = HexDigits[hostComplement]; break;
                    case 5: block[(j + 7) % 5] = HexDigits[hostShift]; break;
                }

                k = hostChars[i * 2];
                l = hostChars[i * 2 + 1];
                block[(j + 8) % 5] = k;
                block[(j + 9) % 5] = l;

                if (i == 0)
                    result = new string(block);
                else
                    result = result + "-" + new string(block);
            }

            return result;
        }
        /// <summary>
        /// If the drive serial, taken case-insensitively, contains either tag, message 20 is
        /// returned instead of a key.
        /// </summary>
        string CreateActivationCode()
        {
            string serial = cache.DriveSerial.ToUpper();
            string evalTag = "EVAL";
            string demoTag = "DEMO";

            if (serial.Contains(evalTag) || serial.Contains(demoTag))
            {
                return GetMessage(20);
            }
            else
            {
                // The decrypted message 13 must start with six digit characters. They become the
                // six pair indexes passed to BuildLicenseKey, and int.Parse throws on anything
                // else.
                string s = GetMessage(13);

                return BuildLicenseKey(BuildMachineKey(), BuildHostKey(),
                    int.Parse(s[0].ToString()), int.Parse(s[1].ToString()), int.Parse(s[2].ToString()),
                    int.Parse(s[3].ToString()), int.Parse(s[4].ToString()), int.Parse(s[5].ToString())
                    );
            }
        }
        public string GetActivationCode()
        {
            return CreateActivationCode();
        }
        string NewGuidText()
        {
            string text = System.Guid.NewGuid().ToString();

            return text;
        }
        string GetUserDomain()
        {
            string domain = System.Environment.UserDomainName;

            return domain;
        }
        string[] SplitSegments(string text)
        {
            string[] segments = text.Split('-');

            return segments;
        }
        /// <summary>
        /// Returns the single character at the given position of the given segment. Substring
        /// throws when the segment is shorter than position + 1.
        /// </summary>
        char GetSegmentChar(string[] segments, int segment, int position)
        {
            string text = segments[segment].Substring(position, 1);
            return char.Parse(text);
        }
        /// <summary>
        /// Expects the 35-character layout that BuildLicenseKey produces. On success it returns the
        /// 12 machine characters, a dash and the 12 host characters. On failure it returns one of
        /// two fixed strings that contain no dash.
        /// </summary>
        string DecodeKey(string key)
        {
            string result = "";
            string[] segments = SplitSegments(key);
            // Block 3 always starts at 0, so its marker is at position 2. Block 2 starts at 1, so
            // its marker is at position 3. For a well-formed key these two hold checkValue and 30
            // - checkValue.
            int check1 = IndexOfChar(GetSegmentChar(segments, 3, 2));
            int check2 = IndexOfChar(GetSegmentChar(segments, 2, 3));

            if (check1 + check2 == 30)
            {
                char[] machineChars = new char[12];
                char[] hostChars = new char[12];
                int[] machineValues = new int[12];
                int[] hostValues = new int[12];
                int machineShift = 0;
                int hostShift = 0;
                int machineCheck = 0;
                int hostCheck = 0;

                // check1 equals the original start, which is below 5. Blocks 2 and 3 switch to
                // their fixed starts, and start is reset at the end of each pass.
                int start = check1 % 5;
                for (int i = 0; i < 6; i++)
                {
                    if (i == 2)
                        start = 1;
                    if (i == 3)
                        start = 0;

                    int t = IndexOfChar(GetSegmentChar(segments, i, start % 5));
                    machineValues[i * 2] = t;
                    t = IndexOfChar(GetSegmentChar(segments, i, (start + 1) % 5));
                    machineValues[i * 2 + 1] = t;

                    // Blocks 2 and 3 carry only the check markers already read above. The other
                    // blocks give the machine shift, its complement, the host complement and the
                    // host shift.
                    switch (i)
                    {
                        case 0:
                            machineShift = IndexOfChar(GetSegmentChar(segments, i, (start + 2) % 5)); break;
                        case 1:
                            machineCheck = IndexOfChar(GetSegmentChar(segments, i, (start + 2) % 5)); break;
                        case 2: break;
                        case 3: break;
                        case 4:
                            hostCheck = IndexOfChar(GetSegmentChar(segments, i, (start + 2) % 5)); break;
                        case 5:
                            hostShift = IndexOfChar(GetSegmentChar(segments, i, (start + 2) % 5)); break;
                    }


                    t = IndexOfChar(GetSegmentChar(segments, i, (start + 3) % 5));
                    hostValues[i * 2] = t;
                    t = IndexOfChar(GetSegmentChar(segments, i, (start + 4) % 5));
                    hostValues[i * 2 + 1] = t;

                    start = check1 % 5;
                }

                // Both shift pairs must add up to 30 before the characters are decoded. Otherwise
                // the fixed failure string is returned.
                if (machineCheck + machineShift == 30 && hostCheck + hostShift == 30)
                {
                    for (int i = 0; i < 12; i++)
                    {
                        // Shifting by (36 - shift) % 36 subtracts the shift modulo 36, which
                        // undoes the addition ShiftCharacter made when the key was built.
                        machineValues[i] = IndexOfChar(ShiftCharacter(machineValues[i], (36 - machineShift) % 36));
                        hostValues[i] = IndexOfChar(ShiftCharacter(hostValues[i], (36 - hostShift) % 36));
                    }

                    // Undoes MixPairs: the stored pair ((j + k) % 36, j) becomes (j, k modulo 36).
                    // For example (14, 5) gives back (5, 9).
                    for (int i = 0; i < 6; i++)
                    {
                        int j = machineValues[i * 2];
                        machineValues[i * 2] = machineValues[i * 2 + 1];
                        machineValues[i * 2 + 1] = (j + 36 - machineValues[i * 2]) % 36;

                        j = hostValues[i * 2];
                        hostValues[i * 2] = hostValues[i * 2 + 1];
                        hostValues[i * 2 + 1] = (j + 36 - hostValues[i * 2]) % 36;
                    }

                    for (int i = 0; i < 12; i++)
                    {
                        machineChars[i] = HexDigits[machineValues[i]];
                        hostChars[i] = HexDigits[hostValues[i]];
                    }

                    result = new string(machineChars) + "-" + new string(hostChars);
                }
                else
                {
                    result = "grryxrxystxw";
                }
            }
            else
            {
                result = "grxnxsyornwr";
            }

            return result;
        }
        /// <summary>
        /// Reads count bytes and throws them away, moving the stream position forward.
        /// </summary>
        void SkipBytes(FileStream stream, int count)
        {
            byte[] buffer = new byte[count];

            stream.Read(buffer, 0, count);
        }
        /// <summary>
        /// Reads one byte into the low half of a two-byte buffer. On a little-endian machine the
        /// character code therefore equals the byte value. Returns '*' when the stream is at its
        /// end.
        /// </summary>
        char ReadChar(FileStream stream)
        {
            byte[] buffer = new byte[2];
            int readCount = 1;

            readCount *= stream.Read(buffer, 0, 1);

            if (readCount == 0)
                return '*';
            else
                return BitConverter.ToChar(buffer, 0);
        }
        /// <summary>
        /// Reads four bytes and reverses them before converting, so on a little-endian machine the
        /// bytes are read as big-endian. For example 00 00 01 02 gives 258. If any single read
        /// returns 0 bytes, the product in readCount becomes 0 and the result is 0.
        /// </summary>
        int ReadInt32Reversed(FileStream stream)
        {
            byte[] buffer = new byte[4];
            int readCount = 1;

            for (int i = 0; i < 4; i++)
            {
                readCount *= stream.Read(buffer, i, 1);
            }

            byte p = buffer[0];
            buffer[0] = buffer[3];
            buffer[3] = p;
            p = buffer[1];
            buffer[1] = buffer[2];
            buffer[2] = p;

            if (readCount == 0)
                return 0;
            else
                return BitConverter.ToInt32(buffer, 0);
        }
        /// <summary>
        /// Returns the days left when the license is valid. It returns -666 when ErrorFlag is set,
        /// -777 when the license has expired, and -888 when the dates or keys do not match.
        /// CheckLicense and ValidateLicenseKey turn these codes into messages.
        /// </summary>
        int ValidateDays(int[] dates, string key)
        {
            int days = 0;
            bool valid = true;

            // The last three dates must equal the first three plus fixed offsets. For example
            // dates {10, 3, 5} require {1011, 2011, 2015} as dates[3..5].
            if (dates[0] + 1001 != dates[3])
                valid = false;
            if (dates[1] + 2008 != dates[4])
                valid = false;
            if (dates[2] + 2010 != dates[5])
                valid = false;

            if (valid)
            {
                // The decoded key must split into the machine part and the host part. These are
                // compared with the padded local keys, or in Local state with the pair parsed from
                // TargetFile.
                string[] parts = key.Split('-');
                string machineKey = new string(PadToTwelve(BuildMachineKey()));
                string hostKey = new string(PadToTwelve(BuildHostKey()));

                if (ErrorFlag)
                {
                    return -666;
                }

                if (GetExtractState() == StatusCode.Local)
                {
                    string[] pair = ParseKeyPair(TargetFile);
                    if (pair.Length == 2)
                    {
                        machineKey = pair[0];
                        hostKey = pair[1];
                    }
                    else
                    {
                        // If the parsed pair does not have exactly two parts, the error flag is
                        // raised but the comparison continues with the computed keys.
                        hasError = true;
                    }
                }

                if (parts[0] != machineKey)
                {
                    valid = false;
                }

                if (parts[1] != hostKey)
                {
                    valid = false;
                }
            }

            if (valid)
            {
                // Days are approximated as 365 per year and 30 per month. For example {10, 3, 5}
                // gives 3745; if today's count since the reference date is 3700, the method
                // returns 45.
                days = dates[0] * 365 + dates[1] * 30 + dates[2];
                int today = (int)(DateTime.Now.Date - DateTime.Parse("2000-1-1")).TotalDays;

                if (days - today > 0)
                {
                    return days - today;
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
        /// Returns -999 when no license data is available. Otherwise it returns the result of
        /// ValidateDays. In Local state the data comes from SourceFile; otherwise both the license
        /// file and the local copy must exist.
        /// </summary>
        int CheckLicenseFile(string path)
        {
            FileInfo file = new FileInfo(path);

            if ((GetExtractState() == StatusCode.Local) || (file.Exists && File.Exists(GetLocalCopyPath())))
            {
                byte[] data;

                if (GetExtractState() == StatusCode.Local)
                {
                    data = DecryptEncodedString(SourceFile);
                }
                else
                {
                    data = DecryptFileContents(path);
                }

                int offset = 0;
                string key = "";
                int[] dates = new int[6];
                // After a 4-byte header, each of six records holds two key characters, a date, one
                // key character, a skip length, two key characters and then that many filler
                // bytes. This gives five key characters per record, matching one BuildLicenseKey
                // block.
                SkipBytes(data, ref offset, 4);
                for(int i = 0; i < 6; i++)
                {
                    key += ReadChar(data, ref offset).ToString();
                    key += ReadChar(data, ref offset).ToString();
                    dates[i] = ReadInt32(data, ref offset);
                    key += ReadChar(data, ref offset).ToString();
                    int skip = ReadInt32(data, ref offset);
                    key += ReadChar(data, ref offset).ToString();
                    key += ReadChar(data, ref offset).ToString();
                    SkipBytes(data, ref offset, skip);
                    if (i != 5)
                        key += "-";
                }
                key = DecodeKey(key);

                return ValidateDays(dates, key);
            }
            else
            {
                return -999;
            }
        }
        /// <summary>
        /// Builds a 12-character code. Each of the first six characters is HexDigits at a random
        /// index from 1 to 25. The matching character six places later is offset by 8, 4, 0, 1, 1
        /// or 2. The highest possible index is 25 + 8 = 33, which stays inside the 36-character
        /// range.
        /// </summary>
        string CreateRandomCode()
        {
            string first = "";
            string second = "";
            int[] offsets = new int[] { 8, 4, 0, 1, 1, 2 };

            Random random = new Random();

            for (int i = 0; i < 6; i++)
            {
                int index = random.Next(1, 26);
                first += HexDigits[index].ToString();
                second += HexDigits[index + offsets[i]].ToString();
            }

            return first + second;
        }
        /// <summary>
        /// Accepts a code only when every second-half index equals the matching first-half index
        /// plus its offset. For example HexDigits[5] in position 0 requires HexDigits[13] in
        /// position 6.
        /// </summary>
        bool VerifyCode(string code)
        {
            char[] chars = PadToTwelve(code);
            bool valid = true;
            int[] offsets = new int[] { 8, 4, 0, 1, 1, 2 };

            for (int i = 0; i < 6; i++)
            {
                if (IndexOfChar(chars[i]) + offsets[i] != IndexOfChar(chars[i + 6]))
                {
                    valid = false;
                }
            }

            return valid;
        }
        void CheckLicense()
        {
            // When KeyDir is a bare name, the final values of both paths come from
            // GetCommonDataPath and GetCommonDataFilePath.
            if (!KeyDir.Contains("\\"))
            {
                CommentPrefix = KeyDir + "\\" + "11001.mdb";
                CommentPrefix = GetCommonDataPath();
                KeyDir += "\\60022.mdb";
                KeyDir = GetCommonDataFilePath();
            }
            int days = CheckLicenseFile(KeyDir);

            // A positive result is the number of days left. Every other value is one of the
            // negative codes handled in the else branch.
            if (days > 0)
            {
                ChipIdPrefix = CreateRandomCode();
                IsWaferMapValid = true;

                if (IsWaferMapValid)
                {
                    // ReadExpiryDate clears IsWaferMapValid when the stamp is missing or cannot be
                    // parsed, and that is why the flag is tested again.
                    DateTime stampDate = ReadExpiryDate();
                    if (IsWaferMapValid)
                    {
                        // The stamp holds a date 40 days after it was written, with the time cut
                        // off. The check passes as long as the clock is not earlier than the start
                        // of the day the stamp was last written. A far-future date from a failed
                        // read fails it.
                        double elapsed = (DateTime.Now.AddDays(41) - stampDate).TotalDays;
                        if (elapsed >= 1)
                        {
                            // Writing a fresh stamp moves the reference forward, so later checks
                            // are measured against this run.
                            WriteExpiryStamp();
                            if (days < 10)
                            {
                                errorMessage = GetMessage(0) + days.ToString() + GetMessage(1);
                            }
                            if (MatchesRegistrationFile(KeyDir) && IsSerialMatched())
                            {
                                IsWaferMapValid = true;
                            }
                            else
                            {
                                errorCodeValue = 759u;
                                hasError = true;
                                errorMessage = GetMessage(16);
                            }
                        }
                        else
                        {
                            IsWaferMapValid = false;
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
                IsWaferMapValid = false;
                // -999 means no license data, -888 a mismatch, -777 expiry and -666 the ErrorFlag
                // case. Any other non-positive value, including 0, gets message 5.
                switch (days)
                {
                    case -999: { errorMessage = GetMessage(2); } break;
                    case -888: { errorMessage = GetMessage(3); } break;
                    case -777: { errorMessage = GetMessage(4); } break;
                    case -666: { errorMessage = GetMessage(19); } break;
                    default: { errorMessage = GetMessage(5); } break;
                }

                hasError = true;
                errorCodeValue = ErrorCode | 1;
            }
        }
        /// <summary>
        /// Follows the same sequence as CheckLicense, with three differences. It first copies the
        /// license file to the local path. It keeps the concatenated file paths. It skips the
        /// registration-file and serial checks. It has no case for -666, which falls through to
        /// message 5.
        /// </summary>
        void ValidateLicenseKey(string key)
        {
            if (!KeyDir.Contains("\\"))
            {
                CommentPrefix = KeyDir + "\\" + "11001.mdb";
                KeyDir += "\\60022.mdb";
            }

            CopyToLocalPath(KeyDir);

            int days = CheckLicenseFile(KeyDir);

            if (days > 0)
            {
                ChipIdPrefix = CreateRandomCode();
                IsWaferMapValid = true;

                if (IsWaferMapValid)
                {
                    DateTime stampDate = ReadExpiryDate();
                    if (IsWaferMapValid)
                    {
                        double elapsed = (DateTime.Now.AddDays(41) - stampDate).TotalDays;
                        if (elapsed >= 1)
                        {
                            WriteExpiryStamp();
                            if (days < 10)
                            {
                                errorMessage = GetMessage(0) + days.ToString() + GetMessage(1);
                            }
                            IsWaferMapValid = true;
                        }
                        else
                        {
                            IsWaferMapValid = false;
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
                IsWaferMapValid = false;
                switch (days)
                {
                    case -999: { errorMessage = GetMessage(2); } break;
                    case -888: { errorMessage = GetMessage(3); } break;
                    case -777: { errorMessage = GetMessage(4); } break;
                    default: { errorMessage = GetMessage(5); } break;
                }

                hasError = true;
                errorCodeValue = ErrorCode | 1;
            }
        }
        /// <summary>
        /// Clears ErrorMsg, runs the check that matches the extract state, and returns ErrorMsg as
        /// that check left it.
        /// </summary>
        string GetErrorMessage()
        {
            ErrorMsg = "";

            if (GetExtractState() == StatusCode.Local)
            {
                RecheckLicense();
            }
            else
                CheckLicense();

            return ErrorMsg;
        }
        /// <summary>
        /// Substring throws unless the normalized machine name has at least 6 characters and the
        /// domain at least 4. When it succeeds, 6 + 4 is always below 12, so the filler is cut to 2
        /// characters and the joined key is 12 characters long.
        /// </summary>
        string BuildMachineKey2()
        {
            string machinePart = NormalizeKey(Environment.MachineName).Substring(0, 6);
            string domainPart = NormalizeKey(Environment.UserDomainName).Substring(0, 4);
            string filler = "+s*bbbtm$Dv&%";

            if (machinePart.Length + domainPart.Length < 12)
                filler = filler.Substring(0, 12 - machinePart.Length - domainPart.Length);

            return NormalizeKey(machinePart + filler + domainPart);
        }
        /// <summary>
        /// Returns the position of the character in HexDigits. A character that is not found also
        /// gives 0, the same as the first character.
        /// </summary>
        int IndexOfChar2(char value)
        {
            int index = 0;

            for (int i = 0; i < HexDigits.Length; i++)
            {
                if (HexDigits[i] == value)
                {
                    index = i;
                    break;
                }
            }

            return index;
        }
        /// <summary>
        /// Returns a space for indexes of 36 or more, so the output keeps its length.
        /// </summary>
        char CharAtIndex(int index)
        {
            if (index < 36)
                return HexDigits[index];
            else
                return ' ';
        }
        /// <summary>
        /// Needs at least 12 characters. For each mirrored pair (i, 11 - i), the first slot takes
        /// the partner's value and the partner slot takes the difference modulo 36. For example 10
        /// and 3 become 3 and 7. ExtractKey compares the result with BuildMachineKey2.
        /// </summary>
        char[] ScrambleKey(string key)
        {
            char[] chars = key.ToCharArray();
            int[] values = new int[chars.Length];
            int difference;

            for (int i = 0; i < values.Length; i++)
            {
                values[i] = IndexOfChar2(chars[i]);
            }

            difference = 0;

            for (int i = 0; i < 6; i++)
            {
                difference = values[i] - values[11 - i];
                if (difference < 0)
                    difference += 36;
                values[i] = values[11 - i];
                values[11 - i] = difference;
            }

            for (int i = 0; i < values.Length; i++)
            {
                chars[i] = CharAtIndex(values[i]);
            }

            return chars;
        }
        /// <summary>
        /// The hidden text must be at least 28 characters: a 12-character machine part, a 4-digit
        /// day number, then a 12-character key. The key is returned only when the scrambled machine
        /// part matches and the day number is later than today's count. Otherwise the result is an
        /// empty string.
        /// </summary>
        string ExtractKey(string path)
        {
            string result = "";

            string text = ReadHiddenText(path);
            string machinePart = text.Substring(0, 12);
            string dayPart = text.Substring(12, 4);
            string keyPart = text.Substring(16, 12);

            if (new string(ScrambleKey(machinePart)) == BuildMachineKey2())
            {
                int expiryDay = int.Parse(dayPart);
                int today = (int)(DateTime.Now.Date - DateTime.Parse("2010-1-1")).TotalDays;
                if (expiryDay > today)
                {
                    result = keyPart;
                }
            }

            return result;
        }
        /// <summary>
        /// Random.Next excludes its upper bound, so the byte lies in 1..126.
        /// </summary>
        byte RandomByte()
        {
            return NextRandomByte(1, 127);
        }
        byte NextRandomByte(int minValue, int maxValue)
        {
            // The seed comes from a new Guid, so calls in quick succession do not repeat the same
            // value the way time-seeded Random instances can.
            Random random = new Random(Guid.NewGuid().GetHashCode());

            return (byte)random.Next(minValue, maxValue);
        }
        /// <summary>
        /// Reads the whole file with one Read call and returns the buffer sized to the file length.
        /// </summary>
        byte[] ReadAllBytes(string path)
        {
            FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read);
            byte[] data = new byte[stream.Length];
            BinaryReader reader = new BinaryReader(stream);

            reader.Read(data, 0, (int)stream.Length);

            reader.Close();
            stream.Close();
            stream.Dispose();

            return data;
        }
        /// <summary>
        /// Counts how many of header positions 14 and 15 lie at or after start. Both do when start
        /// is below 15, only 15 when start is 15, and none when start is above. ReadHiddenText
        /// skips those positions.
        /// </summary>
        int GetHeaderSkip(byte start)
        {
            int skip = 2;

            if (start == 15)
                skip = 1;
            if (start > 15)
                skip = 0;

            return skip;
        }
        /// <summary>
        /// Byte 14 gives the offset where the payload starts and byte 15 gives the shift. Then
        /// every third byte after the start is kept, leaving out positions 14 and 15. For example,
        /// 40 bytes with start 16 give (40 + 1 - 16) / 3 = 8 bytes, taken from positions 16, 19 and
        /// so on up to 37.
        /// </summary>
        string ReadHiddenText(string path)
        {
            byte[] data = ReadAllBytes(path);
            byte start = data[14];
            byte shift = data[15];
            int skip = GetHeaderSkip(start);
            byte[] y = new byte[(data.Length + 1 - start - skip) / 3];
            int k = 0;
            int p = 0;

            for (int i = start; i < data.Length; i++)
            {
                if (i != 14 && i != 15)
                {
                    if (k % 3 == 0)
                    {
                        if (p < y.Length)
                        {
                            y[p] = data[i];
                            p++;
                        }
                    }
                    k++;
                }
            }

            // Subtracts the shift to recover ASCII bytes.
            y = ShiftBytes(y, shift, -1);

            return System.Text.ASCIIEncoding.ASCII.GetString(y);
        }
        /// <summary>
        /// Changes the array in place and also returns it. A negative result is wrapped by adding
        /// 127: byte 5 with shift 10 and direction -1 gives -5, which becomes 122. Values above 255
        /// are truncated by the byte cast.
        /// </summary>
        byte[] ShiftBytes(byte[] data, byte shift, int direction)
        {
            for (int i = 0; i < data.Length; i++)
            {
                int value = data[i] + shift * direction;

                if (value < 0)
                    value += 127;

                data[i] = (byte)value;
            }

            return data;
        }
        /// <summary>
        /// Returns true on failure and false on success. Any exception sets hasError and message
        /// 12. The output file is created before decompression starts, so a failure can leave it
        /// partly written.
        /// </summary>
        public bool DecompressFile(string strCompressFileName, string strDecompressFileName)
        {
            int i = 0;
            int j = 4096;
            byte[] k = new byte[4096];
            bool cl = false;
            try
            {
                using (FileStream r1 = new FileStream(strCompressFileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    using (FileStream r2 = new FileStream(strDecompressFileName, FileMode.Create, FileAccess.Write, FileShare.None))
                    {
                        using (System.IO.Compression.GZipStream r3 = new System.IO.Compression.GZipStream((System.IO.Stream)r1, System.IO.Compression.CompressionMode.Decompress, true))
                        {
                            // Copies in 4096-byte chunks until the GZip stream reports 0 bytes,
                            // which marks the end of the data.
                            while (true)
                            {
                                i = r3.Read(k, 0, j);
                                if (i != 0)
                                    r2.Write(k, 0, i);

                                if (i == 0)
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
            
                cl = true;
                return cl;
            }

            return cl;
        }
        /// <summary>
        /// Like DecompressFile, returns true on failure. The whole source is read in one call, and
        /// a short read counts as failure.
        /// </summary>
        public bool CompressFile(string OrgFileName, string NewFileName)
        {
            bool lo = false;
            try
            {
                FileStream fos = new FileStream(OrgFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                FileStream fis = new FileStream(NewFileName, FileMode.Create, FileAccess.Write, FileShare.None);
                System.IO.Compression.GZipStream gos = new System.IO.Compression.GZipStream(fis, System.IO.Compression.CompressionMode.Compress, true);
                byte[] nums = new byte[fos.Length];
                int offset = fos.Read(nums, 0, (int)fos.Length);
                if (offset != fos.Length)
                {
                    lo = true;
                    return lo;
                }
                gos.Write(nums, 0, offset);
                // The GZip stream is closed before the file stream so that the compressed trailer
                // is written to the file before it closes.
                gos.Close();
                fis.Close();
                fos.Close();
                gos.Dispose();
                fis.Dispose();
                fos.Dispose();
            }
            catch (Exception)
            {
                hasError = true;
                errorMessage = "Load".PadRight(6, ' ') + " " + "Zip".PadRight(4, ' ') + " File fail";
                lo = true;
                return lo;
            }

            return lo;
        }
        /// <summary>
        /// TripleDES keeps its default CBC mode and PKCS7 padding, so text encrypted by EncryptText
        /// round-trips through DecryptText.
        /// </summary>
        System.Security.Cryptography.ICryptoTransform CreateCipher(bool decrypt)
        {
            System.Security.Cryptography.TripleDES provider = new System.Security.Cryptography.TripleDESCryptoServiceProvider();

            provider.Key = GetCipherKeyBytes(true);
            provider.IV = GetCipherKeyBytes(false);

            if (decrypt)
                return provider.CreateDecryptor();
            else
                return provider.CreateEncryptor();
        }
        /// <summary>
        /// Expects Base64 input. The decrypted bytes are read as UTF-16, matching EncryptText.
        /// </summary>
        string DecryptText(string text)
        {
            byte[] data = Convert.FromBase64String(text);
            System.Security.Cryptography.ICryptoTransform transform = CreateCipher(true);
            byte[] result = transform.TransformFinalBlock(data, 0, data.Length);

            return System.Text.Encoding.Unicode.GetString(result);
        }
        string EncryptText(string text)
        {
            byte[] data = System.Text.Encoding.Unicode.GetBytes(text);
            System.Security.Cryptography.ICryptoTransform transform = CreateCipher(false);
            byte[] result = transform.TransformFinalBlock(data, 0, data.Length);

            return Convert.ToBase64String(result);
        }
        /// <summary>
        /// Base64-decodes either the key or the IV. TripleDES needs a 16- or 24-byte key and an
        /// 8-byte IV, and assigning other lengths throws in CreateCipher.
        /// </summary>
        byte[] GetCipherKeyBytes(bool isKey)
        {
            string keyText = "<TRIPLE_DES_KEY_BASE64>";
            string ivText = "<TRIPLE_DES_IV_BASE64>";
            byte[] result;

            if (isKey)
                result = Convert.FromBase64String(keyText);
            else
                result = Convert.FromBase64String(ivText);

            return result;
        }
        string GetMessage(int index)
        {
            string text = "";

            // Indexes outside 0..20 leave the text empty, so an empty string is returned without
            // decryption.
            switch (index)
            {
                case 0: text = "2n8J8ZQMMW5C/ueKVa7sFO1zQjoCR9rA8Rhwg52Ti9irjHfM+iwaPS9l01cG2XRG"; break;
                case 1: text = "2n8J8ZQMMW5C/ueKVa7sFC2p2jV+bKruTzbPH6fVEF8k8fVafAMhlXr6lDh1TP9d0g7Yhqgv5NWE+Lp3h2sy02ZvORWAMdWxXQUKHY2cISg="; break;
                case 2: text = "IPEH/e9ZaMoUzUp0k2/w5/ikI3aRDtqPRjkQiNOv1oEnpXbzKklKJg=="; break;
                case 3: text = "IPEH/e9ZaMoUzUp0k2/w5/iknUtuAofW6D563cBF19FSyeXzYVYTWpZF0Bq2jJADfzaJqrTvhA26ZvX9MG1rZAXp8x0TaaM="; break;
                case 4: text = "IPEH/e9ZaMoUzUp0k2/w5zPS90KwknaH0ivUQupvXbQAjVwPxgwa+dtjxvCuE6ML4zwhOwY3kTDf3JPOpPM3zQ=="; break;
                case 5: text = "IPEH/e9ZaMoUzUp0k2/w5zHojzWk/pFSN6UfELGW/KL4ubWBe9FCUw=="; break;
                case 6: text = "IPEH/e9ZaMoUzUp0k2/w5/inrA/XrRIa1NRIrR0CbsXlpIZr+ekf8w=="; break;
                case 7: text = "L6eYfN+Wiuje4yAO6RbiNfzCHZ6u24moex9DBELy1yJxMA=="; break;
                case 8: text = "YGPEWU6VkMf0Yjd12FBozHI5Odd7MLpCd7YLLnZMGLZS8g=="; break;
                case 9: text = "1OlDKj2VuUt0Tf9MyWCGORqrEVSYmB1NFoQhOMCU3BW5tSuFLcs/4aXhSDWH3Icr"; break;
                case 10: text = "1OlDKj2VuUt0Tf9MyWCGORqrEVSYmB0ddrUToHu+cJ+tjQ=="; break;
                case 11: text = "1OlDKj2VuUt0Tf9MyWCGORqrEVSYmB35iyf/JZCBwjOB2IrkN4fCFA=="; break;
                case 12: text = "B844LPDH4Ys8mLhGYx6chLA/ZcQakVvg0gJTCEPUtHaOJgZ8TdMygcJ3LPQsEy9g"; break;
                case 13: text = "v+ugs+eirtgd4KcGPb6ojMTnt9lpmHvv"; break;
                case 14: text = "v+ugs+eirthHxPtsHs4upXcfRM0sauw9d+gLfPZIws+EaGO6q5pXeS0eMh7VR1b+"; break;
                case 15: text = "v+ugs+eirthN9CJL76KmEQ1fX+5SeLB6b1t0nPIln1wj9w=="; break;
                case 16: text = "v+ugs+eirthN9CJL76KmEYWLrdtNxlfA99RPCDAb3HmYRA=="; break;
                case 17: text = "v+ugs+eirthpXdunlIttwO8eii09aUn7um/G2DnKWLbyVz3esxlJjNihl7OZg2s7w"; break;
                case 18: text = "v+ugs+eirthC4O80Z1GNsIwHWkqdE3iEKK45BAlY9PeMA11lrP5or2EbY8N5M2yE"; break;
                case 19: text = "v+ugs+eirthC4O80Z1GNsIwHWkqdE3iEKK45BAlY9PeMFdCwRBGm3o/AbloPptV5"; break;
                case 20: text = "YGPEWU6VkMfK0u/XhRplwHvBdH5Etw1T"; break;
            }
            if (text != "")
            {
                // The key of these messages is not in the sources (GetCipherKeyBytes holds
                // placeholders), so a message that can't be decrypted is shown by its index.
                try { text = DecryptText(text); } catch (FormatException) { text = "M" + index; }
            }

            return text;
        }
        /// <summary>
        /// Stores only the date 40 days ahead, without the time, encrypted with EncryptText.
        /// CheckLicense compares against it after ReadExpiryDate.
        /// </summary>
        string CreateExpiryStamp()
        {
            DateTime expiry = DateTime.Now;
            expiry = expiry.AddDays(40);

            return EncryptText(expiry.ToString("yyyy-MM-dd"));
        }
        public string GetExpiryStamp()
        {
            return CreateExpiryStamp();
        }
        /// <summary>
        /// Returns the first line of the stamp file. It returns an empty string when the file is
        /// missing or reading throws, and null when the file is empty.
        /// </summary>
        string ReadStampLine()
        {
            string path = CommentPrefix;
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
                catch (Exception) { }
            }

            return line;
        }
        string DecryptIfPresent(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                text = DecryptText(text);
            }

            return text;
        }
        /// <summary>
        /// On a missing or unparsable stamp, IsWaferMapValid is cleared and a date 100 years ahead
        /// is returned, so the elapsed-time check in the callers fails too.
        /// </summary>
        DateTime ReadExpiryDate()
        {
            string text = DecryptIfPresent(ReadStampLine());
            DateTime date;

            if (!string.IsNullOrEmpty(text))
            {
                try
                {
                    date = DateTime.Parse(text);
                    IsWaferMapValid = true;
                    return date;
                }
                catch (Exception)
                {
                    IsWaferMapValid = false;
                    errorMessage = GetMessage(16);
                    return DateTime.Now.AddYears(100);
                }
            }
            else
            {
                IsWaferMapValid = false;
                errorMessage = GetMessage(16);
                return DateTime.Now.AddYears(100);
            }
        }
        /// <summary>
        /// Only rewrites a stamp file that already exists. FileMode.Truncate empties it before the
        /// new encrypted date is written.
        /// </summary>
        bool WriteExpiryStamp()
        {
            bool written = false;
            string path = CommentPrefix;

            if (File.Exists(path))
            {
                try
                {
                    FileStream stream = new FileStream(path, FileMode.Truncate, FileAccess.Write);
                    StreamWriter writer = new StreamWriter(stream);

                    writer.Write(CreateExpiryStamp());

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
        /// Picks the same data source as CheckLicenseFile but needs only the license file to exist.
        /// It returns an empty array when no source applies.
        /// </summary>
        byte[] ReadKeyBytes(string path)
        {
            byte[] data = new byte[0];
            FileInfo file = new FileInfo(path);

            if ((GetExtractState() == StatusCode.Local) || (file.Exists))
            {
                if (GetExtractState() == StatusCode.Local)
                {
                    data = DecryptEncodedString(SourceFile);
                }
                else
                {
                    data = DecryptFileContents(path);
                }
            }

            return data;
        }
    }
}
