/*
 * Holds one reply from the module as an ASN.1 CHOICE. The class carries twenty-eight alternatives,
 * and each one pairs a typed field with a boolean flag, a property, a select method and an
 * is...Selected query. Assigning an alternative, through either its property setter or its select
 * method, stores the value, raises that alternative's flag and lowers the other twenty-seven. At
 * most one flag is therefore true, and none is true until the first selection. The select methods
 * never clear the other fields, so a caller must ask the is...Selected methods which alternative
 * is live instead of testing fields for a value. A single static prepared-data object, built by
 * the coder factory for this type, is shared by every instance and handed out through
 * PreparedData.
 */
using org.bn;
using org.bn.attributes;
using org.bn.attributes.constraints;
using org.bn.coders;
using org.bn.metadata;
using org.bn.metadata.constraints;
using QuaroFen.Asn1;
using QuaroFen.Asn1.Messaging.Artemis;
namespace QuaroFen.Asn1.Messaging.Artemis {
	/// <summary>
	/// Each ASN1Element attribute below gives its alternative a context tag number. The tags run
	/// from 0 to 23, then 25, 31, 33 and 34, so 24, 26 to 30 and 32 are not used in this class. A
	/// CHOICE needs distinct tags, so a new alternative must take a number no other alternative
	/// here carries. It also needs its flag cleared in every existing select method, and its own
	/// select method must clear all other flags, or two flags could end up true together.
	/// </summary>
	[ASN1Choice(Name="BLEModuleResponse")]
	[ASN1PreparedElement]
	public class BLEModuleResponse : IASN1PreparedElement {
		/// <summary>
		/// Built once, when the type is first initialised, from typeof(BLEModuleResponse), so it is
		/// derived from this class and its attributes. Nothing in the class assigns it again, so
		/// every instance hands out this same object through PreparedData.
		/// </summary>
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(BLEModuleResponse));
		
		/// <summary>
		/// This is the tag 0 alternative. The getter returns the field as it stands and ignores the
		/// flag. The setter routes through selectBleModuleResponseVersion, so assigning the
		/// property and calling the select method have exactly the same effect on every flag.
		/// </summary>
		[ASN1Element(Name = "bleModuleResponseVersion", IsOptional =  false , HasTag =  true, Tag = 0, HasDefaultValue =  false)]
		public BLEModuleResponseVersion BleModuleResponseVersion {
			get { return version; }
			set { selectBleModuleResponseVersion(value);}
		}
		
		/// <summary>
		/// Starts at its type's default value and is written only by
		/// selectBleModuleResponseVersion. Selecting another alternative does not reset it.
		/// </summary>
		private BLEModuleResponseVersion version;
		
		/// <summary>
		/// On a freshly constructed instance this returns false, and so does every other
		/// is...Selected query, because bool fields start false and nothing in the class selects an
		/// alternative at construction.
		/// </summary>
		public bool isBleModuleResponseVersionSelected () {
			return versionSelected;
		}
		
		/// <summary>
		/// Stores val as given, with no null check, then raises versionSelected and lowers the
		/// twenty-seven other flags. The other backing fields keep their contents. If status had
		/// been selected before, the status field still refers to that object, but
		/// isBleModuleResponseStatusSelected now returns false.
		/// </summary>
		public void selectBleModuleResponseVersion (BLEModuleResponseVersion val) {
			// The value is written before the flags change; every step here is a plain assignment,
			// so the method cannot stop halfway and leave the flags out of step with it.
			this.version = val;
			versionSelected = true;
			statusSelected = false;
			transceiveSelected = false;
			deactivateMediaSelected = false;
			getPropertiesSelected = false;
			setConfigurationSelected = false;
			initWriteSelected = false;
			nordicWriteSelected = false;
			finalizeWriteSelected = false;
			readDataSelected = false;
			bootloadStartedSelected = false;
			imageReadySelected = false;
			version2Selected = false;
			activateAdminModeSelected = false;
			deactivateAdminModeSelected = false;
			getAdminModeOperationRequestSelected = false;
			nordicResetSelected = false;
			assertLogSelected = false;
			sleepSelected = false;
			setBlePingModeSelected = false;
			getBlePingModeSelected = false;
			getCurrentBlePingModeSelected = false;
			switchToDtmSelected = false;
			ledRegisterValueSelected = false;
			switchToRadioTestSelected = false;
			setProductSerialNumberSelected = false;
			setFlashDefaultValuesSelected = false;
			getnRF51InfoSelected = false;
		}
		/// <summary>
		/// Stays true from a call to selectBleModuleResponseVersion until any other select method
		/// runs. Calling the same method again keeps it true and simply overwrites version.
		/// </summary>
		private bool versionSelected;
		/// <summary>
		/// This is the tag 1 alternative. Reading it returns the status field whether or not
		/// statusSelected is set, so after a later selection of another alternative it still yields
		/// the old object.
		/// </summary>
		[ASN1Element(Name = "bleModuleResponseStatus", IsOptional =  false , HasTag =  true, Tag = 1, HasDefaultValue =  false)]
		public BLEModuleResponseStatus BleModuleResponseStatus {
			get { return status; }
			set { selectBleModuleResponseStatus(value);}
		}
		
		/// <summary>
		/// Holds the last value passed to selectBleModuleResponseStatus and is never cleared by the
		/// other selectors.
		/// </summary>
		private BLEModuleResponseStatus status;
		
		public bool isBleModuleResponseStatusSelected () {
			return statusSelected;
		}
		
		/// <summary>
		/// Follows the same pattern as the tag 0 selector. For example, after
		/// selectBleModuleResponseVersion(a) and then selectBleModuleResponseStatus(b),
		/// versionSelected is false and statusSelected is true, while version still refers to a.
		/// </summary>
		public void selectBleModuleResponseStatus (BLEModuleResponseStatus val) {
			this.status = val;
			statusSelected = true;
			versionSelected = false;
			transceiveSelected = false;
			deactivateMediaSelected = false;
			getPropertiesSelected = false;
			setConfigurationSelected = false;
			initWriteSelected = false;
			nordicWriteSelected = false;
			finalizeWriteSelected = false;
			readDataSelected = false;
			bootloadStartedSelected = false;
			imageReadySelected = false;
			version2Selected = false;
			activateAdminModeSelected = false;
			deactivateAdminModeSelected = false;
			getAdminModeOperationRequestSelected = false;
			nordicResetSelected = false;
			assertLogSelected = false;
			sleepSelected = false;
			setBlePingModeSelected = false;
			getBlePingModeSelected = false;
			getCurrentBlePingModeSelected = false;
			switchToDtmSelected = false;
			ledRegisterValueSelected = false;
			switchToRadioTestSelected = false;
			setProductSerialNumberSelected = false;
			setFlashDefaultValuesSelected = false;
			getnRF51InfoSelected = false;
		}
		/// <summary>
		/// Together with the twenty-seven sibling flags, this is the only record of which
		/// alternative is live; the data fields cannot tell it.
		/// </summary>
		private bool statusSelected;
		/// <summary>
		/// This is the tag 2 alternative. As with every alternative, the property setter is a thin
		/// wrapper, so code that assigns BleModuleResponseTransceive also deselects whatever was
		/// chosen before.
		/// </summary>
		[ASN1Element(Name = "bleModuleResponseTransceive", IsOptional =  false , HasTag =  true, Tag = 2, HasDefaultValue =  false)]
		public BLEModuleResponseTransceive BleModuleResponseTransceive {
			get { return transceive; }
			set { selectBleModuleResponseTransceive(value);}
		}
		
		private BLEModuleResponseTransceive transceive;
		
		/// <summary>
		/// Read this before BleModuleResponseTransceive; the getter alone cannot distinguish a live
		/// value from one left over from an earlier selection.
		/// </summary>
		public bool isBleModuleResponseTransceiveSelected () {
			return transceiveSelected;
		}
		
		/// <summary>
		/// Raises transceiveSelected and lowers the other twenty-seven flags, leaving exactly one
		/// flag true. Passing null still marks tag 2 as selected, so afterwards the flag is true
		/// while the getter returns null.
		/// </summary>
		public void selectBleModuleResponseTransceive (BLEModuleResponseTransceive val) {
			this.transceive = val;
			transceiveSelected = true;
			versionSelected = false;
			statusSelected = false;
			deactivateMediaSelected = false;
			getPropertiesSelected = false;
			setConfigurationSelected = false;
			initWriteSelected = false;
			nordicWriteSelected = false;
			finalizeWriteSelected = false;
			readDataSelected = false;
			bootloadStartedSelected = false;
			imageReadySelected = false;
			version2Selected = false;
			activateAdminModeSelected = false;
			deactivateAdminModeSelected = false;
			getAdminModeOperationRequestSelected = false;
			nordicResetSelected = false;
			assertLogSelected = false;
			sleepSelected = false;
			setBlePingModeSelected = false;
			getBlePingModeSelected = false;
			getCurrentBlePingModeSelected = false;
			switchToDtmSelected = false;
			ledRegisterValueSelected = false;
			switchToRadioTestSelected = false;
			setProductSerialNumberSelected = false;
			setFlashDefaultValuesSelected = false;
			getnRF51InfoSelected = false;
		}
		/// <summary>
		/// False on a new instance and after any other alternative is selected.
		/// </summary>
		private bool transceiveSelected;
		/// <summary>
		/// This is the tag 3 alternative, and its attribute settings are the same as the others':
		/// not optional, tagged, no default value.
		/// </summary>
		[ASN1Element(Name = "bleModuleResponseDeactivateMedia", IsOptional =  false , HasTag =  true, Tag = 3, HasDefaultValue =  false)]
		public BLEModuleResponseDeactivateMedia BleModuleResponseDeactivateMedia {
			get { return deactivateMedia; }
			set { selectBleModuleResponseDeactivateMedia(value);}
		}
		
		private BLEModuleResponseDeactivateMedia deactivateMedia;
		
		/// <summary>
		/// Returns the flag and nothing else; the query does not inspect deactivateMedia at all.
		/// </summary>
		public bool isBleModuleResponseDeactivateMediaSelected () {
			return deactivateMediaSelected;
		}
		
		/// <summary>
		/// Clears every flag except deactivateMediaSelected. Example: selecting tag 3 right after
		/// tag 2 turns transceiveSelected off, but transceive keeps its reference.
		/// </summary>
		public void selectBleModuleResponseDeactivateMedia (BLEModuleResponseDeactivateMedia val) {
			this.deactivateMedia = val;
			deactivateMediaSelected = true;
			versionSelected = false;
			statusSelected = false;
			transceiveSelected = false;
			getPropertiesSelected = false;
			setConfigurationSelected = false;
			initWriteSelected = false;
			nordicWriteSelected = false;
			finalizeWriteSelected = false;
			readDataSelected = false;
			bootloadStartedSelected = false;
			imageReadySelected = false;
			version2Selected = false;
			activateAdminModeSelected = false;
			deactivateAdminModeSelected = false;
			getAdminModeOperationRequestSelected = false;
			nordicResetSelected = false;
			assertLogSelected = false;
			sleepSelected = false;
			setBlePingModeSelected = false;
			getBlePingModeSelected = false;
			getCurrentBlePingModeSelected = false;
			switchToDtmSelected = false;
			ledRegisterValueSelected = false;
			switchToRadioTestSelected = false;
			setProductSerialNumberSelected = false;
			setFlashDefaultValuesSelected = false;
			getnRF51InfoSelected = false;
		}
		/// <summary>
		/// Written only by the selectors, never by the getters or by initWithDefaults.
		/// </summary>
		private bool deactivateMediaSelected;
		/// <summary>
		/// This is the tag 4 alternative. Its getter and setter mirror the other alternatives, so
		/// the same read-the-flag-first rule applies.
		/// </summary>
		[ASN1Element(Name = "bleModuleResponseGetProperties", IsOptional =  false , HasTag =  true, Tag = 4, HasDefaultValue =  false)]
		public BLEModuleResponseGetProperties BleModuleResponseGetProperties {
			get { return getProperties; }
			set { selectBleModuleResponseGetProperties(value);}
		}
		
		private BLEModuleResponseGetProperties getProperties;
		
		/// <summary>
		/// True only while tag 4 is the live alternative.
		/// </summary>
		public bool isBleModuleResponseGetPropertiesSelected () {
			return getPropertiesSelected;
		}
		
		/// <summary>
		/// Overwrites getProperties and then moves the single true flag to tag 4; the previously
		/// selected alternative's data stays in its own field.
		/// </summary>
		public void selectBleModuleResponseGetProperties (BLEModuleResponseGetProperties val) {
			this.getProperties = val;
			getPropertiesSelected = true;
			versionSelected = false;
			statusSelected = false;
			transceiveSelected = false;
			deactivateMediaSelected = false;
			setConfigurationSelected = false;
			initWriteSelected = false;
			nordicWriteSelected = false;
			finalizeWriteSelected = false;
			readDataSelected = false;
			bootloadStartedSelected = false;
			imageReadySelected = false;
			version2Selected = false;
			activateAdminModeSelected = false;
			deactivateAdminModeSelected = false;
			getAdminModeOperationRequestSelected = false;
			nordicResetSelected = false;
			assertLogSelected = false;
			sleepSelected = false;
			setBlePingModeSelected = false;
			getBlePingModeSelected = false;
			getCurrentBlePingModeSelected = false;
			switchToDtmSelected = false;
			ledRegisterValueSelected = false;
			switchToRadioTestSelected = false;
			setProductSerialNumberSelected = false;
			setFlashDefaultValuesSelected = false;
			getnRF51InfoSelected = false;
		}
		private bool getPropertiesSelected;
		/// <summary>
		/// This is the tag 5 alternative. Assigning the property calls
		/// selectBleModuleResponseSetConfiguration, which switches every other flag off.
		/// </summary>
		[ASN1Element(Name = "bleModuleResponseSetConfiguration", IsOptional =  false , HasTag =  true, Tag = 5, HasDefaultValue =  false)]
		public BLEModuleResponseSetConfiguration BleModuleResponseSetConfiguration {
			get { return setConfiguration; }
			set { selectBleModuleResponseSetConfiguration(value);}
		}
		
		private BLEModuleResponseSetConfiguration setConfiguration;
		
		public bool isBleModuleResponseSetConfigurationSelected () {
			return setConfigurationSelected;
		}
		
		/// <summary>
		/// Same sequence as the other selectors: store the value, raise this flag, then lower all
		/// others. The whole method is plain assignments and never reads the previous state, so
		/// calling it twice in a row is harmless.
		/// </summary>
		public void selectBleModuleResponseSetConfiguration (BLEModuleResponseSetConfiguration val) {
			this.setConfiguration = val;
			setConfigurationSelected = true;
			versionSelected = false;
			statusSelected = false;
			transceiveSelected = false;
			deactivateMediaSelected = false;
			getPropertiesSelected = false;
			initWriteSelected = false;
			nordicWriteSelected = false;
			finalizeWriteSelected = false;
			readDataSelected = false;
			bootloadStartedSelected = false;
			imageReadySelected = false;
			version2Selected = false;
			activateAdminModeSelected = false;
			deactivateAdminModeSelected = false;
			getAdminModeOperationRequestSelected = false;
			nordicResetSelected = false;
			assertLogSelected = false;
			sleepSelected = false;
			setBlePingModeSelected = false;
			getBlePingModeSelected = false;
			getCurrentBlePingModeSelected = false;
			switchToDtmSelected = false;
			ledRegisterValueSelected = false;
			switchToRadioTestSelected = false;
			setProductSerialNumberSelected = false;
			setFlashDefaultValuesSelected = false;
			getnRF51InfoSelected = false;
		}
		/// <summary>
		/// Becomes false as soon as any of the other twenty-seven select methods runs.
		/// </summary>
		private bool setConfigurationSelected;
		/// <summary>
		/// This is the tag 6 alternative. Its value field and flag are written together only inside
		/// selectBleModuleResponseInitWrite.
		/// </summary>
		[ASN1Element(Name = "bleModuleResponseInitWrite", IsOptional =  false , HasTag =  true, Tag = 6, HasDefaultValue =  false)]
		public BLEModuleResponseInitWrite BleModuleResponseInitWrite {
			get { return initWrite; }
			set { selectBleModuleResponseInitWrite(value);}
		}
		
		private BLEModuleResponseInitWrite initWrite;
		
		/// <summary>
		/// Answers for tag 6 alone; to find the live alternative a caller has to check the queries
		/// in turn until one returns true, or find none true on a new instance.
		/// </summary>
		public bool isBleModuleResponseInitWriteSelected () {
			return initWriteSelected;
		}
		
		/// <summary>
		/// Sets initWriteSelected and lowers all other flags. Example: with tag 5 live, calling
		/// this leaves setConfigurationSelected false and setConfiguration unchanged.
		/// </summary>
		public void selectBleModuleResponseInitWrite (BLEModuleResponseInitWrite val) {
			this.initWrite = val;
			initWriteSelected = true;
			versionSelected = false;
			statusSelected = false;
			transceiveSelected = false;
			deactivateMediaSelected = false;
			getPropertiesSelected = false;
			setConfigurationSelected = false;
			nordicWriteSelected = false;
			finalizeWriteSelected = false;
			readDataSelected = false;
			bootloadStartedSelected = false;
			imageReadySelected = false;
			version2Selected = false;
			activateAdminModeSelected = false;
			deactivateAdminModeSelected = false;
			getAdminModeOperationRequestSelected = false;
			nordicResetSelected = false;
			assertLogSelected = false;
			sleepSelected = false;
			setBlePingModeSelected = false;
			getBlePingModeSelected = false;
			getCurrentBlePingModeSelected = false;
			switchToDtmSelected = false;
			ledRegisterValueSelected = false;
			switchToRadioTestSelected = false;
			setProductSerialNumberSelected = false;
			setFlashDefaultValuesSelected = false;
			getnRF51InfoSelected = false;
		}
		private bool initWriteSelected;
		/// <summary>
		/// This is the tag 7 alternative. As elsewhere, the getter returns the stored field
		/// unconditionally.
		/// </summary>
		[ASN1Element(Name = "bleModuleResponseNordicWrite", IsOptional =  false , HasTag =  true, Tag = 7, HasDefaultValue =  false)]
		public BLEModuleResponseNordicWrite BleModuleResponseNordicWrite {
			get { return nordicWrite; }
			set { selectBleModuleResponseNordicWrite(value);}
		}
		
		private BLEModuleResponseNordicWrite nordicWrite;
		
		public bool isBleModuleResponseNordicWriteSelected () {
			return nordicWriteSelected;
		}
		
		/// <summary>
		/// Moves the single true flag to tag 7. Whatever value initWrite or finalizeWrite held
		/// before remains stored in its own field.
		/// </summary>
		public void selectBleModuleResponseNordicWrite (BLEModuleResponseNordicWrite val) {
			this.nordicWrite = val;
			nordicWriteSelected = true;
			versionSelected = false;
			statusSelected = false;
			transceiveSelected = false;
			deactivateMediaSelected = false;
			getPropertiesSelected = false;
			setConfigurationSelected = false;
			initWriteSelected = false;
			finalizeWriteSelected = false;
			readDataSelected = false;
			bootloadStartedSelected = false;
			imageReadySelected = false;
			version2Selected = false;
			activateAdminModeSelected = false;
			deactivateAdminModeSelected = false;
			getAdminModeOperationRequestSelected = false;
			nordicResetSelected = false;
			assertLogSelected = false;
			sleepSelected = false;
			setBlePingModeSelected = false;
			getBlePingModeSelected = false;
			getCurrentBlePingModeSelected = false;
			switchToDtmSelected = false;
			ledRegisterValueSelected = false;
			switchToRadioTestSelected = false;
			setProductSerialNumberSelected = false;
			setFlashDefaultValuesSelected = false;
			getnRF51InfoSelected = false;
		}
		/// <summary>
		/// Lowered by every select method in this class except selectBleModuleResponseNordicWrite.
		/// </summary>
		private bool nordicWriteSelected;
		/// <summary>
		/// This is the tag 8 alternative, set through selectBleModuleResponseFinalizeWrite like all
		/// the others.
		/// </summary>
		[ASN1Element(Name = "bleModuleResponseFinalizeWrite", IsOptional =  false , HasTag =  true, Tag = 8, HasDefaultValue =  false)]
		public BLEModuleResponseFinalizeWrite BleModuleResponseFinalizeWrite {
			get { return finalizeWrite; }
			set { selectBleModuleResponseFinalizeWrite(value);}
		}
		
		private BLEModuleResponseFinalizeWrite finalizeWrite;
		
		/// <summary>
		/// Returns false on a new instance, and also after initWithDefaults, which changes nothing.
		/// </summary>
		public bool isBleModuleResponseFinalizeWriteSelected () {
			return finalizeWriteSelected;
		}
		
		/// <summary>
		/// Stores val, then leaves finalizeWriteSelected as the only raised flag among all
		/// twenty-eight.
		/// </summary>
		public void selectBleModuleResponseFinalizeWrite (BLEModuleResponseFinalizeWrite val) {
			this.finalizeWrite = val;
			finalizeWriteSelected = true;
			versionSelected = false;
			statusSelected = false;
			transceiveSelected = false;
			deactivateMediaSelected = false;
			getPropertiesSelected = false;
			setConfigurationSelected = false;
			initWriteSelected = false;
			nordicWriteSelected = false;
			readDataSelected = false;
			bootloadStartedSelected = false;
			imageReadySelected = false;
			version2Selected = false;
			activateAdminModeSelected = false;
			deactivateAdminModeSelected = false;
			getAdminModeOperationRequestSelected = false;
			nordicResetSelected = false;
			assertLogSelected = false;
			sleepSelected = false;
			setBlePingModeSelected = false;
			getBlePingModeSelected = false;
			getCurrentBlePingModeSelected = false;
			switchToDtmSelected = false;
			ledRegisterValueSelected = false;
			switchToRadioTestSelected = false;
			setProductSerialNumberSelected = false;
			setFlashDefaultValuesSelected = false;
			getnRF51InfoSelected = false;
		}
		private bool finalizeWriteSelected;
		/// <summary>
		/// This is the tag 9 alternative. Because the setter delegates to the selector, no
		/// assignment path sets the field without also updating the flags.
		/// </summary>
		[ASN1Element(Name = "bleModuleResponseReadData", IsOptional =  false , HasTag =  true, Tag = 9, HasDefaultValue =  false)]
		public BLEModuleResponseReadData BleModuleResponseReadData {
			get { return readData; }
			set { selectBleModuleResponseReadData(value);}
		}
		
		private BLEModuleResponseReadData readData;
		
		/// <summary>
		/// Only this flag says whether readData is current; readData itself may hold a value from
		/// an earlier selection.
		/// </summary>
		public bool isBleModuleResponseReadDataSelected () {
			return readDataSelected;
		}
		
		/// <summary>
		/// Raises readDataSelected and lowers the other twenty-seven. Example: selecting tag 9 and
		/// then tag 10 leaves readDataSelected false, and readData still refers to the tag 9
		/// object.
		/// </summary>
		public void selectBleModuleResponseReadData (BLEModuleResponseReadData val) {
			this.readData = val;
			readDataSelected = true;
			versionSelected = false;
			statusSelected = false;
			transceiveSelected = false;
			deactivateMediaSelected = false;
			getPropertiesSelected = false;
			setConfigurationSelected = false;
			initWriteSelected = false;
			nordicWriteSelected = false;
			finalizeWriteSelected = false;
			bootloadStartedSelected = false;
			imageReadySelected = false;
			version2Selected = false;
			activateAdminModeSelected = false;
			deactivateAdminModeSelected = false;
			getAdminModeOperationRequestSelected = false;
			nordicResetSelected = false;
			assertLogSelected = false;
			sleepSelected = false;
			setBlePingModeSelected = false;
			getBlePingModeSelected = false;
			getCurrentBlePingModeSelected = false;
			switchToDtmSelected = false;
			ledRegisterValueSelected = false;
			switchToRadioTestSelected = false;
			setProductSerialNumberSelected = false;
			setFlashDefaultValuesSelected = false;
			getnRF51InfoSelected = false;
		}
		private bool readDataSelected;
		/// <summary>
		/// This is the tag 10 alternative. Its getter and setter follow the same delegation as the
		/// others.
		/// </summary>
		[ASN1Element(Name = "bleModuleResponseBootloadStarted", IsOptional =  false , HasTag =  true, Tag = 10, HasDefaultValue =  false)]
		public BLEModuleResponseBootloadStarted BleModuleResponseBootloadStarted {
			get { return bootloadStarted; }
			set { selectBleModuleResponseBootloadStarted(value);}
		}
		
		private BLEModuleResponseBootloadStarted bootloadStarted;
		
		public bool isBleModuleResponseBootloadStartedSelected () {
			return bootloadStartedSelected;
		}
		
		/// <summary>
		/// Same store-then-switch sequence; after it returns,
		/// isBleModuleResponseBootloadStartedSelected is the only query that answers true.
		/// </summary>
		public void selectBleModuleResponseBootloadStarted (BLEModuleResponseBootloadStarted val) {
			this.bootloadStarted = val;
			bootloadStartedSelected = true;
			versionSelected = false;
			statusSelected = false;
			transceiveSelected = false;
			deactivateMediaSelected = false;
			getPropertiesSelected = false;
			setConfigurationSelected = false;
			initWriteSelected = false;
			nordicWriteSelected = false;
			finalizeWriteSelected = false;
			readDataSelected = false;
			imageReadySelected = false;
			version2Selected = false;
			activateAdminModeSelected = false;
			deactivateAdminModeSelected = false;
			getAdminModeOperationRequestSelected = false;
			nordicResetSelected = false;
			assertLogSelected = false;
			sleepSelected = false;
			setBlePingModeSelected = false;
			getBlePingModeSelected = false;
			getCurrentBlePingModeSelected = false;
			switchToDtmSelected = false;
			ledRegisterValueSelected = false;
			switchToRadioTestSelected = false;
			setProductSerialNumberSelected = false;
			setFlashDefaultValuesSelected = false;
			getnRF51InfoSelected = false;
		}
		private bool bootloadStartedSelected;
		/// <summary>
		/// This is the tag 11 alternative.
		/// </summary>
		[ASN1Element(Name = "bleModuleResponseImageReady", IsOptional =  false , HasTag =  true, Tag = 11, HasDefaultValue =  false)]
		public BLEModuleResponseImageReady BleModuleResponseImageReady {
			get { return imageReady; }
			set { selectBleModuleResponseImageReady(value);}
		}
		
		private BLEModuleResponseImageReady imageReady;
		
		/// <summary>
		/// True only after selectBleModuleResponseImageReady, until another alternative is chosen.
		/// </summary>
		public bool isBleModuleResponseImageReadySelected () {
			return imageReadySelected;
		}
		
		/// <summary>
		/// Writes imageReady and lowers every other flag, including bootloadStartedSelected at tag
		/// 10 and version2Selected at tag 12.
		/// </summary>
		public void selectBleModuleResponseImageReady (BLEModuleResponseImageReady val) {
			this.imageReady = val;
			imageReadySelected = true;
			versionSelected = false;
			statusSelected = false;
			transceiveSelected = false;
			deactivateMediaSelected = false;
			getPropertiesSelected = false;
			setConfigurationSelected = false;
			initWriteSelected = false;
			nordicWriteSelected = false;
			finalizeWriteSelected = false;
			readDataSelected = false;
			bootloadStartedSelected = false;
			version2Selected = false;
			activateAdminModeSelected = false;
			deactivateAdminModeSelected = false;
			getAdminModeOperationRequestSelected = false;
			nordicResetSelected = false;
			assertLogSelected = false;
			sleepSelected = false;
			setBlePingModeSelected = false;
			getBlePingModeSelected = false;
			getCurrentBlePingModeSelected = false;
			switchToDtmSelected = false;
			ledRegisterValueSelected = false;
			switchToRadioTestSelected = false;
			setProductSerialNumberSelected = false;
			setFlashDefaultValuesSelected = false;
			getnRF51InfoSelected = false;
		}
		private bool imageReadySelected;
		/// <summary>
		/// This is the tag 12 alternative. It is a separate alternative from tag 0, with its own
		/// type, field and flag; selecting one deselects the other.
		/// </summary>
		[ASN1Element(Name = "bleModuleResponseVersion2", IsOptional =  false , HasTag =  true, Tag = 12, HasDefaultValue =  false)]
		public BLEModuleResponseVersion2 BleModuleResponseVersion2 {
			get { return version2; }
			set { selectBleModuleResponseVersion2(value);}
		}
		
		private BLEModuleResponseVersion2 version2;
		
		/// <summary>
		/// Independent of isBleModuleResponseVersionSelected; at most one of the two is true at a
		/// time.
		/// </summary>
		public bool isBleModuleResponseVersion2Selected () {
			return version2Selected;
		}
		
		/// <summary>
		/// Raises version2Selected and lowers versionSelected along with the rest. Example: after
		/// selectBleModuleResponseVersion(a) then selectBleModuleResponseVersion2(b), only the tag
		/// 12 query is true, yet BleModuleResponseVersion still returns a.
		/// </summary>
		public void selectBleModuleResponseVersion2 (BLEModuleResponseVersion2 val) {
			this.version2 = val;
			version2Selected = true;
			versionSelected = false;
			statusSelected = false;
			transceiveSelected = false;
			deactivateMediaSelected = false;
			getPropertiesSelected = false;
			setConfigurationSelected = false;
			initWriteSelected = false;
			nordicWriteSelected = false;
			finalizeWriteSelected = false;
			readDataSelected = false;
			bootloadStartedSelected = false;
			imageReadySelected = false;
			activateAdminModeSelected = false;
			deactivateAdminModeSelected = false;
			getAdminModeOperationRequestSelected = false;
			nordicResetSelected = false;
			assertLogSelected = false;
			sleepSelected = false;
			setBlePingModeSelected = false;
			getBlePingModeSelected = false;
			getCurrentBlePingModeSelected = false;
			switchToDtmSelected = false;
			ledRegisterValueSelected = false;
			switchToRadioTestSelected = false;
			setProductSerialNumberSelected = false;
			setFlashDefaultValuesSelected = false;
			getnRF51InfoSelected = false;
		}
		private bool version2Selected;
		/// <summary>
		/// This is the tag 13 alternative.
		/// </summary>
		[ASN1Element(Name = "bleModuleResponseActivateAdminMode", IsOptional =  false , HasTag =  true, Tag = 13, HasDefaultValue =  false)]
		public BLEModuleResponseActivateAdminMode BleModuleResponseActivateAdminMode {
			get { return activateAdminMode; }
			set { selectBleModuleResponseActivateAdminMode(value);}
		}
		
		private BLEModuleResponseActivateAdminMode activateAdminMode;
		
		public bool isBleModuleResponseActivateAdminModeSelected () {
			return activateAdminModeSelected;
		}
		
		/// <summary>
		/// Leaves activateAdminModeSelected as the single raised flag; deactivateAdminMode at tag
		/// 14 keeps any value it held.
		/// </summary>
		public void selectBleModuleResponseActivateAdminMode (BLEModuleResponseActivateAdminMode val) {
			this.activateAdminMode = val;
			activateAdminModeSelected = true;
			versionSelected = false;
			statusSelected = false;
			transceiveSelected = false;
			deactivateMediaSelected = false;
			getPropertiesSelected = false;
			setConfigurationSelected = false;
			initWriteSelected = false;
			nordicWriteSelected = false;
			finalizeWriteSelected = false;
			readDataSelected = false;
			bootloadStartedSelected = false;
			imageReadySelected = false;
			version2Selected = false;
			deactivateAdminModeSelected = false;
			getAdminModeOperationRequestSelected = false;
			nordicResetSelected = false;
			assertLogSelected = false;
			sleepSelected = false;
			setBlePingModeSelected = false;
			getBlePingModeSelected = false;
			getCurrentBlePingModeSelected = false;
			switchToDtmSelected = false;
			ledRegisterValueSelected = false;
			switchToRadioTestSelected = false;
			setProductSerialNumberSelected = false;
			setFlashDefaultValuesSelected = false;
			getnRF51InfoSelected = false;
		}
		private bool activateAdminModeSelected;
		/// <summary>
		/// This is the tag 14 alternative, the counterpart field to tag 13 with its own independent
		/// flag.
		/// </summary>
		[ASN1Element(Name = "bleModuleResponseDeactivateAdminMode", IsOptional =  false , HasTag =  true, Tag = 14, HasDefaultValue =  false)]
		public BLEModuleResponseDeactivateAdminMode BleModuleResponseDeactivateAdminMode {
			get { return deactivateAdminMode; }
			set { selectBleModuleResponseDeactivateAdminMode(value);}
		}
		
		private BLEModuleResponseDeactivateAdminMode deactivateAdminMode;
		
		public bool isBleModuleResponseDeactivateAdminModeSelected () {
			return deactivateAdminModeSelected;
		}
		
		/// <summary>
		/// Same switch as the other selectors. Selecting tag 14 after tag 13 makes only
		/// isBleModuleResponseDeactivateAdminModeSelected return true.
		/// </summary>
		public void selectBleModuleResponseDeactivateAdminMode (BLEModuleResponseDeactivateAdminMode val) {
			this.deactivateAdminMode = val;
			deactivateAdminModeSelected = true;
			versionSelected = false;
			statusSelected = false;
			transceiveSelected = false;
			deactivateMediaSelected = false;
			getPropertiesSelected = false;
			setConfigurationSelected = false;
			initWriteSelected = false;
			nordicWriteSelected = false;
			finalizeWriteSelected = false;
			readDataSelected = false;
			bootloadStartedSelected = false;
			imageReadySelected = false;
			version2Selected = false;
			activateAdminModeSelected = false;
			getAdminModeOperationRequestSelected = false;
			nordicResetSelected = false;
			assertLogSelected = false;
			sleepSelected = false;
			setBlePingModeSelected = false;
			getBlePingModeSelected = false;
			getCurrentBlePingModeSelected = false;
			switchToDtmSelected = false;
			ledRegisterValueSelected = false;
			switchToRadioTestSelected = false;
			setProductSerialNumberSelected = false;
			setFlashDefaultValuesSelected = false;
			getnRF51InfoSelected = false;
		}
		private bool deactivateAdminModeSelected;
		/// <summary>
		/// This is the tag 15 alternative. Its value type is BLEModuleAdminModeOperationRequest
		/// rather than a BLEModuleResponse-prefixed type, but it is stored and selected the same
		/// way as the others.
		/// </summary>
		[ASN1Element(Name = "bleModuleResponseGetAdminModeOperationRequest", IsOptional =  false , HasTag =  true, Tag = 15, HasDefaultValue =  false)]
		public BLEModuleAdminModeOperationRequest BleModuleResponseGetAdminModeOperationRequest {
			get { return getAdminModeOperationRequest; }
			set { selectBleModuleResponseGetAdminModeOperationRequest(value);}
		}
		
		private BLEModuleAdminModeOperationRequest getAdminModeOperationRequest;
		
		/// <summary>
		/// Reports the flag only; the field's type does not change how selection works.
		/// </summary>
		public bool isBleModuleResponseGetAdminModeOperationRequestSelected () {
			return getAdminModeOperationRequestSelected;
		}
		
		/// <summary>
		/// Stores val in getAdminModeOperationRequest and moves the single true flag to tag 15.
		/// </summary>
		public void selectBleModuleResponseGetAdminModeOperationRequest (BLEModuleAdminModeOperationRequest val) {
			this.getAdminModeOperationRequest = val;
			getAdminModeOperationRequestSelected = true;
			versionSelected = false;
			statusSelected = false;
			transceiveSelected = false;
			deactivateMediaSelected = false;
			getPropertiesSelected = false;
			setConfigurationSelected = false;
			initWriteSelected = false;
			nordicWriteSelected = false;
			finalizeWriteSelected = false;
			readDataSelected = false;
			bootloadStartedSelected = false;
			imageReadySelected = false;
			version2Selected = false;
			activateAdminModeSelected = false;
			deactivateAdminModeSelected = false;
			nordicResetSelected = false;
			assertLogSelected = false;
			sleepSelected = false;
			setBlePingModeSelected = false;
			getBlePingModeSelected = false;
			getCurrentBlePingModeSelected = false;
			switchToDtmSelected = false;
			ledRegisterValueSelected = false;
			switchToRadioTestSelected = false;
			setProductSerialNumberSelected = false;
			setFlashDefaultValuesSelected = false;
			getnRF51InfoSelected = false;
		}
		private bool getAdminModeOperationRequestSelected;
		/// <summary>
		/// This is the tag 16 alternative.
		/// </summary>
		[ASN1Element(Name = "bleModuleResponseNordicReset", IsOptional =  false , HasTag =  true, Tag = 16, HasDefaultValue =  false)]
		public BLEModuleResponseNordicReset BleModuleResponseNordicReset {
			get { return nordicReset; }
			set { selectBleModuleResponseNordicReset(value);}
		}
		
		private BLEModuleResponseNordicReset nordicReset;
		
		public bool isBleModuleResponseNordicResetSelected () {
			return nordicResetSelected;
		}
		
		/// <summary>
		/// Raises nordicResetSelected and clears the other twenty-seven flags, whichever was set
		/// before.
		/// </summary>
		public void selectBleModuleResponseNordicReset (BLEModuleResponseNordicReset val) {
			this.nordicReset = val;
			nordicResetSelected = true;
			versionSelected = false;
			statusSelected = false;
			transceiveSelected = false;
			deactivateMediaSelected = false;
			getPropertiesSelected = false;
			setConfigurationSelected = false;
			initWriteSelected = false;
			nordicWriteSelected = false;
			finalizeWriteSelected = false;
			readDataSelected = false;
			bootloadStartedSelected = false;
			imageReadySelected = false;
			version2Selected = false;
			activateAdminModeSelected = false;
			deactivateAdminModeSelected = false;
			getAdminModeOperationRequestSelected = false;
			assertLogSelected = false;
			sleepSelected = false;
			setBlePingModeSelected = false;
			getBlePingModeSelected = false;
			getCurrentBlePingModeSelected = false;
			switchToDtmSelected = false;
			ledRegisterValueSelected = false;
			switchToRadioTestSelected = false;
			setProductSerialNumberSelected = false;
			setFlashDefaultValuesSelected = false;
			getnRF51InfoSelected = false;
		}
		private bool nordicResetSelected;
		/// <summary>
		/// This is the tag 17 alternative. Its getter is as unconditional as the rest.
		/// </summary>
		[ASN1Element(Name = "bleModuleResponseAssertLog", IsOptional =  false , HasTag =  true, Tag = 17, HasDefaultValue =  false)]
		public BLEModuleResponseAssertLog BleModuleResponseAssertLog {
			get { return assertLog; }
			set { selectBleModuleResponseAssertLog(value);}
		}
		
		private BLEModuleResponseAssertLog assertLog;
		
		public bool isBleModuleResponseAssertLogSelected () {
			return assertLogSelected;
		}
		
		/// <summary>
		/// Stores val without validation and marks tag 17 live. A second call replaces assertLog
		/// and keeps the flag true.
		/// </summary>
		public void selectBleModuleResponseAssertLog (BLEModuleResponseAssertLog val) {
			this.assertLog = val;
			assertLogSelected = true;
			versionSelected = false;
			statusSelected = false;
			transceiveSelected = false;
			deactivateMediaSelected = false;
			getPropertiesSelected = false;
			setConfigurationSelected = false;
			initWriteSelected = false;
			nordicWriteSelected = false;
			finalizeWriteSelected = false;
			readDataSelected = false;
			bootloadStartedSelected = false;
			imageReadySelected = false;
			version2Selected = false;
			activateAdminModeSelected = false;
			deactivateAdminModeSelected = false;
			getAdminModeOperationRequestSelected = false;
			nordicResetSelected = false;
			sleepSelected = false;
			setBlePingModeSelected = false;
			getBlePingModeSelected = false;
			getCurrentBlePingModeSelected = false;
			switchToDtmSelected = false;
			ledRegisterValueSelected = false;
			switchToRadioTestSelected = false;
			setProductSerialNumberSelected = false;
			setFlashDefaultValuesSelected = false;
			getnRF51InfoSelected = false;
		}
		private bool assertLogSelected;
		/// <summary>
		/// This is the tag 18 alternative.
		/// </summary>
		[ASN1Element(Name = "bleModuleResponseSleep", IsOptional =  false , HasTag =  true, Tag = 18, HasDefaultValue =  false)]
		public BLEModuleResponseSleep BleModuleResponseSleep {
			get { return sleep; }
			set { selectBleModuleResponseSleep(value);}
		}
		
		private BLEModuleResponseSleep sleep;
		
		public bool isBleModuleResponseSleepSelected () {
			return sleepSelected;
		}
		
		/// <summary>
		/// Moves the single raised flag to tag 18; sleep keeps val until the next call to this same
		/// method.
		/// </summary>
		public void selectBleModuleResponseSleep (BLEModuleResponseSleep val) {
			this.sleep = val;
			sleepSelected = true;
			versionSelected = false;
			statusSelected = false;
			transceiveSelected = false;
			deactivateMediaSelected = false;
			getPropertiesSelected = false;
			setConfigurationSelected = false;
			initWriteSelected = false;
			nordicWriteSelected = false;
			finalizeWriteSelected = false;
			readDataSelected = false;
			bootloadStartedSelected = false;
			imageReadySelected = false;
			version2Selected = false;
			activateAdminModeSelected = false;
			deactivateAdminModeSelected = false;
			getAdminModeOperationRequestSelected = false;
			nordicResetSelected = false;
			assertLogSelected = false;
			setBlePingModeSelected = false;
			getBlePingModeSelected = false;
			getCurrentBlePingModeSelected = false;
			switchToDtmSelected = false;
			ledRegisterValueSelected = false;
			switchToRadioTestSelected = false;
			setProductSerialNumberSelected = false;
			setFlashDefaultValuesSelected = false;
			getnRF51InfoSelected = false;
		}
		private bool sleepSelected;
		/// <summary>
		/// This is the tag 19 alternative, one of three ping-mode alternatives at tags 19 to 21,
		/// each with its own field and flag.
		/// </summary>
		[ASN1Element(Name = "bleModuleResponseSetBlePingMode", IsOptional =  false , HasTag =  true, Tag = 19, HasDefaultValue =  false)]
		public BLEModuleResponseSetBlePingMode BleModuleResponseSetBlePingMode {
			get { return setBlePingMode; }
			set { selectBleModuleResponseSetBlePingMode(value);}
		}
		
		private BLEModuleResponseSetBlePingMode setBlePingMode;
		
		public bool isBleModuleResponseSetBlePingModeSelected () {
			return setBlePingModeSelected;
		}
		
		/// <summary>
		/// Selecting tag 19 lowers getBlePingModeSelected and getCurrentBlePingModeSelected too;
		/// the three never count as live together.
		/// </summary>
		public void selectBleModuleResponseSetBlePingMode (BLEModuleResponseSetBlePingMode val) {
			this.setBlePingMode = val;
			setBlePingModeSelected = true;
			versionSelected = false;
			statusSelected = false;
			transceiveSelected = false;
			deactivateMediaSelected = false;
			getPropertiesSelected = false;
			setConfigurationSelected = false;
			initWriteSelected = false;
			nordicWriteSelected = false;
			finalizeWriteSelected = false;
			readDataSelected = false;
			bootloadStartedSelected = false;
			imageReadySelected = false;
			version2Selected = false;
			activateAdminModeSelected = false;
			deactivateAdminModeSelected = false;
			getAdminModeOperationRequestSelected = false;
			nordicResetSelected = false;
			assertLogSelected = false;
			sleepSelected = false;
			getBlePingModeSelected = false;
			getCurrentBlePingModeSelected = false;
			switchToDtmSelected = false;
			ledRegisterValueSelected = false;
			switchToRadioTestSelected = false;
			setProductSerialNumberSelected = false;
			setFlashDefaultValuesSelected = false;
			getnRF51InfoSelected = false;
		}
		private bool setBlePingModeSelected;
		/// <summary>
		/// This is the tag 20 alternative.
		/// </summary>
		[ASN1Element(Name = "bleModuleResponseGetBlePingMode", IsOptional =  false , HasTag =  true, Tag = 20, HasDefaultValue =  false)]
		public BLEModuleResponseGetBlePingMode BleModuleResponseGetBlePingMode {
			get { return getBlePingMode; }
			set { selectBleModuleResponseGetBlePingMode(value);}
		}
		
		private BLEModuleResponseGetBlePingMode getBlePingMode;
		
		public bool isBleModuleResponseGetBlePingModeSelected () {
			return getBlePingModeSelected;
		}
		
		/// <summary>
		/// Stores val and raises only getBlePingModeSelected. Example: going from tag 19 to tag 20
		/// turns setBlePingModeSelected off, while setBlePingMode keeps its object.
		/// </summary>
		public void selectBleModuleResponseGetBlePingMode (BLEModuleResponseGetBlePingMode val) {
			this.getBlePingMode = val;
			getBlePingModeSelected = true;
			versionSelected = false;
			statusSelected = false;
			transceiveSelected = false;
			deactivateMediaSelected = false;
			getPropertiesSelected = false;
			setConfigurationSelected = false;
			initWriteSelected = false;
			nordicWriteSelected = false;
			finalizeWriteSelected = false;
			readDataSelected = false;
			bootloadStartedSelected = false;
			imageReadySelected = false;
			version2Selected = false;
			activateAdminModeSelected = false;
			deactivateAdminModeSelected = false;
			getAdminModeOperationRequestSelected = false;
			nordicResetSelected = false;
			assertLogSelected = false;
			sleepSelected = false;
			setBlePingModeSelected = false;
			getCurrentBlePingModeSelected = false;
			switchToDtmSelected = false;
			ledRegisterValueSelected = false;
			switchToRadioTestSelected = false;
			setProductSerialNumberSelected = false;
			setFlashDefaultValuesSelected = false;
			getnRF51InfoSelected = false;
		}
		private bool getBlePingModeSelected;
		/// <summary>
		/// This is the tag 21 alternative.
		/// </summary>
		[ASN1Element(Name = "bleModuleResponseGetCurrentBlePingMode", IsOptional =  false , HasTag =  true, Tag = 21, HasDefaultValue =  false)]
		public BLEModuleResponseGetCurrentBlePingMode BleModuleResponseGetCurrentBlePingMode {
			get { return getCurrentBlePingMode; }
			set { selectBleModuleResponseGetCurrentBlePingMode(value);}
		}
		
		private BLEModuleResponseGetCurrentBlePingMode getCurrentBlePingMode;
		
		public bool isBleModuleResponseGetCurrentBlePingModeSelected () {
			return getCurrentBlePingModeSelected;
		}
		
		/// <summary>
		/// Same sequence; afterwards, of the three ping-mode queries, only
		/// isBleModuleResponseGetCurrentBlePingModeSelected returns true.
		/// </summary>
		public void selectBleModuleResponseGetCurrentBlePingMode (BLEModuleResponseGetCurrentBlePingMode val) {
			this.getCurrentBlePingMode = val;
			getCurrentBlePingModeSelected = true;
			versionSelected = false;
			statusSelected = false;
			transceiveSelected = false;
			deactivateMediaSelected = false;
			getPropertiesSelected = false;
			setConfigurationSelected = false;
			initWriteSelected = false;
			nordicWriteSelected = false;
			finalizeWriteSelected = false;
			readDataSelected = false;
			bootloadStartedSelected = false;
			imageReadySelected = false;
			version2Selected = false;
			activateAdminModeSelected = false;
			deactivateAdminModeSelected = false;
			getAdminModeOperationRequestSelected = false;
			nordicResetSelected = false;
			assertLogSelected = false;
			sleepSelected = false;
			setBlePingModeSelected = false;
			getBlePingModeSelected = false;
			switchToDtmSelected = false;
			ledRegisterValueSelected = false;
			switchToRadioTestSelected = false;
			setProductSerialNumberSelected = false;
			setFlashDefaultValuesSelected = false;
			getnRF51InfoSelected = false;
		}
		private bool getCurrentBlePingModeSelected;
		/// <summary>
		/// This is the tag 22 alternative.
		/// </summary>
		[ASN1Element(Name = "bleModuleResponseSwitchToDtm", IsOptional =  false , HasTag =  true, Tag = 22, HasDefaultValue =  false)]
		public BLEModuleResponseSwitchToDtm BleModuleResponseSwitchToDtm {
			get { return switchToDtm; }
			set { selectBleModuleResponseSwitchToDtm(value);}
		}
		
		private BLEModuleResponseSwitchToDtm switchToDtm;
		
		public bool isBleModuleResponseSwitchToDtmSelected () {
			return switchToDtmSelected;
		}
		
		/// <summary>
		/// Marks tag 22 live and lowers every other flag, including ledRegisterValueSelected and
		/// switchToRadioTestSelected.
		/// </summary>
		public void selectBleModuleResponseSwitchToDtm (BLEModuleResponseSwitchToDtm val) {
			this.switchToDtm = val;
			switchToDtmSelected = true;
			versionSelected = false;
			statusSelected = false;
			transceiveSelected = false;
			deactivateMediaSelected = false;
			getPropertiesSelected = false;
			setConfigurationSelected = false;
			initWriteSelected = false;
			nordicWriteSelected = false;
			finalizeWriteSelected = false;
			readDataSelected = false;
			bootloadStartedSelected = false;
			imageReadySelected = false;
			version2Selected = false;
			activateAdminModeSelected = false;
			deactivateAdminModeSelected = false;
			getAdminModeOperationRequestSelected = false;
			nordicResetSelected = false;
			assertLogSelected = false;
			sleepSelected = false;
			setBlePingModeSelected = false;
			getBlePingModeSelected = false;
			getCurrentBlePingModeSelected = false;
			ledRegisterValueSelected = false;
			switchToRadioTestSelected = false;
			setProductSerialNumberSelected = false;
			setFlashDefaultValuesSelected = false;
			getnRF51InfoSelected = false;
		}
		private bool switchToDtmSelected;
		/// <summary>
		/// This is the tag 23 alternative, the last of the consecutively numbered tags; the next
		/// alternative jumps to 25.
		/// </summary>
		[ASN1Element(Name = "bleModuleResponseLedRegisterValue", IsOptional =  false , HasTag =  true, Tag = 23, HasDefaultValue =  false)]
		public BLEModuleResponseLedRegisterValue BleModuleResponseLedRegisterValue {
			get { return ledRegisterValue; }
			set { selectBleModuleResponseLedRegisterValue(value);}
		}
		
		private BLEModuleResponseLedRegisterValue ledRegisterValue;
		
		public bool isBleModuleResponseLedRegisterValueSelected () {
			return ledRegisterValueSelected;
		}
		
		/// <summary>
		/// Stores val and leaves ledRegisterValueSelected as the only true flag.
		/// </summary>
		public void selectBleModuleResponseLedRegisterValue (BLEModuleResponseLedRegisterValue val) {
			this.ledRegisterValue = val;
			ledRegisterValueSelected = true;
			versionSelected = false;
			statusSelected = false;
			transceiveSelected = false;
			deactivateMediaSelected = false;
			getPropertiesSelected = false;
			setConfigurationSelected = false;
			initWriteSelected = false;
			nordicWriteSelected = false;
			finalizeWriteSelected = false;
			readDataSelected = false;
			bootloadStartedSelected = false;
			imageReadySelected = false;
			version2Selected = false;
			activateAdminModeSelected = false;
			deactivateAdminModeSelected = false;
			getAdminModeOperationRequestSelected = false;
			nordicResetSelected = false;
			assertLogSelected = false;
			sleepSelected = false;
			setBlePingModeSelected = false;
			getBlePingModeSelected = false;
			getCurrentBlePingModeSelected = false;
			switchToDtmSelected = false;
			switchToRadioTestSelected = false;
			setProductSerialNumberSelected = false;
			setFlashDefaultValuesSelected = false;
			getnRF51InfoSelected = false;
		}
		private bool ledRegisterValueSelected;
		/// <summary>
		/// This is the tag 25 alternative; no alternative in this class uses tag 24.
		/// </summary>
		[ASN1Element(Name = "bleModuleResponseSwitchToRadioTest", IsOptional =  false , HasTag =  true, Tag = 25, HasDefaultValue =  false)]
		public BLEModuleResponseSwitchToRadioTest BleModuleResponseSwitchToRadioTest {
			get { return switchToRadioTest; }
			set { selectBleModuleResponseSwitchToRadioTest(value);}
		}
		
		private BLEModuleResponseSwitchToRadioTest switchToRadioTest;
		
		public bool isBleModuleResponseSwitchToRadioTestSelected () {
			return switchToRadioTestSelected;
		}
		
		/// <summary>
		/// Raises switchToRadioTestSelected and lowers the other twenty-seven, in the same way as
		/// every selector above.
		/// </summary>
		public void selectBleModuleResponseSwitchToRadioTest (BLEModuleResponseSwitchToRadioTest val) {
			this.switchToRadioTest = val;
			switchToRadioTestSelected = true;
			versionSelected = false;
			statusSelected = false;
			transceiveSelected = false;
			deactivateMediaSelected = false;
			getPropertiesSelected = false;
			setConfigurationSelected = false;
			initWriteSelected = false;
			nordicWriteSelected = false;
			finalizeWriteSelected = false;
			readDataSelected = false;
			bootloadStartedSelected = false;
			imageReadySelected = false;
			version2Selected = false;
			activateAdminModeSelected = false;
			deactivateAdminModeSelected = false;
			getAdminModeOperationRequestSelected = false;
			nordicResetSelected = false;
			assertLogSelected = false;
			sleepSelected = false;
			setBlePingModeSelected = false;
			getBlePingModeSelected = false;
			getCurrentBlePingModeSelected = false;
			switchToDtmSelected = false;
			ledRegisterValueSelected = false;
			setProductSerialNumberSelected = false;
			setFlashDefaultValuesSelected = false;
			getnRF51InfoSelected = false;
		}
		private bool switchToRadioTestSelected;
		/// <summary>
		/// This is the tag 31 alternative; tags 26 to 30 are not used in this class.
		/// </summary>
		[ASN1Element(Name = "bleModuleResponseSetProductSerialNumber", IsOptional =  false , HasTag =  true, Tag = 31, HasDefaultValue =  false)]
		public BLEModuleResponseSetProductSerialNumber BleModuleResponseSetProductSerialNumber {
			get { return setProductSerialNumber; }
			set { selectBleModuleResponseSetProductSerialNumber(value);}
		}
		
		private BLEModuleResponseSetProductSerialNumber setProductSerialNumber;
		
		public bool isBleModuleResponseSetProductSerialNumberSelected () {
			return setProductSerialNumberSelected;
		}
		
		/// <summary>
		/// Marks tag 31 live. Any earlier alternative's data stays in its field, hidden only by its
		/// now-false flag.
		/// </summary>
		public void selectBleModuleResponseSetProductSerialNumber (BLEModuleResponseSetProductSerialNumber val) {
			this.setProductSerialNumber = val;
			setProductSerialNumberSelected = true;
			versionSelected = false;
			statusSelected = false;
			transceiveSelected = false;
			deactivateMediaSelected = false;
			getPropertiesSelected = false;
			setConfigurationSelected = false;
			initWriteSelected = false;
			nordicWriteSelected = false;
			finalizeWriteSelected = false;
			readDataSelected = false;
			bootloadStartedSelected = false;
			imageReadySelected = false;
			version2Selected = false;
			activateAdminModeSelected = false;
			deactivateAdminModeSelected = false;
			getAdminModeOperationRequestSelected = false;
			nordicResetSelected = false;
			assertLogSelected = false;
			sleepSelected = false;
			setBlePingModeSelected = false;
			getBlePingModeSelected = false;
			getCurrentBlePingModeSelected = false;
			switchToDtmSelected = false;
			ledRegisterValueSelected = false;
			switchToRadioTestSelected = false;
			setFlashDefaultValuesSelected = false;
			getnRF51InfoSelected = false;
		}
		private bool setProductSerialNumberSelected;
		/// <summary>
		/// This is the tag 33 alternative; tag 32 is skipped.
		/// </summary>
		[ASN1Element(Name = "bleModuleResponseSetFlashDefaultValues", IsOptional =  false , HasTag =  true, Tag = 33, HasDefaultValue =  false)]
		public BLEModuleResponseSetFlashDefaultValues BleModuleResponseSetFlashDefaultValues {
			get { return setFlashDefaultValues; }
			set { selectBleModuleResponseSetFlashDefaultValues(value);}
		}
		
		private BLEModuleResponseSetFlashDefaultValues setFlashDefaultValues;
		
		public bool isBleModuleResponseSetFlashDefaultValuesSelected () {
			return setFlashDefaultValuesSelected;
		}
		
		/// <summary>
		/// Same store-then-switch sequence, ending with setFlashDefaultValuesSelected as the single
		/// true flag.
		/// </summary>
		public void selectBleModuleResponseSetFlashDefaultValues (BLEModuleResponseSetFlashDefaultValues val) {
			this.setFlashDefaultValues = val;
			setFlashDefaultValuesSelected = true;
			versionSelected = false;
			statusSelected = false;
			transceiveSelected = false;
			deactivateMediaSelected = false;
			getPropertiesSelected = false;
			setConfigurationSelected = false;
			initWriteSelected = false;
			nordicWriteSelected = false;
			finalizeWriteSelected = false;
			readDataSelected = false;
			bootloadStartedSelected = false;
			imageReadySelected = false;
			version2Selected = false;
			activateAdminModeSelected = false;
			deactivateAdminModeSelected = false;
			getAdminModeOperationRequestSelected = false;
			nordicResetSelected = false;
			assertLogSelected = false;
			sleepSelected = false;
			setBlePingModeSelected = false;
			getBlePingModeSelected = false;
			getCurrentBlePingModeSelected = false;
			switchToDtmSelected = false;
			ledRegisterValueSelected = false;
			switchToRadioTestSelected = false;
			setProductSerialNumberSelected = false;
			getnRF51InfoSelected = false;
		}
		private bool setFlashDefaultValuesSelected;
		/// <summary>
		/// This is the tag 34 alternative, the highest tag in the class.
		/// </summary>
		[ASN1Element(Name = "bleModuleResponseGetnRF51Info", IsOptional =  false , HasTag =  true, Tag = 34, HasDefaultValue =  false)]
		public BLEModuleResponseGetnRF51Info BleModuleResponseGetnRF51Info {
			get { return getnRF51Info; }
			set { selectBleModuleResponseGetnRF51Info(value);}
		}
		
		private BLEModuleResponseGetnRF51Info getnRF51Info;
		
		public bool isBleModuleResponseGetnRF51InfoSelected () {
			return getnRF51InfoSelected;
		}
		
		/// <summary>
		/// Raises getnRF51InfoSelected and lowers all other flags. Because this selector sits last,
		/// the clearing list in each earlier selector must also include getnRF51InfoSelected, and
		/// each of them does.
		/// </summary>
		public void selectBleModuleResponseGetnRF51Info (BLEModuleResponseGetnRF51Info val) {
			this.getnRF51Info = val;
			getnRF51InfoSelected = true;
			versionSelected = false;
			statusSelected = false;
			transceiveSelected = false;
			deactivateMediaSelected = false;
			getPropertiesSelected = false;
			setConfigurationSelected = false;
			initWriteSelected = false;
			nordicWriteSelected = false;
			finalizeWriteSelected = false;
			readDataSelected = false;
			bootloadStartedSelected = false;
			imageReadySelected = false;
			version2Selected = false;
			activateAdminModeSelected = false;
			deactivateAdminModeSelected = false;
			getAdminModeOperationRequestSelected = false;
			nordicResetSelected = false;
			assertLogSelected = false;
			sleepSelected = false;
			setBlePingModeSelected = false;
			getBlePingModeSelected = false;
			getCurrentBlePingModeSelected = false;
			switchToDtmSelected = false;
			ledRegisterValueSelected = false;
			switchToRadioTestSelected = false;
			setProductSerialNumberSelected = false;
			setFlashDefaultValuesSelected = false;
		}
		/// <summary>
		/// Like every flag, it starts false and is changed only by the select methods.
		/// </summary>
		private bool getnRF51InfoSelected;
		/// <summary>
		/// Has no body, so calling it leaves every flag and field as it was. On a new instance that
		/// means no alternative is selected afterwards.
		/// </summary>
		public void initWithDefaults() {
		}
		
		/// <summary>
		/// Returns the static object built once for the type, so every instance returns the same
		/// reference.
		/// </summary>
		public IASN1PreparedElementData PreparedData {
		    get { return preparedData; }
		}
	}
}
