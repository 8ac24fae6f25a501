/*
 * Carries a mutual-authentication request as an ASN.1 SEQUENCE of a mandatory BOOLEAN at tag 0 and
 * a mandatory OCTET STRING at tag 1. It is the tag 1 alternative that SamCommandCardApiPicopass
 * can select.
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
     * SamCommandCardApiPicopassMutualAuth ::= SEQUENCE {
     *     isDebitKey [0] BOOLEAN,
     *     keyOID [1] OCTET STRING
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Sequence(Name = "SamCommandCardApiPicopassMutualAuth", IsSet = false)]
	public class SamCommandCardApiPicopassMutualAuth : IASN1PreparedElement {
		
		private bool isDebitKey_;
		
		[ASN1Element(Name = "isDebitKey", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		[ASN1Boolean(Name = "")]
		public bool IsDebitKey {
			get {
				return isDebitKey_;
			}
			set {
				this.isDebitKey_ = value;
			}
		}
		
		/// <summary>
		/// Holds the caller's array by reference and is null until set; this class adds no check
		/// before encoding.
		/// </summary>
		private byte[] keyOID_;
		
		[ASN1Element(Name = "keyOID", IsOptional = false, HasTag = true, Tag = 1, HasDefaultValue = false)]
		[ASN1OctetString(Name = "")]
		public byte[] KeyOID {
			get {
				return keyOID_;
			}
			set {
				this.keyOID_ = value;
			}
		}
		
		public void initWithDefaults() {
			
		}
		
		/// <summary>
		/// Shared coder metadata for the type, created once at first use of the class.
		/// </summary>
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(SamCommandCardApiPicopassMutualAuth));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
