using System.Collections.Generic;

namespace QuaroFen.SDI.WebServices.Helpers
{
    /// <summary>
    /// Encrypts provided data into an SNMP message for a target OID.
    /// </summary>
    public interface IEncryptionService
    {
        string GetItem(string engineID, string userName, string inputData, string targetOid);
    }

    /// <summary>
    /// Retrieves the SNMP messages of many stored items at once, keyed by their OIDs.
    /// </summary>
    public interface IBulkRetrieveService
    {
        Dictionary<string, string> GetItems(string engineID, string userName, List<string> oids);
    }

    /// <summary>
    /// Stores and retrieves data items by identifier and category.
    /// </summary>
    public interface IDataStoreService
    {
        byte[] Get(string identifier, string category);

        T Get<T>(string identifier, string category);

        bool Put(string identifier, string category, string description, byte[] data);

        bool Put(string identifier, string category, string description, object obj);
    }

    /// <summary>
    /// Generates a data item (key) under a dot-delimited name.
    /// </summary>
    public interface IGenerateDataItemService
    {
        bool Generate(GenerateDataItem.profile profile, string dotDelimitedName, bool diversified, int keyLength, string requestor);
    }

    /// <summary>
    /// Generates the SNMP key pair of an endpoint.
    /// </summary>
    public interface IGenerateSNMPService
    {
        bool GenerateSNMPKeys(string finalEngineID, string finalEngineIDDotLimitedName, string finalUserName, string finalUserNameDotLimitedName, bool doDiversification, string authMasterKeyOid, string authDiversificationData, string privMasterKeyOid, string privDiversificationData, VaultGenerateSNMP.profile profile);
    }
}
