namespace QuaroFen
{
    public static partial class Constants
    {
        /// <summary>
        /// Derivation constants of the GlobalPlatform secure channel keys (hex), the same ones
        /// SecureChannel puts in front of the sequence counter for its session keys.
        /// </summary>
        public const string DERIVATION_MAC_VALUE = "0101";
        public const string DERIVATION_ENC_VALUE = "0182";
        public const string DERIVATION_DEK_VALUE = "0181";
    }
}
