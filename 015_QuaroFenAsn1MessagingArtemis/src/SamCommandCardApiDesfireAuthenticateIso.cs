/*
 * Holds an ASN.1 SEQUENCE of three required fields, under tags [0], [1] and [2]: two INTEGERs
 * stored as long and one OCTET STRING stored as bytes. The coder writes them in tag order, using
 * the metadata in the static prepared data. initWithDefaults sets nothing, so the integers start
 * at zero and the byte field starts as null.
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
     * SamCommandCardApiDesfireAuthenticateIso ::= SEQUENCE {
     *     axida [0] INTEGER,
     *     keyOID [1] OCTET STRING,
     *     authenticationMode [2] INTEGER
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Sequence(Name = "SamCommandCardApiDesfireAuthenticateIso", IsSet = false)]
	public class SamCommandCardApiDesfireAuthenticateIso : IASN1PreparedElement {
		
		private long axida_;
		
		[ASN1Element(Name = "axida", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public long Axida {
			get {
				return axida_;
			}
			set {
				this.axida_ = value;
			}
		}
		
		/// <summary>
		/// Required tag [1] OCTET STRING. The setter keeps the caller's array reference and does
		/// not check the length or content.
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
		
		/// <summary>
		/// Required tag [2] INTEGER, defaulting to zero. The setter accepts any long value without
		/// checking its range.
		/// </summary>
		private long authenticationMode_;
		
		[ASN1Element(Name = "authenticationMode", IsOptional = false, HasTag = true, Tag = 2, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public long AuthenticationMode {
			get {
				return authenticationMode_;
			}
			set {
				this.authenticationMode_ = value;
			}
		}
		
		public void initWithDefaults() {
			
		}
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(SamCommandCardApiDesfireAuthenticateIso));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
