/*
 * Holds one value of the ASN.1 ENUMERATED type CoreVersionInfo uses as coreCPUType. The coder
 * reads and writes Value, guided by the ASN1Enum attribute and the shared prepared data.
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
     * CoreCPUType ::= ENUMERATED {
     *     IDS_R8_ARTEMIS_SAM_SAMA5(0),
     *     IDS_R8_ARTEMIS_CPU_IMX233(1),
     *     IDS_R8_ARTEMIS_SAM_5L(2),
     *     MCF5272(3),
     *     PIC32MX675F512(4),
     *     XMEGAA4U(5),
     *     MCF51QM128(6),
     *     atsamg55b(7)
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Enum(Name = "CoreCPUType")]
	public class CoreCPUType : IASN1PreparedElement {
		/// <summary>
		/// There are eight items, tagged 0 through 7, and each C# value matches its ASN1EnumItem
		/// Tag. Keep the two equal and unique if items are added.
		/// </summary>
		public enum EnumType {
			[ASN1EnumItem(Name = "IDS_R8_ARTEMIS_SAM_SAMA5", HasTag = true, Tag = 0)]
			IDS_R8_ARTEMIS_SAM_SAMA5 = 0,
			[ASN1EnumItem(Name = "IDS_R8_ARTEMIS_CPU_IMX233", HasTag = true, Tag = 1)]
			IDS_R8_ARTEMIS_CPU_IMX233 = 1,
			[ASN1EnumItem(Name = "IDS_R8_ARTEMIS_SAM_5L", HasTag = true, Tag = 2)]
			IDS_R8_ARTEMIS_SAM_5L = 2,
			[ASN1EnumItem(Name = "MCF5272", HasTag = true, Tag = 3)]
			MCF5272 = 3,
			[ASN1EnumItem(Name = "PIC32MX675F512", HasTag = true, Tag = 4)]
			PIC32MX675F512 = 4,
			[ASN1EnumItem(Name = "XMEGAA4U", HasTag = true, Tag = 5)]
			XMEGAA4U = 5,
			[ASN1EnumItem(Name = "MCF51QM128", HasTag = true, Tag = 6)]
			MCF51QM128 = 6,
			[ASN1EnumItem(Name = "atsamg55b", HasTag = true, Tag = 7)]
			atsamg55b = 7
		}
		
		/// <summary>
		/// Defaults to the zero member, IDS_R8_ARTEMIS_SAM_SAMA5, because initWithDefaults assigns
		/// nothing.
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
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(CoreCPUType));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
