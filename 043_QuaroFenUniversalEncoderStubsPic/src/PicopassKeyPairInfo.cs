namespace QuaroFen.UniversalEncoder.Stubs.PicopassProgrammer
{
    /// <summary>
    /// Class that holds the OIDs of the kd and kc keys of a Picopass page.
    /// </summary>
    public class PicopassKeyPairInfo
    {
        /// <summary>
        /// Both OIDs are held as hex text, as the command builders expect.
        /// </summary>
        private string _kdOid;
        private string _kcOid;

        /// <summary>
        /// Initializes a new instance of the <see cref="PicopassKeyPairInfo"/> class.
        /// </summary>
        public PicopassKeyPairInfo()
        {
        }

        /// <summary>
        /// Gets or sets the OID of the kd (debit) key.
        /// </summary>
        public string KdOID
        {
            get
            {
                return _kdOid;
            }
            set
            {
                _kdOid = value;
            }
        }

        /// <summary>
        /// Gets or sets the OID of the kc (credit) key.
        /// </summary>
        public string KcOID
        {
            get
            {
                return _kcOid;
            }
            set
            {
                _kcOid = value;
            }
        }
    }
}
