/*
 * Models an ASN.1 CHOICE with one alternative, tagged [0], whose value is a NoArgument. Assigning
 * the property goes through selectOsdpModuleCommandGetVersion, which stores the value and marks it
 * selected. The org.bn coder reads the layout from the shared static prepared data.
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
     * OsdpModuleCommand ::= CHOICE {
     *     osdpModuleCommandGetVersion [0] NoArgument
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Choice(Name = "OsdpModuleCommand")]
	public class OsdpModuleCommand : IASN1PreparedElement {
		
		private NoArgument osdpModuleCommandGetVersion_;
		/// <summary>
		/// Begins false and is never reset. After one select call,
		/// isOsdpModuleCommandGetVersionSelected returns true, even when the stored value is null.
		/// </summary>
		private bool osdpModuleCommandGetVersion_selected = false;
		
		[ASN1Element(Name = "osdpModuleCommandGetVersion", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		public NoArgument OsdpModuleCommandGetVersion {
			get {
				return osdpModuleCommandGetVersion_;
			}
			set {
				selectOsdpModuleCommandGetVersion(value);
			}
		}
		
		public bool isOsdpModuleCommandGetVersionSelected() {
			return this.osdpModuleCommandGetVersion_selected;
		}
		
		public void selectOsdpModuleCommandGetVersion(NoArgument val) {
			this.osdpModuleCommandGetVersion_ = val;
			this.osdpModuleCommandGetVersion_selected = true;
		}
		
		public void initWithDefaults() {
			
		}
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(OsdpModuleCommand));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
