/*
 * Loads a preview of a comma-separated file into a DataTable and, while doing so, fills in the
 * layout settings of its own CsvDataConfig. The constructor only stores the path and creates a
 * default config. Read25RowsFromCsv then opens the file and checks the first non-empty line to
 * choose a layout. It copies up to 25 non-empty lines into string columns, so callers read both
 * the returned table and DataFormatConfig afterward.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Data;


namespace Ixranix
{
    public class CsvDataLoader
    {
        public CsvDataLoader(string fileName)
        {

            CsvFilePath = fileName;

            // Each loader gets a fresh config, so the detection results from Read25RowsFromCsv
            // land here on top of the defaults.
            DataFormatConfig = new CsvDataConfig();
        }


        public string CsvFilePath { get; set; }
        public CsvDataConfig DataFormatConfig { get; set; }


        //read top 25 rows for quick review and determine the format
        //only consider comma as delimitator
        public DataTable Read25RowsFromCsv()
        {
            // Stays null when the file does not exist, when the first line selects the Calrera
            // layout, or when reading fails before the first row is built.
            DataTable dataTable = null;

            // Counts only the non-empty lines added to the table, and reading stops once it
            // reaches 25.
            Int32 lineCount = 0;
            int colCnt = 0;

            if (File.Exists(CsvFilePath))
            {
                try
                {
                    FileStream fs = new FileStream(CsvFilePath, FileMode.Open, FileAccess.Read);
                    StreamReader sr = new StreamReader(fs);

                    string str;
                    while ((str = sr.ReadLine()) != null)
                    {
                        str = str.Trim();
                        // Lines that are empty after trimming are skipped without being counted,
                        // so blank lines do not use up the 25-row limit.
                        if (string.IsNullOrEmpty(str))
                            continue;


                        if (lineCount == 0)
                        {
                            // A first line starting with this text selects the Calrera layout and
                            // sets fixed row and column positions. Row 5 and column 16 get icons,
                            // so data starts at row 6 and column 17. The loop then ends without
                            // building a table.
                            if (str.StartsWith("Parameter code"))
                            {
                                DataFormatConfig.DataFormat = CsvDataFormats.Calrera;

                                DataFormatConfig.RowIdx_Tnam = 1;
                                DataFormatConfig.RowIdx_Tnum = 2;
                                DataFormatConfig.RowIdx_Lsl = 3;
                                DataFormatConfig.RowIdx_Usl = 4;
                                DataFormatConfig.RowIdx_Unit = 5;
                                DataFormatConfig.RowIdxIconNameDict[5] = Properties.Resources.icons8_Unit_48;

                                DataFormatConfig.ColIdx_LotId = 4;
                                DataFormatConfig.ColIdx_WaferId = 5;
                                DataFormatConfig.ColIdx_PartId = 6;
                                DataFormatConfig.ColIdx_Head = 7;
                                DataFormatConfig.ColIdx_SiteNum = 8;
                                DataFormatConfig.ColIdx_XCoord = 9;
                                DataFormatConfig.ColIdx_YCoord = 10;
                                DataFormatConfig.ColIdx_HBin = 11;
                                DataFormatConfig.ColIdx_SBin = 12;
                                DataFormatConfig.ColIdx_PF = 13;
                                DataFormatConfig.ColIdx_TestTime = 14;
                                DataFormatConfig.ColIdx_PartText = 15;
                                DataFormatConfig.ColIdx_ChipText = 16;
                                DataFormatConfig.ColIdxIconNameDict[16] = Properties.Resources.icons8_TT_48;
                                break;
                            }

                            string[] strDatas = str.Split(',');
                            if (strDatas.Length == 0)
                                continue;

                            //Can not more than 50 nodes..
                            colCnt = strDatas.Length;
                            // The column count is fixed by the first line and capped at 50. For
                            // example, 60 fields give Node0 to Node49, and the rest are dropped
                            // from every row.
                            if (colCnt > 50) colCnt = 50;

                            // The table is named after the file name without its directory.
                            dataTable = new DataTable(Path.GetFileName(CsvFilePath));
                            for (int i = 0; i < colCnt; i++)
                            {
                                dataTable.Columns.Add("Node" + i, typeof(System.String));
                            }

                            strDatas = str.Split(',');
                            DataRow dr = dataTable.NewRow();
                            for (int i = 0; i < colCnt; i++)
                            {
                                dr["Node" + i] = strDatas[i];
                            }
                            dataTable.Rows.Add(dr);
                            lineCount++;

                        }
                        else
                        {
                            // Later rows fill only the first colCnt fields. Extra fields are
                            // dropped, and columns with no matching field are left empty in that
                            // row.
                            string[] strDatas = str.Split(',');

                            DataRow dr = dataTable.NewRow();
                            for (int i = 0; i < colCnt && i < strDatas.Length; i++)
                            {
                                dr["Node" + i] = strDatas[i];
                            }
                            dataTable.Rows.Add(dr);
                            lineCount++;
                        }

                        if (lineCount >= 25)
                            break;
                    }

                    sr.Close();
                    sr.Dispose();
                    fs.Close();
                    fs.Dispose();

                }
                catch (Exception)
                {
                    // Any exception while reading shows this message, and the method still returns
                    // the table, which may already hold the rows read before the failure.
                    MessageBox.Show("CSV File cannot be read, pls check.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            return dataTable;
        }
    }
}
