/*
 * Queues a JavaScript alert of the encoded message to run when the page loads; equal messages on
 * one page are registered once.
 */
using System.Web;
using System.Web.UI;

namespace BralaRia.WebSite.ExUtility
{
    public class MessageBox
    {
        /// <summary>
        /// 页面打开时弹出提示
        /// </summary>
        public static void Show(Page page, string msg)
        {
            page.ClientScript.RegisterStartupScript(page.GetType(), "MessageBox" + msg, "alert('" + HttpUtility.JavaScriptStringEncode(msg) + "');", true);
        }
    }
}
