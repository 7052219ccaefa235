/*
 * Reads and writes wap_myAccount bookkeeping rows, and offers a pass-through query runner for
 * other tables. Each class looks up its connection string once in the constructor, from a named
 * config entry. It then hands every statement to DbHelperSQL, which opens and closes its own
 * connection per call. GetListVo builds on GetList: GetList pages the rows with row_number(), and
 * GetListVo maps each returned row into a wap_myAccount_Model, so the selected columns must
 * include every column the mapping reads.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using BralaRia.ClassManager.ExUtility;
using BralaRia.ClassManager.Model;

namespace BralaRia.ClassManager.BLL
{
    /// <summary>
    /// 记账 wap_myAccount
    /// </summary>
    public class wap_myAccount_BLL
    {
        private string connStr;

        public wap_myAccount_BLL(string InstanceName)
        {
            connStr = PubConstant.GetConnectionString(InstanceName);
        }

        /// <summary>
        /// 增加一条记录，返回新的 id
        /// </summary>
        public long Add(wap_myAccount_Model model)
        {
            // The insert and the select run as one batch, so @@IDENTITY is read on the same
            // connection right after the insert. The insert gives no result set, so the id is the
            // only table.
            DataSet ds = DbHelperSQL.ExecuteDataset(connStr, CommandType.Text,
                "insert into [wap_myAccount](siteid,userid,book_classid,toType,money,remark,payTime,addTime,ischeck) values(@siteid,@userid,@book_classid,@toType,@money,@remark,@payTime,@addTime,@ischeck);select @@IDENTITY",
                new SqlParameter("@siteid", model.siteid), new SqlParameter("@userid", model.userid),
                new SqlParameter("@book_classid", model.book_classid), new SqlParameter("@toType", model.toType),
                new SqlParameter("@money", model.money), new SqlParameter("@remark", model.remark),
                new SqlParameter("@payTime", model.payTime), new SqlParameter("@addTime", model.addTime),
                new SqlParameter("@ischeck", model.ischeck));
            // @@IDENTITY comes back as a numeric value, hence Convert rather than a cast.
            return Convert.ToInt64(ds.Tables[0].Rows[0][0]);
        }

        public long GetListCount(string strWhere)
        {
            // strWhere is pasted in as is and must be a complete, non-empty condition such as 1=1.
            DataSet ds = DbHelperSQL.ExecuteDataset(connStr, CommandType.Text, "select count(*) from [wap_myAccount] where " + strWhere);
            return Convert.ToInt64(ds.Tables[0].Rows[0][0]);
        }

        /// <summary>
        /// 分页列表，OrderType 1 降序，0 升序
        /// </summary>
        public DataSet GetList(long PageSize, long PageIndex, string strWhere, string ShowFldName, string OrderfldName, long Total, long OrderType)
        {
            if (ShowFldName == "") ShowFldName = "*";
            // Rows are numbered by OrderfldName in the chosen direction, and the outer query keeps
            // one page: PageSize 10 and PageIndex 3 give rownum_page 21 through 30. Any OrderType
            // other than 1 sorts ascending. With ShowFldName "*", the extra rownum_page column
            // also appears in the result.
            string sql = "select " + ShowFldName + " from (select row_number() over(order by " + OrderfldName + (OrderType == 1 ? " desc" : " asc")
                + ") as rownum_page,* from [wap_myAccount] where " + strWhere + ") t where rownum_page between @first and @last order by rownum_page";
            return DbHelperSQL.ExecuteDataset(connStr, CommandType.Text, sql,
                new SqlParameter("@first", PageSize * (PageIndex - 1) + 1), new SqlParameter("@last", PageSize * PageIndex));
        }

        public List<wap_myAccount_Model> GetListVo(long PageSize, long PageIndex, string strWhere, string ShowFldName, string OrderfldName, long Total, long OrderType)
        {
            List<wap_myAccount_Model> list = new List<wap_myAccount_Model>();
            foreach (DataRow dr in GetList(PageSize, PageIndex, strWhere, ShowFldName, OrderfldName, Total, OrderType).Tables[0].Rows)
            {
                wap_myAccount_Model vo = new wap_myAccount_Model();
                // A DBNull in any numeric or date column makes Convert throw, while a null remark
                // becomes "" through DBNull.ToString.
                vo.id = Convert.ToInt64(dr["id"]);
                vo.siteid = Convert.ToInt64(dr["siteid"]);
                vo.userid = Convert.ToInt64(dr["userid"]);
                vo.book_classid = Convert.ToInt64(dr["book_classid"]);
                vo.toType = Convert.ToInt64(dr["toType"]);
                vo.money = Convert.ToDecimal(dr["money"]);
                vo.remark = dr["remark"].ToString();
                vo.payTime = Convert.ToInt64(dr["payTime"]);
                vo.addTime = Convert.ToDateTime(dr["addTime"]);
                vo.ischeck = Convert.ToInt64(dr["ischeck"]);
                list.Add(vo);
            }
            return list;
        }

        public int Delete(long id)
        {
            // Returns the number of rows removed, 0 when no row has that id.
            return DbHelperSQL.ExecuteNonQuery(connStr, "delete from [wap_myAccount] where id=@id", new SqlParameter("@id", id));
        }
    }

    public class sys_wap_all_type_BLL
    {
        private string connStr;

        public sys_wap_all_type_BLL(string InstanceName)
        {
            connStr = PubConstant.GetConnectionString(InstanceName);
        }

        /// <summary>
        /// Runs strSQL exactly as given against this instance's database; each result set becomes a
        /// table in the DataSet.
        /// </summary>
        public DataSet GetListBySQL(string strSQL)
        {
            return DbHelperSQL.ExecuteDataset(connStr, CommandType.Text, strSQL);
        }
    }
}
