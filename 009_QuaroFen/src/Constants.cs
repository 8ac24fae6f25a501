namespace QuaroFen
{
    /// <summary>
    /// Constants shared by the libraries, grouped by the part they belong to.
    /// </summary>
    public static partial class Constants
    {
        public static partial class Artemis
        {
            /// <summary>
            /// The package of the ASN.1 runtime whose attributes mark the coded properties of the
            /// generated message classes.
            /// </summary>
            public static class CommonPackageDescription
            {
                public const string NamespaceString = "org.bn.attributes";
            }
        }
    }
}
