using System;
using System.Web.Services.Protocols;

namespace QuaroFen.SDI.WebServices.Helpers
{
    /// <summary>
    /// A fault returned by an SDI web service.
    /// </summary>
    public class SDIException : Exception
    {
        public SDIException(string message, string faultCode, Exception innerException)
            : base(message, innerException)
        {
            FaultCode = faultCode;
        }

        public string FaultCode { get; private set; }
    }

    /// <summary>
    /// Turns SOAP faults into SDIException, with the fault detail text added to the message.
    /// </summary>
    public static class SDIExceptionFactory
    {
        public static SDIException Create(SoapException ex)
        {
            string message = ex.Message;
            if (ex.Detail != null && !string.IsNullOrEmpty(ex.Detail.InnerText))
            {
                message += " (" + ex.Detail.InnerText + ")";
            }
            return new SDIException(message, ex.Code == null ? null : ex.Code.Name, ex);
        }
    }
}
