/*
 * Carries a key-loading request as an ASN.1 SEQUENCE of a BOOLEAN and two OCTET STRINGs tagged 0
 * to 2, all mandatory. The properties are plain accessors that the BinaryNotes coder reads through
 * their attributes.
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
     * SamCommandCardApiLoadKey ::= SEQUENCE {
     *     isPersistentKey [0] BOOLEAN,
     *     keyReferenceOID [1] OCTET STRING,
     *     keyValue [2] OCTET STRING
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Sequence(Name = "SamCommandCardApiLoadKey", IsSet = false)]
	public class SamCommandCardApiLoadKey : IASN1PreparedElement {
		
		private bool isPersistentKey_;
		
		[ASN1Element(Name = "isPersistentKey", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		[ASN1Boolean(Name = "")]
		public bool IsPersistentKey {
			get {
				return isPersistentKey_;
			}
			set {
				this.isPersistentKey_ = value;
			}
		}
		
		/// <summary>
		/// Both setters store the caller's array reference without copying it, so changing that
		/// array afterwards changes what gets encoded; nothing here checks for null.
		/// </summary>
		private byte[] keyReferenceOID_;
		
		[ASN1Element(Name = "keyReferenceOID", IsOptional = false, HasTag = true, Tag = 1, HasDefaultValue = false)]
		[ASN1OctetString(Name = "")]
		public byte[] KeyReferenceOID {
			get {
				return keyReferenceOID_;
			}
			set {
				this.keyReferenceOID_ = value;
			}
		}
		
		private byte[] keyValue_;
		
		[ASN1Element(Name = "keyValue", IsOptional = false, HasTag = true, Tag = 2, HasDefaultValue = false)]
		[ASN1OctetString(Name = "")]
		public byte[] KeyValue {
			get {
				return keyValue_;
			}
			set {
				this.keyValue_ = value;
			}
		}
		
		public void initWithDefaults() {
			
		}
		
		/// <summary>
		/// Created once for the type and shared by all instances, independent of any field values.
		/// </summary>
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(SamCommandCardApiLoadKey));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
