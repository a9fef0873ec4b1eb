/*
 * Reads the bodies of several binary test-data records from a FileStream and turns each into a row
 * in a DataTable: lot, part-count, bin, die, site, wafer, wafer-configuration and test-count
 * tables. Every parser resets BytesConsumed to zero, reads fields while adding to it, compares it
 * with RecordLength to decide whether optional trailing fields exist, then passes the total to
 * SkipRemainder. The parsers share state: LineNumber is the lot row index, waferIndex links rows
 * to the current wafer, and ChipLabel, EndTime, StartTime and SetupName are set by one record and
 * read by a later one. ParseLotRecord must add the lot row before the site-description and
 * wafer-configuration parsers write into LotInfoTable.Rows[LineNumber]. The small helpers at the
 * end build and normalize 12-character identifier keys from the machine name, the user name, an
 * activation code and other system values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Data;
namespace Ixranix {
	public partial class Datalet : Control {

		/// <summary>
		/// Reads the mandatory lot fields in a fixed order, then up to two optional groups, and
		/// appends one LotInfoTable row whose record_index is the row count before the add, so
		/// indexes run 0, 1, 2 in arrival order.
		/// </summary>
		private void ParseLotRecord(FileStream stream) {
			BytesConsumed = 0;
			DateTime setupTime = ConvertFromStdfTime(ReadUInt32(stream, ref BytesConsumed));				//SETUP_T Date and time of job setup.
			DateTime startTime = ConvertFromStdfTime(ReadUInt32(stream, ref BytesConsumed));				//START_T Date and time first part tested.
			// Kept so UpdateLotDate can find this row again by lot id and start time.
			StartTime = startTime;
			byte stationNumber = ReadOctet(stream, ref BytesConsumed);												//STAT_NUM Tester station number.
			char modeCode = ReadChar(stream, ref BytesConsumed);												//MODE_CODE Test mode code.
			char retestCode = ReadChar(stream, ref BytesConsumed);												//RTST_COD Retest code.
			char protectionCode = ReadChar(stream, ref BytesConsumed);												//PROT_COD Abnormal data protection code.
			ushort burnTime = ReadUInt16(stream, ref BytesConsumed);											//BURN_TIM Burn time in minutes.
			char commandModeCode = ReadChar(stream, ref BytesConsumed);												//CMOD_COD Command mode code.
			string lotIdText = ReadCountedString(stream, ref BytesConsumed);						//LOT_ID
			// lotId is reused by UpdateLotDate for row matching and by ParseWaferInfoRecord for
			// the wafer row.
			lotId = lotIdText;
			string partType = ReadCountedString(stream, ref BytesConsumed);						//PART_TYP
			string jobName = ReadCountedString(stream, ref BytesConsumed);						//JOB_NAM
			productName = jobName;
			string partLabelText = ReadCountedString(stream, ref BytesConsumed);
			PartLabel = partLabelText;
			string flowId = ReadCountedString(stream, ref BytesConsumed);						//FLOW_ID
			// The sanitized, upper-cased flow id replaces the raw value, so both CurrentFileKey
			// and the flow column of the lot row hold the sanitized form.
			flowId = SanitizeTableName(flowId).ToUpper();
			CurrentFileKey = flowId;
			string setupId = ReadCountedString(stream, ref BytesConsumed);						//SETUP_ID
			string nodeName = ReadCountedString(stream, ref BytesConsumed);						//NODE_NAM
			string testerType = ReadCountedString(stream, ref BytesConsumed);						//TSTR_TYP
			string testCode = ReadCountedString(stream, ref BytesConsumed);						//TEST_COD
			// Runs only after CurrentFileKey has been assigned from this record's flow id.
			CheckKeyState();
			// The optional fields start as empty strings so that every column of the lot row gets
			// a value even when the record ends after the mandatory fields.
			string initBin = "";    //INIT_BIN
			string initYield = "";   //INIT_YLD
			string customerId = "";      //CUST_ID
			string handlerType = "";     //HNDLR_TYP
			string extraInfo1 = "";
			string extraInfo2 = "";
			string extraInfo3 = "";
			string extraInfo4 = "";
			string extraInfo5 = "";
			string extraInfo6 = "";
			string extraInfo7 = "";
			string extraInfo8 = "";
			string extraInfo9 = "";
			string extraInfo10 = "";
			string extraInfo11 = "";
			string extraInfo12 = "";
			string extraInfo13 = "";
			string operatorName = "";
			string engineeringLot = "";
			string operation = "";
			string probeCard = "";

			// The length check is made once, before the group, so when any byte remains all
			// seventeen strings (four named fields plus thirteen extra ones) are read as a block.
			if (BytesConsumed < RecordLength) {
				initBin = ReadCountedString(stream, ref BytesConsumed);
				initYield = ReadCountedString(stream, ref BytesConsumed);
				customerId = ReadCountedString(stream, ref BytesConsumed);
				handlerType = ReadCountedString(stream, ref BytesConsumed);
				extraInfo1 = ReadCountedString(stream, ref BytesConsumed);
				extraInfo2 = ReadCountedString(stream, ref BytesConsumed);
				extraInfo3 = ReadCountedString(stream, ref BytesConsumed);
				extraInfo4 = ReadCountedString(stream, ref BytesConsumed);
				extraInfo5 = ReadCountedString(stream, ref BytesConsumed);
				// When the fifth extra string equals the string-table entry, ResultRowBuffer is
				// replaced by an eight-slot array; ParseSiteDescriptionRecord later resizes the
				// same buffer from the site count.
				if (extraInfo5 == StringTable.StringTable.Lookup(25284)) {
					ResultRowBuffer = new DataRow[8];
				}
				extraInfo6 = ReadCountedString(stream, ref BytesConsumed);
				extraInfo7 = ReadCountedString(stream, ref BytesConsumed);
				extraInfo8 = ReadCountedString(stream, ref BytesConsumed);
				extraInfo9 = ReadCountedString(stream, ref BytesConsumed);
				extraInfo10 = ReadCountedString(stream, ref BytesConsumed);
				extraInfo11 = ReadCountedString(stream, ref BytesConsumed);
				extraInfo12 = ReadCountedString(stream, ref BytesConsumed);
				extraInfo13 = ReadCountedString(stream, ref BytesConsumed);
			}
			// The four operator and probe-card strings are read only if bytes still remain after
			// the first optional group.
			if (BytesConsumed < RecordLength) {
				operatorName = ReadCountedString(stream, ref BytesConsumed);    //operator
				engineeringLot = ReadCountedString(stream, ref BytesConsumed);    //engineering lot
				operation = ReadCountedString(stream, ref BytesConsumed);    //operation
				probeCard = ReadCountedString(stream, ref BytesConsumed);    //probe_card
			}
			SkipRemainder(BytesConsumed);
			try {
				// Column order is record index, the record's fields, four nulls, then WaferId,
				// file name, full path, reverseByteOrder, false and SetupTime; the local setupTime
				// and the SetupTime member fill different columns.
				LotInfoTable.Rows.Add(LotInfoTable.Rows.Count,              //record_index
					lotIdText, setupTime, startTime, stationNumber, modeCode, retestCode
					, protectionCode, burnTime, commandModeCode, partType, jobName, partLabelText, flowId, setupId, nodeName, testerType, testCode
					, initBin, initYield, customerId, handlerType, extraInfo1, extraInfo2, extraInfo3, extraInfo4, extraInfo5, extraInfo6, extraInfo7, extraInfo8, extraInfo9, extraInfo10, extraInfo11, extraInfo12, extraInfo13, operatorName, engineeringLot, operation, probeCard, null, null, null, null
					, WaferId, Path.GetFileName(DataFilePath), DataFilePath, reverseByteOrder, false, SetupTime);
			} catch (Exception) {
				// ORs the value 8 into ErrorCode, which keeps any earlier bits: ErrorCode 1
				// becomes 9. The exception is swallowed, so parsing goes on without this lot row.
				errorCodeValue = ErrorCode | 8u;
				ErrorMsg = GetMessage(10);
			}
		}

		/// <summary>
		/// Reads the finish time and writes it as end_time into the lot rows that match the lot id
		/// and start time stored by ParseLotRecord; the trailing fields are read only to advance
		/// BytesConsumed.
		/// </summary>
		private void UpdateLotDate(FileStream stream) {
			BytesConsumed = 0;
			DateTime finishTime = ConvertFromStdfTime(ReadUInt32(stream, ref BytesConsumed));
			// The nesting reads each trailing field only while bytes remain after the one before
			// it, so a record may stop after any of them.
			if (RecordLength > BytesConsumed) {
				ReadChar(stream, ref BytesConsumed);                //HAND_TYP Test handler type.
				if (RecordLength > BytesConsumed) {
					ReadCountedString(stream, ref BytesConsumed);       //HAND_ID Test handler identification.
					if (RecordLength > BytesConsumed) {
						ReadCountedString(stream, ref BytesConsumed);  //TST_TMP Test temperature
					}
				}
			}

			foreach (DataRow row in LotInfoTable.Rows) {
				// start_time is compared by parsing its string form back into a DateTime, and
				// every matching row is updated, not only the first one.
				if (row["LOT_ID"].ToString() == lotId && DateTime.Parse(row["start_time"].ToString()) == StartTime) {
					// DataTable.AcceptChanges commits all pending row changes in the table before
					// this row is edited.
					LotInfoTable.AcceptChanges();
					row.BeginEdit();
					row["end_time"] = finishTime;
					row.EndEdit();
				}
			}
			IsParsing = true;
			SkipRemainder(BytesConsumed);
		}

		/// <summary>
		/// Handles a text record. While the first lot is open the text is added to SetupName; after
		/// that it goes into ErrorMessages, subject to the ChipID_DTR_Filter.
		/// </summary>
		private void ParseDtrRecord(FileStream stream) {
			BytesConsumed = 0;
			string commentText = ReadCountedString(stream, ref BytesConsumed);			//[Comment] Chip ID test data text
			// Commas become semicolons so that text inside one entry is not confused with the
			// commas used below to join several texts into ErrorMessages[0].
			commentText = commentText.Replace(',', ';');
			if (IsFirstLot) {
				// Texts are concatenated with no separator; ParseSiteDescriptionRecord later
				// copies SetupName into the lot row's Chip_ID and clears IsFirstLot.
				SetupName += commentText;
			}
			else {
				// With exactly one entry key and an existing message, the text is appended to the
				// first message. Otherwise it becomes a new entry. An empty filter accepts every
				// text; a non-empty one needs a case-insensitive substring match, so the filter
				// "abc" accepts "xABCy".
				if (EntryKeys.Count == 1 && ErrorMessages.Count > 0) {
					if (string.IsNullOrEmpty(ChipID_DTR_Filter)) {
						ErrorMessages[0] = ErrorMessages[0] + "," + commentText;
					}
					else if (commentText.ToUpper().Contains(ChipID_DTR_Filter.ToUpper())) {
						ErrorMessages[0] = ErrorMessages[0] + "," + commentText;
					}
				}
				else {
					if (string.IsNullOrEmpty(ChipID_DTR_Filter)) {
						ErrorMessages.Add(commentText);
					}
					else if (commentText.ToUpper().Contains(ChipID_DTR_Filter.ToUpper())) {
						ErrorMessages.Add(commentText);
					}
				}
			}
			SkipRemainder(BytesConsumed);
		}

		/// <summary>
		/// The fifth count is optional and stays 0 when the record ends after the good count; the
		/// row links to the lot through LineNumber and to the wafer through waferIndex.
		/// </summary>
		private void ParsePartCountRecord(FileStream stream) {
			BytesConsumed = 0;
			byte headNumber = ReadOctet(stream, ref BytesConsumed);						//HEAD_NUM Test head number
			byte siteNumber = ReadOctet(stream, ref BytesConsumed);						//SITE_NUM Tester site(handler / prober)verify number
			uint partCount = ReadUInt32(stream, ref BytesConsumed);						//PART_CNT Number of device tested;
			uint retestCount = ReadUInt32(stream, ref BytesConsumed);						//RTST_CNT Number of device retested;
			uint abortCount = ReadUInt32(stream, ref BytesConsumed);						//ABRT_CNT Number of device being aborted;
			uint goodCount = ReadUInt32(stream, ref BytesConsumed);						//GOOD_CNT Number of passed device;
			uint optionalCount = 0;
			if(BytesConsumed < RecordLength) optionalCount = ReadUInt32(stream, ref BytesConsumed);

			PartCountTable.Rows.Add(PartCountTable.Rows.Count, LineNumber, waferIndex,      //record_index, lotinfo_record_index, wafer_record_index, 
				headNumber, siteNumber, partCount, retestCount, abortCount, goodCount, optionalCount);
			SkipRemainder(BytesConsumed);
		}

		/// <summary>
		/// Adds one hard-bin row per distinct bin number for each lot, head and site; the 'H' type
		/// column separates these rows from the soft-bin rows in the same BinInfoTable.
		/// </summary>
		private void ParseHardBinRecord(FileStream stream) {
			BytesConsumed = 0;
			byte headNumber = ReadOctet(stream, ref BytesConsumed);							//Head_NUM Test head number;
			byte siteNumber = ReadOctet(stream, ref BytesConsumed);							//SITE_NUM Tester site(handler / prober)verify number
			ushort binNumber = ReadUInt16(stream, ref BytesConsumed);						//HARD_BIN Hardware BIN number
			uint binCount = ReadUInt32(stream, ref BytesConsumed);							//BIN_CNT Number of parts falling into concerned bin
			// Counts above 0xFFFFFFFA, which are the five largest uint values, are stored as 0.
			if (binCount > 0xFFFFFFFA) binCount = 0;
			string binName = "";
			char binPassFail = ' ';
			// The pass/fail character is read only if bytes remain, and the name only if bytes
			// remain after that; otherwise they keep a space and an empty string.
			if (BytesConsumed < RecordLength) {
				binPassFail = ReadChar(stream, ref BytesConsumed);
				if (BytesConsumed < RecordLength) binName = ReadCountedString(stream, ref BytesConsumed);
			}
			// Bin number 65535 never produces a row. The map key joins lot, head and site with
			// hyphens, for example "0-1-3", and a bin number already listed under that key is
			// ignored, so the first record for a bin wins.
			if (binNumber < 65535) {
				if (!PartBinMap.ContainsKey( LineNumber + "-" + headNumber + "-" + siteNumber))
					PartBinMap[LineNumber + "-" + headNumber + "-" + siteNumber] = new List<ushort>();
				if (!PartBinMap[LineNumber + "-" + headNumber + "-" + siteNumber].Contains(binNumber)) {
					BinInfoTable.Rows.Add(BinInfoTable.Rows.Count, LineNumber, ChipLabel,     //record_index, lotinfo_record_index
						headNumber, siteNumber, binNumber, 'H', binCount, binPassFail, binName);
					PartBinMap[LineNumber + "-" + headNumber + "-" + siteNumber].Add(binNumber);
				}
			}
			SkipRemainder(BytesConsumed);
		}

		/// <summary>
		/// Same as ParseHardBinRecord but tagged 'S' and tracked in BinPartMap, so a hard bin and a
		/// soft bin with the same number each get their own row.
		/// </summary>
		private void ParseSoftBinRecord(FileStream stream) {
			BytesConsumed = 0;
			byte headNumber = ReadOctet(stream, ref BytesConsumed);							//Head_NUM Test head number;
			byte siteNumber = ReadOctet(stream, ref BytesConsumed);							//SITE_NUM Tester site(handler / prober)verify number
			ushort binNumber = ReadUInt16(stream, ref BytesConsumed);						//SOFT_BIN Soft BIN number
			uint binCount = ReadUInt32(stream, ref BytesConsumed);							//BIN_CNT Number of parts falling into concerned bin
			// As for hard bins, the five largest uint counts are stored as 0.
			if (binCount > 0xFFFFFFFA) binCount = 0;
			char binPassFail = ' ';
			string binName = "";
			if (BytesConsumed < RecordLength) {
				binPassFail = ReadChar(stream, ref BytesConsumed);
				if (BytesConsumed < RecordLength) binName = ReadCountedString(stream, ref BytesConsumed);
			}
			if (binNumber < 65535) {
				if (!BinPartMap.ContainsKey(LineNumber + "-" + headNumber + "-" + siteNumber))
					BinPartMap[LineNumber + "-" + headNumber + "-" + siteNumber] = new List<ushort>();
				if (!BinPartMap[LineNumber + "-" + headNumber + "-" + siteNumber].Contains(binNumber)) {
					BinInfoTable.Rows.Add(BinInfoTable.Rows.Count, LineNumber, ChipLabel,     //record_index, lotinfo_record_index
						headNumber, siteNumber, binNumber, 'S', binCount, binPassFail, binName);
					BinPartMap[LineNumber + "-" + headNumber + "-" + siteNumber].Add(binNumber);
				}
			}
			SkipRemainder(BytesConsumed);
		}

		/// <summary>
		/// Reads one die record and appends it to ChipInfoTable, filling the row by column name
		/// rather than by position.
		/// </summary>
		private void ParseDieRecord(FileStream stream) {
			BytesConsumed = 0;
			ushort xCoord = ReadUInt16(stream, ref BytesConsumed);	//X_COORD
			ushort yCoord = ReadUInt16(stream, ref BytesConsumed);	//Y_COORD
			string waferIdText = ReadCountedString(stream, ref BytesConsumed);		//WAFER_ID
			string binCode = ReadCountedString(stream, ref BytesConsumed);		//BIN_CODE
			string passFail = "";
			passFail = ReadCountedString(stream, ref BytesConsumed);
			byte headNumber = ReadOctet(stream, ref BytesConsumed);			//HEAD_NUM
			byte siteNumber = ReadOctet(stream, ref BytesConsumed);			//SITE_NUM
			if (!string.IsNullOrEmpty(binCode)) {
				// IsWriting is only ever set to true here, never reset, so one die with a bin code
				// keeps it true for the rest of the run.
				IsWriting = true;
			}

			// The user name check runs first, so it overrides the wafer id pattern. The pattern
			// matches ids like "A_B_3": two underscore-separated parts followed by an underscore
			// and trailing digits. If neither matches, SequenceNumber keeps its previous value.
			if (UserName.Contains("F") || UserName.Contains("f"))
				SequenceNumber = 3;
			else if (Regex.IsMatch(waferIdText, ".+_.+_[0-9]+$"))
				SequenceNumber = 2;
			DataRow myrow = ChipInfoTable.NewRow();
			myrow["X_coor"] = xCoord;
			myrow["Y_coor"] = yCoord;
			myrow["WAFER_ID"] = waferIdText;
			myrow["BIN_CODE"] = binCode;
			myrow["pass_fail"] = passFail;
			myrow["HEAD_NUM"] = headNumber;
			myrow["SITE_NUM"] = siteNumber;
			ChipInfoTable.Rows.Add(myrow);
			SkipRemainder(BytesConsumed);
		}

		/// <summary>
		/// Reads a test number, a test name, a site count and that many 16-bit site numbers; a
		/// count of 3 reads three values, and a count of 0 gives an empty array and skips the loop.
		/// </summary>
		private void ParseTestSiteRecord(FileStream stream) {
			BytesConsumed = 0;
			string commText = "";
			commText += "  TestNumber\tTestName";
			ushort testNumber = ReadUInt16(stream, ref BytesConsumed);							//Test Number
			string testName = ReadCountedString(stream, ref BytesConsumed);						//Test Name
			ushort siteCount = ReadUInt16(stream, ref BytesConsumed);							//Number of sites
			ushort[] siteNumbers = new ushort[siteCount];						//Site Number array
			for (int i = 0; i < siteCount; i++) {
				siteNumbers[i] = ReadUInt16(stream, ref BytesConsumed);
			}

			commText += "\r\n";
			SkipRemainder(BytesConsumed);
		}

		/// <summary>
		/// One leading count sets the length of all seven arrays, which are stored column by
		/// column: all heads, all sites, all flag bytes, then four string columns. A count of 2
		/// reads two ushorts, two ushorts, two bytes and then eight strings.
		/// </summary>
		private void ParseParallelArraysRecord(FileStream stream) {
			BytesConsumed = 0;
			string commText = "";
			commText += "  TestNumber\tTestHead\tTestSite\tTestFlags\tParametric Flags\tResult";

			ushort arrayCount = ReadUInt16(stream, ref BytesConsumed);										//Number of array

			ushort[] testHeads = new ushort[arrayCount];
			for (int i = 0; i < arrayCount; i++) {
				testHeads[i] = ReadUInt16(stream, ref BytesConsumed);					//Test Head Array
			}
			ushort[] testSites = new ushort[arrayCount];
			for (int i = 0; i < arrayCount; i++) {
				testSites[i] = ReadUInt16(stream, ref BytesConsumed);		//TestSite Array
			}
			byte[] testFlags = new byte[arrayCount];
			for (int i = 0; i < arrayCount; i++) {
				testFlags[i] = ReadOctet(stream, ref BytesConsumed);		//TestFlags Array;
			}
			string[] textColumn1 = new string[arrayCount];
			for (int i = 0; i < arrayCount; i++) {
				textColumn1[i] = ReadCountedString(stream, ref BytesConsumed);
			}
			string[] textColumn2 = new string[arrayCount];
			for (int i = 0; i < arrayCount; i++) {
				textColumn2[i] = ReadCountedString(stream, ref BytesConsumed);
			}
			string[] textColumn3 = new string[arrayCount];
			for (int i = 0; i < arrayCount; i++) {
				textColumn3[i] = ReadCountedString(stream, ref BytesConsumed);
			}
			string[] textColumn4 = new string[arrayCount];
			for (int i = 0; i < arrayCount; i++) {
				textColumn4[i] = ReadCountedString(stream, ref BytesConsumed);
			}
			commText += "\r\n";
			SkipRemainder(BytesConsumed);
		}

		/// <summary>
		/// Reads a count followed by that many 16-bit values.
		/// </summary>
		private void ParseUshortArrayRecord(FileStream stream) {
			BytesConsumed = 0;
			ushort arrayCount = ReadUInt16(stream, ref BytesConsumed);						//Number of array
			ushort[] testHeads = new ushort[arrayCount];
			for (int i = 0; i < arrayCount; i++) {
				testHeads[i] = ReadUInt16(stream, ref BytesConsumed);	//Test Head Array
			}

			SkipRemainder(BytesConsumed);
		}

		/// <summary>
		/// Records one site configuration row, sizes ResultRowBuffer from the site count and, for
		/// the first lot, moves the accumulated SetupName text into the lot row.
		/// </summary>
		private void ParseSiteDescriptionRecord(FileStream stream) {
			BytesConsumed = 0;
			byte headNumber = ReadOctet(stream, ref BytesConsumed);							//Head_NUM Test head number;
			byte siteNumber = ReadOctet(stream, ref BytesConsumed);							//Site_NUM Tester site (handler/prober) verify number
			byte siteCount = ReadOctet(stream, ref BytesConsumed);							//SITE_CNT Number of sites in the StreamRecord
			HeadIndex = siteCount;
			// One slot more than the site count: a count of 4 gives five slots. Because siteCount
			// is a byte the largest buffer is 256 slots, and a count of 0 is replaced by eight
			// slots.
			ResultRowBuffer = new DataRow[siteCount + 1];
			if (siteCount == 0) {
				ResultRowBuffer = new DataRow[8];
			}
			byte[] sites = new byte[siteCount];						//Array of site for testing performed in this group.
			string siteList = "";
			for (int i = 0; i < siteCount; i++) {
				sites[i] = ReadOctet(stream, ref BytesConsumed);
				// Joins the site numbers with commas and no trailing comma, so sites 1, 2 and 3
				// give "1,2,3".
				if (i == siteCount - 1)
					siteList += sites[i].ToString();
				else
					siteList = siteList + sites[i].ToString() + ",";
			}
			string handlerId = ReadCountedString(stream, ref BytesConsumed);									//HNDL_ID Handler identification
			string handlerType = ReadCountedString(stream, ref BytesConsumed);									//HNDL_TYP
			string cardId = ReadCountedString(stream, ref BytesConsumed);									//CARD_ID Probe card ID
			string cardType = ReadCountedString(stream, ref BytesConsumed);									//CARD_TYP Probe card type
			string loadId = ReadCountedString(stream, ref BytesConsumed);									//LOAD_ID Load board ID
			string loadType = ReadCountedString(stream, ref BytesConsumed);									//LOAD_TYP Load board type
			string cableId = ReadCountedString(stream, ref BytesConsumed);									//CABL_ID Cable ID
			string cableType = ReadCountedString(stream, ref BytesConsumed);									//CABL_TYP Cable type
			string dibId = "";
			string dibType = "";
			string extCableId = "";
			string extCableType = "";
			string contactId = "";
			string contactType = "";
			string loadboardId = "";
			string loadboardType = "";
			// The eight extra strings are read as a block when any byte remains after the cable
			// type.
			if (BytesConsumed < RecordLength) {
				dibId = ReadCountedString(stream, ref BytesConsumed);                    //DIB_ID
				dibType = ReadCountedString(stream, ref BytesConsumed);                    //DIB_TYP
				extCableId = ReadCountedString(stream, ref BytesConsumed);					//cable_id
				extCableType = ReadCountedString(stream, ref BytesConsumed);					//cable_typ
				contactId = ReadCountedString(stream, ref BytesConsumed);					//contact_id
				contactType = ReadCountedString(stream, ref BytesConsumed);					//contact_typ
				loadboardId = ReadCountedString(stream, ref BytesConsumed);					//loadboard_id
				loadboardType = ReadCountedString(stream, ref BytesConsumed);					//loadboard_typ
			}
			SiteInfoTable.Rows.Add(LineNumber, headNumber, siteNumber, siteCount,
				siteList, handlerId, handlerType, cardId, cardType, loadId,
				loadType, cableId, cableType, dibId, dibType, extCableId,
				extCableType, contactId, contactType, loadboardId, loadboardType);
			if (IsFirstLot) {
				// Needs the lot row at index LineNumber to exist already, so a lot record must
				// come before this one.
				LotInfoTable.Rows[LineNumber]["Chip_ID"] = SetupName;
				IsFirstLot = false;
			}

			SkipRemainder(BytesConsumed);
		}

		/// <summary>
		/// Stores the stream position, the time and an optional label that later wafer, hard-bin
		/// and soft-bin rows use.
		/// </summary>
		private void ParseTimestampRecord(FileStream stream) {
			BytesConsumed = 0;
			// Taken before the body is read, so it is the position four bytes before this record's
			// first body byte; ParseWaferInfoRecord stores it in the wafer row.
			TotalTestTime = stream.Position - 4;
			byte headNumber = ReadOctet(stream, ref BytesConsumed);						//HEAD_NUM Test head number
			byte siteNumber = ReadOctet(stream, ref BytesConsumed);						//SITE_NUM Site number
			uint timeStamp = ReadUInt32(stream, ref BytesConsumed);
			if (BytesConsumed < RecordLength) {
				HasWaferMap = true;
				ChipLabel = ReadCountedString(stream, ref BytesConsumed);								//HNDL_ID
				// A blank or whitespace-only label falls back to the current wafer index as text,
				// for example "2".
				if (string.IsNullOrEmpty(ChipLabel.Trim())) ChipLabel = waferIndex.ToString();
			}

			// EndTime is what ParseWaferInfoRecord writes into the wafer row.
			EndTime = ConvertFromStdfTime(timeStamp);
			SkipRemainder(BytesConsumed);
		}

		/// <summary>
		/// Closes the current wafer: it adds a WaferInfoTable row keyed by waferIndex, then moves
		/// waferIndex on so that later part-count, test-count and wafer-configuration rows link to
		/// the next wafer.
		/// </summary>
		private void ParseWaferInfoRecord(FileStream stream) {
			BytesConsumed = 0;
			byte headNumber = ReadOctet(stream, ref BytesConsumed);						//HEAD_NUM Test head number
			byte siteNumber = ReadOctet(stream, ref BytesConsumed);						//SITE_NUM Site number
			uint firstStart = ReadUInt32(stream, ref BytesConsumed);					//FIRST_START_T Date and time first part tested.
			uint partCount = ReadUInt32(stream, ref BytesConsumed);						//PART_CNT Number of parts tested
			uint secondCount = ReadUInt32(stream, ref BytesConsumed);
			uint retestCount = ReadUInt32(stream, ref BytesConsumed);						//RTST_CNT Number of retest parts
			uint abortCount = ReadUInt32(stream, ref BytesConsumed);						//ABRT_CNT Number of aborted parts
			uint goodCount = ReadUInt32(stream, ref BytesConsumed);						//GOOD_CNT Number of passed parts

			string infoText1 = "";
			string infoText2 = "";
			string infoText3 = "";
			if (BytesConsumed < RecordLength) {
				infoText1 = ReadCountedString(stream, ref BytesConsumed);
				infoText2 = ReadCountedString(stream, ref BytesConsumed);
				infoText3 = ReadCountedString(stream, ref BytesConsumed);
			}

			// The first text column is always replaced by ChipLabel from the preceding timestamp
			// record, whatever the record itself held.
			infoText1 = ChipLabel;
			SkipRemainder(BytesConsumed);
			// Read after SkipRemainder, so it is the stream position after this record.
			MaxTestTime = stream.Position;
			WaferInfoTable.Rows.Add(waferIndex,              //record_index
				LineNumber, lotId,
				headNumber, siteNumber, EndTime, infoText1, ConvertFromStdfTime(firstStart), partCount, secondCount, retestCount, abortCount, goodCount,
				infoText2, infoText3, "", "", "", TotalTestTime, MaxTestTime, LastRecordPosition, LastPosition);
			// LastRecordPosition is reset to 0 once it has been stored in this wafer's row.
			LastRecordPosition = 0;
			waferIndex++;
		}

		/// <summary>
		/// Reads wafer geometry and orientation, marks the lot as having a profile and adds a
		/// WaferConfigTable row.
		/// </summary>
		private void ParseWaferConfigRecord(FileStream stream) {
			BytesConsumed = 0;
			// BytesConsumed is still 0 here, so the body is read whenever RecordLength is
			// positive; a record with a length of zero adds no row.
			if (BytesConsumed < RecordLength) {
				float waferSize = ReadFloat(stream, ref BytesConsumed);			//WAFR_SIZ Diameter of wafer
				float dieHeight = ReadFloat(stream, ref BytesConsumed);			//DIE_HT Height of die
				float dieWidth = ReadFloat(stream, ref BytesConsumed);			//DIE_WID Width of die
				byte waferUnits = ReadOctet(stream, ref BytesConsumed);							//WF_UNITS WF_UNITS of measurement for WAFR_SIZ, DIE_HT and DIE_WID
				char waferFlat = ReadChar(stream, ref BytesConsumed);										//WF_FLAT
				short centerX = ReadInt16(stream, ref BytesConsumed);										//CENTER_X X coordinate of center die
				short centerY = ReadInt16(stream, ref BytesConsumed);										//CENTER_Y Y coordinate of center die
				char positiveX = ReadChar(stream, ref BytesConsumed);										//POS_X
				// Only 'L' and 'R' are kept for the X direction and only 'U' and 'D' for the Y
				// direction; any other character is stored as a space.
				if (positiveX != 'L' && positiveX != 'R')
					positiveX = ' ';
				char positiveY = ReadChar(stream, ref BytesConsumed);										//POS_Y
				if (positiveY != 'U' && positiveY != 'D')
					positiveY = ' ';
				LotInfoTable.Rows[LineNumber]["Chip_Profile"] = true;
				HasWaferMap = true;
				WaferConfigTable.Rows.Add(WaferConfigTable.Rows.Count, LineNumber, waferIndex,
					  waferSize, dieHeight, dieWidth, waferUnits, waferFlat, centerX, centerY, positiveX, positiveY);
			}
			SkipRemainder(BytesConsumed);
		}

		/// <summary>
		/// Adds at most one TestCountTable row per test key for each lot, head and site.
		/// </summary>
		private void ParseTestCountRecord(FileStream stream) {
			BytesConsumed = 0;
			byte headNumber = ReadOctet(stream, ref BytesConsumed);						//HEAD_NUM Test head number
			byte siteNumber = ReadOctet(stream, ref BytesConsumed);						//SITE_NUM Site number
			char retestCode = ReadChar(stream, ref BytesConsumed);					//RTST_CODE Retest Indicator
			uint testNumber = ReadUInt32(stream, ref BytesConsumed);						//TEST_NUM
			bool isInvalidTest = false;
			// A test number above 0xFFFFFFFA is kept as is but flags the record, so its fields are
			// still read and skipped without adding a row.
			if (testNumber > 0xFFFFFFFA) isInvalidTest = true;
			uint testFlags = ReadUInt32(stream, ref BytesConsumed);						//TEST_FLG
			// Flags and result above 0xFFFFFFFA are stored as 0 rather than skipping the record.
			if (testFlags > 0xFFFFFFFA) testFlags = 0;
			uint paramFlags = ReadUInt32(stream, ref BytesConsumed);						//PARAM_FLG
			if (paramFlags > 0xFFFFFFFA) paramFlags = 0;
			uint result = ReadUInt32(stream, ref BytesConsumed);						//result
			if (result > 0xFFFFFFFA) result = 0;
			string testName = ReadCountedString(stream, ref BytesConsumed);				//TEST_NAM Test name
			string[] nameParts = SplitNameParts(testName);
			// When earlier tests are known, a test whose first name part is in TestIndexByName
			// takes the mapped number instead of its own. The validity flag above was computed
			// from the number as read.
			if (HasExistingTests) {
				if (TestIndexByName.ContainsKey(nameParts[0])) {
					testNumber = (uint)TestIndexByName[nameParts[0]];
				}
			}
			string sequencerName = ReadCountedString(stream, ref BytesConsumed);				//SEQ_NAM Test sequencer name
			string testLabel = null;
			byte unitCode = 0;
			float value1 = 0;
			float value2 = 0;
			float value3 = 0;
			float value4 = 0;
			float value5 = 0;
			if (BytesConsumed < RecordLength) {
				testLabel = ReadCountedString(stream, ref BytesConsumed);			//TEST_LAB Test label
			}
			// The unit byte and the five floats are read as one group, and only if bytes remain
			// after the label.
			if (BytesConsumed < RecordLength) {
				unitCode = ReadByte(stream, ref BytesConsumed);			//TST_UNIT 
				value1 = ReadFloat(stream, ref BytesConsumed);
				value2 = ReadFloat(stream, ref BytesConsumed);
				value3 = ReadFloat(stream, ref BytesConsumed);
				value4 = ReadFloat(stream, ref BytesConsumed);
				value5 = ReadFloat(stream, ref BytesConsumed);
			}
			// The key uses the possibly remapped number: test 12 named "VDD" gives "12:VDD", and a
			// second record with that key under the same "lot-head-site" entry is ignored.
			string testKey = testNumber + ":" + testName;
			if (!isInvalidTest) {
				if (!TestSetMap.ContainsKey(LineNumber + "-" + headNumber + "-" + siteNumber)) TestSetMap[LineNumber + "-" + headNumber + "-" + siteNumber] = new HashSet<string>();
				if (!TestSetMap[LineNumber + "-" + headNumber + "-" + siteNumber].Contains(testKey)) {
					TestCountTable.Rows.Add(TestCountTable.Rows.Count, LineNumber, waferIndex,      //record_index, lotinfo_record_index, wafer_record_index
						headNumber, siteNumber, testNumber, retestCode, testFlags, paramFlags, result, testName,
						sequencerName, testLabel, unitCode, value1, value2, value3, value4, value5);
					TestSetMap[LineNumber + "-" + headNumber + "-" + siteNumber].Add(testKey);
				}
			}
			SkipRemainder(BytesConsumed);
		}

		/// <summary>
		/// Hashes the UTF-8 bytes with MD5. BitConverter.ToString gives upper-case hex pairs joined
		/// by hyphens, so the 16-byte hash becomes 47 characters: 32 digits and 15 hyphens.
		/// </summary>
		private string ComputeMd5Hex(string text) {
			MD5 md5 = new MD5CryptoServiceProvider();
			byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
			return BitConverter.ToString(hash);
		}

		/// <summary>
		/// Always returns exactly 12 characters. The normalized machine name is used, or the user
		/// name when the machine name matches the placeholder pattern; a longer key is cut to 12,
		/// and a shorter one is padded with the leading characters of the string-table filler.
		/// </summary>
		private string BuildMachineKey() {
			string key = NormalizeKey(Environment.MachineName);
			if (IsPlaceholderId(key)) {
				key = NormalizeKey(Environment.UserName);
			}
			if (key.Length >= 12) {
				key = key.Substring(0, 12);
			}
			else {
				string filler = StringTable.StringTable.Lookup(25432);
				// A 7-character key such as "LABPC07" takes the first five filler characters; the
				// filler must hold at least 12 - key.Length characters for Substring to succeed.
				key += filler.Substring(0, 12 - key.Length);
			}
			return key;
		}

		/// <summary>
		/// Starts from the normalized activation code. If it contains the string-table entry, the
		/// code is loaded and normalized again, and if that matches the placeholder pattern, the
		/// processor count and OS version text are normalized instead.
		/// </summary>
		private string BuildHostKey() {
			string key = "";
			key = NormalizeKey(LoadOrCreateActivationCode());
			// The key is already upper case after NormalizeKey, so the entry must be upper case to
			// match.
			if (key.ToUpper().IndexOf(StringTable.StringTable.Lookup(25460)) >= 0) {
				key = NormalizeKey(LoadOrCreateActivationCode());
				if (IsPlaceholderId(key)) {
					// With a null OSVersion the concatenation adds nothing, leaving only the
					// processor count, for example "8".
					key = NormalizeKey(Environment.ProcessorCount.ToString() + Environment.OSVersion?.ToString());
				}
			}
			return key;
		}

		/// <summary>
		/// True when the string-table pattern matches anywhere in the text, unless the pattern
		/// itself is anchored.
		/// </summary>
		private bool IsPlaceholderId(string text) {
			return Regex.IsMatch(text, StringTable.StringTable.Lookup(25476));
		}

		/// <summary>
		/// Keeps only the characters that char.IsLetterOrDigit accepts, cuts the result to 12 and
		/// upper-cases it, so "ab-12 cd" gives "AB12CD" and text with no letters or digits gives an
		/// empty string.
		/// </summary>
		private string NormalizeKey(string text) {
			string key = "";
			for (int i = 0; i < text.Length; i++) {
				if (char.IsLetterOrDigit(text[i])) {
					key += text[i];
				}
			}
			if (key.Length > 12)
				key = key.Substring(0, 12).ToUpper();
			else
				key = key.ToUpper();
			return key;
		}

		/// <summary>
		/// Applies the same letter-or-digit filter as NormalizeKey, but keeps any length and the
		/// original case.
		/// </summary>
		private string StripNonAlphanumeric(string text) {
			string key = "";
			for (int i = 0; i < text.Length; i++) {
				if (char.IsLetterOrDigit(text[i])) {
					key += text[i];
				}
			}
			return key;
		}

		/// <summary>
		/// Always returns a 12-element array: it copies up to the first 12 characters and fills the
		/// rest with 'Z', so "AB12" gives "AB12ZZZZZZZZ".
		/// </summary>
		private char[] PadToTwelve(string text) {
			char[] result = new char[12];
			int copyLength = 12;
			if (text.Length < 12) {
				copyLength = text.Length;
			}
			int position = 0;
			for (position = 0; position < copyLength; position++) {
				result[position] = text[position];
			}
			for (int i = position; i < 12; i++) {
				result[i] = 'Z';
			}
			return result;
		}

		/// <summary>
		/// Linear search of HexDigits that returns the first matching index; a character that is
		/// not found also returns 0, the same result as a match at position 0.
		/// </summary>
		private int IndexOfChar(char value) {
			int index = 0;
			for (int i = 0; i < HexDigits.Length; i++) {
				if (value == HexDigits[i]) {
					index = i;
					break;
				}
			}
			return index;
		}

	}
}
