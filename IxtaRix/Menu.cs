using System;
using System.Linq;
using System.Web;
using System.Xml;
using DaldeRel;
using LORVETRO.Constants;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data;

namespace IxtaRix
{
	/// <summary>
	/// Builds the trading menu DataSet from the database, limited to the enabled products, and
	/// keeps it in the ASP.NET cache under the key "Menu".
	/// </summary>
	public static class LanteTorMenu
	{
		/// <summary>
		/// To Create  global cache menu items.
		/// </summary>
		/// <returns></returns>
		public static int CreateMenuCache()
		{
			int retVal;
			try
			{
				DataSet dsMenu = GetMenuFromDb();
				// Cache.Add leaves an existing "Menu" entry in place rather than replacing it.
				// With no absolute or sliding expiration, the entry stays until the cache evicts
				// it or the application restarts.
				HttpContext.Current.Cache.Add("Menu", dsMenu, null,
					System.Web.Caching.Cache.NoAbsoluteExpiration,
					System.Web.Caching.Cache.NoSlidingExpiration,
					System.Web.Caching.CacheItemPriority.High, null);
				retVal = 0;
			}
			catch (Exception ex)
			{
				retVal = 1;
				CommonMethods.StartUpFlag = 1;
				ErrorLog.WriteLog("Menu.cs", "CreateMenuCache", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
				throw;
			}
			return retVal;
		}

		/// <summary>
		/// To fetch Menu data from database.
		/// </summary>
		/// <returns></returns>
		internal static DataSet GetMenuFromDb()
		{
			DataSet ds = null;
			try
			{
				Database dbWebAdmin = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true);
				ds = (DataSet)(dbWebAdmin.ExecuteDataSet("stp_GetTradingMenu", CreateProductsAllowedXml()));
			}
			catch (Exception ex)
			{
				ds = null;
				ErrorLog.WriteLog("Menu.cs", "GetMenuFromDb", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
				throw;
			}
			return ds;
		}

		/// <summary>
		/// Method to fetch dataset data from cache
		/// </summary>
		/// <returns></returns>
		public static DataSet GetMenuFromCache()
		{
			DataSet dsMenu = null;
			try
			{
				// The cache is rebuilt on demand when the entry is missing. Any failure here,
				// including a rebuild failure, is logged and swallowed, so callers must handle a
				// null result.
				if ((CommonMethods.CacheCheck("Menu") == false))
				{
					CreateMenuCache();
				}
				dsMenu = (DataSet)HttpContext.Current.Cache["Menu"];
			}
			catch (Exception ex)
			{
				dsMenu = null;
				ErrorLog.WriteLog("Menu.cs", "GetMenuFromCache", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
			}
			return dsMenu;
		}

		/// <summary>
		/// Menu should be generated only for the product allowed for the company, this will fetch the 
		/// Xml data of the Product allowed for the Company
		/// </summary>
		/// <returns>Xml string</returns>
		private static string CreateProductsAllowedXml()
		{
			XmlDocument xmlDoc = new XmlDocument();
			try
			{
				// The declaration node goes in first so that InnerXml starts with the XML
				// declaration, ahead of the root element.
				XmlNode xmlNode = xmlDoc.CreateNode(XmlNodeType.XmlDeclaration, "", "");
				xmlDoc.AppendChild(xmlNode);

				XmlNode rootNode = xmlDoc.CreateNode(XmlNodeType.Element, "ProductsAllowed", string.Empty);

				if (GenericConfigManager.TRADING_ACTIVE_STATUS)
					rootNode.AppendChild(CreateElement(xmlDoc, "1"));

				// This product id is added whatever the configuration flags say.
				rootNode.AppendChild(CreateElement(xmlDoc, "0"));	//should be displayed always

				if (GenericConfigManager.MF_ACTIVE_STATUS)
					rootNode.AppendChild(CreateElement(xmlDoc, "2"));

				if (GenericConfigManager.IPO_ACTIVE_STATUS)
					rootNode.AppendChild(CreateElement(xmlDoc, "3"));

				if (GenericConfigManager.PMS_ACTIVE_STATUS)
					rootNode.AppendChild(CreateElement(xmlDoc, "4"));

				if (GenericConfigManager.PG_ACTIVE_STATUS)
					rootNode.AppendChild(CreateElement(xmlDoc, "6"));

				if (GenericConfigManager.ALERTS_ACTIVE_STATUS)
					rootNode.AppendChild(CreateElement(xmlDoc, "9"));

				if (GenericConfigManager.DPGATEWAY_ACTIVE_STATUS)
					rootNode.AppendChild(CreateElement(xmlDoc, "10"));

				// The root is attached only after all its children are built. A failure partway
				// through therefore never leaves a partial list in the document.
				xmlDoc.AppendChild(rootNode);
			}
			catch (Exception)
			{
				// Any failure clears the whole document, so no partial product list is sent to the
				// procedure.
				xmlDoc.RemoveAll();
			}
			return xmlDoc.InnerXml;
		}

		/// <summary>
		/// Method to Create xml element for a XmlDocument
		/// </summary>
		/// <param name="xmlDoc">XmlDocument</param>
		/// <param name="strAttributeValue">Attribute value</param>
		/// <returns>XmlElement</returns>
		private static XmlElement CreateElement(XmlDocument xmlDoc, string strAttributeValue)
		{
			XmlElement retElement = null;
			try
			{
				retElement = xmlDoc.CreateElement("Product");
				retElement.Attributes.Append(CommonMethods.CreateXmlAttribute(xmlDoc, "ProductId", strAttributeValue));
			}
			catch (Exception)
			{
				// On failure this clears the caller's document and returns null.
				xmlDoc.RemoveAll();
			}
			return retElement;
		}
	}
}
