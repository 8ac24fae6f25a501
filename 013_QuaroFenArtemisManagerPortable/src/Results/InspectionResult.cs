/*
 * Outcomes of a reader inspection: success, or failure at connection, inspection, network, server
 * or an unhandled error.
 */
namespace QuaroFen.ArtemisManager.Portable.Results
{
    public enum InspectionResult
    {
        Success,
        FailedToConnectWithReader,
        FailedToInspect,
        NetworkNotAvaiable,
        ServerNotReachable,
        ServerInternalError,
        UnhandledError,
    }
}
