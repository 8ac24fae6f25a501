#pragma warning disable 108   // 'Statement' hides inherited member
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.CodeDom;
using Altova.Types;
using Altova.Xml;
using Altova;
namespace PrinterModel
{
	// simple type definition for nameType2
	public class nameType2 : Altova.Xml.TypeBase
	{
		// static member for accessing simpletype meta-information
		public static Altova.Xml.Meta.SimpleType StaticInfo
		{
			// Each access builds a new SimpleType wrapper around the binder's entry at this type's
			// index constant. No instance is reused.
			get { return new Altova.Xml.Meta.SimpleType(PrinterModel_TypeInfo.binder.Types[PrinterModel_TypeInfo._altova_ti_altova_nameType2]); }
		}
		// end of static member for accessing simpletype meta-information

		public nameType2(System.Xml.XmlNode init) : base(init)
		{
			instantiateMembers();
		}
		
		private void instantiateMembers()
		{
		}
		
		/// <summary>
		/// Specifies the possible values of the nameType2 simple type
		/// </summary>
		public enum EnumValues
		{
			/// <summary>
			/// Members number from 0 in declaration order, so eCard is 0 and eWrinkleCompensation
			/// is 15. Inserting or reordering members renumbers every later value.
			/// </summary>
			eCard,
			eDeviceCapabilities,
			eDeviceOptions,
			eFlattener,
			eImageColor,
			eImagePosition,
			eImageTransfer,
			eLamination,
			eLamination1,
			eLamination2,
			eMagneticEncoding,
			eMagneticEncodingTrack1,
			eMagneticEncodingTrack2,
			eMagneticEncodingTrack3,
			eMediaSupport,
			eWrinkleCompensation,
			/// <summary>Value is not loaded from XML data or not initialized.</summary>
			Invalid = -1
		}
	}
}
