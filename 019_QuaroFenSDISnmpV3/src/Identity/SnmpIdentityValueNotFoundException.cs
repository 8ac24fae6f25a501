using System;

namespace QuaroFen.SDI.SnmpV3.Identity
{
    /// <summary>
    /// Thrown when a product line defines no value of the requested type.
    /// </summary>
    public class SnmpIdentityValueNotFoundException : Exception
    {
        public SnmpIdentityValueNotFoundException(SnmpIdentityValueType valueType)
            : base("No SNMP identity value of type " + valueType)
        {
            ValueType = valueType;
        }

        public SnmpIdentityValueType ValueType { get; private set; }
    }
}
