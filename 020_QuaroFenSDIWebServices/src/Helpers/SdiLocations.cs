/*
 * Enumerations that name SDI web service hosts and services; each host or endpoint member carries
 * its location text in a Description attribute.
 */
namespace QuaroFen.SDI.WebServices.Helpers
{
    using System.ComponentModel;

    /// <summary>
    /// Each member pair points at the same proxy path on a different host.
    /// </summary>
    public enum SDIWebServiceViewProfile_Type
    {
        [Description("http://soaservices.example/sdi/proxy/VaultViewProfile_1_0?wsdl")]
        Production,
        [Description("http://10.246.236.50/sdi/proxy/VaultViewProfile_1_0?wsdl")]
        Test        
    }

    public enum SDIWebServiceRetrieve_Type
    {
        [Description("http://soaservices.example/sdi/proxy/VaultRetrieve_1_0?wsdl")]
        Production,
        [Description("http://10.246.236.50/sdi/proxy/VaultRetrieve_1_0?wsdl")]
        Test
    }

    /// <summary>
    /// Members keep the default values 0 to 3, so reordering them changes any numeric value that is
    /// stored or compared.
    /// </summary>
    public enum SdiLocations
    {
        [Description("http://soaservices.example")]
        Production,
        [Description("http://10.246.236.50")]
        Development,
        [Description("https://ws.managedservices.quarofen.com")]
        AttProduction,
        [Description("https://test-ws.managedservices.quarofen.com")]
        AttTest
    }

    /// <summary>
    /// Member names keep their versioned suffixes and casing exactly as written.
    /// </summary>
    public enum SdiServices
    {
        VaultKeyRolling_1_0,
        MIB_1_0,
        MIB_2_0,
        VaultGenerateSNMP_1_0,
        VaultRetrieve_1_0,
        RetrieveSNMP_1_0,
        VaultGenerateDataItem_1_0,
        VaultStore_1_0,
        datastore_1_0,
        KeyManagement_1_0,
    }
}
