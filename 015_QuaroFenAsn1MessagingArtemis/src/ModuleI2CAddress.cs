/*
 * Wraps an ASN.1 ENUMERATED value with sixteen named items for the org.bn coders. Each EnumType
 * member carries an ASN1EnumItem attribute whose Name matches the member name and whose Tag equals
 * its numeric value, so the numbers run from 0 to 15 with no gaps. Callers read or set the member
 * through Value.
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
     * ModuleI2CAddress ::= ENUMERATED {
     *     Address_2E(0),
     *     NotPresent(1),
     *     _0x20(2),
     *     NotDetermined(3),
     *     IDS_R8_ARTEMIS_MODULE_I2C_ADDRESS__MODULE_BLE(4),
     *     NordicN2dic(5),
     *     NXP_A1006(6),
     *     NordicN2dicRf51822(7),
     *     Unknown(8),
     *     NordicN2dicRf52810(9),
     *     NordicN2dicRf52840(10),
     *     LM3532(11),
     *     AddrArtemisBleModule(12),
     *     LSE(13),
     *     reserved(14),
     *     Secure(15)
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Enum(Name = "ModuleI2CAddress")]
	public class ModuleI2CAddress : IASN1PreparedElement {
		/// <summary>
		/// When adding an item, keep the attribute's Tag equal to the member's numeric value, as
		/// every existing item does; for example, Secure is 15 with Tag 15.
		/// </summary>
		public enum EnumType {
			[ASN1EnumItem(Name = "Address_2E", HasTag = true, Tag = 0)]
			Address_2E = 0,
			[ASN1EnumItem(Name = "NotPresent", HasTag = true, Tag = 1)]
			NotPresent = 1,
			[ASN1EnumItem(Name = "_0x20", HasTag = true, Tag = 2)]
			_0x20 = 2,
			[ASN1EnumItem(Name = "NotDetermined", HasTag = true, Tag = 3)]
			NotDetermined = 3,
			[ASN1EnumItem(Name = "IDS_R8_ARTEMIS_MODULE_I2C_ADDRESS__MODULE_BLE", HasTag = true, Tag = 4)]
			IDS_R8_ARTEMIS_MODULE_I2C_ADDRESS__MODULE_BLE = 4,
			[ASN1EnumItem(Name = "NordicN2dic", HasTag = true, Tag = 5)]
			NordicN2dic = 5,
			[ASN1EnumItem(Name = "NXP_A1006", HasTag = true, Tag = 6)]
			NXP_A1006 = 6,
			[ASN1EnumItem(Name = "NordicN2dicRf51822", HasTag = true, Tag = 7)]
			NordicN2dicRf51822 = 7,
			[ASN1EnumItem(Name = "Unknown", HasTag = true, Tag = 8)]
			Unknown = 8,
			[ASN1EnumItem(Name = "NordicN2dicRf52810", HasTag = true, Tag = 9)]
			NordicN2dicRf52810 = 9,
			[ASN1EnumItem(Name = "NordicN2dicRf52840", HasTag = true, Tag = 10)]
			NordicN2dicRf52840 = 10,
			[ASN1EnumItem(Name = "LM3532", HasTag = true, Tag = 11)]
			LM3532 = 11,
			[ASN1EnumItem(Name = "AddrArtemisBleModule", HasTag = true, Tag = 12)]
			AddrArtemisBleModule = 12,
			[ASN1EnumItem(Name = "LSE", HasTag = true, Tag = 13)]
			LSE = 13,
			[ASN1EnumItem(Name = "reserved", HasTag = true, Tag = 14)]
			reserved = 14,
			[ASN1EnumItem(Name = "Secure", HasTag = true, Tag = 15)]
			Secure = 15
		}
		
		/// <summary>
		/// A new instance holds Address_2E, the member with value 0, until Value is set, because
		/// initWithDefaults does nothing.
		/// </summary>
		private EnumType val;
		
		/// <summary>
		/// The setter accepts any EnumType value without checking, including a cast number such as
		/// 20 that has no named member.
		/// </summary>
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
		/// Created once for the class and returned by PreparedData to every instance.
		/// </summary>
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(ModuleI2CAddress));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
