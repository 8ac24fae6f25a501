/*
 * Defines the contract a printer-model plug-in fulfils. The host finds implementations through MEF
 * exports tagged with ModelConfig. It calls the query methods to get a DeviceStatus and lists of
 * QueryResponse entries, then passes the integer codes from those entries to the string, help and
 * dialog methods.
 */
using System;
using System.ComponentModel.Composition;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ModelExtenderPlugin
{
    // Response Type
    public enum ResponseType
    {
        unknown = 0,
        error = 1,
        warning = 2,
        noChange = 3,
        denied = 4
    }

    public enum DeviceStatus
    {
        notStarted = 0,
        ready = 1,
        busy = 2,
        error = 3,
        paused = 4,
        canceled = 5,
        waitingOnUser = 6,
        unknown = 7,
    }

    // The Response object for the status and error queries
    public class QueryResponse
    {
        /// <summary>
        /// The parameter names don't match the properties: nID goes to ID, strStatus goes to
        /// StringID, and eErrorType goes to DeviceID.
        /// </summary>
        public QueryResponse(int nID, string strStatus, int eErrorType, ResponseType eResponseType)
        {
            ID = nID;
            SResponseType = eResponseType;
            StringID = strStatus;
            DeviceID = eErrorType;
        }

        public ResponseType SResponseType { get; private set; }
        public string StringID { get; private set; }
        public int DeviceID { get; private set; }
        public int ID { get; private set; }
    }

    // The Configuration object for the DLL
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class)]
    public class ModelConfig : ExportAttribute
    {
        /// <summary>
        /// Passing typeof(IPrinterModel) to ExportAttribute makes any class carrying this attribute
        /// an export under the IPrinterModel contract. MetadataAttribute exposes DriverName as
        /// export metadata.
        /// </summary>
        public ModelConfig() : base(typeof(IPrinterModel))
        {
        }

        public string DriverName { get; set; }
    }

    public interface IPrinterModel
    {
        ModelConfig Config { set; get; }
        int CancelPrintJob(string strPrinterName, int nJobID, string strUserID);
        int QueryPrinterStatus(string strPrinterName, out DeviceStatus eDevStatus, out List<QueryResponse> lstJobStatus);
        int QueryPrinterError(string strPrinterName, out List<QueryResponse> lstResponse);
        int ShowHelpTopic(Form parent, int nDeviceID);
        int ShowEventDlg(Form parent, string strPrinterName, int nDeviceID);
        int PromptUserDlg(Form parent, string strPrinterName, int nDeviceID);
        bool GetErrorString(int nError, out string strDesc, out string strCause, out string strResolve);
        bool GetStatusString(int nStatus, out string strDesc);
        int UserDefined<T>(ref T param, string strRequest);

    }
}
