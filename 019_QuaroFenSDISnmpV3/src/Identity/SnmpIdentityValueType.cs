namespace QuaroFen.SDI.SnmpV3.Identity
{
    /// <summary>
    /// The kinds of identity value a product line may define.
    /// </summary>
    public enum SnmpIdentityValueType
    {
        GenesisEngineId,
        GenesisUsername,
        SnmpLoaderRootEngineId,
        SnmpLoaderRootUsername,
        ElbetoAdminUsername,
        ElbetoAdminEngineId,
    }
}
