/*
 * Deletes one account row by id for manager level 00 only. The level check runs before the request
 * is read, and the delete has no site or user filter, so a row of any site can be removed.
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
    public class admin_WAPdel00 : PageWap
    {
        private String InstanceName = BralaRia.ClassManager.PubConstant.GetAppString("InstanceName");
        public string action="";
        public string id="";
		public string page="";
        public string INFO = "";
        public string tositeid = "";
		
		
				protected void Page_Load(object sender, System.EventArgs e)
				{
		   IsCheckManagerLvl("|00|", "", GetUrlQueryString());
		   action = GetRequestValue("action");
		   id = GetRequestValue("id");
		   page = GetRequestValue("page");
            tositeid = GetRequestValue("tositeid");
          
          if (action == "godel")
		  {
		    try
			{
			// long.Parse throws on an empty or non-numeric id. The exception text then becomes
			// INFO instead of OK, and nothing is deleted.
			MainBll.UpdateSQL("delete from wap_myAccount where id="+long.Parse(id)+"");
			  INFO="OK";
			}
			 catch (System.Exception ex)
			 {
			  INFO=ex.ToString();
			 }
		   }
		}
	}
}
