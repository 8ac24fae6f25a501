/*
 * Carries four mandatory fields as an ASN.1 SEQUENCE: OCTET STRINGs at tags 0 and 2, an INTEGER at
 * tag 1 and a BOOLEAN at tag 3, matching the declaration order of the properties. The class
 * performs no validation and only stores values for the BinaryNotes coder to read through the
 * attributes.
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
     * SamCommandSecureChannelInitAuth ::= SEQUENCE {
     *     clientRandom [0] OCTET STRING,
     *     version [1] INTEGER,
     *     masterKeyReference [2] OCTET STRING,
     *     startTransactionForCardAPI [3] BOOLEAN
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Sequence(Name = "SamCommandSecureChannelInitAuth", IsSet = false)]
	public class SamCommandSecureChannelInitAuth : IASN1PreparedElement {
		
		/// <summary>
		/// Stored by reference, so the caller's array must stay unchanged until encoding if the
		/// sent bytes are to match what was passed.
		/// </summary>
		private byte[] clientRandom_;
		
		[ASN1Element(Name = "clientRandom", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		[ASN1OctetString(Name = "")]
		public byte[] ClientRandom {
			get {
				return clientRandom_;
			}
			set {
				this.clientRandom_ = value;
			}
		}
		
		/// <summary>
		/// An int that starts at 0; because the field is mandatory, an unset version is sent as 0.
		/// </summary>
		private int version_;
		
		[ASN1Element(Name = "version", IsOptional = false, HasTag = true, Tag = 1, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public int Version {
			get {
				return version_;
			}
			set {
				this.version_ = value;
			}
		}
		
		private byte[] masterKeyReference_;
		
		[ASN1Element(Name = "masterKeyReference", IsOptional = false, HasTag = true, Tag = 2, HasDefaultValue = false)]
		[ASN1OctetString(Name = "")]
		public byte[] MasterKeyReference {
			get {
				return masterKeyReference_;
			}
			set {
				this.masterKeyReference_ = value;
			}
		}
		
		/// <summary>
		/// Defaults to false when never assigned.
		/// </summary>
		private bool startTransactionForCardAPI_;
		
		[ASN1Element(Name = "startTransactionForCardAPI", IsOptional = false, HasTag = true, Tag = 3, HasDefaultValue = false)]
		[ASN1Boolean(Name = "")]
		public bool StartTransactionForCardAPI {
			get {
				return startTransactionForCardAPI_;
			}
			set {
				this.startTransactionForCardAPI_ = value;
			}
		}
		
		public void initWithDefaults() {
			
		}
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(SamCommandSecureChannelInitAuth));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
