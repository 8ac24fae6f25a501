/*
 * Byte codes for card technologies starting at 0x01, so FSKProx is 1 and CEPAS 16; 0 matches no
 * member, and inserting an entry shifts every later value.
 */
namespace QuaroFen.Smartcard.Reader.OK5x27.Configuration
{
    public enum TechOrderData : byte
    {
        FSKProx= 0x01,
        iCLASS,
        MifareClassic,
        MifareUltralight,
        MifareDESFire,
        MifareDESFireEV1,
        MifarePlus,
        FeliCa,
        ELBETOSeos,
        PSKProx,
        ASKProx,
        GenericISO14443A,
        GenericISO14443B,
        GenericISO15693,
        PIV,
        CEPAS,
    }
}
