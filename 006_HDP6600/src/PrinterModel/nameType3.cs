/*
 * Wraps an XML node as the simple type nameType3 through TypeBase, gives access to its metadata
 * from the shared type binder, and lists its allowed names as an enum whose numbers follow
 * declaration order.
 */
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
	// simple type definition for nameType3
	public class nameType3 : Altova.Xml.TypeBase
	{
		// static member for accessing simpletype meta-information
		public static Altova.Xml.Meta.SimpleType StaticInfo
		{
			// Each read builds a new SimpleType wrapper around the binder entry at the nameType3
			// index, so two reads return distinct objects.
			get { return new Altova.Xml.Meta.SimpleType(PrinterModel_TypeInfo.binder.Types[PrinterModel_TypeInfo._altova_ti_altova_nameType3]); }
		}
		// end of static member for accessing simpletype meta-information

		public nameType3(System.Xml.XmlNode init) : base(init)
		{
			// Runs after the base constructor has taken the node; the call does nothing because
			// the method body is empty.
			instantiateMembers();
		}
		
		private void instantiateMembers()
		{
		}
		
		/// <summary>
		/// Specifies the possible values of the nameType3 simple type
		/// </summary>
		public enum EnumValues
		{
			/// <summary>
			/// Implicit values start at 0 and rise by one per line: eAddLeadingZeros is 0,
			/// eAlgebraic 1. The order is not strictly alphabetical (eDualPassFPanel follows
			/// eDualPassSide2), so inserting or moving a name renumbers every later one.
			/// </summary>
			eAddLeadingZeros,
			eAlgebraic,
			eAverageLineBurn,
			eBlackLevel,
			eCard,
			eCoercivity,
			eColorMatching,
			eCompression,
			eContrast,
			eCopies,
			eDarkBackground,
			eDelay,
			eDensity,
			eDeviceDataBlockSize,
			eDisablePrinting,
			eDoNotEject,
			eDpiX,
			eDpiY,
			eDualPassSide1,
			eDualPassSide2,
			eDualPassFPanel,
			eDualSided,
			eDwellTime,
			eDwellTime2,
			eEnabled,
			eEncryptJobData,
			eEndOfData,
			eEjectSide1Up,
			eFilmType,
			eFlattenCard,
			eFlipCard,
			eGamma,
			eGrayBackground,
			eHeatDyeSub,
			eHeatErase,
			eHeatOverlay,
			eHeatResin,
			eHorizontalSide1,
			eHorizontalSide2,
			eInputHopper,
			eInvertFPanel,
			eJobNumber,
			eJobOwner,
			eKoverYMC,
			eLaminateType,
			eLayerCount,
			eLayerDelay,
			eLength,
			eLinearizationTable,
			eLRCGeneration,
			eMarginBottom,
			eMarginLeft,
			eMarginRight,
			eMarginTop,
			eMetric,
			eMode,
			eOffset,
			ePanelFilterChain,
			ePanelsSide1,
			ePanelsSide2,
			eParity,
			ePrintLineFilterChain,
			ePrintLineRightOverhang,
			ePrintLineWidthStandard,
			ePosition,
			ePrintLandscape,
			ePrinterModel,
			ePrintmode,
			eResinDither,
			eResinScramble,
			eResolution,
			eReverseAllBits,
			eReverseBitOrder,
			eRibbonType,
			eRotateCutout,
			eShiftDataLeft,
			eSide1,
			eSide2,
			eSize,
			eStartOfData,
			eTechnology,
			eTemperature,
			eThermalHistory,
			eThermalHistoryVersion,
			eThickness,
			eTransferTemperature,
			eType,
			eUseDefaults,
			eUseKResin,
			eVerticalSide1,
			eVerticalSide2,
			eWhiteLevel,
			eWidth,
			eWrinkleComp,
			eWriteOnly,
			/// <summary>
			/// Last of 96 implicit members, so it is 95; Invalid's -1 lies outside 0 to 95.
			/// </summary>
			eYMCunderK,
			/// <summary>Value is not loaded from XML data or not initialized.</summary>
			Invalid = -1
		}
	}
}
