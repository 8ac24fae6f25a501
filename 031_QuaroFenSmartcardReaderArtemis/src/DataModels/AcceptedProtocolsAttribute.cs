using System;
using QuaroFen.Asn1.Messaging.Artemis;

namespace QuaroFen.Smartcard.Reader.Artemis.DataModels
{
    /// <summary>
    ///     Lists the frame protocols a data model handles, or marks it as handling all of them.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class AcceptedProtocolsAttribute : Attribute
    {
        /// <summary>
        ///     The data model handles the given protocols.
        /// </summary>
        public AcceptedProtocolsAttribute(params FrameProtocol.EnumType[] protocols)
        {
            Protocols = protocols;
        }

        /// <summary>
        ///     With true, the data model handles every protocol.
        /// </summary>
        public AcceptedProtocolsAttribute(bool acceptsAll)
        {
            AcceptsAll = acceptsAll;
            Protocols = new FrameProtocol.EnumType[0];
        }

        public FrameProtocol.EnumType[] Protocols { get; private set; }

        public bool AcceptsAll { get; private set; }
    }
}
