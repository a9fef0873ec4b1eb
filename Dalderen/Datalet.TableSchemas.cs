/*
 * Builds empty DataTable schemas for mobile-side records: machine faults, an attendance roster,
 * pattern changes, repair process steps, an i2c interface table and a named repair sheet. Each
 * builder adds typed columns in a fixed order, some make itemId the primary key, and each then
 * sets its own boolean field of the class to true before returning a table with no rows. The
 * private builders share no state beyond those flags. CreateTestInfo is public and is the only
 * builder that names its table, using its argument. Rows added later must match these exact column
 * names and types.
 */
using System;
using System.Data;

namespace Dalderen
{
    public partial class Datalet
    {
        /// <summary>
        /// 手机端基本数据表
        /// </summary>
        private DataTable myMachineInfo()
        {
            // Column order here fixes each column's ordinal, so rows filled by position through
            // ItemArray depend on it. Type.GetType("System.String") resolves to typeof(string). A
            // DateTime column rejects text it cannot convert, so setting AppTime to "abc" throws.
            DataTable dtbl = new DataTable();
            dtbl.Columns.Add("itemId", Type.GetType("System.String")); //机组
            dtbl.Columns.Add("Id", Type.GetType("System.String")); //编号
            dtbl.Columns.Add("Des", Type.GetType("System.String")); //所处产线/工序
            dtbl.Columns.Add("System", Type.GetType("System.String"));//系统
            dtbl.Columns.Add("Subsystem", Type.GetType("System.String"));//子系统
            dtbl.Columns.Add("AppTime", Type.GetType("System.DateTime"));//维修时间    
            dtbl.Columns.Add("errCode", Type.GetType("System.String"));//错误码
            dtbl.Columns.Add("errLocation", Type.GetType("System.String"));//错误位置
            dtbl.Columns.Add("Status", Type.GetType("System.String"));//维修进展
            dtbl.Columns.Add("Content", Type.GetType("System.String"));//故障内容

            // Making itemId the key also makes it unique and non-null. A second row with the same
            // itemId throws ConstraintException, so the table holds one row per unit, and
            // Rows.Find(itemId) can look a row up.
            dtbl.PrimaryKey = new DataColumn[] { dtbl.Columns["itemId"] };
            // The flag is set only after the schema is complete, and the table it marks is still
            // empty.
            QR7JGl8ph8 = true;

            return dtbl;
        }

        /// <summary>
        /// 手机端基人员名单数据表
        /// </summary>
        private DataTable myPeopleInfo()
        {
            // The roster sets no primary key, so several rows may share an itemId, for example two
            // people arriving for the same unit.
            DataTable dtbl = new DataTable();
            dtbl.Columns.Add("itemId", Type.GetType("System.String")); //机组
            dtbl.Columns.Add("Id", Type.GetType("System.String")); //编号
            dtbl.Columns.Add("Des", Type.GetType("System.String")); //所处产线/工序
            dtbl.Columns.Add("AppTime", Type.GetType("System.DateTime"));//维修时间               
            dtbl.Columns.Add("System", Type.GetType("System.String"));//系统
            dtbl.Columns.Add("Subsystem", Type.GetType("System.String"));//子系统
            dtbl.Columns.Add("Name", Type.GetType("System.String"));//到场人姓名 
            dtbl.Columns.Add("Professional", Type.GetType("System.String"));//专业属性 
            dtbl.Columns.Add("Business", Type.GetType("System.String"));//所属部门
            dtbl.Columns.Add("Way", Type.GetType("System.String"));//到场方式
            dtbl.Columns.Add("Team", Type.GetType("System.String"));//所属车组
            dtbl.Columns.Add("Telephone", Type.GetType("System.String"));//联系方式
            // Position, Shift and Remark have no inline note. They are plain string columns and
            // may be left as DBNull.
            dtbl.Columns.Add("Position", Type.GetType("System.String"));
            dtbl.Columns.Add("Shift", Type.GetType("System.String"));
            dtbl.Columns.Add("Remark", Type.GetType("System.String"));

            Y69JdsRtqb = true;

            return dtbl;
        }

        /// <summary>
        /// 手机端花纹更换数据表
        /// </summary>
        private DataTable myPatternInfo()
        {
            // The pattern table has no itemId column and no key, so duplicate rows are accepted.
            DataTable dtbl = new DataTable();
            dtbl.Columns.Add("Id", Type.GetType("System.String")); //编号
            dtbl.Columns.Add("System", Type.GetType("System.String")); //系统
            dtbl.Columns.Add("通用", Type.GetType("System.String")); //是否通用换花纹
            dtbl.Columns.Add("OldPatten",Type.GetType("System.String"));  //原花纹
            dtbl.Columns.Add("Subsystem", Type.GetType("System.String")); //子系统
            dtbl.Columns.Add("Updatedto", Type.GetType("System.String"));//新花纹
            dtbl.Columns.Add("NewCode", Type.GetType("System.String"));//新内部型号
            // AppTime is a string column here, unlike in the other tables, so its value is stored
            // as text with no date conversion.
            dtbl.Columns.Add("AppTime", Type.GetType("System.String")); //维修时间
            // The quantity columns through AFZ are all strings, so any arithmetic on them needs
            // parsing first. For example, "3" plus "2" concatenates to "32" rather than summing to
            // 5.
            dtbl.Columns.Add("Num_DKK", Type.GetType("System.String"));//DX0221
            dtbl.Columns.Add("Num_HZP", Type.GetType("System.String"));//DX3120
            dtbl.Columns.Add("Num_HXJ", Type.GetType("System.String"));//第四列焊芯件
            dtbl.Columns.Add("Num_FSD", Type.GetType("System.String"));//BZ-I D98-0014
            dtbl.Columns.Add("Num_JZKFSD", Type.GetType("System.String"));//金属框附属刀
            dtbl.Columns.Add("Num_JZK", Type.GetType("System.String"));//金属框
            dtbl.Columns.Add("Num_JSFSD", Type.GetType("System.String"));//金属附属刀
            dtbl.Columns.Add("fivecolumn", Type.GetType("System.String"));//第五列
            dtbl.Columns.Add("sixcolumn", Type.GetType("System.String"));//第六列焊芯件
            dtbl.Columns.Add("sevencolumn", Type.GetType("System.String"));//第七列
            dtbl.Columns.Add("AFS", Type.GetType("System.String"));//修模量(单位：公斤)
            dtbl.Columns.Add("AFY", Type.GetType("System.String"));//前半模换花纹数量(单位：组)（只有E车能输入）
            dtbl.Columns.Add("AFZ", Type.GetType("System.String"));//后半模换花纹数量(单位：组)（只有E车能输入）

            ppIJj5hUCI = true;

            return dtbl;
        }

        /// <summary>
        /// 手机端维修过程记录数据表
        /// </summary>
        private DataTable myTestInfo()
        {
            // The repair process table holds 19 columns. The feedback and each of three receiving
            // departments is recorded as a name, time and location, although the shape/pattern
            // stage has only a time and a location.
            DataTable dtbl = new DataTable();

            dtbl.Columns.Add("itemId", Type.GetType("System.String")); //机组
            dtbl.Columns.Add("Id", Type.GetType("System.String")); //编号
            dtbl.Columns.Add("Des", Type.GetType("System.String")); //所处产线/工序
            dtbl.Columns.Add("System", Type.GetType("System.String")); //系统
            dtbl.Columns.Add("Subsystem", Type.GetType("System.String"));//子系统
            dtbl.Columns.Add("维修类型", Type.GetType("System.String"));
            dtbl.Columns.Add("所在分系统", Type.GetType("System.String"));
            dtbl.Columns.Add("Engi_Con", Type.GetType("System.String"));//反馈者姓名
            dtbl.Columns.Add("Engi_ConTime", Type.GetType("System.DateTime"));//反馈时间
            dtbl.Columns.Add("EngiConLocation", Type.GetType("System.String"));//反馈地点
            dtbl.Columns.Add("资产编号", Type.GetType("System.String"));
            // The receipt times are DateTime columns. A stage that has not happened yet stays
            // DBNull rather than holding a default date.
            dtbl.Columns.Add("Shape_RevTime", Type.GetType("System.DateTime"));//样式/花纹部接收时间
            dtbl.Columns.Add("ShapeRevLocation", Type.GetType("System.String"));//接收地点
            dtbl.Columns.Add("Operator_Rev", Type.GetType("System.String"));//操控部接受者姓名
            dtbl.Columns.Add("Operator_RevTime", Type.GetType("System.DateTime"));//操控部接收时间
            dtbl.Columns.Add("OperatorRevLocation", Type.GetType("System.String"));//接收地点
            dtbl.Columns.Add("Switch_Rev", Type.GetType("System.String"));//电切部接受者姓名
            dtbl.Columns.Add("Switch_RevTime", Type.GetType("System.DateTime"));//电切部接收时间
            dtbl.Columns.Add("SwitchRevLocation", Type.GetType("System.String"));//接收地点

            // As in the machine table, itemId is the unique key, so the process record is one row
            // per unit.
            dtbl.PrimaryKey = new DataColumn[] { dtbl.Columns["itemId"] };
            dDrJQxy8N4 = true;

            return dtbl;
        }

        /// <summary>
        /// 手机端与i2c接口表
        /// </summary>
        private DataTable myI2cInfo()
        {
            // The analysis and repair times come in check-in/leave pairs of DateTime columns, so a
            // stay can be computed by subtraction. For example, 08:00 to 09:30 gives 1.5 hours.
            DataTable dtbl = new DataTable();
            dtbl.Columns.Add("itemId", Type.GetType("System.String")); //机组
            dtbl.Columns.Add("Id", Type.GetType("System.String")); //编号
            dtbl.Columns.Add("Des", Type.GetType("System.String")); //所处产线/工序
            dtbl.Columns.Add("System", Type.GetType("System.String")); //系统
            dtbl.Columns.Add("Subsystem", Type.GetType("System.String"));//子系统
            // The final mould-repair amount is a string column, so its unit and format are not
            // enforced.
            dtbl.Columns.Add("最终评估成型机修模量", Type.GetType("System.String"));//最终评估成型机修模量
            dtbl.Columns.Add("分析打卡时间", Type.GetType("System.DateTime"));//分析打卡时间
            dtbl.Columns.Add("分析离开时间", Type.GetType("System.DateTime"));//分析离开时间
            dtbl.Columns.Add("维修打卡时间", Type.GetType("System.DateTime"));//维修打卡时间
            dtbl.Columns.Add("维修离开时间", Type.GetType("System.DateTime"));//实际故障结束时间  

            dtbl.PrimaryKey = new DataColumn[] { dtbl.Columns["itemId"] };
            cQ7J4P7R7N = true;

            return dtbl;
        }

        /// <summary>
        /// 生成硫化机维修单数据文件
        /// </summary>
        public DataTable CreateTestInfo(string TableName)
        {
            // The table takes its name from the argument. Two tables with the same name cannot be
            // added to one DataSet; the second add throws DuplicateNameException.
            DataTable dtbl = new DataTable(TableName);
            dtbl.Columns.Add("itemId", Type.GetType("System.String")); //机组
            dtbl.Columns.Add("维修类型", Type.GetType("System.String"));
            dtbl.Columns.Add("资产编号", Type.GetType("System.String"));
            dtbl.Columns.Add("所在系统", Type.GetType("System.String"));
            dtbl.Columns.Add("所在分系统", Type.GetType("System.String"));
            dtbl.Columns.Add("所在部位", Type.GetType("System.String"));
            dtbl.Columns.Add("载体类型规格", Type.GetType("System.String"));
            dtbl.Columns.Add("载体型号规格", Type.GetType("System.String"));
            dtbl.Columns.Add("实物标签码", Type.GetType("System.String"));
            dtbl.Columns.Add("主设备逻辑描述", Type.GetType("System.String"));
            dtbl.Columns.Add("设备简称", Type.GetType("System.String"));
            // 故障时间 is the only DateTime column in this sheet; every other field is text.
            dtbl.Columns.Add("故障时间", Type.GetType("System.DateTime"));
            dtbl.Columns.Add("故障现象", Type.GetType("System.String"));
            // itemId is the key here as well, so a sheet holds at most one fault row per unit.
            dtbl.PrimaryKey = new DataColumn[] { dtbl.Columns["itemId"] };
            // This flag is set like the private builders' flags, even though the table is returned
            // to an outside caller.
            FuJJBrGnFo = true;

            return dtbl;
        }
    }
}
