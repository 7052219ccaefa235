namespace BralaRia.WebSite.myAccount
{
    public partial class admin_userlist
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        protected System.Web.UI.WebControls.DropDownList DropDownList3;

        protected System.Web.UI.WebControls.TextBox TextBox3;

        protected System.Web.UI.WebControls.TextBox touserid;

        protected System.Web.UI.WebControls.TextBox TextBox1;

        protected System.Web.UI.WebControls.TextBox TextBox2;

        protected System.Web.UI.WebControls.Button bt_DoSearch;

        protected System.Web.UI.WebControls.DataGrid DataGrid1;

        protected Wuqi.Webdiyer.AspNetPager AspNetPager1;

        protected System.Web.UI.WebControls.TextBox tb_page;

        protected System.Web.UI.WebControls.TextBox tb_pagecount;

        protected System.Web.UI.WebControls.Button bt_go;
    }
}
