using System.Collections.Generic;

namespace QuaroFen.SDI.SnmpV3.Identity
{
    /// <summary>
    /// Provides SNMP identity type values based on the
    /// values used by the RevE product line.
    /// </summary>
    public class RevESnmpIdentity : SnmpIdentityBase
    {
        public const string GenesisEngineId = "2B0601040181E438010103050601";

        public const string GenesisUsername = "2B0601040181E4380101040804";

        /// <summary>
        /// Registered below under SnmpLoaderRootUsername, so lookups must use that key.
        /// </summary>
        public const string SnmpLoaderAdminUsername = "2B0601040181E438010104080D";

        public const string ElbetoAdminUsername = "2B0601040181E438010104080F";

        /// <summary>
        /// Only four types are listed. Asking for SnmpLoaderRootEngineId or ElbetoAdminEngineId throws
        /// SnmpIdentityValueNotFoundException.
        /// </summary>
        protected override IReadOnlyDictionary<SnmpIdentityValueType, string> SpecificIdentityTypes =>
            new Dictionary<SnmpIdentityValueType, string>
            {
                {SnmpIdentityValueType.GenesisEngineId, GenesisEngineId},
                {SnmpIdentityValueType.GenesisUsername, GenesisUsername},
                {SnmpIdentityValueType.SnmpLoaderRootUsername, SnmpLoaderAdminUsername},
                {SnmpIdentityValueType.ElbetoAdminUsername, ElbetoAdminUsername}
            };

        public override SnmpIdentity SnmpIdentity => SnmpIdentity.RevE;
    }
}
