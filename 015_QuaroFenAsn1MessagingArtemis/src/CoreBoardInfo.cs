/*
 * Pairs a board revision and a board type in an ASN.1 SEQUENCE, tagged [0] and [1]; both are
 * required, so neither has a presence flag or an is...Present method.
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
     * CoreBoardInfo ::= SEQUENCE {
     *     boardRev [0] CoreBoardRev,
     *     boardType [1] CoreBoardType
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Sequence(Name = "CoreBoardInfo", IsSet = false)]
	public class CoreBoardInfo : IASN1PreparedElement {
		
		private CoreBoardRev boardRev_;
		
		[ASN1Element(Name = "boardRev", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		public CoreBoardRev BoardRev {
			get {
				return boardRev_;
			}
			// No null check; the value is stored exactly as given.
			set {
				this.boardRev_ = value;
			}
		}
		
		private CoreBoardType boardType_;
		
		[ASN1Element(Name = "boardType", IsOptional = false, HasTag = true, Tag = 1, HasDefaultValue = false)]
		public CoreBoardType BoardType {
			get {
				return boardType_;
			}
			set {
				this.boardType_ = value;
			}
		}
		
		/// <summary>
		/// Does not create BoardRev or BoardType; both stay unset until assigned.
		/// </summary>
		public void initWithDefaults() {
			
		}
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(CoreBoardInfo));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
