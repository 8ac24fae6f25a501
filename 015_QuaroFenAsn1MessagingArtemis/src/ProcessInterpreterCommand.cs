/*
 * Holds an ASN.1 SEQUENCE of two required OCTET STRING fields under tags [0] and [1], kept as byte
 * arrays. The coder writes them in tag order, using the attribute metadata in the static prepared
 * data. initWithDefaults sets neither field, so both start as null.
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
     * ProcessInterpreterCommand ::= SEQUENCE {
     *     appDomainName [0] OCTET STRING,
     *     command [1] OCTET STRING
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Sequence(Name = "ProcessInterpreterCommand", IsSet = false)]
	public class ProcessInterpreterCommand : IASN1PreparedElement {
		
		private byte[] appDomainName_;
		
		[ASN1Element(Name = "appDomainName", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		[ASN1OctetString(Name = "")]
		public byte[] AppDomainName {
			get {
				return appDomainName_;
			}
			set {
				this.appDomainName_ = value;
			}
		}
		
		/// <summary>
		/// Required tag [1] field. The setter keeps the reference it is given, so later changes to
		/// that array by the caller also change what is encoded.
		/// </summary>
		private byte[] command_;
		
		[ASN1Element(Name = "command", IsOptional = false, HasTag = true, Tag = 1, HasDefaultValue = false)]
		[ASN1OctetString(Name = "")]
		public byte[] Command {
			get {
				return command_;
			}
			set {
				this.command_ = value;
			}
		}
		
		public void initWithDefaults() {
			
		}
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(ProcessInterpreterCommand));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
