using System;
using System.Security.Permissions;

namespace QuaroFen.Smartcard.Discovery
{
    /// <summary>
    /// Serializable, so the member order fixes the stored values: One is 0, Two is 1 and Three is
    /// 2.
    /// </summary>
    [Serializable()]
    public enum AntipassbackLevel
    {
        One,
        Two,
        Three,
        /// <summary>
        /// Picopass cards run with the ISO anticollision.
        /// </summary>
        PicopassISO
    }
}
