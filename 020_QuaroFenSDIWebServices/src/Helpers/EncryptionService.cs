/*
 * Fetches a single value from the vault retrieve service for one target OID and its input data.
 * The constructors only pick the endpoint URL. GetItem builds a retrieve request holding the
 * requestor's engine ID, the user name and one provided-data item, and sends it with the inherited
 * timeout, tracing and retry settings. It returns the response's tipPacket as a hex string, and
 * SOAP faults are converted by SDIExceptionFactory.
 */
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Web.Services.Protocols;
using QuaroFen.SDI.WebServices.Retrieve;
using log4net;

namespace QuaroFen.SDI.WebServices.Helpers
{
    /// <summary>
    /// Helper class for calling SDI Key Management WebServices
    /// </summary>
    public class EncryptionService : BaseSDIService, IEncryptionService, IDisposable
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Every constructor creates this client; the constructors differ only in the URL they
        /// assign.
        /// </summary>
        private VaultRetrieveService _service;

        /// <summary>
        /// Set by Dispose; nothing else reads it.
        /// </summary>
        private bool disposed;

        public EncryptionService(string endpointUrl)
        {
            _service = new VaultRetrieveService();
            _service.Url = endpointUrl;
        }

        public EncryptionService(SdiLocations location)
        {
            _service = new VaultRetrieveService();
            _service.Url = SdiUrlBuilder.Build(SdiServices.VaultRetrieve_1_0, location);
        }

        public EncryptionService()
        {
            _service = new VaultRetrieveService();
            _service.Url = SdiUrlBuilder.Build(SdiServices.VaultRetrieve_1_0);
           

        }
        /// <summary>
        /// Returns a value from GenKey
        /// </summary>
        /// <param name="engineID">The engine ID</param>
        /// <param name="userName">The username</param>
        /// <param name="inputData">The data to diversify</param>
        /// <returns>GenKey encrypted value</returns>
        public string GetItem(string engineID, string userName, string inputData, string targetOid)
        {
            // Validate parameters
            retrieve request = new retrieve();


            // Only engineID and userName are checked; targetOid and inputData go straight to hex
            // conversion.
            Guard.Against<ArgumentNullException>(engineID == null, "engineID must be supplied");
            Guard.Against<ArgumentNullException>(userName == null, "userName must be supplied");

            request.RetrieveDataItemRequest = new RetrieveDataItemRequestType();
            // should be the same for all replicas
            request.RetrieveDataItemRequest.requestorEndpointKeys = new keyPair();
            request.RetrieveDataItemRequest.requestorEndpointKeys.engineID = new oid();
            request.RetrieveDataItemRequest.requestorEndpointKeys.engineID.der = Util.HexStringToByteArray(engineID);
            request.RetrieveDataItemRequest.requestorEndpointKeys.userName = new oid();
            request.RetrieveDataItemRequest.requestorEndpointKeys.userName.der = Util.HexStringToByteArray(userName);
            // the particular item 
            request.RetrieveDataItemRequest.providedData = new RetrieveDataItemRequestTypeProvidedData[1];
            // The request carries exactly one provided-data entry, which holds the target OID and
            // the data bytes.
            RetrieveDataItemRequestTypeProvidedData item = new RetrieveDataItemRequestTypeProvidedData();
            item.targetOID = new oid();
            item.targetOID.der = Util.HexStringToByteArray(targetOid);
            item.data = Util.HexStringToByteArray(inputData);

            request.RetrieveDataItemRequest.providedData[0] = item;


            retrieveResponse response;
            string objectOidValue;

            try
            {
                // These settings are copied on every call, so property changes made after
                // construction apply to the next GetItem.
                _service.Timeout = TimeOut;
                response = null;
                _service.IsTraceResponseEnabled = this.TraceResponseEnabled;
                _service.IsTraceRequestEnabled = this.TraceRequestEnabled;

                
                // Only WebException triggers a retry. With NumOfTries = 2, a first failure logs
                // Retrying1 and a second failure is rethrown. A SoapException skips the remaining
                // tries and reaches the outer catch.
                for (int i = 0; i < NumOfTries; i++)
                {
                    try
                    {
                        response = _service.retrieve(request);
                        break;
                    }
                    catch (WebException ex)
                    {
                        logger.Error("Web Communication Error with SDI Web Service for " + targetOid, ex);
                        if (i < NumOfTries - 1)
                        {
                            logger.Error("Retrying" + (i + 1) + "for" + targetOid);
                        }
                        else
                        {
                            throw ex;
                        }
                    }
                }




                // The response's tipPacket bytes are turned back into hex text, the same form in
                // which the inputs arrived.
                objectOidValue = Util.ByteArrayToHexString(response.@return.tipPacket);
            }
            catch (SoapException ex)
            {
                // SOAP faults become the factory's exception type. A web error rethrown above is
                // not caught here.
                throw SDIExceptionFactory.Create(ex);
            }
            return objectOidValue;
        }

        /// <summary>
        /// Only marks the instance as disposed; a repeated call does nothing more.
        /// </summary>
        public void Dispose()
        {
            if (!disposed)
            {
                disposed = true;
            }
        }
    }
}
