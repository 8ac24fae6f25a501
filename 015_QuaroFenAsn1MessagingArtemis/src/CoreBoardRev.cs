/*
 * Enumerates core board revisions as an ASN.1 ENUMERATED type and wraps the chosen one in a small
 * class. EnumType maps each name to a C# constant, and the ASN1EnumItem attribute on each member
 * supplies the name and tag the coder uses. Value holds the selection with no validation, and
 * encoding relies on the static prepared data shared by all instances.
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
     * CoreBoardRev ::= ENUMERATED {
     *     SIGNO(0),
     *     IGE(1),
     *     Rev_A1(2),
     *     CoreBoardQuasar(3),
     *     CoreBoardGalaxy(4),
     *     RevE(5),
     *     RevF(6),
     *     RevFEureka(7),
     *     RevFStingray(8),
     *     CoreBoardPhantasia(9),
     *     CoreBoardPhantasia_87_2(10),
     *     CoreBoardPhantasia_87_3(11),
     *     CoreBoardPhantasia_87_4(12),
     *     Artemis2_0(13),
     *     Artemis1_0Dot6(14),
     *     Artemis1_0(15),
     *     Artemis0_5(16),
     *     Artemis0_6(17),
     *     Artemis0_8(18),
     *     Val1(19),
     *     Val2(20),
     *     Val3(21),
     *     Val4(22),
     *     Val5(23),
     *     Val6(24),
     *     Val7(25),
     *     Val8(26),
     *     Artemis3_3_V(27),
     *     Rev1(28),
     *     Rev2(29),
     *     Rev3(30),
     *     Rev4(31),
     *     Rev5(32),
     *     Eureka(33),
     *     Stingray(34),
     *     R05(35),
     *     R1_05hp(36),
     *     R1_05hp_v5(37),
     *     R2_00hp(38),
     *     st25r3916(39),
     *     amsControllerNrf52(40),
     *     amsControllerNrf52UWB(41),
     *     amsControllerNrf52UWB2EV2(42),
     *     E(43),
     *     M5(44),
     *     Rev6(45),
     *     Rev7(46),
     *     Rev8(47),
     *     one(48),
     *     IDS_R8_ARTEMIS_BOARD_REV_NFC_STD(49),
     *     IDS_R8_ARTEMIS_BOARD_REV_BLE_STD(50),
     *     IDS_R8_ARTEMIS_BOARD_REV_BLE_EUREKA(51),
     *     IDS_R8_ARTEMIS_BOARD_REV_BLE_STINGRAY(52),
     *     IDS_R8_ARTEMIS_BOARD_REV_NFC_EUREKA(53),
     *     IDS_R8_ARTEMIS_BOARD_REV_NFC_GARDEN(54),
     *     IDS_R8_ARTEMIS_BOARD_REV_NFC_QUARK(55),
     *     IDS_R8_ARTEMIS_BOARD_REV_NFC_STANDALONE(56),
     *     EV2(57),
     *     EV3(58),
     *     Indy_G5(59),
     *     Unsupported(60),
     *     R06(61),
     *     R08(62),
     *     MRDR3(63),
     *     MRDR2(64),
     *     MRDR1(65),
     *     _5(66),
     *     _6(67),
     *     RevE3(68),
     *     RevG(69),
     *     RevE0(70),
     *     RevC0(71),
     *     BR1v1(72),
     *     BR2v1(73),
     *     bcfaRENVARENWay5NPA(74),
     *     bcfaRENVARENWay5SBihex(75),
     *     _6700_18(76),
     *     SignoAB(77),
     *     Rev_L(78),
     *     Rev5_Artemis_X(79),
     *     Rev5_Artemis_W(80),
     *     r8_nfc(81),
     *     r8_ble(82)
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Enum(Name = "CoreBoardRev")]
	public class CoreBoardRev : IASN1PreparedElement {
		/// <summary>
		/// Backed by int, the default for a C# enum; members are listed in the order of their
		/// attribute tags, which run from 0 upward in steps of one to 82.
		/// </summary>
		public enum EnumType {
			/// <summary>
			/// Each member pairs an attribute carrying the ASN.1 name and tag with a C# constant;
			/// SIGNO has tag 0 and value 0, the value a new CoreBoardRev holds before Value is
			/// assigned.
			/// </summary>
			[ASN1EnumItem(Name = "SIGNO", HasTag = true, Tag = 0)]
			SIGNO = 0,
			/// <summary>
			/// Because each member states its value explicitly, moving lines around or inserting
			/// one in the middle leaves every existing constant unchanged.
			/// </summary>
			[ASN1EnumItem(Name = "IGE", HasTag = true, Tag = 1)]
			IGE = 1,
			/// <summary>
			/// The identifier and the attribute Name are separate strings; editing one leaves the
			/// other as it was.
			/// </summary>
			[ASN1EnumItem(Name = "Rev_A1", HasTag = true, Tag = 2)]
			Rev_A1 = 2,
			[ASN1EnumItem(Name = "CoreBoardQuasar", HasTag = true, Tag = 3)]
			CoreBoardQuasar = 3,
			[ASN1EnumItem(Name = "CoreBoardGalaxy", HasTag = true, Tag = 4)]
			CoreBoardGalaxy = 4,
			/// <summary>
			/// RevE has the value 5; the members E (43), RevE3 (68) and RevE0 (70) share letters
			/// with it but are separate constants.
			/// </summary>
			[ASN1EnumItem(Name = "RevE", HasTag = true, Tag = 5)]
			RevE = 5,
			[ASN1EnumItem(Name = "RevF", HasTag = true, Tag = 6)]
			RevF = 6,
			/// <summary>
			/// RevFEureka (7), Eureka (33), IDS_R8_ARTEMIS_BOARD_REV_BLE_EUREKA (51) and
			/// IDS_R8_ARTEMIS_BOARD_REV_NFC_EUREKA (53) are four distinct items, so a word in a
			/// name does not pick out a single constant.
			/// </summary>
			[ASN1EnumItem(Name = "RevFEureka", HasTag = true, Tag = 7)]
			RevFEureka = 7,
			/// <summary>
			/// Likewise RevFStingray (8), Stingray (34) and IDS_R8_ARTEMIS_BOARD_REV_BLE_STINGRAY
			/// (52) each keep their own constant.
			/// </summary>
			[ASN1EnumItem(Name = "RevFStingray", HasTag = true, Tag = 8)]
			RevFStingray = 8,
			[ASN1EnumItem(Name = "CoreBoardPhantasia", HasTag = true, Tag = 9)]
			CoreBoardPhantasia = 9,
			[ASN1EnumItem(Name = "CoreBoardPhantasia_87_2", HasTag = true, Tag = 10)]
			CoreBoardPhantasia_87_2 = 10,
			[ASN1EnumItem(Name = "CoreBoardPhantasia_87_3", HasTag = true, Tag = 11)]
			CoreBoardPhantasia_87_3 = 11,
			[ASN1EnumItem(Name = "CoreBoardPhantasia_87_4", HasTag = true, Tag = 12)]
			CoreBoardPhantasia_87_4 = 12,
			/// <summary>
			/// Constants do not follow the digits in the names: Artemis2_0 is 13, while Artemis0_5
			/// is 16.
			/// </summary>
			[ASN1EnumItem(Name = "Artemis2_0", HasTag = true, Tag = 13)]
			Artemis2_0 = 13,
			[ASN1EnumItem(Name = "Artemis1_0Dot6", HasTag = true, Tag = 14)]
			Artemis1_0Dot6 = 14,
			[ASN1EnumItem(Name = "Artemis1_0", HasTag = true, Tag = 15)]
			Artemis1_0 = 15,
			[ASN1EnumItem(Name = "Artemis0_5", HasTag = true, Tag = 16)]
			Artemis0_5 = 16,
			[ASN1EnumItem(Name = "Artemis0_6", HasTag = true, Tag = 17)]
			Artemis0_6 = 17,
			[ASN1EnumItem(Name = "Artemis0_8", HasTag = true, Tag = 18)]
			Artemis0_8 = 18,
			/// <summary>
			/// Val1 through Val8 take the consecutive values 19 to 26.
			/// </summary>
			[ASN1EnumItem(Name = "Val1", HasTag = true, Tag = 19)]
			Val1 = 19,
			[ASN1EnumItem(Name = "Val2", HasTag = true, Tag = 20)]
			Val2 = 20,
			[ASN1EnumItem(Name = "Val3", HasTag = true, Tag = 21)]
			Val3 = 21,
			[ASN1EnumItem(Name = "Val4", HasTag = true, Tag = 22)]
			Val4 = 22,
			[ASN1EnumItem(Name = "Val5", HasTag = true, Tag = 23)]
			Val5 = 23,
			[ASN1EnumItem(Name = "Val6", HasTag = true, Tag = 24)]
			Val6 = 24,
			[ASN1EnumItem(Name = "Val7", HasTag = true, Tag = 25)]
			Val7 = 25,
			[ASN1EnumItem(Name = "Val8", HasTag = true, Tag = 26)]
			Val8 = 26,
			[ASN1EnumItem(Name = "Artemis3_3_V", HasTag = true, Tag = 27)]
			Artemis3_3_V = 27,
			/// <summary>
			/// Rev1 to Rev4 are 28 to 31; Rev6, Rev7 and Rev8 appear much later as 45, 46 and 47.
			/// </summary>
			[ASN1EnumItem(Name = "Rev1", HasTag = true, Tag = 28)]
			Rev1 = 28,
			[ASN1EnumItem(Name = "Rev2", HasTag = true, Tag = 29)]
			Rev2 = 29,
			[ASN1EnumItem(Name = "Rev3", HasTag = true, Tag = 30)]
			Rev3 = 30,
			[ASN1EnumItem(Name = "Rev4", HasTag = true, Tag = 31)]
			Rev4 = 31,
			[ASN1EnumItem(Name = "Rev5", HasTag = true, Tag = 32)]
			Rev5 = RevE,
			[ASN1EnumItem(Name = "Eureka", HasTag = true, Tag = 33)]
			Eureka = 33,
			[ASN1EnumItem(Name = "Stingray", HasTag = true, Tag = 34)]
			Stingray = 34,
			[ASN1EnumItem(Name = "R05", HasTag = true, Tag = 35)]
			R05 = RevE,
			[ASN1EnumItem(Name = "R1_05hp", HasTag = true, Tag = 36)]
			R1_05hp = 36,
			[ASN1EnumItem(Name = "R1_05hp_v5", HasTag = true, Tag = 37)]
			R1_05hp_v5 = 37,
			[ASN1EnumItem(Name = "R2_00hp", HasTag = true, Tag = 38)]
			R2_00hp = 38,
			/// <summary>
			/// Lower-case identifiers such as st25r3916, amsControllerNrf52 and one are spelled the
			/// same way in the attribute Name, and C# identifiers are case-sensitive, so code must
			/// use this exact casing.
			/// </summary>
			[ASN1EnumItem(Name = "st25r3916", HasTag = true, Tag = 39)]
			st25r3916 = 39,
			[ASN1EnumItem(Name = "amsControllerNrf52", HasTag = true, Tag = 40)]
			amsControllerNrf52 = 40,
			[ASN1EnumItem(Name = "amsControllerNrf52UWB", HasTag = true, Tag = 41)]
			amsControllerNrf52UWB = 41,
			[ASN1EnumItem(Name = "amsControllerNrf52UWB2EV2", HasTag = true, Tag = 42)]
			amsControllerNrf52UWB2EV2 = 42,
			[ASN1EnumItem(Name = "E", HasTag = true, Tag = 43)]
			E = 43,
			[ASN1EnumItem(Name = "M5", HasTag = true, Tag = 44)]
			M5 = 44,
			[ASN1EnumItem(Name = "Rev6", HasTag = true, Tag = 45)]
			Rev6 = 45,
			[ASN1EnumItem(Name = "Rev7", HasTag = true, Tag = 46)]
			Rev7 = 46,
			[ASN1EnumItem(Name = "Rev8", HasTag = true, Tag = 47)]
			Rev8 = 47,
			[ASN1EnumItem(Name = "one", HasTag = true, Tag = 48)]
			one = 48,
			[ASN1EnumItem(Name = "IDS_R8_ARTEMIS_BOARD_REV_NFC_STD", HasTag = true, Tag = 49)]
			IDS_R8_ARTEMIS_BOARD_REV_NFC_STD = RevE,
			/// <summary>
			/// BLE_STD has the value 50, and the BLE and NFC variants that follow run from 51 to
			/// 56; the short r8_nfc (81) and r8_ble (82) at the end are separate constants.
			/// </summary>
			[ASN1EnumItem(Name = "IDS_R8_ARTEMIS_BOARD_REV_BLE_STD", HasTag = true, Tag = 50)]
			IDS_R8_ARTEMIS_BOARD_REV_BLE_STD = 50,
			[ASN1EnumItem(Name = "IDS_R8_ARTEMIS_BOARD_REV_BLE_EUREKA", HasTag = true, Tag = 51)]
			IDS_R8_ARTEMIS_BOARD_REV_BLE_EUREKA = 51,
			[ASN1EnumItem(Name = "IDS_R8_ARTEMIS_BOARD_REV_BLE_STINGRAY", HasTag = true, Tag = 52)]
			IDS_R8_ARTEMIS_BOARD_REV_BLE_STINGRAY = 52,
			[ASN1EnumItem(Name = "IDS_R8_ARTEMIS_BOARD_REV_NFC_EUREKA", HasTag = true, Tag = 53)]
			IDS_R8_ARTEMIS_BOARD_REV_NFC_EUREKA = 53,
			[ASN1EnumItem(Name = "IDS_R8_ARTEMIS_BOARD_REV_NFC_GARDEN", HasTag = true, Tag = 54)]
			IDS_R8_ARTEMIS_BOARD_REV_NFC_GARDEN = 54,
			[ASN1EnumItem(Name = "IDS_R8_ARTEMIS_BOARD_REV_NFC_QUARK", HasTag = true, Tag = 55)]
			IDS_R8_ARTEMIS_BOARD_REV_NFC_QUARK = 55,
			[ASN1EnumItem(Name = "IDS_R8_ARTEMIS_BOARD_REV_NFC_STANDALONE", HasTag = true, Tag = 56)]
			IDS_R8_ARTEMIS_BOARD_REV_NFC_STANDALONE = 56,
			[ASN1EnumItem(Name = "EV2", HasTag = true, Tag = 57)]
			EV2 = 57,
			[ASN1EnumItem(Name = "EV3", HasTag = true, Tag = 58)]
			EV3 = 58,
			[ASN1EnumItem(Name = "Indy_G5", HasTag = true, Tag = 59)]
			Indy_G5 = 59,
			/// <summary>
			/// Unsupported is an ordinary member with value 60; nothing in this class maps unknown
			/// numbers to it.
			/// </summary>
			[ASN1EnumItem(Name = "Unsupported", HasTag = true, Tag = 60)]
			Unsupported = 60,
			[ASN1EnumItem(Name = "R06", HasTag = true, Tag = 61)]
			R06 = 61,
			[ASN1EnumItem(Name = "R08", HasTag = true, Tag = 62)]
			R08 = 62,
			/// <summary>
			/// MRDR3, MRDR2 and MRDR1 run in descending name order against ascending values 63, 64
			/// and 65.
			/// </summary>
			[ASN1EnumItem(Name = "MRDR3", HasTag = true, Tag = 63)]
			MRDR3 = 63,
			[ASN1EnumItem(Name = "MRDR2", HasTag = true, Tag = 64)]
			MRDR2 = 64,
			[ASN1EnumItem(Name = "MRDR1", HasTag = true, Tag = 65)]
			MRDR1 = 65,
			[ASN1EnumItem(Name = "_5", HasTag = true, Tag = 66)]
			_5 = Rev5,
			[ASN1EnumItem(Name = "_6", HasTag = true, Tag = 67)]
			_6 = Rev6,
			[ASN1EnumItem(Name = "RevE3", HasTag = true, Tag = 68)]
			RevE3 = 68,
			[ASN1EnumItem(Name = "RevG", HasTag = true, Tag = 69)]
			RevG = 69,
			[ASN1EnumItem(Name = "RevE0", HasTag = true, Tag = 70)]
			RevE0 = 70,
			[ASN1EnumItem(Name = "RevC0", HasTag = true, Tag = 71)]
			RevC0 = 71,
			[ASN1EnumItem(Name = "BR1v1", HasTag = true, Tag = 72)]
			BR1v1 = 72,
			[ASN1EnumItem(Name = "BR2v1", HasTag = true, Tag = 73)]
			BR2v1 = 73,
			[ASN1EnumItem(Name = "bcfaRENVARENWay5NPA", HasTag = true, Tag = 74)]
			bcfaRENVARENWay5NPA = 74,
			[ASN1EnumItem(Name = "bcfaRENVARENWay5SBihex", HasTag = true, Tag = 75)]
			bcfaRENVARENWay5SBihex = 75,
			/// <summary>
			/// A C# identifier cannot begin with a digit, so this item starts with an underscore,
			/// and the attribute Name repeats it underscore included.
			/// </summary>
			[ASN1EnumItem(Name = "_6700_18", HasTag = true, Tag = 76)]
			_6700_18 = 76,
			[ASN1EnumItem(Name = "SignoAB", HasTag = true, Tag = 77)]
			SignoAB = 77,
			[ASN1EnumItem(Name = "Rev_L", HasTag = true, Tag = 78)]
			Rev_L = 78,
			[ASN1EnumItem(Name = "Rev5_Artemis_X", HasTag = true, Tag = 79)]
			Rev5_Artemis_X = 79,
			[ASN1EnumItem(Name = "Rev5_Artemis_W", HasTag = true, Tag = 80)]
			Rev5_Artemis_W = 80,
			[ASN1EnumItem(Name = "r8_nfc", HasTag = true, Tag = 81)]
			r8_nfc = 81,
			/// <summary>
			/// The last member has no trailing comma; a new item needs a comma here, its own
			/// ASN1EnumItem attribute and an explicit value, and the next tag after 82 is 83.
			/// </summary>
			[ASN1EnumItem(Name = "r8_ble", HasTag = true, Tag = 82)]
			r8_ble = 82
		}
		
		/// <summary>
		/// Starts at 0, which is SIGNO, until Value is set.
		/// </summary>
		private EnumType val;
		
		public EnumType Value {
			get {
				return val;
			}
			// C# lets any int be cast to EnumType, so Value may hold a number with no named
			// member, such as 200; the setter stores it without a check.
			set {
				val = value;
			}
		}
		
		/// <summary>
		/// Does nothing, so Value keeps whatever it holds; for a new instance that is SIGNO.
		/// </summary>
		public void initWithDefaults() {
			
		}
		
		/// <summary>
		/// Static and built once from typeof(CoreBoardRev) by the coder factory; every instance's
		/// PreparedData returns this same object.
		/// </summary>
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(CoreBoardRev));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
