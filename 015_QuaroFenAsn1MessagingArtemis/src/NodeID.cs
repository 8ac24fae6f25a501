/*
 * Maps the ASN.1 ENUMERATED NodeID onto a C# enum for the org.bn coders and adds one derived text
 * constant. EnumType has 52 members: values 0 through 50 run without gaps, and then DisplaySam
 * jumps to 68. Each member's ASN1EnumItem repeats the member's name and uses its numeric value as
 * the Tag. Value holds the selected member, the shared preparedData gives the coders the type's
 * metadata, and TransportLayer turns the member none into hex text.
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
     * NodeID ::= ENUMERATED {
     *     KSE(0),
     *     Core(1),
     *     Host(2),
     *     sam(3),
     *     DotNetAdministration(4),
     *     MobileSeosGravityModule(5),
     *     Smartcard_Readerapp_Reader(6),
     *     Smartcard_Readerapp_SAM(7),
     *     endpoint(8),
     *     _default(9),
     *     Mobile(10),
     *     ANDROID(11),
     *     Reader(12),
     *     Display(13),
     *     I2CExternal(14),
     *     SmartModule(15),
     *     SecurityAndCommunication(16),
     *     OsdpModule(17),
     *     OemPinger(18),
     *     UhfModule(19),
     *     HfBacklight(20),
     *     VisualIndicator(21),
     *     network(22),
     *     sec(23),
     *     BleModule(24),
     *     controller(25),
     *     CryptographicCoprocessor2(26),
     *     ipcNodeIdPrimarySam(27),
     *     ipcNodeIdExternalApplicationA(28),
     *     ipcNodeIdBioMetricInterface(29),
     *     ipcNodeIdMagStripeInterface(30),
     *     ipcNodeIdNull(31),
     *     ipcNodeIdPrimaryContactInterface(32),
     *     ipcNodeIdSideCarModule(33),
     *     ipcNodeIdTempSensorInterface(34),
     *     ipcNodeIdDirectAccessI2CA(35),
     *     CoreRuntime(36),
     *     store(37),
     *     none(38),
     *     NID_1_Host_0(39),
     *     NID1_SE_S_SEC_Processor_1(40),
     *     HF(41),
     *     APP(42),
     *     ModuleI2cNode(43),
     *     AlienLabSmartModuleCommandNib(44),
     *     PROGRAMMER(45),
     *     UI(46),
     *     SamToApplication(47),
     *     SAM_RESPONSE_INTERPRETER(48),
     *     INTERPRETER(49),
     *     TagPlatform_securityAssociationModule(50),
     *     DisplaySam(68)
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Enum(Name = "NodeID")]
	public class NodeID : IASN1PreparedElement {
		/// <summary>
		/// Tag and numeric value agree for every member, so casting a member to int gives the
		/// number its Tag declares. Keep the two in step when adding a member.
		/// </summary>
		public enum EnumType {
			[ASN1EnumItem(Name = "KSE", HasTag = true, Tag = 0)]
			KSE = 0,
			[ASN1EnumItem(Name = "Core", HasTag = true, Tag = 1)]
			Core = 1,
			[ASN1EnumItem(Name = "Host", HasTag = true, Tag = 2)]
			Host = 2,
			[ASN1EnumItem(Name = "sam", HasTag = true, Tag = 3)]
			sam = 3,
			[ASN1EnumItem(Name = "DotNetAdministration", HasTag = true, Tag = 4)]
			DotNetAdministration = 4,
			[ASN1EnumItem(Name = "MobileSeosGravityModule", HasTag = true, Tag = 5)]
			MobileSeosGravityModule = 5,
			[ASN1EnumItem(Name = "Smartcard_Readerapp_Reader", HasTag = true, Tag = 6)]
			Smartcard_Readerapp_Reader = 6,
			[ASN1EnumItem(Name = "Smartcard_Readerapp_SAM", HasTag = true, Tag = 7)]
			Smartcard_Readerapp_SAM = 7,
			[ASN1EnumItem(Name = "endpoint", HasTag = true, Tag = 8)]
			endpoint = 8,
			/// <summary>
			/// Named _default because default is a C# keyword and cannot be used as a plain member
			/// name.
			/// </summary>
			[ASN1EnumItem(Name = "_default", HasTag = true, Tag = 9)]
			_default = 9,
			[ASN1EnumItem(Name = "Mobile", HasTag = true, Tag = 10)]
			Mobile = 10,
			[ASN1EnumItem(Name = "ANDROID", HasTag = true, Tag = 11)]
			ANDROID = 11,
			[ASN1EnumItem(Name = "Reader", HasTag = true, Tag = 12)]
			Reader = 12,
			[ASN1EnumItem(Name = "Display", HasTag = true, Tag = 13)]
			Display = 13,
			[ASN1EnumItem(Name = "I2CExternal", HasTag = true, Tag = 14)]
			I2CExternal = 14,
			[ASN1EnumItem(Name = "SmartModule", HasTag = true, Tag = 15)]
			SmartModule = 15,
			[ASN1EnumItem(Name = "SecurityAndCommunication", HasTag = true, Tag = 16)]
			SecurityAndCommunication = 16,
			[ASN1EnumItem(Name = "OsdpModule", HasTag = true, Tag = 17)]
			OsdpModule = 17,
			[ASN1EnumItem(Name = "OemPinger", HasTag = true, Tag = 18)]
			OemPinger = 18,
			[ASN1EnumItem(Name = "UhfModule", HasTag = true, Tag = 19)]
			UhfModule = 19,
			[ASN1EnumItem(Name = "HfBacklight", HasTag = true, Tag = 20)]
			HfBacklight = 20,
			[ASN1EnumItem(Name = "VisualIndicator", HasTag = true, Tag = 21)]
			VisualIndicator = 21,
			[ASN1EnumItem(Name = "network", HasTag = true, Tag = 22)]
			network = 22,
			[ASN1EnumItem(Name = "sec", HasTag = true, Tag = 23)]
			sec = 23,
			[ASN1EnumItem(Name = "BleModule", HasTag = true, Tag = 24)]
			BleModule = 24,
			[ASN1EnumItem(Name = "controller", HasTag = true, Tag = 25)]
			controller = 25,
			[ASN1EnumItem(Name = "CryptographicCoprocessor2", HasTag = true, Tag = 26)]
			CryptographicCoprocessor2 = 26,
			/// <summary>
			/// Members 27 to 35 share one prefix. Like the rest, each one's Tag equals its value;
			/// for example, ipcNodeIdPrimarySam is 27 with Tag 27.
			/// </summary>
			[ASN1EnumItem(Name = "ipcNodeIdPrimarySam", HasTag = true, Tag = 27)]
			ipcNodeIdPrimarySam = 27,
			[ASN1EnumItem(Name = "ipcNodeIdExternalApplicationA", HasTag = true, Tag = 28)]
			ipcNodeIdExternalApplicationA = 28,
			[ASN1EnumItem(Name = "ipcNodeIdBioMetricInterface", HasTag = true, Tag = 29)]
			ipcNodeIdBioMetricInterface = 29,
			[ASN1EnumItem(Name = "ipcNodeIdMagStripeInterface", HasTag = true, Tag = 30)]
			ipcNodeIdMagStripeInterface = 30,
			/// <summary>
			/// ipcNodeIdNull, at 31, is a separate member from none, at 38, and only none feeds
			/// TransportLayer.
			/// </summary>
			[ASN1EnumItem(Name = "ipcNodeIdNull", HasTag = true, Tag = 31)]
			ipcNodeIdNull = 31,
			[ASN1EnumItem(Name = "ipcNodeIdPrimaryContactInterface", HasTag = true, Tag = 32)]
			ipcNodeIdPrimaryContactInterface = 32,
			[ASN1EnumItem(Name = "ipcNodeIdSideCarModule", HasTag = true, Tag = 33)]
			ipcNodeIdSideCarModule = 33,
			[ASN1EnumItem(Name = "ipcNodeIdTempSensorInterface", HasTag = true, Tag = 34)]
			ipcNodeIdTempSensorInterface = 34,
			[ASN1EnumItem(Name = "ipcNodeIdDirectAccessI2CA", HasTag = true, Tag = 35)]
			ipcNodeIdDirectAccessI2CA = 35,
			[ASN1EnumItem(Name = "CoreRuntime", HasTag = true, Tag = 36)]
			CoreRuntime = 36,
			[ASN1EnumItem(Name = "store", HasTag = true, Tag = 37)]
			store = 37,
			/// <summary>
			/// TransportLayer is derived from this member. Its value, 38, is rendered by
			/// ToString("X2") as "26", so changing the value changes that text. The format pads to
			/// at least two uppercase hex digits: Core, at 1, would give "01", and DisplaySam, at
			/// 68, would give "44".
			/// </summary>
			[ASN1EnumItem(Name = "none", HasTag = true, Tag = 38)]
			none = 38,
			[ASN1EnumItem(Name = "NID_1_Host_0", HasTag = true, Tag = 39)]
			NID_1_Host_0 = 39,
			[ASN1EnumItem(Name = "NID1_SE_S_SEC_Processor_1", HasTag = true, Tag = 40)]
			NID1_SE_S_SEC_Processor_1 = 40,
			[ASN1EnumItem(Name = "HF", HasTag = true, Tag = 41)]
			HF = 41,
			[ASN1EnumItem(Name = "APP", HasTag = true, Tag = 42)]
			APP = 42,
			[ASN1EnumItem(Name = "ModuleI2cNode", HasTag = true, Tag = 43)]
			ModuleI2cNode = 43,
			[ASN1EnumItem(Name = "AlienLabSmartModuleCommandNib", HasTag = true, Tag = 44)]
			AlienLabSmartModuleCommandNib = 44,
			[ASN1EnumItem(Name = "PROGRAMMER", HasTag = true, Tag = 45)]
			PROGRAMMER = 45,
			[ASN1EnumItem(Name = "UI", HasTag = true, Tag = 46)]
			UI = 46,
			[ASN1EnumItem(Name = "SamToApplication", HasTag = true, Tag = 47)]
			SamToApplication = 47,
			[ASN1EnumItem(Name = "SAM_RESPONSE_INTERPRETER", HasTag = true, Tag = 48)]
			SAM_RESPONSE_INTERPRETER = 48,
			[ASN1EnumItem(Name = "INTERPRETER", HasTag = true, Tag = 49)]
			INTERPRETER = 49,
			/// <summary>
			/// This member, at 50, ends the unbroken run that starts with KSE at 0.
			/// </summary>
			[ASN1EnumItem(Name = "TagPlatform_securityAssociationModule", HasTag = true, Tag = 50)]
			TagPlatform_securityAssociationModule = 50,
			/// <summary>
			/// Breaks the run. Values 51 to 67 have no member, so casting one of those numbers to
			/// EnumType gives a value with no name.
			/// </summary>
			[ASN1EnumItem(Name = "DisplaySam", HasTag = true, Tag = 68)]
			DisplaySam = 68
		}
		
		/// <summary>
		/// A new NodeID holds KSE, the member with value 0, until Value is set, because
		/// initWithDefaults does not change it.
		/// </summary>
		private EnumType val;
		
		/// <summary>
		/// The setter takes any EnumType value without checking, including unnamed numbers such as
		/// 60.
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
		/// Built once when the class's static fields initialize, and returned by PreparedData for
		/// every instance.
		/// </summary>
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(NodeID));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
		
		/// <summary>
		/// Header byte, as hex text, of the node "none": a message whose reply goes to it expects
		/// no reply.
		/// </summary>
		public static readonly string TransportLayer = ((int)EnumType.none).ToString("X2");
	}

}
