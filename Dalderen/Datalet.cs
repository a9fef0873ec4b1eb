/*
 * Defines a parser state object that exposes its results as public DataTable and DataSet members,
 * such as lot, bin, part, site, wafer and test data, and keeps a large set of private counters,
 * identifiers and lookup tables. Most public tables are paired with a private ready flag that a
 * builder sets once it has created that table's schema. The constructor resets the auxiliary-file
 * state, captures the working directory, and then calls a setup routine. CreateLotInfoTable builds
 * the column layout for lot information and returns the new table. It leaves storing that table to
 * the caller.
 */
#region Using directives

using System;
using System.Data;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using NPOI.XSSF.UserModel;

#endregion

namespace Dalderen
{
    public partial class Datalet
    {
		#region Fields

        /// <summary>
        /// Each public table or set below is followed by a private boolean that starts false. A
        /// builder such as CreateLotInfoTable flips it to true, so callers can tell whether a
        /// schema exists yet.
        /// </summary>
        public DataTable LotInfoTable;
        private bool lotInfoTableReady = false;
        public DataTable BinInfoTable;
        private bool binInfoTableReady = false;
        public DataTable PartInfoTable;
        private bool partInfoTableReady = false;
        public DataTable SiteInfoTable;
        private bool siteInfoTableReady = false;
        public DataTable WaferConfigTable;
        private bool waferConfigTableReady = false;
        /// <summary>
        /// Unlike the tables around it, this one has no ready flag declared next to it.
        /// </summary>
        public DataTable TestInfoTable;
        public DataTable PartCountTable;
        private bool partCountTableReady = false;
        public DataTable TestCountTable;
        private bool testCountTableReady = false;
        /// <summary>
        /// DataSet members group several related tables, whereas the DataTable members hold a
        /// single table each.
        /// </summary>
        public DataSet TestTables;
        private bool testTablesReady = false;
        public DataSet HistoTestsTables;
        private bool histoTestsTablesReady = false;
        public DataTable WaferInfoTable;
        private bool waferInfoTableReady = false;
        public DataSet ResultDataTables;
        private bool resultDataTablesReady = false;
        public DataSet TestInfoTables;
        private bool testInfoTablesReady = false;
        private int fieldWidth = 16;
        /// <summary>
        /// A ushort caps a single stored record length at 65535. The type and subtype beside it are
        /// single bytes, so each ranges from 0 to 255.
        /// </summary>
        private ushort recordLength;
        private byte recordType;
        private byte recordSubType;
        private bool readEnabled = true;
        /// <summary>
        /// These byte and position counters are longs, so file offsets and running totals beyond 2
        /// GB do not overflow.
        /// </summary>
        private int recordCount = 0;
        private long startPosition;
        private long endPosition;
        private long bytesRead = 0L;
        private long totalBytes = 0L;
        private long lastPosition = 0L;
        private string fileName = "";
        private string genericData = "";
        private DateTime startTime;
        /// <summary>
        /// Input and output streams, plus the writer over the output stream, are held as fields.
        /// They outlive any single method call and belong to this instance.
        /// </summary>
        private FileStream inputStream;
        private FileStream outputStream;
        private StreamWriter outputWriter;
        private int siteCount = 0;
        private string lotId = "";
        private bool isFirstPart = true;
        private string partType = "";
        private DateTime finishTime;
        private uint partCount = 0u;
        private List<string> messages = new List<string>();
        private int testsBegun = 0;
        private string waferId = "";
        private string testerName = "";
        private string testerType = "";
        private string programName = "";
        private bool hasWaferInfo = false;
        private bool hasWaferConfig = false;
        private int waferCount = 0;
        private byte headNumber = 0;
        private string sublotId = "";
        private DateTime setupTime;
        private long testTime = 0L;
        private long elapsedTicks = 0L;
        /// <summary>
        /// Fixed at eight slots, so any site index used with this array must be between 0 and 7.
        /// Index 8 or higher would throw an IndexOutOfRangeException.
        /// </summary>
        private DataRow[] siteRows = new DataRow[8];
        /// <summary>
        /// Keyed by a byte, so at most 256 distinct keys can exist. Each value is an untyped
        /// ArrayList whose items must be cast when read.
        /// </summary>
        private Dictionary<byte, ArrayList> siteParts = new Dictionary<byte, ArrayList>();
        private DataTable lotTable;
        private DataTable binTable;
        private Hashtable hardBins;
        private Hashtable softBins;
        private Hashtable hardBinNames;
        private Hashtable softBinNames;
        private Dictionary<string, uint> testNumbers = new Dictionary<string, uint>();
        /// <summary>
        /// Unlike testLimits, testUnits and testScales, this Hashtable is not created here and
        /// stays null until assigned.
        /// </summary>
        private Hashtable testNames;
        private Hashtable testLimits = new Hashtable();
        private Hashtable testUnits = new Hashtable();
        private Hashtable testScales = new Hashtable();
        private bool isTimingIgnored = false;
        private List<byte> pinIndexes = new List<byte>();
        /// <summary>
        /// Starts true, while its index starts at 0 and the three dictionaries beneath it start
        /// empty.
        /// </summary>
        private bool dmrCalSequenceCorrected = true;
        private int dmrCalIndex = 0;
        private Dictionary<string, List<ushort>> dmrCalSequences = new Dictionary<string, List<ushort>>();
        private Dictionary<string, List<ushort>> dmrCalReferenceSequences = new Dictionary<string, List<ushort>>();
        private Dictionary<string, HashSet<string>> dmrCalTestNames = new Dictionary<string, HashSet<string>>();
        /// <summary>
        /// Starts at -1, which is below any valid array index, so it cannot match a real site until
        /// one is recorded.
        /// </summary>
        private int lastSiteIndex = -1;
        private List<byte> sitesSeen = new List<byte>();
        /// <summary>
        /// Thirty-six characters in value order, so a digit value is its own index. For example, 0
        /// gives '0', 10 gives 'A' and 35 gives 'Z'. Any value outside 0 to 35 throws.
        /// </summary>
        private char[] base36Digits = new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H', 'I', 'J', 'K', 'L', 'M', 'N', 'O', 'P', 'Q', 'R', 'S', 'T', 'U', 'V', 'W', 'X', 'Y', 'Z' };
        private bool hasRetest = false;
        private string retestCode = "";
        /// <summary>
        /// Initialised with default of its type rather than with a constructor call.
        /// </summary>
        private SE5dgp4Tgpa97vAOsA parseState = default(SE5dgp4Tgpa97vAOsA);
        /// <summary>
        /// The string fields here are filled from a helper call that takes a number. Equal numbers
        /// yield equal starting strings.
        /// </summary>
        private string recodeCompleteVersion = EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2008);
        private string recodeMinVersion = EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2030);
        private string modeCode = "";
        private string loadBoardId = "";
        private string equipmentId = "";
        private string handlerProber = "";
        private string dibType = "";
        private string flowId = "";
        /// <summary>
        /// userId, operatorId and useridNormalization all pass the same number, so they start with
        /// the same value.
        /// </summary>
        private string userId = EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2042);
        private string operatorId = EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2042);
        private string useridNormalization = EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2042);
        /// <summary>
        /// facilityId and floorId share one argument and therefore start equal.
        /// </summary>
        private string facilityId = EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2048);
        private string floorId = EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2048);
        private string auxFileName = "";
        private bool hasAuxFile = false;
        private bool hasSummary = false;
        private uint summaryCount = 0u;
        private string specName = "";
        /// <summary>
        /// Defaults to wafer-level data. waferSize starts at 0 and waferUnits starts empty until
        /// set.
        /// </summary>
        private bool isWaferTest = true;
        private bool waferCentroidTop = false;
        private int waferSize = 0;
        private string waferUnits = "";
        private bool flipX = false;
        private bool flipY = false;
        private sbyte flatOrientation = 0;
        /// <summary>
        /// These start as DBNull.Value rather than null. DBNull.Value is what a DataRow cell holds
        /// for a missing value, so they can be written to a row unchanged.
        /// </summary>
        private object centerX = DBNull.Value;
        private object centerY = DBNull.Value;
        private object dieWidth = DBNull.Value;
        private object dieHeight = DBNull.Value;
        private string lastTestName = "";
        private Hashtable testFlags = new Hashtable();
        private Dictionary<string, List<ushort>> testSequences = new Dictionary<string, List<ushort>>();
        private Dictionary<string, List<string>> dmrCalResult = new Dictionary<string, List<string>>();
        private Hashtable multiResultTests = new Hashtable();
        private Hashtable functionalTests = new Hashtable();
        /// <summary>
        /// Created empty at construction with no columns, whereas most other public tables stay
        /// null until built.
        /// </summary>
        public DataTable TestCountTable_ForRepair = new DataTable();
        /// <summary>
        /// All three flags default to true.
        /// </summary>
        public bool Flag_PTR = true;//代表批次是否有PTR
        public bool Flag_MPR = true;//代表批次是否有MPR
        public bool Flag_FTR = true;//代表批次是否有FTR
		#endregion Fields 

		#region Constructors

        /// <summary>
        /// The constructor assigns fields in a set order and then hands off to a setup call that
        /// runs last.
        /// </summary>
        public Datalet()
        {
            auxFileName = "";
            hasAuxFile = false;
            // The directory is captured once at construction. A later change to
            // Environment.CurrentDirectory does not change the stored string.
            pG8JPJdOAM = Environment.CurrentDirectory;
            oT0weXvdrw();
        }
		#endregion Constructors

		#region Methods


		// Private Methods

        private DataTable CreateLotInfoTable()
        {
			// The new table is only returned, not assigned to LotInfoTable. The caller has to
			// store the result.
			DataTable table = new DataTable();
			// Every column name comes from the same numbered helper, so renaming a column means
			// changing its argument. The first column is boolean and later becomes the primary
			// key.
			table.Columns.Add(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2060), typeof(bool));
			table.Columns.Add(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2070), typeof(byte));
			table.Columns.Add(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2086), typeof(string));
			table.Columns.Add(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2104), typeof(string));
			// The integer columns mix uint and ulong widths, so values stored in them must fit
			// those types. A negative number, for example, is rejected on assignment.
			table.Columns.Add(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2122), typeof(uint));
			table.Columns.Add(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2142), typeof(ulong));
			table.Columns.Add(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2162), typeof(ulong));
			table.Columns.Add(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2182), typeof(ulong));
			table.Columns.Add(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2202), typeof(uint));
			table.Columns.Add(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2222), typeof(ulong));
			table.Columns.Add(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2242), typeof(byte));
			table.Columns.Add(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2262), typeof(byte));
			table.Columns.Add(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2282), typeof(byte));
			table.Columns.Add(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2302), typeof(byte));
			table.Columns.Add(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2320), typeof(byte));
			table.Columns.Add(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2338), typeof(byte));
			table.Columns.Add(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2358), typeof(byte));
			table.Columns.Add(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2378), typeof(byte));
			table.Columns.Add(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2398), typeof(byte));
			table.Columns.Add(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2418), typeof(byte));
			table.Columns.Add(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2438), typeof(byte));
			table.Columns.Add(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2458), typeof(byte));
			table.Columns.Add(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2478), typeof(byte));
			table.Columns.Add(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2498), typeof(byte));
			table.Columns.Add(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2516), typeof(byte));
			table.Columns.Add(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2536), typeof(byte));
			table.Columns.Add(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2556), typeof(byte));
			table.Columns.Add(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2576), typeof(byte));
			table.Columns.Add(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2596), typeof(byte));
			table.Columns.Add(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2614), typeof(byte));
			table.Columns.Add(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2634), typeof(byte));
			table.Columns.Add(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2654), typeof(byte));
			table.Columns.Add(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2674), typeof(byte));
			table.Columns.Add(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2692), typeof(byte));
			table.Columns.Add(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2712), typeof(byte));
			table.Columns.Add(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2732), typeof(byte));
			table.Columns.Add(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2748), typeof(byte));
			table.Columns.Add(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2766), typeof(byte));
			table.Columns.Add(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2786), typeof(byte));
			table.Columns.Add(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2806), typeof(string));
			table.Columns.Add(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2826), typeof(byte));
			table.Columns.Add(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2846), typeof(byte));
			table.Columns.Add(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2866), typeof(byte));
			table.Columns.Add(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2886), typeof(byte));
			table.Columns.Add(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2898), typeof(byte));
			table.Columns.Add(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2910), typeof(byte));
			// Two double columns are followed by a string column and two long columns.
			table.Columns.Add(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2930), typeof(double));
			table.Columns.Add(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2950), typeof(double));
			table.Columns.Add(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2974), typeof(string));
			table.Columns.Add(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(3000), typeof(long));
			table.Columns.Add(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(3034), typeof(long));

			// This byte column is given a default value below, so new rows that omit it get that
			// default.
			table.Columns.Add(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(3062), typeof(byte));
			// DataColumn converts a default value to the column's type when it is assigned. This
			// string must therefore parse as a byte from 0 to 255, or the assignment throws.
			table.Columns[EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(3062)].DefaultValue = EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(3084);
			table.Columns.Add(EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(3090), typeof(byte));
			// A boolean primary key must be unique and non-null, so the table can hold at most two
			// rows, one true and one false. Adding a second row with the same key throws a
			// ConstraintException.
			table.PrimaryKey = new DataColumn[] { table.Columns[EcgRVuwQUZGhGU1Q6h.K4B4nNNAVuEq61xYa5.TyPcZpUiug(2060)] };
			// The ready flag is set once the schema is complete, even though LotInfoTable itself
			// is not assigned here.
			lotInfoTableReady = true;
			return table;
        }
		#endregion Methods
    }
}
