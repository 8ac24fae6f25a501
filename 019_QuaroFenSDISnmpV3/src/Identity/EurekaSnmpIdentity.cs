/*
 * Maps six identity value types to fixed hex-digit strings for one product, so the inherited
 * HasIdentityValue and GetIdentityValue can answer lookups. SnmpIdentityBase reads
 * SpecificIdentityTypes, and SnmpIdentity names the enum member this set belongs to.
 */
using System.Collections.Generic;

namespace QuaroFen.SDI.SnmpV3.Identity
{
    /// <summary>
    /// Provides SNMP identity type values based on the
    /// values used by the Eureka product line.
    /// </summary>
    public class EurekaSnmpIdentity : SnmpIdentityBase
    {
        public const string GenesisEngineId = "2B0601040181E438010103052101";

        public const string GenesisUsername = "2B0601040181E438010104081901";

        public const string SnmpLoaderRootEngineId = "2B0601040181E438010103050C06";

        public const string SnmpLoaderRootUsername = "2B0601040181E438010104080D04";

        public const string ElbetoAdminUsername = "2B0601040181E4380101040820";

        public const string ElbetoAdminEngineId = "2B0601040181E4380101030522";

        /// <summary>
        /// The =&gt; body builds a new dictionary on each read, so GetIdentityValue, which reads it
        /// twice, builds two. A repeated key in the initializer would throw ArgumentException on
        /// every read.
        /// </summary>
        protected override IReadOnlyDictionary<SnmpIdentityValueType, string> SpecificIdentityTypes =>
            new Dictionary<SnmpIdentityValueType, string>
            {
                {SnmpIdentityValueType.GenesisEngineId, GenesisEngineId},
                {SnmpIdentityValueType.GenesisUsername, GenesisUsername},
                {SnmpIdentityValueType.SnmpLoaderRootEngineId, SnmpLoaderRootEngineId},
                {SnmpIdentityValueType.SnmpLoaderRootUsername, SnmpLoaderRootUsername},
                {SnmpIdentityValueType.ElbetoAdminUsername, ElbetoAdminUsername},
                {SnmpIdentityValueType.ElbetoAdminEngineId, ElbetoAdminEngineId}
            };

        /// <summary>
        /// Tags these values with SnmpIdentity.Eureka. Changing it does not alter which strings the
        /// lookups return.
        /// </summary>
        public override SnmpIdentity SnmpIdentity => SnmpIdentity.Eureka;
    }
}
