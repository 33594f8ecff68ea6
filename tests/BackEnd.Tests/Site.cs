using System;
using System.Collections.Specialized;
using System.IO;
using System.Messaging;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Web.Hosting;
using System.Xml.Linq;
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
        /// <summary>
        /// Walks up from the current directory to the folder holding BackEnd.sln. If no parent
        /// holds it, GetDirectoryName returns null at the drive root and the next Path.Combine
        /// throws.
        /// </summary>
        public static readonly string Root = FindRoot();
        public static readonly string AuthDat = Path.Combine(Root, "Auth/SingleConStrings.DAT");
        /// <summary>
        /// The flag has no lock. Loading runs once per process only because the assembly attribute
        /// above runs tests one at a time.
        /// </summary>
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
            return new Service();
        }

        // a web method of the started auth site, called as a form POST; the <string> it answers
        public static string CallAuth(string method, params string[] nameValues)
        {
            NameValueCollection form = new NameValueCollection();
            // nameValues alternates name and value. An odd count throws IndexOutOfRangeException
            // on the last name.
            for (int i = 0; i < nameValues.Length; i += 2)
                form.Add(nameValues[i], nameValues[i + 1]);
            using (WebClient client = new WebClient())
            {
                byte[] reply = client.UploadValues("http://127.0.0.1:8080/Service.asmx/" + method, form);
                // The asmx reply is an XML document whose root element holds the answer, so
                // Root.Value is the text the method returned.
                return XDocument.Parse(Encoding.UTF8.GetString(reply)).Root.Value;
            }
        }

        public static object Sql(string sql, string database = "webadmin")
        {
            using (MySqlConnection connection = new MySqlConnection("Server=127.0.0.1;Database=" + database + ";User ID=backend;Password=backend"))
            {
                connection.Open();
                // ExecuteScalar gives the first column of the first row. It gives null when there
                // are no rows, so UPDATE and DELETE calls return null.
                return new MySqlCommand(sql, connection).ExecuteScalar();
            }
        }

        // a Charts.aspx request on the started charts site: GET with a query, or POST with a body
        public static byte[] CallCharts(string query, string postBody = null)
        {
            using (WebClient client = new WebClient())
            {
                if (postBody == null)
                    return client.DownloadData("http://127.0.0.1:8081/Charts.aspx?" + query);
                // UploadData sends the bytes as they are. This header is what makes the page read
                // them as form fields.
                client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                return client.UploadData("http://127.0.0.1:8081/Charts.aspx", Encoding.ASCII.GetBytes(postBody));
            }
        }

        public static byte[] CallChartDataDownload(string query)
        {
            using (WebClient client = new WebClient())
                return client.DownloadData("http://127.0.0.1:8081/ChartDataDownload.aspx?" + query);
        }

        // the next message on the eBuzz queue, decrypted as the gateway reads it (label and text), or null
        public static string[] ReceiveEbuzz()
        {
            try
            {
                // When the queue is empty, Receive throws after the one-second timeout. Any
                // MessageQueueException turns into null, and that null is what ends DrainEbuzz.
                Message message = new MessageQueue(ConfigManager.EBUZZ_QUEUE_PATH).Receive(TimeSpan.FromSeconds(1));
                // Rewinds the body stream so it is read from its first byte.
                message.BodyStream.Position = 0;
                byte[] body = Convert.FromBase64String(new StreamReader(message.BodyStream, Encoding.ASCII).ReadToEnd());
                TripleDES tdes = new TripleDESCryptoServiceProvider();
                // MD5 yields a 16-byte key, which TripleDES accepts as a two-part key. The
                // provider's default padding applies to TransformFinalBlock.
                tdes.Key = new MD5CryptoServiceProvider().ComputeHash(Encoding.UTF8.GetBytes(ConfigManager.Decrypting(ConfigManager.EBUZZ_API_KEY)));
                tdes.Mode = CipherMode.ECB;
                return new[] { message.Label, Encoding.UTF8.GetString(tdes.CreateDecryptor().TransformFinalBlock(body, 0, body.Length)) };
            }
            catch (MessageQueueException)
            {
                return null;
            }
        }

        // the raw body of the next message on a queue, whose label is the given one
        public static byte[] Receive(string path, string label, int iSeconds = 2)
        {
            // Unlike ReceiveEbuzz, a timeout here throws out of the test instead of returning
            // null.
            Message message = new MessageQueue(path).Receive(TimeSpan.FromSeconds(iSeconds));
            Assert.Equal(label, message.Label);
            MemoryStream body = new MemoryStream();
            message.BodyStream.Position = 0;
            message.BodyStream.CopyTo(body);
            return body.ToArray();
        }

        public static void DrainEbuzz()
        {
            while (ReceiveEbuzz() != null)
            {
            }
        }

        // the web host's part for the library calls that read the request: its application folder is the example's
        // output folder; the log and the queues read their settings before the request
        public static T InWebRequest<T>(Func<T> call)
        {
            // Forcing both static constructors here makes them run while HttpContext.Current is
            // still unset.
            RuntimeHelpers.RunClassConstructor(typeof(ErrorLog).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(MessageQueue).TypeHandle);
            string strApplicationPath = Path.Combine(Root, "Example/bin/Debug/net48/");
            // System.Web reads these two AppDomain values for the application's virtual and
            // physical path. They must be set before the SimpleWorkerRequest below is built.
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            AppDomain.CurrentDomain.SetData(".appPath", strApplicationPath);
            HttpContext.Current = new HttpContext(new SimpleWorkerRequest("Default.aspx", "", TextWriter.Null));
            try
            {
                return call();
            }
            finally
            {
                // Runs even when the call throws, so a later test never sees this request or the
                // web host's configuration.
                HttpContext.Current = null;
                UseProcessConfiguration();
            }
        }

        // once System.Web starts in the process, it makes the web host's configuration the process's: the test process takes
        // its own back (its App.config) for the library calls that read it
        public static void UseProcessConfiguration()
        {
            Type clientConfiguration = typeof(System.Configuration.ConfigurationManager).Assembly.GetType("System.Configuration.ClientConfigurationSystem");
            // ClientConfigurationSystem has no public constructor, hence the nonpublic flag and
            // the true.
            typeof(System.Configuration.ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic)
                .SetValue(null, Activator.CreateInstance(clientConfiguration, true));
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
