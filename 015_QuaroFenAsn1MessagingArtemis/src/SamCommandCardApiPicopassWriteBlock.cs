/*
 * Pairs a block number at tag 0 with the bytes to write at tag 1 in an ASN.1 SEQUENCE. It serves
 * as the tag 4 alternative of SamCommandCardApiPicopass, and both fields are mandatory.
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
     * SamCommandCardApiPicopassWriteBlock ::= SEQUENCE {
     *     blockNumber [0] INTEGER,
     *     data [1] OCTET STRING
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Sequence(Name = "SamCommandCardApiPicopassWriteBlock", IsSet = false)]
	public class SamCommandCardApiPicopassWriteBlock : IASN1PreparedElement {
		
		private long blockNumber_;
		
		[ASN1Element(Name = "blockNumber", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public long BlockNumber {
			get {
				return blockNumber_;
			}
			set {
				this.blockNumber_ = value;
			}
		}
		
		/// <summary>
		/// Stored by reference with no copy or length check, so later edits to the caller's array
		/// change what is encoded; an unset field stays null.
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
		
		/// <summary>
		/// Per-type metadata, created once and shared.
		/// </summary>
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(SamCommandCardApiPicopassWriteBlock));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
