/*
 * Reads and writes addendum and notice records through stored procedures on the web-admin
 * database, using Enterprise Library's Database with positional parameter arrays. Callers set the
 * public properties first (Mode, NoticeID, UserId, GroupID and the rest) and then call a method.
 * Each method sends those values in a fixed order and wraps the result in a GenericResponse that
 * holds a status flag, an optional DataSet and MsgManager message text. The accepted-status
 * queries can drop notices whose trading segments share none with the caller's segments.
 * GetUserAddendumAndNoticesString builds on GetAccepetdNoticeStatus and flattens its single result
 * row into one "~"-separated string.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.Practices.EnterpriseLibrary.Data;
using DaldeRel;

namespace IxtaRix
{
    /// <summary>
    /// Each method creates its own Database object and reads only the current property values, so
    /// one instance can be reused by changing properties between calls.
    /// </summary>
    public class AddedumNotice
    {
        public string Mode { get; set; }
        /// <summary>
        /// Defaults to 0. It fills the notice id position of stp_NoticeMaster and of the
        /// stp_NoticeStatus save, and is the first argument of stp_GetIndividualNoticeDetails.
        /// </summary>
        public int NoticeID
        {
            get { return _intNoticeID; }
            set { _intNoticeID = value; }
        }
        public string NoticeTitle { get; set; }
        public string NoticeDescription { get; set; }
        /// <summary>
        /// FromDate and ToDate go to the procedure as strings without parsing, so their format is
        /// whatever stp_NoticeMaster accepts.
        /// </summary>
        public string FromDate { get; set; }
        public string ToDate { get; set; }
        /// <summary>
        /// GetIndividualNoticeDetails runs Convert.ToInt32 on this value, so there it must be a
        /// numeric string. Null becomes 0, and other text throws a FormatException that the method
        /// does not catch.
        /// </summary>
        public string Status { get; set; }
        public string EnteredBy { get; set; }
        public int intWAUserID
        {
            get { return _intWAUserID; }
            set { _intWAUserID = value; }
        }
        public string GroupID { get; set; }
        public string UserId { get; set; }
        private int intArrayNo = 0;
        public int ArrayNo
        {
            get { return intArrayNo; }
            set { intArrayNo = value; }
        }

        private int _intNoticeID = 0;
        private int _intWAUserID = 0;
        private string strClientIPAddress = string.Empty;
        public string ClientIPAddress
        {
            get { return strClientIPAddress; }
            set { strClientIPAddress = value; }
        }

        private string strClientMACAddress = string.Empty;
        public string ClientMACAddress
        {
            get { return strClientMACAddress; }
            set { strClientMACAddress = value; }
        }

        /// <summary>
        /// Defaults to 1 and is sent by SaveNoticeStatusDetails as the user's accept-or-reject
        /// value.
        /// </summary>
        private int nAcceptOrRejectStatus = 1;
        public int AcceptOrRejectStatus
        {
            get { return nAcceptOrRejectStatus; }
            set { nAcceptOrRejectStatus = value; }
        }

        /// <summary>
        /// Defaults to WebTrader; SaveNoticeStatusDetails passes it as the last procedure argument.
        /// </summary>
        private Constant.Constants.AddendumNoticeProducts nfrmProduct = Constant.Constants.AddendumNoticeProducts.WebTrader;
        public Constant.Constants.AddendumNoticeProducts FromProduct
        {
            get { return nfrmProduct; }
            set { nfrmProduct = value; }
        }

        /// <summary>
        /// Defaults to Default; both GetAccepetdNoticeStatus variants pass it as the third
        /// procedure argument.
        /// </summary>
        private Constant.Constants.AddendumNotice_ActionOnRejectType nActionOnRejectType = Constant.Constants.AddendumNotice_ActionOnRejectType.Default;
        public Constant.Constants.AddendumNotice_ActionOnRejectType ActionOnRejectType
        {
            get { return nActionOnRejectType; }
            set { nActionOnRejectType = value; }
        }

        /// <summary>
        /// Get NoticeMaster from DB using the current Mode and NoticeID
        /// </summary>
        /// <returns></returns>
        public GenericResponse GetNoticeMaster()
        {
            GenericResponse response = new GenericResponse();
            Database db = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true);
            // The eight values match stp_NoticeMaster's parameters by position: mode, description,
            // title, from date, to date, entered by, notice id and status, the same order
            // SaveNoticeMaster uses. Here only Mode and the notice id carry data, and the rest are
            // empty strings.
            response.ResponseDataset = db.ExecuteDataSet("stp_NoticeMaster", new object[] { Mode, "", "", "", "", "", _intNoticeID, "" });

            response.Messages = new List<string>();
            // Only a null DataSet counts as failure; a DataSet with no rows still returns
            // ResponseStatus true.
            if (response.ResponseDataset == null)
            {
                response.ResponseStatus = false;
                response.Messages.Add(MsgManager.GetMsgCodeValue("WA5"));
            }
            else
            {
                response.ResponseStatus = true;
            }

            return response;
        }

        /// <summary>
        /// Save the individual "Notice Information" object in DB using the current Mode
        /// </summary>
        /// <returns></returns>
        public GenericResponse SaveNoticeMaster()
        {
            GenericResponse response = new GenericResponse();
            Database db = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true);

            response.Messages = new List<string>();

            string sReturn = string.Empty;
            // ExecuteScalar returns the first column of the first row. A null result, meaning the
            // procedure selected nothing, counts as success with message WA3, and any returned
            // text is treated as an error code.
            sReturn = (string)db.ExecuteScalar("stp_NoticeMaster", new object[] { Mode, NoticeDescription, NoticeTitle, FromDate, ToDate, EnteredBy, _intNoticeID, Status });

            if (sReturn == null)
            {
                response.ResponseStatus = true;
                response.Messages.Add(MsgManager.GetMsgCodeValue("WA3"));
            }
            else
            {
                response.ResponseStatus = false;
                // Code WA4 is reported with the WA5 message and WA310 with its own message; any
                // other code leaves ResponseStatus false with no message.
                if (sReturn == "WA4")
                    response.Messages.Add(MsgManager.GetMsgCodeValue("WA5"));
                else if (sReturn == "WA310")
                    response.Messages.Add(MsgManager.GetMsgCodeValue("WA310"));
            }

            return response;
        }

        /// <summary>
        /// Get the NoticeStatus Information using the current Mode
        /// </summary>
        /// <returns></returns>
        public GenericResponse GetNoticeStatus()
        {
            GenericResponse response = new GenericResponse();
            Database db = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true);
            // The notice id position is fixed at 0 for this lookup, so NoticeID is not used here.
            response.ResponseDataset = db.ExecuteDataSet("stp_NoticeStatus", new object[] { Mode, UserId, GroupID, 0 });

            response.Messages = new List<string>();
            if (response.ResponseDataset == null)
            {
                response.ResponseStatus = false;
                response.Messages.Add(MsgManager.GetMsgCodeValue("WA5"));
            }
            else
            {
                response.ResponseStatus = true;
            }

            return response;
        }

        /// <summary>
        /// Save the user's accept or reject status of a notice using Mode A
        /// </summary>
        /// <returns></returns>
        public GenericResponse SaveNoticeStatusDetails()
        {
            GenericResponse response = new GenericResponse();
            Database db = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true);

            string sReturn = string.Empty;
            // Mode is fixed at "A" whatever the Mode property holds. The list has eight values
            // against four in GetNoticeStatus, adding notice id, client IP, client MAC,
            // accept-or-reject status and source product.
            sReturn = (string)db.ExecuteScalar("stp_NoticeStatus", new object[] { "A", UserId, GroupID, _intNoticeID, ClientIPAddress, ClientMACAddress, AcceptOrRejectStatus, FromProduct });

            response.Messages = new List<string>();
            // As in SaveNoticeMaster, no scalar result means success; any returned value is
            // reported as WA5.
            if (sReturn == null)
            {
                response.ResponseStatus = true;
                response.Messages.Add(MsgManager.GetMsgCodeValue("WA3"));
            }
            else
            {
                response.ResponseStatus = false;
                response.Messages.Add(MsgManager.GetMsgCodeValue("WA5"));
            }

            return response;
        }

        /// <summary>
        /// The procedure returns one row whose columns each hold a pipe-delimited list, with one
        /// entry per notice and all lists aligned by position. With nSegmentAllowed at or above 0,
        /// notices whose allowed segments share none with that value are cut from every list. Any
        /// exception is swallowed and the new response comes back with default values; Messages is
        /// still null if the failure happened before it was set.
        /// </summary>
        public GenericResponse GetAccepetdNoticeStatus(int nSegmentAllowed = -1)
        {
            GenericResponse response = new GenericResponse();
            try
            {
                Database db = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true);
                DataSet _ds = db.ExecuteDataSet("stp_GetAccepetdNoticeStatus", new object[] { UserId, GroupID, nActionOnRejectType });
                response.Messages = new List<string>();

                // An empty notice id list means there is nothing to show and is reported as a WA5
                // failure. A missing table or row throws and lands in the catch.
                if (_ds.Tables[0].Rows[0]["Notice ID List"].ToString() != "")
                {

                    DataTable dt = _ds.Tables[0];
                    // The default of -1 skips filtering and returns the procedure's row unchanged.
                    if (nSegmentAllowed >= 0)
                    {
                        //Splitting to get the index number of segments in which notices are not applicable to remove
                        string _strAllSegmentsAllowedForEachNotice = dt.Rows[0]["SegmentAllowed"].ToString();
                        // Entry i here belongs to the notice at position i of every other list
                        // column.
                        List<string> _lsSegmentsAllowedPerNotice = _strAllSegmentsAllowedForEachNotice.Split('|').ToList();
                        List<int> _lsSegmentsNotAllowedIndex = new List<int>();
                        for (int i = 0; i < _lsSegmentsAllowedPerNotice.Count; i++)
                        {
                            string sSegmentAllowed = _lsSegmentsAllowedPerNotice[i];
                            // An empty entry places no segment restriction, so that notice is
                            // kept.
                            if (!string.IsNullOrEmpty(sSegmentAllowed))
                            {
                                // GetTradingSegmentList yields key/value pairs, and the keys whose
                                // value is "ON" form the segment set compared below, built once
                                // from the caller's value and once from the notice's value.
                                List<string> lsSegmentAllowed = CommonMethods.GetTradingSegmentList(nSegmentAllowed).Where(a => a.Value == "ON").Select(a => a.Key).ToList();
                                List<string> lsSegmentAllowedInNoticeMaster = CommonMethods.GetTradingSegmentList(Convert.ToInt32(sSegmentAllowed)).Where(a => a.Value == "ON").Select(a => a.Key).ToList();

                                // A notice whose value turns on no segment is also kept.
                                if (lsSegmentAllowedInNoticeMaster.Count > 0)
                                {
                                    int _index = lsSegmentAllowedInNoticeMaster.FindIndex(a => lsSegmentAllowed.Contains(a));
                                    // For example, if notices 1 and 3 fail, the list becomes [3,
                                    // 1]. Removing position 3 first leaves position 1 in place,
                                    // whereas removing 1 first would shift the old 3 down to 2.
                                    if (_index == -1)
                                        _lsSegmentsNotAllowedIndex.Insert(0, i);//Inserted in this way so that if we remove elements from the list, it doesnt impact the actual value

                                }
                            }
                        }

                        if (_lsSegmentsNotAllowedIndex.Count > 0)
                        {

                            // Holds the nine columns in this order; positions 0 to 8 of the array
                            // are used for the split, the rewrite and the write-back below.
                            string[] _strAddendumNoticeFinalStatus = {
                                                                         dt.Rows[0]["Notice List"].ToString(),dt.Rows[0]["Notice ID List"].ToString(),dt.Rows[0]["Notice Title List"].ToString(),
                                                                         dt.Rows[0]["ActionOnRejectList"].ToString(),dt.Rows[0]["LogOffMessageList"].ToString(),dt.Rows[0]["ShowCheckBoxList"].ToString(),
                                                                         dt.Rows[0]["CheckBoxLabelList"].ToString(),dt.Rows[0]["RepeatOn"].ToString(),dt.Rows[0]["SegmentAllowed"].ToString()
                                                                     };
                            List<string> _lsDataAddendumAndNotice = _strAddendumNoticeFinalStatus[0].Split('|').ToList();
                            List<string> _lsDataNoticeID = _strAddendumNoticeFinalStatus[1].Split('|').ToList();
                            List<string> _lsDataNoticeTitle = _strAddendumNoticeFinalStatus[2].Split('|').ToList();
                            List<string> _lsCallbackActionOnReject = _strAddendumNoticeFinalStatus[3].Split('|').ToList();
                            List<string> _lsDataLogOffMessage = _strAddendumNoticeFinalStatus[4].Split('|').ToList();
                            List<string> _lsDataShowCheckBox = _strAddendumNoticeFinalStatus[5].Split('|').ToList();
                            List<string> _lsDataCheckBoxLabel = _strAddendumNoticeFinalStatus[6].Split('|').ToList();
                            List<string> _lsRepeatNoticeOn = _strAddendumNoticeFinalStatus[7].Split('|').ToList();
                            List<string> _lsSegmentAllowed = _strAddendumNoticeFinalStatus[8].Split('|').ToList();
                            // Each failing position is removed from all nine lists so they stay
                            // aligned. A list with fewer entries than SegmentAllowed throws an
                            // ArgumentOutOfRangeException, which the outer catch absorbs.
                            foreach (int value in _lsSegmentsNotAllowedIndex)
                            {
                                _lsDataAddendumAndNotice.RemoveAt(value);
                                _lsDataNoticeID.RemoveAt(value);
                                _lsDataNoticeTitle.RemoveAt(value);
                                _lsCallbackActionOnReject.RemoveAt(value);
                                _lsDataLogOffMessage.RemoveAt(value);
                                _lsDataShowCheckBox.RemoveAt(value);
                                _lsDataCheckBoxLabel.RemoveAt(value);
                                _lsRepeatNoticeOn.RemoveAt(value);
                                _lsSegmentAllowed.RemoveAt(value);
                            }

                            // When notices remain, the lists are joined back with "|" into the
                            // same row. When every notice was removed, all nine columns are set to
                            // DBNull instead.
                            if (_lsDataNoticeID.Count > 0)
                            {
                                _strAddendumNoticeFinalStatus[0] = string.Join("|", _lsDataAddendumAndNotice.ToArray());
                                _strAddendumNoticeFinalStatus[1] = string.Join("|", _lsDataNoticeID.ToArray());
                                _strAddendumNoticeFinalStatus[2] = string.Join("|", _lsDataNoticeTitle.ToArray());
                                _strAddendumNoticeFinalStatus[3] = string.Join("|", _lsCallbackActionOnReject.ToArray());
                                _strAddendumNoticeFinalStatus[4] = string.Join("|", _lsDataLogOffMessage.ToArray());
                                _strAddendumNoticeFinalStatus[5] = string.Join("|", _lsDataShowCheckBox.ToArray());
                                _strAddendumNoticeFinalStatus[6] = string.Join("|", _lsDataCheckBoxLabel.ToArray());
                                _strAddendumNoticeFinalStatus[7] = string.Join("|", _lsRepeatNoticeOn.ToArray());
                                _strAddendumNoticeFinalStatus[8] = string.Join("|", _lsSegmentAllowed.ToArray());
                                _ds.Tables[0].Rows[0]["Notice List"] = _strAddendumNoticeFinalStatus[0];
                                _ds.Tables[0].Rows[0]["Notice ID List"] = _strAddendumNoticeFinalStatus[1];
                                _ds.Tables[0].Rows[0]["Notice Title List"] = _strAddendumNoticeFinalStatus[2];
                                _ds.Tables[0].Rows[0]["ActionOnRejectList"] = _strAddendumNoticeFinalStatus[3];
                                _ds.Tables[0].Rows[0]["LogOffMessageList"] = _strAddendumNoticeFinalStatus[4];
                                _ds.Tables[0].Rows[0]["ShowCheckBoxList"] = _strAddendumNoticeFinalStatus[5];
                                _ds.Tables[0].Rows[0]["CheckBoxLabelList"] = _strAddendumNoticeFinalStatus[6];
                                _ds.Tables[0].Rows[0]["RepeatOn"] = _strAddendumNoticeFinalStatus[7];
                                _ds.Tables[0].Rows[0]["SegmentAllowed"] = _strAddendumNoticeFinalStatus[8];
                            }
                            else
                            {
                                // Convert.ToString turns these DBNull values into empty strings,
                                // so GetUserAddendumAndNoticesString then reports a count of "0".
                                _ds.Tables[0].Rows[0]["Notice List"] = DBNull.Value;
                                _ds.Tables[0].Rows[0]["Notice ID List"] = DBNull.Value;
                                _ds.Tables[0].Rows[0]["Notice Title List"] = DBNull.Value;
                                _ds.Tables[0].Rows[0]["ActionOnRejectList"] = DBNull.Value;
                                _ds.Tables[0].Rows[0]["LogOffMessageList"] = DBNull.Value;
                                _ds.Tables[0].Rows[0]["ShowCheckBoxList"] = DBNull.Value;
                                _ds.Tables[0].Rows[0]["CheckBoxLabelList"] = DBNull.Value;
                                _ds.Tables[0].Rows[0]["RepeatOn"] = DBNull.Value;
                                _ds.Tables[0].Rows[0]["SegmentAllowed"] = DBNull.Value;
                            }
                        }

                    }

                    // Success is reported even if filtering removed every notice.
                    response.ResponseStatus = true;
                    response.ResponseDataset = _ds;
                }
                else
                {
                    response.ResponseStatus = false;
                    response.Messages.Add(MsgManager.GetMsgCodeValue("WA5"));
                }
            }
            catch (Exception)
            {

            }
            return response;
        }
        /// <summary>
        /// Passes a fourth argument, "Aero", and expects one row per notice with a sSegmentAllowed
        /// column instead of pipe-delimited lists. Filtering deletes whole rows using the same
        /// segment-overlap rule as GetAccepetdNoticeStatus. Exceptions are logged through ErrorLog,
        /// and the default response is returned.
        /// </summary>
        public GenericResponse GetAccepetdNoticeStatusv2(int nSegmentAllowed = -1)
        {
            GenericResponse response = new GenericResponse();
            try
            {
                Database db = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true);
                DataSet _ds = db.ExecuteDataSet("stp_GetAccepetdNoticeStatus", new object[] { UserId, GroupID, nActionOnRejectType, "Aero" });
                response.Messages = new List<string>();
                List<string> _strAddendumNoticeFinalStatus = new List<string>();
                // A null DataSet, a DataSet with no tables or a table with no rows is reported as
                // a WA5 failure.
                if (_ds != null && _ds.Tables.Count > 0 && _ds.Tables[0].Rows.Count > 0)
                {
                    DataTable _dt = _ds.Tables[0];
                    if (nSegmentAllowed >= 0)
                    {
                        List<string> lsSegmentAllowed = CommonMethods.GetTradingSegmentList(nSegmentAllowed).Where(a => a.Value == "ON").Select(a => a.Key).ToList();
                        // Walking from the last row down keeps the indices of rows not yet visited
                        // valid, whether Delete removes a row at once or only marks it.
                        for (int i = _dt.Rows.Count - 1; i >= 0; i--)
                        {
                            DataRow _dr = _dt.Rows[i];
                            string sSegmentAllowed = _dt.Rows[i].Field<string>("sSegmentAllowed");
                            if (!string.IsNullOrEmpty((sSegmentAllowed)))
                            {

                                List<string> lsSegmentAllowedInNoticeMaster = CommonMethods.GetTradingSegmentList(Convert.ToInt32(sSegmentAllowed)).Where(a => a.Value == "ON").Select(a => a.Key).ToList();

                                if (lsSegmentAllowedInNoticeMaster.Count > 0)
                                {
                                    int _index = lsSegmentAllowedInNoticeMaster.FindIndex(a => lsSegmentAllowed.Contains(a));
                                    if (_index == -1)
                                        _dr.Delete();
                                }
                            }
                        }
                        // Commits the deletions so that rows marked deleted leave the table before
                        // it is returned.
                        _dt.AcceptChanges();
                    }
                    // Removing and re-adding the same table leaves it at index 0 when it is the
                    // only table; with more tables, it moves to the end.
                    _ds.Tables.RemoveAt(0);
                    _ds.Tables.Add(_dt);
                    // As in the older variant, success stands even if every row was deleted.
                    response.ResponseStatus = true;
                    response.ResponseDataset = _ds;
                }
                else
                {
                    response.ResponseStatus = false;
                    response.Messages.Add(MsgManager.GetMsgCodeValue("WA5"));
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("AddedumNotice.cs", "GetAccepetdNoticeStatusv2()", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return response;
        }
        /// <summary>
        /// Get the notice acceptance details from the DB
        /// </summary>
        /// <returns></returns>
        public GenericResponse GetNoticeAcceptanceDetails()
        {
            GenericResponse response = new GenericResponse();
            Database db = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true);
            // Takes no parameters, so the result does not depend on any property of this instance.
            response.ResponseDataset = db.ExecuteDataSet("stp_GetNoticeAcceptanceDetails", new object[] { });

            response.Messages = new List<string>();
            if (response.ResponseDataset == null)
            {
                response.ResponseStatus = false;
                response.Messages.Add(MsgManager.GetMsgCodeValue("WA5"));
            }
            else
            {
                response.ResponseStatus = true;
            }

            return response;
        }

        public GenericResponse GetIndividualNoticeDetails()
        {
            GenericResponse response = new GenericResponse();
            Database db = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true);
            // Status is converted to an int here, while the other methods pass it as text.
            response.ResponseDataset = db.ExecuteDataSet("stp_GetIndividualNoticeDetails", new object[] { _intNoticeID, Convert.ToInt32(Status) });

            response.Messages = new List<string>();
            if (response.ResponseDataset == null)
            {
                response.ResponseStatus = false;
                response.Messages.Add(MsgManager.GetMsgCodeValue("WA5"));
            }
            else
            {
                response.ResponseStatus = true;
            }

            return response;
        }

        /// <summary>
        /// Get the entire information of the notice and accept details, whether to show checkbox or not , its actual text
        /// </summary>
        /// <returns></returns>
        public GenericResponse GetUserAddendumAndNoticesString(int intSegmentAllowed = 0)
        {
            // The default intSegmentAllowed of 0 turns segment filtering on, unlike the default of
            // -1 in GetAccepetdNoticeStatus, so callers who want no filtering must pass a negative
            // value.
            GenericResponse response = GetAccepetdNoticeStatus(intSegmentAllowed);

            // Stays "0" when the display flag is not "ON", the status call fails or there are no
            // rows.
            string strAddendumAndNoticeString = "0";

            if (ConfigManager.ADDENDUM_NOTICE_DISPLAY_FLAG == "ON")
            {
                if (response.ResponseStatus && response.ResponseDataset != null)
                {
                    DataTable _dtUserAddendumNotices = response.ResponseDataset.Tables[0];
                    if (_dtUserAddendumNotices.Rows.Count > 0)
                    {
                        // Button captions come from config as "accept|reject"; if there is only
                        // one part, the reject caption falls back to "Reject".
                        string[] strBtnText = ConfigManager.ADDENDUM_NOTICE_BUTTONS_TEXT.Split('|');
                        string strAccept = strBtnText.Length > 0 ? strBtnText[0] : "Accept";
                        string strReject = strBtnText.Length > 1 ? strBtnText[1] : "Reject";
                        string strTotalAddendumAndNoticesToDisplay = "0";

                        // The count is the number of pipe-separated ids; for example, "12|15|20"
                        // gives "3". An empty or DBNull list keeps "0".
                        if (Convert.ToString(_dtUserAddendumNotices.Rows[0]["Notice ID List"]) != "")
                            strTotalAddendumAndNoticesToDisplay = Convert.ToString(_dtUserAddendumNotices.Rows[0]["Notice ID List"]).Split('|').Length.ToString();


                        // Builds nine "~"-separated fields: count, button captions, ids, titles,
                        // notice text, action-on-reject, log-off messages, show-checkbox flags and
                        // checkbox labels. For two notices the string starts
                        // "2~Accept|Reject~12|15~…". RepeatOn and SegmentAllowed are left out.
                        strAddendumAndNoticeString = strTotalAddendumAndNoticesToDisplay + "~" + strAccept + "|" + strReject + "~" +
                            Convert.ToString(_dtUserAddendumNotices.Rows[0]["Notice ID List"]) + "~" +
                            Convert.ToString(_dtUserAddendumNotices.Rows[0]["Notice Title List"]) + "~" +
                            Convert.ToString(_dtUserAddendumNotices.Rows[0]["Notice List"]) + "~" +
                            Convert.ToString(_dtUserAddendumNotices.Rows[0]["ActionOnRejectList"]) + "~" +
                            Convert.ToString(_dtUserAddendumNotices.Rows[0]["LogOffMessageList"]) + "~" +
                            Convert.ToString(_dtUserAddendumNotices.Rows[0]["ShowCheckBoxList"]) + "~" +
                            Convert.ToString(_dtUserAddendumNotices.Rows[0]["CheckBoxLabelList"]);
                    }
                }
            }
            // ResponseString is set in every case, so callers can read it even when ResponseStatus
            // is false.
            response.ResponseString = strAddendumAndNoticeString;

            return response;
        }
    }
}
