/*
 * Asks the key management service to build the SNMP message that carries one stored data item to a
 * target OID of an endpoint. GetItem converts the hex inputs to DER bytes and wraps them in a
 * single-packet RetrieveRequest. It sends the request with the instance's timeout and trace
 * settings, retries network failures and returns the first packet's value.
 */
using System;
using System.Net;
using System.Reflection;
using System.Web.Services.Protocols;
using QuaroFen.SDI.WebServices.KeyManagement;
using log4net;

namespace QuaroFen.SDI.WebServices.Helpers
{
    /// <summary>
    /// Helper class retrieving one stored data item as an SNMP message for a target OID
    /// </summary>
    public class RetrieveService : BaseSDIService
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private KeyManagementService _service;

        public RetrieveService(string endpointUrl)
        {
            _service = new KeyManagementService();
            _service.Url = endpointUrl;
        }

        public RetrieveService()
        {
            _service = new KeyManagementService();
            _service.Url = SdiUrlBuilder.Build(SdiServices.KeyManagement_1_0);
        }

        /// <summary>
        /// Returns the SNMP message (hex) that writes the item stored at dataOid to targetOid of
        /// the given engine and user.
        /// </summary>
        public string GetItem(string engineID, string userName, string dataOid, string targetOid)
        {
            // Only engineID and userName are checked; dataOid and targetOid go straight to hex
            // conversion.
            Guard.Against<ArgumentNullException>(engineID == null, "engineID must be supplied");
            Guard.Against<ArgumentNullException>(userName == null, "userName must be supplied");

            RetrieveRequest request = new RetrieveRequest();
            // Every request uses AES_128_OMAC_96 and the requestor name "Client".
            request.securityModel = securityModelType.AES_128_OMAC_96;
            request.requestor = "Client";
            request.requestorEndpointKeys = new keyPairType();
            request.requestorEndpointKeys.engineID = new oidType();
            request.requestorEndpointKeys.engineID.der = Util.HexStringToByteArray(engineID);
            request.requestorEndpointKeys.userName = new oidType();
            request.requestorEndpointKeys.userName.der = Util.HexStringToByteArray(userName);

            itemObjectIdentifierType item = new itemObjectIdentifierType();
            item.dataOID = new oidType();
            item.dataOID.der = Util.HexStringToByteArray(dataOid);
            item.targetOID = new oidType();
            item.targetOID.der = Util.HexStringToByteArray(targetOid);

            request.snmpPackets = new snmpPacketType[1];
            request.snmpPackets[0] = new snmpPacketType();
            // The reference keeps dataOid as the hex text given, while dataOID.der holds its
            // bytes.
            request.snmpPackets[0].reference = dataOid;
            request.snmpPackets[0].itemObjectIdentifiers = new itemObjectIdentifierType[] { item };

            _service.Timeout = TimeOut;
            // The trace flags are copied on every call, so a change to this object's settings
            // applies from the next request.
            _service.IsTraceResponseEnabled = this.TraceResponseEnabled;
            _service.IsTraceRequestEnabled = this.TraceRequestEnabled;
            RetrieveResponse response = null;
            try
            {
                for (int i = 0; i < NumOfTries; i++)
                {
                    try
                    {
                        response = _service.retrieve(request);
                        break;
                    }
                    catch (WebException ex)
                    {
                        // WebExceptions are logged under targetOid and retried until NumOfTries
                        // attempts have been made; the last one is rethrown.
                        logger.Error("Web Communication Error with SDI Web Service for " + targetOid, ex);
                        if (i >= NumOfTries - 1)
                        {
                            throw;
                        }
                    }
                }
            }
            catch (SoapException ex)
            {
                throw SDIExceptionFactory.Create(ex);
            }

            // response stays null if the loop never ran, as with a NumOfTries of 0, or if the
            // service returned nothing.
            if (response == null)
            {
                throw new Exception("No Response");
            }
            // Only the first returned packet is read, matching the single packet sent.
            return response.packets[0].value;
        }
    }
}
