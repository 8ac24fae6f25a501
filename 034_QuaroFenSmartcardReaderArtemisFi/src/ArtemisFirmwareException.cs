/*
 * Exception for firmware errors, with the three usual constructors that pass message and inner
 * exception to System.Exception.
 */
using System;

namespace QuaroFen.Smartcard.Reader.Artemis.Firmware
{
    public class ArtemisFirmwareException : System.Exception
    {
        public ArtemisFirmwareException()
        {
        }

        public ArtemisFirmwareException(string message)
            : base(message)
        {
        }

        public ArtemisFirmwareException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
