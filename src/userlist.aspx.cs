/*
 * Back-office grid of the current site's account rows. On first load it fills the move-target
 * class list and binds the grid. On every request it runs the command named by the CommandType
 * query value against the comma-separated ids in hidHangBiaoShis. Commands delete rows, move them
 * to the class chosen in DropDownList2, set ischeck to 0 or 1, or redirect. The delete, move and
 * check commands rebind the grid when ids are given. bindData and bt_DoSearch_Click build the same
 * siteid-scoped filter from the search controls, with sort state kept in ViewState and paging
 * handled by AspNetPager1.
 */
using System;
using System.Data;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using BralaRia.ClassManager.BLL;
using BralaRia.ClassManager.Model;
using BralaRia.ClassManager.Tool;
using BralaRia.ClassManager;
using BralaRia.WebSite.ExUtility;

namespace BralaRia.WebSite.myAccount
{
    public partial class userlist : BasePage
    {
        /// <summary>
        /// Passed to each BLL and to GetConnectionString, so every query in this page uses the same
        /// configured instance.
        /// </summary>
        private string InstanceName = PubConstant.GetAppString("InstanceName");
        public string strCommandType = "";
        public string strCommandResult = "";
        public string strHangBiaoShi = "";
        public string domain = "";
        /// <summary>
        /// Elapsed milliseconds of the whole Page_Load as text, set at its end.
        /// </summary>
        public string loadpagetime = "";
        public string classid = "";
        /// <summary>
        /// Filter built per request. bindData rebuilds it only while it is still empty.
        /// </summary>
        public string strWhere = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            DateTime dt1 = System.DateTime.Now;
            // The listed manager levels are checked before any binding or command runs.
            IsCheckManagerLvl("|00|02|03|", "", "");
            // Only the first request fills the dropdown and grid. On postbacks the controls keep
            // their state and the event handlers rebind.
            if (!this.Page.IsPostBack)
            {
                LoadTree();
                bindData();
            }

            // Read again here so the public classid field is also set on postbacks, where bindData
            // may not run.
            classid = GetRequestValue("classid");

            strCommandType = GetRequestValue("CommandType");
            // Lower-cased, so command names match in any case. A missing or unknown CommandType
            // leaves strCommandResult empty and does nothing.
            switch (strCommandType.ToLower())
            {
                case "edit":
                    strCommandResult = "";
                    break;
                case "reback":
                    strCommandResult = ReBack();
                    break;
                case "myitem":
                    strCommandResult = TranMyRecords();
                    break;
                case "check":
                    strCommandResult = CheckRecords();
                    break;
                case "uncheck":
                    strCommandResult = UnCheckRecords();
                    break;
                case "del":
                    strCommandResult = DelRecords();
                    break;
            }

            domain = Domain;
            // The measured span includes the first bind and any command run above.
            DateTime dt2 = System.DateTime.Now;
            TimeSpan ts = dt2 - dt1;
            loadpagetime = ts.TotalMilliseconds.ToString();
        }
        #region 数据绑定
        private void bindData()
        {
            classid = GetRequestValue("classid");
            // The classid query value overwrites TextBox4 on each bind, so the class filter always
            // follows the query string, and an empty classid clears it.
            TextBox4.Text = classid;
            //获得查询条件
            if (strWhere == "")
            {
                // Every filter starts from the current site, so rows of other sites never appear.
                strWhere = " 1=1 and siteid=" + SiteId;

                #region

                // Only the values 1 and 0 add a type filter. Any other selection lists all types.
                if (DropDownList3.SelectedValue.Trim() != "")
                {
                    if (DropDownList3.SelectedValue.Trim() == "1")
                    {

                        strWhere += " and totype=1";
                    }
                    else if (DropDownList3.SelectedValue.Trim() == "0")
                    {
                        strWhere += " and totype=0";
                    }
                }

                if (this.touserid.Text.Trim() != "")
                {
                    // A non-numeric user id is rewritten to 0 in the box itself, so the box shows
                    // the value actually filtered on. TextBox4 is treated the same way.
                    if(!WapTool.IsNumeric(this.touserid.Text))this.touserid.Text="0";

                    strWhere = strWhere + " and userid = " + ToHtm(this.touserid.Text.Trim()) + "";

                }
                if (this.TextBox4.Text.Trim() != "")
                {
                    if (!WapTool.IsNumeric(this.TextBox4.Text.Trim())) this.TextBox4.Text = "0";
                    strWhere = strWhere + " and book_classid = " + ToHtm(this.TextBox4.Text.Trim()) + "";
                }

                if (this.TextBox5.Text.Trim() != "")
                {
                    // The remark text goes through ToHtm and has single quotes doubled before it
                    // is placed inside the LIKE pattern.
                    strWhere = strWhere + " and remark like '%" + ToHtm(this.TextBox5.Text.Trim()).Replace("'", "''") + "%'";
                }

                #endregion
            }

            //排序字段和排序方式
            string strOrderColunmName = "id";
            // The default order type is 1 with sort column id, unless ViewState holds choices made
            // through DataGrid1_SortCommand.
            string strOrderType = "1";
            if (this.ViewState["OrderColunmName"] != null && this.ViewState["OrderColunmName"].ToString() != "")
            {
                strOrderColunmName = this.ViewState["OrderColunmName"].ToString();
            }
            if (this.ViewState["OrderType"] != null && this.ViewState["OrderType"].ToString() != "")
            {
                strOrderType = this.ViewState["OrderType"].ToString();
            }
            else
            {
                // DataGrid1_SortCommand later calls ToString on OrderType once a sort column is
                // stored, so a value must already be present.
                this.ViewState["OrderType"] = strOrderType;
            }

            wap_myAccount_BLL bllWAPBook = new wap_myAccount_BLL(InstanceName);
            // One count with the same filter feeds the pager and GetList. Convert.ToInt32 throws
            // if the count exceeds int.MaxValue.
            long ir = bllWAPBook.GetListCount(strWhere);
            this.AspNetPager1.RecordCount = Convert.ToInt32(ir);

            // PageSize is parsed on every bind, so a size changed in bt_go_Click takes effect only
            // because that handler also updates PageSize.
            this.AspNetPager1.PageSize = Convert.ToInt32(PageSize);
            // Fetches the current page with an empty field list, the stored sort column and the
            // order type parsed to int.
            this.DataGrid1.DataSource = bllWAPBook.GetList(AspNetPager1.PageSize, AspNetPager1.CurrentPageIndex, strWhere, "", strOrderColunmName, ir, Convert.ToInt32(strOrderType));

            this.DataGrid1.DataBind();

            // Copies the pager state into the go-to boxes so bt_go_Click starts from the values
            // shown.
            tb_pagecount.Text = this.AspNetPager1.PageSize.ToString();
            tb_page.Text = AspNetPager1.CurrentPageIndex.ToString();
        }

        #endregion
        #region 各树
        private void LoadTree()
        {
            sys_wap_all_type_BLL bllTree = new sys_wap_all_type_BLL(InstanceName);
            // Selects this site's classes whose type path is myAccount/index.aspx and shows each
            // as classid_classname with classid as the value, e.g. 5_Home with value 5.
            DataSet ds = bllTree.GetListBySQL("select b.classid,b.classname,Cast(b.classid as nvarchar(32))+'_'+b.classname as link from [systype] a,[class] b where a.typeid=b.typeid  and b.userid='" + SiteId + "' and a.typepath='myAccount/index.aspx'");
            if (ds.Tables[0].Rows.Count > 0)
            {
                this.DropDownList2.DataSource = ds.Tables[0];
                this.DropDownList2.DataTextField = ds.Tables[0].Columns["link"].ToString();
                this.DropDownList2.DataValueField = ds.Tables[0].Columns["classid"].ToString();
                this.DropDownList2.DataBind();
            }
            else
            {
                // With no classes the list holds only a placeholder whose value is empty.
                this.DropDownList2.Items.Insert(0, new System.Web.UI.WebControls.ListItem("还没有我的栏目", ""));
                DropDownList2.SelectedIndex = 0;
            }
        }
        #endregion
        #region 删除记录
        private string DelRecords()
        {
            string strCommandResult = "";
            // Selected row ids, comma-separated, e.g. "3,7,9".
            string hidHangBiaoShi = GetRequestValue("hidHangBiaoShis");
            if (hidHangBiaoShi != "")
            {
                string[] info = hidHangBiaoShi.Split(',');
                if (info != null && info.Length > 0)
                {
                    System.Data.SqlClient.SqlConnection conn = null;
                    try
                    {

                        for (int i = 0; i < info.Length; i++)
                        {
                            // Each id gets its own connection, opened and closed around one
                            // delete. The finally block closes the last one if a delete throws.
                            conn = new System.Data.SqlClient.SqlConnection(PubConstant.GetConnectionString(InstanceName));
                            System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("delete from wap_myAccount where siteid=" + SiteId + " and id=@id", conn);
                            // The id is bound as a parameter and the site id is part of the
                            // statement, so only rows of the current site are deleted.
                            cmd.Parameters.AddWithValue("@id", info[i]);
                            conn.Open();
                            cmd.ExecuteNonQuery();
                            conn.Close();
                        }
                    }
                    catch (Exception err)
                    {

                        // The first failure ends the loop. Rows deleted before it stay deleted,
                        // and the message is returned instead of showing the success box.
                        strCommandResult = err.Message;
                    }
                    finally
                    {
                        if (conn != null) conn.Close();
                    }
                    if (strCommandResult == "") MessageBox.Show(this, "删除成功！");
                    // Rebinds even after an error, so the grid shows the rows that remain.
                    bindData();
                }
            }
            return (strCommandResult);
        }
        #endregion
        #region 放回原表
        private string ReBack()
        {
            string strCommandResult = "";
            try
            {
                string hidHangBiaoShi = GetRequestValue("hidHangBiaoShis");
                if (hidHangBiaoShi != "")
                {
                    // Sends the raw selected id list on to admin_guestlist.aspx as its id value.
                    Response.Redirect("admin_guestlist.aspx?id=" + hidHangBiaoShi + "");
                }
            }
            catch (Exception err)
            {

                strCommandResult = err.Message;
            }
            return (strCommandResult);
        }
        #endregion
        #region 转移记录
        /// <summary>
        /// Moves the selected rows to the class picked in DropDownList2 over one shared connection
        /// and counts the affected rows in k.
        /// </summary>
        private string TranMyRecords()
        {
            string strCommandResult = "";
            string strstr = "";
            int k = 0;
            string hidHangBiaoShi = GetRequestValue("hidHangBiaoShis");
            if (hidHangBiaoShi != "")
            {
                string[] info = hidHangBiaoShi.Split(',');
                System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(PubConstant.GetConnectionString(InstanceName));
                conn.Open();
                if (info != null && info.Length > 0)
                {
                    for (int i = 0; i < info.Length; i++)
                    {
                        try
                        {
                            // Only rows of the current site are moved. An id that matches no row
                            // adds 0 to k.
                            System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("update wap_myAccount set book_classid=@classid where siteid = " + SiteId + " and id=@id", conn);
                            cmd.Parameters.AddWithValue("@classid", DropDownList2.SelectedItem.Value);
                            cmd.Parameters.AddWithValue("@id", info[i]);
                            k = k + cmd.ExecuteNonQuery();
                            // The message is recomputed after each row. With ids "3,7,9" where 7
                            // has no row, k ends at 2 and the second count is 3 - 2 = 1.
                            strstr = "成功转移：" + k.ToString() + "条记录,已存在" + System.Convert.ToString(info.Length - k) + "条！";
                        }
                        catch (Exception err)
                        {
                            strCommandResult = err.Message;
                            // The first error stops the loop, leaving earlier updates in place and
                            // strstr holding the counts so far.
                            break;
                        }
                    }
                }
                else
                {
                    if (strstr == "")
                    {
                        strstr = "没有更新到数据！";
                    }
                }
                conn.Close();
            }
            // Rebinds even when no ids were given. The box appears only if at least one update
            // completed.
            bindData();
            if (strstr != "")
            {
                MessageBox.Show(this, strstr);
            }
            return (strCommandResult);
        }
        #endregion

        #region 查询内容
        /// <summary>
        /// Builds the filter from the controls the same way bindData does. Unlike bindData, it
        /// resets to page 1 and shows errors in a message box instead of letting them propagate.
        /// </summary>
        protected void bt_DoSearch_Click(object sender, System.EventArgs e)
        {

            //获得查询条件
            strWhere = " 1=1 and siteid=" + SiteId;

            if (DropDownList3.SelectedValue.Trim() != "")
            {
                if (DropDownList3.SelectedValue.Trim() == "1")
                {
                    strWhere += " and totype=1";
                }
                else if (DropDownList3.SelectedValue.Trim() == "0")
                {
                    strWhere += " and totype=0";
                }
            }

            if (this.touserid.Text.Trim() != "")
            {
                if (!WapTool.IsNumeric(this.touserid.Text)) this.touserid.Text = "0";
                strWhere = strWhere + " and userid = " + ToHtm(this.touserid.Text.Trim()) + "";
            }
            if (this.TextBox4.Text.Trim() != "")
            {
                if (!WapTool.IsNumeric(this.TextBox4.Text.Trim())) this.TextBox4.Text = "0";
                strWhere = strWhere + " and book_classid = " + ToHtm(this.TextBox4.Text.Trim()) + "";
            }

            if (this.TextBox5.Text.Trim() != "")
            {
                strWhere = strWhere + " and remark like '%" + ToHtm(this.TextBox5.Text.Trim()).Replace("'", "''") + "%'";
            }
            //排序字段和排序方式
            string strOrderColunmName = "id";
            string strOrderType = "1";
            if (this.ViewState["OrderColunmName"] != null && this.ViewState["OrderColunmName"].ToString() != "")
            {
                strOrderColunmName = this.ViewState["OrderColunmName"].ToString();
            }
            if (this.ViewState["OrderType"] != null && this.ViewState["OrderType"].ToString() != "")
            {
                strOrderType = this.ViewState["OrderType"].ToString();
            }
            else
            {
                this.ViewState["OrderType"] = strOrderType;
            }
            try
            {
                wap_myAccount_BLL bllWAPBook = new wap_myAccount_BLL(InstanceName);
                long ir = bllWAPBook.GetListCount(strWhere);
                this.AspNetPager1.RecordCount = Convert.ToInt32(ir);
                this.AspNetPager1.PageSize = Convert.ToInt32(PageSize);
                // A new search starts at page 1, so the page index from the earlier result is not
                // carried into the new one.
                this.AspNetPager1.CurrentPageIndex = 1;

                this.DataGrid1.DataSource = bllWAPBook.GetList(AspNetPager1.PageSize, AspNetPager1.CurrentPageIndex, strWhere, "", strOrderColunmName, ir, Convert.ToInt32(strOrderType));
                this.DataGrid1.DataBind();
            }
            catch (Exception err)
            {
                MessageBox.Show(this, err.ToString());
            }
            tb_pagecount.Text = this.AspNetPager1.PageSize.ToString();
            tb_page.Text = AspNetPager1.CurrentPageIndex.ToString();
        }
        #endregion
        #region 排序
        /// <summary>
        /// Clicking the column already sorted flips OrderType between 0 and 1. Clicking another
        /// column switches only the column and keeps the current direction.
        /// </summary>
        protected void DataGrid1_SortCommand(object source, System.Web.UI.WebControls.DataGridSortCommandEventArgs e)
        {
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

            this.ViewState["OrderColunmName"] = e.SortExpression;

            bindData();
        }
        #endregion
        #region 分页
        /// <summary>
        /// The new index must be set before bindData, which reads CurrentPageIndex when fetching
        /// rows.
        /// </summary>
        protected void AspNetPager1_PageChanged(object src, Wuqi.Webdiyer.PageChangedEventArgs e)
        {
            AspNetPager1.CurrentPageIndex = e.NewPageIndex;
            this.tb_page.Text = e.NewPageIndex.ToString();
            tb_pagecount.Text = this.AspNetPager1.PageSize.ToString();
            bindData();
        }
        #endregion
        #region 新增记录
        protected void bt_New_Click(object sender, System.EventArgs e)
        {
            Response.Redirect("addUser.aspx?book_id=");
        }
        #endregion
        #region 转到指定页
        /// <summary>
        /// Both boxes must parse as int before anything changes. Then the page size and page index
        /// from the boxes are applied and the grid rebinds.
        /// </summary>
        protected void bt_go_Click(object sender, System.EventArgs e)
        {
            int ir;
            if (!int.TryParse(tb_page.Text.Trim(), out ir))
            {
                MessageBox.Show(this, "请在转到处输入数值！");
            }
            else if (!int.TryParse(tb_pagecount.Text.Trim(), out ir))
            {
                MessageBox.Show(this, "请在页数处输入数值！");
            }
            else
            {
                if (tb_pagecount.Text.Trim() != "")
                {
                    if (!(this.AspNetPager1.PageSize == Convert.ToInt32(tb_pagecount.Text.Trim())))
                    {
                        AspNetPager1.PageSize = Convert.ToInt32(tb_pagecount.Text.Trim());

                        // Without this write, bindData would reset the pager to the old PageSize
                        // value.
                        PageSize = this.AspNetPager1.PageSize.ToString();
                    }
                }

                if (tb_page.Text.Trim() != "")
                {
                    // The page index is not range-checked here before bindData uses it.
                    this.AspNetPager1.CurrentPageIndex = Convert.ToInt32(tb_page.Text.Trim());
                }

                bindData();
            }
        }
        #endregion
        #region 审核记录
        /// <summary>
        /// Sets ischeck to 0 on each selected row of this site over one connection, after the
        /// manager checks.
        /// </summary>
        private string CheckRecords()
        {
            CheckManagerLvl("01");
            #region 验证
            // Managers other than level 00 are refused while IsCheckSite is 1. They get a message
            // and an empty result, and nothing is updated or rebound.
            if (ManagerLvl != "00")
            {
                if (IsCheckSite == "1")
                {
                    MessageBox.Show(this, "超级管理员设置您网站内容需要审核，请联系超级管理员审核！");
                    return "";
                }
            }
            #endregion
            string strCommandResult = "";
            string hidHangBiaoShi = GetRequestValue("hidHangBiaoShis");
            if (hidHangBiaoShi != "")
            {
                string[] info = hidHangBiaoShi.Split(',');
                if (info != null && info.Length > 0)
                {
                    System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(PubConstant.GetConnectionString(InstanceName));
                    try
                    {
                        conn.Open();
                        for (int i = 0; i < info.Length; i++)
                        {
                            // A failing id ends the loop with earlier rows already updated. The
                            // finally block closes the connection in every case.
                            System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("update wap_myAccount set ischeck=0 where id=@id and siteid=" + SiteId + "", conn);
                            cmd.Parameters.AddWithValue("@id", info[i]);
                            cmd.ExecuteNonQuery();
                        }
                    }
                    catch (Exception err)
                    {

                        strCommandResult = err.Message;
                    }
                    finally
                    {
                        conn.Close();
                    }

                }
                bindData();
            }
            return (strCommandResult);
        }
        #endregion
        #region 反审核记录
        /// <summary>
        /// Same flow as CheckRecords, with the same level check and IsCheckSite refusal, but it
        /// sets ischeck to 1.
        /// </summary>
        private string UnCheckRecords()
        {
            CheckManagerLvl("01");
            #region 验证
            if (ManagerLvl != "00")
            {
                if (IsCheckSite == "1")
                {
                    MessageBox.Show(this, "超级管理员设置您网站内容需要审核，请联系超级管理员审核！");
                    return "";
                }
            }
            #endregion
            string strCommandResult = "";
            string hidHangBiaoShi = GetRequestValue("hidHangBiaoShis");
            if (hidHangBiaoShi != "")
            {
                string[] info = hidHangBiaoShi.Split(',');
                if (info != null && info.Length > 0)
                {
                    System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(PubConstant.GetConnectionString(InstanceName));
                    try
                    {
                        conn.Open();
                        for (int i = 0; i < info.Length; i++)
                        {
                            System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("update wap_myAccount set ischeck=1 where id=@id and siteid=" + SiteId + "", conn);
                            cmd.Parameters.AddWithValue("@id", info[i]);
                            cmd.ExecuteNonQuery();
                        }
                    }
                    catch (Exception err)
                    {
                        strCommandResult = err.Message;
                    }
                    finally
                    {
                        conn.Close();
                    }
                }
                bindData();
            }
            return (strCommandResult);
        }
        #endregion
        /// <summary>
        /// String form of the type label lookup for the grid: "0" is expense, "1" is income, and
        /// anything else is other.
        /// </summary>
        public string getTypeName(string id)
        {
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
                return ("其它");
            }


        }
    }
}
