/*
 * Redirects the account entry URL to a list page chosen by the action query value, passing siteid,
 * classid and sid along. "webAdmin" and "webAdmin00" go to relative desktop pages and "wapAdmin"
 * and "wapAdmin00" to absolute WAP URLs. Any other or missing action goes to the user's own
 * book_list.aspx.
 */
using System;

using BralaRia.ClassManager;

namespace BralaRia.WebSite.myAccount
{
    public partial class index : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string siteid = Request.QueryString.Get("siteid");
            string classid = Request.QueryString.Get("classid");
            string sid = Request.QueryString.Get("sid");
            string action = Request.QueryString.Get("action");
            // Absolute links are built from the request's Host header with a plain http scheme; a
            // missing query value is concatenated as empty text.
            string http_start = "http://" + Request.ServerVariables["HTTP_HOST"] + "/";

            if (action == "webAdmin")
            {
                Response.Redirect("userlist.aspx?classid=" + classid + "&sid=" + sid);
            }
            else if (action == "webAdmin00")
            {
                Response.Redirect("admin_userlist.aspx?classid=" + classid + "&sid=" + sid);
            }
            else if (action == "wapAdmin")
            {
                Response.Redirect(http_start + "myAccount/admin_userlistWAP.aspx?siteid=" + siteid + "&classid=" + classid + "&sid=" + sid);
            }
            else if (action == "wapAdmin00")
            {
                Response.Redirect(http_start + "myAccount/admin_userlistWAP00.aspx?siteid=" + siteid + "&classid=" + classid + "&sid=" + sid);
            }
            else
            {
                Response.Redirect(http_start + "myAccount/book_list.aspx?action=class&siteid=" + siteid + "&classid=" + classid + "&sid=" + sid);
            }

 
        }
    }
}
