/*
 * Shared helpers: the default connection string, input format checks and page arithmetic for list
 * pages. CheckCurrpage, GetPageLinkShowTOP and GetPageLink all use PageCount, so they agree on the
 * number of pages.
 */
using System;
using System.Text.RegularExpressions;
using System.Web;

namespace BralaRia.ClassManager.Tool
{
    public class WapTool
    {
        /// <summary>
        /// 默认实例的数据库连接串
        /// </summary>
        public static string _ConnStr = PubConstant.GetConnectionString(PubConstant.GetAppString("InstanceName"));

        /// <summary>
        /// 只含数字
        /// </summary>
        public static bool IsNumeric(string str)
        {
            // Null and "" give false; signs, spaces and a decimal point are rejected.
            return str != null && Regex.IsMatch(str, @"^\d+$");
        }

        public static bool IsDecimal(string str)
        {
            // "12" and "12.5" pass; ".5", "12." and negatives fail.
            return str != null && Regex.IsMatch(str, @"^\d+(\.\d+)?$");
        }

        public static string ErrorToString(string str)
        {
            return HttpUtility.HtmlEncode(str);
        }

        /// <summary>
        /// 把页数限定在 1 到最后一页
        /// </summary>
        public static long CheckCurrpage(int total, long pageSize, long CurrentPage)
        {
            // For example, total 25 and pageSize 10 give 3 pages; page 5 becomes 3 and page 0
            // becomes 1.
            long pages = PageCount(total, pageSize);
            if (CurrentPage > pages) return pages;
            if (CurrentPage < 1) return 1;
            return CurrentPage;
        }

        /// <summary>
        /// 上一页、下一页；页面的 linkURL 不含 sid，链接带上当前的 sid
        /// </summary>
        public static string GetPageLinkShowTOP(string ver, string lang, long total, long pageSize, long CurrentPage, string linkURL)
        {
            string sid = HttpContext.Current.Request.QueryString["sid"];
            string str = "";
            if (CurrentPage > 1)
            {
                // linkURL must already hold a query string, since sid and page are appended with
                // &amp;. A missing sid query value gives an empty sid.
                str = "<a href=\"" + linkURL + "&amp;sid=" + sid + "&amp;page=" + (CurrentPage - 1) + "\">上一页</a> ";
            }
            if (CurrentPage < PageCount(total, pageSize))
            {
                str = str + "<a href=\"" + linkURL + "&amp;sid=" + sid + "&amp;page=" + (CurrentPage + 1) + "\">下一页</a> ";
            }
            return str;
        }

        /// <summary>
        /// 上一页、下一页和 页数/总页数
        /// </summary>
        public static string GetPageLink(string ver, string lang, long total, long pageSize, long CurrentPage, string linkURL)
        {
            return GetPageLinkShowTOP(ver, lang, total, pageSize, CurrentPage, linkURL) + CurrentPage + "/" + PageCount(total, pageSize);
        }

        private static long PageCount(long total, long pageSize)
        {
            // Ceiling division with at least one page: 25 rows at 10 per page give 3, and 0 rows
            // give 1. pageSize must not be 0.
            return Math.Max(1, (total + pageSize - 1) / pageSize);
        }
    }
}
