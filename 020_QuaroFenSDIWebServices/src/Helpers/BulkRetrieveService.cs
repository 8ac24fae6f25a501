/*
 * Retrieves many data values from the SDI key management service in one request. The constructors
 * only choose the endpoint URL. GetItems turns the hex engine ID, the hex user name and a list of
 * hex OIDs into one retrieve request with one packet per OID. It sends the request using the
 * retry, timeout and tracing settings inherited from BaseSDIService, then maps each returned
 * packet's reference to its value. SOAP faults are converted by SDIExceptionFactory, and a web
 * failure on the last try is rethrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using QuaroFen.SDI.WebServices.KeyManagement;
using log4net;

namespace QuaroFen.SDI.WebServices.Helpers
{
    public class BulkRetrieveService : BaseSDIService, IBulkRetrieveService
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Every constructor creates this client, so GetItems never sees it null; the constructors
        /// differ only in the Url they assign.
        /// </summary>
        private KeyManagementService _service;

        public BulkRetrieveService(string endpointUrl)
        {
            _service = new KeyManagementService();
            _service.Url = endpointUrl;
        }


        public BulkRetrieveService()
        {
            _service = new KeyManagementService();
            _service.Url = SdiUrlBuilder.Build(SdiServices.KeyManagement_1_0);
        }
        /// <summary>
        /// Chains to the parameterless constructor, then replaces the default URL with the one
        /// built for the given location.
        /// </summary>
        public BulkRetrieveService(SdiLocations location)
            : this()
        {
            _service.Url = SdiUrlBuilder.Build(SdiServices.KeyManagement_1_0, location);
        }

        /// <summary>
        /// Each input string is used as both the hex OID and the packet reference. The result is
        /// keyed by each returned packet's reference.
        /// </summary>
        public Dictionary<string, string> GetItems(string engineID, string userName,
                                                   List<string> oids)
        {
            Guard.Against<ArgumentNullException>(engineID == null, "engineID must be supplied");
            Guard.Against<ArgumentNullException>(userName == null, "userName must be supplied");

            RetrieveRequest request = new RetrieveRequest();

            request.securityModel = securityModelType.AES_128_OMAC_96;
            request.requestor = "Client";
            request.requestorEndpointKeys = new keyPairType();

            request.requestorEndpointKeys.engineID = new oidType();
            request.requestorEndpointKeys.engineID.der = Util.HexStringToByteArray(engineID);

            request.requestorEndpointKeys.userName = new oidType();
            request.requestorEndpointKeys.userName.der = Util.HexStringToByteArray(userName);

            request.snmpPackets = new snmpPacketType[oids.Count];



            int i = 0;
            itemObjectIdentifierType dataObjectItentifier;

            // foreach input oid
            foreach (string s in oids)
            {
                dataObjectItentifier = new itemObjectIdentifierType();
                // set the current oid value
                dataObjectItentifier.dataOID = new oidType();
                dataObjectItentifier.dataOID.der = Util.HexStringToByteArray(s);
                // target oid = dataOid since RbP retrieves data from the same location in the Object ID
                dataObjectItentifier.targetOID = new oidType();
                dataObjectItentifier.targetOID.der = Util.HexStringToByteArray(s);


                request.snmpPackets[i] = new snmpPacketType();
                request.snmpPackets[i].reference = s;
                // Each packet carries exactly one item identifier, whose data OID and target OID
                // hold the same bytes.
                request.snmpPackets[i].itemObjectIdentifiers = new itemObjectIdentifierType[1];
                request.snmpPackets[i].itemObjectIdentifiers[0] = dataObjectItentifier;
                i++;
            }

            // These settings are copied on every call, so property changes made after construction
            // take effect on the next GetItems.
            _service.Timeout = TimeOut;
            RetrieveResponse response = new RetrieveResponse();
            _service.IsTraceResponseEnabled = this.TraceResponseEnabled;
            _service.IsTraceRequestEnabled = this.TraceRequestEnabled;
            logger.Info("Submitting Request for " + oids.Count + " values");
            try
            {
                // Only WebException is retried. With NumOfTries = 3, failures on tries 0 and 1 log
                // Retrying1 and Retrying2, and a failure on try 2 is rethrown. Any other exception
                // leaves the loop at once.
                for (int j = 0; j < NumOfTries; j++)
                {
                    try
                    {
                        response = _service.retrieve(request);
                        break;
                    }
                    catch (WebException ex) 
                    {
                        logger.Error("Web Communication Error with SDI Web Service",ex);
                        if (j < NumOfTries - 1)
                        {
                            logger.Error("Retrying" + (j + 1) + "...");
                        }
                        else
                        {
                            throw ex;
                        }
                    }
                }
                // response starts as an empty RetrieveResponse, so this check only trips if
                // retrieve itself returns null.
                if (response == null)
                {
                    throw new Exception("No Response");
                }
                // return all objectOIDs and values 
                Dictionary<string, string> result = new Dictionary<string, string>();
                foreach (packetType packet in response.packets)
                {
                    logger.Debug("Adding " + i++ + " - reference:" + packet.reference + " value:" + packet.value + ".");
                    // When a reference appears twice, the first value is kept and each later one
                    // is logged and dropped, so the call does not fail.
                    try
                    {
                        result.Add(packet.reference, packet.value);
                    }
                    catch (ArgumentException)
                    {
                        logger.Error("Dictionary already contains a Key = " + packet.reference);
                    }
                }
                return result;

            }
            catch (System.Web.Services.Protocols.SoapException ex)
            {
                // Catches SOAP faults raised by the call. A WebException rethrown above passes
                // through unchanged.
                throw SDIExceptionFactory.Create(ex);
            }

        }


    }
}
