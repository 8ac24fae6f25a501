namespace QuaroFen.SDI.SnmpV3.Identity
{
    /// <summary>
    /// Product lines that have their own SNMP identity values.
    /// </summary>
    public enum SnmpIdentity
    {
        Eureka,
        RaptorProd,
        RaptorPreprod,
        RevE,
    }
}
