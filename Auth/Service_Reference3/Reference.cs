namespace NORLELIOSoftToken {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="TMSSoapServiceEndBinding", Namespace="urn:atom.otp.tms.interfaces")]
    public partial class TMSSoapServiceEnd : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback blockTokenOperationCompleted;
        
        private System.Threading.SendOrPostCallback createTokenOperationCompleted;
        
        private System.Threading.SendOrPostCallback deleteTokenOperationCompleted;
        
        private System.Threading.SendOrPostCallback getActiveTokenDetailsOperationCompleted;
        
        private System.Threading.SendOrPostCallback getAllTokenListOperationCompleted;
        
        private System.Threading.SendOrPostCallback getBlockedTokenDetailsOperationCompleted;
        
        private System.Threading.SendOrPostCallback getDeletedTokenDetailsOperationCompleted;
        
        private System.Threading.SendOrPostCallback getInactiveTokenDetailsOperationCompleted;
        
        private System.Threading.SendOrPostCallback getTokenDetailsByTokenIdOperationCompleted;
        
        private System.Threading.SendOrPostCallback getTokenListByMobileNumberOperationCompleted;
        
        private System.Threading.SendOrPostCallback loginOperationCompleted;
        
        private System.Threading.SendOrPostCallback renewTokenOperationCompleted;
        
        private System.Threading.SendOrPostCallback resendTokenOperationCompleted;
        
        private System.Threading.SendOrPostCallback resetPINOperationCompleted;
        
        private System.Threading.SendOrPostCallback unBlockTokenOperationCompleted;
        
        private System.Threading.SendOrPostCallback verifyOperationCompleted;
        
        /// <remarks/>
        public TMSSoapServiceEnd() {
            this.Url = "http://203.0.113.10:8080/2tms/TMSSoapService";
        }
        
        /// <remarks/>
        public event blockTokenCompletedEventHandler blockTokenCompleted;
        
        /// <remarks/>
        public event createTokenCompletedEventHandler createTokenCompleted;
        
        /// <remarks/>
        public event deleteTokenCompletedEventHandler deleteTokenCompleted;
        
        /// <remarks/>
        public event getActiveTokenDetailsCompletedEventHandler getActiveTokenDetailsCompleted;
        
        /// <remarks/>
        public event getAllTokenListCompletedEventHandler getAllTokenListCompleted;
        
        /// <remarks/>
        public event getBlockedTokenDetailsCompletedEventHandler getBlockedTokenDetailsCompleted;
        
        /// <remarks/>
        public event getDeletedTokenDetailsCompletedEventHandler getDeletedTokenDetailsCompleted;
        
        /// <remarks/>
        public event getInactiveTokenDetailsCompletedEventHandler getInactiveTokenDetailsCompleted;
        
        /// <remarks/>
        public event getTokenDetailsByTokenIdCompletedEventHandler getTokenDetailsByTokenIdCompleted;
        
        /// <remarks/>
        public event getTokenListByMobileNumberCompletedEventHandler getTokenListByMobileNumberCompleted;
        
        /// <remarks/>
        public event loginCompletedEventHandler loginCompleted;
        
        /// <remarks/>
        public event renewTokenCompletedEventHandler renewTokenCompleted;
        
        /// <remarks/>
        public event resendTokenCompletedEventHandler resendTokenCompleted;
        
        /// <remarks/>
        public event resetPINCompletedEventHandler resetPINCompleted;
        
        /// <remarks/>
        public event unBlockTokenCompletedEventHandler unBlockTokenCompleted;
        
        /// <remarks/>
        public event verifyCompletedEventHandler verifyCompleted;

        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:atom.otp.tms.interfaces", ResponseNamespace="urn:atom.otp.tms.interfaces", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string blockToken(string String_1, string String_2) {
            object[] results = base.Invoke("blockToken", new object[] {
                        String_1,
                        String_2});
            return ((string)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BeginblockToken(string String_1, string String_2, System.AsyncCallback callback, object asyncState) {
            return base.BeginInvoke("blockToken", new object[] {
                        String_1,
                        String_2}, callback, asyncState);
        }

        /// <remarks/>
        public string EndblockToken(System.IAsyncResult asyncResult) {
            object[] results = base.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void blockTokenAsync(string String_1, string String_2) {
            this.blockTokenAsync(String_1, String_2, null);
        }
        
        /// <remarks/>
        public void blockTokenAsync(string String_1, string String_2, object userState) {
            if ((this.blockTokenOperationCompleted == null)) {
                this.blockTokenOperationCompleted = new System.Threading.SendOrPostCallback(this.OnblockTokenOperationCompleted);
            }
            this.InvokeAsync("blockToken", new object[] {
                        String_1,
                        String_2}, this.blockTokenOperationCompleted, userState);
        }
        
        private void OnblockTokenOperationCompleted(object arg) {
            if ((this.blockTokenCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.blockTokenCompleted(this, new blockTokenCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:atom.otp.tms.interfaces", ResponseNamespace="urn:atom.otp.tms.interfaces", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string createToken(string String_1, string String_2, string String_3, string String_4, string String_5, string String_6, string String_7) {
            object[] results = base.Invoke("createToken", new object[] {
                        String_1,
                        String_2,
                        String_3,
                        String_4,
                        String_5,
                        String_6,
                        String_7});
            return ((string)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BegincreateToken(string String_1, string String_2, string String_3, string String_4, string String_5, string String_6, string String_7, System.AsyncCallback callback, object asyncState) {
            return base.BeginInvoke("createToken", new object[] {
                        String_1,
                        String_2,
                        String_3,
                        String_4,
                        String_5,
                        String_6,
                        String_7}, callback, asyncState);
        }

        /// <remarks/>
        public string EndcreateToken(System.IAsyncResult asyncResult) {
            object[] results = base.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void createTokenAsync(string String_1, string String_2, string String_3, string String_4, string String_5, string String_6, string String_7) {
            this.createTokenAsync(String_1, String_2, String_3, String_4, String_5, String_6, String_7, null);
        }
        
        /// <remarks/>
        public void createTokenAsync(string String_1, string String_2, string String_3, string String_4, string String_5, string String_6, string String_7, object userState) {
            if ((this.createTokenOperationCompleted == null)) {
                this.createTokenOperationCompleted = new System.Threading.SendOrPostCallback(this.OncreateTokenOperationCompleted);
            }
            this.InvokeAsync("createToken", new object[] {
                        String_1,
                        String_2,
                        String_3,
                        String_4,
                        String_5,
                        String_6,
                        String_7}, this.createTokenOperationCompleted, userState);
        }
        
        private void OncreateTokenOperationCompleted(object arg) {
            if ((this.createTokenCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.createTokenCompleted(this, new createTokenCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:atom.otp.tms.interfaces", ResponseNamespace="urn:atom.otp.tms.interfaces", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string deleteToken(string String_1, string String_2) {
            object[] results = base.Invoke("deleteToken", new object[] {
                        String_1,
                        String_2});
            return ((string)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BegindeleteToken(string String_1, string String_2, System.AsyncCallback callback, object asyncState) {
            return base.BeginInvoke("deleteToken", new object[] {
                        String_1,
                        String_2}, callback, asyncState);
        }

        /// <remarks/>
        public string EnddeleteToken(System.IAsyncResult asyncResult) {
            object[] results = base.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void deleteTokenAsync(string String_1, string String_2) {
            this.deleteTokenAsync(String_1, String_2, null);
        }
        
        /// <remarks/>
        public void deleteTokenAsync(string String_1, string String_2, object userState) {
            if ((this.deleteTokenOperationCompleted == null)) {
                this.deleteTokenOperationCompleted = new System.Threading.SendOrPostCallback(this.OndeleteTokenOperationCompleted);
            }
            this.InvokeAsync("deleteToken", new object[] {
                        String_1,
                        String_2}, this.deleteTokenOperationCompleted, userState);
        }
        
        private void OndeleteTokenOperationCompleted(object arg) {
            if ((this.deleteTokenCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.deleteTokenCompleted(this, new deleteTokenCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:atom.otp.tms.interfaces", ResponseNamespace="urn:atom.otp.tms.interfaces", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        [return: System.Xml.Serialization.XmlArrayAttribute("result")]
        [return: System.Xml.Serialization.XmlArrayItemAttribute("value", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Token[] getActiveTokenDetails() {
            object[] results = base.Invoke("getActiveTokenDetails", new object[0]);
            return ((Token[])(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BegingetActiveTokenDetails(System.AsyncCallback callback, object asyncState) {
            return base.BeginInvoke("getActiveTokenDetails", new object[0], callback, asyncState);
        }

        /// <remarks/>
        public Token[] EndgetActiveTokenDetails(System.IAsyncResult asyncResult) {
            object[] results = base.EndInvoke(asyncResult);
            return ((Token[])(results[0]));
        }
        
        /// <remarks/>
        public void getActiveTokenDetailsAsync() {
            this.getActiveTokenDetailsAsync(null);
        }
        
        /// <remarks/>
        public void getActiveTokenDetailsAsync(object userState) {
            if ((this.getActiveTokenDetailsOperationCompleted == null)) {
                this.getActiveTokenDetailsOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetActiveTokenDetailsOperationCompleted);
            }
            this.InvokeAsync("getActiveTokenDetails", new object[0], this.getActiveTokenDetailsOperationCompleted, userState);
        }
        
        private void OngetActiveTokenDetailsOperationCompleted(object arg) {
            if ((this.getActiveTokenDetailsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getActiveTokenDetailsCompleted(this, new getActiveTokenDetailsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:atom.otp.tms.interfaces", ResponseNamespace="urn:atom.otp.tms.interfaces", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        [return: System.Xml.Serialization.XmlArrayAttribute("result")]
        [return: System.Xml.Serialization.XmlArrayItemAttribute("value", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Token[] getAllTokenList() {
            object[] results = base.Invoke("getAllTokenList", new object[0]);
            return ((Token[])(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BegingetAllTokenList(System.AsyncCallback callback, object asyncState) {
            return base.BeginInvoke("getAllTokenList", new object[0], callback, asyncState);
        }

        /// <remarks/>
        public Token[] EndgetAllTokenList(System.IAsyncResult asyncResult) {
            object[] results = base.EndInvoke(asyncResult);
            return ((Token[])(results[0]));
        }
        
        /// <remarks/>
        public void getAllTokenListAsync() {
            this.getAllTokenListAsync(null);
        }
        
        /// <remarks/>
        public void getAllTokenListAsync(object userState) {
            if ((this.getAllTokenListOperationCompleted == null)) {
                this.getAllTokenListOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetAllTokenListOperationCompleted);
            }
            this.InvokeAsync("getAllTokenList", new object[0], this.getAllTokenListOperationCompleted, userState);
        }
        
        private void OngetAllTokenListOperationCompleted(object arg) {
            if ((this.getAllTokenListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getAllTokenListCompleted(this, new getAllTokenListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:atom.otp.tms.interfaces", ResponseNamespace="urn:atom.otp.tms.interfaces", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        [return: System.Xml.Serialization.XmlArrayAttribute("result")]
        [return: System.Xml.Serialization.XmlArrayItemAttribute("value", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Token[] getBlockedTokenDetails() {
            object[] results = base.Invoke("getBlockedTokenDetails", new object[0]);
            return ((Token[])(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BegingetBlockedTokenDetails(System.AsyncCallback callback, object asyncState) {
            return base.BeginInvoke("getBlockedTokenDetails", new object[0], callback, asyncState);
        }

        /// <remarks/>
        public Token[] EndgetBlockedTokenDetails(System.IAsyncResult asyncResult) {
            object[] results = base.EndInvoke(asyncResult);
            return ((Token[])(results[0]));
        }
        
        /// <remarks/>
        public void getBlockedTokenDetailsAsync() {
            this.getBlockedTokenDetailsAsync(null);
        }
        
        /// <remarks/>
        public void getBlockedTokenDetailsAsync(object userState) {
            if ((this.getBlockedTokenDetailsOperationCompleted == null)) {
                this.getBlockedTokenDetailsOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetBlockedTokenDetailsOperationCompleted);
            }
            this.InvokeAsync("getBlockedTokenDetails", new object[0], this.getBlockedTokenDetailsOperationCompleted, userState);
        }
        
        private void OngetBlockedTokenDetailsOperationCompleted(object arg) {
            if ((this.getBlockedTokenDetailsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getBlockedTokenDetailsCompleted(this, new getBlockedTokenDetailsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:atom.otp.tms.interfaces", ResponseNamespace="urn:atom.otp.tms.interfaces", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        [return: System.Xml.Serialization.XmlArrayAttribute("result")]
        [return: System.Xml.Serialization.XmlArrayItemAttribute("value", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Token[] getDeletedTokenDetails() {
            object[] results = base.Invoke("getDeletedTokenDetails", new object[0]);
            return ((Token[])(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BegingetDeletedTokenDetails(System.AsyncCallback callback, object asyncState) {
            return base.BeginInvoke("getDeletedTokenDetails", new object[0], callback, asyncState);
        }

        /// <remarks/>
        public Token[] EndgetDeletedTokenDetails(System.IAsyncResult asyncResult) {
            object[] results = base.EndInvoke(asyncResult);
            return ((Token[])(results[0]));
        }
        
        /// <remarks/>
        public void getDeletedTokenDetailsAsync() {
            this.getDeletedTokenDetailsAsync(null);
        }
        
        /// <remarks/>
        public void getDeletedTokenDetailsAsync(object userState) {
            if ((this.getDeletedTokenDetailsOperationCompleted == null)) {
                this.getDeletedTokenDetailsOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetDeletedTokenDetailsOperationCompleted);
            }
            this.InvokeAsync("getDeletedTokenDetails", new object[0], this.getDeletedTokenDetailsOperationCompleted, userState);
        }
        
        private void OngetDeletedTokenDetailsOperationCompleted(object arg) {
            if ((this.getDeletedTokenDetailsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getDeletedTokenDetailsCompleted(this, new getDeletedTokenDetailsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:atom.otp.tms.interfaces", ResponseNamespace="urn:atom.otp.tms.interfaces", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        [return: System.Xml.Serialization.XmlArrayAttribute("result")]
        [return: System.Xml.Serialization.XmlArrayItemAttribute("value", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Token[] getInactiveTokenDetails() {
            object[] results = base.Invoke("getInactiveTokenDetails", new object[0]);
            return ((Token[])(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BegingetInactiveTokenDetails(System.AsyncCallback callback, object asyncState) {
            return base.BeginInvoke("getInactiveTokenDetails", new object[0], callback, asyncState);
        }

        /// <remarks/>
        public Token[] EndgetInactiveTokenDetails(System.IAsyncResult asyncResult) {
            object[] results = base.EndInvoke(asyncResult);
            return ((Token[])(results[0]));
        }
        
        /// <remarks/>
        public void getInactiveTokenDetailsAsync() {
            this.getInactiveTokenDetailsAsync(null);
        }
        
        /// <remarks/>
        public void getInactiveTokenDetailsAsync(object userState) {
            if ((this.getInactiveTokenDetailsOperationCompleted == null)) {
                this.getInactiveTokenDetailsOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetInactiveTokenDetailsOperationCompleted);
            }
            this.InvokeAsync("getInactiveTokenDetails", new object[0], this.getInactiveTokenDetailsOperationCompleted, userState);
        }
        
        private void OngetInactiveTokenDetailsOperationCompleted(object arg) {
            if ((this.getInactiveTokenDetailsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getInactiveTokenDetailsCompleted(this, new getInactiveTokenDetailsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:atom.otp.tms.interfaces", ResponseNamespace="urn:atom.otp.tms.interfaces", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public Token getTokenDetailsByTokenId(string String_1) {
            object[] results = base.Invoke("getTokenDetailsByTokenId", new object[] {
                        String_1});
            return ((Token)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BegingetTokenDetailsByTokenId(string String_1, System.AsyncCallback callback, object asyncState) {
            return base.BeginInvoke("getTokenDetailsByTokenId", new object[] {
                        String_1}, callback, asyncState);
        }

        /// <remarks/>
        public Token EndgetTokenDetailsByTokenId(System.IAsyncResult asyncResult) {
            object[] results = base.EndInvoke(asyncResult);
            return ((Token)(results[0]));
        }
        
        /// <remarks/>
        public void getTokenDetailsByTokenIdAsync(string String_1) {
            this.getTokenDetailsByTokenIdAsync(String_1, null);
        }
        
        /// <remarks/>
        public void getTokenDetailsByTokenIdAsync(string String_1, object userState) {
            if ((this.getTokenDetailsByTokenIdOperationCompleted == null)) {
                this.getTokenDetailsByTokenIdOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetTokenDetailsByTokenIdOperationCompleted);
            }
            this.InvokeAsync("getTokenDetailsByTokenId", new object[] {
                        String_1}, this.getTokenDetailsByTokenIdOperationCompleted, userState);
        }
        
        private void OngetTokenDetailsByTokenIdOperationCompleted(object arg) {
            if ((this.getTokenDetailsByTokenIdCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getTokenDetailsByTokenIdCompleted(this, new getTokenDetailsByTokenIdCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:atom.otp.tms.interfaces", ResponseNamespace="urn:atom.otp.tms.interfaces", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        [return: System.Xml.Serialization.XmlArrayAttribute("result")]
        [return: System.Xml.Serialization.XmlArrayItemAttribute("value", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Token[] getTokenListByMobileNumber(string String_1) {
            object[] results = base.Invoke("getTokenListByMobileNumber", new object[] {
                        String_1});
            return ((Token[])(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BegingetTokenListByMobileNumber(string String_1, System.AsyncCallback callback, object asyncState) {
            return base.BeginInvoke("getTokenListByMobileNumber", new object[] {
                        String_1}, callback, asyncState);
        }

        /// <remarks/>
        public Token[] EndgetTokenListByMobileNumber(System.IAsyncResult asyncResult) {
            object[] results = base.EndInvoke(asyncResult);
            return ((Token[])(results[0]));
        }
        
        /// <remarks/>
        public void getTokenListByMobileNumberAsync(string String_1) {
            this.getTokenListByMobileNumberAsync(String_1, null);
        }
        
        /// <remarks/>
        public void getTokenListByMobileNumberAsync(string String_1, object userState) {
            if ((this.getTokenListByMobileNumberOperationCompleted == null)) {
                this.getTokenListByMobileNumberOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetTokenListByMobileNumberOperationCompleted);
            }
            this.InvokeAsync("getTokenListByMobileNumber", new object[] {
                        String_1}, this.getTokenListByMobileNumberOperationCompleted, userState);
        }
        
        private void OngetTokenListByMobileNumberOperationCompleted(object arg) {
            if ((this.getTokenListByMobileNumberCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getTokenListByMobileNumberCompleted(this, new getTokenListByMobileNumberCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:atom.otp.tms.interfaces", ResponseNamespace="urn:atom.otp.tms.interfaces", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string login(string String_1, string String_2) {
            object[] results = base.Invoke("login", new object[] {
                        String_1,
                        String_2});
            return ((string)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult Beginlogin(string String_1, string String_2, System.AsyncCallback callback, object asyncState) {
            return base.BeginInvoke("login", new object[] {
                        String_1,
                        String_2}, callback, asyncState);
        }

        /// <remarks/>
        public string Endlogin(System.IAsyncResult asyncResult) {
            object[] results = base.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void loginAsync(string String_1, string String_2) {
            this.loginAsync(String_1, String_2, null);
        }
        
        /// <remarks/>
        public void loginAsync(string String_1, string String_2, object userState) {
            if ((this.loginOperationCompleted == null)) {
                this.loginOperationCompleted = new System.Threading.SendOrPostCallback(this.OnloginOperationCompleted);
            }
            this.InvokeAsync("login", new object[] {
                        String_1,
                        String_2}, this.loginOperationCompleted, userState);
        }
        
        private void OnloginOperationCompleted(object arg) {
            if ((this.loginCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.loginCompleted(this, new loginCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:atom.otp.tms.interfaces", ResponseNamespace="urn:atom.otp.tms.interfaces", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string renewToken(string String_1, string String_2) {
            object[] results = base.Invoke("renewToken", new object[] {
                        String_1,
                        String_2});
            return ((string)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BeginrenewToken(string String_1, string String_2, System.AsyncCallback callback, object asyncState) {
            return base.BeginInvoke("renewToken", new object[] {
                        String_1,
                        String_2}, callback, asyncState);
        }

        /// <remarks/>
        public string EndrenewToken(System.IAsyncResult asyncResult) {
            object[] results = base.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void renewTokenAsync(string String_1, string String_2) {
            this.renewTokenAsync(String_1, String_2, null);
        }
        
        /// <remarks/>
        public void renewTokenAsync(string String_1, string String_2, object userState) {
            if ((this.renewTokenOperationCompleted == null)) {
                this.renewTokenOperationCompleted = new System.Threading.SendOrPostCallback(this.OnrenewTokenOperationCompleted);
            }
            this.InvokeAsync("renewToken", new object[] {
                        String_1,
                        String_2}, this.renewTokenOperationCompleted, userState);
        }
        
        private void OnrenewTokenOperationCompleted(object arg) {
            if ((this.renewTokenCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.renewTokenCompleted(this, new renewTokenCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:atom.otp.tms.interfaces", ResponseNamespace="urn:atom.otp.tms.interfaces", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string resendToken(string String_1) {
            object[] results = base.Invoke("resendToken", new object[] {
                        String_1});
            return ((string)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BeginresendToken(string String_1, System.AsyncCallback callback, object asyncState) {
            return base.BeginInvoke("resendToken", new object[] {
                        String_1}, callback, asyncState);
        }

        /// <remarks/>
        public string EndresendToken(System.IAsyncResult asyncResult) {
            object[] results = base.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void resendTokenAsync(string String_1) {
            this.resendTokenAsync(String_1, null);
        }
        
        /// <remarks/>
        public void resendTokenAsync(string String_1, object userState) {
            if ((this.resendTokenOperationCompleted == null)) {
                this.resendTokenOperationCompleted = new System.Threading.SendOrPostCallback(this.OnresendTokenOperationCompleted);
            }
            this.InvokeAsync("resendToken", new object[] {
                        String_1}, this.resendTokenOperationCompleted, userState);
        }
        
        private void OnresendTokenOperationCompleted(object arg) {
            if ((this.resendTokenCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.resendTokenCompleted(this, new resendTokenCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:atom.otp.tms.interfaces", ResponseNamespace="urn:atom.otp.tms.interfaces", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string resetPIN(string String_1, string String_2) {
            object[] results = base.Invoke("resetPIN", new object[] {
                        String_1,
                        String_2});
            return ((string)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BeginresetPIN(string String_1, string String_2, System.AsyncCallback callback, object asyncState) {
            return base.BeginInvoke("resetPIN", new object[] {
                        String_1,
                        String_2}, callback, asyncState);
        }

        /// <remarks/>
        public string EndresetPIN(System.IAsyncResult asyncResult) {
            object[] results = base.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void resetPINAsync(string String_1, string String_2) {
            this.resetPINAsync(String_1, String_2, null);
        }
        
        /// <remarks/>
        public void resetPINAsync(string String_1, string String_2, object userState) {
            if ((this.resetPINOperationCompleted == null)) {
                this.resetPINOperationCompleted = new System.Threading.SendOrPostCallback(this.OnresetPINOperationCompleted);
            }
            this.InvokeAsync("resetPIN", new object[] {
                        String_1,
                        String_2}, this.resetPINOperationCompleted, userState);
        }
        
        private void OnresetPINOperationCompleted(object arg) {
            if ((this.resetPINCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.resetPINCompleted(this, new resetPINCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:atom.otp.tms.interfaces", ResponseNamespace="urn:atom.otp.tms.interfaces", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string unBlockToken(string String_1, string String_2) {
            object[] results = base.Invoke("unBlockToken", new object[] {
                        String_1,
                        String_2});
            return ((string)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BeginunBlockToken(string String_1, string String_2, System.AsyncCallback callback, object asyncState) {
            return base.BeginInvoke("unBlockToken", new object[] {
                        String_1,
                        String_2}, callback, asyncState);
        }

        /// <remarks/>
        public string EndunBlockToken(System.IAsyncResult asyncResult) {
            object[] results = base.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void unBlockTokenAsync(string String_1, string String_2) {
            this.unBlockTokenAsync(String_1, String_2, null);
        }
        
        /// <remarks/>
        public void unBlockTokenAsync(string String_1, string String_2, object userState) {
            if ((this.unBlockTokenOperationCompleted == null)) {
                this.unBlockTokenOperationCompleted = new System.Threading.SendOrPostCallback(this.OnunBlockTokenOperationCompleted);
            }
            this.InvokeAsync("unBlockToken", new object[] {
                        String_1,
                        String_2}, this.unBlockTokenOperationCompleted, userState);
        }
        
        private void OnunBlockTokenOperationCompleted(object arg) {
            if ((this.unBlockTokenCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.unBlockTokenCompleted(this, new unBlockTokenCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:atom.otp.tms.interfaces", ResponseNamespace="urn:atom.otp.tms.interfaces", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string verify(string String_1, string String_2) {
            object[] results = base.Invoke("verify", new object[] {
                        String_1,
                        String_2});
            return ((string)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult Beginverify(string String_1, string String_2, System.AsyncCallback callback, object asyncState) {
            return base.BeginInvoke("verify", new object[] {
                        String_1,
                        String_2}, callback, asyncState);
        }

        /// <remarks/>
        public string Endverify(System.IAsyncResult asyncResult) {
            object[] results = base.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void verifyAsync(string String_1, string String_2) {
            this.verifyAsync(String_1, String_2, null);
        }
        
        /// <remarks/>
        public void verifyAsync(string String_1, string String_2, object userState) {
            if ((this.verifyOperationCompleted == null)) {
                this.verifyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnverifyOperationCompleted);
            }
            this.InvokeAsync("verify", new object[] {
                        String_1,
                        String_2}, this.verifyOperationCompleted, userState);
        }
        
        private void OnverifyOperationCompleted(object arg) {
            if ((this.verifyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.verifyCompleted(this, new verifyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
    }
}
