/*
 * Wraps a single mandatory INTEGER block number at tag 0 as an ASN.1 SEQUENCE.
 * SamCommandCardApiPicopass uses this type for both its tag 2 and tag 3 alternatives, so one shape
 * serves both reads.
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
     * SamCommandCardApiPicopassReadBlock ::= SEQUENCE {
     *     blockNumber [0] INTEGER
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Sequence(Name = "SamCommandCardApiPicopassReadBlock", IsSet = false)]
	public class SamCommandCardApiPicopassReadBlock : IASN1PreparedElement {
		
		/// <summary>
		/// Starts at 0 until set; it is a long, and no range limit is enforced here.
		/// </summary>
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
		
		public void initWithDefaults() {
			
		}
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(SamCommandCardApiPicopassReadBlock));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
