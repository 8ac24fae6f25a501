/*
 * Models one core command as an ASN.1 CHOICE for the BinaryNotes coder, with 32 alternatives
 * tagged 0 to 31. Each alternative pairs a value field with a selected flag. Its property setter
 * forwards to the matching select method, which stores the value, raises that flag and lowers all
 * 31 others, so the last call wins. A new instance has every flag false, so nothing is chosen
 * until one select runs. Values of deselected alternatives stay in place, so callers test the
 * is...Selected method before trusting a getter. Coding metadata is built once per type and shared
 * through PreparedData.
 */
using org.bn;
using org.bn.attributes;
using org.bn.attributes.constraints;
using org.bn.coders;
using org.bn.ctypes;
using org.bn.types;
using System.Runtime.CompilerServices;

namespace QuaroFen.Asn1.Messaging.Artemis
{
  /**
   * @brief 
   * Core Commands directed to the firmware of the Core Processor of the device\n
   */
  [ASN1PreparedElement][ASN1Choice(Name="CoreCommand")]
  public class CoreCommand : IASN1PreparedElement
  {
      /// <summary>
      /// Value for tag 0. Only selectCoreCommandGetPendingCommand writes it, and it keeps its last
      /// value after another alternative is chosen, so it means something only while
      /// getPendingCommandSelected is true.
      /// </summary>
      private NoArgument getPendingCommand;
      /// <summary>
      /// One of 32 flags, of which at most one is true at any time. It starts false on a new
      /// instance and is lowered by each of the other 31 select methods.
      /// </summary>
      private bool getPendingCommandSelected;

      /// <summary>
      /// Tag 0 is what separates this alternative from the other 31 when coded. The tags run 0 to
      /// 31 in declaration order without gaps, and each must stay unique, because an ASN.1 CHOICE
      /// is told apart by its tags.
      /// </summary>
      [ASN1Element(Name = "coreCommandGetPendingCommand", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
      public NoArgument CoreCommandGetPendingCommand
      {
          // Returns the field without looking at the flag. After a switch to another alternative
          // it still hands back the earlier tag 0 value, or null if none was ever set.
          get { return getPendingCommand; }
          // Assignment is routed through the select method so that the property and the method
          // keep the flags in step. A plain assignment therefore deselects whatever was chosen
          // before.
          set { selectCoreCommandGetPendingCommand(value); }
      }

      /// <summary>
      /// Value for tag 1, set only by selectCoreCommandGetSamFirmware. Like every value slot here,
      /// it is not cleared when a different alternative is chosen.
      /// </summary>
      private NoArgument getSamFirmware;
      private bool getSamFirmwareSelected;

      /// <summary>
      /// Tag 1. The Name string in the attribute is separate from the C# property name, so renaming
      /// the property does not change it.
      /// </summary>
      [ASN1Element(Name = "coreCommandGetSamFirmware", IsOptional = false, HasTag = true, Tag = 1, HasDefaultValue = false)]
      public NoArgument CoreCommandGetSamFirmware
      {
          // Performs no flag check, so call isCoreCommandGetSamFirmwareSelected first to know
          // whether this value is the chosen one.
          get { return getSamFirmware; }
          set { selectCoreCommandGetSamFirmware(value); }
      }

      /// <summary>
      /// Value for tag 2. This reset takes a NoArgument, while the delayed reset at tag 14 takes a
      /// long, so the two are separate alternatives with separate flags.
      /// </summary>
      private NoArgument reset;
      private bool resetSelected;

      [ASN1Element(Name = "coreCommandReset", IsOptional = false, HasTag = true, Tag = 2, HasDefaultValue = false)]
      public NoArgument CoreCommandReset
      {
          // Returns whatever tag 2 last stored, even when another alternative is now chosen.
          get { return reset; }
          set { selectCoreCommandReset(value); }
      }

      /// <summary>
      /// Value for tag 3. The same CoreBootloaderParams type also fills tag 25, so the only thing
      /// that tells the two commands apart is which property or select method received the object.
      /// </summary>
      private CoreBootloaderParams bootLoad;
      private bool bootLoadSelected;

      /// <summary>
      /// Tag 3. IsOptional and HasDefaultValue are false on all 32 alternatives, so which
      /// alternative is present depends only on which flag is set.
      /// </summary>
      [ASN1Element(Name = "coreCommandBootLoad", IsOptional = false, HasTag = true, Tag = 3, HasDefaultValue = false)]
      public CoreBootloaderParams CoreCommandBootLoad
      {
          // Returns the tag 3 object even when the same kind of object was last given to tag 25.
          // Check the flag, not the type, to learn which bootload form is chosen.
          get { return bootLoad; }
          set { selectCoreCommandBootLoad(value); }
      }

      /// <summary>
      /// Value for tag 4, of type CoreProperties. The flag on the next line, not whether this
      /// reference is null, records whether tag 4 is the chosen alternative.
      /// </summary>
      private CoreProperties setProperties;
      private bool setPropertiesSelected;

      [ASN1Element(Name = "coreCommandSetProperties", IsOptional = false, HasTag = true, Tag = 4, HasDefaultValue = false)]
      public CoreProperties CoreCommandSetProperties
      {
          get { return setProperties; }
          // Setting this property replaces any earlier selection. A CoreCommand can therefore
          // carry CoreProperties or another command, never both at once.
          set { selectCoreCommandSetProperties(value); }
      }

      /// <summary>
      /// Value for tag 5. Tags 5 and 22 both take NoArgument and differ only in tag, so calling the
      /// wrong select method sends the other command without any type error.
      /// </summary>
      private NoArgument resetSam;
      private bool resetSamSelected;

      [ASN1Element(Name = "coreCommandResetSam", IsOptional = false, HasTag = true, Tag = 5, HasDefaultValue = false)]
      public NoArgument CoreCommandResetSam
      {
          get { return resetSam; }
          set { selectCoreCommandResetSam(value); }
      }

      /// <summary>
      /// Value for tag 6, one of the 15 alternatives typed NoArgument. For these the tag picks the
      /// command, and the stored object is whatever the caller passed, null included.
      /// </summary>
      private NoArgument getVersionInfo;
      private bool getVersionInfoSelected;

      [ASN1Element(Name = "coreCommandGetVersionInfo", IsOptional = false, HasTag = true, Tag = 6, HasDefaultValue = false)]
      public NoArgument CoreCommandGetVersionInfo
      {
          get { return getVersionInfo; }
          set { selectCoreCommandGetVersionInfo(value); }
      }

      /// <summary>
      /// Value for tag 7, written only through selectCoreCommandGetTamperState or the property
      /// setter.
      /// </summary>
      private NoArgument getTamperState;
      private bool getTamperStateSelected;

      [ASN1Element(Name = "coreCommandGetTamperState", IsOptional = false, HasTag = true, Tag = 7, HasDefaultValue = false)]
      public NoArgument CoreCommandGetTamperState
      {
          get { return getTamperState; }
          set { selectCoreCommandGetTamperState(value); }
      }

      /// <summary>
      /// Value for tag 8. Tags 8 and 9 are separate alternatives, so choosing one lowers the
      /// other's flag and the two can never both be reported as chosen.
      /// </summary>
      private NoArgument secureChannelEstablished;
      private bool secureChannelEstablishedSelected;

      [ASN1Element(Name = "coreCommandSecureChannelEstablished", IsOptional = false, HasTag = true, Tag = 8, HasDefaultValue = false)]
      public NoArgument CoreCommandSecureChannelEstablished
      {
          get { return secureChannelEstablished; }
          set { selectCoreCommandSecureChannelEstablished(value); }
      }

      /// <summary>
      /// Value for tag 9. A later select of tag 8 leaves this reference in place but lowers its
      /// flag.
      /// </summary>
      private NoArgument secureChannelTerminated;
      private bool secureChannelTerminatedSelected;

      [ASN1Element(Name = "coreCommandSecureChannelTerminated", IsOptional = false, HasTag = true, Tag = 9, HasDefaultValue = false)]
      public NoArgument CoreCommandSecureChannelTerminated
      {
          get { return secureChannelTerminated; }
          set { selectCoreCommandSecureChannelTerminated(value); }
      }

      /// <summary>
      /// Value for tag 10, typed CorePeripheral. The getter keeps returning it after another
      /// alternative replaces the selection.
      /// </summary>
      private CorePeripheral getPeripheralFirmware;
      private bool getPeripheralFirmwareSelected;

      [ASN1Element(Name = "coreCommandGetPeripheralFirmware", IsOptional = false, HasTag = true, Tag = 10, HasDefaultValue = false)]
      public CorePeripheral CoreCommandGetPeripheralFirmware
      {
          get { return getPeripheralFirmware; }
          set { selectCoreCommandGetPeripheralFirmware(value); }
      }

      /// <summary>
      /// Value for tag 11. The delayed shutdown is tag 18 and carries a long instead, so the two
      /// have distinct flags.
      /// </summary>
      private NoArgument shutdown;
      private bool shutdownSelected;

      [ASN1Element(Name = "coreCommandShutdown", IsOptional = false, HasTag = true, Tag = 11, HasDefaultValue = false)]
      public NoArgument CoreCommandShutdown
      {
          get { return shutdown; }
          set { selectCoreCommandShutdown(value); }
      }

      /// <summary>
      /// Value for tag 12, an octet string. The select method keeps the caller's array itself,
      /// because C# arrays are assigned by reference, so writing into that array later changes what
      /// this object holds. An empty array is stored and selected like any other.
      /// </summary>
      private byte[] processFirmwareData;
      private bool processFirmwareDataSelected;

      /// <summary>
      /// Tag 12. The extra ASN1OctetString attribute marks the byte array as an OCTET STRING, and
      /// no size constraint attribute is attached, so this class sets no length limit.
      /// </summary>
      [ASN1Element(Name = "coreCommandProcessFirmwareData", IsOptional = false, HasTag = true, Tag = 12, HasDefaultValue = false)]
      [ASN1OctetString(Name = "")]
      public byte[] CoreCommandProcessFirmwareData
      {
          // Returns the same array instance that was stored, not a copy. Changes a caller makes to
          // the returned array also change this object.
          get { return processFirmwareData; }
          set { selectCoreCommandProcessFirmwareData(value); }
      }

      /// <summary>
      /// Value for tag 13. The field, property and methods all keep the spelling Autonomus, so
      /// callers must use that exact spelling.
      /// </summary>
      private NoArgument osdpSetAutonomusMode;
      private bool osdpSetAutonomusModeSelected;

      [ASN1Element(Name = "coreCommandOSDPSetAutonomusMode", IsOptional = false, HasTag = true, Tag = 13, HasDefaultValue = false)]
      public NoArgument CoreCommandOSDPSetAutonomusMode
      {
          get { return osdpSetAutonomusMode; }
          set { selectCoreCommandOSDPSetAutonomusMode(value); }
      }

      /// <summary>
      /// Value for tag 14. A long defaults to 0, so the getter returns 0 both when 0 was chosen and
      /// when this alternative was never chosen. Only isCoreCommandDelayedResetSelected separates
      /// the two cases.
      /// </summary>
      private long delayedReset;
      private bool delayedResetSelected;

      /// <summary>
      /// Tag 14. The value is coded as an INTEGER, and no range attribute is attached, so any long,
      /// negative values included, is stored and flagged without a check here.
      /// </summary>
      [ASN1Element(Name = "coreCommandDelayedReset", IsOptional = false, HasTag = true, Tag = 14, HasDefaultValue = false)]
      [ASN1Integer(Name = "")]
      public long CoreCommandDelayedReset
      {
          // Can return a stale number. For example, after CoreCommandDelayedReset = 500 and then
          // CoreCommandReset = x, this still returns 500 while its flag is false.
          get { return delayedReset; }
          set { selectCoreCommandDelayedReset(value); }
      }

      /// <summary>
      /// Value for tag 15, typed CoreEraseFlashParams. It is kept until the next call to its own
      /// select method, whatever else is chosen in between.
      /// </summary>
      private CoreEraseFlashParams eraseAllFirmware;
      private bool eraseAllFirmwareSelected;

      [ASN1Element(Name = "coreCommandEraseAllFirmware", IsOptional = false, HasTag = true, Tag = 15, HasDefaultValue = false)]
      public CoreEraseFlashParams CoreCommandEraseAllFirmware
      {
          get { return eraseAllFirmware; }
          set { selectCoreCommandEraseAllFirmware(value); }
      }

      /// <summary>
      /// Value for tag 16, typed ErrorLogCommands. Tag 31 uses AssertLogCommands, a different type,
      /// so the compiler stops one being passed where the other is expected.
      /// </summary>
      private ErrorLogCommands errorLogCommand;
      private bool errorLogCommandSelected;

      [ASN1Element(Name = "coreCommandErrorLogCommand", IsOptional = false, HasTag = true, Tag = 16, HasDefaultValue = false)]
      public ErrorLogCommands CoreCommandErrorLogCommand
      {
          get { return errorLogCommand; }
          set { selectCoreCommandErrorLogCommand(value); }
      }

      /// <summary>
      /// Value for tag 17, typed CoreBootloaderPatchInfo. It is distinct from the
      /// CoreBootloaderParams used by tags 3 and 25.
      /// </summary>
      private CoreBootloaderPatchInfo applyBootloaderPatch;
      private bool applyBootloaderPatchSelected;

      [ASN1Element(Name = "coreCommandApplyBootloaderPatch", IsOptional = false, HasTag = true, Tag = 17, HasDefaultValue = false)]
      public CoreBootloaderPatchInfo CoreCommandApplyBootloaderPatch
      {
          get { return applyBootloaderPatch; }
          set { selectCoreCommandApplyBootloaderPatch(value); }
      }

      /// <summary>
      /// Value for tag 18, a long like tag 14. Example: after CoreCommandDelayedShutdown = 30 and
      /// then CoreCommandShutdown = x, delayedShutdownSelected is false but this field still reads
      /// 30.
      /// </summary>
      private long delayedShutdown;
      private bool delayedShutdownSelected;

      /// <summary>
      /// Tag 18, coded as an INTEGER with no range attribute, the same as tag 14.
      /// </summary>
      [ASN1Element(Name = "coreCommandDelayedShutdown", IsOptional = false, HasTag = true, Tag = 18, HasDefaultValue = false)]
      [ASN1Integer(Name = "")]
      public long CoreCommandDelayedShutdown
      {
          // Returns 0 on a fresh instance, which cannot be told apart from a chosen 0 without the
          // flag.
          get { return delayedShutdown; }
          set { selectCoreCommandDelayedShutdown(value); }
      }

      /// <summary>
      /// Value for tag 19, a NoArgument alternative.
      /// </summary>
      private NoArgument getSecureElementMode;
      private bool getSecureElementModeSelected;

      [ASN1Element(Name = "coreCommandGetSecureElementMode", IsOptional = false, HasTag = true, Tag = 19, HasDefaultValue = false)]
      public NoArgument CoreCommandGetSecureElementMode
      {
          get { return getSecureElementMode; }
          set { selectCoreCommandGetSecureElementMode(value); }
      }

      /// <summary>
      /// Value for tag 20, a CoreInstrumentationTimeStampsConfiguration. Tag 21 is a separate
      /// alternative, so both cannot be carried in one CoreCommand.
      /// </summary>
      private CoreInstrumentationTimeStampsConfiguration activateInstrumentationTimeStamps;
      private bool activateInstrumentationTimeStampsSelected;

      [ASN1Element(Name = "coreCommandActivateInstrumentationTimeStamps", IsOptional = false, HasTag = true, Tag = 20, HasDefaultValue = false)]
      public CoreInstrumentationTimeStampsConfiguration CoreCommandActivateInstrumentationTimeStamps
      {
          get { return activateInstrumentationTimeStamps; }
          set { selectCoreCommandActivateInstrumentationTimeStamps(value); }
      }

      /// <summary>
      /// Value for tag 21, the only bool alternative. false is both the default and a valid choice,
      /// so the getter alone cannot show whether this alternative was selected.
      /// </summary>
      private bool getInstrumentationTimeStamps;
      private bool getInstrumentationTimeStampsSelected;

      /// <summary>
      /// Tag 21. The extra ASN1Boolean attribute has the coder treat the bool as a BOOLEAN.
      /// </summary>
      [ASN1Element(Name = "coreCommandGetInstrumentationTimeStamps", IsOptional = false, HasTag = true, Tag = 21, HasDefaultValue = false)]
      [ASN1Boolean(Name = "")]
      public bool CoreCommandGetInstrumentationTimeStamps
      {
          // Example: after CoreCommandGetInstrumentationTimeStamps = true and a later select of
          // tag 20, this still returns true while its flag is false.
          get { return getInstrumentationTimeStamps; }
          set { selectCoreCommandGetInstrumentationTimeStamps(value); }
      }

      /// <summary>
      /// Value for tag 22, a NoArgument alternative separate from the plain reset at tag 5.
      /// </summary>
      private NoArgument resetSamSioProcessorMode;
      private bool resetSamSioProcessorModeSelected;

      [ASN1Element(Name = "coreCommandResetSamSioProcessorMode", IsOptional = false, HasTag = true, Tag = 22, HasDefaultValue = false)]
      public NoArgument CoreCommandResetSamSioProcessorMode
      {
          get { return resetSamSioProcessorMode; }
          set { selectCoreCommandResetSamSioProcessorMode(value); }
      }

      /// <summary>
      /// Value for tag 23, a NoArgument alternative.
      /// </summary>
      private NoArgument getBoardRevision;
      private bool getBoardRevisionSelected;

      [ASN1Element(Name = "coreCommandGetBoardRevision", IsOptional = false, HasTag = true, Tag = 23, HasDefaultValue = false)]
      public NoArgument CoreCommandGetBoardRevision
      {
          get { return getBoardRevision; }
          set { selectCoreCommandGetBoardRevision(value); }
      }

      /// <summary>
      /// Value for tag 24, an octet string held by reference like tag 12. Example: selecting a
      /// three-byte array raises echoSelected and lowers the other 31 flags. If the caller then
      /// overwrites byte 0, the stored array shows the change.
      /// </summary>
      private byte[] echo;
      private bool echoSelected;

      /// <summary>
      /// Tag 24, marked as an OCTET STRING with no size constraint, the same as tags 12 and 28.
      /// </summary>
      [ASN1Element(Name = "coreCommandEcho", IsOptional = false, HasTag = true, Tag = 24, HasDefaultValue = false)]
      [ASN1OctetString(Name = "")]
      public byte[] CoreCommandEcho
      {
          get { return echo; }
          set { selectCoreCommandEcho(value); }
      }

      /// <summary>
      /// Value for tag 25, the same type as tag 3. Only the flag records which of the two bootload
      /// alternatives the object belongs to.
      /// </summary>
      private CoreBootloaderParams bootLoadLinkLossResistance;
      private bool bootLoadLinkLossResistanceSelected;

      [ASN1Element(Name = "coreCommandBootLoadLinkLossResistance", IsOptional = false, HasTag = true, Tag = 25, HasDefaultValue = false)]
      public CoreBootloaderParams CoreCommandBootLoadLinkLossResistance
      {
          get { return bootLoadLinkLossResistance; }
          set { selectCoreCommandBootLoadLinkLossResistance(value); }
      }

      /// <summary>
      /// Value for tag 26, a NoArgument alternative.
      /// </summary>
      private NoArgument getChipUid;
      private bool getChipUidSelected;

      [ASN1Element(Name = "coreCommandGetChipUid", IsOptional = false, HasTag = true, Tag = 26, HasDefaultValue = false)]
      public NoArgument CoreCommandGetChipUid
      {
          get { return getChipUid; }
          set { selectCoreCommandGetChipUid(value); }
      }

      /// <summary>
      /// Value for tag 27. Tags 26 and 27 are separate NoArgument alternatives, so selecting one
      /// lowers the other.
      /// </summary>
      private NoArgument getDeviceId;
      private bool getDeviceIdSelected;

      [ASN1Element(Name = "coreCommandGetDeviceId", IsOptional = false, HasTag = true, Tag = 27, HasDefaultValue = false)]
      public NoArgument CoreCommandGetDeviceId
      {
          get { return getDeviceId; }
          set { selectCoreCommandGetDeviceId(value); }
      }

      /// <summary>
      /// Value for tag 28, a third octet-string alternative, kept by reference like tags 12 and 24.
      /// </summary>
      private byte[] preR8600SamBootload;
      private bool preR8600SamBootloadSelected;

      [ASN1Element(Name = "coreCommandPreR8600SamBootload", IsOptional = false, HasTag = true, Tag = 28, HasDefaultValue = false)]
      [ASN1OctetString(Name = "")]
      public byte[] CoreCommandPreR8600SamBootload
      {
          // Returns the stored array instance, or null if tag 28 was never given one.
          get { return preR8600SamBootload; }
          set { selectCoreCommandPreR8600SamBootload(value); }
      }

      /// <summary>
      /// Value for tag 29, typed BioUtilsSupportCommand.
      /// </summary>
      private BioUtilsSupportCommand bioUtilsSupport;
      private bool bioUtilsSupportSelected;

      [ASN1Element(Name = "coreCommandBioUtilsSupport", IsOptional = false, HasTag = true, Tag = 29, HasDefaultValue = false)]
      public BioUtilsSupportCommand CoreCommandBioUtilsSupport
      {
          get { return bioUtilsSupport; }
          set { selectCoreCommandBioUtilsSupport(value); }
      }

      /// <summary>
      /// Value for tag 30. The property below has the same name as its type,
      /// CoreCommandUHFMemorySupport, which C# allows. The field and select method use the type
      /// name only in their signatures.
      /// </summary>
      private CoreCommandUHFMemorySupport uhfMemorySupport;
      private bool uhfMemorySupportSelected;

      [ASN1Element(Name = "coreCommandUHFMemorySupport", IsOptional = false, HasTag = true, Tag = 30, HasDefaultValue = false)]
      public CoreCommandUHFMemorySupport CoreCommandUHFMemorySupport
      {
          get { return uhfMemorySupport; }
          set { selectCoreCommandUHFMemorySupport(value); }
      }

      /// <summary>
      /// Value for tag 31, the last alternative. A new alternative would need tag 32, plus a
      /// clearing line in each of the 32 existing select methods.
      /// </summary>
      private AssertLogCommands assertLogCommand;
      private bool assertLogCommandSelected;

      [ASN1Element(Name = "coreCommandAssertLogCommand", IsOptional = false, HasTag = true, Tag = 31, HasDefaultValue = false)]
      public AssertLogCommands CoreCommandAssertLogCommand
      {
          get { return assertLogCommand; }
          // Like every setter here, this forwards to the select method, so it lowers the flags for
          // tags 0 to 30.
          set { selectCoreCommandAssertLogCommand(value); }
      }
    /// <summary>
    /// Test this before reading CoreCommandGetPendingCommand, because that getter does not check
    /// the flag.
    /// </summary>
    public bool isCoreCommandGetPendingCommandSelected() {
      return getPendingCommandSelected;
    }
    
    /// <summary>
    /// Stores the value, raises its own flag and lowers the other 31. The order of these
    /// assignments does not matter, because nothing here reads a flag. Passing null still marks tag
    /// 0 as chosen, and calling it twice only overwrites the value.
    /// </summary>
    public void selectCoreCommandGetPendingCommand(NoArgument val) {
      getPendingCommand = val;
      getPendingCommandSelected = true;
      // This run of 31 assignments must name every other flag. A new alternative needs a false
      // line here and in every other select method, or two flags could end up true at once.
      getSamFirmwareSelected = false;
      resetSelected = false;
      bootLoadSelected = false;
      setPropertiesSelected = false;
      resetSamSelected = false;
      getVersionInfoSelected = false;
      getTamperStateSelected = false;
      secureChannelEstablishedSelected = false;
      secureChannelTerminatedSelected = false;
      getPeripheralFirmwareSelected = false;
      shutdownSelected = false;
      processFirmwareDataSelected = false;
      osdpSetAutonomusModeSelected = false;
      delayedResetSelected = false;
      eraseAllFirmwareSelected = false;
      errorLogCommandSelected = false;
      applyBootloaderPatchSelected = false;
      delayedShutdownSelected = false;
      getSecureElementModeSelected = false;
      activateInstrumentationTimeStampsSelected = false;
      getInstrumentationTimeStampsSelected = false;
      resetSamSioProcessorModeSelected = false;
      getBoardRevisionSelected = false;
      echoSelected = false;
      bootLoadLinkLossResistanceSelected = false;
      getChipUidSelected = false;
      getDeviceIdSelected = false;
      preR8600SamBootloadSelected = false;
      bioUtilsSupportSelected = false;
      uhfMemorySupportSelected = false;
      assertLogCommandSelected = false;
    }
        
    /// <summary>
    /// Returns true only after selectCoreCommandGetSamFirmware or the property setter has run, with
    /// no other select call since.
    /// </summary>
    public bool isCoreCommandGetSamFirmwareSelected() {
      return getSamFirmwareSelected;
    }
    
    /// <summary>
    /// Example: on an object where tag 0 was chosen, this sets getSamFirmwareSelected true and
    /// getPendingCommandSelected false, while getPendingCommand keeps its old reference.
    /// </summary>
    public void selectCoreCommandGetSamFirmware(NoArgument val) {
      getSamFirmware = val;
      getSamFirmwareSelected = true;
      // The cleared flags follow declaration order with this alternative's own flag left out.
      // Comparing the list with the field list makes a missing or doubled name easy to spot.
      getPendingCommandSelected = false;
      resetSelected = false;
      bootLoadSelected = false;
      setPropertiesSelected = false;
      resetSamSelected = false;
      getVersionInfoSelected = false;
      getTamperStateSelected = false;
      secureChannelEstablishedSelected = false;
      secureChannelTerminatedSelected = false;
      getPeripheralFirmwareSelected = false;
      shutdownSelected = false;
      processFirmwareDataSelected = false;
      osdpSetAutonomusModeSelected = false;
      delayedResetSelected = false;
      eraseAllFirmwareSelected = false;
      errorLogCommandSelected = false;
      applyBootloaderPatchSelected = false;
      delayedShutdownSelected = false;
      getSecureElementModeSelected = false;
      activateInstrumentationTimeStampsSelected = false;
      getInstrumentationTimeStampsSelected = false;
      resetSamSioProcessorModeSelected = false;
      getBoardRevisionSelected = false;
      echoSelected = false;
      bootLoadLinkLossResistanceSelected = false;
      getChipUidSelected = false;
      getDeviceIdSelected = false;
      preR8600SamBootloadSelected = false;
      bioUtilsSupportSelected = false;
      uhfMemorySupportSelected = false;
      assertLogCommandSelected = false;
    }
        
    /// <summary>
    /// True only while the immediate reset at tag 2 is the chosen alternative.
    /// </summary>
    public bool isCoreCommandResetSelected() {
      return resetSelected;
    }
    
    /// <summary>
    /// Choosing the immediate reset also lowers delayedResetSelected, so a CoreCommand never
    /// reports both reset forms.
    /// </summary>
    public void selectCoreCommandReset(NoArgument val) {
      reset = val;
      resetSelected = true;
      getPendingCommandSelected = false;
      getSamFirmwareSelected = false;
      bootLoadSelected = false;
      setPropertiesSelected = false;
      resetSamSelected = false;
      getVersionInfoSelected = false;
      getTamperStateSelected = false;
      secureChannelEstablishedSelected = false;
      secureChannelTerminatedSelected = false;
      getPeripheralFirmwareSelected = false;
      shutdownSelected = false;
      processFirmwareDataSelected = false;
      osdpSetAutonomusModeSelected = false;
      delayedResetSelected = false;
      eraseAllFirmwareSelected = false;
      errorLogCommandSelected = false;
      applyBootloaderPatchSelected = false;
      delayedShutdownSelected = false;
      getSecureElementModeSelected = false;
      activateInstrumentationTimeStampsSelected = false;
      getInstrumentationTimeStampsSelected = false;
      resetSamSioProcessorModeSelected = false;
      getBoardRevisionSelected = false;
      echoSelected = false;
      bootLoadLinkLossResistanceSelected = false;
      getChipUidSelected = false;
      getDeviceIdSelected = false;
      preR8600SamBootloadSelected = false;
      bioUtilsSupportSelected = false;
      uhfMemorySupportSelected = false;
      assertLogCommandSelected = false;
    }
        
    /// <summary>
    /// True when tag 3 is chosen. It stays false when the same CoreBootloaderParams went to tag 25
    /// instead.
    /// </summary>
    public bool isCoreCommandBootLoadSelected() {
      return bootLoadSelected;
    }
    
    /// <summary>
    /// Writes bootLoad and raises tag 3. bootLoadLinkLossResistanceSelected is among the flags
    /// cleared, so moving from tag 25 to tag 3 flips which bootload form is reported.
    /// </summary>
    public void selectCoreCommandBootLoad(CoreBootloaderParams val) {
      bootLoad = val;
      bootLoadSelected = true;
      getPendingCommandSelected = false;
      getSamFirmwareSelected = false;
      resetSelected = false;
      setPropertiesSelected = false;
      resetSamSelected = false;
      getVersionInfoSelected = false;
      getTamperStateSelected = false;
      secureChannelEstablishedSelected = false;
      secureChannelTerminatedSelected = false;
      getPeripheralFirmwareSelected = false;
      shutdownSelected = false;
      processFirmwareDataSelected = false;
      osdpSetAutonomusModeSelected = false;
      delayedResetSelected = false;
      eraseAllFirmwareSelected = false;
      errorLogCommandSelected = false;
      applyBootloaderPatchSelected = false;
      delayedShutdownSelected = false;
      getSecureElementModeSelected = false;
      activateInstrumentationTimeStampsSelected = false;
      getInstrumentationTimeStampsSelected = false;
      resetSamSioProcessorModeSelected = false;
      getBoardRevisionSelected = false;
      echoSelected = false;
      bootLoadLinkLossResistanceSelected = false;
      getChipUidSelected = false;
      getDeviceIdSelected = false;
      preR8600SamBootloadSelected = false;
      bioUtilsSupportSelected = false;
      uhfMemorySupportSelected = false;
      assertLogCommandSelected = false;
    }
        
    public bool isCoreCommandSetPropertiesSelected() {
      return setPropertiesSelected;
    }
    
    /// <summary>
    /// Stores the CoreProperties reference as given and marks tag 4. A null argument is accepted
    /// and still selected.
    /// </summary>
    public void selectCoreCommandSetProperties(CoreProperties val) {
      setProperties = val;
      setPropertiesSelected = true;
      getPendingCommandSelected = false;
      getSamFirmwareSelected = false;
      resetSelected = false;
      bootLoadSelected = false;
      resetSamSelected = false;
      getVersionInfoSelected = false;
      getTamperStateSelected = false;
      secureChannelEstablishedSelected = false;
      secureChannelTerminatedSelected = false;
      getPeripheralFirmwareSelected = false;
      shutdownSelected = false;
      processFirmwareDataSelected = false;
      osdpSetAutonomusModeSelected = false;
      delayedResetSelected = false;
      eraseAllFirmwareSelected = false;
      errorLogCommandSelected = false;
      applyBootloaderPatchSelected = false;
      delayedShutdownSelected = false;
      getSecureElementModeSelected = false;
      activateInstrumentationTimeStampsSelected = false;
      getInstrumentationTimeStampsSelected = false;
      resetSamSioProcessorModeSelected = false;
      getBoardRevisionSelected = false;
      echoSelected = false;
      bootLoadLinkLossResistanceSelected = false;
      getChipUidSelected = false;
      getDeviceIdSelected = false;
      preR8600SamBootloadSelected = false;
      bioUtilsSupportSelected = false;
      uhfMemorySupportSelected = false;
      assertLogCommandSelected = false;
    }
        
    public bool isCoreCommandResetSamSelected() {
      return resetSamSelected;
    }
    
    /// <summary>
    /// Marks tag 5. resetSamSioProcessorModeSelected, tag 22, is cleared here, so only one of the
    /// two Sam reset alternatives stays chosen.
    /// </summary>
    public void selectCoreCommandResetSam(NoArgument val) {
      resetSam = val;
      resetSamSelected = true;
      getPendingCommandSelected = false;
      getSamFirmwareSelected = false;
      resetSelected = false;
      bootLoadSelected = false;
      setPropertiesSelected = false;
      getVersionInfoSelected = false;
      getTamperStateSelected = false;
      secureChannelEstablishedSelected = false;
      secureChannelTerminatedSelected = false;
      getPeripheralFirmwareSelected = false;
      shutdownSelected = false;
      processFirmwareDataSelected = false;
      osdpSetAutonomusModeSelected = false;
      delayedResetSelected = false;
      eraseAllFirmwareSelected = false;
      errorLogCommandSelected = false;
      applyBootloaderPatchSelected = false;
      delayedShutdownSelected = false;
      getSecureElementModeSelected = false;
      activateInstrumentationTimeStampsSelected = false;
      getInstrumentationTimeStampsSelected = false;
      resetSamSioProcessorModeSelected = false;
      getBoardRevisionSelected = false;
      echoSelected = false;
      bootLoadLinkLossResistanceSelected = false;
      getChipUidSelected = false;
      getDeviceIdSelected = false;
      preR8600SamBootloadSelected = false;
      bioUtilsSupportSelected = false;
      uhfMemorySupportSelected = false;
      assertLogCommandSelected = false;
    }
        
    public bool isCoreCommandGetVersionInfoSelected() {
      return getVersionInfoSelected;
    }
    
    /// <summary>
    /// Marks tag 6 and lowers the rest. The value stored for the previous alternative is left
    /// untouched.
    /// </summary>
    public void selectCoreCommandGetVersionInfo(NoArgument val) {
      getVersionInfo = val;
      getVersionInfoSelected = true;
      getPendingCommandSelected = false;
      getSamFirmwareSelected = false;
      resetSelected = false;
      bootLoadSelected = false;
      setPropertiesSelected = false;
      resetSamSelected = false;
      getTamperStateSelected = false;
      secureChannelEstablishedSelected = false;
      secureChannelTerminatedSelected = false;
      getPeripheralFirmwareSelected = false;
      shutdownSelected = false;
      processFirmwareDataSelected = false;
      osdpSetAutonomusModeSelected = false;
      delayedResetSelected = false;
      eraseAllFirmwareSelected = false;
      errorLogCommandSelected = false;
      applyBootloaderPatchSelected = false;
      delayedShutdownSelected = false;
      getSecureElementModeSelected = false;
      activateInstrumentationTimeStampsSelected = false;
      getInstrumentationTimeStampsSelected = false;
      resetSamSioProcessorModeSelected = false;
      getBoardRevisionSelected = false;
      echoSelected = false;
      bootLoadLinkLossResistanceSelected = false;
      getChipUidSelected = false;
      getDeviceIdSelected = false;
      preR8600SamBootloadSelected = false;
      bioUtilsSupportSelected = false;
      uhfMemorySupportSelected = false;
      assertLogCommandSelected = false;
    }
        
    public bool isCoreCommandGetTamperStateSelected() {
      return getTamperStateSelected;
    }
    
    /// <summary>
    /// Same shape as every select method: one value assignment, one true and 31 false. The
    /// statements run without any check, so no argument is rejected.
    /// </summary>
    public void selectCoreCommandGetTamperState(NoArgument val) {
      getTamperState = val;
      getTamperStateSelected = true;
      getPendingCommandSelected = false;
      getSamFirmwareSelected = false;
      resetSelected = false;
      bootLoadSelected = false;
      setPropertiesSelected = false;
      resetSamSelected = false;
      getVersionInfoSelected = false;
      secureChannelEstablishedSelected = false;
      secureChannelTerminatedSelected = false;
      getPeripheralFirmwareSelected = false;
      shutdownSelected = false;
      processFirmwareDataSelected = false;
      osdpSetAutonomusModeSelected = false;
      delayedResetSelected = false;
      eraseAllFirmwareSelected = false;
      errorLogCommandSelected = false;
      applyBootloaderPatchSelected = false;
      delayedShutdownSelected = false;
      getSecureElementModeSelected = false;
      activateInstrumentationTimeStampsSelected = false;
      getInstrumentationTimeStampsSelected = false;
      resetSamSioProcessorModeSelected = false;
      getBoardRevisionSelected = false;
      echoSelected = false;
      bootLoadLinkLossResistanceSelected = false;
      getChipUidSelected = false;
      getDeviceIdSelected = false;
      preR8600SamBootloadSelected = false;
      bioUtilsSupportSelected = false;
      uhfMemorySupportSelected = false;
      assertLogCommandSelected = false;
    }
        
    public bool isCoreCommandSecureChannelEstablishedSelected() {
      return secureChannelEstablishedSelected;
    }
    
    /// <summary>
    /// Marks tag 8 and lowers secureChannelTerminatedSelected along with the others.
    /// </summary>
    public void selectCoreCommandSecureChannelEstablished(NoArgument val) {
      secureChannelEstablished = val;
      secureChannelEstablishedSelected = true;
      getPendingCommandSelected = false;
      getSamFirmwareSelected = false;
      resetSelected = false;
      bootLoadSelected = false;
      setPropertiesSelected = false;
      resetSamSelected = false;
      getVersionInfoSelected = false;
      getTamperStateSelected = false;
      secureChannelTerminatedSelected = false;
      getPeripheralFirmwareSelected = false;
      shutdownSelected = false;
      processFirmwareDataSelected = false;
      osdpSetAutonomusModeSelected = false;
      delayedResetSelected = false;
      eraseAllFirmwareSelected = false;
      errorLogCommandSelected = false;
      applyBootloaderPatchSelected = false;
      delayedShutdownSelected = false;
      getSecureElementModeSelected = false;
      activateInstrumentationTimeStampsSelected = false;
      getInstrumentationTimeStampsSelected = false;
      resetSamSioProcessorModeSelected = false;
      getBoardRevisionSelected = false;
      echoSelected = false;
      bootLoadLinkLossResistanceSelected = false;
      getChipUidSelected = false;
      getDeviceIdSelected = false;
      preR8600SamBootloadSelected = false;
      bioUtilsSupportSelected = false;
      uhfMemorySupportSelected = false;
      assertLogCommandSelected = false;
    }
        
    public bool isCoreCommandSecureChannelTerminatedSelected() {
      return secureChannelTerminatedSelected;
    }
    
    /// <summary>
    /// Marks tag 9. A later call to the tag 8 method reverses this.
    /// </summary>
    public void selectCoreCommandSecureChannelTerminated(NoArgument val) {
      secureChannelTerminated = val;
      secureChannelTerminatedSelected = true;
      getPendingCommandSelected = false;
      getSamFirmwareSelected = false;
      resetSelected = false;
      bootLoadSelected = false;
      setPropertiesSelected = false;
      resetSamSelected = false;
      getVersionInfoSelected = false;
      getTamperStateSelected = false;
      secureChannelEstablishedSelected = false;
      getPeripheralFirmwareSelected = false;
      shutdownSelected = false;
      processFirmwareDataSelected = false;
      osdpSetAutonomusModeSelected = false;
      delayedResetSelected = false;
      eraseAllFirmwareSelected = false;
      errorLogCommandSelected = false;
      applyBootloaderPatchSelected = false;
      delayedShutdownSelected = false;
      getSecureElementModeSelected = false;
      activateInstrumentationTimeStampsSelected = false;
      getInstrumentationTimeStampsSelected = false;
      resetSamSioProcessorModeSelected = false;
      getBoardRevisionSelected = false;
      echoSelected = false;
      bootLoadLinkLossResistanceSelected = false;
      getChipUidSelected = false;
      getDeviceIdSelected = false;
      preR8600SamBootloadSelected = false;
      bioUtilsSupportSelected = false;
      uhfMemorySupportSelected = false;
      assertLogCommandSelected = false;
    }
        
    public bool isCoreCommandGetPeripheralFirmwareSelected() {
      return getPeripheralFirmwareSelected;
    }
    
    /// <summary>
    /// Stores a CorePeripheral for tag 10 and lowers the other flags. A null CorePeripheral is
    /// accepted.
    /// </summary>
    public void selectCoreCommandGetPeripheralFirmware(CorePeripheral val) {
      getPeripheralFirmware = val;
      getPeripheralFirmwareSelected = true;
      getPendingCommandSelected = false;
      getSamFirmwareSelected = false;
      resetSelected = false;
      bootLoadSelected = false;
      setPropertiesSelected = false;
      resetSamSelected = false;
      getVersionInfoSelected = false;
      getTamperStateSelected = false;
      secureChannelEstablishedSelected = false;
      secureChannelTerminatedSelected = false;
      shutdownSelected = false;
      processFirmwareDataSelected = false;
      osdpSetAutonomusModeSelected = false;
      delayedResetSelected = false;
      eraseAllFirmwareSelected = false;
      errorLogCommandSelected = false;
      applyBootloaderPatchSelected = false;
      delayedShutdownSelected = false;
      getSecureElementModeSelected = false;
      activateInstrumentationTimeStampsSelected = false;
      getInstrumentationTimeStampsSelected = false;
      resetSamSioProcessorModeSelected = false;
      getBoardRevisionSelected = false;
      echoSelected = false;
      bootLoadLinkLossResistanceSelected = false;
      getChipUidSelected = false;
      getDeviceIdSelected = false;
      preR8600SamBootloadSelected = false;
      bioUtilsSupportSelected = false;
      uhfMemorySupportSelected = false;
      assertLogCommandSelected = false;
    }
        
    public bool isCoreCommandShutdownSelected() {
      return shutdownSelected;
    }
    
    /// <summary>
    /// Marks tag 11 and lowers delayedShutdownSelected, so the immediate and delayed shutdowns
    /// never both read as chosen.
    /// </summary>
    public void selectCoreCommandShutdown(NoArgument val) {
      shutdown = val;
      shutdownSelected = true;
      getPendingCommandSelected = false;
      getSamFirmwareSelected = false;
      resetSelected = false;
      bootLoadSelected = false;
      setPropertiesSelected = false;
      resetSamSelected = false;
      getVersionInfoSelected = false;
      getTamperStateSelected = false;
      secureChannelEstablishedSelected = false;
      secureChannelTerminatedSelected = false;
      getPeripheralFirmwareSelected = false;
      processFirmwareDataSelected = false;
      osdpSetAutonomusModeSelected = false;
      delayedResetSelected = false;
      eraseAllFirmwareSelected = false;
      errorLogCommandSelected = false;
      applyBootloaderPatchSelected = false;
      delayedShutdownSelected = false;
      getSecureElementModeSelected = false;
      activateInstrumentationTimeStampsSelected = false;
      getInstrumentationTimeStampsSelected = false;
      resetSamSioProcessorModeSelected = false;
      getBoardRevisionSelected = false;
      echoSelected = false;
      bootLoadLinkLossResistanceSelected = false;
      getChipUidSelected = false;
      getDeviceIdSelected = false;
      preR8600SamBootloadSelected = false;
      bioUtilsSupportSelected = false;
      uhfMemorySupportSelected = false;
      assertLogCommandSelected = false;
    }
        
    public bool isCoreCommandProcessFirmwareDataSelected() {
      return processFirmwareDataSelected;
    }
    
    /// <summary>
    /// Assigns the caller's array, not a copy, and marks tag 12. null is stored and flagged like
    /// any array.
    /// </summary>
    public void selectCoreCommandProcessFirmwareData(byte[] val) {
      processFirmwareData = val;
      processFirmwareDataSelected = true;
      getPendingCommandSelected = false;
      getSamFirmwareSelected = false;
      resetSelected = false;
      bootLoadSelected = false;
      setPropertiesSelected = false;
      resetSamSelected = false;
      getVersionInfoSelected = false;
      getTamperStateSelected = false;
      secureChannelEstablishedSelected = false;
      secureChannelTerminatedSelected = false;
      getPeripheralFirmwareSelected = false;
      shutdownSelected = false;
      osdpSetAutonomusModeSelected = false;
      delayedResetSelected = false;
      eraseAllFirmwareSelected = false;
      errorLogCommandSelected = false;
      applyBootloaderPatchSelected = false;
      delayedShutdownSelected = false;
      getSecureElementModeSelected = false;
      activateInstrumentationTimeStampsSelected = false;
      getInstrumentationTimeStampsSelected = false;
      resetSamSioProcessorModeSelected = false;
      getBoardRevisionSelected = false;
      echoSelected = false;
      bootLoadLinkLossResistanceSelected = false;
      getChipUidSelected = false;
      getDeviceIdSelected = false;
      preR8600SamBootloadSelected = false;
      bioUtilsSupportSelected = false;
      uhfMemorySupportSelected = false;
      assertLogCommandSelected = false;
    }
        
    public bool isCoreCommandOSDPSetAutonomusModeSelected() {
      return osdpSetAutonomusModeSelected;
    }
    
    /// <summary>
    /// Marks tag 13 and lowers the other 31 flags.
    /// </summary>
    public void selectCoreCommandOSDPSetAutonomusMode(NoArgument val) {
      osdpSetAutonomusMode = val;
      osdpSetAutonomusModeSelected = true;
      getPendingCommandSelected = false;
      getSamFirmwareSelected = false;
      resetSelected = false;
      bootLoadSelected = false;
      setPropertiesSelected = false;
      resetSamSelected = false;
      getVersionInfoSelected = false;
      getTamperStateSelected = false;
      secureChannelEstablishedSelected = false;
      secureChannelTerminatedSelected = false;
      getPeripheralFirmwareSelected = false;
      shutdownSelected = false;
      processFirmwareDataSelected = false;
      delayedResetSelected = false;
      eraseAllFirmwareSelected = false;
      errorLogCommandSelected = false;
      applyBootloaderPatchSelected = false;
      delayedShutdownSelected = false;
      getSecureElementModeSelected = false;
      activateInstrumentationTimeStampsSelected = false;
      getInstrumentationTimeStampsSelected = false;
      resetSamSioProcessorModeSelected = false;
      getBoardRevisionSelected = false;
      echoSelected = false;
      bootLoadLinkLossResistanceSelected = false;
      getChipUidSelected = false;
      getDeviceIdSelected = false;
      preR8600SamBootloadSelected = false;
      bioUtilsSupportSelected = false;
      uhfMemorySupportSelected = false;
      assertLogCommandSelected = false;
    }
        
    /// <summary>
    /// The only reliable test for tag 14, because the getter's default of 0 looks the same as a
    /// chosen 0.
    /// </summary>
    public bool isCoreCommandDelayedResetSelected() {
      return delayedResetSelected;
    }
    
    /// <summary>
    /// Stores any long for tag 14 and marks it. A value of 0 is selected just like a positive one,
    /// so 0 is not a way to clear the choice.
    /// </summary>
    public void selectCoreCommandDelayedReset(long val) {
      // The number is written with no check on a previous selection. A second call simply replaces
      // it, for example 500 with 20.
      delayedReset = val;
      delayedResetSelected = true;
      getPendingCommandSelected = false;
      getSamFirmwareSelected = false;
      resetSelected = false;
      bootLoadSelected = false;
      setPropertiesSelected = false;
      resetSamSelected = false;
      getVersionInfoSelected = false;
      getTamperStateSelected = false;
      secureChannelEstablishedSelected = false;
      secureChannelTerminatedSelected = false;
      getPeripheralFirmwareSelected = false;
      shutdownSelected = false;
      processFirmwareDataSelected = false;
      osdpSetAutonomusModeSelected = false;
      eraseAllFirmwareSelected = false;
      errorLogCommandSelected = false;
      applyBootloaderPatchSelected = false;
      delayedShutdownSelected = false;
      getSecureElementModeSelected = false;
      activateInstrumentationTimeStampsSelected = false;
      getInstrumentationTimeStampsSelected = false;
      resetSamSioProcessorModeSelected = false;
      getBoardRevisionSelected = false;
      echoSelected = false;
      bootLoadLinkLossResistanceSelected = false;
      getChipUidSelected = false;
      getDeviceIdSelected = false;
      preR8600SamBootloadSelected = false;
      bioUtilsSupportSelected = false;
      uhfMemorySupportSelected = false;
      assertLogCommandSelected = false;
    }
        
    public bool isCoreCommandEraseAllFirmwareSelected() {
      return eraseAllFirmwareSelected;
    }
    
    /// <summary>
    /// Marks tag 15 with the given CoreEraseFlashParams and lowers every other flag.
    /// </summary>
    public void selectCoreCommandEraseAllFirmware(CoreEraseFlashParams val) {
      eraseAllFirmware = val;
      eraseAllFirmwareSelected = true;
      getPendingCommandSelected = false;
      getSamFirmwareSelected = false;
      resetSelected = false;
      bootLoadSelected = false;
      setPropertiesSelected = false;
      resetSamSelected = false;
      getVersionInfoSelected = false;
      getTamperStateSelected = false;
      secureChannelEstablishedSelected = false;
      secureChannelTerminatedSelected = false;
      getPeripheralFirmwareSelected = false;
      shutdownSelected = false;
      processFirmwareDataSelected = false;
      osdpSetAutonomusModeSelected = false;
      delayedResetSelected = false;
      errorLogCommandSelected = false;
      applyBootloaderPatchSelected = false;
      delayedShutdownSelected = false;
      getSecureElementModeSelected = false;
      activateInstrumentationTimeStampsSelected = false;
      getInstrumentationTimeStampsSelected = false;
      resetSamSioProcessorModeSelected = false;
      getBoardRevisionSelected = false;
      echoSelected = false;
      bootLoadLinkLossResistanceSelected = false;
      getChipUidSelected = false;
      getDeviceIdSelected = false;
      preR8600SamBootloadSelected = false;
      bioUtilsSupportSelected = false;
      uhfMemorySupportSelected = false;
      assertLogCommandSelected = false;
    }
        
    public bool isCoreCommandErrorLogCommandSelected() {
      return errorLogCommandSelected;
    }
    
    /// <summary>
    /// Marks tag 16. assertLogCommandSelected, tag 31, is among the flags lowered, so only one log
    /// command can be chosen.
    /// </summary>
    public void selectCoreCommandErrorLogCommand(ErrorLogCommands val) {
      errorLogCommand = val;
      errorLogCommandSelected = true;
      getPendingCommandSelected = false;
      getSamFirmwareSelected = false;
      resetSelected = false;
      bootLoadSelected = false;
      setPropertiesSelected = false;
      resetSamSelected = false;
      getVersionInfoSelected = false;
      getTamperStateSelected = false;
      secureChannelEstablishedSelected = false;
      secureChannelTerminatedSelected = false;
      getPeripheralFirmwareSelected = false;
      shutdownSelected = false;
      processFirmwareDataSelected = false;
      osdpSetAutonomusModeSelected = false;
      delayedResetSelected = false;
      eraseAllFirmwareSelected = false;
      applyBootloaderPatchSelected = false;
      delayedShutdownSelected = false;
      getSecureElementModeSelected = false;
      activateInstrumentationTimeStampsSelected = false;
      getInstrumentationTimeStampsSelected = false;
      resetSamSioProcessorModeSelected = false;
      getBoardRevisionSelected = false;
      echoSelected = false;
      bootLoadLinkLossResistanceSelected = false;
      getChipUidSelected = false;
      getDeviceIdSelected = false;
      preR8600SamBootloadSelected = false;
      bioUtilsSupportSelected = false;
      uhfMemorySupportSelected = false;
      assertLogCommandSelected = false;
    }
        
    public bool isCoreCommandApplyBootloaderPatchSelected() {
      return applyBootloaderPatchSelected;
    }
    
    /// <summary>
    /// Marks tag 17 and lowers bootLoadSelected and bootLoadLinkLossResistanceSelected along with
    /// the rest.
    /// </summary>
    public void selectCoreCommandApplyBootloaderPatch(CoreBootloaderPatchInfo val) {
      applyBootloaderPatch = val;
      applyBootloaderPatchSelected = true;
      getPendingCommandSelected = false;
      getSamFirmwareSelected = false;
      resetSelected = false;
      bootLoadSelected = false;
      setPropertiesSelected = false;
      resetSamSelected = false;
      getVersionInfoSelected = false;
      getTamperStateSelected = false;
      secureChannelEstablishedSelected = false;
      secureChannelTerminatedSelected = false;
      getPeripheralFirmwareSelected = false;
      shutdownSelected = false;
      processFirmwareDataSelected = false;
      osdpSetAutonomusModeSelected = false;
      delayedResetSelected = false;
      eraseAllFirmwareSelected = false;
      errorLogCommandSelected = false;
      delayedShutdownSelected = false;
      getSecureElementModeSelected = false;
      activateInstrumentationTimeStampsSelected = false;
      getInstrumentationTimeStampsSelected = false;
      resetSamSioProcessorModeSelected = false;
      getBoardRevisionSelected = false;
      echoSelected = false;
      bootLoadLinkLossResistanceSelected = false;
      getChipUidSelected = false;
      getDeviceIdSelected = false;
      preR8600SamBootloadSelected = false;
      bioUtilsSupportSelected = false;
      uhfMemorySupportSelected = false;
      assertLogCommandSelected = false;
    }
        
    /// <summary>
    /// The only reliable test for tag 18, because the getter returns 0 when nothing was ever stored
    /// there.
    /// </summary>
    public bool isCoreCommandDelayedShutdownSelected() {
      return delayedShutdownSelected;
    }
    
    /// <summary>
    /// Example: CoreCommandDelayedShutdown = 30 runs this, which sets delayedShutdown to 30,
    /// delayedShutdownSelected to true and shutdownSelected to false.
    /// </summary>
    public void selectCoreCommandDelayedShutdown(long val) {
      delayedShutdown = val;
      delayedShutdownSelected = true;
      getPendingCommandSelected = false;
      getSamFirmwareSelected = false;
      resetSelected = false;
      bootLoadSelected = false;
      setPropertiesSelected = false;
      resetSamSelected = false;
      getVersionInfoSelected = false;
      getTamperStateSelected = false;
      secureChannelEstablishedSelected = false;
      secureChannelTerminatedSelected = false;
      getPeripheralFirmwareSelected = false;
      shutdownSelected = false;
      processFirmwareDataSelected = false;
      osdpSetAutonomusModeSelected = false;
      delayedResetSelected = false;
      eraseAllFirmwareSelected = false;
      errorLogCommandSelected = false;
      applyBootloaderPatchSelected = false;
      getSecureElementModeSelected = false;
      activateInstrumentationTimeStampsSelected = false;
      getInstrumentationTimeStampsSelected = false;
      resetSamSioProcessorModeSelected = false;
      getBoardRevisionSelected = false;
      echoSelected = false;
      bootLoadLinkLossResistanceSelected = false;
      getChipUidSelected = false;
      getDeviceIdSelected = false;
      preR8600SamBootloadSelected = false;
      bioUtilsSupportSelected = false;
      uhfMemorySupportSelected = false;
      assertLogCommandSelected = false;
    }
        
    public bool isCoreCommandGetSecureElementModeSelected() {
      return getSecureElementModeSelected;
    }
    
    /// <summary>
    /// Marks tag 19 and lowers every other flag.
    /// </summary>
    public void selectCoreCommandGetSecureElementMode(NoArgument val) {
      getSecureElementMode = val;
      getSecureElementModeSelected = true;
      getPendingCommandSelected = false;
      getSamFirmwareSelected = false;
      resetSelected = false;
      bootLoadSelected = false;
      setPropertiesSelected = false;
      resetSamSelected = false;
      getVersionInfoSelected = false;
      getTamperStateSelected = false;
      secureChannelEstablishedSelected = false;
      secureChannelTerminatedSelected = false;
      getPeripheralFirmwareSelected = false;
      shutdownSelected = false;
      processFirmwareDataSelected = false;
      osdpSetAutonomusModeSelected = false;
      delayedResetSelected = false;
      eraseAllFirmwareSelected = false;
      errorLogCommandSelected = false;
      applyBootloaderPatchSelected = false;
      delayedShutdownSelected = false;
      activateInstrumentationTimeStampsSelected = false;
      getInstrumentationTimeStampsSelected = false;
      resetSamSioProcessorModeSelected = false;
      getBoardRevisionSelected = false;
      echoSelected = false;
      bootLoadLinkLossResistanceSelected = false;
      getChipUidSelected = false;
      getDeviceIdSelected = false;
      preR8600SamBootloadSelected = false;
      bioUtilsSupportSelected = false;
      uhfMemorySupportSelected = false;
      assertLogCommandSelected = false;
    }
        
    public bool isCoreCommandActivateInstrumentationTimeStampsSelected() {
      return activateInstrumentationTimeStampsSelected;
    }
    
    /// <summary>
    /// Marks tag 20 and lowers tag 21's flag, so the two time-stamp alternatives exclude each other
    /// in one CoreCommand.
    /// </summary>
    public void selectCoreCommandActivateInstrumentationTimeStamps(CoreInstrumentationTimeStampsConfiguration val) {
      activateInstrumentationTimeStamps = val;
      activateInstrumentationTimeStampsSelected = true;
      getPendingCommandSelected = false;
      getSamFirmwareSelected = false;
      resetSelected = false;
      bootLoadSelected = false;
      setPropertiesSelected = false;
      resetSamSelected = false;
      getVersionInfoSelected = false;
      getTamperStateSelected = false;
      secureChannelEstablishedSelected = false;
      secureChannelTerminatedSelected = false;
      getPeripheralFirmwareSelected = false;
      shutdownSelected = false;
      processFirmwareDataSelected = false;
      osdpSetAutonomusModeSelected = false;
      delayedResetSelected = false;
      eraseAllFirmwareSelected = false;
      errorLogCommandSelected = false;
      applyBootloaderPatchSelected = false;
      delayedShutdownSelected = false;
      getSecureElementModeSelected = false;
      getInstrumentationTimeStampsSelected = false;
      resetSamSioProcessorModeSelected = false;
      getBoardRevisionSelected = false;
      echoSelected = false;
      bootLoadLinkLossResistanceSelected = false;
      getChipUidSelected = false;
      getDeviceIdSelected = false;
      preR8600SamBootloadSelected = false;
      bioUtilsSupportSelected = false;
      uhfMemorySupportSelected = false;
      assertLogCommandSelected = false;
    }
        
    /// <summary>
    /// The only reliable test for tag 21, because the getter returns false both when unselected and
    /// when false was chosen.
    /// </summary>
    public bool isCoreCommandGetInstrumentationTimeStampsSelected() {
      return getInstrumentationTimeStampsSelected;
    }
    
    /// <summary>
    /// Marks tag 21 whatever bool is passed. Selecting false is a real choice, not a deselection.
    /// </summary>
    public void selectCoreCommandGetInstrumentationTimeStamps(bool val) {
      getInstrumentationTimeStamps = val;
      getInstrumentationTimeStampsSelected = true;
      getPendingCommandSelected = false;
      getSamFirmwareSelected = false;
      resetSelected = false;
      bootLoadSelected = false;
      setPropertiesSelected = false;
      resetSamSelected = false;
      getVersionInfoSelected = false;
      getTamperStateSelected = false;
      secureChannelEstablishedSelected = false;
      secureChannelTerminatedSelected = false;
      getPeripheralFirmwareSelected = false;
      shutdownSelected = false;
      processFirmwareDataSelected = false;
      osdpSetAutonomusModeSelected = false;
      delayedResetSelected = false;
      eraseAllFirmwareSelected = false;
      errorLogCommandSelected = false;
      applyBootloaderPatchSelected = false;
      delayedShutdownSelected = false;
      getSecureElementModeSelected = false;
      activateInstrumentationTimeStampsSelected = false;
      resetSamSioProcessorModeSelected = false;
      getBoardRevisionSelected = false;
      echoSelected = false;
      bootLoadLinkLossResistanceSelected = false;
      getChipUidSelected = false;
      getDeviceIdSelected = false;
      preR8600SamBootloadSelected = false;
      bioUtilsSupportSelected = false;
      uhfMemorySupportSelected = false;
      assertLogCommandSelected = false;
    }
        
    public bool isCoreCommandResetSamSioProcessorModeSelected() {
      return resetSamSioProcessorModeSelected;
    }
    
    /// <summary>
    /// Marks tag 22 and lowers resetSamSelected, tag 5.
    /// </summary>
    public void selectCoreCommandResetSamSioProcessorMode(NoArgument val) {
      resetSamSioProcessorMode = val;
      resetSamSioProcessorModeSelected = true;
      getPendingCommandSelected = false;
      getSamFirmwareSelected = false;
      resetSelected = false;
      bootLoadSelected = false;
      setPropertiesSelected = false;
      resetSamSelected = false;
      getVersionInfoSelected = false;
      getTamperStateSelected = false;
      secureChannelEstablishedSelected = false;
      secureChannelTerminatedSelected = false;
      getPeripheralFirmwareSelected = false;
      shutdownSelected = false;
      processFirmwareDataSelected = false;
      osdpSetAutonomusModeSelected = false;
      delayedResetSelected = false;
      eraseAllFirmwareSelected = false;
      errorLogCommandSelected = false;
      applyBootloaderPatchSelected = false;
      delayedShutdownSelected = false;
      getSecureElementModeSelected = false;
      activateInstrumentationTimeStampsSelected = false;
      getInstrumentationTimeStampsSelected = false;
      getBoardRevisionSelected = false;
      echoSelected = false;
      bootLoadLinkLossResistanceSelected = false;
      getChipUidSelected = false;
      getDeviceIdSelected = false;
      preR8600SamBootloadSelected = false;
      bioUtilsSupportSelected = false;
      uhfMemorySupportSelected = false;
      assertLogCommandSelected = false;
    }
        
    public bool isCoreCommandGetBoardRevisionSelected() {
      return getBoardRevisionSelected;
    }
    
    /// <summary>
    /// Marks tag 23 and lowers every other flag.
    /// </summary>
    public void selectCoreCommandGetBoardRevision(NoArgument val) {
      getBoardRevision = val;
      getBoardRevisionSelected = true;
      getPendingCommandSelected = false;
      getSamFirmwareSelected = false;
      resetSelected = false;
      bootLoadSelected = false;
      setPropertiesSelected = false;
      resetSamSelected = false;
      getVersionInfoSelected = false;
      getTamperStateSelected = false;
      secureChannelEstablishedSelected = false;
      secureChannelTerminatedSelected = false;
      getPeripheralFirmwareSelected = false;
      shutdownSelected = false;
      processFirmwareDataSelected = false;
      osdpSetAutonomusModeSelected = false;
      delayedResetSelected = false;
      eraseAllFirmwareSelected = false;
      errorLogCommandSelected = false;
      applyBootloaderPatchSelected = false;
      delayedShutdownSelected = false;
      getSecureElementModeSelected = false;
      activateInstrumentationTimeStampsSelected = false;
      getInstrumentationTimeStampsSelected = false;
      resetSamSioProcessorModeSelected = false;
      echoSelected = false;
      bootLoadLinkLossResistanceSelected = false;
      getChipUidSelected = false;
      getDeviceIdSelected = false;
      preR8600SamBootloadSelected = false;
      bioUtilsSupportSelected = false;
      uhfMemorySupportSelected = false;
      assertLogCommandSelected = false;
    }
        
    public bool isCoreCommandEchoSelected() {
      return echoSelected;
    }
    
    /// <summary>
    /// Keeps the caller's array for tag 24 and marks it. An empty array is a valid selected value.
    /// </summary>
    public void selectCoreCommandEcho(byte[] val) {
      echo = val;
      echoSelected = true;
      getPendingCommandSelected = false;
      getSamFirmwareSelected = false;
      resetSelected = false;
      bootLoadSelected = false;
      setPropertiesSelected = false;
      resetSamSelected = false;
      getVersionInfoSelected = false;
      getTamperStateSelected = false;
      secureChannelEstablishedSelected = false;
      secureChannelTerminatedSelected = false;
      getPeripheralFirmwareSelected = false;
      shutdownSelected = false;
      processFirmwareDataSelected = false;
      osdpSetAutonomusModeSelected = false;
      delayedResetSelected = false;
      eraseAllFirmwareSelected = false;
      errorLogCommandSelected = false;
      applyBootloaderPatchSelected = false;
      delayedShutdownSelected = false;
      getSecureElementModeSelected = false;
      activateInstrumentationTimeStampsSelected = false;
      getInstrumentationTimeStampsSelected = false;
      resetSamSioProcessorModeSelected = false;
      getBoardRevisionSelected = false;
      bootLoadLinkLossResistanceSelected = false;
      getChipUidSelected = false;
      getDeviceIdSelected = false;
      preR8600SamBootloadSelected = false;
      bioUtilsSupportSelected = false;
      uhfMemorySupportSelected = false;
      assertLogCommandSelected = false;
    }
        
    public bool isCoreCommandBootLoadLinkLossResistanceSelected() {
      return bootLoadLinkLossResistanceSelected;
    }
    
    /// <summary>
    /// Marks tag 25 and lowers bootLoadSelected, the tag 3 form that takes the same parameter type.
    /// </summary>
    public void selectCoreCommandBootLoadLinkLossResistance(CoreBootloaderParams val) {
      bootLoadLinkLossResistance = val;
      bootLoadLinkLossResistanceSelected = true;
      getPendingCommandSelected = false;
      getSamFirmwareSelected = false;
      resetSelected = false;
      bootLoadSelected = false;
      setPropertiesSelected = false;
      resetSamSelected = false;
      getVersionInfoSelected = false;
      getTamperStateSelected = false;
      secureChannelEstablishedSelected = false;
      secureChannelTerminatedSelected = false;
      getPeripheralFirmwareSelected = false;
      shutdownSelected = false;
      processFirmwareDataSelected = false;
      osdpSetAutonomusModeSelected = false;
      delayedResetSelected = false;
      eraseAllFirmwareSelected = false;
      errorLogCommandSelected = false;
      applyBootloaderPatchSelected = false;
      delayedShutdownSelected = false;
      getSecureElementModeSelected = false;
      activateInstrumentationTimeStampsSelected = false;
      getInstrumentationTimeStampsSelected = false;
      resetSamSioProcessorModeSelected = false;
      getBoardRevisionSelected = false;
      echoSelected = false;
      getChipUidSelected = false;
      getDeviceIdSelected = false;
      preR8600SamBootloadSelected = false;
      bioUtilsSupportSelected = false;
      uhfMemorySupportSelected = false;
      assertLogCommandSelected = false;
    }
        
    public bool isCoreCommandGetChipUidSelected() {
      return getChipUidSelected;
    }
    
    /// <summary>
    /// Marks tag 26 and lowers getDeviceIdSelected along with the rest.
    /// </summary>
    public void selectCoreCommandGetChipUid(NoArgument val) {
      getChipUid = val;
      getChipUidSelected = true;
      getPendingCommandSelected = false;
      getSamFirmwareSelected = false;
      resetSelected = false;
      bootLoadSelected = false;
      setPropertiesSelected = false;
      resetSamSelected = false;
      getVersionInfoSelected = false;
      getTamperStateSelected = false;
      secureChannelEstablishedSelected = false;
      secureChannelTerminatedSelected = false;
      getPeripheralFirmwareSelected = false;
      shutdownSelected = false;
      processFirmwareDataSelected = false;
      osdpSetAutonomusModeSelected = false;
      delayedResetSelected = false;
      eraseAllFirmwareSelected = false;
      errorLogCommandSelected = false;
      applyBootloaderPatchSelected = false;
      delayedShutdownSelected = false;
      getSecureElementModeSelected = false;
      activateInstrumentationTimeStampsSelected = false;
      getInstrumentationTimeStampsSelected = false;
      resetSamSioProcessorModeSelected = false;
      getBoardRevisionSelected = false;
      echoSelected = false;
      bootLoadLinkLossResistanceSelected = false;
      getDeviceIdSelected = false;
      preR8600SamBootloadSelected = false;
      bioUtilsSupportSelected = false;
      uhfMemorySupportSelected = false;
      assertLogCommandSelected = false;
    }
        
    public bool isCoreCommandGetDeviceIdSelected() {
      return getDeviceIdSelected;
    }
    
    /// <summary>
    /// Marks tag 27 and lowers getChipUidSelected along with the rest.
    /// </summary>
    public void selectCoreCommandGetDeviceId(NoArgument val) {
      getDeviceId = val;
      getDeviceIdSelected = true;
      getPendingCommandSelected = false;
      getSamFirmwareSelected = false;
      resetSelected = false;
      bootLoadSelected = false;
      setPropertiesSelected = false;
      resetSamSelected = false;
      getVersionInfoSelected = false;
      getTamperStateSelected = false;
      secureChannelEstablishedSelected = false;
      secureChannelTerminatedSelected = false;
      getPeripheralFirmwareSelected = false;
      shutdownSelected = false;
      processFirmwareDataSelected = false;
      osdpSetAutonomusModeSelected = false;
      delayedResetSelected = false;
      eraseAllFirmwareSelected = false;
      errorLogCommandSelected = false;
      applyBootloaderPatchSelected = false;
      delayedShutdownSelected = false;
      getSecureElementModeSelected = false;
      activateInstrumentationTimeStampsSelected = false;
      getInstrumentationTimeStampsSelected = false;
      resetSamSioProcessorModeSelected = false;
      getBoardRevisionSelected = false;
      echoSelected = false;
      bootLoadLinkLossResistanceSelected = false;
      getChipUidSelected = false;
      preR8600SamBootloadSelected = false;
      bioUtilsSupportSelected = false;
      uhfMemorySupportSelected = false;
      assertLogCommandSelected = false;
    }
        
    public bool isCoreCommandPreR8600SamBootloadSelected() {
      return preR8600SamBootloadSelected;
    }
    
    /// <summary>
    /// Keeps the array for tag 28 by reference and marks it.
    /// </summary>
    public void selectCoreCommandPreR8600SamBootload(byte[] val) {
      preR8600SamBootload = val;
      preR8600SamBootloadSelected = true;
      getPendingCommandSelected = false;
      getSamFirmwareSelected = false;
      resetSelected = false;
      bootLoadSelected = false;
      setPropertiesSelected = false;
      resetSamSelected = false;
      getVersionInfoSelected = false;
      getTamperStateSelected = false;
      secureChannelEstablishedSelected = false;
      secureChannelTerminatedSelected = false;
      getPeripheralFirmwareSelected = false;
      shutdownSelected = false;
      processFirmwareDataSelected = false;
      osdpSetAutonomusModeSelected = false;
      delayedResetSelected = false;
      eraseAllFirmwareSelected = false;
      errorLogCommandSelected = false;
      applyBootloaderPatchSelected = false;
      delayedShutdownSelected = false;
      getSecureElementModeSelected = false;
      activateInstrumentationTimeStampsSelected = false;
      getInstrumentationTimeStampsSelected = false;
      resetSamSioProcessorModeSelected = false;
      getBoardRevisionSelected = false;
      echoSelected = false;
      bootLoadLinkLossResistanceSelected = false;
      getChipUidSelected = false;
      getDeviceIdSelected = false;
      bioUtilsSupportSelected = false;
      uhfMemorySupportSelected = false;
      assertLogCommandSelected = false;
    }
        
    public bool isCoreCommandBioUtilsSupportSelected() {
      return bioUtilsSupportSelected;
    }
    
    /// <summary>
    /// Marks tag 29 with the given BioUtilsSupportCommand.
    /// </summary>
    public void selectCoreCommandBioUtilsSupport(BioUtilsSupportCommand val) {
      bioUtilsSupport = val;
      bioUtilsSupportSelected = true;
      getPendingCommandSelected = false;
      getSamFirmwareSelected = false;
      resetSelected = false;
      bootLoadSelected = false;
      setPropertiesSelected = false;
      resetSamSelected = false;
      getVersionInfoSelected = false;
      getTamperStateSelected = false;
      secureChannelEstablishedSelected = false;
      secureChannelTerminatedSelected = false;
      getPeripheralFirmwareSelected = false;
      shutdownSelected = false;
      processFirmwareDataSelected = false;
      osdpSetAutonomusModeSelected = false;
      delayedResetSelected = false;
      eraseAllFirmwareSelected = false;
      errorLogCommandSelected = false;
      applyBootloaderPatchSelected = false;
      delayedShutdownSelected = false;
      getSecureElementModeSelected = false;
      activateInstrumentationTimeStampsSelected = false;
      getInstrumentationTimeStampsSelected = false;
      resetSamSioProcessorModeSelected = false;
      getBoardRevisionSelected = false;
      echoSelected = false;
      bootLoadLinkLossResistanceSelected = false;
      getChipUidSelected = false;
      getDeviceIdSelected = false;
      preR8600SamBootloadSelected = false;
      uhfMemorySupportSelected = false;
      assertLogCommandSelected = false;
    }
        
    public bool isCoreCommandUHFMemorySupportSelected() {
      return uhfMemorySupportSelected;
    }
    
    /// <summary>
    /// Marks tag 30 with the given CoreCommandUHFMemorySupport.
    /// </summary>
    public void selectCoreCommandUHFMemorySupport(CoreCommandUHFMemorySupport val) {
      uhfMemorySupport = val;
      uhfMemorySupportSelected = true;
      getPendingCommandSelected = false;
      getSamFirmwareSelected = false;
      resetSelected = false;
      bootLoadSelected = false;
      setPropertiesSelected = false;
      resetSamSelected = false;
      getVersionInfoSelected = false;
      getTamperStateSelected = false;
      secureChannelEstablishedSelected = false;
      secureChannelTerminatedSelected = false;
      getPeripheralFirmwareSelected = false;
      shutdownSelected = false;
      processFirmwareDataSelected = false;
      osdpSetAutonomusModeSelected = false;
      delayedResetSelected = false;
      eraseAllFirmwareSelected = false;
      errorLogCommandSelected = false;
      applyBootloaderPatchSelected = false;
      delayedShutdownSelected = false;
      getSecureElementModeSelected = false;
      activateInstrumentationTimeStampsSelected = false;
      getInstrumentationTimeStampsSelected = false;
      resetSamSioProcessorModeSelected = false;
      getBoardRevisionSelected = false;
      echoSelected = false;
      bootLoadLinkLossResistanceSelected = false;
      getChipUidSelected = false;
      getDeviceIdSelected = false;
      preR8600SamBootloadSelected = false;
      bioUtilsSupportSelected = false;
      assertLogCommandSelected = false;
    }
        
    public bool isCoreCommandAssertLogCommandSelected() {
      return assertLogCommandSelected;
    }
    
    /// <summary>
    /// Last of the 32 select methods. It marks tag 31 and lowers the 31 flags for tags 0 to 30.
    /// </summary>
    public void selectCoreCommandAssertLogCommand(AssertLogCommands val) {
      assertLogCommand = val;
      assertLogCommandSelected = true;
      getPendingCommandSelected = false;
      getSamFirmwareSelected = false;
      resetSelected = false;
      bootLoadSelected = false;
      setPropertiesSelected = false;
      resetSamSelected = false;
      getVersionInfoSelected = false;
      getTamperStateSelected = false;
      secureChannelEstablishedSelected = false;
      secureChannelTerminatedSelected = false;
      getPeripheralFirmwareSelected = false;
      shutdownSelected = false;
      processFirmwareDataSelected = false;
      osdpSetAutonomusModeSelected = false;
      delayedResetSelected = false;
      eraseAllFirmwareSelected = false;
      errorLogCommandSelected = false;
      applyBootloaderPatchSelected = false;
      delayedShutdownSelected = false;
      getSecureElementModeSelected = false;
      activateInstrumentationTimeStampsSelected = false;
      getInstrumentationTimeStampsSelected = false;
      resetSamSioProcessorModeSelected = false;
      getBoardRevisionSelected = false;
      echoSelected = false;
      bootLoadLinkLossResistanceSelected = false;
      getChipUidSelected = false;
      getDeviceIdSelected = false;
      preR8600SamBootloadSelected = false;
      bioUtilsSupportSelected = false;
      uhfMemorySupportSelected = false;
    }
        
    /// <summary>
    /// Changes nothing. After this call the selection and every stored value are as before, so it
    /// does not pick a default alternative.
    /// </summary>
    public void initWithDefaults() {
    }
    /// <summary>
    /// Built from this class's attributes once per type, at the latest when PreparedData is first
    /// read, and shared by every instance. If the factory throws, the runtime raises
    /// TypeInitializationException and the type cannot be used afterwards in that process.
    /// </summary>
    private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(CoreCommand));
    /// <summary>
    /// Instance property that returns the shared static data, so every CoreCommand reports the same
    /// object whichever alternative it holds.
    /// </summary>
    public IASN1PreparedElementData PreparedData
    {
      get { return preparedData; }
    }

  }
  
}
