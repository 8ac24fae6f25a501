/*
 * Holds the three fields of an ASN.1 SEQUENCE for the org.bn coders: two octet strings and a
 * boolean. Each field has a context tag from 0 to 2, and none is optional. Callers set the
 * properties and then pass the object to a coder, which gets the element attributes through
 * PreparedData.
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
     * InterpreterLoaderCloseParameters ::= SEQUENCE {
     *     appDomainName [0] OCTET STRING,
     *     assemblySignature [1] OCTET STRING,
     *     shouldExecute [2] BOOLEAN
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Sequence(Name = "InterpreterLoaderCloseParameters", IsSet = false)]
	public class InterpreterLoaderCloseParameters : IASN1PreparedElement {
		
		/// <summary>
		/// Stores the caller's array reference, not a copy, so later changes to that array show up
		/// in what gets encoded. Null until set.
		/// </summary>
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
		
		private byte[] assemblySignature_;
		
		[ASN1Element(Name = "assemblySignature", IsOptional = false, HasTag = true, Tag = 1, HasDefaultValue = false)]
		[ASN1OctetString(Name = "")]
		public byte[] AssemblySignature {
			get {
				return assemblySignature_;
			}
			set {
				this.assemblySignature_ = value;
			}
		}
		
		/// <summary>
		/// Defaults to false, and initWithDefaults does not change that.
		/// </summary>
		private bool shouldExecute_;
		
		[ASN1Element(Name = "shouldExecute", IsOptional = false, HasTag = true, Tag = 2, HasDefaultValue = false)]
		[ASN1Boolean(Name = "")]
		public bool ShouldExecute {
			get {
				return shouldExecute_;
			}
			set {
				this.shouldExecute_ = value;
			}
		}
		
		public void initWithDefaults() {
			
		}
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(InterpreterLoaderCloseParameters));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
