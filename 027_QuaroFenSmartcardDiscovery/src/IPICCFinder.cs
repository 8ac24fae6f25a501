/*
 * Contract for per-protocol card finders: collect found cards into a list, select one, or run one
 * anticollision pass.
 */
using System.Collections.Generic;

using QuaroFen.Smartcard.Reader;

namespace QuaroFen.Smartcard.Discovery
{
    public interface IPICCFinder
    {
        RF_Protocol Protocol { get; }
        void Find(List<PICCInfo> piccInfo);
        bool Select(PICCInfo piccInfo);
        PICCInfo RunAnticollision(); // can be used for BPICO Protocol
    }
}
