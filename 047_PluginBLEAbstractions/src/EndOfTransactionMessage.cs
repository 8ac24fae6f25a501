namespace Plugin.BLE.Abstractions
{
    /// <summary>
    /// All codes share the high byte 0xE1, the same first byte that GetFragmentType treats as an
    /// end-of-transaction fragment.
    /// </summary>
    public enum EndOfTransactionMessage : ushort
    {
        Unknown = 0xE100,
        Success = 0xE101,
        SamRejected = 0xE102,
        AntipassbackRejected = 0xE103,
        ConnectionTimeout = 0xE104,
        FragmentTimeout = 0xE105,
        MessageTimeout = 0xE106,
        LengthError = 0xE107,        // Length returned by SAM exceeds the length of the provided buffer
        DfuError = 0xE108,
        FlashError = 0xE109,
        ERROR_COMMAND_CHAINING_WAITING_NEXT = 0xE10B,
        ALREADY_ACTIVATED_WIRED_POWERED = 0xE10C,
        BUFFER_OVERFLOW = 0xE10D,
        ConfigForbidden = 0xE10A    // Can be triggered by trying to save an invalid configuration (e.g. direct mode on, port number = 0)
    }
}
