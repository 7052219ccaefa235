/*
 * Front-end page base: after the admin base has loaded the sid user, it reads siteid, classid and
 * display options from the query string. It then loads the site owner's user row and the class
 * row. It also adds a login gate, a per-IP rate limit held in Application state, and a record of
 * the user's last action.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using BralaRia.ClassManager.ExUtility;
using BralaRia.ClassManager.Model;
using BralaRia.ClassManager.Tool;

namespace BralaRia.ClassManager
{
    /// <summary>
    /// WAP 页面：siteid、classid、sid 来自查询串，Page_Load 之前载入 userVo、siteVo、classVo
    /// </summary>
    public class PageWap : BasePage
    {
        public string siteid = "0";
        public string classid = "0";
        public string sid = "";
        public string userid = "0";
        public string http_start = "";
        public string ver = "";
        public string lang = "";
        public user_Model siteVo = new user_Model();
        public class_Model classVo = new class_Model();

        protected override void OnInit(EventArgs e)
        {
            // base.OnInit must run first, because userid below is copied from the userVo it loads.
            base.OnInit(e);
            // A missing or non-digit value keeps the default "0", so the long.Parse calls below
            // get digits only.
            if (WapTool.IsNumeric(Request.QueryString["siteid"])) siteid = Request.QueryString["siteid"];
            if (WapTool.IsNumeric(Request.QueryString["classid"])) classid = Request.QueryString["classid"];
            sid = GetRequestValue("sid");
            ver = Request.QueryString["ver"] == null ? "1" : Request.QueryString["ver"];
            lang = Request.QueryString["lang"] == null ? "0" : Request.QueryString["lang"];
            http_start = "http://" + Request.ServerVariables["HTTP_HOST"] + "/";
            userid = userVo.userid.ToString();
            // Loads the user whose userid is siteid, which is the site owner's record; with no
            // match siteVo stays empty.
            siteVo = GetUser("userid", long.Parse(siteid));
            DataSet ds = DbHelperSQL.ExecuteDataset(WapTool._ConnStr, CommandType.Text, "select * from [class] where classid=@classid", new SqlParameter("@classid", long.Parse(classid)));
            // With no class row, classVo keeps its defaults, including classid 0.
            if (ds.Tables[0].Rows.Count > 0)
            {
                DataRow dr = ds.Tables[0].Rows[0];
                classVo.classid = Convert.ToInt64(dr["classid"]);
                classVo.adminusername = dr["adminusername"].ToString();
                classVo.introduce = dr["introduce"].ToString();
                classVo.sitedowntip = dr["sitedowntip"].ToString();
                classVo.ismodel = Convert.ToInt64(dr["ismodel"]);
                classVo.total = Convert.ToInt64(dr["total"]);
            }
        }

        public void IsLogin(string userid, string backurl)
        {
            // Compares the argument, not the field of the same name; "0" is what a guest's userid
            // becomes.
            if (userid == "0")
            {
                ShowTip("请先登录！");
            }
        }

        /// <summary>
        /// 同一 IP 在 seconds 秒内已操作过时为 true；否则记下时间，为 false
        /// </summary>
        public bool isCheckIPTime(long seconds)
        {
            string key = "IPTime_" + Request.UserHostAddress;
            Application.Lock();
            try
            {
                // For example, with seconds 30, a call 20 seconds after the stored time returns
                // true and leaves the time unchanged, so the wait counts from the last allowed
                // call. A call 40 seconds after returns false and stores the new time.
                if (Application[key] != null && DateTime.Now.Subtract((DateTime)Application[key]).TotalSeconds < seconds) return true;
                Application[key] = DateTime.Now;
                return false;
            }
            finally
            {
                Application.UnLock();
            }
        }

        /// <summary>
        /// 记下用户最近的动作和时间
        /// </summary>
        public void VisiteCount(string action)
        {
            // Sets lastaction and lasttime on the row of userVo.userid; for a guest this targets
            // userid 0.
            DbHelperSQL.ExecuteNonQuery(WapTool._ConnStr, "update [user] set lastaction=@action,lasttime=@time where userid=@userid",
                new SqlParameter("@action", action), new SqlParameter("@time", DateTime.Now), new SqlParameter("@userid", userVo.userid));
        }
    }
}
