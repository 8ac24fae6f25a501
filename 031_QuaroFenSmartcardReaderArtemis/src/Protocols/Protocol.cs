/*
 * Base for reader protocols, pairing a frame protocol type with a frequency classification; both
 * can be changed after construction.
 */
using System;
using QuaroFen.Asn1.Messaging.Artemis;

namespace QuaroFen.Smartcard.Reader.Artemis.Protocols
{
    public abstract class Protocol : IEquatable<Protocol>
    {
        private FrameProtocol.EnumType type;
        private Classification classification;
        
        public Protocol(FrameProtocol.EnumType type, Classification classification)
        {
            this.type = type;
            this.classification = classification;
        }
        
        public Classification Classification
        {
            get { return classification; }
            set { classification = value; }
        }
        
        public FrameProtocol.EnumType Type
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        /// Prints the enum name of the type only, not the classification.
        /// </summary>
        public override string ToString()
        {
            return type.ToString();
        }

        /// <summary>
        /// Equality looks only at Type, so two protocols with the same type but different
        /// Classification compare equal.
        /// </summary>
        public bool Equals(Protocol other)
        {
            return this.Type == other.Type;
        }
    }
}
