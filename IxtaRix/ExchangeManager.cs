/*
 * Routes order submission to per-exchange validators and a gateway, and reads and writes index and
 * scrip data through stored procedures using Enterprise Library's DatabaseFactory. SubmitOrder
 * picks a validator object by exchange name and reads its pipe-separated "code|message" reply. On
 * the "OE" page it forwards accepted orders to GatewayManager; on "BLKOE" it only validates. The
 * other methods each open a database by connection name, run one stored procedure, and return a
 * scalar string, JSON text or the raw DataSet. Most public methods log exceptions through ErrorLog
 * and rethrow them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using DaldeRel;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace IxtaRix
{
    public static class ExchangeManager
    {
        /// <summary>
        /// Returns "0|&lt;OE36 text&gt;" when the order is accepted and "1|&lt;reason&gt;"
        /// otherwise. For example, if the validator replies "0|ok" on page "OE" and the gateway
        /// returns 0, the result is "0|" plus the OE36 message. If the gateway returns anything
        /// else, the result is "1|ok".
        /// </summary>
        public static string SubmitOrder(IOrder order, string ocToken, string clientID, string userCode, Dictionary<string, string> dcExchAllowed, string strOCConnection, string strOdinFeedConnection, string strOCMsmqPath, string strManagerVersion, string strPageName, string MULTIOC, string strODINCon)
        {
            string strMsg = "";
            try
            {
                string exchange = order.ScripDetails.ExchangeName;
                Exchange objExchange = null;
                // Starts at -1 so that any path that neither reaches the gateway nor accepts a
                // BLKOE order ends as a rejection.
                int successVal = -1;

                switch (exchange)
                {
                    case "NSE":
                        objExchange = new NSE();
                        break;
                    case "BSE":
                        objExchange = new BSE();
                        break;
                    case "MCX":
                        objExchange = new MCX();
                        break;
                    case "NCDEX":
                        objExchange = new NCDEX();
                        break;
                    case "NSEL":
                        objExchange = new NSEL();
                        break;
                    case "MSE":
                        objExchange = new MCXSX();
                        break;
                    case "NSECDS":
                        objExchange = new NSX();
                        break;
                    // Leaves objExchange null, so "BSECDS" gets the same OE35 rejection as an
                    // unrecognised exchange name.
                    case "BSECDS":
                        break;
                    case "DSE":
                        objExchange = new DSE();
                        break;
                    case "BSECOMM":
                        objExchange = new BSECOM();
                        break;
                    case "DGCX":
                        objExchange = new DGCX();
                        break;
                    case "BFX":
                        objExchange = new BFX();
                        break;
                    case "NSECOMM":
                        objExchange = new NSECOMM();
                        break;
                    case "NSE-OTS":
                        objExchange = new NSEOTS();
                        break;
                    case "DFM":
                        objExchange = new DFM();
                        break;
                    case "ADX":
                        objExchange = new ADX();
                        break;
                    case "MSE-FIM":
                        objExchange = new MCXSXFIM();
                        break;
                    case "ICEX":
                        objExchange = new ICEX();
                        break;
                    case "UCX":
                        objExchange = new UCX();
                        break;
                }

                if (objExchange != null)
                {
                    strMsg = objExchange.IsValidOrder(order, dcExchAllowed, strOdinFeedConnection, strManagerVersion);
                    // Element 0 is the validator's status code; "0" means the order passed
                    // validation.
                    string[] arrRejectMsg = strMsg.Split(Convert.ToChar("|"));

                    // Pages other than "OE" and "BLKOE" never change successVal, so for them the
                    // result always starts with "1|".
                    if (strPageName == "OE")
                    {
                        if (arrRejectMsg[0] == "0")
                            successVal = GatewayManager.SubmitOrderToGateway(order, ocToken, clientID, userCode, strOCConnection, strOCMsmqPath, strOdinFeedConnection, MULTIOC, strODINCon);
                    }
                    else if (strPageName == "BLKOE" && arrRejectMsg[0] == "0")
                        successVal = 0;
                }
                else
                {
                    // The following Substring(2) strips this "1|" and adds it back, so an unknown
                    // exchange returns "1|" plus the OE35 message unchanged.
                    strMsg = "1" + "|" + MsgManager.GetMsgCodeValue("OE35");
                }

                if (successVal == 0)
                    strMsg = "0" + "|" + MsgManager.GetMsgCodeValue("OE36");
                else
                    strMsg = "1" + "|" + strMsg.Substring(2);

                // Keeps only the first segment after the status. For example, "1|a|b" becomes
                // "1|a", while "0|..." is rebuilt as the OE36 acceptance.
                if (strPageName == "BLKOE")
                {
                    if (strMsg.Split('|')[0] == "0")
                        strMsg = "0" + "|" + MsgManager.GetMsgCodeValue("OE36");
                    else
                        strMsg = "1" + "|" + strMsg.Split('|')[1];
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("ExchangeManager", "SubmitOrder", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                // A bare throw rethrows the caught exception with its original stack trace after
                // logging.
                throw;
            }

            return strMsg;
        }

        /// <summary>
        /// Returns the value from ExecuteNonQuery, turned into a string; no parsing of it happens
        /// here.
        /// </summary>
        public static string InsertIndicesData(string UserCode, string strOCConnection, string IndiceData)
        {
            try
            {
                Database _db = null;
                _db = DatabaseFactory.CreateDatabase(strOCConnection, true);
                // Each '^' in the incoming text is stored as a space. For example, "A^B" is passed
                // as "A B".
                IndiceData= IndiceData.Replace("^", " ");
                // This ExecuteNonQuery overload binds the values to the procedure's parameters by
                // position, so the argument order must match the procedure.
                int a = _db.ExecuteNonQuery("stp_AddMoreIndices", UserCode, IndiceData);
                return a.ToString();
            }

            catch (Exception ex)
            {
                ErrorLog.WriteLog("ExchangeManager", "InsertIndicesData", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the first column of the first row of the first result table, or an empty string
        /// when that table has no rows.
        /// </summary>
        public static string GetIndicesData (string UserCode, string strOCConnection)
        {
            try
            {
                Database _db = null;
                DataSet _ds = null;
                _db = DatabaseFactory.CreateDatabase(strOCConnection, true);
               _ds = _db.ExecuteDataSet("stp_GetMoreIndices", UserCode);

           

                string vals = "";

                if (_ds.Tables[0].Rows.Count > 0)
                {
                    vals = _ds.Tables[0].Rows[0][0].ToString();
                }

               return vals;
            }

            catch (Exception ex)
            {
                ErrorLog.WriteLog("ExchangeManager", "GetIndicesData", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                throw;
            }

        }



        /// <summary>
        /// Any failure inside the lookup returns null instead of throwing, and this includes a
        /// result table with no rows. An empty string comes back only when the procedure returns no
        /// tables at all.
        /// </summary>
        public static string GetToken(string strOMConnection, string sSymbol, string Token)
        {
            try
            {
                try
                {
                    Database _db = null;
                    DataSet _ds = null;

                    _db = DatabaseFactory.CreateDatabase(strOMConnection, true);
                    _ds = _db.ExecuteDataSet("stp_GetTokenSegmentMore", sSymbol, Token);

                    string vals = "";

                    if (_ds.Tables.Count > 0)
                    {
                        vals = _ds.Tables[0].Rows[0][0].ToString();
                    }

                    return vals;

                }
                catch (Exception)
                {
                    return null;
                }
            }

            catch (Exception ex)
            {
                ErrorLog.WriteLog("ExchangeManager", "GetToken", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                throw;
            }
        }

        /// <summary>
        /// Expects ten result tables from the procedure. Tables 0 to 3 hold the series, expiries,
        /// strike prices and option types as lists, and tables 4 to 9 each hold one scalar value.
        /// These are assembled into a single JSON object text under "ScripDetails". If the table
        /// count is not ten, the method returns an empty string.
        /// </summary>
        public static string GetScripDetails(string strOdinCon, string sExchange, string sInstName, string sSymbol,string sExpiry,string sStrikePrice,string sOptionType, string strFlag)
        {
            try
            {
                Database _db = null;
                DataSet _ds = null;

                _db = DatabaseFactory.CreateDatabase(strOdinCon, true);
                // The arguments are bound by position, and here strFlag is passed before
                // sOptionType, which is not the order of this method's own parameters.
                _ds = _db.ExecuteDataSet("stp_ScripDetailsforLanteTor", sExchange, sInstName, sSymbol,sExpiry,sStrikePrice,strFlag,sOptionType);

                StringBuilder str = new StringBuilder();
                // Tables 4 to 9 are read before the table-count check, so each must hold at least
                // one row. Each value is trimmed and wrapped in double quotes.
                string strSymbol = "\"" + _ds.Tables[4].Rows[0][0].ToString().Trim() + "\"";
                string strToken = "\"" + _ds.Tables[5].Rows[0][0].ToString().Trim() + "\"";
                string strDecimalLocator = "\"" + _ds.Tables[6].Rows[0][0].ToString().Trim() + "\"";
                string strMarketLot = "\"" + _ds.Tables[7].Rows[0][0].ToString().Trim() + "\"";
                string strPriceTick = "\"" + _ds.Tables[8].Rows[0][0].ToString().Trim() + "\"";
                string spos = "\"" + _ds.Tables[9].Rows[0][0].ToString().Trim() + "\"";
                // Stays empty when the expiry table has no rows, so the special-case test below
                // cannot match then.
                string noExpDate = "";
                if (_ds.Tables[1].Rows.Count > 0)
                    noExpDate = _ds.Tables[1].Rows[0][0].ToString().Trim();





                if (_ds.Tables.Count == 10)
                {
                    str.Append("{\"ScripDetails\" : {");
                    str.Append(string.Format("\"Series\":{0},", GetJSONArray(_ds.Tables[0], "Series")));
                    // Both branches append the same text, and together they cover every instrument
                    // name. "FUTCOM" fails the first test but passes the second. So for exchange
                    // "5" with first expiry "01JAN2020", the expiry list becomes blank strings,
                    // one per row; for example, three rows give ["","",""].
                    if (sExchange == "5" && sInstName != "FUTCOM" && noExpDate=="01JAN2020")
                    {
                        str.Append(string.Format("\"Expiry\":{0},", GetJSONArray(_ds.Tables[1])));
                    }
                    else if (sExchange == "5" && sInstName != "OPTFUT" && sInstName != "OPTCOM" && noExpDate=="01JAN2020")
                    {
                        str.Append(string.Format("\"Expiry\":{0},", GetJSONArray(_ds.Tables[1])));
                    }
                    else
                    {
                        str.Append(string.Format("\"Expiry\":{0},", GetJSONArray(_ds.Tables[1], "ExpiryDate")));
                    }
                    str.Append(string.Format("\"StrikePrice\":{0},", GetJSONArray(_ds.Tables[2], "StrikePrice")));
                    str.Append(string.Format("\"OptionType\":{0},", GetJSONArray(_ds.Tables[3], "OptionType")));
                    str.Append(string.Format("\"Symbol\":" + strSymbol + ","));
                    str.Append(string.Format("\"Token\":" + strToken + ","));
                    str.Append(string.Format("\"DecimalLocator\":" + strDecimalLocator + ","));
                    str.Append(string.Format("\"MarketLot\":" + strMarketLot + ","));
                    str.Append(string.Format("\"PriceTick\":" + strPriceTick + ","));
                    // This is the last member, so it has no trailing comma before the closing
                    // braces.
                    str.Append(string.Format("\"spos\":" + spos + ""));
                    str.Append("}}");
                }

                return str.ToString();
            }

            catch (Exception ex)
            {
                ErrorLog.WriteLog("ExchangeManager", "GetScripDetails", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                throw;
            }
        }

        /// <summary>
        /// Builds a JSON array of the column's values as quoted strings. For example, rows "EQ" and
        /// "BE" give ["EQ","BE"].
        /// </summary>
        private static string GetJSONArray(DataTable dt, string col)
        {
            StringBuilder str = new StringBuilder();
            str.Append("[");
            for (int index = 0; index < dt.Rows.Count; index++)
            {
                str.Append(string.Format("\"{0}\"", dt.Rows[index][col]));
                str.Append(",");
            }
            // The length exceeds 1 only when at least one element was written, so the trailing
            // comma is removed only then, and an empty table gives [].
            if (str.Length > 1)
            {
                str.Remove(str.Length - 1, 1);
            }
            str.Append("]");

            return str.ToString();
        }

        /// <summary>
        /// Produces an array with one empty string per row, keeping the same length as the real
        /// expiry list while hiding its values.
        /// </summary>
        private static string GetJSONArray(DataTable dt)
        {
            StringBuilder str = new StringBuilder();
            str.Append("[");
            for (int index = 0; index < dt.Rows.Count; index++)
            {
                str.Append(string.Format("\"{0}\"", ""));
                str.Append(",");
            }
            if (str.Length > 1)
            {
                str.Remove(str.Length - 1, 1);
            }
            str.Append("]");

            return str.ToString();
        }

        /// <summary>
        /// Returns the nAssetToken of the first row, or an empty string when no row is returned. It
        /// has no try/catch, so database errors reach the caller unlogged.
        /// </summary>
        public static string GetUnderlyingTokenForLanteTor(string dbOMConString, string strToken, string strMktSegmentId)
        {
            string strUnderlyingToken = string.Empty;
            Database _db = DatabaseFactory.CreateDatabase(dbOMConString, true);
            DataSet _ds = _db.ExecuteDataSet("stp_GetUnderlyingTokenForLanteTor",strToken, strMktSegmentId);
           
            if (_ds.Tables[0].Rows.Count > 0)
            {
                DataRow dr = _ds.Tables[0].Rows[0];

                strUnderlyingToken = dr["nAssetToken"].ToString();
               
            }

            return strUnderlyingToken;
        }

        /// <summary>
        /// Runs the same procedure as GetScripDetails but without the option-type argument, and
        /// returns the DataSet unshaped for the caller to read.
        /// </summary>
        public static DataSet GetScripDetailsForLBS(string strOdinCon, string sExchange, string sInstName, string sSymbol, string sExpiry, string sStrikePrice, string strFlag)
        {
            try
            {
                Database _db = null;
                DataSet _ds = null;

                _db = DatabaseFactory.CreateDatabase(strOdinCon, true);
                
                _ds = _db.ExecuteDataSet("stp_ScripDetailsforLanteTor", sExchange, sInstName, sSymbol, sExpiry, sStrikePrice, strFlag);
                            
                return _ds;
            }

            catch (Exception ex)
            {
                // Errors from this method are logged under the method name "GetScripDetails", so
                // log searches must use that name.
                ErrorLog.WriteLog("ExchangeManager", "GetScripDetails", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                throw;
            }
        }
    }
}
