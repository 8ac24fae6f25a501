namespace QuaroFen.Smartcard.CardEdge.Picopass
{
    /// <summary>
    /// A page of a Picopass book and its configuration block.
    /// </summary>
    public class Page
    {
        private ushort m_blockCount;
        private ConfigurationBlock m_configurationBlock;

        public Page(ushort blockCount)
        {
            m_blockCount = blockCount;
        }

        public ushort BlockCount
        {
            get { return m_blockCount; }
            set { m_blockCount = value; }
        }

        /// <summary>
        /// Configuration block (block 1) as read from the card.
        /// </summary>
        public ConfigurationBlock PageConfigurationBlock
        {
            get { return m_configurationBlock; }
            set { m_configurationBlock = value; }
        }

        public ConfigurationBlock ConfigurationBlock
        {
            get { return m_configurationBlock; }
        }

        /// <summary>
        /// The personalization fuse is set.
        /// </summary>
        public bool IsPersonalizationMode
        {
            get { return (m_configurationBlock.Fuses & (byte)Fuses.PersonalizationMode) == (byte)Fuses.PersonalizationMode; }
        }
    }
}
