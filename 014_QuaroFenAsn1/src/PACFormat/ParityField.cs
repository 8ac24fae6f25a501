/*
 * Models the ASN.1 sequence ParityField: a BOOLEAN under tag [0], an INTEGER bit position under
 * tag [1] and a FieldLayout under tag [2]. It is the parity alternative of FieldType and only
 * carries these values; no parity is computed here.
 */
using System.Collections.Generic;

using org.bn;
using org.bn.attributes;
using org.bn.attributes.constraints;
using org.bn.coders;
using org.bn.types;

namespace QuaroFen.Asn1.PACFormat {
	/**
	 * <code>
     * ParityField ::= SEQUENCE {
     *     bitParity [0] BOOLEAN,
     *     bitPosition [1] INTEGER,
     *     layout [2] FieldLayout
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Sequence(Name = "ParityField", IsSet = false)]
	public class ParityField : IASN1PreparedElement {
		
		/// <summary>
		/// Takes the C# default false, so an instance never set still holds a value here.
		/// </summary>
		private bool bitParity_;
		
		[ASN1Element(Name = "bitParity", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		[ASN1Boolean(Name = "")]
		public bool BitParity {
			get {
				return bitParity_;
			}
			set {
				this.bitParity_ = value;
			}
		}
		
		/// <summary>
		/// Any long is stored; nothing here checks the position against Format.LengthInBits or the
		/// layout mask.
		/// </summary>
		private long bitPosition_;
		
		[ASN1Element(Name = "bitPosition", IsOptional = false, HasTag = true, Tag = 1, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public long BitPosition {
			get {
				return bitPosition_;
			}
			set {
				this.bitPosition_ = value;
			}
		}
		
		private FieldLayout layout_;
		
		[ASN1Element(Name = "layout", IsOptional = false, HasTag = true, Tag = 2, HasDefaultValue = false)]
		public FieldLayout Layout {
			get {
				return layout_;
			}
			set {
				this.layout_ = value;
			}
		}
		
		public void initWithDefaults() {
			
		}
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(ParityField));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
