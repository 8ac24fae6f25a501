/*
 * Carries the bytes returned by a flash read as a single required octet string tagged [0] inside
 * an ASN.1 SEQUENCE.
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
     * ExternalFlashResponseRead ::= SEQUENCE {
     *     data [0] OCTET STRING
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Sequence(Name = "ExternalFlashResponseRead", IsSet = false)]
	public class ExternalFlashResponseRead : IASN1PreparedElement {
		
		/// <summary>
		/// Stores the caller's array reference without copying; the field stays null until
		/// assigned.
		/// </summary>
		private byte[] data_;
		
		[ASN1Element(Name = "data", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		[ASN1OctetString(Name = "")]
		public byte[] Data {
			get {
				return data_;
			}
			set {
				this.data_ = value;
			}
		}
		
		public void initWithDefaults() {
			
		}
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(ExternalFlashResponseRead));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
