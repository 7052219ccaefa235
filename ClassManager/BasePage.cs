/*
 * Base for admin pages: during Init it finds the current user from the sid value in the query
 * string or form. It exposes that user's site, level and a per-session page size. GetUser is the
 * shared lookup, used both for the sid user and for the site owner's record. The permission checks
 * rely on ShowTip: a failed check writes a bare message page and ends the response, so code after
 * the check does not run.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using BralaRia.ClassManager.ExUtility;
using BralaRia.ClassManager.Model;
using BralaRia.ClassManager.Tool;

namespace BralaRia.ClassManager
{
    /// <summary>
    /// 后台页面：管理员是查询串 sid 的用户
    /// </summary>
    public class BasePage : System.Web.UI.Page
    {
        /// <summary>
        /// sid 的用户，没有时为 userid 0 的游客
        /// </summary>
        public user_Model userVo = new user_Model();

        protected override void OnInit(EventArgs e)
        {
            // Runs before base.OnInit so handlers of the Init event already see the user.
            userVo = GetUser("sid", GetRequestValue("sid"));
            base.OnInit(e);
        }

        public long SiteId
        {
            get { return userVo.siteid; }
        }

        public string ManagerLvl
        {
            get { return userVo.managerlvl; }
        }

        public string IsCheckSite
        {
            // Runs a fresh query on every read, looking up the user whose userid equals this
            // site's id.
            get { return GetUser("userid", SiteId).IsCheckSite.ToString(); }
        }

        public string PageSize
        {
            get { return Session["PageSize"] == null ? "10" : Session["PageSize"].ToString(); }
            set { Session["PageSize"] = value; }
        }

        public string Domain
        {
            get { return Request.Url.Authority; }
        }

        public user_Model GetUser(string column, object value)
        {
            user_Model vo = new user_Model();
            // Only the value is a parameter; column is pasted into the SQL text. When several rows
            // match, the first one is used.
            DataSet ds = DbHelperSQL.ExecuteDataset(WapTool._ConnStr, CommandType.Text, "select * from [user] where " + column + "=@value", new SqlParameter("@value", value));
            if (ds.Tables[0].Rows.Count > 0)
            {
                DataRow dr = ds.Tables[0].Rows[0];
                vo.userid = Convert.ToInt64(dr["userid"]);
                vo.siteid = Convert.ToInt64(dr["siteid"]);
                vo.username = dr["username"].ToString();
                vo.managerlvl = dr["managerlvl"].ToString();
                vo.MaxPerPage_Default = Convert.ToInt64(dr["MaxPerPage_Default"]);
                vo.IsCheckSite = Convert.ToInt64(dr["IsCheckSite"]);
            }
            return vo;
        }

        /// <summary>
        /// 先取查询串，再取表单，没有时为 ""
        /// </summary>
        public string GetRequestValue(string name)
        {
            string value = Request.QueryString[name];
            if (value == null) value = Request.Form[name];
            return value == null ? "" : value;
        }

        public string GetUrlQueryString()
        {
            return Request.RawUrl;
        }

        public string ToHtm(string str)
        {
            return HttpUtility.HtmlEncode(str);
        }

        /// <summary>
        /// 级别在 lvls（如 |00|01|）中，或 name 是当前用户名时通过，否则提示无权限并结束
        /// </summary>
        public void IsCheckManagerLvl(string lvls, string name, string backurl)
        {
            // For example, with lvls "|00|01|" the level "01" passes, while "1" fails because
            // "|1|" is not in the list; the empty-level test keeps a user with no level from
            // matching "||".
            if (!(userVo.managerlvl != "" && lvls.Contains("|" + userVo.managerlvl + "|")) && !(name != "" && name == userVo.username))
            {
                ShowTip("您没有权限访问此页！");
            }
        }

        /// <summary>
        /// 级别须是 lvl 或更高的权限（数字更小）
        /// </summary>
        public void CheckManagerLvl(string lvl)
        {
            // The comparison is ordinal, not numeric: level "00" against lvl "01" passes and "02"
            // fails, and "1" against "01" fails because '1' sorts after '0'.
            if (userVo.managerlvl == "" || string.CompareOrdinal(userVo.managerlvl, lvl) > 0)
            {
                ShowTip("您没有权限进行此操作！");
            }
        }

        public void ShowTip(string tip)
        {
            // Clear drops anything already buffered, and End stops the request so the caller's
            // remaining code never runs.
            Response.Clear();
            Response.Write("<!DOCTYPE html><html><head><meta charset=\"utf-8\"/><title>提示</title></head><body>" + tip + "</body></html>");
            Response.End();
        }
    }
}
