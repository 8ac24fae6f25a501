/*
 * Models an ASN.1 CHOICE of three tagged alternatives, each kept in its own field beside a
 * selected flag. Setting an alternative, by property or by its select method, raises that flag and
 * clears the other two, so at most one flag is true at a time. Values of alternatives that were
 * replaced stay in their fields; only the flags tell which one counts. Before any set, no flag is
 * true.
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
     * SideCarResponse ::= CHOICE {
     *     sideCarResponseACK [0] NoArgument,
     *     sideCarResponseVersion [1] SideCarResponseVersion,
     *     sideCarExternalFlashResponse [2] ExternalFlashResponse
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Choice(Name = "SideCarResponse")]
	public class SideCarResponse : IASN1PreparedElement {
		
		/// <summary>
		/// Value of alternative tag 0; it means something only while isSideCarResponseACKSelected
		/// returns true.
		/// </summary>
		private NoArgument sideCarResponseACK_;
		/// <summary>
		/// Starts false, so a new instance has no alternative chosen.
		/// </summary>
		private bool sideCarResponseACK_selected = false;
		
		[ASN1Element(Name = "sideCarResponseACK", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		public NoArgument SideCarResponseACK {
			get {
				return sideCarResponseACK_;
			}
			// Routes through the select method to keep the flags in step; setting
			// SideCarResponseVersion later clears this flag but leaves this field's value in
			// place.
			set {
				selectSideCarResponseACK(value);
			}
		}
		
		public bool isSideCarResponseACKSelected() {
			return this.sideCarResponseACK_selected;
		}
		
		/// <summary>
		/// Raises the flag even when val is null, since there is no check.
		/// </summary>
		public void selectSideCarResponseACK(NoArgument val) {
			this.sideCarResponseACK_ = val;
			this.sideCarResponseACK_selected = true;
			this.sideCarResponseVersion_selected = false;
			this.sideCarExternalFlashResponse_selected = false;
		}
		
		/// <summary>
		/// Value of alternative tag 1, meaningful only while its flag is set.
		/// </summary>
		private SideCarResponseVersion sideCarResponseVersion_;
		private bool sideCarResponseVersion_selected = false;
		
		[ASN1Element(Name = "sideCarResponseVersion", IsOptional = false, HasTag = true, Tag = 1, HasDefaultValue = false)]
		public SideCarResponseVersion SideCarResponseVersion {
			get {
				return sideCarResponseVersion_;
			}
			set {
				selectSideCarResponseVersion(value);
			}
		}
		
		public bool isSideCarResponseVersionSelected() {
			return this.sideCarResponseVersion_selected;
		}
		
		/// <summary>
		/// Same pattern as selectSideCarResponseACK: store, raise this flag, clear the other two.
		/// </summary>
		public void selectSideCarResponseVersion(SideCarResponseVersion val) {
			this.sideCarResponseVersion_ = val;
			this.sideCarResponseVersion_selected = true;
			this.sideCarResponseACK_selected = false;
			this.sideCarExternalFlashResponse_selected = false;
		}
		
		/// <summary>
		/// Value of alternative tag 2, meaningful only while its flag is set.
		/// </summary>
		private ExternalFlashResponse sideCarExternalFlashResponse_;
		private bool sideCarExternalFlashResponse_selected = false;
		
		[ASN1Element(Name = "sideCarExternalFlashResponse", IsOptional = false, HasTag = true, Tag = 2, HasDefaultValue = false)]
		public ExternalFlashResponse SideCarExternalFlashResponse {
			get {
				return sideCarExternalFlashResponse_;
			}
			set {
				selectSideCarExternalFlashResponse(value);
			}
		}
		
		public bool isSideCarExternalFlashResponseSelected() {
			return this.sideCarExternalFlashResponse_selected;
		}
		
		/// <summary>
		/// Stores the value and makes tag 2 the only selected alternative.
		/// </summary>
		public void selectSideCarExternalFlashResponse(ExternalFlashResponse val) {
			this.sideCarExternalFlashResponse_ = val;
			this.sideCarExternalFlashResponse_selected = true;
			this.sideCarResponseACK_selected = false;
			this.sideCarResponseVersion_selected = false;
		}
		
		/// <summary>
		/// Empty, so no alternative is chosen by default.
		/// </summary>
		public void initWithDefaults() {
			
		}
		
		/// <summary>
		/// Static: built once for the class and shared by every instance.
		/// </summary>
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(SideCarResponse));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
