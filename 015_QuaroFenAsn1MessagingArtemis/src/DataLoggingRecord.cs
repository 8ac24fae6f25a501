/*
 * Models the ASN.1 SEQUENCE DataLoggingRecord: a tag and a time stamp, both required INTEGERs,
 * plus an optional OCTET STRING payload. The integers are held as 64-bit longs. The payload's
 * presence is tracked by a flag that its setter raises.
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
     * DataLoggingRecord ::= SEQUENCE {
     *     dataLoggingTag [0] INTEGER,
     *     dataLoggingTimeStamp [1] INTEGER,
     *     dataLoggingData [2] OCTET STRING OPTIONAL
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Sequence(Name = "DataLoggingRecord", IsSet = false)]
	public class DataLoggingRecord : IASN1PreparedElement {
		
		/// <summary>
		/// Required INTEGER with tag 0. It starts at 0, so an unset tag is indistinguishable from
		/// an explicit 0. Encoded values must fit in a long.
		/// </summary>
		private long dataLoggingTag_;
		
		[ASN1Element(Name = "dataLoggingTag", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public long DataLoggingTag {
			get {
				return dataLoggingTag_;
			}
			set {
				this.dataLoggingTag_ = value;
			}
		}
		
		/// <summary>
		/// Required INTEGER with tag 1, also defaulting to 0. The code places no unit or range on
		/// it beyond the long type.
		/// </summary>
		private long dataLoggingTimeStamp_;
		
		[ASN1Element(Name = "dataLoggingTimeStamp", IsOptional = false, HasTag = true, Tag = 1, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public long DataLoggingTimeStamp {
			get {
				return dataLoggingTimeStamp_;
			}
			set {
				this.dataLoggingTimeStamp_ = value;
			}
		}
		
		private byte[] dataLoggingData_;
		
		/// <summary>
		/// Optional element with tag 2. Whether it is present is decided by
		/// dataLoggingData_present, not by a null check.
		/// </summary>
		[ASN1Element(Name = "dataLoggingData", IsOptional = true, HasTag = true, Tag = 2, HasDefaultValue = false)]
		[ASN1OctetString(Name = "")]
		public byte[] DataLoggingData {
			get {
				return dataLoggingData_;
			}
			set {
				this.dataLoggingData_ = value;
				// Any assignment, null included, sets the presence flag.
				dataLoggingData_present = true;
			}
		}
		
		/// <summary>
		/// Starts false, and no member resets it after DataLoggingData has been assigned.
		/// </summary>
		private bool dataLoggingData_present = false;
		
		public bool isDataLoggingDataPresent() {
			return dataLoggingData_present;
		}
		
		public void initWithDefaults() {
			
		}
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(DataLoggingRecord));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
