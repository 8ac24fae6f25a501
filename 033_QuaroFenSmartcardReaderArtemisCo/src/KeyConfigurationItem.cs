namespace QuaroFen.Smartcard.Reader.Artemis.Configuration
{
    /// <summary>
    /// Key setting. An empty value means the key is taken from the SDI key store under the item's
    /// OID; a value is loaded as the clear key. <see cref="KeyIdentifier"/> names the reader key it
    /// is meant for.
    /// </summary>
    public class KeyConfigurationItem : ConfigurationItem
    {
        private KeyIdentifier _keyIdentifier;
        private StorageType _storage = StorageType.Persistent;

        public KeyConfigurationItem(string oid)
            : base(oid)
        {
        }

        public KeyConfigurationItem(string oid, KeyIdentifier keyIdentifier)
            : base(oid)
        {
            _keyIdentifier = keyIdentifier;
        }

        public KeyConfigurationItem(string oid, string value, KeyIdentifier keyIdentifier)
            : base(oid, value)
        {
            _keyIdentifier = keyIdentifier;
        }

        public KeyIdentifier KeyIdentifier
        {
            get { return _keyIdentifier; }
            set { _keyIdentifier = value; }
        }

        /// <summary>
        /// Where a clear key value is stored in the SAM; persistent unless set.
        /// </summary>
        public StorageType Storage
        {
            get { return _storage; }
            set { _storage = value; }
        }
    }
}
