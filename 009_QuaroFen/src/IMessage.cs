using System;

namespace QuaroFen
{
    /// <summary>
    /// Contract for elementary messages; each implementation decides how its own fields are laid
    /// out in the encoded string.
    /// </summary>
    public interface IMessage
    {

        /// <summary>
        /// Converts messages object model to its string representation.
        /// Since 'Message' interface is implemented by all elementary messages,
        /// it describes how to encode fields into string representation.
        /// </summary>
        /// <returns>String presentation of Message.</returns>
        string Encode();
    }
}
