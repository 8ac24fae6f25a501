/*
 * Holds one value of the ASN.1 ENUMERATED type CoreBoardType for the org.bn coders. The ASN1Enum
 * attribute marks the class as an enumeration, and the coder reads or writes the Value property.
 * The nested EnumType lists the thirteen allowed items, and the static prepared data gives the
 * coder the type's reflected layout.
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
     * CoreBoardType ::= ENUMERATED {
     *     PAC(0),
     *     Other(1),
     *     v1(2),
     *     print(3),
     *     FlexD(4),
     *     M5(5),
     *     IDS_R8_ARTEMIS_BOARD_TYPE_BLE(6),
     *     IDS_R8_ARTEMIS_BOARD_TYPE_NFC(7),
     *     Util(8),
     *     BlackBerry(9),
     *     reader5xx(10),
     *     Radionix(11),
     *     OEM(12)
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Enum(Name = "CoreBoardType")]
	public class CoreBoardType : IASN1PreparedElement {
		/// <summary>
		/// Each member's C# value equals the Tag on its ASN1EnumItem, running 0 through 12 without
		/// gaps. When adding an item, keep the two numbers equal and unique, since both identify
		/// the same item.
		/// </summary>
		public enum EnumType {
			[ASN1EnumItem(Name = "PAC", HasTag = true, Tag = 0)]
			PAC = 0,
			[ASN1EnumItem(Name = "Other", HasTag = true, Tag = 1)]
			Other = 1,
			[ASN1EnumItem(Name = "v1", HasTag = true, Tag = 2)]
			v1 = 2,
			[ASN1EnumItem(Name = "print", HasTag = true, Tag = 3)]
			print = 3,
			[ASN1EnumItem(Name = "FlexD", HasTag = true, Tag = 4)]
			FlexD = 4,
			[ASN1EnumItem(Name = "M5", HasTag = true, Tag = 5)]
			M5 = 5,
			[ASN1EnumItem(Name = "IDS_R8_ARTEMIS_BOARD_TYPE_BLE", HasTag = true, Tag = 6)]
			IDS_R8_ARTEMIS_BOARD_TYPE_BLE = 6,
			[ASN1EnumItem(Name = "IDS_R8_ARTEMIS_BOARD_TYPE_NFC", HasTag = true, Tag = 7)]
			IDS_R8_ARTEMIS_BOARD_TYPE_NFC = 7,
			[ASN1EnumItem(Name = "Util", HasTag = true, Tag = 8)]
			Util = 8,
			[ASN1EnumItem(Name = "BlackBerry", HasTag = true, Tag = 9)]
			BlackBerry = 9,
			[ASN1EnumItem(Name = "reader5xx", HasTag = true, Tag = 10)]
			reader5xx = 10,
			[ASN1EnumItem(Name = "Radionix", HasTag = true, Tag = 11)]
			Radionix = 11,
			[ASN1EnumItem(Name = "OEM", HasTag = true, Tag = 12)]
			OEM = 12
		}
		
		/// <summary>
		/// Starts as the enum's zero value, PAC, because initWithDefaults sets nothing.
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
		/// Built once for the type when the class is first used, then shared by every instance
		/// through PreparedData.
		/// </summary>
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(CoreBoardType));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
