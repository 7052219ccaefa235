// Stand-in for the third-party paging control Wuqi.Webdiyer.AspNetPager, which no registry here
// serves: RecordCount, PageSize and CurrentPageIndex kept across postbacks, page links that post
// back, and the PageChanged event. Nothing more.
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Wuqi.Webdiyer
{
    public class PageChangedEventArgs : EventArgs
    {
        public int NewPageIndex;

        public PageChangedEventArgs(int newPageIndex)
        {
            NewPageIndex = newPageIndex;
        }
    }

    public delegate void PageChangedEventHandler(object src, PageChangedEventArgs e);

    public class AspNetPager : WebControl, IPostBackEventHandler
    {
        public event PageChangedEventHandler PageChanged;

        public int RecordCount
        {
            get { return ViewState["RecordCount"] == null ? 0 : (int)ViewState["RecordCount"]; }
            set { ViewState["RecordCount"] = value; }
        }

        public int PageSize
        {
            get { return ViewState["PageSize"] == null ? 10 : (int)ViewState["PageSize"]; }
            set { ViewState["PageSize"] = value; }
        }

        public int CurrentPageIndex
        {
            get { return ViewState["CurrentPageIndex"] == null ? 1 : (int)ViewState["CurrentPageIndex"]; }
            set { ViewState["CurrentPageIndex"] = value; }
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            if (PageChanged != null) PageChanged(this, new PageChangedEventArgs(int.Parse(eventArgument)));
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            int pages = Math.Max(1, (RecordCount + PageSize - 1) / PageSize);
            for (int i = 1; i <= pages; i++)
            {
                if (i == CurrentPageIndex) writer.Write("<b>" + i + "</b> ");
                else writer.Write("<a href=\"" + Page.ClientScript.GetPostBackClientHyperlink(this, i.ToString()) + "\">" + i + "</a> ");
            }
        }
    }
}
