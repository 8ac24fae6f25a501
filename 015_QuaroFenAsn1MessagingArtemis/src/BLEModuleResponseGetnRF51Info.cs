/*
 * Maps an ASN.1 SEQUENCE with one OCTET STRING field, tagged 0 and not marked optional, that
 * carries the RAM size as raw bytes rather than an INTEGER.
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
     * BLEModuleResponseGetnRF51Info ::= SEQUENCE {
     *     ramSizekB [0] OCTET STRING
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Sequence(Name = "BLEModuleResponseGetnRF51Info", IsSet = false)]
	public class BLEModuleResponseGetnRF51Info : IASN1PreparedElement {
		
		/// <summary>
		/// Null until set or decoded, with no declared length, so turning these bytes into a number
		/// is left to the caller.
		/// </summary>
		private byte[] ramSizekB_;
		
		[ASN1Element(Name = "ramSizekB", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		[ASN1OctetString(Name = "")]
		public byte[] RamSizekB {
			get {
				return ramSizekB_;
			}
			set {
				this.ramSizekB_ = value;
			}
		}
		
		public void initWithDefaults() {
			
		}
		
		/// <summary>
		/// Built once per type and reused.
		/// </summary>
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(BLEModuleResponseGetnRF51Info));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
