using System;
using System.Linq;

namespace QuaroFen.Smartcard.Reader
{
    /// <summary>
    /// Classification of a status word.
    /// </summary>
    internal enum StatusWordType
    {
        Error = 0,
        Success = 1
    }

    /// <summary>
    /// Represents the two bytes status word which is returned at the end of each response message only in the
    /// text based mode.
    /// Allows the manipulation of the returned status word to discover capablities without coupling user code 
    /// with the cryptic hex numbers.
    /// </summary>
    public class StatusWord
    {
        #region Constructors
        
        /// <summary>
        /// The status word string of a successful operation.
        /// </summary>
        public const string NoError = "9000";

        /// <summary>
        /// Builds a StatusWord instance showing the reader's reply.
        /// </summary>
        /// <param name="statusWord">The status word's ascii hex string</param>
        public StatusWord(string statusWord)
        {
            // Input shorter than four hex characters, one status word, is refused; a null string
            // fails here before the check.
            Guard.Against<ArgumentException>(statusWord.Length < 4, "The status word string length must not be less than four chars!");

            // Longer input keeps only the trailing four characters, since the status word closes a
            // reply, e.g. "6F0A9000" gives "9000".
            if (statusWord.Length > 4)
                this.value = statusWord.Substring(statusWord.Length - 4, 4);  //Last four chars
            else
                this.value = statusWord;

            this.init();
        }

        /// <summary>
        /// Builds a StatusWord instance showing the reader's reply.
        /// </summary>
        /// <param name="statusWord">The status word bytes</param>
        public StatusWord(byte[] statusWord)
            : this(statusWord.ToHex())
        { 
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Evaluates and extracts the information content from the status word.
        /// </summary>
        private void init()
        {
            //A first byte of 0x61 counts as success
            if (this.value.Substring(0, 2) == "61")
            { 
                this.type = StatusWordType.Success;
            }
            else
            { 
                //Otherwise only 9000 is successful
                this.type = this.value == NoError ? StatusWordType.Success : StatusWordType.Error;
            }

            //Turn the value to a word in big endian
            byte[] bb = Util.HexStringToByteArray(this.value);

            // Any failure while mapping or naming the value falls back to an "Unknown" name and a
            // generic communication-error message.
            try
            {
                // The hex bytes are in big-endian order; reversing them on little-endian hosts
                // lets BitConverter yield the same 16-bit value, e.g. "6A82" gives 0x6A82.
                if (BitConverter.IsLittleEndian)
                    Array.Reverse(bb);

                this.sw = (StatusWords)BitConverter.ToUInt16(bb, 0);

                // For 61xx the low byte is an attempt counter, where 00 stands for 256, e.g. 6105
                // reports attempt 5 and 6100 attempt 256.
                if (((ushort)this.sw & 0xFF00) == 0x6100)
                {
                    int attempt = (byte)(ushort)this.sw;

                    if (attempt == 0)
                        attempt = 0x100;

                    this.message = "Attempt " + attempt + " of 256 IDLE timeout: double-tap or single-tap required.";
                }
                else
                {
                    this.message = Util.GetEnumDescription(this.sw);
                }

                // The readable name comes from splitting the enum member name, followed by the raw
                // hex value.
                this.name = string.Format("{0} ({1})", CamelCaseSplit.SplitToName(this.sw.ToString()), this.Value);
            }
            catch (Exception)
            {
                this.name = string.Format("Unknown ({0})", this.Value);
                this.message = "Communication error with the reader: Status Word=" + this.value;
            }
        }
        #endregion 
        
        #region Public Methods

        /// <summary>
        /// Compose a user friendly message
        /// </summary>
        /// <returns>The friendly message</returns>
        public override string ToString()
        {
            return string.Format("Name: {0}\nDescription: {1}", this.name, this.message);
        }
       
        #endregion

        #region Properties

        /// <summary>
        /// Identifies a successful operation.
        /// </summary>
        public bool Success
        {
            get { return this.type == StatusWordType.Success; }
        }

        /// <summary>
        /// Identifies an error for the current communication. 
        /// </summary>
        public bool Error
        {
            get { return this.type == StatusWordType.Error; }
        }

        /// <summary>
        /// Self documented pretty name.
        /// </summary>
        public string Name
        {
            get { return this.name; }
        }

        /// <summary>
        /// The reader's reply status word value.
        /// </summary>
        public string Value
        {
            get { return this.value; }
        }

        /// <summary>
        /// The status word as a known status word value.
        /// </summary>
        public StatusWords SW
        {
            get { return this.sw; }
        }
        #endregion

        #region Private Fields
        private string value;
        private string name;
        private string message;
        private StatusWordType type;
        private StatusWords sw;
        #endregion
    }
}
