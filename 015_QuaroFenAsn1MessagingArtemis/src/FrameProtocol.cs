/*
 * Wraps an ASN.1 ENUMERATED of 57 frame protocol names in the nested EnumType, exposed through a
 * single Value property that the coder reads and writes. Each member's ASN1EnumItem tag equals its
 * C# value, and the values run from 0 through 56 without gaps. Each attribute Name equals the
 * member name. Beyond this mapping and the shared prepared data, the class has no logic.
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
     * FrameProtocol ::= ENUMERATED {
     *     iso14443A(0),
     *     USB(1),
     *     iso15693(2),
     *     ISO14443_B(3),
     *     ble(4),
     *     felica(5),
     *     PIVClass(6),
     *     Apdu(7),
     *     hidmobileaccess(8),
     *     picopass(9),
     *     ISO15(10),
     *     T(11),
     *     DESFire(12),
     *     DESFireEV1(13),
     *     Secure_ChUID(14),
     *     iClass(15),
     *     iClassBio(16),
     *     ElbetoProx(17),
     *     MifareUltralight(18),
     *     MifareUltralightC(19),
     *     MifareUltralightEV1(20),
     *     MifareClassic(21),
     *     MifarePlus(22),
     *     Unknown_14(23),
     *     SDMD(24),
     *     ProxCard2(25),
     *     CasiRusco(26),
     *     Viking(27),
     *     Sokymat(28),
     *     GProxII(29),
     *     ElbeTo(30),
     *     iClass_CCM(31),
     *     iClassHandler(32),
     *     iClassPicopass(33),
     *     MAGSTRIPE(34),
     *     Unify(35),
     *     MAGSTRIPE_TICKET_PROCESSING(36),
     *     CT(37),
     *     MagStripe(38),
     *     AUTO(39),
     *     A14(40),
     *     A4(41),
     *     A16(42),
     *     VF(43),
     *     ISO14443_DM_TAG(44),
     *     m756(45),
     *     OSS_NFC_HCE_Protocol(46),
     *     Mifare_Classic_Protocol(47),
     *     Mifare_DESFire_Protocol(48),
     *     Mifare_Plus_Protocol(49),
     *     ISO14443_4_Protocol(50),
     *     OCR_Protocol(51),
     *     DesfireMf3ICD40RF(52),
     *     PROTOCOL_ISO14443_3A(53),
     *     PROTOCOL_ISO14443_3B(54),
     *     PICOPASS_CONTACTLESS(55),
     *     _11b(56)
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Enum(Name = "FrameProtocol")]
	public class FrameProtocol : IASN1PreparedElement {
		/// <summary>
		/// The numeric value of each member is what is encoded. Reordering, renumbering or removing
		/// a member changes how existing encoded values decode. A new member would take the next
		/// value, 57, with a matching Tag.
		/// </summary>
		public enum EnumType {
			/// <summary>
			/// iso14443A is 0, so a new FrameProtocol whose Value was never assigned reports
			/// iso14443A.
			/// </summary>
			[ASN1EnumItem(Name = "iso14443A", HasTag = true, Tag = 0)]
			iso14443A = 0,
			[ASN1EnumItem(Name = "USB", HasTag = true, Tag = 1)]
			USB = 1,
			[ASN1EnumItem(Name = "iso15693", HasTag = true, Tag = 2)]
			iso15693 = 2,
			[ASN1EnumItem(Name = "ISO14443_B", HasTag = true, Tag = 3)]
			ISO14443_B = 3,
			[ASN1EnumItem(Name = "ble", HasTag = true, Tag = 4)]
			ble = 4,
			[ASN1EnumItem(Name = "felica", HasTag = true, Tag = 5)]
			felica = 5,
			[ASN1EnumItem(Name = "PIVClass", HasTag = true, Tag = 6)]
			PIVClass = 6,
			[ASN1EnumItem(Name = "Apdu", HasTag = true, Tag = 7)]
			Apdu = 7,
			[ASN1EnumItem(Name = "hidmobileaccess", HasTag = true, Tag = 8)]
			hidmobileaccess = 8,
			[ASN1EnumItem(Name = "picopass", HasTag = true, Tag = 9)]
			picopass = 9,
			[ASN1EnumItem(Name = "ISO15", HasTag = true, Tag = 10)]
			ISO15 = 10,
			[ASN1EnumItem(Name = "T", HasTag = true, Tag = 11)]
			T = 11,
			[ASN1EnumItem(Name = "DESFire", HasTag = true, Tag = 12)]
			DESFire = 12,
			[ASN1EnumItem(Name = "DESFireEV1", HasTag = true, Tag = 13)]
			DESFireEV1 = 13,
			[ASN1EnumItem(Name = "Secure_ChUID", HasTag = true, Tag = 14)]
			Secure_ChUID = 14,
			[ASN1EnumItem(Name = "iClass", HasTag = true, Tag = 15)]
			iClass = 15,
			[ASN1EnumItem(Name = "iClassBio", HasTag = true, Tag = 16)]
			iClassBio = 16,
			[ASN1EnumItem(Name = "ElbetoProx", HasTag = true, Tag = 17)]
			ElbetoProx = 17,
			[ASN1EnumItem(Name = "MifareUltralight", HasTag = true, Tag = 18)]
			MifareUltralight = 18,
			[ASN1EnumItem(Name = "MifareUltralightC", HasTag = true, Tag = 19)]
			MifareUltralightC = 19,
			[ASN1EnumItem(Name = "MifareUltralightEV1", HasTag = true, Tag = 20)]
			MifareUltralightEV1 = 20,
			[ASN1EnumItem(Name = "MifareClassic", HasTag = true, Tag = 21)]
			MifareClassic = 21,
			[ASN1EnumItem(Name = "MifarePlus", HasTag = true, Tag = 22)]
			MifarePlus = 22,
			/// <summary>
			/// Names such as Unknown_14 are kept exactly as written because the attribute Name must
			/// match the schema.
			/// </summary>
			[ASN1EnumItem(Name = "Unknown_14", HasTag = true, Tag = 23)]
			Unknown_14 = 23,
			[ASN1EnumItem(Name = "SDMD", HasTag = true, Tag = 24)]
			SDMD = 24,
			[ASN1EnumItem(Name = "ProxCard2", HasTag = true, Tag = 25)]
			ProxCard2 = 25,
			[ASN1EnumItem(Name = "CasiRusco", HasTag = true, Tag = 26)]
			CasiRusco = 26,
			[ASN1EnumItem(Name = "Viking", HasTag = true, Tag = 27)]
			Viking = 27,
			[ASN1EnumItem(Name = "Sokymat", HasTag = true, Tag = 28)]
			Sokymat = 28,
			[ASN1EnumItem(Name = "GProxII", HasTag = true, Tag = 29)]
			GProxII = 29,
			[ASN1EnumItem(Name = "ElbeTo", HasTag = true, Tag = 30)]
			ElbeTo = 30,
			[ASN1EnumItem(Name = "iClass_CCM", HasTag = true, Tag = 31)]
			iClass_CCM = 31,
			[ASN1EnumItem(Name = "iClassHandler", HasTag = true, Tag = 32)]
			iClassHandler = 32,
			[ASN1EnumItem(Name = "iClassPicopass", HasTag = true, Tag = 33)]
			iClassPicopass = 33,
			/// <summary>
			/// MAGSTRIPE (34) and MagStripe (38) are separate members with different values. C#
			/// names are case-sensitive, so both compile side by side.
			/// </summary>
			[ASN1EnumItem(Name = "MAGSTRIPE", HasTag = true, Tag = 34)]
			MAGSTRIPE = 34,
			[ASN1EnumItem(Name = "Unify", HasTag = true, Tag = 35)]
			Unify = 35,
			[ASN1EnumItem(Name = "MAGSTRIPE_TICKET_PROCESSING", HasTag = true, Tag = 36)]
			MAGSTRIPE_TICKET_PROCESSING = 36,
			[ASN1EnumItem(Name = "CT", HasTag = true, Tag = 37)]
			CT = 37,
			[ASN1EnumItem(Name = "MagStripe", HasTag = true, Tag = 38)]
			MagStripe = 38,
			[ASN1EnumItem(Name = "AUTO", HasTag = true, Tag = 39)]
			AUTO = 39,
			[ASN1EnumItem(Name = "A14", HasTag = true, Tag = 40)]
			A14 = 40,
			[ASN1EnumItem(Name = "A4", HasTag = true, Tag = 41)]
			A4 = 41,
			[ASN1EnumItem(Name = "A16", HasTag = true, Tag = 42)]
			A16 = 42,
			[ASN1EnumItem(Name = "VF", HasTag = true, Tag = 43)]
			VF = 43,
			[ASN1EnumItem(Name = "ISO14443_DM_TAG", HasTag = true, Tag = 44)]
			ISO14443_DM_TAG = 44,
			[ASN1EnumItem(Name = "m756", HasTag = true, Tag = 45)]
			m756 = 45,
			[ASN1EnumItem(Name = "OSS_NFC_HCE_Protocol", HasTag = true, Tag = 46)]
			OSS_NFC_HCE_Protocol = 46,
			[ASN1EnumItem(Name = "Mifare_Classic_Protocol", HasTag = true, Tag = 47)]
			Mifare_Classic_Protocol = 47,
			[ASN1EnumItem(Name = "Mifare_DESFire_Protocol", HasTag = true, Tag = 48)]
			Mifare_DESFire_Protocol = 48,
			[ASN1EnumItem(Name = "Mifare_Plus_Protocol", HasTag = true, Tag = 49)]
			Mifare_Plus_Protocol = 49,
			[ASN1EnumItem(Name = "ISO14443_4_Protocol", HasTag = true, Tag = 50)]
			ISO14443_4_Protocol = 50,
			[ASN1EnumItem(Name = "OCR_Protocol", HasTag = true, Tag = 51)]
			OCR_Protocol = 51,
			[ASN1EnumItem(Name = "DesfireMf3ICD40RF", HasTag = true, Tag = 52)]
			DesfireMf3ICD40RF = 52,
			[ASN1EnumItem(Name = "PROTOCOL_ISO14443_3A", HasTag = true, Tag = 53)]
			PROTOCOL_ISO14443_3A = 53,
			[ASN1EnumItem(Name = "PROTOCOL_ISO14443_3B", HasTag = true, Tag = 54)]
			PROTOCOL_ISO14443_3B = 54,
			[ASN1EnumItem(Name = "PICOPASS_CONTACTLESS", HasTag = true, Tag = 55)]
			PICOPASS_CONTACTLESS = 55,
			/// <summary>
			/// The leading underscore is needed because a C# identifier cannot begin with a digit.
			/// This is the last member, at 56.
			/// </summary>
			[ASN1EnumItem(Name = "_11b", HasTag = true, Tag = 56)]
			_11b = 56
		}
		
		/// <summary>
		/// Any int cast to EnumType can be stored here, including values outside 0..56, because the
		/// setter does no range check.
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
		/// Built once per type from these attributes and shared by all instances, so changing an
		/// attribute affects every FrameProtocol.
		/// </summary>
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(FrameProtocol));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
