/*
 * Translates between exchange names, string exchange ids, market segment numbers and
 * ExchangeDetails values; it also builds per-exchange instrument lists, sends mail with a folder
 * of attachments, and turns market status rows into display labels. GetMarketStatus takes status
 * rows from a DataSet the caller passes or from the stp_GetMarketStatus stored procedure. It folds
 * each row into per-segment local strings, then GetMSDesc turns each normal/AMO/extended set into
 * one label in the shared static htMarketStatus table. That table is created on the first call
 * only and reused after that, so every caller gets back the same Hashtable object. The other
 * helpers are independent lookups and string utilities: most return -1, false, null or an empty
 * string instead of throwing, while GetMarketStatus and the FindValue overloads can let exceptions
 * reach the caller.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.IO;
using System.Net.Mail;
using System.Net;

using Microsoft.Practices.EnterpriseLibrary.Data;

using DaldeRel;

namespace IxtaRix
{
    public static partial class CommonMethods
    {
        #region "Public Methods"

        /// <summary>
        /// Purpose : Gets instrument type for mapping for specified exchange
        /// </summary>
        /// <param name="strExchId"></param>
        /// <param name="dcExchAllowed"></param>
        /// <returns>DataTable</returns>
        public static DataTable GetExchangeInstruments(string strExchangeId, Dictionary<string, string> dcExchAllowed, List<string> lstMSXFIMInstruments = null, bool bDebt = true)
        {
            // Stays unassigned until the try block builds the table; the catch sets it to null, so
            // the method returns either a table (possibly empty) or null.
            DataTable dtInstruments;
            // Each of these holds the flag text read from dcExchAllowed for one ExchangeDetails
            // entry; a branch below adds its gated rows only when the flag equals "ON" exactly,
            // with case counting.
            string strBSE_EAllowed, strBSE_DAllowed, strNSE_EAllowed, strNSE_DAllowed;
            string strMSE_EAllowed, strMSE_DAllowed, strMSE_EXAllowed, strNSECD_Allowed;
            string strBFX_Allowed, strDGCX_Allowed, strNSECOMM_Allowed, strNSEOTS_Allowed, strDFM_Allowed, strADX_Allowed, strMSE_FIM_Allowed, strGBOT_Allowed, strICEX_Allowed;

            try
            {
                // Every row added below carries a numeric instrument code as text in "Value" and a
                // label in "Text", in the order of the Add calls.
                dtInstruments = new DataTable();
                dtInstruments.Columns.Add("Value", typeof(String));
                dtInstruments.Columns.Add("Text", typeof(String));

                // Fill into the DataTable, based on ExchangeId, ExchAllowed

                strBSE_EAllowed = dcExchAllowed[Convert.ToInt32(ExchangeDetails.BSE_E).ToString()];
                // Each key is the decimal string of an ExchangeDetails value, for example the
                // value of BSE_D cast to int and then ToString. All lookups run before the
                // exchange id is checked, so if any one of these keys is missing
                // (KeyNotFoundException) or dcExchAllowed is null, the catch below returns null
                // for every exchange, including ones that never use that flag.
                strBSE_DAllowed = dcExchAllowed[Convert.ToInt32(ExchangeDetails.BSE_D).ToString()];
                strNSE_EAllowed = dcExchAllowed[Convert.ToInt32(ExchangeDetails.NSE_E).ToString()];
                strNSE_DAllowed = dcExchAllowed[Convert.ToInt32(ExchangeDetails.NSE_D).ToString()];
                strMSE_EAllowed = dcExchAllowed[Convert.ToInt32(ExchangeDetails.MSE_E).ToString()];
                strMSE_DAllowed = dcExchAllowed[Convert.ToInt32(ExchangeDetails.MSE_D).ToString()];
                strMSE_EXAllowed = dcExchAllowed[Convert.ToInt32(ExchangeDetails.MSE_EX).ToString()];
                strNSECD_Allowed = dcExchAllowed[Convert.ToInt32(ExchangeDetails.NSECD_S).ToString()];
                strBFX_Allowed = dcExchAllowed[Convert.ToInt32(ExchangeDetails.BFX).ToString()];
                strDGCX_Allowed = dcExchAllowed[Convert.ToInt32(ExchangeDetails.DGCX).ToString()];
                strNSECOMM_Allowed = dcExchAllowed[Convert.ToInt32(ExchangeDetails.NSE_COMM).ToString()];
                strNSEOTS_Allowed = dcExchAllowed[Convert.ToInt32(ExchangeDetails.NSE_OTS).ToString()];
                strDFM_Allowed = dcExchAllowed[Convert.ToInt32(ExchangeDetails.DFM).ToString()];
                strADX_Allowed = dcExchAllowed[Convert.ToInt32(ExchangeDetails.ADX).ToString()];
                strMSE_FIM_Allowed = dcExchAllowed[Convert.ToInt32(ExchangeDetails.MSE_FIM).ToString()];
                strGBOT_Allowed = dcExchAllowed[Convert.ToInt32(ExchangeDetails.GBOT_CFD).ToString()];
                strICEX_Allowed = dcExchAllowed[Convert.ToInt32(ExchangeDetails.ICEX).ToString()];

                // The exchange id is compared as an exact string, so "01" or " 1" match nothing.
                // An id with no branch returns the two-column table with no rows, not null, and
                // callers can tell that apart from a failure.
                if (strExchangeId == "1")
                {
                    // This branch uses the NSE_E and NSE_D flags separately. Example: NSE_E "ON"
                    // and NSE_D "OFF" gives one row, "0"/"EQUITIES"; both "ON" gives three rows in
                    // the order EQUITIES, FUTURES, OPTIONS.
                    if (strNSE_EAllowed == "ON")
                    {
                        dtInstruments.Rows.Add("0", "EQUITIES");
                    }
                    if (strNSE_DAllowed == "ON")
                    {
                        // Futures and options share one flag, so these two rows are always added
                        // together or not at all; the same pairing holds in the BSE branch below.
                        dtInstruments.Rows.Add("1", "FUTURES");
                        dtInstruments.Rows.Add("3", "OPTIONS");
                    }
                }
                else if (strExchangeId == "3")
                {
                    // This branch works like the one above but reads the BSE_E and BSE_D flags,
                    // and it gives the same codes 0, 1 and 3.
                    if (strBSE_EAllowed == "ON")
                    {
                        dtInstruments.Rows.Add("0", "EQUITIES");
                    }
                    if (strBSE_DAllowed == "ON")
                    {
                        dtInstruments.Rows.Add("1", "FUTURES");
                        dtInstruments.Rows.Add("3", "OPTIONS");
                    }
                }
                else if (strExchangeId == "5")
                {
                    // These three rows do not depend on dcExchAllowed; they appear whenever the id
                    // is "5". The four auction rows that follow are added only when the
                    // INTEGRATED_MANAGER_B2 setting is exactly "ON".
                    dtInstruments.Rows.Add("5", "FUTCOM");
                    dtInstruments.Rows.Add("37", "OPTFUT");
                    dtInstruments.Rows.Add("23", "OPTCOM");
                    if ((ConfigManager.INTEGRATED_MANAGER_B2 == "ON"))
                    {
                        dtInstruments.Rows.Add("13", "AUCBI");
                        dtInstruments.Rows.Add("14", "AUCSO");
                        dtInstruments.Rows.Add("15", "AUCTBI");
                        dtInstruments.Rows.Add("16", "AUCTSO");
                    }
                }
                else if (strExchangeId == "25")
                {
                    // No allowed flag is checked for id "25"; these two rows are always returned
                    // for it, with codes 5 and 23 shown under the plain FUTURES/OPTIONS labels.
                    dtInstruments.Rows.Add("5", "FUTURES");
                    dtInstruments.Rows.Add("23", "OPTIONS");
                }
                else if (strExchangeId == "21")
                {
                    // Id "21" gives four fixed rows without any flag check, commodity codes first
                    // and then currency codes.
                    dtInstruments.Rows.Add("5", "FUTCOM");
                    dtInstruments.Rows.Add("9", "FUTCUR");
                    dtInstruments.Rows.Add("23", "OPTCOM");
                    dtInstruments.Rows.Add("12", "OPTCUR");
                }
                else if (strExchangeId == "19")
                {
                    // Id "19" always gives these four rows; no flag from dcExchAllowed controls
                    // them.
                    dtInstruments.Rows.Add("5", "FUTCOM");
                    dtInstruments.Rows.Add("23", "OPTCOM");
                    dtInstruments.Rows.Add("40", "OPTBLN");
                    dtInstruments.Rows.Add("41", "OPTENR");
                }
                else if (strExchangeId == "7")
                {
                    // Id "7" gives three fixed rows without any flag check.
                    dtInstruments.Rows.Add("5", "FUTCOM");
                    dtInstruments.Rows.Add("37", "OPTFUT");
                    dtInstruments.Rows.Add("36", "COMDTY");
                }
                else if (strExchangeId == "9")
                {
                    // Id "9" always gets the SPTCOM row; the same four auction rows as id "5"
                    // follow only when INTEGRATED_MANAGER_B2 is "ON".
                    dtInstruments.Rows.Add("8", "SPTCOM");
                    if ((ConfigManager.INTEGRATED_MANAGER_B2 == "ON"))
                    {
                        dtInstruments.Rows.Add("13", "AUCBI");
                        dtInstruments.Rows.Add("14", "AUCSO");
                        dtInstruments.Rows.Add("15", "AUCTBI");
                        dtInstruments.Rows.Add("16", "AUCTSO");
                    }
                }
                else if (strExchangeId == "11")
                {
                    // Id "11" uses three independent flags. Rows come in the order currency,
                    // equities, derivatives. FUTINT and OPTCUR also need their own MCXSX settings
                    // to be "ON", so MSE_EX "ON" with both settings off gives only "9"/"FUTCUR".
                    if (strMSE_EXAllowed == "ON")
                    {
                        dtInstruments.Rows.Add("9", "FUTCUR");
                        if (ConfigManager.MCXSX_FUTINT_ACTIVE == "ON")
                            dtInstruments.Rows.Add("11", "FUTINT");
                        if (ConfigManager.MCXSX_OPTCUR_ACTIVE == "ON")
                            dtInstruments.Rows.Add("12", "OPTCUR");
                    }
                    if (strMSE_EAllowed == "ON")
                        dtInstruments.Rows.Add("0", "EQUITIES");
                    if (strMSE_DAllowed == "ON")
                    {
                        dtInstruments.Rows.Add("1", "FUTURES");
                        dtInstruments.Rows.Add("3", "OPTIONS");
                    }
                }
                else if (strExchangeId == "17")
                {
                    // Id "17" always returns a single equities row, with no flag check.
                    dtInstruments.Rows.Add("0", "EQUITIES");
                }
                else if (strExchangeId == "18")
                {
                    // Id "18" always returns these two commodity rows.
                    dtInstruments.Rows.Add("5", "FUTCOM");
                    dtInstruments.Rows.Add("23", "OPTCOM");
                }
                else if (strExchangeId == "13")
                {
                    if (strNSECD_Allowed == "ON")
                    {
                        // For id "13" the codes 9 and 12 appear under the labels FUTURES and
                        // OPTIONS, while other branches show these same codes as FUTCUR and
                        // OPTCUR.
                        dtInstruments.Rows.Add("9", "FUTURES");
                        dtInstruments.Rows.Add("12", "OPTIONS");
                    }
                }
                else if (strExchangeId == "33")
                {
                    // Ids "33", "31" and "32" each add one equities row, gated by their own single
                    // flag.
                    if (strNSEOTS_Allowed == "ON")
                        dtInstruments.Rows.Add("0", "EQUITIES");
                }
                else if (strExchangeId == "31")
                {
                    if (strDFM_Allowed == "ON")
                        dtInstruments.Rows.Add("0", "EQUITIES");
                }
                else if (strExchangeId == "32")
                {
                    if (strADX_Allowed == "ON")
                        dtInstruments.Rows.Add("0", "EQUITIES");
                }
                else if (strExchangeId == "37")
                {
                    // Id "37" adds one row per entry of lstMSXFIMInstruments. Every row has the
                    // same Value, the MSE_FIM number as text, and the entry as Text. An empty list
                    // gives an empty table. A null list throws here, so the catch returns null.
                    foreach (var sParam in lstMSXFIMInstruments)
                    {
                        dtInstruments.Rows.Add(((int)ExchangeDetails.MSE_FIM).ToString(), sParam);
                    }

                }
                else if (strExchangeId == "27")
                {
                    // Id "27" adds all four rows when the GBOT_CFD flag is "ON", and nothing
                    // otherwise.
                    if (strGBOT_Allowed == "ON")
                    {
                        dtInstruments.Rows.Add("5", "FUTCOM");
                        dtInstruments.Rows.Add("9", "FUTCUR");
                        dtInstruments.Rows.Add("32", "CURCFD");
                        dtInstruments.Rows.Add("31", "COMCFD");
                    }
                }
                else if (strExchangeId == "34")
                {
                    // Id "34" adds futures and options with codes 5 and 23 when the ICEX flag is
                    // "ON".
                    if (strICEX_Allowed == "ON")  //ICE
                    {
                        dtInstruments.Rows.Add("5", "FUTURES");
                        dtInstruments.Rows.Add("23", "OPTIONS");
                    }
                }
            }
            catch
            {
                // Any failure above, such as a missing dictionary key or a null instrument list,
                // discards the partly filled table and gives the caller null.
                dtInstruments = null;
            }
            return dtInstruments;
        }

        /// <summary>
        /// Returns 0 when the SMTP server accepted the message and 1 on any failure; failures are
        /// also written to ErrorLog, so callers test the number and do not catch anything.
        /// </summary>
        internal static int SendMail(string toAddr, string fromAddr, string subject, string body, string attchPath)
        {
            // Starts as failure, so only a Send call that returns normally can change the result
            // to 0.
            int iStatus = 1;

            try
            {
                // Host, port, user name and password all come from ConfigManager; nothing about
                // the server is passed in by the caller.
                string smtpHost = ConfigManager.SMTP_SERVER_IPADDR;
                int smtpPort = ConfigManager.SMTP_SERVER_PORT;
                // The MailMessage constructor parses fromAddr and toAddr as mail addresses; a
                // malformed address throws here and the method returns 1 before any file is
                // touched. The body is then marked as HTML.
                MailMessage mailMessaage = new MailMessage(fromAddr, toAddr, subject, body);
                mailMessaage.IsBodyHtml = true;

                // Every file directly inside attchPath is attached; subfolders are not searched.
                // An empty folder sends the mail with no attachments. A null, empty or missing
                // path throws, so no mail goes out at all, which means a valid folder is required
                // even when nothing needs attaching.
                string[] fileName = Directory.GetFiles(attchPath);
                for (int i = 0; i < fileName.Length; i++)
                {
                    // Each Attachment opens its file by path, so a file that cannot be read makes
                    // the whole send fail with status 1.
                    System.Net.Mail.Attachment attch = new System.Net.Mail.Attachment(fileName[i]);
                    mailMessaage.Attachments.Add(attch);
                }

                // The client is built for each call with the configured host and port, and it
                // authenticates with the configured user name and password.
                SmtpClient smtp = new SmtpClient(smtpHost, smtpPort);
                smtp.Credentials = new NetworkCredential(ConfigManager.SMTP_SERVER_USENAME, ConfigManager.SMTP_SERVER_PASSWORD);

                // Send is synchronous: it blocks until the server accepts the message or throws,
                // so a status of 0 means the message was handed to the server, not that it was
                // delivered.
                smtp.Send(mailMessaage);
                iStatus = 0;
            }
            catch (Exception ex)
            {
                // The log entry records this method's name so mail failures can be found; the
                // caller sees only the status 1.
                iStatus = 1;
                ErrorLog.WriteLog("CommonMethods.cs", "SendMail", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }

            return iStatus;
        }

        /// <summary>
        /// Purpose:Get ExchangeId passed as string 
        /// </summary>
        /// <param name="strExchange"></param>
        /// <returns></returns>
        public static int GetExchangeId(string sExchange, string sInstrument)
        {
            // -1 is the result for any exchange/instrument pair that no branch below matches, and
            // also for an exception.
            int iExchangeId = -1;
            try
            {
                // Branches are tried in order and the first match wins. All comparisons are exact
                // and case-sensitive, so "nse" matches nothing. For "NSE" the instrument only
                // decides between DEBT and everything else: ("NSE", "DEBT") gives NSE_DEBT, and
                // any other instrument gives NSE_D.
                if (sExchange == "NSE" && sInstrument != "DEBT")
                {
                    iExchangeId = (int)ExchangeDetails.NSE_D;
                }
                else if (sExchange == "NSE" && sInstrument == "DEBT")
                {
                    iExchangeId = (int)ExchangeDetails.NSE_DEBT;
                }
                else if (sExchange == "BSE" && sInstrument == "EQUITIES")
                {
                    // Only EQUITIES maps to BSE_E; any other BSE instrument not listed in the next
                    // four branches returns -1.
                    iExchangeId = (int)ExchangeDetails.BSE_E;
                }
                else if (sExchange == "BSE" && sInstrument == "FUTIDX")
                {
                    // The four BSE index and stock derivative instruments (FUTIDX, FUTSTK, OPTIDX,
                    // OPTSTK) each map to BSE_D; for example ("BSE", "OPTSTK") returns the value
                    // of BSE_D.
                    iExchangeId = (int)ExchangeDetails.BSE_D;
                }
                else if (sExchange == "BSE" && sInstrument == "FUTSTK")
                {
                    iExchangeId = (int)ExchangeDetails.BSE_D;
                }
                else if (sExchange == "BSE" && sInstrument == "OPTIDX")
                {
                    iExchangeId = (int)ExchangeDetails.BSE_D;
                }
                else if (sExchange == "BSE" && sInstrument == "OPTSTK")
                {
                    iExchangeId = (int)ExchangeDetails.BSE_D;
                }
                else if (sExchange == "MCX" && (sInstrument == "OPTFUT" || sInstrument == "OPTCOM" || sInstrument == "FUTCOM" || sInstrument == "AUCBI" || sInstrument == "AUCSO" || sInstrument == "AUCTBI" || sInstrument == "AUCTSO"))
                {
                    // For MCX, derivative and auction instruments map to MCX, while "SPOT" and
                    // "COM" map to the separate MCX_SX value; any other MCX instrument gives -1.
                    iExchangeId = (int)ExchangeDetails.MCX;
                }
                else if (sExchange == "MCX" && (sInstrument == "SPOT" || sInstrument == "COM"))
                {
                    iExchangeId = (int)ExchangeDetails.MCX_SX;
                }
                else if (sExchange == "NCDEX" && (sInstrument == "OPTFUT" || sInstrument == "OPTCOM" || sInstrument == "FUTCOM" || sInstrument == "COMMODITIES" || sInstrument == "COMDTY"))
                {
                    // NCDEX follows the same split: derivative and commodity instruments give
                    // NCDEX, and "SPOT" or "COM" give NCDEX_SX.
                    iExchangeId = (int)ExchangeDetails.NCDEX;
                }
                else if (sExchange == "NCDEX" && (sInstrument == "SPOT" || sInstrument == "COM"))
                {
                    iExchangeId = (int)ExchangeDetails.NCDEX_SX;
                }
                else if (sExchange == "NSEL" && (sInstrument == "SPTCOM" || sInstrument == "AUCBI" || sInstrument == "AUCSO" || sInstrument == "AUCTBI" || sInstrument == "AUCTSO" || sInstrument == "FUTCOM"))
                {
                    // For NSEL, spot, auction and futures instruments give NSEL; only "COM" gives
                    // NSEL_SX, so ("NSEL", "SPOT") returns -1.
                    iExchangeId = (int)ExchangeDetails.NSEL;
                }
                else if (sExchange == "NSEL" && sInstrument == "COM")
                {
                    iExchangeId = (int)ExchangeDetails.NSEL_SX;
                }
                else if (sExchange == "MSE" && (sInstrument == "FUTCUR" || sInstrument == "FUTINT" || sInstrument == "OPTCUR" || sInstrument == "FUTIRF"))
                {
                    // For MSE the instrument picks one of four values: the currency/interest group
                    // gives MSE_EX, EQUITIES gives MSE_E, the index and stock derivatives give
                    // MSE_D, and "CUR" gives MSE_SX.
                    iExchangeId = (int)ExchangeDetails.MSE_EX;
                }
                else if (sExchange == "MSE" && sInstrument == "EQUITIES")
                {
                    iExchangeId = (int)ExchangeDetails.MSE_E;
                }
                else if (sExchange == "MSE" && (sInstrument == "FUTIDX" || sInstrument == "FUTSTK" || sInstrument == "OPTIDX" || sInstrument == "OPTSTK"))
                {
                    iExchangeId = (int)ExchangeDetails.MSE_D;
                }
                else if (sExchange == "MSE" && sInstrument == "CUR")
                {
                    iExchangeId = (int)ExchangeDetails.MSE_SX;
                }
                else if (sExchange == "NSECDS" && (sInstrument == "FUTCUR" || sInstrument == "FUTIRD" || sInstrument == "FUTIRT" || sInstrument == "FUTIRC" || sInstrument == "OPTCUR"))
                {
                    // NSECDS splits futures/options instruments (NSECD_S) from index and
                    // underlying entries (NSECD_SX).
                    iExchangeId = (int)ExchangeDetails.NSECD_S;
                }
                else if (sExchange == "NSECDS" && (sInstrument == "INDEX" || sInstrument == "UNDCUR" || sInstrument == "UNDIRD" || sInstrument == "UNDIRT" || sInstrument == "UNDIRC"))
                {
                    iExchangeId = (int)ExchangeDetails.NSECD_SX;
                }
                else if (sExchange == "BSECDS" && (sInstrument == "FUTCUR" || sInstrument == "OPTCUR"))
                {
                    // BSECDS maps FUTCUR and OPTCUR to BSECD_S and "CUR" to BSECD_SX.
                    iExchangeId = (int)ExchangeDetails.BSECD_S;
                }
                else if (sExchange == "BSECDS" && sInstrument == "CUR")
                {
                    iExchangeId = (int)ExchangeDetails.BSECD_SX;
                }
                else if (sExchange == "BSECOMM" && (sInstrument == "FUTCOM" || sInstrument == "OPTCOM"))
                {
                    // BSECOMM futures and options give BSECM_M; its "COM" case is handled further
                    // down and gives BSECM_SX. The conditions do not overlap, so their order does
                    // not change the result.
                    iExchangeId = (int)ExchangeDetails.BSECM_M;
                }
                else if (sExchange == "DSE" && sInstrument == "EQUITIES")
                {
                    iExchangeId = (int)ExchangeDetails.DSE;
                }
                else if (sExchange == "BFX" && (sInstrument == "FUTCOM" || sInstrument == "OPTCOM" || sInstrument == "FUTCUR" || sInstrument == "OPTCUR" || sInstrument == "FUTIDX" || sInstrument == "OPTIDX"))
                {
                    // BFX accepts commodity, currency and index futures and options as BFX, and
                    // "COM"/"SPOT" as BFX_SX.
                    iExchangeId = (int)ExchangeDetails.BFX;
                }
                else if (sExchange == "BFX" && (sInstrument == "COM" || sInstrument == "SPOT"))
                {
                    iExchangeId = (int)ExchangeDetails.BFX_SX;
                }
                else if (sExchange == "DGCX" && (sInstrument == "FUTCOM" || sInstrument == "OPTCOM" || sInstrument == "FUTCUR" || sInstrument == "OPTCUR"))
                {
                    // DGCX splits the same way as BFX, but without the index instruments.
                    iExchangeId = (int)ExchangeDetails.DGCX;
                }
                else if (sExchange == "DGCX" && (sInstrument == "COM" || sInstrument == "SPOT"))
                {
                    iExchangeId = (int)ExchangeDetails.DGCX_SX;
                }
                else if (sExchange == "NSECOMM" && (sInstrument == "FUTCOM" || sInstrument == "OPTCOM" || sInstrument == "OPTBLN" || sInstrument == "OPTENR"))
                {
                    // NSECOMM maps its four derivative instruments to NSE_COMM and "COM"/"SPOT" to
                    // NSE_COMM_SX.
                    iExchangeId = (int)ExchangeDetails.NSE_COMM;
                }
                else if (sExchange == "NSECOMM" && (sInstrument == "COM" || sInstrument == "SPOT"))
                {
                    iExchangeId = (int)ExchangeDetails.NSE_COMM_SX;
                }
                else if (sExchange == "BSECOMM" && sInstrument == "COM")
                {
                    iExchangeId = (int)ExchangeDetails.BSECM_SX;
                }
                else if (sExchange == "NSE-OTS")
                {
                    // NSE-OTS ignores the instrument completely, so any instrument, including
                    // null, returns NSE_OTS.
                    iExchangeId = (int)ExchangeDetails.NSE_OTS;
                }
                else if (sExchange == "DFM" && sInstrument == "EQUITIES")
                {
                    // DFM and ADX map only the "EQUITIES" instrument; any other instrument for
                    // these exchanges returns -1.
                    iExchangeId = (int)ExchangeDetails.DFM;
                }
                else if (sExchange == "ADX" && sInstrument == "EQUITIES")
                {
                    iExchangeId = (int)ExchangeDetails.ADX;
                }
                else if (sExchange == "MSE-FIM")
                {
                    // MSE-FIM ignores the instrument in the same way as NSE-OTS.
                    iExchangeId = (int)ExchangeDetails.MSE_FIM;
                }

                else if (sExchange == ConfigManager.C_S_GBOT_EXCHANGE_TEXT && (sInstrument == "FUTCOM" || sInstrument == "FUTCUR" || sInstrument == "CURCFD" || sInstrument == "COMCFD"))
                {
                    // The GBOT exchange name is not a literal; it is compared with
                    // ConfigManager.C_S_GBOT_EXCHANGE_TEXT, so changing that setting changes which
                    // input text is recognised.
                    iExchangeId = (int)ExchangeDetails.GBOT_CFD;
                }
                else if (sExchange == "ICEX" && sInstrument == "FUTCOM")
                {
                    // ICEX maps only FUTCOM; other ICEX instruments return -1.
                    iExchangeId = (int)ExchangeDetails.ICEX;
                }
            }
            catch (Exception)
            {
                // An exception is reported as -1, the same as "no match", so callers cannot tell
                // the two cases apart.
                iExchangeId = -1;
            }
            return iExchangeId;
        }

        /// <summary>
        /// Purpose : Gets ODIN specific market segment
        /// </summary>
        /// <param name="iMarketSegmentId"></param>
        /// <returns></returns>
        public static int GetMappedMarketSegmentId(int iMarketSegmentId)
        {
            // Any segment number not listed below returns -1.
            int intMarketSegmentId = -1;
            try
            {
                // Translates incoming market segment numbers to ExchangeDetails values one by one,
                // for example 1 to NSE_E, 2 to NSE_D, 36 to NSE_DEBT and 13 to NSECD_S. The input
                // numbers are not in sorted order in the chain, but each appears only once, so the
                // order does not affect the result.
                if (iMarketSegmentId == 1)
                {
                    intMarketSegmentId = (int)ExchangeDetails.NSE_E;
                }
                else if (iMarketSegmentId == 2)
                {
                    intMarketSegmentId = (int)ExchangeDetails.NSE_D;
                }
                else if (iMarketSegmentId == 36)
                {
                    intMarketSegmentId = (int)ExchangeDetails.NSE_DEBT;
                }
                else if (iMarketSegmentId == 3)
                {
                    intMarketSegmentId = (int)ExchangeDetails.BSE_E;
                }
                else if (iMarketSegmentId == 4)
                {
                    intMarketSegmentId = (int)ExchangeDetails.BSE_D;
                }
                else if (iMarketSegmentId == 5)
                {
                    intMarketSegmentId = (int)ExchangeDetails.MCX;
                }
                else if (iMarketSegmentId == 6)
                {
                    intMarketSegmentId = (int)ExchangeDetails.MCX_SX;
                }
                else if (iMarketSegmentId == 7)
                {
                    intMarketSegmentId = (int)ExchangeDetails.NCDEX;
                }
                else if (iMarketSegmentId == 8)
                {
                    intMarketSegmentId = (int)ExchangeDetails.NCDEX_SX;
                }
                else if (iMarketSegmentId == 9)
                {
                    intMarketSegmentId = (int)ExchangeDetails.NSEL;
                }
                else if (iMarketSegmentId == 10)
                {
                    intMarketSegmentId = (int)ExchangeDetails.NSEL_SX;
                }
                else if (iMarketSegmentId == 11)
                {
                    intMarketSegmentId = (int)ExchangeDetails.MSE_EX;
                }
                else if (iMarketSegmentId == 12)
                {
                    intMarketSegmentId = (int)ExchangeDetails.MSE_SX;
                }
                else if (iMarketSegmentId == 13)
                {
                    intMarketSegmentId = (int)ExchangeDetails.NSECD_S;
                }
                else if (iMarketSegmentId == 14)
                {
                    intMarketSegmentId = (int)ExchangeDetails.NSECD_SX;
                }
                else if (iMarketSegmentId == 38)
                {
                    intMarketSegmentId = (int)ExchangeDetails.BSECD_S;
                }
                else if (iMarketSegmentId == 39)
                {
                    intMarketSegmentId = (int)ExchangeDetails.BSECD_SX;
                }
                else if (iMarketSegmentId == 15)
                {
                    intMarketSegmentId = (int)ExchangeDetails.MSE_E;
                }
                else if (iMarketSegmentId == 16)
                {
                    intMarketSegmentId = (int)ExchangeDetails.MSE_D;
                }
                else if (iMarketSegmentId == 17)
                {
                    intMarketSegmentId = (int)ExchangeDetails.DSE;
                }
                else if (iMarketSegmentId == 18)
                {
                    intMarketSegmentId = (int)ExchangeDetails.BSECM_M;
                }
                else if (iMarketSegmentId == 25)
                {
                    intMarketSegmentId = (int)ExchangeDetails.BFX;
                }
                else if (iMarketSegmentId == 26)
                {
                    intMarketSegmentId = (int)ExchangeDetails.BFX_SX;
                }
                else if (iMarketSegmentId == 21)
                {
                    intMarketSegmentId = (int)ExchangeDetails.DGCX;
                }
                else if (iMarketSegmentId == 22)
                {
                    intMarketSegmentId = (int)ExchangeDetails.DGCX_SX;
                }
                else if (iMarketSegmentId == 19)
                {
                    intMarketSegmentId = (int)ExchangeDetails.NSE_COMM;
                }
                else if (iMarketSegmentId == 20)
                {
                    intMarketSegmentId = (int)ExchangeDetails.NSE_COMM_SX;
                }
                else if (iMarketSegmentId == 40)
                {
                    intMarketSegmentId = (int)ExchangeDetails.BSECM_SX;
                }
                else if (iMarketSegmentId == 33)
                {
                    intMarketSegmentId = (int)ExchangeDetails.NSE_OTS;
                }
                else if (iMarketSegmentId == 31)
                {
                    intMarketSegmentId = (int)ExchangeDetails.DFM;
                }
                else if (iMarketSegmentId == 32)
                {
                    intMarketSegmentId = (int)ExchangeDetails.ADX;
                }
                else if (iMarketSegmentId == 37)
                {
                    intMarketSegmentId = (int)ExchangeDetails.MSE_FIM;
                }
                else if (iMarketSegmentId == 27)
                {
                    intMarketSegmentId = (int)ExchangeDetails.GBOT_CFD;
                }
                else if (iMarketSegmentId == 28)
                {
                    // 28 does not map to an ExchangeDetails entry; it is turned into the literal
                    // 2097153.
                    intMarketSegmentId = 2097153;
                }
                else if (iMarketSegmentId == 2048)
                {
                    // 2048, 268435456, 521, 4102 and 268438528 are returned unchanged, so for
                    // these inputs the result equals the input.
                    intMarketSegmentId = 2048;
                }
                else if (iMarketSegmentId == 268435456)
                {
                    intMarketSegmentId = 268435456;
                }
                else if (iMarketSegmentId == 34)
                {
                    intMarketSegmentId = (int)ExchangeDetails.ICEX;
                }
                else if (iMarketSegmentId == 521)
                {
                    intMarketSegmentId = 521;
                }
                else if (iMarketSegmentId == 4102)
                {
                    intMarketSegmentId = 4102;
                }
                else if (iMarketSegmentId == 268438528)
                {
                    intMarketSegmentId = 268438528;
                }
            }
            catch (Exception)
            {
                // Integer comparisons cannot throw, so in practice the result comes from the chain
                // above, and this fallback matches the unmatched value of -1.
                intMarketSegmentId = -1;
            }
            return intMarketSegmentId;
        }

        /// <summary>
        /// Purpose : Checks if the parameter is blank, eturns true/false 
        /// </summary>
        /// <param name="strInput"></param>
        /// <returns></returns>
        public static bool CheckNonBlankNonZero(string strInput)
        {
            // The result is true only for text that is not blank after trimming and is not exactly
            // "0".
            bool bRetVal = false;
            try
            {
                // Trimming comes first, so "  0 " and "   " both give false. The test is textual,
                // not numeric: "00" and "0.0" give true. A null input throws on Trim and is caught
                // below.
                if (strInput.Trim().Length > 0 && (!(strInput.Trim().Equals("0"))))
                    bRetVal = true;

            }
            catch (Exception)
            {
                // A null input ends here and counts as blank, so it returns false.
                bRetVal = false;
            }
            return bRetVal;
        }

        /// <summary>
        /// Purpose : Convert the concatenated data as a collection.
        /// </summary>
        /// <param name="strConcatData"></param>
        /// <param name="cDelimiter"></param>
        /// <returns>Collection<string></returns>
        public static System.Collections.ObjectModel.Collection<string> ConvertToList(string strConcatData, char cDelimiter)
        {

            // The collection is created up front, so a successful call always returns a non-null
            // collection with at least one element.
            System.Collections.ObjectModel.Collection<string> strListData = new System.Collections.ObjectModel.Collection<string>();
            try
            {
                // Split keeps empty pieces and each piece is then trimmed. For example "a, b,,c"
                // with ',' gives "a", "b", "", "c", and an empty input gives a single "" element.
                string[] strList = strConcatData.Split(cDelimiter);

                for (int i = 0; i < strList.Length; i++)
                {
                    strListData.Add(strList[i].ToString().Trim());
                }
            }
            catch(Exception ex)
            {
                // Only a null input or similar failure reaches here; the caller gets null rather
                // than an empty collection, and the error is logged.
                strListData = null;
                ErrorLog.WriteLog("CommonMethods.cs", "ConvertToList()", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return strListData;
        }

        /// <summary>
        /// Purpose : Gets the market status of all segments
        /// </summary>
        /// <param name="strOdinFeedConnection"></param>
        /// <param name="dsMarketStatus"></param>
        /// <returns></returns>
        public static Hashtable GetMarketStatus(string strOdinFeedConnection, DataSet dsMarketStatus = null)
        {

            #region local vars

            // Each local holds the last nMarketStatus text seen for one segment and market type.
            // An empty string means no such row was read, and GetMSDesc turns that into
            // "Unavailable".
            string NSEFut_NormalMkt = "", NSEFut_AMOMkt = "", MCXFut_BetterMkt = "", NSEOpt_NormalMkt = "", NSEOpt_AMOMkt = "", NSEOpt_ExtMkt = "", NSEDebt_NormalMkt = "", NSEDebt_AMOMkt = "";
            string BSEEquity_NormalMkt = "", BSEEquity_AMOMkt = "", BSE_TPlus0_NormalMkt = "", PCA_Matching_Open = "", BSEFut_NormalMkt = "", BSEFut_AMOMkt = "";
            string MCXFut_NormalMkt = "", MCXFut_AMOMkt = "", NCDEXFut_NormalMkt = "", NCDEXFut_AMOMkt = "", NSEL_Spot_NormalMkt = "", NSEL_Spot_AMOMkt = "",
                MSE_EXCH_NormalMkt = "", MSE_EXCH_AMOMkt = "", NSECurr_NormalMkt = "", NSECurr_AMOMkt = "";
            string MSE_EQUITY_NormalMkt = "", MSE_EQUITY_AMOMkt = "", MSE_EQUITY_SessionMkt = "", MSE_DERIVATIVE_NormalMkt = "", MSE_DERIVATIVE_AMOMkt = "", MSE_FIM_NormalMkt = "", MSE_FIM_AMOMkt = "";
            string DSEEquity_NormalMkt = "", DSEEquity_AMOMkt = "", BSEComm_NormalMkt = "", BSEComm_AMOMkt = "", DGCX_NormalMkt = "", DGCX_AMOMkt = "",
                BFX_NormalMkt = "", BFX_AMOMkt = "", NSECOMM_NormalMkt = "", NSECOMM_AMOMkt = "";
            string DFM_NormalMkt = "", ADX_NormalMkt = "", GBOT_CFD_Normal = "", GBOT_CFD_AMO = "", NSEOTS_NormalMkt = "", NSEOTS_AMOMkt = "", ICEX_Normal = "", ICEX_AMO = "";

            // This starts as an empty DataSet but is always replaced below, either by the database
            // result or by the caller's DataSet.
            DataSet OdinFeedDS = new DataSet();
            // Keeps the update time of the DFM row currently used, so that older DFM rows read
            // later cannot overwrite a newer status.
            DateTime dDFMLastUpdateTime;

            #endregion

            try
            {

                #region Call Database

                // Passing dsMarketStatus skips the database call, so a caller that already holds
                // the rows, or has built them in code, gets the same processing without a
                // connection.
                if (dsMarketStatus == null)
                {
                    Database oOdinFeedConnection;
                    // The Enterprise Library factory resolves strOdinFeedConnection as a named
                    // connection from configuration, and ExecuteDataSet with a single string runs
                    // that stored procedure with no parameters.
                    oOdinFeedConnection = DatabaseFactory.CreateDatabase(strOdinFeedConnection);
                    OdinFeedDS = oOdinFeedConnection.ExecuteDataSet("stp_GetMarketStatus");
                }
                else
                {
                    // The caller's DataSet is read but not changed; only its first table is used.
                    OdinFeedDS = dsMarketStatus;
                }

                #endregion Call Database

                #region nMarketStatus_Session_Ext

                // The shared table is filled with empty labels only on the first call; later calls
                // find it already present and just overwrite entries. Note that "91" is added as a
                // string key, which is a different key from the integer 91.
                if (htMarketStatus == null)
                {
                    htMarketStatus = new Hashtable();

                    htMarketStatus.Add(1, string.Empty);
                    htMarketStatus.Add(2, string.Empty);
                    htMarketStatus.Add(3, string.Empty);
                    htMarketStatus.Add(4, string.Empty);
                    htMarketStatus.Add(5, string.Empty);
                    htMarketStatus.Add(7, string.Empty);
                    htMarketStatus.Add(9, string.Empty);
                    htMarketStatus.Add(11, string.Empty);
                    htMarketStatus.Add(13, string.Empty);
                    htMarketStatus.Add(15, string.Empty);
                    htMarketStatus.Add(16, string.Empty);
                    htMarketStatus.Add(17, string.Empty);
                    htMarketStatus.Add(18, string.Empty);
                    htMarketStatus.Add(19, string.Empty);
                    htMarketStatus.Add(20, string.Empty);
                    htMarketStatus.Add(21, string.Empty);
                    htMarketStatus.Add(25, string.Empty);
                    htMarketStatus.Add("91", string.Empty);
                    htMarketStatus.Add(100, string.Empty);
                    htMarketStatus.Add(31, string.Empty);
                    htMarketStatus.Add(32, string.Empty);
                    htMarketStatus.Add(37, string.Empty);
                    htMarketStatus.Add(27, string.Empty);
                    htMarketStatus.Add(33, string.Empty);
                    htMarketStatus.Add(34, string.Empty);
                }
                #endregion

                // new DateTime() is DateTime.MinValue, so the first DFM row always passes the time
                // check below.
                dDFMLastUpdateTime = new DateTime();

                #region For Loop

                // Only the first result table is read. With no rows every local stays empty, so
                // each label written below becomes "Unavailable" and the raw entries 19, 20 and
                // 100 become empty strings.
                foreach (DataRow row in OdinFeedDS.Tables[0].Rows)
                {
                    // The segment number is converted through ConvertFromMappedSegmentIdToNormal
                    // before the branches below compare it. A DBNull or non-numeric
                    // nMarketSegmentId becomes "" or bad text, Convert.ToInt32 throws, and the
                    // whole call is logged and rethrown.
                    int iMarketSegId = ConvertFromMappedSegmentIdToNormal(Convert.ToInt32(Convert.ToString(row["nMarketSegmentId"])));
                    // Status, type and session fields are read as text, since every later test
                    // compares them with string literals such as "1" or "67"; a DBNull value
                    // becomes "" and matches no literal.
                    string strMarketStatus = Convert.ToString(row["nMarketStatus"]);
                    string strMarketType = Convert.ToString(row["nMarketType"]);
                    string iSessionId = Convert.ToString(row["nSessionId"]);
                    string iSessionType = Convert.ToString(row["nSessionType"]);
                    // Stays DateTime.MinValue when the row has no update time or the text cannot
                    // be parsed; the parse error is swallowed so one bad time does not stop the
                    // loop.
                    DateTime dLastUpdateTime =new DateTime();
                    try
                    {
                        // A DataRow field holds DBNull rather than null, so in practice the
                        // empty-string test is what skips missing times.
                        if (row["nLastUpdateTime"] != null && Convert.ToString(row["nLastUpdateTime"]) != "")
                            dLastUpdateTime = Convert.ToDateTime(Convert.ToString(row["nLastUpdateTime"]));
                    }
                    catch (Exception)
                    {
                    }

                    #region switch statements

                    // Each segment branch keeps only the last row of each market type, so if two
                    // rows share segment and type, the one later in the table wins. Type "1" feeds
                    // the normal value and type "7" the value passed to GetMSDesc as AMO.
                    if (iMarketSegId == 1)
                    {
                        if (strMarketType == "1")
                            NSEFut_NormalMkt = strMarketStatus;

                        // Under segment 1 a type "67" row goes to MCXFut_BetterMkt, which is later
                        // stored as the raw status digit under key 20.
                        if (strMarketType == "67")  //Betterment
                            MCXFut_BetterMkt = strMarketStatus;

                        if (strMarketType == "7")
                            NSEFut_AMOMkt = strMarketStatus;

                    }
                    else if (iMarketSegId == 2)
                    {
                        if (strMarketType == "1")
                            NSEOpt_NormalMkt = strMarketStatus;

                        if (strMarketType == "7")
                            NSEOpt_AMOMkt = strMarketStatus;

                        // Type "8" is read only for segment 2 and becomes the extended argument to
                        // GetMSDesc, which makes segment 2 the only one that can show "Extended
                        // Market".
                        if (strMarketType == "8")
                            NSEOpt_ExtMkt = strMarketStatus;

                    }
                    else if (iMarketSegId == 36)
                    {
                        if (strMarketType == "1")
                            NSEDebt_NormalMkt = strMarketStatus;

                        if (strMarketType == "7")
                            NSEDebt_AMOMkt = strMarketStatus;

                    }
                    else if (iMarketSegId == 3)
                    {

                        if (strMarketType == "1")
                            BSEEquity_NormalMkt = strMarketStatus;
                        if (strMarketType == "7")
                            BSEEquity_AMOMkt = strMarketStatus;
                        // Type "67" rows for segment 3 do not feed GetMSDesc; they build
                        // ready-made text for BSE_TPlus0_NormalMkt (key 19) and PCA_Matching_Open
                        // (key 100), chosen by session type and session id.
                        if (strMarketType == "67")
                        {
                            // Session type "10" with session id "200" sets the PCA text, and any
                            // other session id sets the SPOS text. Example: type 67, session type
                            // 10, session id 201, status "1" gives "SPOS Open" under key 19.
                            if (iSessionType == "10")  //Equity-SPOS
                            {
                                if (iSessionId == "200")
                                {
                                    // For a string, `is "1"` is a constant pattern test that acts
                                    // as an ordinary equality check with "1"; any status other
                                    // than "1", including an empty one, counts as closed.
                                    if(strMarketStatus is "1")
                                    {
                                        PCA_Matching_Open = "PCA Open";
                                    }
                                    else
                                    {
                                        PCA_Matching_Open = "PCA Close";
                                    }
                                }
                                if (iSessionId != "200")
                                {
                                    if (strMarketStatus is "1")
                                    {
                                        BSE_TPlus0_NormalMkt = "SPOS Open";
                                    }
                                    else
                                    {
                                        BSE_TPlus0_NormalMkt = "SPOS Close";
                                    }
                                }
                            }
                            else if (iSessionType == "12")  //Equity-Matching
                            {
                                // Session type "12" follows the same split, using session id
                                // "202": it gives the PCA Matching text, or the plain Matching
                                // text for any other id.
                                if (iSessionId == "202")
                                {
                                    if (strMarketStatus is "1")
                                    {
                                        PCA_Matching_Open = "PCA Matching Open";
                                    }
                                    else
                                    {
                                        PCA_Matching_Open = "PCA Matching Close";
                                    }
                                }
                                if (iSessionId != "202")
                                {
                                    if (strMarketStatus is "1")
                                    {
                                        BSE_TPlus0_NormalMkt = "Matching Open";
                                    }
                                    else
                                    {
                                        BSE_TPlus0_NormalMkt = "Matching Close";
                                    }
                                }
                            }
                            else if (iSessionType == "13")
                            {
                                if (strMarketStatus is "1")
                                {
                                    BSE_TPlus0_NormalMkt = "SPOS Close";
                                }
                                else
                                {
                                    BSE_TPlus0_NormalMkt = "SPOS Close";
                                }
                            }

                        }

                    }
                    else if (iMarketSegId == 4)
                    {
                        if (strMarketType == "1")
                            BSEFut_NormalMkt = strMarketStatus;

                        if (strMarketType == "7")
                            BSEFut_AMOMkt = strMarketStatus;

                    }
                    else if (iMarketSegId == 5)
                    {
                        if (strMarketType == "1")
                            MCXFut_NormalMkt = strMarketStatus;

                        if (strMarketType == "7")
                            MCXFut_AMOMkt = strMarketStatus;

                    }
                    else if (iMarketSegId == 7)
                    {
                        if (strMarketType == "1")
                            NCDEXFut_NormalMkt = strMarketStatus;

                        if (strMarketType == "7")
                            NCDEXFut_AMOMkt = strMarketStatus;

                    }
                    else if (iMarketSegId == 9)
                    {
                        if (strMarketType == "1")
                            NSEL_Spot_NormalMkt = strMarketStatus;

                        if (strMarketType == "7")
                            NSEL_Spot_AMOMkt = strMarketStatus;

                    }
                    else if (iMarketSegId == 11)
                    {
                        if (strMarketType == "1")
                            MSE_EXCH_NormalMkt = strMarketStatus;

                        if (strMarketType == "7")
                            MSE_EXCH_AMOMkt = strMarketStatus;
                    }
                    else if (iMarketSegId == 13)
                    {
                        if (strMarketType == "1")
                            NSECurr_NormalMkt = strMarketStatus;

                        if (strMarketType == "7")
                            NSECurr_AMOMkt = strMarketStatus;
                    }
                    else if (iMarketSegId == 15)
                    {
                        if (strMarketType == "1")
                            MSE_EQUITY_NormalMkt = strMarketStatus;

                        if (strMarketType == "7")
                            MSE_EQUITY_AMOMkt = strMarketStatus;

                        // Segment 15 also reads session rows of type "67", but only session type
                        // decides the text, and the session id is ignored.
                        if (strMarketType == "67")
                        {
                            if (iSessionType == "10")  //SPOS
                            {
                                if (strMarketStatus is "1")
                                {
                                    MSE_EQUITY_SessionMkt = "SPOS Open";
                                }
                                else
                                {
                                    MSE_EQUITY_SessionMkt = "SPOS Close";
                                }
                            }
                            else if (iSessionType == "12")   //Betterment
                            {
                                if (strMarketStatus is "1")
                                {
                                    MSE_EQUITY_SessionMkt = "Betterment Open";
                                }
                                else
                                {
                                    MSE_EQUITY_SessionMkt = "Betterment Close";
                                }
                            }
                            else if (iSessionType == "13")
                            {
                                if (strMarketStatus is "1")
                                {
                                    MSE_EQUITY_SessionMkt = "SPOS Close";
                                }
                                else
                                {
                                    MSE_EQUITY_SessionMkt = "SPOS Close";
                                }
                            }
                        }

                    }
                    else if (iMarketSegId == 16)
                    {
                        if (strMarketType == "1")
                            MSE_DERIVATIVE_NormalMkt = strMarketStatus;

                        if (strMarketType == "7")
                            MSE_DERIVATIVE_AMOMkt = strMarketStatus;

                    }
                    else if (iMarketSegId == 37)
                    {
                        if (strMarketType == "1")
                            MSE_FIM_NormalMkt = strMarketStatus;

                        if (strMarketType == "7")
                            MSE_FIM_AMOMkt = strMarketStatus;
                    }
                    else if (iMarketSegId == 17)
                    {
                        if (strMarketType == "1")
                            DSEEquity_NormalMkt = strMarketStatus;

                        if (strMarketType == "7")
                            DSEEquity_AMOMkt = strMarketStatus;

                    }
                    else if (iMarketSegId == 18)
                    {
                        if (strMarketType == "1")
                            BSEComm_NormalMkt = strMarketStatus;

                        if (strMarketType == "7")
                            BSEComm_AMOMkt = strMarketStatus;

                    }
                    else if (iMarketSegId == 21)
                    {
                        if (strMarketType == "1")
                            DGCX_NormalMkt = strMarketStatus;

                        if (strMarketType == "7")
                            DGCX_AMOMkt = strMarketStatus;

                    }
                    else if (iMarketSegId == 25)
                    {
                        if (strMarketType == "1")
                            BFX_NormalMkt = strMarketStatus;

                        if (strMarketType == "7")
                            BFX_AMOMkt = strMarketStatus;

                    }
                    else if (iMarketSegId == 19)
                    {
                        if (strMarketType == "1")
                            NSECOMM_NormalMkt = strMarketStatus;

                        if (strMarketType == "7")
                            NSECOMM_AMOMkt = strMarketStatus;

                    }
                    else if (iMarketSegId == 31)
                    {
                        // DFM keeps the most recent row by update time. Example: a 10:00 row of
                        // type "1" with status "1", then a 09:00 row of type "6", leaves
                        // DFM_NormalMkt as "1" because 10:00 <= 09:00 is false. Rows with equal
                        // times still pass, so the later one in the table wins.
                        if (dDFMLastUpdateTime <= dLastUpdateTime)
                        {
                            if (strMarketType == "1")
                                DFM_NormalMkt = strMarketStatus;
                            else if (strMarketType == "6")
                            {
                                // A type "6" status of "1" or "2" is written as "6" or "7", which
                                // GetMSDesc shows as "Pre Closing" and "Closing" only for segment
                                // 31. Any other type "6" status leaves the value unchanged, but
                                // the stored time still moves forward.
                                if (strMarketStatus == "1")
                                    DFM_NormalMkt = "6";
                                else if (strMarketStatus == "2")
                                    DFM_NormalMkt = "7";
                            }
                            // The stored time moves forward for every DFM row that passes the
                            // check, including rows of types other than "1" and "6", which change
                            // no status.
                            dDFMLastUpdateTime = dLastUpdateTime;
                        }
                    }
                    else if (iMarketSegId == 32)
                    {
                        // For ADX only normal-market rows are read; AMO and session rows are
                        // ignored, and GetMSDesc below receives empty AMO and extended values.
                        if (strMarketType == "1")
                        {
                            ADX_NormalMkt = strMarketStatus;
                        }
                    }
                    else if (iMarketSegId == 27)
                    {

                        if (strMarketType == "1")
                            GBOT_CFD_Normal = strMarketStatus;

                        if (strMarketType == "7")
                            GBOT_CFD_AMO = strMarketStatus;

                    }
                    else if (iMarketSegId == 33)
                    {
                        if (strMarketType == "1")
                            NSEOTS_NormalMkt = strMarketStatus;

                        if (strMarketType == "7")
                            NSEOTS_AMOMkt = strMarketStatus;

                    }
                    else if (iMarketSegId == 34)
                    {
                        if (strMarketType == "1")
                            ICEX_Normal = strMarketStatus;

                        if (strMarketType == "7")
                            ICEX_AMO = strMarketStatus;
                    }
                    #endregion switch statements
                }
                // end of for loop.
                #endregion For Loop
                    #region Update local Hashtable
                    #region Updation
                    htMarketStatus[1] = GetMSDesc(NSEFut_NormalMkt, NSEFut_AMOMkt, "", 1);
                    // Each entry gets one label from GetMSDesc. The last argument is the segment
                    // number GetMSDesc uses for its segment-specific labels, so only keys 1 to 4
                    // can show "Pre Open" or "Pre Open Ended".
                    htMarketStatus[2] = GetMSDesc(NSEOpt_NormalMkt, NSEOpt_AMOMkt, NSEOpt_ExtMkt, 2);
                    // Key 36 is not in the initial list; assigning through the Hashtable indexer
                    // adds it on the first call.
                    htMarketStatus[36] = GetMSDesc(NSEDebt_NormalMkt, NSEDebt_AMOMkt, "", 36);
                    htMarketStatus[3] = GetMSDesc(BSEEquity_NormalMkt, BSEEquity_AMOMkt, "", 3);
                    htMarketStatus[4] = GetMSDesc(BSEFut_NormalMkt, BSEFut_AMOMkt, "", 4);
                    htMarketStatus[5] = GetMSDesc(MCXFut_NormalMkt, MCXFut_AMOMkt, "", 5);
                    htMarketStatus[7] = GetMSDesc(NCDEXFut_NormalMkt, NCDEXFut_AMOMkt, "", 7);
                    htMarketStatus[9] = GetMSDesc(NSEL_Spot_NormalMkt, NSEL_Spot_AMOMkt, "", 9);
                    htMarketStatus[11] = GetMSDesc(MSE_EXCH_NormalMkt, MSE_EXCH_AMOMkt, "", 11);
                    htMarketStatus[13] = GetMSDesc(NSECurr_NormalMkt, NSECurr_AMOMkt, "", 13);
                    htMarketStatus[15] = GetMSDesc(MSE_EQUITY_NormalMkt, MSE_EQUITY_AMOMkt, "", 15);
                    htMarketStatus[16] = GetMSDesc(MSE_DERIVATIVE_NormalMkt, MSE_DERIVATIVE_AMOMkt, "", 16);
                    htMarketStatus[17] = GetMSDesc(DSEEquity_NormalMkt, DSEEquity_AMOMkt, "", 17);
                    htMarketStatus[18] = GetMSDesc(BSEComm_NormalMkt, BSEComm_AMOMkt, "", 18);
                    // Keys 19, 20 and 100 receive text directly without GetMSDesc: 19 and 100 get
                    // the session text built above, and 20 gets the raw status digit from segment
                    // 1's type "67" row.
                    htMarketStatus[19] = BSE_TPlus0_NormalMkt;
                    htMarketStatus[20] = MCXFut_BetterMkt;
                    htMarketStatus[21] = MSE_EQUITY_SessionMkt;
                    htMarketStatus[100] = PCA_Matching_Open;
                    htMarketStatus[21] = GetMSDesc(DGCX_NormalMkt, DGCX_AMOMkt, "", 21);
                    htMarketStatus[25] = GetMSDesc(BFX_NormalMkt, BFX_AMOMkt, "", 25);
                    // DFM and ADX pass empty AMO and extended values, so only the normal value
                    // decides their label; for DFM this includes the "6" and "7" values set in the
                    // loop.
                    htMarketStatus[31] = GetMSDesc(DFM_NormalMkt, "", "", 31);
                    htMarketStatus[32] = GetMSDesc(ADX_NormalMkt, "", "", 32);
                    htMarketStatus[27] = GetMSDesc(GBOT_CFD_Normal, GBOT_CFD_AMO, "", 27);
                    // NSECOMM's label is stored under the string key "91" but is worked out with
                    // segment 19, so readers must look it up as "91" and not as the integer 91 or
                    // 19.
                    htMarketStatus["91"] = GetMSDesc(NSECOMM_NormalMkt, NSECOMM_AMOMkt, "", 19);
                    htMarketStatus[33] = GetMSDesc(NSEOTS_NormalMkt, NSEOTS_AMOMkt, "", 33);
                    htMarketStatus[34] = GetMSDesc(ICEX_Normal, ICEX_AMO, "", 34);
                    #endregion Updation
                    #endregion Update local Hashtable

            }
            catch (Exception ex)
            {
                //Captures the Exception,Log the exception and re-throw the exception
                ErrorLog.WriteLog("Exchange", "GetMarketStatus", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                // The bare throw keeps the original stack trace. The table entries are written
                // only after the loop, so a failure while reading rows leaves the shared table
                // with the labels from the previous successful call, or with empty strings.
                throw;
            }

            // This is the shared static table itself, not a copy, so the caller sees, and can
            // change, the same object that later calls update.
            return htMarketStatus;
        }


        /// <summary>
        /// Returns the market status description for the given market segment
        /// </summary>
        /// <param name="strNormalMktValue"></param>
        /// <param name="strAMOMktValue"></param>
        /// <param name="strExtendedMkt"></param>
        /// <param name="intMarketSegmentId"></param>
        /// <returns></returns>
        private static string GetMSDesc(string strNormalMktValue, string strAMOMktValue, string strExtendedMkt, int intMarketSegmentId)
        {
            // Builds one display label from up to three status digits; the result is never null,
            // and any combination not handled falls back to "Unavailable".
            string strFEMarketStatus = string.Empty;

            // The checks run in priority order: an AMO value of "1" wins over everything, then an
            // extended value of "1", then the normal value. Example: normal "1" with AMO "1" gives
            // "AMO". Normal "2" or "5" gives "Close", and "4" gives "Post Closing" for any
            // segment. "0" and "3" give "Pre Open" and "Pre Open Ended" only for segments 1 to 4,
            // and "Unavailable" otherwise. "6" and "7" have labels only for segment 31.
            if (strAMOMktValue == "1")
                strFEMarketStatus = "AMO";
            else if (strExtendedMkt == "1")
                strFEMarketStatus = "Extended Market";
            else if (strNormalMktValue == "1")
                strFEMarketStatus = "Open";
            else if (strNormalMktValue == "2" || strNormalMktValue == "5")
                strFEMarketStatus = "Close";
            else if (strNormalMktValue == "0")
                if (intMarketSegmentId == 1 || intMarketSegmentId == 2
                    || intMarketSegmentId == 3 || intMarketSegmentId == 4)
                    strFEMarketStatus = "Pre Open";
                else
                    strFEMarketStatus = "Unavailable";
            else if (strNormalMktValue == "3")
                if (intMarketSegmentId == 1 || intMarketSegmentId == 2
                    || intMarketSegmentId == 3 || intMarketSegmentId == 4)
                    strFEMarketStatus = "Pre Open Ended";
                else
                    strFEMarketStatus = "Unavailable";
            else if (strNormalMktValue == "4")
                strFEMarketStatus = "Post Closing";
            else if (strNormalMktValue == "6" && intMarketSegmentId == 31)
                strFEMarketStatus = "Pre Closing";
            else if (strNormalMktValue == "7" && intMarketSegmentId == 31)
                strFEMarketStatus = "Closing";
            else
                strFEMarketStatus = "Unavailable";
            // The label is returned exactly as chosen above; GetMarketStatus stores it in the
            // shared table without any further change.
            return strFEMarketStatus;
        }

        /// <summary>
        /// Searches "key=value" entries for strValue and returns the value part, or an empty string
        /// when the array is null or no entry matches.
        /// </summary>
        public static string FindValue(string[] strArr, string strValue)
        {
            // Stays empty unless an entry matches, so "not found" and "found with an empty value"
            // (such as "k=") both return "".
            string strRetVal = string.Empty;
            // Only '=' separates a key from its value; other characters, including spaces, stay
            // part of the key or value.
            char[] charToken = { '=' };
            // A null array is allowed and returns ""; a null element inside the array is not
            // checked, and Trim on it throws out of this method.
            if (strArr != null)
            {
                // The loop never stops early, so when several entries share the key, the last one
                // wins. Example: ["x=5", "y=6", "x=7"] with "x" returns "7".
                for (int j = 0, count = strArr.Length; j < count; j++)
                {
                    // Blank or whitespace-only entries are skipped, but the entry itself is not
                    // trimmed before splitting, so " y=6" has the key " y" and does not match "y".
                    if (!string.IsNullOrEmpty(strArr[j].Trim()))
                    {
                        // Split breaks the entry at every '=', and only the first two pieces are
                        // used, so "a=1=2" gives key "a" and value "1".
                        string[] sListItem = strArr[j].Split(charToken);
                        //Find out the value for given value
                        if (sListItem.Length > 1 && sListItem[0] == strValue)
                        {
                            // The key must match exactly, with case counting; an entry with no '='
                            // has only one piece and is never a match.
                            strRetVal = sListItem[1];
                        }
                    }
                }
            }
            return strRetVal;
        }
        #region FindValue(string strSource, int intKey)
        /// <summary>
        /// Gets the value based on the int key from the list.
        /// </summary>
        /// <param name="strSource">source string</param>
        /// <param name="intKey">intKey</param>
        /// <returns>Value as a string</returns>
        public static string FindValue(string strSource, int intKey)
        {
            // Returns whatever the string-keyed overload returns for the key written as text.
            string strRetVal = string.Empty;
            try
            {
                // Convert.ToString writes the integer as decimal text, for example 42 becomes
                // "42", which is then used as the lookup key.
                string strIntKey = Convert.ToString(intKey);
                // This call has a string as its first argument, so it goes to the
                // FindValue(string, string) overload, not to the string-array version above.
                strRetVal = FindValue(strSource, strIntKey);
            }
            catch (Exception)
            {
                // The bare throw passes any exception from the lookup on to the caller with its
                // original stack trace, so unlike most methods here this one does not fall back to
                // a default.
                throw;
            }
            return strRetVal;
        }
        #endregion
        #endregion
    }
}
