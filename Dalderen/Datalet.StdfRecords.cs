/*
 * Decodes individual STDF records from a FileStream into the Datalet's DataTables and its parsing
 * state. Each record reader zeroes the shared recordBytesRead counter and reads fields in order
 * through the Read* helpers. It compares that counter with recordLength to decide whether optional
 * trailing fields are present, and finishes with SkipRecordRemainder so the stream is left at the
 * next record. Lot state set by the MIR reader (currentLotId, lotStartTime) is matched later by
 * the MRR reader. Wafer state set by the WIR reader (currentWaferId, waferStartTime,
 * waferStartPosition) is consumed by the WRR reader, which then advances waferIndex. The part
 * readers open one pending result per site, keyed by site number, in siteResultRows or
 * pendingPartRows; the SDR reader sizes siteResultRows from its site count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
namespace Dalderen
{
  public partial class Datalet
  {
    #region Dalderen_Def_Methods
    /// <summary>
    ///   <para>This method handles the MIR (10) record and adds a row to LotInfoTable.</para>
    /// </summary>
    private void ReadMasterInformationRecord(System.IO.FileStream d)
    {
      // recordBytesRead counts the bytes consumed in this record only, so it must start at zero
      // before the first field is read; the recordLength checks below depend on it.
      recordBytesRead = 0;
      DateTime setupTime = this.ToDateTime(ReadU4(d, ref recordBytesRead));
      DateTime startTime = this.ToDateTime(ReadU4(d, ref recordBytesRead));
      // Remembered together with currentLotId so the MRR reader can find this lot's row again by
      // lot id plus start time.
      this.lotStartTime = startTime;
      byte stationNumber = ReadU1(d, ref recordBytesRead);
      char modeCode = ReadC1(d, ref recordBytesRead);
      char retestCode = ReadC1(d, ref recordBytesRead);
      char protectionCode = ReadC1(d, ref recordBytesRead);
      ushort burnInTime = ReadU2(d, ref recordBytesRead);
      char commandModeCode = ReadC1(d, ref recordBytesRead);
      string lotId = ReadCn(d, ref recordBytesRead);
      this.currentLotId = lotId;
      string scribeId = ReadCn(d, ref recordBytesRead);
      string nodeName = ReadCn(d, ref recordBytesRead);
      this.nodeName = nodeName;
      string testerType = ReadCn(d, ref recordBytesRead);
      this.testerType = testerType;
      string timestamp = ReadCn(d, ref recordBytesRead);
      // The job-name field goes through NormalizeJobName before it is stored in the row.
      timestamp = this.NormalizeJobName(timestamp);
      string operatorId = ReadCn(d, ref recordBytesRead);
      string dataCodeID = ReadCn(d, ref recordBytesRead);
      string operatorName = ReadCn(d, ref recordBytesRead);
      string executiveType = ReadCn(d, ref recordBytesRead);
      // PrepareLotState runs after the fixed fields and before the optional ones, so the lot id,
      // node name and tester type are already set when it runs.
      PrepareLotState();
      // Optional fields default to empty strings, so a short MIR still produces a row with every
      // column filled.
      string passCount = "";
      string failCount = "";
      string aboveLlCount = "";
      string belowUlCount = "";
      string marginalLoCount = "";
      string marginalHiCount = "";
      string retestCount = "";
      string abortCount = "";
      string groupExecCount = "";
      string dlTmsJobName = "";
      string dlTmsPhaseTemp = "";
      string dlTmsCmdLine = "";
      string handlerPort = "";
      string temperatureValue = "";
      string timingError = "";
      string hWRetestCount = "";
      string dlTmsPhaseName = "";
      // The optional fields come in two blocks, and each block is read only if bytes remain.
      // Within a block every field is read without a further check, so a record that ends partway
      // through a block is still read to the end of that block.
      if (recordBytesRead < recordLength)
      {
        passCount = ReadCn(d, ref recordBytesRead);
        failCount = ReadCn(d, ref recordBytesRead);
        aboveLlCount = ReadCn(d, ref recordBytesRead);
        belowUlCount = ReadCn(d, ref recordBytesRead);
        marginalLoCount = ReadCn(d, ref recordBytesRead);
        marginalHiCount = ReadCn(d, ref recordBytesRead);
        retestCount = ReadCn(d, ref recordBytesRead);
        abortCount = ReadCn(d, ref recordBytesRead);
        groupExecCount = ReadCn(d, ref recordBytesRead);
        // When this count equals the looked-up string, siteResultRows is replaced with a fresh
        // eight-slot array, which drops any rows already held there.
        if (groupExecCount == EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(4774))
        {
          this.siteResultRows = new DataRow[8];
        }
        dlTmsJobName = ReadCn(d, ref recordBytesRead);
        dlTmsPhaseTemp = ReadCn(d, ref recordBytesRead);
        dlTmsPhaseName = ReadCn(d, ref recordBytesRead);
        dlTmsCmdLine = ReadCn(d, ref recordBytesRead);
        handlerPort = ReadCn(d, ref recordBytesRead);
        temperatureValue = ReadCn(d, ref recordBytesRead);
        timingError = ReadCn(d, ref recordBytesRead);
        hWRetestCount = ReadCn(d, ref recordBytesRead);
      }
      string vendorLotID = "";
      string tknoid = "";
      string tkreftype = "";
      string prefRetouch = "";
      if (recordBytesRead < recordLength)
      {
        vendorLotID = ReadCn(d, ref recordBytesRead);
        tknoid = ReadCn(d, ref recordBytesRead);
        tkreftype = ReadCn(d, ref recordBytesRead);
        prefRetouch = ReadCn(d, ref recordBytesRead);
      }
      // Moves the stream to the end of the record before the row is built, so a failure in
      // Rows.Add cannot leave the stream partway through the record.
      this.SkipRecordRemainder(recordBytesRead);
      try
      {
        // The first column is the current row count, which gives sequential zero-based indexes:
        // for example, the third MIR in a run gets index 2.
        this.LotInfoTable.Rows.Add(new object[]
        {
          this.LotInfoTable.Rows.Count,
          lotId,
          setupTime,
          startTime,
          stationNumber,
          modeCode,
          retestCode,
          protectionCode,
          burnInTime,
          commandModeCode,
          scribeId,
          nodeName,
          testerType,
          timestamp,
          operatorId,
          dataCodeID,
          operatorName,
          executiveType,
          passCount,
          failCount,
          aboveLlCount,
          belowUlCount,
          marginalLoCount,
          marginalHiCount,
          retestCount,
          abortCount,
          groupExecCount,
          dlTmsJobName,
          dlTmsPhaseTemp,
          dlTmsPhaseName,
          dlTmsCmdLine,
          handlerPort,
          temperatureValue,
          timingError,
          hWRetestCount,
          vendorLotID,
          tknoid,
          tkreftype,
          prefRetouch,
          null,
          null,
          null,
          null,
          this.sourceIndex,
          Path.GetFileName(this.sourceFilePath),
          this.sourceFilePath,
          this.sourceFileDate,
          false,
          this.sourceTag
        });
      }
      catch (Exception)
      {
        // A failed insert does not stop parsing. It ORs bit value 8 into the error code, keeping
        // any bits already set, and stores the message for record code 10.
        this.errorCode = (this.ErrorCode | 8U);
        this.ErrorMsg = this.GetErrorMessage(10);
      }
    }
    /// <summary>
    ///   <para>This method handles the MRR (20) record and executes its operation.</para>
    /// </summary>
    private void ReadMasterResultsRecord(System.IO.FileStream d)
    {
      recordBytesRead = 0;
      // Only the finish time is kept; the up to three optional fields after it are read and thrown
      // away, each one only if bytes still remain.
      DateTime finishTime = this.ToDateTime(ReadU4(d, ref recordBytesRead));
      if (this.recordLength > recordBytesRead)
      {
        ReadC1(d, ref recordBytesRead);
        if (this.recordLength > recordBytesRead)
        {
          ReadCn(d, ref recordBytesRead);
          if (this.recordLength > recordBytesRead)
          {
            ReadCn(d, ref recordBytesRead);
          }
        }
      }
      // Rows are matched by both lot id and start time, so a lot id that appears in several MIRs
      // updates only the row whose start time equals lotStartTime. The stored start time is
      // compared after a round trip through ToString and DateTime.Parse.
      foreach (DataRow lotRow in this.LotInfoTable.Rows)
      {
        if (lotRow[EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2070)].ToString() == this.currentLotId && DateTime.Parse(lotRow[EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2104)].ToString()) == this.lotStartTime)
        {
          // AcceptChanges commits every pending change in LotInfoTable before the finish time is
          // written into the matched row.
          this.LotInfoTable.AcceptChanges();
          lotRow.BeginEdit();
          lotRow[EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2806)] = finishTime;
          lotRow.EndEdit();
        }
      }
      // lotFinished is set even when no row matched.
      this.lotFinished = true;
      this.SkipRecordRemainder(recordBytesRead);
    }
    /// <summary>
    ///   <para>This method handles the (30) DTR record and executes its operation.</para>
    /// </summary>
    private void ReadDatalogTextRecord(System.IO.FileStream d)
    {
      recordBytesRead = 0;
      string recordText = ReadCn(d, ref recordBytesRead);
      // Commas in the text become semicolons, so the stored text contains no commas.
      recordText = recordText.Replace(',', ';');
      // While collectingLotComment is set, the text is added to the lot comment; the SDR reader
      // writes that comment into the lot row and clears the flag.
      if (this.collectingLotComment)
      {
        this.lotComment = this.lotComment + recordText;
      }
      else
      {
        // With exactly one open part, its text lines join the first entry with a looked-up
        // separator; otherwise each record becomes its own entry.
        if ((this.openParts.Count == 1) && (this.partTexts.Count > 0))
        {
          this.partTexts[0] += EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(4794) + recordText;
        }
        else
        {
          this.partTexts.Add(recordText);
        }
      }
      this.SkipRecordRemainder(recordBytesRead);
    }
    /// <summary>
    ///   <para>This method parses a text record for the site numbers it lists.</para>
    /// </summary>
    private void ReadSiteListText(System.IO.FileStream d)
    {
      recordBytesRead = 0;
      string recordText = ReadCn(d, ref recordBytesRead);
      // The text is split with a looked-up regular-expression pattern. Only pieces that contain
      // neither of two looked-up markers but do contain a third are treated as site entries.
      string[] parts = System.Text.RegularExpressions.Regex.Split(recordText, EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(4800));
      for (int i = 0; i < parts.Length; i++)
      {
        string part = parts[i];
        if (!part.Contains(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(4818)))
        {
          if (!part.Contains(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(4826)))
          {
            if (part.Contains(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(4834)))
            {
              // The first site number after a reset restarts the count and clears siteNumbers.
              // The count therefore marks the latest entry, which is what
              // ReadPartInformationRecordFromSiteList reads.
              if (this.resetSiteNumbers)
              {
                this.resetSiteNumbers = false;
                this.siteNumberCount = 0;
                this.siteNumbers.Clear();
              }
              // The site number is taken as whatever follows the first colon and is trimmed: for
              // example, a piece ending in ": 12" adds 12 and raises siteNumberCount by one.
              string[] fields = part.Split(new char[]
              {
                ':'
              });
              if (!string.IsNullOrEmpty(fields[1].Trim()))
              {
                try
                {
                  // byte.Parse fails on text that is not a number or is above 255. The exception
                  // is swallowed, so such a piece leaves both siteNumbers and siteNumberCount
                  // unchanged.
                  this.siteNumbers.Add(byte.Parse(fields[1].Trim()));
                  this.siteNumberCount++;
                }
                catch (Exception)
                {
                }
              }
            }
          }
        }
      }
      this.SkipRecordRemainder(recordBytesRead);
    }
    /// <summary>
    ///   <para>This method handles the PCR (30) record and executes its operation.</para>
    /// </summary>
    private void ReadPartCountRecord(System.IO.FileStream d)
    {
      recordBytesRead = 0;
      byte headNumber = ReadU1(d, ref recordBytesRead);
      byte siteNumber = ReadU1(d, ref recordBytesRead);
      uint partCount = ReadU4(d, ref recordBytesRead);
      uint retestCount = ReadU4(d, ref recordBytesRead);
      uint abortCount = ReadU4(d, ref recordBytesRead);
      uint goodCount = ReadU4(d, ref recordBytesRead);
      // The functional count is optional; when the record ends after the good count it stays 0.
      uint functionalCount = default(uint);
      if (this.recordBytesRead < recordLength) functionalCount = ReadU4(d, ref recordBytesRead);
      // Each PCR adds a new row with no de-duplication, tagged with the current lot and wafer
      // indexes.
      this.PartCountTable.Rows.Add(new object[]
      {
        this.PartCountTable.Rows.Count,
        this.lotIndex,
        this.waferIndex,
        headNumber,
        siteNumber,
        partCount,
        retestCount,
        abortCount,
        goodCount,
        functionalCount
      });
      this.SkipRecordRemainder(recordBytesRead);
    }
    /// <summary>
    ///   <para>This method handles the HBR (40) record and executes its operation.</para>
    /// </summary>
    private void ReadHardwareBinRecord(System.IO.FileStream d)
    {
      recordBytesRead = 0;
      byte headNumber = ReadU1(d, ref recordBytesRead);
      byte siteNumber = ReadU1(d, ref recordBytesRead);
      ushort binNumber = ReadU2(d, ref recordBytesRead);
      uint binCount = ReadU4(d, ref recordBytesRead);
      // Counts within five of uint.MaxValue (4294967291 through 4294967295) are stored as 0; for
      // example, 4294967295 becomes 0.
      if (binCount > 4294967290U) binCount = 0U;
      string binName = "";
      char passFail = ' ';
      // The pass/fail character is read only if bytes remain, and the name only if bytes still
      // remain after that; otherwise they stay ' ' and "".
      if (recordBytesRead < recordLength)
      {
        passFail = ReadC1(d, ref recordBytesRead);
        if (recordBytesRead < recordLength) binName = ReadCn(d, ref recordBytesRead);
      }
      // Bin number 65535 is never stored; only 0 through 65534 pass.
      if (binNumber < 65535)
      {
        // The key joins lotIndex, headNumber and siteNumber with a looked-up separator, for
        // example "0", "1", "2" for lot 0, head 1, site 2. Each lot/head/site has its own list of
        // bin numbers already seen.
        string binKey = this.lotIndex.ToString() + EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(4846) + headNumber.ToString() + EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(4846) + siteNumber.ToString();
        if (!this.hardBinCounts.ContainsKey(binKey))
        {
          this.hardBinCounts[binKey] = new List<ushort>();
        }
        // Only the first HBR per bin number and key adds a row. Later duplicates, even with
        // different counts, are ignored.
        if (!this.hardBinCounts[binKey].Contains(binNumber))
        {
          // Bin rows carry currentWaferId, the wafer id text set by the WIR reader, not
          // waferIndex; 'H' marks a hardware bin.
          this.BinInfoTable.Rows.Add(new object[]
          {
            this.BinInfoTable.Rows.Count,
            this.lotIndex,
            this.currentWaferId,
            headNumber,
            siteNumber,
            binNumber,
            'H',
            binCount,
            passFail,
            binName
          });
          // Recording the bin number after the insert is what makes the Contains check above
          // reject later duplicates.
          this.hardBinCounts[binKey].Add(binNumber);
        }
      }
      this.SkipRecordRemainder(recordBytesRead);
    }
    /// <summary>
    ///   <para>This method handles the SBR (50) record and executes its operation.</para>
    /// </summary>
    private void ReadSoftwareBinRecord(System.IO.FileStream d)
    {
      recordBytesRead = 0;
      byte headNumber = ReadU1(d, ref recordBytesRead);
      byte siteNumber = ReadU1(d, ref recordBytesRead);
      ushort binNumber = ReadU2(d, ref recordBytesRead);
      uint binCount = ReadU4(d, ref recordBytesRead);
      // Same rule as for hardware bins: counts above 4294967290 become 0.
      if (binCount > 4294967290U) binCount = 0U;
      char passFail = ' ';
      string binName = "";
      if (recordBytesRead < recordLength)
      {
        passFail = ReadC1(d, ref recordBytesRead);
        if (recordBytesRead < recordLength) binName = ReadCn(d, ref recordBytesRead);
      }
      // As for hardware bins, bin 65535 is skipped and only the first SBR per bin number and
      // lot/head/site key adds a row, here marked 'S'.
      if (binNumber < 65535)
      {
        // The software bin key is built the same way as the hardware key but is tracked in
        // softBinCounts, so a hardware bin and a software bin with the same number do not block
        // each other.
        string binKey = this.lotIndex.ToString() + EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(4846) + headNumber.ToString() + EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(4846) + siteNumber.ToString();
        if (!this.softBinCounts.ContainsKey(binKey))
        {
          this.softBinCounts[binKey] = new List<ushort>();
        }
        if (!this.softBinCounts[binKey].Contains(binNumber))
        {
          this.BinInfoTable.Rows.Add(new object[]
          {
            this.BinInfoTable.Rows.Count,
            this.lotIndex,
            this.currentWaferId,
            headNumber,
            siteNumber,
            binNumber,
            'S',
            binCount,
            passFail,
            binName
          });
          this.softBinCounts[binKey].Add(binNumber);
        }
      }
      this.SkipRecordRemainder(recordBytesRead);
    }
    /// <summary>
    ///   <para>This method handles the PGR record and stores the group name and pin indexes.</para>
    /// </summary>
    private void ReadPinGroupRecord(System.IO.FileStream d)
    {
      recordBytesRead = 0;
      ushort groupIndex = ReadU2(d, ref recordBytesRead);
      ushort groupSize = ReadU2(d, ref recordBytesRead);
      string groupName = ReadCn(d, ref recordBytesRead);
      string groupIndexes = ReadCn(d, ref recordBytesRead);
      string refPinIndexes = "";
      refPinIndexes = ReadCn(d, ref recordBytesRead);
      byte groupResult = ReadU1(d, ref recordBytesRead);
      byte pinGroupResult = ReadU1(d, ref recordBytesRead);
      // Only the first record for a group index is kept. The name and the third string read go
      // into groupNames and groupPinIndexes, and later records with the same index are ignored.
      if (!this.groupNames.ContainsKey(groupIndex))
      {
        this.groupNames.Add(groupIndex, groupName);
        this.groupPinIndexes.Add(groupIndex, refPinIndexes);
      }
      this.SkipRecordRemainder(recordBytesRead);
    }
    /// <summary>
    ///   <para>This method reads a pin group list record and skips its contents.</para>
    /// </summary>
    private void SkipPinGroupListRecord(System.IO.FileStream d)
    {
      recordBytesRead = 0;
      string recordText = "";
      recordText += EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(4852);
      // The fields are read only to advance recordBytesRead; none of the values read here are
      // stored.
      ushort groupCount = ReadU2(d, ref recordBytesRead);
      string groupIndexes = ReadCn(d, ref recordBytesRead);
      ushort groupSize = ReadU2(d, ref recordBytesRead);
      // groupSize comes from the record, so it sets both the array length and the number of U2
      // values read.
      ushort[] pinIndexes = new ushort[(int)groupSize];
      for (int i = 0; i < (int)groupSize; i++)
      {
        pinIndexes[i] = ReadU2(d, ref recordBytesRead);
      }
      recordText += EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(4892);
      this.SkipRecordRemainder(recordBytesRead);
    }
    /// <summary>
    ///   <para>This method reads the PLR (63) record and skips its contents.</para>
    /// </summary>
    private void SkipPinListRecord(System.IO.FileStream d)
    {
      recordBytesRead = 0;
      string recordText = "";
      recordText += EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(4900);
      // One count sizes seven parallel arrays, read one whole array after another: three numeric
      // arrays, then four string arrays.
      ushort groupCount = ReadU2(d, ref recordBytesRead);
      ushort[] groupIndexes = new ushort[(int)groupCount];
      for (int i = 0; i < (int)groupCount; i++)
      {
        groupIndexes[i] = ReadU2(d, ref recordBytesRead);
      }
      ushort[] groupModes = new ushort[(int)groupCount];
      for (int j = 0; j < (int)groupCount; j++)
      {
        groupModes[j] = ReadU2(d, ref recordBytesRead);
      }
      byte[] groupRadixes = new byte[(int)groupCount];
      for (int k = 0; k < (int)groupCount; k++)
      {
        groupRadixes[k] = ReadU1(d, ref recordBytesRead);
      }
      string[] programStates = new string[(int)groupCount];
      for (int l = 0; l < (int)groupCount; l++)
      {
        programStates[l] = ReadCn(d, ref recordBytesRead);
      }
      string[] returnStates = new string[(int)groupCount];
      for (int m = 0; m < (int)groupCount; m++)
      {
        returnStates[m] = ReadCn(d, ref recordBytesRead);
      }
      string[] programStatesLeft = new string[(int)groupCount];
      for (int n = 0; n < (int)groupCount; n++)
      {
        programStatesLeft[n] = ReadCn(d, ref recordBytesRead);
      }
      string[] returnStatesLeft = new string[(int)groupCount];
      for (int i = 0; i < (int)groupCount; i++)
      {
        returnStatesLeft[i] = ReadCn(d, ref recordBytesRead);
      }
      recordText += EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(4892);
      // None of the arrays read above are stored; the method only consumes the record.
      this.SkipRecordRemainder(recordBytesRead);
    }
    /// <summary>
    ///   <para>This method reads an index list record and skips its contents.</para>
    /// </summary>
    private void SkipIndexListRecord(System.IO.FileStream d)
    {
      recordBytesRead = 0;
      // Reads a count and then that many U2 values, only to consume them.
      ushort indexCount = ReadU2(d, ref recordBytesRead);
      ushort[] indexes = new ushort[(int)indexCount];
      for (int i = 0; i < (int)indexCount; i++)
      {
        indexes[i] = ReadU2(d, ref recordBytesRead);
      }
      this.SkipRecordRemainder(recordBytesRead);
    }
    /// <summary>
    ///   <para>This method adds a row to SiteInfoTable with the information about the tested sites (SDR record).</para>
    /// </summary>
    private void ReadSiteDescriptionRecord(System.IO.FileStream d)
    {
      this.recordBytesRead = 0;
      byte headNumber = ReadU1(d, ref this.recordBytesRead);
      byte siteGroup = ReadU1(d, ref this.recordBytesRead);
      byte siteCount = ReadU1(d, ref this.recordBytesRead);
      this.siteCount = siteCount;
      // siteResultRows is indexed by site number, so it gets siteCount + 1 slots: for example, 4
      // sites give indexes 0 through 4. A count of 0 falls back to eight slots.
      // EnsureSiteResultRowCapacity grows the array later if a higher site number appears.
      this.siteResultRows = new DataRow[siteCount + 1];
      if (siteCount == 0)
      {
        this.siteResultRows = new DataRow[8];
      }
      byte[] sites = new byte[(int)siteCount];
      string siteList = "";
      for (int i = 0; i < (int)siteCount; i++)
      {
        sites[i] = ReadU1(d, ref this.recordBytesRead);
        // The separator goes between entries only, so sites 1, 2, 3 give "1", separator, "2",
        // separator, "3", with nothing after the last one.
        if (i == (int)(siteCount - 1))
        {
          siteList += sites[i].ToString();
        }
        else
        {
          siteList = siteList + sites[i].ToString() + EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(4938);
        }
      }
      string handlerType = ReadCn(d, ref this.recordBytesRead);
      string handlerId = ReadCn(d, ref this.recordBytesRead);
      string probeCardType = ReadCn(d, ref this.recordBytesRead);
      string probeCardId = ReadCn(d, ref this.recordBytesRead);
      string loadBoardType = ReadCn(d, ref this.recordBytesRead);
      string loadBoardId = ReadCn(d, ref this.recordBytesRead);
      string interfaceBoardType = ReadCn(d, ref this.recordBytesRead);
      string interfaceBoardId = ReadCn(d, ref this.recordBytesRead);
      string cableType = "";
      string cableId = "";
      string contactorType = "";
      string contactorId = "";
      string laserType = "";
      string laserId = "";
      string extraType = "";
      string extraId = "";
      // The eight later fields are read only when bytes remain, and then all of them are read
      // together.
      if (this.recordBytesRead < recordLength)
      {
        cableType = ReadCn(d, ref this.recordBytesRead);
        cableId = ReadCn(d, ref this.recordBytesRead);
        contactorType = ReadCn(d, ref this.recordBytesRead);
        contactorId = ReadCn(d, ref this.recordBytesRead);
        laserType = ReadCn(d, ref this.recordBytesRead);
        laserId = ReadCn(d, ref this.recordBytesRead);
        extraType = ReadCn(d, ref this.recordBytesRead);
        extraId = ReadCn(d, ref this.recordBytesRead);
      }
      this.SiteInfoTable.Rows.Add(new object[]
      {
        this.lotIndex,
        headNumber,
        siteGroup,
        siteCount,
        siteList,
        handlerType,
        handlerId,
        probeCardType,
        probeCardId,
        loadBoardType,
        loadBoardId,
        interfaceBoardType,
        interfaceBoardId,
        cableType,
        cableId,
        contactorType,
        contactorId,
        laserType,
        laserId,
        extraType,
        extraId
      });
      // Text gathered from DTRs while collectingLotComment was set is written into the
      // LotInfoTable row at lotIndex, and collection stops here.
      if (this.collectingLotComment)
      {
        this.LotInfoTable.Rows[this.lotIndex][EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(3090)] = this.lotComment;
        this.collectingLotComment = false;
      }
      this.SkipRecordRemainder(recordBytesRead);
    }
    /// <summary>
    ///   <para>This method handles the WIR (10) record and executes its operation.</para>
    /// </summary>
    private void ReadWaferInformationRecord(System.IO.FileStream d)
    {
      recordBytesRead = 0;
      // The 4-byte STDF record header has already been read, so subtracting 4 gives the offset of
      // this WIR's header.
      waferStartPosition = d.Position - 4L;
      byte headNumber = ReadU1(d, ref recordBytesRead);
      byte siteGroup = ReadU1(d, ref recordBytesRead);
      uint startTime = ReadU4(d, ref recordBytesRead);
      // If the record ends before the wafer id, currentWaferId keeps its earlier value. A blank id
      // is replaced by the current waferIndex as text.
      if (recordBytesRead < recordLength)
      {
        currentWaferId = ReadCn(d, ref recordBytesRead);
        if (string.IsNullOrEmpty(currentWaferId.Trim())) currentWaferId = waferIndex.ToString();
      }
      waferStartTime = ToDateTime(startTime);
      SkipRecordRemainder(recordBytesRead);
    }
    /// <summary>
    ///   <para>This method handles the WRR (20) record and adds a row to WaferInfoTable.</para>
    /// </summary>
    private void ReadWaferResultsRecord(System.IO.FileStream d)
    {
      recordBytesRead = 0;
      byte headNumber = ReadU1(d, ref recordBytesRead);
      byte siteGroup = ReadU1(d, ref recordBytesRead);
      uint finishTime = ReadU4(d, ref recordBytesRead);
      uint partCount = ReadU4(d, ref recordBytesRead);
      uint retestCount = ReadU4(d, ref recordBytesRead);
      uint abortCount = ReadU4(d, ref recordBytesRead);
      uint goodCount = ReadU4(d, ref recordBytesRead);
      uint functionalCount = ReadU4(d, ref recordBytesRead);
      string waferId = "";
      string supplyName = "";
      string waferDataComment = "";
      if (recordBytesRead < recordLength)
      {
        waferId = ReadCn(d, ref recordBytesRead);
        supplyName = ReadCn(d, ref recordBytesRead);
        waferDataComment = ReadCn(d, ref recordBytesRead);
      }
      // The wafer id read from this record is replaced by currentWaferId, the id taken from the
      // WIR, so the row's wafer id matches the one used for bins and parts.
      waferId = currentWaferId;
      // SkipRecordRemainder runs before the position is taken, so waferEndPosition points just
      // past this whole record.
      SkipRecordRemainder(recordBytesRead);
      waferEndPosition = d.Position;
      WaferInfoTable.Rows.Add(new Object[]
                {
                     waferIndex,
                     lotIndex,
                     currentLotId,
                     headNumber,
                     siteGroup,
                     waferStartTime,
                     waferId,
                     ToDateTime(finishTime),
                     partCount, retestCount, abortCount,
                     goodCount, functionalCount,
                     supplyName, waferDataComment, "", "", "",
                         waferStartPosition,
                         waferEndPosition,
                         waferFirstPartPosition,
                         waferSummaryPosition
                });
      // Clearing the first-part position lets the next PIR record where the next wafer's parts
      // start; waferIndex then moves on to that wafer.
      waferFirstPartPosition = 0L;
      waferIndex++;
    }


    /// <summary>
    ///   <para>This method handles the WCR (30) record and adds a row to WaferConfigTable.</para>
    /// </summary>
    private void ReadWaferConfigurationRecord(System.IO.FileStream d)
    {
      recordBytesRead = 0;
      // recordBytesRead was just zeroed, so this only tests recordLength > 0; an empty WCR adds no
      // row.
      if (recordBytesRead < recordLength)
      {
        float waferSize = ReadR4(d, ref recordBytesRead);
        float dieHeight = ReadR4(d, ref recordBytesRead);
        float dieWidth = ReadR4(d, ref recordBytesRead);
        byte waferUnits = ReadU1(d, ref recordBytesRead);
        char waferFlat = ReadC1(d, ref recordBytesRead);
        short centerX = ReadI2(d, ref recordBytesRead);
        short centerY = ReadI2(d, ref recordBytesRead);
        char positiveX = ReadC1(d, ref recordBytesRead);
        char positiveY = ReadC1(d, ref recordBytesRead);
        // Flags the current lot row as having a wafer configuration. This needs a LotInfoTable row
        // at lotIndex.
        LotInfoTable.Rows[lotIndex][EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2950)] = true;
        hasWaferConfiguration = true;
        WaferConfigTable.Rows.Add(new object[]
        {
          WaferConfigTable.Rows.Count,
          lotIndex,
          waferIndex,
          waferSize,
          dieHeight,
          dieWidth,
          waferUnits,
          waferFlat,
          centerX,
          centerY,
          positiveX,
          positiveY
        });
      }
      SkipRecordRemainder(recordBytesRead);
    }
    /// <summary>
    ///   <para>This method handles the PIR (10) record and starts a result row for the site.</para>
    /// </summary>
    private void ReadPartInformationRecord(System.IO.FileStream d)
    {
      // A value of 0 means "not yet set". firstPartPosition is fixed at the first PIR in the file,
      // while waferFirstPartPosition is reset by the WRR reader for each wafer.
      if (firstPartPosition == 0L)
      {
        firstPartPosition = d.Position - 4L;
      }
      if (waferFirstPartPosition == 0L)
      {
        waferFirstPartPosition = d.Position - 4L;
      }
      recordBytesRead = 0;
      byte headNumber = ReadU1(d, ref recordBytesRead);
      byte siteNumber = ReadU1(d, ref recordBytesRead);
      // partCounter goes up on every PIR, even when the site already has an open part. In that
      // case the number is used up but no row is started, so part numbers can skip.
      uint partNumber = partCounter = partCounter + 1U;
      // A site that is already in openParts keeps its current row, and this PIR only advances the
      // stream and the counter.
      if (!openParts.ContainsKey(siteNumber))
      {
        // The array must be grown before indexing: for example, site 12 with a 5-slot array
        // resizes it to 13 slots.
        EnsureSiteResultRowCapacity(siteNumber);
        openParts.Add(siteNumber, partNumber);
        siteResultRows[siteNumber] = partResultTable.NewRow();
        // The part number is written into two columns, and the row also carries the current lot
        // index, lot id and wafer id.
        siteResultRows[siteNumber][EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(3110)] = partNumber;
        siteResultRows[siteNumber][EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2060)] = lotIndex;
        siteResultRows[siteNumber][EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2070)] = currentLotId;
        siteResultRows[siteNumber][EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(3118)] = currentWaferId;
        siteResultRows[siteNumber][EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(3278)] = partNumber;
        siteResultRows[siteNumber][EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(3138)] = headNumber;
        siteResultRows[siteNumber][EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(3158)] = siteNumber;
      }
      SkipRecordRemainder(recordBytesRead);
    }
    /// <summary>
    ///   <para>This method handles a PIR (10) record whose site number is taken from the last parsed site list.</para>
    /// </summary>
    private void ReadPartInformationRecordFromSiteList(System.IO.FileStream d)
    {
      if (firstPartPosition == 0L)
      {
        firstPartPosition = d.Position - 4L;
      }
      if (waferFirstPartPosition == 0L)
      {
        waferFirstPartPosition = d.Position - 4L;
      }
      recordBytesRead = 0;
      byte headNumber = ReadU1(d, ref recordBytesRead);
      // The site byte in the record is read only to advance the stream. The site actually used is
      // the most recent entry added by ReadSiteListText.
      byte recordSiteNumber = ReadU1(d, ref recordBytesRead);
      // siteNumberCount marks the last site parsed: for example, with siteNumbers [3, 5] and a
      // count of 2, this PIR uses site 5.
      byte siteNumber = siteNumbers[(int)(siteNumberCount - 1)];
      uint partNumber = partCounter = partCounter + 1U;
      if (!openParts.ContainsKey(siteNumber))
      {
        EnsureSiteResultRowCapacity(siteNumber);
        openParts.Add(siteNumber, partNumber);
        siteResultRows[siteNumber] = partResultTable.NewRow();
        siteResultRows[siteNumber][EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(3110)] = partNumber;
        siteResultRows[siteNumber][EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2060)] = lotIndex;
        siteResultRows[siteNumber][EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2070)] = currentLotId;
        siteResultRows[siteNumber][EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(3118)] = currentWaferId;
        siteResultRows[siteNumber][EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(3278)] = partNumber;
        siteResultRows[siteNumber][EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(3138)] = headNumber;
        siteResultRows[siteNumber][EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(3158)] = siteNumber;
      }
      SkipRecordRemainder(recordBytesRead);
    }
    /// <summary>
    ///   <para>This method handles a PIR (10) record and prepares pending result values for the site.</para>
    /// </summary>
    private void ReadPartInformationRecordPending(System.IO.FileStream d)
    {
      if (firstPartPosition == 0L)
      {
        firstPartPosition = d.Position - 4L;
      }
      if (waferFirstPartPosition == 0L)
      {
        waferFirstPartPosition = d.Position - 4L;
      }
      // Starting a part clears the per-part text, test count and test values, so the text and test
      // data gathered next belong only to this part.
      partTexts.Clear();
      partTestCount = 0;
      // A negative partSequence means no part has started yet: the first PIR sets it to 0 and each
      // later one adds 1.
      if (partSequence < 0)
        partSequence = 0;
      else partSequence++;
      partTestValues.Clear();
      recordBytesRead = 0;
      byte headNumber = ReadU1(d, ref recordBytesRead);
      byte siteNumber = ReadU1(d, ref recordBytesRead) ;
      uint partNumber = partCounter = partCounter + 1U;
      if(!openParts.ContainsKey(siteNumber))
      {
        // The pending row is an ArrayList copy of a new row's ItemArray, so its length matches the
        // partResultTable columns. An older entry for the same site is replaced.
        if (!pendingPartRows.ContainsKey(siteNumber))
          pendingPartRows.Add(siteNumber, new System.Collections.ArrayList(partResultTable.NewRow().ItemArray));
        else
          pendingPartRows[siteNumber] = new System.Collections.ArrayList(partResultTable.NewRow().ItemArray);
        openParts.Add(siteNumber, partNumber);
        // Values are set by position: 0 part number, 1 lot index, 2 wafer index, 3 lot id, 4 wafer
        // id, 6 head, 7 site. Slot 5 keeps its default from NewRow.
        pendingPartRows[siteNumber][0] = partNumber;
        pendingPartRows[siteNumber][1] = lotIndex ;
        pendingPartRows[siteNumber][2] = waferIndex ;
        pendingPartRows[siteNumber][3] = currentLotId ;
        pendingPartRows[siteNumber][4] = currentWaferId;
        pendingPartRows[siteNumber][6] = headNumber;
        pendingPartRows[siteNumber][7] = siteNumber;

      }
      SkipRecordRemainder(recordBytesRead);
    }
    /// <summary>
    /// Grows siteResultRows, or creates it when it is null, to exactly siteNumber + 1 slots when
    /// the site number would fall outside it. Array.Resize keeps the existing rows, and an array
    /// that is already large enough is left as it is.
    /// </summary>
    private void EnsureSiteResultRowCapacity(byte siteNumber)
    {
      if (siteResultRows == null || siteNumber >= siteResultRows.Length)
      {
        Array.Resize(ref siteResultRows, siteNumber + 1);
      }
    }
    #endregion
  }
}
