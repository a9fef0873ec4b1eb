/*
 * Shared tables the export code reads: lot, site and wafer info, results, and a
 * key-to-result-table index.
 */
using System.Collections;
using System.Windows.Forms;
using System.Data;

namespace Ixranix
{
    public partial class Datalet : Control
    {
        public DataTable LotInfoTable;
        public DataTable SiteInfoTable;
        public DataTable WaferInfoTable;
        public DataSet ResultDataTables;

        Hashtable tableIndexByLot;
    }
}
