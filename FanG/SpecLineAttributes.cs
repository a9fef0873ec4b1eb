/*
 * Describes spec limit lines for a chart together with the process statistics shown beside them:
 * two pairs of limits, mean, standard deviation, CPK, max and min, each with a separate loaded
 * flag, plus per-series lists of nullable statistics. Line drawing settings such as color, width
 * and texture come from the LineAttributes base. Setting LowLimit or HighLimit also recomputes
 * FractionNum from the decimal digits of the value, so the digit count follows whichever of those
 * two limits was set last. The value setters never change the loaded flags, which change only when
 * assigned directly.
 */
namespace FanG
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;

    /// <summary>
    /// The expandable converter lets this object appear as a nested, expandable entry in a property
    /// grid, where the Category and Description attributes below group and label its properties.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class SpecLineAttributes : LineAttributes
    {
        private float lowLimit;
        private float highLimit;
        private float lowLimit2;
        private float highLimit2;
        private float meanValue;
        private float stDevValue;
        private float cpk;
        private float max;
        private float min;
        /// <summary>
        /// Every constructor starts yLimit at true and show at false, so limit lines are hidden
        /// until Show is set.
        /// </summary>
        private bool yLimit;
        private bool show;
        /// <summary>
        /// Each of these flags is kept apart from the value it names, so a stored 0 can be told
        /// apart from a value never loaded, since the floats also start at 0.
        /// </summary>
        private bool lLoaded;
        private bool hLoaded;
        private bool mLoaded;
        private bool sLoaded;
        private bool cLoaded;
        private bool mxLoaded;
        private bool l2Loaded;
        private bool h2Loaded;
        private bool mnLoaded;
        /// <summary>
        /// Number of decimal digits taken from the last LowLimit or HighLimit assigned; it starts
        /// at 2 until either is set, and as a public nullable field it can also be overwritten or
        /// set to null directly.
        /// </summary>
        public int? FractionNum;
        /// <summary>
        /// Public lists of nullable statistics, each created empty by every constructor; nothing in
        /// this class fills them or keeps them the same length, and a null entry is allowed for a
        /// missing value.
        /// </summary>
        public List<float?> MeanValueList;
        public List<float?> StdevValueList;
        public List<float?> MedianValueList;
        public List<float?> MinValueList;
        public List<float?> MaxValueList;
        public List<float?> CpValueList;
        public List<float?> CpkValueList;
        public List<int?> TotalCountList;
        public List<int?> FailCountList;
        public List<float?> YieldValueList;

        /// <summary>
        /// Gives every scalar 0, leaves limit lines hidden with YLimit true, clears all loaded
        /// flags and sets FractionNum to 2.
        /// </summary>
        public SpecLineAttributes()
        {
            this.lowLimit = 0f;
            this.highLimit = 0f;
            this.lowLimit2 = 0f;
            this.highLimit2 = 0f;
            this.meanValue = 0f;
            this.stDevValue = 0f;
            this.cpk = 0f;
            this.max = 0f;
            this.min = 0f;
            this.yLimit = true;
            this.show = false;
            this.lLoaded = false;
            this.hLoaded = false;
            this.mLoaded = false;
            this.sLoaded = false;
            this.cLoaded = false;
            this.mxLoaded = false;
            this.l2Loaded = false;
            this.h2Loaded = false;
            this.mnLoaded = false;
            this.FractionNum = 2;
            this.MeanValueList = new List<float?>();
            this.StdevValueList = new List<float?>();
            this.MedianValueList = new List<float?>();
            this.MinValueList = new List<float?>();
            this.MaxValueList = new List<float?>();
            this.CpValueList = new List<float?>();
            this.CpkValueList = new List<float?>();
            this.TotalCountList = new List<int?>();
            this.FailCountList = new List<int?>();
            this.YieldValueList = new List<float?>();
        }

        /// <summary>
        /// Resets the same defaults as the parameterless constructor, then sets the inherited
        /// drawing settings and the limits; because LowLimit is set before HighLimit, FractionNum
        /// ends up reflecting HighLimit, e.g. LowLimit 0.5 and HighLimit 10 give 0, not 1.
        /// </summary>
        public SpecLineAttributes(bool Show, float LowLimit, float HighLimit, int Width, Color Color, bool EnableTexture, HatchStyle TextureStype)
        {
            this.lowLimit = 0f;
            this.highLimit = 0f;
            this.lowLimit2 = 0f;
            this.highLimit2 = 0f;
            this.meanValue = 0f;
            this.stDevValue = 0f;
            this.cpk = 0f;
            this.max = 0f;
            this.min = 0f;
            this.yLimit = true;
            this.show = false;
            this.lLoaded = false;
            this.hLoaded = false;
            this.mLoaded = false;
            this.sLoaded = false;
            this.cLoaded = false;
            this.mxLoaded = false;
            this.l2Loaded = false;
            this.h2Loaded = false;
            this.mnLoaded = false;
            this.FractionNum = 2;
            this.MeanValueList = new List<float?>();
            this.StdevValueList = new List<float?>();
            this.MedianValueList = new List<float?>();
            this.MinValueList = new List<float?>();
            this.MaxValueList = new List<float?>();
            this.CpValueList = new List<float?>();
            this.CpkValueList = new List<float?>();
            this.TotalCountList = new List<int?>();
            this.FailCountList = new List<int?>();
            this.YieldValueList = new List<float?>();
            this.Color = Color;
            this.EnableTexture = EnableTexture;
            this.Width = Width;
            this.TextureStyle = TextureStype;
            this.Show = Show;
            this.LowLimit = LowLimit;
            this.HighLimit = HighLimit;
        }

        /// <summary>
        /// Same defaults, then Show, the two limits and the line direction; the limit setters run
        /// here too, so FractionNum is recomputed while the loaded flags stay false.
        /// </summary>
        public SpecLineAttributes(bool Show, float LowLimit, float HighLimit, bool YLimit)
        {
            this.lowLimit = 0f;
            this.highLimit = 0f;
            this.lowLimit2 = 0f;
            this.highLimit2 = 0f;
            this.meanValue = 0f;
            this.stDevValue = 0f;
            this.cpk = 0f;
            this.max = 0f;
            this.min = 0f;
            this.yLimit = true;
            this.show = false;
            this.lLoaded = false;
            this.hLoaded = false;
            this.mLoaded = false;
            this.sLoaded = false;
            this.cLoaded = false;
            this.mxLoaded = false;
            this.l2Loaded = false;
            this.h2Loaded = false;
            this.mnLoaded = false;
            this.FractionNum = 2;
            this.MeanValueList = new List<float?>();
            this.StdevValueList = new List<float?>();
            this.MedianValueList = new List<float?>();
            this.MinValueList = new List<float?>();
            this.MaxValueList = new List<float?>();
            this.CpValueList = new List<float?>();
            this.CpkValueList = new List<float?>();
            this.TotalCountList = new List<int?>();
            this.FailCountList = new List<int?>();
            this.YieldValueList = new List<float?>();
            this.Show = Show;
            this.LowLimit = LowLimit;
            this.HighLimit = HighLimit;
            this.YLimit = YLimit;
        }

        [Description("Spec line Low limit\nSpec线条的下限"), Category("Chartlet")]
        public float LowLimit
        {
            get
            {
                return this.lowLimit;
            }
            // Storing the limit also derives FractionNum from its text: 1.25 prints as "1.25",
            // splits on '.' into two parts and gives 2, while 3 prints as "3", stays one part and
            // gives 0.
            set
            {
                this.lowLimit = value;
                string[] strArray = value.ToString().Split(new char[] { '.' });
                if (strArray.Length > 1)
                {
                    this.FractionNum = strArray[1].Length;
                }
                else
                {
                    this.FractionNum = 0;
                }
            }
        }

        [Category("Chartlet"), Description("Spec line high limit\nSpec线条的上限")]
        public float HighLimit
        {
            get
            {
                return this.highLimit;
            }
            // Same derivation as LowLimit, and it overwrites the FractionNum that LowLimit
            // produced, so the two limits never combine: LowLimit 0.125 then HighLimit 2.5 leaves
            // FractionNum at 1.
            set
            {
                this.highLimit = value;
                string[] strArray = value.ToString().Split(new char[] { '.' });
                if (strArray.Length > 1)
                {
                    this.FractionNum = strArray[1].Length;
                }
                else
                {
                    this.FractionNum = 0;
                }
            }
        }

        [Category("Chartlet"), Description("Spec line Low limit2\nSpec线条的下限2")]
        public float LowLimit2
        {
            get
            {
                return this.lowLimit2;
            }
            // Unlike the first pair, the second limits store the value only and leave FractionNum
            // unchanged.
            set
            {
                this.lowLimit2 = value;
            }
        }

        [Category("Chartlet"), Description("Spec line high limit2\nSpec线条的上限2")]
        public float HighLimit2
        {
            get
            {
                return this.highLimit2;
            }
            set
            {
                this.highLimit2 = value;
            }
        }

        /// <summary>
        /// These statistics are stored exactly as given; nothing here computes them from the limits
        /// or from the per-series lists, and setting them does not set MLoaded, SLoaded or CLoaded.
        /// </summary>
        [Description("Mean Value\nSpec线条的均值"), Category("Chartlet")]
        public float MeanValue
        {
            get
            {
                return this.meanValue;
            }
            set
            {
                this.meanValue = value;
            }
        }

        [Description("StDev Value\nSpec方差"), Category("Chartlet")]
        public float StDevValue
        {
            get
            {
                return this.stDevValue;
            }
            set
            {
                this.stDevValue = value;
            }
        }

        [Category("Chartlet"), Description("CPK Value\nSpecCPK")]
        public float CPK
        {
            get
            {
                return this.cpk;
            }
            set
            {
                this.cpk = value;
            }
        }

        [Description("Whether show Spec limit lines\n是否显示Spec极限线条"), Category("Chartlet")]
        public bool Show
        {
            get
            {
                return this.show;
            }
            set
            {
                this.show = value;
            }
        }

        [Description("Horizental Limits or Vertical Limits.(YLimit=true means Horizental)\n水平线条还是垂直线条 (YLimit=true表示将绘制水平线条)"), Category("Chartlet")]
        public bool YLimit
        {
            get
            {
                return this.yLimit;
            }
            set
            {
                this.yLimit = value;
            }
        }

        [Category("Chartlet"), Description("Low limt value loaded\n下限已赋值")]
        public bool LLoaded
        {
            get
            {
                return this.lLoaded;
            }
            // Setting this flag does not touch LowLimit, so it can be true while the limit is
            // still the default 0.
            set
            {
                this.lLoaded = value;
            }
        }

        [Description("High limt value loaded\ns上限已赋值"), Category("Chartlet")]
        public bool HLoaded
        {
            get
            {
                return this.hLoaded;
            }
            set
            {
                this.hLoaded = value;
            }
        }

        [Description("Low limt2 value loaded\n下限2已赋值"), Category("Chartlet")]
        public bool L2Loaded
        {
            get
            {
                return this.l2Loaded;
            }
            set
            {
                this.l2Loaded = value;
            }
        }

        [Category("Chartlet"), Description("High limt2 value loaded\ns上限2已赋值")]
        public bool H2Loaded
        {
            get
            {
                return this.h2Loaded;
            }
            set
            {
                this.h2Loaded = value;
            }
        }

        [Category("Chartlet"), Description("Mean value loaded\ns均值已赋值")]
        public bool MLoaded
        {
            get
            {
                return this.mLoaded;
            }
            set
            {
                this.mLoaded = value;
            }
        }

        [Category("Chartlet"), Description("StDev value loaded\ns方差已赋值")]
        public bool SLoaded
        {
            get
            {
                return this.sLoaded;
            }
            set
            {
                this.sLoaded = value;
            }
        }

        [Description("CPK value loaded\nsCPK已赋值"), Category("Chartlet")]
        public bool CLoaded
        {
            get
            {
                return this.cLoaded;
            }
            set
            {
                this.cLoaded = value;
            }
        }

        /// <summary>
        /// MxLoaded and MnLoaded, like Max and Min below, carry no Category or Description
        /// attribute, so a property grid lists them outside the Chartlet group without help text.
        /// </summary>
        public bool MxLoaded
        {
            get
            {
                return this.mxLoaded;
            }
            set
            {
                this.mxLoaded = value;
            }
        }

        public bool MnLoaded
        {
            get
            {
                return this.mnLoaded;
            }
            set
            {
                this.mnLoaded = value;
            }
        }

        /// <summary>
        /// Max and Min are plain stored values; no check keeps Min at or below Max.
        /// </summary>
        public float Max
        {
            get
            {
                return this.max;
            }
            set
            {
                this.max = value;
            }
        }

        public float Min
        {
            get
            {
                return this.min;
            }
            set
            {
                this.min = value;
            }
        }
    }
}
