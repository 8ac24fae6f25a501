/*
 * Holds the four integer parameters of a read request as an ASN.1 SEQUENCE whose fields carry
 * context tags 0 to 3 in declaration order. The BinaryNotes coder reads the attributes on each
 * property to encode and decode the object, using metadata prepared once for the type.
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
     * SamCommandCardApiDesfireReadData ::= SEQUENCE {
     *     fileNumber [0] INTEGER,
     *     offset [1] INTEGER,
     *     length [2] INTEGER,
     *     communicationSettings [3] INTEGER
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Sequence(Name = "SamCommandCardApiDesfireReadData", IsSet = false)]
	public class SamCommandCardApiDesfireReadData : IASN1PreparedElement {
		
		/// <summary>
		/// All four fields are mandatory and start at 0, because nothing assigns them before a
		/// setter runs and initWithDefaults leaves them alone.
		/// </summary>
		private long fileNumber_;
		
		[ASN1Element(Name = "fileNumber", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public long FileNumber {
			get {
				return fileNumber_;
			}
			set {
				this.fileNumber_ = value;
			}
		}
		
		private long offset_;
		
		[ASN1Element(Name = "offset", IsOptional = false, HasTag = true, Tag = 1, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public long Offset {
			get {
				return offset_;
			}
			set {
				this.offset_ = value;
			}
		}
		
		private long length_;
		
		[ASN1Element(Name = "length", IsOptional = false, HasTag = true, Tag = 2, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public long Length {
			get {
				return length_;
			}
			set {
				this.length_ = value;
			}
		}
		
		private long communicationSettings_;
		
		[ASN1Element(Name = "communicationSettings", IsOptional = false, HasTag = true, Tag = 3, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public long CommunicationSettings {
			get {
				return communicationSettings_;
			}
			set {
				this.communicationSettings_ = value;
			}
		}
		
		public void initWithDefaults() {
			
		}
		
		/// <summary>
		/// Built once when the class is first used and shared by every instance, so the type's
		/// coder metadata is not prepared per object.
		/// </summary>
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(SamCommandCardApiDesfireReadData));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
