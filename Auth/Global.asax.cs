/*
 * Handles ASP.NET application and session events, and only startup does any work. It passes the
 * server name from the current request, then loads configuration from a file under the
 * application's physical root. Message data and cipher rules follow, all feeding shared static
 * state for later requests.
 */
using System;
using System.Data;

using AuthConstants;

namespace ASP
{
	public class global_asax : System.Web.HttpApplication
	{
		protected System.Web.Profile.DefaultProfile Profile 
		{
		    get 
			{                return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));            }        
		}

		protected void Application_Start(Object sender, EventArgs e)
		{
			ErrorLog.GetServerName(System.Web.HttpContext.Current.Request.ServerVariables["SERVER_NAME"]);

            // Both configuration managers read the same file path; the second call also passes
            // "12".
            ConfigManager.PopulateConfigParamsFromDB(System.Web.HttpContext.Current.Request.PhysicalApplicationPath + "SingleConStrings.DAT");
			DaldeRel.GenericConfigManager.PopulateConfigParamsFromDB(System.Web.HttpContext.Current.Request.PhysicalApplicationPath + "SingleConStrings.DAT", "12");

			MsgMaster.LoadMsgMaster();
			
			CachECipherGrid.ECipherGrid.AutoSendCipher();

			// Cache the E-Cipher rules
			ECipher.ECipher myE = new ECipher.ECipher();
			DataSet dsResult = myE.LoadECipherRules();
			// Keeps only the first table of the result, or null when the result is null or has no
			// tables, so readers of the rules must handle null.
			ConfigManager.ECipherRulesData  = (dsResult != null && dsResult.Tables.Count > 0) ? dsResult.Tables[0] : null;

		}
	
		protected void Application_End(Object sender, EventArgs e)
		{
		}
		
		protected void Application_Error(Object sender, EventArgs e)
		{
		}
		
		protected void Session_Start(Object sender, EventArgs e)
		{
		}
		
		protected void Session_End(Object sender, EventArgs e)
		{
		}
		
	}
}
