/*
 * Holds one value of the ASN.1 ENUMERATED type ErrorCode for the org.bn coders. Value carries a
 * single member of the nested EnumType, and the ASN1Enum attribute and shared prepared data tell
 * the coder how to map it. Sixteen items are defined, numbered 0 through 15 with no gaps.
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
     * ErrorCode ::= ENUMERATED {
     *     ReqUnableToProcess(0),
     *     badParameters(1),
     *     SamRejected(2),
     *     RESPONSE_6A82FU(3),
     *     NonspecificError(4),
     *     AuthenticationFailed(5),
     *     restartScheduled(6),
     *     erArtemisPgmCardConfiguration(7),
     *     erArtemisProgrammingCard(8),
     *     erArtemisException(9),
     *     erClrException(10),
     *     errorCatsSAMErr(11),
     *     NordicNotSupportingModuleBootload(12),
     *     INTERPRETER_ERROR(13),
     *     command_error(14),
     *     TagPlatform_interpreterCommandSyntaxError(15)
     * }
     * </code>
     */
	[ASN1PreparedElement][ASN1Enum(Name = "ErrorCode")]
	public class ErrorCode : IASN1PreparedElement {
		/// <summary>
		/// Every C# value equals the Tag on its ASN1EnumItem. For example, AuthenticationFailed is
		/// both 5 and Tag 5. When adding or reordering items, keep the two equal and unique so both
		/// numbers still name the same item.
		/// </summary>
		public enum EnumType {
			[ASN1EnumItem(Name = "ReqUnableToProcess", HasTag = true, Tag = 0)]
			ReqUnableToProcess = 0,
			[ASN1EnumItem(Name = "badParameters", HasTag = true, Tag = 1)]
			badParameters = 1,
			[ASN1EnumItem(Name = "SamRejected", HasTag = true, Tag = 2)]
			SamRejected = 2,
			[ASN1EnumItem(Name = "RESPONSE_6A82FU", HasTag = true, Tag = 3)]
			RESPONSE_6A82FU = 3,
			[ASN1EnumItem(Name = "NonspecificError", HasTag = true, Tag = 4)]
			NonspecificError = 4,
			[ASN1EnumItem(Name = "AuthenticationFailed", HasTag = true, Tag = 5)]
			AuthenticationFailed = 5,
			[ASN1EnumItem(Name = "restartScheduled", HasTag = true, Tag = 6)]
			restartScheduled = 6,
			[ASN1EnumItem(Name = "erArtemisPgmCardConfiguration", HasTag = true, Tag = 7)]
			erArtemisPgmCardConfiguration = 7,
			[ASN1EnumItem(Name = "erArtemisProgrammingCard", HasTag = true, Tag = 8)]
			erArtemisProgrammingCard = 8,
			[ASN1EnumItem(Name = "erArtemisException", HasTag = true, Tag = 9)]
			erArtemisException = 9,
			[ASN1EnumItem(Name = "erClrException", HasTag = true, Tag = 10)]
			erClrException = 10,
			[ASN1EnumItem(Name = "errorCatsSAMErr", HasTag = true, Tag = 11)]
			errorCatsSAMErr = 11,
			[ASN1EnumItem(Name = "NordicNotSupportingModuleBootload", HasTag = true, Tag = 12)]
			NordicNotSupportingModuleBootload = 12,
			[ASN1EnumItem(Name = "INTERPRETER_ERROR", HasTag = true, Tag = 13)]
			INTERPRETER_ERROR = 13,
			[ASN1EnumItem(Name = "command_error", HasTag = true, Tag = 14)]
			command_error = 14,
			/// <summary>
			/// The last item is 15. A new item would take the next free number in both the
			/// attribute and the C# value.
			/// </summary>
			[ASN1EnumItem(Name = "TagPlatform_interpreterCommandSyntaxError", HasTag = true, Tag = 15)]
			TagPlatform_interpreterCommandSyntaxError = 15
		}
		
		/// <summary>
		/// A fresh instance holds the zero member, ReqUnableToProcess, because initWithDefaults
		/// does nothing. An unset ErrorCode therefore reads the same as an explicit
		/// ReqUnableToProcess.
		/// </summary>
		private EnumType val;
		
		public EnumType Value {
			get {
				return val;
			}
			set {
				val = value;
			}
		}
		
		public void initWithDefaults() {
			
		}
		
		/// <summary>
		/// Built once when the class is first used, and shared by every instance through
		/// PreparedData.
		/// </summary>
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(ErrorCode));
		
		public IASN1PreparedElementData PreparedData {
			get {
				return preparedData;
			}
		}
	}

}
