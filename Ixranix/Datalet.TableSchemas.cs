/*
 * Builds the empty in-memory table layouts that the Datalet control works with, one method per
 * layout, each adding a fixed, ordered set of typed columns to a new DataTable. Every method
 * returns a fresh table with no rows, so two calls give two independent tables. Before returning,
 * each method sets a different Datalet flag to true, so the flag records only that the layout was
 * built, not that any data was read into it. Some layouts are keyed on 开发人员编号 and some have no
 * key, which decides whether duplicate rows are accepted later.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Web.Services;
using NPOI.HSSF.UserModel;
using NPOI.XSSF.UserModel;

namespace Ixranix
{
    public partial class Datalet : Control
    {

        /// <summary>
        /// Builds a 19-column layout. The order of the Add calls fixes each column's ordinal, so
        /// any code that reads or writes by index depends on this sequence.
        /// </summary>
        private DataTable CreateDetailSchema()
        {
            DataTable Table1 = new DataTable();
            Table1.Columns.Add("开发人员编号", typeof(System.Int64));
            Table1.Columns.Add("证书编码", typeof(System.Int32));
            Table1.Columns.Add("证件类型", typeof(System.Int32));
            Table1.Columns.Add("HEAD_NUM", typeof(System.Double));
            Table1.Columns.Add("SITE_NUM", typeof(System.Double));
            Table1.Columns.Add("TEST_NUM", typeof(System.UInt32));
            Table1.Columns.Add("可视", typeof(System.Char));
            Table1.Columns.Add("EXEC_CNT", typeof(System.UInt32));
            Table1.Columns.Add("FAIL_CNT", typeof(System.UInt32));
            Table1.Columns.Add("证书有效期从", typeof(System.UInt32));
            Table1.Columns.Add("TEST_TXT", typeof(System.String));
            Table1.Columns.Add("证书有效期到", typeof(System.String));
            Table1.Columns.Add("次数", typeof(System.String));
            Table1.Columns.Add("庁级机关考试合格", typeof(System.Double));
            Table1.Columns.Add("庁级机关考试合格证有效期从", typeof(System.Single));
            Table1.Columns.Add("庁级机关考试合格证有效期到", typeof(System.Single));
            Table1.Columns.Add("开发经验证明", typeof(System.Single));
            Table1.Columns.Add("开发经验有效期从", typeof(System.Single));
            Table1.Columns.Add("开发经验有效期到", typeof(System.Single));
            // Setting a primary key makes 开发人员编号 unique and non-null, so adding a second row with
            // the same value throws a ConstraintException. It also enables lookups through
            // Rows.Find. Here the key is Int64.
            Table1.PrimaryKey = new DataColumn[] { Table1.Columns["开发人员编号"] };
            // The flag is raised while the table is still empty. It stays true on repeated calls,
            // and nothing in this method clears it.
            TestCountLoaded = true;
            return Table1;
        }


        /// <summary>
        /// This is the only public builder and the only one that names its table, using the
        /// caller's TableName, so several such tables can be told apart by name.
        /// </summary>
        public DataTable CreateTestInfo(string TableName)
        {
            DataTable Table1 = new DataTable(TableName);
            Table1.Columns.Add("开发人员编号", typeof(System.Int32));
            Table1.Columns.Add("TEST_NUM", typeof(System.UInt32));
            Table1.Columns.Add("TEST_NAME", typeof(System.String));
            Table1.Columns.Add("可用", typeof(System.String));
            Table1.Columns.Add("TEST_TYP", typeof(System.Char));
            Table1.Columns.Add("文本", typeof(System.Single));
            Table1.Columns.Add("位置", typeof(System.Single));
            Table1.Columns.Add("size", typeof(System.Single));
            Table1.Columns.Add("LO_LIMIT", typeof(System.Single));
            Table1.Columns.Add("HI_LIMIT", typeof(System.Single));
            Table1.Columns.Add("UNITS", typeof(System.String));
            Table1.Columns.Add("fontFamily", typeof(System.Boolean));
            Table1.Columns.Add("anChor", typeof(System.Boolean));
            // The key column here is Int32, while the detail and part layouts key the same column
            // name as Int64. Values copied between these tables must fit in 32 bits, or the
            // conversion fails.
            Table1.PrimaryKey = new DataColumn[] { Table1.Columns["开发人员编号"]  };
            // As with the other builders, the flag means only that the empty layout exists.
            TestInfoTablesLoaded = true;
            return Table1;
        }

        /// <summary>
        /// Builds a 22-column layout with no primary key, so duplicate 开发人员编号 values are accepted
        /// and rows can only be found by scanning or filtering. START_T and FINISH_T are typed
        /// DateTime, so values stored there must convert to DateTime.
        /// </summary>
        private DataTable CreateExtendedSchema()
        {
            DataTable Table1 = new DataTable();
            Table1.Columns.Add("开发人员编号", typeof(System.Int32));
            Table1.Columns.Add("证书编码", typeof(System.Int32));
            Table1.Columns.Add("LOT_ID", typeof(System.String));
            Table1.Columns.Add("HEAD_NUM", typeof(System.Double));
            Table1.Columns.Add("考试等级分数", typeof(System.Double));
            Table1.Columns.Add("START_T", typeof(System.DateTime));
            Table1.Columns.Add("WAFER_ID", typeof(System.String));
            Table1.Columns.Add("FINISH_T", typeof(System.DateTime));
            Table1.Columns.Add("PART_CNT", typeof(System.UInt32));
            Table1.Columns.Add("RTST_CNT", typeof(System.UInt32));
            Table1.Columns.Add("ABRT_CNT", typeof(System.UInt32));
            Table1.Columns.Add("GOOD_CNT", typeof(System.UInt32));
            Table1.Columns.Add("FUNC_CNT", typeof(System.UInt32));
            Table1.Columns.Add("FABWF_ID", typeof(System.String));
            Table1.Columns.Add("FRAME_ID", typeof(System.String));
            Table1.Columns.Add("MASK_ID", typeof(System.String));
            Table1.Columns.Add("USR_DESC", typeof(System.String));
            Table1.Columns.Add("EXC_DESC", typeof(System.String));
            Table1.Columns.Add("领取时间", typeof(System.Int64));
            Table1.Columns.Add("领证人", typeof(System.Int64));
            Table1.Columns.Add("证书发放日期", typeof(System.Int64));
            Table1.Columns.Add("问题描述", typeof(System.Int64));
            // The flag is set with no rows added.
            WaferInfoLoaded = true;
            return Table1;
        }
        /// <summary>
        /// Builds a 10-column layout. Most of its columns are UInt32, so a negative value stored
        /// into them fails conversion instead of being kept.
        /// </summary>
        private DataTable CreatePartSchema()
        {
            DataTable Table1 = new DataTable();
            Table1.Columns.Add("开发人员编号", typeof(System.Int64));
            Table1.Columns.Add("证书编码", typeof(System.Int32));
            Table1.Columns.Add("证件类型", typeof(System.Int32));
            Table1.Columns.Add("单位", typeof(System.Double));
            Table1.Columns.Add("参加考试时间", typeof(System.Double));
            Table1.Columns.Add("报名类型", typeof(System.UInt32));
            Table1.Columns.Add("性别", typeof(System.UInt32));
            Table1.Columns.Add("姓名_", typeof(System.UInt32));
            Table1.Columns.Add("地市", typeof(System.UInt32));
            Table1.Columns.Add("部门", typeof(System.UInt32));
            // The key matches the detail layout's Int64 key. A duplicate 开发人员编号 is therefore
            // rejected here in the same way.
            Table1.PrimaryKey = new DataColumn[] { Table1.Columns["开发人员编号"] };
            PartCountLoaded = true;
            return Table1;
        }

        /// <summary>
        /// Builds a 21-column layout that has no 开发人员编号 column and no key. Its rows cannot be
        /// matched by that column or found with Rows.Find.
        /// </summary>
        private DataTable CreateStatsSchema()
        {
            DataTable Table1 = new DataTable();
            // 证书编码 is the only integer column. Two columns are Double, and every other column from
            // 参加考试时间 onward is a String, so dates in this layout are kept as text, not as
            // DateTime.
            Table1.Columns.Add("证书编码", typeof(System.Int32));
            Table1.Columns.Add("单位", typeof(System.Double));
            Table1.Columns.Add("考试等级分数", typeof(System.Double));
            Table1.Columns.Add("成绩等级", typeof(System.Double));
            Table1.Columns.Add("参加考试时间", typeof(System.String));
            Table1.Columns.Add("审核人", typeof(System.String));
            Table1.Columns.Add("是否正稿", typeof(System.String));
            Table1.Columns.Add("是否虚拟", typeof(System.String));
            Table1.Columns.Add("证书类型", typeof(System.String));
            Table1.Columns.Add("角色", typeof(System.String));
            Table1.Columns.Add("考试类型", typeof(System.String));
            Table1.Columns.Add("证书号", typeof(System.String));
            Table1.Columns.Add("证书发证时间", typeof(System.String));
            Table1.Columns.Add("证书有效期开始日期", typeof(System.String));
            Table1.Columns.Add("证书有效期结束日期", typeof(System.String));
            Table1.Columns.Add("证书名称", typeof(System.String));
            Table1.Columns.Add("证书发证机关", typeof(System.String));
            Table1.Columns.Add("是否采集", typeof(System.String));
            Table1.Columns.Add("成绩有效期开始", typeof(System.String));
            Table1.Columns.Add("成绩是否已计入继续教育", typeof(System.String));
            Table1.Columns.Add("成绩有效期结束", typeof(System.String));
            // SiteInfoLoaded plays the same role for this layout as the flags set by the other Create
            // methods.
            SiteInfoLoaded = true;
            // The caller gets the empty table. Filling it is left to other code.
            return Table1;
        }

    }


}
