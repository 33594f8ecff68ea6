/*
 * Loads, saves, removes and renames per-user scrip profiles through stored procedures, using
 * Enterprise Library Database objects created from connection names. The database-backed
 * constructors map the first result table into Scrip objects through GetProfileScripList, take
 * IsDefault from an optional second table and attach a Template. Save writes the scrips as XML
 * together with the template settings, and also writes to a second database named by
 * GenericConfigManager.WEBADMIN_CONN_STRING. Static helpers return raw DataSets for profile lists
 * and predefined index portfolios. Most methods catch every exception and report failure as null
 * or 1 instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data;
using System.Data.Common;
using DaldeRel;
namespace IxtaRix
{
    /// <summary>
    /// Represents the Profile objects of AutoTrader.
    /// </summary>
    [Serializable]
    public class Profile
    {
        #region Private Members
        private string strProfileId;
        private string strProfileName;
        private bool blnIsDefault;
        private Template objTemplateHnd;
        private List<Scrip> lstScripList;
        /// <summary>
        /// Backs ScripList. Only the parameterless constructor starts it as an empty collection.
        /// The other constructors leave it null when the database lookup or the row mapping fails,
        /// and Save then fails at its count check.
        /// </summary>
        private Collection<Scrip> colScripList;
        private string strUserCode;
        private string strConn;
        #endregion
        
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="Profile"/> class.
        /// </summary>
        /// <param name="sConn">The s conn.</param>
        public Profile(string sConn) { strConn = sConn; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Profile"/> class.
        /// </summary>
        public Profile() 
        {
            // Gives a non-null, empty ScripList. Save on such a profile writes nothing unless
            // scrips are added first.
            ScripList = new Collection<Scrip>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Profile"/> class.
        /// </summary>
        /// <param name="strOCProfileConn">The str OC profile conn.</param>
        /// <param name="strProfileId">The str profile id.</param>
        /// <param name="strProfileName">Name of the string profile.</param>
        /// <param name="strUserCode">The str user code.</param>
        public Profile(string strOCProfileConn, string strProfileId, string strProfileName, string strUserCode)
        {
            ProfileId = strProfileId;
            ProfileName = strProfileName;
            UserCode = strUserCode;
            // GetProfileDetailsFromDb returns null on any failure. Otherwise it returns at most
            // two tables: the scrip rows with a non-empty Symbol, then an optional table whose
            // first row holds the default ProfileId. A null result skips both steps below, leaving
            // ScripList null and IsDefault false.
            DataSet dsProfileDetails = GetProfileDetailsFromDb(strUserCode, strProfileId, strOCProfileConn);
            if (dsProfileDetails != null)
            {
                if (dsProfileDetails.Tables.Count >= 1)
                {
                    // GetProfileScripList returns null if any row fails to map, so ScripList can
                    // be null even when the query succeeded.
                    ScripList = GetProfileScripList(dsProfileDetails.Tables[0]);
                }
                // With only one table, IsDefault is not assigned and stays false.
                if (dsProfileDetails.Tables.Count == 2)
                {
                    string strProfileID = string.Empty;
                    if (dsProfileDetails.Tables[1].Rows.Count > 0)
                        strProfileID = dsProfileDetails.Tables[1].Rows[0]["ProfileId"].ToString();
                    // Both ids are trimmed before comparing, so "5" and " 5 " match. An empty
                    // second table leaves strProfileID empty, so IsDefault becomes false unless
                    // the given id is blank. A null strProfileId throws here, and this constructor
                    // has no catch.
                    if (strProfileId.Trim() == strProfileID.Trim())
                    {
                        IsDefault = true;
                    }
                    else
                    {
                        IsDefault = false;
                    }
                }
            }
             // Runs even when the details lookup failed, so every instance from this constructor
             // gets a Template built from the user code, the string "3" and the profile name.
             TemplateHnd = new Template(strOCProfileConn, strUserCode, "3", strProfileName);
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="Profile"/> class.
        /// </summary>
        /// <param name="strOCProfileConn">The str OC profile conn.</param>
        /// <param name="strProfileId">The str profile id.</param>
        /// <param name="strProfileName">Name of the string profile.</param>
        /// <param name="strUserCode">The str user code.</param>
        /// <param name="strTempName">Name of the string temp.</param>
        public Profile(string strOCProfileConn, string strProfileId, string strProfileName, string strUserCode, string strTempName)
        {
            ProfileId = strProfileId;
            ProfileName = strProfileName;
            UserCode = strUserCode;
            // Loading and the default check are the same as in the four-argument constructor; only
            // the Template overload at the end differs, taking the template name and two false
            // flags.
            DataSet dsProfileDetails = GetProfileDetailsFromDb(strUserCode, strProfileId, strOCProfileConn);
            if (dsProfileDetails != null)
            {
                if (dsProfileDetails.Tables.Count >= 1)
                {
                    ScripList = GetProfileScripList(dsProfileDetails.Tables[0]);
                }
                if (dsProfileDetails.Tables.Count == 2)
                {
                    string strProfileID = string.Empty;
                    if (dsProfileDetails.Tables[1].Rows.Count > 0)
                        strProfileID = dsProfileDetails.Tables[1].Rows[0]["ProfileId"].ToString();
                    if (strProfileId.Trim() == strProfileID.Trim())
                    {
                        IsDefault = true;
                    }
                    else
                    {
                        IsDefault = false;
                    }
                }
            }
            TemplateHnd = new Template(strOCProfileConn, strUserCode, 3, strProfileName, strTempName, false, false);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Profile"/> class.
        /// </summary>
        /// <param name="strOCProfileConn">The str OC profile conn.</param>
        /// <param name="strProfileId">The str profile id.</param>
        /// <param name="strProfileName">Name of the string profile.</param>
        public Profile(string strOCProfileConn, string strProfileId, string strProfileName)
        {
            ProfileId = strProfileId;
            ProfileName = strProfileName;
            // Reads a system profile by name and numeric id without a user code. The returned
            // table is mapped as it stands, without the empty-Symbol filter that
            // GetProfileDetailsFromDb applies, and IsDefault is never set, so it stays false.
            DataTable dtSystemProfileDetails = GetSystemProfileDetailsFromDb(strProfileName, strProfileId, strOCProfileConn);
            if (dtSystemProfileDetails != null)
            {
                ScripList = GetProfileScripList(dtSystemProfileDetails);
            }
            // UserCode is never assigned in this constructor, so the Template receives null as the
            // user code.
            TemplateHnd = new Template(strOCProfileConn, strUserCode, 3, false, false);
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets or sets the profile id.
        /// </summary>
        /// <value>The profile id.</value>
        public string ProfileId
        {
            get { return strProfileId; }
            set { strProfileId = value; }
        }

        /// <summary>
        /// Gets or sets the name of the profile.
        /// </summary>
        /// <value>The name of the profile.</value>
        public string ProfileName
        {
            get { return strProfileName; }
            set { strProfileName = value; }
        }

        /// <summary>
        /// Gets or sets the user code.
        /// </summary>
        /// <value>The user code.</value>
        public string UserCode
        {
            get { return strUserCode; }
            set { strUserCode = value; }
        }

        /// <summary>
        /// Gets or sets the scrip list.
        /// </summary>
        /// <value>The scrip list.</value>
        public Collection<Scrip> ScripList
        {
            get { return this.colScripList; }
            set { this.colScripList = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is default.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is default; otherwise, <c>false</c>.
        /// </value>
        public bool IsDefault
        {
            get { return this.blnIsDefault; }
            set { this.blnIsDefault = value; }
        }

        /// <summary>
        /// Gets or sets the template hnd.
        /// </summary>
        /// <value>The template hnd.</value>
        public Template TemplateHnd
        {
            get { return this.objTemplateHnd; }
            set { this.objTemplateHnd = value; }
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Saves Profile Object with Scrip And Template Properties.
        /// </summary>
        /// <param name="strOCConn">
        /// Connection For Profile Database.
        /// </param>
        /// <returns>
        /// 0 On Success , 1 On Failure
        /// </returns>
        /// <remarks>Saves PortFolio On DB On Level Of Scrip And Template.</remarks>        
        public int Save(string strOCConn)
        {
            int iRetVal = 0;
            try
            {
                string strUserCode = this.UserCode;
                string strScripXml = "";
                // ProfileId must parse as an int, and ProfileName and TemplateHnd must be
                // non-null. Any failure here or in the database calls below is logged and turns
                // into the return value 1 instead of an exception.
                int iProfileId = Convert.ToInt32(this.ProfileId);
                string strProfileName = this.ProfileName.ToUpper();
                char chProfileDefaultStatus = 'D';
                char chTemplateDefaultStatus = '0';
                string strTemplateName = this.TemplateHnd.TemplateName;
                // Overwrites ColumnProfileID with 3 on the shared Template object before it is
                // sent to both databases. The change stays on TemplateHnd after Save returns.
                this.TemplateHnd.ColumnProfileID = 3;
                int iTempDefaultStatus;
                // The profile default flag goes out as 'Y' or 'D'. The template default goes out
                // as the char '1' or '0' to the first procedure and as the string "1" or "0" to
                // the second.
                if (this.IsDefault)
                {
                    chProfileDefaultStatus = 'Y';
                }
                else
                {
                    chProfileDefaultStatus = 'D';
                }
                if (this.TemplateHnd.IsDefault)
                {
                    chTemplateDefaultStatus = '1';
                    iTempDefaultStatus = 1;
                }
                else
                {
                    chTemplateDefaultStatus = '0';
                    iTempDefaultStatus = 0;
                }
                Collection<Scrip> objScripList = this.ScripList;
                // The profile database is named by strOCConn, and the web-admin database comes
                // from GenericConfigManager.WEBADMIN_CONN_STRING. Both are created before the
                // scrip count check.
                Database objDatabase = DatabaseFactory.CreateDatabase(strOCConn, true);
                Database objDatabase1 = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true);
                // An empty ScripList writes nothing and Save still returns 0. A null ScripList
                // throws here and returns 1.
                if (objScripList.Count > 0)
                {
                    // The whole scrip collection is turned into one XML string and stored in the
                    // same call as the template settings.
                    strScripXml = CommonMethods.CreateScripXml(objScripList, 7);
                    objDatabase.ExecuteNonQuery("stp_SaveProfileTempDetails"
                                                    , strUserCode
                                                    , strProfileName
                                                    , iProfileId
                                                    , strTemplateName
                                                    , chProfileDefaultStatus
                                                    , strScripXml
                                                    , this.TemplateHnd.ColumnProfileID
                                                    , this.TemplateHnd.AssignedColumns
                                                    , this.TemplateHnd.SortColumnId
                                                    , this.TemplateHnd.AssignedProfiles
                                                    , chTemplateDefaultStatus);

                    // A template name of "-1" skips both web-admin writes, so only the profile
                    // procedure runs. No transaction is opened here, so if a later call fails, the
                    // earlier writes stay in place while Save returns 1.
                    if (strTemplateName != "-1")
                        objDatabase1.ExecuteNonQuery("stp_WASetTemplateDetails"
                                                        , this.TemplateHnd.ColumnProfileID
                                                        , strUserCode
                                                        , strTemplateName
                                                        , this.TemplateHnd.AssignedColumns
                                                        , this.TemplateHnd.SortColumnId
                                                        , this.TemplateHnd.AssignedProfiles
                                                        , iTempDefaultStatus.ToString()
                                                        );

                    if (strTemplateName != "-1")
                        objDatabase1.ExecuteNonQuery("stp_WAInsertUpdateColumnTemplate"
                                                        , strTemplateName
                                                        , strProfileName
                                                        , strUserCode
                                                        );
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("GatewayManager", "Save()", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                iRetVal = 1;
            }
            return iRetVal;
        }

        /// <summary>
        /// Removes the current profile.
        /// </summary>
        /// <param name="strOCConn">
        /// Connection For Profile Database.
        /// </param>
        /// <returns>
        /// 0 On Success , 1 On Failure
        /// </returns>
        public int Remove(string strOCConn)
        {
            int iRetVal = 0;
            try
            {
                Database objDatabase = DatabaseFactory.CreateDatabase(strOCConn, true);
                // The user code is trimmed and the id converted to int. A null UserCode or a
                // non-numeric ProfileId throws, and like any database error it becomes the return
                // value 1 without logging.
                objDatabase.ExecuteNonQuery("stp_RemoveCurrentProfileRevamp", UserCode.ToString().Trim(),
                                            Convert.ToInt32(ProfileId), 0,0, 'N');
            }
            catch (Exception)
            {
                iRetVal = 1;
            }
            return iRetVal;
        }

        /// <summary>
        /// Gets the profile template.
        /// </summary>
        /// <param name="strOCConnection">The str OC connection.</param>
        /// <param name="strUserCode">The str user code.</param>
        /// <param name="strProfileName">Name of the string profile.</param>
        /// <returns></returns>
        public static Template GetProfileTemplate(string strOCConnection, string strUserCode, string strProfileName)
        {
            Template objTemplate = null;
            try
            {
                Database objDatabase = DatabaseFactory.CreateDatabase(strOCConnection, true);
                string strTemplateName = "";

                // ExecuteScalar yields null when the procedure returns no rows, and the Template
                // is then built with a null name. A database null cannot be cast to string; that
                // case, like any other failure, makes the method return null.
                strTemplateName = (string)objDatabase.ExecuteScalar("stp_GetProfileTemplateName"
                                                    , strUserCode
                                                    , strProfileName);

                objTemplate = new Template(strOCConnection, strUserCode, 3, strTemplateName);
            }
            catch (Exception)
            {
                objTemplate = null;
            }
            return objTemplate;

        }

        /// <summary>
        /// Gets the differentiated columns.
        /// </summary>
        /// <param name="strConcatAssignedColumns">The str assigned columns.</param>
        /// <param name="strOCConnection">The str OC connection.</param>
        /// <returns></returns>
        public static DataTable GetDifferentiatedColumns(string strConcatAssignedColumns, string strOCConnection)
        {
            // There is no try block, so failures in loading the master column list, or a null
            // strConcatAssignedColumns, reach the caller.
            DataTable dtColumnList = Template.GetTemplateColumnList(strOCConnection).Tables[0];
            List<string> colAssignedColumns = new List<string>();
            string[] strRow = new string[4];
            DataTable dtDifferentiatedColumns = new DataTable();
            dtDifferentiatedColumns.Columns.Add("ColId", typeof(string));
            dtDifferentiatedColumns.Columns.Add("ColName", typeof(string));
            dtDifferentiatedColumns.Columns.Add("Selected", typeof(string));
            dtDifferentiatedColumns.Columns.Add("Width", typeof(string));
            // Example: "2|5 | 9" trims to 2, 5 and 9; if the master list holds ids 1, 2 and 5, the
            // result has rows for 2 and 5 only. Output follows the master-list order, drops
            // unknown ids and does not repeat a column listed twice, and every row gets Selected
            // "Y".
            string[] strAssignedColumns = strConcatAssignedColumns.Split('|');
            for (int iRow = 0; iRow < strAssignedColumns.Length; iRow++)
            {
                colAssignedColumns.Add(strAssignedColumns[iRow].ToString().Trim());
            }
            for (int iRow = 0; iRow < dtColumnList.Rows.Count; iRow++)
            {
                if (colAssignedColumns.Contains(dtColumnList.Rows[iRow]["sColumnId"].ToString().Trim()))
                {
                    strRow[0] = dtColumnList.Rows[iRow]["sColumnId"].ToString();
                    strRow[1] = dtColumnList.Rows[iRow]["sColumnName"].ToString();
                    strRow[2] = "Y";
                    strRow[3] = dtColumnList.Rows[iRow]["nColumnWidth"].ToString();
                    // Reusing strRow for every row works because Rows.Add copies the array's
                    // values into a new row.
                    dtDifferentiatedColumns.Rows.Add(strRow);
                }
            }
            return dtDifferentiatedColumns;
        }

        /// <summary>
        /// Gets the profile scrip list.
        /// </summary>
        /// <param name="dtProfileScrips">The dt profile scrips.</param>
        /// <returns></returns>
        public static Collection<Scrip> GetProfileScripList(DataTable dtProfileScrips)
        {
            Collection<Scrip> clScrip = new Collection<Scrip>();
            try
            {
                // Every row must carry all the columns read below except AssetToken. A missing
                // column, a null table, or a non-numeric TokenNo, MarketSegmentId or OldToken
                // throws, and the catch then throws away all rows mapped so far.
                for (int c = 0; c < dtProfileScrips.Rows.Count; c++)
                {
                    Scrip objScrip = new Scrip();
                    objScrip.TokenNo = Convert.ToInt32(dtProfileScrips.Rows[c]["TokenNo"].ToString().Trim());
                    // The raw column value is kept as MapMarketSegmentId and converted for
                    // MarketSegmentId. All the segment comparisons below reread the raw column,
                    // while GetExchangeName gets the converted id.
                    objScrip.MapMarketSegmentId = Convert.ToInt32(dtProfileScrips.Rows[c]["MarketSegmentId"].ToString().Trim());
                    objScrip.MarketSegmentId = CommonMethods.ConvertFromMappedSegmentIdToNormal(objScrip.MapMarketSegmentId);
                    objScrip.Symbol = dtProfileScrips.Rows[c]["Symbol"].ToString().Trim();
                    // "XX" or a blank value becomes "NA"; the Series column below follows the same
                    // rule.
                    if (dtProfileScrips.Rows[c]["OptionType"].ToString().Trim() == "XX" || string.IsNullOrEmpty(dtProfileScrips.Rows[c]["OptionType"].ToString().Trim()))
                        objScrip.OptionType = "NA";
                    else
                        objScrip.OptionType = dtProfileScrips.Rows[c]["OptionType"].ToString().Trim();
                    // Strike prices of "-1", "0" or blank become "NA". Other text, such as "0.00",
                    // goes on to conversion.
                    if ((dtProfileScrips.Rows[c]["StrikePrice"].ToString().Trim() == "-1") || (dtProfileScrips.Rows[c]["StrikePrice"].ToString().Trim() == "0") || string.IsNullOrEmpty(dtProfileScrips.Rows[c]["StrikePrice"].ToString().Trim()))
                        objScrip.StrikePrice = "NA";
                    else
                    {
                        // The third argument to ConvertToRe depends on the raw segment. 268435456,
                        // and 1024 for OPTCUR only, pass "10000"; 2048 passes "10000000"; 4096
                        // passes the row's DecimalLocator. Every other row, including 1024 rows of
                        // other instruments, uses the one-argument overload.
                        if (Convert.ToInt32(dtProfileScrips.Rows[c]["MarketSegmentId"].ToString().Trim()) == 1024 && dtProfileScrips.Rows[c]["InstrumentName"].ToString().Trim() == "OPTCUR")
                            objScrip.StrikePrice = CommonMethods.ConvertToRe(dtProfileScrips.Rows[c]["StrikePrice"].ToString().Trim(), Convert.ToInt32(dtProfileScrips.Rows[c]["MarketSegmentId"].ToString().Trim()), "10000");
                        else if (Convert.ToInt32(dtProfileScrips.Rows[c]["MarketSegmentId"].ToString().Trim()) == 2048)
                            objScrip.StrikePrice = CommonMethods.ConvertToRe(dtProfileScrips.Rows[c]["StrikePrice"].ToString().Trim(), Convert.ToInt32(dtProfileScrips.Rows[c]["MarketSegmentId"].ToString().Trim()), "10000000");
                        else if (Convert.ToInt32(dtProfileScrips.Rows[c]["MarketSegmentId"].ToString().Trim()) == 268435456)
                            objScrip.StrikePrice = CommonMethods.ConvertToRe(dtProfileScrips.Rows[c]["StrikePrice"].ToString().Trim(), Convert.ToInt32(dtProfileScrips.Rows[c]["MarketSegmentId"].ToString().Trim()), "10000");
                        else if (Convert.ToInt32(dtProfileScrips.Rows[c]["MarketSegmentId"].ToString().Trim()) == 4096)
                            objScrip.StrikePrice = CommonMethods.ConvertToRe(dtProfileScrips.Rows[c]["StrikePrice"].ToString().Trim(), Convert.ToInt32(dtProfileScrips.Rows[c]["MarketSegmentId"].ToString().Trim()), dtProfileScrips.Rows[c]["DecimalLocator"].ToString().Trim());
                        else
                            objScrip.StrikePrice = CommonMethods.ConvertToRe(dtProfileScrips.Rows[c]["StrikePrice"].ToString().Trim());
                    }
                    // Blank, "0" and two fixed literals become "NA". The first literal is compared
                    // case-sensitively, the second after upper-casing the value.
                    if ((string.IsNullOrEmpty(dtProfileScrips.Rows[c]["ExpiryDate"].ToString().Trim())) || (Convert.ToString(dtProfileScrips.Rows[c]["ExpiryDate"]).Trim() == "01Jan1980") || (Convert.ToString(dtProfileScrips.Rows[c]["ExpiryDate"]).Trim() == "0") || Convert.ToString(dtProfileScrips.Rows[c]["ExpiryDate"]).Trim().ToUpper() == "01JAN2025")
                        objScrip.ExpiryDate = "NA";
                    else
                    {
                        // Otherwise the raw segment decides. 256 keeps the date only for FUTCOM,
                        // 16 only for FUTCOM, OPTFUT or OPTCOM, 64 only for OPTFUT or OPTCOM, and
                        // 512 and 8192 never keep it. All other segments keep it upper-cased and
                        // trimmed.
                        if (Convert.ToInt32(dtProfileScrips.Rows[c]["MarketSegmentId"].ToString()) == 256 && dtProfileScrips.Rows[c]["InstrumentName"].ToString().Trim() != "FUTCOM")
                            objScrip.ExpiryDate = "NA";
                        else if (Convert.ToInt32(dtProfileScrips.Rows[c]["MarketSegmentId"].ToString()) == 16 && dtProfileScrips.Rows[c]["InstrumentName"].ToString().Trim() != "FUTCOM" && dtProfileScrips.Rows[c]["InstrumentName"].ToString().Trim() != "OPTFUT" && dtProfileScrips.Rows[c]["InstrumentName"].ToString().Trim() != "OPTCOM")
                            objScrip.ExpiryDate = "NA";
                        else if (Convert.ToInt32(dtProfileScrips.Rows[c]["MarketSegmentId"].ToString()) == 64 && dtProfileScrips.Rows[c]["InstrumentName"].ToString().Trim() != "OPTFUT" && dtProfileScrips.Rows[c]["InstrumentName"].ToString().Trim() != "OPTCOM")
                            objScrip.ExpiryDate = "NA";
                        else if (Convert.ToInt32(dtProfileScrips.Rows[c]["MarketSegmentId"].ToString()) == 512 || (Convert.ToInt32(dtProfileScrips.Rows[c]["MarketSegmentId"].ToString()) == 8192))
                            objScrip.ExpiryDate = "NA";
                        else
                            objScrip.ExpiryDate = dtProfileScrips.Rows[c]["ExpiryDate"].ToString().ToUpper().Trim();
                    }
                    if (dtProfileScrips.Rows[c]["Series"].ToString().Trim() == "XX" || string.IsNullOrEmpty(dtProfileScrips.Rows[c]["Series"].ToString().Trim()))
                        objScrip.Series = "NA";
                    else
                        objScrip.Series = dtProfileScrips.Rows[c]["Series"].ToString().Trim();
                    // The checks run in order. A blank name becomes EQUITIES in any segment. "COM"
                    // stays "COM" only in raw segment 257 and becomes "SPOT" in every other
                    // segment. Any other name in segments 512 or 8192 becomes EQUITIES.
                    if (string.IsNullOrEmpty(dtProfileScrips.Rows[c]["InstrumentName"].ToString().Trim()))
                        objScrip.InstrumentName = "EQUITIES";
                    else if (dtProfileScrips.Rows[c]["InstrumentName"].ToString().Trim() == "COM" && Convert.ToInt32(dtProfileScrips.Rows[c]["MarketSegmentId"].ToString()) == 257)
                        objScrip.InstrumentName = "COM";
                    else if (dtProfileScrips.Rows[c]["InstrumentName"].ToString().Trim() == "COM" || dtProfileScrips.Rows[c]["InstrumentName"].ToString().Trim() == "COM")
                    {
                        objScrip.InstrumentName = "SPOT";
                    }
                    else if (Convert.ToInt32(dtProfileScrips.Rows[c]["MarketSegmentId"].ToString()) == 512 || (Convert.ToInt32(dtProfileScrips.Rows[c]["MarketSegmentId"].ToString()) == 8192))
                        objScrip.InstrumentName = "EQUITIES";
                    else
                        objScrip.InstrumentName = dtProfileScrips.Rows[c]["InstrumentName"].ToString().Trim();

                    objScrip.MarketLot = dtProfileScrips.Rows[c]["MarketLot"].ToString().Trim();
                    objScrip.PriceTick = dtProfileScrips.Rows[c]["PriceTick"].ToString().Trim();
                    objScrip.DecimalLocator = dtProfileScrips.Rows[c]["DecimalLocator"].ToString().Trim();
                    // These three calls receive the Scrip only after the fields above are set;
                    // moving them earlier would pass a partly filled object.
                    objScrip.SecurityDesc = CommonMethods.FormatScripDesc(objScrip);
                    objScrip.MWSecurityDesc = CommonMethods.FormatScripDescForMW(objScrip);
                    objScrip.ExchangeName = CommonMethods.GetExchangeName(objScrip.MarketSegmentId);
                    objScrip.ISIN = Convert.ToString(dtProfileScrips.Rows[c]["ISIN"]).Trim();
                    // A blank or database-null OldToken gives -1, because Convert.ToString turns
                    // DBNull into an empty string. Otherwise the untrimmed value is converted to
                    // int.
                    objScrip.OldToken = Convert.ToString(dtProfileScrips.Rows[c]["OldToken"]).Trim() != string.Empty ? Convert.ToInt32(dtProfileScrips.Rows[c]["OldToken"]) : -1;
                    // SPOS and SPOSTYPE are compared untrimmed: both "12" gives "1", both "2"
                    // gives "2", and anything else gives "0".
                    if (dtProfileScrips.Rows[c]["SPOS"].ToString() == "12" && dtProfileScrips.Rows[c]["SPOSTYPE"].ToString() == "12")
                        objScrip.SPOS = "1";
                    else if (dtProfileScrips.Rows[c]["SPOS"].ToString() == "2" && dtProfileScrips.Rows[c]["SPOSTYPE"].ToString() == "2")
                        objScrip.SPOS = "2";
                    else
                        objScrip.SPOS = "0";

                    // Runs after the block above and overrides it. In raw segment 1 an SPOSTYPE of
                    // "12" sets "12", so a row with SPOS "12" and SPOSTYPE "12" ends as "12", not
                    // "1".
                    if (Convert.ToInt32(dtProfileScrips.Rows[c]["MarketSegmentId"].ToString()) == 1 && dtProfileScrips.Rows[c]["SPOSTYPE"].ToString() == "12")
                    {
                        objScrip.SPOS = "12";
                    }
                    // The remaining fields are copied as trimmed text without conversion; DaysYear
                    // reads the DaysInMonth column.
                    objScrip.FaceValue = dtProfileScrips.Rows[c]["ActualFaceValue"].ToString().Trim();
                    objScrip.Coupon = dtProfileScrips.Rows[c]["CouponRate"].ToString().Trim();
                    objScrip.Frequency = dtProfileScrips.Rows[c]["Frequency"].ToString().Trim();
                    objScrip.Redumption = dtProfileScrips.Rows[c]["Redumption"].ToString().Trim();
                    objScrip.SettlementDate = dtProfileScrips.Rows[c]["SettlementDate"].ToString().Trim();
                    objScrip.MonthsInYear = dtProfileScrips.Rows[c]["MonthsInYear"].ToString().Trim();
                    objScrip.DaysYear = dtProfileScrips.Rows[c]["DaysInMonth"].ToString().Trim();
                    objScrip.LastIntPaymentDate = dtProfileScrips.Rows[c]["LIP"].ToString().Trim();
                    objScrip.NextIntPaymentDate = dtProfileScrips.Rows[c]["NIP"].ToString().Trim();
                    objScrip.Period = dtProfileScrips.Rows[c]["Period"].ToString().Trim();
                    objScrip.NoCoupon = dtProfileScrips.Rows[c]["NoOfCoupons"].ToString().Trim();

                    // AssetToken is the only optional column; when it is absent, the property
                    // keeps its default.
                    if (dtProfileScrips.Columns.Contains("AssetToken"))
                    {
                        objScrip.AssetToken = dtProfileScrips.Rows[c]["AssetToken"].ToString().Trim();
                    }

                    clScrip.Add(objScrip);
                }


            }
            catch (Exception)
            {
                // Callers get null instead of a partial list, and the constructors assign that
                // null to ScripList.
                clScrip = null;
            }
            return clScrip;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Gets the profile details from db.
        /// </summary>
        /// <param name="strUserCode">The str user code.</param>
        /// <param name="strProfileId">The str profile id.</param>
        /// <param name="strOCConn">The str OC conn.</param>
        /// <returns></returns>
        private static DataSet GetProfileDetailsFromDb(String strUserCode, string strProfileId, string strOCConn)
        {
            DataSet dsProfileDetails = null;
            DataSet dsRetProfileDetails = new DataSet();
            try
            {
                Database objDatabase = DatabaseFactory.CreateDatabase(strOCConn, true);
                dsProfileDetails = objDatabase.ExecuteDataSet("stp_GetProfileDetailsRevamp"
                                                            , strUserCode
                                                            , strProfileId
                                                            , 'N');

                // Filtering through the DefaultView keeps only rows whose Symbol is not empty.
                // ToTable copies them into a new table that the returned DataSet can own.
                DataView dvTemp = dsProfileDetails.Tables[0].DefaultView;
                dvTemp.RowFilter = "Symbol <> '" + string.Empty + "'";
                dsRetProfileDetails.Tables.Add(dvTemp.ToTable());
                // Only the second table is carried over, and it is copied because a DataTable
                // already in one DataSet cannot be added to another. Any third or later table is
                // dropped.
                if (dsProfileDetails.Tables.Count > 1)
                    dsRetProfileDetails.Tables.Add(dsProfileDetails.Tables[1].Copy());

            }
            catch (Exception)
            {
                // Any failure, including a procedure that returns no tables, makes the method
                // return null, and the constructors then load nothing.
                dsProfileDetails = null;
                dsRetProfileDetails = null;
            }
            return dsRetProfileDetails;
        }

        /// <summary>
        /// Gets the system profile details from db.
        /// </summary>
        /// <param name="strProfileName">Name of the string profile.</param>
        /// <param name="strProfileId">The str profile id.</param>
        /// <param name="strOCConn">The str OC conn.</param>
        /// <returns></returns>

        private static DataTable GetSystemProfileDetailsFromDb(string strProfileName, string strProfileId, string strOCConn)
        {
            DataTable dtRetVal = null;
            try
            {

                DataSet dsSystemProfileDetails = null;
                Database objDatabase = DatabaseFactory.CreateDatabase(strOCConn, true);
                // strProfileId must parse as an int; if it does not, or on a database error, the
                // method returns null. Only the first result table is returned.
                dsSystemProfileDetails = objDatabase.ExecuteDataSet("stp_GetSystemProfileDetails"
                                                                    , strProfileName
                                                                    , Convert.ToInt32(strProfileId));
                if (dsSystemProfileDetails != null)
                {
                    if (dsSystemProfileDetails.Tables.Count > 0)
                    {
                        dtRetVal = dsSystemProfileDetails.Tables[0];
                    }
                }

            }
            catch (Exception)
            {
                dtRetVal = null;
            }
            return dtRetVal;
        }

        /// <summary>
        /// Gets profile List From DB.
        /// </summary>
        /// <param name="strUserCode">The str user code.</param>
        /// <param name="strOCConn">The str OC conn.</param>
        /// <returns></returns>

        public static DataSet GetProfileListFromDb(string strUserCode, string strOCConn, bool bFromSL = false)
        {
            DataSet dtRetVal = null;
            try
            {
                var objDatabase = DatabaseFactory.CreateDatabase(strOCConn, true);

                // bFromSL only picks which procedure runs. Both take only the user code, and the
                // raw DataSet is returned, or null on any failure.
                if (!bFromSL)
                    dtRetVal = objDatabase.ExecuteDataSet("stp_GetProfileListRevamp"
                                                                    , strUserCode);
                else
                    dtRetVal = objDatabase.ExecuteDataSet("stp_GetProfileListRevampForSL"
                                                                    , strUserCode);

            }
            catch (Exception)
            {
                dtRetVal = null;
            }
            return dtRetVal;
        }

        public static DataSet GetProfileListForFinalytics(string strUserCode, bool bScripCount, string strOCConn, bool bFromSL = false)
        {
            DataSet dtRetVal = null;
            try
            {
                var objDatabase = DatabaseFactory.CreateDatabase(strOCConn, true);
                // bScripCount goes straight to the procedure; any failure returns null.
                dtRetVal = objDatabase.ExecuteDataSet("stp_GetProfileListRevampForFinalytics"
                                                                    , strUserCode
                                                                    , bScripCount);
            }
            catch (Exception)
            {
                dtRetVal = null;
            }
            return dtRetVal;
        }

        public static DataSet GetProfileListForSL(string strUserCode, string strProfileId, string strOCConn)
        {
            DataSet dtRetVal = null;
            try
            {
                var objDatabase = DatabaseFactory.CreateDatabase(strOCConn, true);

                // The profile id is passed as the given string, not converted to int as Remove
                // does. Any failure returns null.
                dtRetVal = objDatabase.ExecuteDataSet("stp_GetProfileListDetailsForSL"
                                                                , strUserCode
                                                                , strProfileId);
            }
            catch (Exception)
            {
                dtRetVal = null;
            }

            return dtRetVal;
        }


        /// <summary>
        /// Profiles the rename.
        /// </summary>
        /// <param name="strUserCode">The str user code.</param>
        /// <param name="exprofilName">Name of the exprofil.</param>
        /// <param name="NewProfileName">New name of the profile.</param>
        /// <param name="iProfileId">The i profile id.</param>
        /// <param name="strOCConn">The str OC conn.</param>
        /// <returns></returns>
        public int ProfileRename(string strUserCode, string exprofilName, string NewProfileName, int iProfileId, string strOCConn)
        {
            int iRetVal = 0;
            try
            {
                var objDatabase = DatabaseFactory.CreateDatabase(strOCConn, true);

                // The rename runs first in the profile database, then in the web-admin column
                // templates. No transaction is opened here, so if the second call fails, the first
                // rename stays applied and the method returns 1.
                int updid = objDatabase.ExecuteNonQuery("stp_ProfileRename"
                                                                , strUserCode
                                                                , exprofilName
                                                                , NewProfileName
                                                                , iProfileId);

                //stp_WARenameProfileInColumnTemplate
                var objWADatabase = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true);

                // The affected-row counts are not checked, so 0 is returned even when no row
                // matched the old name.
                int updTemplateName = objWADatabase.ExecuteNonQuery("stp_WARenameProfileInColumnTemplate"
                                                                , strUserCode
                                                                , exprofilName
                                                                , NewProfileName);
            }
            catch (Exception)
            {
                iRetVal = 1;
            }
            return iRetVal;
        }

        /// <summary>
        /// Get List of PortFolios of SP500 and PredefinedGroups
        /// </summary>
        /// <param name="strManagerConnstring">The str manager connstring.</param>
        /// <returns></returns>
        public static DataSet GetPredefinedIndexProfileList(string strManagerConnstring)
        {
            var dsPredefinedIndex = new DataSet();
            // This loader has no catch, so connection or procedure errors reach the caller.
            var objDatabase = DatabaseFactory.CreateDatabase(strManagerConnstring, true);
            dsPredefinedIndex = objDatabase.ExecuteDataSet("stp_GetIndexPortFolioMaster");
            return dsPredefinedIndex;
        }

        public static DataSet GetPredefinedIndexProfileDetails(string strPortfolioName, int nPageIndex, int nPageSize,
            string strManagerConnstring, out int nTotalRecords)
        {
            DataSet dsPredefinedIndexProfileList = null;

            try
            {
                var objDatabase = DatabaseFactory.CreateDatabase(strManagerConnstring, true);

                DbCommand objDbWAScripListCommand = objDatabase.GetStoredProcCommand("stp_GetIndexPortFolioDetails");
                objDatabase.AddInParameter(objDbWAScripListCommand, "@sPortFolioName", DbType.String, strPortfolioName);
                // The page index and page size are bound as string parameters. @RecordCount is a
                // string output parameter of size 6, and its value can be read only after the
                // command has run.
                objDatabase.AddInParameter(objDbWAScripListCommand, "@PageIndex", DbType.String, nPageIndex);
                objDatabase.AddInParameter(objDbWAScripListCommand, "@PageSize", DbType.String, nPageSize);
                objDatabase.AddOutParameter(objDbWAScripListCommand, "@RecordCount", DbType.String, 6);

                dsPredefinedIndexProfileList = objDatabase.ExecuteDataSet(objDbWAScripListCommand);
                // If this conversion fails, for example on a database null, the catch sets the
                // total to 0 but still returns the DataSet already loaded. A failure before
                // loading returns null.
                nTotalRecords = Convert.ToInt32(objDatabase.GetParameterValue(objDbWAScripListCommand, "@RecordCount"));

            }
            catch (Exception)
            {
                nTotalRecords = 0;
            }
            return dsPredefinedIndexProfileList;
        }

        /// <summary>
        /// Added for iWin Changes
        /// </summary>
        /// <param name="strUserCode"></param>
        /// <param name="strProfileId"></param>
        /// <param name="strOCConn"></param>
        /// <returns></returns>
        public static DataSet GetProfileListForiWin(string strUserCode, string strProfileId, string strOCConn)
        {
            DataSet dsRetValue = null;
            try
            {
                var objDatabase = DatabaseFactory.CreateDatabase(strOCConn, true);
                // Same shape as GetProfileListForSL, with a different procedure; any failure
                // returns null.
                dsRetValue = objDatabase.ExecuteDataSet("stp_GetProfileListDetailsRevampiWin"
                                                                , strUserCode
                                                                , strProfileId);
            }
            catch (Exception)
            {
                dsRetValue = null;
            }

            return dsRetValue;
        }
        #endregion

    }
}
