namespace QuaroFen.SDI.WebServices.KeyManagement {
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="KeyManagementPortBinding", Namespace="http://sdi.quarofen.com/key_management/1/0")]
    public partial class KeyManagementService : global::QuaroFen.SDI.WebServices.TraceSoapHttpClientProtocol {
        
        /// <remarks/>
        public KeyManagementService() {
            this.Url = "http://soaservices.example/sdi/proxy/KeyManagement_1_0";
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("RetrieveResponse", Namespace="http://sdi.quarofen.com/key_management/1/0")]
        public RetrieveResponse retrieve([System.Xml.Serialization.XmlElementAttribute("RetrieveRequest", Namespace="http://sdi.quarofen.com/key_management/1/0")] RetrieveRequest RetrieveRequest) {
            object[] results = this.Invoke("retrieve", new object[] {
                        RetrieveRequest});
            return ((RetrieveResponse)(results[0]));
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://sdi.quarofen.com/key_management/1/0")]
    public enum securityModelType {
        
        /// <remarks/>
        AES_128_OMAC_96,
        
        /// <remarks/>
        TDES_112_SMAC_96,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://sdi.quarofen.com/key_management/1/0")]
    public partial class oidType {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="hexBinary", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public byte[] der;
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://sdi.quarofen.com/key_management/1/0")]
    public partial class keyPairType {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public oidType engineID;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public oidType userName;
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://sdi.quarofen.com/key_management/1/0")]
    public partial class itemObjectIdentifierType {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public oidType dataOID;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public oidType targetOID;
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://sdi.quarofen.com/key_management/1/0")]
    public partial class snmpPacketType {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string reference;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("itemObjectIdentifiers", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public itemObjectIdentifierType[] itemObjectIdentifiers;
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://sdi.quarofen.com/key_management/1/0")]
    public partial class packetType {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string reference;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string value;
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://sdi.quarofen.com/key_management/1/0", IsNullable=false)]
    public partial class RetrieveRequest {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public securityModelType securityModel;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string requestor;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public keyPairType requestorEndpointKeys;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("snmpPackets", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public snmpPacketType[] snmpPackets;
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://sdi.quarofen.com/key_management/1/0", IsNullable=false)]
    public partial class RetrieveResponse {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("packets", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public packetType[] packets;
    }
}
