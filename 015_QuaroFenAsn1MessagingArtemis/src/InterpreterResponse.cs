/*
 * Models an ASN.1 CHOICE of four alternatives for the org.bn coders: a raw octet string or one of
 * three info structures, tagged 0 to 3. Each alternative has a value field and a selected flag.
 * Its property setter and its select method store the value, raise its own flag and clear the
 * other three, so at most one flag is true. A new instance has no alternative selected, and
 * callers read the flags to learn which alternative holds the response.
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
     * InterpreterResponse ::= CHOICE {
     *     commandResponse [0] OCTET STRING,
     *     assemblyInfo [1] InterpreterAssemblyInfo,
     *     segmentInfo [2] InterpreterSegmentInfo,
     *     persistentMemoryInfo [3] InterpreterPersistentMemoryInfo
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Choice(Name = "InterpreterResponse")]
	public class InterpreterResponse : IASN1PreparedElement {
		
		private byte[] commandResponse_;
		private bool commandResponse_selected = false;
		
		[ASN1Element(Name = "commandResponse", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		[ASN1OctetString(Name = "")]
		public byte[] CommandResponse {
			get {
				// Returns the stored array even after another alternative was selected. For
				// example, after selectCommandResponse(b) and then selectAssemblyInfo(i), this
				// still returns b while isCommandResponseSelected is false, so check the flag
				// first.
				return commandResponse_;
			}
			set {
				selectCommandResponse(value);
			}
		}
		
		public bool isCommandResponseSelected() {
			return this.commandResponse_selected;
		}
		
		/// <summary>
		/// Accepts null and still marks this alternative selected. Clearing the other three flags
		/// is what keeps the choice exclusive, so any new alternative must also be cleared in every
		/// select method.
		/// </summary>
		public void selectCommandResponse(byte[] val) {
			this.commandResponse_ = val;
			this.commandResponse_selected = true;
			this.assemblyInfo_selected = false;
			this.segmentInfo_selected = false;
			this.persistentMemoryInfo_selected = false;
		}
		
		private InterpreterAssemblyInfo assemblyInfo_;
		private bool assemblyInfo_selected = false;
		
		[ASN1Element(Name = "assemblyInfo", IsOptional = false, HasTag = true, Tag = 1, HasDefaultValue = false)]
		public InterpreterAssemblyInfo AssemblyInfo {
			get {
				return assemblyInfo_;
			}
			set {
				selectAssemblyInfo(value);
			}
		}
		
		public bool isAssemblyInfoSelected() {
			return this.assemblyInfo_selected;
		}
		
		/// <summary>
		/// Follows the same pattern as selectCommandResponse: values stored for the other
		/// alternatives are kept, and only their flags are cleared.
		/// </summary>
		public void selectAssemblyInfo(InterpreterAssemblyInfo val) {
			this.assemblyInfo_ = val;
			this.assemblyInfo_selected = true;
			this.commandResponse_selected = false;
			this.segmentInfo_selected = false;
			this.persistentMemoryInfo_selected = false;
		}
		
		private InterpreterSegmentInfo segmentInfo_;
		private bool segmentInfo_selected = false;
		
		[ASN1Element(Name = "segmentInfo", IsOptional = false, HasTag = true, Tag = 2, HasDefaultValue = false)]
		public InterpreterSegmentInfo SegmentInfo {
			get {
				return segmentInfo_;
			}
			set {
				selectSegmentInfo(value);
			}
		}
		
		public bool isSegmentInfoSelected() {
			return this.segmentInfo_selected;
		}
		
		public void selectSegmentInfo(InterpreterSegmentInfo val) {
			this.segmentInfo_ = val;
			this.segmentInfo_selected = true;
			this.commandResponse_selected = false;
			this.assemblyInfo_selected = false;
			this.persistentMemoryInfo_selected = false;
		}
		
		/// <summary>
		/// Null until selected, and selecting another alternative does not reset it.
		/// </summary>
		private InterpreterPersistentMemoryInfo persistentMemoryInfo_;
		private bool persistentMemoryInfo_selected = false;
		
		[ASN1Element(Name = "persistentMemoryInfo", IsOptional = false, HasTag = true, Tag = 3, HasDefaultValue = false)]
		public InterpreterPersistentMemoryInfo PersistentMemoryInfo {
			get {
				return persistentMemoryInfo_;
			}
			set {
				selectPersistentMemoryInfo(value);
			}
		}
		
		public bool isPersistentMemoryInfoSelected() {
			return this.persistentMemoryInfo_selected;
		}
		
		public void selectPersistentMemoryInfo(InterpreterPersistentMemoryInfo val) {
			this.persistentMemoryInfo_ = val;
			this.persistentMemoryInfo_selected = true;
			this.commandResponse_selected = false;
			this.assemblyInfo_selected = false;
			this.segmentInfo_selected = false;
		}
		
		public void initWithDefaults() {
			
		}
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(InterpreterResponse));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
