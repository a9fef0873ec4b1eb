/*
 * Holds the small row tests and row readers that Datalet's queries run over System.Data rows, each
 * grouped in a nested class whose fields carry the values it compares against, such as a part id,
 * site number, name, bin list or histogram limits. Most column names come from
 * StringTable.StringTable.Lookup with numeric keys, and the same keys recur across classes. Some
 * classes carry their own ColumnName instead. The fields are read at call time, so they must be
 * set before any method runs. Every read goes through DataRowExtensions.Field<T>, which throws on
 * a DBNull cell for a non-nullable value type unless the method tests for DBNull first.
 */
using NDF;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;

namespace Ixranix
{
    public partial class Datalet : Control
    {
        private sealed partial class DelegateCache
        {
            /// <summary>
            /// Reads the cell as uint and casts it to int. In the default unchecked context a
            /// stored value above int.MaxValue wraps to a negative number, for example 4294967295
            /// becomes -1.
            /// </summary>
            internal int ReadDieIndex(System.Data.DataRow dr) => (int)System.Data.DataRowExtensions.Field<uint>(dr, StringTable.StringTable.Lookup(2288));

            /// <summary>
            /// True only when the byte cell under lookup key 638 equals 255 (byte.MaxValue). Any
            /// other value, including 0, gives false.
            /// </summary>
            internal bool IsPassFlagSet(System.Data.DataRow dr) => System.Data.DataRowExtensions.Field<byte>(dr, StringTable.StringTable.Lookup(638)) == 255;

            internal int ReadSequenceNumber(System.Data.DataRow dr) => (int)System.Data.DataRowExtensions.Field<uint>(dr, StringTable.StringTable.Lookup(2308));

            /// <summary>
            /// Reads the same column with the same test as IsPassFlagSet and IsEnabledFlagSet, so
            /// all three return the same answer for a given row.
            /// </summary>
            internal bool IsValidFlagSet(System.Data.DataRow dr) => System.Data.DataRowExtensions.Field<byte>(dr, StringTable.StringTable.Lookup(638)) == 255;

            /// <summary>
            /// Uses the same uint-to-int cast as ReadDieIndex, so it wraps in the same way above
            /// int.MaxValue.
            /// </summary>
            internal int ReadRetestIndex(System.Data.DataRow dr) => (int)System.Data.DataRowExtensions.Field<uint>(dr, StringTable.StringTable.Lookup(1088));

            internal bool IsEnabledFlagSet(System.Data.DataRow dr) => System.Data.DataRowExtensions.Field<byte>(dr, StringTable.StringTable.Lookup(638)) == 255;

            internal int ReadRecordNumber(System.Data.DataRow dr) => (int)System.Data.DataRowExtensions.Field<uint>(dr, StringTable.StringTable.Lookup(2328));
        }

        /// <summary>
        /// Pairs a column name with a float reader. ReadColumnValue looks the column up by
        /// ColumnName on each call, so changing the field changes which column later calls read.
        /// </summary>
        private sealed class TestKeyHolder
        {
            public string ColumnName;

            public System.Func<System.Data.DataRow, float> ValueSelector;

            /// <summary>
            /// Field&lt;float&gt; unboxes the cell, so the column must hold float values. A DBNull
            /// cell throws InvalidCastException here, because no null check comes first.
            /// </summary>
            internal float ReadColumnValue(System.Data.DataRow dr) => System.Data.DataRowExtensions.Field<float>(dr, ColumnName);
        }

        private sealed class HistogramHolder
        {
            /// <summary>
            /// Shared array that RangeFilter reaches through HistogramSet. Its entries are looked
            /// up by index on every comparison, so replacing an entry changes the limits later
            /// calls see.
            /// </summary>
            public Histo[] Histograms;
        }

        private sealed class RangeFilter
        {
            public string ColumnName;

            public int HistogramIndex;

            /// <summary>
            /// Read on each limit test together with HistogramIndex. Both must be set, and the
            /// index must be within Histograms, before any limit method is called.
            /// </summary>
            public Datalet.HistogramHolder HistogramSet;

            public System.Func<System.Data.DataRow, bool> HasValuePredicate;

            public System.Func<System.Data.DataRow, float> ValueSelector;

            public System.Func<float, bool> IsBelowLowLimit;

            public System.Func<float, bool> IsAboveHighLimit;

            public System.Func<float, bool> IsOutOfRange;

            /// <summary>
            /// The DBNull test runs first and &amp;&amp; short-circuits, so Field&lt;float&gt; is
            /// never reached for an empty cell. A cell holding NaN also counts as having no value.
            /// </summary>
            internal bool HasNumericValue(System.Data.DataRow dr) => dr[ColumnName] != DBNull.Value && !float.IsNaN(System.Data.DataRowExtensions.Field<float>(dr, ColumnName));

            internal float ReadValue(System.Data.DataRow dr) => System.Data.DataRowExtensions.Field<float>(dr, ColumnName);

            /// <summary>
            /// LLM is cast to float so the comparison runs in float. Because every comparison with
            /// NaN is false, a NaN input is never reported as below the limit.
            /// </summary>
            internal bool IsBelowLow(float d) => d < (float)HistogramSet.Histograms[HistogramIndex].LLM;

            internal bool IsAboveHigh(float d) => d > (float)HistogramSet.Histograms[HistogramIndex].HLM;

            /// <summary>
            /// Equivalent to IsBelowLow or IsAboveHigh. For example, with LLM 1.0 and HLM 2.0, an
            /// input of 2.5 fails the low test and passes the high test, so the result is true. An
            /// input of exactly 2.0 gives false, since both bounds are inclusive.
            /// </summary>
            internal bool IsOutsideLimits(float d) => d < (float)HistogramSet.Histograms[HistogramIndex].LLM || d > (float)HistogramSet.Histograms[HistogramIndex].HLM;
        }

        private sealed class ColumnSelector
        {
            public string ColumnName;

            internal float ReadValue(System.Data.DataRow dr) => System.Data.DataRowExtensions.Field<float>(dr, ColumnName);
        }

        private sealed class HistogramContext
        {
            /// <summary>
            /// The same limit tests as RangeFilter, but they read one Histo held directly rather
            /// than indexing into a shared array.
            /// </summary>
            public Histo Histogram;

            internal bool IsBelowLow(float d) => d < (float)Histogram.LLM;

            internal bool IsAboveHigh(float d) => d > (float)Histogram.HLM;

            internal bool IsOutsideLimits(float d) => d < (float)Histogram.LLM || d > (float)Histogram.HLM;
        }

        /// <summary>
        /// Combines ColumnName, for the null-and-NaN check and the float read, with the limits of
        /// one Histo. Both fields must be set before use.
        /// </summary>
        private sealed class ChartContext
        {
            public string ColumnName;

            public Histo Histogram;

            /// <summary>
            /// Short-circuits on DBNull before the float read, so an empty cell yields false
            /// instead of throwing.
            /// </summary>
            internal bool HasNumericValue(System.Data.DataRow dr) => dr[ColumnName] != DBNull.Value && !float.IsNaN(System.Data.DataRowExtensions.Field<float>(dr, ColumnName));

            internal float ReadNumber(System.Data.DataRow dr) => System.Data.DataRowExtensions.Field<float>(dr, ColumnName);

            internal bool IsBelowLowerLimit(float d) => d < (float)Histogram.LLM;

            internal bool IsAboveUpperLimit(float d) => d > (float)Histogram.HLM;

            internal bool IsOutsideLimits(float d) => d < (float)Histogram.LLM || d > (float)Histogram.HLM;
        }

        /// <summary>
        /// Every check and read method here uses the one ColumnName field. The value, output and
        /// input variants therefore all see the same cell unless ColumnName changes between calls.
        /// </summary>
        private sealed class ParametricFilter
        {
            public string ColumnName;

            public System.Func<System.Data.DataRow, bool> HasValuePredicate;

            public System.Func<System.Data.DataRow, float> ValueSelector;

            public System.Func<System.Data.DataRow, bool> IsValidPredicate;

            public System.Func<System.Data.DataRow, float> SecondValueSelector;

            /// <summary>
            /// The DBNull test comes first so that Field&lt;float&gt; is reached only for non-empty
            /// cells. NaN is treated the same as empty.
            /// </summary>
            internal bool HasNumericValue(System.Data.DataRow dr) => dr[ColumnName] != DBNull.Value && !float.IsNaN(System.Data.DataRowExtensions.Field<float>(dr, ColumnName));

            internal float ReadValue(System.Data.DataRow dr) => System.Data.DataRowExtensions.Field<float>(dr, ColumnName);

            internal bool HasNumericOutput(System.Data.DataRow dr) => dr[ColumnName] != DBNull.Value && !float.IsNaN(System.Data.DataRowExtensions.Field<float>(dr, ColumnName));

            internal float ReadOutputValue(System.Data.DataRow dr) => System.Data.DataRowExtensions.Field<float>(dr, ColumnName);

            internal bool HasNumericInput(System.Data.DataRow dr) => dr[ColumnName] != DBNull.Value && !float.IsNaN(System.Data.DataRowExtensions.Field<float>(dr, ColumnName));

            internal float ReadInputValue(System.Data.DataRow dr) => System.Data.DataRowExtensions.Field<float>(dr, ColumnName);
        }

        private sealed class BinQueryContext
        {
            public string TargetCharacter;

            public System.Func<System.Data.DataRow, bool> IsMatchPredicate;

            /// <summary>
            /// Compares the char cell with the first character of TargetCharacter. An empty string
            /// throws IndexOutOfRangeException and a null string throws NullReferenceException.
            /// </summary>
            internal bool MatchesFirstChar(System.Data.DataRow dr) => System.Data.DataRowExtensions.Field<char>(dr, StringTable.StringTable.Lookup(1014)) == TargetCharacter[0];
        }

        private sealed class LotContext
        {
            public string[] Names;
        }

        private sealed class LotLoopState
        {
            public int Index;

            public Datalet.LotContext NameList;

            /// <summary>
            /// A row matches when its name cell under key 790 equals Names[Index], or when that
            /// entry is null or empty, which makes an empty entry match every row. For example,
            /// with Names {"A", ""}, Index 1 accepts all rows. An Index outside the array throws.
            /// </summary>
            internal bool MatchesNameAtIndex(System.Data.DataRow row) => System.Data.DataRowExtensions.Field<string>(row, StringTable.StringTable.Lookup(790)) == NameList.Names[Index] || string.IsNullOrEmpty(NameList.Names[Index]);
        }

        private sealed class BinLoopState
        {
            public int HardBin;

            /// <summary>
            /// All four conditions must hold: the byte under key 638 is 255, the char under key
            /// 1014 is 'H', the char under key 1034 is 'P', and the int under key 806 equals
            /// HardBin. The conditions short-circuit in that order, so later cells are not read
            /// once one fails.
            /// </summary>
            internal bool IsHardBinFlagged(System.Data.DataRow x) => System.Data.DataRowExtensions.Field<byte>(x, StringTable.StringTable.Lookup(638)) == 255 && System.Data.DataRowExtensions.Field<char>(x, StringTable.StringTable.Lookup(1014)) == 'H' && System.Data.DataRowExtensions.Field<char>(x, StringTable.StringTable.Lookup(1034)) == 'P' && System.Data.DataRowExtensions.Field<int>(x, StringTable.StringTable.Lookup(806)) == HardBin;
        }

        private sealed class CharValueFilter
        {
            public string TargetChar;

            /// <summary>
            /// As in BinQueryContext, only TargetChar[0] is used, so the string must be non-null
            /// and non-empty.
            /// </summary>
            internal bool MatchesChar(System.Data.DataRow dr) => System.Data.DataRowExtensions.Field<char>(dr, StringTable.StringTable.Lookup(1014)) == TargetChar[0];
        }

        private sealed class NullableRangeFilter
        {
            public string ColumnName;

            public System.Nullable<float> UpperLimit;

            public System.Nullable<float> LowerLimit;

            /// <summary>
            /// Reads UpperLimit.Value only when the cell is not DBNull. A null UpperLimit throws
            /// InvalidOperationException only for rows that hold a value. NaN cells compare false.
            /// </summary>
            internal bool IsAboveUpper(System.Data.DataRow dr) => dr[ColumnName] != DBNull.Value && System.Data.DataRowExtensions.Field<float>(dr, ColumnName) > UpperLimit.Value;

            internal float ReadValue(System.Data.DataRow dr) => System.Data.DataRowExtensions.Field<float>(dr, ColumnName);

            internal bool IsBelowLower(System.Data.DataRow dr) => dr[ColumnName] != DBNull.Value && System.Data.DataRowExtensions.Field<float>(dr, ColumnName) < LowerLimit.Value;

            internal float ReadRawValue(System.Data.DataRow dr) => System.Data.DataRowExtensions.Field<float>(dr, ColumnName);

            /// <summary>
            /// Tests the upper bound first. When the value is above it, the lower bound is not
            /// read. For example, with upper 5 and lower 1, a value of 0.5 fails the upper test,
            /// then passes the lower test, so the result is true.
            /// </summary>
            internal bool IsOutsideBounds(System.Data.DataRow dr) => dr[ColumnName] != DBNull.Value && (System.Data.DataRowExtensions.Field<float>(dr, ColumnName) > UpperLimit.Value || System.Data.DataRowExtensions.Field<float>(dr, ColumnName) < LowerLimit.Value);

            internal float ReadNumber(System.Data.DataRow dr) => System.Data.DataRowExtensions.Field<float>(dr, ColumnName);
        }

        /// <summary>
        /// Builds a WaferDie from one row. The soft-bin column name is supplied through
        /// SoftBinColumn, while the other columns come from fixed lookup keys.
        /// </summary>
        private sealed class BinTypeContext
        {
            public string SoftBinColumn;

            public System.Func<System.Data.DataRow, WaferDie> DieFactory;

            /// <summary>
            /// Each Field&lt;T&gt; unboxes, so every column must store exactly the given type:
            /// short, char, ushort or byte. A DBNull in any of these columns throws.
            /// </summary>
            internal WaferDie CreateDie(System.Data.DataRow dr) => new WaferDie()
            {
                X_COORD = System.Data.DataRowExtensions.Field<short>(dr, StringTable.StringTable.Lookup(678)),
                Y_COORD = System.Data.DataRowExtensions.Field<short>(dr, StringTable.StringTable.Lookup(696)),
                PART_FLG = System.Data.DataRowExtensions.Field<char>(dr, StringTable.StringTable.Lookup(754)),
                SOFT_BIN = System.Data.DataRowExtensions.Field<ushort>(dr, SoftBinColumn),
                SITE_NUM = System.Data.DataRowExtensions.Field<byte>(dr, StringTable.StringTable.Lookup(658))
            };
        }

        private sealed class PartIdListFilter
        {
            public System.Collections.Generic.List<int> PartIds;

            /// <summary>
            /// Requires the char under key 1014 to be 'S', the int under key 806 to be in PartIds,
            /// and either of the byte cells under keys 638 or 658 to be 255. Contains scans the
            /// list linearly, and a null PartIds throws once the first test passes.
            /// </summary>
            internal bool MatchesSelectedParts(System.Data.DataRow dr) => System.Data.DataRowExtensions.Field<char>(dr, StringTable.StringTable.Lookup(1014)) == 'S' && PartIds.Contains(System.Data.DataRowExtensions.Field<int>(dr, StringTable.StringTable.Lookup(806))) && (System.Data.DataRowExtensions.Field<byte>(dr, StringTable.StringTable.Lookup(638)) == 255 || System.Data.DataRowExtensions.Field<byte>(dr, StringTable.StringTable.Lookup(658)) == 255);
        }

        private sealed class SiteFilter
        {
            public int SiteNumber;

            public System.Func<System.Data.DataRow, bool> SiteMatchPredicate;

            public System.Func<System.Data.DataRow, bool> SiteAndPassPredicate;

            /// <summary>
            /// Reads its site column under key 498, while the other two methods read key 842, so
            /// for the same row the results can differ.
            /// </summary>
            internal bool MatchesSite(System.Data.DataRow dr) => System.Data.DataRowExtensions.Field<int>(dr, StringTable.StringTable.Lookup(498)) == SiteNumber;

            internal bool MatchesSiteColumn(System.Data.DataRow dr) => System.Data.DataRowExtensions.Field<int>(dr, StringTable.StringTable.Lookup(842)) == SiteNumber;

            /// <summary>
            /// Also rejects rows whose short under key 678, the column CreateDie stores as X_COORD,
            /// equals -32768 (short.MinValue).
            /// </summary>
            internal bool MatchesSiteAndNotSentinel(System.Data.DataRow dr) => System.Data.DataRowExtensions.Field<int>(dr, StringTable.StringTable.Lookup(842)) == SiteNumber && !(System.Data.DataRowExtensions.Field<short>(dr, StringTable.StringTable.Lookup(678)) == -32768);
        }

        private sealed class LotFilter
        {
            public int PartId;

            /// <summary>
            /// Like MatchesPart, but also requires the char under key 1034 to be 'P'.
            /// </summary>
            internal bool MatchesPartAndPFlag(System.Data.DataRow dr) => System.Data.DataRowExtensions.Field<int>(dr, StringTable.StringTable.Lookup(806)) == PartId && System.Data.DataRowExtensions.Field<char>(dr, StringTable.StringTable.Lookup(1034)) == 'P';

            /// <summary>
            /// This method and the three after it perform the same comparison on the int under key
            /// 806.
            /// </summary>
            internal bool MatchesPart(System.Data.DataRow dr) => System.Data.DataRowExtensions.Field<int>(dr, StringTable.StringTable.Lookup(806)) == PartId;

            internal bool MatchesPartRow(System.Data.DataRow dr) => System.Data.DataRowExtensions.Field<int>(dr, StringTable.StringTable.Lookup(806)) == PartId;

            internal bool MatchesPartKey(System.Data.DataRow dr) => System.Data.DataRowExtensions.Field<int>(dr, StringTable.StringTable.Lookup(806)) == PartId;

            internal bool MatchesPartId(System.Data.DataRow dr) => System.Data.DataRowExtensions.Field<int>(dr, StringTable.StringTable.Lookup(806)) == PartId;
        }

        private sealed class LotRow
        {
            public string ExpectedName;

            /// <summary>
            /// String == compares ordinally. Field&lt;string&gt; returns null for DBNull, so a null
            /// ExpectedName matches rows whose name cell is empty.
            /// </summary>
            internal bool MatchesName(System.Data.DataRow dr) => System.Data.DataRowExtensions.Field<string>(dr, StringTable.StringTable.Lookup(816)) == ExpectedName;

            /// <summary>
            /// Adds the same short.MinValue exclusion on key 678 that
            /// SiteFilter.MatchesSiteAndNotSentinel applies.
            /// </summary>
            internal bool MatchesNameNotSentinel(System.Data.DataRow dr) => System.Data.DataRowExtensions.Field<string>(dr, StringTable.StringTable.Lookup(816)) == ExpectedName && !(System.Data.DataRowExtensions.Field<short>(dr, StringTable.StringTable.Lookup(678)) == -32768);
        }

        /// <summary>
        /// Carries a part id and a site number for two independent tests, one keyed on part (with
        /// or without the 'P' char under key 1034) and one on the site column under key 842.
        /// </summary>
        private sealed class PartAndSiteFilter
        {
            public int PartId;

            public int SiteNumber;

            internal bool MatchesPartWithFlag(System.Data.DataRow dr) => System.Data.DataRowExtensions.Field<int>(dr, StringTable.StringTable.Lookup(806)) == PartId && System.Data.DataRowExtensions.Field<char>(dr, StringTable.StringTable.Lookup(1034)) == 'P';

            internal bool MatchesSite(System.Data.DataRow dr) => System.Data.DataRowExtensions.Field<int>(dr, StringTable.StringTable.Lookup(842)) == SiteNumber;

            internal bool MatchesPartOnly(System.Data.DataRow dr) => System.Data.DataRowExtensions.Field<int>(dr, StringTable.StringTable.Lookup(806)) == PartId;
        }

        private sealed class ParaResultMapper
        {
            public string ParaColumn;

            public System.Func<System.Data.DataRow, WaferDie> DieFactory;

            /// <summary>
            /// Differs from BinTypeContext.CreateDie in reading soft bin from the fixed key 734,
            /// omitting SITE_NUM, and filling ParaResult from ParaColumn as float?, so a DBNull
            /// parameter cell becomes null instead of throwing.
            /// </summary>
            internal WaferDie CreateDieWithPara(System.Data.DataRow dr) => new WaferDie()
            {
                X_COORD = System.Data.DataRowExtensions.Field<short>(dr, StringTable.StringTable.Lookup(678)),
                Y_COORD = System.Data.DataRowExtensions.Field<short>(dr, StringTable.StringTable.Lookup(696)),
                PART_FLG = System.Data.DataRowExtensions.Field<char>(dr, StringTable.StringTable.Lookup(754)),
                SOFT_BIN = System.Data.DataRowExtensions.Field<ushort>(dr, StringTable.StringTable.Lookup(734)),
                ParaResult = System.Data.DataRowExtensions.Field<System.Nullable<float>>(dr, ParaColumn)
            };
        }

        private sealed class StringValueFilter
        {
            public string ExpectedName;

            internal bool MatchesName(System.Data.DataRow dr) => System.Data.DataRowExtensions.Field<string>(dr, StringTable.StringTable.Lookup(816)) == ExpectedName;
        }

        private sealed class DieQuery
        {
            public int PartId;

            public int SiteNumber;

            public Datalet.StringValueFilter NameFilter;

            internal bool MatchesPartWithFlag(System.Data.DataRow dr) => System.Data.DataRowExtensions.Field<int>(dr, StringTable.StringTable.Lookup(806)) == PartId && System.Data.DataRowExtensions.Field<char>(dr, StringTable.StringTable.Lookup(1034)) == 'P';

            internal bool MatchesSite(System.Data.DataRow dr) => System.Data.DataRowExtensions.Field<int>(dr, StringTable.StringTable.Lookup(842)) == SiteNumber;

            internal bool MatchesPart(System.Data.DataRow dr) => System.Data.DataRowExtensions.Field<int>(dr, StringTable.StringTable.Lookup(806)) == PartId;

            /// <summary>
            /// Reads the expected name through NameFilter, so NameFilter must be set. Changing its
            /// ExpectedName changes the result without touching this object. Rows whose key 678
            /// cell equals short.MinValue are excluded.
            /// </summary>
            internal bool MatchesPartNameNotSentinel(System.Data.DataRow dr) => System.Data.DataRowExtensions.Field<int>(dr, StringTable.StringTable.Lookup(806)) == PartId && System.Data.DataRowExtensions.Field<string>(dr, StringTable.StringTable.Lookup(816)) == NameFilter.ExpectedName && !(System.Data.DataRowExtensions.Field<short>(dr, StringTable.StringTable.Lookup(678)) == -32768);
        }

        /// <summary>
        /// Its name tests read key 790, not key 816 as LotRow does, and its number tests compare
        /// the int under key 806 with TestNumber.
        /// </summary>
        private sealed class LotContext2
        {
            public string ExpectedName;

            public int TestNumber;

            public System.Func<System.Data.DataRow, bool> Predicate;

            internal bool MatchesName(System.Data.DataRow lidr) => System.Data.DataRowExtensions.Field<string>(lidr, StringTable.StringTable.Lookup(790)) == ExpectedName;

            internal bool MatchesNameAlt(System.Data.DataRow lidr) => System.Data.DataRowExtensions.Field<string>(lidr, StringTable.StringTable.Lookup(790)) == ExpectedName;

            internal bool MatchesNameRow(System.Data.DataRow rddr) => System.Data.DataRowExtensions.Field<string>(rddr, StringTable.StringTable.Lookup(790)) == ExpectedName;

            /// <summary>
            /// Also requires the char under key 754, the column CreateDie stores as PART_FLG, to be
            /// 'P'.
            /// </summary>
            internal bool MatchesNameAndPFlag(System.Data.DataRow rddr) => System.Data.DataRowExtensions.Field<string>(rddr, StringTable.StringTable.Lookup(790)) == ExpectedName && System.Data.DataRowExtensions.Field<char>(rddr, StringTable.StringTable.Lookup(754)) == 'P';

            internal bool MatchesTestNumber(System.Data.DataRow sidr) => System.Data.DataRowExtensions.Field<int>(sidr, StringTable.StringTable.Lookup(806)) == TestNumber;

            internal bool MatchesTestNumberAlt(System.Data.DataRow sidr) => System.Data.DataRowExtensions.Field<int>(sidr, StringTable.StringTable.Lookup(806)) == TestNumber;
        }

        private sealed class BinCountFilter
        {
            public System.Collections.Generic.List<ushort> BinNumbers;

            public System.Func<System.Collections.Generic.KeyValuePair<ushort, int>, bool> PairPredicate;

            /// <summary>
            /// Tests only the pair's key. The count value is ignored. For example, with BinNumbers
            /// {1, 5}, the pair (5, 120) gives true and (2, 120) gives false.
            /// </summary>
            internal bool ContainsBinKey(System.Collections.Generic.KeyValuePair<ushort, int> pair)
            {
                System.Collections.Generic.List<ushort> binNumbers = BinNumbers;
                System.Collections.Generic.KeyValuePair<ushort, int> entry = pair;
                return binNumbers.Contains(entry.Key);
            }
        }

        private sealed class SimpleStringFilter
        {
            public string ExpectedName;

            /// <summary>
            /// Same comparison as LotRow.MatchesName: an ordinal match on the string cell under key
            /// 816, where a DBNull cell reads as null.
            /// </summary>
            internal bool MatchesName(System.Data.DataRow rddr) => System.Data.DataRowExtensions.Field<string>(rddr, StringTable.StringTable.Lookup(816)) == ExpectedName;
        }

        private sealed partial class BinFilterContext
        {
            public System.Collections.Generic.List<int> AllowedIds;

            public System.Collections.Generic.List<ushort> AllowedKeys;

            public System.Func<System.Collections.Generic.KeyValuePair<ushort, int>, bool> PairPredicate;

            /// <summary>
            /// Same test as PartIdListFilter.MatchesSelectedParts except that only the byte under
            /// key 638 is accepted as 255. A row that reaches 255 only through key 658 is rejected.
            /// </summary>
            internal bool MatchesSoftBinPart(System.Data.DataRow bnr) => System.Data.DataRowExtensions.Field<char>(bnr, StringTable.StringTable.Lookup(1014)) == 'S' && AllowedIds.Contains(System.Data.DataRowExtensions.Field<int>(bnr, StringTable.StringTable.Lookup(806))) && System.Data.DataRowExtensions.Field<byte>(bnr, StringTable.StringTable.Lookup(638)) == 255;
        }
    }
}
