/*
 * Models one ASN.1 CHOICE message for the org.bn coders, where an instance holds at most one
 * selected command out of sixty-four alternatives, each bound to its own context tag. Every
 * alternative has a private value field and a paired Selected flag. The property setter and the
 * select method both go through one path: store the value, call clearSelection to drop every flag,
 * then raise the chosen flag, so callers never need to unselect first. Getters return the stored
 * field whatever is selected, so readers must check the matching is...Selected method before
 * trusting a value. Type metadata for the coders is built once into a static field that all
 * instances share and is handed out through PreparedData.
 */
namespace QuaroFen.Asn1.Messaging.Artemis {
using org.bn;
using org.bn.attributes;
using org.bn.attributes.constraints;
using org.bn.coders;
using org.bn.types;

/// <summary>
/// These attributes mark the class as a CHOICE named SAMCommand for the coders. In ASN.1 a CHOICE
/// value carries exactly one alternative. The Tag on each property's ASN1Element attribute is what
/// identifies the chosen alternative in encoded form.
/// </summary>
[ASN1PreparedElement]
[ASN1Choice(Name="SAMCommand")]
public class SAMCommand : IASN1PreparedElement {

	/// <summary>
	/// Value of the tag 0 alternative. It is meaningful only while samCommandStartSelected is true,
	/// because clearSelection resets flags but never clears value fields.
	/// </summary>
	private SamCommandStart samCommandStart;
	
	/// <summary>
	/// Every flag starts false, so a freshly constructed instance has no alternative selected until
	/// a select method or property setter runs.
	/// </summary>
	private bool samCommandStartSelected = false;
	
	/// <summary>
	/// This field has the same type as samCommandGetContentElement2, so the value alone cannot show
	/// which of the two alternatives is active; only the two flags can.
	/// </summary>
	private SamCommandGetContentElement samCommandGetContentElement;
	
	private bool samCommandGetContentElementSelected = false;
	
	/// <summary>
	/// NoArgument is the value type of many alternatives below. For those, the flag that is set,
	/// and the tag when encoded, carry the whole meaning of the command.
	/// </summary>
	private NoArgument samCommandGetVersionInfo;
	
	private bool samCommandGetVersionInfoSelected = false;
	
	private NoArgument samCommandSuspendAutonomousMode;
	
	private bool samCommandSuspendAutonomousModeSelected = false;
	
	private NoArgument samCommandResumeAutonomousMode;
	
	private bool samCommandResumeAutonomousModeSelected = false;
	
	private SamCommandProcessCardApi samCommandProcessCardApi;
	
	private bool samCommandProcessCardApiSelected = false;
	
	/// <summary>
	/// HFScanParameters is also the type of samCommandPerformAnticollision, so one parameter object
	/// could sit in both fields at once while only one flag is true.
	/// </summary>
	private HFScanParameters samCommandScanFieldForCard;
	
	private bool samCommandScanFieldForCardSelected = false;
	
	private NoArgument samCommandScanAndProcessMedia;
	
	private bool samCommandScanAndProcessMediaSelected = false;
	
	private CoreProperties samCommandSetCoreProperties;
	
	private bool samCommandSetCorePropertiesSelected = false;
	
	private NoArgument samCommandRestoreInternalStore;
	
	private bool samCommandRestoreInternalStoreSelected = false;
	
	private HwioNotification samCommandSetHwIONotification;
	
	private bool samCommandSetHwIONotificationSelected = false;
	
	private SamCommandSetDetectedCardInfo samCommandSetDetectedCardInfo;
	
	private bool samCommandSetDetectedCardInfoSelected = false;
	
	private NoArgument samCommandTurnRfFieldOff;
	
	private bool samCommandTurnRfFieldOffSelected = false;
	
	private SamCommandSecureChannelInitAuth samCommandSecureChannelInitAuth;
	
	private bool samCommandSecureChannelInitAuthSelected = false;
	
	private SamCommandSecureChannelContinueAuth samCommandSecureChannelContinueAuth;
	
	private bool samCommandSecureChannelContinueAuthSelected = false;
	
	private NoArgument samCommandSecureChannelTerminate;
	
	private bool samCommandSecureChannelTerminateSelected = false;
	
	private NoArgument samCommandTrackCard;
	
	private bool samCommandTrackCardSelected = false;
	
	/// <summary>
	/// This is the first octet-string alternative. The field keeps a reference to the array passed
	/// to the select method, not a copy, so later changes to that array by the caller remain
	/// visible here.
	/// </summary>
	private byte[] samCommandProcessAESEncryptedCommand;
	
	private bool samCommandProcessAESEncryptedCommandSelected = false;
	
	private byte[] samCommandProcessSNMPMessage;
	
	private bool samCommandProcessSNMPMessageSelected = false;
	
	private NoArgument samCommandBackupInternalStore;
	
	private bool samCommandBackupInternalStoreSelected = false;
	
	private NoArgument samCommandGetSerialNumber;
	
	private bool samCommandGetSerialNumberSelected = false;
	
	private HFScanParameters samCommandPerformAnticollision;
	
	private bool samCommandPerformAnticollisionSelected = false;
	
	private byte[] samCommandOSDPCommand;
	
	private bool samCommandOSDPCommandSelected = false;
	
	private InterpreterCommand samCommandInterpreter;
	
	private bool samCommandInterpreterSelected = false;
	
	private NoArgument samCommandProcessConfigCard;
	
	private bool samCommandProcessConfigCardSelected = false;
	
	private NoArgument samCommandProcessFirmwareCard;
	
	private bool samCommandProcessFirmwareCardSelected = false;
	
	/// <summary>
	/// This field is an int rather than a reference, so before selection it reads 0 instead of
	/// null. It is still not selected until its flag is set.
	/// </summary>
	private int samCommandGetRandomNumber;
	
	private bool samCommandGetRandomNumberSelected = false;
	
	private SamCommandSetContentElement samCommandSetContentElement;
	
	private bool samCommandSetContentElementSelected = false;
	
	/// <summary>
	/// The field has the same type as samCommandGetContentElement, but it is a separate alternative
	/// with its own flag and tag.
	/// </summary>
	private SamCommandGetContentElement samCommandGetContentElement2;
	
	private bool samCommandGetContentElement2Selected = false;
	
	private SamCommandSetConfigurationItem samCommandSetConfigurationItem;
	
	private bool samCommandSetConfigurationItemSelected = false;
	
	private NoArgument samCommandGetLastReportedCardInfo;
	
	private bool samCommandGetLastReportedCardInfoSelected = false;
	
	private byte[] samCommandDispatchSecureMessage;
	
	private bool samCommandDispatchSecureMessageSelected = false;
	
	private SamCommandSecurePinEntry samCommandSecurePinEntry;
	
	private bool samCommandSecurePinEntrySelected = false;
	
	private NoArgument samCommandEnableEventLogging;
	
	private bool samCommandEnableEventLoggingSelected = false;
	
	private NoArgument samCommandDisableEventLogging;
	
	private bool samCommandDisableEventLoggingSelected = false;
	
	private V100iSupportCommand samCommandV100iSupport;
	
	private bool samCommandV100iSupportSelected = false;
	
	private NoArgument samCommandProcessKeyRollerCard;
	
	private bool samCommandProcessKeyRollerCardSelected = false;
	
	private NoArgument samCommandGetPersistentStoreInfo;
	
	private bool samCommandGetPersistentStoreInfoSelected = false;
	
	private byte[] samCommandGetStoreEntryInfo;
	
	private bool samCommandGetStoreEntryInfoSelected = false;
	
	private NoArgument samCommandGetVmemStats;
	
	private bool samCommandGetVmemStatsSelected = false;
	
	private SamCommandOsdp samCommandOsdpSecureSession;
	
	private bool samCommandOsdpSecureSessionSelected = false;
	
	private byte[] samCommandGetItemKCV;
	
	private bool samCommandGetItemKCVSelected = false;
	
	private SamCommandDebugger samCommandDebugger;
	
	private bool samCommandDebuggerSelected = false;
	
	private NoArgument samCommandGetPhysMemInfo;
	
	private bool samCommandGetPhysMemInfoSelected = false;
	
	private SamCommandBioSOTest samCommandBioSOTest;
	
	private bool samCommandBioSOTestSelected = false;
	
	private NoArgument samCommandBioUtilsLegacyGetAdminBit;
	
	private bool samCommandBioUtilsLegacyGetAdminBitSelected = false;
	
	private SamCommandBioUtilsLegacySetAdminBit samCommandBioUtilsLegacySetAdminBit;
	
	private bool samCommandBioUtilsLegacySetAdminBitSelected = false;
	
	private SamCommandBioUtilsLegacyGetBioTemplate samCommandBioUtilsLegacyGetBioTemplate;
	
	private bool samCommandBioUtilsLegacyGetBioTemplateSelected = false;
	
	private SamCommandBioUtilsLegacyEncodeBioTemplate samCommandBioUtilsLegacyEncodeBioTemplate;
	
	private bool samCommandBioUtilsLegacyEncodeBioTemplateSelected = false;
	
	private NoArgument samCommandBioUtilsWakeup;
	
	private bool samCommandBioUtilsWakeupSelected = false;
	
	private KeypadResponse samCommandBioUtilsKeypressData;
	
	private bool samCommandBioUtilsKeypressDataSelected = false;
	
	private NoArgument samCommandProcessSoftwareChargingCard;
	
	private bool samCommandProcessSoftwareChargingCardSelected = false;
	
	private NoArgument samCommandGetSoftChargingFeatureOidValue;
	
	private bool samCommandGetSoftChargingFeatureOidValueSelected = false;
	
	private NoArgument samCommandGetProductSerialNumber;
	
	private bool samCommandGetProductSerialNumberSelected = false;
	
	private NoArgument samCommandProcessSoftChargingLicense;
	
	private bool samCommandProcessSoftChargingLicenseSelected = false;
	
	private NoArgument samCommandEndSessionISO;
	
	private bool samCommandEndSessionISOSelected = false;
	
	/// <summary>
	/// Unlike most fields, this name lacks the samCommand prefix, so a search on that prefix will
	/// not find this alternative or its flag.
	/// </summary>
	private NoArgument uwbAssemblyIf;
	
	private bool uwbAssemblyIfSelected = false;
	
	private byte[] samCommandVerifyFwUpdateHeaders;
	
	private bool samCommandVerifyFwUpdateHeadersSelected = false;
	
	private SamCommandGenerateMilo samCommandGenerateMilo;
	
	private bool samCommandGenerateMiloSelected = false;
	
	private NoArgument samCommandGetEcpInfo;
	
	private bool samCommandGetEcpInfoSelected = false;
	
	private byte[] samCommandCryptoEngineCmd;
	
	private bool samCommandCryptoEngineCmdSelected = false;
	
	private SamCommandGetBioContentElement samCommandGetBioContentElement;
	
	private bool samCommandGetBioContentElementSelected = false;
	
	private SamCommandGenerateBioSio samCommandGenerateBioSio;
	
	private bool samCommandGenerateBioSioSelected = false;
	
	/// <summary>
	/// This is the last alternative declared, and it carries the highest tag, 72.
	/// </summary>
	private GenerateMultipleMcuImage generateMultipleMcuImage;
	
	private bool generateMultipleMcuImageSelected = false;
	

        /// <summary>
        /// Constructor for the SAMCommand type.
        /// </summary>
        public SAMCommand() {
        }

	/// <summary>
	/// The metadata is built once from typeof(SAMCommand) when the type is first initialized and
	/// shared by every instance. Editing a tag or adding an alternative therefore changes what this
	/// object describes for all instances.
	/// </summary>
	private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(SAMCommand));
	

            /// <summary>
            /// Context tag 0 is the lowest tag in this CHOICE. Like every alternative here, it has
            /// IsOptional and HasDefaultValue set to false, since a CHOICE picks one branch rather
            /// than omitting fields.
            /// </summary>
            [ASN1Element(Name="samCommandStart", IsOptional=false, HasTag=true, Tag=0, HasDefaultValue=false)]
	public SamCommandStart SamCommandStart
	{
	    // Assigning the property is exactly a call to selectSamCommandStart, so a plain property
	    // assignment also switches the choice and deselects whatever was chosen before.
	    set { 
	        selectSamCommandStart(value);
	    }
	    // Returns the field without checking the flag. The result is null if the alternative was
	    // never set, or an old value if another alternative has been selected since.
	    get {
	        return (SamCommandStart)samCommandStart;
	    }
	}

	/// <summary>
	/// This method, not a null check on the property, is the reliable test of whether tag 0 is the
	/// active branch.
	/// </summary>
	public bool isSamCommandStartSelected() {
	    return this.samCommandStartSelected;
	}
	
	/// <summary>
	/// Selection takes three steps whose order matters: store the value, clear every flag, then
	/// raise this one. Raising the flag before clearSelection would leave no alternative selected
	/// at all.
	/// </summary>
	public void selectSamCommandStart(SamCommandStart val) {
	    // A null val is stored as given, and the alternative still counts as selected afterwards.
	    this.samCommandStart = val;
	    // This resets all sixty-four flags, this alternative's own included, but leaves every
	    // value field untouched.
	    clearSelection();
	    this.samCommandStartSelected = true;
	}

            /// <summary>
            /// Tag 1. The SamCommandGetContentElement type is also carried by
            /// samCommandGetContentElement2 under tag 30, so the tag, not the value type, tells the
            /// two apart when encoded.
            /// </summary>
            [ASN1Element(Name="samCommandGetContentElement", IsOptional=false, HasTag=true, Tag=1, HasDefaultValue=false)]
	public SamCommandGetContentElement SamCommandGetContentElement
	{
	    // Setting this property leaves SamCommandGetContentElement2 unselected, even when both
	    // fields end up holding the same object.
	    set { 
	        selectSamCommandGetContentElement(value);
	    }
	    get {
	        return (SamCommandGetContentElement)samCommandGetContentElement;
	    }
	}

	/// <summary>
	/// Returns false after selectSamCommandGetContentElement2 has run, even though the two
	/// alternatives share a value type.
	/// </summary>
	public bool isSamCommandGetContentElementSelected() {
	    return this.samCommandGetContentElementSelected;
	}
	
	/// <summary>
	/// Calling this twice in a row replaces the stored value. The flag ends up true again, because
	/// clearSelection runs before the flag is raised.
	/// </summary>
	public void selectSamCommandGetContentElement(SamCommandGetContentElement val) {
	    this.samCommandGetContentElement = val;
	    clearSelection();
	    this.samCommandGetContentElementSelected = true;
	}

            /// <summary>
            /// Tag 2 with a NoArgument value. Nothing in the value distinguishes this command, so
            /// the tag and flag carry its meaning.
            /// </summary>
            [ASN1Element(Name="samCommandGetVersionInfo", IsOptional=false, HasTag=true, Tag=2, HasDefaultValue=false)]
	public NoArgument SamCommandGetVersionInfo
	{
	    // Passing any NoArgument, even null, selects this alternative, because the setter forwards
	    // to selectSamCommandGetVersionInfo without inspecting the value.
	    set { 
	        selectSamCommandGetVersionInfo(value);
	    }
	    get {
	        return (NoArgument)samCommandGetVersionInfo;
	    }
	}

	public bool isSamCommandGetVersionInfoSelected() {
	    return this.samCommandGetVersionInfoSelected;
	}
	
	/// <summary>
	/// A NoArgument instance already used by another alternative can be passed here. Selection
	/// depends only on which select method is called.
	/// </summary>
	public void selectSamCommandGetVersionInfo(NoArgument val) {
	    this.samCommandGetVersionInfo = val;
	    clearSelection();
	    this.samCommandGetVersionInfoSelected = true;
	}

            /// <summary>
            /// Tag 3. SuspendAutonomousMode and ResumeAutonomousMode at tag 4 are separate
            /// alternatives, so selecting either one always deselects the other.
            /// </summary>
            [ASN1Element(Name="samCommandSuspendAutonomousMode", IsOptional=false, HasTag=true, Tag=3, HasDefaultValue=false)]
	public NoArgument SamCommandSuspendAutonomousMode
	{
	    set { 
	        selectSamCommandSuspendAutonomousMode(value);
	    }
	    get {
	        return (NoArgument)samCommandSuspendAutonomousMode;
	    }
	}

	/// <summary>
	/// Stays true only until another select method runs, because each of them calls clearSelection.
	/// </summary>
	public bool isSamCommandSuspendAutonomousModeSelected() {
	    return this.samCommandSuspendAutonomousModeSelected;
	}
	
	public void selectSamCommandSuspendAutonomousMode(NoArgument val) {
	    this.samCommandSuspendAutonomousMode = val;
	    clearSelection();
	    this.samCommandSuspendAutonomousModeSelected = true;
	}

            /// <summary>
            /// Tag 4, the counterpart of tag 3. Its value field is independent, so an old suspend
            /// value can remain stored after switching to resume.
            /// </summary>
            [ASN1Element(Name="samCommandResumeAutonomousMode", IsOptional=false, HasTag=true, Tag=4, HasDefaultValue=false)]
	public NoArgument SamCommandResumeAutonomousMode
	{
	    set { 
	        selectSamCommandResumeAutonomousMode(value);
	    }
	    get {
	        return (NoArgument)samCommandResumeAutonomousMode;
	    }
	}

	public bool isSamCommandResumeAutonomousModeSelected() {
	    return this.samCommandResumeAutonomousModeSelected;
	}
	
	/// <summary>
	/// After this call, isSamCommandSuspendAutonomousModeSelected returns false, whatever its field
	/// still holds.
	/// </summary>
	public void selectSamCommandResumeAutonomousMode(NoArgument val) {
	    this.samCommandResumeAutonomousMode = val;
	    clearSelection();
	    this.samCommandResumeAutonomousModeSelected = true;
	}

            /// <summary>
            /// Tag 5, carrying a SamCommandProcessCardApi value, which the coder encodes as this
            /// alternative's content.
            /// </summary>
            [ASN1Element(Name="samCommandProcessCardApi", IsOptional=false, HasTag=true, Tag=5, HasDefaultValue=false)]
	public SamCommandProcessCardApi SamCommandProcessCardApi
	{
	    set { 
	        selectSamCommandProcessCardApi(value);
	    }
	    get {
	        return (SamCommandProcessCardApi)samCommandProcessCardApi;
	    }
	}

	public bool isSamCommandProcessCardApiSelected() {
	    return this.samCommandProcessCardApiSelected;
	}
	
	/// <summary>
	/// The value object is stored by reference. Changes made to it after selection show up whenever
	/// the command is encoded.
	/// </summary>
	public void selectSamCommandProcessCardApi(SamCommandProcessCardApi val) {
	    this.samCommandProcessCardApi = val;
	    clearSelection();
	    this.samCommandProcessCardApiSelected = true;
	}

            /// <summary>
            /// Tag 6. HFScanParameters is also the value type of SamCommandPerformAnticollision at
            /// tag 23, so one parameter object could be passed to either command and only the tag
            /// would differ.
            /// </summary>
            [ASN1Element(Name="samCommandScanFieldForCard", IsOptional=false, HasTag=true, Tag=6, HasDefaultValue=false)]
	public HFScanParameters SamCommandScanFieldForCard
	{
	    set { 
	        selectSamCommandScanFieldForCard(value);
	    }
	    get {
	        return (HFScanParameters)samCommandScanFieldForCard;
	    }
	}

	public bool isSamCommandScanFieldForCardSelected() {
	    return this.samCommandScanFieldForCardSelected;
	}
	
	/// <summary>
	/// Selecting here deselects SamCommandPerformAnticollision even though both take
	/// HFScanParameters. Only one of the two can be active.
	/// </summary>
	public void selectSamCommandScanFieldForCard(HFScanParameters val) {
	    this.samCommandScanFieldForCard = val;
	    clearSelection();
	    this.samCommandScanFieldForCardSelected = true;
	}

            /// <summary>
            /// Tag 7. The next alternative uses tag 9, so no alternative in this CHOICE is declared
            /// with tag 8.
            /// </summary>
            [ASN1Element(Name="samCommandScanAndProcessMedia", IsOptional=false, HasTag=true, Tag=7, HasDefaultValue=false)]
	public NoArgument SamCommandScanAndProcessMedia
	{
	    set { 
	        selectSamCommandScanAndProcessMedia(value);
	    }
	    get {
	        return (NoArgument)samCommandScanAndProcessMedia;
	    }
	}

	public bool isSamCommandScanAndProcessMediaSelected() {
	    return this.samCommandScanAndProcessMediaSelected;
	}
	
	/// <summary>
	/// Follows the same store, clear, raise order as every other select method. The NoArgument
	/// value itself carries no data for this command.
	/// </summary>
	public void selectSamCommandScanAndProcessMedia(NoArgument val) {
	    this.samCommandScanAndProcessMedia = val;
	    clearSelection();
	    this.samCommandScanAndProcessMediaSelected = true;
	}

            /// <summary>
            /// Tag 9, followed by tag 11. Tag 10 is not declared by any alternative here.
            /// </summary>
            [ASN1Element(Name="samCommandSetCoreProperties", IsOptional=false, HasTag=true, Tag=9, HasDefaultValue=false)]
	public CoreProperties SamCommandSetCoreProperties
	{
	    set { 
	        selectSamCommandSetCoreProperties(value);
	    }
	    get {
	        return (CoreProperties)samCommandSetCoreProperties;
	    }
	}

	public bool isSamCommandSetCorePropertiesSelected() {
	    return this.samCommandSetCorePropertiesSelected;
	}
	
	/// <summary>
	/// Stores the CoreProperties reference and makes it the only selected alternative. Any earlier
	/// choice remains in its own field but is no longer flagged.
	/// </summary>
	public void selectSamCommandSetCoreProperties(CoreProperties val) {
	    this.samCommandSetCoreProperties = val;
	    clearSelection();
	    this.samCommandSetCorePropertiesSelected = true;
	}

            /// <summary>
            /// Tag 11. RestoreInternalStore and BackupInternalStore at tag 21 are distinct
            /// alternatives, each with its own NoArgument field.
            /// </summary>
            [ASN1Element(Name="samCommandRestoreInternalStore", IsOptional=false, HasTag=true, Tag=11, HasDefaultValue=false)]
	public NoArgument SamCommandRestoreInternalStore
	{
	    set { 
	        selectSamCommandRestoreInternalStore(value);
	    }
	    get {
	        return (NoArgument)samCommandRestoreInternalStore;
	    }
	}

	public bool isSamCommandRestoreInternalStoreSelected() {
	    return this.samCommandRestoreInternalStoreSelected;
	}
	
	/// <summary>
	/// For example, calling selectSamCommandBackupInternalStore and then this method leaves only
	/// samCommandRestoreInternalStoreSelected true.
	/// </summary>
	public void selectSamCommandRestoreInternalStore(NoArgument val) {
	    this.samCommandRestoreInternalStore = val;
	    clearSelection();
	    this.samCommandRestoreInternalStoreSelected = true;
	}

            /// <summary>
            /// Tag 12, carrying an HwioNotification value under the name
            /// SamCommandSetHwIONotification.
            /// </summary>
            [ASN1Element(Name="samCommandSetHwIONotification", IsOptional=false, HasTag=true, Tag=12, HasDefaultValue=false)]
	public HwioNotification SamCommandSetHwIONotification
	{
	    set { 
	        selectSamCommandSetHwIONotification(value);
	    }
	    get {
	        return (HwioNotification)samCommandSetHwIONotification;
	    }
	}

	public bool isSamCommandSetHwIONotificationSelected() {
	    return this.samCommandSetHwIONotificationSelected;
	}
	
	/// <summary>
	/// The stored HwioNotification is returned unchanged by the getter until another call to this
	/// method or the setter replaces it.
	/// </summary>
	public void selectSamCommandSetHwIONotification(HwioNotification val) {
	    this.samCommandSetHwIONotification = val;
	    clearSelection();
	    this.samCommandSetHwIONotificationSelected = true;
	}

            /// <summary>
            /// Tag 13. The value type has the same name as the property,
            /// SamCommandSetDetectedCardInfo, so inside this class the bare name refers to the
            /// property.
            /// </summary>
            [ASN1Element(Name="samCommandSetDetectedCardInfo", IsOptional=false, HasTag=true, Tag=13, HasDefaultValue=false)]
	public SamCommandSetDetectedCardInfo SamCommandSetDetectedCardInfo
	{
	    set { 
	        selectSamCommandSetDetectedCardInfo(value);
	    }
	    get {
	        return (SamCommandSetDetectedCardInfo)samCommandSetDetectedCardInfo;
	    }
	}

	public bool isSamCommandSetDetectedCardInfoSelected() {
	    return this.samCommandSetDetectedCardInfoSelected;
	}
	
	/// <summary>
	/// The parameter type and this class's property share a name. The method signature resolves it
	/// as the type.
	/// </summary>
	public void selectSamCommandSetDetectedCardInfo(SamCommandSetDetectedCardInfo val) {
	    this.samCommandSetDetectedCardInfo = val;
	    clearSelection();
	    this.samCommandSetDetectedCardInfoSelected = true;
	}

            /// <summary>
            /// Tag 14, another alternative whose NoArgument value carries no data of its own.
            /// </summary>
            [ASN1Element(Name="samCommandTurnRfFieldOff", IsOptional=false, HasTag=true, Tag=14, HasDefaultValue=false)]
	public NoArgument SamCommandTurnRfFieldOff
	{
	    set { 
	        selectSamCommandTurnRfFieldOff(value);
	    }
	    get {
	        return (NoArgument)samCommandTurnRfFieldOff;
	    }
	}

	public bool isSamCommandTurnRfFieldOffSelected() {
	    return this.samCommandTurnRfFieldOffSelected;
	}
	
	/// <summary>
	/// Reselecting this alternative when it is already active is harmless. The flag is cleared and
	/// then raised again within the same call.
	/// </summary>
	public void selectSamCommandTurnRfFieldOff(NoArgument val) {
	    this.samCommandTurnRfFieldOff = val;
	    clearSelection();
	    this.samCommandTurnRfFieldOffSelected = true;
	}

            /// <summary>
            /// Tag 15. Init, continue and terminate for the secure channel are three separate
            /// alternatives, so one SAMCommand holds just one of these steps at a time.
            /// </summary>
            [ASN1Element(Name="samCommandSecureChannelInitAuth", IsOptional=false, HasTag=true, Tag=15, HasDefaultValue=false)]
	public SamCommandSecureChannelInitAuth SamCommandSecureChannelInitAuth
	{
	    set { 
	        selectSamCommandSecureChannelInitAuth(value);
	    }
	    get {
	        return (SamCommandSecureChannelInitAuth)samCommandSecureChannelInitAuth;
	    }
	}

	public bool isSamCommandSecureChannelInitAuthSelected() {
	    return this.samCommandSecureChannelInitAuthSelected;
	}
	
	/// <summary>
	/// To send the next step, either reuse this instance by selecting tag 16, which drops this
	/// flag, or build a new instance.
	/// </summary>
	public void selectSamCommandSecureChannelInitAuth(SamCommandSecureChannelInitAuth val) {
	    this.samCommandSecureChannelInitAuth = val;
	    clearSelection();
	    this.samCommandSecureChannelInitAuthSelected = true;
	}

            /// <summary>
            /// Tag 16, following InitAuth at tag 15 in tag order.
            /// </summary>
            [ASN1Element(Name="samCommandSecureChannelContinueAuth", IsOptional=false, HasTag=true, Tag=16, HasDefaultValue=false)]
	public SamCommandSecureChannelContinueAuth SamCommandSecureChannelContinueAuth
	{
	    set { 
	        selectSamCommandSecureChannelContinueAuth(value);
	    }
	    get {
	        return (SamCommandSecureChannelContinueAuth)samCommandSecureChannelContinueAuth;
	    }
	}

	public bool isSamCommandSecureChannelContinueAuthSelected() {
	    return this.samCommandSecureChannelContinueAuthSelected;
	}
	
	/// <summary>
	/// Its value is a SamCommandSecureChannelContinueAuth object, kept by reference until replaced.
	/// </summary>
	public void selectSamCommandSecureChannelContinueAuth(SamCommandSecureChannelContinueAuth val) {
	    this.samCommandSecureChannelContinueAuth = val;
	    clearSelection();
	    this.samCommandSecureChannelContinueAuthSelected = true;
	}

            /// <summary>
            /// Tag 17, ending the run of secure-channel alternatives that began at tag 15.
            /// </summary>
            [ASN1Element(Name="samCommandSecureChannelTerminate", IsOptional=false, HasTag=true, Tag=17, HasDefaultValue=false)]
	public NoArgument SamCommandSecureChannelTerminate
	{
	    set { 
	        selectSamCommandSecureChannelTerminate(value);
	    }
	    get {
	        return (NoArgument)samCommandSecureChannelTerminate;
	    }
	}

	public bool isSamCommandSecureChannelTerminateSelected() {
	    return this.samCommandSecureChannelTerminateSelected;
	}
	
	/// <summary>
	/// Selecting terminate clears the flags of both earlier secure-channel steps, but their value
	/// fields still hold whatever was last stored.
	/// </summary>
	public void selectSamCommandSecureChannelTerminate(NoArgument val) {
	    this.samCommandSecureChannelTerminate = val;
	    clearSelection();
	    this.samCommandSecureChannelTerminateSelected = true;
	}

            /// <summary>
            /// Tag 18 with a NoArgument value.
            /// </summary>
            [ASN1Element(Name="samCommandTrackCard", IsOptional=false, HasTag=true, Tag=18, HasDefaultValue=false)]
	public NoArgument SamCommandTrackCard
	{
	    set { 
	        selectSamCommandTrackCard(value);
	    }
	    get {
	        return (NoArgument)samCommandTrackCard;
	    }
	}

	public bool isSamCommandTrackCardSelected() {
	    return this.samCommandTrackCardSelected;
	}
	
	/// <summary>
	/// Same three-step order as the other select methods. Without clearSelection, an earlier flag
	/// would stay true beside this one.
	/// </summary>
	public void selectSamCommandTrackCard(NoArgument val) {
	    this.samCommandTrackCard = val;
	    clearSelection();
	    this.samCommandTrackCardSelected = true;
	}

            /// <summary>
            /// Tag 19. The extra ASN1OctetString attribute tells the coder to treat the byte array
            /// as an OCTET STRING under this tag.
            /// </summary>
            [ASN1Element(Name="samCommandProcessAESEncryptedCommand", IsOptional=false, HasTag=true, Tag=19, HasDefaultValue=false)]
            [ASN1OctetString(Name="")]
	public byte[] SamCommandProcessAESEncryptedCommand
	{
	    set { 
	        selectSamCommandProcessAESEncryptedCommand(value);
	    }
	    get {
	        // Returns the same array instance that was stored, so a caller that modifies it
	        // changes this command's content.
	        return (byte[])samCommandProcessAESEncryptedCommand;
	    }
	}

	public bool isSamCommandProcessAESEncryptedCommandSelected() {
	    return this.samCommandProcessAESEncryptedCommandSelected;
	}
	
	/// <summary>
	/// The array is not checked or copied. An empty array or null is stored and the alternative
	/// still becomes selected.
	/// </summary>
	public void selectSamCommandProcessAESEncryptedCommand(byte[] val) {
	    this.samCommandProcessAESEncryptedCommand = val;
	    clearSelection();
	    this.samCommandProcessAESEncryptedCommandSelected = true;
	}

            /// <summary>
            /// Tag 20, another octet-string alternative holding raw bytes.
            /// </summary>
            [ASN1Element(Name="samCommandProcessSNMPMessage", IsOptional=false, HasTag=true, Tag=20, HasDefaultValue=false)]
            [ASN1OctetString(Name="")]
	public byte[] SamCommandProcessSNMPMessage
	{
	    set { 
	        selectSamCommandProcessSNMPMessage(value);
	    }
	    get {
	        return (byte[])samCommandProcessSNMPMessage;
	    }
	}

	public bool isSamCommandProcessSNMPMessageSelected() {
	    return this.samCommandProcessSNMPMessageSelected;
	}
	
	/// <summary>
	/// The caller keeps ownership of the array. This command only holds a reference to it.
	/// </summary>
	public void selectSamCommandProcessSNMPMessage(byte[] val) {
	    this.samCommandProcessSNMPMessage = val;
	    clearSelection();
	    this.samCommandProcessSNMPMessageSelected = true;
	}

            /// <summary>
            /// Tag 21, the backup counterpart of RestoreInternalStore at tag 11.
            /// </summary>
            [ASN1Element(Name="samCommandBackupInternalStore", IsOptional=false, HasTag=true, Tag=21, HasDefaultValue=false)]
	public NoArgument SamCommandBackupInternalStore
	{
	    set { 
	        selectSamCommandBackupInternalStore(value);
	    }
	    get {
	        return (NoArgument)samCommandBackupInternalStore;
	    }
	}

	public bool isSamCommandBackupInternalStoreSelected() {
	    return this.samCommandBackupInternalStoreSelected;
	}
	
	/// <summary>
	/// After this call only samCommandBackupInternalStoreSelected is true among all flags.
	/// </summary>
	public void selectSamCommandBackupInternalStore(NoArgument val) {
	    this.samCommandBackupInternalStore = val;
	    clearSelection();
	    this.samCommandBackupInternalStoreSelected = true;
	}

            /// <summary>
            /// Tag 22. SamCommandGetProductSerialNumber at tag 56 is a different alternative, and
            /// both use NoArgument values.
            /// </summary>
            [ASN1Element(Name="samCommandGetSerialNumber", IsOptional=false, HasTag=true, Tag=22, HasDefaultValue=false)]
	public NoArgument SamCommandGetSerialNumber
	{
	    set { 
	        selectSamCommandGetSerialNumber(value);
	    }
	    get {
	        return (NoArgument)samCommandGetSerialNumber;
	    }
	}

	public bool isSamCommandGetSerialNumberSelected() {
	    return this.samCommandGetSerialNumberSelected;
	}
	
	/// <summary>
	/// Selecting this clears the flag of SamCommandGetProductSerialNumber as well, since
	/// clearSelection touches every flag.
	/// </summary>
	public void selectSamCommandGetSerialNumber(NoArgument val) {
	    this.samCommandGetSerialNumber = val;
	    clearSelection();
	    this.samCommandGetSerialNumberSelected = true;
	}

            /// <summary>
            /// Tag 23, the second alternative typed HFScanParameters, after
            /// SamCommandScanFieldForCard at tag 6.
            /// </summary>
            [ASN1Element(Name="samCommandPerformAnticollision", IsOptional=false, HasTag=true, Tag=23, HasDefaultValue=false)]
	public HFScanParameters SamCommandPerformAnticollision
	{
	    set { 
	        selectSamCommandPerformAnticollision(value);
	    }
	    get {
	        return (HFScanParameters)samCommandPerformAnticollision;
	    }
	}

	public bool isSamCommandPerformAnticollisionSelected() {
	    return this.samCommandPerformAnticollisionSelected;
	}
	
	/// <summary>
	/// Passing the same HFScanParameters object used for ScanFieldForCard is allowed. The object
	/// ends up in two fields while only this flag is raised.
	/// </summary>
	public void selectSamCommandPerformAnticollision(HFScanParameters val) {
	    this.samCommandPerformAnticollision = val;
	    clearSelection();
	    this.samCommandPerformAnticollisionSelected = true;
	}

            /// <summary>
            /// Tag 24, an octet string. SamCommandOsdpSecureSession at tag 42 is a separate
            /// alternative with a structured SamCommandOsdp value.
            /// </summary>
            [ASN1Element(Name="samCommandOSDPCommand", IsOptional=false, HasTag=true, Tag=24, HasDefaultValue=false)]
            [ASN1OctetString(Name="")]
	public byte[] SamCommandOSDPCommand
	{
	    set { 
	        selectSamCommandOSDPCommand(value);
	    }
	    get {
	        return (byte[])samCommandOSDPCommand;
	    }
	}

	public bool isSamCommandOSDPCommandSelected() {
	    return this.samCommandOSDPCommandSelected;
	}
	
	/// <summary>
	/// Stores the byte array reference. Selecting this does not affect the SamCommandOsdp field
	/// beyond clearing its flag.
	/// </summary>
	public void selectSamCommandOSDPCommand(byte[] val) {
	    this.samCommandOSDPCommand = val;
	    clearSelection();
	    this.samCommandOSDPCommandSelected = true;
	}

            /// <summary>
            /// Tag 25, carrying an InterpreterCommand value.
            /// </summary>
            [ASN1Element(Name="samCommandInterpreter", IsOptional=false, HasTag=true, Tag=25, HasDefaultValue=false)]
	public InterpreterCommand SamCommandInterpreter
	{
	    set { 
	        selectSamCommandInterpreter(value);
	    }
	    get {
	        return (InterpreterCommand)samCommandInterpreter;
	    }
	}

	public bool isSamCommandInterpreterSelected() {
	    return this.samCommandInterpreterSelected;
	}
	
	/// <summary>
	/// The value is kept as given. The getter for this alternative returns it until the field is
	/// replaced.
	/// </summary>
	public void selectSamCommandInterpreter(InterpreterCommand val) {
	    this.samCommandInterpreter = val;
	    clearSelection();
	    this.samCommandInterpreterSelected = true;
	}

            /// <summary>
            /// Tag 26. ProcessConfigCard and ProcessFirmwareCard at tag 27 are adjacent NoArgument
            /// alternatives.
            /// </summary>
            [ASN1Element(Name="samCommandProcessConfigCard", IsOptional=false, HasTag=true, Tag=26, HasDefaultValue=false)]
	public NoArgument SamCommandProcessConfigCard
	{
	    set { 
	        selectSamCommandProcessConfigCard(value);
	    }
	    get {
	        return (NoArgument)samCommandProcessConfigCard;
	    }
	}

	public bool isSamCommandProcessConfigCardSelected() {
	    return this.samCommandProcessConfigCardSelected;
	}
	
	/// <summary>
	/// Selecting the config-card alternative clears the firmware-card flag, and the reverse holds
	/// too.
	/// </summary>
	public void selectSamCommandProcessConfigCard(NoArgument val) {
	    this.samCommandProcessConfigCard = val;
	    clearSelection();
	    this.samCommandProcessConfigCardSelected = true;
	}

            /// <summary>
            /// Tag 27, the firmware-card alternative next to the config-card one at tag 26.
            /// </summary>
            [ASN1Element(Name="samCommandProcessFirmwareCard", IsOptional=false, HasTag=true, Tag=27, HasDefaultValue=false)]
	public NoArgument SamCommandProcessFirmwareCard
	{
	    set { 
	        selectSamCommandProcessFirmwareCard(value);
	    }
	    get {
	        return (NoArgument)samCommandProcessFirmwareCard;
	    }
	}

	public bool isSamCommandProcessFirmwareCardSelected() {
	    return this.samCommandProcessFirmwareCardSelected;
	}
	
	public void selectSamCommandProcessFirmwareCard(NoArgument val) {
	    this.samCommandProcessFirmwareCard = val;
	    clearSelection();
	    this.samCommandProcessFirmwareCardSelected = true;
	}

                /// <summary>
                /// Tag 28. The only integer alternative, constrained by attribute to the range 1
                /// through 256. For example, 16 lies inside the range, while the field's initial 0
                /// does not.
                /// </summary>
                [ASN1Element(Name="samCommandGetRandomNumber", IsOptional=false, HasTag=true, Tag=28, HasDefaultValue=false)]
                [ASN1Integer(Name="")]    [ASN1ValueRangeConstraint( Min=1L, Max=256L )]
	public int SamCommandGetRandomNumber
	{
	    set { 
	        selectSamCommandGetRandomNumber(value);
	    }
	    get {
	        // Before selection this returns 0 rather than null, so
	        // isSamCommandGetRandomNumberSelected is the only way to tell an unset value from a
	        // set one.
	        return (int)samCommandGetRandomNumber;
	    }
	}

	public bool isSamCommandGetRandomNumberSelected() {
	    return this.samCommandGetRandomNumberSelected;
	}
	
	/// <summary>
	/// Stores val as given. The 1 through 256 range exists only as attribute metadata for the
	/// coder, and nothing in this method compares val against it.
	/// </summary>
	public void selectSamCommandGetRandomNumber(int val) {
	    this.samCommandGetRandomNumber = val;
	    clearSelection();
	    this.samCommandGetRandomNumberSelected = true;
	}

            /// <summary>
            /// Tag 29, a set counterpart to the get-content alternatives at tags 1 and 30.
            /// </summary>
            [ASN1Element(Name="samCommandSetContentElement", IsOptional=false, HasTag=true, Tag=29, HasDefaultValue=false)]
	public SamCommandSetContentElement SamCommandSetContentElement
	{
	    set { 
	        selectSamCommandSetContentElement(value);
	    }
	    get {
	        return (SamCommandSetContentElement)samCommandSetContentElement;
	    }
	}

	public bool isSamCommandSetContentElementSelected() {
	    return this.samCommandSetContentElementSelected;
	}
	
	/// <summary>
	/// The stored SamCommandSetContentElement is used only while this flag is the one raised.
	/// </summary>
	public void selectSamCommandSetContentElement(SamCommandSetContentElement val) {
	    this.samCommandSetContentElement = val;
	    clearSelection();
	    this.samCommandSetContentElementSelected = true;
	}

            /// <summary>
            /// Tag 30. This is the second alternative typed SamCommandGetContentElement, so the two
            /// alternatives are distinguished only by tag and flag.
            /// </summary>
            [ASN1Element(Name="samCommandGetContentElement2", IsOptional=false, HasTag=true, Tag=30, HasDefaultValue=false)]
	public SamCommandGetContentElement SamCommandGetContentElement2
	{
	    set { 
	        selectSamCommandGetContentElement2(value);
	    }
	    get {
	        return (SamCommandGetContentElement)samCommandGetContentElement2;
	    }
	}

	public bool isSamCommandGetContentElement2Selected() {
	    return this.samCommandGetContentElement2Selected;
	}
	
	/// <summary>
	/// Selecting this leaves isSamCommandGetContentElementSelected false, even when the same object
	/// is passed to both select methods.
	/// </summary>
	public void selectSamCommandGetContentElement2(SamCommandGetContentElement val) {
	    this.samCommandGetContentElement2 = val;
	    clearSelection();
	    this.samCommandGetContentElement2Selected = true;
	}

            /// <summary>
            /// Tag 31, carrying a SamCommandSetConfigurationItem value.
            /// </summary>
            [ASN1Element(Name="samCommandSetConfigurationItem", IsOptional=false, HasTag=true, Tag=31, HasDefaultValue=false)]
	public SamCommandSetConfigurationItem SamCommandSetConfigurationItem
	{
	    set { 
	        selectSamCommandSetConfigurationItem(value);
	    }
	    get {
	        return (SamCommandSetConfigurationItem)samCommandSetConfigurationItem;
	    }
	}

	public bool isSamCommandSetConfigurationItemSelected() {
	    return this.samCommandSetConfigurationItemSelected;
	}
	
	/// <summary>
	/// As with every alternative, the value field is written before clearSelection runs, and
	/// clearSelection never touches value fields.
	/// </summary>
	public void selectSamCommandSetConfigurationItem(SamCommandSetConfigurationItem val) {
	    this.samCommandSetConfigurationItem = val;
	    clearSelection();
	    this.samCommandSetConfigurationItemSelected = true;
	}

            /// <summary>
            /// Tag 32 with a NoArgument value.
            /// </summary>
            [ASN1Element(Name="samCommandGetLastReportedCardInfo", IsOptional=false, HasTag=true, Tag=32, HasDefaultValue=false)]
	public NoArgument SamCommandGetLastReportedCardInfo
	{
	    set { 
	        selectSamCommandGetLastReportedCardInfo(value);
	    }
	    get {
	        return (NoArgument)samCommandGetLastReportedCardInfo;
	    }
	}

	public bool isSamCommandGetLastReportedCardInfoSelected() {
	    return this.samCommandGetLastReportedCardInfoSelected;
	}
	
	/// <summary>
	/// Switches the choice to tag 32. Any previously chosen alternative keeps its value but loses
	/// its flag.
	/// </summary>
	public void selectSamCommandGetLastReportedCardInfo(NoArgument val) {
	    this.samCommandGetLastReportedCardInfo = val;
	    clearSelection();
	    this.samCommandGetLastReportedCardInfoSelected = true;
	}

            /// <summary>
            /// Tag 33, encoded as an OCTET STRING from the byte array.
            /// </summary>
            [ASN1Element(Name="samCommandDispatchSecureMessage", IsOptional=false, HasTag=true, Tag=33, HasDefaultValue=false)]
            [ASN1OctetString(Name="")]
	public byte[] SamCommandDispatchSecureMessage
	{
	    set { 
	        selectSamCommandDispatchSecureMessage(value);
	    }
	    get {
	        return (byte[])samCommandDispatchSecureMessage;
	    }
	}

	public bool isSamCommandDispatchSecureMessageSelected() {
	    return this.samCommandDispatchSecureMessageSelected;
	}
	
	/// <summary>
	/// Holds the caller's array by reference. A zero-length array is stored and selected in the
	/// same way as a longer one.
	/// </summary>
	public void selectSamCommandDispatchSecureMessage(byte[] val) {
	    this.samCommandDispatchSecureMessage = val;
	    clearSelection();
	    this.samCommandDispatchSecureMessageSelected = true;
	}

            /// <summary>
            /// Tag 34, carrying a SamCommandSecurePinEntry value.
            /// </summary>
            [ASN1Element(Name="samCommandSecurePinEntry", IsOptional=false, HasTag=true, Tag=34, HasDefaultValue=false)]
	public SamCommandSecurePinEntry SamCommandSecurePinEntry
	{
	    set { 
	        selectSamCommandSecurePinEntry(value);
	    }
	    get {
	        return (SamCommandSecurePinEntry)samCommandSecurePinEntry;
	    }
	}

	public bool isSamCommandSecurePinEntrySelected() {
	    return this.samCommandSecurePinEntrySelected;
	}
	
	/// <summary>
	/// Selecting this replaces whatever branch was active before. Only one flag can be true
	/// afterwards.
	/// </summary>
	public void selectSamCommandSecurePinEntry(SamCommandSecurePinEntry val) {
	    this.samCommandSecurePinEntry = val;
	    clearSelection();
	    this.samCommandSecurePinEntrySelected = true;
	}

            /// <summary>
            /// Tag 35. EnableEventLogging and DisableEventLogging at tag 36 are separate NoArgument
            /// alternatives.
            /// </summary>
            [ASN1Element(Name="samCommandEnableEventLogging", IsOptional=false, HasTag=true, Tag=35, HasDefaultValue=false)]
	public NoArgument SamCommandEnableEventLogging
	{
	    set { 
	        selectSamCommandEnableEventLogging(value);
	    }
	    get {
	        return (NoArgument)samCommandEnableEventLogging;
	    }
	}

	public bool isSamCommandEnableEventLoggingSelected() {
	    return this.samCommandEnableEventLoggingSelected;
	}
	
	/// <summary>
	/// Because selection is exclusive, one SAMCommand can carry enable or disable, never both.
	/// </summary>
	public void selectSamCommandEnableEventLogging(NoArgument val) {
	    this.samCommandEnableEventLogging = val;
	    clearSelection();
	    this.samCommandEnableEventLoggingSelected = true;
	}

            /// <summary>
            /// Tag 36, the disable counterpart of tag 35.
            /// </summary>
            [ASN1Element(Name="samCommandDisableEventLogging", IsOptional=false, HasTag=true, Tag=36, HasDefaultValue=false)]
	public NoArgument SamCommandDisableEventLogging
	{
	    set { 
	        selectSamCommandDisableEventLogging(value);
	    }
	    get {
	        return (NoArgument)samCommandDisableEventLogging;
	    }
	}

	public bool isSamCommandDisableEventLoggingSelected() {
	    return this.samCommandDisableEventLoggingSelected;
	}
	
	/// <summary>
	/// Selecting disable lowers the enable flag, even though the enable value field is left as it
	/// was.
	/// </summary>
	public void selectSamCommandDisableEventLogging(NoArgument val) {
	    this.samCommandDisableEventLogging = val;
	    clearSelection();
	    this.samCommandDisableEventLoggingSelected = true;
	}

            /// <summary>
            /// Tag 37, carrying a V100iSupportCommand value.
            /// </summary>
            [ASN1Element(Name="samCommandV100iSupport", IsOptional=false, HasTag=true, Tag=37, HasDefaultValue=false)]
	public V100iSupportCommand SamCommandV100iSupport
	{
	    set { 
	        selectSamCommandV100iSupport(value);
	    }
	    get {
	        return (V100iSupportCommand)samCommandV100iSupport;
	    }
	}

	public bool isSamCommandV100iSupportSelected() {
	    return this.samCommandV100iSupportSelected;
	}
	
	/// <summary>
	/// The value is stored by reference, then made the only active alternative by clearing all
	/// flags and raising this one.
	/// </summary>
	public void selectSamCommandV100iSupport(V100iSupportCommand val) {
	    this.samCommandV100iSupport = val;
	    clearSelection();
	    this.samCommandV100iSupportSelected = true;
	}

            /// <summary>
            /// Tag 38 with a NoArgument value, grouped by tag near the other card-processing
            /// alternatives at tags 26 and 27.
            /// </summary>
            [ASN1Element(Name="samCommandProcessKeyRollerCard", IsOptional=false, HasTag=true, Tag=38, HasDefaultValue=false)]
	public NoArgument SamCommandProcessKeyRollerCard
	{
	    set { 
	        selectSamCommandProcessKeyRollerCard(value);
	    }
	    get {
	        return (NoArgument)samCommandProcessKeyRollerCard;
	    }
	}

	public bool isSamCommandProcessKeyRollerCardSelected() {
	    return this.samCommandProcessKeyRollerCardSelected;
	}
	
	/// <summary>
	/// Follows the shared pattern. A null val is accepted and still marks this alternative
	/// selected.
	/// </summary>
	public void selectSamCommandProcessKeyRollerCard(NoArgument val) {
	    this.samCommandProcessKeyRollerCard = val;
	    clearSelection();
	    this.samCommandProcessKeyRollerCardSelected = true;
	}

            /// <summary>
            /// Tag 39, placed next to the store-entry alternative at tag 40.
            /// </summary>
            [ASN1Element(Name="samCommandGetPersistentStoreInfo", IsOptional=false, HasTag=true, Tag=39, HasDefaultValue=false)]
	public NoArgument SamCommandGetPersistentStoreInfo
	{
	    set { 
	        selectSamCommandGetPersistentStoreInfo(value);
	    }
	    get {
	        return (NoArgument)samCommandGetPersistentStoreInfo;
	    }
	}

	public bool isSamCommandGetPersistentStoreInfoSelected() {
	    return this.samCommandGetPersistentStoreInfoSelected;
	}
	
	/// <summary>
	/// Clears every other flag, including that of SamCommandGetStoreEntryInfo.
	/// </summary>
	public void selectSamCommandGetPersistentStoreInfo(NoArgument val) {
	    this.samCommandGetPersistentStoreInfo = val;
	    clearSelection();
	    this.samCommandGetPersistentStoreInfoSelected = true;
	}

                /// <summary>
                /// Tag 40, an octet-string alternative. Its attributes are formatted differently
                /// from the others, but they declare the same fields as the other OCTET STRING
                /// alternatives.
                /// </summary>
                [ASN1Element(Name="samCommandGetStoreEntryInfo", IsOptional=false, HasTag=true, Tag=40, HasDefaultValue=false)]
                [ASN1OctetString(Name="")]
	public byte[] SamCommandGetStoreEntryInfo
	{
	    set { 
	        selectSamCommandGetStoreEntryInfo(value);
	    }
	    get {
	        return (byte[])samCommandGetStoreEntryInfo;
	    }
	}

	public bool isSamCommandGetStoreEntryInfoSelected() {
	    return this.samCommandGetStoreEntryInfoSelected;
	}
	
	/// <summary>
	/// The byte array is stored without inspecting its length or content.
	/// </summary>
	public void selectSamCommandGetStoreEntryInfo(byte[] val) {
	    this.samCommandGetStoreEntryInfo = val;
	    clearSelection();
	    this.samCommandGetStoreEntryInfoSelected = true;
	}

            /// <summary>
            /// Tag 41 with a NoArgument value.
            /// </summary>
            [ASN1Element(Name="samCommandGetVmemStats", IsOptional=false, HasTag=true, Tag=41, HasDefaultValue=false)]
	public NoArgument SamCommandGetVmemStats
	{
	    set { 
	        selectSamCommandGetVmemStats(value);
	    }
	    get {
	        return (NoArgument)samCommandGetVmemStats;
	    }
	}

	public bool isSamCommandGetVmemStatsSelected() {
	    return this.samCommandGetVmemStatsSelected;
	}
	
	/// <summary>
	/// After this call the getter for any other alternative may still return an old value, but its
	/// is...Selected method returns false.
	/// </summary>
	public void selectSamCommandGetVmemStats(NoArgument val) {
	    this.samCommandGetVmemStats = val;
	    clearSelection();
	    this.samCommandGetVmemStatsSelected = true;
	}

            /// <summary>
            /// Tag 42. The property name says OsdpSecureSession, but the value type is
            /// SamCommandOsdp.
            /// </summary>
            [ASN1Element(Name="samCommandOsdpSecureSession", IsOptional=false, HasTag=true, Tag=42, HasDefaultValue=false)]
	public SamCommandOsdp SamCommandOsdpSecureSession
	{
	    set { 
	        selectSamCommandOsdpSecureSession(value);
	    }
	    get {
	        return (SamCommandOsdp)samCommandOsdpSecureSession;
	    }
	}

	public bool isSamCommandOsdpSecureSessionSelected() {
	    return this.samCommandOsdpSecureSessionSelected;
	}
	
	/// <summary>
	/// The parameter type is SamCommandOsdp, so any such object selects tag 42, whatever it
	/// contains.
	/// </summary>
	public void selectSamCommandOsdpSecureSession(SamCommandOsdp val) {
	    this.samCommandOsdpSecureSession = val;
	    clearSelection();
	    this.samCommandOsdpSecureSessionSelected = true;
	}

            /// <summary>
            /// Tag 43, an octet string held as a byte array.
            /// </summary>
            [ASN1Element(Name="samCommandGetItemKCV", IsOptional=false, HasTag=true, Tag=43, HasDefaultValue=false)]
            [ASN1OctetString(Name="")]
	public byte[] SamCommandGetItemKCV
	{
	    set { 
	        selectSamCommandGetItemKCV(value);
	    }
	    get {
	        return (byte[])samCommandGetItemKCV;
	    }
	}

	public bool isSamCommandGetItemKCVSelected() {
	    return this.samCommandGetItemKCVSelected;
	}
	
	/// <summary>
	/// The reference is kept as passed, so the caller and this command share one array.
	/// </summary>
	public void selectSamCommandGetItemKCV(byte[] val) {
	    this.samCommandGetItemKCV = val;
	    clearSelection();
	    this.samCommandGetItemKCVSelected = true;
	}

            /// <summary>
            /// Tag 44. The next alternative uses tag 46, so tag 45 is not declared here.
            /// </summary>
            [ASN1Element(Name="samCommandDebugger", IsOptional=false, HasTag=true, Tag=44, HasDefaultValue=false)]
	public SamCommandDebugger SamCommandDebugger
	{
	    set { 
	        selectSamCommandDebugger(value);
	    }
	    get {
	        return (SamCommandDebugger)samCommandDebugger;
	    }
	}

	public bool isSamCommandDebuggerSelected() {
	    return this.samCommandDebuggerSelected;
	}
	
	/// <summary>
	/// Selecting the debugger alternative clears every other flag in the same way as the other
	/// select methods.
	/// </summary>
	public void selectSamCommandDebugger(SamCommandDebugger val) {
	    this.samCommandDebugger = val;
	    clearSelection();
	    this.samCommandDebuggerSelected = true;
	}

            /// <summary>
            /// Tag 46, the first tag after the unused 45.
            /// </summary>
            [ASN1Element(Name="samCommandGetPhysMemInfo", IsOptional=false, HasTag=true, Tag=46, HasDefaultValue=false)]
	public NoArgument SamCommandGetPhysMemInfo
	{
	    set { 
	        selectSamCommandGetPhysMemInfo(value);
	    }
	    get {
	        return (NoArgument)samCommandGetPhysMemInfo;
	    }
	}

	public bool isSamCommandGetPhysMemInfoSelected() {
	    return this.samCommandGetPhysMemInfoSelected;
	}
	
	/// <summary>
	/// Stores a NoArgument and makes tag 46 the active branch.
	/// </summary>
	public void selectSamCommandGetPhysMemInfo(NoArgument val) {
	    this.samCommandGetPhysMemInfo = val;
	    clearSelection();
	    this.samCommandGetPhysMemInfoSelected = true;
	}

            /// <summary>
            /// Tag 47, carrying a SamCommandBioSOTest value.
            /// </summary>
            [ASN1Element(Name="samCommandBioSOTest", IsOptional=false, HasTag=true, Tag=47, HasDefaultValue=false)]
	public SamCommandBioSOTest SamCommandBioSOTest
	{
	    set { 
	        selectSamCommandBioSOTest(value);
	    }
	    get {
	        return (SamCommandBioSOTest)samCommandBioSOTest;
	    }
	}

	public bool isSamCommandBioSOTestSelected() {
	    return this.samCommandBioSOTestSelected;
	}
	
	/// <summary>
	/// The value object stays referenced by this instance until a later selectSamCommandBioSOTest
	/// call replaces it.
	/// </summary>
	public void selectSamCommandBioSOTest(SamCommandBioSOTest val) {
	    this.samCommandBioSOTest = val;
	    clearSelection();
	    this.samCommandBioSOTestSelected = true;
	}

            /// <summary>
            /// Tag 48. It begins a run of BioUtils alternatives that continues through tag 53.
            /// </summary>
            [ASN1Element(Name="samCommandBioUtilsLegacyGetAdminBit", IsOptional=false, HasTag=true, Tag=48, HasDefaultValue=false)]
	public NoArgument SamCommandBioUtilsLegacyGetAdminBit
	{
	    set { 
	        selectSamCommandBioUtilsLegacyGetAdminBit(value);
	    }
	    get {
	        return (NoArgument)samCommandBioUtilsLegacyGetAdminBit;
	    }
	}

	public bool isSamCommandBioUtilsLegacyGetAdminBitSelected() {
	    return this.samCommandBioUtilsLegacyGetAdminBitSelected;
	}
	
	/// <summary>
	/// The get-admin-bit alternative takes no data. Its set counterpart at tag 49 has its own value
	/// type.
	/// </summary>
	public void selectSamCommandBioUtilsLegacyGetAdminBit(NoArgument val) {
	    this.samCommandBioUtilsLegacyGetAdminBit = val;
	    clearSelection();
	    this.samCommandBioUtilsLegacyGetAdminBitSelected = true;
	}

            /// <summary>
            /// Tag 49, carrying a SamCommandBioUtilsLegacySetAdminBit value.
            /// </summary>
            [ASN1Element(Name="samCommandBioUtilsLegacySetAdminBit", IsOptional=false, HasTag=true, Tag=49, HasDefaultValue=false)]
	public SamCommandBioUtilsLegacySetAdminBit SamCommandBioUtilsLegacySetAdminBit
	{
	    set { 
	        selectSamCommandBioUtilsLegacySetAdminBit(value);
	    }
	    get {
	        return (SamCommandBioUtilsLegacySetAdminBit)samCommandBioUtilsLegacySetAdminBit;
	    }
	}

	public bool isSamCommandBioUtilsLegacySetAdminBitSelected() {
	    return this.samCommandBioUtilsLegacySetAdminBitSelected;
	}
	
	/// <summary>
	/// Selecting set clears the get flag at tag 48, so the two never appear together in one
	/// command.
	/// </summary>
	public void selectSamCommandBioUtilsLegacySetAdminBit(SamCommandBioUtilsLegacySetAdminBit val) {
	    this.samCommandBioUtilsLegacySetAdminBit = val;
	    clearSelection();
	    this.samCommandBioUtilsLegacySetAdminBitSelected = true;
	}

            /// <summary>
            /// Tag 50, carrying a SamCommandBioUtilsLegacyGetBioTemplate value.
            /// </summary>
            [ASN1Element(Name="samCommandBioUtilsLegacyGetBioTemplate", IsOptional=false, HasTag=true, Tag=50, HasDefaultValue=false)]
	public SamCommandBioUtilsLegacyGetBioTemplate SamCommandBioUtilsLegacyGetBioTemplate
	{
	    set { 
	        selectSamCommandBioUtilsLegacyGetBioTemplate(value);
	    }
	    get {
	        return (SamCommandBioUtilsLegacyGetBioTemplate)samCommandBioUtilsLegacyGetBioTemplate;
	    }
	}

	public bool isSamCommandBioUtilsLegacyGetBioTemplateSelected() {
	    return this.samCommandBioUtilsLegacyGetBioTemplateSelected;
	}
	
	/// <summary>
	/// Stores the value and makes tag 50 the only selected alternative.
	/// </summary>
	public void selectSamCommandBioUtilsLegacyGetBioTemplate(SamCommandBioUtilsLegacyGetBioTemplate val) {
	    this.samCommandBioUtilsLegacyGetBioTemplate = val;
	    clearSelection();
	    this.samCommandBioUtilsLegacyGetBioTemplateSelected = true;
	}

            /// <summary>
            /// Tag 51, next to the get-template alternative at tag 50 but with a separate value
            /// type.
            /// </summary>
            [ASN1Element(Name="samCommandBioUtilsLegacyEncodeBioTemplate", IsOptional=false, HasTag=true, Tag=51, HasDefaultValue=false)]
	public SamCommandBioUtilsLegacyEncodeBioTemplate SamCommandBioUtilsLegacyEncodeBioTemplate
	{
	    set { 
	        selectSamCommandBioUtilsLegacyEncodeBioTemplate(value);
	    }
	    get {
	        return (SamCommandBioUtilsLegacyEncodeBioTemplate)samCommandBioUtilsLegacyEncodeBioTemplate;
	    }
	}

	public bool isSamCommandBioUtilsLegacyEncodeBioTemplateSelected() {
	    return this.samCommandBioUtilsLegacyEncodeBioTemplateSelected;
	}
	
	/// <summary>
	/// Clears the tag 50 flag along with all others before raising this one.
	/// </summary>
	public void selectSamCommandBioUtilsLegacyEncodeBioTemplate(SamCommandBioUtilsLegacyEncodeBioTemplate val) {
	    this.samCommandBioUtilsLegacyEncodeBioTemplate = val;
	    clearSelection();
	    this.samCommandBioUtilsLegacyEncodeBioTemplateSelected = true;
	}

            /// <summary>
            /// Tag 52 with a NoArgument value.
            /// </summary>
            [ASN1Element(Name="samCommandBioUtilsWakeup", IsOptional=false, HasTag=true, Tag=52, HasDefaultValue=false)]
	public NoArgument SamCommandBioUtilsWakeup
	{
	    set { 
	        selectSamCommandBioUtilsWakeup(value);
	    }
	    get {
	        return (NoArgument)samCommandBioUtilsWakeup;
	    }
	}

	public bool isSamCommandBioUtilsWakeupSelected() {
	    return this.samCommandBioUtilsWakeupSelected;
	}
	
	/// <summary>
	/// As elsewhere, the NoArgument passed here carries nothing. The raised flag is what identifies
	/// the command.
	/// </summary>
	public void selectSamCommandBioUtilsWakeup(NoArgument val) {
	    this.samCommandBioUtilsWakeup = val;
	    clearSelection();
	    this.samCommandBioUtilsWakeupSelected = true;
	}

            /// <summary>
            /// Tag 53. The value type is KeypadResponse, while the property name says KeypressData.
            /// </summary>
            [ASN1Element(Name="samCommandBioUtilsKeypressData", IsOptional=false, HasTag=true, Tag=53, HasDefaultValue=false)]
	public KeypadResponse SamCommandBioUtilsKeypressData
	{
	    set { 
	        selectSamCommandBioUtilsKeypressData(value);
	    }
	    get {
	        return (KeypadResponse)samCommandBioUtilsKeypressData;
	    }
	}

	public bool isSamCommandBioUtilsKeypressDataSelected() {
	    return this.samCommandBioUtilsKeypressDataSelected;
	}
	
	/// <summary>
	/// Accepts a KeypadResponse and stores it by reference before the flags are reset.
	/// </summary>
	public void selectSamCommandBioUtilsKeypressData(KeypadResponse val) {
	    this.samCommandBioUtilsKeypressData = val;
	    clearSelection();
	    this.samCommandBioUtilsKeypressDataSelected = true;
	}

            /// <summary>
            /// Tag 54. It begins the run of soft-charging alternatives at tags 54 through 57, all
            /// typed NoArgument.
            /// </summary>
            [ASN1Element(Name="samCommandProcessSoftwareChargingCard", IsOptional=false, HasTag=true, Tag=54, HasDefaultValue=false)]
	public NoArgument SamCommandProcessSoftwareChargingCard
	{
	    set { 
	        selectSamCommandProcessSoftwareChargingCard(value);
	    }
	    get {
	        return (NoArgument)samCommandProcessSoftwareChargingCard;
	    }
	}

	public bool isSamCommandProcessSoftwareChargingCardSelected() {
	    return this.samCommandProcessSoftwareChargingCardSelected;
	}
	
	/// <summary>
	/// Only one of the four soft-charging alternatives can be flagged at a time, because each
	/// select clears all flags.
	/// </summary>
	public void selectSamCommandProcessSoftwareChargingCard(NoArgument val) {
	    this.samCommandProcessSoftwareChargingCard = val;
	    clearSelection();
	    this.samCommandProcessSoftwareChargingCardSelected = true;
	}

            /// <summary>
            /// Tag 55 with a NoArgument value.
            /// </summary>
            [ASN1Element(Name="samCommandGetSoftChargingFeatureOidValue", IsOptional=false, HasTag=true, Tag=55, HasDefaultValue=false)]
	public NoArgument SamCommandGetSoftChargingFeatureOidValue
	{
	    set { 
	        selectSamCommandGetSoftChargingFeatureOidValue(value);
	    }
	    get {
	        return (NoArgument)samCommandGetSoftChargingFeatureOidValue;
	    }
	}

	public bool isSamCommandGetSoftChargingFeatureOidValueSelected() {
	    return this.samCommandGetSoftChargingFeatureOidValueSelected;
	}
	
	/// <summary>
	/// Selecting this clears the tag 54 flag even though both alternatives hold NoArgument values.
	/// </summary>
	public void selectSamCommandGetSoftChargingFeatureOidValue(NoArgument val) {
	    this.samCommandGetSoftChargingFeatureOidValue = val;
	    clearSelection();
	    this.samCommandGetSoftChargingFeatureOidValueSelected = true;
	}

            /// <summary>
            /// Tag 56. It is distinct from SamCommandGetSerialNumber at tag 22.
            /// </summary>
            [ASN1Element(Name="samCommandGetProductSerialNumber", IsOptional=false, HasTag=true, Tag=56, HasDefaultValue=false)]
	public NoArgument SamCommandGetProductSerialNumber
	{
	    set { 
	        selectSamCommandGetProductSerialNumber(value);
	    }
	    get {
	        return (NoArgument)samCommandGetProductSerialNumber;
	    }
	}

	public bool isSamCommandGetProductSerialNumberSelected() {
	    return this.samCommandGetProductSerialNumberSelected;
	}
	
	/// <summary>
	/// After this call, isSamCommandGetSerialNumberSelected returns false.
	/// </summary>
	public void selectSamCommandGetProductSerialNumber(NoArgument val) {
	    this.samCommandGetProductSerialNumber = val;
	    clearSelection();
	    this.samCommandGetProductSerialNumberSelected = true;
	}

            /// <summary>
            /// Tag 57, the last soft-charging alternative.
            /// </summary>
            [ASN1Element(Name="samCommandProcessSoftChargingLicense", IsOptional=false, HasTag=true, Tag=57, HasDefaultValue=false)]
	public NoArgument SamCommandProcessSoftChargingLicense
	{
	    set { 
	        selectSamCommandProcessSoftChargingLicense(value);
	    }
	    get {
	        return (NoArgument)samCommandProcessSoftChargingLicense;
	    }
	}

	public bool isSamCommandProcessSoftChargingLicenseSelected() {
	    return this.samCommandProcessSoftChargingLicenseSelected;
	}
	
	/// <summary>
	/// Follows the shared store, clear, raise order.
	/// </summary>
	public void selectSamCommandProcessSoftChargingLicense(NoArgument val) {
	    this.samCommandProcessSoftChargingLicense = val;
	    clearSelection();
	    this.samCommandProcessSoftChargingLicenseSelected = true;
	}

            /// <summary>
            /// Tag 58 with a NoArgument value.
            /// </summary>
            [ASN1Element(Name="samCommandEndSessionISO", IsOptional=false, HasTag=true, Tag=58, HasDefaultValue=false)]
	public NoArgument SamCommandEndSessionISO
	{
	    set { 
	        selectSamCommandEndSessionISO(value);
	    }
	    get {
	        return (NoArgument)samCommandEndSessionISO;
	    }
	}

	public bool isSamCommandEndSessionISOSelected() {
	    return this.samCommandEndSessionISOSelected;
	}
	
	/// <summary>
	/// Makes tag 58 the active alternative, while older values in other fields stay in place.
	/// </summary>
	public void selectSamCommandEndSessionISO(NoArgument val) {
	    this.samCommandEndSessionISO = val;
	    clearSelection();
	    this.samCommandEndSessionISOSelected = true;
	}

            /// <summary>
            /// Tag 59. This element name, uwbAssemblyIf, lacks the samCommand prefix used by most
            /// other alternatives.
            /// </summary>
            [ASN1Element(Name="uwbAssemblyIf", IsOptional=false, HasTag=true, Tag=59, HasDefaultValue=false)]
	public NoArgument UwbAssemblyIf
	{
	    set { 
	        selectUwbAssemblyIf(value);
	    }
	    get {
	        return (NoArgument)uwbAssemblyIf;
	    }
	}

	public bool isUwbAssemblyIfSelected() {
	    return this.uwbAssemblyIfSelected;
	}
	
	/// <summary>
	/// Named selectUwbAssemblyIf, matching its field. It sets uwbAssemblyIfSelected and clears
	/// every other flag.
	/// </summary>
	public void selectUwbAssemblyIf(NoArgument val) {
	    this.uwbAssemblyIf = val;
	    clearSelection();
	    this.uwbAssemblyIfSelected = true;
	}

            /// <summary>
            /// Tag 60, an octet-string alternative.
            /// </summary>
            [ASN1Element(Name="samCommandVerifyFwUpdateHeaders", IsOptional=false, HasTag=true, Tag=60, HasDefaultValue=false)]
            [ASN1OctetString(Name="")]
	public byte[] SamCommandVerifyFwUpdateHeaders
	{
	    set { 
	        selectSamCommandVerifyFwUpdateHeaders(value);
	    }
	    get {
	        return (byte[])samCommandVerifyFwUpdateHeaders;
	    }
	}

	public bool isSamCommandVerifyFwUpdateHeadersSelected() {
	    return this.samCommandVerifyFwUpdateHeadersSelected;
	}
	
	/// <summary>
	/// The header bytes are kept as the caller's array reference, without length checks.
	/// </summary>
	public void selectSamCommandVerifyFwUpdateHeaders(byte[] val) {
	    this.samCommandVerifyFwUpdateHeaders = val;
	    clearSelection();
	    this.samCommandVerifyFwUpdateHeadersSelected = true;
	}

            /// <summary>
            /// Tag 61, carrying a SamCommandGenerateMilo value.
            /// </summary>
            [ASN1Element(Name="samCommandGenerateMilo", IsOptional=false, HasTag=true, Tag=61, HasDefaultValue=false)]
	public SamCommandGenerateMilo SamCommandGenerateMilo
	{
	    set { 
	        selectSamCommandGenerateMilo(value);
	    }
	    get {
	        return (SamCommandGenerateMilo)samCommandGenerateMilo;
	    }
	}

	public bool isSamCommandGenerateMiloSelected() {
	    return this.samCommandGenerateMiloSelected;
	}
	
	/// <summary>
	/// Stores the SamCommandGenerateMilo value and makes tag 61 the single selected alternative.
	/// </summary>
	public void selectSamCommandGenerateMilo(SamCommandGenerateMilo val) {
	    this.samCommandGenerateMilo = val;
	    clearSelection();
	    this.samCommandGenerateMiloSelected = true;
	}

            /// <summary>
            /// Tag 62 with a NoArgument value.
            /// </summary>
            [ASN1Element(Name="samCommandGetEcpInfo", IsOptional=false, HasTag=true, Tag=62, HasDefaultValue=false)]
	public NoArgument SamCommandGetEcpInfo
	{
	    set { 
	        selectSamCommandGetEcpInfo(value);
	    }
	    get {
	        return (NoArgument)samCommandGetEcpInfo;
	    }
	}

	public bool isSamCommandGetEcpInfoSelected() {
	    return this.samCommandGetEcpInfoSelected;
	}
	
	/// <summary>
	/// Clears every flag, then raises this one, in the shared order.
	/// </summary>
	public void selectSamCommandGetEcpInfo(NoArgument val) {
	    this.samCommandGetEcpInfo = val;
	    clearSelection();
	    this.samCommandGetEcpInfoSelected = true;
	}

            /// <summary>
            /// Tag 63, an octet string. The next alternative jumps to tag 70, so tags 64 through 69
            /// are not declared by any alternative.
            /// </summary>
            [ASN1Element(Name="samCommandCryptoEngineCmd", IsOptional=false, HasTag=true, Tag=63, HasDefaultValue=false)]
            [ASN1OctetString(Name="")]
	public byte[] SamCommandCryptoEngineCmd
	{
	    set { 
	        selectSamCommandCryptoEngineCmd(value);
	    }
	    get {
	        return (byte[])samCommandCryptoEngineCmd;
	    }
	}

	public bool isSamCommandCryptoEngineCmdSelected() {
	    return this.samCommandCryptoEngineCmdSelected;
	}
	
	/// <summary>
	/// Holds the byte array by reference. A null array still leaves this alternative selected.
	/// </summary>
	public void selectSamCommandCryptoEngineCmd(byte[] val) {
	    this.samCommandCryptoEngineCmd = val;
	    clearSelection();
	    this.samCommandCryptoEngineCmdSelected = true;
	}

            /// <summary>
            /// Tag 70, the first alternative after the gap from 64 to 69. It has its own
            /// SamCommandGetBioContentElement type, unlike the shared type at tags 1 and 30.
            /// </summary>
            [ASN1Element(Name="samCommandGetBioContentElement", IsOptional=false, HasTag=true, Tag=70, HasDefaultValue=false)]
	public SamCommandGetBioContentElement SamCommandGetBioContentElement
	{
	    set { 
	        selectSamCommandGetBioContentElement(value);
	    }
	    get {
	        return (SamCommandGetBioContentElement)samCommandGetBioContentElement;
	    }
	}

	public bool isSamCommandGetBioContentElementSelected() {
	    return this.samCommandGetBioContentElementSelected;
	}
	
	/// <summary>
	/// Selecting this does not affect the two SamCommandGetContentElement alternatives beyond
	/// clearing their flags.
	/// </summary>
	public void selectSamCommandGetBioContentElement(SamCommandGetBioContentElement val) {
	    this.samCommandGetBioContentElement = val;
	    clearSelection();
	    this.samCommandGetBioContentElementSelected = true;
	}

            /// <summary>
            /// Tag 71, carrying a SamCommandGenerateBioSio value.
            /// </summary>
            [ASN1Element(Name="samCommandGenerateBioSio", IsOptional=false, HasTag=true, Tag=71, HasDefaultValue=false)]
	public SamCommandGenerateBioSio SamCommandGenerateBioSio
	{
	    set { 
	        selectSamCommandGenerateBioSio(value);
	    }
	    get {
	        return (SamCommandGenerateBioSio)samCommandGenerateBioSio;
	    }
	}

	public bool isSamCommandGenerateBioSioSelected() {
	    return this.samCommandGenerateBioSioSelected;
	}
	
	/// <summary>
	/// Stores the value and makes tag 71 the active branch.
	/// </summary>
	public void selectSamCommandGenerateBioSio(SamCommandGenerateBioSio val) {
	    this.samCommandGenerateBioSio = val;
	    clearSelection();
	    this.samCommandGenerateBioSioSelected = true;
	}

            /// <summary>
            /// Tag 72 is the highest tag declared. Like tag 59, this element name lacks the
            /// samCommand prefix.
            /// </summary>
            [ASN1Element(Name="generateMultipleMcuImage", IsOptional=false, HasTag=true, Tag=72, HasDefaultValue=false)]
	public GenerateMultipleMcuImage GenerateMultipleMcuImage
	{
	    set { 
	        selectGenerateMultipleMcuImage(value);
	    }
	    get {
	        return (GenerateMultipleMcuImage)generateMultipleMcuImage;
	    }
	}

	public bool isGenerateMultipleMcuImageSelected() {
	    return this.generateMultipleMcuImageSelected;
	}
	
	/// <summary>
	/// The last select method. Like the others, it depends on clearSelection listing every flag.
	/// </summary>
	public void selectGenerateMultipleMcuImage(GenerateMultipleMcuImage val) {
	    this.generateMultipleMcuImage = val;
	    clearSelection();
	    this.generateMultipleMcuImageSelected = true;
	}

	/// <summary>
	/// Keeps the rule that at most one flag is true after any select call. Any new alternative
	/// needs its flag added here, or selecting another branch would leave two flags true.
	/// </summary>
	private void clearSelection() {
	    // Only flags are reset. Value fields keep their contents, which is why getters can return
	    // data from a branch that is no longer selected.
	    this.samCommandStartSelected = false;
	    this.samCommandGetContentElementSelected = false;
	    this.samCommandGetVersionInfoSelected = false;
	    this.samCommandSuspendAutonomousModeSelected = false;
	    this.samCommandResumeAutonomousModeSelected = false;
	    this.samCommandProcessCardApiSelected = false;
	    this.samCommandScanFieldForCardSelected = false;
	    this.samCommandScanAndProcessMediaSelected = false;
	    this.samCommandSetCorePropertiesSelected = false;
	    this.samCommandRestoreInternalStoreSelected = false;
	    this.samCommandSetHwIONotificationSelected = false;
	    this.samCommandSetDetectedCardInfoSelected = false;
	    this.samCommandTurnRfFieldOffSelected = false;
	    this.samCommandSecureChannelInitAuthSelected = false;
	    this.samCommandSecureChannelContinueAuthSelected = false;
	    this.samCommandSecureChannelTerminateSelected = false;
	    this.samCommandTrackCardSelected = false;
	    this.samCommandProcessAESEncryptedCommandSelected = false;
	    this.samCommandProcessSNMPMessageSelected = false;
	    this.samCommandBackupInternalStoreSelected = false;
	    this.samCommandGetSerialNumberSelected = false;
	    this.samCommandPerformAnticollisionSelected = false;
	    this.samCommandOSDPCommandSelected = false;
	    this.samCommandInterpreterSelected = false;
	    this.samCommandProcessConfigCardSelected = false;
	    this.samCommandProcessFirmwareCardSelected = false;
	    this.samCommandGetRandomNumberSelected = false;
	    this.samCommandSetContentElementSelected = false;
	    this.samCommandGetContentElement2Selected = false;
	    this.samCommandSetConfigurationItemSelected = false;
	    this.samCommandGetLastReportedCardInfoSelected = false;
	    this.samCommandDispatchSecureMessageSelected = false;
	    this.samCommandSecurePinEntrySelected = false;
	    this.samCommandEnableEventLoggingSelected = false;
	    this.samCommandDisableEventLoggingSelected = false;
	    this.samCommandV100iSupportSelected = false;
	    this.samCommandProcessKeyRollerCardSelected = false;
	    this.samCommandGetPersistentStoreInfoSelected = false;
	    this.samCommandGetStoreEntryInfoSelected = false;
	    this.samCommandGetVmemStatsSelected = false;
	    this.samCommandOsdpSecureSessionSelected = false;
	    this.samCommandGetItemKCVSelected = false;
	    this.samCommandDebuggerSelected = false;
	    this.samCommandGetPhysMemInfoSelected = false;
	    this.samCommandBioSOTestSelected = false;
	    this.samCommandBioUtilsLegacyGetAdminBitSelected = false;
	    this.samCommandBioUtilsLegacySetAdminBitSelected = false;
	    this.samCommandBioUtilsLegacyGetBioTemplateSelected = false;
	    this.samCommandBioUtilsLegacyEncodeBioTemplateSelected = false;
	    this.samCommandBioUtilsWakeupSelected = false;
	    this.samCommandBioUtilsKeypressDataSelected = false;
	    this.samCommandProcessSoftwareChargingCardSelected = false;
	    this.samCommandGetSoftChargingFeatureOidValueSelected = false;
	    this.samCommandGetProductSerialNumberSelected = false;
	    this.samCommandProcessSoftChargingLicenseSelected = false;
	    this.samCommandEndSessionISOSelected = false;
	    this.uwbAssemblyIfSelected = false;
	    this.samCommandVerifyFwUpdateHeadersSelected = false;
	    this.samCommandGenerateMiloSelected = false;
	    this.samCommandGetEcpInfoSelected = false;
	    this.samCommandCryptoEngineCmdSelected = false;
	    this.samCommandGetBioContentElementSelected = false;
	    this.samCommandGenerateBioSioSelected = false;
	    // This is the final flag in the list, matching the last alternative declared above, so all
	    // sixty-four flags are covered.
	    this.generateMultipleMcuImageSelected = false;
	}

        /// <summary>
        /// Does nothing, because no alternative declares a default value. An instance therefore
        /// stays with no branch selected until a select method or property setter runs.
        /// </summary>
        public void initWithDefaults()
        {
        }

	/// <summary>
	/// Returns the single static metadata object built for the SAMCommand type, so every instance
	/// hands out the same reference.
	/// </summary>
	public IASN1PreparedElementData PreparedData {
		get {
			return preparedData;
		}
	}
}
}
