/*
 * Derives from UpdaterException; each constructor forwards to the matching base constructor, so
 * the status forms set Status and take their message from it.
 */
using System;

namespace QuaroFen.Smartcard.Reader.Artemis.Updater.Psam
{
    public class PsamException : UpdaterException
    {
        public PsamException(string message) : base(message)
        {
        }

        public PsamException(string message, Exception inner)
            : base(message, inner)
        {
        }

        public PsamException(UpdaterStatus status)
            : base(status)
        {
        }
        public PsamException(UpdaterStatus status, Exception inner)
            : base(status, inner)
        {
        }
    }
}
