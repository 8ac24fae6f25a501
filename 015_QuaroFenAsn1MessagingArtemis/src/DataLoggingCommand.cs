/*
 * Models the ASN.1 CHOICE DataLoggingCommand, where exactly one alternative is meant to be in
 * effect. Either a record is added (tag 0) or the next record is requested (tag 1, no argument).
 * Each alternative has a stored value and a selected flag. Assigning through a property or a
 * select method raises its own flag and lowers the other one. Callers should ask isXSelected
 * before reading a value.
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
     * DataLoggingCommand ::= CHOICE {
     *     dataLoggingCommandAddRecord [0] DataLoggingRecord,
     *     dataLoggingCommandGetNextRecord [1] NoArgument
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Choice(Name = "DataLoggingCommand")]
	public class DataLoggingCommand : IASN1PreparedElement {
		
		private DataLoggingRecord dataLoggingCommandAddRecord_;
		/// <summary>
		/// Both flags start false, so a new instance has no alternative selected.
		/// </summary>
		private bool dataLoggingCommandAddRecord_selected = false;
		
		[ASN1Element(Name = "dataLoggingCommandAddRecord", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		public DataLoggingRecord DataLoggingCommandAddRecord {
			get {
				return dataLoggingCommandAddRecord_;
			}
			set {
				// Routes through the select method, so a plain property assignment also switches
				// the choice.
				selectDataLoggingCommandAddRecord(value);
			}
		}
		
		public bool isDataLoggingCommandAddRecordSelected() {
			return this.dataLoggingCommandAddRecord_selected;
		}
		
		/// <summary>
		/// Only the other alternative's flag is cleared, not its stored value. For example, after
		/// selectDataLoggingCommandGetNextRecord(n) and then this call, the
		/// DataLoggingCommandGetNextRecord getter still returns n while its flag reads false.
		/// </summary>
		public void selectDataLoggingCommandAddRecord(DataLoggingRecord val) {
			this.dataLoggingCommandAddRecord_ = val;
			this.dataLoggingCommandAddRecord_selected = true;
			this.dataLoggingCommandGetNextRecord_selected = false;
		}
		
		private NoArgument dataLoggingCommandGetNextRecord_;
		private bool dataLoggingCommandGetNextRecord_selected = false;
		
		[ASN1Element(Name = "dataLoggingCommandGetNextRecord", IsOptional = false, HasTag = true, Tag = 1, HasDefaultValue = false)]
		public NoArgument DataLoggingCommandGetNextRecord {
			get {
				return dataLoggingCommandGetNextRecord_;
			}
			set {
				selectDataLoggingCommandGetNextRecord(value);
			}
		}
		
		public bool isDataLoggingCommandGetNextRecordSelected() {
			return this.dataLoggingCommandGetNextRecord_selected;
		}
		
		/// <summary>
		/// Mirror of selectDataLoggingCommandAddRecord. It sets this alternative and lowers the
		/// add-record flag, leaving the old record object in place.
		/// </summary>
		public void selectDataLoggingCommandGetNextRecord(NoArgument val) {
			this.dataLoggingCommandGetNextRecord_ = val;
			this.dataLoggingCommandGetNextRecord_selected = true;
			this.dataLoggingCommandAddRecord_selected = false;
		}
		
		public void initWithDefaults() {
			
		}
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(DataLoggingCommand));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
