/*
 * Declares two callback delegate types, each taking a packet number and a total count, for
 * reporting progress.
 */
using QuaroFen.Smartcard;
using QuaroFen.Smartcard.CardEdge.Artemis;
using QuaroFen.Smartcard.CardEdge.Artemis.Interpreter;

using log4net;
using log4net.Config;
using log4net.Repository.Hierarchy;

namespace QuaroFen.Smartcard.CardEdge.Artemis.Interpreter
{
    public delegate void AssemblyLoaderProgressNotifier(int packetNumber, int totalCount); 

    /// <summary>
    /// Same signature as the notifier above, so one handler method can be bound to either delegate.
    /// </summary>
    public delegate void AssemblyLoaderWin32DebugMetadataProgressNotifier(int packetNumber, int totalCount);

}
