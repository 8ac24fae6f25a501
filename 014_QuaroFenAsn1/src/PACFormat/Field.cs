/*
 * Models one entry of a Format's field list: a UTF-8 name under tag [0] and a FieldType choice
 * under tag [1] that holds the data of one field kind. The coders use the attributes on both
 * properties and one shared prepared-data description per type.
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
     * Field ::= SEQUENCE {
     *     fieldName [0] UTF8String,
     *     fieldType [1] FieldType
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Sequence(Name = "Field", IsSet = false)]
	public class Field : IASN1PreparedElement {
		
		private string fieldName_;
		
		[ASN1Element(Name = "fieldName", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		[ASN1String(Name = "", StringType = UniversalTags.UTF8String)]
		public string FieldName {
			get {
				return fieldName_;
			}
			set {
				this.fieldName_ = value;
			}
		}
		
		/// <summary>
		/// Holds the whole choice object; which alternative is set is read from FieldType's own
		/// flags, not from this class.
		/// </summary>
		private FieldType fieldType_;
		
		[ASN1Element(Name = "fieldType", IsOptional = false, HasTag = true, Tag = 1, HasDefaultValue = false)]
		public FieldType FieldType {
			get {
				return fieldType_;
			}
			set {
				this.fieldType_ = value;
			}
		}
		
		public void initWithDefaults() {
			
		}
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(Field));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
