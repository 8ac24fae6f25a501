/*
 * Models the ASN.1 CHOICE AssertLogCommands, four commands under context tags 0 to 3: record an
 * AssertLogEntry, get the number of entries, clear, and read with an INTEGER argument. Each
 * alternative has a backing field, a selected flag, a setter that routes to its select method and
 * an is...Selected query; every select method stores its value, raises its own flag and clears the
 * other three, so at most one flag is true.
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
     * AssertLogCommands ::= CHOICE {
     *     commandAssertLogRecord [0] AssertLogEntry,
     *     commandAssertLogGetNumEntries [1] NoArgument,
     *     commandAssertLogClear [2] NoArgument,
     *     commandAssertLogRead [3] INTEGER
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Choice(Name = "AssertLogCommands")]
	public class AssertLogCommands : IASN1PreparedElement {
		
		/// <summary>
		/// All four flags start false, so a new instance has no command chosen until a setter or
		/// select method runs.
		/// </summary>
		private AssertLogEntry commandAssertLogRecord_;
		private bool commandAssertLogRecord_selected = false;
		
		[ASN1Element(Name = "commandAssertLogRecord", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		public AssertLogEntry CommandAssertLogRecord {
			get {
				return commandAssertLogRecord_;
			}
			set {
				selectCommandAssertLogRecord(value);
			}
		}
		
		public bool isCommandAssertLogRecordSelected() {
			return this.commandAssertLogRecord_selected;
		}
		
		public void selectCommandAssertLogRecord(AssertLogEntry val) {
			this.commandAssertLogRecord_ = val;
			this.commandAssertLogRecord_selected = true;
			this.commandAssertLogGetNumEntries_selected = false;
			this.commandAssertLogClear_selected = false;
			this.commandAssertLogRead_selected = false;
		}
		
		/// <summary>
		/// This and commandAssertLogClear are both NoArgument, so their tags 1 and 2 and the flags
		/// are all that tell them apart; using the other one's setter picks the other command.
		/// </summary>
		private NoArgument commandAssertLogGetNumEntries_;
		private bool commandAssertLogGetNumEntries_selected = false;
		
		[ASN1Element(Name = "commandAssertLogGetNumEntries", IsOptional = false, HasTag = true, Tag = 1, HasDefaultValue = false)]
		public NoArgument CommandAssertLogGetNumEntries {
			get {
				return commandAssertLogGetNumEntries_;
			}
			set {
				selectCommandAssertLogGetNumEntries(value);
			}
		}
		
		public bool isCommandAssertLogGetNumEntriesSelected() {
			return this.commandAssertLogGetNumEntries_selected;
		}
		
		public void selectCommandAssertLogGetNumEntries(NoArgument val) {
			this.commandAssertLogGetNumEntries_ = val;
			this.commandAssertLogGetNumEntries_selected = true;
			this.commandAssertLogRecord_selected = false;
			this.commandAssertLogClear_selected = false;
			this.commandAssertLogRead_selected = false;
		}
		
		private NoArgument commandAssertLogClear_;
		private bool commandAssertLogClear_selected = false;
		
		[ASN1Element(Name = "commandAssertLogClear", IsOptional = false, HasTag = true, Tag = 2, HasDefaultValue = false)]
		public NoArgument CommandAssertLogClear {
			get {
				return commandAssertLogClear_;
			}
			set {
				selectCommandAssertLogClear(value);
			}
		}
		
		public bool isCommandAssertLogClearSelected() {
			return this.commandAssertLogClear_selected;
		}
		
		public void selectCommandAssertLogClear(NoArgument val) {
			this.commandAssertLogClear_ = val;
			this.commandAssertLogClear_selected = true;
			this.commandAssertLogRecord_selected = false;
			this.commandAssertLogGetNumEntries_selected = false;
			this.commandAssertLogRead_selected = false;
		}
		
		/// <summary>
		/// Held as long and defaults to 0, so CommandAssertLogRead returns 0 both when read was
		/// chosen with 0 and when it was never chosen; isCommandAssertLogReadSelected() tells the
		/// two apart.
		/// </summary>
		private long commandAssertLogRead_;
		private bool commandAssertLogRead_selected = false;
		
		[ASN1Element(Name = "commandAssertLogRead", IsOptional = false, HasTag = true, Tag = 3, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public long CommandAssertLogRead {
			get {
				return commandAssertLogRead_;
			}
			set {
				selectCommandAssertLogRead(value);
			}
		}
		
		public bool isCommandAssertLogReadSelected() {
			return this.commandAssertLogRead_selected;
		}
		
		/// <summary>
		/// Clearing the other flags leaves their stored values in place: after
		/// selectCommandAssertLogRecord(e) then selectCommandAssertLogRead(5),
		/// CommandAssertLogRecord still returns e while only the read flag is true.
		/// </summary>
		public void selectCommandAssertLogRead(long val) {
			this.commandAssertLogRead_ = val;
			this.commandAssertLogRead_selected = true;
			this.commandAssertLogRecord_selected = false;
			this.commandAssertLogGetNumEntries_selected = false;
			this.commandAssertLogClear_selected = false;
		}
		
		public void initWithDefaults() {
			
		}
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(AssertLogCommands));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
