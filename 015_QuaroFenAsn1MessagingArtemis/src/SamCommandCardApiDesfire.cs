/*
 * Represents one ASN.1 CHOICE for the BinaryNotes coders. An instance holds at most one of 28
 * command alternatives, each kept in its own field beside a boolean that marks it as the chosen
 * one. A value enters through a property setter or the matching select method; the setter forwards
 * to the select method, which stores the value, sets its own flag and clears the other 27 flags.
 * The is...Selected methods report which flag is set, and the element attributes give the
 * alternatives context tags 0 to 27 that tell them apart in an encoding. Coder metadata is built
 * once per class in a static field and handed out through PreparedData.
 */
using org.bn;
using org.bn.attributes;
using org.bn.attributes.constraints;
using org.bn.coders;
using org.bn.types;

namespace QuaroFen.Asn1.Messaging.Artemis
{
    /// <summary>
    /// ASN1Choice marks this type as an ASN.1 CHOICE, so a single alternative is encoded rather
    /// than a sequence of fields. ASN1PreparedElement pairs with the IASN1PreparedElement interface
    /// and the PreparedData property at the bottom of the class.
    /// </summary>
    [ASN1PreparedElement]
    [ASN1Choice(Name = "SamCommandCardApiDesfire")]
    public class SamCommandCardApiDesfire :  IASN1PreparedElement
    {
	/// <summary>
	/// Each alternative is a value field plus a Selected flag. The flags start false, so a new
	/// instance has no alternative chosen until a select method or property setter runs.
	/// </summary>
	private SamCommandCardApiDesfireSelectApplication selectApplication;
	/// <summary>
	/// The flag, not the value field, says whether this alternative is current. The value field is
	/// not cleared when another alternative is selected, so a non-null field may belong to an
	/// alternative that is no longer chosen.
	/// </summary>
	private bool selectApplicationSelected;
	private SamCommandCardApiDesfireAuthenticateNative authenticateNative;
	private bool authenticateNativeSelected;
	private SamCommandCardApiDesfireAuthenticateIso authenticateIso;
	private bool authenticateIsoSelected;
	private SamCommandCardApiDesfireReadData readData;
	private bool readDataSelected;
	private SamCommandCardApiDesfireWriteData writeData;
	private bool writeDataSelected;
	/// <summary>
	/// Ten alternatives share the NoArgument type (tags 5, 11, 12, 15, 17, 18, 19, 20, 21 and 24).
	/// For those alternatives the tag, not the payload type, identifies the command.
	/// </summary>
	private NoArgument closeSession;
	private bool closeSessionSelected;
	private SamCommandCardApiDesfireCreateApplication createApplication;
	private bool createApplicationSelected;
	private SamCommandCardApiDesfireDeleteApplication deleteApplication;
	private bool deleteApplicationSelected;
	private SamCommandCardApiDesfireCreateStdDataFile createStdDataFile;
	private bool createStdDataFileSelected;
	private SamCommandCardApiDesfireDeleteFile deleteFile;
	private bool deleteFileSelected;
	private SamCommandCardApiDesfireChangeKey changeKey;
	private bool changeKeySelected;
	private NoArgument getApplicationIDs;
	private bool getApplicationIDsSelected;
	private NoArgument getFileIDs;
	private bool getFileIDsSelected;
	private SamCommandCardApiDesfireGetFileSettings getFileSettings;
	private bool getFileSettingsSelected;
	private SamCommandCardApiDesfireGetKeyVersion getKeyVersion;
	private bool getKeyVersionSelected;
	private NoArgument getKeySettings;
	private bool getKeySettingsSelected;
	private SamCommandCardApiDesfireChangeKeySettings changeKeySettings;
	private bool changeKeySettingsSelected;
	private NoArgument getVersion;
	private bool getVersionSelected;
	private NoArgument getCardUID;
	private bool getCardUIDSelected;
	private NoArgument formatPICC;
	private bool formatPICCSelected;
	private NoArgument getDFNames;
	private bool getDFNamesSelected;
	private NoArgument freeMem;
	private bool freeMemSelected;
	private SamCommandCardApiDesfireSetConfiguration setConfiguration;
	private bool setConfigurationSelected;
	/// <summary>
	/// Has the same payload type as createStdDataFile. Only the field, the flag and tag 23 versus
	/// tag 8 keep the two alternatives apart, so an encoded value depends on its tag to decode into
	/// the right one.
	/// </summary>
	private SamCommandCardApiDesfireCreateStdDataFile createBkpDataFile;
	private bool createBkpDataFileSelected;
	private NoArgument getISOFileIDs;
	private bool getISOFileIDsSelected;
	private SamCommandCardApiDesfireChangeFileSettings changeFileSettings;
	private bool changeFileSettingsSelected;
	private SamCommandCardApiDesfireAuthenticateEV2 authenticateEV2;
	private bool authenticateEV2Selected;
	private SamCommandCardApiDesfireProximityCheck proximityCheck;
	private bool proximityCheckSelected;
	
	/// <summary>
	/// Sets nothing, so all 28 flags stay false. Callers must select an alternative before the
	/// instance describes a command.
	/// </summary>
	public SamCommandCardApiDesfire()
	{
	}
	
	/// <summary>
	/// Built once, when the class is first used, from typeof(SamCommandCardApiDesfire), and shared
	/// by all instances. Changing a tag or name attribute below changes what this metadata
	/// describes.
	/// </summary>
	private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(SamCommandCardApiDesfire));
	
	/// <summary>
	/// Tag 0 is the lowest tag. HasTag=true gives the alternative a context tag, which lets the
	/// decoder tell it apart from the other 27 alternatives in an encoded value.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 0, HasTag = true, Name = "samCommandCardApiDesfireSelectApplication", HasDefaultValue = false)]
	public SamCommandCardApiDesfireSelectApplication SamCommandCardApiDesfireSelectApplication
	{
	    // Routing through the select method keeps the one-flag rule. Assigning this property
	    // clears the 27 other flags, exactly as a direct call would.
	    set
	    {
	        selectSamCommandCardApiDesfireSelectApplication(value);
	    }
	    
	    // Returns the stored field whether or not this alternative is current, because selecting
	    // another alternative clears only flags. Check
	    // isSamCommandCardApiDesfireSelectApplicationSelected instead of testing for null; every
	    // getter below behaves the same way.
	    get
	    {
	        return selectApplication;
	    }
	}

	/// <summary>
	/// Tag 1, with a SamCommandCardApiDesfireAuthenticateNative payload. It is one of three
	/// authentication alternatives (tags 1, 2 and 26), so choosing any one of them clears the other
	/// two.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 1, HasTag = true, Name = "samCommandCardApiDesfireAuthenticateNative", HasDefaultValue = false)]
	public SamCommandCardApiDesfireAuthenticateNative SamCommandCardApiDesfireAuthenticateNative
	{
	    set
	    {
	        selectSamCommandCardApiDesfireAuthenticateNative(value);
	    }
	    
	    get
	    {
	        return authenticateNative;
	    }
	}

	/// <summary>
	/// Tag 2, with its own SamCommandCardApiDesfireAuthenticateIso payload type. The tag is still
	/// what marks it in an encoding, because the choice is decided by tag.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 2, HasTag = true, Name = "samCommandCardApiDesfireAuthenticateIso", HasDefaultValue = false)]
	public SamCommandCardApiDesfireAuthenticateIso SamCommandCardApiDesfireAuthenticateIso
	{
	    set
	    {
	        selectSamCommandCardApiDesfireAuthenticateIso(value);
	    }
	    
	    get
	    {
	        return authenticateIso;
	    }
	}

	/// <summary>
	/// Tag 3. Read and write are separate alternatives (tags 3 and 4), so one instance carries a
	/// read or a write but never both at once.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 3, HasTag = true, Name = "samCommandCardApiDesfireReadData", HasDefaultValue = false)]
	public SamCommandCardApiDesfireReadData SamCommandCardApiDesfireReadData
	{
	    set
	    {
	        selectSamCommandCardApiDesfireReadData(value);
	    }
	    
	    get
	    {
	        return readData;
	    }
	}

	/// <summary>
	/// Tag 4. Setting this property after ReadData leaves the earlier readData object in place, but
	/// only writeDataSelected is true afterwards.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 4, HasTag = true, Name = "samCommandCardApiDesfireWriteData", HasDefaultValue = false)]
	public SamCommandCardApiDesfireWriteData SamCommandCardApiDesfireWriteData
	{
	    set
	    {
	        selectSamCommandCardApiDesfireWriteData(value);
	    }
	    
	    get
	    {
	        return writeData;
	    }
	}

	/// <summary>
	/// Tag 5 is the first NoArgument alternative. Because nine other alternatives share that type,
	/// assigning a NoArgument object says nothing about which command it is; the property used
	/// decides the tag.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 5, HasTag = true, Name = "samCommandCardApiDesfireCloseSession", HasDefaultValue = false)]
	public NoArgument SamCommandCardApiDesfireCloseSession
	{
	    set
	    {
	        selectSamCommandCardApiDesfireCloseSession(value);
	    }
	    
	    get
	    {
	        return closeSession;
	    }
	}

	/// <summary>
	/// Tag 6. Application creation and deletion (tags 6 and 7) have distinct payload types and
	/// distinct flags.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 6, HasTag = true, Name = "samCommandCardApiDesfireCreateApplication", HasDefaultValue = false)]
	public SamCommandCardApiDesfireCreateApplication SamCommandCardApiDesfireCreateApplication
	{
	    set
	    {
	        selectSamCommandCardApiDesfireCreateApplication(value);
	    }
	    
	    get
	    {
	        return createApplication;
	    }
	}

	/// <summary>
	/// Tag 7. Like every alternative, the element is marked non-optional; the Selected flags, not
	/// optionality, decide which alternative appears.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 7, HasTag = true, Name = "samCommandCardApiDesfireDeleteApplication", HasDefaultValue = false)]
	public SamCommandCardApiDesfireDeleteApplication SamCommandCardApiDesfireDeleteApplication
	{
	    set
	    {
	        selectSamCommandCardApiDesfireDeleteApplication(value);
	    }
	    
	    get
	    {
	        return deleteApplication;
	    }
	}

	/// <summary>
	/// Tag 8 uses the same payload type as tag 23 (CreateBkpDataFile). The same object could be
	/// assigned to either property, and the tag written would follow the property used.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 8, HasTag = true, Name = "samCommandCardApiDesfireCreateStdDataFile", HasDefaultValue = false)]
	public SamCommandCardApiDesfireCreateStdDataFile SamCommandCardApiDesfireCreateStdDataFile
	{
	    set
	    {
	        selectSamCommandCardApiDesfireCreateStdDataFile(value);
	    }
	    
	    get
	    {
	        return createStdDataFile;
	    }
	}

	/// <summary>
	/// Tag 9, with a SamCommandCardApiDesfireDeleteFile payload and the deleteFileSelected flag.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 9, HasTag = true, Name = "samCommandCardApiDesfireDeleteFile", HasDefaultValue = false)]
	public SamCommandCardApiDesfireDeleteFile SamCommandCardApiDesfireDeleteFile
	{
	    set
	    {
	        selectSamCommandCardApiDesfireDeleteFile(value);
	    }
	    
	    get
	    {
	        return deleteFile;
	    }
	}

	/// <summary>
	/// Tag 10. Key change and key-settings change are different alternatives (tags 10 and 16) with
	/// different payload types.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 10, HasTag = true, Name = "samCommandCardApiDesfireChangeKey", HasDefaultValue = false)]
	public SamCommandCardApiDesfireChangeKey SamCommandCardApiDesfireChangeKey
	{
	    set
	    {
	        selectSamCommandCardApiDesfireChangeKey(value);
	    }
	    
	    get
	    {
	        return changeKey;
	    }
	}

	/// <summary>
	/// Tag 11, a NoArgument alternative. Its meaning comes entirely from the tag.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 11, HasTag = true, Name = "samCommandCardApiDesfireGetApplicationIDs", HasDefaultValue = false)]
	public NoArgument SamCommandCardApiDesfireGetApplicationIDs
	{
	    set
	    {
	        selectSamCommandCardApiDesfireGetApplicationIDs(value);
	    }
	    
	    get
	    {
	        return getApplicationIDs;
	    }
	}

	/// <summary>
	/// Tag 12, NoArgument. Tag 24 (GetISOFileIDs) is a separate NoArgument alternative, so the two
	/// can only be told apart by tag.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 12, HasTag = true, Name = "samCommandCardApiDesfireGetFileIDs", HasDefaultValue = false)]
	public NoArgument SamCommandCardApiDesfireGetFileIDs
	{
	    set
	    {
	        selectSamCommandCardApiDesfireGetFileIDs(value);
	    }
	    
	    get
	    {
	        return getFileIDs;
	    }
	}

	/// <summary>
	/// Tag 13. Reading file settings (tag 13) and changing them (tag 25) use different payload
	/// types.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 13, HasTag = true, Name = "samCommandCardApiDesfireGetFileSettings", HasDefaultValue = false)]
	public SamCommandCardApiDesfireGetFileSettings SamCommandCardApiDesfireGetFileSettings
	{
	    set
	    {
	        selectSamCommandCardApiDesfireGetFileSettings(value);
	    }
	    
	    get
	    {
	        return getFileSettings;
	    }
	}

	/// <summary>
	/// Tag 14, with a SamCommandCardApiDesfireGetKeyVersion payload. Unlike GetKeySettings at tag
	/// 15, it carries its own argument type rather than NoArgument.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 14, HasTag = true, Name = "samCommandCardApiDesfireGetKeyVersion", HasDefaultValue = false)]
	public SamCommandCardApiDesfireGetKeyVersion SamCommandCardApiDesfireGetKeyVersion
	{
	    set
	    {
	        selectSamCommandCardApiDesfireGetKeyVersion(value);
	    }
	    
	    get
	    {
	        return getKeyVersion;
	    }
	}

	/// <summary>
	/// Tag 15, NoArgument, which sits between two alternatives that carry payloads (tags 14 and
	/// 16).
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 15, HasTag = true, Name = "samCommandCardApiDesfireGetKeySettings", HasDefaultValue = false)]
	public NoArgument SamCommandCardApiDesfireGetKeySettings
	{
	    set
	    {
	        selectSamCommandCardApiDesfireGetKeySettings(value);
	    }
	    
	    get
	    {
	        return getKeySettings;
	    }
	}

	/// <summary>
	/// Tag 16, with a SamCommandCardApiDesfireChangeKeySettings payload and the
	/// changeKeySettingsSelected flag.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 16, HasTag = true, Name = "samCommandCardApiDesfireChangeKeySettings", HasDefaultValue = false)]
	public SamCommandCardApiDesfireChangeKeySettings SamCommandCardApiDesfireChangeKeySettings
	{
	    set
	    {
	        selectSamCommandCardApiDesfireChangeKeySettings(value);
	    }
	    
	    get
	    {
	        return changeKeySettings;
	    }
	}

	/// <summary>
	/// Tag 17 starts a run of five consecutive NoArgument alternatives, tags 17 through 21.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 17, HasTag = true, Name = "samCommandCardApiDesfireGetVersion", HasDefaultValue = false)]
	public NoArgument SamCommandCardApiDesfireGetVersion
	{
	    set
	    {
	        selectSamCommandCardApiDesfireGetVersion(value);
	    }
	    
	    get
	    {
	        return getVersion;
	    }
	}

	/// <summary>
	/// Tag 18, NoArgument. The property name keeps the UID spelling of the field getCardUID.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 18, HasTag = true, Name = "samCommandCardApiDesfireGetCardUID", HasDefaultValue = false)]
	public NoArgument SamCommandCardApiDesfireGetCardUID
	{
	    set
	    {
	        selectSamCommandCardApiDesfireGetCardUID(value);
	    }
	    
	    get
	    {
	        return getCardUID;
	    }
	}

	/// <summary>
	/// Tag 19, NoArgument, the middle of the NoArgument run from tags 17 to 21.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 19, HasTag = true, Name = "samCommandCardApiDesfireFormatPICC", HasDefaultValue = false)]
	public NoArgument SamCommandCardApiDesfireFormatPICC
	{
	    set
	    {
	        selectSamCommandCardApiDesfireFormatPICC(value);
	    }
	    
	    get
	    {
	        return formatPICC;
	    }
	}

	/// <summary>
	/// Tag 20, NoArgument, with the getDFNamesSelected flag.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 20, HasTag = true, Name = "samCommandCardApiDesfireGetDFNames", HasDefaultValue = false)]
	public NoArgument SamCommandCardApiDesfireGetDFNames
	{
	    set
	    {
	        selectSamCommandCardApiDesfireGetDFNames(value);
	    }
	    
	    get
	    {
	        return getDFNames;
	    }
	}

	/// <summary>
	/// Tag 21, the last NoArgument alternative in the run that starts at tag 17.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 21, HasTag = true, Name = "samCommandCardApiDesfireFreeMem", HasDefaultValue = false)]
	public NoArgument SamCommandCardApiDesfireFreeMem
	{
	    set
	    {
	        selectSamCommandCardApiDesfireFreeMem(value);
	    }
	    
	    get
	    {
	        return freeMem;
	    }
	}

	/// <summary>
	/// Tag 22, with a SamCommandCardApiDesfireSetConfiguration payload.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 22, HasTag = true, Name = "samCommandCardApiDesfireSetConfiguration", HasDefaultValue = false)]
	public SamCommandCardApiDesfireSetConfiguration SamCommandCardApiDesfireSetConfiguration
	{
	    set
	    {
	        selectSamCommandCardApiDesfireSetConfiguration(value);
	    }
	    
	    get
	    {
	        return setConfiguration;
	    }
	}

	/// <summary>
	/// Tag 23. The declared type is SamCommandCardApiDesfireCreateStdDataFile, the same as tag 8,
	/// so this property and SamCommandCardApiDesfireCreateStdDataFile accept identical objects and
	/// differ only in flag and tag.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 23, HasTag = true, Name = "samCommandCardApiDesfireCreateBkpDataFile", HasDefaultValue = false)]
	public SamCommandCardApiDesfireCreateStdDataFile SamCommandCardApiDesfireCreateBkpDataFile
	{
	    set
	    {
	        selectSamCommandCardApiDesfireCreateBkpDataFile(value);
	    }
	    
	    get
	    {
	        return createBkpDataFile;
	    }
	}

	/// <summary>
	/// Tag 24, the last NoArgument alternative. It is distinct from GetFileIDs at tag 12 only by
	/// tag.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 24, HasTag = true, Name = "samCommandCardApiDesfireGetISOFileIDs", HasDefaultValue = false)]
	public NoArgument SamCommandCardApiDesfireGetISOFileIDs
	{
	    set
	    {
	        selectSamCommandCardApiDesfireGetISOFileIDs(value);
	    }
	    
	    get
	    {
	        return getISOFileIDs;
	    }
	}

	/// <summary>
	/// Tag 25, with a SamCommandCardApiDesfireChangeFileSettings payload that differs from the
	/// GetFileSettings type at tag 13.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 25, HasTag = true, Name = "samCommandCardApiDesfireChangeFileSettings", HasDefaultValue = false)]
	public SamCommandCardApiDesfireChangeFileSettings SamCommandCardApiDesfireChangeFileSettings
	{
	    set
	    {
	        selectSamCommandCardApiDesfireChangeFileSettings(value);
	    }
	    
	    get
	    {
	        return changeFileSettings;
	    }
	}

	/// <summary>
	/// Tag 26, the third authentication alternative after tags 1 and 2.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 26, HasTag = true, Name = "samCommandCardApiDesfireAuthenticateEV2", HasDefaultValue = false)]
	public SamCommandCardApiDesfireAuthenticateEV2 SamCommandCardApiDesfireAuthenticateEV2
	{
	    set
	    {
	        selectSamCommandCardApiDesfireAuthenticateEV2(value);
	    }
	    
	    get
	    {
	        return authenticateEV2;
	    }
	}

	/// <summary>
	/// Tag 27 is the highest tag. Tags run from 0 to 27 without gaps, in the same order as the
	/// fields are declared.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 27, HasTag = true, Name = "samCommandCardApiDesfireProximityCheck", HasDefaultValue = false)]
	public SamCommandCardApiDesfireProximityCheck SamCommandCardApiDesfireProximityCheck
	{
	    set
	    {
	        selectSamCommandCardApiDesfireProximityCheck(value);
	    }
	    
	    get
	    {
	        return proximityCheck;
	    }
	}

	/// <summary>
	/// Reads only the flag. It returns false on a new instance and after any other alternative has
	/// been selected.
	/// </summary>
	public bool isSamCommandCardApiDesfireSelectApplicationSelected()
	{
	    return selectApplicationSelected;
	}
	
	/// <summary>
	/// Stores val and makes tag 0 the only chosen alternative by setting its flag and clearing the
	/// other 27. A null val is accepted and still counts as selected. Adding an alternative means
	/// adding its clearing line here and in each other select method, or two flags could be true
	/// together.
	/// </summary>
	public void selectSamCommandCardApiDesfireSelectApplication(SamCommandCardApiDesfireSelectApplication val)
	{
	    selectApplication = val;
	    selectApplicationSelected = true;
	    authenticateNativeSelected = false;
	    authenticateIsoSelected = false;
	    readDataSelected = false;
	    writeDataSelected = false;
	    closeSessionSelected = false;
	    createApplicationSelected = false;
	    deleteApplicationSelected = false;
	    createStdDataFileSelected = false;
	    deleteFileSelected = false;
	    changeKeySelected = false;
	    getApplicationIDsSelected = false;
	    getFileIDsSelected = false;
	    getFileSettingsSelected = false;
	    getKeyVersionSelected = false;
	    getKeySettingsSelected = false;
	    changeKeySettingsSelected = false;
	    getVersionSelected = false;
	    getCardUIDSelected = false;
	    formatPICCSelected = false;
	    getDFNamesSelected = false;
	    freeMemSelected = false;
	    setConfigurationSelected = false;
	    createBkpDataFileSelected = false;
	    getISOFileIDsSelected = false;
	    changeFileSettingsSelected = false;
	    authenticateEV2Selected = false;
	    proximityCheckSelected = false;
	}

	/// <summary>
	/// True only while AuthenticateNative is the most recent alternative selected on this instance.
	/// </summary>
	public bool isSamCommandCardApiDesfireAuthenticateNativeSelected()
	{
	    return authenticateNativeSelected;
	}
	
	/// <summary>
	/// For example, if authenticateIso was selected and this method then runs,
	/// authenticateIsoSelected becomes false but authenticateIso keeps its object, and
	/// isSamCommandCardApiDesfireAuthenticateIsoSelected returns false from then on.
	/// </summary>
	public void selectSamCommandCardApiDesfireAuthenticateNative(SamCommandCardApiDesfireAuthenticateNative val)
	{
	    authenticateNative = val;
	    authenticateNativeSelected = true;
	    selectApplicationSelected = false;
	    authenticateIsoSelected = false;
	    readDataSelected = false;
	    writeDataSelected = false;
	    closeSessionSelected = false;
	    createApplicationSelected = false;
	    deleteApplicationSelected = false;
	    createStdDataFileSelected = false;
	    deleteFileSelected = false;
	    changeKeySelected = false;
	    getApplicationIDsSelected = false;
	    getFileIDsSelected = false;
	    getFileSettingsSelected = false;
	    getKeyVersionSelected = false;
	    getKeySettingsSelected = false;
	    changeKeySettingsSelected = false;
	    getVersionSelected = false;
	    getCardUIDSelected = false;
	    formatPICCSelected = false;
	    getDFNamesSelected = false;
	    freeMemSelected = false;
	    setConfigurationSelected = false;
	    createBkpDataFileSelected = false;
	    getISOFileIDsSelected = false;
	    changeFileSettingsSelected = false;
	    authenticateEV2Selected = false;
	    proximityCheckSelected = false;
	}

	public bool isSamCommandCardApiDesfireAuthenticateIsoSelected()
	{
	    return authenticateIsoSelected;
	}
	
	/// <summary>
	/// Setting the own flag first and clearing the rest afterwards has no ordering effect, because
	/// each line writes a different field. The result is the same single true flag whichever order
	/// is used.
	/// </summary>
	public void selectSamCommandCardApiDesfireAuthenticateIso(SamCommandCardApiDesfireAuthenticateIso val)
	{
	    authenticateIso = val;
	    authenticateIsoSelected = true;
	    selectApplicationSelected = false;
	    authenticateNativeSelected = false;
	    readDataSelected = false;
	    writeDataSelected = false;
	    closeSessionSelected = false;
	    createApplicationSelected = false;
	    deleteApplicationSelected = false;
	    createStdDataFileSelected = false;
	    deleteFileSelected = false;
	    changeKeySelected = false;
	    getApplicationIDsSelected = false;
	    getFileIDsSelected = false;
	    getFileSettingsSelected = false;
	    getKeyVersionSelected = false;
	    getKeySettingsSelected = false;
	    changeKeySettingsSelected = false;
	    getVersionSelected = false;
	    getCardUIDSelected = false;
	    formatPICCSelected = false;
	    getDFNamesSelected = false;
	    freeMemSelected = false;
	    setConfigurationSelected = false;
	    createBkpDataFileSelected = false;
	    getISOFileIDsSelected = false;
	    changeFileSettingsSelected = false;
	    authenticateEV2Selected = false;
	    proximityCheckSelected = false;
	}

	/// <summary>
	/// Together with the other 27 is methods, exactly one of them returns true once any select
	/// method has run, and none returns true before that.
	/// </summary>
	public bool isSamCommandCardApiDesfireReadDataSelected()
	{
	    return readDataSelected;
	}
	
	/// <summary>
	/// Calling this twice replaces the stored read payload and leaves readDataSelected true. The
	/// second call changes no other flag, because they are already false.
	/// </summary>
	public void selectSamCommandCardApiDesfireReadData(SamCommandCardApiDesfireReadData val)
	{
	    readData = val;
	    readDataSelected = true;
	    selectApplicationSelected = false;
	    authenticateNativeSelected = false;
	    authenticateIsoSelected = false;
	    writeDataSelected = false;
	    closeSessionSelected = false;
	    createApplicationSelected = false;
	    deleteApplicationSelected = false;
	    createStdDataFileSelected = false;
	    deleteFileSelected = false;
	    changeKeySelected = false;
	    getApplicationIDsSelected = false;
	    getFileIDsSelected = false;
	    getFileSettingsSelected = false;
	    getKeyVersionSelected = false;
	    getKeySettingsSelected = false;
	    changeKeySettingsSelected = false;
	    getVersionSelected = false;
	    getCardUIDSelected = false;
	    formatPICCSelected = false;
	    getDFNamesSelected = false;
	    freeMemSelected = false;
	    setConfigurationSelected = false;
	    createBkpDataFileSelected = false;
	    getISOFileIDsSelected = false;
	    changeFileSettingsSelected = false;
	    authenticateEV2Selected = false;
	    proximityCheckSelected = false;
	}

	public bool isSamCommandCardApiDesfireWriteDataSelected()
	{
	    return writeDataSelected;
	}
	
	/// <summary>
	/// After selectSamCommandCardApiDesfireReadData(r) followed by this call with w,
	/// readDataSelected is false, writeDataSelected is true, and readData still holds r.
	/// </summary>
	public void selectSamCommandCardApiDesfireWriteData(SamCommandCardApiDesfireWriteData val)
	{
	    writeData = val;
	    writeDataSelected = true;
	    selectApplicationSelected = false;
	    authenticateNativeSelected = false;
	    authenticateIsoSelected = false;
	    readDataSelected = false;
	    closeSessionSelected = false;
	    createApplicationSelected = false;
	    deleteApplicationSelected = false;
	    createStdDataFileSelected = false;
	    deleteFileSelected = false;
	    changeKeySelected = false;
	    getApplicationIDsSelected = false;
	    getFileIDsSelected = false;
	    getFileSettingsSelected = false;
	    getKeyVersionSelected = false;
	    getKeySettingsSelected = false;
	    changeKeySettingsSelected = false;
	    getVersionSelected = false;
	    getCardUIDSelected = false;
	    formatPICCSelected = false;
	    getDFNamesSelected = false;
	    freeMemSelected = false;
	    setConfigurationSelected = false;
	    createBkpDataFileSelected = false;
	    getISOFileIDsSelected = false;
	    changeFileSettingsSelected = false;
	    authenticateEV2Selected = false;
	    proximityCheckSelected = false;
	}

	public bool isSamCommandCardApiDesfireCloseSessionSelected()
	{
	    return closeSessionSelected;
	}
	
	/// <summary>
	/// Stores the NoArgument value under tag 5. The same NoArgument object passed to
	/// selectSamCommandCardApiDesfireGetVersion instead would select tag 17.
	/// </summary>
	public void selectSamCommandCardApiDesfireCloseSession(NoArgument val)
	{
	    closeSession = val;
	    closeSessionSelected = true;
	    selectApplicationSelected = false;
	    authenticateNativeSelected = false;
	    authenticateIsoSelected = false;
	    readDataSelected = false;
	    writeDataSelected = false;
	    createApplicationSelected = false;
	    deleteApplicationSelected = false;
	    createStdDataFileSelected = false;
	    deleteFileSelected = false;
	    changeKeySelected = false;
	    getApplicationIDsSelected = false;
	    getFileIDsSelected = false;
	    getFileSettingsSelected = false;
	    getKeyVersionSelected = false;
	    getKeySettingsSelected = false;
	    changeKeySettingsSelected = false;
	    getVersionSelected = false;
	    getCardUIDSelected = false;
	    formatPICCSelected = false;
	    getDFNamesSelected = false;
	    freeMemSelected = false;
	    setConfigurationSelected = false;
	    createBkpDataFileSelected = false;
	    getISOFileIDsSelected = false;
	    changeFileSettingsSelected = false;
	    authenticateEV2Selected = false;
	    proximityCheckSelected = false;
	}

	public bool isSamCommandCardApiDesfireCreateApplicationSelected()
	{
	    return createApplicationSelected;
	}
	
	/// <summary>
	/// Selecting tag 6 clears deleteApplicationSelected along with the rest, so a create and a
	/// delete of an application never coexist in one instance.
	/// </summary>
	public void selectSamCommandCardApiDesfireCreateApplication(SamCommandCardApiDesfireCreateApplication val)
	{
	    createApplication = val;
	    createApplicationSelected = true;
	    selectApplicationSelected = false;
	    authenticateNativeSelected = false;
	    authenticateIsoSelected = false;
	    readDataSelected = false;
	    writeDataSelected = false;
	    closeSessionSelected = false;
	    deleteApplicationSelected = false;
	    createStdDataFileSelected = false;
	    deleteFileSelected = false;
	    changeKeySelected = false;
	    getApplicationIDsSelected = false;
	    getFileIDsSelected = false;
	    getFileSettingsSelected = false;
	    getKeyVersionSelected = false;
	    getKeySettingsSelected = false;
	    changeKeySettingsSelected = false;
	    getVersionSelected = false;
	    getCardUIDSelected = false;
	    formatPICCSelected = false;
	    getDFNamesSelected = false;
	    freeMemSelected = false;
	    setConfigurationSelected = false;
	    createBkpDataFileSelected = false;
	    getISOFileIDsSelected = false;
	    changeFileSettingsSelected = false;
	    authenticateEV2Selected = false;
	    proximityCheckSelected = false;
	}

	public bool isSamCommandCardApiDesfireDeleteApplicationSelected()
	{
	    return deleteApplicationSelected;
	}
	
	/// <summary>
	/// Makes tag 7 current. The earlier value of any other alternative is left in its field but
	/// ignored while its flag is false.
	/// </summary>
	public void selectSamCommandCardApiDesfireDeleteApplication(SamCommandCardApiDesfireDeleteApplication val)
	{
	    deleteApplication = val;
	    deleteApplicationSelected = true;
	    selectApplicationSelected = false;
	    authenticateNativeSelected = false;
	    authenticateIsoSelected = false;
	    readDataSelected = false;
	    writeDataSelected = false;
	    closeSessionSelected = false;
	    createApplicationSelected = false;
	    createStdDataFileSelected = false;
	    deleteFileSelected = false;
	    changeKeySelected = false;
	    getApplicationIDsSelected = false;
	    getFileIDsSelected = false;
	    getFileSettingsSelected = false;
	    getKeyVersionSelected = false;
	    getKeySettingsSelected = false;
	    changeKeySettingsSelected = false;
	    getVersionSelected = false;
	    getCardUIDSelected = false;
	    formatPICCSelected = false;
	    getDFNamesSelected = false;
	    freeMemSelected = false;
	    setConfigurationSelected = false;
	    createBkpDataFileSelected = false;
	    getISOFileIDsSelected = false;
	    changeFileSettingsSelected = false;
	    authenticateEV2Selected = false;
	    proximityCheckSelected = false;
	}

	public bool isSamCommandCardApiDesfireCreateStdDataFileSelected()
	{
	    return createStdDataFileSelected;
	}
	
	/// <summary>
	/// Selects tag 8. It also clears createBkpDataFileSelected, so assigning the same payload
	/// object to both data-file alternatives leaves only the later call in effect.
	/// </summary>
	public void selectSamCommandCardApiDesfireCreateStdDataFile(SamCommandCardApiDesfireCreateStdDataFile val)
	{
	    createStdDataFile = val;
	    createStdDataFileSelected = true;
	    selectApplicationSelected = false;
	    authenticateNativeSelected = false;
	    authenticateIsoSelected = false;
	    readDataSelected = false;
	    writeDataSelected = false;
	    closeSessionSelected = false;
	    createApplicationSelected = false;
	    deleteApplicationSelected = false;
	    deleteFileSelected = false;
	    changeKeySelected = false;
	    getApplicationIDsSelected = false;
	    getFileIDsSelected = false;
	    getFileSettingsSelected = false;
	    getKeyVersionSelected = false;
	    getKeySettingsSelected = false;
	    changeKeySettingsSelected = false;
	    getVersionSelected = false;
	    getCardUIDSelected = false;
	    formatPICCSelected = false;
	    getDFNamesSelected = false;
	    freeMemSelected = false;
	    setConfigurationSelected = false;
	    createBkpDataFileSelected = false;
	    getISOFileIDsSelected = false;
	    changeFileSettingsSelected = false;
	    authenticateEV2Selected = false;
	    proximityCheckSelected = false;
	}

	public bool isSamCommandCardApiDesfireDeleteFileSelected()
	{
	    return deleteFileSelected;
	}
	
	/// <summary>
	/// Selects tag 9, with deleteFile holding val. Passing null still sets deleteFileSelected to
	/// true.
	/// </summary>
	public void selectSamCommandCardApiDesfireDeleteFile(SamCommandCardApiDesfireDeleteFile val)
	{
	    deleteFile = val;
	    deleteFileSelected = true;
	    selectApplicationSelected = false;
	    authenticateNativeSelected = false;
	    authenticateIsoSelected = false;
	    readDataSelected = false;
	    writeDataSelected = false;
	    closeSessionSelected = false;
	    createApplicationSelected = false;
	    deleteApplicationSelected = false;
	    createStdDataFileSelected = false;
	    changeKeySelected = false;
	    getApplicationIDsSelected = false;
	    getFileIDsSelected = false;
	    getFileSettingsSelected = false;
	    getKeyVersionSelected = false;
	    getKeySettingsSelected = false;
	    changeKeySettingsSelected = false;
	    getVersionSelected = false;
	    getCardUIDSelected = false;
	    formatPICCSelected = false;
	    getDFNamesSelected = false;
	    freeMemSelected = false;
	    setConfigurationSelected = false;
	    createBkpDataFileSelected = false;
	    getISOFileIDsSelected = false;
	    changeFileSettingsSelected = false;
	    authenticateEV2Selected = false;
	    proximityCheckSelected = false;
	}

	public bool isSamCommandCardApiDesfireChangeKeySelected()
	{
	    return changeKeySelected;
	}
	
	/// <summary>
	/// Makes tag 10 current and clears changeKeySettingsSelected, so a key change and a
	/// key-settings change cannot both be marked.
	/// </summary>
	public void selectSamCommandCardApiDesfireChangeKey(SamCommandCardApiDesfireChangeKey val)
	{
	    changeKey = val;
	    changeKeySelected = true;
	    selectApplicationSelected = false;
	    authenticateNativeSelected = false;
	    authenticateIsoSelected = false;
	    readDataSelected = false;
	    writeDataSelected = false;
	    closeSessionSelected = false;
	    createApplicationSelected = false;
	    deleteApplicationSelected = false;
	    createStdDataFileSelected = false;
	    deleteFileSelected = false;
	    getApplicationIDsSelected = false;
	    getFileIDsSelected = false;
	    getFileSettingsSelected = false;
	    getKeyVersionSelected = false;
	    getKeySettingsSelected = false;
	    changeKeySettingsSelected = false;
	    getVersionSelected = false;
	    getCardUIDSelected = false;
	    formatPICCSelected = false;
	    getDFNamesSelected = false;
	    freeMemSelected = false;
	    setConfigurationSelected = false;
	    createBkpDataFileSelected = false;
	    getISOFileIDsSelected = false;
	    changeFileSettingsSelected = false;
	    authenticateEV2Selected = false;
	    proximityCheckSelected = false;
	}

	public bool isSamCommandCardApiDesfireGetApplicationIDsSelected()
	{
	    return getApplicationIDsSelected;
	}
	
	/// <summary>
	/// Selects tag 11. The NoArgument value is stored in getApplicationIDs even though only the tag
	/// distinguishes the command.
	/// </summary>
	public void selectSamCommandCardApiDesfireGetApplicationIDs(NoArgument val)
	{
	    getApplicationIDs = val;
	    getApplicationIDsSelected = true;
	    selectApplicationSelected = false;
	    authenticateNativeSelected = false;
	    authenticateIsoSelected = false;
	    readDataSelected = false;
	    writeDataSelected = false;
	    closeSessionSelected = false;
	    createApplicationSelected = false;
	    deleteApplicationSelected = false;
	    createStdDataFileSelected = false;
	    deleteFileSelected = false;
	    changeKeySelected = false;
	    getFileIDsSelected = false;
	    getFileSettingsSelected = false;
	    getKeyVersionSelected = false;
	    getKeySettingsSelected = false;
	    changeKeySettingsSelected = false;
	    getVersionSelected = false;
	    getCardUIDSelected = false;
	    formatPICCSelected = false;
	    getDFNamesSelected = false;
	    freeMemSelected = false;
	    setConfigurationSelected = false;
	    createBkpDataFileSelected = false;
	    getISOFileIDsSelected = false;
	    changeFileSettingsSelected = false;
	    authenticateEV2Selected = false;
	    proximityCheckSelected = false;
	}

	public bool isSamCommandCardApiDesfireGetFileIDsSelected()
	{
	    return getFileIDsSelected;
	}
	
	/// <summary>
	/// Selects tag 12 and clears getISOFileIDsSelected among the rest, so only one of the two
	/// NoArgument file-ID alternatives can be current.
	/// </summary>
	public void selectSamCommandCardApiDesfireGetFileIDs(NoArgument val)
	{
	    getFileIDs = val;
	    getFileIDsSelected = true;
	    selectApplicationSelected = false;
	    authenticateNativeSelected = false;
	    authenticateIsoSelected = false;
	    readDataSelected = false;
	    writeDataSelected = false;
	    closeSessionSelected = false;
	    createApplicationSelected = false;
	    deleteApplicationSelected = false;
	    createStdDataFileSelected = false;
	    deleteFileSelected = false;
	    changeKeySelected = false;
	    getApplicationIDsSelected = false;
	    getFileSettingsSelected = false;
	    getKeyVersionSelected = false;
	    getKeySettingsSelected = false;
	    changeKeySettingsSelected = false;
	    getVersionSelected = false;
	    getCardUIDSelected = false;
	    formatPICCSelected = false;
	    getDFNamesSelected = false;
	    freeMemSelected = false;
	    setConfigurationSelected = false;
	    createBkpDataFileSelected = false;
	    getISOFileIDsSelected = false;
	    changeFileSettingsSelected = false;
	    authenticateEV2Selected = false;
	    proximityCheckSelected = false;
	}

	public bool isSamCommandCardApiDesfireGetFileSettingsSelected()
	{
	    return getFileSettingsSelected;
	}
	
	/// <summary>
	/// Selects tag 13 and clears changeFileSettingsSelected, keeping reading and changing file
	/// settings mutually exclusive.
	/// </summary>
	public void selectSamCommandCardApiDesfireGetFileSettings(SamCommandCardApiDesfireGetFileSettings val)
	{
	    getFileSettings = val;
	    getFileSettingsSelected = true;
	    selectApplicationSelected = false;
	    authenticateNativeSelected = false;
	    authenticateIsoSelected = false;
	    readDataSelected = false;
	    writeDataSelected = false;
	    closeSessionSelected = false;
	    createApplicationSelected = false;
	    deleteApplicationSelected = false;
	    createStdDataFileSelected = false;
	    deleteFileSelected = false;
	    changeKeySelected = false;
	    getApplicationIDsSelected = false;
	    getFileIDsSelected = false;
	    getKeyVersionSelected = false;
	    getKeySettingsSelected = false;
	    changeKeySettingsSelected = false;
	    getVersionSelected = false;
	    getCardUIDSelected = false;
	    formatPICCSelected = false;
	    getDFNamesSelected = false;
	    freeMemSelected = false;
	    setConfigurationSelected = false;
	    createBkpDataFileSelected = false;
	    getISOFileIDsSelected = false;
	    changeFileSettingsSelected = false;
	    authenticateEV2Selected = false;
	    proximityCheckSelected = false;
	}

	public bool isSamCommandCardApiDesfireGetKeyVersionSelected()
	{
	    return getKeyVersionSelected;
	}
	
	/// <summary>
	/// Selects tag 14. A later call to selectSamCommandCardApiDesfireGetKeySettings would make this
	/// flag false while getKeyVersion keeps val.
	/// </summary>
	public void selectSamCommandCardApiDesfireGetKeyVersion(SamCommandCardApiDesfireGetKeyVersion val)
	{
	    getKeyVersion = val;
	    getKeyVersionSelected = true;
	    selectApplicationSelected = false;
	    authenticateNativeSelected = false;
	    authenticateIsoSelected = false;
	    readDataSelected = false;
	    writeDataSelected = false;
	    closeSessionSelected = false;
	    createApplicationSelected = false;
	    deleteApplicationSelected = false;
	    createStdDataFileSelected = false;
	    deleteFileSelected = false;
	    changeKeySelected = false;
	    getApplicationIDsSelected = false;
	    getFileIDsSelected = false;
	    getFileSettingsSelected = false;
	    getKeySettingsSelected = false;
	    changeKeySettingsSelected = false;
	    getVersionSelected = false;
	    getCardUIDSelected = false;
	    formatPICCSelected = false;
	    getDFNamesSelected = false;
	    freeMemSelected = false;
	    setConfigurationSelected = false;
	    createBkpDataFileSelected = false;
	    getISOFileIDsSelected = false;
	    changeFileSettingsSelected = false;
	    authenticateEV2Selected = false;
	    proximityCheckSelected = false;
	}

	public bool isSamCommandCardApiDesfireGetKeySettingsSelected()
	{
	    return getKeySettingsSelected;
	}
	
	/// <summary>
	/// Selects tag 15 with a NoArgument value. The getKeySettings field is separate from the other
	/// NoArgument fields, so each keeps its own last value.
	/// </summary>
	public void selectSamCommandCardApiDesfireGetKeySettings(NoArgument val)
	{
	    getKeySettings = val;
	    getKeySettingsSelected = true;
	    selectApplicationSelected = false;
	    authenticateNativeSelected = false;
	    authenticateIsoSelected = false;
	    readDataSelected = false;
	    writeDataSelected = false;
	    closeSessionSelected = false;
	    createApplicationSelected = false;
	    deleteApplicationSelected = false;
	    createStdDataFileSelected = false;
	    deleteFileSelected = false;
	    changeKeySelected = false;
	    getApplicationIDsSelected = false;
	    getFileIDsSelected = false;
	    getFileSettingsSelected = false;
	    getKeyVersionSelected = false;
	    changeKeySettingsSelected = false;
	    getVersionSelected = false;
	    getCardUIDSelected = false;
	    formatPICCSelected = false;
	    getDFNamesSelected = false;
	    freeMemSelected = false;
	    setConfigurationSelected = false;
	    createBkpDataFileSelected = false;
	    getISOFileIDsSelected = false;
	    changeFileSettingsSelected = false;
	    authenticateEV2Selected = false;
	    proximityCheckSelected = false;
	}

	public bool isSamCommandCardApiDesfireChangeKeySettingsSelected()
	{
	    return changeKeySettingsSelected;
	}
	
	/// <summary>
	/// Selects tag 16 and clears changeKeySelected among the 27 other flags.
	/// </summary>
	public void selectSamCommandCardApiDesfireChangeKeySettings(SamCommandCardApiDesfireChangeKeySettings val)
	{
	    changeKeySettings = val;
	    changeKeySettingsSelected = true;
	    selectApplicationSelected = false;
	    authenticateNativeSelected = false;
	    authenticateIsoSelected = false;
	    readDataSelected = false;
	    writeDataSelected = false;
	    closeSessionSelected = false;
	    createApplicationSelected = false;
	    deleteApplicationSelected = false;
	    createStdDataFileSelected = false;
	    deleteFileSelected = false;
	    changeKeySelected = false;
	    getApplicationIDsSelected = false;
	    getFileIDsSelected = false;
	    getFileSettingsSelected = false;
	    getKeyVersionSelected = false;
	    getKeySettingsSelected = false;
	    getVersionSelected = false;
	    getCardUIDSelected = false;
	    formatPICCSelected = false;
	    getDFNamesSelected = false;
	    freeMemSelected = false;
	    setConfigurationSelected = false;
	    createBkpDataFileSelected = false;
	    getISOFileIDsSelected = false;
	    changeFileSettingsSelected = false;
	    authenticateEV2Selected = false;
	    proximityCheckSelected = false;
	}

	public bool isSamCommandCardApiDesfireGetVersionSelected()
	{
	    return getVersionSelected;
	}
	
	/// <summary>
	/// Selects tag 17. It clears every other NoArgument flag too, so a NoArgument alternative's
	/// flag is never left true by the previous selection.
	/// </summary>
	public void selectSamCommandCardApiDesfireGetVersion(NoArgument val)
	{
	    getVersion = val;
	    getVersionSelected = true;
	    selectApplicationSelected = false;
	    authenticateNativeSelected = false;
	    authenticateIsoSelected = false;
	    readDataSelected = false;
	    writeDataSelected = false;
	    closeSessionSelected = false;
	    createApplicationSelected = false;
	    deleteApplicationSelected = false;
	    createStdDataFileSelected = false;
	    deleteFileSelected = false;
	    changeKeySelected = false;
	    getApplicationIDsSelected = false;
	    getFileIDsSelected = false;
	    getFileSettingsSelected = false;
	    getKeyVersionSelected = false;
	    getKeySettingsSelected = false;
	    changeKeySettingsSelected = false;
	    getCardUIDSelected = false;
	    formatPICCSelected = false;
	    getDFNamesSelected = false;
	    freeMemSelected = false;
	    setConfigurationSelected = false;
	    createBkpDataFileSelected = false;
	    getISOFileIDsSelected = false;
	    changeFileSettingsSelected = false;
	    authenticateEV2Selected = false;
	    proximityCheckSelected = false;
	}

	public bool isSamCommandCardApiDesfireGetCardUIDSelected()
	{
	    return getCardUIDSelected;
	}
	
	/// <summary>
	/// Selects tag 18, storing val in getCardUID.
	/// </summary>
	public void selectSamCommandCardApiDesfireGetCardUID(NoArgument val)
	{
	    getCardUID = val;
	    getCardUIDSelected = true;
	    selectApplicationSelected = false;
	    authenticateNativeSelected = false;
	    authenticateIsoSelected = false;
	    readDataSelected = false;
	    writeDataSelected = false;
	    closeSessionSelected = false;
	    createApplicationSelected = false;
	    deleteApplicationSelected = false;
	    createStdDataFileSelected = false;
	    deleteFileSelected = false;
	    changeKeySelected = false;
	    getApplicationIDsSelected = false;
	    getFileIDsSelected = false;
	    getFileSettingsSelected = false;
	    getKeyVersionSelected = false;
	    getKeySettingsSelected = false;
	    changeKeySettingsSelected = false;
	    getVersionSelected = false;
	    formatPICCSelected = false;
	    getDFNamesSelected = false;
	    freeMemSelected = false;
	    setConfigurationSelected = false;
	    createBkpDataFileSelected = false;
	    getISOFileIDsSelected = false;
	    changeFileSettingsSelected = false;
	    authenticateEV2Selected = false;
	    proximityCheckSelected = false;
	}

	public bool isSamCommandCardApiDesfireFormatPICCSelected()
	{
	    return formatPICCSelected;
	}
	
	/// <summary>
	/// Selects tag 19. Like the other select methods, it does no validation of val.
	/// </summary>
	public void selectSamCommandCardApiDesfireFormatPICC(NoArgument val)
	{
	    formatPICC = val;
	    formatPICCSelected = true;
	    selectApplicationSelected = false;
	    authenticateNativeSelected = false;
	    authenticateIsoSelected = false;
	    readDataSelected = false;
	    writeDataSelected = false;
	    closeSessionSelected = false;
	    createApplicationSelected = false;
	    deleteApplicationSelected = false;
	    createStdDataFileSelected = false;
	    deleteFileSelected = false;
	    changeKeySelected = false;
	    getApplicationIDsSelected = false;
	    getFileIDsSelected = false;
	    getFileSettingsSelected = false;
	    getKeyVersionSelected = false;
	    getKeySettingsSelected = false;
	    changeKeySettingsSelected = false;
	    getVersionSelected = false;
	    getCardUIDSelected = false;
	    getDFNamesSelected = false;
	    freeMemSelected = false;
	    setConfigurationSelected = false;
	    createBkpDataFileSelected = false;
	    getISOFileIDsSelected = false;
	    changeFileSettingsSelected = false;
	    authenticateEV2Selected = false;
	    proximityCheckSelected = false;
	}

	public bool isSamCommandCardApiDesfireGetDFNamesSelected()
	{
	    return getDFNamesSelected;
	}
	
	/// <summary>
	/// Selects tag 20, storing val in getDFNames and clearing the other 27 flags.
	/// </summary>
	public void selectSamCommandCardApiDesfireGetDFNames(NoArgument val)
	{
	    getDFNames = val;
	    getDFNamesSelected = true;
	    selectApplicationSelected = false;
	    authenticateNativeSelected = false;
	    authenticateIsoSelected = false;
	    readDataSelected = false;
	    writeDataSelected = false;
	    closeSessionSelected = false;
	    createApplicationSelected = false;
	    deleteApplicationSelected = false;
	    createStdDataFileSelected = false;
	    deleteFileSelected = false;
	    changeKeySelected = false;
	    getApplicationIDsSelected = false;
	    getFileIDsSelected = false;
	    getFileSettingsSelected = false;
	    getKeyVersionSelected = false;
	    getKeySettingsSelected = false;
	    changeKeySettingsSelected = false;
	    getVersionSelected = false;
	    getCardUIDSelected = false;
	    formatPICCSelected = false;
	    freeMemSelected = false;
	    setConfigurationSelected = false;
	    createBkpDataFileSelected = false;
	    getISOFileIDsSelected = false;
	    changeFileSettingsSelected = false;
	    authenticateEV2Selected = false;
	    proximityCheckSelected = false;
	}

	public bool isSamCommandCardApiDesfireFreeMemSelected()
	{
	    return freeMemSelected;
	}
	
	/// <summary>
	/// Selects tag 21, the end of the NoArgument run from tag 17.
	/// </summary>
	public void selectSamCommandCardApiDesfireFreeMem(NoArgument val)
	{
	    freeMem = val;
	    freeMemSelected = true;
	    selectApplicationSelected = false;
	    authenticateNativeSelected = false;
	    authenticateIsoSelected = false;
	    readDataSelected = false;
	    writeDataSelected = false;
	    closeSessionSelected = false;
	    createApplicationSelected = false;
	    deleteApplicationSelected = false;
	    createStdDataFileSelected = false;
	    deleteFileSelected = false;
	    changeKeySelected = false;
	    getApplicationIDsSelected = false;
	    getFileIDsSelected = false;
	    getFileSettingsSelected = false;
	    getKeyVersionSelected = false;
	    getKeySettingsSelected = false;
	    changeKeySettingsSelected = false;
	    getVersionSelected = false;
	    getCardUIDSelected = false;
	    formatPICCSelected = false;
	    getDFNamesSelected = false;
	    setConfigurationSelected = false;
	    createBkpDataFileSelected = false;
	    getISOFileIDsSelected = false;
	    changeFileSettingsSelected = false;
	    authenticateEV2Selected = false;
	    proximityCheckSelected = false;
	}

	public bool isSamCommandCardApiDesfireSetConfigurationSelected()
	{
	    return setConfigurationSelected;
	}
	
	/// <summary>
	/// Selects tag 22, with setConfiguration holding the payload.
	/// </summary>
	public void selectSamCommandCardApiDesfireSetConfiguration(SamCommandCardApiDesfireSetConfiguration val)
	{
	    setConfiguration = val;
	    setConfigurationSelected = true;
	    selectApplicationSelected = false;
	    authenticateNativeSelected = false;
	    authenticateIsoSelected = false;
	    readDataSelected = false;
	    writeDataSelected = false;
	    closeSessionSelected = false;
	    createApplicationSelected = false;
	    deleteApplicationSelected = false;
	    createStdDataFileSelected = false;
	    deleteFileSelected = false;
	    changeKeySelected = false;
	    getApplicationIDsSelected = false;
	    getFileIDsSelected = false;
	    getFileSettingsSelected = false;
	    getKeyVersionSelected = false;
	    getKeySettingsSelected = false;
	    changeKeySettingsSelected = false;
	    getVersionSelected = false;
	    getCardUIDSelected = false;
	    formatPICCSelected = false;
	    getDFNamesSelected = false;
	    freeMemSelected = false;
	    createBkpDataFileSelected = false;
	    getISOFileIDsSelected = false;
	    changeFileSettingsSelected = false;
	    authenticateEV2Selected = false;
	    proximityCheckSelected = false;
	}

	public bool isSamCommandCardApiDesfireCreateBkpDataFileSelected()
	{
	    return createBkpDataFileSelected;
	}
	
	/// <summary>
	/// Selects tag 23 and clears createStdDataFileSelected. For example, after
	/// selectSamCommandCardApiDesfireCreateStdDataFile(p) then this call with p, both fields
	/// reference p, but only tag 23 is flagged.
	/// </summary>
	public void selectSamCommandCardApiDesfireCreateBkpDataFile(SamCommandCardApiDesfireCreateStdDataFile val)
	{
	    createBkpDataFile = val;
	    createBkpDataFileSelected = true;
	    selectApplicationSelected = false;
	    authenticateNativeSelected = false;
	    authenticateIsoSelected = false;
	    readDataSelected = false;
	    writeDataSelected = false;
	    closeSessionSelected = false;
	    createApplicationSelected = false;
	    deleteApplicationSelected = false;
	    createStdDataFileSelected = false;
	    deleteFileSelected = false;
	    changeKeySelected = false;
	    getApplicationIDsSelected = false;
	    getFileIDsSelected = false;
	    getFileSettingsSelected = false;
	    getKeyVersionSelected = false;
	    getKeySettingsSelected = false;
	    changeKeySettingsSelected = false;
	    getVersionSelected = false;
	    getCardUIDSelected = false;
	    formatPICCSelected = false;
	    getDFNamesSelected = false;
	    freeMemSelected = false;
	    setConfigurationSelected = false;
	    getISOFileIDsSelected = false;
	    changeFileSettingsSelected = false;
	    authenticateEV2Selected = false;
	    proximityCheckSelected = false;
	}

	public bool isSamCommandCardApiDesfireGetISOFileIDsSelected()
	{
	    return getISOFileIDsSelected;
	}
	
	/// <summary>
	/// Selects tag 24 and clears getFileIDsSelected, so at most one of the two NoArgument file-ID
	/// commands is current.
	/// </summary>
	public void selectSamCommandCardApiDesfireGetISOFileIDs(NoArgument val)
	{
	    getISOFileIDs = val;
	    getISOFileIDsSelected = true;
	    selectApplicationSelected = false;
	    authenticateNativeSelected = false;
	    authenticateIsoSelected = false;
	    readDataSelected = false;
	    writeDataSelected = false;
	    closeSessionSelected = false;
	    createApplicationSelected = false;
	    deleteApplicationSelected = false;
	    createStdDataFileSelected = false;
	    deleteFileSelected = false;
	    changeKeySelected = false;
	    getApplicationIDsSelected = false;
	    getFileIDsSelected = false;
	    getFileSettingsSelected = false;
	    getKeyVersionSelected = false;
	    getKeySettingsSelected = false;
	    changeKeySettingsSelected = false;
	    getVersionSelected = false;
	    getCardUIDSelected = false;
	    formatPICCSelected = false;
	    getDFNamesSelected = false;
	    freeMemSelected = false;
	    setConfigurationSelected = false;
	    createBkpDataFileSelected = false;
	    changeFileSettingsSelected = false;
	    authenticateEV2Selected = false;
	    proximityCheckSelected = false;
	}

	public bool isSamCommandCardApiDesfireChangeFileSettingsSelected()
	{
	    return changeFileSettingsSelected;
	}
	
	/// <summary>
	/// Selects tag 25 and clears getFileSettingsSelected among the others.
	/// </summary>
	public void selectSamCommandCardApiDesfireChangeFileSettings(SamCommandCardApiDesfireChangeFileSettings val)
	{
	    changeFileSettings = val;
	    changeFileSettingsSelected = true;
	    selectApplicationSelected = false;
	    authenticateNativeSelected = false;
	    authenticateIsoSelected = false;
	    readDataSelected = false;
	    writeDataSelected = false;
	    closeSessionSelected = false;
	    createApplicationSelected = false;
	    deleteApplicationSelected = false;
	    createStdDataFileSelected = false;
	    deleteFileSelected = false;
	    changeKeySelected = false;
	    getApplicationIDsSelected = false;
	    getFileIDsSelected = false;
	    getFileSettingsSelected = false;
	    getKeyVersionSelected = false;
	    getKeySettingsSelected = false;
	    changeKeySettingsSelected = false;
	    getVersionSelected = false;
	    getCardUIDSelected = false;
	    formatPICCSelected = false;
	    getDFNamesSelected = false;
	    freeMemSelected = false;
	    setConfigurationSelected = false;
	    createBkpDataFileSelected = false;
	    getISOFileIDsSelected = false;
	    authenticateEV2Selected = false;
	    proximityCheckSelected = false;
	}

	public bool isSamCommandCardApiDesfireAuthenticateEV2Selected()
	{
	    return authenticateEV2Selected;
	}
	
	/// <summary>
	/// Selects tag 26 and clears authenticateNativeSelected and authenticateIsoSelected, so only
	/// one authentication alternative is ever flagged.
	/// </summary>
	public void selectSamCommandCardApiDesfireAuthenticateEV2(SamCommandCardApiDesfireAuthenticateEV2 val)
	{
	    authenticateEV2 = val;
	    authenticateEV2Selected = true;
	    selectApplicationSelected = false;
	    authenticateNativeSelected = false;
	    authenticateIsoSelected = false;
	    readDataSelected = false;
	    writeDataSelected = false;
	    closeSessionSelected = false;
	    createApplicationSelected = false;
	    deleteApplicationSelected = false;
	    createStdDataFileSelected = false;
	    deleteFileSelected = false;
	    changeKeySelected = false;
	    getApplicationIDsSelected = false;
	    getFileIDsSelected = false;
	    getFileSettingsSelected = false;
	    getKeyVersionSelected = false;
	    getKeySettingsSelected = false;
	    changeKeySettingsSelected = false;
	    getVersionSelected = false;
	    getCardUIDSelected = false;
	    formatPICCSelected = false;
	    getDFNamesSelected = false;
	    freeMemSelected = false;
	    setConfigurationSelected = false;
	    createBkpDataFileSelected = false;
	    getISOFileIDsSelected = false;
	    changeFileSettingsSelected = false;
	    proximityCheckSelected = false;
	}

	public bool isSamCommandCardApiDesfireProximityCheckSelected()
	{
	    return proximityCheckSelected;
	}
	
	/// <summary>
	/// Selects tag 27, the last alternative. Its clearing list names the other 27 flags and omits
	/// proximityCheckSelected, which it sets to true instead.
	/// </summary>
	public void selectSamCommandCardApiDesfireProximityCheck(SamCommandCardApiDesfireProximityCheck val)
	{
	    proximityCheck = val;
	    proximityCheckSelected = true;
	    selectApplicationSelected = false;
	    authenticateNativeSelected = false;
	    authenticateIsoSelected = false;
	    readDataSelected = false;
	    writeDataSelected = false;
	    closeSessionSelected = false;
	    createApplicationSelected = false;
	    deleteApplicationSelected = false;
	    createStdDataFileSelected = false;
	    deleteFileSelected = false;
	    changeKeySelected = false;
	    getApplicationIDsSelected = false;
	    getFileIDsSelected = false;
	    getFileSettingsSelected = false;
	    getKeyVersionSelected = false;
	    getKeySettingsSelected = false;
	    changeKeySettingsSelected = false;
	    getVersionSelected = false;
	    getCardUIDSelected = false;
	    formatPICCSelected = false;
	    getDFNamesSelected = false;
	    freeMemSelected = false;
	    setConfigurationSelected = false;
	    createBkpDataFileSelected = false;
	    getISOFileIDsSelected = false;
	    changeFileSettingsSelected = false;
	    authenticateEV2Selected = false;
	}
	
	/// <summary>
	/// Does nothing, so calling it changes no field or flag. An instance stays with no alternative
	/// selected until a select method or setter runs.
	/// </summary>
	public void initWithDefaults()
	{
	}
	
	/// <summary>
	/// Returns the single static metadata object. Every instance of this class hands back the same
	/// reference.
	/// </summary>
	public IASN1PreparedElementData PreparedData
	{
	    get
	    {
	        return preparedData;
	    }
	}
    }
}
