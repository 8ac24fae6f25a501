namespace QuaroFen.UniversalEncoder.Stubs.PicopassProgrammer
{
    /// <summary>
    /// Book and page layouts of a Picopass card, sent as one byte in the configuration command.
    /// Configurations 0 to 4 carry the number their name gives; the X layouts follow in the order
    /// PicopassProgrammer.GetCurrentChipConfiguration first names them, then the SOOnly variants
    /// in the same order.
    /// </summary>
    public enum PicopassConfiguration : byte
    {
        Config_0_Layout_2K_BY_2 = 0x00,
        Config_1_Layout_16K_BY_2 = 0x01,
        Config_2_Layout_16K_BY_16 = 0x02,
        Config_3_Layout_16K_BY_2_AND_16K_BY_1 = 0x03,
        Config_4_Layout_16K_BY_16_AND_16K_BY_1 = 0x04,
        Config_X_Layout_16K_BY_2_AND_16K_BY_2 = 0x05,
        Config_X_Layout_16K_BY_16_AND_16K_BY_2 = 0x06,
        Config_X_Layout_16K_BY_16_AND_16K_BY_16 = 0x07,
        Config_X_Layout_16K_BY_2_AND_16K_BY_16 = 0x08,
        Config_0_Layout_2K_BY_2_SOOnly = 0x09,
        Config_1_Layout_16K_BY_2_SOOnly = 0x0A,
        Config_2_Layout_16K_BY_16_SOOnly = 0x0B,
        Config_3_Layout_16K_BY_2_AND_16K_BY_1_SOOnly = 0x0C,
        Config_4_Layout_16K_BY_16_AND_16K_BY_1_SOOnly = 0x0D,
        Config_X_Layout_16K_BY_2_AND_16K_BY_2_SOOnly = 0x0E,
        Config_X_Layout_16K_BY_16_AND_16K_BY_2_SOOnly = 0x0F,
        Config_X_Layout_16K_BY_16_AND_16K_BY_16_SOOnly = 0x10,
        Config_X_Layout_16K_BY_2_AND_16K_BY_16_SOOnly = 0x11
    }
}
