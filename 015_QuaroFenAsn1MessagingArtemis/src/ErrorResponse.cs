/*
 * Holds an error reply as an ASN.1 SEQUENCE of a required ErrorCode tagged [0] and a required
 * octet string tagged [1]. The BinaryNotes coder reads the attribute metadata and the shared
 * prepared data to encode or decode it.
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
     * ErrorResponse ::= SEQUENCE {
     *     errorCode [0] ErrorCode,
     *     data [1] OCTET STRING
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Sequence(Name = "ErrorResponse", IsSet = false)]
	public class ErrorResponse : IASN1PreparedElement {
		
		private ErrorCode errorCode_;
		
		[ASN1Element(Name = "errorCode", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		public ErrorCode ErrorCode {
			get {
				return errorCode_;
			}
			set {
				this.errorCode_ = value;
			}
		}
		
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
		
		/// <summary>
		/// Assigns nothing, so a new instance keeps ErrorCode and Data null until a caller sets
		/// them.
		/// </summary>
		public void initWithDefaults() {
			
		}
		
		/// <summary>
		/// Built once when the type is first used and shared by every instance; PreparedData
		/// returns this same object to the coder.
		/// </summary>
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(ErrorResponse));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
