/*
 * Models the ASN.1 CHOICE ErrorLogCommands, with four alternatives tagged 0 to 3. They are: record
 * an entry, get the entry count, clear the log, and read by an INTEGER. Each alternative keeps a
 * stored value and a selected flag. All four select methods raise their own flag and lower the
 * other three, and each property setter goes through its select method. Callers check the
 * isXSelected methods to learn which alternative is in effect. The stored values of unselected
 * alternatives are not cleared.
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
     * ErrorLogCommands ::= CHOICE {
     *     commandErrorLogRecord [0] ErrorLogEntry,
     *     commandErrorLogGetNumEntries [1] NoArgument,
     *     commandErrorLogClear [2] NoArgument,
     *     commandErrorLogRead [3] INTEGER
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Choice(Name = "ErrorLogCommands")]
	public class ErrorLogCommands : IASN1PreparedElement {
		
		private ErrorLogEntry commandErrorLogRecord_;
		/// <summary>
		/// All four flags start false, so a new instance has no alternative selected until one is
		/// assigned.
		/// </summary>
		private bool commandErrorLogRecord_selected = false;
		
		[ASN1Element(Name = "commandErrorLogRecord", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		public ErrorLogEntry CommandErrorLogRecord {
			get {
				return commandErrorLogRecord_;
			}
			set {
				// Delegates to selectCommandErrorLogRecord, so property assignment keeps the flags
				// consistent.
				selectCommandErrorLogRecord(value);
			}
		}
		
		public bool isCommandErrorLogRecordSelected() {
			return this.commandErrorLogRecord_selected;
		}
		
		/// <summary>
		/// Lowers the other three flags but leaves their stored values in place. Reading another
		/// getter after this call can therefore return stale data, so check the matching
		/// isXSelected first.
		/// </summary>
		public void selectCommandErrorLogRecord(ErrorLogEntry val) {
			this.commandErrorLogRecord_ = val;
			this.commandErrorLogRecord_selected = true;
			this.commandErrorLogGetNumEntries_selected = false;
			this.commandErrorLogClear_selected = false;
			this.commandErrorLogRead_selected = false;
		}
		
		private NoArgument commandErrorLogGetNumEntries_;
		private bool commandErrorLogGetNumEntries_selected = false;
		
		[ASN1Element(Name = "commandErrorLogGetNumEntries", IsOptional = false, HasTag = true, Tag = 1, HasDefaultValue = false)]
		public NoArgument CommandErrorLogGetNumEntries {
			get {
				return commandErrorLogGetNumEntries_;
			}
			set {
				selectCommandErrorLogGetNumEntries(value);
			}
		}
		
		public bool isCommandErrorLogGetNumEntriesSelected() {
			return this.commandErrorLogGetNumEntries_selected;
		}
		
		/// <summary>
		/// Sets the count-request alternative. Its NoArgument value carries no data, so the flag is
		/// what matters.
		/// </summary>
		public void selectCommandErrorLogGetNumEntries(NoArgument val) {
			this.commandErrorLogGetNumEntries_ = val;
			this.commandErrorLogGetNumEntries_selected = true;
			this.commandErrorLogRecord_selected = false;
			this.commandErrorLogClear_selected = false;
			this.commandErrorLogRead_selected = false;
		}
		
		private NoArgument commandErrorLogClear_;
		private bool commandErrorLogClear_selected = false;
		
		[ASN1Element(Name = "commandErrorLogClear", IsOptional = false, HasTag = true, Tag = 2, HasDefaultValue = false)]
		public NoArgument CommandErrorLogClear {
			get {
				return commandErrorLogClear_;
			}
			set {
				selectCommandErrorLogClear(value);
			}
		}
		
		public bool isCommandErrorLogClearSelected() {
			return this.commandErrorLogClear_selected;
		}
		
		/// <summary>
		/// Same pattern for the clear alternative. Only the flags of the other three change, not
		/// their values.
		/// </summary>
		public void selectCommandErrorLogClear(NoArgument val) {
			this.commandErrorLogClear_ = val;
			this.commandErrorLogClear_selected = true;
			this.commandErrorLogRecord_selected = false;
			this.commandErrorLogGetNumEntries_selected = false;
			this.commandErrorLogRead_selected = false;
		}
		
		/// <summary>
		/// INTEGER alternative held as a 64-bit long. It starts at 0, so its selected flag, not the
		/// value, shows whether a read was requested.
		/// </summary>
		private long commandErrorLogRead_;
		private bool commandErrorLogRead_selected = false;
		
		[ASN1Element(Name = "commandErrorLogRead", IsOptional = false, HasTag = true, Tag = 3, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public long CommandErrorLogRead {
			get {
				return commandErrorLogRead_;
			}
			set {
				selectCommandErrorLogRead(value);
			}
		}
		
		public bool isCommandErrorLogReadSelected() {
			return this.commandErrorLogRead_selected;
		}
		
		/// <summary>
		/// Example: after selectCommandErrorLogClear(x), calling selectCommandErrorLogRead(3)
		/// leaves only the read flag true and CommandErrorLogRead equal to 3. CommandErrorLogClear
		/// still returns x.
		/// </summary>
		public void selectCommandErrorLogRead(long val) {
			this.commandErrorLogRead_ = val;
			this.commandErrorLogRead_selected = true;
			this.commandErrorLogRecord_selected = false;
			this.commandErrorLogGetNumEntries_selected = false;
			this.commandErrorLogClear_selected = false;
		}
		
		public void initWithDefaults() {
			
		}
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(ErrorLogCommands));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
