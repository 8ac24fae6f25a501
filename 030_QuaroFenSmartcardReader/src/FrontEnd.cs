using System;

namespace QuaroFen.Smartcard.Reader
{
    /// <summary>
    /// Represents a combination of Software and Hardware components that influences the
    /// interpretation of the terminal's command semantics. The expected values of the communication is set
    /// by the combination of the currently installed hardware plus the driver software version.
    /// This abstraction enables the user application to inform the corresponding semanthic of the
    /// underlying hardware, respecting the contract and providing the means to initialize QuaroFen
    /// support and provide the means to retrieve the RF, ISO7816 or specific feature interfaces, 
    /// which in turns, implements the inner operation of the Smartcard Reader according to the front-end
    /// in use.
    /// </summary>
    public class FrontEnd
    {
        #region Constructors

        /// <summary>
        /// Instantiate via front end behavior type.
        /// </summary>
        /// <param name="type">The front end type fo which the behvaior should comply.</param>

        public FrontEnd(FrontEndType type)
        {
            // Leaves the connection string and native reader null; use the other overloads when
            // they are needed.
            this.type = type;
        }

        /// <summary>
        /// Instantiate via front end behavior type and connection string. For Emulation and Remote front ends.
        /// </summary>
        /// <param name="type">The front end type fo which the behvaior should comply.</param>
        /// <param name="connectionString">The connection string specifying the path for the Chip Emulation and Remote 
        /// connections.</param>
        public FrontEnd(FrontEndType type, String connectionString)
        {
            this.type = type;
            this.connectionString = connectionString;
        }

        /// <summary>
        /// Instantiate via front end behavior type, front-end Native hardware plugin instance and connection string. For Emulation and Remote front ends.
        /// </summary>
        /// <param name="type">The front end type fo which the behvaior should comply.</param>
        /// <param name="iReader">The native front-end plugin instance.</param>
        /// <param name="connectionString">The connection string specifying the path for the Chip Emulation and Remote 
        /// connections.</param>
        public FrontEnd(FrontEndType type, RF_IReader iReader, String connectionString)
            : this(type, connectionString)
        {
            // Chains to the two-argument constructor first, so the type and connection string are
            // set before the native reader.
            this.iReader = iReader;
        }
        #endregion

        #region Properties

        /// <summary>
        /// The type of behavior desired by the user. Must be specified by the user since this information can't be discovered.
        /// Informs the kind of interface implementation to be used when RF, ISO7816 and Feature interfaces are retrieved.
        /// </summary>
        public FrontEndType FrontEndType
        {
            get { return this.type; }
            set { this.type = value; }
        }

        /// <summary>
        /// The connection string to be applied for testing the Reader application when connecting to internet or Bluetooth devices.
        /// </summary>
        public String ConnectionString
        {
            get { return this.connectionString; }
            set { this.connectionString = value; }
        }

        /// <summary>
        /// The native front-end plugin instance to be accessed to implement any communication capabilities.
        /// </summary>
        public RF_IReader RF_IReader
        {
            get { return this.iReader; }
            set { this.iReader = value; }
        }

        #endregion

        #region Private Fields

        private FrontEndType type;
        private String connectionString;
        private RF_IReader iReader;
        #endregion
    }

}
