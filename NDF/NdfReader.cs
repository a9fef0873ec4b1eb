using System;
using System.Data;

namespace NDF
{
    /// <summary>
    /// The program's own NDF data file: a set of named tables saved as one DataSet XML file with
    /// its schema, so column names, types and values come back as they were written.
    /// Writing is CreateNdf, WriteTableToNdf for each table, then CloseNdf; reading is LoadNDF.
    /// </summary>
    public class NdfReader : IDisposable
    {
        private DataSet pending;
        private string pendingPath;

        /// <summary>
        /// Starts a new file at path; nothing is written until CloseNdf.
        /// </summary>
        public void CreateNdf(string path, string dataSetName)
        {
            pendingPath = path;
            pending = new DataSet(dataSetName);
        }

        /// <summary>
        /// Adds a copy of the table. It is stored as "name Non-Normal : kind", the form the NDF
        /// open in Form1 splits on ':' to route each table, where kind is the table type without
        /// "Table" in lower case (LotInfoTable gives lotinfo) and RawDataTable gives details.
        /// A null table (one the data set does not have) is left out.
        /// </summary>
        public void WriteTableToNdf(string tableName, string tableType, DataTable table)
        {
            if (table == null)
                return;
            string kind = tableType == "RawDataTable" ? "details" : tableType.Replace("Table", "").ToLowerInvariant();
            DataTable copy = table.Copy();
            copy.TableName = tableName + " Non-Normal : " + kind;
            pending.Tables.Add(copy);
        }

        public void CloseNdf()
        {
            pending.WriteXml(pendingPath, XmlWriteMode.WriteSchema);
        }

        public DataSet LoadNDF(string path)
        {
            DataSet ndf = new DataSet();
            ndf.ReadXml(path, XmlReadMode.ReadSchema);
            return ndf;
        }

        public void Dispose()
        {
            if (pending != null)
                pending.Dispose();
            pending = null;
        }
    }
}
