using System.Xml.Serialization;
using System;
using System.Web.Services.Protocols;
using System.Diagnostics;

[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Web.Services.WebServiceBindingAttribute(Name = "vipSoapBinding", Namespace = "http://www.verisign.com/2006/08/vipservice")]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(MessageAbstractType))]
public class vipSoapInterfaceService : System.Web.Services.Protocols.SoapHttpClientProtocol {
    
    private System.Threading.SendOrPostCallback GetServerTimeOperationCompleted;
    
    private System.Threading.SendOrPostCallback ActivateTokenOperationCompleted;
    
    private System.Threading.SendOrPostCallback DeactivateTokenOperationCompleted;
    
    private System.Threading.SendOrPostCallback EnableTokenOperationCompleted;
    
    private System.Threading.SendOrPostCallback DisableTokenOperationCompleted;
    
    private System.Threading.SendOrPostCallback UnlockTokenOperationCompleted;
    
    private System.Threading.SendOrPostCallback ValidateOperationCompleted;
    
    private System.Threading.SendOrPostCallback SynchronizeOperationCompleted;
    
    private System.Threading.SendOrPostCallback ValidateMultipleOperationCompleted;
    
    private System.Threading.SendOrPostCallback CheckOTPOperationCompleted;
    
    private System.Threading.SendOrPostCallback SetTemporaryPasswordOperationCompleted;
    
    private System.Threading.SendOrPostCallback SetTemporaryPwdExpirationOperationCompleted;
    
    private System.Threading.SendOrPostCallback GetTemporaryPwdExpirationOperationCompleted;
    
    private System.Threading.SendOrPostCallback GetTokenInformationOperationCompleted;
    
    public vipSoapInterfaceService() {
        this.Url = "https://pilot-vipservices-auth/prov/soap";
    }
    
    public event GetServerTimeCompletedEventHandler GetServerTimeCompleted;
    
    public event ActivateTokenCompletedEventHandler ActivateTokenCompleted;
    
    public event DeactivateTokenCompletedEventHandler DeactivateTokenCompleted;
    
    public event EnableTokenCompletedEventHandler EnableTokenCompleted;
    
    public event DisableTokenCompletedEventHandler DisableTokenCompleted;
    
    public event UnlockTokenCompletedEventHandler UnlockTokenCompleted;
    
    public event ValidateCompletedEventHandler ValidateCompleted;
    
    public event SynchronizeCompletedEventHandler SynchronizeCompleted;
    
    public event ValidateMultipleCompletedEventHandler ValidateMultipleCompleted;
    
    public event CheckOTPCompletedEventHandler CheckOTPCompleted;
    
    public event SetTemporaryPasswordCompletedEventHandler SetTemporaryPasswordCompleted;
    
    public event SetTemporaryPwdExpirationCompletedEventHandler SetTemporaryPwdExpirationCompleted;
    
    public event GetTemporaryPwdExpirationCompletedEventHandler GetTemporaryPwdExpirationCompleted;
    
    public event GetTokenInformationCompletedEventHandler GetTokenInformationCompleted;
    
    [SoapDocumentMethod("", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
    [return: System.Xml.Serialization.XmlElementAttribute("GetServerTimeResponse", Namespace="http://www.verisign.com/2006/08/vipservice")]
    public GetServerTimeResponseType GetServerTime([System.Xml.Serialization.XmlElementAttribute("GetServerTime", Namespace="http://www.verisign.com/2006/08/vipservice", IsNullable=true)] GetServerTimeType GetServerTime1) {
        object[] results = this.Invoke("GetServerTime", new object[] {
                    GetServerTime1});
        return ((GetServerTimeResponseType)(results[0]));
    }
    
    public System.IAsyncResult BeginGetServerTime(GetServerTimeType GetServerTime1, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("GetServerTime", new object[] {
                    GetServerTime1}, callback, asyncState);
    }
    
    public GetServerTimeResponseType EndGetServerTime(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((GetServerTimeResponseType)(results[0]));
    }
    
    public void GetServerTimeAsync(GetServerTimeType GetServerTime1) {
        this.GetServerTimeAsync(GetServerTime1, null);
    }

    public void GetServerTimeAsync(GetServerTimeType GetServerTime1, object userState) {
        if ((this.GetServerTimeOperationCompleted == null)) {
            this.GetServerTimeOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetServerTimeOperationCompleted);
        }
        this.InvokeAsync("GetServerTime", new object[] {
                    GetServerTime1}, this.GetServerTimeOperationCompleted, userState);
    }
    
    private void OnGetServerTimeOperationCompleted(object arg) {
        if ((this.GetServerTimeCompleted != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.GetServerTimeCompleted(this, new GetServerTimeCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }

    [SoapDocumentMethod("", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
    [return: System.Xml.Serialization.XmlElementAttribute("ActivateTokenResponse", Namespace="http://www.verisign.com/2006/08/vipservice")]
    public ActivateTokenResponseType ActivateToken([System.Xml.Serialization.XmlElementAttribute("ActivateToken", Namespace="http://www.verisign.com/2006/08/vipservice")] ActivateTokenType ActivateToken1) {
        object[] results = this.Invoke("ActivateToken", new object[] {
                    ActivateToken1});
        return ((ActivateTokenResponseType)(results[0]));
    }
    
    public System.IAsyncResult BeginActivateToken(ActivateTokenType ActivateToken1, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("ActivateToken", new object[] {
                    ActivateToken1}, callback, asyncState);
    }
    
    public ActivateTokenResponseType EndActivateToken(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((ActivateTokenResponseType)(results[0]));
    }
    
    public void ActivateTokenAsync(ActivateTokenType ActivateToken1) {
        this.ActivateTokenAsync(ActivateToken1, null);
    }
    
    public void ActivateTokenAsync(ActivateTokenType ActivateToken1, object userState) {
        if ((this.ActivateTokenOperationCompleted == null)) {
            this.ActivateTokenOperationCompleted = new System.Threading.SendOrPostCallback(this.OnActivateTokenOperationCompleted);
        }
        this.InvokeAsync("ActivateToken", new object[] {
                    ActivateToken1}, this.ActivateTokenOperationCompleted, userState);
    }
    
    private void OnActivateTokenOperationCompleted(object arg) {
        if ((this.ActivateTokenCompleted != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.ActivateTokenCompleted(this, new ActivateTokenCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [SoapDocumentMethod("", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
    [return: System.Xml.Serialization.XmlElementAttribute("DeactivateTokenResponse", Namespace="http://www.verisign.com/2006/08/vipservice")]
    public DeactivateTokenResponseType DeactivateToken([System.Xml.Serialization.XmlElementAttribute("DeactivateToken", Namespace="http://www.verisign.com/2006/08/vipservice")] DeactivateTokenType DeactivateToken1) {
        object[] results = this.Invoke("DeactivateToken", new object[] {
                    DeactivateToken1});
        return ((DeactivateTokenResponseType)(results[0]));
    }
    
    public System.IAsyncResult BeginDeactivateToken(DeactivateTokenType DeactivateToken1, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("DeactivateToken", new object[] {
                    DeactivateToken1}, callback, asyncState);
    }
    
    public DeactivateTokenResponseType EndDeactivateToken(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((DeactivateTokenResponseType)(results[0]));
    }
    
    public void DeactivateTokenAsync(DeactivateTokenType DeactivateToken1) {
        this.DeactivateTokenAsync(DeactivateToken1, null);
    }
    
    public void DeactivateTokenAsync(DeactivateTokenType DeactivateToken1, object userState) {
        if ((this.DeactivateTokenOperationCompleted == null)) {
            this.DeactivateTokenOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeactivateTokenOperationCompleted);
        }
        this.InvokeAsync("DeactivateToken", new object[] {
                    DeactivateToken1}, this.DeactivateTokenOperationCompleted, userState);
    }
    
    private void OnDeactivateTokenOperationCompleted(object arg) {
        if ((this.DeactivateTokenCompleted != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.DeactivateTokenCompleted(this, new DeactivateTokenCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [SoapDocumentMethod("", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
    [return: System.Xml.Serialization.XmlElementAttribute("EnableTokenResponse", Namespace="http://www.verisign.com/2006/08/vipservice")]
    public EnableTokenResponseType EnableToken([System.Xml.Serialization.XmlElementAttribute("EnableToken", Namespace="http://www.verisign.com/2006/08/vipservice")] EnableTokenType EnableToken1) {
        object[] results = this.Invoke("EnableToken", new object[] {
                    EnableToken1});
        return ((EnableTokenResponseType)(results[0]));
    }
    
    public System.IAsyncResult BeginEnableToken(EnableTokenType EnableToken1, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("EnableToken", new object[] {
                    EnableToken1}, callback, asyncState);
    }
    
    public EnableTokenResponseType EndEnableToken(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((EnableTokenResponseType)(results[0]));
    }
    
    public void EnableTokenAsync(EnableTokenType EnableToken1) {
        this.EnableTokenAsync(EnableToken1, null);
    }
    
    public void EnableTokenAsync(EnableTokenType EnableToken1, object userState) {
        if ((this.EnableTokenOperationCompleted == null)) {
            this.EnableTokenOperationCompleted = new System.Threading.SendOrPostCallback(this.OnEnableTokenOperationCompleted);
        }
        this.InvokeAsync("EnableToken", new object[] {
                    EnableToken1}, this.EnableTokenOperationCompleted, userState);
    }
    
    private void OnEnableTokenOperationCompleted(object arg) {
        if ((this.EnableTokenCompleted != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.EnableTokenCompleted(this, new EnableTokenCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [SoapDocumentMethod("", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
    [return: System.Xml.Serialization.XmlElementAttribute("DisableTokenResponse", Namespace="http://www.verisign.com/2006/08/vipservice")]
    public DisableTokenResponseType DisableToken([System.Xml.Serialization.XmlElementAttribute("DisableToken", Namespace="http://www.verisign.com/2006/08/vipservice")] DisableTokenType DisableToken1) {
        object[] results = this.Invoke("DisableToken", new object[] {
                    DisableToken1});
        return ((DisableTokenResponseType)(results[0]));
    }
    
    public System.IAsyncResult BeginDisableToken(DisableTokenType DisableToken1, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("DisableToken", new object[] {
                    DisableToken1}, callback, asyncState);
    }
    
    public DisableTokenResponseType EndDisableToken(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((DisableTokenResponseType)(results[0]));
    }
    
    public void DisableTokenAsync(DisableTokenType DisableToken1) {
        this.DisableTokenAsync(DisableToken1, null);
    }
    
    public void DisableTokenAsync(DisableTokenType DisableToken1, object userState) {
        if ((this.DisableTokenOperationCompleted == null)) {
            this.DisableTokenOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDisableTokenOperationCompleted);
        }
        this.InvokeAsync("DisableToken", new object[] {
                    DisableToken1}, this.DisableTokenOperationCompleted, userState);
    }
    
    private void OnDisableTokenOperationCompleted(object arg) {
        if ((this.DisableTokenCompleted != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.DisableTokenCompleted(this, new DisableTokenCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [SoapDocumentMethod("", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
    [return: System.Xml.Serialization.XmlElementAttribute("UnlockTokenResponse", Namespace="http://www.verisign.com/2006/08/vipservice")]
    public UnlockTokenResponseType UnlockToken([System.Xml.Serialization.XmlElementAttribute("UnlockToken", Namespace="http://www.verisign.com/2006/08/vipservice")] UnlockTokenType UnlockToken1) {
        object[] results = this.Invoke("UnlockToken", new object[] {
                    UnlockToken1});
        return ((UnlockTokenResponseType)(results[0]));
    }
    
    public System.IAsyncResult BeginUnlockToken(UnlockTokenType UnlockToken1, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("UnlockToken", new object[] {
                    UnlockToken1}, callback, asyncState);
    }
    
    public UnlockTokenResponseType EndUnlockToken(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((UnlockTokenResponseType)(results[0]));
    }
    
    public void UnlockTokenAsync(UnlockTokenType UnlockToken1) {
        this.UnlockTokenAsync(UnlockToken1, null);
    }
    
    public void UnlockTokenAsync(UnlockTokenType UnlockToken1, object userState) {
        if ((this.UnlockTokenOperationCompleted == null)) {
            this.UnlockTokenOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUnlockTokenOperationCompleted);
        }
        this.InvokeAsync("UnlockToken", new object[] {
                    UnlockToken1}, this.UnlockTokenOperationCompleted, userState);
    }
    
    private void OnUnlockTokenOperationCompleted(object arg) {
        if ((this.UnlockTokenCompleted != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.UnlockTokenCompleted(this, new UnlockTokenCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [SoapDocumentMethod("", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
    [return: System.Xml.Serialization.XmlElementAttribute("ValidateResponse", Namespace="http://www.verisign.com/2006/08/vipservice")]
    public ValidateResponseType Validate([System.Xml.Serialization.XmlElementAttribute("Validate", Namespace="http://www.verisign.com/2006/08/vipservice")] ValidateType Validate1) {
        object[] results = this.Invoke("Validate", new object[] {
                    Validate1});
        return ((ValidateResponseType)(results[0]));
    }
    
    public System.IAsyncResult BeginValidate(ValidateType Validate1, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("Validate", new object[] {
                    Validate1}, callback, asyncState);
    }
    
    public ValidateResponseType EndValidate(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((ValidateResponseType)(results[0]));
    }
    
    public void ValidateAsync(ValidateType Validate1) {
        this.ValidateAsync(Validate1, null);
    }
    
    public void ValidateAsync(ValidateType Validate1, object userState) {
        if ((this.ValidateOperationCompleted == null)) {
            this.ValidateOperationCompleted = new System.Threading.SendOrPostCallback(this.OnValidateOperationCompleted);
        }
        this.InvokeAsync("Validate", new object[] {
                    Validate1}, this.ValidateOperationCompleted, userState);
    }
    
    private void OnValidateOperationCompleted(object arg) {
        if ((this.ValidateCompleted != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.ValidateCompleted(this, new ValidateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [SoapDocumentMethod("", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
    [return: System.Xml.Serialization.XmlElementAttribute("SynchronizeResponse", Namespace="http://www.verisign.com/2006/08/vipservice")]
    public SynchronizeResponseType Synchronize([System.Xml.Serialization.XmlElementAttribute("Synchronize", Namespace="http://www.verisign.com/2006/08/vipservice")] SynchronizeType Synchronize1) {
        object[] results = this.Invoke("Synchronize", new object[] {
                    Synchronize1});
        return ((SynchronizeResponseType)(results[0]));
    }
    
    public System.IAsyncResult BeginSynchronize(SynchronizeType Synchronize1, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("Synchronize", new object[] {
                    Synchronize1}, callback, asyncState);
    }

    public SynchronizeResponseType EndSynchronize(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((SynchronizeResponseType)(results[0]));
    }
    
    public void SynchronizeAsync(SynchronizeType Synchronize1) {
        this.SynchronizeAsync(Synchronize1, null);
    }
    
    public void SynchronizeAsync(SynchronizeType Synchronize1, object userState) {
        if ((this.SynchronizeOperationCompleted == null)) {
            this.SynchronizeOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSynchronizeOperationCompleted);
        }
        this.InvokeAsync("Synchronize", new object[] {
                    Synchronize1}, this.SynchronizeOperationCompleted, userState);
    }
    
    private void OnSynchronizeOperationCompleted(object arg) {
        if ((this.SynchronizeCompleted != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.SynchronizeCompleted(this, new SynchronizeCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [SoapDocumentMethod("", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
    [return: System.Xml.Serialization.XmlElementAttribute("ValidateMultipleResponse", Namespace="http://www.verisign.com/2006/08/vipservice")]
    public ValidateMultipleResponseType ValidateMultiple([System.Xml.Serialization.XmlElementAttribute("ValidateMultiple", Namespace="http://www.verisign.com/2006/08/vipservice")] ValidateMultipleType ValidateMultiple1) {
        object[] results = this.Invoke("ValidateMultiple", new object[] {
                    ValidateMultiple1});
        return ((ValidateMultipleResponseType)(results[0]));
    }
    
    public System.IAsyncResult BeginValidateMultiple(ValidateMultipleType ValidateMultiple1, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("ValidateMultiple", new object[] {
                    ValidateMultiple1}, callback, asyncState);
    }
    
    public ValidateMultipleResponseType EndValidateMultiple(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((ValidateMultipleResponseType)(results[0]));
    }
    
    public void ValidateMultipleAsync(ValidateMultipleType ValidateMultiple1) {
        this.ValidateMultipleAsync(ValidateMultiple1, null);
    }
    
    public void ValidateMultipleAsync(ValidateMultipleType ValidateMultiple1, object userState) {
        if ((this.ValidateMultipleOperationCompleted == null)) {
            this.ValidateMultipleOperationCompleted = new System.Threading.SendOrPostCallback(this.OnValidateMultipleOperationCompleted);
        }
        this.InvokeAsync("ValidateMultiple", new object[] {
                    ValidateMultiple1}, this.ValidateMultipleOperationCompleted, userState);
    }
    
    private void OnValidateMultipleOperationCompleted(object arg) {
        if ((this.ValidateMultipleCompleted != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.ValidateMultipleCompleted(this, new ValidateMultipleCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [SoapDocumentMethod("", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
    [return: System.Xml.Serialization.XmlElementAttribute("CheckOTPResponse", Namespace="http://www.verisign.com/2006/08/vipservice")]
    public CheckOTPResponseType CheckOTP([System.Xml.Serialization.XmlElementAttribute("CheckOTP", Namespace="http://www.verisign.com/2006/08/vipservice")] CheckOTPType CheckOTP1) {
        object[] results = this.Invoke("CheckOTP", new object[] {
                    CheckOTP1});
        return ((CheckOTPResponseType)(results[0]));
    }
    
    public System.IAsyncResult BeginCheckOTP(CheckOTPType CheckOTP1, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("CheckOTP", new object[] {
                    CheckOTP1}, callback, asyncState);
    }
    
    public CheckOTPResponseType EndCheckOTP(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((CheckOTPResponseType)(results[0]));
    }
    
    public void CheckOTPAsync(CheckOTPType CheckOTP1) {
        this.CheckOTPAsync(CheckOTP1, null);
    }
    
    public void CheckOTPAsync(CheckOTPType CheckOTP1, object userState) {
        if ((this.CheckOTPOperationCompleted == null)) {
            this.CheckOTPOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCheckOTPOperationCompleted);
        }
        this.InvokeAsync("CheckOTP", new object[] {
                    CheckOTP1}, this.CheckOTPOperationCompleted, userState);
    }
    
    private void OnCheckOTPOperationCompleted(object arg) {
        if ((this.CheckOTPCompleted != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.CheckOTPCompleted(this, new CheckOTPCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [SoapDocumentMethod("", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
    [return: System.Xml.Serialization.XmlElementAttribute("SetTemporaryPasswordResponse", Namespace="http://www.verisign.com/2006/08/vipservice")]
    public SetTemporaryPasswordResponseType SetTemporaryPassword([System.Xml.Serialization.XmlElementAttribute("SetTemporaryPassword", Namespace="http://www.verisign.com/2006/08/vipservice")] SetTemporaryPasswordType SetTemporaryPassword1) {
        object[] results = this.Invoke("SetTemporaryPassword", new object[] {
                    SetTemporaryPassword1});
        return ((SetTemporaryPasswordResponseType)(results[0]));
    }
    
    public System.IAsyncResult BeginSetTemporaryPassword(SetTemporaryPasswordType SetTemporaryPassword1, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("SetTemporaryPassword", new object[] {
                    SetTemporaryPassword1}, callback, asyncState);
    }
    
    public SetTemporaryPasswordResponseType EndSetTemporaryPassword(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((SetTemporaryPasswordResponseType)(results[0]));
    }
    
    public void SetTemporaryPasswordAsync(SetTemporaryPasswordType SetTemporaryPassword1) {
        this.SetTemporaryPasswordAsync(SetTemporaryPassword1, null);
    }
    
    public void SetTemporaryPasswordAsync(SetTemporaryPasswordType SetTemporaryPassword1, object userState) {
        if ((this.SetTemporaryPasswordOperationCompleted == null)) {
            this.SetTemporaryPasswordOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSetTemporaryPasswordOperationCompleted);
        }
        this.InvokeAsync("SetTemporaryPassword", new object[] {
                    SetTemporaryPassword1}, this.SetTemporaryPasswordOperationCompleted, userState);
    }
    
    private void OnSetTemporaryPasswordOperationCompleted(object arg) {
        if ((this.SetTemporaryPasswordCompleted != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.SetTemporaryPasswordCompleted(this, new SetTemporaryPasswordCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [SoapDocumentMethod("", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
    [return: System.Xml.Serialization.XmlElementAttribute("SetTemporaryPwdExpirationResponse", Namespace="http://www.verisign.com/2006/08/vipservice")]
    public SetTemporaryPwdExpirationResponseType SetTemporaryPwdExpiration([System.Xml.Serialization.XmlElementAttribute("SetTemporaryPwdExpiration", Namespace="http://www.verisign.com/2006/08/vipservice")] SetTemporaryPwdExpirationType SetTemporaryPwdExpiration1) {
        object[] results = this.Invoke("SetTemporaryPwdExpiration", new object[] {
                    SetTemporaryPwdExpiration1});
        return ((SetTemporaryPwdExpirationResponseType)(results[0]));
    }
    
    public System.IAsyncResult BeginSetTemporaryPwdExpiration(SetTemporaryPwdExpirationType SetTemporaryPwdExpiration1, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("SetTemporaryPwdExpiration", new object[] {
                    SetTemporaryPwdExpiration1}, callback, asyncState);
    }
    
    public SetTemporaryPwdExpirationResponseType EndSetTemporaryPwdExpiration(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((SetTemporaryPwdExpirationResponseType)(results[0]));
    }
    
    public void SetTemporaryPwdExpirationAsync(SetTemporaryPwdExpirationType SetTemporaryPwdExpiration1) {
        this.SetTemporaryPwdExpirationAsync(SetTemporaryPwdExpiration1, null);
    }
    
    public void SetTemporaryPwdExpirationAsync(SetTemporaryPwdExpirationType SetTemporaryPwdExpiration1, object userState) {
        if ((this.SetTemporaryPwdExpirationOperationCompleted == null)) {
            this.SetTemporaryPwdExpirationOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSetTemporaryPwdExpirationOperationCompleted);
        }
        this.InvokeAsync("SetTemporaryPwdExpiration", new object[] {
                    SetTemporaryPwdExpiration1}, this.SetTemporaryPwdExpirationOperationCompleted, userState);
    }
    
    private void OnSetTemporaryPwdExpirationOperationCompleted(object arg) {
        if ((this.SetTemporaryPwdExpirationCompleted != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.SetTemporaryPwdExpirationCompleted(this, new SetTemporaryPwdExpirationCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [SoapDocumentMethod("", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
    [return: System.Xml.Serialization.XmlElementAttribute("GetTemporaryPwdExpirationResponse", Namespace="http://www.verisign.com/2006/08/vipservice")]
    public GetTemporaryPwdExpirationResponseType GetTemporaryPwdExpiration([System.Xml.Serialization.XmlElementAttribute("GetTemporaryPwdExpiration", Namespace="http://www.verisign.com/2006/08/vipservice")] GetTemporaryPwdExpirationType GetTemporaryPwdExpiration1) {
        object[] results = this.Invoke("GetTemporaryPwdExpiration", new object[] {
                    GetTemporaryPwdExpiration1});
        return ((GetTemporaryPwdExpirationResponseType)(results[0]));
    }
    
    public System.IAsyncResult BeginGetTemporaryPwdExpiration(GetTemporaryPwdExpirationType GetTemporaryPwdExpiration1, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("GetTemporaryPwdExpiration", new object[] {
                    GetTemporaryPwdExpiration1}, callback, asyncState);
    }
    
    public GetTemporaryPwdExpirationResponseType EndGetTemporaryPwdExpiration(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((GetTemporaryPwdExpirationResponseType)(results[0]));
    }
    
    public void GetTemporaryPwdExpirationAsync(GetTemporaryPwdExpirationType GetTemporaryPwdExpiration1) {
        this.GetTemporaryPwdExpirationAsync(GetTemporaryPwdExpiration1, null);
    }
    
    public void GetTemporaryPwdExpirationAsync(GetTemporaryPwdExpirationType GetTemporaryPwdExpiration1, object userState) {
        if ((this.GetTemporaryPwdExpirationOperationCompleted == null)) {
            this.GetTemporaryPwdExpirationOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetTemporaryPwdExpirationOperationCompleted);
        }
        this.InvokeAsync("GetTemporaryPwdExpiration", new object[] {
                    GetTemporaryPwdExpiration1}, this.GetTemporaryPwdExpirationOperationCompleted, userState);
    }
    
    private void OnGetTemporaryPwdExpirationOperationCompleted(object arg) {
        if ((this.GetTemporaryPwdExpirationCompleted != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.GetTemporaryPwdExpirationCompleted(this, new GetTemporaryPwdExpirationCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [SoapDocumentMethod("", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
    [return: System.Xml.Serialization.XmlElementAttribute("GetTokenInformationResponse", Namespace="http://www.verisign.com/2006/08/vipservice")]
    public GetTokenInformationResponseType GetTokenInformation([System.Xml.Serialization.XmlElementAttribute("GetTokenInformation", Namespace="http://www.verisign.com/2006/08/vipservice")] GetTokenInformationType GetTokenInformation1) {
        object[] results = this.Invoke("GetTokenInformation", new object[] {
                    GetTokenInformation1});
        return ((GetTokenInformationResponseType)(results[0]));
    }
    
    public System.IAsyncResult BeginGetTokenInformation(GetTokenInformationType GetTokenInformation1, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("GetTokenInformation", new object[] {
                    GetTokenInformation1}, callback, asyncState);
    }
    
    public GetTokenInformationResponseType EndGetTokenInformation(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((GetTokenInformationResponseType)(results[0]));
    }
    
    public void GetTokenInformationAsync(GetTokenInformationType GetTokenInformation1) {
        this.GetTokenInformationAsync(GetTokenInformation1, null);
    }
    
    public void GetTokenInformationAsync(GetTokenInformationType GetTokenInformation1, object userState) {
        if ((this.GetTokenInformationOperationCompleted == null)) {
            this.GetTokenInformationOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetTokenInformationOperationCompleted);
        }
        this.InvokeAsync("GetTokenInformation", new object[] {
                    GetTokenInformation1}, this.GetTokenInformationOperationCompleted, userState);
    }
    
    private void OnGetTokenInformationOperationCompleted(object arg) {
        if ((this.GetTokenInformationCompleted != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.GetTokenInformationCompleted(this, new GetTokenInformationCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    public new void CancelAsync(object userState) {
        base.CancelAsync(userState);
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
public delegate void GetServerTimeCompletedEventHandler(object sender, GetServerTimeCompletedEventArgs e);

[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
public partial class GetServerTimeCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
    private object[] results;
    
    internal GetServerTimeCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
            base(exception, cancelled, userState) {
        if ((exception == null)) {
            this.results = results;
        }
    }
    
    public GetServerTimeResponseType Result {
        get {
            this.RaiseExceptionIfNecessary();
            return ((GetServerTimeResponseType)(this.results[0]));
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
public delegate void ActivateTokenCompletedEventHandler(object sender, ActivateTokenCompletedEventArgs e);

[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
public partial class ActivateTokenCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
    private object[] results;
    
    internal ActivateTokenCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
            base(exception, cancelled, userState) {
        if ((exception == null)) {
            this.results = results;
        }
    }
    
    public ActivateTokenResponseType Result {
        get {
            this.RaiseExceptionIfNecessary();
            return ((ActivateTokenResponseType)(this.results[0]));
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
public delegate void DeactivateTokenCompletedEventHandler(object sender, DeactivateTokenCompletedEventArgs e);

[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
public partial class DeactivateTokenCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
    private object[] results;
    
    internal DeactivateTokenCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
            base(exception, cancelled, userState) {
        if ((exception == null)) {
            this.results = results;
        }
    }
    
    public DeactivateTokenResponseType Result {
        get {
            this.RaiseExceptionIfNecessary();
            return ((DeactivateTokenResponseType)(this.results[0]));
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
public delegate void EnableTokenCompletedEventHandler(object sender, EnableTokenCompletedEventArgs e);

[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
public partial class EnableTokenCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
    private object[] results;
    
    internal EnableTokenCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
            base(exception, cancelled, userState) {
        if ((exception == null)) {
            this.results = results;
        }
    }
    
    public EnableTokenResponseType Result {
        get {
            this.RaiseExceptionIfNecessary();
            return ((EnableTokenResponseType)(this.results[0]));
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
public delegate void DisableTokenCompletedEventHandler(object sender, DisableTokenCompletedEventArgs e);

[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
public partial class DisableTokenCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
    private object[] results;
    
    internal DisableTokenCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
            base(exception, cancelled, userState) {
        if ((exception == null)) {
            this.results = results;
        }
    }
    
    public DisableTokenResponseType Result {
        get {
            this.RaiseExceptionIfNecessary();
            return ((DisableTokenResponseType)(this.results[0]));
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
public delegate void UnlockTokenCompletedEventHandler(object sender, UnlockTokenCompletedEventArgs e);

[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
public partial class UnlockTokenCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
    private object[] results;
    
    internal UnlockTokenCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
            base(exception, cancelled, userState) {
        if ((exception == null)) {
            this.results = results;
        }
    }
    
    public UnlockTokenResponseType Result {
        get {
            this.RaiseExceptionIfNecessary();
            return ((UnlockTokenResponseType)(this.results[0]));
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
public delegate void ValidateCompletedEventHandler(object sender, ValidateCompletedEventArgs e);

[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
public partial class ValidateCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
    private object[] results;
    
    internal ValidateCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
            base(exception, cancelled, userState) {
        if ((exception == null)) {
            this.results = results;
        }
    }
    
    public ValidateResponseType Result {
        get {
            this.RaiseExceptionIfNecessary();
            return ((ValidateResponseType)(this.results[0]));
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
public delegate void SynchronizeCompletedEventHandler(object sender, SynchronizeCompletedEventArgs e);

[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
public partial class SynchronizeCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
    private object[] results;
    
    internal SynchronizeCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
            base(exception, cancelled, userState) {
        if ((exception == null)) {
            this.results = results;
        }
    }
    
    public SynchronizeResponseType Result {
        get {
            this.RaiseExceptionIfNecessary();
            return ((SynchronizeResponseType)(this.results[0]));
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
public delegate void ValidateMultipleCompletedEventHandler(object sender, ValidateMultipleCompletedEventArgs e);

[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
public partial class ValidateMultipleCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
    private object[] results;
    
    internal ValidateMultipleCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
            base(exception, cancelled, userState) {
        if ((exception == null)) {
            this.results = results;
        }
    }
    
    public ValidateMultipleResponseType Result {
        get {
            this.RaiseExceptionIfNecessary();
            return ((ValidateMultipleResponseType)(this.results[0]));
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
public delegate void CheckOTPCompletedEventHandler(object sender, CheckOTPCompletedEventArgs e);

[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
public partial class CheckOTPCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
    private object[] results;
    
    internal CheckOTPCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
            base(exception, cancelled, userState) {
        if ((exception == null)) {
            this.results = results;
        }
    }
    
    public CheckOTPResponseType Result {
        get {
            this.RaiseExceptionIfNecessary();
            return ((CheckOTPResponseType)(this.results[0]));
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
public delegate void SetTemporaryPasswordCompletedEventHandler(object sender, SetTemporaryPasswordCompletedEventArgs e);

[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
public partial class SetTemporaryPasswordCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
    private object[] results;
    
    internal SetTemporaryPasswordCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
            base(exception, cancelled, userState) {
        if ((exception == null)) {
            this.results = results;
        }
    }
    
    public SetTemporaryPasswordResponseType Result {
        get {
            this.RaiseExceptionIfNecessary();
            return ((SetTemporaryPasswordResponseType)(this.results[0]));
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
public delegate void SetTemporaryPwdExpirationCompletedEventHandler(object sender, SetTemporaryPwdExpirationCompletedEventArgs e);

[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
public partial class SetTemporaryPwdExpirationCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
    private object[] results;
    
    internal SetTemporaryPwdExpirationCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
            base(exception, cancelled, userState) {
        if ((exception == null)) {
            this.results = results;
        }
    }
    
    public SetTemporaryPwdExpirationResponseType Result {
        get {
            this.RaiseExceptionIfNecessary();
            return ((SetTemporaryPwdExpirationResponseType)(this.results[0]));
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
public delegate void GetTemporaryPwdExpirationCompletedEventHandler(object sender, GetTemporaryPwdExpirationCompletedEventArgs e);

[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
public partial class GetTemporaryPwdExpirationCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
    private object[] results;
    
    internal GetTemporaryPwdExpirationCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
            base(exception, cancelled, userState) {
        if ((exception == null)) {
            this.results = results;
        }
    }
    
    public GetTemporaryPwdExpirationResponseType Result {
        get {
            this.RaiseExceptionIfNecessary();
            return ((GetTemporaryPwdExpirationResponseType)(this.results[0]));
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
public delegate void GetTokenInformationCompletedEventHandler(object sender, GetTokenInformationCompletedEventArgs e);

[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
public partial class GetTokenInformationCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
    private object[] results;
    
    internal GetTokenInformationCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
            base(exception, cancelled, userState) {
        if ((exception == null)) {
            this.results = results;
        }
    }
    
    public GetTokenInformationResponseType Result {
        get {
            this.RaiseExceptionIfNecessary();
            return ((GetTokenInformationResponseType)(this.results[0]));
        }
    }
}
