/*
 * Maps an ASN.1 CHOICE of sidecar commands, plus several empty NULL command types, onto classes
 * that the org.bn coders read through their attributes. SideCarCommand keeps one private field per
 * alternative and a matching Selected flag. Each public property setter hands its value to a
 * select method, which stores it, raises its own flag and lowers every other flag, so after any
 * select call exactly one flag is true. Callers ask the is...Selected methods which alternative is
 * active before reading its property. Each class builds its prepared element data once, in a
 * static field derived from its own type, and every instance returns that shared object through
 * PreparedData.
 */
namespace QuaroFen.Asn1.Messaging.Artemis {
    using org.bn.attributes;
    using org.bn.attributes.constraints;
    using org.bn.coders;
    using org.bn.types;
    using org.bn;
    
    
    /// <summary>
    /// Choice class for Choice type SideCarCommand
    /// </summary>
    [ASN1PreparedElement()]
    [ASN1Choice(Name="SideCarCommand")]
    public class SideCarCommand : IASN1PreparedElement {
        
        /// <summary>
        /// SideCarCommandGetVersion
        /// </summary>
        SideCarCommandGetVersion getVersion;
        /// <summary>
        /// Each alternative pairs a value field with a Selected flag like this one, and the flag,
        /// not a non-null value, marks the active alternative. All flags start false, so a newly
        /// constructed SideCarCommand has nothing selected until a select method or property setter
        /// runs.
        /// </summary>
        bool getVersionSelected;
        
        /// <summary>
        /// SideCarCommandRsvd
        /// </summary>
        SideCarCommandRsvd rsvd;
        /// <summary>
        /// Flags are written only inside the select methods. Each flag is set true by its own
        /// method and false by every one of the other twenty-four, and that is what keeps at most
        /// one of them true.
        /// </summary>
        bool rsvdSelected;
        
        /// <summary>
        /// SideCarCommandInitBootload
        /// </summary>
        SideCarCommandInitBootload initBootload;
        bool initBootloadSelected;
        
        /// <summary>
        /// SideCarCommandPlatformInfo
        /// </summary>
        SideCarCommandPlatformInfo platformInfo;
        bool platformInfoSelected;
        
        /// <summary>
        /// SideCarCommandSetSerComm
        /// </summary>
        SideCarCommandSetSerComm setSerComm;
        /// <summary>
        /// The value fields are never cleared. This field can still hold an earlier
        /// SideCarCommandSetSerComm after another alternative has been chosen, and only
        /// setSerCommSelected says whether that value counts.
        /// </summary>
        bool setSerCommSelected;
        
        /// <summary>
        /// SideCarCommandSetRegister
        /// </summary>
        SideCarCommandSetRegister setRegister;
        bool setRegisterSelected;
        
        /// <summary>
        /// SideCarCommandGetRegister
        /// </summary>
        SideCarCommandGetRegister getRegister;
        bool getRegisterSelected;
        
        /// <summary>
        /// SideCarCommandGetStatus
        /// </summary>
        SideCarCommandGetStatus getStatus;
        bool getStatusSelected;
        
        /// <summary>
        /// SideCarCommandFinalizeInit
        /// </summary>
        SideCarCommandFinalizeInit finalizeInit;
        bool finalizeInitSelected;
        
        /// <summary>
        /// SideCarCommandReset
        /// </summary>
        SideCarCommandReset reset;
        bool resetSelected;
        
        /// <summary>
        /// SideCarCommandSetI2CAutowait
        /// </summary>
        SideCarCommandSetI2CAutowait setI2CAutowait;
        bool setI2CAutowaitSelected;
        
        /// <summary>
        /// SideCarCommandGetVmemStats
        /// </summary>
        SideCarCommandGetVmemStats getVmemStats;
        bool getVmemStatsSelected;
        
        /// <summary>
        /// SideCarCommandGetChipUid
        /// </summary>
        SideCarCommandGetChipUid getChipUid;
        bool getChipUidSelected;
        
        /// <summary>
        /// NoArgument
        /// </summary>
        NoArgument uartEnabledForSnmpLoader;
        /// <summary>
        /// This flag, the next two and uartOpenSelected belong to the four alternatives typed
        /// NoArgument. Their value types are identical, so only the raised flag tells them apart
        /// here, and in encoded form only the context tag does.
        /// </summary>
        bool uartEnabledForSnmpLoaderSelected;
        
        /// <summary>
        /// NoArgument
        /// </summary>
        NoArgument uartEnabledForCoreBootload;
        bool uartEnabledForCoreBootloadSelected;
        
        /// <summary>
        /// NoArgument
        /// </summary>
        NoArgument uartEnabled;
        bool uartEnabledSelected;
        
        /// <summary>
        /// SideCarCommandNotifySAMProperties
        /// </summary>
        SideCarCommandNotifySAMProperties notifySAMProperties;
        bool notifySAMPropertiesSelected;
        
        /// <summary>
        /// ExternalFlashCommand
        /// </summary>
        ExternalFlashCommand externalFlashCommand;
        /// <summary>
        /// externalFlashCommand, memoryOperations and errorLogCommand hold types declared without
        /// the SideCarCommand prefix, but their select methods handle them exactly like the other
        /// alternatives.
        /// </summary>
        bool externalFlashCommandSelected;
        
        /// <summary>
        /// MemoryOperationsCommand
        /// </summary>
        MemoryOperationsCommand memoryOperations;
        bool memoryOperationsSelected;
        
        /// <summary>
        /// SideCarCommandGetBootVersion
        /// </summary>
        SideCarCommandGetBootVersion getBootVersion;
        bool getBootVersionSelected;
        
        /// <summary>
        /// ErrorLogCommands
        /// </summary>
        ErrorLogCommands errorLogCommand;
        bool errorLogCommandSelected;
        
        /// <summary>
        /// NoArgument
        /// </summary>
        NoArgument uartOpen;
        bool uartOpenSelected;
        
        /// <summary>
        /// SideCarCommandGetDeviceId
        /// </summary>
        SideCarCommandGetDeviceId getDeviceId;
        bool getDeviceIdSelected;
        
        /// <summary>
        /// SideCarCommandGetStatusAsn1Compliant
        /// </summary>
        SideCarCommandGetStatusAsn1Compliant getStatusAsn1Compliant;
        bool getStatusAsn1CompliantSelected;
        
        /// <summary>
        /// HeartbeatRequest
        /// </summary>
        HeartbeatRequest heartbeatRequest;
        /// <summary>
        /// Last of the twenty-five flags. Its own select method clears the other twenty-four, and
        /// each other select method clears this one.
        /// </summary>
        bool heartbeatRequestSelected;
        
        /// <summary>
        /// Default constructor
        /// </summary>
        public SideCarCommand() {
        }
        
        /// <summary>
        /// Built once, when the class is first initialized, from the attributes on the
        /// SideCarCommand type and its properties, then shared by all instances through
        /// PreparedData. Because this is a static initializer, an exception thrown by CoderFactory
        /// here would show up as a type-initialization failure on first use of the class.
        /// </summary>
        static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(SideCarCommand));
        
        /// <summary>
        /// Context tags 0 to 24 follow declaration order, one per alternative, and must stay
        /// distinct because an encoded CHOICE carries only the tag of the chosen alternative.
        /// IsOptional is false on every alternative even though only one of them is present at a
        /// time.
        /// </summary>
        [ASN1Element(Name="sideCarCommandGetVersion", IsOptional=false, HasTag=true, Tag=0, HasDefaultValue=false)]
        public SideCarCommandGetVersion SideCarCommandGetVersion {
            // Returns the stored field whether or not this alternative is selected. After another
            // alternative is chosen it can still return an older value, so check
            // isSideCarCommandGetVersionSelected first.
            get {
                return this.getVersion;
            }
            // The setter delegates to the select method. Assigning the property therefore also
            // makes this alternative the active one and deselects the rest, even when the assigned
            // value is null.
            set {
                selectSideCarCommandGetVersion(value);
            }
        }
        
        [ASN1Element(Name="sideCarCommandRsvd", IsOptional=false, HasTag=true, Tag=1, HasDefaultValue=false)]
        public SideCarCommandRsvd SideCarCommandRsvd {
            get {
                return this.rsvd;
            }
            // Like every setter in this class, it does no work of its own. Changing selection
            // rules means changing the select method, not this accessor.
            set {
                selectSideCarCommandRsvd(value);
            }
        }
        
        [ASN1Element(Name="sideCarCommandInitBootload", IsOptional=false, HasTag=true, Tag=2, HasDefaultValue=false)]
        public SideCarCommandInitBootload SideCarCommandInitBootload {
            get {
                return this.initBootload;
            }
            set {
                selectSideCarCommandInitBootload(value);
            }
        }
        
        [ASN1Element(Name="sideCarCommandPlatformInfo", IsOptional=false, HasTag=true, Tag=3, HasDefaultValue=false)]
        public SideCarCommandPlatformInfo SideCarCommandPlatformInfo {
            get {
                return this.platformInfo;
            }
            set {
                selectSideCarCommandPlatformInfo(value);
            }
        }
        
        [ASN1Element(Name="sideCarCommandSetSerComm", IsOptional=false, HasTag=true, Tag=4, HasDefaultValue=false)]
        public SideCarCommandSetSerComm SideCarCommandSetSerComm {
            get {
                return this.setSerComm;
            }
            set {
                selectSideCarCommandSetSerComm(value);
            }
        }
        
        [ASN1Element(Name="sideCarCommandSetRegister", IsOptional=false, HasTag=true, Tag=5, HasDefaultValue=false)]
        public SideCarCommandSetRegister SideCarCommandSetRegister {
            get {
                return this.setRegister;
            }
            set {
                selectSideCarCommandSetRegister(value);
            }
        }
        
        [ASN1Element(Name="sideCarCommandGetRegister", IsOptional=false, HasTag=true, Tag=6, HasDefaultValue=false)]
        public SideCarCommandGetRegister SideCarCommandGetRegister {
            get {
                return this.getRegister;
            }
            set {
                selectSideCarCommandGetRegister(value);
            }
        }
        
        /// <summary>
        /// Tag 7 is this GetStatus alternative. Tag 23 carries the separate
        /// SideCarCommandGetStatusAsn1Compliant type, so the two are distinct alternatives with
        /// distinct flags and fields.
        /// </summary>
        [ASN1Element(Name="sideCarCommandGetStatus", IsOptional=false, HasTag=true, Tag=7, HasDefaultValue=false)]
        public SideCarCommandGetStatus SideCarCommandGetStatus {
            get {
                return this.getStatus;
            }
            set {
                selectSideCarCommandGetStatus(value);
            }
        }
        
        [ASN1Element(Name="sideCarCommandFinalizeInit", IsOptional=false, HasTag=true, Tag=8, HasDefaultValue=false)]
        public SideCarCommandFinalizeInit SideCarCommandFinalizeInit {
            get {
                return this.finalizeInit;
            }
            set {
                selectSideCarCommandFinalizeInit(value);
            }
        }
        
        /// <summary>
        /// The setter selects tag 9 and clears every other flag. The getter returns the reset field
        /// unconditionally.
        /// </summary>
        [ASN1Element(Name="sideCarCommandReset", IsOptional=false, HasTag=true, Tag=9, HasDefaultValue=false)]
        public SideCarCommandReset SideCarCommandReset {
            get {
                return this.reset;
            }
            set {
                selectSideCarCommandReset(value);
            }
        }
        
        [ASN1Element(Name="sideCarCommandSetI2CAutowait", IsOptional=false, HasTag=true, Tag=10, HasDefaultValue=false)]
        public SideCarCommandSetI2CAutowait SideCarCommandSetI2CAutowait {
            get {
                return this.setI2CAutowait;
            }
            set {
                selectSideCarCommandSetI2CAutowait(value);
            }
        }
        
        [ASN1Element(Name="sideCarCommandGetVmemStats", IsOptional=false, HasTag=true, Tag=11, HasDefaultValue=false)]
        public SideCarCommandGetVmemStats SideCarCommandGetVmemStats {
            get {
                return this.getVmemStats;
            }
            set {
                selectSideCarCommandGetVmemStats(value);
            }
        }
        
        [ASN1Element(Name="sideCarCommandGetChipUid", IsOptional=false, HasTag=true, Tag=12, HasDefaultValue=false)]
        public SideCarCommandGetChipUid SideCarCommandGetChipUid {
            get {
                return this.getChipUid;
            }
            set {
                selectSideCarCommandGetChipUid(value);
            }
        }
        
        /// <summary>
        /// Tags 13, 14, 15 and 21 all carry NoArgument and differ only in tag, field and flag.
        /// Example: assigning one NoArgument object to this property and then to
        /// SideCarCommandNotifyCoreUartIsEnabled leaves tag 15 selected and tag 13 deselected,
        /// though both fields now reference that object.
        /// </summary>
        [ASN1Element(Name="sideCarCommandNotifyCoreUartIsEnabledForSnmpLoader", IsOptional=false, HasTag=true, Tag=13, HasDefaultValue=false)]
        public NoArgument SideCarCommandNotifyCoreUartIsEnabledForSnmpLoader {
            get {
                return this.uartEnabledForSnmpLoader;
            }
            set {
                selectSideCarCommandNotifyCoreUartIsEnabledForSnmpLoader(value);
            }
        }
        
        [ASN1Element(Name="sideCarCommandNotifyCoreUartIsEnabledForCoreBootload", IsOptional=false, HasTag=true, Tag=14, HasDefaultValue=false)]
        public NoArgument SideCarCommandNotifyCoreUartIsEnabledForCoreBootload {
            get {
                return this.uartEnabledForCoreBootload;
            }
            set {
                selectSideCarCommandNotifyCoreUartIsEnabledForCoreBootload(value);
            }
        }
        
        [ASN1Element(Name="sideCarCommandNotifyCoreUartIsEnabled", IsOptional=false, HasTag=true, Tag=15, HasDefaultValue=false)]
        public NoArgument SideCarCommandNotifyCoreUartIsEnabled {
            get {
                return this.uartEnabled;
            }
            set {
                selectSideCarCommandNotifyCoreUartIsEnabled(value);
            }
        }
        
        [ASN1Element(Name="sideCarCommandNotifySAMProperties", IsOptional=false, HasTag=true, Tag=16, HasDefaultValue=false)]
        public SideCarCommandNotifySAMProperties SideCarCommandNotifySAMProperties {
            get {
                return this.notifySAMProperties;
            }
            set {
                selectSideCarCommandNotifySAMProperties(value);
            }
        }
        
        /// <summary>
        /// Tags 17, 18, 20 and 24 use types whose names lack the SideCarCommand prefix. The
        /// property names keep the prefix, and the select and query method names follow the
        /// property names.
        /// </summary>
        [ASN1Element(Name="sideCarCommandExternalFlashCommand", IsOptional=false, HasTag=true, Tag=17, HasDefaultValue=false)]
        public ExternalFlashCommand SideCarCommandExternalFlashCommand {
            get {
                return this.externalFlashCommand;
            }
            set {
                selectSideCarCommandExternalFlashCommand(value);
            }
        }
        
        [ASN1Element(Name="sideCarCommandMemoryOperations", IsOptional=false, HasTag=true, Tag=18, HasDefaultValue=false)]
        public MemoryOperationsCommand SideCarCommandMemoryOperations {
            get {
                return this.memoryOperations;
            }
            set {
                selectSideCarCommandMemoryOperations(value);
            }
        }
        
        [ASN1Element(Name="sideCarCommandGetBootVersion", IsOptional=false, HasTag=true, Tag=19, HasDefaultValue=false)]
        public SideCarCommandGetBootVersion SideCarCommandGetBootVersion {
            get {
                return this.getBootVersion;
            }
            set {
                selectSideCarCommandGetBootVersion(value);
            }
        }
        
        [ASN1Element(Name="sideCarCommandErrorLogCommand", IsOptional=false, HasTag=true, Tag=20, HasDefaultValue=false)]
        public ErrorLogCommands SideCarCommandErrorLogCommand {
            get {
                return this.errorLogCommand;
            }
            set {
                selectSideCarCommandErrorLogCommand(value);
            }
        }
        
        /// <summary>
        /// Tag 21 is the fourth NoArgument alternative. It sits after tag 20 rather than beside
        /// tags 13 to 15, and its backing field is uartOpen.
        /// </summary>
        [ASN1Element(Name="sideCarCommandNotifyCoreUartIsOpen", IsOptional=false, HasTag=true, Tag=21, HasDefaultValue=false)]
        public NoArgument SideCarCommandNotifyCoreUartIsOpen {
            get {
                return this.uartOpen;
            }
            set {
                selectSideCarCommandNotifyCoreUartIsOpen(value);
            }
        }
        
        [ASN1Element(Name="sideCarCommandGetDeviceId", IsOptional=false, HasTag=true, Tag=22, HasDefaultValue=false)]
        public SideCarCommandGetDeviceId SideCarCommandGetDeviceId {
            get {
                return this.getDeviceId;
            }
            set {
                selectSideCarCommandGetDeviceId(value);
            }
        }
        
        [ASN1Element(Name="sideCarCommandGetStatusAsn1Compliant", IsOptional=false, HasTag=true, Tag=23, HasDefaultValue=false)]
        public SideCarCommandGetStatusAsn1Compliant SideCarCommandGetStatusAsn1Compliant {
            get {
                return this.getStatusAsn1Compliant;
            }
            set {
                selectSideCarCommandGetStatusAsn1Compliant(value);
            }
        }
        
        /// <summary>
        /// Highest tag in the choice. A new alternative needs its own field, flag, tagged property,
        /// query method and select method. Every existing select method must also clear the new
        /// flag, or two alternatives could read as selected.
        /// </summary>
        [ASN1Element(Name="sideCarCommandHeartbeatRequest", IsOptional=false, HasTag=true, Tag=24, HasDefaultValue=false)]
        public HeartbeatRequest SideCarCommandHeartbeatRequest {
            get {
                return this.heartbeatRequest;
            }
            set {
                selectSideCarCommandHeartbeatRequest(value);
            }
        }
        
        /// <summary>
        /// Verifies if component with name SideCarCommandGetVersion is selected
        /// </summary>
        public bool isSideCarCommandGetVersionSelected() {
            // Reads only the flag. It reports true even when null was selected, and false on a new
            // instance.
            return this.getVersionSelected;
        }
        
        /// <summary>
        /// Selects component SideCarCommandGetVersion
        /// </summary>
        public void selectSideCarCommandGetVersion(SideCarCommandGetVersion val) {
            // The value is stored before any flag changes. The values of the other alternatives
            // stay in their fields, and only their flags are lowered.
            this.getVersion = val;
            // Raising this flag and lowering the other twenty-four keeps exactly one alternative
            // active. Calling this method again only replaces getVersion, and the flags end in the
            // same state.
            this.getVersionSelected = true;
            this.rsvdSelected = false;
            this.initBootloadSelected = false;
            this.platformInfoSelected = false;
            this.setSerCommSelected = false;
            this.setRegisterSelected = false;
            this.getRegisterSelected = false;
            this.getStatusSelected = false;
            this.finalizeInitSelected = false;
            this.resetSelected = false;
            this.setI2CAutowaitSelected = false;
            this.getVmemStatsSelected = false;
            this.getChipUidSelected = false;
            this.uartEnabledForSnmpLoaderSelected = false;
            this.uartEnabledForCoreBootloadSelected = false;
            this.uartEnabledSelected = false;
            this.notifySAMPropertiesSelected = false;
            this.externalFlashCommandSelected = false;
            this.memoryOperationsSelected = false;
            this.getBootVersionSelected = false;
            this.errorLogCommandSelected = false;
            this.uartOpenSelected = false;
            this.getDeviceIdSelected = false;
            this.getStatusAsn1CompliantSelected = false;
            this.heartbeatRequestSelected = false;
        }
        
        /// <summary>
        /// Verifies if component with name SideCarCommandRsvd is selected
        /// </summary>
        public bool isSideCarCommandRsvdSelected() {
            // Example: selectSideCarCommandGetVersion(a) followed by selectSideCarCommandRsvd(b)
            // makes this true and isSideCarCommandGetVersionSelected false, while the
            // SideCarCommandGetVersion getter still returns a.
            return this.rsvdSelected;
        }
        
        /// <summary>
        /// Selects component SideCarCommandRsvd
        /// </summary>
        public void selectSideCarCommandRsvd(SideCarCommandRsvd val) {
            // Follows the same pattern as every select method. It stores rsvd, sets rsvdSelected,
            // then clears each of the other twenty-four flags in declaration order, skipping only
            // its own.
            this.rsvd = val;
            this.rsvdSelected = true;
            this.getVersionSelected = false;
            this.initBootloadSelected = false;
            this.platformInfoSelected = false;
            this.setSerCommSelected = false;
            this.setRegisterSelected = false;
            this.getRegisterSelected = false;
            this.getStatusSelected = false;
            this.finalizeInitSelected = false;
            this.resetSelected = false;
            this.setI2CAutowaitSelected = false;
            this.getVmemStatsSelected = false;
            this.getChipUidSelected = false;
            this.uartEnabledForSnmpLoaderSelected = false;
            this.uartEnabledForCoreBootloadSelected = false;
            this.uartEnabledSelected = false;
            this.notifySAMPropertiesSelected = false;
            this.externalFlashCommandSelected = false;
            this.memoryOperationsSelected = false;
            this.getBootVersionSelected = false;
            this.errorLogCommandSelected = false;
            this.uartOpenSelected = false;
            this.getDeviceIdSelected = false;
            this.getStatusAsn1CompliantSelected = false;
            this.heartbeatRequestSelected = false;
        }
        
        /// <summary>
        /// Verifies if component with name SideCarCommandInitBootload is selected
        /// </summary>
        public bool isSideCarCommandInitBootloadSelected() {
            // True only while tag 2 is the active alternative. Any later select call for another
            // alternative turns it false.
            return this.initBootloadSelected;
        }
        
        /// <summary>
        /// Selects component SideCarCommandInitBootload
        /// </summary>
        public void selectSideCarCommandInitBootload(SideCarCommandInitBootload val) {
            // There is no check on val. A null SideCarCommandInitBootload is stored and still
            // marks tag 2 as selected.
            this.initBootload = val;
            this.initBootloadSelected = true;
            this.getVersionSelected = false;
            this.rsvdSelected = false;
            this.platformInfoSelected = false;
            this.setSerCommSelected = false;
            this.setRegisterSelected = false;
            this.getRegisterSelected = false;
            this.getStatusSelected = false;
            this.finalizeInitSelected = false;
            this.resetSelected = false;
            this.setI2CAutowaitSelected = false;
            this.getVmemStatsSelected = false;
            this.getChipUidSelected = false;
            this.uartEnabledForSnmpLoaderSelected = false;
            this.uartEnabledForCoreBootloadSelected = false;
            this.uartEnabledSelected = false;
            this.notifySAMPropertiesSelected = false;
            this.externalFlashCommandSelected = false;
            this.memoryOperationsSelected = false;
            this.getBootVersionSelected = false;
            this.errorLogCommandSelected = false;
            this.uartOpenSelected = false;
            this.getDeviceIdSelected = false;
            this.getStatusAsn1CompliantSelected = false;
            this.heartbeatRequestSelected = false;
        }
        
        /// <summary>
        /// Verifies if component with name SideCarCommandPlatformInfo is selected
        /// </summary>
        public bool isSideCarCommandPlatformInfoSelected() {
            // Depends entirely on platformInfoSelected. The platformInfo field alone cannot answer
            // this, because it may hold a value left from an earlier selection.
            return this.platformInfoSelected;
        }
        
        /// <summary>
        /// Selects component SideCarCommandPlatformInfo
        /// </summary>
        public void selectSideCarCommandPlatformInfo(SideCarCommandPlatformInfo val) {
            // Writes the value first, then the flags. No other member reads the flags in between,
            // so the order of the clearing lines does not affect the final state.
            this.platformInfo = val;
            this.platformInfoSelected = true;
            this.getVersionSelected = false;
            this.rsvdSelected = false;
            this.initBootloadSelected = false;
            this.setSerCommSelected = false;
            this.setRegisterSelected = false;
            this.getRegisterSelected = false;
            this.getStatusSelected = false;
            this.finalizeInitSelected = false;
            this.resetSelected = false;
            this.setI2CAutowaitSelected = false;
            this.getVmemStatsSelected = false;
            this.getChipUidSelected = false;
            this.uartEnabledForSnmpLoaderSelected = false;
            this.uartEnabledForCoreBootloadSelected = false;
            this.uartEnabledSelected = false;
            this.notifySAMPropertiesSelected = false;
            this.externalFlashCommandSelected = false;
            this.memoryOperationsSelected = false;
            this.getBootVersionSelected = false;
            this.errorLogCommandSelected = false;
            this.uartOpenSelected = false;
            this.getDeviceIdSelected = false;
            this.getStatusAsn1CompliantSelected = false;
            this.heartbeatRequestSelected = false;
        }
        
        /// <summary>
        /// Verifies if component with name SideCarCommandSetSerComm is selected
        /// </summary>
        public bool isSideCarCommandSetSerCommSelected() {
            // Returns false both before any selection and after a different alternative has
            // replaced tag 4.
            return this.setSerCommSelected;
        }
        
        /// <summary>
        /// Selects component SideCarCommandSetSerComm
        /// </summary>
        public void selectSideCarCommandSetSerComm(SideCarCommandSetSerComm val) {
            // Selecting tag 4 leaves the previously stored objects of the other alternatives
            // reachable through their getters. Only the query methods reflect that they are no
            // longer chosen.
            this.setSerComm = val;
            this.setSerCommSelected = true;
            this.getVersionSelected = false;
            this.rsvdSelected = false;
            this.initBootloadSelected = false;
            this.platformInfoSelected = false;
            this.setRegisterSelected = false;
            this.getRegisterSelected = false;
            this.getStatusSelected = false;
            this.finalizeInitSelected = false;
            this.resetSelected = false;
            this.setI2CAutowaitSelected = false;
            this.getVmemStatsSelected = false;
            this.getChipUidSelected = false;
            this.uartEnabledForSnmpLoaderSelected = false;
            this.uartEnabledForCoreBootloadSelected = false;
            this.uartEnabledSelected = false;
            this.notifySAMPropertiesSelected = false;
            this.externalFlashCommandSelected = false;
            this.memoryOperationsSelected = false;
            this.getBootVersionSelected = false;
            this.errorLogCommandSelected = false;
            this.uartOpenSelected = false;
            this.getDeviceIdSelected = false;
            this.getStatusAsn1CompliantSelected = false;
            this.heartbeatRequestSelected = false;
        }
        
        /// <summary>
        /// Verifies if component with name SideCarCommandSetRegister is selected
        /// </summary>
        public bool isSideCarCommandSetRegisterSelected() {
            // Matches the SideCarCommandSetRegister property, whose setter calls the method below.
            // Either route leaves this returning true.
            return this.setRegisterSelected;
        }
        
        /// <summary>
        /// Selects component SideCarCommandSetRegister
        /// </summary>
        public void selectSideCarCommandSetRegister(SideCarCommandSetRegister val) {
            // Clears getRegisterSelected along with the rest. Set-register and get-register are
            // separate alternatives (tags 5 and 6), so choosing one always deselects the other.
            this.setRegister = val;
            this.setRegisterSelected = true;
            this.getVersionSelected = false;
            this.rsvdSelected = false;
            this.initBootloadSelected = false;
            this.platformInfoSelected = false;
            this.setSerCommSelected = false;
            this.getRegisterSelected = false;
            this.getStatusSelected = false;
            this.finalizeInitSelected = false;
            this.resetSelected = false;
            this.setI2CAutowaitSelected = false;
            this.getVmemStatsSelected = false;
            this.getChipUidSelected = false;
            this.uartEnabledForSnmpLoaderSelected = false;
            this.uartEnabledForCoreBootloadSelected = false;
            this.uartEnabledSelected = false;
            this.notifySAMPropertiesSelected = false;
            this.externalFlashCommandSelected = false;
            this.memoryOperationsSelected = false;
            this.getBootVersionSelected = false;
            this.errorLogCommandSelected = false;
            this.uartOpenSelected = false;
            this.getDeviceIdSelected = false;
            this.getStatusAsn1CompliantSelected = false;
            this.heartbeatRequestSelected = false;
        }
        
        /// <summary>
        /// Verifies if component with name SideCarCommandGetRegister is selected
        /// </summary>
        public bool isSideCarCommandGetRegisterSelected() {
            // Reports whether tag 6 is active. Its value type is the NULL class
            // SideCarCommandGetRegister, so the chosen alternative carries no further data.
            return this.getRegisterSelected;
        }
        
        /// <summary>
        /// Selects component SideCarCommandGetRegister
        /// </summary>
        public void selectSideCarCommandGetRegister(SideCarCommandGetRegister val) {
            // Stores a SideCarCommandGetRegister, which has no fields. Choosing this alternative
            // is what carries the information, and the object itself carries none.
            this.getRegister = val;
            this.getRegisterSelected = true;
            this.getVersionSelected = false;
            this.rsvdSelected = false;
            this.initBootloadSelected = false;
            this.platformInfoSelected = false;
            this.setSerCommSelected = false;
            this.setRegisterSelected = false;
            this.getStatusSelected = false;
            this.finalizeInitSelected = false;
            this.resetSelected = false;
            this.setI2CAutowaitSelected = false;
            this.getVmemStatsSelected = false;
            this.getChipUidSelected = false;
            this.uartEnabledForSnmpLoaderSelected = false;
            this.uartEnabledForCoreBootloadSelected = false;
            this.uartEnabledSelected = false;
            this.notifySAMPropertiesSelected = false;
            this.externalFlashCommandSelected = false;
            this.memoryOperationsSelected = false;
            this.getBootVersionSelected = false;
            this.errorLogCommandSelected = false;
            this.uartOpenSelected = false;
            this.getDeviceIdSelected = false;
            this.getStatusAsn1CompliantSelected = false;
            this.heartbeatRequestSelected = false;
        }
        
        /// <summary>
        /// Verifies if component with name SideCarCommandGetStatus is selected
        /// </summary>
        public bool isSideCarCommandGetStatusSelected() {
            // True only for tag 7. Selecting tag 23 turns this false even though the names are
            // alike.
            return this.getStatusSelected;
        }
        
        /// <summary>
        /// Selects component SideCarCommandGetStatus
        /// </summary>
        public void selectSideCarCommandGetStatus(SideCarCommandGetStatus val) {
            // Lowers getStatusAsn1CompliantSelected among the others. The two status alternatives
            // never read as selected together.
            this.getStatus = val;
            this.getStatusSelected = true;
            this.getVersionSelected = false;
            this.rsvdSelected = false;
            this.initBootloadSelected = false;
            this.platformInfoSelected = false;
            this.setSerCommSelected = false;
            this.setRegisterSelected = false;
            this.getRegisterSelected = false;
            this.finalizeInitSelected = false;
            this.resetSelected = false;
            this.setI2CAutowaitSelected = false;
            this.getVmemStatsSelected = false;
            this.getChipUidSelected = false;
            this.uartEnabledForSnmpLoaderSelected = false;
            this.uartEnabledForCoreBootloadSelected = false;
            this.uartEnabledSelected = false;
            this.notifySAMPropertiesSelected = false;
            this.externalFlashCommandSelected = false;
            this.memoryOperationsSelected = false;
            this.getBootVersionSelected = false;
            this.errorLogCommandSelected = false;
            this.uartOpenSelected = false;
            this.getDeviceIdSelected = false;
            this.getStatusAsn1CompliantSelected = false;
            this.heartbeatRequestSelected = false;
        }
        
        /// <summary>
        /// Verifies if component with name SideCarCommandFinalizeInit is selected
        /// </summary>
        public bool isSideCarCommandFinalizeInitSelected() {
            // Query for tag 8, whose value type is the NULL class SideCarCommandFinalizeInit.
            return this.finalizeInitSelected;
        }
        
        /// <summary>
        /// Selects component SideCarCommandFinalizeInit
        /// </summary>
        public void selectSideCarCommandFinalizeInit(SideCarCommandFinalizeInit val) {
            // Like the other NULL-typed alternatives, the stored object matters less than the
            // flag, which this method raises while clearing the other twenty-four.
            this.finalizeInit = val;
            this.finalizeInitSelected = true;
            this.getVersionSelected = false;
            this.rsvdSelected = false;
            this.initBootloadSelected = false;
            this.platformInfoSelected = false;
            this.setSerCommSelected = false;
            this.setRegisterSelected = false;
            this.getRegisterSelected = false;
            this.getStatusSelected = false;
            this.resetSelected = false;
            this.setI2CAutowaitSelected = false;
            this.getVmemStatsSelected = false;
            this.getChipUidSelected = false;
            this.uartEnabledForSnmpLoaderSelected = false;
            this.uartEnabledForCoreBootloadSelected = false;
            this.uartEnabledSelected = false;
            this.notifySAMPropertiesSelected = false;
            this.externalFlashCommandSelected = false;
            this.memoryOperationsSelected = false;
            this.getBootVersionSelected = false;
            this.errorLogCommandSelected = false;
            this.uartOpenSelected = false;
            this.getDeviceIdSelected = false;
            this.getStatusAsn1CompliantSelected = false;
            this.heartbeatRequestSelected = false;
        }
        
        /// <summary>
        /// Verifies if component with name SideCarCommandReset is selected
        /// </summary>
        public bool isSideCarCommandResetSelected() {
            // Reads resetSelected, which only selectSideCarCommandReset sets true.
            return this.resetSelected;
        }
        
        /// <summary>
        /// Selects component SideCarCommandReset
        /// </summary>
        public void selectSideCarCommandReset(SideCarCommandReset val) {
            // Example: on a new instance, calling this leaves resetSelected true and all
            // twenty-four other flags false, so isSideCarCommandResetSelected() returns true and
            // every other query returns false.
            this.reset = val;
            this.resetSelected = true;
            this.getVersionSelected = false;
            this.rsvdSelected = false;
            this.initBootloadSelected = false;
            this.platformInfoSelected = false;
            this.setSerCommSelected = false;
            this.setRegisterSelected = false;
            this.getRegisterSelected = false;
            this.getStatusSelected = false;
            this.finalizeInitSelected = false;
            this.setI2CAutowaitSelected = false;
            this.getVmemStatsSelected = false;
            this.getChipUidSelected = false;
            this.uartEnabledForSnmpLoaderSelected = false;
            this.uartEnabledForCoreBootloadSelected = false;
            this.uartEnabledSelected = false;
            this.notifySAMPropertiesSelected = false;
            this.externalFlashCommandSelected = false;
            this.memoryOperationsSelected = false;
            this.getBootVersionSelected = false;
            this.errorLogCommandSelected = false;
            this.uartOpenSelected = false;
            this.getDeviceIdSelected = false;
            this.getStatusAsn1CompliantSelected = false;
            this.heartbeatRequestSelected = false;
        }
        
        /// <summary>
        /// Verifies if component with name SideCarCommandSetI2CAutowait is selected
        /// </summary>
        public bool isSideCarCommandSetI2CAutowaitSelected() {
            // True while tag 10 is chosen; any other select call ends that.
            return this.setI2CAutowaitSelected;
        }
        
        /// <summary>
        /// Selects component SideCarCommandSetI2CAutowait
        /// </summary>
        public void selectSideCarCommandSetI2CAutowait(SideCarCommandSetI2CAutowait val) {
            // Selects tag 10. The property setter SideCarCommandSetI2CAutowait reaches this same
            // code, so both routes give identical flag states.
            this.setI2CAutowait = val;
            this.setI2CAutowaitSelected = true;
            this.getVersionSelected = false;
            this.rsvdSelected = false;
            this.initBootloadSelected = false;
            this.platformInfoSelected = false;
            this.setSerCommSelected = false;
            this.setRegisterSelected = false;
            this.getRegisterSelected = false;
            this.getStatusSelected = false;
            this.finalizeInitSelected = false;
            this.resetSelected = false;
            this.getVmemStatsSelected = false;
            this.getChipUidSelected = false;
            this.uartEnabledForSnmpLoaderSelected = false;
            this.uartEnabledForCoreBootloadSelected = false;
            this.uartEnabledSelected = false;
            this.notifySAMPropertiesSelected = false;
            this.externalFlashCommandSelected = false;
            this.memoryOperationsSelected = false;
            this.getBootVersionSelected = false;
            this.errorLogCommandSelected = false;
            this.uartOpenSelected = false;
            this.getDeviceIdSelected = false;
            this.getStatusAsn1CompliantSelected = false;
            this.heartbeatRequestSelected = false;
        }
        
        /// <summary>
        /// Verifies if component with name SideCarCommandGetVmemStats is selected
        /// </summary>
        public bool isSideCarCommandGetVmemStatsSelected() {
            // Query for tag 11. It does not look at the getVmemStats field.
            return this.getVmemStatsSelected;
        }
        
        /// <summary>
        /// Selects component SideCarCommandGetVmemStats
        /// </summary>
        public void selectSideCarCommandGetVmemStats(SideCarCommandGetVmemStats val) {
            // Stores getVmemStats and deselects the rest. Clearing getChipUidSelected here matters
            // because tag 12 follows directly and would otherwise stay active.
            this.getVmemStats = val;
            this.getVmemStatsSelected = true;
            this.getVersionSelected = false;
            this.rsvdSelected = false;
            this.initBootloadSelected = false;
            this.platformInfoSelected = false;
            this.setSerCommSelected = false;
            this.setRegisterSelected = false;
            this.getRegisterSelected = false;
            this.getStatusSelected = false;
            this.finalizeInitSelected = false;
            this.resetSelected = false;
            this.setI2CAutowaitSelected = false;
            this.getChipUidSelected = false;
            this.uartEnabledForSnmpLoaderSelected = false;
            this.uartEnabledForCoreBootloadSelected = false;
            this.uartEnabledSelected = false;
            this.notifySAMPropertiesSelected = false;
            this.externalFlashCommandSelected = false;
            this.memoryOperationsSelected = false;
            this.getBootVersionSelected = false;
            this.errorLogCommandSelected = false;
            this.uartOpenSelected = false;
            this.getDeviceIdSelected = false;
            this.getStatusAsn1CompliantSelected = false;
            this.heartbeatRequestSelected = false;
        }
        
        /// <summary>
        /// Verifies if component with name SideCarCommandGetChipUid is selected
        /// </summary>
        public bool isSideCarCommandGetChipUidSelected() {
            // Reports tag 12, whose value type is the NULL class SideCarCommandGetChipUid.
            return this.getChipUidSelected;
        }
        
        /// <summary>
        /// Selects component SideCarCommandGetChipUid
        /// </summary>
        public void selectSideCarCommandGetChipUid(SideCarCommandGetChipUid val) {
            // A null val is accepted and still selects tag 12, since the method only assigns the
            // reference and sets flags.
            this.getChipUid = val;
            this.getChipUidSelected = true;
            this.getVersionSelected = false;
            this.rsvdSelected = false;
            this.initBootloadSelected = false;
            this.platformInfoSelected = false;
            this.setSerCommSelected = false;
            this.setRegisterSelected = false;
            this.getRegisterSelected = false;
            this.getStatusSelected = false;
            this.finalizeInitSelected = false;
            this.resetSelected = false;
            this.setI2CAutowaitSelected = false;
            this.getVmemStatsSelected = false;
            this.uartEnabledForSnmpLoaderSelected = false;
            this.uartEnabledForCoreBootloadSelected = false;
            this.uartEnabledSelected = false;
            this.notifySAMPropertiesSelected = false;
            this.externalFlashCommandSelected = false;
            this.memoryOperationsSelected = false;
            this.getBootVersionSelected = false;
            this.errorLogCommandSelected = false;
            this.uartOpenSelected = false;
            this.getDeviceIdSelected = false;
            this.getStatusAsn1CompliantSelected = false;
            this.heartbeatRequestSelected = false;
        }
        
        /// <summary>
        /// Verifies if component with name SideCarCommandNotifyCoreUartIsEnabledForSnmpLoader is selected
        /// </summary>
        public bool isSideCarCommandNotifyCoreUartIsEnabledForSnmpLoaderSelected() {
            // True only for tag 13. The other three NoArgument alternatives have their own flags,
            // so an equal value elsewhere does not make this true.
            return this.uartEnabledForSnmpLoaderSelected;
        }
        
        /// <summary>
        /// Selects component SideCarCommandNotifyCoreUartIsEnabledForSnmpLoader
        /// </summary>
        public void selectSideCarCommandNotifyCoreUartIsEnabledForSnmpLoader(NoArgument val) {
            // Lowers uartEnabledForCoreBootloadSelected, uartEnabledSelected and uartOpenSelected
            // along with the rest, so among the four NoArgument alternatives only tag 13 remains
            // chosen.
            this.uartEnabledForSnmpLoader = val;
            this.uartEnabledForSnmpLoaderSelected = true;
            this.getVersionSelected = false;
            this.rsvdSelected = false;
            this.initBootloadSelected = false;
            this.platformInfoSelected = false;
            this.setSerCommSelected = false;
            this.setRegisterSelected = false;
            this.getRegisterSelected = false;
            this.getStatusSelected = false;
            this.finalizeInitSelected = false;
            this.resetSelected = false;
            this.setI2CAutowaitSelected = false;
            this.getVmemStatsSelected = false;
            this.getChipUidSelected = false;
            this.uartEnabledForCoreBootloadSelected = false;
            this.uartEnabledSelected = false;
            this.notifySAMPropertiesSelected = false;
            this.externalFlashCommandSelected = false;
            this.memoryOperationsSelected = false;
            this.getBootVersionSelected = false;
            this.errorLogCommandSelected = false;
            this.uartOpenSelected = false;
            this.getDeviceIdSelected = false;
            this.getStatusAsn1CompliantSelected = false;
            this.heartbeatRequestSelected = false;
        }
        
        /// <summary>
        /// Verifies if component with name SideCarCommandNotifyCoreUartIsEnabledForCoreBootload is selected
        /// </summary>
        public bool isSideCarCommandNotifyCoreUartIsEnabledForCoreBootloadSelected() {
            // True only for tag 14, independent of what uartEnabledForCoreBootload holds.
            return this.uartEnabledForCoreBootloadSelected;
        }
        
        /// <summary>
        /// Selects component SideCarCommandNotifyCoreUartIsEnabledForCoreBootload
        /// </summary>
        public void selectSideCarCommandNotifyCoreUartIsEnabledForCoreBootload(NoArgument val) {
            // Selecting tag 14 clears uartEnabledForSnmpLoaderSelected. Switching between the
            // NoArgument alternatives moves the single true flag without touching the stored
            // objects.
            this.uartEnabledForCoreBootload = val;
            this.uartEnabledForCoreBootloadSelected = true;
            this.getVersionSelected = false;
            this.rsvdSelected = false;
            this.initBootloadSelected = false;
            this.platformInfoSelected = false;
            this.setSerCommSelected = false;
            this.setRegisterSelected = false;
            this.getRegisterSelected = false;
            this.getStatusSelected = false;
            this.finalizeInitSelected = false;
            this.resetSelected = false;
            this.setI2CAutowaitSelected = false;
            this.getVmemStatsSelected = false;
            this.getChipUidSelected = false;
            this.uartEnabledForSnmpLoaderSelected = false;
            this.uartEnabledSelected = false;
            this.notifySAMPropertiesSelected = false;
            this.externalFlashCommandSelected = false;
            this.memoryOperationsSelected = false;
            this.getBootVersionSelected = false;
            this.errorLogCommandSelected = false;
            this.uartOpenSelected = false;
            this.getDeviceIdSelected = false;
            this.getStatusAsn1CompliantSelected = false;
            this.heartbeatRequestSelected = false;
        }
        
        /// <summary>
        /// Verifies if component with name SideCarCommandNotifyCoreUartIsEnabled is selected
        /// </summary>
        public bool isSideCarCommandNotifyCoreUartIsEnabledSelected() {
            // Query for tag 15, the third NoArgument alternative.
            return this.uartEnabledSelected;
        }
        
        /// <summary>
        /// Selects component SideCarCommandNotifyCoreUartIsEnabled
        /// </summary>
        public void selectSideCarCommandNotifyCoreUartIsEnabled(NoArgument val) {
            // Stores into uartEnabled, a field separate from uartEnabledForSnmpLoader and
            // uartEnabledForCoreBootload, then leaves tag 15 as the only true flag.
            this.uartEnabled = val;
            this.uartEnabledSelected = true;
            this.getVersionSelected = false;
            this.rsvdSelected = false;
            this.initBootloadSelected = false;
            this.platformInfoSelected = false;
            this.setSerCommSelected = false;
            this.setRegisterSelected = false;
            this.getRegisterSelected = false;
            this.getStatusSelected = false;
            this.finalizeInitSelected = false;
            this.resetSelected = false;
            this.setI2CAutowaitSelected = false;
            this.getVmemStatsSelected = false;
            this.getChipUidSelected = false;
            this.uartEnabledForSnmpLoaderSelected = false;
            this.uartEnabledForCoreBootloadSelected = false;
            this.notifySAMPropertiesSelected = false;
            this.externalFlashCommandSelected = false;
            this.memoryOperationsSelected = false;
            this.getBootVersionSelected = false;
            this.errorLogCommandSelected = false;
            this.uartOpenSelected = false;
            this.getDeviceIdSelected = false;
            this.getStatusAsn1CompliantSelected = false;
            this.heartbeatRequestSelected = false;
        }
        
        /// <summary>
        /// Verifies if component with name SideCarCommandNotifySAMProperties is selected
        /// </summary>
        public bool isSideCarCommandNotifySAMPropertiesSelected() {
            // Reads notifySAMPropertiesSelected only.
            return this.notifySAMPropertiesSelected;
        }
        
        /// <summary>
        /// Selects component SideCarCommandNotifySAMProperties
        /// </summary>
        public void selectSideCarCommandNotifySAMProperties(SideCarCommandNotifySAMProperties val) {
            // Selects tag 16. Like every select method, it clears twenty-four flags in declaration
            // order and skips its own.
            this.notifySAMProperties = val;
            this.notifySAMPropertiesSelected = true;
            this.getVersionSelected = false;
            this.rsvdSelected = false;
            this.initBootloadSelected = false;
            this.platformInfoSelected = false;
            this.setSerCommSelected = false;
            this.setRegisterSelected = false;
            this.getRegisterSelected = false;
            this.getStatusSelected = false;
            this.finalizeInitSelected = false;
            this.resetSelected = false;
            this.setI2CAutowaitSelected = false;
            this.getVmemStatsSelected = false;
            this.getChipUidSelected = false;
            this.uartEnabledForSnmpLoaderSelected = false;
            this.uartEnabledForCoreBootloadSelected = false;
            this.uartEnabledSelected = false;
            this.externalFlashCommandSelected = false;
            this.memoryOperationsSelected = false;
            this.getBootVersionSelected = false;
            this.errorLogCommandSelected = false;
            this.uartOpenSelected = false;
            this.getDeviceIdSelected = false;
            this.getStatusAsn1CompliantSelected = false;
            this.heartbeatRequestSelected = false;
        }
        
        /// <summary>
        /// Verifies if component with name SideCarCommandExternalFlashCommand is selected
        /// </summary>
        public bool isSideCarCommandExternalFlashCommandSelected() {
            // True while tag 17 is chosen.
            return this.externalFlashCommandSelected;
        }
        
        /// <summary>
        /// Selects component SideCarCommandExternalFlashCommand
        /// </summary>
        public void selectSideCarCommandExternalFlashCommand(ExternalFlashCommand val) {
            // Stores an ExternalFlashCommand and makes tag 17 the only selected alternative.
            // Earlier values in other fields stay in place.
            this.externalFlashCommand = val;
            this.externalFlashCommandSelected = true;
            this.getVersionSelected = false;
            this.rsvdSelected = false;
            this.initBootloadSelected = false;
            this.platformInfoSelected = false;
            this.setSerCommSelected = false;
            this.setRegisterSelected = false;
            this.getRegisterSelected = false;
            this.getStatusSelected = false;
            this.finalizeInitSelected = false;
            this.resetSelected = false;
            this.setI2CAutowaitSelected = false;
            this.getVmemStatsSelected = false;
            this.getChipUidSelected = false;
            this.uartEnabledForSnmpLoaderSelected = false;
            this.uartEnabledForCoreBootloadSelected = false;
            this.uartEnabledSelected = false;
            this.notifySAMPropertiesSelected = false;
            this.memoryOperationsSelected = false;
            this.getBootVersionSelected = false;
            this.errorLogCommandSelected = false;
            this.uartOpenSelected = false;
            this.getDeviceIdSelected = false;
            this.getStatusAsn1CompliantSelected = false;
            this.heartbeatRequestSelected = false;
        }
        
        /// <summary>
        /// Verifies if component with name SideCarCommandMemoryOperations is selected
        /// </summary>
        public bool isSideCarCommandMemoryOperationsSelected() {
            // Query for tag 18, exposed under the property name SideCarCommandMemoryOperations.
            return this.memoryOperationsSelected;
        }
        
        /// <summary>
        /// Selects component SideCarCommandMemoryOperations
        /// </summary>
        public void selectSideCarCommandMemoryOperations(MemoryOperationsCommand val) {
            // Assigns memoryOperations and deselects the other twenty-four, including
            // externalFlashCommandSelected.
            this.memoryOperations = val;
            this.memoryOperationsSelected = true;
            this.getVersionSelected = false;
            this.rsvdSelected = false;
            this.initBootloadSelected = false;
            this.platformInfoSelected = false;
            this.setSerCommSelected = false;
            this.setRegisterSelected = false;
            this.getRegisterSelected = false;
            this.getStatusSelected = false;
            this.finalizeInitSelected = false;
            this.resetSelected = false;
            this.setI2CAutowaitSelected = false;
            this.getVmemStatsSelected = false;
            this.getChipUidSelected = false;
            this.uartEnabledForSnmpLoaderSelected = false;
            this.uartEnabledForCoreBootloadSelected = false;
            this.uartEnabledSelected = false;
            this.notifySAMPropertiesSelected = false;
            this.externalFlashCommandSelected = false;
            this.getBootVersionSelected = false;
            this.errorLogCommandSelected = false;
            this.uartOpenSelected = false;
            this.getDeviceIdSelected = false;
            this.getStatusAsn1CompliantSelected = false;
            this.heartbeatRequestSelected = false;
        }
        
        /// <summary>
        /// Verifies if component with name SideCarCommandGetBootVersion is selected
        /// </summary>
        public bool isSideCarCommandGetBootVersionSelected() {
            // True only for tag 19. The version alternative at tag 0 has its own flag,
            // getVersionSelected.
            return this.getBootVersionSelected;
        }
        
        /// <summary>
        /// Selects component SideCarCommandGetBootVersion
        /// </summary>
        public void selectSideCarCommandGetBootVersion(SideCarCommandGetBootVersion val) {
            // Selecting tag 19 clears getVersionSelected. The two version alternatives are never
            // both active.
            this.getBootVersion = val;
            this.getBootVersionSelected = true;
            this.getVersionSelected = false;
            this.rsvdSelected = false;
            this.initBootloadSelected = false;
            this.platformInfoSelected = false;
            this.setSerCommSelected = false;
            this.setRegisterSelected = false;
            this.getRegisterSelected = false;
            this.getStatusSelected = false;
            this.finalizeInitSelected = false;
            this.resetSelected = false;
            this.setI2CAutowaitSelected = false;
            this.getVmemStatsSelected = false;
            this.getChipUidSelected = false;
            this.uartEnabledForSnmpLoaderSelected = false;
            this.uartEnabledForCoreBootloadSelected = false;
            this.uartEnabledSelected = false;
            this.notifySAMPropertiesSelected = false;
            this.externalFlashCommandSelected = false;
            this.memoryOperationsSelected = false;
            this.errorLogCommandSelected = false;
            this.uartOpenSelected = false;
            this.getDeviceIdSelected = false;
            this.getStatusAsn1CompliantSelected = false;
            this.heartbeatRequestSelected = false;
        }
        
        /// <summary>
        /// Verifies if component with name SideCarCommandErrorLogCommand is selected
        /// </summary>
        public bool isSideCarCommandErrorLogCommandSelected() {
            // Query for tag 20, whose value type is ErrorLogCommands.
            return this.errorLogCommandSelected;
        }
        
        /// <summary>
        /// Selects component SideCarCommandErrorLogCommand
        /// </summary>
        public void selectSideCarCommandErrorLogCommand(ErrorLogCommands val) {
            // Stores the ErrorLogCommands value and clears every other flag, leaving tag 20 as the
            // sole selection.
            this.errorLogCommand = val;
            this.errorLogCommandSelected = true;
            this.getVersionSelected = false;
            this.rsvdSelected = false;
            this.initBootloadSelected = false;
            this.platformInfoSelected = false;
            this.setSerCommSelected = false;
            this.setRegisterSelected = false;
            this.getRegisterSelected = false;
            this.getStatusSelected = false;
            this.finalizeInitSelected = false;
            this.resetSelected = false;
            this.setI2CAutowaitSelected = false;
            this.getVmemStatsSelected = false;
            this.getChipUidSelected = false;
            this.uartEnabledForSnmpLoaderSelected = false;
            this.uartEnabledForCoreBootloadSelected = false;
            this.uartEnabledSelected = false;
            this.notifySAMPropertiesSelected = false;
            this.externalFlashCommandSelected = false;
            this.memoryOperationsSelected = false;
            this.getBootVersionSelected = false;
            this.uartOpenSelected = false;
            this.getDeviceIdSelected = false;
            this.getStatusAsn1CompliantSelected = false;
            this.heartbeatRequestSelected = false;
        }
        
        /// <summary>
        /// Verifies if component with name SideCarCommandNotifyCoreUartIsOpen is selected
        /// </summary>
        public bool isSideCarCommandNotifyCoreUartIsOpenSelected() {
            // Query for tag 21, the fourth NoArgument alternative, backed by uartOpen.
            return this.uartOpenSelected;
        }
        
        /// <summary>
        /// Selects component SideCarCommandNotifyCoreUartIsOpen
        /// </summary>
        public void selectSideCarCommandNotifyCoreUartIsOpen(NoArgument val) {
            // Clears the three other NoArgument flags (tags 13 to 15) with the rest, so exactly
            // one NoArgument alternative can be selected.
            this.uartOpen = val;
            this.uartOpenSelected = true;
            this.getVersionSelected = false;
            this.rsvdSelected = false;
            this.initBootloadSelected = false;
            this.platformInfoSelected = false;
            this.setSerCommSelected = false;
            this.setRegisterSelected = false;
            this.getRegisterSelected = false;
            this.getStatusSelected = false;
            this.finalizeInitSelected = false;
            this.resetSelected = false;
            this.setI2CAutowaitSelected = false;
            this.getVmemStatsSelected = false;
            this.getChipUidSelected = false;
            this.uartEnabledForSnmpLoaderSelected = false;
            this.uartEnabledForCoreBootloadSelected = false;
            this.uartEnabledSelected = false;
            this.notifySAMPropertiesSelected = false;
            this.externalFlashCommandSelected = false;
            this.memoryOperationsSelected = false;
            this.getBootVersionSelected = false;
            this.errorLogCommandSelected = false;
            this.getDeviceIdSelected = false;
            this.getStatusAsn1CompliantSelected = false;
            this.heartbeatRequestSelected = false;
        }
        
        /// <summary>
        /// Verifies if component with name SideCarCommandGetDeviceId is selected
        /// </summary>
        public bool isSideCarCommandGetDeviceIdSelected() {
            // Reads getDeviceIdSelected, which is true only after selectSideCarCommandGetDeviceId.
            return this.getDeviceIdSelected;
        }
        
        /// <summary>
        /// Selects component SideCarCommandGetDeviceId
        /// </summary>
        public void selectSideCarCommandGetDeviceId(SideCarCommandGetDeviceId val) {
            // Selects tag 22. Its value type is the NULL class SideCarCommandGetDeviceId, so the
            // flag is the meaningful part.
            this.getDeviceId = val;
            this.getDeviceIdSelected = true;
            this.getVersionSelected = false;
            this.rsvdSelected = false;
            this.initBootloadSelected = false;
            this.platformInfoSelected = false;
            this.setSerCommSelected = false;
            this.setRegisterSelected = false;
            this.getRegisterSelected = false;
            this.getStatusSelected = false;
            this.finalizeInitSelected = false;
            this.resetSelected = false;
            this.setI2CAutowaitSelected = false;
            this.getVmemStatsSelected = false;
            this.getChipUidSelected = false;
            this.uartEnabledForSnmpLoaderSelected = false;
            this.uartEnabledForCoreBootloadSelected = false;
            this.uartEnabledSelected = false;
            this.notifySAMPropertiesSelected = false;
            this.externalFlashCommandSelected = false;
            this.memoryOperationsSelected = false;
            this.getBootVersionSelected = false;
            this.errorLogCommandSelected = false;
            this.uartOpenSelected = false;
            this.getStatusAsn1CompliantSelected = false;
            this.heartbeatRequestSelected = false;
        }
        
        /// <summary>
        /// Verifies if component with name SideCarCommandGetStatusAsn1Compliant is selected
        /// </summary>
        public bool isSideCarCommandGetStatusAsn1CompliantSelected() {
            // True only for tag 23 and independent of getStatusSelected.
            return this.getStatusAsn1CompliantSelected;
        }
        
        /// <summary>
        /// Selects component SideCarCommandGetStatusAsn1Compliant
        /// </summary>
        public void selectSideCarCommandGetStatusAsn1Compliant(SideCarCommandGetStatusAsn1Compliant val) {
            // Lowers getStatusSelected among the others, mirroring selectSideCarCommandGetStatus
            // lowering this flag.
            this.getStatusAsn1Compliant = val;
            this.getStatusAsn1CompliantSelected = true;
            this.getVersionSelected = false;
            this.rsvdSelected = false;
            this.initBootloadSelected = false;
            this.platformInfoSelected = false;
            this.setSerCommSelected = false;
            this.setRegisterSelected = false;
            this.getRegisterSelected = false;
            this.getStatusSelected = false;
            this.finalizeInitSelected = false;
            this.resetSelected = false;
            this.setI2CAutowaitSelected = false;
            this.getVmemStatsSelected = false;
            this.getChipUidSelected = false;
            this.uartEnabledForSnmpLoaderSelected = false;
            this.uartEnabledForCoreBootloadSelected = false;
            this.uartEnabledSelected = false;
            this.notifySAMPropertiesSelected = false;
            this.externalFlashCommandSelected = false;
            this.memoryOperationsSelected = false;
            this.getBootVersionSelected = false;
            this.errorLogCommandSelected = false;
            this.uartOpenSelected = false;
            this.getDeviceIdSelected = false;
            this.heartbeatRequestSelected = false;
        }
        
        /// <summary>
        /// Verifies if component with name SideCarCommandHeartbeatRequest is selected
        /// </summary>
        public bool isSideCarCommandHeartbeatRequestSelected() {
            // Query for the last alternative, tag 24.
            return this.heartbeatRequestSelected;
        }
        
        /// <summary>
        /// Selects component SideCarCommandHeartbeatRequest
        /// </summary>
        public void selectSideCarCommandHeartbeatRequest(HeartbeatRequest val) {
            // Stores the HeartbeatRequest and clears all twenty-four other flags. No method clears
            // heartbeatRequestSelected except the other select methods.
            this.heartbeatRequest = val;
            this.heartbeatRequestSelected = true;
            this.getVersionSelected = false;
            this.rsvdSelected = false;
            this.initBootloadSelected = false;
            this.platformInfoSelected = false;
            this.setSerCommSelected = false;
            this.setRegisterSelected = false;
            this.getRegisterSelected = false;
            this.getStatusSelected = false;
            this.finalizeInitSelected = false;
            this.resetSelected = false;
            this.setI2CAutowaitSelected = false;
            this.getVmemStatsSelected = false;
            this.getChipUidSelected = false;
            this.uartEnabledForSnmpLoaderSelected = false;
            this.uartEnabledForCoreBootloadSelected = false;
            this.uartEnabledSelected = false;
            this.notifySAMPropertiesSelected = false;
            this.externalFlashCommandSelected = false;
            this.memoryOperationsSelected = false;
            this.getBootVersionSelected = false;
            this.errorLogCommandSelected = false;
            this.uartOpenSelected = false;
            this.getDeviceIdSelected = false;
            this.getStatusAsn1CompliantSelected = false;
        }
        
        /// <summary>
        /// Left empty, so no alternative is chosen by default. All flags keep their initial false
        /// until a select call.
        /// </summary>
        public void initWithDefaults() {
        }
        
        /// <summary>
        /// Exposes the class-wide prepared data built in the static initializer, not anything per
        /// instance.
        /// </summary>
        public IASN1PreparedElementData PreparedData {
            get {
                // Every SideCarCommand instance returns the same object here.
                return preparedData;
            }
        }
    }
    
    /// <summary>
    /// Class for Null type SideCarCommandFinalizeInit
    /// </summary>
    [ASN1PreparedElement()]
    [ASN1Null(Name="SideCarCommandFinalizeInit")]
    public class SideCarCommandFinalizeInit : IASN1PreparedElement {
        
        /// <summary>
        /// Default constructor
        /// </summary>
        public SideCarCommandFinalizeInit() {
        }
        
        /// <summary>
        /// SideCarCommandFinalizeInit is an ASN.1 NULL with no fields. This prepared data is built
        /// once per class from the type's attributes and shared by every instance.
        /// </summary>
        static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(SideCarCommandFinalizeInit));
        
        /// <summary>
        /// Nothing to default, because the class declares no instance fields.
        /// </summary>
        public void initWithDefaults() {
        }
        
        public IASN1PreparedElementData PreparedData {
            get {
                // Returns the static object, so all instances share one prepared-data object.
                return preparedData;
            }
        }
    }
    
    /// <summary>
    /// Class for Null type SideCarCommandGetBootVersion
    /// </summary>
    [ASN1PreparedElement()]
    [ASN1Null(Name="SideCarCommandGetBootVersion")]
    public class SideCarCommandGetBootVersion : IASN1PreparedElement {
        
        /// <summary>
        /// Default constructor
        /// </summary>
        public SideCarCommandGetBootVersion() {
        }
        
        /// <summary>
        /// Same shape as the other NULL classes: no fields, and prepared data built once from
        /// typeof(SideCarCommandGetBootVersion).
        /// </summary>
        static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(SideCarCommandGetBootVersion));
        
        /// <summary>
        /// Empty, because there are no fields to initialize.
        /// </summary>
        public void initWithDefaults() {
        }
        
        public IASN1PreparedElementData PreparedData {
            get {
                // Hands back the class-wide static, identical for every instance.
                return preparedData;
            }
        }
    }
    
    /// <summary>
    /// Class for Null type SideCarCommandGetChipUid
    /// </summary>
    [ASN1PreparedElement()]
    [ASN1Null(Name="SideCarCommandGetChipUid")]
    public class SideCarCommandGetChipUid : IASN1PreparedElement {
        
        /// <summary>
        /// Default constructor
        /// </summary>
        public SideCarCommandGetChipUid() {
        }
        
        /// <summary>
        /// The NULL type used by tag 12 of SideCarCommand. Prepared data is computed once when the
        /// class initializes.
        /// </summary>
        static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(SideCarCommandGetChipUid));
        
        /// <summary>
        /// No fields, so nothing to set.
        /// </summary>
        public void initWithDefaults() {
        }
        
        public IASN1PreparedElementData PreparedData {
            get {
                // Shared static; every instance returns the same reference.
                return preparedData;
            }
        }
    }
    
    /// <summary>
    /// Class for Null type SideCarCommandGetDeviceId
    /// </summary>
    [ASN1PreparedElement()]
    [ASN1Null(Name="SideCarCommandGetDeviceId")]
    public class SideCarCommandGetDeviceId : IASN1PreparedElement {
        
        /// <summary>
        /// Default constructor
        /// </summary>
        public SideCarCommandGetDeviceId() {
        }
        
        /// <summary>
        /// The NULL type behind tag 22 of SideCarCommand. Its static prepared data is built from
        /// this type alone.
        /// </summary>
        static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(SideCarCommandGetDeviceId));
        
        /// <summary>
        /// Empty because the class holds no data.
        /// </summary>
        public void initWithDefaults() {
        }
        
        public IASN1PreparedElementData PreparedData {
            get {
                // Returns the single static object built in the initializer above.
                return preparedData;
            }
        }
    }
    
    /// <summary>
    /// Class for Null type SideCarCommandGetRegister
    /// </summary>
    [ASN1PreparedElement()]
    [ASN1Null(Name="SideCarCommandGetRegister")]
    public class SideCarCommandGetRegister : IASN1PreparedElement {
        
        /// <summary>
        /// Default constructor
        /// </summary>
        public SideCarCommandGetRegister() {
        }
        
        /// <summary>
        /// The NULL type behind tag 6 of SideCarCommand. It carries no content, and its prepared
        /// data is built once per class.
        /// </summary>
        static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(SideCarCommandGetRegister));
        
        /// <summary>
        /// Nothing to initialize; the class has no fields.
        /// </summary>
        public void initWithDefaults() {
        }
        
        public IASN1PreparedElementData PreparedData {
            get {
                // Same shared static for every instance.
                return preparedData;
            }
        }
    }
    
    /// <summary>
    /// Class for Null type SideCarCommandGetStatus
    /// </summary>
    [ASN1PreparedElement()]
    [ASN1Null(Name="SideCarCommandGetStatus")]
    public class SideCarCommandGetStatus : IASN1PreparedElement {
        
        /// <summary>
        /// Default constructor
        /// </summary>
        public SideCarCommandGetStatus() {
        }
        
        /// <summary>
        /// The NULL type behind tag 7 of SideCarCommand, distinct from the type used by tag 23.
        /// Prepared data is built once from typeof(SideCarCommandGetStatus).
        /// </summary>
        static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(SideCarCommandGetStatus));
        
        /// <summary>
        /// Empty, as for every NULL class here, because there are no fields.
        /// </summary>
        public void initWithDefaults() {
        }
        
        public IASN1PreparedElementData PreparedData {
            get {
                // Returns the class-wide static prepared data.
                return preparedData;
            }
        }
    }
}
