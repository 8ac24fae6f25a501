/*
 * Asks the vault to generate a data item for a dotted-name OID under a key profile and reports the
 * service's boolean answer. The constructors only set the client URL. Generate wraps the arguments
 * in a generate request, applies the inherited timeout and retry count, and unwraps the result
 * from generateResponse.
 */
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using QuaroFen.SDI.WebServices.GenerateDataItem;
using log4net;

namespace QuaroFen.SDI.WebServices.Helpers
{
    /// <summary>
    /// Helper class for calling VaultGenerateDataItem WebServices
    /// </summary>
#pragma warning disable 1591
    public class GenerateDataItemService : BaseSDIService, IGenerateDataItemService
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Every constructor creates this client; only the assigned URL differs.
        /// </summary>
        private VaultGenerateDataItemService _service;

        public GenerateDataItemService(string url)
        {
            _service = new VaultGenerateDataItemService();
            _service.Url = url;
        }

        public GenerateDataItemService(SdiLocations location)
        {
            _service = new VaultGenerateDataItemService();
            _service.Url = SdiUrlBuilder.Build(SdiServices.VaultGenerateDataItem_1_0, location);
        }

        public GenerateDataItemService()
        {
            _service = new VaultGenerateDataItemService();
            _service.Url = SdiUrlBuilder.Build(SdiServices.VaultGenerateDataItem_1_0);
        }
        
        /// <summary>
        /// The profile object is passed through unchanged as the request's keyProfile.
        /// </summary>
        public bool Generate(profile profile, string dotDelimitedName, bool diversified, int keyLength, string requestor)
        {
            GenerateDataItemRequestType request = new GenerateDataItemRequestType();

            request.dataOid = new oid();
            request.dataOid.dotDelimitedName = dotDelimitedName;
            // The OID is identified by dotDelimitedName; der is set to an empty array rather than
            // left null.
            request.dataOid.der = new byte[0];
            request.keyProfile = profile;
            request.diversified = diversified;
            request.keyLength = keyLength;
            request.requestor = requestor;
           


            generate generate = new generate();
            generate.GenerateDataItemRequest = request;

            // Only the timeout is copied; this helper does not apply the tracing switches.
            _service.Timeout = TimeOut;
            generateResponse response = null;
            // A WebException is retried until NumOfTries attempts are used, then rethrown. A
            // SoapException is not caught anywhere in this method, so it reaches the caller
            // without conversion.
            for (int i = 0; i < NumOfTries; i++)
            {
                try
                {
                    response = _service.generate(generate);
                    break;
                }
                catch (WebException ex)
                {
                    logger.Error("Web Communication Error with SDI Web Service for ", ex);
                    if (i < NumOfTries - 1)
                    {
                        logger.Error("Retrying" + (i + 1) + "...");
                    }
                    else
                    {
                        throw ex;
                    }
                }
            }
             
            // Returns the GenerateDataItemResponse flag held in the response's return element.
            return response.@return.GenerateDataItemResponse;

        }



        

    }

    
}
