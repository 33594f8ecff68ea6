/*
 * Drives the page for editing the default chart template. Page_Load keeps two values from the
 * config connection string in session and lists the templates. An Edit command on that list loads
 * the template's settings and its per-segment data-config rows into the form. Rows are added,
 * edited and deleted only in a DataTable held in Session["CDConfigTable"], keyed by the
 * auto-increment nId column. Submit only shows the authentication panel; the template is saved by
 * SaveChartTemplate only after btnAuth_Click matches the session credentials. SaveChartTemplate
 * sends the form values and the session rows, serialised as XML, to a stored procedure.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DaldeRel;
using System.Web.UI.WebControls.Expressions;
using System.Text;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.SqlClient;
using System.Data.Common;
using LORVETRO;
public partial class ChartDetail : System.Web.UI.Page
{
    #region Page_Load

    /// <summary>
    /// Runs its setup only on the first request; postbacks keep the session values and view state
    /// from that first load.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            if (!Page.IsPostBack)
            {
                string strConnString = GenericConfigManager.ODINCONFIG_CONN_STRING;
                // Expects at least four ';'-separated segments, with the third and fourth in
                // key=value form; fewer segments, or a segment without '=', throws and the
                // exception is only logged.
                string[] arrConnString = strConnString.Split(';');
                Session["CDAuthUid"] = arrConnString[2].Split('=')[1];
                // Strips a carriage return from the fourth segment so it cannot end up in the
                // value that btnAuth_Click compares with the typed password.
                arrConnString[3] = arrConnString[3].Replace("\r", "");
                Session["CDAuthPwd"] = arrConnString[3].Split('=')[1];

                // Seeds the session with an empty table of the right schema; loading a template
                // replaces it with the rows that template already has.
                Session.Add("CDConfigTable", CreateCDConfigTable());
                BindChartTemplate();
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("ChartDetail.aspx", "Page_Load", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }
    #endregion

    #region Bind Chart Template

    /// <summary>
    /// Fills the template list grid; its rows carry the sTemplateId data key that
    /// grdTemplateList_RowCommand reads.
    /// </summary>
    private void BindChartTemplate()
    {
        try
        {
            Database odinConfigdatabase = DatabaseFactory.CreateDatabase(GenericConfigManager.ODINCONFIG_CONN_STRING, true);
            GenericResponse genericResp = new GenericResponse();
            // With Enterprise Library, the string after the procedure name is passed as that
            // procedure's parameter value.
            genericResp.ResponseDataset = (DataSet)odinConfigdatabase.ExecuteDataSet("stp_GetDefaultChartTemplate", "DEFAULTCHARTTEMPLATE");
            DataTable dtTemplates;
            if (genericResp.ResponseDataset == null)
            {
                ShowCustomizedErrorMessage("An error occured.", this.Page, this.GetType());
            }
            else
            {
                dtTemplates = genericResp.ResponseDataset.Tables[0];

                grdTemplateList.DataSource = dtTemplates;
                grdTemplateList.DataBind();
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("ChartDetail.aspx", "BindChartTemplate", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }
    #endregion

    #region Get Default Chart Template Detail
    /// <summary>
    /// Loads one template into the edit form; the result set must hold five tables in this order: 0
    /// is the template row, 1 the download modes, 2 the data types, 3 the compression modes and 4
    /// the existing data-config rows.
    /// </summary>
    private void GetDefaultChartTemplateeDetails(string strTempId)
    {
        try
        {
            Database odinConfigdatabase = DatabaseFactory.CreateDatabase(GenericConfigManager.ODINCONFIG_CONN_STRING, true);
            GenericResponse genericResp = new GenericResponse();
            // Any missing table or column throws and is only logged, so the form can be left
            // partly bound.
            genericResp.ResponseDataset = (DataSet)odinConfigdatabase.ExecuteDataSet("stp_GetDefaultChartTemplateDetails", strTempId);
            if (genericResp.ResponseDataset == null)
            {
                ShowCustomizedErrorMessage("An error occured.", this.Page, this.GetType());
            }
            else
            {
                //Bind charts download mode
                ddlDownloadMode.DataSource = genericResp.ResponseDataset.Tables[1];
                ddlDownloadMode.DataTextField = "sDownloadMode";
                ddlDownloadMode.DataValueField = "sDownloadMode";
                ddlDownloadMode.DataBind();

                //Bind Type of Data dropdown
                ddlDataType.DataSource = genericResp.ResponseDataset.Tables[2];
                ddlDataType.DataTextField = "sDataType";
                ddlDataType.DataValueField = "sDataType";
                ddlDataType.DataBind();
                // The placeholder at index 0 is what ValidateChartConfigDetails rejects, and it
                // shifts the real data types to index 1 and up.
                ListItem lst = new ListItem();
                lst.Text = "--Select--";
                lst.Value = "";
                ddlDataType.Items.Insert(0, lst);

                //Bind Compression Mode dropdown
                ddlComprsnMode.DataSource = genericResp.ResponseDataset.Tables[3];
                ddlComprsnMode.DataTextField = "sCompressMode";
                ddlComprsnMode.DataValueField = "sCompressMode";
                ddlComprsnMode.DataBind();

                //Bind FTP Segments
                DataTable dtChartFTPSegments = GenericMethods.GetExcInstWithMappedSegmentId(ConfigManager.FTP_CHARTS_SEGMENTS_ALLOWED);
                // The segment dropdown is bound only when at least one segment is allowed;
                // otherwise it keeps whatever items it already has.
                if (dtChartFTPSegments.Rows.Count > 0)
                {
                    ddlExchSeg.DataTextField = "ExcName";
                    ddlExchSeg.DataValueField = "MapSegId";
                    ddlExchSeg.DataSource = dtChartFTPSegments;
                    ddlExchSeg.DataBind();
                    ListItem lst1 = new ListItem();
                    lst1.Text = "--ALL--";
                    // Value "0" means all segments; the duplicate check in
                    // ValidateChartConfigDetails treats it as overlapping every segment.
                    lst1.Value = "0";
                    ddlExchSeg.Items.Insert(0, lst1);
                }

                DataTable dtDefChartDetails = genericResp.ResponseDataset.Tables[0];

                // Empty stored settings fall back to defaults: download mode "On Request", both
                // download checkboxes checked and both continuation checkboxes unchecked.
                ddlDownloadMode.SelectedValue = Convert.ToString(dtDefChartDetails.Rows[0]["sDataDnlMode"]) == string.Empty ? "On Request" :
                    Convert.ToString(dtDefChartDetails.Rows[0]["sDataDnlMode"]);
                chbAllManData.Checked = Convert.ToString(dtDefChartDetails.Rows[0]["sAllowManDataDwnld"]) == string.Empty ? true : Convert.ToBoolean(dtDefChartDetails.Rows[0]["sAllowManDataDwnld"]);
                chbChngDatDwnld.Checked = Convert.ToString(dtDefChartDetails.Rows[0]["sChngDataDwnldMode"]) == string.Empty ? true : Convert.ToBoolean(dtDefChartDetails.Rows[0]["sChngDataDwnldMode"]);
                txtChartURL.Text = Convert.ToString(dtDefChartDetails.Rows[0]["sChartURL"]);
                chbIntraCont.Checked = Convert.ToString(dtDefChartDetails.Rows[0]["sIntraContns"]) == string.Empty ? false : Convert.ToBoolean(dtDefChartDetails.Rows[0]["sIntraContns"]);
                chbHistCot.Checked = Convert.ToString(dtDefChartDetails.Rows[0]["sHistoricContns"]) == string.Empty ? false : Convert.ToBoolean(dtDefChartDetails.Rows[0]["sHistoricContns"]);
                txtChartFTPServer.Text = Convert.ToString(dtDefChartDetails.Rows[0]["sChartFTPServerName"]);
                txtChartFTPBase.Text = Convert.ToString(dtDefChartDetails.Rows[0]["sChartFTPBasePath"]);
                txtChrtFTPUN.Text = Convert.ToString(dtDefChartDetails.Rows[0]["sChartFTPUserName"]);
                txtChrtFTPPort.Text = Convert.ToString(dtDefChartDetails.Rows[0]["sChartFTPPort"]);

                //Bind Data Config
                txtTradingDays.Text = "5";
                txtTickTrdngDays.Text = "1";

                DataTable dtChartDataConfig = genericResp.ResponseDataset.Tables[4];
                if (dtChartDataConfig.Rows.Count > 0)
                {
                    // The loaded table has no auto-increment on nId, so it is turned on here to
                    // let NewRow in PerformActionOnCDConfigTable produce new ids.
                    dtChartDataConfig.Columns[0].AutoIncrement = true;
                    dtChartDataConfig.Columns[0].AutoIncrementStep = 1;

                    DataRow dr = dtChartDataConfig.Rows[dtChartDataConfig.Rows.Count - 1];
                    // The seed is taken from the last row returned, not from the largest id; for
                    // example, if that row has nId 7, the next added row gets 8.
                    dtChartDataConfig.Columns[0].AutoIncrementSeed = Convert.ToInt32(dr[0]) + 1;
                    // Replaces the empty table created in Page_Load, so every later add, edit,
                    // delete and save works on this template's rows.
                    Session["CDConfigTable"] = dtChartDataConfig;
                }
                else
                {
                    dtChartDataConfig.Columns[0].AutoIncrement = true;
                    dtChartDataConfig.Columns[0].AutoIncrementStep = 1;
                    dtChartDataConfig.Columns[0].AutoIncrementSeed = 1;
                    Session["CDConfigTable"] = dtChartDataConfig;
                }
                gvChartConfigData.DataSource = Session["CDConfigTable"];
                gvChartConfigData.DataBind();

                // "-1" in this hidden field means no row is being edited; any other value is a row
                // index.
                hidChartDataRowInd.Value = "-1";
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("ChartDetail.aspx", "GetDefaultChartTemplateeDetails", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }
    #endregion

    #region Add Button Click
    /// <summary>
    /// Adds a new row, or updates the row under edit, but only when validation passes.
    /// </summary>
    protected void btnAddChartConfig_Click(object sender, EventArgs e)
    {
        try
        {
            if (ValidateChartConfigDetails() == true)
            {
                // This check must come after validation, because ValidateChartConfigDetails
                // rewrites the hidden index during an edit.
                if (hidChartDataRowInd.Value == "-1")
                {
                    PerformActionOnCDConfigTable("A");
                }
                else
                {
                    PerformActionOnCDConfigTable("E");
                }
            }
            // Re-applies the enable/disable state for the data type now selected, which is the
            // placeholder after a successful add or edit.
            EnableDisableChartIntaFields();
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("ChartDetail.aspx", "btnAddChartConfig_Click", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }
    #endregion

    #region PerformActionOnQDConfigTable
    /// <summary>
    /// "A" appends a new row to the session table; "E" overwrites the row at the table index stored
    /// in hidChartDataRowInd.
    /// </summary>
    private void PerformActionOnCDConfigTable(string strActionMode)
    {
        try
        {
            if (Session["CDConfigTable"] != null)
            {
                DataTable dtQDData = (DataTable)Session["CDConfigTable"];
                DataRow dr = null;
                if (strActionMode == "A")
                {
                    dr = dtQDData.NewRow();
                }
                else if (strActionMode == "E")
                {
                    // Only correct after ValidateChartConfigDetails has turned the grid row index
                    // into a table index; clearing it to -1 afterwards ends edit mode.
                    dr = dtQDData.Rows[Convert.ToInt32(hidChartDataRowInd.Value)];
                    hidChartDataRowInd.Value = "-1";
                    btnAddChartConfig.Text = "Add";
                    btnCanelModification.Enabled = false;
                }
                // Every row belongs to the one template this page edits, whatever template id the
                // grid list passed in.
                dr["sTemplateId"] = "DEFAULTCHARTTEMPLATE";
                dr["nMapSegID"] = ddlExchSeg.SelectedItem.Value;
                dr["sExchSeg"] = ddlExchSeg.SelectedItem.Text;
                dr["sDataType"] = ddlDataType.SelectedValue;
                dr["sTradingDays"] = txtTradingDays.Text;
                dr["sCompressMode"] = ddlComprsnMode.SelectedValue;
                // Index 1, the first data type after the placeholder, is the only one that keeps
                // the entered tick days; every other type stores 1.
                if (ddlDataType.SelectedIndex == 1)
                {
                    dr["sTickDataDays"] = txtTickTrdngDays.Text;
                }
                else
                {
                    dr["sTickDataDays"] = 1;
                }
                if (strActionMode == "A")
                {
                    dtQDData.Rows.Add(dr);
                }
                else if (strActionMode == "E")
                {
                    // Edited fields are already in place; AcceptChanges only marks the table's
                    // changes as accepted.
                    dtQDData.AcceptChanges();
                }
                gvChartConfigData.DataSource = dtQDData;
                gvChartConfigData.DataBind();
                // Written back so the session holds the same table the grid was just bound to.
                Session["CDConfigTable"] = dtQDData;
                ResetChartConfigValues();
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("ChartDetail.aspx", "PerformActionOnCDConfigTable", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }
    #endregion

    #region ValidateChartConfigDetails()
    /// <summary>
    /// Builds one HTML list of every problem, shows it in a single popup, and returns false if any
    /// check failed.
    /// </summary>
    private bool ValidateChartConfigDetails()
    {
        bool flag = true;
        try
        {
            String sValidationMsg = "";
            // Index 0 is the "--Select--" placeholder inserted in GetDefaultChartTemplateeDetails.
            if (ddlDataType.SelectedIndex == 0)
            {
                flag = false;
                sValidationMsg = "<br/><li>Please Selet Type of Data";

            }
            if (txtTradingDays.Text == String.Empty)
            {
                flag = false;
                sValidationMsg = sValidationMsg + "<br/><li>Trading Days cannot be blank";

            }
            // Tick days are required only when the data type is "Intraday".
            if (txtTickTrdngDays.Text == String.Empty && ddlDataType.SelectedValue == "Intraday")
            {
                flag = false;
                sValidationMsg = sValidationMsg + "<br/><li>Tick Data Trading Days cannot be blank";


            }
            // Values are compared as integers; for example, tick days 6 with trading days 5 fails
            // the "equal or less" rule.
            if (txtTickTrdngDays.Text != String.Empty && txtTradingDays.Text != String.Empty && ddlDataType.SelectedValue == "Intraday")
            {
                if (Convert.ToInt32(txtTickTrdngDays.Text) > Convert.ToInt32(txtTradingDays.Text))
                {
                    flag = false;
                    sValidationMsg = sValidationMsg + "<br/><li>Tick Data Trading days should be equal or less than trading days";
                }
                if (txtTradingDays.Text == "0")
                {
                    flag = false;
                    sValidationMsg = sValidationMsg + "<br/><li>TradingDays should be greater than 0";
                }
                if (txtTickTrdngDays.Text == "0")
                {
                    flag = false;
                    sValidationMsg = sValidationMsg + "<br/><li>Tick Data Trading days should be greater than 0";
                }

            }
            // The duplicate check runs only when the current grid page shows rows and the session
            // table exists.
            if (gvChartConfigData.Rows.Count > 0 && Session["CDConfigTable"] != null)
            {
                DataTable dtChartConfigData = (DataTable)Session["CDConfigTable"];
                // The grid index is relative to the page, so the page's first table row is found
                // first; for example, PageSize 10 and PageIndex 2 give iEnd 30 and iStart 20.
                int iEnd = gvChartConfigData.PageSize * (gvChartConfigData.PageIndex + 1);
                int iStart = iEnd - gvChartConfigData.PageSize;
                int iRowInd = Convert.ToInt32(hidChartDataRowInd.Value);
                // When editing, the grid row is turned into a table index (row 3 on that page
                // becomes 23) and written back, so PerformActionOnCDConfigTable addresses the
                // right table row.
                if (iRowInd != -1)
                {
                    iStart = iStart + iRowInd;
                    hidChartDataRowInd.Value = Convert.ToString(iStart);
                }
                else
                {
                    iStart = -1;
                }
                // Skips the row being edited so it is not counted as a duplicate of itself; iStart
                // -1 skips none.
                for (int i = 0; i < dtChartConfigData.Rows.Count; i++)
                {
                    if (iStart != i)
                    {
                        // A row is a duplicate when its data type matches and the segments
                        // overlap: same segment, the existing row is "0" (all), or the new entry
                        // is "0". For example, an existing row with segment 0 and type X blocks
                        // adding type X for segment 5.
                        if (Convert.ToString(dtChartConfigData.Rows[i]["nMapSegID"]) == ddlExchSeg.SelectedItem.Value)
                        {
                            if (Convert.ToString(dtChartConfigData.Rows[i]["sDataType"]) == ddlDataType.SelectedValue)
                            {
                                flag = false;
                                sValidationMsg = sValidationMsg + "<br/><li>Record already exists";
                                break;
                            }
                        }
                        else if (Convert.ToString(dtChartConfigData.Rows[i]["nMapSegID"]) == "0")
                        {
                            if (Convert.ToString(dtChartConfigData.Rows[i]["sDataType"]) == ddlDataType.SelectedValue)
                            {
                                flag = false;
                                sValidationMsg = sValidationMsg + "<br/><li>Record already exists";
                                break;
                            }
                        }
                        else if (ddlExchSeg.SelectedItem.Value == "0" && Convert.ToString(dtChartConfigData.Rows[i]["sDataType"]) == ddlDataType.SelectedValue)
                        {
                            flag = false;
                            sValidationMsg = sValidationMsg + "<br/><li>Record already exists";
                            break;
                        }
                    }
                }
            }
            // Nothing is shown when every check passes.
            if (String.IsNullOrEmpty(sValidationMsg) == false)
            {
                ShowCustomizedErrorMessage(sValidationMsg, this.Page, this.GetType());
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("ChartDetail.aspx", "ValidateChartConfigDetails", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
        // An exception during validation is logged and the method still returns its current flag,
        // which can be true.
        return flag;
    }
    #endregion

    #region Cancel Modification
    /// <summary>
    /// Leaves edit mode by restoring the entry fields and the button label.
    /// </summary>
    protected void btnCanelModification_Clk(object sender, EventArgs e)
    {
        ResetChartConfigValues();
        btnCanelModification.Enabled = false;
        btnAddChartConfig.Text = "Add";
    }
    #endregion

    #region Reset Chart Config control values
    /// <summary>
    /// Restores the defaults that GetDefaultChartTemplateeDetails also sets: placeholder data type,
    /// first segment, first compression mode, 5 trading days and 1 tick day.
    /// </summary>
    private void ResetChartConfigValues()
    {
        ddlDataType.SelectedIndex = 0;
        ddlExchSeg.SelectedIndex = 0;
        txtTradingDays.Text = "5";
        ddlComprsnMode.SelectedIndex = 0;
        txtTickTrdngDays.Text = "1";
    }
    #endregion

    #region Btn Delete Click
    /// <summary>
    /// Removes the checked rows on the current grid page from the session table by filtering on nId
    /// and rebuilding the table.
    /// </summary>
    protected void btnDelChartConfig_Click(object sender, EventArgs e)
    {
        try
        {
            // Ends any edit in progress, since deleting rows can shift the table index an edit
            // would use.
            hidChartDataRowInd.Value = "-1";
            string strMsgToDisplay = ""; ;
            if (gvChartConfigData.Rows.Count > 0)
            {
                DataTable dtQDDataDel = (DataTable)Session["CDConfigTable"];
                DataView dvQDDataDel = dtQDDataDel.DefaultView;

                int iDelCount = 0;
                String sFilter = String.Empty;
                string sDelRows = string.Empty;
                // The same page-offset mapping as in validation: grid row i on this page
                // corresponds to table row iStart + i.
                int iEnd = gvChartConfigData.PageSize * (gvChartConfigData.PageIndex + 1);
                int iStart = iEnd - gvChartConfigData.PageSize;

                for (int i = 0; i < gvChartConfigData.Rows.Count; i++)
                {
                    CheckBox cbDel = (CheckBox)gvChartConfigData.Rows[i].Cells[0].FindControl("chbItemDel");
                    if (cbDel.Checked == true)
                    {
                        // Collects the nId of each checked row as a comma-separated list.
                        sDelRows = sDelRows + Convert.ToString(dtQDDataDel.Rows[iStart]["nId"]) + ",";
                        iDelCount += 1;
                    }
                    iStart += 1;

                }
                if (!string.IsNullOrEmpty(sDelRows))
                {
                    // The trailing "-1" closes the list after its last comma; for example,
                    // checking nIds 3 and 5 gives "nId not in (3,5,-1)".
                    sFilter = sFilter + "nId not in (" + sDelRows + "-1)";
                    dvQDDataDel.RowFilter = sFilter;
                    strMsgToDisplay = Convert.ToString(iDelCount) + " Record deleted successfully";
                    // ToTable copies only the rows that pass the filter into a new table, which
                    // becomes the session table.
                    dtQDDataDel = dvQDDataDel.ToTable();
                    gvChartConfigData.DataSource = dtQDDataDel;
                    gvChartConfigData.DataBind();
                    Session["CDConfigTable"] = dtQDDataDel;
                }
                else
                {
                    strMsgToDisplay = "No records found to delete";
                }
            }
            else
            {
                strMsgToDisplay = "No records found to delete";
            }
            // Leaves edit mode if a row was being modified when the delete ran.
            if (btnAddChartConfig.Text == "Modify")
            {
                btnCanelModification.Enabled = false;
                btnAddChartConfig.Text = "Add";
                ResetChartConfigValues();
            }
            if (String.IsNullOrEmpty(strMsgToDisplay) == false)
            {
                ShowCustomizedErrorMessage(strMsgToDisplay, this.Page, this.GetType());
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("ChartDetail.aspx", "btnDelChartConfig_Click", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }
    #endregion

    #region Select% Deselect for delete
    /// <summary>
    /// The header checkbox checks or unchecks every row checkbox on the current page only.
    /// </summary>
    protected void gvChartConfigData_Delete(object sender, EventArgs e)
    {
        try
        {
            // The header checkbox is read again in the else branch, so it is read twice per call.
            if (((CheckBox)gvChartConfigData.HeaderRow.FindControl("chbAllDel")).Checked)
            {
                for (int i = 0; i < gvChartConfigData.Rows.Count; i++)
                {
                    ((CheckBox)gvChartConfigData.Rows[i].FindControl("chbItemDel")).Checked = true;
                }
            }
            else if (((CheckBox)gvChartConfigData.HeaderRow.FindControl("chbAllDel")).Checked == false)
            {
                for (int i = 0; i < gvChartConfigData.Rows.Count; i++)
                {
                    ((CheckBox)gvChartConfigData.Rows[i].FindControl("chbItemDel")).Checked = false;
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("ChartDetail.aspx", "gvChartConfigData_Delete", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }
    #endregion

    #region Onrow Created event to pass row index instead of PK value

    /// <summary>
    /// Puts the row index into each Edit link so gvChartConfigData_RowCommand can look up DataKeys
    /// for that row.
    /// </summary>
    protected void gvChartConfigData_RowCreated(object sender, GridViewRowEventArgs e)
    {
        try
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {

                LinkButton lnkBtn = (LinkButton)e.Row.Cells[1].FindControl("lnkEdit");
                // This is the index within the current page, not within the session table.
                lnkBtn.CommandArgument = Convert.ToString(e.Row.RowIndex);
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("ChartDetail.aspx", "gvChartConfigData_RowCreated", ex.ToString());
        }
    }
    #endregion

    #region Row Command event to popualte the edit row values to the respective cpontrols
    /// <summary>
    /// Loads the chosen row into the entry fields and switches the Add button to "Modify".
    /// </summary>
    protected void gvChartConfigData_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        try
        {
            if (e.CommandName == "Edit")
            {
                btnAddChartConfig.Text = "Modify";
                btnCanelModification.Enabled = true;
                // Stores the page-relative index; ValidateChartConfigDetails turns it into a table
                // index when Modify is clicked.
                hidChartDataRowInd.Value = e.CommandArgument.ToString();
                // The values come from the grid's DataKeys, so each field read here must be one of
                // the grid's data key names.
                DataKey key = gvChartConfigData.DataKeys[Convert.ToInt32(hidChartDataRowInd.Value)];
                ddlExchSeg.SelectedValue = key["nMapSegID"].ToString();
                ddlDataType.SelectedValue = key["sDataType"].ToString();
                txtTradingDays.Text = key["sTradingDays"].ToString();
                ddlComprsnMode.SelectedValue = key["sCompressMode"].ToString();
                txtTickTrdngDays.Text = key["sTickDataDays"].ToString();
                // Re-applies the enable/disable state for the loaded data type.
                EnableDisableChartIntaFields();
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("ChartDetail.aspx", "gvChartConfigData_RowCommand", ex.ToString());
        }
    }
    /// <summary>
    /// Index 2, the second data type after the placeholder, has no compression mode or tick days,
    /// so those inputs are disabled for it.
    /// </summary>
    private void EnableDisableChartIntaFields()
    {
        if (ddlDataType.SelectedIndex == 2)
        {
            ddlComprsnMode.Enabled = false;
            txtTickTrdngDays.Enabled = false;
        }
        else
        {
            ddlComprsnMode.Enabled = true;
            txtTickTrdngDays.Enabled = true;
        }

    }
    /// <summary>
    /// An "Edit" command also starts the GridView's built-in edit mode; cancelling it keeps the
    /// grid read-only while RowCommand loads the row into the form.
    /// </summary>
    protected void gvChartConfigData_RowEditing(object sender, GridViewEditEventArgs e)
    {
        e.Cancel = true;
    }
    #endregion

    #region Create Chart Data Config Table
    /// <summary>
    /// The column names and types must match table 4 of the template details result, because both
    /// tables are used by the same grid and save code.
    /// </summary>
    private DataTable CreateCDConfigTable()
    {
        DataTable dtQDConfig = new DataTable();
        DataColumn dc0 = new DataColumn("nId", typeof(Int32));
        // Required: Set the AutoIncrement property of a column.
        // It makes adding new rows in the DataTable much easier.
        dc0.AutoIncrement = true;
        dc0.AutoIncrementSeed = 1;
        dc0.AutoIncrementStep = 1;
        dtQDConfig.Columns.Add(dc0);
        dtQDConfig.Columns.Add("sTemplateId", typeof(String));
        dtQDConfig.Columns.Add("nMapSegID", typeof(Int32));
        dtQDConfig.Columns.Add("sExchSeg", typeof(String));
        dtQDConfig.Columns.Add("sDataType", typeof(String));
        dtQDConfig.Columns.Add("sTradingDays", typeof(Int32));
        dtQDConfig.Columns.Add("sCompressMode", typeof(String));
        dtQDConfig.Columns.Add("sTickDataDays", typeof(Int32));
        return dtQDConfig;
    }
    #endregion

    #region ShowErrorMessage
    /// <summary>
    /// Shows the message in the client-side popup by registering a script that runs when the page
    /// loads.
    /// </summary>
    public static void ShowCustomizedErrorMessage(string strErrorMessage, Page statusPage, Type statusType)
    {
        try
        {
            if (strErrorMessage.ToString() != "")
            {
                string scriptText = "";
                // The message is placed in the script as it is, so the HTML list built in
                // validation reaches the popup unchanged.
                scriptText = "showModalPopup('" + strErrorMessage + "');";
                statusPage.ClientScript.RegisterClientScriptBlock(statusType, "Error", scriptText, true);
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog(statusPage.Page.ToString(), "ShowCustomizedErrorMessage", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }
    #endregion

    #region Row Data Bound
    /// <summary>
    /// Shows "NA" in place of the compression and tick-day cells on rows whose data type is "EOD".
    /// </summary>
    protected void gvChartConfigData_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        try
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Relies on column positions: cell 3 holds the data type and cells 5 and 6 hold
                // the values replaced here.
                if (e.Row.Cells[3].Text == "EOD")
                {
                    e.Row.Cells[5].Text = "NA";
                    e.Row.Cells[6].Text = "NA";
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("ChartDetail.aspx", "gvChartConfigData_RowDataBound", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }
    #endregion

    #region Submit
    /// <summary>
    /// Does not save; it shows the authentication panel, and btnAuth_Click performs the save.
    /// </summary>
    protected void btnSubmit_Click(object sender, EventArgs e)
    {

        // Keeps the entered FTP password in a hidden field so it can be written back into the
        // textbox on later postbacks.
        hidChartFTPPwd.Value = txtChrtFTPPwd.Text;
        cvCheckValidations.Enabled = true;
        divAuth.Style.Add("display", "block");
        divSubmit.Style.Add("display", "none");
        // Writes the kept value into the value attribute so the entered password is rendered again
        // after this postback.
        if (hidChartFTPPwd.Value != string.Empty)
            txtChrtFTPPwd.Attributes["value"] = hidChartFTPPwd.Value;
    }
    /// <summary>
    /// Saves the template's fields and all session data-config rows in one stored-procedure call,
    /// then reports the result in the popup.
    /// </summary>
    private void SaveChartTemplate()
    {
        try
        {

            #region Get Values from the UI
            string sDataDnlMode = ddlDownloadMode.SelectedValue;
            string sAllowManDataDwnld = Convert.ToString(chbAllManData.Checked);
            string sChngDataDwnldMode = Convert.ToString(chbChngDatDwnld.Checked);
            string sChartURL = txtChartURL.Text;
            string sIntraContns = Convert.ToString(chbIntraCont.Checked);
            string sHistoricContns = Convert.ToString(chbHistCot.Checked);
            string sChartFTPServerName = txtChartFTPServer.Text;
            string sChartFTPBasePath = txtChartFTPBase.Text;
            string sChartFTPUserName = txtChrtFTPUN.Text;
            string sChartFTPPort = txtChrtFTPPort.Text;
            string sChartFTPPwd = "";
            // An empty password box sends an empty string; otherwise the password is passed
            // through ChartCommon.EncodeToBase64 first.
            if (txtChrtFTPPwd.Text != "")
            {
                hidChartFTPPwd.Value = txtChrtFTPPwd.Text;
                sChartFTPPwd = ChartCommon.EncodeToBase64(hidChartFTPPwd.Value);
            }
            // All rows in the session table are sent, including rows on other grid pages.
            string sChartDataConfig = CreateChartDataConfig((DataTable)Session["CDConfigTable"]);
            #endregion
            GenericResponse genericResp = new GenericResponse();

            Database odinConfigdatabase = DatabaseFactory.CreateDatabase(GenericConfigManager.ODINCONFIG_CONN_STRING, true);
            string sErrorCode = string.Empty;
            // The parameter values are positional and must follow the stored procedure's parameter
            // order.
            sErrorCode = (string)odinConfigdatabase.ExecuteScalar("stp_SaveDefaultChartTemplate", "DEFAULTCHARTTEMPLATE", sDataDnlMode, sAllowManDataDwnld, sChngDataDwnldMode, sChartURL,
                sIntraContns, sHistoricContns, sChartFTPServerName, sChartFTPBasePath,
                sChartFTPUserName, sChartFTPPort, sChartFTPPwd, sChartDataConfig);
            // A returned "0" means success; any other value is reported as an internal error.
            if (sErrorCode == "0")
            {
                ShowCustomizedErrorMessage("Record modified successfully", this.Page, this.GetType());

            }
            else
            {
                ShowCustomizedErrorMessage("Record not updated due to internal error", this.Page, this.GetType());
            }
        }
        catch (Exception exp)
        {
            ErrorLog.WriteLog("ChartDetail.aspx", "SaveChartTemplate", exp.ToString());
        }
        // Runs even when the save throws, so the page always leaves edit mode.
        hidChartDataRowInd.Value = "-1";

    }
    /// <summary>
    /// Serialises the rows into the XML that stp_SaveDefaultChartTemplate takes as its last
    /// argument.
    /// </summary>
    private string CreateChartDataConfig(DataTable dtChartConfig)
    {
        StringBuilder strChartDataConfig = new StringBuilder();
        try
        {
            Database odinConfigdatabase = DatabaseFactory.CreateDatabase(GenericConfigManager.ODINCONFIG_CONN_STRING, true);

            // A null table still gives a valid root with no children:
            // "<ChartConfigTemplate></ChartConfigTemplate>".
            strChartDataConfig.Append("<ChartConfigTemplate>");
            if (dtChartConfig != null)
            {
                // For example, a row for all segments with type EOD, 5 trading days and 1 tick day
                // adds
                // <ChartData><TI>DEFAULTCHARTTEMPLATE</TI><ES>--ALL--</ES><MSI>0</MSI><DT>EOD</DT><TD>5</TD><CM>…</CM><TDD>1</TDD></ChartData>.
                for (int i = 0; i < dtChartConfig.Rows.Count; i++)
                {
                    strChartDataConfig.Append("<ChartData>");
                    strChartDataConfig.Append("<TI>" + "DEFAULTCHARTTEMPLATE" + "</TI>");
                    strChartDataConfig.Append("<ES>" + dtChartConfig.Rows[i]["sExchSeg"] + "</ES>");
                    strChartDataConfig.Append("<MSI>" + dtChartConfig.Rows[i]["nMapSegID"] + "</MSI>");
                    strChartDataConfig.Append("<DT>" + dtChartConfig.Rows[i]["sDataType"] + "</DT>");
                    strChartDataConfig.Append("<TD>" + dtChartConfig.Rows[i]["sTradingDays"] + "</TD>");
                    strChartDataConfig.Append("<CM>" + dtChartConfig.Rows[i]["sCompressMode"] + "</CM>");
                    strChartDataConfig.Append("<TDD>" + dtChartConfig.Rows[i]["sTickDataDays"] + "</TDD>");
                    strChartDataConfig.Append("</ChartData>");
                }
            }
            strChartDataConfig.Append("</ChartConfigTemplate>");
        }
        catch (Exception exp)
        {
            ErrorLog.WriteLog("ChartDetail.aspx", "CreateChartDataConfig", exp.ToString());
        }
        return Convert.ToString(strChartDataConfig);
    }
    #endregion

    #region  Template Grid Row Command
    /// <summary>
    /// Opens the chosen template for editing and switches from the list panel to the edit and
    /// submit panels.
    /// </summary>
    protected void grdTemplateList_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        try
        {
            string sTemplateId = string.Empty;
            if (e.CommandName == "Edit")
            {
                // The row index comes from the CommandArgument set in grdTemplateList_RowCreated.
                int introw = Convert.ToInt32(e.CommandArgument);
                DataKey key = grdTemplateList.DataKeys[introw];
                sTemplateId = key["sTemplateId"].ToString();
                // The form and the session table are replaced before the panels are shown.
                GetDefaultChartTemplateeDetails(sTemplateId);
                divChart.Style.Add("display", "block");
                divChartTemplateList.Style.Add("display", "none");
                divSubmit.Style.Add("display", "block");
                // Marks the page as being in edit mode for the template.
                hidMode.Value = "E";
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("ChartDetail.aspx", "grdTemplateList_RowCommand", ex.ToString());
        }
    }
    #endregion

    #region grdTradeDataType_RowCreated()
    /// <summary>
    /// Puts the row index into each Edit link so grdTemplateList_RowCommand can look up the
    /// template id in DataKeys.
    /// </summary>
    protected void grdTemplateList_RowCreated(object sender, GridViewRowEventArgs e)
    {
        try
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                LinkButton lnkBtn = (LinkButton)e.Row.Cells[1].FindControl("lnkEdit");
                lnkBtn.CommandArgument = Convert.ToString(e.Row.RowIndex);
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("ChartDetail.aspx", "grdTemplateList_RowCreated", ex.ToString());
        }
    }
    #endregion
    #region grdTradeDataType_RowEditing()
    /// <summary>
    /// Cancels the built-in edit mode that the "Edit" command would start, leaving the work to
    /// grdTemplateList_RowCommand.
    /// </summary>
    protected void grdTemplateList_RowEditing(object sender, GridViewEditEventArgs e)
    {
        e.Cancel = true;
    }
    #endregion


    /// <summary>
    /// Returns to the template list and hides the edit, submit and authentication panels; the
    /// session table is left as it is.
    /// </summary>
    protected void btnBack_Click(object sender, EventArgs e)
    {
        divChartTemplateList.Style.Add("display", "block");
        divChart.Style.Add("display", "none");
        divSubmit.Style.Add("display", "none");
        divAuth.Style.Add("display", "none");
    }
    /// <summary>
    /// Saves the template only when both typed values equal the ones Page_Load stored in session.
    /// </summary>
    protected void btnAuth_Click(object sender, EventArgs e)
    {
        if (hidChartFTPPwd.Value != string.Empty)
            txtChrtFTPPwd.Attributes["value"] = hidChartFTPPwd.Value;
        // The comparison is an exact string match, so case and spacing must match the connection
        // string segments.
        if ((string)Session["CDAuthUid"] == txtUid.Text && (string)Session["CDAuthPwd"] == txtPwd.Text)
        {
            txtUid.Text = "";
            SaveChartTemplate();
            divSubmit.Style.Add("display", "block");
            divAuth.Style.Add("display", "none");
        }
        else
        {
            txtUid.Text = "";
            ShowCustomizedErrorMessage("Authentication Failed. Invalid Uid or Password", this.Page, this.GetType());
        }
    }
    /// <summary>
    /// Rebinds the grid from the session table on the new page.
    /// </summary>
    protected void gvChartConfigData_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        try
        {
            gvChartConfigData.PageIndex = e.NewPageIndex;
            gvChartConfigData.DataSource = Session["CDConfigTable"];
            gvChartConfigData.DataBind();
            // Clears the edit index, because a page-relative row index from the old page no longer
            // points to the same row.
            hidChartDataRowInd.Value = "-1";
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("ChartDetail.aspx", "gvChartConfigData_PageIndexChanging", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }

    }

}
