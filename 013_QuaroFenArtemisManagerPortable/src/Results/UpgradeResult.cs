/*
 * Outcome of an upgrade: Success, Failed or Error, valued 0 to 2.
 */
namespace QuaroFen.ArtemisManager.Portable.Results
{
    public enum UpgradeResult
    {
        Success,
        Failed,
        Error
    }
}
