/*
 * Holds one SoftwareChargingEntry SEQUENCE: a mandatory hiveCode octet string tagged [0] and an
 * optional list of FrameProtocol values tagged [1]. Attributes on the properties give the coders
 * each field's tag, optionality and size limit. Whether protocol is encoded is recorded in a
 * separate flag that its setter raises, read through isProtocolPresent.
 */
using System.Collections;
using System.Collections.Generic;

using org.bn;
using org.bn.attributes;
using org.bn.attributes.constraints;
using org.bn.coders;
using org.bn.coders.der;
using org.bn.coders.ber;

namespace QuaroFen.Asn1.Messaging.Artemis {
	/**
	 * <code>
     * SoftwareChargingEntry ::= SEQUENCE{
     *     hiveCode      [0] OCTET STRING (SIZE(0..4)),
     *     protocol      [1] SEQUENCE OF FrameProtocol OPTIONAL
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Sequence(Name = "SoftwareChargingEntry", IsSet = false)]
	public   class SoftwareChargingEntry : IASN1PreparedElement {
		
		private byte[] hiveCode_;
		
		private  System.Collections.Generic.ICollection<FrameProtocol> protocol_;
		[ASN1Element(Name = "protocol", IsOptional =  true, HasTag =  true, Tag = 1, HasDefaultValue =  false)]
		[ASN1SequenceOf(Name = "protocol", IsSetOf = false)]
		public System.Collections.Generic.ICollection<FrameProtocol> Protocol {
			get {
				return protocol_;
			}
			set {
				this.protocol_ = value;
				// Any assignment, null included, marks protocol as present, and no member here
				// clears the flag, so once set it stays true.
				protocol_present = true;
			}
		}
		
		private bool protocol_present = false;
		
		public bool isProtocolPresent() {
			return protocol_present;
		}
		
		/// <summary>
		/// The constraint allows zero to four bytes; the setter stores the array as given without
		/// checking its length.
		/// </summary>
		[ASN1Element(Name = "hiveCode", IsOptional =  false, HasTag =  true, Tag = 0, HasDefaultValue =  false)]
		[ASN1OctetString()]
				[ASN1SizeConstraint(Max = 4)]
		public byte[] HiveCode {
			get {
				return hiveCode_;
			}
			set {
				this.hiveCode_ = value;
			}
		}
		
		public void initWithDefaults() {
			
		}
		
		
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(SoftwareChargingEntry));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
