using System.Collections.Generic;

using org.bn;
using org.bn.attributes;
using org.bn.attributes.constraints;
using org.bn.coders;
using org.bn.types;

namespace QuaroFen.Asn1.Messaging.Artemis {
	/**
	 * <code>
     * InterpreterAssemblyInfo ::= SEQUENCE {
     *     name [0] OCTET STRING,
     *     hivecode [1] INTEGER,
     *     size [2] INTEGER,
     *     version [3] OCTET STRING,
     *     publicKeyToken [4] OCTET STRING OPTIONAL,
     *     referencedAssemblies [5] OCTET STRING OPTIONAL
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Sequence(Name = "InterpreterAssemblyInfo", IsSet = false)]
	public class InterpreterAssemblyInfo : IASN1PreparedElement {
		
		private byte[] name_;
		
		[ASN1Element(Name = "name", IsOptional = false, HasTag = true, Tag = 0, HasDefaultValue = false)]
		[ASN1OctetString(Name = "")]
		public byte[] Name {
			get {
				return name_;
			}
			set {
				this.name_ = value;
			}
		}
		
		private long hivecode_;
		
		[ASN1Element(Name = "hivecode", IsOptional = false, HasTag = true, Tag = 1, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public long Hivecode {
			get {
				return hivecode_;
			}
			set {
				this.hivecode_ = value;
			}
		}
		
		private long size_;
		
		[ASN1Element(Name = "size", IsOptional = false, HasTag = true, Tag = 2, HasDefaultValue = false)]
		[ASN1Integer(Name = "")]
		public long Size {
			get {
				return size_;
			}
			set {
				this.size_ = value;
			}
		}
		
		private byte[] version_;
		
		[ASN1Element(Name = "version", IsOptional = false, HasTag = true, Tag = 3, HasDefaultValue = false)]
		[ASN1OctetString(Name = "")]
		public byte[] Version {
			get {
				return version_;
			}
			set {
				this.version_ = value;
			}
		}
		
		private byte[] publicKeyToken_;
		
		[ASN1Element(Name = "publicKeyToken", IsOptional = true, HasTag = true, Tag = 4, HasDefaultValue = false)]
		[ASN1OctetString(Name = "")]
		public byte[] PublicKeyToken {
			get {
				return publicKeyToken_;
			}
			set {
				this.publicKeyToken_ = value;
				publicKeyToken_present = true;
			}
		}
		
		private bool publicKeyToken_present = false;
		
		public bool isPublicKeyTokenPresent() {
			return publicKeyToken_present;
		}
		
		private byte[] referencedAssemblies_;
		
		[ASN1Element(Name = "referencedAssemblies", IsOptional = true, HasTag = true, Tag = 5, HasDefaultValue = false)]
		[ASN1OctetString(Name = "")]
		public byte[] ReferencedAssemblies {
			get {
				return referencedAssemblies_;
			}
			set {
				this.referencedAssemblies_ = value;
				referencedAssemblies_present = true;
			}
		}
		
		private bool referencedAssemblies_present = false;
		
		public bool isReferencedAssembliesPresent() {
			return referencedAssemblies_present;
		}
		
		public void initWithDefaults() {
			
		}
		
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(InterpreterAssemblyInfo));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
