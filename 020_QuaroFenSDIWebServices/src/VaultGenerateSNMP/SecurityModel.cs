namespace QuaroFen.SDI.WebServices.VaultGenerateSNMP
{
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://sdi.quarofen.com/vault_common/1/0")]
    public enum SecurityModel
    {
        /// <remarks/>
        AES_128_OMAC_96,

        /// <remarks/>
        TDES_112_SMAC_96,
    }
}
