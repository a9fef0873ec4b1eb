/*
 * Holds three data containers for STDF test results: part totals for one head and site, wafer
 * geometry and layout settings, and per-wafer totals with identifying strings. None of the classes
 * refers to another or does any work beyond storing values. Each constructor gives every property
 * a starting value, and callers then overwrite what they know. Every property passes straight
 * through to a private backing field, so there is no validation, range check or shared state, and
 * any value, including null, is stored as given.
 */
namespace Dalderen {

  #region [ WaferInfo ]
  /// <summary>
  /// Keeps part totals for one head and site pair; the counters start at zero except the abort
  /// count.
  /// </summary>
  public class PartCount {

    #region [ Storage ]
    /// <summary>
    /// Backing fields are hidden from the debugger so that watch windows show each value once,
    /// through its property, instead of twice.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private byte?   _headNum;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private byte?   _siteNum;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private uint?   _partCnt;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private uint?   _rtstCnt;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private uint?   _abrtCnt;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private uint?   _goodCnt;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private uint?   _funcCnt;
    #endregion

    #region [ Constructors ]
    /// <summary>
    /// Fills all seven properties, so a fresh instance holds no null values; a null can appear only
    /// if a caller later assigns one.
    /// </summary>
    public PartCount() {
      this.HEAD_NUM = 1;
      this.SITE_NUM = 0;
      this.PART_CNT = this.RTST_CNT = this.GOOD_CNT = this.FUNC_CNT = 0U;
      // Only the abort count starts at uint.MaxValue (4294967295) rather than zero. Code that sums
      // or compares counts must check for this value before treating it as a real number of
      // aborted parts. WaferResult, by contrast, starts its abort count at zero.
      this.ABRT_CNT = uint.MaxValue;
    }
    #endregion
    
    #region [ Properties ]
    /// <summary>
    /// Because the types are nullable, a caller can clear a value by assigning null, and the
    /// setters accept it without complaint.
    /// </summary>
    public byte?   HEAD_NUM { get => this._headNum; set => this._headNum = value;  }
    public byte?   SITE_NUM { get => this._siteNum; set => this._siteNum = value;  }
    public uint?   PART_CNT { get => this._partCnt; set => this._partCnt = value;  }
    public uint?   RTST_CNT { get => this._rtstCnt; set => this._rtstCnt = value;  }
    public uint?   ABRT_CNT { get => this._abrtCnt; set => this._abrtCnt = value;  }
    public uint?   GOOD_CNT { get => this._goodCnt; set => this._goodCnt = value;  }
    public uint?   FUNC_CNT { get => this._funcCnt; set => this._funcCnt = value;  }
    #endregion
  }
  /// <summary>
  /// Describes wafer size, die height and width, units, flat orientation, centre die and axis
  /// directions for one head.
  /// </summary>
  public class WaferConfig {

    #region [ Storage ]
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private byte?  _headNum;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private string _waferId;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private float?  _wafrSiz;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private float?  _dieHt;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private float?  _dieWid;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private byte?   _wfUnits;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private char?   _wfFlat;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private short?  _centerX;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private short?  _centerY;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private char?   _posX;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private char?   _posY;
    #endregion

    #region [ Constructors ]
    /// <summary>
    /// Sets all eleven properties, so no field is null after construction.
    /// </summary>
    public WaferConfig() {
      this.HEAD_NUM = 1;
      // The flat orientation starts as the letter D, and the two axis directions below start as a
      // space, so these defaults are characters, not nulls.
      this.WF_FLAT = 'D';
      this.WAFR_SIZ = 0;
      this.DIE_HT = 0;
      this.DIE_WID = 0;
      this.WF_UNITS = 0;
      // Both centre coordinates start at -32768, which is short.MinValue, rather than zero, so a
      // zero centre set by a caller stays distinguishable from the untouched default.
      this.CENTER_X = -32768;
      this.CENTER_Y = -32768;
      this.POS_X = ' ';
      this.POS_Y = ' ';
      // The wafer ID starts as an empty string rather than null, so string operations on it work
      // before a caller sets it.
      this.WAFER_ID = "";
    }
    #endregion
    
    #region [ Properties ]
    public byte?  HEAD_NUM { get => this._headNum; set => this._headNum = value; }
    public string WAFER_ID { get => this._waferId; set => this._waferId = value; }
    public float? WAFR_SIZ { get => this._wafrSiz; set => this._wafrSiz = value; }
    public float? DIE_HT   { get => this._dieHt; set => this._dieHt = value; }
    public float? DIE_WID  { get => this._dieWid; set => this._dieWid = value; }
    public byte?  WF_UNITS { get => this._wfUnits; set => this._wfUnits = value; }
    public char?  WF_FLAT  { get => this._wfFlat; set => this._wfFlat = value; }
    public short? CENTER_X { get => this._centerX; set => this._centerX = value; }
    public short? CENTER_Y { get => this._centerY; set => this._centerY = value; }
    public char?  POS_X    { get => this._posX; set => this._posX = value; }
    public char?  POS_Y    { get => this._posY; set => this._posY = value; }
    #endregion
  }
  /// <summary>
  /// Holds end-of-wafer totals, the wafer, fab, frame and mask identifiers, and two free-text
  /// descriptions.
  /// </summary>
  public class WaferResult {

    #region [ Storage ]
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private byte?  _headNum;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private uint?  _partCnt;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private uint?  _rtstCnt;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private uint?  _abrtCnt;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private uint?  _goodCnt;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private uint?  _funcCnt;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private string _waferId;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private string _fabwfId;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private string _frameId;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private string _maskId;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private string _usrDesc;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private string _excDesc;
    #endregion

    #region [ Constructors ]
    /// <summary>
    /// All twelve properties get values here, so none is null until a caller assigns null.
    /// </summary>
    public WaferResult() {
      this.HEAD_NUM = 1;
      // Unlike PartCount, every counter here starts at zero, the abort count included.
      this.PART_CNT = this.RTST_CNT = this.ABRT_CNT = this.GOOD_CNT = this.FUNC_CNT = 0U;
      // The chained assignment gives all six strings the same empty literal. Strings are
      // immutable, so a later change to one property replaces only that property's value.
      this.WAFER_ID = this.FABWF_ID = this.FRAME_ID = this.MASK_ID = this.USR_DESC = this.EXC_DESC = "";
    }
    #endregion

    #region [ Properties ]
    public byte?   HEAD_NUM { get => this._headNum; set => this._headNum = value; }
    public uint?   PART_CNT { get => this._partCnt; set => this._partCnt = value; }
    public uint?   RTST_CNT { get => this._rtstCnt; set => this._rtstCnt = value; }
    public uint?   ABRT_CNT { get => this._abrtCnt; set => this._abrtCnt = value; }
    public uint?   GOOD_CNT { get => this._goodCnt; set => this._goodCnt = value; }
    public uint?   FUNC_CNT { get => this._funcCnt; set => this._funcCnt = value; }
    public string  WAFER_ID { get => this._waferId; set => this._waferId = value; }
    public string  FABWF_ID { get => this._fabwfId; set => this._fabwfId = value; }
    public string  FRAME_ID { get => this._frameId; set => this._frameId = value; }
    public string  MASK_ID  { get => this._maskId; set => this._maskId = value; }
    public string  USR_DESC { get => this._usrDesc; set => this._usrDesc = value; }
    public string  EXC_DESC { get => this._excDesc; set => this._excDesc = value; }
    #endregion
  }
  #endregion

}
