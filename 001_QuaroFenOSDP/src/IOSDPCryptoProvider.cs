using System.Security.Cryptography;
namespace QuaroFen.OSDP
{
    /// <summary>
    /// This is an interface for encryption provider for OSDP. It is separated for ease of testing
    /// </summary>
    public interface IOSDPCryptoProvider
    {
        /// <summary>
        /// OSDPSoftCryptoProvider derives the session keys from this challenge, so it must come
        /// before GeneratePanelCryptogram.
        /// </summary>
        byte[] GeneratePanelChallenge();
        /// <summary>
        /// Validates the reader's client cryptogram (i.e. is the reader part of the club?).
        /// and returns a panel cryptogram
        /// </summary>
        /// <param name="readerUID">reader's uid (little endian)</param>
        /// <param name="readerChallenge">reader's challenge</param>
        /// <param name="readerCryptogram">reader's cryptogram</param>
        /// <returns></returns>
        byte[] GeneratePanelCryptogram(byte[] readerUID, byte[] readerChallenge, byte[] readerCryptogram);
        /// <summary>
        /// Resets both MAC chains and their rollback history. The MAC and encryption calls need
        /// this first.
        /// </summary>
        void SetInitialMAC(byte[] mac);
        byte[] Encrypt(byte[] input);
        byte[] Decrypt(byte[] input);
        byte[] Decrypt(byte[] input, int offset, int length);
        byte[] ComputeMAC(byte[] input);
        byte[] ComputeMAC(byte[] input, int offset, int length);
        bool VerifyMAC(byte[] input);
        void RollBackCMac();
        void RollBackRMac();
    }
}
