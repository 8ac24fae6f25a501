using System;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using QuaroFen.SDI.WebServices.VaultGenerateSNMP;
using log4net;
using profile = QuaroFen.SDI.WebServices.VaultGenerateSNMP.profile;

namespace QuaroFen.SDI.WebServices.Helpers
{
    /// <summary>
    /// Helper class for calling VaultGenerateSNMP WebServices
    /// </summary>
#pragma warning disable 1591
    public class GenerateSNMPService : BaseSDIService, IGenerateSNMPService
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private VaultGenerateSNMPService _service;

        /// <summary>
        /// Url is left as the proxy's constructor set it, unlike the other constructor.
        /// </summary>
        public GenerateSNMPService()
        {
            _service = new VaultGenerateSNMPService();
        }

        public GenerateSNMPService(string url)
        {
            _service = new VaultGenerateSNMPService();
            _service.Url = url;
        }

        /// <summary>
        /// Sends a GenerateSNMPKeys Request to the server and returns a boolean based on the pass/fail
        /// </summary>       
        /// <param name="finalEngineID">The finalized engine ID for the SNMP entity (after diversification).</param>
        /// <param name="finalEngineIDDotLimitedName">Dot-delimited name of the finalised engine ID for the SNMP entity e.g. '1.1.4.5.6.7.8'</param>
        /// <param name="finalUserName">The final username for the SNMP endpoint (after diversification).</param>
        /// <param name="finalUserNameDotLimitedName">dot-delimited finalised username for the SNMP endpoint.</param>
        /// <param name="doDiversification">Sets whether or not to diversify keys.</param>
        /// <param name="authMasterKeyOid">The master key OID used for the desired SNMP user (Required only if DoDiversification flag set to true)</param>
        /// <param name="authDiversificationData">The data used to diversify the authentication master key - hex-encoded ASCII (Required only if DoDiversification flag set to true)</param>
        /// <param name="privMasterKeyOid">The master key OID used for the desired SNMP user (Required only if DoDiversification flag set to true)</param>
        /// <param name="privDiversificationData">The data used to diversify the privacy master key - hex-encoded ASCII (Required only if DoDiversification flag set to true)</param>
        /// <param name="profile">key profile to use for these keys. e.g. "base_encryption_algorithm_test_keys"</param>
        public bool GenerateSNMPKeys(string finalEngineID, string finalEngineIDDotLimitedName, string finalUserName, string finalUserNameDotLimitedName, bool doDiversification, string authMasterKeyOid, string authDiversificationData, string privMasterKeyOid, string privDiversificationData, profile profile)
        {
            generateSNMPKeys request = new generateSNMPKeys();

            GenerateSNMPv3KeyPairRequestType temp = new GenerateSNMPv3KeyPairRequestType();
            request.GenerateSNMPRequest = temp;
            temp.gsam = false;
            
            // Fixed for every request; no argument changes it.
            temp.securityModel = SecurityModel.AES_128_OMAC_96;
            // not used by vault
            temp.requestor = String.Empty;
            // The four master and diversification arguments are read only when diversifying;
            // otherwise they are ignored and may be null.
            if (doDiversification)
            {
                temp.authenticationDiversificationMaster = new oid();
                temp.authenticationDiversificationMaster.der = Util.HexStringToByteArray(authMasterKeyOid);
                temp.authenticationDiversificationData = Util.HexStringToByteArray(authDiversificationData);

                temp.privacyDiversificationMaster = new oid();
                temp.privacyDiversificationMaster.der = Util.HexStringToByteArray(privMasterKeyOid);
                temp.privacyDiversificationData = Util.HexStringToByteArray(privDiversificationData);
            }

            // diversified follows the same flag, so the server sees diversification fields exactly
            // when they are filled.
            temp.diversified = doDiversification;
            temp.keyProfile = profile;
            temp.endpointOIDs = new keyPair();

            // dont set to NULL as oidType entities are not nullable on the VAULT and will throw errors
            temp.endpointOIDs.engineID = new oid();
            // Each endpoint OID carries both its DER bytes and its dot-delimited name.
            temp.endpointOIDs.engineID.der = Util.HexStringToByteArray(finalEngineID);
            temp.endpointOIDs.engineID.dotDelimitedName = finalEngineIDDotLimitedName;
            // dont set to NULL as oidType entities are not nullable on the VAULT and will throw errors

            temp.endpointOIDs.userName = new oid();
            temp.endpointOIDs.userName.der = Util.HexStringToByteArray(finalUserName);
            temp.endpointOIDs.userName.dotDelimitedName = finalUserNameDotLimitedName;

            generateSNMPKeysResponse response = null;


            // Any exception in here, including the final WebException and any SoapException,
            // becomes a false return, so callers cannot tell a rejected request from a failed
            // connection.
            try
            {
                // service call does not time out properly so we have our own timeout
                _service.Timeout = TimeOut;
                // Only WebException triggers another attempt; the last one is rethrown to the
                // catch below.
                for (int i = 0; i < NumOfTries; i++)
                {
                    try
                    {
                        response = _service.generateSNMPKeys(request);
                        break;
                    }
                    catch (WebException ex)
                    {
                        logger.Error("Web Communication Error with SDI Web Service", ex);
                        if (i < NumOfTries - 1)
                        {
                            logger.Error("Retrying" + (i + 1));
                        }
                        else
                        {
                            throw ex;
                        }
                    }
                }

            }
            catch (Exception)
            {
                return false;
            }

            // The service's own pass/fail flag for the generated key pair.
            return response.@return.GenerateSNMPv3KeyPairResponse;
        }
    }
}
