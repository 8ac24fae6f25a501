/*
 * Carries a raw I2C peripheral command as an ASN.1 SEQUENCE of two mandatory fields: an expected
 * reply length under tag 0 and a data octet string under tag 1.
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
     * I2CPeripheralRawCommand ::= SEQUENCE {
     *     expectedReplyLength [0] INTEGER,
     *     data [1] OCTET STRING
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Sequence(Name = "I2CPeripheralRawCommand", IsSet = false)]
	public class I2CPeripheralRawCommand : IASN1PreparedElement {
		
		/// <summary>
		/// An int with no constraint attribute. Nothing here ties it to the length of data or
		/// rejects negative values.
		/// </summary>
		private int expectedReplyLength_;
		
		[ASN1Element(Name = "expectedReplyLength", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public int ExpectedReplyLength {
			get {
				return expectedReplyLength_;
			}
			set {
				this.expectedReplyLength_ = value;
			}
		}
		
		/// <summary>
		/// Keeps the caller's array reference rather than a copy, and is null until set.
		/// </summary>
		private byte[] data_;
		
		[ASN1Element(Name = "data", IsOptional = false, HasTag = true, Tag = 1, HasDefaultValue = false)]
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
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(I2CPeripheralRawCommand));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
