/*
 * Models an ASN.1 CHOICE among four flash operations: write, get-info carrying a NoArgument, erase
 * and read, tagged [0] to [3]. Each alternative has a backing field, a selected flag, a property
 * and a select method. Assigning the property calls the select method, which stores the value,
 * raises its own flag and clears the other three. The coder asks the is...Selected methods which
 * alternative to encode, and uses the static prepared data built from the attributes.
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
     * ExternalFlashCommand ::= CHOICE {
     *     externalFlashWrite [0] ExternalFlashWrite,
     *     externalFlashGetInfo [1] NoArgument,
     *     externalFlashErase [2] ExternalFlashErase,
     *     externalFlashRead [3] ExternalFlashRead
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Choice(Name = "ExternalFlashCommand")]
	public class ExternalFlashCommand : IASN1PreparedElement {
		
		private ExternalFlashWrite externalFlashWrite_;
		/// <summary>
		/// On a fresh instance all four flags are false, so no alternative is chosen until a select
		/// method or property setter runs.
		/// </summary>
		private bool externalFlashWrite_selected = false;
		
		[ASN1Element(Name = "externalFlashWrite", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		public ExternalFlashWrite ExternalFlashWrite {
			get {
				return externalFlashWrite_;
			}
			set {
				selectExternalFlashWrite(value);
			}
		}
		
		public bool isExternalFlashWriteSelected() {
			return this.externalFlashWrite_selected;
		}
		
		/// <summary>
		/// Only the other flags are cleared; fields of earlier choices keep their values, so their
		/// getters still return them. Rely on the is...Selected methods rather than a non-null
		/// getter. Passing null still marks this alternative as chosen.
		/// </summary>
		public void selectExternalFlashWrite(ExternalFlashWrite val) {
			this.externalFlashWrite_ = val;
			this.externalFlashWrite_selected = true;
			this.externalFlashGetInfo_selected = false;
			this.externalFlashErase_selected = false;
			this.externalFlashRead_selected = false;
		}
		
		private NoArgument externalFlashGetInfo_;
		private bool externalFlashGetInfo_selected = false;
		
		[ASN1Element(Name = "externalFlashGetInfo", IsOptional = false, HasTag = true, Tag = 1, HasDefaultValue = false)]
		public NoArgument ExternalFlashGetInfo {
			get {
				return externalFlashGetInfo_;
			}
			set {
				selectExternalFlashGetInfo(value);
			}
		}
		
		public bool isExternalFlashGetInfoSelected() {
			return this.externalFlashGetInfo_selected;
		}
		
		/// <summary>
		/// After selectExternalFlashWrite followed by selectExternalFlashGetInfo, only the get-info
		/// flag is true, though the write field still holds its object.
		/// </summary>
		public void selectExternalFlashGetInfo(NoArgument val) {
			this.externalFlashGetInfo_ = val;
			this.externalFlashGetInfo_selected = true;
			this.externalFlashWrite_selected = false;
			this.externalFlashErase_selected = false;
			this.externalFlashRead_selected = false;
		}
		
		private ExternalFlashErase externalFlashErase_;
		private bool externalFlashErase_selected = false;
		
		[ASN1Element(Name = "externalFlashErase", IsOptional = false, HasTag = true, Tag = 2, HasDefaultValue = false)]
		public ExternalFlashErase ExternalFlashErase {
			get {
				return externalFlashErase_;
			}
			set {
				selectExternalFlashErase(value);
			}
		}
		
		public bool isExternalFlashEraseSelected() {
			return this.externalFlashErase_selected;
		}
		
		public void selectExternalFlashErase(ExternalFlashErase val) {
			this.externalFlashErase_ = val;
			this.externalFlashErase_selected = true;
			this.externalFlashWrite_selected = false;
			this.externalFlashGetInfo_selected = false;
			this.externalFlashRead_selected = false;
		}
		
		private ExternalFlashRead externalFlashRead_;
		private bool externalFlashRead_selected = false;
		
		[ASN1Element(Name = "externalFlashRead", IsOptional = false, HasTag = true, Tag = 3, HasDefaultValue = false)]
		public ExternalFlashRead ExternalFlashRead {
			get {
				return externalFlashRead_;
			}
			set {
				selectExternalFlashRead(value);
			}
		}
		
		public bool isExternalFlashReadSelected() {
			return this.externalFlashRead_selected;
		}
		
		/// <summary>
		/// Adding an alternative means adding its flag to the clearing list in every select method,
		/// otherwise two flags could be true at once.
		/// </summary>
		public void selectExternalFlashRead(ExternalFlashRead val) {
			this.externalFlashRead_ = val;
			this.externalFlashRead_selected = true;
			this.externalFlashWrite_selected = false;
			this.externalFlashGetInfo_selected = false;
			this.externalFlashErase_selected = false;
		}
		
		/// <summary>
		/// Picks no alternative, so the instance still has every flag false afterwards.
		/// </summary>
		public void initWithDefaults() {
			
		}
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(ExternalFlashCommand));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
