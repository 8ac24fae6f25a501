namespace QuaroFen.ArtemisManager.Configuration.DataModel
{
    /// <summary>
    /// Hive codes of the data-model assemblies that the data model and protocol table names,
    /// numbered in the order the table names them.
    /// </summary>
    public static class Hivecode
    {
        public const uint ELBETO_PROX_40B_AA1_D = 1;
        public const uint MIFARE_CORP = 2;
        public const uint MIFARE_32B_S = 3;
        public const uint MIFARE_32B_A = 4;
        public const uint SRX04_1_UID = 5;
    }

    /// <summary>
    /// Card types a data model entry is restricted to; 0 in an entry stands for any card type.
    /// </summary>
    public enum DataModelCardType : uint
    {
        ELBETO_CORPORATE_1000 = 1,
        ELBETO_26PROX = 2,
        ELBETO_CORPORATE_1000_48 = 3,
        DESFIRE = 4,
        MIFARE = 5,
        ILLEGAL = 6,
        MIFARE_PLUS_S = 7,
    }
}
