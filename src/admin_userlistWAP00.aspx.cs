/*
 * Lists account rows across all sites for manager level 00, filtered by site, user, type, pay date
 * range and remark text from the query string. showclass builds one SQL condition and uses it for
 * the row count, the current page of rows and a sum of money. It also builds paging links that
 * carry every filter plus the total, so later pages skip the count. Results sit in public fields
 * for the page markup, and getTypeName turns a type number into a label.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using BralaRia.ClassManager.Tool;
using BralaRia.ClassManager.BLL;
using BralaRia.ClassManager.Model;
using BralaRia.ClassManager;


namespace BralaRia.WebSite.myAccount
{
    public class admin_userlistWAP00 : PageWap
    {
        private String InstanceName = BralaRia.ClassManager.PubConstant.GetAppString("InstanceName");

        public string action = "";
        public string linkURL = "";
        public string linkTOP = "";
        public string condition = "";
        public string ERROR = "";
        public System.Collections.Generic.List<wap_myAccount_Model> listVo = null;
        public System.Text.StringBuilder strhtml = new System.Text.StringBuilder();
        public long kk = 1L;

        /// <summary>
        /// Row offset of the first entry on the current page, set in showclass from pageSize and
        /// CurrentPage.
        /// </summary>
        public long index = 0;

        public long total = 0;
        public long pageSize = 10;
        public long CurrentPage = 1;

        public string totype = "";
        public string starttime = "";
        public string endtime = "";
        public string key = "";
        public string format = String.Format("{0:yyyyMMdd}", System.DateTime.Now);
        public string touserid = "";
        public string tositeid = "";
        /// <summary>
        /// Total money of every row that matches the filter, not just the shown page. It stays 0
        /// when the database sum is NULL.
        /// </summary>
        public decimal sum = 0;

        protected void Page_Load(object sender, EventArgs e)
        {
            IsCheckManagerLvl("|00|", "", GetUrlQueryString());

            action = GetRequestValue("action");
            // For classid 0 the class intro and down tip text are cleared before the page renders.
            if (classid == "0")
            {
                classVo.introduce = "";
                classVo.sitedowntip = "";
            }

            // Both branches call showclass, so any action value, including none, shows the list.
            switch (action)
            {
                case "class":
                    showclass();
                    break;

                default:
                    showclass();
                    break;
            }
        }
        public void showclass()
        {
            totype = GetRequestValue("totype");
            starttime = GetRequestValue("starttime");
            endtime = GetRequestValue("endtime");
            key = GetRequestValue("key");
            touserid = GetRequestValue("touserid");
            tositeid = GetRequestValue("tositeid");
            // Starts as a condition that always holds, so each filter below can be appended as "
            // and ...".
            condition = " 1=1 ";


            if (tositeid != "")
            {
                // Non-numeric site, user or type values are replaced by 0 rather than dropped, so
                // the list then filters on 0.
                if (!WapTool.IsNumeric(tositeid)) tositeid = "0";
                condition = condition + "  and siteid="+tositeid+"";
            }
            if (touserid != "")        {
                if (!WapTool.IsNumeric(touserid)) touserid = "0";
                condition = condition + "  and userid=" + touserid + "";
            }

            if (totype != "")
            {
                if (!WapTool.IsNumeric(totype)) totype = "0";
                condition += " and totype = " + long.Parse(totype) + "";
            }

            // Each date bound is used only when numeric and is compared as a number against
            // paytime. Two yyyyMMdd values therefore select an inclusive range.
            if (WapTool.IsNumeric(starttime))
            {
                condition = condition + " and paytime >= " + starttime;
            }
            if (WapTool.IsNumeric(endtime))
            {
                condition = condition + " and paytime <= " + endtime;
            }
            if (key.Trim() != "")
            {
                // The key goes through ToHtm and has single quotes doubled before it is placed
                // inside the LIKE pattern.
                condition = condition + " and remark like '%" + ToHtm(key).Replace("'", "''") + "%'";
            }
            
            

            try
            {
                // A class ismodel of 1 or more sets the page size. Otherwise the site's
                // MaxPerPage_Default is used.
                if (classVo.ismodel < 1) {
                    pageSize = siteVo.MaxPerPage_Default;
                }
                else {
                    pageSize = classVo.ismodel;
                }

                wap_myAccount_BLL bll = new wap_myAccount_BLL(InstanceName);
                // getTotal comes from a paging link and reuses the earlier count, skipping
                // GetListCount. long.Parse throws on a non-numeric value, and the message lands in
                // ERROR.
                if (GetRequestValue("getTotal") != "")
                {
                    total = long.Parse(GetRequestValue("getTotal"));
                }
                else
                {
                    total = bll.GetListCount(condition);
                }
                if (GetRequestValue("page") != "")
                {
                    CurrentPage = long.Parse(GetRequestValue("page"));

                }
                // The requested page is passed through CheckCurrpage with the total and page size,
                // and index is the row offset from its result: pageSize 10 and page 3 give index
                // 20.
                CurrentPage = WapTool.CheckCurrpage(Convert.ToInt32(total), pageSize, CurrentPage);
                index = pageSize * (CurrentPage - 1);
                // The total goes in as getTotal so the next page skips the count. The free-text
                // filters are URL-encoded, and parameters are joined with &amp;.
                linkURL = http_start + "myAccount/admin_userlistWAP00.aspx?action=class&amp;siteid=" + siteid + "&amp;classid=" + classid + "&amp;getTotal=" + total + "&amp;totype=" + totype + "&amp;tositeid=" + tositeid + "&amp;touserid=" + touserid + "&amp;starttime=" + HttpUtility.UrlEncode(starttime) + "&amp;endtime=" + HttpUtility.UrlEncode(endtime) + "&amp;key=" + HttpUtility.UrlEncode(key) + "";
                // linkTOP must be built before linkURL is overwritten, because both start from the
                // same base link.
                linkTOP = WapTool.GetPageLinkShowTOP(ver, lang, total, pageSize, CurrentPage, linkURL);
                linkURL = WapTool.GetPageLink(ver, lang, total, pageSize, CurrentPage, linkURL);
                listVo = bll.GetListVo(pageSize, CurrentPage, condition, "*", "id", total, 1);
                // Uses the same condition as the list, so the sum covers the filtered rows on all
                // pages.
                string strSQL = "select sum(money) as n from wap_myaccount where "+condition+"";
                DataSet ds = BralaRia.ClassManager.ExUtility.DbHelperSQL.ExecuteDataset(WapTool._ConnStr, CommandType.Text, strSQL);
                
                if (ds != null && ds.Tables[0].Rows.Count > 0)
                {
                    // A SUM without grouping yields one row. Its text is empty when no rows
                    // matched, and sum then keeps 0.
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        if (ds.Tables[0].Rows[i]["n"].ToString() != "")
                        {
                            sum = decimal.Parse(ds.Tables[0].Rows[i]["n"].ToString());
                        }
                    }
                }

            }
            catch (System.Exception ex)
            {
                ERROR = WapTool.ErrorToString(ex.ToString());
            }
        }
        /// <summary>
        /// Maps a type number to its label: 0 is expense, 1 is income, and anything else is other.
        /// This matches the negated amounts saved for type 0.
        /// </summary>
        public string getTypeName(long id)
        {
            if (id == 0)
            {
                return "支出";
            }
            else if (id == 1)
            {
                return "收入";
            }
            else
            {
                return ("其它");
            }


        }
    }
}
