/*
 * Renders a WAP list of the current site's account records, filtered by optional user id, type,
 * paytime range and remark keyword, with page links and a money total over the whole filter.
 * Page_Load runs the manager-level check and then calls showclass whatever the action value is.
 * showclass builds the SQL condition, picks a page size, and takes the total from getTotal or
 * counts it. It then corrects the page number, builds links that carry the filter and total
 * forward, loads the page into listVo and sums money into sum. Any exception there becomes ERROR
 * text.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Text;
using BralaRia.ClassManager;
using BralaRia.ClassManager.BLL;
using BralaRia.ClassManager.Model;
using ExUtility=BralaRia.ClassManager.ExUtility;
using Tool = BralaRia.ClassManager.Tool.WapTool;

namespace BralaRia.WebSite.myAccount
{
    /// <summary>
    ///  输出账单列表
    /// </summary>
    public partial class admin_userlistWAP : PageWap
    {

        string InstanceName = PubConstant.GetAppString("InstanceName");
        public string action = "";
        public string linkURL = "";
        public string linkTOP = "";
        public string condition = "";
        public string ERROR = "";

        /// <summary>
        /// Records of the current page; it stays null if showclass fails before loading them.
        /// </summary>
        public List<wap_myAccount_Model> listVo = null;
      
        public StringBuilder strhtml = new StringBuilder();

        public long kk = 1;
        public long index = 0;
        public long total = 0;
        public long pageSize = 10;
        public long CurrentPage = 1;
        public string totype = "";
        public string starttime = "";
        public string endtime = "";
        public string key = "";
        public string format = string.Format("{0:yyyyMMdd}", DateTime.Now);
        public string touserid = "";

        /// <summary>
        /// Total money over every record matching the condition, not just the current page; it
        /// stays 0 when nothing matches.
        /// </summary>
        public decimal sum = 0;
       
    

        protected void Page_Load(object sender, EventArgs e)
        {
            // The allowed levels here are "|00|01|03|".
            IsCheckManagerLvl("|00|01|03|", classVo.adminusername, GetUrlQueryString());


            action = GetRequestValue("action");
            //栏目介绍
            if (classid == "0")
            {
                // For classid "0" the class introduction and download tip are blanked before
                // rendering.
                classVo.introduce = "";
                classVo.sitedowntip = "";
            }

            switch (action)
            {
                case "class": showclass();
                    break;
                default: showclass();
                    break;
            }
        }


        /// <summary>
        /// 显示列表页
        /// </summary>
        public void showclass()
        {
            totype = GetRequestValue("totype");
            starttime = GetRequestValue("starttime");
            endtime = GetRequestValue("endtime");
            key = GetRequestValue("key");
            touserid = GetRequestValue("touserid");
         
           
          
            //条件
            condition = " siteid=" + siteid;

            if (touserid != "")
            {
                // A non-numeric user id becomes "0", so the filter matches userid=0 instead of
                // being dropped.
                if (Tool.IsNumeric(touserid) == false) touserid = "0";
                condition = condition + "  and userid=" + touserid;
            }

            //类型
           

            if (totype != "")
            {
                // A non-numeric type becomes "0" in the same way, e.g. "abc" gives totype = 0.
                if (Tool.IsNumeric(totype) == false) totype = "0";
                condition = condition + " and totype = " + Int64.Parse(totype);
            }

            //时间
            if (Tool.IsNumeric(starttime)==true)
            {
                // Time bounds filter only when numeric and are appended unquoted; a non-numeric
                // value drops that bound.
                condition = condition + " and paytime >= " + starttime ;
            }

            if (Tool.IsNumeric(endtime) == true)
            {
                condition = condition + " and paytime <= " + endtime ;
            }

            //关键字
            if (key.Trim() != "")
            {
                condition = condition + " and remark like '%" + ToHtm(key).Replace("'", "''") + "%'";

            }

          
          
           
           

            try
            {
              
                // The class's ismodel value serves as the page size; below 1 the site default is
                // used. For example, ismodel 15 lists 15 per page, while 0 falls back to
                // MaxPerPage_Default.
                if (classVo.ismodel < 1)
                {
                    pageSize = siteVo.MaxPerPage_Default;
                }
                else
                {
                    pageSize = classVo.ismodel;
                }
               
                wap_myAccount_BLL bll = new wap_myAccount_BLL(InstanceName);
                //分页开始
                if (GetRequestValue("getTotal") != "")
                {
                    // Page links carry getTotal, so later pages reuse that count instead of
                    // querying; a non-numeric value throws and ends in ERROR.
                    total = long.Parse(GetRequestValue("getTotal"));
                }
                else
                {
                    total = bll.GetListCount(condition);

                    //修正栏目摘要总数
                    if (CurrentPage == 1)
                    {
                        // CurrentPage is still its initial 1 here because the page parameter is
                        // read below, so the class's stored total is rewritten whenever a fresh
                        // count differs from it.
                        if (classVo.total != total)
                        {
                            MainBll.UpdateSQL("update [class] set total=" + total + " where classid=" + classVo.classid);
                        }
                    }

                }

                if (GetRequestValue("page") != "")
                {
                    CurrentPage = long.Parse(GetRequestValue("page"));
                }
              

                //用来纠正用户输入的错误页数
                CurrentPage = Tool.CheckCurrpage(Convert.ToInt32(total), pageSize, CurrentPage);

                //因为分页后从第2页开始的排序序号不是继续排，所以用这id变量来计算
                index = (pageSize) * (CurrentPage - 1);

                // The base link uses &amp; as the separator for output into markup and repeats
                // every filter and the total, so each page link shows the same list. With 10 per
                // page, page 3 gives index 20.
                linkURL = http_start + "myAccount/admin_userlistWAP.aspx?action=class&amp;siteid=" + siteid + "&amp;classid=" + classid + "&amp;getTotal=" + total + "&amp;totype=" + totype + "&amp;touserid=" + touserid + "&amp;starttime=" + HttpUtility.UrlEncode(starttime) + "&amp;endtime=" + HttpUtility.UrlEncode(endtime) + "&amp;key=" + HttpUtility.UrlEncode(key); 

                // linkTOP must be built from the base link before the next line replaces linkURL
                // with the generated page links.
                linkTOP = Tool.GetPageLinkShowTOP(ver, lang, total, pageSize, CurrentPage, linkURL);
                linkURL = Tool.GetPageLink(ver, lang, total, pageSize, CurrentPage, linkURL);
                // Loads the current page ordered by id, passing the known total.
                listVo = bll.GetListVo(pageSize, CurrentPage, condition, "*",  "id", total, 1);
               

                //统计
                string sqlstr = "select sum(money) as n from wap_myaccount where " + condition;
                  


                // SUM over no matching rows returns NULL, which ToString renders as empty, so sum
                // stays 0; the aggregate yields a single row.
                DataSet ds = BralaRia.ClassManager.ExUtility.DbHelperSQL.ExecuteDataset(Tool._ConnStr, System.Data.CommandType.Text, sqlstr);
                if (ds != null)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                        {
                            if (ds.Tables[0].Rows[i]["n"].ToString() != "")
                            {
                                sum = decimal.Parse(ds.Tables[0].Rows[i]["n"].ToString());
                            }
                        }
                    }
                }

                


               
            }
            catch (Exception ex)
            {
                // The full exception text goes through Tool.ErrorToString into ERROR, and fields
                // set before the failure keep their values.
                ERROR = Tool.ErrorToString(ex.ToString());
            }
            

        }

        /// <summary>
        /// Takes a long: 0 is expense (支出), 1 is income (收入), and anything else is other (其它).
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
                return "其它";
            }
        }  
    }

}
