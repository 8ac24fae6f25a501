/*
 * Supplies one product's table of six identity value strings to SnmpIdentityBase. Its lookups read
 * SpecificIdentityTypes and throw SnmpIdentityValueNotFoundException for any type not listed here.
 */
using System.Collections.Generic;

namespace QuaroFen.SDI.SnmpV3.Identity
{
    /// <summary>
    /// Provides SNMP identity type values based on the
    /// values used by the Raptor preprod product line.
    /// </summary>
    public class RaptorSnmpPreprodIdentity : SnmpIdentityBase
    {
        public const string GenesisEngineId = "2B0601040181E438010103051701";

        public const string GenesisUsername = "2B0601040181E438010104081001";

        /// <summary>
        /// The loader root engine ID and username match RaptorSnmpProdIdentity's strings exactly,
        /// so both identities give the same values for those two types.
        /// </summary>
        public const string SnmpLoaderRootEngineId = "2B0601040181E438010103050C03";

        public const string SnmpLoaderRootUsername = "2B0601040181E438010104080D01";

        public const string ElbetoAdminUsername = "2B0601040181E4380101040812";

        public const string ElbetoAdminEngineId = "2B0601040181E438010103051A";

        /// <summary>
        /// Each key maps to the const of the same name. The strings are handed back as they are,
        /// with no parsing or validation in this class.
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

        public override SnmpIdentity SnmpIdentity => SnmpIdentity.RaptorPreprod;
    }
}
