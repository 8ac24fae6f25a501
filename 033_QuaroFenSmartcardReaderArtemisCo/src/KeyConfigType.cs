namespace QuaroFen.Smartcard.Reader.Artemis.Configuration
{
    /// <summary>
    /// Config type of a key or key reference entry: the key length and the OID the key is derived from.
    /// </summary>
    public class KeyConfigType : ConfigType
    {
        public string Length;
        public string DefaultOID;

        public KeyConfigType(ConfigDataType type, string uniqueId, string label, string defaultValue, string length, string defaultOID)
            : base(type, uniqueId, label, defaultValue)
        {
            this.Length = length;
            this.DefaultOID = defaultOID;
        }
    }
}
