/*
 * Deletes one account row for a site manager. IsCheckManagerLvl runs with levels 00, 01 or 03
 * against the class's admin user, and then a godel action removes the row by id within the current
 * siteid. INFO receives OK or the full exception text.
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
    public class admin_WAPdel : PageWap
    {
        private string InstanceName = PubConstant.GetAppString("InstanceName");
        public string action = "";
        public string id = "";
        public string page = "";
        public string INFO = "";

        protected void Page_Load(object sender, System.EventArgs e)
        {
            action = GetRequestValue("action");
            id = GetRequestValue("id");
            page = GetRequestValue("page");


            IsCheckManagerLvl("|00|01|03|", classVo.adminusername, GetUrlQueryString());


            if (action == "godel")
            {
                try
                {
                    // A non-numeric id becomes 0 before it is joined into the SQL, so the
                    // statement then targets id 0 in this site and deletes nothing if no such row
                    // exists.
                    if (!WapTool.IsNumeric(id)) id = "0";
                    MainBll.UpdateSQL("delete from [wap_myAccount] where id=" + id + " and siteid=" + siteid);
                    INFO = "OK";
                }
                catch (System.Exception ex)
                {
                    INFO = ex.ToString();
                }
            }
        }
    }
}
