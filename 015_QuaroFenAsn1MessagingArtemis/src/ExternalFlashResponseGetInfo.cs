/*
 * Describes a get-info reply as an ASN.1 SEQUENCE of five required fields tagged [0] to [4]: an
 * octet-string id, three integer sizes and an ExternalFlashType. The values are only stored here
 * and read by the coder through the attributes.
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
     * ExternalFlashResponseGetInfo ::= SEQUENCE {
     *     id [0] OCTET STRING,
     *     memorySize [1] INTEGER,
     *     minErasableSectionSize [2] INTEGER,
     *     minWritableSectionSize [3] INTEGER,
     *     type [4] ExternalFlashType
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Sequence(Name = "ExternalFlashResponseGetInfo", IsSet = false)]
	public class ExternalFlashResponseGetInfo : IASN1PreparedElement {
		
		/// <summary>
		/// Null until assigned, because initWithDefaults fills in nothing.
		/// </summary>
		private byte[] id_;
		
		[ASN1Element(Name = "id", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		[ASN1OctetString(Name = "")]
		public byte[] Id {
			get {
				return id_;
			}
			set {
				this.id_ = value;
			}
		}
		
		private int memorySize_;
		
		/// <summary>
		/// The sizes are int, so each is limited to the 32-bit signed range and reads as 0 if never
		/// set.
		/// </summary>
		[ASN1Element(Name = "memorySize", IsOptional = false, HasTag = true, Tag = 1, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public int MemorySize {
			get {
				return memorySize_;
			}
			set {
				this.memorySize_ = value;
			}
		}
		
		private int minErasableSectionSize_;
		
		[ASN1Element(Name = "minErasableSectionSize", IsOptional = false, HasTag = true, Tag = 2, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public int MinErasableSectionSize {
			get {
				return minErasableSectionSize_;
			}
			set {
				this.minErasableSectionSize_ = value;
			}
		}
		
		private int minWritableSectionSize_;
		
		[ASN1Element(Name = "minWritableSectionSize", IsOptional = false, HasTag = true, Tag = 3, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public int MinWritableSectionSize {
			get {
				return minWritableSectionSize_;
			}
			set {
				this.minWritableSectionSize_ = value;
			}
		}
		
		/// <summary>
		/// Holds the wrapper object rather than the enum itself; the inner Value selects the
		/// member. It stays null until assigned.
		/// </summary>
		private ExternalFlashType type_;
		
		[ASN1Element(Name = "type", IsOptional = false, HasTag = true, Tag = 4, HasDefaultValue = false)]
		public ExternalFlashType Type {
			get {
				return type_;
			}
			set {
				this.type_ = value;
			}
		}
		
		/// <summary>
		/// Leaves every field unchanged, so the ints stay 0 while Id and Type stay null.
		/// </summary>
		public void initWithDefaults() {
			
		}
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(ExternalFlashResponseGetInfo));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
