/*
 * Wraps an ASN.1 ENUMERATED of six front-end CPU kinds numbered 0 to 5, with each item's tag equal
 * to its enum value, so the BinaryNotes coders convert directly between the wire number and
 * EnumType.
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
     * BLEFrontEndCPUType ::= ENUMERATED {
     *     NotSet(0),
     *     NRF51(1),
     *     NRF52(2),
     *     EX250KAPRIL(3),
     *     NotImplemented(4),
     *     ValO(5)
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Enum(Name = "BLEFrontEndCPUType")]
	public class BLEFrontEndCPUType : IASN1PreparedElement {
		public enum EnumType {
			[ASN1EnumItem(Name = "NotSet", HasTag = true, Tag = 0)]
			NotSet = 0,
			[ASN1EnumItem(Name = "NRF51", HasTag = true, Tag = 1)]
			NRF51 = 1,
			[ASN1EnumItem(Name = "NRF52", HasTag = true, Tag = 2)]
			NRF52 = 2,
			[ASN1EnumItem(Name = "EX250KAPRIL", HasTag = true, Tag = 3)]
			EX250KAPRIL = 3,
			[ASN1EnumItem(Name = "NotImplemented", HasTag = true, Tag = 4)]
			NotImplemented = 4,
			[ASN1EnumItem(Name = "ValO", HasTag = true, Tag = 5)]
			ValO = 5
		}
		
		/// <summary>
		/// Starts as NotSet, value 0, so an instance that is never assigned still encodes as a
		/// valid item.
		/// </summary>
		private EnumType val;
		
		public EnumType Value {
			get {
				return val;
			}
			set {
				val = value;
			}
		}
		
		public void initWithDefaults() {
			
		}
		
		/// <summary>
		/// Prepared once per type and shared, caching the attribute metadata the coders use.
		/// </summary>
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(BLEFrontEndCPUType));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
