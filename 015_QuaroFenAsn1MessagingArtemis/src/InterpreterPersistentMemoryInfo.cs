/*
 * Carries five ASN.1 INTEGER counts as one SEQUENCE for the org.bn coders, with context tags 0
 * through 4 in declared order and every element required. Each count is held in a 64-bit long, so
 * an INTEGER outside the long range cannot be represented here. The class checks no relation
 * between the values; for example, AllocatedMem may be set higher than TotalMem.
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
     * InterpreterPersistentMemoryInfo ::= SEQUENCE {
     *     totalSlotNumber [0] INTEGER,
     *     allocatedSlotNumber [1] INTEGER,
     *     totalMem [2] INTEGER,
     *     allocatedMem [3] INTEGER,
     *     linearFreeMem [4] INTEGER
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Sequence(Name = "InterpreterPersistentMemoryInfo", IsSet = false)]
	public class InterpreterPersistentMemoryInfo : IASN1PreparedElement {
		
		/// <summary>
		/// All five fields start at 0 and stay there until set, because initWithDefaults is empty.
		/// </summary>
		private long totalSlotNumber_;
		
		[ASN1Element(Name = "totalSlotNumber", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public long TotalSlotNumber {
			get {
				return totalSlotNumber_;
			}
			set {
				this.totalSlotNumber_ = value;
			}
		}
		
		private long allocatedSlotNumber_;
		
		[ASN1Element(Name = "allocatedSlotNumber", IsOptional = false, HasTag = true, Tag = 1, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public long AllocatedSlotNumber {
			get {
				return allocatedSlotNumber_;
			}
			set {
				this.allocatedSlotNumber_ = value;
			}
		}
		
		/// <summary>
		/// Changing a Tag number here changes the encoded bytes, so it has to match the definition
		/// the other side uses.
		/// </summary>
		private long totalMem_;
		
		[ASN1Element(Name = "totalMem", IsOptional = false, HasTag = true, Tag = 2, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public long TotalMem {
			get {
				return totalMem_;
			}
			set {
				this.totalMem_ = value;
			}
		}
		
		private long allocatedMem_;
		
		[ASN1Element(Name = "allocatedMem", IsOptional = false, HasTag = true, Tag = 3, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public long AllocatedMem {
			get {
				return allocatedMem_;
			}
			set {
				this.allocatedMem_ = value;
			}
		}
		
		private long linearFreeMem_;
		
		[ASN1Element(Name = "linearFreeMem", IsOptional = false, HasTag = true, Tag = 4, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public long LinearFreeMem {
			get {
				return linearFreeMem_;
			}
			set {
				this.linearFreeMem_ = value;
			}
		}
		
		public void initWithDefaults() {
			
		}
		
		/// <summary>
		/// Built once per class from this type when the static fields initialize, and shared by
		/// every instance through PreparedData.
		/// </summary>
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(InterpreterPersistentMemoryInfo));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
