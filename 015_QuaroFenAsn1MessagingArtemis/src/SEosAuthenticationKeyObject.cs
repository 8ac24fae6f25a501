/*
 * Holds an ASN.1 SEQUENCE of two required INTEGER fields, under tags [0] and [1]. Both are stored
 * as long, so they start at zero and are limited to the range of long. The coder reads the layout
 * from the cached static prepared data.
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
     * SEosAuthenticationKeyObject ::= SEQUENCE {
     *     keyId [0] INTEGER,
     *     flags [1] INTEGER
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Sequence(Name = "SEosAuthenticationKeyObject", IsSet = false)]
	public class SEosAuthenticationKeyObject : IASN1PreparedElement {
		
		/// <summary>
		/// Required tag [0] integer. No range check is made, so any long value, including a
		/// negative one, is accepted and passed to the coder.
		/// </summary>
		private long keyId_;
		
		[ASN1Element(Name = "keyId", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public long KeyId {
			get {
				return keyId_;
			}
			set {
				this.keyId_ = value;
			}
		}
		
		private long flags_;
		
		[ASN1Element(Name = "flags", IsOptional = false, HasTag = true, Tag = 1, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public long Flags {
			get {
				return flags_;
			}
			set {
				this.flags_ = value;
			}
		}
		
		public void initWithDefaults() {
			
		}
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(SEosAuthenticationKeyObject));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
