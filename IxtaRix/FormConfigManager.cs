using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using DaldeRel;
using LORVETRO.Constants;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace IxtaRix
{
	/// <summary>
	/// Keeps two form-id lookups in the application cache, both built from one stored procedure
	/// call.
	/// </summary>
	public static class LanteTorFormManager
	{
		/// <summary>
		/// To Create global cache of form config items.
		/// </summary>
		/// <returns></returns>
		public static int CreateFormConfigCache()
		{
			int retVal;
			try
			{
				DataSet dsFormConfig = GetFormConfigFromDb();

				// The first result set holds session types and the second view-state types, so
				// swapping these would fill each cache from the other table.
				CreateSessionMasterCache(dsFormConfig.Tables[0]);
				CreateViewStateMasterCache(dsFormConfig.Tables[1]);

				retVal = 0;
			}
			catch (Exception ex)
			{
				retVal = 1;
				// The failure is flagged for startup and the exception is still rethrown, so
				// callers never receive the value 1.
				CommonMethods.StartUpFlag = 1;
				ErrorLog.WriteLog("LanteTorFormManager.cs", "CreateFormConfigCache", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
				throw;
			}
			return retVal;
		}

		private static void CreateViewStateMasterCache(DataTable dtViewStateMaster)
		{
			try
			{
				Dictionary<string, int> dtViewState = new Dictionary<string, int>();
				DataRowCollection drcViewState = dtViewStateMaster.Rows;
				foreach (DataRow dr in drcViewState)
				{
					// Keys are trimmed and case-sensitive. A repeated sFormId makes Add throw, and
					// then no cache entry is stored. An nType outside the Int16 range throws
					// OverflowException.
					dtViewState.Add(((string)(dr["sFormId"]).ToString().Trim()), (Int16)Convert.ToInt16(dr["nType"].ToString().Trim()));
				}
				// Cache.Add keeps any existing entry under this key. With no expiration the map
				// stays until it is evicted, and the getters rebuild it when it is gone.
				HttpContext.Current.Cache.Add("ViewStateMaster", dtViewState, null,
					System.Web.Caching.Cache.NoAbsoluteExpiration,
					System.Web.Caching.Cache.NoSlidingExpiration,
					System.Web.Caching.CacheItemPriority.High, null);
			}
			catch (Exception ex)
			{
				ErrorLog.WriteLog("LanteTorFormManager.cs", "CreateViewStateMasterCache", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
				throw;
			}
		}

		private static void CreateSessionMasterCache(DataTable dtSessionMaster)
		{
			try
			{
				Dictionary<string, int> dtSession = new Dictionary<string, int>();
				DataRowCollection drcSession = dtSessionMaster.Rows;
				foreach (DataRow dr in drcSession)
				{
					dtSession.Add(((string)(dr["sFormId"]).ToString().Trim()), (Int16)Convert.ToInt16(dr["nType"].ToString().Trim()));
				}
				HttpContext.Current.Cache.Add("SessionMaster", dtSession, null,
					System.Web.Caching.Cache.NoAbsoluteExpiration,
					System.Web.Caching.Cache.NoSlidingExpiration,
					System.Web.Caching.CacheItemPriority.High, null);
			}
			catch (Exception ex)
			{
				ErrorLog.WriteLog("LanteTorFormManager.cs", "CreateSessionMasterCache", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
				throw;
			}
		}

		/// <summary>
		/// To fetch form config data from database.
		/// </summary>
		/// <returns></returns>
		private static DataSet GetFormConfigFromDb()
		{
			DataSet dsFormConfig = null;

			// Configure the database object.
			try
			{
				Database dbWebAdmin = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true);

				// Configure to fetch data.
				dsFormConfig = (DataSet)(dbWebAdmin.ExecuteDataSet("stp_GetFormConfigDetails"));
				return dsFormConfig;
			}
			catch (Exception ex)
			{
				ErrorLog.WriteLog("LanteTorFormManager.cs", "GetFormConfigFromDb", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
				throw;
			}
		}

		/// <summary>
		/// Method to fetch session type of a form from cache
		/// </summary>
		/// <returns></returns>
		public static int GetSessionTypeFromCache(string strFormId)
		{
			// An unknown form id, a missing map or any exception all give 0.
			int retVal = 0;
			Dictionary<string, int> dtSession = null;
			try
			{
				if ((CommonMethods.CacheCheck("SessionMaster") == false))
				{
					// Rebuilds both maps, not just the session one.
					CreateFormConfigCache();
				}
				dtSession = (Dictionary<string, int>)HttpContext.Current.Cache["SessionMaster"];
				if (dtSession != null)
					if (dtSession.ContainsKey(strFormId))
					{
						retVal = dtSession[strFormId];
					}
			}
			catch (Exception ex)
			{
				retVal = 0;
				ErrorLog.WriteLog("LanteTorFormManager.cs", "GetSessionTypeFromCache", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
			}
			return retVal;
		}

		/// <summary>
		/// Method to fetch view state type of a form from cache
		/// </summary>
		/// <returns></returns>
		public static int GetViewStateTypeFromCache(string strFormId)
		{
			// An unknown form id or a missing map gives 1, but an exception gives 0.
			int retVal = 1;
			Dictionary<string, int> dtViewState = null;
			try
			{
				if ((CommonMethods.CacheCheck("ViewStateMaster") == false))
				{
					CreateFormConfigCache();
				}
				dtViewState = (Dictionary<string, int>)HttpContext.Current.Cache["ViewStateMaster"];
				if (dtViewState != null)
					if (dtViewState.ContainsKey(strFormId))
					{
						retVal = dtViewState[strFormId];
					}
			}
			catch (Exception ex)
			{
				retVal = 0;
				ErrorLog.WriteLog("LanteTorFormManager.cs", "GetViewStateTypeFromCache", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
			}
			return retVal;
		}
	}
}
