/*
 * Plain data holders for an inking rule set and the dies it is applied to, with no logic beyond
 * constructor defaults. InkRuleConfigs owns an outside and an inside InkRule, and each InkRule
 * pairs a string-keyed map of SearchCondition entries with one InkCondition. Die carries a wafer
 * coordinate with an optional bin and pass/fail character, and SearchedTypes records six yes/no
 * flags for inline directions and border or corner clusters. Every property is a plain get/set
 * over a private field, so callers can change or null any value at any time.
 */
using System.Collections.Generic;

namespace Dalderen
{
    /// <summary>
    /// One configurable search over adjacent dies; an InkRule holds one instance per string key in
    /// its SerachConfigs map.
    /// </summary>
    public class SearchCondition
    {
        // connection types of adjacent DUTs of ADUT
        public AdjacentTypes ConnectionType
        {
            get { return connectionType; }
            set { connectionType = value; }
        }

        // Min. count of same adjacent connection types
        public int MinCount
        {
            get { return minCount; }
            set { minCount = value; }
        }

        // Max. count of same connection types
        public int MaxCount
        {
            get { return maxCount; }
            set { maxCount = value; }
        }

        // flags indicate whether adjacent DUTs' coord are in same line/row
        public bool Inline
        {
            get { return inline; }
            set { inline = value; }
        }

        // flags indicate whether adjacent DUTs' coord is build rect.
        public bool IsRectangle
        {
            get { return isRectangle; }
            set { isRectangle = value; }
        }

        // flags indicate whether adjacent DUTs' coord is build square.
        public bool IsSquare
        {
            get { return isSquare; }
            set { isSquare = value; }
        }

        // flags indicate whether the count of adjacents including virtual/special dies
        public bool AcceptPassHole
        {
            get { return acceptPassHole; }
            set { acceptPassHole = value; }
        }

        // flags indicate whether rule is enabled
        public bool IsEnabled
        {
            get { return isEnabled; }
            set { isEnabled = value; }
        }

        /// <summary>
        /// Shares the pattern of the flags above; the only default given for it is false, set in
        /// the constructor below.
        /// </summary>
        public bool ExtendCorner
        {
            get { return extendCorner; }
            set { extendCorner = value; }
        }

        /// <summary>
        /// Defaults give a bordering, inline search that skips virtual dies, rectangles, squares
        /// and corners and is enabled. MinCount starts at 5 and MaxCount at 0, so code that reads
        /// both cannot assume MaxCount is at least MinCount.
        /// </summary>
        public SearchCondition()
        {
            // default type of adjacent connection is in border
            this.ConnectionType = AdjacentTypes.Border;

            // default setting is walk in inline
            this.Inline = true;

            // default setting is don't count virtual dies
            this.AcceptPassHole = false;

            // default setting is don't search rectangle
            this.IsRectangle = false;

            // default setting is don't search square
            this.IsSquare = false;

            // defaut searching rule is enabled
            this.IsEnabled = true;

            // default setting is don't search corner(virtual dies)
            this.ExtendCorner = false;

            this.MinCount = 5;
            this.MaxCount = 0;
        }

        #region fields

        private AdjacentTypes connectionType;

        private int minCount;

        private int maxCount;

        private bool inline;

        private bool isRectangle;

        private bool isSquare;

        private bool acceptPassHole;

        private bool isEnabled;

        private bool extendCorner;

        #endregion
    }

    /// <summary>
    /// Conditions for the ink step of a rule. The empty constructor leaves InkDir and
    /// ConnectionType at the zero value of their enums and both counts at 0.
    /// </summary>
    public class InkCondition
    {
        #region metods

        public InkCondition()
        {
        }

        #endregion

        #region fields

        private InkDirections inkDir;

        private AdjacentTypes connectionType;

        private int maxCount;

        private int minCount;

        #endregion

        #region getter

        public InkDirections InkDir { get { return inkDir; } set { inkDir = value; } }
        public AdjacentTypes ConnectionType { get { return connectionType; } set { connectionType = value; } }
        public int MaxCount { get { return maxCount; } set { maxCount = value; } }
        public int MinCount { get { return minCount; } set { minCount = value; } }

        #endregion
    }

    /// <summary>
    /// The constructor creates only the search map; RuleName and InkConfig stay null until a caller
    /// assigns them. A caller must therefore check or set InkConfig before reading its members.
    /// </summary>
    public class InkRule
    {
        #region metods

        public InkRule()
        {
            // create for searching directions config
            this.SerachConfigs = new Dictionary<string, SearchCondition>();
        }

        #endregion

        #region fields

        private string ruleName;
        /// <summary>
        /// Keys are ordinal, case-sensitive strings by default. Add with an existing key throws,
        /// while the indexer overwrites the earlier SearchCondition.
        /// </summary>
        private Dictionary<string, SearchCondition> serachConfigs;
        private InkCondition inkConfig;
        #endregion

        #region getter

        public string RuleName { get { return ruleName; } set { ruleName = value; } }
        /// <summary>
        /// The setter can swap in another dictionary or null, which drops the one built in the
        /// constructor.
        /// </summary>
        public Dictionary<string, SearchCondition> SerachConfigs { get { return serachConfigs; } set { serachConfigs = value; } }
        public InkCondition InkConfig { get { return inkConfig; } set { inkConfig = value; } }
        #endregion
    }

    /// <summary>
    /// Top-level container that holds one rule for outside dies and one for inside dies.
    /// </summary>
    public class InkRuleConfigs
    {
        #region metods

        public InkRuleConfigs()
        {
            // PureInline is the starting mode until a caller changes it.
            this.InlineMode = InlineTypes.PureInline;

            // Both rules start as separate instances, each with its own empty search map and a
            // null InkConfig, so changing one never affects the other.
            this.OutsideInkRule = new InkRule();
            this.InsideInkRule = new InkRule();
        }

        #endregion

        #region fields

        private InlineTypes inlineMode;

        private InkRule outsideInkRule;

        private InkRule insideInkRule;

        #endregion

        #region getter

        public InlineTypes InlineMode { get { return inlineMode; } set { inlineMode = value; } }
        public InkRule OutsideInkRule { get { return outsideInkRule; } set { outsideInkRule = value; } }
        public InkRule InsideInkRule { get { return insideInkRule; } set { insideInkRule = value; } }
        #endregion
    }

    /// <summary>
    /// There is no parameterless constructor, so every Die is created with a coordinate. X and Y
    /// are short, limited to -32768 through 32767.
    /// </summary>
    public class Die
    {
        #region metods

        public Die(short x, short y)
        {
            this.X = x;
            this.Y = y;
        }

        /// <summary>
        /// Without this overload's bin argument, Bin keeps its default of 0.
        /// </summary>
        public Die(short x, short y, ushort bin)
        {
            this.X = x;
            this.Y = y;
            this.Bin = bin;
        }

        /// <summary>
        /// Only this overload sets PF; the other two leave it at the null character '\0'.
        /// </summary>
        public Die(short x, short y, ushort bin, char pf)
        {
            this.X = x;
            this.Y = y;
            this.Bin = bin;
            this.PF = pf;
        }

        #endregion

        #region fields

        private short x;
        private short y;
        private ushort bin;
        private char pf;

        #endregion

        #region getter 

        public short X { get { return x; } set { x = value; } }
        public short Y { get { return y; } set { y = value; } }
        public ushort Bin { get { return bin; } set { bin = value; } }
        public char PF { get { return pf; } set { pf = value; } }

        #endregion
    }

    /// <summary>
    /// Flags for which search kinds have been recorded: four inline directions and two cluster
    /// kinds.
    /// </summary>
    public class SearchedTypes
    {
        #region metods

        /// <summary>
        /// Each assignment repeats the bool default of false, so a new instance reports no kind as
        /// searched.
        /// </summary>
        public SearchedTypes()
        {
            this.Inline_TopDown = false;
            this.Inline_LeftRight = false;
            this.Inline_LeftTop_RightBottom = false;
            this.Inline_RightTop_LeftBottom = false;
            this.Cluster_Border = false;
            this.Cluster_Corner = false;
        }

        #endregion

        #region fields

        private bool inlineTopDown;
        private bool inlineLeftRight;
        private bool inlineLeftTopRightBottom;
        private bool inlineRightTopLeftBottom;
        private bool clusterBorder;
        private bool clusterCorner;

        #endregion

        #region getter

        public bool Inline_TopDown { get { return inlineTopDown; } set { inlineTopDown = value; } }
        public bool Inline_LeftRight { get { return inlineLeftRight; } set { inlineLeftRight = value; } }
        public bool Inline_LeftTop_RightBottom { get { return inlineLeftTopRightBottom; } set { inlineLeftTopRightBottom = value; } }
        public bool Inline_RightTop_LeftBottom { get { return inlineRightTopLeftBottom; } set { inlineRightTopLeftBottom = value; } }
        public bool Cluster_Border { get { return clusterBorder; } set { clusterBorder = value; } }
        public bool Cluster_Corner { get { return clusterCorner; } set { clusterCorner = value; } }

        #endregion
    }
}
