/*
 * Models an ASN.1 CHOICE between a get-info reply tagged [0] and a read reply tagged [1]. Each
 * alternative has a field, a selected flag, a property whose setter calls the select method, and a
 * query method. Selecting one raises its flag and clears the other, so the coder finds at most one
 * flag set. A new instance has neither selected.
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
     * ExternalFlashResponse ::= CHOICE {
     *     externalFlashResponseGetInfo [0] ExternalFlashResponseGetInfo,
     *     externalFlashResponsRead [1] ExternalFlashResponseRead
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Choice(Name = "ExternalFlashResponse")]
	public class ExternalFlashResponse : IASN1PreparedElement {
		
		private ExternalFlashResponseGetInfo externalFlashResponseGetInfo_;
		private bool externalFlashResponseGetInfo_selected = false;
		
		[ASN1Element(Name = "externalFlashResponseGetInfo", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		public ExternalFlashResponseGetInfo ExternalFlashResponseGetInfo {
			get {
				return externalFlashResponseGetInfo_;
			}
			set {
				selectExternalFlashResponseGetInfo(value);
			}
		}
		
		public bool isExternalFlashResponseGetInfoSelected() {
			return this.externalFlashResponseGetInfo_selected;
		}
		
		/// <summary>
		/// Clears only the read flag; the read field keeps any earlier object, so its getter can
		/// still return non-null while unselected.
		/// </summary>
		public void selectExternalFlashResponseGetInfo(ExternalFlashResponseGetInfo val) {
			this.externalFlashResponseGetInfo_ = val;
			this.externalFlashResponseGetInfo_selected = true;
			this.externalFlashResponsRead_selected = false;
		}
		
		private ExternalFlashResponseRead externalFlashResponsRead_;
		private bool externalFlashResponsRead_selected = false;
		
		/// <summary>
		/// The coder matches elements by this Name, so it must stay exactly as the schema spells
		/// it, even where it differs from the type name.
		/// </summary>
		[ASN1Element(Name = "externalFlashResponsRead", IsOptional = false, HasTag = true, Tag = 1, HasDefaultValue = false)]
		public ExternalFlashResponseRead ExternalFlashResponsRead {
			get {
				return externalFlashResponsRead_;
			}
			set {
				selectExternalFlashResponsRead(value);
			}
		}
		
		public bool isExternalFlashResponsReadSelected() {
			return this.externalFlashResponsRead_selected;
		}
		
		/// <summary>
		/// Passing null still sets this flag, so the reply counts as a read reply with no payload
		/// object.
		/// </summary>
		public void selectExternalFlashResponsRead(ExternalFlashResponseRead val) {
			this.externalFlashResponsRead_ = val;
			this.externalFlashResponsRead_selected = true;
			this.externalFlashResponseGetInfo_selected = false;
		}
		
		public void initWithDefaults() {
			
		}
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(ExternalFlashResponse));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
