/*
 * Declares the low-level connection to a reader: establishing and releasing the link, and
 * exchanging raw byte arrays and SNMP message strings. It also covers queries for board info,
 * hardware capability flags, versions and configuration item values. Most members are
 * asynchronous, while the DeviceContext property and four bool flags report connection state
 * synchronously. Many getters take a forced, force or forceRead flag with differing defaults, so
 * each signature must be checked rather than one convention assumed.
 */
using System.Collections.Generic;
using System.Threading;

using System.Threading.Tasks;
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.ArtemisManager.Models;

namespace QuaroFen.ArtemisManager.Interfaces
{
 
    public interface IReaderConnectorService
    {
        DeviceContext DeviceContext { get; }
        bool IsLegacySeosAdmin { get; }
        bool IsUsingUart { get; }
        bool IsUsingPassThrough { get; }
        bool IsLegacyReader { get; }

        #region ReaderIoConnector

        #region Helper

        Task<bool> CanUseSnmpMessage();
        #endregion Helper

        Task<ReaderState> WaitForReaderStateNotificationAsync(CancellationToken token);

        Task<CoreBoardInfo> GetCoreBoardInfoAsync();
        Task<CoreBoardRev> GetBoardRevInfoAsync();

        Task<byte[]> GetSamSerialNumber();

        Task<string> GetActiveElbetoAdminEngineId();
        Task<byte[]> GetOemwhiteListAsync();

        Task<CustomerReference> GetIceNumberAsync(bool forceRead);
        Task<string> GetCentralParameterDataAsync(bool forced =false);

        Task<byte[]> GetMediaOutputAsync();
        Task<byte[]> GetDeviceNameBleAsync();

        /// <summary>
        /// forced defaults to true here, while GetCentralParameterDataAsync and
        /// GetDataModelVsProtocolListR8Async default their flag to false.
        /// </summary>
        Task<string> GetDeviceManagementUUID(bool forced=true);

        Task<byte[]> GetOsdpConfigurationAsync();

        Task<byte[]> GetDataModelVsProtocolListR8Async(bool forced =false);

        Task GetSeosAdminCardAppConfigurationAsync(bool forced = false);
        Task GetSeosPACSConfigurationAsync(bool forced = false);

        Task<byte[]> GetHFRegistersSettingsAsync();
        Task<bool> PerformCoreResetAsync();
        /// <summary>
        /// With no argument, the delay is Constants.AUTO_RESET_DELAY_IN_MILLISECONDS; the second
        /// SuspendAutonomousModeAsync overload below also takes a delay as an int.
        /// </summary>
        Task<byte[]> SetAutoResetDelayAsync(int delayInMilliseconds = Constants.AUTO_RESET_DELAY_IN_MILLISECONDS);
        Task<byte[]> CancelAutoResetDelayAsync();
        Task<byte[]> SuspendAutonomousModeAsync();
        Task<byte[]> SuspendAutonomousModeAsync(int autoResetDelay);
        Task<byte[]> ResumeAutonomousModeAsync();
        Task<byte[]> CancelAutoResetAndResumeAutonomousModeAsync();

        Task<bool> HasHwLfSupport();
        Task<bool> HasHwKeypadSupport();
        Task<bool> HasHwSmartModuleSupport();
        Task<bool> HasHwSideCarSupport();

        Task<bool> HasHwBleSupport(bool forced = false);

        Task<bool> HasHwOsdpSupport();

        Task<bool> HasHwOemPingerSupport();

        Task<bool> HasHwUhfSupport();

        Task<bool> HasHwBioSupport();
        Task<bool> HasHwLcdSupport();
        Task<bool> HasHwMagSupport();
        Task<bool> HasHwContactSupport();
        Task<bool> HasHwLm3532Support();
        Task<bool> HasHwSoundSupport();
        Task<bool> HasExternalComponentsSupport();

        Task<byte[]> GetConfigurationItemKcv(string oid, bool isSigned = false);
        /// <summary>
        /// isKnowntoBePublicRead has no default and must always be passed; forceRead defaults to
        /// true, unlike GetCoreVersionAsync and GetSamVersionAsync, whose flags default to false.
        /// </summary>
        Task<byte[]> GetConfigurationItemValue(string oid, bool isKnowntoBePublicRead, bool forceRead = true);

        /// <summary>
        /// Takes the ISNMPEngineService to use together with the OidValue list and yields message
        /// strings; SendConfigurationItemSnmpMessages takes both such a string list and the
        /// OidValue list, plus a readBack flag.
        /// </summary>
        Task<List<string>> GetConfigurationItemSetMessages(ISNMPEngineService microService,List<OidValue> oidValueList);
        Task<bool> SendConfigurationItemSnmpMessages(List<OidValue> oidValueList, List<string> snmpMessages, bool readBack);
        Task<ResidentCoreVersionInfo> GetCoreVersionAsync(bool forceRead = false);
        Task<ResidentSAMVersionInfo> GetSamVersionAsync(bool forced = false);
        
        Task<SoftChargingProfile> GetFeatureOIDAsync();
        Task<byte[]> GetSignoSCLicenseAsync();

        Task<byte[]> GetPropertyVersionListValue();
        /// <summary>
        /// Paired with ResetMaxDeviceToReaderPduLength below, which takes no argument, while this
        /// method takes the new length as an int.
        /// </summary>
        void OverrideMaxDeviceToReaderPduLength(int newMaxDeviceToReaderPduLength);
        void ResetMaxDeviceToReaderPduLength();

        Task<bool> IssueSDIKeyRollSyncRequest(ISNMPEngineService microService);

        Task<bool> EstablishConnection();
        Task<bool> EstablishConnection(bool IsReadBLEModuleVersion);

        Task<bool> WaitForSelfDisconnect();

        Task<byte[]> ExchangeWithGetResponse(byte[] commandToSAM, bool skipGetResponse = false);
        /// <summary>
        /// throwOnSelectByAid defaults to true and the token to an uncancellable CancellationToken.
        /// </summary>
        Task<byte[]> ReceiveInputFromReader(bool throwOnSelectByAid = true, CancellationToken token = new CancellationToken());
        /// <summary>
        /// A caller passing only the message string gets expectErrorResponse false and
        /// expectedErrorCode ErrorCode.EnumType.badParameters.
        /// </summary>
        Task<byte[]> ExchangeSnmpMessage(string msg, bool expectErrorResponse = false, ErrorCode.EnumType expectedErrorCode = ErrorCode.EnumType.badParameters);

        bool IsLinkLossException(System.Exception ex);
        void SetNextMessageAsLast();
        Task<bool> ReleaseConnection(bool immediate = false);

        Task<bool> SwitchToCoreBootloadModeUsingLegacySeosAdmin();
        Task<bool> SendResponse(byte[] commandToSAM);
        Task<string> GetComputedFinalElbetoAdminEngineId();
        Task<bool> SendOperationSelectionResponse(AdminOperation operation, SamBootloadAdditionalParameter extraOperationInfo = SamBootloadAdditionalParameter.None);
        Task<System.Version> ResumeUpgrade_BLENodeGetVersion2Command(ModuleI2CAddress.EnumType i2cAddress);

        Task<string> GetProductSerialNumberAsync(bool force = true);

        Task<byte[]> GetEV3Value(bool force=true);

        Task<string> BleModuleCommandGetnRF51Info(ModuleI2CAddress.EnumType i2cAddress);

        #endregion ReaderIoConnector
    }
}
