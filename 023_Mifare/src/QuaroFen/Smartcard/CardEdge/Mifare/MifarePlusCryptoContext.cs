/*
 * Holds the mutable state of one secure session: two 16-byte randoms, a 16-byte IV, a 4-byte
 * transaction identifier, read and write counters, and two 16-byte keys. The constructor
 * zero-fills every array and both counters start at zero. Properties hand out and accept the
 * backing arrays themselves, so callers share and mutate the same buffers, and setters do no
 * length checks.
 */
using System.Security.Cryptography;

namespace QuaroFen.Smartcard.CardEdge.Mifare
{
    public class MifarePlusCryptoContext
    {
        private byte[] m_rndA;
        private byte[] m_rndB;
        private byte[] m_iv;
        private byte[] m_transactionId;
        private ushort m_readCount;
        private ushort m_writeCount;
        private byte[] m_kenc;
        private byte[] m_kmac;

        public MifarePlusCryptoContext()
        {
            m_rndA = new byte[16];
            m_rndB = new byte[16];
            m_iv = new byte[16];
            m_transactionId = new byte[4];
            m_readCount = 0;
            m_writeCount = 0;
            m_kenc = new byte[16];
            m_kmac = new byte[16];
        }

        public byte[] RndA { get { return m_rndA; } set { m_rndA = value; } }
        public byte[] RndB { get { return m_rndB; } set { m_rndB = value; } }
        public byte[] IV { get { return m_iv; } set { m_iv = value; } }
        public byte[] TransactionId { get { return m_transactionId; } set { m_transactionId = value; } }
        public ushort ReadCount { get { return m_readCount; } set { m_readCount = value; } }
        public ushort WriteCount { get { return m_writeCount; } set { m_writeCount = value; } }
        public byte[] Kenc { get { return m_kenc; } set { m_kenc = value; } }
        public byte[] Kmac { get { return m_kmac; } set { m_kmac = value; } }
    }
}
