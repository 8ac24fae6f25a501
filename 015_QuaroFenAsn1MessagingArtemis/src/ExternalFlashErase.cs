/*
 * Carries an erase request as an ASN.1 SEQUENCE of two required integers, minSection tagged [0]
 * and maxSection tagged [1], with the same shared prepared data used by the coder.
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
     * ExternalFlashErase ::= SEQUENCE {
     *     minSection [0] INTEGER,
     *     maxSection [1] INTEGER
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Sequence(Name = "ExternalFlashErase", IsSet = false)]
	public class ExternalFlashErase : IASN1PreparedElement {
		
		/// <summary>
		/// Int fields start at 0, so an instance whose bounds are never set encodes both as zero.
		/// The setters accept any 32-bit value, and nothing here compares the two bounds.
		/// </summary>
		private int minSection_;
		
		[ASN1Element(Name = "minSection", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public int MinSection {
			get {
				return minSection_;
			}
			set {
				this.minSection_ = value;
			}
		}
		
		private int maxSection_;
		
		[ASN1Element(Name = "maxSection", IsOptional = false, HasTag = true, Tag = 1, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public int MaxSection {
			get {
				return maxSection_;
			}
			set {
				this.maxSection_ = value;
			}
		}
		
		public void initWithDefaults() {
			
		}
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(ExternalFlashErase));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
