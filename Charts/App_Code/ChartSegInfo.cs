/*
 * Parses the chart segment setting DaldeRel.ConfigManager.FTP_CHARTS_SEGMENTS_INFO into a static
 * list of per-segment records that every caller shares. The list is filled once, and later calls
 * return it unchanged. Entries are separated by '$', and each entry has five '@'-separated fields
 * in this order: segment id, EOD flag, EOD trading days, intraday flag, intraday trading days. For
 * example, "5@Y@30@N@0" gives segment "5" with EOD only.
 */
using System.Collections.Generic;

public class ChartSegInfo {

    public string MapSegId { get; set; }

    public string EOD { get; set; }

    public string Intraday { get; set; }

    public string EODTradeDays { get; set; }

    public string IntraTradeDays { get; set; }

    public string DataType { get; set; }

    /// <summary>
    /// Shared by all requests and also used as the lock object. It is filled only while it is
    /// empty, so it is never rebuilt after the first successful or partial parse.
    /// </summary>
    public static List<ChartSegInfo> chrtSeg = new List<ChartSegInfo>();

    public static List<ChartSegInfo> BuildChartSegInfo() {
        ChartSegInfo addnInfo = null;
        try {
            // The lock and the Count check inside it make sure concurrent first requests parse the
            // setting once, not once each. Without them the list would get duplicate entries.
            lock (chrtSeg) {
            if (chrtSeg.Count == 0) {
                string strChartAddnInfo = DaldeRel.ConfigManager.FTP_CHARTS_SEGMENTS_INFO;
                string[] arrChartAddnInfo = strChartAddnInfo.Split('$');
                string[] arrMapSegBreakdown = null;
                for (int i = 0; i <= arrChartAddnInfo.Length - 1; i++) {
                    arrMapSegBreakdown = arrChartAddnInfo[i].Split('@');
                    addnInfo = new ChartSegInfo();
                    addnInfo.MapSegId = arrMapSegBreakdown[0];
                    addnInfo.EOD = arrMapSegBreakdown[1];
                    // EOD adds "2" before intraday adds "1". So both flags "Y" give "21", EOD only
                    // gives "2", intraday only gives "1", and neither leaves DataType null.
                    if (addnInfo.EOD == "Y") {
                        addnInfo.DataType += "2";
                    }
                    addnInfo.EODTradeDays = arrMapSegBreakdown[2];
                    addnInfo.Intraday = arrMapSegBreakdown[3];
                    if (addnInfo.Intraday == "Y") {
                        addnInfo.DataType += "1";
                    }
                    addnInfo.IntraTradeDays = arrMapSegBreakdown[4];
                    chrtSeg.Add(addnInfo);
                }
            }
            }
        } catch (System.Exception ex) {
            // If an entry has fewer than five fields, the exception is logged here. Entries added
            // before it stay in the list and, because Count is then non-zero, are reused as they
            // are.
            DaldeRel.ErrorLog.WriteLog("ChartDataDownload.aspx", "BuildChartSegInfo", DaldeRel.GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
        return chrtSeg;
    }
}
