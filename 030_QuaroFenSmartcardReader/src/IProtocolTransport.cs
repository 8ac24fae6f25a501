using System.Linq;

namespace QuaroFen.Smartcard.Reader
{
    /// <summary>
    /// Prepares that data to be sent to the physical interface following the protocol
    /// and reply parsing as the reply is read from the physical interface.
    /// </summary>
    public interface IProtocolTransport
    {
        /// <summary>
        /// Returns if the Transport Protocol has the expectation of finiding a reply.
        /// Some protocols can not know in advance if the communication expects a reader reply
        /// after a given input from the user.
        /// Eg.: Some reader operation modes may not reply by dessign 
        /// so the user application would always starve while waiting for a reply from the reader.
        /// In this case the transport protocol must return False for not expecting a reply in the given context.
        /// 
        /// The ExpectReply(), DetectMode() and TimeoutDebug methods is used by the Transport Protocol 
        /// to detect an unreplying operation mode, so no command shall be sent to the reader in order not to 
        /// look for the read response.
        /// </summary> 
        bool ExpectReply(byte[] input);

        /// <summary>
        /// Sends the command byte array to the connector after performing all of the protocol protocol parsing;
        /// It is used by the connector to physicall transmit and receive from the reader with the desired protocol.
        /// </summary>
        void SendInput(IUart uart, byte[] input);

        /// <summary>
        /// Sends the command to the connector and retrieves the answer in OUT parameter, after done the connector
        /// will automatically parse the command and the reader's answer according to the Transport Protocol
        /// defined by the ProtcolTransport modules or Transport Protocol attached to it.
        /// </summary>
        byte[] GetOutput(IUart uart);

        /// <summary>
        /// Triggers the debug timeout logic for enabling the use of command-response reading timeout.
        /// </summary>
        bool EnableDebugTimeout();

        /// <summary>
        /// Resets the debug timeout logic back to default.
        /// </summary>
        void ResetDebugTimeout();
    }
}
