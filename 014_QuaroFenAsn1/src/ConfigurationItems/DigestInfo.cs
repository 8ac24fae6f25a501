/*
 * Models the ASN.1 sequence DigestInfo, whose single element is an octet string under context tag
 * [0]; the org.bn coders read the element attributes on DigestValue and use the prepared data,
 * built once per type, to encode and decode it.
 */
using System.Collections.Generic;

using org.bn;
using org.bn.attributes;
using org.bn.attributes.constraints;
using org.bn.coders;
using org.bn.types;

namespace QuaroFen.Asn1.ConfigurationItems {
	/**
	 * <code>
     * DigestInfo ::= SEQUENCE {
     *     digestValue [0] OCTET STRING
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Sequence(Name = "DigestInfo", IsSet = false)]
	public class DigestInfo : IASN1PreparedElement {
		
		/// <summary>
		/// Null until set; nothing in this class fills it.
		/// </summary>
		private byte[] digestValue_;
		
		[ASN1Element(Name = "digestValue", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		[ASN1OctetString(Name = "")]
		public byte[] DigestValue {
			get {
				return digestValue_;
			}
			set {
				this.digestValue_ = value;
			}
		}
		
		public void initWithDefaults() {
			
		}
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(DigestInfo));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
