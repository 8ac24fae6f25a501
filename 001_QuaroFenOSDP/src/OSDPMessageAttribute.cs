/*
 * Class-only attribute, allowed at most once per class, that tags a message class with an
 * OSDPMessageType such as Command, Reply or Deprecated; GetMessageType returns the stored value.
 */
using System;

namespace QuaroFen.OSDP
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]

    public class OSDPMessageAttribute : Attribute
    {
        private OSDPMessageType type;

        public OSDPMessageAttribute(OSDPMessageType type)
        {
            this.type = type;
        }

        public OSDPMessageType GetMessageType()
        {
            return this.type;
        }
    }
}
