/*
 * Builds picture thumbnails for Form1's panels and filters DataRows, then reads machine
 * identifiers. Each nested class holds the values one callback needs (form, row, path, size, id
 * lists) and exposes a method that either adds a PictureBox or tests a row. Filter classes find
 * their column names through StringTable.Lookup and can reach another filter's lists through a
 * reference. SystemInfoCollector reads instance properties of management classes whose names are
 * decoded at run time by ShiftStringBack. Its getters return "unknow", or an empty string in one
 * case, when a lookup throws.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Management;
using System.Windows.Forms;


namespace Ixranix
{
    public partial class Form1 : Form
    {
        private sealed partial class ChartTestLabelContext
        {
            /// <summary>
            /// Assigned to PictureBox.ImageLocation, so the box loads the image from this path or
            /// URL itself when it is shown.
            /// </summary>
            public string ImageUrl;
            public ChartTestContext Context;

            /// <summary>
            /// Only forwards, so this and AddPictureThumbnailToLimitPanel put the same thumbnail in
            /// limitFlowPanel.
            /// </summary>
            internal void AddChartImage() => AddPictureThumbnailToLimitPanel();

            /// <summary>
            /// Builds one thumbnail sized by the owner's chartWidth and chartHeight. A click
            /// toggles its border through the owner's TogglePictureBorder, and it uses the owner's
            /// pictureMenu as its context menu. Context must be set before the call, or the first
            /// Owner access throws NullReferenceException.
            /// </summary>
            internal void AddPictureThumbnailToLimitPanel()
            {
                PictureBox picture = new PictureBox();
                picture.ImageLocation = ImageUrl;
                picture.Width = Context.Owner.chartWidth;
                picture.Height = Context.Owner.chartHeight;
                picture.Click += new EventHandler(Context.Owner.TogglePictureBorder);
                // Tag is a two-int array: the row's position in SelectedTestsForChart.Rows, which
                // is -1 if the row is not in that table, and ChartOffset. Both values are captured
                // now, so later row removal or reordering leaves the stored index stale.
                picture.Tag = new int[] { Form1.SelectedTestsForChart.Rows.IndexOf(Context.Row), Context.Owner.ChartOffset };
                picture.ContextMenuStrip = Context.Owner.pictureMenu;
                Context.Owner.limitFlowPanel.Controls.Add(picture);
            }
        }

        /// <summary>
        /// Owner form plus the row a thumbnail belongs to. One instance can be shared by several
        /// image contexts, so changing it affects all of them.
        /// </summary>
        private sealed class ChartTestContext
        {
            public Form1 Owner;
            public DataRow Row;
        }

        private sealed class ChartTestImageContext
        {
            public string ImagePath;
            public ChartTestContext Context;

            /// <summary>
            /// Copies ImagePath into a new ChartTestLabelContext that shares this Context. The
            /// result is the same thumbnail in limitFlowPanel.
            /// </summary>
            internal void AddChartImage() => new ChartTestLabelContext { ImageUrl = ImagePath, Context = Context }.AddChartImage();
        }

        private sealed class ChartRowContext
        {
            public Form1 Owner;
            public DataRow TestRow;
        }

        private sealed class ChartDispatch
        {
            public string ImagePath;
            public ChartRowContext Context;

            /// <summary>
            /// Same build steps as the limit-panel thumbnail, but the picture goes to
            /// chartFlowPanel and the second Tag value is ChartRangeMode.
            /// </summary>
            internal void AddChartImage()
            {
                PictureBox picture = new PictureBox();
                picture.ImageLocation = ImagePath;
                picture.Width = Context.Owner.chartWidth;
                picture.Height = Context.Owner.chartHeight;
                picture.Click += new EventHandler(Context.Owner.TogglePictureBorder);
                // ChartRangeMode is cast to int so it fits the int[] Tag, in the same slot the
                // other thumbnails use for their offset or scale value.
                picture.Tag = new int[] { Form1.SelectedTestsForChart.Rows.IndexOf(Context.TestRow), (int)Context.Owner.ChartRangeMode };
                picture.ContextMenuStrip = Context.Owner.pictureMenu;
                Context.Owner.chartFlowPanel.Controls.Add(picture);
            }
        }

        private sealed class RowChartState
        {
            public DataRow Row;
            public Form1 Form;
        }

        private sealed class ChartJob
        {
            public string ImageUrl;
            public RowChartState Context;

            /// <summary>
            /// Variant that puts the thumbnail in variabilityPanel with ChartOffset in the second
            /// Tag slot.
            /// </summary>
            internal void AddPictureThumbnailToPanel()
            {
                PictureBox picture = new PictureBox();
                picture.ImageLocation = ImageUrl;
                picture.Width = Context.Form.chartWidth;
                picture.Height = Context.Form.chartHeight;
                picture.Click += new EventHandler(Context.Form.TogglePictureBorder);
                picture.Tag = new int[] { Form1.SelectedTestsForChart.Rows.IndexOf(Context.Row), Context.Form.ChartOffset };
                picture.ContextMenuStrip = Context.Form.pictureMenu;
                Context.Form.variabilityPanel.Controls.Add(picture);
            }
        }

        /// <summary>
        /// Carries an explicit thumbnail size, so export thumbnails do not use the form's
        /// chartWidth and chartHeight.
        /// </summary>
        private sealed class ChartRequest2
        {
            public int ThumbnailWidth;
            public int ThumbnailHeight;
            public Form1 Owner;
        }

        private sealed class SizedRowContext
        {
            public DataRow Row;
            public ChartRequest2 SizeContext;
        }

        private sealed class ChartFileJob
        {
            public string ImageUrl;
            public SizedRowContext Context;

            /// <summary>
            /// Size comes from SizeContext, the picture goes to exportFlowPanel, and the Tag pairs
            /// the row index with ChartScaleIndex.
            /// </summary>
            internal void AddSizedPictureThumbnail()
            {
                PictureBox picture = new PictureBox();
                picture.ImageLocation = ImageUrl;
                picture.Width = Context.SizeContext.ThumbnailWidth;
                picture.Height = Context.SizeContext.ThumbnailHeight;
                picture.Click += new EventHandler(Context.SizeContext.Owner.TogglePictureBorder);
                picture.Tag = new int[] { Form1.SelectedTestsForChart.Rows.IndexOf(Context.Row), Context.SizeContext.Owner.ChartScaleIndex };
                picture.ContextMenuStrip = Context.SizeContext.Owner.pictureMenu;
                Context.SizeContext.Owner.exportFlowPanel.Controls.Add(picture);
            }
        }

        private sealed class FemaleIdFilter
        {
            public List<int> AllowedIds;

            /// <summary>
            /// Short-circuits, so a row whose code is 'M' fails without searching AllowedIds.
            /// Example: code 'F' and id 12 with AllowedIds [3, 12] passes. Field&lt;char&gt; and
            /// Field&lt;int&gt; throw if the cell is DBNull or of another type.
            /// </summary>
            internal bool MatchesFemaleAllowedRow(DataRow fr)
            {
                return fr.Field<char>(StringTable.StringTable.Lookup(754)) == 'F'
                    && AllowedIds.Contains(fr.Field<int>(StringTable.StringTable.Lookup(806)));
            }
        }

        private sealed class CharDigitFilter
        {
            public List<ushort> AllowedCodes;
            public FemaleIdFilter IdFilter;

            /// <summary>
            /// Checks ids against IdFilter.AllowedIds rather than its own list, so this filter and
            /// the female filter share one id list and editing it changes both.
            /// </summary>
            internal bool MatchesAllowedCodeAndId(DataRow fr)
            {
                return AllowedCodes.Contains(fr.Field<ushort>(StringTable.StringTable.Lookup(714)))
                    && IdFilter.AllowedIds.Contains(fr.Field<int>(StringTable.StringTable.Lookup(806)));
            }
        }

        private sealed class ExcludedIdList
        {
            public List<uint> ExcludedIds;
        }

        private sealed class GridSelectionFilter
        {
            public List<uint> IncludedIds;
            public ExcludedIdList ExclusionFilter;

            /// <summary>
            /// Exclusion wins over inclusion. Example: IncludedIds [1, 2, 3] with ExcludedIds [2]
            /// passes rows with id 1 or 3. Both checks read the same column.
            /// </summary>
            internal bool MatchesIncludedNotExcluded(DataRow dr)
            {
                return IncludedIds.Contains(dr.Field<uint>(StringTable.StringTable.Lookup(506)))
                    && !ExclusionFilter.ExcludedIds.Contains(dr.Field<uint>(StringTable.StringTable.Lookup(506)));
            }
        }

        private sealed class NameSelectionFilter
        {
            public Dictionary<string, uint> NamedIds;
            public ExcludedIdList ExclusionFilter;

            internal bool MatchesNamedAndNotExcluded(DataRow dr)
            {
                // The name must be a key and the id must be a value, but the two are checked
                // separately, so they need not come from the same dictionary entry. ContainsValue
                // scans every entry.
                return NamedIds.ContainsKey(dr.Field<string>(StringTable.StringTable.Lookup(526)))
                    && NamedIds.ContainsValue(dr.Field<uint>(StringTable.StringTable.Lookup(506)))
                    && !ExclusionFilter.ExcludedIds.Contains(dr.Field<uint>(StringTable.StringTable.Lookup(506)));
            }
        }

        private sealed class ColumnPair
        {
            public List<string> Names;
        }

        /// <summary>
        /// Holds a target id and a name list for two predicates that differ only in which name they
        /// compare. The Func fields are only stored here and are not used by this class's methods.
        /// </summary>
        private sealed class TwoNameRowFilter
        {
            public uint TargetId;
            public ColumnPair NameList;
            public Func<DataRow, bool> FirstNamePredicate;
            public Func<DataRow, bool> SecondNamePredicate;

            /// <summary>
            /// Reads Names[0], so NameList must contain at least one entry, or
            /// ArgumentOutOfRangeException is thrown on the first row whose id matches.
            /// </summary>
            internal bool MatchesFirstName(DataRow r)
            {
                return r.Field<uint>(StringTable.StringTable.Lookup(620)) == TargetId
                    && r.Field<string>(StringTable.StringTable.Lookup(790)) == NameList.Names[0];
            }

            /// <summary>
            /// Reads Names[1], so two entries are needed. The id test runs first, so rows with
            /// another id never touch the list.
            /// </summary>
            internal bool MatchesSecondName(DataRow r)
            {
                return r.Field<uint>(StringTable.StringTable.Lookup(620)) == TargetId
                    && r.Field<string>(StringTable.StringTable.Lookup(790)) == NameList.Names[1];
            }
        }

        private sealed class ColumnValueReader
        {
            public string ColumnName;

            internal object GetColumnValue(DataRow r)
            {
                // The untyped indexer returns DBNull.Value for empty cells instead of throwing,
                // and throws ArgumentException if ColumnName is not a column of the row's table.
                return r[ColumnName];
            }
        }

        private sealed class BinMatchFilter
        {
            public char ExpectedCode;
            public ushort ExpectedKey;

            /// <summary>
            /// A row must match both the char code and the ushort key. The key comparison is
            /// written with the expected value first, which gives the same result.
            /// </summary>
            internal bool MatchesCodeAndKey(DataRow dr)
            {
                return dr.Field<char>(StringTable.StringTable.Lookup(1014)) == ExpectedCode
                    && ExpectedKey == dr.Field<ushort>(StringTable.StringTable.Lookup(996));
            }
        }

        private sealed class CodeFlagRowFilter
        {
            public char ExpectedCode;
            public Func<DataRow, bool> NotFlaggedPredicate;
            public Func<DataRow, bool> FlaggedPredicate;

            /// <summary>
            /// This and MatchesCodeFlagged split the rows that have ExpectedCode by whether the
            /// byte column equals 255. Every such row with a non-null byte matches exactly one of
            /// the two.
            /// </summary>
            internal bool MatchesCodeNotFlagged(DataRow dr)
            {
                return dr.Field<char>(StringTable.StringTable.Lookup(1014)) == ExpectedCode
                    && dr.Field<byte>(StringTable.StringTable.Lookup(638)) != 255;
            }

            internal bool MatchesCodeFlagged(DataRow dr)
            {
                return dr.Field<char>(StringTable.StringTable.Lookup(1014)) == ExpectedCode
                    && dr.Field<byte>(StringTable.StringTable.Lookup(638)) == 255;
            }
        }

        private sealed class LotScope
        {
            public string ExpectedName;
            public CodeFlagRowFilter CodeFilter;

            /// <summary>
            /// Ordinal, case-sensitive comparison. A null ExpectedName matches only rows whose cell
            /// is null.
            /// </summary>
            internal bool MatchesName(DataRow dr)
            {
                return dr.Field<string>(StringTable.StringTable.Lookup(790)) == ExpectedName;
            }
        }

        private sealed class CodeIdRowFilter
        {
            public List<int> AllowedIds;
            public LotScope NameFilter;

            /// <summary>
            /// The expected code is read through NameFilter.CodeFilter, so both links must be set
            /// before filtering. Changing that filter's code changes this filter too.
            /// </summary>
            internal bool MatchesCodeAndAllowedId(DataRow dr)
            {
                return dr.Field<char>(StringTable.StringTable.Lookup(1014)) == NameFilter.CodeFilter.ExpectedCode
                    && AllowedIds.Contains(dr.Field<int>(StringTable.StringTable.Lookup(806)));
            }
        }
    }
    #region
    /// <summary>
    /// The constructor fills only HardwareSerial, MacAddress, DriveSerial and UserName.
    /// ProcessorId, BiosVersion, ModelName and ManufacturerName stay null because nothing here
    /// assigns them.
    /// </summary>
    public class SystemInfoCollector
    {
        public string HardwareSerial;
        public string MacAddress;
        public string DriveSerial;
        public string ProcessorId;
        public string UserName;
        public string BiosVersion;
        public string ModelName;
        public string ManufacturerName;

        public SystemInfoCollector()
        {
            HardwareSerial = this.GetHardwareSerial();
            MacAddress = GetMacAddress();
            DriveSerial = GetDriveSerial();
            UserName = GetUserName();
        }
        /// <summary>
        /// Converts each char to byte, dropping its high bits, then subtracts one. Example: 'b'
        /// (98) becomes 'a' (97). A char whose low byte is 0 wraps to U+FFFF.
        /// </summary>
        private string ShiftStringBack(string d)
        {
            char[] b = d.ToArray();
            for (int i = 0; i < b.Length; i++)
            {
                char c = b[i];
                b[i] = (char)((byte)c - 1);
            }       
            return new string(b);
        }
        private string GetHardwareSerial()
        {
            try
            {

                String HDDSerialNo = "";

                ManagementClass mangnmt = new ManagementClass(ShiftStringBack("Z}0u-WfomqEmfq~"));

                ManagementObjectCollection mcol = mangnmt.GetInstances();

                // Each instance overwrites the previous value, so the last instance's value wins.
                // With no instances the result is the empty string.
                foreach (ManagementObject strt in mcol)
                {
                    // A null property Value makes ToString throw. The catch turns that, and any
                    // failure to create or enumerate the class, into "unknow".
                    HDDSerialNo = strt.Properties[ShiftStringBack("qefuJWfo")].Value.ToString();
                }
                mcol = null;

                mangnmt = null;

                return HDDSerialNo;
            }
            catch
            {
                return "unknow";
            }
            finally
            { }
        }
        private string GetMacAddress()
        {
            try
            {

                String MACAddress = "";
                ManagementClass mc = new ManagementClass(ShiftStringBack("^{ge-8mdrepdgsh"));
                ManagementObjectCollection moc = mc.GetInstances();
                foreach (ManagementObject mo in moc)
                {
                    // Unboxing a null property to bool throws and ends in "unknow". Otherwise the
                    // first instance whose flag is true supplies the address and the loop stops.
                    if ((bool)mo[ShiftStringBack("8mdrepdgmh{0efso")] == true)
                    {
                        MACAddress = mo[ShiftStringBack("8mdrepd")].ToString();
                        break;
                    }

                }
                moc = null;
                mc = null;
                return MACAddress;
            }
            catch
            {
                return "unknow";
            }
            finally
            { }
        }

        private string GetDriveSerial()
        {
            try
            {
                string HD = "";
                ManagementClass mos = new ManagementClass(ShiftStringBack("[P:/4{dkueps"));

                ManagementObjectCollection moc = mos.GetInstances();

                foreach (ManagementObject mo in moc)
                {
                    // Takes the first instance whose decoded property text differs from the
                    // decoded comparison string. If none differs, the result is the empty string.
                    if (mo.Properties[ShiftStringBack("\\gwsptDfp{dlvp")].Value.ToString() != ShiftStringBack("\\WdngtfBhh~"))
                    {
                        // Uses a direct cast rather than ToString, so a null property gives a null
                        // result instead of throwing.
                        HD = (string)mo.Properties[ShiftStringBack("]t{fmkfs")].Value;
                        break;
                    }
                }
                moc = null;
                mos = null;

                return HD;
            }
            catch
            {
                return "unknow";
            }
            finally
            { }
        }

        /// <summary>
        /// Reads element 0 of an array-valued property from the first flagged instance. A null or
        /// empty array throws, and the catch turns that into "unknow".
        /// </summary>
        private string GetAdapterAddress()
        {
            try
            {
                String MCAddress = "";
                ManagementClass mc = new ManagementClass(ShiftStringBack("^{ge-8mdrepdgsh"));
                ManagementObjectCollection moc = mc.GetInstances();
                foreach (ManagementObject mo in moc)
                {
                    if ((bool)mo[ShiftStringBack("8mdrepdgmh{0efso")] == true)
                    {
                        System.Array ary = (System.Array)mo.Properties[ShiftStringBack("8mdrepdgmh{0efsouapvf")].Value;
                        MCAddress = ary.GetValue(0).ToString();
                        break;
                    }

                }
                moc = null;

                mc = null;
                return MCAddress;
            }
            catch
            {
                return "unknow";
            }
            finally
            { }
        }

        /// <summary>
        /// Returns the empty string as written, so the constructor leaves UserName empty.
        /// </summary>
        private string GetUserName()
        {
            try
            {
                string user = "";

                return user;
            }
            catch
            {
                return "unknow";
            }
            finally
            { }
        }

        /// <summary>
        /// Environment.MachineName gives the NetBIOS name of the local computer.
        /// </summary>
        private string GetMachineName()
        {
            try
            {
                return System.Environment.MachineName;
            }
            catch
            {
                return "unknow";
            }
            finally
            { }
        }

        /// <summary>
        /// Like the serial lookup, every instance overwrites the result, so the last one wins.
        /// </summary>
        private string GetProcessorId()
        {
            try
            {
                String PCProcessorID = "";
                ManagementClass mc = new ManagementClass(ShiftStringBack("Z}0u\"}hkeg)guN{ng"));
                ManagementObjectCollection moc = mc.GetInstances();

                foreach (ManagementObject mo in moc)
                {
                    PCProcessorID = mo[ShiftStringBack("mofusAeh")].ToString();
                }
                moc = null;
                mc = null;


                return PCProcessorID;
            }
            catch
            {
                return "unknow";
            }
            finally
            { }
        }
        /// <summary>
        /// Its failure value is the empty string rather than "unknow", so a caller cannot tell a
        /// failed lookup from an empty property.
        /// </summary>
        private string GetProcessorInfo()
        {
            try
            {
                String PCProcessorID = "";

                ManagementClass mc = new ManagementClass(ShiftStringBack("Z}0u\"}hkeg)guN{ng"));
                ManagementObjectCollection moc = mc.GetInstances();

                foreach (ManagementObject mo in moc)
                {
                    PCProcessorID = mo[ShiftStringBack("nhkeg)guNxfkF{N{ng")].ToString();
                }
                moc = null;
                mc = null;

                return PCProcessorID;
            }
            catch (Exception)
            {
                return "";
            }
        }
    }
    #endregion

}
