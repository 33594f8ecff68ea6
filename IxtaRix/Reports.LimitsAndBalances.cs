/*
 * Builds report tables for display from stored-procedure results and a local file. GetLimitsSet
 * turns client limit rows into two tables: a detailed limits table, and a two-row summary of
 * utilized and available margin. It formats amounts with GetUtilizedMaxMargin and
 * GetAvailableBalace, and picks summary columns from the caller's exchange-allowed map.
 * GetBrokerInfo parses a pipe-delimited file, GetMyConnectionInfo relabels a login/logoff result,
 * and GetSellOffStock builds a list of sell-off options whose set and order depend on the manager
 * version and a database flag. The methods share no state, and each opens its own Database from
 * the connection name it is given.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

using DaldeRel;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.Common;
using System.Linq;

namespace IxtaRix
{
    public static partial class Reports
    {
        /// <summary>
        /// The returned DataSet holds the summary as table 0 and the limits as table 1, so callers
        /// index by that order. Any exception inside ends the method with null rather than a
        /// partial DataSet. Causes include a failed database call, a missing required source
        /// column, and an empty or non-numeric MaxIM or IMLimit on a summarised row.
        /// </summary>
        public static DataSet GetLimitsSet(string strODINConnection, string strUserId, string strGroupId, Dictionary<string, string> dcExchAllowed, string strUserCode, string strManagerVersion)
        {
            DataSet dsStatus = new DataSet();
            try
            {
                Database database = DatabaseFactory.CreateDatabase(strODINConnection, true);
                DataTable dt;

                // Managers in the integrated list use a different procedure keyed by the user
                // code. The other path passes user id and group id instead. Both paths read only
                // the first result table.
                if (DaldeRel.GenericConfigManager.MANAGER_VERSION_INTEGRATED_10X_LIST.ContainsKey(strManagerVersion))
                {
                    dt = database.ExecuteDataSet("stp_GetRMSQSClientLimits", strUserCode, 0).Tables[0];
                }
                else
                {
                    dt = database.ExecuteDataSet("stp_GetClientLimits", strUserId, 'T', 0, 0, 0, strGroupId).Tables[0];
                }
                // All display columns are typed string. Optional columns are added only when the
                // source table has the matching field, so the schema follows the procedure's
                // output. The writes inside the loop must use the same Contains checks, because
                // setting a column the limits table lacks throws.
                DataTable limitsTable = new DataTable();
                limitsTable.Columns.Add("Instru. Type", typeof(string));
                limitsTable.Columns.Add("Periodicity", typeof(string));
                limitsTable.Columns.Add("Deposit", typeof(string));
                limitsTable.Columns.Add("Gross Exposure", typeof(string));
                limitsTable.Columns.Add("Max Gross Exposure", typeof(string));
                limitsTable.Columns.Add("Net Purchase", typeof(string));
                limitsTable.Columns.Add("Max Net Exposure", typeof(string));
                limitsTable.Columns.Add("Net Sale Exposure", typeof(string));
                limitsTable.Columns.Add("Max Net Sale Exposure", typeof(string));
                if (dt.Columns.Contains("NetPremiumExposureLimit")) limitsTable.Columns.Add("Net Premium Exposure", typeof(string));
                if (dt.Columns.Contains("NetWriteExposureLimit")) limitsTable.Columns.Add("Net Write Exposure", typeof(string));
                limitsTable.Columns.Add("Net Position", typeof(string));
                limitsTable.Columns.Add("Max Net Position", typeof(string));
                limitsTable.Columns.Add("Turnover", typeof(string));
                limitsTable.Columns.Add("Max Turn Over", typeof(string));
                limitsTable.Columns.Add("Margin", typeof(string));
                limitsTable.Columns.Add("MaxIM", typeof(string));
                limitsTable.Columns.Add("MTM", typeof(string));
                if (dt.Columns.Contains("NetQtyLimit")) limitsTable.Columns.Add("Net Qty", typeof(string));
                if (dt.Columns.Contains("MaxSingleTransQty")) limitsTable.Columns.Add("Single Tran. Qty", typeof(string));
                if (dt.Columns.Contains("MaxSingleTransVal")) limitsTable.Columns.Add("Single Tran. Val", typeof(string));
                // The collateral columns depend on the manager version only, not on the source.
                // Inside the loop each one is filled only if its source field exists, so a missing
                // field leaves that cell unset instead of throwing.
                if (GenericConfigManager.MANAGER_VERSION_10XPLUSCRP_LIST.ContainsKey(strManagerVersion))
                {
                    limitsTable.Columns.Add("Notional Deposit", typeof(string));
                    limitsTable.Columns.Add("Misc. Deposit", typeof(string));
                    limitsTable.Columns.Add("Manual Collateral", typeof(string));
                    limitsTable.Columns.Add("DP Pledged Collateral", typeof(string));
                    limitsTable.Columns.Add("Pool Pledged Collateral", typeof(string));
                    limitsTable.Columns.Add("Maximum Collateral Limit", typeof(string));
                    limitsTable.Columns.Add("Maximum CFS Limit", typeof(string));
                    limitsTable.Columns.Add("Option CFS", typeof(string));
                    limitsTable.Columns.Add("Maximum Option CFS Limit", typeof(string));
                }
                DataRow rowNew;
                DataRowCollection rowCollection = dt.Rows;
                // Slots that no row fills stay null, and the summary then copies that null into
                // its cell.
                string[,] strUtilAvail = new string[23, 2]; // 23 = no. of segments, 2 = 0 (Utilized) & 1 (Available)

                // Each source row yields one limits row, and may also fill one summary slot chosen
                // by nPeriodicity. The match is on the trimmed text, so the value must read
                // exactly as written in the branches. A code not listed still gets a limits row
                // but no slot. If two rows share a code, the later row overwrites the slot.
                foreach (DataRow r in rowCollection)
                {
                    // Rows carrying this value are dropped entirely: they fill no summary slot and
                    // add no limits row.
                    if (r["nPeriodicity"].ToString().Trim() == "1048576")
                    {
                        continue;
                    }
                    if (r["nPeriodicity"].ToString().Trim() == "3")
                    {
                        strUtilAvail[0, 0] = GetUtilizedMaxMargin(r["MaxIM"].ToString().Trim());
                        strUtilAvail[0, 1] = GetAvailableBalace(System.Convert.ToDouble(r["MaxIM"].ToString().Trim()), System.Convert.ToDouble(r["IMLimit"].ToString().Trim()));
                    }
                    else if (r["nPeriodicity"].ToString().Trim() == "13")
                    {
                        strUtilAvail[1, 0] = GetUtilizedMaxMargin(r["MaxIM"].ToString().Trim());
                        strUtilAvail[1, 1] = GetAvailableBalace(System.Convert.ToDouble(r["MaxIM"].ToString().Trim()), System.Convert.ToDouble(r["IMLimit"].ToString().Trim()));
                    }
                    else if (r["nPeriodicity"].ToString().Trim() == "17")
                    {
                        strUtilAvail[2, 0] = GetUtilizedMaxMargin(r["MaxIM"].ToString().Trim());
                        strUtilAvail[2, 1] = GetAvailableBalace(System.Convert.ToDouble(r["MaxIM"].ToString().Trim()), System.Convert.ToDouble(r["IMLimit"].ToString().Trim()));
                    }
                    else if (r["nPeriodicity"].ToString().Trim() == "97")
                    {
                        strUtilAvail[3, 0] = GetUtilizedMaxMargin(r["MaxIM"].ToString().Trim());
                        strUtilAvail[3, 1] = GetAvailableBalace(System.Convert.ToDouble(r["MaxIM"].ToString().Trim()), System.Convert.ToDouble(r["IMLimit"].ToString().Trim()));
                    }
                    else if (r["nPeriodicity"].ToString().Trim() == "129")
                    {
                        strUtilAvail[4, 0] = GetUtilizedMaxMargin(r["MaxIM"].ToString().Trim());
                        strUtilAvail[4, 1] = GetAvailableBalace(System.Convert.ToDouble(r["MaxIM"].ToString().Trim()), System.Convert.ToDouble(r["IMLimit"].ToString().Trim()));
                    }
                    else if (r["nPeriodicity"].ToString().Trim() == "257")
                    {
                        strUtilAvail[5, 0] = GetUtilizedMaxMargin(r["MaxIM"].ToString().Trim());
                        strUtilAvail[5, 1] = GetAvailableBalace(System.Convert.ToDouble(r["MaxIM"].ToString().Trim()), System.Convert.ToDouble(r["IMLimit"].ToString().Trim()));
                    }
                    else if (r["nPeriodicity"].ToString().Trim() == "513")
                    {
                        strUtilAvail[6, 0] = GetUtilizedMaxMargin(r["MaxIM"].ToString().Trim());
                        strUtilAvail[6, 1] = GetAvailableBalace(System.Convert.ToDouble(r["MaxIM"].ToString().Trim()), System.Convert.ToDouble(r["IMLimit"].ToString().Trim()));
                    }
                    else if (r["nPeriodicity"].ToString().Trim() == "1025")
                    {
                        strUtilAvail[7, 0] = GetUtilizedMaxMargin(r["MaxIM"].ToString().Trim());
                        strUtilAvail[7, 1] = GetAvailableBalace(System.Convert.ToDouble(r["MaxIM"].ToString().Trim()), System.Convert.ToDouble(r["IMLimit"].ToString().Trim()));
                    }
                    else if (r["nPeriodicity"].ToString().Trim() == "2049")
                    {
                        strUtilAvail[8, 0] = GetUtilizedMaxMargin(r["MaxIM"].ToString().Trim());
                        strUtilAvail[8, 1] = GetAvailableBalace(System.Convert.ToDouble(r["MaxIM"].ToString().Trim()), System.Convert.ToDouble(r["IMLimit"].ToString().Trim()));
                    }
                    else if (r["nPeriodicity"].ToString().Trim() == "12289")
                    {
                        strUtilAvail[9, 0] = GetUtilizedMaxMargin(r["MaxIM"].ToString().Trim());
                        strUtilAvail[9, 1] = GetAvailableBalace(System.Convert.ToDouble(r["MaxIM"].ToString().Trim()), System.Convert.ToDouble(r["IMLimit"].ToString().Trim()));
                    }
                    else if (r["nPeriodicity"].ToString().Trim() == "16385")
                    {
                        strUtilAvail[10, 0] = GetUtilizedMaxMargin(r["MaxIM"].ToString().Trim());
                        strUtilAvail[10, 1] = GetAvailableBalace(System.Convert.ToDouble(r["MaxIM"].ToString().Trim()), System.Convert.ToDouble(r["IMLimit"].ToString().Trim()));
                    }
                    else if (r["nPeriodicity"].ToString().Trim() == "32769")
                    {
                        strUtilAvail[11, 0] = GetUtilizedMaxMargin(r["MaxIM"].ToString().Trim());
                        strUtilAvail[11, 1] = GetAvailableBalace(System.Convert.ToDouble(r["MaxIM"].ToString().Trim()), System.Convert.ToDouble(r["IMLimit"].ToString().Trim()));
                    }
                    else if (r["nPeriodicity"].ToString().Trim() == "65537")
                    {
                        strUtilAvail[12, 0] = GetUtilizedMaxMargin(r["MaxIM"].ToString().Trim());
                        strUtilAvail[12, 1] = GetAvailableBalace(System.Convert.ToDouble(r["MaxIM"].ToString().Trim()), System.Convert.ToDouble(r["IMLimit"].ToString().Trim()));
                    }
                    else if (r["nPeriodicity"].ToString().Trim() == "262145")
                    {
                        strUtilAvail[13, 0] = GetUtilizedMaxMargin(r["MaxIM"].ToString().Trim());
                        strUtilAvail[13, 1] = GetAvailableBalace(System.Convert.ToDouble(r["MaxIM"].ToString().Trim()), System.Convert.ToDouble(r["IMLimit"].ToString().Trim()));
                    }
                    else if (r["nPeriodicity"].ToString().Trim() == "1048577")
                    {
                        strUtilAvail[14, 0] = GetUtilizedMaxMargin(r["MaxIM"].ToString().Trim());
                        strUtilAvail[14, 1] = GetAvailableBalace(System.Convert.ToDouble(r["MaxIM"].ToString().Trim()), System.Convert.ToDouble(r["IMLimit"].ToString().Trim()));
                    }
                    else if (r["nPeriodicity"].ToString().Trim() == "131073")
                    {
                        strUtilAvail[15, 0] = GetUtilizedMaxMargin(r["MaxIM"].ToString().Trim());
                        strUtilAvail[15, 1] = GetAvailableBalace(System.Convert.ToDouble(r["MaxIM"].ToString().Trim()), System.Convert.ToDouble(r["IMLimit"].ToString().Trim()));
                    }
                    else if (r["nPeriodicity"].ToString().Trim() == "2147483649")
                    {
                        // This code and the one mapped to slot 21 exceed Int32 range. That causes
                        // no problem here, because nPeriodicity is compared as text and never
                        // parsed as a number.
                        strUtilAvail[16, 0] = GetUtilizedMaxMargin(r["MaxIM"].ToString().Trim());
                        strUtilAvail[16, 1] = GetAvailableBalace(System.Convert.ToDouble(r["MaxIM"].ToString().Trim()), System.Convert.ToDouble(r["IMLimit"].ToString().Trim()));
                    }
                    else if (r["nPeriodicity"].ToString().Trim() == "2097153")
                    {
                        strUtilAvail[17, 0] = GetUtilizedMaxMargin(r["MaxIM"].ToString().Trim());
                        strUtilAvail[17, 1] = GetAvailableBalace(System.Convert.ToDouble(r["MaxIM"].ToString().Trim()), System.Convert.ToDouble(r["IMLimit"].ToString().Trim()));
                    }
                    else if (r["nPeriodicity"].ToString().Trim() == "4194305")
                    {
                        strUtilAvail[18, 0] = GetUtilizedMaxMargin(r["MaxIM"].ToString().Trim());
                        strUtilAvail[18, 1] = GetAvailableBalace(System.Convert.ToDouble(r["MaxIM"].ToString().Trim()), System.Convert.ToDouble(r["IMLimit"].ToString().Trim()));
                    }
                    else if (r["nPeriodicity"].ToString().Trim() == "8388609")
                    {
                        strUtilAvail[19, 0] = GetUtilizedMaxMargin(r["MaxIM"].ToString().Trim());
                        strUtilAvail[19, 1] = GetAvailableBalace(System.Convert.ToDouble(r["MaxIM"].ToString().Trim()), System.Convert.ToDouble(r["IMLimit"].ToString().Trim()));
                    }
                    else if (r["nPeriodicity"].ToString().Trim() == "1073741825")
                    {
                        strUtilAvail[20, 0] = GetUtilizedMaxMargin(r["MaxIM"].ToString().Trim());
                        strUtilAvail[20, 1] = GetAvailableBalace(System.Convert.ToDouble(r["MaxIM"].ToString().Trim()), System.Convert.ToDouble(r["IMLimit"].ToString().Trim()));
                    }
                    else if (r["nPeriodicity"].ToString().Trim() == "4294967297")
                    {
                        strUtilAvail[21, 0] = GetUtilizedMaxMargin(r["MaxIM"].ToString().Trim());
                        strUtilAvail[21, 1] = GetAvailableBalace(System.Convert.ToDouble(r["MaxIM"].ToString().Trim()), System.Convert.ToDouble(r["IMLimit"].ToString().Trim()));
                    }
                    else if (r["nPeriodicity"].ToString().Trim() == "33554433")
                    {
                        strUtilAvail[22, 0] = GetUtilizedMaxMargin(r["MaxIM"].ToString().Trim());
                        strUtilAvail[22, 1] = GetAvailableBalace(System.Convert.ToDouble(r["MaxIM"].ToString().Trim()), System.Convert.ToDouble(r["IMLimit"].ToString().Trim()));
                    }

                    // The limits row copies source fields into display columns one-to-one. Unlike
                    // the summary, it keeps the raw values, so sentinels such as -1 are not
                    // translated here.
                    rowNew = limitsTable.NewRow();
                    rowNew["Instru. Type"] = r["IntrumentType"];
                    rowNew["Periodicity"] = r["Periodicity"];
                    rowNew["Deposit"] = r["Deposit"];
                    rowNew["Gross Exposure"] = r["GrossExposureLimit"];
                    rowNew["Max Gross Exposure"] = r["MaxGrossExposure"];
                    // The source may name the purchase limit NetExposureLimit or
                    // NetPurchaseExposureLimit. The fallback is read without a check, so if
                    // neither field exists the indexer throws and the method returns null.
                    if (dt.Columns.Contains("NetExposureLimit")) rowNew["Net Purchase"] = r["NetExposureLimit"];
                    else rowNew["Net Purchase"] = r["NetPurchaseExposureLimit"];
                    rowNew["Max Net Exposure"] = r["MaxNetExposure"];
                    // Same fallback pattern: NetSaleExposureLimit, otherwise
                    // NetSalesExposureLimit, with the second name read unchecked.
                    if (dt.Columns.Contains("NetSaleExposureLimit")) rowNew["Net Sale Exposure"] = r["NetSaleExposureLimit"];
                    else rowNew["Net Sale Exposure"] = r["NetSalesExposureLimit"];
                    rowNew["Max Net Sale Exposure"] = r["MaxNetSaleExposure"];
                    if (dt.Columns.Contains("NetPremiumExposureLimit")) rowNew["Net Premium Exposure"] = r["NetPremiumExposureLimit"];
                    if (dt.Columns.Contains("NetWriteExposureLimit")) rowNew["Net Write Exposure"] = r["NetWriteExposureLimit"];
                    rowNew["Net Position"] = r["NetPositionLimit"];
                    rowNew["Max Net Position"] = r["MaxNetPosition"];
                    rowNew["Turnover"] = r["TurnoverLimit"];
                    rowNew["Max Turn Over"] = r["MaxTurnOver"];
                    // "Margin" shows IMLimit and "MaxIM" shows MaxIM. These are the same two
                    // values the summary uses as limit and utilized amount.
                    rowNew["Margin"] = r["IMLimit"];
                    rowNew["MaxIM"] = r["MaxIM"];
                    rowNew["MTM"] = r["MTMLossLimit"];
                    if (dt.Columns.Contains("NetQtyLimit")) rowNew["Net Qty"] = r["NetQtyLimit"];
                    if (dt.Columns.Contains("MaxSingleTransQty")) rowNew["Single Tran. Qty"] = r["MaxSingleTransQty"];
                    if (dt.Columns.Contains("MaxSingleTransVal")) rowNew["Single Tran. Val"] = r["MaxSingleTransVal"];

                    // The version is checked again for each row so that writes happen only when
                    // the collateral columns were actually added to the schema.
                    if (GenericConfigManager.MANAGER_VERSION_10XPLUSCRP_LIST.ContainsKey(strManagerVersion))
                    {
                        if (dt.Columns.Contains("NotionalDeposit")) rowNew["Notional Deposit"] = r["NotionalDeposit"];
                        if (dt.Columns.Contains("MiscDeposit")) rowNew["Misc. Deposit"] = r["MiscDeposit"];
                        if (dt.Columns.Contains("ManualCollateral")) rowNew["Manual Collateral"] = r["ManualCollateral"];
                        if (dt.Columns.Contains("DPPledgeCollateral")) rowNew["DP Pledged Collateral"] = r["DPPledgeCollateral"];
                        if (dt.Columns.Contains("POOLPledgeCollateral")) rowNew["Pool Pledged Collateral"] = r["POOLPledgeCollateral"];
                        if (dt.Columns.Contains("MaxCollateral")) rowNew["Maximum Collateral Limit"] = r["MaxCollateral"];
                        if (dt.Columns.Contains("MaxCreditForSale")) rowNew["Maximum CFS Limit"] = r["MaxCreditForSale"];
                        if (dt.Columns.Contains("OptionCFS")) rowNew["Option CFS"] = r["OptionCFS"];
                        if (dt.Columns.Contains("MaxOptionCFS")) rowNew["Maximum Option CFS Limit"] = r["MaxOptionCFS"];
                    }

                    limitsTable.Rows.Add(rowNew);
                    rowNew = null;
                }

                // Each variable holds the map value for one exchange key. A key that is absent
                // leaves the variable "", which never matches "ON", so that column is left out.
                string strBSEDERV = "";
                string strNSELEQ = "";
                string strMSECURR = "";
                string strNSECDS = "";
                string strBSECDSI = "";
                string strMSEEQ = "";
                string strMSEDERV = "";
                string strDSEEQ = "";
                string strBSECOMM = "";
                string strNSEEQ = "";
                string strNSEDERV = "";
                string strBSEEQ = "";
                string strMCXFUT = "";
                string strNCDEXFUT = "";
                string strDGCXFUT = "";
                string strBFXFUT = "";
                string strNSECOMM = "";
                string strNSEOTSI = "";
                string strDFMEQI = "";
                string strADXEQI = "";
                string strGBOTEXCH = "";
                string strMFI = "";
                string strICEXI = "";

                // Keys are numeric codes held as strings. ContainsKey guards every lookup, so
                // absent keys are not an error. A null dcExchAllowed throws and makes the method
                // return null.
                if (dcExchAllowed.ContainsKey("4")) strBSEDERV = dcExchAllowed["4"];
                if (dcExchAllowed.ContainsKey("256")) strNSELEQ = dcExchAllowed["256"];
                if (dcExchAllowed.ContainsKey("1024")) strMSECURR = dcExchAllowed["1024"];
                if (dcExchAllowed.ContainsKey("512")) strMSEEQ = dcExchAllowed["512"];
                if (dcExchAllowed.ContainsKey("4096")) strMSEDERV = dcExchAllowed["4096"];
                if (dcExchAllowed.ContainsKey("8192")) strDSEEQ = dcExchAllowed["8192"];
                if (dcExchAllowed.ContainsKey("16384")) strBSECOMM = dcExchAllowed["16384"];
                if (dcExchAllowed.ContainsKey("1")) strNSEEQ = dcExchAllowed["1"];
                if (dcExchAllowed.ContainsKey("2")) strNSEDERV = dcExchAllowed["2"];
                if (dcExchAllowed.ContainsKey("8")) strBSEEQ = dcExchAllowed["8"];
                if (dcExchAllowed.ContainsKey("16")) strMCXFUT = dcExchAllowed["16"];
                if (dcExchAllowed.ContainsKey("64")) strNCDEXFUT = dcExchAllowed["64"];
                if (dcExchAllowed.ContainsKey("2048")) strNSECDS = dcExchAllowed["2048"];
                if (dcExchAllowed.ContainsKey("65536")) strDGCXFUT = dcExchAllowed["65536"];
                if (dcExchAllowed.ContainsKey("262144")) strBFXFUT = dcExchAllowed["262144"];
                if (dcExchAllowed.ContainsKey("32768")) strNSECOMM = dcExchAllowed["32768"];
                if (dcExchAllowed.ContainsKey("536870912")) strNSEOTSI = dcExchAllowed["536870912"];
                if (dcExchAllowed.ContainsKey("524288")) strDFMEQI = dcExchAllowed["524288"];
                if (dcExchAllowed.ContainsKey("1048576")) strADXEQI = dcExchAllowed["1048576"];
                if (dcExchAllowed.ContainsKey("2097152")) strGBOTEXCH = dcExchAllowed["2097152"];
                if (dcExchAllowed.ContainsKey("268435456")) strBSECDSI = dcExchAllowed["268435456"];
                if (dcExchAllowed.ContainsKey("67108864")) strMFI = dcExchAllowed["67108864"];
                if (dcExchAllowed.ContainsKey("8388608")) strICEXI = dcExchAllowed["8388608"];

                // Summary columns appear in the order of these adds, with "Description" always
                // first. That order is independent of the slot indexes read later.
                DataTable summaryTable = new DataTable();
                summaryTable.Columns.Add("Description", typeof(string));
                // Only the exact, case-sensitive value "ON" enables a column. "on" or " ON" leave
                // it out.
                if (strNSEEQ == "ON") summaryTable.Columns.Add("NSE EQ", typeof(string));
                if (strNSEDERV == "ON") summaryTable.Columns.Add("NSE DERV", typeof(string));
                if (strBSEEQ == "ON") summaryTable.Columns.Add("BSE EQ", typeof(string));
                if (strBSEDERV == "ON") summaryTable.Columns.Add("BSE DERV", typeof(string));
                if (strMCXFUT == "ON") summaryTable.Columns.Add("MCX FUTURES", typeof(string));
                if (strNCDEXFUT == "ON") summaryTable.Columns.Add("NCDEX FUTURES", typeof(string));
                if (strNSELEQ == "ON") summaryTable.Columns.Add("NSEL EQ", typeof(string));
                if (strMSECURR == "ON") summaryTable.Columns.Add("MSE CURR", typeof(string));
                if (strMSEEQ == "ON") summaryTable.Columns.Add("MSE EQ", typeof(string));
                if (strMSEDERV == "ON") summaryTable.Columns.Add("MSE DERV", typeof(string));
                if (strDSEEQ == "ON") summaryTable.Columns.Add("DSE EQ", typeof(string));
                if (strBSECOMM == "ON") summaryTable.Columns.Add("BSECOMM", typeof(string));
                if (strNSECDS == "ON") summaryTable.Columns.Add("NSECDS", typeof(string));
                if (strDGCXFUT == "ON") summaryTable.Columns.Add("DGCX FUTURES", typeof(string));
                if (strBFXFUT == "ON") summaryTable.Columns.Add("BFX FUTURES", typeof(string));
                if (strNSECOMM == "ON") summaryTable.Columns.Add("NSECOMM", typeof(string));
                if (strNSEOTSI == "ON") summaryTable.Columns.Add("NSE-OTS", typeof(string));
                if (strDFMEQI == "ON") summaryTable.Columns.Add("DFM EQ", typeof(string));
                if (strADXEQI == "ON") summaryTable.Columns.Add("ADX EQ", typeof(string));
                // The column name is built from ConfigManager.C_S_GBOT_EXCHANGE_TEXT plus " DERV".
                // The row fill later rebuilds the same expression, so the two names match.
                if (strGBOTEXCH == "ON") summaryTable.Columns.Add(ConfigManager.C_S_GBOT_EXCHANGE_TEXT + " DERV", typeof(string));
                if (strBSECDSI == "ON") summaryTable.Columns.Add("BSECDS", typeof(string));
                if (strMFI == "ON") summaryTable.Columns.Add("MF", typeof(string));
                if (strICEXI == "ON") summaryTable.Columns.Add("ICEX", typeof(string));

                // i doubles as the second index of strUtilAvail. Row 0 takes the utilized values
                // and row 1 the available balances.
                for (int i = 0; i < 2; i++)
                {
                    DataRow colNew = null;
                    colNew = summaryTable.NewRow();
                    if (i == 0) colNew["Description"] = "UTILIZED (Max Margin)";
                    else colNew["Description"] = "AVAILABLE BALANCE";
                    // Each enabled column reads a fixed slot, and each slot was filled from one
                    // nPeriodicity code. For example, the column for key "1" reads slot 0, which
                    // comes from code "3". The column for key "4" reads slot 3, which comes from
                    // code "97". These writes run under the same "ON" checks as the column adds,
                    // so they never address a missing column.
                    if (strNSEEQ == "ON") colNew["NSE EQ"] = strUtilAvail[0, i];
                    if (strNSEDERV == "ON") colNew["NSE DERV"] = strUtilAvail[1, i];
                    if (strBSEEQ == "ON") colNew["BSE EQ"] = strUtilAvail[2, i];
                    if (strMCXFUT == "ON") colNew["MCX FUTURES"] = strUtilAvail[4, i];
                    if (strNCDEXFUT == "ON") colNew["NCDEX FUTURES"] = strUtilAvail[5, i];
                    if (strBSEDERV == "ON") colNew["BSE DERV"] = strUtilAvail[3, i];
                    if (strNSELEQ == "ON") colNew["NSEL EQ"] = strUtilAvail[6, i];
                    if (strMSECURR == "ON") colNew["MSE CURR"] = strUtilAvail[7, i];
                    if (strMSEEQ == "ON") colNew["MSE EQ"] = strUtilAvail[8, i];
                    if (strMSEDERV == "ON") colNew["MSE DERV"] = strUtilAvail[9, i];
                    if (strDSEEQ == "ON") colNew["DSE EQ"] = strUtilAvail[10, i];
                    if (strBSECOMM == "ON") colNew["BSECOMM"] = strUtilAvail[11, i];
                    if (strNSECDS == "ON") colNew["NSECDS"] = strUtilAvail[12, i];
                    if (strDGCXFUT == "ON") colNew["DGCX FUTURES"] = strUtilAvail[13, i];
                    if (strBFXFUT == "ON") colNew["BFX FUTURES"] = strUtilAvail[14, i];
                    if (strNSECOMM == "ON") colNew["NSECOMM"] = strUtilAvail[15, i];
                    if (strNSEOTSI == "ON") colNew["NSE-OTS"] = strUtilAvail[16, i];
                    if (strDFMEQI == "ON") colNew["DFM EQ"] = strUtilAvail[17, i];
                    if (strADXEQI == "ON") colNew["ADX EQ"] = strUtilAvail[18, i];
                    if (strGBOTEXCH == "ON") colNew[ConfigManager.C_S_GBOT_EXCHANGE_TEXT + " DERV"] = strUtilAvail[19, i];
                    if (strBSECDSI == "ON") colNew["BSECDS"] = strUtilAvail[20, i];
                    if (strMFI == "ON") colNew["MF"] = strUtilAvail[21, i];
                    if (strICEXI == "ON") colNew["ICEX"] = strUtilAvail[22, i];
                    summaryTable.Rows.Add(colNew);
                    colNew = null;
                }

                // Adding summary first and limits second fixes the table indexes that callers rely
                // on.
                dsStatus.Tables.Add(summaryTable);
                dsStatus.Tables.Add(limitsTable);
            }
            catch (Exception es)
            {
                // The failure is logged under "Reports.cs" and this method's name, and then
                // swallowed. Callers see only a null DataSet and must check for it.
                ErrorLog.WriteLog("Reports.cs", "GetLimitsSet", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, es);
                return null;
            }
            return dsStatus;
        }
        /// <summary>
        /// Parses the MaxIM text and maps the sentinels: -1 becomes "NOT SET", -9 becomes "NA", and
        /// any other value is formatted with two decimals, e.g. "1234.5" gives "1234.50". Parsing
        /// and formatting use the current culture, and a parse failure propagates to the caller.
        /// </summary>
        private static string GetUtilizedMaxMargin(string strMaxIM)
        {
            string strUtilizeAmt = string.Empty;
            try
            {
                double strUtiAmt = Convert.ToDouble(strMaxIM);
                // Exact equality works for the sentinels because -1 and -9 parse to exact doubles.
                if (strUtiAmt == -1)
                {
                    strUtilizeAmt = "NOT SET";
                }
                else if (strUtiAmt == -9)
                {
                    strUtilizeAmt = "NA";
                }
                else
                {
                    strUtilizeAmt = strUtiAmt.ToString("0.00");
                }
            }
            catch (Exception esNM)
            {
                throw;
            }
            return strUtilizeAmt;
        }
        /// <summary>
        /// As called from GetLimitsSet, dblAmt1 is the utilized amount (MaxIM) and dblAmt2 the
        /// limit (IMLimit). Limit sentinels take priority: -1 gives "NOT SET" and -9 gives "NA".
        /// Otherwise, if the utilized amount is a sentinel, the whole limit counts as available:
        /// (-1, 500) gives "500.00". Failing that, the result is limit minus utilized, which can go
        /// negative: (1200, 1000) gives "-200.00".
        /// </summary>
        private static string GetAvailableBalace(double dblAmt1, double dblAmt2)
        {
            string strAvailBalance = string.Empty;
            try
            {
                if (dblAmt2 == -1)
                {
                    strAvailBalance = "NOT SET";
                }
                else if (dblAmt2 == -9)
                {
                    strAvailBalance = "NA";
                }
                else
                {
                    double dblAmt = 0;
                    // Subtracting a sentinel would skew the balance, since -1 as utilized would
                    // add 1 to the limit. The raw limit is therefore used instead.
                    if (dblAmt1 != -9 && dblAmt1 != -1)
                        dblAmt = dblAmt2 - dblAmt1;
                    else
                        dblAmt = dblAmt2;
                    strAvailBalance = dblAmt.ToString("0.00");
                }
            }
            catch (Exception esNM)
            {
                throw;
            }
            return strAvailBalance;
        }
        /// <summary>
        /// Reads the file at ConfigManager.BROKER_INFO_FILE, mapped through the current
        /// HttpContext, so the call needs an active web request. Each line becomes one row from its
        /// first four pipe-separated fields, trimmed. The reader is disposed in the finally block
        /// whether parsing succeeds or not, and exceptions reach the caller unlogged.
        /// </summary>
        public static DataTable GetBrokerInfo()
        {
            DataTable dtStatus = null;
            StreamReader sRead = null;
            try
            {
                dtStatus = new DataTable();
                dtStatus.Columns.Add("Broker Name", typeof(string));
                dtStatus.Columns.Add("Exchange", typeof(string));
                dtStatus.Columns.Add("Member Id", typeof(string));
                dtStatus.Columns.Add("SEBI/FMC Reg. No.", typeof(string));
                sRead = new StreamReader(System.Web.HttpContext.Current.Server.MapPath(ConfigManager.BROKER_INFO_FILE));
                string strLine;
                DataRow colNew = null;
                while ((strLine = sRead.ReadLine()) != null)
                {
                    colNew = dtStatus.NewRow();
                    // "a|b|c|d|e" yields a to d, and e is ignored. A line with fewer than four
                    // fields, a blank line included, makes the indexing below throw
                    // IndexOutOfRangeException, and that aborts the whole read.
                    string[] strTempArr = strLine.Split(Convert.ToChar("|"));
                    colNew["Broker Name"] = strTempArr[0].ToString().Trim();
                    colNew["Exchange"] = strTempArr[1].ToString().Trim();
                    colNew["Member Id"] = strTempArr[2].ToString().Trim();
                    colNew["SEBI/FMC Reg. No."] = strTempArr[3].ToString().Trim();
                    dtStatus.Rows.Add(colNew);
                    colNew = null;
                }
            }
            catch (Exception es)
            {
                throw;
            }
            finally
            {
                if (sRead != null) sRead.Dispose();
            }
            return dtStatus;
        }
        /// <summary>
        /// Runs the login/logoff procedure for the user and group, then renames source columns to
        /// display headings in place. Columns[name] returns null for a name that is not there, so a
        /// missing column among the four renamed ones causes a NullReferenceException. That
        /// exception is logged and rethrown.
        /// </summary>
        public static DataTable GetMyConnectionInfo(string strODINConnection, string strUserId, string strGroupId)
        {
            DataTable myConnInfo = null;
            try
            {
                Database database = DatabaseFactory.CreateDatabase(strODINConnection, true);
                myConnInfo = database.ExecuteDataSet("stp_GetLoginLogoff", strUserId, strGroupId).Tables[0];
                myConnInfo.Columns["sDealerId"].ColumnName = "User Id";
                myConnInfo.Columns["nLoginLogoffTime"].ColumnName = "Date & Time";
                myConnInfo.Columns["cLoginLogoff"].ColumnName = "Status";
                myConnInfo.Columns["sIPAddress"].ColumnName = "IP Address";
                // The MAC column is optional in the source. When present, it is dropped if
                // ConfigManager.MAC_CAPTURE is false and relabelled "MAC Id" if it is true.
                if (myConnInfo.Columns.Contains("sMACID"))
                {
                    if (!ConfigManager.MAC_CAPTURE) myConnInfo.Columns.Remove("sMACID");
                    else myConnInfo.Columns["sMACID"].ColumnName = "MAC Id";
                }
                // AcceptChanges marks every row Unchanged, so any later change tracking on the
                // returned table starts clean.
                myConnInfo.AcceptChanges();
            }
            catch (Exception es)
            {
                ErrorLog.WriteLog("Reports.cs", "GetMyConnectionInfo", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, es);
                throw;
            }
            return myConnInfo;
        }
        public static DataTable GetSellOffStock(string strODINConnection, string strManagerVersion)
        {
            DataTable dtStatus = null;
            dtStatus = new DataTable();
            dtStatus.Columns.Add("SellOfStock", typeof(string));
            dtStatus.Columns.Add("Value", typeof(string));
            dtStatus.Columns.Add("cFilterType", typeof(string));
            dtStatus.Columns.Add("cFullTypeName", typeof(string));
            try
            {
                if (strManagerVersion == "9.1.0.5")
                {
                    dtStatus.Rows.Add("Sell of Today's Stock", "TODAY", "0", "System.String");
                    dtStatus.Rows.Add("Sell of Today's + Receivable stock", "RECV", "0", "System.String");
                    dtStatus.Rows.Add("Sell of Today's + Receivable + DP stock", "DP", "0", "System.String");
                }
                else
                {
                    Database database = DatabaseFactory.CreateDatabase(strODINConnection, true);
                    // ExecuteScalar returns the first column of the first row, or null when the
                    // procedure yields no rows.
                    var result = database.ExecuteScalar("stp_GetDPPOOLPriority");
                    if (result != null)
                    {
                        // A flag of 0 lists POOL options before DP, and any other number lists DP
                        // before POOL. Both orderings end with the "DPPOOLFREE" option. A value
                        // Convert.ToInt32 cannot convert throws.
                        if (Convert.ToInt32(result) == 0)
                        {
                            dtStatus.Rows.Add("Sell of Today's Stock", "TODAY", "0", "System.String");
                            dtStatus.Rows.Add("Sell of Today's + Receivable stock", "RECV", "0", "System.String");
                            dtStatus.Rows.Add("Sell of Today's + Receivable + POOL stock", "POOL", "0", "System.String");
                            dtStatus.Rows.Add("Sell of Today's + Receivable + POOL stock + DP stock", "POOLDP", "0", "System.String");
                            dtStatus.Rows.Add("Sell of DP + POOL stock", "DPPOOLFREE", "0", "System.String");
                        }
                        else
                        {
                            dtStatus.Rows.Add("Sell of Today's Stock", "TODAY", "0", "System.String");
                            dtStatus.Rows.Add("Sell of Today's + Receivable stock", "RECV", "0", "System.String");
                            dtStatus.Rows.Add("Sell of Today's + Receivable + DP stock", "DP", "0", "System.String");
                            dtStatus.Rows.Add("Sell of Today's + Receivable + DP stock + POOL stock", "DPPOOL", "0", "System.String");
                            dtStatus.Rows.Add("Sell of DP + POOL stock", "DPPOOLFREE", "0", "System.String");
                        }
                    }
                    else
                    {
                        dtStatus.Rows.Add("Sell of Today's Stock", "TODAY", "0", "System.String");
                        dtStatus.Rows.Add("Sell of Today's + Receivable stock", "RECV", "0", "System.String");
                        dtStatus.Rows.Add("Sell of Today's + Receivable + DP stock", "DP", "0", "System.String");
                    }
                }
            }
            catch (Exception es)
            {
                throw;
            }
            return dtStatus;
        }
    }
}
