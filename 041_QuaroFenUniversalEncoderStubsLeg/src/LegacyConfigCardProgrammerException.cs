/*
 * Carries a status decoded from a reader error and uses that status's Description text as the
 * exception message.
 */
using System;

namespace QuaroFen.UniversalEncoder.Stubs.LegacyConfigCardProgrammer
{
    public class LegacyConfigCardProgrammerException : Exception
    {
        public LegacyConfigCardProgrammerStatus Status;

        public LegacyConfigCardProgrammerException(LegacyConfigCardProgrammerStatus status)
            : base(Util.GetEnumDescription(status))
        {
            Status = status;
        }
    }
}
