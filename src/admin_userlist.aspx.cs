/*
 * Shows account records from wap_myAccount in a paged, sortable DataGrid, filtered by type, site
 * id, user id, class id and remark text, and runs batch actions on selected record ids. Page_Load
 * first runs the manager-level check and binds the grid on the first load. It then dispatches on
 * the CommandType request value, and each action reads comma-separated ids from hidHangBiaoShis
 * and rebinds. The filter lives in strWhere for one request and the sort column and direction in
 * ViewState. Paging lives in AspNetPager1, mirrored into tb_page and tb_pagecount for bt_go_Click
 * to read back.
 */
using System;
using System.Data;
using System.Web;

using BralaRia.ClassManager;
using System.Data.SqlClient;
using Wuqi.Webdiyer;
using BralaRia.ClassManager.Model;
using BralaRia.ClassManager.BLL;
using Tool = BralaRia.ClassManager.Tool.WapTool;

namespace BralaRia.WebSite.myAccount
{
    public partial class admin_userlist : BasePage
    {
        /// <summary>
        /// Configuration key passed both to wap_myAccount_BLL and to
        /// PubConstant.GetConnectionString, so the business-layer calls and the raw check/uncheck
        /// connections are keyed by the same setting.
        /// </summary>
        string InstanceName = PubConstant.GetAppString("InstanceName");
        public string strCommandType = "";
        /// <summary>
        /// Holds the exception message of a failed batch action; it stays empty when the action
        /// succeeded, when "edit" ran, or when no known command was given.
        /// </summary>
        public string strCommandResult = "";
        public string strHangBiaoShi = "";
        public string tositeid = "";
        public string classid = "";
        public string domain = "";
        /// <summary>
        /// Milliseconds spent in Page_Load, including the manager check, the first bind and the
        /// command dispatch; postback handlers such as bt_DoSearch_Click run after Page_Load and
        /// are not counted.
        /// </summary>
        public string loadpagetime = "";

        /// <summary>
        /// A new page object starts each request with this empty, so the first bindData call of a
        /// request builds the filter and later calls in the same request reuse it.
        /// </summary>
        public string strWhere = "";
        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            DateTime time1 = System.DateTime.Now;
            // The manager-level check with "|00|" runs before any binding or batch action.
            IsCheckManagerLvl("|00|", "", "");
            // Only a first load binds here; on postbacks the grid is rebound by whichever handler
            // fired (search, pager, sort or go), and those run after Page_Load.
            if (!this.Page.IsPostBack)
            {
                bindData();
            }

            strCommandType = GetRequestValue("CommandType");
            // Dispatch runs after the initial bind, so every data-changing action calls bindData
            // again to show its effect; ToLower makes the match case-insensitive, so "DEL" also
            // deletes.
            switch (strCommandType.ToLower())
            {
                case "edit":
                    strCommandResult = "";
                    break;
                case "reback":
                    strCommandResult = ReBack();//返回到栏目
                    break;
                case "check":
                    strCommandResult = CheckRecords();//审核
                    break;
                case "uncheck":
                    strCommandResult = UnCheckRecords();//取消审核
                    break;
                case "del":
                    strCommandResult = DelRecords();//删除
                    break;
            }
            domain = Domain;

            DateTime time2 = System.DateTime.Now;

            // Example: a start at 10:00:00.120 and an end at 10:00:00.465 give a TimeSpan of 345
            // ms, stored as "345".
            TimeSpan ts = time2 - time1;
            loadpagetime = ts.TotalMilliseconds.ToString();
        }


        #region 数据绑定
        /// <summary>
        /// 数据绑定
        /// </summary>
        private void bindData()
        {

            // Skipped when strWhere was already built earlier in this request, e.g. a delete on a
            // first load rebinds with the filter from the initial bind.
            if (strWhere.Trim() == "")
            {
                // Non-empty tositeid and classid query values overwrite TextBox3 and TextBox1
                // before those boxes are read below, so the query string wins over typed values.
                tositeid = GetRequestValue("tositeid");
                classid = GetRequestValue("classid");
                // " 1=1" lets every following filter be appended the same way with " and ...".
                strWhere = " 1=1";

                if (tositeid != "")
                {
                    TextBox3.Text = tositeid;
                }
                if (classid != "")
                {
                    TextBox1.Text = classid;
                }
                // Only "1" and "0" add a totype condition; any other non-empty selection adds no
                // type filter.
                if (DropDownList3.SelectedValue.Trim() != "")
                {
                   
                   


                    if (DropDownList3.SelectedValue.Trim() == "1")
                    {
                        strWhere += " and totype=1";
                    }
                    else if (DropDownList3.SelectedValue.Trim() == "0")
                    {
                        strWhere += " and totype= 0";
                    }
                }
                if (TextBox3.Text.Trim() != "")
                {
                    // A non-numeric site id is replaced with "0" in the box itself, so the query
                    // filters on siteid = 0 and the user sees the replacement; e.g. "abc" becomes
                    // "0".
                    if (Tool.IsNumeric(TextBox3.Text) == false) TextBox3.Text = "0";

                    strWhere = strWhere + " and siteid = " + ToHtm(TextBox3.Text.Trim());
                }

                if (touserid.Text.Trim() != "")
                {
                    // Same replacement as the site id; the user id is read only from its textbox,
                    // never from the query string.
                    if (Tool.IsNumeric(touserid.Text) == false) touserid.Text = "0";

                    strWhere = strWhere + " and userid = " + ToHtm(touserid.Text.Trim());
                }

                if (TextBox1.Text.Trim() != "")
                {
                    if (Tool.IsNumeric(TextBox1.Text.Trim()) == false) TextBox1.Text = "0";

                    strWhere = strWhere + " and book_classid = " + ToHtm(TextBox1.Text.Trim());
                }
                if (TextBox2.Text.Trim() != "")
                {
                    // Single quotes are doubled after ToHtm so a quote in the term does not end
                    // the string literal; the term is wrapped in % on both sides, e.g. rent gives
                    // remark like '%rent%'.
                    strWhere = strWhere + " and remark like '%" + ToHtm(TextBox2.Text.Trim()).Replace("'", "''") + "%'";
                }
            }


            // Defaults are the id column with OrderType "1"; DataGrid1_SortCommand replaces both
            // through ViewState.
            string OrderColunmName = "id";
            string OrderType = "1";

            if (this.ViewState["OrderColunmName"] != null && this.ViewState["OrderColunmName"].ToString() != "")
            {
                OrderColunmName = this.ViewState["OrderColunmName"].ToString();
            }

            if (this.ViewState["OrderType"] != null && this.ViewState["OrderType"].ToString() != "")
            {
                OrderType = this.ViewState["OrderType"].ToString();
            }
            else
            {
                // Storing the default makes ViewState["OrderType"] present after the first bind,
                // which DataGrid1_SortCommand relies on when it calls ToString on it to flip the
                // direction.
                this.ViewState["OrderType"] = OrderType;
            }


           
            wap_myAccount_BLL bll = new wap_myAccount_BLL(InstanceName);
            // The total is counted before fetching because the pager needs RecordCount to work out
            // the pages, and GetList also takes the total as an argument.
            long total = bll.GetListCount(strWhere);
            AspNetPager1.RecordCount = Convert.ToInt32(total);
            // The size is taken from the base page's PageSize on every bind, which is why
            // bt_go_Click writes a new size back to that property.
            AspNetPager1.PageSize = Convert.ToInt32(this.PageSize);

            // Fetches only the current page, passing the page size, the 1-based page index, the
            // filter, the order column, the precomputed total and the order type parsed to an int.
            DataGrid1.DataSource = bll.GetList(AspNetPager1.PageSize, AspNetPager1.CurrentPageIndex, strWhere,
                ""
                , OrderColunmName, total, Convert.ToInt32(OrderType));
            DataGrid1.DataBind();



            // Mirrors the pager into the go-to boxes so bt_go_Click starts from the current
            // values.
            tb_pagecount.Text = AspNetPager1.PageSize.ToString();
            tb_page.Text = AspNetPager1.CurrentPageIndex.ToString();
        }
        #endregion

        #region 搜索 +void bt_DoSearch_Click()
        /// <summary>
        /// 搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void bt_DoSearch_Click(object sender, EventArgs e)
        {
            // Builds the filter from the controls alone, without the tositeid and classid query
            // values that bindData reads, and binds the grid itself instead of calling bindData.
            strWhere = " 1=1";
           
            if (DropDownList3.SelectedValue.Trim() != "")
            {
                if (DropDownList3.SelectedValue.Trim() == "1")
                {
                    strWhere += " and totype= 1";
                }
                else if (DropDownList3.SelectedValue.Trim() == "0")
                {
                    strWhere += " and totype= 0";
                }
            } 
           
            if (TextBox3.Text.Trim() != "")
            {
                if (Tool.IsNumeric(TextBox3.Text) == false) TextBox3.Text = "0";
                strWhere = strWhere + " and siteid = " + ToHtm(TextBox3.Text.Trim());
            }

            if (touserid.Text.Trim() != "")
            {
                if (Tool.IsNumeric(touserid.Text) == false) touserid.Text = "0";

                strWhere = strWhere + " and userid = " + ToHtm(touserid.Text.Trim());
            }

            if (TextBox1.Text.Trim() != "")
            {
                if (Tool.IsNumeric(TextBox1.Text.Trim()) == false) TextBox1.Text = "0";

                strWhere = strWhere + " and book_classid = " + ToHtm(TextBox1.Text.Trim());
            }
            if (TextBox2.Text.Trim() != "")
            {
                strWhere = strWhere + " and remark like '%" + ToHtm(TextBox2.Text.Trim()).Replace("'", "''") + "%'";
            }


            string OrderColunmName = "id";
            string OrderType = "1";

            if (this.ViewState["OrderColunmName"] != null && this.ViewState["OrderColunmName"].ToString() != "")
            {
                OrderColunmName = this.ViewState["OrderColunmName"].ToString();
            }

            if (this.ViewState["OrderType"] != null && this.ViewState["OrderType"].ToString() != "")
            {
                OrderType = this.ViewState["OrderType"].ToString();
            }
            else
            {
                this.ViewState["OrderType"] = OrderType;
            }


           
            wap_myAccount_BLL bll = new wap_myAccount_BLL(InstanceName);
            long total = bll.GetListCount(strWhere);
            AspNetPager1.RecordCount = Convert.ToInt32(total);
            AspNetPager1.PageSize = Convert.ToInt32(this.PageSize);
            // A new filter may have fewer pages, so a search always starts on page 1.
            AspNetPager1.CurrentPageIndex = 1;



            DataGrid1.DataSource = bll.GetList(AspNetPager1.PageSize, AspNetPager1.CurrentPageIndex, strWhere,
              ""
              , OrderColunmName, total, Convert.ToInt32(OrderType));
            DataGrid1.DataBind();





            tb_pagecount.Text = AspNetPager1.PageSize.ToString();
            tb_page.Text = AspNetPager1.CurrentPageIndex.ToString();
        }
        #endregion


        #region 以下是DataGrid1事件处理程序
        protected void AspNetPager1_PageChanged(object src, PageChangedEventArgs e)
        {

            // The new page is set on the pager before bindData so that GetList fetches it;
            // bindData rebuilds the filter from the controls, so the current search is kept.
            AspNetPager1.CurrentPageIndex = e.NewPageIndex;
            tb_page.Text = e.NewPageIndex.ToString();
            tb_pagecount.Text = AspNetPager1.PageSize.ToString();
            bindData();
        }

        protected void DataGrid1_SortCommand(object source, System.Web.UI.WebControls.DataGridSortCommandEventArgs e)
        {
            // Clicking the current sort column flips OrderType between "0" and "1", while clicking
            // another column keeps the direction. Example: a first click on money sorts it with
            // "1", a second click on money uses "0", and a click on id then sorts id with "0".
            if (this.ViewState["OrderColunmName"] != null && this.ViewState["OrderColunmName"].ToString() != "")
            {
                if (this.ViewState["OrderColunmName"].ToString() == e.SortExpression)
                {
                    if (this.ViewState["OrderType"].ToString() == "0")
                    {
                        this.ViewState["OrderType"] = "1";
                    }
                    else
                    {
                        this.ViewState["OrderType"] = "0";
                    }
                }
            }
            // The column is stored after the comparison, so the comparison above sees the previous
            // column.
            this.ViewState["OrderColunmName"] = e.SortExpression;
            bindData();
        }
        #endregion



        /// <summary>
        /// 删除记录
        /// </summary>
        /// <returns></returns>
        private string DelRecords()
        {
            string strInfo = "";
            wap_myAccount_BLL bll = new wap_myAccount_BLL(InstanceName);
            // The selected ids arrive as one comma-separated value, e.g. "5,7,9".
            string hidHangBiaoShi = GetRequestValue("hidHangBiaoShis");
            if (hidHangBiaoShi != "")
            {
                string[] ss;
                ss = hidHangBiaoShi.Split(',');
                if (ss != null && ss.Length > 0)
                {
                    try
                    {

                        // Ids are deleted one by one without a transaction; a throw ends the loop,
                        // so earlier ids stay deleted and later ones are skipped. Example:
                        // "5,7,x,9" deletes 5 and 7, then Convert.ToInt64("x") throws and 9 is
                        // kept; a trailing comma leaves an empty last id that throws the same way.
                        for (int j = 0; j < ss.Length; j++)
                        {
                            //管理员删除
                            bll.Delete(Convert.ToInt64(ss[j]));
                        }


                    }
                    catch (Exception ex)
                    {
                        // Only the message is kept, and Page_Load stores it in strCommandResult.
                        strInfo = ex.Message;
                    }
                    finally
                    {

                    }
                }
                // Rebinds whether or not the loop failed, so the grid shows what was actually
                // deleted.
                bindData();
            }
            return strInfo;
        }

        /// <summary>
        /// 审核记录
        /// </summary>
        /// <returns></returns>
        private string CheckRecords()
        {
            string strInfo = "";
            string hidHangBiaoShi = GetRequestValue("hidHangBiaoShis");
            if (hidHangBiaoShi != "")
            {
                string[] ss;
                ss = hidHangBiaoShi.Split(',');
                if (ss != null && ss.Length > 0)
                {
                    // One connection serves every update in the loop and is closed in finally,
                    // even when a conversion or an update throws partway through.
                    SqlConnection conn = new SqlConnection(PubConstant.GetConnectionString(InstanceName));
                    try
                    {
                        conn.Open();

                        for (int j = 0; j < ss.Length; j++)
                        {
                            // The "check" command writes ischeck=0 for each id, with the id passed
                            // as the @id parameter.
                            SqlCommand cmd = new SqlCommand("update wap_myAccount set ischeck=0 where id=@id", conn);
                            cmd.Parameters.AddWithValue("@id", Convert.ToInt64(ss[j]));
                            cmd.ExecuteNonQuery();

                        }

                    }
                    catch (Exception ex)
                    {
                        strInfo = ex.Message;
                    }
                    finally
                    {
                        conn.Close();
                    }
                }
                bindData();
            }
            return strInfo;
        }


        /// <summary>
        /// 反审核记录
        /// </summary>
        /// <returns></returns>
        private string UnCheckRecords()
        {
            string strInfo = "";
            string hidHangBiaoShi = GetRequestValue("hidHangBiaoShis");
            if (hidHangBiaoShi != "")
            {
                string[] ss;
                ss = hidHangBiaoShi.Split(',');
                if (ss != null && ss.Length > 0)
                {
                    SqlConnection conn = new SqlConnection(PubConstant.GetConnectionString(InstanceName));
                    try
                    {
                        conn.Open();

                        for (int j = 0; j < ss.Length; j++)
                        {
                            // The "uncheck" command writes ischeck=1, the opposite of
                            // CheckRecords; a failing id stops the loop in the same way, keeping
                            // the earlier updates.
                            SqlCommand cmd = new SqlCommand("update wap_myAccount set ischeck=1 where id=@id", conn);
                            cmd.Parameters.AddWithValue("@id", Convert.ToInt64(ss[j]));
                            cmd.ExecuteNonQuery();

                        }

                    }
                    catch (Exception ex)
                    {
                        strInfo = ex.Message;
                    }
                    finally
                    {
                        conn.Close();
                    }
                }
                bindData();
            }
            return strInfo;
        }

        /// <summary>
        /// 返回到留言列表
        /// </summary>
        /// <returns></returns>
        private string ReBack()
        {
            string strInfo = "";

            try
            {
                string hidHangBiaoShi = GetRequestValue("hidHangBiaoShis");

                if (hidHangBiaoShi != "")
                {
                    // The raw id list becomes the id value for admin_guestlist.aspx;
                    // Response.Redirect ends the current response, so nothing after it in this
                    // request reaches the browser.
                    Response.Redirect("admin_guestlist.aspx?id=" + hidHangBiaoShi);
                }
            }
            catch (Exception ex)
            {
                strInfo = ex.Message;
            }

            return strInfo;
        }




        /// <summary>
        /// 转页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void bt_go_Click(object sender, EventArgs e)
        {

            int n = 0;
            // TryParse only validates both boxes here; n is discarded and the values are converted
            // again below. Non-numeric input shows a message box and skips rebinding.
            if (!int.TryParse(tb_page.Text.Trim(), out n))
            {
                BralaRia.WebSite.ExUtility.MessageBox.Show(this, "请在转到处输入数值！");
            }
            else if (!int.TryParse(tb_pagecount.Text.Trim(), out n))
            {
                BralaRia.WebSite.ExUtility.MessageBox.Show(this, "请在页数处输入数值！");
            }
            else
            {
                if (tb_pagecount.Text.Trim() != "")
                {
                    if (AspNetPager1.PageSize != Convert.ToInt32(tb_pagecount.Text.Trim()))
                    {
                        AspNetPager1.PageSize = Convert.ToInt32(tb_pagecount.Text.Trim());
                        // Writing the size back to PageSize keeps it in place; otherwise bindData
                        // would restore the old size from this.PageSize on the next line that sets
                        // AspNetPager1.PageSize.
                        this.PageSize = AspNetPager1.PageSize.ToString();
                    }
                }

                if (tb_page.Text.Trim() != "")
                {
                    AspNetPager1.CurrentPageIndex = Convert.ToInt32(tb_page.Text.Trim());
                }
                bindData();
            }
        }


        /// <summary>
        /// 账单类型
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public string getTypeName(string id)
        {
            // Maps a totype value to a label: "0" is expense (支出), "1" is income (收入), and
            // anything else, including null, is other (其它).
            if (id == "0")
            {
                return "支出";
            }
            else if (id == "1")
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
