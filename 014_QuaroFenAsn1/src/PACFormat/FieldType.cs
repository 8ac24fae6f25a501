/*
 * Models the ASN.1 CHOICE FieldType with four alternatives, each a field kind under its own
 * context tag, 0 to 3. Every alternative has a backing field, a selected flag, a property setter
 * that calls its select method, and an is...Selected query; a select method stores the value,
 * raises its own flag and clears the other three, so at most one flag is true at a time. The
 * flags, not the stored values, say which alternative is chosen.
 */
using System.Collections.Generic;

using org.bn;
using org.bn.attributes;
using org.bn.attributes.constraints;
using org.bn.coders;
using org.bn.types;

namespace QuaroFen.Asn1.PACFormat {
	/**
	 * <code>
     * FieldType ::= CHOICE {
     *     cardNumberField [0] NumericField,
     *     numericField [1] NumericField,
     *     constantField [2] ConstantField,
     *     parityField [3] ParityField
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Choice(Name = "FieldType")]
	public class FieldType : IASN1PreparedElement {
		
		/// <summary>
		/// Before any select call every flag is false, so no alternative is chosen and all four
		/// getters return null.
		/// </summary>
		private NumericField cardNumberField_;
		private bool cardNumberField_selected = false;
		
		/// <summary>
		/// CardNumberField and NumericField share the type NumericField; only the tag, 0 versus 1,
		/// tells them apart, so the setter used decides which meaning is encoded.
		/// </summary>
		[ASN1Element(Name = "cardNumberField", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		public NumericField CardNumberField {
			get {
				return cardNumberField_;
			}
			set {
				selectCardNumberField(value);
			}
		}
		
		public bool isCardNumberFieldSelected() {
			return this.cardNumberField_selected;
		}
		
		/// <summary>
		/// Clearing the other flags does not null their fields: after selectParityField(p) then
		/// selectCardNumberField(n), ParityField still returns p but isParityFieldSelected() is
		/// false.
		/// </summary>
		public void selectCardNumberField(NumericField val) {
			this.cardNumberField_ = val;
			this.cardNumberField_selected = true;
			this.numericField_selected = false;
			this.constantField_selected = false;
			this.parityField_selected = false;
		}
		
		private NumericField numericField_;
		private bool numericField_selected = false;
		
		[ASN1Element(Name = "numericField", IsOptional = false, HasTag = true, Tag = 1, HasDefaultValue = false)]
		public NumericField NumericField {
			get {
				return numericField_;
			}
			set {
				selectNumericField(value);
			}
		}
		
		public bool isNumericFieldSelected() {
			return this.numericField_selected;
		}
		
		public void selectNumericField(NumericField val) {
			this.numericField_ = val;
			this.numericField_selected = true;
			this.cardNumberField_selected = false;
			this.constantField_selected = false;
			this.parityField_selected = false;
		}
		
		private ConstantField constantField_;
		private bool constantField_selected = false;
		
		[ASN1Element(Name = "constantField", IsOptional = false, HasTag = true, Tag = 2, HasDefaultValue = false)]
		public ConstantField ConstantField {
			get {
				return constantField_;
			}
			set {
				selectConstantField(value);
			}
		}
		
		public bool isConstantFieldSelected() {
			return this.constantField_selected;
		}
		
		public void selectConstantField(ConstantField val) {
			this.constantField_ = val;
			this.constantField_selected = true;
			this.cardNumberField_selected = false;
			this.numericField_selected = false;
			this.parityField_selected = false;
		}
		
		private ParityField parityField_;
		private bool parityField_selected = false;
		
		[ASN1Element(Name = "parityField", IsOptional = false, HasTag = true, Tag = 3, HasDefaultValue = false)]
		public ParityField ParityField {
			get {
				return parityField_;
			}
			set {
				selectParityField(value);
			}
		}
		
		public bool isParityFieldSelected() {
			return this.parityField_selected;
		}
		
		public void selectParityField(ParityField val) {
			this.parityField_ = val;
			this.parityField_selected = true;
			this.cardNumberField_selected = false;
			this.numericField_selected = false;
			this.constantField_selected = false;
		}
		
		public void initWithDefaults() {
			
		}
		
		/// <summary>
		/// Built once when the type is first used and returned by PreparedData for every instance.
		/// </summary>
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(FieldType));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
