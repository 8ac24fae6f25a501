/*
 * OSDPException subtype for security-layer failures. OSDPDecoder throws it for unsupported
 * security block types, and OSDPSecurityInvalidMacException derives from it; its constructors only
 * forward to the base.
 */
using System;

namespace QuaroFen.OSDP
{
    public class OSDPSecurityException : OSDPException
    {
        public OSDPSecurityException(String message)
            : base(message)
        { }

        public OSDPSecurityException(String message, Exception inner)
            : base(message, inner)
        { }

        public OSDPSecurityException(OSDPStatus status)
            : base(status)
        { }

        public OSDPSecurityException(OSDPStatus status, Exception inner)
            : base(status, inner)
        { }
    }
}
