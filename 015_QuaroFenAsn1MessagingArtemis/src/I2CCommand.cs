/*
 * Describes an I2C command as an ASN.1 SEQUENCE of a bus address, a Header and a Payload, tagged 0
 * to 2 and all mandatory. The properties are plain get/set without presence flags. A new instance
 * therefore has address 0 and a null header and payload until they are assigned.
 */
using System.Collections.Generic;

using org.bn;
using org.bn.attributes;
using org.bn.attributes.constraints;
using org.bn.coders;
using org.bn.types;

namespace QuaroFen.Asn1.Messaging.Artemis {
	/**
	 * <code>
     * I2CCommand ::= SEQUENCE {
     *     busAddress [0] INTEGER,
     *     header [1] Header,
     *     payload [2] Payload
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Sequence(Name = "I2CCommand", IsSet = false)]
	public class I2CCommand : IASN1PreparedElement {
		
		/// <summary>
		/// Held as long for an ASN.1 INTEGER with no range attribute, so no limit on the bus
		/// address is enforced here.
		/// </summary>
		private long busAddress_;
		
		[ASN1Element(Name = "busAddress", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public long BusAddress {
			get {
				return busAddress_;
			}
			set {
				this.busAddress_ = value;
			}
		}
		
		private Header header_;
		
		[ASN1Element(Name = "header", IsOptional = false, HasTag = true, Tag = 1, HasDefaultValue = false)]
		public Header Header {
			get {
				return header_;
			}
			set {
				this.header_ = value;
			}
		}
		
		private Payload payload_;
		
		[ASN1Element(Name = "payload", IsOptional = false, HasTag = true, Tag = 2, HasDefaultValue = false)]
		public Payload Payload {
			get {
				return payload_;
			}
			set {
				this.payload_ = value;
			}
		}
		
		public void initWithDefaults() {
			
		}
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(I2CCommand));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
