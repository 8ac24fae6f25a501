namespace QuaroFen.SDI.WebServices.ViewProfile
{
    using System.Xml.Serialization;
    using QuaroFen.SDI.WebServices.VaultGenerateSNMP;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://sdi.quarofen.com/vault_view_profile/1/0")]
    public class ViewProfileRequestType
    {

        private oid dataItemField;

        private oid targetOidField;

        private keyPair requestorEndpointKeysField;

        private SecurityModel securityModelField;

        private bool intendedUsageField;

        private string requestorField;

        public ViewProfileRequestType()
        {
            this.requestorField = "vaultclient";
        }

        /// <remarks/>
        public oid dataItem
        {
            get
            {
                return this.dataItemField;
            }
            set
            {
                this.dataItemField = value;
            }
        }

        /// <remarks/>
        public oid targetOid
        {
            get
            {
                return this.targetOidField;
            }
            set
            {
                this.targetOidField = value;
            }
        }

        /// <remarks/>
        public keyPair requestorEndpointKeys
        {
            get
            {
                return this.requestorEndpointKeysField;
            }
            set
            {
                this.requestorEndpointKeysField = value;
            }
        }

        /// <remarks/>
        public SecurityModel securityModel
        {
            get
            {
                return this.securityModelField;
            }
            set
            {
                this.securityModelField = value;
            }
        }

        /// <remarks/>
        public bool intendedUsage
        {
            get
            {
                return this.intendedUsageField;
            }
            set
            {
                this.intendedUsageField = value;
            }
        }

        /// <remarks/>
        public string requestor
        {
            get
            {
                return this.requestorField;
            }
            set
            {
                this.requestorField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://sdi.quarofen.com/vault_view_profile/1/0")]
    public class ViewProfileResponseType
    {

        private byte[] requestedProfileField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType = "hexBinary")]
        public byte[] RequestedProfile
        {
            get
            {
                return this.requestedProfileField;
            }
            set
            {
                this.requestedProfileField = value;
            }
        }
    }
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://vault.quarofen.com/")]
    public class viewprofileResponse
    {

        private ViewProfileResponseType returnField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ViewProfileResponseType @return
        {
            get
            {
                return this.returnField;
            }
            set
            {
                this.returnField = value;
            }
        }
    }
}
