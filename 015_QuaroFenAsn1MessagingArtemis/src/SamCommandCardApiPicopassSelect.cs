/*
 * Holds two mandatory integers, bookNumber at tag 0 and pageNumber at tag 1, as an ASN.1 SEQUENCE.
 * It is the tag 0 alternative of SamCommandCardApiPicopass.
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
     * SamCommandCardApiPicopassSelect ::= SEQUENCE {
     *     bookNumber [0] INTEGER,
     *     pageNumber [1] INTEGER
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Sequence(Name = "SamCommandCardApiPicopassSelect", IsSet = false)]
	public class SamCommandCardApiPicopassSelect : IASN1PreparedElement {
		
		/// <summary>
		/// Both numbers default to 0 and accept any long value; no range is checked in this class.
		/// </summary>
		private long bookNumber_;
		
		[ASN1Element(Name = "bookNumber", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public long BookNumber {
			get {
				return bookNumber_;
			}
			set {
				this.bookNumber_ = value;
			}
		}
		
		private long pageNumber_;
		
		[ASN1Element(Name = "pageNumber", IsOptional = false, HasTag = true, Tag = 1, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public long PageNumber {
			get {
				return pageNumber_;
			}
			set {
				this.pageNumber_ = value;
			}
		}
		
		public void initWithDefaults() {
			
		}
		
		/// <summary>
		/// Built once for the type and shared by every instance, whatever their field values.
		/// </summary>
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(SamCommandCardApiPicopassSelect));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
