/*
 * Provides small helpers for the Datalet control. A byte splitter advances the control's
 * BytesConsumed counter on each call. Three filter classes expose public fields that must be set
 * before their test methods run. DelegateCache is serializable, and its single static Instance
 * offers selectors and predicates over DataRow cells, WaferDie coordinates and plain values. Each
 * DataRow helper names its column through StringTable.StringTable.Lookup with a fixed index, so
 * helpers sharing an index read the same column. The static delegate fields in DelegateCache have
 * signatures matching those instance methods.
 */
namespace Ixranix
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.IO;
	using System.Linq;
	using System.Windows.Forms;

	public partial class Datalet : System.Windows.Forms.Control
	{
		/// <summary>
		/// Splits one byte into a two-element array by masking, without shifting. Element 0 keeps
		/// the low nibble and element 1 keeps the high nibble in place. For 0xA7 the result is {
		/// 0x07, 0xA0 }. An index outside data throws before the counter moves, so BytesConsumed
		/// counts only bytes actually read.
		/// </summary>
		private byte[] GetMn(byte[] data, int index)
		{
			byte[] hnum = new byte[2];
			// Both elements start as the same source byte, so each mask below works on a full
			// copy.
			hnum[0] = hnum[1] = data[index];
			hnum[0] &= 0x0f;
			hnum[1] &= 0xf0;
			// Each call consumes exactly one byte, so the counter goes up by one per call.
			this.BytesConsumed++;
			return hnum;
		}

		/// <summary>
		/// Mean must be assigned before SquaredDeviation is called. An unset Mean is 0, so the
		/// result is f squared.
		/// </summary>
		private sealed class DeviationFilter
		{
			public float Mean;

			/// <summary>
			/// With Mean 2 and f 5, this returns (5 - 2) * (5 - 2) = 9. The result is never
			/// negative, except that NaN input gives NaN.
			/// </summary>
			internal float SquaredDeviation(float f)
			{
				return (f - Mean) * (f - Mean);
			}
		}

		private sealed class CodeFilter
		{
			public List<char> AllowedCodes;

			/// <summary>
			/// Field&lt;char&gt; throws InvalidCastException when the cell is DBNull. AllowedCodes
			/// must be non-null, and Contains scans the list linearly.
			/// </summary>
			internal bool IsAllowedCode(DataRow dr)
			{
				return AllowedCodes.Contains(dr.Field<char>(StringTable.StringTable.Lookup(546)));
			}
		}

		/// <summary>
		/// Each test below compares against nullable bounds. Under lifted comparison rules, any
		/// test whose bound is null returns false, whatever d is.
		/// </summary>
		private sealed class LimitRow
		{
			public string ColumnName;
			public float? MinValue;
			public float? MaxValue;
			public float? Threshold;
			public float? ThresholdHigh;

			/// <summary>
			/// The DBNull check comes first, so Field&lt;float&gt; is never asked to unbox a null
			/// cell. Values with magnitude 3.4E+32 or more fail, and NaN fails both comparisons, so
			/// it counts as invalid too.
			/// </summary>
			internal bool HasValidValue(DataRow r)
			{
				return r[ColumnName] != DBNull.Value
					&& r.Field<float>(ColumnName) > -3.4E+32
					&& r.Field<float>(ColumnName) < 3.4E+32;
			}

			/// <summary>
			/// No DBNull guard here, so callers should pass only rows that HasValidValue accepted.
			/// </summary>
			internal float GetValue(DataRow r)
			{
				return r.Field<float>(ColumnName);
			}

			/// <summary>
			/// Both ends are inclusive. With MinValue 1 and MaxValue 5, both 1 and 5 pass. If
			/// either bound is null, the result is false.
			/// </summary>
			internal bool IsInRange(float d)
			{
				return d >= MinValue && d <= MaxValue;
			}

			internal bool IsAboveThreshold(float d)
			{
				return d > Threshold;
			}

			internal bool IsAtOrBelowThreshold(float d)
			{
				return d <= Threshold;
			}

			internal bool IsBelowHighThreshold(float d)
			{
				return d < ThresholdHigh;
			}

			internal bool IsAtOrAboveHighThreshold(float d)
			{
				return d >= ThresholdHigh;
			}

			/// <summary>
			/// ThresholdHigh acts as the lower edge and Threshold as the upper edge. With
			/// ThresholdHigh 1 and Threshold 5, d = 0 or d = 6 returns true and d = 3 returns
			/// false.
			/// </summary>
			internal bool IsOutsideBand(float d)
			{
				return d < ThresholdHigh || d > Threshold;
			}

			/// <summary>
			/// Inclusive on both edges and the complement of IsOutsideBand when both bounds are
			/// set. With ThresholdHigh 1 and Threshold 5, d = 1, 3 and 5 return true.
			/// </summary>
			internal bool IsInBand(float d)
			{
				return d >= ThresholdHigh && d <= Threshold;
			}
		}

		[Serializable]
		private sealed partial class DelegateCache
		{
			/// <summary>
			/// A single shared instance whose methods can back the static delegate fields below. It
			/// holds no per-call state.
			/// </summary>
			public static readonly DelegateCache Instance = new DelegateCache();

			/// <summary>
			/// Each static delegate field has the parameter and return types of one of the instance
			/// methods that follow.
			/// </summary>
			public static Func<float, float> FloatIdentitySelector;
			public static Func<DataRow, bool> RowHasValue;
			public static Func<DataRow, string> RowText;
			public static Func<DataRow, bool> RowHasText;
			public static Func<DataRow, string> RowLabel;
			public static Func<DataRow, ushort> RowSlot;
			public static Func<DataRow, string> RowSuffix;
			public static Func<DataRow, long> RowLongValue;
			public static Func<DataRow, bool> RowHasCount;
			public static Func<DataRow, uint> RowUIntA;
			public static Func<DataRow, uint> RowUIntB;
			public static Func<uint, long> UIntToLong;
			public static Func<DataRow, string> RowKeyText;
			public static Comparison<FileInfo> FileCreationComparer;
			public static Func<DataRow, KeyValuePair<uint, string>> RowUIntStringPair;
			public static Func<DataRow, bool> RowIsValid;
			public static Func<DataRow, bool> RowIsActive;
			public static Func<DataRow, bool> RowIsEnabled;
			public static Func<DataRow, int> RowIntA;
			public static Func<DataRow, int> RowIntB;
			public static Func<DataRow, KeyValuePair<ushort, string>> RowShortStringPair;
			public static Func<DataRow, ushort> RowShortCode;
			public static Func<DataRow, string> RowDescription;
			public static Func<DataRow, string> RowName;
			public static Func<DataRow, byte> RowByte;
			public static Func<WaferDie, short> DieX;
			public static Func<WaferDie, short> DieXKey;
			public static Func<WaferDie, short> DieY;
			public static Func<WaferDie, short> DieYKey;
			public static Func<DataRow, bool> RowHasLabel;
			public static Func<DataRow, string> RowTextValue;
			public static Func<DataRow, ushort> RowSlotCode;
			public static Func<DataRow, WaferDie> RowToDie;
			public static Func<WaferDie, short> DieXOrder;
			public static Func<WaferDie, short> DieXSort;
			public static Func<WaferDie, short> DieYOrder;
			public static Func<WaferDie, short> DieYSort;
			public static Func<DataRow, bool> RowHasBin;
			public static Func<DataRow, string> RowWidthText;
			public static Func<DataRow, ushort> RowBinCode;
			public static Func<WaferDie, short> DieXGroupKey;
			public static Func<WaferDie, short> DieYGroupKey;
			public static Func<WaferDie, short> DieXMapKey;
			public static Func<WaferDie, short> DieYMapKey;
			public static Func<WaferDie, float?> DieParaResultA;
			public static Func<WaferDie, float?> DieParaResultB;
			public static Func<DataRow, int> RowIntC;
			public static Func<DataRow, string> RowSuffixA;
			public static Func<DataRow, string> RowSuffixB;
			public static Func<DataRow, ushort> RowSlotA;
			public static Func<DataRow, ushort> RowSlotB;
			public static Func<KeyValuePair<ushort, int>, int> PairValueSelectorA;
			public static Func<int, int> IntSelectorA;
			public static Func<KeyValuePair<ushort, int>, int> PairValueSelectorB;
			public static Func<int, int> IntSelectorB;
			public static Func<DataRow, string> RowTextKeyA;
			public static Func<DataRow, string> RowTextKeyB;
			public static Func<DataRow, int> RowIntD;
			public static Func<DataRow, ushort> RowShortA;
			public static Func<DataRow, ushort> RowShortB;
			public static Func<KeyValuePair<ushort, int>, int> PairValueSelectorC;
			public static Func<int, int> IntSelectorC;
			public static Func<KeyValuePair<ushort, int>, int> PairValueSelectorD;
			public static Func<int, int> IntSelectorD;
			public static Func<DataRow, string> RowSuffixC;
			public static Func<DataRow, string> RowSuffixD;
			public static Func<DataRow, int> RowIntE;
			public static Func<DataRow, ushort> RowSlotC;
			public static Func<DataRow, string> RowNameB;
			public static Func<DataRow, char> RowPartFlag;
			public static Func<DataRow, DataRow> RowPassThrough;
			public static Func<DataRow, ushort> RowSiteKeyA;
			public static Func<DataRow, ushort> RowSiteKeyB;
			public static Func<DataRow, DateTime> RowTimestampA;
			public static Func<DataRow, int> RowCountA;
			public static Func<DataRow, DateTime> RowTimestampB;
			public static Func<DataRow, int> RowCountB;
			public static Func<DataRow, int> RowCountC;
			public static Func<DataRow, int> RowCountD;
			public static Func<DataRow, int> RowCountE;
			public static Func<DataRow, Tuple<int, DateTime>> RowCountTime;
			public static Func<float, float> FloatSelectorA;
			public static Func<float, float> FloatSelectorB;
			public static Func<float, float> FloatSelectorC;
			public static Func<DataRow, int> RowCountF;
			public static Func<DataRow, bool> RowIsSiteMax;
			public static Func<DataRow, int> RowCountG;
			public static Func<DataRow, bool> RowIsSiteMaxAlt;
			public static Func<DataRow, int> RowCountH;
			public static Func<DataRow, bool> RowIsFlagged;
			public static Func<DataRow, int> RowCountI;
			public static Func<DataRow, bool> RowIsMarked;
			public static Func<DataRow, int> RowCountJ;
			public static Func<DataRow, bool> RowIsPresent;
			public static Func<DataRow, int> RowCountK;

			internal float Identity(float d)
			{
				return d;
			}

			internal bool HasNonNullValue(DataRow dr)
			{
				// Compares the indexer result against DBNull.Value, so a cell holding an empty
				// string still counts as present.
				return dr[StringTable.StringTable.Lookup(816)] != DBNull.Value;
			}

			internal string ReadString(DataRow dr)
			{
				// Field<string> returns null for a DBNull cell rather than throwing.
				return dr.Field<string>(StringTable.StringTable.Lookup(816));
			}

			internal bool IsNotNull(DataRow dr)
			{
				return dr[StringTable.StringTable.Lookup(816)] != DBNull.Value;
			}

			internal string ReadTextValue(DataRow dr)
			{
				return dr.Field<string>(StringTable.StringTable.Lookup(816));
			}

			internal ushort ReadUShortValue(DataRow dr)
			{
				// Field<ushort> throws on a DBNull cell, so this needs a populated column.
				return dr.Field<ushort>(StringTable.StringTable.Lookup(996));
			}

			internal string ReadDescription(DataRow row)
			{
				return row.Field<string>(StringTable.StringTable.Lookup(940));
			}

			/// <summary>
			/// The column is read as uint and widened implicitly, so the result lies between 0 and
			/// 4294967295 and is never negative.
			/// </summary>
			internal long ReadLongValue(DataRow x)
			{
				return x.Field<uint>(StringTable.StringTable.Lookup(1050));
			}

			internal bool IsNonZeroCount(DataRow dr)
			{
				// Zero is the only value rejected. A DBNull cell throws instead of returning
				// false.
				return dr.Field<uint>(StringTable.StringTable.Lookup(1050)) != 0u;
			}

			internal uint ReadUIntValue(DataRow dr)
			{
				return dr.Field<uint>(StringTable.StringTable.Lookup(1050));
			}

			internal uint ReadUIntCount(DataRow dr)
			{
				return dr.Field<uint>(StringTable.StringTable.Lookup(1050));
			}

			/// <summary>
			/// Implicit widening from uint to long cannot overflow, so uint.MaxValue comes back as
			/// 4294967295.
			/// </summary>
			internal long WidenToLong(uint c)
			{
				return c;
			}

			internal string ReadSourceName(DataRow dr)
			{
				return dr.Field<string>(StringTable.StringTable.Lookup(790));
			}

			/// <summary>
			/// Orders files by ascending creation time. Equal times compare as 0, and List.Sort
			/// does not keep their original order.
			/// </summary>
			internal int CompareByCreationTime(FileInfo x, FileInfo y)
			{
				return x.CreationTime.CompareTo(y.CreationTime);
			}

			internal KeyValuePair<uint, string> MakeUIntStringPair(DataRow tsrRow)
			{
				// The uint column becomes the key and the string column the value. A null string
				// is kept as a null value.
				return new KeyValuePair<uint, string>(
					tsrRow.Field<uint>(StringTable.StringTable.Lookup(506)),
					tsrRow.Field<string>(StringTable.StringTable.Lookup(526)));
			}

			internal bool IsBlankText(DataRow row)
			{
				// A DBNull cell reads as null and is treated as empty text, so it counts as
				// blank. IsNullOrEmpty only catches empty or whitespace-only text.
				return string.IsNullOrEmpty((row.Field<string>(StringTable.StringTable.Lookup(526)) ?? string.Empty).Trim());
			}

			internal bool IsNotBlankText(DataRow row)
			{
				// The exact negation of IsBlankText: "  " and DBNull give false, and " a " gives
				// true.
				return !string.IsNullOrEmpty((row.Field<string>(StringTable.StringTable.Lookup(526)) ?? string.Empty).Trim());
			}

			internal bool HasNonNullCell(DataRow dr)
			{
				// The indexer returns DBNull.Value rather than null for an empty cell, so this
				// test compares against DBNull.Value to detect missing data before ReadIntValue.
				return dr[StringTable.StringTable.Lookup(842)] != DBNull.Value;
			}

			internal int ReadIntValue(DataRow dr)
			{
				// Throws on a DBNull cell, which is why HasNonNullCell is meant to be checked
				// first.
				return dr.Field<int>(StringTable.StringTable.Lookup(842));
			}

			internal int ReadIntCount(DataRow dr)
			{
				return dr.Field<int>(StringTable.StringTable.Lookup(806));
			}

			internal KeyValuePair<ushort, string> MakeUShortStringPair(DataRow dr)
			{
				return new KeyValuePair<ushort, string>(
					dr.Field<ushort>(StringTable.StringTable.Lookup(996)),
					dr.Field<string>(StringTable.StringTable.Lookup(2954)));
			}

			internal ushort ReadUShortCode(DataRow dr)
			{
				return dr.Field<ushort>(StringTable.StringTable.Lookup(996));
			}

			internal string ConcatNames(DataRow dr)
			{
				// String concatenation treats null as empty. "A" plus a null cell gives "A", and
				// two nulls give an empty string.
				return dr.Field<string>(StringTable.StringTable.Lookup(2674)) + dr.Field<string>(StringTable.StringTable.Lookup(2694));
			}

			internal string ConcatLabels(DataRow dr)
			{
				// Same null handling as ConcatNames, applied to a different pair of columns.
				return dr.Field<string>(StringTable.StringTable.Lookup(2712)) + dr.Field<string>(StringTable.StringTable.Lookup(2732));
			}

			internal byte ReadByteValue(DataRow dr)
			{
				return dr.Field<byte>(StringTable.StringTable.Lookup(958));
			}

			internal short DieXSelector(WaferDie d)
			{
				// Returns the die's X coordinate unchanged. The other X selectors below return the
				// same value.
				return d.X_COORD;
			}

			internal short DieXKeySelector(WaferDie d)
			{
				return d.X_COORD;
			}

			internal short DieYSelector(WaferDie d)
			{
				return d.Y_COORD;
			}

			internal short DieYKeySelector(WaferDie d)
			{
				return d.Y_COORD;
			}

			internal bool HasTextValue(DataRow dr)
			{
				// Field<string> maps DBNull to null, so this agrees with the DBNull.Value tests
				// above for string columns.
				return dr.Field<string>(StringTable.StringTable.Lookup(816)) != null;
			}

			internal string ReadTextCell(DataRow dr)
			{
				return dr.Field<string>(StringTable.StringTable.Lookup(816));
			}

			internal ushort ReadUShortCell(DataRow dr)
			{
				return dr.Field<ushort>(StringTable.StringTable.Lookup(996));
			}

			internal WaferDie MakeWaferDie(DataRow dr)
			{
				// Builds a die from five columns in the order written. If any of those cells is
				// DBNull, its Field call throws and no die is returned.
				return new WaferDie
				{
					X_COORD = dr.Field<short>(StringTable.StringTable.Lookup(678)),
					Y_COORD = dr.Field<short>(StringTable.StringTable.Lookup(696)),
					PART_FLG = dr.Field<char>(StringTable.StringTable.Lookup(754)),
					SOFT_BIN = dr.Field<ushort>(StringTable.StringTable.Lookup(734)),
					SITE_NUM = dr.Field<byte>(StringTable.StringTable.Lookup(658))
				};
			}

			internal short DieXOrderKey(WaferDie d)
			{
				return d.X_COORD;
			}

			internal short DieXSortKey(WaferDie d)
			{
				return d.X_COORD;
			}

			internal short DieYOrderKey(WaferDie d)
			{
				return d.Y_COORD;
			}

			internal short DieYSortKey(WaferDie d)
			{
				return d.Y_COORD;
			}

			internal bool HasLabel(DataRow dr)
			{
				return dr.Field<string>(StringTable.StringTable.Lookup(816)) != null;
			}

			internal string ReadLabel(DataRow dr)
			{
				return dr.Field<string>(StringTable.StringTable.Lookup(816));
			}

			internal ushort ReadUShortBin(DataRow dr)
			{
				return dr.Field<ushort>(StringTable.StringTable.Lookup(996));
			}

			internal short DieXGroup(WaferDie d)
			{
				return d.X_COORD;
			}

			internal short DieXMap(WaferDie d)
			{
				return d.X_COORD;
			}

			internal short DieYGroup(WaferDie d)
			{
				return d.Y_COORD;
			}

			internal short DieYMap(WaferDie d)
			{
				return d.Y_COORD;
			}

			internal float? SelectParaResult(WaferDie d)
			{
				// A null ParaResult passes through unchanged, so callers must handle null.
				return d.ParaResult;
			}

			internal float? SelectParaResultCopy(WaferDie d)
			{
				return d.ParaResult;
			}

			internal int ReadIndexC(DataRow lidr)
			{
				return lidr.Field<int>(StringTable.StringTable.Lookup(806));
			}

			internal string ReadTextKey(DataRow widr)
			{
				return widr.Field<string>(StringTable.StringTable.Lookup(816));
			}

			internal string ReadDescKey(DataRow lidr)
			{
				return lidr.Field<string>(StringTable.StringTable.Lookup(940));
			}

			internal ushort ReadSoftBin(DataRow rddr)
			{
				// Reads the same column that MakeWaferDie uses for SOFT_BIN, so keys taken from
				// rows match keys taken from dies.
				return rddr.Field<ushort>(StringTable.StringTable.Lookup(734));
			}

			internal ushort ReadSoftBinAlt(DataRow rddr)
			{
				return rddr.Field<ushort>(StringTable.StringTable.Lookup(734));
			}

			internal int PairValue(KeyValuePair<ushort, int> pair)
			{
				// Selects the int part of a ushort-to-int pair and discards the key.
				return pair.Value;
			}

			internal int IntIdentity(int t)
			{
				return t;
			}

			internal int PairValueCopy(KeyValuePair<ushort, int> pair)
			{
				return pair.Value;
			}

			internal int IntIdentityCopy(int t)
			{
				return t;
			}

			internal string ReadSuffix(DataRow sidr)
			{
				return sidr.Field<string>(StringTable.StringTable.Lookup(2694));
			}

			internal string ReadSuffixAlt(DataRow sidr)
			{
				return sidr.Field<string>(StringTable.StringTable.Lookup(2694));
			}

			internal int ReadIndexA(DataRow lidr)
			{
				return lidr.Field<int>(StringTable.StringTable.Lookup(806));
			}

			internal ushort ReadSlotA(DataRow bnr)
			{
				return bnr.Field<ushort>(StringTable.StringTable.Lookup(996));
			}

			internal ushort ReadSlotB(DataRow bnr)
			{
				return bnr.Field<ushort>(StringTable.StringTable.Lookup(996));
			}

			internal int PairValueSecond(KeyValuePair<ushort, int> pair)
			{
				return pair.Value;
			}

			internal int IntIdentitySecond(int t)
			{
				return t;
			}

			internal int PairValueThird(KeyValuePair<ushort, int> pair)
			{
				return pair.Value;
			}

			internal int IntIdentityThird(int t)
			{
				return t;
			}

			internal string ReadSuffixB(DataRow sidr)
			{
				return sidr.Field<string>(StringTable.StringTable.Lookup(2694));
			}

			internal string ReadSuffixC(DataRow sidr)
			{
				return sidr.Field<string>(StringTable.StringTable.Lookup(2694));
			}

			internal int ReadIndexB(DataRow lidr)
			{
				return lidr.Field<int>(StringTable.StringTable.Lookup(806));
			}

			internal ushort ReadSlotC(DataRow bnr)
			{
				return bnr.Field<ushort>(StringTable.StringTable.Lookup(996));
			}

			internal string ReadSuffixD(DataRow sidr)
			{
				return sidr.Field<string>(StringTable.StringTable.Lookup(2694));
			}

			internal char ReadPartFlag(DataRow wcr)
			{
				// Throws on a DBNull cell. Field<char> needs the column's stored type to be char.
				return wcr.Field<char>(StringTable.StringTable.Lookup(978));
			}

			internal DataRow PassThroughRow(DataRow dr)
			{
				// Returns the same row reference, with no copy made.
				return dr;
			}

			internal ushort ReadSiteKeyA(DataRow dr)
			{
				return dr.Field<ushort>(StringTable.StringTable.Lookup(996));
			}

			internal ushort ReadSiteKeyB(DataRow dr)
			{
				return dr.Field<ushort>(StringTable.StringTable.Lookup(996));
			}

			internal DateTime ReadTimestampA(DataRow r)
			{
				// Field<DateTime> throws on DBNull. MakeCountTimePair below reads this same
				// column.
				return r.Field<DateTime>(StringTable.StringTable.Lookup(1290));
			}

			internal int ReadCountA(DataRow r)
			{
				return r.Field<int>(StringTable.StringTable.Lookup(806));
			}

			internal DateTime ReadTimestampB(DataRow r)
			{
				return r.Field<DateTime>(StringTable.StringTable.Lookup(1290));
			}

			internal int ReadCountB(DataRow r)
			{
				return r.Field<int>(StringTable.StringTable.Lookup(806));
			}

			internal int ReadCountC(DataRow r)
			{
				return r.Field<int>(StringTable.StringTable.Lookup(806));
			}

			internal int ReadUIntAsIntA(DataRow r)
			{
				// Narrows uint to int. In an unchecked context, a value above 2147483647 wraps to
				// a negative number, so 4294967295 becomes -1.
				return (int)r.Field<uint>(StringTable.StringTable.Lookup(1068));
			}

			internal int ReadUIntAsIntB(DataRow r)
			{
				return (int)r.Field<uint>(StringTable.StringTable.Lookup(1050));
			}

			internal Tuple<int, DateTime> MakeCountTimePair(DataRow r)
			{
				// Pairs the int column with the timestamp column. Tuple equality compares both
				// items by value.
				return new Tuple<int, DateTime>(
					r.Field<int>(StringTable.StringTable.Lookup(806)),
					r.Field<DateTime>(StringTable.StringTable.Lookup(1290)));
			}

			internal float FloatIdentityA(float f)
			{
				return f;
			}

			internal float FloatIdentityB(float f)
			{
				return f;
			}

			internal float FloatIdentityC(float f)
			{
				return f;
			}

			internal int ReadCodeAsIntA(DataRow dr)
			{
				return (int)dr.Field<uint>(StringTable.StringTable.Lookup(1068));
			}

			internal bool IsMaxSiteByteA(DataRow dr)
			{
				// 255 is byte.MaxValue, so this is true only when the cell holds the largest
				// possible byte. A DBNull cell throws.
				return dr.Field<byte>(StringTable.StringTable.Lookup(638)) == 255;
			}

			internal int ReadCodeAsIntB(DataRow dr)
			{
				return (int)dr.Field<uint>(StringTable.StringTable.Lookup(1068));
			}

			internal bool IsMaxSiteByteB(DataRow dr)
			{
				// Same test and same column as IsMaxSiteByteA, so the two always agree for a given
				// row.
				return dr.Field<byte>(StringTable.StringTable.Lookup(638)) == 255;
			}
		}
	}
}
