namespace QuaroFen.SDI.WebServices.VaultGenerateSNMP {
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="VaultGenerateSNMPPortBinding", Namespace="http://vault.example/")]
    public partial class VaultGenerateSNMPService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public VaultGenerateSNMPService() {
            this.Url = "http://soaservices.example/sdi/proxy/VaultGenerateSNMP_1_0";
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("generateSNMPKeysResponse", Namespace="http://vault.example/")]
        public generateSNMPKeysResponse generateSNMPKeys([System.Xml.Serialization.XmlElementAttribute("generateSNMPKeys", Namespace="http://vault.example/")] generateSNMPKeys generateSNMPKeys1) {
            object[] results = this.Invoke("generateSNMPKeys", new object[] {
                        generateSNMPKeys1});
            return ((generateSNMPKeysResponse)(results[0]));
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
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
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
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
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://sdi.quarofen.com/vault_common/1/0")]
    public partial class profile {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string name;
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://sdi.quarofen.com/vault_generate_snmp/1/0")]
    public partial class GenerateSNMPv3KeyPairRequestType {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public keyPair endpointOIDs;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public SecurityModel securityModel;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool diversified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public oid authenticationDiversificationMaster;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="hexBinary", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public byte[] authenticationDiversificationData;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public oid privacyDiversificationMaster;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="hexBinary", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public byte[] privacyDiversificationData;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public profile keyProfile;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool gsam;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string requestor;
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://sdi.quarofen.com/vault_generate_snmp/1/0")]
    public partial class GenerateSNMPv3KeyPairResponseType {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool GenerateSNMPv3KeyPairResponse;
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlRootAttribute("generateSNMPKeys", Namespace="http://vault.example/", IsNullable=false)]
    public partial class generateSNMPKeys {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public GenerateSNMPv3KeyPairRequestType GenerateSNMPRequest;
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlRootAttribute("generateSNMPKeysResponse", Namespace="http://vault.example/", IsNullable=false)]
    public partial class generateSNMPKeysResponse {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public GenerateSNMPv3KeyPairResponseType @return;
    }
}
