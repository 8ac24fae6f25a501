/*
 * Models the ASN.1 SEQUENCE ErrorLogEntry as seven required INTEGERs with context tags 0 to 6.
 * These are ipcNode, exception, status and four data words, and each is held as a 64-bit long.
 * There are no optional elements or presence flags, so every field is always part of the sequence.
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
     * ErrorLogEntry ::= SEQUENCE {
     *     ipcNode [0] INTEGER,
     *     exception [1] INTEGER,
     *     status [2] INTEGER,
     *     data0 [3] INTEGER,
     *     data1 [4] INTEGER,
     *     data2 [5] INTEGER,
     *     data3 [6] INTEGER
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Sequence(Name = "ErrorLogEntry", IsSet = false)]
	public class ErrorLogEntry : IASN1PreparedElement {
		
		/// <summary>
		/// Required INTEGER with tag 0. Like every field in this class, it starts at 0 because
		/// initWithDefaults assigns nothing.
		/// </summary>
		private long ipcNode_;
		
		[ASN1Element(Name = "ipcNode", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public long IpcNode {
			get {
				return ipcNode_;
			}
			set {
				this.ipcNode_ = value;
			}
		}
		
		/// <summary>
		/// Tag 1. The property is named Exception, which inside this class hides System.Exception.
		/// Code here that needs the framework type must qualify it.
		/// </summary>
		private long exception_;
		
		[ASN1Element(Name = "exception", IsOptional = false, HasTag = true, Tag = 1, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public long Exception {
			get {
				return exception_;
			}
			set {
				this.exception_ = value;
			}
		}
		
		/// <summary>
		/// Tag 2. A stored value must fit in a signed 64-bit long.
		/// </summary>
		private long status_;
		
		[ASN1Element(Name = "status", IsOptional = false, HasTag = true, Tag = 2, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public long Status {
			get {
				return status_;
			}
			set {
				this.status_ = value;
			}
		}
		
		/// <summary>
		/// Tags 3 through 6 belong to data0 to data3, in that order. Renumbering a tag changes
		/// which field a decoded value lands in.
		/// </summary>
		private long data0_;
		
		[ASN1Element(Name = "data0", IsOptional = false, HasTag = true, Tag = 3, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public long Data0 {
			get {
				return data0_;
			}
			set {
				this.data0_ = value;
			}
		}
		
		private long data1_;
		
		[ASN1Element(Name = "data1", IsOptional = false, HasTag = true, Tag = 4, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public long Data1 {
			get {
				return data1_;
			}
			set {
				this.data1_ = value;
			}
		}
		
		private long data2_;
		
		[ASN1Element(Name = "data2", IsOptional = false, HasTag = true, Tag = 5, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public long Data2 {
			get {
				return data2_;
			}
			set {
				this.data2_ = value;
			}
		}
		
		/// <summary>
		/// Last element, tag 6. A new element added to the sequence would need a tag not already
		/// used here.
		/// </summary>
		private long data3_;
		
		[ASN1Element(Name = "data3", IsOptional = false, HasTag = true, Tag = 6, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public long Data3 {
			get {
				return data3_;
			}
			set {
				this.data3_ = value;
			}
		}
		
		public void initWithDefaults() {
			
		}
		
		/// <summary>
		/// Static, so the reflected metadata is built once for the type and shared by every
		/// instance.
		/// </summary>
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(ErrorLogEntry));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
