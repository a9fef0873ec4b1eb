using System;
using System.Data;
using System.IO;
using NDF;
using Xunit;

namespace Ixranix.Tests
{
    /// <summary>
    /// Each test writes to its own temporary file, which Dispose removes.
    /// </summary>
    public class NdfReaderTests : IDisposable
    {
        private readonly string file = Path.Combine(Path.GetTempPath(), "ndf-" + Guid.NewGuid().ToString("N") + ".ndf");

        public void Dispose()
        {
            File.Delete(file);
        }

        [Fact]
        public void TablesWrittenComeBackWithTheirColumnsTypesAndValues()
        {
            var lot = new DataTable("LotInfoTable");
            lot.Columns.Add("LOT_ID", typeof(string));
            lot.Columns.Add("STAT_NUM", typeof(byte));
            lot.Columns.Add("BURN_TIM", typeof(ushort));
            lot.Columns.Add("START_T", typeof(DateTime));
            lot.Columns.Add("MODE_COD", typeof(char));
            lot.Columns.Add("IS_LITTLE_END", typeof(bool));
            // The maximum ushort, a char and a bool check that narrow and unusual column types
            // survive the round trip.
            lot.Rows.Add("LOT7", (byte)3, (ushort)65535, new DateTime(2020, 5, 6, 7, 8, 9), 'P', true);
            // A whitespace-only string, a zero byte and DBNull in typed columns must come back
            // unchanged.
            lot.Rows.Add("  ", (byte)0, DBNull.Value, DBNull.Value, 'F', false);

            var raw = new DataTable("W01");
            raw.Columns.Add("TESTNBR", typeof(int));
            raw.Columns.Add("SITE_NUM", typeof(uint));
            raw.Columns.Add("RESULT", typeof(float));
            raw.Columns.Add("RATE", typeof(double));
            // Values at the edges: a negative int, a uint above int.MaxValue, a tiny float and a
            // double 0.1 that is not exact in binary.
            raw.Rows.Add(-1, 4000000000u, 1.25e-7f, 0.1);

            using (var writer = new NdfReader())
            {
                writer.CreateNdf(file, "Demo");
                writer.WriteTableToNdf("LotInfoTable", "LotInfoTable", lot);
                writer.WriteTableToNdf("SiteInfoTable", "SiteInfoTable", null);
                // A table with no columns is still written and read back, as Tables[1].
                writer.WriteTableToNdf("W01_TIT", "TestInfoTable", new DataTable());
                writer.WriteTableToNdf("W01", "RawDataTable", raw);
                writer.CloseNdf();
            }

            // A fresh reader checks that the file alone carries everything.
            DataSet read = new NdfReader().LoadNDF(file);

            // Each name splits on ':' into the written name and the kind Form1's NDF open routes
            // on; the null table is left out.
            Assert.Equal(new[] { "LotInfoTable Non-Normal : lotinfo", "W01_TIT Non-Normal : testinfo", "W01 Non-Normal : details" },
                new[] { read.Tables[0].TableName, read.Tables[1].TableName, read.Tables[2].TableName });
            Assert.Equal(3, read.Tables.Count);
            AssertSameTable(lot, read.Tables[0]);
            AssertSameTable(raw, read.Tables[2]);
        }

        /// <summary>
        /// Compares column names and types in order, then every row's values.
        /// </summary>
        private static void AssertSameTable(DataTable expected, DataTable actual)
        {
            Assert.Equal(expected.Columns.Count, actual.Columns.Count);
            for (int c = 0; c < expected.Columns.Count; c++)
            {
                Assert.Equal(expected.Columns[c].ColumnName, actual.Columns[c].ColumnName);
                Assert.Equal(expected.Columns[c].DataType, actual.Columns[c].DataType);
            }
            Assert.Equal(expected.Rows.Count, actual.Rows.Count);
            for (int r = 0; r < expected.Rows.Count; r++)
            {
                Assert.Equal(expected.Rows[r].ItemArray, actual.Rows[r].ItemArray);
            }
        }
    }
}
