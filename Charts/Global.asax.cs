using System;
using LORVETRO;

/// <summary>
/// Start of the chart and RMS web application.
/// </summary>
public class Global : System.Web.HttpApplication
{
    protected void Application_Start(object sender, EventArgs e)
    {
        // Runs once when the application starts, before the first request is handled.
        CommonMethods.ReadDBConnectionStrings();
        CommonMethods.SetManagerVersions();
        ChartCommon.IntialiseChartServer();
        License.VerifyLicense();
    }
}
