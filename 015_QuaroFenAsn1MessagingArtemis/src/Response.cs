/*
 * Models one reply as an ASN.1 CHOICE called Response, where one of 35 alternatives is marked as
 * chosen at a time. Each alternative has a private value field, a bool flag, a tagged property, an
 * is...Selected query and a select... method. A property setter calls its select method, which
 * stores the value, sets that alternative's flag to true and sets the other 34 flags to false.
 * Values of alternatives that are no longer chosen stay in their fields, so only the flags show
 * which alternative is current. The static prepared-data object is built once from
 * typeof(Response) through the org.bn CoderFactory, and every instance hands out that same object.
 */
using org.bn.attributes;
using QuaroFen.Asn1.Messaging.Artemis;
using org.bn.attributes.constraints;
using org.bn;
using org.bn.coders;
using org.bn.types;

namespace QuaroFen.Asn1.Messaging.Artemis {
	/// <summary>
	/// ASN1Choice marks the type as a choice, not a sequence, so only one element is meant to be
	/// set. The select methods below keep that rule, because no storage is shared between
	/// alternatives. A new instance starts with every flag false, so no alternative is chosen until
	/// a setter or select method runs.
	/// </summary>
	[ASN1PreparedElement]
	[ASN1Choice(Name="Response")]
	public class Response : IASN1PreparedElement {
		/// <summary>
		/// Value of the tag 0 alternative, the first one declared. Like every value field, only its
		/// own select method writes it, so it can still hold an old value while another alternative
		/// is chosen.
		/// </summary>
		private HFCommandResponse hfResponse;
		/// <summary>
		/// Paired flag. It is true only from a selectHfResponse call until another select method
		/// clears it. A null value with this flag true still counts as chosen, so test the flag,
		/// not the value.
		/// </summary>
		private bool hfResponseSelected = false;
		
		/// <summary>
		/// Tag 1 alternative. Code reaches it through selectContactResponse, either directly or
		/// through the ContactResponse setter, which calls that method.
		/// </summary>
		private ContactResponse contactResponse;
		/// <summary>
		/// Each of the other 34 select methods clears this flag, so once any select method has run,
		/// exactly one flag is true.
		/// </summary>
		private bool contactResponseSelected = false;
		
		/// <summary>
		/// Tag 2 alternative. Declaration position and tag number agree (2 and 2), and they keep
		/// agreeing for every alternative up to samResponse2.
		/// </summary>
		private CoreResponse coreResponse;
		private bool coreResponseSelected = false;
		
		/// <summary>
		/// Tag 3 alternative. Its flag is read back through isWiegandResponseSelected, the only
		/// public way to see whether this alternative is chosen.
		/// </summary>
		private WiegandResponse wiegandResponse;
		private bool wiegandResponseSelected = false;
		
		/// <summary>
		/// Tag 4 alternative. The class keeps one value field and one flag for each alternative, 35
		/// pairs in all, instead of a single slot plus an index.
		/// </summary>
		private HwioResponse hwioResponse;
		private bool hwioResponseSelected = false;
		
		/// <summary>
		/// Tag 5 alternative, of type LFCommandResponse and exposed as LfResponse.
		/// </summary>
		private LFCommandResponse lfResponse;
		private bool lfResponseSelected = false;
		
		/// <summary>
		/// Tag 6 alternative of ASN.1 NULL type. It carries no data, so being chosen is all it
		/// expresses. The parameterless selectOpticalTamperResponse stores a new NullObject here.
		/// </summary>
		private NullObject opticalTamperResponse;
		private bool opticalTamperResponseSelected = false;
		
		/// <summary>
		/// Tag 7 alternative, of type SerialModuleResponse and exposed as SmResponse.
		/// </summary>
		private SerialModuleResponse smResponse;
		private bool smResponseSelected = false;
		
		/// <summary>
		/// Tag 8 alternative. Only selectCreoIpcResponse writes this value and sets its flag to
		/// true.
		/// </summary>
		private CreoIpcResponse creoIpcResponse;
		private bool creoIpcResponseSelected = false;
		
		/// <summary>
		/// Tag 9 alternative, typed I2CResponse and exposed as I2cResponse. It is separate from
		/// i2cBusyResponse (tag 21) and i2cPeripheralRawResponse (tag 26). Choosing any one of the
		/// three clears the other two flags.
		/// </summary>
		private I2CResponse i2cResponse;
		private bool i2cResponseSelected = false;
		
		/// <summary>
		/// Tag 10 alternative. samResponse2 at tag 19 is a separate alternative with its own type,
		/// and choosing either one clears the other's flag.
		/// </summary>
		private SamResponse samResponse;
		private bool samResponseSelected = false;
		
		/// <summary>
		/// Tag 11 alternative. Like the alternatives at tags 0 to 5 and 7 to 19, its type is a
		/// message class of its own, not NullObject or byte[].
		/// </summary>
		private SdrResponse sdrResponse;
		private bool sdrResponseSelected = false;
		
		/// <summary>
		/// Tag 12 alternative. Read its value through KeypadResponse only after
		/// isKeypadResponseSelected returns true.
		/// </summary>
		private KeypadResponse keypadResponse;
		private bool keypadResponseSelected = false;
		
		/// <summary>
		/// Tag 13 alternative. Its value stays here after another alternative is chosen, until
		/// selectFircomResponse runs again.
		/// </summary>
		private FircomResponse fircomResponse;
		private bool fircomResponseSelected = false;
		
		/// <summary>
		/// Tag 14 alternative. sidecarDiscoveryResponse at tag 36 differs only in the spelling and
		/// case of its prefix, and it is a separate alternative with its own flag.
		/// </summary>
		private SideCarResponse sideCarResponse;
		private bool sideCarResponseSelected = false;
		
		/// <summary>
		/// Tag 15 alternative, at declaration position 15.
		/// </summary>
		private LcdResponse lcdResponse;
		private bool lcdResponseSelected = false;
		
		/// <summary>
		/// Tag 16 alternative, at declaration position 16.
		/// </summary>
		private MagStripeResponse magStripeResponse;
		private bool magStripeResponseSelected = false;
		
		/// <summary>
		/// Tag 17 alternative, at declaration position 17.
		/// </summary>
		private TempSensorResponse tempSensorResponse;
		private bool tempSensorResponseSelected = false;
		
		/// <summary>
		/// Tag 18 alternative, at declaration position 18.
		/// </summary>
		private BioResponse bioResponse;
		private bool bioResponseSelected = false;
		
		/// <summary>
		/// Tag 19 alternative. It is the last one whose tag equals its zero-based declaration
		/// position (19).
		/// </summary>
		private SamResponse2 samResponse2;
		private bool samResponse2Selected = false;
		
		/// <summary>
		/// Tag 21 alternative at declaration position 20. No alternative here uses tag 20, so from
		/// this one on, the tag is one more than the position.
		/// </summary>
		private I2CBusyResponse i2cBusyResponse;
		private bool i2cBusyResponseSelected = false;
		
		/// <summary>
		/// Tag 22 alternative at position 21, following the plus-one rule that starts at
		/// i2cBusyResponse.
		/// </summary>
		private BLEModuleResponse bleModuleResponse;
		private bool bleModuleResponseSelected = false;
		
		/// <summary>
		/// Tag 23 alternative at position 22.
		/// </summary>
		private UHFModuleResponse uhfModuleResponse;
		private bool uhfModuleResponseSelected = false;
		
		/// <summary>
		/// Tag 24 alternative at position 23.
		/// </summary>
		private OsdpModuleResponse osdpModuleResponse;
		private bool osdpModuleResponseSelected = false;
		
		/// <summary>
		/// Tag 25 alternative at position 24.
		/// </summary>
		private OEMPingerResponse oemPingerResponse;
		private bool oemPingerResponseSelected = false;
		
		/// <summary>
		/// Tag 26 alternative at position 25, the third alternative with an i2c prefix.
		/// </summary>
		private I2CPeripheralRawResponse i2cPeripheralRawResponse;
		private bool i2cPeripheralRawResponseSelected = false;
		
		/// <summary>
		/// Tag 27 alternative at position 26. The next one, rfu at position 27, has tag 29 because
		/// no alternative here uses tag 28. From rfu on, the tag is the position plus 2.
		/// </summary>
		private SoundModuleResponse soundModuleResponse;
		private bool soundModuleResponseSelected = false;
		
		/// <summary>
		/// Tag 29 alternative of ASN.1 NULL type, the second after opticalTamperResponse. The
		/// parameterless selectRfu stores a new NullObject here.
		/// </summary>
		private NullObject rfu;
		private bool rfuSelected = false;
		
		/// <summary>
		/// Tag 30 alternative. It holds raw bytes as an OCTET STRING instead of a typed message.
		/// selectOther keeps the caller's array reference, so later changes the caller makes to
		/// that array show up in this Response.
		/// </summary>
		private byte[] other;
		private bool otherSelected = false;
		
		/// <summary>
		/// Tag 31 alternative at position 29.
		/// </summary>
		private Clrc663Response clrc663Response;
		private bool clrc663ResponseSelected = false;
		
		/// <summary>
		/// Tag 32 alternative at position 30.
		/// </summary>
		private BLESeosTestCardResponse bleSeosTestCardResponse;
		private bool bleSeosTestCardResponseSelected = false;
		
		/// <summary>
		/// Tag 33 alternative at position 31.
		/// </summary>
		private UpgradeResponse upgradeResponse;
		private bool upgradeResponseSelected = false;
		
		/// <summary>
		/// Tag 34 alternative at position 32. Its type is UwbExpansionIfResp, while its members use
		/// the name UwbExpansionResponse.
		/// </summary>
		private UwbExpansionIfResp uwbExpansionResponse;
		private bool uwbExpansionResponseSelected = false;
		
		/// <summary>
		/// Tag 35 alternative at position 33.
		/// </summary>
		private DataLoggingResponse dataLoggingResponse;
		private bool dataLoggingResponseSelected = false;
		
		/// <summary>
		/// Tag 36 alternative at position 34, the highest tag and the last of the 35 alternatives.
		/// Most select methods clear its flag as their final step.
		/// </summary>
		private SidecarDiscoveryResponse sidecarDiscoveryResponse;
		private bool sidecarDiscoveryResponseSelected = false;
		

		/// <summary>
		/// Leaves all 35 value fields null and all 35 flags false. Every is...Selected method
		/// returns false until a select method or property setter runs.
		/// </summary>
		public Response() {
		}

		/// <summary>
		/// Built once when the type is first initialised, from typeof(Response) through the org.bn
		/// CoderFactory. All instances share it through PreparedData, so it depends only on the
		/// type, never on which alternative an instance has chosen.
		/// </summary>
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(Response));
		
		/// <summary>
		/// Tag 0. The getter reads the field and ignores the flag. The setter calls
		/// selectHfResponse, so any assignment, null included, makes this the chosen alternative
		/// and clears the other flags.
		/// </summary>
		[ASN1Element(IsOptional =  false , Tag = 0, HasTag =  true , Name = "hfResponse" , HasDefaultValue =  false )]
		public HFCommandResponse HfResponse
		{ 
			// Returns whatever was last stored, even if another alternative has been chosen since.
			get { return hfResponse; }
			
			set { 
			    // Going through the select method keeps the flags consistent. Writing hfResponse
			    // directly would change the value without choosing the alternative.
			    selectHfResponse(value) ;
			}
		}
		
		/// <summary>
		/// Tag 1. Example: after r.HfResponse = a and then r.ContactResponse = b, contactResponse
		/// is chosen and hfResponse is not, yet r.HfResponse still returns a.
		/// </summary>
		[ASN1Element(IsOptional =  false , Tag = 1, HasTag =  true , Name = "contactResponse" , HasDefaultValue =  false )]
		public ContactResponse ContactResponse
		{ 
			get { return contactResponse; }
			
			set { 
			    selectContactResponse(value) ;
			}
		}
		
		/// <summary>
		/// Tag 2. When several properties are assigned in turn, the last assignment decides which
		/// alternative is chosen.
		/// </summary>
		[ASN1Element(IsOptional =  false , Tag = 2, HasTag =  true , Name = "coreResponse" , HasDefaultValue =  false )]
		public CoreResponse CoreResponse
		{ 
			get { return coreResponse; }
			
			set { 
			    selectCoreResponse(value) ;
			}
		}
		
		/// <summary>
		/// Tag 3. The Name in the attribute matches the private field name, while the property name
		/// starts upper-case.
		/// </summary>
		[ASN1Element(IsOptional =  false , Tag = 3, HasTag =  true , Name = "wiegandResponse" , HasDefaultValue =  false )]
		public WiegandResponse WiegandResponse
		{ 
			get { return wiegandResponse; }
			
			set { 
			    selectWiegandResponse(value) ;
			}
		}
		
		/// <summary>
		/// Tag 4. A null result from this getter can mean never set or set to null, and neither
		/// case shows whether the alternative is chosen.
		/// </summary>
		[ASN1Element(IsOptional =  false , Tag = 4, HasTag =  true , Name = "hwioResponse" , HasDefaultValue =  false )]
		public HwioResponse HwioResponse
		{ 
			get { return hwioResponse; }
			
			set { 
			    selectHwioResponse(value) ;
			}
		}
		
		/// <summary>
		/// Tag 5. The property is named LfResponse, but its type is LFCommandResponse.
		/// </summary>
		[ASN1Element(IsOptional =  false , Tag = 5, HasTag =  true , Name = "lfResponse" , HasDefaultValue =  false )]
		public LFCommandResponse LfResponse
		{ 
			get { return lfResponse; }
			
			set { 
			    selectLfResponse(value) ;
			}
		}
		
		/// <summary>
		/// Tag 6, with an extra ASN1Null attribute marking this alternative as NULL type. Assigning
		/// any NullObject through this setter, or null, chooses it.
		/// </summary>
		[ASN1Null(Name = "opticalTamperResponse")]
		[ASN1Element(IsOptional =  false , Tag = 6, HasTag =  true , Name = "opticalTamperResponse" , HasDefaultValue =  false )]
		public NullObject OpticalTamperResponse
		{ 
			get { return opticalTamperResponse; }
			
			set { 
			    selectOpticalTamperResponse(value) ;
			}
		}
		
		/// <summary>
		/// Tag 7. The property is named SmResponse, and its type is SerialModuleResponse.
		/// </summary>
		[ASN1Element(IsOptional =  false , Tag = 7, HasTag =  true , Name = "smResponse" , HasDefaultValue =  false )]
		public SerialModuleResponse SmResponse
		{ 
			get { return smResponse; }
			
			set { 
			    selectSmResponse(value) ;
			}
		}
		
		/// <summary>
		/// Tag 8. Every alternative's attribute here has IsOptional false, HasTag true and
		/// HasDefaultValue false, and the alternatives differ only in Tag and Name.
		/// </summary>
		[ASN1Element(IsOptional =  false , Tag = 8, HasTag =  true , Name = "creoIpcResponse" , HasDefaultValue =  false )]
		public CreoIpcResponse CreoIpcResponse
		{ 
			get { return creoIpcResponse; }
			
			set { 
			    selectCreoIpcResponse(value) ;
			}
		}
		
		/// <summary>
		/// Tag 9. I2cResponse is a separate property from I2cBusyResponse and
		/// I2cPeripheralRawResponse.
		/// </summary>
		[ASN1Element(IsOptional =  false , Tag = 9, HasTag =  true , Name = "i2cResponse" , HasDefaultValue =  false )]
		public I2CResponse I2cResponse
		{ 
			get { return i2cResponse; }
			
			set { 
			    selectI2cResponse(value) ;
			}
		}
		
		/// <summary>
		/// Tag 10. SamResponse is a separate alternative from SamResponse2 at tag 19.
		/// </summary>
		[ASN1Element(IsOptional =  false , Tag = 10, HasTag =  true , Name = "samResponse" , HasDefaultValue =  false )]
		public SamResponse SamResponse
		{ 
			get { return samResponse; }
			
			set { 
			    selectSamResponse(value) ;
			}
		}
		
		/// <summary>
		/// Tag 11. Assigning SdrResponse while keypadResponse is chosen turns
		/// keypadResponseSelected false and sdrResponseSelected true in one call.
		/// </summary>
		[ASN1Element(IsOptional =  false , Tag = 11, HasTag =  true , Name = "sdrResponse" , HasDefaultValue =  false )]
		public SdrResponse SdrResponse
		{ 
			get { return sdrResponse; }
			
			set { 
			    selectSdrResponse(value) ;
			}
		}
		
		/// <summary>
		/// Tag 12. Getting KeypadResponse never changes any flag; only the setter does.
		/// </summary>
		[ASN1Element(IsOptional =  false , Tag = 12, HasTag =  true , Name = "keypadResponse" , HasDefaultValue =  false )]
		public KeypadResponse KeypadResponse
		{ 
			get { return keypadResponse; }
			
			set { 
			    selectKeypadResponse(value) ;
			}
		}
		
		/// <summary>
		/// Tag 13. Setting FircomResponse to the value it already holds still runs all 35 flag
		/// writes in selectFircomResponse.
		/// </summary>
		[ASN1Element(IsOptional =  false , Tag = 13, HasTag =  true , Name = "fircomResponse" , HasDefaultValue =  false )]
		public FircomResponse FircomResponse
		{ 
			get { return fircomResponse; }
			
			set { 
			    selectFircomResponse(value) ;
			}
		}
		
		/// <summary>
		/// Tag 14. Keep it apart from SidecarDiscoveryResponse at tag 36, whose name differs only
		/// in case.
		/// </summary>
		[ASN1Element(IsOptional =  false , Tag = 14, HasTag =  true , Name = "sideCarResponse" , HasDefaultValue =  false )]
		public SideCarResponse SideCarResponse
		{ 
			get { return sideCarResponse; }
			
			set { 
			    selectSideCarResponse(value) ;
			}
		}
		
		/// <summary>
		/// Tag 15. The tag equals the declaration position here, as it does for every alternative
		/// from tag 0 to tag 19.
		/// </summary>
		[ASN1Element(IsOptional =  false , Tag = 15, HasTag =  true , Name = "lcdResponse" , HasDefaultValue =  false )]
		public LcdResponse LcdResponse
		{ 
			get { return lcdResponse; }
			
			set { 
			    selectLcdResponse(value) ;
			}
		}
		
		/// <summary>
		/// Tag 16. The setter goes through selectMagStripeResponse.
		/// </summary>
		[ASN1Element(IsOptional =  false , Tag = 16, HasTag =  true , Name = "magStripeResponse" , HasDefaultValue =  false )]
		public MagStripeResponse MagStripeResponse
		{ 
			get { return magStripeResponse; }
			
			set { 
			    selectMagStripeResponse(value) ;
			}
		}
		
		/// <summary>
		/// Tag 17. The setter goes through selectTempSensorResponse.
		/// </summary>
		[ASN1Element(IsOptional =  false , Tag = 17, HasTag =  true , Name = "tempSensorResponse" , HasDefaultValue =  false )]
		public TempSensorResponse TempSensorResponse
		{ 
			get { return tempSensorResponse; }
			
			set { 
			    selectTempSensorResponse(value) ;
			}
		}
		
		/// <summary>
		/// Tag 18. The setter goes through selectBioResponse.
		/// </summary>
		[ASN1Element(IsOptional =  false , Tag = 18, HasTag =  true , Name = "bioResponse" , HasDefaultValue =  false )]
		public BioResponse BioResponse
		{ 
			get { return bioResponse; }
			
			set { 
			    selectBioResponse(value) ;
			}
		}
		
		/// <summary>
		/// Tag 19, the last tag that equals its declaration position.
		/// </summary>
		[ASN1Element(IsOptional =  false , Tag = 19, HasTag =  true , Name = "samResponse2" , HasDefaultValue =  false )]
		public SamResponse2 SamResponse2
		{ 
			get { return samResponse2; }
			
			set { 
			    selectSamResponse2(value) ;
			}
		}
		
		/// <summary>
		/// Tag 21 at position 20, because no property here carries tag 20.
		/// </summary>
		[ASN1Element(IsOptional =  false , Tag = 21, HasTag =  true , Name = "i2cBusyResponse" , HasDefaultValue =  false )]
		public I2CBusyResponse I2cBusyResponse
		{ 
			get { return i2cBusyResponse; }
			
			set { 
			    selectI2cBusyResponse(value) ;
			}
		}
		
		/// <summary>
		/// Tag 22 at position 21.
		/// </summary>
		[ASN1Element(IsOptional =  false , Tag = 22, HasTag =  true , Name = "bleModuleResponse" , HasDefaultValue =  false )]
		public BLEModuleResponse BleModuleResponse
		{ 
			get { return bleModuleResponse; }
			
			set { 
			    selectBleModuleResponse(value) ;
			}
		}
		
		/// <summary>
		/// Tag 23 at position 22.
		/// </summary>
		[ASN1Element(IsOptional =  false , Tag = 23, HasTag =  true , Name = "uhfModuleResponse" , HasDefaultValue =  false )]
		public UHFModuleResponse UhfModuleResponse
		{ 
			get { return uhfModuleResponse; }
			
			set { 
			    selectUhfModuleResponse(value) ;
			}
		}
		
		/// <summary>
		/// Tag 24 at position 23.
		/// </summary>
		[ASN1Element(IsOptional =  false , Tag = 24, HasTag =  true , Name = "osdpModuleResponse" , HasDefaultValue =  false )]
		public OsdpModuleResponse OsdpModuleResponse
		{ 
			get { return osdpModuleResponse; }
			
			set { 
			    selectOsdpModuleResponse(value) ;
			}
		}
		
		/// <summary>
		/// Tag 25 at position 24.
		/// </summary>
		[ASN1Element(IsOptional =  false , Tag = 25, HasTag =  true , Name = "oemPingerResponse" , HasDefaultValue =  false )]
		public OEMPingerResponse OemPingerResponse
		{ 
			get { return oemPingerResponse; }
			
			set { 
			    selectOemPingerResponse(value) ;
			}
		}
		
		/// <summary>
		/// Tag 26 at position 25.
		/// </summary>
		[ASN1Element(IsOptional =  false , Tag = 26, HasTag =  true , Name = "i2cPeripheralRawResponse" , HasDefaultValue =  false )]
		public I2CPeripheralRawResponse I2cPeripheralRawResponse
		{ 
			get { return i2cPeripheralRawResponse; }
			
			set { 
			    selectI2cPeripheralRawResponse(value) ;
			}
		}
		
		/// <summary>
		/// Tag 27 at position 26, the last before tag 28 is skipped.
		/// </summary>
		[ASN1Element(IsOptional =  false , Tag = 27, HasTag =  true , Name = "soundModuleResponse" , HasDefaultValue =  false )]
		public SoundModuleResponse SoundModuleResponse
		{ 
			get { return soundModuleResponse; }
			
			set { 
			    selectSoundModuleResponse(value) ;
			}
		}
		
		/// <summary>
		/// Tag 29 with ASN1Null, the second NULL-type alternative. At position 27, its tag is the
		/// position plus 2, and that holds for every alternative after it.
		/// </summary>
		[ASN1Null(Name = "rfu")]
		[ASN1Element(IsOptional =  false , Tag = 29, HasTag =  true , Name = "rfu" , HasDefaultValue =  false )]
		public NullObject Rfu
		{ 
			get { return rfu; }
			
			set { 
			    selectRfu(value) ;
			}
		}
		
		/// <summary>
		/// Tag 30 with ASN1OctetString, whose Name is empty. The value is the byte array itself,
		/// passed and returned by reference.
		/// </summary>
		[ASN1Element(IsOptional =  false , Tag = 30, HasTag =  true , Name = "other" , HasDefaultValue =  false )]
		[ASN1OctetString(Name = "")]
		public byte[] Other
		{ 
			get { return other; }
			
			set { 
			    selectOther(value) ;
			}
		}
		
		/// <summary>
		/// Tag 31 at position 29.
		/// </summary>
		[ASN1Element(IsOptional =  false , Tag = 31, HasTag =  true , Name = "clrc663Response" , HasDefaultValue =  false )]
		public Clrc663Response Clrc663Response
		{ 
			get { return clrc663Response; }
			
			set { 
			    selectClrc663Response(value) ;
			}
		}
		
		/// <summary>
		/// Tag 32 at position 30.
		/// </summary>
		[ASN1Element(IsOptional =  false , Tag = 32, HasTag =  true , Name = "bleSeosTestCardResponse" , HasDefaultValue =  false )]
		public BLESeosTestCardResponse BleSeosTestCardResponse
		{ 
			get { return bleSeosTestCardResponse; }
			
			set { 
			    selectBleSeosTestCardResponse(value) ;
			}
		}
		
		/// <summary>
		/// Tag 33 at position 31.
		/// </summary>
		[ASN1Element(IsOptional =  false , Tag = 33, HasTag =  true , Name = "upgradeResponse" , HasDefaultValue =  false )]
		public UpgradeResponse UpgradeResponse
		{ 
			get { return upgradeResponse; }
			
			set { 
			    selectUpgradeResponse(value) ;
			}
		}
		
		/// <summary>
		/// Tag 34. The property is named UwbExpansionResponse, but its type is UwbExpansionIfResp.
		/// </summary>
		[ASN1Element(IsOptional =  false , Tag = 34, HasTag =  true , Name = "uwbExpansionResponse" , HasDefaultValue =  false )]
		public UwbExpansionIfResp UwbExpansionResponse
		{ 
			get { return uwbExpansionResponse; }
			
			set { 
			    selectUwbExpansionResponse(value) ;
			}
		}
		
		/// <summary>
		/// Tag 35 at position 33.
		/// </summary>
		[ASN1Element(IsOptional =  false , Tag = 35, HasTag =  true , Name = "dataLoggingResponse" , HasDefaultValue =  false )]
		public DataLoggingResponse DataLoggingResponse
		{ 
			get { return dataLoggingResponse; }
			
			set { 
			    selectDataLoggingResponse(value) ;
			}
		}
		
		/// <summary>
		/// Tag 36, the highest. Any new alternative needs a tag different from all 35 listed in
		/// this class.
		/// </summary>
		[ASN1Element(IsOptional =  false , Tag = 36, HasTag =  true , Name = "sidecarDiscoveryResponse" , HasDefaultValue =  false )]
		public SidecarDiscoveryResponse SidecarDiscoveryResponse
		{ 
			get { return sidecarDiscoveryResponse; }
			
			set { 
			    selectSidecarDiscoveryResponse(value) ;
			}
		}
		
		/// <summary>
		/// Reads only the flag, never the value. It returns true from a selectHfResponse call
		/// (direct or through the HfResponse setter) until any other select method runs.
		/// </summary>
		public bool isHfResponseSelected() {
			return this.hfResponseSelected;
		}

		/// <summary>
		/// Chooses tag 0. It stores val, sets its own flag and clears the other 34. val is not
		/// checked, so null is stored and still marks the alternative as chosen, and a second call
		/// just replaces the value.
		/// </summary>
		public void selectHfResponse(HFCommandResponse val) {
			// Overwrites only this alternative's value. Values stored earlier for other
			// alternatives are left as they were.
			this.hfResponse = val;
			
			// One true line followed by 34 false lines keeps a single flag set. Adding an
			// alternative means adding its false line here and in every other select method;
			// otherwise two flags could end up true.
			this.hfResponseSelected = true;
			this.contactResponseSelected = false;
			this.coreResponseSelected = false;
			this.wiegandResponseSelected = false;
			this.hwioResponseSelected = false;
			this.lfResponseSelected = false;
			this.opticalTamperResponseSelected = false;
			this.smResponseSelected = false;
			this.creoIpcResponseSelected = false;
			this.i2cResponseSelected = false;
			this.samResponseSelected = false;
			this.sdrResponseSelected = false;
			this.keypadResponseSelected = false;
			this.fircomResponseSelected = false;
			this.sideCarResponseSelected = false;
			this.lcdResponseSelected = false;
			this.magStripeResponseSelected = false;
			this.tempSensorResponseSelected = false;
			this.bioResponseSelected = false;
			this.samResponse2Selected = false;
			this.i2cBusyResponseSelected = false;
			this.bleModuleResponseSelected = false;
			this.uhfModuleResponseSelected = false;
			this.osdpModuleResponseSelected = false;
			this.oemPingerResponseSelected = false;
			this.i2cPeripheralRawResponseSelected = false;
			this.soundModuleResponseSelected = false;
			this.rfuSelected = false;
			this.otherSelected = false;
			this.clrc663ResponseSelected = false;
			this.bleSeosTestCardResponseSelected = false;
			this.upgradeResponseSelected = false;
			this.uwbExpansionResponseSelected = false;
			this.dataLoggingResponseSelected = false;
			this.sidecarDiscoveryResponseSelected = false;
		}
		
		/// <summary>
		/// Only the flag is read, so contactResponse may be non-null while this returns false.
		/// </summary>
		public bool isContactResponseSelected() {
			return this.contactResponseSelected;
		}

		/// <summary>
		/// Chooses tag 1. Example: with hfResponse chosen, this call makes hfResponseSelected false
		/// and contactResponseSelected true, while hfResponse keeps its old value.
		/// </summary>
		public void selectContactResponse(ContactResponse val) {
			this.contactResponse = val;
			
			this.contactResponseSelected = true;
			this.hfResponseSelected = false;
			this.coreResponseSelected = false;
			this.wiegandResponseSelected = false;
			this.hwioResponseSelected = false;
			this.lfResponseSelected = false;
			this.opticalTamperResponseSelected = false;
			this.smResponseSelected = false;
			this.creoIpcResponseSelected = false;
			this.i2cResponseSelected = false;
			this.samResponseSelected = false;
			this.sdrResponseSelected = false;
			this.keypadResponseSelected = false;
			this.fircomResponseSelected = false;
			this.sideCarResponseSelected = false;
			this.lcdResponseSelected = false;
			this.magStripeResponseSelected = false;
			this.tempSensorResponseSelected = false;
			this.bioResponseSelected = false;
			this.samResponse2Selected = false;
			this.i2cBusyResponseSelected = false;
			this.bleModuleResponseSelected = false;
			this.uhfModuleResponseSelected = false;
			this.osdpModuleResponseSelected = false;
			this.oemPingerResponseSelected = false;
			this.i2cPeripheralRawResponseSelected = false;
			this.soundModuleResponseSelected = false;
			this.rfuSelected = false;
			this.otherSelected = false;
			this.clrc663ResponseSelected = false;
			this.bleSeosTestCardResponseSelected = false;
			this.upgradeResponseSelected = false;
			this.uwbExpansionResponseSelected = false;
			this.dataLoggingResponseSelected = false;
			this.sidecarDiscoveryResponseSelected = false;
		}
		
		/// <summary>
		/// A fresh Response returns false here, as it does from every is...Selected method.
		/// </summary>
		public bool isCoreResponseSelected() {
			return this.coreResponseSelected;
		}

		/// <summary>
		/// Chooses tag 2. The flag list below follows declaration order and skips
		/// coreResponseSelected, which is set to true just above it.
		/// </summary>
		public void selectCoreResponse(CoreResponse val) {
			this.coreResponse = val;
			
			this.coreResponseSelected = true;
			this.hfResponseSelected = false;
			this.contactResponseSelected = false;
			this.wiegandResponseSelected = false;
			this.hwioResponseSelected = false;
			this.lfResponseSelected = false;
			this.opticalTamperResponseSelected = false;
			this.smResponseSelected = false;
			this.creoIpcResponseSelected = false;
			this.i2cResponseSelected = false;
			this.samResponseSelected = false;
			this.sdrResponseSelected = false;
			this.keypadResponseSelected = false;
			this.fircomResponseSelected = false;
			this.sideCarResponseSelected = false;
			this.lcdResponseSelected = false;
			this.magStripeResponseSelected = false;
			this.tempSensorResponseSelected = false;
			this.bioResponseSelected = false;
			this.samResponse2Selected = false;
			this.i2cBusyResponseSelected = false;
			this.bleModuleResponseSelected = false;
			this.uhfModuleResponseSelected = false;
			this.osdpModuleResponseSelected = false;
			this.oemPingerResponseSelected = false;
			this.i2cPeripheralRawResponseSelected = false;
			this.soundModuleResponseSelected = false;
			this.rfuSelected = false;
			this.otherSelected = false;
			this.clrc663ResponseSelected = false;
			this.bleSeosTestCardResponseSelected = false;
			this.upgradeResponseSelected = false;
			this.uwbExpansionResponseSelected = false;
			this.dataLoggingResponseSelected = false;
			this.sidecarDiscoveryResponseSelected = false;
		}
		
		/// <summary>
		/// Use this check together with the WiegandResponse getter, because the getter alone cannot
		/// tell a chosen value from an old one.
		/// </summary>
		public bool isWiegandResponseSelected() {
			return this.wiegandResponseSelected;
		}

		/// <summary>
		/// Chooses tag 3. Assigning through the WiegandResponse setter has exactly the same effect.
		/// </summary>
		public void selectWiegandResponse(WiegandResponse val) {
			this.wiegandResponse = val;
			
			this.wiegandResponseSelected = true;
			this.hfResponseSelected = false;
			this.contactResponseSelected = false;
			this.coreResponseSelected = false;
			this.hwioResponseSelected = false;
			this.lfResponseSelected = false;
			this.opticalTamperResponseSelected = false;
			this.smResponseSelected = false;
			this.creoIpcResponseSelected = false;
			this.i2cResponseSelected = false;
			this.samResponseSelected = false;
			this.sdrResponseSelected = false;
			this.keypadResponseSelected = false;
			this.fircomResponseSelected = false;
			this.sideCarResponseSelected = false;
			this.lcdResponseSelected = false;
			this.magStripeResponseSelected = false;
			this.tempSensorResponseSelected = false;
			this.bioResponseSelected = false;
			this.samResponse2Selected = false;
			this.i2cBusyResponseSelected = false;
			this.bleModuleResponseSelected = false;
			this.uhfModuleResponseSelected = false;
			this.osdpModuleResponseSelected = false;
			this.oemPingerResponseSelected = false;
			this.i2cPeripheralRawResponseSelected = false;
			this.soundModuleResponseSelected = false;
			this.rfuSelected = false;
			this.otherSelected = false;
			this.clrc663ResponseSelected = false;
			this.bleSeosTestCardResponseSelected = false;
			this.upgradeResponseSelected = false;
			this.uwbExpansionResponseSelected = false;
			this.dataLoggingResponseSelected = false;
			this.sidecarDiscoveryResponseSelected = false;
		}
		
		public bool isHwioResponseSelected() {
			return this.hwioResponseSelected;
		}

		/// <summary>
		/// Chooses tag 4. If hwioResponse is already chosen, the flags end up as they were and only
		/// the value is replaced.
		/// </summary>
		public void selectHwioResponse(HwioResponse val) {
			this.hwioResponse = val;
			
			this.hwioResponseSelected = true;
			this.hfResponseSelected = false;
			this.contactResponseSelected = false;
			this.coreResponseSelected = false;
			this.wiegandResponseSelected = false;
			this.lfResponseSelected = false;
			this.opticalTamperResponseSelected = false;
			this.smResponseSelected = false;
			this.creoIpcResponseSelected = false;
			this.i2cResponseSelected = false;
			this.samResponseSelected = false;
			this.sdrResponseSelected = false;
			this.keypadResponseSelected = false;
			this.fircomResponseSelected = false;
			this.sideCarResponseSelected = false;
			this.lcdResponseSelected = false;
			this.magStripeResponseSelected = false;
			this.tempSensorResponseSelected = false;
			this.bioResponseSelected = false;
			this.samResponse2Selected = false;
			this.i2cBusyResponseSelected = false;
			this.bleModuleResponseSelected = false;
			this.uhfModuleResponseSelected = false;
			this.osdpModuleResponseSelected = false;
			this.oemPingerResponseSelected = false;
			this.i2cPeripheralRawResponseSelected = false;
			this.soundModuleResponseSelected = false;
			this.rfuSelected = false;
			this.otherSelected = false;
			this.clrc663ResponseSelected = false;
			this.bleSeosTestCardResponseSelected = false;
			this.upgradeResponseSelected = false;
			this.uwbExpansionResponseSelected = false;
			this.dataLoggingResponseSelected = false;
			this.sidecarDiscoveryResponseSelected = false;
		}
		
		public bool isLfResponseSelected() {
			return this.lfResponseSelected;
		}

		/// <summary>
		/// Chooses tag 5. The value field of any previously chosen alternative stays as it was;
		/// only its flag drops to false.
		/// </summary>
		public void selectLfResponse(LFCommandResponse val) {
			this.lfResponse = val;
			
			this.lfResponseSelected = true;
			this.hfResponseSelected = false;
			this.contactResponseSelected = false;
			this.coreResponseSelected = false;
			this.wiegandResponseSelected = false;
			this.hwioResponseSelected = false;
			this.opticalTamperResponseSelected = false;
			this.smResponseSelected = false;
			this.creoIpcResponseSelected = false;
			this.i2cResponseSelected = false;
			this.samResponseSelected = false;
			this.sdrResponseSelected = false;
			this.keypadResponseSelected = false;
			this.fircomResponseSelected = false;
			this.sideCarResponseSelected = false;
			this.lcdResponseSelected = false;
			this.magStripeResponseSelected = false;
			this.tempSensorResponseSelected = false;
			this.bioResponseSelected = false;
			this.samResponse2Selected = false;
			this.i2cBusyResponseSelected = false;
			this.bleModuleResponseSelected = false;
			this.uhfModuleResponseSelected = false;
			this.osdpModuleResponseSelected = false;
			this.oemPingerResponseSelected = false;
			this.i2cPeripheralRawResponseSelected = false;
			this.soundModuleResponseSelected = false;
			this.rfuSelected = false;
			this.otherSelected = false;
			this.clrc663ResponseSelected = false;
			this.bleSeosTestCardResponseSelected = false;
			this.upgradeResponseSelected = false;
			this.uwbExpansionResponseSelected = false;
			this.dataLoggingResponseSelected = false;
			this.sidecarDiscoveryResponseSelected = false;
		}
		
		/// <summary>
		/// True after either selectOpticalTamperResponse overload or the OpticalTamperResponse
		/// setter, until another select method runs.
		/// </summary>
		public bool isOpticalTamperResponseSelected() {
			return this.opticalTamperResponseSelected;
		}

		/// <summary>
		/// Shortcut for the NULL alternative. It passes a new NullObject to the overload below, so
		/// the field is not null when the alternative is chosen this way.
		/// </summary>
		public void selectOpticalTamperResponse() {
			selectOpticalTamperResponse(new NullObject());
		}
		
		/// <summary>
		/// Chooses tag 6. The stored NullObject carries no data, and a null argument is accepted
		/// and still chooses the alternative.
		/// </summary>
		public void selectOpticalTamperResponse(NullObject val) {
			this.opticalTamperResponse = val;
			
			this.opticalTamperResponseSelected = true;
			this.hfResponseSelected = false;
			this.contactResponseSelected = false;
			this.coreResponseSelected = false;
			this.wiegandResponseSelected = false;
			this.hwioResponseSelected = false;
			this.lfResponseSelected = false;
			this.smResponseSelected = false;
			this.creoIpcResponseSelected = false;
			this.i2cResponseSelected = false;
			this.samResponseSelected = false;
			this.sdrResponseSelected = false;
			this.keypadResponseSelected = false;
			this.fircomResponseSelected = false;
			this.sideCarResponseSelected = false;
			this.lcdResponseSelected = false;
			this.magStripeResponseSelected = false;
			this.tempSensorResponseSelected = false;
			this.bioResponseSelected = false;
			this.samResponse2Selected = false;
			this.i2cBusyResponseSelected = false;
			this.bleModuleResponseSelected = false;
			this.uhfModuleResponseSelected = false;
			this.osdpModuleResponseSelected = false;
			this.oemPingerResponseSelected = false;
			this.i2cPeripheralRawResponseSelected = false;
			this.soundModuleResponseSelected = false;
			this.rfuSelected = false;
			this.otherSelected = false;
			this.clrc663ResponseSelected = false;
			this.bleSeosTestCardResponseSelected = false;
			this.upgradeResponseSelected = false;
			this.uwbExpansionResponseSelected = false;
			this.dataLoggingResponseSelected = false;
			this.sidecarDiscoveryResponseSelected = false;
		}
		
		public bool isSmResponseSelected() {
			return this.smResponseSelected;
		}

		/// <summary>
		/// Chooses tag 7. It runs the same 35 flag writes as every select method, in declaration
		/// order apart from its own flag.
		/// </summary>
		public void selectSmResponse(SerialModuleResponse val) {
			this.smResponse = val;
			
			this.smResponseSelected = true;
			this.hfResponseSelected = false;
			this.contactResponseSelected = false;
			this.coreResponseSelected = false;
			this.wiegandResponseSelected = false;
			this.hwioResponseSelected = false;
			this.lfResponseSelected = false;
			this.opticalTamperResponseSelected = false;
			this.creoIpcResponseSelected = false;
			this.i2cResponseSelected = false;
			this.samResponseSelected = false;
			this.sdrResponseSelected = false;
			this.keypadResponseSelected = false;
			this.fircomResponseSelected = false;
			this.sideCarResponseSelected = false;
			this.lcdResponseSelected = false;
			this.magStripeResponseSelected = false;
			this.tempSensorResponseSelected = false;
			this.bioResponseSelected = false;
			this.samResponse2Selected = false;
			this.i2cBusyResponseSelected = false;
			this.bleModuleResponseSelected = false;
			this.uhfModuleResponseSelected = false;
			this.osdpModuleResponseSelected = false;
			this.oemPingerResponseSelected = false;
			this.i2cPeripheralRawResponseSelected = false;
			this.soundModuleResponseSelected = false;
			this.rfuSelected = false;
			this.otherSelected = false;
			this.clrc663ResponseSelected = false;
			this.bleSeosTestCardResponseSelected = false;
			this.upgradeResponseSelected = false;
			this.uwbExpansionResponseSelected = false;
			this.dataLoggingResponseSelected = false;
			this.sidecarDiscoveryResponseSelected = false;
		}
		
		public bool isCreoIpcResponseSelected() {
			return this.creoIpcResponseSelected;
		}

		/// <summary>
		/// Chooses tag 8. Afterwards isCreoIpcResponseSelected is the only is...Selected method
		/// that returns true.
		/// </summary>
		public void selectCreoIpcResponse(CreoIpcResponse val) {
			this.creoIpcResponse = val;
			
			this.creoIpcResponseSelected = true;
			this.hfResponseSelected = false;
			this.contactResponseSelected = false;
			this.coreResponseSelected = false;
			this.wiegandResponseSelected = false;
			this.hwioResponseSelected = false;
			this.lfResponseSelected = false;
			this.opticalTamperResponseSelected = false;
			this.smResponseSelected = false;
			this.i2cResponseSelected = false;
			this.samResponseSelected = false;
			this.sdrResponseSelected = false;
			this.keypadResponseSelected = false;
			this.fircomResponseSelected = false;
			this.sideCarResponseSelected = false;
			this.lcdResponseSelected = false;
			this.magStripeResponseSelected = false;
			this.tempSensorResponseSelected = false;
			this.bioResponseSelected = false;
			this.samResponse2Selected = false;
			this.i2cBusyResponseSelected = false;
			this.bleModuleResponseSelected = false;
			this.uhfModuleResponseSelected = false;
			this.osdpModuleResponseSelected = false;
			this.oemPingerResponseSelected = false;
			this.i2cPeripheralRawResponseSelected = false;
			this.soundModuleResponseSelected = false;
			this.rfuSelected = false;
			this.otherSelected = false;
			this.clrc663ResponseSelected = false;
			this.bleSeosTestCardResponseSelected = false;
			this.upgradeResponseSelected = false;
			this.uwbExpansionResponseSelected = false;
			this.dataLoggingResponseSelected = false;
			this.sidecarDiscoveryResponseSelected = false;
		}
		
		public bool isI2cResponseSelected() {
			return this.i2cResponseSelected;
		}

		/// <summary>
		/// Chooses tag 9. Afterwards isI2cBusyResponseSelected and
		/// isI2cPeripheralRawResponseSelected both return false.
		/// </summary>
		public void selectI2cResponse(I2CResponse val) {
			this.i2cResponse = val;
			
			this.i2cResponseSelected = true;
			this.hfResponseSelected = false;
			this.contactResponseSelected = false;
			this.coreResponseSelected = false;
			this.wiegandResponseSelected = false;
			this.hwioResponseSelected = false;
			this.lfResponseSelected = false;
			this.opticalTamperResponseSelected = false;
			this.smResponseSelected = false;
			this.creoIpcResponseSelected = false;
			this.samResponseSelected = false;
			this.sdrResponseSelected = false;
			this.keypadResponseSelected = false;
			this.fircomResponseSelected = false;
			this.sideCarResponseSelected = false;
			this.lcdResponseSelected = false;
			this.magStripeResponseSelected = false;
			this.tempSensorResponseSelected = false;
			this.bioResponseSelected = false;
			this.samResponse2Selected = false;
			this.i2cBusyResponseSelected = false;
			this.bleModuleResponseSelected = false;
			this.uhfModuleResponseSelected = false;
			this.osdpModuleResponseSelected = false;
			this.oemPingerResponseSelected = false;
			this.i2cPeripheralRawResponseSelected = false;
			this.soundModuleResponseSelected = false;
			this.rfuSelected = false;
			this.otherSelected = false;
			this.clrc663ResponseSelected = false;
			this.bleSeosTestCardResponseSelected = false;
			this.upgradeResponseSelected = false;
			this.uwbExpansionResponseSelected = false;
			this.dataLoggingResponseSelected = false;
			this.sidecarDiscoveryResponseSelected = false;
		}
		
		public bool isSamResponseSelected() {
			return this.samResponseSelected;
		}

		/// <summary>
		/// Chooses tag 10. It also clears samResponse2Selected, so the two sam alternatives are
		/// never chosen together.
		/// </summary>
		public void selectSamResponse(SamResponse val) {
			this.samResponse = val;
			
			this.samResponseSelected = true;
			this.hfResponseSelected = false;
			this.contactResponseSelected = false;
			this.coreResponseSelected = false;
			this.wiegandResponseSelected = false;
			this.hwioResponseSelected = false;
			this.lfResponseSelected = false;
			this.opticalTamperResponseSelected = false;
			this.smResponseSelected = false;
			this.creoIpcResponseSelected = false;
			this.i2cResponseSelected = false;
			this.sdrResponseSelected = false;
			this.keypadResponseSelected = false;
			this.fircomResponseSelected = false;
			this.sideCarResponseSelected = false;
			this.lcdResponseSelected = false;
			this.magStripeResponseSelected = false;
			this.tempSensorResponseSelected = false;
			this.bioResponseSelected = false;
			this.samResponse2Selected = false;
			this.i2cBusyResponseSelected = false;
			this.bleModuleResponseSelected = false;
			this.uhfModuleResponseSelected = false;
			this.osdpModuleResponseSelected = false;
			this.oemPingerResponseSelected = false;
			this.i2cPeripheralRawResponseSelected = false;
			this.soundModuleResponseSelected = false;
			this.rfuSelected = false;
			this.otherSelected = false;
			this.clrc663ResponseSelected = false;
			this.bleSeosTestCardResponseSelected = false;
			this.upgradeResponseSelected = false;
			this.uwbExpansionResponseSelected = false;
			this.dataLoggingResponseSelected = false;
			this.sidecarDiscoveryResponseSelected = false;
		}
		
		public bool isSdrResponseSelected() {
			return this.sdrResponseSelected;
		}

		/// <summary>
		/// Chooses tag 11, replacing whatever alternative was chosen before.
		/// </summary>
		public void selectSdrResponse(SdrResponse val) {
			this.sdrResponse = val;
			
			this.sdrResponseSelected = true;
			this.hfResponseSelected = false;
			this.contactResponseSelected = false;
			this.coreResponseSelected = false;
			this.wiegandResponseSelected = false;
			this.hwioResponseSelected = false;
			this.lfResponseSelected = false;
			this.opticalTamperResponseSelected = false;
			this.smResponseSelected = false;
			this.creoIpcResponseSelected = false;
			this.i2cResponseSelected = false;
			this.samResponseSelected = false;
			this.keypadResponseSelected = false;
			this.fircomResponseSelected = false;
			this.sideCarResponseSelected = false;
			this.lcdResponseSelected = false;
			this.magStripeResponseSelected = false;
			this.tempSensorResponseSelected = false;
			this.bioResponseSelected = false;
			this.samResponse2Selected = false;
			this.i2cBusyResponseSelected = false;
			this.bleModuleResponseSelected = false;
			this.uhfModuleResponseSelected = false;
			this.osdpModuleResponseSelected = false;
			this.oemPingerResponseSelected = false;
			this.i2cPeripheralRawResponseSelected = false;
			this.soundModuleResponseSelected = false;
			this.rfuSelected = false;
			this.otherSelected = false;
			this.clrc663ResponseSelected = false;
			this.bleSeosTestCardResponseSelected = false;
			this.upgradeResponseSelected = false;
			this.uwbExpansionResponseSelected = false;
			this.dataLoggingResponseSelected = false;
			this.sidecarDiscoveryResponseSelected = false;
		}
		
		public bool isKeypadResponseSelected() {
			return this.keypadResponseSelected;
		}

		/// <summary>
		/// Chooses tag 12. A null val is stored and still counts as the chosen alternative.
		/// </summary>
		public void selectKeypadResponse(KeypadResponse val) {
			this.keypadResponse = val;
			
			this.keypadResponseSelected = true;
			this.hfResponseSelected = false;
			this.contactResponseSelected = false;
			this.coreResponseSelected = false;
			this.wiegandResponseSelected = false;
			this.hwioResponseSelected = false;
			this.lfResponseSelected = false;
			this.opticalTamperResponseSelected = false;
			this.smResponseSelected = false;
			this.creoIpcResponseSelected = false;
			this.i2cResponseSelected = false;
			this.samResponseSelected = false;
			this.sdrResponseSelected = false;
			this.fircomResponseSelected = false;
			this.sideCarResponseSelected = false;
			this.lcdResponseSelected = false;
			this.magStripeResponseSelected = false;
			this.tempSensorResponseSelected = false;
			this.bioResponseSelected = false;
			this.samResponse2Selected = false;
			this.i2cBusyResponseSelected = false;
			this.bleModuleResponseSelected = false;
			this.uhfModuleResponseSelected = false;
			this.osdpModuleResponseSelected = false;
			this.oemPingerResponseSelected = false;
			this.i2cPeripheralRawResponseSelected = false;
			this.soundModuleResponseSelected = false;
			this.rfuSelected = false;
			this.otherSelected = false;
			this.clrc663ResponseSelected = false;
			this.bleSeosTestCardResponseSelected = false;
			this.upgradeResponseSelected = false;
			this.uwbExpansionResponseSelected = false;
			this.dataLoggingResponseSelected = false;
			this.sidecarDiscoveryResponseSelected = false;
		}
		
		public bool isFircomResponseSelected() {
			return this.fircomResponseSelected;
		}

		/// <summary>
		/// Chooses tag 13. No value field other than fircomResponse is touched.
		/// </summary>
		public void selectFircomResponse(FircomResponse val) {
			this.fircomResponse = val;
			
			this.fircomResponseSelected = true;
			this.hfResponseSelected = false;
			this.contactResponseSelected = false;
			this.coreResponseSelected = false;
			this.wiegandResponseSelected = false;
			this.hwioResponseSelected = false;
			this.lfResponseSelected = false;
			this.opticalTamperResponseSelected = false;
			this.smResponseSelected = false;
			this.creoIpcResponseSelected = false;
			this.i2cResponseSelected = false;
			this.samResponseSelected = false;
			this.sdrResponseSelected = false;
			this.keypadResponseSelected = false;
			this.sideCarResponseSelected = false;
			this.lcdResponseSelected = false;
			this.magStripeResponseSelected = false;
			this.tempSensorResponseSelected = false;
			this.bioResponseSelected = false;
			this.samResponse2Selected = false;
			this.i2cBusyResponseSelected = false;
			this.bleModuleResponseSelected = false;
			this.uhfModuleResponseSelected = false;
			this.osdpModuleResponseSelected = false;
			this.oemPingerResponseSelected = false;
			this.i2cPeripheralRawResponseSelected = false;
			this.soundModuleResponseSelected = false;
			this.rfuSelected = false;
			this.otherSelected = false;
			this.clrc663ResponseSelected = false;
			this.bleSeosTestCardResponseSelected = false;
			this.upgradeResponseSelected = false;
			this.uwbExpansionResponseSelected = false;
			this.dataLoggingResponseSelected = false;
			this.sidecarDiscoveryResponseSelected = false;
		}
		
		public bool isSideCarResponseSelected() {
			return this.sideCarResponseSelected;
		}

		/// <summary>
		/// Chooses tag 14. It clears sidecarDiscoveryResponseSelected like any other flag, despite
		/// the similar name.
		/// </summary>
		public void selectSideCarResponse(SideCarResponse val) {
			this.sideCarResponse = val;
			
			this.sideCarResponseSelected = true;
			this.hfResponseSelected = false;
			this.contactResponseSelected = false;
			this.coreResponseSelected = false;
			this.wiegandResponseSelected = false;
			this.hwioResponseSelected = false;
			this.lfResponseSelected = false;
			this.opticalTamperResponseSelected = false;
			this.smResponseSelected = false;
			this.creoIpcResponseSelected = false;
			this.i2cResponseSelected = false;
			this.samResponseSelected = false;
			this.sdrResponseSelected = false;
			this.keypadResponseSelected = false;
			this.fircomResponseSelected = false;
			this.lcdResponseSelected = false;
			this.magStripeResponseSelected = false;
			this.tempSensorResponseSelected = false;
			this.bioResponseSelected = false;
			this.samResponse2Selected = false;
			this.i2cBusyResponseSelected = false;
			this.bleModuleResponseSelected = false;
			this.uhfModuleResponseSelected = false;
			this.osdpModuleResponseSelected = false;
			this.oemPingerResponseSelected = false;
			this.i2cPeripheralRawResponseSelected = false;
			this.soundModuleResponseSelected = false;
			this.rfuSelected = false;
			this.otherSelected = false;
			this.clrc663ResponseSelected = false;
			this.bleSeosTestCardResponseSelected = false;
			this.upgradeResponseSelected = false;
			this.uwbExpansionResponseSelected = false;
			this.dataLoggingResponseSelected = false;
			this.sidecarDiscoveryResponseSelected = false;
		}
		
		public bool isLcdResponseSelected() {
			return this.lcdResponseSelected;
		}

		/// <summary>
		/// Chooses tag 15. Example: if magStripeResponse was chosen, afterwards only
		/// lcdResponseSelected is true, and magStripeResponse still holds its value.
		/// </summary>
		public void selectLcdResponse(LcdResponse val) {
			this.lcdResponse = val;
			
			this.lcdResponseSelected = true;
			this.hfResponseSelected = false;
			this.contactResponseSelected = false;
			this.coreResponseSelected = false;
			this.wiegandResponseSelected = false;
			this.hwioResponseSelected = false;
			this.lfResponseSelected = false;
			this.opticalTamperResponseSelected = false;
			this.smResponseSelected = false;
			this.creoIpcResponseSelected = false;
			this.i2cResponseSelected = false;
			this.samResponseSelected = false;
			this.sdrResponseSelected = false;
			this.keypadResponseSelected = false;
			this.fircomResponseSelected = false;
			this.sideCarResponseSelected = false;
			this.magStripeResponseSelected = false;
			this.tempSensorResponseSelected = false;
			this.bioResponseSelected = false;
			this.samResponse2Selected = false;
			this.i2cBusyResponseSelected = false;
			this.bleModuleResponseSelected = false;
			this.uhfModuleResponseSelected = false;
			this.osdpModuleResponseSelected = false;
			this.oemPingerResponseSelected = false;
			this.i2cPeripheralRawResponseSelected = false;
			this.soundModuleResponseSelected = false;
			this.rfuSelected = false;
			this.otherSelected = false;
			this.clrc663ResponseSelected = false;
			this.bleSeosTestCardResponseSelected = false;
			this.upgradeResponseSelected = false;
			this.uwbExpansionResponseSelected = false;
			this.dataLoggingResponseSelected = false;
			this.sidecarDiscoveryResponseSelected = false;
		}
		
		public bool isMagStripeResponseSelected() {
			return this.magStripeResponseSelected;
		}

		/// <summary>
		/// Chooses tag 16. The flag writes are plain assignments, so their order has no effect on
		/// the result.
		/// </summary>
		public void selectMagStripeResponse(MagStripeResponse val) {
			this.magStripeResponse = val;
			
			this.magStripeResponseSelected = true;
			this.hfResponseSelected = false;
			this.contactResponseSelected = false;
			this.coreResponseSelected = false;
			this.wiegandResponseSelected = false;
			this.hwioResponseSelected = false;
			this.lfResponseSelected = false;
			this.opticalTamperResponseSelected = false;
			this.smResponseSelected = false;
			this.creoIpcResponseSelected = false;
			this.i2cResponseSelected = false;
			this.samResponseSelected = false;
			this.sdrResponseSelected = false;
			this.keypadResponseSelected = false;
			this.fircomResponseSelected = false;
			this.sideCarResponseSelected = false;
			this.lcdResponseSelected = false;
			this.tempSensorResponseSelected = false;
			this.bioResponseSelected = false;
			this.samResponse2Selected = false;
			this.i2cBusyResponseSelected = false;
			this.bleModuleResponseSelected = false;
			this.uhfModuleResponseSelected = false;
			this.osdpModuleResponseSelected = false;
			this.oemPingerResponseSelected = false;
			this.i2cPeripheralRawResponseSelected = false;
			this.soundModuleResponseSelected = false;
			this.rfuSelected = false;
			this.otherSelected = false;
			this.clrc663ResponseSelected = false;
			this.bleSeosTestCardResponseSelected = false;
			this.upgradeResponseSelected = false;
			this.uwbExpansionResponseSelected = false;
			this.dataLoggingResponseSelected = false;
			this.sidecarDiscoveryResponseSelected = false;
		}
		
		public bool isTempSensorResponseSelected() {
			return this.tempSensorResponseSelected;
		}

		/// <summary>
		/// Chooses tag 17. The previous tempSensorResponse value, if any, is overwritten.
		/// </summary>
		public void selectTempSensorResponse(TempSensorResponse val) {
			this.tempSensorResponse = val;
			
			this.tempSensorResponseSelected = true;
			this.hfResponseSelected = false;
			this.contactResponseSelected = false;
			this.coreResponseSelected = false;
			this.wiegandResponseSelected = false;
			this.hwioResponseSelected = false;
			this.lfResponseSelected = false;
			this.opticalTamperResponseSelected = false;
			this.smResponseSelected = false;
			this.creoIpcResponseSelected = false;
			this.i2cResponseSelected = false;
			this.samResponseSelected = false;
			this.sdrResponseSelected = false;
			this.keypadResponseSelected = false;
			this.fircomResponseSelected = false;
			this.sideCarResponseSelected = false;
			this.lcdResponseSelected = false;
			this.magStripeResponseSelected = false;
			this.bioResponseSelected = false;
			this.samResponse2Selected = false;
			this.i2cBusyResponseSelected = false;
			this.bleModuleResponseSelected = false;
			this.uhfModuleResponseSelected = false;
			this.osdpModuleResponseSelected = false;
			this.oemPingerResponseSelected = false;
			this.i2cPeripheralRawResponseSelected = false;
			this.soundModuleResponseSelected = false;
			this.rfuSelected = false;
			this.otherSelected = false;
			this.clrc663ResponseSelected = false;
			this.bleSeosTestCardResponseSelected = false;
			this.upgradeResponseSelected = false;
			this.uwbExpansionResponseSelected = false;
			this.dataLoggingResponseSelected = false;
			this.sidecarDiscoveryResponseSelected = false;
		}
		
		public bool isBioResponseSelected() {
			return this.bioResponseSelected;
		}

		/// <summary>
		/// Chooses tag 18. Afterwards the BioResponse getter returns val.
		/// </summary>
		public void selectBioResponse(BioResponse val) {
			this.bioResponse = val;
			
			this.bioResponseSelected = true;
			this.hfResponseSelected = false;
			this.contactResponseSelected = false;
			this.coreResponseSelected = false;
			this.wiegandResponseSelected = false;
			this.hwioResponseSelected = false;
			this.lfResponseSelected = false;
			this.opticalTamperResponseSelected = false;
			this.smResponseSelected = false;
			this.creoIpcResponseSelected = false;
			this.i2cResponseSelected = false;
			this.samResponseSelected = false;
			this.sdrResponseSelected = false;
			this.keypadResponseSelected = false;
			this.fircomResponseSelected = false;
			this.sideCarResponseSelected = false;
			this.lcdResponseSelected = false;
			this.magStripeResponseSelected = false;
			this.tempSensorResponseSelected = false;
			this.samResponse2Selected = false;
			this.i2cBusyResponseSelected = false;
			this.bleModuleResponseSelected = false;
			this.uhfModuleResponseSelected = false;
			this.osdpModuleResponseSelected = false;
			this.oemPingerResponseSelected = false;
			this.i2cPeripheralRawResponseSelected = false;
			this.soundModuleResponseSelected = false;
			this.rfuSelected = false;
			this.otherSelected = false;
			this.clrc663ResponseSelected = false;
			this.bleSeosTestCardResponseSelected = false;
			this.upgradeResponseSelected = false;
			this.uwbExpansionResponseSelected = false;
			this.dataLoggingResponseSelected = false;
			this.sidecarDiscoveryResponseSelected = false;
		}
		
		/// <summary>
		/// Separate from isSamResponseSelected. At most one of the two returns true once any select
		/// method has run.
		/// </summary>
		public bool isSamResponse2Selected() {
			return this.samResponse2Selected;
		}

		/// <summary>
		/// Chooses tag 19. It clears samResponseSelected among the 34 other flags.
		/// </summary>
		public void selectSamResponse2(SamResponse2 val) {
			this.samResponse2 = val;
			
			this.samResponse2Selected = true;
			this.hfResponseSelected = false;
			this.contactResponseSelected = false;
			this.coreResponseSelected = false;
			this.wiegandResponseSelected = false;
			this.hwioResponseSelected = false;
			this.lfResponseSelected = false;
			this.opticalTamperResponseSelected = false;
			this.smResponseSelected = false;
			this.creoIpcResponseSelected = false;
			this.i2cResponseSelected = false;
			this.samResponseSelected = false;
			this.sdrResponseSelected = false;
			this.keypadResponseSelected = false;
			this.fircomResponseSelected = false;
			this.sideCarResponseSelected = false;
			this.lcdResponseSelected = false;
			this.magStripeResponseSelected = false;
			this.tempSensorResponseSelected = false;
			this.bioResponseSelected = false;
			this.i2cBusyResponseSelected = false;
			this.bleModuleResponseSelected = false;
			this.uhfModuleResponseSelected = false;
			this.osdpModuleResponseSelected = false;
			this.oemPingerResponseSelected = false;
			this.i2cPeripheralRawResponseSelected = false;
			this.soundModuleResponseSelected = false;
			this.rfuSelected = false;
			this.otherSelected = false;
			this.clrc663ResponseSelected = false;
			this.bleSeosTestCardResponseSelected = false;
			this.upgradeResponseSelected = false;
			this.uwbExpansionResponseSelected = false;
			this.dataLoggingResponseSelected = false;
			this.sidecarDiscoveryResponseSelected = false;
		}
		
		public bool isI2cBusyResponseSelected() {
			return this.i2cBusyResponseSelected;
		}

		/// <summary>
		/// Chooses tag 21. Its flag sits between samResponse2Selected and bleModuleResponseSelected
		/// in every other select method's list.
		/// </summary>
		public void selectI2cBusyResponse(I2CBusyResponse val) {
			this.i2cBusyResponse = val;
			
			this.i2cBusyResponseSelected = true;
			this.hfResponseSelected = false;
			this.contactResponseSelected = false;
			this.coreResponseSelected = false;
			this.wiegandResponseSelected = false;
			this.hwioResponseSelected = false;
			this.lfResponseSelected = false;
			this.opticalTamperResponseSelected = false;
			this.smResponseSelected = false;
			this.creoIpcResponseSelected = false;
			this.i2cResponseSelected = false;
			this.samResponseSelected = false;
			this.sdrResponseSelected = false;
			this.keypadResponseSelected = false;
			this.fircomResponseSelected = false;
			this.sideCarResponseSelected = false;
			this.lcdResponseSelected = false;
			this.magStripeResponseSelected = false;
			this.tempSensorResponseSelected = false;
			this.bioResponseSelected = false;
			this.samResponse2Selected = false;
			this.bleModuleResponseSelected = false;
			this.uhfModuleResponseSelected = false;
			this.osdpModuleResponseSelected = false;
			this.oemPingerResponseSelected = false;
			this.i2cPeripheralRawResponseSelected = false;
			this.soundModuleResponseSelected = false;
			this.rfuSelected = false;
			this.otherSelected = false;
			this.clrc663ResponseSelected = false;
			this.bleSeosTestCardResponseSelected = false;
			this.upgradeResponseSelected = false;
			this.uwbExpansionResponseSelected = false;
			this.dataLoggingResponseSelected = false;
			this.sidecarDiscoveryResponseSelected = false;
		}
		
		public bool isBleModuleResponseSelected() {
			return this.bleModuleResponseSelected;
		}

		/// <summary>
		/// Chooses tag 22. Once an alternative is chosen, no method here returns the object to the
		/// state where no flag is set.
		/// </summary>
		public void selectBleModuleResponse(BLEModuleResponse val) {
			this.bleModuleResponse = val;
			
			this.bleModuleResponseSelected = true;
			this.hfResponseSelected = false;
			this.contactResponseSelected = false;
			this.coreResponseSelected = false;
			this.wiegandResponseSelected = false;
			this.hwioResponseSelected = false;
			this.lfResponseSelected = false;
			this.opticalTamperResponseSelected = false;
			this.smResponseSelected = false;
			this.creoIpcResponseSelected = false;
			this.i2cResponseSelected = false;
			this.samResponseSelected = false;
			this.sdrResponseSelected = false;
			this.keypadResponseSelected = false;
			this.fircomResponseSelected = false;
			this.sideCarResponseSelected = false;
			this.lcdResponseSelected = false;
			this.magStripeResponseSelected = false;
			this.tempSensorResponseSelected = false;
			this.bioResponseSelected = false;
			this.samResponse2Selected = false;
			this.i2cBusyResponseSelected = false;
			this.uhfModuleResponseSelected = false;
			this.osdpModuleResponseSelected = false;
			this.oemPingerResponseSelected = false;
			this.i2cPeripheralRawResponseSelected = false;
			this.soundModuleResponseSelected = false;
			this.rfuSelected = false;
			this.otherSelected = false;
			this.clrc663ResponseSelected = false;
			this.bleSeosTestCardResponseSelected = false;
			this.upgradeResponseSelected = false;
			this.uwbExpansionResponseSelected = false;
			this.dataLoggingResponseSelected = false;
			this.sidecarDiscoveryResponseSelected = false;
		}
		
		public bool isUhfModuleResponseSelected() {
			return this.uhfModuleResponseSelected;
		}

		/// <summary>
		/// Chooses tag 23. The old uhfModuleResponse value is replaced, and other alternatives'
		/// values stay.
		/// </summary>
		public void selectUhfModuleResponse(UHFModuleResponse val) {
			this.uhfModuleResponse = val;
			
			this.uhfModuleResponseSelected = true;
			this.hfResponseSelected = false;
			this.contactResponseSelected = false;
			this.coreResponseSelected = false;
			this.wiegandResponseSelected = false;
			this.hwioResponseSelected = false;
			this.lfResponseSelected = false;
			this.opticalTamperResponseSelected = false;
			this.smResponseSelected = false;
			this.creoIpcResponseSelected = false;
			this.i2cResponseSelected = false;
			this.samResponseSelected = false;
			this.sdrResponseSelected = false;
			this.keypadResponseSelected = false;
			this.fircomResponseSelected = false;
			this.sideCarResponseSelected = false;
			this.lcdResponseSelected = false;
			this.magStripeResponseSelected = false;
			this.tempSensorResponseSelected = false;
			this.bioResponseSelected = false;
			this.samResponse2Selected = false;
			this.i2cBusyResponseSelected = false;
			this.bleModuleResponseSelected = false;
			this.osdpModuleResponseSelected = false;
			this.oemPingerResponseSelected = false;
			this.i2cPeripheralRawResponseSelected = false;
			this.soundModuleResponseSelected = false;
			this.rfuSelected = false;
			this.otherSelected = false;
			this.clrc663ResponseSelected = false;
			this.bleSeosTestCardResponseSelected = false;
			this.upgradeResponseSelected = false;
			this.uwbExpansionResponseSelected = false;
			this.dataLoggingResponseSelected = false;
			this.sidecarDiscoveryResponseSelected = false;
		}
		
		public bool isOsdpModuleResponseSelected() {
			return this.osdpModuleResponseSelected;
		}

		/// <summary>
		/// Chooses tag 24. Afterwards the OsdpModuleResponse getter returns val.
		/// </summary>
		public void selectOsdpModuleResponse(OsdpModuleResponse val) {
			this.osdpModuleResponse = val;
			
			this.osdpModuleResponseSelected = true;
			this.hfResponseSelected = false;
			this.contactResponseSelected = false;
			this.coreResponseSelected = false;
			this.wiegandResponseSelected = false;
			this.hwioResponseSelected = false;
			this.lfResponseSelected = false;
			this.opticalTamperResponseSelected = false;
			this.smResponseSelected = false;
			this.creoIpcResponseSelected = false;
			this.i2cResponseSelected = false;
			this.samResponseSelected = false;
			this.sdrResponseSelected = false;
			this.keypadResponseSelected = false;
			this.fircomResponseSelected = false;
			this.sideCarResponseSelected = false;
			this.lcdResponseSelected = false;
			this.magStripeResponseSelected = false;
			this.tempSensorResponseSelected = false;
			this.bioResponseSelected = false;
			this.samResponse2Selected = false;
			this.i2cBusyResponseSelected = false;
			this.bleModuleResponseSelected = false;
			this.uhfModuleResponseSelected = false;
			this.oemPingerResponseSelected = false;
			this.i2cPeripheralRawResponseSelected = false;
			this.soundModuleResponseSelected = false;
			this.rfuSelected = false;
			this.otherSelected = false;
			this.clrc663ResponseSelected = false;
			this.bleSeosTestCardResponseSelected = false;
			this.upgradeResponseSelected = false;
			this.uwbExpansionResponseSelected = false;
			this.dataLoggingResponseSelected = false;
			this.sidecarDiscoveryResponseSelected = false;
		}
		
		public bool isOemPingerResponseSelected() {
			return this.oemPingerResponseSelected;
		}

		/// <summary>
		/// Chooses tag 25. Afterwards the OemPingerResponse getter returns val.
		/// </summary>
		public void selectOemPingerResponse(OEMPingerResponse val) {
			this.oemPingerResponse = val;
			
			this.oemPingerResponseSelected = true;
			this.hfResponseSelected = false;
			this.contactResponseSelected = false;
			this.coreResponseSelected = false;
			this.wiegandResponseSelected = false;
			this.hwioResponseSelected = false;
			this.lfResponseSelected = false;
			this.opticalTamperResponseSelected = false;
			this.smResponseSelected = false;
			this.creoIpcResponseSelected = false;
			this.i2cResponseSelected = false;
			this.samResponseSelected = false;
			this.sdrResponseSelected = false;
			this.keypadResponseSelected = false;
			this.fircomResponseSelected = false;
			this.sideCarResponseSelected = false;
			this.lcdResponseSelected = false;
			this.magStripeResponseSelected = false;
			this.tempSensorResponseSelected = false;
			this.bioResponseSelected = false;
			this.samResponse2Selected = false;
			this.i2cBusyResponseSelected = false;
			this.bleModuleResponseSelected = false;
			this.uhfModuleResponseSelected = false;
			this.osdpModuleResponseSelected = false;
			this.i2cPeripheralRawResponseSelected = false;
			this.soundModuleResponseSelected = false;
			this.rfuSelected = false;
			this.otherSelected = false;
			this.clrc663ResponseSelected = false;
			this.bleSeosTestCardResponseSelected = false;
			this.upgradeResponseSelected = false;
			this.uwbExpansionResponseSelected = false;
			this.dataLoggingResponseSelected = false;
			this.sidecarDiscoveryResponseSelected = false;
		}
		
		public bool isI2cPeripheralRawResponseSelected() {
			return this.i2cPeripheralRawResponseSelected;
		}

		/// <summary>
		/// Chooses tag 26. Afterwards i2cResponseSelected and i2cBusyResponseSelected are both
		/// false.
		/// </summary>
		public void selectI2cPeripheralRawResponse(I2CPeripheralRawResponse val) {
			this.i2cPeripheralRawResponse = val;
			
			this.i2cPeripheralRawResponseSelected = true;
			this.hfResponseSelected = false;
			this.contactResponseSelected = false;
			this.coreResponseSelected = false;
			this.wiegandResponseSelected = false;
			this.hwioResponseSelected = false;
			this.lfResponseSelected = false;
			this.opticalTamperResponseSelected = false;
			this.smResponseSelected = false;
			this.creoIpcResponseSelected = false;
			this.i2cResponseSelected = false;
			this.samResponseSelected = false;
			this.sdrResponseSelected = false;
			this.keypadResponseSelected = false;
			this.fircomResponseSelected = false;
			this.sideCarResponseSelected = false;
			this.lcdResponseSelected = false;
			this.magStripeResponseSelected = false;
			this.tempSensorResponseSelected = false;
			this.bioResponseSelected = false;
			this.samResponse2Selected = false;
			this.i2cBusyResponseSelected = false;
			this.bleModuleResponseSelected = false;
			this.uhfModuleResponseSelected = false;
			this.osdpModuleResponseSelected = false;
			this.oemPingerResponseSelected = false;
			this.soundModuleResponseSelected = false;
			this.rfuSelected = false;
			this.otherSelected = false;
			this.clrc663ResponseSelected = false;
			this.bleSeosTestCardResponseSelected = false;
			this.upgradeResponseSelected = false;
			this.uwbExpansionResponseSelected = false;
			this.dataLoggingResponseSelected = false;
			this.sidecarDiscoveryResponseSelected = false;
		}
		
		public bool isSoundModuleResponseSelected() {
			return this.soundModuleResponseSelected;
		}

		/// <summary>
		/// Chooses tag 27. Afterwards the SoundModuleResponse getter returns val.
		/// </summary>
		public void selectSoundModuleResponse(SoundModuleResponse val) {
			this.soundModuleResponse = val;
			
			this.soundModuleResponseSelected = true;
			this.hfResponseSelected = false;
			this.contactResponseSelected = false;
			this.coreResponseSelected = false;
			this.wiegandResponseSelected = false;
			this.hwioResponseSelected = false;
			this.lfResponseSelected = false;
			this.opticalTamperResponseSelected = false;
			this.smResponseSelected = false;
			this.creoIpcResponseSelected = false;
			this.i2cResponseSelected = false;
			this.samResponseSelected = false;
			this.sdrResponseSelected = false;
			this.keypadResponseSelected = false;
			this.fircomResponseSelected = false;
			this.sideCarResponseSelected = false;
			this.lcdResponseSelected = false;
			this.magStripeResponseSelected = false;
			this.tempSensorResponseSelected = false;
			this.bioResponseSelected = false;
			this.samResponse2Selected = false;
			this.i2cBusyResponseSelected = false;
			this.bleModuleResponseSelected = false;
			this.uhfModuleResponseSelected = false;
			this.osdpModuleResponseSelected = false;
			this.oemPingerResponseSelected = false;
			this.i2cPeripheralRawResponseSelected = false;
			this.rfuSelected = false;
			this.otherSelected = false;
			this.clrc663ResponseSelected = false;
			this.bleSeosTestCardResponseSelected = false;
			this.upgradeResponseSelected = false;
			this.uwbExpansionResponseSelected = false;
			this.dataLoggingResponseSelected = false;
			this.sidecarDiscoveryResponseSelected = false;
		}
		
		/// <summary>
		/// True after either selectRfu overload or the Rfu setter, until another select method
		/// runs.
		/// </summary>
		public bool isRfuSelected() {
			return this.rfuSelected;
		}

		/// <summary>
		/// Shortcut that stores a new NullObject through the overload below, so rfu is not null
		/// when chosen this way.
		/// </summary>
		public void selectRfu() {
			selectRfu(new NullObject());
		}
		
		/// <summary>
		/// Chooses tag 29. val may be any NullObject or null, and the alternative is chosen either
		/// way.
		/// </summary>
		public void selectRfu(NullObject val) {
			this.rfu = val;
			
			this.rfuSelected = true;
			this.hfResponseSelected = false;
			this.contactResponseSelected = false;
			this.coreResponseSelected = false;
			this.wiegandResponseSelected = false;
			this.hwioResponseSelected = false;
			this.lfResponseSelected = false;
			this.opticalTamperResponseSelected = false;
			this.smResponseSelected = false;
			this.creoIpcResponseSelected = false;
			this.i2cResponseSelected = false;
			this.samResponseSelected = false;
			this.sdrResponseSelected = false;
			this.keypadResponseSelected = false;
			this.fircomResponseSelected = false;
			this.sideCarResponseSelected = false;
			this.lcdResponseSelected = false;
			this.magStripeResponseSelected = false;
			this.tempSensorResponseSelected = false;
			this.bioResponseSelected = false;
			this.samResponse2Selected = false;
			this.i2cBusyResponseSelected = false;
			this.bleModuleResponseSelected = false;
			this.uhfModuleResponseSelected = false;
			this.osdpModuleResponseSelected = false;
			this.oemPingerResponseSelected = false;
			this.i2cPeripheralRawResponseSelected = false;
			this.soundModuleResponseSelected = false;
			this.otherSelected = false;
			this.clrc663ResponseSelected = false;
			this.bleSeosTestCardResponseSelected = false;
			this.upgradeResponseSelected = false;
			this.uwbExpansionResponseSelected = false;
			this.dataLoggingResponseSelected = false;
			this.sidecarDiscoveryResponseSelected = false;
		}
		
		/// <summary>
		/// True even when the stored array is null or empty, as long as selectOther was the most
		/// recent select call.
		/// </summary>
		public bool isOtherSelected() {
			return this.otherSelected;
		}

		/// <summary>
		/// Chooses tag 30. It keeps the caller's array reference, not a copy, and accepts an empty
		/// or null array as the chosen value.
		/// </summary>
		public void selectOther(byte[] val) {
			this.other = val;
			
			this.otherSelected = true;
			this.hfResponseSelected = false;
			this.contactResponseSelected = false;
			this.coreResponseSelected = false;
			this.wiegandResponseSelected = false;
			this.hwioResponseSelected = false;
			this.lfResponseSelected = false;
			this.opticalTamperResponseSelected = false;
			this.smResponseSelected = false;
			this.creoIpcResponseSelected = false;
			this.i2cResponseSelected = false;
			this.samResponseSelected = false;
			this.sdrResponseSelected = false;
			this.keypadResponseSelected = false;
			this.fircomResponseSelected = false;
			this.sideCarResponseSelected = false;
			this.lcdResponseSelected = false;
			this.magStripeResponseSelected = false;
			this.tempSensorResponseSelected = false;
			this.bioResponseSelected = false;
			this.samResponse2Selected = false;
			this.i2cBusyResponseSelected = false;
			this.bleModuleResponseSelected = false;
			this.uhfModuleResponseSelected = false;
			this.osdpModuleResponseSelected = false;
			this.oemPingerResponseSelected = false;
			this.i2cPeripheralRawResponseSelected = false;
			this.soundModuleResponseSelected = false;
			this.rfuSelected = false;
			this.clrc663ResponseSelected = false;
			this.bleSeosTestCardResponseSelected = false;
			this.upgradeResponseSelected = false;
			this.uwbExpansionResponseSelected = false;
			this.dataLoggingResponseSelected = false;
			this.sidecarDiscoveryResponseSelected = false;
		}
		
		public bool isClrc663ResponseSelected() {
			return this.clrc663ResponseSelected;
		}

		/// <summary>
		/// Chooses tag 31. Afterwards the Clrc663Response getter returns val.
		/// </summary>
		public void selectClrc663Response(Clrc663Response val) {
			this.clrc663Response = val;
			
			this.clrc663ResponseSelected = true;
			this.hfResponseSelected = false;
			this.contactResponseSelected = false;
			this.coreResponseSelected = false;
			this.wiegandResponseSelected = false;
			this.hwioResponseSelected = false;
			this.lfResponseSelected = false;
			this.opticalTamperResponseSelected = false;
			this.smResponseSelected = false;
			this.creoIpcResponseSelected = false;
			this.i2cResponseSelected = false;
			this.samResponseSelected = false;
			this.sdrResponseSelected = false;
			this.keypadResponseSelected = false;
			this.fircomResponseSelected = false;
			this.sideCarResponseSelected = false;
			this.lcdResponseSelected = false;
			this.magStripeResponseSelected = false;
			this.tempSensorResponseSelected = false;
			this.bioResponseSelected = false;
			this.samResponse2Selected = false;
			this.i2cBusyResponseSelected = false;
			this.bleModuleResponseSelected = false;
			this.uhfModuleResponseSelected = false;
			this.osdpModuleResponseSelected = false;
			this.oemPingerResponseSelected = false;
			this.i2cPeripheralRawResponseSelected = false;
			this.soundModuleResponseSelected = false;
			this.rfuSelected = false;
			this.otherSelected = false;
			this.bleSeosTestCardResponseSelected = false;
			this.upgradeResponseSelected = false;
			this.uwbExpansionResponseSelected = false;
			this.dataLoggingResponseSelected = false;
			this.sidecarDiscoveryResponseSelected = false;
		}
		
		public bool isBleSeosTestCardResponseSelected() {
			return this.bleSeosTestCardResponseSelected;
		}

		/// <summary>
		/// Chooses tag 32. Afterwards the BleSeosTestCardResponse getter returns val.
		/// </summary>
		public void selectBleSeosTestCardResponse(BLESeosTestCardResponse val) {
			this.bleSeosTestCardResponse = val;
			
			this.bleSeosTestCardResponseSelected = true;
			this.hfResponseSelected = false;
			this.contactResponseSelected = false;
			this.coreResponseSelected = false;
			this.wiegandResponseSelected = false;
			this.hwioResponseSelected = false;
			this.lfResponseSelected = false;
			this.opticalTamperResponseSelected = false;
			this.smResponseSelected = false;
			this.creoIpcResponseSelected = false;
			this.i2cResponseSelected = false;
			this.samResponseSelected = false;
			this.sdrResponseSelected = false;
			this.keypadResponseSelected = false;
			this.fircomResponseSelected = false;
			this.sideCarResponseSelected = false;
			this.lcdResponseSelected = false;
			this.magStripeResponseSelected = false;
			this.tempSensorResponseSelected = false;
			this.bioResponseSelected = false;
			this.samResponse2Selected = false;
			this.i2cBusyResponseSelected = false;
			this.bleModuleResponseSelected = false;
			this.uhfModuleResponseSelected = false;
			this.osdpModuleResponseSelected = false;
			this.oemPingerResponseSelected = false;
			this.i2cPeripheralRawResponseSelected = false;
			this.soundModuleResponseSelected = false;
			this.rfuSelected = false;
			this.otherSelected = false;
			this.clrc663ResponseSelected = false;
			this.upgradeResponseSelected = false;
			this.uwbExpansionResponseSelected = false;
			this.dataLoggingResponseSelected = false;
			this.sidecarDiscoveryResponseSelected = false;
		}
		
		public bool isUpgradeResponseSelected() {
			return this.upgradeResponseSelected;
		}

		/// <summary>
		/// Chooses tag 33. Afterwards the UpgradeResponse getter returns val.
		/// </summary>
		public void selectUpgradeResponse(UpgradeResponse val) {
			this.upgradeResponse = val;
			
			this.upgradeResponseSelected = true;
			this.hfResponseSelected = false;
			this.contactResponseSelected = false;
			this.coreResponseSelected = false;
			this.wiegandResponseSelected = false;
			this.hwioResponseSelected = false;
			this.lfResponseSelected = false;
			this.opticalTamperResponseSelected = false;
			this.smResponseSelected = false;
			this.creoIpcResponseSelected = false;
			this.i2cResponseSelected = false;
			this.samResponseSelected = false;
			this.sdrResponseSelected = false;
			this.keypadResponseSelected = false;
			this.fircomResponseSelected = false;
			this.sideCarResponseSelected = false;
			this.lcdResponseSelected = false;
			this.magStripeResponseSelected = false;
			this.tempSensorResponseSelected = false;
			this.bioResponseSelected = false;
			this.samResponse2Selected = false;
			this.i2cBusyResponseSelected = false;
			this.bleModuleResponseSelected = false;
			this.uhfModuleResponseSelected = false;
			this.osdpModuleResponseSelected = false;
			this.oemPingerResponseSelected = false;
			this.i2cPeripheralRawResponseSelected = false;
			this.soundModuleResponseSelected = false;
			this.rfuSelected = false;
			this.otherSelected = false;
			this.clrc663ResponseSelected = false;
			this.bleSeosTestCardResponseSelected = false;
			this.uwbExpansionResponseSelected = false;
			this.dataLoggingResponseSelected = false;
			this.sidecarDiscoveryResponseSelected = false;
		}
		
		public bool isUwbExpansionResponseSelected() {
			return this.uwbExpansionResponseSelected;
		}

		/// <summary>
		/// Chooses tag 34. val has type UwbExpansionIfResp, matching the field.
		/// </summary>
		public void selectUwbExpansionResponse(UwbExpansionIfResp val) {
			this.uwbExpansionResponse = val;
			
			this.uwbExpansionResponseSelected = true;
			this.hfResponseSelected = false;
			this.contactResponseSelected = false;
			this.coreResponseSelected = false;
			this.wiegandResponseSelected = false;
			this.hwioResponseSelected = false;
			this.lfResponseSelected = false;
			this.opticalTamperResponseSelected = false;
			this.smResponseSelected = false;
			this.creoIpcResponseSelected = false;
			this.i2cResponseSelected = false;
			this.samResponseSelected = false;
			this.sdrResponseSelected = false;
			this.keypadResponseSelected = false;
			this.fircomResponseSelected = false;
			this.sideCarResponseSelected = false;
			this.lcdResponseSelected = false;
			this.magStripeResponseSelected = false;
			this.tempSensorResponseSelected = false;
			this.bioResponseSelected = false;
			this.samResponse2Selected = false;
			this.i2cBusyResponseSelected = false;
			this.bleModuleResponseSelected = false;
			this.uhfModuleResponseSelected = false;
			this.osdpModuleResponseSelected = false;
			this.oemPingerResponseSelected = false;
			this.i2cPeripheralRawResponseSelected = false;
			this.soundModuleResponseSelected = false;
			this.rfuSelected = false;
			this.otherSelected = false;
			this.clrc663ResponseSelected = false;
			this.bleSeosTestCardResponseSelected = false;
			this.upgradeResponseSelected = false;
			this.dataLoggingResponseSelected = false;
			this.sidecarDiscoveryResponseSelected = false;
		}
		
		public bool isDataLoggingResponseSelected() {
			return this.dataLoggingResponseSelected;
		}

		/// <summary>
		/// Chooses tag 35. Afterwards the DataLoggingResponse getter returns val.
		/// </summary>
		public void selectDataLoggingResponse(DataLoggingResponse val) {
			this.dataLoggingResponse = val;
			
			this.dataLoggingResponseSelected = true;
			this.hfResponseSelected = false;
			this.contactResponseSelected = false;
			this.coreResponseSelected = false;
			this.wiegandResponseSelected = false;
			this.hwioResponseSelected = false;
			this.lfResponseSelected = false;
			this.opticalTamperResponseSelected = false;
			this.smResponseSelected = false;
			this.creoIpcResponseSelected = false;
			this.i2cResponseSelected = false;
			this.samResponseSelected = false;
			this.sdrResponseSelected = false;
			this.keypadResponseSelected = false;
			this.fircomResponseSelected = false;
			this.sideCarResponseSelected = false;
			this.lcdResponseSelected = false;
			this.magStripeResponseSelected = false;
			this.tempSensorResponseSelected = false;
			this.bioResponseSelected = false;
			this.samResponse2Selected = false;
			this.i2cBusyResponseSelected = false;
			this.bleModuleResponseSelected = false;
			this.uhfModuleResponseSelected = false;
			this.osdpModuleResponseSelected = false;
			this.oemPingerResponseSelected = false;
			this.i2cPeripheralRawResponseSelected = false;
			this.soundModuleResponseSelected = false;
			this.rfuSelected = false;
			this.otherSelected = false;
			this.clrc663ResponseSelected = false;
			this.bleSeosTestCardResponseSelected = false;
			this.upgradeResponseSelected = false;
			this.uwbExpansionResponseSelected = false;
			this.sidecarDiscoveryResponseSelected = false;
		}
		
		public bool isSidecarDiscoveryResponseSelected() {
			return this.sidecarDiscoveryResponseSelected;
		}

		/// <summary>
		/// Chooses tag 36. This is the only select method whose flag list ends with
		/// dataLoggingResponseSelected, because every other list ends with this method's own flag.
		/// </summary>
		public void selectSidecarDiscoveryResponse(SidecarDiscoveryResponse val) {
			this.sidecarDiscoveryResponse = val;
			
			this.sidecarDiscoveryResponseSelected = true;
			this.hfResponseSelected = false;
			this.contactResponseSelected = false;
			this.coreResponseSelected = false;
			this.wiegandResponseSelected = false;
			this.hwioResponseSelected = false;
			this.lfResponseSelected = false;
			this.opticalTamperResponseSelected = false;
			this.smResponseSelected = false;
			this.creoIpcResponseSelected = false;
			this.i2cResponseSelected = false;
			this.samResponseSelected = false;
			this.sdrResponseSelected = false;
			this.keypadResponseSelected = false;
			this.fircomResponseSelected = false;
			this.sideCarResponseSelected = false;
			this.lcdResponseSelected = false;
			this.magStripeResponseSelected = false;
			this.tempSensorResponseSelected = false;
			this.bioResponseSelected = false;
			this.samResponse2Selected = false;
			this.i2cBusyResponseSelected = false;
			this.bleModuleResponseSelected = false;
			this.uhfModuleResponseSelected = false;
			this.osdpModuleResponseSelected = false;
			this.oemPingerResponseSelected = false;
			this.i2cPeripheralRawResponseSelected = false;
			this.soundModuleResponseSelected = false;
			this.rfuSelected = false;
			this.otherSelected = false;
			this.clrc663ResponseSelected = false;
			this.bleSeosTestCardResponseSelected = false;
			this.upgradeResponseSelected = false;
			this.uwbExpansionResponseSelected = false;
			this.dataLoggingResponseSelected = false;
		}
		 		
		 
		/// <summary>
		/// Does nothing. After this call no alternative is chosen and no value is set, so every
		/// is...Selected method still returns false.
		/// </summary>
		public void initWithDefaults() {
		}
		
		/// <summary>
		/// Hands out the static preparedData. Every instance returns the same object, whichever
		/// alternative it has chosen.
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
