/*
 * Resolves a dot-delimited MIB name to its DER node contents through the MIB web service proxy and
 * returns them as a hex string. Each instance owns one proxy, whose address is set once by
 * whichever constructor ran. Each call applies the timeout, retries network failures and turns
 * SOAP faults into SDIException.
 */
using System.Net;
using System.Reflection;
using System.Web.Services.Protocols;
using QuaroFen.SDI.WebServices.Mib;
using log4net;

namespace QuaroFen.SDI.WebServices.Helpers
{
    /// <summary>
    /// Helper class resolving MIB names through the MIB web service
    /// </summary>
    public class MibService : BaseSDIService
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Created in each constructor and reused by every call.
        /// </summary>
        private MIBService _service;

        public MibService(string endpointUrl)
        {
            _service = new MIBService();
            _service.Url = endpointUrl;
        }

        public MibService()
        {
            _service = new MIBService();
            // The one-argument Build uses SdiLocations.Production, so the address is that
            // location's base address followed by "/sdi/proxy/MIB_1_0".
            _service.Url = SdiUrlBuilder.Build(SdiServices.MIB_1_0);
        }

        /// <summary>
        /// Returns the DER contents (hex) of the node with the given dot-delimited name, e.g.
        /// "Keys.Diversifiers.1234".
        /// </summary>
        public string GetDerNodeName(string dotDelimitedName)
        {
            getDerNodeName request = new getDerNodeName();
            request.dotDelimitedName = dotDelimitedName;

            _service.Timeout = TimeOut;
            getDerNodeNameResponse response = null;
            try
            {
                // Only WebException is retried. With NumOfTries = 3, failures at i = 0 and 1 are
                // logged and retried, and at i = 2 the check 2 >= 2 rethrows the original
                // exception.
                for (int i = 0; i < NumOfTries; i++)
                {
                    try
                    {
                        response = _service.getDerNodeName(request);
                        break;
                    }
                    catch (WebException ex)
                    {
                        logger.Error("Web Communication Error with SDI Web Service for " + dotDelimitedName, ex);
                        if (i >= NumOfTries - 1)
                        {
                            throw;
                        }
                    }
                }
            }
            catch (SoapException ex)
            {
                // A SOAP fault ends the call at once without a retry. It becomes an SDIException
                // that carries the fault code and the detail text.
                throw SDIExceptionFactory.Create(ex);
            }
            return Util.ByteArrayToHexString(response.@return);
        }
    }
}
