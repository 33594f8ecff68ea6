using System.IO;
using System.Web;
using AuthConstants;
using MySqlConnector;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BackEnd.Tests
{
    /// <summary>
    /// The sites' files and database, and the auth site's start as Application_Start runs it.
    /// </summary>
    internal static class Site
    {
        public static readonly string Root = FindRoot();
        public static readonly string AuthDat = Path.Combine(Root, "005_SapphireInterface/src/SapphireInterface/SingleConStrings.DAT");
        private static bool authStarted;

        public static Service StartAuth()
        {
            if (!authStarted)
            {
                ErrorLog.GetServerName("127.0.0.1");
                ConfigManager.PopulateConfigParamsFromDB(AuthDat);
                DaldeRel.GenericConfigManager.PopulateConfigParamsFromDB(AuthDat, "12");
                MsgMaster.LoadMsgMaster();
                authStarted = true;
            }
            HttpContext.Current = new HttpContext(new HttpRequest("", "http://127.0.0.1/Service.asmx", ""), new HttpResponse(TextWriter.Null));
            return new Service();
        }

        public static object Sql(string sql)
        {
            using (MySqlConnection connection = new MySqlConnection("Server=127.0.0.1;Database=webadmin;User ID=backend;Password=backend"))
            {
                connection.Open();
                return new MySqlCommand(sql, connection).ExecuteScalar();
            }
        }

        private static string FindRoot()
        {
            string dir = Directory.GetCurrentDirectory();
            while (!File.Exists(Path.Combine(dir, "BackEnd.sln")))
                dir = Path.GetDirectoryName(dir);
            return dir;
        }
    }
}
