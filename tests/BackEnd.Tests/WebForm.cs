/*
 * Drives a WebForms page over HTTP the way a browser would, from a first GET through any number of
 * postbacks. Each request shares one cookie container, so the server session lasts across calls.
 * PostBack rebuilds the form fields from the last HTML received, applies the caller's overrides
 * and posts them. It then stores the reply as the new Html, so each postback sends the view state
 * of the page before it. Value reads an input's current value from that same HTML.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace BackEnd.Tests
{
    /// <summary>
    /// A browser's view of one WebForms page: it keeps the session cookie and posts back the
    /// form's fields (view state, inputs, checked boxes, selected options) as the page rendered them.
    /// </summary>
    internal class WebForm
    {
        private readonly CookieContainer cookies = new CookieContainer();
        private readonly string url;
        public string Html;

        public WebForm(string url)
        {
            this.url = url;
            // The constructor sends a GET, so Html holds the first page before any postback.
            Html = Send(null);
        }

        // posts back with __EVENTTARGET set, or with a submit button when its name is given as a field
        public string PostBack(string eventTarget, params string[] nameValues)
        {
            Dictionary<string, string> fields = new Dictionary<string, string>();
            foreach (Match input in Regex.Matches(Html, "<input[^>]*>"))
            {
                string type = Attribute(input.Value, "type"), name = Attribute(input.Value, "name");
                // Inputs with no name, submit and button inputs, and unchecked checkboxes are left
                // out of the post, as a browser would leave them out.
                if (name == null || type == "submit" || type == "button" || (type == "checkbox" && !input.Value.Contains("checked")))
                    continue;
                fields[name] = type == "checkbox" ? "on" : Attribute(input.Value, "value") ?? "";
            }
            foreach (Match select in Regex.Matches(Html, "<select[^>]*name=\"([^\"]+)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
            {
                // The selected option may have its selected attribute before or after value, so
                // one of the two alternatives matches. Joining both groups gives the one that
                // matched, because the other group is empty.
                Match selected = Regex.Match(select.Groups[2].Value, "<option[^>]*selected[^>]*value=\"([^\"]*)\"|<option[^>]*value=\"([^\"]*)\"[^>]*selected");
                Match first = Regex.Match(select.Groups[2].Value, "<option[^>]*value=\"([^\"]*)\"");
                // When no option is marked as selected, the first option's value is posted, as the
                // browser's default would be. A select with no valued options is left out.
                if (selected.Success || first.Success)
                    fields[select.Groups[1].Value] = HttpUtility.HtmlDecode(selected.Success ? selected.Groups[1].Value + selected.Groups[2].Value : first.Groups[1].Value);
            }
            fields["__EVENTTARGET"] = eventTarget ?? "";
            fields["__EVENTARGUMENT"] = "";
            // Overrides come as name, value pairs. A null value removes the field, and any other
            // value sets it. For example, PostBack(null, "btnSave", "Save") posts the form as if
            // that button had been clicked.
            for (int i = 0; i < nameValues.Length; i += 2)
            {
                if (nameValues[i + 1] == null)
                    fields.Remove(nameValues[i]);
                else
                    fields[nameValues[i]] = nameValues[i + 1];
            }
            StringBuilder body = new StringBuilder();
            foreach (KeyValuePair<string, string> field in fields)
                body.Append(body.Length > 0 ? "&" : "").Append(HttpUtility.UrlEncode(field.Key)).Append('=').Append(HttpUtility.UrlEncode(field.Value));
            // Storing the reply in Html makes the next PostBack or Value call read the page this
            // post returned.
            return Html = Send(body.ToString());
        }

        public string Value(string id)
        {
            Match input = Regex.Match(Html, "<input[^>]*id=\"" + id + "\"[^>]*>");
            return input.Success ? HttpUtility.HtmlDecode(Attribute(input.Value, "value") ?? "") : null;
        }

        private static string Attribute(string tag, string name)
        {
            // Only double-quoted attributes with whitespace before the name are found. The value
            // is HTML-decoded.
            Match m = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"");
            return m.Success ? HttpUtility.HtmlDecode(m.Groups[1].Value) : null;
        }

        private string Send(string body)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            // All requests share the same cookie container, so the session cookie from the first
            // response goes out with every later post.
            request.CookieContainer = cookies;
            if (body != null)
            {
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                using (Stream stream = request.GetRequestStream())
                    stream.Write(bytes, 0, bytes.Length);
            }
            try
            {
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                    return reader.ReadToEnd();
            }
            catch (WebException ex)
            {
                // An error response is read and thrown again with the text of its exceptionMessage
                // heading, so a failing test shows the server's message. The first exception is
                // kept as the inner exception.
                using (StreamReader reader = new StreamReader(ex.Response.GetResponseStream()))
                    throw new WebException(Regex.Match(reader.ReadToEnd(), "exceptionMessage\">(.*?)</h2>", RegexOptions.Singleline).Groups[1].Value, ex);
            }
        }
    }
}
