<%@ Page Language="C#" AutoEventWireup="true" Inherits="ChartDetail" %>

<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title></title>
    <script type="text/javascript" src="Scripts/ChartDetail.js?ver=1.0.0.0"></script>

    <style type="text/css">
        body{
 	        margin: 0 auto;
	        float: none;  
	        min-height:97%;
	        position:absolute;
	        width:98%;
	        font-family: Verdana, Arial, sans-serif;
	        font-size: 12px;
	        color: #06377c;
	        padding: 10px
        }
    </style>
</head>
<body>
    <div id="errorDialog" title="LanteTorAdmin" style="display:none;"></div>

    <form id="form1" runat="server">
        <div id="divMain">
            <div id="divChartTemplateList" runat="server">
                <asp:GridView ID="grdTemplateList" runat="server" DataKeyNames="sTemplateId" AutoGenerateColumns="false"
                    TabIndex="1" BorderWidth="1px" Width="90%" CellPadding="4" EmptyDataText="No Records found"
                    OnRowCommand="grdTemplateList_RowCommand" OnRowEditing="grdTemplateList_RowEditing"
                    OnRowCreated="grdTemplateList_RowCreated">
                    <Columns>
                        <asp:TemplateField HeaderText="" ItemStyle-Width="50px">
                            <ItemTemplate>
                                <asp:LinkButton ID="lnkEdit" runat="server" CommandName="Edit" Text="Edit"
                                    OnClientClick="javascript:Disable();" CausesValidation="false"></asp:LinkButton>
                            </ItemTemplate>
                            <ItemStyle />
                        </asp:TemplateField>
                        <asp:BoundField DataField="sTemplateId" HeaderText="Template ID">
                            <HeaderStyle HorizontalAlign="Center" />
                        </asp:BoundField>
                    </Columns>
                </asp:GridView>
            </div>
            <div id="divChart" runat="server" style="display: none;">
                <div style="width: 98%">
                    <fieldset>
                        <legend><strong>Chart Details</strong></legend>
                        <table cellpadding="2px" cellspacing="2px" border="0">
                            <tr>
                                <td style="width: 20%" >Data Download Mode:
                                </td>
                                <td>
                                    <asp:DropDownList ID="ddlDownloadMode" runat="server" TabIndex="2"></asp:DropDownList>
                                </td>
                                <td style="width: 20px">&nbsp;</td>
                                <td style="width: 20%">Allow Manual Data Download:</td>
                                <td>
                                    <asp:CheckBox ID="chbAllManData" runat="server" Checked="true" TabIndex="3" />
                                </td>
                                <td style="width: 20px">&nbsp;</td>
                                <td id="td5" runat="server" style="width: 20%">Change DataDownload Mode:</td>
                                <td id="Td6" runat="server" colspan="5">
                                    <asp:CheckBox ID="chbChngDatDwnld" runat="server" Checked="true" TabIndex="4" />
                                </td>
                            </tr>
                            <tr>
                                <td>Chart URL:<span >*</span></td>
                                <td>
                                    <asp:TextBox ID="txtChartURL" runat="server" MaxLength="200" TabIndex="5"></asp:TextBox>
                                </td>
                                <td >&nbsp;</td>
                                <td>Continous Data:</td>
                                <td>Intraday Continous:</td>
                                <td>
                                    <asp:CheckBox ID="chbIntraCont" runat="server" TabIndex="6" />
                                </td>
                                <td>&nbsp;</td>
                                <td id="td7" runat="server">Historic Continous:</td>
                                <td id="Td8" runat="server" colspan="5">
                                    <asp:CheckBox ID="chbHistCot" runat="server" TabIndex="7" />
                                </td>
                            </tr>
                        </table>
                        <br />
                        <table cellpadding="0" cellspacing="0" border="0" width="98%">
                            <tr>
                                <td>
                                    <div id="ChartFTPConfiguration">
                                        <table width="100%" border="0" cellspacing="1" cellpadding="1">
                                            <tr>
                                                <td>Chart FTP Server Name:<span>*</span></td>
                                                <td>
                                                    <asp:TextBox ID="txtChartFTPServer" runat="server" MaxLength="255" TabIndex="8"></asp:TextBox>
                                                </td>
                                                <td>Chart FTP Base Path:</td>
                                                <td>
                                                    <asp:TextBox ID="txtChartFTPBase" runat="server" MaxLength="255" TabIndex="9"></asp:TextBox>
                                                </td>
                                            </tr>
                                            <tr>
                                                <td>Chart FTP User Name:<span>*</span></td>
                                                <td>
                                                    <asp:TextBox ID="txtChrtFTPUN" runat="server" MaxLength="50" TabIndex="10"></asp:TextBox>
                                                </td>
                                                <td>Chart FTP Port:<span>*</span></td>
                                                <td>
                                                    <asp:TextBox ID="txtChrtFTPPort" runat="server" MaxLength="7" TabIndex="11"
                                                        onkeypress="javascript:return Text_NumKeyPress(event);"></asp:TextBox>
                                                </td>
                                                <td>Chart FTP Password:<span>*</span></td>
                                                <td>
                                                    <asp:TextBox ID="txtChrtFTPPwd" runat="server" TextMode="Password" MaxLength="50" TabIndex="12"></asp:TextBox>
                                                </td>
                                            </tr>
                                        </table>
                                    </div>
                                </td>
                            </tr>
                        </table>

                        <div></div>

                        <table cellpadding="0" cellspacing="0" border="0" width="98%">  
                            <tr>
                                <td>
                                    <div id="ChartDataConfig" >
                                        <table width="100%" border="0" cellspacing="1" cellpadding="1">
                                            <tr>
                                                <td>Exchange Segment:</td>
                                                <td>
                                                    <asp:DropDownList ID="ddlExchSeg" runat="server" TabIndex="13"></asp:DropDownList>
                                                </td>
                                                <td>Type of Data:<span >*</span></td>
                                                <td>
                                                    <asp:DropDownList ID="ddlDataType" runat="server" TabIndex="14" AutoPostBack="false"
                                                        OnChange="javascript:OnDataTypeChange();"></asp:DropDownList>
                                                </td>
                                                <td>Trading Days:<span>*</span></td>
                                                <td>
                                                    <asp:TextBox ID="txtTradingDays" runat="server" MaxLength="7" TabIndex="15"
                                                        onkeypress="javascript:return Text_NumKeyPress(event);"></asp:TextBox>
                                                </td>
                                            </tr>
                                            <tr>
                                                <td>Compression Mode:</td>
                                                <td>
                                                    <asp:DropDownList ID="ddlComprsnMode" runat="server" TabIndex="16" Enabled="false"></asp:DropDownList>
                                                </td>

                                                <td>Tick Data Trading Days:<span >*</span></td>
                                                <td>
                                                    <asp:TextBox ID="txtTickTrdngDays" runat="server" MaxLength="7" TabIndex="17"
                                                        onkeypress="javascript:return Text_NumKeyPress(event);" Enabled="false"></asp:TextBox>
                                                </td>
                                                <td>&nbsp;</td>
                                                <td>*Trading Days and Tick Data Trading Days are Trading Days Excluding Current Day</td>
                                            </tr>      
                                            <tr>
                                                <td colspan="6">
                                                    <asp:GridView ID="gvChartConfigData" runat="server" AutoGenerateColumns="false"
                                                        AllowPaging="true" EnableViewState="true" EmptyDataText="No records Found"
                                                        CellPadding="4" Width="80%"
                                                        DataKeyNames="nMapSegID,sDataType,sTradingDays,sCompressMode,sTickDataDays"
                                                        PageSize="10"
                                                        OnRowCreated="gvChartConfigData_RowCreated"
                                                        OnRowCommand="gvChartConfigData_RowCommand"
                                                        OnRowEditing="gvChartConfigData_RowEditing"
                                                        OnRowDataBound="gvChartConfigData_RowDataBound"
                                                        OnPageIndexChanging="gvChartConfigData_PageIndexChanging">
                                                        <Columns>
                                                            <asp:TemplateField ItemStyle-Width="70px">
                                                                <HeaderTemplate>
                                                                    <asp:CheckBox ID="chbAllDel" runat="server" Text="Delete" AutoPostBack="true"
                                                                        OnCheckedChanged="gvChartConfigData_Delete" />
                                                                </HeaderTemplate>
                                                                <ItemTemplate>
                                                                    <asp:CheckBox ID="chbItemDel" runat="server" />
                                                                </ItemTemplate>
                                                                <ItemStyle HorizontalAlign="Left" />
                                                                <ItemStyle HorizontalAlign="Center" />
                                                            </asp:TemplateField>
                                                            <asp:TemplateField HeaderText="" ItemStyle-Width="50px">
                                                                <ItemTemplate>
                                                                    <asp:LinkButton ID="lnkEdit" runat="server" CommandName="Edit" Text="Edit"
                                                                        OnClientClick="javascript:Disable();" CausesValidation="false"></asp:LinkButton>
                                                                </ItemTemplate>
                                                                <ItemStyle />
                                                            </asp:TemplateField>
                                                            <asp:BoundField DataField="sExchSeg" HeaderText="Exchange Segment">
                                                                <HeaderStyle HorizontalAlign="Center" />
                                                            </asp:BoundField>
                                                            <asp:BoundField DataField="sDataType" HeaderText="Type of Data">
                                                                <HeaderStyle HorizontalAlign="Center" />
                                                            </asp:BoundField>
                                                            <asp:BoundField DataField="sTradingDays" HeaderText="Trading Days">
                                                                <HeaderStyle HorizontalAlign="Center" />
                                                            </asp:BoundField>
                                                            <asp:BoundField DataField="sCompressMode" HeaderText="Compression Mode">
                                                                <HeaderStyle HorizontalAlign="Center" />
                                                            </asp:BoundField>
                                                            <asp:BoundField DataField="sTickDataDays" HeaderText="Tick Data Trading Days">
                                                                <HeaderStyle HorizontalAlign="Center" />
                                                            </asp:BoundField>
                                                        </Columns>
                                                    </asp:GridView>
                                                </td>
                                            </tr>  
                                            <tr>
                                                <td  colspan="6">
                                                    <asp:Button ID="btnAddChartConfig" runat="server" Text="Add" TabIndex="18"
                                                        CausesValidation="false" OnClick="btnAddChartConfig_Click" />
                                                    <asp:Button ID="btnDelChartConfig" runat="server" Text="Delete" TabIndex="19"
                                                        CausesValidation="false" OnClick="btnDelChartConfig_Click" />
                                                    <asp:Button ID="btnCanelModification" runat="server" Text="Cancel" TabIndex="20"
                                                        Enabled="false" CausesValidation="false" OnClick="btnCanelModification_Clk" />
                                                </td>
                                            </tr>
                                        </table>
                                    </div>
                                </td>
                            </tr>
                        </table>
                    </fieldset>
                </div>
                <div>
                    <input id="hidMode" runat="server" type="hidden" />
                    <input id="hidChartDataRowInd" runat="server" type="hidden" />        
                </div>
            </div>
            <div id="divSubmit" runat="server" style="display: none;">
                <table cellpadding="1" cellspacing="1">
                    <tr>
                        <td style="height: 2px"></td>
                    </tr>
                    <tr>
                        <td>
                            <asp:Button ID="btnSubmit" runat="server" Text="Submit" TabIndex="21" OnClick="btnSubmit_Click" />
                            <asp:Button ID="btnBack" runat="server" Text="Back" TabIndex="22"
                                OnClientClick="javascript:Disable();" CausesValidation="false" OnClick="btnBack_Click" />
                        </td>
                    </tr>
                </table>
            </div>

            <asp:CustomValidator Display="None" ID="cvCheckValidations" runat="server" ClientValidationFunction="ValidateTemplate"></asp:CustomValidator>
        </div>

        <asp:HiddenField ID="hidChartFTPPwd" runat="server" />

        <div id="divAuth" runat="server" style="display: none;">
            <table cellpadding="2px" cellspacing="2px" border="0">
                <tr>
                    <td style="width: 20%">Uid:</td>
                    <td>
                        <asp:TextBox ID="txtUid" runat="server" AUTOCOMPLETE="off" MaxLength="200" TabIndex="23"></asp:TextBox>
                    </td>
                    <td style="width: 20px">&nbsp;</td>
                </tr>
                <tr>
                    <td style="width: 20%" >Password:</td>
                    <td>
                        <asp:TextBox ID="txtPwd" runat="server" TextMode="Password" AUTOCOMPLETE="off" MaxLength="100" TabIndex="24"></asp:TextBox>
                    </td>
                    <td style="width: 20px">&nbsp;</td>
                </tr>
                <tr>
                    <td colspan="2">
                        <asp:Button ID="btnAuth" runat="server" Text="Authenticate" TabIndex="25"
                            OnClientClick="javascript:Disable();" CausesValidation="false" OnClick="btnAuth_Click" />
                        <asp:Button ID="btnAuthCancel" runat="server" Text="Back" TabIndex="26"
                            OnClientClick="javascript:Disable();" CausesValidation="false" OnClick="btnBack_Click" />
                     </td>
                </tr>
            </table>
            <asp:HiddenField ID="hidUid" runat="server" />
            <asp:HiddenField ID="hidPwd" runat="server" />
        </div>
    </form>
</body>
</html>
