// Stand-in for the Verisign VIP service and the ATOM token server (TMS), both sign-in services that
// can't be had here. It answers the SOAP the project's proxies send, on the URLs given as arguments,
// keeps each token's state (active, enabled, blocked or locked) and checks an OTP against the value it
// holds for the token (tokens.txt). A token made by createToken gets a random OTP, written to the log.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace TokenServers
{
    internal class Token
    {
        /// <summary>
        /// The stub keeps one fixed OTP per token and accepts that same value on every call, unlike
        /// a real VIP or ATOM token, whose one-time password changes from one use to the next.
        /// </summary>
        public string Otp;
        public bool Active = true;
        public bool Enabled = true;
        public bool Locked;
        public int Failures;
    }

    internal static class Program
    {
        private const string VipNs = "http://www.verisign.com/2006/08/vipservice";
        private const string AtomNs = "urn:atom.otp.tms.interfaces";
        private const string SoapNs = "http://schemas.xmlsoap.org/soap/envelope/";
        private const int VipLockAfter = 5;
        private static readonly Dictionary<string, Token> Vip = new Dictionary<string, Token>();
        private static readonly Dictionary<string, Token> Atom = new Dictionary<string, Token>();
        private static readonly Random Rand = new Random();

        // TokenServers.exe VIP_BASE_URL ATOM_SERVICE_URL
        private static void Main(string[] args)
        {
            foreach (string line in File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "tokens.txt")))
            {
                string[] f = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (f.Length < 4 || f[0].StartsWith("#"))
                    continue;
                (f[0] == "VIP" ? Vip : Atom)[f[1]] = new Token { Otp = f[2], Active = f[3] == "ACTIVE" };
            }
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(args[0]);
            listener.Prefixes.Add(args[1].Substring(0, args[1].IndexOf('/', 8) + 1));
            listener.Start();
            Console.WriteLine("token servers on " + args[0] + " and " + args[1]);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                string reply;
                try
                {
                    XElement call = XDocument.Load(context.Request.InputStream).Descendants(XName.Get("Body", SoapNs)).Elements().First();
                    lock (Vip)
                        reply = call.Name.NamespaceName == VipNs ? AnswerVip(call) : AnswerAtom(call);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                    context.Response.StatusCode = 500;
                    reply = "<soap:Fault xmlns:soap=\"" + SoapNs + "\"><faultcode>soap:Client</faultcode><faultstring>" + Escape(ex.Message) + "</faultstring></soap:Fault>";
                }
                byte[] body = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"" + SoapNs + "\"><soap:Body>" + reply + "</soap:Body></soap:Envelope>");
                context.Response.ContentType = "text/xml; charset=utf-8";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        private static string Escape(string text)
        {
            return System.Security.SecurityElement.Escape(text);
        }

        private static string Field(XElement call, string name)
        {
            XElement e = call.Elements().FirstOrDefault(x => x.Name.LocalName == name);
            return e == null ? "" : e.Value;
        }

        // VIP: Status/ReasonCode is hexBinary; 0x00 done, 0x49 wrong OTP, others refused.
        private static string AnswerVip(XElement call)
        {
            string op = call.Name.LocalName;
            Token token;
            string code, message;
            if (!Vip.TryGetValue(Field(call, "TokenId"), out token))
            {
                code = "4B01"; message = "Token not found";
            }
            else if (op == "Validate" || op == "Synchronize")
            {
                string otp = Field(call, op == "Validate" ? "OTP" : "OTP1");
                if (token.Locked) { code = "4D01"; message = "Token is locked"; }
                else if (!token.Active || !token.Enabled) { code = "4C01"; message = "Token is not active or is disabled"; }
                else if (otp == token.Otp && (op == "Validate" || Field(call, "OTP2").Length > 0))
                {
                    token.Failures = 0; code = "0000"; message = "Success";
                }
                else
                {
                    token.Locked = ++token.Failures >= VipLockAfter;
                    code = "49B5"; message = "Failed with an invalid OTP";
                }
            }
            else
            {
                switch (op)
                {
                    case "ActivateToken": token.Active = true; break;
                    case "DeactivateToken": token.Active = false; break;
                    case "EnableToken": token.Enabled = true; break;
                    case "DisableToken": token.Enabled = false; break;
                    case "UnlockToken": token.Locked = false; token.Failures = 0; break;
                    default: throw new NotSupportedException(op);
                }
                code = "0000"; message = "Success";
            }
            return "<" + op + "Response xmlns=\"" + VipNs + "\" Version=\"2.0\"><Status><ReasonCode>" + code + "</ReasonCode><StatusMessage>"
                   + message + "</StatusMessage></Status></" + op + "Response>";
        }

        // ATOM: the result is an XML text with ResponseCode (0 done, 2 wrong OTP, 1 refused) and ResponseDescription.
        private static string AnswerAtom(XElement call)
        {
            string op = call.Name.LocalName;
            string tokenId = Field(call, "String_1");
            Token token;
            string code = "0", message = "Success";
            if (op == "createToken")
            {
                tokenId = "ATOM" + Rand.Next(1000000, 9999999);
                Atom[tokenId] = new Token { Otp = Rand.Next(100000, 999999).ToString() };
                Console.WriteLine("created " + tokenId + " for " + Field(call, "String_5") + ", OTP " + Atom[tokenId].Otp);
                message = "Token " + tokenId + " created";
            }
            else if (!Atom.TryGetValue(tokenId, out token))
            {
                code = "1"; message = "Token not found";
            }
            else
            {
                switch (op)
                {
                    case "verify":
                        if (token.Locked) { code = "1"; message = "Token is blocked"; }
                        else if (Field(call, "String_2") != token.Otp) { code = "2"; message = "Invalid OTP"; }
                        break;
                    case "blockToken": token.Locked = true; break;
                    case "unBlockToken": token.Locked = false; break;
                    case "deleteToken": Atom.Remove(tokenId); break;
                    default: throw new NotSupportedException(op);
                }
            }
            string result = "<Response><ResponseCode>" + code + "</ResponseCode><ResponseDescription>" + message + "</ResponseDescription></Response>";
            return "<ns:" + op + "Response xmlns:ns=\"" + AtomNs + "\"><result>" + Escape(result) + "</result></ns:" + op + "Response>";
        }
    }
}
