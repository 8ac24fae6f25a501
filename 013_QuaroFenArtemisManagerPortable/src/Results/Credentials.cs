/*
 * Enumerates credential types whose implicit values count up from IClass at 0.
 */
namespace QuaroFen.ArtemisManager.Portable.Results;

public enum Credentials
{
    IClass = 0,
    IClassSESR,
    Athena,
    Dorado,
    EMProx,
    AWID,
    ELBETOProx,
    ProxFSK,
    ProxASK,
    FerrariASK,
    Hitag,
    Destron,
    MifareUltraLight,
    MifareClassic,
    LM3532,
    ProxHTRC110,
    QuadraKey,
    CsnHF,
    CEPAS,
    Felica,
    modulationPSK,
    /// <summary>
    /// Value 21; inserting a member earlier shifts every later value.
    /// </summary>
    UKPolice
}
