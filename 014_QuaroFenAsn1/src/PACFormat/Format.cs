/*
 * Models the ASN.1 sequence Format, which describes a card format as a UTF-8 description, a bit
 * length, a field count, a CardStyle bit string, the list of Field entries and a reader output
 * number, under tags 0 to 5 in that order. Each property maps to one element through its
 * attributes, the three INTEGER elements are held as long, and the coders share one prepared-data
 * description per type.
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
     * Format ::= SEQUENCE {
     *     formatDescription [0] UTF8String,
     *     lengthInBits [1] INTEGER,
     *     numberOfFields [2] INTEGER,
     *     cardStyle [3] CardStyle,
     *     fields [4] SEQUENCE OF Field,
     *     readerOutput [5] INTEGER
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Sequence(Name = "Format", IsSet = false)]
	public class Format : IASN1PreparedElement {
		
		private string formatDescription_;
		
		[ASN1Element(Name = "formatDescription", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		[ASN1String(Name = "", StringType = UniversalTags.UTF8String)]
		public string FormatDescription {
			get {
				return formatDescription_;
			}
			set {
				this.formatDescription_ = value;
			}
		}
		
		/// <summary>
		/// Any long is accepted; nothing here checks it against the mask lengths of the fields.
		/// </summary>
		private long lengthInBits_;
		
		[ASN1Element(Name = "lengthInBits", IsOptional = false, HasTag = true, Tag = 1, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public long LengthInBits {
			get {
				return lengthInBits_;
			}
			set {
				this.lengthInBits_ = value;
			}
		}
		
		/// <summary>
		/// Stored separately from Fields; nothing here keeps it equal to Fields.Count, and both are
		/// encoded as given.
		/// </summary>
		private long numberOfFields_;
		
		[ASN1Element(Name = "numberOfFields", IsOptional = false, HasTag = true, Tag = 2, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public long NumberOfFields {
			get {
				return numberOfFields_;
			}
			set {
				this.numberOfFields_ = value;
			}
		}
		
		private CardStyle cardStyle_;
		
		[ASN1Element(Name = "cardStyle", IsOptional = false, HasTag = true, Tag = 3, HasDefaultValue = false)]
		public CardStyle CardStyle {
			get {
				return cardStyle_;
			}
			set {
				this.cardStyle_ = value;
			}
		}
		
		/// <summary>
		/// Null until assigned; each Field in it carries its own name and FieldType choice.
		/// </summary>
		private System.Collections.Generic.ICollection<Field> fields_;
		
		[ASN1Element(Name = "fields", IsOptional = false, HasTag = true, Tag = 4, HasDefaultValue = false)]
		[ASN1SequenceOf(Name = "fields", IsSetOf = false)]
		public System.Collections.Generic.ICollection<Field> Fields {
			get {
				return fields_;
			}
			set {
				this.fields_ = value;
			}
		}
		
		/// <summary>
		/// Encoded as an INTEGER like the two counts above, with no range check here.
		/// </summary>
		private long readerOutput_;
		
		[ASN1Element(Name = "readerOutput", IsOptional = false, HasTag = true, Tag = 5, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public long ReaderOutput {
			get {
				return readerOutput_;
			}
			set {
				this.readerOutput_ = value;
			}
		}
		
		public void initWithDefaults() {
			
		}
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(Format));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
