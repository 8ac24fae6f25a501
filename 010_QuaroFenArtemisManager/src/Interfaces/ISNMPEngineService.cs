/*
 * Declares asynchronous operations that take an engine ID, user name and configuration data and
 * return lists of message strings. It also declares an OID lookup returning a string dictionary
 * and a trigger returning bool. IReaderConnectorService takes an implementation of this contract
 * as a parameter when building configuration set messages and issuing the SDI key roll sync
 * request.
 */
using System.Collections.Generic;
using QuaroFen.ArtemisManager.Models;
using System.Threading.Tasks;

using QuaroFen.Asn1.Messaging.Artemis;

namespace QuaroFen.ArtemisManager.Interfaces
{
 
    public interface ISNMPEngineService
    {
        Task<List<string>> EncryptConfigurationAsync(string engineID, string userName, List<OidValue> configs);

        Task<List<string>> WalletEncryptConfigurationAsync(string engineID, string userName, List<OidValue> configs, string reference, string existingSeosConfig, bool mfaLookup, CoreBoardRev boardRev);
        Task<List<string>> FetchSeosSoftConfigurationAsync(string engineID, string userName, string existingSeosConfig, List<CustomerReference> references);
        Task<List<string>> FetchSeosAdminConfigurationAsync(string engineID, string userName, string existingSeosConfig, CustomerReference reference);
        Task<Dictionary<string, string>> FetchOidInfoAsync(List<string> derOids);

        Task<bool> TriggerKeyRollOnSDIAsync(string engineID, CustomerReference reference, string verificationData);




        Task<List<string>> FetchDesfireEV3ProximityCheckKeysConfigurationAsync(ReaderInfo readerInfo);

    }
}
