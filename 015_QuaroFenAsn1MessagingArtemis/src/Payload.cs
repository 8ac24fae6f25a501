/*
 * Holds one message payload as an ASN.1 CHOICE among 36 context-tagged alternatives, ranging from
 * the command groups to Response and ErrorResponse. Each alternative is a value field paired with
 * a boolean flag. Each select method stores its argument, sets its own flag and clears the other
 * 35, so at most one flag is true at a time. Property setters call the matching select method,
 * getters read the value field directly, and the is...Selected methods report the flags. A new
 * instance has no alternative chosen, and every instance returns the same static prepared metadata
 * through PreparedData.
 */
using BigInt = System.Numerics.BigInteger;
using org.bn;
using org.bn.coders;
using org.bn.attributes;
using org.bn.attributes.constraints;
using org.bn.types;
using QuaroFen.Asn1.Messaging.Artemis;

namespace QuaroFen.Asn1.Messaging.Artemis {
/// <summary>
/// The ASN1Choice attribute gives this type the ASN.1 name Payload for the coder library.
/// ASN1PreparedElement pairs with the IASN1PreparedElement interface, whose PreparedData member
/// returns metadata built once for the type. Which alternative a Payload carries is expressed only
/// through the _selected flags, not by which value fields happen to be non-null.
/// </summary>
[ASN1Choice(Name = "Payload")]
[ASN1PreparedElement]
public class Payload : IASN1PreparedElement
{
	/// <summary>
	/// Each alternative is a value field followed by a _selected flag. Choosing another alternative
	/// clears this flag but leaves samCommand_ holding its object, so after a later select call the
	/// field can be non-null while isSamCommandSelected returns false. Read the flag, not the
	/// field, to learn what is active.
	/// </summary>
	private SAMCommand samCommand_;
	/// <summary>
	/// Starts false, as bool fields default to false. Only selectSamCommand sets it to true,
	/// whether called directly or through the SamCommand setter; each other select method sets it
	/// back to false.
	/// </summary>
	private bool samCommand_selected;
	private HFCommand hfCommand_;
	private bool hfCommand_selected;
	private ContactCommand contactCommand_;
	private bool contactCommand_selected;
	private WiegandCommand wiegandCommand_;
	private bool wiegandCommand_selected;
	private ClockAndDataCommand clockAndDataCommand_;
	private bool clockAndDataCommand_selected;
	private CoreCommand coreCommand_;
	private bool coreCommand_selected;
	private HwIoCommand hwioCommand_;
	private bool hwioCommand_selected;
	private LFCommand lfCommand_;
	private bool lfCommand_selected;
	private SerialModuleCommand serialModuleCommand_;
	private bool serialModuleCommand_selected;
	private CreoIpcCommand creoIpcCommand_;
	private bool creoIpcCommand_selected;
	/// <summary>
	/// i2cCommand_ and i2cPeripheralRawCommand_ further down are separate alternatives with
	/// different types and different tags (10 and 25), so they never share a flag.
	/// </summary>
	private I2CCommand i2cCommand_;
	private bool i2cCommand_selected;
	private SdrCommand sdrCommand_;
	private bool sdrCommand_selected;
	private KeypadCommand keypadCommand_;
	private bool keypadCommand_selected;
	private FircomCommand fircomCommand_;
	private bool fircomCommand_selected;
	/// <summary>
	/// sideCarCommand_ (tag 14) and sidecarDiscoveryCommand_ (tag 36) are distinct alternatives
	/// despite the similar names; selecting either clears the other's flag.
	/// </summary>
	private SideCarCommand sideCarCommand_;
	private bool sideCarCommand_selected;
	private LcdCommand lcdCommand_;
	private bool lcdCommand_selected;
	private MagStripeCommand magStripeCommand_;
	private bool magStripeCommand_selected;
	private TempSensorCommand tempSensorCommand_;
	private bool tempSensorCommand_selected;
	private BioCommand bioCommand_;
	private bool bioCommand_selected;
	private BioApiCommand bioApiCommand_;
	private bool bioApiCommand_selected;
	private BLEModuleCommand bleModuleCommand_;
	private bool bleModuleCommand_selected;
	private UHFModuleCommand uhfModuleCommand_;
	private bool uhfModuleCommand_selected;
	private OsdpModuleCommand osdpModuleCommand_;
	private bool osdpModuleCommand_selected;
	private OEMPingerCommand oemPingerCommand_;
	private bool oemPingerCommand_selected;
	private I2CPeripheralRawCommand i2cPeripheralRawCommand_;
	private bool i2cPeripheralRawCommand_selected;
	private SoundModuleCommand soundModuleCommand_;
	private bool soundModuleCommand_selected;
	/// <summary>
	/// The rfu alternative holds a NoArgument value rather than a command type. Like the others, it
	/// counts as chosen only while rfu_selected is true.
	/// </summary>
	private NoArgument rfu_;
	private bool rfu_selected;
	private DebugCommand debugCommand_;
	private bool debugCommand_selected;
	/// <summary>
	/// response_ and errorResponse_ belong to the same choice as the command alternatives. Through
	/// the select methods a Payload therefore carries a command, a Response or an ErrorResponse,
	/// never two at once.
	/// </summary>
	private Response response_;
	private bool response_selected;
	private ErrorResponse errorResponse_;
	private bool errorResponse_selected;
	private Clrc663Command clrc663Command_;
	private bool clrc663Command_selected;
	private BLESeosTestCardCommand bleSeosTestCardCommand_;
	private bool bleSeosTestCardCommand_selected;
	private UpgradeCommand upgradeCommand_;
	private bool upgradeCommand_selected;
	/// <summary>
	/// The stored type here is UwbExpansionIfRq, while the property and select method use the name
	/// UwbExpansionCommand.
	/// </summary>
	private UwbExpansionIfRq uwbExpansionCommand_;
	private bool uwbExpansionCommand_selected;
	private DataLoggingCommand dataLoggingCommand_;
	private bool dataLoggingCommand_selected;
	private SidecarDiscoveryCommand sidecarDiscoveryCommand_;
	private bool sidecarDiscoveryCommand_selected;
	/// <summary>
	/// Leaves every value field null and every flag false, so each is...Selected method returns
	/// false until a select method or property setter runs.
	/// </summary>
	public Payload()
	{
	}
	/// <summary>
	/// Built once when the class is initialized, by asking the CoderFactory singleton for prepared
	/// element data for typeof(Payload). All instances share this one object, and nothing in this
	/// class writes to it after initialization.
	/// </summary>
	private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(Payload));
	/// <summary>
	/// Every alternative is declared not optional, with an explicit context tag and no default
	/// value. Here the tag is 0, and the tags rise by one per property in declaration order. The
	/// Name string gives the element's ASN.1 name, which differs from the C# property name only in
	/// its first letter.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 0, HasTag = true, Name = "samCommand", HasDefaultValue = false)]
	public SAMCommand SamCommand
	{
		get
		{
			// Returns the stored field whether or not samCommand is the active alternative. After
			// selectHfCommand, the old SAMCommand object is still returned here.
			return samCommand_;
		}
		set
		{
			// Assignment goes through selectSamCommand, so setting this property also deselects
			// whatever alternative was chosen before, even when the assigned value is null.
			selectSamCommand(value);
		}

	}

	/// <summary>
	/// Tag 1 alternative. Reading HfCommand does not check hfCommand_selected, so test
	/// isHfCommandSelected first.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 1, HasTag = true, Name = "hfCommand", HasDefaultValue = false)]
	public HFCommand HfCommand
	{
		get
		{
			return hfCommand_;
		}
		set
		{
			// Example: after SamCommand = a and then HfCommand = b, isSamCommandSelected is false
			// and isHfCommandSelected is true, while SamCommand still returns a.
			selectHfCommand(value);
		}

	}

	[ASN1Element(IsOptional = false, Tag = 2, HasTag = true, Name = "contactCommand", HasDefaultValue = false)]
	public ContactCommand ContactCommand
	{
		get
		{
			// May return a value from an earlier selection, or null if contactCommand was never
			// set; the getter never consults the flag.
			return contactCommand_;
		}
		set
		{
			// Setting ContactCommand twice keeps tag 2 selected and replaces only the stored
			// object.
			selectContactCommand(value);
		}

	}

	/// <summary>
	/// Tag 3 alternative. The setter below is the only property path that raises
	/// wiegandCommand_selected.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 3, HasTag = true, Name = "wiegandCommand", HasDefaultValue = false)]
	public WiegandCommand WiegandCommand
	{
		get
		{
			return wiegandCommand_;
		}
		set
		{
			selectWiegandCommand(value);
		}

	}

	/// <summary>
	/// Tag 4 alternative; its getter and setter follow the same read-field, select-on-write pattern
	/// as every other property.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 4, HasTag = true, Name = "clockAndDataCommand", HasDefaultValue = false)]
	public ClockAndDataCommand ClockAndDataCommand
	{
		get
		{
			return clockAndDataCommand_;
		}
		set
		{
			selectClockAndDataCommand(value);
		}

	}

	[ASN1Element(IsOptional = false, Tag = 5, HasTag = true, Name = "coreCommand", HasDefaultValue = false)]
	public CoreCommand CoreCommand
	{
		get
		{
			return coreCommand_;
		}
		set
		{
			// Assigning CoreCommand, tag 5, displaces any earlier choice, including a Response or
			// ErrorResponse.
			selectCoreCommand(value);
		}

	}

	/// <summary>
	/// Tag 6. The property is named HwioCommand but its type is HwIoCommand; both name forms refer
	/// to the same alternative, stored in hwioCommand_.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 6, HasTag = true, Name = "hwioCommand", HasDefaultValue = false)]
	public HwIoCommand HwioCommand
	{
		get
		{
			return hwioCommand_;
		}
		set
		{
			selectHwioCommand(value);
		}

	}

	[ASN1Element(IsOptional = false, Tag = 7, HasTag = true, Name = "lfCommand", HasDefaultValue = false)]
	public LFCommand LfCommand
	{
		get
		{
			return lfCommand_;
		}
		set
		{
			// Switches the choice to tag 7. Reading HfCommand afterwards still returns whatever
			// was last stored there.
			selectLfCommand(value);
		}

	}

	/// <summary>
	/// Tag 8 alternative, with the same non-optional, explicitly tagged declaration as the rest.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 8, HasTag = true, Name = "serialModuleCommand", HasDefaultValue = false)]
	public SerialModuleCommand SerialModuleCommand
	{
		get
		{
			return serialModuleCommand_;
		}
		set
		{
			selectSerialModuleCommand(value);
		}

	}

	[ASN1Element(IsOptional = false, Tag = 9, HasTag = true, Name = "creoIpcCommand", HasDefaultValue = false)]
	public CreoIpcCommand CreoIpcCommand
	{
		get
		{
			return creoIpcCommand_;
		}
		set
		{
			selectCreoIpcCommand(value);
		}

	}

	/// <summary>
	/// Tag 10. Not to be confused with I2cPeripheralRawCommand at tag 25.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 10, HasTag = true, Name = "i2cCommand", HasDefaultValue = false)]
	public I2CCommand I2cCommand
	{
		get
		{
			return i2cCommand_;
		}
		set
		{
			selectI2cCommand(value);
		}

	}

	/// <summary>
	/// Tag 11 alternative.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 11, HasTag = true, Name = "sdrCommand", HasDefaultValue = false)]
	public SdrCommand SdrCommand
	{
		get
		{
			return sdrCommand_;
		}
		set
		{
			selectSdrCommand(value);
		}

	}

	/// <summary>
	/// Tag 12 alternative.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 12, HasTag = true, Name = "keypadCommand", HasDefaultValue = false)]
	public KeypadCommand KeypadCommand
	{
		get
		{
			return keypadCommand_;
		}
		set
		{
			selectKeypadCommand(value);
		}

	}

	/// <summary>
	/// Tag 13 alternative.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 13, HasTag = true, Name = "fircomCommand", HasDefaultValue = false)]
	public FircomCommand FircomCommand
	{
		get
		{
			return fircomCommand_;
		}
		set
		{
			selectFircomCommand(value);
		}

	}

	/// <summary>
	/// Tag 14. SidecarDiscoveryCommand at tag 36 is a different alternative with a different type.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 14, HasTag = true, Name = "sideCarCommand", HasDefaultValue = false)]
	public SideCarCommand SideCarCommand
	{
		get
		{
			return sideCarCommand_;
		}
		set
		{
			selectSideCarCommand(value);
		}

	}

	/// <summary>
	/// Tag 15 alternative.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 15, HasTag = true, Name = "lcdCommand", HasDefaultValue = false)]
	public LcdCommand LcdCommand
	{
		get
		{
			return lcdCommand_;
		}
		set
		{
			selectLcdCommand(value);
		}

	}

	/// <summary>
	/// Tag 16 alternative.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 16, HasTag = true, Name = "magStripeCommand", HasDefaultValue = false)]
	public MagStripeCommand MagStripeCommand
	{
		get
		{
			return magStripeCommand_;
		}
		set
		{
			selectMagStripeCommand(value);
		}

	}

	/// <summary>
	/// Tag 17 alternative.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 17, HasTag = true, Name = "tempSensorCommand", HasDefaultValue = false)]
	public TempSensorCommand TempSensorCommand
	{
		get
		{
			return tempSensorCommand_;
		}
		set
		{
			selectTempSensorCommand(value);
		}

	}

	/// <summary>
	/// Tag 18. BioApiCommand at tag 19 is separate, so the two cannot both be selected.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 18, HasTag = true, Name = "bioCommand", HasDefaultValue = false)]
	public BioCommand BioCommand
	{
		get
		{
			return bioCommand_;
		}
		set
		{
			selectBioCommand(value);
		}

	}

	/// <summary>
	/// Tag 19, the last of the unbroken run from 0 to 19.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 19, HasTag = true, Name = "bioApiCommand", HasDefaultValue = false)]
	public BioApiCommand BioApiCommand
	{
		get
		{
			return bioApiCommand_;
		}
		set
		{
			selectBioApiCommand(value);
		}

	}

	/// <summary>
	/// Tag 21. No property in this class uses tag 20, so the numbering jumps from 19 to 21 here and
	/// then stays contiguous up to 36.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 21, HasTag = true, Name = "bleModuleCommand", HasDefaultValue = false)]
	public BLEModuleCommand BleModuleCommand
	{
		get
		{
			return bleModuleCommand_;
		}
		set
		{
			selectBleModuleCommand(value);
		}

	}

	/// <summary>
	/// Tag 22 alternative.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 22, HasTag = true, Name = "uhfModuleCommand", HasDefaultValue = false)]
	public UHFModuleCommand UhfModuleCommand
	{
		get
		{
			return uhfModuleCommand_;
		}
		set
		{
			selectUhfModuleCommand(value);
		}

	}

	/// <summary>
	/// Tag 23 alternative.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 23, HasTag = true, Name = "osdpModuleCommand", HasDefaultValue = false)]
	public OsdpModuleCommand OsdpModuleCommand
	{
		get
		{
			return osdpModuleCommand_;
		}
		set
		{
			selectOsdpModuleCommand(value);
		}

	}

	/// <summary>
	/// Tag 24 alternative.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 24, HasTag = true, Name = "oemPingerCommand", HasDefaultValue = false)]
	public OEMPingerCommand OemPingerCommand
	{
		get
		{
			return oemPingerCommand_;
		}
		set
		{
			selectOemPingerCommand(value);
		}

	}

	/// <summary>
	/// Tag 25. Distinct from I2cCommand at tag 10.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 25, HasTag = true, Name = "i2cPeripheralRawCommand", HasDefaultValue = false)]
	public I2CPeripheralRawCommand I2cPeripheralRawCommand
	{
		get
		{
			return i2cPeripheralRawCommand_;
		}
		set
		{
			selectI2cPeripheralRawCommand(value);
		}

	}

	/// <summary>
	/// Tag 26 alternative.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 26, HasTag = true, Name = "soundModuleCommand", HasDefaultValue = false)]
	public SoundModuleCommand SoundModuleCommand
	{
		get
		{
			return soundModuleCommand_;
		}
		set
		{
			selectSoundModuleCommand(value);
		}

	}

	/// <summary>
	/// Tag 27. Its value type is NoArgument, yet selecting it follows the same flag rules as every
	/// command alternative.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 27, HasTag = true, Name = "rfu", HasDefaultValue = false)]
	public NoArgument Rfu
	{
		get
		{
			return rfu_;
		}
		set
		{
			// Selecting Rfu still requires passing a NoArgument value, or null, through the setter
			// or selectRfu.
			selectRfu(value);
		}

	}

	/// <summary>
	/// Tag 28 alternative.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 28, HasTag = true, Name = "debugCommand", HasDefaultValue = false)]
	public DebugCommand DebugCommand
	{
		get
		{
			return debugCommand_;
		}
		set
		{
			selectDebugCommand(value);
		}

	}

	/// <summary>
	/// Tag 29. Response shares the choice with the commands, so assigning it deselects any command
	/// held by this Payload.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 29, HasTag = true, Name = "response", HasDefaultValue = false)]
	public Response Response
	{
		get
		{
			return response_;
		}
		set
		{
			selectResponse(value);
		}

	}

	/// <summary>
	/// Tag 30. Assigning ErrorResponse likewise clears response_selected.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 30, HasTag = true, Name = "errorResponse", HasDefaultValue = false)]
	public ErrorResponse ErrorResponse
	{
		get
		{
			return errorResponse_;
		}
		set
		{
			selectErrorResponse(value);
		}

	}

	/// <summary>
	/// Tag 31 alternative.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 31, HasTag = true, Name = "clrc663Command", HasDefaultValue = false)]
	public Clrc663Command Clrc663Command
	{
		get
		{
			return clrc663Command_;
		}
		set
		{
			selectClrc663Command(value);
		}

	}

	/// <summary>
	/// Tag 32 alternative.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 32, HasTag = true, Name = "bleSeosTestCardCommand", HasDefaultValue = false)]
	public BLESeosTestCardCommand BleSeosTestCardCommand
	{
		get
		{
			return bleSeosTestCardCommand_;
		}
		set
		{
			selectBleSeosTestCardCommand(value);
		}

	}

	/// <summary>
	/// Tag 33 alternative.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 33, HasTag = true, Name = "upgradeCommand", HasDefaultValue = false)]
	public UpgradeCommand UpgradeCommand
	{
		get
		{
			return upgradeCommand_;
		}
		set
		{
			selectUpgradeCommand(value);
		}

	}

	/// <summary>
	/// Tag 34. The property is named UwbExpansionCommand but its type is UwbExpansionIfRq.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 34, HasTag = true, Name = "uwbExpansionCommand", HasDefaultValue = false)]
	public UwbExpansionIfRq UwbExpansionCommand
	{
		get
		{
			return uwbExpansionCommand_;
		}
		set
		{
			selectUwbExpansionCommand(value);
		}

	}

	/// <summary>
	/// Tag 35 alternative.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 35, HasTag = true, Name = "dataLoggingCommand", HasDefaultValue = false)]
	public DataLoggingCommand DataLoggingCommand
	{
		get
		{
			return dataLoggingCommand_;
		}
		set
		{
			selectDataLoggingCommand(value);
		}

	}

	/// <summary>
	/// Tag 36, the highest tag in this choice.
	/// </summary>
	[ASN1Element(IsOptional = false, Tag = 36, HasTag = true, Name = "sidecarDiscoveryCommand", HasDefaultValue = false)]
	public SidecarDiscoveryCommand SidecarDiscoveryCommand
	{
		get
		{
			return sidecarDiscoveryCommand_;
		}
		set
		{
			selectSidecarDiscoveryCommand(value);
		}

	}

	/**
* isSeleted method returns true if the element samCommand is selected.
* @return true if the element samCommand is selected.
*/

	public bool isSamCommandSelected()
	{
		// Reflects only the most recent select call: true after selectSamCommand, false after any
		// other select method, and false on a new Payload.
		return samCommand_selected;
	}
	
	/// <summary>
	/// Stores val as the tag 0 alternative, raises its flag and clears the other 35 flags. There is
	/// no null check, so selectSamCommand(null) still marks samCommand as chosen with a null value.
	/// The previously chosen alternative's value field is not reset, only its flag.
	/// </summary>
	public void selectSamCommand(SAMCommand val)
	{
		samCommand_ = val;
		// Setting this flag and clearing the others together keeps at most one flag true. Adding
		// an alternative to the class needs a matching clear line in every select method,
		// otherwise two flags could be true at once.
		samCommand_selected = true;
		hfCommand_selected = false;
		contactCommand_selected = false;
		wiegandCommand_selected = false;
		clockAndDataCommand_selected = false;
		coreCommand_selected = false;
		hwioCommand_selected = false;
		lfCommand_selected = false;
		serialModuleCommand_selected = false;
		creoIpcCommand_selected = false;
		i2cCommand_selected = false;
		sdrCommand_selected = false;
		keypadCommand_selected = false;
		fircomCommand_selected = false;
		sideCarCommand_selected = false;
		lcdCommand_selected = false;
		magStripeCommand_selected = false;
		tempSensorCommand_selected = false;
		bioCommand_selected = false;
		bioApiCommand_selected = false;
		bleModuleCommand_selected = false;
		uhfModuleCommand_selected = false;
		osdpModuleCommand_selected = false;
		oemPingerCommand_selected = false;
		i2cPeripheralRawCommand_selected = false;
		soundModuleCommand_selected = false;
		rfu_selected = false;
		debugCommand_selected = false;
		response_selected = false;
		errorResponse_selected = false;
		clrc663Command_selected = false;
		bleSeosTestCardCommand_selected = false;
		upgradeCommand_selected = false;
		uwbExpansionCommand_selected = false;
		dataLoggingCommand_selected = false;
		sidecarDiscoveryCommand_selected = false;
	}
	/**
* isSeleted method returns true if the element hfCommand is selected.
* @return true if the element hfCommand is selected.
*/

	public bool isHfCommandSelected()
	{
		return hfCommand_selected;
	}
	
	/// <summary>
	/// Tag 1 counterpart of selectSamCommand. On a Payload whose samCommand was selected, this call
	/// leaves samCommand_ holding its object but turns isSamCommandSelected false and
	/// isHfCommandSelected true.
	/// </summary>
	public void selectHfCommand(HFCommand val)
	{
		// Overwrites any earlier HFCommand; the flag assignments that follow do not depend on
		// whether val is null.
		hfCommand_ = val;
		hfCommand_selected = true;
		samCommand_selected = false;
		contactCommand_selected = false;
		wiegandCommand_selected = false;
		clockAndDataCommand_selected = false;
		coreCommand_selected = false;
		hwioCommand_selected = false;
		lfCommand_selected = false;
		serialModuleCommand_selected = false;
		creoIpcCommand_selected = false;
		i2cCommand_selected = false;
		sdrCommand_selected = false;
		keypadCommand_selected = false;
		fircomCommand_selected = false;
		sideCarCommand_selected = false;
		lcdCommand_selected = false;
		magStripeCommand_selected = false;
		tempSensorCommand_selected = false;
		bioCommand_selected = false;
		bioApiCommand_selected = false;
		bleModuleCommand_selected = false;
		uhfModuleCommand_selected = false;
		osdpModuleCommand_selected = false;
		oemPingerCommand_selected = false;
		i2cPeripheralRawCommand_selected = false;
		soundModuleCommand_selected = false;
		rfu_selected = false;
		debugCommand_selected = false;
		response_selected = false;
		errorResponse_selected = false;
		clrc663Command_selected = false;
		bleSeosTestCardCommand_selected = false;
		upgradeCommand_selected = false;
		uwbExpansionCommand_selected = false;
		dataLoggingCommand_selected = false;
		sidecarDiscoveryCommand_selected = false;
	}
	/**
* isSeleted method returns true if the element contactCommand is selected.
* @return true if the element contactCommand is selected.
*/

	public bool isContactCommandSelected()
	{
		return contactCommand_selected;
	}
	
	/// <summary>
	/// Makes tag 2 the active alternative. Calling it again with a second value simply overwrites
	/// contactCommand_, and the flags end as they were after the first call.
	/// </summary>
	public void selectContactCommand(ContactCommand val)
	{
		contactCommand_ = val;
		contactCommand_selected = true;
		samCommand_selected = false;
		hfCommand_selected = false;
		wiegandCommand_selected = false;
		clockAndDataCommand_selected = false;
		coreCommand_selected = false;
		hwioCommand_selected = false;
		lfCommand_selected = false;
		serialModuleCommand_selected = false;
		creoIpcCommand_selected = false;
		i2cCommand_selected = false;
		sdrCommand_selected = false;
		keypadCommand_selected = false;
		fircomCommand_selected = false;
		sideCarCommand_selected = false;
		lcdCommand_selected = false;
		magStripeCommand_selected = false;
		tempSensorCommand_selected = false;
		bioCommand_selected = false;
		bioApiCommand_selected = false;
		bleModuleCommand_selected = false;
		uhfModuleCommand_selected = false;
		osdpModuleCommand_selected = false;
		oemPingerCommand_selected = false;
		i2cPeripheralRawCommand_selected = false;
		soundModuleCommand_selected = false;
		rfu_selected = false;
		debugCommand_selected = false;
		response_selected = false;
		errorResponse_selected = false;
		clrc663Command_selected = false;
		bleSeosTestCardCommand_selected = false;
		upgradeCommand_selected = false;
		uwbExpansionCommand_selected = false;
		dataLoggingCommand_selected = false;
		sidecarDiscoveryCommand_selected = false;
	}
	/**
* isSeleted method returns true if the element wiegandCommand is selected.
* @return true if the element wiegandCommand is selected.
*/

	public bool isWiegandCommandSelected()
	{
		return wiegandCommand_selected;
	}
	
	/// <summary>
	/// Selects tag 3. The clearing list below omits only wiegandCommand_selected, which is set just
	/// above, so after the call exactly one of the 36 flags is true.
	/// </summary>
	public void selectWiegandCommand(WiegandCommand val)
	{
		wiegandCommand_ = val;
		wiegandCommand_selected = true;
		samCommand_selected = false;
		hfCommand_selected = false;
		contactCommand_selected = false;
		clockAndDataCommand_selected = false;
		coreCommand_selected = false;
		hwioCommand_selected = false;
		lfCommand_selected = false;
		serialModuleCommand_selected = false;
		creoIpcCommand_selected = false;
		i2cCommand_selected = false;
		sdrCommand_selected = false;
		keypadCommand_selected = false;
		fircomCommand_selected = false;
		sideCarCommand_selected = false;
		lcdCommand_selected = false;
		magStripeCommand_selected = false;
		tempSensorCommand_selected = false;
		bioCommand_selected = false;
		bioApiCommand_selected = false;
		bleModuleCommand_selected = false;
		uhfModuleCommand_selected = false;
		osdpModuleCommand_selected = false;
		oemPingerCommand_selected = false;
		i2cPeripheralRawCommand_selected = false;
		soundModuleCommand_selected = false;
		rfu_selected = false;
		debugCommand_selected = false;
		response_selected = false;
		errorResponse_selected = false;
		clrc663Command_selected = false;
		bleSeosTestCardCommand_selected = false;
		upgradeCommand_selected = false;
		uwbExpansionCommand_selected = false;
		dataLoggingCommand_selected = false;
		sidecarDiscoveryCommand_selected = false;
	}
	/**
* isSeleted method returns true if the element clockAndDataCommand is selected.
* @return true if the element clockAndDataCommand is selected.
*/

	public bool isClockAndDataCommandSelected()
	{
		return clockAndDataCommand_selected;
	}
	
	/// <summary>
	/// Selects tag 4. The clearing is unconditional, so on a fresh Payload it writes false to 35
	/// flags that were already false, which has no effect.
	/// </summary>
	public void selectClockAndDataCommand(ClockAndDataCommand val)
	{
		clockAndDataCommand_ = val;
		clockAndDataCommand_selected = true;
		samCommand_selected = false;
		hfCommand_selected = false;
		contactCommand_selected = false;
		wiegandCommand_selected = false;
		coreCommand_selected = false;
		hwioCommand_selected = false;
		lfCommand_selected = false;
		serialModuleCommand_selected = false;
		creoIpcCommand_selected = false;
		i2cCommand_selected = false;
		sdrCommand_selected = false;
		keypadCommand_selected = false;
		fircomCommand_selected = false;
		sideCarCommand_selected = false;
		lcdCommand_selected = false;
		magStripeCommand_selected = false;
		tempSensorCommand_selected = false;
		bioCommand_selected = false;
		bioApiCommand_selected = false;
		bleModuleCommand_selected = false;
		uhfModuleCommand_selected = false;
		osdpModuleCommand_selected = false;
		oemPingerCommand_selected = false;
		i2cPeripheralRawCommand_selected = false;
		soundModuleCommand_selected = false;
		rfu_selected = false;
		debugCommand_selected = false;
		response_selected = false;
		errorResponse_selected = false;
		clrc663Command_selected = false;
		bleSeosTestCardCommand_selected = false;
		upgradeCommand_selected = false;
		uwbExpansionCommand_selected = false;
		dataLoggingCommand_selected = false;
		sidecarDiscoveryCommand_selected = false;
	}
	/**
* isSeleted method returns true if the element coreCommand is selected.
* @return true if the element coreCommand is selected.
*/

	public bool isCoreCommandSelected()
	{
		return coreCommand_selected;
	}
	
	/// <summary>
	/// Selects tag 5. Other value fields are left untouched, so a Payload reused for several
	/// messages can still hold objects from earlier selections that are no longer reported as
	/// chosen.
	/// </summary>
	public void selectCoreCommand(CoreCommand val)
	{
		coreCommand_ = val;
		coreCommand_selected = true;
		samCommand_selected = false;
		hfCommand_selected = false;
		contactCommand_selected = false;
		wiegandCommand_selected = false;
		clockAndDataCommand_selected = false;
		hwioCommand_selected = false;
		lfCommand_selected = false;
		serialModuleCommand_selected = false;
		creoIpcCommand_selected = false;
		i2cCommand_selected = false;
		sdrCommand_selected = false;
		keypadCommand_selected = false;
		fircomCommand_selected = false;
		sideCarCommand_selected = false;
		lcdCommand_selected = false;
		magStripeCommand_selected = false;
		tempSensorCommand_selected = false;
		bioCommand_selected = false;
		bioApiCommand_selected = false;
		bleModuleCommand_selected = false;
		uhfModuleCommand_selected = false;
		osdpModuleCommand_selected = false;
		oemPingerCommand_selected = false;
		i2cPeripheralRawCommand_selected = false;
		soundModuleCommand_selected = false;
		rfu_selected = false;
		debugCommand_selected = false;
		response_selected = false;
		errorResponse_selected = false;
		clrc663Command_selected = false;
		bleSeosTestCardCommand_selected = false;
		upgradeCommand_selected = false;
		uwbExpansionCommand_selected = false;
		dataLoggingCommand_selected = false;
		sidecarDiscoveryCommand_selected = false;
	}
	/**
* isSeleted method returns true if the element hwioCommand is selected.
* @return true if the element hwioCommand is selected.
*/

	public bool isHwioCommandSelected()
	{
		return hwioCommand_selected;
	}
	
	/// <summary>
	/// Selects tag 6, storing into hwioCommand_ under the type HwIoCommand. The HwioCommand setter
	/// calls this same method.
	/// </summary>
	public void selectHwioCommand(HwIoCommand val)
	{
		hwioCommand_ = val;
		hwioCommand_selected = true;
		samCommand_selected = false;
		hfCommand_selected = false;
		contactCommand_selected = false;
		wiegandCommand_selected = false;
		clockAndDataCommand_selected = false;
		coreCommand_selected = false;
		lfCommand_selected = false;
		serialModuleCommand_selected = false;
		creoIpcCommand_selected = false;
		i2cCommand_selected = false;
		sdrCommand_selected = false;
		keypadCommand_selected = false;
		fircomCommand_selected = false;
		sideCarCommand_selected = false;
		lcdCommand_selected = false;
		magStripeCommand_selected = false;
		tempSensorCommand_selected = false;
		bioCommand_selected = false;
		bioApiCommand_selected = false;
		bleModuleCommand_selected = false;
		uhfModuleCommand_selected = false;
		osdpModuleCommand_selected = false;
		oemPingerCommand_selected = false;
		i2cPeripheralRawCommand_selected = false;
		soundModuleCommand_selected = false;
		rfu_selected = false;
		debugCommand_selected = false;
		response_selected = false;
		errorResponse_selected = false;
		clrc663Command_selected = false;
		bleSeosTestCardCommand_selected = false;
		upgradeCommand_selected = false;
		uwbExpansionCommand_selected = false;
		dataLoggingCommand_selected = false;
		sidecarDiscoveryCommand_selected = false;
	}
	/**
* isSeleted method returns true if the element lfCommand is selected.
* @return true if the element lfCommand is selected.
*/

	public bool isLfCommandSelected()
	{
		return lfCommand_selected;
	}
	
	/// <summary>
	/// Selects tag 7. A sequence such as selectHfCommand(x) then selectLfCommand(y) ends with only
	/// lfCommand_selected true, while HfCommand still returns x.
	/// </summary>
	public void selectLfCommand(LFCommand val)
	{
		lfCommand_ = val;
		lfCommand_selected = true;
		samCommand_selected = false;
		hfCommand_selected = false;
		contactCommand_selected = false;
		wiegandCommand_selected = false;
		clockAndDataCommand_selected = false;
		coreCommand_selected = false;
		hwioCommand_selected = false;
		serialModuleCommand_selected = false;
		creoIpcCommand_selected = false;
		i2cCommand_selected = false;
		sdrCommand_selected = false;
		keypadCommand_selected = false;
		fircomCommand_selected = false;
		sideCarCommand_selected = false;
		lcdCommand_selected = false;
		magStripeCommand_selected = false;
		tempSensorCommand_selected = false;
		bioCommand_selected = false;
		bioApiCommand_selected = false;
		bleModuleCommand_selected = false;
		uhfModuleCommand_selected = false;
		osdpModuleCommand_selected = false;
		oemPingerCommand_selected = false;
		i2cPeripheralRawCommand_selected = false;
		soundModuleCommand_selected = false;
		rfu_selected = false;
		debugCommand_selected = false;
		response_selected = false;
		errorResponse_selected = false;
		clrc663Command_selected = false;
		bleSeosTestCardCommand_selected = false;
		upgradeCommand_selected = false;
		uwbExpansionCommand_selected = false;
		dataLoggingCommand_selected = false;
		sidecarDiscoveryCommand_selected = false;
	}
	/**
* isSeleted method returns true if the element serialModuleCommand is selected.
* @return true if the element serialModuleCommand is selected.
*/

	public bool isSerialModuleCommandSelected()
	{
		return serialModuleCommand_selected;
	}
	
	/// <summary>
	/// Selects tag 8. It writes serialModuleCommand_ and then the flags, returns nothing, and
	/// performs no validation of val.
	/// </summary>
	public void selectSerialModuleCommand(SerialModuleCommand val)
	{
		serialModuleCommand_ = val;
		serialModuleCommand_selected = true;
		samCommand_selected = false;
		hfCommand_selected = false;
		contactCommand_selected = false;
		wiegandCommand_selected = false;
		clockAndDataCommand_selected = false;
		coreCommand_selected = false;
		hwioCommand_selected = false;
		lfCommand_selected = false;
		creoIpcCommand_selected = false;
		i2cCommand_selected = false;
		sdrCommand_selected = false;
		keypadCommand_selected = false;
		fircomCommand_selected = false;
		sideCarCommand_selected = false;
		lcdCommand_selected = false;
		magStripeCommand_selected = false;
		tempSensorCommand_selected = false;
		bioCommand_selected = false;
		bioApiCommand_selected = false;
		bleModuleCommand_selected = false;
		uhfModuleCommand_selected = false;
		osdpModuleCommand_selected = false;
		oemPingerCommand_selected = false;
		i2cPeripheralRawCommand_selected = false;
		soundModuleCommand_selected = false;
		rfu_selected = false;
		debugCommand_selected = false;
		response_selected = false;
		errorResponse_selected = false;
		clrc663Command_selected = false;
		bleSeosTestCardCommand_selected = false;
		upgradeCommand_selected = false;
		uwbExpansionCommand_selected = false;
		dataLoggingCommand_selected = false;
		sidecarDiscoveryCommand_selected = false;
	}
	/**
* isSeleted method returns true if the element creoIpcCommand is selected.
* @return true if the element creoIpcCommand is selected.
*/

	public bool isCreoIpcCommandSelected()
	{
		return creoIpcCommand_selected;
	}
	
	/// <summary>
	/// Selects tag 9. It changes only this instance's fields; the shared static preparedData is not
	/// touched by any select method.
	/// </summary>
	public void selectCreoIpcCommand(CreoIpcCommand val)
	{
		creoIpcCommand_ = val;
		creoIpcCommand_selected = true;
		samCommand_selected = false;
		hfCommand_selected = false;
		contactCommand_selected = false;
		wiegandCommand_selected = false;
		clockAndDataCommand_selected = false;
		coreCommand_selected = false;
		hwioCommand_selected = false;
		lfCommand_selected = false;
		serialModuleCommand_selected = false;
		i2cCommand_selected = false;
		sdrCommand_selected = false;
		keypadCommand_selected = false;
		fircomCommand_selected = false;
		sideCarCommand_selected = false;
		lcdCommand_selected = false;
		magStripeCommand_selected = false;
		tempSensorCommand_selected = false;
		bioCommand_selected = false;
		bioApiCommand_selected = false;
		bleModuleCommand_selected = false;
		uhfModuleCommand_selected = false;
		osdpModuleCommand_selected = false;
		oemPingerCommand_selected = false;
		i2cPeripheralRawCommand_selected = false;
		soundModuleCommand_selected = false;
		rfu_selected = false;
		debugCommand_selected = false;
		response_selected = false;
		errorResponse_selected = false;
		clrc663Command_selected = false;
		bleSeosTestCardCommand_selected = false;
		upgradeCommand_selected = false;
		uwbExpansionCommand_selected = false;
		dataLoggingCommand_selected = false;
		sidecarDiscoveryCommand_selected = false;
	}
	/**
* isSeleted method returns true if the element i2cCommand is selected.
* @return true if the element i2cCommand is selected.
*/

	public bool isI2cCommandSelected()
	{
		return i2cCommand_selected;
	}
	
	/// <summary>
	/// Selects tag 10. It also clears i2cPeripheralRawCommand_selected (tag 25), a separate
	/// alternative with its own type, so the two are never chosen together.
	/// </summary>
	public void selectI2cCommand(I2CCommand val)
	{
		i2cCommand_ = val;
		i2cCommand_selected = true;
		samCommand_selected = false;
		hfCommand_selected = false;
		contactCommand_selected = false;
		wiegandCommand_selected = false;
		clockAndDataCommand_selected = false;
		coreCommand_selected = false;
		hwioCommand_selected = false;
		lfCommand_selected = false;
		serialModuleCommand_selected = false;
		creoIpcCommand_selected = false;
		sdrCommand_selected = false;
		keypadCommand_selected = false;
		fircomCommand_selected = false;
		sideCarCommand_selected = false;
		lcdCommand_selected = false;
		magStripeCommand_selected = false;
		tempSensorCommand_selected = false;
		bioCommand_selected = false;
		bioApiCommand_selected = false;
		bleModuleCommand_selected = false;
		uhfModuleCommand_selected = false;
		osdpModuleCommand_selected = false;
		oemPingerCommand_selected = false;
		i2cPeripheralRawCommand_selected = false;
		soundModuleCommand_selected = false;
		rfu_selected = false;
		debugCommand_selected = false;
		response_selected = false;
		errorResponse_selected = false;
		clrc663Command_selected = false;
		bleSeosTestCardCommand_selected = false;
		upgradeCommand_selected = false;
		uwbExpansionCommand_selected = false;
		dataLoggingCommand_selected = false;
		sidecarDiscoveryCommand_selected = false;
	}
	/**
* isSeleted method returns true if the element sdrCommand is selected.
* @return true if the element sdrCommand is selected.
*/

	public bool isSdrCommandSelected()
	{
		return sdrCommand_selected;
	}
	
	/// <summary>
	/// Selects tag 11. The flags it clears cover both the command alternatives and the response
	/// alternatives.
	/// </summary>
	public void selectSdrCommand(SdrCommand val)
	{
		sdrCommand_ = val;
		sdrCommand_selected = true;
		samCommand_selected = false;
		hfCommand_selected = false;
		contactCommand_selected = false;
		wiegandCommand_selected = false;
		clockAndDataCommand_selected = false;
		coreCommand_selected = false;
		hwioCommand_selected = false;
		lfCommand_selected = false;
		serialModuleCommand_selected = false;
		creoIpcCommand_selected = false;
		i2cCommand_selected = false;
		keypadCommand_selected = false;
		fircomCommand_selected = false;
		sideCarCommand_selected = false;
		lcdCommand_selected = false;
		magStripeCommand_selected = false;
		tempSensorCommand_selected = false;
		bioCommand_selected = false;
		bioApiCommand_selected = false;
		bleModuleCommand_selected = false;
		uhfModuleCommand_selected = false;
		osdpModuleCommand_selected = false;
		oemPingerCommand_selected = false;
		i2cPeripheralRawCommand_selected = false;
		soundModuleCommand_selected = false;
		rfu_selected = false;
		debugCommand_selected = false;
		response_selected = false;
		errorResponse_selected = false;
		clrc663Command_selected = false;
		bleSeosTestCardCommand_selected = false;
		upgradeCommand_selected = false;
		uwbExpansionCommand_selected = false;
		dataLoggingCommand_selected = false;
		sidecarDiscoveryCommand_selected = false;
	}
	/**
* isSeleted method returns true if the element keypadCommand is selected.
* @return true if the element keypadCommand is selected.
*/

	public bool isKeypadCommandSelected()
	{
		return keypadCommand_selected;
	}
	
	/// <summary>
	/// Selects tag 12. Clearing response_selected and errorResponse_selected means a command choice
	/// replaces a previously chosen Response or ErrorResponse.
	/// </summary>
	public void selectKeypadCommand(KeypadCommand val)
	{
		keypadCommand_ = val;
		keypadCommand_selected = true;
		samCommand_selected = false;
		hfCommand_selected = false;
		contactCommand_selected = false;
		wiegandCommand_selected = false;
		clockAndDataCommand_selected = false;
		coreCommand_selected = false;
		hwioCommand_selected = false;
		lfCommand_selected = false;
		serialModuleCommand_selected = false;
		creoIpcCommand_selected = false;
		i2cCommand_selected = false;
		sdrCommand_selected = false;
		fircomCommand_selected = false;
		sideCarCommand_selected = false;
		lcdCommand_selected = false;
		magStripeCommand_selected = false;
		tempSensorCommand_selected = false;
		bioCommand_selected = false;
		bioApiCommand_selected = false;
		bleModuleCommand_selected = false;
		uhfModuleCommand_selected = false;
		osdpModuleCommand_selected = false;
		oemPingerCommand_selected = false;
		i2cPeripheralRawCommand_selected = false;
		soundModuleCommand_selected = false;
		rfu_selected = false;
		debugCommand_selected = false;
		response_selected = false;
		errorResponse_selected = false;
		clrc663Command_selected = false;
		bleSeosTestCardCommand_selected = false;
		upgradeCommand_selected = false;
		uwbExpansionCommand_selected = false;
		dataLoggingCommand_selected = false;
		sidecarDiscoveryCommand_selected = false;
	}
	/**
* isSeleted method returns true if the element fircomCommand is selected.
* @return true if the element fircomCommand is selected.
*/

	public bool isFircomCommandSelected()
	{
		return fircomCommand_selected;
	}
	
	/// <summary>
	/// Selects tag 13. A null argument is stored as is, and the alternative is still flagged as
	/// selected.
	/// </summary>
	public void selectFircomCommand(FircomCommand val)
	{
		fircomCommand_ = val;
		fircomCommand_selected = true;
		samCommand_selected = false;
		hfCommand_selected = false;
		contactCommand_selected = false;
		wiegandCommand_selected = false;
		clockAndDataCommand_selected = false;
		coreCommand_selected = false;
		hwioCommand_selected = false;
		lfCommand_selected = false;
		serialModuleCommand_selected = false;
		creoIpcCommand_selected = false;
		i2cCommand_selected = false;
		sdrCommand_selected = false;
		keypadCommand_selected = false;
		sideCarCommand_selected = false;
		lcdCommand_selected = false;
		magStripeCommand_selected = false;
		tempSensorCommand_selected = false;
		bioCommand_selected = false;
		bioApiCommand_selected = false;
		bleModuleCommand_selected = false;
		uhfModuleCommand_selected = false;
		osdpModuleCommand_selected = false;
		oemPingerCommand_selected = false;
		i2cPeripheralRawCommand_selected = false;
		soundModuleCommand_selected = false;
		rfu_selected = false;
		debugCommand_selected = false;
		response_selected = false;
		errorResponse_selected = false;
		clrc663Command_selected = false;
		bleSeosTestCardCommand_selected = false;
		upgradeCommand_selected = false;
		uwbExpansionCommand_selected = false;
		dataLoggingCommand_selected = false;
		sidecarDiscoveryCommand_selected = false;
	}
	/**
* isSeleted method returns true if the element sideCarCommand is selected.
* @return true if the element sideCarCommand is selected.
*/

	public bool isSideCarCommandSelected()
	{
		return sideCarCommand_selected;
	}
	
	/// <summary>
	/// Selects tag 14. This is distinct from selectSidecarDiscoveryCommand (tag 36); each clears
	/// the other's flag, so only one of them can be active.
	/// </summary>
	public void selectSideCarCommand(SideCarCommand val)
	{
		sideCarCommand_ = val;
		sideCarCommand_selected = true;
		samCommand_selected = false;
		hfCommand_selected = false;
		contactCommand_selected = false;
		wiegandCommand_selected = false;
		clockAndDataCommand_selected = false;
		coreCommand_selected = false;
		hwioCommand_selected = false;
		lfCommand_selected = false;
		serialModuleCommand_selected = false;
		creoIpcCommand_selected = false;
		i2cCommand_selected = false;
		sdrCommand_selected = false;
		keypadCommand_selected = false;
		fircomCommand_selected = false;
		lcdCommand_selected = false;
		magStripeCommand_selected = false;
		tempSensorCommand_selected = false;
		bioCommand_selected = false;
		bioApiCommand_selected = false;
		bleModuleCommand_selected = false;
		uhfModuleCommand_selected = false;
		osdpModuleCommand_selected = false;
		oemPingerCommand_selected = false;
		i2cPeripheralRawCommand_selected = false;
		soundModuleCommand_selected = false;
		rfu_selected = false;
		debugCommand_selected = false;
		response_selected = false;
		errorResponse_selected = false;
		clrc663Command_selected = false;
		bleSeosTestCardCommand_selected = false;
		upgradeCommand_selected = false;
		uwbExpansionCommand_selected = false;
		dataLoggingCommand_selected = false;
		sidecarDiscoveryCommand_selected = false;
	}
	/**
* isSeleted method returns true if the element lcdCommand is selected.
* @return true if the element lcdCommand is selected.
*/

	public bool isLcdCommandSelected()
	{
		return lcdCommand_selected;
	}
	
	/// <summary>
	/// Selects tag 15. Among the flags it clears are those of both neighbours in declaration order,
	/// sideCarCommand and magStripeCommand.
	/// </summary>
	public void selectLcdCommand(LcdCommand val)
	{
		lcdCommand_ = val;
		lcdCommand_selected = true;
		samCommand_selected = false;
		hfCommand_selected = false;
		contactCommand_selected = false;
		wiegandCommand_selected = false;
		clockAndDataCommand_selected = false;
		coreCommand_selected = false;
		hwioCommand_selected = false;
		lfCommand_selected = false;
		serialModuleCommand_selected = false;
		creoIpcCommand_selected = false;
		i2cCommand_selected = false;
		sdrCommand_selected = false;
		keypadCommand_selected = false;
		fircomCommand_selected = false;
		sideCarCommand_selected = false;
		magStripeCommand_selected = false;
		tempSensorCommand_selected = false;
		bioCommand_selected = false;
		bioApiCommand_selected = false;
		bleModuleCommand_selected = false;
		uhfModuleCommand_selected = false;
		osdpModuleCommand_selected = false;
		oemPingerCommand_selected = false;
		i2cPeripheralRawCommand_selected = false;
		soundModuleCommand_selected = false;
		rfu_selected = false;
		debugCommand_selected = false;
		response_selected = false;
		errorResponse_selected = false;
		clrc663Command_selected = false;
		bleSeosTestCardCommand_selected = false;
		upgradeCommand_selected = false;
		uwbExpansionCommand_selected = false;
		dataLoggingCommand_selected = false;
		sidecarDiscoveryCommand_selected = false;
	}
	/**
* isSeleted method returns true if the element magStripeCommand is selected.
* @return true if the element magStripeCommand is selected.
*/

	public bool isMagStripeCommandSelected()
	{
		return magStripeCommand_selected;
	}
	
	/// <summary>
	/// Selects tag 16. Calling it after selectLcdCommand(x) leaves lcdCommand_ equal to x but makes
	/// isLcdCommandSelected return false.
	/// </summary>
	public void selectMagStripeCommand(MagStripeCommand val)
	{
		magStripeCommand_ = val;
		magStripeCommand_selected = true;
		samCommand_selected = false;
		hfCommand_selected = false;
		contactCommand_selected = false;
		wiegandCommand_selected = false;
		clockAndDataCommand_selected = false;
		coreCommand_selected = false;
		hwioCommand_selected = false;
		lfCommand_selected = false;
		serialModuleCommand_selected = false;
		creoIpcCommand_selected = false;
		i2cCommand_selected = false;
		sdrCommand_selected = false;
		keypadCommand_selected = false;
		fircomCommand_selected = false;
		sideCarCommand_selected = false;
		lcdCommand_selected = false;
		tempSensorCommand_selected = false;
		bioCommand_selected = false;
		bioApiCommand_selected = false;
		bleModuleCommand_selected = false;
		uhfModuleCommand_selected = false;
		osdpModuleCommand_selected = false;
		oemPingerCommand_selected = false;
		i2cPeripheralRawCommand_selected = false;
		soundModuleCommand_selected = false;
		rfu_selected = false;
		debugCommand_selected = false;
		response_selected = false;
		errorResponse_selected = false;
		clrc663Command_selected = false;
		bleSeosTestCardCommand_selected = false;
		upgradeCommand_selected = false;
		uwbExpansionCommand_selected = false;
		dataLoggingCommand_selected = false;
		sidecarDiscoveryCommand_selected = false;
	}
	/**
* isSeleted method returns true if the element tempSensorCommand is selected.
* @return true if the element tempSensorCommand is selected.
*/

	public bool isTempSensorCommandSelected()
	{
		return tempSensorCommand_selected;
	}
	
	/// <summary>
	/// Selects tag 17. The flag write below is the only way tempSensorCommand_selected becomes
	/// true.
	/// </summary>
	public void selectTempSensorCommand(TempSensorCommand val)
	{
		tempSensorCommand_ = val;
		tempSensorCommand_selected = true;
		samCommand_selected = false;
		hfCommand_selected = false;
		contactCommand_selected = false;
		wiegandCommand_selected = false;
		clockAndDataCommand_selected = false;
		coreCommand_selected = false;
		hwioCommand_selected = false;
		lfCommand_selected = false;
		serialModuleCommand_selected = false;
		creoIpcCommand_selected = false;
		i2cCommand_selected = false;
		sdrCommand_selected = false;
		keypadCommand_selected = false;
		fircomCommand_selected = false;
		sideCarCommand_selected = false;
		lcdCommand_selected = false;
		magStripeCommand_selected = false;
		bioCommand_selected = false;
		bioApiCommand_selected = false;
		bleModuleCommand_selected = false;
		uhfModuleCommand_selected = false;
		osdpModuleCommand_selected = false;
		oemPingerCommand_selected = false;
		i2cPeripheralRawCommand_selected = false;
		soundModuleCommand_selected = false;
		rfu_selected = false;
		debugCommand_selected = false;
		response_selected = false;
		errorResponse_selected = false;
		clrc663Command_selected = false;
		bleSeosTestCardCommand_selected = false;
		upgradeCommand_selected = false;
		uwbExpansionCommand_selected = false;
		dataLoggingCommand_selected = false;
		sidecarDiscoveryCommand_selected = false;
	}
	/**
* isSeleted method returns true if the element bioCommand is selected.
* @return true if the element bioCommand is selected.
*/

	public bool isBioCommandSelected()
	{
		return bioCommand_selected;
	}
	
	/// <summary>
	/// Selects tag 18. bioCommand and bioApiCommand (tag 19) are separate alternatives, and
	/// selecting either one clears the other.
	/// </summary>
	public void selectBioCommand(BioCommand val)
	{
		bioCommand_ = val;
		bioCommand_selected = true;
		samCommand_selected = false;
		hfCommand_selected = false;
		contactCommand_selected = false;
		wiegandCommand_selected = false;
		clockAndDataCommand_selected = false;
		coreCommand_selected = false;
		hwioCommand_selected = false;
		lfCommand_selected = false;
		serialModuleCommand_selected = false;
		creoIpcCommand_selected = false;
		i2cCommand_selected = false;
		sdrCommand_selected = false;
		keypadCommand_selected = false;
		fircomCommand_selected = false;
		sideCarCommand_selected = false;
		lcdCommand_selected = false;
		magStripeCommand_selected = false;
		tempSensorCommand_selected = false;
		bioApiCommand_selected = false;
		bleModuleCommand_selected = false;
		uhfModuleCommand_selected = false;
		osdpModuleCommand_selected = false;
		oemPingerCommand_selected = false;
		i2cPeripheralRawCommand_selected = false;
		soundModuleCommand_selected = false;
		rfu_selected = false;
		debugCommand_selected = false;
		response_selected = false;
		errorResponse_selected = false;
		clrc663Command_selected = false;
		bleSeosTestCardCommand_selected = false;
		upgradeCommand_selected = false;
		uwbExpansionCommand_selected = false;
		dataLoggingCommand_selected = false;
		sidecarDiscoveryCommand_selected = false;
	}
	/**
* isSeleted method returns true if the element bioApiCommand is selected.
* @return true if the element bioApiCommand is selected.
*/

	public bool isBioApiCommandSelected()
	{
		return bioApiCommand_selected;
	}
	
	/// <summary>
	/// Selects tag 19, the last tag before the numbering gap. It clears bioCommand_selected like
	/// any other flag.
	/// </summary>
	public void selectBioApiCommand(BioApiCommand val)
	{
		bioApiCommand_ = val;
		bioApiCommand_selected = true;
		samCommand_selected = false;
		hfCommand_selected = false;
		contactCommand_selected = false;
		wiegandCommand_selected = false;
		clockAndDataCommand_selected = false;
		coreCommand_selected = false;
		hwioCommand_selected = false;
		lfCommand_selected = false;
		serialModuleCommand_selected = false;
		creoIpcCommand_selected = false;
		i2cCommand_selected = false;
		sdrCommand_selected = false;
		keypadCommand_selected = false;
		fircomCommand_selected = false;
		sideCarCommand_selected = false;
		lcdCommand_selected = false;
		magStripeCommand_selected = false;
		tempSensorCommand_selected = false;
		bioCommand_selected = false;
		bleModuleCommand_selected = false;
		uhfModuleCommand_selected = false;
		osdpModuleCommand_selected = false;
		oemPingerCommand_selected = false;
		i2cPeripheralRawCommand_selected = false;
		soundModuleCommand_selected = false;
		rfu_selected = false;
		debugCommand_selected = false;
		response_selected = false;
		errorResponse_selected = false;
		clrc663Command_selected = false;
		bleSeosTestCardCommand_selected = false;
		upgradeCommand_selected = false;
		uwbExpansionCommand_selected = false;
		dataLoggingCommand_selected = false;
		sidecarDiscoveryCommand_selected = false;
	}
	/**
* isSeleted method returns true if the element bleModuleCommand is selected.
* @return true if the element bleModuleCommand is selected.
*/

	public bool isBleModuleCommandSelected()
	{
		return bleModuleCommand_selected;
	}
	
	/// <summary>
	/// Selects tag 21; no alternative here uses tag 20. It also clears
	/// bleSeosTestCardCommand_selected (tag 32), so the two BLE-named alternatives are never both
	/// active.
	/// </summary>
	public void selectBleModuleCommand(BLEModuleCommand val)
	{
		bleModuleCommand_ = val;
		bleModuleCommand_selected = true;
		samCommand_selected = false;
		hfCommand_selected = false;
		contactCommand_selected = false;
		wiegandCommand_selected = false;
		clockAndDataCommand_selected = false;
		coreCommand_selected = false;
		hwioCommand_selected = false;
		lfCommand_selected = false;
		serialModuleCommand_selected = false;
		creoIpcCommand_selected = false;
		i2cCommand_selected = false;
		sdrCommand_selected = false;
		keypadCommand_selected = false;
		fircomCommand_selected = false;
		sideCarCommand_selected = false;
		lcdCommand_selected = false;
		magStripeCommand_selected = false;
		tempSensorCommand_selected = false;
		bioCommand_selected = false;
		bioApiCommand_selected = false;
		uhfModuleCommand_selected = false;
		osdpModuleCommand_selected = false;
		oemPingerCommand_selected = false;
		i2cPeripheralRawCommand_selected = false;
		soundModuleCommand_selected = false;
		rfu_selected = false;
		debugCommand_selected = false;
		response_selected = false;
		errorResponse_selected = false;
		clrc663Command_selected = false;
		bleSeosTestCardCommand_selected = false;
		upgradeCommand_selected = false;
		uwbExpansionCommand_selected = false;
		dataLoggingCommand_selected = false;
		sidecarDiscoveryCommand_selected = false;
	}
	/**
* isSeleted method returns true if the element uhfModuleCommand is selected.
* @return true if the element uhfModuleCommand is selected.
*/

	public bool isUhfModuleCommandSelected()
	{
		return uhfModuleCommand_selected;
	}
	
	/// <summary>
	/// Selects tag 22 and clears the other 35 flags; the stored value is whatever was passed,
	/// including null.
	/// </summary>
	public void selectUhfModuleCommand(UHFModuleCommand val)
	{
		uhfModuleCommand_ = val;
		uhfModuleCommand_selected = true;
		samCommand_selected = false;
		hfCommand_selected = false;
		contactCommand_selected = false;
		wiegandCommand_selected = false;
		clockAndDataCommand_selected = false;
		coreCommand_selected = false;
		hwioCommand_selected = false;
		lfCommand_selected = false;
		serialModuleCommand_selected = false;
		creoIpcCommand_selected = false;
		i2cCommand_selected = false;
		sdrCommand_selected = false;
		keypadCommand_selected = false;
		fircomCommand_selected = false;
		sideCarCommand_selected = false;
		lcdCommand_selected = false;
		magStripeCommand_selected = false;
		tempSensorCommand_selected = false;
		bioCommand_selected = false;
		bioApiCommand_selected = false;
		bleModuleCommand_selected = false;
		osdpModuleCommand_selected = false;
		oemPingerCommand_selected = false;
		i2cPeripheralRawCommand_selected = false;
		soundModuleCommand_selected = false;
		rfu_selected = false;
		debugCommand_selected = false;
		response_selected = false;
		errorResponse_selected = false;
		clrc663Command_selected = false;
		bleSeosTestCardCommand_selected = false;
		upgradeCommand_selected = false;
		uwbExpansionCommand_selected = false;
		dataLoggingCommand_selected = false;
		sidecarDiscoveryCommand_selected = false;
	}
	/**
* isSeleted method returns true if the element osdpModuleCommand is selected.
* @return true if the element osdpModuleCommand is selected.
*/

	public bool isOsdpModuleCommandSelected()
	{
		return osdpModuleCommand_selected;
	}
	
	/// <summary>
	/// Selects tag 23. Repeated calls replace osdpModuleCommand_ and keep the same single flag
	/// raised.
	/// </summary>
	public void selectOsdpModuleCommand(OsdpModuleCommand val)
	{
		osdpModuleCommand_ = val;
		osdpModuleCommand_selected = true;
		samCommand_selected = false;
		hfCommand_selected = false;
		contactCommand_selected = false;
		wiegandCommand_selected = false;
		clockAndDataCommand_selected = false;
		coreCommand_selected = false;
		hwioCommand_selected = false;
		lfCommand_selected = false;
		serialModuleCommand_selected = false;
		creoIpcCommand_selected = false;
		i2cCommand_selected = false;
		sdrCommand_selected = false;
		keypadCommand_selected = false;
		fircomCommand_selected = false;
		sideCarCommand_selected = false;
		lcdCommand_selected = false;
		magStripeCommand_selected = false;
		tempSensorCommand_selected = false;
		bioCommand_selected = false;
		bioApiCommand_selected = false;
		bleModuleCommand_selected = false;
		uhfModuleCommand_selected = false;
		oemPingerCommand_selected = false;
		i2cPeripheralRawCommand_selected = false;
		soundModuleCommand_selected = false;
		rfu_selected = false;
		debugCommand_selected = false;
		response_selected = false;
		errorResponse_selected = false;
		clrc663Command_selected = false;
		bleSeosTestCardCommand_selected = false;
		upgradeCommand_selected = false;
		uwbExpansionCommand_selected = false;
		dataLoggingCommand_selected = false;
		sidecarDiscoveryCommand_selected = false;
	}
	/**
* isSeleted method returns true if the element oemPingerCommand is selected.
* @return true if the element oemPingerCommand is selected.
*/

	public bool isOemPingerCommandSelected()
	{
		return oemPingerCommand_selected;
	}
	
	/// <summary>
	/// Selects tag 24. The OemPingerCommand setter reaches the same state by calling this method.
	/// </summary>
	public void selectOemPingerCommand(OEMPingerCommand val)
	{
		oemPingerCommand_ = val;
		oemPingerCommand_selected = true;
		samCommand_selected = false;
		hfCommand_selected = false;
		contactCommand_selected = false;
		wiegandCommand_selected = false;
		clockAndDataCommand_selected = false;
		coreCommand_selected = false;
		hwioCommand_selected = false;
		lfCommand_selected = false;
		serialModuleCommand_selected = false;
		creoIpcCommand_selected = false;
		i2cCommand_selected = false;
		sdrCommand_selected = false;
		keypadCommand_selected = false;
		fircomCommand_selected = false;
		sideCarCommand_selected = false;
		lcdCommand_selected = false;
		magStripeCommand_selected = false;
		tempSensorCommand_selected = false;
		bioCommand_selected = false;
		bioApiCommand_selected = false;
		bleModuleCommand_selected = false;
		uhfModuleCommand_selected = false;
		osdpModuleCommand_selected = false;
		i2cPeripheralRawCommand_selected = false;
		soundModuleCommand_selected = false;
		rfu_selected = false;
		debugCommand_selected = false;
		response_selected = false;
		errorResponse_selected = false;
		clrc663Command_selected = false;
		bleSeosTestCardCommand_selected = false;
		upgradeCommand_selected = false;
		uwbExpansionCommand_selected = false;
		dataLoggingCommand_selected = false;
		sidecarDiscoveryCommand_selected = false;
	}
	/**
* isSeleted method returns true if the element i2cPeripheralRawCommand is selected.
* @return true if the element i2cPeripheralRawCommand is selected.
*/

	public bool isI2cPeripheralRawCommandSelected()
	{
		return i2cPeripheralRawCommand_selected;
	}
	
	/// <summary>
	/// Selects tag 25. It clears i2cCommand_selected (tag 10), so this raw alternative and the
	/// plain I2C alternative exclude each other.
	/// </summary>
	public void selectI2cPeripheralRawCommand(I2CPeripheralRawCommand val)
	{
		i2cPeripheralRawCommand_ = val;
		i2cPeripheralRawCommand_selected = true;
		samCommand_selected = false;
		hfCommand_selected = false;
		contactCommand_selected = false;
		wiegandCommand_selected = false;
		clockAndDataCommand_selected = false;
		coreCommand_selected = false;
		hwioCommand_selected = false;
		lfCommand_selected = false;
		serialModuleCommand_selected = false;
		creoIpcCommand_selected = false;
		i2cCommand_selected = false;
		sdrCommand_selected = false;
		keypadCommand_selected = false;
		fircomCommand_selected = false;
		sideCarCommand_selected = false;
		lcdCommand_selected = false;
		magStripeCommand_selected = false;
		tempSensorCommand_selected = false;
		bioCommand_selected = false;
		bioApiCommand_selected = false;
		bleModuleCommand_selected = false;
		uhfModuleCommand_selected = false;
		osdpModuleCommand_selected = false;
		oemPingerCommand_selected = false;
		soundModuleCommand_selected = false;
		rfu_selected = false;
		debugCommand_selected = false;
		response_selected = false;
		errorResponse_selected = false;
		clrc663Command_selected = false;
		bleSeosTestCardCommand_selected = false;
		upgradeCommand_selected = false;
		uwbExpansionCommand_selected = false;
		dataLoggingCommand_selected = false;
		sidecarDiscoveryCommand_selected = false;
	}
	/**
* isSeleted method returns true if the element soundModuleCommand is selected.
* @return true if the element soundModuleCommand is selected.
*/

	public bool isSoundModuleCommandSelected()
	{
		return soundModuleCommand_selected;
	}
	
	/// <summary>
	/// Selects tag 26. After this call, every is...Selected method other than
	/// isSoundModuleCommandSelected returns false.
	/// </summary>
	public void selectSoundModuleCommand(SoundModuleCommand val)
	{
		soundModuleCommand_ = val;
		soundModuleCommand_selected = true;
		samCommand_selected = false;
		hfCommand_selected = false;
		contactCommand_selected = false;
		wiegandCommand_selected = false;
		clockAndDataCommand_selected = false;
		coreCommand_selected = false;
		hwioCommand_selected = false;
		lfCommand_selected = false;
		serialModuleCommand_selected = false;
		creoIpcCommand_selected = false;
		i2cCommand_selected = false;
		sdrCommand_selected = false;
		keypadCommand_selected = false;
		fircomCommand_selected = false;
		sideCarCommand_selected = false;
		lcdCommand_selected = false;
		magStripeCommand_selected = false;
		tempSensorCommand_selected = false;
		bioCommand_selected = false;
		bioApiCommand_selected = false;
		bleModuleCommand_selected = false;
		uhfModuleCommand_selected = false;
		osdpModuleCommand_selected = false;
		oemPingerCommand_selected = false;
		i2cPeripheralRawCommand_selected = false;
		rfu_selected = false;
		debugCommand_selected = false;
		response_selected = false;
		errorResponse_selected = false;
		clrc663Command_selected = false;
		bleSeosTestCardCommand_selected = false;
		upgradeCommand_selected = false;
		uwbExpansionCommand_selected = false;
		dataLoggingCommand_selected = false;
		sidecarDiscoveryCommand_selected = false;
	}
	/**
* isSeleted method returns true if the element rfu is selected.
* @return true if the element rfu is selected.
*/

	public bool isRfuSelected()
	{
		return rfu_selected;
	}
	
	/// <summary>
	/// Selects tag 27 with a NoArgument value. It follows the same rule as every other select
	/// method: store, raise this flag, clear the remaining 35.
	/// </summary>
	public void selectRfu(NoArgument val)
	{
		rfu_ = val;
		rfu_selected = true;
		samCommand_selected = false;
		hfCommand_selected = false;
		contactCommand_selected = false;
		wiegandCommand_selected = false;
		clockAndDataCommand_selected = false;
		coreCommand_selected = false;
		hwioCommand_selected = false;
		lfCommand_selected = false;
		serialModuleCommand_selected = false;
		creoIpcCommand_selected = false;
		i2cCommand_selected = false;
		sdrCommand_selected = false;
		keypadCommand_selected = false;
		fircomCommand_selected = false;
		sideCarCommand_selected = false;
		lcdCommand_selected = false;
		magStripeCommand_selected = false;
		tempSensorCommand_selected = false;
		bioCommand_selected = false;
		bioApiCommand_selected = false;
		bleModuleCommand_selected = false;
		uhfModuleCommand_selected = false;
		osdpModuleCommand_selected = false;
		oemPingerCommand_selected = false;
		i2cPeripheralRawCommand_selected = false;
		soundModuleCommand_selected = false;
		debugCommand_selected = false;
		response_selected = false;
		errorResponse_selected = false;
		clrc663Command_selected = false;
		bleSeosTestCardCommand_selected = false;
		upgradeCommand_selected = false;
		uwbExpansionCommand_selected = false;
		dataLoggingCommand_selected = false;
		sidecarDiscoveryCommand_selected = false;
	}
	/**
* isSeleted method returns true if the element debugCommand is selected.
* @return true if the element debugCommand is selected.
*/

	public bool isDebugCommandSelected()
	{
		return debugCommand_selected;
	}
	
	/// <summary>
	/// Selects tag 28. Earlier value fields, for example one set by selectRfu, keep their objects
	/// while their flags drop to false.
	/// </summary>
	public void selectDebugCommand(DebugCommand val)
	{
		debugCommand_ = val;
		debugCommand_selected = true;
		samCommand_selected = false;
		hfCommand_selected = false;
		contactCommand_selected = false;
		wiegandCommand_selected = false;
		clockAndDataCommand_selected = false;
		coreCommand_selected = false;
		hwioCommand_selected = false;
		lfCommand_selected = false;
		serialModuleCommand_selected = false;
		creoIpcCommand_selected = false;
		i2cCommand_selected = false;
		sdrCommand_selected = false;
		keypadCommand_selected = false;
		fircomCommand_selected = false;
		sideCarCommand_selected = false;
		lcdCommand_selected = false;
		magStripeCommand_selected = false;
		tempSensorCommand_selected = false;
		bioCommand_selected = false;
		bioApiCommand_selected = false;
		bleModuleCommand_selected = false;
		uhfModuleCommand_selected = false;
		osdpModuleCommand_selected = false;
		oemPingerCommand_selected = false;
		i2cPeripheralRawCommand_selected = false;
		soundModuleCommand_selected = false;
		rfu_selected = false;
		response_selected = false;
		errorResponse_selected = false;
		clrc663Command_selected = false;
		bleSeosTestCardCommand_selected = false;
		upgradeCommand_selected = false;
		uwbExpansionCommand_selected = false;
		dataLoggingCommand_selected = false;
		sidecarDiscoveryCommand_selected = false;
	}

	/**
* isSeleted method returns true if the element response is selected.
* @return true if the element response is selected.
*/

	public bool isResponseSelected()
	{
		return response_selected;
	}
	
	/// <summary>
	/// Selects tag 29, making this Payload carry a Response. It clears errorResponse_selected along
	/// with every command flag, so at most one of Response and ErrorResponse can be selected.
	/// </summary>
	public void selectResponse(Response val)
	{
		response_ = val;
		response_selected = true;
		samCommand_selected = false;
		hfCommand_selected = false;
		contactCommand_selected = false;
		wiegandCommand_selected = false;
		clockAndDataCommand_selected = false;
		coreCommand_selected = false;
		hwioCommand_selected = false;
		lfCommand_selected = false;
		serialModuleCommand_selected = false;
		creoIpcCommand_selected = false;
		i2cCommand_selected = false;
		sdrCommand_selected = false;
		keypadCommand_selected = false;
		fircomCommand_selected = false;
		sideCarCommand_selected = false;
		lcdCommand_selected = false;
		magStripeCommand_selected = false;
		tempSensorCommand_selected = false;
		bioCommand_selected = false;
		bioApiCommand_selected = false;
		bleModuleCommand_selected = false;
		uhfModuleCommand_selected = false;
		osdpModuleCommand_selected = false;
		oemPingerCommand_selected = false;
		i2cPeripheralRawCommand_selected = false;
		soundModuleCommand_selected = false;
		rfu_selected = false;
		debugCommand_selected = false;
		errorResponse_selected = false;
		clrc663Command_selected = false;
		bleSeosTestCardCommand_selected = false;
		upgradeCommand_selected = false;
		uwbExpansionCommand_selected = false;
		dataLoggingCommand_selected = false;
		sidecarDiscoveryCommand_selected = false;
	}
	/**
* isSeleted method returns true if the element errorResponse is selected.
* @return true if the element errorResponse is selected.
*/

	public bool isErrorResponseSelected()
	{
		return errorResponse_selected;
	}
	
	/// <summary>
	/// Selects tag 30, carrying an ErrorResponse. Example: after selectResponse(r) then
	/// selectErrorResponse(e), Response still returns r but isResponseSelected is false.
	/// </summary>
	public void selectErrorResponse(ErrorResponse val)
	{
		errorResponse_ = val;
		errorResponse_selected = true;
		samCommand_selected = false;
		hfCommand_selected = false;
		contactCommand_selected = false;
		wiegandCommand_selected = false;
		clockAndDataCommand_selected = false;
		coreCommand_selected = false;
		hwioCommand_selected = false;
		lfCommand_selected = false;
		serialModuleCommand_selected = false;
		creoIpcCommand_selected = false;
		i2cCommand_selected = false;
		sdrCommand_selected = false;
		keypadCommand_selected = false;
		fircomCommand_selected = false;
		sideCarCommand_selected = false;
		lcdCommand_selected = false;
		magStripeCommand_selected = false;
		tempSensorCommand_selected = false;
		bioCommand_selected = false;
		bioApiCommand_selected = false;
		bleModuleCommand_selected = false;
		uhfModuleCommand_selected = false;
		osdpModuleCommand_selected = false;
		oemPingerCommand_selected = false;
		i2cPeripheralRawCommand_selected = false;
		soundModuleCommand_selected = false;
		rfu_selected = false;
		debugCommand_selected = false;
		response_selected = false;
		clrc663Command_selected = false;
		bleSeosTestCardCommand_selected = false;
		upgradeCommand_selected = false;
		uwbExpansionCommand_selected = false;
		dataLoggingCommand_selected = false;
		sidecarDiscoveryCommand_selected = false;
	}
	/**
* isSeleted method returns true if the element clrc663Command is selected.
* @return true if the element clrc663Command is selected.
*/

	public bool isClrc663CommandSelected()
	{
		return clrc663Command_selected;
	}
	
	/// <summary>
	/// Selects tag 31 and clears the response flags too, so a Payload that held a Response now
	/// reports only this command.
	/// </summary>
	public void selectClrc663Command(Clrc663Command val)
	{
		clrc663Command_ = val;
		clrc663Command_selected = true;
		samCommand_selected = false;
		hfCommand_selected = false;
		contactCommand_selected = false;
		wiegandCommand_selected = false;
		clockAndDataCommand_selected = false;
		coreCommand_selected = false;
		hwioCommand_selected = false;
		lfCommand_selected = false;
		serialModuleCommand_selected = false;
		creoIpcCommand_selected = false;
		i2cCommand_selected = false;
		sdrCommand_selected = false;
		keypadCommand_selected = false;
		fircomCommand_selected = false;
		sideCarCommand_selected = false;
		lcdCommand_selected = false;
		magStripeCommand_selected = false;
		tempSensorCommand_selected = false;
		bioCommand_selected = false;
		bioApiCommand_selected = false;
		bleModuleCommand_selected = false;
		uhfModuleCommand_selected = false;
		osdpModuleCommand_selected = false;
		oemPingerCommand_selected = false;
		i2cPeripheralRawCommand_selected = false;
		soundModuleCommand_selected = false;
		rfu_selected = false;
		debugCommand_selected = false;
		response_selected = false;
		errorResponse_selected = false;
		bleSeosTestCardCommand_selected = false;
		upgradeCommand_selected = false;
		uwbExpansionCommand_selected = false;
		dataLoggingCommand_selected = false;
		sidecarDiscoveryCommand_selected = false;
	}
	/**
* isSeleted method returns true if the element bleSeosTestCardCommand is selected.
* @return true if the element bleSeosTestCardCommand is selected.
*/
	public bool isBleSeosTestCardCommandSelected()
	{
		return bleSeosTestCardCommand_selected;
	}
	
	/// <summary>
	/// Selects tag 32. It clears bleModuleCommand_selected (tag 21) as well, since the two are
	/// separate alternatives of one choice.
	/// </summary>
	public void selectBleSeosTestCardCommand(BLESeosTestCardCommand val)
	{
		bleSeosTestCardCommand_ = val;
		bleSeosTestCardCommand_selected = true;
		samCommand_selected = false;
		hfCommand_selected = false;
		contactCommand_selected = false;
		wiegandCommand_selected = false;
		clockAndDataCommand_selected = false;
		coreCommand_selected = false;
		hwioCommand_selected = false;
		lfCommand_selected = false;
		serialModuleCommand_selected = false;
		creoIpcCommand_selected = false;
		i2cCommand_selected = false;
		sdrCommand_selected = false;
		keypadCommand_selected = false;
		fircomCommand_selected = false;
		sideCarCommand_selected = false;
		lcdCommand_selected = false;
		magStripeCommand_selected = false;
		tempSensorCommand_selected = false;
		bioCommand_selected = false;
		bioApiCommand_selected = false;
		bleModuleCommand_selected = false;
		uhfModuleCommand_selected = false;
		osdpModuleCommand_selected = false;
		oemPingerCommand_selected = false;
		i2cPeripheralRawCommand_selected = false;
		soundModuleCommand_selected = false;
		rfu_selected = false;
		debugCommand_selected = false;
		response_selected = false;
		errorResponse_selected = false;
		clrc663Command_selected = false;
		upgradeCommand_selected = false;
		uwbExpansionCommand_selected = false;
		dataLoggingCommand_selected = false;
		sidecarDiscoveryCommand_selected = false;
	}
	/**
* isSeleted method returns true if the element upgradeCommand is selected.
* @return true if the element upgradeCommand is selected.
*/
	public bool isUpgradeCommandSelected()
	{
		return upgradeCommand_selected;
	}
	
	/// <summary>
	/// Selects tag 33. The value is stored without inspection, and the flags alone decide which
	/// alternative the Payload reports.
	/// </summary>
	public void selectUpgradeCommand(UpgradeCommand val)
	{
		upgradeCommand_ = val;
		upgradeCommand_selected = true;
		samCommand_selected = false;
		hfCommand_selected = false;
		contactCommand_selected = false;
		wiegandCommand_selected = false;
		clockAndDataCommand_selected = false;
		coreCommand_selected = false;
		hwioCommand_selected = false;
		lfCommand_selected = false;
		serialModuleCommand_selected = false;
		creoIpcCommand_selected = false;
		i2cCommand_selected = false;
		sdrCommand_selected = false;
		keypadCommand_selected = false;
		fircomCommand_selected = false;
		sideCarCommand_selected = false;
		lcdCommand_selected = false;
		magStripeCommand_selected = false;
		tempSensorCommand_selected = false;
		bioCommand_selected = false;
		bioApiCommand_selected = false;
		bleModuleCommand_selected = false;
		uhfModuleCommand_selected = false;
		osdpModuleCommand_selected = false;
		oemPingerCommand_selected = false;
		i2cPeripheralRawCommand_selected = false;
		soundModuleCommand_selected = false;
		rfu_selected = false;
		debugCommand_selected = false;
		response_selected = false;
		errorResponse_selected = false;
		clrc663Command_selected = false;
		bleSeosTestCardCommand_selected = false;
		uwbExpansionCommand_selected = false;
		dataLoggingCommand_selected = false;
		sidecarDiscoveryCommand_selected = false;
	}
	/**
* isSeleted method returns true if the element uwbExpansionCommand is selected.
* @return true if the element uwbExpansionCommand is selected.
*/
	public bool isUwbExpansionCommandSelected()
	{
		return uwbExpansionCommand_selected;
	}
	
	/// <summary>
	/// Selects tag 34. The parameter type is UwbExpansionIfRq even though the method and property
	/// use the name UwbExpansionCommand.
	/// </summary>
	public void selectUwbExpansionCommand(UwbExpansionIfRq val)
	{
		uwbExpansionCommand_ = val;
		uwbExpansionCommand_selected = true;
		samCommand_selected = false;
		hfCommand_selected = false;
		contactCommand_selected = false;
		wiegandCommand_selected = false;
		clockAndDataCommand_selected = false;
		coreCommand_selected = false;
		hwioCommand_selected = false;
		lfCommand_selected = false;
		serialModuleCommand_selected = false;
		creoIpcCommand_selected = false;
		i2cCommand_selected = false;
		sdrCommand_selected = false;
		keypadCommand_selected = false;
		fircomCommand_selected = false;
		sideCarCommand_selected = false;
		lcdCommand_selected = false;
		magStripeCommand_selected = false;
		tempSensorCommand_selected = false;
		bioCommand_selected = false;
		bioApiCommand_selected = false;
		bleModuleCommand_selected = false;
		uhfModuleCommand_selected = false;
		osdpModuleCommand_selected = false;
		oemPingerCommand_selected = false;
		i2cPeripheralRawCommand_selected = false;
		soundModuleCommand_selected = false;
		rfu_selected = false;
		debugCommand_selected = false;
		response_selected = false;
		errorResponse_selected = false;
		clrc663Command_selected = false;
		bleSeosTestCardCommand_selected = false;
		upgradeCommand_selected = false;
		dataLoggingCommand_selected = false;
		sidecarDiscoveryCommand_selected = false;
	}
	/**
* isSeleted method returns true if the element dataLoggingCommand is selected.
* @return true if the element dataLoggingCommand is selected.
*/
	public bool isDataLoggingCommandSelected()
	{
		return dataLoggingCommand_selected;
	}
	
	/// <summary>
	/// Selects tag 35. Its clearing list includes sidecarDiscoveryCommand_selected, the only flag
	/// of a higher tag.
	/// </summary>
	public void selectDataLoggingCommand(DataLoggingCommand val)
	{
		dataLoggingCommand_ = val;
		dataLoggingCommand_selected = true;
		samCommand_selected = false;
		hfCommand_selected = false;
		contactCommand_selected = false;
		wiegandCommand_selected = false;
		clockAndDataCommand_selected = false;
		coreCommand_selected = false;
		hwioCommand_selected = false;
		lfCommand_selected = false;
		serialModuleCommand_selected = false;
		creoIpcCommand_selected = false;
		i2cCommand_selected = false;
		sdrCommand_selected = false;
		keypadCommand_selected = false;
		fircomCommand_selected = false;
		sideCarCommand_selected = false;
		lcdCommand_selected = false;
		magStripeCommand_selected = false;
		tempSensorCommand_selected = false;
		bioCommand_selected = false;
		bioApiCommand_selected = false;
		bleModuleCommand_selected = false;
		uhfModuleCommand_selected = false;
		osdpModuleCommand_selected = false;
		oemPingerCommand_selected = false;
		i2cPeripheralRawCommand_selected = false;
		soundModuleCommand_selected = false;
		rfu_selected = false;
		debugCommand_selected = false;
		response_selected = false;
		errorResponse_selected = false;
		clrc663Command_selected = false;
		bleSeosTestCardCommand_selected = false;
		upgradeCommand_selected = false;
		uwbExpansionCommand_selected = false;
		sidecarDiscoveryCommand_selected = false;
	}
	/**
* isSeleted method returns true if the element sidecarDiscoveryCommand is selected.
* @return true if the element sidecarDiscoveryCommand is selected.
*/
	public bool isSidecarDiscoveryCommandSelected()
	{
		return sidecarDiscoveryCommand_selected;
	}
	
	/// <summary>
	/// Selects tag 36, the last alternative. Its clearing list ends at dataLoggingCommand_selected
	/// because no later alternative exists.
	/// </summary>
	public void selectSidecarDiscoveryCommand(SidecarDiscoveryCommand val)
	{
		sidecarDiscoveryCommand_ = val;
		sidecarDiscoveryCommand_selected = true;
		samCommand_selected = false;
		hfCommand_selected = false;
		contactCommand_selected = false;
		wiegandCommand_selected = false;
		clockAndDataCommand_selected = false;
		coreCommand_selected = false;
		hwioCommand_selected = false;
		lfCommand_selected = false;
		serialModuleCommand_selected = false;
		creoIpcCommand_selected = false;
		i2cCommand_selected = false;
		sdrCommand_selected = false;
		keypadCommand_selected = false;
		fircomCommand_selected = false;
		sideCarCommand_selected = false;
		lcdCommand_selected = false;
		magStripeCommand_selected = false;
		tempSensorCommand_selected = false;
		bioCommand_selected = false;
		bioApiCommand_selected = false;
		bleModuleCommand_selected = false;
		uhfModuleCommand_selected = false;
		osdpModuleCommand_selected = false;
		oemPingerCommand_selected = false;
		i2cPeripheralRawCommand_selected = false;
		soundModuleCommand_selected = false;
		rfu_selected = false;
		debugCommand_selected = false;
		response_selected = false;
		errorResponse_selected = false;
		clrc663Command_selected = false;
		bleSeosTestCardCommand_selected = false;
		upgradeCommand_selected = false;
		uwbExpansionCommand_selected = false;
		dataLoggingCommand_selected = false;
	}
	/// <summary>
	/// Empty body: no alternative has a default value, so a Payload still has nothing selected
	/// after this call.
	/// </summary>
	public void initWithDefaults()
	{
	}
	
	/// <summary>
	/// Returns the shared static metadata, so every Payload instance yields the same object
	/// regardless of which alternative it holds.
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
