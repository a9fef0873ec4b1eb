/*
 * Counts, for each test, how many result rows fall outside that test's limits, and builds three
 * empty DataTable schemas for the control. Column names come from StringTable.StringTable.Lookup,
 * and column types come from numeric metadata tokens resolved through
 * RuntimeHandles.MetadataResolver. UpdateTestFailCountDict reads a test-info table and a result
 * table at the same index of two DataSets and rewrites the shared TestFailCountDict field. Each
 * schema builder returns a new table and sets one of the control's loaded flags as a side effect.
 */
namespace Ixranix
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    public partial class Datalet : System.Windows.Forms.Control
    {
        /// <summary>
        /// TableIndex selects a table in both TestInfoTables and ResultDataTables, so the two
        /// DataSets must be aligned by index. Each test-info row describes one test, and its limits
        /// are checked against one column of every result row.
        /// </summary>
        public void UpdateTestFailCountDict(int TableIndex)
        {
            // Counts are rebuilt from scratch on each call. Entries from a previously selected
            // TableIndex do not survive, even if that table had tests this one lacks.
            this.TestFailCountDict.Clear();
            // Each test-info row yields at most one dictionary entry. Rows repeating an already
            // seen TestID are skipped by the ContainsKey checks below.
            foreach (System.Data.DataRow dataRow in this.TestInfoTables.Tables[TableIndex].Rows)
            {
                // The cast unboxes the cell, so the id column must hold boxed ints; a DBNull there
                // throws InvalidCastException.
                var TestID = (int)dataRow[StringTable.StringTable.Lookup(498)];
                // The result column for this test is named by the Lookup(836) prefix followed by
                // the id's text. For example, id 12 gives the prefix plus "12". That column must
                // exist in the result table, or the DataRow indexer throws inside the queries.
                string columnName = StringTable.StringTable.Lookup(836) + dataRow[StringTable.StringTable.Lookup(498)].ToString();
                System.Nullable<float> upperLimit = new System.Nullable<float>();
                System.Nullable<float> lowerLimit = new System.Nullable<float>();
                // A limit counts as present only when its cell is neither null nor DBNull;
                // otherwise the nullable stays empty. A present cell must hold a boxed float for
                // the cast to succeed.
                if (dataRow[StringTable.StringTable.Lookup(566)] != null && !dataRow[StringTable.StringTable.Lookup(566)].Equals(DBNull.Value))
                    lowerLimit = new System.Nullable<float>((float)dataRow[StringTable.StringTable.Lookup(566)]);
                // The upper limit is read the same way as the lower limit, from its own column.
                if (dataRow[StringTable.StringTable.Lookup(586)] != null && !dataRow[StringTable.StringTable.Lookup(586)].Equals(DBNull.Value))
                    upperLimit = new System.Nullable<float>((float)dataRow[StringTable.StringTable.Lookup(586)]);
                // The four branches cover every combination of present and absent limits. A test
                // with no limits can never fail, so it is recorded with a count of 0 without
                // scanning results.
                if (!upperLimit.HasValue && !lowerLimit.HasValue)
                {
                    // Only the first row for a TestID sets its count.
                    if (!this.TestFailCountDict.ContainsKey(TestID))
                        this.TestFailCountDict.Add(TestID, 0);
                }
                else if (upperLimit.HasValue && !lowerLimit.HasValue)
                {
                    // With only an upper limit, a result fails when it is strictly greater. With
                    // upper 5.0, values 4.9 and 5.0 pass and 5.1 fails. The comparison uses lifted
                    // nullable operators, which is safe here because upperLimit has a value in
                    // this branch.
                    System.Collections.Generic.IEnumerable<float> source = 
                        from r in this.ResultDataTables.Tables[TableIndex].AsEnumerable().Cast<DataRow>()
                        where (float)r[columnName] > upperLimit
                        select (float)r[columnName];
                    // The query is deferred, so Count() runs the scan here, and only when the id
                    // is new. Each result cell in the column must hold a boxed float, or the cast
                    // throws during counting.
                    if (!this.TestFailCountDict.ContainsKey(TestID))
                        this.TestFailCountDict.Add(TestID, source.Count() );
                }
                else if (!upperLimit.HasValue && lowerLimit.HasValue)
                {
                    // With only a lower limit, a result fails when it is strictly less. With lower
                    // 1.0, the value 1.0 passes and 0.9 fails.
                    System.Collections.Generic.IEnumerable<float> source = 
                        from r in this.ResultDataTables.Tables[TableIndex].AsEnumerable().Cast<DataRow>()
                        where (float)r[columnName] < lowerLimit
                        select (float)r[columnName];
                    // As in the upper-only branch, the scan runs only when this TestID has not
                    // been recorded yet.
                    if (!this.TestFailCountDict.ContainsKey(TestID))
                        this.TestFailCountDict.Add(TestID, source.Count() );
                }
                else
                {
                    // With both limits, a result fails when it lies outside the closed range
                    // [lower, upper]. With lower 1.0, upper 5.0 and results 0.5, 3.0 and 6.0, the
                    // count is 2. If lower exceeds upper, every value fails at least one side.
                    System.Collections.Generic.IEnumerable<float> source = 
                        from r in this.ResultDataTables.Tables[TableIndex].AsEnumerable().Cast<DataRow>()
                        where ((float)r[columnName] > upperLimit || (float)r[columnName] < lowerLimit)
                        select (float)r[columnName];
                    // Records the out-of-range count for a new TestID.
                    if (!this.TestFailCountDict.ContainsKey(TestID))
                        this.TestFailCountDict.Add(TestID, source.Count() );
                }
            }
        }

        /// <summary>
        /// Returns a new, empty table; rows are filled elsewhere. The order of the Add calls fixes
        /// the column ordinals, so inserting or reordering columns shifts the positions that any
        /// ordinal-based access relies on.
        /// </summary>
        private System.Data.DataTable BuildTestInfoSchema()
        {
            // A fresh table is built on every call, so callers do not share an instance through
            // this method.
            System.Data.DataTable dataTable = new System.Data.DataTable();
            // The Lookup(806) column is the table's primary key, set at the end of the method.
            // Columns added with the same token share one resolved type, and most columns below
            // use the same token.
            dataTable.Columns.Add(StringTable.StringTable.Lookup(806),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777219)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(790),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777225)));
            // The Lookup(1272), Lookup(1290), Lookup(1974) and Lookup(2110) columns share one type
            // token.
            dataTable.Columns.Add(StringTable.StringTable.Lookup(1272),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777317)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(1290),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777317)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(1308),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777264)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(1328),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777304)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(1348),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777304)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(1368),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777304)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(1388),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777289)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(1408),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777304)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(1428),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777225)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(1448),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777225)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(1468),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777225)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(940),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777225)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(1488),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777225)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(1506),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777225)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(1526),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777225)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(1546),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777225)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(1566),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777225)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(1586),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777225)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(1606),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777225)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(1626),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777225)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(1646),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777225)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(1666),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777225)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(1684),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777225)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(1704),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777225)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(1724),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777225)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(1744),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777225)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(1764),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777225)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(1782),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777225)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(1802),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777225)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(1822),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777225)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(1842),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777225)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(1860),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777225)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(1880),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777225)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(1900),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777225)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(1916),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777225)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(1934),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777225)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(1954),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777225)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(1974),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777317)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(1994),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777225)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(2014),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777225)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(2034),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777225)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(2054),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777225)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(928),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777225)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(908),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777225)));
            // The Lookup(2066) and Lookup(2086) columns share a type token used nowhere else in
            // this table.
            dataTable.Columns.Add(StringTable.StringTable.Lookup(2066),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777220)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(2086),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777220)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(2110),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777317)));
            // The Lookup(2136) and Lookup(2170) columns use the same token as the key column of
            // the result and limit schemas.
            dataTable.Columns.Add(StringTable.StringTable.Lookup(2136),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777279)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(2170),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777279)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(2198),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777225)));
            // New rows that never set the Lookup(2198) column get the Lookup(2220) text as its
            // value. The default must be convertible to the column's type, or assigning it throws.
            dataTable.Columns[StringTable.StringTable.Lookup(2198)].DefaultValue = StringTable.StringTable.Lookup(2220);
            dataTable.Columns.Add(StringTable.StringTable.Lookup(2226),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777225)));
            // The single-column primary key on Lookup(806) makes rows unique by that value; adding
            // a duplicate throws ConstraintException. It also lets Rows.Find locate a row by that
            // value.
            dataTable.PrimaryKey = new System.Data.DataColumn[1] { dataTable.Columns[StringTable.StringTable.Lookup(806)] };
            // The IsLoaded flag is set as soon as the schema is built, before any rows exist.
            this.IsLoaded = true;
            return dataTable;
        }

        /// <summary>
        /// Builds the second empty table, with ten columns keyed on Lookup(498). Its Lookup(806),
        /// Lookup(638) and Lookup(658) columns carry the same names as columns in the limit schema.
        /// </summary>
        private System.Data.DataTable BuildResultSchema()
        {
            System.Data.DataTable dataTable = new System.Data.DataTable();
            // The key column's type token matches the one the limit schema uses for its own
            // Lookup(498) column.
            dataTable.Columns.Add(StringTable.StringTable.Lookup(498),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777279)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(806),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777219)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(816),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777225)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(638),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777264)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(658),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777264)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(996),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777289)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(1014),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777304)));
            // The Lookup(1050) column uses a type token not found in the test-info schema.
            dataTable.Columns.Add(StringTable.StringTable.Lookup(1050),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777290)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(1034),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777304)));
            // The last column is added like the others and has no default value, so unset cells
            // stay DBNull.
            dataTable.Columns.Add(StringTable.StringTable.Lookup(2954),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777225)));
            // Keying on Lookup(498) allows one row per value of that column; a repeated value
            // throws ConstraintException on add.
            dataTable.PrimaryKey = new System.Data.DataColumn[1] { dataTable.Columns[StringTable.StringTable.Lookup(498)] };
            // BinInfoLoaded is set here as a side effect of building the schema.
            this.BinInfoLoaded = true;
            return dataTable;
        }

        /// <summary>
        /// Builds the third empty table, with fifteen columns and no primary key, so duplicate rows
        /// are accepted and Rows.Find cannot be used on it.
        /// </summary>
        private System.Data.DataTable BuildLimitSchema()
        {
            System.Data.DataTable dataTable = new System.Data.DataTable();
            // The Lookup(498) and Lookup(806) columns reuse the names and type tokens of the
            // result schema.
            dataTable.Columns.Add(StringTable.StringTable.Lookup(498),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777279)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(806),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777219)));
            // The Lookup(842) column shares its type token with the Lookup(806) column.
            dataTable.Columns.Add(StringTable.StringTable.Lookup(842),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777219)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(620),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777290)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(638),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777264)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(658),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777264)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(754),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777264)));
            // The Lookup(25002), Lookup(714) and Lookup(734) columns share one type token.
            dataTable.Columns.Add(StringTable.StringTable.Lookup(25002),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777289)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(714),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777289)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(734),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777289)));
            // The Lookup(678) and Lookup(696) columns use a type token that appears only in this
            // schema.
            dataTable.Columns.Add(StringTable.StringTable.Lookup(678),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777309)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(696),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777309)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(774),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777290)));
            // Lookup(25022) is the only column of this table with the token used for most
            // test-info columns.
            dataTable.Columns.Add(StringTable.StringTable.Lookup(25022),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777225)));
            dataTable.Columns.Add(StringTable.StringTable.Lookup(25042),System.Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(16777290)));
            // PartInfoLoaded is set here as a side effect of building the schema.
            this.PartInfoLoaded = true;
            return dataTable;
        }
    }
}
