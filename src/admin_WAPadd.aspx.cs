/*
 * Adds one account entry for the logged-in user when action is gomod. It reads type, amount,
 * remark and pay date from the request, checks them, and saves a wap_myAccount_Model through
 * wap_myAccount_BLL. The result goes to INFO as NULL, NUM, WAITING or OK, and any thrown exception
 * goes to ERROR instead, for the page markup to show. IsLogin runs before any of this.
 */
using System;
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
    public class admin_WAPadd : PageWap
    {
        /// <summary>
        /// Read from app settings for each page instance and passed to the wap_myAccount_BLL
        /// constructor.
        /// </summary>
        private String InstanceName = BralaRia.ClassManager.PubConstant.GetAppString("InstanceName");
        /// <summary>
        /// Parsed with long.Parse only once an entry has passed validation, so a non-numeric
        /// setting throws and the message ends up in ERROR.
        /// </summary>
        public String KL_CheckIPTime = BralaRia.ClassManager.PubConstant.GetAppString("KL_CheckIPTime");
        public System.Collections.Generic.List<class_Model> classList = new System.Collections.Generic.List<class_Model>();

        public string action = "";
        public string page = "";
        public string INFO = "";
        public string ERROR = "";
        public string totype = "0";
        public string money = "";
        public string remark = "";
        public string paytime = "";
        protected void Page_Load(object sender, System.EventArgs e)
        {
            action = GetRequestValue("action");
            page = GetRequestValue("page");
            // Default shown when nothing is posted: today as eight digits in yyyyMMdd form. A
            // gomod request replaces it with the posted value.
            paytime = String.Format("{0:yyyyMMdd}", System.DateTime.Now);
            IsLogin(userid, GetUrlQueryString());

            if (action == "gomod")
            {
                try
                {
                    wap_myAccount_Model vo = new wap_myAccount_Model();
                    wap_myAccount_BLL bll = new wap_myAccount_BLL(InstanceName);

                    totype = GetRequestValue("totype");
                    money = GetRequestValue("money");
                    remark = GetRequestValue("remark");
                    paytime = GetRequestValue("paytime");
                    // Characters after the eighth are dropped, so a value with trailing time
                    // digits keeps only its yyyyMMdd part before the numeric check.
                    if (paytime.Length > 8) paytime = paytime.Substring(0, 8);

                    if (money.Trim() == "" || paytime == "")
                    {
                        INFO = "NULL";
                    }
                    else if (!WapTool.IsDecimal(money) || !WapTool.IsNumeric(paytime))
                    {
                        INFO = "NUM";
                    }
                    else if (isCheckIPTime(long.Parse(KL_CheckIPTime)))
                    {
                        INFO = "WAITING";
                    }
                    else
                    {
                        if (remark.Length > 200) remark = remark.Substring(0, 200);
                        vo.siteid = siteVo.siteid;
                        vo.userid = userVo.userid;
                        // classid comes from the base page, and a non-numeric classid or totype
                        // throws here before bll.Add runs.
                        vo.book_classid = long.Parse(classid);
                        vo.toType = long.Parse(totype);
                        // Type 0 stores the amount negated: money 12.5 becomes "-12.5" and is
                        // saved as -12.5. Every other type keeps the sign as entered.
                        if (vo.toType == 0) money = "-" + money;
                        vo.money = decimal.Parse(money);
                        vo.remark = remark;
                        vo.payTime = long.Parse(paytime);
                        vo.addTime = System.DateTime.Now;
                        bll.Add(vo);
                        INFO = "OK";
                        VisiteCount("记帐了");
                    }
                }
                catch (System.Exception ex)
                {
                    ERROR = WapTool.ErrorToString(ex.ToString());
                }
                // This sits outside the try block, so VisiteCount also runs when the request was
                // held back as WAITING, not only on OK.
                if (INFO == "WAITING")
                {
                    VisiteCount("记帐了");
                }
            }


        }


    }
}
