namespace QuaroFen.SDI.SnmpV3.Identity
{
    /// <summary>
    /// The engine IDs and user names (DER OID hex) that one product line uses.
    /// </summary>
    public interface ISnmpIdentity
    {
        SnmpIdentity SnmpIdentity { get; }

        bool HasIdentityValue(SnmpIdentityValueType snmpIdentityType);

        string GetIdentityValue(SnmpIdentityValueType snmpIdentityValue);
    }
}
