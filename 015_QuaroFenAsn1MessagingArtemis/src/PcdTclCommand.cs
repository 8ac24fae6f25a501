/*
 * Holds an ASN.1 SEQUENCE of two required fields: a FrameProtocol under tag [0] and raw bytes
 * under tag [1]. The coder writes them in tag order, using the attribute metadata cached in the
 * static prepared data. initWithDefaults leaves both fields untouched.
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
     * PcdTclCommand ::= SEQUENCE {
     *     protocol [0] FrameProtocol,
     *     capdu [1] OCTET STRING
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Sequence(Name = "PcdTclCommand", IsSet = false)]
	public class PcdTclCommand : IASN1PreparedElement {
		
		private FrameProtocol protocol_;
		
		[ASN1Element(Name = "protocol", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		public FrameProtocol Protocol {
			get {
				return protocol_;
			}
			set {
				this.protocol_ = value;
			}
		}
		
		/// <summary>
		/// Required field, encoded as an OCTET STRING under tag [1]. It stays null until set, and
		/// the setter stores the array reference as given, with no copy and no length check.
		/// </summary>
		private byte[] capdu_;
		
		[ASN1Element(Name = "capdu", IsOptional = false, HasTag = true, Tag = 1, HasDefaultValue = false)]
		[ASN1OctetString(Name = "")]
		public byte[] Capdu {
			get {
				return capdu_;
			}
			set {
				this.capdu_ = value;
			}
		}
		
		public void initWithDefaults() {
			
		}
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(PcdTclCommand));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
