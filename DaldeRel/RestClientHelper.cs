/*
 * Sends JSON requests through HttpWebRequest and turns each reply into the caller's type. Get and
 * Post both go through Send, which writes the JSON body when one is given and reads the whole
 * response as text. Send returns that text unchanged when T is string and otherwise deserializes
 * it with Json.NET. The cache-service helpers are Get calls typed to NodeResponse; the async one
 * runs the blocking call on a thread-pool thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DaldeRel
{
    /// <summary>
    /// What the cache service answers.
    /// </summary>
    public class NodeResponse
    {
        public bool isSuccess { get; set; }
        public string code { get; set; }
        public string message { get; set; }
        public object data { get; set; }
    }

    /// <summary>
    /// JSON calls to the platform's REST services (the cache service among them).
    /// </summary>
    public static class RestClientHelper
    {
        public static T Get<T>(string strUrl, Dictionary<string, string> dHeaders)
        {
            return Send<T>("GET", strUrl, null, dHeaders);
        }

        /// <summary>
        /// Errors are rethrown; when bWriteFailedRequestInDB is true, the URL, compact body and
        /// error message are logged first.
        /// </summary>
        public static T Post<T>(string strUrl, JObject objBody, bool bWriteFailedRequestInDB = false)
        {
            try
            {
                return Send<T>("POST", strUrl, objBody.ToString(Formatting.None), null);
            }
            catch (Exception ex)
            {
                if (bWriteFailedRequestInDB)
                    ErrorLog.WriteLog("RestClientHelper.cs", "Post", strUrl + " " + objBody.ToString(Formatting.None) + " " + ex.Message);
                // A bare throw keeps the original exception and its stack trace for the caller.
                throw;
            }
        }

        public static NodeResponse CacheServiceGet(string strUrl)
        {
            return Get<NodeResponse>(strUrl, null);
        }

        public static Task<NodeResponse> CacheServiceGetAsync(string strUrl)
        {
            // Task.Run moves the blocking request to a pool thread; exceptions surface when the
            // task is awaited or its Result is read.
            return Task.Run(() => CacheServiceGet(strUrl));
        }

        private static T Send<T>(string strMethod, string strUrl, string strBody, Dictionary<string, string> dHeaders)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(strUrl);
            request.Method = strMethod;
            request.Accept = "application/json";
            if (dHeaders != null)
                foreach (KeyValuePair<string, string> header in dHeaders)
                    request.Headers[header.Key] = header.Value;
            if (strBody != null)
            {
                byte[] bytBody = Encoding.UTF8.GetBytes(strBody);
                request.ContentType = "application/json";
                using (Stream stream = request.GetRequestStream())
                    stream.Write(bytBody, 0, bytBody.Length);
            }
            // GetResponse throws WebException on HTTP error statuses and on timeouts, so such
            // replies never reach deserialization.
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                string strReply = reader.ReadToEnd();
                // The cast through object lets the raw text be returned as T when T is string. Any
                // other T, NodeResponse included, is deserialized, and a reply that is not valid
                // JSON throws.
                return typeof(T) == typeof(string) ? (T)(object)strReply : JsonConvert.DeserializeObject<T>(strReply);
            }
        }
    }
}
