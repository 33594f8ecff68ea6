/*
 * Builds small two-column lookup tables for exchange, order-status, product-type and mail-type
 * lists from static config flags. It also turns scrip or ISIN lists into XML strings, converts
 * second counts since a 1980 epoch or UTC strings into formatted dates, checks how many decimal
 * places a typed value has, and picks a price format string for each market segment. The XML
 * builders share CreateXmlAttribute and return an empty string if any step fails. The database
 * helpers open a connection by name, call one stored procedure, log any exception, and return a
 * default value: an empty DataSet, an empty string or 0. Nothing here writes shared state; the
 * methods only read ConfigManager, GenericConfigManager and AMOLicenseAllowedForUser.
 */
using LORVETRO.Constant;
using DaldeRel;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Xml;

namespace IxtaRix
{
    public static partial class CommonMethods
    {
        /// <summary>
        /// Returns a SegmentId/Exchange table listing the exchanges whose flag equals exactly "ON";
        /// any other value, including "on" or "", leaves that row out. Every dictionary key read
        /// below must exist, or the indexer throws KeyNotFoundException and no table is returned.
        /// isDescription chooses between one row per flag and merged exchange-level rows.
        /// </summary>
        public static DataTable GetExchangeswithNormalSegmentId(Dictionary<string, string> dcExchAllowed, bool isDescription, bool IsMobile)
        {
            DataTable dtExch = new DataTable();
            dtExch.Columns.Add("SegmentId", typeof(string));
            dtExch.Columns.Add("Exchange", typeof(string));

            string strNSE_ON, strNFO_ON, strBSE_ON, strBFO_ON, strMCX_ON, strNCDEX_ON;
            string strNSEL_ON, strMSE_ON, strNSECDS_ON, strMSE_EQ_ON;
            string strMSE_DE_ON, strDSE_ON, strBSECOMM_ON, strMSECDS_ON, strBFX_ON, strDGCX_ON;
            string strNSECOMM_ON, strNSEOTS_ON, strDFM_ON, strADX_ON;
            string strMSEFIM_ON, strGBOT_ON, strICEX_ON;

            // On mobile, a ConfigManager value of "OFF" forces both related flags off without
            // reading keys "1"/"2" or "8"/"4". So those keys only need to exist when the switch is
            // not "OFF".
            if (IsMobile)
            {
                if (ConfigManager.LBS_NSE_ON == "OFF")
                {
                    strNSE_ON = "OFF";
                    strNFO_ON = "OFF";
                }
                else
                {
                    strNSE_ON = dcExchAllowed["1"];
                    strNFO_ON = dcExchAllowed["2"];
                }

                if (ConfigManager.LBS_BSE_ON == "OFF")
                {
                    strBSE_ON = "OFF";
                    strBFO_ON = "OFF";
                }
                else
                {
                    strBSE_ON = dcExchAllowed["8"];
                    strBFO_ON = dcExchAllowed["4"];
                }
            }
            else
            {
                strNSE_ON = dcExchAllowed["1"];
                strNFO_ON = dcExchAllowed["2"];
                strBSE_ON = dcExchAllowed["8"];
                strBFO_ON = dcExchAllowed["4"];
            }

            // These flags are read on every path, whatever IsMobile is.
            strMCX_ON = dcExchAllowed["16"];
            strNCDEX_ON = dcExchAllowed["64"];
            strNSEL_ON = dcExchAllowed["256"];
            strMSE_ON = dcExchAllowed["1024"];
            strNSECDS_ON = dcExchAllowed["2048"];
            strMSE_EQ_ON = dcExchAllowed["512"];
            strMSE_DE_ON = dcExchAllowed["4096"];
            strDSE_ON = dcExchAllowed["8192"];
            strBSECOMM_ON = dcExchAllowed["16384"];
            strMSECDS_ON = dcExchAllowed["268435456"];
            strBFX_ON = dcExchAllowed["262144"];
            strDGCX_ON = dcExchAllowed["65536"];
            strNSECOMM_ON = dcExchAllowed["32768"];
            strNSEOTS_ON = dcExchAllowed["536870912"];
            strDFM_ON = dcExchAllowed["524288"];
            strADX_ON = dcExchAllowed["1048576"];
            strMSEFIM_ON = dcExchAllowed["134217728"];
            strGBOT_ON = dcExchAllowed["2097152"];
            strICEX_ON = dcExchAllowed["8388608"];            

            // Descriptive mode gives one row per flag, up to 23 rows. Row order follows this if
            // chain rather than SegmentId order; for example "13" is added after "18".
            if (isDescription)
            {
                if (strNSE_ON == "ON")
                    dtExch.Rows.Add(new object[] { "1", "NSE CASH" });
                if (strNFO_ON == "ON")
                    dtExch.Rows.Add(new object[] { "2", "NSE DERIVATIVES" });
                if (strBSE_ON == "ON")
                    dtExch.Rows.Add(new object[] { "3", "BSE CASH" });
                if (strBFO_ON == "ON")
                    dtExch.Rows.Add(new object[] { "4", "BSE DERIVATIVES" });
                if (strMCX_ON == "ON")
                    dtExch.Rows.Add(new object[] { "5", "MCX DERIVATIVES" });
                if (strNCDEX_ON == "ON")
                    dtExch.Rows.Add(new object[] { "7", "NCDEX FUTURES" });
                if (strNSEL_ON == "ON")
                    dtExch.Rows.Add(new object[] { "9", "NSEL SPTCOM" });
                if (strMSE_ON == "ON")
                    dtExch.Rows.Add(new object[] { "11", "MSE CURRENCY" });
                if (strMSE_EQ_ON == "ON")
                    dtExch.Rows.Add(new object[] { "15", "MSE EQUITIES" });
                if (strMSE_DE_ON == "ON")
                    dtExch.Rows.Add(new object[] { "16", "MSE DERIVATIVES" });
                if (strDSE_ON == "ON")
                    dtExch.Rows.Add(new object[] { "17", "DSE EQUITIES" });
                if (strBSECOMM_ON == "ON")
                    dtExch.Rows.Add(new object[] { "18", "BSE COMMODITY" });
                if (strNSECDS_ON == "ON")
                    dtExch.Rows.Add(new object[] { "13", "NSECDS" });
                if (strMSECDS_ON == "ON")
                    dtExch.Rows.Add(new object[] { "38", "BSECDS" });
                if (strBFX_ON == "ON")
                    dtExch.Rows.Add(new object[] { "25", "BFX" });
                if (strDGCX_ON == "ON")
                    dtExch.Rows.Add(new object[] { "21", "DGCX" });
                if (strNSECOMM_ON == "ON")
                    dtExch.Rows.Add(new object[] { "19", "NSECOMM" });
                if (strNSEOTS_ON == "ON")
                    dtExch.Rows.Add(new object[] { "33", "NSE-OTS" });
                if (strDFM_ON == "ON")
                    dtExch.Rows.Add(new object[] { "31", "DFM CASH" });
                if (strADX_ON == "ON")
                    dtExch.Rows.Add(new object[] { "32", "ADX CASH" });
                if (strMSEFIM_ON == "ON")
                    dtExch.Rows.Add(new object[] { "37", "MSE-FIM" });
                // The GBOT label comes from config, so it can differ between modes through
                // C_S_GBOT_FUTURES_DESC and C_S_GBOT_EXCHANGE_TEXT.
                if (strGBOT_ON == "ON")
                    dtExch.Rows.Add(new object[] { "27", ConfigManager.C_S_GBOT_FUTURES_DESC });
                if (strICEX_ON == "ON")
                    dtExch.Rows.Add(new object[] { "34", "ICEX" });
            }
            else
            {
                // Summary mode merges related flags into one row. For example, strNSE_ON "OFF"
                // with strNFO_ON "ON" still adds the single row "1"/"NSE". Row "11" needs any one
                // of three flags.
                if (strNSE_ON == "ON" || strNFO_ON == "ON")
                    dtExch.Rows.Add(new object[] { "1", "NSE" });
                if (strBSE_ON == "ON" || strBFO_ON == "ON")
                    dtExch.Rows.Add(new object[] { "3", "BSE" });
                if (strMCX_ON == "ON")
                    dtExch.Rows.Add(new object[] { "5", "MCX" });
                if (strNCDEX_ON == "ON")
                    dtExch.Rows.Add(new object[] { "7", "NCDEX" });
                if (strNSEL_ON == "ON")
                    dtExch.Rows.Add(new object[] { "9", "NSEL" });
                if (strMSE_ON == "ON" || strMSE_EQ_ON == "ON" || strMSE_DE_ON == "ON")
                    dtExch.Rows.Add(new object[] { "11", "MSE" });
                if (strNSECDS_ON == "ON")
                    dtExch.Rows.Add(new object[] { "13", "NSECDS" });
                if (strDSE_ON == "ON")
                    dtExch.Rows.Add(new object[] { "17", "DSE" });
                if (strBSECOMM_ON == "ON")
                    dtExch.Rows.Add(new object[] { "18", "BSECOMM" });
                if (strBFX_ON == "ON")
                    dtExch.Rows.Add(new object[] { "25", "BFX" });
                if (strDGCX_ON == "ON")
                    dtExch.Rows.Add(new object[] { "21", "DGCX" });
                if (strNSECOMM_ON == "ON")
                    dtExch.Rows.Add(new object[] { "19", "NSECOMM" });
                if (strNSEOTS_ON == "ON")
                    dtExch.Rows.Add(new object[] { "33", "NSE-OTS" });
                if (strDFM_ON == "ON")
                    dtExch.Rows.Add(new object[] { "31", "DFM" });
                if (strADX_ON == "ON")
                    dtExch.Rows.Add(new object[] { "32", "ADX" });
                if (strMSEFIM_ON == "ON")
                    dtExch.Rows.Add(new object[] { "37", "MSE-FIM" });
                if (strGBOT_ON == "ON")
                    dtExch.Rows.Add(new object[] { "27", ConfigManager.C_S_GBOT_EXCHANGE_TEXT });
                if (strICEX_ON == "ON")
                    dtExch.Rows.Add(new object[] { "34", "ICEX" });
            }

            return dtExch;
        }

        /// <summary>
        /// Builds the order-status list in a fixed order, with Value equal to Text for every row
        /// except the optional AMO row.
        /// </summary>
        public static DataTable GetOrderStatus()
        {
            DataTable dtOrderStatus = new DataTable();
            dtOrderStatus.Columns.Add("Value", typeof(string));
            dtOrderStatus.Columns.Add("Text", typeof(string));

            dtOrderStatus.Rows.Add(new object[] { "ALL", "ALL" });
            dtOrderStatus.Rows.Add(new object[] { "TRADED", "TRADED" });
            dtOrderStatus.Rows.Add(new object[] { "PENDING", "PENDING" });
            // The AMO row appears only when AMOLicenseAllowedForUser is exactly the string "True".
            // Its Value is "18" rather than its text.
            if (AMOLicenseAllowedForUser == "True")
            {
                dtOrderStatus.Rows.Add(new object[] { "18", "AMO" });
            }
            dtOrderStatus.Rows.Add(new object[] { "CANCELLED", "CANCELLED" });
            dtOrderStatus.Rows.Add(new object[] { "REJECTED", "REJECTED" });

            return dtOrderStatus;
        }

        public static DataTable GetProductType(string strManagerVersion, bool bOFS = true)
        {
            DataTable dtOrderStatus = new DataTable();
            dtOrderStatus.Columns.Add("Value", typeof(string));
            dtOrderStatus.Columns.Add("Text", typeof(string));

            dtOrderStatus.Rows.Add(new object[] { "0", "ALL" });
            if (strManagerVersion == "9.1.0.5+" || GenericConfigManager.MANAGER_VERSION_INTEGRATED_10X_LIST.ContainsKey(strManagerVersion))
            {
                if (bOFS)
                    dtOrderStatus.Rows.Add(new object[] { "M", Constants.C_S_PRODUCTTYPE_MARGIN_TEXT + "/" + Constants.C_S_PRODUCTTYPE_INTRADAY_TEXT + "/" + Constants.C_S_PRODUCTTYPE_OFS_TEXT });
                else
                    dtOrderStatus.Rows.Add(new object[] { "M", Constants.C_S_PRODUCTTYPE_MARGIN_TEXT + "/" + Constants.C_S_PRODUCTTYPE_INTRADAY_TEXT });
                dtOrderStatus.Rows.Add(new object[] { "D", Constants.C_S_PRODUCTTYPE_DELIVERY_TEXT + "/" + Constants.C_S_PRODUCTTYPE_CARRYFORWARD_TEXT });
            }
            else
            {
                dtOrderStatus.Rows.Add(new object[] { "M", Constants.C_S_PRODUCTTYPE_MARGIN_TEXT });
                dtOrderStatus.Rows.Add(new object[] { "D", Constants.C_S_PRODUCTTYPE_DELIVERY_TEXT });
            }
            // The AMO product rows depend on the same "True" string check that GetOrderStatus
            // uses.
            if (AMOLicenseAllowedForUser == "True")
            {
                dtOrderStatus.Rows.Add(new object[] { "AM", Constants.C_S_PRODUCTTYPE_AMO_MARGIN_TEXT });
                dtOrderStatus.Rows.Add(new object[] { "AD", Constants.C_S_PRODUCTTYPE_AMO_DELIVERY_TEXT });
            }
            // MTF, PTST and Margin Plus rows need FT_RESERVED to be "0" and their own flag to be
            // "ON". For example, FT_RESERVED "1" hides all three whatever their flags are.
            if (ConfigManager.FT_RESERVED == "0")
            {
                if (ConfigManager.MTF_ACTIVE_STATUS == "ON")
                    dtOrderStatus.Rows.Add(new object[] { "MF", Constants.C_S_PRODUCTTYPE_MTF_TEXT });
                if (ConfigManager.PTST_ACTIVE_STATUS == "ON")
                    dtOrderStatus.Rows.Add(new object[] { "PT", Constants.C_S_PRODUCTTYPE_PTST_TEXT });
                if (ConfigManager.MARGINPLUS_ACTIVE_STATUS == "ON")
                    dtOrderStatus.Rows.Add(new object[] { "MP", Constants.C_S_PRODUCTTYPE_MP_TEXT });
            }
            return dtOrderStatus;
        }

        /// <summary>
        /// Lists combined and individual labels together, so several rows share Value "M" or "D"
        /// and are told apart only by Text. Unlike GetProductType, it takes no OFS switch.
        /// </summary>
        public static DataTable GetProductTypeForPref(string strManagerVersion)
        {
            DataTable dtOrderStatus = new DataTable();
            dtOrderStatus.Columns.Add("Value", typeof(string));
            dtOrderStatus.Columns.Add("Text", typeof(string));

            dtOrderStatus.Rows.Add(new object[] { "0", "ALL" });
            if (strManagerVersion == "9.1.0.5+" || GenericConfigManager.MANAGER_VERSION_INTEGRATED_10X_LIST.ContainsKey(strManagerVersion))
            {
                dtOrderStatus.Rows.Add(new object[] { "M", Constants.C_S_PRODUCTTYPE_MARGIN_TEXT + "/" + Constants.C_S_PRODUCTTYPE_INTRADAY_TEXT });
                dtOrderStatus.Rows.Add(new object[] { "D", Constants.C_S_PRODUCTTYPE_DELIVERY_TEXT + "/" + Constants.C_S_PRODUCTTYPE_CARRYFORWARD_TEXT });
                dtOrderStatus.Rows.Add(new object[] { "M", Constants.C_S_PRODUCTTYPE_MARGIN_TEXT });
                dtOrderStatus.Rows.Add(new object[] { "D", Constants.C_S_PRODUCTTYPE_DELIVERY_TEXT });
                dtOrderStatus.Rows.Add(new object[] { "D", Constants.C_S_PRODUCTTYPE_CARRYFORWARD_TEXT });
                dtOrderStatus.Rows.Add(new object[] { "M", Constants.C_S_PRODUCTTYPE_INTRADAY_TEXT });
            }
            else
            {
                dtOrderStatus.Rows.Add(new object[] { "M", Constants.C_S_PRODUCTTYPE_MARGIN_TEXT });
                dtOrderStatus.Rows.Add(new object[] { "D", Constants.C_S_PRODUCTTYPE_DELIVERY_TEXT });
                dtOrderStatus.Rows.Add(new object[] { "M", Constants.C_S_PRODUCTTYPE_MARGIN_TEXT });
                dtOrderStatus.Rows.Add(new object[] { "D", Constants.C_S_PRODUCTTYPE_DELIVERY_TEXT });
                dtOrderStatus.Rows.Add(new object[] { "D", Constants.C_S_PRODUCTTYPE_CARRYFORWARD_TEXT });
                dtOrderStatus.Rows.Add(new object[] { "M", Constants.C_S_PRODUCTTYPE_INTRADAY_TEXT });
            }            
            // These AMO rows are added with no AMOLicenseAllowedForUser check, unlike
            // GetProductType.
            dtOrderStatus.Rows.Add(new object[] { "AM", Constants.C_S_PRODUCTTYPE_AMO_MARGIN_TEXT });
            dtOrderStatus.Rows.Add(new object[] { "AD", Constants.C_S_PRODUCTTYPE_AMO_DELIVERY_TEXT });
            if (ConfigManager.FT_RESERVED == "0")
            {
                if (ConfigManager.MTF_ACTIVE_STATUS == "ON")
                    dtOrderStatus.Rows.Add(new object[] { "MF", Constants.C_S_PRODUCTTYPE_MTF_TEXT });
                if (ConfigManager.PTST_ACTIVE_STATUS == "ON")
                    dtOrderStatus.Rows.Add(new object[] { "PT", Constants.C_S_PRODUCTTYPE_PTST_TEXT });
                if (ConfigManager.MARGINPLUS_ACTIVE_STATUS == "ON")
                    dtOrderStatus.Rows.Add(new object[] { "MP", Constants.C_S_PRODUCTTYPE_MP_TEXT });
            }
            return dtOrderStatus;
        }

        /// <summary>
        /// Builds a fixed two-row mail-type list with Values "2" and "3".
        /// </summary>
        public static DataTable GetMailType()
        {
            DataTable dtMail = new DataTable();
            dtMail.Columns.Add("Value", typeof(string));
            dtMail.Columns.Add("Text", typeof(string));

            dtMail.Rows.Add(new object[] { "2", "At end of day" });
            dtMail.Rows.Add(new object[] { "3", "On order/trade" });

            return dtMail;
        }

        /// <summary>
        /// Will convert the inputed seconds since 1/1/1980 to a date in the given format
        /// </summary>
        public static string ConvertToDate(double seconds, string strFormat)
        {
            // Both month/day and day/month parsing read this string as the first day of 1980, so
            // the epoch does not depend on culture. For example, seconds = 86400 gives midnight
            // one day after the epoch, rendered with strFormat and then trimmed. Results outside
            // the DateTime range throw ArgumentOutOfRangeException, since nothing here catches it.
            string strBeginDate = "01/01/1980 00:00:00";
            DateTime dtBeginDate = DateTime.Parse(strBeginDate);

            double dblDate = Convert.ToDouble(seconds);
            string strDate = dtBeginDate.AddSeconds(dblDate).ToString(strFormat);
            return strDate.Trim();
        }

        /// <summary>
        /// Creates XML of the following format
        //                  <ScripDetails>
        //                       <Sequence SegmentId = "" Token = "" Num ="" >
        //                  </ScripDetails>
        /// </summary>
        public static string CreateScripXml(Collection<Scrip> colScripData, int iPageId)
        {
            // A failure on any item is caught, RemoveAll empties the document, and InnerXml then
            // returns an empty string instead of partial XML. An empty collection still yields the
            // declaration plus an empty ScripDetails element.
            XmlDocument doc = new XmlDocument();
            try
            {
                int iCounter = 1;
                // Passing XmlDeclaration to CreateNode produces a version 1.0 declaration, so the
                // returned string begins with it.
                XmlNode docNode = doc.CreateNode(XmlNodeType.XmlDeclaration, "", "");
                doc.AppendChild(docNode);
                // The root is created detached and appended only after the loop, so the document
                // gains ScripDetails as one finished tree.
                XmlNode nodeScripDetail = doc.CreateNode(XmlNodeType.Element, "ScripDetails", string.Empty);
                // selected scrips
                foreach (Scrip item in colScripData)
                {
                    XmlElement elemScrip = doc.CreateElement("Sequence");
                    // Page 1 sends MapMarketSegmentId; every other page id sends MarketSegmentId.
                    if (iPageId == 1)
                    {
                        elemScrip.Attributes.Append(CommonMethods.CreateXmlAttribute(doc, "SegmentId", item.MapMarketSegmentId.ToString()));
                    }
                    else
                    {
                        elemScrip.Attributes.Append(CommonMethods.CreateXmlAttribute(doc, "SegmentId", item.MarketSegmentId.ToString()));
                    }
                    elemScrip.Attributes.Append(CommonMethods.CreateXmlAttribute(doc, "Token", item.TokenNo.ToString()));
                    // Num is the 1-based position in the collection. For example, three scrips
                    // give Num "1", "2" and "3", in the collection's enumeration order.
                    elemScrip.Attributes.Append(CommonMethods.CreateXmlAttribute(doc, "Num", iCounter.ToString()));

                    nodeScripDetail.AppendChild(elemScrip);
                    iCounter++;
                }
                doc.AppendChild(nodeScripDetail);
            }
            catch (Exception)
            {
                doc.RemoveAll();
            }
            return doc.InnerXml;
        }

        /// <summary>
        /// Creates XML of the following format
        //                  <ScripDetails>
        //                       <Sequence SegmentId = "" Symbol = "" Num ="" >
        //                  </ScripDetails>
        /// </summary>
        public static string CreateScripXmlForReferenceRate(Collection<Scrip> colScripData, int iPageId)
        {
            // Follows the same steps and error handling as CreateScripXml but writes Symbol in
            // place of Token. If item.Symbol.ToString() throws on any item, the catch discards the
            // whole document and the method returns an empty string.
            XmlDocument doc = new XmlDocument();
            try
            {
                int iCounter = 1;
                XmlNode docNode = doc.CreateNode(XmlNodeType.XmlDeclaration, "", "");
                doc.AppendChild(docNode);
                XmlNode nodeScripDetail = doc.CreateNode(XmlNodeType.Element, "ScripDetails", string.Empty);
                // selected scrips
                foreach (Scrip item in colScripData)
                {
                    XmlElement elemScrip = doc.CreateElement("Sequence");
                    if (iPageId == 1)
                    {
                        elemScrip.Attributes.Append(CommonMethods.CreateXmlAttribute(doc, "SegmentId", item.MapMarketSegmentId.ToString()));
                    }
                    else
                    {
                        elemScrip.Attributes.Append(CommonMethods.CreateXmlAttribute(doc, "SegmentId", item.MarketSegmentId.ToString()));
                    }
                    elemScrip.Attributes.Append(CommonMethods.CreateXmlAttribute(doc, "Symbol", item.Symbol.ToString()));                    
                    elemScrip.Attributes.Append(CommonMethods.CreateXmlAttribute(doc, "Num", iCounter.ToString()));

                    nodeScripDetail.AppendChild(elemScrip);
                    iCounter++;
                }
                doc.AppendChild(nodeScripDetail);
            }
            catch (Exception)
            {
                doc.RemoveAll();
            }
            return doc.InnerXml;
        }

        /// <summary>
        /// Writes one Sequence per string with only an ISINCode attribute and no Num. Duplicates
        /// are kept and list order is preserved. An empty list gives the declaration and an empty
        /// ISINDetails element, and a null list throws inside the try so the result is an empty
        /// string.
        /// </summary>
        internal static string CreateISINXml(List<string> lstISIN)
        {
            XmlDocument doc = new XmlDocument();
            try
            {
                XmlNode docNode = doc.CreateNode(XmlNodeType.XmlDeclaration, "", "");
                doc.AppendChild(docNode);
                XmlNode nodeISINDetail = doc.CreateNode(XmlNodeType.Element, "ISINDetails", string.Empty);

                foreach (string strISIN in lstISIN)
                {
                    XmlElement elemISIN = doc.CreateElement("Sequence");
                    elemISIN.Attributes.Append(CommonMethods.CreateXmlAttribute(doc, "ISINCode", strISIN));
                    nodeISINDetail.AppendChild(elemISIN);
                }
                doc.AppendChild(nodeISINDetail);
            }
            catch (Exception)
            {
                doc.RemoveAll();
            }
            return doc.InnerXml;
        }

        /// <summary>
        /// Generic function to create XML Attribute
        /// </summary>
        /// <returns>The created XML attribute</returns>
        public static XmlAttribute CreateXmlAttribute(XmlDocument xmlDoc, string strAttributeName, string strAttributeValue)
        {
            // The attribute is created by the same XmlDocument that owns the target element;
            // appending an attribute from another document throws ArgumentException. The catch
            // only rethrows, so errors still reach the callers' catch blocks.
            XmlAttribute xmlAttribute = null;
            try
            {
                xmlAttribute = xmlDoc.CreateAttribute(strAttributeName);
                xmlAttribute.Value = strAttributeValue;
                return xmlAttribute;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Will convert the inputed UTC time to the given format after adding the zone difference
        /// </summary>
        public static string ConvertDateFromUTC(string strUTCDateTime, double dblZoneDiffSeconds, string strFormat)
        {
            // Parses strUTCDateTime with the current culture, shifts it by dblZoneDiffSeconds, and
            // formats it. A negative offset moves the time earlier, for example -3600 is one hour
            // back. Unparsable text throws FormatException to the caller.
            return DateTime.Parse(strUTCDateTime).AddSeconds(dblZoneDiffSeconds).ToString(strFormat);
        }

        /// <summary>
        /// Counts the characters after the first "." and rejects only when there are more than
        /// noOfDecimals. For example, "12.345" gives 6 - 2 - 1 = 3, so it is false for 2, while
        /// "12.3" gives 1 and is true. A value with no dot, or a trailing "12.", is always valid. A
        /// null value throws NullReferenceException.
        /// </summary>
        public static bool DecDigits(string value, int noOfDecimals)
        {
            bool valid = true;
            int dotPosition = value.IndexOf(".");

            if (dotPosition != -1)
            {
                dotPosition = value.Length - dotPosition - 1;

                if (dotPosition > noOfDecimals)
                {
                    valid = false;
                }
            }

            return valid;
        }

        /// <summary>
        /// Uses the same count as DecDigits. Only the first dot is located, so "1.2.3" counts 3
        /// characters after it.
        /// </summary>
        public static bool DecDigitsBFX(string value, int noOfDecimals)
        {
            bool valid = true;
            int dotPosition = value.IndexOf(".");

            if (dotPosition != -1)
            {
                dotPosition = value.Length - dotPosition - 1;

                if (dotPosition > noOfDecimals)
                {
                    valid = false;
                }
            }

            return valid;
        }

        /// <summary>
        /// Enterprise Library's ExecuteDataSet with a parameter list matches values to the
        /// procedure's parameters by position. The order string.Empty, 0, segment, token must
        /// therefore match stp_GetMarketWatchData. On any exception the message is logged and a
        /// DataSet with no tables is returned, so callers should check Tables.Count.
        /// </summary>
        public static DataSet GetBestFiveData(string strMarketSegmentId, string strScripTokenId, string strOdinFeedConnection)
        {
            DataSet dsBestFiveData = new DataSet();
            try
            {
                Database dbOdinDatabase = DatabaseFactory.CreateDatabase(strOdinFeedConnection, true);
                dsBestFiveData = dbOdinDatabase.ExecuteDataSet("stp_GetMarketWatchData", string.Empty, 0, strMarketSegmentId, strScripTokenId);
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("CommonMethods", "GetBestFiveData_stp_GetMarketWatchData", ex.Message);
            }
            return dsBestFiveData;
        }


        /// <summary>
        /// ExecuteScalar yields the first column of the first row, and Convert.ToString turns null
        /// or DBNull into an empty string. So "no row" and "failure" both return string.Empty;
        /// failures are logged under "ForgotPwd".
        /// </summary>
        public static string GetGroupId(string strUserId, string strWAConn)
        {
            string strGroupId = string.Empty;
            try
            {
                Database dbwebInv = DatabaseFactory.CreateDatabase(strWAConn, true);
                object strid = dbwebInv.ExecuteScalar("stp_GetGroupId", strUserId);
                strGroupId = Convert.ToString(strid);
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("ForgotPwd", "GetGroupId", ex.Message);
            }
            return strGroupId;
        }

        /// <summary>
        /// A null scalar converts to 0, a DBNull scalar throws InvalidCastException and is caught,
        /// and a decimal result is rounded to an int. A return of 0 can therefore mean no rate, a
        /// null rate or a failed call.
        /// </summary>
        public static int GetRefRate(string iMktSeg, string symbol, string sODINCon)
        {
            int iRefRate = 0;
            try
            {
                Database dbwebInv = DatabaseFactory.CreateDatabase(sODINCon, true);
                object iScripToken = dbwebInv.ExecuteScalar("stp_GetRefRateCrossCurForSymbol", iMktSeg, symbol);
                iRefRate = Convert.ToInt32(iScripToken);
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("CommonMethods", "GetRefRate", ex.Message);
            }
            return iRefRate;
        }

        /// <summary>
        /// Follows the same conversion and fallback to 0 as GetRefRate, looking up by token instead
        /// of symbol. Errors are logged under the name "GetRefRate".
        /// </summary>
        public static int GetRefRateByToken(string iMktSeg, int iToken, string sODINCon)
        {
            int iRefRate = 0;
            try
            {
                Database dbwebInv = DatabaseFactory.CreateDatabase(sODINCon, true);
                object iScripToken = dbwebInv.ExecuteScalar("stp_GetRefRateCrossCurByToken", iMktSeg, iToken);
                iRefRate = Convert.ToInt32(iScripToken);
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("CommonMethods", "GetRefRate", ex.Message);
            }
            return iRefRate;
        }

        /// <summary>
        /// Chooses a format string from groups of segment ids, using strDecimalLocator to decide
        /// the number of decimals. Any exception, such as a null or non-numeric locator, falls to
        /// the catch and returns strZero. The int overload it delegates to decides the format for
        /// the remaining segments.
        /// </summary>
        public static string GetPriceFormatter(string strDecimalLocator, int intMktSegId)
        {
            try
            {
                if (intMktSegId == 1024 ||
                    intMktSegId == 1025 ||
                    intMktSegId == 11 ||
                    intMktSegId == 12)
                {
                    // A locator of "0" is treated as 10000. "100" gives strZero, and "10000", or
                    // any numeric text equal to 10000 such as "10000.0", gives "0.0000". Every
                    // other number gives strZero.
                    if (strDecimalLocator.Trim() == "0")
                        strDecimalLocator = "10000";

                    if (strDecimalLocator.Equals("100"))
                        return strZero;
                    else if (strDecimalLocator.Equals("10000") || Convert.ToDouble(strDecimalLocator) == 10000d)
                        return "0.0000";
                    else
                        return strZero;
                }
                else if (intMktSegId == 13 ||
                         intMktSegId == 14 ||
                         intMktSegId == 2048 ||
                         intMktSegId == 2049 ||
                         intMktSegId == 38 ||
                         intMktSegId == 39 ||
                         intMktSegId == 268435456 ||
                         intMktSegId == 268435457 ||
                         intMktSegId == 268438528)
                {
                    // Here "0" becomes "10000000" and only that exact string gives "0.0000"; every
                    // other value gives strZero.
                    if (strDecimalLocator.Trim() == "0")
                        strDecimalLocator = "10000000";

                    if (strDecimalLocator.Equals("10000000"))
                        return "0.0000";
                    else
                        return strZero;
                }
                else if (intMktSegId == 262144 ||
                    intMktSegId == 262145 ||
                    intMktSegId == 67108864 ||
                    intMktSegId == 134217728 ||
                    intMktSegId == 2097152 ||
                    intMktSegId == 2097153)
                {
                    // The format string is built from the locator by dropping its first character.
                    // For example, "1000" becomes "0.000" and "100" becomes "0.00". An empty
                    // locator makes Substring throw, and the catch returns strZero.
                    string strPrice = "0.";
                    strPrice += strDecimalLocator.Substring(1);
                    return strPrice;
                }
                else if (intMktSegId == 4096 ||
                    intMktSegId == 512 ||
                    intMktSegId == 536870912)
                {                    
                    // Convert.ToInt32 throws FormatException for text like "100.5", which the
                    // catch turns into strZero.
                    return GetPriceFormatter(Convert.ToInt32(strDecimalLocator));                    
                }
                else if (intMktSegId == 1048576 ||
                    intMktSegId == 524288)
                {
                    return GetPriceFormatter(Convert.ToInt32(strDecimalLocator));
                }
                else if (intMktSegId == 32768 ||
                    intMktSegId == 19)
                {
                    // These segments always use strZero and ignore the locator.
                    return strZero;
                }
                else if (!string.IsNullOrEmpty(strDecimalLocator))
                    return GetPriceFormatter(Convert.ToInt32(strDecimalLocator));
                else
                    return strZero;
            }
            catch
            {
                return strZero;
            }
        }

        /// <summary>
        /// Will convert the inputed seconds since 1/1/1980 to a date in the given format
        /// </summary>
        public static string FormatDate(double dblDateTimeinSeconds, string strFormatString)
        {
            // Uses the same 1980 epoch as ConvertToDate but upper-cases the result, so an "MMM"
            // month abbreviation comes back in capitals. It does not trim. Instead of throwing on
            // a bad format or an out-of-range value, it returns an empty string.
            string strDate = string.Empty;
            try
            {
                string strBeginDate = "01/01/1980 00:00:00";
                DateTime dtBeginDate = DateTime.Parse(strBeginDate);
                strDate = dtBeginDate.AddSeconds(dblDateTimeinSeconds).ToString(strFormatString).ToUpper();
            }
            catch
            {
                strDate = string.Empty;
            }
            return strDate;
        }


    }
}
