/*
 * Carries two mandatory OCTET STRING fields, clientCryptogram at tag 0 and c_Mac at tag 1, as an
 * ASN.1 SEQUENCE. The class only stores and exposes them and leaves producing the bytes to its
 * callers.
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
     * SamCommandSecureChannelContinueAuth ::= SEQUENCE {
     *     clientCryptogram [0] OCTET STRING,
     *     c_Mac [1] OCTET STRING
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Sequence(Name = "SamCommandSecureChannelContinueAuth", IsSet = false)]
	public class SamCommandSecureChannelContinueAuth : IASN1PreparedElement {
		
		/// <summary>
		/// Both arrays are kept by reference and are null until set; no length or null check
		/// happens here.
		/// </summary>
		private byte[] clientCryptogram_;
		
		[ASN1Element(Name = "clientCryptogram", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		[ASN1OctetString(Name = "")]
		public byte[] ClientCryptogram {
			get {
				return clientCryptogram_;
			}
			set {
				this.clientCryptogram_ = value;
			}
		}
		
		private byte[] c_Mac_;
		
		[ASN1Element(Name = "c_Mac", IsOptional = false, HasTag = true, Tag = 1, HasDefaultValue = false)]
		[ASN1OctetString(Name = "")]
		public byte[] C_Mac {
			get {
				return c_Mac_;
			}
			set {
				this.c_Mac_ = value;
			}
		}
		
		public void initWithDefaults() {
			
		}
		
		/// <summary>
		/// Metadata prepared once for the type and shared by every instance.
		/// </summary>
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(SamCommandSecureChannelContinueAuth));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
