/*
 * Field-only holders for rows of wap_myAccount, [class] and [user], filled by the BLL and page
 * classes. Strings start as "" rather than null, and numbers start at 0. So an object left
 * unfilled when a lookup finds no row reads as an empty record, such as a user with userid 0.
 */
using System;

namespace BralaRia.ClassManager.Model
{
    /// <summary>
    /// 账单 wap_myAccount
    /// </summary>
    public class wap_myAccount_Model
    {
        public long id;
        public long siteid;
        public long userid;
        public long book_classid;
        public long toType;
        public decimal money;
        public string remark = "";
        public long payTime;
        public DateTime addTime;
        public long ischeck;
    }

    /// <summary>
    /// 栏目 [class]
    /// </summary>
    public class class_Model
    {
        public long classid;
        public string adminusername = "";
        public string introduce = "";
        public string sitedowntip = "";
        public long ismodel;
        public long total;
    }

    /// <summary>
    /// 用户 [user]，网站即站长的用户记录（userid = siteid）
    /// </summary>
    public class user_Model
    {
        public long userid;
        public long siteid;
        public string username = "";
        public string managerlvl = "";
        public long MaxPerPage_Default;
        public long IsCheckSite;
    }
}
