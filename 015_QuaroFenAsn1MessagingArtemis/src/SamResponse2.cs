/*
 * Represents the SamResponse2 CHOICE, whose six alternatives sit under context tags 0 through 5.
 * Each alternative pairs a value field with a selected flag. Its property setter forwards to the
 * matching select method, which stores the value, raises that flag and lowers the other five. On a
 * new instance every flag is false, and after any select call exactly one is true. Getters return
 * the stored field whatever the flags say, so callers check the is...Selected methods first to
 * learn which alternative holds the response.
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
     * SamResponse2 ::= CHOICE {
     *     responseAcknowledge [0] NoArgument,
     *     responseInterpreter [1] InterpreterResponse,
     *     responsePersistentStoreInfo [2] PersistentStoreInfo,
     *     responseStoreEntryInfo [3] StoreEntryInfo,
     *     responseGetContentElement2 [4] SamResponseGetContentElement2,
     *     responseSetContentElement [5] SamResponseSetContentElement
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Choice(Name = "SamResponse2")]
	public class SamResponse2 : IASN1PreparedElement {
		
		/// <summary>
		/// Not cleared when another alternative is selected, so it can still hold an earlier value
		/// after a switch.
		/// </summary>
		private NoArgument responseAcknowledge_;
		/// <summary>
		/// Starts false. Only selectResponseAcknowledge sets it true, and each of the other five
		/// select methods resets it.
		/// </summary>
		private bool responseAcknowledge_selected = false;
		
		[ASN1Element(Name = "responseAcknowledge", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		public NoArgument ResponseAcknowledge {
			get {
				return responseAcknowledge_;
			}
			set {
				// Routing through the select method keeps the one-flag rule whether callers use
				// the property or the method.
				selectResponseAcknowledge(value);
			}
		}
		
		public bool isResponseAcknowledgeSelected() {
			return this.responseAcknowledge_selected;
		}
		
		/// <summary>
		/// Example: selectResponseInterpreter(x) followed by selectResponseAcknowledge(y) leaves
		/// only the acknowledge flag true, yet ResponseInterpreter still returns x.
		/// </summary>
		public void selectResponseAcknowledge(NoArgument val) {
			this.responseAcknowledge_ = val;
			this.responseAcknowledge_selected = true;
			this.responseInterpreter_selected = false;
			this.responsePersistentStoreInfo_selected = false;
			this.responseStoreEntryInfo_selected = false;
			this.responseGetContentElement2_selected = false;
			this.responseSetContentElement_selected = false;
		}
		
		/// <summary>
		/// Tag 1 alternative. Like every value field here, it survives selection of another
		/// alternative.
		/// </summary>
		private InterpreterResponse responseInterpreter_;
		private bool responseInterpreter_selected = false;
		
		[ASN1Element(Name = "responseInterpreter", IsOptional = false, HasTag = true, Tag = 1, HasDefaultValue = false)]
		public InterpreterResponse ResponseInterpreter {
			get {
				return responseInterpreter_;
			}
			set {
				selectResponseInterpreter(value);
			}
		}
		
		public bool isResponseInterpreterSelected() {
			return this.responseInterpreter_selected;
		}
		
		/// <summary>
		/// Same pattern as the other select methods: store, set its own flag, clear the other five.
		/// A null argument is stored and still counts as selected.
		/// </summary>
		public void selectResponseInterpreter(InterpreterResponse val) {
			this.responseInterpreter_ = val;
			this.responseInterpreter_selected = true;
			this.responseAcknowledge_selected = false;
			this.responsePersistentStoreInfo_selected = false;
			this.responseStoreEntryInfo_selected = false;
			this.responseGetContentElement2_selected = false;
			this.responseSetContentElement_selected = false;
		}
		
		/// <summary>
		/// Tag 2 alternative. Its getter returns null until a PersistentStoreInfo is assigned.
		/// </summary>
		private PersistentStoreInfo responsePersistentStoreInfo_;
		private bool responsePersistentStoreInfo_selected = false;
		
		[ASN1Element(Name = "responsePersistentStoreInfo", IsOptional = false, HasTag = true, Tag = 2, HasDefaultValue = false)]
		public PersistentStoreInfo ResponsePersistentStoreInfo {
			get {
				return responsePersistentStoreInfo_;
			}
			set {
				selectResponsePersistentStoreInfo(value);
			}
		}
		
		public bool isResponsePersistentStoreInfoSelected() {
			return this.responsePersistentStoreInfo_selected;
		}
		
		/// <summary>
		/// Clears the acknowledge, interpreter, store-entry, get-content and set-content flags, so
		/// isResponsePersistentStoreInfoSelected is then the only check that returns true.
		/// </summary>
		public void selectResponsePersistentStoreInfo(PersistentStoreInfo val) {
			this.responsePersistentStoreInfo_ = val;
			this.responsePersistentStoreInfo_selected = true;
			this.responseAcknowledge_selected = false;
			this.responseInterpreter_selected = false;
			this.responseStoreEntryInfo_selected = false;
			this.responseGetContentElement2_selected = false;
			this.responseSetContentElement_selected = false;
		}
		
		private StoreEntryInfo responseStoreEntryInfo_;
		private bool responseStoreEntryInfo_selected = false;
		
		[ASN1Element(Name = "responseStoreEntryInfo", IsOptional = false, HasTag = true, Tag = 3, HasDefaultValue = false)]
		public StoreEntryInfo ResponseStoreEntryInfo {
			get {
				return responseStoreEntryInfo_;
			}
			set {
				selectResponseStoreEntryInfo(value);
			}
		}
		
		public bool isResponseStoreEntryInfoSelected() {
			return this.responseStoreEntryInfo_selected;
		}
		
		/// <summary>
		/// Selecting tag 3 lowers the other flags but leaves their values stored, so only the flags
		/// tell which alternative is current.
		/// </summary>
		public void selectResponseStoreEntryInfo(StoreEntryInfo val) {
			this.responseStoreEntryInfo_ = val;
			this.responseStoreEntryInfo_selected = true;
			this.responseAcknowledge_selected = false;
			this.responseInterpreter_selected = false;
			this.responsePersistentStoreInfo_selected = false;
			this.responseGetContentElement2_selected = false;
			this.responseSetContentElement_selected = false;
		}
		
		private SamResponseGetContentElement2 responseGetContentElement2_;
		private bool responseGetContentElement2_selected = false;
		
		[ASN1Element(Name = "responseGetContentElement2", IsOptional = false, HasTag = true, Tag = 4, HasDefaultValue = false)]
		public SamResponseGetContentElement2 ResponseGetContentElement2 {
			get {
				return responseGetContentElement2_;
			}
			set {
				selectResponseGetContentElement2(value);
			}
		}
		
		public bool isResponseGetContentElement2Selected() {
			return this.responseGetContentElement2_selected;
		}
		
		/// <summary>
		/// Selecting the tag 4 alternative twice in a row just replaces the stored value; the flags
		/// end up the same.
		/// </summary>
		public void selectResponseGetContentElement2(SamResponseGetContentElement2 val) {
			this.responseGetContentElement2_ = val;
			this.responseGetContentElement2_selected = true;
			this.responseAcknowledge_selected = false;
			this.responseInterpreter_selected = false;
			this.responsePersistentStoreInfo_selected = false;
			this.responseStoreEntryInfo_selected = false;
			this.responseSetContentElement_selected = false;
		}
		
		private SamResponseSetContentElement responseSetContentElement_;
		private bool responseSetContentElement_selected = false;
		
		[ASN1Element(Name = "responseSetContentElement", IsOptional = false, HasTag = true, Tag = 5, HasDefaultValue = false)]
		public SamResponseSetContentElement ResponseSetContentElement {
			get {
				return responseSetContentElement_;
			}
			set {
				selectResponseSetContentElement(value);
			}
		}
		
		public bool isResponseSetContentElementSelected() {
			return this.responseSetContentElement_selected;
		}
		
		/// <summary>
		/// Last of the six select methods. Each of them sets all six flags, so the order of earlier
		/// calls never leaves two flags true.
		/// </summary>
		public void selectResponseSetContentElement(SamResponseSetContentElement val) {
			this.responseSetContentElement_ = val;
			this.responseSetContentElement_selected = true;
			this.responseAcknowledge_selected = false;
			this.responseInterpreter_selected = false;
			this.responsePersistentStoreInfo_selected = false;
			this.responseStoreEntryInfo_selected = false;
			this.responseGetContentElement2_selected = false;
		}
		
		/// <summary>
		/// Does nothing, so a new instance keeps all six flags false and no alternative is chosen.
		/// </summary>
		public void initWithDefaults() {
			
		}
		
		/// <summary>
		/// Built once per type from the attributes and shared by all instances through
		/// PreparedData.
		/// </summary>
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(SamResponse2));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
