/*
 * Implements IPrinterModel for one card printer model by sending command resources through
 * BidiPrinter.QueryPrinter and scanning the byte replies. Each query first looks for a success
 * marker anywhere in the reply, then walks labelled records ending in ';'. It splits each record
 * on commas and maps the numeric codes through three static tables to DeviceStatus, ResponseType
 * and resource string IDs. QueryPrinterError can make a follow-up supply query and park a reorder
 * number in _lstReorderNumber; GetErrorString later appends it to that error's description once
 * and removes it. Config reads or writes ModelConfig as JSON, preferring a per-user AppData file
 * over a resource embedded in the assembly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using System.ComponentModel.Composition;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using IBidiImport;
using ModelExtenderPlugin;
using Model_HDP6600.Properties;

namespace Model_HDP6600
{
    /// <summary>
    /// The ExportMetadata value is the DriverName this export carries. Together with
    /// Export(typeof(IPrinterModel)), it lets MEF find and label this class.
    /// </summary>
    [ExportMetadata("DriverName", "HDP6600 Card Printer")]
    [Export(typeof(IPrinterModel))]
    public class CardPrinter : IPrinterModel
    {
        /// <summary>
        /// Byte marker whose presence anywhere in a reply counts as success. A reply shorter than
        /// this marker is reported as -2 by CancelPrintJob, QueryPrinterStatus and
        /// QueryPrinterError.
        /// </summary>
        private readonly byte[] _cmdSuccess = Encoding.ASCII.GetBytes("USR_CMD_SUCCESSFUL");
        /// <summary>
        /// Record labels searched for in replies. Both are four ASCII bytes, and the parsers skip
        /// four bytes past a match to reach the comma-separated fields.
        /// </summary>
        private readonly byte[] _cmdErrLabel = Encoding.ASCII.GetBytes("ERR:");
        private readonly byte[] _cmdJobLabel = Encoding.ASCII.GetBytes("JOB:");

        /// <summary>
        /// Replaces ".dll" in the assembly file name to form the name of both the AppData config
        /// file and the embedded JSON resource.
        /// </summary>
        private readonly string _configFileExt = ".config";
        /// <summary>
        /// Pending reorder numbers, each paired with the error code that produced it.
        /// QueryPrinterError fills the list and GetErrorString consumes it, both while holding a
        /// lock on the list itself.
        /// </summary>
        private List<Tuple<string, int>> _lstReorderNumber = new List<Tuple<string, int>>();

        /// <summary>
        /// Device-state codes, matched against the fourth field of a four-field JOB: record and
        /// mapped to DeviceStatus. The last argument is the string ID GetStatusString uses for
        /// resource keys. Two codes map to canceled and two to busy, so the DeviceStatus alone
        /// doesn't tell which code arrived.
        /// </summary>
        private static readonly List<QueryEvent> _lstDeviceStatus = new List<QueryEvent>()
        {
            new QueryEvent(0, "notStarted", DeviceStatus.notStarted, "NOT_STARTED"),
            new QueryEvent(31, "canceling", DeviceStatus.canceled, "CANCELING_JOB"),
            new QueryEvent(32, "ready", DeviceStatus.ready, "READY"),
            new QueryEvent(35, "paused", DeviceStatus.paused, "eSTATUS_PAUSED"),
            new QueryEvent(38, "error", DeviceStatus.error, "PRINT_ERROR"),
            new QueryEvent(39, "holdingCard", DeviceStatus.waitingOnUser, "HOLDING_CARD"),
            new QueryEvent(61, "cmdActive", DeviceStatus.busy, "ACTIVE_UTILITY_CMD"),
            new QueryEvent(62, "cancelingAll", DeviceStatus.canceled, "CANCEL_ALL"),
            new QueryEvent(63, "busy", DeviceStatus.busy, "eSTATUS_ACTIVE")
        };

        /// <summary>
        /// Job-stage codes, matched against the third field of a three-field JOB: record. Every
        /// entry carries ResponseType.unknown, so job responses get unknown whether or not their
        /// code is listed; the table's practical effect is the StringID used by GetStatusString,
        /// which searches this list before _lstDeviceStatus.
        /// </summary>
        private static readonly List<QueryEvent> _lstJobStatus = new List<QueryEvent>()
        {
            new QueryEvent(0, "notStarted", ResponseType.unknown, "NOT_STARTED"),
            new QueryEvent(1, "feedingCard", ResponseType.unknown, "FEEDING_CARD"),
            new QueryEvent(2, "feedingCard", ResponseType.unknown, "FEEDING_CARD"),
            new QueryEvent(3, "feedingCard", ResponseType.unknown, "FEEDING_CARD"),
            new QueryEvent(4, "ejectingCard", ResponseType.unknown, "eSTATUS_FDR_FLIPPING"),
            new QueryEvent(5, "ejectingCard", ResponseType.unknown, "EJECTING_CARD"),
            new QueryEvent(10, "encodingCard", ResponseType.unknown, "ENCODING_CARD"),
            new QueryEvent(11, "encodingCard", ResponseType.unknown, "ENCODING_CARD"),
            new QueryEvent(12, "magEncoding", ResponseType.unknown, "MAG_ENCODING_CARD"),
            new QueryEvent(13, "encodingCard", ResponseType.unknown, "eSTATUS_ENC_CONTACT"),
            new QueryEvent(14, "encodingCard", ResponseType.unknown, "eSTATUS_ENC_CONTACTLESS"),
            new QueryEvent(15, "encodingCard", ResponseType.unknown, "eSTATUS_ENC_PROX"),
            new QueryEvent(20, "printing", ResponseType.unknown, "eSTATUS_PRT_GEN"),
            new QueryEvent(21, "printing", ResponseType.unknown, "eSTATUS_PRT_QUE"),
            new QueryEvent(22, "printing", ResponseType.unknown, "eSTATUS_PRT_Y"),
            new QueryEvent(23, "printing", ResponseType.unknown, "eSTATUS_PRT_M"),
            new QueryEvent(24, "printing", ResponseType.unknown, "eSTATUS_PRT_C"),
            new QueryEvent(25, "printing", ResponseType.unknown, "eSTATUS_PRT_K"),
            new QueryEvent(34, "printing", ResponseType.unknown, "PRINTING"),
            new QueryEvent(40, "transfering", ResponseType.unknown, "TRANSFERING_IMAGE, eSTATUS_TFR_GEN"),
            new QueryEvent(41, "transferHeating", ResponseType.unknown, "FLATTNER_HEATING, eSTATUS_TFR_QUE"),
            new QueryEvent(42, "transferHeating", ResponseType.unknown, "FLATTNER_HEATING, eSTATUS_TFR_HEAT"),
            new QueryEvent(43, "transferCooling", ResponseType.unknown, "FLATTNER_COOLING, eSTATUS_TFR_COOL"),
            new QueryEvent(44, "transfering", ResponseType.unknown, "TRANSFERING_IMAGE, eSTATUS_TFR_IN_PROGRESS"),
            new QueryEvent(45, "waitingToTransfer", ResponseType.unknown, "WATING_FOR_JOB, eTFR_WAIT"),
            new QueryEvent(50, "laminatingCard", ResponseType.unknown, "LAMINATING"),
            new QueryEvent(51, "laminatingCard", ResponseType.unknown, "LAMINATING, eSTATUS_LAM_WAIT"),
            new QueryEvent(52, "lamTemp", ResponseType.unknown, "LAMINATOR_HEATING_COOLING, eSTATUS_LAM_HEAT"),
            new QueryEvent(53, "lamTemp", ResponseType.unknown, "LAMINATOR_HEATING_COOLING, eSTATUS_LAM_COOL")
        };

        /// <summary>
        /// Error codes matched against the first field of an ERR: record. Each entry gives the
        /// ResponseType stored in the response and the StringID used to build
        /// Event_&lt;StringID&gt;_desc, _cause and _resolve resource keys. Lookups use
        /// FirstOrDefault, so the first entry with a code wins. Codes not listed fall back to
        /// general strings in GetErrorString and get no help in ShowHelpTopic.
        /// </summary>
        private static readonly List<QueryEvent> _lstErrors = new List<QueryEvent>()
        {
            new QueryEvent(1, "General", ResponseType.error, "eERR_GENERAL_FAULT"),
            new QueryEvent(12, "CleanPrinter", ResponseType.warning, "eERR_CLEAN_PRINTER"),
            new QueryEvent(14, "CardFeed", ResponseType.error, "eERR_CARD_UNABLE_TO_FEED"),
            new QueryEvent(21, "RibbonType", ResponseType.error, "eERR_RIBBON_TYPE"),
            new QueryEvent(24, "RibbonOut", ResponseType.error, "eERR_RIBBON_IS_EMPTY"),
            new QueryEvent(25, "RibbonNone", ResponseType.error, "eERR_RIBBON_NOT_INSTALLED"),
            new QueryEvent(44, "FlipperJam", ResponseType.error, "eERR_FLIPPER_JAM"),
            new QueryEvent(48, "eFSDKErrorLamPower", ResponseType.error, "eERR_CHECK_LAM_POWER"),
            new QueryEvent(49, "FlipperJam", ResponseType.error, "eERR_HOP_JAM"),
            new QueryEvent(50, "FlipperJam", ResponseType.error, "eERR_LAM_CUSTOM_MSG"),
            new QueryEvent(51, "FlipperJam", ResponseType.error, "eERR_LAM_MESSAGE_OFFSET"),
            new QueryEvent(52, "eFSDKErrorLam", ResponseType.error, "eERR_LAM_GENERIC_ERROR"),
            new QueryEvent(53, "eFSDKErrorCardJamLamior", ResponseType.error, "eERR_LAM_CARD_JAM"),
            new QueryEvent(54, "FlipperJam", ResponseType.error, "eERR_LAM_EEMEMORY_ERROR"),
            new QueryEvent(55, "FlipperJam", ResponseType.error, "eERR_LAM_FLIPPER_ERROR"),
            new QueryEvent(56, "FlipperJam", ResponseType.error, "eERR_LAM_LIFT_ERROR"),
            new QueryEvent(57, "FlipperJam", ResponseType.error, "eERR_LAM_TYPE_ERROR"),
            new QueryEvent(58, "FlipperJam", ResponseType.error, "eERR_LAM_CHECK_PATCH"),
            new QueryEvent(59, "FlipperJam", ResponseType.error, "eERR_LAM_HEATER_TIME_OUT"),
            new QueryEvent(60, "FlipperJam", ResponseType.error, "eERR_LAM_LED_CALIB_ERROR"),
            new QueryEvent(61, "FlipperJam", ResponseType.error, "eERR_LAM_LED_CALIB_OK"),
            new QueryEvent(62, "FlipperJam", ResponseType.error, "eERR_LAM_HEATER_OFF"),
            new QueryEvent(63, "eFSDKErrorLaminateNone", ResponseType.error, "eERR_eLAM_TAG_ERROR"),
            new QueryEvent(64, "General", ResponseType.error, "eSYSTEM_ERROR"),
            new QueryEvent(65, "General", ResponseType.error, "eUNDEFINED_ERROR"),
            new QueryEvent(66, "General", ResponseType.error, "eSTARTUP_ERROR"),
            new QueryEvent(67, "General", ResponseType.error, "eILLEGAL_COMMAND"),
            new QueryEvent(68, "removeCard", ResponseType.error, "eCARD_IN_PRINTER"),
            new QueryEvent(69, "General", ResponseType.error, "eCARD_REMOVED"),
            new QueryEvent(76, "CardFeed", ResponseType.error, "eCARD_HOPPER_EMPTY"),
            new QueryEvent(77, "CardFeed", ResponseType.error, "eHOPPER_JAM_ERROR"),
            new QueryEvent(79, "HopperEmpty", ResponseType.error, "eHOPPER1_EMPTY_ERROR"),
            new QueryEvent(84, "CardJamFlipper", ResponseType.error, "eFLIPPER_JAM_ERROR"),
            new QueryEvent(91, "RibbonOut", ResponseType.error, "eRIBBON_OUT"),
            new QueryEvent(93, "RibbonType", ResponseType.error, "eWRONG_RIBBON_ERROR"),
            new QueryEvent(108, "General", ResponseType.error, "eSTART_RIB_REL_ERROR"),
            new QueryEvent(109, "General", ResponseType.error, "eRIBBON_RELEASE_ERROR"),
            new QueryEvent(112, "CardJam", ResponseType.error, "eCARD_JAM_ERROR"),
            new QueryEvent(118, "CardJamEject", ResponseType.error, "eERR_CARD_NOT_EJECTED"),
            new QueryEvent(119, "RibbonBreak", ResponseType.error, "eERR_RIBBON_JAM"),
            new QueryEvent(124, "RibbonRFID", ResponseType.error, "eERR_RIBBON_RFID_READ"),
            new QueryEvent(197, "DeniedAccess", ResponseType.denied, "eERR_WRONG_PASSWORD"),
            new QueryEvent(201, "FlipperNone", ResponseType.error, "eNO_FLIPPER"),
            new QueryEvent(204, "eFSDKErrorLaminateRemove", ResponseType.error, "eERR_LAM_REMOVE_LAM1"),
            new QueryEvent(205, "eFSDKErrorLaminateRemove", ResponseType.error, "eERR_LAM_REMOVE_LAM2"),
            new QueryEvent(210, "eFSDKErrorLaminateRemove", ResponseType.error, "eERR_LAM_REMOVE_LAM_MATERIAL"),
            new QueryEvent(211, "FlipperNone", ResponseType.error, "eERR_WRONG_LAM_LOADED"),
            new QueryEvent(219, "eFSDKErrorLaminateType", ResponseType.error, "eERR_LAM1_RIBBON_RFID_WRITE"),
            new QueryEvent(220, "eFSDKErrorLaminateType", ResponseType.error, "eERR_LAM2_RIBBON_RFID_WRITE"),
            new QueryEvent(221, "eFSDKErrorLaminateType", ResponseType.error, "eERR_LAM1_RIBBON_RFID_LOCK"),
            new QueryEvent(222, "eFSDKErrorLaminateType", ResponseType.error, "eERR_LAM2_RIBBON_RFID_LOCK"),
            new QueryEvent(223, "eFSDKErrorLaminateType", ResponseType.error, "eERR_LAM1_RIBBON_INVALID_GRD"),
            new QueryEvent(224, "eFSDKErrorLaminateType", ResponseType.error, "eERR_LAM2_RIBBON_INVALID_GRD"),
            new QueryEvent(225, "eFSDKErrorLaminateType", ResponseType.error, "eERR_LAM1_RIBBON_INVALID_OEM"),
            new QueryEvent(226, "eFSDKErrorLaminateType", ResponseType.error, "eERR_LAM2_RIBBON_INVALID_OEM"),
            new QueryEvent(227, "eFSDKErrorLaminateType", ResponseType.error, "eERR_LAM1_RIBBON_INVALID_SMK"),
            new QueryEvent(228, "eFSDKErrorLaminateType", ResponseType.error, "eERR_LAM2_RIBBON_INVALID_SMK"),
            new QueryEvent(233, "eFSDKErrorLaminateType", ResponseType.error, "eERR_LAM1_WRONG_MTL_TYPE"),
            new QueryEvent(234, "eFSDKErrorLaminateType", ResponseType.error, "eERR_LAM2_WRONG_MTL_TYPE"),
            new QueryEvent(237, "General", ResponseType.error, "eERR_LAM1_TYPE_ERROR"),
            new QueryEvent(238, "eFSDKErrorLaminateType", ResponseType.error, "eERR_LAM2_TYPE_ERROR"),
            new QueryEvent(245, "General", ResponseType.error, "eERR_LAM_ASYNC_TIMEOUT"),
            new QueryEvent(246, "General", ResponseType.error, "eERR_LAM_COMM_ERROR"),
            new QueryEvent(247, "General", ResponseType.error, "eERR_LAM_TIMEOUT"),
            new QueryEvent(257, "eFSDKErrorLam", ResponseType.error, "eERR_LAM_SYSTEM"),
            new QueryEvent(258, "eFSDKErrorLam", ResponseType.error, "eERR_LAM_SEQUENCER"),
            new QueryEvent(259, "eFSDKErrorLam", ResponseType.error, "eERR_LAM1_BAD_TAG"),
            new QueryEvent(260, "eFSDKErrorLam", ResponseType.error, "eERR_LAM2_BAD_TAG"),
            new QueryEvent(261, "eFSDKErrorLam", ResponseType.error, "eERR_LAM1_WRONG_CARTRIDGE"),
            new QueryEvent(262, "eFSDKErrorLam", ResponseType.error, "eERR_LAM2_WRONG_CARTRIDGE"),
            new QueryEvent(266, "eFSDKErrorLam", ResponseType.error, "eERR_LAM_CALIB_TEMPERATURE"),
            new QueryEvent(325, "HopperFull", ResponseType.error, "eHOPPER_1_FULL_ERROR"),
            new QueryEvent(329, "eFSDKERR_LAM_LID_OPEN", ResponseType.noChange, "eERR_LAM_LID_OPEN"),
            new QueryEvent(330, "eFSDKERR_LAM_HOPPER_FULL", ResponseType.error, "eERR_LAM_HOPPER_FULL"),
            new QueryEvent(331, "eFSDKERR_LAM_LIFT_RETRACT", ResponseType.error, "eERR_LAM_LIFT_RETRACT"),
            new QueryEvent(332, "eFSDKERR_LAM_LIFT_ENGAGE", ResponseType.error, "eERR_LAM_LIFT_ENGAGE"),
            new QueryEvent(333, "eFSDKERR_LAM_HEATER", ResponseType.error, "eERR_LAM_HEATER"),
            new QueryEvent(334, "eFSDKERR_LAM_HEATER_IR_SNR", ResponseType.error, "eERR_LAM_HEATER_IR_SNR"),
            new QueryEvent(335, "eFSDKERR_LAM_NO_CARD_INPUT_SNR", ResponseType.error, "eERR_LAM_NO_CARD_INPUT_SNR"),
            new QueryEvent(336, "eFSDKERR_LAM_CARD_JAM_INPUT_SNR", ResponseType.error, "eERR_LAM_CARD_JAM_INPUT_SNR"),
            new QueryEvent(337, "eFSDKERR_LAM_CARD_JAM_POS1_SNR", ResponseType.error, "eERR_LAM_CARD_JAM_POS1_SNR"),
            new QueryEvent(338, "eFSDKERR_LAM_CARD_JAM_POS2_SNR", ResponseType.error, "eERR_LAM_CARD_JAM_POS2_SNR"),
            new QueryEvent(339, "eFSDKERR_LAM_CARD_JAM_FLIPPER", ResponseType.error, "eERR_LAM_CARD_JAM_FLIPPER"),
            new QueryEvent(340, "eFSDKERR_LAM_FLIPPER_JAM", ResponseType.error, "eERR_LAM_FLIPPER_JAM"),
            new QueryEvent(341, "eFSDKERR_LAM_CARD_JAM_ROTATOR", ResponseType.error, "eERR_LAM_CARD_JAM_ROTATOR"),
            new QueryEvent(342, "eFSDKERR_LAM_ROTATOR_JAM", ResponseType.error, "eERR_LAM_ROTATOR_JAM"),
            new QueryEvent(343, "eFSDKERR_LAM1_NOT_LOADED", ResponseType.error, "eERR_LAM1_NOT_LOADED"),
            new QueryEvent(344, "eFSDKERR_LAM2_NOT_LOADED", ResponseType.error, "eERR_LAM2_NOT_LOADED"),
            new QueryEvent(345, "eFSDKERR_LAM1_LAMINATION_JAM", ResponseType.error, "eERR_LAM1_LAMINATION_JAM"),
            new QueryEvent(346, "eFSDKERR_LAM2_LAMINATION_JAM", ResponseType.error, "eERR_LAM2_LAMINATION_JAM"),
            new QueryEvent(347, "eFSDKERR_LAM1_UNABLE_BREAK_PATCH", ResponseType.error, "eERR_LAM1_UNABLE_BREAK_PATCH"),
            new QueryEvent(348, "eFSDKERR_LAM2_UNABLE_BREAK_PATCH", ResponseType.error, "eERR_LAM2_UNABLE_BREAK_PATCH"),
            new QueryEvent(349, "eFSDKERR_HEATER_WARMING", ResponseType.noChange, " eERR_HEATER_WARMING"),
            new QueryEvent(350, "eFSDKERR_HEATER_COOLING", ResponseType.error, "eERR_HEATER_COOLING"),
            new QueryEvent(351, "eFSDKERR_LAM1_LAMINATE_LOW", ResponseType.warning, "eERR_LAM1_LAMINATE_LOW"),
            new QueryEvent(352, "eFSDKERR_LAM2_LAMINATE_LOW", ResponseType.warning, "eERR_LAM2_LAMINATE_LOW"),
            new QueryEvent(353, "eFSDKERR_LAM1_LAMINATE_OUT", ResponseType.error, "eERR_LAM1_LAMINATE_OUT"),
            new QueryEvent(354, "eFSDKERR_LAM2_LAMINATE_OUT", ResponseType.error, "eERR_LAM2_LAMINATE_OUT"),
            new QueryEvent(355, "eFSDKERR_LAM1_2_LAMINATE_OUT", ResponseType.error, "eERR_LAM1_2_LAMINATE_OUT"),
            new QueryEvent(356, "eFSDKERR_MARQUEE_LAM_SEQUENCER", ResponseType.error, "eERR_MARQUEE_LAM_SEQUENCER"),
            new QueryEvent(357, "eFSDKERR_PATCH_SEQUENCER", ResponseType.error, "eERR_PATCH_SEQUENCER"),
            new QueryEvent(358, "eFSDKERR_LAM1_NOT_ATTOF", ResponseType.error, "eERR_LAM1_NOT_ATTOF"),
            new QueryEvent(359, "eFSDKERR_LAM2_NOT_ATTOF", ResponseType.error, "eERR_LAM2_NOT_ATTOF"),
            new QueryEvent(360, "eFSDKERR_LAM1_NOT_ATPOS1", ResponseType.error, "eERR_LAM1_NOT_ATPOS1"),
            new QueryEvent(361, "eFSDKERR_LAM2_NOT_ATPOS2", ResponseType.error, "eERR_LAM2_NOT_ATPOS2"),
            new QueryEvent(362, "eFSDKERR_LAM_MARQUEE_GENERIC", ResponseType.error, "eERR_LAM_MARQUEE_GENERIC"),
            new QueryEvent(363, "eFSDKERR_LAM_PATCH_LOAD1_CALIB_ERROR", ResponseType.error, "eERR_LAM_PATCH_LOAD1_CALIB_ERROR"),
            new QueryEvent(364, "eFSDKERR_LAM_PATCH_LOAD2_CALIB_ERROR", ResponseType.error, "eERR_LAM_PATCH_LOAD2_CALIB_ERROR"),
            new QueryEvent(365, "eFSDKERR_LAM_PATCH_POS1_CALIB_ERROR", ResponseType.error, "eERR_LAM_PATCH_POS1_CALIB_ERROR"),
            new QueryEvent(366, "eFSDKERR_LAM_PATCH_POS2_CALIB_ERROR", ResponseType.error, "eERR_LAM_PATCH_POS2_CALIB_ERROR"),
            new QueryEvent(367, "eFSDKERR_LAM_CARD_POS1_CALIB_ERROR", ResponseType.error, "eERR_LAM_CARD_POS1_CALIB_ERROR"),
            new QueryEvent(368, "eFSDKERR_LAM_CARD_POS2_CALIB_ERROR", ResponseType.error, "eERR_LAM_CARD_POS2_CALIB_ERROR"),
            new QueryEvent(369, "eFSDKERR_LAM_HOPPER_FULL_CALIB_ERROR", ResponseType.error, "eERR_LAM_HOPPER_FULL_CALIB_ERROR"),
            new QueryEvent(370, "eFSDKERR_LAM_CARD_IN_CALIB_ERROR", ResponseType.error, "eERR_LAM_CARD_IN_CALIB_ERROR"),
            new QueryEvent(371, "eFSDKERR_LAM1_INVALID_GRADE", ResponseType.error, "eERR_LAM1_INVALID_GRADE"),
            new QueryEvent(372, "eFSDKERR_LAM2_INVALID_GRADE", ResponseType.error, "eERR_LAM2_INVALID_GRADE"),
            new QueryEvent(373, "eFSDKERR_LAM1_INVALID_OEM", ResponseType.error, "eERR_LAM1_INVALID_OEM"),
            new QueryEvent(374, "eFSDKERR_LAM2_INVALID_OEM", ResponseType.error, "eERR_LAM2_INVALID_OEM"),
            new QueryEvent(375, "eFSDKERR_LAM1_INVALID_REGION", ResponseType.error, "eERR_LAM1_INVALID_REGION"),
            new QueryEvent(376, "eFSDKERR_LAM2_INVALID_REGION", ResponseType.error, "eERR_LAM2_INVALID_REGION"),
            new QueryEvent(377, "eFSDKERR_LAM1_INVALID_PARTNER_ID", ResponseType.error, "eERR_LAM1_INVALID_PARTNER_ID"),
            new QueryEvent(378, "eFSDKERR_LAM2_INVALID_PARTNER_ID", ResponseType.error, "eERR_LAM2_INVALID_PARTNER_ID"),
            new QueryEvent(379, "eFSDKERR_I2C_CHECKSUM_ERROR", ResponseType.error, "eERR_I2C_CHECKSUM_ERROR"),
            new QueryEvent(380, "eFSDKERR_LAM1_NOT_LOADED", ResponseType.error, "eERR_LAM1_NOT_LOADED_W"),
            new QueryEvent(381, "eFSDKERR_LAM2_NOT_LOADED", ResponseType.error, "eERR_LAM2_NOT_LOADED_W"),
            new QueryEvent(382, "eFSDKERR_LAM1_2_NOT_LOADED_W", ResponseType.error, "eERR_LAM1_2_NOT_LOADED_W"),
            new QueryEvent(383, "eFSDKERR_LAM1_2_NOT_LOADED", ResponseType.error, "eERR_LAM1_2_NOT_LOADED"),
            new QueryEvent(384, "eFSDKERR_LAM_NO_CARD_EJECTED", ResponseType.error, "eERR_LAM_NO_CARD_EJECTED"),
            new QueryEvent(385, "eFSDKERR_IC_LAM1_ONLY", ResponseType.error, "eERR_IC_LAM1_ONLY"),
            new QueryEvent(386, "eFSDKERR_HEATER_COOLING", ResponseType.error, "eERR_LAM_HEATER_THERMISTOR"),
            new QueryEvent(387, "eFSDKERR_LAM_LID_OPEN", ResponseType.error, "eERR_LAM_LID_CLOSED"),
            new QueryEvent(430, "General", ResponseType.error, "eHDP_ILLEGAL_COMMAND"),
            new QueryEvent(431, "General", ResponseType.error, " eHDP_UNDEFINED_ERROR_2"),
            new QueryEvent(432, "General", ResponseType.error, "eHDP_SYSTEM_ERROR_8"),
            new QueryEvent(433, "General", ResponseType.error, "eHDP_STARTUP_ERROR_8"),
            new QueryEvent(434, "headResistance", ResponseType.error, "eHDP_ERR_HEAD_RESISTANCE"),
            new QueryEvent(435, "General", ResponseType.error, "eHDP_HD_VOLT_ERROR1"),
            new QueryEvent(436, "Headlift", ResponseType.error, "eHDP_START_HD_DOWN_ERROR"),
            new QueryEvent(437, "Headlift", ResponseType.error, "eHDP_START_HD_UP_ERROR"),
            new QueryEvent(438, "General", ResponseType.error, "eHDP_ERR_HEAD_TEMP"),
            new QueryEvent(439, "checkRibbon", ResponseType.error, "eHDP_ERR_BEFORE_NIP"),
            new QueryEvent(440, "General", ResponseType.error, "eHDP_HD_VOLT_ERROR2"),
            new QueryEvent(441, "ribbonTemp", ResponseType.error, "eHDP_RIBBON_TEMP_ERROR"),
            new QueryEvent(442, "Headlift", ResponseType.error, "eHDP_HD_DOWN_ERROR"),
            new QueryEvent(443, "Headlift", ResponseType.error, "eHDP_HD_UP_ERROR"),
            new QueryEvent(444, "General", ResponseType.error, "eHDP_START_BURN_ERROR"),
            new QueryEvent(445, "DeniedAccess", ResponseType.denied, "eHDP_SECURE_GUARD_PRINT_DISABLE"),
            new QueryEvent(446, "General", ResponseType.error, "eERR_446"),
            new QueryEvent(447, "General", ResponseType.error, "eERR_447"),
            new QueryEvent(448, "General", ResponseType.error, "eERR_448"),
            new QueryEvent(449, "General", ResponseType.error, "eERR_449"),
            new QueryEvent(450, "General", ResponseType.error, "eERR_450"),
            new QueryEvent(451, "noEcard", ResponseType.error, "eHDP_ERR_ENCODER_NOT_INSTALLED"),
            new QueryEvent(452, "General", ResponseType.error, "eHDP_SYSTEM_ERROR_3"),
            new QueryEvent(453, "General", ResponseType.error, "eHDP_ERR_UTIL_CMD_ERROR"),
            new QueryEvent(454, "DataError", ResponseType.error, "eHDP_ERR_WAITING_FOR_DATA"),
            new QueryEvent(455, "General", ResponseType.error, "eHDP_STARTDEVELOPMENT_ERROR"),
            new QueryEvent(456, "General", ResponseType.error, "eHDP_MASTERTASK_INIT_ERROR"),
            new QueryEvent(457, "General", ResponseType.error, "eHDP_PRINTER_APPLICATION_ERROR"),
            new QueryEvent(458, "General", ResponseType.error, "eHDP_OPT_FILE_ERROR"),
            new QueryEvent(459, "General", ResponseType.error, "eHDP_OPT_CHANGE_OK"),
            new QueryEvent(460, "General", ResponseType.error, "eERR_460"),
            new QueryEvent(461, "General", ResponseType.error, "eERR_461"),
            new QueryEvent(462, "General", ResponseType.error, "eERR_462"),
            new QueryEvent(463, "General", ResponseType.error, "eERR_463"),
            new QueryEvent(464, "CardJam", ResponseType.error, "eHDP_CARD_IN_PRINTER"),
            new QueryEvent(465, "CardNotFound", ResponseType.error, "eHDP_CARD_REMOVED"),
            new QueryEvent(466, "CardJam", ResponseType.error, "eHDP_TRANSFER_JAM_ERROR"),
            new QueryEvent(467, "CardJam", ResponseType.error, " eHDP_CARD_JAM_ERROR"),
            new QueryEvent(468, "CardJam", ResponseType.error, "eERR_468"),
            new QueryEvent(469, "cardJamSC", ResponseType.error, "eHDP_SMART_JAM_ERROR"),
            new QueryEvent(470, "kioskJam", ResponseType.error, "eHDP_CARD_IN_KIOSK_ERROR"),
            new QueryEvent(471, "General", ResponseType.error, "eERR_471"),
            new QueryEvent(472, "General", ResponseType.error, "eERR_472"),
            new QueryEvent(473, "General", ResponseType.error, "eERR_473"),
            new QueryEvent(474, "CardFeed", ResponseType.error, "eHDP_ERR_CARD_UNABLE_TO_FEED"),
            new QueryEvent(475, "CardJam", ResponseType.error, "eHDP_MULTIPLE_CARD_FEED"),
            new QueryEvent(476, "CardFeed", ResponseType.error, "eHDP_FEED_ERROR"),
            new QueryEvent(477, "General", ResponseType.error, "eERR_477"),
            new QueryEvent(478, "General", ResponseType.error, "eERR_478"),
            new QueryEvent(479, "General", ResponseType.error, "eERR_479"),
            new QueryEvent(480, "CardJamFlipper", ResponseType.error, "eHDP_FLIPPER_ALIGNMENT"),
            new QueryEvent(481, "CardJamFlipper", ResponseType.error, "eHDP_FLIPPER_ALIGNMENT_NO_CANCEL"),
            new QueryEvent(482, "FlipperNone", ResponseType.error, "eHDP_NO_FLIPPER"),
            new QueryEvent(483, "NoLaminator", ResponseType.error, "eERR_483"),
            new QueryEvent(484, "CardJam", ResponseType.error, "eHDP_MAG_JAM_ERROR"),
            new QueryEvent(485, "General", ResponseType.error, "eHDP_SYSTEM_ERROR_7"),
            new QueryEvent(486, "MagNone", ResponseType.error, "eHDP_ERR_ENC_MAG_NOT_INSTALLED"),
            new QueryEvent(487, "MagVerifier", ResponseType.error, "eHDP_ERR_ENC_MAG_VERIFY"),
            new QueryEvent(488, "General", ResponseType.error, "eERR_488"),
            new QueryEvent(489, "General", ResponseType.error, "eERR_489"),
            new QueryEvent(490, "RejectFull", ResponseType.error, "eHDP_ERR_REJECT_BIN_FULL"),
            new QueryEvent(491, "General", ResponseType.error, "eERR_491"),
            new QueryEvent(492, "FilmNone", ResponseType.error, "eHDP_ERR_FILM_NOT_INSTALLED"),
            new QueryEvent(493, "FilmSecure", ResponseType.error, "eHDP_ERR_FILM_INVALID_OEM"),
            new QueryEvent(494, "FilmType", ResponseType.error, "eHDP_WRONG_FILM_ERROR"),
            new QueryEvent(495, "General", ResponseType.error, "eERR_495"),
            new QueryEvent(496, "General", ResponseType.error, "eERR_496"),
            new QueryEvent(497, "FilmOut", ResponseType.error, "eHDP_ERR_FILM_OUT_CAL"),
            new QueryEvent(498, "FilmNone", ResponseType.error, "eHDP_FILM_TAG_ERROR_ON_CLOSE"),
            new QueryEvent(499, "FilmOut", ResponseType.error, "eHDP_ERR_FILM_OUT"),
            new QueryEvent(500, "FilmSensor", ResponseType.error, "eHDP_ERR_FILM_MARK_NOT_FOUND"),
            new QueryEvent(501, "FilmSensor", ResponseType.error, "eHDP_ERR_WRONG_NUMBER_FILM_MARKS_SEEN"),
            new QueryEvent(502, "FilmSensor", ResponseType.error, "eERR_502"),
            new QueryEvent(503, "FilmLow", ResponseType.warning, "eHDP_FILM_LOW"),
            new QueryEvent(504, "FilmSensor", ResponseType.error, " eHDP_FILM_CAL_ERROR"),
            new QueryEvent(505, "FilmType", ResponseType.error, "eERR_505"),
            new QueryEvent(506, "FilmSensor", ResponseType.error, " eHDP_FILM_MARK_ERROR"),
            new QueryEvent(507, "calibratePassed", ResponseType.noChange, "eHDP_FILM_CALIB_OK"),
            new QueryEvent(508, "calibrateFailed", ResponseType.error, "eHDP_FILM_CALIB_FAIL"),
            new QueryEvent(509, "removeFilm", ResponseType.warning, "eHDP_PLEASE_REMOVE_FILM"),
            new QueryEvent(510, "General", ResponseType.error, "eERR_510"),
            new QueryEvent(511, "General", ResponseType.error, "eERR_511"),
            new QueryEvent(512, "General", ResponseType.error, "eERR_512"),
            new QueryEvent(513, "General", ResponseType.error, "eERR_513"),
            new QueryEvent(514, "General", ResponseType.error, "eERR_514"),
            new QueryEvent(515, "General", ResponseType.error, "eERR_515"),
            new QueryEvent(516, "General", ResponseType.error, "eERR_516"),
            new QueryEvent(517, "General", ResponseType.error, "eERR_517"),
            new QueryEvent(518, "RibbonNone", ResponseType.error, "eHDP_ERR_RIBBON_NOT_INSTALLED"),
            new QueryEvent(519, "RibbonSecure", ResponseType.error, "eHDP_ERR_RIBBON_INVALID_OEM"),
            new QueryEvent(520, "RibbonType", ResponseType.error, " eHDP_WRONG_RIBBON_ERROR"),
            new QueryEvent(521, "General", ResponseType.error, "eERR_521"),
            new QueryEvent(522, "General", ResponseType.error, "eERR_522"),
            new QueryEvent(523, "RibbonBreak", ResponseType.error, " eHDP_RIBBON_ERROR"),
            new QueryEvent(524, "RibbonRFID", ResponseType.error, "eHDP_RIBBON_TAG_ERROR_ON_CLOSE"),
            new QueryEvent(525, "General", ResponseType.error, "eERR_525"),
            new QueryEvent(526, "RibbonOut", ResponseType.error, "eHDP_RIBBON_OUT"),
            new QueryEvent(527, "RibbonSensor", ResponseType.error, "eHDP_RIBBON_CAL_ERROR"),
            new QueryEvent(528, "ribbonLow", ResponseType.warning, "eHDP_RIBBON_LOW"),
            new QueryEvent(529, "General", ResponseType.error, "eERR_529"),
            new QueryEvent(530, "RibbonMiscue", ResponseType.error, "eHDP_RIBBON_SEARCH_ERROR"),
            new QueryEvent(531, "RibbonRFID", ResponseType.error, "eERR_531"),
            new QueryEvent(532, "RibbonType", ResponseType.error, "eHDP_ERR_RIBBON_TYPE"),
            new QueryEvent(533, "removeRibbon", ResponseType.error, "eHDP_PLEASE_REMOVE_RIBBON"),
            new QueryEvent(534, "calibratePassed", ResponseType.noChange, "eHDP_RIBBON_CALIB_OK"),
            new QueryEvent(535, "RibbonSensor", ResponseType.error, "eHDP_RIBBON_CALIB_FAIL"),
            new QueryEvent(536, "FilmNone", ResponseType.error, "eHDP_PLEASE_LOAD_FILM"),
            new QueryEvent(537, "RibBreakCloseCover", ResponseType.error, "eHDP_RIB_BREAK_COVER_CLOSE"),
            new QueryEvent(538, "RibbonOut", ResponseType.error, "eHDP_RIB_OUT_COVER_CLOSE"),
            new QueryEvent(539, "RibbonOut", ResponseType.error, "eERR_539"),
            new QueryEvent(540, "CleanPrinter", ResponseType.noChange, "eHDP_CLEAN_PRINTER"),
            new QueryEvent(541, "General", ResponseType.error, "eERR_541"),
            new QueryEvent(542, "General", ResponseType.error, "eERR_542"),
            new QueryEvent(543, "General", ResponseType.error, "eERR_543"),
            new QueryEvent(544, "DataError", ResponseType.error, " eHDP_DATA_ERROR"),
            new QueryEvent(545, "General", ResponseType.error, "eERR_545"),
            new QueryEvent(546, "General", ResponseType.error, "eERR_546"),
            new QueryEvent(547, "General", ResponseType.error, "eHDP_UNDEFINED_ERROR_1"),
            new QueryEvent(548, "General", ResponseType.error, " eHDP_STARTUP_ERROR_4"),
            new QueryEvent(549, "General", ResponseType.error, "eHDP_SYSTEM_ERROR_4"),
            new QueryEvent(550, "FilmCheck", ResponseType.error, "eHDP_START_FILM_REL_ERROR"),
            new QueryEvent(551, "heater", ResponseType.error, "eHDP_TFR_ROLLER_TEMP_ERROR"),
            new QueryEvent(552, "CardJam", ResponseType.error, "eHDP_CARD_JAM_TRANS_ERROR"),
            new QueryEvent(553, "Headlift", ResponseType.error, "eHDP_START_TFR_HD_DOWN_ERROR"),
            new QueryEvent(554, "Headlift", ResponseType.error, "eHDP_HD_TFR_DOWN_ERROR"),
            new QueryEvent(555, "Headlift", ResponseType.error, "eHDP_START_TFR_HD_UP_ERROR"),
            new QueryEvent(556, "Headlift", ResponseType.error, "eHDP_HD_TFR_UP_ERROR"),
            new QueryEvent(557, "heater", ResponseType.error, " eHDP_TFR_HEATER_ERROR"),
            new QueryEvent(558, "Flatener", ResponseType.error, "eHDP_FLATTENER_TEMP_ERROR"),
            new QueryEvent(559, "Flatener", ResponseType.error, "eHDP_FLATTENER_ERROR"),
            new QueryEvent(560, "Flatener", ResponseType.error, "eHDP_FLAT_HEAD_MOVE_ERROR"),
        };

        /// <summary>
        /// Hooks AppDomain assembly resolution to EmbeddedAssemblyLoader.FindAssembly when an
        /// instance is created. The runtime raises AssemblyResolve only after its normal probing
        /// fails to find an assembly.
        /// </summary>
        public CardPrinter()
        {
            // subscribe to resolve embedded assemblies
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(EmbeddedAssemblyLoader.FindAssembly);
        }

        public ModelConfig Config
        {
            // Setter - Save the configuration to AppData when it differs from the current one
            set
            {
                // Serializes the incoming value to a JSON object so it can be validated and
                // compared structurally with the stored configuration.
                var objJson = JObject.FromObject(value);

                // Round-trips the JSON back to ModelConfig as a format check. If either step
                // yields null, ArgumentException is thrown before any file is touched.
                if (objJson == null || objJson.ToObject(typeof(ModelConfig)) == null)
                {
                    throw (new ArgumentException("Invalid  ModelExtenderPlugin.ModelConfig format"));
                }

                // Reads the current configuration through the getter and writes only when the JSON
                // differs, so assigning an equal value leaves the disk untouched. Once written,
                // the AppData file takes precedence over the embedded resource on every later
                // read.
                if (!JToken.DeepEquals(JObject.FromObject(Config), objJson))
                {
                    // Example: if the assembly file is X.dll, the file becomes X.config in
                    // Application.UserAppDataPath.
                    var strConfigFileName = Path.GetFileName(Assembly.GetExecutingAssembly().Location).Replace(".dll", _configFileExt);
                    // File.CreateText creates or overwrites the file. Disposing the writer at the
                    // end of the using block flushes the serialized JSON to disk.
                    using (var file = System.IO.File.CreateText(Application.UserAppDataPath + "\\" + strConfigFileName))
                    {
                        var serializer = new JsonSerializer();
                        serializer.Serialize(file, value);
                    }
                }
            }
            // Getter - Load from AppData if exists, else load from the resource embedded in the DLL
            get
            {
                ModelConfig objConfig = null;
                // Derived the same way as in the setter, so reading and writing refer to the same
                // file.
                var strConfigFileName = Path.GetFileName(Assembly.GetExecutingAssembly().Location).Replace(".dll", _configFileExt);

                var strFullPath = Application.UserAppDataPath + "\\" + strConfigFileName;
                // A file in the per-user application data folder overrides the embedded default. A
                // malformed file makes JObject.Parse throw, and nothing here catches that
                // exception.
                if (File.Exists(strFullPath))
                {
                    objConfig = (ModelConfig) JObject.Parse(System.IO.File.ReadAllText(strFullPath)).ToObject(typeof(ModelConfig));
                }
                else
                {
                    // Embedded resource names are qualified with the namespace and the Json
                    // folder. With the X.dll example this becomes <namespace>.Json.X.config.
                    var strResourceName = typeof(CardPrinter).Namespace + ".Json." + strConfigFileName;
                    using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(strResourceName))
                    {
                        // GetManifestResourceStream returns null when no resource has that name,
                        // in which case objConfig stays null.
                        if (stream != null)
                        {
                            objConfig = (ModelConfig) JObject.Parse(new StreamReader(stream).ReadToEnd()).ToObject(typeof(ModelConfig));
                        }
                    }
                }
                // Null when neither the AppData file nor the embedded resource exists.
                return objConfig;
            }
        }

        /// <summary>
        /// Sends a cancel command and returns 0 when the success marker appears anywhere in the
        /// reply. Returns -2 when the reply is shorter than the marker and -3 when the reply is
        /// long enough but lacks it.
        /// </summary>
        public int CancelPrintJob(string strPrinterName, int nJobID, string strUserID)
        {
            // -3 is the result kept when the reply is long enough but the marker never turns up.
            var nRet = -3;

            // A job ID of -1 selects the cancel-all command. Every other value, including other
            // negative numbers, sends the cancel-current command.
            var bCmd = (-1 == nJobID) ? Resources.CancelAll_cmd : Resources.CancelCurrent_cmd;
            var resValue = BidiPrinter.QueryPrinter(strPrinterName, bCmd);
            // A reply shorter than the marker cannot contain it, so -2 separates short or empty
            // replies from replies that merely lack the success text.
            if (resValue.Length < _cmdSuccess.Length)
            {
                nRet = -2;
            }
            else
            {
                // Scans every offset. IsMatch rejects offsets where the marker would run past the
                // end, so the tail of the buffer is never read out of range.
                for (var i = 0; i < resValue.Length; i++)
                {
                    if (IsMatch(resValue, i, _cmdSuccess))
                    {
                        nRet = 0;
                        break;
                    }
                }
            }

            return nRet;
        }

        /// <summary>
        /// Queries job status, sets eDevStatus from device-state records and fills lstJobStatus
        /// from job-stage records. The 0, -2 and -3 results mean the same as in CancelPrintJob, and
        /// records are parsed only when the marker was found.
        /// </summary>
        public int QueryPrinterStatus(string strPrinterName, out DeviceStatus eDevStatus, out List<QueryResponse> lstJobStatus)
        {
            var nRet = -3;
            // Out values are set before the query, so on every return the caller gets a non-null
            // list. eDevStatus stays notStarted when the reply is short, lacks the marker, or has
            // no listed device-state code.
            eDevStatus = DeviceStatus.notStarted;
            lstJobStatus = new List<QueryResponse>();

            // The marker's position is not kept, and the record scan below restarts at offset 0,
            // so records before the marker are parsed too.
            var resValue = BidiPrinter.QueryPrinter(strPrinterName, Resources.PrintJobStatus_cmd);
            if (resValue.Length < _cmdSuccess.Length)
                nRet = -2;
            else
            {
                for (var i = 0; i < resValue.Length; i++)
                {
                    if (IsMatch(resValue, i, _cmdSuccess))
                    {
                        nRet = 0;
                        break;
                    }
                }
            }

            if (0 == nRet)
            {
                // Walks the reply looking for each JOB: label. One reply can carry several
                // records, each ended by ';' or by the end of the buffer.
                for (var i = 0; i < resValue.Length; i++)
                {
                    if (IsMatch(resValue, i, _cmdJobLabel))
                    {
                        // Moves i to the first field byte. len then counts bytes up to, but not
                        // including, the next ';' or the end of the array.
                        i += _cmdJobLabel.Length;
                        var len = 0;
                        // Convert.ToByte(';') is the ASCII byte of the separator. The bound check
                        // stops the count at the end of the buffer when the last record has no
                        // ';'.
                        while (((i + len) < resValue.Length) && (Convert.ToByte(';') != resValue[i + len]))
                        {
                            len++;
                        }
                        // Record text is decoded as UTF-8 while labels and the marker are matched
                        // as ASCII bytes; for ASCII content the two agree.
                        var strStatus = Encoding.UTF8.GetString(resValue, i, len);
                        // Example: 'JOB:1,2,3,32;' gives '1,2,3,32', which has four fields, so
                        // code 32 sets eDevStatus to ready. 'JOB:5,x,20;' has three fields and
                        // adds QueryResponse(ID 5, StringID "x", DeviceID 20, unknown). Records
                        // with any other field count are skipped.
                        var arStatus = strStatus.Split(new[] {','});
                        var type = ResponseType.unknown;

                        if (arStatus.Count() == 4)
                        {
                            // Int32.Parse throws on a non-numeric field, and nothing here catches
                            // it. When several four-field records appear, the last one with a
                            // listed code decides eDevStatus; unlisted codes leave the earlier
                            // value.
                            var objStatus = _lstDeviceStatus.FirstOrDefault(x => x.DeviceID == Int32.Parse(arStatus[3]));
                            if (objStatus != null)
                            {
                                eDevStatus = objStatus.DevStatus;
                            }
                        }
                        else if (arStatus.Count() == 3)
                        {
                            // Only the third field is looked up. Field 0 must also parse as an
                            // integer, or Int32.Parse throws when the response is built.
                            var objResponse = _lstJobStatus.FirstOrDefault(x => x.DeviceID == Int32.Parse(arStatus[2]));
                            if (objResponse != null)
                            {
                                type = objResponse.Response;
                            }

                            // The job record is added even when its code isn't in _lstJobStatus.
                            // The field order is ID, string, then code.
                            lstJobStatus.Add(new QueryResponse(Int32.Parse(arStatus[0]), arStatus[1], Int32.Parse(arStatus[2]), type));
                        }
                        // Advances past the record body. The for loop's increment then steps over
                        // the ';', so scanning resumes at the next record.
                        i += len;
                    }
                }
            }
            return nRet;
        }

        /// <summary>
        /// Queries active errors and returns one QueryResponse per accepted ERR: record, with the
        /// same 0/-2/-3 results as CancelPrintJob. For ribbon, film and laminate supply codes it
        /// also issues a second query and stores the reorder number for GetErrorString.
        /// </summary>
        public int QueryPrinterError(string strPrinterName, out List<QueryResponse> lstResponse)
        {
            var nRet = -3;
            lstResponse = new List<QueryResponse>();

            var resValue = BidiPrinter.QueryPrinter(strPrinterName, Resources.PrinterError_cmd);
            if (resValue.Length < _cmdSuccess.Length)
                nRet = -2;
            else
            {
                for (var i = 0; i < resValue.Length; i++)
                {
                    if (IsMatch(resValue, i, _cmdSuccess))
                    {
                        nRet = 0;
                        break;
                    }
                }
            }

            if (0 == nRet)
            {
                for (var i = 0; i < resValue.Length; i++)
                {
                    if (IsMatch(resValue, i, _cmdErrLabel))
                    {
                        // Skips four bytes, the length shared by both labels, to land on the first
                        // field.
                        i += _cmdJobLabel.Length;
                        var len = 0;
                        while (((i + len) < resValue.Length) && (Convert.ToByte(';') != resValue[i + len]))
                        {
                            len++;
                        }
                        var strErr = Encoding.UTF8.GetString(resValue, i, len);
                        var arErr = strErr.Split(new[] {','});
                        // Only four-field records are used, and a record whose first, second or
                        // third field is exactly "00" is dropped. The comparison is textual, so
                        // "0" or "000" passes the filter.
                        if (arErr.Count() == 4 && arErr[0] != "00" && arErr[1] != "00" && arErr[2] != "00")
                        {
                            var type = ResponseType.unknown;
                            // Field 0 is the error code looked up in _lstErrors. An unknown code
                            // keeps ResponseType.unknown but is still returned.
                            var objError = _lstErrors.FirstOrDefault(x => x.DeviceID == Int32.Parse(arErr[0]));
                            if (objError != null)
                            {
                                type = objError.Response;
                            }

                            // Field 3 becomes ID, field 2 becomes StringID, and field 0 becomes
                            // DeviceID. DeviceID is the code that GetErrorString, ShowHelpTopic
                            // and ShowEventDlg look up.
                            lstResponse.Add(new QueryResponse(Int32.Parse(arErr[3]), arErr[2], Int32.Parse(arErr[0]), type));

                            // Both start empty, so codes outside the switch store nothing.
                            var strReOrderNumber = string.Empty;
                            byte[] resReOrderNumber = null;
                            // Supply codes trigger one extra round trip to the printer with the
                            // matching info command. Any other code leaves strReOrderNumber empty.
                            switch (Int32.Parse(arErr[0]))
                            {
                                case 526: // eHDP_RIBBON_OUT
                                case 528: // eHDP_RIBBON_LOW
                                case 538: // eHDP_RIB_OUT_COVER_CLOSE
                                case 539: // eERR_539
                                    resReOrderNumber = BidiPrinter.QueryPrinter(strPrinterName, Resources.RibbonInfo_cmd);
                                    // RibbonReorder yields an empty string when the reply is null,
                                    // empty or lacks its label. In that case nothing is stored
                                    // below.
                                    strReOrderNumber = RibbonReorder(resReOrderNumber);
                                    break;

                                case 497: // eHDP_ERR_FILM_OUT_CAL
                                case 499: // eHDP_ERR_FILM_OUT
                                case 503: // eHDP_FILM_LOW
                                    resReOrderNumber = BidiPrinter.QueryPrinter(strPrinterName, Resources.FilmInfo_cmd);
                                    strReOrderNumber = FilmReorder(resReOrderNumber);
                                    break;

                                case 351: // eERR_LAM1_LAMINATE_LOW
                                case 353: // eERR_LAM1_LAMINATE_OUT
                                    // Lam1 and Lam2 errors send different info commands but share
                                    // the 'Lam Info:' parser.
                                    resReOrderNumber = BidiPrinter.QueryPrinter(strPrinterName, Resources.Lam1Info_cmd);
                                    strReOrderNumber = LamReorder(resReOrderNumber);
                                    break;

                                case 352: // eERR_LAM2_LAMINATE_LOW
                                case 354: // eERR_LAM2_LAMINATE_OUT
                                    resReOrderNumber = BidiPrinter.QueryPrinter(strPrinterName, Resources.Lam2Info_cmd);
                                    strReOrderNumber = LamReorder(resReOrderNumber);
                                    break;

                                default:
                                    break;
                            }

                            // Only a non-empty number is stored, keyed by the error code. Each
                            // call that sees the error again adds another entry, and each
                            // GetErrorString call for that code removes one.
                            if (strReOrderNumber.Length > 0)
                            {
                                // Pairs with the lock in GetErrorString, which reads and removes
                                // entries from the same list.
                                lock (_lstReorderNumber)
                                {
                                    _lstReorderNumber.Add(new Tuple<string, int>(strReOrderNumber, Int32.Parse(arErr[0])));
                                }
                            }
                        }
                        // Same advance as in QueryPrinterStatus: the loop increment then skips the
                        // ';'.
                        i += len;
                    }
                }
            }
            return nRet;
        }

        /// <summary>
        /// Opens the help file for the user's UI language when nDeviceID is a listed error code.
        /// Returns 0 once Help.ShowHelp has been called and -1 otherwise. The -1 cases are an
        /// unlisted code, a missing registry key or value, or any exception, which is swallowed.
        /// The file opens at its table of contents, not at a topic for the code.
        /// </summary>
        public int ShowHelpTopic(Form parent, int nDeviceID)
        {
            // -1 is returned unless a help file was actually opened.
            var nRet = -1;

            var strKeyName = "HelpFile";

            var objError = _lstErrors.FirstOrDefault(x => x.DeviceID == nDeviceID);
            if (null != objError)
            {
                // Picks the registry value name from the current thread's UI culture two-letter
                // code; for example, de-DE gives HelpFile_DE. Any language not listed, including
                // English, falls to HelpFile_EN.
                switch (System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "ar":
                        strKeyName = "HelpFile_AR";
                        break;
                    case "de":
                        strKeyName = "HelpFile_DE";
                        break;
                    case "fr":
                        strKeyName = "HelpFile_FR";
                        break;
                    case "hi":
                        strKeyName = "HelpFile_HI";
                        break;
                    case "id":
                        strKeyName = "HelpFile_ID";
                        break;
                    case "it":
                        strKeyName = "HelpFile_IT";
                        break;
                    case "ja":
                        strKeyName = "HelpFile_JA";
                        break;
                    case "ko":
                        strKeyName = "HelpFile_KO";
                        break;
                    case "pl":
                        strKeyName = "HelpFile_PL";
                        break;
                    case "pt":
                        strKeyName = "HelpFile_PT";
                        break;
                    case "ru":
                        strKeyName = "HelpFile_RU";
                        break;
                    case "zh":
                        strKeyName = "HelpFile_ZH";
                        break;
                    default:
                        strKeyName = "HelpFile_EN";
                        break;
                }

                try
                {
                    // Reads from HKEY_LOCAL_MACHINE. If the key is absent, OpenSubKey returns
                    // null; if access is refused, the exception is caught. Either way the result
                    // stays -1.
                    using (Microsoft.Win32.RegistryKey objKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\QuaroFen\Drivers\HDP6600 Card Printer"))
                    {
                        if (null != objKey)
                        {
                            var objVal = objKey.GetValue(strKeyName);
                            if (null != objVal)
                            {
                                // The registry value is cast to string, so a value of another type
                                // throws InvalidCastException, which the catch turns into -1.
                                Help.ShowHelp(parent, (string) objVal, HelpNavigator.TableOfContents);
                                nRet = 0;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            return nRet;
        }

        /// <summary>
        /// Only code 540, listed in _lstErrors as CleanPrinter with ResponseType.noChange, opens a
        /// dialog. It shows CleanPrinterForm modally over parent, passing this instance, and
        /// returns the DialogResult as an int. Every other code returns -1 without showing
        /// anything.
        /// </summary>
        public int ShowEventDlg(Form parent, string strPrinterName, int nDeviceID)
        {
            // -1 means no dialog was shown. Otherwise the value is the dialog's DialogResult cast
            // to int.
            var nRet = -1;
            if (540 == nDeviceID)
            {
                var objDlg = new CleanPrinterForm(this, strPrinterName, nDeviceID);
                nRet = (int) objDlg.ShowDialog(parent);
            }
            return nRet;
        }

        /// <summary>
        /// Returns -1 for every code, the same value ShowEventDlg returns when it shows nothing.
        /// </summary>
        public int PromptUserDlg(Form parent, string strPrinterName, int nDeviceID)
        {
            return -1;
        }

        /// <summary>
        /// For a listed code, fills the three strings from the Event_&lt;StringID&gt;_desc, _cause
        /// and _resolve resources and returns true. Unlisted codes keep the general strings, with
        /// the code appended to the description, and return false.
        /// </summary>
        public bool GetErrorString(int nError, out string strDesc, out string strCause, out string strResolve)
        {
            // Stays false unless the code is listed and every lookup in the try block completes
            // without an exception.
            var bRet = false;

            // Example: for the unlisted code 999, the description is the general description text
            // followed by ' (999)'.
            strDesc = Resources.ResourceManager.GetString("Event_General_desc") + " ("+ nError + ")";
            strCause = Resources.ResourceManager.GetString("Event_General_cause");
            strResolve = Resources.ResourceManager.GetString("Event_General_resolve");

            // Linear search; the first entry with this code supplies the StringID.
            var objError = _lstErrors.FirstOrDefault(x => x.DeviceID == nError);
            if (null != objError)
            {
                try
                {
                    // ResourceManager.GetString returns null when a key is missing. A listed code
                    // without resources therefore yields null strings while still returning true,
                    // because the general defaults are overwritten rather than kept.
                    strDesc = Resources.ResourceManager.GetString("Event_" + objError.StringID + "_desc");
                    strCause = Resources.ResourceManager.GetString("Event_" + objError.StringID + "_cause");
                    strResolve = Resources.ResourceManager.GetString("Event_" + objError.StringID + "_resolve");
                    // Appends a reorder number left by QueryPrinterError for this code and removes
                    // that entry, so the number appears in one description only. With several
                    // entries for the same code, the oldest one is used first.
                    lock (_lstReorderNumber)
                    {
                        // The Count check lets the common empty case skip the search.
                        if (_lstReorderNumber.Count > 0)
                        {
                            var objNumber = _lstReorderNumber.FirstOrDefault(x => x.Item2 == nError);
                            if (objNumber != null)
                            {
                                // Example: a stored pair ("R1", 526) turns the description into
                                // '<desc> (<reorderNumber text>: R1)'.
                                strDesc = strDesc + " (" + Resources.reorderNumber + ": " + objNumber.Item1 + ")";
                                _lstReorderNumber.Remove(objNumber);
                            }
                        }
                    }
                    // An exception anywhere earlier in the block leaves bRet false, while any
                    // strings already replaced stay replaced.
                    bRet = true;
                }
                catch (Exception)
                {
                }
            }
            return bRet;
        }

        /// <summary>
        /// Looks the code up in _lstJobStatus first and then in _lstDeviceStatus, so job-stage and
        /// device-state codes share one lookup. Returns true with the Event_&lt;StringID&gt;_desc
        /// text when found, or false with an empty string.
        /// </summary>
        public bool GetStatusString(int nStatus, out string strDesc)
        {
            var bRet = false;

            // Empty rather than null on every false return that doesn't come from a missing
            // resource.
            strDesc = "";

            // The two tables overlap only at code 0, and both entries there use the NOT_STARTED
            // string ID, so the search order does not change the result.
            var objStatus = _lstJobStatus.FirstOrDefault(x => x.DeviceID == nStatus);
            if (null == objStatus)
            {
                // This fallback covers device-state codes such as 32 or 63 that the job table
                // lacks.
                objStatus = _lstDeviceStatus.FirstOrDefault(x => x.DeviceID == nStatus);
            }

            if (null != objStatus)
            {
                try
                {
                    // A missing resource makes GetString return null, yet the method still returns
                    // true.
                    strDesc = Resources.ResourceManager.GetString("Event_" + objStatus.StringID + "_desc");
                    bRet = true;
                }
                catch (Exception)
                {
                }
            }
            return bRet;
        }

        /// <summary>
        /// Returns -1 for any request and leaves param unchanged.
        /// </summary>
        public int UserDefined<T>(ref T param, string strRequest)
        {
            return -1;
        }

        /// <summary>
        /// Compares pattern with array starting at position, returning false as soon as a byte
        /// differs or when fewer than pattern.Length bytes remain. Example: with an 18-byte pattern
        /// and a 20-byte array, positions 0 to 2 are compared and positions 3 and up return false
        /// at once. An empty pattern matches at every position up to the array length.
        /// </summary>
        private bool IsMatch(byte[] array, int position, byte[] pattern)
        {
            if (pattern.Length > array.Length - position)
                return false;

            for (var i = 0; i < pattern.Length; i++)
                if (array[position + i] != pattern[i])
                    return false;

            return true;
        }

        /// <summary>
        /// Finds the first 'Ribbon Info:' label in a supply-info reply and returns the first
        /// comma-separated field of the text after it. The ';' characters are removed and the
        /// reply's final two bytes are excluded. Returns an empty string for a null or empty reply,
        /// or when the label is absent.
        /// </summary>
        private string RibbonReorder(byte[] arInfo)
        {
            var strOrder = String.Empty;

            // Guard for a failed or empty supply query. The result is then empty, and
            // QueryPrinterError stores nothing.
            if ((null == arInfo) || (0 == arInfo.Length))
            {
                return strOrder;
            }

            var needle = Encoding.ASCII.GetBytes("Ribbon Info:");
            // The search stops at the first occurrence of the label.
            for (var i = 0; i < arInfo.Length; i++)
            {
                // skip to needle
                var searchSpace = arInfo.Skip(i);

                // Compares needle.Length bytes starting at offset i. Near the end, Take yields
                // fewer bytes, so SequenceEqual fails rather than reading past the array.
                if (searchSpace.Take(needle.Length).SequenceEqual(needle))
                {
                    var iStart = i + needle.Length;
                    // Example: 'Ribbon Info:R1,7;XY' is 19 bytes and iStart is 12, so 19 - 14 = 5
                    // bytes 'R1,7;' are decoded. The ';' is removed and 'R1' is returned.
                    strOrder = Encoding.ASCII.GetString(arInfo, iStart, arInfo.Length - (iStart + 2)).Replace(";", "").Split(new[] {','})[0];
                    break;
                }
            }

            return strOrder;
        }

        /// <summary>
        /// Same parsing as RibbonReorder but with the 'Film Info:' label; used for the film supply
        /// error codes.
        /// </summary>
        private string FilmReorder(byte[] arInfo)
        {
            var strOrder = String.Empty;

            if ((null == arInfo) || (0 == arInfo.Length))
            {
                return strOrder;
            }

            var needle = Encoding.ASCII.GetBytes("Film Info:");
            for (var i = 0; i < arInfo.Length; i++)
            {
                // skip to needle
                var searchSpace = arInfo.Skip(i);

                if (searchSpace.Take(needle.Length).SequenceEqual(needle))
                {
                    var iStart = i + needle.Length;
                    // Example: 'Film Info:F9;XY' is 15 bytes and iStart is 10, so 3 bytes 'F9;'
                    // are decoded and 'F9' is returned.
                    strOrder = Encoding.ASCII.GetString(arInfo, iStart, arInfo.Length - (iStart + 2)).Replace(";", "").Split(new[] {','})[0];
                    break;
                }
            }

            return strOrder;
        }

        /// <summary>
        /// Same parsing with the 'Lam Info:' label. Replies for both laminate stations go through
        /// this method.
        /// </summary>
        private string LamReorder(byte[] arInfo)
        {
            var strOrder = String.Empty;

            if ((null == arInfo) || (0 == arInfo.Length))
            {
                return strOrder;
            }

            var needle = Encoding.ASCII.GetBytes("Lam Info:");
            for (var i = 0; i < arInfo.Length; i++)
            {
                // skip to needle
                var searchSpace = arInfo.Skip(i);

                if (searchSpace.Take(needle.Length).SequenceEqual(needle))
                {
                    var iStart = i + needle.Length;
                    // Example: 'Lam Info:L2,0;XY' is 16 bytes and iStart is 9, so 5 bytes 'L2,0;'
                    // are decoded and 'L2' is returned.
                    strOrder = Encoding.ASCII.GetString(arInfo, iStart, arInfo.Length - (iStart + 2)).Replace(";", "").Split(new[] {','})[0];
                    break;
                }
            }

            return strOrder;
        }

        /// <summary>
        /// A uint-backed set of identifiers numbered from 10 to 363. Values start blocks on
        /// multiples of ten, with related members on the following values (for example 60, 61, 62).
        /// </summary>
        public enum CHM_HELP_FILE_ID : uint
        {
            eChmGeneral = 10,
            eChmDeviceSettingsTab = 20,
            eChmCardTab = 30,
            eChmDeviceOptionsTab = 40,
            eChmImageColorTab = 50,
            eChmImageTransferTab = 51,
            eChmCalibrateTab = 60,
            eChmCalibrateSensors = 61,
            eChmCalibrateSettings = 62,
            eChmMagEncodingTab = 70,
            eChmLaminationTab = 80,
            eChmOverlayPrintAreaTab = 90,
            eChmKPanelResinTab = 100,
            eChmPrintAreaTab = 110,
            eChmSuppliesTab = 120,
            eChmInhibitPanelTab = 130,
            eChmToolBoxConfig = 150,
            eChmToolBoxCalibLam = 151,
            eChmToolBoxCalibRibbon = 152,
            eChmToolBoxCalibFilm = 153,
            eChmToolBoxCleanPrinter = 154,
            eChmToolBoxAdvancedSettings = 155,
            eChmPrinterErrorGeneral = 200,
            eChmPrinterErrorHeadLift = 201,
            eChmPrinterErrorCoverOpen = 202,
            eChmPrinterErrorPassword = 203,
            eChmPrinterErrorCardFeed = 210,
            eChmPrinterErrorCardJam = 211,
            eChmPrinterErrorCardJamFlip = 212,
            eChmPrinterErrorCardEject = 213,
            eChmPrinterErrorCardNotFound = 214,
            eChmPrinterErrorCardJamLam = 215,
            eChmPrinterErrorCardJamEncoder = 216,
            eChmPrinterErrorCardHopperEmpty = 217,
            eChmPrinterErrorCardHopperFull = 218,
            eChmPrinterErrorFlipJam = 220,
            eChmPrinterErrorFlipNone = 221,
            eChmPrinterErrorRibbonRFID = 230,
            eChmPrinterErrorRibbonType = 231,
            eChmPrinterErrorRibbonNone = 232,
            eChmPrinterErrorRibbonOut = 233,
            eChmPrinterErrorRibbonBreak = 234,
            eChmPrinterErrorRibbonSensor = 235,
            eChmPrinterErrorRibbonGrade = 236,
            eChmPrinterErrorRibbonSecurity = 237,
            eChmPrinterErrorRibbon = 238,
            eChmPrinterErrorRibbonMiscue = 239,
            eChmPrinterErrorMagEncoderNone = 250,
            eChmPrinterErrorMagVerifier = 251,
            eChmPrinterErrorMagNoData = 252,
            eChmPrinterErrorSmartCardNone = 260,
            eChmPrinterErrorProxCardNone = 270,
            eChmPrinterErrorLam = 280,
            eChmPrinterErrorLamPower = 281,
            eChmPrinterErrorLamHeatOff = 282,
            eChmPrinterErrorLamHeatTimeout = 283,
            eChmPrinterErrorLamWrongMaterial = 284,
            eChmPrinterErrorLamCheckMaterial = 285,
            eChmPrinterErrorLamNoFilm = 286,
            eChmPrinterErrorLamType = 287,
            eChmPrinterErrorLamRemove = 288,
            eChmPrinterErrorLamJam = 289,
            eChmPrinterErrorLamSensor = 290,
            eChmPrinterErrorLamOut = 291,
            eChmPrinterErrorFilm = 300,
            eChmPrinterErrorFilmOut = 301,
            eChmPrinterErrorFilmSensor = 302,
            eChmPrinterErrorFilmNone = 303,
            eChmPrinterErrorFilmCalibrate = 304,
            eChmPrinterErrorFilmType = 305,
            eChmPrinterErrorFilmSecure = 306,
            eChmPrinterErrorEngraver = 307,
            eChm_LAM_LID_OPEN = 310,
            eChm_LAM_HOPPER_FULL = 311,
            eChm_LAM_LIFT_RETRACT = 312,
            eChm_LAM_LIFT_ENGAGE = 313,
            eChm_LAM_HEATER = 314,
            eChm_LAM_HEATER_IR_SNR = 315,
            eChm_LAM_NO_CARD_INPUT_SNR = 316,
            eChm_LAM_CARD_JAM_INPUT_SNR = 317,
            eChm_LAM_CARD_JAM_POS1_SNR = 318,
            eChm_LAM_CARD_JAM_POS2_SNR = 319,
            eChm_LAM_CARD_JAM_FLIPPER = 320,
            eChm_LAM_FLIPPER_JAM = 321,
            eChm_LAM_CARD_JAM_ROTATOR = 322,
            eChm_LAM_ROTATOR_JAM = 323,
            eChm_LAM1_NOT_LOADED = 324,
            eChm_LAM2_NOT_LOADED = 325,
            eChm_LAM1_LAMINATION_JAM = 326,
            eChm_LAM2_LAMINATION_JAM = 327,
            eChm_LAM1_UNABLE_BREAK_PATCH = 328,
            eChm_LAM2_UNABLE_BREAK_PATCH = 329,
            eChm_HEATER_WARMING = 330,
            eChm_HEATER_COOLING = 331,
            eChm_LAM1_LAMINATE_LOW = 332,
            eChm_LAM2_LAMINATE_LOW = 333,
            eChm_LAM1_LAMINATE_OUT = 334,
            eChm_LAM2_LAMINATE_OUT = 335,
            eChm_LAM1_2_LAMINATE_OUT = 336,
            eChm_MARQUEE_LAM_SEQUENCER = 337,
            eChm_PATCH_SEQUENCER = 338,
            eChm_LAM1_NOT_ATTOF = 339,
            eChm_LAM2_NOT_ATTOF = 340,
            eChm_LAM1_NOT_ATPOS1 = 341,
            eChm_LAM2_NOT_ATPOS2 = 342,
            eChm_LAM_MARQUEE_GENERIC = 343,
            eChm_LAM_PATCH_LOAD1_CALIB_ERROR = 344,
            eChm_LAM_PATCH_LOAD2_CALIB_ERROR = 345,
            eChm_LAM_PATCH_POS1_CALIB_ERROR = 346,
            eChm_LAM_PATCH_POS2_CALIB_ERROR = 347,
            eChm_LAM_CARD_POS1_CALIB_ERROR = 348,
            eChm_LAM_CARD_POS2_CALIB_ERROR = 349,
            eChm_LAM_HOPPER_FULL_CALIB_ERROR = 350,
            eChm_LAM_CARD_IN_CALIB_ERROR = 351,
            eChm_LAM1_INVALID_GRADE = 352,
            eChm_LAM2_INVALID_GRADE = 353,
            eChm_LAM1_INVALID_OEM = 354,
            eChm_LAM2_INVALID_OEM = 355,
            eChm_LAM1_INVALID_REGION = 356,
            eChm_LAM2_INVALID_REGION = 357,
            eChm_LAM1_INVALID_PARTNER_ID = 358,
            eChm_LAM2_INVALID_PARTNER_ID = 359,
            eChm_I2C_CHECKSUM_ERROR = 360,
            eChm_PRINTHEAD_RESOLUTION_MISMATCH = 361,
            eChm_PRINTHEAD_CONFIG_MISMATCH = 362,
            eChm_SHUTTLE_MOVE_TIMEOUT = 363,
        }
    }
}
