namespace QuaroFen.SDI.WebServices.Retrieve {
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="VaultRetrievePortBinding", Namespace="http://vault.example/")]
    public partial class VaultRetrieveService : global::QuaroFen.SDI.WebServices.TraceSoapHttpClientProtocol {
        
        /// <remarks/>
        public VaultRetrieveService() {
            this.Url = "http://soaservices.example/sdi/proxy/VaultRetrieve_1_0";
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("retrieveResponse", Namespace="http://vault.example/")]
        public retrieveResponse retrieve([System.Xml.Serialization.XmlElementAttribute("retrieve", Namespace="http://vault.example/")] retrieve retrieve1) {
            object[] results = this.Invoke("retrieve", new object[] {
                        retrieve1});
            return ((retrieveResponse)(results[0]));
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://sdi.quarofen.com/vault_common/1/0")]
    public partial class oid {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="normalizedString", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string dotDelimitedName;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="hexBinary", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public byte[] der;
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://sdi.quarofen.com/vault_common/1/0")]
    public partial class keyPair {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public oid engineID;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public oid userName;
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://sdi.quarofen.com/vault_retrieve/1/0")]
    public partial class RetrieveDataItemRequestType {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public keyPair requestorEndpointKeys;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("providedData", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public RetrieveDataItemRequestTypeProvidedData[] providedData;
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://sdi.quarofen.com/vault_retrieve/1/0")]
    public partial class RetrieveDataItemRequestTypeProvidedData {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public oid targetOID;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="hexBinary", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public byte[] data;
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://sdi.quarofen.com/vault_retrieve/1/0")]
    public partial class RetrieveDataItemResponseType {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="hexBinary", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public byte[] tipPacket;
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlRootAttribute("retrieve", Namespace="http://vault.example/", IsNullable=false)]
    public partial class retrieve {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public RetrieveDataItemRequestType RetrieveDataItemRequest;
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlRootAttribute("retrieveResponse", Namespace="http://vault.example/", IsNullable=false)]
    public partial class retrieveResponse {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public RetrieveDataItemResponseType @return;
    }
}
