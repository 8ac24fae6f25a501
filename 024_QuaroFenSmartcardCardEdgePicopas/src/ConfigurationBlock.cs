namespace QuaroFen.Smartcard.CardEdge.Picopass
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Layout of the Picopass configuration block (block 1).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ConfigurationBlock
    {
        /// <summary>Application limit: last block of application 1.</summary>
        public byte ApplicationLimit;
        public byte Otp0;
        public byte Otp1;
        /// <summary>Write lock of blocks 6 to 12 (<see cref="ReadOnlyLock"/>).</summary>
        public byte BlockWriteLock;
        /// <summary>Chip configuration (<see cref="ChipConfiguration"/>).</summary>
        public byte KeyAccessBit;
        /// <summary>Memory configuration (<see cref="MemoryConfiguration"/>).</summary>
        public byte AA;
        public byte Eas;
        /// <summary>Fuses (see the Fuses flags).</summary>
        public byte Fuses;

        public override string ToString()
        {
            return string.Format("AppLimit = {0:X2}, OTP = {1:X2}{2:X2}, BlockWriteLock = {3:X2}, ChipConfig = {4:X2}, MemConfig = {5:X2}, EAS = {6:X2}, Fuses = {7:X2}",
                ApplicationLimit, Otp0, Otp1, BlockWriteLock, KeyAccessBit, AA, Eas, Fuses);
        }
    }
}
