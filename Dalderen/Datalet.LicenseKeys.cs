/*
 * Turns binary result records read from a FileStream into DataTable rows, and builds, encodes and
 * checks a license key tied to the host. Each decoder resets the shared counter u0DJAMyqcS and
 * passes it by ref to every field reader. Later fields are read only while the counter is below
 * UeiJkipqGt, and the decoder ends by handing the counter to roKFXNN4W. Part decoders fill the
 * site's row in JYCLOGRPJG or fU9LrBEvfL, append it to I4PL0ELgKA, drop the site from LKgL9LA1Fl
 * and report progress through CALRERA. On the license side, BuildKey spreads two 12-character host
 * codes over six dash-separated five-character groups, DecodeLicense undoes that, and
 * CheckLicenseDays matches a decoded site string and date triple against this host.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Data;

using System.IO.Ports;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using System.Management;


namespace Dalderen
{
    public partial class Datalet
    {
#region Record Decode
		
		private void DecodePartRecord(System.IO.FileStream fs)
		{
            // The counter must start at zero for each record, because the bound checks below
            // compare the bytes read so far with UeiJkipqGt.
            u0DJAMyqcS = 0;
			byte head = EENdWLhD6(fs, ref u0DJAMyqcS);
			byte site = EENdWLhD6(fs, ref u0DJAMyqcS);
			byte flags = yyNGGxEIg(fs, ref u0DJAMyqcS);
			ushort hardBin = kTsjuD4Ma(fs, ref u0DJAMyqcS);
			ushort testNum = kTsjuD4Ma(fs, ref u0DJAMyqcS);
			ushort softBin = kTsjuD4Ma(fs, ref u0DJAMyqcS);
			short timeSetFlag = J7EQTeqyd(fs, ref u0DJAMyqcS);
			short localTime = J7EQTeqyd(fs, ref u0DJAMyqcS);
			uint testTime = j896L9leo(fs, ref u0DJAMyqcS);
			string alarmId = NpbDAQvtO(fs, ref u0DJAMyqcS);
			string label = "";
			byte[] extension = null;
			// Label and extension are read only when bytes remain, so a short record keeps the
			// empty label and null extension.
			if (u0DJAMyqcS < UeiJkipqGt)
			{
				label = NpbDAQvtO(fs, ref u0DJAMyqcS);
                extension = LBZk2MqGu(fs, ref u0DJAMyqcS);
			}
			int failFlag = 0;
			char result = ' ';
			// Bit 0x08 of the flag byte alone decides the result. For example, flags 0x0C gives
			// 'F' and flags 0x04 gives 'P'.
			if ((flags & 0x08) == 0x08)
			{
				failFlag = 1;
				result = 'F';
			}
			else
			{
				failFlag = 0;
				result = 'P';
			}

			// An empty or all-blank alarm id leaves TEST_TEXT as it was. An id containing '~' or a
			// space is replaced by the 1-based number this row will get once added, so with 9 rows
			// already present it becomes 10.
			if (alarmId.Trim() != "")
			{
				if (alarmId.IndexOf("~") >= 0 || (alarmId.IndexOf(' ') >= 0))
				{
					JYCLOGRPJG[site]["TEST_TEXT"] = I4PL0ELgKA.Rows.Count + 1;
				}
				else
				{
					JYCLOGRPJG[site]["TEST_TEXT"] = alarmId;
				}
			}

			int index = (int)(uint)LKgL9LA1Fl[site] - 1;
			JYCLOGRPJG[site]["TIME_SET_FLAG"] = timeSetFlag;
			JYCLOGRPJG[site]["LOCAL_TIME"] = localTime;
			JYCLOGRPJG[site]["TEST_NUM"] = testNum;
			JYCLOGRPJG[site]["SBIN_NUM"] = softBin;
			JYCLOGRPJG[site]["PASS_FAIL"] = result;
			JYCLOGRPJG[site]["TEST_TIME"] = testTime;
			// The site's prepared row is appended as is, and the site is then removed from
			// LKgL9LA1Fl, so the next record for the same site needs a fresh entry there.
			I4PL0ELgKA.Rows.Add(JYCLOGRPJG[site]);
			LKgL9LA1Fl.Remove(site);
			roKFXNN4W(u0DJAMyqcS);
			// jlILuy1rKY keeps the stream position reached after this record.
			jlILuy1rKY = fs.Position;
			// Progress is reported only while LotInfoTable holds exactly one row. For example,
			// position 512 of a 2048-byte file reports 25.
			if (LotInfoTable.Rows.Count == 1)
			{
                ProgressPercentage = (int)(fs.Position * 100 / fs.Length);
				CALRERA.UpdateProgress(ProgressPercentage);
			}
		}
		
		/// <summary>
		/// Variant that writes into the positional list fU9LrBEvfL[site] instead of named columns,
		/// and adds at most one row per site.
		/// </summary>
		private void DecodePartRecordSmart(System.IO.FileStream fs)
		{
            u0DJAMyqcS = 0;
			byte head = EENdWLhD6(fs, ref u0DJAMyqcS);
			byte site = EENdWLhD6(fs, ref u0DJAMyqcS);
			byte flags = yyNGGxEIg(fs, ref u0DJAMyqcS);
			ushort hardBin = kTsjuD4Ma(fs, ref u0DJAMyqcS);
			ushort testNum = kTsjuD4Ma(fs, ref u0DJAMyqcS);
			ushort softBin = kTsjuD4Ma(fs, ref u0DJAMyqcS);
			short timeSetFlag = J7EQTeqyd(fs, ref u0DJAMyqcS);
			short localTime = J7EQTeqyd(fs, ref u0DJAMyqcS);
			uint testTime = j896L9leo(fs, ref u0DJAMyqcS);
			string alarmId = NpbDAQvtO(fs, ref u0DJAMyqcS);
			string label = "";
			byte[] extension = null;
			if (u0DJAMyqcS < UeiJkipqGt)
			{
				label = NpbDAQvtO(fs, ref u0DJAMyqcS);
				// Commas in the label become semicolons before it is stored in column 14.
				label = label.Replace(',',';');
				extension = LBZk2MqGu(fs, ref u0DJAMyqcS);
			}
			int failFlag = 0;
			char result = ' ';
			if ((flags & 0x08) == 0x08)
			{
				failFlag = 1;
				result = 'F';
			}
			else
			{
				failFlag = 0;
				result = 'P';
			}

			bool isSkipped = false;
			// A "PTL" anywhere in the alarm id still fills the site's values, but keeps the row
			// out of I4PL0ELgKA and out of rBvLi3YMJc.
			if (alarmId.Contains("PTL"))
			{
				isSkipped = true;
			}
			
			// The id is used as the test name when it contains a letter, '-' or '('. Otherwise,
			// for example with "1234" or an empty id, column 5 gets the next row number as text.
			if (!string.IsNullOrEmpty(alarmId) && Regex.IsMatch(alarmId, @"[a-zA-Z-(]"))
			{
				fU9LrBEvfL[site][5] = alarmId;
			}
			else
			{
				fU9LrBEvfL[site][5] = (this.I4PL0ELgKA.Rows.Count + 1).ToString();				//if alarm ID is not consistent use the PIR row number for next as test name
			}

			fU9LrBEvfL[site][8] = timeSetFlag;
			fU9LrBEvfL[site][9] = localTime;
			fU9LrBEvfL[site][10] = testNum;
			fU9LrBEvfL[site][11] = softBin;
			fU9LrBEvfL[site][12] = result;
			fU9LrBEvfL[site][13] = testTime;
			fU9LrBEvfL[site][14] = label;
			if (!isSkipped)
			{
				// Column 15 takes the next unused entry of EGOLhXyaSc. When WrGLeNKQPW is zero at
				// that moment, all remaining entries are joined on with '!'. For example, with
				// entries A, B, C and index 0 the column becomes "A!B!C", and WrGLeNKQPW drops to
				// -1.
				if (dRYLCCtehI < EGOLhXyaSc.Count)
				{
					fU9LrBEvfL[site][15] = EGOLhXyaSc[dRYLCCtehI++];
					if (WrGLeNKQPW == 0 && dRYLCCtehI < EGOLhXyaSc.Count)
					{
						for (int idx = dRYLCCtehI; idx < EGOLhXyaSc.Count; idx++)
						{
							fU9LrBEvfL[site][15] = fU9LrBEvfL[site][15]?.ToString() + "!" + EGOLhXyaSc[idx];
						}
						WrGLeNKQPW = -1;
					}
				}

				DataRow row = I4PL0ELgKA.NewRow();
				// The row copies the site's current values, so later changes to fU9LrBEvfL do not
				// reach a row already added.
				row.ItemArray = fU9LrBEvfL[site].ToArray();
				
				// rBvLi3YMJc records which sites already have a row, so a repeated part record for
				// a site is not appended again.
				if (!rBvLi3YMJc.Contains(site))
				{
					I4PL0ELgKA.Rows.Add(row);
					rBvLi3YMJc.Add(site);
				}
			}
			// WrGLeNKQPW counts down on every part record, skipped or not, and the join above
			// fires on the record where it reaches zero.
			WrGLeNKQPW--;
			LKgL9LA1Fl.Remove(site);
			roKFXNN4W(u0DJAMyqcS);
			jlILuy1rKY = fs.Position;
			{
                ProgressPercentage = (int)(fs.Position * 100 / fs.Length);
				CALRERA.UpdateProgress(ProgressPercentage);
			}
		}

		/// <summary>
		/// Same decoding and TEST_TEXT rules as DecodePartRecord, except that progress is always
		/// reported.
		/// </summary>
		private void DecodePartRecordFull(System.IO.FileStream fs)
		{
            u0DJAMyqcS = 0;
			byte head = EENdWLhD6(fs, ref u0DJAMyqcS);
			byte site = EENdWLhD6(fs, ref u0DJAMyqcS);
			byte flags = yyNGGxEIg(fs, ref u0DJAMyqcS);
			ushort hardBin = kTsjuD4Ma(fs, ref u0DJAMyqcS);
			ushort testNum = kTsjuD4Ma(fs, ref u0DJAMyqcS);
			ushort softBin = kTsjuD4Ma(fs, ref u0DJAMyqcS);
			short timeSetFlag = J7EQTeqyd(fs, ref u0DJAMyqcS);
			short localTime = J7EQTeqyd(fs, ref u0DJAMyqcS);
			uint testTime = j896L9leo(fs, ref u0DJAMyqcS);
			string alarmId = NpbDAQvtO(fs, ref u0DJAMyqcS);
			string label = "";
			byte[] extension = null;
			if (u0DJAMyqcS < UeiJkipqGt)
			{
				label = NpbDAQvtO(fs, ref u0DJAMyqcS);
				extension = LBZk2MqGu(fs, ref u0DJAMyqcS);
			}
			int failFlag = 0;
			char result = ' ';
			if ((flags & 0x08) == 0x08)
			{
				failFlag = 1;
				result = 'F';
			}
			else
			{
				failFlag = 0;
				result = 'P';
			}

			if (alarmId.Trim() != "")
			{
				if (alarmId.IndexOf("~") >= 0 || (alarmId.IndexOf(' ') >= 0))
				{
					JYCLOGRPJG[site]["TEST_TEXT"] = I4PL0ELgKA.Rows.Count + 1;
				}
				else
				{
					JYCLOGRPJG[site]["TEST_TEXT"] = alarmId;
				}
			}

			int index = (int)(uint)LKgL9LA1Fl[site] - 1;
			JYCLOGRPJG[site]["TIME_SET_FLAG"] = timeSetFlag;
			JYCLOGRPJG[site]["LOCAL_TIME"] = localTime;
			JYCLOGRPJG[site]["TEST_NUM"] = testNum;
			JYCLOGRPJG[site]["SBIN_NUM"] = softBin;
			JYCLOGRPJG[site]["PASS_FAIL"] = result;
			JYCLOGRPJG[site]["TEST_TIME"] = testTime;
			I4PL0ELgKA.Rows.Add(JYCLOGRPJG[site]);
			LKgL9LA1Fl.Remove(site);
			roKFXNN4W(u0DJAMyqcS);
			jlILuy1rKY = fs.Position;
			{
				// Calculate the new progress percentage
				ProgressPercentage = (int)(fs.Position * 100 / fs.Length);

				CALRERA.UpdateProgress(ProgressPercentage);
			}
		}
#endregion

#region Test Record Decode
		private void DecodeTestRecord(System.IO.FileStream fs)
		{
			u0DJAMyqcS = 0;
			byte head = EENdWLhD6(fs, ref u0DJAMyqcS);
			byte site = EENdWLhD6(fs, ref u0DJAMyqcS);
			char testFlag = QGxxs8jpH(fs, ref u0DJAMyqcS);
			uint testNum = j896L9leo(fs, ref u0DJAMyqcS);
			bool isInvalid = false;
			// Values above 0xFFFFFFFA count as missing: a missing test number marks the record
			// invalid, and other missing fields become 0.
			if (testNum > 0xFFFFFFFA) isInvalid = true;
			uint headNum = j896L9leo(fs, ref u0DJAMyqcS);
			if (headNum > 0xFFFFFFFA) headNum = 0;
			uint sbinNum = j896L9leo(fs, ref u0DJAMyqcS);
			if (sbinNum > 0xFFFFFFFA) sbinNum = 0;
			uint alarmId = j896L9leo(fs, ref u0DJAMyqcS);
			if (alarmId > 0xFFFFFFFA) alarmId = 0;
			string testText = NpbDAQvtO(fs, ref u0DJAMyqcS);
			string[] textTokens = orPMOprAx(testText);
			// When iOPLVFMSKT is set, the first token of the split test text can replace the test
			// number through HlbLqbHWoR. The key built below then uses the replaced number.
			if (iOPLVFMSKT)
			{
				if (HlbLqbHWoR.ContainsKey(textTokens[0]))
				{
					testNum = (uint)HlbLqbHWoR[textTokens[0]];
				}
			}

			string lowLimitText = NpbDAQvtO(fs, ref u0DJAMyqcS);
			string unit = null;
			byte limitFlag = 0;
			float scale = 0.0f;
			float lowLimit = 0.0f;
			float highLimit = 0.0f;
			float firstMeas = 0.0f;
			float overallMeas = 0.0f;
			// Unit and the limit block are optional; each is read only if the record still has
			// bytes, and otherwise stays null or 0.
			if (u0DJAMyqcS < UeiJkipqGt)
			{
				unit = NpbDAQvtO(fs, ref u0DJAMyqcS);
			}

			if (u0DJAMyqcS < UeiJkipqGt)
			{
				limitFlag = yyNGGxEIg(fs, ref u0DJAMyqcS);
				scale = vQFiy0g7y(fs, ref u0DJAMyqcS);
				lowLimit = vQFiy0g7y(fs, ref u0DJAMyqcS);
				highLimit = vQFiy0g7y(fs, ref u0DJAMyqcS);
				firstMeas = vQFiy0g7y(fs, ref u0DJAMyqcS);
				overallMeas = vQFiy0g7y(fs, ref u0DJAMyqcS);
			}
			string key = testNum.ToString() + "-" + testText;

			if (!isInvalid)
			{
				// Test keys are tracked per MsdL7Npfvg-head-site group, so the same number and
				// text pair is counted once per group and may appear again under another site.
				if (!cOvLQs4bjA.ContainsKey(MsdL7Npfvg.ToString() + "-" + head.ToString() + "-" + site.ToString()))
					cOvLQs4bjA[MsdL7Npfvg.ToString() + "-" + head.ToString() + "-" + site.ToString()] = new HashSet<string>();
				if (!cOvLQs4bjA[MsdL7Npfvg.ToString() + "-" + head.ToString() + "-" + site.ToString()].Contains(key))
				{
					// The first column is the table's row count before the add, giving each row a
					// 0-based sequence number.
					TestCountTable.Rows.Add(new object[] { TestCountTable.Rows.Count, MsdL7Npfvg, mViLY5Cm12, head, site, testNum, testFlag, headNum, sbinNum, alarmId, testText,
                                                    lowLimitText, unit, limitFlag, scale, lowLimit, highLimit, firstMeas, overallMeas});
					cOvLQs4bjA[MsdL7Npfvg.ToString() + "-" + head.ToString() + "-" + site.ToString()].Add(key);
				}
			}

			roKFXNN4W(u0DJAMyqcS);
		}

		/// <summary>
		/// Walks the fields of a pin record to advance the stream and counter. Every value stays
		/// local and none reaches a table.
		/// </summary>
		private void DecodePinRecord(System.IO.FileStream fs)
		{
			u0DJAMyqcS = 0;
			uint recordId = j896L9leo(fs, ref u0DJAMyqcS);
			byte head = EENdWLhD6(fs, ref u0DJAMyqcS);
			byte site = EENdWLhD6(fs, ref u0DJAMyqcS);
			byte flags = yyNGGxEIg(fs, ref u0DJAMyqcS);
			if (u0DJAMyqcS < UeiJkipqGt)
			{
				byte optionFlags = yyNGGxEIg(fs, ref u0DJAMyqcS);
				uint value1 = j896L9leo(fs, ref u0DJAMyqcS);
				uint value2 = j896L9leo(fs, ref u0DJAMyqcS);
				uint value3 = j896L9leo(fs, ref u0DJAMyqcS);
				uint value4 = j896L9leo(fs, ref u0DJAMyqcS);
				int number1 = Btee6e4D3(fs, ref u0DJAMyqcS);
				int number2 = Btee6e4D3(fs, ref u0DJAMyqcS);
				int number3 = Btee6e4D3(fs, ref u0DJAMyqcS);
				if (u0DJAMyqcS < UeiJkipqGt)
				{
					ushort firstCount = kTsjuD4Ma(fs, ref u0DJAMyqcS);
					ushort secondCount = kTsjuD4Ma(fs, ref u0DJAMyqcS);
					ushort halfCount;

					// An index list is read only if its count is below the bytes left. The states
					// that follow take one byte per two entries, rounded up, so 5 indexes are
					// followed by 3 state bytes.
					if (firstCount < UeiJkipqGt - u0DJAMyqcS)
					{
						ushort[] firstIndexes = new ushort[firstCount];

						for (int i = 0; i < firstCount; i++)
						{
							firstIndexes[i] = kTsjuD4Ma(fs, ref u0DJAMyqcS);
						}
						halfCount = (ushort) ((firstCount + 1) / 2);
						byte[] firstStates = new byte[halfCount];

						for (int i = 0; i < halfCount; i++)
						{
							firstStates[i] = EENdWLhD6(fs, ref u0DJAMyqcS);
						}
					}
					if (secondCount < UeiJkipqGt - u0DJAMyqcS)
					{
						ushort[] secondIndexes = new ushort[secondCount];

						for (int i = 0; i < secondCount; i++)
						{
							secondIndexes[i] = kTsjuD4Ma(fs, ref u0DJAMyqcS);
						}
						halfCount = (ushort) ((secondCount + 1) / 2);
						byte[] secondStates = new byte[halfCount];

						for (int i = 0; i < halfCount; i++)
						{
							secondStates[i] = EENdWLhD6(fs, ref u0DJAMyqcS);
						}
					}

					if (u0DJAMyqcS < UeiJkipqGt)
					{
						string text1 = NpbDAQvtO(fs, ref u0DJAMyqcS);
						string text2 = NpbDAQvtO(fs, ref u0DJAMyqcS);
						string text3 = NpbDAQvtO(fs, ref u0DJAMyqcS);
						string pinName = NpbDAQvtO(fs, ref u0DJAMyqcS);
						// The pin name is cut at the first '<' or '>' and trimmed, so "VDD <1>"
						// becomes "VDD".
						if(!string.IsNullOrEmpty(pinName))
						{	// line below is important because in some case, the PIN Name (String type) contains a weird value.
							int ans = pinName.IndexOfAny(new char[] {'<','>'});
							if (ans > -1)
							{
								pinName = pinName.Substring(0, ans).Trim();
							}
						}

					}
					if (u0DJAMyqcS < UeiJkipqGt)
					{
						string text4 = NpbDAQvtO(fs, ref u0DJAMyqcS);
						if (u0DJAMyqcS < UeiJkipqGt)
						{
							string text5 = NpbDAQvtO(fs, ref u0DJAMyqcS);
							if (u0DJAMyqcS < UeiJkipqGt)
							{
								string text6 = NpbDAQvtO(fs, ref u0DJAMyqcS);
								byte portBits = EENdWLhD6(fs, ref u0DJAMyqcS);
								string text7 = NpbDAQvtO(fs, ref u0DJAMyqcS);
							}
						}
					}
				}
			}
			roKFXNN4W(u0DJAMyqcS);
		}
#endregion

#region Licence Control

		/// <summary>
		/// Returns the MD5 of the UTF-8 text as uppercase hex byte pairs joined by hyphens.
		/// </summary>
		private string HashString(string text)
		{
			MD5 md5 = new MD5CryptoServiceProvider();
			byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
			return BitConverter.ToString(hash);
		}

		/// <summary>
		/// Builds a 12-character host code from the machine name. It falls back to the user name
		/// when the cleaned machine name is all digits. A shorter code is filled from the fixed
		/// padding string, so "ws-01" becomes "WS01" followed by the first 8 padding characters.
		/// </summary>
		private string GetMachineCode()
		{
			string code = RemoveNonAlphanumericUpper(Environment.MachineName);

			if (IsNumeric(code))
			{
				code = RemoveNonAlphanumericUpper(Environment.UserName);
			}

			if (!(code.Length < 12))
				code = code.Substring(0, 12);
			else
			{
				string padding = "ZZ2EH81O294Z";
				code += padding.Substring(0, 12 - code.Length);
			}

			return code;
		}

		/// <summary>
		/// Takes the cleaned value from wnlbh8Foql. Only when it contains "LAPTOP" is it read
		/// again, and only then is an all-digit result replaced by the processor count joined with
		/// the OS version. The result may be shorter than 12; PadTo12 fills it later.
		/// </summary>
		private string GetWorkstationCode()
		{
			string code = "";
			code = RemoveNonAlphanumericUpper(wnlbh8Foql());
			if (!(((code.ToUpper()).IndexOf("LAPTOP")) < 0))
			{
				code = RemoveNonAlphanumericUpper(wnlbh8Foql());
				if (IsNumeric(code))
				{
					code = RemoveNonAlphanumericUpper((Environment.ProcessorCount).ToString() + Environment.OSVersion);
				}
			}
			return code;
		}

		private Boolean IsNumeric(string text)
		{
			// Needs at least one digit, so an empty string is not numeric.
			return Regex.IsMatch(text, @"^\d+$");
		}

		/// <summary>
		/// Keeps letters and digits only, then cuts to 12 characters and uppercases. For example,
		/// "ab-c.d" gives "ABCD".
		/// </summary>
		private string RemoveNonAlphanumericUpper(string text)
		{
			string result = "";
			for (int i = 0; i < text.Length; i++)
			{
				if (char.IsLetterOrDigit(text[i]))
				{
					result += (text[i]).ToString();
				}
			}
			if (result.Length > 12)
				result = (result.Substring(0, 12)).ToUpper();
			else
				result = result.ToUpper();

			return result;
		}

		private string RemoveNonAlphanumeric(string text)
		{
			string result = "";
			for (int i = 0; i < text.Length; i++)
			{
				if (char.IsLetterOrDigit(text[i]))
				{
					result += (text[i]).ToString();
				}
			}

			return result;
		}

		/// <summary>
		/// Copies up to 12 characters and fills the rest with 'Z', so "AB" becomes "ABZZZZZZZZZZ".
		/// </summary>
		private char[] PadTo12(string text)
		{
			char[] buffer = new char[12];
			int count = 12;
			if (text.Length < 12)
			{
				count = text.Length;
			}
			int i = 0;
			for (i = 0; (i) < count; (i)++)
			{
				buffer[i] = text[i];
			}
			for (int k = i; k < 12; k++)
			{
				buffer[k] = 'Z';
			}
			return buffer;
		}

		/// <summary>
		/// Returns the first index of the character in scjLtkGvPk, and 0 when it is absent.
		/// </summary>
		private int GetCharIndex(char target)
		{
			int index = 0;
			for (int i = 0; i < scjLtkGvPk.Length; i++)
			{
				if (target == scjLtkGvPk[i])
				{
					index = i;
					break;
				}
			}

			return index;
		}

		/// <summary>
		/// Rotates an index by the shift modulo 36, so value 35 with shift 2 picks index 1.
		/// </summary>
		private char GetShiftedChar(int value, int shift)
		{
			int index = value;
			index = (shift + index) % 36;
			char c = scjLtkGvPk[index];
			return c;
		}

		/// <summary>
		/// The result is always in 0..4, which keeps each shift small and each check value 30 -
		/// shift in 26..30.
		/// </summary>
		private int SumPairMod5(int[] values, int first, int second)
		{
			int result = 0;
			result = (values[first] + values[second]) % 5;
			return result;
		}

		private int SumSecondAndThird(int[] values)
		{
			int result = 0;
			result = values[2] + values[1];
			return result;
		}

		/// <summary>
		/// Each pair (a, b) becomes (a + b, a), so (3, 5) becomes (8, 3). DecodeLicense recovers b
		/// as (8 - 3) mod 36.
		/// </summary>
		private void MixPairs(ref int[] values)
		{
			for (int i = 0; i < 6; i++)
			{
				int first = values[i * 2];
				int second = values[i * 2 + 1];
				values[i * 2] = first + second;
				values[i * 2 + 1] = first;
			}
		}

		/// <summary>
		/// The idx arguments pick which code values feed the three shifts and must each be 0..11.
		/// </summary>
		private string BuildKey(string machineCode, string workstationCode, int idx1, int idx2, int idx3, int idx4, int idx5, int idx6)
		{
			string result = "";

			char[] chars1 = PadTo12(machineCode);
			char[] chars2 = PadTo12(workstationCode);

			int[] values1 = new int[12];
			int[] values2 = new int[12];

			for (int i = 0; i < 12; i++)
			{
				values1[i] = GetCharIndex(chars1[i]);
				values2[i] = GetCharIndex(chars2[i]);
			}

			// shift1 and shift2 rotate the two codes. shift3 only sets where each group is placed
			// and is also written into the key.
			int shift1 = SumPairMod5(values1, idx1, idx2);
			int shift2 = SumPairMod5(values2, idx3, idx4);
			int shift3 = SumPairMod5(values1, idx5, idx6);

			MixPairs(ref values1);
			MixPairs(ref values2);

			for (int i = 0; i < 12; i++)
			{
				chars1[i] = GetShiftedChar(values1[i], shift1);
				chars2[i] = GetShiftedChar(values2[i], shift2);
			}

			// Each check value is written so that it and its shift sum to 30, which DecodeLicense
			// tests.
			int check3 = 30 - shift3;
			int pulse = shift3 % 5;
			int check1 = 30 - shift1;
			int check2 = 30 - shift2;

			char[] block = new char[5];

			for (int i = 0; i < 6; i++)
			{
				// Groups 0, 1, 4 and 5 start at offset shift3 % 5, group 2 at 1 and group 3 at 0.
				// DecodeLicense can therefore read shift3 at a fixed place: character 2 of group
				// 3.
				int position = pulse;
				if (i == 2) position = 1;
				if (i == 3) position = 0;

				char first = chars1[i * 2];
				char second = chars1[i * 2 + 1];
				// Within a group, in rotation from the offset: two machine characters, one shift
				// or check character, then two workstation characters.
				block[(position + 5) % 5] = first;
				block[(position + 6) % 5] = second;

				switch (i)
				{
					case 0:
						block[(position + 7) % 5] = scjLtkGvPk[shift1];
						break;
					case 1:
						block[(position + 7) % 5] = scjLtkGvPk[check1];
						break;
					case 2:
						block[(position + 7) % 5] = scjLtkGvPk[check3];
						break;
					case 3:
						block[(position + 7) % 5] = scjLtkGvPk[shift3];
						break;
					case 4:
						block[(position + 7) % 5] = scjLtkGvPk[check2];
						break;
					case 5:
						block[(position + 7) % 5] = scjLtkGvPk[shift2];
						break;
				}

				first = chars2[i * 2];
				second = chars2[i * 2 + 1];
				block[(position + 8) % 5] = first;
				block[(position + 9) % 5] = second;

				if (i == 0)
					result = new string(block);
				else
					result = result + "-" + new string(block);
			}

			return result;
		}
		
		private string GenerateMachineKey()
		{
			// The first six characters of WebbLgYQDs(13) must be digits or int.Parse throws. Each
			// digit 0-9 picks one of the first ten code values.
			string digits = WebbLgYQDs(13);
			return BuildKey(GetMachineCode(), GetWorkstationCode(), int.Parse(digits[0].ToString()), int.Parse(digits[1].ToString()), int.Parse(digits[2].ToString()), int.Parse(digits[3].ToString()), int.Parse(digits[4].ToString()), int.Parse(digits[5].ToString()));
		}
		public string Gmrc()
		{
			return GenerateMachineKey();
		}
		private string CreateGuid()
		{
			return System.Guid.NewGuid().ToString();
		}

		private string GetUserDomainName()
		{
			return Environment.UserDomainName;
		}

		private string[] SplitKey(string key)
		{
			string[] parts = key.Split('-');
			return parts;
		}

		private char GetKeyChar(string[] parts, int part, int position)
		{
			string text = parts[part].Substring(position, 1);
			return char.Parse(text);
		}

		private string DecodeLicense(string licenseKey)
		{
			string result = "";
			string[] parts = SplitKey(licenseKey);
			// check1 is shift3 from group 3 and check2 is 30 - shift3 from group 2, so a
			// well-formed key sums to 30.
			int check1 = GetCharIndex(GetKeyChar(parts, 3, 2));
			int check2 = GetCharIndex(GetKeyChar(parts, 2, 3));

			if ((check1 + check2) == 30)
			{
				char[] chars1 = new char[12];
				char[] chars2 = new char[12];

				int[] values1 = new int[12];
				int[] values2 = new int[12];

				int shift1 = 0;
				int shift2 = 0;
				int check3 = 0;
				int check4 = 0;

				// Uses the same offsets as BuildKey: shift3 % 5 for most groups, with 1 and 0 for
				// groups 2 and 3. The offset is reset at the end of each pass.
				int pulse = check1 % 5;

				for (int i = 0; i < 6; i++)
				{
					if (i == 2) pulse = 1;
					if (i == 3) pulse = 0;

					int value = GetCharIndex(GetKeyChar(parts, i, (pulse) % 5));
					values1[i * 2] = value;
					value = GetCharIndex(GetKeyChar(parts, i, ((pulse) + 1) % 5));
					values1[(i * 2) + 1] = value;

					switch (i)
					{
						case 0:
							shift1 = GetCharIndex(GetKeyChar(parts, i, (pulse + 2) % 5));
							break;
						case 1:
							check3 = GetCharIndex(GetKeyChar(parts, i, (pulse + 2) % 5));
							break;
						case 2:
							break;
						case 3:
							break;
						case 4:
							check4 = GetCharIndex(GetKeyChar(parts, i, (pulse + 2) % 5));
							break;
						case 5:
							shift2 = GetCharIndex(GetKeyChar(parts, i, (pulse + 2) % 5));
							break;
					}

					value = GetCharIndex(GetKeyChar(parts, i, ((pulse) + 3) % 5));
					values2[i * 2] = value;
					value = GetCharIndex(GetKeyChar(parts, i, ((pulse) + 4) % 5));
					values2[(i * 2) + 1] = value;

					pulse = check1 % 5;
				}
				// Group 0 carries shift1 and group 1 its check, while group 5 carries shift2 and
				// group 4 its check. Each pair must sum to 30.
				if (check3 + shift1 == 30 && check4 + shift2 == 30)
				{

					for (int i = 0; i < 12; i++)
					{
						// Rotating by 36 - shift undoes the encoding rotation. For example, 10
						// with shift 2 gives (10 + 34) % 36 = 8.
						values1[i] = GetCharIndex(GetShiftedChar(values1[i], ((36 - shift1) % 36)));
						values2[i] = GetCharIndex(GetShiftedChar(values2[i], ((36 - shift2) % 36)));
					}

					// Inverts MixPairs: (8, 3) becomes (3, (8 + 36 - 3) % 36) = (3, 5).
					for (int i = 0; i < 6; i++)
					{
						int tmp = values1[i * 2];
						values1[i * 2] = values1[(i * 2) + 1];
						values1[(i * 2) + 1] = (tmp + 36 - values1[i * 2]) % 36;

						tmp = values2[i * 2];
						values2[i * 2] = values2[(i * 2) + 1];
						values2[(i * 2) + 1] = (tmp + 36 - values2[i * 2]) % 36;
					}

					for (int i = 0; i < 12; i++)
					{
						chars1[i] = scjLtkGvPk[values1[i]];
						chars2[i] = scjLtkGvPk[values2[i]];
					}
					// The result has the form machine code, dash, workstation code, which
					// CheckLicenseDays splits and compares.
					result = (new string(chars1)) + "-" + (new string(chars2));
				}
				else
				{
					result = "error key";
				}
			}
			else
			{
				result = "please input effective license";
			}

			return result;
		}

		private void SkipBytes(System.IO.FileStream fs, int count)
		{
			// Advances the stream by reading into a throwaway buffer.
			fs.Read(new byte[count], 0, count);
		}

		private char ReadChar(System.IO.FileStream fs)
		{
			// One byte goes into a two-byte buffer whose high byte stays zero, so the char code
			// equals the byte. At end of stream it returns '*'.
			byte[] buffer = new byte[2];
			int readFlag = 1;

			readFlag *= fs.Read(buffer, 0, 1);

			if (readFlag == 0) return '*';

			return System.BitConverter.ToChar(buffer, 0);
		}

		private int ReadBigEndianInt32(System.IO.FileStream fs)
		{
			byte[] buffer = new byte[4];
			int readFlag = 1;

			for (int i = 0; i < 4; i++)
			{
				// The product stays 1 only if all four single-byte reads succeed.
				readFlag *= fs.Read(buffer, i, 1); // EOF -> ret value is zero, otherwise 1;
			}

			// Reversing the bytes turns the big-endian value into the order BitConverter reads on
			// a little-endian host.
			byte holder = buffer[0];
			buffer[0] = buffer[3];
			buffer[3] = holder;

			holder = buffer[1];
			buffer[1] = buffer[2];
			buffer[2] = holder;
			// Caution for platform endian; // x86 is Little Endian;

			if (readFlag == 0) return 0; // Return zero when EOF

			return System.BitConverter.ToInt32(buffer, 0);
		}

		private int CheckLicenseDays(int[] date, string site)
		{
			int count = 0;
			bool isValid = true;

			// date[3..5] must equal date[0..2] plus 1001, 2008 and 2010. For example, {5, 2, 3}
			// must come with {1006, 2010, 2013}.
			if (!((date[0] + 1001) == date[3])) isValid = false;
			if (!((date[1] + 2008) == date[4])) isValid = false;
			if (!((date[2] + 2010) == date[5])) isValid = false;

			if (isValid)
			{
				// site needs at least two dash-separated parts, matched against the padded machine
				// and workstation codes.
				string[] keys = site.Split('-');
				string machineCode = new string(PadTo12(GetMachineCode()));
				string workstationCode = new string(PadTo12(GetWorkstationCode()));
					
				if (ErrorFlag)
				{ // Sometimes, sample stdf contains weird data.
					return -666;
				}

				// When RbjR1dhObN() is On, two parts from PVyb0ySpkT(ApuLHaH65F) replace the host
				// codes. Any other count sets gYhRcgqAfw and keeps the host codes.
				if (RbjR1dhObN() == SE5dgp4Tgpa97vAOsA.On)
				{
					string[] parts = PVyb0ySpkT(ApuLHaH65F);
					if (parts.Length == 2)
					{
						machineCode = parts[0];
						workstationCode = parts[1];
					}
					else
					{
						gYhRcgqAfw = true;
					}
				}

				if (keys[0] != machineCode)
				{
					isValid = false;
				}
				if (keys[1] != workstationCode)
				{
					isValid = false;
				}
			}

			if (isValid)
			{
				// Days are 365 per date[0] unit, 30 per date[1] unit, plus date[2], counted from
				// the base date parsed below. With {20, 0, 0} the count is 7300, and if 7290 days
				// have elapsed it returns 10.
				count = date[0] * 365 + date[1] * 30 + date[2];
				int elapsed = (int)(DateTime.Now.Date - DateTime.Parse("2000-01-01")).TotalDays;

				// It returns remaining days when positive, -777 when none remain, -888 for a
				// failed check, and -666 earlier when ErrorFlag is set.
				if ((count - elapsed) > 0)
				{
					return (count - elapsed);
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
#endregion
	}
}
