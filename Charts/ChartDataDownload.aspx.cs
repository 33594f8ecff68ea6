/*
 * Answers a chart client request with a single string passed through
 * LORVETRO.ChartCommon.EncodeToBase64. It picks a chart template: the user's own template when
 * SingleInterface is 1 and one exists, otherwise DEFAULTCHARTTEMPLATE. It loads that template's
 * chart rows and builds a '|'-separated list of key=value settings. The first row supplies the
 * general and FTP settings. Segment entries come either from all template rows, filtered against
 * the shared ChartSegInfo list, or from that list alone, depending on ServerSettings. Failures are
 * logged and yield an empty or partial body instead of an error page.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;

public class ChartDataDownload : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {
    public ChartDataDownload() {
    }
    private int intFrontEndType;
    private int iSingleInterface;
    private int nServerSettings;

    private string strUserId = "";

    private string strGroupId = "";

    private string strOCUserId = "";

    protected void Page_Load(object sender, EventArgs e) {
        try {
            // Must run before anything is formatted, because both segment formatters read the
            // static ChartSegInfo list that this fills.
            ChartSegInfo.BuildChartSegInfo();
            // Missing query values become "" here. Of these three ids, only strUserId is passed
            // on, as the parameter of the template lookup.
            strUserId = string.IsNullOrEmpty(Request["UserId"]) ? "" : Request["UserId"];
            strGroupId = string.IsNullOrEmpty(Request["GroupId"]) ? "" : Request["GroupId"];
            strOCUserId = string.IsNullOrEmpty(Request["OCUserId"]) ? "" : Request["OCUserId"];
            intFrontEndType = string.IsNullOrEmpty(Request["nFrontEndType"]) ? 0 : Convert.ToInt32(Request["nFrontEndType"]);
            // SingleInterface defaults to 1, so the per-user template lookup is the default. A
            // non-numeric value in any of these three parameters makes Convert.ToInt32 throw, and
            // the catch below writes an empty body.
            iSingleInterface = string.IsNullOrEmpty(Request["SingleInterface"]) ? 1 : Convert.ToInt32(Request["SingleInterface"]);
            nServerSettings = string.IsNullOrEmpty(Request["ServerSettings"]) ? 0 : Convert.ToInt32(Request["ServerSettings"]);
            Microsoft.Practices.EnterpriseLibrary.Data.Database dbODINConfig = Microsoft.Practices.EnterpriseLibrary.Data.DatabaseFactory.CreateDatabase(DaldeRel.GenericConfigManager.ODINCONFIG_CONN_STRING, true);
            DataSet dsData = new DataSet();
            string strTemplateID = string.Empty;
            if (iSingleInterface == 1) {
                // ExecuteDataSet runs the named stored procedure with strUserId as its parameter
                // value. The first row's sTemplateId is used as the template.
                dsData = dbODINConfig.ExecuteDataSet("stp_GetUserTemplateDetails", strUserId);
                if (dsData != null && dsData.Tables.Count > 0 && dsData.Tables[0].Rows.Count > 0) {
                    strTemplateID = Convert.ToString((dsData.Tables[0].Rows[0]["sTemplateId"]));
                } else {
                    // A user with no template row falls back to the default template, as the
                    // non-single-interface case does.
                    strTemplateID = "DEFAULTCHARTTEMPLATE";
                }
            } else {
                strTemplateID = "DEFAULTCHARTTEMPLATE";
            }
            dsData = LoadChartDetails(dbODINConfig, strTemplateID);
            if (dsData != null && dsData.Tables.Count > 0 && dsData.Tables[0].Rows.Count > 0) {
                // Only the first row feeds the header fields. FormatChartConfig later walks every
                // row of the same table.
                System.Data.DataRow drData = dsData.Tables[0].Rows[0];
                BuildChartDetailResponse(dbODINConfig, dsData, drData, nServerSettings);
            } else {
                // An empty template yields an empty body, not an encoded empty string.
                Response.Write("");
            }
        } catch (System.Exception ex) {
            Response.Write("");
            DaldeRel.ErrorLog.WriteLog("ChartDataDownload.aspx", "Page_Load", DaldeRel.GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }
    
    /// <summary>
    /// Returns the empty DataSet created here when the procedure call fails. It has no tables, so
    /// Page_Load's Tables.Count check treats it like "no rows".
    /// </summary>
    private System.Data.DataSet LoadChartDetails(Microsoft.Practices.EnterpriseLibrary.Data.Database dbODINConfig, string strTemplateId) {
        DataSet dsData = new DataSet();
        try {
            dsData = dbODINConfig.ExecuteDataSet("stp_GetDefaultChartDetails", strTemplateId);
        } catch (System.Exception ex) {
            DaldeRel.ErrorLog.WriteLog("ChartDataDownload.aspx", "LoadChartDetails", DaldeRel.GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
        
        return dsData;
    }
    
    /// <summary>
    /// Writes the header fields in a fixed order, with flags as "0"/"1", for example
    /// "DataMode=&lt;id&gt;|AllowManualDownload=1|...|FTPPassword=&lt;value&gt;|". The segment
    /// entries follow. Response.Write sits outside the try, so an exception still sends whatever
    /// had been appended before it.
    /// </summary>
    private void BuildChartDetailResponse(Microsoft.Practices.EnterpriseLibrary.Data.Database dbODINConfig, DataSet dsData, DataRow drData, int nServerSettings) {
        System.Text.StringBuilder sbBuffer = new System.Text.StringBuilder();
        try {
            sbBuffer.Append("DataMode").Append("=").Append(GetDataDownloadMode(dbODINConfig, Convert.ToString(drData["sDataDnlMode"]), dsData, drData)).Append("|");
            sbBuffer.Append("AllowManualDownload").Append("=").Append(RevaluateBoolVal(Convert.ToString(drData["sAllowManDataDwnld"]))).Append("|");
            sbBuffer.Append("AllowModeChange").Append("=").Append(RevaluateBoolVal(Convert.ToString(drData["sChngDataDwnldMode"]))).Append("|");
            sbBuffer.Append("URL").Append("=").Append(Convert.ToString(drData["sChartURL"])).Append("|");
            sbBuffer.Append("AllowIDContinous").Append("=").Append(RevaluateBoolVal(Convert.ToString(drData["sIntraContns"]))).Append("|");
            sbBuffer.Append("AllowEODContinous").Append("=").Append(RevaluateBoolVal(Convert.ToString(drData["sHistoricContns"]))).Append("|");
            sbBuffer.Append("FTPServer").Append("=").Append(Convert.ToString(drData["sChartFTPServerName"])).Append("|");
            sbBuffer.Append("FTPBasePath").Append("=").Append(Convert.ToString(drData["sChartFTPBasePath"])).Append("|");
            sbBuffer.Append("FTPUser").Append("=").Append(Convert.ToString(drData["sChartFTPUserName"])).Append("|");
            sbBuffer.Append("FTPPort").Append("=").Append(Convert.ToString(drData["sChartFTPPort"])).Append("|");
            // The stored FTP password value is passed through LORVETRO.ChartCommon.DecodeToBase64
            // before being added.
            sbBuffer.Append("FTPPassword").Append("=").Append(LORVETRO.ChartCommon.DecodeToBase64(Convert.ToString(drData["sChartFTPPwd"])));
            // This separator is always appended, so the header ends with '|' even when no segment
            // entries follow.
            sbBuffer.Append("|");
            // 0 builds segments from the template rows, capped by the config limits. Any other
            // value lists every configured segment with its config limits as they are.
            if (nServerSettings == 0) {
                sbBuffer.Append(FormatChartConfig(dsData, dbODINConfig));
            } else {
                sbBuffer.Append(FormatChartConfigLic());
            }
        } catch (System.Exception ex) {
            DaldeRel.ErrorLog.WriteLog("ChartDataDownload.aspx", "BuildChartDetailResponse", DaldeRel.GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
        
        Response.Write(LORVETRO.ChartCommon.EncodeToBase64(sbBuffer.ToString()));
    }
    
    /// <summary>
    /// For each template row, resolves the row's chart data type id, then emits one entry per
    /// matching segment. A row with nMapSegID "0" expands to every id in the comma-separated
    /// FTP_CHARTS_SEGMENTS_ALLOWED that has a ChartSegInfo record. Any other id maps to that one
    /// segment. A segment is kept only if its DataType contains the row's type and the matching
    /// flag is "Y". For example, a row of type "2" matches a segment with DataType "21" but not one
    /// with "1".
    /// </summary>
    private string FormatChartConfig(DataSet dsData, Microsoft.Practices.EnterpriseLibrary.Data.Database dbODINConfig) {
        System.Text.StringBuilder sbBuffer = new System.Text.StringBuilder();
        try {
            for (int i = 0; i <= (dsData.Tables[0].Rows.Count - 1); i++) {
                DataRow drChartData = dsData.Tables[0].Rows[i];
                string chrtDataType = GetChartDataType(dbODINConfig, Convert.ToString(drChartData["sDataType"]), dsData, drChartData);
                if (Convert.ToString(drChartData["nMapSegID"]) == "0") {
                    // Segment ids that are allowed here but have no parsed ChartSegInfo entry are
                    // skipped silently.
                    string[] exchList = DaldeRel.ConfigManager.FTP_CHARTS_SEGMENTS_ALLOWED.Split(',');
                    for (int j = 0; j < exchList.Length; j++) {
                        ChartSegInfo chrtSeg = ChartSegInfo.chrtSeg.FirstOrDefault(s => s.MapSegId == exchList[j]);
                        if (chrtSeg != null) {
                            if (chrtSeg.EOD == "Y" || chrtSeg.Intraday == "Y") {
                                if (chrtSeg.DataType.Contains(chrtDataType)) {
                                    if (chrtDataType == "1" && chrtSeg.Intraday == "N") {
                                        continue;
                                    }
                                    if (chrtDataType == "2" && chrtSeg.EOD == "N") {
                                        continue;
                                    }
                                    // Puts '|' between entries, so several segments from one "0"
                                    // row, and entries from different rows, are all separated.
                                    if (sbBuffer.Length > 0) {
                                        sbBuffer.Append("|");
                                    }
                                    sbBuffer.Append("Segment=");
                                    // Inside an entry, fields are separated by '#' and each name
                                    // is separated from its value by '$'. The helper appends the
                                    // remaining fields, ending without a trailing '#'.
                                    sbBuffer.Append("SegmentID$" + exchList[j] + "#");
                                    FormChartConfigForAllSeg(dbODINConfig, sbBuffer, drChartData, chrtDataType, chrtSeg, dsData);
                                }
                            }
                        }
                    }
                } else {
                    ChartSegInfo chrtSeg = ChartSegInfo.chrtSeg.FirstOrDefault(s => s.MapSegId == Convert.ToString(drChartData["nMapSegID"]));
                    if (chrtSeg != null) {
                        if (chrtSeg.EOD == "Y" || chrtSeg.Intraday == "Y") {
                            if (chrtSeg.DataType.Contains(chrtDataType)) {
                                if (chrtDataType == "1" && chrtSeg.Intraday == "N") {
                                    continue;
                                }
                                if (chrtDataType == "2" && chrtSeg.EOD == "N") {
                                    continue;
                                }
                                // Because each non-zero row appends at most one entry, a non-empty
                                // buffer already implies a previous entry. The i > 0 check does
                                // not change which separators are written.
                                if (i > 0 && sbBuffer.Length > 0) {
                                    sbBuffer.Append("|");
                                }
                                sbBuffer.Append("Segment=");
                                sbBuffer.Append("SegmentID$" + Convert.ToString(drChartData["nMapSegID"]) + "#");
                                FormChartConfigForAllSeg(dbODINConfig, sbBuffer, drChartData, chrtDataType, chrtSeg, dsData);
                            }
                        }
                    }
                }
            }
        } catch (System.Exception ex) {
            // Returns the entries built before the failure, for example when trading-day values
            // are not numeric, so the response carries partial segment data.
            DaldeRel.ErrorLog.WriteLog("ChartDataDownload.aspx", "FormatChartConfig", DaldeRel.GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            return sbBuffer.ToString();
        }
        
        return sbBuffer.ToString();
    }
    
    /// <summary>
    /// Lists every cached segment without consulting the template. A segment with DataType "21"
    /// becomes two entries, EOD ("2") first and then intraday ("1"). Any other DataType is passed
    /// as is. For example, cached DataTypes "21" and "1" produce three entries.
    /// </summary>
    private string FormatChartConfigLic() {
        System.Text.StringBuilder sbBuffer = new System.Text.StringBuilder();
        try {
            for (int i = 0; i <= ChartSegInfo.chrtSeg.Count - 1; i++) {
                // Adds '|' before every segment after the first. The '|' inside the "21" branch
                // separates that segment's two entries.
                if (i > 0 && sbBuffer.Length > 0) {
                    sbBuffer.Append("|");
                }
                ChartSegInfo addnInfo = ChartSegInfo.chrtSeg[i];
                if (addnInfo.DataType == "21") {
                    FormChartConfigLicForAllSeg(sbBuffer, addnInfo, "2");
                    sbBuffer.Append("|");
                    FormChartConfigLicForAllSeg(sbBuffer, addnInfo, "1");
                } else {
                    FormChartConfigLicForAllSeg(sbBuffer, addnInfo, addnInfo.DataType);
                }
            }
        } catch (System.Exception ex) {
            DaldeRel.ErrorLog.WriteLog("ChartDataDownload.aspx", "FormatChartConfigLic", DaldeRel.GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            return sbBuffer.ToString();
        }
        
        return sbBuffer.ToString();
    }
    
    /// <summary>
    /// Appends the data-type-specific fields of one entry. Each day count is the smaller of the
    /// segment's configured limit and the template's requested value. Any type other than "2" takes
    /// the intraday branch.
    /// </summary>
    private void FormChartConfigForAllSeg(Microsoft.Practices.EnterpriseLibrary.Data.Database dbODINConfig, System.Text.StringBuilder sb, DataRow drChartData, string chrtDataType, ChartSegInfo addnInfo, DataSet dsData) {
        sb.Append("DataType$" + chrtDataType + "#");

        if (chrtDataType == "2") {
            int EODDaysAllowed = Convert.ToInt32(addnInfo.EODTradeDays);
            int EODDaysRequested = Convert.ToInt32(drChartData["sTradingDays"]);
            // Example: allowed 30 and requested 100 gives TRDays$30. Allowed 100 and requested 30
            // gives TRDays$30. When the two are equal, the allowed value is written, which is the
            // same number.
            if (EODDaysAllowed > EODDaysRequested){
                sb.Append("TRDays$" + Convert.ToString(EODDaysRequested) + "#");
            } else {
                sb.Append("TRDays$" + Convert.ToString(EODDaysAllowed) + "#");
            }
            // EOD entries carry no tick-day or compression values, so both are "NA".
            sb.Append("AllTicksDays$NA#");
            sb.Append("IDCompression$NA");
        } else {
            int IntraDaysAllowed = Convert.ToInt32(addnInfo.IntraTradeDays);
            int IntraDaysRequested = Convert.ToInt32(drChartData["sTradingDays"]);
            int TickDaysRequested = Convert.ToInt32(drChartData["sTickDataDays"]);
            int RequestedDaystouseforTickteck = 0;

            // The intraday day count is capped first. Tick days are then capped by that result, so
            // AllTicksDays never exceeds TRDays.
            if (IntraDaysAllowed > IntraDaysRequested) {
                RequestedDaystouseforTickteck = IntraDaysRequested;
                sb.Append("TRDays$" + Convert.ToString(IntraDaysRequested) + "#");
            } else {
                RequestedDaystouseforTickteck = IntraDaysAllowed;
                sb.Append("TRDays$" + Convert.ToString(IntraDaysAllowed) + "#");
            }
            // Example: IntraTradeDays 10, sTradingDays 15 and sTickDataDays 20 give TRDays$10 and
            // AllTicksDays$10. With sTickDataDays 3, AllTicksDays$3 is written.
            if (TickDaysRequested > RequestedDaystouseforTickteck) {
                sb.Append("AllTicksDays$" + Convert.ToString(RequestedDaystouseforTickteck) + "#");
            } else {
                sb.Append("AllTicksDays$" + Convert.ToString(TickDaysRequested) + "#");
            }
            sb.Append("IDCompression$" + GetCompressionMode(dbODINConfig, Convert.ToString(drChartData["sCompressMode"]), dsData, drChartData));
        }
    }
    
    /// <summary>
    /// Builds an entry from config values alone. Days are written exactly as configured with no
    /// cap, and the tick and compression fields are always "NA".
    /// </summary>
    private void FormChartConfigLicForAllSeg(StringBuilder sb ,ChartSegInfo addnInfo ,string sDataType) {
        sb.Append("Segment=");
        sb.Append("SegmentID$" + addnInfo.MapSegId + "#");
        sb.Append("DataType$" + sDataType + "#");
        if (sDataType == "2") {
            sb.Append("TRDays$" + addnInfo.EODTradeDays + "#");
        } else {
            sb.Append("TRDays$" + addnInfo.IntraTradeDays + "#");
        }
        sb.Append("AllTicksDays$NA#");
        sb.Append("IDCompression$NA");
    }
    
    /// <summary>
    /// Matches only the exact, case-sensitive text "True" and returns "1". Anything else, such as
    /// "true", "1" or an empty string from a null column, returns "0".
    /// </summary>
    private string RevaluateBoolVal(string strValue) {
        if (!strValue.Equals("True")) {
            return "0";
        }
        return "1";
    }
    
    /// <summary>
    /// Uses the nDataModeId column directly when the result set includes it. Otherwise it looks the
    /// id up with stp_GetDataDownloadMode from the row's mode text. A failed lookup is logged and
    /// returns "".
    /// </summary>
    private string GetDataDownloadMode(Microsoft.Practices.EnterpriseLibrary.Data.Database dbODINConfig, string strDownldMode, DataSet dsData, DataRow drData) {
        string strDnldModeID = string.Empty;
        try {
            if (dsData.Tables[0].Columns.Contains("nDataModeId")) {
                strDnldModeID = Convert.ToString(drData["nDataModeId"]);
            } else {
                strDnldModeID = Convert.ToString(dbODINConfig.ExecuteScalar("stp_GetDataDownloadMode", strDownldMode));
            }
        } catch (System.Exception ex) {
            DaldeRel.ErrorLog.WriteLog("ChartDataDownload.aspx", "GetDataDownloadMode", DaldeRel.GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
        return strDnldModeID;
    }
    
    /// <summary>
    /// Works like GetDataDownloadMode, but for the nDataTypeId column and stp_GetChartDataType. An
    /// empty result matches no segment DataType ("" is contained in any string, but "" is neither
    /// "1" nor "2").
    /// </summary>
    private string GetChartDataType(Microsoft.Practices.EnterpriseLibrary.Data.Database dbODINConfig, string strChartDataType, DataSet dsData, DataRow drData) {
        string strChartDataID = string.Empty;
        try {
            if (dsData.Tables[0].Columns.Contains("nDataTypeId")) {
                strChartDataID = Convert.ToString(drData["nDataTypeId"]);
            } else {
                strChartDataID = Convert.ToString(dbODINConfig.ExecuteScalar("stp_GetChartDataType", strChartDataType));
            }
        } catch (System.Exception ex) {
            DaldeRel.ErrorLog.WriteLog("ChartDataDownload.aspx", "GetChartDataType", DaldeRel.GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
        return strChartDataID;
    }
    
    /// <summary>
    /// Prefers the sMins column and otherwise calls stp_GetCompressionMode with the row's
    /// sCompressMode. The result becomes the IDCompression value, or "" when the lookup fails.
    /// </summary>
    private string GetCompressionMode(Microsoft.Practices.EnterpriseLibrary.Data.Database dbODINConfig, string strCompressMode, DataSet dsData, DataRow drData) {
        string strMin = string.Empty;
        try {
            if (dsData.Tables[0].Columns.Contains("sMins")) {
                strMin = Convert.ToString(drData["sMins"]);
            } else {
                strMin = Convert.ToString(dbODINConfig.ExecuteScalar("stp_GetCompressionMode", strCompressMode));
            }
        } catch (System.Exception ex) {
            DaldeRel.ErrorLog.WriteLog("ChartDataDownload.aspx", "GetCompressionMode", DaldeRel.GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
        return strMin;
    }
}
