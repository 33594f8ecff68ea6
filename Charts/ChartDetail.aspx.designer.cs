// The controls of ChartDetail.aspx that its code uses.

public partial class ChartDetail
{
    protected System.Web.UI.WebControls.Button btnAddChartConfig;
    protected System.Web.UI.WebControls.Button btnCanelModification;
    protected System.Web.UI.WebControls.CheckBox chbAllManData;
    protected System.Web.UI.WebControls.CheckBox chbChngDatDwnld;
    protected System.Web.UI.WebControls.CheckBox chbIntraCont;
    protected System.Web.UI.WebControls.CheckBox chbHistCot;
    protected System.Web.UI.WebControls.CustomValidator cvCheckValidations;
    protected System.Web.UI.WebControls.DropDownList ddlDownloadMode;
    protected System.Web.UI.WebControls.DropDownList ddlExchSeg;
    protected System.Web.UI.WebControls.DropDownList ddlDataType;
    protected System.Web.UI.WebControls.DropDownList ddlComprsnMode;
    protected System.Web.UI.HtmlControls.HtmlGenericControl divChartTemplateList;
    protected System.Web.UI.HtmlControls.HtmlGenericControl divChart;
    protected System.Web.UI.HtmlControls.HtmlGenericControl divSubmit;
    protected System.Web.UI.HtmlControls.HtmlGenericControl divAuth;
    protected System.Web.UI.WebControls.GridView grdTemplateList;
    protected System.Web.UI.WebControls.GridView gvChartConfigData;
    protected System.Web.UI.HtmlControls.HtmlInputHidden hidMode;
    protected System.Web.UI.HtmlControls.HtmlInputHidden hidChartDataRowInd;
    protected System.Web.UI.WebControls.HiddenField hidChartFTPPwd;
    protected System.Web.UI.WebControls.HiddenField hidUid;
    protected System.Web.UI.WebControls.HiddenField hidPwd;
    protected System.Web.UI.WebControls.TextBox txtChartURL;
    protected System.Web.UI.WebControls.TextBox txtChartFTPServer;
    protected System.Web.UI.WebControls.TextBox txtChartFTPBase;
    protected System.Web.UI.WebControls.TextBox txtChrtFTPUN;
    protected System.Web.UI.WebControls.TextBox txtChrtFTPPort;
    protected System.Web.UI.WebControls.TextBox txtChrtFTPPwd;
    protected System.Web.UI.WebControls.TextBox txtTradingDays;
    protected System.Web.UI.WebControls.TextBox txtTickTrdngDays;
    protected System.Web.UI.WebControls.TextBox txtUid;
    protected System.Web.UI.WebControls.TextBox txtPwd;
}
