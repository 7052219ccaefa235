/*
 * Runs any SQL text on the default database and returns ExecuteNonQuery's affected-row count.
 */
using BralaRia.ClassManager.ExUtility;
using BralaRia.ClassManager.Tool;

namespace BralaRia.ClassManager
{
    public class MainBll
    {
        public static int UpdateSQL(string sql)
        {
            return DbHelperSQL.ExecuteNonQuery(WapTool._ConnStr, sql);
        }
    }
}
