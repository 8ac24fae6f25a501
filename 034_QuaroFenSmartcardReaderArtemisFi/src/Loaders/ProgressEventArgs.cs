using System;

namespace QuaroFen.Smartcard.Reader.Artemis.Firmware.Loaders
{
    /// <summary>
    /// Progress of a firmware load, in percent of the records sent.
    /// </summary>
    public class ProgressEventArgs : EventArgs
    {
        public ProgressEventArgs(int progress)
        {
            Progress = progress;
        }

        public int Progress { get; private set; }
    }
}
