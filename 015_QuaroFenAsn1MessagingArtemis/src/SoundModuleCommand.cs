/*
 * Models an ASN.1 CHOICE with one alternative, tag 0, kept in a field beside a selected flag.
 * Setting the property calls selectSoundModuleCommandGetVersion, which stores the value and raises
 * the flag; with no other alternative there is nothing to clear. The flag starts false and nothing
 * here turns it back off.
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
     * SoundModuleCommand ::= CHOICE {
     *     soundModuleCommandGetVersion [0] SoundModuleCommandGetVersion
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Choice(Name = "SoundModuleCommand")]
	public class SoundModuleCommand : IASN1PreparedElement {
		
		private SoundModuleCommandGetVersion soundModuleCommandGetVersion_;
		private bool soundModuleCommandGetVersion_selected = false;
		
		[ASN1Element(Name = "soundModuleCommandGetVersion", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		public SoundModuleCommandGetVersion SoundModuleCommandGetVersion {
			get {
				return soundModuleCommandGetVersion_;
			}
			set {
				selectSoundModuleCommandGetVersion(value);
			}
		}
		
		public bool isSoundModuleCommandGetVersionSelected() {
			return this.soundModuleCommandGetVersion_selected;
		}
		
		/// <summary>
		/// Raises the flag even for a null value, as nothing checks it.
		/// </summary>
		public void selectSoundModuleCommandGetVersion(SoundModuleCommandGetVersion val) {
			this.soundModuleCommandGetVersion_ = val;
			this.soundModuleCommandGetVersion_selected = true;
		}
		
		/// <summary>
		/// Empty, so the choice starts unselected.
		/// </summary>
		public void initWithDefaults() {
			
		}
		
		/// <summary>
		/// Static: built once for the class and shared by every instance.
		/// </summary>
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(SoundModuleCommand));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
