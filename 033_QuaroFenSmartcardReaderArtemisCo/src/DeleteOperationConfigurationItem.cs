namespace QuaroFen.Smartcard.Reader.Artemis.Configuration
{
    using QuaroFen.Smartcard.Reader.Artemis;

    /// <summary>
    /// Holds a delete operation for the given oid under the delete-operation setting. The key
    /// identifier is optional.
    /// </summary>
    public class DeleteOperationConfigurationItem
        : ConfigurationItem
    {
        protected KeyIdentifier _keyIdentifier;

        /// <summary>
        /// Represents a Delete Operation Configuration.
        /// </summary>
        public DeleteOperationConfigurationItem(string oid)
            : base(Constants.SETTINGS_DELETE_OPERATION_OID, oid)
        { }

        /// <summary>
        /// Represents a Delete Operation Configuration.
        /// </summary>
        public DeleteOperationConfigurationItem(string oid, KeyIdentifier keyId)
            : base(Constants.SETTINGS_DELETE_OPERATION_OID, oid)
        {
            // This is only set by this constructor or the setter. Otherwise it keeps its default
            // value.
            _keyIdentifier = keyId;
        }

        /// <summary>
        /// Gets/Sets the Key Identifier
        /// </summary>
        public KeyIdentifier KeyIdentifier
        {
            get { return _keyIdentifier; }
            set { _keyIdentifier = value; }
        }
    }
}
