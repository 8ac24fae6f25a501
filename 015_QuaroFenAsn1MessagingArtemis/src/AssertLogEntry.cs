/*
 * Models one assert-log record as an ASN.1 SEQUENCE of a source enumeration followed by five
 * integers, tagged 0 to 5 in declaration order, for the BinaryNotes coders to read and write
 * through the attributes on each property. The coders reach those properties through the prepared
 * metadata cached once per type. After decoding, CheckCrc lets a caller test the record by
 * recomputing a 16-bit checksum over the other five fields.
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
     * AssertLogEntry ::= SEQUENCE {
     *     assertSource [0] AssertLogSourceType,
     *     fileId [1] INTEGER,
     *     lineNum [2] INTEGER,
     *     extraInfo1 [3] INTEGER,
     *     extraInfo2 [4] INTEGER,
     *     checksum [5] INTEGER
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Sequence(Name = "AssertLogEntry", IsSet = false)]
	public class AssertLogEntry : IASN1PreparedElement {
		
		/// <summary>
		/// Holds a reference, so it stays null until it is set or decoded, and CheckCrc throws on
		/// null when it reads AssertSource.Value.
		/// </summary>
		private AssertLogSourceType assertSource_;
		
		[ASN1Element(Name = "assertSource", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		public AssertLogSourceType AssertSource {
			get {
				return assertSource_;
			}
			set {
				this.assertSource_ = value;
			}
		}
		
		private long fileId_;
		
		[ASN1Element(Name = "fileId", IsOptional = false, HasTag = true, Tag = 1, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public long FileId {
			get {
				return fileId_;
			}
			set {
				this.fileId_ = value;
			}
		}
		
		private long lineNum_;
		
		[ASN1Element(Name = "lineNum", IsOptional = false, HasTag = true, Tag = 2, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public long LineNum {
			get {
				return lineNum_;
			}
			set {
				this.lineNum_ = value;
			}
		}
		
		private long extraInfo1_;
		
		[ASN1Element(Name = "extraInfo1", IsOptional = false, HasTag = true, Tag = 3, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public long ExtraInfo1 {
			get {
				return extraInfo1_;
			}
			set {
				this.extraInfo1_ = value;
			}
		}
		
		private long extraInfo2_;
		
		[ASN1Element(Name = "extraInfo2", IsOptional = false, HasTag = true, Tag = 4, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public long ExtraInfo2 {
			get {
				return extraInfo2_;
			}
			set {
				this.extraInfo2_ = value;
			}
		}
		
		private long checksum_;
		
		[ASN1Element(Name = "checksum", IsOptional = false, HasTag = true, Tag = 5, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public long Checksum {
			get {
				return checksum_;
			}
			set {
				this.checksum_ = value;
			}
		}
		
		public void initWithDefaults() {
			
		}
		
		/// <summary>
		/// Built once when the type is first used and shared by every instance, so the coders don't
		/// reread the attributes for each record.
		/// </summary>
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(AssertLogEntry));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
		
		/// <summary>
		/// True when Checksum is the CRC-16 (seed 0, as on the reader's serial frames) of the
		/// source, file id, line number and both extra infos, two bytes each, most significant
		/// byte first.
		/// </summary>
		public bool CheckCrc() {
			// Ten bytes give five 16-bit slots, filled in the same order as the ASN.1 fields with
			// the checksum left out.
			byte[] data = new byte[10];
			Util.SetUInt16(data, 0, (ushort)AssertSource.Value);
			// In the default unchecked context the cast keeps only the low 16 bits, so a FileId of
			// 0x12345 contributes 0x2345 and larger values alias smaller ones.
			Util.SetUInt16(data, 2, (ushort)FileId);
			Util.SetUInt16(data, 4, (ushort)LineNum);
			Util.SetUInt16(data, 6, (ushort)ExtraInfo1);
			Util.SetUInt16(data, 8, (ushort)ExtraInfo2);
			// The stored Checksum is not part of the data, so the record is compared against its
			// own stored value.
			return Crc16.Compute(0, data, 0, data.Length) == Checksum;
		}
	}

}
