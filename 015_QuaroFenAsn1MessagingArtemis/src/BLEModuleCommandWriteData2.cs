/*
 * Maps an ASN.1 SEQUENCE of two OCTET STRING fields, an offset tagged 0 and the data tagged 1,
 * neither marked optional, so both properties are read through the cached prepared data when
 * coding.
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
     * BLEModuleCommandWriteData2 ::= SEQUENCE {
     *     writeOffset [0] OCTET STRING,
     *     writeData [1] OCTET STRING
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Sequence(Name = "BLEModuleCommandWriteData2", IsSet = false)]
	public class BLEModuleCommandWriteData2 : IASN1PreparedElement {
		
		/// <summary>
		/// The offset travels as raw bytes rather than an INTEGER, with no declared length, so its
		/// byte order and width are up to the caller.
		/// </summary>
		private byte[] writeOffset_;
		
		[ASN1Element(Name = "writeOffset", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		[ASN1OctetString(Name = "")]
		public byte[] WriteOffset {
			get {
				return writeOffset_;
			}
			set {
				this.writeOffset_ = value;
			}
		}
		
		/// <summary>
		/// The payload bytes are stored by reference, so changes made to the array after it is set
		/// show up in the next encode.
		/// </summary>
		private byte[] writeData_;
		
		[ASN1Element(Name = "writeData", IsOptional = false, HasTag = true, Tag = 1, HasDefaultValue = false)]
		[ASN1OctetString(Name = "")]
		public byte[] WriteData {
			get {
				return writeData_;
			}
			set {
				this.writeData_ = value;
			}
		}
		
		public void initWithDefaults() {
			
		}
		
		/// <summary>
		/// Built once per type and shared by all instances.
		/// </summary>
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(BLEModuleCommandWriteData2));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
