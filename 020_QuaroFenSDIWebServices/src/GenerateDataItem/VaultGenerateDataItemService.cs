namespace QuaroFen.SDI.WebServices.GenerateDataItem {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="VaultGenerateDataItemPortBinding", Namespace="http://vault.example/")]
    public partial class VaultGenerateDataItemService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private HeaderType headerField;
        
        private System.Threading.SendOrPostCallback generateOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        /// <remarks/>
        public VaultGenerateDataItemService() {
            this.Url = global::QuaroFen.SDI.WebServices.Properties.Settings.Default.QuaroFen_SDI_WebServices_GenerateDataItem_VaultGenerateDataItemService;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        /// <remarks/>
        public HeaderType Header {
            get {
                return this.headerField;
            }
            set {
                this.headerField = value;
            }
        }
        
        /// <remarks/>
        public new string Url {
            get {
                return base.Url;
            }
            set {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }
        
        /// <remarks/>
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        /// <remarks/>
        public event generateCompletedEventHandler generateCompleted;
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("Header", Direction=System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("generateResponse", Namespace="http://vault.example/")]
        public generateResponse generate([System.Xml.Serialization.XmlElementAttribute("generate", Namespace="http://vault.example/")] generate generate1) {
            object[] results = this.Invoke("generate", new object[] {
                        generate1});
            return ((generateResponse)(results[0]));
        }
        
        /// <remarks/>
        public void generateAsync(generate generate1) {
            this.generateAsync(generate1, null);
        }
        
        /// <remarks/>
        public void generateAsync(generate generate1, object userState) {
            if ((this.generateOperationCompleted == null)) {
                this.generateOperationCompleted = new System.Threading.SendOrPostCallback(this.OngenerateOperationCompleted);
            }
            this.InvokeAsync("generate", new object[] {
                        generate1}, this.generateOperationCompleted, userState);
        }
        
        private void OngenerateOperationCompleted(object arg) {
            if ((this.generateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.generateCompleted(this, new generateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
        
        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
    }
}
