/*
 * Builds a Word report in memory with NPOI and writes it to ReportFile when Save is called.
 * Callers append content in the order it should appear, because each public Add method adds
 * paragraphs, tables, pictures or a footer at the end of one shared XWPFDocument body. Tables come
 * from DataSet objects: each DataTable becomes a Word table with a header row of column names,
 * then one row per data row. Page setup lives in the body's section properties. The constructor
 * sets them, AddCapabilityTables replaces them, and AddHeaderFooter adds a footer reference to
 * them, so AddHeaderFooter has to run after AddCapabilityTables for the footer to stay. Save
 * writes the package and Dispose closes the document after that.
 */
using NPOI.OpenXmlFormats.Wordprocessing;
using NPOI.XWPF.UserModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;

namespace Ixranix.ExportUtil
{
    /// <summary>
    /// Each instance builds one document for one output path, from construction until Dispose.
    /// </summary>
    public class ReportBuilder : IDisposable
    {
        /// <summary>
        /// Starts an empty document whose body section has width 16838 and height 11906 and no
        /// orientation set; nothing reaches DocxFile until Save runs.
        /// </summary>
        public ReportBuilder(string DocxFile)
        {
            document = new XWPFDocument();
            ReportFile = DocxFile;
            this.document = new XWPFDocument();
            NPOI.OpenXmlFormats.Wordprocessing.CT_SectPr s = new NPOI.OpenXmlFormats.Wordprocessing.CT_SectPr();
            s.pgSz.w = 16838;
            s.pgSz.h = 11906;
            // Assigning body.sectPr replaces the whole section property set. AddCapabilityTables
            // assigns it again later, and whichever assignment runs last decides the page setup
            // of the body's final section.
            document.Document.body.sectPr = s;
        }

        /// <summary>
        /// report file 完整路徑
        /// </summary>
        public string ReportFile { get; set; }

        /// <summary>
        /// 水印圖的路徑
        /// </summary>
        public string ReportIcon { get; set; }
        /// <summary>
        /// The single document that every method appends to; content goes into the body in call
        /// order and stays in memory until Save.
        /// </summary>
        XWPFDocument document;

        // 創建段落
        private XWPFParagraph CreateParagraph(string text, bool isBold = false
                                             , int fontsize = 12, string color = "#000000", ParagraphAlignment align = ParagraphAlignment.CENTER
                                             , bool NewLine = true)
        {
            // Creates one paragraph holding a single run that carries all the formatting; with
            // NewLine true the carriage return is added inside that run after the text, so the
            // break belongs to this paragraph and does not start another one.
            XWPFParagraph paragraph = document.CreateParagraph();
            paragraph.Alignment = align;
            XWPFRun run = paragraph.CreateRun();
            run.FontSize = fontsize;
            run.IsBold = isBold;
            run.SetColor(color);
            run.SetText(text);
            if (NewLine == true) run.AddCarriageReturn();
            return paragraph;
        }

        /// <summary>
        /// Appends one run per string to a paragraph that already exists, each run followed by a
        /// carriage return, so every line sits in that paragraph below its earlier text; a null
        /// list adds nothing, and an empty string still adds an empty line.
        /// </summary>
        private void AddTextPropertyParagraph(XWPFParagraph paragraph, List<string> texts, int fontsize = 9, string color = "#000000")
        {
            // 在段落中添加文字
            if (texts != null)
            {
                foreach (string text in texts)
                {
                    XWPFRun run = paragraph.CreateRun();
                    run.FontSize = fontsize;
                    run.IsBold = false;
                    run.SetColor(color);
                    run.SetText(text);
                    run.AddCarriageReturn();
                }
            }
        }

        /// <summary>
        /// Writes each DataTable as its own table under a subtitle of the table name; unlike
        /// AddTableSet it gives cells a width type with no width value, and it ends each table with
        /// an empty paragraph instead of a page break.
        /// </summary>
        private void AddTablePady(System.Data.DataSet TableSet_)
        {
            // 添加表格數據
            foreach (System.Data.DataTable dt in TableSet_.Tables)
            {
                // 報告中標題
                AddSubTitle(dt.TableName);

                int ColumnCounts = dt.Columns.Count;
                int RowCounts = dt.Rows.Count;
                int TablePxLength = 8400;
                ulong RowHeight = 300;
                // Integer division throws DivideByZeroException for a DataTable with no columns;
                // by then its subtitle has already been added but no table has.
                int CellPixLength = TablePxLength / ColumnCounts;

                // CreateTable builds the header row with one cell per column; the next line
                // fetches the CT_Tbl behind it, which is the body's last table because this table
                // was just appended.
                XWPFTable table = document.CreateTable(1, ColumnCounts);
                CT_Tbl cttbl = document.Document.body.GetTblArray().Last();
                cttbl.AddNewTblPr().jc = new NPOI.OpenXmlFormats.Wordprocessing.CT_Jc();
                cttbl.AddNewTblPr().jc.val = NPOI.OpenXmlFormats.Wordprocessing.ST_Jc.left;
                cttbl.AddNewTblPr().AddNewTblW().w = TablePxLength.ToString();
                cttbl.AddNewTblPr().AddNewTblW().type = NPOI.OpenXmlFormats.Wordprocessing.ST_TblWidth.dxa;
                // The row height 300 is a trHeight value, which Word reads in twips.
                table.GetRow(0).GetCTRow().AddNewTrPr().AddNewTrHeight().val = RowHeight;
                for (int i = 0; i < ColumnCounts; i++)
                {
                    NPOI.OpenXmlFormats.Wordprocessing.CT_TcPr p = table.GetRow(0).GetCell(i).GetCTTc().AddNewTcPr();
                    p.tcW = new NPOI.OpenXmlFormats.Wordprocessing.CT_TblWidth();
                    p.tcW.type = NPOI.OpenXmlFormats.Wordprocessing.ST_TblWidth.dxa;
                    table.GetRow(0).GetCell(i).SetText(dt.Columns[i].ColumnName);
                }

                // Data row rw (counted from 1) comes from DataTable row rw-1; the header is row 0
                // and each new row is appended, so table.GetRow(rw) returns the row just added and
                // its cells can be filled as soon as AddNewTableCell creates them.
                for (int rw = 1; rw <= RowCounts; rw++)
                {
                    NPOI.OpenXmlFormats.Wordprocessing.CT_Row CTrow = new NPOI.OpenXmlFormats.Wordprocessing.CT_Row();
                    NPOI.XWPF.UserModel.XWPFTableRow row = new XWPFTableRow(CTrow, table);
                    table.AddRow(row);
                    CTrow.AddNewTrPr().AddNewTrHeight().val = RowHeight;
                    for (int c = 0; c < ColumnCounts; c++)
                    {
                        XWPFTableCell cell = row.AddNewTableCell();
                        table.GetRow(rw).GetCell(c).SetText(dt.Rows[rw - 1][c].ToString());
                    }
                }
                // The empty paragraph after each table keeps the next subtitle or table apart from
                // it.
                document.CreateParagraph();
            }
        }

        /// <summary>
        /// 添加報告標題
        /// </summary>
        /// <param name="title"></param>
        /// <returns></returns>
        public void AddTitle(string title)
        {
            // 添加報告損失統計表標題段落
            CreateParagraph(title, true, 18 // 標題, 加粗, 18號字
                , "#000000", ParagraphAlignment.CENTER, false); // 字體黑色, 標題置中
            // 添加報告損失統計表时间段落
            CreateParagraph("(" + DateTime.Now.ToString() // 時間
                , false, 9 // 正文, 不加粗, 9號字
                , "#000000", ParagraphAlignment.LEFT, true); // 字體黑色, 靠左
        }

        /// <summary>
        /// 添加報告中的子標題
        /// </summary>
        /// <param name="title"></param>
        public void AddSubTitle(string title)
        {
            // A plain 12-point left-aligned line with no trailing break; the table methods use it
            // to label each table with its DataTable name.
            CreateParagraph(title, false, 12, "#000000", ParagraphAlignment.LEFT, false);
        }

        /// <summary>
        /// 添加文字段落到報告中
        /// </summary>
        /// <param name="Title"></param>
        /// <param name="TextList"></param>
        public void AddTextBlock(string Title, List<string> TextList)
        {
            // The title paragraph gets a trailing carriage return, and the list lines are appended
            // to that same paragraph at 9 points, so heading and lines form one paragraph.
            XWPFParagraph paragraph = CreateParagraph(Title, false, 12, "#000000", ParagraphAlignment.LEFT, true);
            AddTextPropertyParagraph(paragraph, TextList, 9, "#000000");
        }

        /// <summary>
        /// 添加表格集合到報告中
        /// </summary>
        /// <param name="tableSet"></param>
        public void AddTableSet(DataSet tableSet)
        {
            // 添加表格數據
            foreach (System.Data.DataTable dt in tableSet.Tables)
            {
                // 報告中標題
                AddSubTitle("圖表 " + dt.TableName);

                #region 調整列寬敘述
                // how to set column width in npoi https://stackoverflow.com/questions/28134102/how-to-set-column-width-in-npoi
                // 設定寬度應該是全框800的樣子 , 每個欄位各自佔開來 800 = A + B + C  (% w1+w2+w3...=800)
                // https://docs.microsoft.com/zh-tw/office/open-xml/structure-of-a-wordprocessingml-document
                // 指定一個寬度可能不見得會影響下面的寬度，若無指定TableWidth就等於下面寬度加總
                #endregion

                // 初始化前四個欄位寬度
                List<int> CellPixLength = new List<int>() { 1000,3000,1000,1000 };

                // 試算總欄位寬度
                for (int col = 4; col < dt.Columns.Count; col++)
                {
                    // Each column after the fourth gets 1000, so the cell widths add up to 6000 +
                    // 1000 × (n − 4) for n ≥ 4 columns; six columns give 8000, which matches the
                    // table width set below. With fewer than four columns only the first n widths
                    // are read.
                    CellPixLength.Add(1000);
                }

                // 資料欄位數和列數
                int ColumnCounts = dt.Columns.Count;
                int RowCounts = dt.Rows.Count;                
                int TablePxLength = 8000;
                ulong RowHeight = 300;
                // Throws DivideByZeroException when a DataTable has no columns.
                int TablePixLength = TablePxLength / ColumnCounts;
                XWPFTable table = document.CreateTable(1, ColumnCounts);
                CT_Tbl cttbl = document.Document.body.GetTblArray().Last();

                // 整個表格的高度
                table.GetRow(0).GetCTRow().AddNewTrPr().AddNewTrHeight().val = RowHeight;
                // 整個表格在橫向對齊方式
                cttbl.AddNewTblPr().jc = new NPOI.OpenXmlFormats.Wordprocessing.CT_Jc();
                cttbl.AddNewTblPr().jc.val = NPOI.OpenXmlFormats.Wordprocessing.ST_Jc.left;
                cttbl.AddNewTblPr().AddNewTblW().w = TablePxLength.ToString(); // 表格寬度
                cttbl.AddNewTblPr().AddNewTblW().type = NPOI.OpenXmlFormats.Wordprocessing.ST_TblWidth.dxa;
                
                table.GetRow(0).GetCTRow().AddNewTrPr().AddNewTrHeight().val = RowHeight;
                for (int i = 0; i < ColumnCounts; i++)
                {
                    // 試算表格欄位寬度 
                    NPOI.OpenXmlFormats.Wordprocessing.CT_TcPr p = table.GetRow(0).GetCell(i).GetCTTc().AddNewTcPr();
                    p.tcW = new NPOI.OpenXmlFormats.Wordprocessing.CT_TblWidth();
                    // Header cell i takes the i-th width from the list, in dxa as the type line
                    // states.
                    p.tcW.w = CellPixLength[i].ToString();
                    p.tcW.type = NPOI.OpenXmlFormats.Wordprocessing.ST_TblWidth.dxa;
                    // 添加欄位標題
                    table.GetRow(0).GetCell(i).SetText(dt.Columns[i].ColumnName);
                }

                // 時間表格內容
                for (int rw = 1; rw <= RowCounts; rw++)
                {
                    // The new CT_Row is wrapped, appended, given the row height and then filled
                    // cell by cell, so table.GetRow(rw) is this row and holds DataTable row rw-1.
                    NPOI.OpenXmlFormats.Wordprocessing.CT_Row CTrow = new NPOI.OpenXmlFormats.Wordprocessing.CT_Row();
                    NPOI.XWPF.UserModel.XWPFTableRow row = new XWPFTableRow(CTrow, table);
                    table.AddRow(row);
                    CTrow.AddNewTrPr().AddNewTrHeight().val = RowHeight;
                    for (int c = 0; c < ColumnCounts; c++)
                    {
                        XWPFTableCell cell = row.AddNewTableCell();
                        table.GetRow(rw).GetCell(c).SetText(dt.Rows[rw - 1][c].ToString());
                    }
                }
                // 表格段落結束
                document.CreateParagraph().IsPageBreak=true;
            }
        }

        /// <summary>
        /// 添加Pareto表格到報告中
        /// </summary>
        /// <param name="ParetoTableSet"></param>
        public void AddParetoTables(DataSet ParetoTableSet)
        {
            // Five widths, one for each data column plus the extra bar column, so each Pareto
            // table may have at most four data columns; the header loop reads
            // CellPixLength[ColumnCounts] for the bar column.
            int[] CellPixLength = new int[] { 1000, 3000, 1000, 1000, 2000 };
            foreach (System.Data.DataTable dt in ParetoTableSet.Tables)
            {
                // 報告中標題
                AddSubTitle("圖表 " + dt.TableName);
                // 資料欄位數和列數
                int ColumnCounts = dt.Columns.Count;
                int RowCounts = dt.Rows.Count;                
                int TablePxLength = 8000;
                ulong RowHeight = 300;
                int TablePixLength = TablePxLength / ColumnCounts;

                // The table has one more column than the DataTable; that last column, headed 比例,
                // shows the previous column's value as a bar of '|' characters.
                XWPFTable table = document.CreateTable(1, ColumnCounts + 1);
                CT_Tbl cttbl = document.Document.body.GetTblArray().Last();

                // 整個表格的高度
                table.GetRow(0).GetCTRow().AddNewTrPr().AddNewTrHeight().val = RowHeight;
                // 整個表格在橫向對齊方式
                cttbl.AddNewTblPr().jc = new NPOI.OpenXmlFormats.Wordprocessing.CT_Jc();
                cttbl.AddNewTblPr().jc.val = NPOI.OpenXmlFormats.Wordprocessing.ST_Jc.left;
                cttbl.AddNewTblPr().AddNewTblW().w = TablePxLength.ToString(); // 表格寬度
                cttbl.AddNewTblPr().AddNewTblW().type = NPOI.OpenXmlFormats.Wordprocessing.ST_TblWidth.dxa;

                table.GetRow(0).GetCTRow().AddNewTrPr().AddNewTrHeight().val = RowHeight;
                for (int i = 0; i <= ColumnCounts; i++)
                {
                    // 試算表格欄位寬度 
                    NPOI.OpenXmlFormats.Wordprocessing.CT_TcPr p = table.GetRow(0).GetCell(i).GetCTTc().AddNewTcPr();
                    p.tcW = new NPOI.OpenXmlFormats.Wordprocessing.CT_TblWidth();
                    p.tcW.w = CellPixLength[i].ToString();
                    p.tcW.type = NPOI.OpenXmlFormats.Wordprocessing.ST_TblWidth.dxa;
                    // 添加欄位標題
                    if (i < ColumnCounts) table.GetRow(0).GetCell(i).SetText(dt.Columns[i].ColumnName);
                    else                  table.GetRow(0).GetCell(i).SetText("比例");
                }

                // 時間表格內容
                for (int rw = 1; rw <= RowCounts; rw++)
                {
                    NPOI.OpenXmlFormats.Wordprocessing.CT_Row CTrow = new NPOI.OpenXmlFormats.Wordprocessing.CT_Row();
                    NPOI.XWPF.UserModel.XWPFTableRow row = new XWPFTableRow(CTrow, table);
                    table.AddRow(row);
                    CTrow.AddNewTrPr().AddNewTrHeight().val = RowHeight;
                    for (int c = 0; c <= ColumnCounts; c++)
                    {
                        XWPFTableCell cell = row.AddNewTableCell();
                        if (c < ColumnCounts) table.GetRow(rw).GetCell(c).SetText(dt.Rows[rw - 1][c].ToString());
                        else
                        {
                            // The bar comes from the last data column, whose values must be boxed
                            // floats for this unboxing cast to succeed (DBNull fails it); value ×
                            // 20 / 100 gives one bar per 5 units, so 42 → 8.4 → 8 bars.
                            float percent = (float)(dt.Rows[rw - 1][c - 1]) * 20 / 100f;
                            // Math.Round rounds a midpoint to the even number, so 32.5 → 6.5 → 6
                            // bars; negative values are clamped to an empty cell on the next line.
                            int percentref = (int)Math.Round(percent, 0);
                            if (percentref <0) percentref=0;
                            table.GetRow(rw).GetCell(c).SetText("".PadLeft(percentref, '|'));
                        }
                    }
                }
                // 表格段落結束
                document.CreateParagraph().IsPageBreak = true;
            }
        }

        /// <summary>
        /// 添加稼動績效表格
        /// </summary>
        /// <param name="CapabilityTableSet"></param>
        public void AddCapabilityTables(DataSet CapabilityTableSet)
        {
            // 結束前一頁，同時新的一頁設定為橫式
            document.CreateParagraph().IsPageBreak = true;
            // Assigning this new CT_SectPr replaces the body section object, landscape
            // 16840×11900, along with any footer reference AddHeaderFooter has already attached to
            // the old object.
            NPOI.OpenXmlFormats.Wordprocessing.CT_SectPr s = new NPOI.OpenXmlFormats.Wordprocessing.CT_SectPr();
            s.pgSz.orient = NPOI.OpenXmlFormats.Wordprocessing.ST_PageOrientation.landscape;
            s.pgSz.w = 16840;
            s.pgSz.h = 11900;
            document.Document.body.sectPr = s;

            AddSubTitle("設備稼動績效");
            // 添加表格數據
            foreach (System.Data.DataTable dt in CapabilityTableSet.Tables)
            {
                // 報告中標題
                AddSubTitle(dt.TableName);

                // 資料欄位數和列數
                int ColumnCounts = dt.Columns.Count;
                int RowCounts = dt.Rows.Count;
                int TablePxLength = 12000;
                ulong RowHeight = 300;
                // Throws DivideByZeroException for a DataTable with no columns.
                int TablePixLength = TablePxLength / ColumnCounts;

                // 每24列分成一個表格
                int column = dt.Rows.Count;
                // Rows are split into tables of at most 24 data rows: 50 rows give ceil(50/24) = 3
                // tables with rows 1–24, 25–48 and 49–50; zero rows give no table, only the
                // subtitle.
                int numTable = (int)Math.Ceiling(column * 1.0 / 24.0);
                for (int n = 0; n < numTable; n++)
                {
                    int i1 = n * 24 + 1;
                    int i2 = (n + 1) * 24;
                    if(i2 > column)
                    {
                        i2 = column;
                    }
          
                    // Each chunk gets its own table with its own header row, so the column names
                    // repeat above every block of 24 rows.
                    XWPFTable table = document.CreateTable(1, ColumnCounts);

                    CT_Tbl cttbl = document.Document.body.GetTblArray().Last();

                    // 整個表格在橫向對齊方式
                    cttbl.AddNewTblPr().jc = new NPOI.OpenXmlFormats.Wordprocessing.CT_Jc();
                    cttbl.AddNewTblPr().jc.val = NPOI.OpenXmlFormats.Wordprocessing.ST_Jc.left;
                    cttbl.AddNewTblPr().AddNewTblW().w = TablePxLength.ToString(); // 表格寬度
                    cttbl.AddNewTblPr().AddNewTblW().type = NPOI.OpenXmlFormats.Wordprocessing.ST_TblWidth.dxa;

                    // 整個表格的高度
                    table.GetRow(0).GetCTRow().AddNewTrPr().AddNewTrHeight().val = RowHeight;

                    for (int i = 0; i < ColumnCounts; i++)
                    {
                        // 試算表格欄位寬度 
                        NPOI.OpenXmlFormats.Wordprocessing.CT_TcPr p = table.GetRow(0).GetCell(i).GetCTTc().AddNewTcPr();
                        p.tcW = new NPOI.OpenXmlFormats.Wordprocessing.CT_TblWidth();
                        p.tcW.type = NPOI.OpenXmlFormats.Wordprocessing.ST_TblWidth.dxa;

                        // 添加欄位標題
                        NPOI.OpenXmlFormats.Wordprocessing.CT_P ctp = new NPOI.OpenXmlFormats.Wordprocessing.CT_P();
                        // The header text goes into a separately built 9-point paragraph that
                        // SetParagraph places in the cell, which lets the font size be set.
                        XWPFParagraph p1 = new XWPFParagraph(ctp, table.Body);
                        var run = p1.CreateRun();
                        run.FontSize = 9;
                        run.SetText(dt.Columns[i].ColumnName);
                        table.GetRow(0).GetCell(i).SetParagraph(p1);
                    }

                    // newIdx is the row index inside the current table and restarts at 1 for each
                    // chunk, while rw keeps counting through the whole DataTable;
                    // table.GetRow(newIdx) is the row just appended.
                    int newIdx = 1;
                    // 時間表格內容
                    for (int rw = i1; rw <= i2; rw++)
                    {
                        NPOI.OpenXmlFormats.Wordprocessing.CT_Row CTrow = new NPOI.OpenXmlFormats.Wordprocessing.CT_Row();
                        NPOI.XWPF.UserModel.XWPFTableRow row = new XWPFTableRow(CTrow, table);
                        table.AddRow(row);
                        CTrow.AddNewTrPr().AddNewTrHeight().val = RowHeight;
                        for (int c = 0; c < ColumnCounts; c++)
                        {
                            XWPFTableCell cell = row.AddNewTableCell();

                            string queryStr = dt.Rows[rw - 1][c].ToString();

                            NPOI.OpenXmlFormats.Wordprocessing.CT_P ctp = new NPOI.OpenXmlFormats.Wordprocessing.CT_P();
                            XWPFParagraph p1 = new XWPFParagraph(ctp, table.Body);
                            var run = p1.CreateRun();
                            run.FontSize = 8;
                            // Cp cells below 1.33 are shown in red; the DBNull test comes first so
                            // the cast only sees real values, and those must be boxed floats for
                            // it to succeed.
                            if (dt.Columns[c].ColumnName == "Cp" && dt.Rows[rw - 1][c] !=DBNull.Value && (float)(dt.Rows[rw - 1][c]) < 1.33)
                                run.SetColor("red");
                            // 機台編號 values longer than 20 characters are cut to their first 20;
                            // every other cell is written in full.
                            if (dt.Columns[c].ColumnName == "機台編號" && queryStr.Length>20)
                                run.SetText(queryStr.Substring(0, 20));
                            else
                                run.SetText(queryStr);
                            table.GetRow(newIdx).GetCell(c).SetParagraph(p1);
                        }
                        newIdx++;
                    }
                    // 表格段落結束
                    document.CreateParagraph().IsPageBreak = true;
                }
            }
        }

        /// <summary>
        /// Adds one paragraph per picture path; titles are used only when PictureTitle has at least
        /// as many entries as PicturePath, otherwise every picture goes in untitled.
        /// </summary>
        public void AddPictrures(string[] PicturePath, string[] PictureTitle = null, bool OnePicOnePage = true)
        {
            ParagraphAlignment align = ParagraphAlignment.LEFT;
            FileStream fs = null;
            // 添加每一個選中的圖像
            for (int i = 0; i < PicturePath.Length; i++)
            {
                XWPFParagraph paragraph = document.CreateParagraph();
                paragraph.Alignment = ParagraphAlignment.LEFT;
                XWPFRun run = paragraph.CreateRun();

                // 指定圖表標題
                if (PictureTitle != null && PictureTitle.Length >= PicturePath.Length)
                {
                    run.FontSize = 14;
                    run.SetColor("blue");
                    run.SetUnderline(UnderlinePatterns.Single);
                    run.SetText(PictureTitle[i]);
                    run = paragraph.CreateRun();
                }

                // 取得圖表長寬，並計算因維持與報告框架一致所進行的縮放比例
                System.Drawing.Image image = System.Drawing.Image.FromFile(PicturePath[i]);
                int ReportX = 576;
                int width = image.Width;
                int height = image.Height;
                // A picture wider than 576 px is scaled down with its aspect ratio kept, so
                // 1152×800 becomes 576×400; narrower pictures keep their size, and height has no
                // limit of its own.
                if (width > ReportX)
                {
                    height = (int)((height * ReportX * 1.0) / (width * 1.0));
                    width = ReportX;
                }
                // The image was loaded only to read its pixel size and is released before the file
                // is opened again as a stream for NPOI.
                image.Dispose();

                // 報告加入圖片
                fs = new FileStream(PicturePath[i], FileMode.Open, FileAccess.Read);
                run = paragraph.CreateRun();
                string filename = Path.GetFileNameWithoutExtension(PicturePath[i]);
                // The size is passed as pixels × 10000, the type is given as BMP whatever the file
                // format, and the file name without its extension becomes the picture's name.
                run.AddPicture(fs, (int)NPOI.XWPF.UserModel.PictureType.BMP, filename, width * 10000, height * 10000);
                // Breaks go only between pictures and never after the last one: a page break when
                // OnePicOnePage is set, otherwise a line break in the same paragraph.
                if (i < PicturePath.Length - 1)
                {
                    if (OnePicOnePage) run.AddBreak(BreakType.PAGE);
                    else               run.AddCarriageReturn();
                } 
                // Each stream is closed once its picture has been added; the Dispose after the
                // loop acts only on the last one.
                fs.Close();
            }
            if (fs != null) fs.Dispose();
        }

        /// <summary>
        /// 在footer中置入版本訊息
        /// </summary>
        /// <param name="CalreraVersion"></param>
        public void AddHeaderFooter(string CalreraVersion)
        {
            // 设置页面区段
            if (document.Document.body.sectPr == null)
                document.Document.body.sectPr = new NPOI.OpenXmlFormats.Wordprocessing.CT_SectPr();
            // The footer reference is added to whatever section object the body holds at this
            // moment; a later AddCapabilityTables replaces that object and the reference with it.
            NPOI.OpenXmlFormats.Wordprocessing.CT_SectPr headerFooterPolicy = document.Document.body.sectPr;

            // The footer content is one right-aligned paragraph with the version text placed after
            // a fixed prefix.
            NPOI.OpenXmlFormats.Wordprocessing.CT_Ftr _footer = new NPOI.OpenXmlFormats.Wordprocessing.CT_Ftr();

            NPOI.OpenXmlFormats.Wordprocessing.CT_P a1 = _footer.AddNewP();
            a1.AddNewPPr().AddNewJc().val = NPOI.OpenXmlFormats.Wordprocessing.ST_Jc.right;
            a1.AddNewR().AddNewT().Value = "NEDA版本:" + CalreraVersion + " ";

            //创建一个页脚关系对象
            NPOI.XWPF.UserModel.XWPFRelation xWPFRelation = NPOI.XWPF.UserModel.XWPFRelation.FOOTER;
            //在word中创建页脚
            NPOI.XWPF.UserModel.XWPFFooter footer = (XWPFFooter)document.CreateRelationship(xWPFRelation, NPOI.XWPF.UserModel.XWPFFactory.GetInstance(), document.FooterList.Count + 1);
            footer.SetHeaderFooter(_footer);
            //引用该页脚
            NPOI.OpenXmlFormats.Wordprocessing.CT_HdrFtrRef ct_HdrFtr = headerFooterPolicy.AddNewFooterReference();
            //设置为默认页脚
            ct_HdrFtr.type = NPOI.OpenXmlFormats.Wordprocessing.ST_HdrFtr.@default;
            ct_HdrFtr.id = footer.GetPackageRelationship().Id;
        }

        /// <summary>
        /// Save the document
        /// </summary>
        public void Save()
        {
            try
            {
                // FileMode.Create makes a new file at ReportFile or truncates the existing one
                // before the package is written into it.
                using (FileStream sw = new FileStream(this.ReportFile, FileMode.Create, FileAccess.Write))
                {
                    this.document.Write(sw);
                    sw.Close();
                    sw.Dispose();
                }
            }
            catch (Exception ex)
            {
                // Any failure while opening or writing the file is passed back to the caller.
                throw ex;
            }
        }

        /// <summary>
        /// Release
        /// </summary>
        public void Dispose()
        {
            // Closes the document without writing anything, so Save has to be called before
            // Dispose.
            this.document.Close();
        }
    }
}
