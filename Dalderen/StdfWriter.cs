/*
 * Writes a binary test-data file whose record fields carry STDF names (HEAD_NUM, SITE_NUM, LOT_ID,
 * TEST_NUM) and checks a machine-bound licence before and during writing. Callers go in order: the
 * constructor runs the licence check, InitFile opens the BufferedFileWriter and queues the first
 * record, StartLot and the pin, wafer, part and result writers queue records, the summary writers
 * add per-site and combined totals, and EndLot closes the lot. Queued records reach the file only
 * when a method calls WritePending. DictScaling remembers each test's unit-prefix scaling so later
 * results for the same test are scaled the same way. htblParts counts tests per site between
 * StartPart and EndPart. The licence code encodes host and machine-id text into six five-character
 * groups, checks them against a decrypted licence file and the registry, and sets ErrorFlag, which
 * stops most writers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using App.Output;
using App.Registry;
using App.Telemetry.Basic;
using App.Telemetry.Extended;
using ABLYgZdydaWndfv68f;
using ClientPackets;
using CompactRecords;
using ExtendedRecords;
using Game.Messages;
using lEqpnnPFSReDoNmMTR;
using Messages.Profile;
using Messages.Status;
using Messages.Telemetry;
using mMMYWcLnAy4myUJYiJ;
using Packets.Device;
using Packets.Fifth;
using Packets.First;
using Packets.Fourth;
using Packets.Sensor;
using Packets.Telemetry;
using Packets.Third;
using Serialization;
using ServerPackets;
using SswVWFEyKrYJ3QNOgp;
using sxbKr9pp1fwaTsTfVF;

namespace Dalderen
{
  public class StdfWriter : IDisposable
  {
    /// <summary>
    /// Becomes true when a licence check fails. Only ResetError clears it, and that runs only in
    /// the constructor, so once set it stays set and every guarded writer does nothing.
    /// </summary>
    public bool ErrorFlag
    {
      get { return _errorFlag; }
    }
    /// <summary>
    /// Can hold a text while ErrorFlag is false: ChkLic writes a message here when fewer than 10
    /// licence days remain. RefreshLicense clears it before each re-check.
    /// </summary>
    public String ErrorMsg
    {
      get { return _errorMsg; }
      set { _errorMsg = value; }
    }
    /// <summary>
    /// Is 759 when the key file or registered host key does not match. Otherwise it is the previous
    /// value ORed with 1 when CheckLicenseFile fails.
    /// </summary>
    public int ErrorCode
    {
      get { return _errorCode; }
    }

    /// <summary>
    /// Path used by ChkLic as the licence file. ResetError resets it to the current directory, and
    /// ChkLic may replace it with GetLicFile(), so a value set by a caller can be overwritten.
    /// </summary>
    public String KeyDir
    {
      get { return _keyDir; }
      set { _keyDir = value; }
    }

    private Boolean _errorFlag;
    private String _errorMsg;
    private String _keyDir;
    /// <summary>
    /// Path of the file holding the encrypted start date that GetStartDateTime reads and
    /// SaveTriallic rewrites. ChkLic sets it.
    /// </summary>
    private String _keyFile;

    private int _errorCode;

    private BufferedFileWriter _stdw1;
    /// <summary>
    /// Maps "test number + separator + test text" to the power of ten taken from the first letter
    /// of the units. The first result written for a test stores the entry. Its presence then
    /// selects the short record form and the same scaling for later results.
    /// </summary>
    private Dictionary<string, sbyte> DictScaling;
    /// <summary>
    /// Number of test records written for each site since the last StartPart for that site. EndPart
    /// copies it into the part record.
    /// </summary>
    private Dictionary<byte, ushort> htblParts;
    /// <summary>
    /// Lookup alphabet for the key encoding: ten digits then 26 upper-case letters. A character's
    /// index (0..35) is its numeric value.
    /// </summary>
    private char[] cChar;
    /// <summary>
    /// Set by ChkLic and GetStartDateTime during the licence check.
    /// </summary>
    private Boolean bLicOk;
    private String sKey;

    /// <summary>
    /// Initialises state and then runs ResetError, so the licence is checked during construction.
    /// ErrorFlag may already be true when the constructor returns.
    /// </summary>
    public StdfWriter(String fileName)
    {
      _errorFlag = false;
      _errorMsg = "";
      _keyFile = "";
      _errorCode = 0;

      DictScaling = new Dictionary<string, sbyte>();
      htblParts = new Dictionary<byte, ushort>();

      // The local array is built here and then stored in the field of the same name, which
      // EncipheredValue and EncipheredChar rely on.
      char[] cChar = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 
          'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H', 'I', 'J', 'K', 'L', 'M', 'N', 'O', 'P', 'Q', 'R', 'S', 'T',
          'U', 'V', 'W', 'X', 'Y', 'Z'};
      this.cChar = cChar;

      bLicOk = false;
      sKey = "";

      FileName = fileName;
      ResetError();
    }


    private String FileName { get; set; }


    /// <summary>
    /// Clears the error state, points KeyDir at the current directory and re-runs the licence
    /// check. That check may set the error state again.
    /// </summary>
    private void ResetError()
    {
      _errorMsg = "";
      _errorFlag = false;
      KeyDir = System.Environment.CurrentDirectory;
      ChkLic();
    }


    /// <summary>
    /// Must run before any other writer, because it creates _stdw1. Returns false without creating
    /// the writer when ErrorFlag is already set, and swallows any exception from opening the file.
    /// The first queued record carries CpuType and the constant 4. These fields match the CPU type
    /// and version of the STDF file-attributes record.
    /// </summary>
    public Boolean InitFile(byte CpuType = 2)
    {
      try
      {
        if (ErrorFlag == false)
        {
          _stdw1 = new BufferedFileWriter(FileName);
          NullableBytePacket qq7 = new NullableBytePacket();
          qq7.SetFirstValue(CpuType);
          qq7.SetSecondValue((byte)4);
          _stdw1.Enqueue(qq7.ToBytes());
        }
        else
          return false;
      }
      catch (Exception)
      {
        return false;
      }
      return true;
    }


    /// <summary>
    /// Queues the lot record and then the site record, and flushes both. Each of them re-runs the
    /// licence check.
    /// </summary>
    public void StartLot(Header FileHeader)
    {
      if (ErrorFlag == false)
      {
        LOT_MASTER(FileHeader);
        SITE_MASTER(FileHeader);
        _stdw1.WritePending();
      }
    }


    /// <summary>
    /// Queues one record per pin, using PinName for both name fields, then flushes.
    /// </summary>
    public void WritePinMaps(List<Pin> PinList)
    {
      if (ErrorFlag == false)
      {
        foreach (Pin aPin in PinList)
        {
          FourthPacket qq9 = new FourthPacket();
          qq9.Code(aPin.PinIndex);
          qq9.Extra(aPin.PinType);
          qq9.Name(aPin.PinName);
          qq9.Title(aPin.ChanNum);
          qq9.Path(aPin.PinName);
          qq9.FlagA(aPin.HEAD_NUM);
          qq9.FlagB(aPin.SITE_NUM);
          _stdw1.Enqueue(qq9.ToBytes());
        }
        _stdw1.WritePending();
      }
    }


    /// <summary>
    /// Group indices start at 0x8000 and rise by one per group. Two groups get 32768 and 32769.
    /// Each record lists its member pin indices in input order.
    /// </summary>
    public void WritePinGroups(List<PinGroup> PinGroups)
    {
      if (ErrorFlag == false)
      {
        // Counter shared by all groups of this call. A later call starts again at 0x8000.
        ushort iGRP_INDXID = 0x8000;
        foreach (PinGroup aPinGroup in PinGroups)
        {
          FifthPacket qq11;
          FifthPacket qq10 = new FifthPacket();
          qq10.Code(iGRP_INDXID++);
          qq10.Name(aPinGroup.GroupName);
          qq10.Extra((ushort)aPinGroup.PinIndexList.Count);
          qq10.Items(new ushort?[aPinGroup.PinIndexList.Count]);
          qq11 = qq10;
          // Copies the pin indices into the record's index list by position. The list was sized to
          // PinIndexList.Count just above.
          for (int i = 0; i < aPinGroup.PinIndexList.Count; i++)
            qq11.CuavV1MpGl()[i] = aPinGroup.PinIndexList[i];
          _stdw1.Enqueue(qq11.ToBytes());
        }
        _stdw1.WritePending();
      }
    }


    /// <summary>
    /// Queues the wafer start record and the wafer configuration record, then flushes. Unlike most
    /// public writers it does not test ErrorFlag.
    /// </summary>
    public void StartWafer(WaferConfig wcfg)
    {
      Master_WAFER(wcfg);
      Wafer_MASTER(wcfg);
      _stdw1.WritePending();
    }


    /// <summary>
    /// Queues a text record without flushing. It is written at the next WritePending call.
    /// </summary>
    public void PrintText(string txt)
    {
      if (ErrorFlag == false)
      {
        ClientInfoRecord qq12 = new ClientInfoRecord();
        qq12.Label = txt;
        _stdw1.Enqueue(qq12.ToBytes());
      }
    }


    /// <summary>
    /// Copies the handler, probe card, load board, interface board, cable, contactor, laser and
    /// extra-equipment type/ID fields of the header into one record.
    /// </summary>
    private void SITE_MASTER(Header FileHeader)
    {
      if (ErrorFlag == false)
      {
        PlayerDataMessage hh1 = new PlayerDataMessage();
        hh1.SetClassCode(FileHeader.HEAD_NUM);
        hh1.SetFaction(FileHeader.SITE_GRP);
        hh1.SetMood(FileHeader.SITE_CNT);
        hh1.SetEquipmentSlots(FileHeader.SITE_NUM);
        hh1.SetName(FileHeader.HAND_TYP);
        hh1.SetTitle(FileHeader.HAND_ID);
        hh1.SetGuild(FileHeader.CARD_TYP);
        hh1.SetMotto(FileHeader.CARD_ID);
        hh1.SetHomeMap(FileHeader.LOAD_TYP);
        hh1.SetBio(FileHeader.LOAD_ID);
        hh1.SetGreeting(FileHeader.DIB_TYP);
        hh1.SetContact(FileHeader.DIB_ID);
        hh1.SetRegion(FileHeader.CABL_TYP);
        hh1.SetCountry(FileHeader.CABL_ID);
        hh1.SetLanguage(FileHeader.CONT_TYP);
        hh1.SetTimezone(FileHeader.CONT_ID);
        hh1.SetPlatform(FileHeader.LASR_TYP);
        hh1.SetDevice(FileHeader.LASR_ID);
        hh1.SetBrowser(FileHeader.EXTR_TYP);
        hh1.SetUserAgent(FileHeader.EXTR_ID);
        // Re-runs the licence check after the record is built. The record is queued whatever this
        // sets, because ErrorFlag was tested before it.
        RefreshLicense();
        _stdw1.Enqueue(hh1.ToBytes());
      }
    }

    /// <summary>
    /// Queues the part start record for a head/site pair and resets that site's test counter to
    /// zero. Result writers for the site depend on this entry, because they increment
    /// htblParts[SiteNum] and the indexer throws when the key was never added.
    /// </summary>
    private void NewPart(byte SiteNum, byte HeadNum = 1)
    {
      StatusMessage qq14 = new StatusMessage();
      qq14.SetPrimaryState(HeadNum);
      qq14.SetSecondaryState(SiteNum);
      _stdw1.Enqueue(qq14.ToBytes());

      htblParts[SiteNum] = 0;
    }


    /// <summary>
    /// Maps an SI prefix letter to its power of ten: T=12, G=9, M=6, K=3, m=-3, u=-6, n=-9, p=-12,
    /// f=-15. Any other letter gives 0, meaning no scaling. Kilo is matched only as upper-case 'K'.
    /// </summary>
    private sbyte gDScalingPower(char cScale)
    {
      sbyte ret = 0;
      switch (cScale)
      {
        case 'T':
          ret = 12;
          break;
        case 'G':
          ret = 9;
          break;
        case 'M':
          ret = 6;
          break;
        case 'K':
          ret = 3;
          break;
        case 'm':
          ret = -3;
          break;
        case 'u':
          ret = -6;
          break;
        case 'n':
          ret = -9;
          break;
        case 'p':
          ret = -12;
          break;
        case 'f':
          ret = -15;
          break;
        default:
          break;
      }
      return ret;
    }

    /// <summary>
    /// Applies unit-prefix scaling to the full parametric record. Records with null or empty units
    /// are returned unchanged and leave no DictScaling entry, so every later result of such a test
    /// is again written in full form.
    /// </summary>
    private ExtendedRecord AdjustScaling(ExtendedRecord ParaTestResult)
    {
      if (ParaTestResult.GetKeyName() != null && ParaTestResult.GetKeyName().Length > 0)
      {
        // Builds the same key text as NewParaTest, from the record's sequence number and title, so
        // both sides find the same DictScaling entry.
        string strScalingKey = ParaTestResult.GetSequenceNumber().ToString() + StaticInitializer.unByEvG68C(0) + ParaTestResult.GetTitle();
        sbyte Scaling = 0;
        if (DictScaling.ContainsKey(strScalingKey))
        {
          Scaling = DictScaling[strScalingKey];
        }
        else
        {
          // The first time a test is seen, the prefix is read from the first character of the
          // units and stored. With units "mV" this gives -3, and with "V" it gives 0.
          Scaling = gDScalingPower(ParaTestResult.GetKeyName()[0]);
          DictScaling[strScalingKey] = Scaling;
        }

        // A non-zero power removes the prefix letter from the units and multiplies the result and
        // both limits by 10^Scaling. With "mV", a result of 1500 and limits 1000..2000, the record
        // becomes "V", 1.5 and 1..2.
        if (Scaling != 0)
        {
          ParaTestResult.SetKeyName(ParaTestResult.GetKeyName().Substring(1, ParaTestResult.GetKeyName().Length - 1));
          if (ParaTestResult.GetScale().HasValue) ParaTestResult.SetScale((float)(ParaTestResult.GetScale().Value * Math.Pow(10, Scaling)));
          if (ParaTestResult.GetMinValue().HasValue) ParaTestResult.SetMinValue((float)(ParaTestResult.GetMinValue().Value * Math.Pow(10, Scaling)));
          if (ParaTestResult.GetMaxValue().HasValue) ParaTestResult.SetMaxValue((float)(ParaTestResult.GetMaxValue().Value * Math.Pow(10, Scaling)));
        }
        // Stores the negated power as the scale exponent and copies it into the other two exponent
        // fields. For "mV" all three become 3. When no prefix was found they are set to 0.
        ParaTestResult.SetOffsetX((sbyte)(-1 * Scaling));
        ParaTestResult.SetOffsetY(ParaTestResult.GetOffsetX());
        ParaTestResult.ppM5BPUFF2(ParaTestResult.GetOffsetX());
      }

      return ParaTestResult;
    }

    /// <summary>
    /// Multi-pin counterpart of the scaling above. It keys on the record's test number and title,
    /// scales every present result value and the two limit fields, strips the prefix letter from
    /// the units and sets the three exponent fields to the negated power.
    /// </summary>
    private PropertyBundleMessage AdjustScaling(PropertyBundleMessage MutiPinTestResult)
    {
      if (MutiPinTestResult.Name() != null && MutiPinTestResult.Name().Length > 0)
      {
        string strScalingKey = MutiPinTestResult.t6PpDmpauK().ToString() + StaticInitializer.unByEvG68C(0) + MutiPinTestResult.Title();
        sbyte Scaling = 0;
        if (DictScaling.ContainsKey(strScalingKey))
        {
          Scaling = DictScaling[strScalingKey];
        }
        else
        {
          Scaling = gDScalingPower(MutiPinTestResult.Name()[0]);
          DictScaling[strScalingKey] = Scaling;
        }

        if (Scaling != 0)
        {
          MutiPinTestResult.wgjkacmhG2(MutiPinTestResult.Name().Substring(1, MutiPinTestResult.Name().Length - 1));
          for (int intIndex = 0; intIndex < MutiPinTestResult.Weights().Length; intIndex++)
          {
            if (MutiPinTestResult.Weights()[intIndex].HasValue)
              MutiPinTestResult.Weights()[intIndex] = (float)(MutiPinTestResult.Weights()[intIndex].Value * Math.Pow(10, Scaling));
          }
          if (MutiPinTestResult.Scale().HasValue) MutiPinTestResult.kSfkP798xK((float)(MutiPinTestResult.Scale().Value * Math.Pow(10, Scaling)));
          if (MutiPinTestResult.Rotation().HasValue) MutiPinTestResult.KqmkJiP9CH((float)(MutiPinTestResult.Rotation().Value * Math.Pow(10, Scaling)));
        }
        MutiPinTestResult.XAKkSeoapH((sbyte)(-1 * Scaling));
        MutiPinTestResult.cNekMjLajA(MutiPinTestResult.OffsetX());
        MutiPinTestResult.qgjkypbUFw(MutiPinTestResult.OffsetX());
      }

      return MutiPinTestResult;
    }

    /// <summary>
    /// Scales the single result of the short parametric record by the power stored when the test's
    /// full record was written. Without a stored entry the result is left as given.
    /// </summary>
    private DevicePacket AdjustScaling(DevicePacket TextResult)
    {
      string strScalingKey = TextResult.GetUptime().ToString() + StaticInitializer.unByEvG68C(0) + TextResult.GetSerialNumber();
      if (DictScaling.ContainsKey(strScalingKey))
      {
        sbyte Scaling = DictScaling[strScalingKey];
        if (TextResult.GetBatteryVoltage().HasValue) TextResult.SetBatteryVoltage((float)(TextResult.GetBatteryVoltage().Value * Math.Pow(10, Scaling)));
      }
      return TextResult;
    }

    /// <summary>
    /// Scales every present sample of the short multi-pin record by the stored power for its test.
    /// Without an entry nothing changes.
    /// </summary>
    private CompactRecord AdjustScaling(CompactRecord TextResult)
    {
      string strScalingKey = TextResult.GetSequenceNumber().ToString() + StaticInitializer.unByEvG68C(0) + TextResult.GetTitle();
      if (DictScaling.ContainsKey(strScalingKey))
      {
        sbyte Scaling = DictScaling[strScalingKey];
        for (int intIndex = 0; intIndex < TextResult.GetSampleValues().Length; intIndex++)
        {
          if (TextResult.GetSampleValues()[intIndex].HasValue) TextResult.GetSampleValues()[intIndex] = (float)(TextResult.GetSampleValues()[intIndex].Value * Math.Pow(10, Scaling));
        }
      }
      return TextResult;
    }

    /// <summary>
    /// Re-runs the licence check first, so a failure found here stops the lot record from being
    /// queued. It then queues a record holding the time value and a fixed text, followed by the lot
    /// record with every lot-level header field.
    /// </summary>
    private void LOT_MASTER(Header FileHeader)
    {
      RefreshLicense();
      if (ErrorFlag == false)
      {
        // Whole seconds elapsed since a fixed date parsed from an embedded string, cast to uint.
        // The same value fills both time fields of the lot record.
        uint intDaySeconds = (uint)(System.DateTime.Now.Subtract(System.DateTime.Parse(StaticInitializer.unByEvG68C(6))).TotalSeconds);

        StringPacket qq15 = new StringPacket();
        qq15.SetOptionalCount(intDaySeconds);
        qq15.J7rErkexb(StaticInitializer.unByEvG68C(26));
        _stdw1.Enqueue(qq15.ToBytes());

        ExtendedStatusPacket qq16 = new ExtendedStatusPacket();
        qq16.YyEq8BotE(intDaySeconds);
        qq16.OK16v5oBD(intDaySeconds);
        qq16.p0OYJ32mH(FileHeader.STAT_NUM);
        qq16.NhBmBOKrY(FileHeader.MODE_COD);
        qq16.yqpQ2riAL(FileHeader.RTST_COD);
        qq16.EfQrUFGHE(FileHeader.PROT_COD);
        qq16.oRe9DoNmM(FileHeader.BURN_TIM);
        qq16.AvUoXswVW(FileHeader.CMOD_COD);
        qq16.V21zRoR95(FileHeader.LOT_ID);
        qq16.Te8UBcufPH(FileHeader.PART_TYP);
        qq16.MYdUvOYJf1(FileHeader.NODE_NAM);
        qq16.bxWUnl91Ag(FileHeader.TSTR_TYP);
        qq16.sOyUhDvfSK(FileHeader.JOB_NAM);
        qq16.CunUpWufem(FileHeader.JOB_REV);
        qq16.ImWUSSJmSG(FileHeader.SBLOT_ID);
        qq16.kFhUMRbVt5(FileHeader.OPER_NAM);
        qq16.xhEUyQ3Iir(FileHeader.EXEC_TYP);
        qq16.SuvUPgWGS4(FileHeader.EXEC_VER);
        qq16.Mf7UJxkQT6(FileHeader.TEST_COD);
        qq16.jTsUGa4Yr8(FileHeader.TST_TEMP);
        qq16.rUEUurMr8n(FileHeader.USER_TXT);
        qq16.zUCUC1lilj(FileHeader.AUX_FILE);
        qq16.TMdUa664WT(FileHeader.PKG_TYP);
        qq16.h7QUKNRIr3(FileHeader.FAMLY_ID);
        qq16.Ue0UcrXmBq(FileHeader.DATE_COD);
        qq16.yY3U12YOex(FileHeader.FACIL_ID);
        qq16.oLkUX4soUJ(FileHeader.FLOOR_ID);
        qq16.yWyUlvkDHL(FileHeader.PROC_ID);
        qq16.I6iUxNSX5u(FileHeader.OPER_FRQ);
        qq16.PkyBRi105x(FileHeader.SPEC_NAM);
        qq16.YDgB8raSaq(FileHeader.SPEC_VER);
        qq16.TOOBdr0AAU(FileHeader.FLOW_ID);
        qq16.FsuBWNxkFW(FileHeader.SETUP_ID);
        qq16.GAHB3BPurT(FileHeader.DSGN_REV);
        qq16.shpBkTyRrj(FileHeader.ENG_ID);
        qq16.Vy8BbAXJhW(FileHeader.ROM_COD);
        qq16.u1aBtcN0sV(FileHeader.SERL_NUM);
        qq16.EfIBINfl5E(FileHeader.SUPR_NAM);
        _stdw1.Enqueue(qq16.ToBytes());
      }
    }


    /// <summary>
    /// Queues the wafer start record with the head number, the constant 255, a time value computed
    /// the same way as in LOT_MASTER, and the wafer ID.
    /// </summary>
    private void Master_WAFER(WaferConfig wcfg)
    {
      uint intRnd = (uint)(System.DateTime.Now.Subtract(System.DateTime.Parse(StaticInitializer.unByEvG68C(6))).TotalSeconds);
      PingMessage qq17 = new PingMessage();
      qq17.SetPriority(wcfg.HEAD_NUM);
      qq17.SetRetryCount((byte)255);
      qq17.SetTimestamp(intRnd);
      qq17.SetPayload(wcfg.WAFER_ID);
      _stdw1.Enqueue(qq17.ToBytes());
    }


    /// <summary>
    /// Copies the wafer geometry (size, flat, units, die height/width, centre and positive
    /// directions) into one record.
    /// </summary>
    private void Wafer_MASTER(WaferConfig wcfg)
    {
      TelemetryMessage qq19 = new TelemetryMessage();
      qq19.SetTemperature(wcfg.WAFR_SIZ);
      qq19.SetStatusCode(wcfg.WF_FLAT);
      qq19.SetBatteryLevel(wcfg.WF_UNITS);
      qq19.SetHumidity(wcfg.DIE_HT);
      qq19.SetPressure(wcfg.DIE_WID);
      qq19.sGfWebL1l6(wcfg.CENTER_X);
      qq19.SetAxisY(wcfg.CENTER_Y);
      qq19.SetMode(wcfg.POS_X);
      qq19.SetChannel(wcfg.POS_Y);
      _stdw1.Enqueue(qq19.ToBytes());
    }


    /// <summary>
    /// Queues the wafer result record with counts and IDs from wrst, the constant 255, the same
    /// kind of time value and a fixed text in the description slot before USR_DESC.
    /// </summary>
    private void Wafer_RESULTS(WaferResult wrst)
    {
      uint intRnd = (uint)(System.DateTime.Now.Subtract(System.DateTime.Parse(StaticInitializer.unByEvG68C(6))).TotalSeconds);
      ProfileMessage qq20 = new ProfileMessage();
      qq20.SetCategory(wrst.HEAD_NUM);
      qq20.SetPriority((byte)255);
      qq20.SetExperience(intRnd);
      qq20.SetName(wrst.WAFER_ID);
      qq20.SetTitle(wrst.FABWF_ID);
      qq20.SetGuild(wrst.FRAME_ID);
      qq20.SetMotto(wrst.MASK_ID);
      qq20.SetGold(wrst.PART_CNT);
      qq20.SetWins(wrst.GOOD_CNT);
      qq20.klin0UEQvY(wrst.FUNC_CNT);
      qq20.SetRank(wrst.ABRT_CNT);
      qq20.SetLevel(wrst.RTST_CNT);
      qq20.SetBio(StaticInitializer.unByEvG68C(102));
      qq20.ehinsP3FFf(wrst.USR_DESC);
      _stdw1.Enqueue(qq20.ToBytes());
    }


    /// <summary>
    /// Queues the part result record. The part flag is 0, or 8 when PassFlag is false. A null
    /// PassFlag counts as a pass. The test-count field is set to 0 and then overwritten with iTest.
    /// </summary>
    private void Part_RESULTS(byte PartSiteNum, PartResult PartResultData, ushort iTest)
    {
      if (ErrorFlag == false)
      {
        TelemetryPacket qq26 = new TelemetryPacket();
        qq26.SetBatteryLevel(PartResultData.HEAD_NUM);
        qq26.SetSignalStrength(PartSiteNum);
        qq26.SetPressure(PartResultData.SOFT_BIN);
        qq26.SetCurrent(PartResultData.HARD_BIN);
        qq26.SetVoltage((ushort)0);
        qq26.SetDeviceName(PartResultData.PART_ID);
        qq26.SetLatitude(PartResultData.X_COORD);
        qq26.SetLongitude(PartResultData.Y_COORD);
        qq26.SetTimestamp(PartResultData.TEST_T);
        qq26.SetFirmwareVersion(PartResultData.PART_TXT);
        qq26.SetTemperature((byte)0);
        if (PartResultData.PassFlag != null && !PartResultData.PassFlag.Value)
          qq26.SetTemperature((byte)8);
        qq26.SetVoltage(iTest);
        _stdw1.Enqueue(qq26.ToBytes());
      }
    }


    /// <summary>
    /// Writes one parametric result. The first time a test key is seen (or always, when the units
    /// are empty) it writes the full record with units and limits. Otherwise it writes the short
    /// record with only the result, scaled by the stored power. In both cases the site's test
    /// counter goes up by one. RESULT must be non-null, because .Value is read unconditionally.
    /// </summary>
    private void NewParaTest(byte SiteNum, ParaTest ParaTestResult)
    {
      string strScalingKey = ParaTestResult.TEST_NUM.ToString() + StaticInitializer.unByEvG68C(0) + ParaTestResult.TEST_TXT;
      // Tests the key before AdjustScaling can add it, so the first result of a test takes the
      // full-record branch.
      if (DictScaling.ContainsKey(strScalingKey) == false)
      {
        ExtendedRecord qq27;
        ExtendedRecord qq28 = new ExtendedRecord();
        qq28.SetSequenceNumber(ParaTestResult.TEST_NUM);
        qq28.SetChannelMode(ParaTestResult.HEAD_NUM);
        qq28.SetChannelLevel(SiteNum);
        qq28.SetTitle(ParaTestResult.TEST_TXT);
        qq28.SetScale((float)ParaTestResult.RESULT.Value);
        qq28.SetKeyName(ParaTestResult.UNITS);
        qq28.SetChannelGain((byte)0);
        qq28.SetChannelOffset((byte)0);
        qq28.SetStatus((byte)0);
        qq27 = qq28;
        // A failing result sets bit 0x80 in the test flag. A null PassFlag leaves the flag at 0.
        if (ParaTestResult.PassFlag != null && !ParaTestResult.PassFlag.Value)
          qq27.SetChannelGain((byte)0x80);
        if (ParaTestResult.LO_LIMIT != null)
          qq27.SetMinValue((float)ParaTestResult.LO_LIMIT.Value);
        else
        {
          // A missing low limit adds 0x40 to the status byte and a missing high limit adds 0x80.
          // With both missing the byte is 0xC0. With both present it stays 0.
          byte? nullable = qq27.GetStatus();
          qq27.SetStatus(nullable != null ? ((byte?)(nullable.GetValueOrDefault() + 0x40)) : null);
        }
        if (ParaTestResult.HI_LIMIT != null)
          qq27.SetMaxValue((float)ParaTestResult.HI_LIMIT.Value);
        else
        {
          byte? nullable = qq27.GetStatus();
          qq27.SetStatus(nullable != null ? ((byte?)(nullable.GetValueOrDefault() + 0x80)) : null);
        }
        // Runs after units and limits are set, because AdjustScaling reads and rewrites both.
        qq27 = AdjustScaling(qq27);
        _stdw1.Enqueue(qq27.ToBytes());
      }
      else
      {
        // Short form for repeat results. It carries test number, head, site, text and result, and
        // the fail bit 0x80 when PassFlag is false.
        DevicePacket qq29 = new DevicePacket();
        qq29.SetUptime(ParaTestResult.TEST_NUM);
        qq29.SetStatus(ParaTestResult.HEAD_NUM);
        qq29.SetErrorCode(SiteNum);
        qq29.SetSerialNumber(ParaTestResult.TEST_TXT);
        qq29.SetBatteryVoltage((float)ParaTestResult.RESULT.Value);
        qq29.SetRetryCount((byte)0);
        qq29.SetHardwareRevision((byte)0);
        if (ParaTestResult.PassFlag != null && !ParaTestResult.PassFlag.Value)
          qq29.SetRetryCount((byte)0x80);
        qq29 = AdjustScaling(qq29);
        _stdw1.Enqueue(qq29.ToBytes());
      }
      // Throws KeyNotFoundException when StartPart was not called for this site.
      htblParts[SiteNum] = (ushort)(htblParts[SiteNum] + 1);
    }


    /// <summary>
    /// Always writes the short parametric record. Scaling is applied only when a full record for
    /// the same test number and text was written earlier. Also counts toward the site's test total.
    /// </summary>
    private void NewShortParaTest(byte SiteNum, sParaTest ShortParaTestResult)
    {
      DevicePacket qq30 = new DevicePacket();
      qq30.SetUptime(ShortParaTestResult.TEST_NUM);
      qq30.SetStatus(ShortParaTestResult.HEAD_NUM);
      qq30.SetErrorCode(SiteNum);
      qq30.SetSerialNumber(ShortParaTestResult.TEST_TXT);
      qq30.SetBatteryVoltage((float)ShortParaTestResult.RESULT.Value);
      qq30.SetRetryCount((byte)0);
      qq30.SetHardwareRevision((byte)0);
      if (ShortParaTestResult.PassFlag != null && !ShortParaTestResult.PassFlag.Value)
        qq30.SetRetryCount((byte)0x80);
      qq30 = AdjustScaling(qq30);
      _stdw1.Enqueue(qq30.ToBytes());
      htblParts[SiteNum] = (ushort)(htblParts[SiteNum] + 1);
    }


    /// <summary>
    /// Queues a functional test record with vector name and time set. Every other numeric field is
    /// fixed at 0 or 255.
    /// </summary>
    private void NewFuncTest(byte SiteNum, FuncTest FuncTestResult)
    {
      ServerInfoRecord qq31 = new ServerInfoRecord();
      qq31.SecondFlag = SiteNum;
      qq31.FirstFlag = FuncTestResult.HEAD_NUM;
      qq31.Timestamp = FuncTestResult.TEST_NUM;
      qq31.NameD = FuncTestResult.TEST_TXT;
      qq31.NameA = FuncTestResult.VECT_NAM;
      qq31.NameB = FuncTestResult.TIME_SET;
      qq31.ThirdFlag = (byte)0;
      qq31.FourthFlag = (byte)255;
      qq31.FinalFlag = (byte)255;
      qq31.CounterA = 0u;
      qq31.CounterB = 0u;
      qq31.CounterC = 0u;
      qq31.CounterD = 0u;
      qq31.OffsetA = 0;
      qq31.OffsetB = 0;
      qq31.Delta = (short)0;
      qq31.CodeA = (ushort)0;
      qq31.CodeB = (ushort)0;
      // Unlike the parametric writers, a null PassFlag counts as a failure here, because only true
      // passes this test. A failure adds 0x80 to the flag byte.
      if (FuncTestResult.PassFlag != true)
      {
        ServerInfoRecord serverInfoRecord = qq31;
        byte? nullable = serverInfoRecord.ThirdFlag;
        serverInfoRecord.ThirdFlag = nullable != null ? ((byte?)(nullable.GetValueOrDefault() + 0x80)) : null;
      }
      _stdw1.Enqueue(qq31.ToBytes());
      htblParts[SiteNum] = (ushort)(htblParts[SiteNum] + 1);
    }



    /// <summary>
    /// Writes a multi-pin result. The first occurrence of the test key gets the full record with
    /// per-pin results, pin indices, units and limits. Later occurrences get a compact record with
    /// results only. Neither branch changes htblParts, so multi-pin results are not included in the
    /// count EndPart writes.
    /// </summary>
    private void NewMultiPinTest(byte SiteNum, MultiPinTest MutiPinTestResult)
    {
      string strScalingKey = MutiPinTestResult.TEST_NUM.ToString() + StaticInitializer.unByEvG68C(0) + MutiPinTestResult.TEST_TXT;
      if (DictScaling.ContainsKey(strScalingKey) == false)
      {
        PropertyBundleMessage qq33;
        PropertyBundleMessage qq32 = new PropertyBundleMessage();
        qq32.ufVpQ1jDT9(SiteNum);
        qq32.A3bpm5RDuK(MutiPinTestResult.HEAD_NUM);
        qq32.GVrpYkjks0(MutiPinTestResult.TEST_NUM);
        qq32.gZAknVhqFa(MutiPinTestResult.TEST_TXT);
        qq32.W3XprmLEfP((byte)0);
        qq32.gg4p9NriCT((byte)0);
        qq32.QAHkpYfmhd((byte)0);
        // Both count fields and all three arrays are sized to ResultArray.Length. PinIndexArray is
        // read at the same indices as ResultArray in the fill loop below.
        qq32.T6vpoi5cC7((ushort)MutiPinTestResult.ResultArray.Length);
        qq32.oALpzdNHOG((ushort)MutiPinTestResult.ResultArray.Length);
        qq32.q99kBoLcX2(new byte?[MutiPinTestResult.ResultArray.Length]);
        qq32.sSJkvtSe2K(new float?[MutiPinTestResult.ResultArray.Length]);
        qq32.BTSkCKknbN(new ushort?[MutiPinTestResult.ResultArray.Length]);
        qq32.wgjkacmhG2(MutiPinTestResult.UNITS);
        qq32.f5okKOlTkp("");
        qq32.oJLkG0BJue((float)0.0);
        qq32.YCfkuUVtCL((float)0.0);
        qq33 = qq32;
        // Only an explicit false sets the fail bit. A null PassFlag is written as a pass.
        if (MutiPinTestResult.PassFlag == false)
        {
          PropertyBundleMessage bundleMessage8 = qq33;
          byte? nullable = bundleMessage8.Tier();
          bundleMessage8.W3XprmLEfP(nullable != null ? ((byte?)(nullable.GetValueOrDefault() + 0x80)) : null);
        }

        // Limits follow the parametric rules: a missing low limit adds 0x40 and a missing high
        // limit adds 0x80 to the parameter flag byte.
        if (MutiPinTestResult.LO_LIMIT != null)
        {
          qq33.kSfkP798xK((float)MutiPinTestResult.LO_LIMIT.Value);
        }
        else
        {
          PropertyBundleMessage bundleMessage9 = qq33;
          byte? nullable = bundleMessage9.Channel();
          bundleMessage9.QAHkpYfmhd(nullable != null ? ((byte?)(nullable.GetValueOrDefault() + 0x40)) : null);
        }

        if (MutiPinTestResult.HI_LIMIT != null)
        {
          qq33.KqmkJiP9CH((float)MutiPinTestResult.HI_LIMIT.Value);
        }
        else
        {
          PropertyBundleMessage bundleMessage10 = qq33;
          byte? nullable = bundleMessage10.Channel();
          bundleMessage10.QAHkpYfmhd(nullable != null ? ((byte?)(nullable.GetValueOrDefault() + 0x80)) : null);
        }

        // Fills each slot with a zero state byte, the result and its pin index, before scaling
        // multiplies the results.
        for (int intIndex = 0; intIndex < qq33.Height(); intIndex++)
        {
          qq33.Samples()[intIndex] = (byte)0;
          qq33.Weights()[intIndex] = (float)MutiPinTestResult.ResultArray[intIndex];
          qq33.Indices()[intIndex] = MutiPinTestResult.PinIndexArray[intIndex];
        }
        qq33 = AdjustScaling(qq33);
        _stdw1.Enqueue(qq33.ToBytes());
      }
      else
      {
        // Compact repeat form: the results with zero state bytes, and the fail bit when PassFlag
        // is false. No limits, units or pin indices are written.
        CompactRecord qq35;
        CompactRecord qq34 = new CompactRecord();
        qq34.SetChannelLevel(SiteNum);
        qq34.SetChannelMode(MutiPinTestResult.HEAD_NUM);
        qq34.SetSequenceNumber(MutiPinTestResult.TEST_NUM);
        qq34.SetTitle(MutiPinTestResult.TEST_TXT);
        qq34.SetChannelGain((byte)0);
        qq34.SetChannelOffset((byte)0);
        qq34.SetFirstCount((ushort)MutiPinTestResult.ResultArray.Length);
        qq34.SetSecondCount((ushort)MutiPinTestResult.ResultArray.Length);
        qq34.SetReservedBytes(new byte?[MutiPinTestResult.ResultArray.Length]);
        qq34.SetSampleValues(new float?[MutiPinTestResult.ResultArray.Length]);
        qq35 = qq34;
        if (MutiPinTestResult.PassFlag == false)
        {
          CompactRecord compactRecord9 = qq35;
          byte? nullable = compactRecord9.GetChannelGain();
          compactRecord9.SetChannelGain(nullable != null ? ((byte?)(nullable.GetValueOrDefault() + 0x80)) : null);
        }

        for (int intIndex = 0; intIndex < qq35.Bgaphelus9(); intIndex++)
        {
          qq35.GetReservedBytes()[intIndex] = (byte)0;
          qq35.GetSampleValues()[intIndex] = (float)MutiPinTestResult.ResultArray[intIndex];
        }
        qq35 = AdjustScaling(qq35);
        _stdw1.Enqueue(qq35.ToBytes());
      }
    }


    /// <summary>
    /// Always writes the compact multi-pin record. Scaling applies only when a full record for the
    /// same test key was written earlier. Like the other multi-pin writer, it does not change the
    /// site's test count.
    /// </summary>
    private void NewShortMultiPinTest(byte SiteNum, sMultiPinTest ShortMultiPinTestResult)
    {
      CompactRecord qq37;
      CompactRecord qq36 = new CompactRecord();
      qq36.SetChannelLevel(SiteNum);
      qq36.SetChannelMode(ShortMultiPinTestResult.HEAD_NUM);
      qq36.SetSequenceNumber(ShortMultiPinTestResult.TEST_NUM);
      qq36.SetTitle(ShortMultiPinTestResult.TEST_TXT);
      qq36.SetChannelGain((byte)0);
      qq36.SetChannelOffset((byte)0);
      qq36.SetFirstCount((ushort)ShortMultiPinTestResult.ResultArray.Length);
      qq36.SetSecondCount((ushort)ShortMultiPinTestResult.ResultArray.Length);
      qq36.SetReservedBytes(new byte?[ShortMultiPinTestResult.ResultArray.Length]);
      qq36.SetSampleValues(new float?[ShortMultiPinTestResult.ResultArray.Length]);
      qq37 = qq36;
      if (ShortMultiPinTestResult.PassFlag == false)
      {
        CompactRecord compactRecord10 = qq37;
        byte? nullable = compactRecord10.GetChannelGain();
        compactRecord10.SetChannelGain(nullable != null ? ((byte?)(nullable.GetValueOrDefault() + 0x80)) : null);
      }
      for (int intIndex = 0; intIndex < qq37.Bgaphelus9(); intIndex++)
      {
        qq37.GetReservedBytes()[intIndex] = (byte)0;
        qq37.GetSampleValues()[intIndex] = (float)ShortMultiPinTestResult.ResultArray[intIndex];
      }
      qq37 = AdjustScaling(qq37);
      _stdw1.Enqueue(qq37.ToBytes());
    }


    /// <summary>
    /// Queues one hard-bin record copied field by field from the Bin.
    /// </summary>
    private void NewHBin(Bin HBin)
    {
      BMGDED5n9wHSFD7rrk qq38 = new BMGDED5n9wHSFD7rrk();
      qq38.Mode(HBin.HEAD_NUM);
      qq38.Level(HBin.SITE_NUM);
      qq38.Code(HBin.BIN_NUM);
      qq38.Label(HBin.BIN_NAM);
      qq38.Marker(HBin.BIN_PF);
      qq38.Size(HBin.BIN_CNT);
      _stdw1.Enqueue(qq38.ToBytes());
    }


    /// <summary>
    /// Queues one soft-bin record with the same field layout as NewHBin.
    /// </summary>
    private void NewSBin(Bin SBin)
    {
      ThirdPacket qq39 = new ThirdPacket();
      qq39.Mode(SBin.HEAD_NUM);
      qq39.Level(SBin.SITE_NUM);
      qq39.Code(SBin.BIN_NUM);
      qq39.Label(SBin.BIN_NAM);
      qq39.Marker(SBin.BIN_PF);
      qq39.Size(SBin.BIN_CNT);
      _stdw1.Enqueue(qq39.ToBytes());
    }


    /// <summary>
    /// Queues one test-count record. A constant uint.MaxValue and an empty string fill the two
    /// fields that TestCount does not supply.
    /// </summary>
    private void NewTestCount(TestCount ptc)
    {
      SensorPacket qq40 = new SensorPacket();
      qq40.SetChannel(ptc.HEAD_NUM);
      qq40.SetGain(ptc.SITE_NUM);
      qq40.SetUnit(ptc.TEST_TYP);
      qq40.SetMinValue(ptc.TEST_NUM);
      qq40.SetLabel(ptc.TEST_NAM);
      qq40.SetMaxValue(ptc.EXEC_CNT);
      qq40.SetOffset(ptc.FAIL_CNT);
      qq40.SetInterval(uint.MaxValue);
      qq40.SetLocation(ptc.SEQ_NAME);
      qq40.SetModel("");
      _stdw1.Enqueue(qq40.ToBytes());
    }


    /// <summary>
    /// Queues one part-count record and then re-runs the licence check. A failure found here stops
    /// any writer called later.
    /// </summary>
    private void NewPartCount(PartCount spc)
    {
      FirstPacket qq41 = new FirstPacket();
      qq41.Mode(spc.HEAD_NUM);
      qq41.Level(spc.SITE_NUM);
      qq41.Timestamp(spc.PART_CNT);
      qq41.Limit(spc.GOOD_CNT);
      qq41.Checksum(spc.FUNC_CNT);
      qq41.Size(spc.ABRT_CNT);
      qq41.Offset(spc.RTST_CNT);
      _stdw1.Enqueue(qq41.ToBytes());
      RefreshLicense();
    }


    /// <summary>
    /// Starts a part on a site. Must precede the result writers for that site, which increment its
    /// counter.
    /// </summary>
    public void StartPart(byte SiteNum, byte HeadNum = 1)
    {
      if (ErrorFlag == false)
        NewPart(SiteNum, HeadNum);
    }


    public void WriteParaTestResult(byte SiteNum, ParaTest ParaTestResult)
    {
      if (ErrorFlag == false)
        NewParaTest(SiteNum, ParaTestResult);
    }


    public void WriteShortParaTestResult(byte SiteNum, sParaTest ShortParaTestResult)
    {
      if (ErrorFlag == false)
        NewShortParaTest(SiteNum, ShortParaTestResult);
    }


    public void WriteFuncTestResult(byte SiteNum, FuncTest FuncTestResult)
    {
      if (ErrorFlag == false)
        NewFuncTest(SiteNum, FuncTestResult);
    }


    public void WriteMultiPinTestResult(byte SiteNum, MultiPinTest MutiPinTestResult)
    {
      if (ErrorFlag == false)
        NewMultiPinTest(SiteNum, MutiPinTestResult);
    }


    public void WriteShortMultiPinTestResult(byte SiteNum, sMultiPinTest ShortMultiPinTestResult)
    {
      if (ErrorFlag == false)
        NewShortMultiPinTest(SiteNum, ShortMultiPinTestResult);
    }


    /// <summary>
    /// Writes the part result with the number of parametric and functional records counted for the
    /// site since StartPart, or 0 when the site was never started, and flushes.
    /// </summary>
    public void EndPart(byte SiteNum, PartResult PartResultData)
    {
      if (ErrorFlag == false)
      {
        ushort iTest = 0;

        if (htblParts.ContainsKey(SiteNum))
          iTest = htblParts[SiteNum];
        Part_RESULTS(SiteNum, PartResultData, iTest);
        _stdw1.WritePending();
      }
    }


    /// <summary>
    /// Queues the wafer result record and flushes. It does not test ErrorFlag.
    /// </summary>
    public void EndWafer(WaferResult wrst)
    {
      Wafer_RESULTS(wrst);
      _stdw1.WritePending();
    }


    /// <summary>
    /// Writes each input bin as given, then one combined record per bin number with head and site
    /// set to 255 and BIN_CNT summed across sites. Input bins for bin 1 with counts 10 and 5 give a
    /// combined bin 1 with 15. BIN_NUM must be non-null.
    /// </summary>
    public void WriteHBins(List<Bin> HBins)
    {
      if (ErrorFlag == false)
      {
        Dictionary<ushort, Bin> ds1 = new Dictionary<ushort, Bin>();
        foreach (Bin aBin in HBins)
        {
          // Summation goes into a new Bin object made on first sight, so the caller's Bin objects
          // are not modified.
          if (ds1.ContainsKey(aBin.BIN_NUM.Value))
          {
            ds1[aBin.BIN_NUM.Value].BIN_CNT = ds1[aBin.BIN_NUM.Value].BIN_CNT + aBin.BIN_CNT.Value;
          }
          else
          {
            Bin bn = new Bin();
            bn.HEAD_NUM = 255;
            bn.SITE_NUM = 255;
            bn.BIN_NUM = aBin.BIN_NUM;
            bn.BIN_NAM = aBin.BIN_NAM;
            bn.BIN_PF = aBin.BIN_PF;
            bn.BIN_CNT = aBin.BIN_CNT;
            ds1[aBin.BIN_NUM.Value] = bn;
          }
          NewHBin(aBin);
        }
        foreach (ushort iHBin in ds1.Keys)
        {
          NewHBin(ds1[iHBin]);
        }
        _stdw1.WritePending();
      }

    }


    /// <summary>
    /// Same two-pass scheme as WriteHBins for soft bins: the input records first, then
    /// per-bin-number totals with head and site 255.
    /// </summary>
    public void WriteSBins(List<Bin> SBins)
    {
      if (ErrorFlag == false)
      {
        Dictionary<ushort, Bin> ds1 = new Dictionary<ushort, Bin>();
        foreach (Bin aBin in SBins)
        {
          if (ds1.ContainsKey(aBin.BIN_NUM.Value))
          {
            ds1[aBin.BIN_NUM.Value].BIN_CNT = ds1[aBin.BIN_NUM.Value].BIN_CNT + aBin.BIN_CNT.Value;
          }
          else
          {
            Bin bn = new Bin();
            bn.HEAD_NUM = 255;
            bn.SITE_NUM = 255;
            bn.BIN_NUM = aBin.BIN_NUM;
            bn.BIN_NAM = aBin.BIN_NAM;
            bn.BIN_PF = aBin.BIN_PF;
            bn.BIN_CNT = aBin.BIN_CNT;
            ds1[aBin.BIN_NUM.Value] = bn;
          }
          NewSBin(aBin);
        }
        foreach (ushort iSBin in ds1.Keys)
        {
          NewSBin(ds1[iSBin]);
        }
        _stdw1.WritePending();
      }
    }


    /// <summary>
    /// Writes each test count as given, then one combined record per TEST_NUM with head and site
    /// 255 and EXEC_CNT and FAIL_CNT summed. Name, type and sequence name come from the first entry
    /// seen for that test.
    /// </summary>
    public void WriteTestCounts(List<TestCount> TestCounts)
    {
      if (ErrorFlag == false)
      {
        Dictionary<uint, TestCount> ViewValues = new Dictionary<uint, TestCount>();
        foreach (TestCount aTC in TestCounts)
        {
          if (ViewValues.ContainsKey(aTC.TEST_NUM.Value))
          {
            ViewValues[aTC.TEST_NUM.Value].EXEC_CNT = ViewValues[aTC.TEST_NUM.Value].EXEC_CNT + aTC.EXEC_CNT.Value;
            ViewValues[aTC.TEST_NUM.Value].FAIL_CNT = ViewValues[aTC.TEST_NUM.Value].FAIL_CNT + aTC.FAIL_CNT.Value;
          }
          else
          {
            TestCount tc = new TestCount();
            tc.HEAD_NUM = 255;
            tc.SITE_NUM = 255;
            tc.TEST_NUM = aTC.TEST_NUM;
            tc.TEST_NAM = aTC.TEST_NAM;
            tc.TEST_TYP = aTC.TEST_TYP;
            tc.EXEC_CNT = aTC.EXEC_CNT;
            tc.FAIL_CNT = aTC.FAIL_CNT;
            tc.SEQ_NAME = aTC.SEQ_NAME;
            ViewValues[aTC.TEST_NUM.Value] = tc;
          }
          NewTestCount(aTC);
        }
        foreach (uint iTestNum in ViewValues.Keys)
        {
          NewTestCount(ViewValues[iTestNum]);
        }
        _stdw1.WritePending();
      }
    }


    /// <summary>
    /// Writes each part count, then one combined record with head and site 255. Only GOOD_CNT and
    /// PART_CNT are summed, so the other counts on the combined record are those of a new
    /// PartCount. Each NewPartCount call also re-runs the licence check.
    /// </summary>
    public void WritePartCounts(List<PartCount> PartCounts)
    {
      if (ErrorFlag == false)
      {
        PartCount FinalPC = new PartCount();
        FinalPC.HEAD_NUM = 255;
        FinalPC.SITE_NUM = 255;
        foreach (PartCount aPC in PartCounts)
        {
          FinalPC.GOOD_CNT = FinalPC.GOOD_CNT.Value + aPC.GOOD_CNT.Value;
          FinalPC.PART_CNT = FinalPC.PART_CNT.Value + aPC.PART_CNT.Value;
          NewPartCount(aPC);
        }
        NewPartCount(FinalPC);
        _stdw1.WritePending();
      }
    }


    /// <summary>
    /// Re-runs the licence check, and if it still passes, queues the closing record with the time
    /// value, a space and a fixed text, then flushes.
    /// </summary>
    public void EndLot()
    {
      RemoveLicFromCaller();
      if (ErrorFlag == false)
      {
        uint intDaySeconds = (uint)(System.DateTime.Now.Subtract(System.DateTime.Parse(StaticInitializer.unByEvG68C(6))).TotalSeconds);
        BasicStatusPacket qq43 = new BasicStatusPacket();
        qq43.BlE8TdVi0H(intDaySeconds);
        qq43.B4p8i3I8tt(' ');
        qq43.SIV8faFlsi(StaticInitializer.unByEvG68C(144));
        _stdw1.Enqueue(qq43.ToBytes());

        _stdw1.WritePending();
      }
    }

    /// <summary>
    /// Releases the buffered writer if InitFile created one. Calling it without InitFile does
    /// nothing.
    /// </summary>
    public void Dispose()
    {
      if (_stdw1 != null)
        _stdw1.Dispose();
    }

    private void RemoveLicFromCaller()
    {
      ChkLic();
    }

    /// <summary>
    /// Returns 12 upper-case alphanumeric characters from the machine name, or from the user name
    /// when the machine name matches the embedded pattern. Shorter names are padded from a fixed
    /// embedded string. "PC-01" becomes "PC01" plus eight padding characters.
    /// </summary>
    private string GetUserName()
    {
      string strMachineString = GetAlphanumericSubString(System.Environment.MachineName);
      if (IsValidNameForHostUserKey(strMachineString) == true)
      {
        strMachineString = GetAlphanumericSubString(System.Environment.UserName);
      }
      if (strMachineString.Length >= 12)
        strMachineString = strMachineString.Substring(0, 12);
      else
      {
        string strMachineStringplusX = StaticInitializer.unByEvG68C(188);
        strMachineString = strMachineString + strMachineStringplusX.Substring(0, 12 - strMachineString.Length);
      }
      return strMachineString;
    }
    /// <summary>
    /// Identity for the second key half: up to 12 upper-case alphanumeric characters of the stored
    /// machine ID. It is replaced by processor count plus OS version only when the ID contains a
    /// fixed text and also matches the name pattern. Each GetMachineId call repeats the directory
    /// and file work.
    /// </summary>
    private string GetHostCPU()
    {
      string strCPUId = "";
      strCPUId = GetAlphanumericSubString(GetMachineId());
      if (strCPUId.ToUpper().IndexOf(StaticInitializer.unByEvG68C(204)) >= 0)
      {
        strCPUId = GetAlphanumericSubString(GetMachineId());
        if (IsValidNameForHostUserKey(strCPUId) == true)
        {
          strCPUId = GetAlphanumericSubString(Convert.ToString(System.Environment.ProcessorCount) + System.Environment.OSVersion);
        }
      }
      return strCPUId;
    }
    /// <summary>
    /// Tests the text against a regular expression held in an embedded string.
    /// </summary>
    private Boolean IsValidNameForHostUserKey(string strPassString)
    {
      return System.Text.RegularExpressions.Regex.IsMatch(strPassString, StaticInitializer.unByEvG68C(220));
    }
    /// <summary>
    /// Keeps letters and digits only, cuts to 12 characters and upper-cases the result. "ab-12_c"
    /// becomes "AB12C". Empty input returns an empty string.
    /// </summary>
    private string GetAlphanumericSubString(string strPassString)
    {
      string strTempString = "";
      for (int intIterator = 0; intIterator < strPassString.Length; intIterator++)
      {
        if (char.IsLetterOrDigit(strPassString[intIterator]))
        {
          strTempString = strTempString + strPassString[intIterator].ToString();
        }
      }
      if (strTempString.Length > 12)
        strTempString = strTempString.Substring(0, 12).ToUpper();
      else
        strTempString = strTempString.ToUpper();
      return strTempString;
    }

    /// <summary>
    /// Returns exactly 12 characters: the first 12 of the input, padded with 'Z'. "AB" becomes
    /// "ABZZZZZZZZZZ".
    /// </summary>
    private char[] FormatFor12Chars(string strPassString)
    {
      char[] cChar = new char[12];
      int intMaxCeling = 12;
      if (strPassString.Length < 12)
      {
        intMaxCeling = strPassString.Length;
      }
      int intTempIter = 0;
      for (intTempIter = 0; intTempIter < intMaxCeling; intTempIter++)
      {
        cChar[intTempIter] = strPassString[intTempIter];
      }
      for (int intIterator = intTempIter; intIterator < 12; intIterator++)
      {
        cChar[intIterator] = 'Z';
      }
      return cChar;
    }

    /// <summary>
    /// Index of the character in cChar, so '7' gives 7 and 'A' gives 10. Any character not in the
    /// alphabet, including lower case, gives 0, the same as '0'.
    /// </summary>
    private int EncipheredValue(char cValue)
    {
      int intRetIndex = 0;
      for (int intTempIterator = 0; intTempIterator < cChar.Length; intTempIterator++)
      {
        if (cValue == cChar[intTempIterator])
        {
          intRetIndex = intTempIterator;
          break;
        }
      }
      return intRetIndex;
    }

    /// <summary>
    /// Shifts a value by the given amount modulo 36 and returns that alphabet character. Position
    /// 30 shifted by 10 gives index 4, '4'. Callers pass non-negative values, and DecipherHostCpu
    /// undoes a shift by passing 36 minus it.
    /// </summary>
    private char EncipheredChar(int intPosition, int intSubOrAddIndex)
    {
      int intTempIndex = intPosition;
      intTempIndex = (intSubOrAddIndex + intTempIndex) % 36;

      char cTempChar = cChar[intTempIndex];
      return cTempChar;
    }

    /// <summary>
    /// Sum of two array entries modulo 5, so always 0..4. Values 10 and 11 give 1.
    /// </summary>
    private int EncipherLicSet(int[] intIntArray, int intPosOne, int intPosTwo)
    {
      int intTempIndex = 0;
      intTempIndex = (intIntArray[intPosOne] + intIntArray[intPosTwo]) % 5;
      return intTempIndex;
    }

    /// <summary>
    /// Replaces each pair (x, y) at positions 2i, 2i+1 with (x+y, x). Values may reach 70 until
    /// EncipheredChar reduces them modulo 36. 'A','B' (10, 11) becomes (21, 10). DecipherHostCpu
    /// reverses this step.
    /// </summary>
    private void SWAPINTARRAY(ref int[] intIntArray)
    {
      for (int i = 0; i < 6; i++)
      {
        int intIntArrayTemp = intIntArray[i * 2];
        int intIntArrayTemp1 = intIntArray[i * 2 + 1];
        intIntArray[i * 2] = intIntArrayTemp + intIntArrayTemp1;
        intIntArray[i * 2 + 1] = intIntArrayTemp;
      }
    }
    /// <summary>
    /// Encodes 12 host and 12 machine characters into six five-character groups joined by a fixed
    /// separator. Three values in 0..4 are taken from chosen array positions: a host shift, a
    /// machine shift and a check value. Each group holds two host characters, one marker and two
    /// machine characters in a rotation that starts at the check value modulo 5. Groups 2 and 3
    /// always start at slots 1 and 0 so the decoder can find the check value.
    /// </summary>
    private string EncipherHostCpu(string HostString, string CpuString, int intLSubIndex, int intLAddIndex, int intLSubIndexForMapPos, int intLAddIndexForMapPos, int intLSubIndexForCheckSum, int intLAddIndexForCheckSum)
    {
      string StrRet = "";
      char[] cTempHost = FormatFor12Chars(HostString);
      char[] cTempCpu = FormatFor12Chars(CpuString);
      int[] intHostIntArray = new int[12];
      int[] intCpuIntArray = new int[12];
      for (int i = 0; i < 12; i++)
      {
        intHostIntArray[i] = EncipheredValue(cTempHost[i]);
        intCpuIntArray[i] = EncipheredValue(cTempCpu[i]);
      }
      // The six index arguments pick the array entries that are summed. They must lie in 0..11.
      int intMapPosInHost = EncipherLicSet(intHostIntArray, intLSubIndex, intLAddIndex);
      int intMapPosInCpu = EncipherLicSet(intCpuIntArray, intLSubIndexForMapPos, intLAddIndexForMapPos);
      int intChkSum = EncipherLicSet(intHostIntArray, intLSubIndexForCheckSum, intLAddIndexForCheckSum);
      SWAPINTARRAY(ref intHostIntArray);
      SWAPINTARRAY(ref intCpuIntArray);
      for (int i = 0; i < 12; i++)
      {
        cTempHost[i] = EncipheredChar(intHostIntArray[i], intMapPosInHost);
        cTempCpu[i] = EncipheredChar(intCpuIntArray[i], intMapPosInCpu);
      }
      // Markers are stored as x and 30-x pairs. With values in 0..4, 30-x falls in 26..30, so
      // every marker is a valid alphabet index. DecipherHostCpu checks that each pair adds up to
      // 30.
      int intCfHost30 = 30 - intChkSum;
      int intMapValHost5 = intChkSum % 5;
      int intLSubIndexInHost30 = 30 - intMapPosInHost;
      int intLSubIndexInCpu30 = 30 - intMapPosInCpu;
      char[] cMapArray = new char[5];
      for (int i = 0; i < 6; i++)
      {

        // Start slot of the group. With a check value of 3, groups 0, 1, 4 and 5 write host chars
        // at slots 3 and 4, the marker at 0 and machine chars at 1 and 2. Group 2 starts at slot 1
        // and group 3 at slot 0.
        int intCount = intMapValHost5;
        if (i == 2)
          intCount = 1;
        if (i == 3)
          intCount = 0;
        char cHost1 = cTempHost[i * 2];
        char cHost2 = cTempHost[i * 2 + 1];
        // Offsets 5 to 9 modulo 5 cover every slot once, so the shared array is fully overwritten
        // for each group.
        cMapArray[(intCount + 5) % 5] = cHost1;
        cMapArray[(intCount + 6) % 5] = cHost2;

        switch (i)
        {
          case 0:
            cMapArray[(intCount + 7) % 5] = cChar[intMapPosInHost];
            break;
          case 1:
            cMapArray[(intCount + 7) % 5] = cChar[intLSubIndexInHost30];
            break;
          case 2:
            cMapArray[(intCount + 7) % 5] = cChar[intCfHost30];
            break;
          case 3:
            cMapArray[(intCount + 7) % 5] = cChar[intChkSum];
            break;
          case 4:
            cMapArray[(intCount + 7) % 5] = cChar[intLSubIndexInCpu30];
            break;
          case 5:
            cMapArray[(intCount + 7) % 5] = cChar[intMapPosInCpu];
            break;
        }

        cHost1 = cTempCpu[i * 2];
        cHost2 = cTempCpu[i * 2 + 1];
        cMapArray[(intCount + 8) % 5] = cHost1;
        cMapArray[(intCount + 9) % 5] = cHost2;
        if (i == 0)
          StrRet = new string(cMapArray);
        else
          StrRet = StrRet + StaticInitializer.unByEvG68C(256) + new string(cMapArray);
      }
      return StrRet;

    }

    /// <summary>
    /// Reads six digit characters from decoded message 13 and passes them as the index pairs for
    /// the host shift, machine shift and check value. int.Parse throws if any of the first six
    /// characters is not a digit.
    /// </summary>
    private string BuildHostKey()
    {
      string strDigits = GetDictionaryValue(13);
      return EncipherHostCpu(GetUserName(), GetHostCPU(), int.Parse(strDigits[0].ToString()), int.Parse(strDigits[1].ToString()), int.Parse(strDigits[2].ToString()), int.Parse(strDigits[3].ToString()), int.Parse(strDigits[4].ToString()), int.Parse(strDigits[5].ToString()));
    }

    /// <summary>
    /// Public access to the encoded key built from this machine's user/host name and machine ID.
    /// </summary>
    public string GetKeyCode()
    {
      return BuildHostKey();
    }

    /// <summary>
    /// New random GUID text, used as a machine ID when none is stored or the stored one cannot be
    /// decoded.
    /// </summary>
    private string NewMachineId()
    {
      return System.Guid.NewGuid().ToString();
    }

    private string[] SplitParts(string strPassString)
    {
      string[] parts = strPassString.Split('-');
      return parts;
    }

    /// <summary>
    /// Returns one character from a group. Throws if the group or position does not exist.
    /// </summary>
    private char GetPartChar(string[] parts, int intPart, int intPos)
    {
      string strChar = parts[intPart].Substring(intPos, 1);
      return char.Parse(strChar);
    }

    /// <summary>
    /// Reverses EncipherHostCpu. It splits on '-', reads the check value from group 3 slot 2 and
    /// its complement from group 2 slot 3, and requires their sum to be 30. It then reads each
    /// group in the same rotation and requires both shift/complement pairs to sum to 30. Finally it
    /// removes the shift and the pair mixing. Returns the 12 host and 12 machine characters joined
    /// by the separator, or one of two fixed texts when a check fails.
    /// </summary>
    private string DecipherHostCpu(string strEncString)
    {
      string strRet = "";
      string[] parts = SplitParts(strEncString);
      int intChkSum = EncipheredValue(GetPartChar(parts, 3, 2));
      int intCfHost30 = EncipheredValue(GetPartChar(parts, 2, 3));
      if (intChkSum + intCfHost30 == 30)
      {
        char[] cTempHost = new char[12];
        char[] cTempCpu = new char[12];
        int[] intHostIntArray = new int[12];
        int[] intCpuIntArray = new int[12];
        int intMapPosInHost = 0;
        int intMapPosInCpu = 0;
        int intLSubIndexInHost30 = 0;
        int intLSubIndexInCpu30 = 0;
        // Mirrors the encoder's start slots: check value modulo 5, overridden to 1 for group 2 and
        // 0 for group 3, and reset at the end of each pass.
        int intCount = intChkSum % 5;
        for (int i = 0; i < 6; i++)
        {
          if (i == 2)
            intCount = 1;
          if (i == 3)
            intCount = 0;
          intHostIntArray[i * 2] = EncipheredValue(GetPartChar(parts, i, intCount % 5));
          intHostIntArray[i * 2 + 1] = EncipheredValue(GetPartChar(parts, i, (intCount + 1) % 5));
          switch (i)
          {
            case 0:
              intMapPosInHost = EncipheredValue(GetPartChar(parts, i, (intCount + 2) % 5));
              break;
            case 1:
              intLSubIndexInHost30 = EncipheredValue(GetPartChar(parts, i, (intCount + 2) % 5));
              break;
            case 4:
              intLSubIndexInCpu30 = EncipheredValue(GetPartChar(parts, i, (intCount + 2) % 5));
              break;
            case 5:
              intMapPosInCpu = EncipheredValue(GetPartChar(parts, i, (intCount + 2) % 5));
              break;
          }
          intCpuIntArray[i * 2] = EncipheredValue(GetPartChar(parts, i, (intCount + 3) % 5));
          intCpuIntArray[i * 2 + 1] = EncipheredValue(GetPartChar(parts, i, (intCount + 4) % 5));
          intCount = intChkSum % 5;
        }
        if (intLSubIndexInHost30 + intMapPosInHost == 30 && intLSubIndexInCpu30 + intMapPosInCpu == 30)
        {
          for (int i = 0; i < 12; i++)
          {
            // Subtracts the shift modulo 36 by adding 36 minus it.
            intHostIntArray[i] = EncipheredValue(EncipheredChar(intHostIntArray[i], (36 - intMapPosInHost) % 36));
            intCpuIntArray[i] = EncipheredValue(EncipheredChar(intCpuIntArray[i], (36 - intMapPosInCpu) % 36));
          }
          // Undoes SWAPINTARRAY: the pair (x+y, x) becomes (x, (x+y-x) mod 36). Encoded (21, 10)
          // gives back (10, 11), which is 'A','B'.
          for (int i = 0; i < 6; i++)
          {
            int intTemp = intHostIntArray[i * 2];
            intHostIntArray[i * 2] = intHostIntArray[i * 2 + 1];
            intHostIntArray[i * 2 + 1] = (intTemp + 36 - intHostIntArray[i * 2]) % 36;
            intTemp = intCpuIntArray[i * 2];
            intCpuIntArray[i * 2] = intCpuIntArray[i * 2 + 1];
            intCpuIntArray[i * 2 + 1] = (intTemp + 36 - intCpuIntArray[i * 2]) % 36;
          }
          for (int i = 0; i < 12; i++)
          {
            cTempHost[i] = cChar[intHostIntArray[i]];
            cTempCpu[i] = cChar[intCpuIntArray[i]];
          }
          strRet = new string(cTempHost) + StaticInitializer.unByEvG68C(256) + new string(cTempCpu);
        }
        else
        {
          strRet = StaticInitializer.unByEvG68C(262);
        }
      }
      else
      {
        strRet = StaticInitializer.unByEvG68C(292);
      }
      return strRet;
    }

    /// <summary>
    /// Checks the six integers read from the licence file, then compares the decoded host and
    /// machine halves with this machine's values padded to 12. It returns days remaining, computed
    /// as v0*365 + v1*30 + v2 minus whole days since a fixed date. It returns -888 when the
    /// integers or names do not match, -777 when the days are used up, and -666 when reading the
    /// machine ID set ErrorFlag.
    /// </summary>
    private int CheckDecipheredHostCpuTam(int[] hostcpu, string DecipheredhostCpu)
    {
      int intRet = 0;
      Boolean bRet = true;
      // Each of the three pairs must differ by its fixed offset. If any pair fails, no name
      // comparison is made and the method returns -888.
      if (!(hostcpu[0] + 1001 == hostcpu[3]))
        bRet = false;
      if (!(hostcpu[1] + 2008 == hostcpu[4]))
        bRet = false;
      if (!(hostcpu[2] + 2010 == hostcpu[5]))
        bRet = false;
      if (bRet == true)
      {
        string[] a;
        a = DecipheredhostCpu.Split('-');
        string sLocalHost = new string(FormatFor12Chars(GetUserName()));
        string sLocalCpu = new string(FormatFor12Chars(GetHostCPU()));
        // GetHostCPU may set ErrorFlag when the stored machine ID cannot be decoded. That case is
        // reported separately as -666.
        if (ErrorFlag == true)
        {
          return -666;
        }
        if (a[0] != sLocalHost)
        {
          bRet = false;
        }
        if (a[1] != sLocalCpu)
        {
          bRet = false;
        }
      }
      if (bRet == true)
      {
        // With values 1, 2, 3 the total is 365 + 60 + 3 = 428. If 400 days have passed since the
        // reference date, 28 is returned. A result of 0 or less gives -777.
        intRet = hostcpu[0] * 365 + hostcpu[1] * 30 + hostcpu[2];
        int intTemp = (int)((System.DateTime.Now.Date - System.DateTime.Parse(StaticInitializer.unByEvG68C(326))).TotalDays);
        if (intRet - intTemp > 0)
        {
          return intRet - intTemp;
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
    /// Requires both the given licence file and the local licence path to exist, and returns -999
    /// otherwise. The file is decrypted and then parsed into six groups. Each group supplies five
    /// characters for DecipherHostCpu and one integer for the range check. The groups are joined by
    /// the same separator the encoder uses.
    /// </summary>
    private int CheckLicenseFile(string binpath)
    {
      System.IO.FileInfo fl1 = new System.IO.FileInfo(binpath);
      if (fl1.Exists == true && System.IO.File.Exists(GetLocalLicPath()) == true)
      {
        byte[] data = ReadLicString(binpath);
        int ct = 0;
        string strOutputLicenseBinFile = "";
        int[] hostcpu = new int[6];
        // Skips a four-byte header. Each group then has 2 chars, an int, 1 char, a length int, 2
        // chars and that many filler bytes, which forward skips.
        forward(data, ref ct, 4);
        for (int intIndex = 0; intIndex < 6; intIndex++)
        {
          strOutputLicenseBinFile += ReadBytOne(data, ref ct).ToString();
          strOutputLicenseBinFile += ReadBytOne(data, ref ct).ToString();
          hostcpu[intIndex] = ReadInt(data, ref ct);
          strOutputLicenseBinFile += ReadBytOne(data, ref ct).ToString();
          int iLoc = ReadInt(data, ref ct);
          strOutputLicenseBinFile += ReadBytOne(data, ref ct).ToString();
          strOutputLicenseBinFile += ReadBytOne(data, ref ct).ToString();
          forward(data, ref ct, iLoc);
          if (intIndex != 5) strOutputLicenseBinFile += StaticInitializer.unByEvG68C(256);
        }
        strOutputLicenseBinFile = DecipherHostCpu(strOutputLicenseBinFile);
        return CheckDecipheredHostCpuTam(hostcpu, strOutputLicenseBinFile);
      }
      else
      {
        return -999;
      }
    }

    /// <summary>
    /// Produces 12 random characters: six letters or digits from indices 1..25, each followed in
    /// the second half by the character 8, 4, 0, 1, 1 or 2 places later. The largest index is 25 +
    /// 8 = 33, still inside the 36-character alphabet.
    /// </summary>
    private string LoadKey()
    {
      string LoadCpuKey = "";
      string LoadHostKey = "";
      int[] intIntArray = { 8, 4, 0, 1, 1, 2 };
      System.Random r = new System.Random();
      for (int i = 0; i < 6; i++)
      {
        int intTemp = r.Next(1, 26);
        LoadHostKey = LoadHostKey + cChar[intTemp].ToString();
        LoadCpuKey = LoadCpuKey + cChar[intTemp + intIntArray[i]].ToString();
      }
      return LoadHostKey + LoadCpuKey;
    }

    /// <summary>
    /// Runs the whole licence check and records the outcome in ErrorFlag, ErrorMsg, ErrorCode and
    /// bLicOk. A positive day count then also needs a readable start date no later than 40 days
    /// ahead, a key file equal to the registry bytes and a registered host key. A failure sets
    /// ErrorFlag, and a success never clears it.
    /// </summary>
    private void ChkLic()
    {
      // When KeyDir lacks a fixed text, both paths are replaced with fixed paths under the common
      // application data folder. The first assignment of each is overwritten right away.
      if (KeyDir.Contains(StaticInitializer.unByEvG68C(348)) == false)
      {
        _keyFile = KeyDir + StaticInitializer.unByEvG68C(360);
        _keyFile = GetLicStFile();
        KeyDir = KeyDir + StaticInitializer.unByEvG68C(380);
        KeyDir = GetLicFile();
      }
      int intChkLic = CheckLicenseFile(KeyDir);
      if (intChkLic > 0)
      {
        sKey = LoadKey();
        bLicOk = true;
        if (bLicOk == true)
        {
          System.DateTime dtStart = GetStartDateTime();
          if (bLicOk == true)
          {
            // Passes while the stored date is at most 40 days after now. A date written by
            // SaveTriallic, which is now+40 days, gives 1 and passes. A date a year ahead gives a
            // negative value and fails.
            double dDays = (System.DateTime.Now.AddDays(41) - dtStart).TotalDays;
            if (dDays >= 1)
            {
              // Rewrites the start-date file with now+40 days on every successful check.
              SaveTriallic();
              // With fewer than 10 days left, a warning built from two messages around the day
              // count goes into ErrorMsg. ErrorFlag is not set.
              if (intChkLic < 10)
              {
                _errorMsg = GetDictionaryValue(0) + intChkLic.ToString() + GetDictionaryValue(1);
              }
              // Both the encrypted key file matching the registry bytes and the host key matching
              // the registry text are required. Otherwise the error code is 759.
              if (IsKeyFileValid(KeyDir) && IsHostKeyRegistered())
              {
                bLicOk = true;
              }
              else
              {
                _errorCode = 759;
                _errorFlag = true;
                _errorMsg = GetDictionaryValue(16);
              }
            }
            else
            {
              bLicOk = false;
              _errorMsg = GetDictionaryValue(16);
              _errorFlag = true;
            }
          }
          else
          {
            _errorMsg = GetDictionaryValue(16);
            _errorFlag = true;
          }
        }
      }
      else
      {
        // Maps each negative result to its message: -999 for missing files, -888 for a mismatch,
        // -777 for expiry, -666 for an unreadable machine ID. 0 or any other value gives the
        // default message.
        bLicOk = false;
        switch (intChkLic)
        {
          case -999:
            _errorMsg = GetDictionaryValue(2);
            break;
          case -888:
            _errorMsg = GetDictionaryValue(3);
            break;
          case -777:
            _errorMsg = GetDictionaryValue(4);
            break;
          case -666:
            _errorMsg = GetDictionaryValue(19);
            break;
          default:
            _errorMsg = GetDictionaryValue(5);
            break;
        }
        _errorFlag = true;
        _errorCode = ErrorCode | 1;
      }
    }

    /// <summary>
    /// Clears ErrorMsg, re-checks the licence and returns the resulting message. The return value
    /// is ignored by its callers here.
    /// </summary>
    private string RefreshLicense()
    {
      ErrorMsg = "";
      ChkLic();
      return ErrorMsg;
    }

    /// <summary>
    /// Builds a Triple DES transform using the key and IV bytes from GetDesKey, with the provider's
    /// default mode and padding. true gives a decryptor and false an encryptor.
    /// </summary>
    private System.Security.Cryptography.ICryptoTransform DecryptOrEncrypt(bool DecryptKey)
    {
      System.Security.Cryptography.TripleDES tripleDes = new System.Security.Cryptography.TripleDESCryptoServiceProvider();
      tripleDes.Key = GetDesKey(true);
      tripleDes.IV = GetDesKey(false);
      if (DecryptKey == true)
        return tripleDes.CreateDecryptor();
      else
        return tripleDes.CreateEncryptor();
    }


    /// <summary>
    /// Base64 text is decoded, decrypted and read as UTF-16. Invalid Base64 or ciphertext throws,
    /// and GetMachineId catches that.
    /// </summary>
    private string Decode(string strEncString)
    {
      byte[] encBytes = System.Convert.FromBase64String(strEncString);
      System.Security.Cryptography.ICryptoTransform transform = DecryptOrEncrypt(true);
      byte[] plainBytes = transform.TransformFinalBlock(encBytes, 0, encBytes.Length);
      return System.Text.Encoding.Unicode.GetString(plainBytes);
    }

    /// <summary>
    /// Inverse of Decode: UTF-16 bytes are encrypted and returned as Base64, so Decode(encode(s))
    /// returns s.
    /// </summary>
    private string encode(string strPlainString)
    {
      byte[] plainBytes = System.Text.Encoding.Unicode.GetBytes(strPlainString);

      System.Security.Cryptography.ICryptoTransform transform = DecryptOrEncrypt(false);
      byte[] encBytes = transform.TransformFinalBlock(plainBytes, 0, plainBytes.Length);
      return System.Convert.ToBase64String(encBytes);
    }
    /// <summary>
    /// Returns the Base64-decoded key bytes when Key is true and the IV bytes otherwise, both from
    /// embedded strings.
    /// </summary>
    private byte[] GetDesKey(bool Key)
    {
      string Key1 = StaticInitializer.unByEvG68C(458);
      string Key2 = StaticInitializer.unByEvG68C(526);
      Key1 = StaticInitializer.unByEvG68C(554);
      Key2 = StaticInitializer.unByEvG68C(622);
      Key1 = StaticInitializer.unByEvG68C(650);
      Key2 = StaticInitializer.unByEvG68C(718);
      byte[] Key1data;
      if (Key == true)
        Key1data = System.Convert.FromBase64String(Key1);
      else
        Key1data = System.Convert.FromBase64String(Key2);
      return Key1data;
    }

    /// <summary>
    /// Returns the decrypted message for indices 0..19. Any other index gives an empty string,
    /// which is returned without decryption.
    /// </summary>
    private string GetDictionaryValue(int iLoc)
    {
      string strRet = "";
      switch (iLoc)
      {
        case 0:
          strRet = StaticInitializer.unByEvG68C(746);
          break;
        case 1:
          strRet = StaticInitializer.unByEvG68C(966);
          break;
        case 2:
          strRet = StaticInitializer.unByEvG68C(1274);
          break;
        case 3:
          strRet = StaticInitializer.unByEvG68C(1430);
          break;
        case 4:
          strRet = StaticInitializer.unByEvG68C(1778);
          break;
        case 5:
          strRet = StaticInitializer.unByEvG68C(2166);
          break;
        case 6:
          strRet = StaticInitializer.unByEvG68C(2298);
          break;
        case 7:
          strRet = StaticInitializer.unByEvG68C(2454);
          break;
        case 8:
          strRet = StaticInitializer.unByEvG68C(2970);
          break;
        case 9:
          strRet = StaticInitializer.unByEvG68C(3230);
          break;
        case 10:
          strRet = StaticInitializer.unByEvG68C(3554);
          break;
        case 11:
          strRet = StaticInitializer.unByEvG68C(4094);
          break;
        case 12:
          strRet = StaticInitializer.unByEvG68C(4570);
          break;
        case 13:
          strRet = StaticInitializer.unByEvG68C(4790);
          break;
        case 14:
          strRet = StaticInitializer.unByEvG68C(4842);
          break;
        case 15:
          strRet = StaticInitializer.unByEvG68C(5062);
          break;
        case 16:
          strRet = StaticInitializer.unByEvG68C(5498);
          break;
        case 17:
          strRet = StaticInitializer.unByEvG68C(5758);
          break;
        case 18:
          strRet = StaticInitializer.unByEvG68C(6258);
          break;
        case 19:
          strRet = StaticInitializer.unByEvG68C(6758);
          break;
        default:
          break;
      }
      if (strRet != "")
      {
        strRet = Decode(strRet);
      }
      return strRet;
    }

    /// <summary>
    /// Encrypted text of now plus 40 days in an embedded date format. SaveTriallic stores it and
    /// GetStartDateTime reads it back.
    /// </summary>
    private string GetDateString()
    {
      System.DateTime dt = System.DateTime.Now;
      dt = dt.AddDays(40);
      return encode(dt.ToString(StaticInitializer.unByEvG68C(7146)));
    }
    public string GetExpiryStampPublic()
    {
      return GetDateString();
    }
    /// <summary>
    /// First line of the start-date file, or an empty string when the file is missing or cannot be
    /// read. Read errors are swallowed.
    /// </summary>
    private string ReadStartDatefromfile()
    {
      string strLocalFilePath = _keyFile;
      string strDate = "";
      if (System.IO.File.Exists(strLocalFilePath))
      {
        try
        {
          System.IO.FileStream fsLocal = new System.IO.FileStream(strLocalFilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
          System.IO.StreamReader srLocal = new System.IO.StreamReader(fsLocal);
          strDate = srLocal.ReadLine();
          srLocal.Close();
          srLocal.Dispose();
          fsLocal.Close();
          fsLocal.Dispose();
        }
        catch (Exception)
        {
        }
      }
      return strDate;
    }

    private string DecodeIfNotEmpty(string strEncString)
    {
      if (string.IsNullOrEmpty(strEncString) == false)
      {
        strEncString = Decode(strEncString);
      }
      return strEncString;
    }

    /// <summary>
    /// Decrypts and parses the stored start date and sets bLicOk to match. When it is empty or
    /// cannot be parsed, it returns now plus 100 years, which makes the elapsed-day test in ChkLic
    /// fail.
    /// </summary>
    private System.DateTime GetStartDateTime()
    {
      string strStDate = DecodeIfNotEmpty(ReadStartDatefromfile());
      if (string.IsNullOrEmpty(strStDate) == false)
      {
        try
        {
          System.DateTime dt = System.DateTime.Parse(strStDate);
          bLicOk = true;
          return dt;
        }
        catch (Exception)
        {
          bLicOk = false;
          _errorMsg = GetDictionaryValue(16);
          return System.DateTime.Now.AddYears(100);
        }
      }
      else
      {
        bLicOk = false;
        _errorMsg = GetDictionaryValue(16);
        return System.DateTime.Now.AddYears(100);
      }
    }
    /// <summary>
    /// Writes a new encrypted start date over the existing file. Nothing is written when the file
    /// does not exist, and write errors are swallowed.
    /// </summary>
    private Boolean SaveTriallic()
    {
      Boolean Ret = false;
      string strLocalFilePath = _keyFile;
      if (System.IO.File.Exists(strLocalFilePath))
      {
        try
        {
          System.IO.FileStream fsLocal = new System.IO.FileStream(strLocalFilePath, System.IO.FileMode.Truncate, System.IO.FileAccess.Write);
          System.IO.StreamWriter srLocal = new System.IO.StreamWriter(fsLocal);
          srLocal.Write(GetDateString());
          srLocal.Close();
          srLocal.Dispose();
          fsLocal.Close();
          fsLocal.Dispose();
        }
        catch (Exception)
        {
          Ret = false;
        }
      }
      return Ret;
    }
    /// <summary>
    /// Decrypted contents of the licence file, or an empty array when decryption fails.
    /// </summary>
    private byte[] GetLicData(string vpath)
    {
      byte[] Ret = new byte[0];
      System.IO.FileInfo fl1 = new System.IO.FileInfo(vpath);
      Ret = ReadLicString(vpath);
      return Ret;
    }

    private byte[] GetLicKeyBytes()
    {
      RegistryHelper registryHelper = new RegistryHelper();
      return registryHelper.GetBytes();
    }

    /// <summary>
    /// True only when the registry holds a non-empty byte array equal, byte for byte, to the
    /// decrypted licence file. An empty registry value gives false without reading the file.
    /// </summary>
    public Boolean IsKeyFileValid(string path)
    {
      Boolean bRet = false;
      byte[] deckey = GetLicKeyBytes();
      if (deckey.Length != 0)
      {
        byte[] Allfile = GetLicData(path);
        if (deckey.Length == Allfile.Length)
        {
          if (System.Linq.Enumerable.SequenceEqual(deckey, Allfile))
          {
            bRet = true;
          }
        }
      }
      return bRet;
    }

    /// <summary>
    /// Compares this machine's key code, with the group separators removed, to the text stored in
    /// the registry.
    /// </summary>
    private Boolean IsHostKeyRegistered()
    {
      string strKeyCode = GetKeyCode();
      RegistryHelper registryHelper = new RegistryHelper();
      string strStoredKey = registryHelper.GetText();
      if (strKeyCode.Replace(StaticInitializer.unByEvG68C(256), "") == strStoredKey)
        return true;
      else
        return false;
    }

    /// <summary>
    /// Returns the stored machine ID, creating it on first use. It creates the folder chain under
    /// the common application data folder and copies up to three files from a folder under the
    /// current directory when they are not already present. It then decrypts the ID file, or writes
    /// a new encrypted GUID when the file is absent.
    /// </summary>
    private string GetMachineId()
    {
      string strId = "";
      string sBaseDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + StaticInitializer.unByEvG68C(7338);
      string sCurDir = System.Environment.CurrentDirectory + StaticInitializer.unByEvG68C(7360);
      if (System.IO.Directory.Exists(sBaseDir) == false)
      {
        System.IO.Directory.CreateDirectory(sBaseDir);
      }
      string sAppDir = sBaseDir + StaticInitializer.unByEvG68C(7366);
      if (System.IO.Directory.Exists(sAppDir) == false)
      {
        System.IO.Directory.CreateDirectory(sAppDir);
      }
      string sSubDir = sAppDir + StaticInitializer.unByEvG68C(7220);
      if (System.IO.Directory.Exists(sSubDir) == false)
      {
        System.IO.Directory.CreateDirectory(sSubDir);
      }
      string sSrcFile1 = sCurDir + StaticInitializer.unByEvG68C(7380);
      string sDestFile1 = sAppDir + StaticInitializer.unByEvG68C(7422);
      // A copy happens only when the destination is missing and the source exists, so existing
      // copies are never replaced.
      if (System.IO.File.Exists(sDestFile1) == false && System.IO.File.Exists(sSrcFile1))
      {
        System.IO.File.Copy(sSrcFile1, sDestFile1, true);
      }
      string sSrcFile2 = sCurDir + StaticInitializer.unByEvG68C(7448);
      string sDestFile2 = sSubDir + StaticInitializer.unByEvG68C(7448);
      if (System.IO.File.Exists(sDestFile2) == false && System.IO.File.Exists(sSrcFile2))
      {
        System.IO.File.Copy(sSrcFile2, sDestFile2, true);
      }
      string sSrcFile3 = sCurDir + StaticInitializer.unByEvG68C(7466);
      string sDestFile3 = sSubDir + StaticInitializer.unByEvG68C(7466);
      if (System.IO.File.Exists(sDestFile3) == false && System.IO.File.Exists(sSrcFile3))
      {
        System.IO.File.Copy(sSrcFile3, sDestFile3, true);
      }
      string sIdFile = sSubDir + StaticInitializer.unByEvG68C(7484);
      if (System.IO.File.Exists(sIdFile))
      {
        string strEncId = System.IO.File.ReadAllText(sIdFile).Trim();
        try
        {
          strId = Decode(strEncId);
        }
        catch (Exception)
        {
          // An ID file that cannot be decrypted yields a fresh GUID that is not saved, and sets
          // ErrorFlag with message 19. CheckDecipheredHostCpuTam then returns -666.
          strId = NewMachineId();
          _errorFlag = true;
          _errorMsg = GetDictionaryValue(19);
        }
      }
      else
      {
        // The new GUID is saved encrypted, so later calls return the same ID.
        strId = NewMachineId();
        string strEncId = encode(strId);
        System.IO.File.WriteAllText(sIdFile, strEncId);
      }
      return strId;
    }

    private string GetLocalLicPath()
    {
      string sDestDir = System.Environment.CurrentDirectory + StaticInitializer.unByEvG68C(7310);
      return sDestDir;
    }

    private string GetLicStFile()
    {
      string sBasePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
      sBasePath = sBasePath + StaticInitializer.unByEvG68C(7508);
      return sBasePath;
    }

    private string GetLicFile()
    {
      string sDestDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
      sDestDir = sDestDir + StaticInitializer.unByEvG68C(7568);
      return sDestDir;
    }

    /// <summary>
    /// Path of a file in a folder under the current directory when the flag is true, or under the
    /// common application data folder when it is false.
    /// </summary>
    private string GetHostLic2(Boolean IscorrectEncString)
    {
      string sBasePath = System.Environment.CurrentDirectory + StaticInitializer.unByEvG68C(7360);
      if (IscorrectEncString == false)
        sBasePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + StaticInitializer.unByEvG68C(7636);
      string sfileName = sBasePath + StaticInitializer.unByEvG68C(7238);
      return sfileName;
    }

    /// <summary>
    /// Same choice of base folder as GetHostLic2, for a different file name.
    /// </summary>
    private string GetHostLic1(Boolean IscorrectEncString)
    {
      string sBasePath = System.Environment.CurrentDirectory + StaticInitializer.unByEvG68C(7360);
      if (IscorrectEncString == false)
        sBasePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + StaticInitializer.unByEvG68C(7188);
      string sfileName = sBasePath + StaticInitializer.unByEvG68C(7284);
      return sfileName;
    }

    /// <summary>
    /// Returns the encrypted form of the encrypted key code, a separator and the licence file's
    /// text. Before returning, DelLicFile deletes and replaces licence files, so calling this
    /// changes the files later checks read.
    /// </summary>
    private string GetSContent()
    {
      string EnHostName = encode(GetKeyCode());
      string file1 = GetLicFile();
      string strStartDate = System.IO.File.ReadAllText(file1);
      DelLicFile();
      return encode(EnHostName + StaticInitializer.unByEvG68C(0) + strStartDate);
    }

    /// <summary>
    /// Deletes three licence files (File.Delete does nothing for a missing file), then copies a
    /// file from the current directory over the current-directory copy. File.Copy throws if that
    /// source is missing.
    /// </summary>
    private void DelLicFile()
    {
      System.IO.File.Delete(GetHostLic2(false));
      System.IO.File.Delete(GetHostLic1(false));
      System.IO.File.Delete(GetHostLic1(true));
      string strDestLicPath = System.Environment.CurrentDirectory + StaticInitializer.unByEvG68C(7264);
      System.IO.File.Copy(strDestLicPath, GetHostLic2(true), true);
    }

    /// <summary>
    /// Physical address of the first network interface, as hyphen-separated hex bytes. Throws when
    /// no interface is reported.
    /// </summary>
    private string GetMacAdd()
    {
      System.Net.NetworkInformation.NetworkInterface[] nics = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces();

      return System.BitConverter.ToString(nics[0].GetPhysicalAddress().GetAddressBytes());
    }

    /// <summary>
    /// Builds a text of host name, user name, network address and the GetSContent output, each
    /// between fixed prefix and suffix texts. Building it runs the file deletion in DelLicFile.
    /// </summary>
    private string GetMacAddrAuth()
    {
      string hostname = System.Environment.MachineName;
      string username = System.Environment.UserName;
      string macAdd = GetMacAdd();
      string sContent = GetSContent();
      string strAuth = StaticInitializer.unByEvG68C(7682) + hostname + StaticInitializer.unByEvG68C(7704);
      strAuth = strAuth + StaticInitializer.unByEvG68C(7712) + username + StaticInitializer.unByEvG68C(7704);
      strAuth = strAuth + StaticInitializer.unByEvG68C(7726) + macAdd + StaticInitializer.unByEvG68C(7704);
      strAuth = strAuth + StaticInitializer.unByEvG68C(7738) + sContent + StaticInitializer.unByEvG68C(7704);
      return strAuth;
    }

    /// <summary>
    /// Public entry to GetMacAddrAuth. It returns the text and, through GetSContent, removes and
    /// replaces licence files.
    /// </summary>
    public string DeInstall()
    {
      return GetMacAddrAuth();
    }

    /// <summary>
    /// Advances the position only when len1 bytes remain. Otherwise it returns false and leaves the
    /// position unchanged.
    /// </summary>
    private bool forward(byte[] bt1, ref int iPos, int len1)
    {
      if (bt1.Length < iPos + len1)
        return false;
      iPos = iPos + len1;
      return true;

    }

    /// <summary>
    /// Returns the next byte as a character and advances. Past the end it returns a space and does
    /// not move.
    /// </summary>
    private char ReadBytOne(byte[] bt1, ref int iPos)
    {
      if (bt1.Length < iPos + 1)
      {
        return ' ';
      }
      else
      {
        char ch1 = (char)bt1[iPos++];
        return ch1;
      }
    }

    /// <summary>
    /// Reads four bytes most significant first. Bytes 00 00 01 02 give 258 on a little-endian
    /// machine. When fewer than four bytes remain, it returns 0 without advancing.
    /// </summary>
    private int ReadInt(byte[] bt1, ref int iPos)
    {
      if (bt1.Length < iPos + 4)
      {
        return 0;
      }
      else
      {
        byte[] tmp1 = new byte[4];
        tmp1[3] = bt1[iPos++];
        tmp1[2] = bt1[iPos++];
        tmp1[1] = bt1[iPos++];
        tmp1[0] = bt1[iPos++];
        int int1 = System.BitConverter.ToInt32(tmp1, 0);
        return int1;
      }
    }

    /// <summary>
    /// Reads the whole file, treats it as ASCII Base64 and decrypts it. A missing file throws from
    /// the FileStream. Bad Base64 or ciphertext returns an empty array and sets message 2 without
    /// setting ErrorFlag.
    /// </summary>
    private byte[] ReadLicString(string binfile)
    {
      System.IO.FileStream br = new System.IO.FileStream(binfile, System.IO.FileMode.Open, System.IO.FileAccess.Read);
      byte[] rd = new byte[br.Length];
      br.Read(rd, 0, (int)br.Length);
      br.Close();
      br.Dispose();
      try
      {
        byte[] data = System.Convert.FromBase64String(System.Text.Encoding.ASCII.GetString(rd));
        System.Security.Cryptography.ICryptoTransform decryptor = DecryptOrEncrypt(true);
        byte[] decryptedValue = decryptor.TransformFinalBlock(data, 0, data.Length);
        return decryptedValue;
      }
      catch (Exception)
      {
        _errorMsg = GetDictionaryValue(2);
        return new byte[0];
      }
    }
  }


}
