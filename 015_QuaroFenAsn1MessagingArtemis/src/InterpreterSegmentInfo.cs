/*
 * Pairs two ASN.1 INTEGER values, tagged 0 and 1, into a SEQUENCE for the org.bn coders. Each is
 * stored as a 64-bit long with no range check.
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
     * InterpreterSegmentInfo ::= SEQUENCE {
     *     type [0] INTEGER,
     *     hiveCode [1] INTEGER
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Sequence(Name = "InterpreterSegmentInfo", IsSet = false)]
	public class InterpreterSegmentInfo : IASN1PreparedElement {
		
		/// <summary>
		/// Starts at 0 and stays there until set, because initWithDefaults is empty. The class does
		/// not restrict which numbers are accepted.
		/// </summary>
		private long type_;
		
		[ASN1Element(Name = "type", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public long Type {
			get {
				return type_;
			}
			set {
				this.type_ = value;
			}
		}
		
		private long hiveCode_;
		
		[ASN1Element(Name = "hiveCode", IsOptional = false, HasTag = true, Tag = 1, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public long HiveCode {
			get {
				return hiveCode_;
			}
			set {
				this.hiveCode_ = value;
			}
		}
		
		public void initWithDefaults() {
			
		}
		
		/// <summary>
		/// Built once for the class and shared by every instance.
		/// </summary>
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(InterpreterSegmentInfo));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
