/*
 * Edits one chart download setup: on the first request it asks ScreenClass.Load for a chart row, a
 * template table and a chart data config table, keeps all three in ViewState and fills the
 * dropdowns from them. Grid handlers add, edit, cancel and delete config rows. An edit stashes a
 * copy of the row under ViewState["mdNEW_CHARTDATACONFIG"] so cancel can put it back. The text of
 * btnAuth ("Authenticate" or "modify") is shared state that decides which panels, credentials and
 * messages each handler uses. Submit writes the form into the chart and template tables, passes
 * all three tables to ScreenClass.Save and reloads when no error was recorded.
 */
using System;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using System.Net.Mail;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data.Common;
using GenericBL;
using GenericEntity;
using Microsoft.Practices.EnterpriseLibrary.Data;
public partial class ChartDetail : System.Web.UI.Page
{
    #region Private Methods

    /// <summary>
    /// Runs on every request through Page_Load. LoadScreenInput must come first, because each Bind
    /// method reads the tables it stores in ViewState.
    /// </summary>
    private void OnLoad()
    {
        if (IsPostBack == false)
        {
            LoadScreenInput();
            BindDownloadModeDDL();
            BindExchSegDDL();
            BindDataTypeDDL();
            BindCompressModeDDL();
        }
        if (IsPostBack == false)
        {
            // Clears the hidden FTP password on a fresh request. SubmitClk and both FTP
            // validations read this field, so no stale value reaches them.
            hidChartFTPPwd.Value = "";
        }
        // When btnAuth caused the postback, the credential boxes are refilled from the hidden
        // fields that btnSubmit_Click and ddlDownloadMode_SelectedIndexChanged fill. In "modify"
        // state the button is reset and the password is blanked so it must be typed again.
        if (btnAuth.IsPostBackingControl())
        {
            txtUid.Text = string.IsNullOrEmpty(hidUid.Value) ? "" : hidUid.Value;
            txtPwd.Text = string.IsNullOrEmpty(hidPwd.Value) ? "" : hidPwd.Value;
            if (btnAuth.Text.ToLower() == "modify")
            {
                btnAuth.Text = "Authenticate";
                txtPwd.Text = "";
            }

            divAuth.Style["display"] = "";
            divChart.Style["display"] = "";
            divSubmit.Style["display"] = "";
        }
    }

    /// <summary>
    /// Sends ScreenClass.Load a one-row request table holding a system code and an entity name.
    /// Table 0 of the output is treated as the chart row, and "md_TEMPLATE" and
    /// "md_CHARTDATACONFIG" are looked up by name. SubmitClk calls this again after a save, so
    /// every ViewState table is replaced by fresh data.
    /// </summary>
    private void LoadScreenInput()
    {
        DataSet oDataSetInput = new DataSet();
        ScreenClass oScreenClass = null;
        DataTable oDataTable = null;
        DataRow oDataRow = null;

        oScreenClass = new ScreenClass();
        oDataTable = new DataTable();
        oDataTable.Columns.Add("sSystemCode");
        oDataTable.Columns.Add("sEntityName");
        oDataRow = oDataTable.NewRow();
        oDataRow[0] = "A2";
        oDataRow[1] = "CHART";
        oDataTable.Rows.Add(oDataRow);
        oDataSetInput.Tables.Add(oDataTable);

        DataSet oDataSetOutput = oScreenClass.Load(oDataSetInput);

        // The IN list for each filter is built by GetDatasetEntityValueStr over the same column.
        // The matching rows go to ctrlCommon.ClearObjects before the template table is bound and
        // stored.
        ctrlCommon.ClearObjects(oDataSetOutput.Tables["md_TEMPLATE"].Select(string.Format("sTemplateId IN ({0})", GetDatasetEntityValueStr<DataTable>(oDataSetOutput.Tables["md_TEMPLATE"], "sTemplateId"))));
        ctrlCommon.ClearObjects(oDataSetOutput.Tables["md_CHARTDATACONFIG"].Select(string.Format("nMapSegID IN ({0})", GetDatasetEntityValueStr<DataTable>(oDataSetOutput.Tables["md_CHARTDATACONFIG"], "nMapSegID"))));

        grdTemplateList.DataSource = oDataSetOutput.Tables["md_TEMPLATE"];
        grdTemplateList.DataBind();

        ctrlCommon.ClearObject(oDataSetOutput.Tables[0]);
        // These ViewState entries are the working copies that every handler reads and mutates.
        // In-place changes survive because ViewState serializes the objects at the end of the
        // request.
        ViewState["mdChart"] = oDataSetOutput.Tables[0];
        ViewState["mdTEMPLATE"] = oDataSetOutput.Tables["md_TEMPLATE"];
        ViewState["mdCHARTDATACONFIG"] = oDataSetOutput.Tables["md_CHARTDATACONFIG"];

        // Resets the edit stash, so no pending modification outlives a reload.
        ViewState["mdNEW_CHARTDATACONFIG"] = null;

        // Renders the HTML disabled attribute, which is separate from the Enabled property. The
        // data type and compression mode handlers remove it again.
        ddlComprsnMode.Attributes.Add("disabled", "disabled");
        txtTickTrdngDays.Attributes.Add("disabled", "disabled");
    }
    /// <summary>
    /// Rebinds the three dropdowns and then the config grid. BindExchSegDDL runs before the grid is
    /// rebound, so its row-count test sees the grid as it was at the start of this call.
    /// </summary>
    private void LoadChartDataConfig()
    {
        BindExchSegDDL();
        BindDataTypeDDL();
        BindCompressModeDDL();

        // sSelectedCHARTDATACONFIGIDs reads the checkboxes currently in the grid. It is called
        // once before DataBind and once after, so each call reflects the check state at that
        // moment.
        ctrlCommon.SelectRows((DataTable)ViewState["mdCHARTDATACONFIG"],
                              "nMapSegID NOT IN (" + sSelectedCHARTDATACONFIGIDs() + ")");
        gvChartConfigData.DataSource = (DataTable)ViewState["mdCHARTDATACONFIG"];
        gvChartConfigData.DataBind();
        // The null test guards only the second pass; the first SelectRows call and the binding
        // above already use the ViewState table.
        if (ViewState["mdCHARTDATACONFIG"] != null)
        {
            ctrlCommon.SelectRows((DataTable)ViewState["mdCHARTDATACONFIG"], "nMapSegID IN (" + sSelectedCHARTDATACONFIGIDs() + ")");
            TagPreSelected(gvChartConfigData, (DataTable)ViewState["mdCHARTDATACONFIG"], "nMapSegID");
        }
    }

    /// <summary>
    /// Collects the DataKeys value of each checked data row into a comma list used inside SQL-style
    /// IN (...) filters. The list starts with "-1", so it is never empty: no rows checked gives
    /// "-1", and rows with keys 5 and 9 checked give "-1,5,9". Each data row must contain a
    /// CheckBox named "chbItemDel".
    /// </summary>
    private string sSelectedCHARTDATACONFIGIDs()
    {
        string sXCHARTDATACONFIGID = "-1";
        CheckBox cbxItem = default(CheckBox);

        foreach (GridViewRow gvr in gvChartConfigData.Rows)
        {
            if (gvr.RowType == DataControlRowType.DataRow)
            {
                cbxItem = (CheckBox)gvr.FindControl("chbItemDel");
                if (cbxItem.Checked)
                {
                    sXCHARTDATACONFIGID += "," + gvChartConfigData.DataKeys[gvr.RowIndex].Value.ToString();
                }
            }
        }
        return sXCHARTDATACONFIGID;
    }

    /// <summary>
    /// Leaves edit mode. The button states are swapped back, so delete is allowed again.
    /// </summary>
    private void CancelModification()
    {
        btnCanelModification.Enabled = false;
        btnDelChartConfig.Enabled = true;



        // If RowCommand stashed a copy of the edited row, a new row is built from its six columns.
        // It is inserted at index 0 of the config table, so the restored row shows first in the
        // grid.
        if (ViewState["mdNEW_CHARTDATACONFIG"] != null)
        {
            DataTable oDataTable = null;
            DataRow odr = null;

            oDataTable = (DataTable)ViewState["mdCHARTDATACONFIG"];
           
            odr = oDataTable.NewRow();
            odr["nMapSegID"] = ((DataTable)ViewState["mdNEW_CHARTDATACONFIG"]).Rows[0]["nMapSegID"];
            odr["sExchSeg"] = ((DataTable)ViewState["mdNEW_CHARTDATACONFIG"]).Rows[0]["sExchSeg"];
            odr["sDataType"] = ((DataTable)ViewState["mdNEW_CHARTDATACONFIG"]).Rows[0]["sDataType"];
            odr["sTradingDays"] = ((DataTable)ViewState["mdNEW_CHARTDATACONFIG"]).Rows[0]["sTradingDays"];
            odr["sCompressMode"] = ((DataTable)ViewState["mdNEW_CHARTDATACONFIG"]).Rows[0]["sCompressMode"];
            odr["sTickDataDays"] = ((DataTable)ViewState["mdNEW_CHARTDATACONFIG"]).Rows[0]["sTickDataDays"];
            oDataTable.Rows.InsertAt(odr, 0);
            ViewState["mdCHARTDATACONFIG"] = oDataTable;
        }
        LoadChartDataConfig();


        // The stash is cleared only after the reload, so a second cancel does not insert the row
        // twice.
        ViewState["mdNEW_CHARTDATACONFIG"] = null;
        CheckBoxClear(gvChartConfigData, "chbItemDel");
        ResetChartDataConfig();
        hidChartDataRowInd.Value = "";
        hidMode.Value = "";
        ddlExchSeg.SelectedIndex = 0;
        ddlDataType.SelectedIndex = 0;
        ddlComprsnMode.SelectedIndex = 0;
        txtTradingDays.Text = "";
        txtTickTrdngDays.Text = "";
    }

    /// <summary>
    /// Shared by btnAuth_Click and ValidateTemplate. An empty config grid stops the save. In
    /// "authenticate" state the error goes through ErrorCollection; otherwise it goes through
    /// MsgBox.
    /// </summary>
    private void SubmitClk()
    {
        if (gvChartConfigData.Rows.Count <= 0)
        {
            if (btnAuth.Text.ToLower() == "authenticate")
            {
                ErrorCollection.Clear();
                ErrorCollection.Add("ERR009", "Chart Data Mapping");
                DisplayError();

                return;
            }
            else
            {
                MsgBox.ShowMessage("ERR009,Chart Data Mapping");
                return;
            }
        }

        DataTable chartData = (DataTable)ViewState["mdChart"];
        // The extra columns are added only once per table. DataColumnCollection.Add throws on a
        // duplicate column name when a second submit reaches this point with the same ViewState
        // table.
        if (!chartData.Columns.Contains("sDataDownloadMode"))
        {
        chartData.Columns.Add("sDataDownloadMode");
        chartData.Columns.Add("sFTPServer");
        chartData.Columns.Add("sFTPBase");
        chartData.Columns.Add("sFTPUserName");
        chartData.Columns.Add("sFTPPassword");
        chartData.Columns.Add("sFTPPort");
        chartData.Columns.Add("sChartDetailsId");
        chartData.Columns.Add("cXContinueData");
        chartData.Columns.Add("cXOverrideData");
        chartData.Columns.Add("cHistuData");
        }
        // All values go into row 0, so the chart table must hold at least one row.
        chartData.Rows[0]["sDataDownloadMode"] = ddlDownloadMode.SelectedValue;
        chartData.Rows[0]["sFTPServer"] = txtChartFTPServer.Text;
        chartData.Rows[0]["sFTPBase"] = txtChartFTPBase.Text;
        chartData.Rows[0]["sFTPUserName"] = txtChrtFTPUN.Text;
        // The password is chosen in order: ViewState["mdChrtFTPPwd"] first, then the hidden field
        // overrides it when non-empty. If neither is set, the column keeps its earlier value.
        if (ViewState["mdChrtFTPPwd"] != null)
        {
            chartData.Rows[0]["sFTPPassword"] = ViewState["mdChrtFTPPwd"].ToString();
        }
        if (!string.IsNullOrEmpty(hidChartFTPPwd.Value))
        {
            chartData.Rows[0]["sFTPPassword"] = hidChartFTPPwd.Value;
        }

        chartData.Rows[0]["sFTPPort"] = txtChrtFTPPort.Text;
        chartData.Rows[0]["sChartDetailsId"] = hidChartDetailID.Value;
        // The three checkboxes are stored as "Y"/"N". The same values are copied into cSelected of
        // the matching template rows below.
        chartData.Rows[0]["cXContinueData"] = chbIntraCont.Checked ? "Y" : "N";
        chartData.Rows[0]["cXOverrideData"] = chbAllManData.Checked ? "Y" : "N";
        chartData.Rows[0]["cHistuData"] = chbHistCot.Checked ? "Y" : "N";
        chartData.AcceptChanges();

        DataTable templateData = (DataTable)ViewState["mdTEMPLATE"];

        DataRow[] foundRowTemplate = templateData.Select("sTemplateId IN (" + GetDatasetEntityValueStr<DataTable>(templateData, "sTemplateId") + ")");

        // Only these three template ids are mapped to checkboxes; rows with any other id keep
        // their cSelected value.
        foreach (DataRow row in foundRowTemplate)
        {
            switch (row["sTemplateId"].ToString())
            {
                case "CXC001":
                    {
                        row.SetField("cSelected", chbIntraCont.Checked ? "Y" : "N");
                        break;
                    }
                case "CXC002":
                    {
                        row.SetField("cSelected", chbAllManData.Checked ? "Y" : "N");
                        break;
                    }
                case "H0001":
                    {
                        row.SetField("cSelected", chbHistCot.Checked ? "Y" : "N");
                        break;
                    }
            }
        }

        ctrlCommon.ClearObjects(templateData.Select("sTemplateId NOT IN (" + GetDatasetEntityValueStr<DataTable>(templateData, "sTemplateId") + ")"));
        templateData.AcceptChanges();

        // A missing config table is sent as an empty DataTable, so Save always receives three
        // tables.
        DataSet oDataSetOutput = ScreenClass.Save((DataTable)ViewState["mdChart"]
                                                    , templateData
                                                    , (ViewState["mdCHARTDATACONFIG"] == null) ? new DataTable() : (DataTable)ViewState["mdCHARTDATACONFIG"]);

        // When Save recorded errors, the method returns before the reload, so the user's input
        // stays on the page.
        if(ErrorCollection.Count > 0)
        {
            return;
        }

        LoadScreenInput();

        // Only the "authenticate" state shows the INF002 message; the other state is just reset to
        // "Authenticate".
        if (btnAuth.Text.ToLower() == "authenticate")
        {
            ErrorCollection.Clear();
            ErrorCollection.Add("INF002", "Details");
            DisplayError();
        }
        else
        {
            btnAuth.Text = "Authenticate";
        }
    }
    /// <summary>
    /// Clears ErrorCollection and checks download-mode-specific fields. It returns null when any
    /// error was added and returns sValues unchanged otherwise.
    /// </summary>
    private string[] ValidateTextBox(string[] sValues, string[] sLabels)
    {
        ErrorCollection.Clear();

        string sPwd = hidChartFTPPwd.Value;

        // Download mode index 1 needs a compression choice only when data type index 1 is selected
        // and a chart URL was entered.
        if (ddlDownloadMode.SelectedIndex == 1)
        {
            if (ddlDataType.SelectedIndex == 1 && txtChartURL.Text != "" && ddlComprsnMode.SelectedIndex == 0)
            {
                ErrorCollection.Add("ERR027", "ddlCompressionType,0");
            }
        }

        // Download mode index 2 makes every FTP field required. A port below 100 adds ERR022, for
        // example "21" fails and "2121" passes.
        if (ddlDownloadMode.SelectedIndex == 2)
        {
            if (string.IsNullOrEmpty(txtChartFTPServer.Text.Trim()))
            {
                ErrorCollection.Add("ERR009", "Chart FTP Server");
            }

            if (string.IsNullOrEmpty(txtChrtFTPUN.Text.Trim()))
            {
                ErrorCollection.Add("ERR009", "Chart FTP User Name");
            }

            if (string.IsNullOrEmpty(txtChrtFTPPort.Text.Trim()))
            {
                ErrorCollection.Add("ERR009", "Chart FTP Port Number");
            }
            else
            {
                if (Convert.ToInt32(txtChrtFTPPort.Text.ToString()) < 100)
                {
                    ErrorCollection.Add("ERR022", "Chart FTP Port");
                }
            }

            if (string.IsNullOrEmpty(sPwd.Trim()))
            {
                ErrorCollection.Add("ERR009", "Chart FTP Password");
            }

            if (string.IsNullOrEmpty(txtChartFTPBase.Text.Trim()))
            {
                ErrorCollection.Add("ERR009", "Chart FTP Base Path");
            }
           
        }

        if (ErrorCollection.Count > 0)
        {
            return null;
        }
        else
        {
            return sValues;
        }
    }
    #endregion
    #region Bind DropDownList
    /// <summary>
    /// Lists the distinct download modes found in the chart table and selects the first entry.
    /// </summary>
    private void BindDownloadModeDDL()
    {
        ddlDownloadMode.BindDropDownListWithSelect(ctrlCommon.Distinct((DataTable)ViewState["mdChart"], "sDataDownloadMode")
           , "sDataDownloadMode"
           , "sDataDownloadMode");
        ddlDownloadMode.SelectedIndex = 0;
    }
    /// <summary>
    /// Once the grid has rows, the segment list excludes segments already used in config rows, so
    /// each segment can be configured only once. For example, template segments A, B, C with A
    /// already configured leave B and C; Enumerable.Except also drops duplicates. With an empty
    /// grid, every template row is bound.
    /// </summary>
    private void BindExchSegDDL()
    {
        DataTable dt = (DataTable)ViewState["mdTEMPLATE"];

        if (gvChartConfigData.Rows.Count > 0)
        {
            ddlExchSeg.DataSource = ctrlCommon.GetColInEnumrable(dt, "sSegmentCode")
                .Except(ctrlCommon.GetDataTableColInEnumrable((DataTable)ViewState["mdCHARTDATACONFIG"], "sExchSeg"));
            ddlExchSeg.DataBind();
        }
        else
        {
            ddlExchSeg.BindDropDownListWithSelect(dt.Select(), "sSegmentCode", "sSegmentCode");
        }
        
        ddlExchSeg.SelectedIndex = 0;
    }
    /// <summary>
    /// Data types come straight from every template row, not from a distinct list.
    /// </summary>
    private void BindDataTypeDDL()
    {
        ddlDataType.BindDropDownListWithSelect(((DataTable)ViewState["mdTEMPLATE"]).Select(),
                                               "sDataType",
                                               "sDataType");
        ddlDataType.SelectedIndex = 0;
    }
    
    /// <summary>
    /// Offers the distinct compression types found in the template table.
    /// </summary>
    private void BindCompressModeDDL()
    {
        ddlComprsnMode.BindDropDownListWithSelect(ctrlCommon.Distinct((DataTable)ViewState["mdTEMPLATE"],
                                                          "cCompressType")
                                               , "cCompressType"
                                               , "cCompressType");
        ddlComprsnMode.SelectedIndex = 0;
    }
    #endregion

    #region Reset Chart Data Config

    /// <summary>
    /// Clears only the compression and trading-day inputs; the segment and data type choices are
    /// kept.
    /// </summary>
    private void ResetChartDataConfig()
    {
        ddlComprsnMode.SelectedIndex = 0;
        txtTradingDays.Text = "";
        txtTickTrdngDays.Text = "";
    }

    #endregion

    #region Validations

    /// <summary>
    /// Adds errors for a new config row without clearing ErrorCollection, so errors from earlier
    /// checks stay. The duplicate-segment check builds its key from index, so index 0 gives
    /// "ICPriceConfig50". The rules compare the data type case-insensitively.
    /// </summary>
    private void AddChecks(string sValue, DataTable dt, string tableName, int index)
    {
        if (dt.Select("sExchSeg='" + sValue + "'").Length > 0)
        {
            ErrorCollection.Add("ICPriceConfig5" + index, "Exch Seg");
        }
        string typeOfData = ddlDataType.SelectedValue;

        // "Continuous Intra" needs a real compression choice (index above 0) and positive trading
        // days. Tick data days are required only when the compression value is "T".
        if (typeOfData.Equals("Continuous Intra", StringComparison.InvariantCultureIgnoreCase) &&
            (ddlComprsnMode.SelectedIndex <= 0))
        {
            ErrorCollection.Add("ERR027", "Compression Mode,0");
        }

        if (typeOfData.Equals("Continuous Intra",StringComparison.InvariantCultureIgnoreCase) &&
            (string.IsNullOrEmpty(txtTradingDays.Text) || !IsPositiveShort(txtTradingDays.Text)))
        {
            ErrorCollection.Add("ERR009", "Trading Days");
        }

        if (typeOfData.Equals("Continuous Intra",StringComparison.InvariantCultureIgnoreCase) &&
                ddlComprsnMode.SelectedValue.Equals("T", StringComparison.InvariantCultureIgnoreCase) &&
                (string.IsNullOrEmpty(txtTickTrdngDays.Text) || !IsPositiveShort(txtTickTrdngDays.Text) ))
        {
            ErrorCollection.Add("ERR009", "Tick Data Trading Days");
        }

        // "Historical" needs only positive trading days.
        if (typeOfData.Equals("Historical", StringComparison.InvariantCultureIgnoreCase) &&
            (string.IsNullOrEmpty(txtTradingDays.Text) || !IsPositiveShort(txtTradingDays.Text)))
        {
            ErrorCollection.Add("ERR009", "Trading Days");
        }
    }

    /// <summary>
    /// Accepts only values that parse as a short and are above zero. "12" passes; "0", "-3", "abc"
    /// and "40000" (above 32767) fail.
    /// </summary>
    private static bool IsPositiveShort(string sValue)
    {
        short nValue;
        return short.TryParse(sValue, out nValue) && nValue > 0;
    }

    #endregion
    #region btnAddChartConfig_Click
    /// <summary>
    /// Validates the form with AddChecks and shows any errors without adding the row.
    /// </summary>
    protected void btnAddChartConfig_Click(object sender, EventArgs e)
    {
        AddChecks(ddlExchSeg.SelectedValue, (DataTable)ViewState["mdCHARTDATACONFIG"], "Chart Data Config", 0);

        if (ErrorCollection.Count > 0)
        {
            DisplayError();
            return;
        }
        else
        {
            Button btn_AddChartConfig_Click = (Button)sender;
            if (!ddlComprsnMode.Enabled)
            {
                ddlComprsnMode.SelectedValue = null;                
            }

            // BtnAdd receives the config table and the input controls. The grid is then rebound
            // and the form reset.
            BtnAdd(btn_AddChartConfig_Click, (DataTable)ViewState["mdCHARTDATACONFIG"],
                            ddlExchSeg,
                            ddlDataType,
                            txtTradingDays,
                            ddlComprsnMode,
                            txtTickTrdngDays);
            LoadChartDataConfig();
            ResetChartDataConfig();
            // Clears the row index and mode markers that RowCommand sets for an edit.
            hidChartDataRowInd.Value = "";
            hidMode.Value = "";
        }
    }
    #endregion

    #region btnDelChartConfig_Click
    /// <summary>
    /// Checks whether any checked config id is still referenced from md_SESSIONCONFIG. A result
    /// above -1 blocks the delete, and ERR015 names the segment and data type of the first checked
    /// row.
    /// </summary>
    protected void btnDelChartConfig_Click(object sender, EventArgs e)
    {
        int iRef = ctrlCommon.GetDataReferenced("md_SESSIONCONFIG", "nMapSegID", sSelectedCHARTDATACONFIGIDs());

        if (iRef > -1)
        {
            DataRow[] dr = ((DataTable)ViewState["mdCHARTDATACONFIG"]).Select("nMapSegId IN (" + sSelectedCHARTDATACONFIGIDs() + ")");
            ErrorCollection.Add("ERR015", "Chart Configuration (" + Convert.ToString(dr[0]["sExchSeg"]) + "," + dr[0]["sDataType"].ToString() + ")");
            DisplayError();

            return;
        }

        Button button = sender as Button;
        // btnDelClick does the removal. After it the grid is rebound and every input is reset to
        // its first entry or cleared.
        btnDelClick(button, (DataTable)ViewState["mdCHARTDATACONFIG"]);

        LoadChartDataConfig();
        ddlExchSeg.SelectedIndex = 0;
        ddlDataType.SelectedIndex = 0;
        ddlComprsnMode.SelectedIndex = 0;
        txtTradingDays.Text = "";
        txtTickTrdngDays.Text = "";
    }
    #endregion
    #region btnCanelModification_Clk
    protected void btnCanelModification_Clk(object sender, EventArgs e)
    {
        CancelModification();
    }
    #endregion 
    #region btnSubmit_Click
    /// <summary>
    /// Runs in two phases keyed on btnAuth's text. In "authenticate" state it only opens the
    /// credential panel; otherwise it validates and steps back one view.
    /// </summary>
    protected void btnSubmit_Click(object sender, EventArgs e)
    {
        if (btnAuth.Text.ToLower() == "authenticate")
        {
            divAuth.Style["display"] = "";
            divChart.Style["display"] = "none";
            divSubmit.Style["display"] = "none";
            // Download mode index 2 asks for both user id and password. Any other mode fixes the
            // user id to "chartuser", locks that box and focuses the password.
            if (ddlDownloadMode.SelectedIndex == 2)
            {
                txtUid.Text = "";
                txtPwd.Text = "";
                txtUid.Enabled = true;
                txtPwd.Enabled = true;
            }
            else
            {
                txtUid.Text = "chartuser";
                txtUid.Enabled = false;
                hidUid.Value = "chartuser";
                txtPwd.Text = "";
                txtPwd.Enabled = true;
                this.Page.SetFocus(txtPwd.ID);
            }
        }
        else
        {
            ErrorCollection.Clear();

            // Mode index 2 copies the typed credentials into hidden fields and clears the hidden
            // FTP password. Other modes clear the credentials and require every FTP field instead.
            if (ddlDownloadMode.SelectedIndex == 2)
            {
                hidUid.Value = txtUid.Text.Trim();
                hidPwd.Value = txtPwd.Text.Trim();
                hidChartFTPPwd.Value = "";
            }
            else
            {

                hidUid.Value = string.Empty;
                hidPwd.Value = string.Empty;

                if (string.IsNullOrEmpty(txtChartFTPServer.Text.Trim()))
                {
                    ErrorCollection.Add("ERR009", "Chart FTP Server");
                }

                if (string.IsNullOrEmpty(txtChrtFTPUN.Text.Trim()))
                {
                    ErrorCollection.Add("ERR009", "Chart FTP User Name");
                }

                if (string.IsNullOrEmpty(txtChrtFTPPort.Text.Trim()))
                {
                    ErrorCollection.Add("ERR009", "Chart FTP Port Number");
                }
                else
                {
                    int nPort;
                    // Unlike the other port check, TryParse sends non-numeric text to ERR022 as
                    // well.
                    if (!int.TryParse(txtChrtFTPPort.Text.ToString(), out nPort) || nPort < 100)
                    {
                        ErrorCollection.Add("ERR022", "Chart FTP Port");
                    }
                }
                if (string.IsNullOrEmpty(hidChartFTPPwd.Value.Trim()))
                {
                    ErrorCollection.Add("ERR009", "Chart FTP Password");
                }

                if (string.IsNullOrEmpty(txtChartFTPBase.Text.Trim()))
                {
                    ErrorCollection.Add("ERR009", "Chart FTP Base Path");
                }
            }


            if (ErrorCollection.Count > 0)
            {
                DisplayError();

                return;
            }
            else
            {
                // Steps the multiview back one view, reversing the +1 that
                // ddlDownloadMode_SelectedIndexChanged applies for FTP.
                mdvwChart.ActiveViewIndex = mdvwChart.ActiveViewIndex - 1;
            }
        }
    }
    #endregion

    #region btnAuth_Click
    protected void btnAuth_Click(object sender, EventArgs e)
    {
        SubmitClk();
    }
    #endregion

    #region btnBack_Click
    /// <summary>
    /// In "authenticate" state the multiview steps back one view. Otherwise the button is reset and
    /// Response.Redirect(…, true) ends the response, so the focus code below runs only in the first
    /// case.
    /// </summary>
    protected void btnBack_Click(object sender, EventArgs e)
    {
        if (btnAuth.Text.ToLower() == "authenticate")
        {
            mdvwChart.ActiveViewIndex = mdvwChart.ActiveViewIndex - 1;
        }
        else
        {
            if (btnAuth.Text.ToLower() == "modify")
            {
                btnAuth.Text = "Authenticate";
            }
            Response.Redirect("TemplateList.aspx", true);
        }
        if (btnAuth.Text.ToLower() != btnAuthCancel.ID.ToLower())
        {
            this.Page.SetFocus(txtUid.ID);
        }
    }
    #endregion

    #region ddlDataType_SelectedIndexChanged
    /// <summary>
    /// With rows in the grid, the segment list is filtered again to exclude segments already
    /// configured.
    /// </summary>
    protected void ddlDataType_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (gvChartConfigData.Rows.Count > 0)
        {
            ddlExchSeg.DataSource = ctrlCommon.Distinct((DataTable)ViewState["mdTEMPLATE"], "sSegmentCode")
                .Except(ctrlCommon.GetDataTableColInEnumrable((DataTable)ViewState["mdCHARTDATACONFIG"], "sExchSeg"));
            ddlExchSeg.DataBind();
        }

        // Only "Continuous Intra" turns on compression and tick days. Any other type resets
        // compression to its first entry and clears and disables tick days.
        if (ddlDataType.SelectedValue.Equals("Continuous Intra",StringComparison.InvariantCultureIgnoreCase))
        {
            ddlComprsnMode.Enabled = true;
            txtTickTrdngDays.Enabled = true;
            txtTickTrdngDays.Attributes.Remove("disabled");
        }
        else
        {
            ddlComprsnMode.SelectedIndex = 0;
            txtTickTrdngDays.Text = "";
            txtTickTrdngDays.Enabled = false;
        }
        this.Page.SetFocus(ddlExchSeg.ID);
    }
    #endregion

    #region ddlComprsnMode_SelectedIndexChanged
    /// <summary>
    /// Compression "B" (any case) clears and disables tick days through the HTML attribute; every
    /// other value removes that attribute.
    /// </summary>
    protected void ddlComprsnMode_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (ddlComprsnMode.SelectedValue.Equals("B",StringComparison.InvariantCultureIgnoreCase))
        {
            txtTickTrdngDays.Text = "";
            txtTickTrdngDays.Attributes.Add("disabled", "disabled");
        }
        else
        {
            txtTickTrdngDays.Attributes.Remove("disabled");
        }
        this.Page.SetFocus(txtTickTrdngDays.ID);
    }
    #endregion

    #region Grid Events    
    /// <summary>
    /// Passes the grid, the ViewState table key and the two checkbox ids to the row-state helpers
    /// on each bound row.
    /// </summary>
    protected void gvChartConfigData_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        RowStatePresistor(sender as GridView, e, "mdCHARTDATACONFIG", "chbAllDel", "chbItemDel");

        GridViewPresistRowState(sender as GridView, e, true);
    }

    /// <summary>
    /// RowCreated runs on every request, including when rows are rebuilt from ViewState. That
    /// repeats the tooltips and the async postback registration of the header checkbox with
    /// ScriptManager1.
    /// </summary>
    protected void gvChartConfigData_RowCreated(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.Header)
        {
            CheckBox allDelChxBx = e.Row.FindControl("chbAllDel") as CheckBox;
            if (allDelChxBx != null)
            {
                allDelChxBx.ToolTip = "Select All";
                ScriptManager1.RegisterAsyncPostBackControl(allDelChxBx);
            }
        }
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            CheckBox itemDelChxBx = e.Row.FindControl("chbItemDel") as CheckBox;
            if (itemDelChxBx != null)
            {
                itemDelChxBx.ToolTip = "Delete";                
            }
        }
    }

    /// <summary>
    /// Deletion from a row checkbox is handled by GridViewDeleteCheckboxclick.
    /// </summary>
    protected void gvChartConfigData_Delete(object sender, EventArgs e)
    {
        GridViewDeleteCheckboxclick(sender, gvChartConfigData);
    }
    /// <summary>
    /// "Edit" loads the chosen row into the form instead of using inline editing. CommandArgument
    /// is parsed as the row index on the current page and used for both Rows and DataKeys.
    /// </summary>
    protected void gvChartConfigData_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        if (gvChartConfigData.Rows.Count > 0)
        {
            if (e.CommandName == "Edit")
            {
                // Stashes a copy of the row being edited so CancelModification can restore it.
                ViewState["mdNEW_CHARTDATACONFIG"] = CopyRowToNewTable(((DataTable)ViewState["mdCHARTDATACONFIG"]).Select(),
                                                    (DataTable)ViewState["mdNEW_CHARTDATACONFIG"], 
                                                    gvChartConfigData.Rows[Convert.ToInt16(e.CommandArgument)].RowIndex);

                // The segment list is rebound with every segment, not just unused ones, so the
                // edited row's own segment can be selected.
                ddlExchSeg.BindDropDownListWithSelect(ctrlCommon.Distinct((DataTable)ViewState["mdTEMPLATE"], "sSegmentCode"),
                                                        "sSegmentCode",
                                                        "sSegmentCode");
                ddlDataType.BindDropDownListWithSelect(((DataTable)ViewState["mdTEMPLATE"]).Select()
                                                       , "sDataType"
                                                       , "sDataType");

                // The segment is read from cell 2, which holds HTML-encoded text, so it is decoded
                // before matching a dropdown value.
                ddlExchSeg.SelectedValue = HttpUtility.HtmlDecode(gvChartConfigData.Rows[Convert.ToInt16(e.CommandArgument)].Cells[2].Text);
                ddlDataType.SelectedValue = Convert.ToString(gvChartConfigData.DataKeys[Convert.ToInt16(e.CommandArgument)].Values["sDataType"]);

                ddlComprsnMode.BindDropDownListWithSelect(ctrlCommon.Distinct((DataTable)ViewState["mdTEMPLATE"],
                                                                  "cCompressType")
                                                       , "cCompressType"
                                                       , "cCompressType");
                // The stored compression mode is restored only when data type index 1 is selected.
                if (ddlDataType.SelectedIndex == 1)
                {
                    ddlComprsnMode.SelectedValue = Convert.ToString(gvChartConfigData.DataKeys[Convert.ToInt16(e.CommandArgument)]
                                                       .Values["sCompressMode"]);
                }

                if (ddlComprsnMode.SelectedValue.Equals("T", StringComparison.InvariantCultureIgnoreCase))
                {
                    txtTickTrdngDays.Attributes.Remove("disabled");
                }
                else
                {
                    txtTickTrdngDays.Attributes.Add("disabled","disabled");
                }
                // This test is case-sensitive. For "Continuous Intra" it re-enables tick days even
                // when the "T" test above disabled them.
                if (ddlDataType.SelectedValue == "Continuous Intra")
                {
                    ddlComprsnMode.Enabled = true;
                    txtTickTrdngDays.Enabled = true;
                    txtTickTrdngDays.Attributes.Remove("disabled");
                }
                else
                {
                    txtTickTrdngDays.Enabled = false;
                    ddlComprsnMode.Enabled = false;
                    txtTickTrdngDays.Attributes.Add("disabled", "disabled");
                    ddlComprsnMode.Attributes.Add("disabled", "disabled");
                }

                txtTradingDays.Text = Convert.ToString(gvChartConfigData.DataKeys[Convert.ToInt16(e.CommandArgument)]
                    .Values["sTradingDays"]);
                txtTickTrdngDays.Text = Convert.ToString(gvChartConfigData.DataKeys[Convert.ToInt16(e.CommandArgument)]
                    .Values["sTickDataDays"]);

                // hidMode "1" and the row index mark edit mode. Delete is disabled until the edit
                // is saved or cancelled.
                hidMode.Value = "1";
                hidChartDataRowInd.Value = e.CommandArgument.ToString();

                btnDelChartConfig.Enabled = false;
                btnCanelModification.Enabled = true;

                ddlOnEditingDataBound();
                this.Page.SetFocus(txtTradingDays.ID);
            }
        }
    }
    /// <summary>
    /// RowCommand has already handled "Edit", so EditIndex -1 keeps the grid out of inline edit
    /// mode.
    /// </summary>
    protected void gvChartConfigData_RowEditing(object sender, GridViewEditEventArgs e)
    {
        gvChartConfigData.EditIndex = -1;
    }
    /// <summary>
    /// Paging is delegated to GridViewIndexChanging.
    /// </summary>
    protected void gvChartConfigData_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        GridViewIndexChanging(sender, e);
    }
    #endregion Grid Events

    #region Protected Methods

    protected void Page_Load(object sender, EventArgs e)
    {
        OnLoad();
    }

    #endregion
    #region ddlDownloadMode_SelectedIndexChanged
    /// <summary>
    /// "FTP" (any case) moves to the next view and shows only the submit panel. The password box
    /// shows one asterisk per stored character, for example a five-character password renders
    /// "*****", so the stored value is never rendered.
    /// </summary>
    protected void ddlDownloadMode_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (ddlDownloadMode.SelectedValue.Equals("FTP",StringComparison.InvariantCultureIgnoreCase))
        {
            divChart.Style["display"] = "none";
            divChartTemplateList.Style["display"] = "none";
            divSubmit.Style["display"] = "";
            mdvwChart.ActiveViewIndex = mdvwChart.ActiveViewIndex + 1;

            if (hidChartFTPPwd.Value.Trim() == "")
            {
                txtChrtFTPPwd.Attributes.Add("value", hidChartFTPPwd.Value.Trim());
            }
            else
            {
                txtChrtFTPPwd.Attributes.Add("value", string.IsNullOrEmpty(hidChartFTPPwd.Value.ToString().Trim()) == false ? ("".PadRight(hidChartFTPPwd.Value.ToString().Length, '*')) : "");
            }
            
        }
        else
        {
            // For other modes in "modify" state, the credential panel opens. Index 2 restores the
            // saved credentials; otherwise the user id is fixed to "chartuser". Outside "modify"
            // state, only the template list is shown.
            divChart.Style["display"] = "";
            divChartTemplateList.Style["display"] = "none";
            divSubmit.Style["display"] = "none";
            if (btnAuth.Text.ToLower() == "modify")
            {
                divChartTemplateList.Style["display"] = "none";
                divChart.Style["display"] = "none";
                divSubmit.Style["display"] = "none";
                divAuth.Style["display"] = "";
                if (ddlDownloadMode.SelectedIndex == 2)
                {
                    txtUid.Text = string.IsNullOrEmpty(hidUid.Value) ? "" : hidUid.Value;
                    txtUid.Enabled = true;

                    txtPwd.Text = string.IsNullOrEmpty(hidPwd.Value) ? "" : hidPwd.Value;
                    txtPwd.Enabled = true;
                }
                else
                {
                    hidUid.Value = "chartuser";
                    txtUid.Text = hidUid.Value;
                    txtUid.Enabled = false;
                    this.Page.SetFocus(txtPwd.ID);
                }
            }
            else
            {
                divAuth.Style["display"] = "none";
                divSubmit.Style["display"] = "none";
                divChart.Style["display"] = "none";
                divChartTemplateList.Style["display"] = "";
            }
            this.Page.SetFocus(btnBack.ID);
           

        }
    }
    #endregion

    #region ValidateTemplate
    /// <summary>
    /// Server-side validator hook. It returns "modify" state to "Authenticate" before calling
    /// SubmitClk, so the save follows the "authenticate" message path.
    /// </summary>
    protected void ValidateTemplate(object sender, ServerValidateEventArgs e)
    {
        if (btnAuth.Text.ToLower() == "modify")
        {
            btnAuth.Text = "Authenticate";
        }

        SubmitClk();
    }
    #endregion

}
