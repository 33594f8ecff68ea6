/*
 * Builds fixed-layout binary RMSQS requests and writes them to a message queue, checks the ODIN
 * database for a request's transaction ID, and loads funds-view, funds-summary, funds-hierarchy
 * and consolidated net-position tables through stored procedures. Each public method opens a
 * Database for a named connection through DatabaseFactory, runs one stored procedure or command,
 * and may rename columns or fill values before returning the table. When an exception is caught,
 * the method logs it through ErrorLog and returns null, so callers must treat null as failure and
 * not as an empty report. WriteRMSQSQueue and CheckTransactionReqID are private helpers for
 * GenerateRMSQSRequest in Reports.HistoryAndMessages.cs: the first writes the request once, and
 * the second is called repeatedly until the request is seen as processed. GetConslidatedNetPos
 * reads positions from one connection and then calls GetLTPforConsolidateNetPosition on a second
 * connection to fill in prices. No state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;
using DaldeRel;
using FT.UserBL;
using System.Collections;
using System.Threading;
using MSMQHandler;
using System.Web;
using System.Text;
using System.Data.SqlClient;

namespace IxtaRix
{
    public static partial class Reports
    {
        /// <summary>
        /// Method to write request to RMSQSQueue
        /// </summary>
        /// <param name="strUserId"></param>
        /// <param name="strGroupId"></param>
        /// <param name="strDealerCode"></param>
        /// <param name="strGroupCode"></param>
        /// <param name="intRMSMessageCode"></param>
        /// <param name="intRMSRequestType"></param>
        /// <param name="strTranReqID"></param>
        /// <param name="strRMSQSPath"></param>
        /// <param name="strManagerVersion"></param>
        private static string WriteRMSQSQueue(string strUserId, string strGroupId, string strDealerCode, string strGroupCode, short intRMSMessageCode, int intRMSRequestType, string strTranReqID, string strRMSQSPath,string strManagerVersion, string strManagerIp = "")
        {
            // The result starts as "N" and becomes "Y" only after WriteQueue returns without
            // throwing, so any failure while encoding, copying or writing leaves "N".
            string strResponse = "N";
            // This value goes to the QueueWriter constructor as its size argument and is separate
            // from the length of the Request array built below.
            int intQueueSize = 80; //Based on length of message
            try
            {
                // Convert request to bytes
                byte[] MessageCode = BitConverter.GetBytes(intRMSMessageCode);
                // Encoding.ASCII replaces any non-ASCII character with '?', so each character
                // becomes exactly one byte. A null string makes GetBytes throw
                // ArgumentNullException, which the catch below turns into "N".
                byte[] DealerCode = Encoding.ASCII.GetBytes(strDealerCode);
                byte[] UserId = Encoding.ASCII.GetBytes(strUserId);
                byte[] GroupCode = Encoding.ASCII.GetBytes(strGroupCode);
                byte[] GroupId = Encoding.ASCII.GetBytes(strGroupId);
                // BitConverter writes bytes in the machine's byte order. The short message code
                // takes 2 bytes and the int request type takes 4, and the offsets below leave
                // exactly that much room for each.
                byte[] RMSRequestType = BitConverter.GetBytes(intRMSRequestType);
                byte[] TranReqID = Encoding.ASCII.GetBytes(strTranReqID);

                // Copy all bytes into request array
                byte[] Request;
                // The layout depends on the manager version. Versions found in
                // MANAGER_VERSION_INTEGRATED_10X_LIST get a 99-byte buffer, and every field after
                // the message code sits 2 bytes later than in the 97-byte layout, for example
                // dealer code at 26 instead of 24.
                if(GenericConfigManager.MANAGER_VERSION_INTEGRATED_10X_LIST.ContainsKey(strManagerVersion))
                {
                    // A new byte array is zero-filled, so bytes never written stay zero: bytes 0–6
                    // and 9–25 here, and the tail of any string field shorter than its slot. For
                    // example, a 4-character dealer code fills 26–29 and leaves 30–31 zero.
                    Request = new byte[99];

                    Buffer.BlockCopy(MessageCode, 0, Request, 7, MessageCode.Length);
                    // Math.Min truncates each string to its slot width so that it cannot overwrite
                    // the next field. A 10-character dealer code copies only its first 6 bytes
                    // into 26–31, and user id then starts at 32.
                    Buffer.BlockCopy(DealerCode, 0, Request, 26, Math.Min(DealerCode.Length, 6));
                    Buffer.BlockCopy(UserId, 0, Request, 32, Math.Min(UserId.Length, 16));
                    Buffer.BlockCopy(GroupCode, 0, Request, 48, Math.Min(GroupCode.Length, 6));
                    Buffer.BlockCopy(GroupId, 0, Request, 54, Math.Min(GroupId.Length, 16));
                    // The request type occupies 70–73 and the transaction ID occupies up to 25
                    // bytes at 74–98, which ends exactly at the last byte of the 99-byte buffer.
                    Buffer.BlockCopy(RMSRequestType, 0, Request, 70, RMSRequestType.Length);
                    Buffer.BlockCopy(TranReqID, 0, Request, 74, Math.Min(TranReqID.Length, 25));
                }
                else
                {
                    // This layout is the same as the one above shifted down by 2 bytes: dealer
                    // code 24–29, user id 30–45, group code 46–51, group id 52–67, request type
                    // 68–71 and transaction ID 72–96, which ends at the last of the 97 bytes.
                    Request = new byte[97];

                    Buffer.BlockCopy(MessageCode, 0, Request, 7, MessageCode.Length);
                    Buffer.BlockCopy(DealerCode, 0, Request, 24, Math.Min(DealerCode.Length, 6));
                    Buffer.BlockCopy(UserId, 0, Request, 30, Math.Min(UserId.Length, 16));
                    Buffer.BlockCopy(GroupCode, 0, Request, 46, Math.Min(GroupCode.Length, 6));
                    Buffer.BlockCopy(GroupId, 0, Request, 52, Math.Min(GroupId.Length, 16));
                    Buffer.BlockCopy(RMSRequestType, 0, Request, 68, RMSRequestType.Length);
                    Buffer.BlockCopy(TranReqID, 0, Request, 72, Math.Min(TranReqID.Length, 25));
                }
                //Write RMSQS Request to RMSQS Queue
                QueueWriter objRMSQSQueue = new QueueWriter(strRMSQSPath, QueueWriter.MessageFormat.ByteArray, "RMSQSRequestMsg", intQueueSize, 0);
                // The whole buffer is written as one message, so its length of 97 or 99 bytes and
                // its field offsets must match what the reader of this queue expects.
                objRMSQSQueue.WriteQueue(Request);

                // This line is reached only when both the copies and the queue write have
                // completed without an exception.
                strResponse = "Y";

            }
            catch (Exception exception)
            {
                // The exception is logged and not rethrown, so GenerateRMSQSRequest learns of the
                // failure only through the "N" result.
                ErrorLog.WriteLog("Reports.cs", "WriteRMSQSQueue", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, exception);
                strResponse = "N";
            }
            return strResponse;
        }

        /// <summary>
        /// Method to check if the method is called by eBuz
        /// </summary>
        /// <param name="strODINConnection"></param>
        /// <param name="strTranReqID"></param>
        private static string CheckTransactionReqID(string strODINConnection, string strTranReqID)
        {
            // Check Transaction Request ID
            string Response = "";
            // Returns "Y" when the procedure's scalar, once trimmed, is "1", "N" for any other
            // value, and "E" when an exception is caught. A null scalar also gives "E", because
            // calling ToString on it throws. GenerateRMSQSRequest stops polling as soon as it
            // receives "E".
            try
            {
                Database dbOdin = DatabaseFactory.CreateDatabase(strODINConnection, true);
                // Every call waits 500 ms before it queries, which sets the spacing of the polling
                // loop in GenerateRMSQSRequest. With a poll count of 10, a request that is never
                // processed takes at least 5 seconds before "N" is returned.
                Thread.Sleep(500);
                // Check stored procedure               
                string strTranReq = dbOdin.ExecuteScalar("stp_GetTransactionTypeId", new object[] { strTranReqID }).ToString();


                //user is from eBuz flow
                if (strTranReq.Trim() == "1")
                    Response = "Y";


                else
                    Response = "N";
            }
            catch (Exception exception)
            {
                ErrorLog.WriteLog("Reports.cs", "CheckTransactionReqID", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, exception);
                Response = "E";
            }
            return Response;
        }

        /// <summary>
        /// A method to get funds View
        /// </summary>
        /// <param name="strODINConnection"></param>
        /// <param name="strUserId"></param>
        /// <param name="strGroupId"></param>
        /// <param name="intPeriodicity"></param>
        /// <returns></returns>
        public static DataTable GetFundsView(string strODINConnection, string strUserId, string strGroupId, long intPeriodicity)
        {
            //variables
            DataTable dtFundsView = null;
            // The third and fifth arguments of stp_GenerateClientFundsView are fixed at 0, and
            // only the user, group and periodicity come from the caller.
            try
            {
                // Create database object
                Database dbOdin = DatabaseFactory.CreateDatabase(strODINConnection, true);
                dtFundsView = dbOdin.ExecuteDataSet("stp_GenerateClientFundsView", new object[] { strUserId, strGroupId, 0, intPeriodicity, 0 }).Tables[0];
                // These lines rename the source columns to display headers. If any expected column
                // is missing, the collection indexer returns null, setting ColumnName throws, and
                // the whole method returns null.
                dtFundsView.Columns["sSign"].ColumnName = "Sign";
                dtFundsView.Columns["sDescription"].ColumnName = "Description";
                dtFundsView.Columns["nTrading"].ColumnName = "Trading";
                dtFundsView.Columns["nIPO"].ColumnName = "IPO";
                dtFundsView.Columns["nMF"].ColumnName = "Mutual Fund";
                dtFundsView.Columns["nTotal"].ColumnName = "Total";
                // AcceptChanges commits the row state, so the returned table carries no pending
                // row changes.
                dtFundsView.AcceptChanges();
            }
            catch (Exception exception)
            {
                ErrorLog.WriteLog("Reports.cs", "GetFundsView", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, exception);
                // A null result means the query or a rename failed. A successful query with no
                // rows still returns a table, with the renamed columns and zero rows.
                return null;
            }
            return dtFundsView;
        }

        /// <summary>
        /// A method to get Advanced Funds View
        /// </summary>
        /// <param name="strODINConnection"></param>
        /// <param name="strUserId"></param>
        /// <param name="strGroupId"></param>
        /// <param name="intPeriodicity"></param>
        /// <returns></returns>
        public static DataTable GetAdvancedFundsView(string strODINConnection, string strUserId, string strGroupId, long intPeriodicity, string strProduct = "")
        {
            //variables
            DataTable dtFundsView = new DataTable();
            // The result starts as an empty table, so a DataSet with no tables returns an empty
            // DataTable while an exception returns null. Callers can therefore tell "no data"
            // apart from "failed".
            try
            {
                // Create database object
                Database dbOdin = DatabaseFactory.CreateDatabase(strODINConnection, true);
                // Periodicity is written into the SQL text as a number, while user, group and
                // product are sent as parameters. For example, a periodicity of 2 gives "Exec
                // stp_RMSBasedStockWatchAndFundsView_RESTAPI @UserId, @GroupId,0,2,0, @Product".
                string query = "Exec stp_RMSBasedStockWatchAndFundsView_RESTAPI @UserId, @GroupId,0," + intPeriodicity + ",0, @Product";

                SqlCommand sqlcmd = new SqlCommand(query);
                // strUserId is trimmed, so a null user id throws and the method returns null. A
                // null group or product is sent as an empty string instead.
                sqlcmd.Parameters.AddWithValue("@UserId", strUserId.Trim());
                sqlcmd.Parameters.AddWithValue("@GroupId", strGroupId ?? "");
                sqlcmd.Parameters.AddWithValue("@Product", strProduct ?? "");

                // The text command is run through the Enterprise Library Database, which supplies
                // the connection, so the SqlCommand is created without one.
                DataSet dsFundsView = dbOdin.ExecuteDataSet(sqlcmd);
                // Only the first result table is returned, and any further tables are dropped.
                if(dsFundsView != null && dsFundsView.Tables.Count > 0 )
                {
                    dtFundsView = dsFundsView.Tables[0];
                }
            }
            catch (Exception exception)
            {
                ErrorLog.WriteLog("Reports.cs", "GetAdvancedFundsView", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, exception);
                return null;
            }
            return dtFundsView;
        }

        /// <summary>
        /// A method to get Advanced Funds View
        /// </summary>
        /// <param name="strODINConnection"></param>
        /// <param name="strUserId"></param>
        /// <param name="strGroupId"></param>
        /// <param name="intPeriodicity"></param>
        /// <returns></returns>
        public static DataTable GetAdvancedFundsViewForRestAPI(string strODINConnection, string strUserId, string strGroupId, long intPeriodicity)
        {
            //variables
            DataTable dtFundsView = new DataTable();
            // Runs the same procedure as GetAdvancedFundsView, but with a positional argument
            // list, without the product argument, without trimming the user id and without
            // replacing a null group id. The first table is returned when it exists, an empty
            // table when it does not, and null on an exception.
            try
            {
                // Create database object
                Database dbOdin = DatabaseFactory.CreateDatabase(strODINConnection, true);
                DataSet dsFundsView = dbOdin.ExecuteDataSet("stp_RMSBasedStockWatchAndFundsView_RESTAPI", new object[] { strUserId, strGroupId, 0, intPeriodicity, 0 });
                if (dsFundsView != null && dsFundsView.Tables.Count > 0)
                {
                    dtFundsView = dsFundsView.Tables[0];
                }
            }
            catch (Exception exception)
            {
                ErrorLog.WriteLog("Reports.cs", "GetAdvancedFundsViewForRestAPI", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, exception);
                return null;
            }
            return dtFundsView;
        }

        /// <summary>
        /// A method to get Advanced Funds View
        /// </summary>
        /// <param name="strODINConnection"></param>
        /// <param name="strUserId"></param>
        /// <param name="strGroupId"></param>
        /// <param name="intPeriodicity"></param>
        /// <returns></returns>
        public static DataTable RMSBasedFundsViewSummary(string strODINConnection, string strUserId, string strGroupId, long intPeriodicity, int intFundsViewProductAllowed = 1)
        {
            //variables
            DataTable dtFundsView = new DataTable();
            // The procedure is expected to return a status table first and the data second.
            // Tables[1] is returned only when Tables[0] has at least one row, has both Status and
            // ErrorMsg columns, its first row's Status is not "Failure", and a second table
            // exists. Every other outcome gives null. For example, "Success" with two tables
            // returns the second one, and "Failure" logs ErrorMsg and returns null.
            try
            {
                // Create database object
                Database dbOdin = DatabaseFactory.CreateDatabase(strODINConnection, true);
                // intFundsViewProductAllowed defaults to 1 and is passed through as the
                // procedure's fourth argument.
                DataSet dsFundsView = dbOdin.ExecuteDataSet("stp_RMSBasedFundsViewSummary", new object[] { strUserId, strGroupId, intPeriodicity, intFundsViewProductAllowed });
                if (dsFundsView != null && dsFundsView.Tables.Count > 0)
                {
                    if(dsFundsView.Tables[0].Rows.Count > 0 && dsFundsView.Tables[0].Columns.Contains("Status")
                        && dsFundsView.Tables[0].Columns.Contains("ErrorMsg") )
                    {
                        // The comparison is exact and case-sensitive, so only the text "Failure"
                        // is treated as an error. Any other value, including an empty one, falls
                        // through to reading the second table.
                        if(Convert.ToString(dsFundsView.Tables[0].Rows[0]["Status"]) == "Failure")
                        {
                            ErrorLog.WriteLog("Reports.cs", "RMSBasedFundsViewSummary", Convert.ToString(dsFundsView.Tables[0].Rows[0]["ErrorMsg"]));
                            dtFundsView = null;
                        }
                        else
                        {
                            if(dsFundsView.Tables.Count>1)
                            {
                                dtFundsView = dsFundsView.Tables[1];
                            }
                            else
                            {
                                dtFundsView = null;
                            }
                        }
                    }
                    else
                    {
                        dtFundsView = null;
                    }
                }
                else
                {
                    dtFundsView = null;
                }
            }
            catch (Exception exception)
            {
                ErrorLog.WriteLog("Reports.cs", "RMSBasedFundsViewSummary", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, exception);
                return null;
            }
            return dtFundsView;
        }

        /// <summary>
        /// A method to get funds and grouping description
        /// </summary>
        /// <param name="strODINConnection"></param>
        /// <param name="strUserId"></param>
        /// <param name="strGroupId"></param>
        /// <param name="intPeriodicity"></param>
        /// <returns></returns>
        public static DataTable GetFundsDescription(string strODINConnection, string strUserId, string strGroupId, long intPeriodicity)
        {
            //variables
            DataTable dtFundsView = new DataTable();
            // Only the connection name is used. The user, group and periodicity parameters are
            // ignored because stp_GetFundsViewHierarchy is called without arguments.
            try
            {
                // Create database object
                Database dbOdin = DatabaseFactory.CreateDatabase(strODINConnection, true);
                // If the procedure returns no table, Tables[0] throws and the method returns null.
                dtFundsView = dbOdin.ExecuteDataSet("stp_GetFundsViewHierarchy").Tables[0];
            }
            catch (Exception exception)
            {
                ErrorLog.WriteLog("Reports.cs", "GetFundsDescription", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, exception);
                return null;
            }
            return dtFundsView;
        }

        /// <summary>
        /// A method to get Consolidate NetPosition View
        /// </summary>
        /// <param name="strODINConnection"></param>
        /// <param name="strODINFEEDConnection"></param>
        /// <param name="strUserId"></param>
        /// <param name="strGroupId"></param>
        /// <returns></returns>
        public static DataTable GetConslidatedNetPos(string strODINConnection,string strODINFEEDConnection, string strUserId, string strGroupId)
        {
            //variables
            DataTable dtFundsView = null;
            // Builds the report in two steps: positions come from the ODIN connection, and prices
            // then come from the feed connection, matched on ISIN code. If an exception is thrown
            // in either step, the method returns null.
            try
            {
                // Create database object
                Database dbOdin = DatabaseFactory.CreateDatabase(strODINConnection, true);
                dtFundsView = dbOdin.ExecuteDataSet("stp_ConsolidateNetPosition", new object[] { strUserId, strGroupId }).Tables[0];
                if(dtFundsView.Rows.Count > 0)
                {
                    // Every row's trimmed nISINCode is collected in row order. Duplicates are
                    // kept, so a code held in two rows appears twice in the request.
                    List<string> lstISINcode = new List<string>();
                    foreach (DataRow drIndex in dtFundsView.Rows)
                    {
                        lstISINcode.Add(Convert.ToString(drIndex["nISINCode"]).Trim());
                    }
                    // Create xml string
                    string strXmlRequest = CommonMethods.CreateISINXml(lstISINcode);

                    // GetLTPforConsolidateNetPosition
                    DataTable dtLTP = GetLTPforConsolidateNetPosition(strXmlRequest, strODINFEEDConnection);
                    // If the price lookup returns null after its own failure, or returns no rows,
                    // the positions are returned without nLTP or nCurrentValue being set.
                    if(dtLTP != null)
                    {
                        if (dtLTP.Rows.Count > 0)
                        {
                            // Each position row is compared against the price rows in order. The
                            // first price row whose trimmed sISINCode matches is used and the
                            // inner loop stops, so any later duplicate price rows are ignored.
                            for (int i = 0; i < dtFundsView.Rows.Count; i++)
                            {
                                for (int j = 0; j < dtLTP.Rows.Count; j++)
                                {
                                    if (dtFundsView.Rows[i]["nISINCode"].ToString().Trim() == dtLTP.Rows[j]["sISINCode"].ToString().Trim())
                                    {
                                        dtFundsView.Rows[i]["nLTP"] = dtLTP.Rows[j]["nLTP"];
                                        dtFundsView.Rows[i]["nCurrentValue"] = (Convert.ToDouble(dtFundsView.Rows[i]["nNetAvailable"]) * Convert.ToDouble(dtLTP.Rows[j]["nLTP"])).ToString("0.00");
                                        break;
                                    }
                                }

                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                ErrorLog.WriteLog("Reports.cs", "GetConslidatedNetPos", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, exception);
                return null;
            }
            return dtFundsView;
        }

        /// <summary>
        /// to get ltp for net position
        /// </summary>
        /// <param name="strXmlData"></param>
        /// <param name="strODINFeedConnection"></param>
        /// <returns></returns>
        public static DataTable GetLTPforConsolidateNetPosition(string strXmlData, string strODINFeedConnection)
        {
            // Returns the first table from stp_GetLTPforConsolidateNetPosition, or null after
            // logging if the connection, the command or the table access throws.
            try
            {
                DataTable dtOrder = null;
                Database dbOdinFeed = null;
                    dbOdinFeed = DatabaseFactory.CreateDatabase(strODINFeedConnection, true);

                DbCommand cmd = dbOdinFeed.GetStoredProcCommand("stp_GetLTPforConsolidateNetPosition", new object[] { strXmlData });
                // In ADO.NET a CommandTimeout of 0 means no time limit, so a slow price query
                // waits as long as it takes rather than failing.
                cmd.CommandTimeout = 0;
                dtOrder = dbOdinFeed.ExecuteDataSet(cmd).Tables[0];

                return dtOrder;
            }
            catch (Exception exception)
            {
                ErrorLog.WriteLog("Reports.cs", "GetLTPforConsolidateNetPosition", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, exception);
                return null;
            }
        }

        /// <summary>
        /// A method to get funds View for non Odin user
        /// </summary>
        /// <param name="strPGConnection"></param>
        /// <param name="strUserId"></param>
        /// <param name="strGroupId"></param>
        /// <returns></returns>
        public static DataTable GetNonOdinUserFundsView(string strPGConnection, string strUserId, string strGroupId)
        {
            //variables
            DataTable dtFundsView = null;
            // Follows the same steps as GetFundsView, but on the connection named by
            // strPGConnection, with only user and group as arguments. There is no nTrading column
            // to rename here, so the result has no Trading column.
            try
            {
                // Create database object
                Database dbOdin = DatabaseFactory.CreateDatabase(strPGConnection, true);
                dtFundsView = dbOdin.ExecuteDataSet("stp_GenerateFundsViewForNonOdinUser", new object[] { strUserId, strGroupId }).Tables[0];
                // As in GetFundsView, a missing source column makes the rename throw, and the
                // method then returns null.
                dtFundsView.Columns["sSign"].ColumnName = "Sign";
                dtFundsView.Columns["sDescription"].ColumnName = "Description";
                dtFundsView.Columns["nIPO"].ColumnName = "IPO";
                dtFundsView.Columns["nMF"].ColumnName = "Mutual Fund";
                dtFundsView.Columns["nTotal"].ColumnName = "Total";
                dtFundsView.AcceptChanges();
            }
            catch (Exception exception)
            {
                ErrorLog.WriteLog("Reports.cs", "GetNonOdinUserFundsView", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, exception);
                return null;
            }
            return dtFundsView;
        }
    }
}
