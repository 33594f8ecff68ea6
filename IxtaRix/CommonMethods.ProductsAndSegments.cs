/*
 * Static helpers for back-office sign-on strings, scrip and OTS cut-off lookups, product-type
 * names, market-segment bitmasks and pipe-delimited responses. UpdateProductTypeNameFromDB writes
 * the product-type texts held in static Constants fields and rebuilds the static
 * ProductTypeNameMaping table. GetOldNewProductTypeMapping only reads those fields, so it shows
 * database names only after an update has run. The GTD and GTT product builders turn each
 * product's segment mask into a '$'-joined id list through ConvertToMktSegmentIdList or
 * GTT_ConvertToMktSegmentIdList. Database helpers rethrow their errors to the caller. Most parsing
 * and lookup helpers log the exception through ErrorLog and return a default value instead.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.ServiceModel;

using FT.Constant;
using DaldeRel;
using MSMQHandler;
using zlib;
using System.Messaging;
using System.Xml.Serialization;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Web.Script.Serialization;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Dynamic;
using Microsoft.VisualBasic;
using FT.MsgQueueCommonBL;
using VRTINFO = FT.Constant.Constants.AUTH_STATUS;
using RequestProduct = FT.Constant.Constants.RequestProduct;

namespace IxtaRix
{
    public static partial class CommonMethods
    {
        /// <summary>
        /// Builds "userId|menuId|encode" for a back-office menu. The menu id is first mapped to its
        /// SSO menu id, which selects the SSO configuration row. The user id is transformed only
        /// when that row's Encode value matches eEBUZZ_ENCODE_LOGIC. The third field repeats the
        /// raw Encode text, so a receiver can tell whether the user id was transformed.
        /// </summary>
        public static string ProcessUserIdForBackOffice(string strUserId, int nMenuId)
        {
            // nSsoMenuId is used only to query the configuration. The returned string carries the
            // caller's nMenuId, not this value.
            int nSsoMenuId = 0; string strEncodedUserId = "";
            // Reads from the web-admin read connection string, whichever menu is requested.
            Database db = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMINREAD_CONN_STRING, true);
            //GET THE SSO MENU ID
            switch (nMenuId)
            {
                case ((int)ADMIN_MENUS.MENU_BO_ADMINUSERMGT_CLIENTMAPPING):
                    nSsoMenuId = (int)ADMIN_SSO_MENUS.SSOMENU_BO_ADMINUSERMGT_CLIENTMAPPING;
                    break;
                case ((int)ADMIN_MENUS.MENU_BO_ADMINUSERMGT_BULKCLIENTMAPPING):
                    nSsoMenuId = (int)ADMIN_SSO_MENUS.SSOMENU_BO_ADMINUSERMGT_BULKCLIENTMAPPING;
                    break;
                case ((int)ADMIN_MENUS.MENU_BO_ADMINUSERMGT_AUTHORIZATION):
                    nSsoMenuId = (int)ADMIN_SSO_MENUS.SSOMENU_BO_ADMINUSERMGT_AUTHORIZATION;
                    break;
                case ((int)ADMIN_MENUS.MENU_BO_CLIENTVIEW):
                    nSsoMenuId = (int)ADMIN_SSO_MENUS.SSOMENU_BO_CLIENTVIEW;
                    break;
                case ((int)ADMIN_MENUS.MENU_BO_GROUPDETAIL):
                    nSsoMenuId = (int)ADMIN_SSO_MENUS.SSOMENU_BO_GROUPDETAIL;
                    break;
                case ((int)ADMIN_MENUS.MENU_BO_CLIENTTRANSFER):
                    nSsoMenuId = (int)ADMIN_SSO_MENUS.SSOMENU_BO_CLIENTTRANSFER;
                    break;
                case ((int)ADMIN_MENUS.MENU_BO_CAPITALGAINREPORT):
                    nSsoMenuId = (int)ADMIN_SSO_MENUS.SSOMENU_BO_CAPITALGAINREPORT;
                    break;
                case ((int)ADMIN_MENUS.MENU_BO_INCOMEREPORT):
                    nSsoMenuId = (int)ADMIN_SSO_MENUS.SSOMENU_BO_INCOMEREPORT;
                    break;
                case ((int)ADMIN_MENUS.MENU_BO_LEDGER):
                    nSsoMenuId = (int)ADMIN_SSO_MENUS.SSOMENU_BO_LEDGER;
                    break;
                case ((int)ADMIN_MENUS.MENU_BO_TRADEBOOK):
                    nSsoMenuId = (int)ADMIN_SSO_MENUS.SSOMENU_BO_TRADEBOOK;
                    break;
                case ((int)ADMIN_MENUS.MENU_BO_TRADEHISTORY):
                    nSsoMenuId = (int)ADMIN_SSO_MENUS.SSOMENU_BO_TRADEHISTORY;
                    break;
                case ((int)ADMIN_MENUS.MENU_BO_DAYWISEORDERSPANDING):
                    nSsoMenuId = (int)ADMIN_SSO_MENUS.SSOMENU_BO_DAYWISEORDERSPANDING;
                    break;
                case ((int)ADMIN_MENUS.MENU_BO_COMPLETEORDERBOOK):
                    nSsoMenuId = (int)ADMIN_SSO_MENUS.SSOMENU_BO_COMPLETEORDERBOOK;
                    break;
                case ((int)ADMIN_MENUS.MENU_BO_ONDEMANDPNL):
                    nSsoMenuId = (int)ADMIN_SSO_MENUS.SSOMENU_BO_ONDEMANDPNL;
                    break;
                case ((int)ADMIN_MENUS.MENU_BO_HOLDING):
                    nSsoMenuId = (int)ADMIN_SSO_MENUS.SSOMENU_BO_HOLDING;
                    break;
                case ((int)ADMIN_MENUS.MENU_BO_PNLREPORT):
                    nSsoMenuId = (int)ADMIN_SSO_MENUS.SSOMENU_BO_PNLREPORT;
                    break;
                case ((int)ADMIN_MENUS.MENU_BO_ORDERHISTORY):
                    nSsoMenuId = (int)ADMIN_SSO_MENUS.SSOMENU_BO_ORDERHISTORY;
                    break;
                case ((int)ADMIN_MENUS.MENU_BO_ACCOUNTSTATEMENT):
                    nSsoMenuId = (int)ADMIN_SSO_MENUS.SSOMENU_BO_ACCOUNTSTATEMENT;
                    break;
                case ((int)ADMIN_MENUS.MENU_BO_CLIENTTRANSFERHISTORY):
                    nSsoMenuId = (int)ADMIN_SSO_MENUS.SSOMENU_BO_CLIENTTRANSFERHISTORY;
                    break;
                // Any menu id not listed above falls back to the client-mapping SSO menu. Its
                // Encode setting then decides the transformation for that menu.
                default:
                    nSsoMenuId = (int)ADMIN_SSO_MENUS.SSOMENU_BO_ADMINUSERMGT_CLIENTMAPPING;
                    break;
            }

            DataSet ds = new DataSet();
            string strEncode = "";
            //GET THE ENCODE VALUE FROM DB BASED ON THE SSO MENU ID.
            ds = db.ExecuteDataSet("stp_GetSSOConfiguration", nSsoMenuId);
            // When the procedure returns no rows, strEncode stays "". For user "ab" and menu 7 the
            // result is then "ab|7|", with the user id unchanged. If the data set holds no table
            // at all, Tables[0] throws and the exception reaches the caller.
            if (ds != null)
            {
                if (ds.Tables[0].Rows.Count > 0)
                {
                    // Only the first row is read. Any further rows for the same SSO menu id are
                    // ignored.
                    strEncode = ds.Tables[0].Rows[0]["Encode"].ToString();
                }
            }
            //If Encode value for that particular menuid = 5 then encode using eBuzz common.cs file logic
            if (strEncode == ((int)eEncodeType.eEBUZZ_ENCODE_LOGIC).ToString())
            {
                // Any other Encode value, including an empty one, takes the else branch and passes
                // the user id through as given.
                strEncodedUserId = GenericMethods.EncodeToNextChar(strUserId);
            }
            else
                strEncodedUserId = strUserId;
            //FORMAT USERID|MENUID|ENCODE
            return strEncodedUserId + '|' + nMenuId.ToString() + '|' + strEncode;
        }

        /// <summary>
        /// Runs stp_SearchScrips on the given connection with the symbol and flag and returns the
        /// first result table. The catch only rethrows, so connection and procedure errors reach
        /// the caller. A result with no tables makes Tables[0] throw.
        /// </summary>
        public static DataTable GetScripDetails(string strSymbol, int nflag, string strOdinConnection)
        {
            DataSet dsScrip = new DataSet();
            try
            {
                Database db = DatabaseFactory.CreateDatabase(strOdinConnection, true);
                dsScrip = db.ExecuteDataSet("stp_SearchScrips", strSymbol, nflag);
            }
            catch (Exception)
            {
                throw;
            }
            return dsScrip.Tables[0];
        }

        /// <summary>
        /// Keeps the TER text only for the FUTIDX, FUTSTK and OPTIDX segments and returns it
        /// unchanged for them. For every other segment id, OPTSTK among them, it returns
        /// string.Empty, so callers can pass TER through without checking the segment first.
        /// </summary>
        public static string ParseTER(int intMktSegId, string strTER)
        {
            switch (intMktSegId)
            {
                case (int)MarketSegment.FUTIDX:
                case (int)MarketSegment.FUTSTK:
                case (int)MarketSegment.OPTIDX:
                    break;
                default:
                    strTER = string.Empty;
                    break;
            }
            return strTER;
        }
        /// <summary>
        /// Fetches OTS cut-off parameters for one segment and token. Both arguments arrive as
        /// strings and are converted inside the try, so a non-numeric value raises FormatException,
        /// which is rethrown. When the procedure returns no tables, an empty DataTable with no
        /// columns comes back instead of null.
        /// </summary>
        public static DataTable GetOTSCutOffParams(string strOdinConnection, string strMarketSegmentId, string strToken)
        {
            DataTable dtOTSParams = new DataTable();
            try
            {
                // The raw segment id goes through GetMappedMarketSegmentId first. The procedure
                // receives the mapped id, not the caller's value.
                int marketSegId = GetMappedMarketSegmentId(Convert.ToInt32(strMarketSegmentId));
                DataSet dsCutOffParams;
                Database db = DatabaseFactory.CreateDatabase(strOdinConnection, true);

                dsCutOffParams = db.ExecuteDataSet("stp_GetOTSCutOffParams", marketSegId, Convert.ToInt32(strToken));
                if (dsCutOffParams != null && dsCutOffParams.Tables.Count > 0)
                    dtOTSParams = dsCutOffParams.Tables[0];
            }
            catch (Exception)
            {
                throw;
            }
            return dtOTSParams;
        }
        /// <summary>
        /// Table with OLD_NAME, NEW_NAME and INSTRUMENT columns, built by
        /// UpdateProductTypeNameFromDB. It stays null until that method has completed once.
        /// </summary>
        public static DataTable ProductTypeNameMaping { get; set; }
        /// <summary>
        /// Refreshes the display name of each default product type. With no argument, the names are
        /// loaded from stp_GetDynamicProductTypes. When a table is passed in, that table is used
        /// instead and the database is not touched. Each name overwrites a static Constants field,
        /// and ProductTypeNameMaping is then rebuilt from those fields. Other code reading the
        /// fields or the table sees the new names only after this call.
        /// </summary>
        public static void UpdateProductTypeNameFromDB(DataTable dtProductType = null)
        {
            try
            {
                DataSet ds = new DataSet();
                if (dtProductType == null)
                {
                    Database Db = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMINREAD_CONN_STRING, true);
                    ds = Db.ExecuteDataSet("stp_GetDynamicProductTypes");
                }
                else
                {
                    // Merge copies the caller's table into the new data set. It becomes Tables[0],
                    // so the same Select filters apply to both sources.
                    ds.Merge(dtProductType);
                }
                if (ds.Tables.Count > 0)
                {                    
                    DataTable dtPrdTypes = ds.Tables[0];
                    DataRow[] drs;
                    // Each default type takes the sDescription of its first matching row. If no
                    // row matches, that Constants field keeps its earlier value. A DBNull
                    // description becomes null through the 'as string' cast.
                    drs = dtPrdTypes.Select("sDefaultProductType='MARGIN'");
                    if (drs.Length != 0)
                        Constants.C_S_PRODUCTTYPE_MARGIN_TEXT = drs[0]["sDescription"] as string;

                    drs = dtPrdTypes.Select("sDefaultProductType='DELIVERY'");
                    if (drs.Length != 0)
                        Constants.C_S_PRODUCTTYPE_DELIVERY_TEXT = drs[0]["sDescription"] as string;

                    drs = dtPrdTypes.Select("sDefaultProductType='MTF'");
                    if (drs.Length != 0)
                        Constants.C_S_PRODUCTTYPE_MTF_TEXT = drs[0]["sDescription"] as string;

                    drs = dtPrdTypes.Select("sDefaultProductType='MARGINPLUS'");
                    if (drs.Length != 0)
                        Constants.C_S_PRODUCTTYPE_MP_TEXT = drs[0]["sDescription"] as string;

                    drs = dtPrdTypes.Select("sDefaultProductType='PTST'");
                    if (drs.Length != 0)
                        Constants.C_S_PRODUCTTYPE_PTST_TEXT = drs[0]["sDescription"] as string;

                    drs = dtPrdTypes.Select("sDefaultProductType='INTRADAY'");
                    if (drs.Length != 0)
                        Constants.C_S_PRODUCTTYPE_INTRADAY_TEXT = drs[0]["sDescription"] as string;

                    drs = dtPrdTypes.Select("sDefaultProductType='CARRYFORWARD'");
                    if (drs.Length != 0)
                        Constants.C_S_PRODUCTTYPE_CARRYFORWARD_TEXT = drs[0]["sDescription"] as string;

                    drs = dtPrdTypes.Select("sDefaultProductType='AMO MARGIN'");
                    if (drs.Length != 0)
                        Constants.C_S_PRODUCTTYPE_AMO_MARGIN_TEXT = drs[0]["sDescription"] as string;

                    drs = dtPrdTypes.Select("sDefaultProductType='AMO DELIVERY'");
                    if (drs.Length != 0)
                        Constants.C_S_PRODUCTTYPE_AMO_DELIVERY_TEXT = drs[0]["sDescription"] as string;

                    drs = dtPrdTypes.Select("sDefaultProductType='AMO INTRADAY'");
                    if (drs.Length != 0)
                        Constants.C_S_PRODUCTTYPE_AMO_INTRADAY_TEXT = drs[0]["sDescription"] as string;

                    drs = dtPrdTypes.Select("sDefaultProductType='AMO CARRYFORWARD'");
                    if (drs.Length != 0)
                        Constants.C_S_PRODUCTTYPE_AMO_CARRYFORWARD_TEXT = drs[0]["sDescription"] as string;

                    drs = dtPrdTypes.Select("sDefaultProductType='OFS'");
                    if (drs.Length != 0)
                        Constants.C_S_PRODUCTTYPE_OFS_TEXT = drs[0]["sDescription"] as string;

                    drs = dtPrdTypes.Select("sDefaultProductType='BRACKET ORDER'");
                    if (drs.Length != 0)
                        Constants.BRACKET_ORDER_TEXT = drs[0]["sDescription"] as string;
                }
                // The three columns are added without a type and so hold strings. The INSTRUMENT
                // enum values below are therefore stored as their text form.
                DataTable dt = new DataTable();
                dt.Columns.Add("OLD_NAME");
                dt.Columns.Add("NEW_NAME");
                dt.Columns.Add("INSTRUMENT");

                // Only INTRADAY and CARRYFORWARD get the INTRADAY instrument. Every other row, AMO
                // INTRADAY and AMO CARRYFORWARD included, gets MARGIN.
                dt.Rows.Add("MARGIN", Constants.C_S_PRODUCTTYPE_MARGIN_TEXT, (int)PRODUCTTYPE.MARGIN);
                dt.Rows.Add("DELIVERY", Constants.C_S_PRODUCTTYPE_DELIVERY_TEXT, (int)PRODUCTTYPE.MARGIN);
                dt.Rows.Add("MTF", Constants.C_S_PRODUCTTYPE_MTF_TEXT, (int)PRODUCTTYPE.MARGIN);
                dt.Rows.Add("MARGINPLUS", Constants.C_S_PRODUCTTYPE_MP_TEXT, (int)PRODUCTTYPE.MARGIN);
                dt.Rows.Add("PTST", Constants.C_S_PRODUCTTYPE_PTST_TEXT, (int)PRODUCTTYPE.MARGIN);
                dt.Rows.Add("INTRADAY", Constants.C_S_PRODUCTTYPE_INTRADAY_TEXT, (int)PRODUCTTYPE.INTRADAY);
                dt.Rows.Add("CARRYFORWARD", Constants.C_S_PRODUCTTYPE_CARRYFORWARD_TEXT, (int)PRODUCTTYPE.INTRADAY);
                dt.Rows.Add("AMO MARGIN", Constants.C_S_PRODUCTTYPE_AMO_MARGIN_TEXT, (int)PRODUCTTYPE.MARGIN);
                dt.Rows.Add("AMO DELIVERY", Constants.C_S_PRODUCTTYPE_AMO_DELIVERY_TEXT, (int)PRODUCTTYPE.MARGIN);
                dt.Rows.Add("AMO INTRADAY", Constants.C_S_PRODUCTTYPE_AMO_INTRADAY_TEXT, (int)PRODUCTTYPE.MARGIN);
                dt.Rows.Add("AMO CARRYFORWARD", Constants.C_S_PRODUCTTYPE_AMO_CARRYFORWARD_TEXT, (int)PRODUCTTYPE.MARGIN);
                dt.Rows.Add("OFS", Constants.C_S_PRODUCTTYPE_OFS_TEXT, (int)PRODUCTTYPE.MARGIN);
                dt.Rows.Add("BRACKET ORDER", Constants.BRACKET_ORDER_TEXT, (int)PRODUCTTYPE.MARGIN);

                // The property is swapped for the new table as a whole, never edited in place. If
                // anything above throws, the previous mapping stays in place, though Constants
                // fields set before the failure keep their new values.
                ProductTypeNameMaping = dt;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Turns a GTD segment bitmask into a '$'-separated list of the enum values of the flags it
        /// contains. A flag is listed only when all of its bits are set. The output order follows
        /// the checks below, not the numeric order of the bits. For a mask holding BSE_EQ and
        /// NSE_CM, the result is BSE_EQ's value, then '$', then NSE_CM's value.
        /// </summary>
        public static string ConvertToMktSegmentIdList(string sGTDMaskValue)
        {
            string sGTDMskId = string.Empty;
            // Parsed outside the try, so a non-numeric or empty mask throws FormatException to the
            // caller. A null mask converts to 0 and gives "".
            int nGTDMaskValue = Convert.ToInt32(sGTDMaskValue);
            try
            {
                if ((nGTDMaskValue & (int)enumMarketSegmentMask.BSE_BM) == (int)enumMarketSegmentMask.BSE_BM)
                    sGTDMskId += (int)enumMarketSegmentMask.BSE_BM + "$";
                if ((nGTDMaskValue & (int)enumMarketSegmentMask.BSE_EQ) == (int)enumMarketSegmentMask.BSE_EQ)
                    sGTDMskId += (int)enumMarketSegmentMask.BSE_EQ + "$";
                if ((nGTDMaskValue & (int)enumMarketSegmentMask.BSE_FUTIDX) == (int)enumMarketSegmentMask.BSE_FUTIDX)
                    sGTDMskId += (int)enumMarketSegmentMask.BSE_FUTIDX + "$";
                if ((nGTDMaskValue & (int)enumMarketSegmentMask.BSE_FUTSTK) == (int)enumMarketSegmentMask.BSE_FUTSTK)
                    sGTDMskId += (int)enumMarketSegmentMask.BSE_FUTSTK + "$";
                if ((nGTDMaskValue & (int)enumMarketSegmentMask.BSE_OPTIDX) == (int)enumMarketSegmentMask.BSE_OPTIDX)
                    sGTDMskId += (int)enumMarketSegmentMask.BSE_OPTIDX + "$";
                if ((nGTDMaskValue & (int)enumMarketSegmentMask.BSE_OPTSTK) == (int)enumMarketSegmentMask.BSE_OPTSTK)
                    sGTDMskId += (int)enumMarketSegmentMask.BSE_OPTSTK + "$";
                if ((nGTDMaskValue & (int)enumMarketSegmentMask.BSE_CURNOPT) == (int)enumMarketSegmentMask.BSE_CURNOPT)
                    sGTDMskId += (int)enumMarketSegmentMask.BSE_CURNOPT + "$";
                if ((nGTDMaskValue & (int)enumMarketSegmentMask.NCDEX_FUTCOM) == (int)enumMarketSegmentMask.NCDEX_FUTCOM)
                    sGTDMskId += (int)enumMarketSegmentMask.NCDEX_FUTCOM + "$";
                if ((nGTDMaskValue & (int)enumMarketSegmentMask.NSE_BM) == (int)enumMarketSegmentMask.NSE_BM)
                    sGTDMskId += (int)enumMarketSegmentMask.NSE_BM + "$";
                if ((nGTDMaskValue & (int)enumMarketSegmentMask.NSE_CD_FUT) == (int)enumMarketSegmentMask.NSE_CD_FUT)
                    sGTDMskId += (int)enumMarketSegmentMask.NSE_CD_FUT + "$";
                if ((nGTDMaskValue & (int)enumMarketSegmentMask.MCXSX_CM__FUT) == (int)enumMarketSegmentMask.MCXSX_CM__FUT)
                    sGTDMskId += (int)enumMarketSegmentMask.MCXSX_CM__FUT + "$";

                if ((nGTDMaskValue & (int)enumMarketSegmentMask.NSE_CM) == (int)enumMarketSegmentMask.NSE_CM)
                    sGTDMskId += (int)enumMarketSegmentMask.NSE_CM + "$";
                if ((nGTDMaskValue & (int)enumMarketSegmentMask.NSE_CURFUT) == (int)enumMarketSegmentMask.NSE_CURFUT)
                    sGTDMskId += (int)enumMarketSegmentMask.NSE_CURFUT + "$";
                if ((nGTDMaskValue & (int)enumMarketSegmentMask.NSE_FUTIDX) == (int)enumMarketSegmentMask.NSE_FUTIDX)
                    sGTDMskId += (int)enumMarketSegmentMask.NSE_FUTIDX + "$";
                if ((nGTDMaskValue & (int)enumMarketSegmentMask.NSE_FUTIRC) == (int)enumMarketSegmentMask.NSE_FUTIRC)
                    sGTDMskId += (int)enumMarketSegmentMask.NSE_FUTIRC + "$";
                if ((nGTDMaskValue & (int)enumMarketSegmentMask.NSE_FUTIRT) == (int)enumMarketSegmentMask.NSE_FUTIRT)
                    sGTDMskId += (int)enumMarketSegmentMask.NSE_FUTIRT + "$";
                if ((nGTDMaskValue & (int)enumMarketSegmentMask.NSE_FUTSTK) == (int)enumMarketSegmentMask.NSE_FUTSTK)
                    sGTDMskId += (int)enumMarketSegmentMask.NSE_FUTSTK + "$";
                if ((nGTDMaskValue & (int)enumMarketSegmentMask.NSE_OPTIDX) == (int)enumMarketSegmentMask.NSE_OPTIDX)
                    sGTDMskId += (int)enumMarketSegmentMask.NSE_OPTIDX + "$";
                if ((nGTDMaskValue & (int)enumMarketSegmentMask.NSE_OPTIRC) == (int)enumMarketSegmentMask.NSE_OPTIRC)
                    sGTDMskId += (int)enumMarketSegmentMask.NSE_OPTIRC + "$";
                if ((nGTDMaskValue & (int)enumMarketSegmentMask.NSE_OPTIRT) == (int)enumMarketSegmentMask.NSE_OPTIRT)
                    sGTDMskId += (int)enumMarketSegmentMask.NSE_OPTIRT + "$";
                // Every match appends a trailing '$'. This removes the last one, so "a$b$" becomes
                // "a$b". If no flag matched, the string stays empty.
                if (!string.IsNullOrEmpty(sGTDMskId) && sGTDMskId.EndsWith("$"))
                    sGTDMskId = sGTDMskId.Substring(0, sGTDMskId.Length - 1);
                return sGTDMskId;
            }
            catch (Exception ex)
            {
                return sGTDMskId;
            }
        }

        /// <summary>
        /// Same bitmask-to-list conversion as ConvertToMktSegmentIdList, with the same flags in the
        /// same order. It is used for GTT products, so its segment set can change separately from
        /// the GTD one.
        /// </summary>
        public static string GTT_ConvertToMktSegmentIdList(string sGTTMaskValue)
        {
            string sGTTMskId = string.Empty;
            // As in the GTD version, parsing happens before the try. A bad mask throws to the
            // caller, and null yields an empty result.
            int nGTTMaskValue = Convert.ToInt32(sGTTMaskValue);
            try
            {
                if ((nGTTMaskValue & (int)enumMarketSegmentMask.BSE_BM) == (int)enumMarketSegmentMask.BSE_BM)
                    sGTTMskId += (int)enumMarketSegmentMask.BSE_BM + "$";
                if ((nGTTMaskValue & (int)enumMarketSegmentMask.BSE_EQ) == (int)enumMarketSegmentMask.BSE_EQ)
                    sGTTMskId += (int)enumMarketSegmentMask.BSE_EQ + "$";
                if ((nGTTMaskValue & (int)enumMarketSegmentMask.BSE_FUTIDX) == (int)enumMarketSegmentMask.BSE_FUTIDX)
                    sGTTMskId += (int)enumMarketSegmentMask.BSE_FUTIDX + "$";
                if ((nGTTMaskValue & (int)enumMarketSegmentMask.BSE_FUTSTK) == (int)enumMarketSegmentMask.BSE_FUTSTK)
                    sGTTMskId += (int)enumMarketSegmentMask.BSE_FUTSTK + "$";
                if ((nGTTMaskValue & (int)enumMarketSegmentMask.BSE_OPTIDX) == (int)enumMarketSegmentMask.BSE_OPTIDX)
                    sGTTMskId += (int)enumMarketSegmentMask.BSE_OPTIDX + "$";
                if ((nGTTMaskValue & (int)enumMarketSegmentMask.BSE_OPTSTK) == (int)enumMarketSegmentMask.BSE_OPTSTK)
                    sGTTMskId += (int)enumMarketSegmentMask.BSE_OPTSTK + "$";
                if ((nGTTMaskValue & (int)enumMarketSegmentMask.BSE_CURNOPT) == (int)enumMarketSegmentMask.BSE_CURNOPT)
                    sGTTMskId += (int)enumMarketSegmentMask.BSE_CURNOPT + "$";
                if ((nGTTMaskValue & (int)enumMarketSegmentMask.NCDEX_FUTCOM) == (int)enumMarketSegmentMask.NCDEX_FUTCOM)
                    sGTTMskId += (int)enumMarketSegmentMask.NCDEX_FUTCOM + "$";
                if ((nGTTMaskValue & (int)enumMarketSegmentMask.NSE_BM) == (int)enumMarketSegmentMask.NSE_BM)
                    sGTTMskId += (int)enumMarketSegmentMask.NSE_BM + "$";
                if ((nGTTMaskValue & (int)enumMarketSegmentMask.NSE_CD_FUT) == (int)enumMarketSegmentMask.NSE_CD_FUT)
                    sGTTMskId += (int)enumMarketSegmentMask.NSE_CD_FUT + "$";
                if ((nGTTMaskValue & (int)enumMarketSegmentMask.MCXSX_CM__FUT) == (int)enumMarketSegmentMask.MCXSX_CM__FUT)
                    sGTTMskId += (int)enumMarketSegmentMask.MCXSX_CM__FUT + "$";

                if ((nGTTMaskValue & (int)enumMarketSegmentMask.NSE_CM) == (int)enumMarketSegmentMask.NSE_CM)
                    sGTTMskId += (int)enumMarketSegmentMask.NSE_CM + "$";
                if ((nGTTMaskValue & (int)enumMarketSegmentMask.NSE_CURFUT) == (int)enumMarketSegmentMask.NSE_CURFUT)
                    sGTTMskId += (int)enumMarketSegmentMask.NSE_CURFUT + "$";
                if ((nGTTMaskValue & (int)enumMarketSegmentMask.NSE_FUTIDX) == (int)enumMarketSegmentMask.NSE_FUTIDX)
                    sGTTMskId += (int)enumMarketSegmentMask.NSE_FUTIDX + "$";
                if ((nGTTMaskValue & (int)enumMarketSegmentMask.NSE_FUTIRC) == (int)enumMarketSegmentMask.NSE_FUTIRC)
                    sGTTMskId += (int)enumMarketSegmentMask.NSE_FUTIRC + "$";
                if ((nGTTMaskValue & (int)enumMarketSegmentMask.NSE_FUTIRT) == (int)enumMarketSegmentMask.NSE_FUTIRT)
                    sGTTMskId += (int)enumMarketSegmentMask.NSE_FUTIRT + "$";
                if ((nGTTMaskValue & (int)enumMarketSegmentMask.NSE_FUTSTK) == (int)enumMarketSegmentMask.NSE_FUTSTK)
                    sGTTMskId += (int)enumMarketSegmentMask.NSE_FUTSTK + "$";
                if ((nGTTMaskValue & (int)enumMarketSegmentMask.NSE_OPTIDX) == (int)enumMarketSegmentMask.NSE_OPTIDX)
                    sGTTMskId += (int)enumMarketSegmentMask.NSE_OPTIDX + "$";
                if ((nGTTMaskValue & (int)enumMarketSegmentMask.NSE_OPTIRC) == (int)enumMarketSegmentMask.NSE_OPTIRC)
                    sGTTMskId += (int)enumMarketSegmentMask.NSE_OPTIRC + "$";
                if ((nGTTMaskValue & (int)enumMarketSegmentMask.NSE_OPTIRT) == (int)enumMarketSegmentMask.NSE_OPTIRT)
                    sGTTMskId += (int)enumMarketSegmentMask.NSE_OPTIRT + "$";
                // Removes the trailing '$' left by the last flag that matched. No flags leaves the
                // string empty.
                if (!string.IsNullOrEmpty(sGTTMskId) && sGTTMskId.EndsWith("$"))
                    sGTTMskId = sGTTMskId.Substring(0, sGTTMskId.Length - 1);
                return sGTTMskId;
            }
            catch (Exception ex)
            {
                return sGTTMskId;
            }
        }
        /// <summary>
        /// Joins the first row's MaxDays, Default and "GTD Validity Name" values, each trimmed, as
        /// "maxDays$default$name". An empty table makes Rows[0] throw, and a missing column throws
        /// as well.
        /// </summary>
        public static string LoadGTDAllowedDetails(DataTable dtGTD)
        {
            string strGTDAllowedSettings = dtGTD.Rows[0]["MaxDays"].ToString().Trim() + "$" + dtGTD.Rows[0]["Default"].ToString().Trim() + "$" + dtGTD.Rows[0]["GTD Validity Name"].ToString().Trim();
            return strGTDAllowedSettings;
        }
        /// <summary>
        /// Builds a comma-separated GTD string such as "M:ids,D:ids" from rows of nProductType and
        /// nExchange. nExchange holds a segment bitmask, and each one becomes an id list through
        /// ConvertToMktSegmentIdList. Only MARGIN, DELIVERY, MARGINPLUS and BRACKET are emitted,
        /// always in that order, with the prefixes M, D, MP and B. A null or empty table gives "".
        /// </summary>
        public static string AllowedGTDProducts(DataTable dtGTDAllowedProducts)
        {
            try
            {
                string strMarketSegmentId = string.Empty;
                Dictionary<string, string> dcGTD = new Dictionary<string, string>();
                string strExch = string.Empty;
                if (dtGTDAllowedProducts != null)
                {
                    if (dtGTDAllowedProducts.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dtGTDAllowedProducts.Rows)
                        {
                            // When several rows share a product type, the first row's nExchange is
                            // kept and the rest are skipped, not combined.
                            if (!dcGTD.Keys.Contains(Convert.ToString(dr["nProductType"])))
                            {
                                dcGTD.Add(dr["nProductType"].ToString(), dr["nExchange"].ToString());
                            }
                        }
                    }
                }
                if (dcGTD.ContainsKey(((int)PRODUCTTYPE.MARGIN).ToString()))
                {
                    // A product whose mask matches no flag still appears, as "M:" with an empty
                    // list. A DBNull or empty nExchange makes the conversion throw
                    // FormatException, which is then rethrown.
                    strMarketSegmentId += "M:" + ConvertToMktSegmentIdList(dcGTD[((int)PRODUCTTYPE.MARGIN).ToString()]) + ",";
                }
                if (dcGTD.ContainsKey(((int)PRODUCTTYPE.DELIVERY).ToString()))
                {
                    strMarketSegmentId += "D:" + ConvertToMktSegmentIdList(dcGTD[((int)PRODUCTTYPE.DELIVERY).ToString()]) + ",";
                }
                if (dcGTD.ContainsKey(((int)PRODUCTTYPE.MARGINPLUS).ToString()))
                {
                    strMarketSegmentId += "MP:" + ConvertToMktSegmentIdList(dcGTD[((int)PRODUCTTYPE.MARGINPLUS).ToString()]) + ",";
                }
                if (dcGTD.ContainsKey(((int)PRODUCTTYPE.BRACKET).ToString()))
                {
                    strMarketSegmentId += "B:" + ConvertToMktSegmentIdList(dcGTD[((int)PRODUCTTYPE.BRACKET).ToString()]) + ",";
                }

                // Drops the comma left after the last product that was included.
                if (!string.IsNullOrEmpty(strMarketSegmentId) && strMarketSegmentId.EndsWith(","))
                    strMarketSegmentId = strMarketSegmentId.Substring(0, strMarketSegmentId.Length - 1);
                return strMarketSegmentId;

            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// Builds the GTT version of the product string. It reads the same nProductType and
        /// nExchange columns, but only DELIVERY is emitted, as "D:ids", through
        /// GTT_ConvertToMktSegmentIdList. Rows for any other product type are read into the
        /// dictionary and then ignored. With no DELIVERY row, the result is "".
        /// </summary>
        public static string AllowedGTTProducts(DataTable dtGTTAllowedProducts)
        {
            try
            {
                string strMarketSegmentId = string.Empty;
                Dictionary<string, string> dcGTT = new Dictionary<string, string>();
                string strExch = string.Empty;
                if (dtGTTAllowedProducts != null)
                {
                    if (dtGTTAllowedProducts.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dtGTTAllowedProducts.Rows)
                        {
                            // Only the first row seen for each product type is kept, as in
                            // AllowedGTDProducts.
                            if (!dcGTT.Keys.Contains(Convert.ToString(dr["nProductType"])))
                            {
                                dcGTT.Add(dr["nProductType"].ToString(), dr["nExchange"].ToString());
                            }
                        }
                    }
                }
                if (dcGTT.ContainsKey(((int)PRODUCTTYPE.DELIVERY).ToString()))
                {
                    strMarketSegmentId += "D:" + GTT_ConvertToMktSegmentIdList(dcGTT[((int)PRODUCTTYPE.DELIVERY).ToString()]) + ",";
                }

                // With a single product there is at most one trailing comma, and this removes it.
                if (!string.IsNullOrEmpty(strMarketSegmentId) && strMarketSegmentId.EndsWith(","))
                    strMarketSegmentId = strMarketSegmentId.Substring(0, strMarketSegmentId.Length - 1);
                return strMarketSegmentId;

            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Returns "OLD:new" pairs joined by ';', in a fixed order of thirteen product types. The
        /// new names are read from the current Constants fields. Call UpdateProductTypeNameFromDB
        /// first to get the names from the database rather than the earlier values.
        /// </summary>
        public static string GetOldNewProductTypeMapping()
        {
            //constant to get new product name must be combined with ':', few of the upstream are expecting it in this way
            //this is act as contract, dont make any change in this string.
            StringBuilder sbMapping = new StringBuilder();
            sbMapping.Append("MARGIN:" + Constants.C_S_PRODUCTTYPE_MARGIN_TEXT);
            sbMapping.Append(";DELIVERY:" + Constants.C_S_PRODUCTTYPE_DELIVERY_TEXT);
            sbMapping.Append(";MTF:" + Constants.C_S_PRODUCTTYPE_MTF_TEXT);
            sbMapping.Append(";MARGINPLUS:" + Constants.C_S_PRODUCTTYPE_MP_TEXT);
            sbMapping.Append(";PTST:" + Constants.C_S_PRODUCTTYPE_PTST_TEXT);
            sbMapping.Append(";INTRADAY:" + Constants.C_S_PRODUCTTYPE_INTRADAY_TEXT);
            sbMapping.Append(";CARRYFORWARD:" + Constants.C_S_PRODUCTTYPE_CARRYFORWARD_TEXT);
            sbMapping.Append(";AMO MARGIN:" + Constants.C_S_PRODUCTTYPE_AMO_MARGIN_TEXT);
            sbMapping.Append(";AMO DELIVERY:" + Constants.C_S_PRODUCTTYPE_AMO_DELIVERY_TEXT);
            sbMapping.Append(";AMO INTRADAY:" + Constants.C_S_PRODUCTTYPE_AMO_INTRADAY_TEXT);
            sbMapping.Append(";AMO CARRYFORWARD:" + Constants.C_S_PRODUCTTYPE_AMO_CARRYFORWARD_TEXT);
            sbMapping.Append(";OFS:" + Constants.C_S_PRODUCTTYPE_OFS_TEXT);
            sbMapping.Append(";BRACKET ORDER:" + Constants.BRACKET_ORDER_TEXT);
            return sbMapping.ToString();
        }

        /// <summary>
        /// Looks up the preferred broadcast exchange for a combined segment in the interop details
        /// of a template. It returns 0 when the template id is empty, the table has no rows, no row
        /// has this nCombinedSegmentId, the first matching row has nInteropPreferredCCL equal to
        /// "-1", or any step throws. Exceptions are logged and not rethrown.
        /// </summary>
        public static int CheckCombinedMktSegId(string strSItemplateId, int intCombinedMktSegId)
        {
            int nExchId = 0;
            try
            {
                if (!string.IsNullOrEmpty(strSItemplateId))
                {
                    // Copy gives this method its own table, so filtering here works on a copy
                    // rather than the DataTable instance that was returned.
                    DataTable dtCircuit = InteropConfiguration.getInteropDetails(strSItemplateId).Copy();
                    
                    if (dtCircuit.Rows.Count > 0)
                    {
                        // The filter is plain numeric concatenation, for example
                        // "nCombinedSegmentId=5". Only the first matching row is used.
                        string strFilter = "nCombinedSegmentId=" + intCombinedMktSegId; ;
                        DataRow[] drInterop = dtCircuit.Select(strFilter);
                        if (drInterop.Length > 0)
                        {
                            if ((drInterop[0]["nInteropPreferredCCL"].ToString() != "-1"))
                            {
                                // A DBNull or empty nPreferredExchangeforBroadcast makes the
                                // conversion throw. The catch then logs the error and returns 0.
                                nExchId = Convert.ToInt32(Convert.ToString(drInterop[0]["nPreferredExchangeforBroadcast"]));
                            }
                        }
                    }                    
                }
            }
            catch (Exception e)
            {
                nExchId = 0;
                ErrorLog.WriteLog("CommonMethods", "CheckCombinedMktSegId", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, e);
            }
            return nExchId;
        }

        /// <summary>
        /// Returns true only when the text parses to one of the five single-CCL segment values
        /// listed below. Null or empty text goes into the switch as -1. Non-numeric text throws
        /// inside the try and is logged, and the method returns false.
        /// </summary>
        public static bool IsVAlidCombinedMktSegId(string strCombinedSegId)
        {
            bool bStatus = false;
            try
            {
                int nCombinedSegId;
                if (string.IsNullOrEmpty(strCombinedSegId)) nCombinedSegId = -1; else nCombinedSegId = Convert.ToInt32(strCombinedSegId);
                switch (nCombinedSegId)
                {
                    case (int)SINGLE_CCL_SEGMENT_ENUM.SINGLE_CCL_NSE_SEGMENT:
                        bStatus = true;
                        break;
                    case (int)SINGLE_CCL_SEGMENT_ENUM.SINGLE_CCL_BSE_SEGMENT:
                        bStatus = true;
                        break;
                    case (int)SINGLE_CCL_SEGMENT_ENUM.SINGLE_CCL_MCX_SEGMENT:
                        bStatus = true;
                        break;
                    case (int)SINGLE_CCL_SEGMENT_ENUM.SINGLE_CCL_NCDEX_SEGMENT:
                        bStatus = true;
                        break;
                    case (int)SINGLE_CCL_SEGMENT_ENUM.SINGLE_CCL_MCSX_SEGMENT:
                        bStatus = true;
                        break;
                    default:
                        bStatus = false;
                        break;
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("CommonMethods", "IsVAlidCombinedMktSegId", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return bStatus;
        }

        /// <summary>
        /// Returns true when the trimmed path starts with "http", so "https" prefixes match too.
        /// The comparison is case-sensitive, so an upper-case scheme returns false. A null or empty
        /// path returns false without reaching the check.
        /// </summary>
        public static bool IsRestCall(string _path)
        {
            bool result = false;
            try
            {
                if (_path != null && _path != "")
                {
                    result = ((_path.Trim().StartsWith("http") || _path.Trim().StartsWith("https")) ? 1 : 0) != 0;
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("CommonMethods.cs", "IsRestCall()", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return result;
        }

        /// <summary>
        /// Parses a pipe-delimited "key=value|key=value" response into a dictionary. Field 11
        /// (index 10) gets special handling when it contains "382", because its value may itself
        /// contain '='. Any parsing failure is logged, and the method returns the dictionary as it
        /// stood at that moment. That is usually the empty dictionary created at the start, because
        /// the result is assigned in a single step.
        /// </summary>
        public static Dictionary<string, string> FormatOCRestResponse(string strResponse)
        {
            Dictionary<string, string> dictionaryResponse = new Dictionary<string, string>();
            if (strResponse != string.Empty)
            {
                strResponse = strResponse.ToString();
                try
                {
                    // A trailing '|' would produce an empty last element with no '=', which would
                    // break the y[1] lookup below.
                    if (strResponse.EndsWith("|"))
                    {
                        strResponse = strResponse.TrimEnd(new[] { '|' });
                    }

                    string[] arrResult = strResponse.Split('|');

                    // The response must have at least eleven fields, or this index throws and an
                    // empty dictionary is returned.
                    if (arrResult[10].Contains("382"))
                    {
                        // For "382=a=b", the split gives ["382","a","b"]. The value parts are
                        // joined back as "a=b", and each '=' becomes "##RE##", giving
                        // "382=a##RE##b". The later Split('=') then yields exactly two parts for
                        // this field.
                        var subArray = arrResult[10].Split('=');
                        if (subArray.Count() > 2)
                        {
                            var arrFinal = subArray.Skip(1).ToArray();
                            var strvalue = string.Join("=", arrFinal);
                            strvalue = strvalue.Replace("=", "##RE##");
                            arrResult[10] = subArray[0] + "=" + strvalue;
                        }
                        strResponse = string.Join("|", arrResult);
                    }
                    // Every field must contain '=', or y[1] throws. A repeated key makes
                    // ToDictionary throw. In both cases the dictionary comes back empty.
                    dictionaryResponse = strResponse.Split('|')
                        .Select(x => x.Split('='))
                        .ToDictionary(y => y[0], y => y[1]);

                    if (dictionaryResponse.ContainsKey("382"))
                    {
                        // Puts back the '=' characters hidden earlier. The value is taken from the
                        // entry at position 10 as enumerated, so "a##RE##b" returns to "a=b".
                        dictionaryResponse["382"] = dictionaryResponse.ElementAt(10).Value.Replace("##RE##", "=");
                    }
                }

                catch (Exception ex)
                {
                    ErrorLog.WriteLog("CommonMethods.cs", "FormatOCRestResponse()", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                }
            }
            return dictionaryResponse;
        }

        /// <summary>
        /// Returns the value stored for the key, or "" when the key is absent. A null dictionary or
        /// null key throws inside the try, which logs it and also returns "".
        /// </summary>
        public static string FindDictionaryVal(Dictionary<string, string> objDictionary, string strValue)
        {
            string strFindDictionaryValue = string.Empty;
            try
            {
                if (objDictionary.ContainsKey(strValue))
                {
                    strFindDictionaryValue = objDictionary[strValue];
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("CommonMethods.cs", "FindDictionaryVal() : strValue = " + strValue, GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return strFindDictionaryValue;
        }

        /// <summary>
        /// Maps an exact, case-sensitive product code to the RequestProduct enum. Codes other than
        /// DIET, TWS, ADMIN and CNT, null among them, fall back to DIET.
        /// </summary>
        public static Constants.RequestProduct GetRequestProduct(string strProductCode)
        {
            Constants.RequestProduct enumProduct = Constants.RequestProduct.DIET;
            try
            {
                switch (strProductCode)
                {
                    case "DIET":
                        enumProduct = RequestProduct.DIET;
                        break;
                    case "TWS":
                        enumProduct = RequestProduct.TWS;
                        break;
                    case "ADMIN":
                        enumProduct = RequestProduct.ADMIN;
                        break;
                    case "CNT":
                        enumProduct = RequestProduct.CNT;
                        break;
                    default:
                        enumProduct = RequestProduct.DIET;
                        break;
                }
            }
            catch (Exception e)
            {
                ErrorLog.WriteLog("MFQueryParametersJSON.cs", "GetRequestProduct", e.ToString());
            }
            return enumProduct;
        }

        /// <summary>
        /// Returns true only when the code is absent from the fixed list of flag strings below, and
        /// false when it is present. Comparison is exact string equality, so " 1" or "01" count as
        /// absent and return true. A null code is also absent and returns true.
        /// </summary>
        public static bool ValidateProductCode(string strProductCode)
        {
            bool validate = false;
            try
            {
                List<string> m_lstSourceFlag = new List<string>()
                {"1","2","11","12","13","19","21","22","23","24","25","26"};
                if (!m_lstSourceFlag.Contains(strProductCode))
                {
                    validate = true;
                }
            }
            catch (Exception e)
            {
                ErrorLog.WriteLog("CommonMethods.cs", "ValidateProductCode", e.ToString());
            }
            return validate;
        }

        /// <summary>
        /// Expands a segment bitmask into a dictionary with one entry for each of 25 MarketSegment
        /// members. The key is the member's numeric value as text, and the value is "ON" when all
        /// of its bits are set in the input, otherwise "OFF". Every key is present whatever the
        /// input, so an input of 0 gives all "OFF". If two members shared a value, Add would throw,
        /// and the partly filled dictionary would be returned after logging.
        /// </summary>
        public static Dictionary<string, string> getSegmentList(int _iMarketSegmentId)
        {
            Dictionary<string, string> retvalue = new Dictionary<string, string>();
            try
            {
                if ((_iMarketSegmentId & (int)MarketSegment.BSE_EQ) == (int)MarketSegment.BSE_EQ)
                {
                    retvalue.Add(((int)MarketSegment.BSE_EQ).ToString(), "ON");
                }
                else
                {
                    retvalue.Add(((int)MarketSegment.BSE_EQ).ToString(), "OFF");
                }

                if ((_iMarketSegmentId & (int)MarketSegment.NSE_CM) == (int)MarketSegment.NSE_CM)
                {
                    retvalue.Add(((int)MarketSegment.NSE_CM).ToString(), "ON");
                }
                else
                {
                    retvalue.Add(((int)MarketSegment.NSE_CM).ToString(), "OFF");
                }

                if ((_iMarketSegmentId & (int)MarketSegment.MCXSX_CM) == (int)MarketSegment.MCXSX_CM)
                {
                    retvalue.Add(((int)MarketSegment.MCXSX_CM).ToString(), "ON");
                }
                else
                {
                    retvalue.Add(((int)MarketSegment.MCXSX_CM).ToString(), "OFF");
                }

                if ((_iMarketSegmentId & (int)MarketSegment.MCXSX_CM__FUT) == (int)MarketSegment.MCXSX_CM__FUT)
                {
                    retvalue.Add(((int)MarketSegment.MCXSX_CM__FUT).ToString(), "ON");
                }
                else
                {
                    retvalue.Add(((int)MarketSegment.MCXSX_CM__FUT).ToString(), "OFF");
                }

                if ((_iMarketSegmentId & (int)MarketSegment.BSE_FUTIDX) == (int)MarketSegment.BSE_FUTIDX)
                {
                    retvalue.Add(((int)MarketSegment.BSE_FUTIDX).ToString(), "ON");
                }
                else
                {
                    retvalue.Add(((int)MarketSegment.BSE_FUTIDX).ToString(), "OFF");
                }

                if ((_iMarketSegmentId & (int)MarketSegment.BSE_FUTSTK) == (int)MarketSegment.BSE_FUTSTK)
                {
                    retvalue.Add(((int)MarketSegment.BSE_FUTSTK).ToString(), "ON");
                }
                else
                {
                    retvalue.Add(((int)MarketSegment.BSE_FUTSTK).ToString(), "OFF");
                }

                if ((_iMarketSegmentId & (int)MarketSegment.NSE_FUTIDX) == (int)MarketSegment.NSE_FUTIDX)
                {
                    retvalue.Add(((int)MarketSegment.NSE_FUTIDX).ToString(), "ON");
                }
                else
                {
                    retvalue.Add(((int)MarketSegment.NSE_FUTIDX).ToString(), "OFF");
                }

                if ((_iMarketSegmentId & (int)MarketSegment.NSE_FUTSTK) == (int)MarketSegment.NSE_FUTSTK)
                {
                    retvalue.Add(((int)MarketSegment.NSE_FUTSTK).ToString(), "ON");
                }
                else
                {
                    retvalue.Add(((int)MarketSegment.NSE_FUTSTK).ToString(), "OFF");
                }

                if ((_iMarketSegmentId & (int)MarketSegment.BSE_OPTIDX) == (int)MarketSegment.BSE_OPTIDX)
                {
                    retvalue.Add(((int)MarketSegment.BSE_OPTIDX).ToString(), "ON");
                }
                else
                {
                    retvalue.Add(((int)MarketSegment.BSE_OPTIDX).ToString(), "OFF");
                }

                if ((_iMarketSegmentId & (int)MarketSegment.BSE_OPTSTK) == (int)MarketSegment.BSE_OPTSTK)
                {
                    retvalue.Add(((int)MarketSegment.BSE_OPTSTK).ToString(), "ON");
                }
                else
                {
                    retvalue.Add(((int)MarketSegment.BSE_OPTSTK).ToString(), "OFF");
                }

                if ((_iMarketSegmentId & (int)MarketSegment.NSE_OPTIDX) == (int)MarketSegment.NSE_OPTIDX)
                {
                    retvalue.Add(((int)MarketSegment.NSE_OPTIDX).ToString(), "ON");
                }
                else
                {
                    retvalue.Add(((int)MarketSegment.NSE_OPTIDX).ToString(), "OFF");
                }

                if ((_iMarketSegmentId & (int)MarketSegment.NSE_OPTSTK) == (int)MarketSegment.NSE_OPTSTK)
                {
                    retvalue.Add(((int)MarketSegment.NSE_OPTSTK).ToString(), "ON");
                }
                else
                {
                    retvalue.Add(((int)MarketSegment.NSE_OPTSTK).ToString(), "OFF");
                }

                if ((_iMarketSegmentId & (int)MarketSegment.NCDEX_FUTCOM) == (int)MarketSegment.NCDEX_FUTCOM)
                {
                    retvalue.Add(((int)MarketSegment.NCDEX_FUTCOM).ToString(), "ON");
                }
                else
                {
                    retvalue.Add(((int)MarketSegment.NCDEX_FUTCOM).ToString(), "OFF");
                }

                if ((_iMarketSegmentId & (int)MarketSegment.NSE_FUTIRC) == (int)MarketSegment.NSE_FUTIRC)
                {
                    retvalue.Add(((int)MarketSegment.NSE_FUTIRC).ToString(), "ON");
                }
                else
                {
                    retvalue.Add(((int)MarketSegment.NSE_FUTIRC).ToString(), "OFF");
                }

                if ((_iMarketSegmentId & (int)MarketSegment.NSE_OPTIRC) == (int)MarketSegment.NSE_OPTIRC)
                {
                    retvalue.Add(((int)MarketSegment.NSE_OPTIRC).ToString(), "ON");
                }
                else
                {
                    retvalue.Add(((int)MarketSegment.NSE_OPTIRC).ToString(), "OFF");
                }

                if ((_iMarketSegmentId & (int)MarketSegment.NSE_FUTIRT) == (int)MarketSegment.NSE_FUTIRT)
                {
                    retvalue.Add(((int)MarketSegment.NSE_FUTIRT).ToString(), "ON");
                }
                else
                {
                    retvalue.Add(((int)MarketSegment.NSE_FUTIRT).ToString(), "OFF");
                }

                if ((_iMarketSegmentId & (int)MarketSegment.NSE_OPTIRT) == (int)MarketSegment.NSE_OPTIRT)
                {
                    retvalue.Add(((int)MarketSegment.NSE_OPTIRT).ToString(), "ON");
                }
                else
                {
                    retvalue.Add(((int)MarketSegment.NSE_OPTIRT).ToString(), "OFF");
                }

                if ((_iMarketSegmentId & (int)MarketSegment.NSE_CD_FUT) == (int)MarketSegment.NSE_CD_FUT)
                {
                    retvalue.Add(((int)MarketSegment.NSE_CD_FUT).ToString(), "ON");
                }
                else
                {
                    retvalue.Add(((int)MarketSegment.NSE_CD_FUT).ToString(), "OFF");
                }

                if ((_iMarketSegmentId & (int)MarketSegment.NSE_CURFUT) == (int)MarketSegment.NSE_CURFUT)
                {
                    retvalue.Add(((int)MarketSegment.NSE_CURFUT).ToString(), "ON");
                }
                else
                {
                    retvalue.Add(((int)MarketSegment.NSE_CURFUT).ToString(), "OFF");
                }

                if ((_iMarketSegmentId & (int)MarketSegment.BSE_CURNOPT) == (int)MarketSegment.BSE_CURNOPT)
                {
                    retvalue.Add(((int)MarketSegment.BSE_CURNOPT).ToString(), "ON");
                }
                else
                {
                    retvalue.Add(((int)MarketSegment.BSE_CURNOPT).ToString(), "OFF");
                }

                if ((_iMarketSegmentId & (int)MarketSegment.NSE_BM) == (int)MarketSegment.NSE_BM)
                {
                    retvalue.Add(((int)MarketSegment.NSE_BM).ToString(), "ON");
                }
                else
                {
                    retvalue.Add(((int)MarketSegment.NSE_BM).ToString(), "OFF");
                }

                if ((_iMarketSegmentId & (int)MarketSegment.BSE_BM) == (int)MarketSegment.BSE_BM)
                {
                    retvalue.Add(((int)MarketSegment.BSE_BM).ToString(), "ON");
                }
                else
                {
                    retvalue.Add(((int)MarketSegment.BSE_BM).ToString(), "OFF");
                }

                if ((_iMarketSegmentId & (int)MarketSegment.MCXSX_CM_OT) == (int)MarketSegment.MCXSX_CM_OT)
                {
                    retvalue.Add(((int)MarketSegment.MCXSX_CM_OT).ToString(), "ON");
                }
                else
                {
                    retvalue.Add(((int)MarketSegment.MCXSX_CM_OT).ToString(), "OFF");
                }

                if ((_iMarketSegmentId & (int)MarketSegment.MCXSX_CM__FUT_OT) == (int)MarketSegment.MCXSX_CM__FUT_OT)
                {
                    retvalue.Add(((int)MarketSegment.MCXSX_CM__FUT_OT).ToString(), "ON");
                }
                else
                {
                    retvalue.Add(((int)MarketSegment.MCXSX_CM__FUT_OT).ToString(), "OFF");
                }

                if ((_iMarketSegmentId & (int)MarketSegment.BSE_FUTIDX_OT) == (int)MarketSegment.BSE_FUTIDX_OT)
                {
                    retvalue.Add(((int)MarketSegment.BSE_FUTIDX_OT).ToString(), "ON");
                }
                else
                {
                    retvalue.Add(((int)MarketSegment.BSE_FUTIDX_OT).ToString(), "OFF");
                }

                if ((_iMarketSegmentId & (int)MarketSegment.BSE_FUTSTK_OT) == (int)MarketSegment.BSE_FUTSTK_OT)
                {
                    retvalue.Add(((int)MarketSegment.BSE_FUTSTK_OT).ToString(), "ON");
                }
                else
                {
                    retvalue.Add(((int)MarketSegment.BSE_FUTSTK_OT).ToString(), "OFF");
                }

                if ((_iMarketSegmentId & (int)MarketSegment.NSE_FUTIDX_OT) == (int)MarketSegment.NSE_FUTIDX_OT)
                {
                    retvalue.Add(((int)MarketSegment.NSE_FUTIDX_OT).ToString(), "ON");
                }
                else
                {
                    retvalue.Add(((int)MarketSegment.NSE_FUTIDX_OT).ToString(), "OFF");
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("CommonMethods.cs", "getSegmentList() :  " + _iMarketSegmentId, GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return retvalue;
        }

        /// <summary>
        /// Returns a fixed list of 21 MarketSegment values in the order added. This set is not the
        /// same as getSegmentList's. NSE_FUTIDX, BSE_OPTIDX and NSE_OPTSTK, for example, are not
        /// added here. A new list is built on every call, so callers may change it without
        /// affecting later calls.
        /// </summary>
        public static List<int> GetTradingSegmentList()
        {
            List<int> List_Segment = new List<int>();
            try
            {
                List_Segment.Add((int)MarketSegment.BSE_EQ);
                List_Segment.Add((int)MarketSegment.NSE_CM);
                List_Segment.Add((int)MarketSegment.MCXSX_CM);
                List_Segment.Add((int)MarketSegment.MCXSX_CM__FUT);
                List_Segment.Add((int)MarketSegment.BSE_FUTIDX);
                List_Segment.Add((int)MarketSegment.BSE_FUTSTK);
                List_Segment.Add((int)MarketSegment.NSE_FUTSTK);
                List_Segment.Add((int)MarketSegment.BSE_OPTSTK);
                List_Segment.Add((int)MarketSegment.NSE_OPTIDX);
                List_Segment.Add((int)MarketSegment.NCDEX_FUTCOM);
                List_Segment.Add((int)MarketSegment.NSE_OPTIRC);
                List_Segment.Add((int)MarketSegment.NSE_OPTIRT);
                List_Segment.Add((int)MarketSegment.NSE_CURFUT);
                List_Segment.Add((int)MarketSegment.BSE_CURNOPT);
                List_Segment.Add((int)MarketSegment.NSE_BM);
                List_Segment.Add((int)MarketSegment.BSE_BM);
                List_Segment.Add((int)MarketSegment.MCXSX_CM_OT);
                List_Segment.Add((int)MarketSegment.MCXSX_CM__FUT_OT);
                List_Segment.Add((int)MarketSegment.BSE_FUTIDX_OT);
                List_Segment.Add((int)MarketSegment.BSE_FUTSTK_OT);
                List_Segment.Add((int)MarketSegment.NSE_FUTIDX_OT);
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("CommonMethods.cs", "GetTradingSegmentList()", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return List_Segment;
        }
    }
}
