/*
 * Builds a Word .docx report in memory with NPOI's XWPF model and writes it to the path in
 * ReportFile when Save is called. Every method adds to the single XWPFDocument held in _Report, so
 * content appears in the same order as the calls. The private helpers AddTextParagraph and
 * AddLineList create styled paragraphs and runs for the title, subtitle and text-block methods.
 * The table methods turn each DataTable of a DataSet into a subtitle, a Word table with one header
 * row plus one row per data row, and an empty paragraph after it. AddCapabilityTables replaces the
 * body's section properties, while AddHeaderFooter attaches its footer reference to whatever
 * section properties exist when it runs, so a footer added before AddCapabilityTables is no longer
 * referenced.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Data;

using NPOI.XWPF.UserModel;
using NPOI.OpenXmlFormats.Wordprocessing;

namespace Ixranix.ExportUtil
{
    /// <summary>
    /// 报表生成器
    /// </summary>
    public class ReportBuilder : IDisposable
    {
        /// <summary>
        /// 构建Word类
        /// </summary>
        /// <param name="DocxFile">报表保存路径</param>
        public ReportBuilder(string DocxFile)
        {
            // Only the path is kept here; nothing touches the disk until Save.
            ReportFile = DocxFile;
            _Report = new XWPFDocument();

            // Page sizes are in twentieths of a point (twips): 16838 x 11906 twips is 297 mm x 210
            // mm, so the width is the long side of the A4 sheet.
            CT_SectPr _sectPr = new CT_SectPr();

            //设置为A4纸大小
            _sectPr.pgSz.w = 16838;//设置宽度
            _sectPr.pgSz.h = 11906;//设置高度

            // Assigning a new object replaces any section properties the fresh document had.
            _Report.Document.body.sectPr = _sectPr;

        }
        /// <summary>
        /// Word文档保存路径
        /// </summary>
        public string ReportFile
        {
            get;set;
        }
        /// <summary>
        /// Word文档图标
        /// </summary>
        public string ReportIcon
        {
            get; set;
        }
        /// <summary>
        /// 添加段落
        /// </summary>
        /// <param name="Text"></param>
        /// <param name="bold"></param>
        /// <param name="fontsize"></param>
        /// <param name="fontcolor"></param>
        /// <param name="alignment"></param>
        /// <param name="newline"></param>
        /// <returns></returns>
        private XWPFParagraph AddTextParagraph(string Text, bool bold = false, int fontsize = 12, string fontcolor = "#000000", ParagraphAlignment alignment = ParagraphAlignment.CENTER, bool newline=true)
        {
            // CreateParagraph appends at the end of the body; one run carries all of the font
            // settings, and the color string is passed on exactly as the caller gives it.
            XWPFParagraph _SubTitleParagraph = _Report.CreateParagraph();
            _SubTitleParagraph.Alignment = alignment;
            XWPFRun _SubTitleParagraphRun = _SubTitleParagraph.CreateRun();
            _SubTitleParagraphRun.FontSize = fontsize;
            _SubTitleParagraphRun.IsBold = bold;
            _SubTitleParagraphRun.SetColor(fontcolor);
            _SubTitleParagraphRun.SetText(Text);
            // The carriage return is a line break inside the same paragraph, so AddLineList runs
            // added to the returned paragraph start on the next line.
            if(newline)
                _SubTitleParagraphRun.AddCarriageReturn();
            return _SubTitleParagraph;
        }
        /// <summary>
        /// 添加段线列表
        /// </summary>
        /// <param name="paragraph"></param>
        /// <param name="TextList"></param>
        /// <param name="fontsize"></param>
        /// <param name="fontcolor"></param>
        private void AddLineList(XWPFParagraph paragraph,List<string> TextList, int fontsize = 9, string fontcolor = "#000000")
        {
            // A null or empty list adds no runs. Each string gets its own run followed by a break,
            // so the lines stack inside the caller's paragraph, with a trailing break after the
            // last one.
            if (TextList != null)
            {
                //遍历列表
                foreach (string text in TextList)
                {
                    //创建文本栏
                    XWPFRun _SubTitleParagraphRun = paragraph.CreateRun();
                    _SubTitleParagraphRun.FontSize = fontsize;
                    _SubTitleParagraphRun.IsBold = false;
                    _SubTitleParagraphRun.SetColor(fontcolor);
                    //设置文本
                    _SubTitleParagraphRun.SetText(text);
                    //换行
                    _SubTitleParagraphRun.AddCarriageReturn();
                }
            }
        }
        /// <summary>
        /// 添加数据表格集
        /// </summary>
        /// <param name="TableSet"></param>
        private void AddTables(DataSet TableSet)
        {
            //遍历该DataSet下的所有数据表
            foreach (DataTable _table in TableSet.Tables)
            {
                // Each DataTable produces a subtitle, a table, and then an empty paragraph so that
                // consecutive tables stay separate.
                AddSubTitle(_table.TableName);
                //表格列数
                int cols = _table.Columns.Count;
                //表格行数： DataTable行数 + 表头1行
                int rows = _table.Rows.Count;
                //表格总宽度
                int TableWidth = 8400;
                // Row height in twips; 300 twips is 15 points.
                int height = 300;
                // A DataTable with no columns makes this division throw DivideByZeroException
                // after the subtitle has already been added.
                int width = TableWidth / cols;

                //创建表格
                XWPFTable _table_ConditionNumber = _Report.CreateTable(1, cols);
                // CreateTable appends to the end of the body, so the last CT_Tbl in the body is
                // the table just created; its low-level properties get left justification and a
                // total width of 8400 twips (dxa).
                CT_Tbl _table_table_ConditionNumber = _Report.Document.body.GetTblArray().Last();

                _table_table_ConditionNumber.AddNewTblPr().jc = new CT_Jc();
                _table_table_ConditionNumber.AddNewTblPr().jc.val = ST_Jc.@left;//表格居左

                _table_table_ConditionNumber.AddNewTblPr().AddNewTblW().w = TableWidth.ToString();
                _table_table_ConditionNumber.AddNewTblPr().AddNewTblW().type = ST_TblWidth.dxa;           

                _table_ConditionNumber.GetRow(0).GetCTRow().AddNewTrPr().AddNewTrHeight().val = (ulong)height;

                //创建表头
                for (int i = 0; i < cols; i++)
                {
                    // Header cells get a dxa width element with no width value, and the header
                    // text is the DataTable column name.
                    CT_TcPr TcPr = _table_ConditionNumber.GetRow(0).GetCell(i).GetCTTc().AddNewTcPr();
                    TcPr.tcW = new CT_TblWidth();
                    TcPr.tcW.type = ST_TblWidth.dxa;
                    _table_ConditionNumber.GetRow(0).GetCell(i).SetText(_table.Columns[i].ColumnName);
                }

                // Table row i holds DataTable row i - 1 because row 0 is the header; with zero
                // data rows the table keeps only its header.
                for (int i = 1; i <= rows; i++)
                {
                    CT_Row _row = new CT_Row();
                    XWPFTableRow _table_row = new XWPFTableRow(_row, _table_ConditionNumber);
                    _table_ConditionNumber.AddRow(_table_row);
                    _row.AddNewTrPr().AddNewTrHeight().val = (ulong)height;
                    for (int j = 0; j < cols; j++)
                    {
                        XWPFTableCell _table_row_cell = _table_row.AddNewTableCell();
                        // Cells are filled through GetRow(i).GetCell(j) on the row just added; a
                        // DBNull value becomes an empty string through ToString.
                        _table_ConditionNumber.GetRow(i).GetCell(j).SetText(_table.Rows[i - 1][j].ToString());
                    }
                }
                _Report.CreateParagraph();
            }
        }
        /// <summary>
        /// 添加标题
        /// </summary>
        /// <param name="title"></param>
        public void AddTitle(string title)
        {
            // The title has no trailing break. The timestamp paragraph uses DateTime.Now in the
            // current culture's default format.
            AddTextParagraph(title, true, 18,"#FFFFFF", ParagraphAlignment.CENTER, false);
            AddTextParagraph("生成时间：" + DateTime.Now.ToString(), false, 9, "#FFFFFF", ParagraphAlignment.LEFT);
        }
        /// <summary>
        /// 添加副格标题
        /// </summary>
        /// <param name="title"></param>
        public void AddSubTitle(string title)
        {
            // Also used by the table methods to label each table.
            AddTextParagraph(title, false, 12, "#FFFFFF",ParagraphAlignment.LEFT, false);
        }
        /// <summary>
        /// 添加文字列表
        /// </summary>
        /// <param name="Title"></param>
        /// <param name="TextList"></param>
        public void AddTextBlock(string Title, List<string> TextList)
        {
            // The title paragraph keeps its trailing break, so the 9-point list lines begin below
            // it within the same paragraph.
            XWPFParagraph _TextTitleParagraph = AddTextParagraph(Title, false, 12, "#FFFFFF", ParagraphAlignment.LEFT);
            AddLineList(_TextTitleParagraph,TextList, 9, "#FFFFFF");
        }
        /// <summary>
        /// 添加条件单表格集
        /// </summary>
        /// <param name="ParetoTableSet"></param>
        public void AddParetoTables(DataSet ParetoTableSet)
        {
            // Header widths in twips, indexed by column 0 through cols inclusive. Five entries fit
            // tables of at most four data columns plus the bar column.
            int[] colwidth = new int[] { 1000, 3000, 1000, 1000, 2000 };

            //遍历该DataSet下的所有数据表
            foreach (DataTable _table in ParetoTableSet.Tables)
            {
                AddSubTitle("条件单表格-" + _table.TableName);
                //表格列数
                int cols = _table.Columns.Count;
                //表格行数： DataTable行数 + 表头1行
                int rows = _table.Rows.Count;
                //表格总宽度
                int TableWidth = 8000;
                int height = 300;
                int width = TableWidth / cols;

                //创建表格
                XWPFTable _table_ConditionNumber = _Report.CreateTable(1, cols + 1);
                CT_Tbl _table_table_ConditionNumber = _Report.Document.body.GetTblArray().Last();

                _table_ConditionNumber.GetRow(0).GetCTRow().AddNewTrPr().AddNewTrHeight().val = (ulong)height;

                _table_table_ConditionNumber.AddNewTblPr().jc = new CT_Jc();
                _table_table_ConditionNumber.AddNewTblPr().jc.val = ST_Jc.@left;//表格居左

                _table_table_ConditionNumber.AddNewTblPr().AddNewTblW().w = TableWidth.ToString();
                _table_table_ConditionNumber.AddNewTblPr().AddNewTblW().type = ST_TblWidth.dxa;

                _table_ConditionNumber.GetRow(0).GetCTRow().AddNewTrPr().AddNewTrHeight().val = (ulong)height;
                //创建表头
                for (int i = 0; i <= cols; i++)
                {
                    CT_TcPr TcPr = _table_ConditionNumber.GetRow(0).GetCell(i).GetCTTc().AddNewTcPr();
                    TcPr.tcW = new CT_TblWidth();
                    TcPr.tcW.w = colwidth[i].ToString();
                    TcPr.tcW.type = ST_TblWidth.dxa;
                    if (i < cols)
                        _table_ConditionNumber.GetRow(0).GetCell(i).SetText(_table.Columns[i].ColumnName);
                    else
                        _table_ConditionNumber.GetRow(0).GetCell(i).SetText("柏拉图");
                }
                //构建条件单表格所有行
                for (int i = 1; i <= rows; i++)
                {
                    CT_Row _row = new CT_Row();
                    XWPFTableRow _table_row = new XWPFTableRow(_row, _table_ConditionNumber);
                    _table_ConditionNumber.AddRow(_table_row);
                    _row.AddNewTrPr().AddNewTrHeight().val = (ulong)height;
                    //遍历所有列
                    for (int j = 0; j <= cols; j++)
                    {
                        XWPFTableCell _table_row_cell = _table_row.AddNewTableCell();
                        //用前几行显示已确认属性
                        if(j<cols)
                            _table_ConditionNumber.GetRow(i).GetCell(j).SetText(_table.Rows[i - 1][j].ToString());
                        else
                        {
                            //用最后一列显示柏拉图
                            float rate = (float)_table.Rows[i - 1][j - 1] * 20/100;
                            // The bar length is the row's last data column divided by 5, which
                            // must be a boxed float for the cast to work. For example, 42 gives
                            // 8.4, which rounds to 8 bars, and 100 gives 20 bars.
                            int points = (int)Math.Round(rate, 0);
                            // Negative values are clamped because PadLeft throws on a negative
                            // total width; such rows get an empty cell.
                            if (points < 0) points = 0;
                            // Padding an empty string yields exactly points '|' characters.
                            _table_ConditionNumber.GetRow(i).GetCell(j).SetText("".PadLeft(points, '|'));
                        }
                    }
                }
                _Report.CreateParagraph();
            }
        }
        /// <summary>
        /// 添加能力表集
        /// </summary>
        /// <param name="CapabilityTableSet"></param>
        public void AddCapabilityTables(DataSet CapabilityTableSet)
        {
            //将本页转为横向
            CT_SectPr _sectPr = new CT_SectPr();
            // No method adds section breaks, so this body-level sectPr governs every page,
            // including content added earlier. It also drops the earlier page size and any footer
            // reference.
            _sectPr.pgSz.orient = ST_PageOrientation.landscape;
            _sectPr.pgSz.w = 16840;
            _sectPr.pgSz.h = 11900;
            _Report.Document.body.sectPr = _sectPr;
            // One heading comes before all of the capability tables; each table then gets its own
            // name subtitle.
            AddSubTitle("能力表格");
            //遍历该DataSet下的所有数据表
            foreach (DataTable _table in CapabilityTableSet.Tables)
            {
                //添加表格名称
                AddSubTitle(_table.TableName);
                //表格列数
                int cols = _table.Columns.Count;
                //表格行数： DataTable行数 + 表头1行
                int rows = _table.Rows.Count;
                //表格总宽度
                int TableWidth = 12000;
                int height = 300;
                // As in AddTables, a table with no columns throws DivideByZeroException here.
                int width = TableWidth / cols;

                //创建表格
                XWPFTable _table_ConditionNumber = _Report.CreateTable(1, cols);
                CT_Tbl _table_table_ConditionNumber = _Report.Document.body.GetTblArray().Last();

                _table_table_ConditionNumber.AddNewTblPr().jc = new CT_Jc();
                _table_table_ConditionNumber.AddNewTblPr().jc.val = ST_Jc.@left;//表格居左

                _table_table_ConditionNumber.AddNewTblPr().AddNewTblW().w = TableWidth.ToString();
                _table_table_ConditionNumber.AddNewTblPr().AddNewTblW().type = ST_TblWidth.dxa;

                _table_ConditionNumber.GetRow(0).GetCTRow().AddNewTrPr().AddNewTrHeight().val = (ulong)height;

                //创建表头
                for (int i = 0; i < cols; i++)
                {
                    // Header text goes through an explicit paragraph and run so it can be set to 9
                    // points; SetParagraph places that paragraph in the cell.
                    CT_TcPr TcPr = _table_ConditionNumber.GetRow(0).GetCell(i).GetCTTc().AddNewTcPr();
                    TcPr.tcW = new CT_TblWidth();
                    TcPr.tcW.type = ST_TblWidth.dxa;
                    CT_P _p = new CT_P();
                    XWPFParagraph _xp = new XWPFParagraph(_p, _table_ConditionNumber.Body);
                    XWPFRun _run = _xp.CreateRun();
                    _run.FontSize = 9;                    
                    _run.SetText(_table.Columns[i].ColumnName);
                    _table_ConditionNumber.GetRow(0).GetCell(i).SetParagraph(_xp);
                }

                for (int i = 1; i <= rows; i++)
                {
                    CT_Row _row = new CT_Row();
                    XWPFTableRow _table_row = new XWPFTableRow(_row, _table_ConditionNumber);
                    _table_ConditionNumber.AddRow(_table_row);
                    _row.AddNewTrPr().AddNewTrHeight().val = (ulong)height;
                    for (int j = 0; j < cols; j++)
                    {
                        XWPFTableCell _table_row_cell = _table_row.AddNewTableCell();

                        // A DBNull value turns into an empty string here.
                        string value = _table.Rows[i - 1][j].ToString();
                        CT_P _p = new CT_P();
                        XWPFParagraph _xp = new XWPFParagraph(_p,_table_ConditionNumber.Body);
                        XWPFRun _run = _xp.CreateRun();
                        // Data cells use 8 points. Cpk cells below 1.33 turn red; the DBNull check
                        // comes first so that empty cells skip the float cast.
                        _run.FontSize = 8;
                        //添加Cpk赋字体颜色
                        if(_table.Columns[j].ColumnName == "Cpk" && _table.Rows[i - 1][j] !=DBNull.Value && (float)_table.Rows[i - 1][j] < 1.33)
                            _run.SetColor("#ff0000");
                        // Values in that column longer than 20 characters are cut to their first
                        // 20 UTF-16 characters.
                        if(_table.Columns[j].ColumnName == "测量介质" && value.Length>20)
                            _run.SetText(value.Substring(0,20));
                        else
                            _run.SetText(value);
                        _table_ConditionNumber.GetRow(i).GetCell(j).SetParagraph(_xp);
                    }
                }
                // The empty paragraph separates this table from the next subtitle.
                _Report.CreateParagraph();
            }
        }
        /// <summary>
        /// 添加单张图像
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="PictureTitle"></param>
        /// <param name="w"></param>
        /// <param name="h"></param>
        public void AddPictrure(MemoryStream stream, string PictureTitle, double w, double h)
        {
            // The caption is left aligned, 14 points, colored and underlined, with the picture in
            // a later run of the same paragraph.
            XWPFParagraph _SubTitleParagraph = _Report.CreateParagraph();
            _SubTitleParagraph.Alignment = ParagraphAlignment.LEFT;
            XWPFRun _SubTitleParagraphRun = _SubTitleParagraph.CreateRun();
            _SubTitleParagraphRun.FontSize = 14;
            _SubTitleParagraphRun.SetColor("#22b8e6");
            _SubTitleParagraphRun.SetUnderline(UnderlinePatterns.Single);
            _SubTitleParagraphRun.SetText(PictureTitle);
            _SubTitleParagraphRun = _SubTitleParagraph.CreateRun();
            // Sizes are truncated toward zero and then multiplied by 10000 to give the EMU values
            // AddPicture expects (914400 EMU per inch). For example, w = 576 gives 5,760,000 EMU,
            // about 6.3 inches.
            int rw = (int)w;
            int rh = (int)h;
            _SubTitleParagraphRun = _SubTitleParagraph.CreateRun();
            _SubTitleParagraphRun.AddPicture(stream, (int)NPOI.XWPF.UserModel.PictureType.BMP, "",rw * 10000, rh * 10000);
            _SubTitleParagraphRun.AddCarriageReturn();
            // The caller's stream is disposed here and cannot be reused after this call.
            stream.Dispose();
        }
        /// <summary>
        /// 添加多表图像
        /// </summary>
        /// <param name="PicturePath"></param>
        /// <param name="PictureTitle"></param>
        /// <param name="OnePicOnePage"></param>
        public void AddPictrures(string[] PicturePath,string[] PictureTitle=null, bool OnePicOnePage = true)
        {
            FileStream file = null;
            // Each path gets its own centered paragraph holding an optional caption and the
            // picture.
            for (int i = 0; i < PicturePath.Length; i++)
            {
                XWPFParagraph _SubTitleParagraph = _Report.CreateParagraph();
                _SubTitleParagraph.Alignment = ParagraphAlignment.CENTER;
                XWPFRun _SubTitleParagraphRun = _SubTitleParagraph.CreateRun();
                // Captions are used only when the title array has at least as many entries as
                // paths; otherwise no picture gets a caption.
                if (PictureTitle != null && PictureTitle.Length >= PicturePath.Length)
                {
                    _SubTitleParagraphRun.FontSize = 14;
                    _SubTitleParagraphRun.SetColor("#22b8e6");
                    _SubTitleParagraphRun.SetUnderline(UnderlinePatterns.Single);
                    _SubTitleParagraphRun.SetText(PictureTitle[i]);
                    _SubTitleParagraphRun = _SubTitleParagraph.CreateRun();
                }
                // The image is loaded only to read its pixel size and is disposed before the file
                // is reopened as a stream.
                Image image = Image.FromFile(PicturePath[i]);
                int rw = image.Width;
                int rh = image.Height;
                // Wide images are scaled to 576 pixels with the aspect ratio kept. For example,
                // 1152 x 800 becomes 576 x 400, which gives 5,760,000 x 4,000,000 EMU.
                if (rw > 576)
                {
                    rh = (int)(rh * 576d / rw);
                    rw = 576;
                }
                image.Dispose();
                file = new FileStream(PicturePath[i], FileMode.Open, FileAccess.Read);
                _SubTitleParagraphRun = _SubTitleParagraph.CreateRun();
                // The file name without its extension becomes the picture's name in the document.
                string picFilename= Path.GetFileNameWithoutExtension(PicturePath[i]);
                _SubTitleParagraphRun.AddPicture(file, (int)NPOI.XWPF.UserModel.PictureType.BMP, picFilename, rw * 10000, rh * 10000);
                // Either a page break after each picture or a line break, so pictures share pages.
                if (OnePicOnePage)
                    _SubTitleParagraphRun.AddBreak(BreakType.PAGE);
                else
                    _SubTitleParagraphRun.AddCarriageReturn();
                // Each stream is closed before the next path is opened; the later Dispose applies
                // only to the last stream.
                file.Close();
            }
            if (file != null)
                file.Dispose();
        }
        /// <summary>
        /// 添加标题页脚
        /// </summary>
        /// <param name="FootPrint"></param>
        public void AddHeaderFooter(string FootPrint = "")
        {
            // This keeps any section properties set earlier, such as the page size set in the
            // constructor or in AddCapabilityTables.
            if (_Report.Document.body.sectPr == null)
                _Report.Document.body.sectPr = new CT_SectPr();
            // The footer is built as a single right-aligned paragraph with fixed text.
            CT_SectPr _sectPr = _Report.Document.body.sectPr;
            CT_Ftr ctFooter = new CT_Ftr();
            
            CT_P ctpPage = ctFooter.AddNewP();
            ctpPage.AddNewPPr().AddNewJc().val = ST_Jc.right;
            ctpPage.AddNewR().AddNewT().Value = "本帐号由南京品全检信软件研发有限公司提供技术支持";

            //设置Footer（页脚）
            XWPFRelation _relation = XWPFRelation.FOOTER;
            // Numbering the part FooterList.Count + 1 gives each call the next footer number, and
            // each call adds one more default footer reference.
            XWPFFooter footer = (XWPFFooter)_Report.CreateRelationship(_relation, XWPFFactory.GetInstance(), _Report.FooterList.Count + 1);
            footer.SetHeaderFooter(ctFooter);
            CT_HdrFtrRef ctHdrFtr = _sectPr.AddNewFooterReference();  //设置Footer（页脚）
            ctHdrFtr.type = ST_HdrFtr.@default;//默认显示页脚
            // The reference points to the new footer part through its package relationship id.
            ctHdrFtr.id = footer.GetPackageRelationship().Id;
        }
        /// <summary>
        /// 保存报表
        /// </summary>
        public void Save()
        {
            try
            {
                // FileMode.Create overwrites an existing file at ReportFile, and any I/O exception
                // is passed on to the caller.
                FileStream file = new FileStream(ReportFile, FileMode.Create, FileAccess.Write);
                _Report.Write(file);
                file.Close(); file.Dispose();
            }
            catch(Exception e)
            {
                throw e;
            }
        }

        public void Dispose()
        {
            // Closes the document, so Save has to be called before Dispose.
            _Report.Close();
        }
        /// <summary>
        /// The in-memory document that every method appends to. It is created in the constructor
        /// and written out by Save.
        /// </summary>
        private XWPFDocument _Report;
    }
}
