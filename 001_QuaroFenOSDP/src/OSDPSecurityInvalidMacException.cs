/*
 * Security exception for a received MAC that does not verify. OSDPDecoder's secured Decode throws
 * it only after a second VerifyMAC attempt fails. The parameterless constructor supplies the
 * message "Invalid MAC".
 */
using System;

namespace QuaroFen.OSDP
{
    public class OSDPSecurityInvalidMacException : OSDPSecurityException
    {
        public OSDPSecurityInvalidMacException()
            : base("Invalid MAC")
        { }

        public OSDPSecurityInvalidMacException(String message)
            : base(message)
        { }

        public OSDPSecurityInvalidMacException(String message, Exception inner)
            : base(message, inner)
        { }

        public OSDPSecurityInvalidMacException(OSDPStatus status)
            : base(status)
        { }

        public OSDPSecurityInvalidMacException(OSDPStatus status, Exception inner)
            : base(status, inner)
        { }
    }
}
