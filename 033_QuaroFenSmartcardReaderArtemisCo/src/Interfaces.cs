using System;
using System.Collections.Generic;

using QuaroFen.Smartcard.Media;
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.Smartcard.CardEdge.Artemis;

namespace QuaroFen.Smartcard.Reader.Artemis.Configuration
{
    /// <summary>
    /// ConfigurationBeginFetchItems event handler definition
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args">A <see cref="ConfigurationItemsArgs"/> that represents the ConfigurationItemsArgs for this event</param>
    public delegate void ConfigurationBeginFetchHandler(object sender, ConfigurationItemsArgs args);

    /// <summary>
    /// ConfigurationBeginLoadItems event handler definition
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args">A <see cref="ConfigurationItemsArgs"/> that represents the ConfigurationItemsArgs for this event</param>
    public delegate void ConfigurationBeginLoadHandler(object sender, ConfigurationItemsArgs args);

    /// <summary>
    /// ConfigurationEndFetchItems event handler definition
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args">A <see cref="ConfigurationItemsArgs"/> that represents the ConfigurationItemsArgs for this event</param>
    public delegate void ConfigurationEndFetchHandler(object sender, ConfigurationItemsArgs args);

    /// <summary>
    /// ConfigurationEndLoadItems event handler definition
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args">A <see cref="ConfigurationItemsArgs"/> that represents the ConfigurationItemsArgs for this event</param>
    public delegate void ConfigurationEndLoadHandler(object sender, ConfigurationItemsArgs args);

    /// <summary>
    /// ConfigurationEnumerationHandler event handler definition
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args">A <see cref="ConfigurationItemsArgs"/> that represents the ConfigurationItemsArgs for this event</param>
    public delegate void ConfigurationEnumerationHandler(object sender, ConfigurationItemsArgs args);

    /// <summary>
    /// Contract for reading, loading, encrypting, deleting, importing and exporting keys and data
    /// on a reader; disposable, so implementations hold resources to release.
    /// </summary>
    public interface IConfigurationManager : IDisposable
    {
        /// <summary>
        /// ConfigurationBeginFetchItems event
        /// </summary>
        event ConfigurationBeginFetchHandler OnConfigurationItemBeginFetch;

        /// <summary>
        /// ConfigurationBeginLoadItems event
        /// </summary>
        event ConfigurationBeginLoadHandler OnConfigurationItemBeginLoad;

        /// <summary>
        /// ConfigurationEndFetchItems event
        /// </summary>
        event ConfigurationEndFetchHandler OnConfigurationItemEndFetch;

        /// <summary>
        /// ConfigurationEndLoadItems event
        /// </summary>
        event ConfigurationEndLoadHandler OnConfigurationItemEndLoad;

        /// <summary>
        /// ConfigurationEnumerationHandler event 
        /// </summary>
        event ConfigurationEnumerationHandler OnConfigurationItemEnumerated;

        /// <summary>
        /// Chooses local, local clear or SDI configuration.
        /// </summary>
        ConfigurationMode ConfigurationMode { get; set; }

        /// <summary>
        /// Retrieving service URL
        /// </summary>
        string RetrieveServiceUrl { get; set; }

        /// <summary>
        /// Time-out of SDI Web Service call
        /// </summary>
        int SDIWebServiceTimeout { get; set; }

        /// <summary>
        /// Number of times an SDI web service call is attempted again after a failure.
        /// </summary>
        int SDIWebServiceRetryCount { get; set; }

        /// <summary>
        /// Engine ID is set
        /// </summary>
        bool HasEngineId { get; }

        /// <summary>
        /// Set the SAM used to communicate with the reader.
        /// </summary>
        /// <param name="sam">The SAM.</param>
        void SetArtemisSam(ArtemisSam sam);

        /// <summary>
        /// Set the SAM used to communicate with the reader.
        /// </summary>
        /// <param name="sam">The SAM.</param>
        /// <param name="requestedUsername">The requested user name.</param>
        void SetArtemisSam(ArtemisSam sam, string requestedUsername);

        /// <summary>
        /// Change SNMPv3 OEM Admin keys.
        /// </summary>
        /// <param name="newAuthKey"></param>
        /// <param name="newPrivacyKey"></param>
        void ChangeOEMAdminKeys(string newAuthKey, string newPrivacyKey);

        /// <summary>
        /// Change SNMPv3 Secure Channel keys.
        /// </summary>
        /// <param name="keyType"></param>
        /// <param name="currentKey"></param>
        /// <param name="newKey"></param>
        void ChangeSecureChannelKey(SecureChannelKeyType keyType, string currentKey, string newKey);

        /// <summary>
        /// Delete 
        /// </summary>
        /// <param name="dataOid">OID to be deleted.</param>
        /// <param name="storageType">Volatile or Persistent.</param>
        void Delete(string dataOid, StorageType storageType);

        /// <summary>
        /// The extra flag allows a delete to be tried with the older request format as well.
        /// </summary>
        void Delete(string dataOid, StorageType storageType, bool allowAttemptWithOldDeleteFormat);

        /// <summary>
        /// Removes only the description stored with a key, for the given storage type.
        /// </summary>
        void DeleteKeyDescription(string dataOid, StorageType storageType);

        /// <summary>
        /// Encrypt 
        /// </summary>
        /// <param name="dataOid"></param>
        /// <param name="dataValue"></param>
        /// <returns></returns>
        string Encrypt(string dataOid, string dataValue);

        /// <summary>
        /// Encrypt arbitrary data that is target engine specific.
        /// </summary>
        /// <param name="dataOid"></param>
        /// <param name="dataValue"></param>
        /// <param name="targetEngineID"></param>
        /// <param name="targetUserName"></param>
        /// <returns></returns>
        string Encrypt(string dataOid, string dataValue, string targetEngineID, string targetUserName);

        /// <summary>
        /// Lists the OIDs available on the connected reader; the overload with a root limits the
        /// list to that root.
        /// </summary>
        List<string> EnumerateOIDs();

        List<string> EnumerateOIDs(string root);

        /// <summary>Export a key from the target reader.</summary>
        /// <param name="keyOid">The OID of the key to be exported.</param>
        string ExportKey(string keyOid);

        /// <summary>Export a key from the target reader.</summary>
        /// <param name="keyOid">The OID of the key to be exported.</param>
        /// <param name="keyDescription">The description of the exported key.</param>
        string ExportKey(string keyOid, out string keyDescription);

        /// <summary>Get the device type and major and minor version numbers</summary>
        /// <returns>Release type of the reader</returns>
        Release FindReaderRelease();

        /// <summary>
        /// Get the counter value based on type of counter
        /// </summary>
        /// <param name="counterType"></param>
        int GetCounter(CounterType counterType);

        /// <summary>
        /// Get multiple counter values.
        /// </summary>
        /// <returns>Dictionary of returned counter values.</returns>
        Dictionary<CounterType, int> GetCounters(List<CounterType> counterTypes);

        /// <summary>Get arbitrary data that is tied to the target engine.</summary>
        /// <param name="dataOid"></param>
        string GetData(string dataOid);

        /// <summary>
        /// The flag asks for the data to be read in secure mode.
        /// </summary>
        string GetData(string dataOid, bool secureMode);

        /// <summary>
        /// Returns the text description stored with the key at this OID.
        /// </summary>
        string GetKeyDescription(string keyOid);

        /// <summary>
        /// Get all the revoked OIDs from the connected engine
        /// </summary>
        /// <returns>Revoked Oids</returns>
        List<string> GetRevokedOids();

        /// <summary>
        /// Import a key from the source reader.
        /// </summary>
        /// <param name="snmpMessage"></param>
        void ImportKey(string snmpMessage);

        /// <summary>
        /// Import a key from the source reader.
        /// </summary>
        /// <param name="snmpMessage">The ASN.1 formatted SNMP message.</param>
        /// <param name="keyOid">The OID of the imported key.</param>
        /// <param name="keyDescription">The description of the imported key.</param>
        void ImportKey(string snmpMessage, string keyOid, string keyDescription);

        /// <summary>
        /// Loads the items of a configuration file, such as one saved by the writers, onto the
        /// reader.
        /// </summary>
        void LoadConfigurationFile(string cfgFilePath);

        /// <summary>
        /// Loads a set of configuration items onto the reader directly.
        /// </summary>
        void LoadConfigurationItems(IEnumerable<ConfigurationItem> configItems);

        /// <summary>
        /// Each dictionary entry pairs a data OID with its hex value.
        /// </summary>
        void LoadData(Dictionary<string, string> data);

        /// <summary>
        /// Loads one data value given as an OID and a hex string.
        /// </summary>
        void LoadData(string dataOid, string dataValue);

        /// <summary>
        /// Load data
        /// </summary>
        /// <param name="dataOid">In &lt;oid&gt; format.</param>
        /// <param name="dataValue">In hex string format.</param>
        /// <param name="storageType">Volatile or Persistent.</param>
        void LoadData(string dataOid, string dataValue, StorageType storageType);

        /// <summary>
        /// The LoadKey overloads differ in whether a value, storage type or description is given
        /// with the key OID.
        /// </summary>
        void LoadKey(string keyOid);

        void LoadKey(string keyOid, StorageType storageType);

        void LoadKey(string keyOid, string keyValue);

        void LoadKey(string keyOid, string keyValue, StorageType storageType);

        void LoadKey(string keyOid, string keyValue, string keyDescription);

        /// <summary>
        /// Clears the data models set with SetDataModels.
        /// </summary>
        void ResetDataModels();

        /// <summary>
        /// Reads data for a target OID; the longer overload names the target engine and user.
        /// </summary>
        string Retrieve(string dataOid, string targetOid);

        string Retrieve(string dataOid, string targetOid, string targetEngineID, string targetUserName);

        /// <summary>
        /// Set the Data Models for the connected reader.
        /// </summary>
        /// <param name="frameProtocol">Specific reader's Frame Protocol</param>
        /// <param name="dataModelEntries">Data Model entries.</param>
        void SetDataModels(FrameProtocol.EnumType frameProtocol, params DataModelEntry[] dataModelEntries);

        /// <summary>
        /// Set the Data Models for the connected reader.
        /// </summary>
        /// <param name="media">Specific reader defined by the media object.</param>
        /// <param name="dataModelEntries">Data Model entries.</param>
        void SetDataModels(IMedia media, params DataModelEntry[] dataModelEntries);

        /// <summary>
        /// Set the media output type of the reader.
        /// </summary>
        /// <param name="mediaOutputType"></param>
        void SetMediaOutput(MediaOutput mediaOutputType);

        /// <summary>
        /// Set the initial SNMP privacy and authentication keys for a specific reader.
        /// </summary>
        /// <param name="authenticationKey">SNMPv3 Global Authentication Key</param>
        /// <param name="privacyKey">SNMPv3 Global Privacy Key</param>
        void SetSNMPKeys(string authenticationKey, string privacyKey);

        /// <summary>
        /// Replaces the description stored with the key at this OID.
        /// </summary>
        void UpdateKeyDescription(string keyOid, string keyDescription);
    }
}
