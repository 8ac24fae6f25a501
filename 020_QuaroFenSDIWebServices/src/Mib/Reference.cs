namespace QuaroFen.SDI.WebServices.Mib {
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="MIBPortBinding", Namespace="http://sdi.quarofen.com/mib/1/0")]
    public partial class MIBService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public MIBService() {
            this.Url = "http://soaservices.example/sdi/proxy/MIB_1_0";
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("getDerNodeNameResponse", Namespace="http://sdi.quarofen.com/mib/1/0")]
        public getDerNodeNameResponse getDerNodeName([System.Xml.Serialization.XmlElementAttribute("getDerNodeName", Namespace="http://sdi.quarofen.com/mib/1/0")] getDerNodeName getDerNodeName1) {
            object[] results = this.Invoke("getDerNodeName", new object[] {
                        getDerNodeName1});
            return ((getDerNodeNameResponse)(results[0]));
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlRootAttribute("getDerNodeName", Namespace="http://sdi.quarofen.com/mib/1/0", IsNullable=false)]
    public partial class getDerNodeName {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="normalizedString", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string dotDelimitedName;
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlRootAttribute("getDerNodeNameResponse", Namespace="http://sdi.quarofen.com/mib/1/0", IsNullable=false)]
    public partial class getDerNodeNameResponse {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="hexBinary", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public byte[] @return;
    }
}
