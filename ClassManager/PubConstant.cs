/*
 * Reads application settings and named connection strings from the config file.
 */
using System.Configuration;

namespace BralaRia.ClassManager
{
    public class PubConstant
    {
        /// <summary>
        /// Web.config 的 appSettings，没有时为 ""
        /// </summary>
        public static string GetAppString(string key)
        {
            string value = ConfigurationManager.AppSettings[key];
            return value == null ? "" : value;
        }

        /// <summary>
        /// 实例的数据库连接串
        /// </summary>
        public static string GetConnectionString(string InstanceName)
        {
            // An unknown or empty name gives a null entry, so reading ConnectionString throws.
            return ConfigurationManager.ConnectionStrings[InstanceName].ConnectionString;
        }
    }
}
