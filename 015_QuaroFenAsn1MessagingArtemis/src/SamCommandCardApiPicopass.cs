/*
 * Models a Picopass card command as an ASN.1 CHOICE among five alternatives tagged 0 to 4, and a
 * CHOICE encodes a single alternative. Each alternative keeps a value field and a selected flag.
 * Its select method stores the value, raises its own flag and lowers the other four, and each
 * property setter routes through that method. A new instance has no alternative selected, so
 * callers pick one before encoding. Tags 2 and 3 share the ReadBlock type and differ only in which
 * flag is set.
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
     * SamCommandCardApiPicopass ::= CHOICE {
     *     samCommandCardApiPicopassSelect [0] SamCommandCardApiPicopassSelect,
     *     samCommandCardApiPicopassMutualAuth [1] SamCommandCardApiPicopassMutualAuth,
     *     samCommandCardApiPicopassReadBlock [2] SamCommandCardApiPicopassReadBlock,
     *     samCommandCardApiPicopassRead4Block [3] SamCommandCardApiPicopassReadBlock,
     *     samCommandCardApiPicopassWriteBlock [4] SamCommandCardApiPicopassWriteBlock
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Choice(Name = "SamCommandCardApiPicopass")]
	public class SamCommandCardApiPicopass : IASN1PreparedElement {
		
		/// <summary>
		/// A value and flag pair for tag 0; the flag, not a null check on the value, tells which
		/// alternative is active.
		/// </summary>
		private SamCommandCardApiPicopassSelect samCommandCardApiPicopassSelect_;
		private bool samCommandCardApiPicopassSelect_selected = false;
		
		[ASN1Element(Name = "samCommandCardApiPicopassSelect", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		public SamCommandCardApiPicopassSelect SamCommandCardApiPicopassSelect {
			get {
				return samCommandCardApiPicopassSelect_;
			}
			// Assigning through the property selects this alternative and deselects all others; it
			// does more than store the value.
			set {
				selectSamCommandCardApiPicopassSelect(value);
			}
		}
		
		/// <summary>
		/// Test this flag rather than the property, because the getter still returns whatever value
		/// an earlier selection stored.
		/// </summary>
		public bool isSamCommandCardApiPicopassSelectSelected() {
			return this.samCommandCardApiPicopassSelect_selected;
		}
		
		/// <summary>
		/// Clearing the other four flags keeps the choice to one alternative, but their stored
		/// values stay in place. Example: selectSamCommandCardApiPicopassSelect(a) followed by
		/// selectSamCommandCardApiPicopassMutualAuth(b) leaves SamCommandCardApiPicopassSelect
		/// returning a, while isSamCommandCardApiPicopassSelectSelected() returns false.
		/// </summary>
		public void selectSamCommandCardApiPicopassSelect(SamCommandCardApiPicopassSelect val) {
			this.samCommandCardApiPicopassSelect_ = val;
			this.samCommandCardApiPicopassSelect_selected = true;
			this.samCommandCardApiPicopassMutualAuth_selected = false;
			this.samCommandCardApiPicopassReadBlock_selected = false;
			this.samCommandCardApiPicopassRead4Block_selected = false;
			this.samCommandCardApiPicopassWriteBlock_selected = false;
		}
		
		/// <summary>
		/// The tag 1 alternative; selecting it switches off the Select alternative even if that one
		/// was set first.
		/// </summary>
		private SamCommandCardApiPicopassMutualAuth samCommandCardApiPicopassMutualAuth_;
		private bool samCommandCardApiPicopassMutualAuth_selected = false;
		
		[ASN1Element(Name = "samCommandCardApiPicopassMutualAuth", IsOptional = false, HasTag = true, Tag = 1, HasDefaultValue = false)]
		public SamCommandCardApiPicopassMutualAuth SamCommandCardApiPicopassMutualAuth {
			get {
				return samCommandCardApiPicopassMutualAuth_;
			}
			set {
				selectSamCommandCardApiPicopassMutualAuth(value);
			}
		}
		
		public bool isSamCommandCardApiPicopassMutualAuthSelected() {
			return this.samCommandCardApiPicopassMutualAuth_selected;
		}
		
		public void selectSamCommandCardApiPicopassMutualAuth(SamCommandCardApiPicopassMutualAuth val) {
			this.samCommandCardApiPicopassMutualAuth_ = val;
			this.samCommandCardApiPicopassMutualAuth_selected = true;
			this.samCommandCardApiPicopassSelect_selected = false;
			this.samCommandCardApiPicopassReadBlock_selected = false;
			this.samCommandCardApiPicopassRead4Block_selected = false;
			this.samCommandCardApiPicopassWriteBlock_selected = false;
		}
		
		private SamCommandCardApiPicopassReadBlock samCommandCardApiPicopassReadBlock_;
		private bool samCommandCardApiPicopassReadBlock_selected = false;
		
		[ASN1Element(Name = "samCommandCardApiPicopassReadBlock", IsOptional = false, HasTag = true, Tag = 2, HasDefaultValue = false)]
		public SamCommandCardApiPicopassReadBlock SamCommandCardApiPicopassReadBlock {
			get {
				return samCommandCardApiPicopassReadBlock_;
			}
			set {
				selectSamCommandCardApiPicopassReadBlock(value);
			}
		}
		
		public bool isSamCommandCardApiPicopassReadBlockSelected() {
			return this.samCommandCardApiPicopassReadBlock_selected;
		}
		
		public void selectSamCommandCardApiPicopassReadBlock(SamCommandCardApiPicopassReadBlock val) {
			this.samCommandCardApiPicopassReadBlock_ = val;
			this.samCommandCardApiPicopassReadBlock_selected = true;
			this.samCommandCardApiPicopassSelect_selected = false;
			this.samCommandCardApiPicopassMutualAuth_selected = false;
			this.samCommandCardApiPicopassRead4Block_selected = false;
			this.samCommandCardApiPicopassWriteBlock_selected = false;
		}
		
		/// <summary>
		/// Reuses the SamCommandCardApiPicopassReadBlock type under tag 3, so one object could be
		/// passed to either read select method; the active flag decides which alternative is
		/// chosen.
		/// </summary>
		private SamCommandCardApiPicopassReadBlock samCommandCardApiPicopassRead4Block_;
		private bool samCommandCardApiPicopassRead4Block_selected = false;
		
		[ASN1Element(Name = "samCommandCardApiPicopassRead4Block", IsOptional = false, HasTag = true, Tag = 3, HasDefaultValue = false)]
		public SamCommandCardApiPicopassReadBlock SamCommandCardApiPicopassRead4Block {
			get {
				return samCommandCardApiPicopassRead4Block_;
			}
			set {
				selectSamCommandCardApiPicopassRead4Block(value);
			}
		}
		
		public bool isSamCommandCardApiPicopassRead4BlockSelected() {
			return this.samCommandCardApiPicopassRead4Block_selected;
		}
		
		/// <summary>
		/// Also lowers the tag 2 flag, so ReadBlock and Read4Block can never both report as
		/// selected.
		/// </summary>
		public void selectSamCommandCardApiPicopassRead4Block(SamCommandCardApiPicopassReadBlock val) {
			this.samCommandCardApiPicopassRead4Block_ = val;
			this.samCommandCardApiPicopassRead4Block_selected = true;
			this.samCommandCardApiPicopassSelect_selected = false;
			this.samCommandCardApiPicopassMutualAuth_selected = false;
			this.samCommandCardApiPicopassReadBlock_selected = false;
			this.samCommandCardApiPicopassWriteBlock_selected = false;
		}
		
		private SamCommandCardApiPicopassWriteBlock samCommandCardApiPicopassWriteBlock_;
		private bool samCommandCardApiPicopassWriteBlock_selected = false;
		
		[ASN1Element(Name = "samCommandCardApiPicopassWriteBlock", IsOptional = false, HasTag = true, Tag = 4, HasDefaultValue = false)]
		public SamCommandCardApiPicopassWriteBlock SamCommandCardApiPicopassWriteBlock {
			get {
				return samCommandCardApiPicopassWriteBlock_;
			}
			set {
				selectSamCommandCardApiPicopassWriteBlock(value);
			}
		}
		
		public bool isSamCommandCardApiPicopassWriteBlockSelected() {
			return this.samCommandCardApiPicopassWriteBlock_selected;
		}
		
		/// <summary>
		/// Selecting the tag 4 write alternative clears the flags of the select, auth and both read
		/// alternatives.
		/// </summary>
		public void selectSamCommandCardApiPicopassWriteBlock(SamCommandCardApiPicopassWriteBlock val) {
			this.samCommandCardApiPicopassWriteBlock_ = val;
			this.samCommandCardApiPicopassWriteBlock_selected = true;
			this.samCommandCardApiPicopassSelect_selected = false;
			this.samCommandCardApiPicopassMutualAuth_selected = false;
			this.samCommandCardApiPicopassReadBlock_selected = false;
			this.samCommandCardApiPicopassRead4Block_selected = false;
		}
		
		public void initWithDefaults() {
			
		}
		
		/// <summary>
		/// Metadata for the whole CHOICE type, built once and shared; it does not depend on which
		/// alternative an instance has selected.
		/// </summary>
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(SamCommandCardApiPicopass));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
