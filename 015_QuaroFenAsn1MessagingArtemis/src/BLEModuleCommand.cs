/*
 * Models the ASN.1 CHOICE named BLEModuleCommand for the org.bn coders. It offers 36 tagged
 * alternatives, numbered 0 to 35 in declaration order, and at most one of them is marked as chosen
 * at any time. Each alternative has a value field and a bool flag. Its property getter returns the
 * stored value. Its property setter forwards to its select method, which stores the value, sets
 * that alternative's flag and clears the other 35 flags. The is...Selected methods only read one
 * flag. That flag, not a non-null value, marks the chosen alternative, because older values stay
 * in their fields after the choice moves. A static prepared-data object, built once from this
 * type, reaches the coders through PreparedData.
 */
namespace QuaroFen.Asn1.Messaging.Artemis {
    /// <summary>
    /// These attributes mark the class for the org.bn coders as a CHOICE. Its per-alternative
    /// metadata comes from the ASN1Element attributes on the properties below and is exposed
    /// through the IASN1PreparedElement interface.
    /// </summary>
    [org.bn.attributes.ASN1Choice(Name="BLEModuleCommand")]
    [org.bn.attributes.ASN1PreparedElement]
    public class BLEModuleCommand : org.bn.coders.IASN1PreparedElement {
        
        /// <summary>
        /// Value of the tag 0 alternative. Like every value field here, it starts null and is
        /// written only by its own select method, so it keeps its last value after another
        /// alternative is chosen. Read it only while getVersionSelected is true.
        /// </summary>
        private BLEModuleCommandGetVersion getVersion;
        
        /// <summary>
        /// One flag per alternative, 36 in all. Every select method sets its own flag and clears
        /// the other 35, so after any select call exactly one is true. All start false, so a new
        /// object has no alternative chosen.
        /// </summary>
        private bool getVersionSelected;
        
        /// <summary>
        /// Tag 1 value. It pairs with getStatusSelected, which is the only dependable sign that
        /// this field is the current alternative.
        /// </summary>
        private BLEModuleCommandGetStatus getStatus;
        
        /// <summary>
        /// Set true only by selectBleModuleCommandGetStatus and set false by each of the other 35
        /// select methods.
        /// </summary>
        private bool getStatusSelected;
        
        /// <summary>
        /// Tag 2 value of type BLEModuleCommandTransceive. It stays null until
        /// selectBleModuleCommandTransceive or the BleModuleCommandTransceive setter stores
        /// something.
        /// </summary>
        private BLEModuleCommandTransceive transceive;
        
        private bool transceiveSelected;
        
        /// <summary>
        /// Tag 3 value. The flag that follows says whether it is the current alternative.
        /// </summary>
        private BLEModuleCommandDeactivateMedia deactivateMedia;
        
        private bool deactivateMediaSelected;
        
        /// <summary>
        /// Tag 4 value, read through BleModuleCommandGetProperties.
        /// </summary>
        private BLEModuleCommandGetProperties getProperties;
        
        private bool getPropertiesSelected;
        
        /// <summary>
        /// Tag 5 value. The public members change it only in the same call that changes the flags,
        /// so value and flag are never set separately from outside.
        /// </summary>
        private BLEModuleCommandSetConfiguration setConfiguration;
        
        private bool setConfigurationSelected;
        
        /// <summary>
        /// Tag 6 value of type NoArgument. Tags 6, 8, 10, 16, 18, 20, 22, 27, 28, 29, 33, 34 and 35
        /// all use that type, 13 alternatives in all. A NoArgument instance alone therefore never
        /// tells which of them is meant; only the flags do.
        /// </summary>
        private NoArgument initWrite;
        
        private bool initWriteSelected;
        
        /// <summary>
        /// Tag 7 payload as a raw byte array, encoded as an OCTET STRING per its property
        /// attributes. The array is held by reference, so a caller that changes it after selecting
        /// changes what later gets encoded.
        /// </summary>
        private byte[] writeData;
        
        private bool writeDataSelected;
        
        /// <summary>
        /// Tag 8, another NoArgument alternative. Only its flag separates it from tag 6 and the
        /// other NoArgument alternatives.
        /// </summary>
        private NoArgument finalizeWrite;
        
        private bool finalizeWriteSelected;
        
        /// <summary>
        /// Tag 9 value of type BLEModuleCommandReadData.
        /// </summary>
        private BLEModuleCommandReadData readData;
        
        private bool readDataSelected;
        
        /// <summary>
        /// Tag 10, a NoArgument alternative.
        /// </summary>
        private NoArgument checkForImage;
        
        private bool checkForImageSelected;
        
        /// <summary>
        /// Tag 11 byte array, a second OCTET STRING alternative beside tag 7. The two use separate
        /// fields, so choosing one leaves the other's bytes in memory but unflagged.
        /// </summary>
        private byte[] writeDataReducedChecks;
        
        private bool writeDataReducedChecksSelected;
        
        /// <summary>
        /// Tag 12 value. Its type and tag are separate from the tag 0 getVersion alternative, and
        /// selecting one clears the other's flag.
        /// </summary>
        private BLEModuleCommandGetVersion2 getVersion2;
        
        private bool getVersion2Selected;
        
        /// <summary>
        /// Tag 13 value of type BLEModuleCommandActivateAdminMode.
        /// </summary>
        private BLEModuleCommandActivateAdminMode activateAdminMode;
        
        private bool activateAdminModeSelected;
        
        /// <summary>
        /// Tag 14 value. Its select method clears activateAdminModeSelected, and the tag 13 select
        /// clears this flag, so the two are never marked together after a call returns.
        /// </summary>
        private BLEModuleCommandDeactivateAdminMode deactivateAdminMode;
        
        private bool deactivateAdminModeSelected;
        
        /// <summary>
        /// Tag 15 value of type BLEModuleCommandGetAdminModeOperationRequest.
        /// </summary>
        private BLEModuleCommandGetAdminModeOperationRequest getAdminModeOperationRequest;
        
        private bool getAdminModeOperationRequestSelected;
        
        /// <summary>
        /// Tag 16, a NoArgument alternative.
        /// </summary>
        private NoArgument resetNordic;
        
        private bool resetNordicSelected;
        
        /// <summary>
        /// Tag 17 value of type BLEModuleCommandAssertLog.
        /// </summary>
        private BLEModuleCommandAssertLog assertLog;
        
        private bool assertLogSelected;
        
        /// <summary>
        /// Tag 18, a NoArgument alternative.
        /// </summary>
        private NoArgument sleep;
        
        private bool sleepSelected;
        
        /// <summary>
        /// Tag 19 value of type BLEModuleCommandSetBlePingMode. Tag 20, next, takes a NoArgument
        /// instead.
        /// </summary>
        private BLEModuleCommandSetBlePingMode setBlePingMode;
        
        private bool setBlePingModeSelected;
        
        /// <summary>
        /// Tag 20, a NoArgument alternative.
        /// </summary>
        private NoArgument getBlePingMode;
        
        private bool getBlePingModeSelected;
        
        /// <summary>
        /// Tag 21 value. It has a structured type, unlike the plain byte arrays used by tags 7 and
        /// 11.
        /// </summary>
        private BLEModuleCommandWriteData2 writeData2;
        
        private bool writeData2Selected;
        
        /// <summary>
        /// Tag 22, a NoArgument alternative.
        /// </summary>
        private NoArgument switchToDtm;
        
        private bool switchToDtmSelected;
        
        /// <summary>
        /// Tag 23 value of type BLEModuleCommandSetLedMode.
        /// </summary>
        private BLEModuleCommandSetLedMode setLedMode;
        
        private bool setLedModeSelected;
        
        /// <summary>
        /// Tag 24 value of type BLEModuleCommandSetLedTable.
        /// </summary>
        private BLEModuleCommandSetLedTable setLedTable;
        
        private bool setLedTableSelected;
        
        /// <summary>
        /// Tag 25 value of type BLEModuleCommandSetLedRegister.
        /// </summary>
        private BLEModuleCommandSetLedRegister setLedRegister;
        
        private bool setLedRegisterSelected;
        
        /// <summary>
        /// Tag 26 value of type BLEModuleCommandGetLedRegister.
        /// </summary>
        private BLEModuleCommandGetLedRegister getLedRegister;
        
        private bool getLedRegisterSelected;
        
        /// <summary>
        /// Tag 27, a NoArgument alternative.
        /// </summary>
        private NoArgument getBridgeVesion;
        
        private bool getBridgeVesionSelected;
        
        /// <summary>
        /// Tag 28, a NoArgument alternative.
        /// </summary>
        private NoArgument testToggleWkup;
        
        private bool testToggleWkupSelected;
        
        /// <summary>
        /// Tag 29, a NoArgument alternative.
        /// </summary>
        private NoArgument testTogglePwrCtrl;
        
        private bool testTogglePwrCtrlSelected;
        
        /// <summary>
        /// Tag 30 value. Unlike the other structured alternatives, its type is
        /// BLEModuleDeviceInformation rather than a BLEModuleCommand-prefixed type.
        /// </summary>
        private BLEModuleDeviceInformation getDeviceInfo;
        
        private bool getDeviceInfoSelected;
        
        /// <summary>
        /// Tag 31 byte array, encoded as an OCTET STRING and held by reference like the other
        /// byte-array alternatives.
        /// </summary>
        private byte[] setProductSerialNumber;
        
        private bool setProductSerialNumberSelected;
        
        /// <summary>
        /// Tag 32 byte array, also an OCTET STRING.
        /// </summary>
        private byte[] debugMessage;
        
        private bool debugMessageSelected;
        
        /// <summary>
        /// Tag 33, a NoArgument alternative.
        /// </summary>
        private NoArgument switchToRadioTest;
        
        private bool switchToRadioTestSelected;
        
        /// <summary>
        /// Tag 34, a NoArgument alternative.
        /// </summary>
        private NoArgument setFlashDefaultValues;
        
        private bool setFlashDefaultValuesSelected;
        
        /// <summary>
        /// Tag 35, the last alternative in declaration order.
        /// </summary>
        private NoArgument getnRF51Info;
        
        private bool getnRF51InfoSelected;
        
        /// <summary>
        /// Sets nothing, so every value field is null and every flag is false. An instance made
        /// this way has no chosen alternative until one select method or property setter runs, so
        /// call one before handing the object to a coder.
        /// </summary>
        public BLEModuleCommand() {
        }
        
        /// <summary>
        /// Built once when the class is initialised, from this type, and shared by every instance.
        /// C# runs static field initialisers before the field is first read, so PreparedData never
        /// returns it unset.
        /// </summary>
        private static org.bn.coders.IASN1PreparedElementData preparedData = org.bn.CoderFactory.getInstance().newPreparedElementData(typeof(BLEModuleCommand));
        
        /// <summary>
        /// Exposes tag 0 to the coder under the element name bleModuleCommandGetVersion. The getter
        /// does not check the flag. The setter goes through selectBleModuleCommandGetVersion, so
        /// assigning this property, even with null, makes tag 0 the chosen alternative.
        /// </summary>
        [org.bn.attributes.ASN1Element(IsOptional=false, Tag=0, HasTag=true, Name="bleModuleCommandGetVersion", HasDefaultValue=false)]
        public BLEModuleCommandGetVersion BleModuleCommandGetVersion {
            // Returns the stored field as is. After another alternative is chosen, this still
            // returns the earlier tag 0 value, or null if tag 0 was never set.
            get {
                return this.getVersion;
            }
            set {
                this.selectBleModuleCommandGetVersion(value);
            }
        }
        
        /// <summary>
        /// Tag 1 element named bleModuleCommandGetStatus. Reading it after a different alternative
        /// was chosen returns the older value, so check isBleModuleCommandGetStatusSelected first.
        /// </summary>
        [org.bn.attributes.ASN1Element(IsOptional=false, Tag=1, HasTag=true, Name="bleModuleCommandGetStatus", HasDefaultValue=false)]
        public BLEModuleCommandGetStatus BleModuleCommandGetStatus {
            get {
                return this.getStatus;
            }
            set {
                this.selectBleModuleCommandGetStatus(value);
            }
        }
        
        /// <summary>
        /// Tag 2 element. Example: setting this property to t and then BleModuleCommandSleep to n
        /// leaves this getter returning t, while isBleModuleCommandTransceiveSelected() returns
        /// false.
        /// </summary>
        [org.bn.attributes.ASN1Element(IsOptional=false, Tag=2, HasTag=true, Name="bleModuleCommandTransceive", HasDefaultValue=false)]
        public BLEModuleCommandTransceive BleModuleCommandTransceive {
            get {
                return this.transceive;
            }
            set {
                this.selectBleModuleCommandTransceive(value);
            }
        }
        
        /// <summary>
        /// Tag 3 element. Assigning here clears the flags of all 35 other alternatives through the
        /// select method.
        /// </summary>
        [org.bn.attributes.ASN1Element(IsOptional=false, Tag=3, HasTag=true, Name="bleModuleCommandDeactivateMedia", HasDefaultValue=false)]
        public BLEModuleCommandDeactivateMedia BleModuleCommandDeactivateMedia {
            get {
                return this.deactivateMedia;
            }
            set {
                this.selectBleModuleCommandDeactivateMedia(value);
            }
        }
        
        /// <summary>
        /// Tag 4 element named bleModuleCommandGetProperties. Property and select method change
        /// state the same way.
        /// </summary>
        [org.bn.attributes.ASN1Element(IsOptional=false, Tag=4, HasTag=true, Name="bleModuleCommandGetProperties", HasDefaultValue=false)]
        public BLEModuleCommandGetProperties BleModuleCommandGetProperties {
            get {
                return this.getProperties;
            }
            set {
                this.selectBleModuleCommandGetProperties(value);
            }
        }
        
        /// <summary>
        /// Tag 5 element. IsOptional=false and HasDefaultValue=false hold for this and every other
        /// alternative here, so no alternative carries a default value.
        /// </summary>
        [org.bn.attributes.ASN1Element(IsOptional=false, Tag=5, HasTag=true, Name="bleModuleCommandSetConfiguration", HasDefaultValue=false)]
        public BLEModuleCommandSetConfiguration BleModuleCommandSetConfiguration {
            get {
                return this.setConfiguration;
            }
            set {
                this.selectBleModuleCommandSetConfiguration(value);
            }
        }
        
        /// <summary>
        /// Tag 6 element of type NoArgument. The value itself doesn't separate tags 6, 8, 10 and
        /// the rest; the Tag number in this attribute is what the coder writes to tell them apart.
        /// </summary>
        [org.bn.attributes.ASN1Element(IsOptional=false, Tag=6, HasTag=true, Name="bleModuleCommandInitWrite", HasDefaultValue=false)]
        public NoArgument BleModuleCommandInitWrite {
            get {
                return this.initWrite;
            }
            set {
                this.selectBleModuleCommandInitWrite(value);
            }
        }
        
        /// <summary>
        /// Tag 7 element. ASN1OctetString marks the byte array as an OCTET STRING. An empty array
        /// is stored and selected like any other value, and so is null.
        /// </summary>
        [org.bn.attributes.ASN1Element(IsOptional=false, Tag=7, HasTag=true, Name="bleModuleCommandWriteData", HasDefaultValue=false)]
        [org.bn.attributes.ASN1OctetString(Name="")]
        public byte[] BleModuleCommandWriteData {
            get {
                return this.writeData;
            }
            set {
                this.selectBleModuleCommandWriteData(value);
            }
        }
        
        /// <summary>
        /// Tag 8 element of type NoArgument. Assigning it makes tag 8 the alternative even if the
        /// same NoArgument object was used for another tag earlier.
        /// </summary>
        [org.bn.attributes.ASN1Element(IsOptional=false, Tag=8, HasTag=true, Name="bleModuleCommandFinalizeWrite", HasDefaultValue=false)]
        public NoArgument BleModuleCommandFinalizeWrite {
            get {
                return this.finalizeWrite;
            }
            set {
                this.selectBleModuleCommandFinalizeWrite(value);
            }
        }
        
        /// <summary>
        /// Tag 9 element named bleModuleCommandReadData.
        /// </summary>
        [org.bn.attributes.ASN1Element(IsOptional=false, Tag=9, HasTag=true, Name="bleModuleCommandReadData", HasDefaultValue=false)]
        public BLEModuleCommandReadData BleModuleCommandReadData {
            get {
                return this.readData;
            }
            set {
                this.selectBleModuleCommandReadData(value);
            }
        }
        
        /// <summary>
        /// Tag 10 element of type NoArgument.
        /// </summary>
        [org.bn.attributes.ASN1Element(IsOptional=false, Tag=10, HasTag=true, Name="bleModuleCommandCheckForImage", HasDefaultValue=false)]
        public NoArgument BleModuleCommandCheckForImage {
            get {
                return this.checkForImage;
            }
            set {
                this.selectBleModuleCommandCheckForImage(value);
            }
        }
        
        /// <summary>
        /// Tag 11 element. Its attributes are listed in the reverse order from tag 7, but C#
        /// attribute order carries no meaning, so both byte-array alternatives are described the
        /// same way apart from name and tag.
        /// </summary>
        [org.bn.attributes.ASN1OctetString(Name="")]
        [org.bn.attributes.ASN1Element(IsOptional=false, Tag=11, HasTag=true, Name="bleModuleCommandWriteDataReducedChecks", HasDefaultValue=false)]
        public byte[] BleModuleCommandWriteDataReducedChecks {
            get {
                return this.writeDataReducedChecks;
            }
            set {
                this.selectBleModuleCommandWriteDataReducedChecks(value);
            }
        }
        
        /// <summary>
        /// Tag 12 element. It is separate from tag 0 in both type and tag number.
        /// </summary>
        [org.bn.attributes.ASN1Element(IsOptional=false, Tag=12, HasTag=true, Name="bleModuleCommandGetVersion2", HasDefaultValue=false)]
        public BLEModuleCommandGetVersion2 BleModuleCommandGetVersion2 {
            get {
                return this.getVersion2;
            }
            set {
                this.selectBleModuleCommandGetVersion2(value);
            }
        }
        
        /// <summary>
        /// Tag 13 element named bleModuleCommandActivateAdminMode.
        /// </summary>
        [org.bn.attributes.ASN1Element(IsOptional=false, Tag=13, HasTag=true, Name="bleModuleCommandActivateAdminMode", HasDefaultValue=false)]
        public BLEModuleCommandActivateAdminMode BleModuleCommandActivateAdminMode {
            get {
                return this.activateAdminMode;
            }
            set {
                this.selectBleModuleCommandActivateAdminMode(value);
            }
        }
        
        /// <summary>
        /// Tag 14 element. Assigning it clears the tag 13 flag along with the rest.
        /// </summary>
        [org.bn.attributes.ASN1Element(IsOptional=false, Tag=14, HasTag=true, Name="bleModuleCommandDeactivateAdminMode", HasDefaultValue=false)]
        public BLEModuleCommandDeactivateAdminMode BleModuleCommandDeactivateAdminMode {
            get {
                return this.deactivateAdminMode;
            }
            set {
                this.selectBleModuleCommandDeactivateAdminMode(value);
            }
        }
        
        /// <summary>
        /// Tag 15 element named bleModuleCommandGetAdminModeOperationRequest.
        /// </summary>
        [org.bn.attributes.ASN1Element(IsOptional=false, Tag=15, HasTag=true, Name="bleModuleCommandGetAdminModeOperationRequest", HasDefaultValue=false)]
        public BLEModuleCommandGetAdminModeOperationRequest BleModuleCommandGetAdminModeOperationRequest {
            get {
                return this.getAdminModeOperationRequest;
            }
            set {
                this.selectBleModuleCommandGetAdminModeOperationRequest(value);
            }
        }
        
        /// <summary>
        /// Tag 16 element of type NoArgument.
        /// </summary>
        [org.bn.attributes.ASN1Element(IsOptional=false, Tag=16, HasTag=true, Name="bleModuleCommandResetNordic", HasDefaultValue=false)]
        public NoArgument BleModuleCommandResetNordic {
            get {
                return this.resetNordic;
            }
            set {
                this.selectBleModuleCommandResetNordic(value);
            }
        }
        
        /// <summary>
        /// Tag 17 element named bleModuleCommandAssertLog.
        /// </summary>
        [org.bn.attributes.ASN1Element(IsOptional=false, Tag=17, HasTag=true, Name="bleModuleCommandAssertLog", HasDefaultValue=false)]
        public BLEModuleCommandAssertLog BleModuleCommandAssertLog {
            get {
                return this.assertLog;
            }
            set {
                this.selectBleModuleCommandAssertLog(value);
            }
        }
        
        /// <summary>
        /// Tag 18 element of type NoArgument.
        /// </summary>
        [org.bn.attributes.ASN1Element(IsOptional=false, Tag=18, HasTag=true, Name="bleModuleCommandSleep", HasDefaultValue=false)]
        public NoArgument BleModuleCommandSleep {
            get {
                return this.sleep;
            }
            set {
                this.selectBleModuleCommandSleep(value);
            }
        }
        
        /// <summary>
        /// Tag 19 element of type BLEModuleCommandSetBlePingMode.
        /// </summary>
        [org.bn.attributes.ASN1Element(IsOptional=false, Tag=19, HasTag=true, Name="bleModuleCommandSetBlePingMode", HasDefaultValue=false)]
        public BLEModuleCommandSetBlePingMode BleModuleCommandSetBlePingMode {
            get {
                return this.setBlePingMode;
            }
            set {
                this.selectBleModuleCommandSetBlePingMode(value);
            }
        }
        
        /// <summary>
        /// Tag 20 element of type NoArgument. It is separate from the tag 19 alternative even
        /// though the two names differ only in their first word.
        /// </summary>
        [org.bn.attributes.ASN1Element(IsOptional=false, Tag=20, HasTag=true, Name="bleModuleCommandGetBlePingMode", HasDefaultValue=false)]
        public NoArgument BleModuleCommandGetBlePingMode {
            get {
                return this.getBlePingMode;
            }
            set {
                this.selectBleModuleCommandGetBlePingMode(value);
            }
        }
        
        /// <summary>
        /// Tag 21 element named bleModuleCommandWriteData2.
        /// </summary>
        [org.bn.attributes.ASN1Element(IsOptional=false, Tag=21, HasTag=true, Name="bleModuleCommandWriteData2", HasDefaultValue=false)]
        public BLEModuleCommandWriteData2 BleModuleCommandWriteData2 {
            get {
                return this.writeData2;
            }
            set {
                this.selectBleModuleCommandWriteData2(value);
            }
        }
        
        /// <summary>
        /// Tag 22 element of type NoArgument.
        /// </summary>
        [org.bn.attributes.ASN1Element(IsOptional=false, Tag=22, HasTag=true, Name="bleModuleCommandSwitchToDtm", HasDefaultValue=false)]
        public NoArgument BleModuleCommandSwitchToDtm {
            get {
                return this.switchToDtm;
            }
            set {
                this.selectBleModuleCommandSwitchToDtm(value);
            }
        }
        
        /// <summary>
        /// Tag 23 element named bleModuleCommandSetLedMode.
        /// </summary>
        [org.bn.attributes.ASN1Element(IsOptional=false, Tag=23, HasTag=true, Name="bleModuleCommandSetLedMode", HasDefaultValue=false)]
        public BLEModuleCommandSetLedMode BleModuleCommandSetLedMode {
            get {
                return this.setLedMode;
            }
            set {
                this.selectBleModuleCommandSetLedMode(value);
            }
        }
        
        /// <summary>
        /// Tag 24 element named bleModuleCommandSetLedTable.
        /// </summary>
        [org.bn.attributes.ASN1Element(IsOptional=false, Tag=24, HasTag=true, Name="bleModuleCommandSetLedTable", HasDefaultValue=false)]
        public BLEModuleCommandSetLedTable BleModuleCommandSetLedTable {
            get {
                return this.setLedTable;
            }
            set {
                this.selectBleModuleCommandSetLedTable(value);
            }
        }
        
        /// <summary>
        /// Tag 25 element named bleModuleCommandSetLedRegister.
        /// </summary>
        [org.bn.attributes.ASN1Element(IsOptional=false, Tag=25, HasTag=true, Name="bleModuleCommandSetLedRegister", HasDefaultValue=false)]
        public BLEModuleCommandSetLedRegister BleModuleCommandSetLedRegister {
            get {
                return this.setLedRegister;
            }
            set {
                this.selectBleModuleCommandSetLedRegister(value);
            }
        }
        
        /// <summary>
        /// Tag 26 element named bleModuleCommandGetLedRegister. Its value type differs from the tag
        /// 25 one.
        /// </summary>
        [org.bn.attributes.ASN1Element(IsOptional=false, Tag=26, HasTag=true, Name="bleModuleCommandGetLedRegister", HasDefaultValue=false)]
        public BLEModuleCommandGetLedRegister BleModuleCommandGetLedRegister {
            get {
                return this.getLedRegister;
            }
            set {
                this.selectBleModuleCommandGetLedRegister(value);
            }
        }
        
        /// <summary>
        /// Tag 27 element of type NoArgument. The element name string matches the property name
        /// with a lower-case first letter, as for the other alternatives.
        /// </summary>
        [org.bn.attributes.ASN1Element(IsOptional=false, Tag=27, HasTag=true, Name="bleModuleCommandGetBridgeVesion", HasDefaultValue=false)]
        public NoArgument BleModuleCommandGetBridgeVesion {
            get {
                return this.getBridgeVesion;
            }
            set {
                this.selectBleModuleCommandGetBridgeVesion(value);
            }
        }
        
        /// <summary>
        /// Tag 28 element of type NoArgument.
        /// </summary>
        [org.bn.attributes.ASN1Element(IsOptional=false, Tag=28, HasTag=true, Name="bleModuleCommandTestToggleWkup", HasDefaultValue=false)]
        public NoArgument BleModuleCommandTestToggleWkup {
            get {
                return this.testToggleWkup;
            }
            set {
                this.selectBleModuleCommandTestToggleWkup(value);
            }
        }
        
        /// <summary>
        /// Tag 29 element of type NoArgument.
        /// </summary>
        [org.bn.attributes.ASN1Element(IsOptional=false, Tag=29, HasTag=true, Name="bleModuleCommandTestTogglePwrCtrl", HasDefaultValue=false)]
        public NoArgument BleModuleCommandTestTogglePwrCtrl {
            get {
                return this.testTogglePwrCtrl;
            }
            set {
                this.selectBleModuleCommandTestTogglePwrCtrl(value);
            }
        }
        
        /// <summary>
        /// Tag 30 element, carrying a BLEModuleDeviceInformation value.
        /// </summary>
        [org.bn.attributes.ASN1Element(IsOptional=false, Tag=30, HasTag=true, Name="bleModuleCommandGetDeviceInfo", HasDefaultValue=false)]
        public BLEModuleDeviceInformation BleModuleCommandGetDeviceInfo {
            get {
                return this.getDeviceInfo;
            }
            set {
                this.selectBleModuleCommandGetDeviceInfo(value);
            }
        }
        
        /// <summary>
        /// Tag 31 element, encoded as an OCTET STRING from the byte array.
        /// </summary>
        [org.bn.attributes.ASN1Element(IsOptional=false, Tag=31, HasTag=true, Name="bleModuleCommandSetProductSerialNumber", HasDefaultValue=false)]
        [org.bn.attributes.ASN1OctetString(Name="")]
        public byte[] BleModuleCommandSetProductSerialNumber {
            get {
                return this.setProductSerialNumber;
            }
            set {
                this.selectBleModuleCommandSetProductSerialNumber(value);
            }
        }
        
        /// <summary>
        /// Tag 32 element, another OCTET STRING alternative. Its attribute order is reversed here,
        /// with no effect.
        /// </summary>
        [org.bn.attributes.ASN1OctetString(Name="")]
        [org.bn.attributes.ASN1Element(IsOptional=false, Tag=32, HasTag=true, Name="bleModuleCommandDebugMessage", HasDefaultValue=false)]
        public byte[] BleModuleCommandDebugMessage {
            get {
                return this.debugMessage;
            }
            set {
                this.selectBleModuleCommandDebugMessage(value);
            }
        }
        
        /// <summary>
        /// Tag 33 element of type NoArgument.
        /// </summary>
        [org.bn.attributes.ASN1Element(IsOptional=false, Tag=33, HasTag=true, Name="bleModuleCommandSwitchToRadioTest", HasDefaultValue=false)]
        public NoArgument BleModuleCommandSwitchToRadioTest {
            get {
                return this.switchToRadioTest;
            }
            set {
                this.selectBleModuleCommandSwitchToRadioTest(value);
            }
        }
        
        /// <summary>
        /// Tag 34 element of type NoArgument.
        /// </summary>
        [org.bn.attributes.ASN1Element(IsOptional=false, Tag=34, HasTag=true, Name="bleModuleCommandSetFlashDefaultValues", HasDefaultValue=false)]
        public NoArgument BleModuleCommandSetFlashDefaultValues {
            get {
                return this.setFlashDefaultValues;
            }
            set {
                this.selectBleModuleCommandSetFlashDefaultValues(value);
            }
        }
        
        /// <summary>
        /// Tag 35 element, the highest tag. The numbers run from 0 to 35 in declaration order
        /// without gaps. Each must stay unique, since the tag is how a decoder tells which
        /// alternative it is reading.
        /// </summary>
        [org.bn.attributes.ASN1Element(IsOptional=false, Tag=35, HasTag=true, Name="bleModuleCommandGetnRF51Info", HasDefaultValue=false)]
        public NoArgument BleModuleCommandGetnRF51Info {
            get {
                return this.getnRF51Info;
            }
            set {
                this.selectBleModuleCommandGetnRF51Info(value);
            }
        }
        
        /// <summary>
        /// Reads the tag 0 flag only. It is true just when the most recent select call or property
        /// assignment targeted tag 0, and false on a fresh object.
        /// </summary>
        public bool isBleModuleCommandGetVersionSelected() {
            return this.getVersionSelected;
        }
        
        /// <summary>
        /// Makes tag 0 the chosen alternative: it stores val, sets getVersionSelected and clears
        /// the other 35 flags. Calling it twice only replaces the stored value. A new alternative
        /// needs its own clear line here and in every other select method, or two flags could be
        /// true together.
        /// </summary>
        public void selectBleModuleCommandGetVersion(BLEModuleCommandGetVersion val) {
            // The value is stored before the flags change. No line here reads state, so reordering
            // these assignments gives the same final result, but leaving one out does not.
            this.getVersion = val;
            this.getVersionSelected = true;
            this.getStatusSelected = false;
            this.transceiveSelected = false;
            this.deactivateMediaSelected = false;
            this.getPropertiesSelected = false;
            this.setConfigurationSelected = false;
            this.initWriteSelected = false;
            this.writeDataSelected = false;
            this.finalizeWriteSelected = false;
            this.readDataSelected = false;
            this.checkForImageSelected = false;
            this.writeDataReducedChecksSelected = false;
            this.getVersion2Selected = false;
            this.activateAdminModeSelected = false;
            this.deactivateAdminModeSelected = false;
            this.getAdminModeOperationRequestSelected = false;
            this.resetNordicSelected = false;
            this.assertLogSelected = false;
            this.sleepSelected = false;
            this.setBlePingModeSelected = false;
            this.getBlePingModeSelected = false;
            this.writeData2Selected = false;
            this.switchToDtmSelected = false;
            this.setLedModeSelected = false;
            this.setLedTableSelected = false;
            this.setLedRegisterSelected = false;
            this.getLedRegisterSelected = false;
            this.getBridgeVesionSelected = false;
            this.testToggleWkupSelected = false;
            this.testTogglePwrCtrlSelected = false;
            this.getDeviceInfoSelected = false;
            this.setProductSerialNumberSelected = false;
            this.debugMessageSelected = false;
            this.switchToRadioTestSelected = false;
            this.setFlashDefaultValuesSelected = false;
            this.getnRF51InfoSelected = false;
        }
        
        /// <summary>
        /// True only while tag 1 is the current alternative. Switching to any other alternative
        /// turns it false, while the getStatus value stays stored.
        /// </summary>
        public bool isBleModuleCommandGetStatusSelected() {
            return this.getStatusSelected;
        }
        
        /// <summary>
        /// Stores val for tag 1 and leaves getStatusSelected as the only true flag. Example: after
        /// selectBleModuleCommandGetVersion(v) and then this call with s,
        /// isBleModuleCommandGetVersionSelected() is false, BleModuleCommandGetVersion still
        /// returns v, and BleModuleCommandGetStatus returns s.
        /// </summary>
        public void selectBleModuleCommandGetStatus(BLEModuleCommandGetStatus val) {
            this.getStatus = val;
            this.getStatusSelected = true;
            this.getVersionSelected = false;
            this.transceiveSelected = false;
            this.deactivateMediaSelected = false;
            this.getPropertiesSelected = false;
            this.setConfigurationSelected = false;
            this.initWriteSelected = false;
            this.writeDataSelected = false;
            this.finalizeWriteSelected = false;
            this.readDataSelected = false;
            this.checkForImageSelected = false;
            this.writeDataReducedChecksSelected = false;
            this.getVersion2Selected = false;
            this.activateAdminModeSelected = false;
            this.deactivateAdminModeSelected = false;
            this.getAdminModeOperationRequestSelected = false;
            this.resetNordicSelected = false;
            this.assertLogSelected = false;
            this.sleepSelected = false;
            this.setBlePingModeSelected = false;
            this.getBlePingModeSelected = false;
            this.writeData2Selected = false;
            this.switchToDtmSelected = false;
            this.setLedModeSelected = false;
            this.setLedTableSelected = false;
            this.setLedRegisterSelected = false;
            this.getLedRegisterSelected = false;
            this.getBridgeVesionSelected = false;
            this.testToggleWkupSelected = false;
            this.testTogglePwrCtrlSelected = false;
            this.getDeviceInfoSelected = false;
            this.setProductSerialNumberSelected = false;
            this.debugMessageSelected = false;
            this.switchToRadioTestSelected = false;
            this.setFlashDefaultValuesSelected = false;
            this.getnRF51InfoSelected = false;
        }
        
        /// <summary>
        /// Reads the tag 2 flag. Use it before trusting BleModuleCommandTransceive, which may hold
        /// a stale value.
        /// </summary>
        public bool isBleModuleCommandTransceiveSelected() {
            return this.transceiveSelected;
        }
        
        /// <summary>
        /// Tag 2. There is no null check, so selectBleModuleCommandTransceive(null) still leaves
        /// tag 2 chosen with a null value stored.
        /// </summary>
        public void selectBleModuleCommandTransceive(BLEModuleCommandTransceive val) {
            this.transceive = val;
            this.transceiveSelected = true;
            this.getVersionSelected = false;
            this.getStatusSelected = false;
            this.deactivateMediaSelected = false;
            this.getPropertiesSelected = false;
            this.setConfigurationSelected = false;
            this.initWriteSelected = false;
            this.writeDataSelected = false;
            this.finalizeWriteSelected = false;
            this.readDataSelected = false;
            this.checkForImageSelected = false;
            this.writeDataReducedChecksSelected = false;
            this.getVersion2Selected = false;
            this.activateAdminModeSelected = false;
            this.deactivateAdminModeSelected = false;
            this.getAdminModeOperationRequestSelected = false;
            this.resetNordicSelected = false;
            this.assertLogSelected = false;
            this.sleepSelected = false;
            this.setBlePingModeSelected = false;
            this.getBlePingModeSelected = false;
            this.writeData2Selected = false;
            this.switchToDtmSelected = false;
            this.setLedModeSelected = false;
            this.setLedTableSelected = false;
            this.setLedRegisterSelected = false;
            this.getLedRegisterSelected = false;
            this.getBridgeVesionSelected = false;
            this.testToggleWkupSelected = false;
            this.testTogglePwrCtrlSelected = false;
            this.getDeviceInfoSelected = false;
            this.setProductSerialNumberSelected = false;
            this.debugMessageSelected = false;
            this.switchToRadioTestSelected = false;
            this.setFlashDefaultValuesSelected = false;
            this.getnRF51InfoSelected = false;
        }
        
        /// <summary>
        /// Reads the tag 3 flag, which is false on a new instance.
        /// </summary>
        public bool isBleModuleCommandDeactivateMediaSelected() {
            return this.deactivateMediaSelected;
        }
        
        /// <summary>
        /// Tag 3. The method writes 37 fields in sequence without locking. A thread reading the
        /// flags during the call can see two of them true, since this flag is set before the old
        /// one is cleared. Share an instance across threads only with outside synchronisation.
        /// </summary>
        public void selectBleModuleCommandDeactivateMedia(BLEModuleCommandDeactivateMedia val) {
            this.deactivateMedia = val;
            this.deactivateMediaSelected = true;
            this.getVersionSelected = false;
            this.getStatusSelected = false;
            this.transceiveSelected = false;
            this.getPropertiesSelected = false;
            this.setConfigurationSelected = false;
            this.initWriteSelected = false;
            this.writeDataSelected = false;
            this.finalizeWriteSelected = false;
            this.readDataSelected = false;
            this.checkForImageSelected = false;
            this.writeDataReducedChecksSelected = false;
            this.getVersion2Selected = false;
            this.activateAdminModeSelected = false;
            this.deactivateAdminModeSelected = false;
            this.getAdminModeOperationRequestSelected = false;
            this.resetNordicSelected = false;
            this.assertLogSelected = false;
            this.sleepSelected = false;
            this.setBlePingModeSelected = false;
            this.getBlePingModeSelected = false;
            this.writeData2Selected = false;
            this.switchToDtmSelected = false;
            this.setLedModeSelected = false;
            this.setLedTableSelected = false;
            this.setLedRegisterSelected = false;
            this.getLedRegisterSelected = false;
            this.getBridgeVesionSelected = false;
            this.testToggleWkupSelected = false;
            this.testTogglePwrCtrlSelected = false;
            this.getDeviceInfoSelected = false;
            this.setProductSerialNumberSelected = false;
            this.debugMessageSelected = false;
            this.switchToRadioTestSelected = false;
            this.setFlashDefaultValuesSelected = false;
            this.getnRF51InfoSelected = false;
        }
        
        /// <summary>
        /// Reads the tag 4 flag.
        /// </summary>
        public bool isBleModuleCommandGetPropertiesSelected() {
            return this.getPropertiesSelected;
        }
        
        /// <summary>
        /// Tag 4. After return, getPropertiesSelected is the only true flag, whatever was chosen
        /// before, including the case where tag 4 was already chosen.
        /// </summary>
        public void selectBleModuleCommandGetProperties(BLEModuleCommandGetProperties val) {
            this.getProperties = val;
            this.getPropertiesSelected = true;
            this.getVersionSelected = false;
            this.getStatusSelected = false;
            this.transceiveSelected = false;
            this.deactivateMediaSelected = false;
            this.setConfigurationSelected = false;
            this.initWriteSelected = false;
            this.writeDataSelected = false;
            this.finalizeWriteSelected = false;
            this.readDataSelected = false;
            this.checkForImageSelected = false;
            this.writeDataReducedChecksSelected = false;
            this.getVersion2Selected = false;
            this.activateAdminModeSelected = false;
            this.deactivateAdminModeSelected = false;
            this.getAdminModeOperationRequestSelected = false;
            this.resetNordicSelected = false;
            this.assertLogSelected = false;
            this.sleepSelected = false;
            this.setBlePingModeSelected = false;
            this.getBlePingModeSelected = false;
            this.writeData2Selected = false;
            this.switchToDtmSelected = false;
            this.setLedModeSelected = false;
            this.setLedTableSelected = false;
            this.setLedRegisterSelected = false;
            this.getLedRegisterSelected = false;
            this.getBridgeVesionSelected = false;
            this.testToggleWkupSelected = false;
            this.testTogglePwrCtrlSelected = false;
            this.getDeviceInfoSelected = false;
            this.setProductSerialNumberSelected = false;
            this.debugMessageSelected = false;
            this.switchToRadioTestSelected = false;
            this.setFlashDefaultValuesSelected = false;
            this.getnRF51InfoSelected = false;
        }
        
        /// <summary>
        /// Reads the tag 5 flag.
        /// </summary>
        public bool isBleModuleCommandSetConfigurationSelected() {
            return this.setConfigurationSelected;
        }
        
        /// <summary>
        /// Tag 5. The previously chosen alternative's value is not nulled, so whatever it
        /// references stays reachable until that field is overwritten or the object is dropped.
        /// </summary>
        public void selectBleModuleCommandSetConfiguration(BLEModuleCommandSetConfiguration val) {
            this.setConfiguration = val;
            this.setConfigurationSelected = true;
            this.getVersionSelected = false;
            this.getStatusSelected = false;
            this.transceiveSelected = false;
            this.deactivateMediaSelected = false;
            this.getPropertiesSelected = false;
            this.initWriteSelected = false;
            this.writeDataSelected = false;
            this.finalizeWriteSelected = false;
            this.readDataSelected = false;
            this.checkForImageSelected = false;
            this.writeDataReducedChecksSelected = false;
            this.getVersion2Selected = false;
            this.activateAdminModeSelected = false;
            this.deactivateAdminModeSelected = false;
            this.getAdminModeOperationRequestSelected = false;
            this.resetNordicSelected = false;
            this.assertLogSelected = false;
            this.sleepSelected = false;
            this.setBlePingModeSelected = false;
            this.getBlePingModeSelected = false;
            this.writeData2Selected = false;
            this.switchToDtmSelected = false;
            this.setLedModeSelected = false;
            this.setLedTableSelected = false;
            this.setLedRegisterSelected = false;
            this.getLedRegisterSelected = false;
            this.getBridgeVesionSelected = false;
            this.testToggleWkupSelected = false;
            this.testTogglePwrCtrlSelected = false;
            this.getDeviceInfoSelected = false;
            this.setProductSerialNumberSelected = false;
            this.debugMessageSelected = false;
            this.switchToRadioTestSelected = false;
            this.setFlashDefaultValuesSelected = false;
            this.getnRF51InfoSelected = false;
        }
        
        /// <summary>
        /// Reads the tag 6 flag. For NoArgument alternatives this flag is the only way to tell
        /// which command the object holds.
        /// </summary>
        public bool isBleModuleCommandInitWriteSelected() {
            return this.initWriteSelected;
        }
        
        /// <summary>
        /// Tag 6 with a NoArgument value. Since 13 alternatives take that type, one NoArgument
        /// instance can be passed to several select methods; only the tag of the last call ends up
        /// flagged.
        /// </summary>
        public void selectBleModuleCommandInitWrite(NoArgument val) {
            this.initWrite = val;
            this.initWriteSelected = true;
            this.getVersionSelected = false;
            this.getStatusSelected = false;
            this.transceiveSelected = false;
            this.deactivateMediaSelected = false;
            this.getPropertiesSelected = false;
            this.setConfigurationSelected = false;
            this.writeDataSelected = false;
            this.finalizeWriteSelected = false;
            this.readDataSelected = false;
            this.checkForImageSelected = false;
            this.writeDataReducedChecksSelected = false;
            this.getVersion2Selected = false;
            this.activateAdminModeSelected = false;
            this.deactivateAdminModeSelected = false;
            this.getAdminModeOperationRequestSelected = false;
            this.resetNordicSelected = false;
            this.assertLogSelected = false;
            this.sleepSelected = false;
            this.setBlePingModeSelected = false;
            this.getBlePingModeSelected = false;
            this.writeData2Selected = false;
            this.switchToDtmSelected = false;
            this.setLedModeSelected = false;
            this.setLedTableSelected = false;
            this.setLedRegisterSelected = false;
            this.getLedRegisterSelected = false;
            this.getBridgeVesionSelected = false;
            this.testToggleWkupSelected = false;
            this.testTogglePwrCtrlSelected = false;
            this.getDeviceInfoSelected = false;
            this.setProductSerialNumberSelected = false;
            this.debugMessageSelected = false;
            this.switchToRadioTestSelected = false;
            this.setFlashDefaultValuesSelected = false;
            this.getnRF51InfoSelected = false;
        }
        
        /// <summary>
        /// Reads the tag 7 flag. BleModuleCommandWriteData may be non-null while this is false.
        /// </summary>
        public bool isBleModuleCommandWriteDataSelected() {
            return this.writeDataSelected;
        }
        
        /// <summary>
        /// Tag 7. It keeps the caller's array itself, not a copy. Example: select a 3-byte array,
        /// then set its first element to 0xFF before encoding, and the encoded octets start with
        /// 0xFF. A zero-length array is accepted.
        /// </summary>
        public void selectBleModuleCommandWriteData(byte[] val) {
            this.writeData = val;
            this.writeDataSelected = true;
            this.getVersionSelected = false;
            this.getStatusSelected = false;
            this.transceiveSelected = false;
            this.deactivateMediaSelected = false;
            this.getPropertiesSelected = false;
            this.setConfigurationSelected = false;
            this.initWriteSelected = false;
            this.finalizeWriteSelected = false;
            this.readDataSelected = false;
            this.checkForImageSelected = false;
            this.writeDataReducedChecksSelected = false;
            this.getVersion2Selected = false;
            this.activateAdminModeSelected = false;
            this.deactivateAdminModeSelected = false;
            this.getAdminModeOperationRequestSelected = false;
            this.resetNordicSelected = false;
            this.assertLogSelected = false;
            this.sleepSelected = false;
            this.setBlePingModeSelected = false;
            this.getBlePingModeSelected = false;
            this.writeData2Selected = false;
            this.switchToDtmSelected = false;
            this.setLedModeSelected = false;
            this.setLedTableSelected = false;
            this.setLedRegisterSelected = false;
            this.getLedRegisterSelected = false;
            this.getBridgeVesionSelected = false;
            this.testToggleWkupSelected = false;
            this.testTogglePwrCtrlSelected = false;
            this.getDeviceInfoSelected = false;
            this.setProductSerialNumberSelected = false;
            this.debugMessageSelected = false;
            this.switchToRadioTestSelected = false;
            this.setFlashDefaultValuesSelected = false;
            this.getnRF51InfoSelected = false;
        }
        
        /// <summary>
        /// Reads the tag 8 flag.
        /// </summary>
        public bool isBleModuleCommandFinalizeWriteSelected() {
            return this.finalizeWriteSelected;
        }
        
        /// <summary>
        /// Tag 8 with a NoArgument value. Its flag is cleared by the tag 6 and tag 7 select methods
        /// and clears theirs in turn, like every pair here.
        /// </summary>
        public void selectBleModuleCommandFinalizeWrite(NoArgument val) {
            this.finalizeWrite = val;
            this.finalizeWriteSelected = true;
            this.getVersionSelected = false;
            this.getStatusSelected = false;
            this.transceiveSelected = false;
            this.deactivateMediaSelected = false;
            this.getPropertiesSelected = false;
            this.setConfigurationSelected = false;
            this.initWriteSelected = false;
            this.writeDataSelected = false;
            this.readDataSelected = false;
            this.checkForImageSelected = false;
            this.writeDataReducedChecksSelected = false;
            this.getVersion2Selected = false;
            this.activateAdminModeSelected = false;
            this.deactivateAdminModeSelected = false;
            this.getAdminModeOperationRequestSelected = false;
            this.resetNordicSelected = false;
            this.assertLogSelected = false;
            this.sleepSelected = false;
            this.setBlePingModeSelected = false;
            this.getBlePingModeSelected = false;
            this.writeData2Selected = false;
            this.switchToDtmSelected = false;
            this.setLedModeSelected = false;
            this.setLedTableSelected = false;
            this.setLedRegisterSelected = false;
            this.getLedRegisterSelected = false;
            this.getBridgeVesionSelected = false;
            this.testToggleWkupSelected = false;
            this.testTogglePwrCtrlSelected = false;
            this.getDeviceInfoSelected = false;
            this.setProductSerialNumberSelected = false;
            this.debugMessageSelected = false;
            this.switchToRadioTestSelected = false;
            this.setFlashDefaultValuesSelected = false;
            this.getnRF51InfoSelected = false;
        }
        
        /// <summary>
        /// Reads the tag 9 flag.
        /// </summary>
        public bool isBleModuleCommandReadDataSelected() {
            return this.readDataSelected;
        }
        
        /// <summary>
        /// Tag 9. It stores the BLEModuleCommandReadData value as passed, null included, and makes
        /// it the only flagged alternative.
        /// </summary>
        public void selectBleModuleCommandReadData(BLEModuleCommandReadData val) {
            this.readData = val;
            this.readDataSelected = true;
            this.getVersionSelected = false;
            this.getStatusSelected = false;
            this.transceiveSelected = false;
            this.deactivateMediaSelected = false;
            this.getPropertiesSelected = false;
            this.setConfigurationSelected = false;
            this.initWriteSelected = false;
            this.writeDataSelected = false;
            this.finalizeWriteSelected = false;
            this.checkForImageSelected = false;
            this.writeDataReducedChecksSelected = false;
            this.getVersion2Selected = false;
            this.activateAdminModeSelected = false;
            this.deactivateAdminModeSelected = false;
            this.getAdminModeOperationRequestSelected = false;
            this.resetNordicSelected = false;
            this.assertLogSelected = false;
            this.sleepSelected = false;
            this.setBlePingModeSelected = false;
            this.getBlePingModeSelected = false;
            this.writeData2Selected = false;
            this.switchToDtmSelected = false;
            this.setLedModeSelected = false;
            this.setLedTableSelected = false;
            this.setLedRegisterSelected = false;
            this.getLedRegisterSelected = false;
            this.getBridgeVesionSelected = false;
            this.testToggleWkupSelected = false;
            this.testTogglePwrCtrlSelected = false;
            this.getDeviceInfoSelected = false;
            this.setProductSerialNumberSelected = false;
            this.debugMessageSelected = false;
            this.switchToRadioTestSelected = false;
            this.setFlashDefaultValuesSelected = false;
            this.getnRF51InfoSelected = false;
        }
        
        /// <summary>
        /// Reads the tag 10 flag.
        /// </summary>
        public bool isBleModuleCommandCheckForImageSelected() {
            return this.checkForImageSelected;
        }
        
        /// <summary>
        /// Tag 10 with a NoArgument value. It changes no value field except checkForImage.
        /// </summary>
        public void selectBleModuleCommandCheckForImage(NoArgument val) {
            this.checkForImage = val;
            this.checkForImageSelected = true;
            this.getVersionSelected = false;
            this.getStatusSelected = false;
            this.transceiveSelected = false;
            this.deactivateMediaSelected = false;
            this.getPropertiesSelected = false;
            this.setConfigurationSelected = false;
            this.initWriteSelected = false;
            this.writeDataSelected = false;
            this.finalizeWriteSelected = false;
            this.readDataSelected = false;
            this.writeDataReducedChecksSelected = false;
            this.getVersion2Selected = false;
            this.activateAdminModeSelected = false;
            this.deactivateAdminModeSelected = false;
            this.getAdminModeOperationRequestSelected = false;
            this.resetNordicSelected = false;
            this.assertLogSelected = false;
            this.sleepSelected = false;
            this.setBlePingModeSelected = false;
            this.getBlePingModeSelected = false;
            this.writeData2Selected = false;
            this.switchToDtmSelected = false;
            this.setLedModeSelected = false;
            this.setLedTableSelected = false;
            this.setLedRegisterSelected = false;
            this.getLedRegisterSelected = false;
            this.getBridgeVesionSelected = false;
            this.testToggleWkupSelected = false;
            this.testTogglePwrCtrlSelected = false;
            this.getDeviceInfoSelected = false;
            this.setProductSerialNumberSelected = false;
            this.debugMessageSelected = false;
            this.switchToRadioTestSelected = false;
            this.setFlashDefaultValuesSelected = false;
            this.getnRF51InfoSelected = false;
        }
        
        /// <summary>
        /// Reads the tag 11 flag, independent of the tag 7 byte-array alternative.
        /// </summary>
        public bool isBleModuleCommandWriteDataReducedChecksSelected() {
            return this.writeDataReducedChecksSelected;
        }
        
        /// <summary>
        /// Tag 11. It holds its own reference. Switching from tag 7 to tag 11 with the same array
        /// leaves both fields pointing at it, but only writeDataReducedChecksSelected is true.
        /// </summary>
        public void selectBleModuleCommandWriteDataReducedChecks(byte[] val) {
            this.writeDataReducedChecks = val;
            this.writeDataReducedChecksSelected = true;
            this.getVersionSelected = false;
            this.getStatusSelected = false;
            this.transceiveSelected = false;
            this.deactivateMediaSelected = false;
            this.getPropertiesSelected = false;
            this.setConfigurationSelected = false;
            this.initWriteSelected = false;
            this.writeDataSelected = false;
            this.finalizeWriteSelected = false;
            this.readDataSelected = false;
            this.checkForImageSelected = false;
            this.getVersion2Selected = false;
            this.activateAdminModeSelected = false;
            this.deactivateAdminModeSelected = false;
            this.getAdminModeOperationRequestSelected = false;
            this.resetNordicSelected = false;
            this.assertLogSelected = false;
            this.sleepSelected = false;
            this.setBlePingModeSelected = false;
            this.getBlePingModeSelected = false;
            this.writeData2Selected = false;
            this.switchToDtmSelected = false;
            this.setLedModeSelected = false;
            this.setLedTableSelected = false;
            this.setLedRegisterSelected = false;
            this.getLedRegisterSelected = false;
            this.getBridgeVesionSelected = false;
            this.testToggleWkupSelected = false;
            this.testTogglePwrCtrlSelected = false;
            this.getDeviceInfoSelected = false;
            this.setProductSerialNumberSelected = false;
            this.debugMessageSelected = false;
            this.switchToRadioTestSelected = false;
            this.setFlashDefaultValuesSelected = false;
            this.getnRF51InfoSelected = false;
        }
        
        /// <summary>
        /// Reads the tag 12 flag.
        /// </summary>
        public bool isBleModuleCommandGetVersion2Selected() {
            return this.getVersion2Selected;
        }
        
        /// <summary>
        /// Tag 12. It clears getVersionSelected like any other flag, so tags 0 and 12 are never
        /// both marked after a call returns.
        /// </summary>
        public void selectBleModuleCommandGetVersion2(BLEModuleCommandGetVersion2 val) {
            this.getVersion2 = val;
            this.getVersion2Selected = true;
            this.getVersionSelected = false;
            this.getStatusSelected = false;
            this.transceiveSelected = false;
            this.deactivateMediaSelected = false;
            this.getPropertiesSelected = false;
            this.setConfigurationSelected = false;
            this.initWriteSelected = false;
            this.writeDataSelected = false;
            this.finalizeWriteSelected = false;
            this.readDataSelected = false;
            this.checkForImageSelected = false;
            this.writeDataReducedChecksSelected = false;
            this.activateAdminModeSelected = false;
            this.deactivateAdminModeSelected = false;
            this.getAdminModeOperationRequestSelected = false;
            this.resetNordicSelected = false;
            this.assertLogSelected = false;
            this.sleepSelected = false;
            this.setBlePingModeSelected = false;
            this.getBlePingModeSelected = false;
            this.writeData2Selected = false;
            this.switchToDtmSelected = false;
            this.setLedModeSelected = false;
            this.setLedTableSelected = false;
            this.setLedRegisterSelected = false;
            this.getLedRegisterSelected = false;
            this.getBridgeVesionSelected = false;
            this.testToggleWkupSelected = false;
            this.testTogglePwrCtrlSelected = false;
            this.getDeviceInfoSelected = false;
            this.setProductSerialNumberSelected = false;
            this.debugMessageSelected = false;
            this.switchToRadioTestSelected = false;
            this.setFlashDefaultValuesSelected = false;
            this.getnRF51InfoSelected = false;
        }
        
        /// <summary>
        /// Reads the tag 13 flag.
        /// </summary>
        public bool isBleModuleCommandActivateAdminModeSelected() {
            return this.activateAdminModeSelected;
        }
        
        /// <summary>
        /// Tag 13. Clearing deactivateAdminModeSelected here is what keeps tags 13 and 14 from
        /// being marked at once.
        /// </summary>
        public void selectBleModuleCommandActivateAdminMode(BLEModuleCommandActivateAdminMode val) {
            this.activateAdminMode = val;
            this.activateAdminModeSelected = true;
            this.getVersionSelected = false;
            this.getStatusSelected = false;
            this.transceiveSelected = false;
            this.deactivateMediaSelected = false;
            this.getPropertiesSelected = false;
            this.setConfigurationSelected = false;
            this.initWriteSelected = false;
            this.writeDataSelected = false;
            this.finalizeWriteSelected = false;
            this.readDataSelected = false;
            this.checkForImageSelected = false;
            this.writeDataReducedChecksSelected = false;
            this.getVersion2Selected = false;
            this.deactivateAdminModeSelected = false;
            this.getAdminModeOperationRequestSelected = false;
            this.resetNordicSelected = false;
            this.assertLogSelected = false;
            this.sleepSelected = false;
            this.setBlePingModeSelected = false;
            this.getBlePingModeSelected = false;
            this.writeData2Selected = false;
            this.switchToDtmSelected = false;
            this.setLedModeSelected = false;
            this.setLedTableSelected = false;
            this.setLedRegisterSelected = false;
            this.getLedRegisterSelected = false;
            this.getBridgeVesionSelected = false;
            this.testToggleWkupSelected = false;
            this.testTogglePwrCtrlSelected = false;
            this.getDeviceInfoSelected = false;
            this.setProductSerialNumberSelected = false;
            this.debugMessageSelected = false;
            this.switchToRadioTestSelected = false;
            this.setFlashDefaultValuesSelected = false;
            this.getnRF51InfoSelected = false;
        }
        
        /// <summary>
        /// Reads the tag 14 flag.
        /// </summary>
        public bool isBleModuleCommandDeactivateAdminModeSelected() {
            return this.deactivateAdminModeSelected;
        }
        
        /// <summary>
        /// Tag 14. It clears activateAdminModeSelected. Example: selecting tag 13, then tag 14,
        /// leaves isBleModuleCommandActivateAdminModeSelected() false and
        /// isBleModuleCommandDeactivateAdminModeSelected() true.
        /// </summary>
        public void selectBleModuleCommandDeactivateAdminMode(BLEModuleCommandDeactivateAdminMode val) {
            this.deactivateAdminMode = val;
            this.deactivateAdminModeSelected = true;
            this.getVersionSelected = false;
            this.getStatusSelected = false;
            this.transceiveSelected = false;
            this.deactivateMediaSelected = false;
            this.getPropertiesSelected = false;
            this.setConfigurationSelected = false;
            this.initWriteSelected = false;
            this.writeDataSelected = false;
            this.finalizeWriteSelected = false;
            this.readDataSelected = false;
            this.checkForImageSelected = false;
            this.writeDataReducedChecksSelected = false;
            this.getVersion2Selected = false;
            this.activateAdminModeSelected = false;
            this.getAdminModeOperationRequestSelected = false;
            this.resetNordicSelected = false;
            this.assertLogSelected = false;
            this.sleepSelected = false;
            this.setBlePingModeSelected = false;
            this.getBlePingModeSelected = false;
            this.writeData2Selected = false;
            this.switchToDtmSelected = false;
            this.setLedModeSelected = false;
            this.setLedTableSelected = false;
            this.setLedRegisterSelected = false;
            this.getLedRegisterSelected = false;
            this.getBridgeVesionSelected = false;
            this.testToggleWkupSelected = false;
            this.testTogglePwrCtrlSelected = false;
            this.getDeviceInfoSelected = false;
            this.setProductSerialNumberSelected = false;
            this.debugMessageSelected = false;
            this.switchToRadioTestSelected = false;
            this.setFlashDefaultValuesSelected = false;
            this.getnRF51InfoSelected = false;
        }
        
        /// <summary>
        /// Reads the tag 15 flag.
        /// </summary>
        public bool isBleModuleCommandGetAdminModeOperationRequestSelected() {
            return this.getAdminModeOperationRequestSelected;
        }
        
        /// <summary>
        /// Tag 15. It stores the request value and clears all 35 other flags.
        /// </summary>
        public void selectBleModuleCommandGetAdminModeOperationRequest(BLEModuleCommandGetAdminModeOperationRequest val) {
            this.getAdminModeOperationRequest = val;
            this.getAdminModeOperationRequestSelected = true;
            this.getVersionSelected = false;
            this.getStatusSelected = false;
            this.transceiveSelected = false;
            this.deactivateMediaSelected = false;
            this.getPropertiesSelected = false;
            this.setConfigurationSelected = false;
            this.initWriteSelected = false;
            this.writeDataSelected = false;
            this.finalizeWriteSelected = false;
            this.readDataSelected = false;
            this.checkForImageSelected = false;
            this.writeDataReducedChecksSelected = false;
            this.getVersion2Selected = false;
            this.activateAdminModeSelected = false;
            this.deactivateAdminModeSelected = false;
            this.resetNordicSelected = false;
            this.assertLogSelected = false;
            this.sleepSelected = false;
            this.setBlePingModeSelected = false;
            this.getBlePingModeSelected = false;
            this.writeData2Selected = false;
            this.switchToDtmSelected = false;
            this.setLedModeSelected = false;
            this.setLedTableSelected = false;
            this.setLedRegisterSelected = false;
            this.getLedRegisterSelected = false;
            this.getBridgeVesionSelected = false;
            this.testToggleWkupSelected = false;
            this.testTogglePwrCtrlSelected = false;
            this.getDeviceInfoSelected = false;
            this.setProductSerialNumberSelected = false;
            this.debugMessageSelected = false;
            this.switchToRadioTestSelected = false;
            this.setFlashDefaultValuesSelected = false;
            this.getnRF51InfoSelected = false;
        }
        
        /// <summary>
        /// Reads the tag 16 flag.
        /// </summary>
        public bool isBleModuleCommandResetNordicSelected() {
            return this.resetNordicSelected;
        }
        
        /// <summary>
        /// Tag 16 with a NoArgument value. Apart from the flags, only resetNordic changes.
        /// </summary>
        public void selectBleModuleCommandResetNordic(NoArgument val) {
            this.resetNordic = val;
            this.resetNordicSelected = true;
            this.getVersionSelected = false;
            this.getStatusSelected = false;
            this.transceiveSelected = false;
            this.deactivateMediaSelected = false;
            this.getPropertiesSelected = false;
            this.setConfigurationSelected = false;
            this.initWriteSelected = false;
            this.writeDataSelected = false;
            this.finalizeWriteSelected = false;
            this.readDataSelected = false;
            this.checkForImageSelected = false;
            this.writeDataReducedChecksSelected = false;
            this.getVersion2Selected = false;
            this.activateAdminModeSelected = false;
            this.deactivateAdminModeSelected = false;
            this.getAdminModeOperationRequestSelected = false;
            this.assertLogSelected = false;
            this.sleepSelected = false;
            this.setBlePingModeSelected = false;
            this.getBlePingModeSelected = false;
            this.writeData2Selected = false;
            this.switchToDtmSelected = false;
            this.setLedModeSelected = false;
            this.setLedTableSelected = false;
            this.setLedRegisterSelected = false;
            this.getLedRegisterSelected = false;
            this.getBridgeVesionSelected = false;
            this.testToggleWkupSelected = false;
            this.testTogglePwrCtrlSelected = false;
            this.getDeviceInfoSelected = false;
            this.setProductSerialNumberSelected = false;
            this.debugMessageSelected = false;
            this.switchToRadioTestSelected = false;
            this.setFlashDefaultValuesSelected = false;
            this.getnRF51InfoSelected = false;
        }
        
        /// <summary>
        /// Reads the tag 17 flag.
        /// </summary>
        public bool isBleModuleCommandAssertLogSelected() {
            return this.assertLogSelected;
        }
        
        /// <summary>
        /// Tag 17. It stores the BLEModuleCommandAssertLog value and makes tag 17 the chosen
        /// alternative.
        /// </summary>
        public void selectBleModuleCommandAssertLog(BLEModuleCommandAssertLog val) {
            this.assertLog = val;
            this.assertLogSelected = true;
            this.getVersionSelected = false;
            this.getStatusSelected = false;
            this.transceiveSelected = false;
            this.deactivateMediaSelected = false;
            this.getPropertiesSelected = false;
            this.setConfigurationSelected = false;
            this.initWriteSelected = false;
            this.writeDataSelected = false;
            this.finalizeWriteSelected = false;
            this.readDataSelected = false;
            this.checkForImageSelected = false;
            this.writeDataReducedChecksSelected = false;
            this.getVersion2Selected = false;
            this.activateAdminModeSelected = false;
            this.deactivateAdminModeSelected = false;
            this.getAdminModeOperationRequestSelected = false;
            this.resetNordicSelected = false;
            this.sleepSelected = false;
            this.setBlePingModeSelected = false;
            this.getBlePingModeSelected = false;
            this.writeData2Selected = false;
            this.switchToDtmSelected = false;
            this.setLedModeSelected = false;
            this.setLedTableSelected = false;
            this.setLedRegisterSelected = false;
            this.getLedRegisterSelected = false;
            this.getBridgeVesionSelected = false;
            this.testToggleWkupSelected = false;
            this.testTogglePwrCtrlSelected = false;
            this.getDeviceInfoSelected = false;
            this.setProductSerialNumberSelected = false;
            this.debugMessageSelected = false;
            this.switchToRadioTestSelected = false;
            this.setFlashDefaultValuesSelected = false;
            this.getnRF51InfoSelected = false;
        }
        
        /// <summary>
        /// Reads the tag 18 flag.
        /// </summary>
        public bool isBleModuleCommandSleepSelected() {
            return this.sleepSelected;
        }
        
        /// <summary>
        /// Tag 18 with a NoArgument value. Example: after selecting tag 2 and then this,
        /// isBleModuleCommandTransceiveSelected() turns false and this flag turns true.
        /// </summary>
        public void selectBleModuleCommandSleep(NoArgument val) {
            this.sleep = val;
            this.sleepSelected = true;
            this.getVersionSelected = false;
            this.getStatusSelected = false;
            this.transceiveSelected = false;
            this.deactivateMediaSelected = false;
            this.getPropertiesSelected = false;
            this.setConfigurationSelected = false;
            this.initWriteSelected = false;
            this.writeDataSelected = false;
            this.finalizeWriteSelected = false;
            this.readDataSelected = false;
            this.checkForImageSelected = false;
            this.writeDataReducedChecksSelected = false;
            this.getVersion2Selected = false;
            this.activateAdminModeSelected = false;
            this.deactivateAdminModeSelected = false;
            this.getAdminModeOperationRequestSelected = false;
            this.resetNordicSelected = false;
            this.assertLogSelected = false;
            this.setBlePingModeSelected = false;
            this.getBlePingModeSelected = false;
            this.writeData2Selected = false;
            this.switchToDtmSelected = false;
            this.setLedModeSelected = false;
            this.setLedTableSelected = false;
            this.setLedRegisterSelected = false;
            this.getLedRegisterSelected = false;
            this.getBridgeVesionSelected = false;
            this.testToggleWkupSelected = false;
            this.testTogglePwrCtrlSelected = false;
            this.getDeviceInfoSelected = false;
            this.setProductSerialNumberSelected = false;
            this.debugMessageSelected = false;
            this.switchToRadioTestSelected = false;
            this.setFlashDefaultValuesSelected = false;
            this.getnRF51InfoSelected = false;
        }
        
        /// <summary>
        /// Reads the tag 19 flag.
        /// </summary>
        public bool isBleModuleCommandSetBlePingModeSelected() {
            return this.setBlePingModeSelected;
        }
        
        /// <summary>
        /// Tag 19. It clears getBlePingModeSelected, so the tag 19 and tag 20 alternatives exclude
        /// each other like every other pair.
        /// </summary>
        public void selectBleModuleCommandSetBlePingMode(BLEModuleCommandSetBlePingMode val) {
            this.setBlePingMode = val;
            this.setBlePingModeSelected = true;
            this.getVersionSelected = false;
            this.getStatusSelected = false;
            this.transceiveSelected = false;
            this.deactivateMediaSelected = false;
            this.getPropertiesSelected = false;
            this.setConfigurationSelected = false;
            this.initWriteSelected = false;
            this.writeDataSelected = false;
            this.finalizeWriteSelected = false;
            this.readDataSelected = false;
            this.checkForImageSelected = false;
            this.writeDataReducedChecksSelected = false;
            this.getVersion2Selected = false;
            this.activateAdminModeSelected = false;
            this.deactivateAdminModeSelected = false;
            this.getAdminModeOperationRequestSelected = false;
            this.resetNordicSelected = false;
            this.assertLogSelected = false;
            this.sleepSelected = false;
            this.getBlePingModeSelected = false;
            this.writeData2Selected = false;
            this.switchToDtmSelected = false;
            this.setLedModeSelected = false;
            this.setLedTableSelected = false;
            this.setLedRegisterSelected = false;
            this.getLedRegisterSelected = false;
            this.getBridgeVesionSelected = false;
            this.testToggleWkupSelected = false;
            this.testTogglePwrCtrlSelected = false;
            this.getDeviceInfoSelected = false;
            this.setProductSerialNumberSelected = false;
            this.debugMessageSelected = false;
            this.switchToRadioTestSelected = false;
            this.setFlashDefaultValuesSelected = false;
            this.getnRF51InfoSelected = false;
        }
        
        /// <summary>
        /// Reads the tag 20 flag.
        /// </summary>
        public bool isBleModuleCommandGetBlePingModeSelected() {
            return this.getBlePingModeSelected;
        }
        
        /// <summary>
        /// Tag 20 with a NoArgument value. Choosing it leaves any earlier setBlePingMode value
        /// stored but unflagged.
        /// </summary>
        public void selectBleModuleCommandGetBlePingMode(NoArgument val) {
            this.getBlePingMode = val;
            this.getBlePingModeSelected = true;
            this.getVersionSelected = false;
            this.getStatusSelected = false;
            this.transceiveSelected = false;
            this.deactivateMediaSelected = false;
            this.getPropertiesSelected = false;
            this.setConfigurationSelected = false;
            this.initWriteSelected = false;
            this.writeDataSelected = false;
            this.finalizeWriteSelected = false;
            this.readDataSelected = false;
            this.checkForImageSelected = false;
            this.writeDataReducedChecksSelected = false;
            this.getVersion2Selected = false;
            this.activateAdminModeSelected = false;
            this.deactivateAdminModeSelected = false;
            this.getAdminModeOperationRequestSelected = false;
            this.resetNordicSelected = false;
            this.assertLogSelected = false;
            this.sleepSelected = false;
            this.setBlePingModeSelected = false;
            this.writeData2Selected = false;
            this.switchToDtmSelected = false;
            this.setLedModeSelected = false;
            this.setLedTableSelected = false;
            this.setLedRegisterSelected = false;
            this.getLedRegisterSelected = false;
            this.getBridgeVesionSelected = false;
            this.testToggleWkupSelected = false;
            this.testTogglePwrCtrlSelected = false;
            this.getDeviceInfoSelected = false;
            this.setProductSerialNumberSelected = false;
            this.debugMessageSelected = false;
            this.switchToRadioTestSelected = false;
            this.setFlashDefaultValuesSelected = false;
            this.getnRF51InfoSelected = false;
        }
        
        /// <summary>
        /// Reads the tag 21 flag.
        /// </summary>
        public bool isBleModuleCommandWriteData2Selected() {
            return this.writeData2Selected;
        }
        
        /// <summary>
        /// Tag 21. It clears the flags of tags 7 and 11, the other alternatives with write-related
        /// names, along with all the rest.
        /// </summary>
        public void selectBleModuleCommandWriteData2(BLEModuleCommandWriteData2 val) {
            this.writeData2 = val;
            this.writeData2Selected = true;
            this.getVersionSelected = false;
            this.getStatusSelected = false;
            this.transceiveSelected = false;
            this.deactivateMediaSelected = false;
            this.getPropertiesSelected = false;
            this.setConfigurationSelected = false;
            this.initWriteSelected = false;
            this.writeDataSelected = false;
            this.finalizeWriteSelected = false;
            this.readDataSelected = false;
            this.checkForImageSelected = false;
            this.writeDataReducedChecksSelected = false;
            this.getVersion2Selected = false;
            this.activateAdminModeSelected = false;
            this.deactivateAdminModeSelected = false;
            this.getAdminModeOperationRequestSelected = false;
            this.resetNordicSelected = false;
            this.assertLogSelected = false;
            this.sleepSelected = false;
            this.setBlePingModeSelected = false;
            this.getBlePingModeSelected = false;
            this.switchToDtmSelected = false;
            this.setLedModeSelected = false;
            this.setLedTableSelected = false;
            this.setLedRegisterSelected = false;
            this.getLedRegisterSelected = false;
            this.getBridgeVesionSelected = false;
            this.testToggleWkupSelected = false;
            this.testTogglePwrCtrlSelected = false;
            this.getDeviceInfoSelected = false;
            this.setProductSerialNumberSelected = false;
            this.debugMessageSelected = false;
            this.switchToRadioTestSelected = false;
            this.setFlashDefaultValuesSelected = false;
            this.getnRF51InfoSelected = false;
        }
        
        /// <summary>
        /// Reads the tag 22 flag.
        /// </summary>
        public bool isBleModuleCommandSwitchToDtmSelected() {
            return this.switchToDtmSelected;
        }
        
        /// <summary>
        /// Tag 22 with a NoArgument value.
        /// </summary>
        public void selectBleModuleCommandSwitchToDtm(NoArgument val) {
            this.switchToDtm = val;
            this.switchToDtmSelected = true;
            this.getVersionSelected = false;
            this.getStatusSelected = false;
            this.transceiveSelected = false;
            this.deactivateMediaSelected = false;
            this.getPropertiesSelected = false;
            this.setConfigurationSelected = false;
            this.initWriteSelected = false;
            this.writeDataSelected = false;
            this.finalizeWriteSelected = false;
            this.readDataSelected = false;
            this.checkForImageSelected = false;
            this.writeDataReducedChecksSelected = false;
            this.getVersion2Selected = false;
            this.activateAdminModeSelected = false;
            this.deactivateAdminModeSelected = false;
            this.getAdminModeOperationRequestSelected = false;
            this.resetNordicSelected = false;
            this.assertLogSelected = false;
            this.sleepSelected = false;
            this.setBlePingModeSelected = false;
            this.getBlePingModeSelected = false;
            this.writeData2Selected = false;
            this.setLedModeSelected = false;
            this.setLedTableSelected = false;
            this.setLedRegisterSelected = false;
            this.getLedRegisterSelected = false;
            this.getBridgeVesionSelected = false;
            this.testToggleWkupSelected = false;
            this.testTogglePwrCtrlSelected = false;
            this.getDeviceInfoSelected = false;
            this.setProductSerialNumberSelected = false;
            this.debugMessageSelected = false;
            this.switchToRadioTestSelected = false;
            this.setFlashDefaultValuesSelected = false;
            this.getnRF51InfoSelected = false;
        }
        
        /// <summary>
        /// Reads the tag 23 flag.
        /// </summary>
        public bool isBleModuleCommandSetLedModeSelected() {
            return this.setLedModeSelected;
        }
        
        /// <summary>
        /// Tag 23. It stores the BLEModuleCommandSetLedMode value and clears the flags of tags 24
        /// to 26 together with the others.
        /// </summary>
        public void selectBleModuleCommandSetLedMode(BLEModuleCommandSetLedMode val) {
            this.setLedMode = val;
            this.setLedModeSelected = true;
            this.getVersionSelected = false;
            this.getStatusSelected = false;
            this.transceiveSelected = false;
            this.deactivateMediaSelected = false;
            this.getPropertiesSelected = false;
            this.setConfigurationSelected = false;
            this.initWriteSelected = false;
            this.writeDataSelected = false;
            this.finalizeWriteSelected = false;
            this.readDataSelected = false;
            this.checkForImageSelected = false;
            this.writeDataReducedChecksSelected = false;
            this.getVersion2Selected = false;
            this.activateAdminModeSelected = false;
            this.deactivateAdminModeSelected = false;
            this.getAdminModeOperationRequestSelected = false;
            this.resetNordicSelected = false;
            this.assertLogSelected = false;
            this.sleepSelected = false;
            this.setBlePingModeSelected = false;
            this.getBlePingModeSelected = false;
            this.writeData2Selected = false;
            this.switchToDtmSelected = false;
            this.setLedTableSelected = false;
            this.setLedRegisterSelected = false;
            this.getLedRegisterSelected = false;
            this.getBridgeVesionSelected = false;
            this.testToggleWkupSelected = false;
            this.testTogglePwrCtrlSelected = false;
            this.getDeviceInfoSelected = false;
            this.setProductSerialNumberSelected = false;
            this.debugMessageSelected = false;
            this.switchToRadioTestSelected = false;
            this.setFlashDefaultValuesSelected = false;
            this.getnRF51InfoSelected = false;
        }
        
        /// <summary>
        /// Reads the tag 24 flag.
        /// </summary>
        public bool isBleModuleCommandSetLedTableSelected() {
            return this.setLedTableSelected;
        }
        
        /// <summary>
        /// Tag 24. It stores the BLEModuleCommandSetLedTable value as given.
        /// </summary>
        public void selectBleModuleCommandSetLedTable(BLEModuleCommandSetLedTable val) {
            this.setLedTable = val;
            this.setLedTableSelected = true;
            this.getVersionSelected = false;
            this.getStatusSelected = false;
            this.transceiveSelected = false;
            this.deactivateMediaSelected = false;
            this.getPropertiesSelected = false;
            this.setConfigurationSelected = false;
            this.initWriteSelected = false;
            this.writeDataSelected = false;
            this.finalizeWriteSelected = false;
            this.readDataSelected = false;
            this.checkForImageSelected = false;
            this.writeDataReducedChecksSelected = false;
            this.getVersion2Selected = false;
            this.activateAdminModeSelected = false;
            this.deactivateAdminModeSelected = false;
            this.getAdminModeOperationRequestSelected = false;
            this.resetNordicSelected = false;
            this.assertLogSelected = false;
            this.sleepSelected = false;
            this.setBlePingModeSelected = false;
            this.getBlePingModeSelected = false;
            this.writeData2Selected = false;
            this.switchToDtmSelected = false;
            this.setLedModeSelected = false;
            this.setLedRegisterSelected = false;
            this.getLedRegisterSelected = false;
            this.getBridgeVesionSelected = false;
            this.testToggleWkupSelected = false;
            this.testTogglePwrCtrlSelected = false;
            this.getDeviceInfoSelected = false;
            this.setProductSerialNumberSelected = false;
            this.debugMessageSelected = false;
            this.switchToRadioTestSelected = false;
            this.setFlashDefaultValuesSelected = false;
            this.getnRF51InfoSelected = false;
        }
        
        /// <summary>
        /// Reads the tag 25 flag.
        /// </summary>
        public bool isBleModuleCommandSetLedRegisterSelected() {
            return this.setLedRegisterSelected;
        }
        
        /// <summary>
        /// Tag 25. Choosing it clears getLedRegisterSelected, so the tag 25 and tag 26 alternatives
        /// are never both marked.
        /// </summary>
        public void selectBleModuleCommandSetLedRegister(BLEModuleCommandSetLedRegister val) {
            this.setLedRegister = val;
            this.setLedRegisterSelected = true;
            this.getVersionSelected = false;
            this.getStatusSelected = false;
            this.transceiveSelected = false;
            this.deactivateMediaSelected = false;
            this.getPropertiesSelected = false;
            this.setConfigurationSelected = false;
            this.initWriteSelected = false;
            this.writeDataSelected = false;
            this.finalizeWriteSelected = false;
            this.readDataSelected = false;
            this.checkForImageSelected = false;
            this.writeDataReducedChecksSelected = false;
            this.getVersion2Selected = false;
            this.activateAdminModeSelected = false;
            this.deactivateAdminModeSelected = false;
            this.getAdminModeOperationRequestSelected = false;
            this.resetNordicSelected = false;
            this.assertLogSelected = false;
            this.sleepSelected = false;
            this.setBlePingModeSelected = false;
            this.getBlePingModeSelected = false;
            this.writeData2Selected = false;
            this.switchToDtmSelected = false;
            this.setLedModeSelected = false;
            this.setLedTableSelected = false;
            this.getLedRegisterSelected = false;
            this.getBridgeVesionSelected = false;
            this.testToggleWkupSelected = false;
            this.testTogglePwrCtrlSelected = false;
            this.getDeviceInfoSelected = false;
            this.setProductSerialNumberSelected = false;
            this.debugMessageSelected = false;
            this.switchToRadioTestSelected = false;
            this.setFlashDefaultValuesSelected = false;
            this.getnRF51InfoSelected = false;
        }
        
        /// <summary>
        /// Reads the tag 26 flag.
        /// </summary>
        public bool isBleModuleCommandGetLedRegisterSelected() {
            return this.getLedRegisterSelected;
        }
        
        /// <summary>
        /// Tag 26. It stores the BLEModuleCommandGetLedRegister value and makes it the only flagged
        /// alternative.
        /// </summary>
        public void selectBleModuleCommandGetLedRegister(BLEModuleCommandGetLedRegister val) {
            this.getLedRegister = val;
            this.getLedRegisterSelected = true;
            this.getVersionSelected = false;
            this.getStatusSelected = false;
            this.transceiveSelected = false;
            this.deactivateMediaSelected = false;
            this.getPropertiesSelected = false;
            this.setConfigurationSelected = false;
            this.initWriteSelected = false;
            this.writeDataSelected = false;
            this.finalizeWriteSelected = false;
            this.readDataSelected = false;
            this.checkForImageSelected = false;
            this.writeDataReducedChecksSelected = false;
            this.getVersion2Selected = false;
            this.activateAdminModeSelected = false;
            this.deactivateAdminModeSelected = false;
            this.getAdminModeOperationRequestSelected = false;
            this.resetNordicSelected = false;
            this.assertLogSelected = false;
            this.sleepSelected = false;
            this.setBlePingModeSelected = false;
            this.getBlePingModeSelected = false;
            this.writeData2Selected = false;
            this.switchToDtmSelected = false;
            this.setLedModeSelected = false;
            this.setLedTableSelected = false;
            this.setLedRegisterSelected = false;
            this.getBridgeVesionSelected = false;
            this.testToggleWkupSelected = false;
            this.testTogglePwrCtrlSelected = false;
            this.getDeviceInfoSelected = false;
            this.setProductSerialNumberSelected = false;
            this.debugMessageSelected = false;
            this.switchToRadioTestSelected = false;
            this.setFlashDefaultValuesSelected = false;
            this.getnRF51InfoSelected = false;
        }
        
        /// <summary>
        /// Reads the tag 27 flag.
        /// </summary>
        public bool isBleModuleCommandGetBridgeVesionSelected() {
            return this.getBridgeVesionSelected;
        }
        
        /// <summary>
        /// Tag 27 with a NoArgument value.
        /// </summary>
        public void selectBleModuleCommandGetBridgeVesion(NoArgument val) {
            this.getBridgeVesion = val;
            this.getBridgeVesionSelected = true;
            this.getVersionSelected = false;
            this.getStatusSelected = false;
            this.transceiveSelected = false;
            this.deactivateMediaSelected = false;
            this.getPropertiesSelected = false;
            this.setConfigurationSelected = false;
            this.initWriteSelected = false;
            this.writeDataSelected = false;
            this.finalizeWriteSelected = false;
            this.readDataSelected = false;
            this.checkForImageSelected = false;
            this.writeDataReducedChecksSelected = false;
            this.getVersion2Selected = false;
            this.activateAdminModeSelected = false;
            this.deactivateAdminModeSelected = false;
            this.getAdminModeOperationRequestSelected = false;
            this.resetNordicSelected = false;
            this.assertLogSelected = false;
            this.sleepSelected = false;
            this.setBlePingModeSelected = false;
            this.getBlePingModeSelected = false;
            this.writeData2Selected = false;
            this.switchToDtmSelected = false;
            this.setLedModeSelected = false;
            this.setLedTableSelected = false;
            this.setLedRegisterSelected = false;
            this.getLedRegisterSelected = false;
            this.testToggleWkupSelected = false;
            this.testTogglePwrCtrlSelected = false;
            this.getDeviceInfoSelected = false;
            this.setProductSerialNumberSelected = false;
            this.debugMessageSelected = false;
            this.switchToRadioTestSelected = false;
            this.setFlashDefaultValuesSelected = false;
            this.getnRF51InfoSelected = false;
        }
        
        /// <summary>
        /// Reads the tag 28 flag.
        /// </summary>
        public bool isBleModuleCommandTestToggleWkupSelected() {
            return this.testToggleWkupSelected;
        }
        
        /// <summary>
        /// Tag 28 with a NoArgument value. It clears testTogglePwrCtrlSelected, the tag 29 flag.
        /// </summary>
        public void selectBleModuleCommandTestToggleWkup(NoArgument val) {
            this.testToggleWkup = val;
            this.testToggleWkupSelected = true;
            this.getVersionSelected = false;
            this.getStatusSelected = false;
            this.transceiveSelected = false;
            this.deactivateMediaSelected = false;
            this.getPropertiesSelected = false;
            this.setConfigurationSelected = false;
            this.initWriteSelected = false;
            this.writeDataSelected = false;
            this.finalizeWriteSelected = false;
            this.readDataSelected = false;
            this.checkForImageSelected = false;
            this.writeDataReducedChecksSelected = false;
            this.getVersion2Selected = false;
            this.activateAdminModeSelected = false;
            this.deactivateAdminModeSelected = false;
            this.getAdminModeOperationRequestSelected = false;
            this.resetNordicSelected = false;
            this.assertLogSelected = false;
            this.sleepSelected = false;
            this.setBlePingModeSelected = false;
            this.getBlePingModeSelected = false;
            this.writeData2Selected = false;
            this.switchToDtmSelected = false;
            this.setLedModeSelected = false;
            this.setLedTableSelected = false;
            this.setLedRegisterSelected = false;
            this.getLedRegisterSelected = false;
            this.getBridgeVesionSelected = false;
            this.testTogglePwrCtrlSelected = false;
            this.getDeviceInfoSelected = false;
            this.setProductSerialNumberSelected = false;
            this.debugMessageSelected = false;
            this.switchToRadioTestSelected = false;
            this.setFlashDefaultValuesSelected = false;
            this.getnRF51InfoSelected = false;
        }
        
        /// <summary>
        /// Reads the tag 29 flag.
        /// </summary>
        public bool isBleModuleCommandTestTogglePwrCtrlSelected() {
            return this.testTogglePwrCtrlSelected;
        }
        
        /// <summary>
        /// Tag 29 with a NoArgument value. It clears the tag 28 flag in turn.
        /// </summary>
        public void selectBleModuleCommandTestTogglePwrCtrl(NoArgument val) {
            this.testTogglePwrCtrl = val;
            this.testTogglePwrCtrlSelected = true;
            this.getVersionSelected = false;
            this.getStatusSelected = false;
            this.transceiveSelected = false;
            this.deactivateMediaSelected = false;
            this.getPropertiesSelected = false;
            this.setConfigurationSelected = false;
            this.initWriteSelected = false;
            this.writeDataSelected = false;
            this.finalizeWriteSelected = false;
            this.readDataSelected = false;
            this.checkForImageSelected = false;
            this.writeDataReducedChecksSelected = false;
            this.getVersion2Selected = false;
            this.activateAdminModeSelected = false;
            this.deactivateAdminModeSelected = false;
            this.getAdminModeOperationRequestSelected = false;
            this.resetNordicSelected = false;
            this.assertLogSelected = false;
            this.sleepSelected = false;
            this.setBlePingModeSelected = false;
            this.getBlePingModeSelected = false;
            this.writeData2Selected = false;
            this.switchToDtmSelected = false;
            this.setLedModeSelected = false;
            this.setLedTableSelected = false;
            this.setLedRegisterSelected = false;
            this.getLedRegisterSelected = false;
            this.getBridgeVesionSelected = false;
            this.testToggleWkupSelected = false;
            this.getDeviceInfoSelected = false;
            this.setProductSerialNumberSelected = false;
            this.debugMessageSelected = false;
            this.switchToRadioTestSelected = false;
            this.setFlashDefaultValuesSelected = false;
            this.getnRF51InfoSelected = false;
        }
        
        /// <summary>
        /// Reads the tag 30 flag.
        /// </summary>
        public bool isBleModuleCommandGetDeviceInfoSelected() {
            return this.getDeviceInfoSelected;
        }
        
        /// <summary>
        /// Tag 30. It takes a BLEModuleDeviceInformation, the one alternative whose type is not
        /// BLEModuleCommand-prefixed, and otherwise follows the same store-then-clear pattern.
        /// </summary>
        public void selectBleModuleCommandGetDeviceInfo(BLEModuleDeviceInformation val) {
            this.getDeviceInfo = val;
            this.getDeviceInfoSelected = true;
            this.getVersionSelected = false;
            this.getStatusSelected = false;
            this.transceiveSelected = false;
            this.deactivateMediaSelected = false;
            this.getPropertiesSelected = false;
            this.setConfigurationSelected = false;
            this.initWriteSelected = false;
            this.writeDataSelected = false;
            this.finalizeWriteSelected = false;
            this.readDataSelected = false;
            this.checkForImageSelected = false;
            this.writeDataReducedChecksSelected = false;
            this.getVersion2Selected = false;
            this.activateAdminModeSelected = false;
            this.deactivateAdminModeSelected = false;
            this.getAdminModeOperationRequestSelected = false;
            this.resetNordicSelected = false;
            this.assertLogSelected = false;
            this.sleepSelected = false;
            this.setBlePingModeSelected = false;
            this.getBlePingModeSelected = false;
            this.writeData2Selected = false;
            this.switchToDtmSelected = false;
            this.setLedModeSelected = false;
            this.setLedTableSelected = false;
            this.setLedRegisterSelected = false;
            this.getLedRegisterSelected = false;
            this.getBridgeVesionSelected = false;
            this.testToggleWkupSelected = false;
            this.testTogglePwrCtrlSelected = false;
            this.setProductSerialNumberSelected = false;
            this.debugMessageSelected = false;
            this.switchToRadioTestSelected = false;
            this.setFlashDefaultValuesSelected = false;
            this.getnRF51InfoSelected = false;
        }
        
        /// <summary>
        /// Reads the tag 31 flag.
        /// </summary>
        public bool isBleModuleCommandSetProductSerialNumberSelected() {
            return this.setProductSerialNumberSelected;
        }
        
        /// <summary>
        /// Tag 31. It stores the caller's byte array by reference, so the bytes encoded are those
        /// in the array when encoding happens, not when this was called.
        /// </summary>
        public void selectBleModuleCommandSetProductSerialNumber(byte[] val) {
            this.setProductSerialNumber = val;
            this.setProductSerialNumberSelected = true;
            this.getVersionSelected = false;
            this.getStatusSelected = false;
            this.transceiveSelected = false;
            this.deactivateMediaSelected = false;
            this.getPropertiesSelected = false;
            this.setConfigurationSelected = false;
            this.initWriteSelected = false;
            this.writeDataSelected = false;
            this.finalizeWriteSelected = false;
            this.readDataSelected = false;
            this.checkForImageSelected = false;
            this.writeDataReducedChecksSelected = false;
            this.getVersion2Selected = false;
            this.activateAdminModeSelected = false;
            this.deactivateAdminModeSelected = false;
            this.getAdminModeOperationRequestSelected = false;
            this.resetNordicSelected = false;
            this.assertLogSelected = false;
            this.sleepSelected = false;
            this.setBlePingModeSelected = false;
            this.getBlePingModeSelected = false;
            this.writeData2Selected = false;
            this.switchToDtmSelected = false;
            this.setLedModeSelected = false;
            this.setLedTableSelected = false;
            this.setLedRegisterSelected = false;
            this.getLedRegisterSelected = false;
            this.getBridgeVesionSelected = false;
            this.testToggleWkupSelected = false;
            this.testTogglePwrCtrlSelected = false;
            this.getDeviceInfoSelected = false;
            this.debugMessageSelected = false;
            this.switchToRadioTestSelected = false;
            this.setFlashDefaultValuesSelected = false;
            this.getnRF51InfoSelected = false;
        }
        
        /// <summary>
        /// Reads the tag 32 flag.
        /// </summary>
        public bool isBleModuleCommandDebugMessageSelected() {
            return this.debugMessageSelected;
        }
        
        /// <summary>
        /// Tag 32. It stores the byte array as given; a null or empty array still makes tag 32 the
        /// chosen alternative.
        /// </summary>
        public void selectBleModuleCommandDebugMessage(byte[] val) {
            this.debugMessage = val;
            this.debugMessageSelected = true;
            this.getVersionSelected = false;
            this.getStatusSelected = false;
            this.transceiveSelected = false;
            this.deactivateMediaSelected = false;
            this.getPropertiesSelected = false;
            this.setConfigurationSelected = false;
            this.initWriteSelected = false;
            this.writeDataSelected = false;
            this.finalizeWriteSelected = false;
            this.readDataSelected = false;
            this.checkForImageSelected = false;
            this.writeDataReducedChecksSelected = false;
            this.getVersion2Selected = false;
            this.activateAdminModeSelected = false;
            this.deactivateAdminModeSelected = false;
            this.getAdminModeOperationRequestSelected = false;
            this.resetNordicSelected = false;
            this.assertLogSelected = false;
            this.sleepSelected = false;
            this.setBlePingModeSelected = false;
            this.getBlePingModeSelected = false;
            this.writeData2Selected = false;
            this.switchToDtmSelected = false;
            this.setLedModeSelected = false;
            this.setLedTableSelected = false;
            this.setLedRegisterSelected = false;
            this.getLedRegisterSelected = false;
            this.getBridgeVesionSelected = false;
            this.testToggleWkupSelected = false;
            this.testTogglePwrCtrlSelected = false;
            this.getDeviceInfoSelected = false;
            this.setProductSerialNumberSelected = false;
            this.switchToRadioTestSelected = false;
            this.setFlashDefaultValuesSelected = false;
            this.getnRF51InfoSelected = false;
        }
        
        /// <summary>
        /// Reads the tag 33 flag.
        /// </summary>
        public bool isBleModuleCommandSwitchToRadioTestSelected() {
            return this.switchToRadioTestSelected;
        }
        
        /// <summary>
        /// Tag 33 with a NoArgument value.
        /// </summary>
        public void selectBleModuleCommandSwitchToRadioTest(NoArgument val) {
            this.switchToRadioTest = val;
            this.switchToRadioTestSelected = true;
            this.getVersionSelected = false;
            this.getStatusSelected = false;
            this.transceiveSelected = false;
            this.deactivateMediaSelected = false;
            this.getPropertiesSelected = false;
            this.setConfigurationSelected = false;
            this.initWriteSelected = false;
            this.writeDataSelected = false;
            this.finalizeWriteSelected = false;
            this.readDataSelected = false;
            this.checkForImageSelected = false;
            this.writeDataReducedChecksSelected = false;
            this.getVersion2Selected = false;
            this.activateAdminModeSelected = false;
            this.deactivateAdminModeSelected = false;
            this.getAdminModeOperationRequestSelected = false;
            this.resetNordicSelected = false;
            this.assertLogSelected = false;
            this.sleepSelected = false;
            this.setBlePingModeSelected = false;
            this.getBlePingModeSelected = false;
            this.writeData2Selected = false;
            this.switchToDtmSelected = false;
            this.setLedModeSelected = false;
            this.setLedTableSelected = false;
            this.setLedRegisterSelected = false;
            this.getLedRegisterSelected = false;
            this.getBridgeVesionSelected = false;
            this.testToggleWkupSelected = false;
            this.testTogglePwrCtrlSelected = false;
            this.getDeviceInfoSelected = false;
            this.setProductSerialNumberSelected = false;
            this.debugMessageSelected = false;
            this.setFlashDefaultValuesSelected = false;
            this.getnRF51InfoSelected = false;
        }
        
        /// <summary>
        /// Reads the tag 34 flag.
        /// </summary>
        public bool isBleModuleCommandSetFlashDefaultValuesSelected() {
            return this.setFlashDefaultValuesSelected;
        }
        
        /// <summary>
        /// Tag 34 with a NoArgument value. It clears every other flag, including the tag 35 one
        /// declared after it.
        /// </summary>
        public void selectBleModuleCommandSetFlashDefaultValues(NoArgument val) {
            this.setFlashDefaultValues = val;
            this.setFlashDefaultValuesSelected = true;
            this.getVersionSelected = false;
            this.getStatusSelected = false;
            this.transceiveSelected = false;
            this.deactivateMediaSelected = false;
            this.getPropertiesSelected = false;
            this.setConfigurationSelected = false;
            this.initWriteSelected = false;
            this.writeDataSelected = false;
            this.finalizeWriteSelected = false;
            this.readDataSelected = false;
            this.checkForImageSelected = false;
            this.writeDataReducedChecksSelected = false;
            this.getVersion2Selected = false;
            this.activateAdminModeSelected = false;
            this.deactivateAdminModeSelected = false;
            this.getAdminModeOperationRequestSelected = false;
            this.resetNordicSelected = false;
            this.assertLogSelected = false;
            this.sleepSelected = false;
            this.setBlePingModeSelected = false;
            this.getBlePingModeSelected = false;
            this.writeData2Selected = false;
            this.switchToDtmSelected = false;
            this.setLedModeSelected = false;
            this.setLedTableSelected = false;
            this.setLedRegisterSelected = false;
            this.getLedRegisterSelected = false;
            this.getBridgeVesionSelected = false;
            this.testToggleWkupSelected = false;
            this.testTogglePwrCtrlSelected = false;
            this.getDeviceInfoSelected = false;
            this.setProductSerialNumberSelected = false;
            this.debugMessageSelected = false;
            this.switchToRadioTestSelected = false;
            this.getnRF51InfoSelected = false;
        }
        
        /// <summary>
        /// Reads the tag 35 flag.
        /// </summary>
        public bool isBleModuleCommandGetnRF51InfoSelected() {
            return this.getnRF51InfoSelected;
        }
        
        /// <summary>
        /// Tag 35, the last alternative. Its list clears the 35 flags declared above it. A new
        /// alternative added after it would need a clear line here too.
        /// </summary>
        public void selectBleModuleCommandGetnRF51Info(NoArgument val) {
            this.getnRF51Info = val;
            this.getnRF51InfoSelected = true;
            this.getVersionSelected = false;
            this.getStatusSelected = false;
            this.transceiveSelected = false;
            this.deactivateMediaSelected = false;
            this.getPropertiesSelected = false;
            this.setConfigurationSelected = false;
            this.initWriteSelected = false;
            this.writeDataSelected = false;
            this.finalizeWriteSelected = false;
            this.readDataSelected = false;
            this.checkForImageSelected = false;
            this.writeDataReducedChecksSelected = false;
            this.getVersion2Selected = false;
            this.activateAdminModeSelected = false;
            this.deactivateAdminModeSelected = false;
            this.getAdminModeOperationRequestSelected = false;
            this.resetNordicSelected = false;
            this.assertLogSelected = false;
            this.sleepSelected = false;
            this.setBlePingModeSelected = false;
            this.getBlePingModeSelected = false;
            this.writeData2Selected = false;
            this.switchToDtmSelected = false;
            this.setLedModeSelected = false;
            this.setLedTableSelected = false;
            this.setLedRegisterSelected = false;
            this.getLedRegisterSelected = false;
            this.getBridgeVesionSelected = false;
            this.testToggleWkupSelected = false;
            this.testTogglePwrCtrlSelected = false;
            this.getDeviceInfoSelected = false;
            this.setProductSerialNumberSelected = false;
            this.debugMessageSelected = false;
            this.switchToRadioTestSelected = false;
            this.setFlashDefaultValuesSelected = false;
        }
        
        /// <summary>
        /// Changes nothing. Flags and values keep whatever they held, so on a new object no
        /// alternative is chosen after this call.
        /// </summary>
        public void initWithDefaults() {
        }
        
        /// <summary>
        /// Returns the shared static prepared data. Every instance gives back the same object,
        /// built once for this type.
        /// </summary>
        public org.bn.coders.IASN1PreparedElementData PreparedData {
            get {
                return preparedData;
            }
        }
    }
}
