using System;
using System.Linq;
using QuaroFen.Asn1.Messaging.Artemis;

namespace QuaroFen.Smartcard.Reader.Artemis.DataModels
{
    /// <summary>
    /// A data model of the reader, described by the attributes on its DataModelType member.
    /// </summary>
    public class DataModel
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="type">The data model type.</param>
        public DataModel(DataModelType type)
        {
            Type = type;
        }

        public DataModelType Type { get; private set; }

        /// <summary>
        /// The Description attribute's text, or the member name when it has none.
        /// </summary>
        public string Description
        {
            get { return Util.GetEnumDescription(Type); }
        }

        /// <summary>
        /// The frame protocols the data model handles: every protocol for AcceptedProtocols(true),
        /// null when the type names none.
        /// </summary>
        public FrameProtocol.EnumType[] AcceptedProtocols
        {
            get
            {
                AcceptedProtocolsAttribute attribute = (AcceptedProtocolsAttribute)Attribute.GetCustomAttribute(
                    typeof(DataModelType).GetField(Type.ToString()), typeof(AcceptedProtocolsAttribute), false);
                if (attribute == null)
                    return null;
                if (attribute.AcceptsAll)
                    return Enum.GetValues(typeof(FrameProtocol.EnumType)).Cast<FrameProtocol.EnumType>().ToArray();
                return attribute.Protocols;
            }
        }
    }
}
