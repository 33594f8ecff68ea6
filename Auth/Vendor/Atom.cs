/*
 * Implements IVendor for ATOM soft tokens: each public method hands Call a delegate that makes one
 * TMS SOAP request, and Call builds a fresh proxy at the configured URL, parses the XML reply and
 * folds it into the "code|message" form. Activation, enabling and unlocking all go through
 * unBlockToken, and deactivation and disabling go through blockToken; they are told apart only by
 * the reason text passed. A network failure becomes a "1|" answer plus a log entry and a mail, and
 * other exceptions reach the caller.
 */
using System;
using System.Xml;
using AuthConstants;
using NORLELIOSoftToken;
using Vendor;

namespace Atom
{
    /// <summary>
    /// ATOM soft tokens, through the TMS SOAP service. Its answers are XML with a response code
    /// (0 done, 2 wrong OTP, other values failures) and a description.
    /// </summary>
    public class Atom : IVendor
    {
        public string Authenticate(string tokenId, string otp)
        {
            return Call("Authenticate", delegate (TMSSoapServiceEnd tms) { return tms.verify(tokenId, otp); });
        }

        public string ActivateToken(string tokenId)
        {
            return Call("ActivateToken", delegate (TMSSoapServiceEnd tms) { return tms.unBlockToken(tokenId, "ACTIVATE"); });
        }

        public string DeActivateToken(string tokenId)
        {
            return Call("DeActivateToken", delegate (TMSSoapServiceEnd tms) { return tms.blockToken(tokenId, "DEACTIVATE"); });
        }

        public string EnableToken(string tokenId)
        {
            return Call("EnableToken", delegate (TMSSoapServiceEnd tms) { return tms.unBlockToken(tokenId, "ENABLE"); });
        }

        public string DisableToken(string tokenId)
        {
            return Call("DisableToken", delegate (TMSSoapServiceEnd tms) { return tms.blockToken(tokenId, "DISABLE"); });
        }

        public string UnlockToken(string tokenId)
        {
            return Call("UnlockToken", delegate (TMSSoapServiceEnd tms) { return tms.unBlockToken(tokenId, "UNLOCK"); });
        }

        public string DeleteTokenId(string tokenId)
        {
            return Call("DeleteTokenId", delegate (TMSSoapServiceEnd tms) { return tms.deleteToken(tokenId, "DELETE"); });
        }

        public string CreateToken(string applicationType, string otpEngineId, string deliveryChannel, string deliveryChannelType, string deliveryChannelAddr, string tokenName, string expiryDtTime)
        {
            return Call("CreateToken", delegate (TMSSoapServiceEnd tms) { return tms.createToken(applicationType, otpEngineId, deliveryChannel, deliveryChannelType, deliveryChannelAddr, tokenName, expiryDtTime); });
        }

        //Not Supported
        public string Synchronize(string tokenId, string otp1, string otp2)
        {
            // Returns an empty string without calling TMS, so the reply has no code before a '|'.
            return string.Empty;
        }

        private static string Call(string strFunctionName, Func<TMSSoapServiceEnd, string> tmsCall)
        {
            string retVal;
            try
            {
                TMSSoapServiceEnd tms = new TMSSoapServiceEnd();
                tms.Url = ConfigManager.ATOM_SERVICE_URL;

                XmlDocument doc = new XmlDocument();
                // With no resolver, the reply cannot make LoadXml fetch external DTDs or entities.
                doc.XmlResolver = null;
                doc.LoadXml(tmsCall(tms));
                // If the tag is absent, the indexer yields null and InnerText throws
                // NullReferenceException; like an XmlException from bad XML, that is not caught
                // here.
                string code = doc.GetElementsByTagName(AuthConstant.ATOM_RESPONSECODE_TAG)[0].InnerText;
                // For example, code "5" with the description "Locked" becomes "1|Locked", while
                // "2" passes through unchanged.
                if (code != "0" && code != "2")
                    code = "1";
                retVal = code + "|"
                         + doc.GetElementsByTagName(AuthConstant.ATOM_RESPONSEDESC_TAG)[0].InnerText;
            }
            catch (System.Net.WebException webEx)
            {
                // Only a WebException turns into this answer; it is logged with full detail and
                // mailed with the short A8 message.
                retVal = "1|" + MsgMaster.GetMsgCodeValue("A8");
                ErrorLog.WriteLog("Atom", strFunctionName, webEx.ToString());
                ErrorLog.SendMail("Atom", strFunctionName, MsgMaster.GetMsgCodeValue("A8"));
            }
            return retVal;
        }
    }
}
