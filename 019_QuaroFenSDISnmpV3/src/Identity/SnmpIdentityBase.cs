using System.Collections.Generic;
using System.Linq;

namespace QuaroFen.SDI.SnmpV3.Identity
{
    /// <summary>
    /// Base class for creating SNMP identities (a product used by an
    /// SDI device) with the appropriate SNMP identity value overrides.
    /// </summary>
    /// <remarks>
    /// Derived SNMP identity implementations can reference static
    /// values for SDI identity types to get laguage safe values for
    /// engine IDs and usernames.  Through a SNMP identity, you have
    /// the ability to get a one-of-a-kind global identity value
    /// to use for a particular SDI product.
    /// </remarks>
    public abstract class SnmpIdentityBase : ISnmpIdentity
    {
        /// <summary>
        /// Dictionary of SNMP identity types and string-based ids that identify the product.
        /// </summary>
        /// <remarks>
        /// This dictionary exists for the purpose of getting the dynamic behavior
        /// to get different SNMP identity type values while still being able to re-use
        /// derived SNMP identity implementations.
        ///
        /// This dictionary should only contain specific SNMP identity values that need
        /// to be overriden from the defaults.
        /// </remarks>
        protected abstract IReadOnlyDictionary<SnmpIdentityValueType, string> SpecificIdentityTypes { get; }

        /// <summary>
        /// Product enumeration for the specific derived SNMP identity.
        /// </summary>
        public abstract SnmpIdentity SnmpIdentity { get; }

        /// <summary>
        /// Only keys listed in SpecificIdentityTypes count; no default values are consulted here.
        /// </summary>
        public virtual bool HasIdentityValue(SnmpIdentityValueType snmpIdentityType)
        {
            return SpecificIdentityTypes.ContainsKey(snmpIdentityType);
        }

        /// <summary>
        /// A missing key throws SnmpIdentityValueNotFoundException carrying the requested type.
        /// Call HasIdentityValue first to avoid the exception.
        /// </summary>
        public virtual string GetIdentityValue(SnmpIdentityValueType snmpIdentityValue)
        {
            // The property is read twice. In the derived classes shown, each read builds a new
            // dictionary, so the check and the lookup use separate but equal instances.
            if (!SpecificIdentityTypes.ContainsKey(snmpIdentityValue))
            throw new SnmpIdentityValueNotFoundException(snmpIdentityValue);

            return SpecificIdentityTypes[snmpIdentityValue];
        }
    }
}
