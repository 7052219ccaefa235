/*
 * Thin ADO.NET wrappers that open a connection per call and dispose of it before returning.
 * ExecuteDataset hands back a disconnected DataSet with one table per result set, and
 * ExecuteNonQuery returns the affected row count.
 */
using System.Data;
using System.Data.SqlClient;

namespace BralaRia.ClassManager.ExUtility
{
    public class DbHelperSQL
    {
        public static DataSet ExecuteDataset(string connStr, CommandType commandType, string sql, params SqlParameter[] parms)
        {
            using (SqlConnection conn = new SqlConnection(connStr))
            {
                SqlCommand cmd = new SqlCommand(sql, conn);
                cmd.CommandType = commandType;
                cmd.Parameters.AddRange(parms);
                DataSet ds = new DataSet();
                // Fill opens and closes the connection itself, which is why only ExecuteNonQuery
                // calls Open.
                new SqlDataAdapter(cmd).Fill(ds);
                return ds;
            }
        }

        public static int ExecuteNonQuery(string connStr, string sql, params SqlParameter[] parms)
        {
            using (SqlConnection conn = new SqlConnection(connStr))
            {
                SqlCommand cmd = new SqlCommand(sql, conn);
                cmd.Parameters.AddRange(parms);
                conn.Open();
                return cmd.ExecuteNonQuery();
            }
        }
    }
}
