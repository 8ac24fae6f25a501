/*
 * Models an interpreter command as an ASN.1 CHOICE of eight alternatives. These are
 * getAssemblyInfo and getSegmentInfo, which take an integer; globalDelete; loaderOpen and
 * loaderWrite, which take octet strings; loaderClose; processAppCommand; and
 * getPersistentMemoryInfo. Each alternative has a value field, a selected flag, a property whose
 * setter calls the matching select method, and an is...Selected query. Every select method stores
 * its value, sets its own flag and clears the seven others, so at most one flag is true, and a new
 * instance has none set. Deselected values are not cleared, so the flags, not the values, show
 * which alternative is chosen.
 */
using System.Collections.Generic;

using org.bn;
using org.bn.attributes;
using org.bn.attributes.constraints;
using org.bn.coders;
using org.bn.types;

namespace QuaroFen.Asn1.Messaging.Artemis {
	/**
	 * <code>
     * InterpreterCommand ::= CHOICE {
     *     getAssemblyInfo [0] INTEGER,
     *     getSegmentInfo [1] INTEGER,
     *     globalDelete [2] InterpreterGlobalDeleteOption,
     *     loaderOpen [3] OCTET STRING,
     *     loaderWrite [4] OCTET STRING,
     *     loaderClose [5] InterpreterLoaderCloseParameters,
     *     processAppCommand [6] ProcessInterpreterCommand,
     *     getPersistentMemoryInfo [10] NoArgument
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Choice(Name = "InterpreterCommand")]
	public class InterpreterCommand : IASN1PreparedElement {
		
		/// <summary>
		/// Held as long while getSegmentInfo_ is int, even though both are ASN.1 INTEGER. A value
		/// outside int range fits only in this alternative.
		/// </summary>
		private long getAssemblyInfo_;
		private bool getAssemblyInfo_selected = false;
		
		/// <summary>
		/// Tag 0. Setting this property runs selectGetAssemblyInfo, so it changes the chosen
		/// alternative as a side effect. Reading it never checks the flag, and it returns 0 if
		/// nothing was stored.
		/// </summary>
		[ASN1Element(Name = "getAssemblyInfo", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public long GetAssemblyInfo {
			get {
				return getAssemblyInfo_;
			}
			set {
				selectGetAssemblyInfo(value);
			}
		}
		
		public bool isGetAssemblyInfoSelected() {
			return this.getAssemblyInfo_selected;
		}
		
		/// <summary>
		/// Example: with loaderWrite chosen, selectGetAssemblyInfo(5) sets getAssemblyInfo_ to 5,
		/// getAssemblyInfo_selected to true and loaderWrite_selected to false, while loaderWrite_
		/// keeps its bytes.
		/// </summary>
		public void selectGetAssemblyInfo(long val) {
			this.getAssemblyInfo_ = val;
			this.getAssemblyInfo_selected = true;
			this.getSegmentInfo_selected = false;
			this.globalDelete_selected = false;
			this.loaderOpen_selected = false;
			this.loaderWrite_selected = false;
			this.loaderClose_selected = false;
			this.processAppCommand_selected = false;
			this.getPersistentMemoryInfo_selected = false;
		}
		
		/// <summary>
		/// An int alternative. A long beyond int range must be cast to pass here, and the cast can
		/// change its value.
		/// </summary>
		private int getSegmentInfo_;
		private bool getSegmentInfo_selected = false;
		
		[ASN1Element(Name = "getSegmentInfo", IsOptional = false, HasTag = true, Tag = 1, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public int GetSegmentInfo {
			get {
				return getSegmentInfo_;
			}
			set {
				selectGetSegmentInfo(value);
			}
		}
		
		public bool isGetSegmentInfoSelected() {
			return this.getSegmentInfo_selected;
		}
		
		public void selectGetSegmentInfo(int val) {
			this.getSegmentInfo_ = val;
			this.getSegmentInfo_selected = true;
			this.getAssemblyInfo_selected = false;
			this.globalDelete_selected = false;
			this.loaderOpen_selected = false;
			this.loaderWrite_selected = false;
			this.loaderClose_selected = false;
			this.processAppCommand_selected = false;
			this.getPersistentMemoryInfo_selected = false;
		}
		
		/// <summary>
		/// Holds the caller's InterpreterGlobalDeleteOption object. Null is accepted and still
		/// marks this alternative as chosen.
		/// </summary>
		private InterpreterGlobalDeleteOption globalDelete_;
		private bool globalDelete_selected = false;
		
		[ASN1Element(Name = "globalDelete", IsOptional = false, HasTag = true, Tag = 2, HasDefaultValue = false)]
		public InterpreterGlobalDeleteOption GlobalDelete {
			get {
				return globalDelete_;
			}
			set {
				selectGlobalDelete(value);
			}
		}
		
		public bool isGlobalDeleteSelected() {
			return this.globalDelete_selected;
		}
		
		public void selectGlobalDelete(InterpreterGlobalDeleteOption val) {
			this.globalDelete_ = val;
			this.globalDelete_selected = true;
			this.getAssemblyInfo_selected = false;
			this.getSegmentInfo_selected = false;
			this.loaderOpen_selected = false;
			this.loaderWrite_selected = false;
			this.loaderClose_selected = false;
			this.processAppCommand_selected = false;
			this.getPersistentMemoryInfo_selected = false;
		}
		
		/// <summary>
		/// loaderOpen, loaderWrite and loaderClose are separate alternatives, so one
		/// InterpreterCommand carries only one of these steps, and a series of steps needs one
		/// command object per step.
		/// </summary>
		private byte[] loaderOpen_;
		private bool loaderOpen_selected = false;
		
		[ASN1Element(Name = "loaderOpen", IsOptional = false, HasTag = true, Tag = 3, HasDefaultValue = false)]
		[ASN1OctetString(Name = "")]
		public byte[] LoaderOpen {
			get {
				return loaderOpen_;
			}
			set {
				selectLoaderOpen(value);
			}
		}
		
		public bool isLoaderOpenSelected() {
			return this.loaderOpen_selected;
		}
		
		/// <summary>
		/// Stores the array reference itself, so changes the caller later makes to the array show
		/// up in this command.
		/// </summary>
		public void selectLoaderOpen(byte[] val) {
			this.loaderOpen_ = val;
			this.loaderOpen_selected = true;
			this.getAssemblyInfo_selected = false;
			this.getSegmentInfo_selected = false;
			this.globalDelete_selected = false;
			this.loaderWrite_selected = false;
			this.loaderClose_selected = false;
			this.processAppCommand_selected = false;
			this.getPersistentMemoryInfo_selected = false;
		}
		
		private byte[] loaderWrite_;
		private bool loaderWrite_selected = false;
		
		[ASN1Element(Name = "loaderWrite", IsOptional = false, HasTag = true, Tag = 4, HasDefaultValue = false)]
		[ASN1OctetString(Name = "")]
		public byte[] LoaderWrite {
			get {
				return loaderWrite_;
			}
			set {
				selectLoaderWrite(value);
			}
		}
		
		public bool isLoaderWriteSelected() {
			return this.loaderWrite_selected;
		}
		
		/// <summary>
		/// Selecting loaderWrite clears loaderOpen_selected. Both byte arrays can therefore be held
		/// at once while only one is marked chosen.
		/// </summary>
		public void selectLoaderWrite(byte[] val) {
			this.loaderWrite_ = val;
			this.loaderWrite_selected = true;
			this.getAssemblyInfo_selected = false;
			this.getSegmentInfo_selected = false;
			this.globalDelete_selected = false;
			this.loaderOpen_selected = false;
			this.loaderClose_selected = false;
			this.processAppCommand_selected = false;
			this.getPersistentMemoryInfo_selected = false;
		}
		
		/// <summary>
		/// Alternative 5 holds an InterpreterLoaderCloseParameters reference, which is null until
		/// this alternative is selected with a value.
		/// </summary>
		private InterpreterLoaderCloseParameters loaderClose_;
		private bool loaderClose_selected = false;
		
		[ASN1Element(Name = "loaderClose", IsOptional = false, HasTag = true, Tag = 5, HasDefaultValue = false)]
		public InterpreterLoaderCloseParameters LoaderClose {
			get {
				return loaderClose_;
			}
			set {
				selectLoaderClose(value);
			}
		}
		
		public bool isLoaderCloseSelected() {
			return this.loaderClose_selected;
		}
		
		public void selectLoaderClose(InterpreterLoaderCloseParameters val) {
			this.loaderClose_ = val;
			this.loaderClose_selected = true;
			this.getAssemblyInfo_selected = false;
			this.getSegmentInfo_selected = false;
			this.globalDelete_selected = false;
			this.loaderOpen_selected = false;
			this.loaderWrite_selected = false;
			this.processAppCommand_selected = false;
			this.getPersistentMemoryInfo_selected = false;
		}
		
		/// <summary>
		/// Alternative 6 holds the ProcessInterpreterCommand reference exactly as given.
		/// </summary>
		private ProcessInterpreterCommand processAppCommand_;
		private bool processAppCommand_selected = false;
		
		[ASN1Element(Name = "processAppCommand", IsOptional = false, HasTag = true, Tag = 6, HasDefaultValue = false)]
		public ProcessInterpreterCommand ProcessAppCommand {
			get {
				return processAppCommand_;
			}
			set {
				selectProcessAppCommand(value);
			}
		}
		
		public bool isProcessAppCommandSelected() {
			return this.processAppCommand_selected;
		}
		
		public void selectProcessAppCommand(ProcessInterpreterCommand val) {
			this.processAppCommand_ = val;
			this.processAppCommand_selected = true;
			this.getAssemblyInfo_selected = false;
			this.getSegmentInfo_selected = false;
			this.globalDelete_selected = false;
			this.loaderOpen_selected = false;
			this.loaderWrite_selected = false;
			this.loaderClose_selected = false;
			this.getPersistentMemoryInfo_selected = false;
		}
		
		/// <summary>
		/// Uses tag 10 rather than 7, and no alternative here uses tags 7 to 9. A new alternative
		/// must not reuse tags 0 to 6 or 10.
		/// </summary>
		private NoArgument getPersistentMemoryInfo_;
		private bool getPersistentMemoryInfo_selected = false;
		
		[ASN1Element(Name = "getPersistentMemoryInfo", IsOptional = false, HasTag = true, Tag = 10, HasDefaultValue = false)]
		public NoArgument GetPersistentMemoryInfo {
			get {
				return getPersistentMemoryInfo_;
			}
			set {
				selectGetPersistentMemoryInfo(value);
			}
		}
		
		public bool isGetPersistentMemoryInfoSelected() {
			return this.getPersistentMemoryInfo_selected;
		}
		
		/// <summary>
		/// Clears the seven other flags. An alternative added to the CHOICE must have its flag
		/// cleared here and must clear this flag in its own select method, or two flags could be
		/// true at once.
		/// </summary>
		public void selectGetPersistentMemoryInfo(NoArgument val) {
			this.getPersistentMemoryInfo_ = val;
			this.getPersistentMemoryInfo_selected = true;
			this.getAssemblyInfo_selected = false;
			this.getSegmentInfo_selected = false;
			this.globalDelete_selected = false;
			this.loaderOpen_selected = false;
			this.loaderWrite_selected = false;
			this.loaderClose_selected = false;
			this.processAppCommand_selected = false;
		}
		
		public void initWithDefaults() {
			
		}
		
		/// <summary>
		/// Created once per class and shared by every instance, and PreparedData returns this same
		/// object.
		/// </summary>
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(InterpreterCommand));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
