/*
 * Appends error entries to one text file per day, in a folder named by the CONST_STR_INETNETLOG
 * app setting. The static constructor resolves and creates that folder once and makes sure the
 * path ends with a separator. WriteLog then opens, writes and closes the day's file under a shared
 * lock for each entry, and tags each entry with the session user id.
 */
using System;
using System.Configuration;
using System.IO;
using System.Web;


namespace LORVETRO
{
    public class LogWriter
    {
        private static string FolderPath;
        private static StreamWriter sw;
        private static readonly object swLock = new object();

        /// <summary>
        /// If the setting is missing, ToString throws and FolderPath stays null. Later file names
        /// then have no folder part and resolve against the process working directory.
        /// </summary>
        static LogWriter()
        {
            try
            {
                FolderPath = ConfigurationManager.AppSettings["CONST_STR_INETNETLOG"].ToString();

                if (!Directory.Exists(FolderPath))
                {
                    Directory.CreateDirectory(FolderPath);
                }

                if (!FolderPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    FolderPath += Path.DirectorySeparatorChar;
                }
            }
            catch
            {
                
            }
        }

        public static void WriteLog(string pageName, string MethodName, string message)
        {
           try
            {

                string userId = "";

                // A null HttpContext.Current or Session throws here. The outer catch swallows that
                // exception, so the entry is silently lost.
                if (HttpContext.Current.Session["UserId"] != null)
                {
                    userId = Convert.ToString(HttpContext.Current.Session["UserId"]);
                }

                // Serializes concurrent requests, because sw is one shared static field and every
                // writer appends to the same daily file.
                lock (swLock)
                {
                // Builds the name as four-digit year, then two-digit month and day. The true
                // argument opens the file for appending.
                sw = new StreamWriter(FolderPath + DateTime.Now.Year.ToString("0000") + DateTime.Now.Month.ToString("00")
                                 + DateTime.Now.Day.ToString("00") + ".txt", true);

                sw.WriteLine(DateTime.Now.Hour.ToString("00") + ":" + DateTime.Now.Minute.ToString("00") + ":"
                            + DateTime.Now.Second.ToString("00") + " : " + userId.Trim()
                            + " :     Page Name: " + pageName + "  MethodName:  "
                            + MethodName.ToString() + "  Error Message: " + message.ToString());
                // Eighty asterisks separate one entry from the next.
                sw.WriteLine((new string('*', 80)));
                sw.Close();
                }
            }
            catch
            {

            }
       }
    }
}
